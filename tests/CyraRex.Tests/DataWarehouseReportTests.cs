/*
 * Tests reporting and delimitation code against the shared data warehouse fixture's database. The
 * KPI test stores one customer with three invoices and one confirmation in a random far-future
 * year. It then builds the report's field list, reads rows through the fixture's client and merges
 * both into the grid's table, checking the single row's totals. The purchase order test makes sure
 * a purchase order number range exists, converts an inquiry to an order and looks the order up
 * through the named process filter. The delimitation test compares two runtimes that end on the
 * same December day.
 */
using System;
using System.Data;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.KpiReporting;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Helper.FinancialDelimitation;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// Reports run over stored data: the KPI turnover report per customer and month.
    /// </summary>
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseReportTests
    {
        private readonly DataWarehouseFixture _fixture;
        /// <summary>
        /// Six hex characters of a new GUID; xUnit builds a new instance for each test, so each
        /// test gets its own tag for the names and numbers it stores.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 6);

        public DataWarehouseReportTests(DataWarehouseFixture fixture) => _fixture = fixture;

        /// <summary>
        /// Stores a selling process with the given date and variation, one article line per
        /// (amount, price) pair, each taxed at 19, and fails the test if storing returns false.
        /// </summary>
        private void StoreInvoice(Customer customer, DateTime date, ProcessVariation variation, params (decimal amount, decimal price)[] lines)
        {
            var tax = new Tax { Name = "MwSt", Value = 19m };
            var process = new Process { IsLoaded = true, Identifier = "RE-" + Guid.NewGuid().ToString("N").Substring(0, 8), ProcessType = ProcessType.SellingProcess, ProcessVariation = variation, Date = date };
            process.SetPerson(customer);
            // Positions are numbered 1, 2, 3 in the order the pairs are given.
            var pos = 1;
            foreach (var (amount, price) in lines)
            {
                var position = new Position { PositionType = PositionType.Article, Pos = pos++, Name = "Artikel", ChargedAmount = amount, SinglePrice = price, IsCharged = true };
                position.SetTax(tax);
                process.Positions.Add(position);
            }
            Assert.True(StoringProcessor.HandleStorable(process));
        }

        [Fact]
        public void KpiCustomerReportSumsInvoicedTurnoverPerMonth()
        {
            // Clears earlier errors so the final assertion sees only what this test logs.
            _fixture.ForgetLoggedErrors();
            var customer = new Customer { Company = "Kunde " + _tag, Lastname = "Berger", CustomerNumber = "K" + _tag };
            Assert.True(StoringProcessor.HandleStorable(customer));
            // Next(60) yields 0 to 59, so the year lies between 2030 and 2089, far from dates
            // other tests are likely to store.
            var year = 2030 + Random.Shared.Next(60);
            // March turnover: 2 × 150 + 10 × 2 = 320 here plus 1 × 80 below gives 400; April: 4 ×
            // 25 = 100; total 500, with the confirmation's 999 left out.
            StoreInvoice(customer, new DateTime(year, 3, 5), ProcessVariation.Invoice, (2m, 150m), (10m, 2m));
            StoreInvoice(customer, new DateTime(year, 3, 28), ProcessVariation.Invoice, (1m, 80m));
            StoreInvoice(customer, new DateTime(year, 4, 2), ProcessVariation.Invoice, (4m, 25m));
            // An order counts only when the report runs on order dates, not on invoice dates.
            StoreInvoice(customer, new DateTime(year, 4, 3), ProcessVariation.Confirmation, (1m, 999m));

            // The KPI view: its columns, the rows read from the database and the table shown in the grid.
            var start = new DateTime(year, 3, 1);
            // The range covers the confirmation's date too, so it drops out because of the kind of
            // process and not because of the range.
            var end = new DateTime(year, 4, 30);
            var fields = KpiReportingCustomerController.GetReportFields(start, end, false, true);
            // Rows are limited to this customer, so invoices stored by other tests do not enter
            // the result.
            var rows = KpiReportingCustomerController.GetDataFromQuery(_fixture.Client, start, end, true, true, false, customer, null);
            DataTable table = KpiReportingBaseController.CreateDataTableFromData(_fixture.Configuration, fields, rows, start, end, false);

            // Single fails unless the customer yields exactly one row.
            var row = table.Rows.Cast<DataRow>().Single();
            // Cells hold SortableObject wrappers; a null Content gives a null string instead of
            // throwing.
            string Cell(int column) => ((SortableObject)row[column]).Content?.ToString();
            // Customer, number, group, then the totals and per month turnover and contribution margin.
            Assert.Equal(new[] { "Kunde " + _tag, "K" + _tag }, new[] { Cell(0), Cell(1) });
            Assert.Equal(9, table.Columns.Count);
            Assert.Equal("TurnoverTotal", table.Columns[3].ColumnName);
            // Expected values are formatted with "N2" in the current culture, so the comparison is
            // made on the text the grid shows: 500 total, 400 for March, 100 for April.
            Assert.Equal((500m).ToString("N2"), Cell(3));
            Assert.Equal((400m).ToString("N2"), Cell(5));
            Assert.Equal((100m).ToString("N2"), Cell(7));
            // Nothing may have been logged while the report was built.
            Assert.Equal(string.Empty, _fixture.LoggedErrors());
        }

        [Fact]
        public void OrdersWithoutIncomingInvoiceListsAnOrderNotYetInvoiced()
        {
            var dc = _fixture.DataCollection;
            // The signed-in scope ends when the using block is disposed.
            using (DataWarehouseInvoices.SignIn(dc))
            {
                // The number range of purchase orders, as the settings dialog stores it.
                if (GenericNumberAssignment.GetGenericNumber(dc.GenericNumberAssignments, GenericNumberTargetType.PurchaseOrder, null) == null)
                {
                    var number = new GenericNumber { Name = "Bestellung", Pattern = DataWarehouseInvoices.Unique("BE-$C$-") };
                    Assert.True(StoringProcessor.HandleStorable(number));
                    var assignment = new GenericNumberAssignment { GenericNumber = number, TargetType = GenericNumberTargetType.PurchaseOrder };
                    Assert.True(StoringProcessor.HandleStorable(assignment));
                    // Added to the in-memory list as well, so lookups on dc find the range without
                    // a reload; when a range already exists, the whole block is skipped.
                    dc.GenericNumberAssignments.Add(assignment);
                }
                // A purchase inquiry over 300 converted to an order, no incoming invoice yet: the process screen's report lists it.
                var supplier = DataWarehouseInvoices.NewSupplier(dc);
                var inquiry = DataWarehouseInvoices.NewSource(dc, ProcessType.PurchaseProcess, ProcessVariation.Undefined, supplier, 14, false, 300m);
                var order = DataWarehouseInvoices.Convert(dc, inquiry, ProcessVariation.Order, DateTime.Today);

                // Only purchase processes are filtered, with the report type that selects orders
                // lacking an incoming invoice.
                var listed = ProcessSqlFilter.FilterNamed(dc, types: new() { ProcessType.PurchaseProcess }, reportType: ProcessReportType.OrdersWithoutIncomingInvoice);

                // The shared database may list other orders too, so the test checks only that this
                // order is among them.
                Assert.Contains(order, listed);
            }
        }

        [Fact]
        public void DelimitationCountsDecemberDaysOfAPositionStartingOnFirstOfJanuary()
        {
            // A runtime from 1 January to 20 December counts the same December days as one from 1 to 20 December.
            var fromJanuary = FinancialDelimitationController.CalculateDurationAndDelimitation(new DateTime(2023, 1, 1), new DateTime(2023, 12, 20), new DateTime(2023, 12, 1));
            // Item1 for 1 to 20 December is 19, the difference between the two dates, so one
            // endpoint is not counted.
            var fromDecember = FinancialDelimitationController.CalculateDurationAndDelimitation(new DateTime(2023, 12, 1), new DateTime(2023, 12, 20), new DateTime(2023, 12, 1));

            Assert.Equal(19, fromDecember.Item1);
            // The January start is counted from the 1 December date passed as the third argument,
            // which gives the same 19 days.
            Assert.Equal(19, fromJanuary.Item1);
        }
    }
}
