/*
 * Builds the column definitions for several data grids as lists of GridColumnRepresentative, one
 * private static method per grid. Each method returns a list it has just created, so a caller can
 * add or remove entries without affecting other callers. The position lists are layered: the
 * shared list is the base, the incoming and outgoing lists start from it, and the rental list
 * starts from the outgoing one. A column added to the shared list therefore appears in all four,
 * and the order of the Add calls is the order of the final list. The installation-process list
 * works the other way: it takes the general process columns and removes seven of them by binding
 * name. Date and number format strings come from the caller and are passed into the columns that
 * show dates or amounts, while a few columns use fixed formats instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RenreTra.Common;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        /// <summary>
        /// Returns the process columns for the installation screen, which are the general process
        /// columns without the archive, cancel, status, assignment and tour columns. All three
        /// format strings are passed on unchanged to GetProcessColumns, so the columns that remain
        /// keep the formats they were built with.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessScreenInstallationProcessColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // A new list is used instead of removing from the list GetProcessColumns returns, so
            // the removals below cannot change that list.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>();

            // AddRange copies only references into the new list. Removing entries from result does
            // not shorten the source list, but the remaining column objects are the same instances
            // the source list holds.
            result.AddRange(GetProcessColumns(shortDateFormat, longDateFormat, numberFormat));

            // FirstOrDefault returns null when no column has this binding, and the null check then
            // skips the removal. The method therefore works whether or not GetProcessColumns
            // supplied the column. Only the first match is removed, so a second column with the
            // same binding would stay in the list.
            GridColumnRepresentative column = result.FirstOrDefault(c => c.Binding == "IsArchived");
            if (column != null)
            {
                result.Remove(column);
            }

            column = result.FirstOrDefault(c => c.Binding == "IsCancelled");
            if (column != null)
            {
                result.Remove(column);
            }

            // "Status" is a literal string, like the bindings around it. Renaming the status
            // property on the process model will therefore not update this binding name, and the
            // column would stay on the installation screen.
            column = result.FirstOrDefault(c => c.Binding == "Status");
            if (column != null)
            {
                result.Remove(column);
            }

            // The three assignment columns (rental articles, crew, transport) are removed one
            // after another using the same find-then-remove pattern. Each lookup runs on the list
            // as already shortened by the earlier removals.
            column = result.FirstOrDefault(c => c.Binding == "RentalArticlesAssigned");
            if (column != null)
            {
                result.Remove(column);
            }

            column = result.FirstOrDefault(c => c.Binding == "CrewAssigned");
            if (column != null)
            {
                result.Remove(column);
            }

            column = result.FirstOrDefault(c => c.Binding == "TransportAssigned");
            if (column != null)
            {
                result.Remove(column);
            }

            // The binding names are compared with ==, which is ordinal and case-sensitive. A
            // column bound to "gridTourprocess" would not match here and would stay in the list.
            column = result.FirstOrDefault(c => c.Binding == "GridTourprocess");
            if (column != null)
            {
                result.Remove(column);
            }

            // The result keeps the order of GetProcessColumns and only lacks the removed columns.
            // If none of the seven bindings occurs, it is an unchanged copy of the process
            // columns.
            return result;
        }

        /// <summary>
        /// Builds the liquidity grid for controlling: one bold name column, then twelve month
        /// columns and a total column. All thirteen numeric columns use the caller's numberFormat.
        /// </summary>
        private static List<GridColumnRepresentative> GetOfficeScreenControllingLiquidityColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // The name column gets its binding from nameof on ControllingLiquidityViewModel.Name,
            // so renaming that property changes this binding at compile time. The month and total
            // columns are plain string literals, and a rename on their side would not be picked up
            // here. The name column has an empty string header argument and is rendered through
            // the template "DataGridTemplateColumnBoundBold".
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, nameof(ViewModels.ControllingLiquidityViewModel.Name), "") {  TemplateName="DataGridTemplateColumnBoundBold" },
                new GridColumnRepresentative("January", "GridJanuary", numberFormat, true),
                new GridColumnRepresentative("February", "GridFebruary", numberFormat, true),
                new GridColumnRepresentative("March", "GridMarch", numberFormat, true),
                new GridColumnRepresentative("April", "GridApril", numberFormat, true),
                new GridColumnRepresentative("May", "GridMay", numberFormat, true),
                new GridColumnRepresentative("June", "GridJune", numberFormat, true),
                new GridColumnRepresentative("July", "GridJuly", numberFormat, true),
                new GridColumnRepresentative("August", "GridAugust", numberFormat, true),
                new GridColumnRepresentative("September", "GridSeptember", numberFormat, true),
                new GridColumnRepresentative("October", "GridOctober", numberFormat, true),
                new GridColumnRepresentative("November", "GridNovember", numberFormat, true),
                new GridColumnRepresentative("December", "GridDecember", numberFormat, true),
                new GridColumnRepresentative("Total", "GridTotalNet", numberFormat, true)
            };
        }

        /// <summary>
        /// Builds the five columns of the time table grid: name, start, end, category and a
        /// not-needed flag. None of the five constructor calls takes a format, so neither parameter
        /// reaches a column.
        /// </summary>
        private static List<GridColumnRepresentative> GetTimeTableColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("StartColumn", "GridDateStart", true),
                new GridColumnRepresentative("EndColumn", "GridDateEnd", true),
                new GridColumnRepresentative("TimeTableCategory", "TimeTableCategory", true),
                new GridColumnRepresentative("NotNeeded", "GridNotNeeded", true, true),
            };
        }

        /// <summary>
        /// Base list for every position grid in this class. Incoming, outgoing and rental position
        /// columns all start from the list this method returns.
        /// </summary>
        private static List<GridColumnRepresentative> GetSharedPositionColumns(string shortDateFormat, string numberFormat)
        {
            // A new list is created on each call. This matters because
            // GetSharedOutgoingPositionColumns and GetRentalPositionColumns append to the returned
            // list, and a shared cached list would collect their columns across calls. The
            // IsHighlighted checkbox is hidden by default and gets its enabled state from the
            // binding name "CanSetIsHighlighted".
            return new List<GridColumnRepresentative>()
                {
                    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsHighlighted", "GridIsHighlighted"){Version=2,IsVisible=false, IsEnabledBinding="CanSetIsHighlighted", ToolTipTranslationCode="ContextMenuHighlightPositionToolTip"},
			        new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "DynamicAmountColumn", "GridDynamicAmount"),
                    new GridColumnRepresentative("HighlightInfo", "HighlightInfo", false),
                };
        }

        /// <summary>
        /// Incoming positions get exactly the shared position columns and nothing more. A column
        /// that should appear only on incoming grids has to be added here, not in
        /// GetSharedPositionColumns.
        /// </summary>
        private static List<GridColumnRepresentative> GetSharedIncomingPositionColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = GetSharedPositionColumns(shortDateFormat, numberFormat);

            return result;
        }

        /// <summary>
        /// Extends the shared position columns with seven outgoing-only columns. These seven follow
        /// the three shared ones in this order, and the rental list below inherits them in the same
        /// positions.
        /// </summary>
        private static List<GridColumnRepresentative> GetSharedOutgoingPositionColumns(string shortDateFormat, string numberFormat)
        {
            List<GridColumnRepresentative> result = GetSharedPositionColumns(shortDateFormat, numberFormat);

            // DisposedQuantity uses the fixed format "N2" instead of numberFormat, so it always
            // shows two decimals with group separators. In an invariant culture, 1234.5 is shown
            // as "1,234.50".
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "DisposedQuantity", "GridDisposedQuantity") { Format = "N2" });

            // The reservation status column is a bound template column drawn by
            // "DataGridTemplateColumnBoundStatusColor". Its header uses the short translation
            // code, while tooltip and context menu use the longer "GridReservationStatus". It is
            // visible by default and carries Version 4.
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "ReservationStatus", "GridReservationStatusShort") { TemplateName = "DataGridTemplateColumnBoundStatusColor", IsVisible = true, ToolTipTranslationCode = "GridReservationStatus", ContextMenuTranslationCode = "GridReservationStatus", Version = 4 });

            result.Add(new GridColumnRepresentative("BillingType", "GridBillingType", false, false));

            // MarkedForInvoiceAmount is built with the four-argument overload and then gets
            // numberFormat through the Format initializer. The daily flat rate and time tracking
            // columns below pass numberFormat directly as a constructor argument instead.
            result.Add(new GridColumnRepresentative("MarkedForInvoiceAmount", "GridMarkedForInvoiceAmount", false, false){ Format = numberFormat });

            result.Add(new GridColumnRepresentative("DailyFlatRateColumn", "GridDailyFlatRate", numberFormat));

            result.Add(new GridColumnRepresentative("ExchangeDailyFlatRateColumn", "GridExchangeDailyFlatRate", numberFormat));

            result.Add(new GridColumnRepresentative("TotalTimeTrackingHoursToCharge", "GridTotalTimeTrackingHoursToCharge", numberFormat));

            return result;
        }

        /// <summary>
        /// Builds the full rental position grid. It starts from the outgoing columns, which in turn
        /// start from the shared ones, and then appends a long list of rental columns.
        /// shortDateFormat is used only by the date columns, numberFormat by the amount columns,
        /// and the weight and volume columns use a local fixed format.
        /// </summary>
        private static List<GridColumnRepresentative> GetRentalPositionColumns(string shortDateFormat, string numberFormat)
        {
            // The inherited ten columns (three shared, seven outgoing) stay at the front of the
            // list. Every Add below goes after them.
            List<GridColumnRepresentative> result = GetSharedOutgoingPositionColumns(shortDateFormat, numberFormat);

            // This and the following indicator columns all bind to "." and mostly have an empty
            // header. Apart from TemplateName, AdditionalIdentifier is the value that differs
            // between them, and SortMemberPath names the property used for sorting because the
            // binding itself is the same for all of them.
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "") { TemplateName = "DataGridTemplateColumnPositionIsDifferentFromArticleDataTemplate", IsVisible = true, ContextMenuTranslationCode = "GridPositionIsDifferentFromArticle", ToolTipTranslationCode = "ToolTipPositionIsDifferentFromArticle", AdditionalIdentifier = "IsDifferentFromArticle", SortMemberPath = "IsDifferentFromArticle", Version = 12 });

            // The general status column sorts by "StatusSortMember", not by a property matching
            // its AdditionalIdentifier. The header code "GridStatusGeneralHeadline" is separate
            // from the context menu code "GridStatusGeneral" and the tooltip code.
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridStatusGeneralHeadline") { TemplateName = "DataGridTemplateColumnPositionStatusGeneralDataTemplate", IsVisible = true, ContextMenuTranslationCode = "GridStatusGeneral", ToolTipTranslationCode = "ToolTipStatusGeneral", AdditionalIdentifier = "StatusGeneral", SortMemberPath = "StatusSortMember", Version = 12 });

            // The disposition status column is the only one in this block with a real binding
            // ("DispositionStatus") and a FolderTranslationCode ("GridStatus"). It reuses the
            // colored status template that the reservation status column gets in
            // GetSharedOutgoingPositionColumns.
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "DispositionStatus", "GridDispositionStatusShort") { ToolTipTranslationCode = "GridDispositionStatus", TemplateName = "DataGridTemplateColumnBoundStatusColor", IsVisible = true, ContextMenuTranslationCode = "GridDispositionStatus", FolderTranslationCode = "GridStatus", AdditionalIdentifier = "DispositionStatus", SortMemberPath = "DispositionStatus", Version = 12 });

            // Seven flag columns follow, each with its own data template and matching context menu
            // and tooltip codes. All are visible by default and have Version 13, except
            // IgnoreDispo, which has Version 14.
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "") { TemplateName = "DataGridTemplateColumnIsContainerChildDataTemplate", IsVisible = true, ContextMenuTranslationCode = "GridIsContainerChild", AdditionalIdentifier = "IsContainerChild", SortMemberPath = "IsContainerChild", Version = 13, ToolTipTranslationCode = "GridIsContainerChild" });
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "") { TemplateName = "DataGridTemplateColumnPositionIsChargedDataTemplate", IsVisible = true, ContextMenuTranslationCode = "GridIsCharged", AdditionalIdentifier = "IsCharged", SortMemberPath = "IsCharged", Version = 13, ToolTipTranslationCode = "GridIsCharged" });
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "") { TemplateName = "DataGridTemplateColumnPositionShowOnPacklistDataTemplate", IsVisible = true, ContextMenuTranslationCode = "GridShowOnPacklist", AdditionalIdentifier = "ShowOnPacklist", SortMemberPath = "IgnoreForDispo", Version = 13, ToolTipTranslationCode="GridShowOnPackList"  });
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "") { TemplateName = "DataGridTemplateColumnPositionIgnoreDispoDataTemplate", IsVisible = true, ContextMenuTranslationCode = "GridIgnoreDispo", AdditionalIdentifier = "IgnoreDispo", SortMemberPath = "IgnoreForDispo", Version = 14, ToolTipTranslationCode = "GridIgnoreDispo" });
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "") { TemplateName = "DataGridTemplateColumnPositionIgnoreForDeliveryDataTemplate", IsVisible = true, ContextMenuTranslationCode = "GridIgnoreForDelivery", AdditionalIdentifier = "IgnoreForDelivery", SortMemberPath = "IgnoreForDelivery", Version = 13, ToolTipTranslationCode = "GridIgnoreForDelivery" });
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "") { TemplateName = "DataGridTemplateColumnPositionOptionalPositionDataTemplate", IsVisible = true, ContextMenuTranslationCode = "GridOptionalPosition", AdditionalIdentifier = "OptionalPosition", SortMemberPath = "OptionalPosition", Version = 13, ToolTipTranslationCode = "GridOptionalPosition" });
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "") { TemplateName = "DataGridTemplateColumnPositionPricesAreHiddenDataTemplate", IsVisible = true, ContextMenuTranslationCode = "GridPricesAreHidden", AdditionalIdentifier = "PricesAreHidden", SortMemberPath = "PricesAreHidden", Version = 13, ToolTipTranslationCode = "GridPricesAreHidden" });

            // From here the calls mostly use the positional overloads. Several pass a trailing
            // string that differs from the first argument, for example "SinglePriceDisplayColumn"
            // with "SinglePrice" or "ChargedAmountColumn" with "ChargedAmount". Others pass null
            // there.
            result.Add(new GridColumnRepresentative("PositionColumn", "GridPosition", false, true, 2, "DisplayIndex"));
            // The description column binds to "." like the indicator columns but has a header
            // code, "GridDescription". It sorts by "NameTranslated", which also has its own plain
            // column further down.
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridDescription") { TemplateName = "DataGridTemplateColumnPositionNameDataTemplate", IsVisible = true, AdditionalIdentifier = "PositionNameTemplate", SortMemberPath = "NameTranslated", Version = 12 });
            result.Add(new GridColumnRepresentative("PosColumn", "GridPositionIndex2", false, false, 2, "Pos"));
            result.Add(new GridColumnRepresentative("PosColumnIndented", "GridPositionIndexIndented", false, false, 1, "Pos"));
            result.Add(new GridColumnRepresentative("OptionalPositionColumn", "GridPositionType", false, false, 1, null));
            result.Add(new GridColumnRepresentative("ArticleNumberColumn", "GridArticleNumber", false));
            // The requestable checkbox is hidden by default and is enabled through the binding
            // name "CanSetRequestable". The planned requestable date after it uses the caller's
            // short date format.
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsRequestable", "GridIsRequestable") { IsEnabledBinding = "CanSetRequestable", IsVisible = false });
            result.Add(new GridColumnRepresentative("PlannedRequestableDate", "GridPlannedRequestableDate", false, false, 3) { Format = shortDateFormat });
            result.Add(new GridColumnRepresentative("ManufacturerColumn", "GridManufacturer", false));
            result.Add(new GridColumnRepresentative("ManufacturerNameColumn", "GridManufacturerName", false));
            result.Add(new GridColumnRepresentative("InfoTranslated", "GridInfo", false));
            result.Add(new GridColumnRepresentative("Info2Translated", "GridInfo2", false));
            result.Add(new GridColumnRepresentative("Info3Translated", "GridInfo3", false));
            result.Add(new GridColumnRepresentative("PerformancePeriodColumn", "GridPerfomancePeriod", false));
            result.Add(new GridColumnRepresentative("TimeSpanColumn", "GridTimeSpan", false));
            result.Add(new GridColumnRepresentative("PlannedTimeSpanColumn", "GridPlannedRuntime", false));
            result.Add(new GridColumnRepresentative("PriceGroupColumn", "GridPriceGroup", false));
            // The price and amount columns in this stretch use the positional overload without a
            // format argument. Unlike the outgoing rate columns, they get neither numberFormat nor
            // a Format initializer here.
            result.Add(new GridColumnRepresentative("SinglePriceDisplayColumn", "GridSinglePrice", false, true, 2, "SinglePrice"));
            result.Add(new GridColumnRepresentative("ExchangePriceColumn", "GridExchangePriceProcessCurrency", false, false, 3, "ExchangePrice"));
            result.Add(new GridColumnRepresentative("ChargedAmountColumn", "GridAmount", false, true, 2, "ChargedAmount"));
            result.Add(new GridColumnRepresentative("Stock", "GridArticleStock", false, true));
            result.Add(new GridColumnRepresentative("TotalAmountCountColumn", "GridCountUsable", false, true, 1, "TotalAmountCount"));
            result.Add(new GridColumnRepresentative("AvailableAmountCountColumn", "GridAvailableAmountCount", false, true, 1, "AvailableAmountCount"));
            result.Add(new GridColumnRepresentative("BookedAmountCountColumn", "GridBookedAmountCount", false, true, 1, "BookedAmountCount"));
            result.Add(new GridColumnRepresentative("ReservedAmountCountColumn", "GridReservedAmountCount", false, true, 1, "ReservedAmountCount"));
            result.Add(new GridColumnRepresentative("LastCheckupColumn", "GridLastCheckUp", false, true, 1, "LastCheckup"));
            result.Add(new GridColumnRepresentative("Amount", "GridDisposedAmount", false, false, 1, null));
            result.Add(new GridColumnRepresentative("ExternalAmountColumn", "GridExternalAmountDevices", false, false, 1, "ExternalAmount"));
            result.Add(new GridColumnRepresentative("UnitColumn", "GridUnit", false, false, 1, null));
            result.Add(new GridColumnRepresentative("DiscountColumn", "GridDiscount", false, false, 3, "Discount"));
            result.Add(new GridColumnRepresentative("DiscountTotalColumn", "GridDiscountTotal", false, false, 3, "Discount"));
            result.Add(new GridColumnRepresentative("AccountColumn", "GridAccount", false, false, 1, null));
            result.Add(new GridColumnRepresentative("TaxColumn", "GridTax", false, false, 1, null));
            result.Add(new GridColumnRepresentative("TaxValueColumn", "GridTaxValue", false, false, 2, "TaxValue"));
            result.Add(new GridColumnRepresentative("DayFactorColumn", "GridFactor", false, false, 2, "DayFactor"));
            result.Add(new GridColumnRepresentative("DayFactorDiscountColumn", "GridDayFactorDiscount", false, false, 2, "DayFactorDiscount"));
            result.Add(new GridColumnRepresentative("ListPriceDisplayColumn", "GridListPrice", false, false, 2));
            result.Add(new GridColumnRepresentative("SubtotalFirstDayColumn", "GridSubtotalFirstDay", false, false, 1, "SubtotalDiscounted"));
            result.Add(new GridColumnRepresentative("SubtotalGrossFirstDayColumn", "GridSubtotalGrossFirstDay", false, false, 1, "Total"));
            // TotalNetDisplayColumn and TotalDisplayColumn both pass 5 in the integer position.
            // Their trailing strings are "SubtotalDiscounted" and "Total", the same strings used
            // by the first-day subtotal columns just above.
            result.Add(new GridColumnRepresentative("TotalNetDisplayColumn", "GridSubtotalFull", false, true, 5, "SubtotalDiscounted"));
            result.Add(new GridColumnRepresentative("TotalDisplayColumn", "GridTotalFull", false, false, 5, "Total"));
            result.Add(new GridColumnRepresentative("Skonto", "GridSkonto", true, false));
            result.Add(new GridColumnRepresentative("IsDirectDelivery", "GridIsDirectDelivery", true, false));
            // Both connected-position quantity columns use the fixed format "N2", like
            // DisposedQuantity. For example, 2.5 is shown as "2.50" whatever numberFormat the
            // caller passes. InquiredQuantity uses the two-argument overload and sets only Format.
            result.Add(new GridColumnRepresentative("OrderedQuantity", "GridOrderedQuantityConnectedPosition", false, false, 2) { Format = "N2" });
            result.Add(new GridColumnRepresentative("InquiredQuantity", "GridInquiredQuantityConnectedPosition") { Format = "N2" });
            result.Add(new GridColumnRepresentative("PositionSubGroupPath", "GridPositionSubGroupName", false, false, 2));
            result.Add(new GridColumnRepresentative("NameTranslated", "GridName", false, false));
            result.Add(new GridColumnRepresentative("ShortName", "GridShortname", false, false, 1, null));
            result.Add(new GridColumnRepresentative("RevisionColumn", "GridRevision", false, false, 1, null));
            result.Add(new GridColumnRepresentative("PlannedRuntimeIsDifferent", "GridPlannedRuntimeIsDifferent", true, false));
            // Five boolean state columns follow, all drawn by "DataGridTemplateColumnBoundStatus".
            // All are hidden by default and carry Version 2. Three of them bind to properties
            // whose names end in "Bool".
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "OfferRequested", "GridOfferRequested") { TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false, Version = 2 });

            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsCheckedTechnicallyBool", "GridIsCheckedTechnically") { TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false, Version = 2 });
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsCheckedFinanciallyBool", "GridIsCheckedFinancially") { TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false, Version = 2 });
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsFullyOrdered", "GridIsFullyOrdered") { TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false, Version = 2 });
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "HasConnectedOffer", "GridHasOffer") { TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false, Version = 2 });
            // The three installation and delivery date columns are hidden by default and formatted
            // with shortDateFormat. The first two set the format through an initializer on a
            // TextColumn, while the suggested date passes it as a constructor argument.
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "PlannedInstallationDate", "GridPlannedInstallationDate") { Format = shortDateFormat, IsVisible = false });
            result.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "DeliveryDate", "GridDeliveryDate") { Format = shortDateFormat, IsVisible = false });
            result.Add(new GridColumnRepresentative("SuggestedPlannedInstallationDate", "GridSuggestedPlannedInstallationDate", shortDateFormat, true) { IsVisible = false });
            result.Add(new GridColumnRepresentative("CalculationBase", "GridCalculationBase", false));
            // Nine sub-group hierarchy columns for levels 00 to 08 are built identically except
            // for their names. A deeper level needs another line with the same argument pattern.
            result.Add(new GridColumnRepresentative("SubGroupHierarchyLevel00", "GridSubGroupHierarchyLevel00", false, false, 1, null));
            result.Add(new GridColumnRepresentative("SubGroupHierarchyLevel01", "GridSubGroupHierarchyLevel01", false, false, 1, null));
            result.Add(new GridColumnRepresentative("SubGroupHierarchyLevel02", "GridSubGroupHierarchyLevel02", false, false, 1, null));
            result.Add(new GridColumnRepresentative("SubGroupHierarchyLevel03", "GridSubGroupHierarchyLevel03", false, false, 1, null));
            result.Add(new GridColumnRepresentative("SubGroupHierarchyLevel04", "GridSubGroupHierarchyLevel04", false, false, 1, null));
            result.Add(new GridColumnRepresentative("SubGroupHierarchyLevel05", "GridSubGroupHierarchyLevel05", false, false, 1, null));
            result.Add(new GridColumnRepresentative("SubGroupHierarchyLevel06", "GridSubGroupHierarchyLevel06", false, false, 1, null));
            result.Add(new GridColumnRepresentative("SubGroupHierarchyLevel07", "GridSubGroupHierarchyLevel07", false, false, 1, null));
            result.Add(new GridColumnRepresentative("SubGroupHierarchyLevel08", "GridSubGroupHierarchyLevel08", false, false, 1, null));
            // The purchasing, calculated-margin, actual-cost and margin columns follow in a fixed
            // order. That order is their order in the returned list.
            result.Add(new GridColumnRepresentative("PurchasingPriceNormalizedColumn", "GridPurchasingPriceNormalized", false, false, 2));
            result.Add(new GridColumnRepresentative("PurchasingPriceNormalizedTotalColumn", "GridCalculatedCostCumulated", false, false, 2));
            result.Add(new GridColumnRepresentative("PurchasingPriceDayFactorColumn", "GridPurchasingDayFactor", false, false, 1, "PurchasingPriceDayFactor"));
            result.Add(new GridColumnRepresentative("PurchasingAmountColumn", "GridPurchasingAmount", false, false, 1, null));
            result.Add(new GridColumnRepresentative("CalculatedMargeTotalColumn", "GridCalculatedContributionMargeCumulatedShort", false, false, 2));
            result.Add(new GridColumnRepresentative("CalculatedMargePercentageColumn", "GridCalculatedContributionMarginCumulatedFactor", false, false, 2));
            result.Add(new GridColumnRepresentative("ConnectedOrderCostNormalized", "GridConnectedOrderCostNormalized", false, false, 1, null));
            result.Add(new GridColumnRepresentative("ConnectedCost", "GridActualCostCumulated", false, false, 3));
            result.Add(new GridColumnRepresentative("MargeTotalColumn", "GridContributionMargeCumulatedShort", false, false, 2));
            result.Add(new GridColumnRepresentative("MargePercentageColumn", "GridContributionMarginFactor", false, false, 2));
            result.Add(new GridColumnRepresentative("UseTargetMargin", "GridUseTargetMargin", true, false));
            result.Add(new GridColumnRepresentative("TargetMargin", "GridTargetMargin", false, false, 1, null));
            result.Add(new GridColumnRepresentative("SinglePriceDiscountedColumn", "GridSinglePriceDiscounted", false, false, 1, null));
            // The fixed format "N5" is shared by the four weight and volume totals, so they show
            // five decimals with group separators independent of numberFormat. In an invariant
            // culture, 12.3 becomes "12.30000". Each pair of totals follows the boolean column
            // that names it as ignored.
            string weightVolumeFormat = "N5";
            result.Add(new GridColumnRepresentative("IgnoreWeights", "GridIgnoreWeights", true, false));
            result.Add(new GridColumnRepresentative("TotalNetWeightColumn", "GridTotalNetWeight", weightVolumeFormat));
            result.Add(new GridColumnRepresentative("TotalGrossWeightColumn", "GridTotalGrossWeight", weightVolumeFormat));
            result.Add(new GridColumnRepresentative("IgnoreVolumes", "GridIgnoreVolumes", true, false));
            result.Add(new GridColumnRepresentative("TotalNetVolumeColumn", "GridTotalNetVolume", weightVolumeFormat));
            result.Add(new GridColumnRepresentative("TotalGrossVolumeColumn", "GridTotalGrossVolume", weightVolumeFormat));
            result.Add(new GridColumnRepresentative("Taric", "GridTaric", false));
            result.Add(new GridColumnRepresentative("CountryOfOrigin", "GridCountryOfOrigin", false));
            result.Add(new GridColumnRepresentative("CostCenter", "GridCostCenter", false, false, 1, null));
            result.Add(new GridColumnRepresentative("CounterCostCenter", "GridCounterCostCenter", false, false, 1, null));
            // The eight kickback columns share FolderTranslationCode "GridKickback". Each uses a
            // "...Short" translation code for its header and the longer code without "Short" for
            // context menu and tooltip. Flag columns use the boolean overload, and marge and value
            // columns pass numberFormat.
            result.Add(new GridColumnRepresentative("IsGeneralKickbackable", "GridKickbackIsGeneralKickbackableShort", true, false, 2) { FolderTranslationCode = "GridKickback", ContextMenuTranslationCode = "GridKickbackIsGeneralKickbackable", ToolTipTranslationCode = "GridKickbackIsGeneralKickbackable" });
            result.Add(new GridColumnRepresentative("IsKickbackable", "GridKickbackIsKickbackableShort", true, false, 2) { FolderTranslationCode = "GridKickback", ContextMenuTranslationCode = "GridKickbackIsKickbackable", ToolTipTranslationCode = "GridKickbackIsKickbackable" });
            result.Add(new GridColumnRepresentative("KickbackMarge", "GridKickbackKickbackMargeShort", numberFormat, false, 2) { FolderTranslationCode = "GridKickback", ContextMenuTranslationCode = "GridKickbackKickbackMarge", ToolTipTranslationCode = "GridKickbackKickbackMarge" });
            result.Add(new GridColumnRepresentative("KickbackBaseIsTurnover", "GridKickbackKickbackBaseIsTurnoverShort", true, false, 2) { FolderTranslationCode = "GridKickback", ContextMenuTranslationCode = "GridKickbackKickbackBaseIsTurnover", ToolTipTranslationCode = "GridKickbackKickbackBaseIsTurnover" });
            result.Add(new GridColumnRepresentative("KickbackValue", "GridKickbackKickbackValueShort", numberFormat, false, 2) { FolderTranslationCode = "GridKickback", ContextMenuTranslationCode = "GridKickbackKickbackValue", ToolTipTranslationCode = "GridKickbackKickbackValue" });
            result.Add(new GridColumnRepresentative("IsKickbackable2", "GridKickbackIsKickbackable2Short", true, false, 2) { FolderTranslationCode = "GridKickback", ContextMenuTranslationCode = "GridKickbackIsKickbackable2", ToolTipTranslationCode = "GridKickbackIsKickbackable2" });
            result.Add(new GridColumnRepresentative("Kickback2Marge", "GridKickbackKickback2MargeShort", numberFormat, false, 2) { FolderTranslationCode = "GridKickback", ContextMenuTranslationCode = "GridKickbackKickback2Marge", ToolTipTranslationCode = "GridKickbackKickback2Marge" });
            result.Add(new GridColumnRepresentative("Kickback2BaseIsTurnover", "GridKickbackKickback2BaseIsTurnoverShort", true, false, 2) { FolderTranslationCode = "GridKickback", ContextMenuTranslationCode = "GridKickbackKickback2BaseIsTurnover", ToolTipTranslationCode = "GridKickbackKickback2BaseIsTurnover" });
            result.Add(new GridColumnRepresentative("Kickback2Value", "GridKickbackKickback2ValueShort", numberFormat, false, 2) { FolderTranslationCode = "GridKickback", ContextMenuTranslationCode = "GridKickbackKickback2Value", ToolTipTranslationCode = "GridKickbackKickback2Value" });
            // The remaining columns up to the comments, including audit fields such as Created,
            // Changed, CreatedBy and LastModifiedBy, use the six-argument overload with 1 and
            // null.
            result.Add(new GridColumnRepresentative("AnonymousSummaryArticleNameColumn", "GridArticleName", false, false, 1, null));
            result.Add(new GridColumnRepresentative("AlternativeParentPositionColumn", "GridAlternativeParentPosition", false, false, 1, null));
            result.Add(new GridColumnRepresentative("Created", "GridCreated", false, false, 1, null));
            result.Add(new GridColumnRepresentative("Changed", "GridChanged", false, false, 1, null));
            result.Add(new GridColumnRepresentative("CreatedBy", "GridAgent", false, false, 1, null));
            result.Add(new GridColumnRepresentative("LastModifiedBy", "GridLastModifiedBy", false, false, 1, null));
            result.Add(new GridColumnRepresentative("ADRPoints", "GridADRPoints", false, false, 1, null));
            result.Add(new GridColumnRepresentative("DisposedCrewTransportConcatted", "GridDisposedCrewTransport", false, false, 1, null));
            result.Add(new GridColumnRepresentative("Comment", "GridPositionComment", false, false, 1, null));
            result.Add(new GridColumnRepresentative("Comment2", "GridPositionComment2", false, false, 1, null));
            // The two price-combination flags are followed by four numeric columns grouped under
            // FolderTranslationCode "GridAddPriceToBaseCalculationBasics". Each of the four gets
            // numberFormat.
            result.Add(new GridColumnRepresentative("AddPriceToBasePosition", "GridAddPrice", true, false));
            result.Add(new GridColumnRepresentative("MultiplyPriceByBasePositionAmount", "GridMultiplyPrice", true, false));
            result.Add(new GridColumnRepresentative("SinglePriceNotCumulatedColumn", "GridSinglePriceNotCumulated", numberFormat) { FolderTranslationCode = "GridAddPriceToBaseCalculationBasics" });
            result.Add(new GridColumnRepresentative("SubtotalDiscountedNotCumulatedColumn", "GridSubtotalDiscountedNotCumulated", numberFormat) { FolderTranslationCode = "GridAddPriceToBaseCalculationBasics" });
            result.Add(new GridColumnRepresentative("DiscountParentAddPriceToBasePositionColumn", "GridDiscountParentAddPriceToBasePosition", numberFormat) { FolderTranslationCode = "GridAddPriceToBaseCalculationBasics" });
            result.Add(new GridColumnRepresentative("SubtotalDiscountedNotCumulated2Column", "GridSubtotalDiscountedNotCumulated2", numberFormat) { FolderTranslationCode = "GridAddPriceToBaseCalculationBasics" });
            result.Add(new GridColumnRepresentative("IsCase", "GridIsCase", true, false));
            // The last column uses the two-argument overload with no initializer. It ends the
            // rental list that callers receive, after all shared, outgoing and rental columns.
            result.Add(new GridColumnRepresentative("AdditionalBookingText", "GridAdditionalBookingText"));

            return result;

        }
    }
}
