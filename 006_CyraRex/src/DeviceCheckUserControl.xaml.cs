/*
 * Hosts a tab with two grids: articles that are due for a device check, and the device-check
 * protocols already recorded. The constructor translates the controls and binds the commands. It
 * waits for InitialLoading before filling the ribbon filters, and waits for the first layout pass
 * with a real size before building the grid columns and loading both grids. Each grid is reloaded
 * through a SQL filter built from its ribbon's search text, filters and row limit, and each limit
 * is written back to the configuration. Creating a protocol, either from the selected articles or
 * from a scanned barcode, opens a modal dialog and then refreshes both grids. The two lock flags
 * stop refreshes while a reset clears several filter controls at once.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using CyraRex.Handler;
using CyraRex.Ribbon;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using TextBlock = System.Windows.Controls.TextBlock;

namespace CyraRex
{
    public partial class DeviceCheckUserControl: UserControl, ITabUserControl
    {
        #region Attributes

        /// <summary>
        /// Window set as Owner on every dialog this control opens, so the dialogs stay modal over
        /// it.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Shared data source for this control: configuration, translations, the current user's
        /// rights and the in-memory article instances and users.
        /// </summary>
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        private SynchronizingLogDataAccessObject _syncLogDao;

        ///<summary>Dictionary for references of commands</summary>
        private Dictionary<String, RoutedCommand> _commandCollection    = new Dictionary<String, RoutedCommand> { };

        ///<summary>Is the filterObejcts locked?</summary>
        private Boolean _lockFilterDataGridDeviceCheckArticles = false;
        /// <summary>
        /// Set by CommandResetFilterDeviceCheckProtocolExecuted while it clears the agent and date
        /// filters, whose change events would otherwise each reload the protocol grid;
        /// FilterDataGridDeviceCheckProtocols skips its query while this is true.
        /// </summary>
        private Boolean _lockFilterDataGridDeviceCheckProtocols = false;

        #region Routed Commands

        //DeviceCheck
        #region Creates

        public RoutedCommand CommandNewDeviceCheckProtocol = new RoutedCommand();

        #endregion
        #region Edits

        /// <summary>
        /// Allowed only with exactly one article selected and the EDIT right on articles; a
        /// double-click on an article row also runs it.
        /// </summary>
        public RoutedCommand CommandEditArticle = new RoutedCommand();

        /// <summary>
        /// Search and reset have no CanExecute handler, so their CommandBindings report them as
        /// always executable.
        /// </summary>
        public RoutedCommand CommandSearchArticle = new RoutedCommand();
        public RoutedCommand CommandResetArticle = new RoutedCommand();

        /// <summary>
        /// Allowed only with exactly one protocol selected and the EDIT right; a double-click on a
        /// protocol row also runs it.
        /// </summary>
        public RoutedCommand CommandEditDeviceCheckProtocol = new RoutedCommand();

        /// <summary>
        /// The PDF and print commands share CanExportDeviceCheckProtcol and differ only in the flag
        /// passed to ExportPrintPdf.
        /// </summary>
        public RoutedCommand CommandExportPdfDeviceCheckProtocol = new RoutedCommand();

        /// <summary>
        /// Needs only the CREATE right on protocols; it does not depend on the grid selection.
        /// </summary>
        public RoutedCommand CommandImportDeviceCheckProtocol = new RoutedCommand();

        public RoutedCommand CommandExportPrintDeviceCheckProtocol = new RoutedCommand();

        /// <summary>
        /// Has no ribbon button; it is reached through the F key gesture registered in
        /// HandleCommandBindingDeviceCheckProtocols, and it moves focus to the protocol search box.
        /// </summary>
        public RoutedCommand CommandFindDeviceCheckProtocol = new RoutedCommand();

        public RoutedCommand CommandSearchDeviceCheckProtocol = new RoutedCommand();
        /// <summary>
        /// Registered with the R key gesture as well as the ribbon's reset button.
        /// </summary>
        public RoutedCommand CommandResetFilterDeviceCheckProtocol = new RoutedCommand();

        #endregion

        #endregion

        #region Property

        #region Dictionary

        /// <summary>
        /// Read-only view of the name-to-command map that the HandleCommandBinding methods fill, so
        /// code outside this control can reach the commands by name.
        /// </summary>
        public Dictionary<String, RoutedCommand> CommandCollection
        {
            get
            {
                return _commandCollection;
            }
        }

        #endregion

        #region String

        /// <summary>
        /// Taken unchanged from the constructor's identification argument.
        /// </summary>
        public string Identification { get; set; }

        #endregion

        #endregion

        #endregion

        #region Construct

        /// <summary>
        /// The constructor only starts the set-up. Ribbon filters are filled when InitialLoading
        /// reports all data loaded, and the grids are filled on the first sized layout pass, so the
        /// control can be built before its data or size are ready.
        /// </summary>
        public DeviceCheckUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();
            // The spinner stays visible, with this tooltip, until the InitialLoading callback
            // below collapses it.
            InitialLoadingSpinner.ToolTip                   = dataCollection.Configuration.TranslationCollection.GetTranslation("InitialLoadingWaitForData");

            #region Attributes
            
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;

            // Created from the shared data collection during construction.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            #endregion
            // The first lambda is the readiness check and the second is the work to run once it
            // holds. Dispatcher.Invoke runs the ribbon set-up and the spinner change on this
            // control's UI thread, whichever thread calls the callback.
            InitialLoading.CheckLoaded(this, () => InitialLoading.AllLoaded, () =>
            {
                Dispatcher.Invoke(() =>
                {
                    InitializeRibbons();
                    InitialLoadingSpinner.Visibility = Visibility.Collapsed;
                });
            });

            // Translation and command binding run synchronously in the constructor, so labels and
            // command states exist before any data arrives.
            TranslateControls();
            HandleCommandBindings();
            // Grid set-up is deferred to OnLayoutUpdated because it needs the control to have a
            // measured size.
            LayoutUpdated += OnLayoutUpdated;
        }

        /// <summary>
        /// Runs on each layout pass until the control has both a nonzero height and width. For
        /// example, a pass at 0 × 600 is ignored and a pass at 400 × 600 does the work.
        /// </summary>
        private void OnLayoutUpdated(object o, EventArgs e)
        {
            if (ActualHeight > 0.0 && ActualWidth > 0.0)
            {
                // Unsubscribes before initializing, so column rendering, barcode hook-up and the
                // first load happen exactly once even though layout passes keep occurring.
                LayoutUpdated -= OnLayoutUpdated;
                InitializeDataGrids();
            }
        }

        private void TranslateControls()
        {
            TranslateControlsDeviceCheckArticles();
            TranslateControlsDeviceCheckProtocols();
        }

        /// <summary>
        /// Called from the InitialLoading callback once the data is loaded, because the filters
        /// bind to the warehouse storage places and users in the data collection. This is not
        /// ordered against InitializeDataGrids, which is triggered by layout.
        /// </summary>
        private void InitializeRibbons()
        {
            InitializeFilterDeviceCheckArticles();
            InitializeFilterDeviceCheckProtocols();
        }

        private void HandleCommandBindings()
        {
            HandleCommandBindingDeviceCheckArticles();
            HandleCommandBindingDeviceCheckProtocols();
        }

        /// <summary>
        /// Columns are rendered for both grids before either is loaded. Both refreshes read the
        /// current ribbon filter and limit values.
        /// </summary>
        private void InitializeDataGrids()
        {
            InitializeDatagridDeviceCheckArticles();
            InitializeDatagridDeviceCheckProtocols();
            RefreshDataGridDeviceCheckArticles();
            RefreshDataGridDeviceCheckProtocols();
        }

        /// <summary>
        /// Writes the translated "FormSelected" prefix followed by the count; with 3 rows selected
        /// the text is that prefix, a space and "3".
        /// </summary>
        private void SetSelectedTextes(TextBlock textBlock, int count)
        {
            textBlock.Text = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {count}";
        }

        /// <summary>
        /// Used when a grid's selection becomes empty, so nothing is shown rather than a count of
        /// 0.
        /// </summary>
        private void ResetSelectedTextes(TextBlock textBlock)
        {
            textBlock.Text = "";
        }

        /// <summary>
        /// Same format as SetSelectedTextes but with the "FormTotalAmount" prefix. The count passed
        /// in is the SQL filter's total, not the number of rows bound.
        /// </summary>
        private void SetTotalTextes(TextBlock textBlock, int count)
        {
            textBlock.Text = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalAmount")} {count}";
        }


        #endregion

        #region Events

        #region DeviceCheckArticle

        /// <summary>
        /// Each block creates a CommandBinding on this control, attaches the command to its ribbon
        /// button and registers it by name. The button's IsEnabled then follows the binding's
        /// CanExecute handler.
        /// </summary>
        private void HandleCommandBindingDeviceCheckArticles()
        {
            #region NewDeviceCheckProtocol
            // Creating a protocol is driven from the article grid, so it is bound here even though
            // it needs the protocol right.
            var commandBindingNewOrder = new CommandBinding(CommandNewDeviceCheckProtocol, CommandNewDeviceCheckProtocolExecuted, CanCreateDeviceCheckProtcol);
            CommandBindings.Add(commandBindingNewOrder);
            DeviceCheckArticleRibbon.NewButton.Command = CommandNewDeviceCheckProtocol;
            _commandCollection.Add("CommandNewDeviceCheckProtocol", CommandNewDeviceCheckProtocol);
            #endregion

            #region EditObject

            var commandBindingEditArticle = new CommandBinding(CommandEditArticle, CommandEditArticleExecuted, CanEditArticle);
            CommandBindings.Add(commandBindingEditArticle);
            DeviceCheckArticleRibbon.EditButton.Command = CommandEditArticle;
            _commandCollection.Add("CommandEditArticle", CommandEditArticle);
            #endregion

            #region Generic

            var commandBindingSearchArticle = new CommandBinding(CommandSearchArticle, CommandSearchArticleExecuted);
            CommandBindings.Add(commandBindingSearchArticle);
            DeviceCheckArticleRibbon.SearchButton.Command = CommandSearchArticle;
            _commandCollection.Add("CommandSearchArticle", CommandSearchArticle);

            var commandBindingResetArticle = new CommandBinding(CommandResetArticle, CommandResetArticleExecuted);
            CommandBindings.Add(commandBindingResetArticle);
            DeviceCheckArticleRibbon.ResetButton.Command = CommandResetArticle;
            _commandCollection.Add("CommandResetArticle", CommandResetArticle);
            #endregion

        }
        #region CanExecute

        /// <summary>
        /// Enabled for one or more selected articles, and only when the user's combined rights
        /// bitmask grants CREATE on device-check protocols. Any number of articles may go into one
        /// new protocol.
        /// </summary>
        private void CanCreateDeviceCheckProtcol(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DatagridDeviceCheckArticles.SelectedItems.Count > 0 && 
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckProtocol, "CREATE");
        }

        /// <summary>
        /// Editing opens a single article instance, so exactly one selected row is required,
        /// together with the EDIT right on articles.
        /// </summary>
        private void CanEditArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DatagridDeviceCheckArticles.SelectedItems.Count == 1 &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "EDIT");
        }

        #endregion

        #region Initializes

        /// <summary>
        /// Fills the article ribbon's filters once data is loaded and hooks Return-key handling for
        /// the search box and the limit field.
        /// </summary>
        private void InitializeFilterDeviceCheckArticles()
        {
            // A stored limit of 0 is treated as unset and replaced by 100. A stored 250 is used as
            // is.
            DeviceCheckArticleRibbon.NumericUpDownLimit.Value                                = _dataCollection.Configuration.DeviceCheckProtocolUserControlSQLLimitArticle == 0 ? 100 : _dataCollection.Configuration.DeviceCheckProtocolUserControlSQLLimitArticle;
            DeviceCheckArticleRibbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown             += TextBoxDeviceCheckArticlesSearch_KeyDown;
            DeviceCheckArticleRibbon.NumericUpDownLimit.KeyDown                                 += TextBoxDeviceCheckArticlesSearch_KeyDown;

            // Offers every warehouse storage place, ordered by its string form. The selection
            // starts as an empty list, and that list is what RefreshDataGridDeviceCheckArticles
            // passes to the SQL filter.
            DeviceCheckArticleRibbon.ComboBoxFilterWarehouseStoragePlaces.ItemsSource           = _dataCollection.WarehouseStoragePlaces.OrderBy(w => w.ToString());
            DeviceCheckArticleRibbon.ComboBoxFilterWarehouseStoragePlaces.SelectedItems         = new List<WarehouseStoragePlace>();
        }

        #endregion

        #region Generic    

        /// <summary>
        /// Shared by the search box and the limit field, so pressing Return in either one reloads
        /// the article grid.
        /// </summary>
        private void TextBoxDeviceCheckArticlesSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    if (e.Key == Key.Return || e.Key == Key.Return)
                    {
                        // An empty limit field or a limit of 0 is raised to the control's MinValue
                        // before querying. The refresh then stores that value back into the
                        // configuration.
                        if (String.IsNullOrEmpty(DeviceCheckArticleRibbon.NumericUpDownLimit.TextBox.Text) || DeviceCheckArticleRibbon.NumericUpDownLimit.Value == 0)
                        {
                            DeviceCheckArticleRibbon.NumericUpDownLimit.Value                = DeviceCheckArticleRibbon.NumericUpDownLimit.MinValue;
                        }

                        RefreshDataGridDeviceCheckArticles();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region Datagrid

        /// <summary>
        /// Rebuilds the columns from the configured article column list and prepares the barcode
        /// scanner input. It runs only once, via OnLayoutUpdated, so the EnterText handler is added
        /// only once.
        /// </summary>
        private void InitializeDatagridDeviceCheckArticles()
        {
            InitializeRowStyle();

            DatagridDeviceCheckArticles.Columns.Clear();
            var localCollection                                                                 = _dataCollection;
            DataGridControls.RenderDataGridColumns(DatagridDeviceCheckArticles, localCollection.Configuration.DeviceCheckUserControlArticleColumns);

            BarcodeInputUserControl.Initialize(_dataCollection);
            // Only the scanned code is used; HandleBarcodeInputPieces ignores the quantity it
            // receives.
            BarcodeInputUserControl.DisableQuantityInput();
            BarcodeInputUserControl.EnterText += HandleBarcodeInputPieces;
        }
        /// <summary>
        /// Builds a row style based on the shared "DataGridRowStyle" resource. The style adds a
        /// trigger that paints a row with its item's HighlightingBackColor whenever the item's
        /// HighlightingBackGroundIsShown is true. Both bindings resolve against each row's data
        /// item.
        /// </summary>
        private void InitializeRowStyle()
        {
            // The existing style is detached before the new one, derived from the resource, is
            // assigned.
            DatagridDeviceCheckArticles.RowStyle                                                = null;

            var style                                                                           = new Style(typeof(DataGridRow), (Style)FindResource("DataGridRowStyle"));
            var dataTrigger                                                                     = new DataTrigger();
            dataTrigger.Value                                                                   = true;
            dataTrigger.Binding                                                                 = new Binding("HighlightingBackGroundIsShown");
            dataTrigger.Setters.Add(new Setter(BackgroundProperty, new Binding("HighlightingBackColor")));
            style.Triggers.Add(dataTrigger);

            DatagridDeviceCheckArticles.RowStyle                                                = style;
        }
        #endregion

        #region Ribbon

        // Currently no initialize ribbon for article.
        private void InitializeRibbonDeviceCheckArticles()
        {
        }
        #endregion

        #region Translate

        /// <summary>
        /// Sets the ribbon texts, the empty-grid hint, the two colour-scale legend texts and the
        /// tooltips of the selected and total counters.
        /// </summary>
        private void TranslateControlsDeviceCheckArticles()
        {
            DeviceCheckArticleRibbon.TranslateControls(_dataCollection);

            NoDataLabelDeviceCheckArticles.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SearchForData");
            TextBlockDefinitionScaleRentalOrange.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenDeviceCheckDescriptionScaleOrange");
            TextBlockDefinitionScaleOverdueRed.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenDeviceCheckDescriptionScaleRed");
            TextBlockSelectedAmountDeviceCheckArticles.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSelectedAmount");
            TextBlockTotalAmountDeviceCheckArticles.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipTotalAmountDeviceCheckArticle");
        }

        #endregion

        #region Refresh

        /// <summary>
        /// Reloads the article grid unless a reset holds the lock. In that case, and when there is
        /// no data collection, the grid is left as it is and the total shows 0. The selection
        /// counter is rewritten in every case.
        /// </summary>
        public void RefreshDataGridDeviceCheckArticles()
        {
            NoDataLabelDeviceCheckArticles.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            int totalAmount = 0;
            if (_dataCollection != null && !_lockFilterDataGridDeviceCheckArticles)
            {
                // Only rental and facility articles of the regular variation are queried. The
                // limit and the selected warehouse storage places come from the ribbon.
                var filterArticleTypes                                                          = new List<ArticleType>
                { ArticleType.Rental, ArticleType.Facilities };
                var filterWarehouses                                                            = DeviceCheckArticleRibbon.ComboBoxFilterWarehouseStoragePlaces.SelectedItems.Cast<WarehouseStoragePlace>().ToList();

                var list                                                                        = ArticleSqlFilter.Filter(_dataCollection, DeviceCheckArticleRibbon.TextBoxSearchUserControl.TextBoxSearch.Text, null, null, null,
                filterArticleTypes, ArticleVariation.Regular, null, null, true, false, true, DeviceCheckArticleRibbon.NumericUpDownLimit.Value, null, null, out totalAmount, null, filterWarehouses);
                // Turns the filtered articles into the DeviceCheckArticle rows the grid shows.
                // Selection, protocol creation and editing all cast grid items to
                // DeviceCheckArticle.
                var deviceCheckArticles                                                         = DeviceCheckController.GetArticlesNeedToBeChecked(_dataCollection, list);
                // Stored back so that InitializeFilterDeviceCheckArticles starts from the last
                // used limit.
                _dataCollection.Configuration.DeviceCheckProtocolUserControlSQLLimitArticle     = DeviceCheckArticleRibbon.NumericUpDownLimit.Value;

                // Clearing ItemsSource first makes the grid drop its current rows and view before
                // the new list is bound.
                DatagridDeviceCheckArticles.ItemsSource                                         = null;
                DatagridDeviceCheckArticles.ItemsSource                                         = deviceCheckArticles;
            }
            SetSelectedTextes(TextBlockSelectedAmountDeviceCheckArticles, DatagridDeviceCheckArticles.SelectedItems.Count);
            // totalAmount is the out value of the SQL filter, not the count of
            // deviceCheckArticles, so the total can differ from the rows shown.
            SetTotalTextes(TextBlockTotalAmountDeviceCheckArticles, totalAmount);
        }

        #endregion
        #region Selection
        /// <summary>
        /// Keeps the article selection counter in step with the grid; an empty selection clears the
        /// text.
        /// </summary>
        private void DatagridDeviceCheckArticles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DatagridDeviceCheckArticles.SelectedItem != null)
                {
                    SetSelectedTextes(TextBlockSelectedAmountDeviceCheckArticles, DatagridDeviceCheckArticles.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountDeviceCheckArticles);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Only a double-click whose hit element lies inside a DataGridRow starts an edit, so
        /// double-clicks on headers or empty space do nothing. Execute with a null target routes
        /// from the element that has keyboard focus.
        /// </summary>
        private void DatagridDeviceCheckArticles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dependencyObject                                                            = e.MouseDevice.DirectlyOver;
                if (dependencyObject != null && dependencyObject is FrameworkElement element && element.FindAncestor<DataGridRow>() != null)
                {
                    CommandEditArticle.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Executions

        /// <summary>
        /// Re-checks the selection and the New button's state, which mirrors
        /// CanCreateDeviceCheckProtcol. Selected rows are sorted by their summary's
        /// DeviceCheckOrder before going into the protocol.
        /// </summary>
        private void CommandNewDeviceCheckProtocolExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DatagridDeviceCheckArticles.SelectedItems.Count > 0 && DeviceCheckArticleRibbon.NewButton.IsEnabled)
                {
                    var selectedItems                                                           = DatagridDeviceCheckArticles.SelectedItems.Cast<DeviceCheckArticle>().OrderBy(dca => dca.ArticleInstance.Summary.DeviceCheckOrder).ToList();
                    CreateNewDeviceCheckProtocol(selectedItems);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Used by both the grid-selection path and the barcode path. After the modal protocol
        /// dialog closes, both grids are reloaded so they show whatever the dialog stored.
        /// </summary>
        private void CreateNewDeviceCheckProtocol(List<DeviceCheckArticle> list)
        {
            Window handler                                  = new DeviceCheckProtocolHandler(_dataCollection, list);
            handler.Owner                                           = _owner;
            handler.ShowDialog();
            RefreshDataGridDeviceCheckProtocols();
            RefreshDataGridDeviceCheckArticles();
        }

        /// <summary>
        /// Opens the selected article instance in its editor, and reloads the article grid only if
        /// the editor reports Saved.
        /// </summary>
        private void CommandEditArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DatagridDeviceCheckArticles.SelectedItem is DeviceCheckArticle deviceCheck)
                {
                    var handler                                     = new ArticleInstanceHandler(_dataCollection, deviceCheck.ArticleInstance, false);
                    handler.Owner                                   = _owner;
                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        RefreshDataGridDeviceCheckArticles();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandSearchArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                RefreshDataGridDeviceCheckArticles();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Holds the article lock while the search text and warehouse selection are cleared, then
        /// reloads once with the cleared filters. The row limit is left unchanged.
        /// </summary>
        private void CommandResetArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _lockFilterDataGridDeviceCheckArticles                              = true;
                DeviceCheckArticleRibbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                DeviceCheckArticleRibbon.ComboBoxFilterWarehouseStoragePlaces.SelectedItems = new List<WarehouseStoragePlace>();

                _lockFilterDataGridDeviceCheckArticles                              = false;
                RefreshDataGridDeviceCheckArticles();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        /// <summary>
        /// Handles a scanned or typed code. The input is cleared first, then the first article
        /// instance is taken that has at least one device-check template and whose article number,
        /// serial number or any scan code matches the code as a wildcard. No match does nothing.
        /// </summary>
        private void HandleBarcodeInputPieces(BarcodeInputUserControl sender, string articleNumber, decimal countLeft)
        {
            try
            {
                if (!string.IsNullOrEmpty(articleNumber))
                {
                    BarcodeInputUserControl.Clear();
                    var wildcard                                                            = new Wildcard(articleNumber);

                    var articleInstance                                                      = _dataCollection.ArticleInstances.FirstOrDefault(a =>
                        (wildcard.MatchAny(a.ArticleNumber, a.SerialNumber) || a.ScanCodes.Any(sc => wildcard.IsMatch(sc.Code)))
                        && a.Summary.ArticleSummaryDeviceCheckTemplates.Count > 0);

                    if(articleInstance != null)
                    {
                        // The instance's property values are loaded before the templates are
                        // chosen and the device-check article is built.
                        articleInstance.LoadPropertyValues();
                        var selectedDeviceCheckTemplates                                        = new List<ArticleSummaryDeviceCheckTemplate>();
                        // A single template is used directly. With two or more, the chooser dialog
                        // lets the user pick, and cancelling it leaves the list empty.
                        if (articleInstance.Summary.ArticleSummaryDeviceCheckTemplates?.Count == 1)
                        {
                            selectedDeviceCheckTemplates.AddRange(articleInstance.Summary.ArticleSummaryDeviceCheckTemplates);
                        }
                        else
                        {
                            var handler                                                     = new ArticleSummaryDeviceCheckTemplateChooseHandler(_dataCollection, articleInstance.Summary.ArticleSummaryDeviceCheckTemplates, true);
                            handler.Owner                                                   = _owner;
                            handler.ShowDialog();

                            if (handler.Saved)
                            {
                                selectedDeviceCheckTemplates.AddRange(handler.SelectedObjects);
                            }
                        }
                        // An empty template selection ends the scan here. Otherwise one
                        // DeviceCheckArticle is built from the instance and the chosen templates,
                        // and it goes through the same protocol dialog as a grid selection.
                        if (selectedDeviceCheckTemplates.Any()) {
                                var deviceCheckArticles = new List<DeviceCheckArticle>();

                                var deviceCheckArticle = DeviceCheckController.CreateDeviceCheckArticle(_dataCollection, articleInstance, selectedDeviceCheckTemplates);
                                deviceCheckArticles.Add(deviceCheckArticle);
                                CreateNewDeviceCheckProtocol(deviceCheckArticles);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion DeviceCheckArticle

        #region DeviceCheckProtocol
        /// <summary>
        /// Binds the protocol-side commands. Edit, export and import get CanExecute handlers; find,
        /// search and reset are always executable, and find and reset also get key gestures.
        /// </summary>
        private void HandleCommandBindingDeviceCheckProtocols()
        {
            #region EditObject

            var commandBindingEditObject = new CommandBinding(CommandEditDeviceCheckProtocol, CommandEditDeviceCheckProtocolExecuted, CanEditDeviceCheckProtcol);
            CommandBindings.Add(commandBindingEditObject);
            DeviceCheckProcolRibbon.EditButton.Command = CommandEditDeviceCheckProtocol;
            _commandCollection.Add("CommandEditDeviceCheckProtocol", CommandEditDeviceCheckProtocol);
            #endregion

            #region ExportObject

            var commandBindingExportPdfObject = new CommandBinding(CommandExportPdfDeviceCheckProtocol, CommandExportPdfDeviceCheckProtocolExecuted, CanExportDeviceCheckProtcol);
            CommandBindings.Add(commandBindingExportPdfObject);
            DeviceCheckProcolRibbon.ExportPDFButton.Command = CommandExportPdfDeviceCheckProtocol;
            _commandCollection.Add("CommandExportPdfDeviceCheckProtocol", CommandExportPdfDeviceCheckProtocol);
            #endregion

            #region Import

            var commandBindingImport = new CommandBinding(CommandImportDeviceCheckProtocol, CommandImportDeviceCheckProtocolExecuted, CanImportDeviceCheckProtcol);
            CommandBindings.Add(commandBindingImport);
            DeviceCheckProcolRibbon.ButtonImport.Command = CommandImportDeviceCheckProtocol;
            _commandCollection.Add("CommandImportDeviceCheckProtocol", CommandImportDeviceCheckProtocol);

            // Print reuses the export CanExecute rule, so it has the same one-row and EXPORT-right
            // requirement as PDF export.
            var commandBindingExportPrintObject = new CommandBinding(CommandExportPrintDeviceCheckProtocol, CommandExportPrintDeviceCheckProtocolExecuted, CanExportDeviceCheckProtcol);
            CommandBindings.Add(commandBindingExportPrintObject);
            DeviceCheckProcolRibbon.ExportPrintButton.Command = CommandExportPrintDeviceCheckProtocol;
            _commandCollection.Add("CommandExportPrintDeviceCheckProtocol", CommandExportPrintDeviceCheckProtocol);
            #endregion

            #region Generic

            var commandBindingFindDeviceCheckProtocol = new CommandBinding(CommandFindDeviceCheckProtocol, CommandFindDeviceCheckProtocolExecuted);
            CommandBindings.Add(commandBindingFindDeviceCheckProtocol);
            _commandCollection.Add("CommandFindDeviceCheckProtocol", CommandFindDeviceCheckProtocol);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFindDeviceCheckProtocol);

            var commandBindingSearchDeviceCheckProtocol = new CommandBinding(CommandSearchDeviceCheckProtocol, CommandSearchDeviceCheckProtocolExecuted);
            CommandBindings.Add(commandBindingSearchDeviceCheckProtocol);
            DeviceCheckProcolRibbon.SearchButton.Command = CommandSearchDeviceCheckProtocol;
            _commandCollection.Add("CommandSearchDeviceCheckProtocol", CommandSearchDeviceCheckProtocol);

            var commandBindingResetDeviceCheckProtocol = new CommandBinding(CommandResetFilterDeviceCheckProtocol, CommandResetFilterDeviceCheckProtocolExecuted);
            CommandBindings.Add(commandBindingResetDeviceCheckProtocol);
            DeviceCheckProcolRibbon.ResetButton.Command = CommandResetFilterDeviceCheckProtocol;
            _commandCollection.Add("CommandResetFilterDeviceCheckProtocol", CommandResetFilterDeviceCheckProtocol);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilterDeviceCheckProtocol);
            #endregion

        }
        #region CanExecute

        /// <summary>
        /// Requires exactly one selected protocol and the EDIT right on device-check protocols.
        /// </summary>
        private void CanEditDeviceCheckProtcol(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DatagridDeviceCheckProtocols.SelectedItems.Count == 1 && 
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckProtocol, "EDIT");
        }

        /// <summary>
        /// Enabled only with exactly one selected protocol and the EXPORT right, although
        /// ExportPrintPdf itself processes every selected row.
        /// </summary>
        private void CanExportDeviceCheckProtcol(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DatagridDeviceCheckProtocols.SelectedItems.Count == 1 && 
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckProtocol, "EXPORT");
        }

        /// <summary>
        /// Depends only on the CREATE right on protocols, because importing does not use the grid
        /// selection.
        /// </summary>
        private void CanImportDeviceCheckProtcol(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.DeviceCheckProtocol, "CREATE");
        }
        #endregion

        #region Initializes

        /// <summary>
        /// Unlike the article ribbon, the agent and date filters here reload the grid as soon as
        /// they change, while search text and limit wait for Return or the search command.
        /// </summary>
        private void InitializeFilterDeviceCheckProtocols()
        {
            DeviceCheckProcolRibbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown              += TextBoxDeviceCheckProtocolsSearch_KeyDown;
            DeviceCheckProcolRibbon.NumericUpDownLimit.KeyDown                                  += TextBoxDeviceCheckProtocolsSearch_KeyDown;

            // The agent list contains all person users, ordered by LastnameFirstname.
            DeviceCheckProcolRibbon.ComboBoxFilterAgent.ItemsSource                             = _dataCollection.PersonUser.OrderBy(a => a.LastnameFirstname);
            DeviceCheckProcolRibbon.ComboBoxFilterAgent.SelectionChanged                        += ComboBoxFilterAgent_SelectionChanged;

            DeviceCheckProcolRibbon.DatePickerStartDate.SelectedDateChanged                     += DatePickerStartDate_SelectedDateChanged;
            DeviceCheckProcolRibbon.DatePickerEndDate.SelectedDateChanged                       += DatePickerEndDate_SelectedDateChanged;

            // As with articles, a stored limit of 0 falls back to 100.
            DeviceCheckProcolRibbon.NumericUpDownLimit.Value                                 = _dataCollection.Configuration.DeviceCheckProtocolUserControlSQLLimitProtocol == 0 ? 100 : _dataCollection.Configuration.DeviceCheckProtocolUserControlSQLLimitProtocol;
        }

        #endregion

        #region Filter Events

        /// <summary>
        /// Each date change reloads immediately. During a reset the lock makes these reloads skip
        /// the query.
        /// </summary>
        private void DatePickerEndDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridDeviceCheckProtocols();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DatePickerStartDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridDeviceCheckProtocols();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Selecting or clearing an agent reloads the protocol grid, subject to the same lock as
        /// the date pickers.
        /// </summary>
        private void ComboBoxFilterAgent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridDeviceCheckProtocols();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Generic    

        /// <summary>
        /// Return in the search box or the limit field reloads the protocols; an empty limit field
        /// or a limit of 0 is first raised to MinValue.
        /// </summary>
        private void TextBoxDeviceCheckProtocolsSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    if (e.Key == Key.Return)
                    {
                        if (String.IsNullOrEmpty(DeviceCheckProcolRibbon.NumericUpDownLimit.TextBox.Text) || DeviceCheckProcolRibbon.NumericUpDownLimit.Value == 0)
                        {
                            DeviceCheckProcolRibbon.NumericUpDownLimit.Value                = DeviceCheckProcolRibbon.NumericUpDownLimit.MinValue;
                        }

                        RefreshDataGridDeviceCheckProtocols();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region Translate

        /// <summary>
        /// Sets the protocol ribbon texts, the empty-grid label and the counter tooltips.
        /// </summary>
        private void TranslateControlsDeviceCheckProtocols()
        {
            DeviceCheckProcolRibbon.TranslateControls(_dataCollection);
            NoDataLabelDeviceCheckProtocols.Content                                                 = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            TextBlockSelectedAmountDeviceCheckProtocols.ToolTip                                     = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSelectedAmount");
            TextBlockTotalAmountDeviceCheckProtocols.ToolTip                                        = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipTotalAmount");
        }

        #endregion

        #region Datagrid

        /// <summary>
        /// Rebuilds the protocol columns from the configured column list. Called once, from
        /// InitializeDataGrids.
        /// </summary>
        private void InitializeDatagridDeviceCheckProtocols()
        {
            DatagridDeviceCheckProtocols.Columns.Clear();
            var localCollection                                                                 = _dataCollection;
            DataGridControls.RenderDataGridColumns(DatagridDeviceCheckProtocols, localCollection.Configuration.DeviceCheckProtocolColumns);
        }

        #endregion

        #region Refresh

        /// <summary>
        /// The selection counter is rewritten after the filter, even when the lock made the filter
        /// skip its query.
        /// </summary>
        public void RefreshDataGridDeviceCheckProtocols()
        {
            if (_dataCollection != null)
            {
                FilterDataGridDeviceCheckProtocols();
                SetSelectedTextes(TextBlockSelectedAmountDeviceCheckProtocols, DatagridDeviceCheckProtocols.SelectedItems.Count);
            }
        }

        /// <summary>
        /// Queries protocols by search text, the selected PersonUser (null means no agent filter),
        /// the optional start and end dates and the row limit.
        /// </summary>
        private void FilterDataGridDeviceCheckProtocols()
        {
            int totalAmount = 0;
            if (!_lockFilterDataGridDeviceCheckProtocols)
            {
                // totalAmount is filled through out with the full count, not the number of rows
                // returned.
                var list                                                       = DeviceCheckProtocolSqlFilter.Filter(_dataCollection, DeviceCheckProcolRibbon.TextBoxSearchUserControl.TextBoxSearch.Text,
                    DeviceCheckProcolRibbon.ComboBoxFilterAgent.SelectedItem as PersonUser, DeviceCheckProcolRibbon.DatePickerStartDate.SelectedDate, DeviceCheckProcolRibbon.DatePickerEndDate.SelectedDate, DeviceCheckProcolRibbon.NumericUpDownLimit.Value, out totalAmount);
                SetTotalTextes(TextBlockTotalAmountDeviceCheckProtocols, totalAmount);
                // Rows are sorted by Created, newest first, in memory after the query. The total
                // shown above does not depend on this order.
                list = list.OrderByDescending(dcp => dcp.Created).ToList();

                // Stored so that InitializeFilterDeviceCheckProtocols starts from the last used
                // limit.
                _dataCollection.Configuration.DeviceCheckProtocolUserControlSQLLimitProtocol        = DeviceCheckProcolRibbon.NumericUpDownLimit.Value;

                DatagridDeviceCheckProtocols.ItemsSource                                = null;
                DatagridDeviceCheckProtocols.ItemsSource                                = list;
            }
        }

        #endregion
        #region Selection

        /// <summary>
        /// Updates the protocol selection counter, or clears it when nothing is selected.
        /// </summary>
        private void DatagridDeviceCheckProtocols_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DatagridDeviceCheckProtocols.SelectedItem != null)
                {
                    var deviceCheckProtocol = (DeviceCheckProtocol)DatagridDeviceCheckProtocols.SelectedItem;
                    SetSelectedTextes(TextBlockSelectedAmountDeviceCheckProtocols, DatagridDeviceCheckProtocols.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountDeviceCheckProtocols);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// A double-click inside a protocol row routes to the edit command, just as in the article
        /// grid.
        /// </summary>
        private void DatagridDeviceCheckProtocols_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dependencyObject                                                            = e.MouseDevice.DirectlyOver;

                if (dependencyObject != null && dependencyObject is FrameworkElement element && element.FindAncestor<DataGridRow>() != null)
                {
                    CommandEditDeviceCheckProtocol.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Executions

        /// <summary>
        /// Checking the Edit button's state makes the double-click path, which calls Execute
        /// directly, follow the same one-row and EDIT-right rule as the button. After the modal
        /// dialog the grid is reloaded.
        /// </summary>
        private void CommandEditDeviceCheckProtocolExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DeviceCheckProcolRibbon.EditButton.IsEnabled)
                {
                    if (DatagridDeviceCheckProtocols.SelectedItem != null)
                    {
                        var deviceCheck                                 = (DeviceCheckProtocol)DatagridDeviceCheckProtocols.SelectedItem;
                        Window handler                                  = new DeviceCheckProtocolHandler(_dataCollection, deviceCheck);
                        handler.Owner                                   = _owner;
                        handler.ShowDialog();
                        RefreshDataGridDeviceCheckProtocols();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandExportPdfDeviceCheckProtocolExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DatagridDeviceCheckProtocols.SelectedItems.Count > 0)
                {
                    ExportPrintPdf(false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the import dialog with a null second argument and reloads the protocol grid
        /// whether or not anything was imported.
        /// </summary>
        private void CommandImportDeviceCheckProtocolExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var handler                                                             = new DeviceCheckProtocolImportHandler(_dataCollection, null);
                handler.Owner                                                           = _owner;
                handler.ShowDialog();

                RefreshDataGridDeviceCheckProtocols();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandExportPrintDeviceCheckProtocolExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DatagridDeviceCheckProtocols.SelectedItems.Count > 0)
                {
                    ExportPrintPdf(true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Every selected protocol is first passed through AugmentDeviceCheckProtocol, and the list
        /// is then handed to PdfHandler as IExportable. The print flag selects printing or PDF
        /// export, and the dialog is shown only when the handler reports FullyInitialized.
        /// </summary>
        private void ExportPrintPdf(bool print)
        {
            var protocols = DatagridDeviceCheckProtocols.SelectedItems.Cast<DeviceCheckProtocol>().ToList();
            foreach(var deviceCheckProtocol in protocols)
            {
                DeviceCheckController.AugmentDeviceCheckProtocol(_dataCollection, deviceCheckProtocol);
            }
            var pdfHandler                                                              = new PdfHandler(_dataCollection, _owner, protocols.Cast<IExportable>().ToList(), print, true, true, ExportType.Pdf, true, true);
            if (pdfHandler.FullyInitialized)
            {
                pdfHandler.Owner                                                        = _owner;
                pdfHandler.ShowDialog();
            }
        }

        /// <summary>
        /// Gives keyboard focus to the protocol search box, so the F key gesture leads straight to
        /// typing a search.
        /// </summary>
        private void CommandFindDeviceCheckProtocolExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DeviceCheckProcolRibbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandSearchDeviceCheckProtocolExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                RefreshDataGridDeviceCheckProtocols();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Holds the lock while the search text, agent and dates are cleared, then reloads once.
        /// Without the lock, clearing the agent and both dates could start up to three extra
        /// queries with half-cleared filters. The row limit is not reset.
        /// </summary>
        private void CommandResetFilterDeviceCheckProtocolExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _lockFilterDataGridDeviceCheckProtocols                                 = true;

                DeviceCheckProcolRibbon.TextBoxSearchUserControl.TextBoxSearch.Text         = string.Empty;
                DeviceCheckProcolRibbon.ComboBoxFilterAgent.SelectedItem                    = null;
                DeviceCheckProcolRibbon.DatePickerStartDate.SelectedDate                    = null;
                DeviceCheckProcolRibbon.DatePickerEndDate.SelectedDate                      = null;

                _lockFilterDataGridDeviceCheckProtocols                                 = false;
                RefreshDataGridDeviceCheckProtocols();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
        #endregion DeviceCheckProtocol
        #endregion
    }
}
