using System;

namespace IxriNo.DataWarehouse.Interfaces.Date
{
    public class EasterDayCalculator : IYearlyDateProvider
    {
        /// <summary>
        /// With no year given, this returns the upcoming Easter date (or today's, if today is
        /// Easter).
        /// </summary>
        public DateTime GetDate()
        {
            return GetNextDate();
        }

        /// <summary>
        /// Get the easter date of the passed year
        /// </summary>
        /// <param name="year">Year to get the easter date for in the form of an int</param>
        /// <returns>Returns the easter date in the form of an DateTime</returns>
        public DateTime GetDate(int year)
        {
            /* Gregorian Epact */
            int c = year / 100;
            // n is year mod 19, the year's position in the 19-year lunar cycle.
            int n = year - 19 * (year / 19);

            // c is the century. k, and the c/4 and (c - k)/3 terms, apply the Gregorian century
            // corrections to the epact.
            int k = (c - 17) / 25;
            int i = c - c / 4 - (c - k) / 3 + 19 * n + 15;
            // i is reduced mod 30. The next line shifts it by one in the cases where the full moon
            // would otherwise fall too late.
            i = i - 30 * (i / 30);
            i = i - (i / 28) * (1 - (i / 28) * (29 / (i + 1)) * ((21 - n) / 11));

            // j is reduced mod 7 to give the weekday offset used to land on the following Sunday.
            int j = year + year / 4 + i + 2 - c + c / 4;
            j = j - 7 * (j / 7);

            int l = i - j;

            // m is 3 (March) or 4 (April). d wraps the March day count into April when m is 4.
            // Worked example for 2024: i=4, j=1, l=3, m=3, d=31, which gives March 31st.
            int m = 3 + (l + 40) / 44;
            int d = l + 28 - 31 * (m / 4);

            return new DateTime(year, m, d);
        }

        /// <summary>
        /// Get the current or next easter date
        /// </summary>
        /// <returns>Returns the easter date as an DateTime</returns>
        public DateTime GetNextDate()
        {
            int currentYear = DateTime.Now.Year;
            var currentEaster = GetDate(currentYear);
            // If Easter is today, today's date is returned rather than next year's.
            if (currentEaster.Date >= DateTime.Now.Date)
            {
                return currentEaster;
            }
            else
            {
                return GetDate(currentYear + 1);
            }
        }

        public DateTime GetLastDate()
        {
            int currentYear = DateTime.Now.Year;
            var currentEaster = GetDate(currentYear);
            // Strictly before today. If today is Easter, the previous year's date is returned
            // instead.
            if (currentEaster.Date < DateTime.Now.Date)
            {
                return currentEaster;
            }
            else
            {
                return GetDate(currentYear - 1);
            }
        }
    }
}
