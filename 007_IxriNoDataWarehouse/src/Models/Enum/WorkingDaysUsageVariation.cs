/*
 * Defines three working-day usage options as shared TranslatableEnum instances with codes 0, 1 and
 * 2, each paired with a translation key that equals its field name.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class WorkingDaysUsageVariation : TranslatableEnum
    {
        public static WorkingDaysUsageVariation UseOwnWorkingDays = new WorkingDaysUsageVariation() { NumericValue = 0, TranslationKey = "UseOwnWorkingDays" };
        public static WorkingDaysUsageVariation UseProcessWorkingDays = new WorkingDaysUsageVariation() { NumericValue = 1, TranslationKey = "UseProcessWorkingDays" };
        public static WorkingDaysUsageVariation UsePositionSubGroupWorkingDays = new WorkingDaysUsageVariation() { NumericValue = 2, TranslationKey = "UsePositionSubGroupWorkingDays" };
    }
}
