using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// A line of a billing basket: a process position billed up to BillingEnd (Normal), a flat
    /// rate that combines child lines (FlatRate), or a plain text (Text). Stored in
    /// "billingbasketpositions"; children point to their flat rate by
    /// ParentBillingBasketPositionHashcode.
    /// </summary>
    [StorableClass(TableName = "billingbasketpositions")]
    public class BillingBasketPosition : StorableBase, IOrderable
    {
        #region Stored

        private BillingBasket _billingBasket;
        [StorableProperty]
        public BillingBasket BillingBasket
        {
            get => _billingBasket;
            set => SetPropertyField(ref _billingBasket, value);
        }

        private BillingBasketPositionType _billingBasketPositionType;
        [StorableProperty]
        public BillingBasketPositionType BillingBasketPositionType
        {
            get => _billingBasketPositionType;
            set => SetPropertyField(ref _billingBasketPositionType, value);
        }

        private string _positionHashcode;
        [StorableProperty]
        public string PositionHashcode
        {
            get => _positionHashcode;
            set => SetPropertyField(ref _positionHashcode, value);
        }

        private int _order;
        [StorableProperty]
        public int Order
        {
            get => _order;
            set => SetPropertyField(ref _order, value);
        }

        private string _name;
        /// <summary>
        /// Text of a text line, title of a flat rate.
        /// </summary>
        [StorableProperty]
        public string Name
        {
            get => _name;
            set => SetPropertyField(ref _name, value);
        }

        private string _parentBillingBasketPositionHashcode;
        [StorableProperty]
        public string ParentBillingBasketPositionHashcode
        {
            get => _parentBillingBasketPositionHashcode;
            set => SetPropertyField(ref _parentBillingBasketPositionHashcode, value);
        }

        private DateTime? _billingEnd;
        /// <summary>
        /// Last day to bill; null means not planned.
        /// </summary>
        [StorableProperty]
        public DateTime? BillingEnd
        {
            get => _billingEnd;
            set => SetPropertyField(ref _billingEnd, value);
        }

        private decimal? _dayFactor;
        /// <summary>
        /// Day factor to bill instead of the one following from the billed days; null means none.
        /// </summary>
        [StorableProperty]
        public decimal? DayFactor
        {
            get => _dayFactor;
            set => SetPropertyField(ref _dayFactor, value);
        }

        #endregion

        #region In memory

        private Position _position;
        /// <summary>
        /// Keeps PositionHashcode in step; it becomes null when there is no position.
        /// </summary>
        public Position Position
        {
            get => _position;
            set
            {
                _position = value;
                PositionHashcode = _position?.Hashcode;
            }
        }

        public BillingPosition BillingPosition { get; set; }

        public DateTime? BillingStart { get; set; }

        public List<BillingBasketPosition> ChildBasketPositions { get; set; } = new List<BillingBasketPosition>();

        public bool IsFlatRateChild => !string.IsNullOrEmpty(ParentBillingBasketPositionHashcode);

        private bool _isDragOver;
        public bool IsDragOver
        {
            get => _isDragOver;
            set
            {
                _isDragOver = value;
                OnPropertyChanged(nameof(IsDragOver));
            }
        }

        /// <summary>
        /// Result of the last ValidateBillability.
        /// </summary>
        public bool IsBillable { get; private set; } = true;

        public string ReasonNotBillable { get; private set; }

        #endregion

        #region Children

        /// <summary>
        /// Makes the line a child of this flat rate, after the children it already has.
        /// </summary>
        public void AddChildBillingBasketPosition(BillingBasketPosition child)
        {
            if (child == null || child == this)
                return;
            child.ParentBillingBasketPositionHashcode = Hashcode;
            if (!ChildBasketPositions.Contains(child))
                ChildBasketPositions.Add(child);
        }

        public void AddChildBillingBasketPosition(IEnumerable<BillingBasketPosition> children)
        {
            foreach (var child in children.ToList())
                AddChildBillingBasketPosition(child);
        }

        #endregion

        #region Billable period

        public bool CanHaveBillableDate => BillingBasketPositionType == BillingBasketPositionType.Normal && Position != null && Position.CanHaveWorkingDays;

        public DateTime? FirstBillableDate
        {
            get
            {
                if (BillingBasketPositionType == BillingBasketPositionType.FlatRate)
                    return ChildBasketPositions.Select(c => c.FirstBillableDate).Where(d => d.HasValue).Min();
                if (BillingBasketPositionType == BillingBasketPositionType.Normal)
                    return BillingPosition?.FirstBillableDay ?? Position?.FirstChargedWorkingDay?.Date;
                return null;
            }
        }

        public DateTime? LastBillableDate
        {
            get
            {
                if (BillingBasketPositionType == BillingBasketPositionType.FlatRate)
                    return ChildBasketPositions.Select(c => c.LastBillableDate).Where(d => d.HasValue).Max();
                if (BillingBasketPositionType == BillingBasketPositionType.Normal)
                    return Position?.LastChargedWorkingDay?.Date;
                return null;
            }
        }

        /// <summary>
        /// Event days of the position from the first billable date up to BillingEnd; a flat rate
        /// counts the longest of its children.
        /// </summary>
        public int AmountBillingDays
        {
            get
            {
                if (BillingBasketPositionType == BillingBasketPositionType.FlatRate)
                    return ChildBasketPositions.Count > 0 ? ChildBasketPositions.Max(c => c.AmountBillingDays) : 0;
                if (BillingBasketPositionType != BillingBasketPositionType.Normal || Position?.WorkingDays == null || BillingEnd == null)
                    return 0;
                DateTime? first = FirstBillableDate;
                return Position.WorkingDays.Count(wd => wd.IsEventDay && (first == null || wd.Date.Date >= first.Value) && wd.Date.Date <= BillingEnd.Value.Date);
            }
        }

        /// <summary>
        /// Highest day factor that may be entered: that of the position, for a flat rate the
        /// highest of its children.
        /// </summary>
        public decimal MaxBillableValue
        {
            get
            {
                if (BillingBasketPositionType == BillingBasketPositionType.FlatRate)
                    return ChildBasketPositions.Count > 0 ? ChildBasketPositions.Max(c => c.MaxBillableValue) : 0;
                return Position?.DayFactor ?? 0;
            }
        }

        /// <summary>
        /// Net price of one day without discount; a flat rate sums its children.
        /// </summary>
        public decimal DailyPrice
        {
            get
            {
                if (BillingBasketPositionType == BillingBasketPositionType.FlatRate)
                    return ChildBasketPositions.Sum(c => c.DailyPrice);
                return Position?.SubtotalNetFirstDayNotDiscounted ?? 0;
            }
        }

        /// <summary>
        /// Checks whether the line can be billed now and keeps the answer in IsBillable and
        /// ReasonNotBillable. Text lines always can; a flat rate when it has children and all of
        /// them can; a position line when its position is known, it is not fully billed and, for
        /// positions with working days, its end is planned and lies within the billable period.
        /// </summary>
        public bool ValidateBillability()
        {
            string reason = null;
            if (BillingBasketPositionType == BillingBasketPositionType.FlatRate)
            {
                if (ChildBasketPositions.Count == 0)
                    reason = "BillingBasketPositionNotBillableNoChildren";
                else if (ChildBasketPositions.Any(c => !c.ValidateBillability()))
                    reason = "BillingBasketPositionNotBillableChild";
            }
            else if (BillingBasketPositionType == BillingBasketPositionType.Normal)
            {
                if (Position == null || BillingPosition == null)
                    reason = "BillingBasketPositionNotBillablePositionMissing";
                else if (BillingPosition.IsFullyBilled)
                    reason = "BillingBasketPositionNotBillableFullyBilled";
                else if (CanHaveBillableDate)
                {
                    if (BillingEnd == null)
                        reason = "BillingBasketPositionNotBillableNotPlanned";
                    else if (FirstBillableDate != null && BillingEnd.Value.Date < FirstBillableDate.Value.Date
                             || LastBillableDate != null && BillingEnd.Value.Date > LastBillableDate.Value.Date)
                        reason = "BillingBasketPositionNotBillableOutOfPeriod";
                }
            }

            IsBillable = reason == null;
            ReasonNotBillable = reason == null ? null : Configuration.Instance.TranslationCollection.GetTranslation(reason);
            OnPropertyChanged(nameof(ReasonNotBillable));
            return IsBillable;
        }

        #endregion
    }
}
