/*
 * Defines the payment plan states as static instances numbered 0 to 5, each named through
 * TranslationKey.
 */
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class PaymentPlanState : TranslatableEnum
    {
        /// <summary>
        /// The numbers run in the listed order from Unconfirmed to Completed. Sorting through
        /// CompareTo uses the translated names, so it does not keep this order.
        /// </summary>
        public static PaymentPlanState Unconfirmed = new PaymentPlanState() { NumericValue = 0, TranslationKey = "PaymentPlanStateUnconfirmed" };
        public static PaymentPlanState Confirmed = new PaymentPlanState() { NumericValue = 1, TranslationKey = "PaymentPlanStateConfirmed" };
        public static PaymentPlanState Ongoing = new PaymentPlanState() { NumericValue = 2, TranslationKey = "PaymentPlanStateOngoing" };
        public static PaymentPlanState Paused = new PaymentPlanState() { NumericValue = 3, TranslationKey = "PaymentPlanStatePaused" };
        public static PaymentPlanState Cancelled = new PaymentPlanState() { NumericValue = 4, TranslationKey = "PaymentPlanStateCancelled" };
        public static PaymentPlanState Completed = new PaymentPlanState() { NumericValue = 5, TranslationKey = "PaymentPlanStateCompleted" };
    }
}
