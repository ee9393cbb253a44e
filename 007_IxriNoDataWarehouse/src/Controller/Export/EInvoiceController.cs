/*
 * Converts between the program's invoice processes and ZUGFeRD/XRechnung XML, in both directions.
 * GenerateZUGFeRDXml builds an InvoiceDescriptor from a Process and its buyer, seller, positions,
 * tax groups and totals, then saves it as version 2.3 XML with the XRechnung profile.
 * ConvertPdfaToIncomingInvoice takes the first attachment of a PDF, writes it to a temp file and
 * passes that path to LoadZUGFeRDXml. LoadZUGFeRDXml fills the given Process with header data, a
 * deduplicated supplier, positions, notices and a due date. The private Get helpers match
 * currency, country and unit values by name in both directions, falling back to a default when
 * nothing matches.
 */
using IxriNo.DataWarehouse.Controller.Export.PDF;
using IxriNo.DataWarehouse.Controller.Export.RTF;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using s2industries.ZUGFeRD;
using System;
using System.IO;
using System.Linq;
namespace IxriNo.DataWarehouse.Controller.Export
{
    /// <summary>
    /// Stateless holder of static conversion methods; every value comes from the arguments, the
    /// DataCollection passed in or DataCollection.CurrentInstance.
    /// </summary>
    public class EInvoiceController
    {
        /// <summary>
        /// Writes the e-invoice for process to xmlFileName. The process is loaded first because
        /// almost every later step reads its person, client, positions and precalculated totals.
        /// Nothing is returned; the file on disk is the only result.
        /// </summary>
        public static void GenerateZUGFeRDXml(DataCollection dataCollection, string xmlFileName, Process process)
        {
            // Constant 1 is passed for every trade line next to the unit code; the real quantity
            // of each line is computed per position as amountNative.
            var amount = 1;
            process.Load();
            // The reference order number below is taken from the root process. When the lookup
            // yields null, the process itself serves as its own root.
            var rootProcess = DataCollection.CurrentInstance.Processes[process.RootProcessHashcode];
            if (rootProcess == null)
            {
                rootProcess = process;
            }
            // Buyer country is resolved once here and reused in SetBuyer; the seller country is
            // resolved inline later.
            var countryCodes = GetZUGFeRDCountry(process.Person.Country);
            var currency = GetZUGFeRDCurrency(process.Currency);
            // Currency falls back in two steps: the process currency, then the settings default,
            // then EUR. The descriptor therefore never gets Undefined.
            if (currency == CurrencyCodes.Undefined)
            {
                currency = GetZUGFeRDCurrency(dataCollection.IxriNoSettings.DefaultCurrency);
            }
            if (currency == CurrencyCodes.Undefined)
            {
                currency = CurrencyCodes.EUR;
            }

            // The invoice date is the process date, or the creation time when no date is set.
            var invoiceDescriptor = InvoiceDescriptor.CreateInvoice(process.Identifier, process.Date ?? process.Created, currency);
            // Cancellation flips the document type. Example: a non-cancelled Invoice or a
            // cancelled CreditNote becomes an Invoice, while a cancelled Invoice becomes a
            // CreditNote. Variations in neither list keep the type that CreateInvoice set.
            if ((!process.IsCancelled && process.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CancelledCreditNote))
                || (process.IsCancelled && process.ProcessVariation.In(ProcessVariation.CreditNote, ProcessVariation.CancelledInvoice)))
            {
                invoiceDescriptor.Type = InvoiceType.Invoice;
            }
            else if ((!process.IsCancelled && process.ProcessVariation.In(ProcessVariation.CreditNote, ProcessVariation.CancelledInvoice)
                || (process.IsCancelled && process.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CancelledCreditNote))))
            {
                invoiceDescriptor.Type = InvoiceType.CreditNote;
            }
            // Only direct debit gets a specific payment means code; every other payment is written
            // as not defined.
            if (process.Payment.DirectDebit)
            {
                invoiceDescriptor?.SetPaymentMeans(PaymentMeansTypeCodes.SEPADirectDebit);
            }
            else
            {
                invoiceDescriptor?.SetPaymentMeans(PaymentMeansTypeCodes.Instrumentnotdefined);
            }
            // A delivery date takes precedence. A billing period is set only without one, and only
            // when at least one of the two working days is known, so one end may be null.
            if (process.DeliveryDate != null)
            {
                invoiceDescriptor.ActualDeliveryDate = process.DeliveryDate;
            }
            else
            {
                if (process.FirstWorkingDay != null || process.LastWorkingDay != null)
                {
                    invoiceDescriptor.SetBillingPeriod(process.FirstWorkingDay, process.LastWorkingDay);
                }
            }

            invoiceDescriptor.AddNote(process.EventName);

            // The person is fetched again from the data collection by source hashcode so that
            // LeitwegId can be read. It may be null, which is why every later use goes through ?.
            var person = dataCollection.GetPerson(process.Person.SourceHashcode, true);

            //Nicht entfernen! Technische Referenz Bundesbehörden
            //https://www.conghub.io/964e2f6d-f357-4451-b2f5-ec2fb4f19045/Dokument/3571/community/en/latest/docs/zugferd-b2g-technical-reference/
            invoiceDescriptor.ReferenceOrderNo = string.IsNullOrEmpty(rootProcess.ExternalIdentifier) ? (string.IsNullOrEmpty(person?.LeitwegId) ? "999" : person?.LeitwegId) : rootProcess.ExternalIdentifier;

            // A fixed business process identifier written into every generated invoice.
            invoiceDescriptor.BusinessProcess = "urn:fdc:peppol.eu:2017:poacc:billing:01:1.0";

            // Control characters are stripped from the buyer fields because they come from free
            // user input; the seller fields below are passed unchanged.
            invoiceDescriptor.SetBuyer(process.Person.Name.RemoveControlCharacters(), process.Person.Zipcode.RemoveControlCharacters(), process.Person.City.RemoveControlCharacters(), process.Person.Street.RemoveControlCharacters(), countryCodes, process.Person.CustomerNumber);

            invoiceDescriptor.SetBuyerContact(process.Person.FirstnameLastname.RemoveControlCharacters(), string.Empty, process.Person.Email.RemoveControlCharacters(), process.Person.Tel.RemoveControlCharacters(), process.Person.Fax.RemoveControlCharacters());
            // Only one buyer electronic address is set. LeitwegId wins over the VAT number, and
            // with neither present no address is written.
            if (!string.IsNullOrEmpty(person?.LeitwegId))
            {
                invoiceDescriptor.SetBuyerElectronicAddress(person.LeitwegId, ElectronicAddressSchemeIdentifiers.OpenPeppolISO6523ActorIDcodelist);
            }
            else if (!string.IsNullOrEmpty(process.Person.VAT))
            {
                invoiceDescriptor.SetBuyerElectronicAddress(process.Person.VAT, ElectronicAddressSchemeIdentifiers.GerVatPartNo);
            }
            // Both buyer IBANs are normalized before use. A null or blank IBAN stays as it is, and
            // the emptiness checks below still treat it as absent.
            var bankIbanNormalized = NormalizeIban(process.Person.BankIBAN);
            var bankIbanNormalized2 = NormalizeIban(process.Person.BankIBAN2);
            if (!string.IsNullOrEmpty(process.Person.VAT))
            {
                invoiceDescriptor.AddBuyerTaxRegistration(process.Person.VAT, TaxRegistrationSchemeID.VA);
            }
            // A debtor account is added only when at least one of its five fields is non-empty, so
            // an unused first or second account set produces no empty entry.
            if (!string.IsNullOrEmpty(bankIbanNormalized) || !string.IsNullOrEmpty(process.Person.BankBIC) || !string.IsNullOrEmpty(process.Person.BankAccountNumber) || !string.IsNullOrEmpty(process.Person.BankCode) || !string.IsNullOrEmpty(process.Person.BankName))
            {
                invoiceDescriptor.AddDebitorFinancialAccount(bankIbanNormalized, process.Person.BankBIC, process.Person.BankAccountNumber, process.Person.BankCode, process.Person.BankName);
            }

            if (!string.IsNullOrEmpty(bankIbanNormalized2) || !string.IsNullOrEmpty(process.Person.BankBIC2) || !string.IsNullOrEmpty(process.Person.BankAccountNumber2) || !string.IsNullOrEmpty(process.Person.BankCode2) || !string.IsNullOrEmpty(process.Person.BankName2))
            {
                invoiceDescriptor.AddDebitorFinancialAccount(bankIbanNormalized2, process.Person.BankBIC2, process.Person.BankAccountNumber2, process.Person.BankCode2, process.Person.BankName2);
            }
            // A creditor account needs the client IBAN. BIC and bank name alone are not written,
            // and the account name is the client company.
            if (!string.IsNullOrEmpty(process.Client.BankIBAN))
            {
                var iban = NormalizeIban(process.Client.BankIBAN);
                invoiceDescriptor.AddCreditorFinancialAccount(iban, process.Client.BankBIC, bankName: process.Client.BankName, financialAccountName: process.Client.Company);
            }

            invoiceDescriptor.SetSeller(process.Client.Company, process.Client.ZipCode, process.Client.City, process.Client.Street, GetZUGFeRDCountry(process.Client.Country), process.Client.RegisterId);
            invoiceDescriptor.SetSellerContact(process.Client.Company, string.Empty, process.Client.Email, process.Client.Tel, process.Client.Fax);
            if (!string.IsNullOrEmpty(process.Client?.VAT))
            {
                invoiceDescriptor.SetSellerElectronicAddress(process.Client.VAT, ElectronicAddressSchemeIdentifiers.GerVatPartNo);
            }
            invoiceDescriptor.AddSellerTaxRegistration(process.Client.VAT, TaxRegistrationSchemeID.VA);

            // Helper positions are dropped and the rest are written in Pos order. Only charge-type
            // positions that are effectively charged and not optional become priced lines, Text
            // positions become comment lines, and every other type is skipped.
            foreach (var position in process.Positions.Where(p => !p.IsHelperPosition).OrderBy(p => p.Pos).ToList())
            {
                if (position.PositionType.In(PositionType.Article,
                    PositionType.DownPayment, PositionType.Fee, PositionType.ProjectFee, PositionType.SupplyArticle, PositionType.DeviceMovementRental) && position.IsChargedEffective && !position.OptionalPosition)
                {
                    // Billed quantity is the charged amount scaled by the day factor. Example: 3
                    // charged at day factor 2 bills 6.
                    var amountNative = position.ChargedAmount * position.DayFactor;
                    if (position.ConsiderInTotalCalculation)
                    {
                        // Gross-presented prices go through
                        // Position.CalculateSinglePriceTaxOpposite before being written as the
                        // unit price; net prices pass straight through. The line total is the
                        // position's TotalNet.
                        var tradeLineItem = invoiceDescriptor.AddTradeLineItem(
                            position.Name,
                            position.PricePresentation == PricePresentation.Gross ? Position.CalculateSinglePriceTaxOpposite(position.SinglePrice, position.PricePresentation, position.Tax) : position.SinglePrice,
                            position.InfoTranslated,
                            QuantityCodes.ZZZ,
                            amount,
                            null,
                            amountNative,
                            position.TotalNet,
                            TaxTypes.VAT,
                            TaxCategoryCodes.S,
                            position.Tax.Value,
                            position.Comment);
                        // Line discounts only apply to positive quantities. A positive discount is
                        // written as an allowance of Subtotal minus SubtotalDiscounted. Example:
                        // subtotal 100 discounted to 90 at 10 percent gives an allowance of 10.
                        if (position.Discount > 0 && amountNative > 0)
                        {
                            tradeLineItem.AddSpecifiedTradeAllowanceCharge(true, currency, position.Subtotal, position.Subtotal - position.SubtotalDiscounted, position.Discount, string.Empty, AllowanceReasonCodes.Discount);
                        }
                        // A negative discount is a surcharge, so the flag is false and the amount
                        // is flipped to stay positive. Example: subtotal 100 and discounted 110
                        // give a charge of 10 with percentage -10.
                        if (position.Discount < 0 && amountNative > 0)
                        {
                            tradeLineItem.AddSpecifiedTradeAllowanceCharge(false, currency, position.Subtotal, position.SubtotalDiscounted - position.Subtotal, position.Discount, string.Empty, AllowanceReasonCodes.Discount);
                        }
                    }
                    else
                    {
                        // Positions kept out of the total calculation still appear with their
                        // quantity and tax rate, but with zero unit price and zero line total, so
                        // they add nothing to the sums.
                        invoiceDescriptor.AddTradeLineItem(position.Name,
                        0.0m,
                        position.InfoTranslated,
                        QuantityCodes.ZZZ,
                        amount,
                        null,
                        amountNative,
                        0.0m,
                        TaxTypes.VAT,
                        TaxCategoryCodes.S,
                        position.Tax.Value,
                        position.Comment);
                    }
                }
                else if (position.PositionType == PositionType.Text)
                {
                    invoiceDescriptor.AddTradeLineCommentItem(position.Name);
                }
            }

            // One tax entry per tax group. Each gets its basis and tax amount after the
            // process-wide discount, with the group key's rate. The grouping runs over all
            // positions, not over the filtered list above.
            foreach (var taxPositions in IxriNoRtfPlaceholderExporter.GetPositionsGroupedByTaxes(process.Positions))
            {
                invoiceDescriptor.AddApplicableTradeTax(Process.CalculateSubtotalDiscounted(taxPositions.ToList(), process.ProcessDiscount), taxPositions.Key.Value, Process.CalculateTaxValue(taxPositions.ToList(), process.ProcessDiscount), TaxTypes.VAT, TaxCategoryCodes.S);
            }

            // Line total is the discounted subtotal before the process discount. The allowance
            // total is the gap to the precalculated subtotal. Example: 200 and 180 give an
            // allowance total of 20, and nothing is recorded as prepaid, so the payable amount
            // equals the grand total.
            var subtotalDiscounted = Process.CalculateSubtotalDiscounted(process.Positions);
            invoiceDescriptor.SetTotals(
                   lineTotalAmount: subtotalDiscounted,
                   chargeTotalAmount: null,
                   allowanceTotalAmount: subtotalDiscounted - process.SubtotalDiscountedPrecalculated,
                   taxBasisAmount: process.SubtotalDiscountedPrecalculated,
                   taxTotalAmount: process.TaxValuePrecalculated,
                   grandTotalAmount: process.TotalPrecalculated,
                   totalPrepaidAmount: 0.0m,
                   duePayableAmount: process.TotalPrecalculated);

            // The process discount is added as one document-level allowance, a percentage of the
            // line total. Example: 200 at 5 percent gives 10, taxed at the process tax rate.
            if (process.ProcessDiscount > 0)
            {
                invoiceDescriptor.AddTradeAllowanceCharge(true, subtotalDiscounted, currency, subtotalDiscounted * (process.ProcessDiscount / 100m), string.Empty, TaxTypes.VAT, TaxCategoryCodes.S, process.Tax.Value);
            }

            // The payment's string form is used as the terms text, with the process due date.
            invoiceDescriptor.AddTradePaymentTerms(process.Payment.ToString(), process.InvoiceDueDate);
            invoiceDescriptor.Save(xmlFileName, ZUGFeRDVersion.Version23, Profile.XRechnung);
        }

        /// <summary>
        /// Strips spaces, tabs and line breaks and upper-cases the rest. Example: "ab12 34\n"
        /// becomes "AB1234". Null, empty or whitespace-only input is returned as it came.
        /// </summary>
        public static string NormalizeIban(string iban)
        {
            if (string.IsNullOrWhiteSpace(iban)) return iban;
            return iban
                .Replace(" ", "")
                .Replace("\t", "")
                .Replace("\n", "")
                .Replace("\r", "")
                .ToUpperInvariant();
        }

        /// <summary>
        /// Linear search over the enum names, case-insensitive, against the currency's Value. A
        /// null currency or an unmatched value yields Undefined, which the caller replaces.
        /// </summary>
        private static CurrencyCodes GetZUGFeRDCurrency(Currency currency)
        {
            CurrencyCodes result = CurrencyCodes.Undefined;
            foreach (var code in (CurrencyCodes[])Enum.GetValues(typeof(CurrencyCodes)))
            {
                if (string.Equals(currency?.Value, code.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    result = code;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Same search as the currency lookup, matching the country's IsoCode to CountryCodes
        /// names. A null country or an unknown code gives Undefined.
        /// </summary>
        private static CountryCodes GetZUGFeRDCountry(Country country)
        {
            CountryCodes result = CountryCodes.Undefined;
            foreach (var code in (CountryCodes[])Enum.GetValues(typeof(CountryCodes)))
            {
                if (string.Equals(country?.IsoCode, code.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    result = code;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Imports an incoming invoice from a PDF carrying an embedded XML attachment. Returns true
        /// only when an attachment was found and loaded without an exception. Any failure,
        /// including one rethrown by LoadZUGFeRDXml, is logged and returns false.
        /// </summary>
        public static bool ConvertPdfaToIncomingInvoice(DataCollection dataCollection, Document pdfWithAttachment, Process process, bool lightImport)
        {
            bool result = false;
            try
            {
                if (pdfWithAttachment != null)
                {
                    var attachments = PdfController.GetAttachments(pdfWithAttachment.GetTempFile());
                    if (attachments != null && attachments.Count > 0)
                    {
                        // Only the first attachment is read; any others are ignored.
                        var invoice = attachments.First().Content;
                        // A leading or trailing byte order mark, zero-width space or line break is
                        // trimmed from both ends of the attachment text before it is written for
                        // loading.
                        invoice = invoice.Trim(new char[] { '\uFEFF', '\u200B', '\r', '\n' });
                        var path = TempFileController.GetTempFileName();
                        File.WriteAllText(path, invoice, System.Text.Encoding.UTF8);
                        // The PDF is attached as the receipt document before parsing. It therefore
                        // stays set even if loading fails afterwards.
                        process.ReceiptDocument = pdfWithAttachment;
                        LoadZUGFeRDXml(dataCollection, path, process, lightImport);
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            return result;
        }

        /// <summary>
        /// Fills process from the XML file and returns the same instance. A missing file returns it
        /// untouched. Parse or mapping errors are logged with the path and rethrown. With
        /// lightImport only header fields, currency and payment terms are taken; supplier,
        /// positions, service charges and notes are skipped.
        /// </summary>
        public static Process LoadZUGFeRDXml(DataCollection dataCollection, string xmlFilePath, Process process, bool lightImport)
        {
            if (File.Exists(xmlFilePath))
            {
                try
                {
                    InvoiceDescriptor invoice = InvoiceDescriptor.Load(xmlFilePath);
                    // Currency falls back to the settings default when the invoice currency has no
                    // match.
                    process.DeliveryDate = invoice.ActualDeliveryDate;
                    process.ReceiptNumber = invoice.InvoiceNo;
                    process.ReceiptDate = invoice.InvoiceDate;
                    process.Currency = GetIxrinoCurrency(dataCollection, invoice.Currency);
                    // The event name is the order reference when there is one, otherwise the
                    // invoice number.
                    if (string.IsNullOrEmpty(invoice.ReferenceOrderNo))
                    {
                        process.EventName = invoice.InvoiceNo;
                    }
                    else
                    {
                        process.EventName = invoice.ReferenceOrderNo;
                    }
                    // A supplier is built from the seller data and then checked against existing
                    // persons. Only when no duplicate is found is it typed as a company supplier,
                    // added to the collection and stored; otherwise the first match is used.
                    var supplier = new Supplier();
                    if (invoice.Seller != null && !lightImport)
                    {
                        supplier.Company = invoice.Seller.Name;
                        supplier.Zipcode = invoice.Seller.Postcode;
                        supplier.City = invoice.Seller.City;
                        supplier.Street = invoice.Seller.Street;
                        supplier.Country = GetIxrinoCountry(dataCollection, invoice.Seller.Country);
                        supplier.Name2 = invoice.Seller.ContactName;
                        supplier.CustomerNumber = invoice.Seller?.ID?.ID;
                        if (invoice.SellerContact != null)
                        {
                            supplier.Lastname = invoice.SellerContact.Name;
                            supplier.Email = invoice.SellerContact.EmailAddress;
                            supplier.Fax = invoice.SellerContact.FaxNo;
                            supplier.Tel = invoice.SellerContact.PhoneNo;
                        }
                        if (invoice.CreditorBankAccounts != null && invoice.CreditorBankAccounts.Count > 0)
                        {
                            supplier.BankName = invoice.CreditorBankAccounts[0].BankName;
                            supplier.BankCode = invoice.CreditorBankAccounts[0].Bankleitzahl;
                            supplier.BankAccountNumber = invoice.CreditorBankAccounts[0].ID;
                            supplier.BankBIC = invoice.CreditorBankAccounts[0].BIC;
                            supplier.BankIBAN = invoice.CreditorBankAccounts[0].IBAN;
                            // With a second creditor account present, its values fill the second
                            // account fields, so both of the first two accounts are kept.
                            if (invoice.CreditorBankAccounts != null && invoice.CreditorBankAccounts.Count > 1)
                            {
                                supplier.BankName2 = invoice.CreditorBankAccounts[1].BankName;
                                supplier.BankCode2 = invoice.CreditorBankAccounts[1].Bankleitzahl;
                                supplier.BankAccountNumber2 = invoice.CreditorBankAccounts[1].ID;
                                supplier.BankBIC2 = invoice.CreditorBankAccounts[1].BIC;
                                supplier.BankIBAN2 = invoice.CreditorBankAccounts[1].IBAN;
                            }
                        }
                        // Only the VAT-scheme registration supplies the supplier VAT number; other
                        // schemes are ignored.
                        if (invoice.SellerTaxRegistration != null)
                        {
                            var vatTaxRegistration = invoice.SellerTaxRegistration.FirstOrDefault(reg => reg.SchemeID == TaxRegistrationSchemeID.VA);
                            if (vatTaxRegistration != null)
                            {
                                supplier.VAT = vatTaxRegistration.No;
                            }
                        }
                        var existing = DeduplicationController.PersonDeduplication(dataCollection, supplier);
                        if (existing.Count == 0)
                        {
                            supplier.PersonType = PersonType.Supplier;
                            supplier.PersonVariation = PersonVariation.Company;
                            supplier.IsLoaded = true;
                            dataCollection.PersonSupplier.Add(supplier);
                            StoringProcessor.HandleStorable(supplier);
                        }
                        else
                        {
                            supplier = existing.FirstOrDefault() as Supplier;
                        }
                        process.SetPerson(supplier);
                    }
                    if (invoice.TradeLineItems != null && !lightImport)
                    {
                        int lineIndex = 1;
                        // Lines are sorted by their line id and renumbered from 1 in that order,
                        // so Pos is always consecutive whatever ids the file uses.
                        foreach (TradeLineItem item in invoice.TradeLineItems.OrderBy(tli => tli.AssociatedDocument.LineID).ToList())
                        {
                            Position position = new Position()
                            {
                                IsLoaded = true,
                                PositionType = PositionType.Article,
                                Name = item.Name?.Trim(),
                                Pos = lineIndex++,
                                Currency = process.Currency,
                                PricePresentation = PricePresentation.Net,
                                SinglePrice = item.NetUnitPrice ?? 0.0m
                            };
                            // Positions default to net prices. A zero net price with a positive
                            // gross price switches to gross. A missing net price is not equal to
                            // zero, so it stays net at 0.
                            if (item.NetUnitPrice == 0.0m)
                            {
                                if (item.GrossUnitPrice > 0.0m)
                                {
                                    position.PricePresentation = PricePresentation.Gross;
                                    position.SinglePrice = item.GrossUnitPrice ?? 0.0m;
                                }
                            }
                            // Unit codes are mapped by GetIxrinoUnit; unknown codes become pieces.
                            position.Unit = GetIxrinoUnit(item.UnitCode);
                            position.ChargedAmount = item.BilledQuantity;
                            position.DeliveryDate = item.ActualDeliveryDate;
                            position.Info = item.Description;
                            position.ManufacturerName = item.SellerAssignedID;
                            // Every imported position gets the same translated tax name; only the
                            // rate comes from the line.
                            position.Tax.Name = dataCollection.GetTranslation("ExampleDataSetTaxName");
                            position.Tax.Value = item.TaxPercent;
                            position.ArticleNumber = item.BuyerAssignedID;
                            position.ManufacturerName = item.SellerAssignedID;
                            position.Process = process;
                            process.Positions.Add(position);
                        }
                    }
                    // The positions built here are added to the process.
                    if (invoice.ServiceCharges != null && !lightImport)
                    {
                        // Service charges become article positions with the charge amount as
                        // price. Unlike trade lines they get no Pos, unit or quantity here.
                        foreach (ServiceCharge serviceCharge in invoice.ServiceCharges)
                        {
                            Position position = new Position()
                            {
                                PositionType = PositionType.Article,
                                Name = serviceCharge.Description,
                                SinglePrice = serviceCharge.Amount,
                            };
                            position.Tax.Name = dataCollection.GetTranslation("ExampleDataSetTaxName");
                            position.Tax.Value = serviceCharge.Tax.Percent;
                            position.Process = process;
                            process.Positions.Add(position);
                        }
                    }
                    if (invoice.Notes != null && !lightImport)
                    {
                        // Each invoice note becomes a notice owned by the process through its
                        // hashcode.
                        foreach (Note note in invoice.Notes)
                        {
                            Notice notice = new Notice()
                            {
                                IsLoaded = true,
                                OwnerHashcode = process.Hashcode,
                                OwnerType = OwnerType.Process,
                                Text = note.Content,
                            };
                            process.Notices.Add(notice);
                        }
                    }
                    // Only the first payment terms entry is read. Without a receipt date the
                    // process date is used as the reference. The due date is copied to the process
                    // only when both it and a reference date are known.
                    var paymentTerms = invoice.GetTradePaymentTerms().FirstOrDefault();
                    if (paymentTerms != null)
                    {
                        var date = process.ReceiptDate ?? process.Date;
                        var paymentValue = new Payment()
                        {
                            Name = paymentTerms.Description
                        };
                        if (date != null && paymentTerms.DueDate != null)
                        {
                            paymentValue.Value = (date.Value.Date - paymentTerms.DueDate.Value.Date).Days;
                            process.InvoiceDueDateOverwritten = paymentTerms.DueDate.Value.Date;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The path is logged before rethrowing so the failing file can be found; the
                    // caller decides how to recover.
                    ex.Log(xmlFilePath);
                    throw;
                }
            }
            return process;
        }

        /// <summary>
        /// Reverse of the currency lookup: the enum name is matched case-insensitively to each
        /// known currency's Value. Example: EUR matches a currency whose Value is "eur". No match
        /// gives the settings default currency.
        /// </summary>
        private static Currency GetIxrinoCurrency(DataCollection dataCollection, CurrencyCodes currency)
        {
            Currency result = dataCollection.IxriNoSettings.DefaultCurrency;
            foreach (var value in Currency.GetCurrencies())
            {
                if (string.Equals(currency.ToString(), value.Value, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = value;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Matches the enum name to each known country's IsoCode and falls back to the settings
        /// default country.
        /// </summary>
        private static Country GetIxrinoCountry(DataCollection dataCollection, CountryCodes country)
        {
            Country result = dataCollection.IxriNoSettings.DefaultCountry;
            foreach (var value in Country.GetCountries())
            {
                if (string.Equals(country.ToString(), value.IsoCode, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = value;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Maps a quantity code to the program's unit. Several codes collapse to Piece, and the
        /// default also gives Piece. Hour and HUR map differently: Hour becomes WorkUnit and HUR
        /// becomes Hour. E48, HAR and MON also become WorkUnit.
        /// </summary>
        public static Unit GetIxrinoUnit(QuantityCodes quantityCode)
        {
            Unit result;
            switch (quantityCode)
            {
                case QuantityCodes.C62:
                    result = Unit.Piece;
                    break;
                case QuantityCodes.EA:
                    result = Unit.Piece;
                    break;
                case QuantityCodes.Hour:
                    result = Unit.WorkUnit;
                    break;
                case QuantityCodes.ZZZ:
                    result = Unit.Piece;
                    break;
                case QuantityCodes.HUR:
                    result = Unit.Hour;
                    break;
                case QuantityCodes.KGM:
                    result = Unit.Kilogram;
                    break;
                case QuantityCodes.KMT:
                    result = Unit.Kilometer;
                    break;
                case QuantityCodes.MTR:
                    result = Unit.Meter;
                    break;
                case QuantityCodes.LS:
                    result = Unit.Flatrate;
                    break;
                case QuantityCodes.LTR:
                    result = Unit.Liter;
                    break;
                case QuantityCodes.MIN:
                    result = Unit.Minute;
                    break;
                case QuantityCodes.MMK:
                    result = Unit.SquareMillimeter;
                    break;
                case QuantityCodes.MMT:
                    result = Unit.Millimeter;
                    break;
                case QuantityCodes.MTK:
                    result = Unit.SquareMeter;
                    break;
                case QuantityCodes.MTQ:
                    result = Unit.CubicMeter;
                    break;
                case QuantityCodes.Piece:
                    result = Unit.Piece;
                    break;
                case QuantityCodes.H87:
                    result = Unit.Piece;
                    break;
                case QuantityCodes.P1:
                    result = Unit.Piece;
                    break;
                case QuantityCodes.SET:
                    result = Unit.Set;
                    break;
                case QuantityCodes.TNE:
                    result = Unit.Ton;
                    break;
                case QuantityCodes.E48:
                    result = Unit.WorkUnit;
                    break;
                case QuantityCodes.HAR:
                    result = Unit.WorkUnit;
                    break;
                case QuantityCodes.MON:
                    result = Unit.WorkUnit;
                    break;
                case QuantityCodes.SEC:
                    result = Unit.Second;
                    break;
                default:
                    result = Unit.Piece;
                    break;
            };
            return result;
        }
    }
}
