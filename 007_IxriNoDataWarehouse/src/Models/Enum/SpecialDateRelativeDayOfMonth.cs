/*
 * Defines the rules for picking a day relative to a month, each with a string code, a number and a
 * translation key. Lookups go through
 * StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>, so they return only instances
 * registered there; the static fields here are created but not registered. The second class
 * returns the same registered list without Immediately.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class SpecialDateRelativeDayOfMonth : TranslatableEnum
    {
        /// <summary>
        /// Each code constant equals the Value of one static instance below; for example, LASTDAY
        /// is LastDay.Value, so Value can be switched on with these constants.
        /// </summary>
        public const string IMMEDIATELY = "IMMEDIATELY";
        public const string FIRSTDAY = "FIRSTDAY";
        public const string FIRSTWORKINGDAY = "FIRSTWORKINGDAY";
        public const string MEDIO = "MEDIO";
        public const string MEDIOWORKINGDAYBEFORE = "MEDIOWORKINGDAYBEFORE";
        public const string MEDIOWORKINGDAYAFTER = "MEDIOWORKINGDAYAFTER";
        public const string LASTDAY = "LASTDAY";
        public const string LASTWORKINGDAY = "LASTWORKINGDAY";
        public const string LASTDAYPREVIOUSMONTH = "LASTDAYPREVIOUSMONTH";
        #region constructors

        public SpecialDateRelativeDayOfMonth() { }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value"></param>
        /// <param name="numericValue"></param>
        /// <param name="translationKey"></param>
        public SpecialDateRelativeDayOfMonth(string value, int numericValue, string translationKey)
        {
            Value = value;
            NumericValue = numericValue;
            TranslationKey = translationKey;
        }
        #endregion constructors

        /// <summary>
        /// text value
        /// </summary>
        public string Value
        {
            get;
            // The setter is public, so changing Value on a shared static instance changes it for
            // every user of that instance.
            set;
        }

        /// <summary>
        /// Immediately is numbered -1, outside the 0 to 7 range of the day rules. It is the only
        /// instance the second class removes.
        /// </summary>
        public static SpecialDateRelativeDayOfMonth Immediately = new SpecialDateRelativeDayOfMonth(
            IMMEDIATELY, -1, "");
        public static SpecialDateRelativeDayOfMonth FirstDay = new SpecialDateRelativeDayOfMonth(
            FIRSTDAY, 0, "DayOfMonthFirstDay");
        public static SpecialDateRelativeDayOfMonth FirstWorkingDay = new SpecialDateRelativeDayOfMonth(
            FIRSTWORKINGDAY, 1, "DayOfMonthFirstWorkingDay");
        public static SpecialDateRelativeDayOfMonth Medio = new SpecialDateRelativeDayOfMonth(
            MEDIO, 2, "DayOfMonthMedio");
        public static SpecialDateRelativeDayOfMonth MedioWorkingDayBefore = new SpecialDateRelativeDayOfMonth(
            MEDIOWORKINGDAYBEFORE, 3, "DayOfMonthMedioWorkingDayBefore");
        public static SpecialDateRelativeDayOfMonth MedioWorkingDayAfter = new SpecialDateRelativeDayOfMonth(
            MEDIOWORKINGDAYAFTER, 4, "DayOfMonthMedioWorkingDayAfter");
        public static SpecialDateRelativeDayOfMonth LastDay = new SpecialDateRelativeDayOfMonth(
            LASTDAY, 5, "DayOfMonthLastDay");
        public static SpecialDateRelativeDayOfMonth LastWorkingDay = new SpecialDateRelativeDayOfMonth(
            LASTWORKINGDAY, 6, "DayOfMonthLastWorkingday");
        /// <summary>
        /// Its key, DayOfPreviousMonthLastDay, does not follow the DayOfMonth prefix of the others.
        /// </summary>
        public static SpecialDateRelativeDayOfMonth LastDayPreviousMonth = new SpecialDateRelativeDayOfMonth(
            LASTDAYPREVIOUSMONTH, 7, "DayOfPreviousMonthLastDay");

        public static SpecialDateRelativeDayOfMonth GetSpecialDateRelativeDayOfMonth(int numericValue)
        {
            // Returns the registered instance with that number, or null. For example, 5 gives
            // LastDay once it is registered, and 8 gives null.
            return StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObject(numericValue);
        }

        /// <summary>
        /// All registered day-of-month rules, Immediately included, as a new list.
        /// </summary>
        public static List<SpecialDateRelativeDayOfMonth> GetObjects() => StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObjects();
    }

    public static class DefaultSpecialDateRelativeDayOfMonthCollectionWithoutImmediately
    {
        public static List<SpecialDateRelativeDayOfMonth> GetObjects()
        {
            // GetObjects already returns a new list, so removing from it leaves the registry
            // unchanged; the extra ToList makes one more copy.
            var list = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObjects().ToList();
            // Remove drops the first reference-equal entry and does nothing if Immediately was
            // never registered. RegisterObject keeps duplicates out, so one removal is enough.
            list.Remove(SpecialDateRelativeDayOfMonth.Immediately);
            return list;
        }
    }
}
