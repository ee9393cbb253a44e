/*
 * Checks the SEPA XML exports built from invoices that are made through the shared DataWarehouse
 * fixture: a pain.008 direct-debit file, a pain.001 credit-transfer file and a grouped
 * direct-debit export. Each test signs a user in for its lifetime and writes to a file of its own.
 * Dispose deletes the file, turns grouping off again and signs out, because the fixture and its
 * settings are shared across the collection. The expected amounts are gross totals, which the
 * assertions give as 1.19 times the net amount rounded to cents.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export.SEPA;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// Shares one DataWarehouseFixture, and with it one DataCollection and its settings, with the
    /// other test classes in the collection.
    /// </summary>
    [Collection(DataWarehouseCollection.Name)]
    public class SepaExportTests : IDisposable
    {
        private static readonly XNamespace Pain008 = "urn:iso:std:iso:20022:tech:xsd:pain.008.001.02";
        private static readonly XNamespace Pain001 = "urn:iso:std:iso:20022:tech:xsd:pain.001.001.03";

        private readonly DataWarehouseFixture _fixture;
        /// <summary>
        /// A unique name for each test instance, so two tests never write their exports to the same
        /// file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), DataWarehouseInvoices.Unique("sepa-") + ".xml");
        private readonly IDisposable _signedIn;
        private DataCollection Dc => _fixture.DataCollection;

        public SepaExportTests(DataWarehouseFixture fixture)
        {
            _fixture = fixture;
            // The returned handle ends the sign-in; Dispose disposes it last, after the file is
            // deleted and the settings are reset.
            _signedIn = DataWarehouseInvoices.SignIn(Dc);
        }

        public void Dispose()
        {
            File.Delete(_file);
            // GroupSEPAData is a shared setting that the grouped test turns on; resetting it keeps
            // later tests on the ungrouped layout of one block per invoice.
            Dc.IxriNoSettings.GroupSEPAData = false;
            _signedIn.Dispose();
        }

        /// <summary>
        /// Amounts are written with a dot as the decimal separator, so they are parsed with the
        /// invariant culture whatever the machine's locale.
        /// </summary>
        private static decimal Amount(XElement e) => decimal.Parse(e.Value, System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public void DirectDebitFileCollectsTheInvoicesAndFlagsThem()
        {
            // Net 100 and 250.50 become gross totals of 119 and 298.10, which the header control
            // sum below adds up.
            var first = DataWarehouseInvoices.NewInvoice(Dc, DataWarehouseInvoices.NewCustomer(Dc), DateTime.Today, 14, false, 100m);
            var second = DataWarehouseInvoices.NewInvoice(Dc, DataWarehouseInvoices.NewCustomer(Dc), DateTime.Today, 14, false, 250.50m);
            var invoices = new[] { first, second };
            // ProcessCommands.SEPAExportDirectDebit_Executed: unflagged invoices with SEPA data go straight to the file.
            Assert.True(SEPAController.HasSEPAData(invoices));
            // The new invoice carries no export flag yet, so it is not held back as already
            // exported.
            Assert.False(FlagsController.GetFlags(invoices, FlagType.SEPAExport).IsSet(first));

            // Writing the file also sets the SEPAExport flag on each invoice, which is checked at
            // the end.
            SEPAController.CreateSEPADirectDebitExportFile(_file, invoices);

            var document = XDocument.Load(_file).Root;
            Assert.Equal(Pain008 + "Document", document.Name);
            var header = document.Element(Pain008 + "CstmrDrctDbtInitn").Element(Pain008 + "GrpHdr");
            Assert.Equal("2", header.Element(Pain008 + "NbOfTxs").Value);
            // CtrlSum in the group header is the sum of all transaction amounts across the blocks:
            // 119 + 298.10 = 417.10.
            Assert.Equal(119m + 298.10m, Amount(header.Element(Pain008 + "CtrlSum")));
            Assert.Equal("Zeltverleih Berger GmbH", header.Element(Pain008 + "InitgPty").Element(Pain008 + "Nm").Value);
            var blocks = document.Descendants(Pain008 + "PmtInf").ToList();
            // Without grouping each invoice gets its own PmtInf block, so two invoices give two
            // blocks, which are matched to the invoices by position below.
            Assert.Equal(2, blocks.Count);
            // Elements in the order the pain.008.001.02 schema prescribes.
            Assert.Equal(new[] { "MsgId", "CreDtTm", "NbOfTxs", "CtrlSum", "InitgPty" }, header.Elements().Select(e => e.Name.LocalName));
            Assert.Equal(new[] { "PmtInfId", "PmtMtd", "BtchBookg", "NbOfTxs", "CtrlSum", "PmtTpInf", "ReqdColltnDt", "Cdtr", "CdtrAcct", "CdtrAgt", "ChrgBr", "CdtrSchmeId", "DrctDbtTxInf" },
                blocks[0].Elements().Select(e => e.Name.LocalName));
            Assert.Equal(new[] { "PmtId", "InstdAmt", "DrctDbtTx", "DbtrAgt", "Dbtr", "DbtrAcct", "RmtInf" }, blocks[0].Element(Pain008 + "DrctDbtTxInf").Elements().Select(e => e.Name.LocalName));
            // The leaf values of PmtTpInf in document order: service level, local instrument and
            // sequence type.
            Assert.Equal(new[] { "SEPA", "CORE", "RCUR" }, blocks[0].Element(Pain008 + "PmtTpInf").Descendants().Where(e => !e.HasElements).Select(e => e.Value));
            foreach (var (block, invoice) in blocks.Zip(invoices))
            {
                Assert.Equal("DD", block.Element(Pain008 + "PmtMtd").Value);
                Assert.Equal(invoice.TotalPrecalculated, Amount(block.Element(Pain008 + "CtrlSum")));
                Assert.Equal("DE02120300000000202051", block.Element(Pain008 + "CdtrAcct").Element(Pain008 + "Id").Element(Pain008 + "IBAN").Value);
                // CdtrSchmeId nests several Id elements; Last takes the last one in document
                // order, which holds the creditor identifier.
                Assert.Equal("DE98ZZZ09999999999", block.Descendants(Pain008 + "CdtrSchmeId").Descendants(Pain008 + "Id").Last().Value);
                var transaction = Assert.Single(block.Elements(Pain008 + "DrctDbtTxInf"));
                Assert.Equal(invoice.Identifier, transaction.Element(Pain008 + "PmtId").Element(Pain008 + "EndToEndId").Value);
                var amount = transaction.Element(Pain008 + "InstdAmt");
                Assert.Equal("EUR", amount.Attribute("Ccy").Value);
                Assert.Equal(invoice.TotalPrecalculated, Amount(amount));
                var mandate = transaction.Element(Pain008 + "DrctDbtTx").Element(Pain008 + "MndtRltdInf");
                // The mandate number is read back from the stored customer record, which is
                // fetched by the hash code of the invoice's person.
                Assert.Equal(Dc.GetPerson(invoice.Person.SourceHashcode, true).BankSEPAMandateNumber, mandate.Element(Pain008 + "MndtId").Value);
                Assert.Equal("2024-01-15", mandate.Element(Pain008 + "DtOfSgntr").Value);
                Assert.Equal(invoice.Person.Company, transaction.Element(Pain008 + "Dbtr").Element(Pain008 + "Nm").Value);
                Assert.Equal("DE89370400440532013000", transaction.Element(Pain008 + "DbtrAcct").Element(Pain008 + "Id").Element(Pain008 + "IBAN").Value);
                // The reason of each transaction as the deployment sets it: the invoice number.
                Assert.Equal(invoice.Identifier, transaction.Element(Pain008 + "RmtInf").Element(Pain008 + "Ustrd").Value);
            }

            // A second export of the same invoices goes through the dialog, which leaves them unchecked.
            Assert.True(FlagsController.GetFlags(invoices, FlagType.SEPAExport).IsSet(first));
            // IsFlagged answers for a single document, where GetFlags(...).IsSet answers within a
            // set.
            Assert.True(FlagsController.IsFlagged(second, FlagType.SEPAExport));
        }

        [Fact]
        public void CreditTransferFilePaysTheSuppliersOfIncomingInvoices()
        {
            var supplier = DataWarehouseInvoices.NewSupplier(Dc);
            // Net 80 becomes the gross 95.20 that every amount below expects.
            var incoming = DataWarehouseInvoices.NewIncomingInvoice(Dc, supplier, DateTime.Today, 80m);
            var outgoing = DataWarehouseInvoices.NewInvoice(Dc, DataWarehouseInvoices.NewCustomer(Dc), DateTime.Today, 14, false, 10m);

            // The outgoing invoice is passed in along with the incoming one, but only the incoming
            // invoice becomes a transaction that pays its supplier.
            SEPAController.CreateSEPACreditTransferExportFile(_file, new[] { incoming, outgoing });

            var document = XDocument.Load(_file).Root;
            Assert.Equal(Pain001 + "Document", document.Name);
            var initiation = document.Element(Pain001 + "CstmrCdtTrfInitn");
            // One transaction only: the outgoing invoice adds nothing to the count or the sum.
            Assert.Equal("1", initiation.Element(Pain001 + "GrpHdr").Element(Pain001 + "NbOfTxs").Value);
            Assert.Equal(95.20m, Amount(initiation.Element(Pain001 + "GrpHdr").Element(Pain001 + "CtrlSum")));
            var block = Assert.Single(initiation.Elements(Pain001 + "PmtInf"));
            // Elements in the order the pain.001.001.03 schema prescribes.
            Assert.Equal(new[] { "PmtInfId", "PmtMtd", "BtchBookg", "NbOfTxs", "CtrlSum", "PmtTpInf", "ReqdExctnDt", "Dbtr", "DbtrAcct", "DbtrAgt", "ChrgBr", "CdtTrfTxInf" }, block.Elements().Select(e => e.Name.LocalName));
            Assert.Equal(new[] { "PmtId", "Amt", "CdtrAgt", "Cdtr", "CdtrAcct", "RmtInf" }, block.Element(Pain001 + "CdtTrfTxInf").Elements().Select(e => e.Name.LocalName));
            Assert.Equal("TRF", block.Element(Pain001 + "PmtMtd").Value);
            Assert.Equal(95.20m, Amount(block.Element(Pain001 + "CtrlSum")));
            // In a credit transfer the deployment's own account is the debtor; in the direct-debit
            // file the same IBAN is the creditor.
            Assert.Equal("DE02120300000000202051", block.Element(Pain001 + "DbtrAcct").Element(Pain001 + "Id").Element(Pain001 + "IBAN").Value);
            var transaction = Assert.Single(block.Elements(Pain001 + "CdtTrfTxInf"));
            Assert.Equal(95.20m, Amount(transaction.Element(Pain001 + "Amt").Element(Pain001 + "InstdAmt")));
            Assert.Equal(supplier.Company, transaction.Element(Pain001 + "Cdtr").Element(Pain001 + "Nm").Value);
            Assert.Equal("DE75512108001245126199", transaction.Element(Pain001 + "CdtrAcct").Element(Pain001 + "Id").Element(Pain001 + "IBAN").Value);
            Assert.Equal("SOGEDEFFXXX", transaction.Element(Pain001 + "CdtrAgt").Element(Pain001 + "FinInstnId").Element(Pain001 + "BIC").Value);
            // Both documents are flagged, the outgoing invoice that was left out included.
            Assert.True(FlagsController.IsFlagged(incoming, FlagType.SEPAExport));
            Assert.True(FlagsController.IsFlagged(outgoing, FlagType.SEPAExport));
        }

        [Fact]
        public void GroupedDirectDebitsShareOneBlockWithTheSumOfItsTransactions()
        {
            // Grouping makes the three invoices share one PmtInf block instead of one block each.
            Dc.IxriNoSettings.GroupSEPAData = true;
            // Nets of 10, 20 and 30.01 become gross 11.90, 23.80 and 35.71 (30.01 × 1.19 =
            // 35.7119, rounded to cents).
            var invoices = new[] { 10m, 20m, 30.01m }.Select(net => DataWarehouseInvoices.NewInvoice(Dc, DataWarehouseInvoices.NewCustomer(Dc), DateTime.Today, 14, false, net)).ToList();

            // The export is kept in memory before serialization, so its Payments and their
            // Transactions can be inspected directly.
            var export = SEPAController.CreateSEPADirectDebitExport(invoices);

            var block = Assert.Single(export.Payments);
            Assert.Equal(3, block.Transactions.Count);
            // The block's CheckSum is the sum of its transactions: 11.90 + 23.80 + 35.71 = 71.41.
            Assert.Equal(11.90m + 23.80m + 35.71m, block.CheckSum);
            var document = XDocument.Parse(SEPAController.SerializeToString(export)).Root;
            // The first NbOfTxs in document order is the group header's count.
            Assert.Equal("3", document.Descendants(Pain008 + "NbOfTxs").First().Value);
            // The serialized CtrlSum has two decimals and a dot, matching the CheckSum above.
            Assert.Equal("71.41", document.Descendants(Pain008 + "PmtInf").Single().Element(Pain008 + "CtrlSum").Value);
        }

        [Fact]
        public void DirectDebitNeedsTheMandateOfTheCustomer()
        {
            // A customer created without a SEPA mandate, so that customer's invoice lacks the data
            // a direct debit needs.
            var withoutMandate = DataWarehouseInvoices.NewInvoice(Dc, DataWarehouseInvoices.NewCustomer(Dc, withMandate: false), DateTime.Today, 14, false, 10m);
            var withMandate = DataWarehouseInvoices.NewInvoice(Dc, DataWarehouseInvoices.NewCustomer(Dc), DateTime.Today, 14, false, 10m);

            Assert.False(SEPAController.HasSEPAData(withoutMandate));
            Assert.True(SEPAController.HasSEPAData(withMandate));
            // A set passes only when every invoice has SEPA data; a single invoice without a
            // mandate fails the whole set.
            Assert.False(SEPAController.HasSEPAData(new[] { withMandate, withoutMandate }));
            // UserHasSEPAData answers for the invoice's client rather than for the invoice.
            Assert.True(SEPAController.UserHasSEPAData(withMandate.Client));
        }
    }
}
