/*
 * A WPF user control that lets the user pick, create or edit the process project of a process, and
 * then write the project's hashcode into that process. Initialize must be called first. It stores
 * the owner window and data collection, puts translated texts in place and only then registers the
 * command bindings, so no command handler runs before its state is set. Each dialog result goes
 * through the SelectedProcessProject setter, which updates the text box and raises
 * SelectedProcessProjectChanged. IsValid and Save are what a hosting form calls to check the
 * choice and store it.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Models;

// ReSharper disable InconsistentNaming

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerProcessProjectChooseUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerProcessProjectChooseUserControl : UserControl
    {
        /// <summary>
        /// Checked by every CanExecute handler, so all four commands stay disabled while the form
        /// is read-only, in addition to the controls that EnableReadOnlyForm disables.
        /// </summary>
        private bool _isReadOnly;
        /// <summary>
        /// Becomes the Owner of every dialog this control opens.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Set by Initialize before the command bindings exist, so the CanExecute handlers that
        /// read its Configuration and CurrentUser only run once it is assigned.
        /// </summary>
        private DataCollection _dataCollection;

        private ProcessProject _selectedProcessProject;
        /// <summary>
        /// The setter runs in full on every assignment, even when the value is unchanged. A null
        /// value sets the text to null, which also removes the hint text placed by Translate.
        /// </summary>
        public ProcessProject SelectedProcessProject
        {
            get
            {
                return _selectedProcessProject;
            }
            set
            {
                _selectedProcessProject = value;
                if (_selectedProcessProject != null)
                {
                    TextBoxProcessProject.Text = _selectedProcessProject?.ToString();
                }
                else
                {
                    TextBoxProcessProject.Text = null;
                }
                // Listeners receive the new value, which may be null.
                SelectedProcessProjectChanged?.Invoke(this,_selectedProcessProject);
            }
        }
        public event EventHandler<ProcessProject> SelectedProcessProjectChanged;

        /// <summary>
        /// These are instance fields, so each control has its own commands; they only take effect
        /// once HandleCommandBindings binds them.
        /// </summary>
        public RoutedCommand CommandSelectProcessProject = new RoutedCommand();
        public RoutedCommand CommandNewProcessProject = new RoutedCommand();
        public RoutedCommand CommandEditProcessProject = new RoutedCommand();
        public RoutedCommand CommandSyncProcessProject = new RoutedCommand();

        public ProcessHandlerProcessProjectChooseUserControl()
        {
            InitializeComponent();
        }


        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            Translate(dataCollection);
            HandleCommandBindings();
        }

        private void Translate(DataCollection dataCollection)
        {
            var translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateLabel(LabelProcessProject, "FormProcessProject", null);
            // Hint text shown until a project is selected; the SelectedProcessProject setter
            // overwrites it.
            TextBoxProcessProject.Text = translator.TranslateCode("InfoNoticeChooseProcessProject");

            translator.TranslateToolTipOfButton(ImageNewProcessProject, "ToolTipButtonNewProcessProject");
            translator.TranslateToolTipOfButton(ImageEditProcessProject, "ToolTipButtonEditProcessProject");
            translator.TranslateToolTipOfButton(ImageSyncProcessProject, "ToolTipButtonSyncProcessProject");
            translator.TranslateToolTipOfButton(ImageChooseProcessProject, "ToolTipButtonChooseProcessProject");
        }
        

        public void SetRequiredFieldsLabels(OwnerType ownerType)
        {
            RequiredFieldValidationController.SetLabelRequiredField(LabelProcessProject, ownerType, "ProcessProject");
        }

        private void HandleCommandBindings()
        {
            // Each command is added to this control's CommandBindings and assigned to its image
            // button, so the button's enabled state follows the matching CanExecute handler.
            var commandBindingSelectProcessProject = new CommandBinding(CommandSelectProcessProject, CommandSelectProcessProject_Executed, CommandSelectProcessProject_CanExecute);
            CommandBindings.Add(commandBindingSelectProcessProject);
            ImageChooseProcessProject.Command = CommandSelectProcessProject;

            var commandBindingEditProcessProject = new CommandBinding(CommandEditProcessProject, CommandEditProcessProject_Executed, CommandEditProcessProject_CanExecute);
            CommandBindings.Add(commandBindingEditProcessProject);
            ImageEditProcessProject.Command = CommandEditProcessProject;

            var commandBindingSyncProcessProject = new CommandBinding(CommandSyncProcessProject, CommandSyncProcessProject_Executed, CommandSyncProcessProject_CanExecute);
            CommandBindings.Add(commandBindingSyncProcessProject);
            ImageSyncProcessProject.Command = CommandSyncProcessProject;

            var commandBindingNewProcessProject = new CommandBinding(CommandNewProcessProject, CommandNewProcessProject_Executed, CommandNewProcessProject_CanExecute);
            CommandBindings.Add(commandBindingNewProcessProject);
            ImageNewProcessProject.Command = CommandNewProcessProject;
        }
        
        private void CommandNewProcessProject_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating needs a writable form and the "CREATE" right on the ProcessProject
            // container, checked against the current user's combined rights bitmask.
            e.CanExecute = !_isReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.ProcessProject, "CREATE");
        }

        private void CommandEditProcessProject_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs the same checks as creating, but with the "EDIT" right, and also needs
            // an existing selection.
            e.CanExecute = !_isReadOnly && SelectedProcessProject != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.ProcessProject, "EDIT");
        }

        private void CommandSyncProcessProject_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs only a writable form and a selection; no user right is checked.
            e.CanExecute = !_isReadOnly && SelectedProcessProject != null;
        }

        private void CommandSelectProcessProject_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !_isReadOnly;
        }

        private void CommandSelectProcessProject_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The choose dialog is modal. The selection is only replaced when it reports
                // Saved, so cancelling keeps the current project.
                var handler = new ProcessProjectChooseHandler(_dataCollection);
                handler.Owner = _owner;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    SelectedProcessProject = handler.SelectedObject;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so a failing dialog leaves the
                // selection as it was.
                ex.Log(null);
            }
        }

        private void CommandNewProcessProject_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Created without an existing storable, so the handler starts a new project; once
                // it is saved, that project becomes the selection.
                var handler = new ProcessProjectHandler(_dataCollection, Di.Get<ITabManager>());
                handler.Owner = _owner;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    SelectedProcessProject = handler.CurrentStorable;
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void CommandEditProcessProject_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The current selection is passed in for editing. After saving, CurrentStorable
                // replaces it, so the text box shows the edited values.
                var handler = new ProcessProjectHandler(_dataCollection, Di.Get<ITabManager>(), SelectedProcessProject);
                handler.Owner = _owner;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    SelectedProcessProject = handler.CurrentStorable;
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void CommandSyncProcessProject_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Assigning the value to itself runs the setter again. This rebuilds the text box
                // from the project's current ToString and raises SelectedProcessProjectChanged
                // again.
                SelectedProcessProject = SelectedProcessProject;
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
        
        /// <summary>
        /// The label stays enabled here; only the text box and the four buttons follow the
        /// read-only flag.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            _isReadOnly = isReadOnly;
            TextBoxProcessProject.IsEnabled = !isReadOnly;
            ImageChooseProcessProject.IsEnabled = !isReadOnly;
            ImageEditProcessProject.IsEnabled = !isReadOnly;
            ImageSyncProcessProject.IsEnabled = !isReadOnly;
            ImageNewProcessProject.IsEnabled = !isReadOnly;
        }

        private void ResetFormProcessProject()
        {
            // Disables the label and text box, then puts a translated notice in place of any
            // project text.
            EnableFormProcessProject(false);
            TextBoxProcessProject.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");
        }

        /// <summary>
        /// Affects only the label and text box; the image buttons are governed by the read-only
        /// flag through their commands.
        /// </summary>
        public void EnableFormProcessProject(bool isEnabled)
        {
            LabelProcessProject.IsEnabled = isEnabled;
            TextBoxProcessProject.IsEnabled = isEnabled;
        }

        public bool IsValid(OwnerType ownerType, ref StringBuilder errorMessageBuilder)
        {
            // Starts as true; the controller receives it by ref together with the builder, so its
            // result decides the return value, and the caller can gather messages from several
            // controls in one builder.
            var isValid = true;
            RequiredFieldValidationController.ValidateRequiredField(SelectedProcessProject, ownerType, "ProcessProject", ref errorMessageBuilder, ref isValid);
            return isValid;
        }
        
        /// <summary>
        /// Stores the selected project's Hashcode, or null when nothing is selected.
        /// </summary>
        public void Save(ref Process process)
        {
            // When nothing was chosen the project reference is cleared; callers are expected to
            // pass IsValid first when the field is required for this owner type.
            process.ProcessProjectHashcode = SelectedProcessProject?.Hashcode;
        }
    }
}
