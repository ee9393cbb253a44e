/*
 * Defines three PDF export kinds, numbered 0 to 2, each carrying a translation key and nothing
 * else.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ExportPdfType : TranslatableEnum
    {
        public ExportPdfType() { }

        public static ExportPdfType Standard = new ExportPdfType() { NumericValue = 0, TranslationKey = "ExportPdfTypeStandard" };
        public static ExportPdfType PackingList = new ExportPdfType() { NumericValue = 1, TranslationKey = "ExportPdfTypePackingList" };
        public static ExportPdfType Rapport = new ExportPdfType() { NumericValue = 2, TranslationKey = "ExportPdfTypeRapport" };
    }
}
