/*
 * Prepares the article position window from values passed in by the caller. Initialize stores the
 * caller's defaults in fields, fills the selection lists and numeric inputs, and builds the data
 * grid columns from the configuration. It then enables, disables or hides controls depending on
 * the target-margin flag, a user right and the currency. The text-change handlers for the two
 * amount inputs are attached in Initialize and detached again in the Unloaded handler, so the two
 * methods act as a pair. InitializeDefaultDecimalsForNumericTextBoxes gives the price and factor
 * inputs the configured precision before translation, command bindings and type-specific rendering
 * run.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using CyraRex.Models;
using CyraRex.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using TextBox = System.Windows.Controls.TextBox;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ProcessArticlePositionHandler.xaml
    /// </summary>
    public partial class ProcessArticlePositionHandler : Window, INotificationWindow, IResizableWindow
    {
        /// <summary>
        /// Removes the two TextChanged subscriptions that Initialize adds to the inner text boxes,
        /// keeping each += balanced by a -= so a handler is not left attached to, or invoked twice
        /// on, the same text box.
        /// </summary>
        void ProcessArticlePositionHandler_Unloaded(object sender, RoutedEventArgs e)
        {
            NumericUpDownAmount.TextBoxValue.TextChanged -= Amount_TextChanged;
            NumericUpDownDynamicAmount.TextBoxValue.TextChanged -= DynamicAmount_TextChanged;
        }

        private void Initialize(ProcessType type, BillingType billingType,
            PriceGroup priceGroup, PricePresentation pricePresentation, CalculationBase calculationBase,
            Tax defaultTax, Currency currency, Dictionary<ArticleType, decimal> discounts,
            decimal currencyExchangefactor, bool isNew, Account account, bool useTargetMargin, CostCenter costCenter,
            CostCenter counterCostCenter, Warehouse sourceWarehouse, RentalScale processRentalScale = null)
        {
            // Uses _dataCollection, so that field must already be assigned before Initialize is
            // called; it is also used throughout the rest of this method.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            // The caller's defaults are kept in fields as well as applied to controls; _currency,
            // for example, is compared further down to decide whether the exchange price grids are
            // shown.
            _defaultTax = defaultTax;
            _currency = currency;
            _discounts = discounts;
            _currencyExchangefactor = currencyExchangefactor;
            _defaultCostCenter = costCenter;
            _defaultCounterCostCenter = counterCostCenter;
            _defaultSourceWarehouse = sourceWarehouse;

            NumericUpDownAmount.TextBoxValue.TextChanged += Amount_TextChanged;
            ComboBoxUnit.ItemsSource = Unit.GetUnits();
            ComboBoxSecondaryUnit.SetItems(Unit.GetUnits(), true);
            ComboBoxNetGross.ItemsSource = null;
            ComboBoxNetGross.ItemsSource = PricePresentation.GetPricePresentations(_dataCollection.Configuration);
            ComboBoxNetGross.SelectedItem = pricePresentation;
            ComboBoxRentalScale.ItemsSource = _dataCollection.RentalScales.OrderBy(r => r.Name);
            // processRentalScale defaults to null, which leaves the rental scale list with no
            // selection.
            ComboBoxRentalScale.SelectedItem = processRentalScale;

            ComboBoxDayFactorType.ItemsSource = PositionDayFactorType.GetTypes();
            ComboBoxDayFactorType.SelectedItem = PositionDayFactorType.Default;

            ComboBoxCountryOfOrigin.ItemsSource = Country.GetCountries();

            ComboBoxCalculationBase.ItemsSource = null;
            // The calculation bases are kept in _bases and bound only after the billing type list
            // is filled and selected.
            _bases = CalculationBase.GetCalculationBases(_dataCollection.Configuration);
            ComboBoxBillingType.ItemsSource = StaticTranslatableEnumCollection<BillingType>.GetObjects();
            // A null billingType shows as Normal here, but the flat-rate check below still tests
            // the raw parameter, so null never triggers the flat-rate discount.
            ComboBoxBillingType.SelectedItem = billingType ?? BillingType.Normal;
            ComboBoxCalculationBase.ItemsSource = _bases;
            ComboBoxCalculationBase.SelectedItem = calculationBase;

            NumericUpDownDynamicAmount.EnableFloat = true;
            NumericUpDownDynamicAmount.FloatValue = 1.0F;
            NumericUpDownDynamicAmount.TextBoxValue.TextChanged += DynamicAmount_TextChanged;
            NumericUpDownMarkedForInvoiceAmount.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
            NumericUpDownMarkedForInvoiceAmount.Value = decimal.Zero;

            // The flat-rate default discount is nullable and is applied only when it has a value
            // and the billing type is exactly FlatRate; otherwise TextBoxDiscount keeps its
            // current value.
            if (billingType == BillingType.FlatRate && _defaultDiscountForFlatRates != null)
                TextBoxDiscount.Value = (decimal)_defaultDiscountForFlatRates;

            ComboBoxPriceGroup.ItemsSource = null;
            ComboBoxPriceGroup.ItemsSource = PriceGroup.GetGroups();
            // The passed price group is selected only when it is one of the groups returned by
            // GetGroups; if it is not, the list stays without a selection.
            if (ComboBoxPriceGroup.Items.Contains(priceGroup))
                ComboBoxPriceGroup.SelectedItem = priceGroup;

            _useTargetMargin = useTargetMargin;
            // Only one pricing input mode is editable: with a target margin the four price and
            // daily flat rate inputs are disabled, and without one only the target margin input is
            // disabled.
            if (useTargetMargin)
            {
                TextBoxSinglePrice.IsEnabled = false;
                TextBoxExchangePrice.IsEnabled = false;
                TextBoxDailyFlatRate.IsEnabled = false;
                TextBoxExchangeDailyFlatRate.IsEnabled = false;
            }
            else
            {
                TextBoxTargetMargin.IsEnabled = false;
            }

            // The cost center and counter cost center lists are each built from their own copy of
            // all cost centers, ordered by number, and then preselected with the passed defaults.
            AddItemsForComboBox(ComboBoxCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
            ComboBoxCostCenter.SelectedItem = costCenter;
            AddItemsForComboBox(ComboBoxCounterCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
            ComboBoxCounterCostCenter.SelectedItem = counterCostCenter;
            
            // Only accounts that carry a tax are offered, ordered by number and then by display
            // text; the account parameter is not used to make a selection here.
            AddItemsForComboBox(ComboBoxAccount, _dataCollection.Accounts.Where(a => a.Tax != null).OrderBy(a => a.Number).ThenBy(a => a.ToString()).ToList(), true);

            AddItemsForComboBox(ComboBoxTax, _dataCollection.TaxCollection.OrderBy(a => a.ToString()).ToList(), false);
            // Adds the default tax to the list when the tax collection does not contain it, so it
            // can still be selected; the selection itself is set only for a non-null default.
            if (!ComboBoxTax.Items.Contains(_defaultTax))
                ComboBoxTax.Items.Add(_defaultTax);
            if (_defaultTax != null)
                ComboBoxTax.SelectedItem = _defaultTax;

            // The working-day grid gets its columns and is then filled, while the next three grids
            // have their existing columns cleared before configured columns are rendered, so only
            // the configured set remains.
            DataGridControls.RenderDataGridColumns(DataGridWorkingDays, _dataCollection.Configuration.WorkingDayColumns, true);
            RefreshDataGridWorkingDays();

            DataGridDisposal.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridDisposal, _dataCollection.Configuration.ValidationColumns, true);

            DataGridSelectedArticles.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridSelectedArticles, _dataCollection.Configuration.PositionDisposalArticleColumns, true);
            DataGridSerials.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridSerials, _dataCollection.Configuration.SerialColumns, true);

            InitializeTabDirectoryDocuments();

            // The IGNORE_DISPO process right controls both the ignore-for-dispo and
            // optional-position check boxes together.
            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, 
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, 
                "IGNORE_DISPO"))
            {
                CheckBoxIgnoreForDispo.IsEnabled = true;
                CheckBoxOptionalPosition.IsEnabled = true;
            }
            else
            {
                CheckBoxIgnoreForDispo.IsEnabled = false;
                CheckBoxOptionalPosition.IsEnabled = false;
            } 
            // Decimal places are set before the controls are translated, the command bindings are
            // set up and the GUI is rendered for the process type.
            InitializeDefaultDecimalsForNumericTextBoxes();
            TranslateControls();
            HandleCommandBindings();
            RenderGuiForType(type);

            // When the position uses the default currency, the exchange price and exchange daily
            // flat rate grids are collapsed and only the regular price inputs remain visible.
            if (_currency == _dataCollection.IxriNoSettings.DefaultCurrency)
            {
                GridExchangePrice.Visibility = Visibility.Collapsed;
                GridExchangeDailyFlatRate.Visibility = Visibility.Collapsed;
            }

            StockMovementUserControl.Initialize(_dataCollection, this, TabManager.GetInstantiatedTabManager());

            ImagePicker.Initialize(this, _dataCollection, OwnerType.Position);
            ImagesUserControl.Initialize(_dataCollection, this, OwnerType.Position);
            // Images are shown in read-only form in this window, while ImagePicker is initialized
            // separately for the same position owner type.
            ImagesUserControl.EnableReadOnlyForm(true, null);

            NameTextBox.Multiline = false;
            NameTextBox.Initialize(_dataCollection, false);
            TextBoxInfo.Initialize(_dataCollection, false);
            TextBoxInfo2.Initialize(_dataCollection, false);
            TextBoxInfo3.Initialize(_dataCollection, false);
            SetDateLabelStatus();
            NameTextBox.Focus();
            InitializeExpanderExpandedCollapsed();
            ConnectedOrdersTabUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue);
            ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);
            EnableRestrictionChecks();
            LoadWindowSize();
        }

        /// <summary>
        /// Applies the configured default decimal count to eleven numeric inputs; the
        /// marked-for-invoice amount gets the same value separately in Initialize.
        /// </summary>
        private void InitializeDefaultDecimalsForNumericTextBoxes()
        {
            NumericTextBoxSecondaryUnitExchangeFactor.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
            TextBoxPacklistNetValue.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
            TextBoxPurchasingPriceNormalized.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
            TextBoxPurchasingPriceDayFactor.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
            TextBoxTargetMargin.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
            TextBoxSinglePrice.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
            TextBoxExchangePrice.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
            TextBoxDailyFlatRate.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
            TextBoxExchangeDailyFlatRate.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
            TextBoxDiscount.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
            TextBoxFactor.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;
        }
    }
}
