/*
 * Defines the confirmation states of a booking as shared static instances of TranslatableEnum,
 * each pairing a number from 0 to 6 with the key its display text is translated from.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class BookingConfirmationStatus : TranslatableEnum
    {
        /// <summary>
        /// Holds number 0; the other states count up from 1 in declaration order, and each uses its
        /// own name as translation key.
        /// </summary>
        public static BookingConfirmationStatus Undefined = new BookingConfirmationStatus
        {
            NumericValue = 0,
            TranslationKey = ""
        };

        public static BookingConfirmationStatus Open = new BookingConfirmationStatus
        {
            NumericValue = 1,
            TranslationKey = "Open"
        };

        public static BookingConfirmationStatus Confirmed = new BookingConfirmationStatus
        {
            NumericValue = 2,
            TranslationKey = "Confirmed"
        };

        public static BookingConfirmationStatus Declined = new BookingConfirmationStatus
        {
            NumericValue = 3,
            TranslationKey = "Declined"
        };

        public static BookingConfirmationStatus Revoked = new BookingConfirmationStatus
        {
            NumericValue = 4,
            TranslationKey = "Revoked"
        };

        public static BookingConfirmationStatus Reserved = new BookingConfirmationStatus
        {
            NumericValue = 5,
            TranslationKey = "Reserved"
        };

        /// <summary>
        /// Highest value, 6; each instance has its own number, so a new state takes the next free
        /// one.
        /// </summary>
        public static BookingConfirmationStatus CandidateOfChoice = new BookingConfirmationStatus
        {
            NumericValue = 6,
            TranslationKey = "CandidateOfChoice"
        };

    }
}
