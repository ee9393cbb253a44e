/*
 * Defines three choices for when an invoice is expected, numbered 0 to 2, and resolves a stored
 * number back to one of them.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ExpectedInvoiceDate : TranslatableEnum
    {
        /// <summary>
        /// Delegates to the shared collection, so it can only find values that were registered
        /// there; this class registers none itself.
        /// </summary>
        public static ExpectedInvoiceDate GetExpectedInvoiceDate(int numericValue)
        {
            return StaticTranslatableEnumCollection<ExpectedInvoiceDate>.GetObject(numericValue);
        }

        public ExpectedInvoiceDate()
        {

        }

        public static ExpectedInvoiceDate Undefined = new ExpectedInvoiceDate() { NumericValue = 0, TranslationKey = "Undefined" };
        public static ExpectedInvoiceDate FirstWorkingDay = new ExpectedInvoiceDate() { NumericValue = 1, TranslationKey = "GridFirstWorkingDay" };
        public static ExpectedInvoiceDate LastWorkingDay = new ExpectedInvoiceDate() { NumericValue = 2, TranslationKey = "GridLastWorkingDay" };
    }
}
