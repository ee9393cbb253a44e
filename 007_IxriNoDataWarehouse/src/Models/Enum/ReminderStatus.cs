/*
 * Defines the four reminder states as shared instances numbered 0 to 3. GetStates lists them, and
 * GetStatus turns a number back into its state.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ReminderStatus : TranslatableEnum
    {
        public static ReminderStatus Open = new ReminderStatus()
        {
            NumericValue = 0,
            TranslationKey = "Open"
        };

        public static ReminderStatus Done = new ReminderStatus()
        {
            NumericValue = 1,
            TranslationKey = "Done"
        };

        public static ReminderStatus Rejected = new ReminderStatus()
        {
            NumericValue = 2,
            TranslationKey = "Rejected"
        };

        public static ReminderStatus InProgress = new ReminderStatus()
        {
            NumericValue = 3,
            TranslationKey = "InProgress"
        };

        /// <summary>
        /// Builds a new list on each call, in numeric order Open, Done, Rejected, InProgress, so
        /// callers can change it freely.
        /// </summary>
        public static List<ReminderStatus> GetStates()
        {
            return new List<ReminderStatus>
            {
                Open,
                Done,
                Rejected,
                InProgress
            };
        }

        /// <summary>
        /// Performs a linear search over GetStates and returns the first match. For example, 3
        /// yields InProgress, while a value outside 0 to 3, such as -1, returns null, which callers
        /// have to handle.
        /// </summary>
        public static ReminderStatus GetStatus(int numericValue)
        {
            ReminderStatus status = null;
            var types = GetStates();
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].NumericValue == numericValue)
                {
                    status = types[i];
                    break;
                }
            }
            return status;
        }
    }
}
