/*
 * A WPF control that edits the purchasing side of an article instance: purchasing price and
 * currency, the price converted to the default currency, purchasing tax, crew person, supplier and
 * an offer document. Initialize must run first: it translates labels, fills the currency and tax
 * combo boxes, sets up the offer document control and only then sets the flag that lets the price
 * handlers recalculate. AugmentForm then loads an ArticleInstance into the controls and fields,
 * and Save writes them back to a given article. The crew chooser and GenerateSupply read the
 * article stored by AugmentForm, so they need it to have run. The normalized price and exchange
 * factor live in fields shared by the calculation, AugmentForm, Save and GenerateSupply.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using IxriNo.DataWarehouse.Models;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ArticleHandlerCrewPurchasingUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerCrewPurchasingUserControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Window used as owner for every dialog and validation popup opened here; set in
        /// Initialize.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// Becomes true at the end of Initialize. Until then the three recalculation handlers do
        /// nothing, so the SelectionChanged raised while RenderCurrencyCollection picks the default
        /// currency cannot open the currency calculator.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Exchange factor taken from the loaded article or from the last saved CurrencyCalculator
        /// dialog. It seeds the next calculator dialog and is written to the article on Save.
        /// </summary>
        private decimal _currencyExchangefactor;
        /// <summary>
        /// Purchasing price in the default currency. Save writes it to the article, and
        /// GenerateSupply uses it as the supply's list price.
        /// </summary>
        private decimal _normalizedPurchasingPrice;
        /// <summary>
        /// Crew person picked, created or loaded. Save copies it to the article only when
        /// fullHandlerCall is false.
        /// </summary>
        private Person _selectedCrew;
        private Person _selectedSupplier;
        /// <summary>
        /// Loaded in AugmentForm and written back unchanged in Save; nothing in this control edits
        /// it.
        /// </summary>
        private int _valuedWorkingDaysYear;
        private decimal _profitFactor;
        /// <summary>
        /// Article given to AugmentForm; the crew chooser and GenerateSupply read its Summary.
        /// </summary>
        private ArticleInstance _article;

        #endregion

        #region Constructors

        public ArticleHandlerCrewPurchasingUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, bool isEnabled = true)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            // Translate reads the _dataCollection field for the normalized-price label, so the
            // field must be assigned before this call.
            Translate(dataCollection);

            RenderCurrencyCollection();
            RenderTaxCollection();

            OfferDocumentUserControl.Initialize(_dataCollection, _owner, OwnerType.ArticleInstance, null);

            // Without the right to read purchasing prices the whole control is collapsed.
            // Initialization still completes, so AugmentForm and Save keep working on it.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
            {
                Visibility = Visibility.Collapsed;
            }

            _isInitialized = true;

            // Restriction checks are registered after the combo boxes and offer control are set
            // up.
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Links each label and input to a restriction key under OwnerType.ArticleInstance. A label
        /// and its inputs share one key, so they follow the same restriction; the offer document
        /// control uses the "Invoice" key like its label.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(InvoiceLabel, OwnerType.ArticleInstance, "Invoice");
            RestrictionController.EnableRestrictionChecks(OfferDocumentUserControl, OwnerType.ArticleInstance, "Invoice");

            RestrictionController.EnableRestrictionChecks(LabelPurchasingTax, OwnerType.ArticleInstance, "PurchasingTax");
            RestrictionController.EnableRestrictionChecks(ComboBoxPurchasingTax, OwnerType.ArticleInstance, "PurchasingTax");
            RestrictionController.EnableRestrictionChecks(ImageNewPurchasingTax, OwnerType.ArticleInstance, "PurchasingTax");

            RestrictionController.EnableRestrictionChecks(PurchasingPriceLabel, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceTextBox, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceNormalizedLabel, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceNormalizedValueLabel, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceNormalizedUnitLabel, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceNormalizedCalcImage, OwnerType.ArticleInstance, "PurchasingPrice");

            RestrictionController.EnableRestrictionChecks(CrewLabel, OwnerType.ArticleInstance, "Person");
            RestrictionController.EnableRestrictionChecks(CrewTextBox, OwnerType.ArticleInstance, "Person");
            RestrictionController.EnableRestrictionChecks(ImageChooseCrew, OwnerType.ArticleInstance, "Person");
            RestrictionController.EnableRestrictionChecks(ImageDeleteCrew, OwnerType.ArticleInstance, "Person");
            RestrictionController.EnableRestrictionChecks(ImageNewCrew, OwnerType.ArticleInstance, "Person");

            RestrictionController.EnableRestrictionChecks(SupplierLabel, OwnerType.ArticleInstance, "Supplier");
            RestrictionController.EnableRestrictionChecks(SupplierTextBox, OwnerType.ArticleInstance, "Supplier");
            RestrictionController.EnableRestrictionChecks(ImageChooseSupplier, OwnerType.ArticleInstance, "Supplier");
            RestrictionController.EnableRestrictionChecks(ImageNewSupplier, OwnerType.ArticleInstance, "Supplier");
            RestrictionController.EnableRestrictionChecks(ImageDeleteSupplier, OwnerType.ArticleInstance, "Supplier");
            RestrictionController.EnableRestrictionChecks(PurchasingCurrencyLabel, OwnerType.ArticleInstance, "PurchasingCurrency");
            RestrictionController.EnableRestrictionChecks(ComboBoxPurchasingCurrency, OwnerType.ArticleInstance, "PurchasingCurrency");
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Text boxes become read-only rather than disabled, so their text can still be selected,
        /// while combo boxes, the offer control and the image buttons are disabled. IsReadOnly
        /// records the last state applied.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;

            PurchasingPriceTextBox.IsReadOnly = isReadOnly;
            CrewTextBox.IsReadOnly = isReadOnly;
            SupplierTextBox.IsReadOnly = isReadOnly;
            ComboBoxPurchasingCurrency.IsEnabled = !isReadOnly;
            ComboBoxPurchasingTax.IsEnabled = !isReadOnly;
            OfferDocumentUserControl.IsEnabled = !isReadOnly;


            ImageChooseCrew.IsEnabled = !isReadOnly;
            ImageChooseSupplier.IsEnabled = !isReadOnly;
            ImageNewPurchasingTax.IsEnabled = !isReadOnly;
            ImageNewCrew.IsEnabled = !isReadOnly;
            ImageNewSupplier.IsEnabled = !isReadOnly;

            PurchasingPriceNormalizedCalcImage.IsEnabled = !isReadOnly;
        }

        private void Translate(DataCollection dataCollection)
        {
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            controlTranslator.TranslateLabel(PurchasingCurrencyLabel, "FormPurchasingCurrency");
            // Builds the label from a translated prefix and the default currency's ISO code; with
            // ISO code CHF it reads "<translated text> CHF:".
            PurchasingPriceNormalizedLabel.Content = string.Format("{0} {1}:", _dataCollection.Configuration.TranslationCollection.GetTranslation("LabelCurrencyPriceIn"),
                                                                                           _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
            controlTranslator.TranslateLabel(PurchasingPriceLabel, "FormPurchasingPrice");
            controlTranslator.TranslateLabel(LabelPurchasingTax, "FormPurchasingTax");
            controlTranslator.TranslateToolTipOfButton(ImageNewPurchasingTax, "ToolTipButtonNewTax");
            controlTranslator.TranslateLabel(CrewLabel, "FormCrew");
            controlTranslator.TranslateLabel(SupplierLabel, "FormSupplier");
            controlTranslator.TranslateLabel(InvoiceLabel, "FormOffer");
        }

        /// <summary>
        /// Binds the full currency list. ItemsSource is cleared first so the combo box rebinds even
        /// if the same list is returned.
        /// </summary>
        private void RenderCurrencyCollection()
        {
            ComboBoxPurchasingCurrency.ItemsSource = null;
            ComboBoxPurchasingCurrency.ItemsSource = Currency.GetCurrencies();

            // The default currency is selected only when it is present in the list, and the unit
            // label then shows its ISO code; otherwise nothing is selected and the label is left
            // as it is.
            if (_dataCollection.IxriNoSettings.DefaultCurrency != null
                && ComboBoxPurchasingCurrency.Items.Contains(_dataCollection.IxriNoSettings.DefaultCurrency))
            {
                ComboBoxPurchasingCurrency.SelectedItem = _dataCollection.IxriNoSettings.DefaultCurrency;
                PurchasingPriceUnitLabel.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            }
        }

        /// <summary>
        /// Refills the tax list from the data collection's taxes. It also runs after a new tax is
        /// created, which resets the selection to the default tax.
        /// </summary>
        private void RenderTaxCollection()
        {
            ComboBoxPurchasingTax.Items.Clear();

            foreach (Tax tax in _dataCollection.TaxCollection)
            {
                ComboBoxPurchasingTax.Items.Add(tax);
            }

            // The default tax is selected only when it is part of the tax collection.
            if (_dataCollection.IxriNoSettings.DefaultTax != null
                && _dataCollection.TaxCollection.Contains(_dataCollection.IxriNoSettings.DefaultTax))
            {
                ComboBoxPurchasingTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax;
            }
        }

        /// <summary>
        /// Recalculates the normalized price when the purchasing currency changes. Exceptions are
        /// logged so they do not reach the WPF dispatcher.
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
                ex.Log(null);
            }
        }

        /// <summary>
        /// Lets the user rerun the conversion on demand, for example to open the currency
        /// calculator again with a new factor.
        /// </summary>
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
                ex.Log(null);
            }
        }

        /// <summary>
        /// Recalculates once the user leaves the price box; with a foreign currency selected this
        /// opens the calculator dialog each time.
        /// </summary>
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
                ex.Log(null);
            }
        }

        /// <summary>
        /// Works out the normalized price from the typed price and the selected currency. If the
        /// text does not parse as a decimal, the normalized price and its label keep their previous
        /// values.
        /// </summary>
        private void CalculateNormalizedPurchasingPrice()
        {
            decimal price = 0M;

            // The unit label follows the selected currency even when the price text is invalid.
            PurchasingPriceUnitLabel.Content = ((Currency)ComboBoxPurchasingCurrency.SelectedItem).IsoCode;

            if (decimal.TryParse(PurchasingPriceTextBox.Text, out price))
            {
                // A currency other than the default needs an exchange factor, so the modal
                // CurrencyCalculator opens with the current factor and typed price as its starting
                // values.
                if (ComboBoxPurchasingCurrency.SelectedItem != null && ((Currency)ComboBoxPurchasingCurrency.SelectedItem) != _dataCollection.IxriNoSettings.DefaultCurrency)
                {
                    var calculator = new CurrencyCalculator(_dataCollection,
                                                            (Currency)ComboBoxPurchasingCurrency.SelectedItem,
                                                            _dataCollection.IxriNoSettings.DefaultCurrency,
                                                            _currencyExchangefactor,
                                                            price);

                    calculator.ShowDialog();
                    // Only a saved dialog updates the price, label and factor; a cancelled one
                    // leaves all three unchanged. For example, a result of 1234.5 shows as
                    // "1,234.50" under the N2 format in an English culture.
                    if (calculator.Saved)
                    {
                        _normalizedPurchasingPrice = calculator.Result;
                        PurchasingPriceNormalizedValueLabel.Content = _normalizedPurchasingPrice.ToString("N2");
                        _currencyExchangefactor = calculator.CurrencyExchangeFactor;
                    }
                }
                else
                {
                    // With the default currency, or none selected, the normalized price is the
                    // typed price. The label shows the raw text, and the exchange factor keeps its
                    // old value.
                    _normalizedPurchasingPrice = price;
                    PurchasingPriceNormalizedValueLabel.Content = PurchasingPriceTextBox.Text;
                }
            }
        }

        private void ImageNewDepreciation_MouseLeftButtonUp_1(object sender, RoutedEventArgs e)
        {

        }

        private void ImageNewAccount_MouseLeftButtonUp_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Runs on every key release and parses the box as a float. On failure it only shows a
        /// popup and leaves the text as it is, so clearing the box also shows the popup.
        /// </summary>
        private void ValidateTextBoxFloat_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                float value = 0F;
                if (!float.TryParse(((TextBox)sender).Text, out value))
                {
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidValue"));
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Same check as the float version but parses a decimal, which matches how the purchasing
        /// price is parsed elsewhere; TryParse uses the current culture.
        /// </summary>
        private void ValidateTextBoxDecimal_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                decimal value = 0M;
                if (!decimal.TryParse(((TextBox)sender).Text, out value))
                {
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidValue"));
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Opens the tax dialog. After a save it rebuilds the list, which reselects the default
        /// tax, and then selects the new tax if the rebuilt list contains it.
        /// </summary>
        private void ImageNewPurchasingTax_MouseLeftButtonUp_1(object sender, RoutedEventArgs e)
        {
            try
            {
                var taxHandler = new TaxHandler(_dataCollection);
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
                ex.Log(null);
            }
        }

        /// <summary>
        /// Creates a new person of type Crew and makes it the selected crew; the article itself
        /// changes only on Save.
        /// </summary>
        private void ImageNewCrew_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var personHandler = new PersonHandler(_dataCollection, PersonType.Crew);
                personHandler.Owner = _owner;
                personHandler.ShowDialog();
                if (personHandler.Saved)
                {
                    _selectedCrew = personHandler.CurrentPerson;
                    CrewTextBox.Text = personHandler.CurrentPerson.ToString();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// The chooser receives every non-null person already assigned to instances of the same
        /// article summary. Building that list dereferences _article, so AugmentForm must have run
        /// first.
        /// </summary>
        private void ImageChooseCrew_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var personChooser = new PersonChooseHandler(_dataCollection, PersonType.Crew, null, null, null, false, _article.Summary.ArticleInstances.Where(a => a.Person != null).Select(a => a.Person).ToList());
                personChooser.Owner = _owner;
                personChooser.ShowDialog();
                if (personChooser.Saved)
                {
                    _selectedCrew = personChooser.CurrentPerson;
                    CrewTextBox.Text = personChooser.CurrentPerson.ToString();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Clears only the local selection; with fullHandlerCall false, Save then writes null to
        /// the article's Person.
        /// </summary>
        private void ImageDeleteCrew_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                _selectedCrew = null;
                CrewTextBox.Text = "";
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Creates a supplier, selects it and then tries to add a supply for it to the article
        /// summary.
        /// </summary>
        private void ImageNewSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var personHandler = new PersonHandler(_dataCollection, PersonType.Supplier);
                personHandler.Owner = _owner;
                personHandler.ShowDialog();
                if (personHandler.Saved)
                {
                    _selectedSupplier = personHandler.CurrentPerson;
                    SupplierTextBox.Text = personHandler.CurrentPerson.ToString();

                    GenerateSupply();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Picks an existing supplier, then adds a supply for it if the summary has none for that
        /// supplier.
        /// </summary>
        private void ImageChooseSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var personChooser = new PersonChooseHandler(_dataCollection, PersonType.Supplier);
                personChooser.Owner = _owner;
                personChooser.ShowDialog();
                if (personChooser.Saved)
                {
                    _selectedSupplier = personChooser.CurrentPerson;
                    SupplierTextBox.Text = personChooser.CurrentPerson.ToString();

                    GenerateSupply();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Adds a supply only when a supplier is selected and the summary has no supply whose
        /// SupplierHashcode matches that supplier. Choosing the same supplier again therefore adds
        /// nothing. The `as` cast yields null when the selected person is not a Supplier instance.
        /// </summary>
        public void GenerateSupply() 
        {
            if (_selectedSupplier != null && !_article.Summary.Supplies.Where(s => s.SupplierHashcode == _selectedSupplier.Hashcode).Any())
            {
                var supply = new Supply(_dataCollection.Configuration, _dataCollection.Client);
                // These flags mark the supply as new, loaded and not yet stored.
                supply.IsLoaded = true;
                supply.HasChanged = true;
                supply.IsStored = false;

                supply.Supplier = _selectedSupplier as Supplier;
                supply.ExternalName = _article.Summary.Name;
                // The supply is fixed to exactly one unit and priced in the supplier's currency.
                supply.MinimumQuantity = 1M;
                supply.MaximumQuantity = 1M;
                supply.Currency = _selectedSupplier.Currency;

                supply.PricePresentation = PricePresentation.GetPricePresentation(_dataCollection.Configuration, _article.Summary.IsGrossPrice);

                // Uses the normalized price at the time the supplier is chosen, so a price entered
                // or converted later does not reach this supply.
                supply.PurchasingListPrice = _normalizedPurchasingPrice;
                supply.ArticleSummaryHashcode = _article.SummaryHashcode;
                supply.Summary = _article.Summary;
                supply.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                supply.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // The supply is added both to the summary and to the global supplies collection.
                // The article is marked changed and passed to StoringProcessor.HandleStorable.
                _article.HasChanged = true;

                _article.Summary.Supplies.Add(supply);
                _dataCollection.Supplies.Add(supply);

                StoringProcessor.HandleStorable(_article);
            }
        }

        /// <summary>
        /// Clears only the selection; supplies already generated for that supplier stay in the
        /// summary.
        /// </summary>
        private void ImageDeleteSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                _selectedSupplier = null;
                SupplierTextBox.Text = "";
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
        #endregion

        private void PriceTextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }

        /// <summary>
        /// Fills the controls and fields from an article and keeps it for the crew chooser and
        /// GenerateSupply.
        /// </summary>
        public void AugmentForm(ArticleInstance article)
        {
            _article = article;

            PurchasingPriceTextBox.Text = article.PurchasingPrice.ToString("N2");

            // A pending exchange-rate change marks the article as changed and clears the flag, so
            // this branch runs once; the stored normalized price is shown as is.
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

            // Currency and tax are selected only when the combo boxes contain them. Changing the
            // currency selection can raise SelectionChanged, which after Initialize runs the
            // recalculation on the price text set above.
            if (article.PurchasingCurrency != null
                && ComboBoxPurchasingCurrency.Items.Contains(article.PurchasingCurrency))
            {
                ComboBoxPurchasingCurrency.SelectedItem = article.PurchasingCurrency;
                PurchasingPriceUnitLabel.Content = article.PurchasingCurrency.IsoCode;
            }

            if (article.PurchasingTax != null
                && ComboBoxPurchasingTax.Items.Contains(article.PurchasingTax))
            {
                ComboBoxPurchasingTax.SelectedItem = article.PurchasingTax;
            }

            // Crew and supplier are assigned only when the article has them, so a null leaves any
            // earlier selection in place.
            if (article.Person != null)
            {
                _selectedCrew = article.Person;
                CrewTextBox.Text = article.Person.ToString();
            }

            if (article.CrewSupplier != null)
            {
                _selectedSupplier = article.CrewSupplier;
                SupplierTextBox.Text = article.CrewSupplier.ToString();
            }

            OfferDocumentUserControl.SelectedDocument = article.Invoice;

            // The fields are taken from the article last, after the controls have been set.
            _currencyExchangefactor = article.CurrencyExchangeFactor;
            _valuedWorkingDaysYear = article.ValuedWorkingDaysYear;
            _profitFactor = article.ProfitFactor;
            _normalizedPurchasingPrice = article.PurchasingPriceNormalized;
        }

        /// <summary>
        /// Imposes no checks; the form always reports itself as valid.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Writes the form back to an article. Currency and tax are overwritten only when something
        /// is selected, and the price only when the text parses.
        /// </summary>
        public void Save(ArticleInstance article, bool fullHandlerCall)
        {
            decimal purchasingPrice = 0M;

            if (ComboBoxPurchasingCurrency.SelectedItem != null)
            {
                article.PurchasingCurrency = (Currency)ComboBoxPurchasingCurrency.SelectedItem;
            }

            if (decimal.TryParse(PurchasingPriceTextBox.Text, out purchasingPrice))
            {
                article.PurchasingPrice = purchasingPrice;

                // Uses the factor already on the article, before it is overwritten below. A price
                // of 50 with a stored factor of 1.2 gives a normalized price of 60.
                if (article.CurrencyExchangeFactor > 0)
                {
                    _normalizedPurchasingPrice = article.PurchasingPrice * article.CurrencyExchangeFactor;
                }
            }

            // The normalized price and the control's own factor are stored even when the price
            // text did not parse.
            article.PurchasingPriceNormalized = _normalizedPurchasingPrice;
            article.CurrencyExchangeFactor = _currencyExchangefactor;

            if (ComboBoxPurchasingTax.SelectedItem != null)
            {
                article.PurchasingTax = (Tax)ComboBoxPurchasingTax.SelectedItem;
            }


            // Crew and supplier are written back only when fullHandlerCall is false, including
            // null after the delete buttons were used.
            if (!fullHandlerCall)
            {
                article.Person = _selectedCrew;
                article.CrewSupplier = _selectedSupplier;
            }

            article.Invoice = OfferDocumentUserControl.SelectedDocument;

            // A document removed in the offer control is deleted here, when the article is saved.
            if (OfferDocumentUserControl.RemovedDocument != null)
            {
                OfferDocumentUserControl.RemovedDocument.Delete();
            }

            // These values were taken from the article in AugmentForm and are returned unchanged.
            article.ValuedWorkingDaysYear = _valuedWorkingDaysYear;
            article.ProfitFactor = _profitFactor;

        }
    }
}
