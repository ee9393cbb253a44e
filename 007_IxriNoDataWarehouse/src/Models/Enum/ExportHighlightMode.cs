/*
 * Defines two export highlight modes whose display names are fetched from the translation
 * collection while the static fields are initialized, so Configuration.Instance is dereferenced
 * when this type is first used.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ExportHighlightMode : TranslatableEnum
    {
        public ExportHighlightMode()
        {

        }

        public static ExportHighlightMode Row = new ExportHighlightMode() { NumericValue = 0, TranslationKey = "ExportHighlightModeRow", DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ExportHighlightModeRow") };
        public static ExportHighlightMode FirstColumn = new ExportHighlightMode() { NumericValue = 1, TranslationKey = "ExportHighlightModeFirstColumn", DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ExportHighlightModeFirstColumn") };
    }
}
