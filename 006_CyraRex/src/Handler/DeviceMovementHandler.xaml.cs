/*
 * Runs a WPF dialog that creates, edits or books a DeviceMovement, a record that moves an article
 * instance, or an article summary under a dummy serial, to or from a person with a signed amount.
 * Both real constructors call Initialize, which translates labels, binds commands and applies the
 * stock-regulation or edit-entry layout; the second constructor then copies an existing movement
 * into the controls through AugmentForm. The chosen person, process and article live in private
 * fields set by the SetSelected methods, and most changes end in ReRenderForm, which recomputes
 * the amount range, the enabled booking variants and the plausibility checkbox. Save runs
 * FormIsValid, writes the control values back into DeviceMovement, stores it and books it when
 * plausible; on failed validation it may open nested instances of this same window for an
 * unplausible or counter movement. Saved tells the caller, after ShowDialog returns, whether the
 * window closed through a successful save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;
using IxriNo.Visuals.Handler;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for DeviceMovementHandler.xaml
    /// </summary>
    public partial class DeviceMovementHandler : Window
    {
        /// <summary>
        /// Set to true only by CommandSave_Executed and AutoBooking, after Save returns true and
        /// right before Close, so it stays false when the window is cancelled or closed by other
        /// means.
        /// </summary>
        public bool Saved { get; private set; }
        /// <summary>
        /// The movement being edited: created fresh by the first constructor and passed in by the
        /// second; Save writes the control values back into this same instance before storing and
        /// booking it.
        /// </summary>
        public DeviceMovement DeviceMovement { get; private set; }
        /// <summary>
        /// Source of translations, configuration, lookups and stored collections; it is still null
        /// while InitializeComponent runs and in the designer constructor, which is why
        /// ReRenderForm returns early when it is null.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Current selections shown in the text boxes; FormIsValid and Save read these fields, not
        /// the text box contents.
        /// </summary>
        private Person _selectedPerson;
        private Process _selectedProcess;
        /// <summary>
        /// Set by the instance overload of SetSelectedArticle and cleared by the summary overload;
        /// passed together with _selectedArticleSummary to DeviceMovement.SetArticle.
        /// </summary>
        private ArticleInstance _selectedArticle;
        /// <summary>
        /// Set only by the summary overload of SetSelectedArticle, which is used for dummy bookings
        /// found by barcode or chosen as an anonymous summary.
        /// </summary>
        private ArticleSummary _selectedArticleSummary;
        /// <summary>
        /// Holder of the selected instance when GetWhereIsStorable resolves to a Person, and null
        /// otherwise; FormIsValid uses it to reject bookings that contradict the article's current
        /// location, and it drives the where-is edit command.
        /// </summary>
        private Person _personWhereCurrentlySelectedArticleIs;
        /// <summary>
        /// Stock-regulation mode: hides article, serial and process groups, presets plausibility,
        /// treats the form like a dummy booking in ReRenderForm and asks whether the rental stock
        /// is to be changed on save.
        /// </summary>
        private bool _stockRegualtion;
        /// <summary>
        /// Edit-entry mode: only dates and release group fields stay relevant; validation relaxes
        /// the article rules and Save writes fields without asking for confirmation and without
        /// booking.
        /// </summary>
        private bool _editEntry;
        /// <summary>
        /// Set in AugmentForm only when a plausible dummy movement is opened outside edit-entry
        /// mode; SetReadOnly then keeps the dummy checkbox enabled and Save only replaces the dummy
        /// by the selected article or stores the commentary.
        /// </summary>
        private bool _dummyReplacementMode;
        /// <summary>
        /// Set by SetReadOnly; while true FormIsValid runs no checks at all, so a read-only
        /// movement can still be saved for its commentary.
        /// </summary>
        private bool _updateCommentaryMode;

        /// <summary>
        /// When true, Window_ContentRendered calls AutoBooking, which ticks plausibility and saves
        /// without user input, and Save skips the plausibility confirmation dialog.
        /// </summary>
        private bool _autoBooking;

        #region CommandExecution

        /// <summary>
        /// Per-window commands wired to their buttons and handlers in HandleCommandBindings; only
        /// CommandEditPerson has a CanExecute rule.
        /// </summary>
        public RoutedCommand CommandSelectPerson = new RoutedCommand();
        public RoutedCommand CommandEditPerson = new RoutedCommand();
        public RoutedCommand CommandEditWhereIsPerson = new RoutedCommand();
        public RoutedCommand CommandSelectProcess = new RoutedCommand();
        public RoutedCommand CommandSelectArticle = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        #endregion CommandExecution

        /// <summary>
        /// Skeleton Designer konstruktor.
        /// </summary>
        [Obsolete("Konstruktor für den UI-Designer. Nicht verwenden.")]
        public DeviceMovementHandler()
        {
            // Builds only the XAML tree; with _dataCollection left null, ReRenderForm returns at
            // once and none of the handlers has data to work with.
            InitializeComponent();
        }

        /// <summary>
        /// Creates a dialog for a brand-new movement; stockRegualtion switches to the
        /// stock-regulation layout.
        /// </summary>
        public DeviceMovementHandler(DataCollection dataCollection, bool stockRegualtion = false)
        {
            // Initialize runs before DeviceMovement is assigned, so the ReRenderForm call inside
            // it sees a null movement and takes the branch that clears direction text and unticks
            // plausibility unless in stock regulation.
            Initialize(dataCollection, stockRegualtion, false);
            DeviceMovement = new DeviceMovement();

            //Damit der Storing Processor neue Devicemovements ordentlich als LastModified behandelt
            DeviceMovement.IsLoaded = true;
            // The current user is recorded as both creator and last modifier of the new movement.
            DeviceMovement.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            DeviceMovement.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            // A new movement defaults to the current time; the editing constructor takes its dates
            // from the stored movement instead.
            DateTimePickerBookingDate.SetDateTime(DateTime.Now);
        }

        /// <summary>
        /// Opens an existing movement; autoBooking makes the window save itself once rendered and
        /// editEntry switches to the reduced edit layout.
        /// </summary>
        public DeviceMovementHandler(DataCollection dataCollection, DeviceMovement DeviceMovement, bool stockRegualtion = false, bool autoBooking = false, bool editEntry = false)
        {
            Initialize(dataCollection, stockRegualtion, autoBooking, editEntry);
            // The parameter shares the property's name, so this. is needed to reach the property;
            // it is set after Initialize so AugmentForm sees the movement.
            this.DeviceMovement = DeviceMovement;
            AugmentForm();
        }
        
        /// <summary>
        /// Shared setup for both real constructors; InitializeComponent must run first so the named
        /// controls exist, and the mode flags must be set before Translate and the Render methods
        /// read them.
        /// </summary>
        private void Initialize(DataCollection dataCollection, bool stockRegualtion, bool autoBooking, bool editEntry = false)
        {
            InitializeComponent();
            _autoBooking = autoBooking;
            _stockRegualtion = stockRegualtion;
            _editEntry = editEntry;
            _dataCollection = dataCollection;
            // History grid columns come from the configured column set for device movement
            // history.
            DataGridControls.RenderDataGridColumns(DataGridSerialHistory, _dataCollection.Configuration.DeviceMovementColumnsHistory, true);
            // Both customer-type combo boxes share the translated enum list, so SetSelectedPerson
            // and SetSelectedArticle can select CustomerType values directly.
            ComboBoxCustomerType.ItemsSource = StaticTranslatableEnumCollection<CustomerType>.GetObjects();
            ComboBoxCustomerTypeWhereIs.ItemsSource = StaticTranslatableEnumCollection<CustomerType>.GetObjects();
            // Release groups sorted by name; later code selects entries by assigning objects to
            // SelectedItem, so only values found in this list end up selected, and assigning an
            // empty string clears the selection.
            ComboBoxReleaseGroup.ItemsSource = _dataCollection.GetAllBaseReleaseGroups().OrderBy(r => r.Name).ToList();
            BarcodeInputUserControl.Initialize(_dataCollection);
            // The amount comes from NumericAmount, so the barcode control only delivers the
            // scanned text.
            BarcodeInputUserControl.DisableQuantityInput();
            // Scans and manual entries arrive through this event; the handler is removed again in
            // Window_Closed.
            BarcodeInputUserControl.EnterText += BarcodeInputUserControl_EnterText;
            Translate();
            HandleCommandBindings();
            // Both layout methods run unconditionally and each does nothing unless its own flag is
            // set; ReRenderForm runs last so enablement reflects the chosen layout.
            RenderStockRegulationMode();
            RenderEditEntryMode();
            ReRenderForm();
        }

        /// <summary>
        /// Fills every caption from the translation collection; the window title prefers stock
        /// regulation over edit entry over the default title.
        /// </summary>
        private void Translate()
        {
            if (_stockRegualtion)
            {
                Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("StockRegulation");
            }
            else if (_editEntry)
            {
                Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleEditEntry");
            }
            else
            {
                Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleDeviceMovementHandler");
            }
            LabelDate.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormBookingDate");
            LabelRentChargedUntil.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormRentChargedUntil");
            LabelRentFreeUntil.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormRentFreeUntil");
            LabelReleasedDate.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormReleasedDate");
            LabelPerson.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPerson");
            LabelCustomerType.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCustomerType");
            LabelCustomerTypeWhereIs.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCustomerType");
            LabelCustomerNumber.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCustomerNumber");
            LabelCustomerNumberWhereIs.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormCustomerNumber");
            LabelProcess.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormProcess");
            LabelStocktaking.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormStocktaking");
            LabelArticle.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormArticle");
            // The barcode control's own caption is blanked because LabelSerial carries the serial
            // label instead.
            BarcodeInputUserControl.LabelSerialNewQuick.Content = "";
            LabelSerial.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("LabelSerialNumber");
            CheckBoxIsDummy.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("UseDummy"); 
            LabelReleaseGroup.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormReleaseGroup");
            LabelArticleGroup.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormArticleGroup");
            LabelWhereIs.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormWhereIs");
            // These placeholder texts stay until SetSelectedPerson, SetSelectedProcess or
            // SetSelectedArticle overwrite them with the selection.
            TextBoxPerson.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");
            TextBoxProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProcess");
            TextBoxArticle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseArticle");
            LabelAmount.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormAmount");
            LabelBookingVariant.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormBookingVariant");
            RadioButtonNone.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("BookingVariantNone");
            RadioButtonA.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("BookingVariantA");
            RadioButtonB.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("BookingVariantB");
            RadioButtonC.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("BookingVariantC");
            LabelCommentary.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormComment");
            LabelRegulateDeviceStock.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormRegulateDeviceStock");
            RadioButtonRegulateDeviceStockYes.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("Yes");
            RadioButtonRegulateDeviceStockNo.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("No");
            LabelIsPlausible.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormIsPlausible");
            ButtonSave.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
        }

        /// <summary>
        /// Copies a stored movement into the controls; the selection setters run first because
        /// SetSelectedProcess also replaces the person and booking date, which later lines then
        /// correct from the movement.
        /// </summary>
        private void AugmentForm()
        {
            SetSelectedPerson(DeviceMovement.Person);
            SetSelectedProcess(DeviceMovement.Process);
            SetSelectedArticle(DeviceMovement.Article);
            // Outside dummy and edit-entry mode the release group was already taken from the
            // article summary by SetSelectedArticle, so the stored value is applied only in these
            // two cases.
            if (DeviceMovement.IsDummySerial || _editEntry)
            {
                if (DeviceMovement.ReleaseGroup != null)
                {
                    ComboBoxReleaseGroup.SelectedItem = DeviceMovement.ReleaseGroup;
                }
            }
            CheckBoxIsDummy.IsChecked = DeviceMovement.IsDummySerial;
            NumericAmount.Value = DeviceMovement.Amount;
            CheckBoxStocktaking.IsChecked = DeviceMovement.IsStocktaking;
            // Re-renders after dummy flag and amount are known so amount limits and variant radios
            // match them before dates and variants are filled in.
            ReRenderForm();
            // Restores the stored booking date, overriding the delivery or process date set by
            // SetSelectedProcess.
            DateTimePickerBookingDate.SetDateTime(DeviceMovement.BookingDate);
            DatePickerRentChargedUntil.SelectedDate = DeviceMovement.RentChargedUntil;
            DatePickerRentFreeUntil.SelectedDate = DeviceMovement.RentFreeUntil;
            DatePickerReleasedDate.SelectedDate = DeviceMovement.ReleasedDate;
            // For an unplausible movement whose process has a delivery date on another day, the
            // picker is moved forward only when the booking was earlier: booked on the 3rd with
            // delivery on the 5th shows the 5th, booked on the 7th keeps the 7th.
            if (!DeviceMovement.IsPlausible && DeviceMovement.Process != null && DeviceMovement.Process.DeliveryDate.HasValue
                && DeviceMovement.BookingDate.Date != DeviceMovement.Process.DeliveryDate.Value.Date)
            {
                if (DeviceMovement.BookingDate.Date < DeviceMovement.Process.DeliveryDate.Value.Date)
                {
                    DateTimePickerBookingDate.SetDateTime(DeviceMovement.Process.DeliveryDate);
                }
            }
            TextBoxCommentary.Text = DeviceMovement.Commentary;
            // RegulateDeviceStock is compared with true and false separately, so a value that is
            // neither leaves both radio buttons as they were.
            if (DeviceMovement.RegulateDeviceStock == true)
            {
                RadioButtonRegulateDeviceStockYes.IsChecked = true;
            }
            else if (DeviceMovement.RegulateDeviceStock == false)
            {
                RadioButtonRegulateDeviceStockNo.IsChecked = true;
            }
            // Counter entries, flagged by Save before opening them in a nested window, open with
            // plausibility ticked even if they are stored as unplausible.
            CheckBoxIsPlausible.IsChecked = DeviceMovement.IsPlausible || DeviceMovement.IsCounterEntry;

            // Maps the stored variation to its radio button; any other value leaves the radios as
            // ReRenderForm set them.
            if (DeviceMovement.BookingVariation == BookingVariation.Normal)
            {
                RadioButtonNone.IsChecked = true;
            }
            else if (DeviceMovement.BookingVariation == BookingVariation.A)
            {
                RadioButtonA.IsChecked = true;
            }
            else if (DeviceMovement.BookingVariation == BookingVariation.B)
            {
                RadioButtonB.IsChecked = true;
            }
            else if (DeviceMovement.BookingVariation == BookingVariation.C)
            {
                RadioButtonC.IsChecked = true;
            }

            // Plausible movements opened outside edit entry become read-only; a dummy one enters
            // replacement mode first so SetReadOnly keeps the dummy checkbox usable.
            if (DeviceMovement.IsPlausible && !_editEntry)
            {
                if (DeviceMovement.IsDummySerial)
                {
                    _dummyReplacementMode = true;
                }
                SetReadOnly();
            }
        }

        /// <summary>
        /// Applies the stock-regulation layout: rent-charged date shown, article, serial, process,
        /// history and plausibility groups collapsed, and plausibility and regulate-yes preset so
        /// validation passes and Save books.
        /// </summary>
        private void RenderStockRegulationMode()
        {
            if (_stockRegualtion)
            {
                LabelRentChargedUntil.Visibility = Visibility.Visible;
                DatePickerRentChargedUntil.Visibility = Visibility.Visible;
                LabelStocktaking.Visibility = Visibility.Collapsed;
                CheckBoxStocktaking.Visibility = Visibility.Collapsed;
                TextDirection.Visibility = Visibility.Collapsed;
                GridArticle.Visibility = Visibility.Collapsed;
                GridSerial.Visibility = Visibility.Collapsed;
                GridArticleGroup.Visibility = Visibility.Collapsed;
                GridBookingVariation.Visibility = Visibility.Collapsed;
                GridCommantary.Visibility = Visibility.Collapsed;
                GridPlausible.Visibility = Visibility.Collapsed;
                GridRegulation.Visibility = Visibility.Collapsed;
                GridWhereIs.Visibility = Visibility.Collapsed;
                GridProcess.Visibility = Visibility.Collapsed;
                GridHistory.Visibility = Visibility.Collapsed;
                BorderHistory.Visibility = Visibility.Collapsed;
                BorderAmount.Visibility = Visibility.Collapsed;
                ComboBoxReleaseGroup.IsEnabled = true;
                this.Width = 540;
                // ReRenderForm treats stock regulation like a dummy booking and widens this range
                // to -1000 to 1000 whenever it runs.
                NumericAmount.MinValue = -100;
                NumericAmount.MaxValue = 100;
                CheckBoxIsPlausible.IsChecked = true;
                RadioButtonRegulateDeviceStockYes.IsChecked = true;
            }
        }

        /// <summary>
        /// Applies the edit-entry layout: rent and release dates are shown, booking date, amount
        /// and release group are locked, and the person, article and most other groups are hidden.
        /// </summary>
        private void RenderEditEntryMode()
        {
            if (_editEntry)
            {
                LabelRentChargedUntil.Visibility = Visibility.Visible;
                DatePickerRentChargedUntil.Visibility = Visibility.Visible;
                LabelRentFreeUntil.Visibility = Visibility.Visible;
                DatePickerRentFreeUntil.Visibility = Visibility.Visible;
                LabelReleasedDate.Visibility = Visibility.Visible;
                DatePickerReleasedDate.Visibility = Visibility.Visible;
                DateTimePickerBookingDate.IsEnabled = false;
                NumericAmount.IsEnabled = false;
                ComboBoxReleaseGroup.IsEnabled = false;
                LabelStocktaking.Visibility = Visibility.Collapsed;
                CheckBoxStocktaking.Visibility = Visibility.Collapsed;
                TextDirection.Visibility = Visibility.Collapsed;
                GridArticle.Visibility = Visibility.Collapsed;
                GridSerial.Visibility = Visibility.Collapsed;
                GridArticleGroup.Visibility = Visibility.Collapsed;
                GridBookingVariation.Visibility = Visibility.Collapsed;
                GridCommantary.Visibility = Visibility.Collapsed;
                GridPlausible.Visibility = Visibility.Collapsed;
                GridRegulation.Visibility = Visibility.Collapsed;
                GridWhereIs.Visibility = Visibility.Collapsed;
                GridProcess.Visibility = Visibility.Collapsed;
                GridHistory.Visibility = Visibility.Collapsed;
                BorderHistory.Visibility = Visibility.Collapsed;
                BorderAmount.Visibility = Visibility.Collapsed;
                ButtonSelectPerson.Visibility = Visibility.Collapsed;
                ImageEditCustomer.Visibility = Visibility.Collapsed;
                LabelPerson.Visibility = Visibility.Collapsed;
                TextBoxPerson.Visibility = Visibility.Collapsed;
                ComboBoxCustomerType.Visibility = Visibility.Collapsed;
                LabelCustomerType.Visibility = Visibility.Collapsed;
                TextBoxCustomerNumber.Visibility = Visibility.Collapsed;
                LabelCustomerNumber.Visibility = Visibility.Collapsed;
                BorderArticle.Visibility = Visibility.Collapsed;
                this.Width = 540;
                CheckBoxIsPlausible.Visibility = Visibility.Collapsed;
                RadioButtonRegulateDeviceStockYes.Visibility = Visibility.Collapsed;
                // The plausibility box and regulate-yes radio are hidden but still ticked, so the
                // plausibility-related checks in FormIsValid pass for edit entries.
                CheckBoxIsPlausible.IsChecked = true;
                RadioButtonRegulateDeviceStockYes.IsChecked = true;
            }
        }

        /// <summary>
        /// Locks every input that changes the booking itself and sets _updateCommentaryMode, so
        /// FormIsValid skips all checks and the commentary box remains the main editable field.
        /// </summary>
        public void SetReadOnly()
        {
            DateTimePickerBookingDate.IsEnabled = false;
            DatePickerRentChargedUntil.IsEnabled = false;
            DatePickerRentFreeUntil.IsEnabled = false;
            DatePickerReleasedDate.IsEnabled = false;
            ButtonSelectPerson.IsEnabled = false;
            ButtonSelectArticle.IsEnabled = false;
            BarcodeInputUserControl.TextBoxSerialNewQuick.IsReadOnly = true;
            BarcodeInputUserControl.DetectButton.IsEnabled = false;
            ButtonSelectProcess.IsEnabled = false;
            ComboBoxReleaseGroup.IsEnabled = false;
            NumericAmount.IsEnabled = false;
            RadioButtonNone.IsEnabled = false;
            RadioButtonRegulateDeviceStockYes.IsEnabled = false;
            RadioButtonRegulateDeviceStockNo.IsEnabled = false;
            CheckBoxIsPlausible.IsEnabled = false;
            TextInfoWhereIs.Visibility = Visibility.Collapsed;
            ImageEditWhereIsCustomer.IsEnabled = false;
            ImageEditCustomer.IsEnabled = false;
            CheckBoxStocktaking.IsEnabled = false;
            // In dummy replacement mode the dummy checkbox stays enabled, because unticking it is
            // how Save attaches a real article.
            if (!_dummyReplacementMode)
            {
                CheckBoxIsDummy.IsEnabled = false;
            }
            _updateCommentaryMode = true;
        }




        /// <summary>
        /// Binds each command to its handler and button and adds keyboard shortcuts: Ctrl+S and
        /// Ctrl+Enter save, Escape cancels; Initialize calls it once per window.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding _cmdSelectPerson = new CommandBinding(CommandSelectPerson, CommandSelectPerson_Executed);
            this.CommandBindings.Add(_cmdSelectPerson);
            ButtonSelectPerson.Command = CommandSelectPerson;

            // Only this binding has a CanExecute handler, so the edit-customer icon is disabled
            // while no person is selected.
            CommandBinding _cmdEditPerson = new CommandBinding(CommandEditPerson, CommandEditPerson_Executed, CanEditPerson);
            this.CommandBindings.Add(_cmdEditPerson);
            ImageEditCustomer.Command = CommandEditPerson;

            CommandBinding _cmdEditPersonWhereIs = new CommandBinding(CommandEditWhereIsPerson, CommandEditPersonWhereCurrentlySelectedArticleIs_Executed);
            CommandBindings.Add(_cmdEditPersonWhereIs);
            ImageEditWhereIsCustomer.Command = CommandEditWhereIsPerson;

            CommandBinding _cmdSelectProcess = new CommandBinding(CommandSelectProcess, CommandSelectProcess_Executed);
            this.CommandBindings.Add(_cmdSelectProcess);
            ButtonSelectProcess.Command = CommandSelectProcess;

            CommandBinding _cmdSelectArticle = new CommandBinding(CommandSelectArticle, CommandSelectArticle_Executed);
            this.CommandBindings.Add(_cmdSelectArticle);
            ButtonSelectArticle.Command = CommandSelectArticle;

            CommandBinding _cmdSave = new CommandBinding(CommandSave, CommandSave_Executed);
            this.CommandBindings.Add(_cmdSave);
            ButtonSave.Command = CommandSave;

            CommandBinding _cmdCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(_cmdCancel);
            ButtonCancel.Command = CommandCancel;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Allows editing the person only when one is selected.
        /// </summary>
        private void CanEditPerson(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _selectedPerson != null;
        }

        /// <summary>
        /// Opens the customer picker modally with this window as owner; the selection changes only
        /// when the picker reports Saved, and errors are logged with the movement while the window
        /// stays open.
        /// </summary>
        private void CommandSelectPerson_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonChooseHandler _ph = new PersonChooseHandler(_dataCollection, PersonType.Customer, null, null, null, false, null, null, null);
                _ph.Owner = this;
                _ph.ShowDialog();
                if (_ph.Saved)
                {
                    this.SetSelectedPerson(_ph.CurrentPerson);
                }
            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }

        /// <summary>
        /// Reloads the selected person from the data collection by hashcode, opens it in the person
        /// editor and re-selects the edited person afterwards so the customer type and number
        /// fields refresh.
        /// </summary>
        private void CommandEditPerson_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string _personHashcode = null;
                if (_selectedPerson != null)
                {
                    _personHashcode = _selectedPerson.Hashcode;
                }
                if (_selectedPerson != null && _personHashcode != null)
                {
                    Person person = _dataCollection.GetPerson(_personHashcode, true);
                    if (person != null)
                    {
                        PersonHandler winPerson = new PersonHandler(_dataCollection, person.PersonType, person, false);
                        winPerson.Owner = this;
                        winPerson.ShowDialog();
                        if (winPerson.Saved)
                        {
                            this.SetSelectedPerson(winPerson.CurrentPerson);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }

        /// <summary>
        /// Opens the person currently holding the article; after a save the same article is
        /// selected again so the where-is fields are read from the edited person.
        /// </summary>
        private void CommandEditPersonWhereCurrentlySelectedArticleIs_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_personWhereCurrentlySelectedArticleIs != null)
                {
                    PersonHandler winPerson = new PersonHandler(_dataCollection, _personWhereCurrentlySelectedArticleIs.PersonType, _personWhereCurrentlySelectedArticleIs, false);
                    winPerson.Owner = this;
                    winPerson.ShowDialog();
                    if (winPerson.Saved)
                    {
                        this.SetSelectedArticle(_selectedArticle);
                    }
                }
            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }

        /// <summary>
        /// Offers only non-archived confirmation processes with the filter grid hidden; Filter is
        /// called before ShowDialog so the list is already filtered when it appears.
        /// </summary>
        private void CommandSelectProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                ProcessChooseHandler ph = new ProcessChooseHandler(_dataCollection, true);
                ph.Owner = this;
                ph.FilterGrid.Visibility = Visibility.Collapsed;
                ph.LambdaFilter += p => !p.IsArchived && p.ProcessVariation == ProcessVariation.Confirmation;
                ph.Filter();
                ph.ShowDialog();
                if (ph.Saved)
                {
                    // Choosing a process also replaces the person with the process's person and
                    // locks the person button.
                    SetSelectedProcess(ph.CurrentProcess);
                }
            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }

        /// <summary>
        /// Selects an article through the rental disposal dialog; a preselected instance is passed
        /// with quantity 1 and marked complete, otherwise the dialog starts empty.
        /// </summary>
        private void CommandSelectArticle_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                List<ArticleType> articleTypeFilter = new List<ArticleType>();
                articleTypeFilter.Add(ArticleType.Rental);

                List<WorkingDay> restricatedWorkingDays = new List<WorkingDay>();

                List<ArticleInstance> nativeDisposedArticles = new List<ArticleInstance>();
                ArticleInstance nativeDisposedArticle = null;
                decimal ArticleQuantity = 0;
                if (_selectedArticle != null)
                {
                    nativeDisposedArticle = _selectedArticle;
                    nativeDisposedArticles.Add(nativeDisposedArticle);
                    ArticleQuantity = 1;
                }
                else
                {
                    nativeDisposedArticle = new ArticleInstance();
                }

                //Process to Handle ProcessArticles for Validation in ProcessChooseHandlerWindow
                Process _processToHandle = new Process();

                bool dispositionComplete = _selectedArticle != null;

                ProcessArticleDisposalHandler handler = new ProcessArticleDisposalHandler(_dataCollection, ProcessType.RentalProcess, ProcessVariation.Confirmation, articleTypeFilter, restricatedWorkingDays, null, nativeDisposedArticles, ArticleQuantity, dispositionComplete, _processToHandle);
                handler.Owner = this;
                handler.WindowState = WindowState.Maximized;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    // Exactly one disposed instance becomes the selection; none means an anonymous
                    // summary was chosen, which is booked as a dummy; two or more give an error
                    // and leave the selection unchanged.
                    if (handler.DisposedArticles.Count == 1)
                    {
                        this.SetSelectedArticle(handler.DisposedArticles[0]);
                    }
                    else if (handler.DisposedArticles.Count == 0)
                    {
                        this.SetSelectedArticle(handler.AnonymousSummaryArticle);
                        // The dummy box is ticked after SetSelectedArticle has already run, so
                        // that call used its non-dummy branch and emptied the serial box.
                        CheckBoxIsDummy.IsChecked = true;
                    }
                    else
                    {
                        PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseOneArticle"));
                    }
                }

            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }

        /// <summary>
        /// Handles text from the barcode control: an exact serial match among instances is selected
        /// first, else a summary with that barcode is selected as a dummy, else an error dialog
        /// shows; empty text is ignored.
        /// </summary>
        private void BarcodeInputUserControl_EnterText(BarcodeInputUserControl arg1, string arg2, decimal arg3)
        {
            try
            {
                //ArtikelSeriennummer eingegeben und noch nicht als ArticleInstance vorhanden
                if (!string.IsNullOrEmpty(arg2))
                {
                    ArticleInstance newSelectedArticle = _dataCollection.ArticleInstances.FirstOrDefault(art => art.SerialNumber == arg2);
                    if (newSelectedArticle != null)
                    {
                        this.SetSelectedArticle(newSelectedArticle);
                    }
                    else //ArtikelInstance gibt es noch nicht, dann gibt es vielleicht ein Standard?
                    {
                        ArticleSummary standardArticle = _dataCollection.ArticleSummaries.FirstOrDefault(art => art.Barcode == arg2);
                        if (standardArticle != null)
                        {
                            // Ticking the dummy box before selecting lets SetSelectedArticle put
                            // the dummy serial into the serial box and clear the history grid.
                            CheckBoxIsDummy.IsChecked = true;
                            this.SetSelectedArticle(standardArticle);
                        }
                        else
                        {
                            string headLine = _dataCollection.GetTranslation("InfoMessageArticleNotFoundHeadline");
                            PopupControls.ErrorDialogue(this, _dataCollection.Configuration, headLine, "");
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }

        /// <summary>
        /// Closes only when Save returns true; a failed save leaves the window open with whatever
        /// messages Save displayed.
        /// </summary>
        private void CommandSave_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    this.Close();
                }
            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }

        /// <summary>
        /// Closing without saving leaves Saved false, so callers treat the dialog as cancelled.
        /// </summary>
        private void CommandCancel_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }

        /// <summary>
        /// Validates, writes the controls back into DeviceMovement, stores and books it; returns
        /// false on invalid input or a declined confirmation, and on invalid input may offer nested
        /// dialogs to fix an unplausible or counter movement.
        /// </summary>
        private bool Save()
        {
            bool successful = false;
            string errorMessage = string.Empty;
            bool autoSolve;
            // FormIsValid fills errorMessage with all failed checks and sets autoSolve when a
            // counter movement could resolve the problem.
            if (this.FormIsValid(ref errorMessage, out autoSolve))
            {
                // HasChanged and the commentary are set on every valid path, including read-only
                // commentary updates.
                DeviceMovement.HasChanged = true;
                DeviceMovement.Commentary = TextBoxCommentary.Text;

                if (!_dummyReplacementMode)
                {
                    #region DeviceMovementModifications

                    // Full field write-back happens only for movements not yet plausible or in
                    // edit entry; plausible movements in read-only mode go to the else branch that
                    // stores the commentary only.
                    if (!DeviceMovement.IsPlausible || _editEntry)
                    {
                        // In normal mode, ticking plausibility asks for confirmation with a text
                        // chosen by the regulate radio; declining returns false with HasChanged
                        // and Commentary already set on the object.
                        if (Convert.ToBoolean(CheckBoxIsPlausible.IsChecked) && !_stockRegualtion && !_editEntry)
                        {
                            string title = _dataCollection.Configuration.TranslationCollection.GetTranslation("DeviceMovement");
                            string body = "";
                            if (RadioButtonRegulateDeviceStockYes.IsChecked == true)
                            {
                                body = _dataCollection.Configuration.TranslationCollection.GetTranslation("RegulateDeviceStockYes");
                            }
                            else if (RadioButtonRegulateDeviceStockNo.IsChecked == true)
                            {
                                body = _dataCollection.Configuration.TranslationCollection.GetTranslation("RegulateDeviceStockNo");
                            }
                            if (!_autoBooking && (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, body, title) != MessageBoxResult.Yes))
                            {
                                return successful;
                            }

                        }

                        // In stock regulation, answering No to the rental-stock question sets
                        // SkipRegulation; any other answer leaves it unchanged.
                        if (_stockRegualtion)
                        {
                            string title = _dataCollection.Configuration.TranslationCollection.GetTranslation("StockRegulation");
                            string body = _dataCollection.Configuration.TranslationCollection.GetTranslation("StockRegulationChangeRentalStock");
                            if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, body, title) == MessageBoxResult.No)
                            {
                                DeviceMovement.SkipRegulation = true;
                            }
                        }

                        DeviceMovement.SetArticle(_selectedArticle, _selectedArticleSummary);
                        DeviceMovement.ReleaseGroup = ComboBoxReleaseGroup.SelectedItem as ReleaseGroup;
                        DeviceMovement.IsStocktaking = CheckBoxStocktaking.IsChecked.GetValueOrDefault();
                        DeviceMovement.Amount = NumericAmount.Value;
                        DeviceMovement.Person = _selectedPerson;
                        DeviceMovement.Process = _selectedProcess;
                        // FormIsValid has rejected an empty booking date before this point, so the
                        // conversion gets a value.
                        DeviceMovement.BookingDate = Convert.ToDateTime(DateTimePickerBookingDate.GetDateTime());
                        DeviceMovement.RentChargedUntil = DatePickerRentChargedUntil.SelectedDate;
                        // The stored rent-free date is only overwritten when a date is picked;
                        // clearing the picker keeps the stored value.
                        if (DatePickerRentFreeUntil.SelectedDate != null)
                        {
                            DeviceMovement.RentFreeUntil = DatePickerRentFreeUntil.SelectedDate;
                        }
                        DeviceMovement.ReleasedDate = DatePickerReleasedDate.SelectedDate != null ? DatePickerReleasedDate.SelectedDate : DatePickerReleasedDate.SelectedDate;
                        DeviceMovement.IsPlausible = Convert.ToBoolean(CheckBoxIsPlausible.IsChecked);
                        DeviceMovement.IsDummySerial = Convert.ToBoolean(CheckBoxIsDummy.IsChecked);
                        // Dummy movements carry the shared dummy serial instead of a real one.
                        if (DeviceMovement.IsDummySerial)
                        {
                            DeviceMovement.SerialNumber = DeviceMovement.DUMMY;
                        }
                        if (RadioButtonRegulateDeviceStockYes.IsChecked == true) { DeviceMovement.RegulateDeviceStock = true; }
                        else if (RadioButtonRegulateDeviceStockNo.IsChecked == true) { DeviceMovement.RegulateDeviceStock = false; }
                        if (RadioButtonNone.IsChecked == true) { DeviceMovement.BookingVariation = BookingVariation.Normal; }
                        else if (RadioButtonA.IsChecked == true) { DeviceMovement.BookingVariation = BookingVariation.A; }
                        else if (RadioButtonB.IsChecked == true) { DeviceMovement.BookingVariation = BookingVariation.B; }
                        else if (RadioButtonC.IsChecked == true) { DeviceMovement.BookingVariation = BookingVariation.C; }

                        // Outside stock regulation the movement is stored and added to the
                        // collection only when the amount is exactly 1 or -1; a dummy amount such
                        // as 5 skips this block.
                        if (!_stockRegualtion)
                        {
                            if (DeviceMovement.Amount == -1 || DeviceMovement.Amount == 1)
                            {
                                StoringProcessor.HandleStorable(DeviceMovement);
                                // A stocktaking movement marks its process for stocktaking once,
                                // storing the process only when the flag actually changes.
                                if (DeviceMovement.IsStocktaking && _selectedProcess != null && !_selectedProcess.MarkForStocktaking)
                                {
                                    _selectedProcess.MarkForStocktaking = true;
                                    _selectedProcess.HasChanged = true;
                                    StoringProcessor.HandleStorable(_selectedProcess);
                                }
                                _dataCollection.DeviceMovements.AddUnique(DeviceMovement);
                            }
                        }
                        // Only plausible movements outside edit entry are booked; the variation
                        // follow-ups ask for documents before DeviceMovementController.Book runs
                        // behind a loading splash screen.
                        if (DeviceMovement.IsPlausible && !_editEntry)
                        {
                            HandleVariationC();
                            HandleVariationD();
                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Loading);
                            DeviceMovementController.Book(_dataCollection, DeviceMovement);
                            SplashScreenFactory.StopSplashScreen(true, this);
                        }
                    }
                    else
                    {
                        // A movement that is already plausible keeps its booking data; only
                        // HasChanged and the commentary set above are stored.
                        StoringProcessor.HandleStorable(DeviceMovement);
                        _dataCollection.DeviceMovements.AddUnique(DeviceMovement);
                    }
                    #endregion
                }
                else
                {
                    #region DeviceMovementModificationDummyRplace
                    // Unticking the dummy box in replacement mode swaps the dummy for the selected
                    // article and release group and writes the article's delivery status before
                    // storing.
                    if (CheckBoxIsDummy.IsChecked == false)
                    {
                        DeviceMovement.IsDummySerial = false;
                        DeviceMovement.SetArticle(_selectedArticle, _selectedArticleSummary);
                        DeviceMovement.ReleaseGroup = ComboBoxReleaseGroup.SelectedItem as ReleaseGroup;
                        DeviceMovementController.WriteArticleDeliveryStatusHelperForDeviceMovement(_dataCollection, DeviceMovement);
                        StoringProcessor.HandleStorable(DeviceMovement);
                        _dataCollection.DeviceMovements.AddUnique(DeviceMovement);
                    }
                    else
                    {
                        // With the dummy box still ticked only the commentary change is stored.
                        StoringProcessor.HandleStorable(DeviceMovement);
                        _dataCollection.DeviceMovements.AddUnique(DeviceMovement);
                    }
                    #endregion
                }

                // Every successful save, whatever the branch, records an edit history entry for
                // the movement.
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.DeviceMovement, DeviceMovement);
                successful = true;
            }
            else
            {
                #region DeviceMovementErrorHandling
                // On invalid input with a real article and person, look for an unplausible
                // movement of that serial whose amount has the opposite sign; entering +1 matches
                // a stored -1.
                bool handleUnplausibleMovement = false;
                if (_selectedPerson != null && _selectedArticle != null && CheckBoxIsDummy.IsChecked == false)
                {
                    DeviceMovement _selectedUnplausibleDeviceMovement = _dataCollection.GetUnplausibleDeviceMovementsForSerialNumber(_selectedArticle.SerialNumber).FirstOrDefault(m => !DeviceMovementController.IsSameSign(m.Amount, NumericAmount.Value));
                    if (_selectedUnplausibleDeviceMovement != null)
                    {
                        // If the user agrees, that movement opens in a nested dialog flagged as
                        // counter entry so it starts with plausibility ticked; the flag is reset
                        // afterwards whether or not it was saved.
                        if (PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoDeviceMovementsInBadSorting"), _dataCollection.Configuration.TranslationCollection.GetTranslation("DeviceMovement")) == MessageBoxResult.OK)
                        {
                            _selectedUnplausibleDeviceMovement.IsCounterEntry = true;
                            DeviceMovementHandler deviceMovementPlausableHandler = new DeviceMovementHandler(_dataCollection, _selectedUnplausibleDeviceMovement);
                            deviceMovementPlausableHandler.Owner = this;
                            deviceMovementPlausableHandler.ShowDialog();
                            if (deviceMovementPlausableHandler.Saved)
                            {
                                this.SetSelectedArticle(_selectedArticle);
                            }
                            _selectedUnplausibleDeviceMovement.IsCounterEntry = false;
                        }
                        // Once such a movement exists the generic error popup is skipped, even
                        // when the user cancels the dialog.
                        handleUnplausibleMovement = true;
                    }
                }
                if (!handleUnplausibleMovement)
                {
                    // Shows the collected validation errors; autoSolve then offers to create a
                    // counter movement that reverses the article's current state.
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                    if (autoSolve)
                    {
                        if ((PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("TryCreateCounterMovement"), _dataCollection.Configuration.TranslationCollection.GetTranslation("DeviceMovement"))) == MessageBoxResult.OK)
                        {
                            // The counter movement negates the amount and books one minute
                            // earlier: entering +1 at 10:00 creates -1 at 09:59, so it sorts
                            // before the new movement.
                            DeviceMovement deviceMovementCounter = new DeviceMovement();
                            deviceMovementCounter.Amount = NumericAmount.Value * -1;
                            deviceMovementCounter.BookingDate = Convert.ToDateTime(DateTimePickerBookingDate.GetDateTime()).AddMinutes(-1);
                            deviceMovementCounter.RegulateDeviceStock = true;
                            deviceMovementCounter.IsCounterEntry = true;
                            deviceMovementCounter.SetArticle(_selectedArticle, _selectedArticleSummary);
                            // The counter movement goes to the person currently holding the
                            // article when its location resolves to a Person, otherwise to the
                            // selected person.
                            IStorableBase storableSerialIsCurrentlyAt = _selectedArticle.GetWhereIsStorable();
                            if (storableSerialIsCurrentlyAt is Person)
                            {
                                Person pers = storableSerialIsCurrentlyAt as Person;
                                deviceMovementCounter.Person = pers;
                            }
                            else
                            {
                                deviceMovementCounter.Person = _selectedPerson;
                            }
                            // Marked as loaded like the new movement in the first constructor,
                            // then edited in a nested dialog; on save the article is re-selected
                            // to refresh history and location.
                            deviceMovementCounter.IsLoaded = true;
                            DeviceMovementHandler deviceMovementHandler = new DeviceMovementHandler(_dataCollection, deviceMovementCounter);
                            deviceMovementHandler.Owner = this;
                            deviceMovementHandler.ShowDialog();
                            if (deviceMovementHandler.Saved)
                            {
                                this.SetSelectedArticle(_selectedArticle);
                            }
                        }
                    }
                }
                #endregion
            }
            return successful;
        }

        /// <summary>
        /// For variation C, when the article is currently with a person, offers to pick a stockless
        /// article and generate a device-lost confirmation for that person, then refreshes the
        /// process tab.
        /// </summary>
        private void HandleVariationC()
        {
            #region CreationOfDeviceLostConfirmation
            if (DeviceMovement.BookingVariation == BookingVariation.C)
            {
                IStorableBase storableSerialIsCurrentlyAt = _selectedArticle.GetWhereIsStorable();
                if (storableSerialIsCurrentlyAt is Person)
                {
                    Person pers = storableSerialIsCurrentlyAt as Person;
                    string headLine = _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCreateInvoiceForCustomerHeadline");
                    // The person is inserted into the translated question through string.Format,
                    // so the text is expected to contain a placeholder for it.
                    string body = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCreateInvoiceForCustomer"), pers);
                    MessageBoxResult messageBoxResult = PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, body, headLine);
                    if (messageBoxResult == MessageBoxResult.OK)
                    {
                        ArticleChooseHandler articleChooseHandler = new ArticleChooseHandler(_dataCollection, new List<ArticleType> { ArticleType.Stockless }, true, null, true);
                        articleChooseHandler.Owner = this;
                        articleChooseHandler.ShowDialog();
                        if (articleChooseHandler.Saved)
                        {
                            ArticleSummary articleSummary = articleChooseHandler.CurrentSummary;
                            DeviceMovementController.GenerateDeviceLostConfirmation(_dataCollection, DeviceMovement, pers, articleSummary);
                            TabManager.GetInstantiatedTabManager().RefreshDataGrid(IxriNo.DataWarehouse.Models.Enum.TabManagerTabs.Process);
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Runs for variation B only when radios A and B are both enabled, which ReRenderForm does
        /// only when both the holder and the selected person have CustomerType.Three; it offers to
        /// create a no-regulation letter.
        /// </summary>
        private void HandleVariationD()
        {
            #region CreationOfLetterNoRegulationToInsurance
            if (this.RadioButtonA.IsEnabled && this.RadioButtonB.IsEnabled && DeviceMovement.BookingVariation == BookingVariation.B)
            {
                string headLine = _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCreateNoRegulationLetterHeadline");
                string body = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCreateNoRegulationLetter"), DeviceMovement.Person);
                MessageBoxResult messageBoxResult = PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, body, headLine);
                if (messageBoxResult == MessageBoxResult.OK)
                {
                    TextBlockChooseHandler textBlockChooseHandler = new TextBlockChooseHandler(_dataCollection, null);
                    textBlockChooseHandler.Owner = this;
                    textBlockChooseHandler.ShowDialog();
                    // Continues only if a text block was chosen and has formatted text, which is
                    // then filled in and opened as a letter.
                    if (textBlockChooseHandler.Saved && textBlockChooseHandler.Current.TextFormatted != null)
                    {
                        string formatted = textBlockChooseHandler.Current.TextFormatted;
                        string processIdentifier = "-";
                        if (DeviceMovement.Process != null)
                        {
                            processIdentifier = DeviceMovement.Process.Identifier;
                        }
                        // Replaces two placeholders: the process identifier, or "-" without a
                        // process, and the serial currently shown in the barcode box.
                        formatted = formatted.Replace("$CustomIdentifier", processIdentifier).Replace("$CustomSerialNumber", BarcodeInputUserControl.TextBoxSerialNewQuick.Text);
                        // The letter process is generated first, then opened in the letter editor
                        // with the filled text and the process tab refreshed.
                        Process process = DeviceMovementController.GenerateNoRegulationLetter(_dataCollection, DeviceMovement, textBlockChooseHandler.Current.Name);
                        ProcessLetterHandler ProcessLetterHandler = new ProcessLetterHandler(_dataCollection, process);
                        ProcessLetterHandler.Owner = this;
                        ProcessLetterHandler.RtfTextBlockUserControl.SetRtfText(formatted);
                        ProcessLetterHandler.ShowDialog();
                        TabManager.GetInstantiatedTabManager().RefreshDataGrid(IxriNo.DataWarehouse.Models.Enum.TabManagerTabs.Process);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Runs every check and joins the messages line by line; autoSolve becomes true only when
        /// one of the two location checks is the first check to fail.
        /// </summary>
        private bool FormIsValid(ref string errorMessage, out bool autoSolve)
        {
            bool valid = true;
            autoSolve = false;
            bool dummy = Convert.ToBoolean(CheckBoxIsDummy.IsChecked);
            StringBuilder error = new StringBuilder();

            // In commentary mode no checks run, so the method returns true with an empty message.
            if (!_updateCommentaryMode)
            {
                if (!DateTimePickerBookingDate.GetDateTime().HasValue)
                {
                    valid = false;
                    error.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDate"));
                }
                if (_selectedPerson == null)
                {
                    valid = false;
                    error.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPerson"));
                }
                // A selected article instance is required except in stock regulation, dummy
                // bookings and edit entry.
                if (_selectedArticle == null && !_stockRegualtion && !dummy && !_editEntry)
                {
                    valid = false;
                    error.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidArticle"));
                }
                // A release group is required exactly in the modes where no real article supplies
                // one: stock regulation, dummy and edit entry.
                if (ComboBoxReleaseGroup.SelectedItem == null)
                {
                    if (_stockRegualtion || dummy || _editEntry)
                    {
                        valid = false;
                        error.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidReleaseGroup"));
                    }
                }
                // Zero is rejected in every mode; the direction of a booking comes from the sign.
                if (NumericAmount.Value == 0)
                {
                    valid = false;
                    error.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidAmount"));
                }
                // A plausible booking needs a regulate choice and a booking variant; ReRenderForm
                // can leave all variants unchecked when the holder and person types demand a
                // choice.
                if (CheckBoxIsPlausible.IsChecked == true && (RadioButtonRegulateDeviceStockYes.IsChecked == false && RadioButtonRegulateDeviceStockNo.IsChecked == false))
                {
                    valid = false;
                    error.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNoRegualtion"));
                }
                if (CheckBoxIsPlausible.IsChecked == true && (RadioButtonA.IsChecked == false && RadioButtonB.IsChecked == false && RadioButtonC.IsChecked == false && RadioButtonNone.IsChecked == false))
                {
                    valid = false;
                    error.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNoBookingVariation"));
                }
                // Outgoing booking of an article already held by a person is rejected unless
                // stocktaking is ticked and that holder is the selected person object itself.
                if (NumericAmount.Value > 0 && _personWhereCurrentlySelectedArticleIs != null && !_stockRegualtion && !dummy && !_editEntry)
                {
                    if ((CheckBoxStocktaking.IsChecked == false) || _personWhereCurrentlySelectedArticleIs != _selectedPerson)
                    {
                        // autoSolve is only set if all earlier checks passed: a missing person
                        // plus this error gives autoSolve false.
                        if (valid)
                        {
                            autoSolve = true;
                        }
                        valid = false;
                        error.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageDeviceMovement1"));
                    }
                }
                // Incoming booking of an instance-managed article that no person holds is
                // rejected, since there is nothing to take back.
                if (NumericAmount.Value < 0 && _personWhereCurrentlySelectedArticleIs == null && !_stockRegualtion && !dummy && !_editEntry && _selectedArticle != null && _selectedArticle.Summary.ManagementType == ArticleManagementType.Instance)
                {
                    if (valid)
                    {
                        autoSolve = true;
                    }
                    valid = false;
                    error.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageDeviceMovement2"));
                }
                // Runs only when no error was found; _selectedArticle is set here, since the
                // article check above applies in the same modes.
                if (string.IsNullOrEmpty(error.ToString()) && !_stockRegualtion && !dummy && !_editEntry)
                {
                    // Reloads the article's plausible movements from storage with single quotes in
                    // the hashcode doubled, then filters the in-memory collection for non-deleted
                    // ones of that article.
                    string whereClause = string.Format("ArticleHashcode IS NOT NULL AND ArticleHashcode = '{0}' AND IsPlausible = 1", _selectedArticle.Hashcode?.Replace("'", "''"));
                    _dataCollection.GenericStorableController.LoadAll<DeviceMovement>(sqlFilter: whereClause);
                    List<DeviceMovement> results = _dataCollection.DeviceMovements.Where(d => d.Article != null && d.Article.Hashcode == _selectedArticle.Hashcode && d.IsPlausible && !d.IsDeleted).OrderByDescending(s => s.BookingDate).ToList();
                    if (results.Count > 0)
                    {
                        // The new booking must be strictly later than the latest plausible one:
                        // with the last booking at 10:00, a new one at 10:00 is rejected.
                        if (results[0].BookingDate >= DateTimePickerBookingDate.GetDateTime())
                        {
                            valid = false; 
                            error.AppendLine(string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTimeTravelDisabled"), results[0].BookingDate));
                        }
                    }
                }
            }
            errorMessage = error.ToString();
            return valid;
        }
        #region Selection Functions

        /// <summary>
        /// Stores the person and mirrors name, customer type and number, or blanks them for null;
        /// always re-renders because variants depend on the person.
        /// </summary>
        public void SetSelectedPerson(Person person)
        {
            _selectedPerson = person;
            if (_selectedPerson != null)
            {
                TextBoxPerson.Text = _selectedPerson.ToString();
                ComboBoxCustomerType.SelectedItem = _selectedPerson.CustomerType;
                TextBoxCustomerNumber.Text = _selectedPerson.CustomerNumber;
            }
            else
            {
                TextBoxPerson.Text = string.Empty;
                ComboBoxCustomerType.SelectedItem = CustomerType.Undefined;
                TextBoxCustomerNumber.Text = string.Empty;
            }
            ReRenderForm();
        }

        /// <summary>
        /// A process sets the booking date from its delivery date, or its date when none, and
        /// replaces the person with the process's person looked up by source hashcode.
        /// </summary>
        public void SetSelectedProcess(Process process)
        {
            _selectedProcess = process;
            if (_selectedProcess != null)
            {
                TextBoxProcess.Text = _selectedProcess.ToString();
                DateTimePickerBookingDate.SetDateTime(_selectedProcess.DeliveryDate != null ? _selectedProcess.DeliveryDate : _selectedProcess.Date);
                Person inputPerson = _dataCollection.GetPerson(process.Person?.SourceHashcode, true);
                this.SetSelectedPerson(inputPerson);
                // While a process is selected the person comes from it, so the person button is
                // disabled; clearing the process re-enables it but keeps the person.
                ButtonSelectPerson.IsEnabled = false;
            }
            else
            {
                TextBoxProcess.Text = string.Empty;
                ButtonSelectPerson.IsEnabled = true;
            }
        }

        /// <summary>
        /// Selecting an instance fills serial, location, holder fields, release group, article
        /// group and history; a null argument only clears the field, leaving texts unchanged and
        /// skipping the re-render.
        /// </summary>
        public void SetSelectedArticle(ArticleInstance article)
        {
            _selectedArticle = article;
            if (_selectedArticle != null)
            {
                TextBoxArticle.Text = _selectedArticle.ToString();
				BarcodeInputUserControl.TextBoxSerialNewQuick.Text = _selectedArticle.SerialNumber;
                TextBoxWhereIs.Text = _selectedArticle.WhereIs;
                // The holder decides which where-is fields and edit icon are shown and feeds the
                // location checks in FormIsValid.
                IStorableBase storableSerialIsCurrentlyAt = _selectedArticle.GetWhereIsStorable();
                if (storableSerialIsCurrentlyAt is Person)
                {
                    _personWhereCurrentlySelectedArticleIs = storableSerialIsCurrentlyAt as Person;
                    ImageEditWhereIsCustomer.Visibility = Visibility.Visible;
                    GridCustomerTypeWhereIs.Visibility = Visibility.Visible;
                    ComboBoxCustomerTypeWhereIs.SelectedItem = _personWhereCurrentlySelectedArticleIs.CustomerType;
                    TextBoxCustomerNumberWhereIs.Text = _personWhereCurrentlySelectedArticleIs.CustomerNumber;
                }
                else
                {
                    _personWhereCurrentlySelectedArticleIs = null;
                    ImageEditWhereIsCustomer.Visibility = Visibility.Collapsed;
                    GridCustomerTypeWhereIs.Visibility = Visibility.Collapsed;
                    ComboBoxCustomerTypeWhereIs.SelectedItem = CustomerType.Undefined;
                    TextBoxCustomerNumberWhereIs.Text = string.Empty;
                }
                // The release group follows the article summary; ReRenderForm disables the combo
                // box for real articles.
                if (_selectedArticle.Summary.ReleaseGroup != null)
                {
                    ComboBoxReleaseGroup.SelectedItem = _selectedArticle.Summary.ReleaseGroup;
                }
                if (_selectedArticle.Summary.ArticleGroup != null)
                {
                    TextBoxArticleGroup.Text = _selectedArticle.Summary.ArticleGroup.Name;
                }
                DataGridSerialHistory.ItemsSource = DeviceMovementController.GetHistoryForArticle(_dataCollection, _selectedArticle);
                ReRenderForm();
            }
        }

        /// <summary>
        /// Selecting a summary clears the instance, shows the dummy serial only if the dummy box is
        /// already ticked and resets location and group fields before taking them from the summary.
        /// </summary>
        public void SetSelectedArticle(ArticleSummary article)
        {
            _selectedArticle = null;
            _selectedArticleSummary = article;
            if (article != null)
            {
                TextBoxArticle.Text = article.ToString();
                if (CheckBoxIsDummy.IsChecked == true)
                {
                    BarcodeInputUserControl.TextBoxSerialNewQuick.Text = DeviceMovement.DUMMY;
                    DataGridSerialHistory.ItemsSource = null;
                }
                else
                {
                    BarcodeInputUserControl.TextBoxSerialNewQuick.Text = "";
                }
                // An empty string matches no item in the release group list, so this clears the
                // selection before the summary's own group is applied.
                ComboBoxReleaseGroup.SelectedItem = "";
                TextBoxArticleGroup.Text = "";
                TextBoxWhereIs.Text = "";
                GridCustomerTypeWhereIs.Visibility = Visibility.Collapsed;
                if (article.ReleaseGroup != null)
                {
                    ComboBoxReleaseGroup.SelectedItem = article.ReleaseGroup;
                }
                if (article.ArticleGroup != null)
                {
                    TextBoxArticleGroup.Text = article.ArticleGroup.Name;
                }
                ReRenderForm();
            }
        }
        #endregion

        #region UIEvents
        /// <summary>
        /// Any change of the amount can flip direction, rent-date rules and variants, so the whole
        /// form is re-rendered.
        /// </summary>
        private void NumericAmount_ValueChanged(object sender, int e)
        {
            try
            {
                ReRenderForm();
            }
            catch (Exception exp)
            {
                exp.Log(DeviceMovement);
            }
        }

        /// <summary>
        /// Recomputes control state from the current selections; called after every relevant
        /// change, it resets variant enablement first and derives everything else from scratch.
        /// </summary>
        private void ReRenderForm()
        {
            // Guards the calls made while InitializeComponent raises events before Initialize
            // assigns the data collection.
            if (_dataCollection == null)
            {
                return;
            }
            // Baseline: only the neutral variant is enabled; later branches enable A, B or C
            // depending on who holds the article.
            RadioButtonNone.IsEnabled = true;
            RadioButtonA.IsEnabled = false;
            RadioButtonB.IsEnabled = false;
            RadioButtonC.IsEnabled = false;
            RadioButtonRegulateDeviceStockYes.IsEnabled = true;
            // Dummy and stock regulation show the dummy serial and allow -1000 to 1000; a negative
            // amount clears and disables the rent-charged date because nothing goes out.
            if (CheckBoxIsDummy.IsChecked == true || _stockRegualtion)
            {
                BarcodeInputUserControl.TextBoxSerialNewQuick.Text = DeviceMovement.DUMMY;
                TextBoxWhereIs.Text = DeviceMovement.DUMMY;
                DataGridSerialHistory.ItemsSource = null;
                NumericAmount.MinValue = -1000;
                NumericAmount.MaxValue = 1000;
                if (NumericAmount.Value < 0)
                {
                    DatePickerRentChargedUntil.SelectedDate = null;
                    DatePickerRentChargedUntil.IsEnabled = false;
                }
                else
                {
                    DatePickerRentChargedUntil.IsEnabled = true;
                }
            }
            else
            {
                // Real articles are limited to -1 or 1 and the release group is locked because it
                // comes from the article.
                ButtonSelectArticle.IsEnabled = true;
                BarcodeInputUserControl.IsEnabled = true;
                BarcodeInputUserControl.TextBoxSerialNewQuick.IsReadOnly = false;
                BarcodeInputUserControl.DetectButton.IsEnabled = true;
                ComboBoxReleaseGroup.IsEnabled = false;
                NumericAmount.MinValue = -1;
                NumericAmount.MaxValue = 1;
            }

            // With no movement, no person, a zero amount or no instance for a non-dummy booking,
            // direction texts are cleared and plausibility is disabled and unticked, except for
            // movements already plausible or in stock regulation.
            if (DeviceMovement == null || _selectedPerson == null || NumericAmount.Value == 0 || (_selectedArticle == null && CheckBoxIsDummy.IsChecked == false))
            {
                TextDirection.Text = "";
                TextInfoWhereIs.Text = "";
                CheckBoxIsPlausible.IsEnabled = false;
                if (DeviceMovement == null || !DeviceMovement.IsPlausible)
                {
                    if (!_stockRegualtion)
                    {
                        CheckBoxIsPlausible.IsChecked = false;
                    }
                }
                RadioButtonNone.IsChecked = true;
            }
            else
            {
                // A positive amount is outgoing; for negative amounts the direction and
                // expected-location texts depend on the checked variant.
                if (NumericAmount.Value > 0)
                {
                    TextDirection.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormDirectionOutgoing");
                    TextInfoWhereIs.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("WhereIsExpectedLocation");
                }
                else if (NumericAmount.Value < 0)
                {
                    if (RadioButtonNone.IsChecked == true)
                    {
                        TextDirection.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormDirectionIncomingRelieved");
                        TextInfoWhereIs.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("WhereIsExpectedLocation");
                    }
                    else if (RadioButtonA.IsChecked == true)
                    {
                        TextDirection.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormDirectionIncomingRelieved");
                        TextInfoWhereIs.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("WhereIsExpectedLocation");
                    }
                    else if (RadioButtonB.IsChecked == true)
                    {
                        TextDirection.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormDirectionIncoming");
                        TextInfoWhereIs.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("WhereIsExpectedLocationRelieved");
                    }
                    else if (RadioButtonC.IsChecked == true)
                    {
                        TextDirection.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormDirectionIncomingRelieved");
                        TextInfoWhereIs.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("WhereIsExpectedLocationRelieved");
                    }
                    // The person is non-null here because the branch above handles a missing
                    // person.
                    Person pers = _selectedPerson;
                    IStorableBase storableSerialIsCurrentlyAt = _selectedArticle?.GetWhereIsStorable();
                    if (storableSerialIsCurrentlyAt is Person)
                    {
                        Person persCurrentWhereIs = storableSerialIsCurrentlyAt as Person;
                        // When the article is with another person the variant follows the customer
                        // types: holder not Three gives A; holder Three with person Two gives B,
                        // with One gives C, with Three enables A and B and unchecks None so the
                        // user must pick.
                        if (pers.Hashcode != persCurrentWhereIs.Hashcode)
                        {
                            RadioButtonNone.IsEnabled = false;
                            if (persCurrentWhereIs.CustomerType != CustomerType.Three)
                            {
                                RadioButtonA.IsEnabled = true;
                                RadioButtonA.IsChecked = true;
                            }
                            else if (pers.CustomerType == CustomerType.Two)
                            {
                                RadioButtonB.IsEnabled = true;
                                RadioButtonB.IsChecked = true;
                            }
                            else if (pers.CustomerType == CustomerType.One)
                            {
                                RadioButtonC.IsEnabled = true;
                                RadioButtonC.IsChecked = true;
                            }
                            else if (pers.CustomerType == CustomerType.Three)
                            {
                                RadioButtonA.IsEnabled = true;
                                RadioButtonB.IsEnabled = true;
                                RadioButtonNone.IsChecked = false;
                            }
                        }
                    }
                }

                // Without a checked variant plausibility is disabled and unticked unless already
                // plausible; otherwise it is enabled and pre-ticked for movements not yet stored,
                // except in dummy replacement mode.
                if ((RadioButtonNone.IsChecked == false && RadioButtonA.IsChecked == false && RadioButtonB.IsChecked == false && RadioButtonC.IsChecked == false) || NumericAmount.Value == 0)
                {
                    CheckBoxIsPlausible.IsEnabled = false;
                    if (!DeviceMovement.IsPlausible)
                    {
                        CheckBoxIsPlausible.IsChecked = false;
                    }
                }
                else
                {
                    if (!_dummyReplacementMode)
                    {
                        CheckBoxIsPlausible.IsEnabled = true;
                        if (!DeviceMovement.IsStored) CheckBoxIsPlausible.IsChecked = true;
                    }
                }
                // Stocktaking forces an unplausible booking with regulation set to No.
                if (CheckBoxStocktaking.IsChecked == true)
                {
                    CheckBoxIsPlausible.IsChecked = false;
                    CheckBoxIsPlausible.IsEnabled = false;
                    RadioButtonRegulateDeviceStockYes.IsEnabled = false;
                    RadioButtonRegulateDeviceStockNo.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Saves without user interaction when the window was opened for automatic booking; failure
        /// leaves the window open with the validation messages shown.
        /// </summary>
        public void AutoBooking()
        {
            if (_autoBooking)
            {
                CheckBoxIsPlausible.IsChecked = true;
                // Flushes pending UI work so the ticked plausibility box and any resulting
                // re-render are in place before Save reads the controls.
                IxriNo.Visuals.Controller.Extensions.ForceUIUpdate();
                if (Save())
                {
                    Saved = true;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Checkbox changes such as dummy or stocktaking alter amount range and plausibility, so
        /// the form is re-rendered.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                ReRenderForm();
            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }

        /// <summary>
        /// Each variant radio re-renders because the direction texts and plausibility enablement
        /// depend on the checked variant.
        /// </summary>
        private void RadioButtonNone_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ReRenderForm();
            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }

        private void RadioButtonA_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ReRenderForm();
            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }

        private void RadioButtonB_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ReRenderForm();
            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }

        private void RadioButtonC_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ReRenderForm();
            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }

        #endregion

        #region WindowEvents

        /// <summary>
        /// Automatic booking starts only after the first render, so the window is visible while its
        /// save and any dialogs run.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                AutoBooking();
            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }

        /// <summary>
        /// Brings the dialog to the front once loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Activate();
            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }

        /// <summary>
        /// Returns focus to the owner and detaches the barcode handler subscribed in Initialize.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
                BarcodeInputUserControl.EnterText -= BarcodeInputUserControl_EnterText;
            }
            catch (Exception exp)
            {
                ExceptionLog.Log(exp, DeviceMovement);
            }
        }
        #endregion
    }
}
