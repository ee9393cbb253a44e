/*
 * Holds one data-warehouse connection profile together with the user's interface preferences, as a
 * single mutable object with public properties. The MySQL and cloud credentials are kept in their
 * backing fields only in the form returned by Encrypter.EncryptString, and they are decrypted
 * again on every read. The constructor creates the collections that callers expect to find already
 * present, copies the log path, and then runs InitializeTranslations. InitializeTranslations loads
 * the translation collections through ConfigurationHandler and selects the active language.
 * Assigning Language picks the matching TranslationCollection and then hands this instance to
 * ConfigurationHandler to translate data-grid columns.
 */
#region using

using System;
using System.Collections.Generic;
using CyraRex.DataWarehouse.AddOns;
using CyraRex.DataWarehouse.Config;
using CyraRex.DataWarehouse.Notification;
using CyraRex.DataWarehouse.Units;
using CyraRex.DataWarehouse.Translation;
using IxriNo.DataWarehouse.Controller;
using System.IO;
using System.Xml.Serialization;
using System.Linq;

#endregion

namespace CyraRex.DataWarehouse
{
    using Format = IxriNo.DataWarehouse.Models.Config; // Date stands there

    /// <summary>
    /// The [Serializable] attribute permits field-based serialization. With it, the credential
    /// backing fields below are written exactly as they are held, which is their encrypted form.
    /// </summary>
    [Serializable]
    public class Configuration
    {
        /// <summary>
        /// FileName appends this extension to Identifier. For example, Identifier "abc" gives
        /// "abc.jtconfig" inside the application folder.
        /// </summary>
        public const string CONFIGURATION_EXTENSION = ".jtconfig";
        /// <summary>
        /// The value is read fresh from Config.AppDataFiles on each access. Here it is read only
        /// once, in the constructor, to seed LogPath.
        /// </summary>
        private string LOG_FILEPATH
        {

            get
            {
                return Config.AppDataFiles.LOG_FILE_PATH;
            }
        }

        private const string REGISTRATION_SERVICE = "RegistrationService.ashx";
        private const string CONNECTION_SERVICE = "ConnectionService.ashx";
        /// <summary>
        /// DefaultLanguage looks for this name among the loaded language names without regard to
        /// case. If no translation collection carries this name, DefaultLanguage returns an empty
        /// string.
        /// </summary>
        private const string DEFAULT_LANGUAGE = "English";

        /// <summary>
        /// This returns an empty string, so any path built on it stays relative to the process's
        /// current directory.
        /// </summary>
        public string DEFAULT_PDF_LAYOUT_PATH
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Path.Combine("", "logo_large.png") returns just "logo_large.png". The header image is
        /// therefore looked up relative to the working directory and not in a layout folder.
        /// </summary>
        public string DEFAULT_PDF_HEADER_IMAGE_PATH
        {
            get
            {
                return Path.Combine(DEFAULT_PDF_LAYOUT_PATH, "logo_large.png");
            }
        }

        /// <summary>
        /// This field is not stored in configuration file, but is part of runtime information of this configuration
        /// </summary>
        public string TempMasterKey{ get; set; }

        /// <summary>
        /// KeyFilePath, part of runtime environment
        /// </summary>
        public string KeyFilePath { get; set; }

        /// <summary>
        /// Marks, if first login done
        /// </summary>
        public bool? LanguageChosen { get; set; }

        /// <summary>
        /// Marks, if New Configuration is initialized
        /// </summary>
        public bool? SampleAuxiliariesCreated { get; set; }

        /// <summary>
        /// ProjectName
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// Version of Databasefile
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// This field is not stored in configuration file, but is part of runtime information of this configuration
        /// </summary>
        public string User { get; set; }

        /// <summary>
        /// Logfile path
        /// </summary>
        public string LogPath { get; set; }

        /// <summary>
        /// Logfile path for CustomSqlLog
        /// </summary>
        public string SQLLogPath { get; set; }

        /// <summary>
        /// This is a non-nullable DateTime. Until something assigns it, it holds default(DateTime),
        /// which is DateTime.MinValue, so "never synchronised" cannot be told apart from that date.
        /// </summary>
        public DateTime LastSynchronisation { get; set; }

        /// <summary>
        /// NotificationCollection, application lifetime variable
        /// </summary>
        public NotificationCollection NotificationCollection { get; set; }

        /// <summary>
        /// The constructor creates this collection and the property exposes no setter. Outside code
        /// can change its contents but cannot replace the instance.
        /// </summary>
        private UnitCollection _unitCollection;
        
        /// <summary>
        /// UnitCollection, application lifetime variable
        /// </summary>
        public UnitCollection UnitCollection
        {
            get
            {
                return _unitCollection;
            }
        }

        /// <summary>
        /// Like _unitCollection, this dictionary is created empty in the constructor and is
        /// reachable only through a get-only property. Its keys are string property names, and
        /// adding a key that already exists throws.
        /// </summary>
        private Dictionary<string, UnitDefinition> _propertyUnits;

        /// <summary>
        /// PropertyUnits dictionary
        /// </summary>
        public Dictionary<string, UnitDefinition> PropertyUnits
        {
            get
            {
                return _propertyUnits;
            }
        }

        /// <summary>
        /// The order of steps matters. The collections and LogPath are set up first, and
        /// InitializeTranslations runs last because the Language setter it may call passes this
        /// object to ConfigurationHandler.HandleDataGridTranslations. The grid-column lists and the
        /// string-to-string column maps are not created here, so they stay null until something
        /// assigns them.
        /// </summary>
        public Configuration()
        {           
            // This value is taken from NotificationCollection.Instance() instead of being
            // constructed here. The public setter still allows it to be replaced later.
            NotificationCollection = NotificationCollection.Instance();
            _propertyUnits = new Dictionary<string, UnitDefinition>();
            _unitCollection = new Units.UnitCollection();
            _dateFormats = new List<Format.Date>();
            // The exportable-property dictionaries all start empty, so flags can be added or
            // looked up straight after construction without null checks. Their setters accept any
            // replacement, including null.
            _transport_exportableProperties = new Dictionary<string, bool>();
            _event_exportableProperties = new Dictionary<string, bool>();
            // WORKINGDAY_ExportableProperties and SUPPLIER_ExportableProperties are
            // auto-properties with no named backing field. They are therefore initialised through
            // their setters rather than through fields.
            WORKINGDAY_ExportableProperties = new Dictionary<string, bool>();
            _material_exportableProperties = new Dictionary<string, bool>();
            _preset_exportableProperties = new Dictionary<string, bool>();
            _customer_exportableProperties = new Dictionary<string, bool>();
            _crew_exportableProperties = new Dictionary<string, bool>();
            _skill_exportableProperties = new Dictionary<string, bool>();
            _billingExportableProperties = new Dictionary<string, bool>();
            _positionExportableProperties = new Dictionary<string, bool>();
            this.SUPPLIER_ExportableProperties = new Dictionary<string, bool>();

            // This copies the current value of the path. A later change to
            // Config.AppDataFiles.LOG_FILE_PATH does not reach LogPath, and assigning LogPath does
            // not change the source.
            LogPath = LOG_FILEPATH;

            // This call must come last. The Language getter it uses walks Languages, which is
            // still null until InitializeTranslations fills it.
            InitializeTranslations();
        }

        public string Identifier { get; set; }

        public string FileName
        {
            get
            {
                // Identifier is combined with the extension and placed under APPLICATION_FOLDER.
                // If Identifier is null, string.Format treats it as empty, and the file name
                // becomes just ".jtconfig".
                return Path.Combine(Config.AppDataFiles.APPLICATION_FOLDER, string.Format("{0}{1}", Identifier, CONFIGURATION_EXTENSION));
            }
        }

        public string Name { get; set; }

        /// <summary>
        /// These three storage-kind flags are independent booleans. Nothing in this class stops
        /// more than one of them from being true, or all from being false.
        /// </summary>
        public bool IsSqlite { get; set; }
        public bool IsMySql { get; set; }
        public bool IsCloud { get; set; }

        public string SqliteFilePath { get; set; }

        /// <summary>
        /// The field holds the encrypted text only. If MySqlServer is read before it is ever
        /// assigned, the null field is passed to Encrypter.DecryptString, and the result depends on
        /// that method.
        /// </summary>
        private string _mySqlServer;
        public string MySqlServer
        {
            get
            {
                // Each read calls DecryptString again, and no plain-text copy is cached. Callers
                // that need the value repeatedly pay for a decryption every time.
                return Encrypter.DecryptString(_mySqlServer);
            }
            set
            {
                // Whatever is assigned, null included, goes straight to EncryptString. Only that
                // method's result is kept.
                _mySqlServer = Encrypter.EncryptString(value);
            }
        }

        /// <summary>
        /// This property uses the same encrypt-on-set, decrypt-on-get storage as MySqlServer.
        /// </summary>
        private string _mySqlDatabase;
        public string MySqlDatabase
        {

            get
            {
                return Encrypter.DecryptString(_mySqlDatabase);
            }
            set
            {
                _mySqlDatabase = Encrypter.EncryptString(value);
            }
        }

        /// <summary>
        /// This property uses the same encrypted storage as MySqlServer, so the user name is never
        /// held in plain text inside the object.
        /// </summary>
        private string _mySqlUser;
        public string MySqlUser
        {
            get
            {
                return Encrypter.DecryptString(_mySqlUser);
            }
            set
            {
                _mySqlUser = Encrypter.EncryptString(value);
            }
        }

        /// <summary>
        /// The password is held only as EncryptString output and is decrypted again on each access
        /// to MySqlPassword.
        /// </summary>
        private string _mySqlPassword;
        public string MySqlPassword
        {
            get
            {
                return Encrypter.DecryptString(_mySqlPassword);
            }
            set
            {
                _mySqlPassword = Encrypter.EncryptString(value);
            }
        }

        public bool StoreUser { get; set; }

        

        /// <summary>
        /// Unlike the credentials, the three service URLs are plain auto-properties and are stored
        /// unencrypted.
        /// </summary>
        public string RegistrationServiceUrl
        {
            get;
            set;
        }

        public string ConnectionServiceUrl
        {
            get;
            set;
        }

        public string UpdateServiceUrl
        {
            get;
            set;
        }

        /// <summary>
        /// The cloud credentials follow the same encrypted backing-field pattern as the MySQL ones.
        /// </summary>
        private string _cloudUser;
        public string CloudUser
        {
            get
            {
                return Encrypter.DecryptString(_cloudUser);
            }
            set
            {
                _cloudUser = Encrypter.EncryptString(value);
            }
        }

        /// <summary>
        /// Reading CloudPassword returns DecryptString applied to the stored cipher text. Assigning
        /// it replaces that text with EncryptString of the new value.
        /// </summary>
        private string _cloudPassword;
        public string CloudPassword
        {
            get
            {
                return Encrypter.DecryptString(_cloudPassword);
            }
            set
            {
                _cloudPassword = Encrypter.EncryptString(value);
            }
        }

        /// <summary>
        /// The date, currency, length and weight formats each come as a Default and a current pair.
        /// Their fields are separate, and setting one member of a pair leaves the other unchanged.
        /// </summary>
        private Format.Date _defaultDateFormat;
        public Format.Date DefaultDateFormat
        {
            get
            {
                return _defaultDateFormat;
            }
            set
            {
                _defaultDateFormat = value;
            }
        }

        private Format.Date _dateFormat;

        public Format.Date DateFormat
        {
            get
            {
                return _dateFormat;
            }
            set
            {
                _dateFormat = value;
            }
        }
        
        /// <summary>
        /// The list of available date formats is created empty in the constructor and exposed
        /// without a setter. It can be filled but not replaced.
        /// </summary>
        private List<Format.Date> _dateFormats;
        public List<Format.Date> DateFormats
        {
            get
            {
                return _dateFormats;
            }
        }

        /// <summary>
        /// The currency pair holds Unit values that the constructor does not set. Both stay null
        /// until assigned.
        /// </summary>
        private Unit _defaultCurrencyFormat;
        public Unit DefaultCurrencyFormat
        {
            get
            {
                return _defaultCurrencyFormat;
            }
            set
            {
                _defaultCurrencyFormat = value;
            }
        }

        private Unit _currencyFormat;

        public Unit CurrencyFormat
        {
            get
            {
                return _currencyFormat;
            }
            set
            {
                _currencyFormat = value;
            }
        }


        /// <summary>
        /// The length format pair, like the others, is two independent Unit references with no
        /// fallback from LengthFormat to DefaultLengthFormat in this class.
        /// </summary>
        private Unit _defaultLengthFormat;

        public Unit DefaultLengthFormat
        {
            get
            {
                return _defaultLengthFormat;
            }
            set
            {
                _defaultLengthFormat = value;
            }
        }

        private Unit _lengthFormat;

        public Unit LengthFormat
        {
            get
            {
                return _lengthFormat;
            }
            set
            {
                _lengthFormat = value;
            }
        }


        /// <summary>
        /// The weight format pair also starts null and is never derived from UnitCollection here.
        /// </summary>
        private Unit _defaultWeightFormat;

        public Unit DefaultWeightFormat
        {
            get
            {
                return _defaultWeightFormat;
            }
            set
            {
                _defaultWeightFormat = value;
            }
        }

        private Unit _weightFormat;

        public Unit WeightFormat
        {
            get
            {
                return _weightFormat;
            }
            set
            {
                _weightFormat = value;
            }
        }



        /// <summary>
        /// This list and the other List&lt;GridColumnRepresentative&gt; properties in the class are
        /// not initialised, so code that reads them must allow for null.
        /// </summary>
        public List<GridColumnRepresentative> TemplateColumnColumns { get; set; }

        public List<GridColumnRepresentative> PropertyColumns { get; set; }

        public string DefaultDirectory { get; set; }

        public string ExportHeaderImagePath { get; set; }

        public string ExportFooterText { get; set; }

        public bool OpenWhenFinished { get; set; }

        public bool HidePreviousEvents { get; set; }

        public bool HideDuplicateBookingPopup { get; set; }

        /// <summary>
        /// The three event column maps are Dictionary&lt;string, string&gt; auto-properties with no
        /// initial instance. They stay null until assigned.
        /// </summary>
        public Dictionary<string, string> DefaultEventColumns {get;set;}
        public Dictionary<string, string> EventColumns { get; set; }
        public Dictionary<string, string> ShortEventColumns { get; set; }


        /// <summary>
        /// This field is created empty in the constructor. The setter can later swap in another
        /// dictionary or null.
        /// </summary>
        private Dictionary<string,bool> _event_exportableProperties;
        public Dictionary<string, bool> EVENT_ExportableProperties
        {
            get
            {
                return _event_exportableProperties;
            }
            set
            {
                _event_exportableProperties = value;
            }
        }

        public Dictionary<string,bool> WORKINGDAY_ExportableProperties { get; set; }

      


        /// <summary>
        /// Material _details_isExpended properties /////////////
        /// </summary>
        public bool MaterialManagementDetailsIsExpanded { get; set; }
        /// <summary>
        /// This is an int with no initialiser, so it starts at 0, which selects the first tab.
        /// </summary>
        public int MaterialManagementSelectedTabIndex { get; set; }
        public bool MATERIAL_DETAILS_NameIsExpanded { get; set; }
        public bool MATERIAL_DETAILS_EventsIsExpanded { get; set; }
        public bool MATERIAL_DETAILS_GroupingsIsExpanded { get; set; }
        public bool MATERIAL_DETAILS_PresetsIsExpanded { get; set; }
        public bool MATERIAL_DETAILS_PricesIsExpanded { get; set; }
        public bool MATERIAL_DETAILS_DimensionsIsExpanded { get; set; }
        public bool MATERIAL_DETAILS_DetailsIsExpanded { get; set; }
        public bool MATERIAL_DETAILS_FileInformationIsExpanded { get; set; }

        /// <summary>
        /// Preset _details_isExpended properties /////////////
        /// </summary>
        public bool PRESET_DETAILS_NameIsExpanded { get; set; }
        public bool PRESET_DETAILS_EventsIsExpanded { get; set; }
        public bool PRESET_DETAILS_PricesIsExpanded { get; set; }
        public bool PRESET_DETAILS_CalculatedIsExpanded { get; set; }
        public bool PRESET_DETAILS_DimensionsIsExpanded { get; set; }
        public bool PRESET_DETAILS_DetailsIsExpanded { get; set; }
        public bool PRESET_DETAILS_FileInformationIsExpanded { get; set; }


        /// <summary>
        /// The material and material-preset column maps are plain string-to-string dictionaries,
        /// and none is created in the constructor.
        /// </summary>
        public Dictionary<string, string> ShortMaterialColumns { get; set; }
        public Dictionary<string, string> MaterialColumns { get; set; }
        public Dictionary<string, string> ShortMaterialPresetsColumns { get; set; }
        public Dictionary<string, string> MaterialPresetsColumns { get; set; }
        public string MaterialGroupingProperty { get; set; }
        public bool GroupMaterial { get; set; }

        /// <summary>
        /// This field starts as the empty dictionary made in the constructor. The property simply
        /// forwards reads and writes to it.
        /// </summary>
        private Dictionary<string, bool> _material_exportableProperties;
        public Dictionary<string, bool> MATERIAL_ExportableProperties
        {
            get
            {
                return _material_exportableProperties;
            }
            set
            {
                _material_exportableProperties = value;
            }
        }

        private Dictionary<string, bool> _preset_exportableProperties;
        public Dictionary<string, bool> PRESET_ExportableProperties
        {
            get
            {
                return _preset_exportableProperties;
            }
            set
            {
                _preset_exportableProperties = value;
            }
        }

        /// <summary>
        /// Each template kind has a Changed flag and a Cached byte array. The flags start false and
        /// the arrays start null, and this class keeps no link between a flag and its array.
        /// </summary>
        public bool RtfTemplateOfferChanged { get; set; }
        public bool RtfTemplateConfirmationChanged { get; set; }
        public bool RtfTemplateBillChanged { get; set; }
        public bool RtfTemplateDeliverySheetChanged { get; set; }
        public bool RtfTemplateReminderChanged { get; set; }

        public bool RtfTemplateGeneralExportPortraitChanged { get; set; }
        public bool RtfTemplateGeneralExportLandscapeChanged { get; set; }
        
        public byte[] RtfTemplateOfferCached { get; set; }
        public byte[] RtfTemplateConfirmationCached { get; set; }
        public byte[] RtfTemplateBillCached { get; set; }
        public byte[] RtfTemplateDeliverySheetCached { get; set; }
        public byte[] RtfTemplateReminderCached { get; set; }

        public byte[] RtfTemplateGeneralExportPortraitCached { get; set; }
        public byte[] RtfTemplateGeneralExportLandscapeCached { get; set; }



        /// <summary>
        /// DefaultAgentHashcode is a plain string, and the agent, tax, terms, payment and shipping
        /// short-column lists next to it start null.
        /// </summary>
        public string DefaultAgentHashcode { get; set; }
        public List<GridColumnRepresentative> ShortAgentColumns { get; set; }
        public List<GridColumnRepresentative> ShortTaxColumns { get; set; }
        public List<GridColumnRepresentative> ShortTermsColumns { get; set; }
        public List<GridColumnRepresentative> ShortPaymentColumns { get; set; }
        public List<GridColumnRepresentative> ShortShippingColumns { get; set; }
        /// <summary>
        /// Billing and position exportable properties are created empty in the constructor, the
        /// same way as the upper-case ones.
        /// </summary>
        private Dictionary<string, bool> _billingExportableProperties;
        public Dictionary<string, bool> BillingExportableProperties
        {
            get
            {
                return _billingExportableProperties;
            }
            set
            {
                _billingExportableProperties = value;
            }
        }
        private Dictionary<string, bool> _positionExportableProperties;
        public Dictionary<string, bool> PositionExportableProperties
        {
            get
            {
                return _positionExportableProperties;
            }
            set
            {
                _positionExportableProperties = value;
            }
        }

        /// <summary>
        /// AddOns is not created in the constructor. Code that enumerates it before assignment
        /// meets a null list.
        /// </summary>
        public List<AddOn> AddOns { get; set; }

        public List<GridColumnRepresentative> AddOnColumns { get; set; }


        /// <summary>
        /// If true, local user and password will be stored. Save changes, that they are available at next start.
        /// </summary>
        public bool StoreLocalUser { get; set; }
        
        /// <summary>
        /// Name of local user to connect to Database. (optional, only stored locally).
        /// Source of local user might be combobox on login or a text appendix in user account
        /// </summary>
        public string LocalUserName { get; set; }

        /// <summary>
        /// Password of local user to connect to Database. (optional, only stored locally).
        /// </summary>
        public string LocalUserPassword { get; set; }

        public List<GridColumnRepresentative> UserAdministrationColumns { get; set; }

        /// <summary>
        /// The customer exportable-property dictionary starts empty in the constructor, and its
        /// setter can replace it.
        /// </summary>
        private Dictionary<string, bool> _customer_exportableProperties;
        public Dictionary<string, bool> CUSTOMER_ExportableProperties
        {
            get
            {
                return _customer_exportableProperties;
            }
            set
            {
                _customer_exportableProperties = value;
            }
        }
        public List<GridColumnRepresentative> CustomerColumns { get; set; }
        public List<GridColumnRepresentative> ShortCustomerColumns { get; set; }

        /// <summary>
        /// This auto-property is filled with an empty dictionary in the constructor through
        /// this.SUPPLIER_ExportableProperties.
        /// </summary>
        public Dictionary<string, bool> SUPPLIER_ExportableProperties { get; set; }
        public List<GridColumnRepresentative> SupplierColumns { get; set; }
        public List<GridColumnRepresentative> PersonGroupColumns { get; set; }
        public List<GridColumnRepresentative> TitleColumns { get; set; }
        public List<GridColumnRepresentative> PersonUserColumns { get; set; }
        public List<GridColumnRepresentative> SalutationColumns { get; set; }
        public List<GridColumnRepresentative> ReportColumns { get; set; }
        public List<GridColumnRepresentative> CrewColumns { get; set; }
        public List<GridColumnRepresentative> ShortCrewColumns { get; set; }
        public List<GridColumnRepresentative> SkillColumns { get; set; }
        public List<GridColumnRepresentative> StatusColumns { get; set; }

        /// <summary>
        /// The crew and skill exportable dictionaries are created empty in the constructor.
        /// </summary>
        private Dictionary<string, bool> _crew_exportableProperties;
        public Dictionary<string, bool> CREW_ExportableProperties
        {
            get
            {
                return _crew_exportableProperties;
            }
            set
            {
                _crew_exportableProperties = value;
            }
        }

        private Dictionary<string, bool> _skill_exportableProperties;
        public Dictionary<string, bool> SKILL_ExportableProperties
        {
            get
            {
                return _skill_exportableProperties;
            }
            set
            {
                _skill_exportableProperties = value;
            }
        }

        public List<GridColumnRepresentative> TransportColumns { get; set; }
        public List<GridColumnRepresentative> ShortTransportColumns { get; set; }
        public List<GridColumnRepresentative> TransportLicenseColumns { get; set; }
        public List<GridColumnRepresentative> TransportTypeColumns { get; set; }

        /// <summary>
        /// The transport exportable dictionary is the first one the constructor creates. As with
        /// the others, only its reference is guarded by construction, not its contents.
        /// </summary>
        private Dictionary<string, bool> _transport_exportableProperties;
        public Dictionary<string, bool> TRANSPORT_ExportableProperties
        {
            get
            {
                return _transport_exportableProperties;
            }
            set
            {
                _transport_exportableProperties = value;
            }
        }

        public List<GridColumnRepresentative> ArticleColumns { get; set; }

        public List<GridColumnRepresentative> ShortArticleColumns { get; set; }
        public List<GridColumnRepresentative> ShortContainerPiecesColumns { get; set; }

        public List<GridColumnRepresentative> ArticleSummaryColumns { get; set; }

        public List<GridColumnRepresentative> ArticleSummaryCheckoutColumns { get; set; }
        public List<GridColumnRepresentative> ArticleSummaryCheckoutColumnsSelling { get; set; }
        public List<GridColumnRepresentative> EmploymentSidebarTransportColumns { get; set; }
        public List<GridColumnRepresentative> EmploymentSidebarCrewColumns { get; set; }

        public List<GridColumnRepresentative> InventoryArticleColumns { get; set; }
        public List<GridColumnRepresentative> InventoryArticleSummaryColumns { get; set; }

        public List<GridColumnRepresentative> SupplyColumns { get; set; }
        public List<GridColumnRepresentative> ShortSupplyColumns { get; set; }
        public List<GridColumnRepresentative> SupplyCheckoutColumns { get; set; }

        public List<GridColumnRepresentative> StockRentalColumns { get; set; }
        public List<GridColumnRepresentative> StockCrewColumns { get; set; }
        public List<GridColumnRepresentative> StockTransportColumns { get; set; }
        public List<GridColumnRepresentative> StockSellingColumns { get; set; }
        public List<GridColumnRepresentative> StockFacilityColumns { get; set; }

        public List<GridColumnRepresentative> InventoryColumns { get; set; }

        public List<GridColumnRepresentative> ArticleGroupColumns { get; set; }
        public List<GridColumnRepresentative> WarehouseColumns { get; set; }
        public List<GridColumnRepresentative> WarehouseStoragePlaceColumns { get; set; }
        public List<GridColumnRepresentative> WarehouseStoragePlaceArticleColumns { get; set; }

        public List<GridColumnRepresentative> SidebarStockColumns { get; set; }

        public List<GridColumnRepresentative> SerialColumns { get; set; }
        public List<GridColumnRepresentative> SerialChooseColumns { get; set; }

        public List<GridColumnRepresentative> PositionSerialColumns { get; set; }

        /// <summary>
        /// SummarizeArticle, GroupProcessesByProject and HideArchivedProcesses have no initialiser,
        /// so they start false.
        /// </summary>
        public bool SummarizeArticle { get; set; }

        public bool GroupProcessesByProject { get; set; }
        public bool HideArchivedProcesses { get; set; }

        /// <summary>
        /// The field initialiser runs before the constructor body, so AllowDeselectArticle starts
        /// true. Most other boolean settings in the class start false.
        /// </summary>
        private bool _allowDeselectArticle = true;
        public bool AllowDeselectArticle
        {
            get
            {
                return _allowDeselectArticle;
            }
            set
            {
                _allowDeselectArticle = value;
            }
        }

        public List<GridColumnRepresentative> ProcessColumns { get; set; }
        public List<GridColumnRepresentative> ProcessChildrenColumns { get; set; }
        public List<GridColumnRepresentative> ProcessComingEventsColumns { get; set; }
        
        public List<GridColumnRepresentative> TimeTableColumns { get; set; }
        public List<GridColumnRepresentative> PositionColumns { get; set; }
        
        public List<GridColumnRepresentative> ProcessConvertToDeliveryNoteColumns { get; set; }
        public List<GridColumnRepresentative> ProcessStatusColumns { get; set; }
        public List<GridColumnRepresentative> ProcessConvertToReceiptNoteColumns { get; set; }
        public List<GridColumnRepresentative> ProcessConvertToInvoiceColumns { get; set; }
        public List<GridColumnRepresentative> ProcessConvertToCreditNoteColumns { get; set; }

        public List<GridColumnRepresentative> ShortPositionColumns { get; set; }

        public List<GridColumnRepresentative> DisposalColumns { get; set; }


        public List<GridColumnRepresentative> DayFactorColumns { get; set; }

        public List<GridColumnRepresentative> ProductionTypeColumns { get; set; }
        
        public List<GridColumnRepresentative> DepreciationColumns { get; set; }
        public List<GridColumnRepresentative> AccountColumns { get; set; }
        public List<GridColumnRepresentative> BankAccountColumns { get; set; }
        public List<GridColumnRepresentative> ProjectColumns { get; set; }

        public List<GridColumnRepresentative> ValidationColumns { get; set; }

        public List<GridColumnRepresentative> ProcessPaymentColumns { get; set; }

        /// <summary>
        /// The Employment display flags all start false, so none of these parts is shown until they
        /// are set.
        /// </summary>
        public bool EmploymentShowProductionType { get; set; }
        public bool EmploymentShowIdentifier { get; set; }
        public bool EmploymentShowName { get; set; }
        public bool EmploymentShowName2 { get; set; }
        public bool EmploymentShowProject { get; set; }
        public bool EmploymentShowTimespan { get; set; }

        public List<GridColumnRepresentative> TemplateColumns { get; set; }
        public List<GridColumnRepresentative> DocumentColumns { get; set; }
        public List<GridColumnRepresentative> ShortDocumentColumns { get; set; }
        public List<GridColumnRepresentative> ImageColumns { get; set; }
        public List<GridColumnRepresentative> NoticeColumns { get; set; }
        public List<GridColumnRepresentative> HistoryColumns { get; set; }
        public List<GridColumnRepresentative> ReminderColumns { get; set; }
        public List<GridColumnRepresentative> StatisticSalesColumns { get; set; }
        public List<GridColumnRepresentative> TextBlockColumns { get; set; }

        public bool HideFormErrorPopup { get; set; }

        /// <summary>
        /// The backing field has no initialiser, so it starts at the enum value 0.
        /// </summary>
        private Config.ObjectType _defaultStartupWindow;
        public Config.ObjectType DefaultStartupWindow
        {
            get
            {
                // UNDEFINED is overwritten on the very next line. The getter therefore returns
                // exactly what _defaultStartupWindow holds.
                Config.ObjectType ret = Config.ObjectType.UNDEFINED;
                ret = _defaultStartupWindow;
                return ret;
            }
            set
            {
                _defaultStartupWindow = value;
            }
        }


        /// <summary>
        /// The window heights are doubles with no initialiser, so they start at 0.
        /// </summary>
        public double ProcessWindowHeight { get; set; }
        public double PositionWindowHeight { get; set; }


        /// <summary>
        /// DEFAULT_LANGUAGE is resolved against Languages. If the loaded list contains "ENGLISH",
        /// this returns "ENGLISH". If no entry matches, it returns an empty string.
        /// </summary>
        public string DefaultLanguage
        {
            get
            {
                return GetLanguage(DEFAULT_LANGUAGE);
            }
        }

        public string Language 
        {
            get
            {
                // The getter returns the spelling found in Languages rather than the stored raw
                // value. A stored value that matches no loaded language reads back as an empty
                // string, and so does a null one.
                return GetLanguage(_language);

            }
            set
            {
                // The raw value is kept as assigned. ChooseLanguage then runs before the grid
                // handler, so the handler already sees TranslationCollection switched whenever a
                // collection matches. For example, setting "german" while a collection named
                // "German" exists selects that collection, and the getter then returns "German".
                _language = value;
                ChooseLanguage(_language);
                // This runs on every assignment, including the one made from
                // InitializeTranslations during construction. At that point the handler receives
                // this instance before the constructor has returned.
                ConfigurationHandler.HandleDataGridTranslations(this);
            }
        }
        /// <summary>
        /// This field holds the value exactly as last assigned, in its original casing, even when
        /// it names no loaded language.
        /// </summary>
        private string _language;

        public List<string> Languages { get; set; }
        public List<TranslationCollection> TranslationCollections { get; set; }
        public TranslationCollection TranslationCollection { get; set; }

        /// <summary>
        /// This is a linear, case-insensitive search over Languages that returns the list's own
        /// spelling of the first match. A null or unmatched argument leaves the result as
        /// string.Empty. If Languages is still null, the loop throws.
        /// </summary>
        private string GetLanguage(string languageToReturn)
        {
            string language = string.Empty;
            
            for (int i = 0; i < Languages.Count; i++)
            {
                if (string.Compare(Languages[i], languageToReturn, true) == 0)
                {
                    language = Languages[i];
                    break;
                }
            }

            return language;


        }

        private void ChooseLanguage(string language)
        {
            // A null or empty name makes this a no-op, so TranslationCollection keeps its previous
            // value.
            if (!string.IsNullOrEmpty(language))
            {
                // The first collection whose Language matches without regard to case wins. If
                // nothing matches, TranslationCollection is left unchanged rather than cleared.
                for (int i = 0; i < TranslationCollections.Count; i++)
                {
                    if (string.Compare(TranslationCollections[i].Language, language, true) == 0)
                    {
                        TranslationCollection = TranslationCollections[i];
                        break;
                    }
                }
                
            }
        }
        
        public void InitializeTranslations()
        {
            // This replaces the collections with whatever
            // ConfigurationHandler.InitializeTranslations returns. Languages is then rebuilt from
            // their Language names in the same order, duplicates included.
            TranslationCollections = ConfigurationHandler.InitializeTranslations();
            Languages = new List<string>();
            for (int i = 0; i < TranslationCollections.Count; i++)
            {
                Languages.Add(TranslationCollections[i].Language);
            }       
     
            // This is the first run in the constructor, when _language is null, or a later run
            // where the stored language is no longer in the list. Either way the getter yields
            // empty, and the default language is assigned through the setter.
            if (string.IsNullOrEmpty(Language))
                Language = DefaultLanguage;

            // When the setter was skipped because the stored language is still valid, this call
            // re-selects the TranslationCollection from the freshly loaded list. When the setter
            // already ran, it picks the same collection again.
            ChooseLanguage(Language);
        }

        /// <summary>
        /// Name of the telephony line
        /// </summary>
        public string TapiLineName { get; set; }

        /// <summary>
        /// UseTapi is a plain field-backed flag that starts false, and setting it triggers nothing
        /// else.
        /// </summary>
        private bool _useTapi;
        public bool UseTapi
        {
            get
            {
                return _useTapi;
            }
            set
            {
                _useTapi = value;
            }
        }

        /// <summary>
        /// IP Address of PBX Phone
        /// </summary>
        public string PhoneSystemIpAddress { get; set; }

        /// <summary>
        /// Code before nation code like '00' for Germany - will be used to remove prefix from international phonenumbers from telephonesystem
        /// </summary>
        public int InternationDialingCode { get; set; }

        /// <summary>
        /// Will be removed from incoming numbers from the phonesystem (RemotePartyName)
        /// </summary>
        public string RemovePrefixIncomingNumber { get; set; }

        /// <summary>
        /// Will be added to outgoing number if there is no + and the phone is not from inside the company - use this for choosing a line to cover 
        /// the phone number with its costs
        /// </summary>
        public string AppendingPrefixOutgoingNumber { get; set; }


        #region ActiveSidebar

        /// <summary>
        /// The active sidebar names are stored strings with no default, so each stays null until
        /// assigned.
        /// </summary>
        public string ActiveSidebarArticle { get; set; }
        public string ActiveSidebarCustomer { get; set; }
        public string ActiveSidebarSupplier { get; set; }
        public string ActiveSidebarProcess { get; set; }
        public string ActiveSidebarCrew { get; set; }
        public string ActiveSidebarTransport { get; set; }
        public string ActiveSidebarAgent { get; set; }

        #endregion ActiveSidebar

        #region ExpanderControl - IsExpanded

        /// <summary>
        /// This expander and the others in this region start expanded because their fields are
        /// initialised to true.
        /// </summary>
        private bool _expanderDashboardUserControlComingEventsIsExpanded = true;
        public bool ExpanderDashboardUserControlComingEventsIsExpanded
        {
            get
            {
                return _expanderDashboardUserControlComingEventsIsExpanded;
            }
            set
            {
                _expanderDashboardUserControlComingEventsIsExpanded = value;
            }
        }

        private bool _expanderDashboardUserControlMissedCallsIsExpanded = true;
        public bool ExpanderDashboardUserControlMissedCallsIsExpanded
        {
            get
            {
                return _expanderDashboardUserControlMissedCallsIsExpanded;
            }
            set
            {
                _expanderDashboardUserControlMissedCallsIsExpanded = value;
            }
        }

        private bool _expanderDashboardUserControlReminderIsExpanded = true;
        public bool ExpanderDashboardUserControlReminderIsExpanded
        {
            get
            {
                return _expanderDashboardUserControlReminderIsExpanded;
            }
            set
            {
                _expanderDashboardUserControlReminderIsExpanded = value;
            }
        }

        /// <summary>
        /// The connected-processes expander likewise starts expanded, and its setter only stores
        /// the value.
        /// </summary>
        private bool _expanderProcessUserControlConnectedProcessesIsExpanded = true;
        public bool ExpanderProcessUserControlConnectedProcessesIsExpanded
        {
            get
            {
                return _expanderProcessUserControlConnectedProcessesIsExpanded;
            }
            set
            {
                _expanderProcessUserControlConnectedProcessesIsExpanded = value;
            }
        }

        #endregion ExpanderControl - IsExpanded

        /// <summary>
        /// This returns Name unchanged, so the result is null when no name has been set.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

    }

}
