/*
 * Describes one row of the queue_remoteprinting table: a print job sent to a PrintServer for an
 * owner, who is identified by the pair OwnerType and OwnerHashcode. The row also holds a copy
 * count and two nullable timestamps. Every public property is a storable column whose setter goes
 * through SetPropertyField from TransferStorableBase. Reserved and ReservedBy record who has
 * claimed the item, and Executed stays null until something sets it.
 */
using IxriNo.Core.Models.Enum;
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "queue_remoteprinting")]
    public class RemotePrintingQueueItem : TransferStorableBase
    {
        private PrintServer _printServer;
        [StorableProperty]
        public PrintServer PrintServer
        {
            get { return _printServer; }
            set { SetPropertyField(ref _printServer, value); }
        }

        /// <summary>
        /// Amount starts at 1, so an item built without setting Amount is stored with a count of
        /// one, not zero.
        /// </summary>
        private int _amount = 1;

        private string _ownerHashcode;
        [StorableProperty]
        public string OwnerHashcode
        {
            get { return _ownerHashcode; }
            set { SetPropertyField(ref _ownerHashcode, value); }
        }

        private OwnerType _ownerType;
        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public OwnerType OwnerType
        {
            get { return _ownerType; }
            set { SetPropertyField(ref _ownerType, value); }
        }

        [StorableProperty]
        public int Amount
        {
            get { return _amount; }
            set { SetPropertyField(ref _amount, value); }
        }

        /// <summary>
        /// Null means the item has not been reserved yet; ReservedBy is a separate column and is
        /// not cleared or filled automatically when this changes.
        /// </summary>
        private System.DateTime? _reserved;
        [StorableProperty]
        public System.DateTime? Reserved
        {
            get { return _reserved; }
            set { SetPropertyField(ref _reserved, value); }
        }

        private string _reservedBy;
        [StorableProperty]
        public string ReservedBy
        {
            get { return _reservedBy; }
            set { SetPropertyField(ref _reservedBy, value); }
        }

        private System.DateTime? _executed;
        [StorableProperty]
        public System.DateTime? Executed
        {
            get { return _executed; }
            set { SetPropertyField(ref _executed, value); }
        }
    }
}
