/*
 * Defines a closed set of position kinds as static PositionType instances, each pairing a fixed
 * string code with a numeric value from 0 to 17 and, for most, a display name fetched from the
 * current translation collection. All instances are built by static field initializers when the
 * type is first touched, so DataCollection.CurrentInstance and its configuration must be ready
 * before then or type initialization fails. IsValueableType groups thirteen of the eighteen kinds
 * as valued, leaving out Text, SubTotal, Wrap, Line and DroppedArticle.
 */
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class PositionType : TranslatableEnum
    {
        /// <summary>
        /// String codes stored in each instance's _value, one per kind; being private, they reach
        /// callers only through Value.
        /// </summary>
        private const string ARTICLE = "ARTICLE";
        private const string TEXT = "TEXT";
        private const string SUBTOTAL = "SUBTOTAL";
        private const string WRAP = "WRAP";
        private const string SUPPLY_ARTICLE = "SUPPLY_ARTICLE";
        private const string FEE = "FEE";
        private const string LINE = "LINE";
        private const string PROJECTFEE = "PROJECTFEE";
        private const string DOWN_PAYMENT = "DOWN_PAYMENT";
        private const string LATE_PAYMENT_INTEREST = "LATE_PAYMENT_INTEREST";
        private const string DROPPED_ARTICLE = "DROPPED_ARTICLE";
        private const string INSURANCE = "INSURANCE";
        private const string SERVICE = "SERVICE";
        private const string DISCOUNT = "DISCOUNT";
        private const string FEE_PRE_PAYMENT = "FEE_PRE_PAYMENT";
        private const string RECEIVED_ARTICLE = "RECEIVED_ARTICLE";
        private const string CASE_ARTICLE = "CASE_ARTICLE";
        private const string DEVICE_MOVEMENT_RENTAL = "DEVICE_MOVEMENT_RENTAL";

    /// <summary>
    /// Set only inside the object initializers below, since it is private and has no setter, so an
    /// instance's code never changes after creation.
    /// </summary>
    private string _value;

        public string Value => _value;

        /// <summary>
        /// Returns true only for the thirteen kinds passed to In below; a null argument returns
        /// false.
        /// </summary>
        public static bool IsValueableType(PositionType positionType)
        {
            // The null test comes first so In is never called on a null reference.
            if (positionType != null &&
                positionType.In(
                    Article,
                    SupplyArticle,
                    Fee,
                    FeePrePayment,
                    LatePaymentInterest,
                    ProjectFee,
                    Insurance,
                    DownPayment,
                    Service,
                    Discount,
                    ReceivedArticle,
                    CaseArticle,
                    DeviceMovementRental
                    ))
                return true;
            // Reached for null and for the five kinds not listed, for example Text or Line, while
            // Article or Discount return true above.
            return false;
        }

        /// <summary>
        /// Static initializers run in textual order when the type is first used, and each one calls
        /// GetTranslation at that moment, so display names reflect the translations loaded at that
        /// time.
        /// </summary>
        public static PositionType Article = new PositionType()
        {
            _value = ARTICLE,
            NumericValue = 0,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Article")
        };
        public static PositionType Text = new PositionType()
        {
            _value = TEXT,
            NumericValue = 1,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Text")
        };
        public static PositionType SubTotal = new PositionType()
        {
            _value = SUBTOTAL,
            NumericValue = 2,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Subtotal")
        };
        public static PositionType Wrap = new PositionType()
        {
            _value = WRAP,
            NumericValue = 3,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Wrap")
        };
        public static PositionType SupplyArticle = new PositionType()
        {
            _value = SUPPLY_ARTICLE,
            NumericValue = 4,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("SupplyArticle")
        };
        public static PositionType Fee = new PositionType()
        {
            _value = FEE,
            NumericValue = 5,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Fee")
        };
        /// <summary>
        /// The translation key here, HorizontalLine, differs from the stored code LINE, so the two
        /// are not interchangeable when looking up texts.
        /// </summary>
        public static PositionType Line = new PositionType()
        {
            _value = LINE,
            NumericValue = 6,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("HorizontalLine")
        };
        public static PositionType ProjectFee = new PositionType()
        {
            _value = PROJECTFEE,
            NumericValue = 7,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ProjectFee")
        };
        public static PositionType DownPayment = new PositionType()
        {
            _value = DOWN_PAYMENT,
            NumericValue = 8,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DownPayment")
        };
        /// <summary>
        /// This kind also uses a translation key that differs from its stored code.
        /// </summary>
        public static PositionType LatePaymentInterest = new PositionType()
        {
            _value = LATE_PAYMENT_INTEREST,
            NumericValue = 9,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ReminderWarpageInterest")
        };
        public static PositionType DroppedArticle = new PositionType()
        {
            _value = DROPPED_ARTICLE,
            NumericValue = 10,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DroppedArticle")
        };
        public static PositionType Insurance = new PositionType()
        {
            _value = INSURANCE,
            NumericValue = 11,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Insurance")
        };
        public static PositionType Service = new PositionType()
        {
            _value = SERVICE,
            NumericValue = 12,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Service")
        };
        /// <summary>
        /// Discount, FeePrePayment and ReceivedArticle set no DisplayName here, so each keeps
        /// whatever default TranslatableEnum provides.
        /// </summary>
        public static PositionType Discount = new PositionType()
        {
            _value = DISCOUNT,
            NumericValue = 13,
        };
        public static PositionType FeePrePayment = new PositionType()
        {
            _value = FEE_PRE_PAYMENT,
            NumericValue = 14,
        };
        public static PositionType ReceivedArticle = new PositionType()
        {
            _value = RECEIVED_ARTICLE,
            NumericValue = 15,
        };
        public static PositionType CaseArticle = new PositionType()
        {
            _value = CASE_ARTICLE,
            NumericValue = 16,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("CaseArticle")
        };
        /// <summary>
        /// 17 is the highest numeric value; a new kind would continue at 18, and it needs adding to
        /// the IsValueableType list if it should count as valued.
        /// </summary>
        public static PositionType DeviceMovementRental = new PositionType()
        {
            _value = DEVICE_MOVEMENT_RENTAL,
            NumericValue = 17,
            DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DeviceMovementRental")
        };
    }
}
