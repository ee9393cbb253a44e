using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.BelviDor;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Translation;

namespace IxriNo.DataWarehouse
{
    public partial class DataCollection
    {
        #region Collections

        /// <summary>
        /// The in-memory records, one collection per storable kind, keyed by Hashcode. The
        /// collections are the identity maps of the GenericStorableController, so every record
        /// is held once and loading a record again returns the instance already held here.
        /// </summary>
        public StorableDictionary<PositionTaxCopy> PositionTaxCopies { get; } = new StorableDictionary<PositionTaxCopy>();
        public StorableDictionary<PositionAccountCopy> PositionAccountCopies { get; } = new StorableDictionary<PositionAccountCopy>();
        public StorableDictionary<PositionAccountTaxCopy> PositionAccountTaxCopies { get; } = new StorableDictionary<PositionAccountTaxCopy>();
        public StorableDictionary<ProcessPersonCopy> ProcessPersonCopies { get; } = new StorableDictionary<ProcessPersonCopy>();
        public StorableDictionary<ProcessAgentCopy> ProcessAgentCopies { get; } = new StorableDictionary<ProcessAgentCopy>();
        public StorableDictionary<ProcessProjectManagerCopy> ProcessProjectManagerCopies { get; } = new StorableDictionary<ProcessProjectManagerCopy>();
        public StorableDictionary<ProcessPaymentCopy> ProcessPaymentCopies { get; } = new StorableDictionary<ProcessPaymentCopy>();
        public StorableDictionary<ProcessShippingCopy> ProcessShippingCopies { get; } = new StorableDictionary<ProcessShippingCopy>();
        public StorableDictionary<ProcessShippingReturnCopy> ProcessShippingReturnCopies { get; } = new StorableDictionary<ProcessShippingReturnCopy>();
        public StorableDictionary<ProcessTaxCopy> ProcessTaxCopies { get; } = new StorableDictionary<ProcessTaxCopy>();
        public StorableDictionary<ProcessTermsCopy> ProcessTermsCopies { get; } = new StorableDictionary<ProcessTermsCopy>();
        public StorableDictionary<ArticleSummaryClientOverride> ArticleSummaryClientOverrides { get; } = new StorableDictionary<ArticleSummaryClientOverride>();
        public StorableDictionary<DownPayment> DownPayments { get; } = new StorableDictionary<DownPayment>();
        public StorableDictionary<DownPaymentTaxCopy> DownPaymentTaxCopies { get; } = new StorableDictionary<DownPaymentTaxCopy>();
        public StorableDictionary<DownPaymentAccountCopy> DownPaymentAccountCopies { get; } = new StorableDictionary<DownPaymentAccountCopy>();
        public StorableDictionary<DownPaymentAccountTaxCopy> DownPaymentAccountTaxCopies { get; } = new StorableDictionary<DownPaymentAccountTaxCopy>();
        public StorableDictionary<ProcessProjectTypeCopy> ProcessProjectTypeCopies { get; } = new StorableDictionary<ProcessProjectTypeCopy>();
        public StorableDictionary<DriverLicence> DriverLicenceCollection { get; } = new StorableDictionary<DriverLicence>();
        public StorableDictionary<Transport> TransportCollection { get; } = new StorableDictionary<Transport>();
        public StorableDictionary<TransportType> TransportTypeCollection { get; } = new StorableDictionary<TransportType>();
        public StorableDictionary<Account> Accounts { get; } = new StorableDictionary<Account>();
        public StorableDictionary<ArticleSummary> ArticleSummaries { get; } = new StorableDictionary<ArticleSummary>();
        public StorableDictionary<ArticleInstance> ArticleInstances { get; } = new StorableDictionary<ArticleInstance>();
        public StorableDictionary<ArticleCondition> ArticleConditions { get; } = new StorableDictionary<ArticleCondition>();
        public StorableDictionary<ArticleConditionBase> ArticleConditionTemplates { get; } = new StorableDictionary<ArticleConditionBase>();
        public StorableDictionary<ArticleConditionProperty> ArticleConditionProperties { get; } = new StorableDictionary<ArticleConditionProperty>();
        public StorableDictionary<ArticleGroup> ArticleGroups { get; } = new StorableDictionary<ArticleGroup>();
        public StorableDictionary<AvailabilityGroup> AvailabilityGroups { get; } = new StorableDictionary<AvailabilityGroup>();
        public StorableDictionary<WebShopGroup> WebShopGroups { get; } = new StorableDictionary<WebShopGroup>();
        public StorableDictionary<Assignment> Assignments { get; } = new StorableDictionary<Assignment>();
        public StorableDictionary<BankAccount> BankAccounts { get; } = new StorableDictionary<BankAccount>();
        public GenericStorableDictionary<BookEntry> BookEntries { get; } = new GenericStorableDictionary<BookEntry>();
        public StorableDictionary<BulkPrice> BulkPrices { get; } = new StorableDictionary<BulkPrice>();
        public StorableDictionary<County> Counties { get; } = new StorableDictionary<County>();
        public StorableDictionary<Crew> PersonCrew { get; } = new StorableDictionary<Crew>();
        public StorableDictionary<Customer> PersonCustomer { get; } = new StorableDictionary<Customer>();
        public StorableDictionary<Depreciation> Depreciations { get; } = new StorableDictionary<Depreciation>();
        public StorableDictionary<DeviceCheckProtocol> DeviceCheckProtocols { get; } = new StorableDictionary<DeviceCheckProtocol>();
        public StorableDictionary<DeviceCheckTemplate> DeviceCheckTemplates { get; } = new StorableDictionary<DeviceCheckTemplate>();
        public StorableDictionary<DeviceCheckTemplateProperty> DeviceCheckTemplateProperties { get; } = new StorableDictionary<DeviceCheckTemplateProperty>();
        public StorableDictionary<ArticleSummaryDeviceCheckTemplate> ArticleSummaryDeviceCheckTemplates { get; } = new StorableDictionary<ArticleSummaryDeviceCheckTemplate>();
        public StorableDictionary<Expenditure> Expenditures { get; } = new StorableDictionary<Expenditure>();
        public StorableDictionary<FileExportSettings> FileExportSettings { get; } = new StorableDictionary<FileExportSettings>();
        public StorableDictionary<History> History { get; } = new StorableDictionary<History>();
        public StorableDictionary<Holiday> Holidays { get; } = new StorableDictionary<Holiday>();
        public StorableDictionary<Utilization> Utilizations { get; } = new StorableDictionary<Utilization>();
        public StorableDictionary<Inventory> Inventories { get; } = new StorableDictionary<Inventory>();
        public StorableDictionary<InventoryArticle> InventoryArticles { get; } = new StorableDictionary<InventoryArticle>();
        public StorableDictionary<PersonGroup> PersonGroups { get; } = new StorableDictionary<PersonGroup>();
        public StorableDictionary<PersonSynchronizeRelation> PersonSynchronizeRelations { get; } = new StorableDictionary<PersonSynchronizeRelation>();
        public StorableDictionary<PersonAddressRelation> PersonAddressRelations { get; } = new StorableDictionary<PersonAddressRelation>();
        public StorableDictionary<PersonContactRelation> PersonContactRelations { get; } = new StorableDictionary<PersonContactRelation>();
        public StorableDictionary<PersonDefaultAddress> PersonDefaultAddresses { get; } = new StorableDictionary<PersonDefaultAddress>();
        public StorableDictionary<PersonUser> PersonUser { get; } = new StorableDictionary<PersonUser>();
        public StorableDictionary<ArticleGroupRequiredDocumentDefinitionGroup> ArticleGroupRequiredDocumentDefinitionGroups { get; } = new StorableDictionary<ArticleGroupRequiredDocumentDefinitionGroup>();
        public IndexedStorableDictionary<ArticleReference> ArticleReferences { get; } = new IndexedStorableDictionary<ArticleReference>();
        public StorableDictionary<CashBook> CashBooks { get; } = new StorableDictionary<CashBook>();
        public StorableDictionary<CashRegisterEntry> CashRegisterEntries { get; } = new StorableDictionary<CashRegisterEntry>();
        public StorableDictionary<CostCenter> CostCenters { get; } = new StorableDictionary<CostCenter>();
        public StorableDictionary<ExchangeRate> ExchangeRates { get; } = new StorableDictionary<ExchangeRate>();
        public StorableDictionary<InstallationPropertyPositionValue> InstallationPropertyPositionValues { get; } = new StorableDictionary<InstallationPropertyPositionValue>();
        public StorableDictionary<PersonWarehouse> PersonWarehouses { get; } = new StorableDictionary<PersonWarehouse>();
        public StorableDictionary<ProcessSupplierTargetWarehouse> ProcessSupplierTargetWarehouses { get; } = new StorableDictionary<ProcessSupplierTargetWarehouse>();
        public StorableDictionary<ProcessWarehouseUser> ProcessWarehouseUser { get; } = new StorableDictionary<ProcessWarehouseUser>();
        public StorableDictionary<SiteOrderEntry> SiteOrderEntries { get; } = new StorableDictionary<SiteOrderEntry>();
        public StorableDictionary<ProcessRequiredDocumentDefinitionGroup> ProcessRequiredDocumentDefinitionGroups { get; } = new StorableDictionary<ProcessRequiredDocumentDefinitionGroup>();
        public StorableDictionary<PositionWorkUnit> PositionWorkUnits { get; } = new StorableDictionary<PositionWorkUnit>();
        public StorableDictionary<ProcessWarehouse> ProcessWarehouses { get; } = new StorableDictionary<ProcessWarehouse>();
        public StorableDictionary<ProcessUser> ProcessUser { get; } = new StorableDictionary<ProcessUser>();
        public StorableDictionary<ProcessTemplate> ProcessTemplates { get; } = new StorableDictionary<ProcessTemplate>();
        public StorableDictionary<LanguageItem> LanguageItems { get; } = new StorableDictionary<LanguageItem>();
        public StorableDictionary<ProcessExportConfiguration> ProcessExportConfigurations { get; } = new StorableDictionary<ProcessExportConfiguration>();
        public StorableDictionary<SettingsReminderSettings> SettingsReminderSettings { get; } = new StorableDictionary<SettingsReminderSettings>();
        public IndexedStorableDictionary<TimeRequest> TimeRequests { get; } = new IndexedStorableDictionary<TimeRequest>();
        public StorableDictionary<TimeTracking> TimeTrackings { get; } = new StorableDictionary<TimeTracking>();
        public StorableDictionary<Trade> Trades { get; } = new StorableDictionary<Trade>();
        public StorableDictionary<ObjectProperty> ObjectProperties { get; } = new StorableDictionary<ObjectProperty>();
        public StorableDictionary<RequiredDocumentDefinition> RequiredDocumentDefinitions { get; } = new StorableDictionary<RequiredDocumentDefinition>();
        public StorableDictionary<RequiredDocumentDefinitionGroup> RequiredDocumentDefinitionGroups { get; } = new StorableDictionary<RequiredDocumentDefinitionGroup>();
        public StorableDictionary<TransportExportSettingsTemplate> TransportExportSettingsTemplates { get; } = new StorableDictionary<TransportExportSettingsTemplate>();
        public StorableDictionary<TransportPackage> TransportPackages { get; } = new StorableDictionary<TransportPackage>();
        public StorableDictionary<SubGroupTemplate> SubGroupTemplates { get; } = new StorableDictionary<SubGroupTemplate>();
        public StorableDictionary<TransportPackageTemplate> TransportPackageTemplates { get; } = new StorableDictionary<TransportPackageTemplate>();
        public StorableDictionary<InstallationProperty> InstallationProperties { get; } = new StorableDictionary<InstallationProperty>();
        public StorableDictionary<ProjectFeeScale> ProjectFeeScales { get; } = new StorableDictionary<ProjectFeeScale>();
        public StorableDictionary<SecurityDepositRate> SecurityDepositRates { get; } = new StorableDictionary<SecurityDepositRate>();
        public StorableDictionary<TimeTableTemplate> TimeTableTemplates { get; } = new StorableDictionary<TimeTableTemplate>();
        public StorableDictionary<TimetableEntryTemplate> TimetableEntryTemplates { get; } = new StorableDictionary<TimetableEntryTemplate>();
        public StorableDictionary<TransportPosition> TransportPositions { get; } = new StorableDictionary<TransportPosition>();
        public StorableDictionary<TransportProcess> TransportProcesses { get; } = new StorableDictionary<TransportProcess>();
        public StorableDictionary<TransportShipmentDuration> TransportShipmentDurations { get; } = new StorableDictionary<TransportShipmentDuration>();
        public StorableDictionary<TransportShipment> TransportShipments { get; } = new StorableDictionary<TransportShipment>();
        public StorableDictionary<UserInterfacePersonUserGroupRestriction> UserInterfacePersonUserGroupRestrictions { get; } = new StorableDictionary<UserInterfacePersonUserGroupRestriction>();
        public StorableDictionary<PersonUserGroup> PersonUserGroups { get; } = new StorableDictionary<PersonUserGroup>();
        public StorableDictionary<NewsletterBlacklistEntry> NewsletterBlacklist { get; } = new StorableDictionary<NewsletterBlacklistEntry>();
        public StorableDictionary<NewsletterCampaign> NewsletterCampaigns { get; } = new StorableDictionary<NewsletterCampaign>();
        public StorableDictionary<ServiceModelErrorSolution> ServiceModelErrorSolutions { get; } = new StorableDictionary<ServiceModelErrorSolution>();
        public StorableDictionary<ServiceModelType> ServiceModelTypes { get; } = new StorableDictionary<ServiceModelType>();
        public StorableDictionary<PositionSubGroup> PositionSubGroups { get; } = new StorableDictionary<PositionSubGroup>();
        public StorableDictionary<ProcessTermsExportSettings> ProcessTermsExportSettings { get; } = new StorableDictionary<ProcessTermsExportSettings>();
        public StorableDictionary<SpecialPrice> SpecialPrices { get; } = new StorableDictionary<SpecialPrice>();
        public StorableDictionary<RentalScale> RentalScales { get; } = new StorableDictionary<RentalScale>();
        public StorableDictionary<Venue> Venues { get; } = new StorableDictionary<Venue>();
        public StorableDictionary<WarehouseArticle> WarehouseArticles { get; } = new StorableDictionary<WarehouseArticle>();
        public StorableDictionary<TextBlockGroup> TextBlockGroups { get; } = new StorableDictionary<TextBlockGroup>();
        public StorableDictionary<Report> Reports { get; } = new StorableDictionary<Report>();
        public StorableDictionary<Serial> Serials { get; } = new StorableDictionary<Serial>();
        public StorableDictionary<RegularCost> RegularCosts { get; } = new StorableDictionary<RegularCost>();
        public StorableDictionary<ZipCode> ZipCodes { get; } = new StorableDictionary<ZipCode>();
        public StorableDictionary<Template> Templates { get; } = new StorableDictionary<Template>();
        public GenericStorableDictionary<Position> Positions { get; } = new GenericStorableDictionary<Position>();
        public GenericStorableDictionary<Process> Processes { get; } = new GenericStorableDictionary<Process>();
        public StorableDictionary<Project> Projects { get; } = new StorableDictionary<Project>();
        public GenericStorableDictionary<Reminder> Reminders { get; } = new GenericStorableDictionary<Reminder>();
        public StorableDictionary<Salutation> Salutation { get; } = new StorableDictionary<Salutation>();
        public StorableDictionary<Supply> Supplies { get; } = new StorableDictionary<Supply>();
        public StorableDictionary<Supplier> PersonSupplier { get; } = new StorableDictionary<Supplier>();
        public StorableDictionary<TextBlock> TextBlocks { get; } = new StorableDictionary<TextBlock>();
        public StorableDictionary<Title> Titles { get; } = new StorableDictionary<Title>();
        public StorableDictionary<Warehouse> Warehouse { get; } = new StorableDictionary<Warehouse>();
        public StorableDictionary<WarehouseStoragePlace> WarehouseStoragePlaces { get; } = new StorableDictionary<WarehouseStoragePlace>();
        public StorableDictionary<WarehouseStoragePlaceArticle> WarehouseStoragePlaceArticles { get; } = new StorableDictionary<WarehouseStoragePlaceArticle>();
        public StorableDictionary<PropertyGroup> PropertyGroups { get; } = new StorableDictionary<PropertyGroup>();
        public StorableDictionary<IxriNo.DataWarehouse.Models.Storable.Generic.Property> Properties { get; } = new StorableDictionary<IxriNo.DataWarehouse.Models.Storable.Generic.Property>();
        public StorableDictionary<IxriNo.DataWarehouse.Models.Storable.Property> ExportableProperties { get; } = new StorableDictionary<IxriNo.DataWarehouse.Models.Storable.Property>();
        public StorableDictionary<ProcessKickbackProfitShareResult> ProcessKickbackProfitShareResults { get; } = new StorableDictionary<ProcessKickbackProfitShareResult>();
        public StorableDictionary<RequiredObjectProperty> RequiredObjectProperties { get; } = new StorableDictionary<RequiredObjectProperty>();
        public StorableDictionary<PersonVehicle> PersonVehicles { get; } = new StorableDictionary<PersonVehicle>();
        public StorableDictionary<ArticleAlternative> ArticleAlternatives { get; } = new StorableDictionary<ArticleAlternative>();
        public StorableDictionary<ExaminationDate> ExaminationDates { get; } = new StorableDictionary<ExaminationDate>();
        public StorableDictionary<ExaminationDateGroup> ExaminationDateGroups { get; } = new StorableDictionary<ExaminationDateGroup>();
        public StorableDictionary<TextSettings> TextSettings { get; } = new StorableDictionary<TextSettings>();
        public StorableDictionary<CancellationReason> CancellationReasons { get; } = new StorableDictionary<CancellationReason>();
        public StorableDictionary<Competitor> Competitors { get; } = new StorableDictionary<Competitor>();
        public StorableDictionary<CycleProcess> CycleProcesses { get; } = new StorableDictionary<CycleProcess>();
        public GenericStorableDictionary<DeviceMovement> DeviceMovements { get; } = new GenericStorableDictionary<DeviceMovement>();
        public StorableDictionary<UNNumber> UNNumbers { get; } = new StorableDictionary<UNNumber>();
        public StorableDictionary<ReleaseGroup> ReleaseGroups { get; } = new StorableDictionary<ReleaseGroup>();
        public StorableDictionary<NoticeCategory> NoticeCategories { get; } = new StorableDictionary<NoticeCategory>();
        public StorableDictionary<UserTeam> UserTeams { get; } = new StorableDictionary<UserTeam>();
        public StorableDictionary<ProcessMail> ProcessMails { get; } = new StorableDictionary<ProcessMail>();
        public StorableDictionary<Mail> Mails { get; } = new StorableDictionary<Mail>();
        public StorableDictionary<MailAccount> MailAccounts { get; } = new StorableDictionary<MailAccount>();
        public StorableDictionary<Dunning> DunningSettings { get; } = new StorableDictionary<Dunning>();
        public StorableDictionary<Dashboard> Dashboards { get; } = new StorableDictionary<Dashboard>();
        public StorableDictionary<Client> Clients { get; } = new StorableDictionary<Client>();
        public StorableDictionary<PersonClient> PersonClients { get; } = new StorableDictionary<PersonClient>();
        public StorableDictionary<GenericNumber> GenericNumbers { get; } = new StorableDictionary<GenericNumber>();
        public StorableDictionary<GenericNumberAssignment> GenericNumberAssignments { get; } = new StorableDictionary<GenericNumberAssignment>();
        public StorableDictionary<Tour> Tours { get; } = new StorableDictionary<Tour>();
        public StorableDictionary<TourDestination> TourDestinations { get; } = new StorableDictionary<TourDestination>();
        public StorableDictionary<Smtp> Smtps { get; } = new StorableDictionary<Smtp>();
        public StorableDictionary<SmtpAssignment> SmtpAssignments { get; } = new StorableDictionary<SmtpAssignment>();
        public StorableDictionary<DocumentReference> DocumentReferences { get; } = new StorableDictionary<DocumentReference>();
        public StorableDictionary<ArticleSelectionGroup> ArticleSelectionGroups { get; } = new StorableDictionary<ArticleSelectionGroup>();
        public StorableDictionary<LegalForm> LegalForms { get; } = new StorableDictionary<LegalForm>();
        public StorableDictionary<Department> Departments { get; } = new StorableDictionary<Department>();
        public StorableDictionary<Priority> Priorities { get; } = new StorableDictionary<Priority>();
        public StorableDictionary<ProcessProject> ProcessProjects { get; } = new StorableDictionary<ProcessProject>();
        public StorableDictionary<ProcessProjectType> ProcessProjectTypes { get; } = new StorableDictionary<ProcessProjectType>();
        public StorableDictionary<TimetableEntry> TimetableEntries { get; } = new StorableDictionary<TimetableEntry>();
        public StorableDictionary<EventDetails> EventDetails { get; } = new StorableDictionary<EventDetails>();
        public StorableDictionary<ProductionTeam> ProductionTeams { get; } = new StorableDictionary<ProductionTeam>();
        public StorableDictionary<ReservedArticle> ReservedArticles { get; } = new StorableDictionary<ReservedArticle>();
        public StorableDictionary<TimeTableCategory> TimeTableCategories { get; } = new StorableDictionary<TimeTableCategory>();
        public StorableDictionary<Insurance> Insurances { get; } = new StorableDictionary<Insurance>();
        public StorableDictionary<ProcessProjectRequiredDocumentDefinitionGroup> ProcessProjectRequiredDocumentDefinitionGroups { get; } = new StorableDictionary<ProcessProjectRequiredDocumentDefinitionGroup>();
        public StorableDictionary<PersonRequiredDocumentDefinitionGroup> PersonRequiredDocumentDefinitionGroups { get; } = new StorableDictionary<PersonRequiredDocumentDefinitionGroup>();
        public StorableDictionary<ArticleWebShopVariation> ArticleWebShopVariations { get; } = new StorableDictionary<ArticleWebShopVariation>();
        public StorableDictionary<ProcessProjectProcessesGroup> ProcessProjectProcessesGroups { get; } = new StorableDictionary<ProcessProjectProcessesGroup>();
        public StorableDictionary<IxriNo.DataWarehouse.Models.Storable.BillingBasket> BillingBaskets { get; } = new StorableDictionary<IxriNo.DataWarehouse.Models.Storable.BillingBasket>();
        public StorableDictionary<BillingBasketPosition> BillingBasketPositions { get; } = new StorableDictionary<BillingBasketPosition>();
        public IndexedStorableDictionary<ScanCode> ScanCodes { get; } = new IndexedStorableDictionary<ScanCode>();
        public StorableDictionary<ClientArticleGroup> ClientArticleGroups { get; } = new StorableDictionary<ClientArticleGroup>();
        public StorableDictionary<SqlStatement> SqlStatements { get; } = new StorableDictionary<SqlStatement>();
        public IndexedStorableDictionary<ContainerArticleChild> ContainerArticleChildren { get; } = new IndexedStorableDictionary<ContainerArticleChild>();
        public StorableDictionary<PositionText> PositionTexts { get; } = new StorableDictionary<PositionText>();
        public StorableDictionary<ArticleSummaryText> ArticleSummaryTexts { get; } = new StorableDictionary<ArticleSummaryText>();
        public StorableDictionary<PaymentText> PaymentTexts { get; } = new StorableDictionary<PaymentText>();
        public StorableDictionary<ShippingText> ShippingTexts { get; } = new StorableDictionary<ShippingText>();
        public StorableDictionary<TaxText> TaxTexts { get; } = new StorableDictionary<TaxText>();
        public StorableDictionary<TermsText> TermsTexts { get; } = new StorableDictionary<TermsText>();
        public StorableDictionary<TextBlockText> TextBlockTexts { get; } = new StorableDictionary<TextBlockText>();
        public StorableDictionary<ArticleUserSortingNumber> ArticleSummarySortingNumbers { get; } = new StorableDictionary<ArticleUserSortingNumber>();
        public StorableDictionary<ProcessProjectProcessesGroupProcess> ProcessProjectProcessesGroupProcesses { get; } = new StorableDictionary<ProcessProjectProcessesGroupProcess>();
        public StorableDictionary<TurnoverGroup> TurnoverGroups { get; } = new StorableDictionary<TurnoverGroup>();
        public StorableDictionary<ReminderCategory> ReminderCategories { get; } = new StorableDictionary<ReminderCategory>();
        public StorableDictionary<GenericTextVariable> GenericTextVariables { get; } = new StorableDictionary<GenericTextVariable>();
        public StorableDictionary<PrintServer> PrintServer { get; } = new StorableDictionary<PrintServer>();
        public StorableDictionary<TimeTrackingPreset> TimeTrackingPresets { get; } = new StorableDictionary<TimeTrackingPreset>();
        public StorableDictionary<SubGroupTemplateSubGroup> SubGroupTemplateSubGroups { get; } = new StorableDictionary<SubGroupTemplateSubGroup>();
        public StorableDictionary<TimeTrackingPresetTemplate> TimeTrackingPresetTemplates { get; } = new StorableDictionary<TimeTrackingPresetTemplate>();
        public StorableDictionary<TimeTrackingPresetTemplatePreset> TimeTrackingPresetTemplatePresets { get; } = new StorableDictionary<TimeTrackingPresetTemplatePreset>();
        public StorableDictionary<BelvidorConnection> BelvidorConnections { get; } = new StorableDictionary<BelvidorConnection>();
        public StorableDictionary<BreakTimeTracking> BreakTimeTrackings { get; } = new StorableDictionary<BreakTimeTracking>();
        public StorableDictionary<PositionArticle> PositionArticles { get; } = new StorableDictionary<PositionArticle>();

        public StorableDictionary<CrewSkill> CrewSkillsCollection
        {
            get { return _crewSkillsCollection; }
        }

        public StorableDictionary<HireStatus> HireStatusCollection
        {
            get { return _hireStatusCollection; }
        }

        public StorableDictionary<ISkill> SkillsCollection
        {
            get { return _skillsCollection; }
        }

        public StorableDictionary<Payment> PaymentCollection
        {
            get { return _paymentCollection; }
        }

        public StorableDictionary<ProductionType> ProductionTypeCollection
        {
            get { return _productionTypeCollection; }
        }

        public StorableDictionary<Tax> TaxCollection
        {
            get { return _taxCollection; }
        }

        public StorableDictionary<Terms> TermsCollection
        {
            get { return _termsCollection; }
        }

        public StorableDictionary<Shipping> ShippingCollection
        {
            get { return _shippingCollection; }
        }

        /// <summary>
        /// Every person (customers, suppliers, crew and users) by Hashcode, next to the
        /// collections per person type.
        /// </summary>
        public StorableDictionary<Person> AllPersons { get; } = new StorableDictionary<Person>();

        /// <summary>
        /// The user interface languages.
        /// </summary>
        public StorableDictionary<TranslationCollection> Languages { get; } = new StorableDictionary<TranslationCollection>();

        public IndexedStorableDictionary<SerialDeliveryStatusHelper> SerialDeliveryStatusHelpers { get; } = new IndexedStorableDictionary<SerialDeliveryStatusHelper>();

        /// <summary>
        /// Groups of countries such as an economic union, for the account choice by country.
        /// </summary>
        public List<CountryGroup> CountryGroups { get; } = new List<CountryGroup>();

        public StorableDictionary<ArticleGroupInstallationProperty> ArticleGroupInstallationProperties { get; } = new StorableDictionary<ArticleGroupInstallationProperty>();

        /// <summary>
        /// The device check templates without the placeholder templates.
        /// </summary>
        public List<DeviceCheckTemplate> DeviceCheckTemplatesWithoutDummies
        {
            get { return DeviceCheckTemplates.Where(template => !template.IsDeviceCheckImportDummy).ToList(); }
        }

        /// <summary>
        /// The open user controls whose documents are printed together.
        /// </summary>
        public List<object> UserControlsCombined { get; } = new List<object>();

        private ArticleLocationProtocolStorableDictionary _articleLocationProtocols;
        private WorkingTimeModelStorableDictionary _workingTimeModels;
        private WorkingTimeModelTemplateStorableDictionary _workingTimeModelTemplates;
        private ContractStorableDictionary _contracts;

        /// <summary>
        /// Kept by the BelviDor service of the own database; created on first use, once the
        /// service connection is known.
        /// </summary>
        public ArticleLocationProtocolStorableDictionary ArticleLocationProtocols
        {
            get { return _articleLocationProtocols ??= new ArticleLocationProtocolStorableDictionary(ServiceProviderOwnDatabase); }
        }

        public WorkingTimeModelStorableDictionary WorkingTimeModels
        {
            get { return _workingTimeModels ??= new WorkingTimeModelStorableDictionary(ServiceProviderOwnDatabase); }
        }

        public WorkingTimeModelTemplateStorableDictionary WorkingTimeModelTemplates
        {
            get { return _workingTimeModelTemplates ??= new WorkingTimeModelTemplateStorableDictionary(ServiceProviderOwnDatabase); }
        }

        public ContractStorableDictionary Contracts
        {
            get { return _contracts ??= new ContractStorableDictionary(ServiceProviderOwnDatabase); }
        }

        /// <summary>
        /// Creates the collections held in private fields and registers every collection of the
        /// instance as the identity map of its storable type.
        /// </summary>
        private void InitializeCollections()
        {
            _crewSkillsCollection = new StorableDictionary<CrewSkill>();
            _hireStatusCollection = new StorableDictionary<HireStatus>();
            _skillsCollection = new StorableDictionary<ISkill>();
            _paymentCollection = new StorableDictionary<Payment>();
            _productionTypeCollection = new StorableDictionary<ProductionType>();
            _taxCollection = new StorableDictionary<Tax>();
            _termsCollection = new StorableDictionary<Terms>();
            _shippingCollection = new StorableDictionary<Shipping>();

            foreach (var field in typeof(DataCollection).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var identityMap = field.GetValue(this) as IxriNo.Core.Storing.IIdentityMap;
                if (identityMap == null)
                {
                    continue;
                }
                for (var type = field.FieldType; type != null; type = type.BaseType)
                {
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(StorableDictionary<>))
                    {
                        GenericStorableController.ReplaceIdentityMap(type.GetGenericArguments()[0], identityMap);
                        break;
                    }
                }
            }

            // The keys the code looks these collections up by (Index.GetIndexed); scan codes are
            // looked up in lower case.
            TimeRequests.Index.AddIndex(tr => tr.PositionHashcode);
            TimeRequests.Index.AddIndex(tr => tr.Process);
            TimeRequests.Index.AddIndex<Person>(tr => tr.Person);
            ArticleReferences.Index.AddIndex(ar => ar.SourceArticleSummaryHashcode);
            ArticleReferences.Index.AddIndex(ar => ar.TargetArticleSummaryHashcode);
            ScanCodes.Index.AddIndex(sc => sc.Code, sc => sc.Code?.ToLower());
            ContainerArticleChildren.Index.AddIndex(cac => cac.ChildArticle);
            ContainerArticleChildren.Index.AddIndex(cac => cac.ChildSummary);
            SerialDeliveryStatusHelpers.Index.AddIndex(sdsh => sdsh.SourcePositionHashcode);
            SerialDeliveryStatusHelpers.Index.AddIndex(sdsh => sdsh.ProcessHashcode);
        }

        #endregion
    }
}
