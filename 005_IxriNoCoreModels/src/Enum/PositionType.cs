/*
 * Defines twelve position kinds as static instances, each pairing a string constant with a numeric
 * key from 0 to 11 and a translated display name. The class has no registry or lookup method, so
 * it offers no way to map a stored number or string back to an instance.
 */
using NJsonSchema.Annotations;

namespace IxriNo.Core.Models.Enum
{
    [JsonSchemaFlatten]
    public class PositionType : ValuedTranslatableEnum
    {
        /// <summary>
        /// The constant order does not match the numeric order. INSURANCE is declared before
        /// LATE_PAYMENT_INTEREST and DROPPED_ARTICLE, yet Insurance gets 11, while
        /// LatePaymentInterest gets 9 and DroppedArticle gets 10.
        /// </summary>
        public const string ARTICLE = "ARTICLE";
        public const string TEXT = "TEXT";
        public const string SUBTOTAL = "SUBTOTAL";
        public const string WRAP = "WRAP";
        public const string SUPPLY_ARTICLE = "SUPPLY_ARTICLE";
        public const string FEE = "FEE";
        public const string LINE = "LINE";
        public const string PROJECTFEE = "PROJECTFEE";
        public const string DOWN_PAYMENT = "DOWN_PAYMENT";
        public const string INSURANCE = "INSURANCE";
        public const string LATE_PAYMENT_INTEREST = "LATE_PAYMENT_INTEREST";
        public const string DROPPED_ARTICLE = "DROPPED_ARTICLE";

        /// <summary>
        /// Value, NumericValue and DisplayName are set through the base class. The numeric keys
        /// here are unique and run from 0 to 11 with no gaps.
        /// </summary>
        public static PositionType Article = new PositionType { Value = PositionType.ARTICLE, NumericValue = 0, DisplayName = CurrentTranslator.GetTranslation("Article") };
        public static PositionType Text = new PositionType { Value = PositionType.TEXT, NumericValue = 1, DisplayName = CurrentTranslator.GetTranslation("Text") };
        public static PositionType SubTotal = new PositionType { Value = PositionType.SUBTOTAL, NumericValue = 2, DisplayName = CurrentTranslator.GetTranslation("Subtotal") };
        public static PositionType Wrap = new PositionType { Value = PositionType.WRAP, NumericValue = 3, DisplayName = CurrentTranslator.GetTranslation("Wrap") };
        public static PositionType SupplyArticle = new PositionType { Value = PositionType.SUPPLY_ARTICLE, NumericValue = 4, DisplayName = CurrentTranslator.GetTranslation("SupplyArticle") };
        public static PositionType Fee = new PositionType { Value = PositionType.FEE, NumericValue = 5, DisplayName = CurrentTranslator.GetTranslation("Fee") };
        /// <summary>
        /// The translation key differs from the field name here and for LatePaymentInterest, so a
        /// search of the translations by field name misses these two.
        /// </summary>
        public static PositionType Line = new PositionType { Value = PositionType.LINE, NumericValue = 6, DisplayName = CurrentTranslator.GetTranslation("HorizontalLine") };
        public static PositionType ProjectFee = new PositionType { Value = PositionType.PROJECTFEE, NumericValue = 7, DisplayName = CurrentTranslator.GetTranslation("ProjectFee") };
        public static PositionType DownPayment = new PositionType { Value = PositionType.DOWN_PAYMENT, NumericValue = 8, DisplayName = CurrentTranslator.GetTranslation("DownPayment") };
        public static PositionType LatePaymentInterest = new PositionType { Value = PositionType.LATE_PAYMENT_INTEREST, NumericValue = 9, DisplayName = CurrentTranslator.GetTranslation("ReminderWarpageInterest") };
        public static PositionType DroppedArticle = new PositionType { Value = PositionType.DROPPED_ARTICLE, NumericValue = 10, DisplayName = CurrentTranslator.GetTranslation("DroppedArticle") };
        public static PositionType Insurance = new PositionType { Value = PositionType.INSURANCE, NumericValue = 11, DisplayName = CurrentTranslator.GetTranslation("Insurance") };

        /// <summary>
        /// Returns the translated name from the base class.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
