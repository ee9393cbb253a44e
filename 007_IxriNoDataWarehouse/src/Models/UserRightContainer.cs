/*
 * Defines the catalogue of permission areas and the individual rights in each area. Every static
 * UserRightContainer pairs a string key and a translated label with UserRight objects that
 * CreateRight builds from a name, a numeric index and a preset flag. The static constructor builds
 * these instances once and reads Configuration.Instance for both the labels and each right, so
 * that configuration must be ready before the class is first touched. GetContainers gathers the
 * instances into a cached list, which GetContainer searches by key and HighestIndex scans for the
 * largest index. For each instance, GetAvailableUserRights selects the rights with a non-negative
 * Index; ContainerEnabled and the bulk enable work from that list and raise PropertyChanged for
 * listeners, and because the instances are static, their enabled state is seen by every caller.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// Each instance stands for one permission area and carries one UserRight object for every kind
    /// of right, whether or not that area uses it. GetAvailableUserRights decides which ones count.
    /// The public constructor leaves every right at its default, so the populated instances are the
    /// ones the static constructor fills in.
    /// </summary>
    public class UserRightContainer : INotifyPropertyChanged
    {
        /// <summary>
        /// These are the keys stored in the containers' Value property. GetContainer compares them
        /// with the string == operator, which is ordinal and case-sensitive, so a lookup must use
        /// exactly these spellings.
        /// </summary>
        public const string CUSTOMER = "CUSTOMER";
        public const string SUPPLIER = "SUPPLIER";
        public const string ARTICLE = "ARTICLE";
        public const string PROCESS = "PROCESS";
        public const string CREW = "CREW";
        public const string TRANSPORT = "TRANSPORT";
        /// <summary>
        /// The PersonUser container uses this key, so its rights are found with the key "AGENT"
        /// even though the static field is named PersonUser.
        /// </summary>
        public const string AGENT = "AGENT";
        public const string CREWSTATUS = "CREWSTATUS";
        public const string PERSONSTATUS = "PERSONSTATUS";
        public const string CREWSKILL = "CREWSKILL";
        public const string TRANSPORTTYPE = "TRANSPORTTYPE";
        public const string TRANSPORTLICENSE = "TRANSPORTLICENSE";
        public const string PERSONGROUP = "PERSONGROUP";
        public const string TITLE = "TITLE";
        public const string PRODUCTIONTYPE = "PRODUCTIONTYPE";
        public const string ARTICLEGROUP = "ARTICLEGROUP";
        public const string AVAILABILITYGROUP = "AVAILABILITYGROUP";
        public const string WEBSHOPGROUP = "WEBSHOPGROUP";
        public const string TEXTBLOCK = "TEXTBLOCK";
        public const string TAX = "TAX";
        public const string PAYMENT = "PAYMENT";
        public const string TERMS = "TERMS";
        public const string SHIPPING = "SHIPPING";
        public const string DEPRECIATION = "DEPRECIATION";
        public const string ACCOUNT = "ACCOUNT";
        public const string DAYFACTOR = "DAYFACTOR";
        public const string SELF = "SELF";
        public const string HISTORY = "HISTORY";
        public const string SCHEDULEDTASK = "SCHEDULEDTASK";
        public const string PROJECT = "PROJECT";
        public const string WAREHOUSE = "WAREHOUSE";
        public const string WAREHOUSESTORAGEPLACE = "WAREHOUSESTORAGEPLACE";
        public const string SALUTATION = "SALUTATION";
        public const string DASHBOARD = "DASHBOARD";
        public const string ADMINISTRATION = "ADMINISTRATION";
        /// <summary>
        /// The Reports container is keyed with this value. GetContainer finds it by "STATISTICS",
        /// and a lookup by "REPORTS" returns null because no container holds that key.
        /// </summary>
        public const string REPORTS = "STATISTICS";
        public const string ZIPCODE = "ZIPCODE";
        public const string ASSIGNMENT = "ASSIGNMENT";
        public const string TEXTBLOCKGROUP = "TEXTBLOCKGROUP";
        public const string ARTICLECONDITIONTEMPLATE = "ARTICLECONDITIONTEMPLATE";
        public const string REMINDER = "REMINDER";
        public const string DEVICECHECKPROTOCOL = "DEVICECHECKPROTOCOL";
        public const string DEVICECHECKTEMPLATE = "DEVICECHECKTEMPLATE";
        public const string PROPERTYGROUP = "PROPERTYGROUP";
        public const string PROPERTY = "PROPERTY";
        public const string EXAMINATIONDATEGROUP = "EXAMINATIONDATEGROUP";



        public const string COUNTY = "COUNTY";
        public const string HOLIDAY = "HOLIDAY";
        public const string UTILIZATION = "UTILIZATION";
        public const string COSTCENTER = "COSTCENTER";
        public const string BOOKENTRY = "BOOKENTRY";
        public const string PERSONSELECTION = "PERSONSELECTION";
        public const string SERVICEMODELTYPE = "SERVICEMODELTYPE";
        public const string SERVICEMODELERRORSOLUTION = "SERVICEMODELERRORSOLUTION";
        public const string PERSONUSERGROUP = "PERSONUSERGROUP";
        public const string USERINTERFACEPERSONUSERGROUPRESTRICTION = "USERINTERFACEPERSONUSERGROUPRESTRICTION";
        public const string REQUIREDDOCUMENTDEFINITION = "REQUIREDDOCUMENTDEFINITION";
        public const string REQUIREDDOCUMENTDEFINITIONGROUP = "REQUIREDDOCUMENTDEFINITIONGROUP";
        public const string LANGUAGEITEM = "LANGUAGEITEM";
        public const string LANGUAGE = "LANGUAGE";
        public const string TRADE = "TRADE";
        public const string EXCHANGERATE = "EXCHANGERATE";
        public const string PROCESSEXPORTCONFIGURATION = "PROCESSEXPORTCONFIGURATION";
        public const string TRANSPORTEXPORTSETTINGSTEMPLATE = "TRANSPORTEXPORTSETTINGSTEMPLATE";
        /// <summary>
        /// This constant is passed to CreateRight as the name of Article's right at index 266, so
        /// editing it also renames that right.
        /// </summary>
        public const string CHECKARTICLETRANSLATION = "CHECKARTICLETRANSLATION";
        public const string WORKUNIT = "WORKUNIT";
        public const string TRANSPORTPROCESS = "TRANSPORTPROCESS";
        public const string TRANSPORTPACKAGETEMPLATE = "TRANSPORTPACKAGETEMPLATE";
        public const string TRANSPORTSHIPMENTDURATION = "TRANSPORTSHIPMENTDURATION";
        public const string TRANSPORTSHIPPINGTYPE = "TRANSPORTSHIPPINGTYPE";
        public const string INSTALLATIONPROPERTY = "INSTALLATIONPROPERTY";
        public const string CASHBOOK = "CASHBOOK";
        public const string TIMETRACKING = "TIMETRACKING";
        public const string CREWCONTRACT = "CREWCONTRACT";
        public const string SUPPLIERARTICLE = "SUPPLIERARTICLE";
        public const string REGULARCOSTS = "REGULARCOSTS";
        public const string VENUE = "VENUE";
        public const string PROJECTFEESCALE = "PROJECTFEESCALE";
        public const string SUBGROUPTEMPLATE = "SUBGROUPTEMPLATE";
        public const string RELEASEGROUP = "RELEASEGROUP";
        public const string DEVICEMOVEMENT = "DEVICEMOVEMENT";
        /// <summary>
        /// This is the key of the UNNumbers container, which is a separate object from the UNNumber
        /// right property further down.
        /// </summary>
        public const string UNNUMBERS = "UNNUMBERS";
        public const string CYCLEPROCESSES = "CYCLEPROCESSES";
        public const string MAILACCOUNTS = "MAILACCOUNTS";
        public const string MAIL = "MAIL";
        public const string DUNNING = "DUNNING";
        /// <summary>
        /// This is the key of the NoticeCategory container, and lookups must use this exact
        /// spelling.
        /// </summary>
        public const string NOTICECATEGORIE = "NOTICECATEGORIE";
        public const string CLIENTGROUP = "CLIENTGROUP";
        public const string CANCELLATIONREASON = "CANCELLATIONREASON";
        public const string COMPETITORS = "COMPETITORS";
        public const string SMTP = "SMTP";
        public const string ARTICLESELECTIONGROUP = "ARTICLESELECTIONGROUP";
        public const string LEGALFORM = "LEGALFORM";
        public const string DEPARTMENT = "DEPARTMENT";
        public const string PRIORITY = "PRIORITY";
        public const string PROCESSPROJECT = "PROCESSPROJECT";
        public const string PROCESSPROJECTTYPE = "PROCESSPROJECTTYPE";
        public const string TIMETABLECATEGORY = "TIMETABLECATEGORY";
        public const string INSURANCE = "INSURANCE";
        public const string RELEASE_FOR_CONFIRMATION = "RELEASE_FOR_CONFIRMATION";
        public const string TIMETABLETEMPLATE = "TIMETABLETEMPLATE";
        public const string BASKET = "BASKET";
        public const string TURNOVERGROUP = "TURNOVERGROUP";
        public const string COCKPIT = "COCKPIT";
        public const string REMINDERCATEGORY = "REMINDERCATEGORY";
        public const string GENERICTEXTVARIABLE = "GENERICTEXTVARIABLE";
        public const string PRINTSERVER = "PRINTSERVER";
        public const string TIMETRACKINGPRESETTEMPLATE = "TIMETRACKINGPRESETTEMPLATE";
        public const string SECURITYDEPOSITRATE = "SECURITYDEPOSITRATE";





        /// <summary>
        /// These are shared instances, one per permission area, filled in by the static
        /// constructor. They are public mutable fields, but GetContainers copies the references
        /// into its cache on the first call. Replacing a field afterwards therefore leaves the
        /// cache, GetContainer and HighestIndex still using the earlier object.
        /// </summary>
        public static UserRightContainer Customer;

        public static UserRightContainer Supplier;

        public static UserRightContainer Article;

        public static UserRightContainer Process;

        public static UserRightContainer Crew;

        public static UserRightContainer Transport;

        public static UserRightContainer PersonUser;

        public static UserRightContainer CrewStatus;

        public static UserRightContainer CrewSkill;

        public static UserRightContainer TransportLicense;

        public static UserRightContainer TransportType;

        public static UserRightContainer PersonGroup;

        public static UserRightContainer Title;

        public static UserRightContainer ProductionType;

        public static UserRightContainer ArticleGroup;

        public static UserRightContainer AvailabilityGroup;

        public static UserRightContainer WebShopGroup;

        public static UserRightContainer TextBlock;

        public static UserRightContainer Tax;

        public static UserRightContainer Payment;

        public static UserRightContainer Terms;

        public static UserRightContainer Shipping;

        public static UserRightContainer Depreciation;

        public static UserRightContainer Account;

        public static UserRightContainer DayFactor;

        public static UserRightContainer Self;

        public static UserRightContainer History;

        public static UserRightContainer Project;

        public static UserRightContainer Warehouse;

        public static UserRightContainer WarehouseStoragePlace;

        public static UserRightContainer Salutation;

        public static UserRightContainer Dashboard;

        public static UserRightContainer Administration;

        public static UserRightContainer Reports;

        public static UserRightContainer ZipCode;

        public static UserRightContainer Assignment;

        public static UserRightContainer TextBlockGroup;

        public static UserRightContainer ArticleConditionTemplate;

        public static UserRightContainer ScheduledTask;

        public static UserRightContainer Reminder;

        public static UserRightContainer DeviceCheckProtocol;

        public static UserRightContainer Property;

        public static UserRightContainer DeviceCheckTemplate;
        public static UserRightContainer County;
        public static UserRightContainer Holiday;
        public static UserRightContainer Utilization;

        public static UserRightContainer BookEntry;
        public static UserRightContainer PersonSelection;
        public static UserRightContainer ServiceModelType;
        public static UserRightContainer ServiceModelErrorSolution;

        public static UserRightContainer PropertyGroup;

        public static UserRightContainer PersonUserGroup;

        public static UserRightContainer UserInterfacePersonUserGroupRestriction;
        public static UserRightContainer RequiredDocumentDefinition;
        public static UserRightContainer RequiredDocumentDefinitionGroup;
        public static UserRightContainer LanguageItem;
        public static UserRightContainer Language;
        public static UserRightContainer Trade;
        public static UserRightContainer ExchangeRate;
        public static UserRightContainer ProcessExportConfiguration;
        public static UserRightContainer TransportExportSettingsTemplate;
        public static UserRightContainer TransportProcess;
        public static UserRightContainer TransportPackageTemplate;
        public static UserRightContainer TransportShipmentDuration;
        public static UserRightContainer TransportShippingType;
        public static UserRightContainer WorkUnit;
        public static UserRightContainer InstallationProperty;
        public static UserRightContainer CostCenter;
        public static UserRightContainer CashBook;
        public static UserRightContainer TimeTracking;
        public static UserRightContainer CrewContract;
        public static UserRightContainer Supplierarticle;
        public static UserRightContainer RegularCosts;
        public static UserRightContainer Venue;
        public static UserRightContainer ProjectFeeScale;
        public static UserRightContainer SubGroupTemplate;
        public static UserRightContainer ExaminationDateGroup;
        public static UserRightContainer ReleaseGroup;
        public static UserRightContainer DeviceMovement;
        public static UserRightContainer UNNumbers;
        public static UserRightContainer CycleProcesses;
        public static UserRightContainer MailAccount;
        public static UserRightContainer Mail;
        public static UserRightContainer Dunning;
        public static UserRightContainer NoticeCategory;
        public static UserRightContainer ClientGroup;
        public static UserRightContainer Basket;
        public static UserRightContainer CancellationReasons;
        public static UserRightContainer Competitors;
        public static UserRightContainer Smtp;
        public static UserRightContainer ArticleSelectionGroup;
        public static UserRightContainer LegalForm;
        public static UserRightContainer Department;
        public static UserRightContainer Priority;
        public static UserRightContainer ProcessProject;
        public static UserRightContainer ProcessProjectType;
        public static UserRightContainer TimeTableCategory;
        public static UserRightContainer Insurance;
        public static UserRightContainer TimeTableTemplate;
        public static UserRightContainer PersonStatus;
        public static UserRightContainer TurnoverGroup;
        public static UserRightContainer Cockpit;
        public static UserRightContainer ReminderCategory;
        public static UserRightContainer GenericTextVariable;
        public static UserRightContainer PrintServer;
        public static UserRightContainer SecurityDepositRate;
        public static UserRightContainer TimeTrackingPresetTemplate;

        /// <summary>
        /// Fetches a label from the translation collection of the global configuration. It runs
        /// inside the static constructor, so Configuration.Instance and its TranslationCollection
        /// have to exist at that moment; a null there throws during type initialization. The label
        /// is stored as a plain string, so it is not looked up again later.
        /// </summary>
        private static string Translate(string key)
        {
            return Configuration.Instance.TranslationCollection.GetTranslation(key);
        }

        /// <summary>
        /// Builds one right bound to the global configuration and passes name, index and preset
        /// through unchanged. It is private and called only from the static constructor, so every
        /// right built here shares the Configuration.Instance that existed at type initialization.
        /// Names such as READ or CREATE recur across containers, while the index differs for each
        /// right.
        /// </summary>
        private static UserRight CreateRight(string name, int index, bool preset = false)
        {
            return new UserRight(Configuration.Instance, name, index, preset);
        }

        /// <summary>
        /// C# runs this once, before the first access to a static member or the first instance
        /// creation. If anything here throws, for example a missing Configuration.Instance, every
        /// later use of the type fails with TypeInitializationException for the life of the
        /// application domain. The object initializers can assign private fields because they run
        /// inside the class, and fields they do not name keep the new UserRight() from their
        /// declarations. No two rights below share an index and the largest is 540, so a new right
        /// needs a number that no block uses.
        /// </summary>
        static UserRightContainer()
        {
            // Customer takes the five basic rights at indexes 1 to 5. The names READ to EXPORT
            // recur in most containers, so only the number separates Customer's READ (1) from
            // Supplier's READ (6).
            Customer = new UserRightContainer
            {
                _value = CUSTOMER,
                _displayName = Translate("Customer"),
                _read = CreateRight("READ", 1),
                _create = CreateRight("CREATE", 2),
                _edit = CreateRight("EDIT", 3),
                _delete = CreateRight("DELETE", 4),
                _export = CreateRight("EXPORT", 5)
            };

            // Supplier's basic rights run from 6 to 10, while its two check rights sit at 267 and
            // 268. Indexes inside one container need not be contiguous; each index only has to be
            // unused by every other right.
            Supplier = new UserRightContainer
            {
                _value = SUPPLIER,
                _displayName = Translate("Supplier"),
                _read = CreateRight("READ", 6),
                _create = CreateRight("CREATE", 7),
                _edit = CreateRight("EDIT", 8),
                _delete = CreateRight("DELETE", 9),
                _export = CreateRight("EXPORT", 10),
                _checkFinancially = CreateRight("CHECKFINANCIALLY", 267),
                _checkTechnically = CreateRight("CHECKTECHNICALLY", 268)
            };

            // Article combines the basic rights 11 to 15 and INVENTORY at 16. It also has separate
            // purchasing and selling price rights at 130 and 131, archive rights at 151 and 152,
            // stock rights at 164, 165 and 218, the translation check at 266 and
            // DISPOSE_RESTRICTED_ARTICLES at 435.
            Article = new UserRightContainer
            {
                _value = ARTICLE,
                _displayName = Translate("Article"),
                _read = CreateRight("READ", 11),
                _create = CreateRight("CREATE", 12),
                _edit = CreateRight("EDIT", 13),
                _delete = CreateRight("DELETE", 14),
                _export = CreateRight("EXPORT", 15),
                _inventory = CreateRight("INVENTORY", 16),
                _readPurchasingPrices = CreateRight("READ_PURCHASING_PRICES", 130),
                _readSellingPrices = CreateRight("READ_SELLING_PRICES", 131),
                _archive = CreateRight("ARCHIVE", 151),
                _unarchive = CreateRight("UNARCHIVE", 152),
                _changeStock = CreateRight("CHANGE_STOCK", 164),
                _transfer = CreateRight("TRANSFER", 165),
                _changeSerialStock = CreateRight("CHANGE_SERIAL_STOCK", 218),
                _checkArticleTranslation = CreateRight(CHECKARTICLETRANSLATION, 266),
                _disposeRestrictedArticles = CreateRight("DISPOSE_RESTRICTED_ARTICLES", 435)
            };

            // Process holds the most rights of any container, with indexes from 17 up to 519. The
            // order inside this initializer has no effect on the indexes: IGNORE_DISPO (195) is
            // written after LIMIT_RELEASE (200), and GetAvailableUserRights uses its own fixed
            // field order anyway. USEPROCESSTAB (320), EDITPOSITION_PRICEGROUP (401) and
            // EDITPOSITION_SINGLEPRICE (402) pass preset as true, while the others take the
            // default false. The _deliveryDateIsLocked field is created under the right name
            // UNLOCKDELIVERYDATE.
            Process = new UserRightContainer
            {
                _value = PROCESS,
                _displayName = Translate("Process"),
                _read = CreateRight("READ", 17),
                _create = CreateRight("CREATE", 18),
                _edit = CreateRight("EDIT", 19),
                _delete = CreateRight("DELETE", 20),
                _export = CreateRight("EXPORT", 21),
                _sendEmail = CreateRight("SEND_EMAIL", 22),
                _archive = CreateRight("ARCHIVE", 128),
                _unarchive = CreateRight("UNARCHIVE", 129),
                _readPrices = CreateRight("READ_PRICES", 132),
                _forceExport = CreateRight("FORCE_EXPORT", 163),
                _createInvoice = CreateRight("CREATE_INVOICE", 179),
                _deliveryRelease = CreateRight("DELIVERY_RELEASE", 180),
                _earlyRentalDeliverySheet = CreateRight("EARLY_RENTAL_DELIVERY_SHEET", 181),
                _processDiscount = CreateRight("PROCESSDISCOUNT", 182),
                _forceArchive = CreateRight("FORCE_ARCHIVE", 183),
                _authorizeForEditing = CreateRight("AUTHORIZEFOREDITING", 184),
                _archiveFreeOfChargeConfirmations = CreateRight("ARCHIVEFREEOFCHARGECONFIRMATIONS", 194),
                _limitRelease = CreateRight("LIMIT_RELEASE", 200),
                _ignoreDispo = CreateRight("IGNORE_DISPO", 195),
                _configurablePositions = CreateRight("CONFIGURABLE_POSITIONS", 227),
                _copy = CreateRight("COPY", 228),
                _convert = CreateRight("CONVERT", 229),
                _editPositionsDuringDisposition = CreateRight("EDITPOSITIONSDURINGDISPOSITION", 230),
                _changeProcessIdentifier = CreateRight("CHANGEPROCESSIDENTIFIER", 255),
                _editPositionSubGroups = CreateRight("EDITPOSITIONSUBGROUPS", 256),
                _readPositionSubGroupBudgets = CreateRight("READPOSITIONSUBGROUPBUDGETS", 257),
                _editPositionSubGroupBudgets = CreateRight("EDITPOSITIONSUBGROUPBUDGETS", 258),
                _editProcessTemplates = CreateRight("EDITPROCESSTEMPLATES", 259),
                _editProcessUser = CreateRight("EDITPROCESSUSER", 260),
                _ignoreProcessUser = CreateRight("IGNOREPROCESSUSER", 261),
                _checkFinancially = CreateRight("CHECKFINANCIALLY", 302),
                _checkTechnically = CreateRight("CHECKTECHNICALLY", 303),
                _orderRelease = CreateRight("ORDERRELEASE", 269),
                _deliveryDateIsLocked = CreateRight("UNLOCKDELIVERYDATE", 296),
                _requestRelease = CreateRight("REQUESTRELEASE", 297),
                _useOrderTab = CreateRight("USEORDERTAB", 298),
                _usePlanningTab = CreateRight("USEPLANNINGTAB", 299),
                _useSiteTransportTab = CreateRight("USESITETRANPORTTAB", 300),
                _useWarehouseTab = CreateRight("USEWAREHOUSETAB", 301),
                _useInstallationTab = CreateRight("USEINSTALLATIONTAB", 307),
                _useProcessTab = CreateRight("USEPROCESSTAB", 320, true),
                _paymentRelease = CreateRight("PAYMENT_RELEASE", 312),
                _acceptInstallationDate = CreateRight("ACCEPTSUGGESTEDPLANNEDINSTALLATIONDATE", 318),
                _alloweditpositionaccount = CreateRight("ALLOWEDITPOSITIONACCOUNT", 335),
                _createProcessInvoiceDeliveryNote = CreateRight("CREATEPROCESSINVOICEDELIVERYNOTE", 336),
                _useDetailedTabs = CreateRight("USEDETAILEDTABS", 337),
                _releasedForFAExport = CreateRight("RELEASED_FOR_FA_EXPORT", 343),
                _releasedForInvoice = CreateRight("RELEASED_FOR_INVOICE", 364),
                _overwriteMaximumDiscount = CreateRight("OVERWRITE_MAIXMUMDISCOUNT", 345),
                _excludeFromBalanceCalculation = CreateRight("EXCLUDE_PROCESSES_FROM_BALANCE_CALCULATIONT", 344),
                _resetDayFactors = CreateRight("RESET_DAY_FACTORS", 367),
                _editPositionPriceGroups = CreateRight("EDITPOSITION_PRICEGROUP", 401, true),
                _editPositionSinglePrice = CreateRight("EDITPOSITION_SINGLEPRICE", 402, true),
                _editProcessProjectManager = CreateRight("EDITPROCESS_PROJECTMANAGER", 403),
                _setExportLock = CreateRight("SET_EXPORT_LOCK", 407),
                _releaseForDispo = CreateRight("RELEASE_FOR_DISPO", 426),
                _releaseAllVacationInquiries = CreateRight("VACATION_INQUIRY_RELEASE_ALL", 463),
                _releaseCrewGroupVacationInquiries = CreateRight("VACATION_INQUIRY_RELEASE_CREW_GROUP", 464),
                _convertVacationInquiries = CreateRight("CONVERT_VACATION_INQUIRY_TO_CONFIRMATION", 465),
                _releasedForConfirmation = CreateRight("RELEASED_FOR_CONFIRMATION", 470),
                _freeArticleReceival = CreateRight("FREE_ARTICLE_RECEIVAL", 471),
                _postEditCostCenters = CreateRight("POST_EDIT_COST_CENTERS", 478),
                _releasedForOrder = CreateRight("RELEASED_FOR_ORDER", 479),
                _releasedForStorageMonitors = CreateRight("RELEASED_FOR_STORAGE_MONITORS", 510),
                _saveProcessCustomer = CreateRight("SAVE_PROCESS_CUSTOMER", 519)
            };

            // Crew has the basic rights 23 to 27, sensitive-data read and write at 365 and 366,
            // and ARCHIVE at 476. Its EXPORT_TECHNICIAN right at 540 is the largest index in this
            // constructor, and so it is what HighestIndex finds.
            Crew = new UserRightContainer
            {
                _value = CREW,
                _displayName = Translate("Crew"),
                _read = CreateRight("READ", 23),
                _create = CreateRight("CREATE", 24),
                _edit = CreateRight("EDIT", 25),
                _delete = CreateRight("DELETE", 26),
                _export = CreateRight("EXPORT", 27),
                _readSensitiveData = CreateRight("READ_SENSITIVE_DATA", 365),
                _writeSensitiveData = CreateRight("WRITE_SENSITIVE_DATA", 366),
                _archive = CreateRight("ARCHIVE", 476),
                _exportTechnician = CreateRight("EXPORT_TECHNICIAN", 540)
            };

            // Transport adds ADMINISTRATE at 466 and ARCHIVE at 477 to the basic rights 28 to 32.
            // Administrate is the same property that Administration and TimeTracking use, each
            // with its own index.
            Transport = new UserRightContainer
            {
                _value = TRANSPORT,
                _displayName = Translate("Transport"),
                _read = CreateRight("READ", 28),
                _create = CreateRight("CREATE", 29),
                _edit = CreateRight("EDIT", 30),
                _delete = CreateRight("DELETE", 31),
                _export = CreateRight("EXPORT", 32),
                _administrate = CreateRight("ADMINISTRATE", 466),
                _archive = CreateRight("ARCHIVE", 477)
            };

            // This container is keyed AGENT and labelled from "Agents", with four rights at 33 to
            // 36 and no EXPORT. A container that omits a right keeps the default object in that
            // field, and GetAvailableUserRights decides from that object's Index whether it is
            // listed.
            PersonUser = new UserRightContainer
            {
                _value = AGENT,
                _displayName = Translate("Agents"),
                _read = CreateRight("READ", 33),
                _create = CreateRight("CREATE", 34),
                _edit = CreateRight("EDIT", 35),
                _delete = CreateRight("DELETE", 36)
            };

            // CrewStatus has the four basic rights at 37 to 40. Like the other plain blocks up to
            // ArticleGroup, it has no EXPORT right.
            CrewStatus = new UserRightContainer
            {
                _value = CREWSTATUS,
                _displayName = Translate("CrewStatus"),
                _read = CreateRight("READ", 37),
                _create = CreateRight("CREATE", 38),
                _edit = CreateRight("EDIT", 39),
                _delete = CreateRight("DELETE", 40)
            };

            // CrewSkill uses 41 to 44. GetContainer matches the key CREWSKILL, while the string
            // "CrewSkill" only selects the translated label.
            CrewSkill = new UserRightContainer
            {
                _value = CREWSKILL,
                _displayName = Translate("CrewSkill"),
                _read = CreateRight("READ", 41),
                _create = CreateRight("CREATE", 42),
                _edit = CreateRight("EDIT", 43),
                _delete = CreateRight("DELETE", 44)
            };

            // TransportLicense uses 45 to 48. The static fields and GetContainers both list it
            // before TransportType, which matches the build order here.
            TransportLicense = new UserRightContainer
            {
                _value = TRANSPORTLICENSE,
                _displayName = Translate("TransportLicense"),
                _read = CreateRight("READ", 45),
                _create = CreateRight("CREATE", 46),
                _edit = CreateRight("EDIT", 47),
                _delete = CreateRight("DELETE", 48)
            };

            // TransportType uses 49 to 52, continuing the run of consecutive four-index blocks
            // that starts at PersonUser's 33.
            TransportType = new UserRightContainer
            {
                _value = TRANSPORTTYPE,
                _displayName = Translate("TransportType"),
                _read = CreateRight("READ", 49),
                _create = CreateRight("CREATE", 50),
                _edit = CreateRight("EDIT", 51),
                _delete = CreateRight("DELETE", 52)
            };

            // PersonGroup uses 53 to 56 and has only the four basic rights.
            PersonGroup = new UserRightContainer
            {
                _value = PERSONGROUP,
                _displayName = Translate("PersonGroup"),
                _read = CreateRight("READ", 53),
                _create = CreateRight("CREATE", 54),
                _edit = CreateRight("EDIT", 55),
                _delete = CreateRight("DELETE", 56)
            };

            // Title uses 57 to 60, and its label comes from the translation key "Title".
            Title = new UserRightContainer
            {
                _value = TITLE,
                _displayName = Translate("Title"),
                _read = CreateRight("READ", 57),
                _create = CreateRight("CREATE", 58),
                _edit = CreateRight("EDIT", 59),
                _delete = CreateRight("DELETE", 60)
            };

            // ProductionType uses 61 to 64.
            ProductionType = new UserRightContainer
            {
                _value = PRODUCTIONTYPE,
                _displayName = Translate("ProductionType"),
                _read = CreateRight("READ", 61),
                _create = CreateRight("CREATE", 62),
                _edit = CreateRight("EDIT", 63),
                _delete = CreateRight("DELETE", 64)
            };

            // ArticleGroup uses 65 to 68. The next two containers break the run of consecutive
            // numbers by taking indexes from much later in the range.
            ArticleGroup = new UserRightContainer
            {
                _value = ARTICLEGROUP,
                _displayName = Translate("ArticleGroup"),
                _read = CreateRight("READ", 65),
                _create = CreateRight("CREATE", 66),
                _edit = CreateRight("EDIT", 67),
                _delete = CreateRight("DELETE", 68)
            };

            // AvailabilityGroup is built here but numbered 348 to 351. The position of a block in
            // this constructor therefore says nothing about its indexes.
            AvailabilityGroup = new UserRightContainer
            {
                _value = AVAILABILITYGROUP,
                _displayName = Translate("AvailabilityGroup"),
                _read = CreateRight("READ", 348),
                _create = CreateRight("CREATE", 349),
                _edit = CreateRight("EDIT", 350),
                _delete = CreateRight("DELETE", 351)
            };

            // WebShopGroup likewise takes 427 to 430, numbers from the later part of the range.
            WebShopGroup = new UserRightContainer
            {
                _value = WEBSHOPGROUP,
                _displayName = Translate("WebShopGroup"),
                _read = CreateRight("READ", 427),
                _create = CreateRight("CREATE", 428),
                _edit = CreateRight("EDIT", 429),
                _delete = CreateRight("DELETE", 430)
            };

            // TextBlock resumes the early sequence at 69 to 72, directly after ArticleGroup's 68.
            TextBlock = new UserRightContainer
            {
                _value = TEXTBLOCK,
                _displayName = Translate("TextBlock"),
                _read = CreateRight("READ", 69),
                _create = CreateRight("CREATE", 70),
                _edit = CreateRight("EDIT", 71),
                _delete = CreateRight("DELETE", 72)
            };

            // Tax uses 73 to 76. It and the next five containers, up to Account, each take four
            // consecutive indexes in build order.
            Tax = new UserRightContainer
            {
                _value = TAX,
                _displayName = Translate("Tax"),
                _read = CreateRight("READ", 73),
                _create = CreateRight("CREATE", 74),
                _edit = CreateRight("EDIT", 75),
                _delete = CreateRight("DELETE", 76)
            };

            // Payment uses 77 to 80.
            Payment = new UserRightContainer
            {
                _value = PAYMENT,
                _displayName = Translate("Payment"),
                _read = CreateRight("READ", 77),
                _create = CreateRight("CREATE", 78),
                _edit = CreateRight("EDIT", 79),
                _delete = CreateRight("DELETE", 80)
            };

            // Terms uses 81 to 84.
            Terms = new UserRightContainer
            {
                _value = TERMS,
                _displayName = Translate("Terms"),
                _read = CreateRight("READ", 81),
                _create = CreateRight("CREATE", 82),
                _edit = CreateRight("EDIT", 83),
                _delete = CreateRight("DELETE", 84)
            };

            // Shipping uses 85 to 88.
            Shipping = new UserRightContainer
            {
                _value = SHIPPING,
                _displayName = Translate("Shipping"),
                _read = CreateRight("READ", 85),
                _create = CreateRight("CREATE", 86),
                _edit = CreateRight("EDIT", 87),
                _delete = CreateRight("DELETE", 88)
            };

            // Depreciation uses 89 to 92.
            Depreciation = new UserRightContainer
            {
                _value = DEPRECIATION,
                _displayName = Translate("Depreciation"),
                _read = CreateRight("READ", 89),
                _create = CreateRight("CREATE", 90),
                _edit = CreateRight("EDIT", 91),
                _delete = CreateRight("DELETE", 92)
            };

            // Account uses 93 to 96, ending the run of plain four-index blocks before DayFactor
            // adds a fifth right.
            Account = new UserRightContainer
            {
                _value = ACCOUNT,
                _displayName = Translate("Account"),
                _read = CreateRight("READ", 93),
                _create = CreateRight("CREATE", 94),
                _edit = CreateRight("EDIT", 95),
                _delete = CreateRight("DELETE", 96)
            };

            // DayFactor has the basic rights at 97 to 100 and SET_TO_DEFAULT at 101. It is the
            // only container that assigns the SetToDefault property; Process's RESET_DAY_FACTORS
            // is a different property.
            DayFactor = new UserRightContainer
            {
                _value = DAYFACTOR,
                _displayName = Translate("DayFactor"),
                _read = CreateRight("READ", 97),
                _create = CreateRight("CREATE", 98),
                _edit = CreateRight("EDIT", 99),
                _delete = CreateRight("DELETE", 100),
                _setToDefault = CreateRight("SET_TO_DEFAULT", 101)
            };

            // Self has a single READ at 103 and no create, edit or delete right. It is labelled
            // from the translation key "Settings", while its key stays SELF.
            Self = new UserRightContainer
            {
                _displayName = Translate("Settings"),
                _value = SELF,
                _read = CreateRight("READ", 103)
            };

            // History has no plain READ and instead splits reading into READ_ALL (104) and
            // READ_OWN (105). GetAvailableUserRights lists READ_ALL first because _readAll is
            // checked before _readOwn.
            History = new UserRightContainer
            {
                _value = HISTORY,
                _displayName = Translate("History"),
                _readAll = CreateRight("READ_ALL", 104),
                _readOwn = CreateRight("READ_OWN", 105)
            };

            // Project uses 106 to 109.
            Project = new UserRightContainer
            {
                _value = PROJECT,
                _displayName = Translate("Project"),
                _read = CreateRight("READ", 106),
                _create = CreateRight("CREATE", 107),
                _edit = CreateRight("EDIT", 108),
                _delete = CreateRight("DELETE", 109)
            };

            // Warehouse uses 110 to 113. Storage places get their own container in the next block.
            Warehouse = new UserRightContainer
            {
                _value = WAREHOUSE,
                _displayName = Translate("Warehouse"),
                _read = CreateRight("READ", 110),
                _create = CreateRight("CREATE", 111),
                _edit = CreateRight("EDIT", 112),
                _delete = CreateRight("DELETE", 113)
            };

            // WarehouseStoragePlace adds EXPORT at 412 to its basic rights 114 to 117.
            WarehouseStoragePlace = new UserRightContainer
            {
                _value = WAREHOUSESTORAGEPLACE,
                _displayName = Translate("WarehouseStoragePlace"),
                _read = CreateRight("READ", 114),
                _create = CreateRight("CREATE", 115),
                _edit = CreateRight("EDIT", 116),
                _delete = CreateRight("DELETE", 117),
                _export = CreateRight("EXPORT", 412)
            };

            // Salutation uses 118 to 121.
            Salutation = new UserRightContainer
            {
                _value = SALUTATION,
                _displayName = Translate("Salutation"),
                _read = CreateRight("READ", 118),
                _create = CreateRight("CREATE", 119),
                _edit = CreateRight("EDIT", 120),
                _delete = CreateRight("DELETE", 121)
            };

            // Dashboard has only READ, at 122.
            Dashboard = new UserRightContainer
            {
                _value = DASHBOARD,
                _displayName = Translate("Dashboard"),
                _read = CreateRight("READ", 122)
            };

            // Administration holds a single ADMINISTRATE right at 123 and no read right, so
            // GetAvailableUserRights returns one item for it.
            Administration = new UserRightContainer
            {
                _value = ADMINISTRATION,
                _displayName = Translate("Administration"),
                _administrate = CreateRight("ADMINISTRATE", 123)
            };

            // Reports is keyed STATISTICS but labelled from the translation key "Reports", and it
            // uses 124 to 127.
            Reports = new UserRightContainer
            {
                _value = REPORTS,
                _displayName = Translate("Reports"),
                _read = CreateRight("READ", 124),
                _create = CreateRight("CREATE", 125),
                _edit = CreateRight("EDIT", 126),
                _delete = CreateRight("DELETE", 127)
            };

            // ZipCode has the basic rights at 133 to 136 and EXPORT at 201.
            ZipCode = new UserRightContainer
            {
                _value = ZIPCODE,
                _displayName = Translate("ZipCode"),
                _read = CreateRight("READ", 133),
                _create = CreateRight("CREATE", 134),
                _edit = CreateRight("EDIT", 135),
                _delete = CreateRight("DELETE", 136),
                _export = CreateRight("EXPORT", 201)
            };

            // Assignment uses 138 to 141.
            Assignment = new UserRightContainer
            {
                _value = ASSIGNMENT,
                _displayName = Translate("Assignment"),
                _read = CreateRight("READ", 138),
                _create = CreateRight("CREATE", 139),
                _edit = CreateRight("EDIT", 140),
                _delete = CreateRight("DELETE", 141)
            };

            // TextBlockGroup uses 143 to 146. It is a separate container from TextBlock, whose
            // rights sit at 69 to 72.
            TextBlockGroup = new UserRightContainer
            {
                _value = TEXTBLOCKGROUP,
                _displayName = Translate("TextBlockGroup"),
                _read = CreateRight("READ", 143),
                _create = CreateRight("CREATE", 144),
                _edit = CreateRight("EDIT", 145),
                _delete = CreateRight("DELETE", 146)
            };

            // ArticleConditionTemplate uses 147 to 150.
            ArticleConditionTemplate = new UserRightContainer
            {
                _value = ARTICLECONDITIONTEMPLATE,
                _displayName = Translate("ArticleConditionTemplate"),
                _read = CreateRight("READ", 147),
                _create = CreateRight("CREATE", 148),
                _edit = CreateRight("EDIT", 149),
                _delete = CreateRight("DELETE", 150)
            };

            // ScheduledTask adds EXECUTE at 185 to its basic rights 153 to 156. PrintServer is the
            // only other container with an EXECUTE right.
            ScheduledTask = new UserRightContainer
            {
                _value = SCHEDULEDTASK,
                _displayName = Translate("ScheduledTask"),
                _read = CreateRight("READ", 153),
                _create = CreateRight("CREATE", 154),
                _edit = CreateRight("EDIT", 155),
                _delete = CreateRight("DELETE", 156),
                _execute = CreateRight("EXECUTE", 185)
            };

            // Reminder has no plain READ. It has three read levels instead: READ_OWN at 157,
            // READ_ASSIGNMENT at 158 and READ_ALL at 159, followed by create, edit and delete at
            // 160 to 162. Its label is looked up with the upper-case key REMINDER rather than a
            // mixed-case word.
            Reminder = new UserRightContainer
            {
                _value = REMINDER,
                _displayName = Translate(REMINDER),
                _readOwn = CreateRight("READ_OWN", 157),
                _readAssignment = CreateRight("READ_ASSIGNMENT", 158),
                _readAll = CreateRight("READ_ALL", 159),
                _create = CreateRight("CREATE", 160),
                _edit = CreateRight("EDIT", 161),
                _delete = CreateRight("DELETE", 162)
            };

            // DeviceCheckProtocol has the five basic rights at 166 to 170 and RELEASE_DEVICE_CHECK
            // at 413.
            DeviceCheckProtocol = new UserRightContainer
            {
                _value = DEVICECHECKPROTOCOL,
                _displayName = Translate("DeviceCheckProtocol"),
                _read = CreateRight("READ", 166),
                _create = CreateRight("CREATE", 167),
                _edit = CreateRight("EDIT", 168),
                _delete = CreateRight("DELETE", 169),
                _export = CreateRight("EXPORT", 170),
                _releaseDeviceCheck = CreateRight("RELEASE_DEVICE_CHECK", 413)
            };

            // Property uses 171 to 174. PropertyGroup is a separate container with its own
            // indexes.
            Property = new UserRightContainer
            {
                _value = PROPERTY,
                _displayName = Translate("Property"),
                _read = CreateRight("READ", 171),
                _create = CreateRight("CREATE", 172),
                _edit = CreateRight("EDIT", 173),
                _delete = CreateRight("DELETE", 174)
            };

            // DeviceCheckTemplate uses 175 to 178.
            DeviceCheckTemplate = new UserRightContainer
            {
                _value = DEVICECHECKTEMPLATE,
                _displayName = Translate("DeviceCheckTemplate"),
                _read = CreateRight("READ", 175),
                _create = CreateRight("CREATE", 176),
                _edit = CreateRight("EDIT", 177),
                _delete = CreateRight("DELETE", 178)
            };

            // County uses 186 to 189, after ScheduledTask's EXECUTE took 185.
            County = new UserRightContainer
            {
                _value = COUNTY,
                _displayName = Translate("County"),
                _read = CreateRight("READ", 186),
                _create = CreateRight("CREATE", 187),
                _edit = CreateRight("EDIT", 188),
                _delete = CreateRight("DELETE", 189)
            };

            // Holiday uses 190 to 193.
            Holiday = new UserRightContainer
            {
                _value = HOLIDAY,
                _displayName = Translate("Holiday"),
                _read = CreateRight("READ", 190),
                _create = CreateRight("CREATE", 191),
                _edit = CreateRight("EDIT", 192),
                _delete = CreateRight("DELETE", 193)
            };

            // Utilization is built here with indexes 480 to 483. In GetContainers it is followed
            // by CostCenter, not BookEntry.
            Utilization = new UserRightContainer
            {
                _value = UTILIZATION,
                _displayName = Translate("Utilization"),
                _read = CreateRight("READ", 480),
                _create = CreateRight("CREATE", 481),
                _edit = CreateRight("EDIT", 482),
                _delete = CreateRight("DELETE", 483)
            };

            // BookEntry has the basic rights at 196 to 199 and EXPORT at 319.
            BookEntry = new UserRightContainer
            {
                _value = BOOKENTRY,
                _displayName = Translate("BookEntry"),
                _read = CreateRight("READ", 196),
                _create = CreateRight("CREATE", 197),
                _edit = CreateRight("EDIT", 198),
                _delete = CreateRight("DELETE", 199),
                _export = CreateRight("EXPORT", 319)
            };

            // PersonSelection uses 202 to 205.
            PersonSelection = new UserRightContainer
            {
                _value = PERSONSELECTION,
                _displayName = Translate("PersonSelection"),
                _read = CreateRight("READ", 202),
                _create = CreateRight("CREATE", 203),
                _edit = CreateRight("EDIT", 204),
                _delete = CreateRight("DELETE", 205)
            };

            // ServiceModelType uses 206 to 209.
            ServiceModelType = new UserRightContainer
            {
                _value = SERVICEMODELTYPE,
                _displayName = Translate("ServiceModelType"),
                _read = CreateRight("READ", 206),
                _create = CreateRight("CREATE", 207),
                _edit = CreateRight("EDIT", 208),
                _delete = CreateRight("DELETE", 209)
            };

            // ServiceModelErrorSolution uses 210 to 213.
            ServiceModelErrorSolution = new UserRightContainer
            {
                _value = SERVICEMODELERRORSOLUTION,
                _displayName = Translate("ServiceModelErrorSolution"),
                _read = CreateRight("READ", 210),
                _create = CreateRight("CREATE", 211),
                _edit = CreateRight("EDIT", 212),
                _delete = CreateRight("DELETE", 213)
            };

            // PropertyGroup uses 214 to 217.
            PropertyGroup = new UserRightContainer
            {
                _value = PROPERTYGROUP,
                _displayName = Translate("PropertyGroup"),
                _read = CreateRight("READ", 214),
                _create = CreateRight("CREATE", 215),
                _edit = CreateRight("EDIT", 216),
                _delete = CreateRight("DELETE", 217)
            };

            // PersonUserGroup uses 219 to 222. It is a different container from PersonUser, which
            // is keyed AGENT.
            PersonUserGroup = new UserRightContainer
            {
                _value = PERSONUSERGROUP,
                _displayName = Translate("PersonUserGroup"),
                _read = CreateRight("READ", 219),
                _create = CreateRight("CREATE", 220),
                _edit = CreateRight("EDIT", 221),
                _delete = CreateRight("DELETE", 222)
            };

            // This container uses 223 to 226, and its key is the full constant
            // USERINTERFACEPERSONUSERGROUPRESTRICTION.
            UserInterfacePersonUserGroupRestriction = new UserRightContainer
            {
                _value = USERINTERFACEPERSONUSERGROUPRESTRICTION,
                _displayName = Translate("UserInterfacePersonUserGroupRestriction"),
                _read = CreateRight("READ", 223),
                _create = CreateRight("CREATE", 224),
                _edit = CreateRight("EDIT", 225),
                _delete = CreateRight("DELETE", 226)
            };

            // RequiredDocumentDefinition uses 231 to 234.
            RequiredDocumentDefinition = new UserRightContainer
            {
                _value = REQUIREDDOCUMENTDEFINITION,
                _displayName = Translate("RequiredDocumentDefinition"),
                _read = CreateRight("READ", 231),
                _create = CreateRight("CREATE", 232),
                _edit = CreateRight("EDIT", 233),
                _delete = CreateRight("DELETE", 234)
            };

            // RequiredDocumentDefinitionGroup uses 235 to 238.
            RequiredDocumentDefinitionGroup = new UserRightContainer
            {
                _value = REQUIREDDOCUMENTDEFINITIONGROUP,
                _displayName = Translate("RequiredDocumentDefinitionGroup"),
                _read = CreateRight("READ", 235),
                _create = CreateRight("CREATE", 236),
                _edit = CreateRight("EDIT", 237),
                _delete = CreateRight("DELETE", 238)
            };

            // LanguageItem uses 239 to 242.
            LanguageItem = new UserRightContainer
            {
                _value = LANGUAGEITEM,
                _displayName = Translate("LanguageItem"),
                _read = CreateRight("READ", 239),
                _create = CreateRight("CREATE", 240),
                _edit = CreateRight("EDIT", 241),
                _delete = CreateRight("DELETE", 242)
            };

            // Language uses 243 to 246.
            Language = new UserRightContainer
            {
                _value = LANGUAGE,
                _displayName = Translate("Language"),
                _read = CreateRight("READ", 243),
                _create = CreateRight("CREATE", 244),
                _edit = CreateRight("EDIT", 245),
                _delete = CreateRight("DELETE", 246)
            };

            // Trade uses 247 to 250.
            Trade = new UserRightContainer
            {
                _value = TRADE,
                _displayName = Translate("Trade"),
                _read = CreateRight("READ", 247),
                _create = CreateRight("CREATE", 248),
                _edit = CreateRight("EDIT", 249),
                _delete = CreateRight("DELETE", 250)
            };

            // ExchangeRate uses 251 to 254.
            ExchangeRate = new UserRightContainer
            {
                _value = EXCHANGERATE,
                _displayName = Translate("ExchangeRate"),
                _read = CreateRight("READ", 251),
                _create = CreateRight("CREATE", 252),
                _edit = CreateRight("EDIT", 253),
                _delete = CreateRight("DELETE", 254)
            };

            // ProcessExportConfiguration uses 262 to 265.
            ProcessExportConfiguration = new UserRightContainer
            {
                _value = PROCESSEXPORTCONFIGURATION,
                _displayName = Translate("ProcessExportConfiguration"),
                _read = CreateRight("READ", 262),
                _create = CreateRight("CREATE", 263),
                _edit = CreateRight("EDIT", 264),
                _delete = CreateRight("DELETE", 265)
            };

            // TransportExportSettingsTemplate uses 270 to 273, and its label key is the plural
            // "TransportExportSettingsTemplates".
            TransportExportSettingsTemplate = new UserRightContainer
            {
                _value = TRANSPORTEXPORTSETTINGSTEMPLATE,
                _displayName = Translate("TransportExportSettingsTemplates"),
                _read = CreateRight("READ", 270),
                _create = CreateRight("CREATE", 271),
                _edit = CreateRight("EDIT", 272),
                _delete = CreateRight("DELETE", 273)
            };

            // TransportProcess has the five basic rights at 274 to 278, the two transport-package
            // rights at 279 and 280, and EDITSHIPPEDTRANSPORTPROCESS at 496.
            TransportProcess = new UserRightContainer
            {
                _value = TRANSPORTPROCESS,
                _displayName = Translate("TransportProcess"),
                _read = CreateRight("READ", 274),
                _create = CreateRight("CREATE", 275),
                _edit = CreateRight("EDIT", 276),
                _delete = CreateRight("DELETE", 277),
                _export = CreateRight("EXPORT", 278),
                _printUnpackedTransportPackages = CreateRight("PRINTUNPACKEDTRANSPORTPACKAGES", 279),
                _resetPackedTransportPackageStatus = CreateRight("RESETPACKEDTRANSPORTPACKAGESTATUS", 280),
                _editShippedTransportProcess = CreateRight("EDITSHIPPEDTRANSPORTPROCESS", 496)
            };

            // TransportPackageTemplate uses 281 to 284. GetContainers lists it before
            // TransportProcess, although it is built after it here.
            TransportPackageTemplate = new UserRightContainer
            {
                _value = TRANSPORTPACKAGETEMPLATE,
                _displayName = Translate("TransportPackageTemplate"),
                _read = CreateRight("READ", 281),
                _create = CreateRight("CREATE", 282),
                _edit = CreateRight("EDIT", 283),
                _delete = CreateRight("DELETE", 284)
            };

            // TransportShipmentDuration uses 285 to 288, and GetContainers places it after
            // TransportShippingType.
            TransportShipmentDuration = new UserRightContainer
            {
                _value = TRANSPORTSHIPMENTDURATION,
                _displayName = Translate("TransportShipmentDuration"),
                _read = CreateRight("READ", 285),
                _create = CreateRight("CREATE", 286),
                _edit = CreateRight("EDIT", 287),
                _delete = CreateRight("DELETE", 288)
            };

            // TransportShippingType uses 289 to 292.
            TransportShippingType = new UserRightContainer
            {
                _value = TRANSPORTSHIPPINGTYPE,
                _displayName = Translate("TransportShippingType"),
                _read = CreateRight("READ", 289),
                _create = CreateRight("CREATE", 290),
                _edit = CreateRight("EDIT", 291),
                _delete = CreateRight("DELETE", 292)
            };

            // WorkUnit has READ, CREATE and DELETE at 293 to 295 and no EDIT, so its Edit field
            // keeps the default object.
            WorkUnit = new UserRightContainer
            {
                _value = WORKUNIT,
                _displayName = Translate("WorkUnit"),
                _read = CreateRight("READ", 293),
                _create = CreateRight("CREATE", 294),
                _delete = CreateRight("DELETE", 295)
            };

            // InstallationProperty has READ, CREATE and DELETE at 304 to 306 and EDIT at 462, well
            // away from the other three.
            InstallationProperty = new UserRightContainer
            {
                _value = INSTALLATIONPROPERTY,
                _displayName = Translate("InstallationProperty"),
                _read = CreateRight("READ", 304),
                _create = CreateRight("CREATE", 305),
                _delete = CreateRight("DELETE", 306),
                _edit = CreateRight("EDIT", 462)
            };

            // CostCenter uses 308 to 311.
            CostCenter = new UserRightContainer
            {
                _value = COSTCENTER,
                _displayName = Translate("CostCenter"),
                _read = CreateRight("READ", 308),
                _create = CreateRight("CREATE", 309),
                _edit = CreateRight("EDIT", 310),
                _delete = CreateRight("DELETE", 311)
            };

            // CashBook has the five basic rights at 313 to 317.
            CashBook = new UserRightContainer
            {
                _value = CASHBOOK,
                _displayName = Translate("CashBook"),
                _read = CreateRight("READ", 313),
                _create = CreateRight("CREATE", 314),
                _edit = CreateRight("EDIT", 315),
                _delete = CreateRight("DELETE", 316),
                _export = CreateRight("EXPORT", 317)
            };

            // TimeTracking has the five basic rights at 321 to 325, ADMINISTRATE at 338,
            // RELEASE_TIME_SHEET at 346 and IGNORE_OPEN_REMINDERS at 347.
            TimeTracking = new UserRightContainer
            {
                _value = TIMETRACKING,
                _displayName = Translate("TimeTracking"),
                _read = CreateRight("READ", 321),
                _create = CreateRight("CREATE", 322),
                _edit = CreateRight("EDIT", 323),
                _delete = CreateRight("DELETE", 324),
                _export = CreateRight("EXPORT", 325),
                _administrate = CreateRight("ADMINISTRATE", 338),
                _releaseTimeSheet = CreateRight("RELEASE_TIME_SHEET", 346),
                _ignoreOpenReminders = CreateRight("IGNORE_OPEN_REMINDERS", 347)
            };

            // CrewContract uses 326 to 329 and is labelled from the translation key "Contract".
            CrewContract = new UserRightContainer
            {
                _value = CREWCONTRACT,
                _displayName = Translate("Contract"),
                _read = CreateRight("READ", 326),
                _create = CreateRight("CREATE", 327),
                _edit = CreateRight("EDIT", 328),
                _delete = CreateRight("DELETE", 329)
            };

            // Supplierarticle uses 330 to 333 and is labelled from the translation key "Supply".
            Supplierarticle = new UserRightContainer
            {
                _value = SUPPLIERARTICLE,
                _displayName = Translate("Supply"),
                _read = CreateRight("READ", 330),
                _create = CreateRight("CREATE", 331),
                _edit = CreateRight("EDIT", 332),
                _delete = CreateRight("DELETE", 333)
            };

            // RegularCosts uses 339 to 342.
            RegularCosts = new UserRightContainer
            {
                _value = REGULARCOSTS,
                _displayName = Translate("RegularCosts"),
                _read = CreateRight("READ", 339),
                _create = CreateRight("CREATE", 340),
                _edit = CreateRight("EDIT", 341),
                _delete = CreateRight("DELETE", 342)
            };

            // Venue uses 352 to 355.
            Venue = new UserRightContainer
            {
                _value = VENUE,
                _displayName = Translate("Venue"),
                _read = CreateRight("READ", 352),
                _create = CreateRight("CREATE", 353),
                _edit = CreateRight("EDIT", 354),
                _delete = CreateRight("DELETE", 355)
            };

            // ProjectFeeScale uses 356 to 359, and its label key is the plural "ProjectFeeScales".
            ProjectFeeScale = new UserRightContainer
            {
                _value = PROJECTFEESCALE,
                _displayName = Translate("ProjectFeeScales"),
                _read = CreateRight("READ", 356),
                _create = CreateRight("CREATE", 357),
                _edit = CreateRight("EDIT", 358),
                _delete = CreateRight("DELETE", 359)
            };

            // SubGroupTemplate uses 360 to 363.
            SubGroupTemplate = new UserRightContainer
            {
                _value = SUBGROUPTEMPLATE,
                _displayName = Translate("SubGroupTemplate"),
                _read = CreateRight("READ", 360),
                _create = CreateRight("CREATE", 361),
                _edit = CreateRight("EDIT", 362),
                _delete = CreateRight("DELETE", 363)
            };

            // ExaminationDateGroup uses 368 to 371, and its label key is the plural
            // "ExaminationDateGroups".
            ExaminationDateGroup = new UserRightContainer
            {
                _value = EXAMINATIONDATEGROUP,
                _displayName = Translate("ExaminationDateGroups"),
                _read = CreateRight("READ", 368),
                _create = CreateRight("CREATE", 369),
                _edit = CreateRight("EDIT", 370),
                _delete = CreateRight("DELETE", 371)
            };

            // ReleaseGroup uses 372 to 375.
            ReleaseGroup = new UserRightContainer
            {
                _value = RELEASEGROUP,
                _displayName = Translate("ReleaseGroup"),
                _read = CreateRight("READ", 372),
                _create = CreateRight("CREATE", 373),
                _edit = CreateRight("EDIT", 374),
                _delete = CreateRight("DELETE", 375)
            };

            // DeviceMovement has the five basic rights at 376 to 380 and is labelled from
            // "DeviceMovements".
            DeviceMovement = new UserRightContainer
            {
                _value = DEVICEMOVEMENT,
                _displayName = Translate("DeviceMovements"),
                _read = CreateRight("READ", 376),
                _create = CreateRight("CREATE", 377),
                _edit = CreateRight("EDIT", 378),
                _delete = CreateRight("DELETE", 379),
                _export = CreateRight("EXPORT", 380)
            };

            // The UNNumbers container sets only its basic rights, at 381 to 384. Its UNNumber
            // right property stays at the default like that of every other container.
            UNNumbers = new UserRightContainer
            {
                _value = UNNUMBERS,
                _displayName = Translate("UNNumbers"),
                _read = CreateRight("READ", 381),
                _create = CreateRight("CREATE", 382),
                _edit = CreateRight("EDIT", 383),
                _delete = CreateRight("DELETE", 384)
            };

            // CycleProcesses uses 385 to 388 and is labelled from the translation key
            // "ProcessCycles".
            CycleProcesses = new UserRightContainer
            {
                _value = CYCLEPROCESSES,
                _displayName = Translate("ProcessCycles"),
                _read = CreateRight("READ", 385),
                _create = CreateRight("CREATE", 386),
                _edit = CreateRight("EDIT", 387),
                _delete = CreateRight("DELETE", 388)
            };

            // MailAccount is keyed MAILACCOUNTS and labelled from "MailAccounts", with rights at
            // 389 to 392.
            MailAccount = new UserRightContainer
            {
                _value = MAILACCOUNTS,
                _displayName = Translate("MailAccounts"),
                _read = CreateRight("READ", 389),
                _create = CreateRight("CREATE", 390),
                _edit = CreateRight("EDIT", 391),
                _delete = CreateRight("DELETE", 392)
            };

            // Mail uses 393 to 396 and is labelled from "Mails".
            Mail = new UserRightContainer
            {
                _value = MAIL,
                _displayName = Translate("Mails"),
                _read = CreateRight("READ", 393),
                _create = CreateRight("CREATE", 394),
                _edit = CreateRight("EDIT", 395),
                _delete = CreateRight("DELETE", 396)
            };

            // Dunning uses 397 to 400.
            Dunning = new UserRightContainer
            {
                _value = DUNNING,
                _displayName = Translate("Dunning"),
                _read = CreateRight("READ", 397),
                _create = CreateRight("CREATE", 398),
                _edit = CreateRight("EDIT", 399),
                _delete = CreateRight("DELETE", 400)
            };

            // NoticeCategory has CREATE, EDIT and DELETE at 404 to 406 and no READ.
            NoticeCategory = new UserRightContainer
            {
                _value = NOTICECATEGORIE,
                _displayName = Translate("NoticeCategory"),
                _create = CreateRight("CREATE", 404),
                _edit = CreateRight("EDIT", 405),
                _delete = CreateRight("DELETE", 406)
            };

            // ClientGroup uses 408 to 411.
            ClientGroup = new UserRightContainer
            {
                _value = CLIENTGROUP,
                _displayName = Translate("ClientGroup"),
                _read = CreateRight("READ", 408),
                _create = CreateRight("CREATE", 409),
                _edit = CreateRight("EDIT", 410),
                _delete = CreateRight("DELETE", 411)
            };

            // Basket uses 488 to 491, and its label is looked up with the upper-case key BASKET.
            Basket = new UserRightContainer
            {
                _value = BASKET,
                _displayName = Translate(BASKET),
                _read = CreateRight("READ", 488),
                _create = CreateRight("CREATE", 489),
                _edit = CreateRight("EDIT", 490),
                _delete = CreateRight("DELETE", 491)
            };

            // CancellationReasons is keyed with the singular CANCELLATIONREASON and uses 414 to
            // 417. GetContainers lists Competitors before it.
            CancellationReasons = new UserRightContainer
            {
                _value = CANCELLATIONREASON,
                _displayName = Translate("CancellationReasons"),
                _read = CreateRight("READ", 414),
                _create = CreateRight("CREATE", 415),
                _edit = CreateRight("EDIT", 416),
                _delete = CreateRight("DELETE", 417)
            };

            // Competitors uses 418 to 421.
            Competitors = new UserRightContainer
            {
                _value = COMPETITORS,
                _displayName = Translate("Competitors"),
                _read = CreateRight("READ", 418),
                _create = CreateRight("CREATE", 419),
                _edit = CreateRight("EDIT", 420),
                _delete = CreateRight("DELETE", 421)
            };

            // Smtp uses 422 to 425, and its label is looked up with the upper-case key SMTP.
            Smtp = new UserRightContainer
            {
                _value = SMTP,
                _displayName = Translate(SMTP),
                _read = CreateRight("READ", 422),
                _create = CreateRight("CREATE", 423),
                _edit = CreateRight("EDIT", 424),
                _delete = CreateRight("DELETE", 425)
            };

            // ArticleSelectionGroup uses 431 to 434. It is the only container in which every right
            // passes preset as true.
            ArticleSelectionGroup = new UserRightContainer
            {
                _value = ARTICLESELECTIONGROUP,
                _displayName = Translate("ArticleSelectionGroup"),
                _read = CreateRight("READ", 431, true),
                _create = CreateRight("CREATE", 432, true),
                _edit = CreateRight("EDIT", 433, true),
                _delete = CreateRight("DELETE", 434, true)
            };

            // LegalForm uses 436 to 439.
            LegalForm = new UserRightContainer
            {
                _value = LEGALFORM,
                _displayName = Translate("LegalForm"),
                _read = CreateRight("READ", 436),
                _create = CreateRight("CREATE", 437),
                _edit = CreateRight("EDIT", 438),
                _delete = CreateRight("DELETE", 439)
            };

            // Department uses 440 to 443.
            Department = new UserRightContainer
            {
                _value = DEPARTMENT,
                _displayName = Translate("Department"),
                _read = CreateRight("READ", 440),
                _create = CreateRight("CREATE", 441),
                _edit = CreateRight("EDIT", 442),
                _delete = CreateRight("DELETE", 443)
            };

            // Priority uses 444 to 447.
            Priority = new UserRightContainer
            {
                _value = PRIORITY,
                _displayName = Translate("Priority"),
                _read = CreateRight("READ", 444),
                _create = CreateRight("CREATE", 445),
                _edit = CreateRight("EDIT", 446),
                _delete = CreateRight("DELETE", 447)
            };

            // ProcessProject has its basic rights at 448 to 451, ARCHIVE and UNARCHIVE at 456 and
            // 457, EXPORT at 468 and CONVERT at 469. Its extra rights are numbered after
            // ProcessProjectType's 452 to 455 and TimeTableCategory's 458 to 461.
            ProcessProject = new UserRightContainer
            {
                _value = PROCESSPROJECT,
                _displayName = Translate("ProcessProject"),
                _read = CreateRight("READ", 448),
                _create = CreateRight("CREATE", 449),
                _edit = CreateRight("EDIT", 450),
                _delete = CreateRight("DELETE", 451),
                _archive = CreateRight("ARCHIVE", 456),
                _unarchive = CreateRight("UNARCHIVE", 457),
                _export = CreateRight("EXPORT", 468),
                _convert = CreateRight("CONVERT", 469)
            };

            // ProcessProjectType uses 452 to 455.
            ProcessProjectType = new UserRightContainer
            {
                _value = PROCESSPROJECTTYPE,
                _displayName = Translate("ProcessProjectType"),
                _read = CreateRight("READ", 452),
                _create = CreateRight("CREATE", 453),
                _edit = CreateRight("EDIT", 454),
                _delete = CreateRight("DELETE", 455)
            };

            // TimeTableCategory uses 458 to 461.
            TimeTableCategory = new UserRightContainer
            {
                _value = TIMETABLECATEGORY,
                _displayName = Translate("TimeTableCategory"),
                _read = CreateRight("READ", 458),
                _create = CreateRight("CREATE", 459),
                _edit = CreateRight("EDIT", 460),
                _delete = CreateRight("DELETE", 461)
            };

            // Insurance uses 472 to 475.
            Insurance = new UserRightContainer
            {
                _value = INSURANCE,
                _displayName = Translate("Insurance"),
                _read = CreateRight("READ", 472),
                _create = CreateRight("CREATE", 473),
                _edit = CreateRight("EDIT", 474),
                _delete = CreateRight("DELETE", 475)
            };

            // TimeTableTemplate uses 484 to 487.
            TimeTableTemplate = new UserRightContainer
            {
                _value = TIMETABLETEMPLATE,
                _displayName = Translate("TimeTableTemplate"),
                _read = CreateRight("READ", 484),
                _create = CreateRight("CREATE", 485),
                _edit = CreateRight("EDIT", 486),
                _delete = CreateRight("DELETE", 487)
            };

            // PersonStatus is keyed PERSONSTATUS and uses 492 to 495.
            PersonStatus = new UserRightContainer
            {
                _value = PERSONSTATUS,
                _displayName = Translate("PersonStatus"),
                _read = CreateRight("READ", 492),
                _create = CreateRight("CREATE", 493),
                _edit = CreateRight("EDIT", 494),
                _delete = CreateRight("DELETE", 495)
            };

            // TurnoverGroup uses 511 to 514.
            TurnoverGroup = new UserRightContainer
            {
                _value = TURNOVERGROUP,
                _displayName = Translate("TurnoverGroup"),
                _read = CreateRight("READ", 511),
                _create = CreateRight("CREATE", 512),
                _edit = CreateRight("EDIT", 513),
                _delete = CreateRight("DELETE", 514)
            };

            // Cockpit has READ at 515 plus READ_ASSIGNMENT at 520 and READ_ALL at 521. It has no
            // create, edit or delete right.
            Cockpit = new UserRightContainer
            {
                _value = COCKPIT,
                _displayName = Translate("Cockpit"),
                _read = CreateRight("READ", 515),
                _readAssignment = CreateRight("READ_ASSIGNMENT", 520),
                _readAll = CreateRight("READ_ALL", 521)
            };

            // ReminderCategory has CREATE, EDIT and DELETE at 516 to 518 and no READ.
            ReminderCategory = new UserRightContainer
            {
                _value = REMINDERCATEGORY,
                _displayName = Translate("ReminderCategory"),
                _create = CreateRight("CREATE", 516),
                _edit = CreateRight("EDIT", 517),
                _delete = CreateRight("DELETE", 518)
            };

            // GenericTextVariable uses 522 to 525.
            GenericTextVariable = new UserRightContainer
            {
                _value = GENERICTEXTVARIABLE,
                _displayName = Translate("GenericTextVariable"),
                _read = CreateRight("READ", 522),
                _create = CreateRight("CREATE", 523),
                _edit = CreateRight("EDIT", 524),
                _delete = CreateRight("DELETE", 525)
            };

            // PrintServer has its basic rights at 526 to 529, EXECUTE at 530 and READ_ALL at 531.
            PrintServer = new UserRightContainer
            {
                _value = PRINTSERVER,
                _displayName = Translate("PrintServer"),
                _read = CreateRight("READ", 526),
                _create = CreateRight("CREATE", 527),
                _edit = CreateRight("EDIT", 528),
                _delete = CreateRight("DELETE", 529),
                _execute = CreateRight("EXECUTE", 530),
                _readAll = CreateRight("READ_ALL", 531)
            };

            // SecurityDepositRate uses 532 to 535, and GetContainers places it last.
            SecurityDepositRate = new UserRightContainer
            {
                _value = SECURITYDEPOSITRATE,
                _displayName = Translate("SecurityDepositRate"),
                _read = CreateRight("READ", 532),
                _create = CreateRight("CREATE", 533),
                _edit = CreateRight("EDIT", 534),
                _delete = CreateRight("DELETE", 535)
            };

            // TimeTrackingPresetTemplate uses 536 to 539. It is the last block built here, but
            // Crew's EXPORT_TECHNICIAN at 540 holds the highest number.
            TimeTrackingPresetTemplate = new UserRightContainer
            {
                _value = TIMETRACKINGPRESETTEMPLATE,
                _displayName = Translate("TimeTrackingPresetTemplate"),
                _read = CreateRight("READ", 536),
                _create = CreateRight("CREATE", 537),
                _edit = CreateRight("EDIT", 538),
                _delete = CreateRight("DELETE", 539)
            };
        }

        /// <summary>
        /// This field is null until the first GetContainers call. After that it is the very list
        /// object that every call returns.
        /// </summary>
        private static List<UserRightContainer> _containerCache;
        /// <summary>
        /// Returns every container, building the list on the first call and handing back the same
        /// List object afterwards. Callers share that object, so adding or removing items changes
        /// what every later caller sees. A cleared list is rebuilt on the next call. The list order
        /// is what consumers get, and it is not the build order of the static constructor: for
        /// example, CostCenter comes right after Utilization here.
        /// </summary>
        public static List<UserRightContainer> GetContainers()
        {
            // The cache is reused only when it exists and is non-empty. An empty cache falls
            // through to a fresh build instead of being returned empty.
            if (_containerCache != null && _containerCache.Count > 0)
            {
                return _containerCache;
            }

            // The list holds references to the static instances, not copies, so a right changed
            // through this list changes the static field's object too. A new container must be
            // added here as well as built in the static constructor, or GetContainer and
            // HighestIndex will not see it.
            List<UserRightContainer> containers = new List<UserRightContainer>
                {
                    Customer, Supplier, Article, Process, Crew, Transport, PersonUser, CrewStatus, CrewSkill, TransportLicense, TransportType, PersonGroup, Title, ProductionType, ArticleGroup, AvailabilityGroup, WebShopGroup, TextBlock, Tax, Payment, Terms, Shipping, Depreciation, Account, DayFactor, Self, History, Project, Warehouse, WarehouseStoragePlace, Salutation, Dashboard, Administration, Reports, ZipCode, Assignment, TextBlockGroup, ArticleConditionTemplate, ScheduledTask, Reminder, DeviceCheckProtocol, Property, DeviceCheckTemplate, County, Holiday, Utilization, CostCenter, BookEntry, PersonSelection, ServiceModelType, ServiceModelErrorSolution, PropertyGroup, PersonUserGroup, UserInterfacePersonUserGroupRestriction, RequiredDocumentDefinition, RequiredDocumentDefinitionGroup, LanguageItem, Language, Trade, ExchangeRate, ProcessExportConfiguration, TransportExportSettingsTemplate, TransportPackageTemplate, TransportProcess, WorkUnit, TransportShippingType, TransportShipmentDuration, InstallationProperty, CashBook, TimeTracking, CrewContract, Supplierarticle, RegularCosts, Venue, ProjectFeeScale, SubGroupTemplate, ExaminationDateGroup, ReleaseGroup, DeviceMovement, UNNumbers, CycleProcesses, MailAccount, Mail, Dunning, NoticeCategory, ClientGroup, Competitors, CancellationReasons, Smtp, ArticleSelectionGroup, LegalForm, Department, Priority, ProcessProject, ProcessProjectType, TimeTableCategory, Insurance, TurnoverGroup, Cockpit, TimeTableTemplate, ReminderCategory, GenericTextVariable, PrintServer, TimeTrackingPresetTemplate, SecurityDepositRate
                };
            // The static fields are read at this moment. Reassigning one later leaves the cached
            // list pointing at the old instance.
            _containerCache = containers;
            return containers;
        }

        /// <summary>
        /// Finds the container whose Value equals the given key and returns null when none matches.
        /// For example, "STATISTICS" returns Reports, while "statistics" or "REPORTS" return null.
        /// </summary>
        public static UserRightContainer GetContainer(Configuration configuration, string value)
        {
            UserRightContainer result = null;
            List<UserRightContainer> list = GetContainers();

            // This is a linear scan over the cached list. The first matching Value wins, so if two
            // containers ever shared a key, only the earlier one in GetContainers order would be
            // found.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Value == value)
                {
                    result = list[i];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Flattens the available rights of all containers and takes the largest Index. With the
        /// indexes passed to CreateRight, that is 540 from Crew. Each read rebuilds every
        /// container's available list, so reading it inside a loop repeats that work.
        /// </summary>
        public static int HighestIndex
        {
            get
            {
                // Enumerable.Max throws InvalidOperationException on an empty sequence. That
                // happens only if no container has a right whose Index is zero or more.
                return GetContainers().SelectMany(c => c.GetAvailableUserRights()).Max(ur => ur.Index);
            }
        }

        /// <summary>
        /// This right covers the container as a whole. None of the static instances assign it, so
        /// their ContainerEnabled takes whichever branch this default object's Index selects.
        /// </summary>
        private UserRight _container = new UserRight();
        /// <summary>
        /// These are the per-area rights. Each one starts as a parameterless UserRight and is
        /// replaced only in the containers that use it, so every instance carries all of these
        /// fields.
        /// </summary>
        private UserRight _read = new UserRight();
        private UserRight _create = new UserRight();
        private UserRight _edit = new UserRight();
        private UserRight _delete = new UserRight();
        private UserRight _export = new UserRight();
        private UserRight _forceExport = new UserRight();
        private UserRight _inventory = new UserRight();
        private UserRight _sendEmail = new UserRight();
        private UserRight _setToDefault = new UserRight();
        private UserRight _readAll = new UserRight();
        private UserRight _readOwn = new UserRight();
        private UserRight _readAssignment = new UserRight();
        private UserRight _administrate = new UserRight();
        private UserRight _archive = new UserRight();
        private UserRight _unarchive = new UserRight();
        private UserRight _readPurchasingPrices = new UserRight();
        private UserRight _readSellingPrices = new UserRight();
        private UserRight _readPrices = new UserRight();
        private UserRight _changeStock = new UserRight();
        private UserRight _transfer = new UserRight();
        private UserRight _createInvoice = new UserRight();
        private UserRight _deliveryRelease = new UserRight();
        private UserRight _earlyRentalDeliverySheet = new UserRight();
        private UserRight _processDiscount = new UserRight();
        private UserRight _forceArchive = new UserRight();
        private UserRight _authorizeForEditing = new UserRight();
        private UserRight _archiveFreeOfChargeConfirmations = new UserRight();
        private UserRight _changeSerialStock = new UserRight();
        private UserRight _changeProcessIdentifier = new UserRight();
        private UserRight _execute = new UserRight();
        private UserRight _limitRelease = new UserRight();
        private UserRight _paymentRelease = new UserRight();
        private UserRight _ignoreDispo = new UserRight();
        private UserRight _copy = new UserRight();
        private UserRight _convert = new UserRight();
        private UserRight _editPositionsDuringDisposition = new UserRight();
        private UserRight _configurablePositions = new UserRight();
        private UserRight _editPositionSubGroups = new UserRight();
        private UserRight _readPositionSubGroupBudgets = new UserRight();
        private UserRight _editPositionSubGroupBudgets = new UserRight();
        private UserRight _editProcessTemplates = new UserRight();
        private UserRight _editProcessUser = new UserRight();
        private UserRight _ignoreProcessUser = new UserRight();
        private UserRight _checkArticleTranslation = new UserRight();
        private UserRight _createProcessInvoiceDeliveryNote = new UserRight();
        private UserRight _checkTechnically = new UserRight();
        private UserRight _checkFinancially = new UserRight();
        private UserRight _orderRelease = new UserRight();
        private UserRight _requestRelease = new UserRight();
        private UserRight _printUnpackedTransportPackages = new UserRight();
        private UserRight _resetPackedTransportPackageStatus = new UserRight();
        private UserRight _editShippedTransportProcess = new UserRight();
        private UserRight _deliveryDateIsLocked = new UserRight();
        private UserRight _usePlanningTab = new UserRight();
        private UserRight _useOrderTab = new UserRight();
        private UserRight _useSiteTransportTab = new UserRight();
        private UserRight _useWarehouseTab = new UserRight();
        private UserRight _acceptInstallationDate = new UserRight();
        private UserRight _alloweditpositionaccount = new UserRight();
        private UserRight _overwriteMaximumDiscount = new UserRight();
        private UserRight _excludeFromBalanceCalculation = new UserRight();
        private UserRight _useInstallationTab = new UserRight();
        private UserRight _useProcessTab = new UserRight();
        private UserRight _useDetailedTabs = new UserRight();
        private UserRight _releasedForFAExport = new UserRight();
        public UserRight _releasedForStorageMonitors = new UserRight();
        public UserRight _releasedForInvoice = new UserRight();
        private UserRight _uNNumbers = new UserRight();
        private UserRight _releaseTimeSheet = new UserRight();
        private UserRight _ignoreOpenReminders = new UserRight();
        private UserRight _readSensitiveData = new UserRight();
        private UserRight _writeSensitiveData = new UserRight();
        private UserRight _resetDayFactors = new UserRight();
        private UserRight _editPositionPriceGroups = new UserRight();
        private UserRight _editPositionSinglePrice = new UserRight();
        private UserRight _editProcessProjectManager = new UserRight();
        private UserRight _setExportLock = new UserRight();
        private UserRight _releaseDeviceCheck = new UserRight();
        private UserRight _releaseForDispo = new UserRight();
        private UserRight _disposeRestrictedArticles = new UserRight();
        private UserRight _releaseAllVacationInquiries = new UserRight();
        private UserRight _releaseCrewGroupVacationInquiries = new UserRight();
        private UserRight _convertVacationInquiries = new UserRight();
        private UserRight _releasedForConfirmation = new UserRight();
        private UserRight _releasedForOrder = new UserRight();
        private UserRight _freeArticleReceival = new UserRight();
        private UserRight _postEditCostCenters = new UserRight();
        private UserRight _saveProcessCustomer = new UserRight();
        private UserRight _exportTechnician = new UserRight();

        /// <summary>
        /// This is the key that GetContainer compares, set from one of the constants above.
        /// </summary>
        private string _value;

        /// <summary>
        /// Leaves every right at its default and leaves Value and DisplayName null. An instance
        /// made this way is not part of GetContainers, which lists only the static fields.
        /// </summary>
        public UserRightContainer()
        {

        }

        /// <summary>
        /// Changing Value on a static instance changes how GetContainer finds it, because the
        /// cached list holds that same object.
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
            }
        }
        
        public bool UseAdditionalRights { get; set; }

        private string _displayName;

        /// <summary>
        /// The label is translated once at type initialization and then kept. A later language
        /// change is not reflected unless DisplayName is set again.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        /// <summary>
        /// Assigning a right whose Index is zero or more switches ContainerEnabled from the
        /// aggregate over all rights to this single right.
        /// </summary>
        public UserRight Container
        {
            get
            {
                return _container;
            }
            set
            {
                _container = value;
            }
        }
        /// <summary>
        /// This property has two modes, chosen by _container.Index. With a non-negative index, the
        /// container has a right of its own, and this property just reads or writes that right's
        /// Enabled. Otherwise, the container counts as enabled when no available right is disabled.
        /// For Customer with five available rights, four enabled gives 5 versus 4 and so false,
        /// while all five gives true. With no available rights, both counts are 0 and the result is
        /// true.
        /// </summary>
        public bool ContainerEnabled
        {
            get
            {
                // When a container-level right is present, it decides alone and the individual
                // rights are not consulted.
                if (_container.Index >= 0) {
                    return _container.Enabled;
                }
                else
                {
                    // Both sides rebuild the available list, so one read builds it twice.
                    return GetAvailableUserRights().Count == GetEnabledUserRights().Count;
                }
            }
            // In the aggregate mode, setting true or false switches every available right and
            // raises change notifications. In the single-right mode, only that right changes, and
            // this class raises no PropertyChanged.
            set
            {
                if (_container.Index >= 0)
                {
                    _container.Enabled = value;
                }
                else
                {
                    // The value is passed straight through, so setting false disables every
                    // available right.
                    EnableAllUserRights(value);
                }
            }
        }

        /// <summary>
        /// Collects the rights this container uses: a field is listed only when its UserRight
        /// reports an Index of zero or more. A new list is built on each call, in the fixed order
        /// of the checks below, which is not index order. For Process, LIMIT_RELEASE (200) comes
        /// before IGNORE_DISPO (195) because _limitRelease is checked first. A new right field must
        /// be tested here, or HighestIndex, ContainerEnabled and the bulk enable will not see it.
        /// </summary>
        public List<UserRight> GetAvailableUserRights()
        {
            List<UserRight> list = new List<UserRight>();
            // The basic rights are checked first. For Customer, the list therefore comes out as
            // READ, CREATE, EDIT, DELETE, EXPORT, which for that container is also index order 1
            // to 5.
            if(_read.Index >= 0)
            {
                list.Add(_read);
            }
            if (_create.Index >= 0)
            {
                list.Add(_create);
            }
            if (_edit.Index >= 0)
            {
                list.Add(_edit);
            }
            if (_delete.Index >= 0)
            {
                list.Add(_delete);
            }
            if (_export.Index >= 0)
            {
                list.Add(_export);
            }
            if (_forceExport.Index >= 0)
            {
                list.Add(_forceExport);
            }
            if (_inventory.Index >= 0)
            {
                list.Add(_inventory);
            }
            if (_sendEmail.Index >= 0)
            {
                list.Add(_sendEmail);
            }
            if (_setToDefault.Index >= 0)
            {
                list.Add(_setToDefault);
            }
            if (_readAll.Index >= 0)
            {
                list.Add(_readAll);
            }
            if (_readAssignment.Index >= 0)
            {
                list.Add(_readAssignment);
            }
            if (_readOwn.Index >= 0)
            {
                list.Add(_readOwn);
            }
            if (_administrate.Index >= 0)
            {
                list.Add(_administrate);
            }
            if (_archive.Index >= 0)
            {
                list.Add(_archive);
            }
            if (_unarchive.Index >= 0)
            {
                list.Add(_unarchive);
            }
            if (_readPurchasingPrices.Index >= 0)
            {
                list.Add(_readPurchasingPrices);
            }
            if (_readSellingPrices.Index >= 0)
            {
                list.Add(_readSellingPrices);
            }
            if (_readPrices.Index >= 0)
            {
                list.Add(_readPrices);
            }
            // _transfer is checked before _changeStock, so Article lists TRANSFER (165) ahead of
            // CHANGE_STOCK (164), another case where the list is not sorted by index.
            if (_transfer.Index >= 0)
            {
                list.Add(_transfer);
            }
            if (_changeStock.Index >= 0)
            {
                list.Add(_changeStock);
            }
            if (_createInvoice.Index >= 0)
            {
                list.Add(_createInvoice);
            }
            if (_deliveryRelease.Index >= 0)
            {
                list.Add(_deliveryRelease);
            }
            if (_earlyRentalDeliverySheet.Index >= 0)
            {
                list.Add(_earlyRentalDeliverySheet);
            }
            if (_processDiscount.Index >= 0)
            {
                list.Add(_processDiscount);
            }
            if (_forceArchive.Index >= 0)
            {
                list.Add(_forceArchive);
            }
            if (_authorizeForEditing.Index >= 0)
            {
                list.Add(_authorizeForEditing);
            }
            if (_archiveFreeOfChargeConfirmations.Index >= 0)
            {
                list.Add(_archiveFreeOfChargeConfirmations);
            }
            if (_changeSerialStock.Index >= 0)
            {
                list.Add(_changeSerialStock);
            }
            if (_changeProcessIdentifier.Index >= 0)
            {
                list.Add(_changeProcessIdentifier);
            }
            if (_execute.Index >= 0)
            {
                list.Add(_execute);
            }
            if (_limitRelease.Index >= 0)
            {
                list.Add(_limitRelease);
            }
            if (_ignoreDispo.Index >= 0)
            {
                list.Add(_ignoreDispo);
            }
            if (_copy.Index >= 0)
            {
                list.Add(_copy);
            }
            if (_convert.Index >= 0)
            {
                list.Add(_convert);
            }
            if (_editPositionsDuringDisposition.Index >= 0)
            {
                list.Add(_editPositionsDuringDisposition);
            }
            if (_configurablePositions.Index >= 0)
            {
                list.Add(_configurablePositions);
            }
            if (_editPositionSubGroups.Index >= 0)
            {
                list.Add(_editPositionSubGroups);
            }
            if (_readPositionSubGroupBudgets.Index >= 0)
            {
                list.Add(_readPositionSubGroupBudgets);
            }
            if (_editPositionSubGroupBudgets.Index >= 0)
            {
                list.Add(_editPositionSubGroupBudgets);
            }
            if (_editProcessTemplates.Index >= 0)
            {
                list.Add(_editProcessTemplates);
            }
            if (_editProcessUser.Index >= 0)
            {
                list.Add(_editProcessUser);
            }
            if (_ignoreProcessUser.Index >= 0)
            {
                list.Add(_ignoreProcessUser);
            }
            if (_checkArticleTranslation.Index >= 0)
            {
                list.Add(_checkArticleTranslation);
            }
            if (_checkFinancially.Index >= 0)
            {
                list.Add(_checkFinancially);
            }
            if (_checkTechnically.Index >= 0)
            {
                list.Add(_checkTechnically);
            }
            if (_orderRelease.Index >= 0)
            {
                list.Add(_orderRelease);
            }
            if (_resetPackedTransportPackageStatus.Index > 0)
            {
                list.Add(_resetPackedTransportPackageStatus);
            }
            if (_printUnpackedTransportPackages.Index > 0)
            {
                list.Add(_printUnpackedTransportPackages);
            }
            if (_deliveryDateIsLocked.Index >= 0)
            {
                list.Add(_deliveryDateIsLocked);
            }
            if (_requestRelease.Index >= 0)
            {
                list.Add(_requestRelease);
            }
            if (_useOrderTab.Index >= 0)
            {
                list.Add(_useOrderTab);
            }
            if (_usePlanningTab.Index >= 0)
            {
                list.Add(_usePlanningTab);
            }
            if (_useSiteTransportTab.Index >= 0)
            {
                list.Add(_useSiteTransportTab);
            }
            if (_useWarehouseTab.Index >= 0)
            {
                list.Add(_useWarehouseTab);
            }
            if (_acceptInstallationDate.Index >= 0)
            {
                list.Add(_acceptInstallationDate);
            }
            if (_alloweditpositionaccount.Index >= 0)
            {
                list.Add(_alloweditpositionaccount);
            }
            if (_overwriteMaximumDiscount.Index >= 0)
            {
                list.Add(_overwriteMaximumDiscount);
            }
            if (_useInstallationTab.Index >= 0)
            {
                list.Add(_useInstallationTab);
            }
            if (_useProcessTab.Index >= 0)
            {
                list.Add(_useProcessTab);
            }
            if (_paymentRelease.Index >= 0)
            {
                list.Add(_paymentRelease);
            }
            if (CreateProcessInvoiceDeliveryNote.Index >= 0)
            {
                list.Add(_createProcessInvoiceDeliveryNote);
            }
            if (_useDetailedTabs.Index >= 0)
            {
                list.Add(_useDetailedTabs);
            }
            if (_releasedForFAExport.Index >= 0)
            {
                list.Add(_releasedForFAExport);
            }
            if (_releasedForStorageMonitors.Index >= 0)
            {
                list.Add(_releasedForStorageMonitors);
            }
            if (_releasedForInvoice.Index >= 0)
            {
                list.Add(_releasedForInvoice);
            }
            if (_excludeFromBalanceCalculation.Index >= 0)
            {
                list.Add(_excludeFromBalanceCalculation);
            }
            if (_releaseTimeSheet.Index >= 0)
            {
                list.Add(_releaseTimeSheet);
            }
            if (_ignoreOpenReminders.Index >= 0)
            {
                list.Add(_ignoreOpenReminders);
            }
            if (_readSensitiveData.Index >= 0)
            {
                list.Add(_readSensitiveData);
            }
            if (_writeSensitiveData.Index >= 0)
            {
                list.Add(_writeSensitiveData);
            }
            if (_resetDayFactors.Index >= 0)
            {
                list.Add(_resetDayFactors);
            }
            if (_uNNumbers.Index >= 0)
            {
                list.Add(_uNNumbers);
            }
            if (_editPositionPriceGroups.Index >= 0)
            {
                list.Add(_editPositionPriceGroups);
            }
            if (_editPositionSinglePrice.Index >= 0)
            {
                list.Add(_editPositionSinglePrice);
            }
            if (_editProcessProjectManager.Index >= 0)
            {
                list.Add(_editProcessProjectManager);
            }
            if (_setExportLock.Index >= 0)
            {
                list.Add(_setExportLock);
            }
            if (_releaseDeviceCheck.Index >= 0)
            {
                list.Add(_releaseDeviceCheck);
            }
            if (_releaseForDispo.Index >= 0)
            {
                list.Add(_releaseForDispo);
            }
            if (_disposeRestrictedArticles.Index >= 0)
            {
                list.Add(_disposeRestrictedArticles);
            }
            if (_releaseAllVacationInquiries.Index >= 0)
            {
                list.Add(_releaseAllVacationInquiries);
            }
            if (_releaseCrewGroupVacationInquiries.Index >= 0)
            {
                list.Add(_releaseCrewGroupVacationInquiries);
            }
            if (_convertVacationInquiries.Index >= 0)
            {
                list.Add(_convertVacationInquiries);
            }
            if (_releasedForConfirmation.Index >= 0)
            {
                list.Add(_releasedForConfirmation);
            }
            if (_releasedForOrder.Index >= 0)
            {
                list.Add(_releasedForOrder);
            }
            if (_freeArticleReceival.Index >= 0)
            {
                list.Add(_freeArticleReceival);
            }
            if (_postEditCostCenters.Index >= 0)
            {
                list.Add(_postEditCostCenters);
            }
            if (_editShippedTransportProcess.Index > 0)
            {
                list.Add(_editShippedTransportProcess);
            }
            if (_saveProcessCustomer.Index > 0)
            {
                list.Add(_saveProcessCustomer);
            }
            if (_exportTechnician.Index > 0)
            {
                list.Add(_exportTechnician);
            }
            // The list itself is new on each call, so adding or removing items does not affect the
            // container. Setting Enabled on an item does affect it, because the items are the
            // container's own objects.
            return list;
        }

        /// <summary>
        /// Filters the available rights down to those with Enabled true and keeps their order. This
        /// private method is used only by ContainerEnabled, to compare counts.
        /// </summary>
        private List<UserRight> GetEnabledUserRights()
        {
            List<UserRight> list = new List<UserRight>();
            List<UserRight> availableRights = GetAvailableUserRights();

            for(int i = 0; i < availableRights.Count; i++)
            {
                if (availableRights[i].Enabled)
                {
                    list.Add(availableRights[i]);
                }
            }
            return list;
        }

        /// <summary>
        /// Sets Enabled on each available right. The list holds the same objects as the fields, so
        /// the container itself changes. Rights that are not available are left untouched.
        /// </summary>
        private void EnableAllUserRights(bool enabled = true) {
            List<UserRight> availableRights = GetAvailableUserRights();

            for (int i = 0; i < availableRights.Count; i++)
            {
                availableRights[i].Enabled = enabled;
            }

            // Notifications go out only after every right has its new value, so a handler that
            // reads any property sees the final state. Nothing is raised when no handler is
            // attached. The names are property names of this class, so a listener watching, for
            // example, Edit is told to re-read it. A new right property needs its name added here
            // to be announced after a bulk change.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Read"));
                PropertyChanged(this, new PropertyChangedEventArgs("Create"));
                PropertyChanged(this, new PropertyChangedEventArgs("Edit"));
                PropertyChanged(this, new PropertyChangedEventArgs("Delete"));
                PropertyChanged(this, new PropertyChangedEventArgs("Export"));
                PropertyChanged(this, new PropertyChangedEventArgs("ForceExport"));
                PropertyChanged(this, new PropertyChangedEventArgs("Inventory"));
                PropertyChanged(this, new PropertyChangedEventArgs("SendEmail"));
                PropertyChanged(this, new PropertyChangedEventArgs("SetToDefault"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReadAll"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReadAssignment"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReadOwn"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReadAll"));
                PropertyChanged(this, new PropertyChangedEventArgs("Administrate"));
                PropertyChanged(this, new PropertyChangedEventArgs("Archive"));
                PropertyChanged(this, new PropertyChangedEventArgs("Unarchive"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReadPurchasingPrices"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReadSellingPrices"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReadPrices"));
                PropertyChanged(this, new PropertyChangedEventArgs("Transfer"));
                PropertyChanged(this, new PropertyChangedEventArgs("ChangeStock"));
                PropertyChanged(this, new PropertyChangedEventArgs("CreateInvoice"));
                PropertyChanged(this, new PropertyChangedEventArgs("DeliveryRelease"));
                PropertyChanged(this, new PropertyChangedEventArgs("EarlyRentalDeliverySheet"));
                PropertyChanged(this, new PropertyChangedEventArgs("ProcessDiscount"));
                PropertyChanged(this, new PropertyChangedEventArgs("ForceArchive"));
                PropertyChanged(this, new PropertyChangedEventArgs("AuthorizeForEditing"));
                PropertyChanged(this, new PropertyChangedEventArgs("ArchiveFreeOfChargeConfirmations"));
                PropertyChanged(this, new PropertyChangedEventArgs("ChangeSerialStock"));
                PropertyChanged(this, new PropertyChangedEventArgs("ChangeProcessIdentifier"));
                PropertyChanged(this, new PropertyChangedEventArgs("Execute"));
                PropertyChanged(this, new PropertyChangedEventArgs("LimitRelease"));
                PropertyChanged(this, new PropertyChangedEventArgs("IgnoreDispo"));
                PropertyChanged(this, new PropertyChangedEventArgs("Copy"));
                PropertyChanged(this, new PropertyChangedEventArgs("Convert"));
                PropertyChanged(this, new PropertyChangedEventArgs("EditPositionsDuringDisposition"));
                PropertyChanged(this, new PropertyChangedEventArgs("ConfigurablePositions"));
                PropertyChanged(this, new PropertyChangedEventArgs("EditPositionSubGroups"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReadPositionSubGroupBudgets"));
                PropertyChanged(this, new PropertyChangedEventArgs("EditPositionSubGroupBudgets"));
                PropertyChanged(this, new PropertyChangedEventArgs("EditProcessTemplates"));
                PropertyChanged(this, new PropertyChangedEventArgs("EditProcessUser"));
                PropertyChanged(this, new PropertyChangedEventArgs("IgnoreProcessUser"));
                PropertyChanged(this, new PropertyChangedEventArgs("CheckArticleTranslation"));
                PropertyChanged(this, new PropertyChangedEventArgs("CheckFinancially"));
                PropertyChanged(this, new PropertyChangedEventArgs("CheckTechnically"));
                PropertyChanged(this, new PropertyChangedEventArgs("OrderRelease"));
                PropertyChanged(this, new PropertyChangedEventArgs("RequestRelease"));
                PropertyChanged(this, new PropertyChangedEventArgs("ResetPackedTransportPackageStatus"));
                PropertyChanged(this, new PropertyChangedEventArgs("PrintUnpackedTransportPackages"));
                PropertyChanged(this, new PropertyChangedEventArgs("EditShippedTransportProcess"));
                PropertyChanged(this, new PropertyChangedEventArgs("DeliveryDateIsLocked"));
                PropertyChanged(this, new PropertyChangedEventArgs("UseOrderTab"));
                PropertyChanged(this, new PropertyChangedEventArgs("UsePlanningTab"));
                PropertyChanged(this, new PropertyChangedEventArgs("UseSiteTransportTab"));
                PropertyChanged(this, new PropertyChangedEventArgs("UseWarehouseTab"));
                PropertyChanged(this, new PropertyChangedEventArgs("UseInstallationTab"));
                PropertyChanged(this, new PropertyChangedEventArgs("UseProcessTab"));
                PropertyChanged(this, new PropertyChangedEventArgs("PaymentRelease"));
                PropertyChanged(this, new PropertyChangedEventArgs("CreateProcessInvoiceDeliveryNote"));
                PropertyChanged(this, new PropertyChangedEventArgs("UseDetailedTabs"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReleasedForFAExport"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReleasedForStorageMonitors"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReleasedForInvoice"));
                PropertyChanged(this, new PropertyChangedEventArgs("UNNumber"));
                PropertyChanged(this, new PropertyChangedEventArgs("AcceptInstallationDate"));
                PropertyChanged(this, new PropertyChangedEventArgs("OverwriteMaximumDiscount"));
                PropertyChanged(this, new PropertyChangedEventArgs("ExcludeFromBalanceCalculation"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReleaseTimeSheet"));
                PropertyChanged(this, new PropertyChangedEventArgs("IgnoreOpenReminders"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReadSensitiveData"));
                PropertyChanged(this, new PropertyChangedEventArgs("WriteSensitiveData"));
                PropertyChanged(this, new PropertyChangedEventArgs("ResetDayFactors"));
                PropertyChanged(this, new PropertyChangedEventArgs("EditPositionPriceGroups"));
                PropertyChanged(this, new PropertyChangedEventArgs("EditPositionSinglePrice"));
                PropertyChanged(this, new PropertyChangedEventArgs("EditProcessProjectManager"));
                PropertyChanged(this, new PropertyChangedEventArgs("SetExportLock"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReleaseDeviceCheck"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReleaseForDispo"));
                PropertyChanged(this, new PropertyChangedEventArgs("DisposeRestrictedArticles"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReleaseAllVacationInquiries"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReleaseCrewGroupVacationInquiries"));
                PropertyChanged(this, new PropertyChangedEventArgs("ConvertVacationInquiries"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReleasedForConfirmation"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReleasedForOrder"));
                PropertyChanged(this, new PropertyChangedEventArgs("FreeArticleReceival"));
                PropertyChanged(this, new PropertyChangedEventArgs("PostEditCostCenters"));
                PropertyChanged(this, new PropertyChangedEventArgs("SaveProcessCustomer"));
                PropertyChanged(this, new PropertyChangedEventArgs("ExportTechnician"));
            }
        }

        /// <summary>
        /// These are accessors over the right fields. Setters raise no PropertyChanged, and a
        /// replacement whose Index is negative drops out of GetAvailableUserRights. A null
        /// replacement makes that method throw NullReferenceException when it reads Index. History,
        /// Administration, Reminder, NoticeCategory and ReminderCategory leave Read at the default.
        /// </summary>
        public UserRight Read
        {
            get
            {
                return _read;
            }
            set
            {
                _read = value;
            }
        }

        /// <summary>
        /// Self, History, Dashboard, Administration and Cockpit leave this at the default, and
        /// every other container assigns it.
        /// </summary>
        public UserRight Create
        {
            get
            {
                return _create;
            }
            set
            {
                _create = value;
            }
        }

        /// <summary>
        /// The same five containers plus WorkUnit leave this at the default. InstallationProperty
        /// assigns it at 462, apart from its other rights.
        /// </summary>
        public UserRight Edit
        {
            get
            {
                return _edit;
            }
            set
            {
                _edit = value;
            }
        }

        /// <summary>
        /// Self, History, Dashboard, Administration and Cockpit leave this at the default.
        /// </summary>
        public UserRight Delete
        {
            get
            {
                return _delete;
            }
            set
            {
                _delete = value;
            }
        }

        /// <summary>
        /// Assigned by Customer, Supplier, Article, Process, Crew, Transport,
        /// WarehouseStoragePlace, ZipCode, DeviceCheckProtocol, BookEntry, TransportProcess,
        /// CashBook, TimeTracking, DeviceMovement and ProcessProject.
        /// </summary>
        public UserRight Export
        {
            get
            {
                return _export;
            }
            set
            {
                _export = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 163. It is separate from Process's plain EXPORT at 21.
        /// </summary>
        public UserRight ForceExport
        {
            get
            {
                return _forceExport;
            }
            set
            {
                _forceExport = value;
            }
        }

        /// <summary>
        /// Only Article assigns this, at 16.
        /// </summary>
        public UserRight Inventory
        {
            get
            {
                return _inventory;
            }
            set
            {
                _inventory = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 22.
        /// </summary>
        public UserRight SendEmail
        {
            get
            {
                return _sendEmail;
            }
            set
            {
                _sendEmail = value;
            }
        }

        /// <summary>
        /// Only DayFactor assigns this, at 101.
        /// </summary>
        public UserRight SetToDefault
        {
            get
            {
                return _setToDefault;
            }
            set
            {
                _setToDefault = value;
            }
        }

        /// <summary>
        /// Assigned by History (104), Reminder (159), Cockpit (521) and PrintServer (531).
        /// </summary>
        public UserRight ReadAll
        {
            get
            {
                return _readAll;
            }
            set
            {
                _readAll = value;
            }
        }

        /// <summary>
        /// Assigned by History (105) and Reminder (157).
        /// </summary>
        public UserRight ReadOwn
        {
            get
            {
                return _readOwn;
            }
            set
            {
                _readOwn = value;
            }
        }

        /// <summary>
        /// Assigned by Reminder (158) and Cockpit (520).
        /// </summary>
        public UserRight ReadAssignment
        {
            get
            {
                return _readAssignment;
            }
            set
            {
                _readAssignment = value;
            }
        }

        /// <summary>
        /// Assigned by Administration (123), TimeTracking (338) and Transport (466).
        /// </summary>
        public UserRight Administrate
        {
            get
            {
                return _administrate;
            }
            set
            {
                _administrate = value;
            }
        }

        /// <summary>
        /// Assigned by Process (128), Article (151), ProcessProject (456), Crew (476) and Transport
        /// (477).
        /// </summary>
        public UserRight Archive
        {
            get
            {
                return _archive;
            }
            set
            {
                _archive = value;
            }
        }

        /// <summary>
        /// Assigned by Process (129), Article (152) and ProcessProject (457).
        /// </summary>
        public UserRight Unarchive
        {
            get
            {
                return _unarchive;
            }
            set
            {
                _unarchive = value;
            }
        }

        /// <summary>
        /// Only Article assigns this, at 130. It is separate from the selling-price right at 131.
        /// </summary>
        public UserRight ReadPurchasingPrices
        {
            get
            {
                return _readPurchasingPrices;
            }
            set
            {
                _readPurchasingPrices = value;
            }
        }

        /// <summary>
        /// Only Article assigns this, at 131.
        /// </summary>
        public UserRight ReadSellingPrices
        {
            get
            {
                return _readSellingPrices;
            }
            set
            {
                _readSellingPrices = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 132. Article's prices use the two separate rights above
        /// instead.
        /// </summary>
        public UserRight ReadPrices
        {
            get
            {
                return _readPrices;
            }
            set
            {
                _readPrices = value;
            }
        }

        /// <summary>
        /// Only Article assigns this, at 164.
        /// </summary>
        public UserRight ChangeStock
        {
            get
            {
                return _changeStock;
            }
            set
            {
                _changeStock = value;
            }
        }

        /// <summary>
        /// Only Article assigns this, at 165.
        /// </summary>
        public UserRight Transfer
        {
            get
            {
                return _transfer;
            }
            set
            {
                _transfer = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 179.
        /// </summary>
        public UserRight CreateInvoice
        {
            get
            {
                return _createInvoice;
            }
            set
            {
                _createInvoice = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 180.
        /// </summary>
        public UserRight DeliveryRelease
        {
            get
            {
                return _deliveryRelease;
            }
            set
            {
                _deliveryRelease = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 181.
        /// </summary>
        public UserRight EarlyRentalDeliverySheet
        {
            get
            {
                return _earlyRentalDeliverySheet;
            }
            set
            {
                _earlyRentalDeliverySheet = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 182, under the name PROCESSDISCOUNT.
        /// </summary>
        public UserRight ProcessDiscount
        {
            get
            {
                return _processDiscount;
            }
            set
            {
                _processDiscount = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 183.
        /// </summary>
        public UserRight ForceArchive
        {
            get
            {
                return _forceArchive;
            }
            set
            {
                _forceArchive = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 184.
        /// </summary>
        public UserRight AuthorizeForEditing
        {
            get
            {
                return _authorizeForEditing;
            }
            set
            {
                _authorizeForEditing = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 194.
        /// </summary>
        public UserRight ArchiveFreeOfChargeConfirmations
        {
            get
            {
                return _archiveFreeOfChargeConfirmations;
            }
            set
            {
                _archiveFreeOfChargeConfirmations = value;
            }
        }

        /// <summary>
        /// Only Article assigns this, at 218. It is separate from CHANGE_STOCK at 164.
        /// </summary>
        public UserRight ChangeSerialStock
        {
            get
            {
                return _changeSerialStock;
            }
            set
            {
                _changeSerialStock = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 255.
        /// </summary>
        public UserRight ChangeProcessIdentifier
        {
            get
            {
                return _changeProcessIdentifier;
            }
            set
            {
                _changeProcessIdentifier = value;
            }
        }

        /// <summary>
        /// Assigned by ScheduledTask (185) and PrintServer (530).
        /// </summary>
        public UserRight Execute
        {
            get
            {
                return _execute;
            }
            set
            {
                _execute = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 200.
        /// </summary>
        public UserRight LimitRelease
        {
            get
            {
                return _limitRelease;
            }
            set
            {
                _limitRelease = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 312. GetAvailableUserRights lists it after UseProcessTab.
        /// </summary>
        public UserRight PaymentRelease
        {
            get
            {
                return _paymentRelease;
            }
            set
            {
                _paymentRelease = value;
            }
        }


        /// <summary>
        /// Only Process assigns this, at 195.
        /// </summary>
        public UserRight IgnoreDispo
        {
            get
            {
                return _ignoreDispo;
            }
            set
            {
                _ignoreDispo = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 228.
        /// </summary>
        public UserRight Copy
        {
            get
            {
                return _copy;
            }
            set
            {
                _copy = value;
            }
        }

        /// <summary>
        /// Assigned by Process (229) and ProcessProject (469).
        /// </summary>
        public UserRight Convert
        {
            get
            {
                return _convert;
            }
            set
            {
                _convert = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 230.
        /// </summary>
        public UserRight EditPositionsDuringDisposition
        {
            get
            {
                return _editPositionsDuringDisposition;
            }
            set
            {
                _editPositionsDuringDisposition = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 227, one below Copy's 228.
        /// </summary>
        public UserRight ConfigurablePositions
        {
            get
            {
                return _configurablePositions;
            }
            set
            {
                _configurablePositions = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 256.
        /// </summary>
        public UserRight EditPositionSubGroups
        {
            get
            {
                return _editPositionSubGroups;
            }
            set
            {
                _editPositionSubGroups = value;
            }
        }
        /// <summary>
        /// Only Process assigns this, at 257.
        /// </summary>
        public UserRight ReadPositionSubGroupBudgets
        {
            get
            {
                return _readPositionSubGroupBudgets;
            }
            set
            {
                _readPositionSubGroupBudgets = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 258.
        /// </summary>
        public UserRight EditPositionSubGroupBudgets
        {
            get
            {
                return _editPositionSubGroupBudgets;
            }
            set
            {
                _editPositionSubGroupBudgets = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 259.
        /// </summary>
        public UserRight EditProcessTemplates
        {
            get
            {
                return _editProcessTemplates;
            }
            set
            {
                _editProcessTemplates = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 260.
        /// </summary>
        public UserRight EditProcessUser
        {
            get
            {
                return _editProcessUser;
            }
            set
            {
                _editProcessUser = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 261.
        /// </summary>
        public UserRight IgnoreProcessUser
        {
            get
            {
                return _ignoreProcessUser;
            }
            set
            {
                _ignoreProcessUser = value;
            }
        }

        /// <summary>
        /// Only Article assigns this, at 266, named by the CHECKARTICLETRANSLATION constant.
        /// </summary>
        public UserRight CheckArticleTranslation
        {
            get
            {
                return _checkArticleTranslation;
            }
            set
            {
                _checkArticleTranslation = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 336.
        /// </summary>
        public UserRight CreateProcessInvoiceDeliveryNote
        {
            get
            {
                return _createProcessInvoiceDeliveryNote;
            }

            set
            {
                _createProcessInvoiceDeliveryNote = value;
            }
        }

        /// <summary>
        /// Assigned by Supplier (268) and Process (303).
        /// </summary>
        public UserRight CheckTechnically
        {
            get
            {
                return _checkTechnically;
            }

            set
            {
                _checkTechnically = value;
            }
        }

        /// <summary>
        /// Assigned by Supplier (267) and Process (302).
        /// </summary>
        public UserRight CheckFinancially
        {
            get
            {
                return _checkFinancially;
            }

            set
            {
                _checkFinancially = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 269.
        /// </summary>
        public UserRight OrderRelease
        {
            get
            {
                return _orderRelease;
            }

            set
            {
                _orderRelease = value;
            }
        }
        /// <summary>
        /// Only Process assigns this, at 297.
        /// </summary>
        public UserRight RequestRelease
        {
            get
            {
                return _requestRelease;
            }

            set
            {
                _requestRelease = value;
            }
        }
        /// <summary>
        /// Only TransportProcess assigns this, at 279.
        /// </summary>
        public UserRight PrintUnpackedTransportPackages
        {
            get
            {
                return _printUnpackedTransportPackages;
            }

            set
            {
                _printUnpackedTransportPackages = value;
            }
        }

        /// <summary>
        /// Only TransportProcess assigns this, at 280.
        /// </summary>
        public UserRight ResetPackedTransportPackageStatus
        {
            get
            {
                return _resetPackedTransportPackageStatus;
            }

            set
            {
                _resetPackedTransportPackageStatus = value;
            }
        }

        /// <summary>
        /// Only TransportProcess assigns this, at 496.
        /// </summary>
        public UserRight EditShippedTransportProcess
        {
            get
            {
                return _editShippedTransportProcess;
            }
            set
            {
                _editShippedTransportProcess = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 296, and the right is created under the name
        /// UNLOCKDELIVERYDATE.
        /// </summary>
        public UserRight DeliveryDateIsLocked
        {
            get
            {
                return _deliveryDateIsLocked;
            }
            set
            {
                _deliveryDateIsLocked = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 299.
        /// </summary>
        public UserRight UsePlanningTab
        {
            get
            {
                return _usePlanningTab;
            }
            set
            {
                _usePlanningTab = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 298.
        /// </summary>
        public UserRight UseOrderTab
        {
            get
            {
                return _useOrderTab;
            }
            set
            {
                _useOrderTab = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 300, under the name USESITETRANPORTTAB as written.
        /// </summary>
        public UserRight UseSiteTransportTab
        {
            get
            {
                return _useSiteTransportTab;
            }
            set
            {
                _useSiteTransportTab = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 301.
        /// </summary>
        public UserRight UseWarehouseTab
        {
            get
            {
                return _useWarehouseTab;
            }
            set
            {
                _useWarehouseTab = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 318, under the name
        /// ACCEPTSUGGESTEDPLANNEDINSTALLATIONDATE.
        /// </summary>
        public UserRight AcceptInstallationDate
        {
            get
            {
                return _acceptInstallationDate;
            }
            set
            {
                _acceptInstallationDate = value;
            }
        }

        /// <summary>
        /// This property is backed by _alloweditpositionaccount, which only Process assigns, at
        /// 335.
        /// </summary>
        public UserRight AllowEditPositionAccount
        {
            get
            {
                return _alloweditpositionaccount;
            }
            set
            {
                _alloweditpositionaccount = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 345.
        /// </summary>
        public UserRight OverwriteMaximumDiscount
        {
            get
            {
                return _overwriteMaximumDiscount;
            }
            set
            {
                _overwriteMaximumDiscount = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 344.
        /// </summary>
        public UserRight ExcludeFromBalanceCalculation
        {
            get
            {
                return _excludeFromBalanceCalculation;
            }
            set
            {
                _excludeFromBalanceCalculation = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 307.
        /// </summary>
        public UserRight UseInstallationTab
        {
            get
            {
                return _useInstallationTab;
            }
            set
            {
                _useInstallationTab = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 320, with preset passed as true.
        /// </summary>
        public UserRight UseProcessTab
        {
            get
            {
                return _useProcessTab;
            }
            set
            {
                _useProcessTab = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 337.
        /// </summary>
        public UserRight UseDetailedTabs
        {
            get
            {
                return _useDetailedTabs;
            }
            set
            {
                _useDetailedTabs = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 343.
        /// </summary>
        public UserRight ReleasedForFAExport
        {
            get
            {
                return _releasedForFAExport;
            }
            set
            {
                _releasedForFAExport = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 510. The backing field is public, so code can also replace
        /// the right without going through this setter.
        /// </summary>
        public UserRight ReleasedForStorageMonitors
        {
            get
            {
                return _releasedForStorageMonitors;
            }
            set
            {
                _releasedForStorageMonitors = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 364. Its backing field is public as well.
        /// </summary>
        public UserRight ReleasedForInvoice
        {
            get
            {
                return _releasedForInvoice;
            }
            set
            {
                _releasedForInvoice = value;
            }
        }

        /// <summary>
        /// This property is backed by _uNNumbers, which no block in the static constructor assigns.
        /// </summary>
        public UserRight UNNumber
        {
            get
            {
                return _uNNumbers;
            }
            set
            {
                _uNNumbers = value;
            }
        }

        /// <summary>
        /// Only TimeTracking assigns this, at 346.
        /// </summary>
        public UserRight ReleaseTimeSheet
        {
            get
            {
                return _releaseTimeSheet;
            }
            set
            {
                _releaseTimeSheet = value;
            }
        }

        /// <summary>
        /// Only TimeTracking assigns this, at 347.
        /// </summary>
        public UserRight IgnoreOpenReminders
        {
            get
            {
                return _ignoreOpenReminders;
            }
            set
            {
                _ignoreOpenReminders = value;
            }
        }

        /// <summary>
        /// Only Crew assigns this, at 365.
        /// </summary>
        public UserRight ReadSensitiveData
        {
            get
            {
                return _readSensitiveData;
            }

            set
            {
                _readSensitiveData = value;
            }
        }

        /// <summary>
        /// Only Crew assigns this, at 366.
        /// </summary>
        public UserRight WriteSensitiveData
        {
            get
            {
                return _writeSensitiveData;
            }

            set
            {
                _writeSensitiveData = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 367. It is separate from DayFactor's SetToDefault at 101.
        /// </summary>
        public UserRight ResetDayFactors
        {
            get
            {
                return _resetDayFactors;
            }

            set
            {
                _resetDayFactors = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 401, with preset passed as true.
        /// </summary>
        public UserRight EditPositionPriceGroups
        {
            get
            {
                return _editPositionPriceGroups;
            }
            set
            {
                _editPositionPriceGroups = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 402, with preset passed as true.
        /// </summary>
        public UserRight EditPositionSinglePrice
        {
            get
            {
                return _editPositionSinglePrice;
            }
            set
            {
                _editPositionSinglePrice = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 403.
        /// </summary>
        public UserRight EditProcessProjectManager
        {
            get
            {
                return _editProcessProjectManager;
            }
            set
            {
                _editProcessProjectManager = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 407.
        /// </summary>
        public UserRight SetExportLock
        {
            get
            {
                return _setExportLock;
            }
            set
            {
                _setExportLock = value;
            }
        }

        /// <summary>
        /// Only DeviceCheckProtocol assigns this, at 413.
        /// </summary>
        public UserRight ReleaseDeviceCheck
        {
            get
            {
                return _releaseDeviceCheck;
            }
            set
            {
                _releaseDeviceCheck = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 426.
        /// </summary>
        public UserRight ReleaseForDispo
        {
            get
            {
                return _releaseForDispo;
            }
            set
            {
                _releaseForDispo = value;
            }
        }

        /// <summary>
        /// Only Article assigns this, at 435.
        /// </summary>
        public UserRight DisposeRestrictedArticles
        {
            get
            {
                return _disposeRestrictedArticles;
            }
            set
            {
                _disposeRestrictedArticles = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 463.
        /// </summary>
        public UserRight ReleaseAllVacationInquiries
        {
            get
            {
                return _releaseAllVacationInquiries;
            }
            set
            {
                _releaseAllVacationInquiries = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 464.
        /// </summary>
        public UserRight ReleaseCrewGroupVacationInquiries
        {
            get
            {
                return _releaseCrewGroupVacationInquiries;
            }
            set
            {
                _releaseCrewGroupVacationInquiries = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 465.
        /// </summary>
        public UserRight ConvertVacationInquiries
        {
            get
            {
                return _convertVacationInquiries;
            }
            set
            {
                _convertVacationInquiries = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 470.
        /// </summary>
        public UserRight ReleasedForConfirmation
        {
            get
            {
                return _releasedForConfirmation;
            }
            set
            {
                _releasedForConfirmation = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 479.
        /// </summary>
        public UserRight ReleasedForOrder
        {
            get
            {
                return _releasedForOrder;
            }
            set
            {
                _releasedForOrder = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 471.
        /// </summary>
        public UserRight FreeArticleReceival
        {
            get
            {
                return _freeArticleReceival;
            }
            set
            {
                _freeArticleReceival = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 478.
        /// </summary>
        public UserRight PostEditCostCenters
        {
            get
            {
                return _postEditCostCenters;
            }
            set
            {
                _postEditCostCenters = value;
            }
        }

        /// <summary>
        /// Only Process assigns this, at 519.
        /// </summary>
        public UserRight SaveProcessCustomer
        {
            get
            {
                return _saveProcessCustomer;
            }
            set
            {
                _saveProcessCustomer = value;
            }
        }

        /// <summary>
        /// Only Crew assigns this, at 540, the largest index in the static constructor.
        /// </summary>
        public UserRight ExportTechnician
        {
            get
            {
                return _exportTechnician;
            }
            set
            {
                _exportTechnician = value;
            }
        }


        /// <summary>
        /// Returns the translated label, so wherever a container is turned into a string,
        /// DisplayName is what appears.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        #region INotifyPropertyChanged implementation

        /// <summary>
        /// In this class, only EnableAllUserRights and ExecutePropertyChangedEventHandlerForKey
        /// raise this event; the property setters do not.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Reports whether at least one handler is attached.
        /// </summary>
        public Boolean PropertyChangedEventHandlerIsNotNull()
        {
            return (PropertyChanged != null);
        }

        /// <summary>
        /// Raises PropertyChanged for whatever name the caller passes and does nothing when no
        /// handler is attached. For example, code that changed Read.Enabled directly can pass
        /// "ContainerEnabled" so that listeners re-read the aggregate.
        /// </summary>
        public void ExecutePropertyChangedEventHandlerForKey(String key)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(key));
            }
        }

        #endregion

    }
}
