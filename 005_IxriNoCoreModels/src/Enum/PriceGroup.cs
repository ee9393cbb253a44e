/*
 * Defines five price groups as static instances and returns them in numeric order through
 * GetGroups.
 */
using System.Collections.Generic;
using NJsonSchema.Annotations;

namespace IxriNo.Core.Models.Enum
{
    [JsonSchemaFlatten]
    public class PriceGroup : ValuedTranslatableEnum
    {
        public const string PRICEGROUP1 = "PRICEGROUP1";
        public const string PRICEGROUP2 = "PRICEGROUP2";
        public const string PRICEGROUP3 = "PRICEGROUP3";
        public const string PRICEGROUP4 = "PRICEGROUP4";
        public const string PRICEGROUP5 = "PRICEGROUP5";

        /// <summary>
        /// Builds a new list on each call, so callers may reorder or edit it without affecting
        /// other callers. The instances inside are still the shared static ones.
        /// </summary>
        public static List<PriceGroup> GetGroups()
        {
            return new List<PriceGroup>
            {
                PriceGroup1,
                PriceGroup2,
                PriceGroup3,
                PriceGroup4,
                PriceGroup5
            };
        }

        /// <summary>
        /// Numeric keys start at 0 while the names start at 1. PriceGroup3 therefore has
        /// NumericValue 2, and a stored 4 means PriceGroup5.
        /// </summary>
        public static PriceGroup PriceGroup1 = new PriceGroup { Value = PRICEGROUP1, NumericValue = 0, DisplayName = CurrentTranslator.GetTranslation("PriceGroup1") };
        public static PriceGroup PriceGroup2 = new PriceGroup { Value = PRICEGROUP2, NumericValue = 1, DisplayName = CurrentTranslator.GetTranslation("PriceGroup2") };
        public static PriceGroup PriceGroup3 = new PriceGroup { Value = PRICEGROUP3, NumericValue = 2, DisplayName = CurrentTranslator.GetTranslation("PriceGroup3") };
        public static PriceGroup PriceGroup4 = new PriceGroup { Value = PRICEGROUP4, NumericValue = 3, DisplayName = CurrentTranslator.GetTranslation("PriceGroup4") };
        public static PriceGroup PriceGroup5 = new PriceGroup { Value = PRICEGROUP5, NumericValue = 4, DisplayName = CurrentTranslator.GetTranslation("PriceGroup5") };
    }
}
