/*
 * Builds the catalogue of column descriptors for a grid as one flat list of
 * GridColumnRepresentative objects, each pairing a binding path with translation codes and, where
 * set, a template name, sort path, folder, visibility, format and version number. Data flows one
 * way: three format strings come in, are copied into the specific entries that take a date or
 * number format, and the filled list is returned in the exact order of the Add calls. No field or
 * other shared state is read or written, so calls do not depend on one another and can come in any
 * order.
 */
using System;
using System.Collections.Generic;
using IxriNo.Core.Storing;
using SqliteApi;
using CyraRex.DataWarehouse;
using CyraRex.DataWarehouse.Config;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        /// <summary>
        /// Creates and returns a new list on every call, so callers may change it freely without
        /// affecting later calls. The three format strings are not checked; whatever is passed,
        /// null included, is handed to the constructor or Format property of the entries that use
        /// it. shortDateFormat reaches ValidUntil, PackedAtDate, CheckedAtDate and the two loading
        /// date entries, longDateFormat the creation, change and export entries, numberFormat the
        /// rentability, invoiced totals and kickback entries. Descriptors come from several
        /// constructor overloads, picked by argument types: an enum-first form, a three-argument
        /// string-string-bool form, and six-argument forms whose third argument is a bool or a
        /// format string.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // The list starts empty and grows only by Add, so the position of each descriptor in
            // the result equals its position in this method. Moving, inserting or removing a line
            // changes that order for any caller that relies on index or on display order.
            var cols = new List<GridColumnRepresentative>();

            // Opens a block of template columns built with the enum-first overload, where the
            // third argument is the second string and all further settings go through object
            // initializers. These entries set IsVisible to true explicitly and share the
            // GridStatus folder. Here SortMemberPath repeats the binding path IsArchived, and
            // Version is 3.
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsArchived", "") { TemplateName = "DataGridTemplateColumnArchived", IsVisible = true, ContextMenuTranslationCode = "GridIsArchived", FolderTranslationCode = "GridStatus", SortMemberPath = "IsArchived",Version=3, ToolTipTranslationCode = "GridIsArchived" });
            // Built like the IsArchived entry but without a SortMemberPath initializer, so that
            // property keeps whatever value GridColumnRepresentative gives it by default.
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsCancelled", "") { TemplateName = "DataGridTemplateColumnCancelled", IsVisible = true, ContextMenuTranslationCode = "GridIsCancelled", FolderTranslationCode = "GridStatus", Version = 3, ToolTipTranslationCode = "GridIsCancelled" });
            // Uses "." as its binding path, a value shared with the assigned-status entries below
            // and the four progress entries further down. Because the path is not distinct,
            // TemplateName tells these entries apart, and SortMemberPath supplies a concrete
            // member name, here Status, for sorting. The second constructor argument is empty, as
            // in the other entries of this block apart from the two colour-status ones.
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "") { TemplateName = "DataGridTemplateColumnProcessStatus", IsVisible = true, ContextMenuTranslationCode = "GridStatus", FolderTranslationCode = "GridStatus", SortMemberPath = "Status", ToolTipTranslationCode = "GridProcessStatus", Version = 2 });
            // Unlike its neighbours, the second constructor argument is a code ending in Short,
            // while the full code is placed in ToolTipTranslationCode and
            // ContextMenuTranslationCode. It shares its TemplateName with the ReservationStatus
            // entry, so only the binding path differs between the two.
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "DispositionStatus","GridDispositionStatusShort") {ToolTipTranslationCode="GridDispositionStatus", TemplateName = "DataGridTemplateColumnBoundStatusColor", IsVisible = true, ContextMenuTranslationCode = "GridDispositionStatus", FolderTranslationCode = "GridStatus" });
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "ReservationStatus", "GridReservationStatusShort") { ToolTipTranslationCode = "GridReservationStatus", TemplateName = "DataGridTemplateColumnBoundStatusColor", IsVisible = true, ContextMenuTranslationCode = "GridReservationStatus", FolderTranslationCode = "GridStatus" });
            // The three assigned entries at this point follow one shape: path ".", a template of
            // their own, and a SortMemberPath naming the member to sort by. For example the crew
            // entry pairs DataGridTemplateColumnCrewAssigned with sort member CrewAssigned, and
            // all three set Version to 2.
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "") { TemplateName = "DataGridTemplateColumnRentalArticlesAssigned", IsVisible = true, ContextMenuTranslationCode = "GridRentalArticlesAssigned", FolderTranslationCode = "GridStatus", SortMemberPath = "RentalArticlesAssigned", ToolTipTranslationCode = "GridRentalArticlesAssigned", Version = 2 });
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "") { TemplateName = "DataGridTemplateColumnCrewAssigned", IsVisible = true, ContextMenuTranslationCode = "GridCrewAssigned", FolderTranslationCode = "GridStatus", SortMemberPath = "CrewAssigned", ToolTipTranslationCode = "GridCrewAssigned", Version = 2 });
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "") { TemplateName = "DataGridTemplateColumnTransportAssigned", IsVisible = true, ContextMenuTranslationCode = "GridTransportAssigned", FolderTranslationCode = "GridStatus", SortMemberPath = "TransportAssigned", ToolTipTranslationCode = "GridTransportAssigned", Version = 2 });
            // Binds the IsTourProcess member directly rather than through ".", so no separate
            // SortMemberPath is set; Version is 2 like the assigned entries above.
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsTourProcess", "") { TemplateName = "DataGridTemplateColumnTourProcess", IsVisible = true, ContextMenuTranslationCode = "GridTourProcess", FolderTranslationCode = "GridStatus", ToolTipTranslationCode = "GridTourProcess",Version=2 });

            // Switches to the six-argument overload: binding member, translation code, a bool, a
            // bool, an integer and a trailing string, here "Date". What the flags and integer mean
            // is decided inside the constructor; this method only supplies them. No folder code is
            // set, so the entry keeps the default folder of the type.
            cols.Add(new GridColumnRepresentative("DateColumn", "GridDate", false, true, 1, "Date"));
            // Uses the short three-argument overload, with the bool as the only extra setting;
            // folder and other properties keep their defaults.
            cols.Add(new GridColumnRepresentative("ProcessType", "GridProcessType", true));
            cols.Add(new GridColumnRepresentative("ProcessVariation", "GridProcessVariation", true));
            // The precalculated progress text is filed under GridStatus, unlike ProcessType and
            // ProcessVariation just above, which have no folder.
            cols.Add(new GridColumnRepresentative("ProgressPrecalculatedString", "GridProgress", true) { FolderTranslationCode = "GridStatus" });
            // Four progress template entries share the path "." and the GridStatus folder, and
            // AdditionalIdentifier (Overview, Outgoing, Incoming, RET) is what keeps them apart.
            // Only this first one leaves IsVisible unset; the other three set it to false. None of
            // the four sets SortMemberPath.
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridProgressOverview") { AdditionalIdentifier = "Overview", TemplateName = "DataGridTemplateColumnProcessProgress", FolderTranslationCode = "GridStatus" });
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridProgressOutgoing") { AdditionalIdentifier = "Outgoing", TemplateName = "TemplateColumnProcessProgressOutgoing", FolderTranslationCode = "GridStatus", IsVisible = false });
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridProgressIncoming") { AdditionalIdentifier = "Incoming", TemplateName = "TemplateColumnProcessProgressIncoming", FolderTranslationCode = "GridStatus", IsVisible = false });
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridProgressRET") { AdditionalIdentifier = "RET", TemplateName = "TemplateColumnProcessProgressRET", FolderTranslationCode = "GridStatus", IsVisible = false });
            // Identifier and project pass true as the bool, the following assignment and warehouse
            // entries false; all use the three-argument overload with no folder.
            cols.Add(new GridColumnRepresentative("Identifier", "GridIdentifier", true));
            cols.Add(new GridColumnRepresentative("ProjectColumn", "GridProject", true));
            cols.Add(new GridColumnRepresentative("Assignment", "GridAssignment", false));
            cols.Add(new GridColumnRepresentative("SourceWarehouse", "GridSourceWarehouse", false));
            cols.Add(new GridColumnRepresentative("TargetWarehouse", "GridTargetWarehouse", false));
            // The first and last working-day entries use the six-argument overload with integer 1
            // and trailing strings FirstWorkingDay and LastWorkingDay, matching the binding member
            // without its Column suffix.
            cols.Add(new GridColumnRepresentative("FirstWorkingDayColumn", "GridFirstWorkingDay", false, true, 1, "FirstWorkingDay"));
            cols.Add(new GridColumnRepresentative("LastWorkingDayColumn", "GridLastWorkingDay", false, true, 1, "LastWorkingDay"));
            // The running-time entry passes integer 3 and reuses FirstWorkingDay as its trailing
            // string, the same value as the first working-day entry two lines above, not a name
            // derived from WorkingDaysColumn.
            cols.Add(new GridColumnRepresentative("WorkingDaysColumn", "GridRunningTime", false, true, 3, "FirstWorkingDay"));
            // Starts the Person block: dotted paths into the Person member, all filed under the
            // GridPerson folder. The translation codes are reused unchanged in the Person2 block
            // below, so the folder code is what separates the two groups.
            cols.Add(new GridColumnRepresentative("Person.CustomerNumber", "GridPersonNumber", false) { FolderTranslationCode = "GridPerson" });
            // Company passes true here, as do Firstname and Lastname further down; the other
            // Person entries in this block pass false.
            cols.Add(new GridColumnRepresentative("Person.Company", "GridPersonCompany", true) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.Name2", "GridPersonName2", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.Street", "GridPersonStreet", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.Zipcode", "GridPersonZipcode", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.City", "GridPersonCity", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.Country", "GridPersonCountry", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.AddressAddition", "GridPersonAddressAddition", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.AddressAddition2", "GridPersonAddressAddition2", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.AddressAddition3", "GridPersonAddressAddition3", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.Gender", "GridPersonGender", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.Title", "GridPersonTitle", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.Firstname", "GridPersonFirstname", true) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.Lastname", "GridPersonLastname", true) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.Tel", "GridPersonTel", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.Tel2", "GridPersonTel2", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.Mobile", "GridPersonMobile", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.Fax", "GridPersonFax", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.Email", "GridPersonEmail", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.WebAddress", "GridPersonWebAddress", false) { FolderTranslationCode = "GridPerson" });
            cols.Add(new GridColumnRepresentative("Person.VAT", "GridPersonVAT", false) { FolderTranslationCode = "GridPerson" });
            // The account number uses the enum-first overload with TextColumn instead of the
            // three-argument form used by the rest of the block, and it leaves IsVisible unset,
            // whereas the Person2 account number sets it to false.
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Person.AccountNumber", "GridAccountNumber") { FolderTranslationCode = "GridPerson" });
            // Binds a flat member, not a Person path, but is still filed under GridPerson; it uses
            // the six-argument overload with true, false, integer 4 and a null trailing string.
            cols.Add(new GridColumnRepresentative("PersonOnlyPrintedInvoice", "GridOnlyPrintedInvoice", true, false, 4, null) { FolderTranslationCode = "GridPerson" });
            // The Person2 block repeats the Person fields with the same translation codes under
            // the GridPerson2 folder. Every three-argument entry here passes false, including
            // Company, Firstname and Lastname, which pass true in the Person block.
            cols.Add(new GridColumnRepresentative("Person2.CustomerNumber", "GridPersonNumber", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.Company", "GridPersonCompany", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.Name2", "GridPersonName2", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.Street", "GridPersonStreet", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.Zipcode", "GridPersonZipcode", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.City", "GridPersonCity", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.Country", "GridPersonCountry", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.AddressAddition", "GridPersonAddressAddition", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.AddressAddition2", "GridPersonAddressAddition2", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.AddressAddition3", "GridPersonAddressAddition3", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.Gender", "GridPersonGender", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.Title", "GridPersonTitle", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.Firstname", "GridPersonFirstname", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.Lastname", "GridPersonLastname", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.Tel", "GridPersonTel", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.Tel2", "GridPersonTel2", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.Mobile", "GridPersonMobile", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.Fax", "GridPersonFax", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.Email", "GridPersonEmail", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.WebAddress", "GridPersonWebAddress", false) { FolderTranslationCode = "GridPerson2" });
            cols.Add(new GridColumnRepresentative("Person2.VAT", "GridPersonVAT", false) { FolderTranslationCode = "GridPerson2" });
            // The Person2 account number sets IsVisible to false explicitly in its initializer.
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Person2.AccountNumber", "GridAccountNumber") { FolderTranslationCode = "GridPerson2",IsVisible=false });
            // The Agent block has seven fields, names, phone numbers, fax and email, each with its
            // own GridAgent code and folder, and no address fields.
            cols.Add(new GridColumnRepresentative("Agent.Firstname", "GridAgentFirstname", false) { FolderTranslationCode = "GridAgent" });
            cols.Add(new GridColumnRepresentative("Agent.Lastname", "GridAgentLastname", false) { FolderTranslationCode = "GridAgent" });
            cols.Add(new GridColumnRepresentative("Agent.Tel", "GridAgentTel", false) { FolderTranslationCode = "GridAgent" });
            cols.Add(new GridColumnRepresentative("Agent.Tel2", "GridAgentTel2", false) { FolderTranslationCode = "GridAgent" });
            cols.Add(new GridColumnRepresentative("Agent.Mobile", "GridAgentMobile", false) { FolderTranslationCode = "GridAgent" });
            cols.Add(new GridColumnRepresentative("Agent.Fax", "GridAgentFax", false) { FolderTranslationCode = "GridAgent" });
            cols.Add(new GridColumnRepresentative("Agent.Email", "GridAgentEmail", false) { FolderTranslationCode = "GridAgent" });
            // The ProjectManager block lists the same seven fields as the Agent block, with its
            // own translation codes and GridProjectManager folder.
            cols.Add(new GridColumnRepresentative("ProjectManager.Firstname", "GridProjectManagerFirstname", false) { FolderTranslationCode = "GridProjectManager" });
            cols.Add(new GridColumnRepresentative("ProjectManager.Lastname", "GridProjectManagerLastname", false) { FolderTranslationCode = "GridProjectManager" });
            cols.Add(new GridColumnRepresentative("ProjectManager.Tel", "GridProjectManagerTel", false) { FolderTranslationCode = "GridProjectManager" });
            cols.Add(new GridColumnRepresentative("ProjectManager.Tel2", "GridProjectManagerTel2", false) { FolderTranslationCode = "GridProjectManager" });
            cols.Add(new GridColumnRepresentative("ProjectManager.Mobile", "GridProjectManagerMobile", false) { FolderTranslationCode = "GridProjectManager" });
            cols.Add(new GridColumnRepresentative("ProjectManager.Fax", "GridProjectManagerFax", false) { FolderTranslationCode = "GridProjectManager" });
            cols.Add(new GridColumnRepresentative("ProjectManager.Email", "GridProjectManagerEmail", false) { FolderTranslationCode = "GridProjectManager" });
            // Price group, tax, shipping, payment and terms entries carry no folder code and use
            // the three-argument overload with false.
            cols.Add(new GridColumnRepresentative("PriceGroup", "GridPriceGroup", false));
            cols.Add(new GridColumnRepresentative("Tax", "GridTax", false));
            cols.Add(new GridColumnRepresentative("Shipping", "GridShipping", false));
            cols.Add(new GridColumnRepresentative("ShippingReturn", "GridShippingReturn", false));
            cols.Add(new GridColumnRepresentative("Payment", "GridPayment", false));
            cols.Add(new GridColumnRepresentative("Terms", "GridTerms", false));
            // The gross-price flag uses the six-argument overload with integer 2 and a null
            // trailing string, while currency and exchange factor around it use the short form.
            cols.Add(new GridColumnRepresentative("IsGrossPriceColumn", "GridIsGrossPrice", false, false, 2, null));
            cols.Add(new GridColumnRepresentative("Currency", "GridCurrency", false));
            cols.Add(new GridColumnRepresentative("CurrencyExchangeFactor", "GridCurrencyExchangeFactor", false));
            // A text entry for ProcessStatus under GridStatus; it is separate from the "."
            // template entry near the top, which sorts by the member named Status.
            cols.Add(new GridColumnRepresentative("ProcessStatus", "GridProcessStatus", true) { FolderTranslationCode = "GridStatus" });
            cols.Add(new GridColumnRepresentative("Comment", "GridComment", false));
            cols.Add(new GridColumnRepresentative("Comment2", "GridComment2", false));
            cols.Add(new GridColumnRepresentative("Comment3", "GridComment3", false));
            // The event block is filed under GridEvent. The production-type entry uses the short
            // form; the names, addresses and details follow.
            cols.Add(new GridColumnRepresentative("EventProductionTypeColumn", "GridProductionType", false) { FolderTranslationCode = "GridEvent" });
            // The two commission entries both pass false first and integer 2 with a null trailing
            // string, and differ only in the second bool, true for EventName and false for
            // EventName2.
            cols.Add(new GridColumnRepresentative("EventName", "GridCommission", false, true, 2, null) { FolderTranslationCode = "GridEvent" });
            cols.Add(new GridColumnRepresentative("EventName2", "GridCommission2", false, false, 2, null) { FolderTranslationCode = "GridEvent" });
            cols.Add(new GridColumnRepresentative("EventStreet", "GridEventStreet", false) { FolderTranslationCode = "GridEvent" });
            cols.Add(new GridColumnRepresentative("EventZipcode", "GridEventZipcode", false) { FolderTranslationCode = "GridEvent" });
            cols.Add(new GridColumnRepresentative("EventCity", "GridEventCity", false) { FolderTranslationCode = "GridEvent" });
            cols.Add(new GridColumnRepresentative("EventCountry", "GridEventCountry", false) { FolderTranslationCode = "GridEvent" });
            cols.Add(new GridColumnRepresentative("EventAddressAddition", "GridEventAddressAddition", false) { FolderTranslationCode = "GridEvent" });
            cols.Add(new GridColumnRepresentative("EventAddressAddition2", "GridEventAddressAddition2", false) { FolderTranslationCode = "GridEvent" });
            cols.Add(new GridColumnRepresentative("EventAddressAddition3", "GridEventAddressAddition3", false) { FolderTranslationCode = "GridEvent" });
            cols.Add(new GridColumnRepresentative("EventDetails", "GridEventDetails", false) { FolderTranslationCode = "GridEvent" });
            cols.Add(new GridColumnRepresentative("EventDetails2", "GridEventDetails2", false) { FolderTranslationCode = "GridEvent" });
            cols.Add(new GridColumnRepresentative("EventDetails3", "GridEventDetails3", false) { FolderTranslationCode = "GridEvent" });
            // Weight, volume and day-count totals bind members ending in Precalculated and are
            // filed under GridKeyData using the short overload.
            cols.Add(new GridColumnRepresentative("TotalNetWeightPrecalculated", "GridTotalNetWeight", false) { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("TotalNetVolumePrecalculated", "GridTotalNetVolume", false) { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("TotalGrossWeightPrecalculated", "GridTotalGrossWeight", false) { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("TotalGrossVolumePrecalculated", "GridTotalGrossVolume", false) { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("AmountChargedDaysPrecalculated", "GridAmountChargedDays", false) { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("AmountRollDaysPrecalculated", "GridAmountRollDays", false) { FolderTranslationCode = "GridKeyData" });
            // From here key figures come in pairs: a member ending in Column with a trailing
            // string naming the precalculated value, then a Normalized twin. For example
            // SubtotalDiscountedColumn carries SubtotalDiscountedPrecalculated, with true and
            // integer 4.
            cols.Add(new GridColumnRepresentative("SubtotalDiscountedColumn", "GridSubtotalDiscounted", false, true, 4, "SubtotalDiscountedPrecalculated") { FolderTranslationCode = "GridKeyData" });
            // Normalized twins pass false, false and integer 1, and their trailing string puts
            // Normalized after Precalculated: SubtotalDiscountedPrecalculatedNormalizedColumn
            // carries SubtotalDiscountedPrecalculatedNormalized.
            cols.Add(new GridColumnRepresentative("SubtotalDiscountedPrecalculatedNormalizedColumn", "GridSubtotalDiscountedPrecalculatedNormalized", false, false, 1, "SubtotalDiscountedPrecalculatedNormalized") { FolderTranslationCode = "GridKeyData" });
            // Tax value and total pass true as second bool and integer 3, for example
            // TaxValueColumn with TaxValuePrecalculated; their Normalized twins pass false and
            // integer 1.
            cols.Add(new GridColumnRepresentative("TaxValueColumn", "GridTaxValue", false, true, 3, "TaxValuePrecalculated") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("TaxValuePrecalculatedNormalizedColumn", "GridTaxValueNormalized", false, false, 1, "TaxValuePrecalculatedNormalized") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("TotalColumn", "GridTotal", false, true, 3, "TotalPrecalculated") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("TotalPrecalculatedNormalizedColumn", "GridTotalPrecalculatedNormalized", false, false, 1, "TotalPrecalculatedNormalized") { FolderTranslationCode = "GridKeyData" });
            // The four Skonto entries cover gross and net, each with a Normalized twin; the
            // non-normalized ones pass true as second bool, the twins false.
            cols.Add(new GridColumnRepresentative("SkontoPrecalculatedColumn", "GridSkonto", false, true, 1, "SkontoPrecalculated") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SkontoPrecalculatedNormalizedColumn", "GridSkontoNormalized", false, false, 1, "SkontoPrecalculatedNormalized") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SkontoPrecalculatedNetColumn", "GridSkontoNet", false, true, 1, "SkontoPrecalculatedNet") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SkontoPrecalculatedNetNormalizedColumn", "GridSkontoNetNormalized", false, false, 1, "SkontoPrecalculatedNetNormalized") { FolderTranslationCode = "GridKeyData" });
            // The flat-rate subtotals come in four variants (base, WithoutProcessDiscount,
            // FirstDay, WithoutProcessDiscountFirstDay), each followed by a Normalized twin, all
            // with false, false and integer 1. For example
            // SubtotalFlatRateFirstDayNormalizedColumn carries
            // SubtotalFlatRateFirstDayPrecalculatedNormalized.
            cols.Add(new GridColumnRepresentative("SubtotalFlatRateColumn", "GridSubtotalFlatRate", false, false, 1, "SubtotalFlatRatePrecalculated") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SubtotalFlatRateNormalizedColumn", "GridSubtotalFlatRateNormalized", false, false, 1, "SubtotalFlatRatePrecalculatedNormalized") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SubtotalFlatRateWithoutProcessDiscountColumn", "GridSubtotalFlatRateWithoutProcessDiscount", false, false, 1, "SubtotalFlatRateWithoutProcessDiscountPrecalculated") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SubtotalFlatRateWithoutProcessDiscountNormalizedColumn", "GridSubtotalFlatRateWithoutProcessDiscountNormalized", false, false, 1, "SubtotalFlatRateWithoutProcessDiscountPrecalculatedNormalized") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SubtotalFlatRateFirstDayColumn", "GridSubtotalFlatRateFirstDay", false, false, 1, "SubtotalFlatRateFirstDayPrecalculated") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SubtotalFlatRateFirstDayNormalizedColumn", "GridSubtotalFlatRateFirstDayNormalized", false, false, 1, "SubtotalFlatRateFirstDayPrecalculatedNormalized") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SubtotalFlatRateWithoutProcessDiscountFirstDayColumn", "GridSubtotalFlatRateWithoutProcessDiscountFirstDay", false, false, 1, "SubtotalFlatRateWithoutProcessDiscountFirstDayPrecalculated") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SubtotalFlatRateWithoutProcessDiscountFirstDayNormalizedColumn", "GridSubtotalFlatRateWithoutProcessDiscountFirstDayNormalized", false, false, 1, "SubtotalFlatRateWithoutProcessDiscountFirstDayPrecalculatedNormalized") { FolderTranslationCode = "GridKeyData" });
            // The normal subtotals repeat the same four variants and Normalized twins as the
            // flat-rate block, with Normal in place of FlatRate in both binding member and
            // trailing string.
            cols.Add(new GridColumnRepresentative("SubtotalNormalColumn", "GridSubtotalNormal", false, false, 1, "SubtotalNormalPrecalculated") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SubtotalNormalNormalizedColumn", "GridSubtotalNormalNormalized", false, false, 1, "SubtotalNormalPrecalculatedNormalized") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SubtotalNormalWithoutProcessDiscountColumn", "GridSubtotalNormalWithoutProcessDiscount", false, false, 1, "SubtotalNormalWithoutProcessDiscountPrecalculated") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SubtotalNormalWithoutProcessDiscountNormalizedColumn", "GridSubtotalNormalWithoutProcessDiscountNormalized", false, false, 1, "SubtotalNormalWithoutProcessDiscountPrecalculatedNormalized") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SubtotalNormalFirstDayColumn", "GridSubtotalNormalFirstDay", false, false, 1, "SubtotalNormalFirstDayPrecalculated") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SubtotalNormalFirstDayNormalizedColumn", "GridSubtotalNormalFirstDayNormalized", false, false, 1, "SubtotalNormalFirstDayPrecalculatedNormalized") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SubtotalNormalWithoutProcessDiscountFirstDayColumn", "GridSubtotalNormalWithoutProcessDiscountFirstDay", false, false, 1, "SubtotalNormalWithoutProcessDiscountFirstDayPrecalculated") { FolderTranslationCode = "GridKeyData" });
            cols.Add(new GridColumnRepresentative("SubtotalNormalWithoutProcessDiscountFirstDayNormalizedColumn", "GridSubtotalNormalWithoutProcessDiscountFirstDayNormalized", false, false, 1, "SubtotalNormalWithoutProcessDiscountFirstDayPrecalculatedNormalized") { FolderTranslationCode = "GridKeyData" });
            // Starts the GridMetaData entries for export state; the export flag passes true, true
            // and integer 1, the packlist flag true, false and integer 1.
            cols.Add(new GridColumnRepresentative("IsExported", "GridIsExported", true, true, 1, null) { FolderTranslationCode = "GridMetaData" });
            cols.Add(new GridColumnRepresentative("PacklistPrinted", "GridPacklistPrinted", true, false, 1, null) { FolderTranslationCode = "GridMetaData" });
            // Uses the overload whose third argument is a format string, here longDateFormat. The
            // same LastExportedDate path, and the By and Via paths below, are added again near the
            // end with Grid-prefixed codes and integer 2, so a lookup by binding path alone does
            // not find just one entry for them.
            cols.Add(new GridColumnRepresentative("LastExportedDate", "LastExportDate", longDateFormat, false, 1, null) { FolderTranslationCode = "GridMetaData" });
            cols.Add(new GridColumnRepresentative("LastExportedBy", "LastExportBy", false, false, 1, null) { FolderTranslationCode = "GridMetaData" });
            cols.Add(new GridColumnRepresentative("LastExportedVia", "LastExportVia", false, false, 1, null) { FolderTranslationCode = "GridMetaData" });
            // Starts the GridRentability folder. This first entry uses the bool overload with a
            // null trailing string, while the entries after it pass numberFormat as third
            // argument.
            cols.Add(new GridColumnRepresentative("SubtotalDiscountedPrecalculatedColumn", "GridTurnoverCumulated", false, false, 1, null) { FolderTranslationCode = "GridRentability" });
            // The calculated and actual cost and margin figures, including the two factor entries,
            // all pass numberFormat with false, integer 1 and null.
            cols.Add(new GridColumnRepresentative("CalculatedTotalPurchasingPriceNormalizedNetPrecalculatedColumn", "GridCalculatedCostCumulated", numberFormat, false, 1, null) { FolderTranslationCode = "GridRentability" });
            cols.Add(new GridColumnRepresentative("TotalExpendituresSumNetPrecalculatedColumn", "GridExpendituresNet", numberFormat, false, 1, null) { FolderTranslationCode = "GridRentability" });
            cols.Add(new GridColumnRepresentative("CalculatedTotalContributionMarginPrecalculatedColumn", "GridCalculatedContributionMargeCumulated", numberFormat, false, 1, null) { FolderTranslationCode = "GridRentability" });
            cols.Add(new GridColumnRepresentative("CalculatedTotalContributionMarginPrecalculatedFactorColumn", "GridCalculatedContributionMarginCumulatedFactor", numberFormat, false, 1, null) { FolderTranslationCode = "GridRentability" });
            cols.Add(new GridColumnRepresentative("TotalPurchasingPriceNormalizedNetPrecalculatedColumn", "GridActualCostCumulated", numberFormat, false, 1, null) { FolderTranslationCode = "GridRentability" });
            cols.Add(new GridColumnRepresentative("TotalContributionMarginPrecalculatedColumn", "GridContributionMargeCumulated", numberFormat, false, 1, null) { FolderTranslationCode = "GridRentability" });
            cols.Add(new GridColumnRepresentative("TotalContributionMarginPrecalculatedFactorColumn", "GridContributionMarginFactor", numberFormat, false, 1, null) { FolderTranslationCode = "GridRentability" });
            // Due date, paid claims and open claims use six-argument entries whose trailing string
            // is the binding member without its Column suffix; the two claims entries pass integer
            // 2.
            cols.Add(new GridColumnRepresentative("InvoiceDueDateColumn", "GridInvoiceDueDate", false, false, 1, "InvoiceDueDate"));
            cols.Add(new GridColumnRepresentative("PaidClaimsColumn", "GridPaidClaims", false, false, 2, "PaidClaims"));
            cols.Add(new GridColumnRepresentative("OpenClaimsColumn", "GridOpenClaims", false, false, 2, "OpenClaims"));
            // Open and cross-charged credits use the short overload and carry no trailing string.
            cols.Add(new GridColumnRepresentative("OpenCreditsColumn", "GridOpenCredits", false));
            cols.Add(new GridColumnRepresentative("CrossChargedCreditsColumn", "GridCrossChargedCredits", false));
            // The availability entry binds OfferAvailabilityDateTimeColumn with trailing
            // OfferAvailabilityDateTime, while its translation code names availability weeks.
            cols.Add(new GridColumnRepresentative("OfferAvailabilityDateTimeColumn", "GridAvailabilityWeeks", false, false, 1, "OfferAvailabilityDateTime"));
            cols.Add(new GridColumnRepresentative("OfferReminderDateColumn", "GridOfferReminderDate", false, false, 2, "OfferReminderDate"));
            cols.Add(new GridColumnRepresentative("DeliveryDateColumn", "GridDeliveryDate", false, false, 1, "DeliveryDate"));
            // Delivery confirmation passes true as first bool, unlike the date entries around it,
            // and has no trailing string.
            cols.Add(new GridColumnRepresentative("DeliveryDateConfirmed", "GridDeliveryDateConfirmed", true, false, 1, null));
            cols.Add(new GridColumnRepresentative("ExpectedInvoiceDateColumn", "GridExpectedInvoiceDate", false, false, 1, "ExpectedInvoiceDate"));
            // Receipt details and payment day counts pass false, false, integer 1 and null, with
            // no folder.
            cols.Add(new GridColumnRepresentative("ReceiptDeliveryNoteNumberColumn", "GridReceiptDeliveryNoteNumber", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("ReceiptCommentColumn", "GridReceiptComment", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("FullyPaidDaysColumn", "GridFullyPaidDays", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("FullyPaidColumn", "GridFullyPaid", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("InvoiceDueDateDaysColumn", "GridInvoiceDueDateDays", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("ServiceHasWarrantyPositions", "GridHasWarrantyPosition", true, false, 1, null));
            cols.Add(new GridColumnRepresentative("ReceiptNumber", "GridReceiptNumber", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("ReceiptDate", "GridReceiptDate", false, false, 1, null));
            // Reminder level, fees, interest and open claims with fees are filed under
            // GridLatePaymentReminder.
            cols.Add(new GridColumnRepresentative("LatePaymentReminderLevelColumn", "GridLatePaymentReminderLevel", false, false, 1, null) { FolderTranslationCode = "GridLatePaymentReminder" });
            cols.Add(new GridColumnRepresentative("LatePaymentFeesColumn", "GridLatePaymentReminderFees", false, false, 1, null) { FolderTranslationCode = "GridLatePaymentReminder" });
            cols.Add(new GridColumnRepresentative("LatePaymentInterestColumn", "GridLatePaymentInterest", false, false, 1, null) { FolderTranslationCode = "GridLatePaymentReminder" });
            cols.Add(new GridColumnRepresentative("OpenClaimsWithLatePaymentReminderFeesColumn", "GridOpenClaimsWithLatePaymentReminderFees", false, false, 1, null) { FolderTranslationCode = "GridLatePaymentReminder" });
            // CreatedBy and LastModifiedBy go into GridMetaData though they sit before the Created
            // and Changed entries in the list; folder membership does not follow list order.
            cols.Add(new GridColumnRepresentative("CreatedBy", "GridCreatedBy", false, false, 1, null) { FolderTranslationCode = "GridMetaData" });
            cols.Add(new GridColumnRepresentative("LastModifiedBy", "GridLastModifiedBy", false, false, 1, null) { FolderTranslationCode = "GridMetaData" });
            // ValidUntil takes shortDateFormat as third argument and true as the next bool, and
            // has no folder.
            cols.Add(new GridColumnRepresentative("ValidUntil", "GridValidUntil", shortDateFormat, true, 1, null));
            // Created and Changed take longDateFormat with integer 2 and GridMetaData folder.
            cols.Add(new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 2, null) { FolderTranslationCode = "GridMetaData" });
            cols.Add(new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 2, null) { FolderTranslationCode = "GridMetaData" });
            // These three paths repeat LastExportedDate, LastExportedBy and LastExportedVia added
            // earlier with LastExport codes; both sets stay in the list, told apart by their
            // translation codes.
            cols.Add(new GridColumnRepresentative("LastExportedDate", "GridLastExportedDate", longDateFormat, false, 2, null) { FolderTranslationCode = "GridMetaData" });
            cols.Add(new GridColumnRepresentative("LastExportedBy", "GridLastExportedBy", longDateFormat, false, 2, null) { FolderTranslationCode = "GridMetaData" });
            cols.Add(new GridColumnRepresentative("LastExportedVia", "GridLastExportedVia", longDateFormat, false, 2, null) { FolderTranslationCode = "GridMetaData" });
            // The order-management entries use the BoundStatus template, a Short code as
            // constructor text and the full code as tooltip and context-menu text. They are hidden
            // with IsVisible false and carry Version 3.
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "OnePositionHasOffer", "GridOnePositionHasOfferShort") { TemplateName = "DataGridTemplateColumnBoundStatus", FolderTranslationCode = "GridOrderManagement", ToolTipTranslationCode= "GridOnePositionHasOffer", ContextMenuTranslationCode = "GridOnePositionHasOffer",Version=3,IsVisible=false});
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "AllPositionsHaveOffers", "GridAllPositionsHaveOffersShort") { TemplateName = "DataGridTemplateColumnBoundStatus", FolderTranslationCode = "GridOrderManagement", ToolTipTranslationCode= "GridAllPositionsHaveOffers", ContextMenuTranslationCode = "GridAllPositionsHaveOffers",Version = 3, IsVisible = false });
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "HasOrderConfirmation", "GridHasOrderConfirmationShort") { TemplateName = "DataGridTemplateColumnBoundStatus", FolderTranslationCode = "GridOrderManagement", ToolTipTranslationCode= "GridHasOrderConfirmation", ContextMenuTranslationCode = "GridHasOrderConfirmation", Version = 3, IsVisible = false });
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "OrderCompletelyReceived", "GridOrderCompletelyReceivedShort") { TemplateName = "DataGridTemplateColumnBoundStatus", FolderTranslationCode = "GridOrderManagement", ToolTipTranslationCode= "GridOrderCompletelyReceived", ContextMenuTranslationCode = "GridOrderCompletelyReceived", Version = 3, IsVisible = false });
            // From here the Inverted template and Inverted translation codes are used, with
            // Version 4 except the released-not-inquired entry, which has 5; all remain hidden.
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "OrderDeliveryDateExceeded", "GridOrderDeliveryDateExceededInvertedShort") { TemplateName = "DataGridTemplateColumnBoundStatusInverted", FolderTranslationCode = "GridOrderManagement", ToolTipTranslationCode= "GridOrderDeliveryDateExceededInverted", ContextMenuTranslationCode = "GridOrderDeliveryDateExceededInverted", Version = 4, IsVisible = false });
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "HasReleasedPositionsNotInquired ", "GridHasReleasedPositionsNotInquiredInvertedShort") { TemplateName = "DataGridTemplateColumnBoundStatusInverted", FolderTranslationCode = "GridOrderManagement", ToolTipTranslationCode= "GridHasReleasedPositionsNotInquiredInverted", ContextMenuTranslationCode = "GridHasReleasedPositionsNotInquiredInverted", Version = 5, IsVisible = false });
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "HasInquiredPositionsNotOffered", "GridHasInquiredPositionsNotOfferedInvertedShort") { TemplateName = "DataGridTemplateColumnBoundStatusInverted", FolderTranslationCode = "GridOrderManagement", ToolTipTranslationCode= "GridHasInquiredPositionsNotOfferedInverted", ContextMenuTranslationCode = "GridHasInquiredPositionsNotOfferedInverted", Version = 4, IsVisible = false });
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "HasInquiredPositionsWithOfferNotOrdered", "GridHasInquiredPositionsWithOfferNotOrderedInvertedShort") { TemplateName = "DataGridTemplateColumnBoundStatusInverted", FolderTranslationCode = "GridOrderManagement", ToolTipTranslationCode= "GridHasInquiredPositionsWithOfferNotOrderedInverted", ContextMenuTranslationCode = "GridHasInquiredPositionsWithOfferNotOrderedInverted", Version = 4, IsVisible = false });
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "HasOrderedPositionsNotReceived", "GridHasOrderedPositionsNotReceivedInvertedShort") { TemplateName = "DataGridTemplateColumnBoundStatusInverted", FolderTranslationCode = "GridOrderManagement", ToolTipTranslationCode= "GridHasOrderedPositionsNotReceivedInverted", ContextMenuTranslationCode = "GridHasOrderedPositionsNotReceivedInverted", Version = 4, IsVisible = false });
            //Progress bar column
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "DispositionProgress", "GridAssignmentProgess") { TemplateName = "DataGridTemplateColumnBoundProgressBar",IsVisible=false});

            // Priority, probability and cash book use the six-argument overload with false, false,
            // integer 1 and null, and no folder.
            cols.Add(new GridColumnRepresentative("PriorityColumn", "GridPriority", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("Probability", "GridProbability", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("CashBook", "GridCashBook", false, false, 1, null));
            // The payment release flag passes true first, while the releasing user passes false.
            cols.Add(new GridColumnRepresentative("PaymentReleased", "GridIsPaymentReleased", true, false, 1, null));
            cols.Add(new GridColumnRepresentative("PaymentReleasedBy", "GridPaymentReleasedBy", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("OfferIdentifier", "GridOfferIdentifier", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("ConfirmationIdentifier", "GridConfirmationIdentifier", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("CostCenter", "GridCostCenter", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("CounterCostCenter", "GridCounterCostCenter", false, false, 1, null));
            // The planned-runtime flag passes true first, like the other yes-or-no entries such as
            // PaymentReleased.
            cols.Add(new GridColumnRepresentative("HasPositionsPlannedRuntimeIsDifferent", "GridPlannedRuntimeIsDifferent", true, false, 1, null));
            // Invoiced and not-invoiced totals pass numberFormat, sit in GridKeyData, set Version
            // 3, and give SortMemberPath as the member name without Column. For example
            // TotalInvoicedNetPrecalculatedColumn sorts by TotalInvoicedNetPrecalculated.
            cols.Add(new GridColumnRepresentative("TotalInvoicedNetPrecalculatedColumn", "GridTotalInvoicedNetPrecalculated", numberFormat, false, 1, null) { FolderTranslationCode = "GridKeyData", SortMemberPath= "TotalInvoicedNetPrecalculated",Version=3 });
            cols.Add(new GridColumnRepresentative("TotalInvoicedNetPrecalculatedNormalizedColumn", "GridTotalInvoicedNetPrecalculatedNormalized", numberFormat, false, 1, null) { FolderTranslationCode = "GridKeyData", SortMemberPath = "TotalInvoicedNetPrecalculatedNormalized", Version = 3 });
            cols.Add(new GridColumnRepresentative("TotalInvoicedGrossPrecalculatedColumn", "GridTotalInvoicedGrossPrecalculated", numberFormat, false, 1, null) { FolderTranslationCode = "GridKeyData", SortMemberPath = "TotalInvoicedGrossPrecalculated", Version = 3 });
            cols.Add(new GridColumnRepresentative("TotalInvoicedGrossPrecalculatedNormalizedColumn", "GridTotalInvoicedGrossPrecalculatedNormalized", numberFormat, false, 1, null) { FolderTranslationCode = "GridKeyData", SortMemberPath = "TotalInvoicedGrossPrecalculatedNormalized", Version = 3 });
            cols.Add(new GridColumnRepresentative("TotalNotInvoicedNetPrecalculatedColumn", "GridTotalNotInvoicedNetPrecalculated", numberFormat, false, 1, null) { FolderTranslationCode = "GridKeyData", SortMemberPath = "TotalNotInvoicedNetPrecalculated", Version = 3 });
            cols.Add(new GridColumnRepresentative("TotalNotInvoicedNetPrecalculatedNormalizedColumn", "GridTotalNotInvoicedNetPrecalculatedNormalized", numberFormat, false, 1, null) { FolderTranslationCode = "GridKeyData", SortMemberPath = "TotalNotInvoicedNetPrecalculatedNormalized", Version = 3 });
            cols.Add(new GridColumnRepresentative("TotalNotInvoicedGrossPrecalculatedColumn", "GridTotalNotInvoicedGrossPrecalculated", numberFormat, false, 1, null) { FolderTranslationCode = "GridKeyData", SortMemberPath = "TotalNotInvoicedGrossPrecalculated", Version = 3 });
            cols.Add(new GridColumnRepresentative("TotalNotInvoicedGrossPrecalculatedNormalizedColumn", "GridTotalNotInvoicedGrossPrecalculatedNormalized", numberFormat, false, 1, null) { FolderTranslationCode = "GridKeyData", SortMemberPath = "TotalNotInvoicedGrossPrecalculatedNormalized", Version = 3 });
            // The two release flags pass true first; the storage-monitor entry uses its binding
            // member as its translation code.
            cols.Add(new GridColumnRepresentative("ReleasedForFAExport", "GridReleasedForFAExport", true, false, 1, null));
            cols.Add(new GridColumnRepresentative("ReleasedForStorageMonitors", "ReleasedForStorageMonitors", true, false, 1, null));
            // Packed and checked dates pass shortDateFormat as third argument, while the matching
            // By entries use the bool overload.
            cols.Add(new GridColumnRepresentative("PackedAtDate", "GridPackedDate", shortDateFormat, false, 1, null));
            cols.Add(new GridColumnRepresentative("PackedBy", "GridPackedBy", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("CheckedAtDate", "GridCheckedDate", shortDateFormat, false, 1, null));
            cols.Add(new GridColumnRepresentative("CheckedBy", "GridCheckedBy", false, false, 1, null));
            // The venue block holds name, two contacts with name, phone and mail, and three detail
            // fields, all under GridVenue.
            cols.Add(new GridColumnRepresentative("VenueName", "GridVenueName", false, false, 1, null) { FolderTranslationCode = "GridVenue" });
            cols.Add(new GridColumnRepresentative("VenueContactName", "GridVenueContactName", false, false, 1, null) { FolderTranslationCode = "GridVenue" });
            cols.Add(new GridColumnRepresentative("VenueContactPhone", "GridVenueContactPhone", false, false, 1, null) { FolderTranslationCode = "GridVenue" });
            cols.Add(new GridColumnRepresentative("VenueContactMail", "GridVenueContactMail", false, false, 1, null) { FolderTranslationCode = "GridVenue" });
            cols.Add(new GridColumnRepresentative("VenueContact2Name", "GridVenueContact2Name", false, false, 1, null) { FolderTranslationCode = "GridVenue" });
            cols.Add(new GridColumnRepresentative("VenueContact2Phone", "GridVenueContact2Phone", false, false, 1, null) { FolderTranslationCode = "GridVenue" });
            cols.Add(new GridColumnRepresentative("VenueContact2Mail", "GridVenueContact2Mail", false, false, 1, null) { FolderTranslationCode = "GridVenue" });
            cols.Add(new GridColumnRepresentative("VenueDetails", "GridVenueDetails", false, false, 1, null) { FolderTranslationCode = "GridVenue" });
            cols.Add(new GridColumnRepresentative("VenueDetails2", "GridVenueDetails2", false, false, 1, null) { FolderTranslationCode = "GridVenue" });
            cols.Add(new GridColumnRepresentative("VenueDetails3", "GridVenueDetails3", false, false, 1, null) { FolderTranslationCode = "GridVenue" });
            // Shipping status and external identifier use the short overload with no folder.
            cols.Add(new GridColumnRepresentative("ProcessShippingStatus", "GridProcessShippingStatus", false));
            cols.Add(new GridColumnRepresentative("ExternalIdentifier", "GridExternalIdentifierShort", false));
            // The combined delivery address member uses translation code DeliveryAddress without
            // the Grid prefix, with false, false, integer 1 and null.
            cols.Add(new GridColumnRepresentative("ShippingAddressCompanyStreetCity2", "DeliveryAddress", false, false, 1, null));
            // Loading and unloading addresses share the generic codes GridCountry, GridZipcode and
            // GridCity, so their folders, GridLoadingAddress and GridUnloadingAddress, keep them
            // apart.
            cols.Add(new GridColumnRepresentative("LoadingAddress.Country", "GridCountry", false) { FolderTranslationCode = "GridLoadingAddress" });
            cols.Add(new GridColumnRepresentative("LoadingAddress.Zipcode", "GridZipcode", false) { FolderTranslationCode = "GridLoadingAddress" });
            cols.Add(new GridColumnRepresentative("LoadingAddress.City", "GridCity", false) { FolderTranslationCode = "GridLoadingAddress" });
            // This date entry uses the bool overload with integer 3 and sets the date format
            // through the Format initializer to shortDateFormat, rather than passing it as the
            // third constructor argument.
            cols.Add(new GridColumnRepresentative("LoadingAddress.LoadingDateTime", "ExportLoadingAddressLoadingDateTime", false, false, 3, null) { FolderTranslationCode = "GridLoadingAddress",Format=shortDateFormat });
            // The unloading entries mirror the loading ones; their date path is
            // UnloadingAddress.LoadingDateTime, also with Format set to shortDateFormat.
            cols.Add(new GridColumnRepresentative("UnloadingAddress.Country", "GridCountry", false) { FolderTranslationCode = "GridUnloadingAddress" });
            cols.Add(new GridColumnRepresentative("UnloadingAddress.Zipcode", "GridZipcode", false) { FolderTranslationCode = "GridUnloadingAddress" });
            cols.Add(new GridColumnRepresentative("UnloadingAddress.City", "GridCity", false) { FolderTranslationCode = "GridUnloadingAddress" });
            cols.Add(new GridColumnRepresentative("UnloadingAddress.LoadingDateTime", "ExportUnloadingAddressLoadingDateTime", false, false, 3, null) { FolderTranslationCode = "GridUnloadingAddress",Format = shortDateFormat });
            // Competitor and cancellation details and reason use the short overload with false and
            // no folder.
            cols.Add(new GridColumnRepresentative("Competitor", "GridCompetitor", false));
            cols.Add(new GridColumnRepresentative("CancellationDetails", "GridCancellationDetails", false));
            cols.Add(new GridColumnRepresentative("CancellationReason", "GridCancellationReason", false));
            // Invoice release and prepayment flags pass true first; Client after them passes
            // false.
            cols.Add(new GridColumnRepresentative("ReleasedForInvoice", "GridReleasedForInvoice", true, false, 1, null));
            cols.Add(new GridColumnRepresentative("IsPrepayment", "GridIsPrepayment", true, false, 1, null));
            cols.Add(new GridColumnRepresentative("Client", "GridClient", false, false, 1, null));
            // A CheckBoxColumn bound to IsSelected, built with the enum-first overload and hidden
            // through IsVisible false.
            cols.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsSelected", "GridSelect") { IsVisible = false});
            // The export-lock entry and the locking user use the six-argument form with false,
            // false, integer 1 and null.
            cols.Add(new GridColumnRepresentative("ExportLockedColumn", "GridSetExportLock", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("ExportLockedBy", "GridExportLockedBy", false, false, 1, null));
            // Cost object number, external project number, billing type and default flat-rate
            // discount follow the same false, false, 1, null pattern.
            cols.Add(new GridColumnRepresentative("CostObjectNumber", "GridCostObjectNumber", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("ExternalProjectNumber", "GridExternalProjectNumber", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("BillingType", "GridBillingType", false, false, 1, null));
            cols.Add(new GridColumnRepresentative("DefaultDiscountForFlatRates", "GridDiscountForFlatRates", false, false, 1, null));
            // The additional-process flag passes true first, like the other yes-or-no entries.
            cols.Add(new GridColumnRepresentative("IsAdditionalProcess", "GridIsAdditionalProcess", true, false, 1, null));
            // The four kickback entries, partner and value for first and second result, pass
            // numberFormat and are filed under GridKickback.
            cols.Add(new GridColumnRepresentative("ProcessKickbackProfitShareResultFirstPerson", "GridKickbackKickbackPartner", numberFormat, false, 1, null) { FolderTranslationCode = "GridKickback" });
            cols.Add(new GridColumnRepresentative("ProcessKickbackProfitShareResultFirstTotalNet", "GridKickbackKickbackValue", numberFormat, false, 1, null) { FolderTranslationCode = "GridKickback" });
            cols.Add(new GridColumnRepresentative("ProcessKickbackProfitShareResultSecondPerson", "GridKickbackKickback2Partner", numberFormat, false, 1, null) { FolderTranslationCode = "GridKickback" });
            cols.Add(new GridColumnRepresentative("ProcessKickbackProfitShareResultSecondTotalNet", "GridKickbackKickback2Value", numberFormat, false, 1, null) { FolderTranslationCode = "GridKickback" });
            // Returns the list built here; because it is created inside this method, each caller
            // receives its own instance.
            return cols;
        }
    }
}
