/*
 * Defines date search modes as static instances numbered 0 to 10 without gaps, each named through
 * TranslationKey.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ProcessFilterDateSearchMode : TranslatableEnum
    {
        /// <summary>
        /// None uses the bare key "None", so its name comes from a key that other translations may
        /// share.
        /// </summary>
        public static ProcessFilterDateSearchMode None = new ProcessFilterDateSearchMode() { NumericValue = 0, TranslationKey = "None" };
        public static ProcessFilterDateSearchMode CreatedDate = new ProcessFilterDateSearchMode() { NumericValue = 1, TranslationKey = "ProcessFilterDateSearchModeCreatedDate" };
        public static ProcessFilterDateSearchMode WorkingDays = new ProcessFilterDateSearchMode() { NumericValue = 2, TranslationKey = "ProcessFilterDateSearchModeWorkingDays" };
        /// <summary>
        /// This key is "PlannedInstallationDate", without the ProcessFilterDateSearchMode prefix
        /// that most other modes use.
        /// </summary>
        public static ProcessFilterDateSearchMode PlannedInstallationDate = new ProcessFilterDateSearchMode() { NumericValue = 3, TranslationKey = "PlannedInstallationDate" };
        /// <summary>
        /// The numbers carry no grouping: All is 4, and the WorkingDays variants are 2 and 7 to 10,
        /// so a numeric range does not select one family of modes.
        /// </summary>
        public static ProcessFilterDateSearchMode All = new ProcessFilterDateSearchMode() { NumericValue = 4, TranslationKey = "ProcessFilterDateSearchModeAll" };
        public static ProcessFilterDateSearchMode DeliveryDate = new ProcessFilterDateSearchMode() { NumericValue = 5, TranslationKey = "ProcessFilterDateSearchModeDeliveryDate" };
        public static ProcessFilterDateSearchMode ReceiptDate = new ProcessFilterDateSearchMode() { NumericValue = 6, TranslationKey = "ProcessFilterDateSearchModeReceiptDate" };
        public static ProcessFilterDateSearchMode WorkingDaysPicking = new ProcessFilterDateSearchMode() { NumericValue = 7, TranslationKey = "ProcessFilterDateSearchModeWorkingDaysPicking" };
        public static ProcessFilterDateSearchMode WorkingDaysUncharged = new ProcessFilterDateSearchMode() { NumericValue = 8, TranslationKey = "ProcessFilterDateSearchModeWorkingDaysUncharged" };
        public static ProcessFilterDateSearchMode WorkingDaysPaid = new ProcessFilterDateSearchMode() { NumericValue = 9, TranslationKey = "ProcessFilterDateSearchModeWorkingDaysPaid" };
        /// <summary>
        /// The highest number is 10. A new mode needs an unused number, because lookups by
        /// NumericValue take the first instance that matches.
        /// </summary>
        public static ProcessFilterDateSearchMode WorkingDaysShipping = new ProcessFilterDateSearchMode() { NumericValue = 10, TranslationKey = "ProcessFilterDateSearchModeWorkingDaysShipping" };
    }
}
