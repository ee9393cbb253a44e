using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Protocol of where articles were found at a storage place or for a process, with its scanned
    /// entries. It is kept by the BelviDor service and travels as ArticleLocationProtocolDto,
    /// mapped by name; Process and WarehouseStoragePlace are linked from their hashcodes.
    /// </summary>
    public class ArticleLocationProtocol : StorableBase
    {
        public string Identifier { get; set; }

        public string Name { get; set; }

        public string Comment { get; set; }

        public DateTime Date { get; set; }

        public string ProcessHashcode { get; set; }

        private Process _process;
        /// <summary>
        /// Keeps ProcessHashcode in step; a null process clears it.
        /// </summary>
        public Process Process
        {
            get => _process;
            set
            {
                _process = value;
                ProcessHashcode = _process?.Hashcode;
            }
        }

        public string WarehouseStoragePlaceHashcode { get; set; }

        private WarehouseStoragePlace _warehouseStoragePlace;
        /// <summary>
        /// Keeps WarehouseStoragePlaceHashcode in step; a null place clears it.
        /// </summary>
        public WarehouseStoragePlace WarehouseStoragePlace
        {
            get => _warehouseStoragePlace;
            set
            {
                _warehouseStoragePlace = value;
                WarehouseStoragePlaceHashcode = _warehouseStoragePlace?.Hashcode;
            }
        }

        public List<ArticleLocationProtocolEntry> LocationProtocolEntries { get; set; } = new List<ArticleLocationProtocolEntry>();
    }
}
