/*
 * Holds one employment contract of a person in personcrewcontracts: validity dates, weekly hours,
 * hourly wage, vacation days, a paid-time target and a working time model hashcode. Seven
 * persisted weekday flags define the working days, and each flag's setter also keeps the WorkDays
 * list in step. HoursPerMonth, WorkDaysPerWeek and HoursPerDay are computed on every read from
 * HoursPerWeek and the flags and are never stored, so they follow any change to those values at
 * once.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System.Collections.Generic;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "personcrewcontracts")]
    public class Contract : StorableBase

    {
        #region „Fields“

        Person _person;
        string _name;
        string _commentary;
        DateTime? _start;
        DateTime? _end;

        decimal _hoursPerWeek;
        decimal _wagePerHour;
        decimal _vacationDays;
        bool _workOnMonday;
        bool _workOnTuesday;
        bool _workOnWednesday;
        bool _workOnThursday;
        bool _workOnFriday;
        bool _workOnSaturday;
        bool _workOnSunday;
        decimal _targetRatePaidTime;
        string _workingTimeModelHashcode;

        /// <summary>
        /// The list starts empty on every instance. Within this class only the WorkOn setters add
        /// or remove entries, and their Contains check keeps each day in it at most once. Entries
        /// appear in the order the flags were set true, not in weekday order: setting Friday and
        /// then Monday gives Friday, Monday.
        /// </summary>
        List<DayOfWeek> _workDays = new List<DayOfWeek>();

        #endregion

        #region „Properties“

        [StorableProperty] public Person Person { get => _person; set => SetPropertyField(ref _person, value); }
        [StorableProperty] public string Name { get => _name; set => SetPropertyField(ref _name, value); }
        [StorableProperty] public string Commentary { get => _commentary; set => SetPropertyField(ref _commentary, value); }
        [StorableProperty] public DateTime? Start { get => _start; set => SetPropertyField(ref _start, value); }
        [StorableProperty] public DateTime? End { get => _end; set => SetPropertyField(ref _end, value); }
        /// <summary>
        /// Für Sollarbeitszeitberechnung
        /// </summary>
        [StorableProperty] public decimal HoursPerWeek { get => _hoursPerWeek; set => SetPropertyField(ref _hoursPerWeek, value); }
        /// <summary>
        /// Für Sollarbeitszeitberechnung
        /// </summary>
        public decimal HoursPerMonth { get => HoursPerWeek * WEEKS_PER_MONTH_MULTIPLIER; }
        [StorableProperty] public decimal WagePerHour { get => _wagePerHour; set => SetPropertyField(ref _wagePerHour, value); }
        /// <summary>
        /// Für Sollarbeitszeitberechnung
        /// </summary>
        public int WorkDaysPerWeek
        {
            // Counts the seven flags, not the WorkDays list, so the result ranges from 0 to 7.
            get
            {
                int count = 0;
                if (WorkOnMonday)
                    count++;
                if (WorkOnTuesday)
                    count++;
                if (WorkOnWednesday)
                    count++;
                if (WorkOnThursday)
                    count++;
                if (WorkOnFriday)
                    count++;
                if (WorkOnSaturday)
                    count++;
                if (WorkOnSunday)
                    count++;
                return count;
            }
        }
        /// <summary>
        /// Für Sollarbeitszeitberechnung
        /// </summary>
        public decimal HoursPerDay
        {
            get
            {
                // Avoids a DivideByZeroException when no weekday flag is set: a contract with 40
                // hours and no days reports 0.
                if (WorkDaysPerWeek == 0)
                    return 0;
                // Decimal division spreads the weekly hours evenly over the flagged days. For
                // example, 38.5 hours from Monday to Friday gives 7.7, and 40 hours over six days
                // gives 6.666… at decimal precision.
                return HoursPerWeek / WorkDaysPerWeek; 
            }
        }
        [StorableProperty] public decimal VacationDays { get => _vacationDays; set => SetPropertyField(ref _vacationDays, value); }
        /// <summary>
        /// Returns the live list itself, not a copy. It has no StorableProperty attribute, unlike
        /// the flags that feed it.
        /// </summary>
        public List<DayOfWeek> WorkDays { get => _workDays; }
        [StorableProperty]
        public bool WorkOnMonday
        {
            get => _workOnMonday;
            // Updates WorkDays before the stored flag: true adds Monday only if it is missing, and
            // false removes it. Remove does nothing when Monday is absent. The other six setters
            // repeat this pattern for their own day.
            set
            {
                if (value && !_workDays.Contains(DayOfWeek.Monday))
                    _workDays.Add(DayOfWeek.Monday);
                else if (!value)
                    _workDays.Remove(DayOfWeek.Monday);
                // Called on every set, even when the value is unchanged, and after the list
                // change, so WorkDays is already current when the flag is written.
                SetPropertyField(ref _workOnMonday, value);
            }
        }
        [StorableProperty]
        public bool WorkOnTuesday
        {
            get => _workOnTuesday;
            set
            {
                if (value && !_workDays.Contains(DayOfWeek.Tuesday))
                    _workDays.Add(DayOfWeek.Tuesday);
                else if (!value)
                    _workDays.Remove(DayOfWeek.Tuesday);
                SetPropertyField(ref _workOnTuesday, value);
            }
        }
        [StorableProperty]
        public bool WorkOnWednesday
        {
            get => _workOnWednesday;
            set
            {
                if (value && !_workDays.Contains(DayOfWeek.Wednesday))
                    _workDays.Add(DayOfWeek.Wednesday);
                else if (!value)
                    _workDays.Remove(DayOfWeek.Wednesday);
                SetPropertyField(ref _workOnWednesday, value);
            }
        }
        [StorableProperty]
        public bool WorkOnThursday
        {
            get => _workOnThursday;
            set
            {
                if (value && !_workDays.Contains(DayOfWeek.Thursday))
                    _workDays.Add(DayOfWeek.Thursday);
                else if (!value)
                    _workDays.Remove(DayOfWeek.Thursday);
                SetPropertyField(ref _workOnThursday, value);
            }
        }
        [StorableProperty]
        public bool WorkOnFriday
        {
            get => _workOnFriday;
            set
            {
                if (value && !_workDays.Contains(DayOfWeek.Friday))
                    _workDays.Add(DayOfWeek.Friday);
                else if (!value)
                    _workDays.Remove(DayOfWeek.Friday);
                SetPropertyField(ref _workOnFriday, value);
            }
        }
        [StorableProperty]
        public bool WorkOnSaturday
        {
            get => _workOnSaturday;
            set
            {
                if (value && !_workDays.Contains(DayOfWeek.Saturday))
                    _workDays.Add(DayOfWeek.Saturday);
                else if (!value)
                    _workDays.Remove(DayOfWeek.Saturday);
                SetPropertyField(ref _workOnSaturday, value);
            }
        }
        [StorableProperty]
        public bool WorkOnSunday
        {
            get => _workOnSunday;
            set
            {
                if (value && !_workDays.Contains(DayOfWeek.Sunday))
                    _workDays.Add(DayOfWeek.Sunday);
                else if (!value)
                    _workDays.Remove(DayOfWeek.Sunday);
                SetPropertyField(ref _workOnSunday, value);
            }
        }
        /// <summary>
        /// In Minuten. Zielwert bedeutet, dass die Person 100% ihrer Arbeitszeit vergütet bekommt.
        /// </summary>
        [StorableProperty] public decimal TargetRatePaidTime { get => _targetRatePaidTime; set => SetPropertyField(ref _targetRatePaidTime, value); }
        /// <summary>
        /// Hashcode des AccountingWorkingTimeModel. Darin sind die anzurechnenden Zeiten definiert abhängig von der tatsächlichen Arbeitszeit.
        /// </summary>
        [StorableProperty] public string WorkingTimeModelHashcode { get => _workingTimeModelHashcode; set => SetPropertyField(ref _workingTimeModelHashcode, value); }
        #endregion

        #region „Constructors“
        /// <summary>
        /// „Contract“: Constructor, sets up a new contract.
        /// </summary>
        public Contract()
        {
        }
        #endregion

        #region „Constants“

        /// <summary>
        /// HoursPerMonth multiplies the weekly hours by this factor: 40 hours per week gives 174.00
        /// per month, and 0 gives 0.
        /// </summary>
        private static readonly decimal WEEKS_PER_MONTH_MULTIPLIER = 4.35M;

        #endregion
    }
}
