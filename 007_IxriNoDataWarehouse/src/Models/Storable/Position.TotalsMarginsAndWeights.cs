/*
 * Computes a position's derived money, margin, weight and volume figures and formats them as grid
 * column strings, gated by position type and the current user's price-reading right. Some getters
 * write back: reading TotalNet or CalculatedMargeTotal recomputes the value and stores it through
 * its setter, so the persisted precalculated columns hold whatever the latest read produced.
 * Margin figures start from TotalNetNormalized, the net total converted to the target currency,
 * and subtract either a purchasing total or ConnectedCost. The file also holds approval and
 * ordering gates, kickback fields, a reflection-based translation check, and lookup of the source
 * position and process along a chain of linked positions, with lazy caches for both. The static
 * Configuration is shared by every instance and read by the rights checks and date formatting.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Export;
using System;
using System.Diagnostics;
using static IxriNo.DataWarehouse.Models.Storable.Process;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Core.Storing;
using IxriNo.Core.Synchronization.Models;
using System.Linq;
using System.Reflection;
using static IxriNo.DataWarehouse.Models.Storable.Project;
using IxriNo.Core.Models;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Position : StorableBase, IExportable, IOrderable, ISimpleHighlightable
    {
        #region Prices Calulation
        /// <summary>
        /// Tax on the first-day subtotal only. The subtotal is rebuilt from price, flat rate,
        /// billing type, amounts, rental scale and day factor, then passed to CalculateTaxValue. It
        /// is zero when no Tax is assigned.
        /// </summary>
        public decimal SubtotalFirstDayTaxValue 
        {
            get
            {
                var value = default(decimal);
                // Without a Tax object there is nothing to apply, so the result stays at the
                // default of zero rather than calling the calculation.
                if (this.Tax != null)
                {
                    value = CalculateTaxValue(CalculateSubtotalFirstDay(ExchangePrice, ExchangeDailyFlatRate, BillingType, ChargedAmount, DynamicAmount, RentalScale, WorkingDays, DayFactorType, IsChargedEffective, OptionalPosition, PositionType), PricePresentation, this.Tax, IsChargedEffective, OptionalPosition);
                }
                return value;
            }
        }

        /// <summary>
        /// Same tax calculation as the first-day variant, but applied to the full Subtotal rather
        /// than a recomputed first-day amount. It is zero when Tax is null.
        /// </summary>
        public decimal SubtotalTaxValue
        {
            get
            {
                var value = default(decimal);
                if (this.Tax != null)
                {
                    value = CalculateTaxValue(Subtotal, PricePresentation, Tax, IsChargedEffective, OptionalPosition);
                }
                return value;
            }
        }

        /// <summary>
        /// The stored column is named TotalNetPrecalculated. Every read recomputes the value and
        /// stores it, so the persisted column is only as current as the last time the getter ran.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "TotalNetPrecalculated")]
        public decimal TotalNet 
        {
            get
            {
                // Assigning through the property setter rather than the field sends the fresh
                // value through SetPropertyField before it is returned.
                TotalNet = CalculateTotalValueNet(SubtotalDiscounted, TaxValue, PricePresentation, IsChargedEffective, OptionalPosition);
                // Refreshes the evaluation snapshot at the same moment, so both precalculated
                // columns are produced by the same read.
                TotalNetEvaluationPrecalculated = SubtotalDiscountedNotCumulated2;
                return _totalNetPrecalculated;
            }
            set
            {
                SetPropertyField(ref _totalNetPrecalculated, value);
            }
        }

        /// <summary>
        /// Has no calculation of its own. Its value is only refreshed as a side effect of reading
        /// TotalNet.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "TotalNetEvaluationPrecalculated")]
        public decimal TotalNetEvaluationPrecalculated 
        { 
            get
            {
                return _totalNetEvaluationPrecalculated;
            }
            set
            {
                SetPropertyField(ref _totalNetEvaluationPrecalculated, value);
            }
        }

        /// <summary>
        /// Persisted switch that decides whether TotalNetExportColumn exposes the net total text or
        /// an empty string.
        /// </summary>
        [StorableProperty]
        public bool TotalNetArticleVisibility
        {
            get
            {
                return _totalNetArticleVisibility;
            }
            set
            {
                SetPropertyField(ref _totalNetArticleVisibility, value);
            }
        }

        /// <summary>
        /// Export text for the net total. It returns TotalNetColumn when TotalNetArticleVisibility
        /// is set and an empty string otherwise, so hidden totals export as blank cells rather than
        /// zero.
        /// </summary>
        public string TotalNetExportColumn
        {
            get
            {
                if (TotalNetArticleVisibility)
                {
                    return TotalNetColumn;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// TotalNet converted from the position's Currency into TargetCurrency using the process's
        /// exchange data. Both margin calculations divide by or subtract from this value.
        /// </summary>
        public decimal TotalNetNormalized
        {
            get => CalculationController.CalculateExchangePrice(TotalNet, Currency, TargetCurrency, ProcessHashcode);
        }

        /// <summary>
        /// Adds the add-price value of this position's sub-positions, taken from the owning
        /// process's position list, to TotalNet. When Process is null the null list is handed to
        /// the controller.
        /// </summary>
        public decimal TotalNetIncludingSubPositionsForSubtotalCalculation
        {
            get => PositionController.CalculateNetAddPriceValueForSubPositions(Process?.Positions, this, false) + TotalNet;
        }
        #endregion

        #region Purchasing Total Price Calculation
        /// <summary>
        /// Purchasing total in the normalized currency. Flat rate and billing type are fixed (0 and
        /// Normal), the amount is PurchasingAmount, and the day factor is forced to
        /// PurchasingPriceDayFactor through OverrideDayFactor.
        /// </summary>
        public decimal PurchasingPriceNormalizedTotal
        {
            get 
            {
                // Passed where the first-day variant passes DynamicAmount, so DynamicAmount has no
                // effect on this total.
                var dailyFlatRate = 1;
            
                return CalculateSubtotal(PurchasingPriceNormalized, 0, BillingType.Normal, PurchasingAmount, dailyFlatRate, WorkingDays, PurchasingPriceDayFactor, PositionDayFactorType.OverrideDayFactor, PurchasingPriceDayFactor, true, OptionalPosition, PositionType);
            } 
        }
        /// <summary>
        /// Same call as PurchasingPriceNormalizedTotal, but with DynamicAmount in place of the
        /// constant 1 and a literal 1 in place of the second PurchasingPriceDayFactor argument.
        /// </summary>
        public decimal PurchasingPriceFirstDayNormalizedTotal
        {
            get
            {
                return CalculateSubtotal(PurchasingPriceNormalized, 0, BillingType.Normal, PurchasingAmount, DynamicAmount, WorkingDays, PurchasingPriceDayFactor, PositionDayFactorType.OverrideDayFactor, 1, true, OptionalPosition, PositionType);
            }
        }
        #endregion

        #region Calculated Marge Total

        /// <summary>
        /// Stored as CalculatedMargeTotalPrecalculated. Like TotalNet, reading it recomputes the
        /// margin and writes it back through the setter.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "CalculatedMargeTotalPrecalculated")]
        public decimal CalculatedMargeTotal
        {
            get
            {
                var value = default(decimal);
                // Example: a normalized net total of 500 and a purchasing total of 320 give 180. A
                // purchasing total above the net total gives a negative margin.
                value = TotalNetNormalized - PurchasingPriceNormalizedTotal;
                CalculatedMargeTotal = value;
                return value;
            }
            set
            {
                SetPropertyField(ref _calculatedMargeTotal, value);
            }
        }
        #endregion

        #region Position Calculation Columns
        /// <summary>
        /// Grid text for the purchase-price margin. Valuable types with the READ_PRICES right on
        /// PROCESS get two-decimal formatting. Subtotals and rows without the right get an empty
        /// string. Line rows get LINE_COLUMN_CONTENT with no rights check.
        /// </summary>
        public string CalculatedMargeTotalColumn
        {
            get
            {
                var content = string.Empty;
                // The rights check runs once per branch, so a valuable position read by a user
                // without READ_PRICES falls through to the Line test and then to the empty
                // default.
                if (PositionType.IsValueableType(PositionType)
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, AccessArea.PROCESS, AccessRight.READ_PRICES))
                {
                    content = CalculatedMargeTotal.ToString("N2");
                }
                else if (PositionType == PositionType.SubTotal
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, AccessArea.PROCESS, AccessRight.READ_PRICES))
                {
                    content = string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    content = LINE_COLUMN_CONTENT;
                }
                return content;
            }
        }
        
        /// <summary>
        /// Same type and rights gating as CalculatedMargeTotalColumn, showing the unit purchasing
        /// price instead of a total.
        /// </summary>
        public string PurchasingPriceNormalizedColumn
        {
            get
            {
                var content = string.Empty;
                if (PositionType.IsValueableType(PositionType)
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, AccessArea.PROCESS, AccessRight.READ_PRICES))
                {
                    content = PurchasingPriceNormalized.ToString("N2");
                }
                else if (PositionType == PositionType.SubTotal
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, AccessArea.PROCESS, AccessRight.READ_PRICES))
                {
                    content = string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    content = LINE_COLUMN_CONTENT;
                }
                return content;
            }
        }
        
        /// <summary>
        /// Same gating again, showing the purchasing total from PurchasingPriceNormalizedTotal.
        /// </summary>
        public string PurchasingPriceNormalizedTotalColumn
        {
            get
            {
                var content = string.Empty;
                if (PositionType.IsValueableType(PositionType)
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, AccessArea.PROCESS, AccessRight.READ_PRICES))
                {
                    content = PurchasingPriceNormalizedTotal.ToString("N2");
                }
                else if (PositionType == PositionType.SubTotal
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, AccessArea.PROCESS, AccessRight.READ_PRICES))
                {
                    content = string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    content = LINE_COLUMN_CONTENT;
                }
                return content;
            }
        }

        /// <summary>
        /// Margin as a percentage of the normalized net total, based on purchasing cost.
        /// </summary>
        public decimal CalculatedMargePercentage
        {
            get
            {
                decimal value = 0;
                // Guards the division: a zero or negative net total yields 0 instead of dividing
                // by zero or giving a misleading ratio.
                if (TotalNetNormalized > 0)
                {
                    // Example: a purchasing total of 320 over a net total of 500 gives (1 - 0.64)
                    // * 100 = 36.
                    value = (1 - (PurchasingPriceNormalizedTotal / TotalNetNormalized)) * 100;
                }
                return value;
            }
        }

        public string CalculatedMargePercentageColumn
        {
            get
            {
                var content = string.Empty;
                if (PositionType.IsValueableType(PositionType)
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, AccessArea.PROCESS, AccessRight.READ_PRICES))
                {
                    // N5 gives five decimals, so 36 is shown as 36.00000% with the current
                    // culture's separators.
                    content = $"{CalculatedMargePercentage.ToString("N5")}%";
                }
                else if (PositionType == PositionType.SubTotal
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, AccessArea.PROCESS, AccessRight.READ_PRICES))
                {
                    content = string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    content = LINE_COLUMN_CONTENT;
                }
                return content;
            }
        }
        #endregion

        #region Calculated Marge
        /// <summary>
        /// Margin against ConnectedCost rather than the purchasing price. Example: 500 net and 400
        /// connected cost give 100.
        /// </summary>
        public decimal MargeTotal
        {
            get => TotalNetNormalized - ConnectedCost;
        }
        /// <summary>
        /// Uses the same type and rights gating as the other margin columns, formatted with two
        /// decimals.
        /// </summary>
        public string MargeTotalColumn
        {
            get
            {
                string content = string.Empty;
                if (PositionType.IsValueableType(PositionType)
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, AccessArea.PROCESS, AccessRight.READ_PRICES))
                {
                    content = MargeTotal.ToString("N2");
                }
                else if (PositionType == PositionType.SubTotal
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, AccessArea.PROCESS, AccessRight.READ_PRICES))
                {
                    content = string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    content = LINE_COLUMN_CONTENT;
                }
                return content;
            }
        }
        #endregion

        #region Marge Columns
        /// <summary>
        /// Percentage counterpart of MargeTotal, using the same positive-total guard. Example: 400
        /// connected cost over 500 net gives 20.
        /// </summary>
        public decimal MargePercentage
        {
            get 
            {
                decimal value = 0;
                if (TotalNetNormalized > 0)
                {
                    value = (1 - (ConnectedCost / TotalNetNormalized)) * 100;
                }
                return value;
            }
        }

        public string MargePercentageColumn
        {
            get
            {
                var content = string.Empty;
                if (PositionType.IsValueableType(PositionType)
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, AccessArea.PROCESS, AccessRight.READ_PRICES))
                {
                    content = $"{MargePercentage.ToString("N5")}%";
                }
                else if (PositionType == PositionType.SubTotal
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, AccessArea.PROCESS, AccessRight.READ_PRICES))
                {
                    content = string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    content = LINE_COLUMN_CONTENT;
                }
                return content;
            }
        }

        /// <summary>
        /// True only when a suggester hashcode is present and a suggested date is set. Either one
        /// alone gives false.
        /// </summary>
        public bool HasPlannedInstallationDateSuggested
        {
            get
            {
                var value = false;
                if (!string.IsNullOrEmpty(PlannedInstallationDateSuggestedByHashcode))
                {
                    if (SuggestedPlannedInstallationDate.HasValue)
                    {
                        value = true;
                    }
                }
                return value;
            }
        }
        #endregion

        #region Weights
        /// <summary>
        /// Net weight times ChargedAmount. It is zero when IgnoreWeights is set.
        /// </summary>
        public decimal TotalNetWeight
        {
            get
            {
                decimal value = 0;
                if (!IgnoreWeights)
                {
                    value = NetWeight * ChargedAmount;
                }
                // Rounding applies in both cases and uses the decimal default of rounding half to
                // even. Example: 0.125 times 3 is 0.375, which becomes 0.38.
                value = Math.Round(value, 2);
                return value;
            }
        }

        /// <summary>
        /// Shown only for Article, SupplyArticle and Service rows, with no rights check. N5 pads
        /// the already two-decimal weight with trailing zeros.
        /// </summary>
        public string TotalNetWeightColumn
        {
            get
            {
                var content = string.Empty;
                if (PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
                {
                    content =  TotalNetWeight.ToString("N5");
                }
                else if (PositionType == PositionType.Line)
                {
                    content = LINE_COLUMN_CONTENT;
                }
                return content;
            }
        }

        /// <summary>
        /// Gross counterpart of TotalNetWeight, with the same IgnoreWeights rule and two-decimal
        /// rounding.
        /// </summary>
        public decimal TotalGrossWeight
        {
            get
            {
                decimal value = 0;
                if (!IgnoreWeights)
                {
                    value = GrossWeight * ChargedAmount;
                }
                value = Math.Round(value, 2);
                return value;
            }
        }

        /// <summary>
        /// Same type gating as TotalNetWeightColumn.
        /// </summary>
        public string TotalGrossWeightColumn
        {
            get
            {
                var content = string.Empty;
                if (PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
                {
                    content = TotalGrossWeight.ToString("N5");
                }
                else if (PositionType == PositionType.Line)
                {
                    content = LINE_COLUMN_CONTENT;
                }
                return content;
            }
        }

        /// <summary>
        /// Name, followed by the count of assigned articles against the charged amount once an
        /// article list exists. Example: Crate (3 / 5). N0 rounds a fractional ChargedAmount to a
        /// whole number for display.
        /// </summary>
        public string DisposalName
        {
            get
            {
                var disposalName = Name;
                if (Articles != null)
                {
                    disposalName = $"{disposalName} ({Articles.Count.ToString("N0")} / {ChargedAmount.ToString("N0")})";
                }
                return disposalName;
            }
        }
        #endregion

        #region Volumes
        /// <summary>
        /// Net volume times ChargedAmount, zero when IgnoreVolumes is set. Unlike the weights, it
        /// is not rounded.
        /// </summary>
        public decimal TotalNetVolume
        {
            get
            {
                decimal value = 0;
                if (!IgnoreVolumes)
                {
                    value = NetVolume * ChargedAmount;
                }
                return value;
            }
        }

        /// <summary>
        /// Same Article, SupplyArticle and Service gating as the weight columns.
        /// </summary>
        public string TotalNetVolumeColumn
        {
            get
            {
                var content = string.Empty;
                if (PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
                {
                    content = TotalNetVolume.ToString("N5");
                }
                else if (PositionType == PositionType.Line)
                {
                    content = LINE_COLUMN_CONTENT;
                }
                return content;
            }
        }

        /// <summary>
        /// Gross counterpart of TotalNetVolume, also left unrounded.
        /// </summary>
        public decimal TotalGrossVolume
        {
            get
            {
                decimal value = 0;
                if (!IgnoreVolumes)
                {
                    value = GrossVolume * ChargedAmount;
                }
                return value;
            }
        }

        /// <summary>
        /// Same type gating as TotalNetVolumeColumn.
        /// </summary>
        public string TotalGrossVolumeColumn
        {
            get
            {
                var content = string.Empty;
                if (PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
                {
                    content = TotalGrossVolume.ToString("N5");
                }
                else if (PositionType == PositionType.Line)
                {
                    content = LINE_COLUMN_CONTENT;
                }
                return content;
            }
        }
        #endregion

        #region Translation
        /// <summary>
        /// Uses reflection to pair every public instance property ending in Translated with the
        /// property of the same name without that suffix. It reports false as soon as a source has
        /// text while its translation is empty or whitespace. With no such pairs, it stays true.
        /// </summary>
        public bool IsFullyTranslated
        {
            get
            {
                var value = true;
                var searchedPropertyEndingName = "Translated";

                var existingPropertyInfos = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).ToList();
                foreach (var propertyInfo in existingPropertyInfos)
                {
                    var propertyInfoName = propertyInfo.Name;
                    // Names containing Formatted are skipped, so formatted display variants are
                    // not treated as translations.
                    if (propertyInfoName.EndsWith(searchedPropertyEndingName) && !propertyInfoName.Contains("Formatted"))
                    {
                        // Replace removes every occurrence of the suffix. Example: NameTranslated
                        // maps to Name, and a property with no matching base name is ignored.
                        var propertyOriginalName = propertyInfoName.Replace(searchedPropertyEndingName, "");
                        var targetPropertyInfo = existingPropertyInfos.FirstOrDefault(p => p.Name == propertyOriginalName);
                        if (targetPropertyInfo != null)
                        {
                            // Both values are compared as strings through ToString, so any
                            // property type works. A null value counts as empty.
                            var targetValue = targetPropertyInfo.GetValue(this)?.ToString();
                            var translatedValue = propertyInfo.GetValue(this)?.ToString();

                            // A missing translation only matters when the source has content. An
                            // empty source with an empty translation still counts as translated.
                            if (!string.IsNullOrWhiteSpace(targetValue) && string.IsNullOrWhiteSpace(translatedValue))
                            {
                                value = false;
                                break;
                            }
                        }
                    }
                }

                return value;
            }
        }
        #endregion

        #region Optional Position
        /// <summary>
        /// Label for the optional or base state. It is empty for helper positions and positions
        /// without a process. Optional positions get the translated OptionalPosition text in the
        /// current UI language.
        /// </summary>
        public string OptionalPositionColumn 
        {
            get
            {
                var content = string.Empty;
                if (!IsHelperPosition && Process != null)
                {
                    if (OptionalPosition)
                    {
                        content = DataCollection.CurrentInstance.Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, TranslationConstants.OptionalPosition);
                    }
                    else
                    {
                        // Base positions are only labelled outside charter and purchase processes.
                        // In those two process types the text stays empty.
                        if (Process.ProcessType != ProcessType.CharterProcess && Process.ProcessType != ProcessType.PurchaseProcess)
                        {
                            content = DataCollection.CurrentInstance.Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, TranslationConstants.BasePosition);
                        }
                    }
                }
                return content;
            }
        }
        #endregion
        #region Position Calculation Controlling properties
        /// <summary>
        /// Plain value with change handling through SetPropertyField. It carries no
        /// StorableProperty attribute here.
        /// </summary>
        public decimal OverrideWeight
        {
            get
            {
                return _overrideWeight;
            }
            set
            {
                SetPropertyField(ref _overrideWeight, value);
            }

        }
        /// <summary>
        /// Holds the raw ReleaseStatus value behind the technical check, set through
        /// SetPropertyField.
        /// </summary>
        public ReleaseStatus IsCheckedTechnicallyDatabaseValue
        {
            get
            {
                return _isCheckedTechnicallyDatabaseValue;
            }
            set
            {
                SetPropertyField(ref _isCheckedTechnicallyDatabaseValue, value);
            }
        }

        /// <summary>
        /// Derived from IsCheckedFinancially equalling Approval. The setter discards any value, so
        /// the result always follows the underlying status.
        /// </summary>
        public bool IsCheckedFinanciallyBool
        {
            get
            {
                return IsCheckedFinancially == ReleaseStatus.Approval;
            }
            set
            {
            }
        }

        /// <summary>
        /// Always true. Assignments are ignored.
        /// </summary>
        public bool CanSetIsHighlighted
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// A financial check needs a position that is not a planned order, a technical check that
        /// is already approved, and the CHECKFINANCIALLY right on this process. The technical
        /// approval therefore has to come first.
        /// </summary>
        public bool CanSetCheckedFinancially
        {
            get
            {
                return !IsPlannedOrder && IsCheckedTechnicallyBool && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser, Process, UserRightContainer.Process, AccessRight.CHECKFINANCIALLY);
            }
        }

        public bool IsCheckedTechnicallyBool
        {
            get
            {
                return IsCheckedTechnically == ReleaseStatus.Approval;
            }
            set
            {
                // just dummy to allow force refresh from rowview
            }
        }

        /// <summary>
        /// Needs only a non-planned position and the CHECKTECHNICALLY right on the process.
        /// </summary>
        public bool CanSetCheckedTechnically
        {
            get
            {
                return !IsPlannedOrder && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser, Process, UserRightContainer.Process, AccessRight.CHECKTECHNICALLY);
            }
        }

        /// <summary>
        /// Starts allowed, and the first failing rule in order turns it off: a required financial
        /// check, then a required technical check, then the ORDERRELEASE right, then an already
        /// ordered planned position.
        /// </summary>
        public bool CanSetPlannedOrder
        {
            get
            {
                bool value = true;
                if (DataCollection.CurrentInstance.IxriNoSettings.RequireFinancialCheckInOverview && !IsCheckedFinanciallyBool) 
                {
                    value = false;
                }
                else if (DataCollection.CurrentInstance.IxriNoSettings.RequireTechnicalCheckInOverview && !IsCheckedTechnicallyBool)
                {
                    value = false;
                }
                else if (!UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser, Process, UserRightContainer.Process, AccessRight.ORDERRELEASE))
                {
                    value = false;
                }
                else if (!IsEnabledOrder && IsPlannedOrder)
                {
                    value = false;
                }

                // Applied after the chain, so a fully ordered position can never be set, whatever
                // the other rules say.
                if (IsFullyOrdered)
                {
                    value = false;
                }

                return value;
            }
        }

        /// <summary>
        /// Null while ordering is allowed. Otherwise it returns the single order-release
        /// translation, whichever rule actually blocked it.
        /// </summary>
        public string ToolTipSetPlannedOrder
        {
            get
            {
                string value = null;
                if (!CanSetPlannedOrder)
                {
                    value = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(TranslationConstants.ToolTipNoRightOrderRelease);
                }
                return value;
            }
        }

        /// <summary>
        /// False without a process. Otherwise it reflects the REQUESTRELEASE right, checked against
        /// the configuration held by DataCollection rather than the static Configuration.
        /// Assignments are ignored.
        /// </summary>
        public bool CanSetRequestable
        {
            get
            {
                bool value = false;
                if (Process != null && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser, Process, UserRightContainer.Process, AccessRight.REQUESTRELEASE))
                {
                    value = true;
                }
                return value;
            }
            set
            {
            }
        }

        /// <summary>
        /// The setter does nothing, so the value always mirrors IsOrdered.
        /// </summary>
        public bool IsEnabledOrder
        {
            get
            {
                return !IsOrdered;
            }
            set
            {

            }
        }
        #endregion
        #region Account
        /// <summary>
        /// Text of the assigned account, or an empty string when none is set.
        /// </summary>
        public string AccountColumn
        {
            get
            {
                if (_account != null)
                {
                    return _account.ToString();
                }
                return string.Empty;
            }
        }
        #endregion

        #region Transfer
        /// <summary>
        /// Clears both kickback sets to false or zero through their setters, so each change passes
        /// through SetPropertyField. IsGeneralKickbackable is left untouched.
        /// </summary>
        public void ResetKickbackProperties()
        {
            IsKickbackable = false;
            KickbackMarge = decimal.Zero;
            KickbackBaseIsTurnover = false;
            KickbackValue = decimal.Zero;

            IsKickbackable2 = false;
            Kickback2Marge = decimal.Zero;
            Kickback2BaseIsTurnover = false;
            Kickback2Value = decimal.Zero;
        }
        

        /// <summary>
        /// Persisted flag kept separately from the two kickback sets and not cleared by
        /// ResetKickbackProperties.
        /// </summary>
        [StorableProperty]
        public bool IsGeneralKickbackable
        {
            get
            {
                return _isGeneralKickbackable;
            }
            set
            {
                SetPropertyField(ref _isGeneralKickbackable, value);
            }
        }

        /// <summary>
        /// First kickback set: enable flag, margin, base-is-turnover flag and value, all persisted.
        /// </summary>
        [StorableProperty]
        public bool IsKickbackable
        {
            get
            {
                return _isKickbackable;
            }
            set
            {
                SetPropertyField(ref _isKickbackable, value);
            }
        }

        [StorableProperty]
        public decimal KickbackMarge
        {
            get
            {
                return _kickbackMarge;
            }
            set
            {
                SetPropertyField(ref _kickbackMarge, value);
            }
        }

        [StorableProperty]
        public bool KickbackBaseIsTurnover
        {
            get
            {
                return _kickbackBaseIsTurnover;
            }
            set
            {
                SetPropertyField(ref _kickbackBaseIsTurnover, value);
            }
        }

        [StorableProperty]
        public decimal KickbackValue
        {
            get
            {
                return _kickbackValue;
            }
            set
            {
                SetPropertyField(ref _kickbackValue, value);
            }
        }

       
        
        /// <summary>
        /// Second kickback set, mirroring the first one field for field.
        /// </summary>
        [StorableProperty]
        public bool IsKickbackable2
        {
            get
            {
                return _isKickbackable2;
            }
            set
            {
                SetPropertyField(ref _isKickbackable2, value);
            }
        }

        [StorableProperty]
        public decimal Kickback2Marge
        {
            get
            {
                return _kickback2Marge;
            }
            set
            {
                SetPropertyField(ref _kickback2Marge, value);
            }
        }

        [StorableProperty]
        public bool Kickback2BaseIsTurnover
        {
            get
            {
                return _kickback2BaseIsTurnover;
            }
            set
            {
                SetPropertyField(ref _kickback2BaseIsTurnover, value);
            }
        }

        [StorableProperty]
        public decimal Kickback2Value
        {
            get
            {
                return _kickback2Value;
            }
            set
            {
                SetPropertyField(ref _kickback2Value, value);
            }
        }
        #endregion

        #region User Information
        /// <summary>
        /// Display name of the last modifier, looked up in PersonUser by hashcode. It is an empty
        /// string when the hashcode is unset or the lookup yields null.
        /// </summary>
        public string LastModifiedBy
        {
            get
            {
                var displayName = "";
                if (!string.IsNullOrEmpty(LastModifiedByHashcode))
                {
                    var person = DataCollection.CurrentInstance.PersonUser[LastModifiedByHashcode];
                    if (person != null)
                    {
                        displayName = person.ToString();
                    }
                }
                return displayName;
            }
        }

        /// <summary>
        /// Same lookup as LastModifiedBy, using the creator's hashcode.
        /// </summary>
        public string CreatedBy
        {
            get
            {
                var displayName = "";
                if (!string.IsNullOrEmpty(CreatedByHashcode))
                {
                    var person = DataCollection.CurrentInstance.PersonUser[CreatedByHashcode];
                    if (person != null)
                    {
                        displayName = person.ToString();
                    }
                }
                return displayName;
            }
        }
        #endregion

        #region Additional Properties

        /// <summary>
        /// Recomputed on every read by PositionController from the current DataCollection. No value
        /// is stored.
        /// </summary>
        public decimal ADRPoints
        {
            get
            {
                return PositionController.CalculateADRSum(DataCollection.CurrentInstance, this);
            }
        }

        /// <summary>
        /// Static, so a single Configuration is shared by every Position. Rights checks and
        /// SourceDeliveryDate read it, so it must be assigned before those getters run.
        /// </summary>
        public static Configuration Configuration { get; set; }

        /// <summary>
        /// Null when ArticleSummary or its UNNumber is missing.
        /// </summary>
        public string UNNumber
        {
            get
            {
                return ArticleSummary?.UNNumber?.Number.ToString();
            }
        }

        #region Generator available properties
        /// <summary>
        /// Plain in-memory flags with no storable attribute, so they are not written through the
        /// storage layer.
        /// </summary>
        public bool IsNew { get; set; }
        public bool WorkingDaysIntentionallyEmpty { get; set; }
        #endregion
        #endregion

        #region Source Position/Process
        /// <summary>
        /// Resolves the position this one was derived from. It returns null when no source hashcode
        /// is set and returns this for a self-reference.
        /// </summary>
        public Position GetSourcePosition()
        {
            Position pos = null;
            if (!string.IsNullOrEmpty(SourcePositionHashcode))
            {
                if (SourcePositionHashcode == Hashcode) {
                    return this;
                }
                // Tries the in-memory collection first. On a miss, it builds a new instance, loads
                // it by hashcode and marks it stored and loaded. That instance is not added to the
                // collection here, so SourcePosition is what caches it.
                pos = DataCollection.CurrentInstance.Positions[SourcePositionHashcode];
                if (pos == null)
                {
                    pos = new Position();
                    pos.Hashcode = SourcePositionHashcode;
                    pos.Load();
                    pos.IsStored = true;
                    pos.IsLoaded = true;
                }
            }
            return pos;
        }

        /// <summary>
        /// Finds the position in the chain whose process is of the Confirmation or Order variation, which determines, whether a position
        /// has a sibling in this kind of process.
        /// </summary>
        /// <returns>Position of process variation Confirmation or Order, otherwise null.</returns>
        public Position GetRootConfirmationPosition()
        {
            // Walks back along source positions. It returns this inside a Confirmation or Order
            // process, returns null inside an Offer process, and follows the source otherwise.
            // Example: a position in another variation whose source sits in an Order returns that
            // Order position.
            Position position = null;
            if (this.Process != null && this.Process.ProcessVariation.In(ProcessVariation.Confirmation, ProcessVariation.Order))
            {
                position = this;
            } else if (this.Process == null || this.Process.ProcessVariation != ProcessVariation.Offer)
            {
                
                Position sourcePosition = this.GetSourcePosition();
                // Stops the walk when there is no source or the source is the position itself,
                // because GetSourcePosition returns this for a self-reference and recursing would
                // never end.
                if (sourcePosition == null || sourcePosition.Hashcode == this.Hashcode)
                {
                    return null;
                }

                position = sourcePosition.GetRootConfirmationPosition();
            }
            return position;
        }
        

        /// <summary>
        /// Lazily caches GetSourcePosition. A null result is not cached, so the lookup repeats on
        /// every read until a source is found. Assignments are ignored.
        /// </summary>
        public Position SourcePosition
        {
            get
            {
                if (_sourcePosition == null)
                {
                    _sourcePosition = this.GetSourcePosition();
                }
                return _sourcePosition;
            }
            set { }
        }
        /// <summary>
        /// Looks up the process owning the source position in DataCollection. It is null when there
        /// is no source position.
        /// </summary>
        public Process GetSourceProcess()
        {
            Process process = null;
            if (SourcePosition != null)
            {
                process = DataCollection.CurrentInstance.GetProcess(SourcePosition.ProcessHashcode);
            }
            return process;
        }

        /// <summary>
        /// Caches GetSourceProcess the same way, repeating the lookup while the result is null.
        /// </summary>
        public Process SourceProcess
        {
            get
            {
                if (_sourceProcess == null)
                {
                    _sourceProcess = this.GetSourceProcess();
                }
                return _sourceProcess;
            }
        }
        /// <summary>
        /// Company, street and city of the source process's shipping address, padded with spaces on
        /// both sides. It is an empty string when either the process or the address is missing.
        /// </summary>
        public string SourceDeliveryAddress
        {
            get
            {
                var deliveryAddressText = "";
                if (SourceProcess != null && SourceProcess.ShippingAddress != null)
                {
                    deliveryAddressText = $" {SourceProcess.ShippingAddress.Company} {SourceProcess.ShippingAddress.Street} {SourceProcess.ShippingAddress.City} ";
                }
                return deliveryAddressText;
            }
        }
        /// <summary>
        /// Returns null, not an empty string, when there is no source process or delivery date. The
        /// date uses the static Configuration's short format.
        /// </summary>
        public string SourceDeliveryDate
        {
            get
            {
                string deliveryDate = null;
                if (SourceProcess != null)
                {
                    if (SourceProcess.DeliveryDate.HasValue)
                    {
                        deliveryDate = SourceProcess.DeliveryDate.Value.ToString(Configuration.DateFormat.ShortDateFormat);
                    }
                }
                return deliveryDate;
            }
        }

        /// <summary>
        /// Identifier of the source process, or an empty string when there is none.
        /// </summary>
        public string SourceProcessIdentifier
        {
            get
            {
                var result = "";
                if (SourceProcess != null)
                {
                    result = SourceProcess.Identifier;
                }
                return result;
            }
        }
        #endregion

        /// <summary>
        /// Stored as JSON rather than as columns. The first-day subtotal calculation reads it.
        /// </summary>
        [StorableProperty(Type = StorableProperty.StorableType.Json)]
        public RentalScale RentalScale
        {
            get
            {
                return _rentalScale;
            }
            set
            {
                SetPropertyField(ref _rentalScale, value);
            }
        }

        /// <summary>
        /// This flag is usful when duplicating a position and in the same run inserting other positions
        /// inbetween which would then change the offset of the working days list. It thus marks the copied
        /// position to KEEP its set working days and not apply the standard logic of the client.
        /// </summary>
        public bool KeepDayFactor { get; set; }

        /// <summary>
        /// Nullable, so null remains a state distinct from false.
        /// </summary>
        public bool? HasSubPositionsWithAddPrice { get; set; }

        /// <summary>
        /// ChargedAmount rounded to the configured default decimals and converted with the current
        /// culture. Example: 2.456 with two decimals becomes 2.46.
        /// </summary>
        public string ChargedAmountDecimalPlaces
        {
            get
            {
                return Math.Round(ChargedAmount, DataCollection.CurrentInstance.IxriNoSettings.DefaultDecimals).ToString();
            }
        }
    }
}
