/*
 * Shows service processes in three self-paging grids: confirmations without a device-check flag,
 * confirmations with that flag, and a to-do list of confirmations due soon plus offers left
 * unchanged for a while. The constructor sets translated labels and column layouts, and then
 * Filter fills the per-pane lists and shows the current page of each. A DispatcherTimer, created
 * on the first Loaded event, moves each pane's page index forward on every tick and then calls
 * Filter again, so the data is re-queried as the pages change. Double-clicking a row opens that
 * process when the current user has edit rights.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using CyraRex.Controller;
using CyraRex.Controls;
using CyraRex.Handler;
using CyraRex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for ProcessScreenServiceUserControl.xaml
    /// </summary>
    public partial class ProcessScreenServiceUserControl : UserControl, ITabUserControl
    {
        public string Identification { get; set; }

        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Start index of the page shown in each pane, advanced on every timer tick by
        /// TabManager.CalculateIndex.
        /// </summary>
        private int _processIndexTopLeft;
        private int _processIndexTopRight;
        private int _processIndexBottom;
        /// <summary>
        /// First-run flags for each pane, passed by ref to TabManager.CalculateIndex, which may
        /// change them.
        /// </summary>
        private bool _isFirstRunTopLeft = true;
        private bool _isFirstRunTopRight = true;
        private bool _isFirstRunBottom = true;
        /// <summary>
        /// Full filtered lists for each pane, built by Filter; they stay null until Filter
        /// completes once.
        /// </summary>
        private List<Process> _processesTopLeft;
        private List<Process> _processesTopRight;
        private List<Process> _processesBottom;
        private DispatcherTimer _dispatcherTimer;

        public ProcessScreenServiceUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._threadUtilities = threadUtilities;
            this.Identification = identification;
            // Both lambdas are added before Window_Loaded, so on the first Loaded event the timer
            // is still null and only Window_Loaded starts it; on later Loaded and Unloaded events
            // these restart and pause the same timer.
            this.Loaded += (s, e) => this._dispatcherTimer?.Start();
            this.Unloaded += (s, e) => this._dispatcherTimer?.Stop();
            this.NoDataLabelServiceTopLeft.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            this.NoDataLabelServiceTopRight.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            this.NoDataLabelServiceBottom.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            this.HeadlineServiceTopLeft.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenServiceHeadlineConfirmations");
            this.HeadlineServiceTopRight.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenServiceHeadlineConfirmationsDeviceCheck");
            this.HeadlineServiceBottom.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenServiceHeadlineToDo");
            this.TextBlockRed.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenServiceDescriptionScaleRed");
            this.TextBlockYellow.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenServiceDescriptionScaleYellow");
            this.TextBlockOrange.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenServiceDescriptionScaleOrange");
            // The grid columns must be in place before the first Filter call sets ItemsSource, so
            // this runs after the labels and before Loaded.
            this.InitializeDataGrid();
            this.Loaded += Window_Loaded;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            this._dispatcherTimer = dispatcherTimer;
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            // Only whole seconds are set here; for example, a setting of 10 gives a tick every ten
            // seconds.
            dispatcherTimer.Interval = new TimeSpan(0, 0, this._dataCollection.Configuration.ProcessScreenServiceTimerTickSeconds);
            dispatcherTimer.Start();
            // The handler unsubscribes itself so that loading the control again does not start a
            // second timer. The timer stops on Unloaded and starts again on Loaded.
            this.Loaded -= Window_Loaded;
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // The lists are filled only by Filter, and this tick calls Filter only inside this
            // check, so if the first Filter never completed, the ticks do nothing.
            if (_processesTopLeft != null && _processesTopRight != null && _processesBottom != null)
            {
                // Indexes are advanced using the counts from the previous Filter run, and then
                // Filter re-queries and shows the page at the new index.
                this._processIndexTopLeft = TabManager.CalculateIndex(_processIndexTopLeft, _processesTopLeft.Count, _dataCollection.Configuration.ProcessScreenServiceItemsToShow,
                   ref _isFirstRunTopLeft);
                this._processIndexTopRight = TabManager.CalculateIndex(_processIndexTopRight, _processesTopRight.Count, _dataCollection.Configuration.ProcessScreenServiceItemsToShow,
                   ref _isFirstRunTopRight);
                this._processIndexBottom = TabManager.CalculateIndex(_processIndexBottom, _processesBottom.Count, _dataCollection.Configuration.ProcessScreenServiceItemsToShow,
                   ref _isFirstRunBottom);
                Filter();
            }
        }

        private void InitializeDataGrid()
        {
            // Any exception from column rendering or the first Filter is caught below, so
            // construction still finishes, possibly with empty grids.
            try
            {
                this.DataGridServiceTopLeft.Columns.Clear();
                DataGridControls.RenderDataGridColumns(this.DataGridServiceTopLeft,
                    this._dataCollection.Configuration.ProcessScreenServiceConfirmationsNonDeviceCheckColumns, true, 0);

                this.DataGridServiceTopRight.Columns.Clear();
                DataGridControls.RenderDataGridColumns(this.DataGridServiceTopRight,
                    this._dataCollection.Configuration.ProcessScreenServiceConfirmationsDeviceCheckColumns, true, 0);

                this.DataGridServiceBottom.Columns.Clear();
                DataGridControls.RenderDataGridColumns(this.DataGridServiceBottom,
                    this._dataCollection.Configuration.ProcessScreenServiceCallToActionColumns, true, 0);
                Filter();
            }
            catch { }
        }

        public void Filter()
        {
            if (this._dataCollection != null && this._dataCollection != null)
            {
                // Called with the service process type and the confirmation variation; the count
                // it returns through out is not read here.
                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null,
                    new List<ProcessType> { ProcessType.ServiceProcess }, new List<ProcessVariation> { ProcessVariation.Confirmation },
                    null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null,
                    out int dataCount);

                // Keeps processes that are not deleted, not archived and of the service type, and
                // whose status is either null or not one of seven completed or stopped states
                // (delivered, sent, finished, direct delivery, paid, reminded, blocked).
                var processes = _dataCollection.Processes.Where(p => !p.IsDeleted && !p.IsArchived && p.ProcessType == ProcessType.ServiceProcess &&
                    (p.ProcessStatus == null ||
                    (p.ProcessStatus != null && p.ProcessStatus.Value != ProcessStatus.DELIVERED && p.ProcessStatus.Value != ProcessStatus.SENT &&
                        p.ProcessStatus.Value != ProcessStatus.FINISHED && p.ProcessStatus.Value != ProcessStatus.DIRECT_DELIVERY
                        && p.ProcessStatus.Value != ProcessStatus.PAID && p.ProcessStatus.Value != ProcessStatus.REMINDED && p.ProcessStatus.Value != ProcessStatus.BLOCKED))).ToList();

                processes.ForEach(p => p.CalculateProcessScreenVisibility());

                // The device-check flags are fetched once for the whole filtered set, and each
                // split below only asks whether a process is flagged.
                FlagCollection flags = FlagsController.GetFlags(processes.ToList(), FlagType.OriginDeviceCheck);

                // Together with the next line, this splits the confirmations by flag, so each
                // confirmation lands in exactly one of the two top panes.
                this._processesTopLeft = processes.Where(p => p.ProcessVariation == ProcessVariation.Confirmation && !flags.IsSet(p)).ToList();

                this._processesTopRight = processes.Where(p => p.ProcessVariation == ProcessVariation.Confirmation && flags.IsSet(p)).ToList();

                this._processesBottom = processes.Where(p =>
            (p.ProcessVariation == ProcessVariation.Confirmation &&
                    p.DeliveryDate <= DateTime.Now.Date.AddDays(_dataCollection.Configuration.ProcessScreenServiceToDoDays + 1))
                  ||
                     (p.ProcessVariation == ProcessVariation.Offer &&
                     p.Changed <= DateTime.Now.Date.AddDays(1 - _dataCollection.Configuration.ProcessScreenServiceOfferNoChangeDays))).ToList();

                // TabManager returns only the part of the full list that starts at the pane's
                // current index and is sized by ItemsToShow; the cast turns it back into a list of
                // Process.
                List<Process> processesTopLeftToShow = TabManager
                       .GetItemsToShow(this._processesTopLeft, this._processIndexTopLeft,
                                          this._dataCollection.Configuration.ProcessScreenServiceItemsToShow)
                       .Cast<Process>().ToList();
                this.DataGridServiceTopLeft.ItemsSource = processesTopLeftToShow;
                this.DataGridServiceTopLeft.Items.Refresh();

                List<Process> processesTopRightToShow = TabManager
                      .GetItemsToShow(this._processesTopRight, this._processIndexTopRight,
                                         this._dataCollection.Configuration.ProcessScreenServiceItemsToShow)
                      .Cast<Process>().ToList();
                this.DataGridServiceTopRight.ItemsSource = processesTopRightToShow;
                this.DataGridServiceTopRight.Items.Refresh();

                List<Process> processesBottomToShow = TabManager
                      .GetItemsToShow(this._processesBottom, this._processIndexBottom,
                                         this._dataCollection.Configuration.ProcessScreenServiceItemsToShow)
                      .Cast<Process>().ToList();
                this.DataGridServiceBottom.ItemsSource = processesBottomToShow;
                this.DataGridServiceBottom.Items.Refresh();
            }
        }

        private void DataGridProcesses_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var originalSource = e.OriginalSource as FrameworkElement;
                // Double-clicks on a scrollbar inside the grid are ignored, so dragging or
                // clicking the scrollbar quickly does not open a process; a source that is not a
                // FrameworkElement is still handled.
                if ((originalSource == null || originalSource.FindAncestor<ScrollBar>() == null))
                {                  
                    var grid = sender as System.Windows.Controls.DataGrid;
                    if (grid != null)
                    {
                        // A null selection, for example from a click on an empty area, does
                        // nothing.
                        Process process = grid.SelectedItem as Process;
                        if (process != null)
                        {
                            // A general EDIT right on processes is enough; without it, the
                            // process-specific authorisation for EDIT is checked.
                            if (UserRightsController.ProoveUserRight(this._dataCollection.Configuration,
                              this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT")
                              || ProcessController.AuthorisedForProcess(this._dataCollection, process, "EDIT"))
                            {
                                ProcessHandlerManager.Instance.OpenProcess(this._owner, this._dataCollection, process);
                            }
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Errors while opening a process are logged and go no further, so the grid and
                // timer keep running.
                ex.Log();
            }
        }
    }
}
