/*
 * Defines two reminder kinds, Reminder at 0 and Notification at 1, with a list helper and a lookup
 * from number to instance.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ReminderType : TranslatableEnum
    {
        public static ReminderType Reminder = new ReminderType()
        {
            NumericValue = 0,
            TranslationKey = "ReminderReminder"
        };

        public static ReminderType Notification = new ReminderType()
        {
            NumericValue = 1,
            TranslationKey = "ReminderNotification"
        };

        /// <summary>
        /// Returns a fresh two-element list on each call.
        /// </summary>
        public static List<ReminderType> GetTypes()
        {
            return new List<ReminderType>
            {
                Reminder,
                Notification
            };
        }

        /// <summary>
        /// Searches GetTypes in order. 1 returns Notification, and any value other than 0 or 1
        /// returns null.
        /// </summary>
        public static ReminderType GetType(int numericValue)
        {
            ReminderType type = null;
            var types = GetTypes();
            for(int i = 0; i < types.Count; i++)
            {
                if(types[i].NumericValue == numericValue)
                {
                    type = types[i];
                    break;
                }
            }
            return type;
        }
    }
}
