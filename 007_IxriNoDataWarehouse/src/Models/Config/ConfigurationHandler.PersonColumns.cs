/*
 * Builds the lists of GridColumnRepresentative entries that ConfigurationHandler hands out for
 * person-related grids: customer selection and tour, supplier, person group, title, person user,
 * salutation, report and crew. Each entry pairs a property path, such as Content.Company or
 * PersonType.DisplayName, with a second key string. That pair is followed by one bool, by two
 * bools and an int, or by a format string, a bool and an int. Every method is static, reads no
 * fields and returns a new list on each call, so there is no shared state and no required call
 * order. GetShortCustomerColumns copies the entries GetCustomerColumns returns into a fresh list,
 * and GetSupplySupplierColumns returns GetSupplierColumns' result unchanged.
 */
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        #region Customer

        #region Selectable GridColumnsRepresentative

        /// <summary>
        /// All column names editing the Customer selection dialog GridView
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableCustomerColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // The collection initializer adds entries in the order written, so the returned list
            // starts with the six entries whose third argument is true (Company through City),
            // followed by the rest. Most paths carry the Content. prefix, but the Installation and
            // Manufacturing entries are given as bare names, so those two groups pass different
            // path shapes. Keys do not all start with Grid: TargetMargin, Delcredere,
            // CentralRegulationDiscount, MaintenanceContract and the two KeyAccountManager
            // Indoor/Field entries use the bare name. The rental group pairs plain Content paths
            // with Rental keys, for example Content.PriceGroup with GridRentalPriceGroup, and
            // passes false, false, 2.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("Content.Company", "GridCompany", true),
                       new GridColumnRepresentative("Content.Firstname", "GridFirstname", true),
                       new GridColumnRepresentative("Content.Lastname", "GridLastname", true),
                       new GridColumnRepresentative("Content.Tel", "GridTel", true),
                       new GridColumnRepresentative("Content.Email", "GridEmail", true),
                       new GridColumnRepresentative("Content.City", "GridCity", true),
                       new GridColumnRepresentative("Content.Name", "GridName", false),
                       new GridColumnRepresentative("Content.Name2", "GridName2", false),
                       new GridColumnRepresentative("Content.Street", "GridStreet", false),
                       new GridColumnRepresentative("Content.Zipcode", "GridZipcode", false),
                       new GridColumnRepresentative("Content.Country", "GridCountry", false),
                       new GridColumnRepresentative("Content.AddressAddition", "GridAddressAddition", false),
                       new GridColumnRepresentative("Content.AddressAddition2", "GridAddressAddition2", false),
                       new GridColumnRepresentative("Content.AddressAddition3", "GridAddressAddition3", false),
                       new GridColumnRepresentative("Content.Gender", "GridGender", false),
                       new GridColumnRepresentative("Content.Title", "GridTitle", false),
                       new GridColumnRepresentative("Content.Tel2", "GridTel2", false),
                       new GridColumnRepresentative("Content.Mobile", "GridMobile", false),
                       new GridColumnRepresentative("Content.PhoneIsBlocked", "GridPhoneIsBlocked", true, false, 1),
                       new GridColumnRepresentative("Content.Fax", "GridFax", false),
                       new GridColumnRepresentative("Content.WebAddress", "GridWebAddress", false),
                       new GridColumnRepresentative("Content.CustomerNumber", "GridCustomerNumber", false),
                       new GridColumnRepresentative("Content.PersonGroup", "GridPersonGroup", false),
                       new GridColumnRepresentative("Content.Addition", "GridAddition", false),
                       new GridColumnRepresentative("Content.Addition2", "GridAddition2", false),
                       new GridColumnRepresentative("Content.Addition3", "GridAddition3", false),
                       new GridColumnRepresentative("Content.CustomerSince", "GridCustomerSince", false),
                       new GridColumnRepresentative("Content.Birthday", "GridBirthday", false),
                       new GridColumnRepresentative("Content.VAT", "GridVAT", false),
                       new GridColumnRepresentative("Content.AdvertisingAllowed", "GridAdvertisingAllowed", true, false, 1),
                       new GridColumnRepresentative("Content.Details", "GridDetails", false),
                       new GridColumnRepresentative("Content.Block", "GridBlock", true, false, 1),
                       new GridColumnRepresentative("Content.Currency", "GridCurrency", false),
                       new GridColumnRepresentative("Content.PriceGroup", "GridRentalPriceGroup", false, false, 2),
                       new GridColumnRepresentative("Content.Tax", "GridRentalTax", false, false, 2),
                       new GridColumnRepresentative("Content.Shipping", "GridRentalShipping", false, false, 2),
                       new GridColumnRepresentative("Content.ShippingReturn", "GridRentalShippingReturn", false, false, 2),
                       new GridColumnRepresentative("Content.Payment", "GridRentalPayment", false, false, 2),
                       new GridColumnRepresentative("Content.Terms", "GridRentalTerms", false, false, 2),
                       new GridColumnRepresentative("InstallationPriceGroup", "GridInstallationPriceGroup", false),
                       new GridColumnRepresentative("InstallationTax", "GridInstallationTax", false),
                       new GridColumnRepresentative("InstallationShipping", "GridInstallationShipping", false),
                       new GridColumnRepresentative("InstallationShippingReturn", "GridInstallationShippingReturn", false),
                       new GridColumnRepresentative("InstallationPayment", "GridInstallationPayment", false),
                       new GridColumnRepresentative("InstallationTerms", "GridInstallationTerms", false),
                       new GridColumnRepresentative("ManufacturingPriceGroup", "GridManufacturingPriceGroup", false),
                       new GridColumnRepresentative("ManufacturingTax", "GridManufacturingTax", false),
                       new GridColumnRepresentative("ManufacturingShipping", "GridManufacturingShipping", false),
                       new GridColumnRepresentative("ManufacturingShippingReturn", "GridManufacturingShippingReturn", false),
                       new GridColumnRepresentative("ManufacturingPayment", "GridManufacturingPayment", false),
                       new GridColumnRepresentative("ManufacturingTerms", "GridManufacturingTerms", false),
                       new GridColumnRepresentative("Content.SellingPriceGroup", "GridSellingPriceGroup", false),
                       new GridColumnRepresentative("Content.SellingTax", "GridSellingTax", false),
                       new GridColumnRepresentative("Content.SellingShipping", "GridSellingShipping", false),
                       new GridColumnRepresentative("Content.SellingPayment", "GridSellingPayment", false),
                       new GridColumnRepresentative("Content.SellingTerms", "GridSellingTerms", false),
                       new GridColumnRepresentative("Content.ServicePriceGroup", "GridServicePriceGroup", false),
                       new GridColumnRepresentative("Content.ServiceTax", "GridServiceTax", false),
                       new GridColumnRepresentative("Content.ServiceShipping", "GridServiceShipping", false),
                       new GridColumnRepresentative("Content.ServiceShippingReturn", "GridServiceShippingReturn", false),
                       new GridColumnRepresentative("Content.ServicePayment", "GridServicePayment", false),
                       new GridColumnRepresentative("Content.ServiceTerms", "GridServiceTerms", false),
                       new GridColumnRepresentative("Content.CreditLimit", "GridCreditLimit", false),
                       new GridColumnRepresentative("Content.DiscountRentalMaterial", "GridDiscountRentalMaterial", false),
                       new GridColumnRepresentative("Content.DiscountSaleMaterial", "GridDiscountSaleMaterial", false),
                       new GridColumnRepresentative("Content.DiscountConsumables", "GridDiscountConsumables", false),
                       new GridColumnRepresentative("Content.DiscountStaff", "GridDiscountStaff", false),
                       new GridColumnRepresentative("Content.DiscountTransport", "GridDiscountTransport", false),
                       new GridColumnRepresentative("Content.DiscountService", "GridDiscountService", false),
                       new GridColumnRepresentative("Content.TargetMargin", "TargetMargin", false),
                       new GridColumnRepresentative("Content.Delcredere", "Delcredere", false),
                       new GridColumnRepresentative("Content.CentralRegulationDiscount", "CentralRegulationDiscount", false),
                       new GridColumnRepresentative("Content.Accounting", "GridAccounting", false),
                       new GridColumnRepresentative("Content.BankCode", "GridBankCode", false),
                       new GridColumnRepresentative("Content.BankName", "GridBankName", false),
                       new GridColumnRepresentative("Content.BankAccountNumber", "GridBankAccountNumber", false),
                       new GridColumnRepresentative("Content.BankIBAN", "GridBankIBAN", false),
                       new GridColumnRepresentative("Content.BankBIC", "GridBankBIC", false),
                       new GridColumnRepresentative("Content.BankAccountHolder", "GridBankAccountHolder", false),
                       new GridColumnRepresentative("Content.BankStreet", "GridBankStreet", false),
                       new GridColumnRepresentative("Content.BankZipcode", "GridBankZipcode", false),
                       new GridColumnRepresentative("Content.BankCity", "GridBankCity", false),
                       new GridColumnRepresentative("Content.BankPayPal", "GridBankPayPal", false),
                       new GridColumnRepresentative("Content.BankCode2", "GridBankCode2", false),
                       new GridColumnRepresentative("Content.BankName2", "GridBankName2", false),
                       new GridColumnRepresentative("Content.BankAccountNumber2", "GridBankAccountNumber2", false),
                       new GridColumnRepresentative("Content.BankIBAN2", "GridBankIBAN2", false),
                       new GridColumnRepresentative("Content.BankBIC2", "GridBankBIC2", false),
                       new GridColumnRepresentative("Content.BankAccountHolder2", "GridBankAccountHolder2", false),
                       new GridColumnRepresentative("Content.BankStreet2", "GridBankStreet2", false),
                       new GridColumnRepresentative("Content.BankZipcode2", "GridBankZipcode2", false),
                       new GridColumnRepresentative("Content.BankCity2", "GridBankCity2", false),
                       new GridColumnRepresentative("Content.BankPayPal2", "GridBankPayPal2", false),
                       new GridColumnRepresentative("Content.PersonVariation", "GridPersonVariation", false),
                       new GridColumnRepresentative("Content.PersonType", "GridPersonType", false),
                       new GridColumnRepresentative("Content.TransportationSelfInsured", "GridTransportationSelfInsured", true, false, 1),
                       new GridColumnRepresentative("Content.LastSolvencyCheck", "GridLastSolvencyCheck", false),
                       new GridColumnRepresentative("Content.SolvencyIndex", "GridSolvencyIndex", false),
                       new GridColumnRepresentative("Content.OnlyPrintedInvoice", "GridOnlyPrintedInvoice", true, false, 1),
                       new GridColumnRepresentative("Content.InvoiceEmail", "GridInvoiceEmail", false),
                       new GridColumnRepresentative("Content.KeyAccountManagerService", "GridKeyAccountManagerService", false),
                       new GridColumnRepresentative("Content.KeyAccountManagerSelling", "GridKeyAccountManagerSelling", false),
                       new GridColumnRepresentative("Content.KeyAccountManagerRental", "GridKeyAccountManagerRental", false),
                       new GridColumnRepresentative("Content.KeyAccountManagerIndoorService", "KeyAccountManagerIndoorService", false),
                       new GridColumnRepresentative("Content.KeyAccountManagerFieldService", "KeyAccountManagerFieldService", false),
                       new GridColumnRepresentative("Content.Intrastat", "GridIntrastat", true, false, 1),
                       new GridColumnRepresentative("Content.MaintenanceContract", "MaintenanceContract", true, false, 1),
                       new GridColumnRepresentative("Content.LegalForm", "GridLegalForm", false, false, 1),
                       new GridColumnRepresentative("Content.LastPositiveVatCheckColumn", "GridLastPositiveVatCheckColumn", shortDateFormat, false, 1),
                       new GridColumnRepresentative("Content.Created", "GridCreated", false),
                       new GridColumnRepresentative("Content.Changed", "GridChanged", false),
                   };
        }

        /// <summary>
        /// All shortened column names editing the Customer dialog GridView
        /// </summary>
        private static List<GridColumnRepresentative> GetShortCustomerColumns(
            string shortDateFormat,
            string longDateFormat,
            string numberFormat)
        {
            // A new List instance is created rather than handing back GetCustomerColumns' result
            // directly. As a result, adding, removing or reordering entries on the returned list
            // leaves the list that GetCustomerColumns produced unchanged, and the reverse also
            // holds. Two calls to this method likewise give two separate list objects. Any caller
            // that edits its list in place therefore affects only its own copy.
            var list =
                new List<GridColumnRepresentative>();

            // AddRange appends the source entries in their source order, so if GetCustomerColumns
            // yields A, B, C, the new list holds A, B, C. An empty source gives an empty result,
            // and a null source makes AddRange throw ArgumentNullException. All three format
            // strings are passed through unchanged, so whatever formats GetCustomerColumns
            // attaches to its entries come from this caller's arguments.
            list.AddRange(GetCustomerColumns(shortDateFormat, longDateFormat, numberFormat));

            // No entry is filtered, reordered or appended after the copy. The count and order of
            // the returned list are therefore exactly those of GetCustomerColumns' output at the
            // moment of the call.
            return list;
        }

        /// <summary>
        /// All column names editing the Customer tour dialog GridView
        /// </summary>
        private static List<GridColumnRepresentative> GetCustomerTourColumns(
            string shortDateFormat,
            string longDateFormat,
            string numberFormat)
        {
            // The list holds six entries given as bare property names, without the Content. prefix
            // that the selectable customer list uses. Company and City pass true as the third
            // argument, and Name, Street, Zipcode and Country pass false. Only the three-argument
            // constructor is used, so none of these entries receives a date or number format
            // string from the parameters. The order written here is the order of the returned
            // list.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("Company", "GridCompany", true),
                       new GridColumnRepresentative("Name", "GridName", false),
                       new GridColumnRepresentative("City", "GridCity", true),
                       new GridColumnRepresentative("Street", "GridStreet", false),
                       new GridColumnRepresentative("Zipcode", "GridZipcode", false),
                       new GridColumnRepresentative("Country", "GridCountry", false),
                   };
        }

        #endregion

        #endregion

        #region Supplier

        /// <summary>
        /// All column names editing the Supplier dialog GridView
        /// </summary>
        private static List<GridColumnRepresentative> GetSupplierColumns(
            string shortDateFormat,
            string longDateFormat,
            string numberFormat)
        {
            // Paths are bare property names. Several pairings differ from the customer and
            // person-user lists: CustomerNumber is keyed GridSupplierNumber, and AccountNumber is
            // keyed GridVendorNumber. The list adds supplier-only fields such as Purchase and
            // Charter price data, CustomerSinceForSupplier, DoaRule, CancellationRule and
            // DefaultClient. Created and Changed use the format overload with longDateFormat,
            // false and 1, so their format comes from the caller's long date format. LegalForm
            // uses the two-bool overload with false, false, 1, and the true-flagged entries follow
            // the same order as in the customer list.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("Company", "GridCompany", true),
                       new GridColumnRepresentative("Firstname", "GridFirstname", true),
                       new GridColumnRepresentative("Lastname", "GridLastname", true),
                       new GridColumnRepresentative("Tel", "GridTel", true),
                       new GridColumnRepresentative("Email", "GridEmail", true),
                       new GridColumnRepresentative("City", "GridCity", true),
                       new GridColumnRepresentative("Name", "GridName", false),
                       new GridColumnRepresentative("Name2", "GridName2", false),
                       new GridColumnRepresentative("Street", "GridStreet", false),
                       new GridColumnRepresentative("Zipcode", "GridZipcode", false),
                       new GridColumnRepresentative("Assignment", "GridAssignment", false),
                       new GridColumnRepresentative("Country", "GridCountry", false),
                       new GridColumnRepresentative("AddressAddition", "GridAddressAddition", false),
                       new GridColumnRepresentative("AddressAddition2", "GridAddressAddition2", false),
                       new GridColumnRepresentative("AddressAddition3", "GridAddressAddition3", false),
                       new GridColumnRepresentative("Gender", "GridGender", false),
                       new GridColumnRepresentative("Title", "GridTitle", false),
                       new GridColumnRepresentative("Tel2", "GridTel2", false),
                       new GridColumnRepresentative("Mobile", "GridMobile", false),
                       new GridColumnRepresentative("PhoneIsBlocked", "GridPhoneIsBlocked", true, false, 1),
                       new GridColumnRepresentative("Position", "GridPosition", false),
                       new GridColumnRepresentative("Fax", "GridFax", false),
                       new GridColumnRepresentative("WebAddress", "GridWebAddress", false),
                       new GridColumnRepresentative("CustomerNumber", "GridSupplierNumber", false),
                       new GridColumnRepresentative("PersonGroup", "GridPersonGroup", false),
                       new GridColumnRepresentative("Addition", "GridAddition", false),
                       new GridColumnRepresentative("Addition2", "GridAddition2", false),
                       new GridColumnRepresentative("Addition3", "GridAddition3", false),
                       new GridColumnRepresentative("CustomerSince", "GridCustomerSince", false),
                       new GridColumnRepresentative("Birthday", "GridBirthday", false),
                       new GridColumnRepresentative("VAT", "GridVAT", false),
                       new GridColumnRepresentative("AdvertisingAllowed", "GridAdvertisingAllowed", true, false, 1),
                       new GridColumnRepresentative("Details", "GridDetails", false),
                       new GridColumnRepresentative("Block", "GridBlock", true, false, 1),
                       new GridColumnRepresentative("Currency", "GridCurrency", false),
                       new GridColumnRepresentative("PurchasePriceGroup", "GridPurchasePriceGroup", false),
                       new GridColumnRepresentative("PurchaseTax", "GridPurchaseTax", false),
                       new GridColumnRepresentative("PurchaseShipping", "GridPurchaseShipping", false),
                       new GridColumnRepresentative("PurchasePayment", "GridPurchasePayment", false),
                       new GridColumnRepresentative("PurchaseTerms", "GridPurchaseTerms", false),
                       new GridColumnRepresentative("CharterPriceGroup", "GridCharterPriceGroup", false),
                       new GridColumnRepresentative("CharterTax", "GridCharterTax", false),
                       new GridColumnRepresentative("CharterShipping", "GridCharterShipping", false),
                       new GridColumnRepresentative("CharterShippingReturn", "GridCharterShippingReturn", false),
                       new GridColumnRepresentative("CharterPayment", "GridCharterPayment", false),
                       new GridColumnRepresentative("CharterTerms", "GridCharterTerms", false),
                       new GridColumnRepresentative("ServicePriceGroup", "GridServicePriceGroup", false),
                       new GridColumnRepresentative("ServiceTax", "GridServiceTax", false),
                       new GridColumnRepresentative("ServiceShipping", "GridServiceShipping", false),
                       new GridColumnRepresentative("ServiceShippingReturn", "GridServiceShippingReturn", false),
                       new GridColumnRepresentative("ServicePayment", "GridServicePayment", false),
                       new GridColumnRepresentative("ServiceTerms", "GridServiceTerms", false),
                       new GridColumnRepresentative("CreditLimit", "GridCreditLimit", false),
                       new GridColumnRepresentative("DiscountRentalMaterial", "GridDiscountRentalMaterial", false),
                       new GridColumnRepresentative("DiscountSaleMaterial", "GridDiscountSaleMaterial", false),
                       new GridColumnRepresentative("DiscountConsumables", "GridDiscountConsumables", false),
                       new GridColumnRepresentative("DiscountStaff", "GridDiscountStaff", false),
                       new GridColumnRepresentative("DiscountTransport", "GridDiscountTransport", false),
                       new GridColumnRepresentative("DiscountService", "GridDiscountService", false),
                       new GridColumnRepresentative("Delcredere", "Delcredere", false),
                       new GridColumnRepresentative("CentralRegulationDiscount", "CentralRegulationDiscount", false),
                       new GridColumnRepresentative("Accounting", "GridAccounting", false),
                       new GridColumnRepresentative("BankCode", "GridBankCode", false),
                       new GridColumnRepresentative("BankName", "GridBankName", false),
                       new GridColumnRepresentative("BankAccountNumber", "GridBankAccountNumber", false),
                       new GridColumnRepresentative("BankIBAN", "GridBankIBAN", false),
                       new GridColumnRepresentative("BankBIC", "GridBankBIC", false),
                       new GridColumnRepresentative("BankAccountHolder", "GridBankAccountHolder", false),
                       new GridColumnRepresentative("BankStreet", "GridBankStreet", false),
                       new GridColumnRepresentative("BankZipcode", "GridBankZipcode", false),
                       new GridColumnRepresentative("BankCity", "GridBankCity", false),
                       new GridColumnRepresentative("BankPayPal", "GridBankPayPal", false),
                       new GridColumnRepresentative("BankCode2", "GridBankCode2", false),
                       new GridColumnRepresentative("BankName2", "GridBankName2", false),
                       new GridColumnRepresentative("BankAccountNumber2", "GridBankAccountNumber2", false),
                       new GridColumnRepresentative("BankIBAN2", "GridBankIBAN2", false),
                       new GridColumnRepresentative("BankBIC2", "GridBankBIC2", false),
                       new GridColumnRepresentative("BankAccountHolder2", "GridBankAccountHolder2", false),
                       new GridColumnRepresentative("BankStreet2", "GridBankStreet2", false),
                       new GridColumnRepresentative("BankZipcode2", "GridBankZipcode2", false),
                       new GridColumnRepresentative("BankCity2", "GridBankCity2", false),
                       new GridColumnRepresentative("BankPayPal2", "GridBankPayPal2", false),
                       new GridColumnRepresentative("AccountNumber", "GridVendorNumber", false),
                       new GridColumnRepresentative("PersonVariation", "GridPersonVariation", false),
                       new GridColumnRepresentative("PersonType", "GridPersonType", false),
                       new GridColumnRepresentative("CustomerSinceForSupplier", "GridCustomerSinceForSupplier", false),
                       new GridColumnRepresentative("CustomerNumberForSupplier", "GridCustomerNumberForSupplier", false),
                       new GridColumnRepresentative("DoaRule", "GridDoaRule", false),
                       new GridColumnRepresentative("CancellationRule", "GridCancellationRule", false),
                       new GridColumnRepresentative("DefaultClient", "GridDefaultClient", false),
                       new GridColumnRepresentative("LegalForm", "GridLegalForm", false, false, 1),
                       new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 1),
                       new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 1),
                   };
        }

        /// <summary>
        /// All column names editing the Supplier dialog GridView
        /// </summary>
        private static List<GridColumnRepresentative> GetSupplySupplierColumns(
            string shortDateFormat,
            string longDateFormat,
            string numberFormat)
        {
            // The method delegates entirely, so it yields the same paths, keys, flags and order as
            // GetSupplierColumns for the same three format strings. GetSupplierColumns builds a
            // fresh list on every call, so calling both methods once gives two distinct list
            // objects with equal content. Any entry added to, removed from or changed in
            // GetSupplierColumns appears in this result as well.
            return GetSupplierColumns(
                shortDateFormat,
                longDateFormat,
                numberFormat);
        }


        #endregion

        #region PersonGroup

        /// <summary>
        /// All column names editing the PersonGroup dialog GridView
        /// </summary>
        private static List<GridColumnRepresentative> GetPersonGroupColumns(
            string shortDateFormat,
            string longDateFormat,
            string numberFormat)
        {
            // PersonType.DisplayName is a dotted path that reaches through the PersonType member
            // rather than naming a direct property. Name and that type column pass true, while
            // Created and Changed take longDateFormat with false and 2. The final int here is 2,
            // whereas the Created/Changed entries of the title, salutation and report lists pass 1
            // through the two-bool overload. The list always has these four entries in this order.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("Name", "GridName", true),
                       new GridColumnRepresentative("PersonType.DisplayName", "GridType", true),
                       new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 2),
                       new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 2)
                   };
        }

        #endregion

        #region Title

        /// <summary>
        /// All column names editing the Title dialog GridView
        /// </summary>
        private static List<GridColumnRepresentative> GetTitleColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // Name is the only entry passing true. Created and Changed use the two-bool overload
            // (false, false, 1) rather than the format overload, so no date format string is
            // attached to them even though shortDateFormat is a parameter. The entries are
            // identical to those in GetSalutationColumns and GetReportColumns, but each method
            // builds its own list from literals, so editing one leaves the others unchanged.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("Name", "GridName", true),
                       new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                       new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
                   };
        }

        #endregion

        #region PersonUser

        /// <summary>
        /// All column names editing the PersonUser dialog GridView
        /// </summary>
        private static List<GridColumnRepresentative> GetPersonUserColumns(
            string shortDateFormat,
            string longDateFormat,
            string numberFormat)
        {
            // The first entry maps Hashcode to the GridId key and passes false. After it come the
            // five true-flagged contact entries, starting from Firstname; unlike the customer and
            // supplier lists, this list has no Company entry. CustomerNumber is keyed
            // GridCrewNumber, and AssignedAssignment appears only in this list. Pricing uses a
            // single unprefixed set: PriceGroup, Tax, Shipping, Payment and Terms, keyed with
            // plain Grid names. Created and Changed close the list with longDateFormat, false and
            // 1.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("Hashcode", "GridId", false),
                       new GridColumnRepresentative("Firstname", "GridFirstname", true),
                       new GridColumnRepresentative("Lastname", "GridLastname", true),
                       new GridColumnRepresentative("Tel", "GridTel", true),
                       new GridColumnRepresentative("Email", "GridEmail", true),
                       new GridColumnRepresentative("City", "GridCity", true),
                       new GridColumnRepresentative("Name", "GridName", false),
                       new GridColumnRepresentative("Name2", "GridName2", false),
                       new GridColumnRepresentative("Street", "GridStreet", false),
                       new GridColumnRepresentative("Zipcode", "GridZipcode", false),
                       new GridColumnRepresentative("Assignment", "GridAssignment", false),
                       new GridColumnRepresentative("AssignedAssignment", "GridAssignedAssignment", false),
                       new GridColumnRepresentative("Country", "GridCountry", false),
                       new GridColumnRepresentative("AddressAddition", "GridAddressAddition", false),
                       new GridColumnRepresentative("AddressAddition2", "GridAddressAddition2", false),
                       new GridColumnRepresentative("AddressAddition3", "GridAddressAddition3", false),
                       new GridColumnRepresentative("Gender", "GridGender", false),
                       new GridColumnRepresentative("Title", "GridTitle", false),
                       new GridColumnRepresentative("Tel2", "GridTel2", false),
                       new GridColumnRepresentative("Mobile", "GridMobile", false),
                       new GridColumnRepresentative("PhoneIsBlocked", "GridPhoneIsBlocked", true, false, 1),
                       new GridColumnRepresentative("Fax", "GridFax", false),
                       new GridColumnRepresentative("WebAddress", "GridWebAddress", false),
                       new GridColumnRepresentative("CustomerNumber", "GridCrewNumber", false),
                       new GridColumnRepresentative("PersonGroup", "GridPersonGroup", false),
                       new GridColumnRepresentative("Addition", "GridAddition", false),
                       new GridColumnRepresentative("Addition2", "GridAddition2", false),
                       new GridColumnRepresentative("Addition3", "GridAddition3", false),
                       new GridColumnRepresentative("CustomerSince", "GridCustomerSince", false),
                       new GridColumnRepresentative("Birthday", "GridBirthday", false),
                       new GridColumnRepresentative("VAT", "GridVAT", false),
                       new GridColumnRepresentative("AdvertisingAllowed", "GridAdvertisingAllowed", true, false, 1),
                       new GridColumnRepresentative("Details", "GridDetails", false),
                       new GridColumnRepresentative("Block", "GridBlock", true, false, 1),
                       new GridColumnRepresentative("Currency", "GridCurrency", false),
                       new GridColumnRepresentative("PriceGroup", "GridPriceGroup", false),
                       new GridColumnRepresentative("Tax", "GridTax", false),
                       new GridColumnRepresentative("Shipping", "GridShipping", false),
                       new GridColumnRepresentative("Payment", "GridPayment", false),
                       new GridColumnRepresentative("Terms", "GridTerms", false),
                       new GridColumnRepresentative("CreditLimit", "GridCreditLimit", false),
                       new GridColumnRepresentative("DiscountRentalMaterial", "GridDiscountRentalMaterial", false),
                       new GridColumnRepresentative("DiscountSaleMaterial", "GridDiscountSaleMaterial", false),
                       new GridColumnRepresentative("DiscountConsumables", "GridDiscountConsumables", false),
                       new GridColumnRepresentative("DiscountStaff", "GridDiscountStaff", false),
                       new GridColumnRepresentative("DiscountTransport", "GridDiscountTransport", false),
                       new GridColumnRepresentative("Accounting", "GridAccounting", false),
                       new GridColumnRepresentative("BankCode", "GridBankCode", false),
                       new GridColumnRepresentative("BankName", "GridBankName", false),
                       new GridColumnRepresentative("BankAccountNumber", "GridBankAccountNumber", false),
                       new GridColumnRepresentative("BankIBAN", "GridBankIBAN", false),
                       new GridColumnRepresentative("BankBIC", "GridBankBIC", false),
                       new GridColumnRepresentative("BankAccountHolder", "GridBankAccountHolder", false),
                       new GridColumnRepresentative("BankStreet", "GridBankStreet", false),
                       new GridColumnRepresentative("BankZipcode", "GridBankZipcode", false),
                       new GridColumnRepresentative("BankCity", "GridBankCity", false),
                       new GridColumnRepresentative("BankPayPal", "GridBankPayPal", false),
                       new GridColumnRepresentative("BankCode2", "GridBankCode2", false),
                       new GridColumnRepresentative("BankName2", "GridBankName2", false),
                       new GridColumnRepresentative("BankAccountNumber2", "GridBankAccountNumber2", false),
                       new GridColumnRepresentative("BankIBAN2", "GridBankIBAN2", false),
                       new GridColumnRepresentative("BankBIC2", "GridBankBIC2", false),
                       new GridColumnRepresentative("BankAccountHolder2", "GridBankAccountHolder2", false),
                       new GridColumnRepresentative("BankStreet2", "GridBankStreet2", false),
                       new GridColumnRepresentative("BankZipcode2", "GridBankZipcode2", false),
                       new GridColumnRepresentative("BankCity2", "GridBankCity2", false),
                       new GridColumnRepresentative("BankPayPal2", "GridBankPayPal2", false),
                       new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 1),
                       new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 1)
                   };
        }

        #endregion

        #region Salutation

        /// <summary>
        /// All column names editing the Salutation dialog GridView
        /// </summary>
        private static List<GridColumnRepresentative> GetSalutationColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // The three entries match the title and report lists exactly. Name passes true, and
            // Created and Changed go through the two-bool overload with false, false, 1, so no
            // format string reaches them. A new list is built on every call, so a caller that
            // edits the result does not affect later calls.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("Name", "GridName", true),
                       new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                       new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
                   };
        }

        #endregion

        #region Report

        /// <summary>
        /// All column names editing the Report dialog GridView
        /// </summary>
        private static List<GridColumnRepresentative> GetReportColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // The entries are the same Name, Created and Changed triple as in the title and
            // salutation lists. Because each list is written out separately, a change here must be
            // repeated in those methods if the three grids are to stay alike. A new list is
            // returned on each call.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("Name", "GridName", true),
                       new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                       new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
                   };
        }

        #endregion

        #region Crew

        /// <summary>
        /// All column names editing the Crew dialog GridView
        /// </summary>
        private static List<GridColumnRepresentative> GetCrewColumns(
            string shortDateFormat,
            string longDateFormat,
            string numberFormat)
        {
            // The true-flagged block starts at Firstname here. Company appears later, with false,
            // whereas the customer and supplier lists put it first with true. StaticPrice is keyed
            // GridTelDayRate, SensitiveDataColumn is keyed GridSensitiveData, and HireStatus
            // appears only in this list. IsArchived, passing true, true and 1, is the only entry
            // in this file whose fourth argument is true. The later Created and Changed entries
            // use the format overload with longDateFormat, false and 1.
            return new List<GridColumnRepresentative>
                   {
                       new GridColumnRepresentative("Firstname", "GridFirstname", true),
                       new GridColumnRepresentative("Lastname", "GridLastname", true),
                       new GridColumnRepresentative("Tel", "GridTel", true),
                       new GridColumnRepresentative("Email", "GridEmail", true),
                       new GridColumnRepresentative("City", "GridCity", true),
                       new GridColumnRepresentative("StaticPrice", "GridTelDayRate", false),
                       new GridColumnRepresentative("Name", "GridName", false),
                       new GridColumnRepresentative("Name2", "GridName2", false),
                       new GridColumnRepresentative("Street", "GridStreet", false),
                       new GridColumnRepresentative("Zipcode", "GridZipcode", false),
                       new GridColumnRepresentative("Assignment", "GridAssignment", false),
                       new GridColumnRepresentative("Country", "GridCountry", false),
                       new GridColumnRepresentative("Company", "GridCompany", false),
                       new GridColumnRepresentative("AddressAddition", "GridAddressAddition", false),
                       new GridColumnRepresentative("AddressAddition2", "GridAddressAddition2", false),
                       new GridColumnRepresentative("AddressAddition3", "GridAddressAddition3", false),
                       new GridColumnRepresentative("Gender", "GridGender", false),
                       new GridColumnRepresentative("Title", "GridTitle", false),
                       new GridColumnRepresentative("Tel2", "GridTel2", false),
                       new GridColumnRepresentative("Mobile", "GridMobile", false),
                       new GridColumnRepresentative("PhoneIsBlocked", "GridPhoneIsBlocked", true, false, 1),
                       new GridColumnRepresentative("Position", "GridPosition", false),
                       new GridColumnRepresentative("Fax", "GridFax", false),
                       new GridColumnRepresentative("WebAddress", "GridWebAddress", false),
                       new GridColumnRepresentative("CustomerNumber", "GridCrewNumber", false),
                       new GridColumnRepresentative("PersonGroup", "GridPersonGroup", false),
                       new GridColumnRepresentative("Addition", "GridAddition", false),
                       new GridColumnRepresentative("Addition2", "GridAddition2", false),
                       new GridColumnRepresentative("Addition3", "GridAddition3", false),
                       new GridColumnRepresentative("CustomerSince", "GridCustomerSince", false),
                       new GridColumnRepresentative("Birthday", "GridBirthday", false),
                       new GridColumnRepresentative("VAT", "GridVAT", false),
                       new GridColumnRepresentative("AdvertisingAllowed", "GridAdvertisingAllowed", true, false, 1),
                       new GridColumnRepresentative("Details", "GridDetails", false),
                       new GridColumnRepresentative("Block", "GridBlock", true, false, 1),
                       new GridColumnRepresentative("Currency", "GridCurrency", false),
                       new GridColumnRepresentative("PriceGroup", "GridPriceGroup", false),
                       new GridColumnRepresentative("Tax", "GridTax", false),
                       new GridColumnRepresentative("Shipping", "GridShipping", false),
                       new GridColumnRepresentative("Payment", "GridPayment", false),
                       new GridColumnRepresentative("Terms", "GridTerms", false),
                       new GridColumnRepresentative("CreditLimit", "GridCreditLimit", false),
                       new GridColumnRepresentative("DiscountRentalMaterial", "GridDiscountRentalMaterial", false),
                       new GridColumnRepresentative("DiscountSaleMaterial", "GridDiscountSaleMaterial", false),
                       new GridColumnRepresentative("DiscountConsumables", "GridDiscountConsumables", false),
                       new GridColumnRepresentative("DiscountStaff", "GridDiscountStaff", false),
                       new GridColumnRepresentative("DiscountTransport", "GridDiscountTransport", false),
                       new GridColumnRepresentative("Accounting", "GridAccounting", false),
                       new GridColumnRepresentative("BankCode", "GridBankCode", false),
                       new GridColumnRepresentative("BankName", "GridBankName", false),
                       new GridColumnRepresentative("BankAccountNumber", "GridBankAccountNumber", false),
                       new GridColumnRepresentative("BankIBAN", "GridBankIBAN", false),
                       new GridColumnRepresentative("BankBIC", "GridBankBIC", false),
                       new GridColumnRepresentative("BankAccountHolder", "GridBankAccountHolder", false),
                       new GridColumnRepresentative("BankStreet", "GridBankStreet", false),
                       new GridColumnRepresentative("BankZipcode", "GridBankZipcode", false),
                       new GridColumnRepresentative("BankCity", "GridBankCity", false),
                       new GridColumnRepresentative("BankPayPal", "GridBankPayPal", false),
                       new GridColumnRepresentative("BankCode2", "GridBankCode2", false),
                       new GridColumnRepresentative("BankName2", "GridBankName2", false),
                       new GridColumnRepresentative("BankAccountNumber2", "GridBankAccountNumber2", false),
                       new GridColumnRepresentative("BankIBAN2", "GridBankIBAN2", false),
                       new GridColumnRepresentative("BankBIC2", "GridBankBIC2", false),
                       new GridColumnRepresentative("BankAccountHolder2", "GridBankAccountHolder2", false),
                       new GridColumnRepresentative("BankStreet2", "GridBankStreet2", false),
                       new GridColumnRepresentative("BankZipcode2", "GridBankZipcode2", false),
                       new GridColumnRepresentative("BankCity2", "GridBankCity2", false),
                       new GridColumnRepresentative("BankPayPal2", "GridBankPayPal2", false),
                       new GridColumnRepresentative("AccountNumber", "GridAccountNumber", false),
                       new GridColumnRepresentative("PersonVariation", "GridPersonVariation", false),
                       new GridColumnRepresentative("PersonType", "GridPersonType", false),
                       new GridColumnRepresentative("HireStatus", "GridHireStatus", false),
                       new GridColumnRepresentative("SensitiveDataColumn", "GridSensitiveData", false),
                       new GridColumnRepresentative("Created", "GridCreated", false),
                       new GridColumnRepresentative("Changed", "GridChanged", false),
                       new GridColumnRepresentative("IsArchived", "GridIsArchived", true, true, 1),
                       new GridColumnRepresentative("Created", "GridCreated", longDateFormat, false, 1),
                       new GridColumnRepresentative("Changed", "GridChanged", longDateFormat, false, 1)
                   };
        }

        #endregion
    }
}
