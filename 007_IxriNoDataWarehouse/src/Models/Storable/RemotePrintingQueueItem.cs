/*
 * Represents one row of the queue_remoteprinting table. The row holds the PrintServer to use, the
 * owning record identified by OwnerHashcode together with its OwnerType, an Amount, and the
 * nullable Reserved, ReservedBy and Executed values, which stay null until they are set. Each
 * stored property goes through SetPropertyField.
 */
using System;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "queue_remoteprinting")]
    public class RemotePrintingQueueItem : StorableBase
    {
        PrintServer _printServer;

        [StorableProperty]
        public PrintServer PrintServer
        {
            get
            {
                return _printServer;
            }

            set
            {
                SetPropertyField(ref _printServer, value, "PrintServer");
            }
        }

        string _ownerHashcode;

        [StorableProperty]
        public string OwnerHashcode
        {
            get
            {
                return _ownerHashcode;
            }

            set
            {
                SetPropertyField(ref _ownerHashcode, value, "OwnerHashcode");
            }
        }

        /// <summary>
        /// Enum here resolves to the IxriNo.DataWarehouse.Models.Enum namespace, not to
        /// System.Enum, because enclosing namespaces are searched before the file's using
        /// directives.
        /// </summary>
        Enum.OwnerType _ownerType;

        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public Enum.OwnerType OwnerType
        {
            get
            {
                return _ownerType;
            }

            set
            {
                SetPropertyField(ref _ownerType, value, "OwnerType");
            }
        }

        /// <summary>
        /// A new item carries an Amount of 1 unless a different value is set.
        /// </summary>
        int _amount = 1;

        [StorableProperty]
        public int Amount
        {
            get
            {
                return _amount;
            }

            set
            {
                SetPropertyField(ref _amount, value, "Amount");
            }
        }

        DateTime? _reserved;

        [StorableProperty]
        public DateTime? Reserved
        {
            get
            {
                return _reserved;
            }

            set
            {
                SetPropertyField(ref _reserved, value, "Reserved");
            }
        }

        string _reservedBy;

        [StorableProperty]
        public string ReservedBy
        {
            get
            {
                return _reservedBy;
            }

            set
            {
                SetPropertyField(ref _reservedBy, value, "ReservedBy");
            }
        }

        DateTime? _executed;

        [StorableProperty]
        public DateTime? Executed
        {
            get
            {
                return _executed;
            }

            set
            {
                SetPropertyField(ref _executed, value, "Executed");
            }
        }
    }
}
