/*
 * Provides translated availability status choices, each pairing a fixed string code with a display
 * name taken from the configuration's translation collection. Both list builders create new
 * instances on every call and store the latest list in a shared static field. GetStatus looks up a
 * code by scanning the full three-entry list.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class AvailableStatus
    {
        public const string AVAILABLE = "AVAILABLE";
        public const string NOT_AVAILABLE = "NOT_AVAILABLE";
        public const string NEXT_CHECKUP = "NEXT_CHECKUP";

        static List<AvailableStatus> _statuses;
        string _value;
        string _displayName;

        public static List<AvailableStatus> GetStatuses(Configuration configuration)
        {
            
            // The list is rebuilt on each call, so the display names follow the configuration
            // passed in. The static field keeps only the most recent result, which may have been
            // set by GetAvailabilityStatuses instead.
            _statuses = new List<AvailableStatus>();
            _statuses.Add(new AvailableStatus { _value = AVAILABLE, _displayName = configuration.TranslationCollection.GetTranslation("Available") });
            _statuses.Add(new AvailableStatus { _value = NOT_AVAILABLE, _displayName = configuration.TranslationCollection.GetTranslation("NotAvailable") });

            _statuses.Add(new AvailableStatus { _value = NEXT_CHECKUP, _displayName = configuration.TranslationCollection.GetTranslation("GridNextCheckupDate") });
            return _statuses;
        }

        public static List<AvailableStatus> GetAvailabilityStatuses(Configuration configuration)
        {

            // Builds the same list as GetStatuses but without NEXT_CHECKUP, for choices limited to
            // available or not available.
            _statuses = new List<AvailableStatus>();
            _statuses.Add(new AvailableStatus { _value = AVAILABLE, _displayName = configuration.TranslationCollection.GetTranslation("Available") });
            _statuses.Add(new AvailableStatus { _value = NOT_AVAILABLE, _displayName = configuration.TranslationCollection.GetTranslation("NotAvailable") });
            
            return _statuses;
        }

        public static AvailableStatus GetStatus(Configuration configuration, string value)
        {

            AvailableStatus status = null;
            // Any of the three codes resolves, including NEXT_CHECKUP. Matching is exact,
            // case-sensitive string equality, and an unknown or null value leaves status null.
            List<AvailableStatus> statuses = GetStatuses(configuration);
            for (int i = 0; i < statuses.Count; i++)
            {
                if (statuses[i].Value == value)
                {
                    status = statuses[i];
                    break;
                }
            }
            return status;
        }

        private AvailableStatus() { }

        public string Value
        {
            get { return _value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        /// <summary>
        /// Returning the display name makes lists and controls show the translated text rather than
        /// the code.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
