/*
 * Declares the two cycle process types as shared TranslatableEnum instances, CycleProcess with
 * NumericValue 0 and StandingProcess with 1; each sets only its number and a TranslationKey.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    using System;

    using IxriNo.DataWarehouse.Models.Config;
    using IxriNo.DataWarehouse.Controller;

    /// <summary>
    /// Cycle process type enum
    /// </summary>
    public class CycleProcessType : TranslatableEnum
    {
        public static CycleProcessType CycleProcess = new CycleProcessType
        {
            NumericValue = 0,
            TranslationKey = "CycleProcess"
        };

        public static CycleProcessType StandingProcess = new CycleProcessType
        {
            NumericValue = 1,
            TranslationKey = "StandingProcess"
        };
    }
}
