/*
 * Lets the user spread the quantities of planning positions over the supplier supplies of their
 * articles, then turns the chosen amounts into new order or inquiry processes. Construction loads
 * the selected processes, caches the positions linked to each of their positions through order
 * connections, and runs the centralized order position checks. RefreshOrderProposals builds the
 * proposal list once and then only filters and redisplays it. The commands and the amount text box
 * change SelectedQuantity on the supply rows. CreateOrder collects every row with a positive
 * quantity, asks about overruns, creates and connects the new processes, and recalculates and
 * stores the source processes.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für OrderProcessHandler.xaml
    /// </summary>
    public partial class OrderProcessHandler : Window
    {
        /// <summary>
        /// Shared data source for configuration, translations, settings and lookups. It is set in
        /// Initialize before any other member reads it, and is the one handed to every controller
        /// call.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Processes the window was opened for. In CreateOrder the first entry is the project
        /// process: it is the parent, the naming source and the fallback client of every created
        /// process.
        /// </summary>
        private List<Process> _selectedProcesses;
        /// <summary>
        /// Optional narrowing. When it holds at least one position, proposals are built from these
        /// positions instead of from all positions of the selected processes.
        /// </summary>
        private List<Position> _selectedPositions;
        /// <summary>
        /// Master proposal list, built on the first refresh and then kept. Filters only ever work
        /// on a copy of it, so amounts typed on rows that are currently hidden still reach
        /// CreateOrder, SelectMissing and the max and clear commands.
        /// </summary>
        private List<OrderProcessWindowItem> _allOrderProposals;
        private ITabManager _tabManager;
        /// <summary>
        /// Stays false until Initialize has loaded the settings. Checkbox and tree view events
        /// raised while the window is still being set up therefore call RefreshOrderProposals
        /// without effect.
        /// </summary>
        private bool _isInitialized = false;
        /// <summary>
        /// For each position of the selected processes, the positions at the other end of its
        /// order-type position connections, in either direction. Keys are Position references added
        /// by LoadConnectionCache with Dictionary.Add, so the same position must not be added
        /// twice. Code that reads it with the indexer needs an entry for every proposal position.
        /// </summary>
        private Dictionary<Position, List<Position>> _connectedPositions = new Dictionary<Position, List<Position>>();
        /// <summary>
        /// Target warehouses recorded for the selected processes. FillWarehouseComboBox fills it,
        /// and it is also the item source of the warehouse combo box.
        /// </summary>
        public List<Warehouse> Warehouses { get; set; }
        /// <summary>
        /// Null until CreateOrder succeeds. After that it holds every process created in that run,
        /// so a caller can read it once the window has closed.
        /// </summary>
        public List<Process> CreatedProcesses { get; set; }

        #region Commands

        /// <summary>
        /// Each window has its own command instances. HandleCommandBindings attaches them to
        /// handlers, to optional CanExecute checks and to the buttons.
        /// </summary>
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandOrder = new RoutedCommand();
        public RoutedCommand CommandInquiry = new RoutedCommand();
        public RoutedCommand CommandMaxOrder = new RoutedCommand();
        public RoutedCommand CommandMissingOrder = new RoutedCommand();
        public RoutedCommand CommandClearOrder = new RoutedCommand();
        public RoutedCommand CommandNewSupply = new RoutedCommand();
        public RoutedCommand CommandEditSupply = new RoutedCommand();
        public RoutedCommand CommandDeleteSupply = new RoutedCommand();
        public RoutedCommand CommandValidate = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        #endregion

        #region Constructor

        /// <summary>
        /// All setup runs in Initialize. selectedPositions narrows the proposals to those
        /// positions, and filterSupplier preselects an entry in the supplier combo box.
        /// </summary>
        public OrderProcessHandler(DataCollection dataCollection, List<Process> selectedProcesses, ITabManager tabManager, List<Position> selectedPositions = null, Person filterSupplier = null)
        {
            Initialize(dataCollection, selectedProcesses, tabManager, selectedPositions, filterSupplier);
        }
        #endregion

        #region PreloadFunctions

        /// <summary>
        /// Lists only suppliers that own at least one supply. Grouping the supplies by
        /// SupplierHashcode means each supplier is looked up and added once, however many supplies
        /// it has.
        /// </summary>
        private void FillSupplierComboBox(Person filterSupplier = null)
        {
            List<Person> sortedList = new List<Person>();
            foreach (IGrouping<string, Supply> group in _dataCollection.Supplies.ToLookup(s => s.SupplierHashcode))
            {
                // Supplier entries that come back null for a hashcode are left out of the list.
                Supplier supplier = _dataCollection.PersonSupplier[group.Key];
                if (supplier != null)
                {
                    sortedList.Add(supplier);
                }
            }

            sortedList = sortedList.OrderBy(i => i.ToString()).ToList();
            // A new Person built from the configuration and client joins the suppliers. The list
            // is then sorted again by display text before it is bound.
            sortedList.Insert(0, new Person(_dataCollection.Configuration, _dataCollection.Client));
            ComboBoxSupplier.ItemsSource = sortedList.OrderBy(i => i.ToString());

            if (filterSupplier != null)
            {
                // An archive copy is resolved through its SourceHashcode, so the person it was
                // copied from is selected, not the copy.
                ComboBoxSupplier.SelectedItem = _dataCollection.GetPerson(filterSupplier is IArchiveCopy ? (filterSupplier as IArchiveCopy).SourceHashcode : filterSupplier.Hashcode);
            }
        }

        /// <summary>
        /// Joins the process/warehouse records to the selected processes by hashcode. Because the
        /// filter runs over the warehouse list, a warehouse named by several processes still
        /// appears only once.
        /// </summary>
        private void FillWarehouseComboBox()
        {
            IEnumerable<string> processHashcodes = _selectedProcesses.Select(p => p.Hashcode);
            // ToList runs the query right away, so the Contains checks below work on a fixed list
            // of hashcodes.
            List<string> warehouseHashcodes = _dataCollection.ProcessSupplierTargetWarehouses.Where(pstw => processHashcodes.Contains(pstw.ProcessHashcode)).Select(pw => pw.WarehouseHashcode).ToList();

            Warehouses = _dataCollection.Warehouse.Where(w => warehouseHashcodes.Contains(w.Hashcode)).ToList();
            ComboBoxTargetWarehouse.ItemsSource = Warehouses;
        }

        /// <summary>
        /// Copies the four filter flags from the configuration into the checkboxes. SaveSettings
        /// writes them back.
        /// </summary>
        private void LoadSettings()
        {
            CheckBoxShowOnlyRequestable.IsChecked = _dataCollection.Configuration.OrderProcessHandlerShowOnlyRequestable;
            CheckBoxShowOrderDiffering.IsChecked = _dataCollection.Configuration.OrderProcessHandlerShowOrderDiffering;
            CheckBoxShowInquiryDiffering.IsChecked = _dataCollection.Configuration.OrderProcessHandlerShowInquiryDiffering;
            CheckBoxShowMissing.IsChecked = _dataCollection.Configuration.OrderProcessHandlerShowMissing;
        }

        /// <summary>
        /// Called on every refresh, so the configuration always holds the filter state that was
        /// last applied. IsChecked.Value needs each checkbox to hold true or false, not null.
        /// </summary>
        private void SaveSettings()
        {
            _dataCollection.Configuration.OrderProcessHandlerShowOnlyRequestable = CheckBoxShowOnlyRequestable.IsChecked.Value;
            _dataCollection.Configuration.OrderProcessHandlerShowOrderDiffering = CheckBoxShowOrderDiffering.IsChecked.Value;
            _dataCollection.Configuration.OrderProcessHandlerShowInquiryDiffering = CheckBoxShowInquiryDiffering.IsChecked.Value;
            _dataCollection.Configuration.OrderProcessHandlerShowMissing = CheckBoxShowMissing.IsChecked.Value;
        }

        /// <summary>
        /// The order of steps matters. The named controls exist only after InitializeComponent.
        /// Processes are loaded with CalculateOrderedQuantity so OrderedQuantity is current for the
        /// filters and checks. The connection cache must be filled before any proposal is
        /// evaluated. _isInitialized is set only after the settings are loaded, so the single
        /// refresh that follows sees the final filter state.
        /// </summary>
        private void Initialize(DataCollection dataCollection, List<Process> selectedProcesses, ITabManager tabManager, List<Position> selectedPositions = null, Person filterSupplier = null)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            _selectedProcesses = selectedProcesses;
            _selectedPositions = selectedPositions;
            _tabManager = tabManager;

            // Runs LoadProcessesAction over the selected processes. The lambda configures each
            // action with the shared data collection and asks it to calculate ordered quantities.
            ControllerActionExecuter.Execute<LoadProcessesAction, Process>(
                _selectedProcesses,
                a =>
                {
                    a.DataCollection = _dataCollection;
                    a.CalculateOrderedQuantity = true;
                });

            // Fills _connectedPositions for every selected process. AtLeastOneInquiryDifferent,
            // CreateOrder and SelectMissing all read from it later.
            foreach (var process in selectedProcesses)
            {
                LoadConnectionCache(process);
            }

            foreach (Process process in selectedProcesses)
            {
                // May open a modal chooser for each position that uses a centralized order
                // position but has none assigned. The centralized positions are then recalculated
                // and stored before any proposal is built.
                CheckForCentralizedOrderPositions(this, _dataCollection, process.Positions, process.PositionSubGroups);
            }

            Translate();
            HandleCommandBindings();
            FillSupplierComboBox(filterSupplier);
            FillWarehouseComboBox();

            // When direct orders are prevented, a single selected process without the workflow
            // bypass is enough to disable the order button for the whole window. Inquiries stay
            // available.
            if (_dataCollection.IxriNoSettings.PreventDirectOrder)
            {
                if (_selectedProcesses.Any(p => !p.EnableOrderWorkflowBypass))
                {
                    OrderButton.IsEnabled = false;
                }
            }

            DataGridOrderProposals.SelectionChanged += DataGridOrderProposals_SelectionChanged;
            // The subgroup tree view acts only as a filter here. It shows the subgroups of all
            // selected processes, its edit buttons are disabled, and each change of selection
            // refreshes the proposals.
            SubGroupTreeViewUserControl.Initialize<PositionSubGroup>(_dataCollection);
            SubGroupTreeViewUserControl.AugmentForm(_selectedProcesses.SelectMany(p => p.PositionSubGroups).ToList());
            SubGroupTreeViewUserControl.DisableButtons();
            SubGroupTreeViewUserControl.SelectionChanged += TreeView_SelectionChanged;

            // Columns are set up before any data is bound, so the first refresh already uses the
            // configured layout.
            InitializeDataGridColumns();
            LoadSettings();

            _isInitialized = true;

            RefreshOrderProposals();

            // Hooked up after the first refresh. Choosing a language sets the UI language and
            // rebuilds the proposal rows.
            ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);
        }

        /// <summary>
        /// Ignores a cleared selection. Otherwise it switches the current UI language and refreshes
        /// so the rows pick up the new language.
        /// </summary>
        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxLanguage.SelectedItem != null)
            {
                TranslationController.CurrentUILanguage = (TranslationCollection)ComboBoxLanguage.SelectedItem;
                RefreshOrderProposals();
            }
        }

        /// <summary>
        /// The supply grid gets one editable amount column bound to SelectedQuantity.
        /// TextBoxTextChanged clamps and rounds what is typed into it, and TextBoxLoaded sets up
        /// its validation. All other columns of both grids come from the configured column lists.
        /// </summary>
        private void InitializeDataGridColumns()
        {
            DataGridOrderProposals.Columns.Clear();
            DataGridOrderProposalsAvailableSuppliers.Columns.Clear();

            DataGridOrderProposalsAvailableSuppliers.Columns.Add(IxriNo.Visuals.Controller.DataGridFactory.CreateTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridAmount"), "SelectedQuantity", TextBoxTextChanged, null, TextBoxLoaded));

            DataGridControls.RenderDataGridColumns(DataGridOrderProposals, _dataCollection.Configuration.OrderProposalPositionColumns, true);
            DataGridControls.RenderDataGridColumns(DataGridOrderProposalsAvailableSuppliers, _dataCollection.Configuration.OrderProposalSupplyColumns, true);
        }

        /// <summary>
        /// Sets the culture first, then translates the window title, labels, buttons, checkboxes
        /// and tooltips by their translation codes.
        /// </summary>
        private void Translate()
        {
            CultureControls.InitializeCulture(_dataCollection);

            var ct = ControlTranslator.Instance(_dataCollection);
            ct.TranslateWindow(this, "OrderProposals");
            ct.TranslateTextBlock(TextBlockHeadline, "OrderProposals");
            ct.TranslateLabel(NoDataLabel, "NoDataFound", null);
            ct.TranslateLabel(NoDataLabelSuppliers, "NoDataFound", null);
            ct.TranslateLabel(LabelFreezeExchangeFactor, "FormFreezeExchangeFactor", null);
            ct.TranslateButton(EditProcessButton, "ButtonEditProcess");
            ImageInfoNotice.ToolTip = ct.TranslateCode("InfoNoticeOrderProcesses");

            ct.TranslateButton(ButtonNewSupply, "ButtonNew");
            ct.TranslateButton(ButtonEditSupply, "ButtonEdit");
            ct.TranslateButton(ButtonDeleteSupply, "ButtonDelete");

            ct.TranslateButton(ValidateButton, "ButtonValidate");
            ct.TranslateButton(OrderButton, "ButtonOrder");
            ct.TranslateButton(SendInquiriesButton, "ButtonInquiry");
            ct.TranslateButton(MaxOrderButton, "ButtonMaxOrder");
            ct.TranslateButton(MissingOrderButton, "ButtonMissingOrder");
            ct.TranslateButton(ClearOrderButton, "ButtonClearOrder");

            ct.TranslateButton(CancelButton, "ButtonCancel");

            ct.TranslateCheckbox(CheckBoxShowOnlyRequestable, "ButtonShowOnlyRequestable", null);
            ct.TranslateCheckbox(CheckBoxShowInquiryDiffering, "ButtonShowInquiryDiffering", null);
            ct.TranslateCheckbox(CheckBoxShowOrderDiffering, "ButtonShowOrderDiffering", null);
            ct.TranslateCheckbox(CheckBoxShowMissing, "ButtonShowMissing", null);
            ct.TranslateCheckBoxToolTip(CheckBoxShowMissing, "InfoMessageShowMissing");

            ct.TranslateTextBlock(TextBlockHeadlinePlanningPositions, "PlanningPositions");
            ct.TranslateTextBlock(TextBlockHeadlineSupplies, "Supplies");

            ct.TranslateTextBlock(TextBlockNoSupplies, "InfoMessageNoSupplies");
        }

        #endregion

        #region Functions

        #region Refresh functions

        /// <summary>
        /// Remembers the selected rows and the sort order, and builds the proposal list if it does
        /// not exist yet. It then applies the filters, recalculates article quantities and rebuilds
        /// each proposal's supply rows. Finally it binds the rows and restores the selection and
        /// sorting. A splash screen covers the whole run.
        /// </summary>
        private void RefreshOrderProposals()
        {
            if (!_isInitialized)
            {
                return;
            }

            SplashScreenFactory.ShowSplashScreen();

            // Selected rows are remembered by position hashcode so the same rows can be found
            // again after rebinding.
            var selectedItems = DataGridOrderProposals.SelectedItems.Cast<SelectionHelper<Position>>().Select(sh => sh.Content.Hashcode).ToList();

            // The current sort descriptions are copied before the data is reassigned and added
            // back at the end. With no sort set, rows sort by Content.Pos ascending.
            SortDescriptionCollection sortDescriptions = new SortDescriptionCollection();

            foreach (SortDescription sd in DataGridOrderProposals.Items.SortDescriptions)
            {
                sortDescriptions.Add(new SortDescription(sd.PropertyName, sd.Direction));
            }

            if (sortDescriptions.Count == 0)
            {
                sortDescriptions.Add(new SortDescription("Content.Pos", ListSortDirection.Ascending));
            }

            List<string> processesWithInvalidOrderPositions = new List<string>();

            // The controller is asked only once. Later refreshes reuse the same items, which keeps
            // the quantities entered on them.
            if (_allOrderProposals == null)
            {
                if (_selectedPositions != null && _selectedPositions.Count > 0)
                {
                    _allOrderProposals = ProcessController.GetOrderProposalPositions(_dataCollection, _selectedPositions, ref processesWithInvalidOrderPositions);
                }
                else
                {
                    _allOrderProposals = ProcessController.GetOrderProposalPositionsForProcess(_dataCollection, _selectedProcesses, ref processesWithInvalidOrderPositions);
                }

                foreach (OrderProcessWindowItem item in _allOrderProposals)
                {
                    // Every proposal starts with a total of zero. The supply rows carry the actual
                    // amounts.
                    item.SelectedQuantity = 0;
                }
            }

            // Filtering works on this copy, so the master list keeps every proposal.
            List<OrderProcessWindowItem> listToDisplay = _allOrderProposals.ToList();

            var selectedGroups = SubGroupTreeViewUserControl.SelectedGroups;

            if (selectedGroups.Count > 0)
            {
                // A row stays when its position's SubGroupHashcode equals the hashcode of a
                // selected group. Null-conditional access means a position or group without a
                // hashcode compares as null.
                listToDisplay = listToDisplay.Where(p => selectedGroups.Select(g => g?.Hashcode).Contains(p?.Content?.SubGroupHashcode)).ToList();
            }

            // The checkbox states are saved before they are read, so the configuration matches the
            // filter that is being applied.
            SaveSettings();

            // The checkbox filters run one after another, so a row must pass every checked filter
            // to be shown.
            if (CheckBoxShowOnlyRequestable.IsChecked.Value)
            {
                listToDisplay = listToDisplay.Where(p => p.Content.IsRequestable).ToList();
            }

            if (CheckBoxShowOrderDiffering.IsChecked.Value)
            {
                // Keeps positions whose charged amount differs from the quantity already ordered.
                // For example, charged 10 and ordered 10 is hidden; ordered 7 is shown.
                listToDisplay = listToDisplay.Where(p => p.Content.ChargedAmount != p.Content.OrderedQuantity).ToList();
            }

            if (CheckBoxShowInquiryDiffering.IsChecked.Value)
            {
                // Judged on the supply rows the item holds at this point. On the first refresh
                // these come from the controller; after that they come from the previous rebuild
                // below.
                listToDisplay = listToDisplay.Where(p => AtLeastOneInquiryDifferent(p.Content, p.Content2)).ToList();
            }

            if (CheckBoxShowMissing.IsChecked.Value)
            {
                // Keeps positions not yet covered. For example, charged 10, ordered 4 and disposed
                // 3 gives 7 < 10, so the row is shown. With 6 disposed the sum is 10 and the row
                // is hidden.
                listToDisplay = listToDisplay.Where(p => p.Content.OrderedQuantity + p.Content.DisposedQuantity < p.Content.ChargedAmount).ToList();
            }

            // Case-insensitive substring match on the position name. Rows without a position are
            // dropped while this filter is active.
            if (!string.IsNullOrEmpty(TextBoxSearch.Text))
            {
                string searchText = TextBoxSearch.Text.ToLower();
                listToDisplay = listToDisplay.Where(p => p.Content != null && p.Content.Name.ToLower().Contains(searchText)).ToList();
            }

            // Collects each article summary once, so booked and coming quantities are calculated
            // once per article rather than once per row.
            List<ArticleSummary> usedArticleSummaries = new List<ArticleSummary>();

            foreach (var helper in listToDisplay)
            {
                usedArticleSummaries.AddUnique(helper.Content.ArticleSummary);
            }

            // Fetches the coming-quantity data for all collected summaries in one call, keyed by
            // summary hashcode. Note that it uses DataCollection.CurrentInstance rather than
            // _dataCollection.
            var comingQuantityHelpers = ArticleSummary.GetComingQuantityHelpers(DataCollection.CurrentInstance, usedArticleSummaries);

            foreach (ArticleSummary asum in usedArticleSummaries)
            {
                // Only mass articles get their booked and coming quantities recalculated. Their
                // hashcodes must be keys in the helper lookup.
                if (asum != null && asum.ManagementType == ArticleManagementType.MassArticle)
                {
                    asum.CalculatedBookedQuantity(comingQuantityHelpers[asum.Hashcode].ToList());
                    asum.CalculatedComingQuantity(comingQuantityHelpers[asum.Hashcode].ToList());
                }
            }

            foreach (OrderProcessWindowItem op in listToDisplay)
            {
                if (_dataCollection.IxriNoSettings.EnableOrderRelease)
                {
                    op.IsSelectable = false;
                    LabelReleasedPositions.Visibility = Visibility.Visible;
                    // The counts cover the whole master list, not just the filtered rows:
                    // requestable positions against all positions.
                    LabelReleasedPositions.Content = String.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageReleasedPositionsCount"), _allOrderProposals.ToList().Where(p => p.Content.IsRequestable).Count(), _allOrderProposals.Count);
                }
                else
                {
                    LabelReleasedPositions.Visibility = Visibility.Collapsed;
                }

                // Supply rows are rebuilt on every refresh from the supplies now on the article
                // summary, ordered by their Position. A supply added meanwhile therefore appears
                // with zero, and a deleted one disappears.
                List<SelectionHelper<Supply, Position, Warehouse, string>> helperSupplies = new List<SelectionHelper<Supply, Position, Warehouse, string>>();
                if (op.Content?.ArticleSummary?.Supplies != null)
                {
                    foreach (var supply in op.Content.ArticleSummary.Supplies.OrderBy(s => s.Position))
                    {
                        // The old row is matched by Supply reference. Its quantity, warehouse
                        // (Content3) and string value (Content4) carry over to the new row.
                        var existingEntry = op.Content2?.FirstOrDefault(sh => sh.Content == supply);
                        decimal amount = 0;
                        if (existingEntry != null)
                        {
                            amount = existingEntry.SelectedQuantity;
                        }

                        // Sets TargetCurrency on the shared Supply object. When several positions
                        // share a summary, the supply keeps the currency of the last position
                        // handled.
                        supply.TargetCurrency = op.Content.Currency;
                        SelectionHelper<Supply, Position, Warehouse, string> selectionHelper = new SelectionHelper<Supply, Position, Warehouse, string>();
                        selectionHelper.Content = supply;
                        selectionHelper.Content2 = op.Content;
                        selectionHelper.Content3 = existingEntry?.Content3;
                        selectionHelper.Content4 = existingEntry?.Content4;
                        if (amount > 0)
                        {
                            // A carried-over amount is raised to the supply's minimum quantity.
                            // For example, 3 with a minimum of 5 becomes 5, while 8 stays 8. An
                            // amount of zero is not raised and stays zero.
                            selectionHelper.SelectedQuantity = amount > supply.MinimumQuantity ? amount : supply.MinimumQuantity;
                            amount -= selectionHelper.SelectedQuantity;
                            if (amount < 0)
                            {
                                amount = 0;
                            }
                        }

                        helperSupplies.Add(selectionHelper);
                    }
                }

                op.Content2 = helperSupplies;

                // A row can be chosen when order release is off, when its process bypasses the
                // order workflow, or when the position is requestable. This overrides the false
                // set above.
                op.IsSelectable = !_dataCollection.IxriNoSettings.EnableOrderRelease || op.Content.Process.EnableOrderWorkflowBypass || op.Content.IsRequestable;
                // Positions without any supply are marked preselected.
                op.IsPreselected = helperSupplies.Count == 0;
            }

            DataGridControls.AssignDataToDataGrid(DataGridOrderProposals, listToDisplay);

            // If nothing was selected before, the first row is selected whenever any row can be
            // chosen. The selection handler ignores that row if it is itself not selectable.
            if (listToDisplay.Where(op => op.IsSelectable).Count() > 0 && selectedItems.Count == 0)
            {
                DataGridOrderProposals.SelectedIndex = 0;
            }

            if (listToDisplay.Count > 0 && selectedItems.Count > 0)
            {
                // Only the first row whose hashcode was previously selected is selected again,
                // even if several were selected before.
                var itemToSelect = listToDisplay.FirstOrDefault(sh => selectedItems.Contains(sh.Content.Hashcode));
                DataGridOrderProposals.SelectedItem = itemToSelect;
            }

            foreach (var sortedItem in sortDescriptions)
            {
                DataGridOrderProposals.Items.SortDescriptions.Add(sortedItem);
            }

            SplashScreenFactory.StopSplashScreen();
        }

        /// <summary>
        /// Assures that the order quantity of a centralized order position is the sum of all positions referencing it
        /// </summary>
        /// <param name="positions">All positsions of the current process</param>
        public static void CheckForCentralizedOrderPositions(Window owner, DataCollection dataCollection, StorableDictionary<Position> positions, List<PositionSubGroup> positionSubGroups)
        {
            // First pass: prompts for every position that uses a centralized order position but
            // has none yet. The loop runs over a snapshot taken with ToList.
            foreach (Position position in positions.ToList())
            {
                CheckForCentralizedOrderPositions(owner, dataCollection, position, positions, positionSubGroups);
            }

            // Second pass: each centralized position takes the sum of the charged amounts of the
            // positions pointing at it, their earliest planned installation date, and requestable
            // only if all of them are. Example: referencing amounts 4 and 6 give 10. With no
            // referencing positions the sum is 0, the date is the type's default, and All yields
            // true. The position is stored on every call.
            foreach (Position position in positions)
            {
                if (position.IsCentralizedOrderPosition)
                {
                    var positionsReferencingCurrent = positions.Where(p => p != position && p.UseCentralizedOrderPosition && p.CentralizedOrderPositionHashcode == position.Hashcode);
                    position.ChargedAmount = positionsReferencingCurrent.Sum(p => p.ChargedAmount);
                    position.PlannedInstallationDate = positionsReferencingCurrent.Select(p => p.PlannedInstallationDate).OrderBy(p => p).FirstOrDefault();
                    position.IsRequestable = positionsReferencingCurrent.All(p => p.IsRequestable);
                    position.HasChanged = true;
                    StoringProcessor.HandleStorable(position);
                }
            }
        }

        /// <summary>
        /// Opens the chooser modally, owned by the application's main window, only when the
        /// position is marked to use a centralized order position and has no hashcode for one. The
        /// dialog gets all positions and groups to choose from.
        /// </summary>
        public static void CheckForCentralizedOrderPositions(Window owner, DataCollection dataCollection, Position position, StorableDictionary<Position> allPositions, List<PositionSubGroup> positionSubGroups)
        {
            if (position.UseCentralizedOrderPosition && string.IsNullOrEmpty(position.CentralizedOrderPositionHashcode))
            {
                PositionChooseCentralizedOrderPositionHandler pcph = new PositionChooseCentralizedOrderPositionHandler(dataCollection);
                pcph.Owner = Application.Current.MainWindow;
                pcph.AllPositions = allPositions;
                pcph.AllGroups = positionSubGroups;
                pcph.AugmentForm(position);
                pcph.ShowDialog();
            }
        }

        /// <summary>
        /// Returns true as soon as one supply row's non-archived inquiry total differs from the
        /// position's charged amount, or the position has no cache entry. Each row is compared with
        /// the full charged amount. Example: charged 10 with two supplies, inquiries 10 on A and
        /// none on B; B sums to 0, so the result is true. A null or empty list returns false.
        /// </summary>
        private bool AtLeastOneInquiryDifferent(Position confirmationPosition, List<SelectionHelper<Supply, Position, Warehouse, string>> list)
        {
            if (list != null)
            {
                foreach (SelectionHelper<Supply, Position, Warehouse, string> sh in list)
                {
                    if (!_connectedPositions.ContainsKey(confirmationPosition))
                    {
                        return true;
                    }

                    decimal inquiryChargedAmount = _connectedPositions[confirmationPosition].Where(p => !p.Process.IsArchived && p.Process.ProcessVariation == ProcessVariation.Inquiry && p.SupplyHashcode == sh.Content.Hashcode).Sum(p => p.ChargedAmount);
                    if (inquiryChargedAmount != confirmationPosition.ChargedAmount)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// For each new row, copies the quantity from the old row with the same supply and position
        /// hashcodes. New rows without a match keep their own quantity.
        /// </summary>
        private void PreselectSupplyAmounts(List<SelectionHelper<Supply, Position>> oldHelperList, List<SelectionHelper<Supply, Position>> newHelperList)
        {
            foreach (SelectionHelper<Supply, Position> helper in newHelperList)
            {
                SelectionHelper<Supply, Position> newHelper = oldHelperList.FirstOrDefault(sh => sh.Content.Hashcode == helper.Content.Hashcode && sh.Content2.Hashcode == helper.Content2.Hashcode);
                if (newHelper != null)
                {
                    helper.SelectedQuantity = newHelper.SelectedQuantity;
                }
            }
        }

        /// <summary>
        /// Determines the disposal quantity for every order position
        /// </summary>
        private void AutoDispo()
        {
            // Works on every proposal, not only the filtered ones. Errors are logged, and the
            // splash screen is always stopped in finally.
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                if (_dataCollection != null && _selectedProcesses != null && _allOrderProposals != null)
                {
                    foreach (Position pos in _allOrderProposals.Select(h => h.Content))
                    {
                        // The article instance hashcodes currently on the position are passed by
                        // ref to AutoDisposal, which may change the list. The position's articles
                        // are then rebuilt from the list it leaves.
                        List<string> assignedAIs = new List<string>();
                        for (int i = 0; i < pos.Articles.Count; i++)
                        {
                            assignedAIs.Add(pos.Articles[i].Article.Hashcode);
                        }

                        ArticleSummary asum = pos.ArticleSummary;
                        // The summary's ChargedAmount is overwritten with this position's amount
                        // before disposal. A summary shared by several positions therefore carries
                        // each position's amount in turn.
                        asum.ChargedAmount = pos.ChargedAmount;
                        DisposalController.AutoDisposal(_dataCollection.Configuration, _dataCollection.Client, pos.WorkingDays, asum, true, ref assignedAIs, pos.Process);
                        pos.Articles.Clear();
                        for (int i = 0; i < assignedAIs.Count; i++)
                        {
                            // Each hashcode left in the list must exist in ArticleInstances. The
                            // indexer is used to look it up.
                            pos.Articles.Add(new PositionArticle(_dataCollection.ArticleInstances[assignedAIs[i]]));
                        }
                    }

                    // All selected processes are stored once, after every position has been
                    // disposed.
                    StoringProcessor.HandleStorable(_selectedProcesses);
                }
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Returns false when nothing changed, when an order would go to a supplier linked to a
        /// client, or when the user declines an overrun warning. Otherwise it creates the
        /// processes, connects and stores everything, sets CreatedProcesses and returns true. For
        /// orders it also runs AutoDispo.
        /// </summary>
        private bool CreateOrder(bool isInquiry)
        {
            SplashScreenFactory.ShowSplashScreen();

            Process projectProcess = null;
            if (_selectedProcesses != null && _selectedProcesses.Count >= 1)
            {
                // The first selected process acts as project process. Its client, working days,
                // name and data are used for the created processes, and its order status is
                // recalculated at the end.
                projectProcess = _selectedProcesses[0];
            }

            var helperList = _allOrderProposals;
            List<SelectionHelper<Supply, Position>> selectedSupplies = new List<SelectionHelper<Supply, Position>>();

            // With order changes enabled, empty quantities are first filled from the existing
            // orders or inquiries of the same kind. A run is refused as "nothing changed" when
            // no position has differences.
            if (_dataCollection.IxriNoSettings.EnableOrderChange)
            {
                ProcessVariation pv = isInquiry ? ProcessVariation.Inquiry : ProcessVariation.Order;
                bool differencesFound = false;
                foreach (var supplyHelper in _allOrderProposals)
                {
                    if (supplyHelper.Content2 != null)
                    {
                        foreach (SelectionHelper<Supply, Position> sh in supplyHelper.Content2)
                        {
                            if (sh.SelectedQuantity == 0)
                            {
                                // The linked sum here includes archived processes. Example: a row
                                // left at 0 with linked inquiries of 4 and 6 for its supply
                                // becomes 10. The indexer needs a cache entry for every proposal
                                // position.
                                sh.SelectedQuantity = _connectedPositions[supplyHelper.Content].Where(p => p.Process.ProcessVariation == pv && p.SupplyHashcode == sh.Content.Hashcode).Sum(p => p.ChargedAmount);
                            }
                        }
                    }

                    if (supplyHelper.Content2 != null)
                    {
                        foreach (SelectionHelper<Supply, Position> sh in supplyHelper.Content2)
                        {
                            decimal inquiryChargedAmount = _connectedPositions[supplyHelper.Content].Where(p => !p.Process.IsArchived && p.Process.ProcessVariation == pv && p.SupplyHashcode == sh.Content.Hashcode).Sum(p => p.ChargedAmount);

                            // A difference exists when the row's amount differs from the charged
                            // amount, or from the non-archived linked total, or when that total is
                            // zero. Example: charged 10, row 10 and linked 10 counts as unchanged;
                            // linked 0 counts as changed.
                            if (sh.SelectedQuantity != supplyHelper.Content.ChargedAmount || sh.SelectedQuantity != inquiryChargedAmount || inquiryChargedAmount == 0)
                            {
                                differencesFound = true;
                                continue;
                            }
                        }
                    }

                }

                if (!differencesFound)
                {
                    PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("MessageNothingChanged"), "");
                    return false;
                }
            }

            foreach (var supplyHelper in _allOrderProposals)
            {
                if (supplyHelper.Content2 != null)
                {
                    selectedSupplies.AddRange(supplyHelper.Content2);
                }
            }

            // Gathers rows from all proposals, including those hidden by filters, and keeps only
            // positive quantities.
            selectedSupplies = selectedSupplies.Where(h => h.SelectedQuantity > 0).ToList();

            // Orders, not inquiries, are refused if any chosen supply belongs to a supplier that
            // is recorded as the Supplier of a client.
            if (!isInquiry && DataCollection.CurrentInstance.Clients.Any(c => c.Supplier != null && selectedSupplies.Any(s => s.Content.SupplierHashcode == c.Supplier.Hashcode)))
            {
                PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.GetTranslation("InfoOrderNotPossible"));
                return false;
            }

            bool continueWithOrder = true;
            // First check: any single row above the remaining quantity, which is charged minus
            // ordered. Example: charged 10, ordered 6, remaining 4; a row of 5 is listed as "Pos:
            // Name (Supplier)". If the user answers No, nothing is created and false is returned.
            if (selectedSupplies.Any(helper => helper.SelectedQuantity > 0 && helper.SelectedQuantity > helper.Content2.ChargedAmount - helper.Content2.OrderedQuantity))
            {
                continueWithOrder = false;
                StringBuilder sb = new StringBuilder();
                foreach (SelectionHelper<Supply, Position> kvp in selectedSupplies)
                {
                    if (kvp.SelectedQuantity > 0 && kvp.SelectedQuantity > kvp.Content2.ChargedAmount - kvp.Content2.OrderedQuantity)
                    {
                        sb.AppendLine(String.Format("{2}: {0} ({1})", kvp.Content2.Name, kvp.Content.Supplier, kvp.Content2.PosColumn));
                    }
                }

                if (PopupControls.YesNoDialogue(Owner, _dataCollection.Configuration, String.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("MessageOrderAmountTooHighForInquiryAndOrder"), sb.ToString()), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineOrderAmountTooHigh")) == MessageBoxResult.Yes)
                {
                    continueWithOrder = true;
                    SplashScreenFactory.ShowSplashScreen();
                }
            }
            else if (!isInquiry && selectedSupplies.Any(kvp => kvp.Content2.ChargedAmount - kvp.Content2.OrderedQuantity < helperList.First(op => op.Content == kvp.Content2).Content2.Sum(helper => helper.SelectedQuantity)))
            {
                continueWithOrder = false;
                StringBuilder sb = new StringBuilder();
                foreach (var positionSupplyHelperList in _allOrderProposals)
                {
                    foreach (var supplyHelper in positionSupplyHelperList.Content2)
                    {
                        // A position is listed once for each of its supply rows while its total is
                        // too high.
                        if (positionSupplyHelperList.Content.ChargedAmount - positionSupplyHelperList.Content.OrderedQuantity < positionSupplyHelperList.Content2.Sum(helper => helper.SelectedQuantity))
                        {
                            sb.AppendLine(string.Format("{0}", positionSupplyHelperList.Content.Name));
                        }
                    }
                }

                if (PopupControls.YesNoDialogue(Owner, _dataCollection.Configuration, String.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("MessageOrderAmountTooHighForOrder"), sb.ToString()), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineOrderAmountTooHigh")) == MessageBoxResult.Yes)
                {
                    continueWithOrder = true;
                    SplashScreenFactory.ShowSplashScreen();
                }
            }

            if (continueWithOrder)
            {
                // Read before the processes are created. It decides whether the ordered positions
                // get their exchange factor frozen afterwards.
                bool saveWarehouseToPositionAfterCreation = CheckBoxFreezeExchangeFactor.IsChecked.Value;
                List<SelectionHelper<Supply, Position>> selectionHelperForInquiryChanges = new List<SelectionHelper<Supply, Position>>();
                // Splits the chosen rows: the returned list feeds the new processes, and the ref
                // list collects rows treated as inquiry changes, which are created one by one
                // below.
                List<SelectionHelper<Supply, Position>> processSupplyHelpers = ArticleController.GetSuppliesFromSelectionHelpers(selectedSupplies, ref selectionHelperForInquiryChanges);
                // Direct-delivery rows are grouped by the process of their position. Each group
                // becomes its own processes, using that process's client, shipping address and
                // working days, and is connected to it.
                var directDelivery = processSupplyHelpers.Where(s => s.SelectedQuantity > 0 && s.Content2.IsDirectDelivery).ToList().ToLookup(s => s.Content2.Process);

                // Both connectors collect connections across every CreateProcessesFromSupplies
                // call and are saved together once creation is done.
                BasicProcessConnector bpConnector = new BasicProcessConnector();
                BasicPositionConnector bpositionConnector = new BasicPositionConnector();
                List<Process> processes = new List<Process>();
                foreach (var group in directDelivery)
                {
                    var assignedProcesses = ProcessController.CreateProcessesFromSupplies(_dataCollection, group.Key.Client, group.ToList(), isInquiry ? ProcessVariation.Inquiry : ProcessVariation.Order, new List<ArticleInstance>(), WorkingDayController.ExtendedWorkingDays(_dataCollection, group.Key.WorkingDays, 2, 2), true, !isInquiry, projectProcess, group.Key.ShippingAddress, null, group.Key != null ? $"{group.Key.Identifier} | {group.Key.EventName}" : string.Empty, isInquiry, bpConnector, bpositionConnector, true, false, null);
                    processes.AddRange(assignedProcesses);

                    foreach (var process in assignedProcesses)
                    {
                        // Links each new process to the source process of its group with an Order
                        // connection.
                        bpConnector.Connect(group.Key, process, (con) => con.NodeConnectionType = ProcessNodeConnectionType.Order);
                    }
                }

                // All other rows go into one call with no shipping address. It uses the project
                // client, or the current client when there is no project, and the first selected
                // process's working days. With several selected processes the name is the
                // translated combined-order text.
                var remainingSelectionHelper = processSupplyHelpers.Where(s => s.SelectedQuantity > 0 && !s.Content2.IsDirectDelivery).ToList();
                string processName = _selectedProcesses != null && _selectedProcesses.Count > 1 ? _dataCollection.Configuration.TranslationCollection.GetTranslation("CombinedOrder") : projectProcess != null ? $"{projectProcess.Identifier} | {projectProcess.EventName}" : string.Empty;
                processes.AddRange(ProcessController.CreateProcessesFromSupplies(_dataCollection, projectProcess?.Client ?? _dataCollection.CurrentClient, remainingSelectionHelper, isInquiry ? ProcessVariation.Inquiry : ProcessVariation.Order, new List<ArticleInstance>(), WorkingDayController.ExtendedWorkingDays(_dataCollection, _selectedProcesses.First().WorkingDays, 2, 2), true, !isInquiry, projectProcess, null, null, processName, isInquiry, bpConnector, bpositionConnector, true, false, null));
                // Each inquiry-change row gets its own call. A shipping address is passed only for
                // direct delivery.
                foreach (var item in selectionHelperForInquiryChanges.Where(s => s.SelectedQuantity > 0).ToList())
                {
                    processes.AddRange(ProcessController.CreateProcessesFromSupplies(_dataCollection, projectProcess?.Client ?? _dataCollection.CurrentClient, new List<SelectionHelper<Supply, Position>>() { item }, isInquiry ? ProcessVariation.Inquiry : ProcessVariation.Order, new List<ArticleInstance>(), WorkingDayController.ExtendedWorkingDays(_dataCollection, item.Content2.WorkingDays, 2, 2), true, !isInquiry, projectProcess, item.Content2.IsDirectDelivery ? item.Content2.Process.ShippingAddress : null, null, item.Content2.Process != null ? $"{item.Content2.Process.Identifier} | {item.Content2.Process.EventName}" : string.Empty, isInquiry, bpConnector, bpositionConnector, true, false, null));
                }

                bpConnector.Save();
                bpositionConnector.Save();

                // Positions are picked by the proposal total, which TextBoxTextChanged, the max
                // command and SelectMissing keep as the sum of the rows. They are marked changed
                // and saved in bulk.
                if (saveWarehouseToPositionAfterCreation)
                {
                    foreach (var position in _allOrderProposals.Where(helper => helper.SelectedQuantity > 0).Select(helper => helper.Content))
                    {
                        position.HasChanged = true;
                        position.FreezeExchangeFactor = true;
                    }

                    Position.BulkSave(_dataCollection.Client, _allOrderProposals.Where(helper => helper.SelectedQuantity > 0).Select(helper => helper.Content));
                }

                // Only selected processes of variation Confirmation are recalculated. Approvals
                // and ordered quantities are recomputed, every position is flagged changed, and
                // the process is stored.
                foreach (Process process in _selectedProcesses)
                {
                    if (process.ProcessVariation == ProcessVariation.Confirmation)
                    {
                        ProcessController.CalculateProcessApprovals(_dataCollection, process);
                        OrderConnectionController.CalculatePositionOrderedQuantity(_dataCollection, process, process.Positions);
                        process.Positions.ForEach(pos => pos.HasChanged = true);
                        process.HasChanged = true;
                        StoringProcessor.HandleStorable(process);
                    }
                }

                // Only newly created order processes are checked for temporary articles before
                // they are stored.
                foreach (Process process in processes.Where(pr => pr.ProcessVariation == ProcessVariation.Order))
                {
                    ProcessController.CheckTemporaryArticlesInOrders(_dataCollection, process);
                    StoringProcessor.HandleStorable(process);
                }

                if (_dataCollection.IxriNoSettings.EnableOrderChange)
                {
                    ProcessController.ManageInquiryChange(_dataCollection, projectProcess, processes);
                }

                // Every created process, including inquiries, receives data copied from the
                // project process.
                foreach (Process newProcess in processes)
                {
                    ProcessController.CopyProcessData(_dataCollection, projectProcess, newProcess);
                }

                CreatedProcesses = processes.ToList();
                ProcessController.CalculateOrderStatus(_dataCollection, projectProcess);
                StoringProcessor.HandleStorable(projectProcess);

                // Refreshes the process grid in the tab manager so the new processes appear there.
                _tabManager.RefreshDataGrid("Process");

                if (!isInquiry)
                {
                    // Disposal runs after orders only. It covers every proposal position, not only
                    // those just ordered.
                    AutoDispo();
                }
            }

            SplashScreenFactory.StopSplashScreen(true);

            return continueWithOrder;
        }

        /// <summary>
        /// Validating an empty value against the InternalNote rule fails only when that field is
        /// required. In that case the verdict is reset and the rule is applied per row instead:
        /// every row with a positive quantity needs a non-blank Content4, and each failing row adds
        /// its position name to the error text.
        /// </summary>
        private bool FormIsValid()
        {
            bool isValid = true;
            StringBuilder sb = new StringBuilder();
            RequiredFieldValidationController.ValidateRequiredField("", OwnerType.Position, "InternalNote", ref sb, ref isValid);

            if (!isValid)
            {
                isValid = true;
                foreach (var positionSupplyHelperList in _allOrderProposals)
                {
                    if (positionSupplyHelperList.Content2 != null)
                    {
                        foreach (var supplyHelper in positionSupplyHelperList.Content2)
                        {
                            if (supplyHelper.SelectedQuantity > 0 && string.IsNullOrWhiteSpace(supplyHelper.Content4))
                            {
                                sb.AppendLine(supplyHelper.Content2.Name);
                                isValid = false;
                            }
                        }
                    }
                }
            }

            if (!isValid)
            {
                PopupControls.ErrorDialogue(this, _dataCollection.Configuration, sb.ToString(), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineInfo"));
            }

            return isValid;
        }

        /// <summary>
        /// Each supply row gets the position's open quantity minus what is already inquired for
        /// that supply, never below zero. Example: charged 10, disposed 2, ordered 3 and inquired 1
        /// gives 4. Every row of the position gets its own value, so two rows of 4 make a proposal
        /// total of 8.
        /// </summary>
        private void SelectMissing()
        {
            if (_allOrderProposals != null)
            {
                foreach (var positionSupplyHelperList in _allOrderProposals)
                {
                    if (positionSupplyHelperList.Content2 != null)
                    {
                        foreach (var supplyHelper in positionSupplyHelperList.Content2)
                        {
                            decimal inquiredQuantity = 0;
                            List<Position> connectedPositions = _connectedPositions.GetValueOrDefault(positionSupplyHelperList.Content);
                            if (connectedPositions != null)
                            {
                                inquiredQuantity = connectedPositions.Where(p => p.Process.ProcessVariation == ProcessVariation.Inquiry && p.SupplyHashcode == supplyHelper.Content.Hashcode).Sum(p => p.ChargedAmount);
                            }

                            decimal missingQuantity = positionSupplyHelperList.Content.ChargedAmount - positionSupplyHelperList.Content.DisposedQuantity - positionSupplyHelperList.Content.OrderedQuantity - inquiredQuantity;
                            if (missingQuantity < 0)
                            {
                                missingQuantity = 0;
                            }

                            supplyHelper.SelectedQuantity = missingQuantity;
                        }

                        positionSupplyHelperList.SelectedQuantity = positionSupplyHelperList.Content2.Sum(h => h.SelectedQuantity);
                    }
                }

                DataGridOrderProposals.Items.Refresh();
                DataGridOrderProposalsAvailableSuppliers.Items.Refresh();
            }
        }
        #endregion

        #region CommandBindings

        /// <summary>
        /// Binds each command to its handler and, for order, inquiry and the three supply commands,
        /// to a CanExecute check. It assigns each command to its button and maps Escape to cancel.
        /// </summary>
        private void HandleCommandBindings()
        {
            #region CommandEditProcess

            CommandBinding cbEditProcess = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed);
            this.CommandBindings.Add(cbEditProcess);
            this.EditProcessButton.Command = CommandEditProcess;

            #endregion

            #region CommandOrder

            CommandBinding cbOrder = new CommandBinding(CommandOrder, CommandOrder_Executed, CanCreateOrder);
            this.CommandBindings.Add(cbOrder);
            this.OrderButton.Command = CommandOrder;
            #endregion

            #region CommandInquiry

            CommandBinding cbInquiry = new CommandBinding(CommandInquiry, CommandInquiry_Executed, CanCreateOrder);
            this.CommandBindings.Add(cbInquiry);
            this.SendInquiriesButton.Command = CommandInquiry;
            #endregion            

            #region CommandMaxOrder

            CommandBinding cbMaxOrder = new CommandBinding(CommandMaxOrder, CommandMaxOrder_Executed);
            this.CommandBindings.Add(cbMaxOrder);
            this.MaxOrderButton.Command = CommandMaxOrder;
            #endregion

            #region CommandMissingOrder

            CommandBinding cbMissingOrder = new CommandBinding(CommandMissingOrder, CommandMissingOrder_Executed);
            this.CommandBindings.Add(cbMissingOrder);
            this.MissingOrderButton.Command = CommandMissingOrder;
            #endregion

            #region CommandClearOrder

            CommandBinding cbClearOrder = new CommandBinding(CommandClearOrder, CommandClearOrder_Executed);
            this.CommandBindings.Add(cbClearOrder);
            this.ClearOrderButton.Command = CommandClearOrder;
            #endregion            

            #region CommandNewSupply

            CommandBinding cbNewSupply = new CommandBinding(CommandNewSupply, CommandNewSupply_Executed, CanAddSupply);
            this.CommandBindings.Add(cbNewSupply);
            this.ButtonNewSupply.Command = CommandNewSupply;
            #endregion

            #region CommandValidate

            CommandBinding cbValidate = new CommandBinding(CommandValidate, CommandValidate_Executed);
            this.CommandBindings.Add(cbValidate);
            this.ValidateButton.Command = CommandValidate;
            #endregion

            #region CommandEditSupply

            CommandBinding cbEditSupply = new CommandBinding(CommandEditSupply, CommandEditSupply_Executed, CanEditSupply);
            this.CommandBindings.Add(cbEditSupply);
            this.ButtonEditSupply.Command = CommandEditSupply;
            #endregion

            #region CommandDeleteSupply

            CommandBinding cbDeleteSupply = new CommandBinding(CommandDeleteSupply, CommandDeleteSupply_Executed, CanDeleteSupply);
            this.CommandBindings.Add(cbDeleteSupply);
            this.ButtonDeleteSupply.Command = CommandDeleteSupply;
            #endregion

            #region CommandCancel

            CommandBinding cbCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cbCancel);
            this.CancelButton.Command = CommandCancel;
            #endregion

            this.AddKeyGesture(Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// True only with exactly one selected row and the PROCESS/EDIT right.
        /// </summary>
        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridOrderProposals.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        /// <summary>
        /// Needs a selected proposal row and the SUPPLIERARTICLE/CREATE right.
        /// </summary>
        private void CanAddSupply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridOrderProposals.SelectedItem != null && DataGridOrderProposals.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "CREATE");
        }

        /// <summary>
        /// Needs a selected proposal row, a selected supply row and the SUPPLIERARTICLE/EDIT right.
        /// </summary>
        private void CanEditSupply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridOrderProposals.SelectedItem != null && DataGridOrderProposalsAvailableSuppliers.SelectedItem != null && DataGridOrderProposals.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "EDIT");
        }

        /// <summary>
        /// Needs a selected proposal row, a selected supply row and the SUPPLIERARTICLE/DELETE
        /// right.
        /// </summary>
        private void CanDeleteSupply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridOrderProposals.SelectedItem != null && DataGridOrderProposalsAvailableSuppliers.SelectedItem != null && DataGridOrderProposals.SelectedItem != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "DELETE");
        }

        /// <summary>
        /// Shared by the order and inquiry commands. It depends only on the PROCESS/CREATE right.
        /// </summary>
        private void CanCreateOrder(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE");
        }

        /// <summary>
        /// Edits the selected supply in a modal SupplyHandler. On save, the first supply returned
        /// is marked changed and stored, then the proposals are refreshed. Errors are logged.
        /// </summary>
        private void CommandEditSupply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridOrderProposalsAvailableSuppliers.SelectedItem != null)
                {
                    var supply = (DataGridOrderProposalsAvailableSuppliers.SelectedItem as SelectionHelper<Supply>).Content;

                    SupplyHandler eh = new SupplyHandler(_dataCollection, supply);
                    eh.Owner = this;
                    eh.ShowDialog();
                    if (eh.Saved)
                    {
                        var lastSupply = eh.Supplies.FirstOrDefault();
                        if (lastSupply != null)
                        {
                            lastSupply.HasChanged = true;
                            StoringProcessor.HandleStorable(lastSupply);
                            RefreshOrderProposals();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Validates every selected process and recalculates its summary reservations, then redraws
        /// the rows. The splash screen is stopped in finally even if validation throws.
        /// </summary>
        private void CommandValidate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                foreach (var process in _selectedProcesses)
                {
                    ValidationController.Validate(_dataCollection.Configuration, _dataCollection.Client, process, process.ProcessType, process.ProcessVariation, process.Positions, process.Person, _dataCollection.ArticleInstances, _dataCollection.TransportCollection, process.ProcessDiscount, process.EventCountry);
                    ValidationController.CalculateSummaryReservationsForPositions(_dataCollection, process, process.Positions, process.ProcessVariation);
                }
                DataGridOrderProposals.Items.Refresh();
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Requires a selected position with an article summary. The source-article chooser is
        /// disabled and dimmed so the new supply stays on that summary. On save, the supplies are
        /// added once each to the summary and to the global list, both are stored, and the refresh
        /// shows them as rows with zero.
        /// </summary>
        private void CommandNewSupply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var articleSummary = (DataGridOrderProposals.SelectedItem as SelectionHelper<Position>)?.Content?.ArticleSummary;
                if (articleSummary != null)
                {
                    SupplyHandler eh = new SupplyHandler(_dataCollection);
                    eh.PreselectSummary(articleSummary);
                    eh.ImageChooseSourceArticle.IsEnabled = false;
                    eh.ImageChooseSourceArticle.Opacity = 0.5;
                    eh.Owner = this;
                    eh.ShowDialog();
                    if (eh.Saved)
                    {
                        articleSummary.Supplies.AddUniqueRange(eh.Supplies);
                        StoringProcessor.HandleStorable(articleSummary);
                        StoringProcessor.HandleStorable(eh.Supplies);
                        _dataCollection.Supplies.AddUniqueRange(eh.Supplies);
                        RefreshOrderProposals();
                    }
                }
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Runs only after the delete dialog returns OK. The supply is removed from its summary and
        /// from the global list, kept in the summary's RemovedSupplies, and the summary is stored
        /// before the rows are rebuilt.
        /// </summary>
        private void CommandDeleteSupply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, OwnerType.Supply.DisplayName) == MessageBoxResult.OK)
                {
                    var articleSummary = (DataGridOrderProposals.SelectedItem as SelectionHelper<Position>)?.Content?.ArticleSummary;
                    var supply = (DataGridOrderProposalsAvailableSuppliers.SelectedItem as SelectionHelper<Supply>).Content;
                    if (articleSummary != null && supply != null)
                    {
                        articleSummary.HasChanged = true;
                        supply.HasChanged = true;
                        articleSummary.Supplies.Remove(supply);
                        if (_dataCollection.Supplies.Contains(supply))
                        {
                            _dataCollection.Supplies.Remove(supply);
                        }

                        articleSummary.RemovedSupplies.Add(supply);
                        StoringProcessor.HandleStorable(articleSummary);
                        RefreshOrderProposals();
                    }
                }
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Creates inquiries and closes the window only when CreateOrder returns true. Errors are
        /// logged.
        /// </summary>
        private void CommandInquiry_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CreateOrder(true))
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Opens the process of the selected row through EditProcess. Errors are logged.
        /// </summary>
        private void CommandEditProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                EditProcess();
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Requires proposals and a valid form. If any optional position exists and the user
        /// answers No, the supply rows of every optional position are zeroed so they are not
        /// ordered. Yes keeps them. The window closes only on success, and finally stops the splash
        /// screen in every case.
        /// </summary>
        private void CommandOrder_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_allOrderProposals != null && FormIsValid())
                {
                    if (_allOrderProposals.Count(s => s.Content.OptionalPosition) > 0 && PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("OrderOptionalPositionsContent"), _dataCollection.Configuration.TranslationCollection.GetTranslation("OrderOptionalPositionsHeadline")) == MessageBoxResult.No)
                    {
                        foreach (var positionSupplyHelperList in _allOrderProposals)
                        {
                            if (positionSupplyHelperList.Content.OptionalPosition)
                            {
                                positionSupplyHelperList.Content2.ForEach(sh => sh.SelectedQuantity = 0);
                            }
                        }
                    }

                    SplashScreenFactory.ShowSplashScreen();
                    if (CreateOrder(false))
                    {
                        SplashScreenFactory.StopSplashScreen();
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Sets every supply row of every proposal to the position's full charged amount, then sets
        /// each proposal total to the sum of its rows. Example: charged 10 with two supplies gives
        /// 10 and 10, a total of 20, which the overrun checks in CreateOrder then report.
        /// </summary>
        private void CommandMaxOrder_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_allOrderProposals != null)
                {
                    SplashScreenFactory.ShowSplashScreen();
                    foreach (var positionSupplyHelperList in _allOrderProposals)
                    {
                        if (positionSupplyHelperList.Content2 != null)
                        {
                            foreach (var supplyHelper in positionSupplyHelperList.Content2)
                            {
                                supplyHelper.SelectedQuantity = positionSupplyHelperList.Content.ChargedAmount;
                            }
                        }
                    }

                    foreach (var positionSupplyHelperList in _allOrderProposals)
                    {
                        if (positionSupplyHelperList.Content2 != null)
                        {
                            positionSupplyHelperList.SelectedQuantity = positionSupplyHelperList.Content2.Sum(h => h.SelectedQuantity);
                        }
                    }

                    DataGridOrderProposals.Items.Refresh();
                    DataGridOrderProposalsAvailableSuppliers.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Sets every supply row of every proposal to zero and redraws both grids. The splash
        /// screen is stopped in finally.
        /// </summary>
        private void CommandClearOrder_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_allOrderProposals != null)
                {
                    SplashScreenFactory.ShowSplashScreen();
                    foreach (var positionSupplyHelperList in _allOrderProposals)
                    {
                        if (positionSupplyHelperList.Content2 != null)
                        {
                            foreach (var supplyHelper in positionSupplyHelperList.Content2)
                            {
                                supplyHelper.SelectedQuantity = 0;
                            }
                        }
                    }

                    DataGridOrderProposals.Items.Refresh();
                    DataGridOrderProposalsAvailableSuppliers.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion

        #endregion

        #region Events

        #region TextBox TextChanged

        /// <summary>
        /// Attaches positive-decimal validation to each amount text box when it loads.
        /// </summary>
        private void TextBoxLoaded(object sender, RoutedEventArgs e)
        {
            ValidationController.EnableTextBoxValidationPositiveDecimal(sender as TextBox);
        }

        /// <summary>
        /// Parses the text, caps it at the position's charged amount, and rounds to a whole number
        /// when the summary does not allow decimal quantities. It writes the result back with two
        /// decimals. Example: charged 5 and typed 7.6 gives 5; typed 2.4 on a whole-unit article
        /// gives 2.
        /// </summary>
        private void TextBoxTextChanged(object sender, RoutedEventArgs e)
        {
            var tB = sender as TextBox;
            var sh = tB.DataContext as SelectionHelper<Supply, Position>;
            decimal amount = tB.Text.ToDecimal();
            if (amount > sh.Content2.ChargedAmount)
            {
                amount = sh.Content2.ChargedAmount;
            }

            sh.SelectedQuantity = amount;
            if (!sh.Content.Summary.CanUseDecimalQuantities())
            {
                sh.SelectedQuantity = Math.Round(sh.SelectedQuantity);
            }

            tB.Text = sh.SelectedQuantity.ToString("N2");

            // Updates the selected proposal's total from its rows and recomputes IsSelectable for
            // all proposals with the same rule as RefreshOrderProposals.
            if (DataGridOrderProposals.SelectedItem is OrderProcessWindowItem gridItem)
            {
                gridItem.SelectedQuantity = gridItem.Content2.Sum(helper => helper.SelectedQuantity);

                foreach (OrderProcessWindowItem op in _allOrderProposals)
                {
                    op.IsSelectable = !_dataCollection.IxriNoSettings.EnableOrderRelease || op.Content.Process.EnableOrderWorkflowBypass || op.Content.IsRequestable;
                }

                DataGridOrderProposals.Items.Refresh();
            }
        }
        #endregion

        /// <summary>
        /// Also called with null arguments by the supplier and warehouse combo boxes to reapply the
        /// supplier filter. Errors are logged.
        /// </summary>
        private void DataGridOrderProposals_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Returns without touching the supply grid when no row is selected or the row
                // cannot be chosen, so the grid keeps showing the previous rows.
                if (DataGridOrderProposals.SelectedItem == null || !(DataGridOrderProposals.SelectedItem as OrderProcessWindowItem).IsSelectable)
                {
                    return;
                }

                OrderProcessWindowItem item = (OrderProcessWindowItem)DataGridOrderProposals.SelectedItem;
                DataGridOrderProposalsAvailableSuppliers.ItemsSource = null;
                // SelectedIndex -1 (nothing chosen) and 0 (the first entry) both show every supply
                // row. Any later entry keeps only rows whose supplier equals the chosen person.
                if (ComboBoxSupplier.SelectedIndex < 1)
                {
                    DataGridOrderProposalsAvailableSuppliers.ItemsSource = item.Content2;
                }
                else
                {
                    DataGridOrderProposalsAvailableSuppliers.ItemsSource = item.Content2.Where(x => x.Content.Supplier == (Person)ComboBoxSupplier.SelectedItem);
                }

                if (DataGridOrderProposals.SelectedItem != null && DataGridOrderProposals.SelectedItem.GetType() == typeof(OrderProcessWindowItem))
                {
                    OrderProcessWindowItem item2 = (OrderProcessWindowItem)DataGridOrderProposals.SelectedItem;

                    if (item2.Content != null && item2.Content.GetType() == typeof(Position))
                    {
                        Position pos = item2.Content;
                        // If the article process overview tab is open, it is updated with the
                        // selected position's process, article and working days.
                        if (pos != null && pos.Process != null && TabManager.GetInstantiatedTabManager().IsOpen(TabManagerTabs.AdditionalWorkspaceArticleProcessOverview))
                        {
                            TabManager.GetInstantiatedTabManager().AdditionalWorkspaceArticleProcessOverviewUserControlInstance.AugmentForm(pos.Process, pos?.ArticleSummary, pos.Process.ProcessType, pos?.WorkingDays, pos.Process.RevisionBaseName, pos.Process.Revision, String.Format(_dataCollection.GetTranslation("InformationMessageArticleProcessOverview"), pos?.Pos, pos.Process.Identifier));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Opens the process only when the element under the mouse is inside a data grid row. This
        /// excludes headers and empty space.
        /// </summary>
        private void DataGridOrderProposals_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var element = e.MouseDevice.DirectlyOver as FrameworkElement;
                if (element != null && element is FrameworkElement && element.FindAncestor<DataGridRow>() != null)
                {
                    EditProcess();
                }
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Opens the process of the selected row's position, unless another window already shows a
        /// process with the same hashcode. In that case an error dialog is shown.
        /// </summary>
        private void EditProcess()
        {
            if (DataGridOrderProposals.SelectedItem != null && DataGridOrderProposals.SelectedItem.GetType() == typeof(OrderProcessWindowItem))
            {
                OrderProcessWindowItem item = (OrderProcessWindowItem)DataGridOrderProposals.SelectedItem;

                if (item.Content != null && item.Content.GetType() == typeof(Position))
                {
                    Position pos = item.Content;
                    if (pos.Process != null)
                    {
                        Process process = pos.Process;
                        if (!WindowIsOpened(process))
                        {
                            ProcessHandlerManager.Instance.OpenProcess(this, _dataCollection, process);
                        }
                        else
                        {
                            PopupControls.ErrorDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageAlreadyOpenedProcessHandler"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleAlreadyOpenedProcessHandler"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks every open window that handles processes and compares the hashcode of its current
        /// process. It locks the window collection's SyncRoot while enumerating it.
        /// </summary>
        private bool WindowIsOpened(Process process)
        {
            bool handlerIsOpen = false;
            lock (Application.Current.Windows.SyncRoot)
            {
                foreach (Window window in Application.Current.Windows)
                {
                    IStorableHandler<Process> windowComparer = window as IStorableHandler<Process>;
                    if (windowComparer != null && windowComparer.CurrentStorable != null && windowComparer.CurrentStorable.Hashcode == process.Hashcode)
                    {
                        handlerIsOpen = true;
                        break;
                    }
                }
            }

            return handlerIsOpen;
        }

        /// <summary>
        /// Each filter checkbox rebuilds the displayed rows from the master list. Errors are
        /// logged.
        /// </summary>
        private void CheckBoxFilter_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshOrderProposals();
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// A change in the subgroup tree view reruns the group filter. Errors are logged.
        /// </summary>
        private void TreeView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                RefreshOrderProposals();
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Runs the text search. Errors are logged.
        /// </summary>
        private void ButtonSearchMini_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshOrderProposals();
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        private void ButtonResetMini_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only clears the text. The list is refreshed on the next search or refresh.
                TextBoxSearch.Text = string.Empty;
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        private void TextBoxSearch_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Pressing Return in the search box runs the search.
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    RefreshOrderProposals();
                }
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Reapplies the supplier filter to the supply rows of the selected proposal.
        /// </summary>
        private void ComboBoxSupplier_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                DataGridOrderProposals_SelectionChanged(null, null);
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Every supply row of every proposal gets the chosen warehouse as Content3, replacing any
        /// earlier value. The supply grid is then reloaded.
        /// </summary>
        private void ComboBoxTargetWarehouse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                foreach (var positionSupplyHelperList in _allOrderProposals)
                {
                    if (positionSupplyHelperList != null && positionSupplyHelperList.Content2 != null)
                    {
                        foreach (var supplyHelper in positionSupplyHelperList.Content2)
                        {
                            supplyHelper.Content3 = ComboBoxTargetWarehouse.SelectedItem as Warehouse;
                        }
                    }
                }

                DataGridOrderProposals_SelectionChanged(null, null);
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Fills the supply rows with the missing quantities via SelectMissing while the splash
        /// screen is shown.
        /// </summary>
        private void CommandMissingOrder_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                SelectMissing();
                SplashScreenFactory.StopSplashScreen();
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Bound to the cancel command and, through it, to Escape. Closes the window without
        /// creating anything.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Stops the splash screen that may still be showing from construction, and brings the
        /// window to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Hands focus back to the owner window, if there is one.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex?.Log();
            }
        }

        /// <summary>
        /// Loads the order-type process network of the process and takes its island, meaning every
        /// process reachable through order connections, without the process itself. It loads their
        /// positions, then the order-type position network over those positions plus the process's
        /// own. Each own position gets the positions on the other end of its connections, in either
        /// direction, where that end belongs to a process. Example: a position linked to one
        /// inquiry position and one order position gets both.
        /// </summary>
        private void LoadConnectionCache(Process process)
        {
            List<Position> allPositions = new List<Position>();
            ProcessNodeNetworkStorer pnns = new ProcessNodeNetworkStorer(_dataCollection.Client);
            BasicNodeNetworkController<Process, ProcessNodeConnection> bnnc = new BasicNodeNetworkController<Process, ProcessNodeConnection>();
            pnns.Load(process, ProcessNodeConnectionType.Order);
            List<Process> relevantProcesses = bnnc.GetIslandForNode(pnns.NodeNetwork, process).Nodes.Where(p => p != null && p != process).ToList();
            Position.LoadPositionsForProcesses(_dataCollection.Configuration, _dataCollection.Client, relevantProcesses, false, false, true);

            foreach (Process rProcess in relevantProcesses)
            {
                allPositions.AddUniqueRange(rProcess.Positions);
            }

            allPositions.AddUniqueRange(process.Positions);

            PositionNodeNetworkStorer pnnsPosition = new PositionNodeNetworkStorer(_dataCollection.Client);
            pnnsPosition.Load(allPositions, PositionNodeConnectionType.Order);
            BasicNodeNetworkController<Position, PositionNodeConnection> posNodeController = new BasicNodeNetworkController<Position, PositionNodeConnection>();

            foreach (Position pos in process.Positions)
            {
                _connectedPositions.Add(pos, new List<Position>());
                var connections = posNodeController.GetConnectionsForNode(pnnsPosition.NodeNetwork, pos).ToList();
                foreach (PositionNodeConnection nc in connections.Where(nc => nc.Node1 == pos && nc.Node2 != null && nc.Node2.Process != null))
                {
                    _connectedPositions[pos].Add(nc.Node2);
                }

                foreach (PositionNodeConnection nc in connections.Where(nc => nc.Node2 == pos && nc.Node1 != null && nc.Node1.Process != null))
                {
                    _connectedPositions[pos].Add(nc.Node1);
                }
            }
        }
        #endregion
    }
}
