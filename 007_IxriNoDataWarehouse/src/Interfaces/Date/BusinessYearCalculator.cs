/*
 * Returns the start of the business year that contains a date, using only the month and day of
 * businessYearStart; a null date means now.
 */
using System;

namespace IxriNo.DataWarehouse.Interfaces.Date
{
    public class BusinessYearCalculator
    {
        public DateTime GetBusinessYear(DateTime businessYearStart, DateTime? currentDate)
        {
            DateTime result = businessYearStart;
            if (currentDate == null)
                currentDate = DateTime.Now;
            var theoreticalBusinessYearBegin = new DateTime(((DateTime)currentDate).Year, businessYearStart.Month, businessYearStart.Day);
            // Example: a start on March 1 and a current date of February 10 in year Y puts March 1
            // of Y after the date, so March 1 of Y-1 is returned.
            if (theoreticalBusinessYearBegin <= currentDate)
                result = new DateTime(((DateTime)currentDate).Year, businessYearStart.Month, businessYearStart.Day);
            if (theoreticalBusinessYearBegin > currentDate)
                result = new DateTime(((DateTime)currentDate).Year - 1, businessYearStart.Month, businessYearStart.Day);
            return result;
        }
    }

}
