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

        private readonly InvoiceDescriptor _d;
        private readonly ZUGFeRDVersion _version;
        private readonly Profile _profile;
        private XmlWriter _w;

        public InvoiceDescriptorWriter(InvoiceDescriptor descriptor, ZUGFeRDVersion version, Profile profile)
        {
            _d = descriptor;
            _version = version;
            _profile = profile;
        }

        private string GuidelineID
        {
            get
            {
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
            using (_w = XmlWriter.Create(stream, settings))
            {
                _w.WriteStartDocument();
                _w.WriteStartElement("rsm", "CrossIndustryInvoice", NsRsm);
                _w.WriteAttributeString("xmlns", "qdt", null, NsQdt);
                _w.WriteAttributeString("xmlns", "ram", null, NsRam);
                _w.WriteAttributeString("xmlns", "udt", null, NsUdt);

                _w.WriteStartElement("rsm", "ExchangedDocumentContext", NsRsm);
                if (!string.IsNullOrEmpty(_d.BusinessProcess))
                {
                    Start("BusinessProcessSpecifiedDocumentContextParameter");
                    Element("ID", _d.BusinessProcess);
                    End();
                }
                Start("GuidelineSpecifiedDocumentContextParameter");
                Element("ID", guideline);
                End();
                _w.WriteEndElement();

                _w.WriteStartElement("rsm", "ExchangedDocument", NsRsm);
                Element("ID", _d.InvoiceNo);
                Element("TypeCode", ((int)_d.Type).ToString(CultureInfo.InvariantCulture));
                Date("IssueDateTime", _d.InvoiceDate);
                foreach (var note in _d.Notes.Where(n => !string.IsNullOrEmpty(n.Content)))
                {
                    Start("IncludedNote");
                    Element("Content", note.Content);
                    End();
                }
                _w.WriteEndElement();

                _w.WriteStartElement("rsm", "SupplyChainTradeTransaction", NsRsm);
                foreach (var item in _d.TradeLineItems)
                {
                    WriteLine(item);
                }
                WriteAgreement();
                Start("ApplicableHeaderTradeDelivery");
                if (_d.ActualDeliveryDate.HasValue)
                {
                    Start("ActualDeliverySupplyChainEvent");
                    Date("OccurrenceDateTime", _d.ActualDeliveryDate);
                    End();
                }
                End();
                WriteSettlement();
                _w.WriteEndElement();

                _w.WriteEndElement();
                _w.WriteEndDocument();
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
            OptionalElement("BuyerReference", _d.ReferenceOrderNo);
            WriteParty("SellerTradeParty", _d.Seller, _d.SellerContact, _d.SellerElectronicAddress, _d.SellerTaxRegistration);
            WriteParty("BuyerTradeParty", _d.Buyer, _d.BuyerContact, _d.BuyerElectronicAddress, _d.BuyerTaxRegistration);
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
                _w.WriteStartElement("ram", "URIID", NsRam);
                _w.WriteAttributeString("schemeID", ((int)address.ElectronicAddressSchemeID).ToString("D4", CultureInfo.InvariantCulture));
                _w.WriteString(address.Address);
                _w.WriteEndElement();
                End();
            }
            foreach (var registration in taxRegistrations.Where(r => !string.IsNullOrEmpty(r.No)))
            {
                Start("SpecifiedTaxRegistration");
                _w.WriteStartElement("ram", "ID", NsRam);
                _w.WriteAttributeString("schemeID", registration.SchemeID.ToString());
                _w.WriteString(registration.No);
                _w.WriteEndElement();
                End();
            }
            End();
        }

        private void WriteSettlement()
        {
            Start("ApplicableHeaderTradeSettlement");
            Element("InvoiceCurrencyCode", _d.Currency.ToString());

            if (_d.PaymentMeansTypeCode != PaymentMeansTypeCodes.Unknown || _d.CreditorBankAccounts.Count > 0 || _d.DebitorBankAccounts.Count > 0)
            {
                Start("SpecifiedTradeSettlementPaymentMeans");
                Element("TypeCode", ((int)_d.PaymentMeansTypeCode).ToString(CultureInfo.InvariantCulture));
                foreach (var account in _d.DebitorBankAccounts.Where(a => !string.IsNullOrEmpty(a.IBAN)))
                {
                    Start("PayerPartyDebtorFinancialAccount");
                    Element("IBANID", account.IBAN);
                    End();
                }
                foreach (var account in _d.CreditorBankAccounts)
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

            foreach (var tax in _d.Taxes)
            {
                Start("ApplicableTradeTax");
                Element("CalculatedAmount", Amount(tax.TaxAmount));
                Element("TypeCode", tax.TypeCode.ToString());
                Element("BasisAmount", Amount(tax.BasisAmount));
                Element("CategoryCode", tax.CategoryCode.ToString());
                Element("RateApplicablePercent", Percent(tax.Percent));
                End();
            }

            if (_d.BillingPeriodStart.HasValue || _d.BillingPeriodEnd.HasValue)
            {
                Start("BillingSpecifiedPeriod");
                if (_d.BillingPeriodStart.HasValue) Date("StartDateTime", _d.BillingPeriodStart);
                if (_d.BillingPeriodEnd.HasValue) Date("EndDateTime", _d.BillingPeriodEnd);
                End();
            }

            foreach (var charge in _d.TradeAllowanceCharges)
            {
                WriteAllowanceCharge(charge);
            }

            foreach (var serviceCharge in _d.ServiceCharges)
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

            foreach (var terms in _d.PaymentTerms)
            {
                Start("SpecifiedTradePaymentTerms");
                OptionalElement("Description", terms.Description);
                if (terms.DueDate.HasValue) Date("DueDateDateTime", terms.DueDate);
                End();
            }

            Start("SpecifiedTradeSettlementHeaderMonetarySummation");
            OptionalAmount("LineTotalAmount", _d.LineTotalAmount);
            OptionalAmount("ChargeTotalAmount", _d.ChargeTotalAmount);
            OptionalAmount("AllowanceTotalAmount", _d.AllowanceTotalAmount);
            OptionalAmount("TaxBasisTotalAmount", _d.TaxBasisAmount);
            if (_d.TaxTotalAmount.HasValue)
            {
                _w.WriteStartElement("ram", "TaxTotalAmount", NsRam);
                _w.WriteAttributeString("currencyID", _d.Currency.ToString());
                _w.WriteString(Amount(_d.TaxTotalAmount.Value));
                _w.WriteEndElement();
            }
            OptionalAmount("GrandTotalAmount", _d.GrandTotalAmount);
            OptionalAmount("TotalPrepaidAmount", _d.TotalPrepaidAmount);
            OptionalAmount("DuePayableAmount", _d.DuePayableAmount);
            End();

            End();
        }

        private void WriteAllowanceCharge(TradeAllowanceCharge charge)
        {
            Start("SpecifiedTradeAllowanceCharge");
            Start("ChargeIndicator");
            _w.WriteElementString("udt", "Indicator", NsUdt, charge.ChargeIndicator ? "true" : "false");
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
            _w.WriteStartElement("ram", name, NsRam);
        }

        private void End()
        {
            _w.WriteEndElement();
        }

        private void Element(string name, string value)
        {
            _w.WriteElementString("ram", name, NsRam, value ?? string.Empty);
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
            _w.WriteStartElement("udt", "DateTimeString", NsUdt);
            _w.WriteAttributeString("format", "102");
            _w.WriteString(value?.ToString("yyyyMMdd", CultureInfo.InvariantCulture) ?? string.Empty);
            _w.WriteEndElement();
            End();
        }

        private void Quantity(string name, decimal? value, QuantityCodes unit)
        {
            _w.WriteStartElement("ram", name, NsRam);
            _w.WriteAttributeString("unitCode", UnitCode(unit));
            _w.WriteString((value ?? 1m).ToString("0.####", CultureInfo.InvariantCulture));
            _w.WriteEndElement();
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
