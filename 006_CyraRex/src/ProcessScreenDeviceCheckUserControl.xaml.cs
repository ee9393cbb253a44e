/*
 * Shows the articles that need a device check as a paged, self-refreshing grid. Setup waits for
 * the first layout pass in which the control has a non-zero size. It then builds the columns,
 * loads the data once and starts a timer. On each tick the timer moves the page index and reloads.
 * Filter queries articles through ArticleSqlFilter and narrows them with DeviceCheckController. It
 * keeps the full result in _deviceCheckArticles and binds only the slice that TabManager picks for
 * the current index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using Color = System.Windows.Media.Color;
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für ProcessScreenDeviceCheckUserControl.xaml
    /// </summary>
    public partial class ProcessScreenDeviceCheckUserControl : UserControl, ITabUserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Start position of the visible slice within _deviceCheckArticles; each timer tick
        /// recalculates it and Filter passes it to GetItemsToShow.
        /// </summary>
        private int _articleIndex = 0;

        /// <summary>
        /// Full result of the last Filter call; it is null until Filter first completes, and ticks
        /// do no paging before then.
        /// </summary>
        List<DeviceCheckArticle> _deviceCheckArticles;
        public string Identification { get; set; }

        public ProcessScreenDeviceCheckUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();

            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            TextBlockOrange.Text =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenDeviceCheckDescriptionScaleOrange");

            // Grid setup and the timer are deferred to OnLayoutUpdated so they start only once the
            // control has been laid out.
            this.LayoutUpdated += OnLayoutUpdated;
        }

        private void OnLayoutUpdated(object o, EventArgs e)
        {
            if (this.ActualHeight > 0 && this.ActualWidth > 0)
            {
                // LayoutUpdated fires on every layout pass, so unsubscribing first makes the setup
                // run once; otherwise each later pass would start another timer.
                this.LayoutUpdated -= OnLayoutUpdated;
                InitializeDataGrid();

                var dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                // The interval is whole seconds from configuration; for example, a value of 10
                // reloads and pages the grid every 10 seconds.
                dispatcherTimer.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.ProcessScreenDeviceCheckTimerTickSeconds);
                dispatcherTimer.Start();
            }
        }

        /// <summary>
        /// Passed by reference so CalculateIndex can read and update it across ticks.
        /// </summary>
        private bool _isFirstRun = true;
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (_deviceCheckArticles != null)
                {
                    // The next index is derived from the current index, the total article count
                    // and the configured page size.
                    _articleIndex = TabManager.CalculateIndex(_articleIndex, _deviceCheckArticles.Count, _dataCollection.Configuration.ProcessScreenDeviceCheckItemsToShow, ref _isFirstRun);

                    // Reloading on each tick picks up changes in which articles need checking, so
                    // the count used for the next index can change between ticks.
                    Filter();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void InitializeDataGrid()
        {
            try
            {
                DataGrid.Columns.Clear();
                DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ProcessScreenDeviceCheckColumns, true);
                // The status column is added after the configured columns and inserted at position
                // 0, so it becomes the leftmost column. If the style resource is missing,
                // FindResource throws, the empty catch swallows the error, and the grid stays
                // without data until a tick calls Filter.
                DataGrid.Columns.Insert(0, DataGridFactory.CreateCustomizedCellStyleColumn(string.Empty, (Style)this.FindResource("DataGridStyleColumnProcessScreenStatus"), false));
                Filter();
            }
            catch
            {
            }
        }

        public void Filter()
        {
            if (_dataCollection != null)
            {
                int articleCount;
                // The result of this query is the candidate set that DeviceCheckController narrows
                // down to the articles that need checking.
                var articleInstances = ArticleSqlFilter.Filter(_dataCollection, null, null, null
                    , null
                    , null
                    , null
                    , null
                    , null, true
                    , false
                    , true
                    , 0, null, null
                    , out articleCount
                    , null, null);

                var articlesNeedToBeChecked = DeviceCheckController.GetArticlesNeedToBeChecked(_dataCollection, articleInstances);

                // The whole list is kept so the timer can page through it, while only the slice
                // below is bound.
                _deviceCheckArticles = articlesNeedToBeChecked;

                List<DeviceCheckArticle> articlesToShow = TabManager.GetItemsToShow(_deviceCheckArticles
                    , _articleIndex, _dataCollection.Configuration.ProcessScreenDeviceCheckItemsToShow)
                .Cast<DeviceCheckArticle>().ToList();

                // Clearing ItemsSource first makes the grid drop the old rows before it binds the
                // new slice.
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = articlesToShow;
            }

        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                DataGrid dataGrid = sender as DataGrid;

                if (dataGrid != null)
                {
                    // Clearing the selection keeps any row from appearing selected. This raises
                    // SelectionChanged once more, but setting null again changes nothing, so no
                    // further event follows.
                    dataGrid.SelectedItem = null;

                    dataGrid.Items?.Refresh();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
