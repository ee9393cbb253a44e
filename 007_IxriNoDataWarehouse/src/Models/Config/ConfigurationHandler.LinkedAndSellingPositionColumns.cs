/*
 * Builds the column definitions for several data grids as lists of GridColumnRepresentative, each
 * entry pairing a binding member with a translation code for its header, plus further display
 * settings from constructor arguments and object initializers. Most methods return a newly built
 * list. Several reuse GetRentalPositionColumns, and the linked order variant puts a selection
 * checkbox in front and passes the rental columns through AddBindingPrefix with "Content" first.
 * The selling position list starts from GetSharedOutgoingPositionColumns and appends a long series
 * of columns, so the order of the Add calls is the column order. The methods touch no fields; the
 * caller's date and number format strings flow into the columns that use them.
 */
using System;
using System.Collections.Generic;
using IxriNo;
using IxriNo.DataWarehouse;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        #region PrivateFunctions

        #region GridColumns
        /// <summary>
        /// The result order is fixed: the IsSelected checkbox comes first, then every rental
        /// position column. Only shortDateFormat and numberFormat are handed on to
        /// GetRentalPositionColumns, so the rental columns are the only ones that receive formats.
        /// </summary>
        private static List<GridColumnRepresentative> GetLinkedOrderPositionColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // The list is seeded with the checkbox column so it stays at index 0 after AddRange.
            // Its IsSelected binding keeps no prefix because AddBindingPrefix later runs on the
            // rental list alone.
            List<GridColumnRepresentative> linkedOrderPositions = new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsSelected", "GridLink")
            };

            List<GridColumnRepresentative> rentalPositions = GetRentalPositionColumns(shortDateFormat, numberFormat);
            // This must run before AddRange. Applied to linkedOrderPositions afterwards,
            // AddBindingPrefix would also receive the IsSelected checkbox. "Content" matches the
            // "Content."-rooted paths that GetSelectableRentalPositionColumns writes out by hand.
            AddBindingPrefix(rentalPositions, "Content");
            // AddRange copies references, so the prefixed column objects from
            // GetRentalPositionColumns become the tail of this list without being duplicated.
            linkedOrderPositions.AddRange(rentalPositions);

            return linkedOrderPositions;
        }

        /// <summary>
        /// Gibt die Spalten für die Liste zu verknüpfter Ausgangspositionen zurück
        /// </summary>
        /// <param name="shortDateFormat">Kurzes Datumsformat</param>
        /// <param name="dateFormat">Datumsformat</param>
        /// <param name="numberFormat">Zahlenformat</param>
        /// <returns>Spalten für die Liste zu verknüpfter Ausgangspositionen</returns>
        private static List<GridColumnRepresentative> GetLinkedSourcePositionColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // Unlike GetLinkedOrderPositionColumns, this adds no selection checkbox and does not
            // call AddBindingPrefix. The caller gets back the very list object that
            // GetRentalPositionColumns returned, unchanged.
            return GetRentalPositionColumns(shortDateFormat, numberFormat);
        }

        /// <summary>
        /// Methode zum Abrufen der Spaltendarstellungen für die Venue-Datengrid.
        /// </summary>
        /// <param name="shortDateFormat">Das kurze Datumsformat für die Anzeige von Datumsfeldern.</param>
        /// <param name="dateFormat">Das vollständige Datumsformat für die Anzeige von Datumsfeldern.</param>
        /// <param name="numberFormat">Das Zahlenformat für die Anzeige von numerischen Feldern.</param>
        /// <returns>Eine Liste von GridColumnRepresentative-Objekten für die Venue-Daten
        /// </returns>
        private static List<GridColumnRepresentative> GetVenueColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // Each call builds a new list, so callers may reorder or trim it without affecting
            // later calls. The entries run in a fixed order: address fields, three detail fields,
            // two contact blocks of name, phone and mail, then Created and Changed. Only those
            // last two use the four-argument constructor, with both flags false; all others pass
            // true as the single flag.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Street", "GridStreet", true),
                new GridColumnRepresentative("Zipcode", "GridZipcode", true),
                new GridColumnRepresentative("City", "GridCity", true),
                new GridColumnRepresentative("Assignment", "GridAssignment", true),
                new GridColumnRepresentative("Country", "GridCountry", true),
                new GridColumnRepresentative("AddressAddition", "GridAddressAddition", true),
                new GridColumnRepresentative("AddressAddition2", "GridAddressAddition2", true),
                new GridColumnRepresentative("AddressAddition3", "GridAddressAddition3", true),
                new GridColumnRepresentative("Details", "GridDetails", true),
                new GridColumnRepresentative("Details2", "GridDetails2", true),
                new GridColumnRepresentative("Details3", "GridDetails3", true),

                new GridColumnRepresentative("ContactName", "GridContactName", true),
                new GridColumnRepresentative("ContactPhone", "GridContactPhone", true),
                new GridColumnRepresentative("ContactMail", "GridContactMail", true),
                new GridColumnRepresentative("Contact2Name", "GridContact2Name", true),
                new GridColumnRepresentative("Contact2Phone", "GridContact2Phone", true),
                new GridColumnRepresentative("Contact2Mail", "GridContact2Mail", true),

                new GridColumnRepresentative("Created", "GridCreated", false, false),
                new GridColumnRepresentative("Changed", "GridChanged", false, false)
            };
        }


        /// <summary>
        /// Gibt die Spalten für die Gebühreskala eines Projekts zurück
        /// </summary>
        /// <param name="shortDateFormat">Kurzes Datumsformat</param>
        /// <param name="dateFormat">Datumsformat</param>
        /// <param name="numberFormat">Zahlenformat</param>
        /// <returns>Spalten für die Gebühreskala eines Projekts</returns>
        private static List<GridColumnRepresentative> GetProjectFeeScaleColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // Three plain text columns. The third binds Summary but takes its header from the
            // GridArticle translation code, so the bound member and the header code carry
            // different names here.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Name", "GridName"),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Value", "GridValue"),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Summary", "GridArticle"),
            };
        }

        /// <summary>
        /// Gibt die Spalten für die Kautionssätze zurück
        /// </summary>
        /// <param name="shortDateFormat">Kurzes Datumsformat</param>
        /// <param name="dateFormat">Datumsformat</param>
        /// <param name="numberFormat">Zahlenformat</param>
        /// <returns>Spalten für die Kautionssätze</returns>
        private static List<GridColumnRepresentative> GetSecurityDepositRateColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // The first two columns are the same as in the project fee scale grid, Name and Value
            // as text columns, without the summary column. Each call returns a new list.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Name", "GridName"),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Value", "GridValue"),
            };
        }

        /// <summary>
        /// Gibt die Spalten für die Auflistung von Montagepositionen zurück
        /// </summary>
        /// <param name="shortDateFormat">Kurzes Datumsformat</param>
        /// <param name="numberFormat">Zahlenformat</param>
        /// <returns>Spalten für die Auflistung von Montagepositionen</returns>
        private static List<GridColumnRepresentative> GetInstallationPositionColumns(string shortDateFormat, string numberFormat)
        {
            // A new list is filled rather than returning GetRentalPositionColumns directly, so
            // adding or removing entries here changes only this result. AddRange copies
            // references, so the GridColumnRepresentative objects are still the ones that method
            // created, and changing a property on one would show in every list that holds it.
            List<GridColumnRepresentative> installationPositions = new List<GridColumnRepresentative>();
            installationPositions.AddRange(GetRentalPositionColumns(shortDateFormat, numberFormat));

            return installationPositions;
        }

        /// <summary>
        /// Gibt die Spalten für die Auflistung von Fertigungspositionen zurück
        /// </summary>
        /// <param name="shortDateFormat">Kurzes Datumsformat</param>
        /// <param name="numberFormat">Zahlenformat</param>
        /// <returns>Spalten für die Auflistung von Fertigungspositionen</returns>
        private static List<GridColumnRepresentative> GetManufacturingPositionColumns(string shortDateFormat, string numberFormat)
        {
            // This is built the same way as GetInstallationPositionColumns: a separate list
            // holding the rental column objects, so the two grids can diverge in membership while
            // starting from the same columns.
            List<GridColumnRepresentative> manufacturingPositions = new List<GridColumnRepresentative>();
            manufacturingPositions.AddRange(GetRentalPositionColumns(shortDateFormat, numberFormat));

            return manufacturingPositions;
        }

        /// <summary>
        /// Gibt die Standardspalten für die Mietpositionsliste zurück
        /// </summary>
        /// <param name="shortDateFormat">Kurzes Datumsformat</param>
        /// <param name="numberFormat">Zahlenformat</param>
        /// <returns>Standardspalten für Mietpositionsliste</returns>
        private static List<GridColumnRepresentative> GetSelectableRentalPositionColumns(string shortDateFormat, string numberFormat)
        {
            // Every binding path is written with a "Content." root, so the bindings reach the
            // position data through each row's Content member. Where a sixth argument is given, it
            // names a related member, for example SinglePriceDisplayColumn paired with
            // Content.SinglePrice and TotalNetDisplayColumn with SubtotalDiscounted. The columns
            // run from name and barcode through manufacturer, info texts, periods, price and
            // currency, amount and stock, then discount, tax, day factor and the subtotals and
            // totals. They end with Skonto and the subgroup path.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Content.Name", "GridName", false, true),
                new GridColumnRepresentative("Content.Description", "GridDescription", false, true),
                new GridColumnRepresentative("Content.ArticleNumberColumn", "GridBarcode", false, true, 2),
                new GridColumnRepresentative("Content.ManufacturerColumn", "GridManufacturer", false),
                new GridColumnRepresentative("Content.ManufacturerNameColumn", "GridManufacturerName", false),
                new GridColumnRepresentative("Content.InfoTranslated", "GridInfo", false),
                new GridColumnRepresentative("Content.Info2Translated", "GridInfo2", false),
                new GridColumnRepresentative("Content.Info3Translated", "GridInfo3", false),
                new GridColumnRepresentative("Content.PerformancePeriodColumn", "GridPerfomancePeriod", false),

                new GridColumnRepresentative("Content.TimeSpanColumn", "GridTimeSpan", false),
                new GridColumnRepresentative("Content.PlannedTimeSpanColumn", "GridPlannedRuntime", false),

                new GridColumnRepresentative("Content.PriceGroupColumn", "GridPriceGroup", false),
                new GridColumnRepresentative("Content.SinglePriceDisplayColumn", "GridSinglePrice", false, true, 2, "Content.SinglePrice"),

                new GridColumnRepresentative("Content.Currency", "GridCurrency", false),
                new GridColumnRepresentative("Content.ExchangePriceTargetCurrency", "GridExchangePriceProcessCurrency", false, false, 3),

                new GridColumnRepresentative("Content.ChargedAmountColumn", "GridAmount", false, true, 2, "ChargedAmount"),
                new GridColumnRepresentative("Content.Stock", "GridArticleStock", false, true, 2),

                new GridColumnRepresentative("Content.UnitColumn", "GridUnit", false, false),
                new GridColumnRepresentative("Content.DiscountColumn", "GridDiscount", false, false,3,  "Discount"),
                new GridColumnRepresentative("Content.AccountColumn", "GridAccount", false, false),
                new GridColumnRepresentative("Content.TaxColumn", "GridTax", false, false),
                new GridColumnRepresentative("Content.TaxValueColumn", "GridTaxValue", false,false,2, "TaxValue"),
                new GridColumnRepresentative("Content.DayFactorColumn", "GridFactor", false, false,2,  "DayFactor"),
                new GridColumnRepresentative("Content.DayFactorDiscountColumn", "GridDayFactorDiscount", false, false,2,  "DayFactorDiscount"),
                new GridColumnRepresentative("Content.SubtotalFirstDayColumn", "GridSubtotalFirstDay", false, false, 1, "SubtotalDiscounted"),
                new GridColumnRepresentative("Content.SubtotalGrossFirstDayColumn", "GridSubtotalGrossFirstDay", false, false, 1, "Total"),
                new GridColumnRepresentative("Content.TotalNetDisplayColumn", "GridSubtotalFull", false, true, 5, "SubtotalDiscounted"),
                new GridColumnRepresentative("Content.TotalDisplayColumn", "GridTotalFull", false, false,5, "Total"),

                new GridColumnRepresentative("Content.Skonto", "GridSkonto", true, false),
                new GridColumnRepresentative("Content.PositionSubGroupPath", "GridPositionSubGroupName", false, false, 2)
            };
        }

        /// <summary>
        /// Gibt die Spalten für die Auflistung von Verkaufspositionen zurück
        /// </summary>
        /// <param name="shortDateFormat">Kurzes Datumsformat</param>
        /// <param name="numberFormat">Zahlenformat</param>
        /// <returns>Spalten für die Auflistung von Verkaufspositionen</returns>
        private static List<GridColumnRepresentative> GetSellingPositionColumns(string shortDateFormat, string numberFormat)
        {
            // The list from GetSharedOutgoingPositionColumns is extended in place and returned.
            // Its columns come first, and everything added below follows in Add order, so moving
            // an Add call moves that column in the result.
            List<GridColumnRepresentative> sellingPositions = GetSharedOutgoingPositionColumns(shortDateFormat, numberFormat);

            // This column has an empty header code, so its labels come only from
            // ContextMenuTranslationCode and ToolTipTranslationCode. TemplateName names the cell
            // template used to show IsDifferentFromArticle.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsDifferentFromArticle", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIsDifferentFromArticle",
                IsVisible = true,
                ContextMenuTranslationCode = "GridPositionIsDifferentFromArticle",
                ToolTipTranslationCode = "ToolTipPositionIsDifferentFromArticle"
            });

            // The column is bound to "." rather than to a single member, so the template works on
            // the whole row. Sorting is pinned to Status through SortMemberPath.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
            {
                TemplateName = "DataGridTemplateColumnPositionStatus",
                IsVisible = true,
                ContextMenuTranslationCode = "GridStatus",
                SortMemberPath = "Status",
                ToolTipTranslationCode = "GridStatus",
                Version = 2
            });
            // Unlike the neighbouring flag columns, this one has a header code, the short form,
            // and is filed under the GridStatus folder. The long GridDispositionStatus code serves
            // both the tooltip and the context menu.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "DispositionStatus", "GridDispositionStatusShort")
            {
                ToolTipTranslationCode = "GridDispositionStatus",
                TemplateName = "DataGridTemplateColumnBoundStatusColor",
                IsVisible = true,
                ContextMenuTranslationCode = "GridDispositionStatus",
                FolderTranslationCode = "GridStatus",
            });
            // This is the first of two IsContainerChild template columns in this method. This one
            // sets IsVisible to true; the later one leaves it unset.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsContainerChild", "")
            {
                TemplateName = "DataGridTemplateColumnIsContainerChild",
                IsVisible = true,
                ContextMenuTranslationCode = "GridIsContainerChild",
                ToolTipTranslationCode = "GridIsContainerChild",
                Version = 2
            });
            // This is another whole-row template column bound to "." and sorted through
            // SortMemberPath, here IsCharged, the same pattern as the status column above.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIsCharged",
                IsVisible = true,
                ContextMenuTranslationCode = "GridIsCharged",
                SortMemberPath = "IsCharged",
                ToolTipTranslationCode = "GridIsCharged",
                Version = 2
            });
            // The flag columns from IsContainerChild through OptionalPosition share one shape: a
            // bound template column with an empty header, visible, Version 2, and the same code
            // for tooltip and context menu. A new flag of this kind needs only its member,
            // template name and code.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsHiddenOnPacklist", "")
            {
                TemplateName = "DataGridTemplateColumnPositionShowOnPacklist",
                IsVisible = true,
                ContextMenuTranslationCode = "GridShowOnPacklist",
                ToolTipTranslationCode = "GridShowOnPacklist",
                Version = 2
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IgnoreForDispo", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIgnoreDispo",
                IsVisible = true,
                ContextMenuTranslationCode = "GridIgnoreDispo",
                ToolTipTranslationCode = "GridIgnoreDispo",
                Version = 2
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IgnoreForDelivery", "")
            {
                TemplateName = "DataGridTemplateColumnPositionIgnoreForDelivery",
                IsVisible = true,
                ContextMenuTranslationCode = "GridIgnoreForDelivery",
                ToolTipTranslationCode = "GridIgnoreForDelivery",
                Version = 2
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "OptionalPosition", "")
            {
                TemplateName = "DataGridTemplateColumnPositionOptionalPosition",
                IsVisible = true,
                ContextMenuTranslationCode = "GridOptionalPosition",
                ToolTipTranslationCode = "GridOptionalPosition",
                Version = 2
            });

            // This is the position numbering column. Its sixth argument names DisplayIndex, the
            // slot that pairs display columns with a related member elsewhere in this method.
            sellingPositions.Add(new GridColumnRepresentative("PositionColumn", "GridPosition", false, true, 2, "DisplayIndex"));
            // The description column uses a whole-row template, so its sorting is tied to
            // NameTranslated through SortMemberPath. A plain NameTranslated text column is also
            // added further down.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridDescription")
            {
                TemplateName = "DataGridTemplateColumnPositionName",
                IsVisible = true,
                SortMemberPath = "NameTranslated"
            });
            // There are two position index columns, plain and indented, both paired with Pos. They
            // differ in bound member, header code and fifth argument, 2 for the plain one and 1
            // for the indented one.
            sellingPositions.Add(new GridColumnRepresentative("PosColumn", "GridPositionIndex2", false, false, 2, "Pos"));
            sellingPositions.Add(new GridColumnRepresentative("PosColumnIndented", "GridPositionIndexIndented", false, false, 1, "Pos"));

            sellingPositions.Add(new GridColumnRepresentative("OptionalPositionColumn", "GridPositionType", false, false));
            sellingPositions.Add(new GridColumnRepresentative("ArticleNumberColumn", "GridArticleNumber", false));
            // IsEnabledBinding names CanSetRequestable, so whether this checkbox can be used is
            // taken from that row member rather than fixed for the column. The column starts
            // hidden.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsRequestable", "GridIsRequestable")
            {
                IsEnabledBinding = "CanSetRequestable",
                IsVisible = false
            });
            // The caller's short date format is attached through the Format initializer.
            // PlannedInstallationDate and DeliveryDate get theirs the same way further down.
            sellingPositions.Add(new GridColumnRepresentative("PlannedRequestableDate", "GridPlannedRequestableDate", false, false, 2) { Format = shortDateFormat });
            sellingPositions.Add(new GridColumnRepresentative("ManufacturerColumn", "GridManufacturer", false));
            sellingPositions.Add(new GridColumnRepresentative("ManufacturerNameColumn", "GridManufacturerName", false));
            sellingPositions.Add(new GridColumnRepresentative("InfoTranslated", "GridInfo", false));
            sellingPositions.Add(new GridColumnRepresentative("Info2Translated", "GridInfo2", false));
            sellingPositions.Add(new GridColumnRepresentative("Info3Translated", "GridInfo3", false));
            sellingPositions.Add(new GridColumnRepresentative("PerformancePeriodColumn", "GridPerfomancePeriod", false));
            sellingPositions.Add(new GridColumnRepresentative("PriceGroupColumn", "GridPriceGroup", false));
            // Display columns here carry a sixth argument naming the plain member beside them:
            // SinglePriceDisplayColumn with SinglePrice, and ExchangePriceColumn with
            // ExchangePrice. ListPriceDisplayColumn passes none.
            sellingPositions.Add(new GridColumnRepresentative("SinglePriceDisplayColumn", "GridSinglePrice", false, true, 2, "SinglePrice"));
            sellingPositions.Add(new GridColumnRepresentative("ExchangePriceColumn", "GridExchangePriceProcessCurrency", false, false, 3, "ExchangePrice"));
            sellingPositions.Add(new GridColumnRepresentative("ListPriceDisplayColumn", "GridListPrice", false, false, 2));
            // ChargedAmountColumn is paired with ChargedAmount in the same way in
            // GetSelectableRentalPositionColumns, where the display member sits under Content.
            sellingPositions.Add(new GridColumnRepresentative("ChargedAmountColumn", "GridAmount", false, true, 2, "ChargedAmount"));
            sellingPositions.Add(new GridColumnRepresentative("Stock", "GridArticleStock", false, true));
            sellingPositions.Add(new GridColumnRepresentative("UnitColumn", "GridUnit", false, false));
            sellingPositions.Add(new GridColumnRepresentative("DiscountColumn", "GridDiscount", false, false, 3, "Discount"));
            sellingPositions.Add(new GridColumnRepresentative("AccountColumn", "GridAccount", false, false));
            sellingPositions.Add(new GridColumnRepresentative("TaxColumn", "GridTax", false, false));
            sellingPositions.Add(new GridColumnRepresentative("TaxValueColumn", "GridTaxValue", false, false, 2, "TaxValue"));
            // The net and gross total columns pass fifth argument 5, the highest value used in
            // this method. They pair with SubtotalDiscounted and Total, the same members their
            // Content-rooted counterparts use in the selectable rental list.
            sellingPositions.Add(new GridColumnRepresentative("TotalNetDisplayColumn", "GridSubtotalFull", false, true, 5, "SubtotalDiscounted"));
            sellingPositions.Add(new GridColumnRepresentative("TotalDisplayColumn", "GridTotalFull", false, false, 5, "Total"));
            // LastCheckupColumn is paired with LastCheckup through the sixth argument, following
            // the same display-to-member pattern as the price and total columns.
            sellingPositions.Add(new GridColumnRepresentative("LastCheckupColumn", "GridLastCheckUp", false, false, 1, "LastCheckup"));
            sellingPositions.Add(new GridColumnRepresentative("Skonto", "GridSkonto", true, false));

            // This starts the connected-position block. The two quantity columns set Format "N2",
            // a standard .NET numeric format showing two decimals with group separators. For
            // example, 1234.5 shows as 1,234.50 under an English culture.
            sellingPositions.Add(new GridColumnRepresentative("IsDirectDelivery", "GridIsDirectDelivery", true, false));
            sellingPositions.Add(new GridColumnRepresentative("OrderedQuantity", "GridOrderedQuantityConnectedPosition", false, false) { Format = "N2" });
            sellingPositions.Add(new GridColumnRepresentative("InquiredQuantity", "GridInquiredQuantityConnectedPosition", false, false) { Format = "N2" });

            // This whole-row template shows the subgroup path at Version 3. The selectable rental
            // list shows the same header code through a plain Content.PositionSubGroupPath column
            // instead.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridPositionSubGroupName")
            {
                TemplateName = "DataGridTemplateColumnSubGroupPath",
                IsVisible = true,
                Version = 3,

            });

            // This is a plain NameTranslated column, separate from the templated description
            // column that sorts on the same member.
            sellingPositions.Add(new GridColumnRepresentative("NameTranslated", "GridName", false, false));
            sellingPositions.Add(new GridColumnRepresentative("RevisionColumn", "GridRevision", false, false));

            // The status flags from here through OrderCompletelyReceived reuse
            // DataGridTemplateColumnBoundStatus and start hidden. They differ only in bound
            // member, short header code, long tooltip code and Version: 3 for most, 2 for
            // OrderCompletelyReceived.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "OfferRequested", "GridOfferRequestedShort")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                IsVisible = false,
                Version = 3,
                ToolTipTranslationCode = "GridOfferRequested"
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsCheckedTechnicallyBool", "GridIsCheckedTechnicallyShort")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                IsVisible = false,
                Version = 3,
                ToolTipTranslationCode = "GridIsCheckedTechnically"
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsCheckedFinanciallyBool", "GridIsCheckedFinanciallyShort")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                IsVisible = false,
                Version = 3,
                ToolTipTranslationCode = "GridIsCheckedFinancially"
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsFullyOrdered", "GridIsFullyOrderedShort")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                IsVisible = false,
                Version = 3,
                ToolTipTranslationCode = "GridIsFullyOrdered"
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "HasConnectedOffer", "GridHasOfferShort")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                IsVisible = false,
                Version = 3,
                ToolTipTranslationCode = "GridHasOffer"
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "OrderCompletelyReceived", "GridOrderCompletelyReceivedShort")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                IsVisible = false,
                Version = 2,
                ToolTipTranslationCode = "GridOrderCompletelyReceived"
            });
            // This uses the Inverted variant of the bound status template. Both its header and
            // tooltip codes carry "Inverted", so the label matches the inverted display of the
            // delivery-date-exceeded flag.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "OrderDeliveryDateExceeded", "GridOrderDeliveryDateExceededInvertedShort")
            {
                TemplateName = "DataGridTemplateColumnBoundStatusInverted",
                IsVisible = false,
                Version = 3,
                ToolTipTranslationCode = "GridOrderDeliveryDateExceededInverted"
            });
            sellingPositions.Add(new GridColumnRepresentative("AllConnectedOrderDatesColumn", "GridConnectedOrderDates", false));
            // The date columns take the caller's short date format and start hidden.
            // SuggestedPlannedInstallationDate passes the format as the constructor's third
            // argument instead of through the Format initializer.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "PlannedInstallationDate", "GridPlannedInstallationDate") { Format = shortDateFormat, IsVisible = false });
            sellingPositions.Add(new GridColumnRepresentative("SuggestedPlannedInstallationDate", "GridSuggestedPlannedInstallationDate", shortDateFormat, true) { IsVisible = false });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "DeliveryDate", "GridDeliveryDate") { Format = shortDateFormat, IsVisible = false });
            // The site supply flags through AmountInstalledIsSufficient share the bound status
            // template at Version 2 and start hidden. They set IsVisible after the other
            // properties, which has the same effect as setting it first.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "AmountInTargetStorageIsSufficient", "GridAmountInTargetStorageIsSufficientShort")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                Version = 2,
                ToolTipTranslationCode = "GridAmountInTargetStorageIsSufficient",
                IsVisible = false
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "AmountInSiteSourceWarehouseIsSufficient", "GridAmountInSiteSourceWarehouseIsSufficientShort")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                Version = 2,
                ToolTipTranslationCode = "GridAmountInSiteSourceWarehouseIsSufficient",
                IsVisible = false
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "AmountOrderedForSiteIsSufficient", "GridAmountOrderedForSiteIsSufficientShort")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                Version = 2,
                ToolTipTranslationCode = "GridAmountOrderedForSiteIsSufficient",
                IsVisible = false
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "TransportToSiteSourceWarehouseCompletelyPlanned", "GridTransportToSiteSourceWarehouseCompletelyPlannedShort")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                Version = 2,
                ToolTipTranslationCode = "GridTransportToSiteSourceWarehouseCompletelyPlanned",
                IsVisible = false
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "AmountInstalledIsSufficient", "GridAmountInstalledIsSufficientShort")
            {
                TemplateName = "DataGridTemplateColumnBoundStatus",
                Version = 2,
                ToolTipTranslationCode = "GridAmountInstalledIsSufficient",
                IsVisible = false
            });
            // Four hidden text columns follow with the site and process amounts. None sets a
            // Format, unlike the "N2" quantity columns above.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "AmountSentToSiteSourceWarehouse", "GridAmountSentToSiteSourceWarehouse")
            {
                IsVisible = false
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "AmountInSiteSourceWarehouse", "GridAmountInSiteSourceWarehouse")
            {
                IsVisible = false
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "AmountSumRequiredForProcess", "GridAmountSumRequiredForProcess")
            {
                IsVisible = false
            });
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "AmountOrderedForSite", "GridAmountOrderedForSite")
            {
                IsVisible = false
            });

            // IsVisible is not set on this second IsContainerChild column, so it keeps the class's
            // own default rather than the true given to the earlier one.
            sellingPositions.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsContainerChild", "")
            {
                TemplateName = "DataGridTemplateColumnIsContainerChild",
                ContextMenuTranslationCode = "GridIsContainerChild",
                ToolTipTranslationCode = "GridIsContainerChild",
                Version = 2
            });
            // CalculationBase uses the three-argument constructor with true, the same form as the
            // address columns in GetVenueColumns.
            sellingPositions.Add(new GridColumnRepresentative("CalculationBase", "GridCalculationBase", true));
            // There are nine fixed columns, levels 00 to 08, one per subgroup hierarchy depth. A
            // deeper level would need another Add here.
            sellingPositions.Add(new GridColumnRepresentative("SubGroupHierarchyLevel00", "GridSubGroupHierarchyLevel00", false, false));
            sellingPositions.Add(new GridColumnRepresentative("SubGroupHierarchyLevel01", "GridSubGroupHierarchyLevel01", false, false));
            sellingPositions.Add(new GridColumnRepresentative("SubGroupHierarchyLevel02", "GridSubGroupHierarchyLevel02", false, false));
            sellingPositions.Add(new GridColumnRepresentative("SubGroupHierarchyLevel03", "GridSubGroupHierarchyLevel03", false, false));
            sellingPositions.Add(new GridColumnRepresentative("SubGroupHierarchyLevel04", "GridSubGroupHierarchyLevel04", false, false));
            sellingPositions.Add(new GridColumnRepresentative("SubGroupHierarchyLevel05", "GridSubGroupHierarchyLevel05", false, false));
            sellingPositions.Add(new GridColumnRepresentative("SubGroupHierarchyLevel06", "GridSubGroupHierarchyLevel06", false, false));
            sellingPositions.Add(new GridColumnRepresentative("SubGroupHierarchyLevel07", "GridSubGroupHierarchyLevel07", false, false));
            sellingPositions.Add(new GridColumnRepresentative("SubGroupHierarchyLevel08", "GridSubGroupHierarchyLevel08", false, false));

            // The calculated purchasing cost and margin columns come first, then the connected
            // order cost columns, then the margin columns. This keeps calculated and connected
            // figures in adjacent blocks.
            sellingPositions.Add(new GridColumnRepresentative("PurchasingPriceNormalizedColumn", "GridPurchasingPriceNormalized", false, false, 2));
            sellingPositions.Add(new GridColumnRepresentative("PurchasingPriceNormalizedTotalColumn", "GridCalculatedCostCumulated", false, false, 2));
            sellingPositions.Add(new GridColumnRepresentative("PurchasingAmountColumn", "GridPurchasingAmount", false, false));
            sellingPositions.Add(new GridColumnRepresentative("CalculatedMargeTotalColumn", "GridCalculatedContributionMargeCumulatedShort", false, false, 2));
            sellingPositions.Add(new GridColumnRepresentative("CalculatedMargePercentageColumn", "GridCalculatedContributionMarginCumulatedFactor", false, false, 2));

            sellingPositions.Add(new GridColumnRepresentative("ConnectedOrderCostNormalized", "GridConnectedOrderCostNormalized", false, false));
            // ConnectedCost passes fifth argument 3, unlike ConnectedOrderCostNormalized just
            // above, which uses the four-argument form.
            sellingPositions.Add(new GridColumnRepresentative("ConnectedCost", "GridActualCostCumulated", false, false, 3));

            sellingPositions.Add(new GridColumnRepresentative("MargeTotalColumn", "GridContributionMargeCumulatedShort", false, false, 2));
            sellingPositions.Add(new GridColumnRepresentative("MargePercentageColumn", "GridContributionMarginFactor", false, false, 2));

            // The target margin columns pair a boolean UseTargetMargin, passed as true, with the
            // TargetMargin value, passed as false.
            sellingPositions.Add(new GridColumnRepresentative("UseTargetMargin", "GridUseTargetMargin", true, false));
            sellingPositions.Add(new GridColumnRepresentative("TargetMargin", "GridTargetMargin", false, false));

            sellingPositions.Add(new GridColumnRepresentative("SinglePriceDiscountedColumn", "GridSinglePriceDiscounted", false, false));

            // weightFormat and volumeFormat are both "N5", five decimals with group separators as
            // a standard .NET numeric format. For example, 12.3456789 shows as 12.34568. Each pair
            // of net and gross totals follows its Ignore flag column.
            string weightFormat = "N5";
            sellingPositions.Add(new GridColumnRepresentative("IgnoreWeights", "GridIgnoreWeights", true, false));
            // The format goes in as the constructor's third argument, followed by false and 1, the
            // same constructor form the kickback value columns use with numberFormat.
            sellingPositions.Add(new GridColumnRepresentative("TotalNetWeightColumn", "GridTotalNetWeight", weightFormat, false, 1));
            sellingPositions.Add(new GridColumnRepresentative("TotalGrossWeightColumn", "GridTotalGrossWeight", weightFormat, false, 1));

            string volumeFormat = "N5";
            sellingPositions.Add(new GridColumnRepresentative("IgnoreVolumes", "GridIgnoreVolumes", true, false));
            sellingPositions.Add(new GridColumnRepresentative("TotalNetVolumeColumn", "GridTotalNetVolume", volumeFormat, false, 1));
            sellingPositions.Add(new GridColumnRepresentative("TotalGrossVolumeColumn", "GridTotalGrossVolume", volumeFormat, false, 1));

            // Taric and CountryOfOrigin use the three-argument constructor with false.
            sellingPositions.Add(new GridColumnRepresentative("Taric", "GridTaric", false));
            sellingPositions.Add(new GridColumnRepresentative("CountryOfOrigin", "GridCountryOfOrigin", false));

            // The cost center pair uses the four-argument form with both flags false, like most
            // columns in this method.
            sellingPositions.Add(new GridColumnRepresentative("CostCenter", "GridCostCenter", false, false));
            sellingPositions.Add(new GridColumnRepresentative("CounterCostCenter", "GridCounterCostCenter", false, false));

            // The kickback columns are grouped under the GridKickback folder. Each uses a Short
            // code for the header and the long code for both context menu and tooltip. The flag
            // columns pass true where the value columns pass numberFormat.
            sellingPositions.Add(new GridColumnRepresentative("IsGeneralKickbackable", "GridKickbackIsGeneralKickbackableShort", true, false, 2)
            {
                FolderTranslationCode = "GridKickback",
                ContextMenuTranslationCode = "GridKickbackIsGeneralKickbackable",
                ToolTipTranslationCode = "GridKickbackIsGeneralKickbackable"
            });
            sellingPositions.Add(new GridColumnRepresentative("IsKickbackable", "GridKickbackIsKickbackableShort", true, false, 2)
            {
                FolderTranslationCode = "GridKickback",
                ContextMenuTranslationCode = "GridKickbackIsKickbackable",
                ToolTipTranslationCode = "GridKickbackIsKickbackable"
            });
            // The marge and value columns receive the caller's numberFormat as the third argument,
            // so they follow the caller's number format rather than a fixed N-format like the
            // weights.
            sellingPositions.Add(new GridColumnRepresentative("KickbackMarge", "GridKickbackKickbackMargeShort", numberFormat, false, 2)
            {
                FolderTranslationCode = "GridKickback",
                ContextMenuTranslationCode = "GridKickbackKickbackMarge",
                ToolTipTranslationCode = "GridKickbackKickbackMarge"
            });
            sellingPositions.Add(new GridColumnRepresentative("KickbackBaseIsTurnover", "GridKickbackKickbackBaseIsTurnoverShort", true, false, 2)
            {
                FolderTranslationCode = "GridKickback",
                ContextMenuTranslationCode = "GridKickbackKickbackBaseIsTurnover",
                ToolTipTranslationCode = "GridKickbackKickbackBaseIsTurnover"
            });
            sellingPositions.Add(new GridColumnRepresentative("KickbackValue", "GridKickbackKickbackValueShort", numberFormat, false, 2)
            {
                FolderTranslationCode = "GridKickback",
                ContextMenuTranslationCode = "GridKickbackKickbackValue",
                ToolTipTranslationCode = "GridKickbackKickbackValue"
            });

            // The second kickback set has no IsGeneralKickbackable counterpart. It runs flag,
            // marge, base-is-turnover flag, value, with the same folder and code pattern as the
            // first set.
            sellingPositions.Add(new GridColumnRepresentative("IsKickbackable2", "GridKickbackIsKickbackable2Short", true, false, 2)
            {
                FolderTranslationCode = "GridKickback",
                ContextMenuTranslationCode = "GridKickbackIsKickbackable2",
                ToolTipTranslationCode = "GridKickbackIsKickbackable2"
            });
            sellingPositions.Add(new GridColumnRepresentative("Kickback2Marge", "GridKickbackKickback2MargeShort", numberFormat, false, 2)
            {
                FolderTranslationCode = "GridKickback",
                ContextMenuTranslationCode = "GridKickbackKickback2Marge",
                ToolTipTranslationCode = "GridKickbackKickback2Marge"
            });
            sellingPositions.Add(new GridColumnRepresentative("Kickback2BaseIsTurnover", "GridKickbackKickback2BaseIsTurnoverShort", true, false, 2)
            {
                FolderTranslationCode = "GridKickback",
                ContextMenuTranslationCode = "GridKickbackKickback2BaseIsTurnover",
                ToolTipTranslationCode = "GridKickbackKickback2BaseIsTurnover"
            });
            sellingPositions.Add(new GridColumnRepresentative("Kickback2Value", "GridKickbackKickback2ValueShort", numberFormat, false, 2)
            {
                FolderTranslationCode = "GridKickback",
                ContextMenuTranslationCode = "GridKickbackKickback2Value",
                ToolTipTranslationCode = "GridKickbackKickback2Value"
            });

            // The anonymous summary article name, alternative parent position and disposed crew
            // transport columns all use the four-argument form with both flags false.
            sellingPositions.Add(new GridColumnRepresentative("AnonymousSummaryArticleNameColumn", "GridArticleName", false, false));
            sellingPositions.Add(new GridColumnRepresentative("AlternativeParentPositionColumn", "GridAlternativeParentPosition", false, false));
            sellingPositions.Add(new GridColumnRepresentative("DisposedCrewTransportConcatted", "GridDisposedCrewTransport", false, false));

            // There are two free comment columns, Comment and Comment2, each with its own header
            // code.
            sellingPositions.Add(new GridColumnRepresentative("Comment", "GridPositionComment", false, false));
            sellingPositions.Add(new GridColumnRepresentative("Comment2", "GridPositionComment2", false, false));

            // The two price-combination flags pass true as the first flag, the same form as Skonto
            // and IsDirectDelivery.
            sellingPositions.Add(new GridColumnRepresentative("AddPriceToBasePosition", "GridAddPrice", true, false));
            sellingPositions.Add(new GridColumnRepresentative("MultiplyPriceByBasePositionAmount", "GridMultiplyPrice", true, false));

            // Audit columns close the list: the Created and Changed timestamps, then CreatedBy
            // under the GridAgent code and LastModifiedBy.
            sellingPositions.Add(new GridColumnRepresentative("Created", "GridCreated", false, false));
            sellingPositions.Add(new GridColumnRepresentative("Changed", "GridChanged", false, false));
            sellingPositions.Add(new GridColumnRepresentative("CreatedBy", "GridAgent", false, false));
            sellingPositions.Add(new GridColumnRepresentative("LastModifiedBy", "GridLastModifiedBy", false, false));
            // The returned list is the one GetSharedOutgoingPositionColumns produced, now
            // extended; no copy is made here.
            return sellingPositions;
        }


        #endregion




        #endregion
    }
}
