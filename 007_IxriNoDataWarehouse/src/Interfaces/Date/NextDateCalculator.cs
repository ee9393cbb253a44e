/*
 * Returns the earliest date in Dates that lies strictly after BaseDate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Interfaces.Date
{
    class NextDateCalculator : IDateProvider
    {
        #region Properties
        public ICollection<DateTime> Dates { get; set; }

        public DateTime BaseDate { get; set; }
        #endregion
        #region Interface
        public DateTime GetDate()
        {
            // A date equal to BaseDate is skipped, and First throws InvalidOperationException when
            // no later date exists.
            return Dates.Where(d => d > BaseDate).OrderBy(d => d).First();
        }
        #endregion Interface
    }
}
