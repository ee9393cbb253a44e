/*
 * Defines a fixed set of translatable history participator kinds. Each kind is one shared instance
 * that pairs a string key, a number and a display name. The static constructor builds every
 * instance once and reads the display text from the translation collection of
 * Configuration.Instance, so that configuration must be ready before this class is first touched.
 * GetTypes takes the registered list from StaticTranslatableEnumCollection and narrows it with
 * every delegate attached to Filter. Both GetType overloads scan that filtered list and return the
 * first match or null, and ParticipatorTypeFromPersonType maps a PersonType to a key and resolves
 * it through the string lookup, so the filters apply there too.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;
using System.Linq;


namespace IxriNo.DataWarehouse.Models.Enum
{
    #region HistoryParticipatorType
    /// <summary>
    /// Each instance carries a Value key taken from the constants below, a NumericValue and a
    /// translated DisplayName. The lookups match on those contents, not on object identity. If two
    /// instances shared a key or a number, GetType would only ever return whichever one comes first
    /// in the list, so both must stay unique when entries are added.
    /// </summary>
    public class HistoryParticipatorType : TranslatableEnum
    {
        #region Properties
        /// <summary>
        /// These constants are the texts stored as Value. GetType(configuration, string) compares
        /// them with ==, which is ordinal and case-sensitive, so callers should pass the constant
        /// itself rather than retyping its text. Because they are const, their text is copied into
        /// any assembly that uses them at compile time.
        /// </summary>
        public const string UNDEFINED = "UNDEFINED";
        public const string PROJECT = "PROJECT";
        public const string PROCESS = "PROCESS";
        public const string OFFER = "OFFER";
        public const string ORDERCONFIRMATION = "ORDERCONFIRMATION";
        public const string PROFORMAINVOICE = "PROFORMAINVOICE";
        public const string INVOICE = "INVOICE";
        public const string DELIVERYNOTE = "DELIVERYNOTE";
        public const string RETURNDELIVERY = "RETURNDELIVERY";
        public const string CREDITNOTE = "CREDITNOTE";
        public const string REMINDER = "REMINDER";
        public const string EMAIL = "EMAIL";
        /// <summary>
        /// The order of these constants has no effect at run time. Each instance's number is set on
        /// its own in the static constructor, so reordering or inserting constants here changes no
        /// lookup.
        /// </summary>
        public const string PRODUCTIONTYPE = "PRODUCTIONTYPE";
        public const string TAX = "TAX";
        public const string PAYMENT = "PAYMENT";
        public const string TERMS = "TERMS";
        public const string SHIPPING = "SHIPPING";
        public const string DEPRECIATION = "DEPRECIATION";
        public const string ACCOUNT = "ACCOUNT";
        public const string DAYFACTOR = "DAYFACTOR";
        public const string RENTALSCALE = "RENTALSCALE";
        public const string INCOMINGINVOICE = "INCOMINGINVOICE";
        public const string INCOMINGCREDITNOTE = "INCOMINGCREDITNOTE";
        public const string TIMETRACKING = "TIMETRACKING";
        public const string CANCELLEDINVOICE = "CANCELLEDINVOICE";
        public const string CANCELLEDCREDITNOTE = "CANCELLEDCREDITNOTE";
        public const string CANCELLEDINCOMINGINVOICE = "CANCELLEDINCOMINGINVOICE";
        public const string CANCELLEDINCOMINGCREDITNOTE = "CANCELLEDINCOMINGCREDITNOTE";
        public const string PERSONGROUP = "PERSONGROUP";
        public const string TITLE = "TITLE";
        public const string PERSONUNKNOWN = "PERSONUNKNOWN";
        public const string CUSTOMER = "CUSTOMER";
        public const string SUPPLIER = "SUPPLIER";
        public const string CREW = "CREW";
        public const string HIRESTATUS = "HIRESTATUS";
        /// <summary>
        /// The text of this constant is "CREWSKILLS". A string lookup with "CREWSKILL" finds
        /// nothing, while GetType(configuration, HistoryParticipatorType.CREWSKILL) returns
        /// CrewSkill, whose number is 25.
        /// </summary>
        public const string CREWSKILL = "CREWSKILLS";
        public const string TRANSPORT = "TRANSPORT";
        public const string TRANSPORTLICENSE = "TRANSPORTLICENSE";
        public const string TRANSPORTTYPE = "TRANSPORTTYPE";
        public const string AGENT = "AGENT";
        public const string TEXTBLOCK = "TEXTBLOCK";
        public const string TEMPLATE = "TEMPLATE";
        public const string INVENTORY = "INVENTORY";
        public const string ARTICLEGROUP = "ARTICLEGROUP";
        public const string AVAILABILITYGROUP = "AVAILABILITYGROUP";
        public const string ARTICLE = "ARTICLE";
        public const string ARTICLESUMMARY = "ARTICLESUMMARY";
        public const string INQUIRY = "INQUIRY";
        public const string ORDER = "ORDER";
        /// <summary>
        /// The key text is all capitals, "RELI", even though the matching field is spelled ReLi.
        /// Only the capitalised text matches in the case-sensitive string lookup.
        /// </summary>
        public const string RELI = "RELI";
        public const string POSITION = "POSITION";
        public const string WAREHOUSE = "WAREHOUSE";
        public const string WAREHOUSESTORAGEPLACE = "WAREHOUSESTORAGEPLACE";
        public const string SALUTATION = "SALUTATION";
        public const string BANKACCOUNT = "BANKACCOUNT";
        public const string SETTINGS = "SETTINGS";
        public const string SERIAL = "SERIAL";
        public const string REPORT = "REPORT";
        public const string EXPENDITURE = "EXPENDITURE";
        public const string ZIPCODE = "ZIPCODE";
        public const string ASSIGNMENT = "ASSIGNMENT";
        public const string TEXTBLOCKGROUP = "TEXTBLOCKGROUP";
        public const string ARTICLECONDITION = "ARTICLECONDITION";
        public const string ARTICLECONDITIONPROPERTY = "ARTICLECONDITIONPROPERTY";
        public const string ARTICLECONDITIONTEMPLATE = "ARTICLECONDITIONTEMPLATE";
        public const string SCHEDULEDTASK = "SCHEDULEDTASK";
        public const string FILEEXPORTSETTINGS = "FILEEXPORTSETTINGS";
        public const string PERSONSYNCHRONIZERELATION = "PERSONSYNCHRONIZERELATION";
        public const string PERSONADDRESSRELATION = "PERSONADDRESSRELATION";
        public const string PERSONCONTACTRELATION = "PERSONCONTACTRELATION";
        public const string PERSONDEFAULTADDRESS = "PERSONDEFAULTADDRESS";
        public const string PROPERTY = "PROPERTY";
        public const string PROPERTYGROUP = "PROPERTYGROUP";
        public const string DEVICECHECKTEMPLATE = "DEVICECHECKTEMPLATE";
        public const string DEVICECHECKPROTOCOL = "DEVICECHECKPROTOCOL";
        public const string PROCESSTERMSEXPORTSETTINGS = "PROCESSTERMSEXPORTSETTINGS";
        public const string SPECIALPRICE = "SPECIALPRICE";
        public const string COUNTY = "COUNTY";
        public const string HOLIDAY = "HOLIDAY";
        public const string COSTCENTER = "COSTCENTER";
        public const string BOOKENTRY = "BOOKENTRY";
        public const string NEWSLETTERCAMPAIGN = "NEWSLETTERCAMPAIGN";
        public const string NEWSLETTER = "NEWSLETTER";
        public const string NEWSLETTERBLACKLISTENTRY = "NEWSLETTERBLACKLISTENTRY";
        public const string SERVICEMODELTYPE = "SERVICEMODELTYPE";
        public const string SERVICEMODELERRORSOLUTION = "SERVICEMODELERRORSOLUTION";
        public const string PERSONUSERGROUP = "PERSONUSERGROUP";
        public const string USERINTERFACEPERSONUSERGROUPRESTRICTION = "USERINTERFACEPERSONUSERGROUPRESTRICTION";
        public const string LANGUAGEITEM = "LANGUAGEITEM";
        /// <summary>
        /// Unlike the other constants, this one holds "Language" in mixed case. The string
        /// comparison is case-sensitive, so "LANGUAGE" in capitals does not find the Language
        /// instance. The static constructor also passes this same constant as the translation key.
        /// </summary>
        public const string LANGUAGE = "Language";
        public const string REQUIREDDOCUMENTDEFINITIONGROUP = "REQUIREDDOCUMENTDEFINITIONGROUP";
        public const string REQUIREDDOCUMENTDEFINITION = "REQUIREDDOCUMENTDEFINITION";
        public const string EXCHANGERATE = "EXCHANGERATE";
        public const string TRADE = "TRADE";
        public const string PROCESSEXPORTCONFIGURATION = "PROCESSEXPORTCONFIGURATION";
        public const string TRANSPORTPACKAGETEMPLATE = "TRANSPORTPACKAGETEMPLATE";
        public const string TRANSPORTPROCESS = "TRANSPORTPROCESS";
        /// <summary>
        /// The text here differs from the field name, so only this constant's own text finds
        /// TransportShipment through the string lookup. Text built from the field name would return
        /// null.
        /// </summary>
        public const string TRANSPORTSHIPMENT = "TRANSPOTSHIPMENT";
        public const string TRANSPORTPACKAGE = "TRANSPORTPACKAGE";
        public const string TRANSPORTEXPORTSETTINGSTEMPLATE = "TRANSPORTEXPORTSETTINGSTEMPLATE";
        public const string TRANSPORTEXPORTSETTINGSWAREHOUSESHIPPINGDURATION = "TRANSPORTEXPORTSETTINGSWAREHOUSESHIPPINGDURATION";
        public const string TRANSPORTPROCESSTYPE = "TRANSPORTPROCESSTYPE";
        public const string TRANSPORTSHIPMENTDURATION = "TRANSPORTSHIPMENTDURATION";
        public const string TRANSPORTSHIPPINGTYPE = "TRANSPORTSHIPPINGTYPE";
        public const string INSTALLATIONPROPERTY = "INSTALLATIONPROPERTY";
        public const string SUPPLY = "SUPPLY";
        public const string CASHBOOK = "CASHBOOK";
        public const string REGULARCOST = "REGULARCOST";
        public const string CHANGELOG = "CHANGELOG";
        public const string VENUE = "VENUE";
        public const string PROJECTFEESCALE = "PROJECTFEESCALE";
        public const string SUBGROUPTEMPLATE = "SUBGROUPTEMPLATE";
        public const string PROCESSSHIPPINGSTATUS = "PROCESSSHIPPINGSTATUS";
        public const string EXAMINATIONDATEGROUP = "EXAMINATIONDATEGROUP";
        public const string PATCHWARNING = "PATCHWARNING";
        public const string DEVICEMOVEMENT = "DEVICEMOVEMENT";
        public const string RELEASEGROUP = "RELEASEGROUP";
        public const string CYCLEPROCESS = "CYCLEPROCESS";
        public const string MAILACCOUNT = "MAILACCOUNT";
        public const string DUNNINGSETTING = "DUNNINGSETTING";
        public const string CANCELLATIONREASON = "CANCELLATIONREASON";
        public const string COMPETITOR = "COMPETITOR";
        /// <summary>
        /// SMTP is used twice: as the Value of the Smtp instance and as the key passed to
        /// GetTranslation for its display name. Changing its text therefore changes both the lookup
        /// key and the displayed text.
        /// </summary>
        public const string SMTP = "SMTP";
        public const string WEBSHOPGROUP = "WEBSHOPGROUP";
        public const string ARTICLESELECTIONGROUP = "ARTICLESELECTIONGROUP";
        public const string LEGALFORM = "LEGALFORM";
        public const string DEPARTMENT = "DEPARTMENT";
        public const string PRIORITY = "PRIORITY";
        public const string PROCESSPROJECT = "PROCESSPROJECT";
        public const string PROCESSPROJECTTYPE = "PROCESSPROJECTTYPE";
        public const string TIMETABLECATEGORY = "TIMETABLECATEGORY";
        public const string EUROPEANVATINFORMATIONCHECK = "EUROPEANVATINFORMATIONCHECK";
        public const string INSURANCE = "INSURANCE";
        public const string UTILIZATION = "UTILIZATION";
        public const string ARTICLEINSTANCE = "ARTICLEINSTANCE";
        public const string TIMETABLETEMPLATE = "TIMETABLETEMPLATE";
        public const string BASKET = "BASKET";
        public const string PERSONSTATUS = "PERSONSTATUS";
        public const string GENERICNUMBER = "GENERICNUMBER";
        public const string TURNOVERGROUP = "TURNOVERGROUP";
        public const string NOTICECATEGORY = "NOTICECATEGORY";
        public const string REMINDERCATEGORY = "REMINDERCATEGORY";
        public const string GENERICTEXTVARIABLE = "GENERICTEXTVARIABLE";
        public const string TIMETRACKINGPRESET = "TIMETRACKINGPRESET";
        public const string PRINTSERVER = "PRINTSERVER";
        public const string TIMETRACKINGPRESETTEMPLATE = "TIMETRACKINGPRESETTEMPLATE";
        public const string SECURITYDEPOSITRATE = "SECURITYDEPOSITRATE";
        public const string CONTRACT = "CONTRACT";
        public const string WORKINGTIMEMODELTEMPLATE = "WORKINGTIMEMODELTEMPLATE";

        /// <summary>
        /// Hides the base class member of the same name with a predicate typed for this class.
        /// Several predicates may be attached with +=. GetTypes applies them one by one, so an
        /// instance survives only if every attached predicate returns true. The starting value,
        /// null, means no narrowing. Being static, it affects every caller of GetTypes, both
        /// GetType overloads and ParticipatorTypeFromPersonType in the whole process, so attaching
        /// a predicate hides those instances from all of them.
        /// </summary>
        public new static Func<HistoryParticipatorType, bool> Filter = null;

        /// <summary>
        /// Each public static field below holds one shared instance built in the static
        /// constructor. The runtime runs that constructor before any static member is first used,
        /// so callers see them already filled. Code can compare against these fields, such as
        /// Invoice or Customer, instead of looking entries up by text or number.
        /// </summary>
        public static HistoryParticipatorType Undefined;
        public static HistoryParticipatorType Offer;
        public static HistoryParticipatorType OrderConfirmation;
        public static HistoryParticipatorType ProFormaInvoice;
        public static HistoryParticipatorType Invoice;
        public static HistoryParticipatorType DeliveryNote;
        public static HistoryParticipatorType ReturnDelivery;
        public static HistoryParticipatorType CreditNote;
        public static HistoryParticipatorType Reminder;
        public static HistoryParticipatorType Email;
        public static HistoryParticipatorType ProductionType;
        public static HistoryParticipatorType Tax;
        public static HistoryParticipatorType Payment;
        public static HistoryParticipatorType Terms;
        public static HistoryParticipatorType Shipping;
        public static HistoryParticipatorType Depreciation;
        public static HistoryParticipatorType Account;

        /// <summary>
        /// The order in which these fields are declared differs from the order of their numbers.
        /// Neither order is used by the lookups, which scan whatever list
        /// StaticTranslatableEnumCollection returns.
        /// </summary>
        public static HistoryParticipatorType PersonGroup;
        public static HistoryParticipatorType Title;
        public static HistoryParticipatorType PersonUnknown;
        public static HistoryParticipatorType Customer;
        public static HistoryParticipatorType Supplier;
        public static HistoryParticipatorType Crew;
        public static HistoryParticipatorType HireStatus;
        public static HistoryParticipatorType CrewSkill;
        public static HistoryParticipatorType Transport;
        public static HistoryParticipatorType TransportLicense;
        public static HistoryParticipatorType TransportType;
        public static HistoryParticipatorType Agent;

        /// <summary>
        /// Fields for stored objects and settings kinds. Their numbers start at 30 with TextBlock,
        /// and each gets its number from the static constructor, not from its position here.
        /// </summary>
        public static HistoryParticipatorType TextBlock;
        public static HistoryParticipatorType ArticleGroup;
        public static HistoryParticipatorType DayFactor;
        public static HistoryParticipatorType Process;
        public static HistoryParticipatorType Template;
        public static HistoryParticipatorType Project;
        public static HistoryParticipatorType Article;
        public static HistoryParticipatorType Inventory;
        public static HistoryParticipatorType Inquiry;
        public static HistoryParticipatorType Order;
        public static HistoryParticipatorType ReLi;
        public static HistoryParticipatorType Position;
        public static HistoryParticipatorType Warehouse;
        public static HistoryParticipatorType WarehouseStoragePlace;
        public static HistoryParticipatorType Salutation;
        public static HistoryParticipatorType ArticleSummary;
        public static HistoryParticipatorType BankAccount;
        public static HistoryParticipatorType Settings;
        public static HistoryParticipatorType Serial;
        public static HistoryParticipatorType Report;
        public static HistoryParticipatorType Expenditure;
        public static HistoryParticipatorType ZipCode;
        public static HistoryParticipatorType Assignment;
        public static HistoryParticipatorType TextBlockGroup;
        public static HistoryParticipatorType ArticleCondition;
        public static HistoryParticipatorType ArticleConditionProperty;
        public static HistoryParticipatorType ArticleConditionTemplate;
        public static HistoryParticipatorType ScheduledTask;
        public static HistoryParticipatorType FileExportSettings;
        public static HistoryParticipatorType PersonSynchronizeRelation;
        public static HistoryParticipatorType PersonAddressRelation;
        public static HistoryParticipatorType PersonContactRelation;
        public static HistoryParticipatorType PersonDefaultAddress;
        public static HistoryParticipatorType RentalScale;
        public static HistoryParticipatorType Property;
        public static HistoryParticipatorType DeviceCheckTemplate;
        public static HistoryParticipatorType DeviceCheckProtocol;
        public static HistoryParticipatorType ProcessTermsExportSettings;
        public static HistoryParticipatorType SpecialPrice;
        public static HistoryParticipatorType County;
        public static HistoryParticipatorType Holiday;
        public static HistoryParticipatorType BookEntry;
        public static HistoryParticipatorType NewsletterCampaign;
        public static HistoryParticipatorType Newsletter;
        public static HistoryParticipatorType NewsletterBlacklistEntry;
        public static HistoryParticipatorType ServiceModelType;
        public static HistoryParticipatorType ServiceModelErrorSolution;
        public static HistoryParticipatorType PropertyGroup;
        public static HistoryParticipatorType PersonUserGroup;
        public static HistoryParticipatorType UserInterfacePersonUserGroupRestriction;
        public static HistoryParticipatorType LanguageItem;
        public static HistoryParticipatorType Language;
        public static HistoryParticipatorType Trade;
        public static HistoryParticipatorType ExchangeRate;
        public static HistoryParticipatorType ProcessExportConfiguration;
        public static HistoryParticipatorType RequiredDocumentDefinitionGroup;
        public static HistoryParticipatorType RequiredDocumentDefinition;
        public static HistoryParticipatorType TransportPackageTemplate;
        public static HistoryParticipatorType TransportProcess;
        public static HistoryParticipatorType TransportShipment;
        public static HistoryParticipatorType TransportPackage;
        public static HistoryParticipatorType TransportExportSettingsTemplate;
        public static HistoryParticipatorType TransportExportSettingsWarehouseShippingDuration;
        public static HistoryParticipatorType TransportProcessType;
        public static HistoryParticipatorType TransportShipmentDuration;
        public static HistoryParticipatorType TransportShippingType;
        public static HistoryParticipatorType InstallationProperty;
        public static HistoryParticipatorType CostCenter;
        public static HistoryParticipatorType Supply;
        public static HistoryParticipatorType IncomingInvoice;
        public static HistoryParticipatorType CashBook;
        public static HistoryParticipatorType IncomingCreditNote;
        public static HistoryParticipatorType TimeTracking;
        public static HistoryParticipatorType Changelog;
        public static HistoryParticipatorType RegularCost;
        /// <summary>
        /// The four cancelled document kinds take the consecutive numbers 105 to 108 in the static
        /// constructor, after RegularCost at 104.
        /// </summary>
        public static HistoryParticipatorType CancelledInvoice;
        public static HistoryParticipatorType CancelledCreditNote;
        public static HistoryParticipatorType CancelledIncomingInvoice;
        public static HistoryParticipatorType CancelledIncomingCreditNote;
        public static HistoryParticipatorType AvailabilityGroup;
        public static HistoryParticipatorType Venue;
        public static HistoryParticipatorType ProjectFeeScale;
        public static HistoryParticipatorType SubGroupTemplate;
        public static HistoryParticipatorType ProcessShippingStatus;
        public static HistoryParticipatorType ExaminationDateGroup;
        public static HistoryParticipatorType PatchWarning;
        public static HistoryParticipatorType ReleaseGroup;
        public static HistoryParticipatorType DeviceMovement;
        public static HistoryParticipatorType CycleProcess;
        public static HistoryParticipatorType MailAccount;
        public static HistoryParticipatorType DunningSetting;
        public static HistoryParticipatorType CancellationReason;
        public static HistoryParticipatorType Competitor;
        public static HistoryParticipatorType Smtp;
        public static HistoryParticipatorType WebShopGroup;
        public static HistoryParticipatorType ArticleSelectionGroup;
        public static HistoryParticipatorType LegalForm;
        public static HistoryParticipatorType Department;
        public static HistoryParticipatorType Priority;
        public static HistoryParticipatorType ProcessProject;
        public static HistoryParticipatorType ProcessProjectType;
        public static HistoryParticipatorType TimeTableCategory;
        public static HistoryParticipatorType EuropeanVatInformationCheck;
        public static HistoryParticipatorType Insurance;
        public static HistoryParticipatorType Utilization;
        public static HistoryParticipatorType ArticleInstance;
        public static HistoryParticipatorType TimeTableTemplate;
        public static HistoryParticipatorType Basket;
        public static HistoryParticipatorType PersonStatus;
        public static HistoryParticipatorType GenericNumber;
        public static HistoryParticipatorType TurnoverGroup;
        public static HistoryParticipatorType NoticeCategory;
        public static HistoryParticipatorType ReminderCategory;
        public static HistoryParticipatorType GenericTextVariable;
        public static HistoryParticipatorType TimeTrackingPreset;
        public static HistoryParticipatorType PrintServer;
        public static HistoryParticipatorType TimeTrackingPresetTemplate;
        public static HistoryParticipatorType SecurityDepositRate;
        public static HistoryParticipatorType Contract;
        public static HistoryParticipatorType WorkingTimeModelTemplate;



        #endregion


        #region Methods
        /// <summary>
        /// Returns the registered instances, narrowed by every predicate attached to Filter.
        /// Example: one predicate keeps NumericValue below 50 and another drops Offer. Invoice (4)
        /// survives, Offer (1) is removed by the second predicate, and Contract (148) by the first.
        /// With no predicate attached, the list from the collection is returned unchanged.
        /// </summary>
        public static List<HistoryParticipatorType> GetTypes()
        {
            // The base list comes from StaticTranslatableEnumCollection. Its order decides which
            // entry the GetType scans meet first.
            List<HistoryParticipatorType> list = StaticTranslatableEnumCollection<HistoryParticipatorType>.GetObjects(null);
            if (Filter != null)
            {
                // GetInvocationList splits a combined delegate into its parts. Invoking Filter
                // directly would return only the last predicate's result and ignore the earlier
                // ones. Applying each part separately makes all of them count, as a logical AND.
                foreach (Func<HistoryParticipatorType, bool> filter in Filter.GetInvocationList())
                {
                    // Where followed by ToList builds a new list on each pass and leaves the
                    // source list untouched. If a predicate throws, the whole call fails and no
                    // partial list is returned.
                    list = list.Where(filter).ToList();
                }
            }
            return list;
        }

        /// <summary>
        /// Linear search by NumericValue over the filtered list. GetType(configuration, 7) returns
        /// ReturnDelivery. A number that no instance carries returns null, and so does a number
        /// whose instance a Filter predicate removes. Callers must check the result for null. Among
        /// the instances built below, 6 is one such number.
        /// </summary>
        public static HistoryParticipatorType GetType(Config.Configuration configuration, int numericValue)
        {
            HistoryParticipatorType type = null;
            // The filtered list is fetched again on every call, so a change to Filter takes effect
            // at once. The cost is a full filtered copy plus a linear scan each time, which
            // matters in hot loops.
            List<HistoryParticipatorType> types = HistoryParticipatorType.GetTypes();
            for (int num = 0; num < (types).Count; num++)
            {
                if ((types[num].NumericValue == numericValue))
                {
                    type = (types[num]);
                    // Stops at the first match. Any later entry with the same number is never
                    // returned, which is why numbers must stay unique.
                    break;
                }
            }
            // The result is null when the loop ends without a match, including when the filtered
            // list is empty.
            return type;
        }

        /// <summary>
        /// Linear search by Value key over the filtered list, with the same first-match and
        /// null-on-miss rules as the numeric overload. Example: GetType(configuration,
        /// HistoryParticipatorType.INVOICE) returns Invoice, whose number is 4.
        /// </summary>
        public static HistoryParticipatorType GetType(Config.Configuration configuration, string value)
        {
            HistoryParticipatorType type = null;
            List<HistoryParticipatorType> types = HistoryParticipatorType.GetTypes();
            for (int num = 0; num < (types).Count; num++)
            {
                // String == is ordinal and case-sensitive. "Language" matches the Language
                // instance, but "language" does not. A null argument finds nothing among the
                // instances built here, because the static constructor gives each of them a
                // non-null key.
                if ((types[num].Value == value))
                {
                    type = (types[num]);
                    break;
                }
            }
            return type;
        }

        /// <summary>
        /// Maps a PersonType to a history participator. Customer, Crew and Supplier map to the
        /// kinds of the same name, User maps to Agent, and every other person type maps to
        /// Undefined. The result is resolved through the string lookup, so a Filter predicate that
        /// excludes the target makes this method return null rather than Undefined.
        /// </summary>
        public static HistoryParticipatorType ParticipatorTypeFromPersonType(Config.Configuration configuration, PersonType personType)
        {
            // The empty starting value is overwritten on every branch below, so the lookup never
            // receives it.
            string typeValue = System.String.Empty;
            if (((personType) == (PersonType.Customer)))
            {
                // Example: PersonType.Customer gives "CUSTOMER", which the lookup resolves to the
                // Customer instance with number 21.
                typeValue = (HistoryParticipatorType.CUSTOMER);
            }
            else if (((personType) == (PersonType.Crew)))
            {
                typeValue = (HistoryParticipatorType.CREW);
            }
            else if (((personType) == (PersonType.Supplier)))
            {
                typeValue = (HistoryParticipatorType.SUPPLIER);
            }
            else if (((personType) == (PersonType.User)))
            {
                // A User person is recorded as an Agent participator, number 29. No entry here is
                // keyed after users.
                typeValue = (HistoryParticipatorType.AGENT);
            }
            else
            {
                // Any other person type, including values added to PersonType later, falls back to
                // the UNDEFINED key and so to the instance numbered 0.
                typeValue = (HistoryParticipatorType.UNDEFINED);
            }
            // Going through GetType instead of returning the static field directly means Filter
            // applies here too. If Customer is filtered out, a Customer person yields null.
            return HistoryParticipatorType.GetType(configuration, typeValue);
        }

        #endregion
        #region Constructors
        /// <summary>
        /// Used by the static constructor, which then sets the key, number and display name one
        /// after another. Until then _value is null and the instance matches no string lookup.
        /// </summary>
        public HistoryParticipatorType()
            : base()
        {
        }

        /// <summary>
        /// Sets the same three values in one step. ForType is not set and stays null.
        /// </summary>
        public HistoryParticipatorType(string value, int numericValue, string displayName)
            : base()
        {
            _value = (value);
            NumericValue = (numericValue);
            DisplayName = (displayName);
        }

        #endregion
        #region Accessors
        /// <summary>
        /// Read-only from outside. Only this class or a derived class can change the key, through
        /// _value.
        /// </summary>
        public string Value
        {
            get
            {
                return (_value);
            }
        }

        /// <summary>
        /// Holds the stored model type that an entry stands for. Among the instances built here,
        /// only TransportProcess and TransportShipment set it; every other instance leaves it null,
        /// so code reading it must allow for null.
        /// </summary>
        public Type ForType
        {
            get; set;
        }


        #endregion
        /// <summary>
        /// Returns the translated text, so lists and controls that call ToString show the
        /// DisplayName and never the Value key.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Backing field for Value. It is protected, so the static constructor can assign it
        /// directly on each new instance.
        /// </summary>
        protected string _value;

        /// <summary>
        /// Runs once, before the first use of any static member of this class. Every block reads
        /// Configuration.Instance.TranslationCollection, so if that configuration is not ready or a
        /// lookup throws, the type fails to initialise and each later use of the class fails as
        /// well. The translated texts are captured at this moment, and nothing here reads them
        /// again afterwards.
        /// </summary>
        static HistoryParticipatorType()
        {
            // Undefined is the only instance given 0. Every instance here sets its number
            // explicitly, so GetType(configuration, 0) finds Undefined unless a Filter predicate
            // drops it. ParticipatorTypeFromPersonType resolves to this instance for unmapped
            // person types.
            HistoryParticipatorType.Undefined = new HistoryParticipatorType();
            HistoryParticipatorType.Undefined._value = (HistoryParticipatorType.UNDEFINED);
            HistoryParticipatorType.Undefined.NumericValue = (0);
            HistoryParticipatorType.Undefined.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryUndefined"));

            // Offer takes 1 and its display text from the key "HistoryOffer". Its number is the
            // first after Undefined in the document numbers that run up to 5.
            HistoryParticipatorType.Offer = new HistoryParticipatorType();
            HistoryParticipatorType.Offer._value = (HistoryParticipatorType.OFFER);
            HistoryParticipatorType.Offer.NumericValue = (1);
            HistoryParticipatorType.Offer.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryOffer"));

            // OrderConfirmation takes 2, so GetType(configuration, 2) returns it, and its display
            // text comes from "HistoryOrderConfirmation".
            HistoryParticipatorType.OrderConfirmation = new HistoryParticipatorType();
            HistoryParticipatorType.OrderConfirmation._value = (HistoryParticipatorType.ORDERCONFIRMATION);
            HistoryParticipatorType.OrderConfirmation.NumericValue = (2);
            HistoryParticipatorType.OrderConfirmation.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryOrderConfirmation"));

            // ProFormaInvoice takes 3. Its translation key is written "HistoryProformaInvoice",
            // and it is passed as given. The display text depends only on that key, not on the
            // field name.
            HistoryParticipatorType.ProFormaInvoice = new HistoryParticipatorType();
            HistoryParticipatorType.ProFormaInvoice._value = (HistoryParticipatorType.PROFORMAINVOICE);
            HistoryParticipatorType.ProFormaInvoice.NumericValue = (3);
            HistoryParticipatorType.ProFormaInvoice.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryProformaInvoice"));

            // Invoice takes 4. The string lookup finds it by INVOICE, and its display text comes
            // from "HistoryInvoice".
            HistoryParticipatorType.Invoice = new HistoryParticipatorType();
            HistoryParticipatorType.Invoice._value = (HistoryParticipatorType.INVOICE);
            HistoryParticipatorType.Invoice.NumericValue = (4);
            HistoryParticipatorType.Invoice.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryInvoice"));

            // DeliveryNote takes 5, the last number before the jump to 7.
            HistoryParticipatorType.DeliveryNote = new HistoryParticipatorType();
            HistoryParticipatorType.DeliveryNote._value = (HistoryParticipatorType.DELIVERYNOTE);
            HistoryParticipatorType.DeliveryNote.NumericValue = (5);
            HistoryParticipatorType.DeliveryNote.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryDeliveryNote"));

            // ReturnDelivery takes 7, so no instance here carries 6 and GetType(configuration, 6)
            // returns null. Its translation key has no "History" prefix, unlike the entries around
            // it.
            HistoryParticipatorType.ReturnDelivery = new HistoryParticipatorType();
            HistoryParticipatorType.ReturnDelivery._value = (HistoryParticipatorType.RETURNDELIVERY);
            HistoryParticipatorType.ReturnDelivery.NumericValue = (7);
            HistoryParticipatorType.ReturnDelivery.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ReturnDelivery"));

            // CreditNote takes 8 and reads its display text from "HistoryCreditNote".
            HistoryParticipatorType.CreditNote = new HistoryParticipatorType();
            HistoryParticipatorType.CreditNote._value = (HistoryParticipatorType.CREDITNOTE);
            HistoryParticipatorType.CreditNote.NumericValue = (8);
            HistoryParticipatorType.CreditNote.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryCreditNote"));

            // Reminder takes 9. Its key REMINDER differs from REMINDERCATEGORY, which belongs to
            // the instance numbered 142.
            HistoryParticipatorType.Reminder = new HistoryParticipatorType();
            HistoryParticipatorType.Reminder._value = (HistoryParticipatorType.REMINDER);
            HistoryParticipatorType.Reminder.NumericValue = (9);
            HistoryParticipatorType.Reminder.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryReminder"));

            // Email takes 10. GetType(configuration, "EMAIL") returns it, while lowercase "email"
            // does not.
            HistoryParticipatorType.Email = new HistoryParticipatorType();
            HistoryParticipatorType.Email._value = (HistoryParticipatorType.EMAIL);
            HistoryParticipatorType.Email.NumericValue = (10);
            HistoryParticipatorType.Email.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryEmail"));

            // ProductionType takes 11 and uses the key "HistoryProductionType".
            HistoryParticipatorType.ProductionType = new HistoryParticipatorType();
            HistoryParticipatorType.ProductionType._value = (HistoryParticipatorType.PRODUCTIONTYPE);
            HistoryParticipatorType.ProductionType.NumericValue = (11);
            HistoryParticipatorType.ProductionType.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryProductionType"));

            // Tax takes 12, and its display text is looked up under "HistoryTax".
            HistoryParticipatorType.Tax = new HistoryParticipatorType();
            HistoryParticipatorType.Tax._value = (HistoryParticipatorType.TAX);
            HistoryParticipatorType.Tax.NumericValue = (12);
            HistoryParticipatorType.Tax.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryTax"));

            // Payment takes 13, keyed by PAYMENT.
            HistoryParticipatorType.Payment = new HistoryParticipatorType();
            HistoryParticipatorType.Payment._value = (HistoryParticipatorType.PAYMENT);
            HistoryParticipatorType.Payment.NumericValue = (13);
            HistoryParticipatorType.Payment.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryPayment"));

            // Terms takes 14. Its key TERMS is distinct from PROCESSTERMSEXPORTSETTINGS, which
            // identifies the instance numbered 67.
            HistoryParticipatorType.Terms = new HistoryParticipatorType();
            HistoryParticipatorType.Terms._value = (HistoryParticipatorType.TERMS);
            HistoryParticipatorType.Terms.NumericValue = (14);
            HistoryParticipatorType.Terms.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryTerms"));

            // Shipping takes 15. PROCESSSHIPPINGSTATUS, number 113, is a separate entry with its
            // own key.
            HistoryParticipatorType.Shipping = new HistoryParticipatorType();
            HistoryParticipatorType.Shipping._value = (HistoryParticipatorType.SHIPPING);
            HistoryParticipatorType.Shipping.NumericValue = (15);
            HistoryParticipatorType.Shipping.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryShipping"));

            // Depreciation takes 16 and uses "HistoryDepreciation" for its display text.
            HistoryParticipatorType.Depreciation = new HistoryParticipatorType();
            HistoryParticipatorType.Depreciation._value = (HistoryParticipatorType.DEPRECIATION);
            HistoryParticipatorType.Depreciation.NumericValue = (16);
            HistoryParticipatorType.Depreciation.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryDepreciation"));

            // Account takes 17, the last of the run that starts at Offer. BankAccount (46) and
            // MailAccount (119) are separate entries.
            HistoryParticipatorType.Account = new HistoryParticipatorType();
            HistoryParticipatorType.Account._value = (HistoryParticipatorType.ACCOUNT);
            HistoryParticipatorType.Account.NumericValue = (17);
            HistoryParticipatorType.Account.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryAccount"));

            // PersonGroup takes 18, the first of the person-related numbers that run to 29 with
            // Agent.
            HistoryParticipatorType.PersonGroup = new HistoryParticipatorType();
            HistoryParticipatorType.PersonGroup._value = (HistoryParticipatorType.PERSONGROUP);
            HistoryParticipatorType.PersonGroup.NumericValue = (18);
            HistoryParticipatorType.PersonGroup.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryPersonGroup"));

            // Title takes 19 and reads "HistoryTitle".
            HistoryParticipatorType.Title = new HistoryParticipatorType();
            HistoryParticipatorType.Title._value = (HistoryParticipatorType.TITLE);
            HistoryParticipatorType.Title.NumericValue = (19);
            HistoryParticipatorType.Title.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryTitle"));

            // PersonUnknown takes 20. Its translation key is "HistoryUnknown", not one built from
            // the field name.
            HistoryParticipatorType.PersonUnknown = new HistoryParticipatorType();
            HistoryParticipatorType.PersonUnknown._value = (HistoryParticipatorType.PERSONUNKNOWN);
            HistoryParticipatorType.PersonUnknown.NumericValue = (20);
            HistoryParticipatorType.PersonUnknown.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryUnknown"));

            // Customer takes 21. ParticipatorTypeFromPersonType reaches it for PersonType.Customer
            // through the CUSTOMER key.
            HistoryParticipatorType.Customer = new HistoryParticipatorType();
            HistoryParticipatorType.Customer._value = (HistoryParticipatorType.CUSTOMER);
            HistoryParticipatorType.Customer.NumericValue = (21);
            HistoryParticipatorType.Customer.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryCustomer"));

            // Supplier takes 22 and is the target for PersonType.Supplier.
            HistoryParticipatorType.Supplier = new HistoryParticipatorType();
            HistoryParticipatorType.Supplier._value = (HistoryParticipatorType.SUPPLIER);
            HistoryParticipatorType.Supplier.NumericValue = (22);
            HistoryParticipatorType.Supplier.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistorySupplier"));

            // Crew takes 23 and is the target for PersonType.Crew.
            HistoryParticipatorType.Crew = new HistoryParticipatorType();
            HistoryParticipatorType.Crew._value = (HistoryParticipatorType.CREW);
            HistoryParticipatorType.Crew.NumericValue = (23);
            HistoryParticipatorType.Crew.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryCrew"));

            // HireStatus takes 24, but its display text comes from "HistoryCrewStatus". Editing
            // translations for this entry means editing that key.
            HistoryParticipatorType.HireStatus = new HistoryParticipatorType();
            HistoryParticipatorType.HireStatus._value = (HistoryParticipatorType.HIRESTATUS);
            HistoryParticipatorType.HireStatus.NumericValue = (24);
            HistoryParticipatorType.HireStatus.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryCrewStatus"));

            // CrewSkill takes 25. Its Value is the text of CREWSKILL, which is "CREWSKILLS", so
            // only that text finds it in the string lookup.
            HistoryParticipatorType.CrewSkill = new HistoryParticipatorType();
            HistoryParticipatorType.CrewSkill._value = (HistoryParticipatorType.CREWSKILL);
            HistoryParticipatorType.CrewSkill.NumericValue = (25);
            HistoryParticipatorType.CrewSkill.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryCrewSkill"));

            // Transport takes 26. The later transport entries, from 87 to 95, are separate kinds
            // with their own keys.
            HistoryParticipatorType.Transport = new HistoryParticipatorType();
            HistoryParticipatorType.Transport._value = (HistoryParticipatorType.TRANSPORT);
            HistoryParticipatorType.Transport.NumericValue = (26);
            HistoryParticipatorType.Transport.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryTransport"));

            // TransportLicense takes 27. Its translation key is spelled "HistoryTransportLicence"
            // and is passed exactly as written.
            HistoryParticipatorType.TransportLicense = new HistoryParticipatorType();
            HistoryParticipatorType.TransportLicense._value = (HistoryParticipatorType.TRANSPORTLICENSE);
            HistoryParticipatorType.TransportLicense.NumericValue = (27);
            HistoryParticipatorType.TransportLicense.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryTransportLicence"));

            // TransportType takes 28. TransportProcessType (93) and TransportShippingType (95) are
            // separate entries.
            HistoryParticipatorType.TransportType = new HistoryParticipatorType();
            HistoryParticipatorType.TransportType._value = (HistoryParticipatorType.TRANSPORTTYPE);
            HistoryParticipatorType.TransportType.NumericValue = (28);
            HistoryParticipatorType.TransportType.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryTransportType"));

            // Agent takes 29 and is the result of ParticipatorTypeFromPersonType for
            // PersonType.User.
            HistoryParticipatorType.Agent = new HistoryParticipatorType();
            HistoryParticipatorType.Agent._value = (HistoryParticipatorType.AGENT);
            HistoryParticipatorType.Agent.NumericValue = (29);
            HistoryParticipatorType.Agent.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryAgent"));

            // TextBlock takes 30. TextBlockGroup takes 53, and the two keys differ, so each is
            // found separately.
            HistoryParticipatorType.TextBlock = new HistoryParticipatorType();
            HistoryParticipatorType.TextBlock._value = (HistoryParticipatorType.TEXTBLOCK);
            HistoryParticipatorType.TextBlock.NumericValue = (30);
            HistoryParticipatorType.TextBlock.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryTextBlock"));

            // ArticleGroup takes 31 and reads "HistoryArticleGroup".
            HistoryParticipatorType.ArticleGroup = new HistoryParticipatorType();
            HistoryParticipatorType.ArticleGroup._value = (HistoryParticipatorType.ARTICLEGROUP);
            HistoryParticipatorType.ArticleGroup.NumericValue = (31);
            HistoryParticipatorType.ArticleGroup.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryArticleGroup"));

            // DayFactor takes 32 and uses the key "HistoryDayFactor".
            HistoryParticipatorType.DayFactor = new HistoryParticipatorType();
            HistoryParticipatorType.DayFactor._value = (HistoryParticipatorType.DAYFACTOR);
            HistoryParticipatorType.DayFactor.NumericValue = (32);
            HistoryParticipatorType.DayFactor.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryDayFactor"));

            // Process takes 33. From here most translation keys drop the "History" prefix and
            // match the field name. Such a key may be shared with other screens that use the same
            // collection.
            HistoryParticipatorType.Process = new HistoryParticipatorType();
            HistoryParticipatorType.Process._value = (HistoryParticipatorType.PROCESS);
            HistoryParticipatorType.Process.NumericValue = (33);
            HistoryParticipatorType.Process.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Process"));

            // Template takes 34, with the plain key "Template".
            HistoryParticipatorType.Template = new HistoryParticipatorType();
            HistoryParticipatorType.Template._value = (HistoryParticipatorType.TEMPLATE);
            HistoryParticipatorType.Template.NumericValue = (34);
            HistoryParticipatorType.Template.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Template"));

            // Project takes 35, with the plain key "Project". ProcessProject (129) is a different
            // entry.
            HistoryParticipatorType.Project = new HistoryParticipatorType();
            HistoryParticipatorType.Project._value = (HistoryParticipatorType.PROJECT);
            HistoryParticipatorType.Project.NumericValue = (35);
            HistoryParticipatorType.Project.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Project"));

            // Article takes 36. ArticleSummary (45), ArticleCondition (54) and ArticleInstance
            // (135) each have their own number and key.
            HistoryParticipatorType.Article = new HistoryParticipatorType();
            HistoryParticipatorType.Article._value = (HistoryParticipatorType.ARTICLE);
            HistoryParticipatorType.Article.NumericValue = (36);
            HistoryParticipatorType.Article.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Article"));

            // Inventory takes 37, keyed by INVENTORY.
            HistoryParticipatorType.Inventory = new HistoryParticipatorType();
            HistoryParticipatorType.Inventory._value = (HistoryParticipatorType.INVENTORY);
            HistoryParticipatorType.Inventory.NumericValue = (37);
            HistoryParticipatorType.Inventory.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Inventory"));

            // Inquiry takes 38, so GetType(configuration, 38) returns it unless a filter removes
            // it.
            HistoryParticipatorType.Inquiry = new HistoryParticipatorType();
            HistoryParticipatorType.Inquiry._value = (HistoryParticipatorType.INQUIRY);
            HistoryParticipatorType.Inquiry.NumericValue = (38);
            HistoryParticipatorType.Inquiry.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Inquiry"));

            // Order takes 39. ORDER and ORDERCONFIRMATION are distinct keys, and because the match
            // is on the whole string, "ORDER" never returns OrderConfirmation.
            HistoryParticipatorType.Order = new HistoryParticipatorType();
            HistoryParticipatorType.Order._value = (HistoryParticipatorType.ORDER);
            HistoryParticipatorType.Order.NumericValue = (39);
            HistoryParticipatorType.Order.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Order"));

            // ReLi takes 40. Its key text is "RELI" and its translation key is "ReLi", both passed
            // as written.
            HistoryParticipatorType.ReLi = new HistoryParticipatorType();
            HistoryParticipatorType.ReLi._value = (HistoryParticipatorType.RELI);
            HistoryParticipatorType.ReLi.NumericValue = (40);
            HistoryParticipatorType.ReLi.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ReLi"));

            // Position takes 41, keyed by POSITION.
            HistoryParticipatorType.Position = new HistoryParticipatorType();
            HistoryParticipatorType.Position._value = (HistoryParticipatorType.POSITION);
            HistoryParticipatorType.Position.NumericValue = (41);
            HistoryParticipatorType.Position.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Position"));

            // Warehouse takes 42. WarehouseStoragePlace follows at 43.
            HistoryParticipatorType.Warehouse = new HistoryParticipatorType();
            HistoryParticipatorType.Warehouse._value = (HistoryParticipatorType.WAREHOUSE);
            HistoryParticipatorType.Warehouse.NumericValue = (42);
            HistoryParticipatorType.Warehouse.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Warehouse"));

            // WarehouseStoragePlace takes 43, and its translation key matches the field name.
            HistoryParticipatorType.WarehouseStoragePlace = new HistoryParticipatorType();
            HistoryParticipatorType.WarehouseStoragePlace._value = (HistoryParticipatorType.WAREHOUSESTORAGEPLACE);
            HistoryParticipatorType.WarehouseStoragePlace.NumericValue = (43);
            HistoryParticipatorType.WarehouseStoragePlace.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("WarehouseStoragePlace"));

            // Salutation takes 44 and reads "Salutation".
            HistoryParticipatorType.Salutation = new HistoryParticipatorType();
            HistoryParticipatorType.Salutation._value = (HistoryParticipatorType.SALUTATION);
            HistoryParticipatorType.Salutation.NumericValue = (44);
            HistoryParticipatorType.Salutation.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Salutation"));

            // ArticleSummary takes 45 and is found by ARTICLESUMMARY.
            HistoryParticipatorType.ArticleSummary = new HistoryParticipatorType();
            HistoryParticipatorType.ArticleSummary._value = (HistoryParticipatorType.ARTICLESUMMARY);
            HistoryParticipatorType.ArticleSummary.NumericValue = (45);
            HistoryParticipatorType.ArticleSummary.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleSummary"));

            // BankAccount takes 46, separate from Account at 17.
            HistoryParticipatorType.BankAccount = new HistoryParticipatorType();
            HistoryParticipatorType.BankAccount._value = (HistoryParticipatorType.BANKACCOUNT);
            HistoryParticipatorType.BankAccount.NumericValue = (46);
            HistoryParticipatorType.BankAccount.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("BankAccount"));

            // Settings takes 47. FileExportSettings (58) and ProcessTermsExportSettings (67) are
            // different entries.
            HistoryParticipatorType.Settings = new HistoryParticipatorType();
            HistoryParticipatorType.Settings._value = (HistoryParticipatorType.SETTINGS);
            HistoryParticipatorType.Settings.NumericValue = (47);
            HistoryParticipatorType.Settings.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Settings"));

            // Serial takes 48 and reads the key "Serial".
            HistoryParticipatorType.Serial = new HistoryParticipatorType();
            HistoryParticipatorType.Serial._value = (HistoryParticipatorType.SERIAL);
            HistoryParticipatorType.Serial.NumericValue = (48);
            HistoryParticipatorType.Serial.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Serial"));

            // Report takes 49, but its translation key is the plural "Reports".
            HistoryParticipatorType.Report = new HistoryParticipatorType();
            HistoryParticipatorType.Report._value = (HistoryParticipatorType.REPORT);
            HistoryParticipatorType.Report.NumericValue = (49);
            HistoryParticipatorType.Report.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Reports"));

            // Expenditure takes 50. In the GetTypes example, a predicate keeping numbers below 50
            // would drop this entry.
            HistoryParticipatorType.Expenditure = new HistoryParticipatorType();
            HistoryParticipatorType.Expenditure._value = (HistoryParticipatorType.EXPENDITURE);
            HistoryParticipatorType.Expenditure.NumericValue = (50);
            HistoryParticipatorType.Expenditure.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Expenditure"));

            // ZipCode takes 51, keyed by ZIPCODE.
            HistoryParticipatorType.ZipCode = new HistoryParticipatorType();
            HistoryParticipatorType.ZipCode._value = (HistoryParticipatorType.ZIPCODE);
            HistoryParticipatorType.ZipCode.NumericValue = (51);
            HistoryParticipatorType.ZipCode.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ZipCode"));

            // Assignment takes 52 and reads "Assignment".
            HistoryParticipatorType.Assignment = new HistoryParticipatorType();
            HistoryParticipatorType.Assignment._value = (HistoryParticipatorType.ASSIGNMENT);
            HistoryParticipatorType.Assignment.NumericValue = (52);
            HistoryParticipatorType.Assignment.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Assignment"));

            // TextBlockGroup takes 53, separate from TextBlock at 30.
            HistoryParticipatorType.TextBlockGroup = new HistoryParticipatorType();
            HistoryParticipatorType.TextBlockGroup._value = (HistoryParticipatorType.TEXTBLOCKGROUP);
            HistoryParticipatorType.TextBlockGroup.NumericValue = (53);
            HistoryParticipatorType.TextBlockGroup.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TextBlockGroup"));

            // ArticleCondition takes 54. The property and template entries that follow take 55 and
            // 56.
            HistoryParticipatorType.ArticleCondition = new HistoryParticipatorType();
            HistoryParticipatorType.ArticleCondition._value = (HistoryParticipatorType.ARTICLECONDITION);
            HistoryParticipatorType.ArticleCondition.NumericValue = (54);
            HistoryParticipatorType.ArticleCondition.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleCondition"));

            // ArticleConditionProperty takes 55. Its key begins like ARTICLECONDITION, but
            // whole-string matching keeps the two apart.
            HistoryParticipatorType.ArticleConditionProperty = new HistoryParticipatorType();
            HistoryParticipatorType.ArticleConditionProperty._value = (HistoryParticipatorType.ARTICLECONDITIONPROPERTY);
            HistoryParticipatorType.ArticleConditionProperty.NumericValue = (55);
            HistoryParticipatorType.ArticleConditionProperty.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleConditionProperty"));

            // ArticleConditionTemplate takes 56 and reads its own key.
            HistoryParticipatorType.ArticleConditionTemplate = new HistoryParticipatorType();
            HistoryParticipatorType.ArticleConditionTemplate._value = (HistoryParticipatorType.ARTICLECONDITIONTEMPLATE);
            HistoryParticipatorType.ArticleConditionTemplate.NumericValue = (56);
            HistoryParticipatorType.ArticleConditionTemplate.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleConditionTemplate"));

            // ScheduledTask takes 57, keyed by SCHEDULEDTASK.
            HistoryParticipatorType.ScheduledTask = new HistoryParticipatorType();
            HistoryParticipatorType.ScheduledTask._value = (HistoryParticipatorType.SCHEDULEDTASK);
            HistoryParticipatorType.ScheduledTask.NumericValue = (57);
            HistoryParticipatorType.ScheduledTask.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ScheduledTask"));

            // FileExportSettings takes 58 and reads "FileExportSettings".
            HistoryParticipatorType.FileExportSettings = new HistoryParticipatorType();
            HistoryParticipatorType.FileExportSettings._value = (HistoryParticipatorType.FILEEXPORTSETTINGS);
            HistoryParticipatorType.FileExportSettings.NumericValue = (58);
            HistoryParticipatorType.FileExportSettings.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("FileExportSettings"));

            // PersonSynchronizeRelation takes 59, the first of four person-relation entries that
            // run to 62.
            HistoryParticipatorType.PersonSynchronizeRelation = new HistoryParticipatorType();
            HistoryParticipatorType.PersonSynchronizeRelation._value = (HistoryParticipatorType.PERSONSYNCHRONIZERELATION);
            HistoryParticipatorType.PersonSynchronizeRelation.NumericValue = (59);
            HistoryParticipatorType.PersonSynchronizeRelation.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PersonSynchronizeRelation"));

            // PersonAddressRelation takes 60. PersonDefaultAddress at 62 is a separate entry.
            HistoryParticipatorType.PersonAddressRelation = new HistoryParticipatorType();
            HistoryParticipatorType.PersonAddressRelation._value = (HistoryParticipatorType.PERSONADDRESSRELATION);
            HistoryParticipatorType.PersonAddressRelation.NumericValue = (60);
            HistoryParticipatorType.PersonAddressRelation.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PersonAddressRelation"));

            // PersonContactRelation takes 61, keyed by PERSONCONTACTRELATION.
            HistoryParticipatorType.PersonContactRelation = new HistoryParticipatorType();
            HistoryParticipatorType.PersonContactRelation._value = (HistoryParticipatorType.PERSONCONTACTRELATION);
            HistoryParticipatorType.PersonContactRelation.NumericValue = (61);
            HistoryParticipatorType.PersonContactRelation.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PersonContactRelation"));

            // PersonDefaultAddress takes 62 and closes the person-relation run.
            HistoryParticipatorType.PersonDefaultAddress = new HistoryParticipatorType();
            HistoryParticipatorType.PersonDefaultAddress._value = (HistoryParticipatorType.PERSONDEFAULTADDRESS);
            HistoryParticipatorType.PersonDefaultAddress.NumericValue = (62);
            HistoryParticipatorType.PersonDefaultAddress.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PersonDefaultAddress"));

            // RentalScale takes 63 and goes back to the "History" prefix with
            // "HistoryRentalScale".
            HistoryParticipatorType.RentalScale = new HistoryParticipatorType();
            HistoryParticipatorType.RentalScale._value = (HistoryParticipatorType.RENTALSCALE);
            HistoryParticipatorType.RentalScale.NumericValue = (63);
            HistoryParticipatorType.RentalScale.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryRentalScale"));

            // Property takes 64 and reads "HistoryProperty". PropertyGroup comes later, at 77.
            HistoryParticipatorType.Property = new HistoryParticipatorType();
            HistoryParticipatorType.Property._value = (HistoryParticipatorType.PROPERTY);
            HistoryParticipatorType.Property.NumericValue = (64);
            HistoryParticipatorType.Property.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryProperty"));

            // DeviceCheckTemplate takes 65. DeviceCheckProtocol follows at 66.
            HistoryParticipatorType.DeviceCheckTemplate = new HistoryParticipatorType();
            HistoryParticipatorType.DeviceCheckTemplate._value = (HistoryParticipatorType.DEVICECHECKTEMPLATE);
            HistoryParticipatorType.DeviceCheckTemplate.NumericValue = (65);
            HistoryParticipatorType.DeviceCheckTemplate.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("DeviceCheckTemplate"));

            // DeviceCheckProtocol takes 66 and reads "DeviceCheckProtocol".
            HistoryParticipatorType.DeviceCheckProtocol = new HistoryParticipatorType();
            HistoryParticipatorType.DeviceCheckProtocol._value = (HistoryParticipatorType.DEVICECHECKPROTOCOL);
            HistoryParticipatorType.DeviceCheckProtocol.NumericValue = (66);
            HistoryParticipatorType.DeviceCheckProtocol.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("DeviceCheckProtocol"));

            // ProcessTermsExportSettings takes 67. Terms at 14 is a different entry.
            HistoryParticipatorType.ProcessTermsExportSettings = new HistoryParticipatorType();
            HistoryParticipatorType.ProcessTermsExportSettings._value = (HistoryParticipatorType.PROCESSTERMSEXPORTSETTINGS);
            HistoryParticipatorType.ProcessTermsExportSettings.NumericValue = (67);
            HistoryParticipatorType.ProcessTermsExportSettings.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ProcessTermsExportSettings"));

            // SpecialPrice takes 68, keyed by SPECIALPRICE.
            HistoryParticipatorType.SpecialPrice = new HistoryParticipatorType();
            HistoryParticipatorType.SpecialPrice._value = (HistoryParticipatorType.SPECIALPRICE);
            HistoryParticipatorType.SpecialPrice.NumericValue = (68);
            HistoryParticipatorType.SpecialPrice.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("SpecialPrice"));

            // County takes 69 and reads "County".
            HistoryParticipatorType.County = new HistoryParticipatorType();
            HistoryParticipatorType.County._value = (HistoryParticipatorType.COUNTY);
            HistoryParticipatorType.County.NumericValue = (69);
            HistoryParticipatorType.County.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("County"));

            // Holiday takes 70, so GetType(configuration, 70) returns it.
            HistoryParticipatorType.Holiday = new HistoryParticipatorType();
            HistoryParticipatorType.Holiday._value = (HistoryParticipatorType.HOLIDAY);
            HistoryParticipatorType.Holiday.NumericValue = (70);
            HistoryParticipatorType.Holiday.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Holiday"));

            // BookEntry takes 71, keyed by BOOKENTRY.
            HistoryParticipatorType.BookEntry = new HistoryParticipatorType();
            HistoryParticipatorType.BookEntry._value = (HistoryParticipatorType.BOOKENTRY);
            HistoryParticipatorType.BookEntry.NumericValue = (71);
            HistoryParticipatorType.BookEntry.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("BookEntry"));

            // NewsletterCampaign takes 72. The newsletter entries run from 72 to 74.
            HistoryParticipatorType.NewsletterCampaign = new HistoryParticipatorType();
            HistoryParticipatorType.NewsletterCampaign._value = (HistoryParticipatorType.NEWSLETTERCAMPAIGN);
            HistoryParticipatorType.NewsletterCampaign.NumericValue = (72);
            HistoryParticipatorType.NewsletterCampaign.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("NewsletterCampaign"));

            // Newsletter takes 73. Its key NEWSLETTER matches only itself, not the campaign or
            // blacklist keys.
            HistoryParticipatorType.Newsletter = new HistoryParticipatorType();
            HistoryParticipatorType.Newsletter._value = (HistoryParticipatorType.NEWSLETTER);
            HistoryParticipatorType.Newsletter.NumericValue = (73);
            HistoryParticipatorType.Newsletter.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Newsletter"));

            // NewsletterBlacklistEntry takes 74 and closes the newsletter run.
            HistoryParticipatorType.NewsletterBlacklistEntry = new HistoryParticipatorType();
            HistoryParticipatorType.NewsletterBlacklistEntry._value = (HistoryParticipatorType.NEWSLETTERBLACKLISTENTRY);
            HistoryParticipatorType.NewsletterBlacklistEntry.NumericValue = (74);
            HistoryParticipatorType.NewsletterBlacklistEntry.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("NewsletterBlacklistEntry"));

            // ServiceModelType takes 75. ServiceModelErrorSolution follows at 76.
            HistoryParticipatorType.ServiceModelType = new HistoryParticipatorType();
            HistoryParticipatorType.ServiceModelType._value = (HistoryParticipatorType.SERVICEMODELTYPE);
            HistoryParticipatorType.ServiceModelType.NumericValue = (75);
            HistoryParticipatorType.ServiceModelType.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ServiceModelType"));

            // ServiceModelErrorSolution takes 76 and reads its own key.
            HistoryParticipatorType.ServiceModelErrorSolution = new HistoryParticipatorType();
            HistoryParticipatorType.ServiceModelErrorSolution._value = (HistoryParticipatorType.SERVICEMODELERRORSOLUTION);
            HistoryParticipatorType.ServiceModelErrorSolution.NumericValue = (76);
            HistoryParticipatorType.ServiceModelErrorSolution.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ServiceModelErrorSolution"));

            // PropertyGroup takes 77 and reads "HistoryPropertyGroup", paired in naming with
            // Property at 64.
            HistoryParticipatorType.PropertyGroup = new HistoryParticipatorType();
            HistoryParticipatorType.PropertyGroup._value = (HistoryParticipatorType.PROPERTYGROUP);
            HistoryParticipatorType.PropertyGroup.NumericValue = (77);
            HistoryParticipatorType.PropertyGroup.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryPropertyGroup"));

            // PersonUserGroup takes 78. This entry is unrelated to the User-to-Agent mapping in
            // ParticipatorTypeFromPersonType.
            HistoryParticipatorType.PersonUserGroup = new HistoryParticipatorType();
            HistoryParticipatorType.PersonUserGroup._value = (HistoryParticipatorType.PERSONUSERGROUP);
            HistoryParticipatorType.PersonUserGroup.NumericValue = (78);
            HistoryParticipatorType.PersonUserGroup.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryPersonUserGroup"));

            // UserInterfacePersonUserGroupRestriction takes 79 and reads the long key with the
            // "History" prefix.
            HistoryParticipatorType.UserInterfacePersonUserGroupRestriction = new HistoryParticipatorType();
            HistoryParticipatorType.UserInterfacePersonUserGroupRestriction._value = (HistoryParticipatorType.USERINTERFACEPERSONUSERGROUPRESTRICTION);
            HistoryParticipatorType.UserInterfacePersonUserGroupRestriction.NumericValue = (79);
            HistoryParticipatorType.UserInterfacePersonUserGroupRestriction.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryUserInterfacePersonUserGroupRestriction"));

            // LanguageItem takes 80. Its key is in capitals, unlike the Language key that follows.
            HistoryParticipatorType.LanguageItem = new HistoryParticipatorType();
            HistoryParticipatorType.LanguageItem._value = (HistoryParticipatorType.LANGUAGEITEM);
            HistoryParticipatorType.LanguageItem.NumericValue = (80);
            HistoryParticipatorType.LanguageItem.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryLanguageItem"));

            // Language takes 81. Its Value is "Language" in mixed case, and the same constant
            // serves as its translation key.
            HistoryParticipatorType.Language = new HistoryParticipatorType();
            HistoryParticipatorType.Language._value = (HistoryParticipatorType.LANGUAGE);
            HistoryParticipatorType.Language.NumericValue = (81);
            // Passing the constant instead of a literal ties the translation key to the Value.
            // Changing LANGUAGE changes both at once.
            HistoryParticipatorType.Language.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation(LANGUAGE));

            // Trade takes 82 and reads "HistoryTrade".
            HistoryParticipatorType.Trade = new HistoryParticipatorType();
            HistoryParticipatorType.Trade._value = (HistoryParticipatorType.TRADE);
            HistoryParticipatorType.Trade.NumericValue = (82);
            HistoryParticipatorType.Trade.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryTrade"));

            // ExchangeRate takes 83 and reads "ExchangeRate".
            HistoryParticipatorType.ExchangeRate = new HistoryParticipatorType();
            HistoryParticipatorType.ExchangeRate._value = (HistoryParticipatorType.EXCHANGERATE);
            HistoryParticipatorType.ExchangeRate.NumericValue = (83);
            HistoryParticipatorType.ExchangeRate.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ExchangeRate"));

            // ProcessExportConfiguration takes 84, keyed by PROCESSEXPORTCONFIGURATION.
            HistoryParticipatorType.ProcessExportConfiguration = new HistoryParticipatorType();
            HistoryParticipatorType.ProcessExportConfiguration._value = (HistoryParticipatorType.PROCESSEXPORTCONFIGURATION);
            HistoryParticipatorType.ProcessExportConfiguration.NumericValue = (84);
            HistoryParticipatorType.ProcessExportConfiguration.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ProcessExportConfiguration"));

            // RequiredDocumentDefinitionGroup takes 85. The single definition follows at 86.
            HistoryParticipatorType.RequiredDocumentDefinitionGroup = new HistoryParticipatorType();
            HistoryParticipatorType.RequiredDocumentDefinitionGroup._value = (HistoryParticipatorType.REQUIREDDOCUMENTDEFINITIONGROUP);
            HistoryParticipatorType.RequiredDocumentDefinitionGroup.NumericValue = (85);
            HistoryParticipatorType.RequiredDocumentDefinitionGroup.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryRequiredDocumentDefinitionGroup"));

            // RequiredDocumentDefinition takes 86 and reads "HistoryRequiredDocumentDefinition".
            HistoryParticipatorType.RequiredDocumentDefinition = new HistoryParticipatorType();
            HistoryParticipatorType.RequiredDocumentDefinition._value = (HistoryParticipatorType.REQUIREDDOCUMENTDEFINITION);
            HistoryParticipatorType.RequiredDocumentDefinition.NumericValue = (86);
            HistoryParticipatorType.RequiredDocumentDefinition.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryRequiredDocumentDefinition"));

            // TransportPackageTemplate takes 87, the start of the transport run that ends at 95.
            HistoryParticipatorType.TransportPackageTemplate = new HistoryParticipatorType();
            HistoryParticipatorType.TransportPackageTemplate._value = (HistoryParticipatorType.TRANSPORTPACKAGETEMPLATE);
            HistoryParticipatorType.TransportPackageTemplate.NumericValue = (87);
            HistoryParticipatorType.TransportPackageTemplate.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TransportPackageTemplate"));

            // TransportProcess takes 88 and is one of only two entries here that also set ForType.
            HistoryParticipatorType.TransportProcess = new HistoryParticipatorType();
            HistoryParticipatorType.TransportProcess._value = (HistoryParticipatorType.TRANSPORTPROCESS);
            HistoryParticipatorType.TransportProcess.NumericValue = (88);
            HistoryParticipatorType.TransportProcess.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TransportProcess"));
            // Links this entry to the stored TransportProcess model type. Code that reads ForType
            // gets this type here and null for the entries without such an assignment.
            HistoryParticipatorType.TransportProcess.ForType = typeof(IxriNo.DataWarehouse.Models.Storable.TransportProcess);

            // TransportShipment takes 89. Its Value is the text of TRANSPORTSHIPMENT, which
            // differs from the field name.
            HistoryParticipatorType.TransportShipment = new HistoryParticipatorType();
            HistoryParticipatorType.TransportShipment._value = (HistoryParticipatorType.TRANSPORTSHIPMENT);
            HistoryParticipatorType.TransportShipment.NumericValue = (89);
            HistoryParticipatorType.TransportShipment.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TransportShipment"));
            // Links this entry to the stored TransportShipment model type, the second of the two
            // ForType assignments in this constructor.
            HistoryParticipatorType.TransportShipment.ForType = typeof(IxriNo.DataWarehouse.Models.Storable.TransportShipment);

            // TransportPackage takes 90. ForType is not set, so it stays null.
            HistoryParticipatorType.TransportPackage = new HistoryParticipatorType();
            HistoryParticipatorType.TransportPackage._value = (HistoryParticipatorType.TRANSPORTPACKAGE);
            HistoryParticipatorType.TransportPackage.NumericValue = (90);
            HistoryParticipatorType.TransportPackage.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TransportPackage"));

            // TransportExportSettingsTemplate takes 91 and reads its own key.
            HistoryParticipatorType.TransportExportSettingsTemplate = new HistoryParticipatorType();
            HistoryParticipatorType.TransportExportSettingsTemplate._value = (HistoryParticipatorType.TRANSPORTEXPORTSETTINGSTEMPLATE);
            HistoryParticipatorType.TransportExportSettingsTemplate.NumericValue = (91);
            HistoryParticipatorType.TransportExportSettingsTemplate.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TransportExportSettingsTemplate"));

            // TransportExportSettingsWarehouseShippingDuration takes 92. Its key is the longest
            // here and must be passed whole to match.
            HistoryParticipatorType.TransportExportSettingsWarehouseShippingDuration = new HistoryParticipatorType();
            HistoryParticipatorType.TransportExportSettingsWarehouseShippingDuration._value = (HistoryParticipatorType.TRANSPORTEXPORTSETTINGSWAREHOUSESHIPPINGDURATION);
            HistoryParticipatorType.TransportExportSettingsWarehouseShippingDuration.NumericValue = (92);
            HistoryParticipatorType.TransportExportSettingsWarehouseShippingDuration.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TransportExportSettingsWarehouseShippingDuration"));

            // TransportProcessType takes 93, separate from TransportProcess at 88.
            HistoryParticipatorType.TransportProcessType = new HistoryParticipatorType();
            HistoryParticipatorType.TransportProcessType._value = (HistoryParticipatorType.TRANSPORTPROCESSTYPE);
            HistoryParticipatorType.TransportProcessType.NumericValue = (93);
            HistoryParticipatorType.TransportProcessType.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TransportProcessType"));

            // TransportShipmentDuration takes 94, keyed by TRANSPORTSHIPMENTDURATION.
            HistoryParticipatorType.TransportShipmentDuration = new HistoryParticipatorType();
            HistoryParticipatorType.TransportShipmentDuration._value = (HistoryParticipatorType.TRANSPORTSHIPMENTDURATION);
            HistoryParticipatorType.TransportShipmentDuration.NumericValue = (94);
            HistoryParticipatorType.TransportShipmentDuration.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TransportShipmentDuration"));

            // TransportShippingType takes 95 and closes the transport run.
            HistoryParticipatorType.TransportShippingType = new HistoryParticipatorType();
            HistoryParticipatorType.TransportShippingType._value = (HistoryParticipatorType.TRANSPORTSHIPPINGTYPE);
            HistoryParticipatorType.TransportShippingType.NumericValue = (95);
            HistoryParticipatorType.TransportShippingType.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TransportShippingType"));

            // InstallationProperty takes 96, separate from Property at 64.
            HistoryParticipatorType.InstallationProperty = new HistoryParticipatorType();
            HistoryParticipatorType.InstallationProperty._value = (HistoryParticipatorType.INSTALLATIONPROPERTY);
            HistoryParticipatorType.InstallationProperty.NumericValue = (96);
            HistoryParticipatorType.InstallationProperty.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("InstallationProperty"));

            // CostCenter takes 97 and reads "CostCenter".
            HistoryParticipatorType.CostCenter = new HistoryParticipatorType();
            HistoryParticipatorType.CostCenter._value = (HistoryParticipatorType.COSTCENTER);
            HistoryParticipatorType.CostCenter.NumericValue = (97);
            HistoryParticipatorType.CostCenter.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("CostCenter"));

            // Supply takes 98. Its key SUPPLY differs from SUPPLIER, so "SUPPLY" never returns
            // Supplier.
            HistoryParticipatorType.Supply = new HistoryParticipatorType();
            HistoryParticipatorType.Supply._value = (HistoryParticipatorType.SUPPLY);
            HistoryParticipatorType.Supply.NumericValue = (98);
            HistoryParticipatorType.Supply.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Supply"));

            // IncomingInvoice takes 99 and reads "HistoryIncomingInvoice". Its cancelled form
            // takes 107.
            HistoryParticipatorType.IncomingInvoice = new HistoryParticipatorType();
            HistoryParticipatorType.IncomingInvoice._value = (HistoryParticipatorType.INCOMINGINVOICE);
            HistoryParticipatorType.IncomingInvoice.NumericValue = (99);
            HistoryParticipatorType.IncomingInvoice.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryIncomingInvoice"));

            // CashBook takes 100, keyed by CASHBOOK.
            HistoryParticipatorType.CashBook = new HistoryParticipatorType();
            HistoryParticipatorType.CashBook._value = (HistoryParticipatorType.CASHBOOK);
            HistoryParticipatorType.CashBook.NumericValue = (100);
            HistoryParticipatorType.CashBook.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("CashBook"));

            // IncomingCreditNote takes 101. Its translation key has no "History" prefix, unlike
            // IncomingInvoice.
            HistoryParticipatorType.IncomingCreditNote = new HistoryParticipatorType();
            HistoryParticipatorType.IncomingCreditNote._value = (HistoryParticipatorType.INCOMINGCREDITNOTE);
            HistoryParticipatorType.IncomingCreditNote.NumericValue = (101);
            HistoryParticipatorType.IncomingCreditNote.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("IncomingCreditNote"));

            // TimeTracking takes 102. The preset entries follow at 144 and 146.
            HistoryParticipatorType.TimeTracking = new HistoryParticipatorType();
            HistoryParticipatorType.TimeTracking._value = (HistoryParticipatorType.TIMETRACKING);
            HistoryParticipatorType.TimeTracking.NumericValue = (102);
            HistoryParticipatorType.TimeTracking.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TimeTracking"));

            // Changelog takes 103 and reads "Changelog".
            HistoryParticipatorType.Changelog = new HistoryParticipatorType();
            HistoryParticipatorType.Changelog._value = (HistoryParticipatorType.CHANGELOG);
            HistoryParticipatorType.Changelog.NumericValue = (103);
            HistoryParticipatorType.Changelog.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Changelog"));

            // RegularCost takes 104, but its translation key is the plural "RegularCosts".
            HistoryParticipatorType.RegularCost = new HistoryParticipatorType();
            HistoryParticipatorType.RegularCost._value = (HistoryParticipatorType.REGULARCOST);
            HistoryParticipatorType.RegularCost.NumericValue = (104);
            HistoryParticipatorType.RegularCost.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("RegularCosts"));

            // CancelledInvoice takes 105, separate from Invoice at 4. The string lookup needs the
            // full CANCELLEDINVOICE key.
            HistoryParticipatorType.CancelledInvoice = new HistoryParticipatorType();
            HistoryParticipatorType.CancelledInvoice._value = (HistoryParticipatorType.CANCELLEDINVOICE);
            HistoryParticipatorType.CancelledInvoice.NumericValue = (105);
            HistoryParticipatorType.CancelledInvoice.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryCancelledInvoice"));

            // CancelledCreditNote takes 106 and pairs with CreditNote at 8.
            HistoryParticipatorType.CancelledCreditNote = new HistoryParticipatorType();
            HistoryParticipatorType.CancelledCreditNote._value = (HistoryParticipatorType.CANCELLEDCREDITNOTE);
            HistoryParticipatorType.CancelledCreditNote.NumericValue = (106);
            HistoryParticipatorType.CancelledCreditNote.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryCancelledCreditNote"));

            // CancelledIncomingInvoice takes 107 and pairs with IncomingInvoice at 99.
            HistoryParticipatorType.CancelledIncomingInvoice = new HistoryParticipatorType();
            HistoryParticipatorType.CancelledIncomingInvoice._value = (HistoryParticipatorType.CANCELLEDINCOMINGINVOICE);
            HistoryParticipatorType.CancelledIncomingInvoice.NumericValue = (107);
            HistoryParticipatorType.CancelledIncomingInvoice.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryCancelledIncomingInvoice"));

            // CancelledIncomingCreditNote takes 108 and pairs with IncomingCreditNote at 101.
            HistoryParticipatorType.CancelledIncomingCreditNote = new HistoryParticipatorType();
            HistoryParticipatorType.CancelledIncomingCreditNote._value = (HistoryParticipatorType.CANCELLEDINCOMINGCREDITNOTE);
            HistoryParticipatorType.CancelledIncomingCreditNote.NumericValue = (108);
            HistoryParticipatorType.CancelledIncomingCreditNote.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("HistoryCancelledIncomingCreditNote"));

            // AvailabilityGroup takes 109. Its constant is declared among the article keys, but
            // its number follows the cancelled documents.
            HistoryParticipatorType.AvailabilityGroup = new HistoryParticipatorType();
            HistoryParticipatorType.AvailabilityGroup._value = (HistoryParticipatorType.AVAILABILITYGROUP);
            HistoryParticipatorType.AvailabilityGroup.NumericValue = (109);
            HistoryParticipatorType.AvailabilityGroup.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("AvailabilityGroup"));

            // Venue takes 110 and reads "Venue".
            HistoryParticipatorType.Venue = new HistoryParticipatorType();
            HistoryParticipatorType.Venue._value = (HistoryParticipatorType.VENUE);
            HistoryParticipatorType.Venue.NumericValue = (110);
            HistoryParticipatorType.Venue.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Venue"));

            // ProjectFeeScale takes 111, separate from Project at 35.
            HistoryParticipatorType.ProjectFeeScale = new HistoryParticipatorType();
            HistoryParticipatorType.ProjectFeeScale._value = (HistoryParticipatorType.PROJECTFEESCALE);
            HistoryParticipatorType.ProjectFeeScale.NumericValue = (111);
            HistoryParticipatorType.ProjectFeeScale.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ProjectFeeScale"));

            // SubGroupTemplate takes 112, keyed by SUBGROUPTEMPLATE.
            HistoryParticipatorType.SubGroupTemplate = new HistoryParticipatorType();
            HistoryParticipatorType.SubGroupTemplate._value = (HistoryParticipatorType.SUBGROUPTEMPLATE);
            HistoryParticipatorType.SubGroupTemplate.NumericValue = (112);
            HistoryParticipatorType.SubGroupTemplate.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("SubGroupTemplate"));

            // ProcessShippingStatus takes 113, separate from Shipping at 15.
            HistoryParticipatorType.ProcessShippingStatus = new HistoryParticipatorType();
            HistoryParticipatorType.ProcessShippingStatus._value = (HistoryParticipatorType.PROCESSSHIPPINGSTATUS);
            HistoryParticipatorType.ProcessShippingStatus.NumericValue = (113);
            HistoryParticipatorType.ProcessShippingStatus.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ProcessShippingStatus"));

            // ExaminationDateGroup takes 114 and reads its own key.
            HistoryParticipatorType.ExaminationDateGroup = new HistoryParticipatorType();
            HistoryParticipatorType.ExaminationDateGroup._value = (HistoryParticipatorType.EXAMINATIONDATEGROUP);
            HistoryParticipatorType.ExaminationDateGroup.NumericValue = (114);
            HistoryParticipatorType.ExaminationDateGroup.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ExaminationDateGroup"));

            // PatchWarning takes 115, keyed by PATCHWARNING.
            HistoryParticipatorType.PatchWarning = new HistoryParticipatorType();
            HistoryParticipatorType.PatchWarning._value = (HistoryParticipatorType.PATCHWARNING);
            HistoryParticipatorType.PatchWarning.NumericValue = (115);
            HistoryParticipatorType.PatchWarning.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PatchWarning"));

            // ReleaseGroup takes 116. The numbers here are assigned in the same order in which the
            // fields are declared.
            HistoryParticipatorType.ReleaseGroup = new HistoryParticipatorType();
            HistoryParticipatorType.ReleaseGroup._value = (HistoryParticipatorType.RELEASEGROUP);
            HistoryParticipatorType.ReleaseGroup.NumericValue = (116);
            HistoryParticipatorType.ReleaseGroup.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ReleaseGroup"));

            // DeviceMovement takes 117. Its constant is declared before RELEASEGROUP, but the
            // numbers follow these blocks, not the constant order.
            HistoryParticipatorType.DeviceMovement = new HistoryParticipatorType();
            HistoryParticipatorType.DeviceMovement._value = (HistoryParticipatorType.DEVICEMOVEMENT);
            HistoryParticipatorType.DeviceMovement.NumericValue = (117);
            HistoryParticipatorType.DeviceMovement.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("DeviceMovement"));

            // CycleProcess takes 118 and reads "CycleProcess".
            HistoryParticipatorType.CycleProcess = new HistoryParticipatorType();
            HistoryParticipatorType.CycleProcess._value = (HistoryParticipatorType.CYCLEPROCESS);
            HistoryParticipatorType.CycleProcess.NumericValue = (118);
            HistoryParticipatorType.CycleProcess.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("CycleProcess"));

            // MailAccount takes 119, separate from Account (17) and BankAccount (46).
            HistoryParticipatorType.MailAccount = new HistoryParticipatorType();
            HistoryParticipatorType.MailAccount._value = (HistoryParticipatorType.MAILACCOUNT);
            HistoryParticipatorType.MailAccount.NumericValue = (119);
            HistoryParticipatorType.MailAccount.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("MailAccount"));

            // DunningSetting takes 120, keyed by DUNNINGSETTING.
            HistoryParticipatorType.DunningSetting = new HistoryParticipatorType();
            HistoryParticipatorType.DunningSetting._value = (HistoryParticipatorType.DUNNINGSETTING);
            HistoryParticipatorType.DunningSetting.NumericValue = (120);
            HistoryParticipatorType.DunningSetting.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("DunningSetting"));

            // CancellationReason takes 121 and reads its own key.
            HistoryParticipatorType.CancellationReason = new HistoryParticipatorType();
            HistoryParticipatorType.CancellationReason._value = (HistoryParticipatorType.CANCELLATIONREASON);
            HistoryParticipatorType.CancellationReason.NumericValue = (121);
            HistoryParticipatorType.CancellationReason.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("CancellationReason"));

            // Competitor takes 122 and reads "Competitor".
            HistoryParticipatorType.Competitor = new HistoryParticipatorType();
            HistoryParticipatorType.Competitor._value = (HistoryParticipatorType.COMPETITOR);
            HistoryParticipatorType.Competitor.NumericValue = (122);
            HistoryParticipatorType.Competitor.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Competitor"));

            // Smtp takes 123. Both its Value and its translation key are the SMTP constant.
            HistoryParticipatorType.Smtp = new HistoryParticipatorType();
            HistoryParticipatorType.Smtp._value = (HistoryParticipatorType.SMTP);
            HistoryParticipatorType.Smtp.NumericValue = (123);
            HistoryParticipatorType.Smtp.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation(SMTP));

            // WebShopGroup takes 124, keyed by WEBSHOPGROUP.
            HistoryParticipatorType.WebShopGroup = new HistoryParticipatorType();
            HistoryParticipatorType.WebShopGroup._value = (HistoryParticipatorType.WEBSHOPGROUP);
            HistoryParticipatorType.WebShopGroup.NumericValue = (124);
            HistoryParticipatorType.WebShopGroup.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("WebShopGroup"));

            // ArticleSelectionGroup takes 125, separate from ArticleGroup at 31.
            HistoryParticipatorType.ArticleSelectionGroup = new HistoryParticipatorType();
            HistoryParticipatorType.ArticleSelectionGroup._value = (HistoryParticipatorType.ARTICLESELECTIONGROUP);
            HistoryParticipatorType.ArticleSelectionGroup.NumericValue = (125);
            HistoryParticipatorType.ArticleSelectionGroup.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleSelectionGroup"));

            // LegalForm takes 126 and reads "LegalForm".
            HistoryParticipatorType.LegalForm = new HistoryParticipatorType();
            HistoryParticipatorType.LegalForm._value = (HistoryParticipatorType.LEGALFORM);
            HistoryParticipatorType.LegalForm.NumericValue = (126);
            HistoryParticipatorType.LegalForm.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("LegalForm"));

            // Department takes 127, keyed by DEPARTMENT.
            HistoryParticipatorType.Department = new HistoryParticipatorType();
            HistoryParticipatorType.Department._value = (HistoryParticipatorType.DEPARTMENT);
            HistoryParticipatorType.Department.NumericValue = (127);
            HistoryParticipatorType.Department.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Department"));

            // Priority takes 128 and reads "Priority".
            HistoryParticipatorType.Priority = new HistoryParticipatorType();
            HistoryParticipatorType.Priority._value = (HistoryParticipatorType.PRIORITY);
            HistoryParticipatorType.Priority.NumericValue = (128);
            HistoryParticipatorType.Priority.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Priority"));

            // ProcessProject takes 129. ProcessProjectType follows at 130.
            HistoryParticipatorType.ProcessProject = new HistoryParticipatorType();
            HistoryParticipatorType.ProcessProject._value = (HistoryParticipatorType.PROCESSPROJECT);
            HistoryParticipatorType.ProcessProject.NumericValue = (129);
            HistoryParticipatorType.ProcessProject.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ProcessProject"));

            // ProcessProjectType takes 130. The two keys differ in their whole text, so each
            // lookup finds only its own entry.
            HistoryParticipatorType.ProcessProjectType = new HistoryParticipatorType();
            HistoryParticipatorType.ProcessProjectType._value = (HistoryParticipatorType.PROCESSPROJECTTYPE);
            HistoryParticipatorType.ProcessProjectType.NumericValue = (130);
            HistoryParticipatorType.ProcessProjectType.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ProcessProjectType"));

            // TimeTableCategory takes 131. TimeTableTemplate comes later, at 136.
            HistoryParticipatorType.TimeTableCategory = new HistoryParticipatorType();
            HistoryParticipatorType.TimeTableCategory._value = (HistoryParticipatorType.TIMETABLECATEGORY);
            HistoryParticipatorType.TimeTableCategory.NumericValue = (131);
            HistoryParticipatorType.TimeTableCategory.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TimeTableCategory"));

            // EuropeanVatInformationCheck takes 132 and reads its own key.
            HistoryParticipatorType.EuropeanVatInformationCheck = new HistoryParticipatorType();
            HistoryParticipatorType.EuropeanVatInformationCheck._value = (HistoryParticipatorType.EUROPEANVATINFORMATIONCHECK);
            HistoryParticipatorType.EuropeanVatInformationCheck.NumericValue = (132);
            HistoryParticipatorType.EuropeanVatInformationCheck.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("EuropeanVatInformationCheck"));

            // Insurance takes 133, keyed by INSURANCE.
            HistoryParticipatorType.Insurance = new HistoryParticipatorType();
            HistoryParticipatorType.Insurance._value = (HistoryParticipatorType.INSURANCE);
            HistoryParticipatorType.Insurance.NumericValue = (133);
            HistoryParticipatorType.Insurance.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Insurance"));

            // Utilization takes 134 and reads "Utilization".
            HistoryParticipatorType.Utilization = new HistoryParticipatorType();
            HistoryParticipatorType.Utilization._value = (HistoryParticipatorType.UTILIZATION);
            HistoryParticipatorType.Utilization.NumericValue = (134);
            HistoryParticipatorType.Utilization.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Utilization"));

            // ArticleInstance takes 135, another entry separate from Article at 36.
            HistoryParticipatorType.ArticleInstance = new HistoryParticipatorType();
            HistoryParticipatorType.ArticleInstance._value = (HistoryParticipatorType.ARTICLEINSTANCE);
            HistoryParticipatorType.ArticleInstance.NumericValue = (135);
            HistoryParticipatorType.ArticleInstance.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ArticleInstance"));

            // TimeTableTemplate takes 136 and pairs in naming with TimeTableCategory at 131.
            HistoryParticipatorType.TimeTableTemplate = new HistoryParticipatorType();
            HistoryParticipatorType.TimeTableTemplate._value = (HistoryParticipatorType.TIMETABLETEMPLATE);
            HistoryParticipatorType.TimeTableTemplate.NumericValue = (136);
            HistoryParticipatorType.TimeTableTemplate.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TimeTableTemplate"));

            // Basket takes 137, keyed by BASKET.
            HistoryParticipatorType.Basket = new HistoryParticipatorType();
            HistoryParticipatorType.Basket._value = (HistoryParticipatorType.BASKET);
            HistoryParticipatorType.Basket.NumericValue = (137);
            HistoryParticipatorType.Basket.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Basket"));

            // PersonStatus takes 138, separate from HireStatus at 24.
            HistoryParticipatorType.PersonStatus = new HistoryParticipatorType();
            HistoryParticipatorType.PersonStatus._value = (HistoryParticipatorType.PERSONSTATUS);
            HistoryParticipatorType.PersonStatus.NumericValue = (138);
            HistoryParticipatorType.PersonStatus.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PersonStatus"));

            // GenericNumber takes 139. GenericTextVariable follows at 143.
            HistoryParticipatorType.GenericNumber = new HistoryParticipatorType();
            HistoryParticipatorType.GenericNumber._value = (HistoryParticipatorType.GENERICNUMBER);
            HistoryParticipatorType.GenericNumber.NumericValue = (139);
            HistoryParticipatorType.GenericNumber.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("GenericNumber"));

            // TurnoverGroup takes 140 and reads "TurnoverGroup".
            HistoryParticipatorType.TurnoverGroup = new HistoryParticipatorType();
            HistoryParticipatorType.TurnoverGroup._value = (HistoryParticipatorType.TURNOVERGROUP);
            HistoryParticipatorType.TurnoverGroup.NumericValue = (140);
            HistoryParticipatorType.TurnoverGroup.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TurnoverGroup"));

            // NoticeCategory takes 141, keyed by NOTICECATEGORY.
            HistoryParticipatorType.NoticeCategory = new HistoryParticipatorType();
            HistoryParticipatorType.NoticeCategory._value = (HistoryParticipatorType.NOTICECATEGORY);
            HistoryParticipatorType.NoticeCategory.NumericValue = (141);
            HistoryParticipatorType.NoticeCategory.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("NoticeCategory"));

            // ReminderCategory takes 142, separate from Reminder at 9.
            HistoryParticipatorType.ReminderCategory = new HistoryParticipatorType();
            HistoryParticipatorType.ReminderCategory._value = (HistoryParticipatorType.REMINDERCATEGORY);
            HistoryParticipatorType.ReminderCategory.NumericValue = (142);
            HistoryParticipatorType.ReminderCategory.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ReminderCategory"));

            // GenericTextVariable takes 143 and reads its own key.
            HistoryParticipatorType.GenericTextVariable = new HistoryParticipatorType();
            HistoryParticipatorType.GenericTextVariable._value = (HistoryParticipatorType.GENERICTEXTVARIABLE);
            HistoryParticipatorType.GenericTextVariable.NumericValue = (143);
            HistoryParticipatorType.GenericTextVariable.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("GenericTextVariable"));

            // TimeTrackingPreset takes 144. Its template follows at 146, with PrintServer in
            // between.
            HistoryParticipatorType.TimeTrackingPreset = new HistoryParticipatorType();
            HistoryParticipatorType.TimeTrackingPreset._value = (HistoryParticipatorType.TIMETRACKINGPRESET);
            HistoryParticipatorType.TimeTrackingPreset.NumericValue = (144);
            HistoryParticipatorType.TimeTrackingPreset.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TimeTrackingPreset"));

            // PrintServer takes 145, keyed by PRINTSERVER.
            HistoryParticipatorType.PrintServer = new HistoryParticipatorType();
            HistoryParticipatorType.PrintServer._value = (HistoryParticipatorType.PRINTSERVER);
            HistoryParticipatorType.PrintServer.NumericValue = (145);
            HistoryParticipatorType.PrintServer.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PrintServer"));

            // TimeTrackingPresetTemplate takes 146. Its key begins with TIMETRACKINGPRESET, but
            // whole-string matching keeps the two apart.
            HistoryParticipatorType.TimeTrackingPresetTemplate = new HistoryParticipatorType();
            HistoryParticipatorType.TimeTrackingPresetTemplate._value = (HistoryParticipatorType.TIMETRACKINGPRESETTEMPLATE);
            HistoryParticipatorType.TimeTrackingPresetTemplate.NumericValue = (146);
            HistoryParticipatorType.TimeTrackingPresetTemplate.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("TimeTrackingPresetTemplate"));

            // SecurityDepositRate takes 147 and reads "SecurityDepositRate".
            HistoryParticipatorType.SecurityDepositRate = new HistoryParticipatorType();
            HistoryParticipatorType.SecurityDepositRate._value = (HistoryParticipatorType.SECURITYDEPOSITRATE);
            HistoryParticipatorType.SecurityDepositRate.NumericValue = (147);
            HistoryParticipatorType.SecurityDepositRate.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("SecurityDepositRate"));

            // Contract takes 148. In the GetTypes example, a predicate keeping numbers below 50
            // removes it.
            HistoryParticipatorType.Contract = new HistoryParticipatorType();
            HistoryParticipatorType.Contract._value = (HistoryParticipatorType.CONTRACT);
            HistoryParticipatorType.Contract.NumericValue = (148);
            HistoryParticipatorType.Contract.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Contract"));

            // WorkingTimeModelTemplate takes 149, the highest number here. A new entry needs a
            // constant for its key, a static field and a block like this one with an unused
            // number, such as 150, so that both lookups stay unambiguous.
            HistoryParticipatorType.WorkingTimeModelTemplate = new HistoryParticipatorType();
            HistoryParticipatorType.WorkingTimeModelTemplate._value = (HistoryParticipatorType.WORKINGTIMEMODELTEMPLATE);
            HistoryParticipatorType.WorkingTimeModelTemplate.NumericValue = (149);
            HistoryParticipatorType.WorkingTimeModelTemplate.DisplayName = (IxriNo.DataWarehouse.Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("WorkingTimeModelTemplate"));
        }
    }
    #endregion
}
