/*
 * Event data pairing one storable item with the list of exceptions recorded for it.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.Events
{
    public class StorableExeptionLimitExceededEventArgs
    {
        public IStorableBase Item { get; set; }
        public List<Exception> OccurredExceptions { get; set; }
    }
}
