/*
 * A date provider that takes a year; unlike the monthly provider, it is not recurring.
 */
using System;

namespace IxriNo.DataWarehouse.Interfaces.Date {
    public interface IYearlyDateProvider : IDateProvider {

        DateTime GetDate(int year);

    }
}
