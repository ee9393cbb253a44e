/*
 * Groups an amount with position, summary and storage-place hashcodes plus a list of new serials;
 * NewSerials stays null until assigned.
 */
using IxriNo.Core.Models.Transfer.Storable;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Transfer
{
    public class ReceivalDispoRepresentative
    {
        public decimal Amount { get; set; }
        public string PositionHashcode { get; set; }
        public string SummaryHashcode { get; set; }
        public string WarehouseStoragePlaceHashcode { get; set; }
        public List<string> NewSerials { get; set; }
    }
}
