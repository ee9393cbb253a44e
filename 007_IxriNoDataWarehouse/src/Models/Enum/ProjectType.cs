/*
 * Defines three project kinds, Default at 0, Billing at 1 and Delivery at 2, each carrying a
 * translation key.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ProjectType : TranslatableEnum
    {
        public ProjectType()
        {

        }

        public static ProjectType Default = new ProjectType() { NumericValue = 0, TranslationKey = "ProjectTypeDefault" };
        public static ProjectType Billing = new ProjectType() { NumericValue = 1, TranslationKey = "ProjectTypeBilling" };
        public static ProjectType Delivery = new ProjectType() { NumericValue = 2, TranslationKey = "ProjectTypeDelivery" };
    }
}
