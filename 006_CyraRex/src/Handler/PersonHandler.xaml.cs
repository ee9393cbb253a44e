/*
 * Hosts a WPF editor window for one person record (customer, supplier, crew member or user), built
 * from many embedded tab controls. Both constructors call Initialize, which wires each sub-control
 * to the shared DataCollection, shows or hides tabs by person type and user rights, and binds the
 * Save, Apply, Cancel and clear-lock commands. The constructor then fills the controls from the
 * person and applies restriction checks. On save, IsValid gathers each control's validation
 * message, Save(Person) has the controls write their parts back into the same person object,
 * deduplication may step in for new records, and the person is queued with
 * PersonStoringController. Loading locks the record through the synchronizing log so parallel
 * editors open read-only, and closing releases that lock, may offer to save and unhooks event
 * handlers.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Resources.Generic;
using CyraRex.Buttons;
using CyraRex.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Image = IxriNo.DataWarehouse.Models.Storable.Image;

namespace CyraRex.Handler
{

    /// <summary>
    /// Interaktionslogik für PersonHandler.xaml
    /// </summary>
    public partial class PersonHandler : Window, IStorableHandler<Person>, IStorableHandlerUserControl<Person>, IStorableHandlerUserControl, IWindow
    {
        #region Fields

        #region General
        /// <summary>
        /// Set as the last step of each constructor. TabControl_SelectionChanged ignores selection
        /// events until then, so tab switches raised while the window is being built do not trigger
        /// data rendering.
        /// </summary>
        private bool _isInitialized;
        private DataCollection _dataCollection;
        private Configuration _configuration;
        /// <summary>
        /// Becomes true after a successful Save or Apply, or when the save offered on closing
        /// succeeds. Window_Closing skips its save question once it is set.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// Create for the constructor that builds a new person, Edit for the one given an existing
        /// person. It decides which CanExecute handlers are bound, whether history records a
        /// creation or an edit, and whether Save writes the creator or the changed flag.
        /// </summary>
        private EditMode _editMode;
        private Person _currentPerson;
        /// <summary>
        /// Only the edit constructor sets this. When true, CanEditPerson and CanApplyEditPerson
        /// report false, so neither Save nor Apply can run.
        /// </summary>
        private bool _preventSave;
        private ControlTranslator _controlTranslator;
        private PersonType _personType;
        private PersonVariation _personVariation;
        /// <summary>
        /// Set by Save(Person) for the AGENT type when rights, limits or client selection changed.
        /// ValidataFormAndSave shows the restart notice when it is true.
        /// </summary>
        private bool _restartRequired;
        /// <summary>
        /// Created in InitializeWindowLock and used by LockWindow and ReleaseWindow to lock and
        /// release the edited person.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// True only if LockWindow took the lock itself. ReleaseWindow checks it, so a lock held
        /// elsewhere is left in place.
        /// </summary>
        private bool _lockedByMe;
        #endregion

        #region Const
        /// <summary>
        /// Routed commands bound in HandleCommandBindings and InitializeWindowLock. Buttons and key
        /// gestures go through them, so their CanExecute handlers decide whether they are
        /// available.
        /// </summary>
        public RoutedCommand SaveEvent = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandClearLock = new RoutedCommand();
        #endregion

        #endregion Fields

        #region Getter/Setter
        /// <summary>
        /// Gets if the dialog is saved
        /// </summary>
        /// <value> The saved value. </value>
        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// Gets the current person.
        /// </summary>
        /// <value> The current person. </value>
        public Person CurrentPerson
        {
            get { return _currentPerson; }
        }

        /// <summary>
        /// Gets the current storable.
        /// </summary>
        /// <value> The current storable. </value>
        public Person CurrentStorable
        {
            // Reads the same field as CurrentPerson, so the Copy overloads and the deduplication
            // No path, which reassign or clear _currentPerson, change both.
            get { return _currentPerson; }
        }

        /// <summary>
        /// Working lists for a company's address relations, contact relations and default
        /// addresses. Initialize creates them and hands the same instances to several relation
        /// controls. The Removed lists collect entries deleted in the UI.
        /// </summary>
        public ObservableCollection<PersonContactRelation> PersonContactRelations { get; set; }
        public ObservableCollection<PersonContactRelation> RemovedPersonContactRelations { get; set; }
        public ObservableCollection<PersonAddressRelation> PersonAddressRelations { get; set; }
        public ObservableCollection<PersonAddressRelation> RemovedPersonAddressRelations { get; set; }
        public ObservableCollection<PersonDefaultAddress> PersonDefaultAddresses { get; set; }
        public ObservableCollection<PersonDefaultAddress> RemovedPersonDefaultAddresses { get; set; }
        /// <summary>
        /// A contact that OpenContact selects and opens for editing once the window has loaded. It
        /// must be set before the window is shown to have any effect.
        /// </summary>
        public Person ContactToOpen { get; set; }
        #endregion Getter/Setter

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonHandler" /> class.
        /// </summary>
        /// <param name="dataCollection"> The data collection. </param>
        /// <param name="personType"> Type of the person. </param>
        /// <param name="personVariation"> The person variation. </param>
        public PersonHandler(DataCollection dataCollection, PersonType personType, PersonVariation personVariation = null)
        {
            // Create mode must be set before Initialize, because HandleCommandBindings inside it
            // picks the create-mode CanExecute handlers from _editMode.
            _editMode = EditMode.Create;
            // A missing variation defaults to a single person rather than a company, so the
            // company-only branch in RenderPropertiesContainerControl does not run.
            if (personVariation == null)
            {
                personVariation = PersonVariation.Person;
            }
            // No person exists yet, so Initialize runs with null. Sub-controls that take the
            // person, such as time tracking, vehicles, absence and crew articles, are set up
            // without one, and the reminder grid is disabled until the first save.
            Initialize(dataCollection, personType, personVariation, null, false);
            // The concrete subclass follows the person type. A customer starts with
            // CustomerType.Three when delivery notes without assigning devices are allowed.
            if (_personType == PersonType.Customer)
            {
                _currentPerson = new Customer();
                if (dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
                {
                    _currentPerson.CustomerType = CustomerType.Three;
                }
            }
            else if (_personType == PersonType.Supplier)
            {
                _currentPerson = new Supplier();
            }
            else if (_personType == PersonType.Crew)
            {
                _currentPerson = new Crew();
            }
            else if (_personType == PersonType.User)
            {
                _currentPerson = new PersonUser();
                // A new user starts with the current client's company, address and contact
                // details, which the general tab then displays.
                AugmentPersonByCompanySettings(ref _currentPerson);
            }
            // Must come before RenderPropertiesContainerControl, which reads PersonVariation for
            // the property values and for the company-only relation tabs.
            _currentPerson.PersonVariation = personVariation;
            RenderPropertiesContainerControl(_currentPerson);
            // Marks the object as loaded but not stored. HandleDeduplication only searches for
            // duplicates while IsStored is false, and HasChanged stays false until an edit-mode
            // save.
            _currentPerson.IsLoaded = true;
            _currentPerson.IsStored = false;
            _currentPerson.HasChanged = false;
            // Gives the user-rights control the type here. For the AGENT type that control was
            // already initialised inside Initialize.
            PersonHandlerUserRightsUserControl.PersonType = personType;
            // A new person has no statistics, employment, time requests, history, processes, crew
            // articles, time tracking, absences or vehicles yet. These tabs are therefore
            // collapsed whatever Initialize chose for them.
            TabItemStatistic.Visibility = Visibility.Collapsed;
            TabItemEmployment.Visibility = Visibility.Collapsed;
            TabItemTimeRequests.Visibility = Visibility.Collapsed;
            TabItemHistory.Visibility = Visibility.Collapsed;
            TabItemProcesses.Visibility = Visibility.Collapsed;
            TabItemCrewArticles.Visibility = Visibility.Collapsed;
            TabItemTimeTracking.Visibility = Visibility.Collapsed;
            TabItemAbsence.Visibility = Visibility.Collapsed;
            TabItemPersonVehicles.Visibility = Visibility.Collapsed;
            // CanApplyCreatePerson also requires ApplyButton.IsEnabled, so disabling the button
            // here keeps the Apply command unavailable for a new person. EnableReadOnlyForm(false)
            // turns it back on.
            ApplyButton.IsEnabled = false;
            // Runs after the visibilities above have been set. Its final steps collapse release
            // groups, device stock, process templates and required-document groups according to
            // settings and rights, on top of what was chosen before.
            EnableRestrictionChecks();
            // From here on, tab switches trigger the lazy loading in TabControl_SelectionChanged.
            _isInitialized = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonHandler" /> class.
        /// </summary>
        /// <param name="dataCollection"> The data collection. </param>
        /// <param name="personType"> Type of the person. </param>
        /// <param name="person"> The person. </param>
        /// <param name="preventSave"> If true, preventSave </param>
        public PersonHandler(DataCollection dataCollection, PersonType personType, Person person, bool preventSave = false)
        {
            // Edit mode selects the EDIT-right CanExecute handlers. It also makes Save mark the
            // person as changed and makes history record an edit.
            _editMode = EditMode.Edit;
            // Unlike the create path, the existing person is passed in, so the tab controls
            // initialised inside Initialize can load its data. The preventSave flag is stored for
            // the edit-mode CanExecute handlers.
            Initialize(dataCollection, personType, person.PersonVariation, person, preventSave);
            _currentPerson = person;
            _currentPerson.IsLoaded = true;
            // With IsStored true, HandleDeduplication skips the duplicate search for this record.
            _currentPerson.IsStored = true;
            RenderPropertiesContainerControl(person);
            EnableRestrictionChecks();
            _isInitialized = true;
        }

        /// <summary>
        /// Shared set-up for both constructors. InitializeComponent runs first because every later
        /// line touches controls named in the XAML. Then come culture and translator, stored state,
        /// per-tab initialisation, visibility by type and rights, relation lists, command bindings,
        /// the lock command and translations. Visibility is decided in sequence, so a later block
        /// can collapse a tab an earlier one showed. For example, a crew member's time tracking tab
        /// is made visible in the crew block and collapsed again further down without the
        /// TimeTracking READ right.
        /// </summary>
        private void Initialize(DataCollection dataCollection, PersonType personType, PersonVariation personVariation, Person person, bool preventSave)
        {
            InitializeComponent();
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            _dataCollection = dataCollection;
            _configuration = _dataCollection.Configuration;
            _personType = personType;
            _personVariation = personVariation;
            // In create mode this is null, and the calling constructor assigns _currentPerson only
            // after Initialize returns. Every sub-control call below that passes _currentPerson or
            // person therefore receives null for a new record.
            _currentPerson = person;
            _preventSave = preventSave;

            #region Initalize all Tabs
            InitializeTabGeneral();
            DetailsPopupUserControl.Initialize(this, _dataCollection);
            InitializeTabPayment();
            InitializeTabCrew();
            ReminderGridUserControl.Initialize(this, _dataCollection, true);
            ButtonNewProcess.Initialize(this, null, _dataCollection);
            // The new-process button and the reminders tab start hidden and are shown again only
            // in the customer and supplier blocks below.
            ButtonNewProcess.Visibility = Visibility.Collapsed;
            TabItemReminders.Visibility = Visibility.Collapsed;
            // Without a stored person, the reminder grid stays disabled. ValidataFormAndSave
            // enables it after the first successful save.
            if (person == null)
            {
                ButtonNewProcess.IsEnabled = false;
                ReminderGridUserControl.IsEnabled = false;
            }
            // The time tracking and vehicle controls receive the person here rather than through
            // RenderPropertiesContainerControl.
            PersonHandlerTimeTrackingTabItemControl.Initialize(this, _dataCollection, person);
            PersonHandlerTimeTrackingTabItemControl.AugmentForm(person);
            PersonVehicleUserControl.Initialize(_dataCollection, this);
            PersonVehicleUserControl.AugmentForm(_currentPerson);

            #region Adapt depending on rights
            PersonHandlerGeneralUserControl.HandleVisibilitiesForType(dataCollection, personType);
            // Without the Reports READ right, the statistics tab is hidden for every person type.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Reports, "READ"))
            {
                this.TabItemStatistic.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Customer-only tabs and controls are shown and initialised here. For every other
            // type, the else branch collapses customer details, claims, device stock, special
            // prices and property values.
            if (personType == PersonType.Customer)
            {
                TabItemCustomer.Visibility = System.Windows.Visibility.Visible;
                TabItemClaims.Visibility = System.Windows.Visibility.Visible;
                TabItemDeviceStock.Visibility = System.Windows.Visibility.Visible;
                PersonHandlerCustomerTabUserControl.Initialize(this, _dataCollection);
                PersonHandlerClaimsTabUserControl.Initialize(this, _dataCollection);
                PersonHandlerDeviceStockTabUserControl.Initialize(this, _dataCollection);
                TabItemSpecialPrices.Visibility = System.Windows.Visibility.Visible;
                SpecialPricesUserControl.Initialize(_dataCollection, this);
                PersonKickbackUserControl.Visibility = Visibility.Visible;
                PersonKickbackUserControl.Initialize(_dataCollection, this);
                TabItemPropertyValues.Visibility = Visibility.Visible;
                PropertyValueUserControl.Initialize(dataCollection, this, null);
                TabItemProcessTemplates.Visibility = System.Windows.Visibility.Visible;
                ProcessTemplatesUserControl.Initialize(dataCollection);
                PersonHandlerPersonWarehousesUserControl.Initialize(this, dataCollection);
                TabItemAbsence.Visibility = System.Windows.Visibility.Collapsed;
                TabItemReleaseGroups.Visibility = System.Windows.Visibility.Visible;
                PersonHandlerReleaseGroupTabUserControl.Initialize(_dataCollection, this, CurrentPerson);
                ButtonNewProcess.Visibility = System.Windows.Visibility.Visible;
                TabItemReminders.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                TabItemCustomer.Visibility = System.Windows.Visibility.Collapsed;
                TabItemClaims.Visibility = System.Windows.Visibility.Collapsed;
                TabItemDeviceStock.Visibility = System.Windows.Visibility.Collapsed;
                TabItemSpecialPrices.Visibility = System.Windows.Visibility.Collapsed;
                TabItemPropertyValues.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Supplier block: shows the supplier tab, process templates and reminders and
            // initialises the warehouse control. The kickback and absence tabs are collapsed.
            if (personType == PersonType.Supplier)
            {
                TabItemSupplier.Visibility = System.Windows.Visibility.Visible;
                PersonHandlerSupplierTabUserControl.Initialize(this, _dataCollection);
                TabItemProcessTemplates.Visibility = System.Windows.Visibility.Visible;
                ProcessTemplatesUserControl.Initialize(dataCollection);
                PersonHandlerPersonWarehousesUserControl.Initialize(this, dataCollection);
                TabItemKickback.Visibility = System.Windows.Visibility.Collapsed;
                TabItemAbsence.Visibility = System.Windows.Visibility.Collapsed;
                ButtonNewProcess.Visibility = System.Windows.Visibility.Visible;
                TabItemReminders.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                TabItemSupplier.Visibility = System.Windows.Visibility.Collapsed;
            }
            PersonHandlerPaymentUserControl.HandleVisibilitiesForType(dataCollection, personType);

            // Crew members hide details, statistics, templates, vehicles, warehouses and kickback,
            // and show time tracking. The TimeTracking right check further down can collapse time
            // tracking again.
            if (personType == PersonType.Crew)
            {
                TabItemDetails.Visibility = System.Windows.Visibility.Collapsed;
                TabItemStatistic.Visibility = System.Windows.Visibility.Collapsed;
                TabItemProcessTemplates.Visibility = System.Windows.Visibility.Collapsed;
                TabItemTimeTracking.Visibility = System.Windows.Visibility.Visible;
                TabItemPersonVehicles.Visibility = System.Windows.Visibility.Collapsed;
                TabItemPersonWarehouses.Visibility = System.Windows.Visibility.Collapsed;
                TabItemKickback.Visibility = System.Windows.Visibility.Collapsed;
                // The sensitive-data grid needs the Crew READ_SENSITIVE_DATA right. Editing it
                // also needs WRITE_SENSITIVE_DATA and a form that is not read-only. IsReadOnly is
                // still false at this point, because EnableReadOnlyForm has not run yet.
                if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Crew, "READ_SENSITIVE_DATA"))
                {
                    GridSensitiveData.Visibility = Visibility.Visible;
                    TextBoxSensitiveData.IsEnabled = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Crew, "WRITE_SENSITIVE_DATA");
                }
                else
                {
                    GridSensitiveData.Visibility = Visibility.Collapsed;
                }

                // Casting a null person gives null, so in create mode the crew articles control is
                // initialised without a crew.
                CrewArticlesUserControl.Initialize(this, (Crew)person);
            }
            else
            {
                TabItemCrew.Visibility = System.Windows.Visibility.Collapsed;
                TabItemEmployment.Visibility = System.Windows.Visibility.Collapsed;
                TabItemTimeRequests.Visibility = System.Windows.Visibility.Collapsed;
                TabItemTimeTracking.Visibility = System.Windows.Visibility.Collapsed;
                GridSensitiveData.Visibility = System.Windows.Visibility.Collapsed;
                TabItemCrewArticles.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Compared by the type's string Value. Only the AGENT type keeps the user, user-limit
            // and client tabs, and only it initialises the rights, limits, kickback and
            // client-selection controls.
            if (personType.Value != "AGENT")
            {
                TabItemUser.Visibility = System.Windows.Visibility.Collapsed;
                TabItemUserLimits.Visibility = System.Windows.Visibility.Collapsed;
                TabItemClients.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                TabItemDetails.Visibility = System.Windows.Visibility.Collapsed;
                TabItemProcessTemplates.Visibility = System.Windows.Visibility.Collapsed;
                TabItemAbsence.Visibility = System.Windows.Visibility.Collapsed;
                TabItemPersonVehicles.Visibility = System.Windows.Visibility.Collapsed;
                TabItemPersonWarehouses.Visibility = System.Windows.Visibility.Collapsed;
                PersonHandlerUserRightsUserControl.Initialize(this, _dataCollection, UserRightContainer.GetContainers(), _editMode);
                PersonHandlerUserLimitsTabUserControl.Initialize(this, _dataCollection);
                PersonKickbackUserControl.Visibility = Visibility.Visible;
                PersonKickbackUserControl.Initialize(_dataCollection, this);
                PersonHandlerClientSelectionUserControl.Initialize(this, _dataCollection);
            }

            //Suppliers
            if (_personType.Value != "SUPPLIER" || (_personType.Value == "SUPPLIER" && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "READ")))
            {
                // Supplies stay visible only for suppliers whose user holds the SUPPLIERARTICLE
                // READ right. For any other type, the first half of the condition already
                // collapses the tab.
                TabItemSupplies.Visibility = Visibility.Collapsed;
            }

            //TimeTracking
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TimeTracking, "READ"))
            {
                // Applied after the crew block, so a crew member's time tracking tab disappears
                // when the user lacks the TimeTracking READ right.
                TabItemTimeTracking.Visibility = Visibility.Collapsed;
            }

            //Supplies Info notice
            if (_personType.Value == "SUPPLIER" && _editMode == EditMode.Create)
            {
                // A supplier being created gets the information notice inside the supplies
                // control.
                SuppliesUserControl.GridInfoNotice.Visibility = Visibility.Visible;
            }
            #endregion Adapt depending on rights
            //Images & Co.
            ImageUserControl.Initialize(_dataCollection, this, OwnerType.Person);
            // The absence control gets a crew object only when an existing crew member is edited,
            // since _currentPerson is still null here in create mode.
            AbsenceUserControl.Initialize(_dataCollection, this, _currentPerson?.PersonType == PersonType.Crew ? (Crew)_currentPerson : null);
            NoticeUserControl.Initialize(_dataCollection, this, OwnerType.Person);
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this, true);
            PersonRequiredDocumentDefinitionGroupUserControl.Initialize(_dataCollection);
            HistoryUserControl.Initialize(this, _dataCollection);
            //Processes
            ProcessUserControl.Initialize(this, dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);

            #region Adapt depending on type
            // PrepareData is called before the statistic control's Initialize call further down,
            // and receives null for a new person.
            PersonHandlerStatisticUserControl.PrepareData(_currentPerson);
            if (_personType.Value == "SUPPLIER")
            {
                SuppliesUserControl.Initialize(_dataCollection, this);
                SuppliesUserControl.DisplaySupplies((Supplier)person);
            }
            #endregion Adapt depending on type


            // The statistic, employment, time-request and examination-date controls are
            // initialised for every type. TimeRequestsChanged is answered by reloading the list
            // for the current person.
            PersonHandlerStatisticUserControl.Initialize(_dataCollection, this);
            PersonHandlerEmploymentUserControl.Initialize(_dataCollection, this);
            TimeRequestsUserControl.Initialize(this, _dataCollection, TimeRequestMode.NotSet);
            TimeRequestsUserControl.TimeRequestsChanged += TimeRequestsUserControl_TimeRequestsChanged;
            ExaminationDatesUserControl.Initialize(_dataCollection, this);

            #endregion Initalize all Tabs

            #region Relations
            // Fresh empty lists are created for each window and then shared by reference between
            // the relation controls.
            PersonAddressRelations = new ObservableCollection<PersonAddressRelation>();
            RemovedPersonAddressRelations = new ObservableCollection<PersonAddressRelation>();
            PersonContactRelations = new ObservableCollection<PersonContactRelation>();
            RemovedPersonContactRelations = new ObservableCollection<PersonContactRelation>();
            PersonDefaultAddresses = new ObservableCollection<PersonDefaultAddress>();
            RemovedPersonDefaultAddresses = new ObservableCollection<PersonDefaultAddress>();
            PersonAddressRelationsUserControl.PersonAddressRelations = PersonAddressRelations;
            PersonAddressRelationsUserControl.RemovedPersonAddressRelations = RemovedPersonAddressRelations;
            PersonContactRelationsUserControl.PersonContactRelations = PersonContactRelations;
            PersonContactRelationsUserControl.RemovedPersonContactRelations = RemovedPersonContactRelations;
            // The default-addresses control is given the same address and contact relation lists
            // as the two relation controls, so it sees the same relation objects they edit.
            PersonDefaultAddressesUserControl.PersonAddressRelations = PersonAddressRelations;
            PersonDefaultAddressesUserControl.PersonContactRelations = PersonContactRelations;
            PersonDefaultAddressesUserControl.PersonDefaultAddresses = PersonDefaultAddresses;
            PersonDefaultAddressesUserControl.RemovedPersonDefaultAddresses = RemovedPersonDefaultAddresses;
            // The lists are assigned before these Initialize calls, so the controls start with the
            // shared lists in place. The person type is passed afterwards.
            PersonAddressRelationsUserControl.Initialize(_dataCollection, this, PersonHandlerManager.Instance, PersonChooseManager.Instance, TabManager.GetInstantiatedTabManager());
            PersonContactRelationsUserControl.Initialize(_dataCollection, this, PersonHandlerManager.Instance, PersonChooseManager.Instance, CallingHandlerManager.Instance, TabManager.GetInstantiatedTabManager());
            PersonDefaultAddressesUserControl.Initialize(_dataCollection, this);
            PersonSynchronizeRelationsUserControl.Initialize(_dataCollection, this, PersonChooseManager.Instance);
            PersonAddressRelationsUserControl.PersonType = _personType;
            PersonContactRelationsUserControl.PersonType = _personType;
            #endregion Relations

            // The command bindings depend on _editMode, which the constructor set before calling
            // Initialize. Translation runs last and uses _personType for the window title.
            HandleCommandBindings();
            InitializeWindowLock();
            TranslateControls();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Handle the CommandBindings.
        /// </summary>
        private void HandleCommandBindings()
        {
            #region Save
            // Create and edit use different CanExecute checks. Create needs the type's CREATE
            // right; edit needs the EDIT right and also honours _preventSave.
            CommandBinding bindingSave;
            if (_editMode == EditMode.Create)
            {
                bindingSave = new CommandBinding(SaveEvent, SaveEventExecuted, CanCreatePerson);
            }
            else
            {
                bindingSave = new CommandBinding(SaveEvent, SaveEventExecuted, CanEditPerson);
            }
            CommandBindings.Add(bindingSave);
            SaveButton.Command = SaveEvent;
            #endregion Save

            #region Cancel
            // Cancel has no CanExecute handler, so the binding treats it as executable. Closing
            // still passes through Window_Closing.
            CommandBinding bindingCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(bindingCancel);
            CancelButton.Command = CommandCancel;
            #endregion Cancel

            #region Apply
            CommandBinding bindingApply;
            if (_editMode == EditMode.Create)
            {
                bindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApplyCreatePerson);
            }
            else
            {
                bindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApplyEditPerson);
            }
            CommandBindings.Add(bindingApply);
            ApplyButton.Command = CommandApply;
            #endregion Apply

            // S triggers Apply, Return triggers Save (which closes the window on success), and
            // Escape with no modifier cancels. Auxiliaries.AddKeyGesture decides the modifiers for
            // S and Return.
            Auxiliaries.AddKeyGesture(this, Key.S, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, SaveEvent);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Create-mode Apply check. For CUSTOMER, SUPPLIER, CREW and AGENT it needs both an enabled
        /// Apply button and the type's CREATE right. For a null or any other type, CanExecute keeps
        /// its default of false.
        /// </summary>
        private void CanApplyCreatePerson(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_personType != null && _personType.Value == "CUSTOMER")
            {
                e.CanExecute = ApplyButton.IsEnabled && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "CREATE");
            }
            else if (_personType != null && _personType.Value == "SUPPLIER")
            {
                e.CanExecute = ApplyButton.IsEnabled && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER", "CREATE");
            }
            else if (_personType != null && _personType.Value == "CREW")
            {
                e.CanExecute = ApplyButton.IsEnabled && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "CREATE");
            }
            else if (_personType != null && _personType.Value == "AGENT")
            {
                e.CanExecute = ApplyButton.IsEnabled && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "CREATE");
            }
        }

        /// <summary>
        /// Edit-mode Apply check. _preventSave blocks it outright; otherwise an enabled Apply
        /// button plus the type's EDIT right are needed.
        /// </summary>
        private void CanApplyEditPerson(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_preventSave)
            {
                e.CanExecute = false;
                return;
            }

            if (_personType != null && _personType.Value == "CUSTOMER")
            {
                e.CanExecute = ApplyButton.IsEnabled && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "EDIT");
            }
            else if (_personType != null && _personType.Value == "SUPPLIER")
            {
                e.CanExecute = ApplyButton.IsEnabled && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER", "EDIT");
            }
            else if (_personType != null && _personType.Value == "CREW")
            {
                e.CanExecute = ApplyButton.IsEnabled && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "EDIT");
            }
            else if (_personType != null && _personType.Value == "AGENT")
            {
                e.CanExecute = ApplyButton.IsEnabled && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "EDIT");
            }
        }

        /// <summary>
        /// Create-mode Save check. Only the type's CREATE right matters, not the Save button state.
        /// Null or unknown types leave CanExecute false.
        /// </summary>
        private void CanCreatePerson(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_personType != null && _personType.Value == "CUSTOMER")
            {
                e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "CREATE");
            }
            else if (_personType != null && _personType.Value == "SUPPLIER")
            {
                e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER", "CREATE");
            }
            else if (_personType != null && _personType.Value == "CREW")
            {
                e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "CREATE");
            }
            else if (_personType != null && _personType.Value == "AGENT")
            {
                e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "CREATE");
            }
        }

        /// <summary>
        /// Edit-mode Save check. It mirrors CanApplyEditPerson but has no Apply button condition.
        /// </summary>
        private void CanEditPerson(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_preventSave)
            {
                e.CanExecute = false;
                return;
            }

            if (_personType != null && _personType.Value == "CUSTOMER")
            {
                e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CUSTOMER", "EDIT");
            }
            else if (_personType != null && _personType.Value == "SUPPLIER")
            {
                e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER", "EDIT");
            }
            else if (_personType != null && _personType.Value == "CREW")
            {
                e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREW", "EDIT");
            }
            else if (_personType != null && _personType.Value == "AGENT")
            {
                e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "EDIT");
            }
        }
        /// <summary>
        /// Routes the Save command into the Save button handler with null arguments. The handler
        /// does not read them.
        /// </summary>
        private void SaveEventExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SaveButton_Click(null, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Enables the restriction checks of the controls depending on the person type.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            // Maps the type's Value to an owner type. It stays null when the type is none of the
            // four handled values and is passed on as null.
            OwnerType ownerType = null;
            if (_personType != null && _personType.Value == "CUSTOMER")
            {
                ownerType = OwnerType.Customer;
            }
            else if (_personType != null && _personType.Value == "AGENT")
            {
                ownerType = OwnerType.User;
            }
            else if (_personType != null && _personType.Value == "CREW")
            {
                ownerType = OwnerType.Crew;
            }
            else if (_personType != null && _personType.Value == "SUPPLIER")
            {
                ownerType = OwnerType.Supplier;
            }

            DetailsPopupUserControl.EnableRestrictionChecks(ownerType);

            // Crew-only inputs are registered with the restriction controller under their field
            // keys. These are hire status, the time-request option, absence, time tracking and the
            // contract figures. Other owner types skip them.
            if (ownerType == OwnerType.Crew)
            {
                RestrictionController.EnableRestrictionChecks(LabelHireStatus, ownerType, "HireStatus");
                RestrictionController.EnableRestrictionChecks(ComboBoxHireStatus, ownerType, "HireStatus");
                RestrictionController.EnableRestrictionChecks(ImageNewGroup, ownerType, "HireStatus");
                RestrictionController.EnableRestrictionChecks(LabelEnableTimeRequests, ownerType, "EnableTimeRequests");
                RestrictionController.EnableRestrictionChecks(CheckBoxEnableTimeRequests, ownerType, "EnableTimeRequests");
                RestrictionController.EnableRestrictionChecks(TabItemAbsence, ownerType, "Absence");
                RestrictionController.EnableRestrictionChecks(TabItemTimeTracking, ownerType, "TimeTracking");
                PersonCrewContractsUserControl.EnableRestrictionChecks(ownerType, "Contract");
                FrameworkElement[] contractElements = new FrameworkElement[]
                {
                    LabelCrewContract,
                    LabelCalculatedAverageHourlyRate,
                    TextBoxCalculatedAverageHourlyRate,
                    LabelCalculatedAveryHourlyRateCurrency,
                    LabelMonthlyHours,
                    TextBoxMonthlyHours,
                    LabelMonthlyHoursUnit,
                    LabelTargetRatePaidTime,
                    TextBoxTargetRatePaidTime,
                    LabelTargetRatePaidTimeUnit
                };
                foreach (FrameworkElement element in contractElements)
                {
                    RestrictionController.EnableRestrictionChecks(element, ownerType, "Contract");
                }
            }

            // Each tab, and also the new-process button, is registered with the restriction
            // controller under a fixed key, which is mostly the control's own name.
            Dictionary<FrameworkElement, string> restrictedTabs = new Dictionary<FrameworkElement, string>()
            {
                { TabItemAddresses, "TabItemAddresses" },
                { TabItemContacts, "TabItemContacts" },
                { TabItemCrew, "TabItemCrew" },
                { TabItemCrewArticles, "TabItemCrewArticles" },
                { TabItemCustomer, "TabItemCustomer" },
                { TabItemClaims, "TabItemClaims" },
                { TabItemDeviceStock, "TabItemDeviceStock" },
                { TabItemDefaults, "TabItemDefaults" },
                { TabItemDetails, "TabItemDetails" },
                { TabItemClients, "TabItemClients" },
                { TabItemDirectoryDocuments, "TabItemDirectoryDocuments" },
                { TabItemDocuments, "TabItemDocuments" },
                { TabItemEmployment, "TabItemEmployment" },
                { TabItemTimeRequests, "TabItemTimeRequests" },
                { TabItemGeneral, "TabItemGeneral" },
                { TabItemHistory, "TabItemHistory" },
                { TabItemImages, "TabItemImages" },
                { TabItemNotices, "TabItemNotices" },
                { TabItemReminders, "TabItemReminders" },
                { TabItemPayment, "TabItemPayment" },
                { TabItemProcesses, "TabItemProcesses" },
                { TabItemPropertyValues, "TabItemPropertyValues" },
                { TabItemSpecialPrices, "TabItemSpecialPrices" },
                { TabItemStatistic, "TabItemStatistic" },
                { TabItemSupplier, "TabItemSupplier" },
                { TabItemSupplies, "TabItemSupplies" },
                { TabItemSynchronizeRelations, "TabItemSynchronizeRelations" },
                { TabItemUser, "TabItemUser" },
                { TabItemUserLimits, "TabItemUserLimits" },
                { TabItemExaminationDates, "TabItemExaminationDates" },
                { TabItemPersonVehicles, "TabItemPersonVehicles" },
                { TabItemKickback, "TabItemKickback" },
                { TabItemPersonWarehouses, "TabItemPersonWarehouses" },
                { TabItemReleaseGroups, "TabItemReleaseGroups" },
                { ButtonNewProcess, "NewProcess" },
                { TabItemPersonRequiredDocumentDefinitionGroup, "TabItemPersonRequiredDocumentDefinitionGroup" }
            };
            foreach (KeyValuePair<FrameworkElement, string> restrictedTab in restrictedTabs)
            {
                RestrictionController.EnableRestrictionChecks(restrictedTab.Key, ownerType, restrictedTab.Value);
            }

            // Applied after the restriction loop. Release groups and device stock are collapsed
            // whenever delivery notes without assigning devices are not allowed, whatever the
            // person type.
            if (!_dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
            {
                TabItemReleaseGroups.Visibility = Visibility.Collapsed;
                TabItemDeviceStock.Visibility = Visibility.Collapsed;
            }

            // Process templates are restricted like the other tabs and are then hidden if still
            // visible and the user lacks EDITPROCESSTEMPLATES on processes. The required-document
            // tab is checked the same way against its EDIT right.
            RestrictionController.EnableRestrictionChecks(TabItemProcessTemplates, ownerType, "TabItemProcessTemplates");
            if (TabItemProcessTemplates.Visibility == Visibility.Visible && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDITPROCESSTEMPLATES"))
            {
                TabItemProcessTemplates.Visibility = Visibility.Collapsed;
            }
            if (TabItemPersonRequiredDocumentDefinitionGroup.Visibility == Visibility.Visible && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.RequiredDocumentDefinitionGroup, "EDIT"))
            {
                TabItemPersonRequiredDocumentDefinitionGroup.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this customer handler is read only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// Gets or sets the tab to open.
        /// </summary>
        /// <value>
        /// The tab to open.
        /// </value>
        public object TabToOpen { get; set; }

        /// <summary>
        /// Set to match interface. Field is not used.
        /// </summary>
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Enables the read only form.
        /// </summary>
        /// <param name="isReadOnly">if set to <c>true</c> [is read only].</param>
        /// <param name="readOnlyMessage">The read only message.</param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // The notice bar is shown only when switching to read-only with a non-empty message.
            // Any other call hides it.
            this.IsReadOnly = isReadOnly;
            if (isReadOnly && !String.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Pushes the flag into each tab control and the direct inputs. Passing false
            // re-enables Save, Apply, hire status and the sensitive-data box, even if they were
            // disabled before.
            PersonHandlerGeneralUserControl.EnableReadOnlyForm(isReadOnly);
            PersonHandlerPaymentUserControl.EnableReadOnlyForm(isReadOnly);
            PersonKickbackUserControl.EnableReadOnlyForm(isReadOnly);
            PersonAddressRelationsUserControl.EnableReadOnlyForm(isReadOnly, null);
            PersonContactRelationsUserControl.EnableReadOnlyForm(isReadOnly, null);
            PersonDefaultAddressesUserControl.EnableReadOnlyForm(isReadOnly, null);
            SkillsUserControl.EnableReadOnlyForm(isReadOnly);
            PersonCrewContractsUserControl.EnableReadOnlyForm(isReadOnly);
            DetailsPopupUserControl.EnableReadOnlyForm(isReadOnly);
            PersonHandlerCustomerTabUserControl.EnableReadOnlyForm(isReadOnly);
            PersonHandlerSupplierTabUserControl.EnableReadOnlyForm(isReadOnly);
            SpecialPricesUserControl.EnableReadOnlyForm(isReadOnly, null);
            PersonHandlerUserRightsUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            PersonHandlerUserLimitsTabUserControl.EnableReadOnlyForm(isReadOnly);
            ComboBoxHireStatus.IsEnabled = !isReadOnly;
            CheckBoxEnableTimeRequests.IsEnabled = !isReadOnly;
            TextBoxSensitiveData.IsEnabled = !isReadOnly;
            SaveButton.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
            ImageNewGroup.IsEnabled = !isReadOnly;
            PersonRequiredDocumentDefinitionGroupUserControl.EnableReadOnlyForm(isReadOnly);

            DocumentUserControl.EnableReadOnlyForm(isReadOnly);
            ImageUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            AbsenceUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            NoticeUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            ReminderGridUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessUserControl.EnableReadOnlyForm(isReadOnly);
            PropertyValueUserControl.EnableReadOnlyForm(isReadOnly, null);
            SuppliesUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessTemplatesUserControl.EnableReadOnlyForm(isReadOnly);
            PersonHandlerPersonWarehousesUserControl.EnableReadOnlyForm(isReadOnly);
            ExaminationDatesUserControl.EnableReadOnlyForm(isReadOnly);
            PersonHandlerTimeTrackingTabItemControl.GridTimeTracking.EnableReadOnlyForm(isReadOnly);
            PersonHandlerReleaseGroupTabUserControl.EnableReadOnlyForm(isReadOnly, null);
            PersonHandlerClientSelectionUserControl.EnableReadOnlyForm(isReadOnly);
        }

        /// <summary>
        /// Updates all item sources.
        /// </summary>
        public void UpdateAllItemSources()
        {
            // Refreshes the pickers of the general and payment tabs and reloads the hire status
            // list.
            PersonHandlerGeneralUserControl.UpdateAllItemSources();
            PersonHandlerPaymentUserControl.UpdateAllItemSources();
            UpdateHireStatusItemSources();
        }

        /// <summary>
        /// Updates the hire status item sources.
        /// </summary>
        public void UpdateHireStatusItemSources()
        {
            // Clearing ItemsSource first forces the combo box to rebind. Because ToArray takes a
            // snapshot, later changes to HireStatusCollection appear only after another call.
            ComboBoxHireStatus.ItemsSource = null;
            ComboBoxHireStatus.ItemsSource = _dataCollection.HireStatusCollection.ToArray();
        }

        /// <summary>
        /// Translates all displayed controls.
        /// </summary>
        private void TranslateControls()
        {
            // The title joins the person type's text with the translated word for editor. Tab
            // captions use translation codes that do not always match the control names; for
            // example, TabItemDetails uses TabItemPopup.
            this.Title = String.Format("{0} {1}", _personType.ToString(), _controlTranslator.TranslateCode("Editor"));

            _controlTranslator.TranslateTabItem(this.TabItemGeneral, "TabItemGeneral");
            _controlTranslator.TranslateTabItem(this.TabItemCustomer, "TabItemCustomerDetails");
            _controlTranslator.TranslateTabItem(this.TabItemClaims, "TabItemClaims");
            _controlTranslator.TranslateTabItem(this.TabItemDeviceStock, "TabItemDeviceStock");
            _controlTranslator.TranslateTabItem(this.TabItemSupplier, "TabItemSupplierDetails");
            _controlTranslator.TranslateTabItem(this.TabItemClients, "TabItemClients");
            _controlTranslator.TranslateTabItem(this.TabItemDetails, "TabItemPopup");
            _controlTranslator.TranslateTabItem(this.TabItemAddresses, "TabItemAddresses");
            _controlTranslator.TranslateTabItem(this.TabItemContacts, "TabItemContacts");
            _controlTranslator.TranslateTabItem(this.TabItemDefaults, "TabItemDefaults");
            _controlTranslator.TranslateTabItem(this.TabItemSynchronizeRelations, "TabItemSynchronizeRelations");
            _controlTranslator.TranslateTabItem(this.TabItemPayment, "TabItemPayment");
            _controlTranslator.TranslateTabItem(this.TabItemCrew, "TabItemCrew");
            _controlTranslator.TranslateTabItem(this.TabItemCrewArticles, "TabItemCrewArticles");
            _controlTranslator.TranslateTabItem(this.TabItemTimeTracking, "TimeTracking");
            _controlTranslator.TranslateTabItem(this.TabItemDocuments, "TabItemDocuments");
            _controlTranslator.TranslateTabItem(this.TabItemPersonRequiredDocumentDefinitionGroup, "TabItemPersonRequiredDocumentDefinitionGroup");
            _controlTranslator.TranslateTabItem(this.TabItemHistory, "TabItemHistory");
            _controlTranslator.TranslateTabItem(this.TabItemImages, "TabItemImages");
            _controlTranslator.TranslateTabItem(this.TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            _controlTranslator.TranslateTabItem(this.TabItemAbsence, "TabItemAbsence");
            _controlTranslator.TranslateTabItem(this.TabItemNotices, "TabItemNotices");
            _controlTranslator.TranslateTabItem(this.TabItemReminders, "TabItemReminders");
            _controlTranslator.TranslateTabItem(this.TabItemProcesses, "TabItemProcesses");
            _controlTranslator.TranslateTabItem(this.TabItemProcessTemplates, "TabItemProcessTemplates");
            _controlTranslator.TranslateTabItem(this.TabItemPersonWarehouses, "Warehouse");
            _controlTranslator.TranslateTabItem(this.TabItemSupplies, "TabItemSupplies");             
            _controlTranslator.TranslateTabItem(this.TabItemSpecialPrices, "TabItemSpecialPrices");
            _controlTranslator.TranslateTabItem(this.TabItemStatistic, "TabItemStatistics");
            _controlTranslator.TranslateTabItem(this.TabItemEmployment, "TabItemEmployment");
            _controlTranslator.TranslateTabItem(this.TabItemTimeRequests, "TabItemTimeRequests");
            _controlTranslator.TranslateTabItem(this.TabItemPropertyValues, "TabItemGenericProperties");
            _controlTranslator.TranslateTabItem(this.TabItemUserLimits, "TabItemUserLimits");
            _controlTranslator.TranslateTabItem(this.TabItemPersonVehicles, "TabItemPersonVehicles");
            _controlTranslator.TranslateTabItem(this.TabItemExaminationDates, "ExaminationDateGroups");
            _controlTranslator.TranslateTabItem(this.TabItemKickback, "TabItemKickback");
            _controlTranslator.TranslateTabItem(this.TabItemReleaseGroups, "TabItemReleaseGroups");
            _controlTranslator.TranslateTabItem(this.TabItemUser, "TabItemUser");

            _controlTranslator.TranslateLabel(this.LabelHireStatus, "FormHireStatus");
            _controlTranslator.TranslateLabel(this.LabelEnableTimeRequests, "FormEnableTimeRequests");
            this.CheckBoxEnableTimeRequests.ToolTip = _controlTranslator.TranslateCode("ToolTipEnableTimeRequests");
            _controlTranslator.TranslateLabel(this.LabelSensitiveData, "FormSensitiveData");
            _controlTranslator.TranslateLabel(this.LabelCalculatedAverageHourlyRate, "FormCalculatedAverageHourlyRate");
            // The currency label shows the default currency's ISO code directly rather than a
            // translated text.
            this.LabelCalculatedAveryHourlyRateCurrency.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            _controlTranslator.TranslateLabel(this.LabelMonthlyHours, "FormMonthlyHours");
            _controlTranslator.TranslateLabel(this.LabelMonthlyHoursUnit, "HourShort");
            _controlTranslator.TranslateLabel(this.LabelTargetRatePaidTime, "FormTargetRatePaidTime");
            _controlTranslator.TranslateButton(this.SaveButton, "ButtonSave");
            _controlTranslator.TranslateButton(this.CancelButton, "ButtonCancel");
            _controlTranslator.TranslateButton(this.ApplyButton, "ButtonApply");
            _controlTranslator.TranslateLabel(this.LabelCrewContract, "FormContract");
        }

        /// <summary>
        /// Copies the specified data collection.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="originalPerson">The original person.</param>
        /// <returns></returns>
        public Customer Copy(DataCollection dataCollection, Customer originalPerson)
        {
            // Asks PersonStoringController for a create-mode copy of the given customer. The copy
            // becomes the edited person, but the form controls are not re-rendered here. A null
            // original returns null and leaves _currentPerson unchanged.
            Person newPerson = null;
            if (originalPerson != null)
            {
                newPerson = PersonStoringController.Copy(dataCollection, EditMode.Create, PersonType.Customer, originalPerson);
                _currentPerson = newPerson;
            }
            return (Customer)newPerson;
        }

        /// <summary>
        /// Copies the specified data collection.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="originalPerson">The original person.</param>
        /// <returns></returns>
        public Supplier Copy(DataCollection dataCollection, Supplier originalPerson)
        {
            // Same as the customer overload, but with PersonType.Supplier and a Supplier result.
            Person newPerson = null;
            if (originalPerson != null)
            {
                newPerson = PersonStoringController.Copy(dataCollection, EditMode.Create, PersonType.Supplier, originalPerson);
                _currentPerson = newPerson;
            }
            return (Supplier)newPerson;
        }

        /// <summary>
        /// Copies the specified data collection.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="originalPerson">The original person.</param>
        /// <returns></returns>
        public Crew Copy(DataCollection dataCollection, Crew originalPerson)
        {
            // Same as the customer overload, but with PersonType.Crew and a Crew result.
            Person newPerson = null;
            if (originalPerson != null)
            {
                newPerson = PersonStoringController.Copy(dataCollection, EditMode.Create, PersonType.Crew, originalPerson);
                _currentPerson = newPerson;
            }
            return (Crew)newPerson;
        }

        /// <summary>
        /// Copies the specified data collection.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="originalPerson">The original person.</param>
        /// <returns></returns>
        public PersonUser Copy(DataCollection dataCollection, PersonUser originalPerson)
        {
            // Same as the customer overload, but with PersonType.User and a PersonUser result.
            Person newPerson = null;
            if (originalPerson != null)
            {
                newPerson = PersonStoringController.Copy(dataCollection, EditMode.Create, PersonType.User, originalPerson);
                _currentPerson = newPerson;
            }
            return (PersonUser)newPerson;
        }

        /// <summary>
        /// Augments the company and user, person by company settings.
        /// </summary>
        /// <param name="person">The person.</param>
        private void AugmentPersonByCompanySettings(ref Person person)
        {
            // Copies the company, address, phone, fax, email and web fields of the current client
            // onto the person. The create constructor calls it for new users only, before
            // rendering.
            person.Company = _dataCollection.CurrentClient.Company;
            person.Name2 = _dataCollection.CurrentClient.Name2;
            person.Street = _dataCollection.CurrentClient.Street;
            person.Zipcode = _dataCollection.CurrentClient.ZipCode;
            person.City = _dataCollection.CurrentClient.City;
            person.Country = _dataCollection.CurrentClient.Country;
            person.AddressAddition = _dataCollection.CurrentClient.AddressAddition;
            person.AddressAddition2 = _dataCollection.CurrentClient.AddressAddition2;
            person.AddressAddition3 = _dataCollection.CurrentClient.AddressAddition3;
            person.Tel = _dataCollection.CurrentClient.Tel;
            person.Tel2 = _dataCollection.CurrentClient.Tel2;
            person.Mobile = _dataCollection.CurrentClient.Mobile;
            person.Fax = _dataCollection.CurrentClient.Fax;
            person.Email = _dataCollection.CurrentClient.Email;
            person.WebAddress = _dataCollection.CurrentClient.WebAddress;
        }

        /// <summary>
        /// Augments this form by the given person.
        /// </summary>
        /// <param name="person">The person.</param>
        public void AugmentForm(Person person)
        {
            // Public entry point for refilling every tab from a person; it delegates to
            // RenderPropertiesContainerControl.
            RenderPropertiesContainerControl(person);
        }

        /// <summary>
        /// Renders the properties container control.
        /// </summary>
        /// <param name="person">The person.</param>
        private void RenderPropertiesContainerControl(Person person)
        {
            // The general tab is filled first for every type, and the customer and supplier tabs
            // only for their types. For customers, special prices are looked up in the data
            // collection. Property values are loaded with -1 and the variation's numeric value as
            // arguments.
            PersonHandlerGeneralUserControl.AugmentForm(person);
            if (person.PersonType == PersonType.Customer)
            {
                PersonHandlerCustomerTabUserControl.AugmentForm(person);
                PersonHandlerClaimsTabUserControl.AugmentForm(person);
                PersonHandlerDeviceStockTabUserControl.AugmentForm(person);
                SpecialPricesUserControl.PredefinedPerson = person;
                SpecialPricesUserControl.SpecialPrices = _dataCollection.GetSpecialPricesForPerson(person);
                PropertyValueUserControl.AugmentForm(person, OwnerType.Customer, -1, person.PersonVariation.NumericValue);
                PersonHandlerPersonWarehousesUserControl.AugmentForm(person);
            }
            if (person.PersonType == PersonType.Supplier)
            {
                PersonHandlerSupplierTabUserControl.AugmentForm(person);
            }
            DetailsPopupUserControl.AugmentForm(person);
            PersonHandlerPaymentUserControl.AugmentForm(person);
            PersonKickbackUserControl.AugmentForm(person);
            // With HideBlockedCustomers on, a blocked person cannot start a new process from this
            // window. Otherwise the button is enabled and pointed at the person, which also undoes
            // the disabling Initialize applied for a new record.
            if (_dataCollection.IxriNoSettings.HideBlockedCustomers && person.Block)
            {
                ButtonNewProcess.IsEnabled = false;
            }
            else
            {
                ButtonNewProcess.IsEnabled = true;
                ButtonNewProcess.Augment(person);
            }

            // Crew figures are shown with two decimals in the current culture. The target rate
            // comes from the first contract; for example, a first contract with rate 12.5 shows
            // 12.50 in an English culture. With no contracts, the literal text 0,00 is shown.
            if (person is Crew)
            {
                Crew crew = (Crew)person;
                ComboBoxHireStatus.SelectedItem = crew.HireStatus;
                CheckBoxEnableTimeRequests.IsChecked = crew.EnableTimeRequestEmails;
                TextBoxSensitiveData.Text = crew.SensitiveData;
                TextBoxCalculatedAverageHourlyRate.Text = crew.CalculatedAverageHourlyRate.ToString("N2");
                TextBoxMonthlyHours.Text = crew.MonthlyHours.ToString("N2");

                if (crew.Contracts != null && crew.Contracts.Count() > 0)
                {
                    TextBoxTargetRatePaidTime.Text = crew.Contracts.FirstOrDefault().TargetRatePaidTime.ToString("N2");
                }
                else
                {
                    TextBoxTargetRatePaidTime.Text = "0,00";
                }
                SkillsUserControl.AugmentForm(crew);
                PersonCrewContractsUserControl.AugmentForm(crew);
            }

            // The document control is re-initialised for this person on every render. Documents,
            // images, directory documents and notices come from the person's own lists.
            PersonRequiredDocumentDefinitionGroupUserControl.AugmentForm(person);

            DocumentUserControl.Initialize(_dataCollection, this, OwnerType.Person, person);
            DocumentUserControl.Documents = person.Documents;
            ImageUserControl.Images = person.Images;
            DirectoryDocumentsUserControl.SelectedPath = person.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.SourceDocuments = person.Documents;
            DirectoryDocumentsUserControl.Storable = person;

            // The user-specific tabs are filled only when the object really is a PersonUser,
            // regardless of _personType.
            PersonUser personUser = person as PersonUser;
            if (personUser != null)
            {
                PersonHandlerUserRightsUserControl.AugmentForm(person);
                PersonHandlerUserLimitsTabUserControl.AugmentForm(personUser);
                PersonHandlerClientSelectionUserControl.AugmentForm(personUser);
            }

            // History, absence processes, notices and reminders are loaded for every type. Absence
            // processes are fetched through ProcessController rather than read from the person.
            HistoryUserControl.AugmentFormForPerson(person, HistoryParticipatorType.ParticipatorTypeFromPersonType(_dataCollection.Configuration, person.PersonType));

            List<Process> absenceProcesses = ProcessController.GetAbsenceProcessesForPerson(_dataCollection, person);
            AbsenceUserControl.Processes = absenceProcesses;

            NoticeUserControl.Notices = person.Notices;
            ReminderGridUserControl.AugmentForPerson(person);

            // Processes are listed by type. AGENT uses the user query and CREW the crew query.
            // SUPPLIER also fills supplies, templates and warehouses. Any remaining type also
            // loads the person's process templates by hashcode before showing them.
            if (person.PersonType.Value == "AGENT")
            {
                ProcessUserControl.DisplayProcessesForPersonUser(_dataCollection, (PersonUser)person);
            }
            else if (person.PersonType.Value == "SUPPLIER")
            {
                SuppliesUserControl.DisplaySupplies((Supplier)person);
                ProcessUserControl.DisplayProcessesForPerson(_dataCollection, person);
                ProcessTemplatesUserControl.AugmentForm(ClientController.GetClientsByPersonUser(_dataCollection.CurrentUser), person);
                PersonHandlerPersonWarehousesUserControl.AugmentForm(person);
            }
            else if (person.PersonType.Value == "CREW")
            {
                ProcessUserControl.DisplayProcessesForCrew(_dataCollection, (Crew)person);
            }
            else
            {
                ProcessUserControl.DisplayProcessesForPerson(_dataCollection, person);
                person.ProcessTemplates = _dataCollection.GetProcessTemplatesForOwnerHashcode(person.Hashcode);
                ProcessTemplatesUserControl.AugmentForm(ClientController.GetClientsByPersonUser(_dataCollection.CurrentUser), person);
            }

            // Companies get the address, contact and default-address tabs made visible and filled.
            // This step makes no change to those tabs for other variations.
            if (person.PersonVariation == PersonVariation.Company)
            {
                TabItemAddresses.Visibility = System.Windows.Visibility.Visible;
                TabItemContacts.Visibility = System.Windows.Visibility.Visible;
                TabItemDefaults.Visibility = System.Windows.Visibility.Visible;
                PersonAddressRelationsUserControl.AugmentForm(person);
                PersonContactRelationsUserControl.AugmentForm(person);
                PersonDefaultAddressesUserControl.AugmentForm(person);
            }

            PersonSynchronizeRelationsUserControl.AugmentForm(person);
            ExaminationDatesUserControl.AugmentForm(OwnerType.Person, person.Hashcode);
            // Hooks the customer-group combo box so PersonGroupChanged_Executed can copy the
            // group's target margin. CleanUpGarbage unhooks it when the window closes.
            PersonHandlerGeneralUserControl.ComboBoxCustomerGroup.SelectionChanged += PersonGroupChanged_Executed;
        }

        /// <summary>
        /// Selects the tab with name.
        /// </summary>
        /// <param name="name">The name.</param>
        public void SelectTabItemWithName(string name)
        {
            // Searches the tab items by their XAML Name and selects the first match. A null or
            // empty name, or a name with no match, leaves the current tab selected. Every item is
            // cast to TabItem.
            if (!string.IsNullOrEmpty(name))
            {
                for (int i = 0; i < TabControl.Items.Count; i++)
                {
                    if (((TabItem)TabControl.Items[i]).Name == name)
                    {
                        TabControl.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the tab general.
        /// </summary>
        private void InitializeTabGeneral()
        {
            // The general tab receives the singleton choose and calling managers plus the type and
            // variation. Its AssignmentChanged event goes to AssignmentChanged, and CleanUpGarbage
            // undoes that subscription.
            IPersonChooseManager personChooseManager = PersonChooseManager.Instance;
            ICallingHandlerManager callingHandlerManager = CallingHandlerManager.Instance;
            IPersonHandlerManager handlerManager = PersonHandlerManager.Instance;
            PersonHandlerGeneralUserControl.Initialize(_dataCollection, this, personChooseManager, callingHandlerManager, _personType, _personVariation);
            PersonHandlerGeneralUserControl.AssignmentChanged += AssignmentChanged;
        }

        /// <summary>
        /// Initializes the tab payment.
        /// </summary>
        private void InitializeTabPayment()
        {
            // The payment tab gets its person chooser right after its own initialisation.
            PersonHandlerPaymentUserControl.Initialize(_dataCollection, this);
            PersonHandlerPaymentUserControl.PersonChooseManager = PersonChooseManager.Instance;
        }

        /// <summary>
        /// Initializes the tab crew.
        /// </summary>
        private void InitializeTabCrew()
        {
            // Decimal validation for both crew rate fields covers the full decimal range. The hire
            // status list is loaded as part of the crew tab set-up.
            ValidationController.EnableTextBoxValidationDecimal(TextBoxCalculatedAverageHourlyRate, decimal.MinValue, decimal.MaxValue);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxMonthlyHours, decimal.MinValue, decimal.MaxValue);
            SkillsUserControl.Initialize(_dataCollection);
            PersonCrewContractsUserControl.Initialize(this);
            UpdateHireStatusItemSources();
        }

        /// <summary>
        /// Handles the MouseLeftButtonUp event of the ImageNewHireStatus control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void ImageNewHireStatus_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Opens the hire-status editor modally. After a save, the combo box is rebound to the
            // collection itself and the status the editor reports is selected.
            try
            {
                CrewStatusHandler handler = new CrewStatusHandler(_dataCollection);
                handler.Owner = this;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    ComboBoxHireStatus.ItemsSource = null;
                    ComboBoxHireStatus.ItemsSource = _dataCollection.HireStatusCollection;
                    ComboBoxHireStatus.SelectedItem = handler.CurrentStatus;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Handles the ContractChanged event of the PersonCrewContractsUserControl control.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void PersonCrewContractsUserControl_ContractChanged(Contract obj)
        {
            // Mirrors the selected contract into the crew figures with two decimals; for example,
            // a wage of 18 per hour shows 18.00. A null contract resets all three fields to zero
            // in the same format.
            if (obj != null)
            {
                TextBoxCalculatedAverageHourlyRate.Text = obj.WagePerHour.ToString("N2");
                TextBoxMonthlyHours.Text = obj.HoursPerMonth.ToString("N2");
                TextBoxTargetRatePaidTime.Text = obj.TargetRatePaidTime.ToString("N2");
            }
            else
            {
                TextBoxCalculatedAverageHourlyRate.Text = 0m.ToString("N2");
                TextBoxMonthlyHours.Text = 0m.ToString("N2");
                TextBoxTargetRatePaidTime.Text = 0m.ToString("N2");
            }
        }

        /// <summary>
        /// Handles the Click event of the SaveButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window only when validation passed and the person was queued. Otherwise
            // the window stays open, showing the validation popup or the deduplication outcome.
            try
            {
                if (ValidataFormAndSave())
                {
                    _saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves without closing the window. Any exception is logged and reported as false.
        /// </summary>
        public bool Save()
        {
            try
            {
                return ValidataFormAndSave();
            }
            catch (Exception ex)
            {
                ex.Log();
                return false;
            }
        }

        public bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Handles the Click event of the CancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing still goes through Window_Closing, which may ask to save, and then
            // Window_Closed releases the lock.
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
        /// Handles the Executed event of the CommandApply control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            // Apply saves but keeps the window open. The image control is then rebound to the
            // person's merged image list, so images removed during the save no longer show.
            try
            {
                if (ValidataFormAndSave())
                {
                    _saved = true;
                    ImageUserControl.Images = _currentPerson.Images;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Determines whether this form is valid and returns a message if not.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="person">The person.</param>
        /// <returns>Returns true if form is valid.</returns>
        private bool IsValid(ref string errorMessage, Person person)
        {
            // Every validator runs even after an earlier one failed, so all problems are reported
            // at once. Each failing control adds its message as a separate line. message is
            // cleared between checks so one control's text is never appended for another.
            bool validationPassed = true;
            StringBuilder builder = new StringBuilder();
            string message = string.Empty;


            if (!PersonHandlerGeneralUserControl.FormIsValid(_dataCollection, ref message, person))
            {
                validationPassed = false;
                builder.AppendLine(message);
            }
            message = string.Empty;
            if (!PersonHandlerPaymentUserControl.FormIsValid(_dataCollection, ref message))
            {
                validationPassed = false;
                builder.AppendLine(message);
            }
            message = string.Empty;
            if (!PersonKickbackUserControl.FormIsValid(_dataCollection, ref message))
            {
                validationPassed = false;
                builder.AppendLine(message);
            }
            message = string.Empty;
            if (!SkillsUserControl.FormIsValid(_dataCollection, ref message))
            {
                validationPassed = false;
                builder.AppendLine(message);
            }
            message = string.Empty;
            if (_personType != null && _personType.Value == "AGENT")
            {
                if (!PersonHandlerUserRightsUserControl.IsValid(ref message))
                {
                    validationPassed = false;
                    builder.AppendLine(message);
                }
            }
            message = string.Empty;
            if (_personType != null && _personType.Value == "AGENT")
            {
                if (!PersonHandlerClientSelectionUserControl.IsValid(ref message))
                {
                    validationPassed = false;
                    builder.AppendLine(message);
                }
            }
            message = string.Empty;
            // For customers and suppliers with EnforceSinglePersonClient on, exactly one client
            // must be selected. Zero or two selected clients both add ErrorMissingClient. With the
            // setting off, any count passes.
            if (_personType != null && _personType.In(PersonType.Customer, PersonType.Supplier))
            {
                if (PersonHandlerGeneralUserControl.ComboBoxClient.SelectedItems.OfType<Client>().Count() != 1)
                {
                    if (_dataCollection.IxriNoSettings.EnforceSinglePersonClient)
                    {
                        validationPassed = false;
                        message = _dataCollection.GetTranslation("ErrorMissingClient");
                        builder.AppendLine(message);
                    }
                }
            }

            message = string.Empty;
            if (_personType != null && _personType.Value == "CUSTOMER")
            {
                if (!PersonHandlerCustomerTabUserControl.FormIsValid(ref message))
                {
                    validationPassed = false;
                    builder.AppendLine(message);
                }
            }

            // Returns the joined messages through the ref parameter; the text is empty when every
            // check passed.
            errorMessage = builder.ToString();
            return validationPassed;
        }

        /// <summary>
        /// Validataes the and save.
        /// </summary>
        private bool ValidataFormAndSave()
        {
            #region Validation
            // isSaving reports whether the person was handed to the storing queue. It is false
            // after failed validation, a failed template save or a deduplication that did not
            // pass.
            bool isSaving = false;
            string message = string.Empty;
            if (IsValid(ref message, _currentPerson))
            {
                #region Save/Update to the database and the lists
                try
                {
                    // The splash screen covers the save and is stopped in the finally block, even
                    // when Save throws.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Generic);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
                    isSaving = this.Save(_currentPerson);
                    if (isSaving)
                    {
                        // After queuing, the customer, supplier and resource grids are refreshed
                        // whatever the type. The history participator follows the person type and
                        // stays Undefined for other types.
                        TabManager dashboard = TabManager.Instance(this.Owner, null, _dataCollection);
                        HistoryParticipatorType participationType = HistoryParticipatorType.Undefined;
                        if (_personType == PersonType.Customer)
                        {
                            participationType = HistoryParticipatorType.Customer;
                        }
                        else if (_personType == PersonType.Supplier)
                        {
                            participationType = HistoryParticipatorType.Supplier;
                        }
                        else if (_personType == PersonType.Crew)
                        {
                            participationType = HistoryParticipatorType.Crew;
                        }
                        else if (_personType == PersonType.User)
                        {
                            participationType = HistoryParticipatorType.Agent;
                        }
                        
                        dashboard.RefreshDataGrid(TabManagerTabs.Customer);
                        dashboard.RefreshDataGrid(TabManagerTabs.Supplier);
                        dashboard.RefreshDataGrid(TabManagerTabs.Ressources);
                        // History records a creation or an edit only when the person has history
                        // enabled. The choice follows _editMode, which is fixed at construction.
                        if (CurrentPerson.HistoryEnabled)
                        {
                            if (_editMode == EditMode.Create)
                            {
                                HistoryHandlerController.CreateHistoryCreated(_dataCollection, participationType, CurrentPerson);
                            }
                            else
                            {
                                HistoryHandlerController.CreateHistoryEdited(_dataCollection, participationType, CurrentPerson);
                            }
                        }

                        // The reminder grid was disabled while a new person had nothing stored. It
                        // is bound to the person and enabled after the first successful save.
                        if (!ReminderGridUserControl.IsAugmentedForPerson)
                        {
                            ReminderGridUserControl.AugmentForPerson(_currentPerson);
                            ReminderGridUserControl.IsEnabled = true;
                        }
                    }
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen(false, null);
                }

                // Shown once the splash screen has stopped, when the AGENT branch of Save reported
                // changed rights, limits or client selection.
                if (_restartRequired)
                {
                    PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageRestartApplication"), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptureRestartApplication"));
                }
                #endregion Save/Update to the database and the lists
            }
            else
            {
                #region Validation failed
                // On failed validation, nothing is written or queued, and the collected lines are
                // shown in one popup.
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, message);
                #endregion Validation failed
            }
            return isSaving;
            #endregion Validation
        }

        /// <summary>
        /// Handles the deduplication.
        /// </summary>
        /// <param name="person">The person.</param>
        private bool HandleDeduplication(Person person)
        {
            // Starts as passed. Only a new, non-user person with similar matches can turn it
            // false, and then only a Yes answer sets it back to true.
            bool handleDeduplicationPassed = true;

            if (!person.IsStored)
            {
                // Only for new person as we are not able to change the similar persons
                if (!(person is PersonUser))
                {
                    // Do not check on users because the cost for calculation is too high.
                    List<Person> similarPersons = DeduplicationController.PersonDeduplication(_dataCollection, person);
                    // Any match at all starts the interactive check; an empty list lets the save
                    // continue.
                    if (similarPersons.Count > 0)
                    {
                        handleDeduplicationPassed = false;
                        string message = _dataCollection.Configuration.TranslationCollection.GetTranslation("DedupHeadline");
                        string headline = _dataCollection.Configuration.TranslationCollection.GetTranslation("DedupMessage");
                        PopupControls.OkDialogue(this, _dataCollection.Configuration, headline, message);
                        PersonChooseHandler personChooseHandler;
                        // Lets the user inspect matches repeatedly. Each pass opens a chooser
                        // limited to the similar persons, with no new button, and a chosen person
                        // opens read-only in a nested editor. Closing the chooser without a choice
                        // ends the loop.
                        do
                        {
                            personChooseHandler = new PersonChooseHandler(_dataCollection, _personType);
                            personChooseHandler.Owner = this.Owner;
                            personChooseHandler.LambdaFilter += p => similarPersons.Contains(p);
                            personChooseHandler.EnableNewButton = false;
                            personChooseHandler.Filter();
                            personChooseHandler.ShowDialog();
                            if (personChooseHandler.CurrentPerson != null)
                            {
                                // This splash screen is stopped by the nested editor's
                                // Window_Loaded.
                                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Generic);
                                PersonHandler handler = new PersonHandler(_dataCollection, personChooseHandler.CurrentPerson.PersonType, personChooseHandler.CurrentPerson)
                                {
                                    Owner = this.Owner
                                };
                                handler.EnableReadOnlyForm(true);
                                handler.ShowDialog();
                            }
                        }
                        while (personChooseHandler.CurrentPerson != null);

                        headline = _dataCollection.Configuration.TranslationCollection.GetTranslation("DedupQuestion");
                        MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, headline, message);
                        // No discards the new person and closes this window; false is returned, so
                        // nothing is queued, and Window_Closing sees a null person and asks no
                        // save question. Yes saves anyway. Cancel returns false and leaves the
                        // form open.
                        if (result == MessageBoxResult.No)
                        {
                            _saved = false;
                            _currentPerson = null;
                            person = null;
                            this.Close();
                        }
                        else if (result == MessageBoxResult.Yes)
                        {
                            handleDeduplicationPassed = true;
                        }
                        else
                        {
                            handleDeduplicationPassed = false;
                        }
                    }
                }

            }

            return handleDeduplicationPassed;
        }


        /// <summary>
        /// Saves this form for a person.
        /// </summary>
        /// <param name="person">The person.</param>
        private bool Save(Person person)
        {
            // Collects the form into the person in a fixed order: general and type tabs, payment
            // and kickback, type branches, documents, images, notices, directory path, relations,
            // history, creator or changed flags, deduplication and finally queuing.
            bool isSavingStarted = false;
            // The ref parameter lets the general control replace the person object, and every
            // later step then works on whatever instance it leaves.
            PersonHandlerGeneralUserControl.Save(ref person);
            if (person.PersonType == PersonType.Customer)
            {
                PersonHandlerCustomerTabUserControl.Save(person);

                PropertyValueUserControl.Save(person);
            }
            if (person.PersonType == PersonType.Supplier)
            {
                PersonHandlerSupplierTabUserControl.Save(person);
            }
            PersonHandlerPaymentUserControl.Save(ref person);
            PersonKickbackUserControl.Save(ref person);
            // Customers and suppliers store popup details, templates and warehouses. AGENT stores
            // rights, limits and client selection, and flags a restart if any of them changed.
            // CREW copies hire status, the time-request option, the rates, sensitive data and
            // skills from the crew inputs.
            if (_personType.Value == "CUSTOMER" || _personType.Value == "SUPPLIER")
            {
                DetailsPopupUserControl.Save(person);
                // A failed template save stops the save, so the window stays open.
                if (!ProcessTemplatesUserControl.Save()) return false;
                PersonHandlerPersonWarehousesUserControl.Save();
            }
            else if (_personType.Value == "AGENT")
            {
                bool userRightChanges = PersonHandlerUserRightsUserControl.Save(person);
                bool userLimitsChanges = PersonHandlerUserLimitsTabUserControl.Save((PersonUser)person);
                bool clientSelectionChanged = PersonHandlerClientSelectionUserControl.Save((PersonUser)person);
                _restartRequired = userLimitsChanges || userRightChanges || clientSelectionChanged;
            }
            else if (_personType.Value == "CREW")
            {
                Crew crew = (Crew)person;
                crew.HireStatus = ((HireStatus)ComboBoxHireStatus.SelectedItem);
                crew.EnableTimeRequestEmails = CheckBoxEnableTimeRequests.IsChecked.Value;
                crew.CalculatedAverageHourlyRate = TextBoxCalculatedAverageHourlyRate.Text.ToDecimal();
                crew.MonthlyHours = TextBoxMonthlyHours.Text.ToDecimal();
                crew.SensitiveData = TextBoxSensitiveData.Text;
                SkillsUserControl.Save(ref crew);
            }
            // Required documents and the document control are saved first, then the person takes
            // over the control's document and removed-document lists.
            PersonRequiredDocumentDefinitionGroupUserControl.Save();
            DocumentUserControl.Save();
            person.Documents = DocumentUserControl.Documents;
            person.RemovedDocuments = DocumentUserControl.RemovedDocuments;

            #region DirectoryDocumentsUserControl
            // Merges directory documents by hashcode. If the person holds A and B and the
            // directory control holds B and C, only C is appended, giving A, B, C. Removed
            // documents are merged the same way.
            foreach (var doc in DirectoryDocumentsUserControl.Documents)
            {
                if (person.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    person.Documents.Add(doc);
                }
            }
            foreach (var doc in DirectoryDocumentsUserControl.RemovedDocuments)
            {
                if (person.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    person.RemovedDocuments.Add(doc);
                }
            }
            #endregion DirectoryDocumentsUserControl

            #region ImageUserControl
            // Images are merged uniquely first, and then every image the control marked as removed
            // is dropped. An image in both lists therefore ends up removed and recorded in
            // RemovedImages.
            person.Images.AddUniqueRange(ImageUserControl.Images);
            person.Images.RemoveAll(
                delegate (Image i)
                {
                    return ImageUserControl.RemovedImages.Contains(i);
                }
            );
            person.RemovedImages.AddUniqueRange(ImageUserControl.RemovedImages);
            #endregion ImageUserControl

            person.Notices = NoticeUserControl.Notices;
            person.RemovedNotices = NoticeUserControl.RemovedNotices;

            #region DirectoryDocumentPath
            // The document folder path is computed from the person's display text and the type's
            // root folder, together with the selected path, the SharePoint controller and the
            // current path.
            string identifier = person.ToString();
            string rootFolder = Person.GetRootFolderForType(_dataCollection, person);
            person.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, identifier, rootFolder, DirectoryDocumentsUserControl.SelectedPath, DirectoryDocumentsUserControl.SharepointController, person.DirectoryDocumentPath);
            #endregion DirectoryDocumentPath

            // Relation lists are saved only for companies, matching the tabs that
            // RenderPropertiesContainerControl shows.
            if (person.PersonVariation == PersonVariation.Company)
            {
                PersonAddressRelationsUserControl.Save();
                PersonContactRelationsUserControl.Save();
                PersonDefaultAddressesUserControl.Save();
            }

            PersonSynchronizeRelationsUserControl.Save();
            HistoryUserControl.Save(ref person);

            #region Flags for creating and editing
            // A new person records its creator and an edited one is marked as changed. The last
            // modifier is set in both cases.
            if (_editMode == EditMode.Create)
            {
                person.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            else if (_editMode == EditMode.Edit)
            {
                person.HasChanged = true;
            }
            #endregion Flags for creating and editing

            person.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            // Deduplication runs after all fields are written. Only if it passes is the person
            // queued, together with the generic number from the general tab.
            if (HandleDeduplication(person))
            {
                PersonStoringController.Enqueue(_dataCollection, _editMode, _personType, person, this.PersonHandlerGeneralUserControl.GenericNumber);
                isSavingStarted = true;
            }
            // The required-document controls are re-rendered whether or not the person was queued.
            DocumentUserControl.RenderRequiredDocumentUserControls(null);
            return isSavingStarted;
        }

        /// <summary>
        /// Sets the calling properties.
        /// </summary>
        /// <param name="company">The company.</param>
        /// <param name="lastname">The lastname.</param>
        /// <param name="phonenumber">The phonenumber.</param>
        public void SetCallingProperties(string company, string lastname, string phonenumber)
        {
            // Passes company, last name and phone number to the general tab.
            PersonHandlerGeneralUserControl.SetCallingProperties(company, lastname, phonenumber);
        }


        /// <summary>
        /// Assignments the changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="selectedAssignment">The selected assignment.</param>
        private void AssignmentChanged(object sender, Assignment selectedAssignment)
        {
            // Only customers react. The chosen assignment's key account managers fill the customer
            // tab, and a null assignment passes null for both.
            try
            {
                if (_personType == PersonType.Customer)
                {
                    PersonHandlerCustomerTabUserControl.SetKeyAccountManagerFieldService(selectedAssignment?.KeyAccountManagerFieldService);
                    PersonHandlerCustomerTabUserControl.SetKeyAccountManagerIndoorService(selectedAssignment?.KeyAccountManagerIndoorService);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void OpenContact()
        {
            try
            {
                // SelectContact must first find the contact in the relation list. Only then is the
                // contacts tab selected and its edit handler invoked directly, as if it had been
                // clicked.
                if (ContactToOpen != null && PersonContactRelationsUserControl.SelectContact(ContactToOpen))
                {
                    TabControl.SelectedItem = TabItemContacts;
                    PersonContactRelationsUserControl.ButtonEditPerson_Click(this, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }


        /// <summary>
        /// Initializes the objects, commands and events for the window locking/unlocking.
        /// </summary>
        private void InitializeWindowLock()
        {
            // Creates the data access object used by LockWindow and ReleaseWindow, then binds and
            // translates the clear-lock button.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            #region Configuration Commands and Buttons
            CommandBinding bindingClearLock = new CommandBinding(CommandClearLock, CommandClearLock_Executed, CanClearLock);
            CommandBindings.Add(bindingClearLock);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
            #endregion Configuration Commands and Buttons
        }

        /// <summary>
        /// Determines whether this instance can execute the command to clear the lock of the person.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires a person and the ADMINISTRATION ADMINISTRATE right. It also toggles the
            // clear-lock grid, so the grid's visibility follows each CanExecute re-query.
            e.CanExecute = _currentPerson != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE");
            GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Handles the command to clear the lock of the person.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Releases the lock through the static ReleaseObject only after the user confirms.
                // _lockedByMe is not changed here.
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
                {
                    SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, _currentPerson);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Locks the window if the edited person is not opened at any additional place.
        /// </summary>
        private void LockWindow()
        {
            // Called from Window_Loaded. If ObjectIsLocked reports a holder, the form becomes
            // read-only with the translated locked notice followed by the holder in parentheses.
            // Otherwise this window takes the lock and remembers that it did.
            if (_currentPerson != null)
            {
                string lockedBy = null;
                if (_syncLogDao.ObjectIsLocked(_currentPerson, ref lockedBy))
                {
                    EnableReadOnlyForm(true, string.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), lockedBy));
                }
                else
                {
                    _syncLogDao.LockObject(_currentPerson);
                    _lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// Releases the window if the edited person was locked by this window.
        /// </summary>
        private void ReleaseWindow()
        {
            // Releases only a lock this window took, so a read-only window opened on a locked
            // record leaves that lock in place.
            if (_currentPerson != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(_currentPerson);
            }
        }

        /// <summary>
        /// Hides the minimize button.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                this.HideMinimizeButton();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }



        /// <summary>
        /// Activates the opened form window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops any running splash screen, such as the one HandleDeduplication starts
                // before opening a nested editor. It then brings the window forward and takes the
                // lock before showing the person's popup text and opening a requested contact.
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
                LockWindow();
                // The popup text appears only for a person with non-empty popup text, and only
                // while ShowPersonPopUps is on.
                if (CurrentPerson != null && !string.IsNullOrEmpty(CurrentPerson.Popup) && DataCollection.CurrentInstance.IxriNoSettings.ShowPersonPopUps)
                {
                    PopupControls.OkDialogue(this, _dataCollection.Configuration, CurrentPerson.Popup, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupHeaderNotification"));
                }
                OpenContact();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Releases the window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // The lock is released first, then the sub-controls and handlers are cleaned up,
                // and the owner window is activated last.
                ReleaseWindow();
                CleanUpGarbage();
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the TabControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs" /> instance containing the event data.</param>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged also bubbles up from nested selectors such as combo boxes.
                // Requiring a TabControl as the original source, and a finished construction,
                // limits reloading to real tab switches.
                if (_isInitialized && e.OriginalSource != null && e.OriginalSource.GetType() == typeof(TabControl))
                {
                    // Employment and time-request data are rendered again each time their tab is
                    // selected.
                    if (TabControl.SelectedItem == TabItemEmployment)
                    {
                        PersonHandlerEmploymentUserControl.RenderData(new List<Person>() { _currentPerson });
                    }
                    else if (TabControl.SelectedItem == TabItemTimeRequests)
                    {
                        RefreshTimeRequests();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles the TimeRequestsChanged event of the TimeRequestsUserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void TimeRequestsUserControl_TimeRequestsChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshTimeRequests();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles the PreviewMouseLeftButtonDown event of the ButtonNewProcess control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void ButtonNewProcess_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Disables Save and Apply as soon as the mouse goes down on the new-process
                // button. The Apply checks read ApplyButton.IsEnabled, so this also affects the
                // Apply command.
                SaveButton.IsEnabled = false;
                ApplyButton.IsEnabled = false;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Personses the group changed executed.
        /// </summary>
        private void PersonGroupChanged_Executed(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Applies only with the CaseConfigurator setting on. The first newly selected
                // item, if it is a PersonGroup, sets the payment tab's target margin to the
                // group's value.
                if (_dataCollection.IxriNoSettings.CaseConfigurator && e.AddedItems.Count > 0)
                {
                    PersonGroup group = e.AddedItems[0] as PersonGroup;
                    if (group != null)
                    {
                        PersonHandlerPaymentUserControl.NumericUpDownTargetMargin.Value = group.TargetMargin;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Refreshes the time requests.
        /// </summary>
        private void RefreshTimeRequests()
        {
            // Gets the current person's time requests through the index and augments them with
            // calendar data. It keeps only those with both a position and a process before showing
            // them.
            List<TimeRequest> timeRequests = _dataCollection.TimeRequests.Index.GetIndexed<Crew, Person>(tr => tr.Person, _currentPerson).ToList();
            bool calcCalendar = true;
            TimeRequestsController.AugmentTimeRequests(_dataCollection, timeRequests, calcCalendar, true, true);
            timeRequests = timeRequests.Where(tr => tr.Position != null && tr.Process != null).ToList();
            TimeRequestsUserControl.AugmentForm(timeRequests, null);
        }

        /// <summary>
        /// Handles the Closing event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The save question appears only when Save and Apply can both execute, the user
                // enabled the question, nothing was saved, a person exists and the form is
                // editable. Yes saves and cancels the close if saving fails; No closes without
                // saving; Cancel keeps the window open.
                if (SaveEvent.CanExecute(null, null) && CommandApply.CanExecute(null, null) && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved && _currentPerson != null && !IsReadOnly)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        if (ValidataFormAndSave())
                        {
                            _saved = true;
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
                // Once closing is certain, the UI language is reset to the default.
                if (!e.Cancel)
                {
                    TranslationController.CurrentUILanguage = TranslationController.DefaultUILanguage;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CleanUpGarbage()
        {
            // Lets the sub-controls release their resources, then removes the two handlers this
            // window attached to the general tab.
            ProcessUserControl.CleanUpGarbage();
            PersonHandlerEmploymentUserControl.CleanUpGarbage();
            DirectoryDocumentsUserControl.CleanUpGarbage();
            PersonHandlerTimeTrackingTabItemControl.CleanUpGarbage();
            PersonHandlerReleaseGroupTabUserControl.CleanUpGarbage();

            PersonHandlerGeneralUserControl.AssignmentChanged -= AssignmentChanged;
            PersonHandlerGeneralUserControl.ComboBoxCustomerGroup.SelectionChanged -= PersonGroupChanged_Executed;
        }

        #endregion
    }
}
