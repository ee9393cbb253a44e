/*
 * Storable model of a single article item in table articleinstances, tied to its ArticleSummary
 * and carrying serial number, scan codes, storage places, availability dates and state flags. Most
 * setters go through SetPropertyField, so their changes are tracked as dirty properties. The
 * Summary setter also keeps the summary's ArticleInstances collection in step with this item.
 */
using IxriNo.Core.Models.Transfer.Storable;
using IxriNo.Core.Storing.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace IxriNo.Core.Models.Transfer
{
    [StorableClass(TableName = "articleinstances", CreatedDateFlag = "Created", ChangedDateFlag = "Changed", DeletedFlag = "IsDeleted")]
    [DebuggerDisplay("{Summary.Name}")]
    public class ArticleInstance : TransferStorableBase
    {
        public ArticleInstance()
        {
            // Starts with an empty list, so callers can add scan codes without a null check.
            ScanCodes = new List<ScanCode>();
        }

        private string _summaryHashcode;
        [StorableProperty]
        public string SummaryHashcode
        {
            get { return _summaryHashcode; }
            set { SetPropertyField(ref _summaryHashcode, value); }
        }

        private ArticleSummary _summary;
        [StorableProperty]
        public ArticleSummary Summary
        {
            get { return _summary; }
            set
            {
                // Runs before SetPropertyField: switching from summary S1 to S2 removes this item
                // from S1.ArticleInstances and adds it to S2's; setting the same reference again
                // touches neither list, and a null on either side is skipped.
                if (_summary != value)
                {
                    _summary?.ArticleInstances.Remove(this);
                    value?.ArticleInstances.Add(this);
                }

                SetPropertyField(ref _summary, value);
            }
        }

        private string _serialNumber;
        [StorableProperty]
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { SetPropertyField(ref _serialNumber, value); }
        }

        private List<ScanCode> _scanCodes;
        /// <summary>
        /// Mapped as child rows of table scancodes, linked through the OwnerHashcode column on both
        /// sides.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List,
            ColumnOverrideName = "OwnerHashcode", ChildColumnOverrideName = "OwnerHashcode",
            TableName = "scancodes", Type = StorableProperty.StorableType.Child, DeleteRemovedChildren = true,
            DeleteChildren = true)]
        public List<ScanCode> ScanCodes
        {
            get { return _scanCodes; }
            // Change detection compares the list reference, so adding or removing items in the
            // existing list marks nothing dirty.
            set { SetPropertyField(ref _scanCodes, value); }
        }

        private string _articleNumber;
        [StorableProperty]
        public string ArticleNumber
        {
            get { return _articleNumber; }
            set { SetPropertyField(ref _articleNumber, value); }
        }

        /// <summary>
        /// New items start available and confirmed; IsBroken and the other bool flags start false.
        /// </summary>
        private bool _isAvailable = true;
        [StorableProperty]
        public bool IsAvailable
        {
            get { return _isAvailable; }
            set { _isAvailable = value; }
        }

        private bool _isConfirmed = true;
        [StorableProperty]
        public bool IsConfirmed
        {
            get { return _isConfirmed; }
            set { SetPropertyField(ref _isConfirmed, value); }
        }

        private bool _isBroken;
        [StorableProperty]
        public bool IsBroken
        {
            get { return _isBroken; }
            set { SetPropertyField(ref _isBroken, value); }
        }

        /// <summary>
        /// Stored under column WarehouseStoragePlaceHashcode instead of the property name.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "WarehouseStoragePlaceHashcode")]
        public WarehouseStoragePlace WarehouseStoragePlace { get; set; }

        [StorableProperty(ColumnOverrideName = "DefaultWarehouseStoragePlaceHashcode")]
        public WarehouseStoragePlace DefaultWarehouseStoragePlace { get; set; }

        /// <summary>
        /// Nullable, so an item may have no first or last available day set.
        /// </summary>
        private DateTime? _firstAvailableDay;
        [StorableProperty]
        public DateTime? FirstAvailableDay
        {
            get { return _firstAvailableDay; }
            set { SetPropertyField(ref _firstAvailableDay, value); }
        }

        private DateTime? _lastAvailableDay;
        [StorableProperty]
        public DateTime? LastAvailableDay
        {
            get { return _lastAvailableDay; }
            set { SetPropertyField(ref _lastAvailableDay, value); }
        }

        
        private decimal _mileage;
        /// <summary>
        /// Decimal, so fractional values are kept exactly.
        /// </summary>
        [StorableProperty]
        public decimal Mileage
        {
            get { return _mileage; }
            set { SetPropertyField(ref _mileage, value); }
        }

        private bool _isSecondHand;
        [StorableProperty]
        public bool IsSecondHand
        {
            get { return _isSecondHand; }
            set { SetPropertyField(ref _isSecondHand, value); }
        }
        private bool _isArchived;
        [StorableProperty]
        public bool IsArchived
        {
            get { return _isArchived; }
            set { SetPropertyField(ref _isArchived, value); }
        }

    }
}
