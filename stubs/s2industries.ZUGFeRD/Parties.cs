// Stand-in for s2industries.ZUGFeRD: parties, contacts, accounts, tax registrations and the other parts of an invoice.
using System;

namespace s2industries.ZUGFeRD
{
    public class GlobalID
    {
        public GlobalID(string id)
        {
            ID = id;
        }

        public string ID { get; set; }
    }

    public class Party
    {
        public GlobalID ID { get; set; }
        public string Name { get; set; }
        public string ContactName { get; set; }
        public string Postcode { get; set; }
        public string City { get; set; }
        public string Street { get; set; }
        public CountryCodes Country { get; set; }
    }

    public class Contact
    {
        public string Name { get; set; }
        public string OrgUnit { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNo { get; set; }
        public string FaxNo { get; set; }
    }

    public class ElectronicAddress
    {
        public string Address { get; set; }
        public ElectronicAddressSchemeIdentifiers ElectronicAddressSchemeID { get; set; }
    }

    public class TaxRegistration
    {
        public string No { get; set; }
        public TaxRegistrationSchemeID SchemeID { get; set; }
    }

    public class BankAccount
    {
        public string IBAN { get; set; }
        public string BIC { get; set; }
        public string ID { get; set; }
        public string Bankleitzahl { get; set; }
        public string BankName { get; set; }
        public string Name { get; set; }
    }

    public class Note
    {
        public Note(string content)
        {
            Content = content;
        }

        public string Content { get; set; }
    }

    public class Tax
    {
        public decimal BasisAmount { get; set; }
        public decimal Percent { get; set; }
        public decimal TaxAmount { get; set; }
        public TaxTypes TypeCode { get; set; }
        public TaxCategoryCodes CategoryCode { get; set; }
    }

    public class ServiceCharge
    {
        public string Description { get; set; }
        public decimal Amount { get; set; }
        public Tax Tax { get; set; } = new Tax();
    }

    public class TradeAllowanceCharge
    {
        public bool ChargeIndicator { get; set; }
        public CurrencyCodes Currency { get; set; }
        public decimal? BasisAmount { get; set; }
        public decimal ActualAmount { get; set; }
        public decimal? ChargePercentage { get; set; }
        public string Reason { get; set; }
        public AllowanceReasonCodes ReasonCode { get; set; }
        public Tax Tax { get; set; }
    }

    public class PaymentTerms
    {
        public string Description { get; set; }
        public DateTime? DueDate { get; set; }
    }

    public class AssociatedDocument
    {
        public AssociatedDocument(string lineID)
        {
            LineID = lineID;
        }

        public string LineID { get; set; }
        public string Comment { get; set; }
    }
}
