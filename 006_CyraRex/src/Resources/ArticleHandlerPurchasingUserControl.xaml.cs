/*
 * Edits the purchasing data of an article instance: purchase date, price and currency, tax,
 * supplier, invoice document, depreciation, target and residual value, insurance value and
 * availability dates. Initialize must run first; it stores the owner window and DataCollection,
 * fills the combo boxes, translates labels, binds the "new" commands and applies rights and
 * restriction checks. AugmentForm then loads an ArticleInstance into the controls and into cached
 * fields, and Save writes controls and cached fields back to an article. In between, event
 * handlers recompute the price in the default currency and the depreciation residual value, but
 * only after the Loaded event has set _isInitialized, so changes made before the control loads are
 * not recalculated.
 */
using AvalonDock.Layout;
using Hardcodet.Wpf.TaskbarNotification;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
    
namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ArticleHandlerPurchasingUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerPurchasingUserControl : UserControl
    {
        /// <summary>
        /// Window set as Owner of every dialog opened from this control.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Source of settings, tax and depreciation lists and the current user's rights; assigned
        /// in Initialize, and nearly every method dereferences it, so Initialize must come before
        /// anything else.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Set only by the Loaded handler; every recalculation handler checks it first.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Factor from the purchasing currency to the default currency. It comes from the article
        /// in AugmentForm, is passed to the currency calculator as its starting value, is replaced
        /// when that dialog is saved, and is written back in Save.
        /// </summary>
        private decimal _currencyExchangefactor;
        /// <summary>
        /// Purchase price converted into the default currency, read from
        /// _normalizedPurchasingPrice.
        /// </summary>
        public decimal NormalizedPurchasingPrice
        {
            get { return _normalizedPurchasingPrice; }
            private set { }
        }
        /// <summary>
        /// Article loaded by AugmentForm; the selling price dialog and the cancel path of the
        /// currency calculation read it.
        /// </summary>
        private ArticleInstance _currentArticle;
        /// <summary>
        /// Price in the default currency; CalculateResidualValue and Save both use it, so it must
        /// be up to date before either runs.
        /// </summary>
        private decimal _normalizedPurchasingPrice;
        /// <summary>
        /// Supplier picked through the new or choose dialogs or loaded from the article; Save
        /// assigns it only when it is non-null.
        /// </summary>
        private Person _selectedSupplier;
        /// <summary>
        /// This value and _profitFactor are copied from the article in AugmentForm and written back
        /// unchanged in Save; no control here edits them.
        /// </summary>
        private int _valuedWorkingDaysYear;
        private decimal _profitFactor;

        public int ValuedWorkingDaysYear
        {
            get { return _valuedWorkingDaysYear; }
        }

        /// <summary>
        /// Commands for the three "new" images; HandleCommandBindings attaches their handlers and
        /// rights checks.
        /// </summary>
        public RoutedCommand CommandNewTax = new RoutedCommand();
        public RoutedCommand CommandNewSupplier = new RoutedCommand();
        public RoutedCommand CommandNewDepreciation = new RoutedCommand();

        public ArticleHandlerPurchasingUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: the fields must be set before Translate and the Render methods, which
        /// read _dataCollection, and the currency list must exist before the default currency can
        /// be selected.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, bool isEnabled = true)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            // Translate builds one label from the _dataCollection field rather than its parameter,
            // so the assignment above must come first.
            Translate(dataCollection);
            RenderCurrencyCollection();
            RenderTaxCollection();
            PurchasingDateDatePicker.SelectedDate = DateTime.Now;

            // The default tax is selected only when the combo box holds it; RenderTaxCollection
            // makes the same attempt against TaxCollection.
            if (ComboBoxPurchasingTax.Items.Contains(dataCollection.IxriNoSettings.DefaultTax))
                ComboBoxPurchasingTax.SelectedItem = dataCollection.IxriNoSettings.DefaultTax;
            RenderDepreciationCollection();

            InvoiceDocumentUserControl.Initialize(_dataCollection, _owner, OwnerType.ArticleInstance);
            HandleCommandBindings();
            // Without the ARTICLE / READ_PURCHASING_PRICES right the whole control is hidden;
            // Hidden still reserves its layout space, unlike Collapsed.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
                Visibility = Visibility.Hidden;
            // The handler sets _isInitialized, which enables all recalculation handlers from then
            // on.
            Loaded += ArticleHandlerPurchasingUserControl_Loaded;
            AccountSelector.Initialize(_owner, _dataCollection);
            // The full decimal range is allowed, so negative values pass validation for both the
            // price and the insurance value.
            ValidationController.EnableTextBoxValidationDecimal(PurchasingPriceTextBox, decimal.MinValue, decimal.MaxValue);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxInsuranceValue, decimal.MinValue, decimal.MaxValue);
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Aktiviert oder deaktiviert alle GUI Elemente entsprchend der Konfiguration
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(InvoiceLabel, OwnerType.ArticleInstance, "Invoice");
            RestrictionController.EnableRestrictionChecks(InvoiceDocumentUserControl, OwnerType.ArticleInstance, "Invoice");
            RestrictionController.EnableRestrictionChecks(LabelDepreciation, OwnerType.ArticleInstance, "Depreciation");
            RestrictionController.EnableRestrictionChecks(ComboBoxDepreciation, OwnerType.ArticleInstance, "Depreciation");
            RestrictionController.EnableRestrictionChecks(ImageNewDepreciation, OwnerType.ArticleInstance, "Depreciation");
            RestrictionController.EnableRestrictionChecks(LabelPurchasingTax, OwnerType.ArticleInstance, "PurchasingTax");
            RestrictionController.EnableRestrictionChecks(ComboBoxPurchasingTax, OwnerType.ArticleInstance, "PurchasingTax");
            RestrictionController.EnableRestrictionChecks(ImageNewPurchasingTax, OwnerType.ArticleInstance, "PurchasingTax");
            RestrictionController.EnableRestrictionChecks(LabelTargetResidualValue, OwnerType.ArticleInstance, "TargetResidualValue");
            RestrictionController.EnableRestrictionChecks(TargetResidualValueTextBox, OwnerType.ArticleInstance, "TargetResidualValue");
            RestrictionController.EnableRestrictionChecks(UnitTargetResidualValueLabel, OwnerType.ArticleInstance, "TargetResidualValue");
            RestrictionController.EnableRestrictionChecks(DepreciationResidualLabel, OwnerType.ArticleInstance, "TargetResidualValue");
            RestrictionController.EnableRestrictionChecks(DepreciationResidualValueLabel, OwnerType.ArticleInstance, "TargetResidualValue");
            RestrictionController.EnableRestrictionChecks(DepreciationResidualUnitLabel, OwnerType.ArticleInstance, "TargetResidualValue");
            RestrictionController.EnableRestrictionChecks(LabelInsuranceValue, OwnerType.ArticleInstance, "InsuranceValue");
            RestrictionController.EnableRestrictionChecks(TextBoxInsuranceValue, OwnerType.ArticleInstance, "InsuranceValue");
            RestrictionController.EnableRestrictionChecks(LabelInsuranceValueCurrency, OwnerType.ArticleInstance, "InsuranceValue");
            RestrictionController.EnableRestrictionChecks(PurchasingCurrencyLabel, OwnerType.ArticleInstance, "PurchasingCurrency");
            RestrictionController.EnableRestrictionChecks(ComboBoxPurchasingCurrency, OwnerType.ArticleInstance, "PurchasingCurrency");
            RestrictionController.EnableRestrictionChecks(PurchasingDateLabel, OwnerType.ArticleInstance, "PurchasingDate");
            RestrictionController.EnableRestrictionChecks(PurchasingDateDatePicker, OwnerType.ArticleInstance, "PurchasingDate");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceLabel, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceTextBox, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceUnitLabel, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceNormalizedLabel, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceNormalizedValueLabel, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceNormalizedUnitLabel, OwnerType.ArticleInstance, "PurchasingPrice");
            RestrictionController.EnableRestrictionChecks(PurchasingPriceNormalizedCalcImage, OwnerType.ArticleInstance, "PurchasingPrice");
            // The selling price label and its calculator image share the
            // ProposedCalculatedSellingPrice key.
            RestrictionController.EnableRestrictionChecks(SellingPriceLabel, OwnerType.ArticleInstance, "ProposedCalculatedSellingPrice");
            RestrictionController.EnableRestrictionChecks(SellingPriceCalcImage, OwnerType.ArticleInstance, "ProposedCalculatedSellingPrice");
            RestrictionController.EnableRestrictionChecks(SupplierLabel, OwnerType.ArticleInstance, "Supplier");
            RestrictionController.EnableRestrictionChecks(SupplierTextBox, OwnerType.ArticleInstance, "Supplier");
            RestrictionController.EnableRestrictionChecks(ImageNewSupplier, OwnerType.ArticleInstance, "Supplier");
            RestrictionController.EnableRestrictionChecks(ImageChooseSupplier, OwnerType.ArticleInstance, "Supplier");
            RestrictionController.EnableRestrictionChecks(LabelFirstAvailableDay, OwnerType.ArticleInstance, "FirstAvailableDay");
            RestrictionController.EnableRestrictionChecks(DatePickerFirstAvailableDay, OwnerType.ArticleInstance, "FirstAvailableDay");
            RestrictionController.EnableRestrictionChecks(LabelLastAvailableDay, OwnerType.ArticleInstance, "LastAvailableDay");
            RestrictionController.EnableRestrictionChecks(DatePickerLastAvailableDay, OwnerType.ArticleInstance, "LastAvailableDay");
            // The account selector applies the ExpenseAccounts restriction to its own controls.
            AccountSelector.EnableRestrictionChecks(OwnerType.ArticleInstance, "ExpenseAccounts");
        }

        /// <summary>
        /// WPF can raise Loaded more than once; setting the flag again does no harm.
        /// </summary>
        private void ArticleHandlerPurchasingUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _isInitialized = true;
        }

        /// <summary>
        /// When the right is missing, CanExecute is false and WPF disables the image bound to the
        /// command.
        /// </summary>
        private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue, userRightsValue);
        }

        /// <summary>
        /// Each image gets its Command set, so a click runs the bound handler only while
        /// CheckRights allows it. Initialize calls this once.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandCreateNew = new CommandBinding(CommandNewTax, ImageNewPurchasingTax_MouseLeftButtonUp_1, (s, e) => CheckRights(e, "TAX", "CREATE"));
            CommandBindings.Add(commandCreateNew);
            ImageNewPurchasingTax.Command = CommandNewTax;

            CommandBinding commandNewSupplier = new CommandBinding(CommandNewSupplier, ImageNewSupplier_MouseLeftButtonUp, (s, e) => CheckRights(e, "SUPPLIER", "CREATE"));
            CommandBindings.Add(commandNewSupplier);
            ImageNewSupplier.Command = CommandNewSupplier;

            CommandBinding commandNewDepreciation = new CommandBinding(CommandNewDepreciation, ImageNewDepreciation_MouseLeftButtonUp_1, (s, e) => CheckRights(e, "DEPRECIATION", "CREATE"));
            CommandBindings.Add(commandNewDepreciation);
            ImageNewDepreciation.Command = CommandNewDepreciation;
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Text boxes use IsReadOnly, so their text can still be selected and copied, while combo
        /// boxes, date pickers and images are disabled. IsReadOnly is stored so
        /// AccountSelector_UseAccountsCheckedChanged can restore the tax controls correctly.
        /// SupplierTextBox and SellingPriceCalcImage are left unchanged.
        /// </summary>
        public void EnableReadOnlyForm(Boolean isReadOnly)
        {
            IsReadOnly = isReadOnly;
            PurchasingPriceTextBox.IsReadOnly = isReadOnly;
            TargetResidualValueTextBox.IsReadOnly = isReadOnly;
            TextBoxInsuranceValue.IsReadOnly = isReadOnly;
            ComboBoxDepreciation.IsEnabled = (!isReadOnly);
            ComboBoxPurchasingCurrency.IsEnabled = (!isReadOnly);
            ComboBoxPurchasingTax.IsEnabled = (!isReadOnly);
            InvoiceDocumentUserControl.IsEnabled = (!isReadOnly);
            PurchasingDateDatePicker.IsEnabled = (!isReadOnly);
            ImageChooseSupplier.IsEnabled = (!isReadOnly);
            ImageNewDepreciation.IsEnabled = (!isReadOnly);
            ImageNewPurchasingTax.IsEnabled = (!isReadOnly);
            ImageNewSupplier.IsEnabled = (!isReadOnly);
            PurchasingPriceNormalizedCalcImage.IsEnabled = (!isReadOnly);
            AccountSelector.EnableReadOnlyForm(isReadOnly);
            DatePickerFirstAvailableDay.IsEnabled = (!isReadOnly);
            DatePickerLastAvailableDay.IsEnabled = (!isReadOnly);
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Most labels and tooltips get their text from translation keys through the shared
        /// ControlTranslator. The unit labels for the normalized price, target residual value,
        /// residual value and insurance value show the default currency's ISO code, because those
        /// amounts are always in the default currency.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateLabel(PurchasingDateLabel, "FormPurchasingDate");
            controlTranslator.TranslateLabel(PurchasingCurrencyLabel, "FormPurchasingCurrency");
            // Produces text such as "<translated prefix> EUR:" when the default currency is EUR.
            PurchasingPriceNormalizedLabel.Content = string.Format("{0} {1}:", _dataCollection.Configuration.TranslationCollection.GetTranslation("LabelCurrencyPriceIn"), _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
            controlTranslator.TranslateLabel(PurchasingPriceLabel, "FormPurchasingPrice");
            controlTranslator.TranslateLabel(LabelPurchasingTax, "FormPurchasingTax");
            controlTranslator.TranslateToolTipOfButton(ImageNewPurchasingTax, "ToolTipButtonNewTax");
            controlTranslator.TranslateLabel(SupplierLabel, "FormSupplier");
            controlTranslator.TranslateToolTipOfButton(ImageNewSupplier, "ToolTipButtonNewSupplier");
            controlTranslator.TranslateToolTipOfButton(ImageChooseSupplier, "ToolTipButtonChooseSupplier");
            controlTranslator.TranslateLabel(InvoiceLabel, "FormInvoice");
            controlTranslator.TranslateLabel(LabelDepreciation, "FormDepreciation");
            controlTranslator.TranslateToolTipOfButton(ImageNewDepreciation, "ToolTipButtonNewDepreciation");
            controlTranslator.TranslateLabel(LabelTargetResidualValue, "FormTargetResidual");
            controlTranslator.TranslateLabel(DepreciationResidualLabel, "FormResidual");
            controlTranslator.TranslateLabel(LabelInsuranceValue, "FormInsuranceValue");
            controlTranslator.TranslateToolTipOfButton(PurchasingPriceNormalizedCalcImage, "ToolTipButtonPurchasingPriceNormalizedCalc");
            controlTranslator.TranslateLabel(SellingPriceLabel, "FormProposedSellingPrice");
            controlTranslator.TranslateLabel(LabelFirstAvailableDay, "FormFirstAvailableDay");
            controlTranslator.TranslateLabel(LabelLastAvailableDay, "FormLastAvailableDay");
            this.PurchasingPriceNormalizedUnitLabel.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            this.UnitTargetResidualValueLabel.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            this.DepreciationResidualUnitLabel.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            this.LabelInsuranceValueCurrency.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            AccountSelector.Translate(controlTranslator);

        }

        /// <summary>
        /// Fills the currency list and preselects the default currency, updating the price unit
        /// label to match; if the default is null or not in the list, nothing is selected.
        /// </summary>
        private void RenderCurrencyCollection()
        {
            // Clearing ItemsSource first makes the combo box rebind even when GetCurrencies
            // returns the same collection instance.
            this.ComboBoxPurchasingCurrency.ItemsSource = null;
            this.ComboBoxPurchasingCurrency.ItemsSource = IxriNo.DataWarehouse.Models.Enum.Currency.GetCurrencies();
            if (_dataCollection.IxriNoSettings.DefaultCurrency != null && ComboBoxPurchasingCurrency.Items.Contains(_dataCollection.IxriNoSettings.DefaultCurrency))
            {
                ComboBoxPurchasingCurrency.SelectedItem = _dataCollection.IxriNoSettings.DefaultCurrency;
                this.PurchasingPriceUnitLabel.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            }
        }

        /// <summary>
        /// Fills Items directly instead of using ItemsSource, so Clear is needed to avoid
        /// duplicates when this runs again after a new tax is created. Clear also drops the
        /// selection, and the default tax is then selected again if TaxCollection contains it.
        /// </summary>
        private void RenderTaxCollection()
        {
            this.ComboBoxPurchasingTax.Items.Clear();
            foreach (Tax tax in _dataCollection.TaxCollection)
            {
                this.ComboBoxPurchasingTax.Items.Add(tax);
            }
            if (_dataCollection.IxriNoSettings.DefaultTax != null && _dataCollection.TaxCollection.Contains(_dataCollection.IxriNoSettings.DefaultTax))
            {
                ComboBoxPurchasingTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax;
            }
        }

        /// <summary>
        /// Copies the depreciations into a new list, so ItemsSource always gets a new instance and
        /// shows depreciations added since the last call.
        /// </summary>
        private void RenderDepreciationCollection()
        {
            List<Depreciation> depreciations = new List<Depreciation>();
            depreciations.AddRange(_dataCollection.Depreciations);
            this.ComboBoxDepreciation.ItemsSource = null;
            this.ComboBoxDepreciation.ItemsSource = depreciations;
            this.ComboBoxDepreciation.Items.Refresh();
        }

        /// <summary>
        /// Changing to a non-default currency can open the currency calculator dialog through
        /// CalculateNormalizedPurchasingPrice.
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

        /// <summary>
        /// Lets the user open the conversion again for the same currency, which a selection change
        /// would not do.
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
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the selling price calculator for _currentArticle; this handler does not check
        /// _isInitialized.
        /// </summary>
        private void SellingPriceCalcImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SellingPriceCalculator calculator = new SellingPriceCalculator(_dataCollection, _currentArticle) { Owner = _owner };
                calculator.ShowDialog();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The normalized price is computed first because CalculateResidualValue reads
        /// _normalizedPurchasingPrice.
        /// </summary>
        private void PurchasingPriceTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateNormalizedPurchasingPrice();
                    CalculateResidualValue();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        
        /// <summary>
        /// The unit label follows the selected currency in every case. If the price text parses and
        /// the selected currency differs from the default, the currency calculator dialog opens
        /// with the stored factor and the entered price. Example: USD selected, default CHF, price
        /// "100", factor 0.9; the dialog is saved with a result of 90, so the field becomes 90, the
        /// label shows "90.00", the factor is updated and the residual value is recomputed. If the
        /// price text doesn't parse, nothing else changes.
        /// </summary>
        private void CalculateNormalizedPurchasingPrice()
        {
            decimal oldValue = 0;
            // Runs before the parse check, so the unit label is updated even when the price text
            // is invalid.
            if (ComboBoxPurchasingCurrency.SelectedItem != null)
                this.PurchasingPriceUnitLabel.Content = ((IxriNo.DataWarehouse.Models.Enum.Currency)ComboBoxPurchasingCurrency.SelectedItem).IsoCode;
            if (_isInitialized && decimal.TryParse(this.PurchasingPriceTextBox.Text, out oldValue))
            {
                if (ComboBoxPurchasingCurrency.SelectedItem != null && (IxriNo.DataWarehouse.Models.Enum.Currency)ComboBoxPurchasingCurrency.SelectedItem !=_dataCollection.IxriNoSettings.DefaultCurrency)//not default currency
                {
                    IxriNo.Visuals.Handler.CurrencyCalculator calculator = new IxriNo.Visuals.Handler.CurrencyCalculator(_dataCollection, (IxriNo.DataWarehouse.Models.Enum.Currency)ComboBoxPurchasingCurrency.SelectedItem, _dataCollection.IxriNoSettings.DefaultCurrency, _currencyExchangefactor, oldValue,null) { Owner = _owner };
                    calculator.ShowDialog();
                    if (calculator.Saved)
                    {
                        _normalizedPurchasingPrice = calculator.Result;
                        this.PurchasingPriceNormalizedValueLabel.Content = _normalizedPurchasingPrice.ToString("N2");
                        _currencyExchangefactor = calculator.CurrencyExchangeFactor;
                        CalculateResidualValue();
                    }
                    else
                    {
                        // Cancelling restores the article's stored normalized price; this needs
                        // AugmentForm to have set _currentArticle.
                        _normalizedPurchasingPrice = _currentArticle.PurchasingPriceNormalized;
                        this.PurchasingPriceNormalizedValueLabel.Content = this.PurchasingPriceTextBox.Text;
                    }
                }
                else //Default currency
                {
                    // The default currency needs no conversion, so the parsed amount is shown as
                    // it is, without N2 formatting.
                    this.PurchasingPriceNormalizedValueLabel.Content = oldValue;
                }
            }
        }
        

        /// <summary>
        /// The residual stays 0 and is shown as "0.00" when no depreciation is selected, the
        /// purchase date is empty or the target residual text doesn't parse. Otherwise
        /// ArticleController computes it from the depreciation, purchase date,
        /// _normalizedPurchasingPrice and target value.
        /// </summary>
        private void CalculateResidualValue()
        {
            decimal target = 0;
            decimal residual = 0;
            if (this.ComboBoxDepreciation.SelectedItem != null)
            {
                if (PurchasingDateDatePicker.SelectedDate != null && decimal.TryParse(this.TargetResidualValueTextBox.Text, out target))
                {
                    residual = IxriNo.DataWarehouse.Controller.ArticleController.CalculateResidualValue((Depreciation)ComboBoxDepreciation.SelectedItem, PurchasingDateDatePicker.SelectedDate.Value, _normalizedPurchasingPrice, target);
                }
            }
            this.DepreciationResidualValueLabel.Content = residual.ToString("N2");
        }

        /// <summary>
        /// After a saved dialog, the list is rebuilt so the new depreciation appears, and it is
        /// selected only if the rebuilt list contains it.
        /// </summary>
        private void ImageNewDepreciation_MouseLeftButtonUp_1(object sender, RoutedEventArgs e)
        {
            try
            {
                DepreciationHandler handler = new DepreciationHandler(_dataCollection);
                handler.Owner = _owner;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    RenderDepreciationCollection();
                    if (this.ComboBoxDepreciation.Items.Contains(handler.CurrentDepreciation))
                    {
                        this.ComboBoxDepreciation.SelectedItem = handler.CurrentDepreciation;
                        // The residual is recomputed here directly instead of relying on the
                        // SelectionChanged handler.
                        this.CalculateResidualValue();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The residual depends on the depreciation, so a new selection requires recomputing it.
        /// </summary>
        private void ComboBoxDepreciation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateResidualValue();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Recomputes the residual once the user leaves the target value field.
        /// </summary>
        private void TargetResidualValueTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    this.CalculateResidualValue();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The residual depends on the purchase date, so a changed date requires recomputing it.
        /// </summary>
        private void PurchasingDateDatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    this.CalculateResidualValue();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// A saved dialog rebuilds the tax list, which also reselects the default tax; the new tax
        /// is then selected if the list contains it.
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
                    if (this.ComboBoxPurchasingTax.Items.Contains(taxHandler.Tax))
                    {
                        this.ComboBoxPurchasingTax.SelectedItem = taxHandler.Tax;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The cast to Supplier throws if the dialog returns another kind of Person; the catch
        /// below logs it and nothing is changed.
        /// </summary>
        private void ImageNewSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonHandler supplierCreator = new CyraRex.Handler.PersonHandler(_dataCollection, PersonType.Supplier, null);
                supplierCreator.Owner = _owner;
                supplierCreator.ShowDialog();
                if (supplierCreator.Saved)
                {
                    _selectedSupplier = (Supplier)supplierCreator.CurrentPerson;
                    this.SupplierTextBox.Text = supplierCreator.CurrentPerson.ToString();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same flow as creating a supplier, but the user picks an existing one; a cancelled dialog
        /// keeps the previous supplier.
        /// </summary>
        private void ImageChooseSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonChooseHandler chooser = new PersonChooseHandler(_dataCollection, PersonType.Supplier);
                chooser.Owner = _owner;
                chooser.ShowDialog();
                if (chooser.Saved)
                {
                    _selectedSupplier = (Supplier)chooser.CurrentPerson;
                    this.SupplierTextBox.Text = chooser.CurrentPerson.ToString();
                }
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
        /// While accounts are in use, the tax is driven by the national account (see
        /// AccountSelector_NationalAccountChanged), so manual tax editing is switched off.
        /// Switching back re-enables it only if the form isn't read-only.
        /// </summary>
        private void AccountSelector_UseAccountsCheckedChanged(object sender, RoutedEventArgs e)
        {
            if (AccountSelector.UseAccounts)
            {
                ComboBoxPurchasingTax.IsEnabled = false;
                ImageNewPurchasingTax.IsEnabled = false;
            }
            else
            {
                ComboBoxPurchasingTax.IsEnabled = !IsReadOnly;
                ImageNewPurchasingTax.IsEnabled = !IsReadOnly;
            }
        }

        /// <summary>
        /// Selects the national account's tax when the list contains it; a null account or an
        /// unknown tax clears the selection, so Save then leaves the article's tax unchanged.
        /// </summary>
        private void AccountSelector_NationalAccountChanged(object sender, RoutedEventArgs e)
        {
            Account currentNationalAccount = AccountSelector.NationalAccount;
            if (currentNationalAccount != null)
            {
                if (ComboBoxPurchasingTax.Items.Contains(currentNationalAccount.Tax))
                    ComboBoxPurchasingTax.SelectedItem = currentNationalAccount.Tax;
                else
                    ComboBoxPurchasingTax.SelectedItem = null;
            }
            else
            {
                ComboBoxPurchasingTax.SelectedItem = null;
            }
        }

        /// <summary>
        /// Refreshes the Ressources tab's grid so the new account appears there; the cast requires
        /// that tab's content to be a RessourcesUserControl.
        /// </summary>
        private void AccountSelector_AccountCreated(object sender, RoutedEventArgs e)
        {
            ((RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources).Content).RefreshDataGridAll();
        }


        /// <summary>
        /// Hides the expense account selector and its border, then copies the article's values into
        /// the controls and caches the values that have no control here for Save. The normalized
        /// price label covers three cases: if the exchange rate was flagged as changed, the stored
        /// normalized price is shown, the article is marked as changed and the flag is reset so
        /// this happens once. Otherwise, with a non-zero factor, price 200 and factor 0.95 show
        /// "190.00". Otherwise the price itself is shown.
        /// </summary>
        public void AugmentForm(ArticleInstance article)
        {
            this.AccountSelector.Visibility = Visibility.Hidden;
            this.ExpenseAccountsBorderBottom.Visibility = Visibility.Hidden;
            _currentArticle = article;
            this.PurchasingDateDatePicker.SelectedDate = article.PurchasingDate;
            // N2 adds thousands separators; decimal.TryParse's default Number style accepts them,
            // so Save can parse the text again in the same culture.
            this.PurchasingPriceTextBox.Text = article.PurchasingPrice.ToString("N2");
            if (article.ArticleExchangeRateChanged)
            {
                article.HasChanged = true;
                article.ArticleExchangeRateChanged = false;
                this.PurchasingPriceNormalizedValueLabel.Content = article.PurchasingPriceNormalized.ToString("N2");
            }
            else if (article.CurrencyExchangeFactor != 0)
            {
                this.PurchasingPriceNormalizedValueLabel.Content = (article.PurchasingPrice * article.CurrencyExchangeFactor).ToString("N2");
            }
            else
                this.PurchasingPriceNormalizedValueLabel.Content = article.PurchasingPrice.ToString("N2");


            // The article's currency is selected only when the list contains it; otherwise the
            // default currency chosen in Initialize stays selected.
            if (article.PurchasingCurrency != null && ComboBoxPurchasingCurrency.Items.Contains(article.PurchasingCurrency))
            {
                ComboBoxPurchasingCurrency.SelectedItem = article.PurchasingCurrency;
                this.PurchasingPriceUnitLabel.Content = article.PurchasingCurrency.IsoCode;
            }

            if (article.PurchasingTax != null && ComboBoxPurchasingTax.Items.Contains(article.PurchasingTax))
            {
                ComboBoxPurchasingTax.SelectedItem = article.PurchasingTax;
            }

            if (article.Person != null)
            {
                _selectedSupplier = article.Person;
                this.SupplierTextBox.Text = article.Person.ToString();
            }

            // The article's invoice document is shown in the document control.
            InvoiceDocumentUserControl.SelectedDocument = article.Invoice;

            if (article.Depreciation != null && ComboBoxDepreciation.Items.Contains(article.Depreciation))
            {
                this.ComboBoxDepreciation.SelectedItem = article.Depreciation;
            }

            this.TargetResidualValueTextBox.Text = article.TargetResidualValue.ToString("N2");
            this.TextBoxInsuranceValue.Text = article.InsuranceValue.ToString("N2");
            this.DatePickerFirstAvailableDay.SelectedDate = article.FirstAvailableDay;
            this.DatePickerLastAvailableDay.SelectedDate = article.LastAvailableDay;
            // These cached values are what Save writes back, so they must be loaded here before
            // Save is called.
            _currencyExchangefactor = article.CurrencyExchangeFactor;
            _valuedWorkingDaysYear = article.ValuedWorkingDaysYear;
            _profitFactor = article.ProfitFactor;
            _normalizedPurchasingPrice = article.PurchasingPriceNormalized;
            // Shows the residual value for the loaded depreciation, date, target and normalized
            // price.
            this.CalculateResidualValue();
        }

        /// <summary>
        /// Returns true without checking any field.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Null selections and text that doesn't parse leave the matching article values unchanged.
        /// The date pickers are written as they are, including null.
        /// </summary>
        public void Save(ArticleInstance article)
        {
            Decimal valueDecimal = 0;
            article.PurchasingDate = PurchasingDateDatePicker.SelectedDate;
            article.LastAvailableDay = DatePickerLastAvailableDay.SelectedDate;
            article.FirstAvailableDay = DatePickerFirstAvailableDay.SelectedDate;
            if (ComboBoxPurchasingCurrency.SelectedItem != null)
                article.PurchasingCurrency = (IxriNo.DataWarehouse.Models.Enum.Currency)ComboBoxPurchasingCurrency.SelectedItem;

            if (decimal.TryParse(PurchasingPriceTextBox.Text, out valueDecimal))
            {
                article.PurchasingPrice = valueDecimal;
                // Uses the factor already on the article, before the cached factor is written
                // below. Example: text "100" and a stored factor of 0.9 give a normalized price of
                // 90. With a factor of 0 or less, the previously computed value is kept.
                if (article.CurrencyExchangeFactor > 0)
                {
                    _normalizedPurchasingPrice = article.PurchasingPrice * article.CurrencyExchangeFactor;
                }
            }
            article.PurchasingPriceNormalized = _normalizedPurchasingPrice;
            article.CurrencyExchangeFactor = _currencyExchangefactor;
            if (ComboBoxPurchasingTax.SelectedItem != null)
                article.PurchasingTax = (Tax)ComboBoxPurchasingTax.SelectedItem;

            if (_selectedSupplier != null)
            {
                article.Person = _selectedSupplier;
            }
            // A document removed in the invoice control is deleted only here, so the deletion
            // happens only when the article is saved.
            article.Invoice = InvoiceDocumentUserControl.SelectedDocument;
            if (InvoiceDocumentUserControl.RemovedDocument != null)
                InvoiceDocumentUserControl.RemovedDocument.Delete();
            if (ComboBoxDepreciation.SelectedItem != null)
            {
                article.Depreciation = (Depreciation)ComboBoxDepreciation.SelectedItem;
            }
            if (decimal.TryParse(this.TargetResidualValueTextBox.Text, out valueDecimal))
            {
                article.TargetResidualValue = valueDecimal;
            }
            article.InsuranceValue = TextBoxInsuranceValue.Text.ToDecimal();
            // Values loaded by AugmentForm pass through unchanged.
            article.ValuedWorkingDaysYear = _valuedWorkingDaysYear;
            article.ProfitFactor = _profitFactor;
        }
    }
}
