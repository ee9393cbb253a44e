/*
 * Hosts six part panels in one tab and keeps their date ranges and warehouse selections in sync
 * with the shared configuration. The constructor waits until InitialLoading reports everything
 * loaded, then runs Initialize on the UI thread. Initialize restores each panel's saved dates and
 * warehouses, translates the labels, loads the source lists and renders. A DispatcherTimer started
 * on Loaded then repeats the refresh and render at a configured interval. Every render writes the
 * panels' current dates and warehouse selections back into the configuration, which Initialize
 * reads on the next start, and the maximize and minimize handlers move one panel over the whole
 * layout and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using Xceed.Wpf.Toolkit;
using System.IO.Compression;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using CyraRex.Resources;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBox = System.Windows.MessageBox;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for WarehouseUserControl.xaml
    /// </summary>
    public partial class WarehouseUserControl : UserControl, ITabUserControl, IRefreshable
    {
        #region Interface IRefreshable

        /// <summary>
        /// Set once from the constructor argument and used by IRefreshable callers to tell this tab
        /// apart.
        /// </summary>
        public string Identification { get; set; }

        #endregion

        /// <summary>
        /// Passed to every panel's Initialize and otherwise unused here.
        /// </summary>
        private Window _owner;

        /// <summary>
        /// Shared data whose Configuration both feeds Initialize and is overwritten on every
        /// ReRenderDataGrid call, so the two must read and write the same properties.
        /// </summary>
        private DataCollection _dataCollection;

        private ThreadUtilities _threadUtilities;

        public WarehouseUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();

            this._owner = owner;
            this._dataCollection = dataCollection;
            this._threadUtilities = threadUtilities;
            this.Identification = identification;

            // The callback can fire after construction, so Dispatcher.Invoke runs Initialize on
            // this control's UI thread, which the control access inside it needs whatever thread
            // the callback arrives on.
            InitialLoading.CheckLoaded(null, () => InitialLoading.AllLoaded,
                () =>
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        this.Initialize();
                    });
                });
        }

        /// <summary>
        /// Order matters: the panels are initialized before their pickers and combo boxes are set,
        /// the configuration defaults are filled before they are copied into the pickers, and the
        /// timer starts only after the first render.
        /// </summary>
        private void Initialize()
        {
            this.HandleCommandBindings();

            // Each panel receives the owner and data collection before any of its child controls
            // is touched below.
            this.PartsInToday.Initialize(this._owner, this._dataCollection);
            this.PartsInTomorrow.Initialize(this._owner, this._dataCollection);
            this.PartsInLate.Initialize(this._owner, this._dataCollection);
            this.PartsOutToday.Initialize(this._owner, this._dataCollection);
            this.PartsOutTomorrow.Initialize(this._owner, this._dataCollection);
            this.PartsOutLate.Initialize(this._owner, this._dataCollection);

            // Only the three "In" panels get Incoming set to true; the "Out" panels keep whatever
            // default the panel type has.
            this.PartsInToday.Incoming = true;
            this.PartsInTomorrow.Incoming = true;
            this.PartsInLate.Incoming = true;

            // DateTime.MinValue marks an unset date. On a first run all eight dates become today's
            // midnight, so the four dated panels start on a one-day range. A picker cleared by the
            // user is stored as MinValue by ReRenderDataGrid and comes back as today here on the
            // next start.
            if (this._dataCollection.Configuration.WarehouseUserControlIn1From == DateTime.MinValue)
            {
                this._dataCollection.Configuration.WarehouseUserControlIn1From = DateTime.Now.Date;
            }
            if (this._dataCollection.Configuration.WarehouseUserControlIn2From == DateTime.MinValue)
            {
                this._dataCollection.Configuration.WarehouseUserControlIn2From = DateTime.Now.Date;
            }

            if (this._dataCollection.Configuration.WarehouseUserControlOut1From == DateTime.MinValue)
            {
                this._dataCollection.Configuration.WarehouseUserControlOut1From = DateTime.Now.Date;
            }
            if (this._dataCollection.Configuration.WarehouseUserControlOut2From == DateTime.MinValue)
            {
                this._dataCollection.Configuration.WarehouseUserControlOut2From = DateTime.Now.Date;
            }

            if (this._dataCollection.Configuration.WarehouseUserControlIn1To == DateTime.MinValue)
            {
                this._dataCollection.Configuration.WarehouseUserControlIn1To = DateTime.Now.Date;
            }
            if (this._dataCollection.Configuration.WarehouseUserControlIn2To == DateTime.MinValue)
            {
                this._dataCollection.Configuration.WarehouseUserControlIn2To = DateTime.Now.Date;
            }

            if (this._dataCollection.Configuration.WarehouseUserControlOut1To == DateTime.MinValue)
            {
                this._dataCollection.Configuration.WarehouseUserControlOut1To = DateTime.Now.Date;
            }
            if (this._dataCollection.Configuration.WarehouseUserControlOut2To == DateTime.MinValue)
            {
                this._dataCollection.Configuration.WarehouseUserControlOut2To = DateTime.Now.Date;
            }

            this.PartsInToday.FromDate.SelectedDate = new DateTime?(this._dataCollection.Configuration.WarehouseUserControlIn1From);
            this.PartsInToday.ToDate.SelectedDate = new DateTime?(this._dataCollection.Configuration.WarehouseUserControlIn1To);
            if (!(this._dataCollection.Configuration.WarehouseUserControlIn1Warehouses is null))
            {
                // The selection is rebuilt from the current Warehouse list by Hashcode, so stored
                // codes with no matching warehouse are dropped. For example, stored codes [A, C]
                // with warehouses A and B select only A. A null stored list leaves the combo box
                // as it is.
                this.PartsInToday.ComboBoxWarehouses.SelectedItems = new List<object>(this._dataCollection.Warehouse.Where(w => this._dataCollection.Configuration.WarehouseUserControlIn1Warehouses.Contains(w.Hashcode)));
            }

            this.PartsInTomorrow.FromDate.SelectedDate = new DateTime?(this._dataCollection.Configuration.WarehouseUserControlIn2From);
            this.PartsInTomorrow.ToDate.SelectedDate = new DateTime?(this._dataCollection.Configuration.WarehouseUserControlIn2To);
            if (!(this._dataCollection.Configuration.WarehouseUserControlIn2Warehouses is null))
            {
                this.PartsInTomorrow.ComboBoxWarehouses.SelectedItems = new List<object>(this._dataCollection.Warehouse.Where(w => this._dataCollection.Configuration.WarehouseUserControlIn2Warehouses.Contains(w.Hashcode)));
            }

            this.PartsOutToday.FromDate.SelectedDate = new DateTime?(this._dataCollection.Configuration.WarehouseUserControlOut1From);
            this.PartsOutToday.ToDate.SelectedDate = new DateTime?(this._dataCollection.Configuration.WarehouseUserControlOut1To);
            if (!(this._dataCollection.Configuration.WarehouseUserControlOut1Warehouses is null))
            {
                this.PartsOutToday.ComboBoxWarehouses.SelectedItems = new List<object>(this._dataCollection.Warehouse.Where(w => this._dataCollection.Configuration.WarehouseUserControlOut1Warehouses.Contains(w.Hashcode)));
            }

            this.PartsOutTomorrow.FromDate.SelectedDate = new DateTime?(this._dataCollection.Configuration.WarehouseUserControlOut2From);
            this.PartsOutTomorrow.ToDate.SelectedDate = new DateTime?(this._dataCollection.Configuration.WarehouseUserControlOut2To);
            if (!(this._dataCollection.Configuration.WarehouseUserControlOut2Warehouses is null))
            {
                this.PartsOutTomorrow.ComboBoxWarehouses.SelectedItems = new List<object>(this._dataCollection.Warehouse.Where(w => this._dataCollection.Configuration.WarehouseUserControlOut2Warehouses.Contains(w.Hashcode)));
            }

            // The two "Late" panels keep only their warehouse selection in the configuration;
            // their dates are fixed below and never stored.
            if (!(this._dataCollection.Configuration.WarehouseUserControlInLateWarehouses is null))
            {
                this.PartsInLate.ComboBoxWarehouses.SelectedItems = new List<object>(this._dataCollection.Warehouse.Where(w => this._dataCollection.Configuration.WarehouseUserControlInLateWarehouses.Contains(w.Hashcode)));
            }

            if (!(this._dataCollection.Configuration.WarehouseUserControlOutLateWarehouses is null))
            {
                this.PartsOutLate.ComboBoxWarehouses.SelectedItems = new List<object>(this._dataCollection.Warehouse.Where(w => this._dataCollection.Configuration.WarehouseUserControlOutLateWarehouses.Contains(w.Hashcode)));
            }

            // The "Late" panels cover everything from DateTime.MinValue up to today. Their pickers
            // are collapsed so the user cannot change this range. The end date is set only here;
            // neither the timer path nor ReRenderDataGrid moves it later.
            this.PartsInLate.FromDate.SelectedDate = new DateTime?( DateTime.MinValue );
            this.PartsOutLate.FromDate.SelectedDate = new DateTime?( DateTime.MinValue );

            this.PartsInLate.ToDate.SelectedDate = new DateTime?( DateTime.Now.Date );
            this.PartsOutLate.ToDate.SelectedDate = new DateTime?( DateTime.Now.Date );

            this.PartsInLate.FromDate.Visibility = Visibility.Collapsed;
            this.PartsOutLate.FromDate.Visibility = Visibility.Collapsed;
            this.PartsInLate.ToDate.Visibility = Visibility.Collapsed;
            this.PartsOutLate.ToDate.Visibility = Visibility.Collapsed;

            this.TranslateControls();

            // Source lists are loaded before rendering, the same order the timer tick uses.
            this.RefreshSourceLists();

            this.ReRenderDataGrid();

            // Loaded is subscribed only after initialization, so the timer starts once the panels
            // are ready. If the control is already loaded, the timer is started right away.
            if (this.IsLoaded)
            {
                // The Loaded event may already have fired by the time the deferred Initialize
                // runs, so the handler is called directly to still start the timer.
                this.Window_Loaded(this, new RoutedEventArgs());
            }
            else
            {
                this.Loaded += Window_Loaded;
            }
        }

        /// <summary>
        /// Pairs each warehouse's display string with the warehouse itself, in input order; an
        /// empty sequence gives an empty list.
        /// </summary>
        private IEnumerable MakeKvp(IEnumerable<Warehouse> enumerable)
        {
            List<KeyValuePair<string, object>> l = new List<KeyValuePair<string, object>>();
            foreach (Warehouse w in enumerable)
            {
                l.Add(new KeyValuePair<string, object>(w.ToString(), w));
            }
            return l;
        }

        /// <summary>
        /// Creates the refresh timer; being made on the UI thread, its Tick also runs there. With a
        /// setting of 30 the interval is 30 seconds. A negative setting makes the Interval setter
        /// throw.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += DispatcherTimer_Tick;
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, this._dataCollection.Configuration.ProcessScreenTransportTimerTickSeconds);
            dispatcherTimer.Start();

            // Unsubscribing keeps a later Loaded event, such as the tab being shown again, from
            // starting a second timer.
            this.Loaded -= Window_Loaded;
        }

        /// <summary>
        /// Each tick reloads and re-renders all six panels, which also writes their current filters
        /// back into the configuration.
        /// </summary>
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            this.RefreshSourceLists();
            this.ReRenderDataGrid();
        }

        /// <summary>
        /// Exposed through CommandCollection; nothing in this class adds entries.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get
            {
                return this._commandCollection;
            }
        }

        /// <summary>
        /// Exposed through BindingCollection; nothing in this class adds entries.
        /// </summary>
        private Dictionary<string, Binding> _bindingCollection = new Dictionary<string, Binding>();
        public Dictionary<string, Binding> BindingCollection
        {
            get
            {
                return this._bindingCollection;
            }
        }

        private void HandleCommandBindings()
        {
        }

        private void TranslateControls()
        {
            // Each header label is translated by a fixed resource key; the keys must exist for the
            // translator to find text.
            ControlTranslator ct = ControlTranslator.Instance(this._dataCollection);
            ct.TranslateLabel(this.LabelInToday, "GridInToday");
            ct.TranslateLabel(this.LabelInTomorrow, "GridInTomorrow");
            ct.TranslateLabel(this.LabelInLate, "GridInLate");
            ct.TranslateLabel(this.LabelOutToday, "GridOutToday");
            ct.TranslateLabel(this.LabelOutTomorrow, "GridOutTomorrow");
            ct.TranslateLabel(this.LabelOutLate, "GridOutLate");
        }

        /// <summary>
        /// Exceptions are logged rather than rethrown so a failing reset does not escape the click
        /// handler.
        /// </summary>
        private void Ribbon_ClickReset(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ResetFilter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only re-renders: the current dates and warehouse selections stay as they are and are
        /// written back again.
        /// </summary>
        private void ResetFilter()
        {
            this.ReRenderDataGrid();
        }

        /// <summary>
        /// Public so other code can reload the panels' source data; unlike Refresh, the timer tick
        /// calls this before rendering.
        /// </summary>
        public void RefreshSourceLists()
        {
            this.PartsInToday.RefreshSourceList();
            this.PartsInTomorrow.RefreshSourceList();
            this.PartsInLate.RefreshSourceList();
            this.PartsOutToday.RefreshSourceList();
            this.PartsOutTomorrow.RefreshSourceList();
            this.PartsOutLate.RefreshSourceList();
        }

        /// <summary>
        /// Renders the six panels, then saves the four dated panels' dates and all six warehouse
        /// selections into the shared configuration. Writing after rendering means the
        /// configuration holds the filters the last render used.
        /// </summary>
        public void ReRenderDataGrid()
        {
            this.PartsInToday.RenderData();
            this.PartsInTomorrow.RenderData();
            this.PartsInLate.RenderData();
            this.PartsOutToday.RenderData();
            this.PartsOutTomorrow.RenderData();
            this.PartsOutLate.RenderData();

            // GetValueOrDefault turns an empty picker into DateTime.MinValue, which Initialize
            // later treats as unset and replaces with today.
            this._dataCollection.Configuration.WarehouseUserControlIn1From = this.PartsInToday.FromDate.SelectedDate.GetValueOrDefault();
            this._dataCollection.Configuration.WarehouseUserControlIn1To = this.PartsInToday.ToDate.SelectedDate.GetValueOrDefault();
            this._dataCollection.Configuration.WarehouseUserControlIn2From = this.PartsInTomorrow.FromDate.SelectedDate.GetValueOrDefault();
            this._dataCollection.Configuration.WarehouseUserControlIn2To = this.PartsInTomorrow.ToDate.SelectedDate.GetValueOrDefault();
            this._dataCollection.Configuration.WarehouseUserControlOut1From = this.PartsOutToday.FromDate.SelectedDate.GetValueOrDefault();
            this._dataCollection.Configuration.WarehouseUserControlOut1To = this.PartsOutToday.ToDate.SelectedDate.GetValueOrDefault();
            this._dataCollection.Configuration.WarehouseUserControlOut2From = this.PartsOutTomorrow.FromDate.SelectedDate.GetValueOrDefault();
            this._dataCollection.Configuration.WarehouseUserControlOut2To = this.PartsOutTomorrow.ToDate.SelectedDate.GetValueOrDefault();

            // A null SelectedItems stores null, which Initialize skips on restore. Cast<Warehouse>
            // throws if the combo box holds anything other than Warehouse objects.
            this._dataCollection.Configuration.WarehouseUserControlIn1Warehouses = this.PartsInToday.ComboBoxWarehouses.SelectedItems?.Cast<Warehouse>().Select(w => w.Hashcode).ToList();
            this._dataCollection.Configuration.WarehouseUserControlIn2Warehouses = this.PartsInTomorrow.ComboBoxWarehouses.SelectedItems?.Cast<Warehouse>().Select(w => w.Hashcode).ToList();
            this._dataCollection.Configuration.WarehouseUserControlOut1Warehouses = this.PartsOutToday.ComboBoxWarehouses.SelectedItems?.Cast<Warehouse>().Select(w => w.Hashcode).ToList();
            this._dataCollection.Configuration.WarehouseUserControlOut2Warehouses = this.PartsOutTomorrow.ComboBoxWarehouses.SelectedItems?.Cast<Warehouse>().Select(w => w.Hashcode).ToList();

            // The "Late" panels store warehouses only, matching Initialize, which restores only
            // their warehouses.
            this._dataCollection.Configuration.WarehouseUserControlInLateWarehouses = this.PartsInLate.ComboBoxWarehouses.SelectedItems?.Cast<Warehouse>().Select(w => w.Hashcode).ToList();
            this._dataCollection.Configuration.WarehouseUserControlOutLateWarehouses = this.PartsOutLate.ComboBoxWarehouses.SelectedItems?.Cast<Warehouse>().Select(w => w.Hashcode).ToList();
        }

        /// <summary>
        /// Moves the panel to the top-left cell and spans it over five columns and seven rows so it
        /// covers the layout. ZIndex 100 lifts it above the normal panels at 1, and the minimize
        /// button at 101 stays clickable on top of it.
        /// </summary>
        private void MaximizeGrid(FrameworkElement grid)
        {
            Grid.SetColumn(grid, 0);
            Grid.SetRow(grid, 0);
            Grid.SetColumnSpan(grid, 5);
            Grid.SetRowSpan(grid, 7);
            Panel.SetZIndex(grid, 100);

            Panel.SetZIndex(this.MinimizeButton, 101);
        }

        /// <summary>
        /// Puts a panel back into its home cell, chosen by reference equality: columns 0, 2 and 4,
        /// with the "In" panels in row 1 and the "Out" panels in row 5. A grid that matches none of
        /// the six keeps its cell but still gets span 1 and ZIndex 1. The minimize button drops to
        /// ZIndex -1 behind the panels.
        /// </summary>
        private void MinimizeGrid(FrameworkElement grid)
        {
            if (grid == this.PartsInToday)
            {
                Grid.SetColumn(grid, 0);
                Grid.SetRow(grid, 1);
            }
            if (grid == this.PartsInTomorrow)
            {
                Grid.SetColumn(grid, 2);
                Grid.SetRow(grid, 1);
            }
            if (grid == this.PartsInLate)
            {
                Grid.SetColumn(grid, 4);
                Grid.SetRow(grid, 1);
            }
            if (grid == this.PartsOutToday)
            {
                Grid.SetColumn(grid, 0);
                Grid.SetRow(grid, 5);
            }
            if (grid == this.PartsOutTomorrow)
            {
                Grid.SetColumn(grid, 2);
                Grid.SetRow(grid, 5);
            }
            if (grid == this.PartsOutLate)
            {
                Grid.SetColumn(grid, 4);
                Grid.SetRow(grid, 5);
            }
            Grid.SetColumnSpan(grid, 1);
            Grid.SetRowSpan(grid, 1);
            Panel.SetZIndex(grid, 1);

            Panel.SetZIndex(this.MinimizeButton, -1);
        }

        private void MaximizeButtonInToday_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each maximize handler enlarges one panel; minimizing again goes through
                // MinimizeButton_Click.
                this.MaximizeGrid(this.PartsInToday);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void MaximizeButtonInTomorrow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.MaximizeGrid(this.PartsInTomorrow);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void MaximizeButtonInLate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.MaximizeGrid(this.PartsInLate);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void MaximizeButtonOutToday_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.MaximizeGrid(this.PartsOutToday);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void MaximizeButtonOutTomorrow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.MaximizeGrid(this.PartsOutTomorrow);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void MaximizeButtonOutLate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.MaximizeGrid(this.PartsOutLate);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // All six panels are restored because the handler does not track which one was
                // maximized; this also undoes several maximize clicks in a row.
                this.MinimizeGrid(this.PartsInToday);
                this.MinimizeGrid(this.PartsInTomorrow);
                this.MinimizeGrid(this.PartsInLate);
                this.MinimizeGrid(this.PartsOutToday);
                this.MinimizeGrid(this.PartsOutTomorrow);
                this.MinimizeGrid(this.PartsOutLate);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region IRefreshable

        /// <summary>
        /// Re-renders and saves the filters but does not reload source lists, so it shows the lists
        /// loaded by the last RefreshSourceLists call. Errors are logged rather than passed to the
        /// caller.
        /// </summary>
        public void Refresh()
        {
            try
            {
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

    }
}
