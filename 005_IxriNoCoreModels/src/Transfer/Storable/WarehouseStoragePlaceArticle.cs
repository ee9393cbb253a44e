/*
 * Storable quantity of an article at a storage place, mapped to "warehousestorageplacearticles".
 * The stored columns are mostly hashcodes and flags that go through the base change tracking.
 * Loaded objects such as Process and ArticleSummary sit beside them as plain properties. Temporary
 * entries count only inside their FirstAvailableDay to LastAvailableDay window. GetTotalAmount
 * sums Amount over a list after applying that window and optional warehouse or place filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing.Attributes;
using NJsonSchema.Annotations;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "warehousestorageplacearticles", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class WarehouseStoragePlaceArticle : TransferStorableBase
    {
        private WarehouseStoragePlace _warehouseStoragePlace;
        private decimal _selectedQuantity;
        /// <summary>
        /// Entries start confirmed unless a loader or caller sets false.
        /// </summary>
        private bool _isConfirmed = true;
        private string _articleHashcode;
        private string _warehouseStoragePlaceHashcode;
        private string _processHashcode;
        private decimal _amount;
        private bool _isInUse;
        private string _supplyHashcode;
        private string _orderHashcode;
        private bool _isTemporary;
        /// <summary>
        /// With no narrower window, a temporary entry is available on every day; field initializers
        /// bypass SetPropertyField, so these defaults are not marked dirty.
        /// </summary>
        private DateTime? _firstAvailableDay = DateTime.MinValue;
        private DateTime? _lastAvailableDay = DateTime.MaxValue;
        private Client _client;

        public string OriginalHashcode { get; set; }
        public WarehouseStoragePlace WarehouseStoragePlace
        {
            get => _warehouseStoragePlace;
            set
            {
                _warehouseStoragePlace = value;
                // A place with a null or empty Hashcode clears the stored hashcode instead of
                // leaving an old one.
                if (_warehouseStoragePlace != null && !string.IsNullOrEmpty(_warehouseStoragePlace.Hashcode))
                {
                    WarehouseStoragePlaceHashcode = _warehouseStoragePlace.Hashcode;
                }
                else
                {
                    WarehouseStoragePlaceHashcode = null;
                }

            }
        }

        public Process Order { get; set; }
        public Process Process { get; set; }
        public string SummaryHashcode { get; set; }
        public ArticleSummary ArticleSummary { get; set; }
        public ArticleInstance ArticleInstance { get; set; }

        public bool IsBroken { get; set; }
        public bool IsSelected { get; set; }
        public bool IsSelectable { get; set; }

        public decimal SelectedQuantity
        {
            get => _selectedQuantity;
            set
            {
                // Caps the selection at the current Amount: with Amount 5, setting 8 stores 5.
                // There is no lower bound, and the value is not re-capped if Amount later drops.
                if (value > Amount)
                {
                    value = Amount;
                }
                _selectedQuantity = value;
            }
        }

        public bool IsTemporaryAvailable
        {
            get
            {
                var result = false;
                if (FirstAvailableDay != null && LastAvailableDay != null)
                {
                    // Only the date parts are compared, so an entry whose LastAvailableDay is
                    // today at any hour stays available all of today.
                    result = IsTemporary && DateTime.Now.Date >= FirstAvailableDay.Value.Date && DateTime.Now.Date <= LastAvailableDay.Value.Date;
                }

                return result;
            }
        }

        /// <summary>
        /// For non-temporary entries, both this and IsTemporaryAvailable are false.
        /// </summary>
        public bool IsTemporaryNotAvailable
        {
            get
            {
                var result = false;
                if (IsTemporary)
                {
                    result = !IsTemporaryAvailable;
                }

                return result;
            }
        }
        public WarehouseStoragePlace TempTargetStoragePlace { get; set; }
        public string TempSerialNumber { get; set; }

        [StorableProperty]
        public string ArticleHashcode
        {
            get => _articleHashcode;
            set => SetPropertyField(ref _articleHashcode, value, nameof(ArticleHashcode));
        }

        [StorableProperty]
        public string WarehouseStoragePlaceHashcode
        {
            get => _warehouseStoragePlaceHashcode;
            set => SetPropertyField(ref _warehouseStoragePlaceHashcode, value, nameof(WarehouseStoragePlaceHashcode));
        }

        [StorableProperty]
        public string ProcessHashcode
        {
            get => _processHashcode;
            set => SetPropertyField(ref _processHashcode, value, nameof(ProcessHashcode));
        }

        [StorableProperty]
        public decimal Amount
        {
            get => _amount;
            set => SetPropertyField(ref _amount, value, nameof(Amount));
        }

        [StorableProperty]
        public bool IsInUse
        {
            get => _isInUse;
            set => SetPropertyField(ref _isInUse, value, nameof(IsInUse));
        }

        [StorableProperty]
        public string SupplyHashcode
        {
            get => _supplyHashcode;
            set => SetPropertyField(ref _supplyHashcode, value, nameof(SupplyHashcode));
        }

        [StorableProperty]
        public string OrderHashcode
        {
            get => _orderHashcode;
            set => SetPropertyField(ref _orderHashcode, value, nameof(OrderHashcode));
        }

        [StorableProperty]
        public bool IsConfirmed
        {
            get => _isConfirmed;
            set => SetPropertyField(ref _isConfirmed, value, nameof(IsConfirmed));
        }

        [StorableProperty]
        public bool IsTemporary
        {
            get => _isTemporary;
            set => SetPropertyField(ref _isTemporary, value, nameof(IsTemporary));
        }

        [StorableProperty]
        public DateTime? FirstAvailableDay
        {
            get => _firstAvailableDay;
            set => SetPropertyField(ref _firstAvailableDay, value, nameof(FirstAvailableDay));
        }

        [StorableProperty]
        public DateTime? LastAvailableDay
        {
            get => _lastAvailableDay;
            set => SetPropertyField(ref _lastAvailableDay, value, nameof(LastAvailableDay));
        }

        /// <summary>
        /// Goes through SetPropertyField, so it is marked dirty and raises PropertyChanged, but it
        /// carries no StorableProperty attribute.
        /// </summary>
        public Client Client
        {
            get => _client;
            set => SetPropertyField(ref _client, value, nameof(Client));
        }

        /// <summary>
        /// These three map the base properties onto the columns named by the class-level flags.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created { get => base.Created; set => base.Created = value; }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed { get => base.Changed; set => base.Changed = value; }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }

        /// <summary>
        /// Copies placement, amount, process, supply, order and availability values onto an
        /// existing instance. The target's own Hashcode, ArticleHashcode, Client, IsConfirmed and
        /// selection state are left as they are.
        /// </summary>
        public void Clone(ref WarehouseStoragePlaceArticle clonedWspa)
        {
            clonedWspa.WarehouseStoragePlace = WarehouseStoragePlace;
            clonedWspa.WarehouseStoragePlaceHashcode = WarehouseStoragePlaceHashcode;
            clonedWspa.Amount = Amount;
            clonedWspa.ArticleSummary = ArticleSummary;
            clonedWspa.Process = Process;
            clonedWspa.ProcessHashcode = ProcessHashcode;
            clonedWspa.OrderHashcode = OrderHashcode;
            clonedWspa.WarehouseStoragePlaceHashcode = WarehouseStoragePlaceHashcode;
            clonedWspa.SupplyHashcode = SupplyHashcode;
            clonedWspa.FirstAvailableDay = FirstAvailableDay;
            clonedWspa.LastAvailableDay = LastAvailableDay;
            clonedWspa.IsInUse = IsInUse;
            clonedWspa.IsTemporary = IsTemporary;
        }

        public static decimal GetTotalAmount(List<WarehouseStoragePlaceArticle> warehouseStoragePlaceArticles, DateTime? dateStart = null, DateTime? dateEnd = null, Warehouse filterWarehouse = null, WarehouseStoragePlace filterWarehouseStoragePlace = null)
        {
            IEnumerable<WarehouseStoragePlaceArticle> filteredArticles;

            // When both dates are given, a temporary entry counts if it is available from
            // dateStart (or is confirmed) and stays available through dateEnd. Full date-times are
            // compared here, not days. For an entry available from day 3 to day 8, the range 4 to
            // 7 counts, but 2 to 7 counts only when IsConfirmed. Null days compare false.
            if (dateStart.HasValue && dateEnd.HasValue)
            {
                filteredArticles = warehouseStoragePlaceArticles
                    .Where(wspa =>
                        wspa.IsTemporary
                            ? (wspa.FirstAvailableDay <= dateStart || wspa.IsConfirmed) && wspa.LastAvailableDay >= dateEnd
                            : true);
            }
            else
            {
                // With no date range, or only one date, temporary entries count when they are
                // available today.
                filteredArticles = warehouseStoragePlaceArticles
                    .Where(wspa => wspa.IsTemporary ? wspa.IsTemporaryAvailable : true);
            }

            if (filterWarehouse != null)
            {
                // Uses == on class instances, which here compares references; entries with no
                // storage place are dropped.
                filteredArticles = filteredArticles.Where(wspa => wspa.WarehouseStoragePlace?.Warehouse == filterWarehouse);
            }

            if (filterWarehouseStoragePlace != null)
            {
                filteredArticles = filteredArticles.Where(wspa => wspa.WarehouseStoragePlace == filterWarehouseStoragePlace);
            }

            // The filters run lazily at this point; an empty list, or one where nothing matches,
            // sums to 0.
            return filteredArticles.Sum(wspa => wspa.Amount);
        }
    }
}
