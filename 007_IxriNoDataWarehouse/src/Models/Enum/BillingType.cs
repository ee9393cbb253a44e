/*
 * Defines three billing kinds as shared static instances, each pairing a numeric value from 0 to 2
 * with a translation key; the public constructor leaves both unset.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class BillingType : TranslatableEnum
    {
        public BillingType()
        {

        }

        public static BillingType Normal = new BillingType() { NumericValue = 0, TranslationKey = "BillingTypeNormal" };
        public static BillingType FlatRate = new BillingType() { NumericValue = 1, TranslationKey = "BillingTypeFlatRate" };
        public static BillingType Free = new BillingType() { NumericValue = 2, TranslationKey = "BillingTypeFree" };
    }
}
