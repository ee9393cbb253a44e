/*
 * Four document scenarios run against the shared database, each while signed in through
 * DataWarehouseInvoices. The scenarios are an invoice converted from a confirmation, a follow-up
 * link that is saved and then removed within one network storer, a customer entered twice and
 * caught by the duplicate check, and a time-tracking export written as a PDF. The sign-in is
 * opened in the constructor and disposed in Dispose, so xUnit opens and closes it around every
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// An invoice converted from a customer's confirmation, a customer typed in twice, a time-tracking PDF.
    /// </summary>
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseDocumentTests : IDisposable
    {
        private readonly DataWarehouseFixture _fixture;
        /// <summary>
        /// Shortcut to the shared process-wide collection; the tests change it and must leave it
        /// usable.
        /// </summary>
        private DataCollection Dc => _fixture.DataCollection;
        private readonly IDisposable _signedIn;

        public DataWarehouseDocumentTests(DataWarehouseFixture fixture)
        {
            _fixture = fixture;
            _signedIn = DataWarehouseInvoices.SignIn(Dc);
        }

        public void Dispose() => _signedIn.Dispose();

        [Fact]
        public void ConvertedInvoiceKeepsItsNumberAndIsDueAfterItsTerms()
        {
            var confirmation = DataWarehouseInvoices.NewSource(Dc, ProcessType.SellingProcess, ProcessVariation.Confirmation, DataWarehouseInvoices.NewCustomer(Dc), 10, false, 100m);

            // The confirmation was made with 10 as its terms, and the invoice's due date is
            // checked to be today plus 10 days.
            var invoice = DataWarehouseInvoices.Convert(Dc, confirmation, ProcessVariation.Invoice, DateTime.Today);

            // The identifier read back from the processes row must equal the one held in memory.
            Assert.Equal(invoice.Identifier, _fixture.Scalar($"SELECT Identifier FROM processes WHERE Hashcode = '{invoice.Hashcode}'"));
            Assert.Equal(DateTime.Today.AddDays(10), invoice.InvoiceDueDate);
        }

        [Fact]
        public void FollowUpLinkSavedAndRemovedInOneDialogIsStoredAsDeleted()
        {
            var customer = DataWarehouseInvoices.NewCustomer(Dc);
            var first = DataWarehouseInvoices.NewSource(Dc, ProcessType.SellingProcess, ProcessVariation.Confirmation, customer, 10, false, 100m);
            var second = DataWarehouseInvoices.NewSource(Dc, ProcessType.SellingProcess, ProcessVariation.Confirmation, customer, 10, false, 50m);

            // FollowUpOverviewHandler: one network for the dialog, the link made and saved, then removed and saved again.
            var storer = new ProcessNodeNetworkStorer(Dc.Client);
            storer.Load(second, ProcessNodeConnectionType.FollowUp);
            var link = new BasicNodeNetworkController<Process, ProcessNodeConnection>().ConnectNodes(storer.NodeNetwork, first, second);
            link.NodeConnectionType = ProcessNodeConnectionType.FollowUp;
            // The same storer saves twice: first the new link, then the same link after it is
            // flagged deleted.
            Assert.True(storer.Save());
            link.IsDeleted = true;
            Assert.True(storer.Save());

            // Exactly one row with the link's hashcode, with Deleted set to 1: the second save
            // changed that row and did not add another one.
            Assert.Equal(1L, System.Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM processconnections WHERE Hashcode = '{link.Hashcode}'")));
            Assert.Equal(1L, System.Convert.ToInt64(_fixture.Scalar($"SELECT Deleted FROM processconnections WHERE Hashcode = '{link.Hashcode}'")));
        }

        [Fact]
        public void SecondIdenticalCustomerIsFoundAsDuplicate()
        {
            // PersonHandler: Save of a new customer, then the duplicate check of the same customer typed in again.
            // (Taking a person out of the collections again needs WPF's Application, which does not start here.)
            var company = DataWarehouseInvoices.Unique("Kunde ");
            var first = new Customer { Company = company, PersonVariation = PersonVariation.Company, IsLoaded = true };
            // Only the first customer is stored; the second is never enqueued, so the duplicate
            // check must match it against the first.
            PersonStoringController.Enqueue(Dc, EditMode.New, PersonType.Customer, first);
            var second = new Customer { Company = company, PersonVariation = PersonVariation.Company, IsLoaded = true };
            Assert.Equal(first, Assert.Single(DeduplicationController.PersonDeduplication(Dc, second)));
        }

        [Fact]
        public void TimeTrackingExportWritesAPdf()
        {
            var start = new DateTime(2030, 3, 4, 8, 0, 0);
            var tracking = new TimeTracking { IsLoaded = true, Start = start, End = start.AddHours(9), Commentary = "Aufbau" };
            // TimeTrackingExportController.Export writes the document, then opens it in Windows' PDF viewer (not here).
            var path = Path.Combine(Path.GetTempPath(), TimeTrackingExportController.GetFilename("Gast GmbH", DataWarehouseInvoices.Unique("AB-")));
            try
            {
                TimeTrackingExportController.CreatePdfDocumentTimeTrackings(new List<TimeTracking> { tracking }, "Gast GmbH", start, start.AddHours(9), "AB-1", "Sommerfest").Save(path);
                // A PDF file begins with the bytes %PDF, so checking the start of the file is
                // enough to show a PDF was written.
                Assert.StartsWith("%PDF", File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
