/*
 * Shows, for one process, the linked order lines whose charged amounts no longer match the
 * process's own lines, and turns the rows the user selects into new orders. The caller builds the
 * window, then calls AugmentForm with the process. AugmentForm stores it in CurrentStorable, draws
 * the columns and runs RefreshDataGrid, which loads the order network, delivery status helpers and
 * position links and fills OrderModifications. Save is enabled once a row is selected; it groups
 * the chosen rows by order, stores one new order per group, files a reminder and shows the result
 * dialog before the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Controller;

namespace IxriNo.Visuals.Handler
{
    public partial class OrderModificationHandler : Window
    {
        #region Commands

        /// <summary>
        /// Bound to this window in HandleCommandBindings; the save button and the Ctrl+S and
        /// Ctrl+Return gestures all route here.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        #endregion

        #region Dependencies

        DataCollection _dataCollection;
        ControlTranslator _controlTranslator;
        ITabManager _tabManager;
        BasicNodeNetworkController<Position, PositionNodeConnection> _positionController;
        PositionNodeNetworkStorer _positionStorer;
        List<Process> _connectedProcesses;
       
        #endregion

        public OrderModificationHandler(DataCollection dataCollection, ITabManager tabManager)
        {
            InitializeComponent();
                        
            // Created before Initialize because the command bindings added there call CanSave,
            // which reads this list and needs it to be non-null even before AugmentForm fills it.
            OrderModifications = new List<SelectionHelper<OrderModification>>();

            Initialize(dataCollection, tabManager);
        }

        private void Initialize(DataCollection dataCollection, ITabManager tabManager)
        {
            _dataCollection = dataCollection;
            _tabManager = tabManager;
            // The translator is fetched through Instance with this window's data collection and
            // serves every label, button and title lookup below.
            _controlTranslator = ControlTranslator.Instance(_dataCollection);

            HandleCommandBindings();
            TranslateControls();
        }       

        #region Methods

        #region Buttons

        /// <summary>
        /// Handles all CommandBindings of the control.
        /// </summary>
        public void HandleCommandBindings()
        {
            // CanSave decides whether this command is enabled; the cancel binding below has no
            // such check, so it is always available.
            CommandBinding cbSave = new CommandBinding(CommandSave,
                    new ExecutedRoutedEventHandler(CommandSave_Executed), CanSave);
            this.CommandBindings.Add(cbSave);
            ButtonSave.Command = CommandSave;

            CommandBinding cbCancel = new CommandBinding(CommandCancel,
                    new ExecutedRoutedEventHandler(CommandCancel_Executed), null);
            this.CommandBindings.Add(cbCancel);
            ButtonCancel.Command = CommandCancel;

            // Shortcuts
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Tells whether an object can be saved.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            // Counts a row even when it is not selectable, but Save later skips such rows, so a
            // save can then produce no new order.
            e.CanExecute = OrderModifications.Any(o => o.IsSelected);
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Closing raises Window_Closed, which hands focus back to the owner window.
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Saves all changes and closes the window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Save shows the result dialog modally, so this window closes only after that
                // dialog is dismissed; if Save throws, the error is logged and the window stays
                // open.
                Save();
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion

        private void InitializeDataGrid()
        {
            DataGrid.Columns.Clear();
            // The columns come from the configuration's order optimisation column set, so the grid
            // layout is set there and not in this class.
            DataGridControls.RenderDataGridColumns(DataGrid,
                                                   _dataCollection.Configuration.SelectableOrderOptimizationColumns,
                                                   true);
        }        

        /// <summary>
        /// Takes view element names and assigns values to them.
        /// </summary>
        private void TranslateControls()
        {
            // Each control gets its text from a translation key, so the captions follow the
            // configured language.
            Title = _controlTranslator.TranslateCode("TitleOrderModification");
            _controlTranslator.TranslateLabel(LabelCommission, "FormCommission");
            _controlTranslator.TranslateLabel(LabelIdentifier, "FormIdentifier");
            _controlTranslator.TranslateLabel(NoDataLabel, "NoDataFound");
            _controlTranslator.TranslateCheckbox(CheckBoxCheckAll, "SelectAll");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Displays data assigned to the object.
        /// </summary>
        public void AugmentForm(Process storable)
        {            
            // Has to be set before RefreshDataGrid, which reads CurrentStorable throughout.
            CurrentStorable = storable;

            LabelIdentifierValue.Content = storable.Identifier;
            LabelCommissionValue.Content = storable.EventName;

            // Columns of DataGrid
            InitializeDataGrid();

            RefreshDataGrid();
        }

        #endregion

        #region Properties

        /// <summary>
        /// One row per linked order line needing correction; RefreshDataGrid rebuilds it, and
        /// CanSave, Save and the select-all checkbox read it.
        /// </summary>
        public List<SelectionHelper<OrderModification>> OrderModifications { get; set; }

        #endregion

        private void RefreshDataGrid()
        {
            // Was soll hier passieren?
            // -> Aus aktuellem Process alle eigentlichen Order holen
            // -> Für alle Order alle Positionen holen aka Status bestimmen
            // -> Alle Positionen (von Order) holen, die mit CurrentProcess verknüpft sind
            // -> Anbruchsmenge berechnen

            List<Position> allOrderedPositions = new List<Position>();

            var processController = new ProcessNodeNetworkStorer(_dataCollection.Client);
            var processControler = new BasicNodeNetworkController<Process, ProcessNodeConnection>();

            // Loads only Order-type connections starting from the current process, so the island
            // below holds the processes reachable through order links.
            processController.Load(CurrentStorable, ProcessNodeConnectionType.Order);

            // Keeps the other processes of that island whose variation is Order, dropping null
            // nodes and the current process itself.
            var connectedProcesses = processControler.GetIslandForNode(processController.NodeNetwork, CurrentStorable).Nodes.Where(p => p != null && p != CurrentStorable).Where(pr => pr.ProcessVariation == ProcessVariation.Order).ToList();

            // Load Helper
            foreach (var process in connectedProcesses)
            {
                // The status helpers gathered here are read later to lock rows whose order line
                // already has a delivery recorded against it.
                statusHelper.AddRange(ArticleDeliveryStatusHelper.LoadHelperForRootProcess(_dataCollection.Configuration, _dataCollection.Client, process.Hashcode, false));
                process.LoadWithCache();
                allOrderedPositions.AddUniqueRange(process.Positions);
            }

            // The current process's own lines go into the same list so that the position network
            // loaded next can contain links between them and the order lines.
            allOrderedPositions.AddUniqueRange(CurrentStorable.Positions);

            PositionNodeNetworkStorer orderedNodeNetworkStorer = new PositionNodeNetworkStorer(_dataCollection.Client);
            orderedNodeNetworkStorer.Load(allOrderedPositions, PositionNodeConnectionType.Order);

            BasicNodeNetworkController<Position, PositionNodeConnection> positionController
                = new BasicNodeNetworkController<Position, PositionNodeConnection>();

            OrderModifications.Clear();

            foreach (var position in CurrentStorable.Positions)
            {
                // A link may point either way, so both directions are checked below and the other
                // end of each link is taken as a linked order line.
                var connections = positionController.GetConnectionsForNode(orderedNodeNetworkStorer.NodeNetwork, position).ToList();

                List<Position> connectedPositions = connections.Where(nc => nc.Node1 == position && nc.Node2 != null).Select(nc => nc.Node2).ToList();
                connectedPositions.AddRange(connections.Where(nc => nc.Node2 == position && nc.Node1 != null).Select(nc => nc.Node1));

                var totalChargedAmount = connectedPositions.Sum(pos => pos.ChargedAmount);

                // Rows appear only for lines that have linked order lines whose total differs from
                // the line's own amount; unlinked or matching lines produce nothing.
                if (connectedPositions.Count > 0 && totalChargedAmount != position.ChargedAmount)
                {
                    var orderedConnections = connectedPositions.OrderBy(p => p.SinglePrice);
                    var remainingDifference = position.ChargedAmount - totalChargedAmount;

                    foreach (var connectedPosition in orderedConnections)
                    {
                        var selectionHelper = new SelectionHelper<OrderModification>();
                        // A row is locked when the customer line's process is archived or a
                        // delivery status helper names this order line as its source position.
                        selectionHelper.IsSelectable = !position.Process.IsArchived && !(statusHelper.Any(adsh => adsh.SourcePositionHashcode == connectedPosition.Hashcode));

                        selectionHelper.Content = new OrderModification();
                        selectionHelper.Content.Position = position;
                        selectionHelper.Content.OrderPosition = connectedPosition;
                        selectionHelper.Content.OrderProcess = connectedPosition.Process;
                        selectionHelper.Content.ChargedAmountBefore = connectedPosition.ChargedAmount;
                        // Spreads the mismatch over the linked order lines in row order: each line
                        // takes what is left of it, but is not cut below zero. Example: customer
                        // line 10, linked order lines 4 (cheaper) and 8 (total 12); 4 becomes 2
                        // and 8 stays 8, so the rows together correct exactly the mismatch.
                        var correction = Math.Max(remainingDifference, -connectedPosition.ChargedAmount);
                        selectionHelper.Content.ChargedAmountAfter = connectedPosition.ChargedAmount + correction;
                        remainingDifference -= correction;

                        OrderModifications.Add(selectionHelper);
                    }
                }
            }
            // The same list instance is assigned again, so the source is set to null first to make
            // the grid drop and rebuild its view.
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = OrderModifications;

            DataGrid.Items.Refresh();
        }

        /// <summary>
        /// One grid row: the customer line, the linked order line with its process, and that order
        /// line's amount before and after the proposed correction.
        /// </summary>
        public class OrderModification
        {
            public decimal ChargedAmountBefore { get; set; }
            public decimal ChargedAmountAfter { get; set; }
            public Position Position { get; set; }
            public Position OrderPosition { get; set; }
            public Process OrderProcess { get; set; }
        }

        public Process CurrentStorable { get; set; }

        /// <summary>
        /// Set only when Save runs to its end, so callers can tell whether new orders were created.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Filled by RefreshDataGrid from each connected order process and checked there when
        /// deciding whether a row can be selected.
        /// </summary>
        List<ArticleDeliveryStatusHelper> statusHelper = new List<ArticleDeliveryStatusHelper>();



        public bool Save()
        {
            // Step 1: Damit neue Order angelegt werden können, müssen die SelectionHelper gruppiert werden
            List<Process> newProcesses = new List<Process>();

            // Only rows that are both selected and selectable are used, and grouping by the order
            // line's process yields one new order per affected order.
            foreach (var selectedOrder in
                OrderModifications.
                Where(om => om.IsSelected && om.IsSelectable).
                GroupBy(om => om.Content.OrderPosition.Process))
            {
                var process = selectedOrder.Key;
                // The new order is built from the existing order, and its identifier is then
                // reserved from the Order number range for the new order's client and process
                // type.
                var newOrder = ProcessController.CreateTargetProcessBaseForConversion(_dataCollection, process,
                                                    ProcessVariation.Undefined, true);

                var genericNumber = IxriNo.DataWarehouse.Models.GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, newOrder.Client,
                                                                                newOrder.ProcessType, ProcessVariation.Order);

                newOrder.Identifier = genericNumber.ReserveNumber(newOrder.GetTextReplacementListForIdentifier());
                // Emptied so the new order carries only the changed lines added below.
                newOrder.Positions.Clear();

                foreach (var orderModification in selectedOrder)
                {
                    if (orderModification.IsSelected && orderModification.IsSelectable)
                    {
                        // Change current position
                        orderModification.Content.OrderPosition.ChargedAmount = orderModification.Content.ChargedAmountAfter;

                        // Create new position
                        var currentPosition = orderModification.Content.OrderPosition;
                        var newPosition = new Position();
                        currentPosition.Clone(ref newPosition);

                        // SourcePositionHashcode links the new line back to the order line it came
                        // from, and ProcessHashcode attaches it to the new order.
                        newPosition.SourcePositionHashcode = currentPosition.Hashcode;
                        newPosition.ProcessHashcode = newOrder.Hashcode;
                        newPosition.ChargedAmount = orderModification.Content.ChargedAmountAfter;
                        // Records the amount the order line had before the change.
                        newPosition.ChargedAmountBefore = orderModification.Content.ChargedAmountBefore;

                        newOrder.Positions.Add(newPosition);
                    }
                }

                newProcesses.AddUnique(newOrder);
            }

            // Step 2: Neue Order storen
            foreach (var newProcess in newProcesses)
            {
                // Each new order is stored in turn, and only after that are their identifiers used
                // in the reminder text.
                StoringProcessor.HandleStorable(newProcess);
            }
          
            var settingsReminderSettingName = SettingsReminderSettingName.OrderChanged;
            var reminderHeadline = _dataCollection.Configuration.TranslationCollection.GetTranslation("OrderChangedReminderHeadline");
            // The identifiers of all new orders, one per line, fill the translated content
            // template.
            var reminderContent = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("OrderChangedReminderContent"), string.Join("\r\n", newProcesses.Select(p => p.Identifier)));
            
            if (!string.IsNullOrEmpty(reminderContent))
            {
                // The notification is tied to the current process and its person and uses the
                // order-changed reminder setting.
                CyraRex.Controller.ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance, ReminderType.Notification, reminderHeadline, null, reminderContent, settingsReminderSettingName, CurrentStorable, CurrentStorable.Person, null, null, null);
            }

            var handler = new OrderOptimizationResultHandler(_dataCollection, _tabManager);
            // With this window as owner, closing the result dialog returns focus here through that
            // dialog's own owner handling.
            handler.Owner = this;
            handler.AugmentForm(CurrentStorable, newProcesses);
            handler.ShowDialog();

            // Reached only after the result dialog is closed; any exception earlier leaves Saved
            // unchanged.
            Saved = true;

            return true;
        }

        #region EventHandler

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Ends the splash screen once the window is shown and then brings this window to
                // the front.
                SplashScreenFactory.StopSplashScreen(true);

                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // A window opened without an owner has nobody to return focus to.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CheckBoxCheckAll_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (SelectionHelper<OrderModification> o in OrderModifications)
                {
                    // Locked rows keep their current state, so select-all never selects a row Save
                    // would skip.
                    if (o.IsSelectable)
                    {
                        o.IsSelected = CheckBoxCheckAll.IsChecked.Value;
                    }
                }

                // Redraws the grid so the changed selection flags show in the rows.
                DataGrid.Items.Refresh();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
