/*
 * Builds the default column definitions for many data grids, one private static method per screen,
 * grouped in regions by application area. Each method creates and returns a new
 * List<GridColumnRepresentative> whose order is the order of the entries written in it. The
 * methods share no state and need no call order, and every call builds new list and element
 * instances, so a caller may change a returned list without affecting later calls. Entries use
 * several constructor argument shapes chosen by argument types, sometimes refined with object
 * initializers, and the format strings that callers pass in are copied onto selected columns.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse.ViewModels;
using System.Net.Mail;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Data.Sqlite;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace IxriNo.DataWarehouse.Models.Config
{
	/// <summary> Management of user-defined data grid columns</summary>
	public partial class ConfigurationHandler
    {
        #region Grid column methods

		#region Warenwirtschaft/Bestellvorschlag
		/// <summary>
		/// Builds the column set for order proposal positions, the largest list here. Most paths
		/// start with "Content." and some reach further through Content.Process or
		/// Content.ArticleSummary. "SelectedQuantity" and "DayFactorColumn" are written without
		/// that prefix. Plain entries use the string-path constructors. Typed entries pass a
		/// GridColumnType first and then set TemplateName, IsVisible, Version and translation codes
		/// through initializers. shortDateFormat is applied only to the two date text columns, and
		/// numeric columns get the literal "N2" instead of numberFormat.
		/// </summary>
		private static List<GridColumnRepresentative> GetOrderProposalPositionColumns(string shortDateFormat, string numberFormat)
        {
            // Index is set on only three entries, with values 0, 1 and 2. These entries sit at
            // zero-based list positions 11, 13 and 14, so the Index values do not follow list
            // position. The IgnoreDispo and OptionalPosition template entries pass an empty header
            // code and carry their text only through ContextMenuTranslationCode and
            // ToolTipTranslationCode. The run of BoundTemplateColumn entries using
            // "DataGridTemplateColumnBoundStatus" all set IsVisible to false. Some of them set
            // Version = 2 and the rest leave Version unset.
            return new List<GridColumnRepresentative>()
            {
			    new GridColumnRepresentative("SelectedQuantity", "GridSelectedQuantity", true),
			    new GridColumnRepresentative("Content.ArticleSummary.CountBookedColumn", "GridBooked", false, true, 2, null),
			    new GridColumnRepresentative("Content.OrderedQuantity", "GridOrderedQuantityConnectedPosition", false, false, 1, null){ Format = "N2" },
			    new GridColumnRepresentative("Content.InquiredQuantity", "GridInquiredQuantityConnectedPosition", false, false, 1, null){ Format = "N2" },
			    new GridColumnRepresentative("Content.Process.Identifier", "GridSourceProcess", true),
                new GridColumnRepresentative("Content.Process.EventName", "GridCommission", true),
			    new GridColumnRepresentative("Content.Process.Person.Company", "GridPersonCompany", false),
			    new GridColumnRepresentative("Content.FirstWorkingDayColumn", "GridFirstWorkingDayPosition", true),
			    new GridColumnRepresentative("Content.LastWorkingDayColumn", "GridLastWorkingDayPosition", true),
			    new GridColumnRepresentative("Content.Process.WorkingDaysColumn", "GridRunningTimeProcess", false),
                new GridColumnRepresentative("Content.MissingQuantity", "GridMissingQuantity", true),
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content", "GridStatusGeneralHeadline") {TemplateName = "DataGridTemplateColumnPositionStatusGeneral", IsVisible = true, ContextMenuTranslationCode = "GridStatusGeneral", ToolTipTranslationCode = "ToolTipStatusGeneral", Index = 0},
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Content.DisposedQuantity", "GridDisposedQuantity"){ Format = "N2" },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.ReservationStatus", "GridReservationStatusShort") {TemplateName = "DataGridTemplateColumnBoundStatusColor", IsVisible = true, ToolTipTranslationCode = "GridReservationStatus", ContextMenuTranslationCode = "GridReservationStatus", Version = 3, Index = 1},
			    new GridColumnRepresentative("Content.AvailableAmountCountColumn", "GridAvailableAmountCount", false, true, 1, "AvailableAmountCount") { Index = 2 },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.IgnoreDispo", "") {TemplateName = "DataGridBoundTemplateColumnPositionIgnoreDispo", IsVisible = true, ContextMenuTranslationCode = "GridIgnoreDispo", Version = 3, ToolTipTranslationCode = "GridIgnoreDispo"},
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.OptionalPosition", "") {TemplateName = "DataGridBoundTemplateColumnPositionOptionalPosition", IsVisible = true, ContextMenuTranslationCode = "GridOptionalPosition", Version = 3, ToolTipTranslationCode = "GridOptionalPosition"},
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Content.PositionColumn", "GridPosition"),
			    new GridColumnRepresentative("Content.IsRequestable", "GridIsRequestable", true, true, 3, null) {TemplateName = "DataGridTemplateColumnBool"},
			    new GridColumnRepresentative("Content.PosColumn", "GridPositionIndex2", false, false, 2, "Pos"),
			    new GridColumnRepresentative("Content.OptionalPositionColumn", "GridPositionType", false, false, 1, null),
			    new GridColumnRepresentative("Content.ArticleNumberColumn", "GridBarcode", false, true, 2, null),
			    new GridColumnRepresentative("Content.ManufacturerColumn", "GridManufacturer", false),
			    new GridColumnRepresentative("Content.ManufacturerNameColumn", "GridManufacturerName", false),
			    new GridColumnRepresentative("Content.InfoTranslated", "GridInfo", false),
			    new GridColumnRepresentative("Content.Info2Translated", "GridInfo2", false),
			    new GridColumnRepresentative("Content.Info3Translated", "GridInfo3", false),
			    new GridColumnRepresentative("Content.PerformancePeriodColumn", "GridPerfomancePeriod", false),
			    new GridColumnRepresentative("Content.PriceGroupColumn", "GridPriceGroup", false),
			    new GridColumnRepresentative("Content.SinglePriceDisplayColumn", "GridSinglePrice", false, true, 2, "SinglePrice"),
			    new GridColumnRepresentative("Content.ExchangePriceColumn", "GridExchangePriceProcessCurrency", false, false, 2, "ExchangePrice"),
			    new GridColumnRepresentative("Content.ListPriceDisplayColumn", "GridListPrice", false, false, 2, null),
			    new GridColumnRepresentative("Content.ChargedAmountColumn", "GridAmount", false, true, 2, "ChargedAmount"),
			    new GridColumnRepresentative("Content.Stock", "GridArticleStock", false, true, 1, null),
			    new GridColumnRepresentative("Content.UnitColumn", "GridUnit", false, false, 1, null),
			    new GridColumnRepresentative("Content.DiscountColumn", "GridDiscount", false, false, 3, "Discount"),
			    new GridColumnRepresentative("Content.AccountColumn", "GridAccount", false, false, 1, null),
			    new GridColumnRepresentative("Content.TaxColumn", "GridTax", false, false, 1, null),
			    new GridColumnRepresentative("Content.TaxValueColumn", "GridTaxValue", false, false, 2, "TaxValue"),
			    new GridColumnRepresentative("Content.TotalNetDisplayColumn", "GridSubtotalFull", false, true, 5, "SubtotalDiscounted"),
			    new GridColumnRepresentative("Content.TotalDisplayColumn", "GridTotalFull", false, false, 5, "Total"),
			    new GridColumnRepresentative("Content.LastCheckupColumn", "GridLastCheckUp", false, false, 1, "LastCheckup"),
			    new GridColumnRepresentative("Content.Skonto", "GridSkonto", true, false, 1, null),
			    new GridColumnRepresentative("Content.IsDirectDelivery", "GridIsDirectDelivery", true, false, 1, null),
			    new GridColumnRepresentative("Content.OrderedQuantity", "GridOrderedQuantityConnectedPosition", false, false, 1, null){ Format = "N2" },
			    new GridColumnRepresentative("Content.ConnectedCost", "GridOrderedCostConnectedPosition", false, false, 1, null){ Format = "N2" },
			    new GridColumnRepresentative("Content.PositionSubGroupPath", "GridPositionSubGroupName", false, false, 2, null),
			    new GridColumnRepresentative("Content.NameTranslated", "GridName", false, false, 1, null),
			    new GridColumnRepresentative("Content.RevisionColumn", "GridRevision", false, false, 1, null),
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.OfferRequested", "GridOfferRequested") {TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false, Version = 2},
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.IsCheckedTechnicallyBool", "GridIsCheckedTechnically") {TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false, Version = 2},
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.IsCheckedFinanciallyBool", "GridIsCheckedFinancially") {TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false, Version = 2},
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.IsFullyOrdered", "GridIsFullyOrdered") {TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false, Version = 2},
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.HasConnectedOffer", "GridHasOffer") {TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false, Version = 2},
			    new GridColumnRepresentative("Content.AllConnectedOrderDatesColumn", "GridConnectedOrderDates", false),
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Content.PlannedInstallationDate", "GridPlannedInstallationDate") {Format = shortDateFormat},
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Content.DeliveryDate", "GridDeliveryDate") {Format = shortDateFormat},
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.AmountInTargetStorageIsSufficient", "GridAmountInTargetStorageIsSufficient") {TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false},
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.AmountInSiteSourceWarehouseIsSufficient", "GridAmountInSiteSourceWarehouseIsSufficient") {TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false},
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.AmountOrderedForSiteIsSufficient", "GridAmountOrderedForSiteIsSufficient") {TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false},
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.TransportToSiteSourceWarehouseCompletelyPlanned", "GridTransportToSiteSourceWarehouseCompletelyPlanned") {TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false},
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.AmountInstalledIsSufficient", "GridAmountInstalledIsSufficient") {TemplateName = "DataGridTemplateColumnBoundStatus", IsVisible = false},
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Content.AmountSentToSiteSourceWarehouse", "GridAmountSentToSiteSourceWarehouse"),
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Content.AmountInSiteSourceWarehouse", "GridAmountInSiteSourceWarehouse"),
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Content.AmountSumRequiredForProcess", "GridAmountSumRequiredForProcess"),
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Content.AmountOrderedForSite", "GridAmountOrderedForSite"),
			    new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "DayFactorColumn", "DayFactor"),
			    new GridColumnRepresentative("Content.SubGroupHierarchyLevel00", "GridSubGroupHierarchyLevel00", false, false, 1, null),
			    new GridColumnRepresentative("Content.SubGroupHierarchyLevel01", "GridSubGroupHierarchyLevel01", false, false, 1, null),
			    new GridColumnRepresentative("Content.SubGroupHierarchyLevel02", "GridSubGroupHierarchyLevel02", false, false, 1, null),
			    new GridColumnRepresentative("Content.SubGroupHierarchyLevel03", "GridSubGroupHierarchyLevel03", false, false, 1, null),
			    new GridColumnRepresentative("Content.SubGroupHierarchyLevel04", "GridSubGroupHierarchyLevel04", false, false, 1, null),
			    new GridColumnRepresentative("Content.SubGroupHierarchyLevel05", "GridSubGroupHierarchyLevel05", false, false, 1, null),
			    new GridColumnRepresentative("Content.SubGroupHierarchyLevel06", "GridSubGroupHierarchyLevel06", false, false, 1, null),
			    new GridColumnRepresentative("Content.SubGroupHierarchyLevel07", "GridSubGroupHierarchyLevel07", false, false, 1, null),
			    new GridColumnRepresentative("Content.SubGroupHierarchyLevel08", "GridSubGroupHierarchyLevel08", false, false, 1, null),
			    new GridColumnRepresentative("Content.Process.Currency", "GridSupplierCurrency", false, false, 2, null),
		    };
        }
		#endregion

		#region Warenwirtschaft/Artikelbestellung
		/// <summary>
		/// Builds the supplier columns for the article order screen. Most paths are under
		/// "Content.", and "IsDirectDelivery" is read from "Content2." instead. numberFormat fills
		/// the third constructor argument of the six entries from ShownPurchasingListPrice through
		/// ExchangePriceTargetCurrency. That is the same argument slot that other lists fill with a
		/// date format. The two last entries are BoundTemplateColumn types that bind the path "."
		/// rather than a member path. They get an editable template name, IsVisible = true and
		/// different Version values (3 and 1).
		/// </summary>
		private static List<GridColumnRepresentative> GetOrderProposalSupplyColumns(string shortDateFormat, string numberFormat)
        {
            // Entries that pass only a bool third argument get no format string here. So Tax,
            // DeliveryTime and the quantity columns are defined without numberFormat, even though
            // numberFormat is available.
            return new List<GridColumnRepresentative>()
            {
               new GridColumnRepresentative("Content.ExternalName", "GridExternalArticleName", true),
               new GridColumnRepresentative("Content.Supplier", "GridSupplier", true),
               new GridColumnRepresentative("Content.ExternalArticleNumber", "GridExternalBarcode", false, false, 2, null),
               new GridColumnRepresentative("Content.Currency", "GridSupplierCurrency", false, true, 2, null),
               new GridColumnRepresentative("Content.PricePresentation", "GridPricePresentation", true),
               new GridColumnRepresentative("Content.Tax", "GridTax", false),
               new GridColumnRepresentative("Content.IsPurchase", "GridIsPurchase", true, true, 1, null),
               new GridColumnRepresentative("Content.ShownPurchasingListPrice", "GridPurchasingListPrice", numberFormat, true, 1, null),
               new GridColumnRepresentative("Content.Discount", "GridDiscount", numberFormat, false, 1, null),
               new GridColumnRepresentative("Content.Shipping", "GridShippingCost", numberFormat, true, 1, null),
               new GridColumnRepresentative("Content.Skonto", "GridSkonto", numberFormat, true, 1, null),
               new GridColumnRepresentative("Content.CalculatedPrice", "GridCalculatedPrice", numberFormat, true, 1, null),
               new GridColumnRepresentative("Content.ExchangePriceTargetCurrency", "GridCalculatedPriceNormalized", numberFormat, true, 1, null),
               new GridColumnRepresentative("Content.DeliveryTime", "GridDeliveryTime", false),
               new GridColumnRepresentative("Content.MinimumQuantity", "GridMinimumQuantity", false),
               new GridColumnRepresentative("Content.MaximumQuantity", "GridMaximumQuantity", false, false, 2, null),
               new GridColumnRepresentative("Content.Details", "GridDetails", false),
			   new GridColumnRepresentative("Content2.IsDirectDelivery", "GridIsDirectDelivery", true, true, 1, null),
               new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridTargetWarehouse") {Version = 3, IsVisible = true, TemplateName = "DataGridTemplateColumnTargetWarehouseEditable"},
			   new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridInternalNote") {Version = 1, IsVisible = true, TemplateName = "DataGridTemplateColumnInternalNoteEditable"},
            };
        }
		#endregion

		#region Warenwirtschaft/Artikelbestellung/Verlinkte Bestellungen
		/// <summary>
		/// Builds the columns for orders linked to a position. The paths have no "Content." prefix,
		/// although several header codes match those in GetOrderProposalPositionColumns
		/// (GridPositionIndex2, GridManufacturer, GridName, GridInfo...). A path change made in one
		/// list is therefore not carried over to the other. The last entry reaches one level deeper
		/// through LinkedProcess.Identifier.
		/// </summary>
		private static List<GridColumnRepresentative> GetPositionLinkedOrderColumns(string shortDateFormat, string numberFormat)
        {
            // All eight entries use either the three-argument form or the six-argument form with
            // false, false. "PosColumn" keeps the "Pos" string in the last slot, as in the order
            // proposal list.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("PosColumn", "GridPositionIndex2", false, false, 2, "Pos"),
                new GridColumnRepresentative("ManufacturerColumn", "GridManufacturer", false),
                new GridColumnRepresentative("ManufacturerNameColumn", "GridManufacturerName", false),
                new GridColumnRepresentative("NameTranslated", "GridName", false),
                new GridColumnRepresentative("InfoTranslated", "GridInfo", false),
                new GridColumnRepresentative("Info2Translated", "GridInfo2", false),
                new GridColumnRepresentative("Info3Translated", "GridInfo3", false),
                new GridColumnRepresentative("LinkedProcess.Identifier", "GridLinkedProcess", false),
            };
        }
		#endregion

		#region Warenwirtschaft/Buchungen
		/// <summary>
		/// Builds the columns for the bookings list from plain top-level paths. "Value" passes the
		/// literal "N2" in the format slot. If it is applied as a standard .NET numeric format,
		/// 1234.5 shows as 1,234.50 under an en-US culture. The trailing flag columns
		/// (LockedForImport, Ignored, HasProcess) pass true as their third argument, while Created,
		/// Changed and Description pass false with the same remaining arguments.
		/// </summary>
		private static List<GridColumnRepresentative> GetBookEntryColumns(string shortDateFormat, string numberFormat)
        {
            // "Creditor" is paired with header code GridSupplier and "Debtor" with GridCustomer.
            // Header codes are therefore not always derived from the path name, and searching by
            // header code will not find the path.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("ExternalID", "GridExternalID", true),
			    new GridColumnRepresentative("Date", "GridDate", true),
			    new GridColumnRepresentative("ValueDate", "GridValueDate", true),
			    new GridColumnRepresentative("Text", "GridText", true),
			    new GridColumnRepresentative("Value", "GridValue", "N2", true, 2, null),
			    new GridColumnRepresentative("DebtorNumber", "GridDebtorNumber", true),
			    new GridColumnRepresentative("Debtor", "GridCustomer", true),
			    new GridColumnRepresentative("CreditorNumber", "GridCreditorNumber", true),
			    new GridColumnRepresentative("Creditor", "GridSupplier", true),
			    new GridColumnRepresentative("BankAccount", "GridBankAccount", true),
			    new GridColumnRepresentative("InvoiceNumber", "GridBookingCodes", false, true, 2, null),
			    new GridColumnRepresentative("Created", "GridCreated", false, false, 1, null),
			    new GridColumnRepresentative("Changed", "GridChanged", false, false, 1, null),
			    new GridColumnRepresentative("Description", "GridDescription", false, false, 1, null),
			    new GridColumnRepresentative("LockedForImport", "GridLockedForImport", true, false, 1, null),
			    new GridColumnRepresentative("Ignored", "GridIgnored", true, false, 1, null),
			    new GridColumnRepresentative("HasProcess", "GridInvoiceAssigned", true, false, 1, null),
            };
        }
		#endregion

		#region Auftrag/Zeiterfassung
		/// <summary>
		/// Builds the time tracking columns. This method takes three strings in the order
		/// dateFormat, shortDateFormat, numberFormat. Because all three are strings, a caller that
		/// swaps them still compiles but formats the wrong columns. dateFormat goes to Start, End,
		/// StartRounded and EndRounded, and shortDateFormat to Created and Changed. numberFormat
		/// goes to the break, hour and cost entries and to Commentary.
		/// </summary>
		private static List<GridColumnRepresentative> GetTimeTrackingColumns(string dateFormat, string shortDateFormat, string numberFormat)
        {
            // The first five entries (Person, Project, Process, Trade, Preset) share the shape
            // false, true, 1, null. The boolean status columns pass true as their third argument.
            // IsRunning is the only one of those with false as its fourth argument.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Person", "GridPerson", false, true, 1, null),
			    new GridColumnRepresentative("Project", "GridProject", false, true, 1, null),
			    new GridColumnRepresentative("Process", "GridProcess", false, true, 1, null),
			    new GridColumnRepresentative("Trade", "GridTrade", false, true, 1, null),
			    new GridColumnRepresentative("Preset", "GridTimeTrackingPreset", false, true, 1, null),
			    new GridColumnRepresentative("Start", "GridStart", dateFormat, true, 1, null),
			    new GridColumnRepresentative("End", "GridEnd", dateFormat, true, 1, null),
			    new GridColumnRepresentative("StartRounded", "GridStartRounded", dateFormat, false, 1, null),
			    new GridColumnRepresentative("EndRounded", "GridEndRounded", dateFormat, false, 1, null),
			    new GridColumnRepresentative("MinutesBreak", "GridMinutesBreak", numberFormat, true, 1, null),
			    new GridColumnRepresentative("HoursToCharge", "GridHoursToCharge", numberFormat, true, 1, null),
			    new GridColumnRepresentative("HoursToChargeRounded", "GridHoursToChargeRounded", numberFormat, false, 1, null),
			    new GridColumnRepresentative("CostsPerHour", "GridCostsPerHour", numberFormat, true, 1, null),
			    new GridColumnRepresentative("CostsTotal", "GridCostsTotal", numberFormat, true, 1, null),
			    new GridColumnRepresentative("Commentary", "GridCommentaryTimeTracking", numberFormat, true, 1, null),
			    new GridColumnRepresentative("IsPaid", "GridIsPaid", true, true, 1, null),
			    new GridColumnRepresentative("IsCharged", "GridIsCharged", true, true, 1, null),
			    new GridColumnRepresentative("IsReleased", "GridReleased", true, true, 1, null),
			    new GridColumnRepresentative("IsRunning", "GridRunning", true, false, 1, null),
			    new GridColumnRepresentative("IsArchived", "GridIsArchived", true, true, 1, null),
			    new GridColumnRepresentative("Created", "GridCreated", shortDateFormat, true, 1, null),
			    new GridColumnRepresentative("Changed", "GridChanged", shortDateFormat, true, 1, null)
		    };
        }
		#endregion
		
		#region Zahlungsvorschläge
		/// <summary>
		/// Builds the payment proposal columns. Booking entry fields are read through "Content."
		/// and Status, Hints, Created and Changed sit at row level. "Content.Value" uses the
		/// three-argument form and so gets no format string, unlike "Value" in GetBookEntryColumns,
		/// which receives "N2". Created and Changed use the six-argument form with false, false, 1,
		/// null, the same pattern as most other lists in this file.
		/// </summary>
		private static List<GridColumnRepresentative> GetBookEntryItemColumns(string shortDateFormat, string numberFormat)
        {
            // Content.Person is shown under GridCustomer and Content.Process under GridInvoice.
            // Renaming one of these paths needs the matching member on the row's Content object,
            // not a change of header code.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Content.ExternalID", "GridExternalID", true),
			    new GridColumnRepresentative("Content.Date", "GridDate", true),
			    new GridColumnRepresentative("Content.ValueDate", "GridValueDate", true),
			    new GridColumnRepresentative("Content.Text", "GridText", true),
			    new GridColumnRepresentative("Content.Value", "GridValue", true),
			    new GridColumnRepresentative("Content.DebtorNumber", "GridDebtorNumber", true),
			    new GridColumnRepresentative("Content.Person", "GridCustomer", true),
			    new GridColumnRepresentative("Content.InvoiceNumber", "GridInvoiceNumber", true),
			    new GridColumnRepresentative("Content.Process", "GridInvoice", true),
			    new GridColumnRepresentative("Status", "GridStatus", true),
			    new GridColumnRepresentative("Hints", "GridHints", true),
			    new GridColumnRepresentative("Created", "GridCreated", false, false, 1, null),
			    new GridColumnRepresentative("Changed", "GridChanged", false, false, 1, null),
            };
        }
		#endregion
		#endregion

		#region Warehouse
		#region Warenwirtschaft/Baufahrzeuge
		/// <summary>
		/// Builds the columns for the article location protocol screen. Only "Date" receives
		/// shortDateFormat, through the format-slot constructor. Created and Changed use the bool
		/// form and carry no date format here.
		/// </summary>
		private static List<GridColumnRepresentative> GetArticleLocationProtocolColumns(string shortDateFormat, string numberFormat)
        {
            // Name, Identifier and Date pass true as the flag after the format or as the third
            // argument. Created and Changed pass false, false, 1, null.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
			    new GridColumnRepresentative("Identifier", "GridIdentifier", true),
			    new GridColumnRepresentative("Date", "GridDate", shortDateFormat, true, 1, null),
			    new GridColumnRepresentative("Created", "GridCreated", false, false, 1, null),
			    new GridColumnRepresentative("Changed", "GridChanged", false, false, 1, null),
            };
        }
		#endregion

		#region Warenwirtschaft/Artikelwandlungen
		/// <summary>
		/// Builds the article conversion columns. Every path reads through "Summary.". The entries
		/// for type, variation, article group and availability group share false, true, 1, null.
		/// Shortname and both manufacturer entries share false, false, 1, null. SortingNumber and
		/// Name use the three-argument form with true.
		/// </summary>
		private static List<GridColumnRepresentative> GetArticleConversionColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Summary.SortingNumber", "GridSortingNumber", true),
			    new GridColumnRepresentative("Summary.ArticleType", "GridType", false, true, 1, null),
			    new GridColumnRepresentative("Summary.ArticleVariation", "GridVariation", false, true, 1, null),
			    new GridColumnRepresentative("Summary.ArticleGroup", "GridArticleGroup", false, true, 1, null),
			    new GridColumnRepresentative("Summary.AvailabilityGroup", "AvailabilityGroup", false, true, 1, null),
			    new GridColumnRepresentative("Summary.Name", "GridName", true),
			    new GridColumnRepresentative("Summary.Shortname", "GridShortname", false, false, 1, null),
			    new GridColumnRepresentative("Summary.Manufacturer", "GridManufacturer", false, false, 1, null),
			    new GridColumnRepresentative("Summary.ManufacturerName", "GridManufacturerName", false, false, 1, null),
            };
        }
		#endregion

		#region Warenwirtschaft/Baufahrzeuge/Artikelwandlungen
		/// <summary>
		/// Builds the two columns for serial-based article conversions: a storage place and a
		/// serial. Both use false, true, 1, null and read top-level members.
		/// </summary>
		private static List<GridColumnRepresentative> GetArticleConversionSerialColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("WarehouseStoragePlace", "GridWarehouseStoragePlace", false, true, 1, null),
			    new GridColumnRepresentative("Serial", "GridSerial", false, true, 1, null),
            };
        }
		#endregion
		#endregion

		#region Email
		#region NewsletterCampaign
		/// <summary>
		/// Builds the newsletter campaign columns, Name and Description. Both use false, true, 1,
		/// null.
		/// </summary>
		private static List<GridColumnRepresentative> GetNewsletterCampaignColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", false, true, 1, null),
			    new GridColumnRepresentative("Description", "GridDescription", false, true, 1, null),
            };
        }
		#endregion

		#region Newsletter
		/// <summary>
		/// Builds the newsletter columns. All four entries use the same false, true, 1, null
		/// arguments. "NewsletterCampaign" is a top-level member path with no nested property,
		/// unlike the "LinkedProcess.Identifier" style used elsewhere.
		/// </summary>
		private static List<GridColumnRepresentative> GetNewsletterColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", false, true, 1, null),
			    new GridColumnRepresentative("NewsletterType", "GridNewsletterType", false, true, 1, null),
			    new GridColumnRepresentative("Description", "GridDescription", false, true, 1, null),
			    new GridColumnRepresentative("NewsletterCampaign", "GridNewsletterCampaign", false, true, 1, null),
            };
        }
		#endregion

		#region NewsletterPropertyValue
		/// <summary>
		/// Builds the newsletter property value columns: two type columns followed by display-name
		/// columns for property and value. The value display name reuses header code GridValue,
		/// which the booking lists also use.
		/// </summary>
		private static List<GridColumnRepresentative> GetNewsletterPropertyValueColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("PropertyType", "GridPropertyType", false, true, 1, null),
			    new GridColumnRepresentative("PropertyValueType", "GridPropertyValueType", false, true, 1, null),
			    new GridColumnRepresentative("PropertyDisplayName", "GridProperty", false, true, 1, null),
			    new GridColumnRepresentative("ValueDisplayName", "GridValue", false, true, 1, null),
            };
        }
		#endregion

		#region NewsletterBlacklist
		/// <summary>
		/// Builds the newsletter blacklist columns, Email and Reason, both with false, true, 1,
		/// null.
		/// </summary>
		private static List<GridColumnRepresentative> GetNewsletterBlacklistColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Email", "GridEmail", false, true, 1, null),
			    new GridColumnRepresentative("Reason", "GridReason", false, true, 1, null),
            };
        }
		#endregion		
		#endregion

		#region Operation
		#region ServiceModelType
		/// <summary>
		/// Builds the service model type columns in the Name, Created, Changed pattern that
		/// GetTradeColumns, GetGenericPropertyGroupColumns and GetRequiredDocumentDefinitionColumns
		/// also produce.
		/// </summary>
		private static List<GridColumnRepresentative> GetServiceModelTypeColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
			    new GridColumnRepresentative("Created", "GridCreated", false, false, 1, null),
			    new GridColumnRepresentative("Changed", "GridChanged", false, false, 1, null),
            };
        }
		#endregion

		#region ServiceModelErrorSolution
		/// <summary>
		/// Builds the service model error solution columns. Four descriptive entries use the
		/// three-argument form with true. "HelpfulnessScore" is paired with header code
		/// GridHelpfulness. Created and Changed close the list with false, false, 1, null.
		/// </summary>
		private static List<GridColumnRepresentative> GetServiceModelErrorSolutionColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("ErrorShortDescription", "GridErrorShortDescription", true),
			    new GridColumnRepresentative("ErrorLongDescription", "GridErrorLongDescription", true),
			    new GridColumnRepresentative("HelpfulnessScore", "GridHelpfulness", true),
			    new GridColumnRepresentative("Solution", "GridSolution", true),
			    new GridColumnRepresentative("Created", "GridCreated", false, false, 1, null),
			    new GridColumnRepresentative("Changed", "GridChanged", false, false, 1, null),
            };
        }
		#endregion
		#endregion
		
		#region JusPersonal
		#region GenericPropertyGroup
		/// <summary>
		/// Builds the generic property group columns: Name, then Created and Changed, with the same
		/// arguments as GetServiceModelTypeColumns.
		/// </summary>
		private static List<GridColumnRepresentative> GetGenericPropertyGroupColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
			    new GridColumnRepresentative("Created", "GridCreated", false, false, 1, null),
			    new GridColumnRepresentative("Changed", "GridChanged", false, false, 1, null),
            };
        }
		#endregion
		
		#region PaymentPlanInstalmentOverview
		/// <summary>
		/// Builds the payment plan instalment overview columns. DateDue receives shortDateFormat,
		/// and InvoiceDue and TotalDue receive numberFormat, all through the format-slot
		/// constructor with true, 1, null. Created and Changed use the bool form without any
		/// format.
		/// </summary>
		private static List<GridColumnRepresentative> GetPaymentPlanInstalmentOverviewColumns(string shortDateFormat, string numberFormat)
        {
            // DateDue is the first entry, so it comes first in the returned list, ahead of
            // InstalmentNumber and InvoiceIdentifier.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("DateDue", "GridDateDue", shortDateFormat, true, 1, null),
			    new GridColumnRepresentative("InstalmentNumber", "GridInstalmentNumber", true),
			    new GridColumnRepresentative("InvoiceIdentifier", "GridInvoiceIdentifier", true),
			    new GridColumnRepresentative("InvoiceDue", "GridInvoiceDue", numberFormat, true, 1, null),
			    new GridColumnRepresentative("TotalDue", "GridTotalDue", numberFormat, true, 1, null),
			    new GridColumnRepresentative("Created", "GridCreated", false, false, 1, null),
			    new GridColumnRepresentative("Changed", "GridChanged", false, false, 1, null),
            };
        }
		#endregion

		#region PersonUserGroup
		/// <summary>
		/// Builds the person user group columns. This method takes longDateFormat between
		/// shortDateFormat and numberFormat, so callers must pass three strings in that order.
		/// Created and Changed receive longDateFormat with 2 in the int slot, where most lists here
		/// pass 1 for those columns.
		/// </summary>
		private static List<GridColumnRepresentative> GetPersonUserGroupColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
			    new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 2, null),
			    new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 2, null),
            };
        }

        /// <summary>
        /// Builds a single-column list for selecting person user groups. The path is
        /// "Content.Name", so the rows bind one level deeper than the "Name" path used in
        /// GetPersonUserGroupColumns.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectablePersonUserGroupColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Content.Name", "GridName", true),
            };
        }

        /// <summary>
        /// Builds the columns for person user group restrictions on user interface properties. The
        /// first entry reads PersonUserGroup.Name with false, true, 2, null. Two entries read
        /// through ObjectProperty and one reads "Restriction" directly, and Created and Changed
        /// follow with the common false, false, 1, null arguments.
        /// </summary>
        private static List<GridColumnRepresentative> GetUserInterfacePersonUserGroupRestrictionColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("PersonUserGroup.Name", "GridPersonUserGroup", false, true, 2, null),
                new GridColumnRepresentative("ObjectProperty.TranslatedProperty", "GridProperty", true),
                new GridColumnRepresentative("ObjectProperty.OwnerType", "GridObjectType", true),
                new GridColumnRepresentative("Restriction", "GridRestriction", true),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1, null),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1, null),
            };
        }
		#endregion
		#endregion

		#region GlobalMenu
		#region Language
		/// <summary>
		/// Builds the language columns. Like GetPersonUserGroupColumns, it takes longDateFormat as
		/// the second string and applies it with 2 to Created and Changed. The "Name" path is
		/// labelled with header code GridLanguage, not GridName.
		/// </summary>
		private static List<GridColumnRepresentative> GetLanguageColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("IsoCode", "GridIsoCode", true),
			    new GridColumnRepresentative("Name", "GridLanguage", true),
			    new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 2, null),
			    new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 2, null),
            };
        }
		#endregion

		#region Trade
		/// <summary>
		/// Builds the trade columns: Name with true, then Created and Changed with false, false, 1,
		/// null and no date format.
		/// </summary>
		private static List<GridColumnRepresentative> GetTradeColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
			    new GridColumnRepresentative("Created", "GridCreated", false, false, 1, null),
			    new GridColumnRepresentative("Changed", "GridChanged", false, false, 1, null),
            };
        }
		#endregion

		#region Langpack
		/// <summary>
		/// Builds the language pack columns. It takes longDateFormat as its second string and uses
		/// it only for Created and Changed. "Code" is labelled with header code GridNotification.
		/// "Content" here is a plain member path for a column, not the "Content." prefix that other
		/// lists use to reach into a wrapped row object.
		/// </summary>
		private static List<GridColumnRepresentative> GetLangpackColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("LanguageNameColumn", "GridLanguage", true),
			    new GridColumnRepresentative("Code", "GridNotification", true),
			    new GridColumnRepresentative("Content", "GridContent", true),
			    new GridColumnRepresentative("OriginalContent", "GridOriginalContent", true),
			    new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 2, null),
			    new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 2, null)
            };
        }
		#endregion

		#region SelectionCountry
		/// <summary>
		/// Builds the one-column list for selecting a country, bound to "Content.DisplayName" and
		/// labelled GridName.
		/// </summary>
		private static List<GridColumnRepresentative> GetSelectionCountryColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Content.DisplayName", "GridName", true)
            };
        }
		#endregion

		#region RequiredDocumentDefinition
		/// <summary>
		/// Builds the required document definition columns in the Name, Created, Changed pattern.
		/// Created and Changed carry no format argument.
		/// </summary>
		private static List<GridColumnRepresentative> GetRequiredDocumentDefinitionColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1, null),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1, null)
            };
        }

        /// <summary>
        /// Builds the one-column selection list for required document definitions. It binds
        /// "Content.Name" where GetRequiredDocumentDefinitionColumns binds "Name", the same split
        /// as between the two person user group lists.
        /// </summary>
        private static List<GridColumnRepresentative> GetRequiredDocumentDefinitionSelectionColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Content.Name", "GridName", true)
            };
        }
		#endregion
		#endregion
	}
}
