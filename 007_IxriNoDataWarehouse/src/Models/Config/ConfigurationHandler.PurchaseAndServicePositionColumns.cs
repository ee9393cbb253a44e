/*
 * Builds the column lists for several kinds of position grid, one private static builder per kind,
 * each returning a List of GridColumnRepresentative entries. The purchase and charter builders
 * start from the list returned by GetSharedIncomingPositionColumns, and the service builder starts
 * from GetSharedOutgoingPositionColumns. Each then appends its own entries with List.Add, so the
 * shared entries come before the kind-specific ones in the returned list. The short builder
 * creates its list from scratch, and the markup builder returns the rental list as is.
 * shortDateFormat and numberFormat go to the shared builders and to the few date and price entries
 * that take a format argument.
 */
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        /// <summary>
        /// Purchase grid columns: the shared incoming set, then status and flag templates, position
        /// and article identifiers, price, amount and total columns, descriptive and date texts,
        /// four check-status flags, nine sub-group hierarchy levels, pricing, cost-center and audit
        /// columns. The list order is the order of the Add calls, so inserting an entry in the
        /// middle shifts the index of every entry after it.
        /// </summary>
        private static List<GridColumnRepresentative> GetPurchasePositionColumns(string shortDateFormat, string numberFormat)
        {
            // The Adds below append to the list this call returns rather than to a separate one. A
            // column that the shared builder also defines would therefore appear twice. The
            // formats are forwarded so the shared builder gets the same patterns as the date and
            // price entries added here.
            List<GridColumnRepresentative> list = GetSharedIncomingPositionColumns(shortDateFormat, numberFormat);

            // Sets no Version, unlike the status and flag templates after it. Its tooltip code
            // also differs from its context-menu code, which makes it the only such pair among
            // this method's flag templates.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsDifferentFromArticle", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIsDifferentFromArticle",
                IsVisible = true,
                ContextMenuTranslationCode = "GridPositionIsDifferentFromArticle",
                ToolTipTranslationCode = "ToolTipPositionIsDifferentFromArticle"
            });

            // The member argument is "." instead of a property name. SortMemberPath names Status
            // as the member for this entry, and the later entry that uses the same template and
            // translation codes sets no SortMemberPath.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
            {
                TemplateName = "DataGridTemplateColumnPositionStatus",
                IsVisible = true,
                ContextMenuTranslationCode = "GridStatus",
                SortMemberPath = "Status",
                ToolTipTranslationCode = "GridStatus",
                Version = 2
            });

            // IsVisible is not set here, while the neighbouring flag templates set it to true, so
            // this entry keeps the type's default visibility. The service list has the same entry,
            // and the charter list has none.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsContainerChild", "")
            {
                TemplateName = "DataGridTemplateColumnIsContainerChild",
                ContextMenuTranslationCode = "GridIsContainerChild",
                ToolTipTranslationCode = "GridIsContainerChild",
                Version = 2,
            });

            // The name template binds to "." and sets SortMemberPath to NameTranslated. The
            // NameTranslated text entry with header GridName further down is a separate column
            // over that same member name.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridDescription")
            {
                TemplateName = "DataGridTemplateColumnPositionName",
                IsVisible = true,
                SortMemberPath = "NameTranslated"
            });

            // The plain and indented index entries both end with the member argument Pos. They
            // differ in header code and in the integer argument, 2 here and 1 on the next line, so
            // they stay two independent columns.
            list.Add(new GridColumnRepresentative("PosColumn", "GridPositionIndex2", false, false, 2, "Pos"));
            list.Add(new GridColumnRepresentative("PosColumnIndented", "GridPositionIndexIndented", false, false, 1, "Pos"));
            // Three-argument form: member, header code and one flag, with no integer or trailing
            // member argument. Most plain entries in these lists use this form.
            list.Add(new GridColumnRepresentative("OptionalPositionColumn", "GridPositionType", false));

            // Uses the same template, visibility, codes and Version as the earlier status entry
            // but has no SortMemberPath.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
            {
                TemplateName = "DataGridTemplateColumnPositionStatus",
                IsVisible = true,
                ContextMenuTranslationCode = "GridStatus",
                ToolTipTranslationCode = "GridStatus",
                Version = 2
            });

            // The charged, packlist, dispo, delivery and optional-position templates share one
            // shape: BoundTemplateColumn, visible, Version 2, and matching context-menu and
            // tooltip codes. Only this charged entry binds to "." rather than to a named property.
            // Changing that shape in one list leaves the charter and service copies as they are.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIsCharged",
                IsVisible = true,
                ContextMenuTranslationCode = "GridIsCharged",
                ToolTipTranslationCode = "GridIsCharged",
                Version = 2
            });

            // The member is IsHiddenOnPacklist, while the template and translation codes are named
            // for showing on the packlist. The two names state the flag in opposite senses, so
            // renaming either side means checking the other.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsHiddenOnPacklist", "")
            {
                TemplateName = "DataGridTemplateColumnPositionShowOnPacklist",
                IsVisible = true,
                ContextMenuTranslationCode = "GridShowOnPacklist",
                ToolTipTranslationCode = "GridShowOnPacklist",
                Version = 2
            });

            // Binds IgnoreForDispo directly. The same entry, with identical settings, appears in
            // the charter and service lists.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IgnoreForDispo", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIgnoreDispo",
                IsVisible = true,
                ContextMenuTranslationCode = "GridIgnoreDispo",
                ToolTipTranslationCode = "GridIgnoreDispo",
                Version = 2
            });

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IgnoreForDelivery", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIgnoreForDelivery",
                IsVisible = true,
                ContextMenuTranslationCode = "GridIgnoreForDelivery",
                ToolTipTranslationCode = "GridIgnoreForDelivery",
                Version = 2
            });

            // The OptionalPosition template sits beside the OptionalPositionColumn text entry
            // added earlier with header GridPositionType. They use different member names and are
            // separate columns.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "OptionalPosition", "")
            {
                TemplateName = "DataGridTemplateColumnPositionOptionalPosition",
                IsVisible = true,
                ContextMenuTranslationCode = "GridOptionalPosition",
                ToolTipTranslationCode = "GridOptionalPosition",
                Version = 2
            });

            // PositionColumn is built with the same arguments in the purchase, charter and service
            // lists: flags false and true, integer 2 and trailing member DisplayIndex. The short
            // list uses the header code GridPosition for its own PosColumn entry.
            list.Add(new GridColumnRepresentative("PositionColumn", "GridPosition", false, true, 2, "DisplayIndex"));

            // Repeats the earlier name template with the same template, header code and sort
            // member.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridDescription")
            {
                TemplateName = "DataGridTemplateColumnPositionName",
                IsVisible = true,
                SortMemberPath = "NameTranslated"
            });

            // A five-argument form with integer 2 but no trailing member. This is also how the
            // charter and service lists add the article-number column under header GridBarcode.
            list.Add(new GridColumnRepresentative("ArticleNumberColumn", "GridBarcode", false, true, 2));

            // The single-price and charged-amount entries pass integer 2 and name SinglePrice and
            // ChargedAmount as trailing members. The display column names differ from those
            // members.
            list.Add(new GridColumnRepresentative("SinglePriceDisplayColumn", "GridSinglePrice", false, true, 2, "SinglePrice"));
            list.Add(new GridColumnRepresentative("ChargedAmountColumn", "GridAmount", false, true, 2, "ChargedAmount"));
            // ChargedAmountBefore is added only in this purchase list among the builders here.
            list.Add(new GridColumnRepresentative("ChargedAmountBefore", "GridAmountBefore", false, true));
            // Stock and Unit take the four-argument form with a second flag of true. The service
            // list adds UnitColumn in the three-argument form instead.
            list.Add(new GridColumnRepresentative("Stock", "GridArticleStock", false, true));
            list.Add(new GridColumnRepresentative("Unit", "GridUnit", false, true));
            // Both total entries use integer 5, the largest integer argument in this file. They
            // differ in the second flag: true for the net subtotal and false for the total.
            list.Add(new GridColumnRepresentative("TotalNetDisplayColumn", "GridSubtotalFull", false, true, 5, "SubtotalDiscounted"));
            list.Add(new GridColumnRepresentative("TotalDisplayColumn", "GridTotalFull", false, false, 5, "Total"));
            // Here LinkedProcess passes an extra true. The charter list builds the same member
            // with the three-argument form.
            list.Add(new GridColumnRepresentative("LinkedProcess", "GridLinkedProcess", false, true));

            // From here on, descriptive texts are added in the three-argument form, except the
            // sub-group path, which also takes integer 2.
            list.Add(new GridColumnRepresentative("InfoTranslated", "GridInfo", false));
            list.Add(new GridColumnRepresentative("PositionSubGroupPath", "GridPositionSubGroupName", false, false, 2));
            list.Add(new GridColumnRepresentative("NameTranslated", "GridName", false));
            list.Add(new GridColumnRepresentative("RevisionColumn", "GridRevision", false));
            // ValidUntil and DeliveryDate use the overload that takes shortDateFormat in place of
            // a flag, so the caller's date pattern reaches these two entries directly.
            list.Add(new GridColumnRepresentative("ValidUntil", "GridValidUntil", shortDateFormat));
            list.Add(new GridColumnRepresentative("DeliveryDate", "GridDeliveryDate", shortDateFormat));
            list.Add(new GridColumnRepresentative("AdditionalHandlingDays", "GridAdditionalHandlingDays", false));
            list.Add(new GridColumnRepresentative("ManufacturerColumn", "GridManufacturer", false));
            list.Add(new GridColumnRepresentative("ManufacturerNameColumn", "GridManufacturerName", false));
            list.Add(new GridColumnRepresentative("AnonymousSummaryArticleNameColumn", "GridArticleName", false));
            // ExchangePriceColumn passes integer 2 and trailing member ExchangePrice here and in
            // the charter list, but 3 in the service list.
            list.Add(new GridColumnRepresentative("ExchangePriceColumn", "GridExchangePriceProcessCurrency", false, false, 2, "ExchangePrice"));

            // The four check-status entries share the DataGridTemplateColumnBoundStatus template.
            // They differ only in member, header code and IsVisible. In this purchase list only
            // IsFullyOrdered is visible, while the charter list hides all four.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsCheckedTechnicallyBool", "GridIsCheckedTechnically")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                IsVisible = false,
                Version = 2
            });

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsCheckedFinanciallyBool", "GridIsCheckedFinancially")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                IsVisible = false,
                Version = 2
            });

            // Visible here, unlike the other three check-status flags in this list and unlike the
            // same entry in the charter list.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsFullyOrdered", "GridIsFullyOrdered")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                IsVisible = true,
                Version = 2
            });

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "HasOffer", "GridHasOffer")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                IsVisible = false,
                Version = 2
            });

            // A second IsContainerChild template with the same settings as the one added near the
            // top.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsContainerChild", "")
            {
                TemplateName = "DataGridTemplateColumnIsContainerChild",
                ContextMenuTranslationCode = "GridIsContainerChild",
                ToolTipTranslationCode = "GridIsContainerChild",
                Version = 2,
            });

            // CalculationBase passes true as its only flag, unlike the false passed by the
            // surrounding plain entries. It appears only in this list.
            list.Add(new GridColumnRepresentative("CalculationBase", "GridCalculationBase", true));
            // Nine hierarchy entries, 00 to 08, each with matching member and header-code
            // suffixes. Adding a level takes one more line that follows the same naming.
            list.Add(new GridColumnRepresentative("SubGroupHierarchyLevel00", "GridSubGroupHierarchyLevel00", false));
            list.Add(new GridColumnRepresentative("SubGroupHierarchyLevel01", "GridSubGroupHierarchyLevel01", false));
            list.Add(new GridColumnRepresentative("SubGroupHierarchyLevel02", "GridSubGroupHierarchyLevel02", false));
            list.Add(new GridColumnRepresentative("SubGroupHierarchyLevel03", "GridSubGroupHierarchyLevel03", false));
            list.Add(new GridColumnRepresentative("SubGroupHierarchyLevel04", "GridSubGroupHierarchyLevel04", false));
            list.Add(new GridColumnRepresentative("SubGroupHierarchyLevel05", "GridSubGroupHierarchyLevel05", false));
            list.Add(new GridColumnRepresentative("SubGroupHierarchyLevel06", "GridSubGroupHierarchyLevel06", false));
            list.Add(new GridColumnRepresentative("SubGroupHierarchyLevel07", "GridSubGroupHierarchyLevel07", false));
            list.Add(new GridColumnRepresentative("SubGroupHierarchyLevel08", "GridSubGroupHierarchyLevel08", false));
            // SinglePriceDiscountedColumn is added here and in the service list, but not in the
            // charter list.
            list.Add(new GridColumnRepresentative("SinglePriceDiscountedColumn", "GridSinglePriceDiscounted", false));
            // These two entries take numberFormat followed by false. They are the only entries
            // added in this method that use the caller's number pattern.
            list.Add(new GridColumnRepresentative("SourceSinglePrice", "GridSourceSinglePrice", numberFormat, false));
            list.Add(new GridColumnRepresentative("EffectiveSinglePrice", "GridEffectiveSinglePrice", numberFormat, false));
            // Cost-center, counter cost-center and account entries are plain three-argument
            // columns, built the same way in the charter list.
            list.Add(new GridColumnRepresentative("CostCenter", "GridCostCenter", false));
            list.Add(new GridColumnRepresentative("CounterCostCenter", "GridCounterCostCenter", false));
            list.Add(new GridColumnRepresentative("AccountColumn", "GridAccount", false));
            list.Add(new GridColumnRepresentative("InternalNote", "GridInternalNote", false));
            // The audit entries close the purchase, charter and service lists in the same order:
            // Created, Changed, CreatedBy under header GridAgent, then LastModifiedBy.
            list.Add(new GridColumnRepresentative("Created", "GridCreated", false));
            list.Add(new GridColumnRepresentative("Changed", "GridChanged", false));
            list.Add(new GridColumnRepresentative("CreatedBy", "GridAgent", false));
            list.Add(new GridColumnRepresentative("LastModifiedBy", "GridLastModifiedBy", false));

            // Returns the list obtained from the shared builder with this method's entries
            // appended.
            return list;
        }

        /// <summary>
        /// Charter grid columns: the same incoming base and flag templates as the purchase list,
        /// plus the day-based entries TimeSpanColumn, DayFactorColumn and DayFactorDiscountColumn.
        /// It leaves out ChargedAmountBefore, CalculationBase, the sub-group hierarchy levels,
        /// SinglePriceDiscountedColumn and the IsContainerChild template. It also changes the
        /// order: PositionColumn and the name template come before the Pos index entries, and the
        /// four check-status flags are all hidden.
        /// </summary>
        private static List<GridColumnRepresentative> GetCharterPositionColumns(string shortDateFormat, string numberFormat)
        {
            // Same incoming base as the purchase list, with both format strings forwarded
            // unchanged.
            List<GridColumnRepresentative> list = GetSharedIncomingPositionColumns(shortDateFormat, numberFormat);

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsDifferentFromArticle", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIsDifferentFromArticle",
                IsVisible = true,
                ContextMenuTranslationCode = "GridPositionIsDifferentFromArticle",
                ToolTipTranslationCode = "ToolTipPositionIsDifferentFromArticle"
            });

            // Unlike the purchase list's first status entry, this one sets no SortMemberPath.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
            {
                TemplateName = "DataGridTemplateColumnPositionStatus",
                IsVisible = true,
                ContextMenuTranslationCode = "GridStatus",
                ToolTipTranslationCode = "GridStatus",
                Version = 2
            });

            // The charged template binds to "." as in the other lists, while the flag templates
            // after it bind named properties.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIsCharged",
                IsVisible = true,
                ContextMenuTranslationCode = "GridIsCharged",
                ToolTipTranslationCode = "GridIsCharged",
                Version = 2
            });
            
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsHiddenOnPacklist", "")
            {
                TemplateName = "DataGridTemplateColumnPositionShowOnPacklist",
                IsVisible = true,
                ContextMenuTranslationCode = "GridShowOnPacklist",
                ToolTipTranslationCode = "GridShowOnPacklist",
                Version = 2
            });

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IgnoreForDispo", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIgnoreDispo",
                IsVisible = true,
                ContextMenuTranslationCode = "GridIgnoreDispo",
                ToolTipTranslationCode = "GridIgnoreDispo",
                Version = 2
            });

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IgnoreForDelivery", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIgnoreForDelivery",
                IsVisible = true,
                ContextMenuTranslationCode = "GridIgnoreForDelivery",
                ToolTipTranslationCode = "GridIgnoreForDelivery",
                Version = 2
            });

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "OptionalPosition", "")
            {
                TemplateName = "DataGridTemplateColumnPositionOptionalPosition",
                IsVisible = true,
                ContextMenuTranslationCode = "GridOptionalPosition",
                ToolTipTranslationCode = "GridOptionalPosition",
                Version = 2
            });

            // Added before the name template and the Pos index entries, the reverse of the
            // purchase order.
            list.Add(new GridColumnRepresentative("PositionColumn", "GridPosition", false, true, 2, "DisplayIndex"));

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridDescription")
            {
                TemplateName = "DataGridTemplateColumnPositionName",
                IsVisible = true,
                SortMemberPath = "NameTranslated"
            });

            list.Add(new GridColumnRepresentative("PosColumn", "GridPositionIndex2", false, false, 2, "Pos"));
            list.Add(new GridColumnRepresentative("PosColumnIndented", "GridPositionIndexIndented", false, false, 1, "Pos"));
            list.Add(new GridColumnRepresentative("OptionalPositionColumn", "GridPositionType", false));
            list.Add(new GridColumnRepresentative("ArticleNumberColumn", "GridBarcode", false, true, 2));

            // TimeSpanColumn is added only in this charter list among the builders here.
            list.Add(new GridColumnRepresentative("TimeSpanColumn", "GridTimeSpan", false));
            list.Add(new GridColumnRepresentative("SinglePriceDisplayColumn", "GridSinglePrice", false, true, 2, "SinglePrice"));
            list.Add(new GridColumnRepresentative("ChargedAmountColumn", "GridAmount", false, true, 2, "ChargedAmount"));
            list.Add(new GridColumnRepresentative("Stock", "GridArticleStock", false, true));
            list.Add(new GridColumnRepresentative("Unit", "GridUnit", false, true));
            list.Add(new GridColumnRepresentative("TotalNetDisplayColumn", "GridSubtotalFull", false, true, 5, "SubtotalDiscounted"));
            list.Add(new GridColumnRepresentative("TotalDisplayColumn", "GridTotalFull", false, false, 5, "Total"));
            // Three-argument form here, while the purchase list passes an extra true for the same
            // member.
            list.Add(new GridColumnRepresentative("LinkedProcess", "GridLinkedProcess", false));

            list.Add(new GridColumnRepresentative("InfoTranslated", "GridInfo", false));
            list.Add(new GridColumnRepresentative("PositionSubGroupPath", "GridPositionSubGroupName", false, false, 2));
            list.Add(new GridColumnRepresentative("NameTranslated", "GridName", false));
            list.Add(new GridColumnRepresentative("RevisionColumn", "GridRevision", false));
            // The date entries use the shortDateFormat overload, as in the purchase list.
            list.Add(new GridColumnRepresentative("ValidUntil", "GridValidUntil", shortDateFormat));
            list.Add(new GridColumnRepresentative("DeliveryDate", "GridDeliveryDate", shortDateFormat));
            list.Add(new GridColumnRepresentative("AdditionalHandlingDays", "GridAdditionalHandlingDays", false));
            list.Add(new GridColumnRepresentative("ManufacturerColumn", "GridManufacturer", false));
            list.Add(new GridColumnRepresentative("ManufacturerNameColumn", "GridManufacturerName", false));
            list.Add(new GridColumnRepresentative("AnonymousSummaryArticleNameColumn", "GridArticleName", false));
            list.Add(new GridColumnRepresentative("ExchangePriceColumn", "GridExchangePriceProcessCurrency", false, false, 2, "ExchangePrice"));
            // Built with the type, member and header overload as a TextColumn rather than a
            // template column. It is the only entry in this file with Version 3. Its
            // SortMemberPath is DayFactor, a different name from the member DayFactorColumn.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "DayFactorColumn", "GridFactor")
            {
                Version = 3,
                SortMemberPath = "DayFactor"
            });
            // Follows the factor entry with integer 2 and trailing member DayFactorDiscount.
            list.Add(new GridColumnRepresentative("DayFactorDiscountColumn", "GridDayFactorDiscount", false, false, 2, "DayFactorDiscount"));

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsCheckedTechnicallyBool", "GridIsCheckedTechnically")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                IsVisible = false,
                Version = 2
            });

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsCheckedFinanciallyBool", "GridIsCheckedFinancially")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                IsVisible = false,
                Version = 2
            });

            // Hidden here, while the purchase list shows IsFullyOrdered.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsFullyOrdered", "GridIsFullyOrdered")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                IsVisible = false,
                Version = 2
            });

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "HasOffer", "GridHasOffer")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                IsVisible = false,
                Version = 2
            });

            // Among this method's own entries, numberFormat reaches only these two price columns.
            list.Add(new GridColumnRepresentative("SourceSinglePrice", "GridSourceSinglePrice", numberFormat, false));
            list.Add(new GridColumnRepresentative("EffectiveSinglePrice", "GridEffectiveSinglePrice", numberFormat, false));
            list.Add(new GridColumnRepresentative("CostCenter", "GridCostCenter", false));
            list.Add(new GridColumnRepresentative("CounterCostCenter", "GridCounterCostCenter", false));
            list.Add(new GridColumnRepresentative("AccountColumn", "GridAccount", false));
            list.Add(new GridColumnRepresentative("InternalNote", "GridInternalNote", false));
            list.Add(new GridColumnRepresentative("Created", "GridCreated", false));
            list.Add(new GridColumnRepresentative("Changed", "GridChanged", false));
            list.Add(new GridColumnRepresentative("CreatedBy", "GridAgent", false));
            list.Add(new GridColumnRepresentative("LastModifiedBy", "GridLastModifiedBy", false));

            // Returns the shared incoming list, extended with the charter entries.
            return list;
        }
        
        /// <summary>
        /// Service grid columns. Starts from the outgoing base and adds status and flag templates,
        /// a disposition-status template, identifiers, three info texts, single and exchange
        /// prices, then amount, discount, tax and total columns. Further groups cover calculated
        /// and realised margin and cost, margin and pricing-rule flags, comments and audit columns.
        /// No entry added here takes a format string, so shortDateFormat and numberFormat reach
        /// only GetSharedOutgoingPositionColumns.
        /// </summary>
        private static List<GridColumnRepresentative> GetServicePositionColumns(string shortDateFormat, string numberFormat)
        {
            // The outgoing base, rather than the incoming one, is what sets this list apart from
            // the purchase and charter lists.
            List<GridColumnRepresentative> list = GetSharedOutgoingPositionColumns(shortDateFormat, numberFormat);
          
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsDifferentFromArticle", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIsDifferentFromArticle",
                IsVisible = true, 
                ContextMenuTranslationCode = "GridPositionIsDifferentFromArticle",
                ToolTipTranslationCode = "ToolTipPositionIsDifferentFromArticle"
            });

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
            {
                TemplateName = "DataGridTemplateColumnPositionStatus",
                IsVisible = true,
                ContextMenuTranslationCode = "GridStatus",
                ToolTipTranslationCode = "GridStatus",
                Version = 2
            });

            // The only entry in this file that sets FolderTranslationCode. It uses the
            // DataGridTemplateColumnBoundStatusColor template and a short header code, while the
            // tooltip and context menu use the full GridDispositionStatus code. Version is not
            // set.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "DispositionStatus", "GridDispositionStatusShort")
            {
                ToolTipTranslationCode = "GridDispositionStatus",
                TemplateName = "DataGridTemplateColumnBoundStatusColor",
                IsVisible = true, 
                ContextMenuTranslationCode = "GridDispositionStatus",
                FolderTranslationCode = "GridStatus"
            });

            // IsVisible is left unset, as in the purchase list's IsContainerChild entries.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsContainerChild", "")
            {
                TemplateName = "DataGridTemplateColumnIsContainerChild",
                ContextMenuTranslationCode = "GridIsContainerChild",
                ToolTipTranslationCode = "GridIsContainerChild",
                Version = 2,
            });

            // Same charged template as in the other lists, binding to "."; the flag templates
            // after it bind named properties.
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIsCharged",
                IsVisible = true,
                ContextMenuTranslationCode = "GridIsCharged",
                ToolTipTranslationCode = "GridIsCharged",
                Version = 2
            });
            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsHiddenOnPacklist", "")
            {
                TemplateName = "DataGridTemplateColumnPositionShowOnPacklist",
                IsVisible = true,
                ContextMenuTranslationCode = "GridShowOnPacklist",
                ToolTipTranslationCode = "GridShowOnPacklist",
                Version = 2
            });

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IgnoreForDispo", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIgnoreDispo",
                IsVisible = true,
                ContextMenuTranslationCode = "GridIgnoreDispo",
                ToolTipTranslationCode = "GridIgnoreDispo",
                Version = 2
            });

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IgnoreForDelivery", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIgnoreForDelivery",
                IsVisible = true,
                ContextMenuTranslationCode = "GridIgnoreForDelivery",
                ToolTipTranslationCode = "GridIgnoreForDelivery",
                Version = 2
            });

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "OptionalPosition", "")
            {
                TemplateName = "DataGridTemplateColumnPositionOptionalPosition",
                IsVisible = true,
                ContextMenuTranslationCode = "GridOptionalPosition",
                ToolTipTranslationCode = "GridOptionalPosition",
                Version = 2
            });

            // As in the charter list, PositionColumn and the name template come before the Pos
            // index entries.
            list.Add(new GridColumnRepresentative("PositionColumn", "GridPosition", false, true, 2, "DisplayIndex"));

            list.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridDescription")
            {
                TemplateName = "DataGridTemplateColumnPositionName",
                IsVisible = true,
                SortMemberPath = "NameTranslated"
            });

            list.Add(new GridColumnRepresentative("PosColumn", "GridPositionIndex2", false, false, 2, "Pos"));
            list.Add(new GridColumnRepresentative("PosColumnIndented", "GridPositionIndexIndented", false, false, 1, "Pos"));
            list.Add(new GridColumnRepresentative("OptionalPositionColumn", "GridPositionType", false));
            list.Add(new GridColumnRepresentative("ArticleNumberColumn", "GridBarcode", false, true, 2));
            // Manufacturer entries come right after the identifiers here, while the purchase and
            // charter lists put them among the descriptive texts.
            list.Add(new GridColumnRepresentative("ManufacturerColumn", "GridManufacturer", false));
            list.Add(new GridColumnRepresentative("ManufacturerNameColumn", "GridManufacturerName", false));
            list.Add(new GridColumnRepresentative("InfoTranslated", "GridInfo", false));
            // Info2Translated and Info3Translated exist only in this list; the other builders add
            // just InfoTranslated.
            list.Add(new GridColumnRepresentative("Info2Translated", "GridInfo2", false));
            list.Add(new GridColumnRepresentative("Info3Translated", "GridInfo3", false));
            // The header code is spelled GridPerfomancePeriod and must match its translation key
            // exactly.
            list.Add(new GridColumnRepresentative("PerformancePeriodColumn", "GridPerfomancePeriod", false));
            list.Add(new GridColumnRepresentative("PriceGroupColumn", "GridPriceGroup", false));
            list.Add(new GridColumnRepresentative("SinglePriceDisplayColumn", "GridSinglePrice", false, true, 2, "SinglePrice"));
            // ExchangePriceColumn passes integer 3 here, against 2 in the purchase and charter
            // lists, and sits directly after the single price.
            list.Add(new GridColumnRepresentative("ExchangePriceColumn", "GridExchangePriceProcessCurrency", false, false, 3, "ExchangePrice"));
            list.Add(new GridColumnRepresentative("ChargedAmountColumn", "GridAmount", false, true, 2, "ChargedAmount"));
            list.Add(new GridColumnRepresentative("Stock", "GridArticleStock", false, true));
            // This list uses the member UnitColumn in the three-argument form, where the purchase
            // and charter lists add Unit with an extra true.
            list.Add(new GridColumnRepresentative("UnitColumn", "GridUnit", false));
            // Discount and tax value take integers 3 and 2 with the trailing members Discount and
            // TaxValue, while TaxColumn is a plain entry.
            list.Add(new GridColumnRepresentative("DiscountColumn", "GridDiscount", false, false, 3, "Discount"));
            list.Add(new GridColumnRepresentative("AccountColumn", "GridAccount", false));
            list.Add(new GridColumnRepresentative("TaxColumn", "GridTax", false));
            list.Add(new GridColumnRepresentative("TaxValueColumn", "GridTaxValue", false, false, 2, "TaxValue"));
            list.Add(new GridColumnRepresentative("TotalNetDisplayColumn", "GridSubtotalFull", false, true, 5, "SubtotalDiscounted"));
            list.Add(new GridColumnRepresentative("TotalDisplayColumn", "GridTotalFull", false, false, 5, "Total"));
            // LastCheckupColumn uses integer 1 with trailing member LastCheckup, the only use of 1
            // in this method.
            list.Add(new GridColumnRepresentative("LastCheckupColumn", "GridLastCheckUp", false, false, 1, "LastCheckup"));
            // Skonto passes true as its first flag, like the pricing-rule flags and
            // UseTargetMargin further down.
            list.Add(new GridColumnRepresentative("Skonto", "GridSkonto", true));
            list.Add(new GridColumnRepresentative("PositionSubGroupPath", "GridPositionSubGroupName", false, false, 2));
            list.Add(new GridColumnRepresentative("NameTranslated", "GridName", false));
            list.Add(new GridColumnRepresentative("RevisionColumn", "GridRevision", false));

            // The calculated purchasing and margin entries take integer 2, except
            // PurchasingAmountColumn, which uses the three-argument form.
            list.Add(new GridColumnRepresentative("PurchasingPriceNormalizedColumn", "GridPurchasingPriceNormalized", false, false, 2));
            list.Add(new GridColumnRepresentative("PurchasingPriceNormalizedTotalColumn", "GridCalculatedCostCumulated", false, false, 2));
            list.Add(new GridColumnRepresentative("PurchasingAmountColumn", "GridPurchasingAmount", false));
            list.Add(new GridColumnRepresentative("CalculatedMargeTotalColumn", "GridCalculatedContributionMargeCumulatedShort", false, false, 2));
            list.Add(new GridColumnRepresentative("CalculatedMargePercentageColumn", "GridCalculatedContributionMarginCumulatedFactor", false, false, 2));

            // The connected-cost entries are plain three-argument columns between the calculated
            // and the realised margin groups.
            list.Add(new GridColumnRepresentative("ConnectedOrderCostNormalized", "GridConnectedOrderCostNormalized", false));
            list.Add(new GridColumnRepresentative("ConnectedCost", "GridActualCostCumulated", false));

            // The realised margin entries mirror the calculated pair above with integer 2, under
            // different header codes.
            list.Add(new GridColumnRepresentative("MargeTotalColumn", "GridContributionMargeCumulatedShort", false, false, 2));
            list.Add(new GridColumnRepresentative("MargePercentageColumn", "GridContributionMarginFactor", false, false, 2));
            // UseTargetMargin passes true, false and 2, and the TargetMargin entry after it passes
            // false, false and 2.
            list.Add(new GridColumnRepresentative("UseTargetMargin", "GridUseTargetMargin", true, false, 2));
            list.Add(new GridColumnRepresentative("TargetMargin", "GridTargetMargin", false, false, 2));

            list.Add(new GridColumnRepresentative("SinglePriceDiscountedColumn", "GridSinglePriceDiscounted", false));
            list.Add(new GridColumnRepresentative("CostCenter", "GridCostCenter", false));
            list.Add(new GridColumnRepresentative("CounterCostCenter", "GridCounterCostCenter", false));
            // The disposed-crew, comment and pricing-rule entries appear only in this service list
            // among the builders here.
            list.Add(new GridColumnRepresentative("DisposedCrewTransportConcatted", "GridDisposedCrewTransport", false));
            list.Add(new GridColumnRepresentative("Comment", "GridPositionComment", false));
            list.Add(new GridColumnRepresentative("Comment2", "GridPositionComment2", false));
            // Both pricing-rule entries pass true as their only flag.
            list.Add(new GridColumnRepresentative("AddPriceToBasePosition", "GridAddPrice", true));
            list.Add(new GridColumnRepresentative("MultiplyPriceByBasePositionAmount", "GridMultiplyPrice", true));
            list.Add(new GridColumnRepresentative("Created", "GridCreated", false));
            list.Add(new GridColumnRepresentative("Changed", "GridChanged", false));
            list.Add(new GridColumnRepresentative("CreatedBy", "GridAgent", false));
            list.Add(new GridColumnRepresentative("LastModifiedBy", "GridLastModifiedBy", false));

            // Returns the shared outgoing list, extended with the service entries.
            return list;
        }

        /// <summary>
        /// Builds a compact list from scratch instead of extending a shared base, and uses neither
        /// format string. It holds seven entries: index, untranslated name template, amount, net
        /// subtotal, account and the two cost-center columns. Several member names differ from
        /// those in the longer lists, for example Account against AccountColumn and TotalNetColumn
        /// against TotalNetDisplayColumn.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortPositionColumns(string shortDateFormat, string numberFormat)
        {
            // A new list is created on each call, so a caller that modifies the result does not
            // change the list returned by later calls.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("PosColumn", "GridPosition", false, true, 1, "Pos"),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridName")
                {
                    TemplateName = "DataGridTemplateColumnPositionNameNotTranslated",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridNotTranslated",
                    ToolTipTranslationCode = "GridNotTranlated",
                    Version = 2
                },

                new GridColumnRepresentative("ChargedAmountColumn", "GridAmount", false, true,1, "ChargedAmount"),
                new GridColumnRepresentative("TotalNetColumn", "GridSubtotalFull", false, true, 1, "SubtotalDiscounted"),
                new GridColumnRepresentative("Account", "GridAccount", false, true, 1, "Account"),
                new GridColumnRepresentative("CostCenter", "GridCostCenter", false),
                new GridColumnRepresentative("CounterCostCenter", "GridCounterCostCenter", false)

            };
        }

        /// <summary>
        /// Markup positions reuse the rental column definition as is, with both format strings
        /// passed straight through, so any change to the rental columns also changes this grid.
        /// </summary>
        private static List<GridColumnRepresentative> GetMarkupPositionColumns(string shortDateFormat, string numberFormat) 
        {
            return GetRentalPositionColumns(shortDateFormat, numberFormat);
        }
    }
}
