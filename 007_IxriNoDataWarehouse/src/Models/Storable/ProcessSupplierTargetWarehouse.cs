/*
 * Link row in processsuppliertargetwarehouses that ties a process hashcode to a warehouse. Only
 * the two hashcodes are tagged for storage. The Warehouse object is held on the instance and fills
 * in the hashcode when it is assigned.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "processsuppliertargetwarehouses")]
    public class ProcessSupplierTargetWarehouse : StorableBase
    {
        private Warehouse _warehouse;
        private string _processHashcode;
        private string _warehouseHashcode;

        [StorableProperty]
        public string ProcessHashcode
        {
            get => _processHashcode;
            set => SetPropertyField(ref _processHashcode, value);
        }

        [StorableProperty]
        public string WarehouseHashcode
        {
            get => _warehouseHashcode;
            set => SetPropertyField(ref _warehouseHashcode, value);
        }

        public Warehouse Warehouse
        {
            get => _warehouse;
            // Assigning null stores an empty string, not null, as WarehouseHashcode. Setting
            // WarehouseHashcode directly leaves _warehouse as it was, so the two can differ.
            set
            {
                SetPropertyField(ref _warehouse, value);
                WarehouseHashcode = _warehouse == null ? string.Empty : _warehouse.Hashcode;
            }
        }
    }
}
