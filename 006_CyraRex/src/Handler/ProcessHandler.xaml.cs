/*
 * Edits a single process in a window. Each constructor calls Initialize first and only then reads
 * or fills the tab user controls. A new process is built in memory from a type, from a type and
 * variation, or from a process project, and NewProcessAugment or AugmentForm then hands that same
 * instance to every tab. An existing process goes through AugmentForm and then gets its titles.
 * The _process field is shared by all the Can… properties, which combine the process's release
 * flags with rights checks in ProcessController.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Resources.Generic;
using LiveCharts;
using Microsoft.Win32;
using CyraRex.Buttons;
using CyraRex.Resources;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;

namespace CyraRex.Handler
{
    using Models = IxriNo.DataWarehouse.Models;

    /// <summary>
    /// Interaktionslogik für ProcessHandler.xaml
    /// </summary>
    public partial class ProcessHandler : Window, IStorableHandler<Models.Storable.Process>, IStorableHandlerUserControl<Models.Storable.Process>, IStorableHandlerUserControl, IWindow, ICommandPostProcessor, IComponentConnector
    {
        #region properties
        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;
        private Models.Storable.Process _process;
        private bool _automaticReservingOfPositionsInProgress;
        private bool _isNew = false;
        private IndexedStorableDictionary<Position> _positions;
        private List<WorkingDay> _workingDays;
        private Person _personToSaveNotices;
        private bool _saveOnlyProcessStatus;
        private bool _isInitialized;
        private bool _windowShown;
        private bool _applyExecuting = false;
        private bool _exportLockOldValue;
        private Action _onClosedCallback;
        private decimal _processDiscount;
        private bool _enableArticleVisibilityCheckboxes;
        private decimal releasedValue;
        private bool _positionsChanging;
        private bool _forceClearLockVisibilityCollapsed = false;
        /// <summary>
        /// Public and mutable from outside, unlike the private flags around it.
        /// </summary>
        public bool IsLoadingDelayed = false;
        private bool _positionsOnlyEditing = false;
        private ProcessType _processType;
        private decimal _currencyExchangeFactor;
        private object _selectedTabItem;
        private DateTime? _lastSelectionChanged;
        private const int TAB_CONTROL_SELECTION_CHANGED_TIMEOUT = 2;
        private bool _isValidated;
        private bool _expanderIsBusy;
        private SynchronizingLogDataAccessObject _syncLogDao;
        private bool _lockedByMe;
        public bool IsRendered;
      
        /// <summary>
        /// Exposes the same _process instance that the tab controls were given, not a copy.
        /// </summary>
        public Models.Storable.Process CurrentStorable
        {
            get { return _process; }
        }

        bool _existingWorkingDays = false;


        #endregion

        #region IStorableHandler<Process> Members
        /// <summary>
        /// Die Positionen am Process. Über dieses Property kann auf die Positionierung des Processes zugreffen. 
        /// (Siehe "ProcessHandlerPositionsTabUserControl.Positions")
        /// </summary>
        public IndexedStorableDictionary<Position> Positions
        {
            // Reads from the positions tab rather than the _positions field, so the grid's
            // collection is the one callers see and change.
            get
            {
                return ProcessHandlerPositionsTabUserControl.Positions;
            }
            // Assigning does not store the value here; it is routed through OnPositionsChanged,
            // which decides how the tabs take the new positions.
            set
            {
                OnPositionsChanged(this, value);
            }
        }
        /// <summary>
        /// Wird auf True gesetzt wenn der Process gespeichert wurde. 
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Setzt sich bei Änderung in Notizen auf False und wird bei initialisierung + Process laden auf true gesetzt.
        /// (Soll ein anti-eloopen verhalten sein)
        /// </summary>
        public bool CheckForcedEditNotesOnExit { get; set; }
        #endregion
        #region IStorableHandlerUserControl<Process> Members
        /// <summary>
        /// Für den Aufruf das Processhandlers aus der Bestellvorschlagsübersicht heraus wird die setzung einer Variable benötigt,
        /// welche auf den Tab verweist in welchem der Processhandler beim Aufruf geöffnet werden soll. Beispiel TabOpen = ProcessTempaltesUserControl 
        /// </summary>
        public object TabToOpen { get; set; }

        /// <summary>
        /// Für den Aufruf des Processhandlers aus der Bestellvorschlagsübersicht heraus wird die Setzung einer Variable benötigt,
        /// undzwar ObjectToSelect. ObjectTo select bezeichnet die Information die auf dem Tab des Processhandlers markiert werden sollen.
        /// Beispiel ProcessTemplatesUserControl; ObjectToSelect = Position.Teammitglieder.
        /// </summary>
        public object ObjectToSelect { get; set; }

        public bool CanReleaseLimit
        {
            get
            {
                // With no process loaded, the result is false and none of the rights or limit
                // checks below run.
                bool canProcessBeEdited = _process != null;
                if (canProcessBeEdited) {
                    // Only a stored process with no unsaved changes qualifies, so any pending edit
                    // blocks limit release until it is saved.
                    canProcessBeEdited = canProcessBeEdited && (!_process.HasChanged && _process.IsStored);
                    // Checks whether the current user holds the LIMIT_RELEASE right for processes,
                    // independent of the amount involved.
                    bool canLimitBeReleased = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "LIMIT_RELEASE");
                    // Passes only if the process qualifies, the positions meet the minimum margin
                    // for this variation, and the user's limit for this type and variation is at
                    // least the discounted total. For example, a limit of 5000 against a total of
                    // 4000 passes, while a total of 6000 fails.
                    bool  limitCheck  = canProcessBeEdited && ValidationController.IsValidMinimumMargin(_dataCollection.Configuration, _process.ProcessVariation, Positions) && _dataCollection.CurrentUser.GetLimit(_process.ProcessType, _process.ProcessVariation) >= Process.CalculateTotalValue(Positions, _processDiscount);
                    // Because & and | bind tighter than &&, this reads (!IsReadOnly &
                    // canProcessBeEdited) && (canLimitBeReleased | limitCheck). A writable, saved
                    // process can therefore be released by either the right or a limit that covers
                    // the total; with no right, limit 5000 and total 4000, the result is true.
                    canProcessBeEdited = !this.IsReadOnly & canProcessBeEdited && canLimitBeReleased | limitCheck;
                }
                return canProcessBeEdited;
            }
        }

        public bool CanReleasePayment
        {
            get
            {
                // Has no check on the process's own state and defers entirely to the rights check,
                // which is called even when _process is null.
                return ProcessController.CheckUserRightsToReleasePayment(_dataCollection, _process, _dataCollection.CurrentUser);
            }
        }

        public bool CanReleaseForFAExport
        {
            get
            {
                // Once ReleasedForFAExport is set this stays false whatever the user's rights. A
                // null process skips the flag test and leaves the decision to the rights check.
                return (_process == null || _process.ReleasedForFAExport == false) && ProcessController.CheckUserRightsToReleaseForFAExport(_dataCollection, _process, _dataCollection.CurrentUser);
            }
        }

        public bool CanReleaseForForStorageMonitors
        {
            get
            {
                // Like CanReleasePayment, this depends on the rights check alone, with no test of
                // whether the process is already released.
                return ProcessController.CheckUserRightsToReleaseForStorageMonitors(_dataCollection, _process, _dataCollection.CurrentUser);
            }
        }

        public bool CanReleaseForInvoice
        {
            get
            {
                // Returns false once the invoice release flag is set, so the release can be
                // granted only once through this property.
                return (_process == null || _process.ReleasedForInvoice == false) && ProcessController.CheckUserRightsToReleaseForInvoice(_dataCollection, _process, _dataCollection.CurrentUser);
            }
        }

        public bool CanReleaseForConfirmation
        {
            get
            {
                // Returns false once the confirmation release flag is set. A null process is left
                // to the rights check.
                return (_process == null || _process.ReleasedForConfirmation == false) && ProcessController.CheckUserRightsToReleaseForConfirmation(_dataCollection, _process, _dataCollection.CurrentUser);
            }
        }

        public bool CanReleaseForOrder
        {
            get
            {
                // Returns false once the order release flag is set. A null process is left to the
                // rights check.
                return (_process == null || _process.ReleasedForOrder == false) && ProcessController.CheckUserRightsToReleaseForOrder(_dataCollection, _process, _dataCollection.CurrentUser);
            }
        }

        public bool CanReleaseForDispo
        {
            get
            {
                // && binds tighter than ||, so this reads null || (not archived && not cancelled).
                // An archived or cancelled process can never be released for dispo, whatever the
                // rights.
                return (_process == null || _process.IsArchived == false && _process.IsCancelled == false)
                    && ProcessController.CheckUserRightsToReleaseForDispo(_dataCollection, _process, _dataCollection.CurrentUser);
            }
        }

        public bool CanSetExportLock
        {
            get
            {
                // Unlike the release properties, this requires a process to exist and the window
                // to be writable before the rights check is consulted.
                return _process != null && IsReadOnly == false && ProcessController.CheckUserRightsToSetExportLock(_dataCollection, _process, _dataCollection.CurrentUser) == true;
            }
        }

        /// <summary>
        /// Each command is an instance field, so every open window has its own command objects, and
        /// a binding on one window does not react to another window's commands.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandApplyWithoutReservation = new RoutedCommand();
        public RoutedCommand CommandExportPrintProcess = new RoutedCommand();
        public RoutedCommand CommandExportPrintProcessWithoutAttachments = new RoutedCommand();
        public RoutedCommand CommandExportPrintPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintSummarizedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintGroupedBySubGroupAndTradePackingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintGroupedByTragePackagingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintNonGroupedPackagingList = new RoutedCommand();
        public RoutedCommand CommandExportPrintRapport = new RoutedCommand();
        public RoutedCommand CommandExportPrintDeviceChecks = new RoutedCommand();
        public RoutedCommand CommandExportPdfProcess = new RoutedCommand();
        public RoutedCommand CommandExportPdfProcessWithoutAttachments = new RoutedCommand();
        public RoutedCommand CommandExportPdfPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfSummarizedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfGroupedBySubGroupAndTradePackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfGroupedByTragePackagingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfNonGroupedPackagingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfRapport = new RoutedCommand();
        public RoutedCommand CommandExportPdfDeviceChecks = new RoutedCommand();
        public RoutedCommand CommandExportExcel = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailProcess = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailProcessWithoutAttachments = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailSummarizedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailGroupedBySubGroupAndTradePackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailGroupedByTragePackagingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailNonGroupedPackagingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfDirectMailRapport = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiProcess = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiProcessWithoutAttachments = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiSummarizedPackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiGroupedBySubGroupAndTradePackingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiGroupedByTragePackagingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiNonGroupedPackagingList = new RoutedCommand();
        public RoutedCommand CommandExportPdfMapiRapport = new RoutedCommand();
        public RoutedCommand CommandConvertToLetter = new RoutedCommand();
        public RoutedCommand CommandExportEmail = new RoutedCommand();
        public RoutedCommand CommandShowErrorSolutions = new RoutedCommand();
        public RoutedCommand CommandValidateProcess = new RoutedCommand();
        public RoutedCommand CommandCreateReminder = new RoutedCommand();
        public RoutedCommand CommandRequestAccess = new RoutedCommand();
        public RoutedCommand CommandClearLock = new RoutedCommand();

        private Dictionary<string, RoutedCommand> _commandCollection;

        private Dictionary<string, Binding> _bindingCollection;

        #endregion

        /// <summary>
        /// Erstellt die Form für einen neuen Process des angegebenen Typs. 
        /// Wird eine Person übergeben, wird diese als Kunde gesetzt.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="processType"></param>
        /// <param name="person"></param>
        public ProcessHandler(DataCollection dataCollection, Models.Enum.ProcessType processType, Person person = null)
        {
            // Runs before any process exists, with isNew set, so the type-dependent setup below
            // works on controls that Initialize has already prepared.
            Initialize(dataCollection, processType, isNew: true);

            // Applies the type to the controls before the process object is created, so the
            // variation combo box holds a selection by the time it is read below.
            OnProcessTypeChanged(this, processType);
            _enableArticleVisibilityCheckboxes = true;
            // A fresh process has no stored data, so the loaded flags below are set at once,
            // letting nothing try to load them later.
            _process = new Models.Storable.Process();
            _process.IsLoaded = true;
            _process.PositionsLoaded = true;
            _process.ProcessType = _processType;
            // The variation comes from the combo box selection, not from a parameter. The as cast
            // gives null if the selected item is not a ProcessVariation.
            _process.ProcessVariation = ProcessHandlerGeneralTabUserControl.ProcessVariationComboBox.SelectedItem as ProcessVariation;
            // Accepts a null person, so the customer handling runs even when no customer was
            // passed.
            OnCustomerChanged(this, person);
            NewProcessAugment();
            // Templates are rendered again only when a customer was supplied, and only after
            // NewProcessAugment has given the process to every control.
            if (person != null) RerenderProcessTemplatesUserControl(ProcessHandlerGeneralTabUserControl.CurrentClient, person);
        }

        public ProcessHandler(DataCollection dataCollection, Models.Enum.ProcessType processType, ProcessVariation processVariation)
        {
            // The caller's variation goes to Initialize here, instead of being read back from the
            // combo box as in the constructor above.
            Initialize(dataCollection, processType, isNew: true, processVariation: processVariation);

            OnProcessTypeChanged(this, processType);
            _enableArticleVisibilityCheckboxes = true;
            _process = new Models.Storable.Process();
            _process.IsLoaded = true;
            _process.PositionsLoaded = true;
            _process.ProcessType = _processType;
            // Assigned directly from the parameter. This constructor takes no person, so no
            // customer is set.
            _process.ProcessVariation = processVariation;
            NewProcessAugment();
        }

        public ProcessHandler(DataCollection dataCollection, Models.Enum.ProcessType processType, Models.Storable.ProcessProject processProject)
        {
            Initialize(dataCollection, processType, isNew: true);

            _enableArticleVisibilityCheckboxes = true;

            // Starts from a default process for the project's client with an Undefined variation,
            // instead of an empty object; the project's data is copied onto it next.
            _process = ProcessController.CreateDefaultProcess(dataCollection, _processType, ProcessVariation.Undefined,
                processProject.Client, null);
            _process.IsLoaded = true;
            _process.PositionsLoaded = true;
            _process.ProcessType = _processType;

            // Charter and purchase processes get the transfer with its last flag false, and every
            // other type gets it with true.
            if (
                processType.In(ProcessType.CharterProcess, ProcessType.PurchaseProcess))
            {
                ProcessController.TrasmitProcessProjectDataToProcess(dataCollection, processProject, _process, true,
                    false);
            }
            else
            {
                ProcessController.TrasmitProcessProjectDataToProcess(dataCollection, processProject, _process, true,
                    true);
            }

            // Uses AugmentForm with its flag set instead of NewProcessAugment, so the tabs are
            // filled through the same path used for existing processes.
            AugmentForm(_process, true);

            SelectedProcessProjectChanged(processProject, false);

            // Unlike the other two constructors for new processes, the type change is applied
            // last, after the project data and the form are in place.
            OnProcessTypeChanged(this, processType);
        }

        /// <summary>
        /// Initializes all User Controls and release checkboxes for a new Process.
        /// </summary>
        private void NewProcessAugment()
        {
            // Every tab below receives this same _process instance, so edits made in one tab are
            // seen by the others without copying.
            ProcessHandlerGeneralTabUserControl.Process = _process;

            // The working-days control gets the process's own day factor settings, client and
            // person, with the final argument false.
            ProcessHandlerGeneralTabUserControl.ProcessWorkingDaysUserControl.AugmentForm(_process.WorkingDays,
                _process.DayFactorType, _process.OverwrittenDayFactor, _process.Client, _process.Person, false);

            ProcessHandlerTimeTableTabUserControl.AugmentForm(_process);

            ProcessHandlerTimeTrackingPresetsTabItemControl.AugmentForm(_process);

            ProcessHandlerPositionsTabUserControl.CurrentProcess = _process;

            ProcessTemplatesUserControl.AugmentForm(_process.Client, _process);

            ProcessUserUserControl.AugmentForm(_process.Client, _process);

            ProcessTargetWarehousesUserControl.AugmentForm(_process);

            ProcessHandlerSharepointUserControl.AugmentForm(_process, DirectoryDocumentsUserControl);

            // Refreshes the positions grid with null after the current process has been set on the
            // positions tab.
            ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions(null);
            // The property-value control is keyed by the numeric value of the process type
            // together with the process as owner.
            PropertyValueUserControl.AugmentForm(_process, OwnerType.Process, _process.ProcessType.NumericValue);
            // Each release checkbox is drawn from the matching flag on the process. For a freshly
            // created process these are whatever its defaults are.
            RenderPaymentReleasedCheckbox(_process.PaymentReleased);
            RenderReleasedForFAExportCheckbox(_process.ReleasedForFAExport);
            RenderReleasedForStorageMonitorsCheckbox(_process.ReleasedForStorageMonitors);
            RenderReleasedForConfirmationCheckbox(_process.ReleasedForConfirmation);
            RenderReleasedForOrderCheckbox(_process.ReleasedForOrder);
            RenderReleasedForInvoiceCheckbox(_process.ReleasedForInvoice);
            RenderReleasedForDispoCheckbox(_process.ReleasedForDispo);

            // The required-documents form is rebuilt with its flag set, after all tabs hold the
            // process.
            RerenderFormRequiredDocuments(_process, true);

            // Set last, so _isInitialized is true only once every control has been handed the new
            // process.
            _isInitialized = true;
        }

        /// <summary>
        /// Creates the Form for an existing Process.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="process"></param>
        public ProcessHandler(DataCollection dataCollection, Models.Storable.Process process)
        {
            // Both the type and the variation come from the stored process, and isNew is false.
            Initialize(dataCollection, process.ProcessType, isNew: false, processVariation: process.ProcessVariation);
            AugmentForm(process);

            // Titles are set after AugmentForm, so they are built from the process as the form
            // received it.
            SetWindowTitles(dataCollection, process);
            // The tracking numbers tab is made visible only for delivery notes. For other
            // variations its visibility is left as Initialize and AugmentForm set it.
            if (process.ProcessVariation == ProcessVariation.DeliveryNote)
            {
                TabItemTrackingNumbers.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Sets the title of the Window and the title label
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="process"></param>
        private void SetWindowTitles(DataCollection dataCollection, Models.Storable.Process process)
        {
            // The label copies Title, so Title has to be assigned first for the label to show the
            // new text.
            Title = TranslateTitle(dataCollection, process);
            LabelProcessTitle.Content = Title;
        }
    }

}
