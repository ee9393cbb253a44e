/*
 * Holds a single connection kind, Undefined with numeric value 0, as a shared static instance.
 */
using System;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ReminderNodeConnectionType : TranslatableEnum
    {
        public static ReminderNodeConnectionType Undefined = new ReminderNodeConnectionType { NumericValue = 0, TranslationKey = "ReminderNodeConnectionTypeUndefined"};
    }
}
