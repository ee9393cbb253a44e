/*
 * Hosts a large set of WPF routed commands and a panel of embedded child user controls, all of
 * which share one owner window, one DataCollection and, for most of them, one ThreadUtilities
 * instance. Setup happens in a fixed order. InitializeComponent builds the named elements first,
 * then the stored references and a series of setup helpers run, then each child control is
 * initialized, then restriction checks run. Two scans of StackPanelButtons follow: the first
 * visible, enabled button chooses the initial content, and every such button is recorded as
 * active. Work that needs loaded data is deferred through InitialLoading and then run on the
 * control's dispatcher thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für RessourcesUserControl.xaml
    /// </summary>
    public partial class RessourcesUserControl: UserControl, ITabUserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Starts as an empty list rather than null, so code can enumerate it or add to it before
        /// anything assigns it. The public setter still lets a caller replace the list, including
        /// with null.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();
        //RessourceRessources
        public RoutedCommand CommandChangeContentCrew = new RoutedCommand();
        /// <summary>
        /// Each command field gets its own new RoutedCommand with no name or owner type, so
        /// commands differ only by instance identity. A RoutedCommand executes only when a
        /// CommandBinding for that exact instance is found along the routed path, so declaring a
        /// field here enables nothing on its own. Pointing two fields at one instance would merge
        /// their bindings.
        /// </summary>
        public RoutedCommand CommandChangeContentTransport = new RoutedCommand();
        public RoutedCommand CommandChangeContentAgents = new RoutedCommand();
        public RoutedCommand CommandChangeContentAgentsHierarchy = new RoutedCommand();
        public RoutedCommand CommandChangeContentCrewStatus = new RoutedCommand();
        public RoutedCommand CommandChangeContentCrewSkills = new RoutedCommand();
        public RoutedCommand CommandChangeContentTransportLicence = new RoutedCommand();
        public RoutedCommand CommandChangeContentTransportType = new RoutedCommand();
        public RoutedCommand CommandChangeContentPersonGroup = new RoutedCommand();
        public RoutedCommand CommandChangeContentDepartments = new RoutedCommand();
        public RoutedCommand CommandChangeContentPriorities = new RoutedCommand();
        public RoutedCommand CommandChangeContentTitle = new RoutedCommand();
        public RoutedCommand CommandChangeContentProductionType = new RoutedCommand();
        public RoutedCommand CommandChangeContentArticleGroup = new RoutedCommand();
        public RoutedCommand CommandChangeContentAvailabilityGroup = new RoutedCommand();
        public RoutedCommand CommandChangeContentWebShopGroup = new RoutedCommand();
        public RoutedCommand CommandChangeContentTextBlock = new RoutedCommand();
        public RoutedCommand CommandChangeContentTextBlockGroup = new RoutedCommand();
        public RoutedCommand CommandChangeContentTax = new RoutedCommand();
        public RoutedCommand CommandChangeContentPayment = new RoutedCommand();
        public RoutedCommand CommandChangeContentTerms = new RoutedCommand();
        public RoutedCommand CommandChangeContentShipping = new RoutedCommand();
        public RoutedCommand CommandChangeContentDepreciation = new RoutedCommand();
        public RoutedCommand CommandChangeContentAccount = new RoutedCommand();
        public RoutedCommand CommandChangeContentDayFactor = new RoutedCommand();
        public RoutedCommand CommandChangeContentProject = new RoutedCommand();
        public RoutedCommand CommandChangeContentWarehouse = new RoutedCommand();
        public RoutedCommand CommandChangeContentWarehouseStoragePlace = new RoutedCommand();
        public RoutedCommand CommandChangeContentSalutation = new RoutedCommand();
        public RoutedCommand CommandChangeContentReport = new RoutedCommand();
        public RoutedCommand CommandChangeContentAssignment = new RoutedCommand();
        public RoutedCommand CommandChangeContentZipCode = new RoutedCommand();
        public RoutedCommand CommandChangeContentPropertyGroups = new RoutedCommand();
        public RoutedCommand CommandChangeContentArticleConditionTemplate = new RoutedCommand();
        public RoutedCommand CommandChangeContentProperties = new RoutedCommand();
        public RoutedCommand CommandChangeContentExaminationDateGroup = new RoutedCommand();
        public RoutedCommand CommandChangeContentDeviceCheckTemplate = new RoutedCommand();
        public RoutedCommand CommandChangeContentHoliday = new RoutedCommand();
        public RoutedCommand CommandChangeContentUtilization = new RoutedCommand();
        public RoutedCommand CommandChangeContentCounty = new RoutedCommand();
        public RoutedCommand CommandChangeContentServiceModelType = new RoutedCommand();
        public RoutedCommand CommandChangeContentServiceModelErrorSolution = new RoutedCommand();
        public RoutedCommand CommandChangeContentPersonUserGroup = new RoutedCommand();
        public RoutedCommand CommandChangeContentUserInterfacePersonUserGroupRestriction = new RoutedCommand();
        public RoutedCommand CommandChangeContentLanguageItem = new RoutedCommand();
        public RoutedCommand CommandChangeContentLanguage = new RoutedCommand();
        public RoutedCommand CommandChangeContentRequiredDocumentDefinition = new RoutedCommand();
        public RoutedCommand CommandChangeContentRequiredDocumentDefinitionGroup = new RoutedCommand();
        public RoutedCommand CommandChangeContentTrades = new RoutedCommand();
        public RoutedCommand CommandChangeContentExchangeRate = new RoutedCommand();
        public RoutedCommand CommandChangeContentProcessExportConfiguration = new RoutedCommand();
        public RoutedCommand CommandChangeContentTransportPackageTemplates = new RoutedCommand();
        public RoutedCommand CommandChangeContentVenues = new RoutedCommand();
        public RoutedCommand CommandChangeContentSubGroupTemplates = new RoutedCommand();
        public RoutedCommand CommandChangeContentTransportExportSettingsTemplate = new RoutedCommand();
        public RoutedCommand CommandChangeContentTransportProcessType = new RoutedCommand();
        public RoutedCommand CommandChangeContentTransportShipmentDuration = new RoutedCommand();
        public RoutedCommand CommandChangeContentTransportShippingType = new RoutedCommand();
        public RoutedCommand CommandChangeContentInstallationProperties = new RoutedCommand();
        public RoutedCommand CommandChangeContentCostCenter = new RoutedCommand();
        public RoutedCommand CommandChangeContentCashBooks = new RoutedCommand();
        public RoutedCommand CommandChangeContentRegularCosts = new RoutedCommand();
        public RoutedCommand CommandChangeContentProjectFeeScales = new RoutedCommand();
        public RoutedCommand CommandChangeContentSecurityDepositRates = new RoutedCommand();
        public RoutedCommand CommandChangeContentCancellationReasons = new RoutedCommand();
        public RoutedCommand CommandChangeContentCompetitors = new RoutedCommand();
        public RoutedCommand CommandChangeContentReleaseGroups = new RoutedCommand();
        public RoutedCommand CommandChangeContentUNNumbers = new RoutedCommand();
        public RoutedCommand CommandChangeContentCycleProcesses = new RoutedCommand();
        public RoutedCommand CommandChangeContentMailAccounts = new RoutedCommand();
        public RoutedCommand CommandChangeContentDunning = new RoutedCommand();
        public RoutedCommand CommandChangeContentSmtp = new RoutedCommand();
        public RoutedCommand CommandChangeContentArticleSelectionGroup = new RoutedCommand();
        public RoutedCommand CommandChangeContentLegalForm = new RoutedCommand();
        public RoutedCommand CommandChangeContentProcessProjectType = new RoutedCommand();
        public RoutedCommand CommandChangeContentTimeTableCategories = new RoutedCommand();
        public RoutedCommand CommandChangeContentInsurances = new RoutedCommand();
        public RoutedCommand CommandChangeContentTimeTableTemplates = new RoutedCommand();
        public RoutedCommand CommandChangeContentTimeTrackingPresetTemplates = new RoutedCommand();
        public RoutedCommand CommandChangeContentTurnoverGroups = new RoutedCommand();
        public RoutedCommand CommandChangeContentNoticeCategories = new RoutedCommand();
        public RoutedCommand CommandChangeContentReminderCategories = new RoutedCommand();
        public RoutedCommand CommandChangeContentDefaultSupplierArticles = new RoutedCommand();
        public RoutedCommand CommandChangeContentGenericTextVariables = new RoutedCommand();
        public RoutedCommand CommandChangeContentPrintServer = new RoutedCommand();
        public RoutedCommand CommandChangeContentWorkingTimeModelTemplates = new RoutedCommand();

        /// <summary>
        /// Crew has the widest action set here. On top of New, Edit, Copy, Delete and Search it
        /// adds ShowEmployment, Archive and Unarchive, two print variants, PDF, CSV and Excel
        /// export, a separate deployment Excel export, CSV import, two landline calls, a mobile
        /// call and e-mail.
        /// </summary>
        public RoutedCommand CommandNewCrew = new RoutedCommand();
        public RoutedCommand CommandEditCrew = new RoutedCommand();
        public RoutedCommand CommandCopyCrew = new RoutedCommand();
        public RoutedCommand CommandDeleteCrew = new RoutedCommand();
        public RoutedCommand CommandShowEmploymentCrew = new RoutedCommand();
        public RoutedCommand CommandArchiveCrew = new RoutedCommand();
        public RoutedCommand CommandUnarchiveCrew = new RoutedCommand();
        public RoutedCommand CommandPrintCrew = new RoutedCommand();
        public RoutedCommand CommandPrintCrewShort = new RoutedCommand();
        public RoutedCommand CommandExportPdfCrew = new RoutedCommand();
        public RoutedCommand CommandExportCsvCrew = new RoutedCommand();
        public RoutedCommand CommandExportExcelCrew = new RoutedCommand();
        public RoutedCommand CommandExportDeploymentExcelCrew = new RoutedCommand();
        public RoutedCommand CommandImportCsvCrew = new RoutedCommand();
        public RoutedCommand CommandCallTel1Crew = new RoutedCommand();
        public RoutedCommand CommandCallTel2Crew = new RoutedCommand();
        public RoutedCommand CommandCallMobileCrew = new RoutedCommand();
        public RoutedCommand CommandWriteEmailCrew = new RoutedCommand();
        public RoutedCommand CommandSearchCrew = new RoutedCommand();

        /// <summary>
        /// Crew status, driver licence, transport type, person group, title, text block, crew
        /// skill, production type, depreciation, project, warehouse and salutation all use the same
        /// five commands: New, Edit, Copy, Delete and Search.
        /// </summary>
        public RoutedCommand CommandNewCrewStatus = new RoutedCommand();
        public RoutedCommand CommandEditCrewStatus = new RoutedCommand();
        public RoutedCommand CommandCopyCrewStatus = new RoutedCommand();
        public RoutedCommand CommandDeleteCrewStatus = new RoutedCommand();
        public RoutedCommand CommandSearchCrewStatus = new RoutedCommand();

        public RoutedCommand CommandNewDriverLicence = new RoutedCommand();
        public RoutedCommand CommandEditDriverLicence = new RoutedCommand();
        public RoutedCommand CommandCopyDriverLicence = new RoutedCommand();
        public RoutedCommand CommandDeleteDriverLicence = new RoutedCommand();
        public RoutedCommand CommandSearchDriverLicence = new RoutedCommand();

        public RoutedCommand CommandNewTransportType = new RoutedCommand();
        public RoutedCommand CommandEditTransportType = new RoutedCommand();
        public RoutedCommand CommandCopyTransportType = new RoutedCommand();
        public RoutedCommand CommandDeleteTransportType = new RoutedCommand();
        public RoutedCommand CommandSearchTransportType = new RoutedCommand();

        /// <summary>
        /// Shipping, payment, term and tax each add a SetDefault command to the five-command set,
        /// declared between Copy and Delete.
        /// </summary>
        public RoutedCommand CommandNewShipping = new RoutedCommand();
        public RoutedCommand CommandEditShipping = new RoutedCommand();
        public RoutedCommand CommandCopyShipping = new RoutedCommand();
        public RoutedCommand CommandSetDefaultShipping = new RoutedCommand();
        public RoutedCommand CommandDeleteShipping = new RoutedCommand();
        public RoutedCommand CommandSearchShipping = new RoutedCommand();

        public RoutedCommand CommandNewPayment = new RoutedCommand();
        public RoutedCommand CommandEditPayment = new RoutedCommand();
        public RoutedCommand CommandCopyPayment = new RoutedCommand();
        public RoutedCommand CommandSetDefaultPayment = new RoutedCommand();
        public RoutedCommand CommandDeletePayment = new RoutedCommand();
        public RoutedCommand CommandSearchPayment = new RoutedCommand();

        public RoutedCommand CommandNewTerm = new RoutedCommand();
        public RoutedCommand CommandEditTerm = new RoutedCommand();
        public RoutedCommand CommandCopyTerm = new RoutedCommand();
        public RoutedCommand CommandSetDefaultTerm = new RoutedCommand();
        public RoutedCommand CommandDeleteTerm = new RoutedCommand();
        public RoutedCommand CommandSearchTerm = new RoutedCommand();

        public RoutedCommand CommandNewTax = new RoutedCommand();
        public RoutedCommand CommandEditTax = new RoutedCommand();
        public RoutedCommand CommandCopyTax = new RoutedCommand();
        public RoutedCommand CommandSetDefaultTax = new RoutedCommand();
        public RoutedCommand CommandDeleteTax = new RoutedCommand();
        public RoutedCommand CommandSearchTax = new RoutedCommand();

        public RoutedCommand CommandNewPersonGroup = new RoutedCommand();
        public RoutedCommand CommandEditPersonGroup = new RoutedCommand();
        public RoutedCommand CommandCopyPersonGroup = new RoutedCommand();
        public RoutedCommand CommandDeletePersonGroup = new RoutedCommand();
        public RoutedCommand CommandSearchPersonGroup = new RoutedCommand();

        public RoutedCommand CommandNewTitle = new RoutedCommand();
        public RoutedCommand CommandEditTitle = new RoutedCommand();
        public RoutedCommand CommandCopyTitle = new RoutedCommand();
        public RoutedCommand CommandDeleteTitle = new RoutedCommand();
        public RoutedCommand CommandSearchTitle = new RoutedCommand();

        public RoutedCommand CommandNewTextBlock = new RoutedCommand();
        public RoutedCommand CommandEditTextBlock = new RoutedCommand();
        public RoutedCommand CommandCopyTextBlock = new RoutedCommand();
        public RoutedCommand CommandDeleteTextBlock = new RoutedCommand();
        public RoutedCommand CommandSearchTextBlock = new RoutedCommand();

        /// <summary>
        /// Article groups have no Copy command, so only New, Edit, Delete and Search can be bound
        /// for them.
        /// </summary>
        public RoutedCommand CommandNewArticleGroup = new RoutedCommand();
        public RoutedCommand CommandEditArticleGroup = new RoutedCommand();
        public RoutedCommand CommandDeleteArticleGroup = new RoutedCommand();
        public RoutedCommand CommandSearchArticleGroup = new RoutedCommand();

        /// <summary>
        /// Transport has the same commands as Crew, minus the deployment Excel export, the three
        /// call commands and the e-mail command.
        /// </summary>
        public RoutedCommand CommandNewTransport = new RoutedCommand();
        public RoutedCommand CommandEditTransport = new RoutedCommand();
        public RoutedCommand CommandCopyTransport = new RoutedCommand();
        public RoutedCommand CommandDeleteTransport = new RoutedCommand();
        public RoutedCommand CommandShowEmploymentTransport = new RoutedCommand();
        public RoutedCommand CommandArchiveTransport = new RoutedCommand();
        public RoutedCommand CommandUnarchiveTransport = new RoutedCommand();
        public RoutedCommand CommandPrintTransport = new RoutedCommand();
        public RoutedCommand CommandPrintTransportShort = new RoutedCommand();
        public RoutedCommand CommandExportPdfTransport = new RoutedCommand();
        public RoutedCommand CommandExportCsvTransport = new RoutedCommand();
        public RoutedCommand CommandExportExcelTransport = new RoutedCommand();
        public RoutedCommand CommandImportCsvTransport = new RoutedCommand();
        public RoutedCommand CommandSearchTransport = new RoutedCommand();

        /// <summary>
        /// Agent call commands use Phone1/Phone2 where Crew uses Tel1/Tel2. Code binds by field
        /// name, so the exact spelling matters when binding.
        /// </summary>
        public RoutedCommand CommandNewAgent = new RoutedCommand();
        public RoutedCommand CommandEditAgent = new RoutedCommand();
        public RoutedCommand CommandCopyAgent = new RoutedCommand();
        public RoutedCommand CommandDeleteAgent = new RoutedCommand();
        public RoutedCommand CommandWriteEmailAgent = new RoutedCommand();
        public RoutedCommand CommandCallPhone1Agent = new RoutedCommand();
        public RoutedCommand CommandCallPhone2Agent = new RoutedCommand();
        public RoutedCommand CommandCallMobileAgent = new RoutedCommand();
        public RoutedCommand CommandSearchAgent = new RoutedCommand();
        /// <summary>
        /// The two Send...ToUser commands are declared in the agent block, but their names carry no
        /// Agent suffix.
        /// </summary>
        public RoutedCommand CommandSendColumnsToUser = new RoutedCommand();
        public RoutedCommand CommandSendTabLayoutToUser = new RoutedCommand();

        /// <summary>
        /// The agents hierarchy exposes only Edit and Search; it has no New, Copy or Delete
        /// command.
        /// </summary>
        public RoutedCommand CommandEditAgentsHierarchy = new RoutedCommand();
        public RoutedCommand CommandSearchAgentsHierarchy = new RoutedCommand();

        public RoutedCommand CommandNewCrewSkill = new RoutedCommand();
        public RoutedCommand CommandEditCrewSkill = new RoutedCommand();
        public RoutedCommand CommandCopyCrewSkill = new RoutedCommand();
        public RoutedCommand CommandDeleteCrewSkill = new RoutedCommand();
        public RoutedCommand CommandSearchCrewSkill = new RoutedCommand();

        public RoutedCommand CommandNewProductionType = new RoutedCommand();
        public RoutedCommand CommandEditProductionType = new RoutedCommand();
        public RoutedCommand CommandCopyProductionType = new RoutedCommand();
        public RoutedCommand CommandDeleteProductionType = new RoutedCommand();
        public RoutedCommand CommandSearchProductionType = new RoutedCommand();

        public RoutedCommand CommandNewDepreciation = new RoutedCommand();
        public RoutedCommand CommandEditDepreciation = new RoutedCommand();
        public RoutedCommand CommandCopyDepreciation = new RoutedCommand();
        public RoutedCommand CommandDeleteDepreciation = new RoutedCommand();
        public RoutedCommand CommandSearchDepreciation = new RoutedCommand();

        /// <summary>
        /// Accounts add ImportAccounts to the five-command set.
        /// </summary>
        public RoutedCommand CommandNewAccount = new RoutedCommand();
        public RoutedCommand CommandEditAccount = new RoutedCommand();
        public RoutedCommand CommandCopyAccount = new RoutedCommand();
        public RoutedCommand CommandDeleteAccount = new RoutedCommand();
        public RoutedCommand CommandSearchAccount = new RoutedCommand();
        public RoutedCommand CommandImportAccounts = new RoutedCommand();

        /// <summary>
        /// Rental scales have New, Edit, Copy, Delete and SetDefault but, unlike most groups here,
        /// no Search command.
        /// </summary>
        public RoutedCommand CommandNewRentalScale = new RoutedCommand();
        public RoutedCommand CommandEditRentalScale = new RoutedCommand();
        public RoutedCommand CommandCopyRentalScale = new RoutedCommand();
        public RoutedCommand CommandDeleteRentalScale = new RoutedCommand();
        public RoutedCommand CommandSetDefaultRentalScale = new RoutedCommand();

        public RoutedCommand CommandNewProject = new RoutedCommand();
        public RoutedCommand CommandEditProject = new RoutedCommand();
        public RoutedCommand CommandCopyProject = new RoutedCommand();
        public RoutedCommand CommandDeleteProject = new RoutedCommand();
        public RoutedCommand CommandSearchProject = new RoutedCommand();

        public RoutedCommand CommandNewWarehouse = new RoutedCommand();
        public RoutedCommand CommandEditWarehouse = new RoutedCommand();
        public RoutedCommand CommandCopyWarehouse = new RoutedCommand();
        public RoutedCommand CommandDeleteWarehouse = new RoutedCommand();
        public RoutedCommand CommandSearchWarehouse = new RoutedCommand();

        /// <summary>
        /// Storage places add SetDefault, PDF export and CSV import to the five-command set.
        /// </summary>
        public RoutedCommand CommandNewWarehouseStoragePlace = new RoutedCommand();
        public RoutedCommand CommandEditWarehouseStoragePlace = new RoutedCommand();
        public RoutedCommand CommandCopyWarehouseStoragePlace = new RoutedCommand();
        public RoutedCommand CommandDeleteWarehouseStoragePlace = new RoutedCommand();
        public RoutedCommand CommandSetDefaultWarehouseStoragePlace = new RoutedCommand();
        public RoutedCommand CommandExportPdfWarehouseStoragePlace = new RoutedCommand();
        public RoutedCommand CommandImportCsvWarehouseStoragePlace = new RoutedCommand();
        public RoutedCommand CommandSearchWarehouseStoragePlace = new RoutedCommand();

        public RoutedCommand CommandNewSalutation = new RoutedCommand();
        public RoutedCommand CommandEditSalutation = new RoutedCommand();
        public RoutedCommand CommandCopySalutation = new RoutedCommand();
        public RoutedCommand CommandDeleteSalutation = new RoutedCommand();
        public RoutedCommand CommandSearchSalutation = new RoutedCommand();

        /// <summary>
        /// The Generic set has New, Edit, Copy, Delete, Print, PDF export, CSV import and CSV
        /// export, but no Search command.
        /// </summary>
        public RoutedCommand CommandNewGeneric = new RoutedCommand();
        public RoutedCommand CommandEditGeneric = new RoutedCommand();
        public RoutedCommand CommandCopyGeneric = new RoutedCommand();
        public RoutedCommand CommandDeleteGeneric = new RoutedCommand();
        public RoutedCommand CommandPrintGeneric = new RoutedCommand();
        public RoutedCommand CommandExportPdfGeneric = new RoutedCommand();
        public RoutedCommand CommandImportCsvGeneric = new RoutedCommand();
        public RoutedCommand CommandExportCsvGeneric = new RoutedCommand();

        //Controls
        private List<Button> _activeButtons = new List<Button>();

        //Commands
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        /// <summary>
        /// The owner, data collection, thread utilities and identification are stored before any
        /// setup step runs, because the helpers and child Initialize calls below read the stored
        /// references.
        /// </summary>
        public RessourcesUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            // Must run first. It builds the XAML tree and assigns the named elements such as
            // GridCrew, StackPanelButtons and every child user control used below, and those are
            // null until it has run.
            InitializeComponent();
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            // Set before the setup steps so the identification is already in place if one of them
            // reads it.
            this.Identification = identification;

            // _currentShownGrid refers to GridCrew from this point on, so it is already set while
            // the remaining setup runs, even if no sidebar button later qualifies for SetContent.
            _currentShownGrid = this.GridCrew;

            // These helpers run in a fixed order after the fields are stored. The children are
            // initialized only after them, and the button scans only after that, so reordering
            // these calls changes what state each step sees.
            HandleCommandBindings();
            InitializeDataGrids();
            InitializeExpanderButtons();
            InitializeSidebars();
            TranslateControls();
            InitializeFilter();
            // Each embedded child receives the same owner and DataCollection. All of them must be
            // initialized before the restriction checks and the initial content selection below
            // run.
            AvailabilityGroupUserControl.Initialize(_owner, _dataCollection);
            ArticleSelectionGroupsUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            WebShopGroupUserControl.Initialize(_owner, _dataCollection);
            AssignmentUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            ArticleConditionTemplateUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            HireStatusUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            PersonGroupUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            // Passes the constructor arguments instead of the stored fields. These are the same
            // references assigned just above, and several later calls mix both forms with
            // identical effect.
            TextBlockGroupUserControl.Initialize(owner, dataCollection, threadUtilities);
            // Reports also receives the tab manager returned by
            // TabManager.GetInstantiatedTabManager(), which is fetched when this constructor runs.
            ReportsUserControl.Initialize(_owner, _dataCollection, _threadUtilities, TabManager.GetInstantiatedTabManager());
            SkillsUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            ZipCodeUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            PropertyGroupUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            PropertyUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            ExaminationDateGroupUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            DeviceCheckTemplateUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            CountyUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            HolidayUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            UtilizationUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            CostCenterUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            ServiceModelTypeUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            ServiceModelErrorSolutionUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            PersonUserGroupUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            UserInterfacePersonUserGroupRestrictionsUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            languageItemUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            LanguageUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            RequiredDocumentDefinitionUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            RequiredDocumentDefinitionGroupUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            TradesUserControl.Initialize(_owner, dataCollection, _threadUtilities);
            ExchangeRateUserControl.Initialize(_owner, _dataCollection);
            ProcessExportUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            TransportPackageTemplateUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            VenueUserControl.Initialize(_owner, dataCollection, _threadUtilities);
            SubGroupTemplateUserControl.Initialize(_owner, dataCollection, _threadUtilities);
            TransportExportSettingsTemplateUserControl.Initialize(_owner, dataCollection, _threadUtilities);
            TransportShipmentDurationUserControl.Initialize(_owner, dataCollection, _threadUtilities);
            InstallationPropertyUserControl.Initialize(_owner, dataCollection, _threadUtilities);
            // Cash books get two extra shared services, ProcessHandlerManager.Instance and the tab
            // manager, both read at the moment this call runs.
            CashBookUserControl.Initialize(_owner, dataCollection, ProcessHandlerManager.Instance, _threadUtilities, TabManager.GetInstantiatedTabManager());
            RegularCostsUserControl.Initialize(_owner, dataCollection, _threadUtilities);
            ProjectFeeScaleUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            SecurityDepositRatesUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            CancellationReasonsUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            CompetitorsUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            // Release groups and UN numbers use the two-argument Initialize without
            // ThreadUtilities, as do availability groups, web shop groups and exchange rates
            // above.
            ReleaseGroupUserControl.Initialize(_owner, _dataCollection);
            UNNumbersUserControl.Initialize(_owner, _dataCollection);
            CycleProcessesUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            MailAccountUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            DunningUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            SmtpUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            LegalFormUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            DepartmentUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            PriorityUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            ProcessProjectTypeUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            TimeTableCategoriesUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            InsurancesUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            TimeTableTemplatesUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            TimeTrackingPresetTemplatesUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            TurnoverGroupsUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            NoticeCategoriesUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            ReminderCategoriesUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            DefaultSuppliesUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            GenericTextVariablesUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            PrintServerUserControl.Initialize(_owner, _dataCollection, _threadUtilities);
            WorkingTimeModelTemplateUserControl.Initialize(_owner, _dataCollection, _threadUtilities);

            // Runs after every child is initialized and before the button scans, which read each
            // button's Visibility and IsEnabled as they stand at this point.
            HandleRestrictionChecks();

            //StackPanelButtons
            foreach (var contentControl in this.StackPanelButtons.Children)
            {

                // The as-cast yields null for children that are not Buttons, so those are skipped
                // instead of throwing.
                Button button = contentControl as Button;
                // A button qualifies only when it is both Visible (neither Hidden nor Collapsed)
                // and enabled.
                if (button != null && button.Visibility == Visibility.Visible && button.IsEnabled)
                {
                    // SetContent receives the first qualifying button's Name, and break stops the
                    // loop there. Example: children [ButtonA collapsed, a non-button element,
                    // ButtonB, ButtonC], with B and C visible and enabled, lead to
                    // SetContent("ButtonB"). If no button qualifies, SetContent is not called from
                    // this constructor.
                    SetContent(button.Name);
                    break;
                }
            }
            // Second pass over the same children without a break, collecting every qualifying
            // button. In the example above, _activeButtons ends as [ButtonB, ButtonC], in panel
            // order.
            foreach (var contentControl in this.StackPanelButtons.Children)
            {

                Button button = contentControl as Button;
                // This must stay the same test as in the first pass. Otherwise the button handed
                // to SetContent could be missing from _activeButtons.
                if (button != null && button.Visibility == Visibility.Visible && button.IsEnabled)
                {
                    // Appends to the list that starts out empty from its initializer. Nothing here
                    // clears it, so running this scan a second time would add duplicates.
                    _activeButtons.Add(button);
                }
            }
            // Built from the stored DataCollection only after the initial content has been chosen,
            // so any step above that reads _syncLogDao would still see its prior value.
            this._syncLogDao = new SynchronizingLogDataAccessObject(this._dataCollection);

            // The condition is passed as a lambda, so InitialLoading.AllLoaded is read each time
            // the condition is evaluated rather than captured once here. The second lambda holds
            // the work that needs the loaded data.
            InitialLoading.CheckLoaded(this,
                () => InitialLoading.AllLoaded, () =>
                {
                    // Dispatcher.Invoke runs the block synchronously on the thread that owns this
                    // control. WPF requires that thread for setting ItemsSource or ContextMenu and
                    // refreshing grids, whichever thread invokes the callback.
                    this.Dispatcher.Invoke(() =>
                    {
                        // Text block groups are sorted by Name with OrderBy, which is stable and
                        // uses the default culture-aware string comparer. For example, names "b",
                        // "A", "C" come out as A, b, C. CreateNullableSource wraps the sorted
                        // sequence before it becomes the combo box source.
                        this.RibbonTextBlock.ComboBoxTextBlockGroup.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.TextBlockGroups.OrderBy(t => t.Name));
                        // The agents grid gets its context menu from _contextMenu only here, after
                        // loading has finished, with this control passed in. The constructor sets
                        // no context menu before this point.
                        DataGridAgents.ContextMenu = _contextMenu.GetContextMenuAgent(this);
                        // Runs last, after the combo box source and the context menu have been
                        // assigned.
                        RefreshDataGridAll();
                    });
                }
             );
        }
    }
}
