using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// Invoices for the payment, dunning and SEPA tests, made the way the program makes them: a signed-in user
    /// of a client with bank data (SignIn), number ranges, a 19 % tax, a selling article and a payment term (what the
    /// settings dialogs store), a customer saved as the person dialog saves it, a confirmation from
    /// ProcessController.CreateDefaultProcess with positions of the article, converted as ProcessUIController.ConvertProcess does.
    /// </summary>
    internal static class DataWarehouseInvoices
    {
        public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        private static PersonUser _user;
        private static Client _client;
        private static ArticleSummary _article;

        /// <summary>
        /// Signs the book-keeping user in for a test (the user's client has the bank data that SEPA files need) and sets
        /// up what the invoices need; Dispose signs the previous user in again.
        /// </summary>
        public static IDisposable SignIn(DataCollection dc)
        {
            var previous = dc.CurrentUser;
            if (_user == null)
            {
                var client = new Client { Company = "Zeltverleih Berger GmbH", BankIBAN = "DE02120300000000202051", BankBIC = "BYLADEM1001", BankSEPAIdentifier = "DE98ZZZ09999999999" };
                Assert.True(StoringProcessor.HandleStorable(client));
                dc.Clients.Add(client);
                var user = new PersonUser { Firstname = "Test", Lastname = "Buchhaltung", DefaultClient = client };
                Assert.True(StoringProcessor.HandleStorable(user));
                dc.PersonUser.Add(user);
                // PersonHandlerClientSelectionUserControl: the user may see the client's processes.
                var personClient = new PersonClient { Client = client, Person = user, IsLoaded = true };
                Assert.True(StoringProcessor.HandleStorable(personClient));
                dc.PersonClients.Add(personClient);
                user.PersonClients.Add(personClient);
                (_user, _client) = (user, client);
            }
            dc.CurrentUser = _user;
            EnsureMasterData(dc);
            return new SignedIn(dc, previous);
        }

        private sealed class SignedIn : IDisposable
        {
            private readonly DataCollection _dc;
            private readonly PersonUser _previous;
            public SignedIn(DataCollection dc, PersonUser previous) => (_dc, _previous) = (dc, previous);
            public void Dispose() => _dc.CurrentUser = _previous;
        }

        private static void EnsureMasterData(DataCollection dc)
        {
            if (dc.IxriNoSettings.DefaultTax == null)
            {
                var tax = new Tax { Value = 19m, TaxKey = "19" };
                Assert.True(StoringProcessor.HandleStorable(tax));
                dc.TaxCollection.Add(tax);
                dc.IxriNoSettings.DefaultTax = tax;
            }
            if (_article == null)
            {
                _article = new ArticleSummary { Name = "Zelt 8 x 12 m", ArticleType = ArticleType.Selling, IsLoaded = true };
                Assert.True(StoringProcessor.HandleStorable(_article));
                dc.ArticleSummaries.Add(_article);
            }
            dc.IxriNoSettings.DefaultCurrency ??= Currency.Eur;
            foreach (var (type, pattern) in new[]
            {
                (GenericNumberTargetType.SellingConfirmation, "AB-$C$"), (GenericNumberTargetType.SellingInvoice, "RE-$C$"),
                (GenericNumberTargetType.SellingReminder, "MA-$C$"), (GenericNumberTargetType.SellingCreditNote, "GS-$C$"), (GenericNumberTargetType.PurchaseInquiry, "BA-$C$"),
                (GenericNumberTargetType.PurchaseIncomingInvoice, "ER-$C$"),
            })
            {
                if (GenericNumberAssignment.GetGenericNumber(dc.GenericNumberAssignments, type, null) == null)
                {
                    var number = new GenericNumber { Name = type.ToString(), Pattern = Unique(pattern + "-") };
                    Assert.True(StoringProcessor.HandleStorable(number));
                    var assignment = new GenericNumberAssignment { GenericNumber = number, TargetType = type };
                    Assert.True(StoringProcessor.HandleStorable(assignment));
                    dc.GenericNumberAssignments.Add(assignment);
                }
            }
        }

        public static Payment NewPaymentTerm(DataCollection dc, int days, bool isCash = false)
        {
            var payment = new Payment { Name = Unique("Zahlung "), Value = days, IsCash = isCash };
            Assert.True(StoringProcessor.HandleStorable(payment));
            dc.PaymentCollection.Add(payment);
            return payment;
        }

        public static Customer NewCustomer(DataCollection dc, bool withMandate = true)
        {
            var customer = new Customer
            {
                Company = Unique("Kunde "), PersonVariation = PersonVariation.Company, AccountNumber = Unique("D"),
                BankIBAN = "DE89370400440532013000", BankBIC = "COBADEFFXXX",
                BankSEPAMandateNumber = withMandate ? Unique("MANDAT-") : null, BankSEPAMandateDate = withMandate ? new DateTime(2024, 1, 15) : null, IsLoaded = true,
            };
            // PersonHandler's Save of a new customer.
            PersonStoringController.Enqueue(dc, EditMode.New, PersonType.Customer, customer);
            Assert.True(customer.IsStored);
            return customer;
        }

        public static Supplier NewSupplier(DataCollection dc)
        {
            var supplier = new Supplier { Company = Unique("Lieferant "), PersonVariation = PersonVariation.Company, AccountNumber = Unique("K"), BankIBAN = "DE75512108001245126199", BankBIC = "SOGEDEFFXXX", IsLoaded = true };
            PersonStoringController.Enqueue(dc, EditMode.New, PersonType.Supplier, supplier);
            Assert.True(supplier.IsStored);
            return supplier;
        }

        /// <summary>An invoice over the given net amounts (19 % tax on top), dated <paramref name="date"/>, payable in <paramref name="days"/>.</summary>
        public static Process NewInvoice(DataCollection dc, Person customer, DateTime date, int days = 14, bool isCash = false, params decimal[] net)
        {
            var source = NewSource(dc, ProcessType.SellingProcess, ProcessVariation.Confirmation, customer, days, isCash, net);
            return Convert(dc, source, ProcessVariation.Invoice, date);
        }

        public static Process NewIncomingInvoice(DataCollection dc, Person supplier, DateTime date, params decimal[] net)
        {
            var source = NewSource(dc, ProcessType.PurchaseProcess, ProcessVariation.Undefined, supplier, 14, false, net);
            var invoice = Convert(dc, source, ProcessVariation.IncomingInvoice, date);
            invoice.ReceiptDate = date;
            Assert.True(StoringProcessor.HandleStorable(invoice));
            return invoice;
        }

        public static Process NewSource(DataCollection dc, ProcessType type, ProcessVariation variation, Person person, int days, bool isCash, params decimal[] net)
        {
            var process = ProcessController.CreateDefaultProcess(dc, type, variation);
            process.SetPerson(person);
            ProcessController.SetAuxiliariesForProcess(dc, type, process.ProcessVariation, process, person);
            process.SetPayment(NewPaymentTerm(dc, days, isCash));
            process.EventName = Unique("Sommerfest ");
            process.PositionsLoaded = true;
            foreach (var value in net)
            {
                // The positions tab: the article chosen once, its position made as ProcessHandler makes it, its price typed over.
                _article.ChargedAmount = 1;
                var position = ProcessController.CreatePositions(dc, process.ProcessType, process.WorkingDays, process.DayFactorType, process.OverwrittenDayFactor, process.Tax, process.PriceGroup,
                    PricePresentation.GetPricePresentation(dc.Configuration, process.IsGrossPrice), process.Date, process.Person, process.Client, process.Currency, process.CurrencyExchangeFactor,
                    process.Person.Discounts, new List<ArticleSummary> { _article }, process.LastPlannedInstallationDate, process.CostCenter, process.CounterCostCenter, process.SourceWarehouse,
                    null, process.DefaultDiscountForFlatRates, process.BillingType).Single();
                position.SinglePrice = value;
                position.Process = process;
                process.Positions.Add(position);
            }
            dc.Processes.Add(process);
            Assert.True(StoringProcessor.HandleStorable(process));
            return process;
        }

        /// <summary>
        /// ProcessUIController.ConvertProcess (009) to an invoice, credit note or incoming invoice on <paramref name="date"/>: its
        /// dialogs and splash screen need WPF's windows, so its steps are taken here in its order. The conversion dialog
        /// (ConvertProcessTo...Handler) stores the new process before it is numbered and stored again with its source.
        /// </summary>
        public static Process Convert(DataCollection dc, Process source, ProcessVariation targetVariation, DateTime date)
        {
            source.Load();
            source.AugmentAll(dc);
            var target = ProcessController.CreateTargetProcessBaseForConversion(dc, source, targetVariation);
            dc.Processes.Add(target);
            target.Date = date;
            Assert.True(StoringProcessor.HandleStorable(target));
            var number = GenericNumberAssignment.GetGenericNumber(dc.GenericNumberAssignments, target.Client, target.ProcessType, target.ProcessVariation);
            target.Identifier = ProcessController.GetTextReplacementListForRevision(target).Replace(number.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(target)));
            Assert.False(string.IsNullOrEmpty(target.Identifier));
            target.HasChanged = true;
            if (target.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi))
            {
                ProcessOpenPaymentHelperController.HandleCashInvoice(dc, target);
            }
            source.HasChanged = true;
            Assert.True(StoringProcessor.HandleStorable(new List<Process> { source, target }));
            return target;
        }
    }
}
