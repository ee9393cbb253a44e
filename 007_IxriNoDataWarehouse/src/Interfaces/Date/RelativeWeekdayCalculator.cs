using System;

namespace IxriNo.DataWarehouse.Interfaces.Date
{
    public class RelativeWeekdayCalculator : IDateProvider
    {
        /// <summary>
        /// Der vorgesehene Wochentag
        /// </summary>
        public DayOfWeek DayOfWeek { get; set; }

        /// <summary>
        /// Das Datum, auf dem die Berechnung aufsetzt
        /// </summary>
        public DateTime BaseTime { get; set; }

        /// <summary>
        /// Berechnet das nächste Datum, das auf den vorgesehenden Wochentag fällt,
        /// hierbei von BaseTime und DayOfWeek ausgehend.
        /// </summary>
        /// <returns></returns>
        /// <example>
        /// BaseTime: 2020-04-22 (Mittwoch), DayOfWeek: Freitag wird 2020-04-24 zurückgegeben
        /// </example>
        public DateTime GetNextDate()
        {
            // DayOfWeek values run from Sunday=0 to Saturday=6. Adding 7 keeps the offset in the
            // range 0..6, going forward.
            int start = (int)BaseTime.DayOfWeek;
            int target = (int)DayOfWeek;
            if (target < start)
                target += 7;
            // When BaseTime already falls on the target weekday, BaseTime itself is returned
            // unchanged, including its time of day.
            return BaseTime.AddDays(target - start);
        }

        /// <summary>
        /// Berechnet das vorherige Datum, das auf den vorgesehenden Wochentag fällt,
        /// hierbei von BaseTime und DayOfWeek ausgehend.
        /// </summary>
        /// <returns></returns>
        /// <example>
        /// BaseTime: 2020-04-22 (Mittwoch), DayOfWeek: Montag wird 2020-04-20 zurückgegeben
        /// </example>
        public DateTime GetLastDate()
        {
            int start = (int)BaseTime.DayOfWeek;
            int target = (int)DayOfWeek;
            // Subtracting 7 keeps the offset in the range -6..0. A matching weekday again returns
            // BaseTime itself.
            if (target > start)
                target -= 7;
            return BaseTime.AddDays(target - start);
        }
        public DateTime GetDate()
        {
            return GetNextDate();
        }
    }
}
