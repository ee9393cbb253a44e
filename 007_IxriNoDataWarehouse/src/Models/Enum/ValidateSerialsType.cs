/*
 * Defines three serial-validation modes, each tied to an OwnerType, and resolves a stored number
 * back to its mode.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ValidateSerialsType : TranslatableEnum
    {
        /// <summary>
        /// Has a public setter, so the OwnerType of a shared static instance can be changed at
        /// runtime and the change is seen everywhere that instance is used.
        /// </summary>
        public OwnerType OwnerType { get; set; }

        /// <summary>
        /// Returns only what DefaultValidateSerialsTypeCollection, or other code, has registered in
        /// the shared collection.
        /// </summary>
        public static ValidateSerialsType GetValidateSerialsType(int numericValue)
        {
            return StaticTranslatableEnumCollection<ValidateSerialsType>.GetObject(numericValue);
        }

        public ValidateSerialsType()
        {

        }

       
        public static ValidateSerialsType Deactivated = new ValidateSerialsType() { NumericValue = 0, TranslationKey = "GridDeactivated", OwnerType = OwnerType.ArticleSummary };
        public static ValidateSerialsType WithinSameSummary = new ValidateSerialsType() { NumericValue = 1, TranslationKey = "GridWithinArticleSummaries", OwnerType = OwnerType.Person };

        public static ValidateSerialsType OverAll = new ValidateSerialsType() { NumericValue = 2, TranslationKey = "GridWithinAllArticles", OwnerType = OwnerType.Transport };
    }
}
