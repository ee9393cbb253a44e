/*
 * Serializable holder for optional construction and deconstruction start and end times, any of
 * which may be null.
 */
using IxriNo.DataWarehouse.Controller;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [Serializable]
    public class EventTimes
    {
        public DateTime? ConstructionStart { get; set; }
        public DateTime? ConstructionEnd { get; set; }
        public DateTime? DeconstructionStart { get; set; }
        public DateTime? DeconstructionEnd { get; set; }
    }
}
