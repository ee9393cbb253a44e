/*
 * Stores one break of a person in personcrewbreaktimetrackings, linked to a time tracking entry by
 * its hashcode, with optional start and end times. TotalMinutes is set on its own, and nothing in
 * the class derives it from Start and End.
 */
using System;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "personcrewbreaktimetrackings")]
    public class BreakTimeTracking : StorableBase
    {

        #region „Fields“
        
        Person _person;
        string _timeTrackingHashcode;
        DateTime? _start;
        DateTime? _end;
        decimal _totalMinutes;

        #endregion

        #region „Properties“
        [StorableProperty] public Person Person { get => _person; set => SetPropertyField(ref _person, value); }
        [StorableProperty] public string TimeTrackingHashcode { get => _timeTrackingHashcode; set => SetPropertyField(ref _timeTrackingHashcode, value); }
        [StorableProperty] public DateTime? Start { get => _start; set => SetPropertyField(ref _start, value); }
        [StorableProperty] public DateTime? End { get => _end; set => SetPropertyField(ref _end, value); }
        [StorableProperty] public decimal TotalMinutes { get => _totalMinutes; set => SetPropertyField(ref _totalMinutes, value); }

        #endregion

        public BreakTimeTracking()
        {
            // Each new instance gets an identifier as soon as it is built, before it is ever
            // saved. Guid format "N" gives 32 hex digits without hyphens.
            Hashcode = Guid.NewGuid().ToString("N");
        }
    }
}
