/*
 * Lets the user pick articles in bulk for a process and turns the picks into positions. Every
 * filter control leads to Filter, which calls FilterArticleSummary to narrow the cached _summaries
 * list and fill DataGridArticleSummary. Selecting a row runs ArticleSummaryRefresh, which fills
 * the instance grid and the details tabs. Checkboxes, the amount column and barcode input write
 * ChargedAmount and ArticlesSelected onto the shared ArticleSummary objects and mirror them in
 * _selectedSummaries. Saving passes _selectedSummaries to ProcessController.CreatePositions and
 * exposes the result as Positions. Window_Closing then clears the selections from every summary in
 * the data collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.Visuals.Models;
using System.Runtime.CompilerServices;
using IxriNo.Visuals.ContextMenu;
using CyraRex.Models;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using CyraRex.Controller;
using IxriNo.Visuals.Handler;

namespace CyraRex.Handler
{
    using ContextMenu = System.Windows.Controls.ContextMenu;
    /// <summary>
    /// Auswahlfenster für Artikel
    /// </summary>
    public partial class ProcessArticleMassDisposalHandler : Window, IMassDisposalWindow, INotifyPropertyChanged
    {
        #region Properties and fields

        #region Public properties

        /// <summary>
        /// Raised only by the EnableAutoDispo setter, so bindings to that property update when it
        /// is set.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads and writes the setting directly on the shared configuration, so a change here is
        /// seen by every other reader of that configuration, not only by this window.
        /// </summary>
        public bool EnableAutoDispo
        {
            get
            {
                return _dataCollection.Configuration.EnableAutoDispo;
            }
            set
            {
                _dataCollection.Configuration.EnableAutoDispo = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("EnableAutoDispo"));
                }
            }
        }

        /// <summary>
        /// Becomes true only when positions were built: in SaveButton_Click, on the Yes path of
        /// Window_Closing, or after converting used rental articles. Callers should read Positions
        /// only when this is true.
        /// </summary>
        public bool Saved
        {
            get
            {
                return _saved;
            }
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Stays false until near the end of Initialize. While it is false, Filter,
        /// ArticleSummaryRefresh, DataGridArticleChildren_SelectionChanged and the
        /// temporary-warehouse checkbox handler skip their work, so control events raised during
        /// setup do not start filtering.
        /// </summary>
        private bool _isInitialized;
        private bool _saved;
        /// <summary>
        /// This is the caller's own list, and Initialize inserts ArticleType.Undefined at index 0.
        /// Code that counts the real types therefore leaves Undefined out.
        /// </summary>
        private List<ArticleType> _types;

        /// <summary>
        /// The summary last loaded into the employment overview, kept so that the same selection is
        /// not loaded twice.
        /// </summary>
        private object _latestRenderedDetailsSummary;

        private ProcessType _processType;
        private ProcessVariation _processVariation;

        private DataCollection _dataCollection;

        /// <summary>
        /// While this is true, FilterArticleSummary returns at once. It is set around bulk control
        /// changes and around reselecting a row, because the selection handlers of those controls
        /// would otherwise start nested filter passes.
        /// </summary>
        private bool _lockFilter;

        private ArticleSummaryFilter _articleSummaryFilter;

        private List<WorkingDay> _workingDays;
        private PositionDayFactorType _dayFactorType;
        private decimal _overwrittenDayFactor;
        private Process _process;
        private DateTime? _date;
        private Person _person;
        private PriceGroup _priceGroup;
        private PricePresentation _pricePresentation;
        private Currency _currency;
        private decimal _currencyExchangefactor;
        private Dictionary<ArticleType, decimal> _discounts;
        private Tax _tax;
        private CostCenter _costCenter;
        private CostCenter _counterCostCenter;
        private Warehouse _sourceWarehouse;
        private PositionSubGroup _positionSubGroup;
        private decimal? _defaultDiscountForFlatRates;
        private BillingType _billingType;
        /// <summary>
        /// Cache of the non-archived summaries of the passed types. FilterArticleSummary builds it
        /// on first use, and ResetSummaryCache rebuilds it after an article is created.
        /// </summary>
        private List<ArticleSummary> _summaries;
        /// <summary>
        /// Summaries with a nonzero charged amount. They are the source for positions on save and
        /// the items of the history grid. Entries are matched by Hashcode, and an entry whose
        /// amount drops to 0 is removed.
        /// </summary>
        private List<ArticleSummary> _selectedSummaries;
        /// <summary>
        /// Instances removed from every availability result of GetAvailableArticles. May be null.
        /// </summary>
        private List<ArticleInstance> _articlesToHide;
        /// <summary>
        /// When this is true and no specific type is chosen, filtering is limited to the passed
        /// types instead of the default types for the process type.
        /// </summary>
        private bool _allowOnlyPassedTypes;
        /// <summary>
        /// Receives the last availability result through the ref parameter of the static
        /// GetAvailableArticles.
        /// </summary>
        private List<ArticleInstance> _availableArticles;
        private DateTime? _plannedInstallationDate;
        /// <summary>
        /// Makes the two detail user controls initialize only once, however often
        /// UpdateDetailsTabVisibility runs.
        /// </summary>
        private bool _isDetailsTabInitialized;

        #endregion

        #region Properties

        /// <summary>
        /// The positions created on save. Stays null when the window closes without saving.
        /// </summary>
        public List<Position> Positions { get; private set; }
        /// <summary>
        /// Summaries listed here are flagged for highlighting and sorted ahead of all others in
        /// FilterArticleSummary. Null or empty means plain sorting.
        /// </summary>
        public List<ArticleSummary> ArticlesToOrderBy;

        #region Commands

        /// <summary>
        /// Enthält eine Liste mit allen benötigten Commands
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        /// <summary>
        /// Erstellen eines neuen Mietartikels
        /// </summary>
        public RoutedCommand CommandNewRentalArticle = new RoutedCommand();

        /// <summary>
        /// Erstellen eines neuer Verkaufartikels
        /// </summary>
        public RoutedCommand CommandNewSellingArticle = new RoutedCommand();

        /// <summary>
        /// Erstellen eines neuen Personalsummierungsartikels
        /// </summary>
        public RoutedCommand CommandNewCrewArticle = new RoutedCommand();

        /// <summary>
        /// Erstellen eines neuen Transportsummierungsartikels
        /// </summary>
        public RoutedCommand CommandNewTransportArticle = new RoutedCommand();

        /// <summary>
        /// Erstellen eines neuen Verbrauchsmaterialartikels
        /// </summary>
        public RoutedCommand CommandNewConsumableArticle = new RoutedCommand();

        /// <summary>
        /// Erstellen eines neuen Stücklistenartikels
        /// </summary>
        public RoutedCommand CommandNewStocklessArticle = new RoutedCommand();

        /// <summary>
        /// Erstellen eines neuen Dienstleistungsartikels
        /// </summary>
        public RoutedCommand CommandNewServiceArticle = new RoutedCommand();

        /// <summary>
        /// Erstellen eines kurzgefassten neuen Artikels
        /// </summary>
        public RoutedCommand CommandNewShortArticle = new RoutedCommand();

        /// <summary>
        /// Schließen des Fensters
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Bearbeiten des Artikels
        /// </summary>
        public RoutedCommand CommandEdit = new RoutedCommand();

        /// <summary>
        /// Zuordnen des Artikels
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// Suche auslösen
        /// </summary>
        public RoutedCommand CommandSearch = new RoutedCommand();

        /// <summary>
        /// Enter Taste Kommand (in der Suche als Auslöser für Suche)
        /// </summary>
        public RoutedCommand CommandEnter = new RoutedCommand();

        /// <summary>
        /// Open editor for the selected overlapping process.
        /// </summary>
        public RoutedCommand CommandEditOverlappingProcess = new RoutedCommand();

        /// <summary>
        /// Opens a nested selling window limited to rental articles, so that used rental articles
        /// can be converted and sold. See CommandSellUsedRentalArticles_Executed.
        /// </summary>
        public RoutedCommand CommandSellUsedRentalArticles = new RoutedCommand();

        /// <summary>
        /// These two commands only sort the article-group tree and store the chosen order in the
        /// configuration.
        /// </summary>
        public RoutedCommand CommandSortArticleGroupsNumeric = new RoutedCommand();
        public RoutedCommand CommandSortArticleGroupsAlphabetical = new RoutedCommand();
        #endregion

        #region Menu

        /// <summary>
        /// The context menus created for this window. CleanUpGarbage clears their item commands
        /// when the window closes.
        /// </summary>
        public List<ContextMenu> _contextMenus = new List<ContextMenu>();

        #endregion

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Auswahlfenster für Artikel
        /// </summary>
        public ProcessArticleMassDisposalHandler(DataCollection dataCollection, Process process, ProcessType type, ProcessVariation variation, List<ArticleType> types, DateTime? date, Person person,
            PriceGroup priceGroup, PricePresentation pricePresentation, Currency currency, decimal currencyExchangeFactor, Dictionary<ArticleType, decimal> discounts, Tax tax, List<WorkingDay> workingDays,
            PositionDayFactorType dayFactorType, decimal overwrittenDayFactor, DateTime? plannedInstallationDate, CostCenter costCenter, CostCenter counterCostCenter, Warehouse sourceWarehouse, PositionSubGroup positionSubGroup, decimal? defaultDiscountForFlatRates, BillingType billingType,
            List<ArticleInstance> articlesToHide = null, bool allowOnlyPassedTypes = false, ArticleSelectionGroup articleSelectionGroup = null)
        {
            // Assigned before Initialize, so any filter pass started while Initialize runs already
            // sees these options.
            _articlesToHide = articlesToHide;
            _allowOnlyPassedTypes = allowOnlyPassedTypes;

            this.Initialize(dataCollection, process, type, variation, types, date, person, priceGroup, pricePresentation, currency, currencyExchangeFactor, discounts, tax, workingDays,
             dayFactorType, overwrittenDayFactor, plannedInstallationDate, costCenter, counterCostCenter, sourceWarehouse, positionSubGroup, defaultDiscountForFlatRates, billingType, false, articleSelectionGroup);
            // Initialize has set _isInitialized by now, so this call fills the grid for the first
            // time instead of being skipped.
            Filter();
        }

        private void Initialize(DataCollection dataCollection, Process process, ProcessType type, ProcessVariation variation, List<ArticleType> types, DateTime? date, Person person,
            PriceGroup priceGroup, PricePresentation pricePresentation, Currency currency, decimal currencyExchangeFactor, Dictionary<ArticleType, decimal> discounts, Tax tax, List<WorkingDay> workingDays,
            PositionDayFactorType dayFactorType, decimal overwrittenDayFactor, DateTime? plannedInstallationDate, CostCenter costCenter, CostCenter counterCostCenter, Warehouse sourceWarehouse, PositionSubGroup positionSubGroup, decimal? defaultDiscountForFlatRates, BillingType billingType, bool onlyAvailablePieces = false, ArticleSelectionGroup articleSelectionGroup = null)
        {
            // Must run first, because every named control used below is created by
            // InitializeComponent.
            InitializeComponent();

            // Uses the parameter because _dataCollection is not yet assigned at this point.
            ResetWindowHeight(dataCollection);

            _dataCollection = dataCollection;
            _process = process;
            _types = types;
            _processType = type;
            _processVariation = variation;
            _date = date;
            _person = person;
            _priceGroup = priceGroup;
            _pricePresentation = pricePresentation;
            _currency = currency;
            _currencyExchangefactor = currencyExchangeFactor;
            _discounts = discounts;
            _tax = tax;
            _costCenter = costCenter;
            _counterCostCenter = counterCostCenter;
            _sourceWarehouse = sourceWarehouse;
            _workingDays = workingDays;
            _dayFactorType = dayFactorType;
            _overwrittenDayFactor = overwrittenDayFactor;

            // Inserts into the caller's list, so the caller sees the extra entry afterwards.
            // Undefined at index 0 is the "no type" choice: ResetFilterGuiLocked selects it by
            // index 0, and FilterArticleSummary treats it as no type filter.
            types.Insert(0, ArticleType.Undefined);

            // A single filter object is reused for every pass. FilterArticleSummary resets it with
            // the current cache before applying the criteria.
            _articleSummaryFilter = new ArticleSummaryFilter(_dataCollection);

            _selectedSummaries = new List<ArticleSummary>();

            _plannedInstallationDate = plannedInstallationDate;

            _positionSubGroup = positionSubGroup;

            _defaultDiscountForFlatRates = defaultDiscountForFlatRates;

            _billingType = billingType;

            // Left unset when there are no working days, as in the nested sell-used window, which
            // passes an empty list.
            if (workingDays != null && workingDays.Count > 0)
            {
                LabelTimespanValue.Text = WorkingDay.GetWorkingDaysTimeSpanString(workingDays);
            }

            if (_process != null && _process.SourceWarehouse != null)
            {
                LabelSourceWarehouseValue.Text = _process.SourceWarehouse.Name;
            }
            else
            {
                LabelSourceWarehouseValue.Text = string.Empty;
            }

            if (_process != null && _process.TargetWarehouse != null)
            {
                LabelTargetWarehouseValue.Text = _process.TargetWarehouse.Name;
            }
            else
            {
                LabelTargetWarehouseValue.Text = string.Empty;
            }

            // Both checkboxes start from the stored user settings. The main-article checkbox
            // writes its state back in its Checked handler.
            CheckBoxAllowDeselectArticle.IsChecked = _dataCollection.Configuration.AllowDeselectArticle;
            CheckBoxFilterShowMainArticleOnly.IsChecked = _dataCollection.Configuration.MainArticleOnly;

            ComboBoxFilterArticleType.ItemsSource = types;
            ComboBoxFilterArticleType.Items.Refresh();

            // Only persons whose variation is Company or Person are offered as filter values.
            ComboBoxFilterPerson.ItemsSource = _dataCollection.PersonCustomer.Where(p => p.PersonVariation == PersonVariation.Company || p.PersonVariation == PersonVariation.Person);

            // Only selection groups created by the current user are offered, ordered by Order and
            // then by Name.
            ComboBoxFilterArticleSelectionGroup.SetItems(_dataCollection.ArticleSelectionGroups
                                                                        .Where(asg => asg.CreatedByHashcode == _dataCollection.CurrentUser.Hashcode)
                                                                        .OrderBy(a => a.Order)
                                                                        .ThenBy(a => a.Name).ToList(), true);

            // The passed group is selected only if it is one of the offered items. A group created
            // by another user is ignored.
            if (articleSelectionGroup != null && ComboBoxFilterArticleSelectionGroup.Items.Contains(articleSelectionGroup))
            {
                ComboBoxFilterArticleSelectionGroup.SelectedItem = articleSelectionGroup;
            }

            CheckBoxFilterShowOnlyAvailablePieces.IsChecked = onlyAvailablePieces;

            // Scanned input arrives in HandleBarcodeInputPieces.
            BarcodeInputPieces.Initialize(_dataCollection);
            BarcodeInputPieces.EnterText += HandleBarcodeInputPieces;

            // Column setup reads _processType and the configuration, so it runs after the fields
            // above are set. The command bindings receive the types list that already contains
            // Undefined.
            InitializeDataGridColumns();
            InitializeHistoryDataGridColumns();
            HandleCommandBindings(types);

            // Runs after HandleCommandBindings, so the visibility it sets for the sell-used button
            // wins over the visibility set there.
            RenderGuiForType(type);

            EnableRestrictionChecks();

            if (_dataCollection != null && _dataCollection.Configuration != null)
            {
                if (_dataCollection.Configuration.DisposalHandlerArticleGroupSidebarIsExpanded)
                {
                    ExpanderButtonArticleGroups.IsActive = true;
                    ExpanderContentArticleGroups.Visibility = Visibility.Visible;
                }
            }

            // The control is reset to 0 first. A stored limit of 0 or less is then replaced by
            // 1000 and shown. FilterArticleSummary writes the control value back on every pass.
            NumericFilterLimit.Value = 0;

            if (_dataCollection.Configuration.ArticleFilterSQLLimit <= 0)
            {
                _dataCollection.Configuration.ArticleFilterSQLLimit = 1000;
            }

            NumericFilterLimit.Value = _dataCollection.Configuration.ArticleFilterSQLLimit;


            // Decides before the first filter pass whether the details expander is enabled and
            // which tab is selected.
            UpdateDetailsTabVisibility();

            // The checkbox is shown only when temporary warehouse availability calculation is
            // enabled. A null stored state becomes false and is written back, so the setting
            // always holds a value afterwards.
            CheckBoxCheckTemporaryWarehouseAvailabilities.Visibility = _dataCollection.IxriNoSettings.EnableTemporaryWarehouseAvailabilityCalculation ? Visibility.Visible : Visibility.Collapsed;
            CheckBoxCheckTemporaryWarehouseAvailabilities.IsChecked = _dataCollection.Configuration.MassDispoalCheckTemporaryWarehouseAvailabilitiesOnClick ?? false;
            _dataCollection.Configuration.MassDispoalCheckTemporaryWarehouseAvailabilitiesOnClick = CheckBoxCheckTemporaryWarehouseAvailabilities.IsChecked.Value;

            // The window opens with keyboard focus in the search box. Ctrl+F returns focus there
            // later.
            TextBoxFilterSearchMaterial.Focus();
            TranslateControls();
            // From here on the filter and refresh handlers run. Everything before this line is
            // setup only.
            _isInitialized = true;

            // Without a passed selection group, the type last used for rental or selling processes
            // is restored from the configuration. Other process types get no preselected type.
            // Because _isInitialized is already true, a filter pass started by this change is not
            // skipped.
            if (articleSelectionGroup == null)
            {
                switch (type.Value)
                {
                    case "RENTALPROCESS":
                        ComboBoxFilterArticleType.SelectedItem = _types.FirstOrDefault(t => t.NumericValue == _dataCollection.Configuration.ProcessArticleMassdisposalFilterTypeSelectedItemNumValueRenting);
                        break;
                    case "SELLINGPROCESS":
                        ComboBoxFilterArticleType.SelectedItem = _types.FirstOrDefault(t => t.NumericValue == _dataCollection.Configuration.ProcessArticleMassdisposalFilterTypeSelectedItemNumValueSelling);
                        break;
                    default:
                        break;
                }
            }
        }

        private void InitializeDataGridColumns()
        {
            // Selling processes use their own column configuration. All other process types share
            // ArticleSummaryCheckoutColumns.
            DataGridArticleSummary.Columns.Clear();
            if (_processType != null && _processType.Value == "SELLINGPROCESS")
            {
                DataGridControls.RenderDataGridColumns(DataGridArticleSummary, _dataCollection.Configuration.ArticleSummaryCheckoutColumnsSelling, true, 0);
            }
            else
            {
                DataGridControls.RenderDataGridColumns(DataGridArticleSummary, _dataCollection.Configuration.ArticleSummaryCheckoutColumns, true, 0);
            }
            // The amount column is inserted at index 0 after rendering, so it always comes first.
            // Its text boxes get their handlers in TextBoxSummaryAmount_Loaded.
            DataGridArticleSummary.Columns.Insert(0, DataGridFactory.CreateTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("TableColumnAmount"), "CountSelectedBinding", null, null, TextBoxSummaryAmount_Loaded, null, null, null, "CommonName"));

            DataGridOverlappingProcesses.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridOverlappingProcesses, _dataCollection.Configuration.ProcessColumns, true, 0);
            DataGridOverlappingProcesses.Columns.Insert(0, DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridWorkingDay"), "WorkingDayColumn"));
            DataGridArticleSummary.PreviewKeyDown += DataGridFactory.Grid_PreviewKeyDown;
        }

        private void TextBoxSummaryAmount_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once for the same text box when rows are regenerated.
            // Decimal input validation is switched on each time it fires.
            try
            {
                // Handler einmal entfernen falls es vorher schon hinzugefügt wurde
                ValidationController.EnableTextBoxValidationDecimal(sender as TextBox);
                (sender as TextBox).LostFocus -= TextBoxSummaryAmount_LostFocus;
                (sender as TextBox).LostFocus += TextBoxSummaryAmount_LostFocus;
                (sender as TextBox).KeyUp -= TextBoxSummaryAmount_KeyUp;
                (sender as TextBox).KeyUp += TextBoxSummaryAmount_KeyUp;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ResetWindowHeight(DataCollection dataCollection)
        {
            // A stored size is used only when it is positive and within the window's minimum and
            // maximum. Otherwise the size from markup stays. Window_SizeChanged keeps the stored
            // values current.
            if (dataCollection.Configuration.MassDisposalWindowHeight > 0 && dataCollection.Configuration.MassDisposalWindowHeight >= MinHeight && dataCollection.Configuration.MassDisposalWindowHeight <= MaxHeight)
            {
                Height = dataCollection.Configuration.MassDisposalWindowHeight;
            }

            if (dataCollection.Configuration.MassDisposalWindowWidth > 0 && dataCollection.Configuration.MassDisposalWindowWidth >= MinWidth && dataCollection.Configuration.MassDisposalWindowWidth <= MaxWidth)
            {
                Width = dataCollection.Configuration.MassDisposalWindowWidth;
            }
        }

        private void ExpanderButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Expander umstellen
                ExpanderContentArticleGroups.Visibility = ExpanderContentArticleGroups.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;

                // Stores the sidebar state so Initialize can reopen the sidebar expanded next
                // time.
                if (_dataCollection != null && _dataCollection.Configuration != null)
                {
                    _dataCollection.Configuration.DisposalHandlerArticleGroupSidebarIsExpanded = ExpanderContentArticleGroups.Visibility == Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void EnableRestrictionChecks()
        {
            // Each control is registered under the disposal handler owner with a key string.
            // ButtonNewShortArticle is registered under the key ButtonNewSellingArticle.
            BarcodeInputPieces.EnableRestrictionChecks(OwnerType.DisposalHandler, "BarcodeInputPieces");
            AvailabilityPanel.EnableRestrictionChecks(OwnerType.DisposalHandler, "AvailabilityPanel");
            ButtonEdit.EnableRestrictionChecks(OwnerType.DisposalHandler, "ButtonEdit");
            ButtonEditOverlappingProcess.EnableRestrictionChecks(OwnerType.DisposalHandler, "ButtonEditOverlappingProcessName");
            ButtonNewShortArticle.EnableRestrictionChecks(OwnerType.DisposalHandler, "ButtonNewSellingArticle");
            ButtonSellUsedRentalArticles.EnableRestrictionChecks(OwnerType.DisposalHandler, "ButtonSellUsedRentalArticles");

        }

        /// <summary>
        /// Used to lock the instance selection area. This happens for crew articles when crew
        /// positions are restricted to a single person.
        /// </summary>
        private void EnableDataGridChildren(bool isEnabled)
        {
            DataGridArticleChildren.IsEnabled = isEnabled;
            BarcodeInputPieces.IsEnabled = isEnabled;
            CheckBoxAllowDeselectArticle.IsEnabled = isEnabled;

            LabelOverlappingProcesses.IsEnabled = isEnabled;
            DataGridOverlappingProcesses.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Enabled again whenever a type is chosen in the type combo box.
        /// </summary>
        private void EnableVariationAndGroup(bool isEnabled)
        {
            LabelFilterArticleVariation.IsEnabled = isEnabled;
            ComboBoxFilterArticleVariation.IsEnabled = isEnabled;
            TreeViewArticleGroup.IsEnabled = isEnabled;
        }

        private void RenderGuiForType(ProcessType processType)
        {
            // Selling and service processes hide the working-day span. Service processes also show
            // the person filter and hide the sell-used button.
            if (processType == ProcessType.SellingProcess)
            {
                GridTimespan.Visibility = Visibility.Collapsed;
            }
            else if (processType == ProcessType.ServiceProcess)
            {
                GridFilterPerson.Visibility = Visibility.Visible;
                GridTimespan.Visibility = Visibility.Collapsed;
                ButtonSellUsedRentalArticles.Visibility = Visibility.Collapsed;
            }

            // The same test appears in FilterArticleSummary and ArticleSummaryRefresh.
            // Confirmations count when the setting is Confirmation or OfferAndConfirmation. Offers
            // count when it is Offer or OfferAndConfirmation. Example: an offer with the setting
            // Confirmation hides the panel.
            if ((_processVariation == ProcessVariation.Confirmation && (_dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == CalculateArticleAvailabilityType.Confirmation || _dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == CalculateArticleAvailabilityType.OfferAndConfirmation)) ||
                (_processVariation == ProcessVariation.Offer && (_dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == CalculateArticleAvailabilityType.Offer || _dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == CalculateArticleAvailabilityType.OfferAndConfirmation)))
            {
                AvailabilityPanel.Visibility = Visibility.Visible;
            }
            else
            {
                AvailabilityPanel.Visibility = Visibility.Collapsed;
            }
        }
        private void FocusAmountTextBoxForSelectedSummaryItem()
        {
            // Finds the row of the selected item by reference, then the text box named TextBox
            // inside it. Nothing happens if either is missing. The whole text is selected so that
            // typing replaces the amount.
            TextBox textBox = null;
            for (int i = 0; i < DataGridArticleSummary.Items.Count; i++)
            {
                if (DataGridArticleSummary.Items[i] == DataGridArticleSummary.SelectedItem)
                {
                    textBox = DataGridArticleSummary.GetRow(i).FindChild<TextBox>("TextBox");
                    break;
                }
            }

            if (textBox != null)
            {
                textBox.Focus();
                textBox.Select(0, textBox.Text.Length);
            }
        }

        private void RenderCountDisposed(int count)
        {
            LabelCountDisposedValue.Content = count.ToString();
        }

        private void RefreshDataGridArticleChildren(List<ArticleInstance> existingArticles, List<string> selectedArticles, decimal amountTotal, decimal amountBooked, decimal amountReserved, decimal articleOffset)
        {
            // Callers pass summary.CountNotBroken as amountTotal, so this subtracts the booked
            // amount from it. Example: 10 not broken and 3 booked give 7.
            decimal amountNotBroken = amountTotal - amountBooked;
            ProcessArticleDisposalController.RefreshDataGridArticleChildren(_dataCollection, existingArticles, _workingDays, selectedArticles, amountTotal, amountNotBroken, amountBooked, amountReserved, articleOffset, DataGridArticleChildren, LabelArticleChildrenAmount, LabelArticleChildrenAmountAvailable, LabelArticleChildrenAmountBooked, LabelArticleChildrenAmountReserved, CheckBox_Checked, CheckBox_Unchecked, _process, true);
        }

        public void PreselectPersonForService(Person person)
        {
            GridFilterPerson.Visibility = Visibility.Visible;
            // Matches by Hashcode, not by reference. If no item matches, nothing is selected and
            // no filter runs, but the person filter stays visible.
            Person personInComboBox = ComboBoxFilterPerson.Items.Cast<Person>().ToList().FirstOrDefault(p => p.Hashcode == person.Hashcode);

            if (ComboBoxFilterPerson.Items.Contains(personInComboBox))
            {
                ComboBoxFilterPerson.SelectedItem = personInComboBox;
                ComboBoxFilterArticleType.SelectedItem = ArticleType.Service;
                Filter();
            }
        }
        #endregion

        #region Methods

        private void HandleCommandBindings(List<ArticleType> types)
        {
            // Places the tree panel inside the expander button before the bindings are set up.
            ExpanderButtonArticleGroups.Content = ExpanderContentArticleGroups;

            CommandBindings.Add(new CommandBinding(CommandNewShortArticle, NewShortArticleExecuted, CanCreateArticles));
            ButtonNewShortArticle.Command = CommandNewShortArticle;
            ButtonNewShortArticle.IsEnabled = false;
            // && binds tighter than ||. The button is enabled for a rental process that passes
            // Rental, or for a selling, installation or manufacturing process that passes Selling.
            if ((_processType == ProcessType.RentalProcess && _types.Contains(ArticleType.Rental) || _processType.In(ProcessType.SellingProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess) && _types.Contains(ArticleType.Selling)))
            {
                ButtonNewShortArticle.IsEnabled = true;
            }

            CommandBindings.Add(new CommandBinding(CommandNewRentalArticle, NewRentalArticleExecuted, CanCreateArticles));
            DropDownButtonNewArticle.NewRentalArticleButton.Command = CommandNewRentalArticle;
            DropDownButtonNewArticle.NewRentalArticleButton.IsEnabled = false;
            _commandCollection.Add("CommandNewRentalArticle", CommandNewRentalArticle);
            // Each creation button starts disabled and is enabled only if the passed types contain
            // the matching value. The same pattern repeats for every type below. User rights are
            // checked separately by CanCreateArticles.
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == "RENTAL")
                {
                    DropDownButtonNewArticle.NewRentalArticleButton.IsEnabled = true;
                    break;
                }
            }

            CommandBindings.Add(new CommandBinding(CommandNewSellingArticle, NewSellingArticleExecuted, CanCreateArticles));
            DropDownButtonNewArticle.NewSellingArticleButton.Command = CommandNewSellingArticle;
            DropDownButtonNewArticle.NewSellingArticleButton.IsEnabled = false;
            _commandCollection.Add("CommandNewSellingArticle", CommandNewSellingArticle);
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == "SELLING")
                {
                    DropDownButtonNewArticle.NewSellingArticleButton.IsEnabled = true;
                    break;
                }
            }

            CommandBindings.Add(new CommandBinding(CommandNewCrewArticle, CommandNewCrewArticleExecuted, CanCreateArticles));
            DropDownButtonNewArticle.NewCrewArticleButton.Command = CommandNewCrewArticle;
            DropDownButtonNewArticle.NewCrewArticleButton.IsEnabled = false;
            _commandCollection.Add("CommandNewCrewArticle", CommandNewCrewArticle);
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == "CREW")
                {
                    DropDownButtonNewArticle.NewCrewArticleButton.IsEnabled = true;
                    break;
                }
            }

            CommandBindings.Add(new CommandBinding(CommandNewTransportArticle, CommandNewTransportArticleExecuted, CanCreateArticles));
            DropDownButtonNewArticle.NewTransportArticleButton.Command = CommandNewTransportArticle;
            DropDownButtonNewArticle.NewTransportArticleButton.IsEnabled = false;
            _commandCollection.Add("CommandNewTransportArticle", CommandNewTransportArticle);
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == "TRANSPORT")
                {
                    DropDownButtonNewArticle.NewTransportArticleButton.IsEnabled = true;
                    break;
                }
            }

            CommandBindings.Add(new CommandBinding(CommandNewConsumableArticle, CommandNewConsumableArticleExecuted, CanCreateArticles));
            DropDownButtonNewArticle.NewConsumableArticleButton.Command = CommandNewConsumableArticle;
            DropDownButtonNewArticle.NewConsumableArticleButton.IsEnabled = false;
            _commandCollection.Add("CommandNewConsumableArticle", CommandNewConsumableArticle);
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == "CONSUMABLE")
                {
                    DropDownButtonNewArticle.NewConsumableArticleButton.IsEnabled = true;
                    break;
                }
            }

            CommandBindings.Add(new CommandBinding(CommandNewStocklessArticle, CommandNewStocklessArticleExecuted, CanCreateArticles));
            DropDownButtonNewArticle.NewStocklessArticleButton.Command = CommandNewStocklessArticle;
            DropDownButtonNewArticle.NewStocklessArticleButton.IsEnabled = false;
            _commandCollection.Add("CommandNewStocklessArticle", CommandNewStocklessArticle);
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == "STOCKLESS")
                {
                    DropDownButtonNewArticle.NewStocklessArticleButton.IsEnabled = true;
                    break;
                }
            }

            CommandBindings.Add(new CommandBinding(CommandNewServiceArticle, CommandNewServiceArticleExecuted, CanCreateArticles));
            DropDownButtonNewArticle.NewServiceArticleButton.Command = CommandNewServiceArticle;
            DropDownButtonNewArticle.NewServiceArticleButton.IsEnabled = false;
            _commandCollection.Add("CommandNewServiceArticle", CommandNewServiceArticle);
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == "SERVICE")
                {
                    DropDownButtonNewArticle.NewServiceArticleButton.IsEnabled = true;
                    break;
                }
            }

            // Facilities produkte enthalten (für die Zukunft sinnvoll, noch nicht in Nutzung.)
            DropDownButtonNewArticle.NewFacilitiesArticleButton.Visibility = Visibility.Collapsed;

            // Editing needs the EDIT right on articles. No keyboard gesture is bound to it.
            CommandBindings.Add(new CommandBinding(CommandEdit, EditExecuted, CanEditArticle));
            ButtonEdit.Command = CommandEdit;
            _commandCollection.Add("Edit", CommandEdit);

            // Escape closes the window without saving, going through Window_Closing and its save
            // question.
            CommandBindings.Add(new CommandBinding(CommandCancel, CancelButton_Click));
            CancelButton.Command = CommandCancel;
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

            // Ctrl+S and Ctrl+Return both save. Return alone is bound to CommandEnter further
            // down.
            CommandBindings.Add(new CommandBinding(CommandSave, SaveButton_Click));
            SaveButton.Command = CommandSave;
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);

            CommandBindings.Add(new CommandBinding(CommandEditOverlappingProcess, CommandEditOverlappingProcess_Executed));
            ButtonEditOverlappingProcess.Command = CommandEditOverlappingProcess;

            // The button is shown only when Selling is among the passed types. RenderGuiForType
            // runs after this and hides it again for service processes.
            CommandBindings.Add(new CommandBinding(CommandSellUsedRentalArticles, CommandSellUsedRentalArticles_Executed, CanCreateArticles));
            ButtonSellUsedRentalArticles.Command = CommandSellUsedRentalArticles;
            ButtonSellUsedRentalArticles.Visibility = _types == null || !_types.Contains(ArticleType.Selling) ? Visibility.Collapsed : Visibility.Visible;

            CommandBindings.Add(new CommandBinding(CommandSearch, CommandSearch_Executed));
            Auxiliaries.AddKeyGesture(this, Key.F, ModifierKeys.Control, CommandSearch);

            // Return and Tab go to CommandEnter, which acts only while the search box has focus.
            CommandBindings.Add(new CommandBinding(CommandEnter, CommandEnter_Executed));
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.None, CommandEnter);
            Auxiliaries.AddKeyGesture(this, Key.Tab, ModifierKeys.None, CommandEnter);

            CommandBindings.Add(new CommandBinding(CommandSortArticleGroupsAlphabetical, CommandSortArticleGroupsAlphabetical_Executed));
            SortAlphabeticalButton.Command = CommandSortArticleGroupsAlphabetical;

            CommandBindings.Add(new CommandBinding(CommandSortArticleGroupsNumeric, CommandSortArticleGroupsNumeric_Executed));
            SortNumericButton.Command = CommandSortArticleGroupsNumeric;

            // The context menu receives the named command collection, so its entries run the same
            // commands as the buttons.
            ContextMenu contextMenuCheckout = new ArticleContextMenu(_dataCollection, _commandCollection).GetContextDisposalHandler(this);
            _contextMenus.Add(contextMenuCheckout);
            DataGridArticleSummary.ContextMenu = contextMenuCheckout;

            // Ctrl+N runs the selling command without going through its button. The IsEnabled
            // check in NewSellingArticleExecuted stops it when Selling was not passed.
            Auxiliaries.AddKeyGesture(this, Key.N, ModifierKeys.Control, CommandNewSellingArticle);
        }

        private void CanCreateArticles(object sender, CanExecuteRoutedEventArgs e)
        {
            // Decides from the user's combined rights bitmask whether every article-creation
            // command and the sell-used command can run.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CREATE");
        }

        private void CanEditArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
        }

        #region Command calls

        #region Filter

        private void NewRentalArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Gestures and the context menu can run the command without the button, so the
                // button state is checked here as well.
                if (DropDownButtonNewArticle.NewRentalArticleButton.IsEnabled)
                {
                    ArticleGroup articleGroup = null;
                    if (TreeViewArticleGroup.SelectedItem != null)
                    {
                        // The article group selected in the tree is looked up by the tree item's
                        // Uid and preselected for the new article.
                        articleGroup = _dataCollection.ArticleGroups[((TreeViewItem)TreeViewArticleGroup.SelectedItem).Uid];
                    }
                    Window win = ArticleUserControl.GetArticleSummaryHandler(_dataCollection, new ArticleSummary() { ArticleGroup = articleGroup });
                    win.ShowDialog();

                    var handlerWin = (ArticleSummaryHandler)win;
                    if (!String.IsNullOrEmpty(handlerWin.InfoMessage))
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(handlerWin.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }
                    // The cache is rebuilt before filtering. Without this, the new article would
                    // not be in _summaries and the filter could not show it.
                    if (handlerWin.Saved)
                    {
                        ResetSummaryCache();
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void NewSellingArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DropDownButtonNewArticle.NewSellingArticleButton.IsEnabled)
                {
                    ArticleGroup articleGroup = null;
                    if (TreeViewArticleGroup.SelectedItem != null)
                    {
                        articleGroup = _dataCollection.ArticleGroups[((TreeViewItem)TreeViewArticleGroup.SelectedItem).Uid];
                    }

                    ArticleSellingFullMultiHandler win = ArticleUserControl.OpenNewSellingArticleFullMultiHandler(this, _dataCollection, ArticleType.GetType("SELLING", false), articleGroup);
                    if (!String.IsNullOrEmpty(win.InfoMessage))
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(win.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }
                    if (win.Saved)
                    {
                        ResetSummaryCache();
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void NewShortArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ButtonNewShortArticle.IsEnabled)
                {
                    ArticleGroup articleGroup = null;
                    if (TreeViewArticleGroup.SelectedItem != null)
                    {
                        articleGroup = _dataCollection.ArticleGroups[((TreeViewItem)TreeViewArticleGroup.SelectedItem).Uid];
                    }
                    // Selling and other process types create a selling article, with Selling or
                    // Stockless to choose from. Rental processes create Rental, and installation
                    // and manufacturing create Selling. For these three Rental is also offered,
                    // and the choices are cut to the passed types. Example: a rental process with
                    // Undefined, Rental and Selling creates Rental, with Selling and Rental to
                    // choose from.
                    ArticleType articleTypeToCreate = ArticleType.Selling;
                    ArticleVariation articleVariation = ArticleVariation.Regular;
                    List<ArticleType> availableArticleTypes = new List<ArticleType> { ArticleType.Selling, ArticleType.Stockless };
                    if (_processType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess))
                    {
                        articleTypeToCreate = ArticleType.Rental;
                        articleVariation = ArticleVariation.Regular;
                        if (_processType.In(ProcessType.InstallationProcess, ProcessType.ManufacturingProcess))
                        {
                            articleTypeToCreate = ArticleType.Selling;
                            articleVariation = ArticleVariation.Regular;
                        }
                        availableArticleTypes.Add(ArticleType.Rental);
                        availableArticleTypes = availableArticleTypes.Where(at => _types.Contains(at)).ToList();
                    }
                    ShortArticleHandler win = new ShortArticleHandler(_dataCollection, articleTypeToCreate, articleVariation, availableArticleTypes, articleGroup) { Owner = this };
                    win.ShowDialog();
                    if (!String.IsNullOrEmpty(win.InfoMessage))
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(win.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }
                    if (win.Saved)
                    {
                        ResetSummaryCache();
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewCrewArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Crew, transport, consumable, stockless and service creation follow the same
                // steps as above, without a preselected article group.
                if (DropDownButtonNewArticle.NewCrewArticleButton.IsEnabled)
                {
                    ArticleCrewSummaryHandler win = ArticleUserControl.OpenNewCrewArticleSummaryHandler(this, _dataCollection);
                    if (!String.IsNullOrEmpty(win.InfoMessage))
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(win.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }
                    if (win.Saved)
                    {
                        ResetSummaryCache();
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewTransportArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DropDownButtonNewArticle.NewTransportArticleButton.IsEnabled)
                {
                    ArticleTransportSummaryHandler win = ArticleUserControl.OpenNewTransportArticleFullHandler(this, _dataCollection);
                    if (!String.IsNullOrEmpty(win.InfoMessage))
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(win.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }
                    if (win.Saved)
                    {
                        ResetSummaryCache();
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewConsumableArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DropDownButtonNewArticle.NewConsumableArticleButton.IsEnabled)
                {
                    ArticleSellingFullMultiHandler win = ArticleUserControl.OpenNewSellingArticleFullMultiHandler(this, _dataCollection, ArticleType.GetType("CONSUMABLE", false), null);
                    if (!String.IsNullOrEmpty(win.InfoMessage))
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(win.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }
                    if (win.Saved)
                    {
                        ResetSummaryCache();
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewStocklessArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DropDownButtonNewArticle.NewStocklessArticleButton.IsEnabled)
                {
                    ArticleStocklessSummaryHandler win = ArticleUserControl.OpenNewStocklessArticleSingleHandler(this, _dataCollection, ArticleType.Stockless);
                    if (!String.IsNullOrEmpty(win.InfoMessage))
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(win.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }
                    if (win.Saved)
                    {
                        ResetSummaryCache();
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewServiceArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DropDownButtonNewArticle.NewServiceArticleButton.IsEnabled)
                {
                    // The service article is created with the process person passed in.
                    ArticleServiceInstanceHandler win = ArticleUserControl.OpenNewServiceArticleSingleHandler(this, _dataCollection, ArticleType.GetType("SERVICE", false), _person);
                    if (!String.IsNullOrEmpty(win.InfoMessage))
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation(win.InfoMessage), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }
                    if (win.Saved)
                    {
                        ResetSummaryCache();
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Bearbeiten

        /// <summary>
        /// Öffnet den Artikel im Bearbeitungsmodus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                // Edits the article in place. Afterwards only the filter runs again; the summary
                // cache is not rebuilt.
                if (DataGridArticleSummary.SelectedItem != null)
                {
                    ArticleSummary articleSummary = (ArticleSummary)DataGridArticleSummary.SelectedItem;

                    Window win = ArticleUserControl.GetArticleSummaryHandler(_dataCollection, articleSummary);
                    win.Owner = this;
                    win.ShowDialog();

                    if (((INotificationWindow)win).Saved)
                    {
                        UpdateArticleSummaries();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #endregion

        #region Check (AutoDispo, Details)

        /// <summary>
        /// Skips loading when the details area is hidden or collapsed, another tab is selected,
        /// nothing is selected, or the selection matches the last rendered one. Callers can
        /// therefore call it after every toggle or selection change.
        /// </summary>
        private void CheckUpdateEmploymentOverviewTab()
        {
            // Render the employment overview tab if needed
            if (ExpanderDetails.Visibility == Visibility.Visible &&
                ExpanderDetails.IsExpanded &&
                TabControlDetails.SelectedItem == ArticleEmploymentOverviewTab &&
                DataGridArticleSummary.SelectedItem != null &&
                DataGridArticleSummary.SelectedItem is ArticleSummary &&
                DataGridArticleSummary.SelectedItem != _latestRenderedDetailsSummary)
            {
                ArticleProcessOverviewHandler.LoadAndShowData(_dataCollection, DataGridArticleSummary.SelectedItem as ArticleSummary, _processType, _workingDays, this, ArticleSummaryEmploymentUserControl, ProcessTabUserControl, _process.RevisionBaseName, _process.Revision);
                _latestRenderedDetailsSummary = DataGridArticleSummary.SelectedItem;
            }
        }

        private void UpdateDetailsTabVisibility()
        {
            // For process types other than rental and service, the details area is enabled and
            // expanded and the method returns early. The detail controls are initialized only when
            // the variation is not a template and the passed types, apart from Undefined, are
            // exactly Rental. Otherwise the employment tab is hidden and the disposal tab
            // selected. The nested sell-used window is such a case: a selling process passing only
            // Rental.
            if (_processType.Value != "RENTALPROCESS" && _processType.Value != "SERVICEPROCESS")
            {
                // special handling if only rental articles are displayed
                if (_processVariation != ProcessVariation.Template && _types.Count(t => t != ArticleType.Undefined) == 1 && _types.Contains(ArticleType.Rental))
                {
                    ExpanderDetails.IsExpanded = true;
                    ExpanderDetails.IsEnabled = true;
                    if (!_isDetailsTabInitialized)
                    {
                        ArticleSummaryEmploymentUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), _process.RevisionBaseName, 0);
                        ProcessTabUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true, null);
                        _isDetailsTabInitialized = true;
                    }

                    return;
                }
                else
                {
                    ExpanderDetails.IsExpanded = true;
                    ExpanderDetails.IsEnabled = true;
                    ArticleEmploymentOverviewTab.Visibility = Visibility.Collapsed;
                    DisposalTab.IsSelected = true;
                    
                    return;
                }
            }

            // For rental and service processes, templates and the Stockless type filter disable
            // the details area.
            if (_processVariation == ProcessVariation.Template ||
                (ComboBoxFilterArticleType.SelectedItem as ArticleType) == ArticleType.Stockless
                )
            {
                ExpanderDetails.IsExpanded = false;
                ExpanderDetails.IsEnabled = false;
            }
            else
            {
                if (!_isDetailsTabInitialized)
                {
                    ArticleSummaryEmploymentUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), _process.RevisionBaseName, 0);
                    ProcessTabUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true, null);
                    _isDetailsTabInitialized = true;
                }

                ExpanderDetails.IsEnabled = true;
                // The stored expanded state defaults to true. The stored tab is restored by name,
                // and the lookup is ignored if no tab has that name.
                ExpanderDetails.IsExpanded = _dataCollection.Configuration.MassDisposalDetailsExpanded ?? true;
                TabItem currentTab = TabControlDetails.Items?.OfType<TabItem>()?.Where(tab => tab.Name == _dataCollection.Configuration.MassDisposalDetailsTabDefault)?.FirstOrDefault();

                if (currentTab != null)
                {
                    TabControlDetails.SelectedItem = currentTab;
                }
            }
        }

        #endregion

        #region Translation

        /// <summary>
        /// Übersetzt das Formular in die eingestellte Benutzersprache
        /// </summary>
        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateWindow(this, "TitleChooseArticleHandler");

            ExpanderButtonArticleGroups.Text = controlTranslator.TranslateCode("ButtonGroups");

            NoDataLabelTreeViewArticleGroup.Content = controlTranslator.TranslateCode("SelectArticleTypeLabel");
            controlTranslator.TranslateLabel(LabelTimespan, "FormWorkingdays");
            controlTranslator.TranslateLabel(LabelSourceWarehouse, "FormSourceWarehouse");
            controlTranslator.TranslateLabel(LabelTargetWarehouse, "FormTargetWarehouse");
            controlTranslator.TranslateLabel(LabelFilterSeachMaterial, "FormSearch");
            controlTranslator.TranslateLabel(LabelFilterArticleType, "FormType");
            controlTranslator.TranslateLabel(LabelFilterArticleVariation, "FormArticleVariation");
            controlTranslator.TranslateCheckbox(CheckBoxFilterShowOnlyAvailablePieces, "CheckboxShowOnlyAvailablePieces");
            controlTranslator.TranslateCheckbox(CheckBoxFilterShowMainArticleOnly, "CheckBoxFilterShowMainArticleOnly");
            NumericFilterLimit.ToolTip = controlTranslator.TranslateCode("ToolTipLimit");

            controlTranslator.TranslateLabel(BarcodeInputPieces.LabelSerialNewQuick, "LabelFastEnter");
            controlTranslator.TranslateLabel(LabelCountDisposed, "LabelCountDisposed");
            controlTranslator.TranslateCheckbox(CheckBoxAllowDeselectArticle, "CheckboxAllowDeselectArticle");

            ButtonSellUsedRentalArticles.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSellUsedRentalArticles");

            // Details Tab
            ExpanderDetails.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderDetailsHeader");
            DisposalTab.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderContentHeaderDisposal");
            ArticleEmploymentOverviewTab.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ArticleEmploymentOverviewTabHeader");
            controlTranslator.TranslateLabel(LabelOverlappingProcesses, "FormOverlappingProcesses");

            // Buttons
            DropDownButtonNewArticle.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            controlTranslator.TranslateToolTipOfButton(DropDownButtonNewArticle, "ToolTipArticleNewButton");
            DropDownButtonNewArticle.NewRentalArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumRental");
            DropDownButtonNewArticle.NewSellingArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumSelling");
            DropDownButtonNewArticle.NewCrewArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumCrew");
            DropDownButtonNewArticle.NewTransportArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumTransport");
            DropDownButtonNewArticle.NewConsumableArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumConsumable");
            DropDownButtonNewArticle.NewStocklessArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumStockless");
            DropDownButtonNewArticle.NewServiceArticleButton.Text = controlTranslator.TranslateCode("RibbonMediumService");

            controlTranslator.TranslateToolTipOfButton(ButtonNewShortArticle, "ToolTipNewSellingArticle");
            controlTranslator.TranslateToolTipOfButton(ButtonEdit, "ToolTipArticleEditButton");
            controlTranslator.TranslateButton(ButtonEditOverlappingProcess, "ButtonEdit");
            controlTranslator.TranslateToolTipOfButton(ButtonEditOverlappingProcess, "ToolTipEditOverlappingProcess");

            controlTranslator.TranslateCheckbox(CheckBoxCheckTemporaryWarehouseAvailabilities, "CheckBoxCheckTemporaryWarehouseAvailabibilities");

            controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            controlTranslator.TranslateButton(CancelButton, "ButtonCancel");

            // Sortation
            controlTranslator.TranslateLabel(LabelOrder, "FormSortType");
            controlTranslator.TranslateToolTipOfButton(SortAlphabeticalButton, "TooltipSortAlphabetic");
            controlTranslator.TranslateToolTipOfButton(SortNumericButton, "TooltipSortNumber");

            // History
            ExpanderButtonHistory.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("History");
            NoDataLabelHistory.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            ImageInfoArticleCount.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeArticleContainsExternal");
            NoDataLabelArticleSummary.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            NoDataLabelArticleChildren.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            NoDataLabelOverlappingProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        /// <summary>
        /// Works like Filter but without the _isInitialized check. Used after articles are created
        /// or edited.
        /// </summary>
        private void UpdateArticleSummaries()
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Search, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                FilterArticleSummary();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion

        #endregion

        #region Command methods
        private void ResetSummaryCache()
        {
            // Replaces the whole cache with the non-archived summaries whose type is in _types.
            // The next filter pass swaps the selected summaries back in by Hashcode.
            _summaries = _dataCollection.ArticleSummaries
                                        .Where(s => _types.Contains(s.ArticleType))
                                        .Where(art => art.IsArchived == false).ToList();
        }
        #region Filter

        private void Filter()
        {
            // Skipped until Initialize finishes. Shows a splash screen during the pass and always
            // closes it, logging any exception.
            if (_isInitialized)
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Search, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                    FilterArticleSummary();
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen();
                }
            }
        }

        public void FilterArticleSummary()
        {
            // Does nothing without data or while _lockFilter is set, for example during
            // ResetFilterGuiLocked.
            if (_dataCollection != null && !_lockFilter)
            {
                // The current value of the limit control is saved as the new default on every
                // pass.
                _dataCollection.Configuration.ArticleFilterSQLLimit = NumericFilterLimit.Value;
                // The selected row is remembered by name, so the same article can be selected
                // again after the grid is rebound.
                string currentArticleSummaryName = string.Empty;
                if (DataGridArticleSummary.SelectedItem != null)
                {
                    currentArticleSummaryName = ((ArticleSummary)DataGridArticleSummary.SelectedItem).Name;
                }

                if (_summaries == null)
                {
                    ResetSummaryCache();
                }
                // Cache entries with the same Hashcode as a selected summary are replaced by the
                // selected object. The grid therefore shows the amounts and selections held in
                // _selectedSummaries.
                foreach (ArticleSummary item in _selectedSummaries)
                {
                    int i = _summaries.FindIndex(s => s.Hashcode == item.Hashcode);
                    if (i >= 0)
                    {
                        _summaries[i] = item;
                    }
                }
                // Each pass starts from the full cache, and the calls below narrow it step by
                // step.
                _articleSummaryFilter.Reset(_summaries);
                List<ArticleSummary> filteredArticleSummaries = null;

                List<ArticleType> filteredArticleTypes = new List<ArticleType>();
                ArticleType filteredArticleType = ComboBoxFilterArticleType.SelectedItem as ArticleType;
                // A chosen type other than Undefined filters to that type alone. Without a real
                // choice, the filter uses the passed types when only passed types are allowed, and
                // otherwise the default types for the process type.
                if (filteredArticleType != null && filteredArticleType != ArticleType.Undefined)
                {
                    filteredArticleTypes.Add(filteredArticleType);
                }
                else if (_allowOnlyPassedTypes)
                {
                    filteredArticleTypes = _types.Where(t => t != ArticleType.Undefined).ToList();
                }
                else
                {
                    filteredArticleTypes.AddRange(ArticleType.GetArticleTypesForProcessType(_processType));
                }

                _articleSummaryFilter.FilterByText(TextBoxFilterSearchMaterial.Text);
                _articleSummaryFilter.FilterByArticleType(filteredArticleTypes);
                _articleSummaryFilter.FilterByArticleVariation(ComboBoxFilterArticleVariation.SelectedItem as ArticleVariation);
                _articleSummaryFilter.FilterByPerson(ComboBoxFilterPerson.SelectedItem as Person);
                _articleSummaryFilter.FilterByArticleSelectionGroup(ComboBoxFilterArticleSelectionGroup.SelectedItem as ArticleSelectionGroup);

                #region store last TypeSelection in Config
                // The last chosen type is remembered per process type, for rental and selling
                // only. Initialize restores it.
                if (ComboBoxFilterArticleType.SelectedItem != null)
                {
                    switch (_processType.Value)
                    {
                        case "RENTALPROCESS":
                            _dataCollection.Configuration.ProcessArticleMassdisposalFilterTypeSelectedItemNumValueRenting = (ComboBoxFilterArticleType.SelectedItem as ArticleType).NumericValue;
                            break;
                        case "SELLINGPROCESS":
                            _dataCollection.Configuration.ProcessArticleMassdisposalFilterTypeSelectedItemNumValueSelling = (ComboBoxFilterArticleType.SelectedItem as ArticleType).NumericValue;
                            break;
                        default:
                            break;
                    }
                }

                #endregion

                // The inserted "no article group" item has an empty Uid. Selecting it removes the
                // group filter, the same as having no selection.
                if (TreeViewArticleGroup.SelectedItem != null && !string.IsNullOrEmpty(((TreeViewItem)TreeViewArticleGroup.SelectedItem).Uid))
                {
                    _articleSummaryFilter.FilterByArticleGroup(((TreeViewItem)TreeViewArticleGroup.SelectedItem).Uid);
                }
                else
                {
                    _articleSummaryFilter.FilterByArticleGroup(null);
                }

                // The limit caps the result. The third flag is true only for service processes,
                // and the process client is passed when there is a process.
                filteredArticleSummaries = _articleSummaryFilter.FinalFilteredList(_dataCollection, false, _processType == ProcessType.ServiceProcess, true, NumericFilterLimit.Value, _process?.Client);
                // Keeps instance-managed summaries, and other summaries whose count text is not
                // "0". Example: a mass article showing "0" is removed, while an instance-managed
                // one stays for the availability check below.
                if (CheckBoxFilterShowOnlyAvailablePieces.IsChecked.Value)
                {
                    filteredArticleSummaries = filteredArticleSummaries.Where(summary => summary.ManagementType == ArticleManagementType.Instance || summary.CountColumn != "0").ToList();
                }
                // Drops accessories when only main articles are wanted.
                if (CheckBoxFilterShowMainArticleOnly.IsChecked.Value)
                {
                    filteredArticleSummaries = filteredArticleSummaries.Where(summary => !summary.IsAccessories).ToList();
                }
                // Under the shared availability condition, every instance is checked and the list
                // is rebuilt from the summaries of the available instances. A summary without any
                // available instance drops out here.
                if (CheckBoxFilterShowOnlyAvailablePieces.IsChecked.Value)
                {
                    if ((_processVariation == ProcessVariation.Confirmation && (_dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == CalculateArticleAvailabilityType.Confirmation || _dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == CalculateArticleAvailabilityType.OfferAndConfirmation)) ||
                        (_processVariation == ProcessVariation.Offer && (_dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == CalculateArticleAvailabilityType.Offer || _dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == CalculateArticleAvailabilityType.OfferAndConfirmation)))
                    {
                        List<ArticleInstance> articles = filteredArticleSummaries.SelectMany(s => s.ArticleInstances).ToList();
                        articles = DisposalController.GetAvailableArticles(_dataCollection.Configuration, _dataCollection.Client, articles, _workingDays, BookedSearchStatus.Both);
                        filteredArticleSummaries = articles.Select(a => a.Summary).Distinct().ToList();
                    }
                }

                // Listed summaries are flagged for highlighting and placed first. The flag is set
                // here and is not cleared by this method.
                if (ArticlesToOrderBy != null && ArticlesToOrderBy.Count > 0)
                {
                    filteredArticleSummaries.Where(s => ArticlesToOrderBy.Contains(s)).ToList().ForEach(s => s.TempAlternativeArticleHighlightRow = true);
                    DataGridArticleSummary.ItemsSource = filteredArticleSummaries.OrderByDescending(s => ArticlesToOrderBy.Contains(s))
                                                                                 .ThenBy(s => !s.SortingNumber.HasValue)
                                                                                 .ThenBy(s => s.SortingNumber)
                                                                                 .ThenBy(s => s.Name);
                }
                else
                {
                    // Summaries with a sorting number come first, because false sorts before true.
                    // They are ordered by number, then by name. Example: A with 2, B without a
                    // number and C with 1 give C, A, B.
                    DataGridArticleSummary.ItemsSource = filteredArticleSummaries.OrderBy(s => !s.SortingNumber.HasValue)
                                                                                 .ThenBy(s => s.SortingNumber)
                                                                                 .ThenBy(s => s.Name);
                }
                DataGridArticleSummary.Items.Refresh();

                // The first summary with the remembered name is selected again under _lockFilter.
                // Any filter pass started by the selection handlers therefore returns at once.
                if (!string.IsNullOrEmpty(currentArticleSummaryName))
                {
                    ArticleSummary indexedArticle = null;
                    for (int i = 0; i < filteredArticleSummaries.Count; i++)
                    {
                        if (string.Compare(filteredArticleSummaries[i].Name, currentArticleSummaryName) == 0)
                        {
                            indexedArticle = filteredArticleSummaries[i];
                            break;
                        }
                    }

                    if (indexedArticle != null)
                    {
                        _lockFilter = true;
                        DataGridArticleSummary.SelectedItem = indexedArticle;
                        _lockFilter = false;
                    }
                }
            }
        }

        #endregion

        #region Filter events

        private void SearchButton_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxFilterSearchMaterial_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Return in the search box runs the filter. Return is also bound to CommandEnter
                // at window level.
                if (e.Key == Key.Return)
                {
                    Filter();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Reset

        private void ResetButton_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // All filter controls are reset under the lock, so the grid is filtered once
                // afterwards instead of once per control.
                ResetFilterGuiLocked();
                Filter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ResetFilterGuiLocked()
        {
            _lockFilter = true;

            TextBoxFilterSearchMaterial.Text = string.Empty;
            // Clearing the tree removes all article groups. The type combo box handler rebuilds
            // the tree if the index change below raises a selection change.
            TreeViewArticleGroup.Items.Clear();

            if (ComboBoxFilterArticleType.Items.Count > 0)
            {
                // Index 0 is the Undefined entry inserted by Initialize, which means no type
                // filter.
                ComboBoxFilterArticleType.SelectedIndex = 0;
            }

            ComboBoxFilterArticleVariation.SelectedItem = null;

            ComboBoxFilterPerson.SelectedItem = null;

            ComboBoxFilterArticleSelectionGroup.SelectedItem = null;

            _lockFilter = false;
        }

        #endregion

        #region Filter selection

        private void ComboBoxFilterArticleType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A null selection, as left by a reset, does nothing.
                if (_dataCollection != null && ComboBoxFilterArticleType.SelectedItem != null)
                {
                    EnableVariationAndGroup(true);

                    ArticleType articleType = (ArticleType)ComboBoxFilterArticleType.SelectedItem;
                    // The variations offered depend on the chosen type. The group tree is rebuilt
                    // from the groups of that type.
                    ComboBoxFilterArticleVariation.ItemsSource = articleType.PossibleVariations;

                    TreeViewArticleGroup.Items.Clear();

                    BaseArticleGroupHierachyController.AugmentTreeViewHierachyFromGroups(TreeViewArticleGroup, BaseArticleGroupController.GetBaseArticleGroupsForType<BaseArticleGroup>(articleType, ArticleGroup.AllGroups).ToList(), false);

                    // The top item carries an empty Uid and stands for no group filter.
                    TreeViewArticleGroup.Items.Insert(0,
                        new TreeViewItem() { Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("TreeViewNoArticleGroup"), Uid = string.Empty, IsExpanded = true, Opacity = 1 });

                    // The stored sort type selects numeric order by the groups' SortNumber when
                    // true, and order by header text when false.
                    if (_dataCollection != null && _dataCollection.Configuration != null && _dataCollection.Configuration.MassDisposalHandlerArticleGroupSortType)
                    {
                        OrderTreeView(TreeViewArticleGroup, "DataContext.SortNumber");
                    }
                    else
                        if (_dataCollection != null && _dataCollection.Configuration != null && !_dataCollection.Configuration.MassDisposalHandlerArticleGroupSortType)
                    {
                        OrderTreeView(TreeViewArticleGroup, "Header");
                    }

                    // UpdateDetailsTabVisibility runs after filtering because the chosen type
                    // decides whether rental and service processes get details.
                    Filter();
                    UpdateDetailsTabVisibility();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TreeViewArticleGroup_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // Filters first, then keeps the chosen tree item focused and selected.
                Filter();

                if (sender != null && sender is TreeView && ((TreeView)sender).SelectedItem != null)
                {
                    ((TreeViewItem)((TreeView)sender).SelectedItem).Focus();
                    ((TreeViewItem)((TreeView)sender).SelectedItem).IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region Simulation

        private void DataGridArticleChildren_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (((ArticleSummary)DataGridArticleSummary.SelectedItem) != null)
            {
                if (DataGridArticleChildren.SelectedItem != null)
                {
                    try
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Search, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                        string hashcode = ((ArticleInstance)DataGridArticleChildren.SelectedItem).Hashcode;
                        // The child grid's checkboxes carry the instance Hashcode as Uid. Flipping
                        // IsChecked raises Checked or Unchecked, so the selection goes through
                        // CheckBox_Checked and CheckBox_Unchecked, which
                        // RefreshDataGridArticleChildren hands to the grid.
                        CheckBox cb = DataGridArticleChildren.FindByUid(hashcode) as CheckBox;
                        if (cb != null)
                        {
                            cb.IsChecked = !cb.IsChecked;
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                    finally
                    {
                        SplashScreenFactory.StopSplashScreen();
                    }
                }
            }
        }

        #endregion

        #region Events

        private void DataGridArticleSummary_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every change of the selected row reloads the instance grid and the details for that
            // row.
            ArticleSummaryRefresh();
        }

        private void CheckBoxFilterShowOnlyAvailablePieces_Checked(object sender, RoutedEventArgs e)
        {
            // The instance grid reads this checkbox through GetAvailableArticles. The summary list
            // follows it only on the next filter pass.
            ArticleSummaryRefresh();
        }

        private void CheckBoxFilterShowMainArticleOnly_Checked(object sender, RoutedEventArgs e)
        {
            // Stores the choice, then reloads only the details of the selected row. The summary
            // list follows the checkbox on the next filter pass.
            _dataCollection.Configuration.MainArticleOnly = CheckBoxFilterShowMainArticleOnly.IsChecked.Value;
            ArticleSummaryRefresh();
        }

        private void CheckBoxCheckTemporaryWarehouseAvailabilities_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ignored during setup, where Initialize writes the setting itself.
                if (_isInitialized)
                {
                    _dataCollection.Configuration.MassDispoalCheckTemporaryWarehouseAvailabilitiesOnClick = CheckBoxCheckTemporaryWarehouseAvailabilities.IsChecked.Value;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private List<ArticleInstance> GetAvailableArticles(List<ArticleInstance> articlesToCheck)
        {
            // Instance wrapper that stores the result in _availableArticles and uses the
            // only-available checkbox.
            return GetAvailableArticles(_dataCollection, _workingDays, articlesToCheck, _articlesToHide, CheckBoxFilterShowOnlyAvailablePieces.IsChecked.Value, ref _availableArticles);
        }

        public static List<ArticleInstance> GetAvailableArticles(DataCollection dataCollection, List<WorkingDay> workingDays, List<ArticleInstance> articlesToCheck, List<ArticleInstance> articlesToHide, bool onlyAvailablePieces, ref List<ArticleInstance> availableArticles)
        {
            // The two calls differ only in their last argument, which the only-available checkbox
            // selects.
            if (onlyAvailablePieces)
            {
                availableArticles = DisposalController.GetAvailableArticles(dataCollection.Configuration, dataCollection.Client, articlesToCheck, workingDays, BookedSearchStatus.Both, null, false);
            }
            else
            {
                availableArticles = DisposalController.GetAvailableArticles(dataCollection.Configuration, dataCollection.Client, articlesToCheck, workingDays, BookedSearchStatus.Both, null, true);
            }

            // Hidden articles are removed after the availability check, and the result also
            // replaces the ref variable.
            if (articlesToHide != null)
            {
                availableArticles = availableArticles.Where(article => !articlesToHide.Contains(article)).ToList();
            }

            return availableArticles;
        }

        /// <summary>
        /// Depth-first: each matching child is yielded before its own descendants, and only then
        /// comes the next sibling.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first match in that depth-first order, or null.
        /// </summary>
        public static childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            foreach (childItem child in FindVisualChildren<childItem>(obj))
            {
                return child;
            }

            return null;
        }

        /// <summary>
        /// Returns the cell that holds the content the column created for the item, or null when no
        /// content exists.
        /// </summary>
        public static DataGridCell GetDataGridCell(DataGridCellInfo cellInfo)
        {
            var cellContent = cellInfo.Column.GetCellContent(cellInfo.Item);
            if (cellContent != null)
            {
                return (DataGridCell)cellContent.Parent;
            }

            return null;
        }

        #endregion

        #region Refresh

        private void DataGridArticleChildren_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Search);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                // Overlapping processes are looked up only when there are working days and a
                // selected instance. Otherwise the grid is emptied.
                if (_isInitialized && _dataCollection != null && _workingDays != null && _workingDays.Count > 0 && DataGridArticleChildren.SelectedItem != null)
                {
                    ArticleInstance articleInstance = ((ArticleInstance)DataGridArticleChildren.SelectedItem);
                    // Two lookups, with disposal types 1 and 0, are merged, and only confirmations
                    // and offers are kept.
                    int disposalType = 1;

                    List<Process> processes = DisposalController.GetDisposalProcesses(_dataCollection, articleInstance, _workingDays, disposalType, _process);

                    disposalType = 0;

                    processes.AddRange(DisposalController.GetDisposalProcesses(_dataCollection, articleInstance, _workingDays, disposalType, _process));
                    processes = processes.Where(process => process.ProcessVariation.Value == "CONFIRMATION" || process.ProcessVariation.Value == "OFFER").ToList();

                    DataGridOverlappingProcesses.ItemsSource = processes;
                    DataGridOverlappingProcesses.Items.Refresh();
                }
                else
                {
                    DataGridOverlappingProcesses.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void ArticleSummaryRefresh()
        {
            // Without a selected row the instance grid is cleared.
            if (_isInitialized && _dataCollection != null && DataGridArticleSummary.SelectedItem != null)
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Search, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                    ArticleSummary summary = (ArticleSummary)DataGridArticleSummary.SelectedItem;

                    if ((_processVariation == ProcessVariation.Confirmation && (_dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == CalculateArticleAvailabilityType.Confirmation || _dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == CalculateArticleAvailabilityType.OfferAndConfirmation)) ||
                        (_processVariation == ProcessVariation.Offer && (_dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == CalculateArticleAvailabilityType.Offer || _dataCollection.IxriNoSettings.CalculateArticleAvailabilityType == CalculateArticleAvailabilityType.OfferAndConfirmation)))
                    {
                        // Reservation maximums are computed only under the shared availability
                        // condition for offers and confirmations.
                        DisposalController.CalculateSummaryReservationsMaxValue(_dataCollection.Configuration, _dataCollection.Client, new List<ArticleSummary> { summary }, _workingDays, _process.RevisionBaseName, _process.Revision);
                    }

                    // The key dates are set on the summary from the working days before its counts
                    // are read below.
                    summary.CountKeyDateStart = WorkingDayController.GetStartTime(_workingDays);
                    summary.CountKeyDateEnd = WorkingDayController.GetEndTime(_workingDays);

                    // The counts are read once here and passed to the instance grid refresh
                    // further down.
                    decimal cachedAmountNotBroken = summary.CountNotBroken;
                    decimal cachedAmountBooked = summary.BookedSummaryAmount;
                    decimal cachedAmountReserved = summary.ReservedSummaryAmount;
                    decimal cachedArticleOffset = summary.Offset;

                    // Uses the only-available checkbox and removes _articlesToHide from the
                    // result.
                    List<ArticleInstance> availableArticles = GetAvailableArticles(summary.ArticleInstances);

                    if (_dataCollection.IxriNoSettings.EnableTemporaryWarehouseAvailabilityCalculation)
                    {
                        // Each refresh with this checkbox set recomputes the minimum
                        // availabilities, may add grid columns and filters the list again.
                        if (CheckBoxCheckTemporaryWarehouseAvailabilities.IsChecked.Value)
                        {
                            summary.TempWarehouseName = null;
                            if (_process != null && _process.SourceWarehouse != null)
                            {
                                summary.TempWarehouseName = _process.SourceWarehouse.Name;
                            }
                            summary.TemporaryWarehouseMinAvailabilities = TemporaryWarehouseAvailabilityController.CalculateTemporaryWarehouseAvailabilities(_dataCollection, summary.Hashcode, summary.CountKeyDateStart, _dataCollection.IxriNoSettings.AvailabilityOverviewIncludeOffersWithProbability, false, _dataCollection.Configuration.UseCachedAvailabilityValues);
                            CreateTemporaryWarehouseAvailabilityColumns(summary);
                            Filter();
                        }
                    }

                    // Passes the selected hashcodes and the cached counts to the instance grid.
                    RefreshDataGridArticleChildren(availableArticles, summary.ArticlesSelected, cachedAmountNotBroken, cachedAmountBooked, cachedAmountReserved, cachedArticleOffset);

                    // Crew summaries lock the instance area only when crew positions are
                    // restricted to a single person.
                    if (_dataCollection.IxriNoSettings.RestrictCrewPositionsToSinglePerson && summary.ArticleType == ArticleType.Crew)
                    {
                        EnableDataGridChildren(false);
                    }
                    else
                    {
                        EnableDataGridChildren(true);
                    }

                    RenderCountDisposed(summary.ArticlesSelected.Count);

                    // The disposal tab is disabled for consumable, stockless, mass-managed selling
                    // and unmanaged summaries.
                    if (summary.ArticleType.Value == "CONSUMABLE" || summary.ArticleType.Value == "STOCKLESS" ||
                        (summary.ArticleType.Value == "SELLING" && summary.ManagementType == ArticleManagementType.MassArticle) ||
                        summary.ManagementType == ArticleManagementType.NoManagement)
                    {
                        DisposalTab.IsEnabled = false;
                    }
                    else
                    {
                        DisposalTab.IsEnabled = true;
                    }

                    // Unmanaged summaries hide the details completely and collapse their row. All
                    // others restore the row to star height.
                    if (summary.ManagementType == ArticleManagementType.NoManagement)
                    {
                        ExpanderDetails.Visibility = Visibility.Collapsed;
                        ExpanderDetailsRow.Height = new GridLength(0);
                        DisposalInfoGrid.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        ExpanderDetailsRow.Height = new GridLength(1, GridUnitType.Star);
                        DisposalInfoGrid.Visibility = Visibility.Visible;
                        ExpanderDetails.Visibility = Visibility.Visible;

                        // Mass-managed selling, consumable and stockless summaries hide the
                        // details. Other mass-managed types show the first tab with the disposal
                        // tab hidden.
                        if (summary.ManagementType == ArticleManagementType.MassArticle)
                        {
                            if (summary.ArticleType == ArticleType.Selling || summary.ArticleType == ArticleType.Consumable || summary.ArticleType == ArticleType.Stockless)
                            {
                                ExpanderDetails.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                TabControlDetails.SelectedIndex = 0;
                                DisposalTab.Visibility = Visibility.Collapsed;
                            }
                        }
                        else if ((_dataCollection.IxriNoSettings.UseReleaseProcessForDispo && (_process == null || !_process.ReleasedForDispo)) ||
                                 (summary.IsRestrictedDisposable && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "DISPOSE_RESTRICTED_ARTICLES")))
                        {
                            // The disposal tab is hidden when the release process is in use and
                            // the process is missing or not released. It is also hidden when the
                            // article is restricted and the user lacks
                            // DISPOSE_RESTRICTED_ARTICLES.
                            DisposalTab.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            DisposalTab.Visibility = Visibility.Visible;
                        }

                        // Called directly with null arguments to recompute the row height for a
                        // collapsed or hidden expander.
                        if (!ExpanderDetails.IsExpanded || ExpanderDetails.Visibility == Visibility.Collapsed)
                        {
                            ExpanderDetails_Toggled(null, null);
                        }
                    }

                    // Loads the employment overview if that tab is showing, then moves focus to
                    // the amount cell of the selected row.
                    CheckUpdateEmploymentOverviewTab();
                    FocusAmountTextBoxForSelectedSummaryItem();
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen();
                }
            }
            else
            {
                DataGridArticleChildren.ItemsSource = null;
            }
        }

        private void CreateTemporaryWarehouseAvailabilityColumns(ArticleSummary articleSummary)
        {
            if (articleSummary != null)
            {
                // Adds columns to the ArticleSummaryCheckoutColumns configuration. The grid
                // columns are rebuilt and the list filtered again only when that call reports a
                // change.
                Dictionary<string, decimal> minAvailabilities = articleSummary.TemporaryWarehouseMinAvailabilities;
                List<GridColumnRepresentative> columns = _dataCollection.Configuration.ArticleSummaryCheckoutColumns;
                if (TemporaryWarehouseAvailabilityController.AddTemporaryWarehouseMinAvailabilityColumns(_dataCollection, minAvailabilities, columns))
                {
                    InitializeDataGridColumns();
                    Filter();
                }
            }
        }

        #endregion

        #region Filter

        private void ComboBoxFilterArticleVariation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A cleared selection does nothing; only a real choice filters again. The person
                // and selection group handlers below follow the same rule.
                if (_dataCollection != null && ComboBoxFilterArticleVariation.SelectedItem != null)
                {
                    Filter();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxFilterPerson_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && ComboBoxFilterPerson.SelectedItem != null)
                {
                    Filter();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxFilterArticleSelectionGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && ComboBoxFilterArticleSelectionGroup.SelectedItem != null)
                {
                    Filter();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region LostFocus TextBoxArticle KeyUp

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The checkbox Uid is the instance Hashcode. The first matching entry is removed,
                // and ChargedAmount follows the new count. Example: 3 selected with one unchecked
                // gives 2; at 0 the summary leaves _selectedSummaries.
                CheckBox checkbox = e.OriginalSource as CheckBox;
                ArticleSummary temporarySelectedSummary = (ArticleSummary)DataGridArticleSummary.SelectedItem;
                if (temporarySelectedSummary != null && checkbox != null && !string.IsNullOrEmpty(checkbox.Uid))
                {
                    for (int i = 0; i < temporarySelectedSummary.ArticlesSelected.Count; i++)
                    {
                        if (temporarySelectedSummary.ArticlesSelected[i] == checkbox.Uid)
                        {
                            temporarySelectedSummary.ArticlesSelected.Remove(temporarySelectedSummary.ArticlesSelected[i]);
                            temporarySelectedSummary.ChargedAmount = temporarySelectedSummary.ArticlesSelected.Count();
                            int j = _selectedSummaries.FindIndex(s => s.Hashcode == temporarySelectedSummary.Hashcode);
                            if (j >= 0)
                            {
                                if (temporarySelectedSummary.ChargedAmount == 0m)
                                {
                                    _selectedSummaries.RemoveAt(j);
                                }
                                else
                                {
                                    _selectedSummaries[j].ChargedAmount = temporarySelectedSummary.ChargedAmount;
                                }
                            }
                            DataGridArticleSummary.Items.Refresh();
                            RenderCountDisposed(temporarySelectedSummary.ArticlesSelected.Count);
                            RefreshHistory();

                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox checkbox = e.OriginalSource as CheckBox;
                ArticleSummary temporarySelectedSummary = (ArticleSummary)DataGridArticleSummary.SelectedItem;
                if (temporarySelectedSummary != null && checkbox != null && !string.IsNullOrEmpty(checkbox.Uid))
                {
                    // The instance is looked up by Uid in the data collection. A hashcode that is
                    // already selected changes nothing.
                    ArticleInstance articeInstance = _dataCollection.ArticleInstances[checkbox.Uid];
                    if (articeInstance != null)
                    {
                        if (!temporarySelectedSummary.ArticlesSelected.Contains(articeInstance.Hashcode))
                        {
                            temporarySelectedSummary.ArticlesSelected.Add(articeInstance.Hashcode);
                            // ChargedAmount becomes the number of selected instances. A new
                            // summary is added to _selectedSummaries, and an existing one gets the
                            // new amount.
                            temporarySelectedSummary.ChargedAmount = temporarySelectedSummary.ArticlesSelected.Count();
                            int j = _selectedSummaries.FindIndex(s => s.Hashcode == temporarySelectedSummary.Hashcode);
                            if (j >= 0)
                            {
                                _selectedSummaries[j].ChargedAmount = temporarySelectedSummary.ChargedAmount;
                            }
                            else
                            {
                                _selectedSummaries.Add(temporarySelectedSummary);
                            }

                            DataGridArticleSummary.Items.Refresh();
                            RenderCountDisposed(temporarySelectedSummary.ArticlesSelected.Count);
                            RefreshHistory();
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxSummaryAmount_LostFocus(object sender, RoutedEventArgs e)
        {

            try
            {
                TextBox textBox = sender as TextBox;
                ArticleSummary sender_AS = (ArticleSummary)DataGridArticleSummary.SelectedItem;

                // Text boxes without a Uid, and text that does not parse as a decimal, are
                // ignored; the typed text stays as it is.
                if (textBox != null && !string.IsNullOrEmpty(textBox.Uid))
                {
                    decimal amount;
                    if (decimal.TryParse(textBox.Text, out amount))
                    {
                        if (sender_AS == null)
                        {
                            sender_AS = (ArticleSummary)DataGridArticleSummary.SelectedItem;
                        }

                        if (sender_AS != null)
                        {
                            sender_AS.ChargedAmount = amount;

                            // Summaries that do not allow decimals are rounded with the default
                            // to-even rule of Math.Round, so 2.5 becomes 2 and 3.5 becomes 4, and
                            // the text is rewritten with two decimals. Negative amounts that are
                            // not allowed become 0.
                            if (!sender_AS.CanUseDecimalQuantities())
                            {
                                sender_AS.ChargedAmount = Math.Round(sender_AS.ChargedAmount);
                                textBox.Text = sender_AS.ChargedAmount.ToString("N2");
                            }
                            if (!sender_AS.CanUseNegativeQuantities() && sender_AS.ChargedAmount < 0)
                            {
                                sender_AS.ChargedAmount = 0;
                                textBox.Text = sender_AS.ChargedAmount.ToString("N2");
                            }
                            // _selectedSummaries and the filter's copy are updated only if the
                            // filter list holds a summary with that Hashcode. Zero removes an
                            // existing entry, and a new entry is added only for a nonzero amount.
                            ArticleSummary _articleSummary_2 = _articleSummaryFilter.ArticleSummaries.FirstOrDefault(a => a.Hashcode == sender_AS.Hashcode);
                            if (_articleSummary_2 != null)
                            {
                                int i = _selectedSummaries.FindIndex(s => s.Hashcode == sender_AS.Hashcode);
                                if (i >= 0)
                                {
                                    if (sender_AS.ChargedAmount == 0m)
                                    {
                                        _selectedSummaries.RemoveAt(i);
                                        _articleSummary_2.ChargedAmount = 0.0m;
                                    }
                                    else
                                    {
                                        _selectedSummaries[i].ChargedAmount = sender_AS.ChargedAmount;
                                        _articleSummary_2.ChargedAmount = sender_AS.ChargedAmount;
                                    }
                                }
                                else
                                {
                                    if (sender_AS.ChargedAmount != 0.0m)
                                    {
                                        _selectedSummaries.Add(sender_AS);

                                        _articleSummary_2.ChargedAmount = sender_AS.ChargedAmount;
                                    }
                                }
                            }

                            RefreshHistory();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxSummaryAmount_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Up and Down move the row selection within the grid's bounds. The new selection
                // runs ArticleSummaryRefresh, which focuses the new row's amount box, so the arrow
                // keys step from amount to amount.
                if (e.Key == Key.Up && DataGridArticleSummary.SelectedIndex > 0)
                {
                    DataGridArticleSummary.SelectedIndex--;
                }

                if (e.Key == Key.Down && DataGridArticleSummary.SelectedIndex < DataGridArticleSummary.Items.Count - 1)
                {
                    DataGridArticleSummary.SelectedIndex++;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void HandleBarcodeInputPieces(BarcodeInputUserControl sender, string scanCode, decimal count)
        {
            // Scans are ignored until a filter pass has built _summaries. Focus returns to the
            // scan box in every case.
            if (_summaries != null)
            {
                if (!String.IsNullOrEmpty(scanCode))
                {
                    try
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Search);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                        int overallCountHelper = 0;
                        bool selectionChanged = false;
                        decimal numberArticlesToSelect = count;
                        // Looks up instances by scan code, capped by the filter limit.
                        List<ArticleInstance> instances = ArticleSqlFilter.Filter(_dataCollection, null, null, scanCode, null, null, null, null, null, false, false, false, NumericFilterLimit.Value, null, null, out overallCountHelper, null, null).ToList();

                        foreach (ArticleInstance expectedArticle in instances)
                        {
                            // count works as a budget, and an instance is handled only while some
                            // of the budget remains. Example: count 2 with three unselected,
                            // individually managed matches selects the first two and skips the
                            // third.
                            if (numberArticlesToSelect > 0)
                            {


                                ArticleSummary summary = expectedArticle.Summary;
                                if (summary != null)
                                {
                                    // A mass-managed match takes the whole count as its amount and
                                    // uses up the budget in one step.
                                    if (expectedArticle.Summary.ManagementType == ArticleManagementType.MassArticle)
                                    {
                                        summary.ChargedAmount = count;
                                        numberArticlesToSelect -= count;
                                    }
                                    else
                                    {
                                        // With deselecting allowed, an exact scan-code or
                                        // article-number match (ignoring case) toggles the
                                        // instance, and removing it costs no budget. Other matches
                                        // are only ever added.
                                        if (CheckBoxAllowDeselectArticle.IsChecked ?? false)
                                        {
                                            if (expectedArticle.ScanCodes.Any(sc => string.Equals(sc.Code, scanCode, StringComparison.InvariantCultureIgnoreCase)) || string.Equals(expectedArticle.ArticleNumber, scanCode, StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                if (summary.ArticlesSelected.Contains(expectedArticle.Hashcode))
                                                {
                                                    summary.ArticlesSelected.Remove(expectedArticle.Hashcode);
                                                    summary.ChargedAmount = summary.ArticlesSelected.Count();
                                                }
                                                else
                                                {
                                                    summary.ArticlesSelected.Add(expectedArticle.Hashcode);
                                                    summary.ChargedAmount = summary.ArticlesSelected.Count();
                                                    numberArticlesToSelect -= 1;
                                                }
                                            }
                                            else
                                            {
                                                if (!summary.ArticlesSelected.Contains(expectedArticle.Hashcode))
                                                {
                                                    summary.ArticlesSelected.Add(expectedArticle.Hashcode);
                                                    summary.ChargedAmount = summary.ArticlesSelected.Count();
                                                    numberArticlesToSelect -= 1;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (!summary.ArticlesSelected.Contains(expectedArticle.Hashcode))
                                            {
                                                summary.ArticlesSelected.Add(expectedArticle.Hashcode);
                                                summary.ChargedAmount = summary.ArticlesSelected.Count();
                                                numberArticlesToSelect -= 1;
                                            }
                                        }
                                    }

                                    // The instance grid refresh and the list sync run for each
                                    // handled summary, even when nothing was added.
                                    decimal cachedAmountNotBroken = summary.CountNotBroken;
                                    decimal cachedAmountBooked = summary.BookedSummaryAmount;
                                    decimal cachedAmountReserved = summary.ReservedSummaryAmount;
                                    decimal cachedArticleOffset = summary.Offset;

                                    List<ArticleInstance> availableArticles = GetAvailableArticles(summary.ArticleInstances);
                                    RefreshDataGridArticleChildren(availableArticles, summary.ArticlesSelected, cachedAmountNotBroken, cachedAmountBooked, cachedAmountReserved, cachedArticleOffset);

                                    // Same rule as the manual paths: zero removes the entry, a
                                    // nonzero amount updates or adds it by Hashcode.
                                    int j = _selectedSummaries.FindIndex(s => s.Hashcode == summary.Hashcode);
                                    if (j >= 0)
                                    {
                                        if (summary.ChargedAmount == 0m)
                                        {
                                            _selectedSummaries.RemoveAt(j);
                                        }
                                        else
                                        {
                                            _selectedSummaries[j].ChargedAmount = summary.ChargedAmount;
                                        }
                                    }
                                    else if (summary.ChargedAmount != 0m)
                                    {
                                        _selectedSummaries.Add(summary);
                                    }

                                    RefreshHistory();

                                    selectionChanged = true;
                                }
                            }
                        }

                        // After any change the list is filtered again, the instance grid of
                        // whichever row is now selected is rebuilt, and the scan input is cleared.
                        if (selectionChanged)
                        {
                            Filter();

                            ArticleSummary summary = (ArticleSummary)DataGridArticleSummary.SelectedItem;
                            if (summary != null)
                            {
                                RenderCountDisposed(summary.ArticlesSelected.Count());

                                decimal cachedAmountNotBroken = summary.CountNotBroken;
                                decimal cachedAmountBooked = summary.BookedSummaryAmount;
                                decimal cachedAmountReserved = summary.ReservedSummaryAmount;
                                decimal cachedArticleOffset = summary.Offset;

                                List<ArticleInstance> availableArticles = GetAvailableArticles(summary.ArticleInstances);
                                RefreshDataGridArticleChildren(availableArticles, summary.ArticlesSelected, cachedAmountNotBroken, cachedAmountBooked, cachedAmountReserved, cachedArticleOffset);
                            }

                            sender.Clear();
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                    finally
                    {
                        SplashScreenFactory.StopSplashScreen();
                    }
                }
            }

            BarcodeInputPieces.TextBoxSerialNewQuick.Focus();
        }

        #endregion

        #region Command execute

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With nothing selected, a validation error is shown and the window stays open.
                if (_selectedSummaries != null && _selectedSummaries.Count > 0)
                {
                    // Positions are built before Close, since Window_Closing then clears
                    // ChargedAmount and ArticlesSelected on every summary.
                    Positions = ProcessController.CreatePositions(_dataCollection, _processType, _workingDays, _dayFactorType, _overwrittenDayFactor, _tax, _priceGroup, _pricePresentation, _date,
                        _person, _process?.Client, _currency, _currencyExchangefactor, _discounts, _selectedSummaries, _plannedInstallationDate, _costCenter, _counterCostCenter, _sourceWarehouse, _positionSubGroup, _defaultDiscountForFlatRates, _billingType, false, false,
                        _dataCollection.GetRentalScale(_process.Person?.RentalScaleHashcode));
                    // Setting _saved first stops Window_Closing from asking the save question.
                    _saved = true;
                    Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseArticle"));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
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

        private void CommandEnter_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Acts only from the search box: selects the first row and moves to its amount
                // field.
                if (TextBoxFilterSearchMaterial.IsFocused)
                {
                    DataGridArticleSummary.SelectedIndex = 0;
                    FocusAmountTextBoxForSelectedSummaryItem();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandSearch_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBoxFilterSearchMaterial.Focus();
                TextBoxFilterSearchMaterial.Select(0, TextBoxFilterSearchMaterial.Text.Length);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandSortArticleGroupsAlphabetical_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                OrderTreeView(TreeViewArticleGroup, "Header");
                // Alphabetical sorting stores false and numeric sorting stores true. The type
                // combo handler applies the stored choice when it rebuilds the tree.
                _dataCollection.Configuration.MassDisposalHandlerArticleGroupSortType = false;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandSortArticleGroupsNumeric_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                OrderTreeView(TreeViewArticleGroup, "DataContext.SortNumber");
                _dataCollection.Configuration.MassDisposalHandlerArticleGroupSortType = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sortiert die Elemente in einem Treeview.
        /// Equivalent zu OrderTreeViewItems, ist aber für das höchste Element in der Hierachie.
        /// Sortier-varianz wird in beiden Methoden dupliziert, da es zu Fehlern kommt wenn Methoden mit TreeViewItem gecasted werden.
        /// </summary>
        /// <param name="treeView">Gesammter Treeview der Sortiert werden soll.</param>
        /// <param name="order">Nach was der Treeview sortiert werden soll.</param>
        private void OrderTreeView(TreeView treeView, string order)
        {
            // Children are sorted before the top level. The order string is a property path on
            // each tree item, such as Header or DataContext.SortNumber.
            foreach (TreeViewItem treeViewItem in treeView.Items)
            {
                OrderTreeViewItems(treeViewItem, order);
            }

            // Gesammten Treeview sortieren.
            treeView.Items?.SortDescriptions.Clear();
            treeView.Items?.SortDescriptions.Add(new SortDescription(order, ListSortDirection.Ascending));
            treeView.Items?.Refresh();
        }

        /// <summary>
        /// Sortiert die Elemente in einem Treeviewitem.
        /// Tiefensuche / Rekursion.
        /// Function wird aus dem Treeview aufgerufen, sortiert in diesem Fall alle Kindelemente in Kindelement in Kindelement....
        /// Dupliziert aus dem Treeview, sonst funktioniert der letzte aufruf nicht.
        /// </summary>
        /// <param name="treeViewItem">Kindelements aus dem Treeview das alle Kindelemente in Kindelemente.... sortieren soll.</param>
        /// <param name="order">Nach was der Treeview sortiert werden soll.</param>
        private void OrderTreeViewItems(TreeViewItem treeViewItem, string order)
        {
            // Recurses to every depth, sorting the children of each item before the item's own
            // level.
            foreach (TreeViewItem treeViewItemLevel in treeViewItem.Items)
            {
                OrderTreeViewItems(treeViewItemLevel, order);
            }

            // Gesammten Treeview sortieren.
            treeViewItem.Items?.SortDescriptions.Clear();
            treeViewItem.Items?.SortDescriptions.Add(new SortDescription(order, ListSortDirection.Ascending));
            treeViewItem.Items?.Refresh();
        }

        #endregion

        #endregion

        #region ArticleChildrens

        #region DetailsTab

        private void TabControlDetails_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Remembers the selected tab by name, so UpdateDetailsTabVisibility can restore
                // it.
                string selectedTab = ((sender as TabControl)?.SelectedItem as TabItem)?.Name;
                if (selectedTab != null)
                {
                    _dataCollection.Configuration.MassDisposalDetailsTabDefault = selectedTab;
                }
                CheckUpdateEmploymentOverviewTab();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void ExpanderDetails_Toggled(object sender, RoutedEventArgs e)
        {
            try
            {
                // Star height fills the space when the expander is open and visible. Auto shrinks
                // the row to the header.
                if (ExpanderDetails.IsExpanded && ExpanderDetails.Visibility == Visibility.Visible)
                {
                    ExpanderDetailsRow.Height = (GridLength)new GridLengthConverter().ConvertFromString("*");
                }
                else
                {
                    ExpanderDetailsRow.Height = (GridLength)new GridLengthConverter().ConvertFromString("Auto");
                }
                CheckUpdateEmploymentOverviewTab();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region History

        public void InitializeHistoryDataGridColumns()
        {
            DataGridControls.RenderDataGridColumns(DataGridHistory, _dataCollection.Configuration.MassDisposalHistoryColumns, true, 0);
        }

        private void RefreshHistory()
        {
            // Setting null first makes the grid rebind, even though the same list object is
            // assigned again.
            DataGridHistory.ItemsSource = null;
            DataGridHistory.ItemsSource = _selectedSummaries;
        }

        private void ExpanderButtonHistory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Shows or hides the history panel. The grid's contents come from RefreshHistory.
                GridHistory.Visibility = GridHistory.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        /// <summary>
        /// Event für "Überlappenden Vorgang bearbeiten".
        /// </summary>
        /// <param name="sender">Wer sendet Event.</param>
        /// <param name="e">Zusatzparameter für das Event.</param>
        private void CommandEditOverlappingProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the selected overlapping process in its own editor. Nothing in this window
                // is refreshed afterwards.
                if (DataGridOverlappingProcesses.SelectedItem != null)
                {
                    Process editProcess = (Process)DataGridOverlappingProcesses.SelectedItem;
                    ProcessHandler processHandler = new ProcessHandler(_dataCollection, editProcess);
                    processHandler.Owner = this;
                    processHandler.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandSellUsedRentalArticles_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens a nested instance of this window as a selling process with only Rental and
                // no working days. Its type, variation and reset controls are locked, so the
                // choice stays on regular rental articles.
                ProcessArticleMassDisposalHandler win = new ProcessArticleMassDisposalHandler(_dataCollection, _process, ProcessType.SellingProcess, _processVariation, new List<ArticleType> { ArticleType.Rental }, _date,
                 _person, _priceGroup, _pricePresentation, _currency, _currencyExchangefactor, _discounts, _tax, new List<WorkingDay>(),
                 _dayFactorType, _overwrittenDayFactor, _plannedInstallationDate, _costCenter, _counterCostCenter, _sourceWarehouse, _positionSubGroup, _defaultDiscountForFlatRates, _billingType);

                win.Owner = this;

                win.ComboBoxFilterArticleType.SelectedItem = ArticleType.Rental;
                win.ComboBoxFilterArticleType.IsEnabled = false;

                win.ComboBoxFilterArticleVariation.SelectedItem = ArticleVariation.Regular;
                win.ComboBoxFilterArticleVariation.IsEnabled = false;
                win.ResetButton.IsEnabled = false;

                win.ShowDialog();

                // Continues only if the nested window saved positions that hold articles and the
                // user confirms the conversion.
                if (win.Saved && win.Positions.Count > 0)
                {
                    if (win.Positions.Sum(p => p.Articles.Count) > 0 &&
                        PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageConvertUsedRentalArticle"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineMessageConvertUsedRentalArticle")) == MessageBoxResult.OK)
                    {
                        List<ArticleInstance> articlesToConvert = new List<ArticleInstance>();
                        List<Serial> serialsToStore = new List<Serial>();
                        foreach (Position position in win.Positions)
                        {
                            articlesToConvert.AddRange(position.Articles.Select(pa => pa.Article));
                        }

                        if (articlesToConvert.Count > 0)
                        {
                            // The availability date dialog is owned by this window's owner.
                            // Conversion runs only if that dialog is saved, and articles for which
                            // conversion returns no serial are left out.
                            ArticleAvailabilityDateHandler availabilityDateHandler = new ArticleAvailabilityDateHandler(_dataCollection) { Owner = Owner };
                            availabilityDateHandler.AugmentForm(articlesToConvert, _process);
                            availabilityDateHandler.ShowDialog();

                            if (availabilityDateHandler.Saved)
                            {
                                foreach (ArticleInstance articleInstance in articlesToConvert)
                                {
                                    Serial serial = ArticleController.ConvertRentalArticleToSelling(_dataCollection, articleInstance, _dataCollection.GetTranslation("ArticleWasSoldUsed"));
                                    if (serial != null)
                                    {
                                        serialsToStore.Add(serial);
                                    }
                                }
                            }
                        }

                        // The article tab grid is refreshed whether or not anything was converted.
                        Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Article);

                        if (serialsToStore != null && serialsToStore.Count > 0)
                        {
                            // Replaces any selection made in this window. Each summary's amount is
                            // its number of serials. Example: two serials of X and one of Y give X
                            // an amount of 2 and Y an amount of 1.
                            _selectedSummaries = serialsToStore.Select(d => d.Summary).Distinct().ToList();
                            foreach (ArticleSummary summary in _selectedSummaries)
                            {
                                summary.ChargedAmount = serialsToStore.Where(cd => cd.Summary == summary).ToList().Count;
                            }
                            RefreshHistory();
                            Positions = ProcessController.CreatePositions(_dataCollection, _processType, _workingDays, _dayFactorType, _overwrittenDayFactor, _tax, _priceGroup, _pricePresentation, _date,
                                _person, _process?.Client, _currency, _currencyExchangefactor, _discounts, _selectedSummaries, _plannedInstallationDate, _costCenter, _counterCostCenter, _sourceWarehouse, _positionSubGroup, _defaultDiscountForFlatRates, _billingType, false, false,
                                _dataCollection.GetRentalScale(_process.Person?.RentalScaleHashcode));

                            foreach (Serial serial in serialsToStore)
                            {
                                // Each serial is attached to the first position for its summary.
                                Positions.FirstOrDefault(p => p.ArticleSummary == serial.Summary).Serials.Add(serial);
                            }

                            _saved = true;
                            Close();
                        }
                        else
                        {
                            PopupControls.OkDialogue(this, _dataCollection.Configuration,
                               _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNoArticlesConverted"),
                               _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineMessageNoArticlesConverted"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #endregion

        #region Window events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes any splash screen still open once the window is shown.
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Releases the context menu commands and gives activation back to the owner.
                CleanUpGarbage();

                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Stores the size on every change, so ResetWindowHeight can reuse it next time.
                _dataCollection.Configuration.MassDisposalWindowHeight = this.Height;
                _dataCollection.Configuration.MassDisposalWindowWidth = this.Width;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Asks only when saving is possible, the user wants the question and nothing was
                // saved yet. Yes saves, or with nothing chosen shows an error and stays open.
                // Cancel stays open. No closes without positions.
                if (SaveButton.IsEnabled == true && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (result == MessageBoxResult.Yes)
                    {
                        string message = _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseArticle");

                        if (_selectedSummaries != null && _selectedSummaries.Count > 0)
                        {
                            Positions = ProcessController.CreatePositions(_dataCollection, _processType, _workingDays, _dayFactorType, _overwrittenDayFactor, _tax, _priceGroup, _pricePresentation, _date,
                                _person, _process?.Client, _currency, _currencyExchangefactor, _discounts, _selectedSummaries, _plannedInstallationDate, _costCenter, _counterCostCenter, _sourceWarehouse, _positionSubGroup, _defaultDiscountForFlatRates, _billingType, false, false,
                                _dataCollection.GetRentalScale(_process.Person?.RentalScaleHashcode));
                            _saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, message);
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }

                // Details-Expander Status persistent speichern
                if (ExpanderDetails.IsEnabled)
                {
                    // The expanded state is stored only while the expander is enabled, so a
                    // disabled expander cannot overwrite it.
                    _dataCollection.Configuration.MassDisposalDetailsExpanded = ExpanderDetails.IsExpanded;
                }

                if (!e.Cancel)
                {
                    // Selections are held on the shared summary objects, so they are cleared here
                    // for all summaries whenever the window really closes, saved or not.
                    _dataCollection.ArticleSummaries.ForEach(s =>
                    {
                        s.ChargedAmount = 0;
                        s.SelectedCount = 0;
                        s.ArticlesSelected.Clear();
                    });
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Garbage

        private void CleanUpGarbage()
        {
            // Commands are removed from all menu items, nested ones included, and the list is
            // emptied.
            foreach (ContextMenu contextMenu in _contextMenus)
            {
                contextMenu.Items.ClearCommandsForItemCollectionRecursive();
            }
            _contextMenus.Clear();
        }

        #endregion
    }
}
