/*
 * Defines a fixed catalogue of validation error kinds, each pairing a string code, a numeric value
 * and a translated display name. GetStatuses builds the catalogue on its first call, taking
 * display names from the configuration it is given, and keeps it in the static _types field. Both
 * GetStatus overloads go through GetStatuses and then scan the list for the first entry whose
 * number or string matches, returning null if none does. Because the list is filled only once, the
 * configuration passed on that first call decides the display names every later caller sees. The
 * constructor is private, so the only instances are the ones GetStatuses creates.
 */
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// BusinessObject for ValidationErrorType
    /// </summary>
    public class ValidationErrorType
    {
        #region Constatnts

        /// <summary>
        /// Each constant is the Value of exactly one entry built in GetStatuses, and
        /// GetStatus(configuration, string) matches against these exact strings. The declaration
        /// order of the constants has no effect on the numbers or the list order.
        /// </summary>
        public const string UNDEFINED = "UNDEFINED";

        public const string OVERBOOKING = "OVERBOOKING";

        public const string UNDERBOOKING = "UNDERBOOKING";

        public const string MINIMUM_ORDER = "MINIMUM_ORDER";

        public const string OVERWEIGHT = "OVERWEIGHT";

        public const string OVERVOLUME = "OVERVOLUME";

        public const string CREDITLIMIT = "CREDITLIMIT";

        public const string PAYMENT_IN_ADVANCE = "PAYMENT_IN_ADVANCE";

        public const string PERSON_BLOCKED = "PERSON_BLOCKED";

        public const string OVERRESERVATION = "OVERRESERVATION";

        public const string BROKEN_ARTICLE = "BROKEN_ARTICLE";

        public const string DEVICE_CHECK_DURING_PROCESS_RUNTIME = "DEVICE_CHECK_DURING_PROCESS_RUNTIME";

        public const string MISSING_ARTICLE = "MISSING_ARTICLE";

        public const string MISSING_DRIVER = "MISSING_DRIVER";

        public const string DOUBLE_PERSON = "DOUBLE_PERSON";

        public const string DOUBLE_ARTICLE = "DOUBLE_ARTICLE";

        public const string RENTING_NOT_CONFIRMED = "RENTING_NOT_CONFIRMED";

        public const string RENTING_EXTERNAL_USED = "RENTING_EXTERNAL_USED";

        public const string MAXIMUM_ORDER = "MAXIMUM_ORDER";

        public const string OVERLENGTH = "OVERLENGTH";

        public const string SUPPLIER_MINIMUM_ORDER = "SUPPLIER_MINIMUM_ORDER";

        public const string ARCHIVED_ARTICLE = "ARCHIVED_ARTICLE";

        public const string REMINDER3 = "REMINDER3";

        public const string PERSONUSER_LIMIT = "PERSONUSER_LIMIT";

        public const string MINIMUM_MARGIN = "MINIMUM_MARGIN";

        public const string ARTICLE_TRANSLATION = "ARTICLE_TRANSLATION";

        public const string MISSING_REQUIREDDOCUMENT = "MISSING_REQUIREDDOCUMENT";

        /// <summary>
        /// There is no temporary warehouse in the sourceplace
        /// </summary>
        public const string NOTEMPORARYWAREHOUSEAVAILABILITY = "NOTEMPORARYWAREHOUSEAVAILABILITY";

        public const string SHIPPINGMEANSOFTRANSPORT = "SHIPPINGMEANSOFTRANSPORT";

        public const string MISSING_ACCOUNT = "MISSING_ACCOUNT";

        public const string MISSING_COSTCENTER = "MISSING_COSTCENTER";

        #endregion // Constatnts

        #region Class methods

        /// <summary>
        /// Lists the possible ValidationErrorTypes
        /// </summary>
        /// <param name="configuration">The configuration</param>
        /// <returns>The list of ValidationErrorType</returns>
        public static List<ValidationErrorType> GetStatuses(Config.Configuration configuration)
        {
            // The list is built only while _types is null, so the configuration argument is read
            // on the first call alone and ignored on every later call.
            if (_types == null)
            {
                // The new list is stored in _types before any entry is added. If a GetTranslation
                // call throws partway through, _types stays non-null with only the entries added
                // so far, and later calls return that partial list without rebuilding it.
                _types = new List<ValidationErrorType>();
                // UNDEFINED is a real entry with number 0, so GetStatus(configuration, 0) and
                // GetStatus(configuration, "UNDEFINED") both return it rather than null.
                _types.Add(new ValidationErrorType() { _value = Models.Enum.ValidationErrorType.UNDEFINED, _numericValue = 0, _displayName = configuration.TranslationCollection.GetTranslation("Undefined") });
                // The numbers follow insertion order (except PERSONUSER_LIMIT, 30), not the order
                // of the constants above. For example, PAYMENT_IN_ADVANCE is 19 and
                // DEVICE_CHECK_DURING_PROCESS_RUNTIME is 27.
                _types.Add(new ValidationErrorType() { _value = OVERBOOKING, _numericValue = 1, _displayName = configuration.TranslationCollection.GetTranslation("Overbooking") });
                _types.Add(new ValidationErrorType() { _value = UNDERBOOKING, _numericValue = 2, _displayName = configuration.TranslationCollection.GetTranslation("Underbooking") });
                _types.Add(new ValidationErrorType() { _value = MINIMUM_ORDER, _numericValue = 3, _displayName = configuration.TranslationCollection.GetTranslation("MinimumOrder") });
                _types.Add(new ValidationErrorType() { _value = OVERWEIGHT, _numericValue = 4, _displayName = configuration.TranslationCollection.GetTranslation("OverWeight") });
                _types.Add(new ValidationErrorType() { _value = OVERVOLUME, _numericValue = 5, _displayName = configuration.TranslationCollection.GetTranslation("OverVolume") });
                _types.Add(new ValidationErrorType() { _value = CREDITLIMIT, _numericValue = 6, _displayName = configuration.TranslationCollection.GetTranslation("CreditLimit") });
                _types.Add(new ValidationErrorType() { _value = PERSON_BLOCKED, _numericValue = 7, _displayName = configuration.TranslationCollection.GetTranslation("PersonBlocked") });
                _types.Add(new ValidationErrorType() { _value = OVERRESERVATION, _numericValue = 8, _displayName = configuration.TranslationCollection.GetTranslation("Overreservation") });
                _types.Add(new ValidationErrorType() { _value = BROKEN_ARTICLE, _numericValue = 9, _displayName = configuration.TranslationCollection.GetTranslation("BrokenArticle") });                
                _types.Add(new ValidationErrorType() { _value = MISSING_ARTICLE, _numericValue = 10, _displayName = configuration.TranslationCollection.GetTranslation("MissingArticles") });
                _types.Add(new ValidationErrorType() { _value = MISSING_DRIVER, _numericValue = 11, _displayName = configuration.TranslationCollection.GetTranslation("MissingDrivers") });
                _types.Add(new ValidationErrorType() { _value = DOUBLE_PERSON, _numericValue = 12, _displayName = configuration.TranslationCollection.GetTranslation("DoublePerson") });
                _types.Add(new ValidationErrorType() { _value = DOUBLE_ARTICLE, _numericValue = 13, _displayName = configuration.TranslationCollection.GetTranslation("DoubleArticle") });
                _types.Add(new ValidationErrorType() { _value = RENTING_NOT_CONFIRMED, _numericValue = 14, _displayName = configuration.TranslationCollection.GetTranslation("RentingNotConfirmed") });                
                _types.Add(new ValidationErrorType() { _value = MAXIMUM_ORDER, _numericValue = 15, _displayName = configuration.TranslationCollection.GetTranslation("MaximumOrder") });
                _types.Add(new ValidationErrorType() { _value = RENTING_EXTERNAL_USED, _numericValue = 16, _displayName = configuration.TranslationCollection.GetTranslation("RentingExternalUsed") });
                _types.Add(new ValidationErrorType() { _value = OVERLENGTH, _numericValue = 17, _displayName = configuration.TranslationCollection.GetTranslation("Overlength") });
                _types.Add(new ValidationErrorType() { _value = SUPPLIER_MINIMUM_ORDER, _numericValue = 18, _displayName = configuration.TranslationCollection.GetTranslation("SupplierMinimumOrder") });
                _types.Add(new ValidationErrorType() { _value = PAYMENT_IN_ADVANCE, _numericValue = 19, _displayName = configuration.TranslationCollection.GetTranslation("PaymentInAdvance") });
                _types.Add(new ValidationErrorType() { _value = ARCHIVED_ARTICLE, _numericValue = 20, _displayName = configuration.TranslationCollection.GetTranslation("ArchivedArticle") });
                _types.Add(new ValidationErrorType() { _value = REMINDER3, _numericValue = 21, _displayName = configuration.TranslationCollection.GetTranslation("Reminder3") });
                // Index 22 holds number 30, and MINIMUM_MARGIN with number 22 sits at index 23, so
                // a NumericValue can't be used as a position in this list. The 31 entries carry
                // the distinct numbers 0 to 30.
                _types.Add(new ValidationErrorType() { _value = PERSONUSER_LIMIT, _numericValue = 30, _displayName = configuration.TranslationCollection.GetTranslation("PersonUserLimit") });
                _types.Add(new ValidationErrorType() { _value = MINIMUM_MARGIN, _numericValue = 22, _displayName = configuration.TranslationCollection.GetTranslation("MinimumMargin") });
                _types.Add(new ValidationErrorType() { _value = ARTICLE_TRANSLATION, _numericValue = 23, _displayName = configuration.TranslationCollection.GetTranslation("ArticleTranslation") });
                _types.Add(new ValidationErrorType() { _value = MISSING_REQUIREDDOCUMENT, _numericValue = 24, _displayName = configuration.TranslationCollection.GetTranslation("MissingRequiredDocument") });
                _types.Add(new ValidationErrorType() { _value = NOTEMPORARYWAREHOUSEAVAILABILITY, _numericValue = 25, _displayName = configuration.TranslationCollection.GetTranslation("NoTemporaryWarehouseAvailability") });
                // The translation key here does not echo the constant name, so renaming the key in
                // the translations must be matched here and not by searching for
                // SHIPPINGMEANSOFTRANSPORT.
                _types.Add(new ValidationErrorType() { _value = SHIPPINGMEANSOFTRANSPORT, _numericValue = 26, _displayName = configuration.TranslationCollection.GetTranslation("NoMeansOfTransportInProcess") });
                _types.Add(new ValidationErrorType() { _value = DEVICE_CHECK_DURING_PROCESS_RUNTIME, _numericValue = 27, _displayName = configuration.TranslationCollection.GetTranslation("DeviceCheckDuringProcessRuntime") });
                _types.Add(new ValidationErrorType() { _value = MISSING_ACCOUNT, _numericValue = 28, _displayName = configuration.TranslationCollection.GetTranslation("MissingAccount") });
                _types.Add(new ValidationErrorType() { _value = MISSING_COSTCENTER, _numericValue = 29, _displayName = configuration.TranslationCollection.GetTranslation("MissingCostCenter") });
            }

            // The cached list itself is returned, not a copy, so an Add, Remove or reorder done by
            // a caller changes what every later GetStatuses and GetStatus call sees.
            return _types;
        }

        /// <summary>
        /// Gets the ValidationErrorType specified by the numeric value
        /// </summary>
        /// <param name="configuration">The configuration</param>
        /// <param name="numericValue">THe numeric value</param>
        /// <returns>The ValidationErrorType or null</returns>
        public static ValidationErrorType GetStatus(Config.Configuration configuration, int numericValue)
        {
            ValidationErrorType result = null;

            // Going through GetStatuses means a lookup can itself trigger the one-time build, and
            // in that case its configuration fixes the display names for everyone.
            List<ValidationErrorType> array = GetStatuses(configuration);

            // Linear scan in list order. Since every number occurs once, at most one entry can
            // match, so the break only stops the scan early.
            for (int i = 0; i < array.Count; i++)
            {
                // Example: numericValue 30 is found at index 22 (PERSONUSER_LIMIT), and 22 is
                // found one step later at index 23 (MINIMUM_MARGIN).
                if (array[i].NumericValue == numericValue)
                {
                    result = array[i];
                    break;
                }
            }

            // Null for any number outside 0 to 30, such as -1 or 31; callers must check before
            // reading Value or DisplayName.
            return result;
        }

        /// <summary>
        /// Gets the ValidationErrorType specified by the string value
        /// </summary>
        /// <param name="configuration">The configuration</param>
        /// <param name="value">The string value</param>
        /// <returns>The ValidationErrorType or null</returns>
        public static ValidationErrorType GetStatus(Config.Configuration configuration, string value)
        {
            ValidationErrorType result = null;

            // As in the numeric overload, this call may perform the one-time build of the list.
            List<ValidationErrorType> array = GetStatuses(configuration);

            for (int i = 0; i < array.Count; i++)
            {
                // String == is an ordinal, case-sensitive comparison, so "MISSING_ACCOUNT" finds
                // the entry with number 28 while "missing_account" or a value with extra spaces
                // finds nothing. A null value also finds nothing, since every entry has a non-null
                // Value.
                if (array[i].Value == value)
                {
                    result = array[i];
                    break;
                }
            }

            // Null when no entry matches, the same contract as the numeric overload.
            return result;
        }        

        #endregion // Class methods

        /// <summary>
        /// The internal data array
        /// </summary>
        private static List<ValidationErrorType> _types;               

        /// <summary>
        /// This function is only meant for the standard factory; extends the private prop for value with the public one for access        
        /// </summary>
        private ValidationErrorType()
        {

        }

        /// <summary>
        /// The string value
        /// </summary>
        private string _value;

        /// <summary>
        /// The int value
        /// </summary>
        private int _numericValue;

        /// <summary>
        /// The display name
        /// </summary>
        private string _displayName;

        /// <summary>
        /// The string value
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// The int value
        /// </summary>
        public int NumericValue
        {
            get
            {
                return _numericValue;
            }
        }

        /// <summary>
        /// The display name
        /// </summary>
        public string DisplayName
        {
            // The display name was fetched once when the list was built, so a later change to the
            // configuration's translations is not reflected here.
            get
            {
                return _displayName;
            }
        }

        /// <summary>
        /// String conversion yields the translated display name, not Value, so code that needs the
        /// stable code or number must read Value or NumericValue instead of relying on ToString.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
