// Stand-in for s2industries.ZUGFeRD: writes an invoice as UN/CEFACT Cross Industry Invoice (D16B) in the XRechnung 2.3 profile.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace s2industries.ZUGFeRD
{
    internal class InvoiceDescriptorWriter
    {
        internal const string NsRsm = "urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100";
        internal const string NsRam = "urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100";
        internal const string NsUdt = "urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100";
        internal const string NsQdt = "urn:un:unece:uncefact:data:standard:QualifiedDataType:100";

        private readonly InvoiceDescriptor _descriptor;
        private readonly ZUGFeRDVersion _version;
        private readonly Profile _profile;
        private XmlWriter _writer;

        public InvoiceDescriptorWriter(InvoiceDescriptor descriptor, ZUGFeRDVersion version, Profile profile)
        {
            _descriptor = descriptor;
            _version = version;
            _profile = profile;
        }

        private string GuidelineID
        {
            get
            {
                // This is the only version and profile pair with a guideline ID in this stub, so
                // Write fails before it writes anything for any other pair. The library supplies
                // guideline IDs for its other profiles as well, such as Basic, Comfort and
                // Extended.
                if (_version == ZUGFeRDVersion.Version23 && _profile == Profile.XRechnung)
                {
                    return "urn:cen.eu:en16931:2017#compliant#urn:xoev-de:kosit:standard:xrechnung_2.3";
                }
                throw new NotSupportedException($"Profile {_profile} of version {_version} is not supported.");
            }
        }

        public void Write(Stream stream)
        {
            string guideline = GuidelineID;
            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
            using (_writer = XmlWriter.Create(stream, settings))
            {
                _writer.WriteStartDocument();
                _writer.WriteStartElement("rsm", "CrossIndustryInvoice", NsRsm);
                _writer.WriteAttributeString("xmlns", "qdt", null, NsQdt);
                _writer.WriteAttributeString("xmlns", "ram", null, NsRam);
                _writer.WriteAttributeString("xmlns", "udt", null, NsUdt);

                _writer.WriteStartElement("rsm", "ExchangedDocumentContext", NsRsm);
                if (!string.IsNullOrEmpty(_descriptor.BusinessProcess))
                {
                    Start("BusinessProcessSpecifiedDocumentContextParameter");
                    Element("ID", _descriptor.BusinessProcess);
                    End();
                }
                Start("GuidelineSpecifiedDocumentContextParameter");
                Element("ID", guideline);
                End();
                _writer.WriteEndElement();

                _writer.WriteStartElement("rsm", "ExchangedDocument", NsRsm);
                Element("ID", _descriptor.InvoiceNo);
                Element("TypeCode", ((int)_descriptor.Type).ToString(CultureInfo.InvariantCulture));
                Date("IssueDateTime", _descriptor.InvoiceDate);
                foreach (var note in _descriptor.Notes.Where(n => !string.IsNullOrEmpty(n.Content)))
                {
                    Start("IncludedNote");
                    Element("Content", note.Content);
                    End();
                }
                _writer.WriteEndElement();

                _writer.WriteStartElement("rsm", "SupplyChainTradeTransaction", NsRsm);
                foreach (var item in _descriptor.TradeLineItems)
                {
                    WriteLine(item);
                }
                WriteAgreement();
                Start("ApplicableHeaderTradeDelivery");
                if (_descriptor.ActualDeliveryDate.HasValue)
                {
                    Start("ActualDeliverySupplyChainEvent");
                    Date("OccurrenceDateTime", _descriptor.ActualDeliveryDate);
                    End();
                }
                End();
                WriteSettlement();
                _writer.WriteEndElement();

                _writer.WriteEndElement();
                _writer.WriteEndDocument();
            }
        }

        private void WriteLine(TradeLineItem item)
        {
            Start("IncludedSupplyChainTradeLineItem");

            Start("AssociatedDocumentLineDocument");
            Element("LineID", item.AssociatedDocument.LineID);
            if (!string.IsNullOrEmpty(item.AssociatedDocument.Comment))
            {
                Start("IncludedNote");
                Element("Content", item.AssociatedDocument.Comment);
                End();
            }
            End();

            Start("SpecifiedTradeProduct");
            OptionalElement("SellerAssignedID", item.SellerAssignedID);
            OptionalElement("BuyerAssignedID", item.BuyerAssignedID);
            Element("Name", item.Name ?? string.Empty);
            OptionalElement("Description", item.Description);
            End();

            Start("SpecifiedLineTradeAgreement");
            if (item.GrossUnitPrice.HasValue)
            {
                Start("GrossPriceProductTradePrice");
                Element("ChargeAmount", UnitPrice(item.GrossUnitPrice.Value));
                Quantity("BasisQuantity", item.UnitQuantity, item.UnitCode);
                End();
            }
            Start("NetPriceProductTradePrice");
            Element("ChargeAmount", UnitPrice(item.NetUnitPrice ?? 0m));
            Quantity("BasisQuantity", item.UnitQuantity, item.UnitCode);
            End();
            End();

            Start("SpecifiedLineTradeDelivery");
            Quantity("BilledQuantity", item.BilledQuantity, item.UnitCode);
            if (item.ActualDeliveryDate.HasValue)
            {
                Start("ActualDeliverySupplyChainEvent");
                Date("OccurrenceDateTime", item.ActualDeliveryDate);
                End();
            }
            End();

            Start("SpecifiedLineTradeSettlement");
            if (item.TaxType != TaxTypes.Unknown)
            {
                Start("ApplicableTradeTax");
                Element("TypeCode", item.TaxType.ToString());
                Element("CategoryCode", item.TaxCategoryCode.ToString());
                Element("RateApplicablePercent", Percent(item.TaxPercent));
                End();
            }
            foreach (var charge in item.SpecifiedTradeAllowanceCharges)
            {
                WriteAllowanceCharge(charge);
            }
            Start("SpecifiedTradeSettlementLineMonetarySummation");
            Element("LineTotalAmount", Amount(item.LineTotalAmount ?? 0m));
            End();
            End();

            End();
        }

        private void WriteAgreement()
        {
            Start("ApplicableHeaderTradeAgreement");
            OptionalElement("BuyerReference", _descriptor.ReferenceOrderNo);
            WriteParty("SellerTradeParty", _descriptor.Seller, _descriptor.SellerContact, _descriptor.SellerElectronicAddress, _descriptor.SellerTaxRegistration);
            WriteParty("BuyerTradeParty", _descriptor.Buyer, _descriptor.BuyerContact, _descriptor.BuyerElectronicAddress, _descriptor.BuyerTaxRegistration);
            End();
        }

        private void WriteParty(string elementName, Party party, Contact contact, ElectronicAddress address, List<TaxRegistration> taxRegistrations)
        {
            if (party == null)
            {
                return;
            }
            Start(elementName);
            OptionalElement("ID", party.ID?.ID);
            Element("Name", party.Name ?? string.Empty);
            if (contact != null)
            {
                Start("DefinedTradeContact");
                OptionalElement("PersonName", contact.Name);
                OptionalElement("DepartmentName", contact.OrgUnit);
                if (!string.IsNullOrEmpty(contact.PhoneNo))
                {
                    Start("TelephoneUniversalCommunication");
                    Element("CompleteNumber", contact.PhoneNo);
                    End();
                }
                if (!string.IsNullOrEmpty(contact.FaxNo))
                {
                    Start("FaxUniversalCommunication");
                    Element("CompleteNumber", contact.FaxNo);
                    End();
                }
                if (!string.IsNullOrEmpty(contact.EmailAddress))
                {
                    Start("EmailURIUniversalCommunication");
                    Element("URIID", contact.EmailAddress);
                    End();
                }
                End();
            }
            Start("PostalTradeAddress");
            OptionalElement("PostcodeCode", party.Postcode);
            if (!string.IsNullOrEmpty(party.ContactName))
            {
                Element("LineOne", party.ContactName);
                OptionalElement("LineTwo", party.Street);
            }
            else
            {
                OptionalElement("LineOne", party.Street);
            }
            OptionalElement("CityName", party.City);
            if (party.Country != CountryCodes.Undefined)
            {
                Element("CountryID", party.Country.ToString());
            }
            End();
            if (address != null && !string.IsNullOrEmpty(address.Address))
            {
                Start("URIUniversalCommunication");
                _writer.WriteStartElement("ram", "URIID", NsRam);
                _writer.WriteAttributeString("schemeID", ((int)address.ElectronicAddressSchemeID).ToString("D4", CultureInfo.InvariantCulture));
                _writer.WriteString(address.Address);
                _writer.WriteEndElement();
                End();
            }
            foreach (var registration in taxRegistrations.Where(r => !string.IsNullOrEmpty(r.No)))
            {
                Start("SpecifiedTaxRegistration");
                _writer.WriteStartElement("ram", "ID", NsRam);
                _writer.WriteAttributeString("schemeID", registration.SchemeID.ToString());
                _writer.WriteString(registration.No);
                _writer.WriteEndElement();
                End();
            }
            End();
        }

        private void WriteSettlement()
        {
            Start("ApplicableHeaderTradeSettlement");
            Element("InvoiceCurrencyCode", _descriptor.Currency.ToString());

            if (_descriptor.PaymentMeansTypeCode != PaymentMeansTypeCodes.Unknown || _descriptor.CreditorBankAccounts.Count > 0 || _descriptor.DebitorBankAccounts.Count > 0)
            {
                Start("SpecifiedTradeSettlementPaymentMeans");
                Element("TypeCode", ((int)_descriptor.PaymentMeansTypeCode).ToString(CultureInfo.InvariantCulture));
                foreach (var account in _descriptor.DebitorBankAccounts.Where(a => !string.IsNullOrEmpty(a.IBAN)))
                {
                    Start("PayerPartyDebtorFinancialAccount");
                    Element("IBANID", account.IBAN);
                    End();
                }
                foreach (var account in _descriptor.CreditorBankAccounts)
                {
                    Start("PayeePartyCreditorFinancialAccount");
                    OptionalElement("IBANID", account.IBAN);
                    OptionalElement("AccountName", account.Name);
                    OptionalElement("ProprietaryID", account.ID);
                    End();
                    if (!string.IsNullOrEmpty(account.BIC))
                    {
                        Start("PayeeSpecifiedCreditorFinancialInstitution");
                        Element("BICID", account.BIC);
                        End();
                    }
                }
                End();
            }

            foreach (var tax in _descriptor.Taxes)
            {
                Start("ApplicableTradeTax");
                Element("CalculatedAmount", Amount(tax.TaxAmount));
                Element("TypeCode", tax.TypeCode.ToString());
                Element("BasisAmount", Amount(tax.BasisAmount));
                Element("CategoryCode", tax.CategoryCode.ToString());
                Element("RateApplicablePercent", Percent(tax.Percent));
                End();
            }

            if (_descriptor.BillingPeriodStart.HasValue || _descriptor.BillingPeriodEnd.HasValue)
            {
                Start("BillingSpecifiedPeriod");
                if (_descriptor.BillingPeriodStart.HasValue) Date("StartDateTime", _descriptor.BillingPeriodStart);
                if (_descriptor.BillingPeriodEnd.HasValue) Date("EndDateTime", _descriptor.BillingPeriodEnd);
                End();
            }

            foreach (var charge in _descriptor.TradeAllowanceCharges)
            {
                WriteAllowanceCharge(charge);
            }

            foreach (var serviceCharge in _descriptor.ServiceCharges)
            {
                Start("SpecifiedLogisticsServiceCharge");
                Element("Description", serviceCharge.Description ?? string.Empty);
                Element("AppliedAmount", Amount(serviceCharge.Amount));
                Start("AppliedTradeTax");
                Element("TypeCode", serviceCharge.Tax.TypeCode.ToString());
                Element("CategoryCode", serviceCharge.Tax.CategoryCode.ToString());
                Element("RateApplicablePercent", Percent(serviceCharge.Tax.Percent));
                End();
                End();
            }

            foreach (var terms in _descriptor.PaymentTerms)
            {
                Start("SpecifiedTradePaymentTerms");
                OptionalElement("Description", terms.Description);
                if (terms.DueDate.HasValue) Date("DueDateDateTime", terms.DueDate);
                End();
            }

            Start("SpecifiedTradeSettlementHeaderMonetarySummation");
            OptionalAmount("LineTotalAmount", _descriptor.LineTotalAmount);
            OptionalAmount("ChargeTotalAmount", _descriptor.ChargeTotalAmount);
            OptionalAmount("AllowanceTotalAmount", _descriptor.AllowanceTotalAmount);
            OptionalAmount("TaxBasisTotalAmount", _descriptor.TaxBasisAmount);
            if (_descriptor.TaxTotalAmount.HasValue)
            {
                _writer.WriteStartElement("ram", "TaxTotalAmount", NsRam);
                _writer.WriteAttributeString("currencyID", _descriptor.Currency.ToString());
                _writer.WriteString(Amount(_descriptor.TaxTotalAmount.Value));
                _writer.WriteEndElement();
            }
            OptionalAmount("GrandTotalAmount", _descriptor.GrandTotalAmount);
            OptionalAmount("TotalPrepaidAmount", _descriptor.TotalPrepaidAmount);
            OptionalAmount("DuePayableAmount", _descriptor.DuePayableAmount);
            End();

            End();
        }

        private void WriteAllowanceCharge(TradeAllowanceCharge charge)
        {
            Start("SpecifiedTradeAllowanceCharge");
            Start("ChargeIndicator");
            _writer.WriteElementString("udt", "Indicator", NsUdt, charge.ChargeIndicator ? "true" : "false");
            End();
            if (charge.ChargePercentage.HasValue) Element("CalculationPercent", Percent(charge.ChargePercentage.Value));
            OptionalAmount("BasisAmount", charge.BasisAmount);
            Element("ActualAmount", Amount(charge.ActualAmount));
            if (charge.ReasonCode != AllowanceReasonCodes.Unknown) Element("ReasonCode", ((int)charge.ReasonCode).ToString(CultureInfo.InvariantCulture));
            OptionalElement("Reason", charge.Reason);
            if (charge.Tax != null)
            {
                Start("CategoryTradeTax");
                Element("TypeCode", charge.Tax.TypeCode.ToString());
                Element("CategoryCode", charge.Tax.CategoryCode.ToString());
                Element("RateApplicablePercent", Percent(charge.Tax.Percent));
                End();
            }
            End();
        }

        private void Start(string name)
        {
            _writer.WriteStartElement("ram", name, NsRam);
        }

        private void End()
        {
            _writer.WriteEndElement();
        }

        private void Element(string name, string value)
        {
            _writer.WriteElementString("ram", name, NsRam, value ?? string.Empty);
        }

        private void OptionalElement(string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                Element(name, value);
            }
        }

        private void OptionalAmount(string name, decimal? value)
        {
            if (value.HasValue)
            {
                Element(name, Amount(value.Value));
            }
        }

        private void Date(string name, DateTime? value)
        {
            Start(name);
            _writer.WriteStartElement("udt", "DateTimeString", NsUdt);
            _writer.WriteAttributeString("format", "102");
            _writer.WriteString(value?.ToString("yyyyMMdd", CultureInfo.InvariantCulture) ?? string.Empty);
            _writer.WriteEndElement();
            End();
        }

        private void Quantity(string name, decimal? value, QuantityCodes unit)
        {
            _writer.WriteStartElement("ram", name, NsRam);
            _writer.WriteAttributeString("unitCode", UnitCode(unit));
            _writer.WriteString((value ?? 1m).ToString("0.####", CultureInfo.InvariantCulture));
            _writer.WriteEndElement();
        }

        internal static string UnitCode(QuantityCodes unit)
        {
            switch (unit)
            {
                case QuantityCodes.Hour: return "HUR";
                case QuantityCodes.Piece: return "H87";
                case QuantityCodes.Unknown: return "C62";
                default: return unit.ToString();
            }
        }

        private static string Amount(decimal value)
        {
            return Math.Round(value, 2, MidpointRounding.AwayFromZero).ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static string UnitPrice(decimal value)
        {
            return Math.Round(value, 4, MidpointRounding.AwayFromZero).ToString("0.00##", CultureInfo.InvariantCulture);
        }

        private static string Percent(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
