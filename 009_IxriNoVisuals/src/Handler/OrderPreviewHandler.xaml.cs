/*
 * Builds an order preview for one process and turns the user's choices into new order processes.
 * AugmentForm must run after construction: it loads the processes linked to the given process by
 * order connections and groups their orderable positions into one row per supplier. It also builds
 * the position network that CheckForOverorderedPositions and Save read later. The user picks a
 * quantity for each position in the lower grid. Save then creates order processes from the chosen
 * supplies, connects them to the main process, adds reminders, shows a result dialog, recalculates
 * order statuses and stores the main process.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für OrderPreviewHandler.xaml
    /// </summary>
    public partial class OrderPreviewHandler : Window
    {
        #region Constructor

        /// <summary>
        /// InitializeComponent has to run before Initialize, because Initialize binds commands to
        /// the named buttons and translates the XAML controls. The grids stay empty until
        /// AugmentForm is called.
        /// </summary>
        public OrderPreviewHandler(DataCollection dataCollection, ITabManager tabManager)
        {
            InitializeComponent();
            Initialize(dataCollection, tabManager);
        }

        /// <summary>
        /// The translator is fetched before TranslateControls runs, since every text there is
        /// looked up through it.
        /// </summary>
        private void Initialize(DataCollection dataCollection, ITabManager tabManager)
        {
            _dataCollection = dataCollection;
            _tabManager = tabManager;
            _controlTranslator = ControlTranslator.Instance(_dataCollection);

            this.HandleCommandBindings();

            this.TranslateControls();
        }

        /// <summary>
        /// Each control gets its text by translation key. Both no-data labels use the same key.
        /// </summary>
        private void TranslateControls()
        {
            this.Title = _controlTranslator.TranslateCode("TitleOrderPreview");
            _controlTranslator.TranslateLabel(LabelProcess, "FormProcess", null);
            _controlTranslator.TranslateTextBlock(LabelHeadlineSupplier, "HeadlineSupplier");
            _controlTranslator.TranslateTextBlock(LabelHeadlineSupplyPositionsForSupplier, "HeadlinePositionsForSupplier");
            _controlTranslator.TranslateLabel(NoDataLabel, "NoDataFound", null);
            _controlTranslator.TranslateLabel(NoDataLabelPositions, "NoDataFound", null);
            _controlTranslator.TranslateButton(ButtonOrder, "ButtonOrder");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonClose");
        }

        #endregion

        #region FIELDS AND PROPERTIES

        /// <summary>
        /// Set by AugmentForm and read by RefreshDataGrid, CheckForOverorderedPositions and Save,
        /// so it must be set before any of them run.
        /// </summary>
        public Process Process { get; set; }
        /// <summary>
        /// Becomes true when the window closes itself during AugmentForm: when no supplier row
        /// remains, or when the over-order check returns false. Callers can read it right after
        /// AugmentForm.
        /// </summary>
        public bool IsClosing { get; private set; }

        /// <summary>
        /// Set only on the last step of Save, so it stays false after Cancel or a failed save.
        /// </summary>
        public bool Saved { get; private set; }

        public bool HasCreatedOrder { get; private set; }

        public List<Position> inquirys;

        /// <summary>
        /// Both are created in RefreshDataGrid over the positions of the main process and its
        /// connected processes. CheckForOverorderedPositions filters this network to order
        /// connections, and Save reads the same filtered network afterwards.
        /// </summary>
        private BasicNodeNetworkController<Position, PositionNodeConnection> _positionController;
        private PositionNodeNetworkStorer _positionStorer;
        /// <summary>
        /// Holds the other processes in the main process's order island, with the main process and
        /// null nodes removed.
        /// </summary>
        private List<Process> _connectedProcesses;

        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;
        private ITabManager _tabManager;

        #endregion

        #region COMMANDING

        /// <summary>
        /// Only the edit, save and cancel commands are attached to buttons here. All five get
        /// window-level bindings in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandSelectAll = new RoutedCommand();
        public RoutedCommand CommandUnselectAll = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// CanOrder guards CommandSave, so the Order button, Ctrl+S and Ctrl+Enter are all disabled
        /// without the release right. Escape runs the same close as the Cancel button.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cbEditProcess = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed);
            this.CommandBindings.Add(cbEditProcess);
            ButtonEditProcess.Command = CommandEditProcess;

            CommandBinding cbSelectAll = new CommandBinding(CommandSelectAll, CommandSelectAll_Executed);
            this.CommandBindings.Add(cbSelectAll);

            CommandBinding cbUnselectAll = new CommandBinding(CommandUnselectAll, CommandUnselectAll_Executed);
            this.CommandBindings.Add(cbUnselectAll);

            CommandBinding cbOrder = new CommandBinding(CommandSave, CommandSave_Executed, CanOrder);
            this.CommandBindings.Add(cbOrder);
            ButtonOrder.Command = CommandSave;

            CommandBinding cbCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(cbCancel);
            ButtonCancel.Command = CommandCancel;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Saving is allowed only when the user's combined rights bitmask grants ORDERRELEASE on
        /// PROCESS. WPF re-evaluates this whenever it requeries command state.
        /// </summary>
        private void CanOrder(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ORDERRELEASE");
        }

        #endregion

        #region EVENTHANDLER

        /// <summary>
        /// Does nothing until AugmentForm has set Process. Otherwise it passes this window and the
        /// process to the tab manager for editing.
        /// </summary>
        private void CommandEditProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Process != null)
                {
                    _tabManager.EditObject(this, _dataCollection, Process);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Acts only on the supplier row selected in the upper grid. Each position's selected
        /// quantity is set to its charged amount cast to int, so 3.0 becomes 3.
        /// </summary>
        private void CommandSelectAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    foreach (var content in (DataGrid.SelectedItem as SelectionHelper<OrderPreviewHelper, List<SelectionHelper<Position>>>).Content2)
                    {
                        if (content.Content != null)
                        {
                            content.SelectedQuantity = (int)content.Content.ChargedAmount;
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
        /// A quantity of zero drops the position from Save, which keeps only helpers with
        /// SelectedQuantity above zero.
        /// </summary>
        private void CommandUnselectAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    foreach (var content in (DataGrid.SelectedItem as SelectionHelper<OrderPreviewHelper, List<SelectionHelper<Position>>>).Content2)
                    {
                        if (content.Content != null)
                        {
                            content.SelectedQuantity = 0.0M;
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
        /// Closes without saving, so Saved stays false.
        /// </summary>
        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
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
        /// The window closes only when Save returns true. If Save throws, the exception is logged
        /// and the window stays open.
        /// </summary>
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region DataGrid

        /// <summary>
        /// The columns are cleared first so that repeated calls don't stack duplicate columns. The
        /// supplier grid uses the order-preview column set and the position grid uses the
        /// rental-position column set.
        /// </summary>
        private void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            DataGridPositions.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.SelectableOrderPreviewColumns, true, 0);
            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.SelectableRentalPositionColumns, true, 0);
        }

        /// <summary>
        /// Entry point after the constructor. If the over-order check returns false, IsClosing is
        /// set and the window closes.
        /// </summary>
        public void AugmentForm(Process storable)
        {
            this.Process = storable;

            // Process
            this.TextBoxProcessValue.Text = storable.ToString();
            InitializeDataGrid();

            // Must come before CheckForOverorderedPositions, because it creates _positionStorer
            // and _positionController, which that check dereferences.
            this.RefreshDataGrid();

            if (CheckForOverorderedPositions() == false)
            {
                this.IsClosing = true;
                // Bestellung abbrechen!
                this.Close();
                return;
            }
        }

        /// <summary>
        /// One entry per supplier. Content holds that supplier's summary and Content2 the
        /// selectable positions.
        /// </summary>
        public List<SelectionHelper<OrderPreviewHelper, List<SelectionHelper<Position>>>> OrderPreviews { get; set; }

        private void RefreshDataGrid()
        {
            List<Position> collectiveProcessPositionList = new List<Position>();

            ProcessNodeNetworkStorer processNodeStorer = new ProcessNodeNetworkStorer(_dataCollection.Client);
            var processNodeController = new BasicNodeNetworkController<Process, ProcessNodeConnection>();

            // Only connections of type Order are loaded, so the island below follows order links
            // only.
            processNodeStorer.Load(Process, ProcessNodeConnectionType.Order);

            // The island is every process reachable from Process through those links. Removing
            // Process itself leaves only the counterpart processes, which are grouped by supplier
            // below.
            _connectedProcesses = processNodeController
                .GetIslandForNode(processNodeStorer.NodeNetwork, Process)
                .Nodes.Where(p => p != null && p != Process)
                .ToList();

            // Each connected process is loaded and augmented before use, and its positions are
            // added without duplicates. Their TargetCurrency is set to the main process's currency
            // before the supplier totals are summed.
            foreach (var proc in this._connectedProcesses)
            {
                proc.Load();
                proc.AugmentAll(_dataCollection);
                collectiveProcessPositionList.AddUniqueRange(proc.Positions);
                proc.Positions.ForEach((pos) => {
                    pos.TargetCurrency = Process.Currency;
                });
            }
            // The main process's positions are added as well, so the position network covers both
            // ends of each order connection.
            collectiveProcessPositionList.AddUniqueRange(Process.Positions);

            this._positionStorer = new PositionNodeNetworkStorer(_dataCollection.Client);
            // Loads the position network for all collected positions, restricted to order
            // connections.
            this._positionStorer.Load(collectiveProcessPositionList, PositionNodeConnectionType.Order);

            this._positionController = new BasicNodeNetworkController<Position, PositionNodeConnection>();

            OrderPreviews = new List<SelectionHelper<OrderPreviewHelper, List<SelectionHelper<Position>>>>();

            // Processes sharing a person SourceHashcode form one supplier row. For example, three
            // connected processes, two for supplier A and one for B, give two rows.
            foreach (var supplierGroup in _connectedProcesses.GroupBy((p) => p.Person.SourceHashcode))
            {
                OrderPreviewHelper helper = new OrderPreviewHelper();
                helper.Supplier = _dataCollection.GetSupplier(supplierGroup.Key);
                // A position counts when it is a planned order, CanSetPlannedOrder is true, and
                // each check the settings require is Approval. When a Require setting is false,
                // its clause is true for every position.
                helper.Volume = supplierGroup.Sum(pr => pr.Positions.Where((pos) => 
                                (!_dataCollection.IxriNoSettings.RequireFinancialCheckInOverview || pos.IsCheckedFinancially == ReleaseStatus.Approval) &&
                                (!_dataCollection.IxriNoSettings.RequireTechnicalCheckInOverview || pos.IsCheckedTechnically == ReleaseStatus.Approval) &&
                                 pos.IsPlannedOrder && pos.CanSetPlannedOrder).Sum(subpos => subpos.TotalNet));

                // Uses the same filter as Volume but sums TotalNetNormalized instead of TotalNet.
                helper.VolumeNormalized = supplierGroup.Sum(pr => pr.Positions.Where((pos) =>
                                (!_dataCollection.IxriNoSettings.RequireFinancialCheckInOverview || pos.IsCheckedFinancially == ReleaseStatus.Approval) &&
                                (!_dataCollection.IxriNoSettings.RequireTechnicalCheckInOverview || pos.IsCheckedTechnically == ReleaseStatus.Approval) &&
                                 pos.IsPlannedOrder && pos.CanSetPlannedOrder).Sum(subpos => subpos.TotalNetNormalized));

                helper.Currency = helper.Supplier.Currency;
                helper.Processes = supplierGroup.ToList();
                var positionHelper = new SelectionHelper<OrderPreviewHelper, List<SelectionHelper<Position>>>();
                positionHelper.Content = helper;
                // The same filtered positions become the selectable list. Its lambda maps each
                // position to its charged amount cast to int, the same value Select all assigns.
                positionHelper.Content2 = supplierGroup
                                .SelectMany(pr => pr.Positions.Where((pos) => 
                                (!_dataCollection.IxriNoSettings.RequireFinancialCheckInOverview || pos.IsCheckedFinancially == ReleaseStatus.Approval) &&
                                (!_dataCollection.IxriNoSettings.RequireTechnicalCheckInOverview || pos.IsCheckedTechnically == ReleaseStatus.Approval) &&
                                 pos.IsPlannedOrder && pos.CanSetPlannedOrder))
                                .CreateSelectableObjectList((p) => (int)p.ChargedAmount);


                // Rows whose positions charge nothing in total are skipped. This includes a
                // supplier with no position passing the filter, since its sum is 0.
                if (positionHelper.Content2.Select((c) => c.Content).Sum((p) => p.ChargedAmount) > 0)
                {
                    OrderPreviews.Add(positionHelper);
                }
            }
            // With no rows left, the user is informed through a dialog owned by the main window,
            // and the window closes and marks IsClosing. The grid is still bound to the empty list
            // below.
            if (OrderPreviews.Count == 0)
            {
                PopupControls.InformationDialogue(Application.Current.MainWindow, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNoOrderPreviews"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNoOrderPreviewsHeadline"));
                this.Close();
                this.IsClosing = true;
            }

            // Setting ItemsSource to null first forces the grid to rebind to the new list object.
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = OrderPreviews;
            DataGrid.Items.Refresh();
        }

        /// <summary>
        /// For each position of the main process, sums planned amounts from inquiry positions and
        /// ordered amounts from order positions in its order island. It returns true when no
        /// position is exceeded; otherwise it returns the user's answer from ShowOverorderMessage.
        /// </summary>
        private bool CheckForOverorderedPositions(List<SelectionHelper<Supply, Position>> selectedSupplies = null)
        {
            bool result = true;

            // Refreshes the ordered quantities of the main positions before the amounts are
            // compared.
            OrderConnectionController.CalculatePositionOrderedQuantity(_dataCollection, Process, Process.Positions);

            List<string> orderedPosNames = new List<string>();

            foreach (Position pos in Process.Positions)
            {
                // Overwrites the shared network's connections with only the order connections.
                // Save later walks this same reduced network.
                _positionStorer.NodeNetwork.NodeConnections = _positionStorer.NodeNetwork.NodeConnections
                    .Where((nc) => nc.NodeConnectionType == PositionNodeConnectionType.Order).ToList();
                var island = _positionController.GetIslandForNode(_positionStorer.NodeNetwork, pos);

                // Only positions of inquiry processes that are planned and allowed to be planned
                // count as planned.
                decimal plannedAmount = island.Nodes.Where((p) =>
                    p != null && p.IsPlannedOrder &&
                    p.CanSetPlannedOrder &&
                    p.Process != null && p.Process.ProcessVariation == ProcessVariation.Inquiry)
                    .Sum((p) => p.ChargedAmount);

                // Every position of an order-variation process in the island counts as ordered,
                // whatever its planned flags.
                decimal orderedAmount = island.Nodes.Where((p) =>
                    p != null && p.Process != null && p.Process.ProcessVariation == ProcessVariation.Order)
                    .Sum((p) => p.ChargedAmount);


                // Example: charged 10, ordered 6, planned 5 gives 11 > 10, so the position is
                // flagged. Positions with the same name are listed once.
                if ((orderedAmount + plannedAmount) > pos.ChargedAmount && !orderedPosNames.Contains(pos.Name))
                {
                    orderedPosNames.Add(pos.Name);
                }
            }

            if (orderedPosNames.Count > 0)
            {
                var builder = new System.Text.StringBuilder();
                orderedPosNames.ForEach((a) =>
                {
                    builder.AppendLine(a);
                });

                // The flagged names are passed as one string, one name per line.
                result = this.ShowOverorderMessage(builder.ToString());
            }

            return result;
        }

        /// <summary>
        /// The translated template is formatted twice. The first pass puts the names at {0} and
        /// writes a literal "{0}" into slot {1}. The second pass fills that slot with either the
        /// continue text or the not-possible text.
        /// </summary>
        private bool ShowOverorderMessage(string errorPositions)
        {
            bool result = true;
            string msg = string.Format(this._dataCollection.Configuration
                .TranslationCollection.GetTranslation("MessageOrderAmountTooHighSupplierSelection"), errorPositions, "{0}");

            // When overordering is prevented and order change is disabled, an error dialog ends
            // the flow with false. Otherwise a yes/no dialog lets the user continue, and answering
            // No returns false.
            if (this._dataCollection.IxriNoSettings.PreventMoreToOrderThanUsed && !this._dataCollection.IxriNoSettings.EnableOrderChange)
            {
                msg = string.Format(msg, this._dataCollection.Configuration.TranslationCollection.GetTranslation("ContinueNotPossible"));

                PopupControls.ErrorDialogue(this.Owner, this._dataCollection.Configuration, msg, this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineOrderAmountTooHigh"), false);
                result = false;
            }
            else
            {
                msg = string.Format(msg, this._dataCollection.Configuration.TranslationCollection.GetTranslation("Continue"));

                if (PopupControls.YesNoDialogue(this.Owner, this._dataCollection.Configuration, string.Format(msg), this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineOrderAmountTooHigh")) == MessageBoxResult.No)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Rebinds the position grid to the selected supplier and keeps the grid's current sort. If
        /// no sort exists, it falls back to Content.Pos ascending.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The sort descriptions are copied before rebinding, so they can be re-added to
                // the new item collection afterwards.
                var sortDescs = new SortDescriptionCollection();
                foreach (var sortDesc in this.DataGridPositions.Items.SortDescriptions)
                {
                    sortDescs.Add(new SortDescription(sortDesc.PropertyName, sortDesc.Direction));
                }

                if (sortDescs.Count == 0)
                {
                    sortDescs.Add(new SortDescription("Content.Pos", ListSortDirection.Ascending));
                }

                var selectedObject = this.DataGrid.SelectedItem as SelectionHelper<OrderPreviewHelper, List<SelectionHelper<Position>>>;
                if (selectedObject != null)
                {
                    // Positions already ordered are hidden from the grid but stay in Content2, so
                    // Save still sees their quantities.
                    this.DataGridPositions.ItemsSource = selectedObject.Content2.Where((p) => !p.Content.IsOrdered);
                    this.DataGridPositions.Items.Refresh();
                }

                foreach (var sortDesc in sortDescs)
                {
                    this.DataGridPositions.Items.SortDescriptions.Add(sortDesc);
                }

                // The grid is sorted by the first sort description, which always exists because of
                // the fallback above.
                DataGridFactory.SortDataGrid(DataGridPositions, sortDescs[0].PropertyName, sortDescs[0].Direction);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        /// <summary>
        /// Requires AugmentForm to have run, since it reads OrderPreviews and the position network.
        /// When it finishes without an exception it always returns true.
        /// </summary>
        public bool Save()
        {
            List<SelectionHelper<Supply, Position>> selectedSuppliers = new List<SelectionHelper<Supply, Position>>();

            // This is a deferred query, so each Any and FirstOrDefault below re-reads the current
            // selected quantities.
            var posHelpers = this.OrderPreviews.SelectMany((op) => op.Content2).Where((sh) => sh.SelectedQuantity > 0);

            OrderConnectionController.CalculatePositionOrderedQuantity(_dataCollection, Process, Process.Positions);

            bool showOverdueDateWarning = false;

            foreach (var helper in this.OrderPreviews)
            {
                foreach (var proc in helper.Content.Processes)
                {
                    proc.AugmentAll(_dataCollection);
                    foreach (var pos in proc.Positions)
                    {
                        // A position qualifies when a selected helper with quantity above zero has
                        // the same Hashcode, the checks the settings require are approved, and the
                        // position is a planned order.
                        if (posHelpers.Any((sp) => sp.Content.Hashcode == pos.Hashcode) &&
                            (!_dataCollection.IxriNoSettings.RequireFinancialCheckInOverview ||
                                pos.IsCheckedFinancially == ReleaseStatus.Approval) &&
                            (!_dataCollection.IxriNoSettings.RequireTechnicalCheckInOverview ||
                                pos.IsCheckedTechnically == ReleaseStatus.Approval) &&
                            pos.IsPlannedOrder)
                        {

                            // The counterpart of each connection is whichever end is not pos. This
                            // collects the positions linked to pos in either direction.
                            List<PositionNodeConnection> connections = this._positionController
                                .GetConnectionsForNode(this._positionStorer.NodeNetwork, pos).ToList();

                            List<Position> connectedPositions = connections
                                .Where((nc) => nc.Node1 == pos && nc.Node2 != null).Select((nc) => nc.Node2).ToList();

                            connectedPositions.AddRange(connections.Where((nc) => nc.Node2 == pos && nc.Node1 != null).Select((nc) => nc.Node1).ToList());

                            // A single overdue validity date is enough to trigger the one warning
                            // shown after the loop.
                            if (pos.ValidUntil.HasValue && pos.ValidUntil < DateTime.Now)
                            {
                                showOverdueDateWarning = true;
                            }

                            // Content is the supply, Content2 the main-process position linked to
                            // pos, and Content3 pos itself. The offer path is copied onto the main
                            // position.
                            var posHelper = new SelectionHelper<Supply, Position, Position>();
                            posHelper.SelectedQuantity = posHelpers.FirstOrDefault((sp) => sp.Content.Hashcode == pos.Hashcode).SelectedQuantity;
                            posHelper.Content = pos.Supply;
                            posHelper.Content2 = this.Process.Positions.FirstOrDefault((p) => connectedPositions.Contains(p));
                            if (posHelper.Content2 != null)
                            {
                                posHelper.Content2.FileSystemOfferPath = pos.FileSystemOfferPath;
                            }
                            posHelper.Content3 = pos;
                            selectedSuppliers.Add(posHelper);

                            // The linked main position's delivery date is updated from the
                            // supply's delivery time.
                            PositionController.UpdatePositionDeliveryDate(posHelper.Content2, pos.Supply.DeliveryTime);
                        }
                    }
                }
            }

            if (showOverdueDateWarning)
            {
                PopupControls.InformationDialogue(this, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageOrderContainsInvalidSupplyDates"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("Info"));
            }

            List<SelectionHelper<Supply, Position>> withoutDelivery = new List<SelectionHelper<Supply, Position>>();
            // Returns the helpers and fills withoutDelivery through the ref parameter. Both lists
            // feed process creation below.
            var suppliesFromSelectionHelpers = ArticleController.GetSuppliesFromSelectionHelpers(selectedSuppliers, ref withoutDelivery);

            // Supplies and linked positions are loaded before their direct-delivery flags and
            // processes are read.
            foreach (var sup in suppliesFromSelectionHelpers)
            {
                sup.Content?.Load();
                sup.Content2?.Load();
            }

            // Direct deliveries are grouped by the linked position's process. Each group creates
            // orders using that process's client, working days and shipping address, and connects
            // them to it.
            List<SelectionHelper<Supply, Position>> directDeliveries = suppliesFromSelectionHelpers
                .Where((s) => s.SelectedQuantity > 0 && s.Content2 != null && s.Content2.IsDirectDelivery).ToList();

            List<Process> newProcesses = new List<Process>();

            foreach (var supplyGroup in directDeliveries.ToLookup((s) => s.Content2.Process))
            {
                var preProcesses = ProcessController.CreateProcessesFromSupplies(this._dataCollection, supplyGroup.Key.Client, supplyGroup.ToList(), ProcessVariation.Order, new List<ArticleInstance>(),
                    _dataCollection.ExtendedWorkingDays(supplyGroup.Key.WorkingDays), true, true, supplyGroup.Key, supplyGroup.Key.ShippingAddress, null, Process.EventName);

                foreach (var proc in preProcesses)
                {
                    OrderConnectionController.Connect(_dataCollection, supplyGroup.Key, proc);
                }

                newProcesses.AddRange(preProcesses);
            }

            // The remaining helpers with a positive quantity and no direct delivery are created in
            // one call against the main process, with no shipping address.
            var normalReleases = suppliesFromSelectionHelpers.Where((s) => s.SelectedQuantity > 0 && (s.Content2 == null || (s.SelectedQuantity > 0 && !s.Content2.IsDirectDelivery)))
                .ToList();

            newProcesses.AddRange(ProcessController.CreateProcessesFromSupplies(this._dataCollection, Process.Client, normalReleases, ProcessVariation.Order, new List<ArticleInstance>(),
                _dataCollection.ExtendedWorkingDays(this.Process.WorkingDays), true, true, Process, null, null, Process.EventName));

            // Each positive helper without delivery gets its own creation call. It uses the linked
            // process's shipping address only for a direct delivery.
            foreach (var withoutDel in withoutDelivery.Where((s) => s.SelectedQuantity > 0))
            {
                newProcesses.AddRange(ProcessController.CreateProcessesFromSupplies(this._dataCollection, Process.Client, new List<SelectionHelper<Supply, Position>> { withoutDel },
                    ProcessVariation.Order, new List<ArticleInstance>(), _dataCollection.ExtendedWorkingDays(withoutDel.Content2.WorkingDays), true, true, Process, (withoutDel.Content2.IsDirectDelivery ? withoutDel.Content2.Process.ShippingAddress : null), null, Process.EventName));
            }

            // Every new process gets data copied from Process, an order connection to it, and a
            // reminder about a missing order confirmation, addressed to the new process's person.
            foreach (var proc in newProcesses)
            {
                ProcessController.CopyProcessData(this._dataCollection, this.Process, proc);
                OrderConnectionController.Connect(this._dataCollection, this.Process, proc);

                string msg = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("NotificationObtainOrderConfirmationSubject"), proc.Identifier);
                string details = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("NotificationObtainOrderConfirmationDetails"), proc.Identifier);

                CyraRex.Controller.ReminderController.CreateAndStoreReminderForReminderSettings(
                    _dataCollection, ReminderType.Reminder, msg, null, details, SettingsReminderSettingName.OrderWithoutOrderConfirmation,
                    this.Process, DataCollection.CurrentInstance.GetPerson(proc?.Person?.SourceHashcode), proc);
            }

            // The inquiry is adjusted to the new orders only when order change is enabled.
            if (_dataCollection.IxriNoSettings.EnableOrderChange)
            {
                ProcessController.ManageInquiryChange(_dataCollection, Process, newProcesses);
            }

            OrderOptimizationResultHandler resultHandler = new OrderOptimizationResultHandler(this._dataCollection, this._tabManager);
            resultHandler.Owner = this;
            resultHandler.AugmentForm(null, newProcesses);
            // ShowDialog is modal, so the status updates below run only after the result dialog
            // closes.
            resultHandler.ShowDialog();

            // Order statuses are recalculated in three steps: first the new processes, after
            // updating their booked incoming article quantities, then every non-archived connected
            // process, and finally the main process.
            foreach (var proc in newProcesses)
            {
                ProcessController.UpdateBookedComingQuantityForArticles(proc);
                ProcessController.CalculateOrderStatus(this._dataCollection, proc);
            }

            foreach (var helper in this.OrderPreviews)
            {
                foreach (var process in helper.Content.Processes)
                {
                    if (!process.IsArchived)
                    {
                        ProcessController.CalculateOrderStatus(_dataCollection, process);
                    }
                }
            }
            ProcessController.CalculateOrderStatus(this._dataCollection, Process);

            // The main process is flagged as changed before being handed to the storing processor.
            this.Process.HasChanged = true;
            StoringProcessor.HandleStorable(this.Process);

            Saved = true;

            return true;
        }

        #region Window Loaded and Closing

        /// <summary>
        /// On load, the splash screen is stopped and the window is brought to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// When this window closes, its owner, if any, gets focus back.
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

        #endregion

        /// <summary>
        /// Summary of one supplier row: the supplier, the connected processes grouped under it, its
        /// net and normalized volumes, and the supplier's currency.
        /// </summary>
        public class OrderPreviewHelper
        {
            public bool Order { get; set; }
            public Person Supplier { get; set; }
            public List<Process> Processes { get; set; }
            public decimal Volume { get; set; }
            public decimal VolumeNormalized { get; set; }
            public Currency Currency { get; set; }
            public DateTime FirstPlannedArticle { get; set; }
        }
    }
}
