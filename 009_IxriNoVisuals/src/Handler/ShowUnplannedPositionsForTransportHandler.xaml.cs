/*
 * A window that lists the positions of one process which have a target storage place and are not
 * yet in any transport package sourced from that process, and turns the user's selection into
 * transport processes. Construction sets up translations, command bindings and grid columns.
 * AugmentForm must then be called with the process, because RefreshDataGrid and
 * GetUnplannedPositions read CurrentStorable. Creating transports groups the selected positions by
 * target warehouse and builds, stores and registers one transport process, shipment, export
 * settings template and package per warehouse. It then refreshes the grid so the newly planned
 * positions drop out.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für ShowUnplannedPositionsForTransportHandler.xaml
    /// </summary>
    public partial class ShowUnplannedPositionsForTransportHandler : Window
    {
        public bool Saved { get; set; }
        /// <summary>
        /// The process being planned. It is null until AugmentForm runs, and RefreshDataGrid
        /// dereferences it.
        /// </summary>
        public Process CurrentStorable { get; set; }
        public bool IsReadOnly { get; set; }

        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;
        private ITabManager _tabManager;
        /// <summary>
        /// Selection wrappers behind the grid. The field is null before the first refresh, which
        /// CanOrder checks for.
        /// </summary>
        private List<SelectionHelper<Position>> positions;
        /// <summary>
        /// These commands are bound in HandleCommandBindings, and the order command's enabled state
        /// comes from CanOrder.
        /// </summary>
        public RoutedCommand CommandOrder = new RoutedCommand();
        public RoutedCommand CommandClose = new RoutedCommand();


        public ShowUnplannedPositionsForTransportHandler(DataCollection dataCollection, ITabManager tabManager)
        {
            InitializeComponent();
            // InitializeComponent must run first because Initialize uses XAML-named controls such
            // as DataGridPositions and the buttons.
            Initialize(dataCollection, tabManager);
        }


        /// <summary>
        /// Handling Constructor
        /// </summary>
        /// <param name="dataCollection"></param>
        private void Initialize(DataCollection dataCollection, ITabManager tabManager)
        {
            _dataCollection = dataCollection;
            _tabManager = tabManager;
            _controlTranslator = ControlTranslator.Instance(_dataCollection);


            HandleCommandBindings();
            TranslateControls();
            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.UnplannedPositionsForTransportColumns);
        }


        /// <summary>
        /// Function translating the controls
        /// </summary>
        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("TitleShowUnplannedPositionsForTransportHandler");
            _controlTranslator.TranslateLabel(NoDataLabel, "NoDataFound");

            _controlTranslator.TranslateButton(ButtonOrder, "ButtonCreateTransportProcesses");
            _controlTranslator.TranslateButton(ButtonClose, "ButtonClose");
        }

        /// <summary>
        /// Binding Handling for Command Buttons
        /// </summary>
        public void HandleCommandBindings()
        {
            //Button Order
            CommandBinding CommandOrderBind = new CommandBinding(CommandOrder, CommandOrder_Executed, CanOrder);
            CommandBindings.Add(CommandOrderBind);
            // Assigning the command to the button lets CanOrder enable or disable it.
            ButtonOrder.Command = CommandOrder;

            //Button Close
            CommandBinding CommandCloseBind = new CommandBinding(CommandClose, CommandClose_Executed);
            CommandBindings.Add(CommandCloseBind);
            ButtonClose.Command = CommandClose;

            //Escape to close this handler
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandClose);
        }


        private void CanOrder(object sender, CanExecuteRoutedEventArgs e)
        {
            // The create button is enabled only while at least one grid row is ticked.
            e.CanExecute = positions != null && positions.Any(p => p.IsSelected);
        }


        /// <summary>
        /// Visualize the currently chosen Process
        /// </summary>
        /// <param name="process"></param>
        public void AugmentForm(Process process)
        {
            // Load and AugmentAll both run before CurrentStorable is set, so RefreshDataGrid only
            // sees the process after both calls.
            process.Load();
            process.AugmentAll(_dataCollection);

            CurrentStorable = process;
            RefreshDataGrid();
        }


        public void RefreshDataGrid()
        {
            // Example: if the process has positions A, B and C, and B already appears as a source
            // position in a package sourced from this process, only A and C remain.
            List<string> unplannedPositionHashcodes = GetUnplannedPositions(CurrentStorable.Positions.Select(p => p.Hashcode));
            // Of the unplanned positions, those without a TargetWarehouseStoragePlace are left
            // out, because transports are grouped by that place's warehouse.
            positions = CurrentStorable.Positions[unplannedPositionHashcodes].Where(p => p.TargetWarehouseStoragePlace != null).CreateSelectableObjectList();

            DataGridPositions.ItemsSource = positions;
            DataGridPositions.Items.Refresh();
        }

        private void CreateTransportProcessFromSelectedPositions()
        {
            // There is one group per target warehouse. For example, three selected positions, two
            // for warehouse W1 and one for W2, give two groups and therefore two transport
            // processes.
            var positionsGrouping = positions.Where(p => p.IsSelected).Select(p => p.Content).GroupBy(p => p.TargetWarehouseStoragePlace.Warehouse);

            List<TransportProcess> transportProcesses = new List<TransportProcess>();

            foreach (var group in positionsGrouping)
            {
                TransportProcess tp = new TransportProcess()
                {
                    IsLoaded = true
                };
                // Each transport process links back to the process the positions came from.
                tp.Processes.Add(CurrentStorable);

                var generator1 = _dataCollection.GenericNumberAssignments.GetGenericNumber(GenericNumberTargetType.TransportProcess);
                // The process, the shipment and the package each reserve their own identifier from
                // the matching number assignment. If this throws partway through,
                // CommandOrder_Executed logs it, and the groups handled earlier stay stored and
                // registered.
                tp.Identifier = generator1.ReserveNumber(null);


                TransportShipment ts = new TransportShipment() { IsLoaded = true };
                ts.TransportExportSettings = new TransportExportSettingsTemplate();
                ts.TransportExportSettings.Name = _dataCollection.Configuration.TranslationCollection.GetTranslation("TransportExportSettings");
                ts.TransportExportSettings.IsLoaded = true;
                // The template is tied to its shipment through the shipment's hashcode.
                ts.TransportExportSettings.TransportShipmentHashcode = ts.Hashcode;

                var generator2 = _dataCollection.GenericNumberAssignments.GetGenericNumber(GenericNumberTargetType.TransportShipment);
                ts.Identifier = generator2.ReserveNumber(null);

                TransportPackage transportPackage = new TransportPackage() { IsLoaded = true };
                // GetUnplannedPositions matches on SourceProcess, so this link is what later marks
                // these positions as planned.
                transportPackage.SourceProcess = this.CurrentStorable;

                var generator3 = _dataCollection.GenericNumberAssignments.GetGenericNumber(GenericNumberTargetType.TransportPackage);
                transportPackage.Identifier = generator3.ReserveNumber(null);

                ts.TransportPackages.Add(transportPackage);

                tp.Shipments.Add(ts);

                tp.TargetWarehouse = group.Key;

                foreach (Position p in group)
                {
                    // Each selected position becomes a transport position that keeps its source
                    // hashcode, which GetUnplannedPositions compares against.
                    transportPackage.Positions.Add(new TransportPosition()
                    {
                        SourcePositionHashcode = p.Hashcode,
                        ArticleSummary = p.ArticleSummary,
                        ChargedAmount = p.ChargedAmount,
                        TransportPackageHashcode = transportPackage.Hashcode
                    });
                }

                transportProcesses.Add(tp);

                // Only the export settings template and the transport process are passed to
                // StoringProcessor here.
                StoringProcessor.HandleStorable(ts.TransportExportSettings);
                StoringProcessor.HandleStorable(tp);

                _dataCollection.TransportExportSettingsTemplates.Add(ts.TransportExportSettings);
                _dataCollection.TransportPackages.Add(transportPackage);
                _dataCollection.TransportShipments.Add(ts);
                // The transport process must be in TransportProcesses before the refresh below,
                // because GetUnplannedPositions walks only that collection down to packages and
                // positions.
                _dataCollection.TransportProcesses.Add(tp);

            }

            this.RefreshDataGrid();

            // The count is zero only if no selected position formed a group.
            if (transportProcesses.Count > 0)
            {
                PopupControls.InformationDialogue(this, _dataCollection.Configuration, $"Es wurden folgende Transportvorgänge erstellt: {string.Join(", ", transportProcesses.Select(p => p.Identifier))}", "Transportvorgänge");
            }
            else
            {
                PopupControls.InformationDialogue(this, _dataCollection.Configuration, $"Es wurden keine Transportvorgänge erstellt.", "Transportvorgänge");
            }
        }



        /// <summary>
        /// Returns the given hashcodes that no transport position from a package sourced from
        /// CurrentStorable refers to. Input order is kept, and duplicates in the input are kept as
        /// well.
        /// </summary>
        public List<string> GetUnplannedPositions(IEnumerable<string> positionHashcodes)
        {
            // Packages without a SourceProcess are skipped, and planned positions are compared by
            // their source hashcode only.
            List<string> result = new List<string>();

            //find all positions in already existing transports
            var plannedPositions = _dataCollection.TransportProcesses.SelectMany(tp => tp.Shipments)
                    .SelectMany(s => s.TransportPackages)
                    .Where(tp => tp.SourceProcess != null && tp.SourceProcess.Hashcode == this.CurrentStorable.Hashcode)
                    .SelectMany(tp => tp.Positions);
            //check for every position its inclusion in a transports positions, that the source Hashcode is equally, if there isn't such a match, save it in a list and return it.
            foreach (string hashcode in positionHashcodes)
            {
                // plannedPositions is a deferred query, so it is enumerated again for every
                // hashcode checked.
                if (!plannedPositions.Any(tpos => tpos.SourcePositionHashcode == hashcode))
                {
                    result.Add(hashcode);
                }
            }

            return result;
        }

        /// <summary>
        /// Close without any actions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Escape runs this same command through the key gesture added in
                // HandleCommandBindings.
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Create transport processes from the selected records of the position grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandOrder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Exceptions are logged and swallowed, so the window stays open after a failed
                // creation.
                CreateTransportProcessFromSelectedPositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Final initializations
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Once loaded, the splash screen is stopped and this window is brought to the
                // front.
                SplashScreenFactory.StopSplashScreen();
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
                // Owner may be null, and the null-conditional call then skips activation.
                this.Owner?.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
