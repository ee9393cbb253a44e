/*
 * Keeps a static, mutable registry of schedule assignment statuses. Six predefined instances are
 * built at type initialization, but lookups see them only after SetupScheduleAssignmentStatus
 * registers them. RegisterScheduleAssignmentStatus and UnregisterScheduleAssignmentStatus can add
 * or drop entries later, including ones made with the public constructor. Every lookup goes
 * through the parameterless GetScheduleAssignmentStatus, which applies the optional Filter
 * predicates, so the numeric and string lookups return null for statuses that are unregistered or
 * filtered out.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    using IxriNo.DataWarehouse.Models.Config;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Schedule assignment status enum
    /// </summary>
    public class ScheduleAssignmentStatus : IComparable
    {


        private string _value;

        private int _numericValue;

        private string _displayName;

        /// <summary>
        /// Appends the six predefined statuses in order; List.Add accepts duplicates, so a second
        /// call registers each one again, and lookups then return the first copy.
        /// </summary>
        public static void SetupScheduleAssignmentStatus()
        {
            RegisterScheduleAssignmentStatus(Undefined);
            RegisterScheduleAssignmentStatus(None);
            RegisterScheduleAssignmentStatus(Zero);
            RegisterScheduleAssignmentStatus(Partial);
            RegisterScheduleAssignmentStatus(Full);
            RegisterScheduleAssignmentStatus(Over);
        }

        #region Filter
        /// <summary>
        /// Lamda function to able to change
        /// </summary>
        public static Func<ScheduleAssignmentStatus, bool> Filter;

        /// <summary>
        /// Filter may hold several predicates combined with +=; each one from GetInvocationList is
        /// applied in turn, so a status must pass all of them, whereas invoking the multicast
        /// delegate directly would return only the last predicate's result. For example,
        /// NumericValue &gt; 0 and NumericValue &lt; 5 keep None, Zero, Partial and Full. With no
        /// Filter the registry list itself is returned, so changes made by the caller alter the
        /// registry; with a Filter, a new list is returned.
        /// </summary>
        public static List<ScheduleAssignmentStatus> GetScheduleAssignmentStatus()
        {
            var holidayTypes = _deviceAssignmentStati;
            if(Filter != null)
            {
                foreach(var filter in Filter.GetInvocationList())
                {
                    holidayTypes = holidayTypes.Where((Func<ScheduleAssignmentStatus, bool>)filter).ToList();
                }
            }
            return holidayTypes;
        }
        #endregion Filter

        public ScheduleAssignmentStatus()
        {

        }

        /// <summary>
        /// Lets callers create statuses beyond the six predefined ones; such an instance is found
        /// by lookups only after RegisterScheduleAssignmentStatus.
        /// </summary>
        public ScheduleAssignmentStatus(string value, int numericValue, string displayName)
        {
            _value = value;
            _numericValue = numericValue;
            _displayName = displayName;
        }

        public static ScheduleAssignmentStatus GetScheduleAssignmentStatus(int numericValue)
        {
            ScheduleAssignmentStatus result = null;
            var scheduleStates = GetScheduleAssignmentStatus();
            // The first match after filtering wins; for example, 3 gives Partial once setup has
            // run and null before.
            for (int i = 0;  i < scheduleStates.Count; i++)
            {
                if (scheduleStates[i].NumericValue == numericValue)
                {
                    result = scheduleStates[i];
                    break;
                }
            }

            return result;
        }

        public static ScheduleAssignmentStatus GetScheduleAssignmentStatus(string value)
        {
            ScheduleAssignmentStatus state = null;
            var scheduleStates = GetScheduleAssignmentStatus();
            for (int i = 0; i < scheduleStates.Count; i++)
            {
                // Case-sensitive string equality on Value: PARTIAL matches and partial does not.
                if (scheduleStates[i].Value == value)
                {
                    state = scheduleStates[i];
                    break;
                }
            }


            return state;
        }

        public static void RegisterScheduleAssignmentStatus(ScheduleAssignmentStatus ScheduleAssignmentStatus)
        {
            _deviceAssignmentStati.Add(ScheduleAssignmentStatus);
        }

        public static void UnregisterScheduleAssignmentStatus(ScheduleAssignmentStatus ScheduleAssignmentStatus)
        {
            // List.Remove drops only the first matching entry, so a status registered twice
            // remains once.
            _deviceAssignmentStati.Remove(ScheduleAssignmentStatus);
        }
        public string Value
        {
            get { return _value; }
        }

        public int NumericValue
        {
            get { return _numericValue; }
        }


        public string DisplayName
        {
            get { return _displayName; }
        }

        public override string ToString()
        {
            return DisplayName;
        }

        int IComparable.CompareTo(object obj)
        {
            // Sorting compares DisplayName text with string.Compare; an object of a different type
            // throws InvalidCastException.
            var holidayType = (ScheduleAssignmentStatus)obj;
            return string.Compare(this.DisplayName, holidayType.DisplayName);
        }

        public static ScheduleAssignmentStatus Undefined = new ScheduleAssignmentStatus
        {
            _value = "UNDEFINED",
            _numericValue = 0,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("Undefined"),
        };


        public static ScheduleAssignmentStatus None = new ScheduleAssignmentStatus
        {
            _value = "NONE",
            _numericValue = 1,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("ScheduleAssignmentStatusNone"),
        };

        public static ScheduleAssignmentStatus Zero = new ScheduleAssignmentStatus
        {
            _value = "ZERO",
            _numericValue = 2,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("ScheduleAssignmentStatusZero"),
        };

        public static ScheduleAssignmentStatus Partial = new ScheduleAssignmentStatus
        {
            _value = "PARTIAL",
            _numericValue = 3,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("ScheduleAssignmentStatusPartial"),
        };

        public static ScheduleAssignmentStatus Full = new ScheduleAssignmentStatus
        {
            _value = "FULL",
            _numericValue = 4,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("ScheduleAssignmentStatusFull"),
        };

        public static ScheduleAssignmentStatus Over = new ScheduleAssignmentStatus
        {
            _value = "OVER",
            _numericValue = 5,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("ScheduleAssignmentStatusOver"),
        };

        /// <summary>
        /// Declared after the instances, but all static field initializers finish before any static
        /// method such as SetupScheduleAssignmentStatus can run, so the list exists when
        /// registration starts.
        /// </summary>
        private  static List<ScheduleAssignmentStatus> _deviceAssignmentStati = new List<ScheduleAssignmentStatus>();

    }
}
