/*
 * Builds the column definitions for several process and position grids. Each definition is a
 * GridColumnRepresentative that pairs a binding path with a translation code, and some entries
 * also carry a number or date format, a visibility flag, a version number or a separate sort path.
 * Two builders add a short run of quantity columns to a new list and then pass that same list to
 * AugmentProcessStatusArticleColumns. The other three return a fixed list literal. The two order
 * layouts hold one column set, where one binds to the row and the other goes through a "Content."
 * prefix, so an edit to one normally needs the matching edit to the other.
 */
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        /// <summary>
        /// Returns the delivery-note conversion layout as a list literal, in the order written:
        /// quantity columns first, then name, barcode and position, then fourteen measurement
        /// columns, three hidden Addition columns, five price groups of four columns each, and
        /// three info columns. This layout has DisposedQuantityGridColumn and no
        /// CreditedQuantityGridColumn, while the process status list has the reverse. It also
        /// labels RetreivedQuantityGridColumn with GridReturnedQuantity, where the process status
        /// list uses GridRetreivedQuantity. Every call builds new objects, so a caller may change
        /// the result freely.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessConvertToDeliveryNoteColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // All fourteen Summary measurement entries pass numberFormat and share the
            // GridDimensions folder. The last argument is true for the five item measurements
            // (Height, Width, Length, Volume, Weight) and false for the five case measurements and
            // the four net and gross totals. Each price group has two price columns whose path
            // ends in "Column" and whose sortMemberPath names the plain field, for example
            // "Summary.Price3GeneralPriceColumn" sorting on "Summary.Price3GeneralPrice". Each
            // group also has two IsDiscountable columns in the (true, false, 3) form. Group 1's
            // price columns pass one positional false before version 4, while groups 2 to 5 pass
            // two.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("DisposedQuantityGridColumn", "GridDisposedQuantity"),
                new GridColumnRepresentative("WantedQuantityGridColumn", "GridWantedQuantity"),
                new GridColumnRepresentative("DeliveredQuantityGridColumn", "GridDeliveredQuantity"),
                new GridColumnRepresentative("RetreivedQuantityDeltaGridColumn", "GridRetreivedQuantityDelta"),
                new GridColumnRepresentative("RetreivedQuantityGridColumn", "GridReturnedQuantity"),
                new GridColumnRepresentative("BilledQuantityGridColumn", "GridBilledQuantity"),
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("Summary.Barcode", "GridBarcode"),
                new GridColumnRepresentative("Position.Pos", "GridPosition"),
                new GridColumnRepresentative("Summary.Height", "GridHeight", numberFormat, true) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.Width", "GridWidth", numberFormat, true) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.Length", "GridLength", numberFormat, true) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.Volume", "GridVolume", numberFormat, true) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.Weight", "GridWeight", numberFormat, true) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.CaseHeight", "GridCaseHeight", numberFormat, false) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.CaseWidth", "GridCaseWidth", numberFormat, false) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.CaseLength", "GridCaseLength", numberFormat, false) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.CaseVolume", "GridCaseVolume", numberFormat, false) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.CaseWeight", "GridCaseWeight", numberFormat, false) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.TotalNetWeight", "GridTotalNetWeight", numberFormat, false) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.TotalGrossWeight", "GridTotalGrossWeight", numberFormat, false) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.TotalNetVolume", "GridTotalNetVolume", numberFormat, false) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.TotalGrossVolume", "GridTotalGrossVolume", numberFormat, false) { FolderTranslationCode = "GridDimensions" },
                new GridColumnRepresentative("Summary.Addition", "GridAddition", isVisible:false),
                new GridColumnRepresentative("Summary.Addition2", "GridAddition2", isVisible:false),
                new GridColumnRepresentative("Summary.Addition3", "GridAddition3", isVisible:false),
                new GridColumnRepresentative("Summary.Price1GeneralPriceColumn", "GridPriceGroup1DefaultPrice", false, version:4, sortMemberPath:"Summary.Price1GeneralPrice"),
                new GridColumnRepresentative("Summary.Price1DynamicPriceColumn", "GridPriceGroup1HourlyPrice", false, version:4, sortMemberPath:"Summary.Price1DynamicPrice"),
                new GridColumnRepresentative("Summary.Price1GeneralIsDiscountable", "GridPriceGroup1IsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price1DynamicIsDiscountable", "GridPriceGroup1HourlyIsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price2GeneralPriceColumn", "GridPriceGroup2DefaultPrice", false, false, version:4, sortMemberPath: "Summary.Price2GeneralPrice"),
                new GridColumnRepresentative("Summary.Price2DynamicPriceColumn", "GridPriceGroup2HourlyPrice", false, false, version:4, sortMemberPath:"Summary.Price2DynamicPrice"),
                new GridColumnRepresentative("Summary.Price2GeneralIsDiscountable", "GridPriceGroup2IsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price2DynamicIsDiscountable", "GridPriceGroup2HourlyIsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price3GeneralPriceColumn", "GridPriceGroup3DefaultPrice", false, false, version:4, sortMemberPath:"Summary.Price3GeneralPrice"),
                new GridColumnRepresentative("Summary.Price3DynamicPriceColumn", "GridPriceGroup3HourlyPrice", false, false, version:4, sortMemberPath:"Summary.Price3DynamicPrice"),
                new GridColumnRepresentative("Summary.Price3GeneralIsDiscountable", "GridPriceGroup3IsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price3DynamicIsDiscountable", "GridPriceGroup3HourlyIsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price4GeneralPriceColumn", "GridPriceGroup4DefaultPrice", false, false, version:4, sortMemberPath:"Summary.Price4GeneralPrice"),
                new GridColumnRepresentative("Summary.Price4DynamicPriceColumn", "GridPriceGroup4HourlyPrice", false, false, version:4, sortMemberPath:"Summary.Price4DynamicPrice"),
                new GridColumnRepresentative("Summary.Price4GeneralIsDiscountable", "GridPriceGroup4IsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price4DynamicIsDiscountable", "GridPriceGroup4HourlyIsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price5GeneralPriceColumn", "GridPriceGroup5DefaultPrice", false, false, version:4, sortMemberPath:"Summary.Price5GeneralPrice"),
                new GridColumnRepresentative("Summary.Price5DynamicPriceColumn", "GridPriceGroup5HourlyPrice", false, false, version:4, sortMemberPath:"Summary.Price5DynamicPrice"),
                new GridColumnRepresentative("Summary.Price5GeneralIsDiscountable", "GridPriceGroup5IsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Price5DynamicIsDiscountable", "GridPriceGroup5HourlyIsDiscountable", true, false, 3),
                new GridColumnRepresentative("Summary.Info", "GridInfo"),
                new GridColumnRepresentative("Summary.Info2", "GridInfo2"),
                new GridColumnRepresentative("Summary.Info3", "GridInfo3")
            };
        }

        /// <summary>
        /// Returns the process status layout. It holds six quantity columns, added one by one to an
        /// empty list, and then whatever AugmentProcessStatusArticleColumns puts into that same
        /// list. Because the Add calls run before the helper is called, the helper always starts
        /// from a list that already holds exactly these six entries. The quantity entries use the
        /// named isBool:false form, not the positional false that the supplier list uses.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessStatusColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // A new list on each call, so a caller can reorder or drop entries without touching
            // the result of any other call.
            var columns = new List<GridColumnRepresentative>();

            // Every quantity column here passes version 2, while the supplier layout uses 4
            // for its quantity columns. Change both together if the two screens should stay alike.
            columns.Add(new GridColumnRepresentative("WantedQuantityGridColumn", "GridWantedQuantity", isBool: false, version:2 ));
            // Delivered comes second here. The supplier list puts RetreivedQuantityGridColumn
            // second and DeliveredQuantityGridColumn third.
            columns.Add(new GridColumnRepresentative("DeliveredQuantityGridColumn", "GridDeliveredQuantity", isBool: false, version:2));
            // Labelled GridRetreivedQuantity. The delivery-note layout gives this same binding the
            // GridReturnedQuantity label, so the two grids can show different headers for one
            // field.
            columns.Add(new GridColumnRepresentative("RetreivedQuantityGridColumn", "GridRetreivedQuantity", isBool: false, version:2));
            // The delta column appears in this list and in the delivery-note list, where it comes
            // before the retrieved column. The supplier list has no delta column.
            columns.Add(new GridColumnRepresentative("RetreivedQuantityDeltaGridColumn", "GridRetreivedQuantityDelta", isBool: false, version:2));
            columns.Add(new GridColumnRepresentative("BilledQuantityGridColumn", "GridBilledQuantity", isBool: false, version: 2));
            // CreditedQuantityGridColumn appears here and in the supplier list but not in the
            // delivery-note list, which has DisposedQuantityGridColumn in its place.
            columns.Add(new GridColumnRepresentative("CreditedQuantityGridColumn", "GridCreditedQuantity", isBool: false, version: 2));
            // Called after the six Add calls, so it sees the quantity columns already in place. It
            // receives the three format strings in the short, long, number order that this method
            // received them.
            AugmentProcessStatusArticleColumns(shortDateFormat, longDateFormat, numberFormat, columns);

            // The returned list is the same object the helper was given, including anything the
            // helper did to it.
            return columns;
        }

        /// <summary>
        /// Returns the ordered-position layout. Its parameters come in the order longDateFormat,
        /// shortDateFormat, numberFormat, unlike the process status and supplier builders, which
        /// take shortDateFormat first. All three are strings, so a swapped call still compiles, and
        /// it would hand the long format to ValidUntil and DeliveryDate, the only entries here that
        /// take a date format. The label GridDeliveryDate is used twice: hidden on
        /// Process.DeliveryDateColumn and with a format on the row's own DeliveryDate. Among the
        /// person columns, only Company, Firstname and Lastname are not given isVisible:false.
        /// </summary>
        private static List<GridColumnRepresentative> GetOrderProcessStatusColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // The paths starting with "Process." reach through each row to its process and person.
            // The paths without a prefix bind straight to the row. Several column names end in
            // "Column" and name a plain field as sortMemberPath, for example
            // "Process.TotalColumn" with "TotalPrecalculated". Renaming either side breaks that
            // pairing. The sub-group hierarchy levels run 00 to 08, and each uses the (false,
            // false, 1) form.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Process.DateColumn", "GridDate", isBool: false, version:1, sortMemberPath:"Date" ),
                new GridColumnRepresentative("Process.ProcessType", "GridProcessType"),
                new GridColumnRepresentative("Process.ProcessVariation", "GridProcessVariation"),
                new GridColumnRepresentative("Process.ProgressPrecalculatedString", "GridProgress"),
                new GridColumnRepresentative("Process.Identifier", "GridIdentifier"),
                new GridColumnRepresentative("Process.Person.CustomerNumber", "GridPersonNumber", isVisible:false),
                new GridColumnRepresentative("Process.Person.Company", "GridPersonCompany"),
                new GridColumnRepresentative("Process.Person.Name2", "GridPersonName2", isVisible:false),
                new GridColumnRepresentative("Process.Person.Street", "GridPersonStreet", isVisible: false),
                new GridColumnRepresentative("Process.Person.Zipcode", "GridPersonZipcode", isVisible: false),
                new GridColumnRepresentative("Process.Person.City", "GridPersonCity", isVisible: false),
                new GridColumnRepresentative("Process.Person.Country", "GridPersonCountry", isVisible: false),
                new GridColumnRepresentative("Process.Person.AddressAddition", "GridPersonAddressAddition", isVisible: false),
                new GridColumnRepresentative("Process.Person.AddressAddition2", "GridPersonAddressAddition2", isVisible: false),
                new GridColumnRepresentative("Process.Person.AddressAddition3", "GridPersonAddressAddition3", isVisible: false),
                new GridColumnRepresentative("Process.Person.Gender", "GridPersonGender", isVisible: false),
                new GridColumnRepresentative("Process.Person.Title", "GridPersonTitle", isVisible: false),
                new GridColumnRepresentative("Process.Person.Firstname", "GridPersonFirstname" ),
                new GridColumnRepresentative("Process.Person.Lastname", "GridPersonLastname" ),
                new GridColumnRepresentative("Process.Person.Tel", "GridPersonTel", isVisible: false),
                new GridColumnRepresentative("Process.Person.Tel2", "GridPersonTel2", isVisible: false),
                new GridColumnRepresentative("Process.Person.Mobile", "GridPersonMobile", isVisible: false),
                new GridColumnRepresentative("Process.Person.Fax", "GridPersonFax", isVisible: false),
                new GridColumnRepresentative("Process.Person.Email", "GridPersonEmail", isVisible: false),
                new GridColumnRepresentative("Process.Person.WebAddress", "GridPersonWebAddress", isVisible: false),
                new GridColumnRepresentative("Process.PriceGroup", "GridPriceGroup", false),
                new GridColumnRepresentative("Process.Tax", "GridTax", false),
                new GridColumnRepresentative("Process.Shipping", "GridShipping", false),
                new GridColumnRepresentative("Process.ShippingReturn", "GridShippingReturn", false),
                new GridColumnRepresentative("Process.Payment", "GridPayment", false),
                new GridColumnRepresentative("Process.Terms", "GridTerms", false),
                new GridColumnRepresentative("Process.IsGrossPriceColumn", "GridIsGrossPrice",false, false, version:2 ),
                new GridColumnRepresentative("Process.Currency", "GridCurrency", false),
                new GridColumnRepresentative("Process.CurrencyExchangeFactor", "GridCurrencyExchangeFactor", false),
                new GridColumnRepresentative("Process.ProcessStatus", "GridProcessStatus"),
                new GridColumnRepresentative("Process.SubtotalDiscountedColumn", "GridSubtotalDiscounted", false, version:4 , sortMemberPath:"SubtotalDiscountedPrecalculated"),
                new GridColumnRepresentative("Process.TaxValueColumn", "GridTaxValue", false, version:3 , sortMemberPath:"TaxValuePrecalculated"),
                new GridColumnRepresentative("Process.TotalColumn", "GridTotal", false,version:3 , sortMemberPath:"TotalPrecalculated"),
                new GridColumnRepresentative("Process.SkontoPrecalculatedColumn", "GridSkonto", false, version:1, sortMemberPath:"SkontoPrecalculated"),
                new GridColumnRepresentative("Process.IsExported", "GridIsExported", true, version: 1),
                new GridColumnRepresentative("Process.OfferAvailabilityDateTimeColumn", "GridAvailabilityWeeks", isBool: false, isVisible:false, version:1, sortMemberPath:"OfferAvailabilityDateTime"),
                new GridColumnRepresentative("Process.OfferReminderDateColumn", "GridOfferReminderDate", isBool: false, isVisible:false, version:1),
                new GridColumnRepresentative("Process.DeliveryDateColumn", "GridDeliveryDate", isBool: false, isVisible:false, version:1, sortMemberPath:"DeliveryDate"),
                new GridColumnRepresentative("Process.DeliveryDateConfirmed", "GridDeliveryDateConfirmed", true, version: 1, isVisible: false),
                new GridColumnRepresentative("PosColumn", "GridPositionIndex2", false, false, version:2, sortMemberPath:"Pos"),
                new GridColumnRepresentative("OptionalPositionColumn", "GridPositionType",false, false, version:1),
                new GridColumnRepresentative("ArticleNumberColumn", "GridBarcode", false, version:2),
                new GridColumnRepresentative("SinglePriceDisplayColumn", "GridSinglePrice", false, version:2, sortMemberPath:"SinglePrice"),
                new GridColumnRepresentative("ChargedAmountColumn", "GridAmount", false, version:2, sortMemberPath:"ChargedAmount"),
                new GridColumnRepresentative("Stock", "GridArticleStock", false, version:1),
                new GridColumnRepresentative("TotalNetDisplayColumn", "GridSubtotalFull", false, version:5 , sortMemberPath:"SubtotalDiscounted"),
                new GridColumnRepresentative("TotalDisplayColumn", "GridTotalFull", false, false, version:5  , sortMemberPath:"Total"),
                new GridColumnRepresentative("LinkedProcess", "GridLinkedProcess", false, version:1),
                new GridColumnRepresentative("InfoTranslated", "GridInfo", false),
                new GridColumnRepresentative("PositionSubGroupPath", "GridPositionSubGroupName", false, false, 2),
                new GridColumnRepresentative("NameTranslated", "GridName", false, false, 1),
                new GridColumnRepresentative("RevisionColumn", "GridRevision", false, false, 1),
                new GridColumnRepresentative("ValidUntil", "GridValidUntil", shortDateFormat, true),
                new GridColumnRepresentative("DeliveryDate", "GridDeliveryDate", shortDateFormat, true),
                new GridColumnRepresentative("AdditionalHandlingDays", "GridAdditionalHandlingDays", false, false, 1),
                new GridColumnRepresentative("SubGroupHierarchyLevel00", "GridSubGroupHierarchyLevel00", false, false, 1),
                new GridColumnRepresentative("SubGroupHierarchyLevel01", "GridSubGroupHierarchyLevel01", false, false, 1),
                new GridColumnRepresentative("SubGroupHierarchyLevel02", "GridSubGroupHierarchyLevel02", false, false, 1),
                new GridColumnRepresentative("SubGroupHierarchyLevel03", "GridSubGroupHierarchyLevel03", false, false, 1),
                new GridColumnRepresentative("SubGroupHierarchyLevel04", "GridSubGroupHierarchyLevel04", false, false, 1),
                new GridColumnRepresentative("SubGroupHierarchyLevel05", "GridSubGroupHierarchyLevel05", false, false, 1),
                new GridColumnRepresentative("SubGroupHierarchyLevel06", "GridSubGroupHierarchyLevel06", false, false, 1),
                new GridColumnRepresentative("SubGroupHierarchyLevel07", "GridSubGroupHierarchyLevel07", false, false, 1),
                new GridColumnRepresentative("SubGroupHierarchyLevel08", "GridSubGroupHierarchyLevel08", false, false, 1)
            };
        }

        /// <summary>
        /// Returns the same column set as GetOrderProcessStatusColumns, in the same order and with
        /// the same long-format-first parameters, but each path except SelectedQuantity is prefixed
        /// with "Content.". The sortMemberPath values stay exactly as in the ordered list and carry
        /// no prefix, so "Content.Process.TotalColumn" still sorts on "TotalPrecalculated" and
        /// "Content.PosColumn" on "Pos". SelectedQuantity has no sortMemberPath, while the
        /// ChargedAmountColumn entry whose place it takes sorts on "ChargedAmount". A column added
        /// to only one of the two order layouts leaves the two grids out of step.
        /// </summary>
        private static List<GridColumnRepresentative> GetOrderProcessStatusNotOrderedColumns(string longDateFormat, string shortDateFormat, string numberFormat)
        {
            // "SelectedQuantity" is the one path without the "Content." prefix, so it binds to the
            // wrapping row itself and not to its content. It takes the "GridAmount" label in place
            // of ChargedAmountColumn, with version 3 instead of 2. The offer availability,
            // offer reminder and delivery date columns use the positional (false, false) form
            // here, where the ordered list uses named isVisible:false. Check the
            // constructor overloads before treating the two as the same.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Content.Process.DateColumn", "GridDate", isBool: false, version:1, sortMemberPath:"Date" ),
                new GridColumnRepresentative("Content.Process.ProcessType", "GridProcessType"),
                new GridColumnRepresentative("Content.Process.ProcessVariation", "GridProcessVariation"),
                new GridColumnRepresentative("Content.Process.ProgressPrecalculatedString", "GridProgress"),
                new GridColumnRepresentative("Content.Process.Identifier", "GridIdentifier"),
                new GridColumnRepresentative("Content.Process.Person.CustomerNumber", "GridPersonNumber", isVisible:false),
                new GridColumnRepresentative("Content.Process.Person.Company", "GridPersonCompany"),
                new GridColumnRepresentative("Content.Process.Person.Name2", "GridPersonName2", isVisible:false),
                new GridColumnRepresentative("Content.Process.Person.Street", "GridPersonStreet", isVisible: false),
                new GridColumnRepresentative("Content.Process.Person.Zipcode", "GridPersonZipcode", isVisible: false),
                new GridColumnRepresentative("Content.Process.Person.City", "GridPersonCity", isVisible: false),
                new GridColumnRepresentative("Content.Process.Person.Country", "GridPersonCountry", isVisible: false),
                new GridColumnRepresentative("Content.Process.Person.AddressAddition", "GridPersonAddressAddition", isVisible: false),
                new GridColumnRepresentative("Content.Process.Person.AddressAddition2", "GridPersonAddressAddition2", isVisible: false),
                new GridColumnRepresentative("Content.Process.Person.AddressAddition3", "GridPersonAddressAddition3", isVisible: false),
                new GridColumnRepresentative("Content.Process.Person.Gender", "GridPersonGender", isVisible: false),
                new GridColumnRepresentative("Content.Process.Person.Title", "GridPersonTitle", isVisible: false),
                new GridColumnRepresentative("Content.Process.Person.Firstname", "GridPersonFirstname" ),
                new GridColumnRepresentative("Content.Process.Person.Lastname", "GridPersonLastname" ),
                new GridColumnRepresentative("Content.Process.Person.Tel", "GridPersonTel", isVisible: false),
                new GridColumnRepresentative("Content.Process.Person.Tel2", "GridPersonTel2", isVisible: false),
                new GridColumnRepresentative("Content.Process.Person.Mobile", "GridPersonMobile", isVisible: false),
                new GridColumnRepresentative("Content.Process.Person.Fax", "GridPersonFax", isVisible: false),
                new GridColumnRepresentative("Content.Process.Person.Email", "GridPersonEmail", isVisible: false),
                new GridColumnRepresentative("Content.Process.Person.WebAddress", "GridPersonWebAddress", isVisible: false),
                new GridColumnRepresentative("Content.Process.PriceGroup", "GridPriceGroup", false),
                new GridColumnRepresentative("Content.Process.Tax", "GridTax", false),
                new GridColumnRepresentative("Content.Process.Shipping", "GridShipping", false),
                new GridColumnRepresentative("Content.Process.ShippingReturn", "GridShippingReturn", false),
                new GridColumnRepresentative("Content.Process.Payment", "GridPayment", false),
                new GridColumnRepresentative("Content.Process.Terms", "GridTerms", false),
                new GridColumnRepresentative("Content.Process.IsGrossPriceColumn", "GridIsGrossPrice",false, false, version:2 ),
                new GridColumnRepresentative("Content.Process.Currency", "GridCurrency", false),
                new GridColumnRepresentative("Content.Process.CurrencyExchangeFactor", "GridCurrencyExchangeFactor", false),
                new GridColumnRepresentative("Content.Process.ProcessStatus", "GridProcessStatus"),
                new GridColumnRepresentative("Content.Process.SubtotalDiscountedColumn", "GridSubtotalDiscounted", false, version:4 , sortMemberPath:"SubtotalDiscountedPrecalculated"),
                new GridColumnRepresentative("Content.Process.TaxValueColumn", "GridTaxValue", false, version:3 , sortMemberPath:"TaxValuePrecalculated"),
                new GridColumnRepresentative("Content.Process.TotalColumn", "GridTotal", false,version:3 , sortMemberPath:"TotalPrecalculated"),
                new GridColumnRepresentative("Content.Process.SkontoPrecalculatedColumn", "GridSkonto", false, version:1, sortMemberPath:"SkontoPrecalculated"),
                new GridColumnRepresentative("Content.Process.IsExported", "GridIsExported", true, version: 1),
                new GridColumnRepresentative("Content.Process.OfferAvailabilityDateTimeColumn", "GridAvailabilityWeeks", false, false, version:1, sortMemberPath:"OfferAvailabilityDateTime"),
                new GridColumnRepresentative("Content.Process.OfferReminderDateColumn", "GridOfferReminderDate", false, false, version:1),
                new GridColumnRepresentative("Content.Process.DeliveryDateColumn", "GridDeliveryDate", false, false, version:1, sortMemberPath:"DeliveryDate"),
                new GridColumnRepresentative("Content.Process.DeliveryDateConfirmed", "GridDeliveryDateConfirmed", true, version: 1, isVisible: false),
                new GridColumnRepresentative("Content.PosColumn", "GridPositionIndex2", false, false, version:2, sortMemberPath:"Pos"),
                new GridColumnRepresentative("Content.OptionalPositionColumn", "GridPositionType",false, false, version:1),
                new GridColumnRepresentative("Content.ArticleNumberColumn", "GridBarcode", false, version:2),
                new GridColumnRepresentative("Content.SinglePriceDisplayColumn", "GridSinglePrice", false, version:2, sortMemberPath:"SinglePrice"),
                new GridColumnRepresentative("SelectedQuantity", "GridAmount", false, version:3),
                new GridColumnRepresentative("Content.Stock", "GridArticleStock", false, version:1),
                new GridColumnRepresentative("Content.TotalNetDisplayColumn", "GridSubtotalFull", false, version:5 , sortMemberPath:"SubtotalDiscounted"),
                new GridColumnRepresentative("Content.TotalDisplayColumn", "GridTotalFull", false, false, version:5  , sortMemberPath:"Total"),
                new GridColumnRepresentative("Content.LinkedProcess", "GridLinkedProcess", false, version:1),
                new GridColumnRepresentative("Content.InfoTranslated", "GridInfo", false),
                new GridColumnRepresentative("Content.PositionSubGroupPath", "GridPositionSubGroupName", false, false, 2),
                new GridColumnRepresentative("Content.NameTranslated", "GridName", false, false, 1),
                new GridColumnRepresentative("Content.RevisionColumn", "GridRevision", false, false, 1),
                new GridColumnRepresentative("Content.ValidUntil", "GridValidUntil", shortDateFormat, true),
                new GridColumnRepresentative("Content.DeliveryDate", "GridDeliveryDate", shortDateFormat, true),
                new GridColumnRepresentative("Content.AdditionalHandlingDays", "GridAdditionalHandlingDays", false, false, 1),
                new GridColumnRepresentative("Content.SubGroupHierarchyLevel00", "GridSubGroupHierarchyLevel00", false, false, 1),
                new GridColumnRepresentative("Content.SubGroupHierarchyLevel01", "GridSubGroupHierarchyLevel01", false, false, 1),
                new GridColumnRepresentative("Content.SubGroupHierarchyLevel02", "GridSubGroupHierarchyLevel02", false, false, 1),
                new GridColumnRepresentative("Content.SubGroupHierarchyLevel03", "GridSubGroupHierarchyLevel03", false, false, 1),
                new GridColumnRepresentative("Content.SubGroupHierarchyLevel04", "GridSubGroupHierarchyLevel04", false, false, 1),
                new GridColumnRepresentative("Content.SubGroupHierarchyLevel05", "GridSubGroupHierarchyLevel05", false, false, 1),
                new GridColumnRepresentative("Content.SubGroupHierarchyLevel06", "GridSubGroupHierarchyLevel06", false, false, 1),
                new GridColumnRepresentative("Content.SubGroupHierarchyLevel07", "GridSubGroupHierarchyLevel07", false, false, 1),
                new GridColumnRepresentative("Content.SubGroupHierarchyLevel08", "GridSubGroupHierarchyLevel08", false, false, 1)
            };
        }

        /// <summary>
        /// Returns the supplier status layout. It has the same shape as GetProcessStatusColumns:
        /// quantity columns added to a new list, then the shared helper. There are five quantity
        /// columns here, with no RetreivedQuantityDelta column. The Retreived and Delivered
        /// bindings pair crosswise with their label codes. RetreivedQuantityGridColumn carries
        /// GridSupplierDeliveredQuantity and comes second, and DeliveredQuantityGridColumn carries
        /// GridSupplierRetreivedQuantity and comes third. When reordering, move each binding
        /// together with its own label code.
        /// </summary>
        private static List<GridColumnRepresentative> GetSupplierProcessStatusColumns(
                        string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // A new list on each call, so no caller sees another call's changes.
            var columns = new List<GridColumnRepresentative>();

            // Each supplier quantity column passes false along with version 4, unlike the
            // process status columns, which pass only version 2.
            columns.Add(new GridColumnRepresentative("WantedQuantityGridColumn", "GridWantedQuantity", false, version:4));
            // This binding is labelled GridSupplierDeliveredQuantity here, not
            // GridRetreivedQuantity as in the process status list.
            columns.Add(new GridColumnRepresentative("RetreivedQuantityGridColumn", "GridSupplierDeliveredQuantity", false, version:4));
            // This binding is labelled GridSupplierRetreivedQuantity here, while the process
            // status list labels it GridDeliveredQuantity.
            columns.Add(new GridColumnRepresentative("DeliveredQuantityGridColumn", "GridSupplierRetreivedQuantity", false, version:4));
            // Billed and credited keep the same label codes as in the process status list. Only
            // the argument form and the version number differ.
            columns.Add(new GridColumnRepresentative("BilledQuantityGridColumn", "GridBilledQuantity", false, version: 4));
            columns.Add(new GridColumnRepresentative("CreditedQuantityGridColumn", "GridCreditedQuantity", false, version: 4));
            // The same helper and argument order as in the process status list, so any change
            // inside the helper shows in both layouts at once. At this point the list holds the
            // five supplier quantity columns.
            AugmentProcessStatusArticleColumns(shortDateFormat, longDateFormat, numberFormat, columns);

            // Returns the list that the helper was given, quantity columns included.
            return columns;
        }
    }
}
