/*
 * Defines three paid states and a helper that lists them.
 */
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class PaidType : TranslatableEnum
    {
        /// <summary>
        /// Builds a new list on each call, ordered Undefined, Paid, NonPaid, which differs from the
        /// numeric order -1, 0, 1.
        /// </summary>
        public static List<PaidType> GetPaidTypes()
        {
            return new List<PaidType>() { Undefined, Paid, NonPaid };
        }

        public PaidType()
        {

        }

        public static PaidType Undefined = new PaidType() { NumericValue = -1, TranslationKey = "" };
        public static PaidType NonPaid = new PaidType() { NumericValue = 0, TranslationKey = "GridIsNonPaid" };
        public static PaidType Paid = new PaidType() { NumericValue = 1, TranslationKey = "GridIsPaid" };
    }
}
