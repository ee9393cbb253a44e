/*
 * Implements a WPF window that creates or edits a short-form process: customer and supplier with
 * editable contact fields, loading and unloading addresses, supplier vehicle and driver, article
 * positions, status, documents, images, connected processes and a rentability bar chart. Both
 * constructors run Initialize, which builds the controls, translations, command bindings and combo
 * boxes. The edit constructor then calls AugmentForm, which loads the process and copies it into
 * the form and into the shared _customer, _supplier and _positions fields. Customer, supplier and
 * positions are kept in those fields until Save copies them into the process; address and vehicle
 * choices are written to _process at once. Export, order and email commands all save first and act
 * only on success. On load the window locks the process or turns read-only if someone else holds
 * the lock; on close it releases its own lock, refreshes the main tabs and clears the button
 * commands.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ShortProcessHandler.xaml
    /// </summary>
    public partial class ShortProcessHandler : Window, IStorableHandler<Process>, IStorableHandlerUserControl<Process>, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared data store handed to every controller and dialog opened from this window. It also
        /// supplies the Processes list used by the duplicate-identifier check, the configuration
        /// with its translations, and the current user for rights and history.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Taken from ControlTranslator.Instance in Initialize before TranslateControls runs. The
        /// reset methods use it again to put the "choose person" placeholder back into the customer
        /// and supplier boxes.
        /// </summary>
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Type, variation and client are fixed at construction. SaveGeneral uses them to pick the
        /// number range for a generated identifier, and TabGeneralIsValid uses them to decide which
        /// existing identifiers count as duplicates.
        /// </summary>
        private ProcessType _processType;
        private ProcessVariation _processVariation;
        private Client _client;
        /// <summary>
        /// The process being edited. The create constructor builds a fresh one; AugmentForm
        /// replaces it with the passed process; SaveFullProcess builds one if it is still null.
        /// Address and vehicle handlers write into it directly, so those edits land on the object
        /// before any save.
        /// </summary>
        private Process _process;
        /// <summary>
        /// Working set of positions shown in the grid. Initialize creates it with the position
        /// indexes registered, and AugmentFormTabGeneral replaces it with the process's own
        /// dictionary. SavePositions merges it into process.Positions on save.
        /// </summary>
        private IndexedStorableDictionary<Position> _positions;
        /// <summary>
        /// Positions the user deleted in the grid, each kept once. SavePositions removes them from
        /// process.Positions and hands the list over as RemovedPositions, so storage can also drop
        /// them.
        /// </summary>
        private List<Position> _removedPositions;
        /// <summary>
        /// Passed into SaveGeneral and SaveDetailsDocuments. When a new identifier must be
        /// generated, SaveGeneral looks up the number range itself and reserves the number through
        /// that lookup.
        /// </summary>
        private GenericNumber _genericNumber;

        private Dictionary<String, RoutedCommand> _commandCollection;
        private Dictionary<String, Binding> _bindingCollection;

        /// <summary>
        /// Currently chosen customer. It may be a ProcessPersonCopy stored with the process, whose
        /// SourceHashcode points at the master person record. The edit, order and position commands
        /// resolve the master record through that hashcode.
        /// </summary>
        private Person _customer;
        /// <summary>
        /// Currently chosen supplier, with the same copy-or-master rule as _customer. The order
        /// commands match supplies against its master hashcode, and the vehicle commands load that
        /// person's vehicles.
        /// </summary>
        private Person _supplier;
        /// <summary>
        /// Backing field for Labels. The setter raises PropertyChanged so the chart axis binding
        /// picks up a new array.
        /// </summary>
        private String[] _labels;
        /// <summary>
        /// Created in Initialize. LockWindow and ReleaseWindow use it to check, take and release
        /// the edit lock on _process.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// True only after LockWindow took the lock itself. ReleaseWindow checks it, so closing a
        /// window opened read-only never releases a lock held by another user.
        /// </summary>
        private Boolean _lockedByMe;

        #region Notify Property

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. The empty default name tells WPF
        /// bindings that every property may have changed.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region IStorableHandler<Template>

        /// <summary>
        /// Set after a successful Save button, Apply, the Yes answer on closing, or
        /// PurchaseOrderExecuted. Callers read it after ShowDialog, and Window_Closing skips its
        /// save question while it is true.
        /// </summary>
        public Boolean Saved { get; private set; }

        /// <summary>
        /// Set by SaveFullProcess only when an already stored process was saved. Window_Closing
        /// passes it to ProcessHandler.ForceNotice after a Yes answer.
        /// </summary>
        public Boolean CheckForcedEditNotesOnExit { get; private set; }

        /// <summary>
        /// Returns the _process field. Exception logging and the order, export and email paths read
        /// the edited process through this property.
        /// </summary>
        public Process CurrentStorable { get { return _process; } }

        #endregion

        #region IReadOnlyForm

        /// <summary>
        /// Changed only through EnableReadOnlyForm. CanSave, CanEditCustomer, CanEditSupplier and
        /// Window_Closing read it to block saving, editing and the closing question.
        /// </summary>
        public Boolean IsReadOnly { get; private set; }

        #endregion IReadOnlyForm

        #region "Command & Binding"

        /// <summary>
        /// Each command here is a per-window RoutedCommand. HandleCommandBindings binds it to a
        /// handler and an optional CanExecute check on this window, then assigns it to its button.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Apply saves without closing. HandleCommandBindings also maps it to Ctrl+S, while Save is
        /// mapped to Ctrl+Return and Cancel to Escape.
        /// </summary>
        public RoutedCommand CommandApply = new RoutedCommand();

        public RoutedCommand CommandSelectCustomer = new RoutedCommand();
        public RoutedCommand CommandEditCustomer = new RoutedCommand();

        public RoutedCommand CommandSelectSupplier = new RoutedCommand();
        public RoutedCommand CommandEditSupplier = new RoutedCommand();

        /// <summary>
        /// Add, edit and delete act on _positions and the grid only. Nothing reaches the process
        /// until SavePositions runs during a save.
        /// </summary>
        public RoutedCommand CommandAddPosition = new RoutedCommand();
        public RoutedCommand CommandEditPosition = new RoutedCommand();
        public RoutedCommand CommandDeletePosition = new RoutedCommand();

        public RoutedCommand CommandSelectSupplierVehicle = new RoutedCommand();
        public RoutedCommand CommandEditSupplierVehicle = new RoutedCommand();

        /// <summary>
        /// Every print command is bound to a handler that saves and then calls a ProcessUserControl
        /// export with mode 1. The PDF commands below pass mode 0 to the same export methods.
        /// </summary>
        public RoutedCommand CommandExportPrintProcess = new RoutedCommand();
        public RoutedCommand CommandExportPrintPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintSummarizedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintGroupedBySubGroupAndTradePackingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintGroupedByTragePackagingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintNonGroupedPackagingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintRapport = new RoutedCommand();
        public RoutedCommand CommandExportPrintDeviceChecks = new RoutedCommand();

        public RoutedCommand CommandExportPdfProcess = new RoutedCommand();
        public RoutedCommand CommandExportPdfPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfSummarizedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfGroupedByTragePackagingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfNonGroupedPackagingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfRapport = new RoutedCommand();
        public RoutedCommand CommandExportPdfDeviceChecks = new RoutedCommand();
        /// <summary>
        /// Bound to ButtonExportEmail_Click, which writes the process PDF with mode 0 and attaches
        /// it to a mail.
        /// </summary>
        public RoutedCommand CommandExportEmail = new RoutedCommand();

        #endregion "Command & Binding"

        #region Rentability

        /// <summary>
        /// Each list holds one value, refilled by RefreshRentabilityAchses. The RowSeries built in
        /// InitializeRentability hold these same instances, so Clear and Add update the chart
        /// without rebuilding the series.
        /// </summary>
        public ChartValues<double> _turnoverValues = new ChartValues<double>();
        public ChartValues<double> _costsValues = new ChartValues<double>();
        public ChartValues<double> _totalMargeValues = new ChartValues<double>();

        #endregion Rentability

        #region Constructors & Clean Up

        /// <summary>
        /// Constructor for a new process. Initialize runs first because it calls
        /// InitializeComponent and sets the fields that are copied onto the new process below.
        /// </summary>
        public ShortProcessHandler(DataCollection dataCollection, ProcessType processType, ProcessVariation processVariation, Client client)
        {
            Initialize(dataCollection, processType, processVariation, client);

            // The new process takes the constructor's type, variation and client. It is flagged as
            // loaded together with its positions because it exists only in memory.
            _process = new Process();
            _process.IsLoaded = true;
            _process.PositionsLoaded = true;
            _process.ProcessType = _processType;
            _process.ProcessVariation = _processVariation;
            _process.Client = _client;
        }

        /// <summary>
        /// Constructor for an existing process. The form is filled from the process after
        /// Initialize has built all controls.
        /// </summary>
        public ShortProcessHandler(DataCollection dataCollection, Process process)
        {
            Initialize(dataCollection, process.ProcessType, process.ProcessVariation, process.Client);
            AugmentForm(process);
            // The title is set again here because Initialize translated it while _process was
            // still null.
            Title = ProcessHandler.TranslateTitle(dataCollection, process);
        }

        #endregion

        /// <summary>
        /// Loads the process and copies it into every tab. The constructor calls it, and
        /// PurchaseOrderExecuted calls it again after creating an order. The finally block closes
        /// the splash screen even if loading throws.
        /// </summary>
        public void AugmentForm(Process process)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                _process = process;
                // Load fills the stored data first, so AugmentAll and the tab fillers below read a
                // complete process.
                _process.Load();
                _process.AugmentAll(_dataCollection, null);

                AugmentFormTabGeneral(process);
                AugmentFormTabDetailsDocuments(process);

                //tab history
                ImageUserControl.Images = process.Images;

                // For a process in a root group, the filter runs with only the root hashcode list
                // set. It queries the processes that share that root before the connected list is
                // built from _dataCollection.Processes.
                if (!String.IsNullOrEmpty(process.RootProcessHashcode))
                {
                    Int32 maxRows;
                    ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false,
                        null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                        0, null, null, null, null,
                        new List<String>() { process.RootProcessHashcode },
                        null,
                        null, null, out maxRows);
                }

                // Processes with an empty root hashcode are excluded. A process with no root
                // therefore shows an empty list, rather than every other process that also has no
                // root. The process itself is listed when it is in the collection.
                ConnectedProcessesUserControl.DisplayProcesses(_dataCollection.Processes.Where(p => !String.IsNullOrEmpty(p.RootProcessHashcode) && p.RootProcessHashcode == process.RootProcessHashcode).ToList());
                ConnectedOrdersTabUserControl.AugmentForm(process);
                // The null-conditional yields null for a missing address, which shows as an empty
                // text box.
                TextBoxLoading.Text = _process.LoadingAddress?.ToString();
                TextBoxUnloading.Text = _process.UnloadingAddress?.ToString();

                //tab other
                if (process.ProcessStatus != null && ComboBoxStatus.Items.Contains(process.ProcessStatus))
                {
                    // A status is selected only if it is among the entries loaded from
                    // ProcessStatus.GetStati in Initialize; otherwise the combo keeps its current
                    // selection.
                    ComboBoxStatus.SelectedItem = process.ProcessStatus;
                }
                // A process without a shipping status shows None. SaveGeneral writes None back as
                // well when nothing is selected.
                if (process.ProcessShippingStatus != null)
                {
                    ComboBoxShippingStatus.SelectedItem = process.ProcessShippingStatus;
                }
                else
                {
                    ComboBoxShippingStatus.SelectedItem = ProcessShippingStatus.None;
                }



                // The history list shows shipping-status entries for this process's hashcode, and
                // users cannot switch history recording on from here.
                HistoryUserControl.OwnerHashcode = _process.Hashcode;
                HistoryUserControl.ParticipatorType = HistoryParticipatorType.ProcessShippingStatus;
                HistoryUserControl.IsHistoryEnableable = false;

                // ExportLocked disables the three export buttons. CanExport checks the same flag,
                // so the commands and keyboard routes are blocked too.
                ButtonExportEmail.IsEnabled = !_process.ExportLocked;
                ButtonExportPdf.IsEnabled = !_process.ExportLocked;
                ButtonExportPrint.IsEnabled = !_process.ExportLocked;
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Fills identifier, external identifier, date, customer, supplier and positions. Apply and
        /// PurchaseOrderExecuted call it again after saving, so a generated identifier and the
        /// stored positions reappear.
        /// </summary>
        private void AugmentFormTabGeneral(Process process)
        {
            TextBoxIdentifier.Text = process.Identifier;
            TextBoxExternalProcessIdentifier.Text = process.ExternalIdentifier;
            DatePickerDate.SelectedDate = process.Date;


            // Customer and supplier come from the process's Person and Person2. The Augment
            // methods store the values into _customer and _supplier again and render the fields.
            _customer = process.Person;
            AugmentCustomerForm(_customer, false);
            _supplier = process.Person2;
            AugmentSupplierForm(_supplier, false);

            // From here on, the grid and the delete command work on the process's own position
            // dictionary.
            _positions = process.Positions;
            AugmentPositionsForm(_positions);
        }

        /// <summary>
        /// Copies both detail texts and the document list; SaveDetailsDocuments writes them back in
        /// the same order.
        /// </summary>
        private void AugmentFormTabDetailsDocuments(Process process)
        {
            TextBoxDetails.Text = process.EventDetails;
            TextBoxDetails2.Text = process.EventDetails2;
            DocumentUserControl.Documents = process.Documents;
        }

        /// <summary>
        /// Shared setup for both constructors. InitializeComponent must come first because every
        /// later step touches XAML controls. The translator must exist before TranslateControls,
        /// and the position dictionary before the grid and combo setup, as the comment below notes.
        /// </summary>
        private void Initialize(DataCollection dataCollection, ProcessType processType, ProcessVariation processVariation, Client client)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            _processType = processType;
            _processVariation = processVariation;
            _client = client;
            _controlTranslator = ControlTranslator.Instance(_dataCollection);

            // The PDF dropdown is set up for PDF export before TranslateControls gives its
            // sub-buttons their texts and HandleCommandBindings assigns their commands.
            ButtonExportPdf.Initialize(ExportType.Pdf);

            TranslateControls();
            HandleCommandBindings();

            // The lock helper is created here but used only once the window has loaded and closes.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            // A new process defaults to today's date. AugmentFormTabGeneral overwrites it for an
            // existing process.
            DatePickerDate.SelectedDate = DateTime.Now.Date;

            // The customer contact fields and supplier fields stay disabled until a person is
            // rendered; RenderFormCustomer and RenderFormSupplier enable them.
            EnableFormCustomer(false);
            EnableFormSupplier(false);

            // The index registration lets the dictionary be looked up the way Process positions
            // are. SavePositions later merges this set into process.Positions.
            _positions = new IndexedStorableDictionary<Position>();
            Process.AddPositionListIndizes(_positions);
            _removedPositions = new List<Position>();

            // Grid columns come from the configured selling position columns. The chart setup also
            // sets DataContext to this window for the chart bindings.
            InitializeDataGridPositions();
            InitializeRentability();

            // must be initalized AFTER the dataGridPositions, because the positons must already be available

            AddItemsForComboBox(ComboBoxDriver, _dataCollection.PersonUser.OrderBy(o => o.Name).ToList());
            // AddItemsForComboBox clears each combo before filling, so status and shipping status
            // hold only the listed objects. AugmentForm selects among these same objects.
            AddItemsForComboBox(ComboBoxStatus, ProcessStatus.GetStati());
            AddItemsForComboBox(ComboBoxShippingStatus, StaticTranslatableEnumCollection<ProcessShippingStatus>.GetObjects());
            DocumentUserControl.Initialize(_dataCollection, this, OwnerType.Process, _process);
            ImageUserControl.Initialize(_dataCollection, this, OwnerType.Process);
            // The connected process and connected order panels share the application's tab manager
            // and process tab, so opening an entry from them goes to that tab.
            ConnectedProcessesUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
            ConnectedOrdersTabUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);



            HistoryUserControl.Initialize(this, _dataCollection);
        }

        /// <summary>
        /// Sets titles, labels, tooltips and placeholder texts by translation key. The identifier
        /// box starts with the translation of InfoMessageNumberWillBeGenerated, and SaveGeneral and
        /// Validate compare the box with that same key's translation to decide whether a number
        /// must be generated.
        /// </summary>
        private void TranslateControls()
        {
            Title = ProcessHandler.TranslateTitle(_dataCollection, _process);

            TextBoxIdentifier.Text = _controlTranslator.TranslateCode("InfoMessageNumberWillBeGenerated");
            // Placeholder shown while no customer is chosen. ResetFormCustomer writes the same
            // text back.
            TextBoxSelectedCustomer.Text = _controlTranslator.TranslateCode("InfoNoticeChoosePerson");

            _controlTranslator.TranslateToolTipOfButton(ButtonSelectCustomer, "ToolTipButtonChooseCustomer");
            _controlTranslator.TranslateButton(ButtonOrderProposal, "RibbonButtonLargeSupplierSelection");
            _controlTranslator.TranslateButton(ButtonOrder, "ButtonOrderAll");
            _controlTranslator.TranslateLabel(LabelStatus, "FormStatus");
            _controlTranslator.TranslateLabel(LabelShippingStatus, "FormProcessShippingStatus");
            _controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            _controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
            _controlTranslator.TranslateButton(ButtonNewArticlePosition, "ButtonNew");
            _controlTranslator.TranslateButton(ButtonEditArticlePosition, "ButtonEdit");
            _controlTranslator.TranslateButton(ButtonDeleteArticlePosition, "ButtonDelete");

            // Each export button gets a caption and a tooltip key. The print and PDF buttons are
            // then given their ribbon texts and per-entry captions below.
            _controlTranslator.TranslateButton(ButtonExportPdf, "ButtonExportProcessPdf", "TooltipProcessButtonExportPdf");
            _controlTranslator.TranslateButton(ButtonExportPrint, "ButtonExportProcessPrint", "TooltipProcessButtonExportPrint");
            _controlTranslator.TranslateButton(ButtonExportEmail, "ButtonExportProcessEmail", "TooltipProcessButtonExportEmail");

            // The print dropdown's own text and each sub-entry's text and tooltip are set one by
            // one. Several packing-list entries share the same tooltip key.
            ButtonExportPrint.Text = _controlTranslator.TranslateCode("RibbonLargePrint");
            _controlTranslator.TranslateToolTipOfButton(ButtonExportPrint, "ToolTipProcessExportPrintButton");
            ButtonExportPrint.ExportPrintProcessButton.Text = _controlTranslator.TranslateCode("RibbonLargeProcessObject");
            _controlTranslator.TranslateToolTipOfButton(ButtonExportPrint.ExportPrintProcessButton, "ToolTipProcessPrintProcessButton");
            ButtonExportPrint.ExportPrintNonGroupedPackingListButton.Text = _controlTranslator.TranslateCode("RibbonLargePackingList");
            _controlTranslator.TranslateToolTipOfButton(ButtonExportPrint.ExportPrintNonGroupedPackingListButton, "ToolTipProcessPrintNonGroupedPackingListButton");
            ButtonExportPrint.ExportPrintPackingListButton.Text = _controlTranslator.TranslateCode("RibbonLargeGroupedPackingList");
            _controlTranslator.TranslateToolTipOfButton(ButtonExportPrint.ExportPrintPackingListButton, "ToolTipProcessPrintPackingListButton");
            ButtonExportPrint.ExportPrintSummarizedPackingListButton.Text = _controlTranslator.TranslateCode("RibbonLargeSummarizedPackingList");
            _controlTranslator.TranslateToolTipOfButton(ButtonExportPrint.ExportPrintSummarizedPackingListButton, "ToolTipProcessPrintPackingListButton");
            ButtonExportPrint.ExportPrintGroupedBySubGroupAndTradePackingListButton.Text = _controlTranslator.TranslateCode("RibbonLargeGroupedBySubGroupAndTradePackingList");
            _controlTranslator.TranslateToolTipOfButton(ButtonExportPrint.ExportPrintGroupedBySubGroupAndTradePackingListButton, "ToolTipProcessPrintPackingListButton");
            ButtonExportPrint.ExportPrintGroupedByTradePackingListButton.Text = _controlTranslator.TranslateCode("RibbonLargeGroupedByTradePackingList");
            _controlTranslator.TranslateToolTipOfButton(ButtonExportPrint.ExportPrintGroupedByTradePackingListButton, "ToolTipProcessPrintPackingListButton");
            ButtonExportPrint.ExportPrintRapportButton.Text = _controlTranslator.TranslateCode("RibbonLargeRapport");
            _controlTranslator.TranslateToolTipOfButton(ButtonExportPrint.ExportPrintRapportButton, "ToolTipProcessPrintRapportButton");
            ButtonExportPrint.ExportPrintDeviceChecksButton.Text = _controlTranslator.TranslateCode("RibbonLargeDeviceChecks");
            _controlTranslator.TranslateToolTipOfButton(ButtonExportPrint.ExportPrintDeviceChecksButton, "ToolTipProcessPrintDeviceChecksButton");
            ButtonExportPdf.Text = _controlTranslator.TranslateCode("RibbonLargePDF");
            _controlTranslator.TranslateToolTipOfButton(ButtonExportPdf, "ToolTipProcessExportPdfButton");

            // Labels for the history tab and the address, driver, contact, carrier and vehicle
            // fields follow.
            _controlTranslator.TranslateTabItem(TabItemHistory, "TabItemHistory");

            _controlTranslator.TranslateLabel(LabelLoading, "FormLoadingAddress");
            _controlTranslator.TranslateLabel(LabelUnloading, "FormUnloadingAddress");
            _controlTranslator.TranslateLabel(LabelDriver, "FormDriver");

            _controlTranslator.TranslateLabel(LabelIdentifier, "FormConfirmationIdentifierShort");
            _controlTranslator.TranslateLabel(LabelExterbalIdentifier, "FormExternalIdentifierShort");
            _controlTranslator.TranslateLabel(LabelFon1, "FormTel");
            _controlTranslator.TranslateLabel(LabelCustomer, "FormCustomer");
            _controlTranslator.TranslateLabel(LabelContact, "FormContact");
            _controlTranslator.TranslateLabel(LabelContact, "FormContact");
            _controlTranslator.TranslateLabel(LabelCarrier, "FormCarrier");
            _controlTranslator.TranslateTextBlock(TextBlockCarrier, "GridCarrier");
            _controlTranslator.TranslateLabel(LabelVehicle, "FormVehicle");
            _controlTranslator.TranslateLabel(LabelLicenceNumber, "FormLicenceNumber");
            _controlTranslator.TranslateLabel(LabelMaxLoadingWeight, "FormMaxLoadWeight");
            _controlTranslator.TranslateLabel(LabelMaxLoadingVolume, "FormMaxLoadVolume");
        }

        /// <summary>
        /// Shows the notice bar only when read-only with a non-empty message; any other call hides
        /// it. It disables customer selection and editing, both status combos, Save and Apply.
        /// CanSave, CanEditCustomer and CanEditSupplier also read IsReadOnly, so those commands
        /// stay blocked even if a button is enabled again.
        /// </summary>
        public void EnableReadOnlyForm(Boolean isReadOnly, String readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            if (IsReadOnly && !String.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            //general controls
            ButtonSelectCustomer.IsEnabled = !isReadOnly;
            // Both spellings resolve to the same value here, because IsReadOnly was assigned from
            // isReadOnly above.
            ButtonEditCustomer.IsEnabled = !IsReadOnly;
            ComboBoxStatus.IsEnabled = !isReadOnly;
            ComboBoxShippingStatus.IsEnabled = !isReadOnly;

            //buttons
            SaveButton.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Each binding is added to this window's CommandBindings, so a command raised by a child
        /// button routes up to the handler here. WPF queries the CanExecute delegates to enable or
        /// disable the buttons. The last three lines attach the keyboard shortcuts.
        /// </summary>
        public void HandleCommandBindings()
        {
            _commandCollection = new Dictionary<String, RoutedCommand>();
            _bindingCollection = new Dictionary<String, Binding>();

            // Save can run only while CanSave allows it: not read-only and the process not
            // archived.
            CommandBinding saveCommandBinding = new CommandBinding(CommandSave, SaveButton_Click, CanSave);
            CommandBindings.Add(saveCommandBinding);
            SaveButton.Command = CommandSave;

            CommandBinding cancelCommandBinding = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(cancelCommandBinding);
            CancelButton.Command = CommandCancel;

            // Apply uses CanApply, which follows ApplyButton's enabled state as set by
            // EnableReadOnlyForm, plus the archived check.
            CommandBinding applyCommandBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(applyCommandBinding);
            ApplyButton.Command = CommandApply;

            CommandBinding selectCustomerCommandBinding = new CommandBinding(CommandSelectCustomer, CommandSelectCustomer_Executed);
            CommandBindings.Add(selectCustomerCommandBinding);
            ButtonSelectCustomer.Command = CommandSelectCustomer;

            // Editing needs a chosen customer; CanEditCustomer also blocks it in read-only mode.
            CommandBinding editCustomerCommandBinding = new CommandBinding(CommandEditCustomer, CommandEditCustomer_Executed, CanEditCustomer);
            CommandBindings.Add(editCustomerCommandBinding);
            ButtonEditCustomer.Command = CommandEditCustomer;

            CommandBinding selectSupplierdCommandBinding = new CommandBinding(CommandSelectSupplier, CommandSelectSupplier_Executed);
            CommandBindings.Add(selectSupplierdCommandBinding);
            ButtonSelectSupplier.Command = CommandSelectSupplier;

            CommandBinding editSupplierCommandBinding = new CommandBinding(CommandEditSupplier, CommandEditSupplier_Executed, CanEditSupplier);
            CommandBindings.Add(editSupplierCommandBinding);
            ButtonEditSupplier.Command = CommandEditSupplier;

            CommandBinding selectSupplierVehicleCommandBinding = new CommandBinding(CommandSelectSupplierVehicle, CommandSelectSupplierVehicle_Executed);
            CommandBindings.Add(selectSupplierVehicleCommandBinding);
            ButtonSelectSupplierVehicle.Command = CommandSelectSupplierVehicle;

            CommandBinding editSupplierVehicleCommandBinding = new CommandBinding(CommandEditSupplierVehicle, CommandEditSupplierVehicle_Executed);
            CommandBindings.Add(editSupplierVehicleCommandBinding);
            ButtonEditSupplierVehicle.Command = CommandEditSupplierVehicle;

            CommandBinding AddPositionCommandBinding = new CommandBinding(CommandAddPosition, CommandAddPosition_Executed);
            CommandBindings.Add(AddPositionCommandBinding);
            ButtonNewArticlePosition.Command = CommandAddPosition;

            CommandBinding EditPositionCommandBinding = new CommandBinding(CommandEditPosition, CommandEditPosition_Executed);
            CommandBindings.Add(EditPositionCommandBinding);
            ButtonEditArticlePosition.Command = CommandEditPosition;

            CommandBinding deletePositionCommandBinding = new CommandBinding(CommandDeletePosition, CommandDeletePosition_Executed);
            CommandBindings.Add(deletePositionCommandBinding);
            ButtonDeleteArticlePosition.Command = CommandDeletePosition;

            //Export Pdf
            CommandBinding exportPdfProcessCommandbinding = new CommandBinding(CommandExportPdfProcess, ButtonExportPdfProcess_Click, CanExport);
            CommandBindings.Add(exportPdfProcessCommandbinding);
            ButtonExportPdf.ExportPdfProcessButton.Command = CommandExportPdfProcess;

            // Packing-list exports use CanExportPackList. In addition to the general export check,
            // it asks ProcessController whether this process can produce a packing list.
            CommandBinding packingListExportPdfCommandbinding = new CommandBinding(CommandExportPdfPackingList, ButtonExportPdfPackingList_Click, CanExportPackList);
            CommandBindings.Add(packingListExportPdfCommandbinding);
            ButtonExportPdf.ExportPdfPackingListButton.Command = CommandExportPdfPackingList;

            CommandBinding summarizedPackingListExportPdfCommandbinding = new CommandBinding(CommandExportPdfSummarizedPackingList, ButtonExportPdfSummarizedPackingList_Click, CanExportPackList);
            CommandBindings.Add(summarizedPackingListExportPdfCommandbinding);
            ButtonExportPdf.ExportPdfSummarizedPackingListButton.Command = CommandExportPdfSummarizedPackingList;

            CommandBinding groupedByTradePackingListExportPdfCommandbinding = new CommandBinding(CommandExportPdfGroupedByTragePackagingList, ButtonExportPdfGroupedByTragePackagingList_Click, CanExportPackList);
            CommandBindings.Add(groupedByTradePackingListExportPdfCommandbinding);
            ButtonExportPdf.ExportPdfGroupedByTradePackingListButton.Command = CommandExportPdfGroupedByTragePackagingList;

            CommandBinding nonGroupedPackingListExportPdfCommandbinding = new CommandBinding(CommandExportPdfNonGroupedPackagingList, ButtonExportPdfNonGroupedPackagingList_Click, CanExportPackList);
            CommandBindings.Add(nonGroupedPackingListExportPdfCommandbinding);
            ButtonExportPdf.ExportPdfNonGroupedPackingListButton.Command = CommandExportPdfNonGroupedPackagingList;

            CommandBinding rapportExportPdfCommandbinding = new CommandBinding(CommandExportPdfRapport, ButtonExportPdfRapport_Click, CanExport);
            CommandBindings.Add(rapportExportPdfCommandbinding);
            ButtonExportPdf.ExportPdfRapportButton.Command = CommandExportPdfRapport;

            CommandBinding deviceChecksExportPdfCommandbinding = new CommandBinding(CommandExportPdfDeviceChecks, CommandExportPdfDeviceChecksExecuted, CanExport);
            CommandBindings.Add(deviceChecksExportPdfCommandbinding);
            ButtonExportPdf.ExportPdfDeviceChecksButton.Command = CommandExportPdfDeviceChecks;

            // Export Print
            CommandBinding exportPrintProcessCommandbinding = new CommandBinding(CommandExportPrintProcess, ButtonExportPrintProcess_Click, CanExport);
            CommandBindings.Add(exportPrintProcessCommandbinding);
            ButtonExportPrint.ExportPrintProcessButton.Command = CommandExportPrintProcess;

            CommandBinding packingListExportPrintCommandbinding = new CommandBinding(CommandExportPrintPackingList, ButtonExportPrintPackingList_Click, CanExportPackList);
            CommandBindings.Add(packingListExportPrintCommandbinding);
            ButtonExportPrint.ExportPrintPackingListButton.Command = CommandExportPrintPackingList;

            CommandBinding summarizedPackingListExportPrintCommandbinding = new CommandBinding(CommandExportPrintSummarizedPackingList, ButtonExportPrintSummarizedPackingList_Click, CanExportPackList);
            CommandBindings.Add(summarizedPackingListExportPrintCommandbinding);
            ButtonExportPrint.ExportPrintSummarizedPackingListButton.Command = CommandExportPrintSummarizedPackingList;

            CommandBinding groupedBySubGroupAndTradePackingListExportPrintCommandbinding = new CommandBinding(CommandExportPrintGroupedBySubGroupAndTradePackingList, ButtonExportPrintGroupedBySubGroupAndTradePackingList_Click, CanExportPackList);
            CommandBindings.Add(groupedBySubGroupAndTradePackingListExportPrintCommandbinding);
            ButtonExportPrint.ExportPrintGroupedBySubGroupAndTradePackingListButton.Command = CommandExportPrintGroupedBySubGroupAndTradePackingList;

            CommandBinding groupedByTradePackingListExportPrintCommandbinding = new CommandBinding(CommandExportPrintGroupedByTragePackagingList, ButtonExportPrintGroupedByTragePackagingList_Click, CanExportPackList);
            CommandBindings.Add(groupedByTradePackingListExportPrintCommandbinding);
            ButtonExportPrint.ExportPrintGroupedByTradePackingListButton.Command = CommandExportPrintGroupedByTragePackagingList;

            CommandBinding nonGroupedPackingListExportPrintCommandbinding = new CommandBinding(CommandExportPrintNonGroupedPackagingList, ButtonExportPrintNonGroupedPackagingList_Click, CanExportPackList);
            CommandBindings.Add(nonGroupedPackingListExportPrintCommandbinding);
            ButtonExportPrint.ExportPrintNonGroupedPackingListButton.Command = CommandExportPrintNonGroupedPackagingList;

            CommandBinding rapportExportPrintCommandbinding = new CommandBinding(CommandExportPrintRapport, ButtonExportPrintRapport_Click, CanExport);
            CommandBindings.Add(rapportExportPrintCommandbinding);
            ButtonExportPrint.ExportPrintRapportButton.Command = CommandExportPrintRapport;

            CommandBinding deviceChecksExportPrintCommandbinding = new CommandBinding(CommandExportPrintDeviceChecks, ButtonExportPrintDeviceChecks_Click, CanExport);
            CommandBindings.Add(deviceChecksExportPrintCommandbinding);
            ButtonExportPrint.ExportPrintDeviceChecksButton.Command = CommandExportPrintDeviceChecks;

            // The email export shares the general export check. The handler itself then demands a
            // customer email address.
            CommandBinding exportEmailCommandbinding = new CommandBinding(CommandExportEmail, ButtonExportEmail_Click, CanExport);
            CommandBindings.Add(exportEmailCommandbinding);
            ButtonExportEmail.Command = CommandExportEmail;

            
            // Ctrl+S applies and keeps the window open, Ctrl+Return saves and closes, and Escape
            // cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Sets CanExecute from the current user's combined rights bitmask for one rights container
        /// and right name.
        /// </summary>
        private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue, userRightsValue);
        }

        /// <summary>
        /// A null process counts as saveable because SaveFullProcess creates one. An archived
        /// process is never saveable, whatever the read-only state.
        /// </summary>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && (_process == null || (_process != null && !_process.IsArchived));
                
        }

        /// <summary>
        /// Depends on the button's enabled state, so Apply follows the read-only mode set through
        /// EnableReadOnlyForm.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled && (_process == null || (_process != null && !_process.IsArchived));
        }

        /// <summary>
        /// Editing opens the master person record, so a customer must be chosen first.
        /// </summary>
        private void CanEditCustomer(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && _customer != null;
        }

        private void CanEditSupplier(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && _supplier != null; 
        }

        /// <summary>
        /// Shared export check. It requires a process, no export lock and the PROCESS/EXPORT right.
        /// For packing lists it additionally requires ProcessController.CanExportPacklist. Example:
        /// a user with the right on an unlocked process whose packing-list check fails can still
        /// export the process PDF, but not a packing list.
        /// </summary>
        private Boolean CanExport(Boolean isPackListExport)
        {
            var canExecute = _process != null && !_process.ExportLocked && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EXPORT");
            // The packing-list check runs only after the base check passed, so it never sees a
            // null process.
            if (canExecute && isPackListExport)
            {
                canExecute = ProcessController.CanExportPacklist(_process);
            }
            return canExecute;
        }

        /// <summary>
        /// CanExecute adapter for non-packing-list exports.
        /// </summary>
        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExport(false);
        }

        /// <summary>
        /// CanExecute adapter for the packing-list exports.
        /// </summary>
        private void CanExportPackList(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExport(true);
        }

        /// <summary>
        /// Closes the window only when Save returns true. On a failed save the validation popup
        /// from SaveGeneral or the logged exception leaves the window open for correction.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                if (Save())
                {
                    this.Saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }

        }

        /// <summary>
        /// Resets the change flags on the process and its positions, then closes. Closing still
        /// runs Window_Closing, which can offer to save, because Cancel leaves Saved false.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ProcessHandler.ResetHasChangedFlag(_process, _positions);
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        #region Command Handler

        /// <summary>
        /// Same save path as the Save button, but the window stays open. The general tab is
        /// re-rendered from the saved process so the generated identifier and the merged positions
        /// are shown.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                if (Save())
                {
                    this.Saved = true;
                    AugmentFormTabGeneral(_process);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Opens the person chooser limited to customers for this process type and variation.
        /// ComposePerson merges the chosen person with any alternate contact and address picked in
        /// the dialog, and a person with a popup note shows it before the form is filled. The
        /// process itself changes only on the next save.
        /// </summary>
        private void CommandSelectCustomer_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonType personType = PersonType.Customer;

                var personChoose = new PersonChooseHandler(_dataCollection, personType, null, null, _processType);
                personChoose.ForProcessVariation = _processVariation;
                personChoose.Owner = this;
                personChoose.ShowDialog();

                // Saved is true only when the user confirmed a choice; a cancelled chooser leaves
                // the current customer untouched.
                if (personChoose.Saved)
                {
                    var person = PersonSynchronizeController.ComposePerson(personChoose.CurrentPerson, personChoose.AlternateContact, personChoose.AlternateAddress);
                    if (!String.IsNullOrEmpty(personChoose.CurrentPerson?.Popup))
                    {
                        PopupControls.OkDialogue(this, _dataCollection.Configuration, personChoose.CurrentPerson.Popup, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupHeaderNotification"), false);
                    }
                    AugmentCustomerForm(person);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Edits the master record behind the chosen customer. For a ProcessPersonCopy, the master
        /// is found through SourceHashcode; otherwise the customer's own hashcode is used. After a
        /// confirmed edit, _customer becomes the edited master record and the form is re-rendered.
        /// The process copy is refreshed on the next save.
        /// </summary>
        private void CommandEditCustomer_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                String hashcode = (_customer as ProcessPersonCopy)?.SourceHashcode ?? _customer.Hashcode;
                if (_customer != null && hashcode != null)
                {
                    // A hashcode with no matching person in the data collection makes the command
                    // do nothing.
                    var person = _dataCollection.GetPerson(hashcode);
                    if (person != null)
                    {
                        var personHandler = new PersonHandler(_dataCollection, person.PersonType, person);
                        personHandler.Owner = this;
                        personHandler.ShowDialog();
                        if (personHandler.Saved)
                        {
                            _customer = personHandler.CurrentPerson;
                            AugmentCustomerForm(personHandler.CurrentPerson);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Same flow as customer selection, limited to suppliers. Choosing a supplier also moves
        /// the status combo to Planned.
        /// </summary>
        private void CommandSelectSupplier_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonType personType = PersonType.Supplier;

                var personChoose = new PersonChooseHandler(_dataCollection, personType, null, null, _processType);
                personChoose.ForProcessVariation = _processVariation;
                personChoose.Owner = this;
                personChoose.ShowDialog();

                if (personChoose.Saved)
                {
                    var person = PersonSynchronizeController.ComposePerson(personChoose.CurrentPerson, personChoose.AlternateContact, personChoose.AlternateAddress);

                    // The status change reaches the process only through ChangeStatus in
                    // SaveGeneral.
                    ComboBoxStatus.SelectedItem = ProcessStatus.Planned;
                    if (!String.IsNullOrEmpty(personChoose.CurrentPerson?.Popup))
                    {
                        PopupControls.OkDialogue(this, _dataCollection.Configuration, personChoose.CurrentPerson.Popup, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupHeaderNotification"), false);
                    }
                    AugmentSupplierForm(person);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Edits the supplier's master record in the same way as CommandEditCustomer_Executed and
        /// replaces _supplier with the result.
        /// </summary>
        private void CommandEditSupplier_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                String hashcode = (_supplier as ProcessPersonCopy)?.SourceHashcode ?? _supplier.Hashcode;
                if (_supplier != null && hashcode != null)
                {
                    var person = _dataCollection.GetPerson(hashcode);
                    if (person != null)
                    {
                        var personHandler = new PersonHandler(_dataCollection, person.PersonType, person);
                        personHandler.Owner = this;
                        personHandler.ShowDialog();
                        if (personHandler.Saved)
                        {
                            _supplier = personHandler.CurrentPerson;
                            AugmentSupplierForm(personHandler.CurrentPerson);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Picks a company address as the loading address. It requires a chosen customer; without
        /// one, nothing happens. The chosen record is cloned into a new Customer object, so editing
        /// the loading address never changes the source address. The result is assigned to _process
        /// directly and stored as an alternate address on the next save.
        /// </summary>
        private void ButtonSelectLoading_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_customer != null)
                {
                    var addressChoose = new PersonChooseHandler(_dataCollection, personVariations: new List<PersonVariation> { PersonVariation.CompanyAddress });
                    addressChoose.Owner = this;
                    // The chooser's new-person button is disabled here, so only an existing
                    // company address can be picked.
                    addressChoose.DropDownButtonThinNewPerson.IsEnabled = false;
                    addressChoose.ShowDialog();
                    if (addressChoose.Saved)
                    {
                        // The clone is retyped as an Address variation of type Customer and tagged
                        // as the loading address, so StoreAlternateAddress can file it under that
                        // type.
                        Person clonedPerson = new Customer();
                        addressChoose.CurrentPerson.Clone(ref clonedPerson, true, true, true, true, true, true, true);
                        clonedPerson.IsLoaded = true;
                        clonedPerson.PersonVariation = PersonVariation.Address;
                        clonedPerson.PersonType = PersonType.Customer;
                        clonedPerson.AlternateAddressType = AlternateAddressType.LoadingAddress;

                        //just for elements
                        var ah = new AddressHandler(_dataCollection, _customer.PersonType, PersonChooseManager.Instance, clonedPerson, false);
                        ah.ShowSynchronizingTab(false);
                        ah.Owner = this;
                        ah.ShowDialog();

                        if (ah.Saved)
                        {
                            // CurrentStorable is the address as edited in the dialog, not the
                            // chooser's original record.
                            _process.LoadingAddress = ah.CurrentStorable;
                            TextBoxLoading.Text = _process.LoadingAddress.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// Same flow as the loading-address selection, tagged as the unloading address. Here the
        /// chooser's new-person button stays enabled.
        /// </summary>
        private void ButtonSelectUnloading_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_customer != null)
                {
                    var addressChoose = new PersonChooseHandler(_dataCollection, personVariations: new List<PersonVariation> { PersonVariation.CompanyAddress });
                    addressChoose.Owner = this;
                    addressChoose.ShowDialog();
                    if (addressChoose.Saved)
                    {
                        Person clonedPerson = new Customer();
                        addressChoose.CurrentPerson.Clone(ref clonedPerson, true, true, true, true, true, true, true);
                        clonedPerson.IsLoaded = true;
                        clonedPerson.PersonVariation = PersonVariation.Address;
                        clonedPerson.PersonType = PersonType.Customer;
                        clonedPerson.AlternateAddressType = AlternateAddressType.UnloadingAddress;

                        //just for elements
                        var ah = new AddressHandler(_dataCollection, _customer.PersonType, PersonChooseManager.Instance, clonedPerson, false);
                        ah.ShowSynchronizingTab(false);
                        ah.Owner = this;
                        ah.ShowDialog();

                        if (ah.Saved)
                        {
                            _process.UnloadingAddress = ah.CurrentStorable;
                            TextBoxUnloading.Text = _process.UnloadingAddress.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// Edits the current loading address, or opens an empty company-address form when none is
        /// set yet. The customer is passed in either case. A saved result replaces
        /// _process.LoadingAddress at once.
        /// </summary>
        private void ButtonEditLoading_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_customer != null)
                {
                    AddressHandler ah = null;
                    if (_process.LoadingAddress != null)
                    {
                        ah = new AddressHandler(_dataCollection, _customer.PersonType, PersonChooseManager.Instance, _process.LoadingAddress, false, true, _customer);
                    }
                    else
                    {
                        // With no address set, the dialog starts from the CompanyAddress variation
                        // instead of an existing record.
                        ah = new AddressHandler(_dataCollection, _customer.PersonType, PersonVariation.CompanyAddress, PersonChooseManager.Instance, false, true, _customer);
                    }

                    ah.ShowSynchronizingTab(false);
                    ah.Owner = this;
                    ah.ShowDialog();

                    if (ah.Saved)
                    {
                        _process.LoadingAddress = ah.CurrentStorable;
                        TextBoxLoading.Text = _process.LoadingAddress.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// Unloading counterpart of ButtonEditLoading_Click, writing _process.UnloadingAddress.
        /// </summary>
        private void ButtonEditUnloading_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_customer != null)
                {
                    AddressHandler ah = null;
                    if (_process.UnloadingAddress != null)
                    {
                        ah = new AddressHandler(_dataCollection, _customer.PersonType, PersonChooseManager.Instance, _process.UnloadingAddress, false, true, _customer);
                    }
                    else
                    {
                        ah = new AddressHandler(_dataCollection, _customer.PersonType, PersonVariation.CompanyAddress, PersonChooseManager.Instance, false, true, _customer);
                    }

                    ah.ShowSynchronizingTab(false);
                    ah.Owner = this;
                    ah.ShowDialog();

                    if (ah.Saved)
                    {
                        _process.UnloadingAddress = ah.CurrentStorable;
                        TextBoxUnloading.Text = _process.UnloadingAddress.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// Lists the vehicles of the supplier's master record. Only the chosen vehicle's hashcode
        /// is stored on the process; RenderPersonVehicleData then reads the vehicle back through
        /// _process.PersonVehicle.
        /// </summary>
        private void CommandSelectSupplierVehicle_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                String hashcode = (_supplier as ProcessPersonCopy)?.SourceHashcode ?? _supplier.Hashcode;
                if (_supplier != null && hashcode != null)
                {
                    var person = _dataCollection.GetPerson(hashcode);

                    var personVehicleSelectHandler = new PersonVehicleSelectHandler(_dataCollection, person);
                    personVehicleSelectHandler.Owner = this;
                    personVehicleSelectHandler.ShowDialog();
                    if (personVehicleSelectHandler.Saved)
                    {
                        _process.SupplierVehicleHashcode = personVehicleSelectHandler.CurrentStorable.Hashcode;
                        RenderPersonVehicleData();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Edits the vehicle already on the process. It does nothing until a vehicle has been
        /// selected. The edited vehicle's hashcode is written back in case it changed.
        /// </summary>
        private void CommandEditSupplierVehicle_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                String hashcode = (_supplier as ProcessPersonCopy)?.SourceHashcode ?? _supplier.Hashcode;
                if (_supplier != null && hashcode != null && _process.PersonVehicle != null)
                {
                    var person = _dataCollection.GetPerson(hashcode);

                    var personVehicleHandler = new PersonVehicleHandler(_dataCollection, person, _process.PersonVehicle);
                    personVehicleHandler.Owner = this;
                    personVehicleHandler.ShowDialog();
                    if (personVehicleHandler.Saved)
                    {
                        _process.SupplierVehicleHashcode = personVehicleHandler.CurrentStorable.Hashcode;
                        RenderPersonVehicleData();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Opens the article mass-disposal dialog with a pricing context built from the process,
        /// with fallbacks. Confirmed positions are tied to the process, merged with one position
        /// per article and shown in the grid.
        /// </summary>
        private void CommandAddPosition_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                CyraRex.Models.IMassDisposalWindow massDisposalPart = null;
                // For a ProcessPersonCopy the master person is loaded, so discounts and prices
                // come from the live record. A null customer stays null, and default discounts
                // then apply.
                Person person = _customer as ProcessPersonCopy != null ? _dataCollection.GetPerson((_customer as ProcessPersonCopy).SourceHashcode) : _customer;

                // No selected date falls back to today.
                DateTime? currentDate = DatePickerDate.SelectedDate ?? DateTime.Now.Date;
                PriceGroup priceGroup = _process.PriceGroup ?? PriceGroup.PriceGroup1;
                PricePresentation pricePresentation = PricePresentation.GetPricePresentation(_dataCollection.Configuration, _process.IsGrossPrice);
                // Currency and tax fall back to the configured defaults when the process has none.
                Currency currency = _process.Currency ?? _dataCollection.IxriNoSettings.DefaultCurrency;
                // A zero exchange factor would zero every converted price, so it is replaced by
                // one. Example: 0 becomes 1, while 1.08 is kept.
                decimal exchangeFactor = _process.CurrencyExchangeFactor != decimal.Zero ? _process.CurrencyExchangeFactor : decimal.One;
                Tax defaultTax = _process.Tax ?? _dataCollection.IxriNoSettings.DefaultTax;
                // The defaults are replaced by the person's own discounts whenever a person was
                // resolved.
                Dictionary<ArticleType, decimal> discounts = Person.DefaultDiscounts;
                if (person != null)
                {
                    discounts = person.Discounts;
                }
                // An empty working-day list is passed, so the dialog receives no working days from
                // this form.
                List<WorkingDay> workingDays = new List<WorkingDay>();

                //business
                massDisposalPart = new ProcessArticleMassDisposalHandler(_dataCollection, _process, _processType, _processVariation,
                    ArticleType.GetArticleTypesForProcessType(_processType),
                    currentDate,
                    person,
                    priceGroup,
                    pricePresentation,
                    currency,
                    exchangeFactor,
                    discounts,
                    defaultTax,
                    workingDays,
                    _process.DayFactorType,
                    _process.OverwrittenDayFactor,
                    _process.LastPlannedInstallationDate,
                    _process.CostCenter,
                    _process.CounterCostCenter,
                    _process.SourceWarehouse,
                    null,
                    _process.DefaultDiscountForFlatRates,
                    _process.BillingType);

                //administration
                ((Window)massDisposalPart).Owner = this;
                ((Window)massDisposalPart).ShowDialog();

                // Nothing changes when the dialog is cancelled.
                if (massDisposalPart.Saved)
                {
                    // Each new position is tied to this process before merging, so later
                    // calculations on the grid see its owner.
                    massDisposalPart.Positions.ForEach(p => p.Process = _process);
                    // Positions whose article is already present are rejected with a popup; the
                    // others are added.
                    AddNewPositionsToExistingPositions(massDisposalPart.Positions);
                    RefreshDataGridPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Double-click reuses the edit command, including its single-selection rule.
        /// </summary>
        private void DataGridPositions_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CommandEditPosition.Execute(this, null);
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// Edits the single selected position in place with the short position dialog. It needs
        /// exactly one selected row. The grid is refreshed whether or not the dialog was confirmed,
        /// because the dialog works on the same object.
        /// </summary>
        private void CommandEditPosition_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_positions != null && DataGridPositions.SelectedItems != null && DataGridPositions.SelectedItems.Count == 1)
                {
                    var positon = (Position)DataGridPositions.SelectedItem;

                    var dialog = new ShortPositionArticleHandler(_dataCollection);
                    dialog.AugmentForm(positon);
                    dialog.Owner = this;

                    dialog.ShowDialog();

                    RefreshDataGridPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Deletes the selected positions after two guards and a confirmation. Removed positions
        /// move to _removedPositions so saving can drop them from the process.
        /// </summary>
        private void CommandDeletePosition_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_positions != null && DataGridPositions.SelectedItems != null && DataGridPositions.SelectedItems.Count > 0)
                {
                    // prevent deletion of crew or transport positions with disposed articles
                    if (DataGridPositions.SelectedItems.Cast<Position>().Any(p => p.ArticleSummary != null && p.ArticleSummary.ArticleType.In(ArticleType.Crew, ArticleType.Transport)
                        && p.Articles != null && p.Articles.Count > 0))
                    {
                        PopupControls.OkDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositionsHeadline"), false);
                        return;
                    }

                    // prevent removal of positions with childs
                    if (DataGridPositions.SelectedItems.Cast<Position>().Any(p => p.IsPlanningPosition && _positions.Any(pChild => pChild.ParentPlanningPositionHashcode == p.Hashcode)))
                    {
                        PopupControls.OkDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePlanningPositionHasAlreadyChilds"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePlanningPositionHasAlreadyChildsHeadline"), false);
                        return;
                    }

                    // Only an OK answer deletes anything.
                    if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, OwnerType.Position.DisplayName) == MessageBoxResult.OK)
                    {
                        // Each selected position is removed from the working set and added to the
                        // removed list at most once.
                        for (int i = 0; i < DataGridPositions.SelectedItems.Count; i++)
                        {
                            var position = (Position)DataGridPositions.SelectedItems[i];
                            _positions.Remove(position);
                            if (!_removedPositions.Contains(position))
                            {
                                _removedPositions.Add(position);
                            }
                        }

                        RefreshDataGridPositions();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves, then opens the order dialog for the positions that have a purchasing price. For
        /// the duration of the dialog, each of the supplier's matching supplies gets the position's
        /// charged amount, price and unit. The original price and unit are restored in the finally
        /// block, whether the dialog succeeded or threw. Example: a supply listed at 10.00 per box,
        /// and a position with 12.50 per piece, shows 12.50 per piece during the dialog and returns
        /// to 10.00 per box afterwards.
        /// </summary>
        private void ButtonOrderProposal_Click(object sender, RoutedEventArgs e)
        {
            var matchingSupplies = new List<Supply>();
            Dictionary<String, Decimal> priceBackup = new Dictionary<String, Decimal>();
            Dictionary<String, Unit> unitBackup = new Dictionary<String, Unit>();
            try
            {
                // Ordering runs only on a saved process, so the positions read below are the
                // stored ones.
                if (Save() && CurrentStorable != null)
                {
                    // Supplies are matched by the master supplier's hashcode, taken from
                    // SourceHashcode when the supplier is a ProcessPersonCopy.
                    String supplierHashcode = String.Empty;
                    ProcessPersonCopy pcsupplier = _supplier as ProcessPersonCopy;
                    if (pcsupplier != null)
                    {
                        supplierHashcode = pcsupplier.SourceHashcode;
                    }
                    else
                    {
                        supplierHashcode = _supplier.Hashcode;
                    }
                    // Only positions with a purchasing price above zero take part; for each, the
                    // article's supplies from this supplier are collected.
                    matchingSupplies = CurrentStorable.Positions
                        .Where(p => p.PurchasingPriceNormalized > 0)
                        .Select(p => p.ArticleSummary)
                        .SelectMany(asa => asa.Supplies
                        .Where(s => s.SupplierHashcode == supplierHashcode))
                        .ToList();

                    // The original price and unit are backed up by supply hashcode before they are
                    // overwritten with the position's values.
                    matchingSupplies.ForEach(s =>
                    {
                        s.ChargedAmount = CurrentStorable.Positions.FirstOrDefault(p => p.ArticleSummary.Hashcode == s.ArticleSummaryHashcode).ChargedAmount;
                        priceBackup.Add(s.Hashcode, s.PurchasingListPrice);
                        unitBackup.Add(s.Hashcode, s.Summary.Unit);
                        s.PurchasingListPrice = CurrentStorable.Positions.FirstOrDefault(p => p.ArticleSummary.Hashcode == s.ArticleSummaryHashcode).PurchasingPriceNormalized;
                        s.Summary.Unit = CurrentStorable.Positions.FirstOrDefault(p => p.ArticleSummary.Hashcode == s.ArticleSummaryHashcode).Unit;
                    });

                    var processList = new List<Process>();
                    processList.Add(CurrentStorable);
                    // The dialog receives the single saved process, the priced positions and the
                    // supplier.
                    new OrderProcessHandler(_dataCollection, processList, TabManager.GetInstantiatedTabManager(),
                        CurrentStorable.Positions.Where(p => p.PurchasingPriceNormalized > 0).ToList(), _supplier)
                    {
                        Owner = this
                    }.ShowDialog();

                    RefreshDataGridPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
            finally
            {
                // Only supplies with both backups are restored, so a supply that failed before its
                // backup was taken is left alone.
                matchingSupplies.Where(s => priceBackup.ContainsKey(s.Hashcode) && unitBackup.ContainsKey(s.Hashcode)).ToList().ForEach(s =>
                {
                    s.PurchasingListPrice = priceBackup[s.Hashcode];
                    s.Summary.Unit = unitBackup[s.Hashcode];
                });
            }

        }
        /// <summary>
        /// Creates an order process directly from the priced positions for the chosen supplier.
        /// Each position whose article has a supply from that supplier contributes one line with
        /// its charged amount, price and unit. A position without such a supply only gets an error
        /// popup.
        /// </summary>
        private void PurchaseOrderExecuted(object sender, RoutedEventArgs e)
        {
            List<Supply> matchingSupplies = new List<Supply>();
            Dictionary<String, Decimal> priceBackup = new Dictionary<String, Decimal>();
            Dictionary<String, Unit> unitBackup = new Dictionary<String, Unit>();
            List<SelectionHelper<Supply, Position>> positionObjects = new List<SelectionHelper<Supply, Position>>();

            // Without a supplier there is nothing to match supplies against, so an error is shown
            // and nothing is saved.
            if (_supplier == null)
            {
                PopupControls.OkDialogue(this, Settings.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidSupplier"), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionGeneralError"));
                return;
            }
            try
            {
                // Saves as Apply does, which also sets Saved and reloads the general tab, before
                // the positions are read. A failed save stops the handler here.
                if (!Save())
                {
                    return;
                }
                this.Saved = true;
                AugmentFormTabGeneral(_process);
                String supplierHashcode = String.Empty;
                ProcessPersonCopy pcsupplier = _supplier as ProcessPersonCopy;
                if (pcsupplier != null)
                {
                    supplierHashcode = pcsupplier.SourceHashcode;
                }
                else
                {
                    supplierHashcode = _supplier.Hashcode;
                }

                // Positions without a purchasing price are skipped, as in the order proposal.
                foreach (Position p in CurrentStorable.Positions.Where(p => p.PurchasingPriceNormalized > 0))
                {
                    // Only the first supply from this supplier is used when an article has
                    // several.
                    Supply suitableSupplies = p.ArticleSummary.Supplies.Where(s => s.SupplierHashcode == supplierHashcode).FirstOrDefault();
                    if (suitableSupplies != null)
                    {
                        suitableSupplies.ChargedAmount = p.ChargedAmount;
                        priceBackup.Add(suitableSupplies.Hashcode, suitableSupplies.PurchasingListPrice);
                        unitBackup.Add(suitableSupplies.Hashcode, suitableSupplies.Summary.Unit);
                        suitableSupplies.PurchasingListPrice = p.PurchasingPriceNormalized;
                        suitableSupplies.Summary.Unit = p.Unit;
                        // This is the same supply object as suitableSupplies, so the finally block
                        // restores exactly the supplies whose values were overwritten.
                        matchingSupplies.Add(p.ArticleSummary.Supplies.Where(s => s.SupplierHashcode == supplierHashcode).FirstOrDefault());
                        positionObjects.Add(new SelectionHelper<Supply, Position>()
                        {
                            Content = suitableSupplies,
                            Content2 = p,
                            SelectedQuantity = p.ChargedAmount
                        });
                    }
                    else
                    {
                        // A missing supply does not stop the loop; the remaining positions are
                        // still processed.
                        PopupControls.OkDialogue(this, Settings.Configuration, String.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMissingSupplyForOrder"), p.Name), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionGeneralError"));
                    }
                }

                // An order is created only when at least one position found a supply.
                if (matchingSupplies.Count > 0)
                {
                    // The new process is an Order created from the collected supply and position
                    // pairs, for this process's client and the supplier's master record, with the
                    // edited process as source.
                    var process = ProcessController.CreateProcessFromSupplies(_dataCollection, CurrentStorable.Client, _dataCollection.GetPersonSupplier(supplierHashcode), positionObjects, new List<ArticleInstance>(), ProcessVariation.Order, null, true, true, true, CurrentStorable);
                    // The order's event name starts with the source identifier. Example:
                    // identifier "P-7" and event name "Fair" give "P-7 | Fair".
                    process.EventName = CurrentStorable.Identifier + " | " + CurrentStorable.EventName;
                    OrderConnectionController.Connect(_dataCollection, CurrentStorable, process);
                    process.SupplierVehicleHashcode = _process.SupplierVehicleHashcode;
                    process.EventDetails = _process.EventDetails;
                    process.EventDetails2 = _process.EventDetails2;
                    process.EventDetails3 = _process.EventDetails3;

                    // The order is stored and the queue is awaited, so the article tab refresh and
                    // AugmentForm below see the stored state.
                    StoringProcessor.HandleStorable(process);
                    _dataCollection.WaitForQueue();
                    TabManager.Instance(this, null, _dataCollection).RefreshDataGrid(TabManagerTabs.Article);

                    // Reloading shows the new order in the connected orders panel.
                    AugmentForm(CurrentStorable);
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
            finally
            {
                // Restores each overwritten supply's price and unit from the backups taken in the
                // loop.
                matchingSupplies.ForEach(s =>
                {
                    s.PurchasingListPrice = priceBackup[s.Hashcode];
                    s.Summary.Unit = unitBackup[s.Hashcode];
                });
            }
        }

        /// <summary>
        /// Saves, waits for the storage queue, then writes the process PDF with mode 0. The wait
        /// makes the export read the stored state.
        /// </summary>
        private void ButtonExportPdfProcess_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                Boolean saved = Save();
                // The queue is awaited even when saving failed.
                _dataCollection.WaitForQueue();
                if (saved && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void ButtonExportEmailPdfProcess_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                Boolean saved = Save();
                _dataCollection.WaitForQueue();
                if (saved && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Print counterpart of the process PDF export, with mode 1 and without waiting for the
        /// queue.
        /// </summary>
        private void ButtonExportPrintProcess_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 1);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// PDF packing list grouped by sub-group. The entry labelled as the non-grouped list uses
        /// Regular instead.
        /// </summary>
        private void ButtonExportPdfPackingList_Click(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedBySubGroup, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The summarized packing list is the one grouped by article group.
        /// </summary>
        private void ButtonExportPdfSummarizedPackingList_Click(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedByArticleGroup, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// PDF packing list grouped by sub-group and trade.
        /// </summary>
        private void ButtonExportPdfGroupedBySubGroupAndTradePackingList_Click(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedBySubGroupAndTrade, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// PDF packing list grouped by trade.
        /// </summary>
        private void ButtonExportPdfGroupedByTragePackagingList_Click(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedByTrade, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// PDF non-grouped packing list, using PacklistType.Regular.
        /// </summary>
        private void ButtonExportPdfNonGroupedPackagingList_Click(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.Regular, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// PDF report of the saved process.
        /// </summary>
        private void ButtonExportPdfRapport_Click(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.RapportExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// PDF device-check export of the saved process.
        /// </summary>
        private void CommandExportPdfDeviceChecksExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.DeviceChecksExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The print packing-list handlers below mirror the PDF ones with mode 1 and the same
        /// PacklistType mapping.
        /// </summary>
        private void ButtonExportPrintPackingList_Click(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 1, PacklistType.GroupedBySubGroup, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonExportPrintSummarizedPackingList_Click(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 1, PacklistType.GroupedByArticleGroup, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonExportPrintGroupedBySubGroupAndTradePackingList_Click(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 1, PacklistType.GroupedBySubGroupAndTrade, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonExportPrintGroupedByTragePackagingList_Click(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 1, PacklistType.GroupedByTrade, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonExportPrintNonGroupedPackagingList_Click(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 1, PacklistType.Regular, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonExportPrintRapport_Click(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.RapportExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 1, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonExportPrintDeviceChecks_Click(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.DeviceChecksExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 1);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves, writes the process PDF, then opens a mail popup with the PDF attached, addressed
        /// to the customer. A result of 0 from the popup records an email-export history entry; any
        /// other result, or an empty PDF path, is written to the log file instead.
        /// </summary>
        private void ButtonExportEmail_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                // Saving happens before the address check, so the process is saved even when the
                // email is refused for lack of an address.
                Boolean saved = Save();
                // The address comes from the chosen customer object, not from the email text box.
                var recipient = _customer?.Email;

                if (String.IsNullOrEmpty(recipient))
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorFormErrorEmail"), false);
                }
                else if (saved && _process != null && !String.IsNullOrEmpty(recipient))
                {
                    // Mode 0 writes the PDF file; the returned path is what gets attached.
                    var path = ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0);

                    if (!String.IsNullOrEmpty(path))
                    {
                        MAPI mail = new MAPI();
                        mail.AddAttachment(path);
                        mail.AddRecipientTo(recipient);

                        IxriNo.DataWarehouse.Models.Storable.TextBlock textBlock = _dataCollection.GetTextBlock(_processType, _process.ProcessVariation, ProcessTextBlockType.EmailText, _process.Client, null);
                        // The subject comes from the email text block when it has a subject;
                        // otherwise it is the process identifier. Without a text block the body is
                        // empty.
                        String textBlockSubject = textBlock != null && !String.IsNullOrEmpty(textBlock.Subject) ? ProcessController.GetSubjectFromTextBlock(_dataCollection, textBlock, _process) : _process.Identifier;
                        String textBlockText = textBlock != null ? ProcessController.GetPlainTextFromTextBlock(_dataCollection, textBlock, _process) : String.Empty;

                        // The popup lets the user review and send; its integer result decides
                        // between history and log.
                        int result = mail.SendMailPopup(textBlockSubject, textBlockText);
                        if (result != 0)
                        {
                            // Argument order: {0} is the identifier, {1} the hashcode, {2} the
                            // result. Example: result 1 for "P-7" logs "MAPI result: 1. Process:
                            // <hashcode> | P-7."
                            var historyLogPathBuilder = String.Format("Notice: MAPI result code is not 0. MAPI result: {2}. Process: {1} | {0}.", _process.Identifier, _process.Hashcode, result);
                            new ExceptionLog(historyLogPathBuilder, _dataCollection.Configuration.LogPath, CurrentStorable);
                        }
                        else
                        {
                            // The history entry is written only when the popup reported 0.
                            HistoryHandlerController.CreateHistoryExportedEmail(_dataCollection, _process.GetHistoryParticipatorType(_dataCollection.Configuration), _process, true);
                        }
                    }
                    else
                    {
                        var historyLogPathBuilder = String.Format("Notice: Unable to send file via MAPI because the path is null oder empty. Process: {1} | {0}.", _process.Identifier, _process.Hashcode);
                        new ExceptionLog(historyLogPathBuilder, _dataCollection.Configuration.LogPath, CurrentStorable);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }


        #endregion Command Handler

        #region Save

        /// <summary>
        /// Entry point for every save in this window. After the full save succeeds, it updates the
        /// precalculated progress and the booked incoming quantities of the articles. A failed save
        /// skips both and returns false.
        /// </summary>
        public Boolean Save()
        {
            Boolean success = SaveFullProcess();
            if (success)
            {
                StoringProcessor.UpdateProcessProgressPrecalculated(_dataCollection, CurrentStorable);
                ProcessController.UpdateBookedComingQuantityForArticles(CurrentStorable);
            }
            return success;
        }

        /// <summary>
        /// Validates and copies the form into _process, stores it and writes one history entry.
        /// Returns false on a validation failure or a storage exception. Validation failures return
        /// before anything is stored or logged to history.
        /// </summary>
        private Boolean SaveFullProcess()
        {
            // isNew is decided before a missing process is created below, so a null process counts
            // as new.
            Boolean isNew = _process == null || (_process != null && !_process.IsStored);

            if (_process == null)
            {
                _process = new Process();
                _process.IsLoaded = true;
                _process.ProcessType = _processType;
            }

            // The general tab must pass first: identifier, status, customer, supplier and
            // positions. A failure has already shown a validation popup.
            if (!SaveGeneral(_dataCollection, _process, _processType, _processVariation, _client, _genericNumber, isNew))
            {
                return false;
            }
            if (!SaveDetailsDocuments(_dataCollection, _process, _processType, _processVariation, _genericNumber, isNew))
            {
                return false;
            }

            // Images and removed images are taken from the image control on every save.
            _process.Images = ImageUserControl.Images;
            _process.RemovedImages = ImageUserControl.RemovedImages;
            // A process not yet stored is added to _dataCollection.Processes here, so later
            // duplicate checks and the process tab selection on close find it. An already stored
            // one is marked as changed.
            if (!_process.IsStored)
            {
                _process.IsStored = false;
                _process.HasChanged = false;
                _process.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _dataCollection.Processes.Add(_process);
            }
            else
            {
                _process.IsStored = true;
                _process.HasChanged = true;
            }
            _process.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            // The order status is recalculated before storing, so it reflects the positions just
            // merged.
            ProcessController.CalculateOrderStatus(_dataCollection, _process);
            //store the driver
            _process.ProcessDriver = ComboBoxDriver.SelectedItem as PersonUser;

            // Each address type is first deleted and then stored again, so the stored alternate
            // address of each type matches the current value.
            _process.DeleteAlternateAddress(_process.LoadingAddress, AlternateAddressType.LoadingAddress);
            _process.DeleteAlternateAddress(_process.UnloadingAddress, AlternateAddressType.UnloadingAddress);
            _process.StoreAlternateAddress(_process.LoadingAddress, AlternateAddressType.LoadingAddress);
            _process.StoreAlternateAddress(_process.UnloadingAddress, AlternateAddressType.UnloadingAddress);

            // An exception while storing or writing history is logged and turns into false, so the
            // Save and Apply handlers keep the window open.
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
                StoringProcessor.HandleStorable(_process);

                // New processes get a CREATED entry and existing ones an EDITED entry.
                History historyCreated = null;
                if (isNew)
                {
                    historyCreated = ProcessController.CreateHistoryForProcess(_dataCollection, _process, HistoryAction.GetAction(_dataCollection.Configuration, "CREATED"));
                }
                else
                {
                    historyCreated = ProcessController.CreateHistoryForProcess(_dataCollection, _process, HistoryAction.GetAction(_dataCollection.Configuration, "EDITED"));
                }
                List<History> historyEntities = new List<History>();
                historyEntities.Add(historyCreated);

                // The entry is stamped with the current time just before it is added.
                foreach (History entity in historyEntities)
                {
                    entity.DateTime = DateTime.Now;
                }

                HistoryHandlerController.AddHistories(_dataCollection, historyEntities);

                // Only edits of stored processes flag the forced note check for closing.
                if (!isNew)
                {
                    this.CheckForcedEditNotesOnExit = true;
                }

                return true;
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
                return false;
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Speichert alle Informationen welche im ersten Tab vorhanden sind.
        /// </summary>
        /// <param name="dataCollection">Aktuelles DataCollection</param>
        /// <param name="process">Prozess</param>
        /// <param name="processType">ProcessType welches im Desing ausgewählt wurde.</param>
        /// <param name="processVariation">ProcessVariation(Rechnung, ReLi, Lieferschein, ProcessPerson.)</param>
        /// <param name="client">Mandant</param>
        /// <param name="genericNumer">Auto-generierte Nummerwelche für diese Prozess vewebt werden soll.</param>
        /// <param name="isNew">Flag ob das Objekt zum ersten mal gespeichet wird.</param>
        private Boolean SaveGeneral(DataCollection dataCollection, Process process, ProcessType processType, ProcessVariation processVariation, Client client, GenericNumber genericNumer, Boolean isNew)
        {
            // isValid ends up as the flag that decides whether the typed identifier is checked for
            // duplicates. New with placeholder text: false, since the number will be generated.
            // New with a typed identifier: true. Existing: true.
            Boolean validateIdentifier = false;
            String validationMessage = String.Empty;
            Boolean isValid = isNew;

            if (isNew && TextBoxIdentifier.Text == dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNumberWillBeGenerated"))
                isValid = false;
            else if (!isNew)
                isValid = true;

            // The duplicate check runs before the number is generated, so a freshly reserved
            // number is never checked here.
            validateIdentifier = TabGeneralIsValid(ref validationMessage, processVariation, client, isValid);

            // Identifiers are assigned only to new processes with a defined variation; an
            // UNDEFINED variation leaves the identifier unset.
            if (isNew && processVariation.Value != ProcessVariation.UNDEFINED)
            {
                if (TextBoxIdentifier.Text == dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNumberWillBeGenerated"))
                {
                    // The number range is chosen by client, type and variation, and the next
                    // number is reserved with the process's text replacements.
                    genericNumer = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, client, processType, processVariation);

                    // An empty reserved number fails validation with ErrorCreatingIdentifier, so
                    // nothing further is copied into the process.
                    var createdIdentifier = genericNumer.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(process));
                    if (String.IsNullOrEmpty(createdIdentifier))
                    {
                        validateIdentifier = false;
                        validationMessage += dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorCreatingIdentifier");
                    }
                    else
                    {
                        process.Identifier = createdIdentifier;
                        TextBoxIdentifier.Text = process.Identifier;
                    }
                }
                else
                {
                    // A typed identifier on a new process is taken as entered, after passing the
                    // duplicate check.
                    process.Identifier = TextBoxIdentifier.Text;
                }
            }

            // Everything below runs only when validation passed; otherwise the collected messages
            // appear in one popup.
            if (validateIdentifier)
            {
                process.ProcessVariation = processVariation;
                // Changing an existing identifier needs the CHANGEPROCESSIDENTIFIER right and is
                // refused for Invoice, ReLi, DeliveryNote and IncomingInvoice variations. The
                // change is logged in history first. When refused, the process keeps its old
                // identifier.
                if (process.Identifier != TextBoxIdentifier.Text && UserRightsController.ProoveUserRight(dataCollection.Configuration, dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, UserRight.CHANGEPROCESSIDENTIFIER)
                    && process.ProcessVariation != ProcessVariation.Invoice && process.ProcessVariation != ProcessVariation.ReLi && process.ProcessVariation != ProcessVariation.DeliveryNote && process.ProcessVariation != ProcessVariation.IncomingInvoice
                    && !isNew && process.Identifier != TextBoxIdentifier.Text)
                {
                    HistoryHandlerController.CreateHistory(dataCollection, HistoryAction.CHANGEPROCESSIDENTIFIER, HistoryParticipatorType.Process, process);
                    process.Identifier = TextBoxIdentifier.Text;
                }
                process.ExternalIdentifier = TextBoxExternalProcessIdentifier.Text;

                // A cleared date picker stores today's date.
                if (DatePickerDate.SelectedDate != null)
                {
                    process.Date = DatePickerDate.SelectedDate;
                }
                else
                    process.Date = DateTime.Now.Date;

                // The date is always set just above, so Value is safe. Example: identifier "P-7"
                // and external identifier "X1" give "P-7 | X1 | " followed by the date in the
                // configured short format.
                process.EventName = String.Format("{0} | {1} | {2}", process.Identifier, process.ExternalIdentifier, process.Date.Value.ToString(dataCollection.Configuration.DateFormat.ShortDateFormat));

                // Status changes go through ChangeStatus rather than a plain assignment.
                if (ComboBoxStatus.SelectedItem != null)
                {
                    process.ChangeStatus((ProcessStatus)ComboBoxStatus.SelectedItem);
                }

                // The shipping status is changed through
                // ProcessShippingStatus.ChangeProcessShippingStatus, which receives the process by
                // reference; no selection stores None.
                if (ComboBoxShippingStatus.SelectedItem != null)
                {
                    ProcessShippingStatus processShippingStatus = (ProcessShippingStatus)ComboBoxShippingStatus.SelectedItem;
                    ProcessShippingStatus.ChangeProcessShippingStatus(dataCollection, ref process, processShippingStatus);
                }
                else
                {
                    process.ProcessShippingStatus = ProcessShippingStatus.None;
                }

                // Customer and supplier are copied into the process only at save time; a null
                // selection leaves the stored person unchanged.
                SaveGeneralCustomer(process, _customer);
                SaveGeneralSupplier(process, _supplier);

                // Positions are merged after the persons, so the process holds its final customer
                // when the positions are attached.
                SavePositions(dataCollection, process, _positions, _removedPositions);

                // Runs with the current process's hashcode; Window_Closed later removes it from
                // the same waiting list.
                ProcessMailController.SaveFromWaitingList(_dataCollection, CurrentStorable?.Hashcode);
            }
            else
            {
                // Validation errors are shown without saving; the caller receives false.
                PopupControls.ShowValidationErrorPopup(this, dataCollection, validationMessage, false);
            }

            return validateIdentifier;
        }

        /// <summary>
        /// Copies the chosen customer into the process's own person record. A null process or
        /// customer changes nothing. First name, last name, phone and email come from the editable
        /// text boxes; every other field comes from the chosen person. Finally, tax, shipping,
        /// return shipping, payment and terms are resolved from the customer for this process's
        /// type and variation.
        /// </summary>
        private void SaveGeneralCustomer(Process process, Person selectedCustomer)
        {
            if (process == null || selectedCustomer == null)
            {
                return;
            }
            process.SetPerson(selectedCustomer);
            // SourceHashcode always points at the master record: the copy's own SourceHashcode, or
            // the chosen person's hashcode when it is not a copy.
            process.Person.SourceHashcode = ((selectedCustomer as ProcessPersonCopy)?.SourceHashcode ?? selectedCustomer.Hashcode);
            process.Person.DiscountRentalMaterial = selectedCustomer.DiscountRentalMaterial;
            process.Person.DiscountSaleMaterial = selectedCustomer.DiscountSaleMaterial;
            process.Person.DiscountConsumables = selectedCustomer.DiscountConsumables;
            process.Person.DiscountStaff = selectedCustomer.DiscountStaff;
            process.Person.DiscountTransport = selectedCustomer.DiscountTransport;
            process.Person.DiscountService = selectedCustomer.DiscountService;
            process.Person.TargetMargin = selectedCustomer.TargetMargin;
            process.Person.Delcredere = selectedCustomer.Delcredere;
            process.Person.CentralRegulationDiscount = selectedCustomer.CentralRegulationDiscount;
            process.Person.CreditLimit = selectedCustomer.CreditLimit;
            process.Person.PhoneIsBlocked = selectedCustomer.PhoneIsBlocked;
            process.Person.PersonGroupHashcode = selectedCustomer.PersonGroupHashcode;
            process.Person.Addition = selectedCustomer.Addition;
            process.Person.Addition2 = selectedCustomer.Addition2;
            process.Person.Addition3 = selectedCustomer.Addition3;
            process.Person.CustomerSince = selectedCustomer.CustomerSince;
            process.Person.Birthday = selectedCustomer.Birthday;
            process.Person.VAT = selectedCustomer.VAT;
            process.Person.AdvertisingAllowed = selectedCustomer.AdvertisingAllowed;
            process.Person.Details = selectedCustomer.Details;
            process.Person.Block = selectedCustomer.Block;

            process.Person.TaxHashcode = selectedCustomer.TaxHashcode;
            process.Person.InstallationTaxHashcode = selectedCustomer.InstallationTaxHashcode;
            process.Person.ManufacturingTaxHashcode = selectedCustomer.ManufacturingTaxHashcode;
            process.Person.SellingTaxHashcode = selectedCustomer.SellingTaxHashcode;
            process.Person.ServiceTaxHashcode = selectedCustomer.ServiceTaxHashcode;
            process.Person.CharterTaxHashcode = selectedCustomer.CharterTaxHashcode;
            process.Person.PurchaseTaxHashcode = selectedCustomer.PurchaseTaxHashcode;

            process.Person.ShippingHashcode = selectedCustomer.ShippingHashcode;
            process.Person.InstallationShippingHashcode = selectedCustomer.InstallationShippingHashcode;
            process.Person.ManufacturingShippingHashcode = selectedCustomer.ManufacturingShippingHashcode;
            process.Person.SellingShippingHashcode = selectedCustomer.SellingShippingHashcode;
            process.Person.ServiceShippingHashcode = selectedCustomer.ServiceShippingHashcode;
            process.Person.CharterShippingHashcode = selectedCustomer.CharterShippingHashcode;
            process.Person.PurchaseShippingHashcode = selectedCustomer.PurchaseShippingHashcode;
            process.Person.ReminderShippingHashcode = selectedCustomer.ReminderShippingHashcode;

            process.Person.ShippingReturnHashcode = selectedCustomer.ShippingReturnHashcode;
            process.Person.InstallationShippingReturnHashcode = selectedCustomer.InstallationShippingReturnHashcode;
            process.Person.ManufacturingShippingReturnHashcode = selectedCustomer.ManufacturingShippingReturnHashcode;
            process.Person.ServiceShippingReturnHashcode = selectedCustomer.ServiceShippingReturnHashcode;
            process.Person.CharterShippingReturnHashcode = selectedCustomer.CharterShippingReturnHashcode;
            process.Person.ReminderShippingReturnHashcode = selectedCustomer.ReminderShippingReturnHashcode;

            process.Person.PaymentHashcode = selectedCustomer.PaymentHashcode;
            process.Person.InstallationPaymentHashcode = selectedCustomer.InstallationPaymentHashcode;
            process.Person.ManufacturingPaymentHashcode = selectedCustomer.ManufacturingPaymentHashcode;
            process.Person.SellingPaymentHashcode = selectedCustomer.SellingPaymentHashcode;
            process.Person.ServicePaymentHashcode = selectedCustomer.ServicePaymentHashcode;
            process.Person.CharterPaymentHashcode = selectedCustomer.CharterPaymentHashcode;
            process.Person.PurchasePaymentHashcode = selectedCustomer.PurchasePaymentHashcode;
            process.Person.ReminderPaymentHashcode = selectedCustomer.ReminderPaymentHashcode;

            process.Person.Valuta = selectedCustomer.Valuta;
            process.Person.InstallationValuta = selectedCustomer.InstallationValuta;
            process.Person.ManufacturingValuta = selectedCustomer.ManufacturingValuta;
            process.Person.SellingValuta = selectedCustomer.SellingValuta;
            process.Person.ServiceValuta = selectedCustomer.ServiceValuta;
            process.Person.CharterValuta = selectedCustomer.CharterValuta;
            process.Person.PurchaseValuta = selectedCustomer.PurchaseValuta;
            process.Person.ReminderValuta = selectedCustomer.ReminderValuta;

            process.Person.TermsHashcode = selectedCustomer.TermsHashcode;
            process.Person.InstallationTermsHashcode = selectedCustomer.InstallationTermsHashcode;
            process.Person.ManufacturingTermsHashcode = selectedCustomer.ManufacturingTermsHashcode;
            process.Person.SellingTermsHashcode = selectedCustomer.SellingTermsHashcode;
            process.Person.ServiceTermsHashcode = selectedCustomer.ServiceTermsHashcode;
            process.Person.CharterTermsHashcode = selectedCustomer.CharterTermsHashcode;
            process.Person.PurchaseTermsHashcode = selectedCustomer.PurchaseTermsHashcode;
            process.Person.ReminderTermsHashcode = selectedCustomer.ReminderTermsHashcode;

            process.Person.PriceGroup = selectedCustomer.PriceGroup;
            process.Person.InstallationPriceGroup = selectedCustomer.InstallationPriceGroup;
            process.Person.ManufacturingPriceGroup = selectedCustomer.ManufacturingPriceGroup;
            process.Person.SellingPriceGroup = selectedCustomer.SellingPriceGroup;
            process.Person.ServicePriceGroup = selectedCustomer.ServicePriceGroup;
            process.Person.CharterPriceGroup = selectedCustomer.CharterPriceGroup;
            process.Person.PurchasePriceGroup = selectedCustomer.PurchasePriceGroup;

            process.Person.AccountingHashcode = selectedCustomer.AccountingHashcode;
            process.Person.AccountNumber = selectedCustomer.AccountNumber;
            process.Person.Currency = selectedCustomer.Currency;

            process.Person.BankCode = selectedCustomer.BankCode;
            process.Person.BankName = selectedCustomer.BankName;
            process.Person.BankAccountNumber = selectedCustomer.BankAccountNumber;
            process.Person.BankIBAN = selectedCustomer.BankIBAN;
            process.Person.BankBIC = selectedCustomer.BankBIC;
            process.Person.BankAccountHolder = selectedCustomer.BankAccountHolder;
            process.Person.BankPayPal = selectedCustomer.BankPayPal;
            process.Person.BankStreet = selectedCustomer.BankStreet;
            process.Person.BankCity = selectedCustomer.BankCity;
            process.Person.BankZipcode = selectedCustomer.BankZipcode;
            process.Person.BankIbanValid = selectedCustomer.BankIbanValid;
            process.Person.BankDataValid = selectedCustomer.BankDataValid;

            process.Person.BankCode2 = selectedCustomer.BankCode2;
            process.Person.BankName2 = selectedCustomer.BankName2;
            process.Person.BankAccountNumber2 = selectedCustomer.BankAccountNumber2;
            process.Person.BankIBAN2 = selectedCustomer.BankIBAN2;
            process.Person.BankBIC2 = selectedCustomer.BankBIC2;
            process.Person.BankAccountHolder2 = selectedCustomer.BankAccountHolder2;
            process.Person.BankPayPal2 = selectedCustomer.BankPayPal2;
            process.Person.BankStreet2 = selectedCustomer.BankStreet2;
            process.Person.BankCity2 = selectedCustomer.BankCity2;
            process.Person.BankZipcode2 = selectedCustomer.BankZipcode2;
            process.Person.BankIban2Valid = selectedCustomer.BankIban2Valid;
            process.Person.BankData2Valid = selectedCustomer.BankData2Valid;

            process.Person.Company = selectedCustomer.Company;
            process.Person.Name2 = selectedCustomer.Name2;
            process.Person.Street = selectedCustomer.Street;
            process.Person.Zipcode = selectedCustomer.Zipcode;
            process.Person.City = selectedCustomer.City;
            process.Person.Country = selectedCustomer.Country;
            process.Person.AddressAddition = selectedCustomer.AddressAddition;
            process.Person.AddressAddition2 = selectedCustomer.AddressAddition2;
            process.Person.AddressAddition3 = selectedCustomer.AddressAddition3;
            process.Person.VAT = selectedCustomer.VAT;

            process.Person.Gender = selectedCustomer.Gender;
            process.Person.Title = selectedCustomer.Title;
            // These four values come from the form, so contact changes typed here are saved only
            // on the process, not on the master customer.
            process.Person.Firstname = TextBoxCustomerContactFirstname.Text;
            process.Person.Lastname = TextBoxCustomerContactLastname.Text;
            process.Person.Tel = TextBoxCustomerTel1.Text;
            process.Person.Tel2 = selectedCustomer.Tel2;
            process.Person.Mobile = selectedCustomer.Mobile;
            process.Person.Fax = selectedCustomer.Fax;
            process.Person.Email = TextBoxCustomerEmail.Text;
            process.Person.WebAddress = selectedCustomer.WebAddress;
            process.Person.CustomerNumber = selectedCustomer.CustomerNumber;

            // The process-level settings are picked by type and variation from the customer's
            // per-area values copied above.
            process.SetTax(selectedCustomer.GetTaxForProcessType(process?.ProcessType, process?.ProcessVariation));
            process.SetShipping(selectedCustomer.GetShippingForProcessType(process?.ProcessType, process?.ProcessVariation));
            process.SetShippingReturn(selectedCustomer.GetShippingReturnForProcessType(process?.ProcessType, process?.ProcessVariation));
            process.SetPayment(selectedCustomer.GetPaymentForProcessType(process?.ProcessType, process?.ProcessVariation));
            process.SetTerms(selectedCustomer.GetTermsForProcessType(process?.ProcessType, process?.ProcessVariation));
        }

        /// <summary>
        /// Supplier counterpart of SaveGeneralCustomer, with fewer fields. Only the phone number
        /// comes from the form, and only the base tax, shipping, payment and terms hashcodes are
        /// copied, with no per-type resolution onto the process.
        /// </summary>
        private void SaveGeneralSupplier(Process process, Person selectedSupplier)
        {
            if (process == null || selectedSupplier == null)
            {
                return;
            }
            // SetPerson2 assigns the supplier slot; the fields below then overwrite its values.
            process.SetPerson2(selectedSupplier);
            process.Person2.SourceHashcode = ((selectedSupplier as ProcessPersonCopy)?.SourceHashcode ?? selectedSupplier.Hashcode);
            process.Person2.DiscountRentalMaterial = selectedSupplier.DiscountRentalMaterial;
            process.Person2.DiscountSaleMaterial = selectedSupplier.DiscountSaleMaterial;
            process.Person2.DiscountConsumables = selectedSupplier.DiscountConsumables;
            process.Person2.DiscountStaff = selectedSupplier.DiscountStaff;
            process.Person2.DiscountTransport = selectedSupplier.DiscountTransport;
            process.Person2.DiscountService = selectedSupplier.DiscountService;
            process.Person2.CreditLimit = selectedSupplier.CreditLimit;
            process.Person2.PhoneIsBlocked = selectedSupplier.PhoneIsBlocked;
            process.Person2.PersonGroupHashcode = selectedSupplier.PersonGroupHashcode;
            process.Person2.Addition = selectedSupplier.Addition;
            process.Person2.Addition2 = selectedSupplier.Addition2;
            process.Person2.Addition3 = selectedSupplier.Addition3;
            process.Person2.CustomerSince = selectedSupplier.CustomerSince;
            process.Person2.Birthday = selectedSupplier.Birthday;
            process.Person2.VAT = selectedSupplier.VAT;
            process.Person2.AdvertisingAllowed = selectedSupplier.AdvertisingAllowed;
            process.Person2.Details = selectedSupplier.Details;
            process.Person2.Block = selectedSupplier.Block;

            process.Person2.TaxHashcode = selectedSupplier.TaxHashcode;

            process.Person2.ShippingHashcode = selectedSupplier.ShippingHashcode;

            process.Person2.PaymentHashcode = selectedSupplier.PaymentHashcode;

            process.Person2.TermsHashcode = selectedSupplier.TermsHashcode;

            process.Person2.AccountingHashcode = selectedSupplier.AccountingHashcode;
            process.Person2.AccountNumber = selectedSupplier.AccountNumber;
            process.Person2.Currency = selectedSupplier.Currency;

            process.Person2.BankCode = selectedSupplier.BankCode;
            process.Person2.BankName = selectedSupplier.BankName;
            process.Person2.BankAccountNumber = selectedSupplier.BankAccountNumber;
            process.Person2.BankIBAN = selectedSupplier.BankIBAN;
            process.Person2.BankBIC = selectedSupplier.BankBIC;
            process.Person2.BankAccountHolder = selectedSupplier.BankAccountHolder;
            process.Person2.BankPayPal = selectedSupplier.BankPayPal;
            process.Person2.BankStreet = selectedSupplier.BankStreet;
            process.Person2.BankCity = selectedSupplier.BankCity;
            process.Person2.BankZipcode = selectedSupplier.BankZipcode;
            process.Person2.BankIbanValid = selectedSupplier.BankIbanValid;
            process.Person2.BankDataValid = selectedSupplier.BankDataValid;

            process.Person2.BankCode2 = selectedSupplier.BankCode2;
            process.Person2.BankName2 = selectedSupplier.BankName2;
            process.Person2.BankAccountNumber2 = selectedSupplier.BankAccountNumber2;
            process.Person2.BankIBAN2 = selectedSupplier.BankIBAN2;
            process.Person2.BankBIC2 = selectedSupplier.BankBIC2;
            process.Person2.BankAccountHolder2 = selectedSupplier.BankAccountHolder2;
            process.Person2.BankPayPal2 = selectedSupplier.BankPayPal2;
            process.Person2.BankStreet2 = selectedSupplier.BankStreet2;
            process.Person2.BankCity2 = selectedSupplier.BankCity2;
            process.Person2.BankZipcode2 = selectedSupplier.BankZipcode2;
            process.Person2.BankIban2Valid = selectedSupplier.BankIban2Valid;
            process.Person2.BankData2Valid = selectedSupplier.BankData2Valid;

            process.Person2.Company = selectedSupplier.Company;
            process.Person2.Name2 = selectedSupplier.Name2;
            process.Person2.Street = selectedSupplier.Street;
            process.Person2.Zipcode = selectedSupplier.Zipcode;
            process.Person2.City = selectedSupplier.City;
            process.Person2.Country = selectedSupplier.Country;
            process.Person2.AddressAddition = selectedSupplier.AddressAddition;
            process.Person2.AddressAddition2 = selectedSupplier.AddressAddition2;
            process.Person2.AddressAddition3 = selectedSupplier.AddressAddition3;
            process.Person2.VAT = selectedSupplier.VAT;

            process.Person2.Gender = selectedSupplier.Gender;
            process.Person2.Title = selectedSupplier.Title;
            // Phone is the only supplier value taken from a text box.
            process.Person2.Tel = TextBoxSupplierTel1.Text;
            process.Person2.Tel2 = selectedSupplier.Tel2;
            process.Person2.Mobile = selectedSupplier.Mobile;
            process.Person2.Fax = selectedSupplier.Fax;
            process.Person2.WebAddress = selectedSupplier.WebAddress;
            process.Person2.CustomerNumber = selectedSupplier.CustomerNumber;
        }

        /// <summary>
        /// Merges the working set into the process. Positions already present are not added twice,
        /// removed ones are dropped and handed over as RemovedPositions, and every position is
        /// pointed at the process.
        /// </summary>
        private void SavePositions(DataCollection dataCollection, Process process, IEnumerable<Position> positions, List<Position> removedPositions)
        {
            // Sub-grouping of positions is switched off for every process saved through this
            // window.
            process.UsePositionSubGroups = false;
            process.Positions.AddUniqueRange(positions);
            process.Positions.Remove(removedPositions);
            process.RemovedPositions = removedPositions;
            foreach (Position p in positions)
            {
                p.Process = process;

            }
        }

        /// <summary>
        /// Checks the typed identifier against the processes in the same number range. It queries
        /// the processes with that identifier first, so stored processes outside memory are
        /// compared too. Returns false and appends ErrorMessageInvalidIdentifier on a duplicate;
        /// without checkIdentifier it always returns true.
        /// </summary>
        public Boolean TabGeneralIsValid(ref String errorMessage, ProcessVariation processVariation, Client client, Boolean checkIdentifier = true)
        {
            var errorMessageBuilder = new StringBuilder(errorMessage);

            Boolean valid = true;

            if (checkIdentifier)
            {
                // Single quotes are doubled for the query text. Example: A'1 becomes A''1.
                DataCollection.CurrentInstance.AppendProcesses("Identifier='" + TextBoxIdentifier.Text.Replace("'", "''") + "'");
                // A match counts only if it is another process and its number range equals this
                // one's. Example: the same identifier under a client with a different number range
                // is allowed.
                if (_dataCollection.Processes.Any(p => p != _process && p.Identifier == TextBoxIdentifier.Text 
                    && GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, p.Client, p.ProcessType, p.ProcessVariation) == GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, client, _process.ProcessType, processVariation)))
                {
                    valid = false;
                    errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidIdentifier"));
                }
            }

            errorMessage += errorMessageBuilder.ToString();
            return valid;
        }

        /// <summary>
        /// Copies both detail texts and the document lists into the process; it has no failure case
        /// and always returns true.
        /// </summary>
        private Boolean SaveDetailsDocuments(DataCollection dataCollection, Process process, ProcessType processType, ProcessVariation processVariation, GenericNumber genericNumer, Boolean isNew)
        {
            Boolean saved = true;

            process.EventDetails = TextBoxDetails.Text;
            process.EventDetails2 = TextBoxDetails2.Text;
            process.Documents = DocumentUserControl.Documents;
            process.RemovedDocuments = DocumentUserControl.RemovedDocuments;

            return saved;
        }

        #endregion Save

        #region Forms



        /// <summary>
        /// Resets the customer fields, then stores the person, which may be null, and renders it. A
        /// null person leaves the placeholder text and disabled fields.
        /// </summary>
        public void AugmentCustomerForm(Person person, Boolean full = true)
        {
            ResetFormCustomer();
            _customer = person;
            if (person != null)
            {
                RenderFormCustomer(person);
            }
        }

        /// <summary>
        /// Enables and fills the four contact fields that SaveGeneralCustomer reads back.
        /// </summary>
        private void RenderFormCustomer(Person person)
        {
            EnableFormCustomer(true);

            TextBoxSelectedCustomer.Text = person.ToString();
            TextBoxCustomerContactFirstname.Text = person.Firstname;
            TextBoxCustomerContactLastname.Text = person.Lastname;
            TextBoxCustomerTel1.Text = person.Tel;
            TextBoxCustomerEmail.Text = person.Email;
        }

        /// <summary>
        /// Puts back the placeholder and empties and disables the contact fields.
        /// </summary>
        private void ResetFormCustomer()
        {
            EnableFormCustomer(false);

            TextBoxSelectedCustomer.Text = _controlTranslator.TranslateCode("InfoNoticeChoosePerson");
            TextBoxCustomerContactFirstname.Text = String.Empty;
            TextBoxCustomerContactLastname.Text = String.Empty;
            TextBoxCustomerTel1.Text = String.Empty;
            TextBoxCustomerEmail.Text = String.Empty;
        }

        /// <summary>
        /// Toggles only the four editable contact fields, not the selected-person box.
        /// </summary>
        private void EnableFormCustomer(Boolean isEnabled)
        {
            TextBoxCustomerContactFirstname.IsEnabled = isEnabled;
            TextBoxCustomerContactLastname.IsEnabled = isEnabled;
            TextBoxCustomerTel1.IsEnabled = isEnabled;
            TextBoxCustomerEmail.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Supplier counterpart of AugmentCustomerForm, also resetting the vehicle and driver
        /// fields.
        /// </summary>
        public void AugmentSupplierForm(Person person, Boolean full = true)
        {
            ResetFormSupplier();
            _supplier = person;
            if (person != null)
            {
                RenderFormSupplier(person);
            }
        }

        /// <summary>
        /// Shows the supplier name and phone. The vehicle data is shown only when the process
        /// already has a vehicle. The driver combo is set from the process's stored driver.
        /// </summary>
        private void RenderFormSupplier(Person person)
        {
            EnableFormSupplier(true);

            TextBoxSelectedSupplier.Text = person.ToString();
            TextBoxSupplierTel1.Text = person.Tel;
            if (this._process.PersonVehicle != null)
                RenderPersonVehicleData();
            ComboBoxDriver.SelectedItem = _process.ProcessDriver;
        }

        /// <summary>
        /// Also clears every vehicle field and the driver selection, so switching suppliers never
        /// shows the previous supplier's vehicle.
        /// </summary>
        private void ResetFormSupplier()
        {
            EnableFormSupplier(false);

            TextBoxSelectedSupplier.Text = _controlTranslator.TranslateCode("InfoNoticeChoosePerson");
            TextBoxSupplierTel1.Text = String.Empty;
            TextBoxSupplierVehicle.Text = String.Empty;
            ComboBoxDriver.SelectedItem = null;
            TextBoxSupplierVehicleLicense.Text = String.Empty;
            TextBoxSupplierVehicleMaxVolume.Text = String.Empty;
            TextBoxSupplierVehicleMaxWeight.Text = String.Empty;
        }

        /// <summary>
        /// Shows the vehicle name, licence plate, maximum volume and weight from
        /// _process.PersonVehicle. The driver is selected again from the process.
        /// </summary>
        private void RenderPersonVehicleData()
        {
            if (_process != null)
            {
                TextBoxSupplierVehicle.Text = _process.PersonVehicle.Name;
                ComboBoxDriver.SelectedItem = _process.ProcessDriver;
                TextBoxSupplierVehicleLicense.Text = _process.PersonVehicle.LicensePlate;
                TextBoxSupplierVehicleMaxVolume.Text = _process.PersonVehicle.MaxLoadVolume.ToString();
                TextBoxSupplierVehicleMaxWeight.Text = _process.PersonVehicle.MaxLoadWeight.ToString();
            }
        }

        /// <summary>
        /// The phone, both vehicle buttons and the driver combo are usable only while a supplier is
        /// shown.
        /// </summary>
        private void EnableFormSupplier(Boolean isEnabled)
        {
            TextBoxSupplierTel1.IsEnabled = isEnabled;
            ButtonSelectSupplierVehicle.IsEnabled = isEnabled;
            ButtonEditSupplierVehicle.IsEnabled = isEnabled;
            ComboBoxDriver.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Adds the given positions to the working set without duplicates. The grid and chart are
        /// refreshed only when at least one position exists.
        /// </summary>
        public void AugmentPositionsForm(IndexedStorableDictionary<Position> positions)
        {
            ResetFormPositions();
            // AddUniqueRange skips positions already in the set, so calling this again with the
            // same positions adds nothing.
            _positions.AddUniqueRange(positions);

            if (_positions != null && _positions.Count > 0)
            {
                RenderFormPositions();
            }
        }

        private void RenderFormPositions()
        {
            EnableFormPositions(true);
            RefreshDataGridPositions();
        }

        private void ResetFormPositions()
        {
        }

        private void EnableFormPositions(Boolean isEnabled)
        {
        }
        #endregion Forms

        #region

        /// <summary>
        /// Grid columns follow the configured selling position columns.
        /// </summary>
        private void InitializeDataGridPositions()
        {
            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.SellingPositionColumns);
        }

        /// <summary>
        /// Adds positions while keeping at most one position per article summary, compared with ==.
        /// Example: adding articles A and B when A is already listed adds B and shows one popup for
        /// A.
        /// </summary>
        private void AddNewPositionsToExistingPositions(List<Position> positions)
        {
            foreach (var pos in positions)
            {
                Boolean posWithArticleExists = _positions.Any(p => p.ArticleSummary == pos.ArticleSummary);

                if (!posWithArticleExists)
                {
                    _positions.Add(pos);

                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, String.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorPositionWithArticleExists"), pos.ArticleSummary.Name), false);
                    continue;
                }
            }
        }

        /// <summary>
        /// Recalculates display indexes, ordered quantities, transport connections and approvals,
        /// then rebinds the grid and the chart. The order matters because the grid shows the
        /// computed values. Exceptions are logged and not rethrown, so callers carry on.
        /// </summary>
        public void RefreshDataGridPositions()
        {
            try
            {
                Position.CalculatePositionDisplayIndex(_dataCollection.Configuration, this._positions);
                var positions = this._positions.AsEnumerable();
                OrderConnectionController.CalculatePositionOrderedQuantity(_dataCollection, _process, positions);
                TransportController.CalculateConnections(_dataCollection, _process, positions);
                ProcessController.CalculateProcessApprovals(_dataCollection, _process, positions);
                DataGridControls.AssignDataToDataGrid(DataGridPositions, positions);
                // The chart reads the process's precalculated totals, not the grid rows.
                RefreshRentabilityAchses(_process);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region #Chart

        /// <summary>
        /// Sets up the rentability chart. DataContext is this window, so the XAML bindings find
        /// SeriesCollection, Labels and Formatter. The three series use the three value lists that
        /// RefreshRentabilityAchses refills, and the colors apply in series order: turnover, costs,
        /// total margin.
        /// </summary>
        private void InitializeRentability()
        {
            this.DataContext = this;
            BarChart.SeriesColors = new ColorsCollection();
            BarChart.SeriesColors.AddRange(new List<System.Windows.Media.Color>
            {
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ff3131b5"),
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffb57070"),
                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ff31b53a")
            });

            SeriesCollection = new SeriesCollection
            {
                new RowSeries { Values = _turnoverValues, Title = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridTurnoverNet") },
                new RowSeries { Values = _costsValues, Title = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridCalculatedCostsNet") },
                new RowSeries { Values = _totalMargeValues, Title = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridTotalMargeNet") }
            };

            // Axis values show two decimals with thousands separators in the current culture.
            Formatter = value => value.ToString("N2");
            // One empty label, because each series holds a single bar.
            Labels = new [] { "" };
            // No left draw margin, so the bars start at the chart's edge.
            BarChart.SetDrawMarginLeft(0d);
        }

        /// <summary>
        /// Assigned once in InitializeRentability; later refreshes change the values inside the
        /// series, not this object.
        /// </summary>
        public SeriesCollection SeriesCollection { get; set; }
        /// <summary>
        /// Raises PropertyChanged on set, so a new label array reaches the chart.
        /// </summary>
        public String[] Labels
        {
            get { return _labels; }
            set
            {
                _labels = value;
                NotifyPropertyChanged("Labels");
            }
        }
        public Func<Double, String> Formatter { get; set; }


        #endregion #Chart


        #region IStorableHandlerUserControl
        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Checks the typed identifier for duplicates in its number range, as saving does. A new
        /// process still showing the placeholder has no identifier to check.
        /// </summary>
        public Boolean Validate()
        {
            String validationMessage = String.Empty;
            Boolean isNew = _process == null || !_process.IsStored;
            // The identifier is checked whenever the process is stored, or when a new process has
            // a typed identifier rather than the placeholder.
            Boolean checkIdentifier = !isNew || TextBoxIdentifier.Text != _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNumberWillBeGenerated");
            return TabGeneralIsValid(ref validationMessage, _processVariation, _client, checkIdentifier);
        }
        #endregion IStorableHandlerUserControl

        /// <summary>
        /// Shows turnover, costs and total margin in text boxes and as three chart bars. The margin
        /// is the discounted subtotal minus the calculated purchasing costs. Example: turnover 1000
        /// and costs 1200 give a margin of -200. That margin sets the axis minimum to -200 so the
        /// bar stays visible and turns the margin text to the brush named red.
        /// </summary>
        public void RefreshRentabilityAchses(Process process)
        {
            // The brush named green is whatever foreground the turnover box currently has.
            Brush green = this.TextBoxTurnover.Foreground;
            Brush red = (Brush)new BrushConverter().ConvertFromString("#FFB53131");

            Double xMin = 0.0;
            Decimal totalMarge = process.SubtotalDiscountedPrecalculated - process.CalculatedTotalPurchasingPriceNormalizedNetPrecalculated;
            this.TextBoxTurnover.Text = process.SubtotalDiscountedPrecalculated.ToString("N2");
            this.TextBoxCosts.Text = process.CalculatedTotalPurchasingPriceNormalizedNetPrecalculated.ToString("N2");
            // The axis minimum is never above zero; it drops only to fit a negative margin.
            if ((Double)totalMarge < xMin)
                xMin = (Double)totalMarge;
            this.BarChart.AxisX[0].MinValue = xMin;
            this.TextBoxTotalMarge.Foreground = totalMarge >= 0 ? green : red;
            this.TextBoxTotalMarge.Text = totalMarge.ToString("N2");
            // Each list is cleared before adding, so it always holds exactly one value.
            _turnoverValues.Clear();
            _turnoverValues.Add((Double)process.SubtotalDiscountedPrecalculated);
            _costsValues.Clear();
            _costsValues.Add((Double)process.CalculatedTotalPurchasingPriceNormalizedNetPrecalculated);
            _totalMargeValues.Clear();
            _totalMargeValues.Add((Double)totalMarge);
        }

        /// <summary>
        /// Replaces a combo's items with the list, optionally preceded by an empty string entry.
        /// </summary>
        private void AddItemsForComboBox(ComboBox comboBox, IList items, Boolean insertEmptyEntry = false)
        {
            comboBox.Items.Clear();
            if(insertEmptyEntry)
            {
                comboBox.Items.Add("");
            }
            for (Int32 i = 0; i < items.Count; i++)
            {
                comboBox.Items.Add(items[i]);
            }
        }

        #region Window

        /// <summary>
        /// Asks to save on close only when save and apply are allowed, the user wants the question,
        /// nothing was saved yet, and the process is neither archived nor read-only. Yes saves and
        /// cancels closing if the save fails; No closes without saving; Cancel keeps the window
        /// open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (CommandSave.CanExecute(null, null) && CommandApply.CanExecute(null, null)
                && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing
                && !Saved
                && (_process == null || (_process != null && !_process.IsArchived && !IsReadOnly))
                )
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSaveProcess"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseProcess"));

                    // After a Yes answer the forced note check runs whether or not saving
                    // succeeded.
                    if (result == MessageBoxResult.Yes)
                    {
                        Boolean success = Save();
                        if (success)
                        {
                            this.Saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }

                        // force Note
                        ProcessHandler.ForceNotice(this, _dataCollection, _process, _processType, this.CheckForcedEditNotesOnExit);
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open without saving.
                        e.Cancel = true;
                    }

                    // When closing is cancelled, the controller held on the process is logged out
                    // and dropped if no sync is running, and the sync flag is reset to null.
                    if (e.Cancel)
                    {
                        if (_process != null)
                        {
                            if (_process.SharepointController != null && _process.SharepointSyncInProgress == false)
                            {
                                _process.SharepointController.Logout();
                                _process.SharepointController = null;
                            }
                            _process.SharepointSyncInProgress = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Stops the splash screen left open by the caller, brings the window forward, then tries
        /// to take the edit lock.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
                //Lock this window
                LockWindow();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Runs after the window is gone. It removes the process from the mail waiting list,
        /// refreshes the process, dashboard and mail tabs, and selects the process in the process
        /// tab. It then releases the lock, clears the button commands and reactivates the owner
        /// window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                //Remove this process from waiting list
                ProcessMailController.RemoveFromWaitingList(CurrentStorable?.Hashcode);

                //Refresh ProcessTab Datagrid
                var tabManager = TabManager.Instance(Owner, null, _dataCollection);
                tabManager.RefreshDataGrid(TabManagerTabs.Process);
                tabManager.RefreshDataGrid(TabManagerTabs.Dashboard);
                tabManager.RefreshDataGrid(TabManagerTabs.Mail);
                // Selection happens only for a process in the data collection, so a never-saved
                // new process is not selected.
                if (tabManager.ProcessUserControlInstance != null && _process != null && _dataCollection.Processes.Contains(_process))
                    tabManager.ProcessUserControlInstance.SelectProcess(_process);

                //Release this window
                ReleaseWindow();
                // Runs after ReleaseWindow; it detaches the commands and cleans up the child
                // controls.
                CleanUpGarbage();

                if (Owner != null)
                    Owner.Activate();

            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// If another owner already holds the lock, the form turns read-only and the notice shows
        /// the owner's name. Otherwise this window takes the lock and remembers that it did.
        /// </summary>
        private void LockWindow()
        {
            if (_process != null)
            {
                String lockOwner = null;
                if (_syncLogDao.ObjectIsLocked(_process, ref lockOwner, false, null))
                {
                    EnableReadOnlyForm(true, String.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), lockOwner));
                }
                else
                {
                    _syncLogDao.LockObject(_process, null);
                    _lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// Releases only a lock this window took, leaving another user's lock in place.
        /// </summary>
        private void ReleaseWindow()
        {
            if (_process != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(_process);
            }
        }

        /// <summary>
        /// Clears the button commands, then lets the document, image and history controls clean up.
        /// </summary>
        private void CleanUpGarbage()
        {
            CleanUpCommandBindings();
            DocumentUserControl.CleanUpGarbage();
            ImageUserControl.CleanUpGarbage();
            HistoryUserControl.CleanUpGarbage();
        }

        /// <summary>
        /// Removes the commands from the save, cancel, apply and the three export buttons,
        /// including the export dropdown buttons.
        /// </summary>
        private void CleanUpCommandBindings()
        {
            Auxiliaries.ClearCommandsForButton(this.SaveButton);
            Auxiliaries.ClearCommandsForButton(this.CancelButton);
            Auxiliaries.ClearCommandsForButton(this.ApplyButton);
            Auxiliaries.ClearCommandsForButton(this.ButtonExportPdf);
            Auxiliaries.ClearCommandsForButton(this.ButtonExportPrint);
            Auxiliaries.ClearCommandsForButton(this.ButtonExportEmail);
        }
        #endregion Window
    }
}
