/*
 * Defines four template data kinds whose display names are fetched from the translation collection
 * while the static fields are initialized.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class TemplateDataType : TranslatableEnum
    {
        public TemplateDataType()
        {
        }

        /// <summary>
        /// Unlike most types here, these instances set DisplayName directly and leave
        /// TranslationKey unset; the lookup keys are lower-case file extensions apart from
        /// "Undefined".
        /// </summary>
        public static TemplateDataType Undefined = new TemplateDataType() { NumericValue = 0, DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Undefined") };
        public static TemplateDataType Rtf = new TemplateDataType() { NumericValue = 1, DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("rtf") };
        public static TemplateDataType Csv = new TemplateDataType() { NumericValue = 2, DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("csv") };
        public static TemplateDataType Xlsx = new TemplateDataType() { NumericValue = 3, DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("xlsx") };
    }
}
