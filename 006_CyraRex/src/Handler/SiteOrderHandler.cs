/*
 * Lets the user order quantities of a process's positions for a site, using three grids: the
 * available source positions, the entries ordered before, and those ordered in this window. The
 * constructor loads the process, links its stored entries to their positions and fills all grids.
 * Choosing a sub-group reruns the position pipeline, which fetches source positions, filters them
 * by hierarchy and then against what is already ordered. The order command turns each row with a
 * quantity above zero into a new session entry carrying the chosen date and warehouses. Save and
 * apply hand those entries to the data collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

namespace CyraRex.Handler
{
    public partial class SiteOrderHandler : Window, IStorableHandlerUserControl<Process>
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Entries created by the order command in this window. Save registers them, and the
        /// position filter also counts them as already ordered.
        /// </summary>
        private List<SiteOrderEntry> orderNow = new List<SiteOrderEntry>();
        /// <summary>
        /// Entries already stored for this process, rebuilt by AugmentForm from the data
        /// collection.
        /// </summary>
        private List<SiteOrderEntry> orderedBefore = new List<SiteOrderEntry>();

        /// <summary>
        /// Rows of the position grid, replaced on each refresh. The order command reads each row's
        /// SelectedQuantity from this list, so it always sees the rows of the last refresh.
        /// </summary>
        public List<SelectionHelper<TransportShipmentSourcePosition>> selectionHelpers = new List<SelectionHelper<TransportShipmentSourcePosition>>();
        public Process CurrentStorable { get; set; }
        public bool Saved { get; set; }
        public bool IsReadOnly { get; set; }
        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        private List<IStorableBase> StorablesToStore = new List<IStorableBase>();

        /// <summary>
        /// Routed commands wired to the buttons in HandleCommandBindings; Order and Apply also have
        /// CanExecute checks.
        /// </summary>
        public RoutedCommand CommandOrder = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #region LAYOUT

        /// <summary>
        /// Order matters: Initialize needs _dataCollection for translations and grid columns, and
        /// AugmentForm fills the grids whose columns Initialize has just built.
        /// </summary>
        public SiteOrderHandler(DataCollection dataCollection, Process process)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            Initialize();
            AugmentForm(process);

            // Source and target lists come from the process and nothing is preselected here, so an
            // order placed without a choice gets null warehouses through the as casts in
            // CommandOrder_Executed.
            ComboBoxSourceWarehouse.ItemsSource = ProcessController.GetSiteOrderSourceWarehouses(process);
            ComboBoxSourceWarehouse.Items.Refresh();
            ComboBoxTargetWarehouse.ItemsSource = ProcessController.GetSiteOrderTargetWarehouses(process);
            ComboBoxTargetWarehouse.Items.Refresh();
        }

        private void Initialize()
        {
            HandleCommandBindings();
            Translate();

            InitializeDataGrids();
        }

        /// <summary>
        /// Clearing first keeps columns from piling up if this runs again. Each grid takes its
        /// column set from the configuration, and the order-now grid uses the editable set.
        /// </summary>
        private void InitializeDataGrids()
        {
            DataGridPositions.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.SelectableTransportSourcePositionColumns);
            DataGridOrderedBefore.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridOrderedBefore, _dataCollection.Configuration.SiteOrderEntryColumns);
            DataGridOrderNow.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridOrderNow, _dataCollection.Configuration.SiteOrderEntryEditableColumns);
        }

        /// <summary>
        /// The first item pairs null with the translated "all" label, so choosing it leaves the
        /// sub-group filter null in RefreshDataGridPositions. Each sub-group of the process
        /// follows, labelled with its path text.
        /// </summary>
        private void RenderComboBoxPositionSubGroups()
        {
            List<Tuple<PositionSubGroup, string>> psgTupleList = new List<Tuple<PositionSubGroup, string>>();
            psgTupleList.Add(new Tuple<PositionSubGroup, string>(null, _dataCollection.Configuration.TranslationCollection.GetTranslation("GridAll")));

            if (CurrentStorable != null)
            {
                foreach (PositionSubGroup psg in CurrentStorable.PositionSubGroups)
                {
                    var tuple = new Tuple<PositionSubGroup, string>(psg, PositionController.GetPositionSubGroupPath(psg, CurrentStorable.PositionSubGroups));
                    psgTupleList.Add(tuple);
                }
            }

            ComboBoxPositionSubGroups.ItemsSource = psgTupleList;
            ComboBoxPositionSubGroups.Items.Refresh();
        }

        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            IsReadOnly = readOnly;
        }

        /// <summary>
        /// Window title, empty-grid labels, field labels and button captions are all looked up by
        /// key through the shared translator.
        /// </summary>
        private void Translate()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateWindow(this, "SiteOrderHandler");
            translator.TranslateLabel(NoDataLabelPositions, "NoDataFound");
            translator.TranslateLabel(NoDataLabelOrderedBefore, "NoDataFound");
            translator.TranslateLabel(NoDataLabelOrderNow, "NoDataFound");
            translator.TranslateLabel(LabelSubGroup, "FormPositionSubGroup");
            translator.TranslateLabel(LabelOrderedBefore, "FormOrderedBefore");
            translator.TranslateLabel(LabelOrderNow, "FormOrderNow");
            translator.TranslateLabel(LabelDate, "FormTargetDate");
            translator.TranslateLabel(LabelFrom, "FormFrom");
            translator.TranslateLabel(LabelTo, "FormTo");

            translator.TranslateButton(ButtonOrder, "ButtonOrder");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonApply, "ButtonApply");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }
        #endregion

        #region COMMAND HANDLING

        /// <summary>
        /// Wires each button to its routed command and adds shortcuts: Ctrl+S applies (saves and
        /// stays open), Ctrl+Return saves and closes, and Escape cancels.
        /// </summary>
        public void HandleCommandBindings()
        {
            Dictionary<string, RoutedCommand> commandDicionary = new Dictionary<string, RoutedCommand>();

            CommandBinding orderCommandBinding = new CommandBinding(CommandOrder, CommandOrder_Executed, CanOrder);
            CommandBindings.Add(orderCommandBinding);
            ButtonOrder.Command = CommandOrder;

            CommandBinding saveCommandBinding = new CommandBinding(CommandSave, CommandSave_Executed);
            CommandBindings.Add(saveCommandBinding);
            ButtonSave.Command = CommandSave;

            CommandBinding cancelCommandBinding = new CommandBinding(CommandCancel, CommandCancel_Executed);
            CommandBindings.Add(cancelCommandBinding);
            ButtonCancel.Command = CommandCancel;

            CommandBinding applyCommandBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(applyCommandBinding);
            ButtonApply.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Apply follows the button's own enabled state rather than any form state.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ButtonApply.IsEnabled;
        }

        /// <summary>
        /// Ordering needs a target date, because CommandOrder_Executed reads the date's Value,
        /// which throws on a nullable without a value.
        /// </summary>
        private void CanOrder(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DatePickerTargetDate.GetDateTime().HasValue;
        }

        #endregion
        #region DELEGATION

        /// <summary>
        /// Loads and augments the process and computes its transport connections. It then rebuilds
        /// orderedBefore from stored entries whose ProcessHashcode matches, linking each to its
        /// position by hashcode. Grids are refreshed only after the lists are set, because the
        /// position grid filters against orderedBefore.
        /// </summary>
        public void AugmentForm(Process storable)
        {
            CurrentStorable = storable;
            CurrentStorable.Load();
            CurrentStorable.AugmentAll(_dataCollection);
            TransportController.CalculateConnections(_dataCollection, storable, storable.Positions);
            orderedBefore.Clear();
            // Deferred query: the loop and AddRange below each enumerate it, and both reach the
            // same entry objects, so positions set in the loop are kept.
            var soesFromDB = _dataCollection.SiteOrderEntries.Where(soe => soe.ProcessHashcode == storable.Hashcode);

            //Handle errors with wrong dependencies
            foreach (var soe in soesFromDB)
            {
                soe.Position = CurrentStorable.Positions[soe.PositionHashcode];
            }

            orderedBefore.AddRange(soesFromDB);

            RefreshDataGridPositions();
            RefreshDataGridOrderedBefore();
            RefreshDataGridOrderNow();
            RenderComboBoxPositionSubGroups();
        }

        private void RefreshDataGridOrderNow()
        {
            // Setting ItemsSource to null first forces the grid to rebind to the same list
            // instance, whose contents changed without change notification.
            DataGridOrderNow.ItemsSource = null;
            DataGridOrderNow.ItemsSource = orderNow;
            DataGridOrderNow.Items.Refresh();
        }
        private void RefreshDataGridOrderedBefore()
        {
            DataGridOrderedBefore.ItemsSource = null;
            DataGridOrderedBefore.ItemsSource = orderedBefore;
            DataGridOrderedBefore.Items.Refresh();
        }
        /// <summary>
        /// Order status is recomputed first. Source positions for all process positions are then
        /// fetched and kept only for the selected sub-group, which is null when nothing or "all" is
        /// chosen. Finally they are filtered against the combined ordered list.
        /// </summary>
        private void RefreshDataGridPositions()
        {
            PositionSubGroup selectedPositionSubGroup = null;
            if (ComboBoxPositionSubGroups.SelectedItem != null)
            {
                // The items are the tuples built in RenderComboBoxPositionSubGroups, and Item1 is
                // null for the "all" entry.
                selectedPositionSubGroup = (ComboBoxPositionSubGroups.SelectedItem as Tuple<PositionSubGroup, string>).Item1;
            }

            // Stored and session entries are combined so that the ordered filter sees both.
            List<SiteOrderEntry> orderedAll = new List<SiteOrderEntry>();
            orderedAll.AddRange(orderedBefore);
            orderedAll.AddRange(orderNow);

            ProcessController.CalculateOrderStatus(_dataCollection, CurrentStorable);

            List<TransportShipmentSourcePosition> sourcePositions =
                (from a in ControllerActionExecuter.Execute<GetTransportShipmentSourcePositionForPositionsAction, Position>(
                        CurrentStorable.Positions,
                        ExecutionBehaviour.ExtractAllData)
                    .ResultSet
                    select a).ToList();


            sourcePositions =
                (from a in ControllerActionExecuter
                        .Execute<FilterTransportShipmentSourcePositionsForHierarchyAction, TransportShipmentSourcePosition>(
                            sourcePositions,
                            a => { a.PositionSubGroup = selectedPositionSubGroup; },
                            ExecutionBehaviour.ExtractAllData)
                        .ResultSet
                    select a).ToList();

            sourcePositions =
                (from a in ControllerActionExecuter.Execute<
                         FilterTransportShipmentSourcePositionsForOrderedAction, TransportShipmentSourcePosition>(
                         sourcePositions,
                         a => { a.OrderedBefore = orderedAll; },
                         ExecutionBehaviour.ExtractAllData)
                     .ResultSet
                    select a).ToList();


            // Replaces selectionHelpers, which the order command reads next.
            selectionHelpers = sourcePositions.CreateSelectableObjectList();
            DataGridPositions.ItemsSource = null;
            DataGridPositions.ItemsSource = selectionHelpers;
            DataGridPositions.Items.Refresh();
        }

        /// <summary>
        /// Each session entry goes through HandleStorable and then AddUnique on the data
        /// collection. orderNow is not cleared, so a later Apply or Save passes the same entries
        /// again. This always returns true and sets Saved.
        /// </summary>
        public bool Save()
        {
            foreach (SiteOrderEntry soe in orderNow)
            {
                soe.HandleStorable();
                _dataCollection.SiteOrderEntries.AddUnique(soe);
            }
            Saved = true;
            return true;
        }

        /// <summary>
        /// Always returns true; no checks run before saving.
        /// </summary>
        public bool Validate()
        {
            return true;
        }
        #endregion

        #region EVENT HANDLING

        /// <summary>
        /// Saves and keeps the window open; exceptions are logged against the process instead of
        /// propagating.
        /// </summary>
        private void CommandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Save();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Close runs only if Save did not throw, since both share one try block.
        /// </summary>
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Save();
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Builds one entry per grid row with a quantity above zero, and all of them share the same
        /// target date, order timestamp and warehouses. Rows with a quantity of zero or less are
        /// skipped. Both grids refresh afterwards, so the new entries appear in the order-now grid
        /// and the position grid is filtered again with them counted.
        /// </summary>
        private void CommandOrder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                foreach (SelectionHelper<TransportShipmentSourcePosition> selectionHelper in selectionHelpers)
                {
                    if (selectionHelper.SelectedQuantity > 0)
                    {
                        SiteOrderEntry soe = new SiteOrderEntry();
                        // A value is present because CanOrder keeps the command disabled while no
                        // date is set.
                        soe.TargetDate = DatePickerTargetDate.GetDateTime().Value;
                        soe.OrderDate = DateTime.Now;
                        // Content.Content is the position held by the selected source position.
                        // Its hashcode is stored as well, so AugmentForm can link the entry back
                        // to the position after reloading.
                        soe.Position = selectionHelper.Content.Content;
                        soe.PositionHashcode = selectionHelper.Content.Content.Hashcode;
                        soe.Process = CurrentStorable;
                        soe.Quantity = selectionHelper.SelectedQuantity;
                        soe.SourceWarehouse = ComboBoxSourceWarehouse.SelectedItem as Warehouse;
                        soe.TargetWarehouse = ComboBoxTargetWarehouse.SelectedItem as Warehouse;

                        orderNow.Add(soe);
                    }
                }
                RefreshDataGridOrderNow();
                RefreshDataGridPositions();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Reruns the filter pipeline for the newly chosen sub-group.
        /// </summary>
        private void ComboBoxPositionSubGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                RefreshDataGridPositions();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        #endregion
    }
}
