/*
 * A WPF window that lists, for one target process, the positions of related order processes, or
 * optionally the target's own positions that are still not fully ordered. The constructor stores
 * the owner, data collection and target process, then builds the default grid, translates labels,
 * binds commands and sets up the language box. Both loading paths work the same way. They collect
 * the process island linked by Order connections and gather its positions. They load the position
 * network over those positions. Then they walk each target position's island. Two grids share the
 * window and only one is visible at a time; the checkbox switches between them. The Positions list
 * filled for the default grid is what export and its enabled state rely on.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ProcessOrderStatusHandler.xaml
    /// </summary>
    public partial class ProcessOrderStatusHandler : Window
    {

        public List<Position> CountedPositions { get; private set; }

        /// <summary>
        /// Set only by FillDataGrid from GetPositions; showing the not-ordered grid does not change
        /// it, so export and CanExport keep using the ordered-position list.
        /// </summary>
        public List<Position> Positions { get; set; }

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandExportExcel = new RoutedCommand();
        private DataCollection _dataCollection;
        private Process _targetProcess;


        public ProcessOrderStatusHandler(Window owner, DataCollection dataCollection, Process targetProcess)
        {
            InitializeComponent();
            Owner = owner;
            _dataCollection = dataCollection;
            _targetProcess = targetProcess;
            // The grid is filled before the command bindings are made, so Positions is already
            // assigned when CanExport first queries it.
            InitializeDataGrid();
            TranslateControls();
            HandleCommandBindings();
            ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, ComboBoxLanguage_SelectionChanged);
        }

        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both grids are refreshed, including the collapsed one, so whichever grid is shown
            // next already reflects the newly selected UI language.
            if (ComboBoxLanguage.SelectedItem != null)
            {
                TranslationController.CurrentUILanguage = (TranslationCollection)ComboBoxLanguage.SelectedItem;
                DataGridArticles.Items.Refresh();
                DataGridArticles2.Items.Refresh();
            }
        }

        #region interactivity and commands

        public void HandleCommandBindings()
        {
            CommandBinding cbCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(cbCancel);
            // Escape runs the cancel command, which closes the window through CancelButton_Click.
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Escape, System.Windows.Input.ModifierKeys.None, CommandCancel);

            // CanExport is the can-execute handler, so the export button is disabled whenever
            // Positions is empty.
            CommandBinding cbCommandExportToExcel = new CommandBinding(CommandExportExcel, CommandExportExcel_Executed, CanExport);
            CommandBindings.Add(cbCommandExportToExcel);
            ButtonExportExcel.Command = CommandExportExcel;
        }

        private void CanExport(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Positions.Any();
        }
        #endregion

        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            // The window title combines the translated caption with the target process identifier.
            this.Title = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessStatusHandler")}: {_targetProcess.Identifier}";
            controlTranslator.TranslateLabel(Headline, "ProcessStatusPositions");
            controlTranslator.TranslateCheckbox(CheckBoxShowNotOrdered, "CheckBoxShowNotOrdered");
            controlTranslator.TranslateButton(ButtonExportExcel, "ButtonExportExcel");
        }

        private void CheckBoxShowNotOrdered_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Each toggle rebuilds the chosen grid's columns and reloads its data from
                // scratch, rather than reusing what was loaded before.
                if (CheckBoxShowNotOrdered.IsChecked.Value)
                {
                    InitializeDataGridNotOrdered();
                }
                else
                {
                    InitializeDataGrid();
                }

            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void InitializeDataGrid()
        {
            DataGridArticles.Visibility = Visibility.Visible;
            DataGridArticles2.Visibility = Visibility.Collapsed;
            // Group styles and columns are cleared before being added, so repeated toggling does
            // not pile up duplicate groupings or columns.
            DataGridArticles.GroupStyle.Clear();
            DataGridArticles.GroupStyle.Add((GroupStyle)FindResource("DataGridProcessesGroupStyle"));
            DataGridArticles.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridArticles, _dataCollection.Configuration.OrderProcessStatusColumns);
            FillDataGrid();
            DataGridArticles.UpdateLayout();
        }

        private void InitializeDataGridNotOrdered()
        {
            DataGridArticles2.Visibility = Visibility.Visible;
            DataGridArticles.Visibility = Visibility.Collapsed;
            // The not-ordered grid gets its group style cleared but none added, so it shows a flat
            // list, unlike the default grid.
            DataGridArticles2.GroupStyle.Clear();
            DataGridArticles2.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridArticles2, _dataCollection.Configuration.OrderProcessStatusNotOrderedColumns);
            FillDataGridNotOrdered();
        }

        private void FillDataGrid()
        {
            DataGridArticles.ItemsSource = null;
            // Asks the data collection to append the processes whose RootProcessHashcode equals
            // the target's, before positions are resolved through the node networks.
            _dataCollection.AppendProcesses($" `RootProcessHashcode`='{_targetProcess.RootProcessHashcode}'");

            Positions = GetPositions();
            System.Windows.Data.ListCollectionView lcvPositions = new System.Windows.Data.ListCollectionView(Positions);
            // Rows are grouped by the name of the person on each position's process, shown through
            // the DataGridProcessesGroupStyle resource.
            lcvPositions.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("Process.Person.Name"));
            DataGridArticles.ItemsSource = null;
            DataGridArticles.ItemsSource = lcvPositions;
            DataGridArticles.Items.Refresh();
        }

        private void FillDataGridNotOrdered()
        {
            // The default grid's source is cleared here as well, even though the results of this
            // method go to DataGridArticles2.
            DataGridArticles.ItemsSource = null;
            _dataCollection.AppendProcesses($" `RootProcessHashcode`='{_targetProcess.RootProcessHashcode}'");

            List<SelectionHelper<Position>> allPositions = new List<SelectionHelper<Position>>();

            // Without a target process allPositions stays empty and the grid ends up with no rows.
            if (_targetProcess != null)
            {
                _targetProcess.Load();

                List<Position> allPositionsInRootProcess = new List<Position>();

                ProcessNodeNetworkStorer processNodeNetworkStorerOrders = new ProcessNodeNetworkStorer(_dataCollection.Client);
                BasicNodeNetworkController<Process, ProcessNodeConnection> controllerProcess = new BasicNodeNetworkController<Process, ProcessNodeConnection>();

                processNodeNetworkStorerOrders.Load(_targetProcess, ProcessNodeConnectionType.Order);

                // Every other process in the target's Order island is loaded with cache, and its
                // positions are added without duplicates. The target's own positions follow, so
                // the position network can link across all of them.
                foreach (var child in controllerProcess.GetIslandForNode(processNodeNetworkStorerOrders.NodeNetwork, _targetProcess).Nodes.Where(p => p != null && p != _targetProcess).ToList())
                {
                    child.LoadWithCache();
                    allPositionsInRootProcess.AddUniqueRange(child.Positions);
                }
                allPositionsInRootProcess.AddUniqueRange(_targetProcess.Positions);

                var positionsNetwork = new PositionNodeNetworkStorer(_dataCollection.Client);
                // Loading Order connections over the whole collected set lets a target position's
                // island reach positions in other processes of the same process island.
                positionsNetwork.Load(allPositionsInRootProcess, PositionNodeConnectionType.Order);

                var controllerPositions = new BasicNodeNetworkController<Position, PositionNodeConnection>();
                // Only the target's own positions become rows; their SelectedQuantity is then
                // overwritten with the quantity still open.
                allPositions = _targetProcess.Positions.CreateSelectableObjectList();

                foreach (SelectionHelper<Position> sh in allPositions)
                {
                    // Sums ChargedAmount over island positions that belong to an Order process,
                    // excluding the position itself. Example: a target position charged 10 whose
                    // island holds order positions of 4 and 3 gets 7 delivered and an open
                    // quantity of 3.
                    decimal quantityDelivered = controllerPositions.GetIslandForNode(positionsNetwork.NodeNetwork, sh.Content).Nodes
                        .Where(p => p.Process.ProcessVariation == ProcessVariation.Order && 
                               p != sh.Content)
                        .Sum(p => p.ChargedAmount);

                    sh.SelectedQuantity = sh.Content.ChargedAmount - quantityDelivered;
                }
            }
            DataGridArticles2.ItemsSource = null;
            // Positions whose orders cover or exceed their charged amount end up at zero or below
            // and are left out. In the 10 versus 4 and 3 example, the row stays with 3.
            DataGridArticles2.ItemsSource = allPositions.Where(sh => sh.SelectedQuantity > 0m);
            DataGridArticles2.Items.Refresh();
        }

        /// <summary>
        /// Repeats the island loading of FillDataGridNotOrdered, but returns the order-variation
        /// positions found in each target position's island. It does not exclude the target
        /// position, so if the target itself is an Order process its own positions are included.
        /// </summary>
        public List<Position> GetPositions()
        {
            List<Position> positions = new List<Position>();
            if (_targetProcess != null)
            {
                _targetProcess.Load();

                List<Position> allPositionsInRootProcess = new List<Position>();

                ProcessNodeNetworkStorer processNodeNetworkStorerOrders = new ProcessNodeNetworkStorer(_dataCollection.Client);
                BasicNodeNetworkController<Process, ProcessNodeConnection> controllerProcess = new BasicNodeNetworkController<Process, ProcessNodeConnection>();

                processNodeNetworkStorerOrders.Load(_targetProcess, ProcessNodeConnectionType.Order);

                foreach (var child in controllerProcess.GetIslandForNode(processNodeNetworkStorerOrders.NodeNetwork, _targetProcess).Nodes.Where(p => p != null && p != _targetProcess).ToList())
                {
                    child.LoadWithCache();
                    allPositionsInRootProcess.AddUniqueRange(child.Positions);
                }
                allPositionsInRootProcess.AddUniqueRange(_targetProcess.Positions);

                var positionsNetwork = new PositionNodeNetworkStorer(_dataCollection.Client);
                positionsNetwork.Load(allPositionsInRootProcess, PositionNodeConnectionType.Order);

                var controllerPositions = new BasicNodeNetworkController<Position, PositionNodeConnection>();

                foreach (Position position in _targetProcess.Positions)
                {
                    // A position's island can contain positions from several target positions, so
                    // order lines are added uniquely in case two target positions share an island.
                    positions.AddUniqueRange(controllerPositions.GetIslandForNode(positionsNetwork.NodeNetwork, position).Nodes.Where(p => p.Process.ProcessVariation == ProcessVariation.Order).ToList());
                }
            }
            // Returns an empty list when there is no target process.
            return positions;
        }

        private void CommandExportExcel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                List<IExportable> exportables = new List<IExportable>();
                // Positions are copied one by one into a list of IExportable, because the export
                // popup takes that interface type.
                foreach (Position p in Positions)
                {
                    exportables.Add(p);
                }
                CSVAndExcelHandler popup = new CSVAndExcelHandler();
                // The popup is initialized in Excel mode before being shown modally with this
                // window as owner. It always receives Positions, even while the not-ordered grid
                // is visible.
                popup.InitializeExcelMode(_dataCollection, exportables);

                popup.Owner = this;
                popup.ShowDialog();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Stops the splash screen shown while the window was loading, then brings this
                // window to the front.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Reactivating the owner on close returns focus to the window that opened this
                // one.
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
    }
}
