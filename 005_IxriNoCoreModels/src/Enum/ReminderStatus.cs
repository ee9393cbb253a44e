/*
 * Defines four reminder states as shared instances that carry only a NumericValue and a
 * TranslationKey, with a list accessor and a lookup by number.
 */
using System;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Enum
{
    public class ReminderStatus: TranslatableEnum
    {
        public static ReminderStatus Open = new ReminderStatus() { NumericValue = 0, TranslationKey = "Open" };
        public static ReminderStatus Done = new ReminderStatus() { NumericValue = 1, TranslationKey = "Done" };
        public static ReminderStatus Rejected = new ReminderStatus() { NumericValue = 2, TranslationKey = "Rejected" };
        public static ReminderStatus InProgress = new ReminderStatus() { NumericValue = 3, TranslationKey = "InProgress" };
        

        /// <summary>
        /// Builds a new list on each call, so changing the returned list does not affect later
        /// calls.
        /// </summary>
        public static List<ReminderStatus> GetStates()
        {
            return new List<ReminderStatus>()
            {
                 Open,
                 Done,
                 Rejected,
                 InProgress
            };
        }

        /// <summary>
        /// Searches GetStates in order and returns the first status whose NumericValue matches,
        /// e.g. 3 yields InProgress; any number outside 0 to 3 returns null.
        /// </summary>
        public static ReminderStatus GetStatus(int numericValue)
        {
            ReminderStatus result = null;

            var allStatuses = GetStates();
            for (int i = 0; i < allStatuses.Count; i++)
            {
                if (allStatuses[i].NumericValue == numericValue)
                {
                    result = allStatuses[i];
                    break;
                }
            }
            return result;
        }
    }
}
