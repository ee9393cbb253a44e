/*
 * Provides a dialog for creating or editing one GenericTextVariable: its name, its "$"
 * placeholder, its text, its automatic-blanking flag and its owner type. The constructor fills the
 * form from the given variable, or from a new one when none is passed, and then wires the commands
 * and the translated captions. Save, Apply and Cancel all go through routed commands. Save and
 * Apply both call Save(), which validates the form, copies the fields back into the variable,
 * stores it and registers it as an exportable property. The Saved flag lets the caller find out
 * whether any save succeeded while the window was open.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using IxriNo.Visuals.Buttons;

namespace IxriNo.Visuals.Handler
{
    public partial class GenericTextVariableHandler : Window
    {
        #region properties
        /// <summary>
        /// Fixed by the constructor: Update when an existing variable was passed, New otherwise;
        /// Save() reads it to decide whether to add the variable to the collection.
        /// </summary>
        private EditMode _editMode;
        public EditMode EditMode
        {
            get { return _editMode; }
        }

        /// <summary>
        /// Stays true once any Save or Apply succeeds, so a Cancel after a successful Apply still
        /// leaves Saved true for the caller.
        /// </summary>
        private bool _saved = false;
        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// The instance being edited; Save() writes the form values back into this same object
        /// rather than creating a copy.
        /// </summary>
        private GenericTextVariable _genericTextVariable;
        public GenericTextVariable GenericTextVariable
        {
            get { return _genericTextVariable; }
        }
        #endregion

        #region commands
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandExportablePropertyInfo = new RoutedCommand();
        #endregion

        private ControlTranslator _controlTranslator;

        public GenericTextVariableHandler(GenericTextVariable genericTextVariable = null)
        {
            InitializeComponent();

            // The items source is set before any selection below, so the SelectedItem and
            // SelectedIndex assignments have a list to select from.
            ComboBoxOwnerType.ItemsSource = OwnerType.GetTemplateOwnerTypes(DataCollection.CurrentInstance.Configuration).OrderBy(ot => ot.DisplayName).ToList();

            if (genericTextVariable != null)
            {
                _genericTextVariable = genericTextVariable;
                _editMode = EditMode.Update;
                this.TextBoxName.Text = _genericTextVariable.Name;
                this.TextBoxPlaceholder.Text = _genericTextVariable.Placeholder;
                this.TextBlockUserControl.Text = _genericTextVariable.Value;
                this.CheckBoxAutomaticBlanking.IsChecked = _genericTextVariable.AutomaticBlanking;
                // The owner type is selected only if it matches an item in the template owner
                // types list.
                this.ComboBoxOwnerType.SelectedItem = _genericTextVariable.OwnerType;
            }
            else
            {
                _genericTextVariable = new GenericTextVariable();
                _editMode = EditMode.New;
                // New variables default to the first owner type in DisplayName order.
                this.ComboBoxOwnerType.SelectedIndex = 0;
            }

            CultureControls.InitializeCulture(DataCollection.CurrentInstance);
            // The translator has to be assigned before TranslateControls runs, because every
            // caption lookup goes through it.
            this._controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);

            HandleCommandBindings();
            TranslateControls();
        }

        #region UI-HANDLING
        /// <summary>
        /// Each command is bound to its handler on the window and also assigned to its button. The
        /// key gestures reuse the same commands: Ctrl+S applies, Ctrl+Enter saves and closes, and
        /// Escape cancels.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(commandBindingSave);
            this.ButtonSave.Command = this.CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingCancel);
            this.ButtonCancel.Command = this.CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed);
            this.CommandBindings.Add(commandBindingApply);
            this.ApplyButton.Command = this.CommandApply;

            CommandBinding commandBindingExportablePropertyInfo = new CommandBinding(CommandExportablePropertyInfo, ExportablePropertyInfoButton_Click); 
            this.CommandBindings.Add(commandBindingExportablePropertyInfo);
            this.ExportablePropertyInfoButton.Command = this.CommandExportablePropertyInfo;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleGenericTextVariablesHandler");
            _controlTranslator.TranslateLabel(this.LabelName, "FormName");
            _controlTranslator.TranslateLabel(this.LabelPlaceholder, "FormPlaceholder");
            _controlTranslator.TranslateLabel(this.LabelOwnerType, "FormOwnerType");
            _controlTranslator.TranslateLabel(this.LabelAutomaticBlanking, "FormGenericTextVariableAutomaticBlanking");
            // One translated text is shared as the tooltip of the label, the checkbox and the info
            // image, so all three show the same explanation.
            var tooltpAutomaticBlanking = DataCollection.CurrentInstance.GetTranslation("FormGenericTextVariableAutomaticBlankingInfoToolTip");
            this.LabelAutomaticBlanking.ToolTip = tooltpAutomaticBlanking;
            this.CheckBoxAutomaticBlanking.ToolTip = tooltpAutomaticBlanking;
            this.ImageInfoAutomaticBlanking.ToolTip = tooltpAutomaticBlanking;
            _controlTranslator.TranslateLabel(this.LabelDescription, "FormText");
            this.ExportablePropertyInfoButton.ToolTip = this._controlTranslator.TranslateCode("ToolTipExportablePropertyInfoButton");
            _controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(this.ApplyButton, "ButtonApply");
        }
        #endregion

        #region command-handling
        /// <summary>
        /// Saves the form and closes the window
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // If Save() returns false, a validation popup has already been shown and the window
            // stays open. Exceptions are logged and also leave the window open.
            try
            {
                if (this.Save())
                {
                    _saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Will close the window without saving
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves the form and will stay on the window
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            // Behaves like Save but keeps the window open, so the user can go on editing after the
            // changes are stored.
            try
            {
                if (this.Save())
                {
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
                
        private void ExportablePropertyInfoButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a selected owner type the button does nothing. Otherwise a non-modal
                // info window is opened for that owner type, with this window as its owner.
                if (this.ComboBoxOwnerType.SelectedItem != null)
                {
                    // The static translation collection is assigned before the info handler is
                    // created, so the handler can translate property names.
                    Property.CurrentTranslationCollection = DataCollection.CurrentInstance.Configuration.TranslationCollection;
                    ExportablePropertyInfoHandler exportablePropertyInfoHandler = new ExportablePropertyInfoHandler(DataCollection.CurrentInstance);
                    exportablePropertyInfoHandler.AugmentForm((OwnerType)this.ComboBoxOwnerType.SelectedItem);
                    exportablePropertyInfoHandler.Owner = this;
                    exportablePropertyInfoHandler.Show();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region saving
        /// <summary>
        /// Commit the form in the database being aware if it is a new entry or a updated one
        /// </summary>
        private bool Save()
        {
            var saved = false;
            var errorMessage = string.Empty;
            // Validation comes first; when it fails, nothing is copied into the variable and the
            // error text is shown in a popup instead.
            if (this.FormIsValid(ref errorMessage))
            {
                _genericTextVariable.Placeholder = TextBoxPlaceholder.Text;
                _genericTextVariable.Name = TextBoxName.Text;
                _genericTextVariable.Value = TextBlockUserControl.Text;
                _genericTextVariable.AutomaticBlanking = CheckBoxAutomaticBlanking.IsChecked.GetValueOrDefault();
                // When no owner type is selected, the variable keeps its previous OwnerType.
                if (this.ComboBoxOwnerType.SelectedItem != null)
                {
                    _genericTextVariable.OwnerType = (OwnerType)ComboBoxOwnerType.SelectedItem;
                }
                // Only new variables are added to the collection; updated ones are already there.
                // Storing and the exportable-property registration happen in both modes.
                if (this._editMode == EditMode.New)
                {
                    DataCollection.CurrentInstance.GenericTextVariables.Add(_genericTextVariable);
                }
                StoringProcessor.HandleStorable(_genericTextVariable);
                GenericTextVariableController.TransformGenericTextVariableToPropertyAndAddToExportableProperties(_genericTextVariable);
                saved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, DataCollection.CurrentInstance, errorMessage);
            }
            return saved;
        }

        /// <summary>
        /// Checks run in this order and stop at the first failure, so only one message is reported.
        /// The name must be non-empty, the placeholder must pass IsValidName, and the text must be
        /// non-empty.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            if (string.IsNullOrEmpty(this.TextBoxName.Text))
            {
                errorMessage = string.Format(this._controlTranslator.TranslateCode("ErrorMessageStringPropertyRequired"), "Name");
                return false;
            }
            if (!GenericTextVariableHandler.IsValidName(TextBoxPlaceholder.Text))
            {
                errorMessage = this._controlTranslator.TranslateCode("ErrorGenericTextVariableInvalid2");
                return false;
            }
            if (string.IsNullOrEmpty(this.TextBlockUserControl.Text))
            {
                errorMessage = string.Format(this._controlTranslator.TranslateCode("ErrorMessageStringPropertyRequired"), "Text");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts a string that starts with "$", is at least 6 characters long, and has only
        /// letters or digits after the "$". For example, "$Abc12" passes, while "$Ab1" (too short)
        /// and "$abc_1" (underscore) fail. An empty string fails the first check.
        /// </summary>
        private static bool IsValidName(string name)
        {
            if (!name.StartsWith("$"))
            {
                return false;
            }
            if (name.Length < 6)
            {
                return false;
            }
            // The loop starts at 1 to skip the leading "$". Char.IsLetterOrDigit also accepts
            // non-ASCII Unicode letters and digits.
            for (var i = 1; i < name.Length; i++)
            {
                if (!Char.IsLetterOrDigit(name[i]))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
