/*
 * Describes one scan: an action, the position, process and article identifiers scanned, a quantity
 * and a storage place, under its own Hashcode.
 */
using IxriNo.Core.Models.Enum;
using System;

namespace IxriNo.Core.Models.Transfer
{
    public class ScanRequest
    {
        public string Hashcode { get; set; }
        public ScanRequestAction Action { get; set; }
        public string PositionHashcode { get; set; }
        public string ProcessIdentifier { get; set; }
        public string ArticleIdentifier { get; set; }
        public decimal ArticleQuantity { get; set; }
        public string WarehouseStoragePlaceHashcode { get; set; }
    }
}
