/*
 * Finds the holidays that fall on a given date within a region. It filters the supplied holidays
 * by county, else by country, else not at all, then asks each remaining holiday whether it applies
 * on that date.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public class HolidayController
    {
        /// <summary>
        /// A county takes precedence over a country. A holiday matches a country if any of its
        /// counties belongs to that country. Null holidays give an empty list.
        /// </summary>
        public static List<Holiday> GetHolidaysAtDate(DateTime date, Country country, County county, IEnumerable<Holiday> holidays, bool considerInNextWorkingDay = false)
        {
            var output = new List<Holiday>();

            List<Holiday> countryHolidays = new List<Holiday>();

            if (holidays != null)
            {
                if (county != null)
                {
                    countryHolidays.AddRange(holidays.Where(hol => hol.Counties.Contains(county)));
                }
                else if (country != null)
                {
                    countryHolidays.AddRange(holidays.Where(hol => hol.Counties.Where(c => c.Country == country).Count() > 0).ToList());
                }
                else
                {
                    countryHolidays.AddRange(holidays);
                }
            }

            foreach (Holiday hol in countryHolidays)
            {
                // considerInNextWorkingDay is passed through unchanged to each holiday's own date
                // test.
                if (hol.IsHolidayAtDate(date, considerInNextWorkingDay))
                {
                    output.Add(hol);
                }
            }
            return output;
        }
        
    }
}
