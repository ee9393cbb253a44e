/*
 * Books an invoice and then a credit note through CashRegisterController against the shared data
 * collection, under a cash register id unique to this test. It then checks the two receipts: their
 * voucher numbers, the running turnover counter, the shared key, the amounts in the payload, the
 * hash link from the second receipt back to the first, the text used when no signature device
 * answers, and the stored rows. The register id is set on the shared settings, and the finally
 * block puts the old value back for the other tests.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// Cash register: invoices and credit notes booked as signed receipts, as the invoice
    /// conversion (ProcessUIController) and the credit note dialog (CustomerUserControl) book them.
    /// </summary>
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseCashRegisterTests
    {
        private readonly DataWarehouseFixture _fixture;
        /// <summary>
        /// Eight hex characters of a new GUID. They make the register id unique, so the row count
        /// at the end sees only this test's receipts even though every test in the collection uses
        /// the same database.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public DataWarehouseCashRegisterTests(DataWarehouseFixture fixture)
        {
            _fixture = fixture;
        }

        private static Process Document(ProcessVariation variation, params (decimal net, decimal rate)[] lines)
        {
            var process = new Process { IsLoaded = true, ProcessType = ProcessType.SellingProcess, ProcessVariation = variation };
            foreach (var (net, rate) in lines)
            {
                var position = new Position { PositionType = PositionType.Article, Name = "Artikel", ChargedAmount = 1, SinglePrice = net, IsCharged = true };
                position.SetTax(new Tax { Name = "USt", Value = rate });
                process.Positions.Add(position);
            }
            return process;
        }

        [Fact]
        public void ReceiptsAreNumberedCountedChainedStoredAndMarkedWhenTheSignatureDeviceFails()
        {
            var settings = _fixture.DataCollection.IxriNoSettings;
            // The settings belong to the process-wide DataCollection, so the old id is kept here
            // and restored in the finally block.
            var previousId = settings.CashRegisterId;
            settings.CashRegisterId = "KASSE-" + _tag;
            try
            {
                var controller = new CashRegisterController(_fixture.DataCollection);
                var invoice = Document(ProcessVariation.Invoice, (100m, 20m), (50m, 10m));
                var first = controller.AddCashRegisterEntry(invoice);
                var second = controller.AddCashRegisterEntry(Document(ProcessVariation.CreditNote, (10m, 20m)));

                Assert.Same(first, invoice.CashRegisterEntry);
                // Worked numbers: 100 at 20 % is 120 and 50 at 10 % is 55, so the counter holds
                // 175.00 as 17500 hundredths. The credit note of 10 at 20 % is -12.00, which
                // leaves 16300 after the second receipt.
                Assert.Equal((1, 17500L), (first.VoucherNumber, first.TurnoverCounter));
                Assert.Equal((2, 16300L, first.AesKey), (second.VoucherNumber, second.TurnoverCounter, second.AesKey));
                Assert.StartsWith("_R1-AT1_KASSE-" + _tag + "_1_", first.Payload);
                Assert.Contains("_120,00_55,00_0,00_0,00_0,00_", first.Payload);
                Assert.Contains("_-12,00_0,00_0,00_0,00_0,00_", second.Payload);
                // Each receipt carries the start of the hash of the receipt before it.
                Assert.EndsWith("_" + Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(first.Signature)).Take(8).ToArray()), second.Payload);
                // The QR text of the first receipt is its payload, then an underscore, then the
                // base64 of the failure text where a signature would otherwise be.
                Assert.Equal(first.Payload + "_" + Convert.ToBase64String(Encoding.UTF8.GetBytes("Sicherheitseinrichtung ausgefallen")),
                    CashRegisterController.GetQRCodeRepresentationFromJWSCompactRepresentation(first.Signature));
                Assert.Equal(2L, Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM cashregisterentries WHERE CashRegisterId = 'KASSE-{_tag}'")));
            }
            finally
            {
                settings.CashRegisterId = previousId;
            }
        }
    }
}
