/*
 * Drives a WPF window in which the articles of a target process are confirmed as received or
 * returned, optionally in a receiving session shared by several users. The constructor stores the
 * data collection, the options and the processes, then runs Initialize (filters and scanner
 * inputs), InitializeDataGrids (column setup, the process list, then FillDataGrid), the command
 * bindings and the translation, in that order. FillDataGrid builds the article status list of the
 * target process, prepares and filters it, then attaches the additional source processes and runs
 * the session handling for each source process. In session mode a dispatcher timer calls
 * SyncSession every five seconds.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Extensions.DependencyInjection;

namespace IxriNo.Visuals.Handler {
    /// <summary>
    /// Interaktionslogik für ProcessSupplyArticleReceiptReturnHandler.xaml
    /// </summary>
    public partial class ProcessSupplyArticleReceiptReturnHandler : Window {
        /// <summary>
        /// Process whose articles are listed for confirmation. FillDataGrid reads it, so the
        /// constructor assigns it before InitializeDataGrids runs. When it is null, the controls
        /// are translated as for a rental process.
        /// </summary>
        public Process TargetProcess { get; set; }
        /// <summary>
        /// Main source process. It heads the list built by _allSourceProcesses, and a delivery-note
        /// source with a parent transport package also presets the target warehouse.
        /// </summary>
        public Process SourceProcess { get; set; }

        private Window _owner;
        private readonly DataCollection _dataCollection;
        /// <summary>
        /// Conversion options, which may be null. When they are null, no receiving session, no
        /// additional source processes and no warehouse filter apply.
        /// </summary>
        private ConvertProcessOptions _options;
        private ProcessVariation _targetVariation;

        /// <summary>
        /// True only when the global ReceiptWithMultipleUser setting and the options'
        /// UseReceivingSession flag are both set. It picks the Cancel caption and decides whether
        /// the sync timer starts.
        /// </summary>
        private bool _useReceivingSession = false;

        private bool _shortenWorkingDays = false;
        private PreparingArticleDeliveryStatusHelperSession _currentSession;
        private List<ArticleDeliveryStatusHelper> _articleStatusList;
        private Dictionary<ArticleInstance, ArticleCondition> _preCreatedArticleConditions;
        /// <summary>
        /// Created and started only in session mode, where it ticks SyncSession every five seconds;
        /// otherwise it stays null.
        /// </summary>
        private DispatcherTimer _dispatcherTimer;
        private bool _isSavingSession = false;

        /// <summary>
        /// Builds a new list on each read: SourceProcess first if it is set, then the options'
        /// additional source processes. The list is empty when neither exists, and adding to it
        /// changes neither the property nor the options.
        /// </summary>
        private List<Process> _allSourceProcesses {
            get {
                var processes = new List<Process>();
                if(this.SourceProcess != null) {
                    processes.Add(this.SourceProcess);
                }

                if(this._options != null && this._options.AdditionalSourceProcesses != null) {
                    processes.AddRange(this._options.AdditionalSourceProcesses);
                }

                return processes;
            }
        }

        public bool Saved { get; private set; }
        public TransportPackage TransportPackage { get; set; }

        public const string DATAGRID_TEMPLATE_COLUMN_POSITION_NAME = "DataGridTemplateColumnPositionName";

        private bool _preventFilterEvents = false;

        private List<WarehouseStoragePlaceArticle> _backupQuantities = new List<WarehouseStoragePlaceArticle>();

        #region Commands
        /// <summary>
        /// Befehl zum Bearbeiten der Laufzeit
        /// </summary>
        public RoutedCommand CommandEditMileage = new RoutedCommand();

        /// <summary>
        /// Befehl zum Bearbeiten des Artikelzustandes
        /// </summary>
        public RoutedCommand CommandEditArticleCondition = new RoutedCommand();

        /// <summary>
        /// Befehl zum Entfernen einer neuen Seriennummer
        /// </summary>
        public RoutedCommand CommandRemoveNewSerial = new RoutedCommand();

        /// <summary>
        /// Befehl zum Speichern des Anlagevorganges
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// Befehl zum Abbrechen des Anlagevorganges
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        #endregion

        public ProcessSupplyArticleReceiptReturnHandler(Window owner, DataCollection dataCollection, Process targetProcess, ProcessVariation targetVariation, Process sourceProcess, ConvertProcessOptions options) {
            InitializeComponent();
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._options = options;
            if(this._options != null) {


                // A UseReceivingSession request in the options is honoured only when the global
                // ReceiptWithMultipleUser setting allows receipts by several users.
                if(IxriNo.DataWarehouse.DataCollection.CurrentInstance.IxriNoSettings.ReceiptWithMultipleUser) {
                    this._useReceivingSession = this._options.UseReceivingSession;
                }

                // Outside session mode the user border is hidden and its grid row is set to zero
                // height, so no blank space is left; the pause-refresh and release checkboxes are
                // hidden too.
                if(!this._useReceivingSession) {
                    this.BorderUser.Visibility = Visibility.Collapsed;
                    this.RowDefinitionUser.Height = new GridLength(0);
                    this.CheckBoxPauseRefresh.Visibility = Visibility.Collapsed;
                    this.CheckBoxReleaseAcceptance.Visibility = Visibility.Collapsed;
                }

            }
            // Target, variation and source must be stored before Initialize and
            // InitializeDataGrids, because InitializeDataGrids ends in FillDataGrid, which reads
            // TargetProcess and the source processes.
            this._targetVariation = targetVariation;
            this.TargetProcess = targetProcess;
            this.SourceProcess = sourceProcess;
            Initialize();
            InitializeDataGrids();

            // Automatic retrieval is hidden for purchase processes; TranslateControls also gives
            // them a different quantity button caption.
            if(this.TargetProcess != null && this.TargetProcess.ProcessType.Value == "PURCHASEPROCESS") {
                this.BorderAutomaticRetreivalButton.Visibility = Visibility.Collapsed;
                this.AutomaticRetreivalButton.Visibility = Visibility.Collapsed;
            }

            // The warehouse preset applies only to a delivery-note source that belongs to a
            // transport package, identified by its parent package hashcode.
            if(this.SourceProcess != null && this.SourceProcess.ProcessVariation == ProcessVariation.DeliveryNote && !string.IsNullOrEmpty(this.SourceProcess.ParentTransportPackageHashcode)) {

                // The shipment is the first one holding a package with that hashcode. The package
                // itself is looked up directly by hashcode, and TransportPackage stays unchanged
                // when that lookup yields null.
                var transportShipment = _dataCollection.TransportShipments.FirstOrDefault(ts => ts.TransportPackages.Any(tp => tp.Hashcode == this.SourceProcess.ParentTransportPackageHashcode));
                var package = _dataCollection.TransportPackages[this.SourceProcess.ParentTransportPackageHashcode];
                if(package != null) {
                    this.TransportPackage = package;
                }
                if(transportShipment != null && transportShipment.TargetWarehouse != null) {
                    this.BarcodeTargetWarehouseStoragePlaceComboBox.ComboBoxWarehouses.SelectedItem = transportShipment.TargetWarehouse;
                }

                // Lagerfilter auf das Ziellagerverschieben setzen
                if(options != null && options.FilterWarehouse != null) {
                    // Assigned after the shipment's warehouse, so an explicit FilterWarehouse in
                    // the options wins over it.
                    this.BarcodeTargetWarehouseStoragePlaceComboBox.ComboBoxWarehouses.SelectedItem = options.FilterWarehouse;
                }
            }

            HandleCommandBindings();

            // Without a target process the labels are translated as for a rental process, which
            // for example selects the QuantityRetrieval caption rather than QuantityReceival.
            if(this.TargetProcess == null) {
                TranslateControls(ProcessType.RentalProcess, targetVariation);
            } else {
                TranslateControls(this.TargetProcess.ProcessType, targetVariation);
            }

            if(this._useReceivingSession) {
                this._dispatcherTimer = new DispatcherTimer();
                this._dispatcherTimer.Tick += new EventHandler(SyncSession);
                // TimeSpan(0, 0, 5) reads as hours, minutes and seconds, giving a five-second
                // tick.
                this._dispatcherTimer.Interval = new TimeSpan(0, 0, 5);
                this._dispatcherTimer.Start();
            }
        }

        /// <summary>
        /// Intialisiert
        /// </summary>
        public void Initialize() {
            // Reset on each call, so conditions created in an earlier run are dropped.
            _preCreatedArticleConditions = new Dictionary<ArticleInstance, ArticleCondition>();
            // The trade filter lists trades sorted by name, and ToList fixes that order at this
            // moment.
            FilterComboBoxTrade.ItemsSource = _dataCollection.Trades.OrderBy(t => t.Name).ToList();

            BarcodeInputPieces.Initialize(_dataCollection);
            // The pieces and serials scanners each get the data collection and their own EnterText
            // handler. Quantity input is turned off for the serial scanner, so a scanned serial
            // carries no quantity.
            BarcodeInputPieces.EnterText += this.HandleBarcodeInputPieces;
            BarcodeInputSerials.Initialize(_dataCollection);
            BarcodeInputSerials.EnterText += this.BarcodeInputSerials_EnterText;
            BarcodeInputSerials.DisableQuantityInput();

            BarcodeTargetWarehouseStoragePlaceComboBox.ItemsSource = _dataCollection.GetOrderedWarehouseStoragePlaces().ToList();

            ProcessChooseUserControl.Initialize(this, _dataCollection, false);
            ProcessChooseUserControl.ImageChooseProcess.Click += this.ImageChooseProcess_MouseLeftButtonUp;

            // The sound checkbox starts from the configured PlaySounds value.
            this.CheckBoxPlaySounds.IsChecked = _dataCollection.Configuration.PlaySounds;
        }

        /// <summary>
        /// Verabreitet Befehlsverknüpfungen
        /// </summary>
        public void HandleCommandBindings() {
            // Each of these commands gets Executed and CanExecute handlers and is assigned to its
            // button, so WPF disables the button whenever CanExecute reports false.
            CommandBinding generateClientOrderCommandBind = new CommandBinding(CommandEditArticleCondition, CommandEditArticleCondition_Executed, CommandEditArticleCondition_CanExecute);
            this.CommandBindings.Add(generateClientOrderCommandBind);
            this.ButtonEditArticleCondition.Command = CommandEditArticleCondition;

            CommandBinding commandEditMileageBind = new CommandBinding(CommandEditMileage, CommandEditMileage_Executed, CommandEditMileage_CanExecute);
            this.CommandBindings.Add(commandEditMileageBind);
            this.ButtonEditMileage.Command = CommandEditMileage;

            CommandBinding commandCommandRemoveNewSerialBind = new CommandBinding(CommandRemoveNewSerial, CommandRemoveNewSerial_Executed, CommandRemoveNewSerial_CanExecute);
            this.CommandBindings.Add(commandCommandRemoveNewSerialBind);
            this.ButtonRemoveSerial.Command = CommandRemoveNewSerial;

            // The Save and Cancel bindings have no CanExecute handler, so WPF treats them as
            // executable whenever the binding is reached.
            CommandBinding commandSaveBind = new CommandBinding(CommandSave, SaveButton_Click);
            this.CommandBindings.Add(commandSaveBind);
            this.SaveButton.Command = CommandSave;

            CommandBinding commandCancelBind = new CommandBinding(CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(commandCancelBind);
            this.CancelButton.Command = CommandCancel;

            // Ctrl+S and Ctrl+Enter both trigger Save and Escape triggers Cancel, through the same
            // commands as the buttons.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #region ControlEvents
        /// <summary>
        /// Überprüft, ob der Befehl zum Bearbeiten des Artikelzusatnes verwendet werden kann
        /// </summary>
        /// <remarks>Referenz ExecutedRoutedEventHandler - Signatur</remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandEditArticleCondition_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Enabled only when exactly one row is selected and it is a
            // WarehouseStoragePlaceArticle with an ArticleInstance. For example, two selected
            // rows, or a row without an instance, disable the button.
            e.CanExecute = DataGridWarehouseStoragePlaceArticles.SelectedItems.Count == 1 && this.DataGridWarehouseStoragePlaceArticles.SelectedItem is WarehouseStoragePlaceArticle item && item.ArticleInstance != null;
        }

        /// <summary>
        /// Überprüft, ob der Befehl zum Bearbeiten der Laufzeit verwendet werden kann
        /// </summary>
        /// <remarks>Referenz ExecutedRoutedEventHandler - Signatur</remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandEditMileage_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Same rule as for editing the article condition: one selected storage-place article
            // that has an ArticleInstance.
            e.CanExecute = DataGridWarehouseStoragePlaceArticles.SelectedItems.Count == 1 && this.DataGridWarehouseStoragePlaceArticles.SelectedItem is WarehouseStoragePlaceArticle item && item.ArticleInstance != null;
        }

        /// <summary>
        /// Überprüft, ob ein Befehl zum Entfernen der neuen Seriennummer angestoßen werden kann
        /// </summary>
        /// <remarks>Referenz ExecutedRoutedEventHandler - Signatur</remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandRemoveNewSerial_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Only a single selected serial whose content is not yet stored can be removed;
            // selecting a stored serial keeps the button disabled.
            e.CanExecute = DataGridSerials.SelectedItems.Count == 1 && this.DataGridSerials.SelectedItem is SelectionHelper<Serial> item && !item.Content.IsStored;
        }
        #endregion

        #region Logic

        #region Translation

        /// <summary>
        /// Übersetzt alle Controls auf dem Formular
        /// </summary>
        private void TranslateControls(ProcessType type, DataWarehouse.Models.Enum.ProcessVariation variation) {
            // Culture setup runs first; then the translator for this data collection translates
            // each control by its code.
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);

            // Fenstertitel
            translator.TranslateWindow(this, "TitleArticleReceiptHandler");

            // Auffrag
            translator.TranslateLabel(this.LabelDeliveryNoteNumber, "FormDeliveryNoteNumber");
            translator.TranslateLabel(this.LabelCommentary, "FormComment");

            translator.TranslateLabel(this.LabelProcesses, "FormProcesses");
            translator.TranslateLabel(this.ProcessChooseUserControl.LabelProcess, "FormAddProcess");
            this.ProcessChooseUserControl.ImageChooseProcess.ToolTip = translator.TranslateCode("InfoCollectAcceptance");
            this.InfoNoticeAddProcess.ToolTip = translator.TranslateCode("InfoCollectAcceptance");

            translator.TranslateLabel(this.LabelUser, "FormUserInReceipt");
            translator.TranslateToolTip(this.InfoNoticeUser, "InfoReceiptUser");
            translator.TranslateLabel(this.Headline, "FormConfirmReceipt");

            this.FilterTextBoxSearch.TranslateControls(this._dataCollection);
            translator.TranslateCheckbox(this.CheckBoxHideFullyReceived, "HideFullyReceivedAndNotDelivered");
            translator.TranslateCheckbox(this.CheckBoxHideHelperPositions, "CheckBoxHideHelperPositions");
            translator.TranslateToolTip(this.FilterComboBoxTrade, "ToolTipArticleFilterTradeComboBox");
            translator.TranslateLabel(this.SubHeadline, "FormChooseArticles");
            translator.TranslateCheckbox(this.CheckBoxPauseRefresh, "PauseAutomaticRefresh");

            // For return deliveries the title and headline are translated again with return codes.
            // This must come after the receipt codes above, which it overwrites.
            if(variation.Value == "RETURNDELIVERY") {
                translator.TranslateWindow(this, "TitleArticleReturnHandler");
                translator.TranslateLabel(this.Headline, "FormConfirmReturn");


            }
            translator.TranslateCheckbox(this.CheckBoxReleaseAcceptance, "ReleaseReceipt");
            translator.TranslateButton(this.SaveButton, "CreateReceipt");

            // In session mode the Cancel button is captioned ButtonClose, otherwise ButtonCancel.
            if(this._useReceivingSession) {
                translator.TranslateButton(this.CancelButton, "ButtonClose");
            } else {
                translator.TranslateButton(this.CancelButton, "ButtonCancel");
            }

            // POSITION
            translator.TranslateButton(this.AutomaticRetreivalButton, "ButtonAutomaticRetreival");
            // Purchase processes get the QuantityReceival caption, and all other types get
            // QuantityRetrieval.
            if(type == ProcessType.PurchaseProcess) {
                translator.TranslateButton(this.QuantityRetreivalButton, "QuantityReceival");
            } else {
                translator.TranslateButton(this.QuantityRetreivalButton, "QuantityRetrieval");
            }

            // SERIAL
            translator.TranslateCheckbox(this.CheckBoxSelectAllSerials, "SelectAll");
            translator.TranslateButton(this.ButtonRemoveSerial, "ButtonDelete");

            translator.TranslateCheckbox(this.CheckBoxPlaySounds, "CheckBoxPlaySounds", "ToolTipCheckBoxPlaySounds");
            translator.TranslateButton(this.ButtonEditMileage, "ButtonEditMileage");
        }

        #endregion

        #region Initialisation

        /// <summary>
        /// Initialisiert die Datagrid der Seiten
        /// </summary>
        private void InitializeDataGrids() {
            // The positions columns are cleared and rebuilt from
            // ProcessConvertToReceiptNoteColumns. Only then is the selected-quantity column
            // inserted at index 0, so it shows first.
            this.DataGridPositions.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.ProcessConvertToReceiptNoteColumns, true);

            var GridSelectedQuantityColumn = DataGridFactory.CreateCustomizedCellStyleColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridSelectedQuantity"), (Style)this.FindResource("DataGridStyleColumnDeliveryPositionCheckbox"));
            DataGridPositions.Columns.Insert(0, GridSelectedQuantityColumn);

            var columnArticleNumber = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridArticleNumber"), "ArticleInstance.ArticleNumber");
            var columnSerialNumber = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridSerialNumber"), "ArticleInstance.SerialNumber");
            var columnScanCodes = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridScanCodes"), "ArticleInstance.ScanCodesColumn");
            // The confirm column binds IsSelected and IsSelectable, and Checkbox_Changed is passed
            // as both event handlers, so checking and unchecking reach the same method.
            var columnConfirm = DataGridFactory.CreateCheckBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridConfirmReceipt"), "IsSelected", "IsSelectable", new RoutedEventHandler(Checkbox_Changed), new RoutedEventHandler(Checkbox_Changed));
            var columnSetBroken = DataGridFactory.CreateCheckBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridIsBroken"), "IsBroken");
            var columnWarehouseStoragePlace = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridDefaultStoragePlace"), "ArticleInstance.DefaultWarehouseStoragePlace");

            // The target storage place uses a template column with "." as its path, which in a WPF
            // binding means the row item itself.
            var columnPositionName = DataGridFactory.CreateBoundTemplateColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridTargetStoragePlace"), "DataGridTemplateColumnReceiptTargetStoragePlace", ".");
            var columnMileage = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridMileage"), "ArticleInstance.Mileage");


            // Storage-place article columns appear in this order: confirm, broken, serial, scan
            // codes, article number, default place, target place, mileage.
            DataGridWarehouseStoragePlaceArticles.Columns.Add(columnConfirm);
            DataGridWarehouseStoragePlaceArticles.Columns.Add(columnSetBroken);
            DataGridWarehouseStoragePlaceArticles.Columns.Add(columnSerialNumber);
            DataGridWarehouseStoragePlaceArticles.Columns.Add(columnScanCodes);
            DataGridWarehouseStoragePlaceArticles.Columns.Add(columnArticleNumber);
            DataGridWarehouseStoragePlaceArticles.Columns.Add(columnWarehouseStoragePlace);
            DataGridWarehouseStoragePlaceArticles.Columns.Add(columnPositionName);
            DataGridWarehouseStoragePlaceArticles.Columns.Add(columnMileage);

            // The serial grid starts with an unlabelled selection checkbox and a broken checkbox
            // bound to Content.IsBroken, followed by the configured SerialChooseColumns.
            DataGridSerials.Columns.Add(DataGridFactory.CreateCheckBoxColumn("", "IsSelected", "IsSelectable"));
            DataGridSerials.Columns.Add(DataGridFactory.CreateCheckBoxColumn(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("GridIsBroken"), "Content.IsBroken"));
            DataGridControls.RenderDataGridColumns(this.DataGridSerials, _dataCollection.Configuration.SerialChooseColumns, true);


            // Columns must exist before the process list and the data are filled, so these calls
            // come last.
            FillListViewProcesses();

            FillDataGrid();
        }
        #endregion


        /// <summary>
        /// Füllt die DataGrid
        /// </summary>
        public void FillDataGrid() {
            // The status list of the target process is built first and then replaced by its
            // prepared form; FilterDataGrid then shows the result.
            _articleStatusList = GetArticleStatusList(this.TargetProcess);

            _articleStatusList = PrepareArticleStatusList(this.TargetProcess, _articleStatusList);

            FilterDataGrid();

            // Additional source processes from the options are attached only after the grid
            // already holds the target's status list.
            if(_options != null && _options.AdditionalSourceProcesses != null) {
                foreach(var item in _options.AdditionalSourceProcesses) {
                    AddProcess(item,true);
                }
            }
            // Diese Methode muss für jeden Vorgang aufgerufen werden
            this._allSourceProcesses.ForEach(p => {
                HandleProcessForAdshSession(p);
            });
        }
        #endregion
    }
}
