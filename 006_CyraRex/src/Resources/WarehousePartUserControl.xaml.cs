/*
 * Shows a warehouse's incoming or outgoing goods in a grouped, expandable DataGrid and offers
 * export, print, label, edit, crew and receipt-note commands for the selected row. Initialize must
 * run first: it stores the owner window and data collection, translates controls, binds commands
 * and fills the warehouse combo box. Changing the warehouse or date runs RefreshSourceList, which
 * builds a flat list of WarehouseUserControlEntry rows from order positions and transport
 * processes through the FlattenHierarchy overloads. RenderData then groups that list into a view.
 * Expanded state is saved and restored across refreshes, and the grid selection decides which
 * command buttons are visible.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for WarehousePartUserControl.xaml
    /// </summary>
    public partial class WarehousePartUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Window that dialogs opened from this control are owned by; set only in Initialize.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Shared data source for warehouses, processes, positions and configuration; every method
        /// except the constructor dereferences it, so it must be set by Initialize first.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Remembers each row's expanded state across refreshes, keyed by the hash code of the
        /// row's Content object, so rows rebuilt for the same content reopen as the user left them.
        /// </summary>
        private Dictionary<int, bool> ExpandedStatusDictionary = new Dictionary<int, bool>();

        /// <summary>
        /// Selects the mode RefreshSourceList uses: true lists order positions and transport
        /// processes arriving at the selected warehouses; false lists transport processes leaving
        /// them.
        /// </summary>
        public bool Incoming;

        /// <summary>
        /// Rows of the last refresh; null until the first RefreshSourceList, a case
        /// SaveEntriesExpandedStatus tolerates.
        /// </summary>
        private List<WarehouseUserControlEntry> entries;

        /// <summary>
        /// Private routed commands, each bound to its handler and assigned to its button in
        /// HandleCommandBindings.
        /// </summary>
        private RoutedCommand CommandExportPdf = new RoutedCommand();
        private RoutedCommand CommandExportPrint = new RoutedCommand();
        private RoutedCommand CommandExportPrintLabel = new RoutedCommand();
        private RoutedCommand CommandExportExcel = new RoutedCommand();

        private RoutedCommand CommandCreateReceiptNote = new RoutedCommand();
        private RoutedCommand CommandEdit = new RoutedCommand();
        private RoutedCommand CommandEditCrew = new RoutedCommand();

        /// <summary>
        /// Only builds the XAML tree; the control has no data until Initialize is called.
        /// </summary>
        public WarehousePartUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets up the control once; the order matters because translation and command binding come
        /// before the grid columns and the warehouse list are filled.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            TranslateControls();
            HandleCommandBindings();

            // Grid columns come from configuration rather than from XAML, so the same column set
            // is used wherever WarehouseUserControlEntry rows are shown.
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.WarehouseUserControlEntryColumns);

            // The handler is attached after the items are assigned, so the assignment itself
            // cannot trigger a refresh through it.
            ComboBoxWarehouses.ItemsSource = _dataCollection.Warehouse;
            ComboBoxWarehouses.SelectionChanged += ComboBoxWarehouses_SelectionChanged;
        }

        /// <summary>
        /// Rebuilds the rows whenever the warehouse selection changes; exceptions are logged
        /// instead of escaping into the WPF event loop.
        /// </summary>
        private void ComboBoxWarehouses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                RefreshSourceList();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Passes null, which the private overload treats as nothing to render, so the grid keeps
        /// its current view.
        /// </summary>
        public void RenderData()
        {
            RenderData(null);
        }

        /// <summary>
        /// Rebuilds all rows from the current warehouse and date filters and shows them. State of
        /// the old rows is saved before the list is replaced, then applied to the new rows before
        /// rendering.
        /// </summary>
        public void RefreshSourceList()
        {
            SaveEntriesExpandedStatus(entries);
            entries = new List<WarehouseUserControlEntry>();

            if(Incoming)
            {
                // The upper bound is one day past the To date, so a To date at midnight still
                // admits anything on that day. An unset date picker yields DateTime.MinValue,
                // which makes the lower bound admit all past dates.
                entries.AddRange(GetOrderEntries(FromDate.SelectedDate.GetValueOrDefault(), ToDate.SelectedDate.GetValueOrDefault().AddDays(1)));

                if(ComboBoxWarehouses.SelectedItems != null)
                {
                    // Keeps transport processes that are neither deleted nor archived, whose
                    // TargetDate lies within the range, and whose target warehouse is among the
                    // selected ones.
                    entries.AddRange(FlattenHierarchy(_dataCollection.TransportProcesses.Where(tp => { return !tp.IsDeleted && !tp.IsArchived && tp.TargetDate >= FromDate.SelectedDate.GetValueOrDefault() && tp.TargetDate <= ToDate.SelectedDate.GetValueOrDefault().AddDays(1) && ComboBoxWarehouses.SelectedItems.OfType<Warehouse>().Contains(tp.TargetWarehouse); })));
                }
            }
            else
            {
                if (ComboBoxWarehouses.SelectedItems != null)
                {
                    // Outgoing mode applies the same filter to ShippingDate and the source
                    // warehouse instead; no order positions are listed here.
                    entries.AddRange(FlattenHierarchy(_dataCollection.TransportProcesses.Where(tp => { return !tp.IsDeleted && !tp.IsArchived && tp.ShippingDate >= FromDate.SelectedDate.GetValueOrDefault() && tp.ShippingDate <= ToDate.SelectedDate.GetValueOrDefault().AddDays(1) && ComboBoxWarehouses.SelectedItems.OfType<Warehouse>().Contains(tp.SourceWarehouse); })));
                }
            }

            // Applied after both sources are added so order rows and transport rows are restored
            // alike.
            LoadEntriesExpandedStatus(entries);

            RenderData(entries);
        }

        /// <summary>
        /// Restores each row's IsExpanded from the dictionary; rows whose content has no saved
        /// state, such as new ones, start collapsed.
        /// </summary>
        private void LoadEntriesExpandedStatus(List<WarehouseUserControlEntry> entries)
        {
            foreach(WarehouseUserControlEntry wuce in entries)
            {
                if (ExpandedStatusDictionary.ContainsKey(wuce.Content.GetHashCode()))
                {
                    wuce.IsExpanded = ExpandedStatusDictionary[wuce.Content.GetHashCode()];
                }
                else
                {
                    wuce.IsExpanded = false;
                }

            }
        }

        /// <summary>
        /// Records every current row's expanded state, overwriting earlier values for the same
        /// content hash.
        /// </summary>
        private void SaveEntriesExpandedStatus(List<WarehouseUserControlEntry> entries)
        {
            if (entries == null)
                return;

            foreach(WarehouseUserControlEntry wuce in entries)
            {
                ExpandedStatusDictionary[wuce.Content.GetHashCode()] = wuce.IsExpanded;
            }
        }

        /// <summary>
        /// Reads order positions for the date range through a stored procedure and keeps those
        /// still awaiting delivery to a selected warehouse. The positions list is filled inside the
        /// queued callback and then grouped by process through FlattenHierarchy.
        /// </summary>
        private IEnumerable<WarehouseUserControlEntry> GetOrderEntries(DateTime from, DateTime to)
        {
            List<Position> positions = new List<Position>();

            _dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_WAREHOUSEUSERCONTROL_GET_ORDER_POSITIONS", (command) => 
            {
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@from", from));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@to", to));

                using (System.Data.IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                         string hashCode = IxriNo.Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode");
                         Position p = null;

                         // Positions already held by the data collection are reused, so cached
                         // objects keep their loaded state.
                         if(_dataCollection.Positions.ContainsKey(hashCode) == true)
                         {
                             p = _dataCollection.Positions[hashCode];                             
                         }
                         else
                         {
                             // Unknown positions are loaded by hash code and linked to their
                             // process from the collection's process lookup.
                             p = new Position() { Hashcode = hashCode };
                             p.Load();
                             p.Process = _dataCollection.Processes[p.ProcessHashcode];

                             if(p.Process != null)
                             {
                                // A process whose positions are not yet loaded is loaded,
                                // augmented from the data collection and given display indexes, so
                                // its positions render in configured order.
                                if(p.Process.PositionsLoaded == false)
                                {
                                    p.Process.Load();
                                    p.Process.AugmentAll(_dataCollection);
                                    Position.CalculatePositionDisplayIndex(_dataCollection.Configuration, p.Process.Positions);
                                }
                             }
                        }

                        // Positions without a process are dropped. A null warehouse selection
                        // admits every target warehouse.
                        if (p.Process != null && (ComboBoxWarehouses.SelectedItems == null || ComboBoxWarehouses.SelectedItems.OfType<Warehouse>().Contains(p.TargetWarehouse)))
                        {
                            // Loads all processes sharing this process's root into the collection,
                            // doubling single quotes in the hash code before it is embedded in the
                            // quoted filter text.
                            _dataCollection.AppendProcesses($" `RootProcessHashcode`='{p.Process.RootProcessHashcode?.Replace("'", "''")}'");

                            // Delivery status is computed for the whole root process, then
                            // narrowed to the helper for this position.
                            ArticleDeliveryStatusHelper helper = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForRootProcess(_dataCollection, p.Process).FirstOrDefault(adsh => adsh.PositionHashcode == p.Hashcode);

                            // A position stays listed while its retrieved quantity is below the
                            // charged amount; the delta is negative, hence the sign flip. Example:
                            // ChargedAmount 10 and delta -4 gives 4 < 10, kept; delta -10 gives 10
                            // < 10, dropped. Positions with no helper are always kept.
                            if (helper == null || (helper.RetrievedQuantityDelta * -1 < p.ChargedAmount))
                            {
                                positions.Add(p);
                            }
                        }

                    }
                }
            });

            


            return FlattenHierarchy(positions);
        }


        /// <summary>
        /// Emits, per process, one selected group row followed by one row per position of that
        /// process, all in one flat list the grouped view nests later.
        /// </summary>
        private List<WarehouseUserControlEntry> FlattenHierarchy(IEnumerable<Position> input)
        {
            List<WarehouseUserControlEntry> result = new List<WarehouseUserControlEntry>();

            foreach (var group in input.GroupBy(p => p.Process))
            {
                WarehouseUserControlEntry topLevelElement = new WarehouseUserControlEntry();
                topLevelElement.IsSelected = true;
                topLevelElement.Content = group.Key;
                // The three expander styles set how many grouping levels show a visible expander
                // for the row: a process row shows only the first level.
                topLevelElement.StyleExpander1 = (Style)FindResource("FullHeightProcessGroupingExpanderStyle");
                topLevelElement.StyleExpander2 = (Style)FindResource("FullHeightProcessGroupingExpanderStyleInvisible");
                topLevelElement.StyleExpander3 = (Style)FindResource("FullHeightProcessGroupingExpanderStyleInvisible");
                List<object> secondLevelChildren = new List<object>();

                result.Add(topLevelElement);

                foreach (Position p in group)
                {
                    WarehouseUserControlEntry pos = new WarehouseUserControlEntry();
                    pos.Content = p;
                    // Position rows show expanders on the first two levels.
                    pos.StyleExpander1 = (Style)FindResource("FullHeightProcessGroupingExpanderStyle");
                    pos.StyleExpander2 = (Style)FindResource("FullHeightProcessGroupingExpanderStyle");
                    pos.StyleExpander3 = (Style)FindResource("FullHeightProcessGroupingExpanderStyleInvisible");

                    result.Add(pos);
                }

                // Children of a process row is set to an empty list; its positions appear only in
                // the flat result.
                topLevelElement.Children = secondLevelChildren;

            }
            return result;
        }

        /// <summary>
        /// Emits each transport process row followed by the rows of its shipments, packages and
        /// transport positions, depth first.
        /// </summary>
        private List<WarehouseUserControlEntry> FlattenHierarchy(IEnumerable<TransportProcess> input)
        {
            List<WarehouseUserControlEntry> result = new List<WarehouseUserControlEntry>();

            foreach (var transportProcess in input)
            {
                WarehouseUserControlEntry topLevelElement = new WarehouseUserControlEntry();
                topLevelElement.Content = transportProcess;
                topLevelElement.StyleExpander1 = (Style)FindResource("FullHeightProcessGroupingExpanderStyle");
                topLevelElement.StyleExpander2 = (Style)FindResource("FullHeightProcessGroupingExpanderStyleInvisible");
                topLevelElement.StyleExpander3 = (Style)FindResource("FullHeightProcessGroupingExpanderStyleInvisible");

                result.Add(topLevelElement);

                // Back-references are set on the shipments before they are flattened.
                transportProcess.Shipments.ForEach(s => s.ParentTransportProcess = transportProcess);

                List<WarehouseUserControlEntry> shipmentWarehouseUserControlEntry = FlattenHierarchy(transportProcess.Shipments);

                // Where is deferred, so Children is filtered when enumerated; it keeps only direct
                // shipment rows and drops the package and position rows that follow them in the
                // list.
                topLevelElement.Children = shipmentWarehouseUserControlEntry.Where(c => transportProcess.Shipments.Contains(c.Content));

                result.AddRange(shipmentWarehouseUserControlEntry);

            }
            return result;
        }

        /// <summary>
        /// Emits a row per non-anonymous shipment followed by its package rows; an anonymous
        /// shipment is skipped with its whole subtree.
        /// </summary>
        private List<WarehouseUserControlEntry> FlattenHierarchy(IEnumerable<TransportShipment> input)
        {
            List<WarehouseUserControlEntry> result = new List<WarehouseUserControlEntry>();

            foreach (var shipment in input)
            {
                if (!shipment.IsAnonymous)
                {
                    WarehouseUserControlEntry topLevelElement = new WarehouseUserControlEntry();
                    topLevelElement.Content = shipment;
                    topLevelElement.StyleExpander1 = (Style)FindResource("FullHeightProcessGroupingExpanderStyle");
                    topLevelElement.StyleExpander2 = (Style)FindResource("FullHeightProcessGroupingExpanderStyle");
                    topLevelElement.StyleExpander3 = (Style)FindResource("FullHeightProcessGroupingExpanderStyleInvisible");

                    result.Add(topLevelElement);

                    // Each package gets its parent shipment before its own rows are built.
                    shipment.TransportPackages.ForEach(tp => tp.ParentShipment = shipment);

                    List<WarehouseUserControlEntry> packageWarehouseUserControlEntry = FlattenHierarchy(shipment.TransportPackages);

                    // Children filters to direct package rows only, again lazily.
                    topLevelElement.Children = packageWarehouseUserControlEntry.Where((c) => { return shipment.TransportPackages.Contains(c.Content); });

                    result.AddRange(packageWarehouseUserControlEntry);
                }
            }
            return result;
        }

        /// <summary>
        /// Emits a row per non-anonymous package, with all three expander levels visible, followed
        /// by a row per transport position in it.
        /// </summary>
        private List<WarehouseUserControlEntry> FlattenHierarchy(IEnumerable<TransportPackage> input)
        {
            List<WarehouseUserControlEntry> result = new List<WarehouseUserControlEntry>();

            foreach (var package in input)
            {
                if(!package.IsAnonymous)
                {
                    WarehouseUserControlEntry topLevelElement = new WarehouseUserControlEntry();
                    topLevelElement.Content = package;
                    topLevelElement.StyleExpander1 = (Style)FindResource("FullHeightProcessGroupingExpanderStyle");
                    topLevelElement.StyleExpander2 = (Style)FindResource("FullHeightProcessGroupingExpanderStyle");
                    topLevelElement.StyleExpander3 = (Style)FindResource("FullHeightProcessGroupingExpanderStyle");

                    result.Add(topLevelElement);

                    package.Positions.ForEach(p => p.TransportPackage = package);

                    List<WarehouseUserControlEntry> positionWarehouseUserControlEntry = FlattenHierarchy(package.Positions);

                    // Children keeps only this package's transport position rows.
                    topLevelElement.Children = positionWarehouseUserControlEntry.Where((c) => { return package.Positions.Contains(c.Content); });

                    result.AddRange(positionWarehouseUserControlEntry);
                }
            }

            return result;
        }

        /// <summary>
        /// Leaf level: one row per transport position with only Content set, so it has no expander
        /// styles and no children.
        /// </summary>
        private List<WarehouseUserControlEntry> FlattenHierarchy(IEnumerable<TransportPosition> input)
        {
            List<WarehouseUserControlEntry> result = new List<WarehouseUserControlEntry>();

            foreach (var transportPosition in input)
            {
                WarehouseUserControlEntry topLevelElement = new WarehouseUserControlEntry();
                topLevelElement.Content = transportPosition;

                result.Add(topLevelElement);
            }

            return result;
        }

        /// <summary>
        /// Shows the given rows grouped three levels deep and tries to keep the previous selection;
        /// null leaves the grid unchanged.
        /// </summary>
        private void RenderData(List<WarehouseUserControlEntry> objects)
        {
            if (objects == null)
                return;

            var lastSelectedItem = DataGrid.SelectedItem;

            // A new view is created on each call, so grouping always reflects the list passed in.
            ListCollectionView view = new ListCollectionView(objects);
            // Group descriptions are applied in order, so rows nest by top, then second, then
            // third level object.
            view.GroupDescriptions.Add(new PropertyGroupDescription("TopLevelObject"));
            view.GroupDescriptions.Add(new PropertyGroupDescription("SecondLevelObject"));
            view.GroupDescriptions.Add(new PropertyGroupDescription("ThirdLevelObject"));


            DataGrid.ItemsSource = view;

            // The selected row object from before the refresh is added back to the grid's
            // selection.
            if (lastSelectedItem != null)
                DataGrid.SelectedItems.Add(lastSelectedItem);
        }

        /// <summary>
        /// Fills the no-data label and the button captions from the configured translations.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            translator.TranslateButton(ButtonExportPdf, "ButtonExportPdf");
            translator.TranslateButton(ButtonExportPrint, "ButtonExportPrint");
            translator.TranslateButton(ButtonExportExcel, "ButtonExportExcel");
            translator.TranslateButton(ButtonExportPrintLabel, "ButtonExportPrintLabel");

            translator.TranslateButton(ButtonEdit, "ButtonEdit");
            translator.TranslateButton(ButtonReceiptNote, "ReceiptNote");
            translator.TranslateButton(ButtonEditCrew, "ButtonEditCrewAssignment");
        }

        /// <summary>
        /// Binds each private routed command to this control and assigns it to its button; three
        /// commands also get a CanExecute handler that decides whether the button is enabled.
        /// </summary>
        private void HandleCommandBindings()
        {
            // Export PDF
            CommandBinding cb0 = new CommandBinding(CommandExportPdf, CommandExportPdf_Executed);
            CommandBindings.Add(cb0);
            ButtonExportPdf.Command = CommandExportPdf;

            // Export PRINT
            CommandBinding cb1 = new CommandBinding(CommandExportPrint, CommandExportPrint_Executed);
            CommandBindings.Add(cb1);
            ButtonExportPrint.Command = CommandExportPrint;

            // Export PRINT LABEL
            CommandBinding cb2 = new CommandBinding(CommandExportPrintLabel, CommandExportPrintLabel_Executed);
            CommandBindings.Add(cb2);
            ButtonExportPrintLabel.Command = CommandExportPrintLabel;
            ButtonExportPrintLabel.Button.CommandParameter = DataGrid; // TransportPackageCommands.PrintLabel_Executed is called with sender == ButtonExportPrintLabel.Button. This allows it to resolve the DataGrid that is contained in the UserControl from which the command was called

            // Export Excel
            CommandBinding cb3 = new CommandBinding(CommandExportExcel, CommandExportExcel_Executed);
            CommandBindings.Add(cb3);
            ButtonExportExcel.Command = CommandExportExcel;

            // Create ReceiptNote
            CommandBinding cbCreateReceiptNote = new CommandBinding(CommandCreateReceiptNote, CommandCreateReceiptNote_Executed, CanCreateReceiptNote);
            CommandBindings.Add(cbCreateReceiptNote);
            ButtonReceiptNote.Command = CommandCreateReceiptNote;

            //Edit
            CommandBinding cbEdit = new CommandBinding(CommandEdit, CommandEdit_Executed, CanEdit);
            CommandBindings.Add(cbEdit);
            ButtonEdit.Command = CommandEdit;

            //Edit Crew Assignments
            CommandBinding cbCommandEditCrew = new CommandBinding(CommandEditCrew, CommandEditCrew_Executed, CanEditCrew);
            CommandBindings.Add(cbCommandEditCrew);
            ButtonEditCrew.Command = CommandEditCrew;
        }

        /// <summary>
        /// Converts the selected process into a receipt note with default options; selections that
        /// are not process rows are ignored, and the created process is not used further here.
        /// </summary>
        private void CommandCreateReceiptNote_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                WarehouseUserControlEntry selectedEntry = DataGrid.SelectedItem as WarehouseUserControlEntry;

                if (selectedEntry != null && selectedEntry.Content is Process)
                {                   
                    ConvertProcessOptions options = new ConvertProcessOptions();
                    Process createdProcess;
                    ProcessUIController.ConvertProcess(_owner, _dataCollection, selectedEntry.Content as Process, ProcessVariation.ReceiptNote, out createdProcess, options);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Enabled only when exactly one row is selected and it holds a shipment or a process. The
        /// count check comes first, so the cast is reached only with a selection.
        /// </summary>
        private void CanEditCrew(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && ((DataGrid.SelectedItem as WarehouseUserControlEntry).Content is TransportShipment || (DataGrid.SelectedItem as WarehouseUserControlEntry).Content is Process);
        }

        /// <summary>
        /// Editing is enabled only for a single selected shipment row, even though
        /// DataGrid_SelectionChanged also shows the button for transport processes.
        /// </summary>
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && (DataGrid.SelectedItem as WarehouseUserControlEntry).Content is TransportShipment;
        }

        /// <summary>
        /// Receipt notes can be created only from a single selected process row.
        /// </summary>
        private void CanCreateReceiptNote(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && (DataGrid.SelectedItem as WarehouseUserControlEntry).Content is Process;
        }

        /// <summary>
        /// Always runs the export in Excel mode.
        /// </summary>
        private void CommandExportExcel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ExportExecuted(true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Index 1 selects printing in PdfPrintExportExecuted; the options dialog is shown.
        /// </summary>
        private void CommandExportPrint_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                PdfPrintExportExecuted(1, true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The call receives this control's sender and arguments; the DataGrid passed as the
        /// button's CommandParameter in HandleCommandBindings reaches it that way.
        /// </summary>
        private void CommandExportPrintLabel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                TransportPackageCommands.PrintLabel_Executed(sender, e);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Index 0 selects PDF output in PdfPrintExportExecuted; the options dialog is shown.
        /// </summary>
        private void CommandExportPdf_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                PdfPrintExportExecuted(0, true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the edit dialog for a selected shipment, giving it the transport process found by
        /// searching every transport process for one that contains the shipment.
        /// </summary>
        private void CommandEdit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    var content = (DataGrid.SelectedItem as WarehouseUserControlEntry).Content;

                    if (content is TransportShipment)
                    {
                        TransportShipmentContentHandler handler = new TransportShipmentContentHandler(_dataCollection, (DataGrid.SelectedItem as WarehouseUserControlEntry).Content as TransportShipment);
                        handler.CurrentTransportProcess = _dataCollection.TransportProcesses.FirstOrDefault(tp => tp.Shipments.Contains(handler.CurrentStorable));
                        handler.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the crew assignment dialog for a shipment or a process row, owned by the control's
        /// window.
        /// </summary>
        private void CommandEditCrew_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    var content = (DataGrid.SelectedItem as WarehouseUserControlEntry).Content;

                    if (content is TransportShipment)
                    {
                        new TransportShipmentCrewHandler(_dataCollection, (DataGrid.SelectedItem as WarehouseUserControlEntry).Content as TransportShipment) { Owner = _owner }.ShowDialog();
                    }

                    if (content is Process)
                    {
                        new TransportShipmentCrewHandler(_dataCollection, (DataGrid.SelectedItem as WarehouseUserControlEntry).Content as Process) { Owner = _owner }.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Exports all rows of the current view, not just the selection. The index chooses PDF (0)
        /// or print (1) both in the handler's constructor flag and in its selector. The printer is
        /// the last one used for articles, or the system default printer when none is stored.
        /// </summary>
        private void PdfPrintExportExecuted(int pdfPrintSelectorSelectedIndex, bool showOptions)
        {
            try
            {
                // Every row in the view must be IExportable; otherwise Cast throws and the
                // exception is logged in the catch below.
                List<IExportable> objectsForExport = DataGrid.ItemsSource.Cast<IExportable>().ToList();

                PdfHandler pdfHandler = new PdfHandler(_dataCollection, _owner, objectsForExport, pdfPrintSelectorSelectedIndex == 1, false, true, ExportType.Pdf, true, true);

                // The handler is used only when its own initialization succeeded.
                if (pdfHandler.FullyInitialized == true)
                {
                    pdfHandler.Owner = _owner;
                    pdfHandler.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;

                    if (!string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrinterArticle))
                    {
                        pdfHandler.PrinterName = _dataCollection.Configuration.LastUsedPrinterArticle;
                    }
                    else
                    {
                        System.Drawing.Printing.PrinterSettings settings = new System.Drawing.Printing.PrinterSettings();
                        pdfHandler.PrinterName = settings.PrinterName;
                    }
                    // Without the options dialog, the export runs directly with the preset values.
                    if (showOptions == true)
                    {
                        pdfHandler.ShowDialog();
                    }
                    else
                    {
                        pdfHandler.ShowOptions = false;
                        pdfHandler.DoExport();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Exports all rows of the current view through the CSV/Excel dialog; exceptions reach the
        /// calling command handler, which logs them.
        /// </summary>
        private void ExportExecuted(bool isExcelMode)
        {
            List<IExportable> objectsForExport = DataGrid.ItemsSource.Cast<IExportable>().ToList();

            CSVAndExcelHandler handler = new CSVAndExcelHandler();

            if (isExcelMode)
            {
                // OwnerType tells the handler which column set applies to these rows.
                handler.InitializeExcelMode(_dataCollection, objectsForExport, OwnerType.WarehouseUserControlEntry);
            }
            else
            {
                handler.InitializeCsvMode(_dataCollection, objectsForExport, OwnerType.WarehouseUserControlEntry);
            }

            handler.Owner = _owner;
            handler.ShowDialog();
        }

        /// <summary>
        /// A date change rebuilds the rows; exceptions are logged.
        /// </summary>
        private void FromDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                RefreshSourceList();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Shows only the command buttons that fit the selected row's content type; with no row
        /// selected, all four are hidden.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                WarehouseUserControlEntry wuce = DataGrid.SelectedItem as WarehouseUserControlEntry;

                if(wuce == null)
                {
                    ButtonReceiptNote.Visibility = Visibility.Hidden;
                    ButtonEdit.Visibility = Visibility.Hidden;
                    ButtonExportPrintLabel.Visibility = Visibility.Hidden;
                    ButtonEditCrew.Visibility = Visibility.Hidden;
                    return;
                }

                // Each type branch sets all four buttons explicitly, so the result does not depend
                // on the previous selection.
                if(wuce.Content is Process)
                {
                    ButtonReceiptNote.Visibility = Visibility.Visible;
                    ButtonEdit.Visibility = Visibility.Hidden;
                    ButtonExportPrintLabel.Visibility = Visibility.Hidden;
                    ButtonEditCrew.Visibility = Visibility.Visible;
                }
                // Content of a type not tested here, such as a TransportPosition row, runs no
                // branch and the buttons keep their previous visibility.
                if(wuce.Content is Position)
                {
                    ButtonReceiptNote.Visibility = Visibility.Hidden;
                    ButtonEdit.Visibility = Visibility.Hidden;
                    ButtonExportPrintLabel.Visibility = Visibility.Hidden;
                    ButtonEditCrew.Visibility = Visibility.Hidden;
                }
                if(wuce.Content is TransportProcess)
                {
                    ButtonReceiptNote.Visibility = Visibility.Hidden;
                    ButtonEdit.Visibility = Visibility.Visible;
                    ButtonExportPrintLabel.Visibility = Visibility.Hidden;
                    ButtonEditCrew.Visibility = Visibility.Hidden;
                }
                if(wuce.Content is TransportShipment)
                {
                    ButtonReceiptNote.Visibility = Visibility.Hidden;
                    ButtonEdit.Visibility = Visibility.Visible;
                    ButtonExportPrintLabel.Visibility = Visibility.Hidden;
                    ButtonEditCrew.Visibility = Visibility.Visible;
                }
                // Only package rows offer label printing.
                if(wuce.Content is TransportPackage)
                {
                    ButtonExportPrintLabel.Visibility = Visibility.Visible;
                    ButtonReceiptNote.Visibility = Visibility.Hidden;
                    ButtonEdit.Visibility = Visibility.Hidden;
                    ButtonEditCrew.Visibility = Visibility.Hidden;
                }
            }
            catch(Exception ex)
            {
                ex.Log();
            }
        }
    }
}
