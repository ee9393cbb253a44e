/*
 * Edits the pricing side of an article summary: units, rental scale, tax, income accounts, cost
 * centers, the standard and hourly price, cashback, discount and margin limits, and a grid of bulk
 * prices. Initialize must run first; it fills the combos, translates labels, wires validation and
 * commands, and seeds one standard bulk price. AugmentForm then loads a summary into the controls
 * and replaces that list, and Save writes the controls back into a summary. The standard bulk
 * price (IsArticleStandard) is mirrored by the top price boxes and checkboxes, and CalculatePrices
 * copies the boxes into it and refreshes the converted net/gross labels. Changing the net/gross
 * view or the tax converts the entered prices, and a rental price calculator built from the
 * article's instances supplies a proposed price.
 */
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using IxriNo.Visuals.Buttons;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;
using CyraRex.Buttons;
using CyraRex.Handler;
using AvalonDock.Layout;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ArticleHandlerPricesUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerPricesUserControl : UserControl
    {
        /// <summary>
        /// Supplier picked, created or edited through the three supplier image handlers near the
        /// end of the class, each of which stores it through AugmentSupplierForm.
        /// </summary>
        public Supplier SelectedSupplier
        {
            get; set;
        }
        /// <summary>
        /// Window passed to Initialize. It becomes the Owner of every dialog opened here. When it
        /// is an ArticleSummaryHandler, GetRentalPriceCalculator also reads its variation combo and
        /// pieces tab.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// Set to true only by the Loaded handler. The view and tax selection handlers, the
        /// national account handler and the calculator image do nothing while it is false, so
        /// selections made during Initialize do not trigger price conversions.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Working list of bulk prices shown in the grid. The code expects exactly one entry with
        /// IsArticleStandard: Single in the checkbox handlers throws when there is none or more
        /// than one, and SingleOrDefault throws when there is more than one. Those exceptions are
        /// caught and logged.
        /// </summary>
        private List<BulkPrice> _bulkPrices;
        /// <summary>
        /// Entries deleted through the grid. Save hands this list to summary.RemovedBulkPrices.
        /// </summary>
        private List<BulkPrice> _removedBulkPrices;

        /// <summary>
        /// Summary last passed to AugmentForm, or null before that. While it is null,
        /// GetRentalPriceCalculator falls back to the owner's pieces tab and
        /// RefreshProposedPriceTextBox skips its CREW/TRANSPORT check.
        /// </summary>
        private ArticleSummary _currentArticleSummary;
        /// <summary>
        /// Mode given to Initialize or UpdateEditMode. In AugmentForm, New replaces the summary's
        /// kickbackable, transport insurance, skonto and discountable flags with the defaults from
        /// the settings.
        /// </summary>
        private EditMode _editMode;
        /// <summary>
        /// Caret position saved by PriceTextBox_KeyUp before CalculatePrices and restored right
        /// after it.
        /// </summary>
        private int _selectionStart;
        /// <summary>
        /// Limits the validation popup to one per run of invalid input. CalculatePrices sets it
        /// after showing the popup and clears it on the next valid calculation, so typing more
        /// invalid characters does not open the popup again.
        /// </summary>
        private bool _errorConfirmed;
        /// <summary>
        /// Last tax that was selected in the tax combo, kept while the combo is cleared.
        /// </summary>
        private Tax _previousTax;

        /// <summary>
        /// Instance fields, so each control owns its own commands. HandleCommandBindings adds
        /// bindings for them to this control's CommandBindings and assigns them to the matching
        /// image or button, and the can-execute handlers then enable or disable those controls.
        /// </summary>
        public RoutedCommand CommandNewRentalScale = new RoutedCommand();

        public RoutedCommand CommandNewNationalAccount = new RoutedCommand();
        public RoutedCommand CommandNewInternationalAccount = new RoutedCommand();
        public RoutedCommand CommandNewEconomicUnionAccount = new RoutedCommand();
        public RoutedCommand CommandNewFiscalUnityAccount = new RoutedCommand();

        public RoutedCommand CommandNewTax = new RoutedCommand();

        /// <summary>
        /// New and Edit share CanEditBulkPrice, so the New button is only enabled while the form is
        /// editable and exactly one grid row is selected.
        /// </summary>
        public RoutedCommand CommandNewBulkPrice = new RoutedCommand();
        public RoutedCommand CommandEditBulkPrice = new RoutedCommand();
        public RoutedCommand CommandDeleteBulkPrice = new RoutedCommand();

        public RoutedCommand CommandArticleGroupChanged = new RoutedCommand();

        public RoutedCommand CommandNewCostCenter = new RoutedCommand();
        public RoutedCommand CommandNewCounterCostCenter = new RoutedCommand();

        /// <summary>
        /// Builds the XAML tree only. _dataCollection and _bulkPrices stay null until Initialize
        /// runs, so handlers that reach them before then throw, and most of those handlers catch
        /// and log the exception.
        /// </summary>
        public ArticleHandlerPricesUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here. The unit, rental scale and tax combos are filled and the net/gross
        /// combo gets a selection before anything calls SetNetGrossConvertedViewLabel or
        /// CalculatePrices, because both cast ComboBoxViewNetGross.SelectedItem. The bulk price
        /// list is seeded before the grid is bound. Each call also adds command bindings and event
        /// handlers again, so a second call doubles them.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, EditMode editMode = EditMode.Modify, bool isEnabled = true)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _editMode = editMode;

            RenderUnitCollection();
            RenderRentalScaleCollection();
            Translate(dataCollection);
            // Selects index 0 in the view combo and sets the converted labels. Later code casts
            // SelectedItem without a null check.
            RenderViewNetGross();
            RenderTaxCollection();

            // Only cost centers with no warehouse, sorted by number. An empty string goes first so
            // that no cost center can be chosen; Save reads the selection with `as CostCenter`, so
            // the empty string is stored as null. Both combos get the same list.
            AddItemsForComboBox(ComboBoxCostCenter, _dataCollection.CostCenters.Where(c => c.Warehouse == null).OrderBy(c => c.Number).ToList<CostCenter>(), true);
            AddItemsForComboBox(ComboBoxCounterCostCenter, _dataCollection.CostCenters.Where(c => c.Warehouse == null).OrderBy(c => c.Number).ToList<CostCenter>(), true);

            // The account selector gets the same owner and data collection. Its UseAccounts and
            // NationalAccount values later drive the tax combo and IsValid.
            AccountSelector.Initialize(owner, _dataCollection);

            // RenderTaxCollection has already selected the default tax when the tax collection
            // contains it. This selects it again only when it is one of the combo's items.
            if (ComboBoxTax.Items.Contains(dataCollection.IxriNoSettings.DefaultTax))
            {
                ComboBoxTax.SelectedItem = dataCollection.IxriNoSettings.DefaultTax;
            }

            // The country combo is bound through ItemsSource, unlike the tax and rental scale
            // combos, which are filled item by item.
            ComboBoxCountryOfOrigin.ItemsSource = Country.GetCountries();

            // Rebuilds the price grid columns from the configuration and binds the dynamic unit
            // combo.
            InitializeDataGrid();

            // The only place _isInitialized becomes true. Until the control is loaded, the tax and
            // view selection handlers skip their conversions.
            this.Loaded += ProcessHandler_Loaded;

            // More than two default decimals switches both price boxes to five-decimal validation.
            // Otherwise they accept any decimal between decimal.MinValue and decimal.MaxValue with
            // the two-decimal validator. Cashback, maximum discount and minimum margin only accept
            // positive values whatever the setting.
            if (dataCollection.IxriNoSettings.DefaultDecimals > 2)
            {
                ValidationController.EnableTextBoxValidationDecimalN5(PriceTextBox);
                ValidationController.EnableTextBoxValidationDecimalN5(HourlyPriceTextBox);
            }
            else
            {
                ValidationController.EnableTextBoxValidationDecimal(PriceTextBox, decimal.MinValue, decimal.MaxValue);
                ValidationController.EnableTextBoxValidationDecimal(HourlyPriceTextBox, decimal.MinValue, decimal.MaxValue);
            }
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxCashbackValue);
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(TextBoxMaximumDiscount);
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(TextBoxMinimumMargin);

            // Starting values before any summary is loaded: a cashback of 0 with two decimals and
            // a maximum discount of 100 with five decimals, formatted with the current culture's
            // separators.
            TextBoxCashbackValue.Text = 0.ToString("N2");
            TextBoxMaximumDiscount.Text = 100.ToString("N5");

            // Seeds a single standard entry at quantity 1, so the top price fields have an entry
            // to mirror even before AugmentForm supplies the summary's own list.
            this._bulkPrices = new List<BulkPrice>();
            this._bulkPrices.Add(new BulkPrice
            {
                IsArticleStandard = true,
                BulkQuantity = 1
            });

            // Deletions start empty on each Initialize. The grid is bound to the seeded list so it
            // shows the standard row at once.
            this._removedBulkPrices = new List<BulkPrice>();
            ReRenderDataGridPrices(this._bulkPrices);

            // Wires the commands and the price boxes' LostFocus and KeyUp handlers.
            HandleCommandBindings();

            // Without the ARTICLE / READ_SELLING_PRICES right the whole control is hidden. Hidden
            // still takes its layout space, and the control stays initialized, so Save still
            // writes its values into the summary.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
            {
                this.Visibility = System.Windows.Visibility.Hidden;
            }

            // The threshold box shows as many decimals as the settings' default.
            NumericUpDownAffectsExistingProjectCalculationsStartingAtValue.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;

            // The rental scale and proposed price rows are hidden only for the SELLING article
            // type. Every other type shows them.
            if (type.Value == "SELLING")
            {
                RentalScaleRow.Visibility = System.Windows.Visibility.Hidden;
                ProposedPriceRow.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                RentalScaleRow.Visibility = System.Windows.Visibility.Visible;
                ProposedPriceRow.Visibility = System.Windows.Visibility.Visible;
            }

            // Restriction checks are registered once here and again at the end of
            // EnableReadOnlyForm.
            EnableRestrictionChecks();

            // Must come after AccountSelector.Initialize, because it sets properties on the
            // initialized selector.
            SetRequiredField();
        }

        /// <summary>
        /// Only stores the mode. It takes effect on the next AugmentForm call, which reads
        /// _editMode to choose between settings defaults and the summary's own flags.
        /// </summary>
        public void UpdateEditMode(EditMode editMode)
        {
            this._editMode = editMode;
        }

        /// <summary>
        /// Registers each control with RestrictionController under the ArticleSummary property it
        /// edits. Labels, unit labels, borders and converted-value labels share the property name
        /// of their input, so they are handled as one group; the supply base price labels, for
        /// example, belong to MinimumMargin. The account selector registers its own controls under
        /// IncomeAccount.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(LabelCashbackValue, OwnerType.ArticleSummary, "CashbackValue");
            RestrictionController.EnableRestrictionChecks(TextBoxCashbackValue, OwnerType.ArticleSummary, "CashbackValue");
            RestrictionController.EnableRestrictionChecks(CashbackUnitLabel, OwnerType.ArticleSummary, "CashbackValue");
            RestrictionController.EnableRestrictionChecks(CashbackConvertedLabel, OwnerType.ArticleSummary, "CashbackValue");
            RestrictionController.EnableRestrictionChecks(CashbackConvertedUnitLabel, OwnerType.ArticleSummary, "CashbackValue");
            RestrictionController.EnableRestrictionChecks(CashbackConvertedValueLabel, OwnerType.ArticleSummary, "CashbackValue");
            RestrictionController.EnableRestrictionChecks(CashbackBorder, OwnerType.ArticleSummary, "CashbackValue");

            RestrictionController.EnableRestrictionChecks(LabelDefaultCalculationIsDaily, OwnerType.ArticleSummary, "DefaultDaily");
            RestrictionController.EnableRestrictionChecks(CheckBoxDefaultCalculationIsDaily, OwnerType.ArticleSummary, "DefaultDaily");

            RestrictionController.EnableRestrictionChecks(LabelEnforceIntegerAmounts, OwnerType.ArticleSummary, "EnforceIntegerAmounts");
            RestrictionController.EnableRestrictionChecks(CheckBoxEnforceIntegerAmounts, OwnerType.ArticleSummary, "EnforceIntegerAmounts");

            RestrictionController.EnableRestrictionChecks(LabelUseCentralizedOrderPosition, OwnerType.ArticleSummary, "UseCentralizedOrderPosition");
            RestrictionController.EnableRestrictionChecks(CheckBoxUseCentralizedOrderPosition, OwnerType.ArticleSummary, "UseCentralizedOrderPosition");

            RestrictionController.EnableRestrictionChecks(LabelEnforcePositiveAmounts, OwnerType.ArticleSummary, "EnforcePositiveAmounts");
            RestrictionController.EnableRestrictionChecks(CheckBoxEnforcePositiveAmounts, OwnerType.ArticleSummary, "EnforcePositiveAmounts");

            RestrictionController.EnableRestrictionChecks(LabelDiscountable, OwnerType.ArticleSummary, "Price1DefaultIsDiscountable");
            RestrictionController.EnableRestrictionChecks(CheckBoxDiscountable, OwnerType.ArticleSummary, "Price1DefaultIsDiscountable");

            RestrictionController.EnableRestrictionChecks(ProposedCalculatedRentalPriceLabel, OwnerType.ArticleSummary, "ProposedCalculatedRentalPrice");
            RestrictionController.EnableRestrictionChecks(ProposedCalculatedRentalPriceValueLabel, OwnerType.ArticleSummary, "ProposedCalculatedRentalPrice");
            RestrictionController.EnableRestrictionChecks(ProposedCalculatedRentalPriceUnitLabel, OwnerType.ArticleSummary, "ProposedCalculatedRentalPrice");
            RestrictionController.EnableRestrictionChecks(CalculatedRentalPriceBorder, OwnerType.ArticleSummary, "ProposedCalculatedRentalPrice");
            RestrictionController.EnableRestrictionChecks(ProposedCalculatedRentalPriceConvertedLabel, OwnerType.ArticleSummary, "ProposedCalculatedRentalPrice");
            RestrictionController.EnableRestrictionChecks(ProposedCalculatedRentalPriceConvertedValueLabel, OwnerType.ArticleSummary, "ProposedCalculatedRentalPrice");
            RestrictionController.EnableRestrictionChecks(ProposedCalculatedRentalPriceConvertedUnitLabel, OwnerType.ArticleSummary, "ProposedCalculatedRentalPrice");
            RestrictionController.EnableRestrictionChecks(ProposedCalculatedRentalPriceCalcImage, OwnerType.ArticleSummary, "ProposedCalculatedRentalPrice");

            RestrictionController.EnableRestrictionChecks(PriceLabel, OwnerType.ArticleSummary, "Price");
            RestrictionController.EnableRestrictionChecks(PriceTextBox, OwnerType.ArticleSummary, "Price");
            RestrictionController.EnableRestrictionChecks(UnitPriceLabel, OwnerType.ArticleSummary, "Price");
            RestrictionController.EnableRestrictionChecks(PriceBorder, OwnerType.ArticleSummary, "Price");
            RestrictionController.EnableRestrictionChecks(PriceNetGrossConvertedViewLabel, OwnerType.ArticleSummary, "Price");
            RestrictionController.EnableRestrictionChecks(PriceNetGrossConvertedValueLabel, OwnerType.ArticleSummary, "Price");
            RestrictionController.EnableRestrictionChecks(PriceNetGrossConvertedUnitLabel, OwnerType.ArticleSummary, "Price");

            RestrictionController.EnableRestrictionChecks(LabelDynamicDiscountable, OwnerType.ArticleSummary, "Price1HourlyIsDiscountable");
            RestrictionController.EnableRestrictionChecks(CheckBoxDynamicDiscountable, OwnerType.ArticleSummary, "Price1HourlyIsDiscountable");

            RestrictionController.EnableRestrictionChecks(LabelDynamicSkonto, OwnerType.ArticleSummary, "Price1HourlySkonto");
            RestrictionController.EnableRestrictionChecks(CheckBoxDynamicSkonto, OwnerType.ArticleSummary, "Price1HourlySkonto");

            RestrictionController.EnableRestrictionChecks(LabelEndOfLifeDate, OwnerType.ArticleSummary, "EndOfLife");
            RestrictionController.EnableRestrictionChecks(DatePickerEndOfLifeDate, OwnerType.ArticleSummary, "EndOfLife");
            RestrictionController.EnableRestrictionChecks(LabelIsNotReturnable, OwnerType.ArticleSummary, "IsNotReturnable");
            RestrictionController.EnableRestrictionChecks(CheckBoxIsNotReturnable, OwnerType.ArticleSummary, "IsNotReturnable");

            RestrictionController.EnableRestrictionChecks(LabelLastTimeBuyDate, OwnerType.ArticleSummary, "LastTimeBuy");
            RestrictionController.EnableRestrictionChecks(DatePickerLastTimeBuyDate, OwnerType.ArticleSummary, "LastTimeBuy");

            RestrictionController.EnableRestrictionChecks(LabelMaximumDiscount, OwnerType.ArticleSummary, "MaximumDiscount");
            RestrictionController.EnableRestrictionChecks(TextBoxMaximumDiscount, OwnerType.ArticleSummary, "MaximumDiscount");
            RestrictionController.EnableRestrictionChecks(MaximumDiscountPercent, OwnerType.ArticleSummary, "MaximumDiscount");

            RestrictionController.EnableRestrictionChecks(LabelAffectsExistingProjectCalculationsStartingAtValue, OwnerType.ArticleSummary, "AffectsExistingProjectCalculationsStartingAtValue");
            RestrictionController.EnableRestrictionChecks(NumericUpDownAffectsExistingProjectCalculationsStartingAtValue, OwnerType.ArticleSummary, "AffectsExistingProjectCalculationsStartingAtValue");
            RestrictionController.EnableRestrictionChecks(LabelAffectsExistingProjectCalculationsStartingAtValueSymbol, OwnerType.ArticleSummary, "AffectsExistingProjectCalculationsStartingAtValue");

            RestrictionController.EnableRestrictionChecks(LabelMinimum, OwnerType.ArticleSummary, "MinimumQuantity");
            RestrictionController.EnableRestrictionChecks(NumericUpDownMinimum, OwnerType.ArticleSummary, "MinimumQuantity");

            RestrictionController.EnableRestrictionChecks(LabelMinimumMargin, OwnerType.ArticleSummary, "MinimumMargin");
            RestrictionController.EnableRestrictionChecks(TextBoxMinimumMargin, OwnerType.ArticleSummary, "MinimumMargin");
            RestrictionController.EnableRestrictionChecks(LabelMinimumMarginPercent, OwnerType.ArticleSummary, "MinimumMargin");
            RestrictionController.EnableRestrictionChecks(LabelSupplyBasePrice, OwnerType.ArticleSummary, "MinimumMargin");
            RestrictionController.EnableRestrictionChecks(LabelSupplyBasePriceUnit, OwnerType.ArticleSummary, "MinimumMargin");
            RestrictionController.EnableRestrictionChecks(LabelSupplyBasePriceValue, OwnerType.ArticleSummary, "MinimumMargin");
            RestrictionController.EnableRestrictionChecks(MinimumMarginBorder, OwnerType.ArticleSummary, "MinimumMargin");

            RestrictionController.EnableRestrictionChecks(LabelRentalScale, OwnerType.ArticleSummary, "RentalScale");
            RestrictionController.EnableRestrictionChecks(ComboBoxRentalScale, OwnerType.ArticleSummary, "RentalScale");
            RestrictionController.EnableRestrictionChecks(ImageNewRentalScale, OwnerType.ArticleSummary, "RentalScale");

            RestrictionController.EnableRestrictionChecks(LabelSkonto, OwnerType.ArticleSummary, "Price1DefaultSkonto");
            RestrictionController.EnableRestrictionChecks(CheckBoxSkonto, OwnerType.ArticleSummary, "Price1DefaultSkonto");

            RestrictionController.EnableRestrictionChecks(LabelTaric, OwnerType.ArticleSummary, "Taric");
            RestrictionController.EnableRestrictionChecks(TextBoxTaric, OwnerType.ArticleSummary, "Taric");

            RestrictionController.EnableRestrictionChecks(LabelCountryOfOrigin, OwnerType.ArticleSummary, "CountryOfOrigin");
            RestrictionController.EnableRestrictionChecks(ComboBoxCountryOfOrigin, OwnerType.ArticleSummary, "CountryOfOrigin");

            AccountSelector.EnableRestrictionChecks(OwnerType.ArticleSummary, "IncomeAccount");

            RestrictionController.EnableRestrictionChecks(LabelTax, OwnerType.ArticleSummary, "Tax");
            RestrictionController.EnableRestrictionChecks(ComboBoxTax, OwnerType.ArticleSummary, "Tax");
            RestrictionController.EnableRestrictionChecks(ImageNewTax, OwnerType.ArticleSummary, "Tax");

            RestrictionController.EnableRestrictionChecks(LabelIsKickbackable, OwnerType.ArticleSummary, "IsKickbackable");
            RestrictionController.EnableRestrictionChecks(CheckBoxIsKickbackable, OwnerType.ArticleSummary, "IsKickbackable");

            RestrictionController.EnableRestrictionChecks(LabelUnit, OwnerType.ArticleSummary, "Unit");
            RestrictionController.EnableRestrictionChecks(ComboBoxUnit, OwnerType.ArticleSummary, "Unit");

            RestrictionController.EnableRestrictionChecks(ComboBoxDynamicUnit, OwnerType.ArticleSummary, "DynamicUnit");

            RestrictionController.EnableRestrictionChecks(LabelUseTransportInsurance, OwnerType.ArticleSummary, "UseTransportInsurance");
            RestrictionController.EnableRestrictionChecks(CheckBoxUseTransportInsurance, OwnerType.ArticleSummary, "UseTransportInsurance");

            RestrictionController.EnableRestrictionChecks(LabelViewNetGross, OwnerType.ArticleSummary, "IsGrossPrice");
            RestrictionController.EnableRestrictionChecks(ComboBoxViewNetGross, OwnerType.ArticleSummary, "IsGrossPrice");

            RestrictionController.EnableRestrictionChecks(HourlyPriceLabel, OwnerType.ArticleSummary, "Price1HourlyPrice");
            RestrictionController.EnableRestrictionChecks(HourlyPriceTextBox, OwnerType.ArticleSummary, "Price1HourlyPrice");
            RestrictionController.EnableRestrictionChecks(UnitHourlyPriceLabel, OwnerType.ArticleSummary, "Price1HourlyPrice");
            RestrictionController.EnableRestrictionChecks(HourlyPriceNetGrossConvertedUnitLabel, OwnerType.ArticleSummary, "Price1HourlyPrice");
            RestrictionController.EnableRestrictionChecks(HourlyPriceNetGrossConvertedValueLabel, OwnerType.ArticleSummary, "Price1HourlyPrice");
            RestrictionController.EnableRestrictionChecks(HourlyPriceNetGrossConvertedViewLabel, OwnerType.ArticleSummary, "Price1HourlyPrice");
            RestrictionController.EnableRestrictionChecks(HourlyPriceBorder, OwnerType.ArticleSummary, "Price1HourlyPrice");

            // The price grid is tied to the BulkPricesListString property of the summary.
            RestrictionController.EnableRestrictionChecks(GridPrices, OwnerType.ArticleSummary, "BulkPricesListString");
            RestrictionController.EnableRestrictionChecks(GridPrices, OwnerType.ArticleSummary, "BulkPricesListString");

            RestrictionController.EnableRestrictionChecks(LabelCostCenter, OwnerType.ArticleSummary, "CostCenter");
            RestrictionController.EnableRestrictionChecks(ComboBoxCostCenter, OwnerType.ArticleSummary, "CostCenter");
            RestrictionController.EnableRestrictionChecks(ImageNewCostCenter, OwnerType.ArticleSummary, "CostCenter");

            RestrictionController.EnableRestrictionChecks(LabelCounterCostCenter, OwnerType.ArticleSummary, "CounterCostCenter");
            RestrictionController.EnableRestrictionChecks(ComboBoxCounterCostCenter, OwnerType.ArticleSummary, "CounterCostCenter");
            RestrictionController.EnableRestrictionChecks(ImageNewCounterCostCenter, OwnerType.ArticleSummary, "CounterCostCenter");

            RestrictionController.EnableRestrictionChecks(LabelSecondaryUnit, OwnerType.ArticleSummary, "SecondaryUnit");
            RestrictionController.EnableRestrictionChecks(ComboBoxSecondaryUnit, OwnerType.ArticleSummary, "SecondaryUnit");
            RestrictionController.EnableRestrictionChecks(LabelSecondaryUnitExchangeFactor, OwnerType.ArticleSummary, "SecondaryUnitExchangeFactor");
            RestrictionController.EnableRestrictionChecks(TextBoxSecondaryUnitExchangeFactor, OwnerType.ArticleSummary, "SecondaryUnitExchangeFactor");
        }

        /// <summary>
        /// When IncomeAccount is a required field, the national account becomes mandatory and the
        /// use-accounts checkbox is hidden. IsValid then demands a national account through
        /// NationalAccountIsMandatory even if UseAccounts is false.
        /// </summary>
        private void SetRequiredField()
        {
            if (RequiredFieldValidationController.IsRequired(OwnerType.ArticleSummary, "IncomeAccount"))
            {
                AccountSelector.NationalAccountIsMandatory = true;
                AccountSelector.ShowCheckBoxUseAccounts = false;
            }
            else
            {
                AccountSelector.NationalAccountIsMandatory = false;
                AccountSelector.ShowCheckBoxUseAccounts = true;
            }
        }
        /// <summary>
        /// Clears and refills Items directly instead of using ItemsSource, which also drops the
        /// current selection; callers that need it set SelectedItem again. With insertEmptyItem an
        /// empty string goes first as a "none" entry, so callers read the selection with `as`.
        /// </summary>
        private void AddItemsForComboBox(ComboBox comboBox, System.Collections.IList items, bool insertEmptyItem = false)
        {
            comboBox.Items.Clear();
            if (insertEmptyItem)
            {
                comboBox.Items.Add("");
            }
            for (int i = 0; i < items.Count; i++)
            {
                comboBox.Items.Add(items[i]);
            }
        }

        /// <summary>
        /// Is triggered after the control is loaded and marks it as initialized.
        /// </summary>
        /// <param name="sender">Object that fired the event</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ProcessHandler_Loaded(object sender, RoutedEventArgs e)
        {
            // Flips the flag that lets the selection change handlers convert prices. The control
            // is considered ready only once WPF has loaded it.
            this._isInitialized = true;
        }

        /// <summary>
        /// A command is enabled only while the form is editable and the current user's combined
        /// rights bit mask grants the named right in the named container.
        /// </summary>
        private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
        {
            e.CanExecute = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue, userRightsValue);
        }

        /// <summary>
        /// Clears the existing columns before rendering them from ArticleGeneralPriceColumns, so
        /// calling it again does not duplicate columns.
        /// </summary>
        private void InitializeDataGrid()
        {
            this.DataGridPrices.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridPrices, _dataCollection.Configuration.ArticleGeneralPriceColumns, true);
            // The dynamic unit combo lists Unit.AllUnits, while the unit and secondary unit combos
            // use Unit.GetUnits().
            this.ComboBoxDynamicUnit.ItemsSource = Unit.AllUnits;
        }

        private void HandleCommandBindings()
        {
            // Each binding pairs a command with its executed and can-execute handlers. The tax
            // binding uses ImageNewTax_MouseLeftButtonUp as its executed handler.
            var rsNewBinding = new CommandBinding(CommandNewRentalScale, CommandNewRentalScale_Executed, CanCreateRentalScale);
            this.CommandBindings.Add(rsNewBinding);
            this.ImageNewRentalScale.Command = this.CommandNewRentalScale;

            var taxNewBinding = new CommandBinding(CommandNewTax, ImageNewTax_MouseLeftButtonUp, CanCreateTax);
            this.CommandBindings.Add(taxNewBinding);
            this.ImageNewTax.Command = this.CommandNewTax;

            var bulkPriceNewBinding = new CommandBinding(CommandNewBulkPrice, CommandNewBulkPrice_Executed, CanEditBulkPrice);
            this.CommandBindings.Add(bulkPriceNewBinding);
            this.ButtonNewBulkPrice.Command = this.CommandNewBulkPrice;

            var bulkPriceEditBinding = new CommandBinding(CommandEditBulkPrice, CommandEditBulkPrice_Executed, CanEditBulkPrice);
            this.CommandBindings.Add(bulkPriceEditBinding);
            this.ButtonEditBulkPrice.Command = this.CommandEditBulkPrice;

            var bulkPriceDeleteBinding = new CommandBinding(CommandDeleteBulkPrice, CommandDeleteBulkPrice_Executed, CanDeleteBulkPrice);
            this.CommandBindings.Add(bulkPriceDeleteBinding);
            this.ButtonDeleteBulkPrice.Command = this.CommandDeleteBulkPrice;

            // Cost center and counter cost center share CanCreateCostCenter, which checks only the
            // user right and not IsReadOnly. EnableReadOnlyForm disables both images directly
            // instead.
            var newCostCenterBinding = new CommandBinding(CommandNewCostCenter, CommandNewCostCenter_Executed, CanCreateCostCenter);
            this.CommandBindings.Add(newCostCenterBinding);
            this.ImageNewCostCenter.Command = this.CommandNewCostCenter;

            var newCounterCostCenterBinding = new CommandBinding(CommandNewCounterCostCenter, CommandNewCounterCostCenter_Executed, CanCreateCostCenter);
            this.CommandBindings.Add(newCounterCostCenterBinding);
            this.ImageNewCounterCostCenter.Command = this.CommandNewCounterCostCenter;

            // Update Trigger
            this.PriceTextBox.LostFocus += TopPriceTextBox_LostFocus;
            // Handlers run in the order they were added, so this runs after
            // TopPriceTextBox_LostFocus. CalculatePrices rebinds the grid before it writes the new
            // price into the standard entry, so this second rebind is what makes the grid show the
            // new value. It also runs when validation failed.
            this.PriceTextBox.LostFocus += delegate (object s, RoutedEventArgs e)
            {
                ReRenderDataGridPrices(this._bulkPrices);
            };
            // Pressing Return runs the same two steps as losing focus. Null is passed as the event
            // args, which TopPriceTextBox_LostFocus does not read.
            this.PriceTextBox.KeyUp += delegate (object s, KeyEventArgs e) {
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    TopPriceTextBox_LostFocus(s, null);
                    ReRenderDataGridPrices(this._bulkPrices);
                }
            };
            // Same pair of handlers as for the price box: CalculatePrices first, then a rebind so
            // the grid shows the updated hourly price of the standard entry.
            this.HourlyPriceTextBox.LostFocus += TopHourlyPriceTextBox_LostFocus;
            this.HourlyPriceTextBox.LostFocus += delegate (object s, RoutedEventArgs e)
            {
                ReRenderDataGridPrices(this._bulkPrices);
            };
            this.HourlyPriceTextBox.KeyUp += delegate (object s, KeyEventArgs e) {
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    TopHourlyPriceTextBox_LostFocus(s, null);
                    ReRenderDataGridPrices(this._bulkPrices);
                }
            };
            // Cashback has no LostFocus handler here. Every key release recalculates, which
            // updates the converted cashback label as the user types.
            this.TextBoxCashbackValue.KeyUp += delegate (object s, KeyEventArgs e)
            {
                CalculatePrices();
            };
        }

        /// <summary>
        /// Edit requires exactly one selected row. Multi-selection disables it even though the
        /// executed handler only uses SelectedItem.
        /// </summary>
        private void CanEditBulkPrice(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && this.DataGridPrices.SelectedItems.Count == 1;
        }

        private void CanCreateRentalScale(object sender, CanExecuteRoutedEventArgs e)
        {
            CheckRights(e, "DAYFACTOR", "CREATE");
        }

        private void CanCreateAccount(object sender, CanExecuteRoutedEventArgs e)
        {
            CheckRights(e, "ACCOUNT", "CREATE");
        }

        private void CanCreateTax(object sender, CanExecuteRoutedEventArgs e)
        {
            CheckRights(e, "TAX", "CREATE");
        }

        /// <summary>
        /// The standard entry can never be deleted, which keeps the entry the top price fields
        /// mirror. The command is also disabled when nothing is selected or the form is read-only.
        /// </summary>
        private void CanDeleteBulkPrice(object sender, CanExecuteRoutedEventArgs e)
        {
            var selectedPrice = (BulkPrice)this.DataGridPrices.SelectedItem;

            e.CanExecute = !IsReadOnly && selectedPrice != null && !selectedPrice.IsArticleStandard;
        }

        /// <summary>
        /// Checks only the CostCenter CREATE right; read-only mode is handled by disabling the
        /// images in EnableReadOnlyForm.
        /// </summary>
        private void CanCreateCostCenter(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CostCenter, "CREATE"));
        }

        /// <summary>
        /// After the user confirms, the selected entry leaves the working list and goes into the
        /// removed list that Save passes to the summary. The grid is then rebound so the row
        /// disappears. Any exception, including one from the dialog, is logged and the lists stay
        /// as they were at that point.
        /// </summary>
        private void CommandDeleteBulkPrice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DataGridPrices.SelectedItem != null)
                {
                    if (PopupControls.DialogueDeleteObject(this._owner, _dataCollection.Configuration, OwnerType.BulkPrice.DisplayName) == MessageBoxResult.OK)
                    {
                        this._bulkPrices.Remove((BulkPrice)this.DataGridPrices.SelectedItem);
                        this._removedBulkPrices.Add((BulkPrice)this.DataGridPrices.SelectedItem);
                        this.ReRenderDataGridPrices(this._bulkPrices);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the bulk price dialog on the selected entry, passing the whole working list as
        /// well. It also serves the grid double-click with null arguments. After a save, the top
        /// price boxes and checkboxes are reloaded from the standard entry, in case that entry was
        /// the one edited, and CalculatePrices writes them back into it.
        /// </summary>
        private void CommandEditBulkPrice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DataGridPrices.SelectedItem != null)
                {
                    BulkPriceHandler handler = new BulkPriceHandler(this._dataCollection, (BulkPrice)this.DataGridPrices.SelectedItem, this._bulkPrices);
                    handler.Owner = this._owner;
                    handler.EnableReadOnlyForm(IsReadOnly);
                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        ReRenderDataGridPrices(this._bulkPrices);

                        // SingleOrDefault throws if more than one entry is marked standard; the
                        // catch below logs that and the top fields stay unchanged.
                        BulkPrice standardBulkPrice = this._bulkPrices.SingleOrDefault(bp => bp.IsArticleStandard);
                        if (standardBulkPrice != null)
                        {
                            // Uses ToString() without a format, so the box shows every stored
                            // decimal place until the validator reformats it.
                            this.PriceTextBox.Text = standardBulkPrice.Price1GeneralPrice.ToString();
                            this.CheckBoxDiscountable.IsChecked = standardBulkPrice.Price1GeneralIsDiscountable;
                            this.HourlyPriceTextBox.Text = standardBulkPrice.Price1DynamicPrice.ToString();
                            this.CheckBoxDynamicDiscountable.IsChecked = standardBulkPrice.Price1DynamicIsDiscountable;
                            this.CheckBoxSkonto.IsChecked = standardBulkPrice.Price1GeneralSkonto;
                            this.CheckBoxDynamicSkonto.IsChecked = standardBulkPrice.Price1DynamicSkonto;

                            this.CalculatePrices();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Adds the dialog's new entry at the end of the working list without sorting it. Only
        /// AugmentForm orders the list by BulkQuantity, so the grid shows new entries in the order
        /// they were created.
        /// </summary>
        private void CommandNewBulkPrice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                BulkPriceHandler handler = new BulkPriceHandler(this._dataCollection, this._bulkPrices);
                handler.Owner = this._owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    this._bulkPrices.Add(handler.BulkPrice);
                    ReRenderDataGridPrices(this._bulkPrices);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Both combos list the same cost centers, so both are rebuilt. The new cost center is
        /// selected in the cost center combo, and the counter cost center combo gets its previous
        /// selection back by reference, because AddItemsForComboBox clears it.
        /// </summary>
        private void CommandNewCostCenter_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                CostCenterHandler handler = new CostCenterHandler(this._dataCollection);
                handler.Owner = this._owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    this.AddItemsForComboBox(this.ComboBoxCostCenter, _dataCollection.CostCenters.Where(c => c.Warehouse == null).OrderBy(c => c.Number).ToList<CostCenter>(), true);
                    this.ComboBoxCostCenter.SelectedItem = handler.CurrentStorable;
                    object oldContent = this.ComboBoxCounterCostCenter.SelectedItem;
                    this.AddItemsForComboBox(this.ComboBoxCounterCostCenter, _dataCollection.CostCenters.Where(c => c.Warehouse == null).OrderBy(c => c.Number).ToList<CostCenter>(), true);
                    this.ComboBoxCounterCostCenter.SelectedItem = oldContent;

                    // Refreshes the resources tab so it lists the new cost center. The cast
                    // expects that tab's content to be a RessourcesUserControl; if it is not, the
                    // exception is logged after the combos have already been updated.
                    RessourcesUserControl resc = (RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources).Content;
                    resc.RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Mirror of CommandNewCostCenter_Executed: the new cost center is selected in the counter
        /// combo and the cost center combo keeps its previous selection.
        /// </summary>
        private void CommandNewCounterCostCenter_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                CostCenterHandler handler = new CostCenterHandler(this._dataCollection);
                handler.Owner = this._owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    this.AddItemsForComboBox(this.ComboBoxCounterCostCenter, _dataCollection.CostCenters.Where(c => c.Warehouse == null).OrderBy(c => c.Number).ToList<CostCenter>(), true);
                    this.ComboBoxCounterCostCenter.SelectedItem = handler.CurrentStorable;
                    object oldContent = this.ComboBoxCostCenter.SelectedItem;
                    this.AddItemsForComboBox(this.ComboBoxCostCenter, _dataCollection.CostCenters.Where(c => c.Warehouse == null).OrderBy(c => c.Number).ToList<CostCenter>(), true);
                    this.ComboBoxCostCenter.SelectedItem = oldContent;

                    RessourcesUserControl resc = (RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources).Content;
                    resc.RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Written only through EnableReadOnlyForm. The can-execute checks read it, and so does the
        /// account toggle when it re-enables the tax combo.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Combos and text boxes that support IsReadOnly keep their values visible and selectable.
        /// Other controls are disabled. The account selector is switched as well, and the
        /// restriction checks are registered again after all enabled states have been set.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;

            this.ComboBoxUnit.IsReadOnly = isReadOnly;
            this.ComboBoxSecondaryUnit.IsReadOnly = isReadOnly;
            this.TextBoxSecondaryUnitExchangeFactor.IsReadOnly = isReadOnly;
            this.ComboBoxRentalScale.IsReadOnly = isReadOnly;
            this.HourlyPriceTextBox.IsReadOnly = isReadOnly;
            this.PriceTextBox.IsReadOnly = isReadOnly;
            this.CheckBoxIsNotReturnable.IsEnabled = !isReadOnly;
            this.DatePickerEndOfLifeDate.IsEnabled = !isReadOnly;
            this.DatePickerLastTimeBuyDate.IsEnabled = !isReadOnly;
            this.ComboBoxTax.IsEnabled = !isReadOnly;
            this.CheckBoxIsKickbackable.IsEnabled = !isReadOnly;
            this.TextBoxTaric.IsEnabled = !isReadOnly;
            this.ComboBoxCountryOfOrigin.IsEnabled = !isReadOnly;
            this.TextBoxMaximumDiscount.IsEnabled = !isReadOnly;
            this.NumericUpDownAffectsExistingProjectCalculationsStartingAtValue.IsEnabled = !isReadOnly;
            this.TextBoxCashbackValue.IsEnabled = !isReadOnly;
            this.ComboBoxViewNetGross.IsEnabled = !isReadOnly;
            this.CheckBoxDefaultCalculationIsDaily.IsEnabled = !isReadOnly;
            this.CheckBoxDiscountable.IsEnabled = !isReadOnly;
            this.NumericUpDownMinimum.IsReadOnly = isReadOnly;

            // Also blocks in-place editing of the grid. The buttons follow IsReadOnly through
            // their can-execute handlers.
            this.DataGridPrices.IsReadOnly = isReadOnly;

            this.ImageNewTax.IsEnabled = !isReadOnly;
            this.ProposedCalculatedRentalPriceCalcImage.IsEnabled = !isReadOnly;
            this.TextBoxMinimumMargin.IsEnabled = !isReadOnly;
            this.CheckBoxUseTransportInsurance.IsEnabled = !isReadOnly;

            this.AccountSelector.EnableReadOnlyForm(isReadOnly);

            this.ComboBoxCostCenter.IsEnabled = !isReadOnly;
            this.ImageNewCostCenter.IsEnabled = !isReadOnly;
            this.ComboBoxCounterCostCenter.IsEnabled = !isReadOnly;
            this.ImageNewCounterCostCenter.IsEnabled = !isReadOnly;

            EnableRestrictionChecks();
        }

        /// <summary>
        /// Takes every label, tooltip and button text from the translation collection through the
        /// ControlTranslator of this data collection. It then writes the default currency's ISO
        /// code into every currency unit label, so all amounts on this control are shown in that
        /// one currency.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateLabel(LabelUnit, "FormUnit");
            translator.TranslateLabel(LabelSecondaryUnit, "FormSecondaryUnit");
            translator.TranslateLabel(LabelSecondaryUnitExchangeFactor, "FormSecondaryUnitExchangeFactor");
            translator.TranslateLabel(LabelRentalScale, "FormRentalScale");
            translator.TranslateLabel(LabelMinimum, "FormMinimum");
            translator.TranslateLabel(LabelDefaultCalculationIsDaily, "FormDefaultCalculationIsDaily");
            translator.TranslateLabel(LabelIsNotReturnable, "FormIsNotReturnable");
            translator.TranslateLabel(LabelEnforceIntegerAmounts, "FormEnforceIntegerAmounts");
            translator.TranslateLabel(LabelEnforcePositiveAmounts, "FormEnforcePositiveAmounts");
            translator.TranslateLabel(LabelUseCentralizedOrderPosition, "FormUseCentralizedOrderPosition");
            translator.TranslateLabel(LabelEndOfLifeDate, "FormEndOfLifeDate");
            translator.TranslateLabel(LabelLastTimeBuyDate, "FormLastTimeBuy");
            translator.TranslateLabel(LabelViewNetGross, "FormViewNetGross");
            translator.TranslateLabel(LabelCostCenter, "FormCostCenter");
            translator.TranslateLabel(LabelCounterCostCenter, "FormCounterCostCenter");
            this.AccountSelector.Translate(translator);
            translator.TranslateLabel(LabelIsKickbackable, "FormIsKickbackable");
            translator.TranslateLabel(LabelTax, "FormTax");
            translator.TranslateToolTipOfButton(this.ImageNewTax, "ToolTipButtonNewTax");
            translator.TranslateLabel(LabelMaximumDiscount, "FormMaximumDiscount");
            // This overload also takes a second key, which supplies the label's tooltip.
            translator.TranslateLabel(LabelAffectsExistingProjectCalculationsStartingAtValue, "FormAffectsExistingProjectCalculationsStartingAtValue", "ToolTipAffectsExistingProjectCalculationsStartingAtValue");
            translator.TranslateLabel(LabelCashbackValue, "FormCashbackValue");

            // The tooltip is set straight from the translation collection because the translator
            // is only used for labels and buttons here.
            this.CheckBoxDefaultCalculationIsDaily.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("CheckboxToolTipDefaultIsDaily");
            
            translator.TranslateLabel(ProposedCalculatedRentalPriceLabel, "FormProposedPrice");
            translator.TranslateLabel(PriceLabel, "FormPrice");
            translator.TranslateLabel(HourlyPriceLabel, "FormHourlyPrice");
            translator.TranslateLabel(LabelDiscountable, "FormDiscountable");
            translator.TranslateLabel(LabelDynamicDiscountable, "FormDynamicDiscountable");
            translator.TranslateLabel(LabelUseTransportInsurance, "FormTransportInsurance");
            translator.TranslateLabel(LabelSkonto, "FormSkontoAble");
            translator.TranslateLabel(LabelDynamicSkonto, "FormDynamicSkonto");
            translator.TranslateLabel(LabelTaric, "FormTaric");
            translator.TranslateLabel(LabelCountryOfOrigin, "FormCountryOfOrigin");
            translator.TranslateLabel(LabelMinimumMargin, "FormMinimumMargin");
            translator.TranslateLabel(LabelSupplyBasePrice, "FormSupplyBasePrice");

            translator.TranslateToolTipOfButton(ProposedCalculatedRentalPriceCalcImage, "ToolTipButtonProposedCalculatedRentalPrice");

            translator.TranslateButton(this.ButtonNewBulkPrice, "ButtonNew");
            translator.TranslateButton(this.ButtonEditBulkPrice, "ButtonEdit");
            translator.TranslateButton(this.ButtonDeleteBulkPrice, "ButtonDelete");

            this.ProposedCalculatedRentalPriceUnitLabel.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            this.ProposedCalculatedRentalPriceConvertedUnitLabel.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            this.UnitPriceLabel.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            this.PriceNetGrossConvertedUnitLabel.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            this.UnitHourlyPriceLabel.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            this.HourlyPriceNetGrossConvertedUnitLabel.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            this.CashbackUnitLabel.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            this.CashbackConvertedUnitLabel.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            this.LabelSupplyBasePriceUnit.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            this.LabelAffectsExistingProjectCalculationsStartingAtValueSymbol.Content = dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
        }

        /// <summary>
        /// Loads the price presentations and selects the first one, so SelectedItem is never null
        /// afterwards. Save treats index 1 as gross, which depends on the order
        /// GetPricePresentations returns.
        /// </summary>
        private void RenderViewNetGross()
        {
            this.ComboBoxViewNetGross.ItemsSource = PricePresentation.GetPricePresentations(_dataCollection.Configuration);
            this.ComboBoxViewNetGross.SelectedIndex = 0;
            SetNetGrossConvertedViewLabel();
        }

        /// <summary>
        /// Clearing Items drops the selection and fires ComboBoxTax_SelectionChanged, which only
        /// converts prices after the control has loaded. The default tax is selected again only
        /// when it is not null and is in the tax collection; otherwise the combo stays empty.
        /// </summary>
        private void RenderTaxCollection()
        {
            this.ComboBoxTax.Items.Clear();
            foreach (Tax t in this._dataCollection.TaxCollection)
            {
                this.ComboBoxTax.Items.Add(t);
            }
            if (this._dataCollection.IxriNoSettings.DefaultTax != null && this._dataCollection.TaxCollection.Contains(this._dataCollection.IxriNoSettings.DefaultTax))
            {
                this.ComboBoxTax.SelectedItem = this._dataCollection.IxriNoSettings.DefaultTax;
            }
        }

        /// <summary>
        /// Lists only accounts that have a tax, ordered by number and then by display text, after
        /// an empty "none" entry. With keepSelection the previous account is selected again, but
        /// only if it is still among the new items.
        /// </summary>
        private void RenderAccountCollection(ComboBox accountComboBox, bool keepSelection = false)
        {
            Account currentSelection = null;
            if (keepSelection)
            {
                currentSelection = accountComboBox.SelectedItem as Account;
            }

            accountComboBox.Items.Clear();
            accountComboBox.Items.Add("");

            List<Account> sortedAccounts = this._dataCollection.Accounts.Where(a => a.Tax != null).OrderBy(a => a.Number).ThenBy(a => a.ToString()).ToList();
            for (int i = 0; i < sortedAccounts.Count; i++)
            {
                accountComboBox.Items.Add(sortedAccounts[i]);
            }
            if (currentSelection != null)
            {
                if (accountComboBox.Items.Contains(currentSelection))
                {
                    accountComboBox.SelectedItem = currentSelection;
                }
            }
        }

        /// <summary>
        /// Sets ItemsSource to null before the new list so the combos reload it even when GetUnits
        /// returns the same instance. This also clears both selections.
        /// </summary>
        private void RenderUnitCollection()
        {
            this.ComboBoxUnit.ItemsSource = null;
            this.ComboBoxUnit.ItemsSource = Unit.GetUnits();

            this.ComboBoxSecondaryUnit.ItemsSource = null;
            this.ComboBoxSecondaryUnit.ItemsSource = Unit.GetUnits();
        }

        /// <summary>
        /// Fills the combo from the data collection and then selects the data collection's default
        /// rental scale.
        /// </summary>
        private void RenderRentalScaleCollection()
        {
            this.ComboBoxRentalScale.Items.Clear();
            foreach (RentalScale r in this._dataCollection.RentalScales)
            {
                this.ComboBoxRentalScale.Items.Add(r);
            }

            this.ComboBoxRentalScale.SelectedItem = this._dataCollection.GetDefaultRentalScale();
        }

        /// <summary>
        /// List&lt;T&gt; raises no change notifications, so setting ItemsSource to null and back is
        /// what makes the grid read changed entries again.
        /// </summary>
        private void ReRenderDataGridPrices(List<BulkPrice> prices)
        {
            this.DataGridPrices.ItemsSource = null;
            this.DataGridPrices.ItemsSource = prices;
        }

        /// <summary>
        /// Each converted label shows the opposite presentation's display name followed by a colon.
        /// With Net selected, the labels beside the converted values carry Gross's name. The four
        /// lines repeat the same lookup for the price, hourly price, proposed price and cashback.
        /// </summary>
        private void SetNetGrossConvertedViewLabel()
        {
            this.PriceNetGrossConvertedViewLabel.Content = string.Format("{0}:", PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value).DisplayName);
            this.HourlyPriceNetGrossConvertedViewLabel.Content = string.Format("{0}:", PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value).DisplayName);
            this.ProposedCalculatedRentalPriceConvertedLabel.Content = string.Format("{0}:", PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value).DisplayName);
            this.CashbackConvertedLabel.Content = string.Format("{0}:", PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value).DisplayName);
        }

        /// <summary>
        /// Runs when the user switches between net and gross view. SelectedItem already holds the
        /// new view, so its opposite is the previous view. Passing that previous view converts each
        /// value from the old presentation into the new one, the same conversion CalculatePrices
        /// uses for the converted labels. The proposed price is then recalculated in the new view.
        /// </summary>
        private void ComboBoxView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this._isInitialized && this.ComboBoxTax.SelectedItem != null)
                {
                    decimal price;
                    decimal hourlyPrice;
                    // The two price boxes are converted only if both parse, and cashback only if
                    // it parses on its own. The results are always rounded to two decimals,
                    // whatever DefaultDecimals says.
                    if (decimal.TryParse(this.PriceTextBox.Text, out price) && decimal.TryParse(this.HourlyPriceTextBox.Text, out hourlyPrice))
                    {
                        this.PriceTextBox.Text = Supply.ConvertPriceNetGross(decimal.Parse(this.PriceTextBox.Text), PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value), (Tax)this.ComboBoxTax.SelectedItem).ToString("N2");
                        this.HourlyPriceTextBox.Text = Supply.ConvertPriceNetGross(decimal.Parse(this.HourlyPriceTextBox.Text), PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value), (Tax)this.ComboBoxTax.SelectedItem).ToString("N2");
                    }
                    decimal cashbackValue;
                    if (decimal.TryParse(this.TextBoxCashbackValue.Text, out cashbackValue))
                    {
                        this.TextBoxCashbackValue.Text = Supply.ConvertPriceNetGross(decimal.Parse(this.TextBoxCashbackValue.Text), PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value), (Tax)this.ComboBoxTax.SelectedItem).ToString("N2");
                    }
                    // Converts all five general and all five dynamic prices of every grid entry in
                    // place, the standard entry included. CalculatePrices then sets the standard
                    // entry's first general and dynamic price from the text boxes converted above.
                    for (int i = 0; i < this.DataGridPrices.Items.Count; i++)
                    {
                        BulkPrice s = (BulkPrice)this.DataGridPrices.Items[i];
                        s.Price1GeneralPrice = Supply.ConvertPriceNetGross(s.Price1GeneralPrice, PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value), (Tax)this.ComboBoxTax.SelectedItem);
                        s.Price2GeneralPrice = Supply.ConvertPriceNetGross(s.Price2GeneralPrice, PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value), (Tax)this.ComboBoxTax.SelectedItem);
                        s.Price3GeneralPrice = Supply.ConvertPriceNetGross(s.Price3GeneralPrice, PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value), (Tax)this.ComboBoxTax.SelectedItem);
                        s.Price4GeneralPrice = Supply.ConvertPriceNetGross(s.Price4GeneralPrice, PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value), (Tax)this.ComboBoxTax.SelectedItem);
                        s.Price5GeneralPrice = Supply.ConvertPriceNetGross(s.Price5GeneralPrice, PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value), (Tax)this.ComboBoxTax.SelectedItem);

                        s.Price1DynamicPrice = Supply.ConvertPriceNetGross(s.Price1DynamicPrice, PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value), (Tax)this.ComboBoxTax.SelectedItem);
                        s.Price2DynamicPrice = Supply.ConvertPriceNetGross(s.Price2DynamicPrice, PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value), (Tax)this.ComboBoxTax.SelectedItem);
                        s.Price3DynamicPrice = Supply.ConvertPriceNetGross(s.Price3DynamicPrice, PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value), (Tax)this.ComboBoxTax.SelectedItem);
                        s.Price4DynamicPrice = Supply.ConvertPriceNetGross(s.Price4DynamicPrice, PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value), (Tax)this.ComboBoxTax.SelectedItem);
                        s.Price5DynamicPrice = Supply.ConvertPriceNetGross(s.Price5DynamicPrice, PricePresentation.GetPricePresentationOpposite(_dataCollection.Configuration, ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem).Value), (Tax)this.ComboBoxTax.SelectedItem);
                    }

                    CalculatePrices();

                    RefreshProposedPriceTextBox();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only in gross view are the entered prices rescaled so their net part stays the same:
        /// divide by 100 plus the old rate, multiply by 100 plus the new one. For example, 119.00
        /// at rate 19 switched to rate 7 gives 119 / 119 × 107 = 107.00. Cashback and grid entries
        /// keep their values here. Net view only recalculates the converted labels.
        /// </summary>
        private void ComboBoxTax_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this._isInitialized && this.ComboBoxTax.SelectedItem != null)
                {
                    if ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem == PricePresentation.GetPricePresentation(this._dataCollection.Configuration, "GROSS"))
                    {
                        decimal price;
                        decimal hourlyPrice;
                        Tax oldTax = new Tax();
                        // RemovedItems holds the previous tax. With no previous selection the last
                        // selected tax stands in, or a new Tax() instance when there was none.
                        if(e.RemovedItems.Count > 0)
                        {
                            oldTax = (Tax)e.RemovedItems[0];
                        }
                        else if (this._previousTax != null)
                        {
                            oldTax = this._previousTax;
                        }
                        Tax newTax = (Tax)this.ComboBoxTax.SelectedItem;

                        if (decimal.TryParse(this.PriceTextBox.Text, out price) && decimal.TryParse(this.HourlyPriceTextBox.Text, out hourlyPrice))
                        {
                            this.PriceTextBox.Text = ((decimal.Parse(this.PriceTextBox.Text) / (100 + oldTax.Value)) * (100 + newTax.Value)).ToString("N2");
                            this.HourlyPriceTextBox.Text = ((decimal.Parse(this.HourlyPriceTextBox.Text) / (100 + oldTax.Value)) * (100 + newTax.Value)).ToString("N2");
                        }
                    }

                    CalculatePrices();

                    RefreshProposedPriceTextBox();
                }
                // Records the tax even before the control has loaded, so a tax chosen during
                // Initialize or AugmentForm is the fallback for the next change whose RemovedItems
                // is empty.
                if (this.ComboBoxTax.SelectedItem != null)
                {
                    this._previousTax = (Tax)this.ComboBoxTax.SelectedItem;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// With accounts in use, the tax follows the national account and cannot be picked. The
        /// selection is cleared first, so if the account's tax is not among the items the combo
        /// stays empty. Turning accounts off enables the tax controls again (unless the form is
        /// read-only) and selects the default tax if it is listed.
        /// </summary>
        private void AccountSelector_UseAccountCheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.AccountSelector.UseAccounts)
                {
                    this.ComboBoxTax.IsEnabled = false;
                    this.ImageNewTax.IsEnabled = false;

                    Account preferedAccount = this.AccountSelector.NationalAccount;

                    this.ComboBoxTax.SelectedItem = null;
                    if (preferedAccount != null)
                    {
                        if (this.ComboBoxTax.Items.Contains(preferedAccount.Tax))
                        {
                            this.ComboBoxTax.SelectedItem = preferedAccount.Tax;
                        }
                    }
                }
                else
                {
                    this.ComboBoxTax.IsEnabled = !IsReadOnly;
                    this.ImageNewTax.IsEnabled = !IsReadOnly;

                    if (this.ComboBoxTax.Items.Contains(this._dataCollection.IxriNoSettings.DefaultTax))
                    {
                        this.ComboBoxTax.SelectedItem = this._dataCollection.IxriNoSettings.DefaultTax;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Ignored before the control has loaded. A national account selects its tax when the tax
        /// collection contains it, clears the tax otherwise, and always locks the tax controls.
        /// Removing the account clears the tax but leaves the controls' enabled state as it was.
        /// </summary>
        private void AccountSelector_NationalAccountChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._isInitialized)
                {
                    Account selectedAccount = AccountSelector.NationalAccount;

                    if (selectedAccount != null)
                    {
                        if (this._dataCollection.TaxCollection.Contains(selectedAccount.Tax))
                        {
                            this.ComboBoxTax.SelectedItem = selectedAccount.Tax;
                        }
                        else
                        {
                            this.ComboBoxTax.SelectedItem = null;
                        }
                        this.ComboBoxTax.IsEnabled = false;
                        this.ImageNewTax.IsEnabled = false;
                    }
                    else
                    {
                        this.ComboBoxTax.SelectedItem = null;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A new account created through the selector is also shown in the resources tab, whose
        /// content is cast to RessourcesUserControl.
        /// </summary>
        private void AccountSelector_AccountCreated(object sender, RoutedEventArgs e)
        {
            RessourcesUserControl resc = (RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources).Content;
            resc.RefreshDataGridAll();
        }

        /// <summary>
        /// A saved rental scale is added to the combo's items directly and selected, instead of
        /// reloading the list from the data collection.
        /// </summary>
        private void CommandNewRentalScale_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                RentalScaleHandler handler = new RentalScaleHandler(this._dataCollection);
                handler.Owner = this._owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    this.ComboBoxRentalScale.Items.Add(handler.RentalScale);
                    this.ComboBoxRentalScale.SelectedItem = handler.RentalScale;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// After a saved tax, the whole tax list is reloaded, which first reselects the default
        /// tax, and then the new tax is selected if it is among the items. Its selection change can
        /// rescale gross prices from the default tax's rate.
        /// </summary>
        private void ImageNewTax_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                TaxHandler handler = new TaxHandler(this._dataCollection);
                handler.Owner = this._owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    this.RenderTaxCollection();
                    if (this.ComboBoxTax.Items.Contains(handler.Tax))
                    {
                        this.ComboBoxTax.SelectedItem = handler.Tax;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns true and the new account only when the dialog was saved. Otherwise it returns
        /// false and newAccount stays null.
        /// </summary>
        private bool CreateNewAccount(out Account newAccount)
        {
            newAccount = null;
            bool saved = false;

            AccountHandler handler = new AccountHandler(this._dataCollection, false);
            handler.Owner = this._owner;
            handler.ShowDialog();

            if (handler.Saved)
            {
                newAccount = handler.CurrentAccount;
                saved = true;
            }

            return saved;
        }
        
        /// <summary>
        /// Builds the rental price calculator from the article's instances. Across its instances
        /// (a container needs more than one) it averages depreciation years, purchase price,
        /// working days and profit factor. Integer values are averaged by integer division, so 3 and 4 years give 7 / 2 =
        /// 3. For a container variation it uses the rental pieces chosen in the pieces tab plus the
        /// mass article price sum. In any other case every input stays zero and depreciation stays
        /// null.
        /// </summary>
        private RentalPriceCalculator GetRentalPriceCalculator()
        {
            int depreciationPeriodYears = 0;
            decimal purchasingPrice = 0;
            int valuedWorkingDaysYear = 0;
            decimal profitFactor = 0;
            int pieceCount = 0;
            decimal massPrice = 0;
            Depreciation depreciation = null;

            // A container with a single stored instance does not enter this branch and falls
            // through to the container check.
            if(this._currentArticleSummary != null && this._currentArticleSummary.ArticleInstances.Count > (this._currentArticleSummary.ArticleVariation?.Value == "CONTAINER" ? 1 : 0))
            {
                foreach (ArticleInstance a in this._currentArticleSummary.ArticleInstances)
                {
                    depreciationPeriodYears += a.DepreciationPeriodYears;
                    purchasingPrice += a.PurchasingPriceNormalized;
                    valuedWorkingDaysYear += a.ValuedWorkingDaysYear;
                    profitFactor += a.ProfitFactor;
                }

                // The branch condition guarantees at least one instance, so these divisions never
                // divide by zero. Example: instances with 200 and 300 valued working days average
                // to 250, and profit factors 1.2 and 1.4 average to 1.3.
                depreciationPeriodYears = depreciationPeriodYears / this._currentArticleSummary.ArticleInstances.Count;
                purchasingPrice = purchasingPrice / this._currentArticleSummary.ArticleInstances.Count;
                valuedWorkingDaysYear = valuedWorkingDaysYear / this._currentArticleSummary.ArticleInstances.Count;
                profitFactor = profitFactor / this._currentArticleSummary.ArticleInstances.Count;

                depreciation = new Depreciation();
                depreciation.PeriodYears = depreciationPeriodYears;
            }
            else if (this._owner is ArticleSummaryHandler && ((ArticleSummaryHandler)this._owner).ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem != null && ((ArticleVariation)((ArticleSummaryHandler)this._owner).ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem).Value == "CONTAINER")
            {
                // Uses the instances chosen as rental pieces in the owner's pieces tab, and the
                // mass article price sum from the same tab.
                List<ArticleInstance> selectedArticleInstances = ((ArticleSummaryHandler)this._owner).ArticleHandlerPiecesUserControl.GetRentalArticles();

                massPrice = ((ArticleSummaryHandler)this._owner).ArticleHandlerPiecesUserControl.GetMassArticlePriceSum();

                foreach (ArticleInstance a in selectedArticleInstances)
                {
                    depreciationPeriodYears += a.DepreciationPeriodYears;
                    purchasingPrice += a.PurchasingPriceNormalized;
                    valuedWorkingDaysYear += a.ValuedWorkingDaysYear;
                    profitFactor += a.ProfitFactor;
                }
                // Purchase prices are left as their sum while the other three values are averaged;
                // two pieces at 100 and 150 give a purchasing price of 250. With no pieces
                // selected everything stays zero, and depreciation is still created with 0 years.
                if (selectedArticleInstances.Count > 0)
                {
                    depreciationPeriodYears = depreciationPeriodYears / selectedArticleInstances.Count;
                    valuedWorkingDaysYear = valuedWorkingDaysYear / selectedArticleInstances.Count;
                    profitFactor = profitFactor / selectedArticleInstances.Count;
                }

                depreciation = new Depreciation();
                depreciation.PeriodYears = depreciationPeriodYears;
            }
            
            // A calculator is returned in every case, even when all inputs are zero.
            return new RentalPriceCalculator(this._dataCollection, purchasingPrice, depreciation, valuedWorkingDaysYear, profitFactor, massPrice);
        }

        /// <summary>
        /// -1 means "work it out here": the calculator is built, CalculateTarget is run, Result is
        /// read and the calculator is closed. A caller that passes a real result skips that step. A
        /// result still at -1 is shown as 0. CREW and TRANSPORT articles return at once and leave
        /// the labels as they are.
        /// </summary>
        private void RefreshProposedPriceTextBox(decimal result = -1)
        {
            if(this._currentArticleSummary != null && (this._currentArticleSummary.ArticleType.Value == "CREW" || this._currentArticleSummary.ArticleType.Value == "TRANSPORT"))
            {
                return;
            }

            if (result == -1)
            {
                RentalPriceCalculator calculator = this.GetRentalPriceCalculator();
                if(calculator != null)
                {
                    calculator.CalculateTarget();

                    result = calculator.Result;

                    calculator.Close();
                }
            }

            if(result == -1)
            {
                result = 0;
            }

            // The result is treated as a net price. In net view it is shown as is and converted
            // for the second label. In gross view the main label shows it converted from net, and
            // the second label shows the raw net value.
            if ((PricePresentation)this.ComboBoxViewNetGross.SelectedItem == PricePresentation.GetPricePresentation(this._dataCollection.Configuration, false))
            {
                this.ProposedCalculatedRentalPriceValueLabel.Text = result.ToString("N2");
                this.ProposedCalculatedRentalPriceConvertedValueLabel.Content = Supply.ConvertPriceNetGross(result, (PricePresentation)this.ComboBoxViewNetGross.SelectedItem, (Tax)this.ComboBoxTax.SelectedItem).ToString("N2");
            }
            else
            {
                this.ProposedCalculatedRentalPriceValueLabel.Text = Supply.ConvertPriceNetGross(result, PricePresentation.GetPricePresentation(this._dataCollection.Configuration, false), (Tax)this.ComboBoxTax.SelectedItem).ToString("N2");
                this.ProposedCalculatedRentalPriceConvertedValueLabel.Content = result.ToString("N2");
            }
        }

        /// <summary>
        /// Opens the rental price calculator as a dialog. On save with a loaded summary, every
        /// instance takes the calculator's working days and factor, is marked changed and is queued
        /// in Storables, and the summary is queued too. The user is then asked whether to take over
        /// the calculated price. Without a summary, the calculator's result is shown directly as
        /// the proposed price.
        /// </summary>
        private void ProposedCalculatedRentalPriceCalcImage_MouseLeftButtonUp_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._isInitialized)
                {
                    RentalPriceCalculator handler = GetRentalPriceCalculator();

                    if (handler != null)
                    {
                        handler.Owner = this._owner;
                        handler.ShowDialog();

                        if (handler.Saved)
                        {
                            if(this._currentArticleSummary != null)
                            {
                                foreach(ArticleInstance ai in this._currentArticleSummary.ArticleInstances)
                                {
                                    ai.ValuedWorkingDaysYear = handler.WorkingDays;
                                    ai.ProfitFactor = handler.Factor;
                                    ai.HasChanged = true;

                                    this._dataCollection.Storables.Enqueue(ai);
                                }
                            }

                            if(this._currentArticleSummary != null)
                            {
                                this._currentArticleSummary.HasChanged = true;
                                this._dataCollection.Storables.Enqueue(this._currentArticleSummary);
                                
                                if(PopupControls.OkCancelDialogue(this._owner, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionAssumePrice"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionAssumePrice")) == MessageBoxResult.OK)
                                {
                                    // Taking over the price writes it with two decimals and
                                    // recalculates, which copies it into the standard bulk price.
                                    this.PriceTextBox.Text = handler.Result.ToString("N2");
                                    this.CalculatePrices();
                                }
                                
                                RefreshProposedPriceTextBox();
                            }
                            else
                            {
                                RefreshProposedPriceTextBox(handler.Result);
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

        /// <summary>
        /// Recalculates on every key release and puts the caret back at its saved position
        /// afterwards.
        /// </summary>
        private void PriceTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                this._selectionStart = this.PriceTextBox.SelectionStart;
                this.CalculatePrices();
                this.PriceTextBox.SelectionStart = this._selectionStart;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Recalculates after each key release in the hourly price box. Unlike PriceTextBox_KeyUp,
        /// it does not restore the caret position.
        /// </summary>
        private void HourlyPriceTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                this.CalculatePrices();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Each of the four flag checkboxes writes straight into the standard entry and rebinds the
        /// grid so the grid shows the new flag. Single throws when there is no standard entry or
        /// more than one, or when _bulkPrices is still null; the catch logs that.
        /// </summary>
        private void CheckBoxGeneralDiscountable_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                this._bulkPrices.Single(bp => bp.IsArticleStandard).Price1GeneralIsDiscountable = this.CheckBoxDiscountable.IsChecked.Value;
                this.ReRenderDataGridPrices(this._bulkPrices);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Hourly counterpart of the discountable flag. It writes Price1DynamicIsDiscountable of
        /// the standard entry.
        /// </summary>
        private void CheckBoxDynamicDiscountable_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                this._bulkPrices.Single(bp => bp.IsArticleStandard).Price1DynamicIsDiscountable = this.CheckBoxDynamicDiscountable.IsChecked.Value;
                this.ReRenderDataGridPrices(this._bulkPrices);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Writes the general skonto flag into the standard entry.
        /// </summary>
        private void CheckBoxGeneralSkonto_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                this._bulkPrices.Single(bp => bp.IsArticleStandard).Price1GeneralSkonto = this.CheckBoxSkonto.IsChecked.Value;
                this.ReRenderDataGridPrices(this._bulkPrices);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Writes the dynamic skonto flag into the standard entry.
        /// </summary>
        private void CheckBoxDynamicSkonto_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                this._bulkPrices.Single(bp => bp.IsArticleStandard).Price1DynamicSkonto = this.CheckBoxDynamicSkonto.IsChecked.Value;
                this.ReRenderDataGridPrices(this._bulkPrices);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Leaving a price cell in the grid recalculates, which also rebinds the grid so the edited
        /// entry is read again.
        /// </summary>
        private void DataGridPriceTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                CalculatePrices();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Wired to the hourly price box's LostFocus in HandleCommandBindings and called by its
        /// Return key handler.
        /// </summary>
        private void TopHourlyPriceTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.CalculatePrices();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Wired to the price box's LostFocus in HandleCommandBindings and called by its Return key
        /// handler with null args.
        /// </summary>
        private void TopPriceTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.CalculatePrices();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridHourlyPriceTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.CalculatePrices();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only a change in the grid's first row is copied to CheckBoxDiscountable. A change in any
        /// other row stays in that row's entry.
        /// </summary>
        private void DataGridDiscountableCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridPrices.SelectedIndex == 0)
                {
                    this.CheckBoxDiscountable.IsChecked = ((CheckBox)sender).IsChecked.Value;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Does nothing but show the popup while a price box holds unreadable text. When the input
        /// is valid, it refreshes the converted-view labels and writes the price, hourly price and
        /// cashback converted to the opposite presentation. It then rebinds the grid and copies the
        /// top boxes and the four checkboxes into the standard entry. Because the rebind comes
        /// before the copy, the grid shows the new standard values only after the next rebind.
        /// </summary>
        private void CalculatePrices()
        {
            string errorMessage = string.Empty;
            if (PricesAreValid(ref errorMessage))
            {
                _errorConfirmed = false;

                this.SetNetGrossConvertedViewLabel();

                decimal price = this.PriceTextBox.Text.ToDecimal();
                decimal hourlyPrice = this.HourlyPriceTextBox.Text.ToDecimal();
                decimal cashbackValue = this.TextBoxCashbackValue.Text.ToDecimal();

                this.PriceNetGrossConvertedValueLabel.Content = Supply.ConvertPriceNetGross(price, (PricePresentation)this.ComboBoxViewNetGross.SelectedItem, (Tax)this.ComboBoxTax.SelectedItem).ToString("N2");
                this.HourlyPriceNetGrossConvertedValueLabel.Content = Supply.ConvertPriceNetGross(hourlyPrice, (PricePresentation)this.ComboBoxViewNetGross.SelectedItem, (Tax)this.ComboBoxTax.SelectedItem).ToString("N2");
                this.CashbackConvertedValueLabel.Content = Supply.ConvertPriceNetGross(cashbackValue, (PricePresentation)this.ComboBoxViewNetGross.SelectedItem, (Tax)this.ComboBoxTax.SelectedItem).ToString("N2");

                this.ReRenderDataGridPrices(this._bulkPrices);

                BulkPrice standardBulkPrice = this._bulkPrices.SingleOrDefault(bp => bp.IsArticleStandard);
                if (standardBulkPrice != null)
                {
                    standardBulkPrice.Price1GeneralPrice = this.PriceTextBox.Text.ToDecimal();
                    standardBulkPrice.Price1GeneralIsDiscountable = this.CheckBoxDiscountable.IsChecked.Value;

                    standardBulkPrice.Price1DynamicPrice = this.HourlyPriceTextBox.Text.ToDecimal();
                    standardBulkPrice.Price1DynamicIsDiscountable = this.CheckBoxDynamicDiscountable.IsChecked.Value;

                    standardBulkPrice.Price1GeneralSkonto = this.CheckBoxSkonto.IsChecked.Value;
                    standardBulkPrice.Price1DynamicSkonto = this.CheckBoxDynamicSkonto.IsChecked.Value;
                }
            }
            else if(!_errorConfirmed)
            {
                // Shown once; later invalid input stays silent until a valid calculation resets
                // _errorConfirmed.
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, errorMessage);
                _errorConfirmed = true;
            }
        }
        
        /// <summary>
        /// Empty text and a lone "-", "," or "." count as valid so the user can start typing a
        /// negative or fractional number. Anything else must parse with decimal.TryParse in the
        /// current culture. Text passed in through errorMessage is kept at the front, each failing
        /// box adds its own translated line, and both lines can appear together.
        /// </summary>
        private bool PricesAreValid(ref string errorMessage)
        {
            bool isValid = true;

            decimal myDecimal;

            StringBuilder errorMessageBuilder = new StringBuilder();
            if (!string.IsNullOrEmpty(errorMessage))
            {
                errorMessageBuilder.Append(errorMessage);
            }

            if (!string.IsNullOrEmpty(this.PriceTextBox.Text) && this.PriceTextBox.Text != "-" && this.PriceTextBox.Text != "," && this.PriceTextBox.Text != "." && !decimal.TryParse(this.PriceTextBox.Text, out myDecimal))
            {
                isValid = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPrice"));
            }

            if (!string.IsNullOrEmpty(this.HourlyPriceTextBox.Text) && this.HourlyPriceTextBox.Text != "-" && this.HourlyPriceTextBox.Text != "," && this.HourlyPriceTextBox.Text != "." && !decimal.TryParse(this.HourlyPriceTextBox.Text, out myDecimal))
            {
                isValid = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidHourlyPrice"));
            }

            errorMessage = errorMessageBuilder.ToString();

            return isValid;
        }
        
        /// <summary>
        /// Loads a summary into the controls and must be called after Initialize. Units and rental
        /// scale are selected only when the combos contain them, so an unknown value leaves the
        /// earlier selection in place. The bulk price list is replaced, and the top price fields
        /// are filled from the standard entry and written back into it through CalculatePrices. New
        /// mode uses the settings' defaults for the kickbackable, transport insurance, skonto and
        /// discountable flags.
        /// </summary>
        public void AugmentForm(ArticleSummary summary)
        {
            this._currentArticleSummary = summary;

            if (summary.Unit != null && this.ComboBoxUnit.Items.Contains(summary.Unit))
            {
                this.ComboBoxUnit.SelectedItem = summary.Unit;
            }
            if (summary.SecondaryUnit != null && this.ComboBoxSecondaryUnit.Items.Contains(summary.SecondaryUnit))
            {
                this.ComboBoxSecondaryUnit.SelectedItem = summary.SecondaryUnit;
            }
            this.TextBoxSecondaryUnitExchangeFactor.Text = summary.SecondaryUnitExchangeFactor.ToString("N5");
            if (summary.RentalScale != null && this.ComboBoxRentalScale.Items.Contains(summary.RentalScale))
            {
                this.ComboBoxRentalScale.SelectedItem = summary.RentalScale;
            }

            // Both are set without a containment check. The combos hold the cost centers without a
            // warehouse plus an empty entry.
            this.ComboBoxCostCenter.SelectedItem = summary.CostCenter;
            this.ComboBoxCounterCostCenter.SelectedItem = summary.CounterCostCenter;

            this.AccountSelector.AugmentForm(summary.NationalIncomeAccount, summary.InternationalIncomeAccount, summary.EconomicUnionIncomeAccount, summary.FiscalUnityIncomeAccount);

            // A national income account overrides summary.Tax with its own tax. In that case the
            // tax combo is cleared first, so it ends up empty when the account's tax is not among
            // the items. Without an account, an unlisted summary tax leaves the previous selection
            // in place.
            Tax selectedTax = summary.Tax;
            if (summary.NationalIncomeAccount != null)
            {
                selectedTax = summary.NationalIncomeAccount.Tax;
                this.ComboBoxTax.SelectedItem = null;
            }
            if (selectedTax != null && this.ComboBoxTax.Items.Contains(selectedTax))
            {
                this.ComboBoxTax.SelectedItem = selectedTax;
            }

            if(_editMode == EditMode.New)
            {
                this.CheckBoxIsKickbackable.IsChecked = _dataCollection.IxriNoSettings.ArticleIsGeneralKickbackableDefault;
            }
            else
            {
                this.CheckBoxIsKickbackable.IsChecked = summary.IsGeneralKickbackable;
            }

            // && binds tighter than ||. The checkbox row shows for a mass article without serials,
            // or for NoManagement whether or not it uses serials; every other case hides it.
            if (!summary.UseSerials && summary.ManagementType == ArticleManagementType.MassArticle || summary.ManagementType == ArticleManagementType.NoManagement)
            {
                this.GridEnforceIntegerAmounts.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.GridEnforceIntegerAmounts.Visibility = System.Windows.Visibility.Hidden;
            }

            this.NumericUpDownMinimum.Value = summary.MinimumQuantity;

            this.CheckBoxDefaultCalculationIsDaily.IsChecked = summary.DefaultDaily;
            this.CheckBoxIsNotReturnable.IsChecked = summary.IsNotReturnable;
            this.DatePickerEndOfLifeDate.SelectedDate = summary.EndOfLife;
            this.DatePickerLastTimeBuyDate.SelectedDate = summary.LastTimeBuy;
            this.ComboBoxDynamicUnit.SelectedItem = summary.DynamicUnit;
            this.TextBoxTaric.Text = summary.Taric;
            this.ComboBoxCountryOfOrigin.SelectedItem = summary.CountryOfOrigin;
            this.CheckBoxEnforceIntegerAmounts.IsChecked = summary.EnforceIntegerAmounts;
            this.CheckBoxEnforcePositiveAmounts.IsChecked = summary.EnforcePositiveAmounts;
            this.CheckBoxUseCentralizedOrderPosition.IsChecked = summary.UseCentralizedOrderPosition;
            this.TextBoxMaximumDiscount.Text = summary.GetMaximumDiscount(null).ToString("N5");
            this.NumericUpDownAffectsExistingProjectCalculationsStartingAtValue.Value = summary.AffectsExistingProjectCalculationsStartingAtValue;
            // Cashback is written without a format, unlike the maximum discount and margin boxes,
            // which use five decimals.
            this.TextBoxCashbackValue.Text = summary.CashbackValue.ToString();
            // Selects the summary's presentation. If the control has loaded and this changes the
            // selection, ComboBoxView_SelectionChanged converts the current price boxes, cashback
            // and grid entries. The price boxes are overwritten further down.
            this.ComboBoxViewNetGross.SelectedItem = PricePresentation.GetPricePresentation(_dataCollection.Configuration, summary.IsGrossPrice);
            SetNetGrossConvertedViewLabel();
            if (_editMode == EditMode.New)
            {
                this.CheckBoxUseTransportInsurance.IsChecked = _dataCollection.IxriNoSettings.ArticleIsInsuredDefault;
            }
            else
            {
                this.CheckBoxUseTransportInsurance.IsChecked = summary.UseTransportInsurance;
            }

            // _bulkPrices becomes a new list with the same BulkPrice objects ordered by quantity,
            // while the grid is bound to summary.BulkPrices itself. The rebind in CalculatePrices
            // switches the grid to the sorted list, for example quantities 10, 1, 5 are then shown
            // as 1, 5, 10.
            List<BulkPrice> finalBulkPrices = summary.BulkPrices.OrderBy(x => x.BulkQuantity).ToList();
            this._bulkPrices = finalBulkPrices;
            this.DataGridPrices.ItemsSource = summary.BulkPrices;

            RefreshProposedPriceTextBox();

            // In New mode the settings' skonto and discountable defaults are written into the
            // standard entry before it is shown, so the checkboxes below pick them up.
            BulkPrice standardBulkPrice = this._bulkPrices.SingleOrDefault(bp => bp.IsArticleStandard);
            if (standardBulkPrice != null)
            {
                if(_editMode == EditMode.New)
                {
                    standardBulkPrice.Price1GeneralSkonto = _dataCollection.IxriNoSettings.ArticleIsSkontoableDefault;
                    standardBulkPrice.Price1GeneralIsDiscountable = _dataCollection.IxriNoSettings.ArticleIsDiscountableDefault;
                }

                // With more than two decimals the raw value is written and then formatted by the
                // five-decimal validator's lost-focus routine, called with null args. Otherwise
                // both boxes get two decimals.
                if(_dataCollection.IxriNoSettings.DefaultDecimals > 2)
                {
                    this.PriceTextBox.Text = standardBulkPrice.Price1GeneralPrice.ToString();
                    ValidationController.TextBoxValidationDecimalLostFocusN5(this.PriceTextBox, null);
                    this.HourlyPriceTextBox.Text = standardBulkPrice.Price1DynamicPrice.ToString();
                    ValidationController.TextBoxValidationDecimalLostFocusN5(this.HourlyPriceTextBox, null);
                }
                else
                {
                    this.PriceTextBox.Text = standardBulkPrice.Price1GeneralPrice.ToString("N2");
                    this.HourlyPriceTextBox.Text = standardBulkPrice.Price1DynamicPrice.ToString("N2");
                }
                
                this.CheckBoxDiscountable.IsChecked = standardBulkPrice.Price1GeneralIsDiscountable;
                this.CheckBoxDynamicDiscountable.IsChecked = standardBulkPrice.Price1DynamicIsDiscountable;
                this.CheckBoxSkonto.IsChecked = standardBulkPrice.Price1GeneralSkonto;
                this.CheckBoxDynamicSkonto.IsChecked = standardBulkPrice.Price1DynamicSkonto;

                // Writes the top fields back into the standard entry and rebinds the grid, so the
                // grid switches to the sorted _bulkPrices list.
                this.CalculatePrices();
            }
            
            // The supply base price shows the supply with the lowest Position, and the lower
            // normalized price breaks ties. With no supplies the label keeps whatever it showed
            // before.
            this.TextBoxMinimumMargin.Text = summary.MinimumMargin.ToString("N5");
            if (summary.Supplies.Count > 0)
            {
                this.LabelSupplyBasePriceValue.Content = summary.Supplies.OrderBy(s => s.Position).ThenBy(s => s.CalculatedPriceNormalized).First().CalculatedPriceNormalized.ToString("N2");
            }
        }

        /// <summary>
        /// Only stores the supplier; no control on this form shows it.
        /// </summary>
        private void AugmentSupplierForm(Supplier supplier)
        {
            this.SelectedSupplier = supplier;
        }

        /// <summary>
        /// Checks only the income account. A missing national account fails when accounts are in
        /// use or the account is mandatory, and the translated message is appended to the caller's
        /// builder. Prices are checked separately by PricesAreValid during editing.
        /// </summary>
        public bool IsValid(StringBuilder errorMessageBuilder)
        {
            bool isValid = true;

            if (this.AccountSelector.UseAccounts || this.AccountSelector.NationalAccountIsMandatory)
            {
                if (this.AccountSelector.NationalAccount == null)
                {
                    errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidIncomeAccount"));
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Writes the controls into the summary. Unit, secondary unit and rental scale keep their
        /// old values when nothing is selected, while tax, cost centers and income accounts become
        /// null. The summary's bulk price list is rebuilt from the working list, and RebuildPrices
        /// runs last, after every field has been set.
        /// </summary>
        public void Save(ArticleSummary summary)
        {
            if (this.ComboBoxUnit.SelectedItem != null)
            {
                summary.Unit = (Unit)this.ComboBoxUnit.SelectedItem;
            }
            if (this.ComboBoxSecondaryUnit.SelectedItem != null)
            {
                summary.SecondaryUnit = (Unit)this.ComboBoxSecondaryUnit.SelectedItem;
            }
            // The exchange factor and the other text values are converted with the ToDecimal
            // extension; the maximum discount and cashback follow the same path.
            summary.SecondaryUnitExchangeFactor = this.TextBoxSecondaryUnitExchangeFactor.Text.ToDecimal();
            if (this.ComboBoxRentalScale.SelectedItem != null)
            {
                summary.RentalScale = (RentalScale)this.ComboBoxRentalScale.SelectedItem;
            }

            summary.MinimumQuantity = this.NumericUpDownMinimum.Value;

            summary.DefaultDaily = this.CheckBoxDefaultCalculationIsDaily.IsChecked.Value;
            summary.IsNotReturnable = this.CheckBoxIsNotReturnable.IsChecked.Value;
            summary.EnforceIntegerAmounts = this.CheckBoxEnforceIntegerAmounts.IsChecked.Value;
            summary.EnforcePositiveAmounts = this.CheckBoxEnforcePositiveAmounts.IsChecked.Value;
            summary.UseCentralizedOrderPosition = this.CheckBoxUseCentralizedOrderPosition.IsChecked.Value;
            summary.EndOfLife = this.DatePickerEndOfLifeDate.SelectedDate;
            summary.LastTimeBuy = this.DatePickerLastTimeBuyDate.SelectedDate;
            summary.Taric = this.TextBoxTaric.Text;
            // A direct cast, so an empty country selection is stored as null.
            summary.CountryOfOrigin = (Country)this.ComboBoxCountryOfOrigin.SelectedItem;
            summary.MaximumDiscount = this.TextBoxMaximumDiscount.Text.ToDecimal();
            summary.AffectsExistingProjectCalculationsStartingAtValue = this.NumericUpDownAffectsExistingProjectCalculationsStartingAtValue.Value;
            summary.CashbackValue = this.TextBoxCashbackValue.Text.ToDecimal();
            summary.DynamicUnit = this.ComboBoxDynamicUnit.SelectedItem as Unit;

            // When the working list's standard entry is a different object from
            // summary.StandardBulkPrice, it is taken out of the list and Clone is called on it
            // with the summary's standard entry. The summary's own object is then the one added
            // below.
            BulkPrice oldStandardBulkPrice = _bulkPrices.FirstOrDefault(bp => bp.IsArticleStandard);
            if(oldStandardBulkPrice != summary.StandardBulkPrice)
            {
                _bulkPrices.Remove(oldStandardBulkPrice);
                oldStandardBulkPrice.Clone(summary.StandardBulkPrice);
            }

            // Refills the summary's list from the working list, then adds the summary's standard
            // entry. AddUnique keeps it from being added twice when the working list already
            // contains it.
            summary.BulkPrices.Clear();
            summary.BulkPrices.AddUniqueRange(this._bulkPrices);
            summary.BulkPrices.AddUnique(summary.StandardBulkPrice);

            // Hands over the list object itself, so later deletions in this control also show up
            // in the summary.
            summary.RemovedBulkPrices = this._removedBulkPrices;

            // Index 1 of the view combo means gross.
            summary.IsGrossPrice = this.ComboBoxViewNetGross.SelectedIndex == 1;
            summary.UseTransportInsurance = this.CheckBoxUseTransportInsurance.IsChecked.Value;
            // decimal.Parse throws a FormatException for text it cannot read. Save has no catch,
            // so that exception reaches the caller after the earlier fields have already been
            // written.
            summary.MinimumMargin = decimal.Parse(this.TextBoxMinimumMargin.Text);

            summary.CostCenter = this.ComboBoxCostCenter.SelectedItem as CostCenter;
            summary.CounterCostCenter = this.ComboBoxCounterCostCenter.SelectedItem as CostCenter;

            // With accounts turned off, all four income accounts are cleared, not just the
            // national one.
            if (this.AccountSelector.UseAccounts)
            {
                Account nationalAccount = AccountSelector.NationalAccount;
                summary.NationalIncomeAccount = nationalAccount;
                Account internationalAccount = AccountSelector.InternationalAccount;
                summary.InternationalIncomeAccount = internationalAccount;
                Account euAccount = AccountSelector.EconomicUnionAccount;
                summary.EconomicUnionIncomeAccount = euAccount;
                Account fiscalUnityAccount = AccountSelector.FiscalUnityAccount;
                summary.FiscalUnityIncomeAccount = fiscalUnityAccount;
            }
            else
            {
                summary.NationalIncomeAccount = null;
                summary.InternationalIncomeAccount = null;
                summary.EconomicUnionIncomeAccount = null;
                summary.FiscalUnityIncomeAccount = null;
            }

            if (this.ComboBoxTax.SelectedItem != null)
            {
                summary.Tax = (Tax)this.ComboBoxTax.SelectedItem;
            }
            else
            {
                summary.Tax = null;
            }

            summary.IsGeneralKickbackable = this.CheckBoxIsKickbackable.IsChecked.Value;

            summary.RebuildPrices();
        }

        /// <summary>
        /// Double-clicking a row runs the edit command with null arguments, bypassing
        /// CanEditBulkPrice. The handler itself returns when nothing is selected.
        /// </summary>
        private void DataGridPrices_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.CommandEditBulkPrice_Executed(null, null);
        }

        /// <summary>
        /// Creates a supplier through the person dialog and stores the saved person as the selected
        /// supplier.
        /// </summary>
        private void ImageNewSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonHandler personHandler = new PersonHandler(this._dataCollection, PersonType.Supplier);
                personHandler.Owner = _owner;
                personHandler.ShowDialog();

                if (personHandler.Saved)
                {
                    this.SelectedSupplier = (Supplier)personHandler.CurrentPerson;

                    AugmentSupplierForm(this.SelectedSupplier);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Lets the user pick an existing supplier; the chosen person is cast to Supplier and
        /// stored.
        /// </summary>
        private void ImageChooseSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonChooseHandler handler = new PersonChooseHandler(this._dataCollection, PersonType.Supplier);
                handler.Owner = this._owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    this.SelectedSupplier = (Supplier)handler.CurrentPerson;
                    AugmentSupplierForm(this.SelectedSupplier);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Fetches the stored person by hashcode from the data collection and opens the person
        /// dialog with that person's own type, then stores the saved result as the selected
        /// supplier. Nothing happens while no supplier is selected.
        /// </summary>
        private void ImageEditSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.SelectedSupplier != null)
                {
                    Person p = this._dataCollection.GetPerson(this.SelectedSupplier.Hashcode, true);

                    PersonHandler personHandler = new PersonHandler(this._dataCollection, p.PersonType, p, false);
                    personHandler.Owner = _owner;
                    personHandler.ShowDialog();

                    if (personHandler.Saved)
                    {
                        this.SelectedSupplier = (Supplier)personHandler.CurrentPerson;

                        AugmentSupplierForm(this.SelectedSupplier);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void AccountSelector_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
