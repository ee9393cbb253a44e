/*
 * Drives an auto-paging screen that lists the processes of one configured cost center. The
 * constructor loads the processes and shows the first page; once the control has loaded, a
 * DispatcherTimer ticks at the configured interval, and each tick moves _processIndex on through
 * TabManager.CalculateIndex and calls Filter again. Filter reloads the processes from the data
 * collection and hands TabManager a window of ProcessScreenInstallationItemsToShow items starting
 * at _processIndex. A double-click opens the selected process if the user holds the general edit
 * right or is authorised for that process.
 */
namespace CyraRex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Controller;
    using CyraRex.Handler;

    public partial class ProcessScreenInstallationUserControl : UserControl
    {
        public string Identification { get; set; }

        private Window _owner = null;
        private DataCollection _dataCollection;
        private IxriNo.DataWarehouse.Models.ThreadUtilities _threadUtilities;

        /// <summary>
        /// This is the start position of the page that is shown; it begins at 0 and is advanced by
        /// each timer tick.
        /// </summary>
        private int _processIndex;
        private List<Process> _processes;
        /// <summary>
        /// It is passed by ref to TabManager.CalculateIndex, which can read and change it across
        /// ticks.
        /// </summary>
        private bool _isFirstRun = true;

        public ProcessScreenInstallationUserControl(Window owner, DataCollection dataCollection, IxriNo.DataWarehouse.Models.ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;

            TranslateControls();

            InitializeDataGrids();
            this.Loaded += Window_Loaded;
        }

        private void TranslateControls()
        {
            NoDataLabelDataGridProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            NoDataLabelDataGridCrew.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        private void InitializeDataGrids()
        {
            this.InitializeDataGridProcesses();
            this.Filter();
        }

        private void InitializeDataGridProcesses()
        {
            try
            {
                DataGridProcesses.Columns.Clear();
                DataGridControls.RenderDataGridColumns(DataGridProcesses, this._dataCollection.Configuration.ProcessScreenInstallationProcessColumns, true);
                // The status column is inserted at position 0 after the configured columns are
                // built, so it always comes first; its look comes from the
                // DataGridStyleColumnProcessScreenStatus resource.
                DataGridProcesses.Columns.Insert(0, DataGridFactory.CreateCustomizedCellStyleColumn(string.Empty, ((Style)this.FindResource("DataGridStyleColumnProcessScreenStatus")), false));
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void InitializeDataGridCrew()
        {
        }

        private void Filter()
        {
            // Single quotes in the hashcode are doubled before it goes into the condition string,
            // so O'B becomes O''B.
            _dataCollection.AppendProcesses($"CostCenterHashcode='{_dataCollection.Configuration.ProcessScreenInstallationCostCenterHashcode?.Replace("'", "''")}'");
            // The in-memory list is filtered again by cost center, because Processes can also hold
            // processes that were loaded for other uses.
            _processes = _dataCollection.Processes.Where(p => p.CostCenter?.Hashcode == _dataCollection.Configuration.ProcessScreenInstallationCostCenterHashcode).ToList();
            List<Process> processesToShow = TabManager.GetItemsToShow(_processes, _processIndex, _dataCollection.Configuration.ProcessScreenInstallationItemsToShow).Cast<Process>().ToList();

            DataGridProcesses.ItemsSource = null;
            DataGridProcesses.ItemsSource = processesToShow;
        }

        private void DataGridProcesses_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A double-click that starts inside a scrollbar is ignored, so fast scrolling does
                // not open a process.
                if ((e.OriginalSource as FrameworkElement)?.FindAncestor<ScrollBar>() == null)
                {
                    if (sender is DataGrid dataGrid && dataGrid.SelectedItem is Process process)
                    {
                        // Either check is enough: the general EDIT right on processes, or EDIT
                        // authorisation for this particular process.
                        if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT") || ProcessController.AuthorisedForProcess(_dataCollection, process, "EDIT"))
                        {
                            ProcessHandlerManager.Instance.OpenProcess(_owner, _dataCollection, process, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
                dispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);
                // The interval is the configured number of whole seconds; for example, 30 gives a
                // 30-second TimeSpan.
                dispatcherTimer.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.ProcessScreenInstallationTimerTickSeconds);
                dispatcherTimer.Start();
                // Unsubscribing means a later Loaded event, such as when the control is shown
                // again, does not start a second timer.
                this.Loaded -= Window_Loaded;
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void DispatcherTimer_Tick(object sender, System.EventArgs e)
        {
            try
            {
                // The count comes from the list built by the previous Filter call, and Filter then
                // reloads the list for the new index.
                _processIndex = TabManager.CalculateIndex(_processIndex, _processes.Count, _dataCollection.Configuration.ProcessScreenInstallationItemsToShow, ref _isFirstRun);
                this.Filter();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }
    }
}
