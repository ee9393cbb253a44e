/*
 * A WPF window for editing one stocktaking inventory: it builds or loads the inventory's rows,
 * shows them in a grid either one row per item or grouped into summaries, and records counts from
 * scans, typed summary amounts and double-clicks. Each constructor calls Initialize, then gets an
 * Inventory and hands it to AugmentForm, which stores it in _currentInventory and subscribes to
 * change events, and then renders the grid. Filter controls, scans and deletions end in
 * FilterDataGrid or InitializeDataGrid, which rebind the grid from _currentInventory and refresh
 * the count labels. Save stores the inventory and runs the process controller. Closing stops the
 * timer, closes the sync log entry and unhooks the handlers.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Actions;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for InventoryHandler.xaml
    /// </summary>
    public partial class InventoryHandler : Window
    {
        /// <summary>
        /// The shared data source, set in Initialize. Every lookup, setting, translation and
        /// current-user check in this window reads from it.
        /// </summary>
        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Opened for the inventory in AugmentForm and closed in Window_Closed. Both calls must go
        /// through this same object.
        /// </summary>
        private IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject _syncLog;
        /// <summary>
        /// The inventory being edited. The grid, label and save code all read its InventoryArticles
        /// list, so AugmentForm must set it before InitializeDataGrid or RefreshArticleAmountLabels
        /// run.
        /// </summary>
        private IxriNo.DataWarehouse.Models.Storable.Inventory _currentInventory;

        /// <summary>
        /// Rebuilt from scratch on each FilterInventoryArticleSummary call.
        /// InventoryArticle_PropertyChanged searches it to notify the summary that holds a changed
        /// row.
        /// </summary>
        private List<InventoryArticleSummary> _inventoryArticleSummaries;

        /// <summary>
        /// Stays false until a constructor finishes. CheckBoxSummarizeArticle_Checked ignores
        /// checkbox changes while it is false, so setting the checkbox in Initialize does not
        /// trigger a second reset and rebuild.
        /// </summary>
        private bool _isInitialized = false;

        /// <summary>
        /// Create until the first Save, then Update. It picks the date defaults in AugmentForm,
        /// turns the start and end checks in ValidateForm on or off, and decides which process
        /// controller call Save makes.
        /// </summary>
        private EditMode _editMode;

        /// <summary>
        /// Set only inside ResetFilterGuiLocked while it clears the filter controls. Both filter
        /// methods do no filtering while it is true, so clearing six controls causes one refilter
        /// instead of one per control.
        /// </summary>
        private bool _lockFilter;

        /// <summary>
        /// The rows last shown in the grid, as exportable items; PrintButton_Click exports only
        /// these. In summary view it holds each shown summary's InventoryArticle.
        /// </summary>
        private List<IExportable> _lastViewnList;

        /// <summary>
        /// True only while Save runs its store step; the finally block in Save resets it.
        /// </summary>
        private bool IsSaving;

        /// <summary>
        /// When true, CheckoutScanCode adds an unknown code without asking. It is loaded from
        /// Inventory.IsAdditive in AugmentForm and written back in Save.
        /// </summary>
        public bool SuppressAddWarning { get; set; }

        /// <summary>
        /// Set through EnableReadOnlyForm. InitializeDataGrid reads it to choose between editable
        /// and read-only count columns.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Binds the delete, close and print commands to their handlers and buttons, and maps
        /// Escape to the close command. Initialize calls it once.
        /// </summary>
        public void HandleCommandBindings()
        {
            // CanDeleteArticle supplies the enabled state, so the delete button follows the grid
            // selection and the inventory's finished flag.
            CommandBinding cbd = new CommandBinding(CommandDelete, DeleteButton_Click, CanDeleteArticle);
            this.CommandBindings.Add(cbd);
            ButtonDeleteArticle.Command = CommandDelete;

            CommandBinding cbc = new CommandBinding(CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(cbc);
            CancelButton.Command = CommandCancel;

            CommandBinding cbp = new CommandBinding(CommandPrint, PrintButton_Click);
            ButtonPrint.Command = CommandPrint;
            this.CommandBindings.Add(cbp);

            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Deleting needs at least one selected grid item and a bound inventory that is not
        /// finished.
        /// </summary>
        private void CanDeleteArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridInventory.SelectedItems.Count > 0 && _currentInventory != null && !_currentInventory.IsFinished;
        }

        /// <summary>
        /// Field initializers run before any constructor body, so these commands already exist when
        /// Initialize calls HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandDelete = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandPrint = new RoutedCommand();

        /// <summary>
        /// Opens an existing inventory in Update mode. Once counting has started, both date pickers
        /// are disabled. A finished inventory has already been made read-only inside AugmentForm.
        /// </summary>
        public InventoryHandler(DataCollection dataCollection, Inventory inventory)
        {
            Initialize(dataCollection);

            this._editMode = EditMode.Update;

            AugmentForm(inventory);
            if (inventory.IsStarted)
            {
                this.DatePickerDate.IsEnabled = false;
                this.DatePickerEndDate.IsEnabled = false;
            }
            InitializeDataGrid();
            RefreshArticleAmountLabels();
            // Set last, so checkbox events raised during construction are ignored.
            this._isInitialized = true;
        }

        /// <summary>
        /// Starts a new, unsaved inventory in Create mode from single article instances.
        /// </summary>
        public InventoryHandler(DataCollection dataCollection, List<ArticleInstance> articles)
        {
            Initialize(dataCollection);

            this._editMode = EditMode.Create;

            Inventory inventoryTemp = CreateInventory(articles);
            AugmentForm(inventoryTemp);
            InitializeDataGrid();
            RefreshArticleAmountLabels();
            this._isInitialized = true;
        }

        /// <summary>
        /// Starts a new, unsaved inventory in Create mode from article summaries. It can be limited
        /// to one warehouse or one storage place; both limits only affect instance rows and empty
        /// rows.
        /// </summary>
        public InventoryHandler(DataCollection dataCollection, List<ArticleSummary> summaries, Warehouse filterWarehouse = null, WarehouseStoragePlace filterWarehouseStoragePlace = null)
        {
            Initialize(dataCollection);

            this._editMode = EditMode.Create;

            Inventory inventoryTemp = CreateInventory(summaries, filterWarehouse, filterWarehouseStoragePlace);
            AugmentForm(inventoryTemp);
            InitializeDataGrid();
            RefreshArticleAmountLabels();
            this._isInitialized = true;
        }

        /// <summary>
        /// Builds an unsaved Inventory from instances. Exceptions are logged and the partly filled
        /// inventory is still returned, so a failure leaves fewer rows instead of stopping the
        /// window. The saving splash screen is shown for the duration and always stopped.
        /// </summary>
        private Inventory CreateInventory(List<ArticleInstance> articles)
        {
            IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.Saving);

            Inventory inventoryTemp = new Inventory();

            try
            {
                // Grouping by Summary lets CreateInventoryArticles see each summary's instances
                // together. For example, five instances spread over two summaries give two calls,
                // one per summary.
                foreach (IGrouping<ArticleSummary, ArticleInstance> grouping in articles.GroupBy(a => a.Summary))
                {
                    List<InventoryArticle> currentIAArticles = CreateInventoryArticles(grouping.Key, grouping.ToList());
                    inventoryTemp.InventoryArticles.AddRange(currentIAArticles);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
            }

            return inventoryTemp;
        }

        /// <summary>
        /// Works like the instance overload, but passes each summary's full ArticleInstances list
        /// together with both filters. When the InventoryCreateEmptyEntries setting is on, it then
        /// adds zero rows for storage places that have no row yet.
        /// </summary>
        private Inventory CreateInventory(List<ArticleSummary> summaries, Warehouse filterWarehouse = null, WarehouseStoragePlace filterWarehouseStoragePlace = null)
        {
            IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.Saving);

            Inventory inventoryTemp = new Inventory();

            try
            {
                foreach (ArticleSummary summary in summaries)
                {
                    List<InventoryArticle> currentIAArticles = CreateInventoryArticles(summary, summary.ArticleInstances, filterWarehouse, filterWarehouseStoragePlace);
                    inventoryTemp.InventoryArticles.AddRange(currentIAArticles);
                }

                if (_dataCollection.IxriNoSettings.InventoryCreateEmptyEntries)
                {
                    // Runs after every summary has been added, so the empty-row pass sees all
                    // existing rows.
                    inventoryTemp.InventoryArticles.AddRange(CreateEmptySummaries(inventoryTemp.InventoryArticles, filterWarehouse, filterWarehouseStoragePlace));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
            }
            return inventoryTemp;
        }

        /// <summary>
        /// Adds a zero row for each pair of a mass article summary already in the list and a
        /// storage place in scope that has no row for it. The scope is the given place alone if
        /// set, otherwise the places of the given warehouse, otherwise every storage place.
        /// Example: one mass summary with rows at places A and B, and A, B, C in scope, gives one
        /// new row for C.
        /// </summary>
        private List<InventoryArticle> CreateEmptySummaries(List<InventoryArticle> inventoryArticles, Warehouse filterWarehouse, WarehouseStoragePlace filterWsp)
        {
            List<InventoryArticle> result = new List<InventoryArticle>();
            // Distinct keeps a summary that has rows at several places from being handled more
            // than once.
            IEnumerable<ArticleSummary> inventoryArticleSummaries = inventoryArticles.Select(ia => ia.ArticleSummary).Distinct();
            IEnumerable<WarehouseStoragePlace> wsps = null;
            
            if(filterWsp is not null)
            {
                wsps = new List<WarehouseStoragePlace> { filterWsp };
            }
            else
            {
                wsps = filterWarehouse is null ? _dataCollection.WarehouseStoragePlaces : _dataCollection.WarehouseStoragePlaces.Where(wps => wps.Warehouse == filterWarehouse);
            }
            
            // Instance-managed summaries are skipped; only mass articles get empty rows.
            foreach (ArticleSummary summary in inventoryArticleSummaries.Where(s => s.ManagementType == ArticleManagementType.MassArticle))
            {
                foreach(WarehouseStoragePlace wsp in wsps)
                {
                    // A row counts as existing when its summary and its storage place hashcode
                    // both match.
                    if(!inventoryArticles.Any(ia => ia.ArticleSummary == summary && ia.WarehouseStoragePlaceHashcode == wsp.Hashcode))
                    {
                        // Amount and TargetQuantity both start at zero, recording that nothing is
                        // expected at this place.
                        InventoryArticle emptyArticle = new InventoryArticle(summary);
                        emptyArticle.IsLoaded = true;
                        emptyArticle.Amount = 0M;
                        emptyArticle.TargetQuantity = 0M;
                        emptyArticle.WarehouseStoragePlaceHashcode = wsp.Hashcode;
                        emptyArticle.WarehouseStoragePlace = wsp?.ToString();
                        emptyArticle.Warehouse = wsp?.Warehouse?.ToString();
                        result.Add(emptyArticle);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Turns one summary into inventory rows. An instance summary gives one row per instance
        /// that passes both filters. A mass summary gives one row per storage place entry, with the
        /// stored amount as both Amount and TargetQuantity. A mass summary with no entries still
        /// gives one row without a place.
        /// </summary>
        private List<InventoryArticle> CreateInventoryArticles(ArticleSummary summary, List<ArticleInstance> instances, Warehouse filterWarehouse = null, WarehouseStoragePlace filterWarehouseStoragePlace = null)
        {
            List<InventoryArticle> result = new List<InventoryArticle>();

            if (summary.ManagementType == ArticleManagementType.Instance)
            {
                foreach (ArticleInstance instance in instances)
                {
                    // A null filter accepts every instance. An instance must pass both filters to
                    // get a row.
                    if(filterWarehouse is null || instance.Warehouse == filterWarehouse)
                    {
                        if (filterWarehouseStoragePlace is null || instance.WarehouseStoragePlace == filterWarehouseStoragePlace)
                        {
                            InventoryArticle instanceInventoryArticle = new InventoryArticle(instance);
                            instanceInventoryArticle.IsLoaded = true;
                            result.Add(instanceInventoryArticle);
                        }
                    }
                }
            }
            else
            {
                if (summary.WarehouseStoragePlaces.Count > 0)
                {
                    foreach (WarehouseStoragePlaceArticle wspa in summary.WarehouseStoragePlaces)
                    {
                        // Resolves the entry's place from its hashcode, so the warehouse checks
                        // and display strings below can use it. An entry with an empty hashcode
                        // keeps whatever place object it already had.
                        if (!string.IsNullOrEmpty(wspa.WarehouseStoragePlaceHashcode))
                        {
                            wspa.WarehouseStoragePlace = _dataCollection.GetWarehouseStoragePlace(wspa.WarehouseStoragePlaceHashcode);
                        }
                        
                        // For mass articles the limits come from the summary's own
                        // CountFilterWarehouse and CountFilterWarehouseStoragePlace, not from this
                        // method's parameters. An entry whose place could not be resolved fails
                        // any limit that is set.
                        if (summary.CountFilterWarehouse is not null)
                        {
                            if (wspa?.WarehouseStoragePlace?.Warehouse != summary.CountFilterWarehouse)
                                continue;
                        }
                        
                        if (summary.CountFilterWarehouseStoragePlace is not null)
                        {
                            if (wspa?.WarehouseStoragePlace != summary.CountFilterWarehouseStoragePlace)
                                continue;
                        }
                        
                        InventoryArticle inventoryArticle = new InventoryArticle(summary);
                        inventoryArticle.IsLoaded = true;
                        inventoryArticle.Amount = wspa.Amount;
                        inventoryArticle.TargetQuantity = wspa.Amount;
                        inventoryArticle.WarehouseStoragePlaceHashcode = wspa.WarehouseStoragePlaceHashcode;
                        // Both display strings are empty when the place is unknown. The grid
                        // filters in FilterInventoryArticle compare against these strings.
                        inventoryArticle.WarehouseStoragePlace = wspa.WarehouseStoragePlace is not null ? wspa.WarehouseStoragePlace.ToString() : string.Empty;
                        inventoryArticle.Warehouse = wspa.WarehouseStoragePlace is not null ? wspa.WarehouseStoragePlace?.Warehouse?.ToString() : string.Empty;
                        result.Add(inventoryArticle);
                    }
                }
                else
                {
                    // We create a stock taking article in any case, as we do not display any articles on top level outside of the inventory
                    InventoryArticle inventoryArticle = new InventoryArticle(summary);
                    inventoryArticle.IsLoaded = true;
                    result.Add(inventoryArticle);
                }
            }
            return result;
        }

        /// <summary>
        /// Handles changes to a row's IsDetected or DetectedQuantity on the UI thread through
        /// Dispatcher.Invoke. For a detected instance row it moves the row to the place chosen in
        /// ComboBoxWarehouseStoragePlace. It then notifies the summary that holds the row and
        /// refreshes the count labels.
        /// </summary>
        private void InventoryArticle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Dispatcher.Invoke(
                () =>
                {
                    if (sender is InventoryArticle ia)
                    {
                        if (e.PropertyName == nameof(InventoryArticle.IsDetected) || e.PropertyName == nameof(InventoryArticle.DetectedQuantity))
                        {

                            WarehouseStoragePlace wsp = ComboBoxWarehouseStoragePlace.SelectedItem;
                            if (!ia.IsMassArticle && ia.IsDetected)
                            {
                                // The previous place is saved only when it differs. Example: a row
                                // at A detected with B selected gets Old set to A and current set
                                // to B; if it is detected again at B, Old stays A.
                                if(ia.WarehouseStoragePlaceHashcode != wsp?.Hashcode)
                                {
                                    ia.OldWarehouseStoragePlace = ia.WarehouseStoragePlace;
                                    ia.OldWarehouseStoragePlaceHashcode = ia.WarehouseStoragePlaceHashcode;
                                }
                                // With no place selected, both the place string and the hashcode
                                // become null.
                                ia.WarehouseStoragePlace = wsp?.ToString();
                                ia.WarehouseStoragePlaceHashcode = wsp?.Hashcode;
                            }
                            // If no summary in the last built list holds the row, the
                            // null-conditional call does nothing.
                            _inventoryArticleSummaries.FirstOrDefault(s => s.InventoryArticles.Contains(sender))?.InvokePropertyChanged();

                            RefreshArticleAmountLabels();
                        }
                    }
                });
        }

        /// <summary>
        /// Setup shared by all constructors. It must run before AugmentForm, because it sets
        /// _dataCollection, creates _syncLog and, through InitializeComponent, the controls that
        /// AugmentForm fills.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            this._controlTranslator = ControlTranslator.Instance(dataCollection);

            this._inventoryArticleSummaries = new List<InventoryArticleSummary>();

            this._syncLog = new IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject(dataCollection);

            this.BarcodeInput.Initialize(dataCollection);

            // Turns on the scanner timer check only when the InventoryCheckBarcodeInputTimer
            // setting is on.
            if (dataCollection.IxriNoSettings.InventoryCheckBarcodeInputTimer)
            {
                this.BarcodeInput.EnableScannerTimerCheck();
            }

            ComboBoxFilterStatus.ItemsSource = InventoryArticleStatus.GetStatuses(this._dataCollection.Configuration);
            ComboBoxFilterArticleGroup.ItemsSource = dataCollection.ArticleGroups.OrderBy(ag => ag.ArticleType).ThenBy(ag => ag.Name);
            ComboBoxFilterTrade.ItemsSource = dataCollection.Trades.OrderBy(t => t.Name);
            ComboBoxFilterWarehouseStoragePlace.ItemsSource = dataCollection.WarehouseStoragePlaces.OrderBy(wsp => wsp.StoragePlace);
            // The first entry, with a null value, means no delivery filter; ResetFilterGuiLocked
            // returns to it by selecting index 0. The false and true entries drive the two
            // delivery checks in FilterInventoryArticle.
            ComboBoxFilterDeliveryStatus.ItemsSource = new[]{
                                                        new Tuple<bool?, string>(null, ""),
                                                        new Tuple<bool?, string>(false, "Nicht Geliefert"),
                                                        new Tuple<bool?, string>(true, "Geliefert")
                                                    };

            // Every code typed or scanned into BarcodeInput goes to CheckoutScanCode.
            BarcodeInput.EnterText += CheckoutScanCode;

            // When InventoryEnforceInstanceView is on, the summary checkbox is forced off and
            // locked. Otherwise it starts from Configuration.SummarizeArticle.
            if (dataCollection.IxriNoSettings.InventoryEnforceInstanceView)
            {
                this.CheckBoxSummarizeArticle.IsChecked = false;
                this.CheckBoxSummarizeArticle.IsEnabled = false;
            }
            else
            {
                this.CheckBoxSummarizeArticle.IsChecked = dataCollection.Configuration.SummarizeArticle;
            }
            TranslateControls();
            HandleCommandBindings();

            TextBoxFilterSearchMaterial.TextBoxSearch.TextChanged += TextBoxFilterSearchMaterial_TextChanged;

            // The list of scan target places holds only places in the current user's warehouses,
            // sorted by warehouse and then by place.
            ComboBoxWarehouseStoragePlace.ItemsSource = _dataCollection.WarehouseStoragePlaces.Where(w => _dataCollection.CurrentUser.Warehouses.Contains(w.Warehouse)).OrderBy(w => w.Warehouse).ThenBy(w => w.StoragePlace);
            ComboBoxWarehouseStoragePlace.KeyDown += ComboBoxWarehouseStoragePlace_KeyDown;

            EnableRestrictionChecks();
        }

        /// <summary>
        /// Binds an inventory to the form. It stores the inventory, registers it as open in the
        /// sync log, fills the name and dates, and wires change handlers on the inventory and on
        /// each row. It must run after Initialize and before InitializeDataGrid.
        /// </summary>
        private void AugmentForm(Inventory inventory)
        {
            this._currentInventory = inventory;
            this._syncLog.OpenObject(_currentInventory);

            this.TextBoxName.Text = inventory.Name;
            // An existing inventory shows its saved start and end. A new one passes the current
            // time and 18:00 to SetTime.
            if (_editMode == EditMode.Update)
            {
                this.DatePickerDate.SetDateTime(inventory.Date);
                this.DatePickerEndDate.SetDateTime(inventory.EndDate);
            }
            else
            {
                this.DatePickerDate.SetTime(DateTime.Now);
                this.DatePickerEndDate.SetTime(DateTime.ParseExact("18:00", "HH:mm", null));
            }

            this.SuppressAddWarning = inventory.IsAdditive;
            // Called with every row that has an Article. Both filter methods repeat this call
            // before each refilter.
            ArticleDeliveryStatusHelper.LoadLastHelperForArticle(_dataCollection.Configuration, _dataCollection.Client, inventory.InventoryArticles.Where(ia => ia.Article is not null).Select(ia => ia.Article));
            foreach (InventoryArticle inventoryArticle in inventory.InventoryArticles)
            {
                // Each row's changes must reach InventoryArticle_PropertyChanged. CleanUpGarbage
                // removes these handlers when the window closes.
                inventoryArticle.PropertyChanged += InventoryArticle_PropertyChanged;
                // A row is selectable only when the warehouse of its place, looked up by the row's
                // hashcode, is one of the current user's warehouses. When
                // InventoryInstanceScanRequired is on, rows that have an Article are never
                // selectable, so they can only be counted by scanning.
                inventoryArticle.IsSelectable = _dataCollection.CurrentUser.Warehouses.Contains(_dataCollection.WarehouseStoragePlaces[inventoryArticle.WarehouseStoragePlaceHashcode]?.Warehouse);
                if(_dataCollection.IxriNoSettings.InventoryInstanceScanRequired && inventoryArticle.Article is not null)
                {
                    inventoryArticle.IsSelectable = false;
                }
            }

            // Any change on the inventory goes to CurrentInventory_PropertyChanged, which closes
            // the window once IsFinished becomes true while the form is still editable.
            _currentInventory.PropertyChanged += CurrentInventory_PropertyChanged;

            // A finished inventory opens read-only, with the translated notice shown.
            if (inventory.IsFinished)
            {
                EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("MessageFinishedInventoriesCannotBeEditedAnymore"));
            }
        }

        private void ComboBoxWarehouseStoragePlace_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Turns all editing controls on or off together and rebuilds the grid so the count column
        /// matches. The notice bar shows only when the form is read-only and a message is given;
        /// any other call hides it.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            TextBoxName.IsReadOnly = isReadOnly;

            ButtonDeleteArticle.IsEnabled = !isReadOnly;

            FinishButton.IsEnabled = !isReadOnly;
            CacheButton.IsEnabled = !isReadOnly;

            DatePickerDate.IsEnabled = !isReadOnly;
            DatePickerEndDate.IsEnabled = !isReadOnly;

            BarcodeInput.EnableReadOnlyForm(isReadOnly);

            // A rebuild is needed because InitializeDataGrid reads IsReadOnly to pick the count
            // column and its style.
            InitializeDataGrid();
        }

        /// <summary>
        /// Sets the window title and control texts from translation codes through the shared
        /// ControlTranslator.
        /// </summary>
        private void TranslateControls()
        {
            Title = _controlTranslator.TranslateCode("TitleInventoryHandler");

            TextBoxFilterSearchMaterial.TranslateControls(_dataCollection);

            _controlTranslator.TranslateLabel(LabelAmountArticle, "FormAmountArticles");
            _controlTranslator.TranslateLabel(LabelDetectedArticle, "FormDetectedArticles");
            _controlTranslator.TranslateLabel(LabelMissingArticle, "FormMissingArticles");
            _controlTranslator.TranslateLabel(LabelMissingArticleWithoutDelivered, "FormMissingArticlesWithoutDelivered");
            _controlTranslator.TranslateLabel(LabelWarehouseStoragePlace, "FormWarehouseStoragePlace");

            _controlTranslator.TranslateLabel(BarcodeInput.LabelSerialNewQuick, "LabelFastEnter");

            _controlTranslator.TranslateCheckbox(CheckBoxSummarizeArticle, "CheckboxSummarizeArticle");
            _controlTranslator.TranslateToolTip(ImageInfoScannableAttributes, "InfoScannableAttributes");

            _controlTranslator.TranslateButton(ButtonDeleteArticle, "ButtonDelete");
            _controlTranslator.TranslateButton(CancelButton, "ButtonClose");
            _controlTranslator.TranslateButton(CacheButton, "ButtonCache");
            _controlTranslator.TranslateButton(FinishButton, "ButtonFinish");
        }

        /// <summary>
        /// Registers each control with RestrictionController under the InventoryHandler owner and a
        /// key. Label and value controls that show the same data are registered under the same key.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(LabelName, OwnerType.InventoryHandler, nameof(Inventory.Name));
            RestrictionController.EnableRestrictionChecks(TextBoxName, OwnerType.InventoryHandler, nameof(Inventory.Name));

            RestrictionController.EnableRestrictionChecks(DatePickerDate, OwnerType.InventoryHandler, nameof(Inventory.Date));
            RestrictionController.EnableRestrictionChecks(DatePickerEndDate, OwnerType.InventoryHandler, nameof(Inventory.EndDate));
            RestrictionController.EnableRestrictionChecks(GridFilter, OwnerType.InventoryHandler, "Filter");
            RestrictionController.EnableRestrictionChecks(LabelAmountArticle, OwnerType.InventoryHandler, "AmountArticle");
            RestrictionController.EnableRestrictionChecks(LabelAmountArticleAmount, OwnerType.InventoryHandler, "AmountArticle");
            RestrictionController.EnableRestrictionChecks(LabelDetectedArticle, OwnerType.InventoryHandler, "DetectedArticle");
            RestrictionController.EnableRestrictionChecks(LabelDetectedArticleAmount, OwnerType.InventoryHandler, "DetectedArticle");
            RestrictionController.EnableRestrictionChecks(LabelMissingArticle, OwnerType.InventoryHandler, "MissingArticle");
            RestrictionController.EnableRestrictionChecks(LabelMissingArticleAmount, OwnerType.InventoryHandler, "MissingArticle");

            RestrictionController.EnableRestrictionChecks(LabelWarehouseStoragePlace, OwnerType.InventoryHandler, nameof(InventoryArticle.WarehouseStoragePlace));
            RestrictionController.EnableRestrictionChecks(ComboBoxWarehouseStoragePlace, OwnerType.InventoryHandler, nameof(InventoryArticle.WarehouseStoragePlace));


            RestrictionController.EnableRestrictionChecks(BarcodeInput, OwnerType.InventoryHandler, "BarcodeInputPieces");

            RestrictionController.EnableRestrictionChecks(CheckBoxSummarizeArticle, OwnerType.InventoryHandler, "CheckBoxFilterSummarizeArticle");
            RestrictionController.EnableRestrictionChecks(ButtonDeleteArticle, OwnerType.InventoryHandler, "ButtonDelete");
        }

        /// <summary>
        /// Rebuilds the grid columns for the current view, then refilters. Summary view puts a
        /// counted-amount column, editable unless read-only, before the configured summary columns.
        /// Row view puts a quantity column, using a disabled style when read-only, before the
        /// configured row columns. The row style is rebuilt last because it depends on the view.
        /// </summary>
        private void InitializeDataGrid()
        {
            if(CheckBoxSummarizeArticle.IsChecked.Value)
            {
                DataGridInventory.Columns.Clear();

                if (!IsReadOnly)
                {
                    // The handlers passed here are TextBoxSummaryAmount_LostFocus and
                    // TextBoxSummaryAmount_KeyUp, together with the IsSelectable property name of
                    // the summary.
                    DataGridInventory.Columns.Add(DataGridFactory.CreateTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridCounted"), nameof(InventoryArticleSummary.CountSelectedBinding), TextBoxSummaryAmount_LostFocus, nameof(InventoryArticleSummary.IsSelectable), null, null, null, TextBoxSummaryAmount_KeyUp));
                }
                else
                {
                    DataGridInventory.Columns.Add(DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridCounted"), nameof(InventoryArticleSummary.CountSelectedBinding)));
                }

                DataGridControls.RenderDataGridColumns(DataGridInventory, _dataCollection.Configuration.InventoryArticleSummaryColumns);
                FilterInventoryArticleSummary();
            }
            else
            {
                DataGridInventory.Columns.Clear();

                if (!IsReadOnly)
                {
                    DataGridInventory.Columns.Add(DataGridFactory.CreateCustomizedCellStyleColumn("", (Style)FindResource("DataGridStyleColumnInventoryQuantity"), false));
                }
                else
                {
                    DataGridInventory.Columns.Add(DataGridFactory.CreateCustomizedCellStyleColumn("", (Style)FindResource("DataGridStyleColumnInventoryQuantityDisabled"), false));
                }

                DataGridControls.RenderDataGridColumns(DataGridInventory, _dataCollection.Configuration.InventoryArticleColumns);
                FilterInventoryArticle();
            }
            InitializeRowStyle();
        }

        /// <summary>
        /// Summary view colours only selected rows. Row view colours every row by IsDetected, with
        /// one background for true and another for false.
        /// </summary>
        private void InitializeRowStyle()
        {
            DataGridInventory.RowStyle = null;
            Style rowStyle = new Style(typeof(DataGridRow));
            if(CheckBoxSummarizeArticle.IsChecked.Value)
            {
                Trigger highlightTrigger = new Trigger();
                highlightTrigger.Value = true;
                highlightTrigger.Property = DataGridRow.IsSelectedProperty;
                highlightTrigger.Setters.Add(new Setter(DataGridRow.BackgroundProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#FF83D0E4")));
                rowStyle.Triggers.Clear();
                rowStyle.Triggers.Add(highlightTrigger);
            }
            else
            {
                DataTrigger foundTrigger = new DataTrigger();
                foundTrigger.Value = true;
                foundTrigger.Binding = new Binding(nameof(InventoryArticle.IsDetected));
                foundTrigger.Setters.Add(new Setter(DataGridRow.BackgroundProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#96E39B")));
                DataTrigger missingTrigger = new DataTrigger();
                missingTrigger.Value = false;
                missingTrigger.Binding = new Binding(nameof(InventoryArticle.IsDetected));
                missingTrigger.Setters.Add(new Setter(DataGridRow.BackgroundProperty, (SolidColorBrush)new BrushConverter().ConvertFrom("#FA9B9D")));
                rowStyle.Triggers.Clear();
                rowStyle.Triggers.Add(foundTrigger);
                rowStyle.Triggers.Add(missingTrigger);
            }
            DataGridInventory.RowStyle = rowStyle;
        }

        /// <summary>
        /// When the InventoryAutomaticSave setting is on, stores the row behind the clicked
        /// checkbox at once. Failures are logged but not shown.
        /// </summary>
        private void Checkbox_Checked(object sender, RoutedEventArgs e)
        {
            if(_dataCollection.IxriNoSettings.InventoryAutomaticSave)
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.Saving);
                try
                {
                    StoringProcessor.HandleStorable((sender as CheckBox).DataContext as InventoryArticle);
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
                finally
                {
                    IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                }
            }
        }

        /// <summary>
        /// The summary-view counterpart of Checkbox_Checked: with automatic save on, it stores the
        /// summary's InventoryArticle when the count cell loses focus.
        /// </summary>
        private void TextBoxSummaryAmount_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_dataCollection.IxriNoSettings.InventoryAutomaticSave)
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.Saving);
                try
                {
                    StoringProcessor.HandleStorable(((sender as TextBox).DataContext as InventoryArticleSummary).InventoryArticle);
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
                finally
                {
                    IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                }
            }
        }

        /// <summary>
        /// Applies a typed count in summary view on each key release. Text that is not a number, or
        /// is negative, shows an invalid-value popup. Instance summaries are refused when scanning
        /// is required, and the box is reset to the detected count. A summary containing unique
        /// articles cannot be counted by number, so the view switches to single rows filtered by
        /// its common name. Otherwise the difference from the current selected count checks
        /// articles out or removes them.
        /// </summary>
        private void TextBoxSummaryAmount_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.OriginalSource is TextBox textBox)
                {
                    decimal parsedAmount = default;
                    if (decimal.TryParse(textBox.Text, out parsedAmount) && parsedAmount >= 0)
                    {
                        var invAS = textBox.DataContext as InventoryArticleSummary;
                        if (invAS is not null)
                        {
                            if(invAS.Summary.ManagementType == ArticleManagementType.Instance && _dataCollection.IxriNoSettings.InventoryInstanceScanRequired)
                            {
                                PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInventoryInstanceScanRequired"));
                                textBox.Text = invAS.InventoryArticles.Count(ia => ia.IsDetected).ToString();
                                return;
                            }

                            if (invAS.UniqueArticlesContained)
                            {
                                PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageArticleNotUniqueChooseExact"));
                                ResetFilterGuiLocked();
                                this._isInitialized = false; //prevent the check box from triggering again and filtering out again
                                this.CheckBoxSummarizeArticle.IsChecked = false;
                                this._isInitialized = true;
                                InitializeDataGrid();
                                TextBoxFilterSearchMaterial.TextBoxSearch.Text = invAS.CommonName;
                                FilterInventoryArticle();
                            }
                            else
                            {
                                // Example: with 5 selected, typing 8 gives +3, which is checked
                                // out only if CheckingOutArticlesIsPossible(3). Typing 2 gives -3
                                // and removes three selected articles. If the +3 is not possible,
                                // the last branch shows the not-enough-articles popup. Typing 5
                                // does nothing.
                                decimal currentAmount = invAS.CountSelected;
                                decimal difference = parsedAmount - currentAmount;
                                if (difference > 0 && invAS.CheckingOutArticlesIsPossible(difference))
                                {
                                    invAS.CheckOutArticles(difference);
                                    RefreshArticleAmountLabels();
                                }
                                else if (difference < 0)
                                {
                                    decimal positiveDifference = difference * -1;
                                    // The cast drops any fraction. With 5 selected, typing 2.5
                                    // gives 2.5, so only 2 are removed.
                                    invAS.RemoveSelectedArticles((int)positiveDifference);
                                    RefreshArticleAmountLabels();
                                }
                                else if (parsedAmount != currentAmount)
                                {
                                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInventoryNotEnoughArticle"));
                                }
                            }
                        }
                    }
                    else
                    {
                        PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidValue"));
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only refreshes the count labels. Errors are logged.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshArticleAmountLabels();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Picks the filter method for the current view.
        /// </summary>
        private void FilterDataGrid()
        {
            if (_currentInventory is null) //We are doing this sporadically, e.g. when the window is closed and "saved"
                return;

            if (CheckBoxSummarizeArticle.IsChecked.Value)
            {
                FilterInventoryArticleSummary();
            }
            else
            {
                FilterInventoryArticle();
            }
        }

        /// <summary>
        /// Applies all filter controls to the single-row view. Text and status go through
        /// InventoryArticleFilter; group, trade, delivery, warehouse and place then narrow the
        /// result in turn. The result becomes the grid source and _lastViewnList. While _lockFilter
        /// is set nothing is filtered, although the delivery data load at the top still runs.
        /// </summary>
        private void FilterInventoryArticle()
        {
            ArticleDeliveryStatusHelper.LoadLastHelperForArticle(_dataCollection.Configuration, _dataCollection.Client, _currentInventory.InventoryArticles.Where(ia => ia.Article is not null).Select(ia => ia.Article));
            if (_lockFilter == false)
            {
                InventoryArticleFilter filter = new InventoryArticleFilter(_currentInventory.InventoryArticles);
                // Without a text or status filter every row is taken as it is, so
                // FinalFilteredList is used only when one of those two filters was applied.
                bool hasFilter = false;

                if (!string.IsNullOrEmpty(TextBoxFilterSearchMaterial.TextBoxSearch.Text))
                {
                    filter.FilterByText(TextBoxFilterSearchMaterial.TextBoxSearch.Text);
                    hasFilter = true;
                }

                if (ComboBoxFilterStatus.SelectedItem != null)
                {
                    filter.FilterByDetected(_dataCollection.Configuration, (InventoryArticleStatus)ComboBoxFilterStatus.SelectedItem);
                    hasFilter = true;
                }

                List<InventoryArticle> finalList = _currentInventory.InventoryArticles.ToList();
                if (hasFilter)
                {
                    finalList = filter.FinalFilteredList();
                }

                if (ComboBoxFilterArticleGroup.SelectedItem is ArticleGroup ag)
                {
                    if (ag is not null)
                    {
                        finalList = finalList.Where(s => s.ArticleSummary.ArticleGroup == ag).ToList();
                    }
                }

                if (ComboBoxFilterTrade.SelectedItem is Trade tr)
                {
                    if (tr is not null)
                    {
                        finalList = finalList.Where(s => s.ArticleSummary.Trade == tr).ToList();
                    }
                }

                // The true entry keeps rows whose article's GetWhereIsStorable result is a Person.
                // The false entry keeps all other rows, including rows with no article. The null
                // entry keeps everything.
                if (ComboBoxFilterDeliveryStatus.SelectedItem is Tuple<bool?, string> deliveryTuple && deliveryTuple is not null)
                {
                    if (deliveryTuple.Item1 == true)
                    {
                        finalList = finalList.Where(s => s.Article?.GetWhereIsStorable() is Person).ToList();
                    }
                }

                if (ComboBoxFilterDeliveryStatus.SelectedItem is Tuple<bool?, string> deliveryTupleFalse && deliveryTupleFalse is not null)
                {
                    if (deliveryTupleFalse.Item1 == false)
                    {
                        finalList = finalList.Where(s => s.Article?.GetWhereIsStorable() is not Person).ToList();
                    }
                }

                // The warehouse and place filters compare the display strings stored on each row,
                // not the objects themselves.
                if (ComboBoxFilterWarehouseStoragePlace.SelectedWarehouse is not null)
                {
                    finalList = finalList.Where(s => s.Warehouse == ComboBoxFilterWarehouseStoragePlace.SelectedWarehouse.ToString()).ToList();
                }

                if (ComboBoxFilterWarehouseStoragePlace.SelectedItem is WarehouseStoragePlace wsp && wsp is not null)
                {
                    finalList = finalList.Where(s => s.WarehouseStoragePlace == wsp.ToString()).ToList();
                }

                _lastViewnList = finalList.OfType<IExportable>().ToList();

                // Clearing the source first makes the grid drop its old items before it binds the
                // new list.
                DataGridInventory.ItemsSource = null;
                DataGridInventory.ItemsSource = finalList;

                RefreshArticleAmountLabels();
            }
        }

        /// <summary>
        /// Applies the filter controls to the summary view. Summaries are rebuilt from all rows
        /// each time and then filtered. The warehouse and place filters check a mass summary's
        /// single InventoryArticle, and an instance summary's rows where any one match is enough.
        /// _lastViewnList keeps each remaining summary's InventoryArticle.
        /// </summary>
        private void FilterInventoryArticleSummary()
        {
            if (_lockFilter == false)
            {
                ArticleDeliveryStatusHelper.LoadLastHelperForArticle(_dataCollection.Configuration, _dataCollection.Client, _currentInventory.InventoryArticles.Where(ia => ia.Article is not null).Select(ia => ia.Article));
                // Replacing the list here also changes which summaries
                // InventoryArticle_PropertyChanged notifies: only those built by the latest call.
                _inventoryArticleSummaries = InventoryArticleSummaryController.CreateInventoryArticleSummaries(_currentInventory.InventoryArticles);

                InventoryArticleSummaryFilter filter = new InventoryArticleSummaryFilter(_inventoryArticleSummaries);

                if (!string.IsNullOrEmpty(TextBoxFilterSearchMaterial.TextBoxSearch.Text))
                {
                    filter.FilterByText(TextBoxFilterSearchMaterial.TextBoxSearch.Text);
                }

                if (ComboBoxFilterStatus.SelectedItem != null)
                {
                    filter.FilterByDetected(_dataCollection.Configuration, (InventoryArticleStatus)ComboBoxFilterStatus.SelectedItem);
                }

                List<InventoryArticleSummary> finalList = filter.FinalFilteredList();

                if (ComboBoxFilterArticleGroup.SelectedItem is ArticleGroup ag)
                {
                    if (ag is not null)
                    {
                        finalList = finalList.Where(s => s.Summary?.ArticleGroup == ag).ToList();
                    }
                }

                if (ComboBoxFilterTrade.SelectedItem is Trade tr)
                {
                    if (tr is not null)
                    {
                        finalList = finalList.Where(s => s.Summary?.Trade == tr).ToList();
                    }
                }

                if (ComboBoxFilterWarehouseStoragePlace.SelectedWarehouse is not null)
                {
                    // Unlike the row view, this compares the place objects looked up by hashcode,
                    // not display strings.
                    finalList = finalList.Where(s => (s.Summary?.ManagementType == ArticleManagementType.MassArticle && _dataCollection.WarehouseStoragePlaces[s.InventoryArticle?.WarehouseStoragePlaceHashcode]?.Warehouse == ComboBoxFilterWarehouseStoragePlace.SelectedWarehouse) || (s.Summary?.ManagementType == ArticleManagementType.Instance && s.InventoryArticles.Any(ia => _dataCollection.WarehouseStoragePlaces[ia.WarehouseStoragePlaceHashcode]?.Warehouse == ComboBoxFilterWarehouseStoragePlace.SelectedWarehouse))).ToList();
                }

                if (ComboBoxFilterWarehouseStoragePlace.SelectedItem is WarehouseStoragePlace wsp)
                {
                    finalList = finalList.Where(s => (s.Summary?.ManagementType == ArticleManagementType.MassArticle && s.InventoryArticle?.WarehouseStoragePlaceHashcode == wsp.Hashcode) || (s.Summary?.ManagementType == ArticleManagementType.Instance && s.InventoryArticles.Any(ia => _dataCollection.WarehouseStoragePlaces[ia.WarehouseStoragePlaceHashcode] == wsp))).ToList();
                }

                _lastViewnList = finalList.Select(s => s.InventoryArticle).OfType<IExportable>().ToList();

                DataGridInventory.ItemsSource = null;
                DataGridInventory.ItemsSource = finalList;

                RefreshArticleAmountLabels();
            }
        }

        /// <summary>
        /// Refilters the current view, then selects and scrolls to the summary or row that holds
        /// the given row, if it is still shown after filtering.
        /// </summary>
        private void FilterDataGridAndChooseRow(InventoryArticle inventoryArticle)
        {
            if (CheckBoxSummarizeArticle.IsChecked.Value)
            {
                FilterInventoryArticleSummary();

                //look for the inventoryArticleSummary containing the article after filtering
                for (int i = 0; i < DataGridInventory.Items.Count; i++)
                {
                    // In summary view every grid item comes from FilterInventoryArticleSummary's
                    // list of InventoryArticleSummary.
                    if (((InventoryArticleSummary)DataGridInventory.Items[i]).InventoryArticles.Contains(inventoryArticle))
                    {
                        DataGridInventory.SelectedItem = DataGridInventory.Items[i];
                        DataGridInventory.ScrollIntoView(DataGridInventory.Items[i]);
                        break;
                    }
                }
            }
            else
            {
                FilterInventoryArticle();

                //look for the article after filtering
                if (DataGridInventory.Items.Contains(inventoryArticle))
                {
                    DataGridInventory.SelectedItem = inventoryArticle;
                    DataGridInventory.ScrollIntoView(inventoryArticle);
                }
            }
        }

        private void ResetButton_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                ResetFilterGuiLocked();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxFilterSearchMaterial_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                FilterDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxFilterStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                FilterDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clears every filter control while _lockFilter is set, so their change handlers skip
        /// filtering, then filters once. The delivery filter goes back to index 0, its null entry.
        /// </summary>
        private void ResetFilterGuiLocked()
        {
            this._lockFilter = true;
            this.TextBoxFilterSearchMaterial.TextBoxSearch.Text = string.Empty;
            this.ComboBoxFilterStatus.SelectedItem = null;
            this.ComboBoxFilterArticleGroup.SelectedItem = null;
            this.ComboBoxFilterDeliveryStatus.SelectedIndex = 0;
            this.ComboBoxFilterTrade.SelectedItem = null;
            this.ComboBoxFilterWarehouseStoragePlace.SelectedItem = null;
            this._lockFilter = false;
            FilterDataGrid();
        }

        /// <summary>
        /// Handles one code from BarcodeInput; countLeft is how many units the scan counts, 1 by
        /// default. Empty codes and finished inventories are ignored. Filters are reset, then
        /// matching rows are counted. If none was counted, the code is looked up among all
        /// instances and summaries and can be added as a new detected row. Unless
        /// SuppressAddWarning is set, this needs confirmation first.
        /// </summary>
        private void CheckoutScanCode(BarcodeInputUserControl sender, string scanCode, decimal countLeft = 1M)
        {
            bool foundAninventoryArticle = false;
            
            if(string.IsNullOrEmpty(scanCode))
            {
                return;
            }

            if (_currentInventory.IsFinished)
            {
                return;
            }

            ResetFilterGuiLocked();

            // The chosen scan place decides which mass rows count and where new or detected
            // instance rows are placed.
            WarehouseStoragePlace wsp = ComboBoxWarehouseStoragePlace.SelectedItem;

            List<InventoryArticle> foundArticles = null;
            // With InventoryDisableInstanceSummarySearch on, only serial numbers and scan codes
            // match. Otherwise barcode and article number also match, so one code can hit many
            // rows of one summary. All comparisons ignore case.
            if (_dataCollection.IxriNoSettings.InventoryDisableInstanceSummarySearch)
            {
                // The search runs in parallel and the order is not kept, so the matches may be
                // handled in any order.
                foundArticles = _currentInventory.InventoryArticles
                    .AsParallel()
                    .Where(ia =>
                        string.Equals(ia.SerialNumber, scanCode, StringComparison.InvariantCultureIgnoreCase)
                        || ia.ScanCodes.Any(sc => string.Equals(sc.Code, scanCode, StringComparison.InvariantCultureIgnoreCase))
                    )
                    .ToList();
            }
            else
            {
                foundArticles = _currentInventory.InventoryArticles
                    .AsParallel()
                    .Where(ia =>
                        string.Equals(ia.Barcode, scanCode, StringComparison.InvariantCultureIgnoreCase)
                        || string.Equals(ia.ArticleNumber, scanCode, StringComparison.InvariantCultureIgnoreCase)
                        || string.Equals(ia.SerialNumber, scanCode, StringComparison.InvariantCultureIgnoreCase)
                        || ia.ScanCodes.Any(sc => string.Equals(sc.Code, scanCode, StringComparison.InvariantCultureIgnoreCase))
                    )
                    .ToList();
            }


            foreach (InventoryArticle found in foundArticles)
            {
                bool detectedByThisScan = false;
                // Once countLeft reaches zero, the remaining matches are not counted and not
                // logged, but they still go through the automatic save below.
                if (countLeft > 0)
                {
                    // Mass and container rows get the whole countLeft added to DetectedQuantity
                    // without reducing countLeft. Rows at a place other than the selected one are
                    // skipped; with no place selected, every matching row is counted.
                    if (found.ArticleSummary.ManagementType == ArticleManagementType.MassArticle || found.ArticleSummary.ArticleVariation == ArticleVariation.Container)
                    {
                        if (wsp is not null && found.WarehouseStoragePlaceHashcode != wsp.Hashcode)
                        {
                            continue;
                        }
                        found.DetectedQuantity += countLeft;
                        detectedByThisScan = true;
                    }
                    else if (!found.IsDetected)
                    {
                        found.IsDetected = true;
                        countLeft--;
                        detectedByThisScan = true;
                    }

                    // Runs for every match reached while countLeft is above zero, even one already
                    // detected. So an instance code already in the inventory never creates a new
                    // row. A mass row skipped for being at another place does not count as found.
                    FilterDataGridAndChooseRow(found);
                    RefreshArticleAmountLabels();
                    found.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    foundAninventoryArticle = true;
                }

                // Log scan
                if (detectedByThisScan && found.Article is not null)
                {
                    ArticleDeliveryController.RegisterArticleInstanceScan(_dataCollection, found.Article, _dataCollection.GetTranslation("ArticleInstanceScanStocktaking"), wsp);

                    CheckForDirectTransfer(_dataCollection, found, wsp);
                }

                // With automatic save on, each matching row is stored. The first stored row with a
                // detected quantity above zero also marks the inventory started and stores the
                // inventory.
                if(_dataCollection.IxriNoSettings.InventoryAutomaticSave)
                {
                    IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.Saving);
                    try
                    {
                        StoringProcessor.HandleStorable(found);
                        if (!this._currentInventory.IsStarted && found.DetectedQuantity > 0)
                        {
                            this._currentInventory.IsStarted = true;
                            StoringProcessor.HandleStorable(_currentInventory);
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                    finally
                    {
                        IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                    }
                }
            }

            // Nothing was counted, so the code is looked up outside this inventory.
            if (!foundAninventoryArticle)
            {
                ArticleInstance articleInstanceTemp = null;
                // Instance lookup matches scan code, article number or serial number. Without the
                // disable setting the summary's barcode also matches. The first match in
                // ArticleInstances is used.
                if (_dataCollection.IxriNoSettings.InventoryDisableInstanceSummarySearch)
                {
                    articleInstanceTemp = _dataCollection.ArticleInstances.FirstOrDefault(a => 
                        a?.ScanCodes is not null && a.ScanCodes.Any(sc => sc is not null && string.Equals(sc.Code, scanCode, StringComparison.InvariantCultureIgnoreCase))
                        || string.Equals(a?.ArticleNumber, scanCode, StringComparison.InvariantCultureIgnoreCase)
                        || string.Equals(a?.SerialNumber, scanCode, StringComparison.InvariantCultureIgnoreCase));
                }
                else
                {
                    articleInstanceTemp = _dataCollection.ArticleInstances.FirstOrDefault(a =>
                                 a?.ScanCodes is not null && a.ScanCodes.Any((sc => sc is not null && string.Equals(sc.Code, scanCode, StringComparison.InvariantCultureIgnoreCase)))
                                     || string.Equals(a?.ArticleNumber, scanCode, StringComparison.InvariantCultureIgnoreCase)
                                     || string.Equals(a?.SerialNumber, scanCode, StringComparison.InvariantCultureIgnoreCase)
                                     || string.Equals(a?.Summary?.Barcode, scanCode, StringComparison.InvariantCultureIgnoreCase)
                        );
                }

                // Under InventoryForceUniformManagementType, a found instance is dropped when the
                // inventory already has a mass article row. The summary lookup below still runs
                // and may find a summary.
                if (_dataCollection.IxriNoSettings.InventoryForceUniformManagementType)
                {
                    if(_currentInventory.InventoryArticles.Any(ia => ia.ArticleSummary?.ManagementType == ArticleManagementType.MassArticle))
                    {
                        articleInstanceTemp = null;
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageUniformManagementTypeArticleWrong"));
                    }
                }

                ArticleSummary articleSummaryTemp = null;
                if (articleInstanceTemp is not null)
                {
                    articleSummaryTemp = articleInstanceTemp.Summary;
                }
                else
                {
                    // Summary lookup by barcode or scan code. With the disable setting on, only
                    // mass article summaries qualify.
                    articleSummaryTemp = _dataCollection.ArticleSummaries.FirstOrDefault(a => (!_dataCollection.IxriNoSettings.InventoryDisableInstanceSummarySearch || a.ManagementType == ArticleManagementType.MassArticle) 
                        && (string.Equals(a.Barcode, scanCode, StringComparison.InvariantCultureIgnoreCase) || a.ScanCodes.Any(sc => sc is not null && string.Equals(sc.Code, scanCode, StringComparison.InvariantCultureIgnoreCase)))
                    );
                }

                // This is the opposite rule: once any instance row exists, no new mass article is
                // added when uniformity is enforced.
                if(articleSummaryTemp is not null && articleSummaryTemp.ManagementType == ArticleManagementType.MassArticle && _dataCollection.IxriNoSettings.InventoryForceUniformManagementType)
                {
                    if (_currentInventory.InventoryArticles.Any(ia => ia.ArticleSummary?.ManagementType == ArticleManagementType.Instance))
                    {
                        articleInstanceTemp = null;
                        articleSummaryTemp = null;
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageUniformManagementTypeArticleWrong"));
                    }
                }

                

                if (articleInstanceTemp is not null || articleSummaryTemp is not null)
                {
                    PopupAddArticle popUp = new PopupAddArticle(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionAssumeArticle"), false);
                    if (!SuppressAddWarning)
                    {
                        popUp.Owner = this;
                        popUp.ShowDialog();
                    }

                    // With SuppressAddWarning set, the dialog is never shown and the row is added
                    // directly. Otherwise the row is added only when the dialog reports Saved.
                    if(SuppressAddWarning || popUp.Saved)
                    {
                        InventoryArticle newInventoryArticle = null;
                        if (articleInstanceTemp is not null)
                        {
                            newInventoryArticle = new InventoryArticle(articleInstanceTemp);
                        }
                        else
                        {
                            newInventoryArticle = new InventoryArticle(articleSummaryTemp);
                        }

                        newInventoryArticle.IsLoaded = true;
                        newInventoryArticle.IsDetected = true;

                        // Mass and container rows take countLeft as both detected quantity and
                        // amount. An instance row only gets IsDetected.
                        if (articleSummaryTemp.ManagementType == ArticleManagementType.MassArticle || articleSummaryTemp.ArticleVariation == ArticleVariation.Container)
                        {
                            newInventoryArticle.DetectedQuantity = countLeft;
                            newInventoryArticle.Amount = countLeft;
                        }

                        if(wsp is not null)
                        {
                            newInventoryArticle.WarehouseStoragePlaceHashcode = wsp.Hashcode;
                            newInventoryArticle.WarehouseStoragePlace = wsp.ToString();
                        }

                        // New rows get the same handler as loaded rows, so CleanUpGarbage removes
                        // it from them too.
                        newInventoryArticle.PropertyChanged += InventoryArticle_PropertyChanged;
                        this._currentInventory.InventoryArticles.Add(newInventoryArticle);

                        // The input box is cleared only when a code was counted or a row added. A
                        // rejected or unknown code stays in the box.
                        sender.Clear();
                        InitializeDataGrid();
                    }
                }
            }
            else
            {
                sender.Clear();
            }
        }

        /// <summary>
        /// On any inventory property change, if the inventory is finished while the form is still
        /// editable, the form is locked, the user is told and the window closes.
        /// </summary>
        private void CurrentInventory_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(_currentInventory.IsFinished && !IsReadOnly)
            {
                this.EnableReadOnlyForm(true);
                PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCurrentInventoryClosed"));
                Close();
            }
        }

        /// <summary>
        /// With InventoryInstanceScanDirectTransfer on, moves the row to the target place if one is
        /// given, runs TransferInventoryArticlesAction on it and stores the objects the action
        /// returns. IsTransferredToWarehouseStoragePlace is read before the action and written back
        /// after it, so the row keeps its earlier value.
        /// </summary>
        private void CheckForDirectTransfer(IxriNo.DataWarehouse.DataCollection dataCollection, InventoryArticle article, WarehouseStoragePlace targetWarehouseStoragePlace)
        {
            if (dataCollection.IxriNoSettings.InventoryInstanceScanDirectTransfer)
            {
                if(targetWarehouseStoragePlace is not null)
                {
                    article.WarehouseStoragePlaceHashcode = targetWarehouseStoragePlace?.Hashcode;
                }

                bool isTransferredToWarehouseStoragePlace = article.IsTransferredToWarehouseStoragePlace;

                TransferInventoryArticlesAction transferAction = ControllerActionExecuter.Execute<TransferInventoryArticlesAction, InventoryArticle>(article);

                article.IsTransferredToWarehouseStoragePlace = isTransferredToWarehouseStoragePlace;
                StoringProcessor.HandleStorable(transferAction.StorablesToStore);
            }
        }

        /// <summary>
        /// Recomputes the four counters from all rows of the inventory, whatever the current filter
        /// shows.
        /// </summary>
        private void RefreshArticleAmountLabels()
        {
            LabelAmountArticleAmount.Content = InventoryArticle.GetInventoryArticleAmount(_currentInventory.InventoryArticles).ToString();
            LabelDetectedArticleAmount.Content = InventoryArticle.GetDetectedInventoryArticleAmount(_currentInventory.InventoryArticles).ToString();
            LabelMissingArticleAmount.Content = InventoryArticle.GetUnDetectedInventoryArticleAmount(_currentInventory.InventoryArticles).ToString();
            LabelMissingArticleWithoutDeliveredAmount.Content = InventoryArticle.GetUnDetectedInventoryArticleWithoutDeliveredAmount(_currentInventory.InventoryArticles).ToString();
        }

        /// <summary>
        /// Switching views resets the filters and rebuilds the columns. Changes before construction
        /// finishes are ignored.
        /// </summary>
        private void CheckBoxSummarizeArticle_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if(_isInitialized)
                {
                    ResetFilterGuiLocked();
                    InitializeDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Exports a new Inventory that carries the current hashcode and the rows last shown, then
        /// opens it in the PDF dialog with selector index 1. Rows are added only when the first
        /// item of _lastViewnList is an InventoryArticle, so an empty view exports no rows.
        /// </summary>
        private void PrintButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Inventory inventoryToExport = new Inventory();
                inventoryToExport.Hashcode = this._currentInventory.Hashcode;

                if (_lastViewnList.FirstOrDefault() is InventoryArticle)
                {
                    inventoryToExport.InventoryArticles.AddRange(_lastViewnList.OfType<InventoryArticle>().ToList());
                }

                PdfHandler pdfHandler = new PdfHandler(_dataCollection, this, new List<IExportable> { inventoryToExport }, false, true, true, ExportType.Pdf, true, true);
                if (pdfHandler.FullyInitialized)
                {
                    pdfHandler.Owner = Owner;
                    pdfHandler.PdfPrintSelector.SelectedIndex = 1;
                    pdfHandler.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// After confirmation, removes the selected rows, or every row of the selected summaries.
        /// Removed rows go to RemovedInventoryArticles instead of being discarded. No store call is
        /// made here.
        /// </summary>
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridInventory.SelectedItems is not null && DataGridInventory.SelectedItems.Count > 0)
                {
                    if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, OwnerType.InventoryArticle.DisplayName) == MessageBoxResult.OK)
                    {
                        List<InventoryArticle> inventoryArticlesToDelete = new List<InventoryArticle>();
                        // The type of SelectedItem decides how the whole selection is read. If it
                        // is a summary, every selected item is cast to a summary.
                        if (DataGridInventory.SelectedItem is InventoryArticleSummary)
                        {
                            foreach (InventoryArticleSummary invAS in DataGridInventory.SelectedItems.Cast<InventoryArticleSummary>().ToList())
                            {
                                inventoryArticlesToDelete.AddRange(invAS.InventoryArticles);
                            }
                        }
                        else
                        {
                            inventoryArticlesToDelete = DataGridInventory.SelectedItems.Cast<InventoryArticle>().ToList();
                        }

                        _currentInventory.InventoryArticles.RemoveAll(ia => inventoryArticlesToDelete.Contains(ia));
                        _currentInventory.RemovedInventoryArticles.AddRange(inventoryArticlesToDelete);

                        FilterDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// In row view, a double-click toggles detection on an instance row when the form is
        /// editable and scanning is not required. Mass rows are never toggled.
        /// </summary>
        private void DataGridInventory_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!CheckBoxSummarizeArticle.IsChecked.Value)
            {
                if (DataGridInventory.SelectedItem is InventoryArticle ia)
                {
                    if(!IsReadOnly)
                    {
                        if (!_dataCollection.IxriNoSettings.InventoryInstanceScanRequired && !ia.IsMassArticle)
                        {
                            ia.IsDetected = !ia.IsDetected;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the inventory without finishing it, once validation passes. Validation messages
        /// and save errors are shown in a popup.
        /// </summary>
        private void CacheButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string message = string.Empty;
                if (ValidateForm(ref message))
                {
                    Save();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, message);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, ex.Message);
            }
        }

        /// <summary>
        /// After validation and confirmation, marks the inventory finished with the current time as
        /// end, saves and closes. Save then sees IsFinished and deletes the inventory processes.
        /// </summary>
        private void FinishButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string message = string.Empty;
                if (ValidateForm(ref message))
                {
                    if (PopupControls.ShowSaveChangesPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("MessageFinishedInventoriesCannotBeEditedAnymore")))
                    {
                        this._currentInventory.IsFinished = true;
                        this._currentInventory.EndDate = DateTime.Now;
                        this.DatePickerEndDate.SetDateTime(DateTime.Now);
                        Save();
                        Close();
                    }
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, message);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, ex.Message);
            }
        }

        /// <summary>
        /// Copies name, dates and the add-warning flag into the inventory, marks stored objects as
        /// changed and marks it started once any row has a detected quantity. It stamps user
        /// hashcodes and stores the inventory. In Create mode it also registers the inventory and
        /// creates processes, then switches to Update mode. Errors are logged and rethrown so
        /// callers can show them; on closing they keep the window open.
        /// </summary>
        private void Save()
        {
            try
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.Saving);

                bool isFirstSave = false;

                _currentInventory.Name = TextBoxName.Text;
                _currentInventory.Date = DatePickerDate.GetDateTime();
                _currentInventory.EndDate = DatePickerEndDate.GetDateTime();

                _currentInventory.IsAdditive = this.SuppressAddWarning;

                _currentInventory.IsLoaded = true;

                // Only objects already stored get HasChanged; the same rule is applied to each row
                // below.
                if (_currentInventory.IsStored)
                {
                    _currentInventory.HasChanged = true;
                }

                for (int i = 0; i < _currentInventory.InventoryArticles.Count; i++)
                {
                    if (_currentInventory.InventoryArticles[i].IsStored)
                    {
                        _currentInventory.InventoryArticles[i].HasChanged = true;
                    }
                }

                if(!_currentInventory.IsStarted)
                {
                    if(_currentInventory.InventoryArticles.Any(ia => ia.DetectedQuantity > 0))
                    {
                        _currentInventory.IsStarted = true;
                    }
                }

                if (_editMode == EditMode.Create)
                {
                    isFirstSave = true;
                    _currentInventory.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                }

                _currentInventory.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                this.IsSaving = true;
                StoringProcessor.HandleStorable(_currentInventory);

                if (isFirstSave)
                {
                    // The rows join the shared InventoryArticles list and the inventory joins
                    // Inventories only on the first save, because _editMode becomes Update just
                    // below.
                    _dataCollection.InventoryArticles.AddUniqueRange(_currentInventory.InventoryArticles);
                    _dataCollection.Inventories.Add(_currentInventory);
                }

                if (_editMode == EditMode.Create)
                {
                    InventoryController.CreateInventoryProcesses(_dataCollection, _currentInventory);
                    _editMode = EditMode.Update;
                }
                else
                {
                    InventoryController.UpdateInventoryProcesses(_dataCollection, _currentInventory);
                }

                // For a finished inventory, the processes just created or updated in this same
                // call are deleted again.
                if (_currentInventory.IsFinished)
                {
                    InventoryController.DeleteInventoryProcesses(_dataCollection, _currentInventory);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
            finally
            {
                this.IsSaving = false;
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Collects every failure into one message. The name must not be empty, and both dates must
        /// pass the required-field check. In Create mode the start may be at most one hour in the
        /// past and the end not before the start. Example: saving at 10:00 with a start of 08:30
        /// fails, while 09:15 passes.
        /// </summary>
        private bool ValidateForm(ref string errorMessage)
        {
            bool validated = true;
            StringBuilder errorBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                validated = false;
                errorBuilder.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidName"));
            }

            RequiredFieldValidationController.ValidateRequiredField(DatePickerDate.GetDateTime(), OwnerType.Inventory, nameof(Inventory.Date), ref errorBuilder, ref validated);
            RequiredFieldValidationController.ValidateRequiredField(DatePickerEndDate.GetDateTime(), OwnerType.Inventory, nameof(Inventory.EndDate), ref errorBuilder, ref validated);

            if (_editMode == EditMode.Create)
            {
                if(DatePickerDate.GetDateTime() < DateTime.Now.AddHours(-1))
                {
                    validated = false;
                    errorBuilder.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInventoryInvalidStartDate"));
                }
            }

            if (_editMode == EditMode.Create)
            {
                if (DatePickerEndDate.GetDateTime() < DatePickerDate.GetDateTime())
                {
                    validated = false;
                    errorBuilder.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInventoryInvalidEndDate"));
                }
            }

            errorMessage = errorBuilder.ToString();
            return validated;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The tooltip lists, sorted and comma-separated across lines, the users the sync log
        /// reports as having this inventory open. It runs on load and on every timer tick. Errors
        /// are logged with the inventory.
        /// </summary>
        private void RefreshUserOnline(object sender, EventArgs e)
        {
            try
            {
                IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject logHandler = new IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject(_dataCollection);
                UserOnlineImage.ToolTip = string.Join(", \r\n", logHandler.GetUserObjectOpen(_currentInventory).OrderBy(s => s));
            }
            catch (Exception ex)
            {
                ex.Log(_currentInventory);
            }
        }

        /// <summary>
        /// Created in Window_Loaded and stopped in Window_Closed. Its interval is
        /// ProcessScreenSellingTimerTickSeconds whole seconds.
        /// </summary>
        private DispatcherTimer _dispatcherTimer;

        /// <summary>
        /// Fills the online-users tooltip at once, then starts the timer that keeps it current.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshUserOnline(null, null);

                _dispatcherTimer = new DispatcherTimer();
                _dispatcherTimer.Tick += RefreshUserOnline;
                _dispatcherTimer.Interval = new TimeSpan(0, 0, _dataCollection.Configuration.ProcessScreenSellingTimerTickSeconds);
                _dispatcherTimer.Start();

                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Undoes the setup done by AugmentForm: it closes the sync log entry and unhooks the
        /// handlers, then activates the owner window if there is one.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                _dispatcherTimer?.Stop();

                if (_currentInventory is not null && _syncLog is not null)
                {
                    this._syncLog.CloseObject(_currentInventory);
                }

                CleanUpGarbage();

                if (Owner is not null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks about saving only while the form is editable, which is checked through
        /// FinishButton.IsEnabled, and the current user has ShowSaveQuestionOnClosing set. Yes
        /// saves after validation, and a validation or save failure cancels closing. Cancel keeps
        /// the window open. No closes without saving.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (FinishButton.IsEnabled && IxriNo.DataWarehouse.DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                {
                    MessageBoxResult save = IxriNo.Visuals.Controller.PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (save == MessageBoxResult.Yes)
                    {
                        string message = null;
                        if (ValidateForm(ref message))
                        {
                            try
                            {
                                Save();
                            }
                            catch (Exception ex)
                            {
                                PopupControls.ShowValidationErrorPopup(this, _dataCollection, ex.Message);
                                e.Cancel = true;
                            }
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, message);
                            e.Cancel = true;
                        }
                    }
                    else if (save == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Removes the handlers added in AugmentForm and CheckoutScanCode, so the rows and the
        /// inventory stop calling into this closed window.
        /// </summary>
        private void CleanUpGarbage()
        {
            this._currentInventory?.InventoryArticles?.ForEach(ia => ia.PropertyChanged -= InventoryArticle_PropertyChanged);
            if (_currentInventory is not null)
            {
                _currentInventory.PropertyChanged -= CurrentInventory_PropertyChanged;
            }
        }

        /// <summary>
        /// Scanning is possible only after a target storage place has been chosen.
        /// </summary>
        private void ComboBoxWarehouseStoragePlace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                BarcodeInput.IsEnabled = ComboBoxWarehouseStoragePlace.SelectedItem is not null;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
