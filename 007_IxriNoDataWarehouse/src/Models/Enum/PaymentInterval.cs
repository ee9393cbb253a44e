/*
 * Defines payment intervals as numbered static instances. Setting TranslationKey also fills each
 * DisplayName from the translation collection.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class PaymentInterval : TranslatableEnum
    {
        /// <summary>
        /// -1 marks Deactivated, below the real intervals, which start at 0.
        /// </summary>
        public static PaymentInterval Deactivated = new PaymentInterval() { NumericValue = -1, TranslationKey = "PaymentIntervalDeactivated" };
        public static PaymentInterval Monthly = new PaymentInterval() { NumericValue = 0, TranslationKey = "PaymentIntervalMonthly" };
        public static PaymentInterval BiMonthly = new PaymentInterval() { NumericValue = 1, TranslationKey = "PaymentIntervalBiMonthly"  };
        public static PaymentInterval Quarterly = new PaymentInterval() { NumericValue = 2, TranslationKey = "PaymentIntervalQuarterly" };
        public static PaymentInterval HalfYearly = new PaymentInterval() { NumericValue = 3, TranslationKey = "PaymentIntervalHalfYearly" };
        public static PaymentInterval Yearly = new PaymentInterval() { NumericValue = 4, TranslationKey = "PaymentIntervalYearly" };
        /// <summary>
        /// The numbers do not follow interval length: Weekly is 5 and BiWeekly is 6, after Yearly's
        /// 4. Ordering by NumericValue therefore does not order by frequency, and CompareTo sorts
        /// by DisplayName instead.
        /// </summary>
        public static PaymentInterval Weekly = new PaymentInterval() { NumericValue = 5, TranslationKey = "PaymentIntervalWeekly" };
        public static PaymentInterval BiWeekly = new PaymentInterval() { NumericValue = 6, TranslationKey = "PaymentIntervalBiWeekly" };
    }
}
