/*
 * Link row in processwarehouses that attaches a source and a target Warehouse to a process
 * hashcode, together with the IsSiteConnection flag. The two warehouses are tagged for storage as
 * objects rather than as hashcodes, and every setter goes through SetPropertyField.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "processwarehouses")]
    public class ProcessWarehouse : StorableBase
    {
        private string _processHashcode;
        private Warehouse _sourceWarehouse;
        private Warehouse _targetWarehouse;
        private bool _isSiteConnection;

        [StorableProperty]
        public string ProcessHashcode
        {
            get => _processHashcode;
            set => SetPropertyField(ref _processHashcode, value);
        }

        [StorableProperty]
        public Warehouse SourceWarehouse
        {
            get => _sourceWarehouse;
            set => SetPropertyField(ref _sourceWarehouse, value);
        }

        [StorableProperty]
        public Warehouse TargetWarehouse
        {
            get => _targetWarehouse;
            set => SetPropertyField(ref _targetWarehouse, value);
        }

        /// <summary>
        /// Stored as given; nothing in this class ties the flag to the two warehouses.
        /// </summary>
        [StorableProperty]
        public bool IsSiteConnection
        {
            get => _isSiteConnection;
            set => SetPropertyField(ref _isSiteConnection, value);
        }
    }
}
