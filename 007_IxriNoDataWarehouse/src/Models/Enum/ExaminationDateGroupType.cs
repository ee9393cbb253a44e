/*
 * Lists the examination date groups, each pairing a numeric value and translation key with an
 * OwnerType. For example, Transport (2) maps to OwnerType.Transport under the key "Vehicle".
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ExaminationDateGroupType : TranslatableEnum
    {
        public OwnerType OwnerType { get; set; }
        public static ExaminationDateGroupType Article = new ExaminationDateGroupType { NumericValue = 0, TranslationKey = "Article", OwnerType = OwnerType.ArticleSummary };
        public static ExaminationDateGroupType Person = new ExaminationDateGroupType { NumericValue = 1, TranslationKey = "Person", OwnerType = OwnerType.Person };
        public static ExaminationDateGroupType Transport = new ExaminationDateGroupType { NumericValue = 2, TranslationKey = "Vehicle", OwnerType = OwnerType.Transport };
    }
}
