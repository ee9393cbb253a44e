using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// A position of a confirmation (or invoice, for credit notes) as offered for partial billing,
    /// with what its article delivery status helpers say about the days billed so far. It is built
    /// in memory for the billing screen and never stored.
    /// </summary>
    public class BillingPosition
    {
        public Position Position { get; set; }

        /// <summary>
        /// False for read-only screens and for positions that are already invoiced.
        /// </summary>
        public bool IsEnabled { get; set; }

        public bool IsLoaded { get; set; }

        public BillingType ProcessBillingType { get; set; }

        /// <summary>
        /// Person and date the prices of the position are calculated for.
        /// </summary>
        public Person CurrentPerson { get; set; }
        public DateTime? CurrentDate { get; set; }

        /// <summary>
        /// Marks positions that already stand in the selected billing basket.
        /// </summary>
        public bool PositionIsUsedInBillingBasketPosition { get; set; }

        /// <summary>
        /// Delivery status helpers of this position; for a credit note of an invoice, those of the
        /// invoice position.
        /// </summary>
        public List<ArticleDeliveryStatusHelper> Adshs { get; set; } = new List<ArticleDeliveryStatusHelper>();

        /// <summary>
        /// For a credit note of an invoice: the helpers of the invoice's source position.
        /// </summary>
        public List<ArticleDeliveryStatusHelper> AdshsSourceProcess { get; set; } = new List<ArticleDeliveryStatusHelper>();

        #region Values from the helpers

        /// <summary>
        /// Last day billed (credited, for a credit note) so far; null when nothing is billed yet.
        /// </summary>
        public DateTime? LastBilledDay { get; private set; }

        public DateTime? LastBilledDayColumn => LastBilledDay;

        /// <summary>
        /// The day after the last billed day, or the first charged working day when nothing is
        /// billed yet.
        /// </summary>
        public DateTime? FirstBillableDay { get; private set; }

        /// <summary>
        /// Working days of the position before the first billable day.
        /// </summary>
        public int AmountAlreadyBilledWorkingDays { get; private set; }

        /// <summary>
        /// Event days of the position from the first billable day on.
        /// </summary>
        public int AmountUnbilledDays { get; private set; }

        public bool IsFullyBilled { get; set; }

        /// <summary>
        /// Quantity of the position delivered so far, as its helpers record it; the charged amount
        /// may not go below it.
        /// </summary>
        public decimal AmountAlreadyDelivered => Adshs.Where(a => a.DeliveredQuantity > 0).Sum(a => a.DeliveredQuantity);

        /// <summary>
        /// Sets the values above from Adshs. A helper counts as billed when it carries a last
        /// billed day and a billed quantity (a credited quantity, in credit note mode). Positions
        /// without working days are fully billed once anything is billed; the others once the last
        /// billed day reaches their last charged working day.
        /// </summary>
        public void CalculatePositionAdshProperties(bool isCreditNoteMode = false)
        {
            var billedHelpers = (Adshs ?? new List<ArticleDeliveryStatusHelper>())
                .Where(a => a.LastBilledDay != null && (isCreditNoteMode ? a.CreditedQuantity != 0 : a.BilledQuantity != 0))
                .ToList();

            LastBilledDay = billedHelpers.Count > 0 ? billedHelpers.Max(a => a.LastBilledDay) : null;

            if (Position == null)
            {
                FirstBillableDay = LastBilledDay?.Date.AddDays(1);
                AmountAlreadyBilledWorkingDays = 0;
                AmountUnbilledDays = 0;
                IsFullyBilled = LastBilledDay != null;
                return;
            }

            FirstBillableDay = LastBilledDay != null ? LastBilledDay.Value.Date.AddDays(1) : Position.FirstChargedWorkingDay?.Date;

            List<WorkingDay> workingDays = Position.WorkingDays ?? new List<WorkingDay>();
            AmountAlreadyBilledWorkingDays = FirstBillableDay == null ? 0 : workingDays.Count(wd => wd.Date < FirstBillableDay.Value.Date);
            AmountUnbilledDays = workingDays.Count(wd => wd.IsEventDay && (FirstBillableDay == null || wd.Date.Date >= FirstBillableDay.Value.Date));

            if (!Position.CanHaveWorkingDays)
            {
                IsFullyBilled = LastBilledDay != null;
            }
            else
            {
                DateTime? lastChargedDay = Position.LastChargedWorkingDay;
                IsFullyBilled = LastBilledDay != null && lastChargedDay != null && LastBilledDay.Value.Date >= lastChargedDay.Value.Date;
            }
        }

        #endregion

        #region Editing in the grid

        public bool IsChargedAmountEnabled => IsEnabled;
        public bool IsSinglePriceEnabled => IsEnabled;
        public bool IsDiscountEnabled => IsEnabled;
        public bool IsDiscount2Enabled => IsEnabled;
        public bool IsFlatRateEnabled => IsEnabled;
        public bool IsBillingTypeEnabled => IsEnabled;

        /// <summary>
        /// Upper limit of the percent columns.
        /// </summary>
        public decimal PercentMaxValue => 100m;

        #endregion
    }
}
