/*
 * Dialog window for one article position of a process, built either for a new position or for an
 * existing one. The first constructor sets up a new Position with defaults: an amount of 1, the
 * "GENERAL" calculation base, and the sub-group's billing type and flat-rate discount where they
 * are set. The second constructor takes its settings from an existing Position and turns the form
 * read-only when that position is already invoiced. Both constructors store their context in
 * fields, call Initialize, run the price visibility and accessibility helpers, and set
 * _isInitialized near the end. Callers read Saved and InfoMessage once the window is finished.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using CyraRex.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;


namespace CyraRex.Handler
{
    public partial class ProcessArticlePositionHandler : Window, INotificationWindow, IResizableWindow
    {
        /// <summary>
        /// Wraps _saved, which starts false, so callers can tell whether the position was stored.
        /// </summary>
        public bool Saved
        {
            get { return this._saved; }
            set { this._saved = value; }
        }


        public string InfoMessage { get; set; }

        /// <summary>
        /// Supplies configuration, translations and settings to both constructors.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Stays false until the end of each constructor, so it is true only once the form is fully
        /// set up.
        /// </summary>
        bool _isInitialized = false;
        private bool _saved = false;
        private bool _isCharged = true;
        /// <summary>
        /// Computed from _isCharged and never stored, so the two flags cannot disagree; the same
        /// pattern is used for prices and packlist visibility below.
        /// </summary>
        private bool _isHidden { get { return !_isCharged; } }
        private bool _showPrices = true;
        private bool _hidePrices { get { return !_showPrices; } }
        private bool _showOnPacklist = true;
        private bool _hideOnPacklist { get { return !_showOnPacklist; } }
        private bool _dayFactorArticleVisibility = true;
        private DateTime? _date;
        private Person _customer;
        private ProcessType _processType;
        private ProcessVariation _processVariation;
        private List<CalculationBase> _bases;
        private List<ArticleType> _types;
        private Position _position;
        private Currency _currency;
        private Dictionary<ArticleType, decimal> _discounts;
        private decimal _currencyExchangefactor;
        private List<ArticleInstance> _disposedArticles;
        private List<WorkingDay> _workingDays;
        private PositionSubGroup _positionSubGroup;
        private decimal? _defaultDiscountForFlatRates;
        private bool _addPriceToBasePosition;
        private bool _multiplyPriceByBasePositionAmount;
        private bool _isOptionalPosition;
        private bool _isAccountFromArticle;
        private decimal _chargedAmount;
        private decimal _amountMissing;
        private RentalScale _rentalScale;
        private decimal _dayFactor;
        private PositionDayFactorType _dayFactorType;
        private decimal _dayFactorOverrideValue;
        private decimal _dynamicAmount;
        private Unit _dynamicUnit;
        private bool _refreshingComboBoxCalculationBase;
        private decimal _singlePrice;
        private decimal _exchangePrice;
        private BillingType _billingType;
        private decimal _dailyFlatRate;
        private decimal _exchangeDailyFlatRate;
        private decimal _subtotal;
        private decimal _discount;
        private decimal _subtotalDiscounted;
        private decimal _taxValue;
        private Tax _defaultTax;
        private CostCenter _defaultCostCenter;
        private CostCenter _defaultCounterCostCenter;
        private Warehouse _defaultSourceWarehouse;
        private bool _isDisposed;
        private string _anonymousSummaryHashcode;
        private ArticleSummary _anonymousSummaryArticle;
        private bool _useTargetMargin;
        private Process _process;

        /// <summary>
        /// Null is the starting state and differs from an explicit false.
        /// </summary>
        private bool? _exchangePriceChanged = null;
        private bool? _exchangeDailyFlatRateChanged = null;

        /// <summary>
        /// Null until a tab selection time is recorded.
        /// </summary>
        private DateTime? _lastSelectionChanged = null;
        private const int TAB_CONTROL_SELECTION_CHANGED_TIMEOUT = 2;

        /// <summary>
        /// Each window instance creates its own command objects.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandAddSerial = new RoutedCommand();
        public RoutedCommand CommandRemoveSerial = new RoutedCommand();
        public RoutedCommand CommandSellingOrder = new RoutedCommand();
        public RoutedCommand CommandSelectWorkingDays = new RoutedCommand();
        public RoutedCommand CommandEditInstanceArticle = new RoutedCommand();
        public RoutedCommand CommandProcessOverview = new RoutedCommand();
        public RoutedCommand CommandNewAccount = new RoutedCommand();
        public RoutedCommand CommandNewCostCenter = new RoutedCommand();
        public RoutedCommand CommandNewCounterCostCenter = new RoutedCommand();
        public RoutedCommand CommandSelectConnectedPosition = new RoutedCommand();
        public RoutedCommand CommandEditArticle = new RoutedCommand();
        public RoutedCommand CommandReplaceDisposedArticle = new RoutedCommand();

        /// <summary>
        /// Availability totals and the article summary for the current article.
        /// </summary>
        decimal _amountAvailableTotal;
        decimal _amountBookedTotal;
        ArticleSummary _articleSummary;


        /// <summary>
        /// Constructor for a new position. The optional processRentalScale is passed straight to
        /// Initialize.
        /// </summary>
        public ProcessArticlePositionHandler(DataCollection dataCollection, ProcessType type, ProcessVariation variation,
            List<ArticleType> types, PositionSubGroup positionSubGroup, List<WorkingDay> workingDays,
            DateTime? date, Person customer, BillingType billingType, PriceGroup priceGroup,
            PricePresentation pricePresentation, Tax defaultTax, Currency currency, Dictionary<ArticleType,
            decimal> discounts, decimal? defaultDiscountForFlatRates, decimal currencyExchangefactor,
            DateTime? plannedInstallationDate, CostCenter costCenter,
            CostCenter counterCostCenter, Warehouse sourceWarehouse, RentalScale processRentalScale = null)
        {
            this.InitializeComponent();

            _dataCollection = dataCollection;
            _processType = type;
            _processVariation = variation;
            _types = types;
            _date = date;
            _customer = customer;
            _positionSubGroup = positionSubGroup;
            // The sub-group's billing type wins only when the sub-group and its BillingType are
            // both non-null. With no sub-group, the billingType argument is kept unchanged.
            billingType = _positionSubGroup != null && _positionSubGroup.BillingType != null ? _positionSubGroup.BillingType : billingType;
            // The same precedence applies here. A sub-group DefaultDiscountForFlatRates of 5 beats
            // an argument of 10, while a null sub-group value falls back to the 10.
            _defaultDiscountForFlatRates = _positionSubGroup != null && _positionSubGroup.DefaultDiscountForFlatRates != null ? _positionSubGroup.DefaultDiscountForFlatRates : defaultDiscountForFlatRates;

            // Sub-group working days are used only when the list exists and has at least one
            // entry; otherwise the caller's workingDays are used.
            if(positionSubGroup != null && positionSubGroup.WorkingDays != null && positionSubGroup.WorkingDays.Count > 0)
            {
                this._workingDays = WorkingDayController.CloneWorkingDays(positionSubGroup.WorkingDays);
            }
            else
            {
                this._workingDays = WorkingDayController.CloneWorkingDays(workingDays);
            }

            // New positions always start on the configuration's "GENERAL" calculation base.
            CalculationBase calculationBase = CalculationBase.GetCalculationBase(this._dataCollection.Configuration, "GENERAL");
            
            // A new position has no account yet and does not use the target margin, so null and
            // false are passed here. _position is still null while Initialize runs on this path.
            this.Initialize(type, billingType, priceGroup, pricePresentation, calculationBase, defaultTax, currency, discounts, currencyExchangefactor, true, null, false, costCenter, counterCostCenter, sourceWarehouse, processRentalScale);
            
            // The charged amount starts at 1, and the purchasing amount field mirrors it as a
            // float.
            this._chargedAmount = 1;
            this.NumericUpDownAmount.FloatValue = 1;

            this.NumericUpDownPurchasingAmount.FloatValue = (float) _chargedAmount;
            
            // The position is created only after Initialize and is marked as a loaded article
            // position.
            this._disposedArticles = new List<ArticleInstance>();
            this._position = new Position();
            this._position.PositionType = PositionType.Article;
            this._position.IsLoaded = true;

            HandlePricesVisibility();
            HandleSinglePriceAccessibility();
            HandlePriceGroupAccessibility();

            // Null is passed because no article has been chosen yet.
            ShowArticlePrice(null);

            this.DatePickerPlannedInstallationDate.SelectedDate = plannedInstallationDate;

            // Apply stays disabled until something enables it later.
            this.ApplyButton.IsEnabled = false;

            this._isInitialized = true;
        }        


        /// <summary>
        /// Constructor for editing an existing position. The position itself is the source for the
        /// sub-group, working days, discount, billing, pricing and accounting settings.
        /// </summary>
        public ProcessArticlePositionHandler(DataCollection dataCollection, ProcessType type, ProcessVariation variation,
            List<ArticleType> types, DateTime? date, Person customer, Tax defaultTax, Currency currency, Dictionary<ArticleType,
            decimal> discounts, decimal currencyExchangefactor, Position position, Process process, Warehouse sourceWarehouse)
        {
            this.InitializeComponent();

            _dataCollection = dataCollection;
            _processType = type;
            _processVariation = variation;
            _types = types;
            _date = date;
            _customer = customer;
            _positionSubGroup = position.PositionSubGroup;
            _workingDays = position.WorkingDays;
            // The position's own Discount becomes the default discount for flat rates.
            _defaultDiscountForFlatRates = position.Discount;

            _process = process;

            _position = position;
           
            // No rental scale is passed here, so Initialize gets its default.
            this.Initialize(type, position.BillingType, position.PriceGroup, position.PricePresentation, position.CalculationBase, defaultTax, currency, discounts, currencyExchangefactor, false, position.Account, position.UseTargetMargin, position.CostCenter, position.CounterCostCenter, sourceWarehouse);
            
            // Fills the form from the stored position after Initialize has set up the controls.
            AugmentDefinitionForm(this._position);            

            HandlePricesVisibility();
            HandleSinglePriceAccessibility();
            HandlePriceGroupAccessibility();

            // The invoiced check is keyed by the process and the position's Hashcode. An invoiced
            // position is shown read-only, with a translated notice.
            if(ArticleDeliveryController.PositionIsInvoiced(_dataCollection, _process, _position.Hashcode))
            {
                this.GridInfoNotice.Visibility = Visibility.Visible;
                EnableReadOnlyForm(true, _dataCollection.GetTranslation("InfoMessagePositionAlreadyInvoiced"));

                // With partial runtime invoices enabled, working days can still be chosen on an
                // invoiced position.
                if(dataCollection.IxriNoSettings.PartialRuntimeInvoices)
                {
                    this.ButtonChooseWorkingDays.IsEnabled = true;
                }
            }

            // Set before CalculatePrice on this path. The new-position constructor never calls
            // CalculatePrice.
            _isInitialized = true;

            CalculatePrice();

            // The Unloaded handler is attached only when editing an existing position.
            this.Unloaded += ProcessArticlePositionHandler_Unloaded;
        }

        /// <summary>
        /// Starts false, so the connected orders tab counts as not yet viewed.
        /// </summary>
        private bool _connectedOrdersTabUserControlSeen = false;

        private SynchronizingLogDataAccessObject _syncLogDao;

        /// <summary>
        /// Starts false, so no lock is recorded as held by this window.
        /// </summary>
        private bool _lockedByMe = false;

        /// <summary>
        /// Starts false, so the stock movement tab counts as not yet viewed.
        /// </summary>
        private bool _stockMovementTabUserControlSeen = false;
    }
}
