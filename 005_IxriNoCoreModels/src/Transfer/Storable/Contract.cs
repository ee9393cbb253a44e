/*
 * Holds a person's work contract as a row of the personcrewcontracts table: term dates, weekly
 * hours, hourly wage, vacation days and seven weekday flags. Each weekday setter mirrors its flag
 * into the in-memory WorkDays list before storing the flag through SetPropertyField. HoursPerDay
 * and HoursPerMonth are computed from that list and HoursPerWeek on every read rather than stored.
 * Because WorkDays is filled only through those setters, the derived values depend on which flags
 * have been assigned on this instance.
 */
using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "personcrewcontracts")]
    [NJsonSchema.Annotations.JsonSchemaFlattenAttribute]
    public class Contract : TransferStorableBase
    {
        private string _personHashcode;								
		private string _name;								
		private string _commentary;								
		private System.Nullable<System.DateTime> _start;								
		private System.Nullable<System.DateTime> _end;								
		private decimal _hoursPerWeek;								
        private decimal _wagePerHour;								
		private decimal _vacationDays;								
		private bool _workOnMonday;								
		private bool _workOnTuesday;								
		private bool _workOnWednesday;								
		private bool _workOnThursday;
        private bool _workOnFriday;								
		private bool _workOnSaturday;								
		private bool _workOnSunday;
        private decimal _targetRatePaidTime;
        /// <summary>
        /// Not a storable column. It is rebuilt by the WorkOn… setters, so it lists days in the
        /// order they were set to true (Friday before Monday if Friday was assigned first), not in
        /// week order. The setters never add a day twice.
        /// </summary>
        private List<System.DayOfWeek> _workDays = new List<System.DayOfWeek>();

        /// <summary>
        /// Average Month weeks (4,35)
        /// </summary>
        private const decimal WEEKS_PER_MONTH_MULTIPLIER = 4.35M;

        [StorableProperty]
        public string PersonHashcode
        {
            get => _personHashcode;

            set => SetPropertyField(ref _personHashcode, value);
        }

        [StorableProperty]
        public string Name
        {
            get => _name;

            set => SetPropertyField(ref _name, value);
        }

        [StorableProperty]
        public string Commentary
        {
            get => _commentary;

            set => SetPropertyField(ref _commentary, value);
        }

        /// <summary>
        /// Nullable, so null leaves the start unset; nothing here checks that Start lies before
        /// End.
        /// </summary>
        [StorableProperty]
        public System.Nullable<System.DateTime> Start
        {
            get => _start;

            set => SetPropertyField(ref _start, value);
        }

        [StorableProperty]
        public System.Nullable<System.DateTime> End
        {
            get => _end;

            set => SetPropertyField(ref _end, value);
        }

        [StorableProperty]
        public decimal HoursPerWeek
        {
            get => _hoursPerWeek;
            // Changing the weekly hours also changes HoursPerMonth and HoursPerDay, since both are
            // computed on each read.
            set => SetPropertyField(ref _hoursPerWeek, value);
        }

        /// <summary>
        /// Derived, not stored: weekly hours times 4.35, so 40 hours per week give 174 hours per
        /// month.
        /// </summary>
        public decimal HoursPerMonth => HoursPerWeek * WEEKS_PER_MONTH_MULTIPLIER;

        [StorableProperty]
        public decimal WagePerHour
        {
            get => _wagePerHour;
            set => SetPropertyField(ref _wagePerHour, value);
        }

        /// <summary>
        /// Counts the entries currently in WorkDays, i.e. the weekday flags set to true through
        /// their setters, and gives 0 when none are set.
        /// </summary>
        public int WorkDaysPerWeek => WorkDays?.Count ?? 0;
        public decimal HoursPerDay
        {
            // Spreads the weekly hours evenly over the work days, so 40 hours over 5 days give 8.
            // Decimal division keeps the fraction, so 38.5 hours over 3 days give 12.8333….
            get
            {
                // Guards the division: with no work days the result is zero instead of a
                // DivideByZeroException.
                if (WorkDaysPerWeek == 0)
                {
                    return decimal.Zero;
                }

                return HoursPerWeek / WorkDaysPerWeek;
            }
        }

        [StorableProperty]
        public decimal VacationDays
        {
            get => _vacationDays;

            set => SetPropertyField(ref _vacationDays, value);
        }

        /// <summary>
        /// Exposes the live list, not a copy. Entries added or removed by callers change
        /// WorkDaysPerWeek and HoursPerDay without touching the WorkOn… flags.
        /// </summary>
        public List<System.DayOfWeek> WorkDays => _workDays;

        [StorableProperty]
        public bool WorkOnMonday
        {
            get => _workOnMonday;

            // Updates WorkDays first and then the flag. True adds Monday only if it is missing,
            // and false removes it, so repeated assignments keep the list and the flag in step.
            // The list is touched even when the flag value does not change.
            set
            {
                if (value)
                {
                    if (!_workDays.Contains(System.DayOfWeek.Monday))
                    {
                        _workDays.Add(System.DayOfWeek.Monday);
                    }
                }
                else
                {
                    _workDays.Remove(System.DayOfWeek.Monday);
                }

                SetPropertyField(ref _workOnMonday, value);
            }
        }

        [StorableProperty]
        public bool WorkOnTuesday
        {
            get => _workOnTuesday;

            // Same list-then-flag pattern as WorkOnMonday, applied to Tuesday; the remaining
            // weekday setters repeat it for their own day.
            set
            {
                if (value)
                {
                    if (!_workDays.Contains(System.DayOfWeek.Tuesday))
                    {
                        _workDays.Add(System.DayOfWeek.Tuesday);
                    }
                }
                else
                {
                    _workDays.Remove(System.DayOfWeek.Tuesday);
                }

                SetPropertyField(ref _workOnTuesday, value);
            }
        }

        [StorableProperty]
        public bool WorkOnWednesday
        {
            get => _workOnWednesday;

            set
            {
                if (value)
                {
                    if (!_workDays.Contains(System.DayOfWeek.Wednesday))
                    {
                        _workDays.Add(System.DayOfWeek.Wednesday);
                    }
                }
                else
                {
                    _workDays.Remove(System.DayOfWeek.Wednesday);
                }

                SetPropertyField(ref _workOnWednesday, value);
            }
        }

        [StorableProperty]
        public bool WorkOnThursday
        {
            get => _workOnThursday;

            set
            {
                if (value)
                {
                    if (!_workDays.Contains(System.DayOfWeek.Thursday))
                    {
                        _workDays.Add(System.DayOfWeek.Thursday);
                    }
                }
                else
                {
                    _workDays.Remove(System.DayOfWeek.Thursday);
                }

                SetPropertyField(ref _workOnThursday, value);
            }
        }


        [StorableProperty]
        public bool WorkOnFriday
        {
            get => _workOnFriday;

            set
            {
                if (value)
                {
                    if (!_workDays.Contains(System.DayOfWeek.Friday))
                    {
                        _workDays.Add(System.DayOfWeek.Friday);
                    }
                }
                else
                {
                    _workDays.Remove(System.DayOfWeek.Friday);
                }

                SetPropertyField(ref _workOnFriday, value);
            }
        }

        [StorableProperty]
        public bool WorkOnSaturday
        {
            get => _workOnSaturday;

            set
            {
                if (value)
                {
                    if (!_workDays.Contains(System.DayOfWeek.Saturday))
                    {
                        _workDays.Add(System.DayOfWeek.Saturday);
                    }
                }
                else
                {
                    _workDays.Remove(System.DayOfWeek.Saturday);
                }

                SetPropertyField(ref _workOnSaturday, value);
            }
        }

        [StorableProperty]
        public bool WorkOnSunday
        {
            get => _workOnSunday;

            set
            {
                if (value)
                {
                    if (!_workDays.Contains(System.DayOfWeek.Sunday))
                    {
                        _workDays.Add(System.DayOfWeek.Sunday);
                    }
                }
                else
                {
                    _workDays.Remove(System.DayOfWeek.Sunday);
                }

                SetPropertyField(ref _workOnSunday, value);
            }
        }


        /// <summary>
        /// Stored as given: no range is enforced here, and it does not enter HoursPerDay or
        /// HoursPerMonth.
        /// </summary>
        [StorableProperty]
        public decimal TargetRatePaidTime
        {
            get => _targetRatePaidTime;
            set => SetPropertyField(ref _targetRatePaidTime, value);
        }
    }
}
