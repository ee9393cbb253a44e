// Stand-in for s2industries.ZUGFeRD: reads a UN/CEFACT Cross Industry Invoice (ZUGFeRD 2.x, Factur-X, XRechnung CII) into an InvoiceDescriptor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace s2industries.ZUGFeRD
{
    internal static class InvoiceDescriptorReader
    {
        public static InvoiceDescriptor Load(Stream stream)
        {
            XElement root = XDocument.Load(stream).Root;
            // Only a CrossIndustryInvoice root is read in this stub, and any other root throws
            // NotSupportedException. The library's Load also reads ZUGFeRD 1.x documents, whose
            // root is CrossIndustryDocument, and UBL invoices.
            if (root == null || root.Name.LocalName != "CrossIndustryInvoice")
            {
                throw new NotSupportedException("Only Cross Industry Invoice (CII) documents can be read; the root element is " + root?.Name.LocalName + ".");
            }

            var descriptor = new InvoiceDescriptor();
            XElement document = Child(root, "ExchangedDocument");
            XElement transaction = Child(root, "SupplyChainTradeTransaction");
            XElement agreement = Child(transaction, "ApplicableHeaderTradeAgreement");
            XElement delivery = Child(transaction, "ApplicableHeaderTradeDelivery");
            XElement settlement = Child(transaction, "ApplicableHeaderTradeSettlement");

            descriptor.BusinessProcess = Text(root, "ExchangedDocumentContext", "BusinessProcessSpecifiedDocumentContextParameter", "ID");
            descriptor.InvoiceNo = Text(document, "ID");
            descriptor.InvoiceDate = Date(Child(document, "IssueDateTime"));
            descriptor.Type = ParseEnum<InvoiceType>(Text(document, "TypeCode"));
            foreach (var note in Children(document, "IncludedNote"))
            {
                descriptor.Notes.Add(new Note(Text(note, "Content")));
            }

            descriptor.ReferenceOrderNo = Text(agreement, "BuyerReference") ?? Text(agreement, "BuyerOrderReferencedDocument", "IssuerAssignedID");
            descriptor.Seller = ReadParty(Child(agreement, "SellerTradeParty"));
            descriptor.SellerContact = ReadContact(Child(agreement, "SellerTradeParty", "DefinedTradeContact"));
            descriptor.SellerTaxRegistration.AddRange(ReadTaxRegistrations(Child(agreement, "SellerTradeParty")));
            descriptor.Buyer = ReadParty(Child(agreement, "BuyerTradeParty"));
            descriptor.BuyerContact = ReadContact(Child(agreement, "BuyerTradeParty", "DefinedTradeContact"));
            descriptor.BuyerTaxRegistration.AddRange(ReadTaxRegistrations(Child(agreement, "BuyerTradeParty")));

            descriptor.ActualDeliveryDate = Date(Child(delivery, "ActualDeliverySupplyChainEvent", "OccurrenceDateTime"));

            descriptor.Currency = ParseEnum<CurrencyCodes>(Text(settlement, "InvoiceCurrencyCode"));
            foreach (var means in Children(settlement, "SpecifiedTradeSettlementPaymentMeans"))
            {
                descriptor.PaymentMeansTypeCode = ParseEnum<PaymentMeansTypeCodes>(Text(means, "TypeCode"));
                XElement institution = Child(means, "PayeeSpecifiedCreditorFinancialInstitution");
                foreach (var account in Children(means, "PayeePartyCreditorFinancialAccount"))
                {
                    descriptor.CreditorBankAccounts.Add(new BankAccount
                    {
                        IBAN = Text(account, "IBANID"),
                        Name = Text(account, "AccountName"),
                        ID = Text(account, "ProprietaryID"),
                        BIC = Text(institution, "BICID"),
                        Bankleitzahl = Text(institution, "GermanBankleitzahlID"),
                        BankName = Text(institution, "Name"),
                    });
                }
                foreach (var account in Children(means, "PayerPartyDebtorFinancialAccount"))
                {
                    descriptor.DebitorBankAccounts.Add(new BankAccount { IBAN = Text(account, "IBANID"), ID = Text(account, "ProprietaryID") });
                }
            }
            foreach (var tax in Children(settlement, "ApplicableTradeTax"))
            {
                descriptor.Taxes.Add(ReadTax(tax));
            }
            XElement period = Child(settlement, "BillingSpecifiedPeriod");
            descriptor.BillingPeriodStart = Date(Child(period, "StartDateTime"));
            descriptor.BillingPeriodEnd = Date(Child(period, "EndDateTime"));
            foreach (var charge in Children(settlement, "SpecifiedTradeAllowanceCharge"))
            {
                var allowanceCharge = ReadAllowanceCharge(charge, descriptor.Currency);
                allowanceCharge.Tax = ReadTax(Child(charge, "CategoryTradeTax"));
                descriptor.TradeAllowanceCharges.Add(allowanceCharge);
            }
            foreach (var serviceCharge in Children(settlement, "SpecifiedLogisticsServiceCharge"))
            {
                descriptor.ServiceCharges.Add(new ServiceCharge
                {
                    Description = Text(serviceCharge, "Description"),
                    Amount = Decimal(Text(serviceCharge, "AppliedAmount")) ?? 0m,
                    Tax = ReadTax(Child(serviceCharge, "AppliedTradeTax")),
                });
            }
            foreach (var terms in Children(settlement, "SpecifiedTradePaymentTerms"))
            {
                descriptor.AddTradePaymentTerms(Text(terms, "Description"), Date(Child(terms, "DueDateDateTime")));
            }
            XElement totals = Child(settlement, "SpecifiedTradeSettlementHeaderMonetarySummation");
            descriptor.SetTotals(
                Decimal(Text(totals, "LineTotalAmount")),
                Decimal(Text(totals, "ChargeTotalAmount")),
                Decimal(Text(totals, "AllowanceTotalAmount")),
                Decimal(Text(totals, "TaxBasisTotalAmount")),
                Decimal(Text(totals, "TaxTotalAmount")),
                Decimal(Text(totals, "GrandTotalAmount")),
                Decimal(Text(totals, "TotalPrepaidAmount")),
                Decimal(Text(totals, "DuePayableAmount")));

            foreach (var line in Children(transaction, "IncludedSupplyChainTradeLineItem"))
            {
                descriptor.TradeLineItems.Add(ReadLine(line, descriptor.Currency));
            }
            return descriptor;
        }

        private static TradeLineItem ReadLine(XElement line, CurrencyCodes currency)
        {
            XElement billed = Child(line, "SpecifiedLineTradeDelivery", "BilledQuantity");
            XElement netBasis = Child(line, "SpecifiedLineTradeAgreement", "NetPriceProductTradePrice", "BasisQuantity");
            var item = new TradeLineItem(Text(line, "AssociatedDocumentLineDocument", "LineID"))
            {
                Name = Text(line, "SpecifiedTradeProduct", "Name"),
                Description = Text(line, "SpecifiedTradeProduct", "Description"),
                SellerAssignedID = Text(line, "SpecifiedTradeProduct", "SellerAssignedID"),
                BuyerAssignedID = Text(line, "SpecifiedTradeProduct", "BuyerAssignedID"),
                GrossUnitPrice = Decimal(Text(line, "SpecifiedLineTradeAgreement", "GrossPriceProductTradePrice", "ChargeAmount")),
                NetUnitPrice = Decimal(Text(line, "SpecifiedLineTradeAgreement", "NetPriceProductTradePrice", "ChargeAmount")),
                UnitQuantity = Decimal(netBasis?.Value),
                BilledQuantity = Decimal(billed?.Value) ?? 0m,
                UnitCode = ParseUnit((string)billed?.Attribute("unitCode")),
                ActualDeliveryDate = Date(Child(line, "SpecifiedLineTradeDelivery", "ActualDeliverySupplyChainEvent", "OccurrenceDateTime")),
                LineTotalAmount = Decimal(Text(line, "SpecifiedLineTradeSettlement", "SpecifiedTradeSettlementLineMonetarySummation", "LineTotalAmount")),
            };
            item.AssociatedDocument.Comment = Text(line, "AssociatedDocumentLineDocument", "IncludedNote", "Content");
            Tax tax = ReadTax(Child(line, "SpecifiedLineTradeSettlement", "ApplicableTradeTax"));
            item.TaxType = tax.TypeCode;
            item.TaxCategoryCode = tax.CategoryCode;
            item.TaxPercent = tax.Percent;
            foreach (var charge in Children(Child(line, "SpecifiedLineTradeSettlement"), "SpecifiedTradeAllowanceCharge"))
            {
                item.SpecifiedTradeAllowanceCharges.Add(ReadAllowanceCharge(charge, currency));
            }
            return item;
        }

        private static Party ReadParty(XElement party)
        {
            if (party == null)
            {
                return null;
            }
            XElement address = Child(party, "PostalTradeAddress");
            string lineOne = Text(address, "LineOne");
            string lineTwo = Text(address, "LineTwo");
            string id = Text(party, "ID");
            return new Party
            {
                ID = id == null ? null : new GlobalID(id),
                Name = Text(party, "Name"),
                Postcode = Text(address, "PostcodeCode"),
                City = Text(address, "CityName"),
                Street = lineTwo ?? lineOne,
                ContactName = lineTwo == null ? null : lineOne,
                Country = ParseEnum<CountryCodes>(Text(address, "CountryID")),
            };
        }

        private static Contact ReadContact(XElement contact)
        {
            if (contact == null)
            {
                return null;
            }
            return new Contact
            {
                Name = Text(contact, "PersonName"),
                OrgUnit = Text(contact, "DepartmentName"),
                PhoneNo = Text(contact, "TelephoneUniversalCommunication", "CompleteNumber"),
                FaxNo = Text(contact, "FaxUniversalCommunication", "CompleteNumber"),
                EmailAddress = Text(contact, "EmailURIUniversalCommunication", "URIID"),
            };
        }

        private static IEnumerable<TaxRegistration> ReadTaxRegistrations(XElement party)
        {
            return Children(party, "SpecifiedTaxRegistration")
                .Select(r => Child(r, "ID"))
                .Where(id => id != null)
                .Select(id => new TaxRegistration { No = id.Value.Trim(), SchemeID = ParseEnum<TaxRegistrationSchemeID>((string)id.Attribute("schemeID")) })
                .ToList();
        }

        private static Tax ReadTax(XElement tax)
        {
            return new Tax
            {
                TaxAmount = Decimal(Text(tax, "CalculatedAmount")) ?? 0m,
                BasisAmount = Decimal(Text(tax, "BasisAmount")) ?? 0m,
                TypeCode = ParseEnum<TaxTypes>(Text(tax, "TypeCode")),
                CategoryCode = ParseEnum<TaxCategoryCodes>(Text(tax, "CategoryCode")),
                Percent = Decimal(Text(tax, "RateApplicablePercent")) ?? 0m,
            };
        }

        private static TradeAllowanceCharge ReadAllowanceCharge(XElement charge, CurrencyCodes currency)
        {
            return new TradeAllowanceCharge
            {
                ChargeIndicator = string.Equals(Text(charge, "ChargeIndicator", "Indicator"), "true", StringComparison.OrdinalIgnoreCase),
                Currency = currency,
                ChargePercentage = Decimal(Text(charge, "CalculationPercent")),
                BasisAmount = Decimal(Text(charge, "BasisAmount")),
                ActualAmount = Decimal(Text(charge, "ActualAmount")) ?? 0m,
                ReasonCode = ParseEnum<AllowanceReasonCodes>(Text(charge, "ReasonCode")),
                Reason = Text(charge, "Reason"),
            };
        }

        private static QuantityCodes ParseUnit(string code)
        {
            return ParseEnum<QuantityCodes>(code);
        }

        /// <summary>Matches a code by member name, or by number for numeric code lists; unknown codes give the default member.</summary>
        private static T ParseEnum<T>(string code) where T : struct, Enum
        {
            if (string.IsNullOrWhiteSpace(code))
            {
                return default(T);
            }
            code = code.Trim();
            if (int.TryParse(code, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number))
            {
                return Enum.IsDefined(typeof(T), number) ? (T)Enum.ToObject(typeof(T), number) : default(T);
            }
            return Enum.TryParse(code, false, out T value) && Enum.IsDefined(typeof(T), value) ? value : default(T);
        }

        private static DateTime? Date(XElement dateTime)
        {
            string text = Text(dateTime, "DateTimeString");
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            string format = (string)Child(dateTime, "DateTimeString").Attribute("format");
            switch (format)
            {
                case "610":
                    return DateTime.ParseExact(text, "yyyyMM", CultureInfo.InvariantCulture);
                case "616":
                    return ISOWeek.ToDateTime(int.Parse(text.Substring(0, 4), CultureInfo.InvariantCulture), int.Parse(text.Substring(4), CultureInfo.InvariantCulture), DayOfWeek.Monday);
                default:
                    return DateTime.ParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture);
            }
        }

        private static decimal? Decimal(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            return decimal.Parse(text.Trim(), NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture);
        }

        private static XElement Child(XElement element, params string[] path)
        {
            foreach (string name in path)
            {
                element = element?.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            }
            return element;
        }

        private static IEnumerable<XElement> Children(XElement element, string name)
        {
            return element == null ? Enumerable.Empty<XElement>() : element.Elements().Where(e => e.Name.LocalName == name);
        }

        private static string Text(XElement element, params string[] path)
        {
            string value = Child(element, path)?.Value;
            return string.IsNullOrEmpty(value) ? null : value.Trim();
        }
    }
}
