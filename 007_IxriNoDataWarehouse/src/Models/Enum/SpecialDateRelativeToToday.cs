/*
 * Describes named date ranges relative to a reference day, such as today, last month or the next
 * business day, as a translatable enum. Each static instance holds a string code, a numeric value,
 * a translated display name and two delegates that compute the range's start and end from an
 * optional reference date, defaulting to the current local time. Setup registers the instances in
 * a static list, and the getters return them in that order, read through an optional chain of
 * filter predicates. ToWorkingDay turns a selected range into a WorkingDay carrying both bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class SpecialDateRelativeToToday : TranslatableEnum
    {
        /// <summary>
        /// Passing null makes each delegate read DateTime.Now itself; passing a value pins the
        /// range to that day.
        /// </summary>
        public delegate DateTime GetRelativeDateDelegate(DateTime? relativeTo = null);

        /// <summary>
        /// Registration order, not numeric value, sets list order: AfterTomorrow (13) directly
        /// follows Tomorrow (5), and Next14Days (12) comes sixth.
        /// </summary>
        public static void SetupSpecialDates()
        {
            RegisterSpecialDate(Today);
            RegisterSpecialDate(Yesterday);
            RegisterSpecialDate(Tomorrow);
            RegisterSpecialDate(AfterTomorrow);
            RegisterSpecialDate(NextBusinessDay);
            RegisterSpecialDate(Next14Days);
            RegisterSpecialDate(ThisMonth);
            RegisterSpecialDate(LastMonth);
            RegisterSpecialDate(Last7Days);
            RegisterSpecialDate(Past7Days);
            RegisterSpecialDate(ThisYear);
            RegisterSpecialDate(LastYear);
            RegisterSpecialDate(Minus3Plus30);
            RegisterSpecialDate(Minus1Plus7);

        }

        /// <summary>
        /// Without a filter the registry list itself is returned, so a caller that changes the
        /// returned list also changes the registry. Each delegate of a multicast Filter must pass
        /// in turn.
        /// </summary>
        public static List<SpecialDateRelativeToToday> GetSpecialDates()
        {
            List<SpecialDateRelativeToToday> res = _types;
            if (Filter != null)
            {
                foreach (Func<SpecialDateRelativeToToday, bool> filter in Filter.GetInvocationList())
                {
                    res = res.Where(filter).ToList();
                }
            }
            return res;
        }

        /// <summary>
        /// Copies the filtered list before inserting, so the blank first entry never reaches the
        /// registry. The blank instance has no code and null delegates, so GetStart, GetEnd and
        /// ToWorkingDay cannot be used on it.
        /// </summary>
        public static List<SpecialDateRelativeToToday> GetSpecialDatesWithEmptyEntry()
        {
            List<SpecialDateRelativeToToday> res = GetSpecialDates().ToList();
            res.Insert(0, new SpecialDateRelativeToToday());
            return res;
        }

        public static Func<SpecialDateRelativeToToday, bool> Filter = null;

        /// <summary>
        /// Start is midnight and end is 23:59:59 of the reference day; the end carries no fraction
        /// of a second.
        /// </summary>
        public static SpecialDateRelativeToToday Today = new SpecialDateRelativeToToday
        {
            _value = "TODAY",
            NumericValue = 0,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Today"),
            _getStart = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, now.Month, now.Day, 0, 0, 0); },
            _getEnd = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, now.Month, now.Day, 23, 59, 59); }
        };

        /// <summary>
        /// Both bounds of Today are moved back one day with AddDays, which handles month and year
        /// boundaries.
        /// </summary>
        public static SpecialDateRelativeToToday Yesterday = new SpecialDateRelativeToToday
        {
            _value = "YESTERDAY",
            NumericValue = 1,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Yesterday"),
            _getStart = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, now.Month, now.Day, 0, 0, 0).AddDays(-1); },
            _getEnd = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, now.Month, now.Day, 23, 59, 59).AddDays(-1); }
        };

        /// <summary>
        /// DaysInMonth supplies the last day; for example, a reference in a leap-year February ends
        /// on the 29th at 23:59:59.
        /// </summary>
        public static SpecialDateRelativeToToday ThisMonth = new SpecialDateRelativeToToday
        {
            _value = "THISMONTH",
            NumericValue = 2,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ThisMonth"),
            _getStart = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, now.Month, 1, 0, 0, 0); },
            _getEnd = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, now.Month, DateTime.DaysInMonth(now.Year, now.Month), 23, 59, 59); }
        };

        /// <summary>
        /// Start steps back from the first of the month with AddMonths, which cannot hit a missing
        /// day because day 1 exists in every month. A reference in January yields 1 December of the
        /// previous year.
        /// </summary>
        public static SpecialDateRelativeToToday LastMonth = new SpecialDateRelativeToToday
        {
            _value = "LASTMONTH",
            NumericValue = 3,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("LastMonth"),
            _getStart = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, now.Month, 1, 0, 0, 0).AddMonths(-1); },
            _getEnd = (d) =>
            {
                var now = (d ?? DateTime.Now);
                var dt = new DateTime(now.Year, now.Month, 1, 0, 0, 0).AddMonths(-1);
                // The end is rebuilt from the previous month's own length rather than the current
                // month's, so a March reference ends on the last day of February.
                return new DateTime(dt.Year, dt.Month, DateTime.DaysInMonth(dt.Year, dt.Month), 23, 59, 59);
            }
        };

        /// <summary>
        /// Spans eight calendar days, from midnight seven days back through the end of the
        /// reference day itself, unlike Past7Days.
        /// </summary>
        public static SpecialDateRelativeToToday Last7Days = new SpecialDateRelativeToToday
        {
            _value = "LAST7DAYS",
            NumericValue = 4,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Last7Days"),
            _getStart = (d) => { var now = (d ?? DateTime.Now); return now.Date.AddDays(-7); },
            _getEnd = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, now.Month, now.Day, 23, 59, 59); }
        };

        /// <summary>
        /// now.Date gives midnight of the reference day plus one; the end is the reference day's
        /// 23:59:59 moved forward one day.
        /// </summary>
        public static SpecialDateRelativeToToday Tomorrow = new SpecialDateRelativeToToday
        {
            _value = "TOMORROW",
            NumericValue = 5,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Tomorrow"),
            _getStart = (d) => { var now = (d ?? DateTime.Now); return now.Date.AddDays(1); },
            _getEnd = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, now.Month, now.Day, 23, 59, 59).AddDays(1); }
        };

        /// <summary>
        /// Covers the second day after the reference. Its numeric value 13 is out of declaration
        /// order, so GetSpecialDate must be given 13 to find it by number.
        /// </summary>
        public static SpecialDateRelativeToToday AfterTomorrow = new SpecialDateRelativeToToday
        {
            _value = "AFTERTOMORROW",
            NumericValue = 13,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AfterTomorrow"),
            _getStart = (d) => { var now = (d ?? DateTime.Now); return now.Date.AddDays(2); },
            _getEnd = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, now.Month, now.Day, 23, 59, 59).AddDays(2); }
        };

        /// <summary>
        /// Begins the day after the reference and moves forward past Saturdays, Sundays and days
        /// that IsHoliday reports against the current data collection's holidays. From a Friday
        /// with no holidays the result is the following Monday. The loop ends only when such a day
        /// is found.
        /// </summary>
        public static SpecialDateRelativeToToday NextBusinessDay = new SpecialDateRelativeToToday
        {
            _value = "NEXTBUSINESSDAY",
            NumericValue = 6,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("NextBusinessDay"),
            _getStart = (d) =>
            {
                var now = (d ?? DateTime.Now);
                var res = now.Date.AddDays(1);
                while (res.IsHoliday(DataCollection.CurrentInstance.Holidays, null, null, true) || res.DayOfWeek == DayOfWeek.Saturday || res.DayOfWeek == DayOfWeek.Sunday) res = res.AddDays(1);

                return res;
            },
            _getEnd = (d) =>
            {
                var now = (d ?? DateTime.Now);
                // The end repeats the same search independently rather than reusing the start,
                // then sets 23:59:59 on the day it finds.
                var res = now.Date.AddDays(1);
                while (res.IsHoliday(DataCollection.CurrentInstance.Holidays, null, null, true) || res.DayOfWeek == DayOfWeek.Saturday || res.DayOfWeek == DayOfWeek.Sunday) res = res.AddDays(1);
                return new DateTime(res.Year, res.Month, res.Day, 23, 59, 59);
            }
        };

        /// <summary>
        /// Covers exactly seven whole days ending with the day before the reference; the reference
        /// day itself is excluded.
        /// </summary>
        public static SpecialDateRelativeToToday Past7Days = new SpecialDateRelativeToToday
        {
            _value = "PAST7DAYS",
            NumericValue = 7,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Past7Days"),
            _getStart = (d) => { var now = (d ?? DateTime.Now); return now.Date.AddDays(-7); },
            _getEnd = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, now.Month, now.Day, 23, 59, 59).AddDays(-1); }
        };

        /// <summary>
        /// The calendar year of the reference, from 1 January 00:00:00 to 31 December 23:59:59.
        /// </summary>
        public static SpecialDateRelativeToToday ThisYear = new SpecialDateRelativeToToday
        {
            _value = "THISYEAR",
            NumericValue = 8,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ThisYear"),
            _getStart = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, 1, 1, 0, 0, 0); },
            _getEnd = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, 12, 31, 23, 59, 59); }
        };

        /// <summary>
        /// The whole previous calendar year, found by subtracting one from the year number.
        /// </summary>
        public static SpecialDateRelativeToToday LastYear = new SpecialDateRelativeToToday
        {
            _value = "LASTYEAR",
            NumericValue = 9,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("LastYear"),
            _getStart = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year - 1, 1, 1, 0, 0, 0); },
            _getEnd = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year - 1, 12, 31, 23, 59, 59); }
        };
        /// <summary>
        /// From midnight three days before the reference to 23:59:59 thirty days after it.
        /// </summary>
        public static SpecialDateRelativeToToday Minus3Plus30 = new SpecialDateRelativeToToday
        {
            _value = "MINUS3PLUS30",
            NumericValue = 10,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Minus3Plus30"),
            _getStart = (d) => { var now = (d ?? DateTime.Now); return now.Date.AddDays(-3); },
            _getEnd = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, now.Month, now.Day, 23, 59, 59).AddDays(30); }
        };

        /// <summary>
        /// From midnight the day before the reference to 23:59:59 seven days after it.
        /// </summary>
        public static SpecialDateRelativeToToday Minus1Plus7 = new SpecialDateRelativeToToday
        {
            _value = "MINUS1PLUS7",
            NumericValue = 11,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Minus1Plus7"),
            _getStart = (d) => { var now = (d ?? DateTime.Now); return now.Date.AddDays(-1); },
            _getEnd = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, now.Month, now.Day, 23, 59, 59).AddDays(7); }
        };

        /// <summary>
        /// Fourteen calendar days including the reference day, which is why the end uses
        /// AddDays(13).
        /// </summary>
        public static SpecialDateRelativeToToday Next14Days = new SpecialDateRelativeToToday
        {
            _value = "NEXT14DAYS",
            NumericValue = 12,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Next14Days"),
            _getStart = (d) => { var now = (d ?? DateTime.Now); return now.Date; },
            _getEnd = (d) => { var now = (d ?? DateTime.Now); return new DateTime(now.Year, now.Month, now.Day, 23, 59, 59).AddDays(13); }
        };

        public SpecialDateRelativeToToday() { }
        /// <summary>
        /// Leaves both delegates null, so an instance made this way has no range to compute.
        /// </summary>
        public SpecialDateRelativeToToday(string value, int numericValue, string displayName)
        {
            _value = value;
            NumericValue = numericValue;
            DisplayName = displayName;
        }

        /// <summary>
        /// Searches the filtered registry in order and returns null if no visible instance has that
        /// number.
        /// </summary>
        public static SpecialDateRelativeToToday GetSpecialDate(int numericValue)
        {
            SpecialDateRelativeToToday res = null;
            List<SpecialDateRelativeToToday> types = GetSpecialDates();
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].NumericValue == numericValue)
                {
                    res = types[i];
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Exact, case-sensitive match on the string code; returns null when nothing matches.
        /// </summary>
        public static SpecialDateRelativeToToday GetSpecialDate(string value)
        {
            SpecialDateRelativeToToday res = null;
            List<SpecialDateRelativeToToday> types = GetSpecialDates();
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == value)
                {
                    res = types[i];
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// No duplicate check, so repeated registration repeats entries in the returned lists.
        /// </summary>
        public static void RegisterSpecialDate(SpecialDateRelativeToToday type)
        {
            _types.Add(type);
        }

        /// <summary>
        /// List.Remove drops only the first occurrence.
        /// </summary>
        public static void UnregisterSpecialDate(SpecialDateRelativeToToday type)
        {
            _types.Remove(type);
        }

        private static List<SpecialDateRelativeToToday> _types = new List<SpecialDateRelativeToToday>();
        private string _value;

        /// <summary>
        /// Only the object initializers of the static instances assign these, since no constructor
        /// or setter does.
        /// </summary>
        private GetRelativeDateDelegate _getStart;
        private GetRelativeDateDelegate _getEnd;

        public string Value
        {
            get { return _value; }
        }

        public GetRelativeDateDelegate GetStart
        {
            get { return _getStart; }
        }

        public GetRelativeDateDelegate GetEnd
        {
            get { return _getEnd; }
        }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Both delegates receive the same relativeTo, so when a date is passed, the start and end
        /// describe the same reference day.
        /// </summary>
        public WorkingDay ToWorkingDay(DateTime? relativeTo = null)
        {

            return new WorkingDay
                       {
                           Date = GetStart(relativeTo),
                           EndDate = GetEnd(relativeTo)
                       };
        }
    }
}
