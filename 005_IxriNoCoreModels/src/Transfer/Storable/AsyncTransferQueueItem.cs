namespace IxriNo.Core.Models.Transfer.Storable
{
    using System;

    using global::IxriNo.Core.Models.Enum;
    using global::IxriNo.Core.Storing.Attributes;

    /// <summary>
    /// Async Transfer Queue - Item zur Aufzeichnung asynchroner Transfers
    /// </summary>
    /// <seealso cref="global::IxriNo.Core.Models.Transfer.Storable.TransferStorableBase" />
    [StorableClass(TableName = "queue_asynctransfer")]
    public class AsyncTransferQueueItem : TransferStorableBase
    {
        /// <summary>
        /// Mapped to an OwnerType column that tells which kind of record the Json belongs to.
        /// </summary>
        private OwnerType _ownerType;

        /// <summary>
        /// The payload is kept as raw JSON text, and nothing here checks that it parses.
        /// </summary>
        private string _json;

        private string _details;

        /// <summary>
        /// Null while the item has not been reserved.
        /// </summary>
        private DateTime? _reserved;

        /// <summary>
        /// Set together with Reserved. Nothing here forces the two to be set or cleared as a pair.
        /// </summary>
        private string _reservedBy;

        /// <summary>
        /// Null while the item has not been executed. Nothing here requires Reserved to be set
        /// first.
        /// </summary>
        private DateTime? _executed;

        /// <summary>
        /// Gets or sets the type of the owner.
        /// </summary>
        /// <value>
        /// The type of the owner.
        /// </value>
        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public OwnerType OwnerType
        {
            get
            {
                return this._ownerType;
            }
            set
            {
                this.SetPropertyField(ref this._ownerType, value, nameof(this.OwnerType));
            }
        }

        /// <summary>
        /// Gets or sets the json.
        /// </summary>
        /// <value>
        /// The json.
        /// </value>
        [StorableProperty]
        public string Json
        {
            get
            {
                return this._json;
            }
            set
            {
                this.SetPropertyField(ref this._json, value, nameof(this.Json));
            }
        }

        /// <summary>
        /// Gets or sets the details.
        /// </summary>
        /// <value>
        /// The details.
        /// </value>
        [StorableProperty]
        public string Details
        {
            get
            {
                return this._details;
            }
            set
            {
                this.SetPropertyField(ref this._details, value, nameof(this.Details));
            }
        }

        /// <summary>
        /// Gets or sets the reserved.
        /// </summary>
        /// <value>
        /// The reserved.
        /// </value>
        [StorableProperty]
        public DateTime? Reserved
        {
            get
            {
                return this._reserved;
            }
            set
            {
                this.SetPropertyField(ref this._reserved, value, nameof(this.Reserved));
            }
        }

        /// <summary>
        /// Gets or sets the reserved by.
        /// </summary>
        /// <value>
        /// The reserved by.
        /// </value>
        [StorableProperty]
        public string ReservedBy
        {
            get
            {
                return this._reservedBy;
            }
            set
            {
                this.SetPropertyField(ref this._reservedBy, value, nameof(this.ReservedBy));
            }
        }

        /// <summary>
        /// Gets or sets the executed.
        /// </summary>
        /// <value>
        /// The executed.
        /// </value>
        [StorableProperty]
        public DateTime? Executed
        {
            get
            {
                return this._executed;
            }
            set
            {
                this.SetPropertyField(ref this._executed, value, nameof(this.Executed));
            }
        }
    }
}
