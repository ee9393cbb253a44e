/*
 * A WPF user control for editing the purchasing data of an article instance: purchasing price and
 * currency, that price converted into the default currency, purchasing tax, a transport and an
 * invoice document. Initialize must run first. It stores the owner window and data collection,
 * fills the currency and tax combo boxes, and hides the control if the user lacks the
 * purchase-price read right. It then sets _isInitialized, which gates the recalculation handlers.
 * AugmentForm loads an article into the controls and private fields, and Save writes them back
 * into an article. A non-default currency is converted through a CurrencyCalculator dialog, whose
 * exchange factor is kept in _currencyExchangefactor until Save.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using CyraRex.Handler;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    public partial class ArticleHandlerTransportPurchasingUserControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Window set in Initialize and used as Owner of every dialog this control opens.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// Stays false until Initialize has filled the combo boxes, so selecting the default
        /// currency during setup does not trigger a recalculation or open the currency dialog.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Starts from the article's factor in AugmentForm, is passed into CurrencyCalculator as
        /// its starting value, is replaced only when that dialog is saved, and is written back in
        /// Save.
        /// </summary>
        private Decimal _currencyExchangefactor;
        /// <summary>
        /// Purchasing price expressed in the default currency; set by
        /// CalculateNormalizedPurchasingPrice, loaded in AugmentForm and written to the article in
        /// Save.
        /// </summary>
        private Decimal _normalizedPurchasingPrice;
        /// <summary>
        /// Null means no transport; the edit command is only executable while this is set.
        /// </summary>
        private Transport _selectedTransport;
        /// <summary>
        /// This and _profitFactor have no input on this control: AugmentForm copies them from the
        /// article and Save writes them back unchanged.
        /// </summary>
        private Int32 _valuedWorkingDaysYear;
        private Decimal _profitFactor;
        /// <summary>
        /// Bound in HandleCommandBindings to the edit-supplier image, whose enabled state follows
        /// CommandEditTransport_CanExecute.
        /// </summary>
        public RoutedCommand CommandEditTransport = new RoutedCommand();
        /// <summary>
        /// Article last passed to AugmentForm; choosing a transport reads its SummaryHashcode, so
        /// that handler fails (and logs) if AugmentForm has not run.
        /// </summary>
        private ArticleInstance _article;
                
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Only builds the XAML tree; Initialize must be called before the control is used.
        /// </summary>
        public ArticleHandlerTransportPurchasingUserControl() 
            => InitializeComponent();

        #endregion Constructors

        #region Methods

        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, Boolean isEnabled = true)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            // Translate reads the _dataCollection field for the normalized-price label, so the
            // fields must be assigned before this call.
            Translate(dataCollection);
            HandleCommandBindings();
            RenderCurrencyCollection();
            RenderTaxCollection();
            InvoiceDocumentUserControl.Initialize(_dataCollection, _owner, OwnerType.ArticleInstance);

            // Without the right, the whole control is collapsed rather than disabled, although it
            // is still fully initialized.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
            {
                Visibility = Visibility.Collapsed;
            }

            // Set after the combo boxes are filled so their initial selections do not start a
            // price recalculation.
            _isInitialized = true;
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Registers each label and input with RestrictionController under a shared key per field,
        /// so all widgets of one field are grouped together. EnableReadOnlyForm calls this again
        /// after it changes IsReadOnly and IsEnabled.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(InvoiceLabel, OwnerType.ArticleInstance, "Invoice");
            RestrictionController.EnableRestrictionChecks(InvoiceDocumentUserControl, OwnerType.ArticleInstance, "Invoice");

            RestrictionController.EnableRestrictionChecks(LabelPurchasingTax, OwnerType.ArticleInstance, "PurchasingTax");
            RestrictionController.EnableRestrictionChecks(ComboBoxPurchasingTax, OwnerType.ArticleInstance, "PurchasingTax");
            RestrictionController.EnableRestrictionChecks(ImageNewPurchasingTax, OwnerType.ArticleInstance, "PurchasingTax");

            RestrictionController.EnableRestrictionChecks(PurchasingCurrencyLabel, OwnerType.ArticleInstance, "PurchasingCurrency");
            RestrictionController.EnableRestrictionChecks(ComboBoxPurchasingCurrency, OwnerType.ArticleInstance, "PurchasingCurrency");
             
            RestrictionController.EnableRestrictionChecks(PurchasingPriceLabel, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceTextBox, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceUnitLabel, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceNormalizedLabel, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceNormalizedValueLabel, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceNormalizedUnitLabel, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceNormalizedCalcImage, OwnerType.ArticleInstance, "PurchasingPrice");

            // The supplier widgets are grouped under the "Transport" key because they edit the
            // article's transport.
            RestrictionController.EnableRestrictionChecks(SupplierLabel, OwnerType.ArticleInstance, "Transport");
            RestrictionController.EnableRestrictionChecks(TransportTextBox, OwnerType.ArticleInstance, "Transport");
            RestrictionController.EnableRestrictionChecks(ImageNewSupplier, OwnerType.ArticleInstance, "Transport");
            RestrictionController.EnableRestrictionChecks(ImageChooseSupplier, OwnerType.ArticleInstance, "Transport");
            RestrictionController.EnableRestrictionChecks(ImageEditSupplier, OwnerType.ArticleInstance, "Transport");
            RestrictionController.EnableRestrictionChecks(ImageRemoveSupplier, OwnerType.ArticleInstance, "Transport");
        }

        /// <summary>
        /// Also read by CommandEditTransport_CanExecute, which is how the edit-supplier image is
        /// disabled in read-only mode.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Toggles the inputs directly; the edit-supplier image is not set here because its state
        /// comes from the command's CanExecute.
        /// </summary>
        public void EnableReadOnlyForm(Boolean isReadOnly)
        {
            IsReadOnly = isReadOnly;

            PurchasingPriceTextBox.IsReadOnly = isReadOnly;
            ComboBoxPurchasingCurrency.IsEnabled = !isReadOnly;
            ComboBoxPurchasingTax.IsEnabled = !isReadOnly;
            ImageChooseSupplier.IsEnabled = !isReadOnly;
            ImageNewPurchasingTax.IsEnabled = !isReadOnly;
            ImageNewSupplier.IsEnabled = !isReadOnly;
            PurchasingPriceNormalizedCalcImage.IsEnabled = !isReadOnly;
            InvoiceDocumentUserControl.IsEnabled = !isReadOnly;

            EnableRestrictionChecks();
        }

        // +++ Element commands +++

        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateLabel(PurchasingCurrencyLabel, "FormPurchasingCurrency");
            // Built by hand instead of through the translator, combining the translated text with
            // the default currency's ISO code, giving "<translation> <ISO code>:".
            PurchasingPriceNormalizedLabel.Content = String.Format("{0} {1}:", _dataCollection.Configuration.TranslationCollection.GetTranslation("LabelCurrencyPriceIn"),
                _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
            translator.TranslateLabel(PurchasingPriceLabel, "FormPurchasingPrice");
            translator.TranslateLabel(LabelPurchasingTax, "FormPurchasingTax");
            translator.TranslateToolTipOfButton(ImageNewPurchasingTax, "ToolTipButtonNewTax");
            translator.TranslateLabel(SupplierLabel, "FormTransport");
            translator.TranslateToolTipOfButton(ImageNewSupplier, "ToolTipButtonNewTransport");
            translator.TranslateToolTipOfButton(ImageChooseSupplier, "ToolTipButtonChooseTransport");
            translator.TranslateLabel(InvoiceLabel, "FormOffer");
        }

        private void HandleCommandBindings()
        {
            // The binding lives on this control, so the command raised by ImageEditSupplier routes
            // up to it.
            CommandBindings.Add(new CommandBinding(CommandEditTransport, CommandEditTransport_Executed, CommandEditTransport_CanExecute));
            ImageEditSupplier.Command = CommandEditTransport;
        }

        /// <summary>
        /// Editing is allowed only when a transport is selected and the form is not read-only.
        /// </summary>
        private void CommandEditTransport_CanExecute(object sender, CanExecuteRoutedEventArgs e) =>
            e.CanExecute = !IsReadOnly && _selectedTransport != null;

        private void RenderCurrencyCollection()
        {
            // Clearing ItemsSource first forces the list to be rebuilt even if the same collection
            // is assigned again.
            ComboBoxPurchasingCurrency.ItemsSource = null;
            ComboBoxPurchasingCurrency.ItemsSource = Currency.GetCurrencies();

            // The default currency is preselected only when the combo's items contain it;
            // otherwise nothing is selected and the unit label stays empty.
            if (_dataCollection.IxriNoSettings.DefaultCurrency != null && ComboBoxPurchasingCurrency.Items.Contains(_dataCollection.IxriNoSettings.DefaultCurrency))
            {
                ComboBoxPurchasingCurrency.SelectedItem = _dataCollection.IxriNoSettings.DefaultCurrency;
                PurchasingPriceUnitLabel.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            }
        }

        private void RenderTaxCollection()
        {
            // Clearing first lets this run again after a new tax is created without duplicating
            // entries; the previous selection is lost and falls back to the default tax.
            ComboBoxPurchasingTax.Items.Clear();

            foreach (Tax tax in _dataCollection.TaxCollection)
            {
                ComboBoxPurchasingTax.Items.Add(tax);
            }

            if (_dataCollection.IxriNoSettings.DefaultTax != null && _dataCollection.TaxCollection.Contains(_dataCollection.IxriNoSettings.DefaultTax))
            {
                ComboBoxPurchasingTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax;
            }
        }

        /// <summary>
        /// This handler, the calc-image click and the price box's lost focus all funnel into
        /// CalculateNormalizedPurchasingPrice once initialized.
        /// </summary>
        private void ComboBoxPurchasingCurrency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateNormalizedPurchasingPrice();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void PurchasingPriceNormalizedCalcImage_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateNormalizedPurchasingPrice();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void PurchasingPriceTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateNormalizedPurchasingPrice();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The unit label always follows the selected currency, even when the price text does not
        /// parse. Unparseable text leaves the normalized value untouched. A non-default currency
        /// opens the CurrencyCalculator dialog with the current factor and price, and only a saved
        /// dialog updates the normalized price, its label and the factor; cancelling keeps the old
        /// values. With the default currency or none selected, the price is taken as is: typing
        /// "12.5" stores 12.5 and the label shows "12.5" as typed, not N2-formatted.
        /// </summary>
        private void CalculateNormalizedPurchasingPrice()
        {
            Decimal price = 0;
            PurchasingPriceUnitLabel.Content = (ComboBoxPurchasingCurrency.SelectedItem as Currency)?.IsoCode;

            if (Decimal.TryParse(PurchasingPriceTextBox.Text, out price))
            {
                if (ComboBoxPurchasingCurrency.SelectedItem != null && (Currency)ComboBoxPurchasingCurrency.SelectedItem != _dataCollection.IxriNoSettings.DefaultCurrency)
                {
                    CurrencyCalculator handlerCurrency = new CurrencyCalculator(
                        _dataCollection, 
                        (Currency)ComboBoxPurchasingCurrency.SelectedItem, 
                        _dataCollection.IxriNoSettings.DefaultCurrency, 
                        _currencyExchangefactor, 
                        price);
                    handlerCurrency.Owner = _owner;
                    handlerCurrency.ShowDialog();

                    if (handlerCurrency.Saved)
                    {
                        _normalizedPurchasingPrice = handlerCurrency.Result;
                        PurchasingPriceNormalizedValueLabel.Content = _normalizedPurchasingPrice.ToString("N2");
                        _currencyExchangefactor = handlerCurrency.CurrencyExchangeFactor;
                    }
                }
                else
                {
                    _normalizedPurchasingPrice = price;
                    PurchasingPriceNormalizedValueLabel.Content = PurchasingPriceTextBox.Text;
                }
            }
        }

        /// <summary>
        /// Runs on every key release, so the popup appears while the text is momentarily invalid,
        /// for example when the box is emptied before typing a new number.
        /// </summary>
        private void ValidateTextBoxFloat_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                Single numeric = 0;
                if (!Single.TryParse(((TextBox)sender).Text, out numeric))
                {
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidValue"));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same as the float check but with Decimal parsing, which matches how the price is parsed
        /// in CalculateNormalizedPurchasingPrice and Save.
        /// </summary>
        private void ValidateTextBoxDecimal_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                Decimal numeric = 0;
                if (!Decimal.TryParse(((TextBox)sender).Text, out numeric))
                {
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidValue"));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// After a saved tax dialog the tax list is rebuilt and the new tax is selected, provided
        /// the rebuilt list contains it.
        /// </summary>
        private void ImageNewPurchasingTax_MouseLeftButtonUp_1(object sender, RoutedEventArgs e)
        {
            try
            {
                TaxHandler taxHandler = new TaxHandler(_dataCollection);
                taxHandler.Owner = _owner;
                taxHandler.ShowDialog();

                if (taxHandler.Saved)
                {
                    RenderTaxCollection();
                    if (ComboBoxPurchasingTax.Items.Contains(taxHandler.Tax))
                    {
                        ComboBoxPurchasingTax.SelectedItem = taxHandler.Tax;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A newly created transport replaces any current selection; cancelling the dialog leaves
        /// the selection as it was.
        /// </summary>
        private void ImageNewSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                TransportHandler transportHandler = new TransportHandler(_dataCollection);
                transportHandler.Owner = _owner;
                transportHandler.ShowDialog();

                if (transportHandler.Saved)
                {
                    _selectedTransport = transportHandler.CurrentTransport;
                    TransportTextBox.Text = transportHandler.CurrentTransport.ToString();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The field is not reassigned after editing; only the displayed text is refreshed from the
        /// dialog's CurrentTransport.
        /// </summary>
        private void CommandEditTransport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_selectedTransport != null)
                {
                    TransportHandler transportHandler = new TransportHandler(_dataCollection, _selectedTransport);
                    transportHandler.Owner = _owner;
                    transportHandler.ShowDialog();
                    if (transportHandler.Saved)
                    {
                        TransportTextBox.Text = transportHandler.CurrentTransport.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageChooseSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // Candidates are the transports of all instances in the same article summary, with
                // null transports filtered out; an instance's transport appears once per instance
                // that uses it.
                TransportChooseHandler transportChooseHandler = new TransportChooseHandler(_dataCollection,
                    _dataCollection.GetArticleSummary(_article.SummaryHashcode).ArticleInstances
                    .Where(a => a.Transport != null)
                    .Select(a => a.Transport).ToList());

                transportChooseHandler.Owner = _owner;
                transportChooseHandler.ShowDialog();

                if (transportChooseHandler.Saved)
                {
                    _selectedTransport = transportChooseHandler.CurrentTransport;
                    TransportTextBox.Text = transportChooseHandler.CurrentTransport.ToString();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clearing the field here makes Save write a null Transport to the article.
        /// </summary>
        private void ImageRemoveSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                _selectedTransport = null;
                TransportTextBox.Text = String.Empty;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void PriceTextBox_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Three display cases for the normalized price: a changed exchange rate shows the stored
        /// normalized price, marks the article changed and clears the flag so this happens once;
        /// otherwise a non-zero factor multiplies the price, e.g. 100 × 1.1 shows 110.00; otherwise
        /// the raw price is shown.
        /// </summary>
        public void AugmentForm(ArticleInstance article)
        {
            _article = article;

            PurchasingPriceTextBox.Text = article.PurchasingPrice.ToString("N2");
            if (article.ArticleExchangeRateChanged)
            {
                article.HasChanged = true;
                article.ArticleExchangeRateChanged = false;
                PurchasingPriceNormalizedValueLabel.Content = article.PurchasingPriceNormalized.ToString("N2");
            }
            else if (article.CurrencyExchangeFactor != 0)
            {
                PurchasingPriceNormalizedValueLabel.Content = (article.PurchasingPrice * article.CurrencyExchangeFactor).ToString("N2");
            }
            else
            {
                PurchasingPriceNormalizedValueLabel.Content = article.PurchasingPrice.ToString("N2");
            }

            // Currency and tax are selected only if the combo already holds them; otherwise the
            // defaults chosen in Initialize stay selected.
            if (article.PurchasingCurrency != null && ComboBoxPurchasingCurrency.Items.Contains(article.PurchasingCurrency))
            {
                ComboBoxPurchasingCurrency.SelectedItem = article.PurchasingCurrency;
                PurchasingPriceUnitLabel.Content = article.PurchasingCurrency.IsoCode;
            }

            if (article.PurchasingTax != null && ComboBoxPurchasingTax.Items.Contains(article.PurchasingTax))
            {
                ComboBoxPurchasingTax.SelectedItem = article.PurchasingTax;
            }

            if (article.Transport != null)
            {
                _selectedTransport = article.Transport;
                TransportTextBox.Text = article.Transport.ToString();
            }

            // Copies the invoice control's current selection onto the article.
            article.Invoice = InvoiceDocumentUserControl.SelectedDocument;

            // Copied last so later recalculations and Save start from the article's stored values.
            _currencyExchangefactor = article.CurrencyExchangeFactor;
            _valuedWorkingDaysYear = article.ValuedWorkingDaysYear;
            _profitFactor = article.ProfitFactor;
            _normalizedPurchasingPrice = article.PurchasingPriceNormalized;
        }

        /// <summary>
        /// No checks are made here; callers always get true.
        /// </summary>
        public Boolean IsValid() => true;

        /// <summary>
        /// Only a non-null currency or tax selection overwrites the article, and unparseable price
        /// text keeps the old PurchasingPrice. The normalized price is still written from the field
        /// in every case.
        /// </summary>
        public void Save(ArticleInstance article)
        {
            Decimal purchasingPrice = 0;

            if (ComboBoxPurchasingCurrency.SelectedItem != null)
            {
                article.PurchasingCurrency = (Currency)ComboBoxPurchasingCurrency.SelectedItem;
            }

            if (Decimal.TryParse(PurchasingPriceTextBox.Text, out purchasingPrice))
            {
                article.PurchasingPrice = purchasingPrice;
                // The factor read here is the article's value before the assignment below replaces
                // it with _currencyExchangefactor. With price 100 and a stored factor of 1.1, the
                // normalized price becomes 110. A zero or negative factor keeps the value from the
                // last calculation.
                if (article.CurrencyExchangeFactor > 0)
                {
                    _normalizedPurchasingPrice = article.PurchasingPrice * article.CurrencyExchangeFactor;
                }
            }

            article.PurchasingPriceNormalized = _normalizedPurchasingPrice;
            article.CurrencyExchangeFactor = _currencyExchangefactor;

            if (ComboBoxPurchasingTax.SelectedItem != null)
            {
                article.PurchasingTax = (Tax)ComboBoxPurchasingTax.SelectedItem;
            }

            article.Transport = _selectedTransport;
            article.Invoice = InvoiceDocumentUserControl.SelectedDocument;
            // A document removed in the invoice control is only deleted when the article is saved.
            if (InvoiceDocumentUserControl.RemovedDocument != null)
            {
                InvoiceDocumentUserControl.RemovedDocument.Delete();
            }

            // Written back unchanged from the values AugmentForm loaded.
            article.ValuedWorkingDaysYear = _valuedWorkingDaysYear;
            article.ProfitFactor = _profitFactor;
        }
        #endregion Methods
    }
}
