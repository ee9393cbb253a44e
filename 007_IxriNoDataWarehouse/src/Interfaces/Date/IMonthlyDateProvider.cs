/*
 * A recurring provider that can also give its date for a given year and month.
 */
using System;

namespace IxriNo.DataWarehouse.Interfaces.Date {
    public interface IMonthlyDateProvider : IRecurringDateProvider {

        DateTime GetDate(int year, int month);
    }
}
