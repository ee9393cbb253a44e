/*
 * Runs the WPF dialog that fills a delivery note (the target process) from a source process and
 * stores it. Initialize builds everything up front: it may silently convert connected
 * lack-quantity orders into receipt notes, then FillDataGrid builds one
 * ArticleDeliveryStatusHelper per position and presets selections from the options and from
 * earlier scans. FillDataGrid can close the window at once with Canceled set. The user then works
 * through three linked grids (positions, storage-place rows, serials), by hand or by barcode, all
 * writing into the shared _articleStatusList. SaveButton_Click validates that list, and Save
 * prepares, stores and post-processes the target, setting Saved only when storing succeeded.
 */
namespace IxriNo.Visuals.Handler
{
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Controller.Filter;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Buttons;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Resources;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class ConvertProcessToDeliveryNoteHandler : Window
    {
        /// <summary>
        /// Parent window for every popup and sub-dialog opened here. Initialize sets it to the same
        /// window as Owner.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private ConvertProcessOptions _options;
        /// <summary>
        /// The process being delivered from. Its type decides the payment check, the ban on partial
        /// manufacturing deliveries and the manufacturing steps in Save.
        /// </summary>
        private Process _sourceProcess;
        /// <summary>
        /// The delivery note being filled. Save prepares its positions from _articleStatusList and
        /// stores it.
        /// </summary>
        private Process _targetProcess;
        /// <summary>
        /// Single model behind DataGridArticles, built in FillDataGrid. Grids, scan handlers,
        /// validation and Save all read and change these same helper objects. It stays null until
        /// FillDataGrid runs, which is why SaveButton_Click and Window_Closed test it.
        /// </summary>
        private List<ArticleDeliveryStatusHelper> _articleStatusList;
        /// <summary>
        /// Storage place for the next manufactured unit. SetManufacturingArticleData resets and
        /// refills it together with the two serial fields below before each
        /// CreateManufacturedArticle call.
        /// </summary>
        private WarehouseStoragePlace _manufacturingWsp;
        private Serial _manufacturingMassSerialNumber;
        private string _manufacturingInstanceSerialNumber;
        /// <summary>
        /// Copied from sourceProcess.DeliveryRelease. When true, a missing advance payment does not
        /// stop the dialog from opening.
        /// </summary>
        private bool _forceDelivery = false;
        /// <summary>
        /// Starts empty in Initialize and is replaced only when the tracking dialog is saved. Save
        /// assigns this list to the target process.
        /// </summary>
        private List<TrackingIdentifier> _trackingIdentifiers;

        public List<Position> CountedPositions { get; private set; }

        /// <summary>
        /// True only after Save stored the target process without an exception. SaveButton_Click
        /// closes the window only in that case.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Set when FillDataGrid aborts the dialog (advance payment missing or another delivery
        /// note exists). AutomaticDelivery does nothing once it is set.
        /// </summary>
        public bool Canceled { get; private set; }

        /// <summary>
        /// When set, FormIsValid rejects any position whose selected quantity is below its wanted
        /// quantity minus RetrievedQuantityDelta.
        /// </summary>
        public bool EnforceFullDelivery { get; set; }

        /// <summary>
        /// Computed once at the end of FillDataGrid from _articleStatusList. They are not
        /// recomputed as the user changes selections.
        /// </summary>
        public bool FullyDelivered { get; set; }
        public bool FullyDeliverable { get; set; }

        /// <summary>
        /// Binds the three routed commands to their handlers and buttons so clicks and shortcuts
        /// share one path. Ctrl+S and Ctrl+Return both save; Escape cancels. It must run after
        /// InitializeComponent, because it uses the named buttons.
        /// </summary>
        public void HandleCommandBindings()
        {
            // save
            CommandBinding cbSave = new CommandBinding(CommandSave, new ExecutedRoutedEventHandler(SaveButton_Click));
            CommandBindings.Add(cbSave);
            SaveButton.Command = CommandSave;

            // cancel
            CommandBinding cbCancel = new CommandBinding(CommandCancel, new ExecutedRoutedEventHandler(CancelButton_Click));
            CommandBindings.Add(cbCancel);
            CancelButton.Command = CommandCancel;

            // tracking
            CommandBinding cbTrackingNumber = new CommandBinding(CommandTrackingNumbers, new ExecutedRoutedEventHandler(CommandTrackingNumbersExecuted));
            CommandBindings.Add(cbTrackingNumber);
            ButtonTrackingNumbers.Command = CommandTrackingNumbers;

            // handle keyboard shortcuts
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so these commands already exist when
        /// Initialize calls HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandTrackingNumbers = new RoutedCommand();


        /// <summary>
        /// All setup lives in Initialize; the constructor only forwards its arguments.
        /// </summary>
        public ConvertProcessToDeliveryNoteHandler(
            Window owner,
            DataCollection dataCollection,
            Process sourceProcess,
            Process targetProcess,
            ConvertProcessOptions options)
        {
            Initialize(owner, dataCollection, sourceProcess, targetProcess, options);
        }

        /// <summary>
        /// The order of steps matters. InitializeComponent comes first so named controls exist, and
        /// the fields are set before anything reads them. The lack-quantity conversion runs before
        /// the grid is filled, so the status helpers are built after any receipt notes it created.
        /// Command bindings come last.
        /// </summary>
        public void Initialize(
            Window owner,
            DataCollection dataCollection,
            Process sourceProcess,
            Process targetProcess,
            ConvertProcessOptions options)
        {
            InitializeComponent();
            _owner = owner;
            Owner = owner;

            _trackingIdentifiers = new List<TrackingIdentifier>();

            _dataCollection = dataCollection;
            _sourceProcess = sourceProcess;
            _targetProcess = targetProcess;

            // Read from the source process once here; later changes to DeliveryRelease are not
            // picked up by FillDataGrid.
            _forceDelivery = sourceProcess.DeliveryRelease;
            _options = options;

            EnableRestrictionChecks();

            BarcodeInputPieces.Initialize(_dataCollection);
            // Piece scans go to HandleBarcodeInputPieces, which can select instances, mass
            // quantities or whole containers.
            BarcodeInputPieces.EnterText += HandleBarcodeInputPieces;

            BarcodeInputSerials.Initialize(_dataCollection);
            BarcodeInputSerials.EnterText += BarcodeInputSerials_EnterText;
            // The serial scanner toggles one matching serial per scan and never uses a count, so
            // the quick-quantity box is hidden.
            BarcodeInputSerials.TextBoxSerialNewQuickQuantity.Visibility = Visibility.Collapsed;

            // Can create receipt notes in the database before the user has confirmed anything in
            // this dialog.
            AutomaticReceiveConnectedLackQuantityOrders(dataCollection);

            // Builds the columns and fills all grids. It can close the window again if
            // FillDataGrid cancels.
            InitializeDataGrid();

            TranslateControls();
            HandleCommandBindings();
        }

        /// <summary>
        /// Only runs when automatic lack-quantity stock movement is enabled, the source is a
        /// rental, manufacturing, installation, selling or service process, and the target is a
        /// delivery note. It follows each target position to its root confirmation position and
        /// from there to every connected order. Each connected process that is a lack-quantity
        /// order, is not cancelled, and contains one of the target's temporary articles is silently
        /// converted in full to a receipt note, unless it is already fully received.
        /// </summary>
        private void AutomaticReceiveConnectedLackQuantityOrders(DataCollection dataCollection)
        {
            try
            {
                // A splash screen covers the loading and conversions; the finally block always
                // stops it again.
                SplashScreenFactory.ShowSplashScreen();

                if (
                        (_dataCollection.IxriNoSettings.UseAutomaticLackQuantityStockMovement)
                        && (
                        _sourceProcess.ProcessType.In(
                            ProcessType.RentalProcess,
                            ProcessType.ManufacturingProcess,
                            ProcessType.InstallationProcess,
                            ProcessType.SellingProcess,
                            ProcessType.ServiceProcess)
                            )
                        && (_targetProcess.ProcessVariation == ProcessVariation.DeliveryNote)
                        )
                {
                    // Temporary article instances on the target's positions. Only lack-quantity
                    // orders holding one of these are converted. Entries without an article are
                    // skipped.
                    List<ArticleInstance> allTemporaryArticles = _targetProcess.Positions.SelectMany(pos => pos.Articles).Where(pa => pa.Article != default && pa.Article.IsTemporary).Select(pa => pa.Article).ToList();

                    List<Process> processList = new List<Process>();

                    List<Position> positions = new List<Position>();

                    foreach (Position pos in _targetProcess.Positions)
                    {
                        // Positions without a root confirmation position contribute no connected
                        // orders.
                        var rootPos = pos.GetRootConfirmationPosition();

                        if (rootPos != default)
                        {
                            positions.AddRange(IxriNo.DataWarehouse.Controller.ProcessController.GetAllConnectedOrders(_dataCollection, rootPos));
                        }
                    }

                    // Grouping by process hashcode means each connected process is checked once,
                    // even when several positions point to it.
                    var processes = positions.GroupBy(pos => pos.ProcessHashcode);

                    // All connected processes are loaded in one batch before they are looked up
                    // one by one below.
                    _dataCollection.Processes.EnsureLoaded(processes.Select(kvp => kvp.Key));

                    foreach (var processPositionGroup in processes)
                    {
                        var proc = _dataCollection.Processes[processPositionGroup.Key];

                        proc.Load();

                        if (
                            (proc != null)
                            && (proc.IsLackQuantityOrder)
                            && (!proc.IsCancelled)
                            )
                        {
                            // A lack-quantity order qualifies only if one of its positions holds
                            // an article from allTemporaryArticles.
                            if (proc.Positions.Any(pos => pos.Articles.Any(pa => allTemporaryArticles.Contains(pa.Article))))
                            {
                                processList.Add(proc);
                            }
                        }
                    }

                    foreach (Process lackQuantityProcess in processList)
                    {
                        // Orders whose receipt is already complete are skipped, so each conversion
                        // only happens while something is still outstanding.
                        if (!ArticleDeliveryController.CheckIfFullyReceived(ArticleDeliveryController.CreateArticleDeliveryStatusHelperForRootProcess(dataCollection, lackQuantityProcess, true, true, true)))
                        {
                            // Silent, full conversion that does not open the new receipt note, so
                            // the user sees nothing of it besides the splash screen.
                            ConvertProcessOptions options = new ConvertProcessOptions();
                            options.SilentConversion = true;
                            options.OpenAfterConversion = false;
                            options.FullConversion = true;

                            Process processRL;
                            ProcessUIController.ConvertProcess(_owner, _dataCollection, lackQuantityProcess, ProcessVariation.ReceiptNote, out processRL, options);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the remaining conversions. It is logged and the dialog still
                // continues opening.
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Registers the labels, checkboxes, barcode inputs and buttons with RestrictionController
        /// under this dialog's owner type. Each gets a key string, which lets the restriction rules
        /// address them.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(LabelSelectedAmountForPosition, OwnerType.ProcessConvertToDeliveryNoteHandler, "LabelSelectedAmountForPosition");
            RestrictionController.EnableRestrictionChecks(LabelSelectedAmount, OwnerType.ProcessConvertToDeliveryNoteHandler, "LabelSelectedAmountForPosition");

            RestrictionController.EnableRestrictionChecks(LabelSelectedSerialsAmountForPosition, OwnerType.ProcessConvertToDeliveryNoteHandler, "LabelSelectedAmountForPosition");
            RestrictionController.EnableRestrictionChecks(LabelSelectedSerialsAmount, OwnerType.ProcessConvertToDeliveryNoteHandler, "LabelSelectedAmountForPosition");

            RestrictionController.EnableRestrictionChecks(CheckBoxHideFullyDisposed, OwnerType.ProcessConvertToDeliveryNoteHandler, "CheckBoxHideFullyDisposed");
            RestrictionController.EnableRestrictionChecks(CheckBoxHideHelperPositions, OwnerType.ProcessConvertToDeliveryNoteHandler, "CheckBoxHideHelperPositions");

            RestrictionController.EnableRestrictionChecks(BarcodeInputPieces, OwnerType.ProcessConvertToDeliveryNoteHandler, "BarcodeInputPieces");

            RestrictionController.EnableRestrictionChecks(AutomaticDisposalButton, OwnerType.ProcessConvertToDeliveryNoteHandler, "AutomaticDisposalButton");

            RestrictionController.EnableRestrictionChecks(ButtonTrackingNumbers, OwnerType.ProcessConvertToDeliveryNoteHandler, "ButtonTrackingNumbers");
            RestrictionController.EnableRestrictionChecks(CheckBoxSelectAllSerials, OwnerType.ProcessConvertToDeliveryNoteHandler, "CheckBoxSelectAllSerials");
            RestrictionController.EnableRestrictionChecks(BarcodeInputSerials, OwnerType.ProcessConvertToDeliveryNoteHandler, "BarcodeInputSerials");
        }
        
        /// <summary>
        /// Sets the culture, then replaces the caption of the window and its controls with
        /// translations looked up by key.
        /// </summary>
        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator cht = ControlTranslator.Instance(_dataCollection);

            cht.TranslateWindow(this, "ProcessConvertToDeliveryNote");
            cht.TranslateLabel(this.Headline, "ProcessDeliveryPositions");
            cht.TranslateLabel(this.SubHeadline, "ProcessChooseArticles");
            cht.TranslateLabel(this.NoDataLabel, "NoDataFound");
            cht.TranslateLabel(this.NoDataLabelSerials, "NoDataFound");
            cht.TranslateLabel(NoDataLabelWarehouseStoragePlaces, "NoDataFoundInstanceArticles");

            cht.TranslateButton(this.AutomaticDisposalButton, "AutomaticDeliveryQuantity");
            cht.TranslateButton(ButtonTrackingNumbers, "ButtonTrackingNumbers");
            cht.TranslateCheckbox(CheckBoxHideFullyDisposed, "HideFullyDisposed");
            cht.TranslateCheckbox(CheckBoxHideHelperPositions, "CheckBoxHideHelperPositions");
            cht.TranslateLabel(this.LabelSelectedAmountForPosition, "FormTotalSelectedDeliveryQantity");
            cht.TranslateLabel(this.LabelSelectedSerialsAmountForPosition, "FormTotalSelectedSerials");
            cht.TranslateButton(this.SaveButton, "ButtonSave");
            cht.TranslateButton(this.CancelButton, "ButtonCancel");
            cht.TranslateCheckbox(CheckBoxSelectAllSerials, "SelectAll");
        }

        /// <summary>
        /// Builds the article grid from configured columns plus a leading selected-quantity column.
        /// It also builds the storage-place grid and the serial grid (a selection checkbox plus
        /// configured columns). Then it fills the data and selects the first row. When rows exist,
        /// that selection raises DataGridArticles_SelectionChanged, which fills the storage-place
        /// grid.
        /// </summary>
        private void InitializeDataGrid()
        {
            DataGridArticles.Columns.Clear();

            DataGridColumn dgcChecked = DataGridFactory.CreateCustomizedCellStyleColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridSelectedQuantity"), (Style)FindResource("DataGridStyleColumnDeliveryPositionCheckbox"));
            DataGridControls.RenderDataGridColumns(DataGridArticles, _dataCollection.Configuration.ProcessConvertToDeliveryNoteColumns);

            // Placed at index 0 so the selected-quantity column is always the first column,
            // whatever the configuration renders.
            DataGridArticles.Columns.Insert(0, dgcChecked);


            DataGridControls.RenderDataGridColumns(DataGridWarehouseStoragePlaceArticles, _dataCollection.Configuration.WarehouseStoragePlaceArticleColumnsWithAmountSerialSelectors);

            // Both checking and unchecking call SerialCheckbox_Changed, which recounts the
            // selected serials for the current position.
            DataGridSerials.Columns.Add(DataGridFactory.CreateCheckBoxColumn("", nameof(SelectionHelper<Serial>.IsSelected), "", SerialCheckbox_Changed, SerialCheckbox_Changed));
            DataGridControls.RenderDataGridColumns(DataGridSerials, _dataCollection.Configuration.SerialChooseColumns);

            FillDataGrid();
            DataGridArticles.SelectedIndex = 0;
        }

        /// <summary>
        /// Loads all delivery data and applies presets in a fixed order. It builds the status
        /// helpers, sets which rows are selectable, locks inventory, then runs the two abort
        /// checks. After that it preselects instances and mass quantities, computes
        /// SelectedQuantity per helper and the fully-delivered flags, and only then binds the grid.
        /// </summary>
        private void FillDataGrid()
        {
            // Unbinds the grid while the list is rebuilt, so it never shows a half-built list.
            DataGridArticles.ItemsSource = null;

            // Loads every process sharing the target's root hashcode into the collection before
            // the status helpers are built from it. Single quotes are doubled because the value is
            // placed inside a quoted SQL string literal.
            _dataCollection.AppendProcesses($" `{nameof(Process.RootProcessHashcode)}`='{_targetProcess.RootProcessHashcode?.Replace("'", "''")}'");

            _articleStatusList = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForSourceProcess(_dataCollection, _targetProcess);

            // Every storage-place row of mass and unmanaged articles can be chosen.
            _articleStatusList.Where(status => status.Summary?.ManagementType == ArticleManagementType.MassArticle || status.Summary?.ManagementType == ArticleManagementType.NoManagement).ToList().ForEach(status =>
            {
                status.WarehouseStoragePlaceArticles.ForEach(wspa => wspa.IsSelectable = true);
            });

            // For instance-managed articles only external instances are made selectable here.
            // Other rows keep the IsSelectable value the controller gave them.
            _articleStatusList.Where(status => status.Summary?.ManagementType == ArticleManagementType.Instance).ToList().ForEach(status =>
            {
                status.WarehouseStoragePlaceArticles.Where(wspa => wspa.ArticleInstance.IsExternal == true).ToList().ForEach(wspa =>
                {
                    wspa.IsSelectable = true;
                });
            });

            // Reserve positions
            if (_dataCollection.IxriNoSettings.InventoryLockArticleMovement)
            {
                // Runs only when the InventoryLockArticleMovement setting is on.
                ArticleDeliveryInventoryController.LockInventoryInstances(_dataCollection, _articleStatusList);
            }

            // Always runs.
            ArticleDeliveryInventoryController.LockSummariesNotInCurrentWarehouse(_dataCollection, _articleStatusList);

            // If it is required to be an advance payment and it has not been collected yet.
            bool paymentRequired = AdvancePaymentIsRequiredAndNotDone();
            // A delivery release overrides the payment rule. Otherwise the dialog informs the user
            // (unless silent), marks itself Canceled and closes before any selection or grid
            // binding happens.
            if (!_forceDelivery && paymentRequired)
            {
                if (!_options.SilentConversion)
                {
                    PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessAdvancePaymentNoInvoiceMessage"), _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessAdvancePaymentNoInvoiceMessageHeadline"));
                }
                Canceled = true;
                Close();
                return;
            }

            // Queries delivery notes that share the target's root hashcode, the only non-empty
            // filters passed. The count output is discarded. The check below then searches
            // _dataCollection.Processes.
            ProcessSqlFilter.Filter(
                DataCollection.CurrentInstance,
                null,
                false,
                false,
                false,
                false,
                null,
                null,
                null,
                ProcessVariation.DeliveryNote.SingleObjectToList(),
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                0,
                null,
                null,
                null,
                null,
                new List<string>() { _targetProcess.RootProcessHashcode },
                null,
                null,
                null,
                out int _,
                null);

            // With AllowDeliveryNotesWithoutAssigningDevices on, a root may have only one open
            // delivery note. Any other non-archived delivery note with the same root and a
            // different hashcode aborts the dialog, as the payment check does.
            if (
                _dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices 
                && _dataCollection.Processes.Any(p => p.Hashcode != _targetProcess.Hashcode 
                && p.RootProcessHashcode == _targetProcess.RootProcessHashcode && p.ProcessVariation == ProcessVariation.DeliveryNote && !p.IsArchived)
                )
            {
                if (!_options.SilentConversion)
                {
                    PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("MessageDeliveryNoteExists"), _dataCollection.Configuration.TranslationCollection.GetTranslation("Error"));
                }
                Canceled = true;
                Close();
                return;
            }


            // Hash sets give fast lookups by instance hashcode while looping over every
            // storage-place row below.
            HashSet<string> preSelectedArticles = _options.PreSelectedArticles.Select(a => a.Hashcode).ToHashSet();

            // Instances already scanned on the positions are treated like preselected ones and
            // start ticked.
            HashSet<string> scannedArticles = _articleStatusList.SelectMany(s => s.Position.Articles.Where(a => a.IsScanned).Select(a => a.Article.Hashcode)).ToHashSet();

            // A copy, so reducing the remaining preset quantities here never changes the
            // dictionary in _options.
            var presetVariahles = new Dictionary<string, decimal>(_options.PreSelectedMassArticleQuantity);

            foreach (ArticleDeliveryStatusHelper deliveryStatus in _articleStatusList)
            {
                // handle property change for automatic quantity adjustment
                deliveryStatus.PropertyChanged += ArticleDeliveryStatusHelper_PropertyChanged;

                foreach (WarehouseStoragePlaceArticle wspa in deliveryStatus.WarehouseStoragePlaceArticles)
                {
                    if (wspa.ArticleInstance != default)
                    {
                        // Each instance row starts from a defined state. It is ticked only if it
                        // is selectable and was preselected or scanned, and unticked otherwise.
                        // Each tick calls ArticleSelectionChanged, which recounts the helper and
                        // refreshes the grid.
                        if (wspa.ArticleInstance?.Summary?.ManagementType == ArticleManagementType.Instance)
                        {
                            if (wspa.IsSelectable && (preSelectedArticles.Contains(wspa.ArticleInstance.Hashcode) || scannedArticles.Contains(wspa.ArticleInstance.Hashcode)))
                            {
                                wspa.IsSelected = true;
                                ArticleSelectionChanged(deliveryStatus);
                            }
                            else
                            {
                                wspa.IsSelected = false;
                            }
                        }
                        else
                        {
                            // For non-instance rows, the preset quantity for the article summary
                            // is spread over storage places in list order. Only places in the
                            // filter warehouse count, or in the source warehouse when no filter is
                            // set. The remaining preset shrinks by what each place actually
                            // accepted. Example: preset 10, place A takes 6, leaving 4; place B is
                            // then asked for 4.
                            if (presetVariahles.TryGetValue(deliveryStatus.Article?.SummaryHashcode, out decimal quantity))
                            {
                                // Once the preset for a summary is used up, further places for the
                                // same summary get nothing.
                                if (quantity > decimal.Zero)
                                {
                                    if (wspa.WarehouseStoragePlace?.Warehouse == (_options.FilterWarehouse ?? _sourceProcess.SourceWarehouse))
                                    {
                                        DataWarehouse.Controller.ArticleDeliveryController.AssignWarehouseStoragePlaceArticleQuantity(_articleStatusList, deliveryStatus, wspa, quantity, _sourceProcess?.ProcessVariation);
                                        presetVariahles[deliveryStatus.Article?.SummaryHashcode] -= wspa.SelectedQuantity;
                                    }

                                }

                            }
                        }
                    }
                }

                // SelectedQuantity is recomputed from the rows. For instances it is the number of
                // ticked rows; for others it is the sum of row quantities, e.g. rows with 3 and 2
                // give 5.
                if (deliveryStatus.InstanceEnabled)
                {
                    deliveryStatus.SelectedQuantity = deliveryStatus.WarehouseStoragePlaceArticles.Count(w => w.IsSelected);
                }
                else
                {
                    deliveryStatus.SelectedQuantity = deliveryStatus.WarehouseStoragePlaceArticles.Sum(w => w.SelectedQuantity);
                }
            }

            // Check if init call should load all quantity
            FullyDelivered = ArticleDeliveryController.CheckIfFullyDelivered(_articleStatusList);

            if (FullyDelivered && !_options.SilentConversion)
            {
                PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessFullyDeliveredMessage"), _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessFullyDeliveredMessageHeadline"));
            }

            FullyDeliverable = ArticleDeliveryController.CheckIfFullyDeliverable(_articleStatusList);

            // The grid is bound only now, after all selections are in place.
            DataGridArticles.ItemsSource = _articleStatusList;
        }

        /// <summary>
        /// Always filters from the full _articleStatusList, so clearing a filter restores every
        /// row. Hiding fully disposed positions takes precedence: while it is ticked, the
        /// helper-position filter is not applied.
        /// </summary>
        private void FilterDataGrid()
        {
            List<ArticleDeliveryStatusHelper> articleStatusList = _articleStatusList;

            if (CheckBoxHideFullyDisposed.IsChecked.Value == true)
            {
                articleStatusList = _articleStatusList.Where(a => a.IsFullyDisposed == false).ToList();
            }
            else if (CheckBoxHideHelperPositions.IsChecked.Value == true)
            {
                articleStatusList = _articleStatusList.Where(a => a.IsHelperPosition == false).ToList();
            }

            DataGridArticles.ItemsSource = articleStatusList;
        }

        /// <summary>
        /// Returns false when the source has a delivery release or payment terms validation is off.
        /// Otherwise it is true only for processes that are not charter or purchase processes, have
        /// an advance payment, and whose positions in _articleStatusList are not fully billed.
        /// </summary>
        private bool AdvancePaymentIsRequiredAndNotDone()
        {
            bool paymentRequired = false;
            if (!_sourceProcess.DeliveryRelease && _dataCollection.IxriNoSettings.ValidatePaymentTerms)
            {
                bool isFullyBilled = ArticleDeliveryController.CheckIfFullyBilled(_articleStatusList);
                paymentRequired = _sourceProcess.ProcessType != ProcessType.CharterProcess
                    && _sourceProcess.ProcessType != ProcessType.PurchaseProcess
                    && _sourceProcess.Payment.IsAdvancePayment
                    && !isFullyBilled;
            }
            return paymentRequired;
        }

        /// <summary>
        /// Reacts to changes of a container's SelectedQuantity by delivering its child positions
        /// proportionally. Each child position must have the container's position as parent and a
        /// summary listed among the container's children. Example: child quantity 4 per container
        /// and container quantity 3 give a delivery attempt of 12 for that child. Exceptions are
        /// logged and swallowed.
        /// </summary>
        private void ArticleDeliveryStatusHelper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                ArticleDeliveryStatusHelper helper = sender as ArticleDeliveryStatusHelper;

                if (e.PropertyName == nameof(ArticleDeliveryStatusHelper.SelectedQuantity) && helper.Summary != default && helper.Summary.ArticleVariation == ArticleVariation.Container)
                {
                    foreach (var ah in _articleStatusList.Where(ah => ah.Position.ParentPositionHashcode == (sender as ArticleDeliveryStatusHelper).Position.Hashcode).ToList())
                    {
                        // Children whose summary is not among the container's
                        // ContainerArticleChildren are skipped.
                        ContainerArticleChild containerArticleChild = helper.Summary.ContainerArticleChildren.FirstOrDefault(cac => cac.ChildSummary?.Hashcode == ah.Position.ArticleSummary?.Hashcode);

                        if (containerArticleChild != default)
                        {
                            decimal quantity = containerArticleChild.Quantity * helper.SelectedQuantity;

                            DataWarehouse.Controller.ArticleDeliveryController.TryDelivery(_articleStatusList, ah, quantity, _sourceProcess?.ProcessVariation);
                        }
                    }
                }

                // The label shows the quantity of whichever helper raised the event, for any
                // property name.
                LabelSelectedAmount.Content = helper.SelectedQuantity;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Toggles every serial in the current serial grid whose number equals the scanned text, so
        /// scanning a serial twice unticks it. Only serials of the currently selected storage-place
        /// row are searched. The input is cleared after a match; without a match it keeps the text.
        /// </summary>
        private void BarcodeInputSerials_EnterText(BarcodeInputUserControl sender, string serialNumber, decimal count)
        {
            if (!string.IsNullOrEmpty(serialNumber))
            {
                foreach (SelectionHelper<Serial> serial in DataGridSerials.ItemsSource)
                {
                    if (serial.Content?.SerialNumber == serialNumber)
                    {
                        serial.IsSelected = !serial.IsSelected;
                        DataGridSerials.Items.Refresh();
                        sender.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Matches a scanned code against every helper. A non-offset container whose scan codes or
        /// client barcode match has all its child positions delivered in full and counts as one
        /// container. Otherwise the storage-place rows are searched, available instances first, by
        /// scan code, article number or summary barcode. Mass rows take as much of the count as is
        /// still wanted; instance rows take one unit each. The outcome decides whether the input is
        /// cleared or a message is shown.
        /// </summary>
        private void HandleBarcodeInputPieces(BarcodeInputUserControl sender, string scanCode, decimal countLeft)
        {
            if (!string.IsNullOrEmpty(scanCode))
            {
                bool found = false;
                foreach (var adsh in _articleStatusList)
                {
                    if (adsh.WarehouseStoragePlaceArticles != default)
                    {
                        if (adsh.Summary != default
                            && adsh.Summary.ArticleVariation == ArticleVariation.Container
                            && !adsh.Summary.IsOffsetContainer
                            && (adsh.Summary.ScanCodes.Any(sc => string.Equals(sc.Code, scanCode, StringComparison.InvariantCultureIgnoreCase))
                            || string.Equals(adsh.Summary.GetBarcode(_sourceProcess?.Client), scanCode, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            // If the children cannot be fully delivered, this container is skipped
                            // and the next helper is tried.
                            if (!ArticleDeliveryController.TryFullDelivery(_articleStatusList.Where(ah => ah.Position.ParentPositionHashcode == adsh.Position.Hashcode).ToList(), _sourceProcess))
                            {
                                continue;
                            }

                            found = true;
                            // A matched container consumes the whole scan, so the input is cleared
                            // afterwards whatever count was entered.
                            countLeft = default;

                            // Setting the container's quantity goes through the same path as a
                            // manual change, including the container handling in
                            // ArticleDeliveryStatusHelper_PropertyChanged.
                            adsh.SelectedQuantity = decimal.One;
                        }
                        else
                        {
                            // Ordering by the nullable IsAvailable puts available instances (true)
                            // before unavailable ones (false) and rows without an instance (null)
                            // last.
                            foreach (WarehouseStoragePlaceArticle warehouseStoragePlaceArticle in adsh.WarehouseStoragePlaceArticles.OrderByDescending(wspa => wspa.ArticleInstance?.IsAvailable))
                            {
                                if (warehouseStoragePlaceArticle.ArticleInstance != default
                                    && (
                                    warehouseStoragePlaceArticle.ArticleInstance.ScanCodes.Any(sc => string.Equals(sc.Code, scanCode, StringComparison.InvariantCultureIgnoreCase))
                                    || string.Equals(warehouseStoragePlaceArticle.ArticleInstance.ArticleNumber, scanCode, StringComparison.InvariantCultureIgnoreCase)
                                    || string.Equals(warehouseStoragePlaceArticle.ArticleInstance.Summary.GetBarcode(_sourceProcess?.Client), scanCode, StringComparison.InvariantCultureIgnoreCase)
                                    ))
                                {
                                    // Every matching row registers a scan, even when it ends up
                                    // not selected.
                                    ArticleDeliveryController.RegisterArticleInstanceScan(_dataCollection, warehouseStoragePlaceArticle.ArticleInstance, _dataCollection.GetTranslation("ArticleInstanceScanDeliveryNote"));

                                    found = true;

                                    if (warehouseStoragePlaceArticle.ArticleSummary.ManagementType == ArticleManagementType.MassArticle)
                                    {
                                        // Gives the mass row at most what is still wanted.
                                        // Example: wanted 10 and selected 4 leave 6. A count of 8
                                        // makes it 10 with 2 left over; a count of 3 makes it 7
                                        // with 0 left. When nothing is still wanted the count
                                        // stays, which later triggers the not-enough message.
                                        decimal quantityLeftToDeliver = adsh.WantedQuantity - adsh.SelectedQuantity;

                                        if (quantityLeftToDeliver > decimal.Zero && countLeft == quantityLeftToDeliver)
                                        {
                                            adsh.SelectedQuantity += countLeft;
                                            countLeft = 0;
                                        }
                                        else if (quantityLeftToDeliver > decimal.Zero && countLeft > quantityLeftToDeliver)
                                        {
                                            countLeft -= quantityLeftToDeliver;
                                            adsh.SelectedQuantity += quantityLeftToDeliver;
                                        }
                                        else if (quantityLeftToDeliver > decimal.Zero && countLeft < quantityLeftToDeliver)
                                        {
                                            adsh.SelectedQuantity += countLeft;
                                            countLeft = 0;
                                        }

                                        // The row receives the helper's new total, and the helper
                                        // is then set from the row, so both end with the value the
                                        // row holds after its setter ran.
                                        warehouseStoragePlaceArticle.SelectedQuantity = adsh.SelectedQuantity;

                                        adsh.SelectedQuantity = warehouseStoragePlaceArticle.SelectedQuantity;
                                    }
                                    else
                                    {
                                        // An unticked instance row takes one unit while count
                                        // remains. A row that is not selectable is only used if
                                        // the instance was unavailable, the code was not the
                                        // summary barcode, and a free receival made it available.
                                        if (countLeft > decimal.Zero && !warehouseStoragePlaceArticle.IsSelected)
                                        {
                                            bool success = true;
                                            if (!warehouseStoragePlaceArticle.IsSelectable)
                                            {
                                                success = false;

                                                // try receiving article
                                                if (!warehouseStoragePlaceArticle.ArticleInstance.IsAvailable
                                                    && !string.Equals(warehouseStoragePlaceArticle.ArticleInstance.Summary.Barcode, scanCode, StringComparison.InvariantCultureIgnoreCase)
                                                    && ArticleUIController.FreeArticleReceival(_owner, _dataCollection, warehouseStoragePlaceArticle.ArticleInstance, false)
                                                    && warehouseStoragePlaceArticle.ArticleInstance.IsAvailable)
                                                {
                                                    warehouseStoragePlaceArticle.IsSelectable = warehouseStoragePlaceArticle.ArticleInstance.IsAvailable;
                                                    success = true;
                                                }
                                            }
                                            if (success)
                                            {
                                                warehouseStoragePlaceArticle.IsSelected = true;
                                                countLeft -= 1;
                                                adsh.SelectedQuantity = adsh.WarehouseStoragePlaceArticles.Count(w => w.IsSelected);
                                            }
                                        }
                                        else
                                        {
                                            // Reached when no count is left or the row is already
                                            // ticked. A rescanned selected instance is therefore
                                            // unticked, and so are further matches once the count
                                            // runs out.
                                            warehouseStoragePlaceArticle.IsSelected = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                DataGridArticles.Items.Refresh();
                DataGridWarehouseStoragePlaceArticles.Items.Refresh();

                // Found with all units placed clears the input. Found with units left shows the
                // not-enough message. Nothing found shows the not-found message. In both message
                // cases the input keeps its text.
                if (found && countLeft == decimal.Zero)
                {
                    sender.Clear();
                }
                else if (found && countLeft != decimal.Zero)
                {
                    PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNotEnoughArticlesFoundInDeliveryNote"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleNotFoundHeadline"));
                }
                else
                {
                    PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleNotFoundInDeliveryNote"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleNotFoundHeadline"));
                }
            }
        }

        /// <summary>
        /// Commits a typed storage-place quantity when its box loses focus. It uses the selected
        /// row of each grid as the row being edited. The value is rounded when the summary forbids
        /// decimals; Math.Round on decimal rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        /// Negatives become 0 when the summary forbids them. The box then shows what the controller
        /// actually assigned. Unparseable text leaves the box unchanged.
        /// </summary>
        private void QuantityLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = e.OriginalSource as TextBox;

            ArticleDeliveryStatusHelper helper = (ArticleDeliveryStatusHelper)DataGridArticles.SelectedItem;

            WarehouseStoragePlaceArticle wspa = (WarehouseStoragePlaceArticle)DataGridWarehouseStoragePlaceArticles.SelectedItem;

            decimal enteredQuantity = default;
            if (decimal.TryParse(textbox.Text, out enteredQuantity))
            {
                var validatedQuantity = enteredQuantity;
                if (!helper.Summary.CanUseDecimalQuantities())
                {
                    validatedQuantity = Math.Round(validatedQuantity);
                }

                if (!helper.Summary.CanUseNegativeQuantities())
                {
                    if (validatedQuantity < 0)
                    {
                        validatedQuantity = default;
                    }
                }

                textbox.Text = DataWarehouse.Controller.ArticleDeliveryController.AssignWarehouseStoragePlaceArticleQuantity(_articleStatusList, helper, wspa, validatedQuantity, _sourceProcess?.ProcessVariation).ToString();
            }

            DataGridArticles.Items.Refresh();
        }

        /// <summary>
        /// Ignores the boolean result of AutomaticDelivery and logs any exception.
        /// </summary>
        private void ButtonAutomaticDelivery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AutomaticDelivery();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closes without saving; Saved stays false and Window_Closed does the cleanup.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns whether a position counts as under-delivered. A visible helper position never
        /// warns and a hidden one always does. Other positions compare against the wanted quantity
        /// less a non-negative RetrievedQuantityDelta. Example: wanted 10, delta 3 and selected 6
        /// give a target of 7, so it warns; with delta -2 the target stays 10.
        /// </summary>
        public bool WarnSelection(ArticleDeliveryStatusHelper helper)
        {
            if (helper.IsHelperPosition && helper.ShowHelperPosition)
            {
                return false;
            }
            else if (helper.IsHelperPosition && !helper.ShowHelperPosition)
            {
                return true;
            }
            else
            {
                decimal WantedQuantity = 0;

                if (helper.RetrievedQuantityDelta >= 0)
                {
                    WantedQuantity = helper.WantedQuantity - helper.RetrievedQuantityDelta;
                }
                else
                {
                    WantedQuantity = helper.WantedQuantity;
                }

                return helper.SelectedQuantity < WantedQuantity;
            }
        }

        /// <summary>
        /// Runs FormIsValid first and shows its messages on failure. If any visible position is
        /// under-delivered, manufacturing processes are refused outright and other processes ask
        /// for confirmation. The save button is disabled while Save runs. The window closes only
        /// when Saved is true; otherwise the button is enabled again for another try.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = string.Empty;
                if (_articleStatusList != default && FormIsValid(ref errorMessage))
                {
                    bool goOn = true;

                    // Hidden helper positions are excluded, so they never cause the
                    // partial-delivery prompt.
                    if (_articleStatusList.Where(helper => helper.IsHelperPosition && helper.ShowHelperPosition || !helper.IsHelperPosition).Any(helper => WarnSelection(helper)))
                    {
                        if (_sourceProcess.ProcessType == ProcessType.ManufacturingProcess)
                        {
                            goOn = false;
                            PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageDeliveryNotePartialNotPossible"));
                        }
                        else if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDeliveryNotePartial"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDeliveryNotePartialHeadline")) == MessageBoxResult.No)
                        {
                            goOn = false;
                        }
                    }

                    if (goOn)
                    {
                        // Invoke on the UI thread's dispatcher applies the change right away,
                        // before Save starts its dialogs and storing.
                        Application.Current.Dispatcher.Invoke(new Action(() => { SaveButton.IsEnabled = false; }));
                        Save();

                        if (Saved)
                        {
                            Close();
                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() => { SaveButton.IsEnabled = true; }));
                        }
                    }
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The instance checkbox column belongs to the selected position, so its helper is
        /// recounted.
        /// </summary>
        private void ArticleCheckbox_Changed(object sender, RoutedEventArgs e)
        {
            try
            {
                ArticleSelectionChanged((ArticleDeliveryStatusHelper)DataGridArticles.SelectedItem);

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Updates the selected-serials label for the selected position after any serial tick.
        /// </summary>
        private void SerialCheckbox_Changed(object sender, RoutedEventArgs e)
        {
            try
            {
                SerialSelectionChanged((ArticleDeliveryStatusHelper)DataGridArticles.SelectedItem);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sets the helper's SelectedQuantity to the number of ticked storage-place rows. It
        /// assigns only when the count differs, so an unchanged count does not raise a needless
        /// change of SelectedQuantity. It then refreshes the grid and label.
        /// </summary>
        private void ArticleSelectionChanged(ArticleDeliveryStatusHelper helper)
        {
            int count = helper.WarehouseStoragePlaceArticles.Count(wspa => wspa.IsSelected);
            if (helper.SelectedQuantity != count)
            {
                helper.SelectedQuantity = count;
            }
            DataGridArticles.Items.Refresh();
            this.LabelSelectedAmount.Content = helper.SelectedQuantity;
        }

        private void SerialSelectionChanged(ArticleDeliveryStatusHelper helper)
        {
            // Counts ticked serials across all storage-place rows of the helper; rows without
            // serial selectors are skipped.
            this.LabelSelectedSerialsAmount.Content = helper.WarehouseStoragePlaceArticles.Where(wspa => wspa.SerialSelectors != default).SelectMany(wspa => wspa.SerialSelectors).Count(ss => ss.IsSelected);
            DataGridWarehouseStoragePlaceArticles.Items.Refresh();
        }

        /// <summary>
        /// Rebuilds the storage-place grid for the newly selected position. Non-instance articles
        /// get an editable quantity column, enabled by IsSelectable and committed in
        /// QuantityLostFocus. Instance articles get a tick column plus article, serial and
        /// scan-code columns. The rows shown are filtered, and the serial grid, no-data text and
        /// assignment area follow the position's article.
        /// </summary>
        private void DataGridArticles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ArticleDeliveryStatusHelper item = (ArticleDeliveryStatusHelper)DataGridArticles.SelectedItem;

            if (item != default)
            {
                DataGridWarehouseStoragePlaceArticles.Columns.Clear();

                // for articles with enabled quantities
                if (!item.InstanceEnabled)
                {
                    // define delivery quantity textbox
                    var dgcQuantity = DataGridFactory.CreateTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridDeliveryQuantity"), nameof(WarehouseStoragePlaceArticle.SelectedQuantity), QuantityLostFocus, nameof(WarehouseStoragePlaceArticle.IsSelectable), TextBox_Loaded, new DecimalToStringConverter());

                    //Column dealing with scancodes
                    var dgcScanCodes = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridScanCodes"), $"{nameof(WarehouseStoragePlaceArticle.ArticleSummary)}.{nameof(ArticleSummary.ScanCodesColumn)}");

                    DataGridWarehouseStoragePlaceArticles.Columns.Add(dgcQuantity);
                }
                else
                {
                    var dgcArticleNumber = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridArticleNumber"), $"{nameof(WarehouseStoragePlaceArticle.ArticleInstance)}.{nameof(ArticleInstance.ArticleNumber)}");
                    var dgcSerialNumber = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridSerialNumber"), $"{nameof(WarehouseStoragePlaceArticle.ArticleInstance)}.{nameof(ArticleInstance.SerialNumber)}");

                    //Column dealing with scancodes
                    var dgcScanCodes = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridScanCodes"), $"{nameof(WarehouseStoragePlaceArticle.ArticleInstance)}.{nameof(ArticleInstance.ScanCodesColumn)}");


                    // dataGridColumnIsSelectedChecked
                    var dgcIsSelected = DataGridFactory.CreateCheckBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridDelivery"), nameof(WarehouseStoragePlaceArticle.IsSelected), nameof(WarehouseStoragePlaceArticle.IsSelectable), ArticleCheckbox_Changed, ArticleCheckbox_Changed);

                    DataGridWarehouseStoragePlaceArticles.Columns.Add(dgcIsSelected);
                    DataGridWarehouseStoragePlaceArticles.Columns.Add(dgcArticleNumber);
                    DataGridWarehouseStoragePlaceArticles.Columns.Add(dgcSerialNumber);
                    DataGridWarehouseStoragePlaceArticles.Columns.Add(dgcScanCodes);
                }
                // The configured columns are added after the mode-specific ones, so those always
                // come first.
                DataGridControls.RenderDataGridColumns(DataGridWarehouseStoragePlaceArticles, _dataCollection.Configuration.WarehouseStoragePlaceArticleColumnsWithAmountSerialSelectors);


                // The serial grid and its select-all box appear only for summaries that use
                // serials.
                if (item.Summary != default && item.Summary.UseSerials)
                {
                    SerialsGrid.Visibility = Visibility.Visible;
                    CheckBoxSelectAllSerials.Visibility = Visibility.Visible;
                }
                else
                {
                    SerialsGrid.Visibility = Visibility.Collapsed;
                    CheckBoxSelectAllSerials.Visibility = Visibility.Collapsed;
                }

                if (item.WarehouseStoragePlaceArticles != default && item.WarehouseStoragePlaceArticles.Count > 0)
                {
                    DataGridWarehouseStoragePlaceArticles.IsEnabled = true;
                    // Rows in use elsewhere are hidden. A row bound to a process is shown only
                    // when that process is the source's root process.
                    List<WarehouseStoragePlaceArticle> datasource = item.WarehouseStoragePlaceArticles.Where(wspa => !wspa.IsInUse && (string.IsNullOrEmpty(wspa.ProcessHashcode) || wspa.ProcessHashcode == _sourceProcess.RootProcessHashcode)).ToList();

                    if (item.Summary != default)
                    {
                        if (item.Summary.UseSerials)
                        {
                            // For serial articles only rows that offer serials are listed. For
                            // other non-stockless articles only rows with a positive amount are
                            // listed.
                            datasource = datasource.Where(i => i.AmountSerialSelectors > 0).ToList();
                        }
                        else if (item.Summary.ArticleType != ArticleType.Stockless)
                        {
                            datasource = datasource.Where(i => i.Amount > 0).ToList();
                        }
                    }

                    DataGridWarehouseStoragePlaceArticles.ItemsSource = datasource;
                }
                else
                {
                    DataGridWarehouseStoragePlaceArticles.ItemsSource = null;
                    DataGridWarehouseStoragePlaceArticles.IsEnabled = false;
                }

                // The empty-grid text differs between instance and mass articles. For other
                // management types it keeps its previous text.
                if (item.Article != default && item.Summary.ManagementType == ArticleManagementType.Instance)
                {
                    NoDataLabelWarehouseStoragePlaces.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFoundInstanceArticles");
                }
                else if (item.Article != default && item.Summary.ManagementType == ArticleManagementType.MassArticle)
                {
                    NoDataLabelWarehouseStoragePlaces.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFoundMassArticles");
                }

                // Positions other than article, supply article or service positions have nothing
                // to assign, so the assignment area and subheadline are hidden.
                if (item.Position != default && item.Position.PositionType != default && !item.Position.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
                {
                    SubHeadline.Visibility = Visibility.Collapsed;
                    ArticleAssignmentGrid.Visibility = Visibility.Collapsed;
                }
                else
                {
                    SubHeadline.Visibility = Visibility.Visible;
                    ArticleAssignmentGrid.Visibility = Visibility.Visible;
                }

                LabelSelectedAmount.Content = item.SelectedQuantity;

                // Refreshes the serial count for the new position as well.
                SerialSelectionChanged(item);
            }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checks only that the text is a decimal over the full decimal range. Rounding and
                // the negative-value rule are applied later in QuantityLostFocus.
                ValidationController.EnableTextBoxValidationDecimal(sender as TextBox, decimal.MinValue, decimal.MaxValue);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Rebuilds the serial columns on every selection and lists the serials of the chosen
        /// storage-place row sorted by serial number. The grid is cleared when the row has no
        /// serial selectors.
        /// </summary>
        private void DataGridWarehouseStoragePlaceArticles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                DataGridSerials.Columns.Clear();
                DataGridSerials.Columns.Add(DataGridFactory.CreateCheckBoxColumn("", nameof(SelectionHelper<Serial>.IsSelected), "", SerialCheckbox_Changed, SerialCheckbox_Changed));
                DataGridControls.RenderDataGridColumns(DataGridSerials, _dataCollection.Configuration.SerialChooseColumns);

                WarehouseStoragePlaceArticle selectedItem = (WarehouseStoragePlaceArticle)DataGridWarehouseStoragePlaceArticles.SelectedItem;

                if (selectedItem != default && selectedItem.SerialSelectors != default)
                {
                    DataGridSerials.ItemsSource = selectedItem.SerialSelectors.OrderBy(s => s.Content.SerialNumber);
                    DataGridSerials.Items.Refresh();
                }
                else
                {
                    DataGridSerials.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Copies the checkbox's current state to every serial currently listed, which covers only
        /// the selected storage-place row.
        /// </summary>
        private void CheckBoxSelectAllSerials_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridSerials.ItemsSource != default)
                {
                    foreach (SelectionHelper<Serial> serial in DataGridSerials.ItemsSource)
                    {
                        serial.IsSelected = CheckBoxSelectAllSerials.IsChecked.Value;
                    }
                    DataGridSerials.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Public entry that tries to deliver every position in full in one call. It does nothing
        /// and returns false when the dialog was canceled, everything is already delivered, or
        /// advance payment blocks delivery. Otherwise it returns the controller's result and
        /// refreshes both grids. Exceptions are logged and give false.
        /// </summary>
        public bool AutomaticDelivery()
        {
            bool success = false;
            try
            {
                if (!Canceled && !ArticleDeliveryController.CheckIfFullyDelivered(_articleStatusList) && !AdvancePaymentIsRequiredAndNotDone())
                {
                    success = ArticleDeliveryController.TryFullDelivery(_articleStatusList, _sourceProcess);
                    DataGridArticles.Items.Refresh();
                    DataGridWarehouseStoragePlaceArticles.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            return success;
        }

        /// <summary>
        /// Runs four checks and collects their messages into errorMessage; any failure makes the
        /// result false. Each looping check stops at its first failing position. The checks are:
        /// full delivery when enforced, selected serials matching the quantity, at least one
        /// non-zero quantity, and the rule for preselected serials.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool retval = true;
            StringBuilder errorMessages = new StringBuilder();

            if (EnforceFullDelivery)
            {
                foreach (ArticleDeliveryStatusHelper deliveryStatus in _articleStatusList)
                {
                    // Example: wanted 10 with RetrievedQuantityDelta 2 requires at least 8
                    // selected.
                    if (deliveryStatus.SelectedQuantity < deliveryStatus.WantedQuantity - deliveryStatus.RetrievedQuantityDelta)
                    {
                        retval = false;
                        errorMessages.Append(_dataCollection.Configuration.TranslationCollection.GetTranslation("ConvertProcessToReLiNotEnoughArticles"));
                        break;
                    }
                }
            }

            foreach (ArticleDeliveryStatusHelper deliveryStatus in _articleStatusList)
            {
                int serialCount = 0;
                if (deliveryStatus.WarehouseStoragePlaceArticles != default)
                {
                    foreach (WarehouseStoragePlaceArticle warehouseStoragePlaceArticle in deliveryStatus.WarehouseStoragePlaceArticles)
                    {
                        if (warehouseStoragePlaceArticle.SerialSelectors != default)
                        {
                            serialCount += warehouseStoragePlaceArticle.SerialSelectors.Count(serial => serial.IsSelected);
                        }
                    }
                }

                // Applies only to summaries that have serials. Example: quantity 3 with 2 ticked
                // serials fails. The message names the article and the position number, or 0 when
                // the helper has no position.
                if (deliveryStatus.Summary != default && deliveryStatus.Summary.Serials != default && deliveryStatus.Summary.Serials.Count > 0 && serialCount != deliveryStatus.SelectedQuantity)
                {
                    retval = false;
                    errorMessages.Append(string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ConvertProcessToDeliveryNoteWrongSerialQuantity"), deliveryStatus.Summary.Name, deliveryStatus.Position != default ? deliveryStatus.Position.Pos : 0));

                    break;
                }
            }

            // Also fails for an empty list, because All is true when there is nothing to test.
            if (_articleStatusList.Where(h => h != default).All(h => h.SelectedQuantity == decimal.Zero))
            {
                retval = false;
                errorMessages.Append(_dataCollection.Configuration.TranslationCollection.GetTranslation("ConvertProcessToDeliveryNoteNeedsQuantity"));
            }


            foreach (ArticleDeliveryStatusHelper deliveryStatus in _articleStatusList)
            {
                int preselectedUnSelectedNeededCount = 0;
                int preselectedSelectedCount = 0;

                if (deliveryStatus.WarehouseStoragePlaceArticles != default)
                {
                    foreach (WarehouseStoragePlaceArticle warehouseStoragePlaceArticle in deliveryStatus.WarehouseStoragePlaceArticles)
                    {
                        if (warehouseStoragePlaceArticle.SerialSelectors != default)
                        {
                            preselectedUnSelectedNeededCount += warehouseStoragePlaceArticle.SerialSelectors.Count(serial => !serial.IsSelected && serial.IsPreselected);
                            preselectedSelectedCount += warehouseStoragePlaceArticle.SerialSelectors.Count(serial => serial.IsSelected && serial.IsPreselected);

                        }
                    }
                }

                // While some preselected serials stay unticked, the position may not deliver more
                // than the number of ticked preselected ones. Example: two preselected, one
                // ticked, quantity 2 fails; quantity 1 passes.
                if (preselectedUnSelectedNeededCount > 0 && deliveryStatus.SelectedQuantity > preselectedSelectedCount)
                {
                    retval = false;
                    errorMessages.Append(_dataCollection.Configuration.TranslationCollection.GetTranslation("ConvertProcessToDeliveryNotePreselectedSerialsError"));
                    break;
                }
            }

            errorMessage = errorMessages.ToString();
            return retval;
        }

        /// <summary>
        /// Each guard can stop the save, and Saved stays false if any step fails. The guards are:
        /// manufacturing data, confirmation for uncharged positions, client order validation and
        /// device checks before goods issue. Then it prepares and stores the target process and
        /// stores the collected reservations. It updates the root process and, for manufacturing,
        /// creates the produced articles. Exceptions after the splash screen appears propagate to
        /// SaveButton_Click, which logs them.
        /// </summary>
        public void Save()
        {
            bool error = false;

            if (_sourceProcess.ProcessType == ProcessType.ManufacturingProcess)
            {
                // For manufacturing, the storage place and serial for the first produced unit are
                // asked for before anything is stored. Canceling those dialogs stops the save.
                error = SetManufacturingArticleData(_targetProcess.ManufacturingArticleSummary);
            }

            // Positions with a quantity that are neither effectively charged nor container
            // children need explicit consent. Yes marks every not effectively charged target
            // position as charged with hidden prices; No stops the save.
            if (!error && _articleStatusList.Any(ADSH => ADSH.SelectedQuantity != decimal.Zero && !ADSH.Position.IsChargedEffective && !ADSH.Position.IsContainerChild))
            {
                if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InformationMessageDeliveryOfNotChargedPositions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InformationMessageDeliveryOfNotChargedPositionsHeadline")) == MessageBoxResult.Yes)
                {
                    foreach (var pos in _targetProcess.Positions.Where(p => !p.IsChargedEffective))
                    {
                        pos.IsCharged = true;
                        pos.ShowPrices = false;
                    }
                }
                else
                {
                    error = true;
                }
            }

            string errorMessage = default;
            if (!error)
            {
                // The result is used directly as the error flag, and the controller's message is
                // shown when it is set.
                error = ClientOrderController.ValidateClientOrdersForDelivery(_dataCollection, _sourceProcess, out errorMessage);
                if (error)
                {
                    PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, errorMessage);
                }
            }

            if (!error && ValidatePositionsDeviceCheckBeforeGoodsIssue())
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen();

                    // Filled by PrepareDeliveryStatusHelper. These objects are stored only after
                    // the target process itself was stored successfully.
                    List<IStorableBase> currentReservations = new List<IStorableBase>();

                    // Containers are prepared first, then target positions are built from the
                    // helpers, then the helpers themselves. All three read and change
                    // _articleStatusList and _targetProcess.
                    DataWarehouse.Controller.ArticleDeliveryContainerController.PrepareContainer(_dataCollection, _articleStatusList, _targetProcess, _sourceProcess);
                    DataWarehouse.Controller.ArticleDeliveryController.PreparePositionsFromStatusHelper(_dataCollection, _articleStatusList, _targetProcess, _sourceProcess.ToList());
                    DataWarehouse.Controller.ArticleDeliveryController.PrepareDeliveryStatusHelper(
                        _dataCollection,
                         _targetProcess,
                         _articleStatusList,
                         currentReservations);

                    // Empty positions are always removed; empty sub-groups are removed only when
                    // the setting asks for it.
                    DataWarehouse.Controller.ArticleDeliveryPositionController.RemoveEmptyPositions(_targetProcess);

                    if (_dataCollection.IxriNoSettings.RemoveEmptyPositionSubGroupsInDeliveryNote)
                    {
                        DataWarehouse.Controller.ArticleDeliveryPositionController.RemoveEmptyPositionSubGroups(_targetProcess);
                    }

                    // Keeps only the ticked serials on the target's positions, marked as
                    // delivered.
                    DataWarehouse.Controller.SerialDeliveryController.FilterSelectedSerialsInPositions(_dataCollection, _targetProcess, _articleStatusList, SerialDeliveryStatusHelper.ActionType.Delivered);

                    // Replaces the process's list with the one edited in this dialog.
                    _targetProcess.TrackingIdentifiers = _trackingIdentifiers;

                    _targetProcess.HasChanged = true;
                    bool success = false;
                    // A storing failure is logged and leaves success false, so nothing after it
                    // runs and Saved stays false.
                    try
                    {
                        DataWarehouse.Controller.StoringProcessor.HandleStorable(_targetProcess);
                        success = true;
                    }
                    catch (Exception sex)
                    {
                        success = false;
                        sex.Log();
                    }

                    if (success)
                    {
                        //Update BookedComingQuantity
                        DataWarehouse.Controller.ProcessController.UpdateBookedComingQuantityForArticles(_targetProcess);

                        // Reservations are stored only after the delivery note exists.
                        DataWarehouse.Controller.StoringProcessor.HandleStorable(currentReservations);

                        // update progress % for root process
                        var rootProcess = _dataCollection.GetProcess(_targetProcess.RootProcessHashcode);
                        // The root process's validation status, precalculated progress and rental
                        // return counts are refreshed after a successful save.
                        if (rootProcess != default)
                        {
                            rootProcess.UpdateValidationStatus();
                            DataWarehouse.Controller.StoringProcessor.UpdateProcessProgressPrecalculated(_dataCollection, rootProcess);
                            DataWarehouse.Controller.ArticleDeliveryController.CheckRentalArticleReturnCountsForProcessTimeless(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, rootProcess);
                        }

                        if (_sourceProcess.ProcessType == ProcessType.ManufacturingProcess)
                        {
                            int produced = 0;

                            // Produces ManufacturingArticleAmount units. The first uses the data
                            // chosen before saving; each later unit asks again, and canceling
                            // skips just that unit. The amount is then set to the number actually
                            // produced: with 3 requested and the second dialog canceled, it
                            // becomes 2.
                            for (int count = 0; count < _targetProcess.ManufacturingArticleAmount; count++)
                            {
                                bool sub_error = false;
                                if (count > 0)
                                {
                                    sub_error = SetManufacturingArticleData(_targetProcess.ManufacturingArticleSummary);
                                }
                                if (!sub_error)
                                {
                                    CreateManufacturedArticle(_sourceProcess, _targetProcess, _targetProcess.ManufacturingArticleSummary);
                                    produced++;
                                }
                            }
                            _targetProcess.ManufacturingArticleAmount = produced;
                        }

                        // Set even when some manufactured units were skipped.
                        Saved = true;
                    }
                }
                finally
                {
                    // Stops the splash screen even when an exception leaves Save.
                    SplashScreenFactory.StopSplashScreen(false);
                }
            }
        }

        /// <summary>
        /// Collects where and with which serial the next manufactured unit is created, and returns
        /// true when the user cancels a dialog. The three fields are reset first so values from a
        /// previous unit are never reused. Mass articles using serials take the storage place of
        /// the chosen serial. A storage-place dialog follows when there is still no place. Instance
        /// articles always ask for a storage place and then a serial number. A null summary returns
        /// false with all fields empty.
        /// </summary>
        private bool SetManufacturingArticleData(ArticleSummary manufacturingArticleSummary)
        {
            bool error = false;

            _manufacturingWsp = default;
            _manufacturingMassSerialNumber = default;
            _manufacturingInstanceSerialNumber = default;

            if (manufacturingArticleSummary != default)
            {
                if (manufacturingArticleSummary.ManagementType == ArticleManagementType.MassArticle)
                {
                    if (manufacturingArticleSummary.UseSerials)
                    {
                        ArticleSellingSerialHandler dialog = new ArticleSellingSerialHandler(_dataCollection, manufacturingArticleSummary) { Owner = _owner };
                        dialog.ShowDialog();
                        if (dialog.Saved)
                        {
                            _manufacturingMassSerialNumber = dialog.Serial;
                            _manufacturingWsp = _manufacturingMassSerialNumber.WarehouseStoragePlace;
                        }
                        else
                        {
                            error = true;
                        }
                    }

                    if (!error && _manufacturingWsp == default)
                    {
                        WarehouseStoragePlaceChooseHandler dialog = new WarehouseStoragePlaceChooseHandler(_dataCollection) { Owner = _owner };
                        dialog.ShowDialog();
                        if (dialog.Saved)
                        {
                            _manufacturingWsp = dialog.SelectedObject;
                        }
                        else
                        {
                            error = true;
                        }
                    }
                }
                else if (manufacturingArticleSummary.ManagementType == ArticleManagementType.Instance)
                {
                    WarehouseStoragePlaceChooseHandler dialog = new WarehouseStoragePlaceChooseHandler(_dataCollection) { Owner = _owner };
                    dialog.ShowDialog();
                    if (dialog.Saved)
                    {
                        _manufacturingWsp = dialog.SelectedObject;
                    }
                    else
                    {
                        error = true;
                    }

                    if (!error)
                    {
                        // handle serial number
                        string serialNumber = default;
                        // The text dialog reads and writes the local serialNumber through the two
                        // lambdas. Its validator rejects a number that ArticleController reports
                        // as invalid for this summary and shows the already-exists message.
                        SimpleTextHandler dialog2 = new SimpleTextHandler(_dataCollection.Configuration.TranslationCollection.GetTranslation("TitleSerialHandler"), _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSerialNumber"), () => { return serialNumber; }, s => { serialNumber = s; }, s =>
                        {
                            if (!DataWarehouse.Controller.ArticleController.ValidateArticleSerialNumber(_dataCollection, s, manufacturingArticleSummary))
                            {
                                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.GetTranslation("ErrorMessageSerialNumberAlreadyExists"));
                                return false;
                            }
                            return true;
                        }) { Owner = _owner };
                        dialog2.ShowDialog();
                        if (dialog2.Saved)
                        {
                            _manufacturingInstanceSerialNumber = serialNumber;
                        }
                        else
                        {
                            error = true;
                        }
                    }
                }
            }

            return error;
        }

        /// <summary>
        /// Creates one manufactured unit at the place chosen by SetManufacturingArticleData. Mass
        /// articles increase stock, optionally with the chosen serial. Instance articles get a new
        /// instance with the entered serial number and Built set to now. The created article takes
        /// currency, exchange factor and precalculated totals from the source process. A delivery
        /// status helper linked to the target process is then stored.
        /// </summary>
        private void CreateManufacturedArticle(Process sourceProcess, Process targetProcess, ArticleSummary manufacturingArticleSummary)
        {
            if (targetProcess != default && manufacturingArticleSummary != default)
            {
                if (manufacturingArticleSummary.ManagementType == ArticleManagementType.MassArticle)
                {
                    WarehouseStoragePlaceArticle wspa = DataWarehouse.Controller.ArticleController.IncreaseStockOfMassArticle(_dataCollection, manufacturingArticleSummary, _manufacturingWsp, _manufacturingMassSerialNumber);

                    // The purchasing data is stored only when the stock increase returned a row
                    // with an article instance.
                    if (wspa.ArticleInstance != default)
                    {
                        wspa.ArticleInstance.PurchasingCurrency = sourceProcess.Currency;
                        wspa.ArticleInstance.CurrencyExchangeFactor = sourceProcess.CurrencyExchangeFactor;
                        wspa.ArticleInstance.PurchasingPrice = sourceProcess.TotalPrecalculated;
                        wspa.ArticleInstance.PurchasingPriceNormalized = sourceProcess.TotalPrecalculatedNormalized;
                        wspa.ArticleInstance.HasChanged = true;
                        DataWarehouse.Controller.StoringProcessor.HandleStorable(wspa.ArticleInstance);
                    }

                    List<IStorableBase> productionProcessCommits = new List<IStorableBase>();

                    // Records the movement against the target process, with the target's event
                    // name as its comment.
                    productionProcessCommits.Add(new ArticleDeliveryStatusHelper()
                    {
                        Article = wspa.ArticleInstance,
                        ArticleInstanceHashcode = wspa.ArticleInstance?.Hashcode,
                        Summary = wspa.ArticleSummary,
                        TargetWarehouseStoragePlace = wspa.WarehouseStoragePlace,
                        DeliveredQuantity = -1,
                        Process = targetProcess,
                        ProcessHashcode = targetProcess.Hashcode,
                        Comment = targetProcess.EventName
                    });

                    // A serial status marked Manufactured is added only when the summary uses
                    // serials and one was chosen. It is stored and also added to the in-memory
                    // list of the current data collection.
                    if (manufacturingArticleSummary.UseSerials && _manufacturingMassSerialNumber != default)
                    {
                        SerialDeliveryStatusHelper sdsh = new SerialDeliveryStatusHelper()
                        {
                            Serial = _manufacturingMassSerialNumber,
                            ProcessHashcode = targetProcess.Hashcode,
                            RootProcessHashcode = targetProcess.RootProcessHashcode,
                            ArticleHashcode = manufacturingArticleSummary.Hashcode,
                            SourceWarehouseStoragePlace = default,
                            TargetWarehouseStoragePlace = wspa.WarehouseStoragePlace,
                            Status = SerialDeliveryStatusHelper.ActionType.Manufactured
                        };

                        productionProcessCommits.Add(sdsh);
                        DataCollection.CurrentInstance.SerialDeliveryStatusHelpers.Add(sdsh);
                    }

                    DataWarehouse.Controller.StoringProcessor.HandleStorable(productionProcessCommits);
                }
                else if (manufacturingArticleSummary.ManagementType == ArticleManagementType.Instance)
                {
                    // Uses the serial number and storage place entered for this unit.
                    ArticleInstance ai = DataWarehouse.Controller.ArticleController.IncreaseStockOfInstanceArticle(_dataCollection, manufacturingArticleSummary, _manufacturingWsp, _manufacturingInstanceSerialNumber);

                    if (ai != default)
                    {
                        ai.PurchasingCurrency = sourceProcess.Currency;
                        ai.CurrencyExchangeFactor = sourceProcess.CurrencyExchangeFactor;
                        ai.PurchasingPrice = sourceProcess.TotalPrecalculated;
                        ai.PurchasingPriceNormalized = sourceProcess.TotalPrecalculatedNormalized;
                        ai.Built = DateTime.Now;
                        ai.HasChanged = true;
                        DataWarehouse.Controller.StoringProcessor.HandleStorable(ai);
                    }

                    DataWarehouse.Controller.StoringProcessor.HandleStorable(new List<IStorableBase>() {
                        new ArticleDeliveryStatusHelper()
                        {
                            Article = ai,
                            Summary = ai.Summary,
                            ArticleInstanceHashcode = ai!=default?ai.Hashcode:null,
                            TargetWarehouseStoragePlace = ai.WarehouseStoragePlace,
                            DeliveredQuantity = -1,
                            Process = targetProcess,
                            ProcessHashcode = targetProcess.Hashcode,
                            Comment = targetProcess.EventName
                        }
                        });
                }
            }
        }

        /// <summary>
        /// Finds every ticked storage-place row whose article summary requires device check
        /// templates before goods issue and which lacks a finished check for them in the source
        /// process's protocols. A non-empty result lists the articles and asks whether to run the
        /// checks now. Yes returns whether the protocol dialog was saved. No, or nothing to check,
        /// returns true, so Save continues.
        /// </summary>
        private bool ValidatePositionsDeviceCheckBeforeGoodsIssue()
        {
            bool success = true;
            var deliveries = _articleStatusList.Where(adsh => adsh.SelectedQuantity != decimal.Zero && adsh.Summary != default && adsh.Summary.ArticleSummaryDeviceCheckTemplates.Any(t => t.DeviceCheckBeforeGoodsIssue)).ToList();
            if (deliveries.Count > 0)
            {
                // Only protocols of the source process count, and their check articles are loaded
                // before being searched.
                List<DeviceCheckProtocol> deviceCheckProtocols = _dataCollection.DeviceCheckProtocols.Where(dcp => dcp.ProcessHashcode == _sourceProcess.Hashcode).ToList();
                DeviceCheckProtocol.LoadDeviceCheckArticles(_dataCollection, deviceCheckProtocols);
                List<DeviceCheckArticle> deviceCheckTemplateAssignmentList = new List<DeviceCheckArticle>();

                foreach (ArticleDeliveryStatusHelper adsh in deliveries)
                {
                    if (adsh.Summary != default)
                    {
                        foreach (WarehouseStoragePlaceArticle warehouseStoragePlaceArticle in adsh.WarehouseStoragePlaceArticles.Where(w => w.IsSelected))
                        {
                            List<ArticleSummaryDeviceCheckTemplate> templates = new List<ArticleSummaryDeviceCheckTemplate>();
                            foreach (ArticleSummaryDeviceCheckTemplate template in adsh.Summary.ArticleSummaryDeviceCheckTemplates.Where(t => t.DeviceCheckBeforeGoodsIssue))
                            {
                                // A template counts as done when any protocol holds a finished
                                // check article for the helper's ArticleInstanceHashcode that
                                // includes this template.
                                if (!deviceCheckProtocols.Any(dcp => dcp.DeviceCheckArticles.Any(dca => dca.IsDone && dca.ArticleInstance?.Hashcode == adsh.ArticleInstanceHashcode && dca.ArticleSummaryDeviceCheckTemplates.Contains(template))))
                                {
                                    templates.Add(template);
                                }
                            }

                            // A row gets a check article only for the templates still missing.
                            if (templates.Count > 0)
                            {
                                var deviateArticle = DataWarehouse.Controller.DeviceCheckController.CreateDeviceCheckArticle(_dataCollection, warehouseStoragePlaceArticle.ArticleInstance, templates);
                                deviceCheckTemplateAssignmentList.Add(deviateArticle);
                            }
                        }
                    }
                }

                if (deviceCheckTemplateAssignmentList != null && deviceCheckTemplateAssignmentList.Count() > 0)
                {
                    StringBuilder messageDeviceCheckBeforeGoodsIssue = new StringBuilder();

                    deviceCheckTemplateAssignmentList.ForEach(atv =>
                    {
                        messageDeviceCheckBeforeGoodsIssue.AppendLine(atv.ArticleInstance.ArticleNumber + " " + atv.ArticleInstance.Summary.Name);
                    });

                    string noteMessage;

                    // Picks the single or plural message text depending on how many articles need
                    // checks.
                    if (deviceCheckTemplateAssignmentList.Count() == 1)
                    {
                        noteMessage = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NoteDeviceCheckBeforeGoodsIssueSingle"), messageDeviceCheckBeforeGoodsIssue);
                    }
                    else
                    {
                        noteMessage = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NoteDeviceCheckBeforeGoodsIssueMulti"), messageDeviceCheckBeforeGoodsIssue);
                    }

                    if (PopupControls.YesNoDialogue(_owner, DataCollection.CurrentInstance.Configuration, noteMessage, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DeviceCheckBeforeGoodsIssue")) == MessageBoxResult.Yes)
                    {
                        DeviceCheckProtocolHandler deviceCheckProtocolHandler = new DeviceCheckProtocolHandler(_dataCollection, deviceCheckTemplateAssignmentList, _sourceProcess.Hashcode) { Owner = _owner };
                        deviceCheckProtocolHandler.ShowDialog();
                        success = deviceCheckProtocolHandler.Saved;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Edits a copy of the workflow in a child dialog. The stored list is replaced only when
        /// that dialog was saved; it reaches the process in Save.
        /// </summary>
        private void CommandTrackingNumbersExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                TrackingNumberOverviewHandler handler = new TrackingNumberOverviewHandler(_dataCollection, _trackingIdentifiers) { Owner = this };
                handler.ShowDialog();

                if (handler.Saved)
                {
                    _trackingIdentifiers = handler.TrackingIdentifiers;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The splash screen shown during loading is stopped once the window is shown, then the
        /// window is brought to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Detaches the handler from every helper, so later changes to those helpers no longer call
        /// into the closed window. Then the owner window gets focus back.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (_articleStatusList != default)
                {
                    foreach (ArticleDeliveryStatusHelper deliveryStatus in _articleStatusList)
                    {
                        deliveryStatus.PropertyChanged -= ArticleDeliveryStatusHelper_PropertyChanged;
                    }
                }
                if (Owner != default)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {

        }

        /// <summary>
        /// Re-filters from the full list; see FilterDataGrid for how the two checkboxes interact.
        /// </summary>
        private void CheckBoxHideFullyDisposed_Checked(object sender, RoutedEventArgs e)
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
        /// Same filtering as the fully-disposed checkbox.
        /// </summary>
        private void CheckBoxHideHelperPositions_Checked(object sender, RoutedEventArgs e)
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
    }
}
