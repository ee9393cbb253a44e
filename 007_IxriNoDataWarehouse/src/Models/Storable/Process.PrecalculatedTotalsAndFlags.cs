/*
 * Exposes the persisted totals, subtotals and status flags of a Process. Most weight, day, price,
 * tax and skonto getters recompute from the live Positions or WorkingDays collections when these
 * are present. Otherwise they fall back to a backing field that holds the value stored earlier.
 * Every setter shown writes its backing field through SetPropertyField with the property's name,
 * so a stored value can be loaded without the collections. The Normalized variants pass the
 * matching getter's result through CalculationController.CalculateExchangePrice with
 * CurrencyExchangeFactor. The flag properties mostly just store values, though a few setters also
 * update related state or raise extra change notifications.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing.Attributes;
using System.Xml.Serialization;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Process : StorableBase, IStorable, IStorableBase, IExportable, IProcessTemplateList, IIdentifiable, Generic.IPropertyValueHolder, IComparable
    {

        #region Properties

        /// <summary>
        /// Returns the latest planned installation date among the positions whenever Positions is
        /// non-null and non-empty. Unlike the weight totals, this does not check PositionsLoaded.
        /// The setter only writes the stored field, and the getter reads that field only when there
        /// are no positions, so an assigned value is hidden as long as any position exists.
        /// </summary>
        [StorableProperty]
        public DateTime? LastPlannedInstallationDate
        {
            get
            {
                DateTime? mostRecentDate = null;

                if (Positions != null && Positions.Count > 0)
                {
                    // Sorting DateTime? descending puts nulls after every real date, because the
                    // default comparer treats null as smallest. For positions planned on day 3, no
                    // date and day 7, the result is day 7. The result is null only when every
                    // position lacks a date.
                    mostRecentDate = Positions.OrderByDescending(w => w.PlannedInstallationDate).ToList().First().PlannedInstallationDate;
                }
                else
                {
                    mostRecentDate = _lastPlannedInstallationDate;
                }
                return mostRecentDate;
            }
            set
            {
                SetPropertyField(ref _lastPlannedInstallationDate, value, "LastPlannedInstallationDate");
            }
        }

        /// <summary>
        /// Holds only the value assigned to it; nothing in this getter derives it from the
        /// positions' runtimes.
        /// </summary>
        [StorableProperty]
        public bool HasPositionsPlannedRuntimeIsDifferent
        {
            get
            {
                return _hasPositionsPlannedRuntimeIsDifferent;
            }
            set
            {
                SetPropertyField(ref _hasPositionsPlannedRuntimeIsDifferent, value, "HasPositionsPlannedRuntimeIsDifferent");
            }
        }
        /// <summary>
        /// Stored as assigned, with no recalculation and no fallback branch.
        /// </summary>
        [StorableProperty]
        public decimal DayFactorPrecalculated
        {
            get
            {
                return _dayFactorPrecalculated;
            }
            set
            {
                SetPropertyField(ref _dayFactorPrecalculated, value, "DayFactorPrecalculated");
            }
        }

        /// <summary>
        /// Recomputes only when PositionsLoaded is set and Positions is non-null, which is stricter
        /// than the price subtotals below. An unloaded but filled collection therefore still yields
        /// the stored value.
        /// </summary>
        [StorableProperty]
        public decimal TotalNetWeightPrecalculated
        {
            get
            {
                decimal total = 0;
                if (PositionsLoaded && Positions != null)
                {
                    total = CalculateTotalNetWeight(Positions);
                }
                else
                {
                    total = _totalNetWeightPrecalculated;
                }
                // Both branches pass through this rounding, so a stored value also comes back with
                // at most two decimals. Math.Round without a mode rounds midpoints to even: 12.345
                // becomes 12.34 and 12.355 becomes 12.36. The gross weight and both volume totals
                // are returned unrounded.
                total = Math.Round(total, 2);
                return total;
            }
            set
            {
                SetPropertyField(ref _totalNetWeightPrecalculated, value, "TotalNetWeightPrecalculated");
            }
        }

        /// <summary>
        /// Uses the same PositionsLoaded and non-null rule as the net weight, but returns the
        /// computed or stored value as is, without rounding.
        /// </summary>
        [StorableProperty]
        public decimal TotalGrossWeightPrecalculated
        {
            get
            {
                decimal total = 0;
                if (PositionsLoaded && Positions != null)
                {
                    total = CalculateTotalGrossWeight(Positions);
                }
                else
                {
                    total = _totalGrossWeightPrecalculated;
                }
                return total;
            }
            set
            {
                SetPropertyField(ref _totalGrossWeightPrecalculated, value, "TotalGrossWeightPrecalculated");
            }
        }

        /// <summary>
        /// Uses the same rule as the weights: the sum is computed only from a loaded, non-null
        /// Positions collection, and otherwise the stored volume is returned.
        /// </summary>
        [StorableProperty]
        public decimal TotalNetVolumePrecalculated
        {
            get
            {
                decimal total = 0;
                if (PositionsLoaded && Positions != null)
                {
                    total = CalculateTotalNetVolume(Positions);
                }
                else
                {
                    total = _totalNetVolumePrecalculated;
                }
                return total;
            }
            set
            {
                SetPropertyField(ref _totalNetVolumePrecalculated, value, "TotalNetVolumePrecalculated");
            }
        }

        /// <summary>
        /// Matches the net volume, but calls the gross calculation; it is unrounded as well.
        /// </summary>
        [StorableProperty]
        public decimal TotalGrossVolumePrecalculated
        {
            get
            {
                decimal total = 0;
                if (PositionsLoaded && Positions != null)
                {
                    total = CalculateTotalGrossVolume(Positions);
                }
                else
                {
                    total = _totalGrossVolumePrecalculated;
                }
                return total;
            }
            set
            {
                SetPropertyField(ref _totalGrossVolumePrecalculated, value, "TotalGrossVolumePrecalculated");
            }
        }

        /// <summary>
        /// Counts from WorkingDays only when the list is non-null and has at least one entry. An
        /// empty list therefore returns the stored figure rather than zero.
        /// </summary>
        [StorableProperty]
        public decimal AmountChargedDaysPrecalculated
        {
            get
            {
                decimal amountChargedDays = 0;
                if (WorkingDays != null && WorkingDays.Count > 0)
                {
                    amountChargedDays = Models.Storable.WorkingDay.GetAmountChargedDays(WorkingDays);
                }
                else
                {
                    amountChargedDays = _amountChargedDaysPrecalculated;
                }
                return amountChargedDays;
            }
            set
            {
                SetPropertyField(ref _amountChargedDaysPrecalculated, value, "AmountChargedDaysPrecalculated");
            }
        }

        /// <summary>
        /// Follows the same non-empty WorkingDays rule as the charged days, but yields an int
        /// through WorkingDay.GetAmountRollDays.
        /// </summary>
        [StorableProperty]
        public int AmountRollDaysPrecalculated
        {
            get
            {
                int amountRollDays = 0;
                if (WorkingDays != null && WorkingDays.Count > 0)
                {
                    amountRollDays = Models.Storable.WorkingDay.GetAmountRollDays(WorkingDays);
                }
                else
                {
                    amountRollDays = _amountRollDaysPrecalculated;
                }
                return amountRollDays;
            }
            set
            {
                SetPropertyField(ref _amountRollDaysPrecalculated, value, "AmountRollDaysPrecalculated");
            }
        }

        /// <summary>
        /// Shared rule for the price properties below: compute when Positions is non-null and
        /// either PositionsLoaded is set or the list has entries. A loaded empty list is computed
        /// from that empty list, and an unloaded but filled list is computed too. Only a null
        /// Positions, or an unloaded empty list, returns the stored field. ProcessDiscount is
        /// passed in as the process-level discount.
        /// </summary>
        [StorableProperty]
        public decimal SubtotalDiscountedPrecalculated
        {
            get
            {
                decimal price = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0))
                {
                    price = CalculateSubtotalDiscounted(Positions, ProcessDiscount);
                }
                else
                {
                    price = _subTotalDiscountedPrecalculated;
                }
                return price;
            }
            set
            {
                SetPropertyField(ref _subTotalDiscountedPrecalculated, value, "SubtotalDiscountedPrecalculated");
            }
        }

        /// <summary>
        /// Not marked StorableProperty and has no setter. Each read re-runs the subtotal getter,
        /// which may recalculate from the positions, and then converts the result with
        /// CurrencyExchangeFactor.
        /// </summary>
        public decimal SubtotalDiscountedPrecalculatedNormalized
        {
            get
            {
                return CalculationController.CalculateExchangePrice(SubtotalDiscountedPrecalculated, CurrencyExchangeFactor);
            }
        }

        /// <summary>
        /// Restricts the subtotal to positions billed as FlatRate and applies ProcessDiscount,
        /// using the same compute-or-fallback rule as the discounted subtotal.
        /// </summary>
        [StorableProperty]
        public decimal SubtotalFlatRatePrecalculated
        {
            get
            {
                decimal price = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0))
                {
                    price = CalculateSubtotalByBillingType(Positions, Enum.BillingType.FlatRate, ProcessDiscount);
                }
                else
                {
                    price = _subtotalFlatRatePrecalculated;
                }
                return price;
            }
            set
            {
                SetPropertyField(ref _subtotalFlatRatePrecalculated, value, "SubtotalFlatRatePrecalculated");
            }
        }

        /// <summary>
        /// Converts the flat-rate subtotal with CurrencyExchangeFactor on every read; nothing is
        /// stored.
        /// </summary>
        public decimal SubtotalFlatRatePrecalculatedNormalized
        {
            get
            {
                return CalculationController.CalculateExchangePrice(SubtotalFlatRatePrecalculated, CurrencyExchangeFactor);
            }
        }

        /// <summary>
        /// Uses the first-day variant of the billing-type calculation for FlatRate positions, with
        /// ProcessDiscount applied.
        /// </summary>
        [StorableProperty]
        public decimal SubtotalFlatRateFirstDayPrecalculated
        {
            get
            {
                decimal price = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0))
                {
                    price = CalculateSubtotalByBillingTypeFirstDay(Positions, Enum.BillingType.FlatRate, ProcessDiscount);
                }
                else
                {
                    price = _subtotalFlatRateFirstDayPrecalculated;
                }
                return price;
            }
            set
            {
                SetPropertyField(ref _subtotalFlatRateFirstDayPrecalculated, value, "SubtotalFlatRateFirstDayPrecalculated");
            }
        }

        /// <summary>
        /// Converts the first-day flat-rate subtotal with CurrencyExchangeFactor each time it is
        /// read.
        /// </summary>
        public decimal SubtotalFlatRateFirstDayPrecalculatedNormalized
        {
            get
            {
                return CalculationController.CalculateExchangePrice(SubtotalFlatRateFirstDayPrecalculated, CurrencyExchangeFactor);
            }
        }

        /// <summary>
        /// Calls the billing-type overload without a discount argument, so ProcessDiscount does not
        /// affect this FlatRate figure.
        /// </summary>
        [StorableProperty]
        public decimal SubtotalFlatRateWithoutProcessDiscountPrecalculated
        {
            get
            {
                decimal price = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0))
                {
                    price = CalculateSubtotalByBillingType(Positions, Enum.BillingType.FlatRate);
                }
                else
                {
                    price = _subtotalFlatRateWithoutProcessDiscountPrecalculated;
                }
                return price;
            }
            set
            {
                SetPropertyField(ref _subtotalFlatRateWithoutProcessDiscountPrecalculated, value, "SubtotalFlatRateWithoutProcessDiscountPrecalculated");
            }
        }

        /// <summary>
        /// Converts the undiscounted flat-rate subtotal with CurrencyExchangeFactor.
        /// </summary>
        public decimal SubtotalFlatRateWithoutProcessDiscountPrecalculatedNormalized
        {
            get
            {
                return CalculationController.CalculateExchangePrice(SubtotalFlatRateWithoutProcessDiscountPrecalculated, CurrencyExchangeFactor);
            }
        }

        /// <summary>
        /// Gives the first-day FlatRate subtotal through the overload that takes no process
        /// discount.
        /// </summary>
        [StorableProperty]
        public decimal SubtotalFlatRateWithoutProcessDiscountFirstDayPrecalculated
        {
            get
            {
                decimal price = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0))
                {
                    price = CalculateSubtotalByBillingTypeFirstDay(Positions, Enum.BillingType.FlatRate);
                }
                else
                {
                    price = _subtotalFlatRateWithoutProcessDiscountFirstDayPrecalculated;
                }
                return price;
            }
            set
            {
                SetPropertyField(ref _subtotalFlatRateWithoutProcessDiscountFirstDayPrecalculated, value, "SubtotalFlatRateWithoutProcessDiscountFirstDayPrecalculated");
            }
        }

        /// <summary>
        /// Converts the undiscounted first-day flat-rate subtotal with CurrencyExchangeFactor.
        /// </summary>
        public decimal SubtotalFlatRateWithoutProcessDiscountFirstDayPrecalculatedNormalized
        {
            get
            {
                return CalculationController.CalculateExchangePrice(SubtotalFlatRateWithoutProcessDiscountFirstDayPrecalculated, CurrencyExchangeFactor);
            }
        }

        /// <summary>
        /// Filters on BillingType.Normal instead of FlatRate and applies ProcessDiscount. Otherwise
        /// it follows the flat-rate subtotal exactly.
        /// </summary>
        [StorableProperty]
        public decimal SubtotalNormalPrecalculated
        {
            get
            {
                decimal price = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0))
                {
                    price = CalculateSubtotalByBillingType(Positions, Enum.BillingType.Normal, ProcessDiscount);
                }
                else
                {
                    price = _subtotalNormalPrecalculated;
                }
                return price;
            }
            set
            {
                SetPropertyField(ref _subtotalNormalPrecalculated, value, "SubtotalNormalPrecalculated");
            }
        }

        /// <summary>
        /// Converts the Normal subtotal with CurrencyExchangeFactor.
        /// </summary>
        public decimal SubtotalNormalPrecalculatedNormalized
        {
            get
            {
                return CalculationController.CalculateExchangePrice(SubtotalNormalPrecalculated, CurrencyExchangeFactor);
            }
        }

        /// <summary>
        /// Gives the first-day variant for Normal positions, with ProcessDiscount applied.
        /// </summary>
        [StorableProperty]
        public decimal SubtotalNormalFirstDayPrecalculated
        {
            get
            {
                decimal price = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0))
                {
                    price = CalculateSubtotalByBillingTypeFirstDay(Positions, Enum.BillingType.Normal, ProcessDiscount);
                }
                else
                {
                    price = _subtotalNormalFirstDayPrecalculated;
                }
                return price;
            }
            set
            {
                SetPropertyField(ref _subtotalNormalFirstDayPrecalculated, value, "SubtotalNormalFirstDayPrecalculated");
            }
        }

        /// <summary>
        /// Converts the first-day Normal subtotal with CurrencyExchangeFactor.
        /// </summary>
        public decimal SubtotalNormalFirstDayPrecalculatedNormalized
        {
            get
            {
                return CalculationController.CalculateExchangePrice(SubtotalNormalFirstDayPrecalculated, CurrencyExchangeFactor);
            }
        }

        /// <summary>
        /// Gives the Normal subtotal without the process discount, through the overload that has no
        /// discount parameter.
        /// </summary>
        [StorableProperty]
        public decimal SubtotalNormalWithoutProcessDiscountPrecalculated
        {
            get
            {
                decimal price = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0))
                {
                    price = CalculateSubtotalByBillingType(Positions, Enum.BillingType.Normal);
                }
                else
                {
                    price = _subtotalNormalWithoutProcessDiscountPrecalculated;
                }
                return price;
            }
            set
            {
                SetPropertyField(ref _subtotalNormalWithoutProcessDiscountPrecalculated, value, "SubtotalNormalWithoutProcessDiscountPrecalculated");
            }
        }

        /// <summary>
        /// Converts the undiscounted Normal subtotal with CurrencyExchangeFactor.
        /// </summary>
        public decimal SubtotalNormalWithoutProcessDiscountPrecalculatedNormalized
        {
            get
            {
                return CalculationController.CalculateExchangePrice(SubtotalNormalWithoutProcessDiscountPrecalculated, CurrencyExchangeFactor);
            }
        }

        /// <summary>
        /// Gives the first-day Normal subtotal without the process discount.
        /// </summary>
        [StorableProperty]
        public decimal SubtotalNormalWithoutProcessDiscountFirstDayPrecalculated
        {
            get
            {
                decimal price = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0))
                {
                    price = CalculateSubtotalByBillingTypeFirstDay(Positions, Enum.BillingType.Normal);
                }
                else
                {
                    price = _subtotalNormalWithoutProcessDiscountFirstDayPrecalculated;
                }
                return price;
            }
            set
            {
                SetPropertyField(ref _subtotalNormalWithoutProcessDiscountFirstDayPrecalculated, value, "SubtotalNormalWithoutProcessDiscountFirstDayPrecalculated");
            }
        }

        /// <summary>
        /// Converts the undiscounted first-day Normal subtotal with CurrencyExchangeFactor.
        /// </summary>
        public decimal SubtotalNormalWithoutProcessDiscountFirstDayPrecalculatedNormalized
        {
            get
            {
                return CalculationController.CalculateExchangePrice(SubtotalNormalWithoutProcessDiscountFirstDayPrecalculated, CurrencyExchangeFactor);
            }
        }

        /// <summary>
        /// Computes tax over all positions with ProcessDiscount applied; when the price condition
        /// fails, it returns the stored tax instead.
        /// </summary>
        [StorableProperty]
        public decimal TaxValuePrecalculated
        {
            get
            {
                decimal value = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0))
                {
                    value = CalculateTaxValue(Positions, ProcessDiscount);
                }
                else
                {
                    value = _taxValuePrecalculated;
                }
                return value;
            }
            set
            {
                SetPropertyField(ref _taxValuePrecalculated, value, "TaxValuePrecalculated");
            }
        }

        /// <summary>
        /// Converts the tax value with CurrencyExchangeFactor on each read.
        /// </summary>
        public decimal TaxValuePrecalculatedNormalized
        {
            get
            {
                return CalculationController.CalculateExchangePrice(TaxValuePrecalculated, CurrencyExchangeFactor);
            }
        }

        /// <summary>
        /// Computes the overall total from the positions and ProcessDiscount, under the same
        /// condition as the subtotals.
        /// </summary>
        [StorableProperty]
        public decimal TotalPrecalculated
        {
            get
            {
                decimal total = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0))
                {
                    total = CalculateTotalValue(Positions, ProcessDiscount);
                }
                else
                {
                    total = _totalPrecalculated;
                }
                return total;
            }
            set
            {
                SetPropertyField(ref _totalPrecalculated, value, "TotalPrecalculated");
            }
        }

        /// <summary>
        /// Converts the overall total with CurrencyExchangeFactor.
        /// </summary>
        public decimal TotalPrecalculatedNormalized
        {
            get
            {
                return CalculationController.CalculateExchangePrice(TotalPrecalculated, CurrencyExchangeFactor);
            }
        }

        /// <summary>
        /// Read-only and not stored. In the computing branch it sums TotalNet over positions whose
        /// PositionType is Insurance, and it is 0 when there are none.
        /// </summary>
        public decimal InsuranceValue
        {
            get
            {
                decimal total = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0))
                {
                    total = Positions.Where(p => p.PositionType == Enum.PositionType.Insurance).Sum(p => p.TotalNet);
                }
                else
                {
                    total = _totalPrecalculated;
                }
                return total;
            }
        }

        /// <summary>
        /// Sums each position's Subtotal with no discount applied. The calculation methods are
        /// bypassed; the sum is built directly from the positions.
        /// </summary>
        public decimal TotalNetUndiscounted
        {
            get
            {
                decimal total = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0))
                {
                    total = Positions.Sum(p => p.Subtotal);
                }
                else
                {
                    total = _totalPrecalculated;
                }
                return total;
            }
        }

        /// <summary>
        /// Re-reads both getters each time, so both sums are rebuilt from the positions on every
        /// access. Example: subtotals summing to 1000 and an insurance TotalNet of 50 give 950.
        /// </summary>
        public decimal TotalNetUndiscountedWithoutInsurance
        {
            get { return TotalNetUndiscounted - InsuranceValue; }
        }

        /// <summary>
        /// Expresses the net discount as a percentage of the undiscounted total without insurance.
        /// </summary>
        public decimal TotalNetUndiscountedWithoutInsuranceDiscountRate
        {
            get
            {
                decimal result = 0;
                // Guards the division, so a zero base yields 0 instead of throwing
                // DivideByZeroException.
                if (TotalNetUndiscountedWithoutInsurance != 0)
                {
                    // Passes the whole Process to CalculateDiscountTotalNet. Example: a discount
                    // of 95 on a base of 950 gives 95 / 950 * 100 = 10.
                    result = CalculateDiscountTotalNet(this) / TotalNetUndiscountedWithoutInsurance * 100;
                }

                return result;
            }
        }

        /// <summary>
        /// Also requires a non-null Payment, because its Discount is the skonto rate. With
        /// positions loaded but no Payment, the stored skonto is returned.
        /// </summary>
        [StorableProperty]
        public decimal SkontoPrecalculated
        {
            get
            {
                decimal skonto = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0) && this.Payment != null)
                {
                    skonto = CalculateSkontoValueGross(Positions, ProcessDiscount, this.Payment.Discount);
                }
                else
                {
                    skonto = _skontoPrecalculated;
                }
                return skonto;
            }
            set
            {
                SetPropertyField(ref _skontoPrecalculated, value, "SkontoPrecalculated");
            }
        }

        /// <summary>
        /// Converts the gross skonto with CurrencyExchangeFactor.
        /// </summary>
        public decimal SkontoPrecalculatedNormalized
        {
            get
            {
                return CalculationController.CalculateExchangePrice(SkontoPrecalculated, CurrencyExchangeFactor);
            }
        }

        /// <summary>
        /// Net counterpart of the gross skonto, with the same Payment requirement, using
        /// CalculateSkontoValueNet.
        /// </summary>
        [StorableProperty]
        public decimal SkontoPrecalculatedNet
        {
            get
            {
                decimal skonto = 0;
                if (Positions != null && (PositionsLoaded || Positions.Count > 0) && this.Payment != null)
                {
                    skonto = CalculateSkontoValueNet(Positions, ProcessDiscount, this.Payment.Discount);
                }
                else
                {
                    skonto = _skontoPrecalculatedNet;
                }
                return skonto;
            }
            set
            {
                SetPropertyField(ref _skontoPrecalculatedNet, value, "SkontoPrecalculatedNet");
            }
        }

        /// <summary>
        /// Converts the net skonto with CurrencyExchangeFactor.
        /// </summary>
        public decimal SkontoPrecalculatedNetNormalized
        {
            get
            {
                return CalculationController.CalculateExchangePrice(SkontoPrecalculatedNet, CurrencyExchangeFactor);
            }
        }

        /// <summary>
        /// Display column for the net skonto. It reads the current user from
        /// DataCollection.CurrentInstance on every access. The value is formatted only when the
        /// user's combined rights pass the PROCESS / READ_PRICES check; otherwise it is an empty
        /// string.
        /// </summary>
        public string SkontoPrecalculatedNetColumn
        {
            get
            {
                string output = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    // N2 formats with two decimals and group separators in the current culture, so
                    // 1234.5 shows as 1,234.50 under an English culture.
                    output = SkontoPrecalculatedNet.ToString("N2");
                }
                return output;
            }
        }

        /// <summary>
        /// Uses the same rights check as the net column, but shows the exchange-converted net
        /// skonto instead.
        /// </summary>
        public string SkontoPrecalculatedNetNormalizedColumn
        {
            get
            {
                string output = string.Empty;
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    output = SkontoPrecalculatedNetNormalized.ToString("N2");
                }
                return output;
            }
        }

        /// <summary>
        /// Stored external calendar item id, kept as assigned.
        /// </summary>
        [StorableProperty]
        public string GoogleCalendarItemId
        {
            get { return _googleCalendarItemId; }
            set
            {
                SetPropertyField(ref _googleCalendarItemId, value, "GoogleCalendarItemId");
            }
        }

        /// <summary>
        /// Stored appointment id, kept as assigned.
        /// </summary>
        [StorableProperty]
        public string ExchangeCalendarAppointmentId
        {
            get { return _exchangeCalendarAppointmentId; }
            set
            {
                SetPropertyField(ref _exchangeCalendarAppointmentId, value, "ExchangeCalendarAppointmentId");
            }
        }

        /// <summary>
        /// Stored archive flag; nothing in this getter or setter checks CanUpdateWhileIsArchived.
        /// </summary>
        [StorableProperty]
        public bool IsArchived
        {
            get { return _isArchived; }
            set
            {
                SetPropertyField(ref _isArchived, value, "IsArchived");
            }
        }
        /// <summary>
        /// Unlike IsArchived, this has no StorableProperty attribute and no change notification.
        /// </summary>
        public bool CanUpdateWhileIsArchived { get; set; }

        [StorableProperty]
        public bool IsCancelled
        {
            get { return _isCancelled; }
            set
            {
                SetPropertyField(ref _isCancelled, value, "IsCancelled");
            }
        }

        /// <summary>
        /// Setting true also raises WasExported before the field is stored. Setting false leaves
        /// WasExported untouched, so it stays true once IsExported has been set on this instance.
        /// </summary>
        [StorableProperty]
        public bool IsExported
        {
            get { return _isExported; }
            set
            {
                if (value) WasExported = true;
                SetPropertyField(ref _isExported, value, "IsExported");
            }
        }
        /// <summary>
        /// An auto-property with no StorableProperty attribute. Besides direct assignment, it is
        /// written only by the IsExported setter.
        /// </summary>
        public bool WasExported { get; set; }
        /// <summary>
        /// Stored flag with no derivation here.
        /// </summary>
        [StorableProperty]
        public bool HasTransportProcess
        {
            get { return _hasTransportProcess; }
            set { SetPropertyField(ref _hasTransportProcess, value, "HasTransportProcess"); }
        }
        /// <summary>
        /// Stored flag. Nothing here keeps it consistent with AllPositionsHaveOffers; both are
        /// assigned separately.
        /// </summary>
        [StorableProperty]
        public bool OnePositionHasOffer
        {
            get { return _onePositionHasOffer; }
            set { SetPropertyField(ref _onePositionHasOffer, value, "OnePositionHasOffer"); }
        }
        [StorableProperty]
        public bool AllPositionsHaveOffers
        {
            get { return _allPositionsHaveOffers; }
            set { SetPropertyField(ref _allPositionsHaveOffers, value, "AllPositionsHaveOffers"); }
        }
        [StorableProperty]
        public bool HasOrderConfirmation
        {
            get { return _hasOrderConfirmation; }
            set { SetPropertyField(ref _hasOrderConfirmation, value, "HasOrderConfirmation"); }
        }
        [StorableProperty]
        public bool OrderCompletelyReceived
        {
            get { return _orderCompletelyReceived; }
            set { SetPropertyField(ref _orderCompletelyReceived, value, "OrderCompletelyReceived"); }
        }
        /// <summary>
        /// Hides the stored value for processes whose ProcessVariation is Inquiry by returning
        /// null. The field is kept, so it appears again if the variation changes.
        /// </summary>
        [StorableProperty]
        public bool? OrderDeliveryDateExceeded
        {
            get
            {
                if (ProcessVariation == ProcessVariation.Inquiry)
                {
                    return null;
                }
                return _orderDeliveryDateExceeded;
            }
            set { SetPropertyField(ref _orderDeliveryDateExceeded, value, "OrderDeliveryDateExceeded"); }
        }

        /// <summary>
        /// Stored status flag for position workflow states. This flag and the three below it are
        /// only assigned, never computed here.
        /// </summary>
        [StorableProperty]
        public bool HasReleasedPositionsNotInquired
        {
            get { return _hasReleasedPositionsNotInquired; }
            set { SetPropertyField(ref _hasReleasedPositionsNotInquired, value, "HasReleasedPositionsNotInquired"); }
        }

        [StorableProperty]
        public bool HasInquiredPositionsNotOffered
        {
            get { return _hasInquiredPositionsNotOffered; }
            set { SetPropertyField(ref _hasInquiredPositionsNotOffered, value, "HasInquiredPositionsNotOffered"); }
        }

        [StorableProperty]
        public bool HasInquiredPositionsWithOfferNotOrdered
        {
            get { return _hasInquiredPositionsWithOfferNotOrdered; }
            set { SetPropertyField(ref _hasInquiredPositionsWithOfferNotOrdered, value, "HasInquiredPositionsWithOfferNotOrdered"); }
        }

        [StorableProperty]
        public bool HasOrderedPositionsNotReceived
        {
            get { return _hasOrderedPositionsNotReceived; }
            set { SetPropertyField(ref _hasOrderedPositionsNotReceived, value, "HasOrderedPositionsNotReceived"); }
        }

        /// <summary>
        /// Stored flag, kept as assigned.
        /// </summary>
        [StorableProperty]
        public bool AtLeastOneBrokenArticle
        {
            get { return _atLeastOneBrokenArticle; }
            set { SetPropertyField(ref _atLeastOneBrokenArticle, value, "AtLeastOneBrokenArticle"); }
        }

        /// <summary>
        /// Stored reference string, kept as assigned.
        /// </summary>
        [StorableProperty]
        public string ParentTransportPackageHashcode
        {
            get { return _parentTransportPackageHashcode; }
            set { SetPropertyField(ref _parentTransportPackageHashcode, value, "ParentTransportPackageHashcode"); }
        }
        /// <summary>
        /// Number of weeks used, together with Date, to derive the default
        /// OfferAvailabilityDateTime.
        /// </summary>
        [StorableProperty]
        public int OfferAvailabilityWeeks
        {
            get { return _offerAvailabilityWeeks; }
            set { SetPropertyField(ref _offerAvailabilityWeeks, value, "OfferAvailabilityWeeks"); }
        }
        /// <summary>
        /// Returns an explicitly stored date when one exists; otherwise it derives a date from Date
        /// and OfferAvailabilityWeeks.
        /// </summary>
        [StorableProperty]
        public DateTime? OfferAvailabilityDateTime
        {
            // Es wird für die Übergangszeit eine Prüfung benötigt ob das Datum einen Wert hat oder nicht.
            get
            {
                // The computed default is only evaluated when Date has a value; otherwise it is
                // null and the stored value is checked next.
                DateTime? result = Date.HasValue ? CalculateOfferAvailabilityDateTime(Date.Value, OfferAvailabilityWeeks) : null;

                // The stored value takes precedence over the derived date. Assigning null
                // therefore returns the property to the Date-based default, or null when Date is
                // also null.
                if (_offerAvailabilityDateTime != null)
                {
                    result = _offerAvailabilityDateTime.Value;
                }

                return result;
            }
            set
            {
                SetPropertyField(ref _offerAvailabilityDateTime, value, "OfferAvailabilityDateTime");
            }
        }

        /// <summary>
        /// Stored reminder date with no derivation.
        /// </summary>
        [StorableProperty]
        public DateTime? OfferReminderDate
        {
            get { return _offerReminderDate; }
            set { SetPropertyField(ref _offerReminderDate, value, "OfferReminderDate"); }
        }
        /// <summary>
        /// Stored flag for automatic offer reminders.
        /// </summary>
        [StorableProperty]
        public bool AutomateOfferReminder
        {
            get { return _automateOfferReminder; }
            set { SetPropertyField(ref _automateOfferReminder, value, "AutomateOfferReminder"); }
        }
        /// <summary>
        /// Can be assigned directly; it is also overwritten whenever Assignment is set.
        /// </summary>
        [StorableProperty]
        public string AssignmentHashcode
        {
            get { return _assignmentHashcode; }
            set { SetPropertyField(ref _assignmentHashcode, value, "AssignmentHashcode"); }
        }

        /// <summary>
        /// Setting an Assignment keeps AssignmentHashcode in step with the referenced object's
        /// Hashcode.
        /// </summary>
        [StorableProperty]
        public Assignment Assignment
        {
            get { return _assignment; }
            set
            {
                // The assignment is stored before its hashcode is read, so the sync below works on
                // the new value.
                SetPropertyField(ref _assignment, value, "Assignment");
                // A null assignment, or one with a null or empty Hashcode, clears
                // AssignmentHashcode instead of keeping the old one.
                if (_assignment != null && !string.IsNullOrEmpty(_assignment.Hashcode))
                {
                    AssignmentHashcode = _assignment.Hashcode;
                }
                else
                {
                    AssignmentHashcode = null;
                }
            }
        }

        /// <summary>
        /// Stored directory path, kept as assigned.
        /// </summary>
        [StorableProperty]
        public string DirectoryDocumentPath
        {
            get { return _directoryDocumentPath; }
            set { SetPropertyField(ref _directoryDocumentPath, value, "DirectoryDocumentPath"); }
        }

        /// <summary>
        /// Process-level discount passed into every discounted subtotal, the tax, the total and the
        /// skonto calculations above.
        /// </summary>
        [StorableProperty]
        public decimal ProcessDiscount
        {
            get { return _processDiscount; }
            set { SetPropertyField(ref _processDiscount, value, "ProcessDiscount"); }
        }

        /// <summary>
        /// Stored return flag; it is set independently of RentalArticlesPartialReturned.
        /// </summary>
        [StorableProperty]
        public bool RentalArticlesFullyReturned
        {
            get { return _rentalArticlesFullyReturned; }
            set { SetPropertyField(ref _rentalArticlesFullyReturned, value, "RentalArticlesFullyReturned"); }
        }

        [StorableProperty]
        public bool RentalArticlesPartialReturned
        {
            get { return _rentalArticlesPartialReturned; }
            set { SetPropertyField(ref _rentalArticlesPartialReturned, value, "RentalArticlesPartialReturned"); }
        }

        /// <summary>
        /// After storing the status, the setter raises change notifications for the three
        /// RentalDeviceAssignmentIs names, so anything bound to them re-reads their values.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "RentalArticlesDeviceAssignmentStatus")]
        public DeviceAssignmentStatus RentalArticlesDeviceAssignmentStatus
        {
            get { return _rentalArticlesDeviceAssignmentStatus; }
            set
            {
                SetPropertyField(ref _rentalArticlesDeviceAssignmentStatus, value, "RentalArticlesDeviceAssignmentStatus");
                OnPropertyChanged("RentalDeviceAssignmentIsZero");
                OnPropertyChanged("RentalDeviceAssignmentIsPartial");
                OnPropertyChanged("RentalDeviceAssignmentIsFull");
            }
        }
        /// <summary>
        /// Like the rental status, but it also notifies CrewDeviceAssignmentHasChanged, which gives
        /// four dependent names in all.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "CrewArticlesDeviceAssignmentStatus")]
        public DeviceAssignmentStatus CrewArticlesDeviceAssignmentStatus
        {
            get { return _crewArticlesDeviceAssignmentStatus; }
            set
            {
                SetPropertyField(ref _crewArticlesDeviceAssignmentStatus, value, "CrewArticlesDeviceAssignmentStatus");
                OnPropertyChanged("CrewDeviceAssignmentIsZero");
                OnPropertyChanged("CrewDeviceAssignmentIsPartial");
                OnPropertyChanged("CrewDeviceAssignmentIsFull");
                OnPropertyChanged("CrewDeviceAssignmentHasChanged");
            }
        }
        #endregion
    }
}
