/*
 * Defines two reminder types as shared instances, with a list accessor and a lookup by numeric
 * value, following the same pattern as ReminderStatus.
 */
using System;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Enum
{
    public class ReminderType : TranslatableEnum
    {
        public static ReminderType Reminder = new ReminderType() { NumericValue = 0, TranslationKey = "ReminderReminder" };
        public static ReminderType Notification = new ReminderType() { NumericValue = 1, TranslationKey = "ReminderNotification" };


        public static List<ReminderType> GetTypes()
        {
            return new List<ReminderType>()
            {
                 Reminder,
                 Notification
            };
        }

        /// <summary>
        /// A static overload taking an int, distinct from the parameterless object.GetType. It
        /// returns the first type with that NumericValue, e.g. 1 gives Notification, or null if
        /// none matches.
        /// </summary>
        public static ReminderType GetType(int numericValue)
        {
            ReminderType result = null;

            var allTypes = GetTypes();
            for (int i = 0; i < allTypes.Count; i++)
            {
                if (allTypes[i].NumericValue == numericValue)
                {
                    result = allTypes[i];
                    break;
                }
            }
            return result;
        }
    }
}
