/*
 * Stores holidays in the holidays table and decides whether a given date falls on one. A holiday
 * is either a fixed day and month or a date taken from EasterDayCalculator for the year. In both
 * cases OffsetDays shifts it, and it can be tied to counties through the holidaycounties cross
 * table. IsHolidayAtDate compares only the day and month of the computed date with the date it is
 * given.
 */
using System;
using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces.Date;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "holidays",
                   CreatedDateFlag = "DateCreated",
                   ChangedDateFlag = "DateChanged",
                   DeletedFlag = "Deleted")]
    public class Holiday : StorableBase
    {
        /// <summary>
        /// Public constructor
        /// </summary>
        public Holiday()
        {
        }



        private string _name;
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField<string>(ref _name, value, "Name"); }
        }

        /// <summary>
        /// 0 means a fixed Day and Month, and 1 means a date from EasterDayCalculator;
        /// IsHolidayAtDate treats every other value as no holiday.
        /// </summary>
        private int _calculationType;
        [StorableProperty]
        public int CalculationType
        {
            get { return _calculationType; }
            set { SetPropertyField<int>(ref _calculationType, value, "CalculationType"); }
        }

        private int _offsetDays;
        [StorableProperty]
        public int OffsetDays
        {
            get { return _offsetDays; }
            set { SetPropertyField<int>(ref _offsetDays, value, "OffsetDays"); }
        }

        private int _day;
        [StorableProperty]
        public int Day
        {
            get { return _day; }
            set { SetPropertyField<int>(ref _day, value, "Day"); }
        }

        private int _month;
        [StorableProperty]
        public int Month
        {
            get { return _month; }
            set { SetPropertyField<int>(ref _month, value, "Month"); }
        }

        /// <summary>
        /// When set, the holiday still counts when IsHolidayAtDate is called with
        /// considerInNextWorkingDay true.
        /// </summary>
        private bool _considerInNextWorkingDay;
        [StorableProperty]
        public bool ConsiderInNextWorkingDay
        {
            get { return _considerInNextWorkingDay; }
            set { SetPropertyField<bool>(ref _considerInNextWorkingDay, value, "ConsiderInNextWorkingDay"); }
        }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        /// <summary>
        /// Counties are appended to the target's existing list, not replacing it, and the same
        /// County objects are shared.
        /// </summary>
        public void Clone(ref Holiday clonedObject)
        {
            clonedObject.Name = Name;
            clonedObject.Day = Day;
            clonedObject.Month = Month;
            clonedObject.OffsetDays = OffsetDays;
            clonedObject.ConsiderInNextWorkingDay = ConsiderInNextWorkingDay;
            clonedObject.CalculationType = CalculationType;
            clonedObject.Counties.AddRange(Counties);
        }

        public override string ToString()
        {
            return Name;
        }


        /// <summary>
        /// Returns true when the date is this holiday. When considerInNextWorkingDay is true, it
        /// also requires the ConsiderInNextWorkingDay flag to be set.
        /// </summary>
        internal bool IsHolidayAtDate(DateTime date, bool considerInNextWorkingDay)
        {
            if (CalculationType == 0)
            {
                // Built in the year of the date being tested. The DateTime constructor throws
                // ArgumentOutOfRangeException when Day and Month do not form a valid date in that
                // year, as with 29 February in a non-leap year.
                DateTime day = new DateTime(date.Year, Month, Day);
                day = day.AddDays(OffsetDays);

                // Example: Day 24, Month 12, OffsetDays 2 gives 26 December, which matches
                // 2024-12-26. Only day and month are compared, so 31 December plus 1 becomes 1
                // January of the next year and matches 1 January of the tested year.
                if (date.Day == day.Day && date.Month == day.Month && (!considerInNextWorkingDay || (considerInNextWorkingDay && ConsiderInNextWorkingDay)))
                    return true;
            }
            else if (CalculationType == 1)
            {
                EasterDayCalculator easterDayCalculator = new EasterDayCalculator();
                // Recomputed on every call for the tested year, so Easter-based holidays move from
                // year to year; a negative OffsetDays gives days before that date.
                DateTime day = easterDayCalculator.GetDate(date.Year);
                day = day.AddDays(OffsetDays);

                if (date.Day == day.Day && date.Month == day.Month)
                {
                    if (!considerInNextWorkingDay || (considerInNextWorkingDay && ConsiderInNextWorkingDay))
                        return true;

                }
            }

            return false;
        }

        /// <summary>
        /// Linked to counties through the holidaycounties cross table; the empty default lets Clone
        /// and other callers add to the list without a null check.
        /// </summary>
        [StorableProperty(CollectionType=StorableProperty.CollectionDataType.CrossTable, TableName = "holidaycounties", DeletedFlag = "Deleted")]
        public List<County> Counties { get; set; } = new List<County>();
    }
}
