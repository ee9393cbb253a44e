/*
 * Picks the date in Dates closest to BaseDate in either direction, measured by absolute
 * difference.
 */
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Interfaces.Date
{
    class NearestDateCalculator : IDateProvider
    {
        #region Properties
        public ICollection<DateTime> Dates { get; set; }

        public DateTime BaseDate { get; set; }
        #endregion
        #region Interface
        public DateTime GetDate()
        {
            var theNearestDate = DateTime.MaxValue;
            var differenceToNearestDate = TimeSpan.MaxValue;
            foreach(var date in Dates)
            {
                var difference = (BaseDate - date).Duration();
                // Strict less-than keeps the first of two equally near dates, and an empty Dates
                // returns DateTime.MaxValue. Example: BaseDate on the 10th with dates on the 7th
                // and 12th gives 3 and 2 days, so the 12th wins.
                if(difference < differenceToNearestDate)
                {
                    differenceToNearestDate = difference;
                    theNearestDate = date;
                }
            }
            return theNearestDate;
        }
        #endregion Interface
    }
}
