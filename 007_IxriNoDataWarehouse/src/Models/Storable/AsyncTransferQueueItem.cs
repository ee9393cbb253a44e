using System;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Add one item per Transferitem which needs to be transfered to an external instance
    /// (Asynchronous AND Synchronous).
    /// </summary>
    [StorableClass(TableName ="queue_asynctransfer")]
    public class AsyncTransferQueueItem : StorableBase
    {
        /// <summary>
        /// Every setter goes through SetPropertyField with nameof, so renaming a property also
        /// changes the name it reports.
        /// </summary>
        private string _belvidorConnectionHashcode;
        private OwnerType _ownerType;
        private string _json;
        private string _details;
        private DateTime? _reserved;
        private string _reservedBy;
        private DateTime? _executed;

        /// <summary>
        /// Hashcode of Connection this Transferitem must be send to.
        /// </summary>
        [StorableProperty]
        public string BelvidorConnectionHashcode
        {
            get { return _belvidorConnectionHashcode; }
            set { SetPropertyField(ref _belvidorConnectionHashcode, value, nameof(BelvidorConnectionHashcode)); }
        }

        /// <summary>
        /// Local instance, which initiated the transfer.
        /// </summary>
        [StorableProperty(ColumnOverrideName ="OwnerType")]
        public OwnerType OwnerType
        {
            get { return _ownerType; }
            set { SetPropertyField(ref _ownerType, value, nameof(OwnerType)); }
        }

        /// <summary>
        /// Json String of Transfermodel which was serialized
        /// </summary>
        [StorableProperty]
        public string Json
        {
            get { return _json; }
            set { SetPropertyField(ref _json, value, nameof(Json)); }
        }

        /// <summary>
        /// Extra text stored with the transfer.
        /// </summary>
        [StorableProperty]
        public string Details
        {
            get { return _details; }
            set { SetPropertyField(ref _details, value, nameof(Details)); }
        }

        /// <summary>
        /// Reserved and ReservedBy are set together when a worker claims the item; null means
        /// unclaimed.
        /// </summary>
        [StorableProperty]
        public DateTime? Reserved
        {
            get { return _reserved; }
            set { SetPropertyField(ref _reserved, value, nameof(Reserved)); }
        }

        [StorableProperty]
        public string ReservedBy
        {
            get { return _reservedBy; }
            set { SetPropertyField(ref _reservedBy, value, nameof(ReservedBy)); }
        }

        /// <summary>
        /// Null until the transfer has run; an item with a value here is done.
        /// </summary>
        [StorableProperty]
        public DateTime? Executed
        {
            get { return _executed; }
            set { SetPropertyField(ref _executed, value, nameof(Executed)); }
        }
    }
}
