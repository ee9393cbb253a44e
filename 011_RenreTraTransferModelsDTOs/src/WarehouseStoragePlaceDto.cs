/*
 * Storage place in a warehouse with a barcode; ParentWarehouseStoragePlaceHashcode refers to
 * another storage place record.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class WarehouseStoragePlaceDto : EntityDto
    {
        public string WarehouseHashcode { get; set; }
        public string ParentWarehouseStoragePlaceHashcode { get; set; }
        public string WarehouseName { get; set; }
        public string StoragePlace { get; set; }
        public string Barcode { get; set; }
    }
}
