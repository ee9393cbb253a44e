/*
 * Builds fixed lists of GridColumnRepresentative entries for ConfigurationHandler, one private
 * static factory for each kind of record: customers, suppliers, person users and crew, plus
 * several lookups that have only a name. Every call allocates a new List filled with newly
 * constructed entries, so the methods share no state and can be called in any order. Each entry
 * pairs a field string with a key string that starts with "Grid", and may add a bool; three
 * flag-like fields add a further false and 1. The long lists repeat one common block of fields and
 * differ only in a leading Company entry, the key used for CustomerNumber, and extra StaticPrice
 * or HireStatus entries.
 */
using System.Collections.Generic;

namespace CyraRex.DataWarehouse.Config
{
    public partial class ConfigurationHandler
    {
        /// <summary>
        /// Returns 65 entries. The first six (Company through City) use the two-argument
        /// constructor, so their third setting is whatever that overload chooses. Every other entry
        /// passes false explicitly. PhoneIsBlocked, AdvertisingAllowed and Block instead pass true,
        /// false, 1, and they are the only entries here with more than three arguments. The key is
        /// "Grid" plus the field string for every entry in this list, for example "Tel2" gives
        /// "GridTel2". GetSupplierColumns and the crew lists do not keep that pattern throughout,
        /// so code that matches a field to its key should not assume it.
        /// </summary>
        private static List<GridColumnRepresentative> GetCustomerColumns(string shortDateFormat, string numberFormat)
        {
            // The initializer runs on every call, so each caller gets its own list and its own
            // entry objects. Adding, removing or reordering entries in one returned list does not
            // affect later calls. The order written here is the order of the list: index 0 is
            // Company and index 64 is BankPayPal2. The two bank blocks of ten entries each fill
            // indexes 45 to 54 and 55 to 64.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Company", "GridCompany"),
                new GridColumnRepresentative("Firstname", "GridFirstname"),
                new GridColumnRepresentative("Lastname", "GridLastname"),
                new GridColumnRepresentative("Tel", "GridTel"),
                new GridColumnRepresentative("Email", "GridEmail"),
                new GridColumnRepresentative("City", "GridCity"),
                new GridColumnRepresentative("Name", "GridName", false),
                new GridColumnRepresentative("Name2", "GridName2", false),
                new GridColumnRepresentative("Street", "GridStreet", false),
                new GridColumnRepresentative("Zipcode", "GridZipcode", false),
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
                new GridColumnRepresentative("CustomerNumber", "GridCustomerNumber", false),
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
                new GridColumnRepresentative("BankPayPal2", "GridBankPayPal2", false)
            };
        }

        /// <summary>
        /// Returns the same 65 entries as GetCustomerColumns, in the same order and with the same
        /// arguments, including CustomerNumber keyed as "GridCustomerNumber". The two methods are
        /// separate literals. A field added to or changed in one list has to be copied into the
        /// other by hand, or the two will drift apart.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortCustomerColumns(string shortDateFormat, string numberFormat)
        {
            // A new list on every call, like the other factories, so a caller that trims or
            // reorders it for its own use leaves the next call's result untouched. Company is at
            // index 0, the unflagged first block ends at City (index 5), and the last element is
            // BankPayPal2.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Company", "GridCompany"),
                new GridColumnRepresentative("Firstname", "GridFirstname"),
                new GridColumnRepresentative("Lastname", "GridLastname"),
                new GridColumnRepresentative("Tel", "GridTel"),
                new GridColumnRepresentative("Email", "GridEmail"),
                new GridColumnRepresentative("City", "GridCity"),
                new GridColumnRepresentative("Name", "GridName", false),
                new GridColumnRepresentative("Name2", "GridName2", false),
                new GridColumnRepresentative("Street", "GridStreet", false),
                new GridColumnRepresentative("Zipcode", "GridZipcode", false),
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
                new GridColumnRepresentative("CustomerNumber", "GridCustomerNumber", false),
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
                new GridColumnRepresentative("BankPayPal2", "GridBankPayPal2", false)
            };
        }

        /// <summary>
        /// Returns 65 entries that match GetCustomerColumns position for position with one
        /// exception. The entry for the field string "CustomerNumber" carries the key
        /// "GridSupplierNumber" instead of "GridCustomerNumber". The field string stays
        /// "CustomerNumber", so code that looks entries up by field string still finds it under
        /// that name, while code that looks up by key must use "GridSupplierNumber". Company is
        /// still the first entry and uses the two-argument constructor, like the next five.
        /// </summary>
        private static List<GridColumnRepresentative> GetSupplierColumns(string shortDateFormat, string numberFormat)
        {
            // Built anew on each call. The three entries with the trailing true, false, 1
            // arguments (PhoneIsBlocked, AdvertisingAllowed, Block) keep the same positions as in
            // the customer lists: indexes 18, 29 and 31.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Company", "GridCompany"),
                new GridColumnRepresentative("Firstname", "GridFirstname"),
                new GridColumnRepresentative("Lastname", "GridLastname"),
                new GridColumnRepresentative("Tel", "GridTel"),
                new GridColumnRepresentative("Email", "GridEmail"),
                new GridColumnRepresentative("City", "GridCity"),
                new GridColumnRepresentative("Name", "GridName", false),
                new GridColumnRepresentative("Name2", "GridName2", false),
                new GridColumnRepresentative("Street", "GridStreet", false),
                new GridColumnRepresentative("Zipcode", "GridZipcode", false),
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
                new GridColumnRepresentative("BankPayPal2", "GridBankPayPal2", false)
            };
        }

        /// <summary>
        /// Returns two entries, both using the two-argument constructor. The second field string is
        /// dotted, "PersonType.DisplayName", and its key "GridType" is not "Grid" plus that string.
        /// This is one more case where the key cannot be derived from the field string.
        /// </summary>
        private static List<GridColumnRepresentative> GetPersonGroupColumns(string shortDateFormat, string numberFormat)
        {
            // The comma after the last element is allowed in a C# collection initializer and adds
            // nothing. The list holds exactly two entries: Name at index 0 and
            // PersonType.DisplayName at index 1.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("PersonType.DisplayName", "GridType"),
            };
        }

        /// <summary>
        /// Returns a single entry pairing the field string "Name" with "GridName" through the
        /// two-argument constructor. GetSalutationColumns, GetReportColumns, GetSkillColumns and
        /// GetStatusColumns build lists with identical content, each as its own literal.
        /// </summary>
        private static List<GridColumnRepresentative> GetTitleColumns(string shortDateFormat, string numberFormat)
        {
            // A one-element list created on each call. The trailing comma leaves the count at one.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName"),
            };
        }

        /// <summary>
        /// Returns 64 entries: the customer block without Company, so the list starts at Firstname.
        /// Only the first five entries (Firstname through City) use the two-argument constructor.
        /// The "CustomerNumber" field string is keyed "GridCrewNumber", the same key the two crew
        /// lists use. Apart from that key and the missing Company entry, every entry and its
        /// arguments match GetCustomerColumns in the same order.
        /// </summary>
        private static List<GridColumnRepresentative> GetPersonUserColumns(string shortDateFormat, string numberFormat)
        {
            // Each call yields a fresh list. Because Company is absent, every shared entry sits
            // one index lower than in the customer lists: PhoneIsBlocked is at index 17 here
            // instead of 18, and BankPayPal2 is at 63 instead of 64.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Firstname", "GridFirstname"),
                new GridColumnRepresentative("Lastname", "GridLastname"),
                new GridColumnRepresentative("Tel", "GridTel"),
                new GridColumnRepresentative("Email", "GridEmail"),
                new GridColumnRepresentative("City", "GridCity"),
                new GridColumnRepresentative("Name", "GridName", false),
                new GridColumnRepresentative("Name2", "GridName2", false),
                new GridColumnRepresentative("Street", "GridStreet", false),
                new GridColumnRepresentative("Zipcode", "GridZipcode", false),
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
                new GridColumnRepresentative("BankPayPal2", "GridBankPayPal2", false)
            };
        }

        /// <summary>
        /// Returns one entry, "Name" keyed "GridName", through the two-argument constructor. Its
        /// content matches GetTitleColumns, but a change to one does not carry over to the other.
        /// </summary>
        private static List<GridColumnRepresentative> GetSalutationColumns(string shortDateFormat, string numberFormat)
        {
            // A new single-element list each time. The trailing comma does not add an element.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName"),
            };
        }

        /// <summary>
        /// Returns the same one-entry "Name"/"GridName" list as the other name-only factories. This
        /// is a separate literal, so any extra entry has to be added here.
        /// </summary>
        private static List<GridColumnRepresentative> GetReportColumns(string shortDateFormat, string numberFormat)
        {
            // Allocated per call, so a caller may add to the returned list without affecting other
            // callers.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName"),
            };
        }

        /// <summary>
        /// Returns 66 entries: GetPersonUserColumns' 64 plus two more. StaticPrice is inserted at
        /// index 5, straight after City, with the key "GridTelDayRate" and false as its third
        /// argument. HireStatus is appended as the last element (index 65), also with false. Every
        /// other entry keeps its person-user arguments, including "CustomerNumber" keyed
        /// "GridCrewNumber". Because of the insertion, each shared entry after City sits one index
        /// higher than in GetPersonUserColumns; for example Name moves from 5 to 6.
        /// </summary>
        private static List<GridColumnRepresentative> GetCrewColumns(string shortDateFormat, string numberFormat)
        {
            // Built anew on each call. The first five entries use the two-argument constructor.
            // StaticPrice is the first entry that passes an explicit false, ahead of Name.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Firstname", "GridFirstname"),
                new GridColumnRepresentative("Lastname", "GridLastname"),
                new GridColumnRepresentative("Tel", "GridTel"),
                new GridColumnRepresentative("Email", "GridEmail"),
                new GridColumnRepresentative("City", "GridCity"),
                new GridColumnRepresentative("StaticPrice", "GridTelDayRate", false),
                new GridColumnRepresentative("Name", "GridName", false),
                new GridColumnRepresentative("Name2", "GridName2", false),
                new GridColumnRepresentative("Street", "GridStreet", false),
                new GridColumnRepresentative("Zipcode", "GridZipcode", false),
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
                new GridColumnRepresentative("HireStatus", "GridHireStatus", false)
            };
        }

        /// <summary>
        /// Returns 65 entries. It matches GetCrewColumns up to BankPayPal2 with two differences:
        /// the StaticPrice entry's key is "GridDayRate" rather than "GridTelDayRate", and there is
        /// no HireStatus entry at the end. Its last element is BankPayPal2 at index 64, where
        /// GetCrewColumns continues to index 65.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortCrewColumns(string shortDateFormat, string numberFormat)
        {
            // A fresh list on every call. StaticPrice still sits at index 5, so index positions up
            // to 64 line up with GetCrewColumns.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Firstname", "GridFirstname"),
                new GridColumnRepresentative("Lastname", "GridLastname"),
                new GridColumnRepresentative("Tel", "GridTel"),
                new GridColumnRepresentative("Email", "GridEmail"),
                new GridColumnRepresentative("City", "GridCity"),
                new GridColumnRepresentative("StaticPrice", "GridDayRate", false),
                new GridColumnRepresentative("Name", "GridName", false),
                new GridColumnRepresentative("Name2", "GridName2", false),
                new GridColumnRepresentative("Street", "GridStreet", false),
                new GridColumnRepresentative("Zipcode", "GridZipcode", false),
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
                new GridColumnRepresentative("BankPayPal2", "GridBankPayPal2", false)
            };
        }

        /// <summary>
        /// Returns one entry, "Name" keyed "GridName", with the two-argument constructor, matching
        /// the other name-only factories in this class.
        /// </summary>
        private static List<GridColumnRepresentative> GetSkillColumns(string shortDateFormat, string numberFormat)
        {
            // Allocated per call. The single element is at index 0, and the trailing comma is
            // ignored.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName"),
            };
        }

        /// <summary>
        /// Returns one entry, "Name" keyed "GridName", built the same way as GetSkillColumns and
        /// the other single-name lists.
        /// </summary>
        private static List<GridColumnRepresentative> GetStatusColumns(string shortDateFormat, string numberFormat)
        {
            // A new one-element list each time, so callers never share an instance with each
            // other.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName"),
            };
        }
    }
}
