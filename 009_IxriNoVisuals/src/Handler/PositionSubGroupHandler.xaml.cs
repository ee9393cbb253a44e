/*
 * A dialog window for creating or editing a PositionSubGroup: its name and its optional parent
 * subgroup. Each of the two constructors runs Initialize, sets the edit mode and the current
 * storable, then fills the parent combo box with indented group names behind an empty "no parent"
 * entry. Save, Apply, Ctrl+Enter, Ctrl+S and the closing prompt all lead into Save, which copies
 * the form values and user hashcodes onto the current storable. Saved reports whether any Save
 * succeeded, so the caller can decide what to do with CurrentStorable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class PositionSubGroupHandler : Window, IStorableHandlerUserControl<PositionSubGroup>
    {
        #region Properties
        private DataWarehouse.DataCollection _dataCollection;
        /// <summary>
        /// Set to true only after a successful Save from the Save button, Apply or the closing
        /// prompt; Window_Closing reads it to skip the save question.
        /// </summary>
        private bool _saved = false;
        public bool Saved
        {
            get { return _saved; }
        }
        private EditMode _editMode;
        public EditMode EditMode
        {
            get { return _editMode; }
        }
        private PositionSubGroup _currentStorable;
        public PositionSubGroup CurrentStorable
        {
            get { return _currentStorable; }
        }
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Combo box entries pairing display text with a group; index 0 always holds empty text
        /// with a null group, meaning "no parent".
        /// </summary>
        private List<Tuple<string, PositionSubGroup>> tuples;

        #endregion
        #region Commands

        /// <summary>
        /// For saving process.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// For cancellation process.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// For application process.
        /// </summary>
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion
        #region Constructor

        /// <summary>
        /// Constructor for new mode; the given order becomes the new subgroup's Order.
        /// </summary>
        public PositionSubGroupHandler(DataWarehouse.DataCollection dataCollection, int order, List<PositionSubGroup> allGroups)
        {
            // Must run first, because it calls InitializeComponent, which creates ApplyButton and
            // ComboBoxParentSubGroup used below.
            Initialize(dataCollection);

            // Control the editing mode and create a new instance of current storable type
            _editMode = EditMode.New;
            _currentStorable = new PositionSubGroup() { Order = order };

            // Pass on information to current storable
            _currentStorable.IsLoaded = true;
            _currentStorable.HasChanged = false;
            // IsStored stays false here, so Save never sets HasChanged for a new subgroup.
            _currentStorable.IsStored = false;

            // Disable apply button
            ApplyButton.IsEnabled = false;

            // Adjust subgroup order numbers
            IxriNo.DataWarehouse.Controller.PositionController.CleanUpSubGroupOrderNumbers(allGroups.Cast<SubGroupBase>().ToList());
            tuples = new List<Tuple<string, PositionSubGroup>>();
            tuples.Add(new Tuple<string, PositionSubGroup>("", null));

            // Groups are listed by ascending Order so the indentation reads like a tree.
            foreach (var group in allGroups.OrderBy(g => g.Order))
            {
                // The path length is used as depth, and each step beyond the first adds two
                // non-breaking spaces, e.g. a path count of 3 gives four leading spaces and a
                // count of 1 gives none.
                var state = IxriNo.DataWarehouse.Controller.PositionController.GetPositionSubGroupPathObjects(group, allGroups.Cast<SubGroupBase>().ToList()).Count;
                StringBuilder prefix = new StringBuilder();
                for (int i = 1; i < state; i++)
                {

                    prefix.Append('\u00A0');
                    prefix.Append('\u00A0');
                }
                var name = string.Format("{0}{1}", prefix.ToString(), group.Name);
                tuples.Add(new Tuple<string, PositionSubGroup>(name, group));
            }

            ComboBoxParentSubGroup.ItemsSource = tuples;
        }

        /// <summary>
        /// For call of edit mode.
        /// </summary>
        /// <param name="dataCollection">DataCollection object.</param>
        /// <param name="positionSubGroup">PositionSubGroup object.</param>
        /// <param name="allGroups">List of all Position Subgroups.</param>
        public PositionSubGroupHandler(DataWarehouse.DataCollection dataCollection, PositionSubGroup positionSubGroup, List<PositionSubGroup> allGroups)
        {
            // Constructor for edit mode; the given subgroup becomes the current storable that Save
            // later writes to.
            Initialize(dataCollection);

            // Control the editing mode and create a new instance of current storable type
            _editMode = EditMode.Edit;
            _currentStorable = positionSubGroup;
            _currentStorable.IsLoaded = true;

            // Collect hashcodes of the current group and its subgroups, which cannot be chosen as parent
            var hashcodesToRemove = PositionSubGroup.GetCurrentSubGroupHashcodesRecursive(allGroups, new List<PositionSubGroup>() { positionSubGroup });

            tuples = new List<Tuple<string, PositionSubGroup>>();
            tuples.Add(new Tuple<string, PositionSubGroup>("", null));
            foreach (var group in allGroups)
            {
                var state = IxriNo.DataWarehouse.Controller.PositionController.GetPositionSubGroupPathObjects(group, allGroups.Cast<SubGroupBase>().ToList()).Count;
                StringBuilder prefix = new StringBuilder();
                for (int i = 1; i < state; i++)
                {
                    prefix.Append('\u00A0');
                    prefix.Append('\u00A0');
                }
                var name = string.Format("{0}{1}", prefix.ToString(), group.Name);
                // Skipping the group itself and its descendants keeps a group from becoming its
                // own ancestor.
                if (!hashcodesToRemove.Contains(group.Hashcode))
                {
                    tuples.Add(new Tuple<string, PositionSubGroup>(name, group));
                }
            }
            ComboBoxParentSubGroup.ItemsSource = tuples;
            // Runs after ItemsSource is set, because AugmentForm looks up the selected index in
            // tuples.
            AugmentForm(positionSubGroup);
        }

        #endregion

        public void AugmentForm(PositionSubGroup positionSubGroup)
        {
            TextBoxName.Text = _currentStorable.Name;
            // A null parent matches the empty entry at index 0; a parent that is not in tuples
            // makes FirstOrDefault return null, IndexOf then gives -1 and nothing is selected.
            ComboBoxParentSubGroup.SelectedIndex = tuples.IndexOf(tuples.FirstOrDefault(t => t.Item2 == positionSubGroup.ParentPositionSubGroup));
        }

        /// <summary>
        /// Ctrl+S runs Apply, which saves and keeps the window open, while Ctrl+Enter runs Save,
        /// which saves and closes.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Save
            CommandBinding BindingCommandSave = new CommandBinding(CommandSave, ButtonSave_Click, CanSave);
            this.CommandBindings.Add(BindingCommandSave);
            ButtonSave.Command = CommandSave;
            // Cancel
            CommandBinding BindingCommandCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(BindingCommandCancel);
            ButtonCancel.Command = CommandCancel;
            // Apply
            CommandBinding BindingCommandApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(BindingCommandApply);
            ApplyButton.Command = CommandApply;

            // Save via Strg + S
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            // Save and close via STRG + Enter
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            // Cancel form via Esc
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            // Save is allowed whenever the form is not read-only.
            e.CanExecute = !IsReadOnly;
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply follows the button's own IsEnabled, so the new-mode disabling and
            // EnableReadOnlyForm also gate the Ctrl+S gesture.
            e.CanExecute = ApplyButton.IsEnabled;
        }
        /// <summary>
        /// Shared setup for both constructors; _controlTranslator must be assigned before
        /// TranslateControls, and the command bindings need the buttons from InitializeComponent.
        /// </summary>
        private void Initialize(DataWarehouse.DataCollection dataCollection)
        {
            // Passing on parameters
            this.InitializeComponent();
            _dataCollection = dataCollection;

            // Load culture information
            CultureControls.InitializeCulture(dataCollection);

            _controlTranslator = ControlTranslator.Instance(dataCollection);

            this.TranslateControls();

            HandleCommandBindings();
        }

        #region IStorableHandlerUserControl

        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Shows the notice only when read-only with a non-empty message and hides it otherwise;
        /// passing false enables both buttons, including Apply in new mode.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else GridInfoNotice.Visibility = Visibility.Collapsed;

            // Adjusting form
            TextBoxName.IsReadOnly = isReadOnly;
            ComboBoxParentSubGroup.IsReadOnly = IsReadOnly;

            // Button states
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        #endregion

        #region Buttons

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitlePositionSubGroupHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelParentSubGroup, "FormParentSubGroup");

            // Buttons
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// The only rule is a non-empty name, so a name of spaces passes; each failed rule appends
        /// one translated line to errorMessage.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool formIsValid = true;
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                formIsValid = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }
            errorMessage = sb.ToString();
            return formIsValid;
        }

        void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    // _saved is set before Close so that Window_Closing does not ask the save
                    // question again.
                    _saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Checks the form like Save does but drops the message and shows no popup.
        /// </summary>
        public bool Validate()
        {
            string errorMessage = string.Empty;
            return FormIsValid(ref errorMessage);
        }

        /// <summary>
        /// Writes form values onto the in-memory storable only; on invalid input it shows the
        /// collected errors in a popup and returns false without touching the storable.
        /// </summary>
        public bool Save()
        {
            bool success = false;
            string errorMessage = string.Empty;
            if (FormIsValid(ref errorMessage))
            {
                _currentStorable.Name = TextBoxName.Text;
                // Gives null when the empty entry is chosen or nothing is selected, which clears
                // the parent.
                _currentStorable.ParentPositionSubGroup = (ComboBoxParentSubGroup.SelectedItem as Tuple<string, PositionSubGroup>)?.Item2;

                // The creator is recorded only in new mode, while the last modifier is updated on
                // every successful save.
                if (_editMode == EditMode.New) _currentStorable.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                // HasChanged is raised only for an edited subgroup that is already stored, and
                // IsStored is left unchanged.
                if (_editMode == EditMode.Edit && _currentStorable.IsStored) _currentStorable.HasChanged = true;
                _currentStorable.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                success = true;
            }
            else PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            return success;
        }

        void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close raises Window_Closing, which may still ask whether to save.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Apply saves but keeps the window open for further edits.
                if (Save())
                {
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        #endregion

        #region Window Behavior

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close splash screen
                SplashScreenFactory.StopSplashScreen();
                // Show this window on top
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Show main window on top
                if (this.Owner != null) this.Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The prompt appears only when saving is possible, the current user's setting asks
                // for it, and nothing has been saved yet; this reads the user from
                // DataCollection.CurrentInstance rather than _dataCollection.
                if (this.ButtonSave.IsEnabled && DataWarehouse.DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !_saved)
                {
                    var dialogue = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (dialogue == MessageBoxResult.Yes)
                    {
                        // A failed Save cancels the close so the user can correct the form;
                        // answering No closes without saving and Cancel keeps the window open.
                        if (Save()) _saved = true;
                        else e.Cancel = true;
                    }
                    else if (dialogue == MessageBoxResult.Cancel) e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                // After an exception the close goes ahead unless e.Cancel was already set.
                ex.Log(CurrentStorable);
            }
        }
        #endregion
    }
}
