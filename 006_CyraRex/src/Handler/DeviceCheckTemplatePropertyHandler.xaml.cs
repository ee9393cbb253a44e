/*
 * Edits a device-check template property in a WPF dialog. The entry is either a new object or an
 * existing one passed in, and the dialog links it to a main property and, optionally, a comparison
 * property. That comparison property can carry a maximum allowed numeric difference. The
 * constructors call Initialize, which sets up controls, command bindings and translated texts, and
 * then render whatever is already set. Command handlers open child property dialogs and feed their
 * results through the Render methods, which lock the chosen selection. Save, Apply and the closing
 * question all go through Save, which validates the entry, copies the checkbox and text-box state
 * into the object and sets its storage flags according to the edit mode.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Resources;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    public partial class DeviceCheckTemplatePropertyHandler : Window
    {
        #region Private Fields

        /// <summary>
        /// Source of configuration, translations and the current user. It is set once in Initialize
        /// and read by nearly every method, including the CanExecute handlers.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Chosen by the constructor. Save uses it to decide which storage flags it writes.
        /// </summary>
        private EditMode _editMode;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Becomes true after a successful Save, whether from Save, Apply or answering Yes on
        /// closing. Once true it stays true, so later edits no longer trigger the closing question.
        /// </summary>
        public bool Saved { get; private set; }
        // Value
        public DeviceCheckTemplateProperty DeviceCheckTemplateProperty { get; private set; }

        #endregion Public Properties

        #region Public Constructors

        // Constructors
        public DeviceCheckTemplatePropertyHandler(DataCollection dataCollection)
        {
            // Prepare window
            Initialize(dataCollection);

            // Set default states
            _editMode = EditMode.New;
            // A new object starts without a Property, so IsValid rejects saving until the user
            // picks or creates one.
            DeviceCheckTemplateProperty = new DeviceCheckTemplateProperty();
            // Disabling the button also blocks Ctrl+S, because CanApply mirrors this button's
            // enabled state. A later EnableReadOnlyForm(false) enables it again.
            ButtonApply.IsEnabled = false;
        }

        /// <summary>
        /// Edit mode works on the passed object itself: Save writes the form state into the
        /// instance this property holds.
        /// </summary>
        public DeviceCheckTemplatePropertyHandler(DataCollection dataCollection, DeviceCheckTemplateProperty deviceCheckTemplateProperty)
        {
            // Prepare window
            Initialize(dataCollection);

            // Set edit state
            _editMode = EditMode.Edit;
            this.DeviceCheckTemplateProperty = deviceCheckTemplateProperty;

            // Only the parts already set are rendered. Rendering disables the matching selection
            // buttons, so a stored selection cannot be swapped.
            if (this.DeviceCheckTemplateProperty.Property != null)
                this.RenderUiForProperty(
                    this.DeviceCheckTemplateProperty.Property,
                    this.DeviceCheckTemplateProperty.VisibleOnPrintout,
                    this.DeviceCheckTemplateProperty.OverwriteValue);

            // The stored maximum difference is shown only if the comparison property is Integer or
            // Decimal (see RenderUiForComparisonProperty).
            if (this.DeviceCheckTemplateProperty.ComparisonProperty != null)
                this.RenderUiForComparisonProperty(
                    this.DeviceCheckTemplateProperty.ComparisonProperty,
                    this.DeviceCheckTemplateProperty.DecimalMaxDiffComparison);
        }

        #endregion Public Constructors

        #region Routed Commands

        /// <summary>
        /// Each window gets its own command instances. HandleCommandBindings binds them to
        /// handlers, buttons and key gestures.
        /// </summary>
        public RoutedCommand CommandSelectProperty = new RoutedCommand();

        public RoutedCommand CommandNewProperty = new RoutedCommand();

        public RoutedCommand CommandSelectComparisonProperty = new RoutedCommand();

        public RoutedCommand CommandNewComparisonProperty = new RoutedCommand();

        public RoutedCommand CommandSave = new RoutedCommand();

        public RoutedCommand CommandCancel = new RoutedCommand();

        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion Routed Commands

        #region Private Methods

        /// <summary>
        /// Order matters: InitializeComponent must create the named controls before anything
        /// touches them, and _dataCollection must be set before TranslateControls and the
        /// CanExecute handlers read it.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            this.InitializeComponent();

            this._dataCollection = dataCollection;

            HandleCommandBindings();

            TranslateControls();

            // The difference row stays hidden until a numeric comparison property is rendered.
            GridBrokenOnDifference.Visibility = Visibility.Hidden;
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Sets every editable control and both save buttons to !isReadOnly without exception.
        /// Called after rendering with false, it re-enables selection buttons that rendering had
        /// locked, and also Apply in new mode. The order of calls therefore decides the final
        /// state.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            // The notice appears only when the form is read-only and a non-empty message was
            // given. Otherwise it is hidden.
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
                GridInfoNotice.Visibility = Visibility.Hidden;

            ButtonSelectProperty.IsEnabled = !isReadOnly;
            ButtonNewProperty.IsEnabled = !isReadOnly;

            ButtonSelectComparisonProperty.IsEnabled = !isReadOnly;
            ButtonNewComparisonProperty.IsEnabled = !isReadOnly;

            CheckBoxVisible.IsEnabled = !isReadOnly;
            CheckBoxOverwrite.IsEnabled = !isReadOnly;
            TextBoxNumericDiff.IsEnabled = !isReadOnly;

            ButtonSave.IsEnabled = !isReadOnly;
            ButtonApply.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Every visible text comes from the translation collection by key. Both value labels start
        /// with the "DefaultValueSelect" text until a chosen property's name replaces it.
        /// </summary>
        private void TranslateControls()
        {
            // Headlines
            this.Title = this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                "TitleDeviceCheckTemplatePropertyHandler");

            // Labels
            this.LabelProperty.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                "FormProperty");
            this.LabelPropertyValue.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                "DefaultValueSelect");
            this.LabelVisible.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                "FormVisibleOnPrintout");
            this.LabelOverwrite.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                "FormOverwrite");
            this.LabelComparisonProperty.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                "FormComparisonProperty");
            this.LabelComparisonPropertyValue.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                "DefaultValueSelect");
            this.LabelBrokenOnDifference.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                "FormMaxDifference");

            // Buttons
            this.ButtonSave.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                "ButtonSave");
            this.ButtonCancel.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                "ButtonCancel");
            this.ButtonApply.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                "ButtonApply");
        }

        /// <summary>
        /// Only Integer and Decimal attach a validator to the difference box. Any other type leaves
        /// it unchanged, and the single caller only passes those two types.
        /// </summary>
        private void EnableTextBoxValidationForPropertyType(PropertyType propertyType)
        {
            if (propertyType == PropertyType.Integer)
            {
                ValidationController.EnableTextBoxValidationPositiveNumeric(TextBoxNumericDiff);
            }
            else if (propertyType == PropertyType.Decimal)
            {
                ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxNumericDiff);
            }
        }

        #endregion Private Methods

        #region Private Methods

        //Keybindings
        public void HandleCommandBindings()
        {
            // Both select commands, for the main and the comparison property, require the READ
            // right on Property. Both "new" commands require CREATE.
            CommandBinding commandBinding = new CommandBinding(CommandSelectProperty, CommandSelectPropertyExecuted, CanReadProperty);
            this.CommandBindings.Add(commandBinding);
            ButtonSelectProperty.Command = CommandSelectProperty;

            commandBinding = new CommandBinding(CommandNewProperty, CommandNewPropertyExecuted, CanCreateProperty);
            this.CommandBindings.Add(commandBinding);
            ButtonNewProperty.Command = CommandNewProperty;

            commandBinding = new CommandBinding(CommandSelectComparisonProperty, CommandSelectComparisonPropertyExecuted, CanReadProperty);
            this.CommandBindings.Add(commandBinding);
            ButtonSelectComparisonProperty.Command = CommandSelectComparisonProperty;

            commandBinding = new CommandBinding(CommandNewComparisonProperty, CommandNewComparisonPropertyExecuted, CanCreateProperty);
            this.CommandBindings.Add(commandBinding);
            ButtonNewComparisonProperty.Command = CommandNewComparisonProperty;

            //Save
            commandBinding = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(commandBinding);
            ButtonSave.Command = CommandSave;

            //Cancel
            commandBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBinding);
            ButtonCancel.Command = CommandCancel;

            //Apply
            commandBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandBinding);
            ButtonApply.Command = CommandApply;

            //Add Binding direct to form
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Ties the command to the button, so Ctrl+S does nothing whenever Apply is disabled,
            // such as in new mode or read-only.
            e.CanExecute = ButtonApply.IsEnabled;
        }

        private void CanReadProperty(object sender, CanExecuteRoutedEventArgs e)
        {
            // Checks the current user's combined rights bitmask against the Property container for
            // "READ".
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Property, "READ");
        }

        private void CanCreateProperty(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Property, "CREATE");
        }

        /// <summary>
        /// The caller supplies the checkbox values: the stored flags in edit mode, or true/false
        /// (visible, no overwrite) right after a fresh selection.
        /// </summary>
        private void RenderUiForProperty(IxriNo.DataWarehouse.Models.Storable.Generic.Property property, bool visible, bool overWrite)
        {
            if (property != null)
            {
                // Render selected property name
                LabelPropertyValue.IsEnabled = true;
                LabelPropertyValue.Content = property.Name;

                // Set checkbox states
                CheckBoxVisible.IsChecked = visible;
                CheckBoxOverwrite.IsChecked = overWrite;

                // Disable property selection from now
                ButtonSelectProperty.IsEnabled = false;
                ButtonNewProperty.IsEnabled = false;

                // Disable overwrite selection from now if property is not for article instances
                if (!property.IsOwnerTypeExtension || property.OwnerType == null)
                {
                    GridOverwrite.IsEnabled = false;
                    GridComparisonProperty.IsEnabled = false;
                    ButtonSelectComparisonProperty.IsEnabled = false;
                    ButtonNewComparisonProperty.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Shows the comparison property's name and, for numeric types, the difference row, then
        /// locks the comparison selection.
        /// </summary>
        private void RenderUiForComparisonProperty(IxriNo.DataWarehouse.Models.Storable.Generic.Property property, decimal maxDiff)
        {
            if (property != null)
            {
                // Render selected comparison property name
                LabelComparisonPropertyValue.IsEnabled = true;
                LabelComparisonPropertyValue.Content = property.Name;

                // Set diff state
                if (property.PropertyType == PropertyType.Integer || property.PropertyType == PropertyType.Decimal)
                {
                    GridBrokenOnDifference.Visibility = Visibility.Visible;
                    EnableTextBoxValidationForPropertyType(property.PropertyType);

                    // Set diff value
                    TextBoxNumericDiff.Text = maxDiff.ToString();
                }

                // Disable comparison property selection from now
                ButtonSelectComparisonProperty.IsEnabled = false;
                ButtonNewComparisonProperty.IsEnabled = false;
            }
        }
        #endregion Private Methods

        #region EventHandler

        /// <summary>
        /// Opens the chooser modally with null for both filter arguments. Only when the chooser
        /// reports Saved does the chosen property replace the current one, with defaults visible =
        /// true and overwrite = false.
        /// </summary>
        private void CommandSelectPropertyExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                var propertyChooseHandler = new PropertyChooseHandler(
                    _dataCollection, null, null)
                {
                    Owner = this
                };
                propertyChooseHandler.ShowDialog();
                if (propertyChooseHandler.Saved)
                {
                    DeviceCheckTemplateProperty.Property = propertyChooseHandler.Property;
                    this.RenderUiForProperty(propertyChooseHandler.Property, true, false);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Same flow as selecting, but through the property creation dialog, so the newly created
        /// property becomes the main property.
        /// </summary>
        private void CommandNewPropertyExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                var propertyHandler = new PropertyHandler(
                    _dataCollection, null, null)
                {
                    Owner = this
                };
                propertyHandler.ShowDialog();
                if (propertyHandler.Saved)
                {
                    DeviceCheckTemplateProperty.Property = propertyHandler.Property;
                    this.RenderUiForProperty(propertyHandler.Property, true, false);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// A comparison needs the main property first. The chooser gets ArticleInstance and the
        /// main property's type as arguments, and a new choice resets the maximum difference to
        /// 0.00.
        /// </summary>
        private void CommandSelectComparisonPropertyExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DeviceCheckTemplateProperty.Property != null)
                {
                    var propertyChooseHandler = new PropertyChooseHandler(
                        _dataCollection, OwnerType.ArticleInstance, this.DeviceCheckTemplateProperty.Property.PropertyType)
                    {
                        Owner = this
                    };
                    propertyChooseHandler.ShowDialog();
                    if (propertyChooseHandler.Saved)
                    {
                        DeviceCheckTemplateProperty.ComparisonProperty = propertyChooseHandler.Property;
                        this.RenderUiForComparisonProperty(propertyChooseHandler.Property, 0.00M);
                    }
                }
                else
                {
                    // Without a main property, only an information popup is shown and nothing
                    // changes.
                    PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSelectPropertyFirst"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineSelectPropertyFirst"));
                }

            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Same as the comparison selection, but creates a new property with the same owner type
        /// and property type arguments.
        /// </summary>
        private void CommandNewComparisonPropertyExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DeviceCheckTemplateProperty.Property != null)
                {
                    var propertyHandler = new PropertyHandler(
                        _dataCollection, OwnerType.ArticleInstance, this.DeviceCheckTemplateProperty.Property.PropertyType)
                    {
                        Owner = this
                    };
                    propertyHandler.ShowDialog();
                    if (propertyHandler.Saved)
                    {
                        DeviceCheckTemplateProperty.ComparisonProperty = propertyHandler.Property;
                        this.RenderUiForComparisonProperty(propertyHandler.Property, 0.00M);
                    }
                }
                else
                {
                    PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSelectPropertyFirst"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineSelectPropertyFirst"));
                }

            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Returns false and shows the validation popup when IsValid fails. In that case nothing is
        /// written to the object. On success it copies the checkboxes and difference into the
        /// object and updates the storage flags.
        /// </summary>
        private bool Save()
        {
            bool success = false;
            var errorMessage = string.Empty;
            if (IsValid(ref errorMessage))
            {
                //save stuff
                DeviceCheckTemplateProperty.VisibleOnPrintout = CheckBoxVisible.IsChecked.Value;
                DeviceCheckTemplateProperty.OverwriteValue = CheckBoxOverwrite.IsChecked.Value;
                decimal diff;
                // The TryParse result is not checked, so unparsable or empty text stores 0. For
                // example, "abc" gives 0, while "2.5" gives 2.5 under a culture that uses '.'.
                Decimal.TryParse(TextBoxNumericDiff.Text, out diff);
                DeviceCheckTemplateProperty.DecimalMaxDiffComparison = diff;
                // A new entry is marked as loaded, not yet stored and unchanged, and gets the
                // current user as creator. An edited entry that is already stored is marked as
                // changed. An edited entry that is not stored keeps its flags.
                if (_editMode == EditMode.New)
                {
                    DeviceCheckTemplateProperty.IsLoaded = true;
                    DeviceCheckTemplateProperty.IsStored = false;
                    DeviceCheckTemplateProperty.HasChanged = false;
                    DeviceCheckTemplateProperty.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                }
                else if (DeviceCheckTemplateProperty.IsStored && _editMode == EditMode.Edit)
                {
                    DeviceCheckTemplateProperty.IsLoaded = true;
                    DeviceCheckTemplateProperty.IsStored = true;
                    DeviceCheckTemplateProperty.HasChanged = true;
                }
                // Every successful save records the current user as last modifier, in both modes.
                DeviceCheckTemplateProperty.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                success = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
            }
            return success;
        }

        /// <summary>
        /// Seeds the builder with the incoming message and appends one translated line per failed
        /// check. The only check is that a main property is set.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            StringBuilder error = new StringBuilder(errorMessage);
            bool isValid = true;

            if (DeviceCheckTemplateProperty.Property == null)
            {
                isValid = false;
                error.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidProperty"));
            }

            errorMessage = error.ToString();
            return isValid;
        }

        /// <summary>
        /// Closes only when Save succeeds. After a failed validation the popup appears and the
        /// window stays open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    this.Saved = true;
                    this.Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Closes without changing Saved, so Window_Closing may still ask whether to save.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Saves without closing. Setting Saved also suppresses the closing question afterwards.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    this.Saved = true;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Stops the splash screen and brings this window to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Gives focus back to the owner window if one is set. The child dialogs opened here set
        /// Owner = this.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// The question is asked only if all of these hold: Save is enabled, the user's preference
        /// asks for it, nothing has been saved yet, an object exists and the form is not read-only.
        /// Yes saves and cancels closing if validation fails. No closes without saving. Cancel
        /// keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (this.ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && Saved == false && this.DeviceCheckTemplateProperty != null && IsReadOnly == false)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        if (this.Save())
                        {
                            Saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion EventHandler
    }
}
