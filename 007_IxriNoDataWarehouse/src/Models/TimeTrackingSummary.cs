/*
 * Sums a person's time trackings for one period and judges the charged time against that person's
 * contract. Contracts are looked up in the current DataCollection by the person's Hashcode, and
 * the first match supplies hours per day; with no match, or no Person, 8 hours is used.
 */
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Models;
using IxriNo.Core.Storing.Interfaces;
using System;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models
{    
    public class TimeTrackingSummary
    {
        public string SummaryHashcode { get; set; }
        public Person Person { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public decimal MinutesBreak { get; set; }
        /// <summary>
        /// Total of the entries' minutes; a null list gives 0.
        /// </summary>
        public decimal MinutesToCharge 
        {
            get 
            {
                if(TimeTrackings == null)
                    return 0;
                return TimeTrackings.Sum(tt =>tt.MinutesToCharge);
            }
        }
        public bool IsOvertime
        {
            get
            {
                decimal currentHoursPerDay = DataCollection.CurrentInstance.Contracts.Where(c => c.Person != null && Person != null && c.Person.Hashcode == Person.Hashcode)?.FirstOrDefault()?.HoursPerDay ?? 8.0M;
                // Net hours are charged minus break minutes over 60; 540 charged and 30 break give
                // 8.5 hours, which is overtime against 8. Exactly 8 hours is neither overtime nor
                // undertime.
                return ((MinutesToCharge - MinutesBreak) / 60) > currentHoursPerDay;
            }
        }
        public bool IsUndertime
        {
            get
            {
                decimal currentHoursPerDay = DataCollection.CurrentInstance.Contracts.Where(c => c.Person != null && Person != null && c.Person.Hashcode == Person.Hashcode)?.FirstOrDefault()?.HoursPerDay ?? 8.0M;
                return ((MinutesToCharge - MinutesBreak) / 60) < currentHoursPerDay;
            }
        }
        /// <summary>
        /// True while any single entry is still running; a null list gives false.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                if (TimeTrackings == null)
                    return false;
                return TimeTrackings.Any(tt=>tt.IsRunning);
            }
        }
        public List<TimeTracking> TimeTrackings { get; set; }

        /// <summary>
        /// Shows name, start as dd.MM.yyyy and the translated total-hours label with charged hours
        /// to two decimals, without subtracting the break.
        /// </summary>
        public override string ToString()
        {
            return $"{Person?.CompanyFirstnameLastname ?? string.Empty} | {Start.ToString("dd.MM.yyyy")} | {DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormTotalHours")} {(MinutesToCharge / 60).ToString("N2")}";
        }
    }
}
