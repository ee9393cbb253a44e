// Stand-in for s2industries.ZUGFeRD: the invoice as built by the caller, saved to and loaded from CII XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace s2industries.ZUGFeRD
{
    public class InvoiceDescriptor
    {
        public string InvoiceNo { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public InvoiceType Type { get; set; } = InvoiceType.Invoice;
        public CurrencyCodes Currency { get; set; }
        public string ReferenceOrderNo { get; set; }
        public string BusinessProcess { get; set; }
        public DateTime? ActualDeliveryDate { get; set; }
        public DateTime? BillingPeriodStart { get; set; }
        public DateTime? BillingPeriodEnd { get; set; }
        public PaymentMeansTypeCodes PaymentMeansTypeCode { get; set; }

        public Party Buyer { get; set; }
        public Contact BuyerContact { get; set; }
        public ElectronicAddress BuyerElectronicAddress { get; set; }
        public List<TaxRegistration> BuyerTaxRegistration { get; } = new List<TaxRegistration>();

        public Party Seller { get; set; }
        public Contact SellerContact { get; set; }
        public ElectronicAddress SellerElectronicAddress { get; set; }
        public List<TaxRegistration> SellerTaxRegistration { get; } = new List<TaxRegistration>();

        public List<BankAccount> CreditorBankAccounts { get; } = new List<BankAccount>();
        public List<BankAccount> DebitorBankAccounts { get; } = new List<BankAccount>();

        public List<Note> Notes { get; } = new List<Note>();
        public List<TradeLineItem> TradeLineItems { get; } = new List<TradeLineItem>();
        public List<Tax> Taxes { get; } = new List<Tax>();
        public List<ServiceCharge> ServiceCharges { get; } = new List<ServiceCharge>();
        public List<TradeAllowanceCharge> TradeAllowanceCharges { get; } = new List<TradeAllowanceCharge>();
        internal List<PaymentTerms> PaymentTerms { get; } = new List<PaymentTerms>();

        public decimal? LineTotalAmount { get; set; }
        public decimal? ChargeTotalAmount { get; set; }
        public decimal? AllowanceTotalAmount { get; set; }
        public decimal? TaxBasisAmount { get; set; }
        public decimal? TaxTotalAmount { get; set; }
        public decimal? GrandTotalAmount { get; set; }
        public decimal? TotalPrepaidAmount { get; set; }
        public decimal? DuePayableAmount { get; set; }

        public static InvoiceDescriptor CreateInvoice(string invoiceNo, DateTime invoiceDate, CurrencyCodes currency)
        {
            return new InvoiceDescriptor
            {
                InvoiceNo = invoiceNo,
                InvoiceDate = invoiceDate,
                Currency = currency,
            };
        }

        public static InvoiceDescriptor Load(string filename)
        {
            using (var stream = File.OpenRead(filename))
            {
                return InvoiceDescriptorReader.Load(stream);
            }
        }

        public void SetPaymentMeans(PaymentMeansTypeCodes paymentCode)
        {
            PaymentMeansTypeCode = paymentCode;
        }

        public void SetBillingPeriod(DateTime? billingPeriodStart, DateTime? billingPeriodEnd)
        {
            BillingPeriodStart = billingPeriodStart;
            BillingPeriodEnd = billingPeriodEnd;
        }

        public void AddNote(string note)
        {
            Notes.Add(new Note(note));
        }

        public void SetBuyer(string name, string postcode, string city, string street, CountryCodes country, string id)
        {
            Buyer = CreateParty(name, postcode, city, street, country, id);
        }

        public void SetSeller(string name, string postcode, string city, string street, CountryCodes country, string id)
        {
            Seller = CreateParty(name, postcode, city, street, country, id);
        }

        public void SetBuyerContact(string name, string orgunit, string emailAddress, string phoneno, string faxno)
        {
            BuyerContact = new Contact { Name = name, OrgUnit = orgunit, EmailAddress = emailAddress, PhoneNo = phoneno, FaxNo = faxno };
        }

        public void SetSellerContact(string name, string orgunit, string emailAddress, string phoneno, string faxno)
        {
            SellerContact = new Contact { Name = name, OrgUnit = orgunit, EmailAddress = emailAddress, PhoneNo = phoneno, FaxNo = faxno };
        }

        public void SetBuyerElectronicAddress(string address, ElectronicAddressSchemeIdentifiers electronicAddressSchemeID)
        {
            BuyerElectronicAddress = new ElectronicAddress { Address = address, ElectronicAddressSchemeID = electronicAddressSchemeID };
        }

        public void SetSellerElectronicAddress(string address, ElectronicAddressSchemeIdentifiers electronicAddressSchemeID)
        {
            SellerElectronicAddress = new ElectronicAddress { Address = address, ElectronicAddressSchemeID = electronicAddressSchemeID };
        }

        public void AddBuyerTaxRegistration(string no, TaxRegistrationSchemeID schemeID)
        {
            BuyerTaxRegistration.Add(new TaxRegistration { No = no, SchemeID = schemeID });
        }

        public void AddSellerTaxRegistration(string no, TaxRegistrationSchemeID schemeID)
        {
            SellerTaxRegistration.Add(new TaxRegistration { No = no, SchemeID = schemeID });
        }

        public void AddDebitorFinancialAccount(string iban, string bic, string id = null, string bankleitzahl = null, string bankName = null)
        {
            DebitorBankAccounts.Add(new BankAccount { IBAN = iban, BIC = bic, ID = id, Bankleitzahl = bankleitzahl, BankName = bankName });
        }

        public void AddCreditorFinancialAccount(string iban, string bic, string id = null, string bankleitzahl = null, string bankName = null, string financialAccountName = null)
        {
            CreditorBankAccounts.Add(new BankAccount { IBAN = iban, BIC = bic, ID = id, Bankleitzahl = bankleitzahl, BankName = bankName, Name = financialAccountName });
        }

        /// <summary>Adds a line with the next line number (1, 2, ...).</summary>
        public TradeLineItem AddTradeLineItem(string name, decimal? netUnitPrice, string description, QuantityCodes unitCode, decimal? unitQuantity, decimal? grossUnitPrice, decimal billedQuantity, decimal lineTotalAmount, TaxTypes taxType, TaxCategoryCodes categoryCode, decimal taxPercent, string comment)
        {
            var item = new TradeLineItem(NextLineID())
            {
                Name = name,
                NetUnitPrice = netUnitPrice,
                Description = description,
                UnitCode = unitCode,
                UnitQuantity = unitQuantity,
                GrossUnitPrice = grossUnitPrice,
                BilledQuantity = billedQuantity,
                LineTotalAmount = lineTotalAmount,
                TaxType = taxType,
                TaxCategoryCode = categoryCode,
                TaxPercent = taxPercent,
            };
            item.AssociatedDocument.Comment = comment;
            TradeLineItems.Add(item);
            return item;
        }

        /// <summary>A text-only line: a comment with no quantity and no amount.</summary>
        public TradeLineItem AddTradeLineCommentItem(string comment)
        {
            var item = new TradeLineItem(NextLineID())
            {
                Name = comment,
                UnitCode = QuantityCodes.C62,
                BilledQuantity = 0m,
                NetUnitPrice = 0m,
                LineTotalAmount = 0m,
            };
            item.AssociatedDocument.Comment = comment;
            TradeLineItems.Add(item);
            return item;
        }

        public void AddApplicableTradeTax(decimal basisAmount, decimal percent, decimal taxAmount, TaxTypes typeCode, TaxCategoryCodes categoryCode)
        {
            Taxes.Add(new Tax { BasisAmount = basisAmount, Percent = percent, TaxAmount = taxAmount, TypeCode = typeCode, CategoryCode = categoryCode });
        }

        public void SetTotals(decimal? lineTotalAmount = null, decimal? chargeTotalAmount = null, decimal? allowanceTotalAmount = null, decimal? taxBasisAmount = null, decimal? taxTotalAmount = null, decimal? grandTotalAmount = null, decimal? totalPrepaidAmount = null, decimal? duePayableAmount = null)
        {
            LineTotalAmount = lineTotalAmount;
            ChargeTotalAmount = chargeTotalAmount;
            AllowanceTotalAmount = allowanceTotalAmount;
            TaxBasisAmount = taxBasisAmount;
            TaxTotalAmount = taxTotalAmount;
            GrandTotalAmount = grandTotalAmount;
            TotalPrepaidAmount = totalPrepaidAmount;
            DuePayableAmount = duePayableAmount;
        }

        /// <summary>An allowance (isDiscount) or charge on the whole document, taxed at taxPercent.</summary>
        public void AddTradeAllowanceCharge(bool isDiscount, decimal? basisAmount, CurrencyCodes currency, decimal actualAmount, string reason, TaxTypes taxTypeCode, TaxCategoryCodes taxCategoryCode, decimal taxPercent)
        {
            TradeAllowanceCharges.Add(new TradeAllowanceCharge
            {
                ChargeIndicator = !isDiscount,
                BasisAmount = basisAmount,
                Currency = currency,
                ActualAmount = actualAmount,
                Reason = reason,
                ReasonCode = isDiscount ? AllowanceReasonCodes.Discount : AllowanceReasonCodes.Unknown,
                Tax = new Tax { TypeCode = taxTypeCode, CategoryCode = taxCategoryCode, Percent = taxPercent },
            });
        }

        public void AddTradePaymentTerms(string description, DateTime? dueDate = null)
        {
            PaymentTerms.Add(new PaymentTerms { Description = description, DueDate = dueDate });
        }

        public List<PaymentTerms> GetTradePaymentTerms()
        {
            return PaymentTerms.ToList();
        }

        public void Save(string filename, ZUGFeRDVersion version, Profile profile)
        {
            using (var stream = new FileStream(filename, FileMode.Create, FileAccess.Write))
            {
                Save(stream, version, profile);
            }
        }

        /// <summary>
        /// This stub writes only ZUGFeRDVersion.Version23 with Profile.XRechnung and throws
        /// NotSupportedException for any other pair, unlike the library, which also writes its
        /// other versions and profiles.
        /// </summary>
        public void Save(Stream stream, ZUGFeRDVersion version, Profile profile)
        {
            new InvoiceDescriptorWriter(this, version, profile).Write(stream);
        }

        private string NextLineID()
        {
            return (TradeLineItems.Count + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private static Party CreateParty(string name, string postcode, string city, string street, CountryCodes country, string id)
        {
            return new Party
            {
                Name = name,
                Postcode = postcode,
                City = city,
                Street = street,
                Country = country,
                ID = string.IsNullOrEmpty(id) ? null : new GlobalID(id),
            };
        }
    }
}
