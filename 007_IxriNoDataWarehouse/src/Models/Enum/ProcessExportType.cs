/*
 * Defines the process export formats as shared instances: Undefined at 0, then Json, Google,
 * Exchange and JsonPositionBased numbered 1 to 4.
 */
using System;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ProcessExportType : TranslatableEnum
    {
        public static ProcessExportType Undefined = new ProcessExportType() { NumericValue = 0, TranslationKey = "" };
        public static ProcessExportType Json = new ProcessExportType() { NumericValue = 1, TranslationKey = "JSON"};
        public static ProcessExportType Google = new ProcessExportType() { NumericValue = 2, TranslationKey = "Google"};
        /// <summary>
        /// Exchange is registered under the translation key MicrosoftExchange rather than its
        /// member name.
        /// </summary>
        public static ProcessExportType Exchange = new ProcessExportType() { NumericValue = 3, TranslationKey = "MicrosoftExchange"};
        public static ProcessExportType JsonPositionBased = new ProcessExportType() { NumericValue = 4, TranslationKey = "JsonPositionBased"};
    }
}
