using IxriNo.Core.Models.Enum;

namespace IxriNo.Core.Models.Transfer
{
    /// <summary>
    /// Identifies the target place by barcode together with its type, not by hashcode.
    /// </summary>
    public class WarehouseStoragePlaceChangeRequest
    {
        /// <summary>
        /// Barcode of the WarehouseStoragePlace
        /// </summary>
        public string WarehouseStoragePlaceBarcode { get; set; }

        /// <summary>
        /// Type of WarehouseStoragePlace
        /// </summary>
        public WarehouseStoragePlaceType WarehouseStoragePlaceType { get; set; }
    }
}
