/*
 * Holds one user's application settings in a single serializable object: database and cloud
 * connection data, window sizes, expander states, print choices, filter selections, timer
 * intervals and saved grid column layouts. A process-wide current configuration is reached through
 * the static Instance property, whose reads and writes go through two replaceable delegates.
 * Credential strings are kept only in the form returned by Controller.Encrypter and are decrypted
 * on every read. Translations load lazily: the first read of TranslationCollection runs
 * InitializeTranslations, which fills Languages and picks a collection through the Language setter
 * and ChooseLanguage, and that setter also makes the object the current Instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;

namespace IxriNo.DataWarehouse.Models.Config
{
    /// <summary>
    /// Field-based serializers honour [Serializable] and [NonSerialized], while
    /// System.Xml.Serialization works through public read/write properties and public fields and
    /// skips members marked XmlIgnore. The runtime-only members below (the open file stream, the
    /// loaded language names and translation collections, and the lazy-load guard) carry these
    /// markers because they are rebuilt at run time rather than restored from saved settings.
    /// </summary>
    [Serializable]
    public class Configuration
    {
        #region instance
        /// <summary>
        /// Two file extensions, legacy and current. FileName builds its path only with
        /// CONFIGURATION_EXTENSION, so a file that still has the legacy extension is never the path
        /// FileName returns.
        /// </summary>
        public const string CONFIGURATION_EXTENSION_LEGACY = ".jtconfig";
        public const string CONFIGURATION_EXTENSION = ".jtconfig2";

        private const string REGISTRATION_SERVICE = "RegistrationService.ashx";
        private const string CONNECTION_SERVICE = "ConnectionService.ashx";

        /// <summary>
        /// Delegate types for the pluggable accessors below; any method with a matching signature
        /// can be assigned to getInstance or setInstance.
        /// </summary>
        public delegate Configuration _getInstance();
        public delegate void _setInstance(Configuration config);

        /// <summary>
        /// The default getter and setter just read and write the private static _instance. Because
        /// both are public static fields, assigning other delegates redirects every read and write
        /// of Instance to any other store without changing the code that calls Instance.
        /// </summary>
        public static _getInstance getInstance = () => _instance;
        public static _setInstance setInstance = (Configuration config) => { _instance = config; };
        /// <summary>
        /// Backing store used only by the default delegates; once either delegate is replaced, this
        /// field need not reflect what Instance returns.
        /// </summary>
        private static Configuration _instance;

        /// <summary>
        /// Global access point for the current configuration. Setting Language on any configuration
        /// also assigns Instance, so the object whose language was set last becomes the current
        /// one. If getInstance or setInstance is set to null, every read or write of Instance
        /// throws a NullReferenceException.
        /// </summary>
        public static Configuration Instance
        {
            get => getInstance();
            set => setInstance(value);
        }

        #endregion

        #region Const 
        /// <summary>
        /// Compile-time switch; being const, it cannot be changed at run time or by a loaded
        /// settings file.
        /// </summary>
        public const bool IMPORT_MODE_DEBUG = false;
        #endregion

        #region Fields
        /// <summary>
        /// Static, so one value is shared by every Configuration object. Serializers do not write
        /// static fields, so this value is never stored with a configuration and has to be assigned
        /// at run time.
        /// </summary>
        public static string ABSENCE_ARTICLE_NAME;

        /// <summary>
        /// Read through a property on each access, so Initialize takes the value
        /// AppDataFiles.LOG_FILE_PATH has at construction time.
        /// </summary>
        private string LOG_FILEPATH => AppDataFiles.LOG_FILE_PATH;

        /// <summary>
        /// Excluded from field-based serialization because an open file handle cannot be restored
        /// from saved data; after such a load it is null until assigned.
        /// TransferConfigurationConnectionSettings hands the same stream object to the target, so
        /// closing or disposing it through one configuration affects the other.
        /// </summary>
        [NonSerialized]
        private FileStream _filestream;

        /// <summary>
        /// Legacy single-connection settings. As written by the obsolete MySqlServer through
        /// MySqlPassword properties, each field holds what Controller.Encrypter.EncryptString
        /// returns, and those properties are the only shown code that reads or writes them; MySql
        /// holds the same kind of data in current code.
        /// </summary>
        [Obsolete]
        private string _mySqlServer;

        [Obsolete]
        private string _mySqlPort;

        [Obsolete]
        private string _mySqlDatabase;

        [Obsolete]
        private string _mySqlUser;

        [Obsolete]
        private string _mySqlPassword;

        /// <summary>
        /// Cloud credentials in the form returned by EncryptString; set and read only through
        /// CloudUser and CloudPassword, each of which encrypts or decrypts on every access.
        /// </summary>
        private string _cloudUser;
        private string _cloudPassword;
        /// <summary>
        /// The two single date formats have no initializer and stay null until assigned; the list
        /// of formats is created by Initialize.
        /// </summary>
        private Date _defaultDateFormat;
        private Date _dateFormat;
        private List<Date> _dateFormats;
        /// <summary>
        /// Defaults for a freshly constructed object: EnableAutoDispo true, AutoSearchProcesses
        /// true, AllowDeselectArticle true, AutomateProcessValidation false.
        /// </summary>
        private bool _enableAutoDispo = true;
        /// <summary>
        /// Nullable so a loaded value can be missing; the AutoSearchProcesses getter turns null
        /// into true and stores it.
        /// </summary>
        private bool? _autoSearchProcesses = true;
        private bool _allowDeselectArticle = true;
        private bool _automateProcessValidation;

        /// <summary>
        /// Expander states default to true, so each of these expanders starts expanded on a new
        /// configuration until another state is stored.
        /// </summary>
        private bool _expanderDashboardUserControlComingEventsIsExpanded = true;
        private bool _expanderDashboardUserControlMissedCallsIsExpanded = true;
        private bool _expanderDashboardUserControlReminderIsExpanded = true;

        private bool _expanderProcessUserControlConnectedProcessesIsExpanded = true;

        private bool _expanderPositionInfoIsExpanded = true;
        private bool _expanderPositionInfo2IsExpanded = true;
        private bool _expanderPositionInfo3IsExpanded = true;

        private bool _expanderArticleInfoIsExpanded = true;
        private bool _expanderArticleInfo2IsExpanded = true;
        private bool _expanderArticleInfo3IsExpanded = true;
        private bool _expanderPositionLineItemsInfosIsExpanded = true;

        /// <summary>
        /// Background-image defaults differ by output: every Pdf variant starts true, and every
        /// Printout variant starts false except Rapport, whose printout and PDF flags both start
        /// true.
        /// </summary>
        private bool _showBackgroundImageOnPrintoutProcess;
        private bool _showBackgroundImageOnPdfProcess = true;
        private bool _showBackgroundImageOnPrintoutNonGroupedPackingList;
        private bool _showBackgroundImageOnPdfNonGroupedPackingList = true;
        private bool _showBackgroundImageOnPrintoutPackingList;
        private bool _showBackgroundImageOnPdfPackingList = true;

        private bool _showBackgroundImageOnPrintoutRapport = true;
        private bool _showBackgroundImageOnPdfRapport = true;

        private bool _showBackgroundImageOnPrintoutArticle;
        private bool _showBackgroundImageOnPdfArticle = true;

        private bool _showBackgroundImageOnPrintoutBarcodeArticle;
        private bool _showBackgroundImageOnPdfBarcodeArticle = true;

        private bool _showBackgroundImageOnPrintoutCustomer;
        private bool _showBackgroundImageOnPdfCustomer = true;

        private bool _showBackgroundImageOnPrintoutSupplier;
        private bool _showBackgroundImageOnPdfSupplier = true;

        private bool _showBackgroundImageOnPrintoutCrew;
        private bool _showBackgroundImageOnPdfCrew = true;

        private bool _showBackgroundImageOnPrintoutTransport;
        private bool _showBackgroundImageOnPdfTransport = true;

        /// <summary>
        /// Highlighting chart and the disposal handler sidebar both start shown or expanded.
        /// </summary>
        private bool _showProcessHightlightingChart = true;

        private bool _disposalHandlerArticleGroupSidebarIsExpanded = true;

        /// <summary>
        /// Default 5. CallingHandlerAutoCloseInterval passes values through unchanged, so 0 or a
        /// negative number is stored and returned as given.
        /// </summary>
        private int _callingHandlerAutoCloseInterval = 5;

        /// <summary>
        /// Display name looked up in Languages by DefaultLanguage. If no loaded translation
        /// collection has this DisplayName, compared case-insensitively, DefaultLanguage returns
        /// the empty string.
        /// </summary>
        private const string DEFAULT_LANGUAGE = "English";

        /// <summary>
        /// Name as last assigned through the Language setter. The Language getter never returns
        /// this field directly; it maps it onto the spelling found in Languages.
        /// </summary>
        private string _language;

        /// <summary>
        /// Runtime list of display names, rebuilt by InitializeTranslations from
        /// TranslationCollections each time that method runs.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private List<string> _languages;

        /// <summary>
        /// All loaded collections, filled by InitializeTranslations through ConfigurationHandler;
        /// ChooseLanguage searches this list by DisplayName.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private List<TranslationCollection> _translationCollections;

        /// <summary>
        /// One-shot guard for the lazy TranslationCollection getter. The first read that finds no
        /// active collection sets it and runs InitializeTranslations; later reads that still find
        /// none install a placeholder with IsoCode "de-de" instead of loading again. No code in
        /// this class resets it, so the automatic load runs at most once per object.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private bool _initializeTranslationsForced;

        /// <summary>
        /// Active collection. Every shown assignment goes through the TranslationCollection setter,
        /// which keeps TranslationCollectionNumericValue in step with it.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private TranslationCollection _translationCollection;

        /// <summary>
        /// Off on a new configuration; exposed unchanged through UseTapi.
        /// </summary>
        private bool _useTapi;

        /// <summary>
        /// Starts at 0; OfficeScreenControllingOfferProbability applies no range check.
        /// </summary>
        private int _officeScreenControllingOfferProbability;

        /// <summary>
        /// Saved filter templates. These may be null after a load or an assignment; the
        /// ProcessFilterData, ProcessProjectFilterData and ArticleFilterData getters replace null
        /// with a new empty list.
        /// </summary>
        private List<FilterTemplate> _processFilterData;

        private List<FilterTemplate> _processProjectFilterData;

        private List<FilterTemplate> _articleFilterData;

        #region Process Screens

        /// <summary>
        /// Item counts for the process screens default to 15. Of these, only
        /// ProcessScreenProductionItemsToShow repairs a stored value of 1 or less when read; the
        /// others return whatever was stored, including 0 or negatives.
        /// </summary>
        private int _processScreenRentalItemsToShow = 15;

        private int _processScreenRentalArticleReturnItemsToShow = 15;

        private int _processScreenSellingItemsToShow = 15;

        private int _processScreenServiceItemsToShow = 15;

        /// <summary>
        /// Day counts with defaults 2 and 5, returned unchanged by their properties.
        /// </summary>
        private int _processScreenServiceToDoDays = 2;

        private int _processScreenServiceOfferNoChangeDays = 5;

        private int _processScreenDeviceCheckItemsToShow = 15;

        private int _processScreenProductionItemsToShow = 15;

        /// <summary>
        /// Timer periods, in seconds as the names state, default to 15, with 60 for the timetable
        /// and the availability overview. Their getters reset any stored value of 1 or less back to
        /// these same defaults and write the default into the field.
        /// </summary>
        private int _processScreenRentalTimerTickSeconds = 15;

        /// <summary>
        /// Starts true; its property applies no repair.
        /// </summary>
        private bool _processScreensDisplayNextWorkingDay = true;

        private int _processScreenRentalArticleReturnTimerTickSeconds = 15;

        private int _processScreenSellingTimerTickSeconds = 15;

        private int _processScreenServiceTimerTickSeconds = 15;

        private int _processScreenDeviceCheckTimerTickSeconds = 15;

        private int _processScreenProductionTimerTickSeconds = 15;

        private int _processScreenEmploymentTimerTickSeconds = 15;

        private int _processScreenTimetableTimerTickSeconds = 60;

        private int _availabilityOverviewTimerTickSeconds = 60;

        private int _processScreenTransportTimerTickSeconds = 15;

        #endregion

        #region OfficeScreenControlling

        /// <summary>
        /// Office-screen controlling expanders and section toggles all start true.
        /// </summary>
        private bool _expanderOfficeScreenControllingUserControlChartsIsExpanded = true;
        private bool _expanderOfficeScreenControllingUserControlTablesIsExpanded = true;
        private bool _expanderOfficeScreenControllingUserControlShowOffers = true;
        private bool _expanderOfficeScreenControllingUserControlShowConfirmation = true;
        private bool _expanderOfficeScreenControllingUserControlShowInvoice = true;
        private bool _expanderOfficeScreenControllingUserControlShowCosts = true;
        private bool _expanderOfficeScreenControllingUserControlShowIncomingPayments = true;
        private bool _expanderOfficeScreenControllingUserControlShowOrders = true;
        private bool _expanderOfficeScreenControllingUserControlShowIncomingInvoices = true;
        private bool _expanderOfficeScreenControllingUserControlShowExpectedCostsOffers = true;
        private bool _expanderOfficeScreenControllingUserControlShowExpectedCostsConfirmation = true;
        private bool _expanderOfficeScreenControllingUserControlShowSumOffers = true;
        private bool _expanderOfficeScreenControllingUserControlShowSumConfirmation = true;
        private bool _expanderOfficeScreenControllingUserControlShowSumInvoice = true;


        /// <summary>
        /// These three intervals default to 15, but unlike the process-screen timers their getters
        /// apply no lower bound, so a stored 0 is returned as 0.
        /// </summary>
        private int _officeScreenControllingTimerTickSeconds = 15;

        private int _officeScreenBrowserTimerTickSeconds = 15;

        private int _screenAutomationTimerTickSeconds = 15;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Field initializers run before this body, so defaults such as expander states and timer
        /// periods are in place before Initialize. XmlSerializer requires a public parameterless
        /// constructor and calls it before filling properties from XML, so when it creates the
        /// object these defaults remain for every setting the XML omits.
        /// </summary>
        public Configuration()
        {
            Initialize(null);
        }

        /// <summary>
        /// Runs the same Initialize as the parameterless constructor, so both produce the same
        /// starting state.
        /// </summary>
        public Configuration(string path)
        {
            Initialize(path);
        }

        /// <summary>
        /// Creates the two MySqlConnectionData holders and the date format list so none of them is
        /// null on a new object, and sets LogPath from AppDataFiles. Grid column lists, filter
        /// lists and most other reference-typed settings are not created here and start null.
        /// </summary>
        private void Initialize(string path)
        {
            // TransferConfigurationConnectionSettings calls DeepCopy on both holders of its
            // source, so these must not be null there; creating them here covers any source made
            // through a constructor.
            MySql = new MySqlConnectionData();
            MySqlReadReplica = new MySqlConnectionData();
            _dateFormats = new List<Date>();
            LogPath = LOG_FILEPATH;
        }

        #endregion

        #region Properties
        public string TempMasterKey { get; set; }

        public string KeyFilePath { get; set; }

        public bool? LanguageChosen { get; set; }

        /// <summary>
        /// Set by SetIdentifierForConfiguration together with a generated Identifier. While it is
        /// false, that method replaces Identifier with a new value even when Identifier is already
        /// non-empty.
        /// </summary>
        public bool FileNameIsMigrated { get; set; }

        public string Identifier { get; set; }
        /// <summary>
        /// Rebuilt from Identifier on every read, so changing Identifier changes the path this
        /// configuration refers to. Example: Identifier "abc" gives
        /// Path.Combine(APPLICATION_FOLDER, "abc.jtconfig2"); a null Identifier gives the bare name
        /// ".jtconfig2" in that folder.
        /// </summary>
        public string FileName => Path.Combine(AppDataFiles.APPLICATION_FOLDER, $"{Identifier}{CONFIGURATION_EXTENSION}");



        /// <summary>
        /// Public access to the non-serialized stream. TransferConfigurationConnectionSettings
        /// shares the same object with another configuration, so both then refer to one stream.
        /// </summary>
        public FileStream FileStream
        {
            get { return _filestream; }
            set { _filestream = value; }
        }

        /// <summary>
        /// Also the text returned by ToString.
        /// </summary>
        public string Name { get; set; }
        public string User { get; set; }
        public string LogPath { get; set; }
        /// <summary>
        /// Independent flags, copied together by TransferConfigurationConnectionSettings; no code
        /// in this class keeps them mutually exclusive.
        /// </summary>
        public bool IsSqlite { get; set; }
        public bool IsMySql { get; set; }

        public bool IsCloud { get; set; }

        public string SqliteFilePath { get; set; }

        /// <summary>
        /// This property is deprecated and should not be used anymore. Please use Configuration.MySql.Server
        /// </summary>
        [Obsolete("Use Configuration.MySql.Server")]
        public string MySqlServer
        {
            // The backing field holds only what EncryptString returns; each read decrypts it
            // again, so callers always receive the decrypted value, at the cost of one decryption
            // per read.
            get => Controller.Encrypter.DecryptString(_mySqlServer);
            set => _mySqlServer = Controller.Encrypter.EncryptString(value);
        }

        /// <summary>
        /// This property is deprecated and should not be used anymore. Please use Configuration.MySql.Port
        /// </summary>
        [Obsolete("Use Configuration.MySql.Port")]
        public string MySqlPort
        {
            get => Controller.Encrypter.DecryptString(_mySqlPort);
            // Same encrypt-on-write, decrypt-on-read pattern as MySqlServer; the port is kept as a
            // string, so no numeric check happens here.
            set => _mySqlPort = Controller.Encrypter.EncryptString(value);
        }

        /// <summary>
        /// This property is deprecated and should not be used anymore. Please use Configuration.MySql.Database
        /// </summary>
        [Obsolete("Use Configuration.MySql.Database")]
        public string MySqlDatabase
        {
            get => Controller.Encrypter.DecryptString(_mySqlDatabase);
            // Same pattern as MySqlServer, applied to the database name.
            set => _mySqlDatabase = Controller.Encrypter.EncryptString(value);
        }

        /// <summary>
        /// This property is deprecated and should not be used anymore. Please use Configuration.MySql.User
        /// </summary>
        [Obsolete("Use Configuration.MySql.User")]
        public string MySqlUser
        {
            get => Controller.Encrypter.DecryptString(_mySqlUser);
            // Same pattern as MySqlServer, applied to the user name.
            set => _mySqlUser = Controller.Encrypter.EncryptString(value);
        }

        /// <summary>
        /// This property is deprecated and should not be used anymore. Please use Configuration.MySql.Password
        /// </summary>
        [Obsolete("Use Configuration.MySql.Password")]
        public string MySqlPassword
        {
            get => Controller.Encrypter.DecryptString(_mySqlPassword);
            // Same pattern as MySqlServer, applied to the password.
            set => _mySqlPassword = Controller.Encrypter.EncryptString(value);
        }


        /// <summary>
        /// This property is deprecated and should not be used anymore. Please use Configuration.MySql.UseSsl
        /// </summary>
        [Obsolete("Use Configuration.MySql.UseSsl")]
        public bool MySqlUseSsl { get; set; }

        /// <summary>
        /// This property is deprecated and should not be used anymore. Please use Configuration.MySql.SslCaCertFilePath
        /// </summary>
        [Obsolete("Use Configuration.MySql.SslCaCertFilePath")]
        public string MySqlSslCaCertFilePath { get; set; }

        /// <summary>
        /// This property is deprecated and should not be used anymore. Please use Configuration.MySql.SslClientCertFilePath
        /// </summary>
        [Obsolete("Use Configuration.MySql.SslClientCertFilePath")]
        public string MySqlSslClientCertFilePath { get; set; }

        /// <summary>
        /// This property is deprecated and should not be used anymore. Please use Configuration.MySql.SslClientKeyFilePath
        /// </summary>
        [Obsolete("Use Configuration.MySql.SslClientKeyFilePath")]
        public string MySqlSslClientKeyFilePath { get; set; }

        /// <summary>
        /// Current connection settings for the main MySQL database. Created by Initialize and
        /// replaced by TransferConfigurationConnectionSettings with the result of DeepCopy on the
        /// source's holder.
        /// </summary>
        public MySqlConnectionData MySql { get; set; }

        /// <summary>
        /// Flag that goes with MySqlReadReplica; TransferConfigurationConnectionSettings copies
        /// both, so a target receives the replica data and the flag together.
        /// </summary>
        public bool MySqlUseReadReplica { get; set; }

        public MySqlConnectionData MySqlReadReplica { get; set; }

        public string CloudUser
        {
            // Decrypts on each read. TransferConfigurationConnectionSettings copies through these
            // properties, so the value is decrypted from the source and encrypted again into the
            // target.
            get => Controller.Encrypter.DecryptString(_cloudUser);
            set => _cloudUser = Controller.Encrypter.EncryptString(value);
        }

        public string CloudPassword
        {
            get => Controller.Encrypter.DecryptString(_cloudPassword);
            // Same decrypt-on-read, encrypt-on-write pattern as CloudUser.
            set => _cloudPassword = Controller.Encrypter.EncryptString(value);
        }

        /// <summary>
        /// Plain strings with no default; TransferConfigurationConnectionSettings does not copy
        /// them.
        /// </summary>
        public string RegistrationServiceUrl { get; set; }

        public string ConnectionServiceUrl { get; set; }

        public string UpdateServiceUrl { get; set; }

        /// <summary>
        /// Copies only connection and identity settings from source to target and leaves every UI,
        /// filter and column setting of target untouched. TempMasterKey, FileNameIsMigrated,
        /// LanguageChosen and the three service URLs are not copied either. LogPath is set to the
        /// current AppDataFiles.LOG_FILE_PATH instead of the source's value. A null source.MySql or
        /// source.MySqlReadReplica throws NullReferenceException at its DeepCopy call, after the
        /// earlier fields have already been written to target.
        /// </summary>
        public static void TransferConfigurationConnectionSettings(Configuration source, Configuration target)
        {
            target.Identifier = source.Identifier;
            target.KeyFilePath = source.KeyFilePath;
            // Reference assignment: both configurations now hold the same FileStream object.
            target.FileStream = source.FileStream;
            target.Name = source.Name;
            target.User = source.User;
            target.LogPath = AppDataFiles.LOG_FILE_PATH;
            target.IsSqlite = source.IsSqlite;
            target.IsMySql = source.IsMySql;
            target.IsCloud = source.IsCloud;
            target.SqliteFilePath = source.SqliteFilePath;
            // target receives the objects returned by DeepCopy, not the source's holder instances
            // themselves.
            target.MySql = source.MySql.DeepCopy();
            target.MySqlReadReplica = source.MySqlReadReplica.DeepCopy();
            target.MySqlUseReadReplica = source.MySqlUseReadReplica;
            target.CloudUser = source.CloudUser;
            target.CloudPassword = source.CloudPassword;
        }

        /// <summary>
        /// Assigns a new random identifier when Identifier is null or empty, or when
        /// FileNameIsMigrated is false, and then sets that flag so later calls keep the identifier.
        /// The "N" format gives 32 hexadecimal digits without hyphens or braces. Because FileName
        /// is derived from Identifier, the first call on an unmigrated configuration changes its
        /// file path even if Identifier was already set.
        /// </summary>
        public static void SetIdentifierForConfiguration(DatabaseApi.Adapter.Database client, Configuration configuration)
        {
            if (string.IsNullOrEmpty(configuration.Identifier) || !configuration.FileNameIsMigrated)
            {
                configuration.Identifier = Guid.NewGuid().ToString("N");
                configuration.FileNameIsMigrated = true;
            }
        }

        /// <summary>Checks one right of the given mask against this configuration (see UserRightsController).</summary>
        public bool ProoveUserRight(string userRightBitMask, UserRightContainer userRightContainer, string userRightValue) => UserRightsController.ProoveUserRight(this, userRightBitMask, userRightContainer, userRightValue);

        /// <summary>
        /// Same delegation as the overload above, but the container is passed as a string value
        /// rather than a UserRightContainer; both pass this configuration to UserRightsController
        /// as the first argument.
        /// </summary>
        public bool ProoveUserRight(string userRightBitMask, string userRightContainerValue, string userRightValue) => UserRightsController.ProoveUserRight(this, userRightBitMask, userRightContainerValue, userRightValue);



        public Date DefaultDateFormat
        {
            get => _defaultDateFormat;
            set => _defaultDateFormat = value;
        }

        public Date DateFormat
        {
            get => _dateFormat;
            set => _dateFormat = value;
        }

        /// <summary>
        /// Read-only property over the list created by Initialize; callers change its contents, not
        /// the reference. XmlSerializer fills a get-only List property by adding items to the
        /// existing instance.
        /// </summary>
        public List<Date> DateFormats => _dateFormats;

        public bool SummarizeArticle { get; set; }

        public bool EnableAutoDispo
        {
            get => _enableAutoDispo;
            set => _enableAutoDispo = value;
        }

        public bool GroupProcessesByProject { get; set; }

        public bool HideArchivedProcesses { get; set; }

        public bool HideCancelledProcesses { get; set; }

        public bool HideExportedProcesses { get; set; }

        /// <summary>
        /// Never returns null: a null stored value is turned into true and written back to the
        /// field on the next read. An assigned false is kept.
        /// </summary>
        public bool? AutoSearchProcesses
        {
            get
            {
                if (!_autoSearchProcesses.HasValue)
                {
                    _autoSearchProcesses = true;
                }

                return _autoSearchProcesses;
            }
            set => _autoSearchProcesses = value;
        }

        public bool HideArchivedArticles { get; set; }

        public bool HideCheckedArticles { get; set; }

        public bool HideFullyTranslatedArticles { get; set; }

        public bool AllowDeselectArticle
        {
            get => _allowDeselectArticle;
            set => _allowDeselectArticle = value;
        }

        public bool EmploymentShowProductionType { get; set; }

        public bool EmploymentShowIdentifier { get; set; }

        public bool EmploymentShowName { get; set; }

        public bool EmploymentShowName2 { get; set; }

        public bool EmploymentShowProject { get; set; }

        public bool EmploymentShowTimespan { get; set; }

        public bool HideFormErrorPopup { get; set; }

        /// <summary>
        /// Window state and sizes have no initializer; the sizes start at 0.0 on a new
        /// configuration.
        /// </summary>
        public WindowState ProcessWindowState { get; set; }

        public double ProcessWindowHeight { get; set; }

        public double ProcessWindowWidth { get; set; }

        public double PlanningProcessWindowHeight { get; set; }
        public double PlanningProcessWindowWidth { get; set; }
        public double PrePlanningProcessWindowHeight { get; set; }
        public double PrePlanningProcessWindowWidth { get; set; }

        public bool ProcessWindowPreviewIsExpanded { get; set; }

        public bool ProcessWindowPositionsSubGroupTreeIsExpanded { get; set; }

        public bool PositionsCalculationUserControlProcessAndSubGroupsAreExpanded { get; set; }

        public bool PdfHandlerSettingsIsExpanded { get; set; }

        public double PositionWindowHeight { get; set; }

        public double PositionWindowWidth { get; set; }

        public double MassDisposalWindowHeight { get; set; }

        public double MassDisposalWindowWidth { get; set; }

        /// <summary>
        /// Null until set.
        /// </summary>
        public string MassDisposalDetailsTabDefault { get; set; }

        /// <summary>
        /// Nullable settings here distinguish a value that was never stored (null) from an explicit
        /// false. Unlike AutoSearchProcesses, this class gives them no default when read.
        /// </summary>
        public bool? MassDisposalDetailsExpanded { get; set; }

        public bool? MassDispoalCheckTemporaryWarehouseAvailabilitiesOnClick { get; set; }

        public bool MassDisposalHandlerArticleGroupSortType { get; set; }

        public bool BillingWindowPreviewIsExpanded { get; set; }

        public double DisposalWindowHeight { get; set; }

        public double DisposalWindowWidth { get; set; }

        public double MassSupplyWindowHeight { get; set; }

        public double MassSupplyWindowWidth { get; set; }

        /// <summary>
        /// Heights for the article handler layouts, all 0.0 until stored.
        /// </summary>
        public double ArticleCrewFullHandlerHeight { get; set; }

        public double ArticleCrewSingleHandlerHeight { get; set; }

        public double ArticleCrewSummaryHandlerHeight { get; set; }

        public double ArticleFacilityFullHandlerHeight { get; set; }

        public double ArticleFacilityFullMultiHandlerHeight { get; set; }

        public double ArticleFacilitySingleHandlerHeight { get; set; }

        public double ArticleFacilitySummaryHandlerHeight { get; set; }

        public double ArticleFullHandlerHeight { get; set; }

        public double ArticleSellingFullHandlerHeight { get; set; }

        public double ArticleSellingFullMultiHandlerHeight { get; set; }

        public double ArticleRentalFullMultiHandlerHeight { get; set; }

        public double ArticleSellingSingleHandlerHeight { get; set; }

        public double ArticleSellingSummaryHandlerHeight { get; set; }

        public double ArticleServiceSingleHandlerHeight { get; set; }

        public double ArticleSingleHandlerHeight { get; set; }

        public double ArticleStocklessSingleHandlerHeight { get; set; }

        public double ArticleSummaryHandlerHeight { get; set; }

        public double ArticleTransportFullHandlerHeight { get; set; }

        public double ArticleTransportSingleHandlerHeight { get; set; }

        public double ArticleTransportSummaryHandlerHeight { get; set; }

        /// <summary>
        /// Names of the active sidebar per area; null until stored.
        /// </summary>
        public string ActiveSidebarArticle { get; set; }

        public string ActiveSidebarCustomer { get; set; }

        public string ActiveSidebarSupplier { get; set; }

        public string ActiveSidebarProcess { get; set; }

        public string ActiveSidebarCrew { get; set; }

        public string ActiveSidebarTransport { get; set; }

        public string ActiveSidebarAgent { get; set; }

        public bool ProcessSidebarTimetableShowNotRequired { get; set; }

        /// <summary>
        /// Plain pass-throughs to fields initialized true; no validation or side effects.
        /// </summary>
        public bool ExpanderDashboardUserControlComingEventsIsExpanded
        {
            get => _expanderDashboardUserControlComingEventsIsExpanded;
            set => _expanderDashboardUserControlComingEventsIsExpanded = value;
        }

        public bool ExpanderDashboardUserControlMissedCallsIsExpanded
        {
            get => _expanderDashboardUserControlMissedCallsIsExpanded;
            set => _expanderDashboardUserControlMissedCallsIsExpanded = value;
        }

        public bool ExpanderDashboardUserControlReminderIsExpanded
        {
            get => _expanderDashboardUserControlReminderIsExpanded;
            set => _expanderDashboardUserControlReminderIsExpanded = value;
        }

        public bool ExpanderProcessUserControlConnectedProcessesIsExpanded
        {
            get => _expanderProcessUserControlConnectedProcessesIsExpanded;
            set => _expanderProcessUserControlConnectedProcessesIsExpanded = value;
        }

        public bool ExpanderPositionInfoIsExpanded
        {
            get => _expanderPositionInfoIsExpanded;
            set => _expanderPositionInfoIsExpanded = value;
        }

        public bool ExpanderPositionInfo2IsExpanded
        {
            get => _expanderPositionInfo2IsExpanded;
            set => _expanderPositionInfo2IsExpanded = value;
        }

        public bool ExpanderPositionInfo3IsExpanded
        {
            get => _expanderPositionInfo3IsExpanded;
            set => _expanderPositionInfo3IsExpanded = value;
        }

        public bool ExpanderArticleInfoIsExpanded
        {
            get => _expanderArticleInfoIsExpanded;
            set => _expanderArticleInfoIsExpanded = value;
        }

        public bool ExpanderArticleInfo2IsExpanded
        {
            get => _expanderArticleInfo2IsExpanded;
            set => _expanderArticleInfo2IsExpanded = value;
        }

        public bool ExpanderArticleInfo3IsExpanded
        {
            get => _expanderArticleInfo3IsExpanded;
            set => _expanderArticleInfo3IsExpanded = value;
        }

        public bool ExpanderPositionLineItemsInfosIsExpanded
        {
            get => _expanderPositionLineItemsInfosIsExpanded;
            set => _expanderPositionLineItemsInfosIsExpanded = value;
        }

        /// <summary>
        /// Pass-through to a field that starts false.
        /// </summary>
        public bool AutomateProcessValidation
        {
            get => _automateProcessValidation;
            set => _automateProcessValidation = value;
        }

        /// <summary>
        /// Names of the last-used print documents per area; null until one is stored.
        /// </summary>
        public string LastUsedPrintDocumentProcess { get; set; }

        public string LastUsedPrintDocumentPacklist { get; set; }

        public string LastUsedPrintDocumentRapport { get; set; }

        public string LastUsedPrintDocumentArticle { get; set; }

        public string LastUsedPrintDocumentBarcodeArticle { get; set; }

        public string LastUsedPrintDocumentCustomer { get; set; }

        public string LastUsedPrintDocumentSupplier { get; set; }

        public string LastUsedPrintDocumentReport { get; set; }

        public string LastUsedPrintDocumentCrew { get; set; }

        public string LastUsedPrintDocumentTransport { get; set; }

        public string LastUsedPrintDocumentEmploymentweek { get; set; }

        public string LastUsedPrintDocumentComparisonArticleCount { get; set; }

        public string LastUsedPrintDocumentInventoryArticle { get; set; }

        /// <summary>
        /// Pass-throughs; the defaults come from the field initializers, true for every PDF flag
        /// and false for every printout flag except Rapport.
        /// </summary>
        public bool ShowBackgroundImageOnPrintoutProcess
        {
            get => _showBackgroundImageOnPrintoutProcess;
            set => _showBackgroundImageOnPrintoutProcess = value;
        }

        public bool ShowBackgroundImageOnPdfProcess
        {
            get => _showBackgroundImageOnPdfProcess;
            set => _showBackgroundImageOnPdfProcess = value;
        }

        public bool ShowBackgroundImageOnPrintoutNonGroupedPackingList
        {
            get => _showBackgroundImageOnPrintoutNonGroupedPackingList;
            set => _showBackgroundImageOnPrintoutNonGroupedPackingList = value;
        }

        public bool ShowBackgroundImageOnPdfNonGroupedPackingList
        {
            get => _showBackgroundImageOnPdfNonGroupedPackingList;
            set => _showBackgroundImageOnPdfNonGroupedPackingList = value;
        }

        public bool ShowBackgroundImageOnPrintoutPackingList
        {
            get => _showBackgroundImageOnPrintoutPackingList;
            set => _showBackgroundImageOnPrintoutPackingList = value;
        }

        public bool ShowBackgroundImageOnPdfPackingList
        {
            get => _showBackgroundImageOnPdfPackingList;
            set => _showBackgroundImageOnPdfPackingList = value;
        }

        public bool ShowBackgroundImageOnPrintoutRapport
        {
            get => _showBackgroundImageOnPrintoutRapport;
            set => _showBackgroundImageOnPrintoutRapport = value;
        }

        public bool ShowBackgroundImageOnPdfRapport
        {
            get => _showBackgroundImageOnPdfRapport;
            set => _showBackgroundImageOnPdfRapport = value;
        }

        public bool ShowBackgroundImageOnPrintoutArticle
        {
            get => _showBackgroundImageOnPrintoutArticle;
            set => _showBackgroundImageOnPrintoutArticle = value;
        }

        public bool ShowBackgroundImageOnPdfArticle
        {
            get => _showBackgroundImageOnPdfArticle;
            set => _showBackgroundImageOnPdfArticle = value;
        }

        public bool ShowBackgroundImageOnPrintoutBarcodeArticle
        {
            get => _showBackgroundImageOnPrintoutBarcodeArticle;
            set => _showBackgroundImageOnPrintoutBarcodeArticle = value;
        }

        public bool ShowBackgroundImageOnPdfBarcodeArticle
        {
            get => _showBackgroundImageOnPdfBarcodeArticle;
            set => _showBackgroundImageOnPdfBarcodeArticle = value;
        }

        public bool ShowBackgroundImageOnPrintoutCustomer
        {
            get => _showBackgroundImageOnPrintoutCustomer;
            set => _showBackgroundImageOnPrintoutCustomer = value;
        }

        public bool ShowBackgroundImageOnPdfCustomer
        {
            get => _showBackgroundImageOnPdfCustomer;
            set => _showBackgroundImageOnPdfCustomer = value;
        }

        public bool ShowBackgroundImageOnPrintoutSupplier
        {
            get => _showBackgroundImageOnPrintoutSupplier;
            set => _showBackgroundImageOnPrintoutSupplier = value;
        }

        public bool ShowBackgroundImageOnPdfSupplier
        {
            get => _showBackgroundImageOnPdfSupplier;
            set => _showBackgroundImageOnPdfSupplier = value;
        }

        public bool ShowBackgroundImageOnPrintoutCrew
        {
            get => _showBackgroundImageOnPrintoutCrew;
            set => _showBackgroundImageOnPrintoutCrew = value;
        }

        public bool ShowBackgroundImageOnPdfCrew
        {
            get => _showBackgroundImageOnPdfCrew;
            set => _showBackgroundImageOnPdfCrew = value;
        }

        public bool ShowBackgroundImageOnPrintoutTransport
        {
            get => _showBackgroundImageOnPrintoutTransport;
            set => _showBackgroundImageOnPrintoutTransport = value;
        }

        public bool ShowBackgroundImageOnPdfTransport
        {
            get => _showBackgroundImageOnPdfTransport;
            set => _showBackgroundImageOnPdfTransport = value;
        }

        public bool ShowProcessHightlightingChart
        {
            get => _showProcessHightlightingChart;
            set => _showProcessHightlightingChart = value;
        }

        /// <summary>
        /// Printer names per area, stored as plain strings; null means none has been recorded.
        /// </summary>
        public string LastUsedPrinterProcess { get; set; }

        public string LastUsedPrinterNonGroupedPackingList { get; set; }

        public string LastUsedPrinterPackingList { get; set; }

        public string LastUsedPrinterRapport { get; set; }

        public string LastUsedPrinterArticle { get; set; }

        public string LastUsedPrinterBarcodeArticle { get; set; }

        public string LastUsedPrinterCustomer { get; set; }

        public string LastUsedPrinterSupplier { get; set; }

        public string LastUsedPrinterCrew { get; set; }

        public string LastUsedPrinterTransport { get; set; }

        /// <summary>
        /// Null until a value is stored.
        /// </summary>
        public int? PrintProcessOverrideTypeNumValue { get; set; }

        /// <summary>
        /// Three-state print overrides: null means no stored choice, true and false are explicit
        /// choices. No default is applied on read.
        /// </summary>
        public bool? PrintOverrideInfo1 { get; set; }
        public bool? PrintOverrideInfo2 { get; set; }
        public bool? PrintOverrideInfo3 { get; set; }
        public bool? PrintOverrideComment { get; set; }
        public bool? PrintOverrideComment2 { get; set; }
        public bool? PrintOverrideManufacturer { get; set; }
        public bool? PrintOverrideManufacturerName { get; set; }
        public bool? PrintOverrideArticleNumber { get; set; }
        public bool? PrintOverrideSerialNumber { get; set; }
        public bool? PrintOverridePerformancePeriod { get; set; }
        public bool? PrintOverrideDiscount { get; set; }
        public bool? PrintOverrideDayFactor { get; set; }
        public bool? PrintOverrideDayFactorDiscount { get; set; }
        public bool? PrintOverrideWorkingDays { get; set; }
        public bool? PrintOverrideDifferentWorkingDays { get; set; }
        public bool? PrintOverrideProjectNumber { get; set; }
        public bool? PrintOverrideContainerChildren { get; set; }
        public bool? PrintOverrideDynamicUnit { get; set; }
        public bool? PrintUseZUGFeRDInvoice { get; set; }
        public bool? PrintUseXInvoice { get; set; }

        /// <summary>
        /// Filter state comes in parallel sets for the primary, Secondary and Tertiary process
        /// views. Each set keeps its own indexes and selection lists, so changing one view's filter
        /// does not touch the others. The lists start null.
        /// </summary>
        public int ProcessUserControlFilterProcessVariationSelectedIndex { get; set; }

        public List<int> ProcessUserControlFilterProcessVariationSelected { get; set; }

        public List<int> SecondaryProcessUserControlFilterProcessVariationSelected { get; set; }

        public List<int> TertiaryProcessUserControlFilterProcessVariationSelected { get; set; }

        public List<int> ProcessUserControlFilterProcessContainsArticleTypeStatusSelected { get; set; }

        public List<int> SecondaryProcessUserControlFilterProcessContainsArticleTypeStatusSelected { get; set; }

        public List<int> TertiaryProcessUserControlFilterProcessContainsArticleTypeStatusSelected { get; set; }

        public List<int> ProcessScreenRentalUserControlFilterProcessContainsArticleTypeStatusSelected { get; set; }

        public List<int> ProcessScreenRentalShortUserControlFilterProcessContainsArticleTypeStatusSelected { get; set; }

        /// <summary>
        /// Warehouse and production type selections for the two rental screen controls, kept apart
        /// from each other; null until stored.
        /// </summary>
        public List<string> ProcessScreenRentalShortUserControlFilterWarehouses { get; set; }

        public List<string> ProcessScreenRentalShortUserControlFilterProductionTypes { get; set; }

        public List<string> ProcessScreenRentalUserControlFilterWarehouses { get; set; }

        public List<string> ProcessScreenRentalUserControlFilterProductionTypes { get; set; }

        public int ProcessUserControlFilterProcessTypeSelectedIndex { get; set; }

        public List<int> ProcessUserControlFilterProcessTypeSelected { get; set; }

        public List<int> ProcessUserControlFilterProcessStatusSelected { get; set; }

        public int ProcessUserControlFilterAgentSelectedIndex { get; set; }
        public List<string> ProcessUserControlFilterAgentSelected { get; set; }

        public int ProcessUserControlFilterReportsSelectedIndex { get; set; }

        public int ProcessUserControlFilterDateTypeSelectedIndex { get; set; }

        /// <summary>
        /// Client hashcode filters for the pre-planning and planning views; null until stored.
        /// </summary>
        public List<string> PrePlanningProcessUserControlFilterClientHashcodes { get; set; }
        public List<string> PlanningProcessUserControlFilterClientHashcodes { get; set; }

        public int ProcessUserControlFilterPrioritySelectedIndex { get; set; }

        public int ProcessUserControlFilterProductionTypeSelectedIndex { get; set; }

        /// <summary>
        /// Starts at 0; no range is enforced here.
        /// </summary>
        public int ProcessUserControlFilterProbability { get; set; }

        public int ProcessUserControlFilterCustomerGroupSelectedIndex { get; set; }

        public string LastUsedPrinterComparisonArticleCount { get; set; }

        public string LastUsedPrinterInventoryArticle { get; set; }

        public string LastUsedPrinterEmployment { get; set; }

        public int ProcessUserControlFilterRegionSelectedIndex { get; set; }

        public List<string> ProcessUserControlFilterClientSelected { get; set; }

        public List<string> ArticleUserControlFilterClientSelected { get; set; }
        public List<string> OrderUserControlFilterProcessesClientSelected { get; set; }
        public List<string> OrderUserControlFilterConnectedProcessesClientSelected { get; set; }


        /// <summary>
        /// Secondary process view filter set; mirrors the primary set above and is stored
        /// independently of it.
        /// </summary>
        public List<int> SecondaryProcessUserControlFilterProcessTypeSelected { get; set; }

        public List<int> SecondaryProcessUserControlFilterProcessStatusSelected { get; set; }

        public List<string> SecondaryProcessUserControlFilterAgentSelected { get; set; }

        public int SecondaryProcessUserControlFilterReportsSelectedIndex { get; set; }

        public int SecondaryProcessUserControlFilterDateTypeSelectedIndex { get; set; }

        public int SecondaryProcessUserControlFilterPrioritySelectedIndex { get; set; }

        public int SecondaryProcessUserControlFilterProductionTypeSelectedIndex { get; set; }

        public int SecondaryProcessUserControlFilterProbability { get; set; }

        public List<string> SecondaryProcessUserControlFilterClientSelected { get; set; }

        public int SecondaryProcessUserControlFilterCustomerGroupSelectedIndex { get; set; }

        public int SecondaryProcessUserControlFilterRegionSelectedIndex { get; set; }


        /// <summary>
        /// Tertiary process view filter set; stored independently of the primary and Secondary
        /// sets.
        /// </summary>
        public List<int> TertiaryProcessUserControlFilterProcessTypeSelected { get; set; }

        public List<int> TertiaryProcessUserControlFilterProcessStatusSelected { get; set; }

        public List<string> TertiaryProcessUserControlFilterAgentSelected { get; set; }

        public int TertiaryProcessUserControlFilterReportsSelectedIndex { get; set; }

        public int TertiaryProcessUserControlFilterDateTypeSelectedIndex { get; set; }

        public int TertiaryProcessUserControlFilterPrioritySelectedIndex { get; set; }

        public int TertiaryProcessUserControlFilterProbability { get; set; }

        public int TertiaryProcessUserControlFilterProductionTypeSelectedIndex { get; set; }

        public int TertiaryProcessUserControlFilterCustomerGroupSelectedIndex { get; set; }

        public int TertiaryProcessUserControlFilterRegionSelectedIndex { get; set; }

        public List<string> TertiaryProcessUserControlFilterClientSelected { get; set; }

        public int OrderUserControlFilterVariationSelectedIndex { get; set; }

        public int OrderUserControlFilterReportsSelectedIndex { get; set; }

        /// <summary>
        /// Separate stored selections for renting and selling; both start at 0.
        /// </summary>
        public int ProcessArticleMassdisposalFilterTypeSelectedItemNumValueRenting { get; set; }
        public int ProcessArticleMassdisposalFilterTypeSelectedItemNumValueSelling { get; set; }

        /// <summary>
        /// Employment view filters and display switches; lists start null, flags false.
        /// </summary>
        public List<int> EmploymentUserControlFilterProcessTypeSelected { get; set; }

        public List<string> EmploymentUserControlFilterProductionTypesSelected { get; set; }

        public List<string> EmploymentUserControlFilterShippingSelected { get; set; }

        public List<string> EmploymentUserControlFilterProjectManagerSelected { get; set; }

        public List<int> EmploymentUserControlFilterProcessContainsArticleTypeStatusSelected { get; set; }

        public bool EmploymentUserControlShowOnlyProcesssInsideDateRange { get; set; }

        public List<int> EmploymentUserControlShowProcessVariations { get; set; }

        public bool EmploymentUserControlShowArchived { get; set; }

        public bool EmploymentUserControlShowCancelled { get; set; }

        public bool EmploymentUserControlShowCrew { get; set; }

        public bool EmploymentUserControlShowTransport { get; set; }

        public bool EmploymentUserControlShowArticlePosition { get; set; }

        public bool EmploymentUserControlOnlyRequestedChangedPositions { get; set; }

        public bool EmploymentUserControlExcludeFinishedPlanningPositions { get; set; }

        public bool EmploymentUserControlExcludeAssignedDisposalPositions { get; set; }

        public bool EmploymentUserControlExcludeNotRequiredDisposalPositions { get; set; }

        public bool EmploymentUserControlShowOnlyStartingOrEnding { get; set; }

        public bool EmploymentUserControlGroupByPersonnel { get; set; }

        /// <summary>
        /// Availability overview selections; null until stored.
        /// </summary>
        public List<string> AvailabilityOverviewUserControlFilterWarehousesSelected { get; set; }

        public List<string> AvailabilityOverviewUserControlFilterAvailabilityGroupsSelected { get; set; }

        public bool ColorForUnavailableArticles { get; set; }

        public bool GanttShowAllWarehouse { get; set; }

        /// <summary>
        /// Nullable so that no stored choice can be told apart from false.
        /// </summary>
        public bool? ReminderGanttUserControlFilterShowDone { get; set; }

        public bool? ReminderGanttUserControlFilterShowRejected { get; set; }

        public List<string> ReminderGanttUsercontrolFilterClientSelected { get; set; }

        public List<string> ReminderGanttUsercontrolFilterReminderCategorySelected { get; set; }

        public List<string> ReminderGanttUsercontrolFilterRegionSelected { get; set; }

        public List<string> ReminderGanttUsercontrolFilterPersonUserGroupSelected { get; set; }

        public List<string> ReminderGanttUsercontrolFilterPersonUserSelected { get; set; }


        public bool ShowOnlySelectedSkills { get; set; }

        /// <summary>
        /// Maps each export template to the Hashcode strings of its selected properties. It may be
        /// null after a load or assignment; the methods below create it on demand.
        /// </summary>
        public Dictionary<OwnerTypeExportableTemplateName, List<string>> SelectedExportableTemplateProperties { get; set; }

        /// <summary>
        /// Looks up p.Hashcode in the list stored for templateName and writes the answer into
        /// p.IsSelected before returning it, so calling it also updates the property object. A
        /// template with no entry yields false. Example: map {T: ["a","b"]} and p.Hashcode "b"
        /// gives true; p.Hashcode "c", or template U, gives false. A null p throws.
        /// </summary>
        public bool ExportablePropertyIsSelected(OwnerTypeExportableTemplateName templateName, Property p)
        {
            if (SelectedExportableTemplateProperties == null)
            {
                SelectedExportableTemplateProperties = new Dictionary<OwnerTypeExportableTemplateName, List<string>>();
            }
            p.IsSelected = SelectedExportableTemplateProperties.ContainsKey(templateName) && SelectedExportableTemplateProperties[templateName].Contains(p.Hashcode);
            return p.IsSelected;
        }

        /// <summary>
        /// Writes p.IsSelected back into the map: the Hashcode is added when selected and absent,
        /// removed when deselected and present, and nothing changes otherwise, so repeated saves
        /// never add a duplicate. A template seen for the first time gets an empty list even when
        /// nothing ends up selected.
        /// </summary>
        public void SaveExportablePropertySelectedStatus(OwnerTypeExportableTemplateName templateName, Property p)
        {
            if (SelectedExportableTemplateProperties == null)
            {
                SelectedExportableTemplateProperties = new Dictionary<OwnerTypeExportableTemplateName, List<string>>();
            }
            if (!SelectedExportableTemplateProperties.ContainsKey(templateName))
            {
                SelectedExportableTemplateProperties.Add(templateName, new List<string>());
            }
            if (p.IsSelected && !SelectedExportableTemplateProperties[templateName].Contains(p.Hashcode))
            {
                SelectedExportableTemplateProperties[templateName].Add(p.Hashcode);
            }
            else if (!p.IsSelected && SelectedExportableTemplateProperties[templateName].Contains(p.Hashcode))
            {
                // List.Remove drops only the first occurrence; because adds above skip duplicates,
                // one removal clears a hashcode added through this method.
                SelectedExportableTemplateProperties[templateName].Remove(p.Hashcode);
            }
        }

        /// <summary>
        /// Applies the single-property rule to each item in order. A null sequence throws when the
        /// loop starts, and a null item throws when its IsSelected is read.
        /// </summary>
        public void SaveExportablePropertySelectedStatus(OwnerTypeExportableTemplateName templateName, IEnumerable<Property> properties)
        {
            foreach (var p in properties)
            {
                SaveExportablePropertySelectedStatus(templateName, p);
            }
        }

        public bool DisposalHandlerArticleGroupSidebarIsExpanded
        {
            get => _disposalHandlerArticleGroupSidebarIsExpanded;
            set => _disposalHandlerArticleGroupSidebarIsExpanded = value;
        }

        /// <summary>
        /// Row limits for the listed queries; 0 until stored, with no default or bound applied
        /// here.
        /// </summary>
        public int CustomerUserControlSQLLimit { get; set; }

        public int SupplierUserControlSQLLimit { get; set; }

        public int DeviceCheckProtocolUserControlSQLLimitProtocol { get; set; }

        public int DeviceCheckProtocolUserControlSQLLimitArticle { get; set; }

        public int BookEntryUserControlSQLLimit { get; set; }

        public int ArticleFilterSQLLimit { get; set; }

        public int TimeTrackingTabItemSQLLimit { get; set; }

        public int TimeTrackingUserControlSQLLimit { get; set; }

        public int ProcessUserControlSQLLimit { get; set; }

        public bool MainArticleOnly { get; set; }
        /// <summary>
        /// 0 until stored; no minimum is applied here.
        /// </summary>
        public int RowFontSize { get; set; }
        public bool HideArchivedProcessProjects { get; set; }

        /// <summary>
        /// Resolves the constant "English" against the loaded Languages. Returns the empty string
        /// before translations are loaded or when no collection has that DisplayName.
        /// </summary>
        public string DefaultLanguage => GetLanguage(DEFAULT_LANGUAGE);

        /// <summary>
        /// The getter returns the loaded spelling of the stored name, or the empty string when
        /// Languages is null or has no match. A name stored before translations are loaded
        /// therefore reads as empty until InitializeTranslations has run.
        /// </summary>
        public string Language
        {
            get => GetLanguage(_language);
            // Order matters: the name is stored first so ChooseLanguage can select its collection,
            // then this object becomes Instance, and only then does ConfigurationHandler update
            // grid translations, by which point the new collection is already active on this
            // object.
            set
            {
                _language = value;
                ChooseLanguage(_language);
                Instance = this;
                ConfigurationHandler.HandleDataGridTranslations(this);
            }
        }

        /// <summary>
        /// Excluded from XML output; InitializeTranslations replaces it with a new list each time
        /// it runs.
        /// </summary>
        [XmlIgnore]
        public List<string> Languages
        {
            get => _languages;
            set => _languages = value;
        }

        /// <summary>
        /// Setting the list does not change the active TranslationCollection; ChooseLanguage has to
        /// run afterwards to select from the new set.
        /// </summary>
        public List<TranslationCollection> TranslationCollections
        {
            get => _translationCollections;
            set => _translationCollections = value;
        }

        public TranslationCollection TranslationCollection
        {
            // Lazy: the first read that finds no active collection loads translations through
            // InitializeTranslations. If a later read still finds none, the guard is already set
            // and a placeholder collection with IsoCode "de-de" is installed instead. A read can
            // therefore load translations and change Language, Languages and Instance.
            get
            {
                if (_translationCollection == null)
                {
                    if (!_initializeTranslationsForced)
                    {
                        _initializeTranslationsForced = true;
                        InitializeTranslations();
                    }
                    else
                    {
                        TranslationCollection = new TranslationCollection
                        {
                            IsoCode = "de-de"
                        };
                    }
                }

                return _translationCollection;
            }
            set
            {

                // TranslationCollectionNumericValue mirrors the NumericValue of the new
                // collection, or becomes 0 when null is assigned.
                _translationCollection = value;
                this.TranslationCollectionNumericValue = _translationCollection?.NumericValue ?? 0;
            }
        }

        /// <summary>
        /// Starts from the key itself, so the key is returned unchanged when either collection
        /// property is null. Otherwise the active collection's translation is taken first and then
        /// replaced by the one from the first collection whose IsoCode equals contentLanguageKey
        /// exactly (case-sensitive). Example: contentLanguageKey "fr" with a matching collection
        /// gives that collection's text; "FR" matches nothing and the active collection's text
        /// stays.
        /// </summary>
        public string GetTranslation(string contentLanguageKey, string translationKey)
        {
            var translation = translationKey;
            // The TranslationCollection read comes first and may run the lazy initialization,
            // which can fill TranslationCollections before the second half of this condition
            // checks it.
            if (TranslationCollection != null && TranslationCollections != null)
            {
                translation = this.TranslationCollection.GetTranslation(translationKey);

                var contentLanguage = TranslationCollections.Where(tc => tc.IsoCode == contentLanguageKey).FirstOrDefault();
                if (contentLanguage != null)
                {
                    translation = contentLanguage.GetTranslation(translationKey);
                }
            }

            return translation;
        }

        /// <summary>
        /// Case-insensitive linear search in Languages that returns the entry's own spelling at the
        /// first match. Example: Languages ["English","Deutsch"] and input "english" give
        /// "English"; a null Languages or no match gives the empty string.
        /// </summary>
        private string GetLanguage(string languageToReturn)
        {
            var returnLanguage = string.Empty;
            if (Languages != null)
            {
                for (int i = 0; i < Languages.Count; i++)
                {
                    if (string.Compare(Languages[i], languageToReturn, true) == 0)
                    {
                        returnLanguage = Languages[i];
                        break;
                    }
                }
            }

            return returnLanguage;
        }

        /// <summary>
        /// Selects the active collection by DisplayName, compared case-insensitively, taking the
        /// first match. A null or empty name, or null TranslationCollections, skips the search, and
        /// with no match the previously active collection stays. If nothing is active afterwards,
        /// the first loaded collection is used, and if there is still none, a new collection with
        /// IsoCode "de-de".
        /// </summary>
        public void ChooseLanguage(string language)
        {
            if (!string.IsNullOrEmpty(language) && TranslationCollections != null)
            {

                for (var i = 0; i < TranslationCollections.Count; i++)
                {
                    if (string.Compare(TranslationCollections[i].DisplayName, language, true) == 0)
                    {
                        TranslationCollection = TranslationCollections[i];
                        break;
                    }
                }
            }

            // This check reads the TranslationCollection getter, which, while the field is null,
            // may itself run InitializeTranslations or install the "de-de" placeholder before the
            // comparison; the FirstOrDefault branch runs only when the getter still returns null.
            if (TranslationCollections != null && TranslationCollection == null)
            {
                TranslationCollection = TranslationCollections.FirstOrDefault();
            }

            if (TranslationCollection == null)
            {
                TranslationCollection = new TranslationCollection
                {
                    IsoCode = "de-de"
                };
            }
        }

        /// <summary>
        /// Loads all collections through ConfigurationHandler using LogPath, rebuilds Languages
        /// from their display names, gives Language a value if it reads empty, and then selects the
        /// matching collection. An exception from loading is logged and not rethrown;
        /// TranslationCollections keeps its previous value and the remaining steps still run, so
        /// the fallbacks in ChooseLanguage still leave a collection active.
        /// </summary>
        public void InitializeTranslations()
        {
            try
            {
                TranslationCollections = ConfigurationHandler.InitializeTranslations(LogPath);
            }
            catch (Exception e)
            {
                e.Log("Error InitializeTranslations");

                e.Log(null);
            }

            // A new list on each call, so names from an earlier load do not remain. Null
            // collections are skipped, while two collections with the same DisplayName both
            // appear.
            Languages = new List<string>();
            if (TranslationCollections != null)
            {
                for (var i = 0; i < TranslationCollections.Count; i++)
                {
                    if (TranslationCollections[i] != null)
                    {
                        Languages.Add(TranslationCollections[i].DisplayName);
                    }
                }
            }

            // Language reads empty when the stored name is not among the loaded names. Assigning
            // DefaultLanguage goes through the setter, which also chooses a collection, makes this
            // object Instance and updates grid translations; when "English" is not loaded, the
            // empty string is assigned.
            if (string.IsNullOrEmpty(Language))
            {
                Language = DefaultLanguage;
            }

            // Needed even after the setter above: when the stored name did resolve, the setter was
            // skipped, and this call is what selects its collection.
            ChooseLanguage(Language);
        }

        public bool StmBackgroundActivityIsEnabled { get; set; }

        public string TapiLineName { get; set; }

        public bool PauseTapi { get; set; }

        /// <summary>
        /// Pass-through with no validation; default 5 comes from the field.
        /// </summary>
        public int CallingHandlerAutoCloseInterval
        {
            get => _callingHandlerAutoCloseInterval;
            set => _callingHandlerAutoCloseInterval = value;
        }

        public bool UseTapi
        {
            get => _useTapi;
            set => _useTapi = value;
        }

        public string PhoneSystemIpAddress { get; set; }

        /// <summary>
        /// Stored as an int, so a dialing code cannot keep leading zeros here; the prefix settings
        /// below are plain strings with no checks.
        /// </summary>
        public int InternationDialingCode { get; set; }

        public bool AheadInternationalDialingCode { get; set; }

        public string RemovePrefixIncomingNumber { get; set; }

        public string AppendingPrefixOutgoingNumber { get; set; }

        public string OwnNumber { get; set; }

        public string ExtensionNumber { get; set; }

        #region Process Screens

        /// <summary>
        /// Pass-through; the default 15 comes from the field and no repair is applied.
        /// </summary>
        public int ProcessScreenRentalItemsToShow
        {
            get => _processScreenRentalItemsToShow;
            set => _processScreenRentalItemsToShow = value;
        }

        public int ProcessScreenRentalArticleReturnItemsToShow
        {
            get => _processScreenRentalArticleReturnItemsToShow;
            set => _processScreenRentalArticleReturnItemsToShow = value;
        }

        public int ProcessScreenSellingItemsToShow
        {
            get => _processScreenSellingItemsToShow;
            set => _processScreenSellingItemsToShow = value;
        }

        public int ProcessScreenServiceItemsToShow
        {
            get => _processScreenServiceItemsToShow;
            set => _processScreenServiceItemsToShow = value;
        }

        public int ProcessScreenServiceToDoDays
        {
            get => _processScreenServiceToDoDays;
            set => _processScreenServiceToDoDays = value;
        }

        public int ProcessScreenServiceOfferNoChangeDays
        {
            get => _processScreenServiceOfferNoChangeDays;
            set => _processScreenServiceOfferNoChangeDays = value;
        }

        public int ProcessScreenDeviceCheckItemsToShow
        {
            get => _processScreenDeviceCheckItemsToShow;
            set => _processScreenDeviceCheckItemsToShow = value;
        }

        /// <summary>
        /// The only items-to-show getter with a repair: a stored 1 or less becomes 15 and is
        /// written back, so a 0 from saved data reads as 15.
        /// </summary>
        public int ProcessScreenProductionItemsToShow
        {
            get
            {
                if (_processScreenProductionItemsToShow <= 1)
                {
                    _processScreenProductionItemsToShow = 15;
                }

                return _processScreenProductionItemsToShow;
            }
            set => _processScreenProductionItemsToShow = value;
        }

        /// <summary>
        /// Example: a stored 0, 1 or -5 reads as 15 and the field keeps 15 from then on; 2 is
        /// returned as 2.
        /// </summary>
        public int ProcessScreenRentalTimerTickSeconds
        {
            get
            {
                if (_processScreenRentalTimerTickSeconds <= 1)
                {
                    _processScreenRentalTimerTickSeconds = 15;
                }

                return _processScreenRentalTimerTickSeconds;
            }
            set => _processScreenRentalTimerTickSeconds = value;
        }

        public bool ProcessScreensDisplayNextWorkingDay
        {
            get => _processScreensDisplayNextWorkingDay;
            set => _processScreensDisplayNextWorkingDay = value;
        }

        /// <summary>
        /// Same read-time repair as ProcessScreenRentalTimerTickSeconds, default 15.
        /// </summary>
        public int ProcessScreenRentalArticleReturnTimerTickSeconds
        {
            get
            {
                if (_processScreenRentalArticleReturnTimerTickSeconds <= 1)
                {
                    _processScreenRentalArticleReturnTimerTickSeconds = 15;
                }

                return _processScreenRentalArticleReturnTimerTickSeconds;
            }
            set => _processScreenRentalArticleReturnTimerTickSeconds = value;
        }

        /// <summary>
        /// Same read-time repair, default 15.
        /// </summary>
        public int ProcessScreenSellingTimerTickSeconds
        {
            get
            {
                if (_processScreenSellingTimerTickSeconds <= 1)
                {
                    _processScreenSellingTimerTickSeconds = 15;
                }

                return _processScreenSellingTimerTickSeconds;
            }
            set => _processScreenSellingTimerTickSeconds = value;
        }

        /// <summary>
        /// Same read-time repair, default 15.
        /// </summary>
        public int ProcessScreenServiceTimerTickSeconds
        {
            get
            {
                if (_processScreenServiceTimerTickSeconds <= 1)
                {
                    _processScreenServiceTimerTickSeconds = 15;
                }

                return _processScreenServiceTimerTickSeconds;
            }
            set => _processScreenServiceTimerTickSeconds = value;
        }

        /// <summary>
        /// Same read-time repair, default 15.
        /// </summary>
        public int ProcessScreenDeviceCheckTimerTickSeconds
        {
            get
            {
                if (_processScreenDeviceCheckTimerTickSeconds <= 1)
                {
                    _processScreenDeviceCheckTimerTickSeconds = 15;
                }

                return _processScreenDeviceCheckTimerTickSeconds;
            }
            set => _processScreenDeviceCheckTimerTickSeconds = value;
        }

        /// <summary>
        /// Same read-time repair, default 15.
        /// </summary>
        public int ProcessScreenProductionTimerTickSeconds
        {
            get
            {
                if (_processScreenProductionTimerTickSeconds <= 1)
                {
                    _processScreenProductionTimerTickSeconds = 15;
                }

                return _processScreenProductionTimerTickSeconds;
            }
            set => _processScreenProductionTimerTickSeconds = value;
        }

        /// <summary>
        /// Same read-time repair, default 15.
        /// </summary>
        public int ProcessScreenEmploymentTimerTickSeconds
        {
            get
            {
                if (_processScreenEmploymentTimerTickSeconds <= 1)
                {
                    _processScreenEmploymentTimerTickSeconds = 15;
                }

                return _processScreenEmploymentTimerTickSeconds;
            }
            set => _processScreenEmploymentTimerTickSeconds = value;
        }

        /// <summary>
        /// Same rule with a default of 60: a stored 1 or less becomes 60.
        /// </summary>
        public int ProcessScreenTimetableTimerTickSeconds
        {
            get
            {
                if (_processScreenTimetableTimerTickSeconds <= 1)
                {
                    _processScreenTimetableTimerTickSeconds = 60;
                }

                return _processScreenTimetableTimerTickSeconds;
            }
            set => _processScreenTimetableTimerTickSeconds = value;
        }

        public bool ProcessScreenTimetableAutoRefresh { get; set; }

        public bool ProcessScreenTimetableShowNotRequired { get; set; }

        /// <summary>
        /// Timetable category and variation selections; null until stored.
        /// </summary>
        public List<string> ProcessScreenTimetableCategoryHashcodes { get; set; }

        public List<int> ProcessScreenTimetableProcessVariations { get; set; }

        /// <summary>
        /// Same rule with a default of 60.
        /// </summary>
        public int AvailabilityOverviewTimerTickSeconds
        {
            get
            {
                if (_availabilityOverviewTimerTickSeconds <= 1)
                {
                    _availabilityOverviewTimerTickSeconds = 60;
                }
                return _availabilityOverviewTimerTickSeconds;
            }
            set => _availabilityOverviewTimerTickSeconds = value;
        }

        /// <summary>
        /// Same read-time repair, default 15.
        /// </summary>
        public int ProcessScreenTransportTimerTickSeconds
        {
            get
            {
                if (_processScreenTransportTimerTickSeconds <= 1)
                {
                    _processScreenTransportTimerTickSeconds = 15;
                }

                return _processScreenTransportTimerTickSeconds;
            }
            set => _processScreenTransportTimerTickSeconds = value;
        }


        /// <summary>
        /// Unlike the other process screens, the installation count and timer are auto-properties
        /// with no initializer or repair, so both start at 0.
        /// </summary>
        public int ProcessScreenInstallationItemsToShow { get; set; }

        public int ProcessScreenInstallationTimerTickSeconds { get; set; }

        public string ProcessScreenInstallationCostCenterHashcode { get; set; }

        /// <summary>
        /// Nullable auto-refresh and merge flags; null means no stored choice.
        /// </summary>
        public bool? PersonHandlerEmploymentAutoRefresh { get; set; }

        public bool? AvailabilityOverviewAutoRefresh { get; set; }

        public bool? AvailabilityOverviewMergeSameAmounts { get; set; }

        #endregion

        #region OfficeScreenControlling


        /// <summary>
        /// Pass-throughs to fields initialized true.
        /// </summary>
        public bool ExpanderOfficeScreenControllingUserControlChartsIsExpanded
        {
            get => _expanderOfficeScreenControllingUserControlChartsIsExpanded;
            set => _expanderOfficeScreenControllingUserControlChartsIsExpanded = value;
        }

        public bool ExpanderOfficeScreenControllingUserControlTablesIsExpanded
        {
            get => _expanderOfficeScreenControllingUserControlTablesIsExpanded;
            set => _expanderOfficeScreenControllingUserControlTablesIsExpanded = value;
        }

        public bool ExpanderOfficeScreenControllingUserControlShowOffers
        {
            get => _expanderOfficeScreenControllingUserControlShowOffers;
            set => _expanderOfficeScreenControllingUserControlShowOffers = value;
        }

        public bool ExpanderOfficeScreenControllingUserControlShowConfirmation
        {
            get => _expanderOfficeScreenControllingUserControlShowConfirmation;
            set => _expanderOfficeScreenControllingUserControlShowConfirmation = value;
        }

        public bool ExpanderOfficeScreenControllingUserControlShowInvoice
        {
            get => _expanderOfficeScreenControllingUserControlShowInvoice;
            set => _expanderOfficeScreenControllingUserControlShowInvoice = value;
        }

        public bool ExpanderOfficeScreenControllingUserControlShowCosts
        {
            get => _expanderOfficeScreenControllingUserControlShowCosts;
            set => _expanderOfficeScreenControllingUserControlShowCosts = value;
        }

        public bool ExpanderOfficeScreenControllingUserControlShowIncomingPayments
        {
            get => _expanderOfficeScreenControllingUserControlShowIncomingPayments;
            set => _expanderOfficeScreenControllingUserControlShowIncomingPayments = value;
        }

        public bool ExpanderOfficeScreenControllingUserControlShowOrders
        {
            get => _expanderOfficeScreenControllingUserControlShowOrders;
            set => _expanderOfficeScreenControllingUserControlShowOrders = value;
        }

        public bool ExpanderOfficeScreenControllingUserControlShowIncomingInvoices
        {
            get => _expanderOfficeScreenControllingUserControlShowIncomingInvoices;
            set => _expanderOfficeScreenControllingUserControlShowIncomingInvoices = value;
        }

        public bool ExpanderOfficeScreenControllingUserControlShowExpectedCostsOffers
        {
            get => _expanderOfficeScreenControllingUserControlShowExpectedCostsOffers;
            set => _expanderOfficeScreenControllingUserControlShowExpectedCostsOffers = value;
        }

        public bool ExpanderOfficeScreenControllingUserControlShowExpectedCostsConfirmation
        {
            get => _expanderOfficeScreenControllingUserControlShowExpectedCostsConfirmation;
            set => _expanderOfficeScreenControllingUserControlShowExpectedCostsConfirmation = value;
        }

        public bool ExpanderOfficeScreenControllingUserControlShowSumOffers
        {
            get => _expanderOfficeScreenControllingUserControlShowSumOffers;
            set => _expanderOfficeScreenControllingUserControlShowSumOffers = value;
        }

        public bool ExpanderOfficeScreenControllingUserControlShowSumConfirmation
        {
            get => _expanderOfficeScreenControllingUserControlShowSumConfirmation;
            set => _expanderOfficeScreenControllingUserControlShowSumConfirmation = value;
        }

        public bool ExpanderOfficeScreenControllingUserControlShowSumInvoice
        {
            get => _expanderOfficeScreenControllingUserControlShowSumInvoice;
            set => _expanderOfficeScreenControllingUserControlShowSumInvoice = value;
        }


        /// <summary>
        /// Pass-through with no lower bound, unlike the process-screen timers.
        /// </summary>
        public int OfficeScreenControllingTimerTickSeconds
        {
            get => _officeScreenControllingTimerTickSeconds;
            set => _officeScreenControllingTimerTickSeconds = value;
        }

        /// <summary>
        /// Pass-through; starts at 0 with no range check.
        /// </summary>
        public int OfficeScreenControllingOfferProbability
        {
            get => _officeScreenControllingOfferProbability;
            set => _officeScreenControllingOfferProbability = value;
        }

        public string OfficeScreenBrowserPath { get; set; }

        public int OfficeScreenBrowserTimerTickSeconds
        {
            get => _officeScreenBrowserTimerTickSeconds;
            set => _officeScreenBrowserTimerTickSeconds = value;
        }

        /// <summary>
        /// Pass-through with no lower bound; default 15 comes from the field.
        /// </summary>
        public int ScreenAutomationTimerTickSeconds
        {
            get => _screenAutomationTimerTickSeconds;
            set => _screenAutomationTimerTickSeconds = value;
        }

        /// <summary>
        /// One flag per screen, all false on a new configuration.
        /// </summary>
        public bool ScreenAutomationProcessScreenSelling { get; set; }
        public bool ScreenAutomationProcessScreenRental { get; set; }
        public bool ScreenAutomationProcessScreenRentalShort { get; set; }
        public bool ScreenAutomationProcessScreenService { get; set; }
        public bool ScreenAutomationProcessScreenDeviceCheck { get; set; }
        public bool ScreenAutomationProcessScreenProduction { get; set; }
        public bool ScreenAutomationOfficeScreenControlling { get; set; }
        public bool ScreenAutomationOfficeScreenBrowser { get; set; }

        #endregion

        /// <summary>
        /// Public field kept in step by the TranslationCollection setter; assigning it directly
        /// does not change the active collection. Being a public field, XmlSerializer writes it
        /// along with the properties.
        /// </summary>
        public int TranslationCollectionNumericValue;

        #endregion

        #region Grid-Columns

        /// <summary>
        /// Saved column layouts, one list per grid. None has an initializer and Initialize creates
        /// none, so each stays null until a layout is stored.
        /// </summary>
        public List<GridColumnRepresentative> TemplateColumnColumns { get; set; }

        public List<GridColumnRepresentative> ExpenditureColumns { get; set; }

        public List<GridColumnRepresentative> PropertyColumns { get; set; }

        public List<GridColumnRepresentative> DirectoryPathPlaceholderColumns { get; set; }

        public List<GridColumnRepresentative> ShortTaxColumns { get; set; }

        public List<GridColumnRepresentative> ShortTermsColumns { get; set; }

        public List<GridColumnRepresentative> ShortPaymentColumns { get; set; }

        public List<GridColumnRepresentative> ShortShippingColumns { get; set; }

        public List<GridColumnRepresentative> CustomerColumns { get; set; }

        public List<GridColumnRepresentative> SelectableCustomerColumns { get; set; }

        public List<GridColumnRepresentative> ShortCustomerColumns { get; set; }

        public List<GridColumnRepresentative> CustomerTourColumns { get; set; }

        public List<GridColumnRepresentative> SupplierColumns { get; set; }

        public List<GridColumnRepresentative> SupplySupplierColumns { get; set; }

        public List<GridColumnRepresentative> PersonGroupColumns { get; set; }

        public List<GridColumnRepresentative> TitleColumns { get; set; }

        public List<GridColumnRepresentative> PersonUserColumns { get; set; }

        public List<GridColumnRepresentative> SalutationColumns { get; set; }

        public List<GridColumnRepresentative> ReportColumns { get; set; }

        public List<GridColumnRepresentative> CrewColumns { get; set; }

        public List<GridColumnRepresentative> ShortCrewColumns { get; set; }

        public List<GridColumnRepresentative> SkillColumns { get; set; }

        public List<GridColumnRepresentative> StatusColumns { get; set; }

        public List<GridColumnRepresentative> TransportColumns { get; set; }

        public List<GridColumnRepresentative> ShortTransportColumns { get; set; }

        public List<GridColumnRepresentative> TransportLicenseColumns { get; set; }
        public List<GridColumnRepresentative> TransportTypeColumns { get; set; }

        public List<GridColumnRepresentative> ArticleColumns { get; set; }

        public List<GridColumnRepresentative> SelectorArticleColumns { get; set; }

        public List<GridColumnRepresentative> InstanceChooseArticleColumns { get; set; }

        public List<GridColumnRepresentative> PositionDeviceReplacementArticleColumns { get; set; }

        public List<GridColumnRepresentative> SelectorPersonArticleColumns { get; set; }

        public List<GridColumnRepresentative> ShortArticleColumns { get; set; }

        public List<GridColumnRepresentative> PositionDisposalArticleColumns { get; set; }

        public List<GridColumnRepresentative> ShortContainerPiecesColumns { get; set; }

        public List<GridColumnRepresentative> ContainerChildViewModelColumns { get; set; }

        public List<GridColumnRepresentative> ArticleSummaryColumns { get; set; }

        public List<GridColumnRepresentative> ArticleAlternativeSummaryColumns { get; set; }

        public List<GridColumnRepresentative> ArticleSummaryCheckoutColumns { get; set; }

        public List<GridColumnRepresentative> ArticleSummaryCheckoutColumnsSelling { get; set; }

        public List<GridColumnRepresentative> ArticleSummaryReferenceCheckoutColumns { get; set; }

        public List<GridColumnRepresentative> OptionalConatinerPartsColumns { get; set; }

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

        public List<GridColumnRepresentative> PersonWarehouseColumns { get; set; }

        public List<GridColumnRepresentative> ProcessSupplierTargetWarehouseColumns { get; set; }

        public List<GridColumnRepresentative> WarehouseStoragePlaceColumns { get; set; }

        public List<GridColumnRepresentative> SelectableWarehouseStoragePlaceColumns { get; set; }

        public List<GridColumnRepresentative> WarehouseStoragePlaceArticleColumns { get; set; }

        public List<GridColumnRepresentative> WarehouseStoragePlaceArticleColumnsWithAmountSerialSelectors { get; set; }

        public List<GridColumnRepresentative> WarehouseQuantityArticleColumns { get; set; }

        public List<GridColumnRepresentative> SidebarStockColumns { get; set; }

        public List<GridColumnRepresentative> SerialColumns { get; set; }

        public List<GridColumnRepresentative> SerialChooseColumns { get; set; }

        public List<GridColumnRepresentative> PositionSerialColumns { get; set; }

        public List<GridColumnRepresentative> ArticleGeneralPriceColumns { get; set; }

        public List<GridColumnRepresentative> OrderProposalColumns { get; set; }

        public List<GridColumnRepresentative> OrderProposalSupplyColumns { get; set; }

        /// <summary>
        /// The primary, Secondary and Tertiary process views each keep their own main, Connected
        /// and Orders layouts, matching the separate filter sets above.
        /// </summary>
        public List<GridColumnRepresentative> ProcessColumns { get; set; }

        public List<GridColumnRepresentative> LinkedProcessColumns { get; set; }

        public List<GridColumnRepresentative> ProcessColumnsConnected { get; set; }

        public List<GridColumnRepresentative> ProcessColumnsOrders { get; set; }

        public List<GridColumnRepresentative> SecondaryProcessColumns { get; set; }

        public List<GridColumnRepresentative> SecondaryProcessColumnsConnected { get; set; }

        public List<GridColumnRepresentative> SecondaryProcessColumnsOrders { get; set; }

        public List<GridColumnRepresentative> TertiaryProcessColumns { get; set; }

        public List<GridColumnRepresentative> TertiaryProcessColumnsConnected { get; set; }

        public List<GridColumnRepresentative> TertiaryProcessColumnsOrders { get; set; }

        public List<GridColumnRepresentative> SelectableProcessColumns { get; set; }

        public List<GridColumnRepresentative> OrderUserControlProcessColumns { get; set; }

        public List<GridColumnRepresentative> TransportUserControlProcessColumns { get; set; }

        public List<GridColumnRepresentative> TransportUserControlOrderProcessColumns { get; set; }

        public List<GridColumnRepresentative> OrderUserControlConnectedProcessesColumns { get; set; }

        public List<GridColumnRepresentative> PrePlanningProcessColumns { get; set; }

        public List<GridColumnRepresentative> PlanningProcessColumns { get; set; }

        public List<GridColumnRepresentative> TransportProcessConnectedProcessesColumns { get; set; }

        public List<GridColumnRepresentative> InstallationProcessColumns { get; set; }

        public List<GridColumnRepresentative> ProcessChildrenColumns { get; set; }

        /// <summary>
        /// Each process screen list has its own layout, so columns changed in one list do not
        /// affect the others.
        /// </summary>
        public List<GridColumnRepresentative> ProcessScreenRentalColumns { get; set; }

        public List<GridColumnRepresentative> ProcessScreenRentalOutTodayColumns { get; set; }

        public List<GridColumnRepresentative> ProcessScreenRentalOutTomorrowColumns { get; set; }

        public List<GridColumnRepresentative> ProcessScreenRentalInTodayColumns { get; set; }

        public List<GridColumnRepresentative> ProcessScreenRentalInTomorrowColumns { get; set; }

        public List<GridColumnRepresentative> ProcessScreenRentalInLateColumns { get; set; }

        public List<GridColumnRepresentative> ProcessScreenSellingTodayColumns { get; set; }

        public List<GridColumnRepresentative> ProcessScreenSellingRemainingColumns { get; set; }

        public List<GridColumnRepresentative> ProcessScreenServiceConfirmationsNonDeviceCheckColumns { get; set; }

        public List<GridColumnRepresentative> ProcessScreenServiceConfirmationsDeviceCheckColumns { get; set; }

        public List<GridColumnRepresentative> ProcessScreenServiceCallToActionColumns { get; set; }

        public List<GridColumnRepresentative> ProcessScreenRentalArticleReturnColumns { get; set; }

        public List<GridColumnRepresentative> ProcessScreenDeviceCheckColumns { get; set; }

        public List<GridColumnRepresentative> ProcessScreenInstallationProcessColumns { get; set; }

        public List<GridColumnRepresentative> OfficeScreenControllingLiquidityColumns { get; set; }

        public List<GridColumnRepresentative> TimeTableColumns { get; set; }

        public List<GridColumnRepresentative> RentalPositionColumns { get; set; }
        public List<GridColumnRepresentative> InstallationPositionColumns { get; set; }

        public List<GridColumnRepresentative> ManufacturingPositionColumns { get; set; }

        public List<GridColumnRepresentative> SelectableRentalPositionColumns { get; set; }

        public List<GridColumnRepresentative> SellingPositionColumns { get; set; }

        public List<GridColumnRepresentative> PurchasePositionColumns { get; set; }

        public List<GridColumnRepresentative> CharterPositionColumns { get; set; }

        public List<GridColumnRepresentative> ServicePositionColumns { get; set; }

        public List<GridColumnRepresentative> ProcessConvertToDeliveryNoteColumns { get; set; }

        public List<GridColumnRepresentative> ProcessStatusColumns { get; set; }

        public List<GridColumnRepresentative> OrderProcessStatusColumns { get; set; }

        public List<GridColumnRepresentative> OrderProcessStatusNotOrderedColumns { get; set; }

        public List<GridColumnRepresentative> SupplierProcessStatusColumns { get; set; }

        public List<GridColumnRepresentative> ProcessConvertToReceiptNoteColumns { get; set; }

        public List<GridColumnRepresentative> ProcessConvertToInvoiceColumns { get; set; }

        public List<GridColumnRepresentative> ProcessConvertToCreditNoteColumns { get; set; }

        public List<GridColumnRepresentative> ProcessConvertToCancelledInvoiceColumns { get; set; }

        public List<GridColumnRepresentative> ProcessConvertToCancelledCreditNoteColumns { get; set; }


        public List<GridColumnRepresentative> ShortPositionColumns { get; set; }

        public List<GridColumnRepresentative> MarkupPositionColumns { get; set; }

        public List<GridColumnRepresentative> DisposalColumns { get; set; }

        public List<GridColumnRepresentative> RentalScaleColumns { get; set; }

        public List<GridColumnRepresentative> DayFactorColumns { get; set; }

        public List<GridColumnRepresentative> ProductionTypeColumns { get; set; }

        public List<GridColumnRepresentative> DepreciationColumns { get; set; }

        public List<GridColumnRepresentative> AccountColumns { get; set; }

        public List<GridColumnRepresentative> BankAccountColumns { get; set; }

        public List<GridColumnRepresentative> ProjectColumns { get; set; }

        public List<GridColumnRepresentative> LockedProcessColumns { get; set; }

        public List<GridColumnRepresentative> ValidationColumns { get; set; }

        public List<GridColumnRepresentative> ProcessPaymentColumns { get; set; }

        public List<GridColumnRepresentative> TemplateColumns { get; set; }

        public List<GridColumnRepresentative> DocumentColumns { get; set; }

        public List<GridColumnRepresentative> ShortDocumentColumns { get; set; }

        public List<GridColumnRepresentative> DocumentProcessColumns { get; set; }

        public List<GridColumnRepresentative> ImageColumns { get; set; }

        public List<GridColumnRepresentative> NoticeColumns { get; set; }

        public List<GridColumnRepresentative> HistoryColumns { get; set; }

        public List<GridColumnRepresentative> ProcessHistoryColumns { get; set; }

        public List<GridColumnRepresentative> ReminderColumns { get; set; }

        public List<GridColumnRepresentative> StatisticSalesColumns { get; set; }

        public List<GridColumnRepresentative> TextBlockColumns { get; set; }

        public List<GridColumnRepresentative> TextBlockGroupColumns { get; set; }

        public List<GridColumnRepresentative> AssignmentColumns { get; set; }

        public List<GridColumnRepresentative> ZipCodeColumns { get; set; }

        public List<GridColumnRepresentative> ArticleConditionColumns { get; set; }

        public List<GridColumnRepresentative> ArticleConditionTemplateColumns { get; set; }

        public List<GridColumnRepresentative> ArticleConditionPropertyColumns { get; set; }

        public List<GridColumnRepresentative> WarehouseArticleColumns { get; set; }

        public List<GridColumnRepresentative> ScheduledTaskColumns { get; set; }

        public List<GridColumnRepresentative> FileExportSettingsColumns { get; set; }

        public List<GridColumnRepresentative> PersonAddressRelationColumns { get; set; }

        public List<GridColumnRepresentative> AddressColumns { get; set; }

        public List<GridColumnRepresentative> PersonContactRelationColumns { get; set; }

        public List<GridColumnRepresentative> ContactColumns { get; set; }

        public List<GridColumnRepresentative> PersonDefaultAddressColumns { get; set; }

        public List<GridColumnRepresentative> PersonSynchronizeRelationColumns { get; set; }

        public List<GridColumnRepresentative> InstanceChooseColumns { get; set; }

        public List<GridColumnRepresentative> ArticleDeliveryStatusHelperColumns { get; set; }

        public List<GridColumnRepresentative> PositionDeliveryStatusHelperColumns { get; set; }

        public List<GridColumnRepresentative> SerialDeliveryStatusHelperColumns { get; set; }

        public List<GridColumnRepresentative> PositionArticleDifferencePositionColumns { get; set; }

        public List<GridColumnRepresentative> PositionArticleDifferencePositionValueColumns { get; set; }

        public List<GridColumnRepresentative> DeviceCheckTemplateColumns { get; set; }

        public List<GridColumnRepresentative> ArticleSummaryDeviceCheckTemplateColumns { get; set; }

        public List<GridColumnRepresentative> DeviceCheckUserControlArticleColumns { get; set; }

        public List<GridColumnRepresentative> DeviceCheckTemplatePropertyColumns { get; set; }

        public List<GridColumnRepresentative> DeviceCheckProtocolColumns { get; set; }

        public List<GridColumnRepresentative> DeviceCheckArticleColumns { get; set; }

        public List<GridColumnRepresentative> GenericPropertyColumns { get; set; }

        public List<GridColumnRepresentative> SelectableGenericPropertyColumns { get; set; }

        public List<GridColumnRepresentative> SelectableTaskColumns { get; set; }

        public List<GridColumnRepresentative> ArticleServicePartHelperColumns { get; set; }

        public List<GridColumnRepresentative> TrackingNumberColumns { get; set; }

        public List<GridColumnRepresentative> ProcessTermsSettingsColumns { get; set; }

        public List<GridColumnRepresentative> SpecialPriceColumns { get; set; }

        public List<GridColumnRepresentative> ProcessPositionCollisionHelperPositionColumns { get; set; }

        public List<GridColumnRepresentative> CountyColumns { get; set; }

        public List<GridColumnRepresentative> HolidayColumns { get; set; }

        public List<GridColumnRepresentative> UtilizationColumns { get; set; }

        public List<GridColumnRepresentative> SelectableHolidayCountyColumns { get; set; }

        public List<GridColumnRepresentative> CostCenterColumns { get; set; }

        public List<GridColumnRepresentative> VenueColumns { get; set; }

        public List<GridColumnRepresentative> GenericNumberColumns { get; set; }

        public List<GridColumnRepresentative> ArticleReferenceColumns { get; set; }

        public List<GridColumnRepresentative> ArticleReferencedByColumns { get; set; }

        public List<GridColumnRepresentative> OrderProposalPositionColumns { get; set; }

        public List<GridColumnRepresentative> BookEntryColumns { get; set; }

        public List<GridColumnRepresentative> BookEntryItemColumns { get; set; }

        public List<GridColumnRepresentative> ArticleLocationProtocolColumns { get; set; }

        public List<GridColumnRepresentative> ArticleConversionColumns { get; set; }

        public List<GridColumnRepresentative> ArticleConversionSerialColumns { get; set; }

        public List<GridColumnRepresentative> NewsletterCampaignColumns { get; set; }

        public List<GridColumnRepresentative> NewsletterColumns { get; set; }

        public List<GridColumnRepresentative> NewsletterPropertyValueColumns { get; set; }

        public List<GridColumnRepresentative> NewsletterBlacklistColumns { get; set; }

        public List<GridColumnRepresentative> ServiceModelTypeColumns { get; set; }

        public List<GridColumnRepresentative> ServiceModelErrorSolutionColumns { get; set; }

        public List<GridColumnRepresentative> GenericPropertyGroupColumns { get; set; }

        public List<GridColumnRepresentative> PaymentPlanInstalmentOverviewColumns { get; set; }

        public List<GridColumnRepresentative> PersonUserGroupColumns { get; set; }

        public List<GridColumnRepresentative> SelectablePersonUserGroupColumns { get; set; }

        public List<GridColumnRepresentative> UserInterfacePersonUserGroupRestrictionColumns { get; set; }

        public List<GridColumnRepresentative> LanguageColumns { get; set; }

        /// <summary>
        /// The lower-case first letter is part of the member name, so XmlSerializer uses it as
        /// written for the element name.
        /// </summary>
        public List<GridColumnRepresentative> languageItemColumns { get; set; }

        public List<GridColumnRepresentative> RequiredDocumentDefinitionColumns { get; set; }

        public List<GridColumnRepresentative> RequiredDocumentDefinitionGroupColumns { get; set; }

        public List<GridColumnRepresentative> SelectionCountryColumns { get; set; }

        public List<GridColumnRepresentative> RequiredDocumentDefinitionSelectionColumns { get; set; }

        public List<GridColumnRepresentative> TradeColumns { get; set; }

        public List<GridColumnRepresentative> ExchangeRateColumns { get; set; }

        public List<GridColumnRepresentative> SelectablePersonUserColumns { get; set; }

        public List<GridColumnRepresentative> SelectableProcessUserColumns { get; set; }

        public List<GridColumnRepresentative> SelectableWarehouseColumns { get; set; }

        public List<GridColumnRepresentative> SelectableTemplateColumns { get; set; }

        public List<GridColumnRepresentative> DirectoryDocumentColumns { get; set; }

        public List<GridColumnRepresentative> SupplierSelectionColumns { get; set; }

        public List<GridColumnRepresentative> SupplierSelectionPositionColumns { get; set; }

        public List<GridColumnRepresentative> SupplierSelectionArticleSummaryColumns { get; set; }

        public List<GridColumnRepresentative> SupplierSelectionSupplierColumns { get; set; }

        public List<GridColumnRepresentative> SelectableOrderPreviewColumns { get; set; }

        public List<GridColumnRepresentative> SelectableOrderOptimizationColumns { get; set; }

        public List<GridColumnRepresentative> ProcessExportColumns { get; set; }

        public List<GridColumnRepresentative> RequiredDocumentDefinitionGroupSelectionColumns { get; set; }

        /// <summary>
        /// Separate layouts for each part of the position work unit view.
        /// </summary>
        public List<GridColumnRepresentative> PositionWorkUnitColumns { get; set; }
        public List<GridColumnRepresentative> PositionWorkUnitArticlesColumns { get; set; }
        public List<GridColumnRepresentative> PositionWorkUnitSerialsColumns { get; set; }
        public List<GridColumnRepresentative> PositionWorkUnitSwitchColumns { get; set; }
        public List<GridColumnRepresentative> PositionWorkUnitTextBoxColumns { get; set; }
        public List<GridColumnRepresentative> PositionStoragePlaceColumns { get; set; }

        public List<GridColumnRepresentative> TransportProcessColumns { get; set; }

        public List<GridColumnRepresentative> TransportShipmentColumns { get; set; }

        public List<GridColumnRepresentative> TransportPackageColumns { get; set; }

        public List<GridColumnRepresentative> TransportPackageTemplateColumns { get; set; }

        public List<GridColumnRepresentative> TransportPositionColumns { get; set; }

        public List<GridColumnRepresentative> TransportSourcePositionColumns { get; set; }

        public List<GridColumnRepresentative> SelectableTransportSourcePositionColumns { get; set; }

        public List<GridColumnRepresentative> TransportExportSettingsTemplateColumns { get; set; }

        public List<GridColumnRepresentative> ShippingDurationColumns { get; set; }

        public List<GridColumnRepresentative> TransportExportSettingsPartColumns { get; set; }

        public List<GridColumnRepresentative> SelectableArticleColumns { get; set; }

        public List<GridColumnRepresentative> SelectableSerialColumns { get; set; }

        public List<GridColumnRepresentative> SelectableWarehouseStoragePlaceArticleColumns { get; set; }

        public List<GridColumnRepresentative> TransportProcessTypeColumns { get; set; }

        public List<GridColumnRepresentative> TransportShipmentDurationColumns { get; set; }

        public List<GridColumnRepresentative> TransportShippingTypeColumns { get; set; }

        public List<GridColumnRepresentative> UnplannedPositionsForTransportColumns { get; set; }

        public List<GridColumnRepresentative> ProcessWarehouseColumns { get; set; }

        public List<GridColumnRepresentative> SiteOrderPositionColumns { get; set; }

        public List<GridColumnRepresentative> SiteOrderEntryColumns { get; set; }

        public List<GridColumnRepresentative> SiteOrderEntryEditableColumns { get; set; }

        public List<GridColumnRepresentative> InstallationHandlerPositionColumns { get; set; }
        public List<GridColumnRepresentative> WarehouseUserControlEntryColumns { get; set; }
        public List<GridColumnRepresentative> InstallationPropertyColumns { get; set; }
        public List<GridColumnRepresentative> SelectableInstallationPropertyColumns { get; set; }
        public List<GridColumnRepresentative> SelectableTransportProcessCopyColumns { get; set; }
        public List<GridColumnRepresentative> SelectableTimeRequestColumns { get; set; }
        public List<GridColumnRepresentative> SelectableTimeRequestTransportColumns { get; set; }
        public List<GridColumnRepresentative> CrewTimeRequestColumns { get; set; }
        public List<GridColumnRepresentative> TransportTimeRequestColumns { get; set; }
        public List<GridColumnRepresentative> CashBookColumns { get; set; }
        public List<GridColumnRepresentative> CashBookProcessColumns { get; set; }
        public List<GridColumnRepresentative> CashBookBookEntryColumns { get; set; }
        public List<GridColumnRepresentative> TimeTrackingColumns { get; set; }
        public List<GridColumnRepresentative> RegularCostsColumns { get; set; }
        public List<GridColumnRepresentative> CustomerArticlePriceHistoryColumns { get; set; }

        public List<GridColumnRepresentative> ShortAbsenceProcessColumns { get; set; }
        public List<GridColumnRepresentative> LinkedOrderPositionColumns { get; set; }

        public List<GridColumnRepresentative> LinkedSourcePositionColumns { get; set; }

        public List<GridColumnRepresentative> CostCenterControllingColumns { get; set; }

        public List<GridColumnRepresentative> ProjectFeeScaleColumns { get; set; }

        public List<GridColumnRepresentative> SecurityDepositRateColumns { get; set; }
        public List<GridColumnRepresentative> SubGroupTemplateColumns { get; set; }

        public List<GridColumnRepresentative> RequiredObjectPropertyColumns { get; set; }

        public List<GridColumnRepresentative> KickbackProfitshareColumns { get; set; }

        public List<GridColumnRepresentative> PersonVehicleColumns { get; set; }

        public List<GridColumnRepresentative> MassDisposalHistoryColumns { get; set; }

        public List<GridColumnRepresentative> CrewPositionSelectionColumns { get; set; }

        public List<GridColumnRepresentative> TransportPositionSelectionColumns { get; set; }

        public List<GridColumnRepresentative> ExaminationDateGroupColumns { get; set; }

        public List<GridColumnRepresentative> ExaminationDateColumns { get; set; }

        public List<GridColumnRepresentative> CrewPositionAssignmentColumns { get; set; }

        public List<GridColumnRepresentative> TransportPositionAssignmentColumns { get; set; }

        public List<GridColumnRepresentative> CancellationReasonColumns { get; set; }

        public List<GridColumnRepresentative> CompetitorColumns { get; set; }

        public List<GridColumnRepresentative> CompetitorProcessColumns { get; set; }

        public List<GridColumnRepresentative> MailAccountColumns { get; set; }

        public List<GridColumnRepresentative> MailColumns { get; set; }

        public List<GridColumnRepresentative> DunningColumns { get; set; }

        public List<GridColumnRepresentative> ReleaseGroupColumns { get; set; }

        /// <summary>
        /// One layout per device movement presentation.
        /// </summary>
        public List<GridColumnRepresentative> DeviceMovementColumnsDetailed { get; set; }

        public List<GridColumnRepresentative> DeviceMovementColumnsDetailedPerson { get; set; }

        public List<GridColumnRepresentative> DeviceMovementColumnsSuperDetailed { get; set; }

        public List<GridColumnRepresentative> DeviceMovementColumnsGrouped { get; set; }

        public List<GridColumnRepresentative> DeviceMovementColumnsBalance { get; set; }

        public List<GridColumnRepresentative> DeviceMovementColumnsHistory { get; set; }

        public List<GridColumnRepresentative> MiniPositionColumns { get; set; }

        public List<GridColumnRepresentative> SelectablePositionColumns { get; set; }
        public List<GridColumnRepresentative> UNNumberColumns { get; set; }
        public List<GridColumnRepresentative> DebtorColumns { get; set; }

        public List<GridColumnRepresentative> CycleProcessColumns { get; set; }
        public List<GridColumnRepresentative> ClientColumns { get; set; }
        public List<GridColumnRepresentative> DeviceMovementDeliveryNotePreviewColumns { get; set; }

        public List<GridColumnRepresentative> TourColumns { get; set; }
        public List<GridColumnRepresentative> TourDestinationsColumns { get; set; }
        public List<GridColumnRepresentative> DownPaymentColumns { get; set; }
        public List<GridColumnRepresentative> DatanormColumns { get; set; }
        public List<GridColumnRepresentative> SmtpColumns { get; set; }

        public List<GridColumnRepresentative> PdfExportHelperColumns { get; set; }

        public List<GridColumnRepresentative> ArticleSelectionGroupColumns { get; set; }

        public List<GridColumnRepresentative> ArticleSelectionGroupArticleSummaryColumns { get; set; }

        public List<GridColumnRepresentative> LegalFormColumns { get; set; }

        public List<GridColumnRepresentative> DepartmentColumns { get; set; }

        public List<GridColumnRepresentative> GenericTextVariablesColumns { get; set; }

        public List<GridColumnRepresentative> PriorityColumns { get; set; }

        public List<GridColumnRepresentative> TimeTableCategoryColumns { get; set; }

        public List<GridColumnRepresentative> InsuranceColumns { get; set; }
        public List<GridColumnRepresentative> TimeTableTemplateColumns { get; set; }

        public List<GridColumnRepresentative> TimeTableEntryTemplateColumns { get; set; }

        public List<GridColumnRepresentative> ProcessProjectColumns { get; set; }
        public List<GridColumnRepresentative> ProcessProjectChooseColumns { get; set; }

        public List<GridColumnRepresentative> ProcessProjectTypeColumns { get; set; }

        public List<GridColumnRepresentative> ProcessProjectWorkingDaysChangedProcessesColumns { get; set; }

        public List<GridColumnRepresentative> ProcessProjectWorkingDaysChangedPositionsColumns { get; set; }

        public List<GridColumnRepresentative> SelectedProductionTeamContactColumns { get; set; }

        public List<GridColumnRepresentative> ReservedArticleSummaryColumns { get; set; }

        public List<GridColumnRepresentative> ReservedArticleColumns { get; set; }

        public List<GridColumnRepresentative> ArticleSummaryClientOverrideColumns { get; set; }

        public List<GridColumnRepresentative> ProcessCalculationGroupProcessColumns { get; set; }

        public List<GridColumnRepresentative> ProcessProjectProcessesGroupProcessesColumns { get; set; }

        public List<GridColumnRepresentative> ProcessProjectProcessesGroupsColumns { get; set; }

        public List<GridColumnRepresentative> BillingBasketColumns { get; set; }

        public List<GridColumnRepresentative> BillingPositionColumns { get; set; }

        public List<GridColumnRepresentative> BillingBasketPositionColumns { get; set; }

        public List<GridColumnRepresentative> AdditionalBillingBasketPositionColumns { get; set; }

        public List<GridColumnRepresentative> ArticleScanCodeColumns { get; set; }

        public List<GridColumnRepresentative> BarcodeArticleChooseHandlerColumns { get; set; }

        public List<GridColumnRepresentative> ClientArticleGroupColumns { get; set; }

        public List<GridColumnRepresentative> CancelOrderPositionColumns { get; set; }

        public List<GridColumnRepresentative> AdministratePersonUserColumns { get; set; }

        public List<GridColumnRepresentative> ServicePositionPartsAssignmentPositionArticleColumns { get; set; }

        public List<GridColumnRepresentative> ServicePositionPartsAssignmentSparePartPositionColumns { get; set; }

        public List<GridColumnRepresentative> ServicePositionPartsAssignmentSparePartPositionArticleColumns { get; set; }

        public List<GridColumnRepresentative> ArticleReceiptReturnDefectArticleColumns { get; set; }

        public List<GridColumnRepresentative> TurnoverGroupColumns { get; set; }

        public List<GridColumnRepresentative> CockpitArticleColumns { get; set; }
        public List<GridColumnRepresentative> NoticeCategoriesColumns { get; set; }
        public List<GridColumnRepresentative> ReminderCategoriesColumns { get; set; }
        public List<GridColumnRepresentative> PrintServerColumns { get; set; }
        public List<GridColumnRepresentative> WorkingTimeModelTemplateColumns { get; set; }
        public List<GridColumnRepresentative> ProductionMonitorGroupedColumns { get; set; }
        public List<GridColumnRepresentative> ProductionMonitorDetailedColumns { get; set; }

        public List<GridColumnRepresentative> DefaultSupplyColumns { get; set; }
        public List<GridColumnRepresentative> WorkingDayColumns { get; set; }

        public List<GridColumnRepresentative> TimeTrackingPresetColumns { get; set; }

        public List<GridColumnRepresentative> TimeTrackingPresetTemplateColumns { get; set; }
        public List<GridColumnRepresentative> TimeTrackingPresetTemplatePresetColumns { get; set; }
        public List<GridColumnRepresentative> BelvidorConnectionColumns { get; set; }
        #endregion

        /// <summary>
        /// Null until stored, like the grid column lists.
        /// </summary>
        public List<TabLayout> TabLayoutCollection { get; set; }

        public SummarySuggestionSettings SummarySuggestionSettings { get; set; }

        #region SearchFilter

        /// <summary>
        /// Never returns null: a null field, whether from saved data or the setter, is replaced by
        /// a new empty list that is stored, so callers can add templates directly.
        /// </summary>
        public List<FilterTemplate> ProcessFilterData
        {
            get
            {
                if (_processFilterData == null)
                {
                    _processFilterData = new List<FilterTemplate>();
                }

                return _processFilterData;
            }
            set => _processFilterData = value;
        }

        /// <summary>
        /// Same on-demand creation as ProcessFilterData.
        /// </summary>
        public List<FilterTemplate> ProcessProjectFilterData
        {
            get
            {
                if (_processProjectFilterData == null)
                {
                    _processProjectFilterData = new List<FilterTemplate>();
                }

                return _processProjectFilterData;
            }
            set => _processProjectFilterData = value;
        }

        /// <summary>
        /// Same on-demand creation as ProcessFilterData.
        /// </summary>
        public List<FilterTemplate> ArticleFilterData
        {
            get
            {
                if (_articleFilterData == null)
                {
                    _articleFilterData = new List<FilterTemplate>();
                }

                return _articleFilterData;
            }
            set => _articleFilterData = value;
        }

        #endregion


        /// <summary>
        /// 0 on a new configuration.
        /// </summary>
        public int LastShownPatchNotesVersion { get; set; }

        public bool EnableProcessOfficeScreenAutoSwitch { get; set; }

        public bool PlaySounds { get; set; }

        public bool SplashSeen { get; set; }

        public bool OrderProcessHandlerShowOnlyRequestable { get; set; }

        public bool OrderProcessHandlerShowOrderDiffering { get; set; }

        public bool OrderProcessHandlerShowInquiryDiffering { get; set; }

        public bool OrderProcessHandlerShowMissing { get; set; }

        /// <summary>
        /// Null until stored.
        /// </summary>
        public string DefaultClientHashcode { get; set; }

        public string SafetyRemoteDbPath { get; set; }

        public string IzytroniqDbPath { get; set; }


        #region ProcessScreens Configuration

        #region In - Anschluss

        #region Warehouses


        /// <summary>
        /// From/To pairs for two in and two out time slots. DateTime is a value type, so an unset
        /// value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime WarehouseUserControlIn1From { get; set; }

        public DateTime WarehouseUserControlIn1To { get; set; }

        public DateTime WarehouseUserControlIn2From { get; set; }

        public DateTime WarehouseUserControlIn2To { get; set; }

        public DateTime WarehouseUserControlOut1From { get; set; }

        public DateTime WarehouseUserControlOut1To { get; set; }

        public DateTime WarehouseUserControlOut2From { get; set; }

        public DateTime WarehouseUserControlOut2To { get; set; }

        /// <summary>
        /// Warehouse selections per slot, including the late lists; null until stored.
        /// </summary>
        public List<string> WarehouseUserControlIn1Warehouses { get; set; }

        public List<string> WarehouseUserControlIn2Warehouses { get; set; }

        public List<string> WarehouseUserControlInLateWarehouses { get; set; }

        public List<string> WarehouseUserControlOut1Warehouses { get; set; }

        public List<string> WarehouseUserControlOut2Warehouses { get; set; }

        public List<string> WarehouseUserControlOutLateWarehouses { get; set; }

        #endregion

        #endregion
        #endregion
        #region ProcessHandler

        /// <summary>
        /// Splitter widths; 0.0 until stored.
        /// </summary>
        public double ProcessUserControlGridSplitterConnectedProcessesLeftWidth { get; set; }

        public double ProcessUserControlGridSplitterConnectedProcessesRightWidth { get; set; }

        /// <summary>
        /// Position tab behaviour flags, false on a new configuration.
        /// </summary>
        public bool ProcessHandlerPositionsTabUserControlAutoSelectLastInsertedPosition { get; set; }

        public bool ProcessHandlerPositionsTabUserControlAutoChooseInstance { get; set; }

        public string ProcessHandlerPositionsTabUserControlCurrentPositionExpanderButton { get; set; }

        /// <summary>
        /// Position filter selections for the normal and planning views; null until stored.
        /// </summary>
        public List<int> SelectedPositionsFilter { get; set; }

        public List<int> SelectedPositionsFilterForPlanningUI { get; set; }

        #endregion

        #region ProcessProjectProcessesUserControl 

        /// <summary>
        /// Layout sizes; 0.0 until stored.
        /// </summary>
        public double ProcessProjectProcessesUserControl_TreeviewWidth { get; set; }

        public double ProcessProjectProcessesUserControl_DataGridWidth { get; set; }

        #endregion
        #region ProcessProjectUserControl 

        /// <summary>
        /// Grid heights; 0.0 until stored.
        /// </summary>
        public double ProcessProjectUserControl_ProcessProjectsGridHeight { get; set; }

        public double ProcessProjectUserControl_ProcessesGridHeight { get; set; }

        #endregion


        #region AdditionalWorkspaceArticleProcessOverviewUserControl
        /// <summary>
        /// Nullable, so no stored choice is told apart from false.
        /// </summary>
        public bool? AdditionalWorkspaceArticleProcessOverviewUserControl_ActivateAutomaticCalculation { get; set; }
        #endregion
        #region AdditionalWorkspacePdfPrintPreviewUserControl
        public bool? AdditionalWorkspacePdfPrintPreviewUserControl_ActivateAutomaticCalculation { get; set; }
        #endregion

        #region InstanceChooseHandler 

        /// <summary>
        /// Both start false.
        /// </summary>
        public bool InstanceChooseHandlerHideFullyDisposed { get; set; }

        public bool InstanceChooseHandlerHideHelperPositions { get; set; }
        #endregion


        #region Employment ArticleSummaryEmploymentUserControl

        public bool ArticleSummaryEmploymentUserControlAutoDisplayData { get; set; }

        #endregion

        #region Calendar

        /// <summary>
        /// Starts false.
        /// </summary>
        public bool WorkingDaysCalendarWeekendIsRollDay { get; set; }

        #endregion



        /// <summary>
        /// Starts false.
        /// </summary>
        public bool UseCachedAvailabilityValues { get; set; }


        /// <summary>
        /// Hashcode strings; null until stored.
        /// </summary>
        public string ArticleSummaryHashcodeSkonto { get; set; }

        public string ArticleSummaryHashcodeDelcredere { get; set; }

        public string ArticleSummaryHashcodeCentralRegulationDiscount { get; set; }

        #region Production Monitor
        /// <summary>
        /// Both start at 0; the article group list starts null.
        /// </summary>
        public int ProductionMonitorPresentationNumericValue { get; set; }
        public int ProductionMonitorSpecialDateNumericValue { get; set; }

        public List<string> ProductionMonitorArticleGroups { get; set; }
        #endregion





        /// <summary>
        /// Returns Name, so lists and combo boxes that display the object without a template show
        /// its name; a null Name yields null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }


    }
}
