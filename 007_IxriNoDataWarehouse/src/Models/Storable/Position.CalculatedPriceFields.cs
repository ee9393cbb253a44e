/*
 * Holds the stored pricing, purchasing, link and flag properties of a Position, and keeps derived
 * values and calculation state in step when they are set. Most price inputs go through
 * SetPropertyField. Only when it reports a real change do they clear MarkedAsCalculated, and they
 * skip even that while GenericStorableController says this position is loading, so values read
 * from storage leave an existing calculation valid. After a change, setters raise
 * OnPropertyChanged for the dependent computed and "...Column" properties so bound views refresh.
 * Several getters, such as DiscountTotal, Total and the follow-up connection flags, recompute on
 * every read and write the result back into the stored field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Holds information about a Position, every position in an offer is based on a Position.
    /// <example>Quantity: 3; Article: 50x150 Tube; Length: 180 cm</example>
    /// </summary>
    public partial class Position : StorableBase, IOrderable, ISimpleHighlightable
    {
        #region Calculated Fields

        #region Fields

        #region DayFactor
        /// <summary>
        /// Manual day factor value. A real change refreshes DayFactorColumn and, outside of
        /// loading, clears MarkedAsCalculated so the position is calculated again.
        /// </summary>
        [StorableProperty]
        public decimal DayFactorOverrideValue
        {
            get => _dayFactorOverrideValue;
            set
            {
                if (SetPropertyField(ref _dayFactorOverrideValue, value))
                {
                    // DayFactorType raises DayFactorColumn too, so the shown factor refreshes
                    // whichever of the two inputs changes.
                    OnPropertyChanged("DayFactorColumn");

                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                }
            }
        }

        /// <summary>
        /// Stored under the column name IgnoreDayFactor, so the database column and the property
        /// name differ.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "IgnoreDayFactor")]
        public PositionDayFactorType DayFactorType
        {
            get => _dayFactorType;
            set
            {
                // Null becomes PositionDayFactorType.Default before the comparison, so this setter
                // never stores null, and assigning null to a position already on Default counts as
                // no change.
                if (value == null)
                {
                    value = PositionDayFactorType.Default;
                }

                if (SetPropertyField(ref _dayFactorType, value))
                {
                    OnPropertyChanged("DayFactorColumn");

                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                }
            }
        }
        #endregion

        #region Delivery Date [Derived]

        /// <summary>
        /// Fallback date for positions without their own date. If a sub-group is assigned, its
        /// own-or-inherited date is returned even when that date is null; the process date is used
        /// only when there is no sub-group, and with neither the result is null.
        /// </summary>
        public DateTime? InheritedDeliveryDate
        {
            [DebuggerStepThrough]
            get
            {
                if (PositionSubGroup != null)
                    return PositionSubGroup.OwnOrInheritedDeliveryDate;
                if (Process != null)
                    return Process.DeliveryDate;
                return null;
            }
            // The setter drops every value, so assigning this property has no effect.
            set
            {
            }
        }

        /// <summary>
        /// The own DeliveryDate wins. Only a null own date falls through, e.g. own null, no
        /// sub-group, process date set gives the process date.
        /// </summary>
        public DateTime? OwnOrInheritedDeliveryDate
        {
            [DebuggerStepThrough]
            get => DeliveryDate ?? InheritedDeliveryDate;
        }

        #endregion

        #region PriceGroup
        [StorableProperty(ColumnOverrideName = "PriceGroup")]
        public PriceGroup PriceGroup
        {
            get => _priceGroup;
            set
            {
                // Null becomes PriceGroup1, so the field never holds null after a set and null on
                // a PriceGroup1 position is no change.
                if (value == null)
                {
                    value = PriceGroup.PriceGroup1;
                }

                if (SetPropertyField(ref _priceGroup, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                }
            }
        }
        #endregion

        #region PricePresentation
        /// <summary>
        /// Unlike the price inputs, a presentation change does not clear MarkedAsCalculated, even
        /// though Total passes PricePresentation into its calculation on every read.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "PricePresentation")]
        public PricePresentation PricePresentation
        {
            get => _pricePresentation;
            set => SetPropertyField(ref _pricePresentation, value);
        }
        #endregion

        #region CalculationBase
        [StorableProperty(ColumnOverrideName = "CalculationBase")]
        public CalculationBase CalculationBase
        {
            get => _calculationBase;
            set
            {
                // A changed calculation base invalidates the stored calculation unless the
                // position is being loaded.
                if (SetPropertyField(ref _calculationBase, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                }
            }
        }
        #endregion

        #region DynamicAmount
        [StorableProperty]
        public decimal DynamicAmount
        {
            get => _dynamicAmount;
            set
            {
                if (SetPropertyField(ref _dynamicAmount, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                }
                // This runs outside the change check, so DynamicAmountColumn is notified even when
                // the assigned amount equals the current one.
                OnPropertyChanged("DynamicAmountColumn");
            }
        }
        #endregion

        #region DynamicUnit
        [StorableProperty(ColumnOverrideName = "DynamicUnit")]
        public Unit DynamicUnit
        {
            get
            {
                // Resolution order: an explicitly set unit, then the article summary's dynamic
                // unit, then the first entry of Unit.GetUnits(). The fallback is evaluated on
                // every read, even when a unit is set, and First throws InvalidOperationException
                // if the sequence is empty.
                var returnValue = Unit.GetUnits().First();
                if (_dynamicUnit != null)
                {
                    returnValue = _dynamicUnit;
                }
                else if (ArticleSummary != null && ArticleSummary.DynamicUnit != null)
                {
                    // The summary's unit is cached straight into the backing field, without
                    // SetPropertyField. Once cached, later changes to the summary's unit are no
                    // longer picked up.
                    _dynamicUnit = ArticleSummary.DynamicUnit;
                    returnValue = _dynamicUnit;
                }

                return returnValue;
            }
            set => SetPropertyField(ref _dynamicUnit, value);
        }
        #endregion

        #region Currency
        [StorableProperty(ColumnOverrideName = "Currency")]
        public Currency Currency
        {
            get => _currency;
            set
            {
                // While FreezeExchangeFactor is true, assignments are ignored without notice, so
                // the freeze must be cleared before the currency can change.
                if (!FreezeExchangeFactor)
                {
                    SetPropertyField(ref _currency, value);
                }
            }
        }
        #endregion

        #region CurrencyExchangeFactor
        [StorableProperty]
        public decimal CurrencyExchangeFactor
        {
            get => _currencyExchangeFactor;
            set
            {
                // The freeze check short-circuits, so a frozen position never even calls
                // SetPropertyField; unfrozen changes invalidate the calculation.
                if (!FreezeExchangeFactor && SetPropertyField(ref _currencyExchangeFactor, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                }
            }
        }
        #endregion

        #region FreezeExchangeFactor
        [StorableProperty]
        public bool FreezeExchangeFactor
        {
            get => _freezeExchangeFactor;
            // Toggling the freeze itself does not clear MarkedAsCalculated; it only decides
            // whether Currency and CurrencyExchangeFactor accept new values.
            set => SetPropertyField(ref _freezeExchangeFactor, value);
        }
        #endregion

        #region SinglePrice
        [StorableProperty]
        public decimal SinglePrice
        {
            get => _singlePrice;
            set
            {
                if (SetPropertyField(ref _singlePrice, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }

                    // The single price feeds the discounted and exchange prices, tax, net and
                    // gross totals and the sub-position sum, so each of those and its display
                    // column is notified.
                    OnPropertyChanged("SinglePriceDiscounted");
                    OnPropertyChanged("SinglePriceDiscountedColumn");
                    OnPropertyChanged("ExchangePrice");
                    OnPropertyChanged("ExchangePriceColumn");
                    OnPropertyChanged("TaxValue");
                    OnPropertyChanged("TaxValueColumn");
                    OnPropertyChanged("TotalNet");
                    OnPropertyChanged("TotalNetColumn");
                    OnPropertyChanged("Total");
                    OnPropertyChanged("TotalColumn");
                    OnPropertyChanged("SubtotalNetFirstDayNotDiscounted");
                    OnPropertyChanged("SinglePriceIncludingSubPositions");
                }
            }
        }

        /// <summary>
        /// Indicates whether the SinglePrice is output in documents.
        /// </summary>
        [StorableProperty]
        public bool SinglePriceArticleVisibility
        {
            get => _singlePriceArticleVisibility;
            set => SetPropertyField(ref _singlePriceArticleVisibility, value);
        }

        public string SinglePriceExportColumn
        {
            get
            {
                // The formatted single price is exported only when SinglePriceArticleVisibility is
                // set; otherwise the export cell is an empty string.
                if (SinglePriceArticleVisibility)
                    return SinglePriceColumn;
                else
                    return string.Empty;
            }
        }

        [StorableProperty]
        public bool ShowSinglePriceOnSubTotal
        {
            get => _showSinglePriceOnSubTotal;
            set => SetPropertyField(ref _showSinglePriceOnSubTotal, value);
        }

        /// <summary>
        /// Adds the sub-positions' single prices, computed by PositionController from the process's
        /// position list, to this position's own price; without a Process the list passed is null.
        /// Example: own 10 and sub-positions summing to 5 give 15. Computed on each read and never
        /// stored.
        /// </summary>
        public decimal SinglePriceIncludingSubPositions => PositionController.CalculateSubPositionsSinglePrice(Process?.Positions, this) + SinglePrice;
        #endregion

        #region DailyFlatRate
        [StorableProperty]
        public decimal DailyFlatRate
        {
            get => _dailyFlatRate;
            set
            {
                if (SetPropertyField(ref _dailyFlatRate, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }

                    // The daily flat rate feeds its discounted and exchange variants, tax and both
                    // totals, so those and their columns are notified.
                    OnPropertyChanged("DailyFlatRateColumn");
                    OnPropertyChanged("DailyFlatRateDiscount");
                    OnPropertyChanged("ExchangeDailyFlatRate");
                    OnPropertyChanged("ExchangeDailyFlatRateColumn");
                    OnPropertyChanged("TaxValue");
                    OnPropertyChanged("TaxValueColumn");
                    OnPropertyChanged("TotalNet");
                    OnPropertyChanged("TotalNetColumn");
                    OnPropertyChanged("Total");
                    OnPropertyChanged("TotalColumn");
                    OnPropertyChanged("SubtotalNetFirstDayNotDiscounted");
                }
            }
        }
        #endregion

        #region EffectiveSinglePrice
        [StorableProperty]
        public decimal? EffectiveSinglePrice
        {
            // Plain stored value; setting it does not invalidate the calculation or notify any
            // derived property.
            get => _effectiveSinglePrice;
            set => SetPropertyField(ref _effectiveSinglePrice, value);
        }
        #endregion

        #region SourceSinglePrice
        [StorableProperty]
        public decimal? SourceSinglePrice
        {
            // Like EffectiveSinglePrice, a nullable stored value with no effect on
            // MarkedAsCalculated.
            get => _sourceSinglePrice;
            set => SetPropertyField(ref _sourceSinglePrice, value);
        }
        #endregion

        #region Discount
        [StorableProperty]
        public decimal Discount
        {
            get => _discount;
            set
            {
                if (SetPropertyField(ref _discount, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }

                    // The discount applies to both the single price and the daily flat rate, so
                    // the discounted variants of both are notified before the totals.
                    OnPropertyChanged("SinglePriceDiscounted");
                    OnPropertyChanged("SinglePriceDiscountedColumn");
                    OnPropertyChanged("DailyFlatRateDiscount");

                    // Discount affects: Single price, total price, taxes
                    OnPropertyChanged("TaxValue");
                    OnPropertyChanged("TaxValueColumn");
                    OnPropertyChanged("TotalNet");
                    OnPropertyChanged("TotalNetColumn");
                    OnPropertyChanged("Total");
                    OnPropertyChanged("TotalColumn");
                    // DiscountTotal recomputes from the subtotals on read, so notifying it lets
                    // bindings pull the new difference.
                    OnPropertyChanged("DiscountTotal");
                    OnPropertyChanged("DiscountTotalColumn");
                    OnPropertyChanged("SubtotalNetFirstDayNotDiscounted");
                }
            }
        }

        [StorableProperty]
        public bool ShowDiscountOnSubTotal
        {
            get => _showDiscountOnSubTotal;
            set => SetPropertyField(ref _showDiscountOnSubTotal, value);
        }
        #endregion

        #region DiscountTotal
        [StorableProperty]
        public decimal DiscountTotal
        {
            get
            {
                // For every type except SubTotal, the value is recomputed on read as undiscounted
                // SubtotalIncludingSubPositions minus SubtotalDiscounted, e.g. 200 and 170 give
                // 30. SubTotal positions return whatever was last assigned or loaded.
                if (PositionType != PositionType.SubTotal)
                {
                    // Writing through the setter keeps the stored column current, and a read can
                    // raise a change notification when the difference has moved.
                    DiscountTotal = SubtotalIncludingSubPositions - SubtotalDiscounted;
                }

                return _discountTotal;
            }
            set => SetPropertyField(ref _discountTotal, value);
        }

        [StorableProperty]
        public bool ShowDiscountTotalOnSubTotal
        {
            get => _showDiscountTotalOnSubTotal;
            set => SetPropertyField(ref _showDiscountTotalOnSubTotal, value);
        }
        #endregion

        #region DiscountArticleVisibility
        /// <summary>
        /// Indicates whether the Discount of the Position is output in documents.
        /// </summary>
        [StorableProperty]
        public bool DiscountArticleVisibility
        {
            get => _discountArticleVisibility;
            set => SetPropertyField(ref _discountArticleVisibility, value);
        }

        public string DiscountExportColumn
        {
            get
            {
                // && binds tighter than ||, so this reads as (DiscountArticleVisibility and not
                // SubTotal) or ShowDiscountOnSubTotal; ShowDiscountOnSubTotal alone enables the
                // column for any position type.
                if (DiscountArticleVisibility && PositionType != PositionType.SubTotal || ShowDiscountOnSubTotal)
                {
                    // Even when enabled, hidden prices or a discount of zero or less give an empty
                    // string. Example: Discount 12.5 gives "12.50 %", with separators from the
                    // current culture.
                    if (!PricesAreHidden && Discount > 0)
                    {
                        return Discount.ToString("N2") + " %";
                    }
                }

                return "";
            }
        }

        public string DiscountTotalExportColumn
        {
            get
            {
                // No visibility flag or PricesAreHidden check applies here; only a positive total
                // is shown, e.g. 30 gives "30.00". Reading DiscountTotal recalculates it first for
                // non-SubTotal positions.
                if (!PositionType.In(PositionType.SubTotal) || ShowDiscountTotalOnSubTotal)
                {
                    if (DiscountTotal > 0)
                    {
                        return DiscountTotal.ToString("N2");
                    }
                }

                return "";
            }
        }
        #endregion

        #region Skonto
        [StorableProperty]
        public bool Skonto
        {
            get => _skonto;
            set => SetPropertyField(ref _skonto, value);
        }
        #endregion

        #region Tax
        [StorableProperty(ColumnOverrideName = "TaxCopyHashcode")]
        public PositionTaxCopy Tax
        {
            get
            {
                // Creates an empty PositionTaxCopy on first read, so callers, and SetTax in
                // particular, never get null. The copy is stored by reference under the column
                // TaxCopyHashcode.
                if (_tax == null)
                {
                    _tax = new PositionTaxCopy();
                }

                return _tax;
            }
            set => SetPropertyField(ref _tax, value);
        }

        /// <summary>
        /// Copies the given tax onto this position's tax copy. A null argument copies a newly
        /// created Tax instead, and suppressTranslationCopy is passed through to Copy.
        /// </summary>
        public void SetTax(Tax tax, bool suppressTranslationCopy = false)
        {
            var positionTaxCopy = Tax;
            (tax ?? new Storable.Tax()).Copy(ref positionTaxCopy, suppressTranslationCopy);

            // Copy the source hashcode from the copy of the tax:
            if (tax is IArchiveCopy archiveCopyTax)
            {
                // For an archive copy, SourceHashcode is taken from the copy's own source, so it
                // points past the archive copy to its source; for other taxes it is their
                // Hashcode, and null when tax is null.
                Tax.SourceHashcode = archiveCopyTax.SourceHashcode;
            }
            else
            {
                Tax.SourceHashcode = tax?.Hashcode;
            }

            // Copy changes the tax copy without going through the Tax setter, so a copy that is
            // not yet stored is flagged dirty by hand to make sure it is saved with the position.
            if (!Tax.IsStored)
            {
                SetDirty(nameof(Tax), true);
            }
        }
        #endregion

        #region PacklistNetValue
        [StorableProperty]
        public decimal PacklistNetValue
        {
            get => _packlistNetValue;
            set => SetPropertyField(ref _packlistNetValue, value);
        }
        #endregion
        #endregion

        #region Purchasing

        /// <summary>
        /// Each purchasing and margin input here with the change check clears MarkedAsCalculated
        /// when it really changes outside of loading; PurchasingPriceSyncToOrder,
        /// PurchaseQuantityEqualsSalesQuantity and TotalNetIncomeValue do not.
        /// </summary>
        [StorableProperty]
        public decimal PurchasingPriceNormalized
        {
            get => _purchasingPriceNormalized;
            set
            {
                if (SetPropertyField(ref _purchasingPriceNormalized, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                }
            }
        }

        [StorableProperty]
        public decimal ConnectedOrderCostNormalized
        {
            get => _connectedOrderCostNormalized;
            set
            {
                if (SetPropertyField(ref _connectedOrderCostNormalized, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                }
            }
        }

        [StorableProperty]
        public decimal PurchasingPriceDayFactor
        {
            get => _purchasingPriceDayFactor;
            set
            {
                if (SetPropertyField(ref _purchasingPriceDayFactor, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                }
            }
        }

        [StorableProperty]
        public bool PurchasingPriceSyncToOrder
        {
            get => _purchasingPriceSyncToOrder;
            set => SetPropertyField(ref _purchasingPriceSyncToOrder, value);
        }

        [StorableProperty]
        public decimal PurchasingAmount
        {
            get => _purchasingAmount;
            set
            {
                if (SetPropertyField(ref _purchasingAmount, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                }
            }
        }

        public string PurchasingAmountColumn
        {
            get
            {
                // Helper positions show an empty purchasing amount; all others show it with two
                // decimals.
                if (IsHelperPosition)
                {
                    return "";
                }

                return PurchasingAmount.ToString("N2");
            }
        }

        [StorableProperty]
        public bool PurchaseQuantityEqualsSalesQuantity
        {
            get => _purchaseQuantityEqualsSalesQuantity;
            set => SetPropertyField(ref _purchaseQuantityEqualsSalesQuantity, value);
        }

        /// <summary>
        /// Switching target-margin use invalidates the calculation just like a change to the margin
        /// value itself.
        /// </summary>
        [StorableProperty]
        public bool UseTargetMargin
        {
            get => _useTargetMargin;
            set
            {
                if (SetPropertyField(ref _useTargetMargin, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                }
            }
        }

        [StorableProperty]
        public decimal TargetMargin
        {
            get => _targetMargin;
            set
            {
                if (SetPropertyField(ref _targetMargin, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                }
            }
        }

        [StorableProperty]
        public decimal TotalNetIncomeValue
        {
            get => _totalNetIncomeValue;
            // Stored as given; setting it never invalidates the calculation.
            set => SetPropertyField(ref _totalNetIncomeValue, value);
        }
        #endregion

        #region TotalPrecalculated
        /// <summary>
        /// Precalculated total NET summarized over all phases (value AFTER taxes).
        /// </summary>
        [StorableProperty(ColumnOverrideName = "TotalPrecalculated")]
        public decimal Total
        {
            get
            {
                // Each read recomputes the gross total from the discounted subtotal, tax value,
                // presentation, charged state and optional flag, and stores it through the setter.
                // The persisted TotalPrecalculated column therefore holds the value from the last
                // read, not from the last input change.
                Total = CalculateTotalValueGross(SubtotalDiscounted, TaxValue, PricePresentation, IsChargedEffective, OptionalPosition);
                return _totalPrecalculated;
            }
            set => SetPropertyField(ref _totalPrecalculated, value);
        }
        #endregion

        #region Planned installation date
        [StorableProperty]
        public DateTime? PlannedInstallationDate
        {
            get => _plannedInstallationDate;
            set => SetPropertyField(ref _plannedInstallationDate, value);
        }

        [StorableProperty]
        public DateTime? SuggestedPlannedInstallationDate
        {
            get => _suggestedPlannedInstallationDate;
            // Kept apart from PlannedInstallationDate; setting one never changes the other.
            set => SetPropertyField(ref _suggestedPlannedInstallationDate, value);
        }

        /// <summary>
        /// Identifies the process from which the suggested date was set.
        /// </summary>
        [StorableProperty]
        public string PlannedInstallationDateSuggestedByHashcode
        {
            get => _plannedInstallationDateSuggestedByHashcode;
            set => SetPropertyField(ref _plannedInstallationDateSuggestedByHashcode, value);
        }
        #endregion

        #region TemporaryArticles
        /// <summary>
        /// Carries no StorableProperty attribute, unlike the stored fields, and stays null until
        /// assigned.
        /// </summary>
        public List<Storable.ArticleInstance> TemporaryArticles { get; set; }
        #endregion

        #region RemovedTemporaryArticles
        /// <summary>
        /// Also has no StorableProperty attribute and is null until assigned.
        /// </summary>
        public List<Storable.ArticleInstance> RemovedTemporaryArticles { get; set; }
        #endregion
        #endregion

        #region Links

        #region Supply
        [StorableProperty]
        public string SupplyHashcode
        {
            get => _supplyHashcode;
            // Assigning this directly does not touch the Supply object, so the two can differ
            // until Supply is set again.
            set => SetPropertyField(ref _supplyHashcode, value);
        }

        [StorableProperty]
        public Supply Supply
        {
            get => _supply;
            set
            {
                // The hashcode is set again on every assignment, even when SetPropertyField
                // reports no change; null clears it.
                SetPropertyField(ref _supply, value);
                if (_supply != null)
                {
                    SupplyHashcode = _supply.Hashcode;
                }
                else
                {
                    SupplyHashcode = null;
                }
            }
        }
        #endregion

        #region Document
        [StorableProperty]
        public string DocumentIdentifier
        {
            get => _documentIdentifier;
            set => SetPropertyField(ref _documentIdentifier, value);
        }

        [StorableProperty]
        public DateTime? DocumentDate
        {
            get => _documentDate;
            set => SetPropertyField(ref _documentDate, value);
        }

        [StorableProperty]
        public string DocumentHashcode
        {
            get => _documentHashcode;
            set => SetPropertyField(ref _documentHashcode, value);
        }

        /// <summary>
        /// Has no StorableProperty attribute, so the link is kept through DocumentHashcode.
        /// </summary>
        public Document Document
        {
            get => _document;
            set
            {
                SetPropertyField(ref _document, value);
                // A document with a null or empty Hashcode clears DocumentHashcode just as
                // unassigning the document does.
                if (_document != null && !string.IsNullOrEmpty(_document.Hashcode))
                {
                    DocumentHashcode = _document.Hashcode;
                }
                else
                {
                    DocumentHashcode = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Plain lists without StorableProperty, null until assigned.
        /// </summary>
        public List<Document> Documents { get; set; }
        public List<Document> RemovedDocuments { get; set; }

        [StorableProperty]
        public string DirectoryDocumentPath
        {
            get => _directoryDocumentPath;
            set => SetPropertyField(ref _directoryDocumentPath, value);
        }

        #region Invoice
        /// <summary>
        /// Invoice date, number and position are plain stored values with no effect on the
        /// calculation.
        /// </summary>
        [StorableProperty]
        public DateTime? InvoiceDate
        {
            get => _invoiceDate;
            set => SetPropertyField(ref _invoiceDate, value);
        }

        [StorableProperty]
        public string InvoiceNumber
        {
            get => _invoiceNumber;
            set => SetPropertyField(ref _invoiceNumber, value);
        }

        [StorableProperty]
        public string InvoicePosition
        {
            get => _invoicePosition;
            set => SetPropertyField(ref _invoicePosition, value);
        }
        #endregion
        #endregion

        #region Flags

        #region Various Flags
        /// <summary>
        /// The flags below are plain stored values; none of them clears MarkedAsCalculated.
        /// </summary>
        [StorableProperty]
        public bool UseTransportInsurance
        {
            get => _useTransportInsurance;
            set => SetPropertyField(ref _useTransportInsurance, value);
        }

        [StorableProperty]
        public bool IsDirectDelivery
        {
            get => _isDirectDelivery;
            set => SetPropertyField(ref _isDirectDelivery, value);
        }

        [StorableProperty]
        public bool IsSecondHand
        {
            get => _isSecondHand;
            set => SetPropertyField(ref _isSecondHand, value);
        }

        [StorableProperty]
        public bool IsHighlighted
        {
            get => _isHighlighted;
            set => SetPropertyField(ref _isHighlighted, value);
        }

        [StorableProperty]
        public string HighlightInfo
        {
            get => _highlightInfo;
            set => SetPropertyField(ref _highlightInfo, value);
        }
        
        [StorableProperty]
        public bool IgnoreForDispo
        {
            get => _ignoreForDispo;
            set => SetPropertyField(ref _ignoreForDispo, value);
        }

        [StorableProperty]
        public bool IgnoreForDelivery
        {
            get => _ignoreForDelivery;
            set => SetPropertyField(ref _ignoreForDelivery, value);
        }
        #endregion

        #region Weights
        [StorableProperty]
        public bool IgnoreWeights
        {
            // Setting this flag leaves the stored NetWeight and GrossWeight unchanged.
            get => _ignoreWeights;
            set => SetPropertyField(ref _ignoreWeights, value);
        }
        
        [StorableProperty]
        public decimal NetWeight
        {
            get => _netWeight;
            set => SetPropertyField(ref _netWeight, value);
        }
        
        [StorableProperty]
        public decimal GrossWeight
        {
            get => _grossWeight;
            set => SetPropertyField(ref _grossWeight, value);
        }
        #endregion

        #region Volumes
        [StorableProperty]
        public bool IgnoreVolumes
        {
            // Setting this flag leaves the stored NetVolume and GrossVolume unchanged.
            get => _ignoreVolumes;
            set => SetPropertyField(ref _ignoreVolumes, value);
        }

        [StorableProperty]
        public decimal NetVolume
        {
            get => _netVolume;
            set => SetPropertyField(ref _netVolume, value);
        }

        [StorableProperty]
        public decimal GrossVolume
        {
            get => _grossVolume;
            set => SetPropertyField(ref _grossVolume, value);
        }
        #endregion
        
        #region Position Connections
        // Spot in which this position is a follow up.
        [StorableProperty]
        public bool HasForwardFollowUpConnection
        {
            get
            {
                // With a follow-up node network on the process, the flag is computed as any
                // non-deleted connection whose Node1 is this position and cached straight into the
                // field. Without a network, the last cached or loaded value is returned.
                if (Process != null && Process.FollowUpPositionNodeNetwork != null)
                {
                    return _hasForwardFollowUpConnection = Process.FollowUpPositionNodeNetwork.NodeConnections.Any(c => c.Node1 == this && !c.IsDeleted);
                }
                else
                {
                    return _hasForwardFollowUpConnection;
                }
            }
            set => SetPropertyField(ref _hasForwardFollowUpConnection, value);
        }

        // Spot which follows up this spot.
        [StorableProperty]
        public bool HasBackwardFollowUpConnection
        {
            get
            {
                if (Process != null && Process.FollowUpPositionNodeNetwork != null)
                {
                    // Same scheme as the forward flag, but matching connections whose Node2 is
                    // this position.
                    return _hasBackwardFollowUpConnection = Process.FollowUpPositionNodeNetwork.NodeConnections.Any(c => c.Node2 == this && !c.IsDeleted);
                }
                else
                {
                    return _hasBackwardFollowUpConnection;
                }
            }
            set => SetPropertyField(ref _hasBackwardFollowUpConnection, value);
        }
        #endregion
        
        #endregion

        #region Behaviour

        #region OptionalPosition
        [StorableProperty]
        public bool OptionalPosition
        {
            get
            {
                // A position whose price is added to its base position never counts as optional.
                // The stored flag is kept and shows again once AddPriceToBasePosition is cleared.
                if (AddPriceToBasePosition)
                {
                    return false;
                }

                return _optionalPosition;
            }
            set
            {
                // Notifies on a change of the stored flag even while AddPriceToBasePosition keeps
                // the getter at false. Unlike the price inputs, it does not clear
                // MarkedAsCalculated.
                if (SetPropertyField(ref _optionalPosition, value))
                {
                    OnPropertyChanged("SinglePriceDiscounted");
                    OnPropertyChanged("ExchangePrice");
                    OnPropertyChanged("ExchangePriceColumn");
                    OnPropertyChanged("TaxValue");
                    OnPropertyChanged("TotalNet");
                    OnPropertyChanged("Total");
                    OnPropertyChanged("SinglePriceDiscountedColumn");
                    OnPropertyChanged("DailyFlatRateColumn");
                    OnPropertyChanged("DailyFlatRateDiscount");
                    OnPropertyChanged("ExchangeDailyFlatRate");
                    OnPropertyChanged("ExchangeDailyFlatRateColumn");
                    OnPropertyChanged("SubtotalNetFirstDayNotDiscounted");
                }
            }
        }
        #endregion

        #region ScanRequired
        /// <summary>
        /// Indicates whether the position requires the subsequent scanning of data codes, e.g.
        /// for the delivery variant.
        /// </summary>
        [StorableProperty]
        public bool ScanRequired
        {
            get => _scanRequired;
            set => SetPropertyField(ref _scanRequired, value);
        }
        #endregion

        #region RelatedToPosition

        #region Pricing
        [StorableProperty]
        public bool AddPriceToBasePosition
        {
            get => _addPriceToBasePosition;
            set
            {
                // A real change invalidates the calculation; it also changes what OptionalPosition
                // returns, though no notification for OptionalPosition is raised here.
                if (SetPropertyField(ref _addPriceToBasePosition, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                }
            }
        }

        [StorableProperty]
        public bool MultiplyPriceByBasePositionAmount
        {
            get => _multiplyPriceByBasePositionAmount;
            set
            {
                // A real change to this flag invalidates the calculation unless the position is
                // loading.
                if (SetPropertyField(ref _multiplyPriceByBasePositionAmount, value))
                {
                    if (!DataCollection.CurrentInstance.GenericStorableController.IsLoading(this))
                    {
                        MarkedAsCalculated = false;
                    }
                }
            }
        }
        #endregion

        #region OnSitePurchasing
        [StorableProperty]
        public bool OnSitePurchasing
        {
            // Stored value only; setting it neither notifies dependents nor invalidates the
            // calculation.
            get => _onSitePurchasing;
            set => SetPropertyField(ref _onSitePurchasing, value);
        }
        #endregion

        #endregion
        #endregion
    }
}
