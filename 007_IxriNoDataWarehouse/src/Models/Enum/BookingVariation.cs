/*
 * Defines the booking variations as shared TranslatableEnum instances, each pairing a numeric code
 * with a translation key.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class BookingVariation : TranslatableEnum
    {
        /// <summary>
        /// Undefined takes -1 so that it sits apart from the real variants, which run from 0 for
        /// Normal up to 4 for D.
        /// </summary>
        public static BookingVariation Undefined = new BookingVariation { NumericValue = -1, TranslationKey = "" };
        public static BookingVariation Normal = new BookingVariation() { NumericValue = 0, TranslationKey = "BookingVariantNone" };
        public static BookingVariation A = new BookingVariation() { NumericValue = 1, TranslationKey = "BookingVariantA" };
        public static BookingVariation B = new BookingVariation() { NumericValue = 2, TranslationKey = "BookingVariantB" };
        public static BookingVariation C = new BookingVariation() { NumericValue = 3, TranslationKey = "BookingVariantC" };
        public static BookingVariation D = new BookingVariation() { NumericValue = 4, TranslationKey = "D" };
    }
}
