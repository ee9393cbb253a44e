/*
 * An editor window for a TransportExportSettingsTemplate that serves both to create a template and
 * to edit one. Each constructor runs FillExportLanguageGaps on the TemporaryExport and
 * PermanentExport parts and sets the storable flags before Initialize, which builds the controls
 * and hands CurrentStorable to the two part user controls. For editing, AugmentForm then copies
 * the template's fields into the form. Save checks the name, copies the form back into
 * CurrentStorable, adds a new template to the DataCollection and passes it to StoringProcessor.
 * The Save command then closes the window, while Apply keeps it open; both set Saved for the
 * caller.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für TransportExportSettingsTemplateHandler.xaml
    /// </summary>
    public partial class TransportExportSettingsTemplateHandler : Window, IStorableHandlerUserControl<TransportExportSettingsTemplate>
    {
        private ControlTranslator _controlTranslator;
        private IxriNo.DataWarehouse.DataCollection _dataCollection;

        public TransportExportSettingsTemplate CurrentStorable
        {
            get; private set;
        }
        public bool Saved { get; private set; }
        /// <summary>
        /// Set only in the constructors; Save reads it to decide whether to stamp the creator and
        /// add the template to the collection.
        /// </summary>
        public IxriNo.DataWarehouse.Models.Enum.EditMode EditMode { get; }

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #region Initialize

        /// <summary>
        /// For new templates
        /// </summary>
        public TransportExportSettingsTemplateHandler(IxriNo.DataWarehouse.DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            // A new template starts out flagged as loaded, unchanged and not yet stored.
            CurrentStorable = new TransportExportSettingsTemplate();
            CurrentStorable.IsLoaded = true;
            CurrentStorable.HasChanged = false;
            CurrentStorable.IsStored = false;
            TransportExportSettingsPartController transportExportSettingsPartController = new TransportExportSettingsPartController(dataCollection, CurrentStorable);
            transportExportSettingsPartController.FillExportLanguageGaps(CurrentStorable.TemporaryExport);
            transportExportSettingsPartController.FillExportLanguageGaps(CurrentStorable.PermanentExport);

            // Initialize must come after CurrentStorable is set, since it passes CurrentStorable
            // to the part user controls.
            Initialize(dataCollection);
            EditMode = DataWarehouse.Models.Enum.EditMode.New;
            // CanApply returns ApplyButton.IsEnabled, so disabling the button here also blocks the
            // Ctrl+S gesture, which is bound to Apply. A new template can therefore only be saved
            // and closed.
            ApplyButton.IsEnabled = false;

        }

        /// <summary>
        /// The given template object is edited in place: Save writes the form values directly into
        /// it.
        /// </summary>
        public TransportExportSettingsTemplateHandler(IxriNo.DataWarehouse.DataCollection dataCollection, TransportExportSettingsTemplate transportExportSettingsTemplate)
        {
            CurrentStorable = transportExportSettingsTemplate;
            TransportExportSettingsPartController transportExportSettingsPartController = new TransportExportSettingsPartController(dataCollection, CurrentStorable);
            transportExportSettingsPartController.FillExportLanguageGaps(CurrentStorable.TemporaryExport);
            transportExportSettingsPartController.FillExportLanguageGaps(CurrentStorable.PermanentExport);
            CurrentStorable.IsLoaded = true;
            CurrentStorable.HasChanged = true;
            CurrentStorable.IsStored = true;
            // This constructor does not set _dataCollection itself and relies on Initialize to
            // assign it.
            Initialize(dataCollection);

            EditMode = DataWarehouse.Models.Enum.EditMode.Edit;

            // Fills the form from the template; the new-template path skips this, so its fields
            // keep their XAML defaults.
            AugmentForm(CurrentStorable);
        }

        #endregion

        public void HandleCommandBindings()
        {
            CommandBinding cmdBind;
            cmdBind = new CommandBinding(CommandSave, ButtonSave_Click, CanSave);
            this.CommandBindings.Add(cmdBind);
            ButtonSave.Command = CommandSave;

            cmdBind = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cmdBind);
            ButtonCancel.Command = CommandCancel;

            cmdBind = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(cmdBind);
            ApplyButton.Command = CommandApply;

            // Unlike the part dialog, Ctrl+S applies and keeps the window open, while Ctrl+Enter
            // saves and closes.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            // Save is blocked only through EnableReadOnlyForm; a read-only form can still be
            // cancelled.
            e.CanExecute = !IsReadOnly;
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Shared by both constructors. InitializeComponent runs first so the named controls exist
        /// before the translator and the child controls use them.
        /// </summary>
        private void Initialize(IxriNo.DataWarehouse.DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            // All three pickers get the same "FormCustomer" and "CUSTOMER" arguments; their
            // captions are set separately in TranslateControls.
            ChooseUserControlPrimary.Initialize(dataCollection, "FormCustomer", "CUSTOMER", null);
            ChooseUserControlSecondary.Initialize(dataCollection, "FormCustomer", "CUSTOMER", null);
            ChooseUserControlCarrier.Initialize(dataCollection, "FormCustomer", "CUSTOMER", null);
            // The last argument is true for the temporary part control and false for the permanent
            // one.
            TransportExportSettingsPartTemporaryUserControl.Initialize(dataCollection, this, CurrentStorable, true);
            TransportExportSettingsPartPermanentUserControl.Initialize(dataCollection, this, CurrentStorable, false);

            TranslateControls();
            HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; }


        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            // The notice appears only when the form is read-only and a non-empty message is given;
            // every other call hides it.
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = System.Windows.Visibility.Collapsed;
            }

            ButtonSave.IsEnabled = !isReadOnly;
            // Calling this with false re-enables Apply, even for a new template whose constructor
            // disabled it.
            ApplyButton.IsEnabled = !isReadOnly;
        }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        public void AugmentForm(TransportExportSettingsTemplate transportExportSettingsTemplate)
        {
            CurrentStorable = transportExportSettingsTemplate;
            TextBoxName.Text = transportExportSettingsTemplate.Name;
            DateCallDate.SelectedDate = transportExportSettingsTemplate.CallDate;
            TextBoxQuestionsToCarrier.Text = transportExportSettingsTemplate.QuestionsToCarrier;
            TextBoxComment.Text = transportExportSettingsTemplate.Comment;
            ChooseUserControlPrimary.SelectedItem = transportExportSettingsTemplate.PrimaryContact;
            ChooseUserControlSecondary.SelectedItem = transportExportSettingsTemplate.SecondaryContact;
            ChooseUserControlCarrier.SelectedItem = transportExportSettingsTemplate.Carrier;
            NumericDocumentExport.Value = transportExportSettingsTemplate.LeadTimeDocumentExportBusinessDays;
            NumericDocumentImport.Value = transportExportSettingsTemplate.LeadTimeDocumentImportBusinessDays;
            NumericSpecialProcessing.Value = transportExportSettingsTemplate.LeadTimeSpecialHandlingBusinessDays;
        }

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TransportExportSettingsTemplate");

            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelCallDate, "FormCallDate");

            _controlTranslator.TranslateLabel(ChooseUserControlPrimary.LabelPerson, "FormPrimaryContact");
            _controlTranslator.TranslateLabel(ChooseUserControlSecondary.LabelPerson, "FormSecondaryContact");
            _controlTranslator.TranslateLabel(ChooseUserControlCarrier.LabelPerson, "FormCarrier");

            _controlTranslator.TranslateLabel(LabelDocumentExportDays, "WorkingDays");
            _controlTranslator.TranslateLabel(LabelDocumentImportDays, "WorkingDays");
            _controlTranslator.TranslateLabel(LabelSpecialProcessingDays, "WorkingDays");

            _controlTranslator.TranslateLabel(LabelLeadTime, "FormLeadTimes");
            _controlTranslator.TranslateLabel(LabelDocumentExport, "FormDocumentExport");
            _controlTranslator.TranslateLabel(LabelDocumentImport, "FormDocumentImport");
            _controlTranslator.TranslateLabel(LabelSpecialProcessing, "FormSpecialProcessing");
            _controlTranslator.TranslateLabel(LabelQuestionsToCarrier, "FormQuestionsToCarrier");
            _controlTranslator.TranslateLabel(LabelComment, "FormTransportComment");
            _controlTranslator.TranslateLabel(LabelTemporaryImportation, "FormTemporaryImportation");
            _controlTranslator.TranslateLabel(LabelPermanentImportation, "FormPermanentImportation");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Always returns true; the check that Save relies on is the private overload below.
        /// </summary>
        public bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Collects one translated line per failed rule in errorMessage. Only the name is checked:
        /// an empty name yields false and the "ErrorMessageInvalidName" text, while a name of only
        /// spaces passes because IsNullOrEmpty does not trim.
        /// </summary>
        private bool Validate(ref string errorMessage)
        {
            bool result = true;

            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                result = false;
            }

            errorMessage = sb.ToString();
            return result;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // When Save returns false it has already shown the validation popup, and the
                // window stays open for corrections.
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        public bool Save()
        {
            bool result = false;
            string errorMessage = string.Empty;
            // Nothing is written to CurrentStorable unless validation passes, so a failed save
            // leaves the template as it was.
            if (Validate(ref errorMessage))
            {
                CurrentStorable.Name = TextBoxName.Text;
                CurrentStorable.CallDate = DateCallDate.SelectedDate;
                CurrentStorable.QuestionsToCarrier = TextBoxQuestionsToCarrier.Text;
                CurrentStorable.Comment = TextBoxComment.Text;
                CurrentStorable.PrimaryContact = ChooseUserControlPrimary.SelectedItem;
                CurrentStorable.SecondaryContact = ChooseUserControlSecondary.SelectedItem;
                CurrentStorable.Carrier = ChooseUserControlCarrier.SelectedItem;
                CurrentStorable.LeadTimeDocumentExportBusinessDays = NumericDocumentExport.Value;
                CurrentStorable.LeadTimeDocumentImportBusinessDays = NumericDocumentImport.Value;
                CurrentStorable.LeadTimeSpecialHandlingBusinessDays = NumericSpecialProcessing.Value;
                // The last-modified user is stamped on every save, and the creator and the
                // collection entry only in New mode. Both happen before StoringProcessor receives
                // the template.
                CurrentStorable.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                if (EditMode == DataWarehouse.Models.Enum.EditMode.New)
                {
                    CurrentStorable.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    _dataCollection.TransportExportSettingsTemplates.Add(CurrentStorable);
                }
                StoringProcessor.HandleStorable(CurrentStorable);
                result = true;
            }
            else
            {
                // The error text holds one line per failed rule, built by the private Validate.
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
            }
            return result;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Reached through the Apply button or Ctrl+S; it saves the same way as the Save button but
        /// leaves the window open.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    this.Saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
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
                // The window may have no owner; when it has one, focus returns to it after
                // closing.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
    }
}
