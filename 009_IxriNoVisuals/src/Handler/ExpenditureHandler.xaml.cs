/*
 * Drives a WPF window that creates or edits one Expenditure. The form is filled from configuration
 * defaults and, in edit mode, from the selected expenditure; on save, its fields are copied back
 * into that object. Saving adds a new expenditure to the data collection's Expenditures or flags
 * an existing one as changed. Then, unless ShouldEnqueue is false, it queues the expenditure in
 * Storables and records a created or edited history entry. Typing and combo box changes recompute
 * the price labels through CalculatePrice, and picking a non-default currency opens a modal
 * exchange-factor dialog. Selection handlers do nothing until the Loaded event sets
 * _isInitialized, so the defaults assigned during construction trigger no dialogs or conversions.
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
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for ExpenditureHandler.xaml
    /// </summary>
    public partial class ExpenditureHandler : Window
    {
        #region fields

        /// <summary>
        /// Stays false until Window_Loaded. The selection-changed handlers and
        /// ShowCurrencyExchangeFactorWindow check it, so the combo box selections made in
        /// Initialize, before _currentExpenditure is assigned, neither recompute prices nor open
        /// the exchange-factor dialog.
        /// </summary>
        private bool _isInitialized;

        private DataCollection _dataCollection;

        /// <summary>
        /// When false, Save neither queues the expenditure in Storables nor writes a history entry,
        /// leaving persistence to the code that opened the window. It defaults to true.
        /// </summary>
        private bool _shouldEnqueue = true;

        /// <summary>
        /// The object the form edits: a new Expenditure in create mode, or the caller's instance in
        /// edit mode, which is changed in place. CalculatePrice also writes the typed price into it
        /// on every recompute, before any save.
        /// </summary>
        private Expenditure _currentExpenditure;
        /// <summary>
        /// Position applied to the expenditure on save, set by PreselectPosition or taken from the
        /// expenditure in AugmentForm. ShowCurrencyExchangeFactorWindow reads its Process, so a
        /// position is needed before a foreign currency is picked.
        /// </summary>
        private Position _position;
        /// <summary>
        /// Decides whether Save adds a new expenditure or flags an edited one, and whether
        /// CreatedByHashcode is written.
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Set after a successful save from Save, Apply or the closing question. Window_Closing
        /// skips its question once it is true.
        /// </summary>
        private bool _saved;

        /// <summary>
        /// Routed commands that HandleCommandBindings wires to the buttons, the calculator image
        /// and the key gestures.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandCalcCurrency = new RoutedCommand();
        #endregion fields

        #region properties

        public bool ShouldEnqueue { get { return _shouldEnqueue; } set { _shouldEnqueue = value; } }
        public Expenditure CurrentExpenditure { get { return _currentExpenditure; } }
        /// <summary>
        /// True once any save in this window has succeeded. Callers can read it after the window
        /// closes to learn whether the expenditure was stored.
        /// </summary>
        public bool Saved { get { return _saved; } }
        #endregion properties

        #region ctor

        /// <summary>
        /// Create mode. Initialize must run first because its InitializeComponent call creates
        /// ApplyButton. Apply starts disabled, so Ctrl+S does nothing until
        /// EnableReadOnlyForm(false) turns it back on.
        /// </summary>
        public ExpenditureHandler(IxriNo.DataWarehouse.DataCollection dataCollection)
        {
            Initialize(dataCollection);
            _currentExpenditure = new Expenditure(dataCollection.Configuration, dataCollection.Client);
            _currentExpenditure.EffectiveDate = DateTime.Now;
            _editMode = EditMode.Create;
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Edit mode. The selected expenditure is edited in place, and AugmentForm replaces the
        /// defaults set by Initialize with its values.
        /// </summary>
        public ExpenditureHandler(IxriNo.DataWarehouse.DataCollection dataCollection, Expenditure selected)
        {
            Initialize(dataCollection);

            _currentExpenditure = selected;
            _editMode = EditMode.Edit;

            AugmentForm(selected);
        }
        #endregion ctor

        #region methods

        /// <summary>
        /// Binds each command to its handler and control, then adds shortcuts: Ctrl+S applies,
        /// Ctrl+Enter saves and closes, and Escape cancels. Only Apply gets a CanExecute check, so
        /// its availability follows ApplyButton.IsEnabled.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBindingCalcCurrencyImage = new CommandBinding(CommandCalcCurrency, CommandCalcCurrency_Executed);
            this.CommandBindings.Add(commandBindingCalcCurrencyImage);
            this.ImageCurrencyCalcImage.Command = CommandCalcCurrency;

            CommandBinding commandBindingSave = new CommandBinding(CommandSave, CommandSave_Executed);
            this.CommandBindings.Add(commandBindingSave);
            this.ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(commandBindingCancel);
            this.ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandBindingApply);
            this.ApplyButton.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Mirrors the button state into the command, so the Ctrl+S gesture is unavailable whenever
        /// the Apply button is disabled.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Shared by both constructors. It sets the defaults: today's date, the first price
        /// presentation, the default tax and currency, and a zero price formatted with two
        /// decimals. It also restricts the price box to decimals. The combo selections made here
        /// fire SelectionChanged, which the _isInitialized guard ignores.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();

            _dataCollection = dataCollection;

            _controlTranslator = ControlTranslator.Instance(dataCollection);

            DatePickerDate.SelectedDate = DateTime.Now;

            ReceiptDocumentUserControl.Initialize(dataCollection, this, OwnerType.Expenditure);

            // A presentation must be selected before SetNetGrossConvertedViewLabel runs, because
            // that method casts the selection and reads its Value.
            ComboBoxPricePresentation.ItemsSource = PricePresentation.GetPricePresentations(_dataCollection.Configuration);
            ComboBoxPricePresentation.SelectedIndex = 0;
            SetNetGrossConvertedViewLabel();

            ComboBoxTax.ItemsSource = _dataCollection.TaxCollection;
            ComboBoxTax.Items.Refresh();
            ComboBoxTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax;

            ComboBoxCurrency.ItemsSource = Currency.GetCurrencies();
            ComboBoxCurrency.SelectedItem = _dataCollection.IxriNoSettings.DefaultCurrency;
            RenderCurrencyLabel(_dataCollection.IxriNoSettings.DefaultCurrency);

            ValidationController.EnableTextBoxValidationDecimal(TextBoxPurchasingPrice, decimal.MinValue, decimal.MaxValue);
            TextBoxPurchasingPrice.Text = 0.ToString("N2");

            TranslateControls();

            HandleCommandBindings();

        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Toggles editing for every input and for the Save and Apply buttons. The info notice
        /// appears only when the form is read-only and the message is non-empty; otherwise it is
        /// collapsed. Because Apply is enabled whenever isReadOnly is false, calling this in create
        /// mode turns on the Apply button the constructor disabled.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            this.IsReadOnly = isReadOnly;
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                this.LabelInfoNotice.Content = readOnlyMessage;
                this.GridInfoNotice.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.GridInfoNotice.Visibility = System.Windows.Visibility.Collapsed;
            }
            TextBoxName.IsReadOnly = isReadOnly;
            TextBoxDetails.IsReadOnly = this.IsReadOnly;
            TextBoxPositionInDocument.IsReadOnly = this.IsReadOnly;
            TextBoxPurchasingPrice.IsReadOnly = this.IsReadOnly;

            ComboBoxCurrency.IsEnabled = !this.IsReadOnly;
            ComboBoxPricePresentation.IsEnabled = !this.IsReadOnly;
            ComboBoxTax.IsEnabled = !this.IsReadOnly;
            DatePickerDate.IsEnabled = !this.IsReadOnly;

            // Window_Closing checks ButtonSave.IsEnabled, so a read-only form closes without the
            // save question.
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Sets the window title and the label and button captions from translation codes through
        /// the shared ControlTranslator.
        /// </summary>
        private void TranslateControls()
        {
            this.Title = _controlTranslator.TranslateCode("TitleExpenditureHandler");

            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelDate, "FormDate");
            _controlTranslator.TranslateLabel(LabelPurchasingPrice, "FormPurchasingListPrice");
            _controlTranslator.TranslateLabel(LabelPosition, "FormPosition");
            _controlTranslator.TranslateLabel(LabelPositionInDocument, "FormPositionInDocument");
            _controlTranslator.TranslateLabel(LabelReceipt, "FormReceipt");
            _controlTranslator.TranslateLabel(LabelCurrency, "FormCurrency");
            _controlTranslator.TranslateLabel(LabelViewNetGross, "FormViewNetGross");
            _controlTranslator.TranslateLabel(LabelTax, "FormTax");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Assigns the position to both the field and the expenditure, then refills the form from
        /// the expenditure, which also recomputes the prices.
        /// </summary>
        public void PreselectPosition(Position position)
        {
            _position = position;
            CurrentExpenditure.Position = position;
            AugmentForm(CurrentExpenditure);
        }

        /// <summary>
        /// Copies an expenditure's values into the controls; a null expenditure leaves the form
        /// unchanged. Price presentation and currency are applied only when not null, so otherwise
        /// the defaults from Initialize remain.
        /// </summary>
        private void AugmentForm(Expenditure expenditure)
        {
            if (expenditure != null)
            {
                _position = expenditure.Position;
                if (expenditure.PricePresentation != null)
                {
                    this.ComboBoxPricePresentation.SelectedItem = expenditure.PricePresentation;
                }
                TextBoxName.Text = expenditure.Name;
                TextBoxDetails.Text = expenditure.Details;
                TextBoxPurchasingPrice.Text = expenditure.PurchasingPrice.ToString("N2");
                DatePickerDate.SelectedDate = expenditure.EffectiveDate;
                TextBoxPositionInDocument.Text = expenditure.PositionInDocument;
                if (expenditure.Currency != null)
                {
                    ComboBoxCurrency.SelectedItem = expenditure.Currency;
                    RenderCurrencyLabel(expenditure.Currency);
                }

                if (expenditure.Position != null)
                {
                    TextBoxPosition.Text = expenditure.Position.Name;
                }
                if (expenditure?.Document != null)
                {
                    // The document is loaded before it is handed to the receipt control.
                    expenditure.Document.Load();
                    this.ReceiptDocumentUserControl.SelectedDocument = expenditure.Document;
                }

                // The normalized price section is visible only when a currency other than the
                // configured default is selected.
                if (this.ComboBoxCurrency.SelectedItem != null && (Currency)this.ComboBoxCurrency.SelectedItem != _dataCollection.IxriNoSettings.DefaultCurrency)
                {
                    this.GridPriceNormalized.Visibility = Visibility.Visible;
                }
                else
                {
                    this.GridPriceNormalized.Visibility = Visibility.Collapsed;
                }
                // Runs last so the price labels reflect the values just loaded. It also writes the
                // text box price back into the expenditure.
                CalculatePrice();
            }
        }

        /// <summary>
        /// Only the name is checked: a null or empty name adds the translated
        /// ErrorMessageInvalidName line, while a name of only spaces passes. errorMessage is always
        /// overwritten and is empty when the form is valid.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            var isValid = true;
            StringBuilder stringBuilder = new StringBuilder();
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }
            errorMessage = stringBuilder.ToString();
            return isValid;
        }

        /// <summary>
        /// Copies the form into _currentExpenditure first, then stores it according to the edit
        /// mode. History entries are written only when ShouldEnqueue is true.
        /// </summary>
        private void Save()
        {
            AugmentExpenditureByForm(ref _currentExpenditure);

            if (_editMode == EditMode.Create)
            {
                Save(_currentExpenditure);
                if (ShouldEnqueue)
                {
                    HistoryHandlerController.CreateHistoryCreated(this._dataCollection, HistoryParticipatorType.Expenditure, _currentExpenditure);
                }
            }
            else if (_editMode == EditMode.Edit)
            {
                Save(_currentExpenditure, true);
                if (ShouldEnqueue)
                {
                    HistoryHandlerController.CreateHistoryEdited(this._dataCollection, HistoryParticipatorType.Expenditure, _currentExpenditure);
                }
            }
        }

        /// <summary>
        /// New expenditures are marked as not stored and added to Expenditures, while updated ones
        /// are flagged HasChanged. Both are marked loaded and, when ShouldEnqueue is true, queued
        /// in Storables for persistence.
        /// </summary>
        private void Save(Expenditure expenditureToSave, bool isUpdated = false)
        {
            if (isUpdated)
            {
                expenditureToSave.HasChanged = true;
            }
            else
            {
                expenditureToSave.IsStored = false;
                _dataCollection.Expenditures.Add(expenditureToSave);
            }
            expenditureToSave.IsLoaded = true;
            if (ShouldEnqueue)
            {
                _dataCollection.Storables.Enqueue(expenditureToSave);
            }
        }

        /// <summary>
        /// Overwrites every form-backed field of the expenditure. The date cast throws if the date
        /// picker has no date; the command handlers catch and log that, so nothing is saved.
        /// CreatedByHashcode is set only in create mode, LastModifiedByHashcode on every save.
        /// </summary>
        private void AugmentExpenditureByForm(ref Expenditure expenditureToAugment)
        {
            expenditureToAugment.Name = TextBoxName.Text;
            expenditureToAugment.Details = TextBoxDetails.Text;
            expenditureToAugment.PurchasingPrice = TextBoxPurchasingPrice.Text.ToDecimal();
            expenditureToAugment.EffectiveDate = (DateTime)DatePickerDate.SelectedDate;
            expenditureToAugment.PositionInDocument = TextBoxPositionInDocument.Text;
            expenditureToAugment.Position = _position;
            expenditureToAugment.Document = ReceiptDocumentUserControl.SelectedDocument;
            // The as casts leave Currency or PricePresentation null, rather than throwing, when a
            // combo box has no selection.
            expenditureToAugment.Currency = ComboBoxCurrency.SelectedItem as Currency;
            expenditureToAugment.PricePresentation = ComboBoxPricePresentation.SelectedItem as PricePresentation;

            if (_editMode == EditMode.Create)
            {
                expenditureToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            expenditureToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        #region event methods

        /// <summary>
        /// Validates, saves, marks the window saved and closes it. In read-only mode IsValid is
        /// never called, so the popup receives a null message.
        /// </summary>
        private void CommandSave_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (!IsReadOnly && IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
                    // Close raises Window_Closing, which skips its question because _saved is
                    // already true.
                    Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closing through Escape or the Cancel button still passes through Window_Closing, which
        /// may offer to save.
        /// </summary>
        private void CommandCancel_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same as save but keeps the window open. Because _saved becomes true, edits made
        /// afterwards are no longer covered by the closing question.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (!IsReadOnly && IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Lets the user reopen the exchange-factor dialog. It is ignored when nothing or the
        /// default currency is selected.
        /// </summary>
        private void CommandCalcCurrency_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.ComboBoxCurrency.SelectedItem != null && (Currency)this.ComboBoxCurrency.SelectedItem != _dataCollection.IxriNoSettings.DefaultCurrency)
                {
                    ShowCurrencyExchangeFactorWindow();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// After load, a new currency updates the unit labels and calls
        /// ShowCurrencyExchangeFactorWindow. For the default currency, that call only collapses the
        /// normalized section.
        /// </summary>
        private void ComboBoxCurrency_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    if (ComboBoxCurrency.SelectedItem != null)
                    {
                        RenderCurrencyLabel((Currency)this.ComboBoxCurrency.SelectedItem);
                        ShowCurrencyExchangeFactorWindow();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Shows the ISO code beside both price fields. The calculator image is enabled from the
        /// combo box selection, not from the parameter, so the combo must already hold the new
        /// currency, as it does for every caller here.
        /// </summary>
        private void RenderCurrencyLabel(Currency currency)
        {
            this.PurchasingPriceUnitLabel.Content = currency.IsoCode;
            this.PurchasingPriceNetGrossConvertedUnitLabel.Content = currency.IsoCode;
            if ((Currency)this.ComboBoxCurrency.SelectedItem == _dataCollection.IxriNoSettings.DefaultCurrency)
            {
                this.ImageCurrencyCalcImage.IsEnabled = false;
            }
            else
            {
                this.ImageCurrencyCalcImage.IsEnabled = true;
            }
        }

        /// <summary>
        /// Recomputes the derived price labels on each key release in the controls this handler is
        /// attached to.
        /// </summary>
        private void CalculatePrice_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                CalculatePrice();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Rewrites the typed price with Supply.ConvertPriceNetGross, passing the opposite of the
        /// newly selected presentation and the selected tax, then recomputes. With no tax selected,
        /// the price is left as typed and nothing is recomputed.
        /// </summary>
        private void ComboBoxPricePresentation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    if (ComboBoxTax.SelectedItem != null)
                    {
                        var tax = (Tax)ComboBoxTax.SelectedItem;
                        this.TextBoxPurchasingPrice.Text = Supply.ConvertPriceNetGross(this.TextBoxPurchasingPrice.Text.ToDecimal(), PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)ComboBoxPricePresentation.SelectedItem).Value), tax).ToString("N2");
                        CalculatePrice();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Recomputes the prices after a tax change, once the window is loaded and a tax is
        /// selected.
        /// </summary>
        private void ComboBoxTax_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    if (ComboBoxTax.SelectedItem != null)
                    {
                        CalculatePrice();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion event methods

        /// <summary>
        /// Opens the modal CurrencyCalculator for a foreign currency. It passes the selected and
        /// default currencies, the current exchange factor, the typed price and the hashcode of the
        /// position's process. Nothing happens before load, or when the price text does not parse;
        /// in those cases the normalized section keeps its visibility.
        /// </summary>
        private void ShowCurrencyExchangeFactorWindow()
        {
            decimal purchasePrice = 0;
            // decimal.TryParse with its default number style accepts group separators, so
            // N2-formatted text such as the initial zero parses.
            if (_isInitialized && decimal.TryParse(TextBoxPurchasingPrice.Text, out purchasePrice))
            {
                if (this.ComboBoxCurrency.SelectedItem != null && (Currency)this.ComboBoxCurrency.SelectedItem != _dataCollection.IxriNoSettings.DefaultCurrency)
                {
                    CurrencyCalculator currencyCalculator = new CurrencyCalculator(this._dataCollection, (Currency)this.ComboBoxCurrency.SelectedItem, _dataCollection.IxriNoSettings.DefaultCurrency, _currentExpenditure.CurrencyExchangeFactor, purchasePrice, _position.Process.Hashcode);
                    currencyCalculator.Owner = this;
                    currencyCalculator.ShowDialog();
                    // Only a saved dialog changes the exchange factor. The label written here is
                    // replaced by the CalculatePrice call right after.
                    if (currencyCalculator.Saved)
                    {
                        _currentExpenditure.CurrencyExchangeFactor = currencyCalculator.CurrencyExchangeFactor;
                        this.PurchasingPriceNetGrossConvertedValueLabel.Content = Supply.ConvertPriceNetGross(_currentExpenditure.PurchasingPrice, (PricePresentation)ComboBoxPricePresentation.SelectedItem, (Tax)ComboBoxTax.SelectedItem);
                    }
                    // Runs even when the dialog was cancelled, so the labels always match the
                    // current text box.
                    CalculatePrice();

                    this.GridPriceNormalized.Visibility = Visibility.Visible;
                }
                else
                {
                    this.GridPriceNormalized.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Derives the displayed prices. It stores the typed price into the expenditure and reads
        /// PurchasingPriceNormalized back. It then converts both with Supply.ConvertPriceNetGross,
        /// using the selected presentation and tax. Every result is formatted with two decimals.
        /// </summary>
        private void CalculatePrice()
        {
            decimal normalizedPrice = 0;

            // Must come before PurchasingPriceNormalized is read, so the normalized value is based
            // on the price just typed.
            _currentExpenditure.PurchasingPrice = this.TextBoxPurchasingPrice.Text.ToDecimal();
            normalizedPrice = _currentExpenditure.PurchasingPriceNormalized;

            SetNetGrossConvertedViewLabel();

            this.PurchasingPriceNetGrossConvertedValueLabel.Content = Supply.ConvertPriceNetGross(_currentExpenditure.PurchasingPrice, (PricePresentation)ComboBoxPricePresentation.SelectedItem, (Tax)ComboBoxTax.SelectedItem).ToString("N2");
            this.PurchasingPriceNormalizedValueLabel.Text = normalizedPrice.ToString("N2");
            this.PurchasingPriceNormalizedNetGrossConvertedValueLabel.Content = Supply.ConvertPriceNetGross(normalizedPrice, (PricePresentation)ComboBoxPricePresentation.SelectedItem, (Tax)ComboBoxTax.SelectedItem).ToString("N2");
        }

        /// <summary>
        /// Both captions show the display name of the presentation opposite to the selected one,
        /// followed by a colon. It casts the current selection, so a presentation must be selected;
        /// Initialize selects index 0 before the first call.
        /// </summary>
        private void SetNetGrossConvertedViewLabel()
        {
            this.PurchasingPriceNetGrossConvertedViewLabel.Content = $"{PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)ComboBoxPricePresentation.SelectedItem).Value).DisplayName}:";
            this.PurchasingPriceNormalizedNetGrossConvertedViewLabel.Content = $"{PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)ComboBoxPricePresentation.SelectedItem).Value).DisplayName}:";
        }

        /// <summary>
        /// This is the only place _isInitialized becomes true, which enables the selection
        /// handlers. It then stops the splash screen and brings this window to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                _isInitialized = true;
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns focus to the owning window after this one closes.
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
        /// Asks whether to save only when Save is enabled, the current user of
        /// DataCollection.CurrentInstance has ShowSaveQuestionOnClosing set, and nothing has been
        /// saved yet. Yes validates and saves, or shows the errors and keeps the window open. No
        /// closes without saving, and Cancel keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled)
                {
                    if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                    {
                        if (!Saved)
                        {
                            var dialogResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                            if (dialogResult == MessageBoxResult.Yes)
                            {
                                string errorMessage = null;
                                if (IsValid(ref errorMessage))
                                {
                                    Save();
                                    _saved = true;
                                }
                                else
                                {
                                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                                    e.Cancel = true;
                                }
                            }
                            else if (dialogResult == MessageBoxResult.Cancel)
                            {
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion methods
    }
}
