/*
 * Sets up the article tab control: it declares the routed commands and the name-keyed command and
 * binding dictionaries, and builds the control in its constructor. The constructor wires the
 * shared data collection, translation, command bindings, ribbon filter events and the initially
 * opened sidebar panel. The order of steps matters: named elements exist only after
 * InitializeComponent, the binding dictionary is read only after HandleCommandBindings, and
 * expander contents are assigned before the stored sidebar is activated. The filter reset clears
 * every ribbon filter and rebuilds the grid once. The inventory commands open inventory windows
 * from the grid selection. The expander click handler toggles sidebar panels and stores the open
 * panel in the shared configuration.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using System.Media;

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für ArticleUserControl.xaml
    /// </summary>
    /// 
    public partial class ArticleUserControl : UserControl, INotifyPropertyChanged, ITabUserControl
    {
        #region commands and bindings
        // Dictionaries
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        /// <summary>
        /// Bindings kept by name; the constructor reads the entry "BindingSummarizeArticles", so
        /// that key must be present before that line runs, or the Dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, System.Windows.Data.Binding> _bindingCollection = new Dictionary<string, System.Windows.Data.Binding>();

        // Articles
        /// <summary>
        /// Command for new rental article item.
        /// </summary>
        public RoutedCommand CommandNewRentalArticle = new RoutedCommand();

        /// <summary>
        /// Command for new selling article.
        /// </summary>
        public RoutedCommand CommandNewSellingArticle = new RoutedCommand();

        /// <summary>
        /// Command for new crew article item.
        /// </summary>
        public RoutedCommand CommandNewCrewArticle = new RoutedCommand();

        /// <summary>
        /// Command for new transport article item.
        /// </summary>
        public RoutedCommand CommandNewTransportArticle = new RoutedCommand();

        /// <summary>
        /// Command for new consumable article.
        /// </summary>
        public RoutedCommand CommandNewConsumableArticle = new RoutedCommand();

        /// <summary>
        /// Command for new facility article item.
        /// </summary>
        public RoutedCommand CommandNewFacilityArticle = new RoutedCommand();

        /// <summary>
        /// Command for new stockless article item.
        /// </summary>
        public RoutedCommand CommandNewStocklessArticle = new RoutedCommand();

        /// <summary>
        /// Command for new service article item.
        /// </summary>
        public RoutedCommand CommandNewServiceArticle = new RoutedCommand();

        /// <summary>
        /// Command for editing article and summary item.
        /// </summary>
        public RoutedCommand CommandEdit = new RoutedCommand();

        /// <summary>
        /// Command for editing article summary only.
        /// </summary>
        public RoutedCommand CommandEditSummary = new RoutedCommand();

        /// <summary>
        /// Command for start device check.
        /// </summary>
        public RoutedCommand CommandStartDeviceCheck = new RoutedCommand();

        /// <summary>
        /// Command for show Piece transfer dialogue
        /// </summary>
        public RoutedCommand CommandTransfer = new RoutedCommand();

        /// <summary>
        /// Command for piece transfer process
        /// </summary>
        public RoutedCommand CommandTransferProcess = new RoutedCommand();

        /// <summary>
        /// Command for assigning a scan code.
        /// </summary>
        public RoutedCommand CommandAssignScanCode = new RoutedCommand();

        /// <summary>
        /// Command for showing item order list.
        /// </summary>
        public RoutedCommand CommandShowOrderProposals = new RoutedCommand();

        /// <summary>
        /// Command for setting next checkup date of selected items.
        /// </summary>
        public RoutedCommand CommandSetNextCheckupDate = new RoutedCommand();

        /// <summary>
        /// Command for converting article items.
        /// </summary>
        public RoutedCommand CommandConvert = new RoutedCommand();

        /// <summary>
        /// Command for free convert purchased rental article items to owned.
        /// </summary>
        public RoutedCommand CommandFreeConvert = new RoutedCommand();

        /// <summary>
        /// Command for changing owner of rental article items to selected warehouse.
        /// </summary>
        public RoutedCommand CommandMakeOwn = new RoutedCommand();

        /// <summary>
        /// Command to remove article and summary items.
        /// </summary>
        public RoutedCommand CommandRemove = new RoutedCommand();

        /// <summary>
        /// Command to duplicate selected summaries.
        /// </summary>
        public RoutedCommand CommandDuplicate = new RoutedCommand();

        /// <summary>
        /// Command to duplicate selected summaries to a container.
        /// </summary>
        public RoutedCommand CommandDuplicateToContainer = new RoutedCommand();

        // Items
        /// <summary>
        /// Command to add new rental container
        /// </summary>
        public RoutedCommand CommandCreateNewRentalContainer = new RoutedCommand();

        /// <summary>
        /// Command to add new selling container
        /// </summary>
        public RoutedCommand CommandCreateNewSellingContainer = new RoutedCommand();

        /// <summary>
        /// Command to add new consumable container
        /// </summary>
        public RoutedCommand CommandCreateNewConsumableContainer = new RoutedCommand();

        /// <summary>
        /// Command to show employment
        /// </summary>
        public RoutedCommand CommandShowEmployment = new RoutedCommand();

        // Export - Import
        /// <summary>
        /// Command for printing articles.
        /// </summary>
        public RoutedCommand CommandExportPrint = new RoutedCommand();

        /// <summary>
        /// Command for printing articles short list.
        /// </summary>
        public RoutedCommand CommandExportPrintShort = new RoutedCommand();

        /// <summary>
        /// Command for printing articles with barcodes.
        /// </summary>
        public RoutedCommand CommandExportPrintBarcode = new RoutedCommand();

        /// <summary>
        /// Command for printing articles with barcodes short list.
        /// </summary>
        public RoutedCommand CommandExportPrintBarcodeShort = new RoutedCommand();

        /// <summary>
        /// Command for exporting articles as PDF file.
        /// </summary>
        public RoutedCommand CommandExportPdf = new RoutedCommand();

        /// <summary>
        /// Command for exporting articles as PDF file with barcodes.
        /// </summary>
        public RoutedCommand CommandExportPdfBarcode = new RoutedCommand();

        /// <summary>
        /// Command for exporting articles as CSV file.
        /// </summary>
        public RoutedCommand CommandExportCsv = new RoutedCommand();

        /// <summary>
        /// Command for exporting articles as Excel file.
        /// </summary>
        public RoutedCommand CommandExportExcel = new RoutedCommand();

        /// <summary>
        /// Command for importing articles from csv-file.
        /// </summary>
        public RoutedCommand CommandImportCsvArticles = new RoutedCommand();

        /// <summary>
        /// Command for importing article summaries from csv-file.
        /// </summary>
        public RoutedCommand CommandImportCsvArticleSummaries = new RoutedCommand();

        /// <summary>
        /// Command for importing supplies from csv-file.
        /// </summary>
        public RoutedCommand CommandImportCsvSupplies = new RoutedCommand();

        /// <summary>
        /// Command for importing Datanorm files.
        /// </summary>
        public RoutedCommand CommandImportCsvDatanorm = new RoutedCommand();

        // Inventory
        /// <summary>
        /// Command to create a inventory based on selected article summaries.
        /// </summary>
        public RoutedCommand CommandInventoryNew = new RoutedCommand();

        /// <summary>
        /// Command to create a empty inventory.
        /// </summary>
        public RoutedCommand CommandInventoryNewEmpty = new RoutedCommand();

        /// <summary>
        /// Command to show the inventory overview.
        /// </summary>
        public RoutedCommand CommandInventoryShow = new RoutedCommand();

        // Archiving method
        /// <summary>
        /// Sets a article and its summary to archived mode
        /// </summary>
        public RoutedCommand CommandArchiveArticle = new RoutedCommand();

        /// <summary>
        /// Takes a article and its summary out of archived mode
        /// </summary>
        public RoutedCommand CommandUnarchiveArticle = new RoutedCommand();

        // Search and filter
        /// <summary>
        /// Find command.
        /// </summary>
        public RoutedCommand Find = new RoutedCommand();

        /// <summary>
        /// Search command.
        /// </summary>
        public RoutedCommand CommandSearch = new RoutedCommand();

        /// <summary>
        /// Reset filter command.
        /// </summary>
        public RoutedCommand ResetFilterCommand = new RoutedCommand();

        #region multieditor

        /// <summary>
        /// Opens the article multi-editor; like every command here it is an instance field, so
        /// bindings must refer to this control's own instance and not to a shared static command.
        /// </summary>
        public RoutedCommand CommandOpenArticleMultiEditor = new RoutedCommand();
        /// <summary>
        /// Opens the sorting-number editor; it is a per-instance command like the one above.
        /// </summary>
        public RoutedCommand CommandSortingnumberEditor = new RoutedCommand();

        #endregion
        #endregion

        #region initialization

        private List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();

        /// <summary>
        /// Public constructor.
        /// </summary>
        public ArticleUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            // Must run first, because every named element used below (InitialLoadingSpinner,
            // Ribbon, the expander buttons and sidebars) only exists after the XAML is loaded.
            InitializeComponent();

            // Stored before anything else, because the filter checkboxes, TranslateControls,
            // InitializeSidebar and the rights check all read _dataCollection rather than the
            // parameter.
            _dataCollection = dataCollection;

            // Registers a callback that runs once the summaries are loaded. It hides the spinner
            // through Dispatcher.Invoke, so the change reaches the control on the UI thread even
            // if the loader signals from another thread.
            InitialLoading.CheckLoaded(this, () => InitialLoading.SummariesLoaded,
                    new Action(() =>
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            InitialLoadingSpinner.Visibility = Visibility.Collapsed;
                        }));
                    }));

            // Second registration, with null in place of this control, that waits for all data
            // instead of the summaries only. It then re-renders the grid and the ribbon on the UI
            // thread, so filters and columns can be refreshed with the complete data set.
            InitialLoading.CheckLoaded(null, () => InitialLoading.AllLoaded,
                    new Action(() =>
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            ReRenderDataGridAndRibbonBar();
                        }));
                    }));

            // Culture is initialized before the translator instance is fetched, so the tooltip
            // text below is looked up in the current culture.
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            InitialLoadingSpinner.ToolTip = _controlTranslator.TranslateCode("InitialLoadingWaitForArticles");

            // Needed before TranslateControls, which passes _owner to the sidebar Initialize
            // calls, and before any dialog or inventory window takes it as its Owner.
            _owner = owner;

            _threadUtilities = threadUtilities;

            // Identification comes from the caller and is kept as given; the control does not
            // derive it.
            Identification = identification;

            // Overwrites the shared configuration every time the tab is built, so the grid always
            // starts in summarized mode; the summarize checkbox is bound to this state further
            // down.
            dataCollection.Configuration.SummarizeArticle = true;

            // Must come before the BindingSummarizeArticles lookup below, since the binding
            // dictionary starts out empty.
            HandleCommandBindings();

            // Both checkboxes start from the stored configuration flags, so the first grid load
            // below already honours the saved archived and checked filters.
            Ribbon.CheckBoxFilterHideClosed.IsChecked = _dataCollection.Configuration.HideArchivedArticles;
            Ribbon.CheckBoxFilterHideChecked.IsChecked = _dataCollection.Configuration.HideCheckedArticles;

            // Runs after the checkbox states are restored, so the first load uses them.
            InitializeDataGrid();

            // Expander contents are assigned here, before InitializeSidebar, because
            // ActivateSidebar works on the button's Content.
            InitializeExpanderButtons();

            TranslateControls();

            InitializeSidebar();

            // Events
            // Search
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += new KeyEventHandler(TextBoxSearch_KeyDown);

            // Filter
            Ribbon.CheckBoxFilterHideClosed.Click += new RoutedEventHandler(Ribbon_CheckBoxHideArchivedChanged);
            // The availability combo box and both date pickers share one handler, so changing the
            // status or either end of the date range re-applies the same availability filter.
            Ribbon.ComboBoxFilterAvailable.SelectionChanged += new SelectionChangedEventHandler(Ribbon_AvailableStatusChanged);
            Ribbon.DatePickerFilterAvailableStart.SelectedDateChanged += Ribbon_AvailableStatusChanged;
            Ribbon.DatePickerFilterAvailableEnd.SelectedDateChanged += Ribbon_AvailableStatusChanged;
            // The type filter has its own handler; ResetFilter shows that the variation and group
            // boxes depend on it, since it clears and disables them.
            Ribbon.ComboBoxFilterArticleType.SelectionChanged += new SelectionChangedEventHandler(Ribbon_ArticleTypeChanged);
            Ribbon.ComboBoxFilterArticleVariation.SelectionChanged += new SelectionChangedEventHandler(Ribbon_ArticleVariationChanged);
            Ribbon.ComboBoxFilterGroup.SelectionChanged += new SelectionChangedEventHandler(Ribbon_ArticleGroupChanged);
            Ribbon.ComboBoxFilterArticleSelectionGroup.SelectionChanged += new SelectionChangedEventHandler(Ribbon_ArticleSelectionGroupChanged);
            Ribbon.CheckBoxFilterHideChecked.Click += new RoutedEventHandler(Ribbon_CheckBoxHideCheckedArticlesChanged);
            Ribbon.ComboBoxFilterLanguageMissingTranslation.SelectionChanged += new SelectionChangedEventHandler(Ribbon_CombokBoxFilterHideFullyTranslatedChanged);
            Ribbon.ComboBoxFilterWarehouse.SelectionChanged += new SelectionChangedEventHandler(Ribbon_ComboBoxFilterWarehouseChanged);
            Ribbon.ComboBoxFilterWarehouseStoragePlace.SelectionChanged += new SelectionChangedEventHandler(Ribbon_ComboBoxFilterWarehouseStoragePlaceChanged);
            // Trade and management type share one generic handler.
            Ribbon.ComboBoxFilterTrade.SelectionChanged += new SelectionChangedEventHandler(Ribbon_FilterComboBox_SelectionChanged);
            Ribbon.ComboBoxFilterArticleManagementType.SelectionChanged += new SelectionChangedEventHandler(Ribbon_FilterComboBox_SelectionChanged);
            // Binds IsChecked to the stored binding, unlike the other filters, which use events;
            // this throws if HandleCommandBindings did not add the key.
            Ribbon.CheckBoxFilterSummarizeArticle.SetBinding(ToggleButton.IsCheckedProperty, _bindingCollection["BindingSummarizeArticles"]);

            // Without the READ_PURCHASING_PRICES right for ARTICLE in the user's combined rights
            // mask, the suppliers expander is collapsed so that panel cannot be opened by a click.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
            {
                ExpanderButtonSuppliers.Visibility = Visibility.Collapsed;
            }

            // Created last, from the same data collection used by the rest of the control.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        // Translation
        /// <summary>
        /// Translates control contents and tooltips.
        /// </summary>
        private void TranslateControls()
        {
            // The ribbon translates its own controls. The lines below set the expander captions
            // from the translation collection, except Notices, which goes through the control
            // translator's expander helper.
            Ribbon.TranslateControls(_dataCollection);

            // Expanders
            ExpanderButtonDetails.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderDetails");
            ExpanderButtonPieces.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderPieces");
            ExpanderButtonDocuments.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderDocuments");
            ExpanderButtonImages.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderImages");
            ExpanderButtonSuppliers.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderSuppliers");
            ExpanderButtonStock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderStock");
            ExpanderButtonProcesses.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExpanderProcesses");
            _controlTranslator.TranslateExpanderButton(ExpanderButtonNotices, "ExpanderNotices");

            // Text shown while the grid has no rows, asking the user to search.
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SearchForData");

            // Sidebar
            // Article specific
            ArticleSidebarDetails.Initialize(_dataCollection);
            // Every sidebar panel except the details panel receives the owner window as well as
            // the data collection, so _owner must already be set when this runs.
            ArticlePiecesSidebarDetails.Initialize(_owner, _dataCollection);
            DocumentsSidebarDetails.Initialize(_owner, _dataCollection);
            ImagesSidebarDetails.Initialize(_owner, _dataCollection);
            NoticesSidebarDetails.Initialize(_owner, _dataCollection);
            SuppliersSidebarDetails.Initialize(_owner, _dataCollection);
            ArticleStockSidebarDetails.Initialize(_owner, _dataCollection);
            ProcessesSidebarDetails.Initialize(_owner, _dataCollection);
        }

        /// <summary>
        /// Initialize expander buttons.
        /// </summary>
        private void InitializeExpanderButtons()
        {
            // Expanders
            ExpanderButtonDetails.Content = ExpanderContentDetails;
            // Each button owns its content panel. The sidebar click handler compares a button's
            // Content with _currentContent to decide whether to open, switch or close, so these
            // pairings must stay one to one.
            ExpanderButtonPieces.Content = ExpanderContentPieces;
            ExpanderButtonImages.Content = ExpanderContentImages;
            ExpanderButtonNotices.Content = ExpanderContentNotices;
            ExpanderButtonDocuments.Content = ExpanderContentDocuments;
            ExpanderButtonSuppliers.Content = ExpanderContentSuppliers;
            ExpanderButtonStock.Content = ExpanderContentStock;
            ExpanderButtonProcesses.Content = ExpanderContentProcesses;
        }

        /// <summary>
        /// Reopens the sidebar panel saved in the configuration when the tab is built. The name is
        /// written by the expander click handler, and "none" means the sidebar was closed.
        /// </summary>
        private void InitializeSidebar()
        {
            ExpanderButton button = null;

            // The match is on the exact button name. The value "none" leaves button null, and any
            // other value, including null, falls to the default and opens Details.
            switch (_dataCollection.Configuration.ActiveSidebarArticle)
            {
                case "ExpanderButtonDetails":
                    button = ExpanderButtonDetails;
                    break;
                case "ExpanderButtonDocuments":
                    button = ExpanderButtonDocuments;
                    break;
                case "ExpanderButtonImages":
                    button = ExpanderButtonImages;
                    break;
                case "ExpanderButtonSuppliers":
                    button = ExpanderButtonSuppliers;
                    break;
                case "ExpanderButtonStock":
                    button = ExpanderButtonStock;
                    break;
                case "ExpanderButtonProcesses":
                    button = ExpanderButtonProcesses;
                    break;
                case "none":
                    break;
                default:
                    button = ExpanderButtonDetails;
                    break;
            }

            // A failure while activating the stored panel is logged and swallowed, so the
            // constructor still finishes and the tab opens without a sidebar.
            try
            {
                if (button != null)
                {
                    // The button is marked active before ActivateSidebar, so its look matches the
                    // panel being shown.
                    button.IsActive = true;

                    ActivateSidebar(button);
                }
            }
            catch (Exception e)
            {
                e.Log();
            }
        }
        #endregion

        #region filter and search functionality

        /// <summary>
        /// Resets all filter selections.
        /// </summary>
        private void ResetFilter()
        {
            // Does nothing while the ribbon's reset button is disabled.
            if (Ribbon.ResetButton.IsEnabled)
            {
                // _lockFilter stays true while every control below is cleared, and goes back to
                // false before the single explicit InitializeDataGrid call.
                this._lockFilter = true;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                Ribbon.ComboBoxFilterAvailable.SelectedItem = null;
                Ribbon.DatePickerFilterAvailableStart.SelectedDate = null;
                Ribbon.DatePickerFilterAvailableEnd.SelectedDate = null;
                Ribbon.ComboBoxFilterLanguageMissingTranslation.SelectedItem = null;
                Ribbon.ComboBoxFilterArticleType.SelectedItem = null;
                // Variation depends on the article type, so its list is dropped and the box
                // disabled until a type is chosen again.
                Ribbon.ComboBoxFilterArticleVariation.ItemsSource = null;
                Ribbon.ComboBoxFilterArticleVariation.SelectedItem = null;
                Ribbon.ComboBoxFilterArticleVariation.IsEnabled = false;
                Ribbon.ComboBoxFilterGroup.ItemsSource = null;
                // ItemsSource is set to null before Items.Clear, because WPF throws
                // InvalidOperationException when Items is changed while an ItemsSource is in use.
                Ribbon.ComboBoxFilterGroup.Items.Clear();
                Ribbon.ComboBoxFilterGroup.SelectedItem = null;
                Ribbon.ComboBoxFilterGroup.IsEnabled = false;
                Ribbon.ComboBoxFilterArticleSelectionGroup.ItemsSource = null;
                Ribbon.ComboBoxFilterArticleSelectionGroup.Items.Clear();
                Ribbon.ComboBoxFilterArticleSelectionGroup.SelectedItem = null;
                Ribbon.ComboBoxFilterArticleManagementType.SelectedItem = null;
                Ribbon.ComboBoxFilterWarehouse.SelectedItem = null;
                Ribbon.ComboBoxFilterWarehouseStoragePlace.SelectedItem = null;
                // The storage place box depends on the warehouse, so it is emptied and disabled
                // like the other dependent boxes.
                Ribbon.ComboBoxFilterWarehouseStoragePlace.ItemsSource = null;
                Ribbon.ComboBoxFilterWarehouseStoragePlace.IsEnabled = false;
                Ribbon.ComboBoxFilterTrade.SelectedItem = null;
                // The client filter is not emptied but reset to a one-item list holding the
                // configured default client.
                Ribbon.ComboBoxFilterClient.SelectedItems = new List<Client> { _dataCollection.Clients[_dataCollection.Configuration.DefaultClientHashcode] };
                this._lockFilter = false;
                // One grid rebuild after all filters are cleared; focus then returns to the search
                // box for a new query.
                this.InitializeDataGrid();
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
        }
        #endregion

        #region
        #region articles

        // New inventory
        private void NewInventoryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Both checks guard against an empty selection. The runtime type of the focused
                // item decides the branch: summaries or single article instances.
                if (DataGridArticle.SelectedItem != null && DataGridArticle.SelectedItems != null)
                {
                    if (DataGridArticle.SelectedItem.GetType() == typeof(ArticleSummary))
                    {
                        // Cast assumes every selected row has the same type as SelectedItem; a
                        // mixed selection throws InvalidCastException, which is logged by the
                        // catch below.
                        List<ArticleSummary> articleSummaries = DataGridArticle.SelectedItems.Cast<ArticleSummary>().ToList();

                        // remove container articles
                        articleSummaries = articleSummaries.Where(a => a.ArticleVariation != ArticleVariation.Container && !a.IsOffsetContainer).ToList();
                        // remove Crew article
                        articleSummaries = articleSummaries.Where(a => a.ArticleType != ArticleType.Crew).ToList();
                        // remove Stockless articles
                        articleSummaries = articleSummaries.Where(a => a.ArticleType != ArticleType.Stockless).ToList();
                        // remove service articles
                        articleSummaries = articleSummaries.Where(a => a.ArticleType != ArticleType.Service).ToList();

                        // With uniform management type enforced, every summary must match the
                        // first one. For example, types A, A, B give B differing from A, so a
                        // dialog is shown and no window opens. An empty list passes, because Any
                        // is false before First is ever called.
                        if (_dataCollection.IxriNoSettings.InventoryForceUniformManagementType && articleSummaries.Any(sum => sum.ManagementType != articleSummaries.First().ManagementType))
                        {
                            PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageInventoryNoMixedManagementType"), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));

                            return;
                        }

                        // show win
                        InventoryHandler win = new InventoryHandler(_dataCollection, articleSummaries, Ribbon.ComboBoxFilterWarehouse.SelectedItem as Warehouse, Ribbon.ComboBoxFilterWarehouseStoragePlace.SelectedItem as WarehouseStoragePlace);
                        win.Owner = _owner;
                        win.Show();
                    }
                    else if (DataGridArticle.SelectedItem.GetType() == typeof(ArticleInstance))
                    {
                        // The instance branch filters on each instance's Summary and drops more
                        // types than the summary branch: Transport and Facilities as well. It
                        // performs no management type check and passes no warehouse filter.
                        List<ArticleInstance> articles = DataGridArticle.SelectedItems.Cast<ArticleInstance>().ToList();

                        // remove container articles
                        articles = articles.Where(a => a.Summary.ArticleVariation != ArticleVariation.Container && !a.Summary.IsOffsetContainer).ToList();
                        // remove crew and transport articles
                        articles = articles.Where(a => a.Summary.ArticleType != ArticleType.Crew).ToList();
                        articles = articles.Where(a => a.Summary.ArticleType != ArticleType.Transport).ToList();
                        // remove stockless article
                        articles = articles.Where(a => a.Summary.ArticleType != ArticleType.Stockless).ToList();
                        // remove facilities article
                        articles = articles.Where(a => a.Summary.ArticleType != ArticleType.Facilities).ToList();
                        // remove service article
                        articles = articles.Where(a => a.Summary.ArticleType != ArticleType.Service).ToList();

                        // show win
                        InventoryHandler win = new InventoryHandler(_dataCollection, articles);
                        win.Owner = _owner;
                        win.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens an inventory window with an empty summary list. SuppressAddWarning is set on the
        /// window before it is shown.
        /// </summary>
        private void NewEmptyInventoryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // show win
                InventoryHandler win = new InventoryHandler(_dataCollection, new List<ArticleSummary>());
                win.SuppressAddWarning = true;
                win.Owner = _owner;
                win.Show();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        // Show inventory overview
        private void ShowInventoryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The splash screen covers the load of all inventories. It is stopped in finally,
                // so it disappears whether loading fails or succeeds.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.MainWindow);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                _dataCollection.GetAllInventories();
                // ToList hands the window its own list of the inventories as loaded at this
                // moment.
                InventoryOverviewHandler win = new InventoryOverviewHandler(_dataCollection, _dataCollection.Inventories.ToList());
                win.Owner = _owner;
                // Show does not block, so the splash screen is stopped right after the window
                // appears.
                win.Show();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }
        #endregion
        #endregion

        #region button for sidebar
        /// <summary>
        /// async void click handler for every expander button. _expanderIsBusy drops clicks while a
        /// swipe animation is running, and LockButtonsEventHandler blocks the other buttons during
        /// it.
        /// </summary>
        private async void ExpanderButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!_expanderIsBusy)
                {
                    LockButtonsEventHandler(true);

                    _expanderIsBusy = true;

                    // Another panel is open and a different button was clicked: the old panel
                    // leaves with the fast swipe, the old button is deactivated, and the new panel
                    // swipes in.
                    if (_currentContent != null && ((ExpanderButton)sender).Content != _currentContent)
                    {
                        await SwipeOutSidebarFast();

                        if (_currentExpanderButton != null && _currentExpanderButton != (ExpanderButton)sender)
                        {
                            _currentExpanderButton.IsActive = false;
                        }

                        await SwipeInSidebarRegular((ExpanderButton)sender);
                    }
                    else if (_currentContent != null && ((ExpanderButton)sender).Content == _currentContent)
                    {
                        await SwipeOutSidebarRegular();

                        _currentExpanderButton = null;
                        _currentContent = null;
                    }
                    else
                    {
                        // Nothing was open, so the clicked panel simply swipes in.
                        await SwipeInSidebarRegular((ExpanderButton)sender);
                    }

                    // Saves the open panel's button name, or "none" when nothing is open, so
                    // InitializeSidebar restores the same state the next time the tab is built.
                    if (_currentContent == null && _currentExpanderButton == null)
                    {
                        _dataCollection.Configuration.ActiveSidebarArticle = "none";
                    }
                    else
                    {
                        _dataCollection.Configuration.ActiveSidebarArticle = _currentExpanderButton.Name;
                    }

                    LockButtonsEventHandler(false);

                    _expanderIsBusy = false;
                }
            }
            catch (Exception e2)
            {
                // Exceptions from the awaited swipes land here in this async void method. The lock
                // and busy flag are released so the sidebar buttons do not stay blocked after a
                // failed animation.
                e2.Log();
                LockButtonsEventHandler(false);
                _expanderIsBusy = false;
            }
        }
        #endregion
    }
}
