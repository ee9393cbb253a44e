/*
 * Builds the column sets for the application's grids: each private static method creates and
 * returns a new list of GridColumnRepresentative entries for one kind of grid, such as processes,
 * positions, documents, history or statistics. The methods read no fields and keep no state, so a
 * result depends only on the method chosen and the two format strings passed in. Each entry pairs
 * a first string, sometimes a dotted one such as Person.Company, with a second key that in every
 * list here begins with Grid, plus optional format, flag and number arguments. Being private, the
 * methods can be called only from ConfigurationHandler's own code, and every call builds fresh
 * objects, so changing one returned list leaves later calls unaffected.
 */
using System;
using System.Collections.Generic;

namespace CyraRex.DataWarehouse.Config
{
    public partial class ConfigurationHandler
    {
        #region Gridview

        /// <summary>
        /// Main process grid with 67 entries in a fixed order, running from the date through
        /// person, agent, pricing, comment and event fields to the three amount entries and the
        /// claims. Most address, contact, agent and event entries pass false. The leading entries,
        /// Person.Firstname, Person.Lastname and the closing amount and claims entries pass true.
        /// AmountChargedDaysPrecalculated and AmountRollDaysPrecalculated use the two-argument form
        /// with no flag at all. IsGrossPriceColumn and IsExported use the two-flag form with a
        /// trailing 1.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessColumns(string shortDateFormat, string numberFormat)
        {
            // shortDateFormat reaches only the Date entry, and numberFormat reaches only the
            // subtotal, tax value and total entries. All four of these pass true with a trailing
            // 2, and every other entry is built without a format string.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Date", "GridDate", shortDateFormat, true, 2),
                new GridColumnRepresentative("ProcessType", "GridProcessType", true),
                new GridColumnRepresentative("ProcessVariation", "GridProcessVariation", true),
                new GridColumnRepresentative("ProgressPrecalculatedString", "GridProgress", true),
                new GridColumnRepresentative("Identifier", "GridIdentifier", true),
                new GridColumnRepresentative("ProjectColumn", "GridProject", true),
                new GridColumnRepresentative("WorkingDaysColumn", "GridWorkingDays", true),
                new GridColumnRepresentative("Person.Company", "GridPersonCompany", true),
                new GridColumnRepresentative("Person.Name2", "GridPersonName2", false),
                new GridColumnRepresentative("Person.Street", "GridPersonStreet", false),
                new GridColumnRepresentative("Person.Zipcode", "GridPersonZipcode", false),
                new GridColumnRepresentative("Person.City", "GridPersonCity", false),
                new GridColumnRepresentative("Person.Country", "GridPersonCountry", false),
                new GridColumnRepresentative("Person.AddressAddition", "GridPersonAddressAddition", false),
                new GridColumnRepresentative("Person.AddressAddition2", "GridPersonAddressAddition2", false),
                new GridColumnRepresentative("Person.AddressAddition3", "GridPersonAddressAddition3", false),
                new GridColumnRepresentative("Person.Gender", "GridPersonGender", false),
                new GridColumnRepresentative("Person.Title", "GridPersonTitle", false),
                new GridColumnRepresentative("Person.Firstname", "GridPersonFirstname", true),
                new GridColumnRepresentative("Person.Lastname", "GridPersonLastname", true),
                new GridColumnRepresentative("Person.Tel", "GridPersonTel", false),
                new GridColumnRepresentative("Person.Tel2", "GridPersonTel2", false),
                new GridColumnRepresentative("Person.Mobile", "GridPersonMobile", false),
                new GridColumnRepresentative("Person.Fax", "GridPersonFax", false),
                new GridColumnRepresentative("Person.Eamil", "GridPersonEmail", false),
                new GridColumnRepresentative("Person.WebAddress", "GridPersonWebAddress", false),
                new GridColumnRepresentative("Agent.Firstname", "GridAgentFirstname", false),
                new GridColumnRepresentative("Agent.Lastname", "GridAgentLastname", false),
                new GridColumnRepresentative("Agent.Tel", "GridAgentTel", false),
                new GridColumnRepresentative("Agent.Tel2", "GridAgentTel2", false),
                new GridColumnRepresentative("Agent.Mobile", "GridAgentMobile", false),
                new GridColumnRepresentative("Agent.Fax", "GridAgentFax", false),
                new GridColumnRepresentative("Agent.Eamil", "GridAgentEmail", false),
                new GridColumnRepresentative("PriceGroup", "GridPriceGroup", false),
                new GridColumnRepresentative("Tax", "GridTax", false),
                new GridColumnRepresentative("Shipping", "GridShipping", false),
                new GridColumnRepresentative("Payment", "GridPayment", false),
                new GridColumnRepresentative("Terms", "GridTerms", false),
                new GridColumnRepresentative("IsGrossPriceColumn", "GridIsGrossPrice", true, false, 1), // yes or no
                new GridColumnRepresentative("Currency", "GridCurrency", false),
                new GridColumnRepresentative("CurrencyExchangeFactor", "GridCurrencyExchangeFactor", false),
                new GridColumnRepresentative("Comment", "GridComment", false),
                new GridColumnRepresentative("Comment2", "GridComment2", false),
                new GridColumnRepresentative("Comment3", "GridComment3", false),
                new GridColumnRepresentative("EventProductionTypeColumn", "GridProductionType", false),
                new GridColumnRepresentative("EventName", "GridEventName", false),
                new GridColumnRepresentative("EventName2", "GridEventName2", false),
                new GridColumnRepresentative("EventStreet", "GridEventStreet", false),
                new GridColumnRepresentative("EventZipcode", "GridEventZipcode", false),
                new GridColumnRepresentative("EventCity", "GridEventCity", false),
                new GridColumnRepresentative("EventCountry", "GridEventCountry", false),
                new GridColumnRepresentative("EventAddressAddition", "GridEventAddressAddition", false),
                new GridColumnRepresentative("EventAddressAddition2", "GridEventAddressAddition2", false),
                new GridColumnRepresentative("EventAddressAddition3", "GridEventAddressAddition3", false),
                new GridColumnRepresentative("EventDetails", "GridEventDetails", false),
                new GridColumnRepresentative("EventDetails2", "GridEventDetails2", false),
                new GridColumnRepresentative("EventDetails3", "GridEventDetails3", false),
                new GridColumnRepresentative("TotalWeightPrecalculated", "GridTotalWeight", false),
                new GridColumnRepresentative("TotalVolumePrecalculated", "GridTotalVolume", false),
                new GridColumnRepresentative("AmountChargedDaysPrecalculated", "GridAmountChargedDays"),
                new GridColumnRepresentative("AmountRollDaysPrecalculated", "GridAmountRollDays"),
                new GridColumnRepresentative("SubtotalDiscountedColumn", "GridSubtotalDiscounted", numberFormat, true, 2),
                new GridColumnRepresentative("TaxValueColumn", "GridTaxValue", numberFormat, true, 2),
                new GridColumnRepresentative("TotalColumn", "GridTotal", numberFormat, true, 2),
                new GridColumnRepresentative("IsExported", "GridIsExported", true, true, 1),
                new GridColumnRepresentative("PaidClaimsColumn", "GridPaidClaims", true),
                new GridColumnRepresentative("OpenClaimsColumn", "GridOpenClaims", true)
            };
        }
        
        /// <summary>
        /// Column set for child processes, with the same 67 entries in the same order as
        /// GetProcessColumns; only some arguments differ. ProcessType, ProgressPrecalculatedString,
        /// ProjectColumn and WorkingDaysColumn are built with no flag, where the main list passes
        /// true. Shipping, Payment and Terms pass true instead of false. Neither list is derived
        /// from the other, so a change meant for both process grids has to be made in both methods.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessChildrenColumns(string shortDateFormat, string numberFormat)
        {
            // Format strings are used exactly as in GetProcessColumns: shortDateFormat on Date,
            // and numberFormat on the subtotal, tax value and total entries, each with true and a
            // trailing 2.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Date", "GridDate", shortDateFormat, true, 2),
                new GridColumnRepresentative("ProcessType", "GridProcessType"),
                new GridColumnRepresentative("ProcessVariation", "GridProcessVariation", true),
                new GridColumnRepresentative("ProgressPrecalculatedString", "GridProgress"),
                new GridColumnRepresentative("Identifier", "GridIdentifier", true),
                new GridColumnRepresentative("ProjectColumn", "GridProject"),
                new GridColumnRepresentative("WorkingDaysColumn", "GridWorkingDays"),
                new GridColumnRepresentative("Person.Company", "GridPersonCompany", true),
                new GridColumnRepresentative("Person.Name2", "GridPersonName2", false),
                new GridColumnRepresentative("Person.Street", "GridPersonStreet", false),
                new GridColumnRepresentative("Person.Zipcode", "GridPersonZipcode", false),
                new GridColumnRepresentative("Person.City", "GridPersonCity", false),
                new GridColumnRepresentative("Person.Country", "GridPersonCountry", false),
                new GridColumnRepresentative("Person.AddressAddition", "GridPersonAddressAddition", false),
                new GridColumnRepresentative("Person.AddressAddition2", "GridPersonAddressAddition2", false),
                new GridColumnRepresentative("Person.AddressAddition3", "GridPersonAddressAddition3", false),
                new GridColumnRepresentative("Person.Gender", "GridPersonGender", false),
                new GridColumnRepresentative("Person.Title", "GridPersonTitle", false),
                new GridColumnRepresentative("Person.Firstname", "GridPersonFirstname", true),
                new GridColumnRepresentative("Person.Lastname", "GridPersonLastname", true),
                new GridColumnRepresentative("Person.Tel", "GridPersonTel", false),
                new GridColumnRepresentative("Person.Tel2", "GridPersonTel2", false),
                new GridColumnRepresentative("Person.Mobile", "GridPersonMobile", false),
                new GridColumnRepresentative("Person.Fax", "GridPersonFax", false),
                new GridColumnRepresentative("Person.Eamil", "GridPersonEmail", false),
                new GridColumnRepresentative("Person.WebAddress", "GridPersonWebAddress", false),
                new GridColumnRepresentative("Agent.Firstname", "GridAgentFirstname", false),
                new GridColumnRepresentative("Agent.Lastname", "GridAgentLastname", false),
                new GridColumnRepresentative("Agent.Tel", "GridAgentTel", false),
                new GridColumnRepresentative("Agent.Tel2", "GridAgentTel2", false),
                new GridColumnRepresentative("Agent.Mobile", "GridAgentMobile", false),
                new GridColumnRepresentative("Agent.Fax", "GridAgentFax", false),
                new GridColumnRepresentative("Agent.Eamil", "GridAgentEmail", false),
                new GridColumnRepresentative("PriceGroup", "GridPriceGroup", false),
                new GridColumnRepresentative("Tax", "GridTax", false),
                new GridColumnRepresentative("Shipping", "GridShipping", true),
                new GridColumnRepresentative("Payment", "GridPayment", true),
                new GridColumnRepresentative("Terms", "GridTerms", true),
                new GridColumnRepresentative("IsGrossPriceColumn", "GridIsGrossPrice", true, false, 1), // yes or no
                new GridColumnRepresentative("Currency", "GridCurrency", false),
                new GridColumnRepresentative("CurrencyExchangeFactor", "GridCurrencyExchangeFactor", false),
                new GridColumnRepresentative("Comment", "GridComment", false),
                new GridColumnRepresentative("Comment2", "GridComment2", false),
                new GridColumnRepresentative("Comment3", "GridComment3", false),
                new GridColumnRepresentative("EventProductionTypeColumn", "GridProductionType", false),
                new GridColumnRepresentative("EventName", "GridEventName", false),
                new GridColumnRepresentative("EventName2", "GridEventName2", false),
                new GridColumnRepresentative("EventStreet", "GridEventStreet", false),
                new GridColumnRepresentative("EventZipcode", "GridEventZipcode", false),
                new GridColumnRepresentative("EventCity", "GridEventCity", false),
                new GridColumnRepresentative("EventCountry", "GridEventCountry", false),
                new GridColumnRepresentative("EventAddressAddition", "GridEventAddressAddition", false),
                new GridColumnRepresentative("EventAddressAddition2", "GridEventAddressAddition2", false),
                new GridColumnRepresentative("EventAddressAddition3", "GridEventAddressAddition3", false),
                new GridColumnRepresentative("EventDetails", "GridEventDetails", false),
                new GridColumnRepresentative("EventDetails2", "GridEventDetails2", false),
                new GridColumnRepresentative("EventDetails3", "GridEventDetails3", false),
                new GridColumnRepresentative("TotalWeightPrecalculated", "GridTotalWeight", false),
                new GridColumnRepresentative("TotalVolumePrecalculated", "GridTotalVolume", false),
                new GridColumnRepresentative("AmountChargedDaysPrecalculated", "GridAmountChargedDays"),
                new GridColumnRepresentative("AmountRollDaysPrecalculated", "GridAmountRollDays"),
                new GridColumnRepresentative("SubtotalDiscountedColumn", "GridSubtotalDiscounted", numberFormat, true, 2),
                new GridColumnRepresentative("TaxValueColumn", "GridTaxValue", numberFormat, true, 2),
                new GridColumnRepresentative("TotalColumn", "GridTotal", numberFormat, true, 2),
                new GridColumnRepresentative("IsExported", "GridIsExported", true, true, 1),
                new GridColumnRepresentative("PaidClaimsColumn", "GridPaidClaims", true),
                new GridColumnRepresentative("OpenClaimsColumn", "GridOpenClaims", true)
            };
        }

        /// <summary>
        /// Column set for coming events, one entry shorter than the two process lists because
        /// ProgressPrecalculatedString is absent. The type entry reads ProcessTypeShortColumn under
        /// the key GridType, and WorkingDaysColumn appears under GridRollingTime rather than
        /// GridWorkingDays. Person.Firstname and Person.Lastname pass false here, and
        /// ProcessVariation is built with no flag.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessComingEventsColumns(string shortDateFormat, string numberFormat)
        {
            // Unlike both process lists, the formatted entries here pass false with a trailing 1:
            // the Date entry and the subtotal, tax value and total entries. IsExported and the two
            // claims entries keep the same arguments as in the other process lists.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Date", "GridDate", shortDateFormat, false, 1),
                new GridColumnRepresentative("ProcessTypeShortColumn", "GridType", true),
                new GridColumnRepresentative("ProcessVariation", "GridProcessVariation"),
                new GridColumnRepresentative("Identifier", "GridIdentifier", true),
                new GridColumnRepresentative("ProjectColumn", "GridProject", true),
                new GridColumnRepresentative("WorkingDaysColumn", "GridRollingTime", true),
                new GridColumnRepresentative("Person.Company", "GridPersonCompany", true),
                new GridColumnRepresentative("Person.Name2", "GridPersonName2", false),
                new GridColumnRepresentative("Person.Street", "GridPersonStreet", false),
                new GridColumnRepresentative("Person.Zipcode", "GridPersonZipcode", false),
                new GridColumnRepresentative("Person.City", "GridPersonCity", false),
                new GridColumnRepresentative("Person.Country", "GridPersonCountry", false),
                new GridColumnRepresentative("Person.AddressAddition", "GridPersonAddressAddition", false),
                new GridColumnRepresentative("Person.AddressAddition2", "GridPersonAddressAddition2", false),
                new GridColumnRepresentative("Person.AddressAddition3", "GridPersonAddressAddition3", false),
                new GridColumnRepresentative("Person.Gender", "GridPersonGender", false),
                new GridColumnRepresentative("Person.Title", "GridPersonTitle", false),
                new GridColumnRepresentative("Person.Firstname", "GridPersonFirstname", false),
                new GridColumnRepresentative("Person.Lastname", "GridPersonLastname", false),
                new GridColumnRepresentative("Person.Tel", "GridPersonTel", false),
                new GridColumnRepresentative("Person.Tel2", "GridPersonTel2", false),
                new GridColumnRepresentative("Person.Mobile", "GridPersonMobile", false),
                new GridColumnRepresentative("Person.Fax", "GridPersonFax", false),
                new GridColumnRepresentative("Person.Eamil", "GridPersonEmail", false),
                new GridColumnRepresentative("Person.WebAddress", "GridPersonWebAddress", false),
                new GridColumnRepresentative("Agent.Firstname", "GridAgentFirstname", false),
                new GridColumnRepresentative("Agent.Lastname", "GridAgentLastname", false),
                new GridColumnRepresentative("Agent.Tel", "GridAgentTel", false),
                new GridColumnRepresentative("Agent.Tel2", "GridAgentTel2", false),
                new GridColumnRepresentative("Agent.Mobile", "GridAgentMobile", false),
                new GridColumnRepresentative("Agent.Fax", "GridAgentFax", false),
                new GridColumnRepresentative("Agent.Eamil", "GridAgentEmail", false),
                new GridColumnRepresentative("PriceGroup", "GridPriceGroup", false),
                new GridColumnRepresentative("Tax", "GridTax", false),
                new GridColumnRepresentative("Shipping", "GridShipping", false),
                new GridColumnRepresentative("Payment", "GridPayment", false),
                new GridColumnRepresentative("Terms", "GridTerms", false),
                new GridColumnRepresentative("IsGrossPriceColumn", "GridIsGrossPrice", true, false, 1), // yes or no
                new GridColumnRepresentative("Currency", "GridCurrency", false),
                new GridColumnRepresentative("CurrencyExchangeFactor", "GridCurrencyExchangeFactor", false),
                new GridColumnRepresentative("Comment", "GridComment", false),
                new GridColumnRepresentative("Comment2", "GridComment2", false),
                new GridColumnRepresentative("Comment3", "GridComment3", false),
                new GridColumnRepresentative("EventProductionTypeColumn", "GridProductionType", false),
                new GridColumnRepresentative("EventName", "GridEventName", false),
                new GridColumnRepresentative("EventName2", "GridEventName2", false),
                new GridColumnRepresentative("EventStreet", "GridEventStreet", false),
                new GridColumnRepresentative("EventZipcode", "GridEventZipcode", false),
                new GridColumnRepresentative("EventCity", "GridEventCity", false),
                new GridColumnRepresentative("EventCountry", "GridEventCountry", false),
                new GridColumnRepresentative("EventAddressAddition", "GridEventAddressAddition", false),
                new GridColumnRepresentative("EventAddressAddition2", "GridEventAddressAddition2", false),
                new GridColumnRepresentative("EventAddressAddition3", "GridEventAddressAddition3", false),
                new GridColumnRepresentative("EventDetails", "GridEventDetails", false),
                new GridColumnRepresentative("EventDetails2", "GridEventDetails2", false),
                new GridColumnRepresentative("EventDetails3", "GridEventDetails3", false),
                new GridColumnRepresentative("TotalWeightPrecalculated", "GridTotalWeight", false),
                new GridColumnRepresentative("TotalVolumePrecalculated", "GridTotalVolume", false),
                new GridColumnRepresentative("AmountChargedDaysPrecalculated", "GridAmountChargedDays"),
                new GridColumnRepresentative("AmountRollDaysPrecalculated", "GridAmountRollDays"),
                new GridColumnRepresentative("SubtotalDiscountedColumn", "GridSubtotalDiscounted", numberFormat, false,1),
                new GridColumnRepresentative("TaxValueColumn", "GridTaxValue", numberFormat, false, 1),
                new GridColumnRepresentative("TotalColumn", "GridTotal", numberFormat, false, 1),
                new GridColumnRepresentative("IsExported", "GridIsExported", true, true, 1),
                new GridColumnRepresentative("PaidClaimsColumn", "GridPaidClaims", true),
                new GridColumnRepresentative("OpenClaimsColumn", "GridOpenClaims", true)
            };
        }

        /// <summary>
        /// Timetable grid with three entries, name, start and end, each passing true. StartColumn
        /// and EndColumn use the three-argument form, so no date format string is attached to them.
        /// </summary>
        private static List<GridColumnRepresentative> GetTimeTableColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("StartColumn", "GridDateStart", true),
                new GridColumnRepresentative("EndColumn", "GridDateEnd", true)
            };
        }

        /// <summary>
        /// Position grid with 14 entries. The price and total entries take numberFormat with a
        /// trailing 1. Of these, SinglePriceColumn, TotalNetColumn and TotalColumn pass true, while
        /// ExchangePriceColumn, DiscountColumn and TaxValueColumn pass false. ArticleNumber,
        /// PerformancePeriod, TimeSpanColumn, PriceGroupColumn and TaxColumn use the two-argument
        /// form with no flag.
        /// </summary>
        private static List<GridColumnRepresentative> GetPositionColumns(string shortDateFormat, string numberFormat)
        {
            // ChargedAmountColumn appears under the key GridAmount with a flag but no format
            // string, and DayFactorColumn shares the key GridFactor with the Factor entry of
            // GetDayFactorColumns.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("PositionColumn", "GridPosition", true),
                new GridColumnRepresentative("ArticleNumber", "GridArticleNumber"),
                new GridColumnRepresentative("PerformancePeriod", "GridPerfomancePeriod"),
                new GridColumnRepresentative("TimeSpanColumn", "GridTimeSpan"),
                new GridColumnRepresentative("PriceGroupColumn", "GridPriceGroup"),
                new GridColumnRepresentative("SinglePriceColumn", "GridSinglePrice", numberFormat, true, 1),
                new GridColumnRepresentative("ExchangePriceColumn", "GridExchangePrice", numberFormat, false, 1),
                new GridColumnRepresentative("ChargedAmountColumn", "GridAmount", true),
                new GridColumnRepresentative("DiscountColumn", "GridDiscount", numberFormat, false, 1),
                new GridColumnRepresentative("TaxColumn", "GridTax"),
                new GridColumnRepresentative("TaxValueColumn", "GridTaxValue", numberFormat, false, 1),
                new GridColumnRepresentative("DayFactorColumn", "GridFactor", false),
                new GridColumnRepresentative("TotalNetColumn", "GridTotalNet", numberFormat, true, 1),
                new GridColumnRepresentative("TotalColumn", "GridTotal", numberFormat, true, 1)
            };
        }
        
        /// <summary>
        /// Returns a list that matches GetPositionColumns entry for entry: same first strings,
        /// keys, formats, flags and order. It is built separately, so editing one method leaves the
        /// other unchanged.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortPositionColumns(string shortDateFormat, string numberFormat)
        {
            // Like the full position list, every formatted entry here carries a trailing 1, never
            // 2.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("PositionColumn", "GridPosition", true),
                new GridColumnRepresentative("ArticleNumber", "GridArticleNumber"),
                new GridColumnRepresentative("PerformancePeriod", "GridPerfomancePeriod"),
                new GridColumnRepresentative("TimeSpanColumn", "GridTimeSpan"),
                new GridColumnRepresentative("PriceGroupColumn", "GridPriceGroup"),
                new GridColumnRepresentative("SinglePriceColumn", "GridSinglePrice", numberFormat, true, 1),
                new GridColumnRepresentative("ExchangePriceColumn", "GridExchangePrice", numberFormat, false, 1),
                new GridColumnRepresentative("ChargedAmountColumn", "GridAmount", true),
                new GridColumnRepresentative("DiscountColumn", "GridDiscount", numberFormat, false, 1),
                new GridColumnRepresentative("TaxColumn", "GridTax"),
                new GridColumnRepresentative("TaxValueColumn", "GridTaxValue", numberFormat, false, 1),
                new GridColumnRepresentative("DayFactorColumn", "GridFactor", false),
                new GridColumnRepresentative("TotalNetColumn", "GridTotalNet", numberFormat, true, 1),
                new GridColumnRepresentative("TotalColumn", "GridTotal", numberFormat, true, 1)
            };
        }

        /// <summary>
        /// Project grid with Name, ProjectNumber and Description, all passing true. ProjectNumber
        /// appears under GridIdentifier, the same key the process lists use for their Identifier
        /// entry.
        /// </summary>
        private static List<GridColumnRepresentative> GetProjectColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("ProjectNumber", "GridIdentifier", true),
                new GridColumnRepresentative("Description", "GridDescription", true)
            };
        }

        /// <summary>
        /// Validation grid with error type, description and help, each built with the
        /// three-argument form and true.
        /// </summary>
        private static List<GridColumnRepresentative> GetValidationColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("ValidationErrorType", "GridErrorType", true),
                new GridColumnRepresentative("Description", "GridDescription", true),
                new GridColumnRepresentative("Help", "GridHelp", true)
            };
            
        }

        /// <summary>
        /// Disposal grid with five entries, all passing true. Date here uses the three-argument
        /// form with no format string, unlike the Date entries of the process and payment lists,
        /// which receive shortDateFormat. Reserved, Booked and Missing use keys beginning with
        /// GridDisposal, while Charged uses GridCharged.
        /// </summary>
        private static List<GridColumnRepresentative> GetDisposalColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Date", "GridDate", true),
                new GridColumnRepresentative("Charged", "GridCharged", true),
                new GridColumnRepresentative("Reserved", "GridDisposalReserved", true),
                new GridColumnRepresentative("Booked", "GridDisposalBooked", true),
                new GridColumnRepresentative("Missing", "GridDisposalMissing", true)
            };
        }

        /// <summary>
        /// Two-entry grid: Index appears under the key GridDay and Factor under GridFactor.
        /// </summary>
        private static List<GridColumnRepresentative> GetDayFactorColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Index", "GridDay", true),
                new GridColumnRepresentative("Factor", "GridFactor", true)
            };
        }

        /// <summary>
        /// Depreciation grid with Name and PeriodYears, both passing true.
        /// </summary>
        private static List<GridColumnRepresentative> GetDepreciationColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("PeriodYears", "GridPeriodYears", true)
            };
        }

        /// <summary>
        /// Account grid with Name and Number, both passing true.
        /// </summary>
        private static List<GridColumnRepresentative> GetAccountColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Number", "GridNumber", true)
            };
        }

        /// <summary>
        /// Single-entry grid holding only Name with true. GetProductionTypeColumns builds an
        /// identical one-entry list.
        /// </summary>
        private static List<GridColumnRepresentative> GetBankAccountColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true)
            };
        }

        /// <summary>
        /// Production type grid with the same single Name entry as GetBankAccountColumns, built as
        /// its own list.
        /// </summary>
        private static List<GridColumnRepresentative> GetProductionTypeColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true)
            };
        }

        /// <summary>
        /// Payment grid. Date takes shortDateFormat and Value takes numberFormat, both with true
        /// and a trailing 1. BankAccount and Text follow with true and no format.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessPaymentColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Date", "GridDate", shortDateFormat, true, 1),
                new GridColumnRepresentative("Value", "GridValue", numberFormat, true, 1),
                new GridColumnRepresentative("BankAccount", "GridBankAccount", true),
                new GridColumnRepresentative("Text", "GridText", true)
            };
        }

        /// <summary>
        /// Template grid. Two of its three entries use dotted first arguments,
        /// DefaultLanguage.Language and OwnerType.DisplayName, beside the plain Name entry.
        /// </summary>
        private static List<GridColumnRepresentative> GetTemplateColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("DefaultLanguage.Language", "GridLanguage", true),
                new GridColumnRepresentative("OwnerType.DisplayName", "GridOwnerType", true)
            };
        }

        /// <summary>
        /// Document grid: Filename, FileSizeView with numberFormat and a trailing 1, and CreatedBy
        /// under the key GridAgent, all passing true.
        /// </summary>
        private static List<GridColumnRepresentative> GetDocumentColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Filename", "GridFilename", true),
                new GridColumnRepresentative("FileSizeView", "GridFilesize", numberFormat, true, 1),
                new GridColumnRepresentative("CreatedBy", "GridAgent", true)
            };
        }

        /// <summary>
        /// Shorter document variant with the same three entries in the same order as
        /// GetDocumentColumns. Only Filename keeps true; FileSizeView and CreatedBy pass false.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortDocumentColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Filename", "GridFilename", true),
                new GridColumnRepresentative("FileSizeView", "GridFilesize", numberFormat, false, 1),
                new GridColumnRepresentative("CreatedBy", "GridAgent", false)
            };
        }

        /// <summary>
        /// Image grid with six entries. Filesize uses numberFormat with true and 1. IsDefault uses
        /// the two-flag form with true, true and 1, the same arguments as IsExported in the process
        /// lists. CreatedBy again appears under GridAgent.
        /// </summary>
        private static List<GridColumnRepresentative> GetImageColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Description", "GridDescription", true),
                new GridColumnRepresentative("Filename", "GridFilename", true),
                new GridColumnRepresentative("Filesize", "GridFilesize", numberFormat, true, 1),
                new GridColumnRepresentative("Format", "GridFormat", true),
                new GridColumnRepresentative("IsDefault", "GridIsDefault", true, true, 1), // yes or no
                new GridColumnRepresentative("CreatedBy", "GridAgent", true)
            };
        }

        /// <summary>
        /// Notice grid. The Changed entry appears under the key GridDate with shortDateFormat, and
        /// Text appears under GridNotice rather than the GridText key used by other lists.
        /// </summary>
        private static List<GridColumnRepresentative> GetNoticeColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Changed", "GridDate", shortDateFormat, true, 1),
                new GridColumnRepresentative("CreatedBy", "GridAgent", true),
                new GridColumnRepresentative("Subject", "GridSubject", true),
                new GridColumnRepresentative("Text", "GridNotice", true)
            };
        }

        /// <summary>
        /// History grid. Its first parameter is named dateFormat and is passed to the DateTime
        /// entry. Because arguments are positional, whatever string the caller passes first formats
        /// that entry. Source.Name and Target.Name are dotted first arguments, and PersonUserString
        /// appears under GridAgent.
        /// </summary>
        private static List<GridColumnRepresentative> GetHistoryColumns(string dateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("DateTime", "GridDate", dateFormat, true, 1),
                new GridColumnRepresentative("PersonUserString", "GridAgent", true),
                new GridColumnRepresentative("Source.Name", "GridSource", true),
                new GridColumnRepresentative("ActionDisplayName", "GridAction", true),
                new GridColumnRepresentative("Target.Name", "GridTarget", true),
                new GridColumnRepresentative("ContactVia", "GridContactVia", true)
            };
        }

        /// <summary>
        /// Reminder grid. It takes dateFormat the same way as GetHistoryColumns and passes it to
        /// its Date entry with true and 1. ForPersonUser appears under GridAgent and PhoneNumber
        /// under GridPhone.
        /// </summary>
        private static List<GridColumnRepresentative> GetReminderColumns(string dateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Date", "GridDate", dateFormat, true, 1),
                new GridColumnRepresentative("ForPersonUser", "GridAgent", true),
                new GridColumnRepresentative("Person", "GridPerson", true),
                new GridColumnRepresentative("PhoneNumber", "GridPhone", true),
                new GridColumnRepresentative("Subject", "GridSubject", true)
            };
        }

        /// <summary>
        /// Sales statistic grid keyed by year and month. All three amount entries take numberFormat
        /// with a trailing 1; TotalNet and TotalGross pass true, and TotalTaxValue passes false.
        /// TotalGross appears under GridTotal, the key that TotalColumn uses in the process and
        /// position lists.
        /// </summary>
        private static List<GridColumnRepresentative> GetStatisticSalesColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Year", "GridYear", true),
                new GridColumnRepresentative("Month", "GridMonth", true),
                new GridColumnRepresentative("TotalNet", "GridTotalNet", numberFormat, true, 1),
                new GridColumnRepresentative("TotalTaxValue", "GridTaxValue", numberFormat, false, 1),
                new GridColumnRepresentative("TotalGross", "GridTotal", numberFormat, true, 1)
            };
        }

        /// <summary>
        /// Text block grid with Name and Text, both passing true.
        /// </summary>
        private static List<GridColumnRepresentative> GetTextBlockColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("Text", "GridText", true)
            };
        }

        /// <summary>
        /// Single-entry grid reading TranslatedName under the key GridName.
        /// </summary>
        private static List<GridColumnRepresentative> GetTemplateColumnColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("TranslatedName", "GridName", true)
            };
        }

        /// <summary>
        /// Property grid: TranslatedName under GridName and RtfPlaceholder under
        /// GridRtfPlaceholder, both passing true.
        /// </summary>
        private static List<GridColumnRepresentative> GetPropertyColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("TranslatedName", "GridName", true),
                new GridColumnRepresentative("RtfPlaceholder", "GridRtfPlaceholder", true)
            };
        }

        /// <summary>
        /// Short agent grid: first and last name, Phone under GridTel and Email under GridEmail,
        /// all passing true.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortAgentColumns(string shortDateFormat, string numberFormat)
        {
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Firstname", "GridFirstname", true),
                new GridColumnRepresentative("Lastname", "GridLastname", true),
                new GridColumnRepresentative("Phone", "GridTel", true),
                new GridColumnRepresentative("Email", "GridEmail", true)
            };
        }

        /// <summary>
        /// User administration grid. It creates an empty list and adds one Name entry, which gives
        /// the same kind of result as the collection initializers in the other methods: a new
        /// one-entry list on every call.
        /// </summary>
        private static List<GridColumnRepresentative> GetUserAdministrationColumns(string shortDateFormat, string numberFormat)
        {
            // list of gridcolumns
            List<GridColumnRepresentative> gridColumns = new List<GridColumnRepresentative>();
            // fill list with columns
            gridColumns.Add(new GridColumnRepresentative("Name", "GridName", true));
            // The list holds only the Name entry. More entries would be added before this return
            // with further Add calls, and list order follows the order of those calls.
            return gridColumns;
        }

        #endregion
    }
}
