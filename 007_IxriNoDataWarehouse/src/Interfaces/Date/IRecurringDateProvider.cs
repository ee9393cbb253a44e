/*
 * Adds a next date and a last date to the single date of IDateProvider.
 */
using System;

namespace IxriNo.DataWarehouse.Interfaces.Date {
    public interface IRecurringDateProvider : IDateProvider {

        DateTime GetNextDate();
        DateTime GetLastDate();
    }
}
