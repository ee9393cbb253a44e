/*
 * Runs a WPF window that creates a new pre-planning process or edits a stored one, with each tab
 * delegating to a child user control. The first constructor builds a fresh Confirmation process
 * shown through wizard navigation, and the second loads a given process through AugmentForm, which
 * fills every tab and switches the form to read-only when a payment plan, cancellation, archiving
 * or another user's lock applies. Save runs SaveFullProcess, which has each tab write its data
 * into the shared _process in a fixed order and stops at the first failure. It then stores the
 * process and adds a created or edited history entry. The window locks the process when it loads
 * and releases that lock when it closes; on closing it may ask the user to save and may demand a
 * forced edit note.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Resources;
using CyraRex.Models;
using CyraRex.Buttons;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Core.Storing.Models;

namespace CyraRex.Handler
{ 
    /// <summary>
    /// Interaktionslogik für PrePlanningProcessHandler.xaml
    /// </summary>
    public partial class PrePlanningProcessHandler : Window, IStorableHandlerUserControl<IxriNo.DataWarehouse.Models.Storable.Process>
    {
        #region IUpdatableStorableUserControl
        /// <summary>
        /// Shared data source for lookups, rights, settings and translations. Initialize assigns it
        /// before any child control is set up.
        /// </summary>
        private IxriNo.DataWarehouse.DataCollection _dataCollection = null;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// The process being edited, shared with every tab control. It is null only until a
        /// constructor assigns it, or until SaveFullProcess creates one.
        /// </summary>
        private IxriNo.DataWarehouse.Models.Storable.Process _process = null;
        /// <summary>
        /// Null-guarded in ResetHasChangedFlag. When null, there are no positions to reset.
        /// </summary>
        private List<IxriNo.DataWarehouse.Models.Storable.Position> _positions = null;
        /// <summary>
        /// Set only in ProcessHandler_Loaded. OnClientChanged and the tab-leave validation do
        /// nothing until then, so events raised while the form is still being filled are ignored.
        /// </summary>
        private bool _isInitialized = false;
        private bool _windowShown = false;
        /// <summary>
        /// Both dictionaries are replaced with empty ones in HandleCommandBindings.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        private Dictionary<string, System.Windows.Data.Binding> _bindingCollection = new Dictionary<string, System.Windows.Data.Binding>();
        private IxriNo.DataWarehouse.Models.Enum.ProcessType _processType;
        /// <summary>
        /// Set to 1.0 in InitializeProcess.
        /// </summary>
        private decimal _currencyExchangeFactor;
        /// <summary>
        /// Created as an empty list in InitializeProcess. ResetHasChangedFlag depends on it being
        /// non-null.
        /// </summary>
        private List<IxriNo.DataWarehouse.Models.Storable.WorkingDay> _workingDays;
        /// <summary>
        /// True for a new process. AugmentForm sets it back to false whenever it puts a stored
        /// process into read-only mode.
        /// </summary>
        private bool _enableArticleVisibilityCheckboxes = false;
        /// <summary>
        /// When true, CanClearLock keeps the clear-lock grid collapsed even for an administrator.
        /// It is set for payment-plan, cancelled and archived processes.
        /// </summary>
        private bool _forceClearLockVisibilityCollapsed = false;
        private object _selectedTabItem;
        private DateTime? _lastSelectionChanged;
        private const int TAB_CONTROL_SELECTION_CHANGED_TIMEOUT = 2;
        /// <summary>
        /// Reset to false on every full save.
        /// </summary>
        private bool _isValidated;
        /// <summary>
        /// Exposes the same instance the tabs edit, so callers see unsaved changes as well.
        /// </summary>
        public IxriNo.DataWarehouse.Models.Storable.Process CurrentStorable { get { return _process; } }

        /// <summary>
        /// Set to true after a successful Save, Apply or closing save. Window_Closing uses it to
        /// skip the save question.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Set after saving a process that was already stored. ForceNotice then asks for an edit
        /// note when the window closes.
        /// </summary>
        public bool CheckForcedEditNotesOnExit { get; set; }
        #endregion

        #region Commands

        /// <summary>
        /// Save, Cancel and Apply are bound in HandleCommandBindings, and ClearLock in
        /// InitializeWindowLock. Window_Closing checks whether Save and Apply can execute before it
        /// asks to save.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandExportPrint = new RoutedCommand();
        public RoutedCommand CommandExportPdf = new RoutedCommand();
        public RoutedCommand CommandExportEmail = new RoutedCommand();
        public RoutedCommand CommandShowErrorSolutions = new RoutedCommand();
        public RoutedCommand CommandDiscountToPrice = new RoutedCommand();
        public RoutedCommand CommandValidateProcess = new RoutedCommand();
        public RoutedCommand CommandHidePricesOnPrintout = new RoutedCommand();
        public RoutedCommand CommandClearLock = new RoutedCommand();
        #endregion

        #region Constructor

        /// <summary>
        /// Opens the window for a new process. Initialize runs with isNew set to true while
        /// _process is still null, and the fresh process is handed to the tab controls only
        /// afterwards.
        /// </summary>
        public PrePlanningProcessHandler(IxriNo.DataWarehouse.DataCollection dataCollection, IxriNo.DataWarehouse.Models.Enum.ProcessType processType, IxriNo.DataWarehouse.Models.Storable.Person person = null)
        {
            Initialize(dataCollection, processType, true);
            _enableArticleVisibilityCheckboxes = true;
            _process = new IxriNo.DataWarehouse.Models.Storable.Process();
            // New processes always start in the Confirmation variation, with the type passed in by
            // the caller.
            _process.ProcessVariation = IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation;
            // Marks the unsaved process as already loaded, so later code treats its empty state as
            // complete.
            _process.IsLoaded = true;
            _process.PositionsLoaded = true;
            _process.ProcessType = this._processType;
            // The tab-leave validation handler is hooked up here, on the new-process path.
            TabControl.SelectionChanged += TabControl_SelectionChanged_1;
            // The general tab receives the process through its property here; on the edit path it
            // is filled through AugmentForm instead.
            ProcessHandlerGeneralTabUserControl.Process = _process;
            // Offers only the templates of the clients linked to the current user.
            ProcessTemplatesUserControl.AugmentForm(ClientController.GetClientsByPersonUser(_dataCollection.CurrentUser), _process);
            ProcessUserUserControl.AugmentForm(_process.Client, _process);
            ProcessTargetWarehousesUserControl.AugmentForm(_process);
            ProcessSupplierTargetWarehousesUserControl.AugmentForm(_process);
            ProcessRequiredDocumentDefinitionGroupUserControl.AugmentForm(_process, true);
            ProcessHandlerSharepointUserControl.AugmentForm(_process, DirectoryDocumentsUserControl);
        }

        /// <summary>
        /// Opens the window for an existing process. AugmentForm loads it and fills every tab.
        /// </summary>
        public PrePlanningProcessHandler(IxriNo.DataWarehouse.DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            Initialize(dataCollection, process.ProcessType, false);
            AugmentForm(process);

            // Replaces the generic title set by TranslateControls with one that includes the
            // process type, variation, project and event.
            this.Title = ProcessHandler.TranslateTitle(dataCollection, process);
        }

        /// <summary>
        /// Shared setup for both constructors. InitializeComponent must run first because every
        /// named control used below is created by it.
        /// </summary>
        private void Initialize(IxriNo.DataWarehouse.DataCollection dataCollection, IxriNo.DataWarehouse.Models.Enum.ProcessType processType, bool isNew)
        {
            InitializeComponent();
            // Runs before _dataCollection is assigned, which is why the collection is passed in as
            // a parameter.
            ResetWindowHeight(dataCollection);
            this._dataCollection = dataCollection;
            this._processType = processType;
            // The translator must exist before TranslateControls uses it.
            _controlTranslator = ControlTranslator.Instance(this._dataCollection);
            TranslateControls();
            HandleCommandBindings();
            // Only creates the lock data access object and binds the clear-lock command. The lock
            // itself is taken in Window_Loaded.
            InitializeWindowLock();
            // Wizard Navigation
            WizardNavigationUserControl.TabControl = TabControl;
            WizardNavigationUserControl.Owner = this;
            WizardNavigationUserControl.Initialize(_dataCollection);
            // Resets the working-day list and the exchange factor.
            InitializeProcess(processType, isNew);
            // General
            ProcessHandlerGeneralTabUserControl.FileInformationUserControl.Initialize(_dataCollection);
            ProcessHandlerGeneralTabUserControl.Initialize(this, this._dataCollection, null, processType, isNew);
            //Directory Documents
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this, UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT"));


            ProcessTemplatesUserControl.Initialize(this._dataCollection);
            // ProcessUser
            ProcessUserUserControl.Initialize(this._dataCollection);
            // Warehouses
            ProcessTargetWarehousesUserControl.Initialize(this, _dataCollection);
            // Any change to the target warehouses refreshes the supplier warehouse list through
            // WarehousesChanged.
            ProcessTargetWarehousesUserControl.WarehousesChanged += WarehousesChanged;
            ProcessSupplierTargetWarehousesUserControl.Initialize(this, _dataCollection);

            // Processes
            ConnectedProcessesUserControl.Initialize(this, this._dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true, null);
            ProcessRequiredDocumentDefinitionGroupUserControl.Initialize(_dataCollection);

            // Sharepoint
            ProcessHandlerSharepointUserControl.Initialize(_dataCollection, this);
            // Lets the SharePoint tab trigger a save through the same command as the Apply button
            // and Ctrl+S.
            ProcessHandlerSharepointUserControl.CommandSaveProcess = CommandApply;

            //ProcessHistory
            LinkedProcessesHistoryTabUserControl.Initialize(this, _dataCollection);

            // Exchange Rates
            ProcessHandlerExchangeRates.Initialize(_dataCollection, this);

            //Detect Tab Visibility
            HandleTabVisibility(processType);
            _selectedTabItem = TabItemProcess;
            // These two subscriptions are removed again in CleanUpGarbage when the window closes.
            ProcessHandlerGeneralTabUserControl.CustomerChanged += OnCustomerChanged;
            ProcessHandlerGeneralTabUserControl.ClientChanged += OnClientChanged;
            // Removed again in Window_Closed.
            this.Loaded += ProcessHandler_Loaded;
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Gives the supplier warehouse control every source warehouse followed by every target
        /// warehouse. For example, rows A→B and C→B yield [A, C, B, B], because duplicates are not
        /// removed here.
        /// </summary>
        private void WarehousesChanged(object sender, EventArgs e)
        {
            List<Warehouse> warehouses = new List<Warehouse>();
            warehouses.AddRange(ProcessTargetWarehousesUserControl.ProcessWarehouses.Select(pw => { return pw.SourceWarehouse; }));
            warehouses.AddRange(ProcessTargetWarehousesUserControl.ProcessWarehouses.Select(pw => { return pw.TargetWarehouse; }));
            ProcessSupplierTargetWarehousesUserControl.SetWarehouses(warehouses);
        }

        /// <summary>
        /// Reacts to a new customer. It copies the customer's country into the process person
        /// already on the process, adopts the customer's UI language as the target language, and
        /// reloads templates for stored customers.
        /// </summary>
        private void OnCustomerChanged(object sender, IxriNo.DataWarehouse.Models.Storable.Person person)
        {
            if (person != null)
            {
                if (_process != null && _process.Person != null)
                {
                    // Only the person already on the process is updated. The process is not
                    // pointed at the new customer here.
                    _process.Person.Country = person.Country;
                }
                if (person.DefaultUILanguage != null && _process != null)
                {
                    _process.TargetLanguage = person.DefaultUILanguage;
                }
                if (person.IsStored)
                {
                    // Archive copies are looked up by their source hashcode rather than their own.
                    var clonePerson = _dataCollection.GetPerson(person is IArchiveCopy ? ((IArchiveCopy)person).SourceHashcode : person.Hashcode, true);                  
                    if (_process != null)
                    {
                        // Load real person (otherwise no loading of process templates)
                        RerenderProcessTemplatesUserControl(ProcessHandlerGeneralTabUserControl.CurrentClient, person);
                    }
                }
            }
            // Pushes the customer back into the general tab only when another control raised the
            // change. This keeps the general tab from being re-augmented by its own event.
            if (sender != ProcessHandlerGeneralTabUserControl)
            {
                ProcessHandlerGeneralTabUserControl.AugmentCustomerForm(person, true);
            }
        }

        /// <summary>
        /// After the window has loaded, a client change rebuilds the templates (only if a customer
        /// is chosen) and always rebuilds the process-user tab. Exceptions are logged and
        /// swallowed.
        /// </summary>
        private void OnClientChanged(object sender, IxriNo.DataWarehouse.Models.Storable.Client client)
        {
            try
            {
                if (_isInitialized)
                {
                    if (_process != null)
                    {
                        var person = ProcessHandlerGeneralTabUserControl.CurrentCustomer;
                        if (person != null)
                        {
                            RerenderProcessTemplatesUserControl(client, person);
                        }
                        RerenderProcessUserUserControl(client);
                    }
                }
            }
            catch (Exception err)
            {
                err.Log();
            }
        }

        /// <summary>
        /// Reloads the customer's templates, then replaces the process's template list with new
        /// entries for those allowed for the client. For example, customer templates T1, T2, T3 and
        /// client-allowed T2, T3, T9 give process entries T2 and T3.
        /// </summary>
        private void RerenderProcessTemplatesUserControl(IxriNo.DataWarehouse.Models.Storable.Client client, IxriNo.DataWarehouse.Models.Storable.Person customer)
        {
            // Archive copies load templates under their source hashcode.
            customer.ProcessTemplates = _dataCollection.GetProcessTemplatesForOwnerHashcode(customer is IArchiveCopy ? ((IArchiveCopy)customer).SourceHashcode : customer.Hashcode);
            // Starts from an empty list, so earlier selections on the process are discarded.
            _process.ProcessTemplates = new List<IxriNo.DataWarehouse.Models.Storable.ProcessTemplate>();
            List<IxriNo.DataWarehouse.Models.Storable.Template> allowedTemplates = ClientController.GetTemplatesByClient(client, true);
            foreach (IxriNo.DataWarehouse.Models.Storable.ProcessTemplate ct in customer.ProcessTemplates.Where(pt => allowedTemplates.Any(ct => ct.Hashcode == pt.TemplateHashcode)))
            {
                IxriNo.DataWarehouse.Models.Storable.ProcessTemplate prt = new IxriNo.DataWarehouse.Models.Storable.ProcessTemplate();
                // The new entry belongs to the process, not to the customer.
                prt.OwnerHashcode = _process.Hashcode;
                prt.TemplateHashcode = ct.TemplateHashcode;
                _process.ProcessTemplates.Add(prt);
            }
        }
        private void RerenderProcessUserUserControl(IxriNo.DataWarehouse.Models.Storable.Client client)
        {
            ProcessUserUserControl.AugmentForm(client, _process);
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Registers each tab with RestrictionController under its own key, then collapses the
        /// contact-person, template and document-group tabs when the user lacks the matching edit
        /// right.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            // Sharepoint
            RestrictionController.EnableRestrictionChecks(TabItemSharepoint, OwnerType.Process, "TabItemSharepoint");
            RestrictionController.EnableRestrictionChecks(TabItemDirectoryDocuments, OwnerType.Process, "TabItemDirectoryDocuments");

            //Process
            RestrictionController.EnableRestrictionChecks(TabItemProcess, OwnerType.Process, "TabItemProcess");
            RestrictionController.EnableRestrictionChecks(TabItemProcesses, OwnerType.Process, "TabItemProcesses");

            //Exchange Rates
            RestrictionController.EnableRestrictionChecks(TabItemExchangeRates, OwnerType.Process, "TabItemExchangeRates");

            //Contact person
            RestrictionController.EnableRestrictionChecks(TabItemProcessUser, OwnerType.Process, "TabItemProcessUser");
            RestrictionController.EnableRestrictionChecks(TabItemProcessTemplates, OwnerType.Process, "TabItemProcessTemplates");

            //Process warehouses
            RestrictionController.EnableRestrictionChecks(TabItemProcessTargetWarehouses, OwnerType.Process, "TabItemProcessTargetWarehouses");

            //Required document definition groups
            RestrictionController.EnableRestrictionChecks(TabItemProcessRequiredDocumentDefinitionGroup, OwnerType.Process, "TabItemProcessRequiredDocumentDefinitionGroup");

            //User rights
            if (TabItemProcessUser.Visibility == Visibility.Visible && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDITPROCESSUSER"))
                TabItemProcessUser.Visibility = Visibility.Collapsed;
            if (TabItemProcessTemplates.Visibility == Visibility.Visible && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDITPROCESSTEMPLATES"))
                TabItemProcessTemplates.Visibility = Visibility.Collapsed;
            if (TabItemProcessRequiredDocumentDefinitionGroup.Visibility == Visibility.Visible && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.RequiredDocumentDefinitionGroup, "EDIT"))
                TabItemProcessRequiredDocumentDefinitionGroup.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Hides the SharePoint tab when SharePoint is switched off in the settings, and the
        /// exchange-rate tab when no exchange rates exist, then applies the restriction checks.
        /// </summary>
        private void HandleTabVisibility(IxriNo.DataWarehouse.Models.Enum.ProcessType processType)
        {
            if (!_dataCollection.IxriNoSettings.SharepointActivated)
            {
                TabItemSharepoint.Visibility = Visibility.Collapsed;
            }
            if (_dataCollection.ExchangeRates.Count == 0)
            {
                TabItemExchangeRates.Visibility = Visibility.Collapsed;
            }
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Restores the saved window size only when it is positive and within MinHeight/MaxHeight
        /// (or MinWidth/MaxWidth). For example, a saved height of 0 keeps the XAML default.
        /// Window_SizeChanged writes these values.
        /// </summary>
        private void ResetWindowHeight(DataCollection dataCollection)
        {
            if (dataCollection.Configuration.PlanningProcessWindowHeight > 0 && dataCollection.Configuration.PlanningProcessWindowHeight >= MinHeight && dataCollection.Configuration.PlanningProcessWindowHeight <= MaxHeight)
            {
                this.Height = dataCollection.Configuration.PlanningProcessWindowHeight;
            }

            if (dataCollection.Configuration.PlanningProcessWindowWidth > 0 && dataCollection.Configuration.PlanningProcessWindowWidth >= MinWidth && dataCollection.Configuration.PlanningProcessWindowWidth <= MaxWidth)
            {
                this.Width = dataCollection.Configuration.PlanningProcessWindowWidth;
            }
        }

        /// <summary>
        /// Runs once the window has loaded, and from then on lets client changes and tab validation
        /// take effect.
        /// </summary>
        private void ProcessHandler_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                _windowShown = true;
                ProcessHandlerGeneralTabUserControl.WindowShown = true;
                _isInitialized = true;
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        #endregion

        #region Handles

        /// <summary>
        /// Creates the Save, Cancel and Apply bindings and their keyboard shortcuts. Save and Apply
        /// share CanSave, so they are enabled and disabled together.
        /// </summary>
        public void HandleCommandBindings()
        {
            _commandCollection = new System.Collections.Generic.Dictionary<string, System.Windows.Input.RoutedCommand>();
            _bindingCollection = new System.Collections.Generic.Dictionary<string, System.Windows.Data.Binding>();

            CommandBinding bindSave = new CommandBinding(CommandSave, SaveButton_Click, CanSave);
            this.CommandBindings.Add(bindSave);
            SaveButton.Command = CommandSave;

            CommandBinding bindCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(bindCancel);
            CancelButton.Command = CommandCancel;

            // Commands needing Shortcuts
            CommandBinding bindApply = new CommandBinding(CommandApply, CommandApply_Executed, CanSave);
            this.CommandBindings.Add(bindApply);
            ApplyButton.Command = CommandApply;

            // Key Gestures
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Sets CanExecute from a single user right, identified by its container and value.
        /// </summary>
        private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue, userRightsValue);
        }

        /// <summary>
        /// Saving is allowed only when the form is not read-only and either the process is already
        /// stored or the wizard is on its last reachable tab. For example, a new process on tab 2
        /// of 5 cannot be saved until the user reaches the last tab.
        /// </summary>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && ((_process != null && _process.IsStored) || TabControl.SelectedIndex == TabController.GetLastPossibleIndex(TabControl));
        }

        private void TranslateControls()
        {
            // Generic title. The edit constructor replaces it with the process-specific one.
            this.Title = ProcessHandler.TranslateTitle(_dataCollection);

            _controlTranslator.TranslateTabItem(TabItemProcess, "TabItemProcess");
            _controlTranslator.TranslateTabItem(TabItemSharepoint, "TabItemSharepoint");
            _controlTranslator.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");


            // Several tabs use translation keys that differ from their control names.
            _controlTranslator.TranslateTabItem(TabItemProcesses, "TabItemConnectedProcesses");
            _controlTranslator.TranslateTabItem(TabItemProcessTargetWarehouses, "TabItemWarehouseConnections");
            _controlTranslator.TranslateTabItem(TabItemProcessSupplierTargetWarehouses, "TabItemSupplierTargetWarehouses");
            _controlTranslator.TranslateTabItem(TabItemProcessTemplates, "TabItemProcessTemplates");
            _controlTranslator.TranslateTabItem(TabItemProcessUser, "TabItemProcessUser");
            _controlTranslator.TranslateTabItem(TabItemProcessRequiredDocumentDefinitionGroup, "TabItemProcessRequiredDocumentDefinitionGroup");

            // Process Histories
            _controlTranslator.TranslateTabItem(TabItemLinkedProcessesHistoryTabUserControl, "TabItemProcessHistory");

            // Exchange rates
            _controlTranslator.TranslateTabItem(TabItemExchangeRates, "TabItemExchangeRates");

            _controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            _controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }
        #endregion

        #region public Properties
        /// <summary>
        /// Holds the working-day list, which is created in InitializeProcess.
        /// </summary>
        public List<IxriNo.DataWarehouse.Models.Storable.WorkingDay> WorkingDays { get { return _workingDays; } set { _workingDays = value; } }
        #endregion

        #region Initializers
        /// <summary>
        /// Both parameters go unused here. The method only resets the working-day list and sets the
        /// exchange factor to 1.0.
        /// </summary>
        private void InitializeProcess(IxriNo.DataWarehouse.Models.Enum.ProcessType processType, bool isNew)
        {
            _workingDays = new List<IxriNo.DataWarehouse.Models.Storable.WorkingDay>();
            _currencyExchangeFactor = 1.0M;
        }
        #endregion

        #region IUpdatableStorableUserControl

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Private auto-property that is not read anywhere in this class.
        /// </summary>
        private bool _articlesReadOnly { get; set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Fills the form for a stored process. The process is loaded and augmented first, so every
        /// tab control reads complete data.
        /// </summary>
        public void AugmentForm(IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            ApplyButton.Visibility = Visibility.Visible;
            CancelButton.Visibility = Visibility.Visible;
            // Stored processes use Apply and Cancel instead of wizard navigation. The
            // connected-process and history tabs are shown only for them.
            WizardNavigationUserControl.Visibility = Visibility.Collapsed;
            TabItemProcesses.Visibility = Visibility.Visible;
            TabItemLinkedProcessesHistoryTabUserControl.Visibility = Visibility.Visible;
            _process = process;
            _process.Load();
            _process.AugmentAll(_dataCollection);
            AugmentSharepoint(process);
            ProcessHandlerGeneralTabUserControl.AugmentForm(_process);
            ProcessTemplatesUserControl.AugmentForm(ClientController.GetClientsByPersonUser(_dataCollection.CurrentUser), _process);
            ProcessUserUserControl.AugmentForm(_process.Client, _process);
            ProcessTargetWarehousesUserControl.AugmentForm(_process);
            ProcessSupplierTargetWarehousesUserControl.AugmentForm(_process);
            ProcessHandlerExchangeRates.AugmentForm(_process);
            // Runs after the warehouse controls are filled, so the supplier control receives the
            // warehouses just loaded. The null event arguments are never read.
            WarehousesChanged(this, null);
            RenderFormProcesses(_process);
            ProcessRequiredDocumentDefinitionGroupUserControl.AugmentForm(_process, true);
            // Each read-only reason replaces the previous notice text, so the last matching one
            // wins. For example, a process that is both cancelled and archived shows the archived
            // notice.
            if (_process.PaymentPlan != null && _process.PaymentPlan.State != PaymentPlanState.Unconfirmed)
            {
                EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticePaymentPlanAttached"));
                // Read-only processes also hide the clear-lock button and disable the article
                // visibility checkboxes.
                _forceClearLockVisibilityCollapsed = true;
                _enableArticleVisibilityCheckboxes = false;
            }
            if (_process.IsCancelled == true || _process.IsCancelProcess == true)
            {
                EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectCancelled"));
                _forceClearLockVisibilityCollapsed = true;
                _enableArticleVisibilityCheckboxes = false;
            }
            if (_process.IsArchived)
            {
                EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectArchived"));
                _forceClearLockVisibilityCollapsed = true;
                _enableArticleVisibilityCheckboxes = false;
            }
            // Runs again after the read-only state is set, followed by resetting the
            // directory-document control from the process.
            ProcessHandlerSharepointUserControl.AugmentForm(_process, DirectoryDocumentsUserControl);
            RenderFormDirectoryDocuments(_process);
        }

        #region AugmentSharepoint
        /// <summary>
        /// Fills the SharePoint tab. A process without a site gets a prompt in the diagnosis box,
        /// an archived process is never logged in, and any other process tries a login and reports
        /// the diagnosis.
        /// </summary>
        private void AugmentSharepoint(IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            ProcessHandlerSharepointUserControl.AugmentForm(_process, DirectoryDocumentsUserControl);
            if (string.IsNullOrEmpty(_process.SharepointSite))
            {
                ProcessHandlerSharepointUserControl.TextBoxSharepointDiagnosis.Text = "Please enter a SharePoint site.";
            }
            else if (!_process.IsArchived) // Don't try to connect to sharepoint if archived.
            {
                SharepointController sharepointController = new SharepointController(_dataCollection);
                // TryLogin returns the controller to keep and hands back a diagnosis text through
                // the out parameter.
                sharepointController = sharepointController.TryLogin(_process.SharepointSite, out string sharepointDiagnosis);
                ProcessHandlerSharepointUserControl.TextBoxSharepointDiagnosis.Text = sharepointDiagnosis;
                // The controller is stored on the process. Window_Closing logs it out and clears
                // it.
                process.SharepointController = sharepointController;
                if (SharepointController.CheckProcessSharepointSettings(_dataCollection, _process))
                {
                    DirectoryDocumentsUserControl.SharepointController = sharepointController;
                    // When no document path is set yet, a default one is built from the SharePoint
                    // site.
                    if (string.IsNullOrEmpty(_process.DirectoryDocumentPath) && sharepointController != null)
                    {
                        _process.DirectoryDocumentPath = sharepointController.BuildSharepointUrl(true);
                    }
                    DirectoryDocumentsUserControl.SelectedPath = _process.DirectoryDocumentPath;
                    DirectoryDocumentsUserControl.SourceDocuments = _process.Documents;
                    DirectoryDocumentsUserControl.Storable = _process;
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns false.
        /// </summary>
        public bool Validate()
        {
            bool isVal = false;

            return isVal;
        }

        /// <summary>
        /// Switches the read-only state of the window and every tab control it covers. The notice
        /// bar appears only when the form is read-only and a non-empty message is given; otherwise
        /// it is hidden.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            if (IsReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }
            ProcessHandlerGeneralTabUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessTargetWarehousesUserControl.EnableReadOnlyForm(isReadOnly);
            // IsReadOnly also disables Save and Apply through CanSave.
            DirectoryDocumentsUserControl.IsReadOnly = IsReadOnly;
            ProcessTemplatesUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessHandlerSharepointUserControl.IsReadOnly = IsReadOnly;
            ProcessUserUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessRequiredDocumentDefinitionGroupUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessHandlerExchangeRates.IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// Points the directory-document control at the process's stored path and documents.
        /// </summary>
        private void RenderFormDirectoryDocuments(IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            DirectoryDocumentsUserControl.SelectedPath = process.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.SourceDocuments = process.Documents;
            DirectoryDocumentsUserControl.Storable = _process;
        }

        /// <summary>
        /// Copies documents added or removed in the directory-document control into the process,
        /// without creating duplicates by hashcode, then recomputes the folder path. For example,
        /// control documents D1, D2 with process documents D1 add only D2. It always returns true.
        /// </summary>
        private bool SaveDirectoryDocuments(IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            string processFolderName = IxriNo.DataWarehouse.Models.Storable.Process.GetFolderNameForProcess(_dataCollection, process);
            string processRootFolder = IxriNo.DataWarehouse.Models.Storable.Process.GetRootFolderForType(_dataCollection, process);

            foreach (IxriNo.DataWarehouse.Models.Storable.Document doc in DirectoryDocumentsUserControl.Documents)
            {
                if (process.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    process.Documents.Add(doc);
                }
            }
            foreach (IxriNo.DataWarehouse.Models.Storable.Document doc in DirectoryDocumentsUserControl.RemovedDocuments)
            {
                if (process.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    process.RemovedDocuments.Add(doc);
                }
            }
            // The new path is derived from the process folder name, root folder, the path the user
            // chose and the previous path.
            process.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, processFolderName, processRootFolder, DirectoryDocumentsUserControl.SelectedPath, null, process.DirectoryDocumentPath);

            return true;
        }

        /// <summary>
        /// The only tab save step whose result can stop SaveFullProcess.
        /// </summary>
        private bool SaveProcessTemplates(IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            return ProcessTemplatesUserControl.Save();
        }

        /// <summary>
        /// Copies the saved contact person back onto the process.
        /// </summary>
        private bool SaveProcessUser(IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            ProcessUserUserControl.Save();
            process.ProcessUser = ProcessUserUserControl.CurrentStorable;
            return true;
        }

        private bool SaveProcessWarehouses(IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            ProcessTargetWarehousesUserControl.Save();
            ProcessSupplierTargetWarehousesUserControl.Save();
            return true;
        }

        private bool SaveProcessRequiredDocumentDefinitionGroups(IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            ProcessRequiredDocumentDefinitionGroupUserControl.Save();

            return true;
        }

        /// <summary>
        /// Collects related processes for the connected-process and history tabs. These are
        /// processes sharing the same root, plus revision and order neighbours in both directions.
        /// </summary>
        private void RenderFormProcesses(IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            if (!string.IsNullOrEmpty(process.RootProcessHashcode))
            {
                // First loads processes with the same root into the collection. Doubling any
                // single quote keeps the hashcode inside the quoted filter literal.
                _dataCollection.AppendProcesses(" RootProcessHashcode = '" + process.RootProcessHashcode.Replace("'", "''") + "'");
            }
            // An empty root hashcode yields an empty list here. Processes with the same root
            // include this process itself.
            List<IxriNo.DataWarehouse.Models.Storable.Process> processes = _dataCollection.Processes.Where(p => !string.IsNullOrEmpty(p.RootProcessHashcode) && p.RootProcessHashcode == process.RootProcessHashcode).ToList();

            // N-Order-Processes
            ProcessNodeNetworkStorer revisionProcessStorer = new ProcessNodeNetworkStorer(_dataCollection.Client);
            revisionProcessStorer.Load(process, ProcessNodeConnectionType.Revision);
            BasicNodeNetworkController<IxriNo.DataWarehouse.Models.Storable.Process, ProcessNodeConnection> revProcNetConComparer = new BasicNodeNetworkController<IxriNo.DataWarehouse.Models.Storable.Process, ProcessNodeConnection>();
            // Adds connections where this process is the first node (their second node) and where
            // it is the second node (their first node). Connections with a null partner are
            // skipped.
            processes.AddUniqueRange(revisionProcessStorer.NodeNetwork.NodeConnections.Where(nc => nc.Node1 == process && nc.Node2 != null).Select(nc => nc.Node2).ToList());
            processes.AddUniqueRange(revisionProcessStorer.NodeNetwork.NodeConnections.Where(nc => nc.Node2 == process && nc.Node1 != null).Select(nc => nc.Node1).ToList());

            // For Sales
            ProcessNodeNetworkStorer processStorer = new ProcessNodeNetworkStorer(_dataCollection.Client);
            // Repeats the same two-way collection for Order connections.
            processStorer.Load(process, ProcessNodeConnectionType.Order);
            BasicNodeNetworkController<IxriNo.DataWarehouse.Models.Storable.Process, ProcessNodeConnection> processNetConComparer = new BasicNodeNetworkController<IxriNo.DataWarehouse.Models.Storable.Process, ProcessNodeConnection>();
            processes.AddUniqueRange(processStorer.NodeNetwork.NodeConnections.Where(nc => nc.Node1 == process && nc.Node2 != null).Select(nc => nc.Node2).ToList());
            processes.AddUniqueRange(processStorer.NodeNetwork.NodeConnections.Where(nc => nc.Node2 == process && nc.Node1 != null).Select(nc => nc.Node1).ToList());

            ConnectedProcessesUserControl.DisplayProcesses(processes);
            LinkedProcessesHistoryTabUserControl.Augment(processes);
        }

        #endregion

        #region Event Handlers


        /// <summary>
        /// Saves first and waits on the data collection's queue. It exports only when the save
        /// succeeded.
        /// </summary>
        private void ButtonExportPdf_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                bool result = Save();
                _dataCollection.WaitForQueue();
                if (result && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0, true, true, false, IxriNo.DataWarehouse.Models.Enum.ExportType.Pdf);
                }
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// Saves, then runs the same export with a different mode argument. Unlike the PDF path, it
        /// does not wait on the queue.
        /// </summary>
        private void ButtonExportPrint_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                    {
                        ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 1, true, true, false, IxriNo.DataWarehouse.Models.Enum.ExportType.Pdf);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        private void ButtonExportEmail_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Needed otherwise there is a missmatch of the language in the textblock and the entered language in the process
                bool result = Save();

                // The recipient is the process person's email address. Without one, the user sees
                // a validation error and nothing is exported.
                string to = CurrentStorable?.Person?.Email;
                if (string.IsNullOrEmpty(to))
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorFormErrorEmail"));
                }
                else if (result && _process != null && !string.IsNullOrEmpty(to))
                {
                    string pdfFile = ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0, true, true, false, IxriNo.DataWarehouse.Models.Enum.ExportType.Pdf);

                    if (!string.IsNullOrEmpty(pdfFile))
                    {
                        MAPI mapi = new MAPI();
                        mapi.AddAttachment(pdfFile);
                        mapi.AddRecipientTo(to);
                        // Get Text Block
                        IxriNo.DataWarehouse.Models.Storable.TextBlock textblock = _dataCollection.GetTextBlock(_processType, _process.ProcessVariation, ProcessTextBlockType.EmailText, _process.Client, default);

                        // The subject comes from the email text block when that block has a
                        // subject; otherwise it is the process identifier. The body is empty when
                        // no text block exists.
                        string subj = (textblock != null && !string.IsNullOrEmpty(textblock.Subject)) ? ProcessController.GetSubjectFromTextBlock(_dataCollection, textblock, _process) : _process.Identifier;
                        string body = (textblock != null) ? ProcessController.GetPlainTextFromTextBlock(_dataCollection, textblock, _process) : string.Empty;
                        // A result of 0 records an exported-email history entry. Any other result
                        // is only written to the log.
                        int result1 = mapi.SendMailPopup(subj, body);

                        if (result1 != 0)
                        {
                            new ExceptionLog(string.Format("Notice: MAPI result code is not 0. MAPI result: {2}. Process: {1} | {0}.", _process.Identifier, _process.Hashcode, result1), _dataCollection.Configuration.LogPath, CurrentStorable);
                        }
                        else
                        {
                            // Create History Email
                            HistoryHandlerController.CreateHistoryExportedEmail(_dataCollection, _process.GetHistoryParticipatorType(_dataCollection.Configuration), _process, true);
                        }
                    }
                    else
                    {
                        // Reached when the export produced no file path, so no mail is opened.
                        new ExceptionLog(string.Format("Notice: Unable to send file via MAPI because the path is null oder empty. Process: {1} | {0}.", _process.Identifier, _process.Hashcode), _dataCollection.Configuration.LogPath, CurrentStorable);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// Opens the error-solution browser as a non-modal window owned by this one.
        /// </summary>
        private void CommandShowErrorSolutions_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                ServiceModelErrorSolutionBrowser databaseErrorSolutionBrowser = new ServiceModelErrorSolutionBrowser(_dataCollection);
                databaseErrorSolutionBrowser.Owner = this;
                databaseErrorSolutionBrowser.Show();
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// Closes the window only when the save succeeded, so a failed save leaves the user's input
        /// on screen.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// Clears the change flags on the process, positions and working days before closing.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ResetHasChangedFlag();
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// Saves without closing.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// When the user leaves the process tab while it is invalid, shows the message and sends
        /// the user back to that tab.
        /// </summary>
        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    // The Source check ignores SelectionChanged events that bubble up from lists
                    // or combo boxes inside the tabs. The handler only reacts to the tab control
                    // itself.
                    if (e.Source == TabControl && e.RemovedItems != null && e.RemovedItems.Count > 0 && e.RemovedItems[0].GetType() == typeof(TabItem))
                    {
                        string msg = string.Empty;

                        /// Needed for validating when leaving tab - not saved process validation messages come up
                        if ((TabItem)e.RemovedItems[0] == TabItemProcess && !ProcessHandlerGeneralTabUserControl.TabProcessIsValid(ref msg))
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, msg);
                            // Setting the selection back raises SelectionChanged again, but then
                            // the removed item is the other tab, so validation does not run twice.
                            TabControl.SelectedItem = TabItemProcess;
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
        /// Stores every size change in the configuration, which ResetWindowHeight reads when the
        /// next window opens.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                _dataCollection.Configuration.PlanningProcessWindowHeight = this.Height;
                _dataCollection.Configuration.PlanningProcessWindowWidth = this.Width;
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// Asks whether to save only when Save and Apply can execute, the user has the closing
        /// question enabled and nothing has been saved yet. The process must also be absent or
        /// neither archived nor read-only.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (CommandSave.CanExecute(null, null) && CommandApply.CanExecute(null, null) && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    if (_process == null || (!_process.IsArchived && !IsReadOnly))
                    {
                        MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSaveProcess"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseProcess"), MessageBoxResult.None);
                        if (result == MessageBoxResult.Yes)
                        {
                            // A failed save cancels the close so the input is not lost. Choosing
                            // No closes without saving.
                            if (Save())
                            {
                                Saved = true;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                        else if (result == MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
                if (!e.Cancel && _process != null)
                {
                    // Logs out of SharePoint only when the sync flag is explicitly false. A null
                    // or true flag skips the logout, and the flag is set to null either way.
                    if (_process.SharepointController != null && _process.SharepointSyncInProgress == false)
                    {
                        _process.SharepointController.Logout();
                        _process.SharepointController = null;
                    }
                    _process.SharepointSyncInProgress = null;
                }
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// Hides the splash screen, brings the window to the front and tries to lock the process.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
                LockWindow();
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// Refreshes the pre-planning, process and dashboard grids, releases the lock and detaches
        /// handlers, then gives focus back to the owner.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                TabManager tabManager = TabManager.Instance(Owner, null, _dataCollection);
                tabManager.RefreshDataGrid(TabManagerTabs.Preplanning);
                tabManager.RefreshDataGrid(TabManagerTabs.Process);
                tabManager.RefreshDataGrid(TabManagerTabs.Dashboard);
                this.Loaded -= ProcessHandler_Loaded;
                ReleaseWindow();
                CleanUpGarbage();
                if (Owner != null) { Owner.Activate(); }
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// Removes the general tab's customer and client subscriptions, so its events no longer
        /// reference this window. It then lets three child controls clean up as well.
        /// </summary>
        private void CleanUpGarbage()
        {
            ProcessHandlerGeneralTabUserControl.CustomerChanged -= OnCustomerChanged;
            ProcessHandlerGeneralTabUserControl.ClientChanged -= OnClientChanged;
            ProcessHandlerGeneralTabUserControl.CleanUpGarbage();
            ConnectedProcessesUserControl.CleanUpGarbage();
            DirectoryDocumentsUserControl.CleanUpGarbage();
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Saves the full process and updates the precalculated progress attributes
        /// </summary>
        public bool Save()
        {
            // The wizard is visible only for a new process. Its progress bar is completed before
            // saving.
            if (WizardNavigationUserControl.Visibility == Visibility.Visible)
            {
                WizardNavigationUserControl.FinishProgressBar();
            }
            // The precalculated progress is updated whatever SaveFullProcess returns.
            var result = SaveFullProcess();
            // Update Precalculated Attributes
            StoringProcessor.UpdateProcessProgressPrecalculated(_dataCollection, CurrentStorable);
            return result;
        }

        /// <summary>
        /// Calling Sub Class Model Handling
        /// Creation Information as well as Editing Information
        /// New History or Editing is stored
        /// </summary>
        private bool SaveFullProcess()
        {
            // Records whether this save creates the process, before a missing process is created
            // below.
            bool saveAsNew = _process == null || !_process.IsStored;
            // Handling New Process Instance if New
            if (_process == null)
            {
                _process = new IxriNo.DataWarehouse.Models.Storable.Process();
                _process.IsLoaded = true;
                _process.ProcessType = this._processType;
            }
            // Keeps a reference to the process for ArchiveOldRevisions at the end.
            IxriNo.DataWarehouse.Models.Storable.Process revision = _process;
            // For an exported offer with automatic revisioning, writes the identifier back into
            // the text box and reloads the process before the tabs save.
            if (_dataCollection.IxriNoSettings.AutomaticOfferRevisioning && _process.IsExported && _process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Offer)
            {
                string hc1 = _process.Hashcode;
                ProcessHandlerGeneralTabUserControl.TextBoxIdentifier.Text = _process.Identifier;
                revision.Load();
            }

            // Each tab writes into the process in this order, and the first step that returns
            // false aborts the save. These steps are outside the try block, so their exceptions
            // reach the caller's handler.
            if (!SaveProcess(_process))
                return false;

            if (!SaveProcessRequiredDocumentDefinitionGroups(_process))
                return false;

            if (!SaveProcessTemplates(_process))
                return false;

            if (!SaveProcessUser(_process))
                return false;

            if (!SaveProcessWarehouses(_process))
                return false;

            ProcessHandlerSharepointUserControl.Save(ref _process);

            if (!SaveDirectoryDocuments(_process))
                return false;

            // Exports the process to its targets before it is stored.
            ProcessUIController.ExportProcessToTarget(this, _dataCollection, _process, false);

            // History
            List<IxriNo.DataWarehouse.Models.Storable.History> historyCollection = new List<IxriNo.DataWarehouse.Models.Storable.History>();
            _isValidated = false;

            // New processes are added to the collection with their creator. Stored ones are
            // flagged as changed. The last modifier is set in both cases.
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

            try
            {
                // The splash screen stays up during the storing work and is closed in the finally
                // block on every path.
                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

                // Check Rental Article Counts

                ArticleDeliveryController.CheckRentalArticleReturnCountsForProcessTimeless(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, _process);
                FollowUpController.FillArticleDisposition(_dataCollection, _process);
                FollowUpController.FillFollowUpWorkingDays(_dataCollection, _process, true);

                // Storage happens after the rental counts, article disposition and follow-up
                // working days have been filled in.
                StoringProcessor.HandleStorable(_process);

                IxriNo.DataWarehouse.Models.Storable.History history = null;

                // Writes a CREATED history entry for a first save and an EDITED entry otherwise,
                // stamped with the current time.
                if (saveAsNew)
                {
                    history = ProcessController.CreateHistoryForProcess(_dataCollection, _process, IxriNo.DataWarehouse.Models.Enum.HistoryAction.GetAction(_dataCollection.Configuration, "CREATED"));
                }
                else
                {
                    history = ProcessController.CreateHistoryForProcess(_dataCollection, _process, IxriNo.DataWarehouse.Models.Enum.HistoryAction.GetAction(_dataCollection.Configuration, "EDITED"));
                }
                historyCollection.Add(history);
                foreach (IxriNo.DataWarehouse.Models.Storable.History hist in historyCollection)
                {
                    hist.DateTime = DateTime.Now;
                }
                HistoryHandlerController.AddHistories(_dataCollection, historyCollection);

                // Only edits of an already stored process make ForceNotice ask for an edit note on
                // closing.
                if (!saveAsNew)
                    CheckForcedEditNotesOnExit = true;

                if (_dataCollection.IxriNoSettings.AutomaticOfferRevisioning && _process.IsExported && _process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Offer)
                {
                    // Closes the splash screen first, so the archive question is not hidden behind
                    // it.
                    SplashScreenFactory.StopSplashScreen();
                    if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveOldRevisions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveHeadline")) == MessageBoxResult.Yes)
                    {
                        ProcessController.ArchiveOldRevisions(_dataCollection, revision);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // A storing failure is logged and reported as false, so the callers keep the
                // window open.
                ex.Log(_process);
                return false;
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// The parameter hides the field of the same name. The general tab writes its fields into
        /// the process that is passed in.
        /// </summary>
        private bool SaveProcess(IxriNo.DataWarehouse.Models.Storable.Process _process)
        {
            return ProcessHandlerGeneralTabUserControl.SaveProcess(_process);
        }


        /// <summary>
        /// Set Has Changed False
        /// </summary>
        private void ResetHasChangedFlag()
        {
            if (_process != null)
                _process.HasChanged = false;
            if (_positions != null)
                for (int i = 0; i < _positions.Count; i++)
                    _positions[i].HasChanged = false;
            // Unlike positions, the working-day list is not null-checked, because
            // InitializeProcess always creates it.
            for (int i = 0; i < _workingDays.Count; i++)
                _workingDays[i].HasChanged = false;
        }

        /// <summary>
        /// Demands a note when an edited Offer, Confirmation, Inquiry or Order matches a type whose
        /// force setting is on. For example, a SellingProcess Offer with
        /// ForceEditNoteForSellingProcesses on opens the notice dialog. The note is then added and
        /// the process stored again.
        /// </summary>
        private void ForceNotice()
        {
            if (CheckForcedEditNotesOnExit && _process != null)
            {
                if (_process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Offer || _process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation || _process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Inquiry || _process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Order)
                {
                    if ((_processType == IxriNo.DataWarehouse.Models.Enum.ProcessType.ServiceProcess && _dataCollection.IxriNoSettings.ForceEditNoteForServiceProcesses)
                        || (_processType == IxriNo.DataWarehouse.Models.Enum.ProcessType.SellingProcess && _dataCollection.IxriNoSettings.ForceEditNoteForSellingProcesses)
                        || (_processType == IxriNo.DataWarehouse.Models.Enum.ProcessType.RentalProcess && _dataCollection.IxriNoSettings.ForceEditNoteForRentalProcesses)
                        || (_processType == IxriNo.DataWarehouse.Models.Enum.ProcessType.CharterProcess && _dataCollection.IxriNoSettings.ForceEditNoteForCharterProcesses)
                        || (_processType == IxriNo.DataWarehouse.Models.Enum.ProcessType.PurchaseProcess && _dataCollection.IxriNoSettings.ForceEditNoteForPurchaseProcesses)
                        || (_processType == IxriNo.DataWarehouse.Models.Enum.ProcessType.InstallationProcess && _dataCollection.IxriNoSettings.ForceEditNoteForInstallationProcesses)
                        || _processType == IxriNo.DataWarehouse.Models.Enum.ProcessType.ManufacturingProcess && _dataCollection.IxriNoSettings.ForceEditNoteForManufacturingProcesses
                        )
                    {
                        NoticeHandler noticeHandler = new NoticeHandler(_dataCollection, OwnerType.Process);
                        noticeHandler.Owner = this;
                        noticeHandler.EnableForcedMode();
                        // The dialog is modal and runs in forced mode. The notice it returns is
                        // added directly to the process.
                        noticeHandler.ShowDialog();
                        _process.Notices.Add(noticeHandler.Notice);
                        _process.HasChanged = true;
                        StoringProcessor.HandleStorable(_process);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Asks for a forced edit note if required and activates the owner
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Runs before base.OnClosing raises the Closing event, so the note is requested before
            // any save question.
            ForceNotice();
            base.OnClosing(e);
            if (Owner != null) { Owner.Activate(); }
        }

        /// <summary>
        /// Process Title with Process Type, Process Variation, Project and Event
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="process"></param>
        /// <returns></returns>
        public static string TranslateTitle(IxriNo.DataWarehouse.DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.Process process = null)
        {
            // Builds the title as "<base> | <type> | <variation>" and appends the project and
            // event only when they are not empty. For example, a process with no project but an
            // event gets four parts.
            String title = dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessHandler");

            if (process != null)
            {
                title = String.Format("{0} | {1}", title, process.ProcessType.DisplayName);
                title = String.Format("{0} | {1}", title, process.ProcessVariation.DisplayName);
                if (!string.IsNullOrEmpty(process.ProjectPrecalculated))
                {
                    title = String.Format("{0} | {1}", title, process.ProjectPrecalculated);
                }
                if (!string.IsNullOrEmpty(process.EventName))
                {
                    title = String.Format("{0} | {1}", title, process.EventName);
                }
            }

            return title;
        }

        /// <summary>
        /// Export Process and show an error popup on failure
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="dataCollection"></param>
        /// <param name="process"></param>
        public static void ExportProcessToTarget(System.Windows.Window owner, IxriNo.DataWarehouse.DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            // On failure, shows the translated ErrorMessageErrorExportingToGoogleCalendar text to
            // the owner.
            bool result = ProcessController.ExportProcessToTarget(dataCollection, process, false);
            if (!result)
                IxriNo.Visuals.Controller.PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorExportingToGoogleCalendar"));
        }


        /// <summary>
        /// Delete Process from Calendars
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="dataCollection"></param>
        /// <param name="process"></param>
        public static void DeleteProcessFromCalendars(System.Windows.Window owner, IxriNo.DataWarehouse.DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            // Reports a failure with the same translated error text as the export.
            bool result = ProcessExportController.DeleteProcessFromCalendars(dataCollection, process);
            if (!result)
                IxriNo.Visuals.Controller.PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorExportingToGoogleCalendar"));
        }

        #region Window Lock

        private IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// True only when this window took the lock itself. ReleaseWindow therefore never releases
        /// a lock held by another user.
        /// </summary>
        private bool _lockedByMe = false;

        /// <summary>
        /// Creates the lock data access object and binds the clear-lock command and button text.
        /// The lock is taken later in LockWindow.
        /// </summary>
        private void InitializeWindowLock()
        {
            _syncLogDao = new IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject(_dataCollection);
            // Clear Lock
            CommandBinding bindClearLock = new CommandBinding(CommandClearLock, CommandClearLock_Executed, CanClearLock);
            this.CommandBindings.Add(bindClearLock);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        /// <summary>
        /// Requires a process and the ADMINISTRATION/ADMINISTRATE right. Each requery also shows or
        /// hides the clear-lock grid, which stays hidden when the forced-collapse flag is set.
        /// </summary>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _process != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE");
            GridClearLock.Visibility = e.CanExecute && !_forceClearLockVisibilityCollapsed ? Visibility.Visible : Visibility.Collapsed;
        }

        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
                {
                    // After confirmation, releases the process lock through the static call,
                    // whoever holds it.
                    SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, _process);
                }
            }
            catch (Exception ex)
            {
                ex.Log(_process);
            }
        }

        /// <summary>
        /// When another user holds the lock, the form turns read-only and shows the notice with the
        /// holder's name, as "&lt;notice&gt; (&lt;lockedBy&gt;)". Otherwise this window takes the
        /// lock.
        /// </summary>
        private void LockWindow()
        {
            if (_process != null)
            {
                string lockedBy = null;
                if (_syncLogDao.ObjectIsLocked(_process, ref lockedBy))
                {
                    EnableReadOnlyForm(true, string.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), lockedBy));
                }
                else
                {
                    _syncLogDao.LockObject(_process);
                    _lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// Releases the lock only when this window acquired it.
        /// </summary>
        private void ReleaseWindow()
        {
            if (_process != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(_process);
            }
        }

        #endregion
    }
}
