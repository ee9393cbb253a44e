/*
 * Turns a position's fields into the display strings used by data grids and printouts, and holds
 * per-printout overrides for which detail lines appear in its info block.
 * SetInfoBlockVisibilitiesForPrintout fills each position's _printHelpers dictionary from the
 * caller's flags and override mode. InfoBlock reads that dictionary, falling back to the
 * position's own visibility properties for keys it lacks, and joins the selected texts line by
 * line. ResetInfoBlockVisibilitiesForPrintout empties the dictionaries so later reads use the own
 * properties again. Most price columns follow one pattern: a formatted value for value-bearing
 * position types when prices are not hidden and the current user has the PROCESS/READ_PRICES
 * right, LINE_COLUMN_CONTENT for line positions, and an empty string otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing.Controller;
using PositionType = IxriNo.DataWarehouse.Models.Enum.PositionType;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Position : StorableBase, IStorable, IExportable, IStorableBase, IOrderable, ISimpleHighlightable
    {
        #region printout part

        /// <summary>
        /// Multi-line text for the printed description cell: the translated name first, then each
        /// optional detail text whose visibility is on and whose text is not blank, in a fixed
        /// order. Every entry is appended with AppendLine, so the result ends with a line break.
        /// </summary>
        public string InfoBlock
        {
            get
            {
                // Created lazily so InfoBlock also works before any printout setup. An empty
                // dictionary makes every block fall back to the position's own visibility
                // property.
                if (_printHelpers == null)
                    _printHelpers = new Dictionary<string, bool>();

                var strBld = new StringBuilder();
                // The name line is always written, even when it is empty, so detail texts never
                // move into the first line.
                strBld.AppendLine(NameTranslated);
                // A key stored by SetInfoBlockVisibilitiesForPrintout takes precedence. Without
                // one, the position's own ManufacturerVisibility decides. For example, an override
                // of false hides the manufacturer text even when ManufacturerVisibility is true.
                // The same two-step test is repeated for every block below.
                if (_printHelpers.GetValueOrDefault("ManufacturerVisibility", ManufacturerVisibility) && !string.IsNullOrWhiteSpace(UnformattedManufacturerInfoBlock))
                    strBld.AppendLine(UnformattedManufacturerInfoBlock);
                if (_printHelpers.GetValueOrDefault("ManufacturerNameVisibility", ManufacturerNameVisibility) && !string.IsNullOrWhiteSpace(UnformattedManufacturerNameInfoBlock))
                    strBld.AppendLine(UnformattedManufacturerNameInfoBlock);
                if (_printHelpers.GetValueOrDefault("ArticleNumberVisibility", ArticleNumberVisibility) && !string.IsNullOrWhiteSpace(UnformattedArticleNumberInfoBlock))
                    strBld.AppendLine(UnformattedArticleNumberInfoBlock);
                if (_printHelpers.GetValueOrDefault("InfoVisibility", InfoVisibility) && !string.IsNullOrWhiteSpace(Info))
                    strBld.AppendLine(Info);
                if (_printHelpers.GetValueOrDefault("Info2Visibility", Info2Visibility) && !string.IsNullOrWhiteSpace(Info2))
                    strBld.AppendLine(Info2);
                if (_printHelpers.GetValueOrDefault("Info3Visibility", Info3Visibility) && !string.IsNullOrWhiteSpace(Info3))
                    strBld.AppendLine(Info3);
                if (_printHelpers.GetValueOrDefault("CommentVisibility", CommentVisibility) && !string.IsNullOrWhiteSpace(Comment))
                    strBld.AppendLine(Comment);
                if (_printHelpers.GetValueOrDefault("Comment2Visibility", Comment2Visibility) && !string.IsNullOrWhiteSpace(Comment2))
                    strBld.AppendLine(Comment2);
                if (_printHelpers.GetValueOrDefault("PerformancePeriodVisibility", PerformancePeriodVisibility) && !string.IsNullOrWhiteSpace(UnformattedPerformancePeriodInfoBlock))
                    strBld.AppendLine(UnformattedPerformancePeriodInfoBlock);
                if (_printHelpers.GetValueOrDefault("DayFactorVisibility", DayFactorVisibility) && !string.IsNullOrWhiteSpace(UnformattedDayFactorInfoBlock))
                    strBld.AppendLine(UnformattedDayFactorInfoBlock);
                if (_printHelpers.GetValueOrDefault("WorkingDaysVisibility", WorkingDaysVisibility) && !string.IsNullOrWhiteSpace(UnformattedWorkingDaysInfoBlock))
                    strBld.AppendLine(UnformattedWorkingDaysInfoBlock);
                if (_printHelpers.GetValueOrDefault("DifferentWorkingDaysVisibility", DifferentWorkingDaysVisibility) && !string.IsNullOrWhiteSpace(UnformattedDifferentWorkingDaysInfoBlock))
                    strBld.AppendLine(UnformattedDifferentWorkingDaysInfoBlock);
                if (_printHelpers.GetValueOrDefault("SerialsVisibility", SerialsVisibility) && !string.IsNullOrWhiteSpace(UnformattedSerialsInfoBlock))
                    strBld.AppendLine(UnformattedSerialsInfoBlock);
                if (_printHelpers.GetValueOrDefault("DiscountVisibility", DiscountVisibility) && !string.IsNullOrWhiteSpace(UnformattedDiscountInfoBlock))
                    strBld.AppendLine(UnformattedDiscountInfoBlock);
                if (_printHelpers.GetValueOrDefault("DayFactorDiscountVisibility", DayFactorDiscountVisibility) && !string.IsNullOrWhiteSpace(UnformattedDayFactorDiscountInfoBlock))
                    strBld.AppendLine(UnformattedDayFactorDiscountInfoBlock);
                if (_printHelpers.GetValueOrDefault("ProjectNumberVisibility", ProjectNumberVisibility) && !string.IsNullOrWhiteSpace(UnformattedProjectNumberInfoBlock))
                    strBld.AppendLine(UnformattedProjectNumberInfoBlock);
                if (_printHelpers.GetValueOrDefault("DynamicUnitVisibility", DynamicUnitVisibility) && !string.IsNullOrWhiteSpace(UnformattedDynamicUnitInfoBlock))
                    strBld.AppendLine(UnformattedDynamicUnitInfoBlock);
                return strBld.ToString();
            }
        }

        /// <summary>
        /// Computes the visibility each info-block section will have during one printout and stores
        /// it per position in _printHelpers, keyed by the name of the position's own visibility
        /// property. Call it before reading InfoBlock for printing, and call
        /// ResetInfoBlockVisibilitiesForPrintout afterwards. printOverrideType controls how each
        /// print flag combines with the position's own setting.
        /// </summary>
        public static void SetInfoBlockVisibilitiesForPrintout(IEnumerable<Position> positionsToPrint, PrintOverrideType printOverrideType, bool printInfo1, bool printInfo2, bool printInfo3, bool printComment, bool printComment2, bool printManufacturer,
                                                               bool printManufacturerName, bool printArticleNumber, bool printSerialNumber, bool printProjectNumber, bool printPerformancePeriod, bool printDynamicUnit, bool printDiscount, bool printDayFactor,
                                                               bool printDayFactorDiscount, bool printWorkingDays, bool printDifferentWorkingDays, bool printContainerChildren)
        {
            // One PrintHelper per section. All of them carry the same override type; only the
            // Print flag differs. Each Property string must spell the public bool property of the
            // same name on Position, because it is looked up by reflection and also used as the
            // dictionary key InfoBlock asks for.
            var visibilityList = new List<PrintHelper>();
            var visibilityInfo = new PrintHelper { Property = "InfoVisibility", Print = printInfo1, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityInfo);
            var visibilityInfo2 = new PrintHelper { Property = "Info2Visibility", Print = printInfo2, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityInfo2);
            var visibilityInfo3 = new PrintHelper { Property = "Info3Visibility", Print = printInfo3, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityInfo3);
            var visibilityComment = new PrintHelper { Property = "CommentVisibility", Print = printComment, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityComment);
            var visibilityComment2 = new PrintHelper { Property = "Comment2Visibility", Print = printComment2, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityComment2);
            var visibilityManufacturerInfo = new PrintHelper { Property = "ManufacturerVisibility", Print = printManufacturer, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityManufacturerInfo);
            var visibilityManufacturerNameInfo = new PrintHelper { Property = "ManufacturerNameVisibility", Print = printManufacturerName, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityManufacturerNameInfo);
            var visibilityArticleNumberInfo = new PrintHelper { Property = "ArticleNumberVisibility", Print = printArticleNumber, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityArticleNumberInfo);
            var serialsInfo = new PrintHelper { Property = "SerialsVisibility", Print = printSerialNumber, PrintOverrideType = printOverrideType };
            visibilityList.Add(serialsInfo);
            var projectNumberInfo = new PrintHelper { Property = "ProjectNumberVisibility", Print = printProjectNumber, PrintOverrideType = printOverrideType };
            visibilityList.Add(projectNumberInfo);
            var visibilityPerformancePeriodInfo = new PrintHelper { Property = "PerformancePeriodVisibility", Print = printPerformancePeriod, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityPerformancePeriodInfo);
            var visibilityDynamicUnitInfo = new PrintHelper { Property = "DynamicUnitVisibility", Print = printDynamicUnit, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityDynamicUnitInfo);
            var visibilityDiscountInfo = new PrintHelper { Property = "DiscountVisibility", Print = printDiscount, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityDiscountInfo);
            var visibilityDayFactorInfo = new PrintHelper { Property = "DayFactorVisibility", Print = printDayFactor, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityDayFactorInfo);
            var visibilityDayFactorDiscountInfo = new PrintHelper { Property = "DayFactorDiscountVisibility", Print = printDayFactorDiscount, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityDayFactorDiscountInfo);
            var visibilityWorkingDaysInfo = new PrintHelper { Property = "WorkingDaysVisibility", Print = printWorkingDays, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityWorkingDaysInfo);
            var visibilityDifferentWorkingDaysInfo = new PrintHelper { Property = "DifferentWorkingDaysVisibility", Print = printDifferentWorkingDays, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityDifferentWorkingDaysInfo);
            var visibilityContainerChildrenInfo = new PrintHelper { Property = "ContainerChildrenVisibility", Print = printContainerChildren, PrintOverrideType = printOverrideType };
            visibilityList.Add(visibilityContainerChildrenInfo);
            foreach (var position in positionsToPrint)
            {
                // Starts each position with a fresh dictionary, which drops overrides from any
                // earlier printout. Helper positions stop here with the empty dictionary, so their
                // InfoBlock keeps following their own visibility properties.
                position._printHelpers = new Dictionary<string, bool>();
                if (position.IsHelperPosition) continue;
                foreach (var print in visibilityList)
                {
                    var visible = false;
                    // Reads the position's current setting by name so that the override rules
                    // below can keep it or replace it. If the property is not found, the starting
                    // value stays false.
                    var prop = position.GetType().GetProperty(print.Property, BindingFlags.Instance | BindingFlags.Public);
                    if (prop != null)
                        visible = (bool)prop.GetValue(position, null);
                    // Override rules. Exclusive: the print flag alone decides. Default: the flag
                    // can only hide, so a true flag keeps the position's own setting. Additional:
                    // the flag can only show, so a false flag keeps the own setting. Example:
                    // Default with printInfo2 = true and Info2Visibility = false stays false,
                    // while Additional with the same inputs becomes true.
                    if (print.PrintOverrideType == PrintOverrideType.Exclusive && print.Print)
                        visible = true;
                    else if (print.PrintOverrideType == PrintOverrideType.Exclusive && !print.Print)
                        visible = false;
                    else if (print.PrintOverrideType == PrintOverrideType.Default && !print.Print)
                        visible = false;
                    else if (print.PrintOverrideType == PrintOverrideType.Additional && print.Print)
                        visible = true;


                    // Sections other than Info, Info2 and Info3 count as filled here. Their blank
                    // texts are still filtered out later by InfoBlock's IsNullOrWhiteSpace checks.
                    bool nameFilled = true;
                    // Only InfoVisibility, Info2Visibility and Info3Visibility in the list start
                    // with "Info".
                    if (prop.Name.StartsWith("Info"))
                    {
                        // Strips the suffix to reach the text property, for example
                        // "Info2Visibility" becomes "Info2". An empty text stores false, so the
                        // section is hidden even under an Exclusive override.
                        nameFilled = !string.IsNullOrEmpty(position.GetPropertyByPath(prop.Name.Replace("Visibility", "")) as string);
                    }
                    // Keys in visibilityList are distinct, so each TryAdd adds a new entry into
                    // the freshly created dictionary.
                    position._printHelpers.TryAdd(print.Property, visible && nameFilled);
                }
            }
        }

        /// <summary>
        /// Ends a printout by emptying every position's override dictionary, after which InfoBlock
        /// again follows each position's own visibility properties.
        /// </summary>
        public static void ResetInfoBlockVisibilitiesForPrintout(IEnumerable<Position> positionsToPrint)
        {
            foreach (var position in positionsToPrint)
            {
                // Clears rather than replaces the dictionary, so each position needs an existing
                // dictionary: one created by SetInfoBlockVisibilitiesForPrintout or by an earlier
                // InfoBlock read.
                position._printHelpers.Clear();
            }
        }

        #endregion printout part

        #region Eigenschaften

        #region DisplayIndex

        /// <summary>
        /// Index der Anzeige (Projektverfolgung)
        /// </summary>
        public int DisplayIndex
        {
            get { return _displayIndex; }
            set
            {
                // DisplayIndexColumn and PositionColumn are derived from this value.
                SetPropertyField(ref _displayIndex, value);
            }
        }

        #endregion

        #region DisplayIndexColumn

        /// <summary>
        /// Index, wie er angezeigt werden soll
        /// </summary>
        public string DisplayIndexColumn
        {
            get
            {
                string dspIndex = string.Empty;

                // Zero or negative indexes show as an empty cell. For example, 3 gives "3" and 0
                // gives "".
                if (DisplayIndex > 0)
                {
                    dspIndex = DisplayIndex.ToString();
                }

                return dspIndex;
            }
        }

        #endregion

        #region PositionColumn

        /// <summary>
        /// Position für die Datagridanzeige
        /// </summary>
        public string PositionColumn
        {
            get
            {
                string posCol = string.Empty;

                // Hidden value-bearing positions get an empty cell. Only positions that fail the
                // first test can reach the line branch.
                if (!IsHidden && PositionType.IsValueableType(PositionType))
                {
                    posCol = DisplayIndexColumn;
                }
                else if (PositionType == PositionType.Line)
                {
                    posCol = LINE_COLUMN_CONTENT;
                }

                return posCol;
            }
        }
        #endregion

        #region TimeSpanColumn

        public string TimeSpanColumn
        {
            get
            {
                // Positions with at least one working day show the span text unless they are
                // subtotals, texts or wraps. A null or empty WorkingDays list falls through to the
                // line check or an empty string.
                if (WorkingDays != null && WorkingDays.Count > 0 && PositionType != PositionType.SubTotal && PositionType != PositionType.Text
                    && PositionType != PositionType.Wrap)
                {
                    return WorkingDay.GetWorkingDaysTimeSpanString(WorkingDays, false);
                }
                if (PositionType == PositionType.Line)
                {
                    return LINE_COLUMN_CONTENT;
                }

                return string.Empty;
            }
        }

        #endregion

        #region PlannedTimeColumn

        public string PlannedTimeSpanColumn
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (PositionType != PositionType.SubTotal && PositionType != PositionType.Text && PositionType != PositionType.Wrap)
                {
                    // The start comes from the planned start if set, otherwise from the first
                    // working day. Both use the configured short date format.
                    if (PlannedRuntimeStart != null) { sb.Append(PlannedRuntimeStart.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat)); }
                    else if (FirstWorkingDay != null) { sb.Append(FirstWorkingDay.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat)); }
                    // The end comes from the planned end, otherwise from LastWorkingDay, but only
                    // when FirstWorkingDay is set. The " - " separator is added only if a start
                    // was written. With only a planned end, the cell holds just the end date.
                    if (PlannedRuntimeEnd != null) { if (sb.Length > 0) { sb.Append(" - "); } sb.Append(PlannedRuntimeEnd.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat)); }
                    else if (FirstWorkingDay != null) { if (sb.Length > 0) { sb.Append(" - "); } sb.Append(LastWorkingDay.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat)); }
                }
                else if (PositionType == PositionType.Line)
                {
                    sb.Append(LINE_COLUMN_CONTENT);
                }

                return sb.ToString();
            }
        }

        #endregion

        #region PriceGroupColumn

        /// <summary>
        /// Preisgruppe für die Darstellung
        /// </summary>
        public string PriceGroupColumn
        {
            get
            {
                string tCol = string.Empty;

                // Only article, supply-article and service positions carry a price group. Other
                // types stay empty unless they are lines.
                if (PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
                {
                    tCol = PriceGroup.ToString();
                }
                else if (PositionType == PositionType.Line)
                {
                    tCol = LINE_COLUMN_CONTENT;
                }

                return tCol;
            }
        }
        #endregion

        #region SinglePriceColumn

        /// <summary>
        /// Preis inkl. Unterpositionen für die Darstellung
        /// </summary>
        public string SinglePriceColumn
        {
            get
            {
                string singlePriceCol = string.Empty;

                // The permission check runs on every read against the current user's combined
                // rights bitmask, so the cell reflects the rights of whoever is logged in when the
                // grid is drawn.
                if (PositionType.IsValueableType(PositionType) && !PricesAreHidden
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    singlePriceCol = SinglePriceIncludingSubPositions.ToString("N2");
                }
                else if (PositionType == PositionType.SubTotal && ShowSinglePriceOnSubTotal)
                {
                    // Subtotals show their price whenever ShowSinglePriceOnSubTotal is set. This
                    // branch depends only on that flag, not on PricesAreHidden or the rights check
                    // above.
                    singlePriceCol = SinglePriceIncludingSubPositions.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    singlePriceCol = LINE_COLUMN_CONTENT;
                }

                return singlePriceCol;
            }

            // Assignments are discarded, so the cell value always stays derived from
            // SinglePriceIncludingSubPositions.
            set
            {
                return;
            }
        }

        #endregion

        #region SinglePriceDiscountedColumn

        /// <summary>
        /// Rabattierter Einheitspreis für die Darstellung
        /// </summary>
        public string SinglePriceDiscountedColumn
        {
            get
            {
                string singlePriceDiscCol = string.Empty;

                if (PositionType.IsValueableType(PositionType) && !PricesAreHidden
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    singlePriceDiscCol = SinglePriceDiscounted.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    singlePriceDiscCol = LINE_COLUMN_CONTENT;
                }

                return singlePriceDiscCol;
            }

            set
            {
                return;
            }
        }

        #endregion

        #region SinglePriceDisplayColumn

        /// <summary>
        /// Preis inkl. Unterpositionen für die Darstellung bei der Angebotseingabe
        /// </summary>
        public string SinglePriceDisplayColumn
        {
            get
            {
                string singlePriceCol = string.Empty;

                if (PositionType.IsValueableType(PositionType) || PositionType == PositionType.SubTotal)
                {
                    // The second operand reduces to "not (subtotal without
                    // ShowSinglePriceOnSubTotal)". Value-bearing types therefore always pass it,
                    // and subtotals pass only with the flag set. PricesAreHidden is not consulted
                    // in this column.
                    if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES") &&
                        !(PositionType == PositionType.SubTotal && (PositionType != PositionType.SubTotal || !ShowSinglePriceOnSubTotal)))
                    {
                        decimal tempValue = SinglePriceIncludingSubPositions;
                        // Keeps full precision when the price has more than two decimals, so the
                        // entry grid does not hide them. For example, 12.345 shows as "12.345" via
                        // G29, while 12.5 rounds cleanly and shows as "12.50" via N2. G29 also
                        // omits the group separators that N2 inserts.
                        if (System.Math.Round(tempValue, 2) != tempValue)
                            singlePriceCol = tempValue.ToString("G29");
                        else
                            singlePriceCol = tempValue.ToString("N2");
                    }
                }
                else if (PositionType == PositionType.Line)
                {
                    singlePriceCol = LINE_COLUMN_CONTENT;
                }
                return singlePriceCol;
            }

            set
            {
                return;
            }
        }

        #endregion

        #region DynamicAmountColumn

        /// <summary>
        /// Dynamische Position Betrag für Arbeitsauftragsanlage
        /// </summary>
        public string DynamicAmountColumn
        {
            get
            {
                // Only positions with a dynamic calculation base show an amount. This column has
                // no type or rights check.
                if (!(CalculationBase == CalculationBase.Dynamic)) { return ""; }
                return DynamicAmount.ToString("N2");
            }
        }
        #endregion

        #region ExchangePriceColumn

        /// <summary>
        /// Wechselkurspreis inkl. Unterpositionen für die Darstellung
        /// </summary>
        public string ExchangePriceColumn
        {
            get
            {
                string exPriceColumn = string.Empty;

                // Same visibility rule as SinglePriceColumn's first branch, applied to
                // ExchangePrice.
                if (PositionType.IsValueableType(PositionType) && !PricesAreHidden
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    exPriceColumn = ExchangePrice.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    exPriceColumn = LINE_COLUMN_CONTENT;
                }

                return exPriceColumn;
            }
        }

        #endregion

        #region DailyFlatRateColumn

        /// <summary>
        /// Standardtag für die Darstellung
        /// </summary>
        public string DailyFlatRateColumn
        {
            get
            {
                string dayRateCol = string.Empty;

                // Daily flat rate under the same type, hidden-price and rights rule. The setter
                // below discards assigned values.
                if (PositionType.IsValueableType(PositionType) && !PricesAreHidden
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    dayRateCol = DailyFlatRate.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    dayRateCol = LINE_COLUMN_CONTENT;
                }

                return dayRateCol;
            }

            set
            {
                return;
            }
        }

        #endregion

        #region ExchangeDailyFlatRateColumn

        /// <summary>
        /// Standardtag für die Darstellung
        /// </summary>
        public string ExchangeDailyFlatRateColumn
        {
            get
            {
                string exDayRateCol = string.Empty;

                // Exchange-rate variant of the daily flat rate, with the same visibility rule.
                if (PositionType.IsValueableType(PositionType) && !PricesAreHidden
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    exDayRateCol = ExchangeDailyFlatRate.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    exDayRateCol = LINE_COLUMN_CONTENT;
                }

                return exDayRateCol;
            }

            set
            {
                return;
            }
        }

        #endregion

        #region TargetCurrency

        /// <summary>
        /// Currency that ExchangePriceTargetCurrency converts into.
        /// </summary>
        public Currency TargetCurrency
        {
            get
            {
                return _targetCurrency;
            }

            set
            {
                SetPropertyField(ref _targetCurrency, value);
            }
        }
        #endregion

        #region ExchangePriceTargetCurrency

        public decimal ExchangePriceTargetCurrency
        {
            get
            {
                // Recomputed on each read from ExchangePrice, the position's Currency,
                // TargetCurrency and ProcessHashcode. Changing TargetCurrency changes the next
                // result.
                return CalculationController.CalculateExchangePrice(ExchangePrice, Currency, TargetCurrency, ProcessHashcode);
            }
        }

        #endregion

        #region ListPrice

        public decimal ListPrice
        {
            // Not stored. Each read calls GetListPriceforCurrentPriceGroup again.
            get { return GetListPriceforCurrentPriceGroup(); }
        }

        #endregion

        #region ListPriceBinding

        public string ListPriceDisplayColumn
        {
            get
            {
                string listPriceCol = string.Empty;
                // Same rule as the other price columns. Each read reruns the list-price lookup
                // through ListPrice.
                if (PositionType.IsValueableType(PositionType) && !PricesAreHidden
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    listPriceCol = ListPrice.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    listPriceCol = LINE_COLUMN_CONTENT;
                }

                return listPriceCol;
            }
        }

        #endregion

        #region GetListPriceforCurrentPriceGroup

        /// <summary>
        /// Looks up the article's price for the position's current price group, calculation base,
        /// price presentation, tax and charged amount, evaluated at DateTime.Now. The result can
        /// therefore differ between reads at different times. Without an ArticleSummary it returns
        /// 0.
        /// </summary>
        public decimal GetListPriceforCurrentPriceGroup()
        {
            bool reductedForService;
            decimal reductedForServiceValue;
            var listPrice = 0.0M;

            if (ArticleSummary != null)
            {
                // The out results are not used further; only the returned price matters here.
                listPrice = ArticleController.GetPriceForPriceGroup(DataCollection.CurrentInstance.Configuration, ArticleSummary, PriceGroup, CalculationBase, PricePresentation, Tax, DateTime.Now, null, null, ChargedAmount, out reductedForService, out _, out reductedForServiceValue);
            }

            return listPrice;
        }

        #endregion

        #region ArticleCountColumn

        public string ArticleCountColumn
        {
            get
            {
                string tCol = string.Empty;

                if (PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
                {
                    // Shows how many entries the position's Articles collection holds, for the
                    // three article-like types only.
                    tCol = Articles.Count.ToString();
                }
                else if (PositionType == PositionType.Line)
                {
                    tCol = LINE_COLUMN_CONTENT;
                }

                return tCol;
            }
        }
        #endregion

        #region DiscountColumn

        /// <summary>
        /// Rabatt für die Darstellung
        /// </summary>
        public string DiscountColumn
        {
            get
            {
                string discountCol = string.Empty;
                // Subtotals show their discount only with ShowDiscountOnSubTotal. PricesAreHidden
                // is not consulted here, unlike the price columns.
                if ((PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service) || (PositionType == PositionType.SubTotal && ShowDiscountOnSubTotal))
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    discountCol = Discount.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    discountCol = LINE_COLUMN_CONTENT;
                }

                return discountCol;
            }
        }

        #endregion

        #region DiscountTotalColumn

        public string DiscountTotalColumn
        {
            get
            {
                string discountTotalCol = string.Empty;

                // Same rule as DiscountColumn, with ShowDiscountTotalOnSubTotal as the subtotal
                // switch.
                if ((PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service) || (PositionType == PositionType.SubTotal && ShowDiscountTotalOnSubTotal))
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    discountTotalCol = DiscountTotal.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    discountTotalCol = LINE_COLUMN_CONTENT;
                }

                return discountTotalCol;
            }
        }

        #endregion

        #region DayFactorDiscountColumn

        /// <summary>
        /// Tagesfaktorrabatt für die Darstellung
        /// </summary>
        public string DayFactorDiscountColumn
        {
            get
            {
                string DayFactorDiscountCol = string.Empty;
                // Article-like positions show the day-factor discount only when it is above zero.
                // A zero discount leaves the cell empty instead of showing 0.00.
                if (PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service) && !PricesAreHidden
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES")
                    && DayFactorDiscount > 0.0M)
                {
                    DayFactorDiscountCol = DayFactorDiscount.ToString("N2");
                }
                else if (PositionType == PositionType.SubTotal)
                {
                    // Subtotals always show the value, including 0.00, without the rights,
                    // hidden-price or positive-value checks.
                    DayFactorDiscountCol = DayFactorDiscount.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    DayFactorDiscountCol = LINE_COLUMN_CONTENT;
                }

                return DayFactorDiscountCol;
            }
        }
        #endregion

        #region Discount2

        public decimal Discount2
        {
            get { return _discount2; }
            set
            {
                // Dependent notifications are raised only when SetPropertyField reports a change.
                // The listed names are the derived prices, tax and totals that include the second
                // discount, so bound grids refresh them.
                if (SetPropertyField(ref _discount2, value))
                {
                    OnPropertyChanged("SinglePriceDiscounted");
                    OnPropertyChanged("SinglePriceDiscountedColumn");
                    OnPropertyChanged("DailyFlatRateDiscount");
                    OnPropertyChanged("TaxValue");
                    OnPropertyChanged("TaxValueColumn");
                    OnPropertyChanged("TotalNet");
                    OnPropertyChanged("TotalNetColumn");
                    OnPropertyChanged("Total");
                    OnPropertyChanged("TotalColumn");
                    OnPropertyChanged("DiscountTotal");
                    OnPropertyChanged("DiscountTotalColumn");
                }
            }
        }
        #endregion

        #region Discount2Column

        /// <summary>
        /// Rabatt für die Darstellung
        /// </summary>
        public string Discount2Column
        {
            get
            {
                string discountCol = string.Empty;

                // Unlike DiscountColumn, service positions are not included. Only article and
                // supply-article positions, or subtotals with ShowDiscountOnSubTotal, show the
                // second discount.
                if ((PositionType == PositionType.Article || PositionType == PositionType.SupplyArticle || (PositionType == PositionType.SubTotal && ShowDiscountOnSubTotal)) &&
                    UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    discountCol = Discount2.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    discountCol = LINE_COLUMN_CONTENT;
                }

                return discountCol;
            }
        }

        #endregion

        #region SubtotalDiscountedColumn

        public string SubtotalDiscountedColumn
        {
            get
            {
                string subDiscountCol = string.Empty;
                // Same visibility rule as the other price columns, applied to SubtotalDiscounted.
                if (PositionType.IsValueableType(PositionType) && !PricesAreHidden
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    subDiscountCol = SubtotalDiscounted.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    subDiscountCol = LINE_COLUMN_CONTENT;
                }

                return subDiscountCol;
            }
        }
        #endregion

        #region TaxColumn

        /// <summary>
        /// MwSt. für die Darstellung
        /// </summary>
        public string TaxColumn
        {
            get
            {
                string tCol = string.Empty;

                // The tax value is shown for every value-bearing position with no rights check,
                // using Tax's default ToString.
                if (PositionType.IsValueableType(PositionType))
                {
                    tCol = Tax.ToString();
                }
                else if (PositionType == PositionType.Line)
                {
                    tCol = LINE_COLUMN_CONTENT;
                }

                return tCol;
            }
        }

        #endregion

        #region TaxValueColumn

        public string TaxValueColumn
        {
            get
            {
                string taxCol = string.Empty;

                // Tax amount under the hidden-price and rights rule, unlike TaxColumn above.
                if (PositionType.IsValueableType(PositionType) && !PricesAreHidden
                    && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    taxCol = TaxValue.ToString("N2");
                }
                else if (PositionType == PositionType.Line)
                {
                    taxCol = LINE_COLUMN_CONTENT;
                }

                return taxCol;
            }
        }
        #endregion

        #region DayFactorColumn

        /// <summary>
        /// Tagesfaktor für die Darstellung
        /// </summary>
        public string DayFactorColumn
        {
            get
            {
                string dfCol = string.Empty;
                // One decimal place, so 1.26 shows as "1.3". Subtotals show the factor only with
                // ShowDayFactorOnSubTotal.
                if (PositionType.IsValueableType(PositionType))
                {
                    dfCol = DayFactor.ToString("N1");
                }
                else if (PositionType == PositionType.SubTotal && ShowDayFactorOnSubTotal)
                {
                    dfCol = DayFactor.ToString("N1");
                }
                else if (PositionType == PositionType.Line)
                {
                    dfCol = LINE_COLUMN_CONTENT;
                }

                return dfCol;
            }
        }

        #endregion

        #region PurchasingPriceDayFactorColumn

        /// <summary>
        /// Anzahl verkaufter Tage für die Darstellung
        /// </summary>
        public string PurchasingPriceDayFactorColumn
        {
            get
            {
                string tCol = string.Empty;

                // Uses the default ToString, so no fixed number of decimals is applied, unlike
                // DayFactorColumn.
                if (PositionType.IsValueableType(PositionType))
                {
                    tCol = PurchasingPriceDayFactor.ToString();
                }
                else if (PositionType == PositionType.Line)
                {
                    tCol = LINE_COLUMN_CONTENT;
                }

                return tCol;
            }
        }

        #endregion

        #endregion
    }
}
