/*
 * Declares the invoice reminder levels as shared TranslatableEnum instances whose NumericValue
 * climbs from None at 0 through Reminder, Reminder2 and Reminder3 to Encashment at 4; only
 * NumericValue and TranslationKey are set.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    using System;

    using IxriNo.DataWarehouse.Models.Config;
    using IxriNo.DataWarehouse.Controller;

    /// <summary>
    /// Invoice reminder type enum
    /// </summary>
    public class InvoiceReminderType : TranslatableEnum
    {
        /// <summary>
        /// None takes NumericValue 0, the default value of an int, and the key None.
        /// </summary>
        public static InvoiceReminderType None = new InvoiceReminderType
        {
            NumericValue = 0,
            TranslationKey = "None"
        };

        public static InvoiceReminderType Reminder = new InvoiceReminderType
        {
            NumericValue = 1,
            TranslationKey = "Reminder"
        };

        public static InvoiceReminderType Reminder2 = new InvoiceReminderType
        {
            NumericValue = 2,
            TranslationKey = "Reminder2"
        };

        public static InvoiceReminderType Reminder3 = new InvoiceReminderType
        {
            NumericValue = 3,
            TranslationKey = "Reminder3"
        };

        public static InvoiceReminderType Encashment = new InvoiceReminderType
        {
            NumericValue = 4,
            TranslationKey = "Encashment"
        };
    }
}
