/*
 * Defines the working day types as static instances numbered 0 to 5, each also carrying a
 * Priority.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class WorkingDayType : TranslatableEnum
    {
        /// <summary>
        /// Priority ranges from 0 for Undefined to 3. Charged, Uncharged and Configurable all share
        /// 3, so Priority alone cannot tell them apart, and it does not follow NumericValue order.
        /// </summary>
        public int Priority { get; set; }
        public static WorkingDayType Charged = new WorkingDayType() { NumericValue = 0, TranslationKey = "WorkingDayTypeCharged", Priority = 3 };
        public static WorkingDayType Uncharged = new WorkingDayType() { NumericValue = 1, TranslationKey = "WorkingDayTypeUncharged", Priority = 3 };
        public static WorkingDayType Undefined = new WorkingDayType() { NumericValue = 2, TranslationKey = "WorkingDayTypeUndefined", Priority = 0 };
        public static WorkingDayType Picking = new WorkingDayType() { NumericValue = 3, TranslationKey = "WorkingDayTypePicking", Priority = 1 };
        public static WorkingDayType Shipping = new WorkingDayType() { NumericValue = 4, TranslationKey = "WorkingDayTypeShipping", Priority = 2 };
        public static WorkingDayType Configurable = new WorkingDayType() { NumericValue = 5, TranslationKey = "WorkingDayTypeConfigurable", Priority = 3 };
    }
}
