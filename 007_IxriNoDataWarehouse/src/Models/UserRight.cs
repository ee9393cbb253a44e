/*
 * Models one named permission as a string value (normally one of the constants below), a numeric
 * index, and flags for whether the right is granted, shown and granted by default. The constructor
 * with parameters builds a visible right with a value and an index. The parameterless one builds a
 * hidden placeholder with index -1 and no value. Value and Index are fixed once built, while
 * Enabled, IsVisible and IsEnabledByDefault can be changed by any caller. ToString yields the
 * value, so a right prints or binds as its value string.
 */
using System;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// the class UserRight defines rigthts for a user.
    /// </summary>
    public class UserRight
    {
        /// <summary>
        /// Each constant is the string a right carries in Value. Comparisons see that string and
        /// not the constant's name, so code should refer to these constants rather than retype the
        /// literal.
        /// </summary>
        public const string READ = "READ";
        public const string CREATE = "CREATE";
        public const string EDIT = "EDIT";
        public const string DELETE = "DELETE";
        public const string EXPORT = "EXPORT";
        public const string FORCE_EXPORT = "FORCE_EXPORT";
        public const string INVENTORY = "INVENTORY";
        public const string SEND_EMAIL = "SEND_EMAIL";
        public const string SET_TO_DEFAULT = "SET_TO_DEFAULT";
        public const string READ_ALL = "READ_ALL";
        public const string READ_OWN = "READ_OWN";
        public const string READ_ASSIGNMENT = "READ_ASSIGNMENT";
        public const string CONTAINER = "CONTAINER";
        public const string ADMINISTRATE = "ADMINISTRATE";
        public const string ARCHIVE = "ARCHIVE";
        public const string UNARCHIVE = "UNARCHIVE";
        public const string READ_PURCHASING_PRICES = "READ_PURCHASING_PRICES";
        public const string READ_SELLING_PRICES = "READ_SELLING_PRICES";
        public const string READ_PRICES = "READ_PRICES";
        public const string CHANGE_STOCK = "CHANGE_STOCK";
        public const string TRANSFER = "TRANSFER";
        public const string CREATE_INVOICE = "CREATE_INVOICE";
        public const string DELIVERY_RELEASE = "DELIVERY_RELEASE";
        public const string EARLY_RENTAL_DELIVERY_SHEET = "EARLY_RENTAL_DELIVERY_SHEET";
        public const string PROCESSDISCOUNT = "PROCESSDISCOUNT";
        public const string FORCE_ARCHIVE = "FORCE_ARCHIVE";
        public const string AUTHORIZEFOREDITING = "AUTHORIZEFOREDITING";
        public const string ARCHIVEFREEOFCHARGECONFIRMATIONS = "ARCHIVEFREEOFCHARGECONFIRMATIONS";
        public const string EXECUTE = "EXECUTE";
        public const string LIMIT_RELEASE = "LIMIT_RELEASE";
        public const string IGNORE_DISPO = "IGNORE_DISPO";
        public const string CHANGE_SERIAL_STOCK = "CHANGE_SERIAL_STOCK";
        public const string COPY = "COPY";
        public const string CONVERT = "CONVERT";
        public const string EDITPOSITIONSDURINGDISPOSITION = "EDITPOSITIONSDURINGDISPOSITION";
        public const string CONFIGURABLE_POSITIONS = "CONFIGURABLE_POSITIONS";
        public const string EDITPOSITIONSUBGROUPS = "EDITPOSITIONSUBGROUPS";
        public const string READPOSITIONSUBGROUPBUDGETS = "READPOSITIONSUBGROUPBUDGETS";
        public const string EDITPOSITIONSUBGROUPBUDGETS = "EDITPOSITIONSUBGROUPBUDGETS";
        public const string CHANGEPROCESSIDENTIFIER = "CHANGEPROCESSIDENTIFIER";
        public const string EDITPROCESSTEMPLATES = "EDITPROCESSTEMPLATES";
        public const string EDITPROCESSUSER = "EDITPROCESSUSER";
        public const string IGNOREPROCESSUSER = "IGNOREPROCESSUSER";
        public const string CHECKARTICLETRANSLATION = "CHECKARTICLETRANSLATION";
        public const string CREATEPROCESSINVOICEDELIVERYNOTE = "CREATEPROCESSINVOICEDELIVERYNOTE";
        public const string CHECKTECHNICALLY = "CHECKTECHNICALLY";
        public const string CHECKFINANCIALLY = "CHECKFINANCIALLY";
        public const string ORDERRELEASE = "ORDERRELEASE";
        public const string REQUESTRELEASE = "REQUESTRELEASE";
        /// <summary>
        /// From here several values leave out underscores that their constant names contain, for
        /// example PRINT_UNPACKED_TRANSPORTPACKAGES holds "PRINTUNPACKEDTRANSPORTPACKAGES", so a
        /// value cannot be rebuilt from the name.
        /// </summary>
        public const string PRINT_UNPACKED_TRANSPORTPACKAGES = "PRINTUNPACKEDTRANSPORTPACKAGES";
        public const string RESET_PACKED_TRANSPORTPACKAGE_STATUS = "RESETPACKEDTRANSPORTPACKAGESTATUS";
        public const string EDIT_SHIPPED_TRANSPORT_PROCESS = "EDITSHIPPEDTRANSPORTPROCESS";
        public const string UNLOCKDELIVERYDATE = "UNLOCKDELIVERYDATE";
        public const string USEORDERTAB = "USEORDERTAB";
        public const string USEPLANNINGTAB = "USEPLANNINGTAB";
        public const string USESITETRANSPORTTAB = "USESITETRANPORTTAB";
        public const string USEWAREHOUSETAB = "USEWAREHOUSETAB";
        public const string USEINSTALLATIONTAB = "USEINSTALLATIONTAB";
        public const string USEPROCESSTAB = "USEPROCESSTAB";
        public const string PAYMENT_RELEASE = "PAYMENT_RELEASE";
        public const string ACCEPTSUGGESTEDPLANNEDINSTALLATIONDATE = "ACCEPTSUGGESTEDPLANNEDINSTALLATIONDATE";
        public const string ALLOWEDITPOSITIONACCOUNT = "ALLOWEDITPOSITIONACCOUNT";
        public const string USEDETAILEDTABS = "USEDETAILEDTABS";
        public const string RELEASED_FOR_FA_EXPORT = "RELEASED_FOR_FA_EXPORT";
        public const string RELEASED_FOR_STORAGE_MONITORS = "RELEASED_FOR_STORAGE_MONITORS";
        public const string RELEASED_FOR_INVOICE = "RELEASED_FOR_INVOICE";
        public const string RELEASED_FOR_CONFIRMATION = "RELEASED_FOR_CONFIRMATION";
        public const string RELEASED_FOR_ORDER = "RELEASED_FOR_ORDER";
        public const string OVERWRITE_MAXIMUMDISCOUNT = "OVERWRITE_MAIXMUMDISCOUNT";
        public const string EXCLUDE_PROCESSES_FROM_BALANCE_CALCULATION = "EXCLUDE_PROCESSES_FROM_BALANCE_CALCULATIONT";
        public const string RELEASE_TIME_SHEET = "RELEASE_TIME_SHEET";
        public const string IGNORE_OPEN_REMINDERS = "IGNORE_OPEN_REMINDERS";
        public const string READ_SENSITIVE_DATA = "READ_SENSITIVE_DATA";
        public const string WRITE_SENSITIVE_DATA = "WRITE_SENSITIVE_DATA";
        public const string RESET_DAY_FACTORS = "RESET_DAY_FACTORS";
        public const string EDITPOSITION_PRICEGROUP = "EDITPOSITION_PRICEGROUP";
        public const string EDITPOSITION_SINGLEPRICE = "EDITPOSITION_SINGLEPRICE";
        public const string EDITPROCESS_PROJECTMANAGER = "EDITPROCESS_PROJECTMANAGER";
        public const string SET_EXPORT_LOCK = "SET_EXPORT_LOCK";
        public const string RELEASE_DEVICE_CHECK = "RELEASE_DEVICE_CHECK";
        public const string RELEASE_FOR_DISPO = "RELEASE_FOR_DISPO";
        public const string DISPOSE_RESTRICTED_ARTICLES = "DISPOSE_RESTRICTED_ARTICLES";
        public const string VACATION_INQUIRY_RELEASE_ALL = "VACATION_INQUIRY_RELEASE_ALL";
        public const string VACATION_INQUIRY_RELEASE_CREW_GROUP = "VACATION_INQUIRY_RELEASE_CREW_GROUP";
        public const string CONVERT_VACATION_INQUIRY_TO_CONFIRMATION = "CONVERT_VACATION_INQUIRY_TO_CONFIRMATION";
        public const string FREE_ARTICLE_RECEIVAL = "FREE_ARTICLE_RECEIVAL";
        public const string POST_EDIT_COST_CENTERS = "POST_EDIT_COST_CENTERS";
        public const string SAVE_PROCESS_CUSTOMER = "SAVE_PROCESS_CUSTOMER";
        public const string EXPORT_TECHNICIAN = "EXPORT_TECHNICIAN";
        /// <summary>
        /// Assigned only by the constructor with parameters and exposed without a setter, so it
        /// stays fixed for the object's lifetime and is null for a placeholder.
        /// </summary>
        private string _value; // string that defines the feature
        /// <summary>
        /// Same as _value: set only in the constructors, -1 for a placeholder, otherwise whatever
        /// index the caller passed.
        /// </summary>
        private int _index;
        /// <summary>
        /// Stores value and index as given with no checks, so a null value or an index shared with
        /// another right passes through. Enabled is not derived from isEnabledByDefault and starts
        /// false even when that flag is true; the flag is only recorded in IsEnabledByDefault.
        /// </summary>
        public UserRight(Configuration configuration, string value, int index, bool isEnabledByDefault = false)
        {
            _index = index;
            _value = value;
            IsVisible = true;
            IsEnabledByDefault = isEnabledByDefault;
        }

        /// <summary>
        /// Builds a hidden right with index -1 and a null Value, so ToString returns null. Enabled
        /// and IsEnabledByDefault are left at false.
        /// </summary>
        public UserRight()
        {
            IsVisible = false;
            _index = -1;
        }

        /// <summary>
        /// Read-only view of the value fixed at construction.
        /// </summary>
        public string Value // getter for _value
        {
            get { return _value; }
        }

        /// <summary>
        /// Read-only view of the index fixed at construction; -1 identifies an object made by the
        /// parameterless constructor unless a caller also passed -1.
        /// </summary>
        public int Index // getter for _index
        {
            get { return _index; }
        }

        /// <summary>
        /// Current grant state, false on every new object until a caller sets it; nothing here ties
        /// it to IsVisible or IsEnabledByDefault.
        /// </summary>
        private bool _enabled;
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Visibility flag, true after the constructor with parameters and false for a placeholder,
        /// but freely settable afterwards.
        /// </summary>
        private bool _isv;
        public bool IsVisible
        {
            get { return _isv; }
            set { _isv = value; }
        }

        /// <summary>
        /// Settable after construction, so it can drift from the value passed to the constructor;
        /// it never changes Enabled by itself.
        /// </summary>
        public bool IsEnabledByDefault { get; set; }

        /// <summary>
        /// Returns Value directly, so a right built with "READ" prints as "READ" and a placeholder
        /// yields null rather than an empty string.
        /// </summary>
        public override String ToString()
        {
            return Value; // only _value is returned as string
        }
    }
}
