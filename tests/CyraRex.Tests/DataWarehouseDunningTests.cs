/*
 * Runs ProcessDunningTask on invoices dated in the past and checks the reminders it creates, both
 * in the shared collection and in the processes table. Dunning levels are stored and added to
 * DunningSettings first, so the task can use them. The tests cover moving up one level per run, a
 * reminder on a partly paid invoice with its deduction, fee and interest, and invoices the task
 * must skip. Each test signs in through DataWarehouseInvoices for its duration and checks the
 * exception log only from its own starting length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.STM.Tasks;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// Invoices are created with a date and terms, so each one's due date is the date plus the
    /// terms; each Days value is compared against days past the due date or past the last reminder.
    /// </summary>
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseDunningTests : IDisposable
    {
        private readonly DataWarehouseFixture _fixture;
        private DataCollection Dc => _fixture.DataCollection;

        private readonly IDisposable _signedIn;
        private readonly int _logLength;

        public DataWarehouseDunningTests(DataWarehouseFixture fixture)
        {
            _fixture = fixture;
            _signedIn = DataWarehouseInvoices.SignIn(Dc);
            _logLength = _fixture.LoggedErrors().Length;
        }

        public void Dispose() => _signedIn.Dispose();

        /// <summary>What this test added to the run's exception log.</summary>
        private string NewErrors() => _fixture.LoggedErrors().Substring(_logLength);

        /// <summary>A dunning level as the settings dialog stores it into DataCollection.DunningSettings.</summary>
        private Dunning NewDunning(InvoiceReminderType type, decimal charge, decimal baseRate = 0m)
        {
            // The level's name is made unique so levels from earlier tests on the same database
            // stay apart.
            var dunning = new Dunning { Name = DataWarehouseInvoices.Unique("Mahnstufe "), InvoiceReminderType = type, ProcessingCharge = charge, BaseRate = baseRate };
            Assert.True(StoringProcessor.HandleStorable(dunning));
            Dc.DunningSettings.Add(dunning);
            return dunning;
        }

        /// <summary>
        /// Searches only the in-memory collection: the processes whose source is the invoice and
        /// whose variation is one of the three reminder levels.
        /// </summary>
        private List<Process> RemindersOf(Process invoice) =>
            Dc.Processes.Where(p => p.SourceProcessHashcode == invoice.Hashcode && p.ProcessVariation.In(ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3)).ToList();

        [Fact]
        public void DunningTaskRaisesTheLevelOfOverdueInvoicesStepByStep()
        {
            var customer = DataWarehouseInvoices.NewCustomer(Dc);
            // Dated 30 days ago with 14 days' terms, so the invoice has been due for 16 days, more
            // than Days1.
            var overdue = DataWarehouseInvoices.NewInvoice(Dc, customer, DateTime.Today.AddDays(-30), 14, false, 100m);
            var task = new ProcessDunningTask
            {
                Days1 = 7, Dunning1 = NewDunning(InvoiceReminderType.Reminder, 5m),
                Days2 = 7, Dunning2 = NewDunning(InvoiceReminderType.Reminder2, 10m),
                Days3 = 7, Dunning3 = NewDunning(InvoiceReminderType.Reminder3, 15m),
            };

            task.Run();

            var reminder = Assert.Single(RemindersOf(overdue));
            Assert.Equal(ProcessVariation.Reminder, reminder.ProcessVariation);
            Assert.StartsWith("MA-", reminder.Identifier);
            Assert.Equal(overdue.RootProcessHashcode, reminder.RootProcessHashcode);
            var fee = Assert.Single(reminder.Positions, p => p.PositionType == PositionType.Fee);
            Assert.Equal(5m, fee.SinglePrice);
            // The 100 net invoice comes to 119 and the 5.00 fee to 5.95, both with 19 % added.
            Assert.Equal(119m + 5.95m, reminder.TotalPrecalculated);
            Assert.Equal(InvoiceReminderType.Reminder, overdue.InvoiceReminderType);
            Assert.Equal(5m, overdue.LatePaymentFeesValue);
            Assert.Equal(1L, System.Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM processes WHERE SourceProcessHashcode = '{overdue.Hashcode}' AND Deleted = 0")));
            Assert.Equal(InvoiceReminderType.Reminder.NumericValue, System.Convert.ToInt64(_fixture.Scalar($"SELECT InvoiceReminderType FROM processes WHERE Hashcode = '{overdue.Hashcode}'")));

            // Within Days2 of the first reminder nothing happens; once that has passed, the second level follows.
            task.Run();
            Assert.Single(RemindersOf(overdue));
            // Dates the reminder 8 days back, past Days2 = 7, and stores it, so the next run
            // raises the invoice to the second level.
            reminder.Date = DateTime.Today.AddDays(-8);
            reminder.HasChanged = true;
            Assert.True(StoringProcessor.HandleStorable(reminder));
            task.Run();
            Assert.Equal(2, RemindersOf(overdue).Count);
            Assert.Contains(RemindersOf(overdue), r => r.ProcessVariation == ProcessVariation.Reminder2);
            Assert.Equal(InvoiceReminderType.Reminder2, overdue.InvoiceReminderType);
            Assert.Empty(NewErrors());
        }
        [Fact]
        public void ReminderOfAPartlyPaidInvoiceDeductsThePaymentAndChargesFeeAndInterest()
        {
            var customer = DataWarehouseInvoices.NewCustomer(Dc);
            var invoice = DataWarehouseInvoices.NewInvoice(Dc, customer, DateTime.Today.AddDays(-30), 14, false, 1000m);
            // 1000 net is 1190 gross; after 595 is paid and the paid status is updated, 595 is
            // still open.
            var payment = ProcessController.CreateProcessPaymentForProcess(Dc, invoice, 595m, "Teilzahlung");
            invoice.ProcessPayments.Add(payment);
            BookEntryPaymentCalculator.CreateBookEntryForProcessPayment(Dc, payment);
            StoringProcessor.HandleStorable(payment);
            ProcessController.UpdateProcessPaidStatus(Dc, new List<Process> { invoice });
            Assert.Equal(595m, invoice.OpenClaims);

            // With Days1 = 0 any invoice past its due date gets a reminder; the level charges 7.50
            // and 9.12 % a year.
            new ProcessDunningTask { Days1 = 0, Dunning1 = NewDunning(InvoiceReminderType.Reminder, 7.5m, 9.12m) }.Run();

            var reminder = Assert.Single(RemindersOf(invoice));
            // The payment already received appears on the reminder as a negative line of -595.
            Assert.Equal(-595m, Assert.Single(reminder.Positions, p => p.PositionType == PositionType.FeePrePayment).SinglePrice);
            Assert.Equal(7.5m, Assert.Single(reminder.Positions, p => p.PositionType == PositionType.Fee).SinglePrice);
            // 9.12 % a year on the 500.00 net still open, for the 16 days since the due date.
            var interest = Assert.Single(reminder.Positions, p => p.PositionType == PositionType.LatePaymentInterest);
            // Worked numbers: 9.12 / 365 * 500 / 100 * 16 = 1.9989, which rounds to 2.00.
            Assert.Equal(Math.Round(9.12m / 365 * 500m / 100 * 16, 2), interest.SinglePrice);
            Assert.Equal(9.12m, interest.FeePercentageValue);
            Assert.Equal(7.5m, invoice.LatePaymentFeesValue);
            Assert.Equal(interest.SinglePrice, invoice.LatePaymentInterestValue);
            Assert.Empty(NewErrors());
        }

        [Fact]
        public void DunningTaskLeavesPaidBlockedAndNotYetOverdueInvoicesAlone()
        {
            var customer = DataWarehouseInvoices.NewCustomer(Dc);
            // Due seven days ago: with Days1 = 7 the first reminder is possible only from tomorrow.
            var justDue = DataWarehouseInvoices.NewInvoice(Dc, customer, DateTime.Today.AddDays(-21), 14, false, 100m);
            var blocked = DataWarehouseInvoices.NewInvoice(Dc, customer, DateTime.Today.AddDays(-60), 14, false, 100m);
            // Setting a block text keeps the task from reminding this invoice, even though it is
            // long overdue.
            blocked.DunningBlockInfo = "Reklamation";
            blocked.HasChanged = true;
            Assert.True(StoringProcessor.HandleStorable(blocked));
            var paid = DataWarehouseInvoices.NewInvoice(Dc, customer, DateTime.Today.AddDays(-60), 14, false, 100m);
            var payment = ProcessController.CreateProcessPaymentForProcess(Dc, paid, 119m, "Überweisung");
            paid.ProcessPayments.Add(payment);
            BookEntryPaymentCalculator.CreateBookEntryForProcessPayment(Dc, payment);
            StoringProcessor.HandleStorable(payment);
            ProcessController.UpdateProcessPaidStatus(Dc, new List<Process> { paid });
            // Dated 22 days ago, so it fell due 8 days ago, one day past Days1: the only invoice
            // that should get a reminder.
            var overdue = DataWarehouseInvoices.NewInvoice(Dc, customer, DateTime.Today.AddDays(-22), 14, false, 100m);

            new ProcessDunningTask { Days1 = 7, Dunning1 = NewDunning(InvoiceReminderType.Reminder, 5m) }.Run();

            Assert.Empty(RemindersOf(justDue));
            Assert.Empty(RemindersOf(blocked));
            Assert.Empty(RemindersOf(paid));
            Assert.Single(RemindersOf(overdue));
            // The fully paid invoice gets no reminder and its reminder type stays None.
            Assert.Equal(InvoiceReminderType.None, paid.InvoiceReminderType);
        }
    }
}
