/*
 * Runs a WPF dialog that creates a new ProductionType or edits an existing one. Each constructor
 * first calls Initialize, which builds the XAML controls, translates their captions, wires routed
 * commands and shortcuts, and fills the two combo boxes. The Save button, Apply and the save
 * prompt on closing all follow one path: IsValid checks the form, then Save() writes the form
 * values into _currentProductionType, stores it according to _editMode and records a history
 * entry. The _saved flag tells the closing handler and the opener whether anything was stored.
 * Copy is separate from the form: it clones a given object, stores the clone as new and records a
 * duplication.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for ProductionTypeHandler.xaml
    /// </summary>
    public partial class ProductionTypeHandler : Window
    {
        /// <summary>
        /// Set to true after a successful store through the Save button, Apply or the closing
        /// prompt. Window_Closing reads it so that it does not ask again, and the opener reads it
        /// through Saved.
        /// </summary>
        private bool _saved;
        private DataCollection _dataCollection;
        /// <summary>
        /// In Create mode this is a fresh instance. In Edit mode it is the caller's own instance,
        /// so saving writes the form values straight into that object. Copy replaces it with the
        /// clone.
        /// </summary>
        private ProductionType _currentProductionType;
        /// <summary>
        /// Save() uses this to choose between adding to the collection (Create) and flagging a
        /// change (Edit). It also limits Apply to Edit mode.
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;


        public bool Saved
        {
            get
            {
                return _saved;
            }
        }
        public ProductionType ProductionType
        {
            get
            {
                return _currentProductionType;
            }
        }

        /// <summary>
        /// These are instance fields, so each dialog gets its own commands. HandleCommandBindings
        /// binds them to handlers and buttons.
        /// </summary>
        public System.Windows.Input.RoutedCommand CommandNewTimeTableTemplate = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandNewProjectFee = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandSave = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandCancel = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandApply = new System.Windows.Input.RoutedCommand();


        /// <summary>
        /// Create mode. CanApply mirrors ApplyButton.IsEnabled, so disabling the button here also
        /// blocks Ctrl+S. A new object can therefore only be stored through Save, which closes the
        /// window.
        /// </summary>
        public ProductionTypeHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
            _currentProductionType = new ProductionType();
            _editMode = EditMode.Create;
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Edit mode. Initialize must run before the form is filled, because it creates the
        /// controls and gives the combo boxes their sources. The stored SelectedItem values must be
        /// in those sources to be selected.
        /// </summary>
        public ProductionTypeHandler(DataCollection dataCollection, ProductionType selectedProductionType)
        {
            Initialize(dataCollection);
            _currentProductionType = selectedProductionType;
            _editMode = EditMode.Edit;
            RenderPropertiesContainerControl(selectedProductionType);
        }


        /// <summary>
        /// Connects each command to its handler, its button and an optional CanExecute check. The
        /// shortcuts are: Ctrl+S applies, Ctrl+Enter saves and closes, and Escape cancels.
        /// Cancelling still passes through Window_Closing.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding newTimeTableTemplateBinding = new CommandBinding(CommandNewTimeTableTemplate, ButtonNewTimeTableTemplate_Click, CanNewTimeTableTemplate);
            this.CommandBindings.Add(newTimeTableTemplateBinding);
            this.ButtonNewTimeTableTemplate.Command = CommandNewTimeTableTemplate;

            CommandBinding newProjectFeeBinding = new CommandBinding(CommandNewProjectFee, ButtonNewProjectFee_Click, CanNewProjectFee);
            this.CommandBindings.Add(newProjectFeeBinding);
            this.ButtonNewProjectFee.Command = CommandNewProjectFee;

            CommandBinding saveBinding = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(saveBinding);
            this.ButtonSave.Command = CommandSave;

            CommandBinding cancelBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cancelBinding);
            this.ButtonCancel.Command = CommandCancel;

            CommandBinding applyBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(applyBinding);
            this.ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Apply availability follows the button state set by the constructors and
        /// EnableReadOnlyForm, so it is unavailable in Create mode and in read-only mode.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }
        /// <summary>
        /// Checks the user's CREATE right for time-table templates. When the right is missing, the
        /// template combo box is disabled as well as the New button, so existing templates cannot
        /// be picked either.
        /// </summary>
        private void CanNewTimeTableTemplate(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canCreate = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TimeTableTemplate, "CREATE");
            if (!canCreate)
            {
                ComboBoxTimeTableTemplate.IsEnabled = false;
            }
            e.CanExecute = canCreate;
        }

        /// <summary>
        /// Same CREATE-right check for project fee scales. Unlike the template check, it only
        /// affects the command, not the combo box.
        /// </summary>
        private void CanNewProjectFee(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canCreate = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ProjectFeeScale, "CREATE");
            e.CanExecute = canCreate;
        }

        /// <summary>
        /// InitializeComponent has to come first, because every later step touches named controls.
        /// Both combo box sources are sorted by Name and passed through
        /// ComboBoxController.CreateNullableSource.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            this.InitializeComponent();
            _dataCollection = dataCollection;

            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();

            HandleCommandBindings();
            //Fils comboboxes....
            ComboBoxProjectFee.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.ProjectFeeScales.OrderBy(pfs => pfs.Name).ToList());
            ComboBoxTimeTableTemplate.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.TimeTableTemplates.OrderBy(pfs => pfs.Name).ToList());

            // The discount control shows as many decimals as the application-wide default setting.
            NumericUpDownDiscountForFlatRates.Decimals = dataCollection.IxriNoSettings.DefaultDecimals;
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The notice appears only when the form is read-only and a non-empty message is given; in
        /// every other case it is collapsed. Because Window_Closing checks ButtonSave.IsEnabled, a
        /// read-only form never asks to save on close. Apply is re-enabled only in Edit mode.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            TextBoxName.IsEnabled = !isReadOnly;
            ComboBoxProjectFee.IsEnabled = !isReadOnly;
            ComboBoxTimeTableTemplate.IsEnabled = !isReadOnly;
            NumericUpDownDiscountForFlatRates.IsEnabled = !isReadOnly;

            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly && _editMode == EditMode.Edit;
        }


        /// <summary>
        /// Each caption is looked up by a translation key through the shared ControlTranslator
        /// instance.
        /// </summary>
        private void TranslateControls()
        {
            this.Title = _controlTranslator.TranslateCode("TitleProductionTypeHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelProjectFee, "FormProjectFeeScale");
            _controlTranslator.TranslateLabel(LabelDiscountForFlatRates, "FormDiscountForFlatRates");
            _controlTranslator.TranslateLabel(LabelTimeTableTemplate, "FormTimeTableTemplate");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }


        /// <summary>
        /// Returns null for null input. Otherwise it clones the original, stamps the current user
        /// as both creator and last modifier, and makes the clone the current object, so a later
        /// Save() acts on the copy. Save(newProductionType) adds the clone to the collection as
        /// unstored. The clone is then handed to StoringProcessor and a duplication history entry
        /// links it to the original. The form is not read.
        /// </summary>
        public ProductionType Copy(ProductionType originalProductionType)
        {
            ProductionType newProductionType = null;
            if (originalProductionType != null)
            {
                newProductionType = new ProductionType();
                originalProductionType.Clone(ref newProductionType);
                newProductionType.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                newProductionType.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _currentProductionType = newProductionType;
                Save(newProductionType);
                StoringProcessor.HandleStorable(newProductionType);
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.ProductionType, originalProductionType, newProductionType);
            }
            return newProductionType;
        }

        /// <summary>
        /// Only fills the form in Edit mode with a non-null object. The combo boxes select by
        /// object, so the referenced fee scale or template must be an item in their source.
        /// </summary>
        private void RenderPropertiesContainerControl(ProductionType productionType)
        {
            if (productionType != null && _editMode == EditMode.Edit)
            {
                TextBoxName.Text = productionType.Name;
                ComboBoxProjectFee.SelectedItem = productionType.ProjectFeeScale;
                ComboBoxTimeTableTemplate.SelectedItem = productionType.TimeTableTemplate;
                NumericUpDownDiscountForFlatRates.Value = productionType.DiscountForFlatRates;
            }
        }


        /// <summary>
        /// The only rule is a non-empty name; a name of just spaces, such as " ", passes. Each
        /// failure appends one translated line to the message, which is returned through the ref
        /// parameter. An empty message means no errors.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool isSuccessfull = true;
            StringBuilder errorMessageBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(this.TextBoxName.Text))
            {
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isSuccessfull = false;
            }

            errorMessage = errorMessageBuilder.ToString();
            return isSuccessfull;
        }

        /// <summary>
        /// Always returns true; exceptions reach the caller's catch block. Form values are copied
        /// into the current object before storing, so the stored object and the history entry both
        /// show the edited state.
        /// </summary>
        private bool Save()
        {
            AugmentProductionTypeByForm(ref _currentProductionType);
            if (_editMode == EditMode.Create)
            {
                Save(_currentProductionType);
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.ProductionType, _currentProductionType);
            }
            else if (_editMode == EditMode.Edit)
            {
                Save(_currentProductionType, true);
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.ProductionType, _currentProductionType);
            }
            return true;
        }

        /// <summary>
        /// A new object is marked unstored and added to ProductionTypeCollection. An updated one
        /// only gets HasChanged set. Both are marked loaded and then passed to
        /// StoringProcessor.HandleStorable.
        /// </summary>
        private void Save(ProductionType productionTypeToSave, bool isUpdated = false)
        {
            if (isUpdated)
            {
                productionTypeToSave.HasChanged = true;
            }
            else
            {
                productionTypeToSave.IsStored = false;
                _dataCollection.ProductionTypeCollection.Add(productionTypeToSave);
            }
            productionTypeToSave.IsLoaded = true;

            StoringProcessor.HandleStorable(productionTypeToSave);
        }

        /// <summary>
        /// The `as` casts turn an empty selection, or any item that is not of the expected type,
        /// into null. This clears the reference instead of throwing.
        /// </summary>
        private void AugmentProductionTypeByForm(ref ProductionType productionTypeToAugment)
        {
            productionTypeToAugment.Name = TextBoxName.Text;
            productionTypeToAugment.ProjectFeeScale = ComboBoxProjectFee.SelectedItem as ProjectFeeScale;
            productionTypeToAugment.TimeTableTemplate = ComboBoxTimeTableTemplate.SelectedItem as TimeTableTemplate;
            productionTypeToAugment.DiscountForFlatRates = NumericUpDownDiscountForFlatRates.Value;
        }


        /// <summary>
        /// Opens the fee scale dialog modally. If it saved, the item source is cleared and rebuilt,
        /// so the new entry appears in name order, and then the new entry is selected. Errors are
        /// logged, not shown.
        /// </summary>
        private void ButtonNewProjectFee_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ProjectFeeScaleHandler handler = new ProjectFeeScaleHandler(_dataCollection);
                handler.Owner = this;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    ComboBoxProjectFee.ItemsSource = null;
                    ComboBoxProjectFee.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.ProjectFeeScales.OrderBy(pfs => pfs.Name).ToList());
                    ComboBoxProjectFee.SelectedItem = handler.CurrentStorable;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same flow as for fee scales, but for time-table templates: rebuild the sorted source and
        /// select the newly saved template.
        /// </summary>
        private void ButtonNewTimeTableTemplate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TimeTableTemplateHandler handler = new TimeTableTemplateHandler(_dataCollection);
                handler.Owner = this;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    ComboBoxTimeTableTemplate.ItemsSource = null;
                    ComboBoxTimeTableTemplate.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.TimeTableTemplates.OrderBy(ttt => ttt.Name).ToList());
                    ComboBoxTimeTableTemplate.SelectedItem = handler.TimeTableTemplate;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// _saved is set before Close, because Close raises Window_Closing, which would otherwise
        /// ask about saving again. If validation fails, the window stays open and shows the
        /// collected errors.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
                    this.Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closing still goes through Window_Closing, so Cancel can end in a save prompt or a
        /// cancelled close.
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
        /// Works like Save but leaves the window open. Because _saved stays true afterwards, a
        /// later close does not ask about saving even after further edits.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null; ;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region EventHandlers
        /// <summary>
        /// Ends the splash screen once the dialog is shown and brings the dialog to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Gives focus back to the owning window, if there is one, after the dialog closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks only when saving is possible, the current user's preference wants the question, and
        /// nothing has been saved yet. Yes validates and saves; an invalid form shows its errors
        /// and keeps the window open. No closes without saving. Cancel keeps the window open. The
        /// preference is read from DataCollection.CurrentInstance, not from _dataCollection.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (this.ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    MessageBoxResult result = IxriNo.Visuals.Controller.PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        string message = null;
                        if (this.IsValid(ref message))
                        {
                            this.Save();
                            this._saved = true;
                        }
                        else
                        {
                            IxriNo.Visuals.Controller.PopupControls.ShowValidationErrorPopup(this, _dataCollection, message, false);
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

    }
}
