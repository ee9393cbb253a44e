/*
 * Builds the display and export strings and the price figures for a single position. They are
 * drawn from the position's own properties, its owning Process and the shared Configuration. The
 * Formatted info blocks put a translated label and a value between RtfController.RtfBlockStart and
 * RtfBlockEnd, and the Unformatted ones give the same text without those markers; both kinds
 * return an empty string when the value is empty, zero or does not apply to the process type. The
 * price properties feed into each other: prices are converted with the reversed exchange factor,
 * passed to the subtotal calculations, discounted and finally taxed. Every getter recomputes on
 * each read, and the few backing fields are overwritten by their getters.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Diagnostics;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [DebuggerDisplay("{PosColumn}: {Name} | {Process} | {Hashcode} | {SubGroupHashcode}")]
    public partial class Position : StorableBase, IStorable, IStorableBase, IExportable, IOrderable, ISimpleHighlightable
    {
        #region formattedStrings
        /// <summary>
        /// Always returns the label and the percentage, even for a zero discount. The label comes
        /// from Configuration.TranslationCollection with no language code, while the Formatted and
        /// Unformatted blocks below pass the current UI language's ISO code. A discount of 12.5
        /// gives the label followed by "12.50%", with culture-dependent separators.
        /// </summary>
        public string DiscountInfoBlock
        {
            get
            {
                return string.Format("{0} {1}%", Configuration.TranslationCollection.GetTranslation("FormDiscount"), Discount.ToString("N2"));
            }
        }

        /// <summary>
        /// Same shape as DiscountInfoBlock but for DayFactorDiscount, with no zero test and no
        /// process-type test, unlike FormattedDayFactorDiscountInfoBlock.
        /// </summary>
        public string DayFactorDiscountInfoBlock
        {
            get
            {
                return string.Format("{0} {1}%", Configuration.TranslationCollection.GetTranslation("FormDayFactorDiscount"), DayFactorDiscount.ToString("N2"));
            }
        }

        public string ProjectNumberInfoBlock
        {
            get
            {
                return string.Format("{0} {1}", Configuration.TranslationCollection.GetTranslation("FormProjectNumber"), ProjectNumber);
            }
        }

        /// <summary>
        /// The text translated under "DynamicUnitInfoBlock" is itself the format string: {0} is the
        /// dynamic amount, {1} the unit's translated short name and {2} DynamicTotalAmount.
        /// DynamicUnit must be set, because its ShortNameTranslated is read with no check. A
        /// translation that refers to a placeholder above {2} makes string.Format throw a
        /// FormatException.
        /// </summary>
        public string DynamicUnitInfoBlock
        {
            get
            {
                return string.Format(Configuration.TranslationCollection.GetTranslation("DynamicUnitInfoBlock"), DynamicAmount.ToString("N2"), DynamicUnit.ShortNameTranslated, DynamicTotalAmount.ToString("N2"));
            }
        }

        /// <summary>
        /// Shows the manufacturer alone, with no translated label, between the RTF markers and
        /// separated from them by single spaces. A null or empty Manufacturer gives an empty
        /// string.
        /// </summary>
        public string FormattedManufacturerInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (!string.IsNullOrEmpty(Manufacturer))
                {
                    retStr = string.Format("{0} {1} {2}", RtfController.RtfBlockStart, Manufacturer, RtfController.RtfBlockEnd);
                }

                return retStr;
            }
        }

        public string FormattedManufacturerNameInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (!string.IsNullOrEmpty(ManufacturerName))
                {
                    retStr = string.Format("{0} {1} {2}", RtfController.RtfBlockStart, ManufacturerName, RtfController.RtfBlockEnd);
                }

                return retStr;
            }
        }

        public string FormattedArticleNumberInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (!string.IsNullOrEmpty(ArticleNumber))
                {
                    retStr = string.Format("{0} {1} {2} {3}", RtfController.RtfBlockStart, Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormArticleNumber"), ArticleNumber, RtfController.RtfBlockEnd);
                }

                return retStr;
            }
        }

        /// <summary>
        /// Shown only when the day factor is non-zero, a Process is attached and that process is a
        /// rental, installation, manufacturing, absence or charter process. The same five-type test
        /// is repeated in every working-day and day-factor block of both kinds, so a change to the
        /// set must be made in each of them.
        /// </summary>
        public string FormattedDayFactorInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                // The Process null test comes before the ProcessType reads, and && stops at the
                // first false test, so a position without a process gets an empty block instead of
                // an exception.
                if (DayFactor != decimal.Zero && Process != null)
                {
                    if (Process.ProcessType == Enum.ProcessType.RentalProcess
                        || Process.ProcessType == Enum.ProcessType.InstallationProcess
                        || Process.ProcessType == Enum.ProcessType.ManufacturingProcess
                        || Process.ProcessType == Enum.ProcessType.AbsenceProcess
                        || Process.ProcessType == Enum.ProcessType.CharterProcess)
                    {
                        retStr = string.Format("{0} {1} {2} {3}", RtfController.RtfBlockStart, Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormDayFactor"), DayFactor.ToString("N2"), RtfController.RtfBlockEnd);
                    }
                }

                return retStr;
            }
        }

        /// <summary>
        /// Needs both dates, a Process of one of the five day-based types and a position of type
        /// Article, SupplyArticle or Service. The value is "first - last", with both dates
        /// formatted by Configuration.DateFormat.DateFormat. Both dates are checked for null before
        /// .Value is read, so the nullable accessor never runs on a missing date.
        /// </summary>
        public string FormattedWorkingDaysInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (FirstWorkingDay != null)
                {
                    if (LastWorkingDay != null && Process != null)
                    {
                        if (Process.ProcessType == Enum.ProcessType.RentalProcess
                        || Process.ProcessType == Enum.ProcessType.InstallationProcess
                        || Process.ProcessType == Enum.ProcessType.ManufacturingProcess
                        || Process.ProcessType == Enum.ProcessType.AbsenceProcess
                        || Process.ProcessType == Enum.ProcessType.CharterProcess)
                        {
                            if (PositionType.In(Enum.PositionType.Article, Enum.PositionType.SupplyArticle, Enum.PositionType.Service))
                            {
                                retStr = string.Format("{0} {1} {2} {3}", RtfController.RtfBlockStart, Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormWorkingDays"), string.Format("{0} - {1}", FirstWorkingDay.Value.ToString(Configuration.DateFormat.DateFormat), LastWorkingDay.Value.ToString(Configuration.DateFormat.DateFormat)), RtfController.RtfBlockEnd);
                            }
                        }
                    }

                }

                return retStr;
            }
        }

        /// <summary>
        /// Shown only when the position has its own WorkingDays list and
        /// WorkingDayController.WorkingDaysListIdentical reports that it differs from the process's
        /// list. Apart from that it uses the same conditions and date-range text as
        /// FormattedWorkingDaysInfoBlock, under the "FormDifferentWorkingDays" label. Both lists
        /// are checked for null before the comparison is reached.
        /// </summary>
        public string FormattedDifferentWorkingDaysInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (FirstWorkingDay != null)
                {
                    if (LastWorkingDay != null && WorkingDays != null && Process != null && Process.WorkingDays != null && WorkingDayController.WorkingDaysListIdentical(Process.WorkingDays, WorkingDays) == false)
                    {
                        if (Process.ProcessType == Enum.ProcessType.RentalProcess
                        || Process.ProcessType == Enum.ProcessType.InstallationProcess
                        || Process.ProcessType == Enum.ProcessType.ManufacturingProcess
                        || Process.ProcessType == Enum.ProcessType.AbsenceProcess
                        || Process.ProcessType == Enum.ProcessType.CharterProcess)
                        {
                            if (PositionType.In(Enum.PositionType.Article, Enum.PositionType.SupplyArticle, Enum.PositionType.Service))
                            {
                                retStr = string.Format("{0} {1} {2} {3}", RtfController.RtfBlockStart, Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormDifferentWorkingDays"), string.Format("{0} - {1}", FirstWorkingDay.Value.ToString(Configuration.DateFormat.DateFormat), LastWorkingDay.Value.ToString(Configuration.DateFormat.DateFormat)), RtfController.RtfBlockEnd);
                            }
                        }
                    }

                }

                return retStr;
            }
        }

        public string FormattedPerformancePeriodInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (!string.IsNullOrEmpty(PerformancePeriod))
                {
                    retStr = string.Format("{0} {1} {2} {3}", RtfController.RtfBlockStart, Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormPerformancePeriod"), PerformancePeriod, RtfController.RtfBlockEnd);
                }

                return retStr;
            }
        }

        /// <summary>
        /// The emptiness test reads SerialsPrecalculated directly, but the text placed in the block
        /// comes from GetProperty called with the property's name as a string.
        /// </summary>
        public string FormattedSerialsInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (!string.IsNullOrEmpty(SerialsPrecalculated))
                {
                    retStr = string.Format("{0} {1} {2} {3}", RtfController.RtfBlockStart, Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormSerials"), GetProperty("SerialsPrecalculated"), RtfController.RtfBlockEnd);
                }

                return retStr;
            }
        }

        /// <summary>
        /// Left out for a zero discount; a negative discount still produces a block.
        /// </summary>
        public string FormattedDiscountInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (Discount != decimal.Zero)
                {
                    retStr = string.Format("{0} {1} {2}% {3}", RtfController.RtfBlockStart, Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormDiscount"), Discount.ToString("N2"), RtfController.RtfBlockEnd);
                }

                return retStr;
            }
        }

        /// <summary>
        /// Uses the same five day-based process types as the day-factor block. A non-zero
        /// day-factor discount under any other process type, or with no Process, gives an empty
        /// string.
        /// </summary>
        public string FormattedDayFactorDiscountInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (DayFactorDiscount != decimal.Zero && Process != null)
                {
                    if (Process.ProcessType == Enum.ProcessType.RentalProcess
                        || Process.ProcessType == Enum.ProcessType.InstallationProcess
                        || Process.ProcessType == Enum.ProcessType.ManufacturingProcess
                        || Process.ProcessType == Enum.ProcessType.AbsenceProcess
                        || Process.ProcessType == Enum.ProcessType.CharterProcess)
                    {
                        retStr = string.Format("{0} {1} {2}% {3}", RtfController.RtfBlockStart, Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormDayFactorDiscount"), DayFactorDiscount.ToString("N2"), RtfController.RtfBlockEnd);
                    }
                }

                return retStr;
            }
        }

        public string FormattedProjectNumberInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (!string.IsNullOrEmpty(ProjectNumber))
                {
                    retStr = string.Format("{0} {1} {2} {3}", RtfController.RtfBlockStart, Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormProjectNumber"), ProjectNumber, RtfController.RtfBlockEnd);
                }

                return retStr;
            }
        }

        /// <summary>
        /// Appears only when CalculationBase equals the value that
        /// CalculationBase.GetCalculationBase returns for the key "DYNAMIC" in this configuration.
        /// It wraps DynamicUnitInfoBlock, so the requirement that DynamicUnit is set applies here
        /// too.
        /// </summary>
        public string FormattedDynamicUnitInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (CalculationBase == IxriNo.DataWarehouse.Models.Enum.CalculationBase.GetCalculationBase(Configuration, "DYNAMIC"))
                {
                    retStr = string.Format("{0} {1} {2}", RtfController.RtfBlockStart, DynamicUnitInfoBlock, RtfController.RtfBlockEnd);
                }

                return retStr;
            }
        }

        /// <summary>
        /// The label comes from "FormComment", followed by the comment text; FormattedComment2
        /// below does the same with Comment2 and "FormComment2".
        /// </summary>
        public string FormattedComment
        {
            get
            {
                var retStr = string.Empty;
                if (!string.IsNullOrEmpty(Comment))
                {
                    retStr = string.Format("{0} {1} {2} {3}", RtfController.RtfBlockStart, Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormComment"), Comment, RtfController.RtfBlockEnd);
                }

                return retStr;
            }
        }

        public string FormattedComment2
        {
            get
            {
                var retStr = string.Empty;
                if (!string.IsNullOrEmpty(Comment2))
                {
                    retStr = string.Format("{0} {1} {2} {3}", RtfController.RtfBlockStart, Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormComment2"), Comment2, RtfController.RtfBlockEnd);
                }

                return retStr;
            }
        }

        /// <summary>
        /// Each Unformatted block gives the text of its Formatted counterpart without the RTF
        /// markers. Here string.Format("{0}", x) just yields x, so the manufacturer comes back as
        /// it is and an empty one gives string.Empty.
        /// </summary>
        public string UnformattedManufacturerInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (!string.IsNullOrEmpty(Manufacturer))
                {
                    retStr = string.Format("{0}", Manufacturer);
                }

                return retStr;
            }
        }

        public string UnformattedManufacturerNameInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (!string.IsNullOrEmpty(ManufacturerName))
                {
                    retStr = string.Format("{0}", ManufacturerName);
                }

                return retStr;
            }
        }

        public string UnformattedArticleNumberInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (!string.IsNullOrEmpty(ArticleNumber))
                {
                    retStr = string.Format("{0}", ArticleNumber);
                }

                return retStr;
            }
        }

        /// <summary>
        /// Same conditions as FormattedDayFactorInfoBlock, with the label and the value joined by a
        /// single space and no markers.
        /// </summary>
        public string UnformattedDayFactorInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (DayFactor != decimal.Zero && Process != null)
                {
                    if (Process.ProcessType == Enum.ProcessType.RentalProcess
                        || Process.ProcessType == Enum.ProcessType.InstallationProcess
                        || Process.ProcessType == Enum.ProcessType.ManufacturingProcess
                        || Process.ProcessType == Enum.ProcessType.AbsenceProcess
                        || Process.ProcessType == Enum.ProcessType.CharterProcess)
                    {
                        retStr = string.Format("{0} {1}", Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormDayFactor"), DayFactor.ToString("N2"));
                    }
                }

                return retStr;
            }
        }

        /// <summary>
        /// Unlike FormattedWorkingDaysInfoBlock, this variant has no position-type test. A Line or
        /// SubTotal position under a day-based process therefore also gets a date range.
        /// </summary>
        public string UnformattedWorkingDaysInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (FirstWorkingDay != null)
                {
                    if (LastWorkingDay != null && Process != null)
                    {
                        if (Process.ProcessType == Enum.ProcessType.RentalProcess
                        || Process.ProcessType == Enum.ProcessType.InstallationProcess
                        || Process.ProcessType == Enum.ProcessType.ManufacturingProcess
                        || Process.ProcessType == Enum.ProcessType.AbsenceProcess
                        || Process.ProcessType == Enum.ProcessType.CharterProcess)
                        {
                            retStr = string.Format("{0} {1}", Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormWorkingDays"), string.Format("{0} - {1}", FirstWorkingDay.Value.ToString(Configuration.DateFormat.DateFormat), LastWorkingDay.Value.ToString(Configuration.DateFormat.DateFormat)));
                        }
                    }

                }

                return retStr;
            }
        }

        /// <summary>
        /// Same list comparison as the RTF variant, but again without the Article, SupplyArticle
        /// and Service position-type test.
        /// </summary>
        public string UnformattedDifferentWorkingDaysInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (FirstWorkingDay != null)
                {
                    if (LastWorkingDay != null && WorkingDays != null && Process != null && Process.WorkingDays != null && WorkingDayController.WorkingDaysListIdentical(Process.WorkingDays, WorkingDays) == false)
                    {
                        if (Process.ProcessType == Enum.ProcessType.RentalProcess
                        || Process.ProcessType == Enum.ProcessType.InstallationProcess
                        || Process.ProcessType == Enum.ProcessType.ManufacturingProcess
                        || Process.ProcessType == Enum.ProcessType.AbsenceProcess
                        || Process.ProcessType == Enum.ProcessType.CharterProcess)
                        {
                            retStr = string.Format("{0} {1}", Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormDifferentWorkingDays"), string.Format("{0} - {1}", FirstWorkingDay.Value.ToString(Configuration.DateFormat.DateFormat), LastWorkingDay.Value.ToString(Configuration.DateFormat.DateFormat)));
                        }
                    }

                }

                return retStr;
            }
        }

        public string UnformattedPerformancePeriodInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (!string.IsNullOrEmpty(PerformancePeriod))
                {
                    retStr = string.Format("{0} {1}", Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormPerformancePeriod"), PerformancePeriod);
                }

                return retStr;
            }
        }

        /// <summary>
        /// Puts the raw SerialsPrecalculated value into the text, whereas the RTF variant reads it
        /// through GetProperty.
        /// </summary>
        public string UnformattedSerialsInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (!string.IsNullOrEmpty(SerialsPrecalculated))
                {
                    retStr = string.Format("{0} {1}", Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormSerials"), SerialsPrecalculated);
                }

                return retStr;
            }
        }

        /// <summary>
        /// Unlike DiscountInfoBlock above, returns an empty string for a zero discount and looks up
        /// the label with the current UI language code.
        /// </summary>
        public string UnformattedDiscountInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (Discount != decimal.Zero)
                {
                    retStr = string.Format("{0} {1}%", Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormDiscount"), Discount.ToString("N2"));
                }

                return retStr;
            }
        }

        public string UnformattedDayFactorDiscountInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (DayFactorDiscount != decimal.Zero && Process != null)
                {
                    if (Process.ProcessType == Enum.ProcessType.RentalProcess
                        || Process.ProcessType == Enum.ProcessType.InstallationProcess
                        || Process.ProcessType == Enum.ProcessType.ManufacturingProcess
                        || Process.ProcessType == Enum.ProcessType.AbsenceProcess
                        || Process.ProcessType == Enum.ProcessType.CharterProcess)
                    {
                        retStr = string.Format("{0} {1}%", Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormDayFactorDiscount"), DayFactorDiscount.ToString("N2"));
                    }
                }

                return retStr;
            }
        }

        public string UnformattedProjectNumberInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (!string.IsNullOrEmpty(ProjectNumber))
                {
                    retStr = string.Format("{0} {1}", Configuration.GetTranslation(TranslationController.CurrentUILanguage.IsoCode, "FormProjectNumber"), ProjectNumber);
                }

                return retStr;
            }
        }

        /// <summary>
        /// Returns DynamicUnitInfoBlock unchanged when the calculation base is the "DYNAMIC" one,
        /// and an empty string otherwise.
        /// </summary>
        public string UnformattedDynamicUnitInfoBlock
        {
            get
            {
                var retStr = string.Empty;
                if (CalculationBase == IxriNo.DataWarehouse.Models.Enum.CalculationBase.GetCalculationBase(Configuration, "DYNAMIC"))
                {
                    retStr = string.Format("{0}", DynamicUnitInfoBlock);
                }

                return retStr;
            }
        }

        /// <summary>
        /// Charged amount times dynamic amount: 3 units with a dynamic amount of 2.5 give 7.5. This
        /// value is argument {2} of DynamicUnitInfoBlock.
        /// </summary>
        public decimal DynamicTotalAmount
        {
            get
            {
                return ChargedAmount * DynamicAmount;
            }
        }
        #endregion

        /// <summary>
        /// Has three outcomes. With no ArticleSummary it returns null. For an amount-limited
        /// container child with IgnoreForDispo set it returns an empty string. Otherwise it returns
        /// the count, where a count at or above int.MaxValue is shown as "∞". Callers can tell a
        /// missing summary (null) from a blank on purpose (empty).
        /// </summary>
        public string Stock
        {
            get
            {
                if (ArticleSummary != null)
                {
                    if (IsAmountLimitedContainerChild && IgnoreForDispo)
                        return string.Empty;

                    if (ArticleSummary.Count >= int.MaxValue)
                        return "∞";

                    // "N2" gives two decimals and group separators, so 1234 becomes "1,234.00"
                    // under an English culture.
                    return ArticleSummary.Count.ToString("N2");
                }
                return null;
            }
        }

        /// <summary>
        /// Reciprocal of the stored exchange factor: 0.8 gives 1.25 and 4 gives 0.25. A zero or
        /// negative factor is returned as it is, which avoids dividing by zero.
        /// </summary>
        public decimal CurrencyExchangeFactorReversed
        {
            get
            {
                if (_currencyExchangeFactor > decimal.Zero)
                {
                    return decimal.One / _currencyExchangeFactor;
                }
                return _currencyExchangeFactor;
            }
        }

        /// <summary>
        /// Discounts the plain SinglePrice, not ExchangePrice, with Discount and Discount2. It
        /// always passes BillingType.Normal instead of the position's own billing type.
        /// </summary>
        public decimal SinglePriceDiscounted
        {
            get
            {
                return CalculateSubtotalDiscounted(SinglePrice, Discount, Discount2, IsChargedEffective, OptionalPosition, IxriNo.DataWarehouse.Models.Enum.BillingType.Normal);
            }
        }

        /// <summary>
        /// How far, in percent, the daily flat rate falls below single price times charged amount.
        /// Price 50, amount 2 and flat rate 80 give (1 - 80/100) * 100 = 20. A flat rate above the
        /// full amount gives a negative percentage. If the price or the amount is zero or negative,
        /// the division is skipped and 100 is returned.
        /// </summary>
        public decimal DailyFlatRateDiscount
        {
            get
            {
                if (SinglePrice > decimal.Zero && ChargedAmount > decimal.Zero)
                {
                    return (decimal.One - ((DailyFlatRate) / (SinglePrice * ChargedAmount))) * 100;
                }
                return 100;
            }
        }

        /// <summary>
        /// Filled only for flat-rate billing, for example "20.00%"; any other billing type leaves
        /// the cell empty.
        /// </summary>
        public string DailyFlatRateDiscountColumn
        {
            get
            {
                if (BillingType == Enum.BillingType.FlatRate)
                {
                    return DailyFlatRateDiscount.ToString("N2") + "%";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Both exchange prices go through CalculationController.CalculateExchangePrice with the
        /// reversed factor. The subtotal calculations below take these converted values, not
        /// SinglePrice and DailyFlatRate directly.
        /// </summary>
        public decimal ExchangePrice
        {
            get
            {
                return CalculationController.CalculateExchangePrice(SinglePrice, CurrencyExchangeFactorReversed);
            }
        }

        public decimal ExchangeDailyFlatRate
        {
            get
            {
                return CalculationController.CalculateExchangePrice(DailyFlatRate, CurrencyExchangeFactorReversed);
            }
        }

        //SubtotalColumns
        public decimal SubtotalGrossFirstDayNotDiscounted
        {
            // Passes the converted prices, billing type, amounts, RentalScale, working days and
            // day-factor type to CalculateSubtotalFirstDay. Its result goes to
            // CalculateSubtotalValueGross together with SubtotalFirstDayTaxValue and
            // PricePresentation. The Net variant below sends the same first-day result through
            // CalculateSubtotalValueNet instead.
            get
            {
                return CalculateSubtotalValueGross(CalculateSubtotalFirstDay(ExchangePrice, ExchangeDailyFlatRate, BillingType, ChargedAmount, DynamicAmount, RentalScale, WorkingDays, DayFactorType, IsChargedEffective, OptionalPosition, PositionType), SubtotalFirstDayTaxValue, PricePresentation, IsChargedEffective, OptionalPosition);
            }
        }

        /// <summary>
        /// Applies Discount and Discount2 to the matching not-discounted first-day value, using the
        /// position's own billing type and charge flags.
        /// </summary>
        public decimal SubtotalGrossFirstDayDiscounted
        {
            get
            {
                return CalculateSubtotalDiscounted(SubtotalGrossFirstDayNotDiscounted, Discount, Discount2, IsChargedEffective, OptionalPosition, BillingType);
            }
        }

        public decimal SubtotalNetFirstDayNotDiscounted
        {
            get
            {
                return CalculateSubtotalValueNet(CalculateSubtotalFirstDay(ExchangePrice, ExchangeDailyFlatRate, BillingType, ChargedAmount, DynamicAmount, RentalScale, WorkingDays, DayFactorType, IsChargedEffective, OptionalPosition, PositionType), SubtotalFirstDayTaxValue, PricePresentation, IsChargedEffective, OptionalPosition);
            }
        }

        public decimal SubtotalNetFirstDayDiscounted
        {
            get
            {
                return CalculateSubtotalDiscounted(SubtotalNetFirstDayNotDiscounted, Discount, Discount2, IsChargedEffective, OptionalPosition, BillingType);
            }
        }

        /// <summary>
        /// Subtotal for this position alone, without sub-positions. Unlike the first-day values it
        /// passes DayFactor and DayFactorOverrideValue and no RentalScale.
        /// </summary>
        public decimal Subtotal
        {
            get
            {
                return CalculateSubtotal(ExchangePrice, ExchangeDailyFlatRate, BillingType, ChargedAmount, DynamicAmount, WorkingDays, DayFactor, DayFactorType, DayFactorOverrideValue, IsChargedEffective, OptionalPosition, PositionType);
            }
        }

        public string SubtotalColumn
        {
            get
            {
                var content = string.Empty;
                // Hidden prices give an empty cell here. Like the other price columns, this one
                // also checks the user's READ_PRICES right.
                if (!PricesAreHidden && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    content = Subtotal.ToString("N2");
                }

                return content;
            }
        }

        /// <summary>
        /// Adds the discounted subtotal that PositionController works out for this position's
        /// sub-positions to this position's own Subtotal. A position without a Process passes null
        /// as the position list.
        /// </summary>
        public decimal SubtotalIncludingSubPositions
        {
            get
            {
                return PositionController.CalculateSubPositionsSubTotalDiscounted(Process?.Positions, this) + Subtotal;
            }
        }

        /// <summary>
        /// Gross value of Subtotal alone. SubtotalGrossIncludingSubPositions below adds the
        /// sub-positions' discounted gross amount to it.
        /// </summary>
        public decimal SubtotalGross
        {
            get
            {
                return CalculateSubtotalValueGross(Subtotal, SubtotalTaxValue, PricePresentation, IsChargedEffective, OptionalPosition);
            }
        }

        public decimal SubtotalGrossIncludingSubPositions
        {
            get
            {
                return PositionController.CalculateSubPositionsSubtotalGrossDiscounted(Process?.Positions, this) + SubtotalGross;
            }
        }

        /// <summary>
        /// The order of the branches matters. Valuable types with visible prices and the
        /// READ_PRICES right show the price. A SubTotal position with ShowSinglePriceOnSubTotal set
        /// shows it through the second branch, which checks neither PricesAreHidden nor the right.
        /// Line positions show LINE_COLUMN_CONTENT, and any other position is left empty.
        /// </summary>
        public string SinglePriceNotCumulatedColumn
        {
            get
            {

                var content = string.Empty;
                if (Enum.PositionType.IsValueableType(PositionType) && (PricesAreHidden == false) && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    content = SinglePrice.ToString("N2");
                }
                else if (PositionType == Enum.PositionType.SubTotal && ShowSinglePriceOnSubTotal)
                {
                    content = SinglePrice.ToString("N2");
                }
                else if (PositionType == Enum.PositionType.Line)
                {
                    content = LINE_COLUMN_CONTENT;
                }
                return content;
            }

            set
            {

            }
        }

        /// <summary>
        /// Discounts Subtotal, without sub-positions, with the apply flag fixed to true where the
        /// other discounted totals pass IsChargedEffective. Every read recomputes and overwrites
        /// _subtotalDiscountedNotCumulated, so a value set through the setter lasts only until the
        /// next read.
        /// </summary>
        public decimal SubtotalDiscountedNotCumulated
        {
            get
            {
                bool applyDiscount = true;

                _subtotalDiscountedNotCumulated = CalculateSubtotalDiscounted(Subtotal, Discount, Discount2, applyDiscount, OptionalPosition, BillingType);

                return _subtotalDiscountedNotCumulated;
            }
            set
            {
                this.SetPropertyField(ref _subtotalDiscountedNotCumulated, value);
            }
        }

        /// <summary>
        /// Same visibility rules as SinglePriceNotCumulatedColumn, but without the SubTotal branch.
        /// </summary>
        public string SubtotalDiscountedNotCumulatedColumn
        {
            get
            {
                var content = string.Empty;
                if (Enum.PositionType.IsValueableType(PositionType) && (PricesAreHidden == false) && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    content = SubtotalDiscountedNotCumulated.ToString("N2");
                }
                else if (PositionType == Enum.PositionType.Line)
                {
                    content = LINE_COLUMN_CONTENT;
                }
                return content;
            }
        }

        /// <summary>
        /// Takes over the parent position's discount for a position that is not charged itself, has
        /// AddPriceToBasePosition set and names a parent in ParentPositionHashcode. The parent is
        /// the first position in the process whose Hashcode matches. No process, no list or no
        /// match leaves the result at zero.
        /// </summary>
        public decimal DiscountParentAddPriceToBasePosition
        {
            get
            {
                // Reset first, so that a value from an earlier read or from the setter never
                // remains when the conditions fail.
                _discountParentAddPriceToBasePosition = decimal.Zero;
                if (string.IsNullOrEmpty(ParentPositionHashcode) == false && IsCharged == false && AddPriceToBasePosition)
                {
                    Position thisPos = Process?.Positions?.FirstOrDefault(p => p.Hashcode == ParentPositionHashcode);
                    // The type test is false for null, so it also serves as the not-found check.
                    if (thisPos is Position)
                    {
                        _discountParentAddPriceToBasePosition = thisPos.Discount;
                    }
                }

                return _discountParentAddPriceToBasePosition;
            }
            set
            {
                this.SetPropertyField(ref _discountParentAddPriceToBasePosition, value);
            }
        }

        /// <summary>
        /// Shows the inherited parent discount under the same visibility rules as the other
        /// not-cumulated columns.
        /// </summary>
        public string DiscountParentAddPriceToBasePositionColumn
        {
            get
            {
                var content = string.Empty;
                if (Enum.PositionType.IsValueableType(PositionType) && (PricesAreHidden == false) && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    content = DiscountParentAddPriceToBasePosition.ToString("N2");
                }
                else if (PositionType == Enum.PositionType.Line)
                {
                    content = LINE_COLUMN_CONTENT;
                }
                return content;
            }
        }

        /// <summary>
        /// Applies the parent's discount to the not-cumulated discounted subtotal and rounds the
        /// result to two places. For example, 200 with a parent discount of 10 gives 200 * 0.9 =
        /// 180.00.
        /// </summary>
        public decimal SubtotalDiscountedNotCumulated2
        {
            get
            {
                _subtotalDiscountedNotCumulated2 = SubtotalDiscountedNotCumulated * ((100m - DiscountParentAddPriceToBasePosition) / 100);
                // Math.Round without a mode rounds midpoints to the even digit, so 1.005 becomes
                // 1.00 and 1.015 becomes 1.02.
                _subtotalDiscountedNotCumulated2 = Math.Round(_subtotalDiscountedNotCumulated2, 2);
                return _subtotalDiscountedNotCumulated2;
            }
            set
            {
                this.SetPropertyField(ref _subtotalDiscountedNotCumulated2, value);
            }
        }

        /// <summary>
        /// Same visibility rules as the other not-cumulated columns, applied to the value after the
        /// parent's discount.
        /// </summary>
        public string SubtotalDiscountedNotCumulated2Column
        {
            get
            {
                var content = string.Empty;
                if (Enum.PositionType.IsValueableType(PositionType) && (PricesAreHidden == false) && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    content = SubtotalDiscountedNotCumulated2.ToString("N2");
                }
                else if (PositionType == Enum.PositionType.Line)
                {
                    content = LINE_COLUMN_CONTENT;
                }
                return content;
            }
        }

        /// <summary>
        /// Applies this position's Discount and Discount2 to the total that includes sub-positions.
        /// This is the base TaxValue works from.
        /// </summary>
        public decimal SubtotalDiscounted
        {
            get
            {
                return CalculateSubtotalDiscounted(SubtotalIncludingSubPositions, Discount, Discount2, IsChargedEffective, OptionalPosition, BillingType);
            }
        }

        /// <summary>
        /// Zero when no Tax is assigned. Otherwise CalculateTaxValue works on SubtotalDiscounted,
        /// so the taxed amount includes sub-positions and discounts.
        /// </summary>
        public decimal TaxValue
        {
            get
            {
                var taxValue = default(decimal);
                if (Tax != null)
                {
                    taxValue = CalculateTaxValue(SubtotalDiscounted, PricePresentation,Tax, IsChargedEffective, OptionalPosition);
                }

                return taxValue;
            }
        }
    }
}
