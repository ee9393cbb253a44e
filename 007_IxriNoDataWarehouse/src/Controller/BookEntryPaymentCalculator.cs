using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public class BookEntryPaymentCalculator
    {
        /// <summary>
        /// Keyed by process Hashcode; Calculate replaces the whole dictionary, so entries added
        /// from outside are lost when it runs.
        /// </summary>
        public Dictionary<string, PayInfo> PayInfos { get; private set; }

        /// <summary>
        /// Holds each process only once; it grows through CollectAffectedProcesses and is never
        /// cleared.
        /// </summary>
        public List<Process> AffectedProcesses { get; private set; }

        public List<BookEntry> BookEntries { get; private set; }

        /// <summary>
        /// Grows with every Calculate run and is not reset between runs.
        /// </summary>
        public List<Process> SavedProcesses { get; private set; } = new List<Process>();

        public BookEntryPaymentCalculator()
        {
            PayInfos = new Dictionary<string, PayInfo>();
            AffectedProcesses = new List<Process>();
            BookEntries = new List<BookEntry>();
        }

        /// <summary>
        /// Tracks payment progress for one process during Calculate; FullyPaidBefore is the
        /// FullyPaid snapshot taken before recalculation and is used to detect a change.
        /// </summary>
        public class PayInfo
        {
            public Process Process;
            public decimal TotalValue;
            public decimal PaidValue;
            public bool FullyPaidBefore;

            /// <summary>
            /// Remaining amount still owed; it goes negative when overpaid, e.g. total 100 and paid
            /// 30 gives 70, and paid 120 gives -20.
            /// </summary>
            public decimal NeededValue 
            {
                get
                {
                    return TotalValue - PaidValue;
                }
            }

            public List<BookEntry> BookEntries = new List<BookEntry>();
        }

        /// <summary>
        /// Appends without clearing or deduplicating, so calling it twice with the same entries
        /// lists them twice.
        /// </summary>
        public void SetBaseData(IEnumerable<BookEntry> bookEntries)
        {
            BookEntries.AddRange(bookEntries);
        }

        /// <summary>
        /// Builds the transitive closure over shared book entries, e.g. if E1 links A and B and E2
        /// links B and C, starting from A collects A, then B via E1, then C via E2. Only processes
        /// that AddUnique reports as newly added trigger further searching, so the recursion stops
        /// once nothing new turns up.
        /// </summary>
        public void CollectAffectedProcesses(IEnumerable<Process> processes)
        {
            var neuProcesses = new List<Process>();
            foreach (var process in processes)
            {
                if (AffectedProcesses.AddUnique(process))
                {
                    neuProcesses.Add(process);
                }
            }

            foreach (var be in BookEntries)
            {
                foreach (var neuProcess in neuProcesses)
                {
                    if (be.Processes.Contains(neuProcess))
                    {
                        CollectAffectedProcesses(be.Processes);
                    }
                }
            }
        }



        /// <summary>
        /// Returns the share of bookEntry that goes to process, capped by wantedValue.
        /// Non-credit-note processes draw from UnusedValue in date order, with each earlier process
        /// taking its own share first. For example, with UnusedValue 100, an earlier process A
        /// needing 60 and a target wanting 70, A takes 60 and the target gets min(40, 70) = 40.
        /// Credit notes draw from UnusedCredits in the same way.
        /// </summary>
        public decimal GetValueForProcess(BookEntry bookEntry, Process process, decimal wantedValue)
        {
            // A process not linked to the entry gets nothing; Calculate relies on this because it
            // asks every affected process about every entry.
            if (!bookEntry.Processes.Contains(process))
            {
                return decimal.Zero;
            }

            // If the book entry only has one process, we'll give it away for the value
            if (bookEntry.Processes.Count == 1)
            {
                // With a single linked process, the whole entry value is returned and wantedValue
                // is ignored.
                if (process.ProcessVariation == ProcessVariation.IncomingInvoice)
                {
                    return bookEntry.Value * -1;
                }
                return bookEntry.Value;
            }

            // Let's calculate the priorities of the processes in bookEntry.Processes
            var otherProcessesNormal = bookEntry.Processes
                .Where(p => p != null && p.ProcessVariation != ProcessVariation.CreditNote)
                .OrderBy(p => p.Date)
                .ToList();

            // Incoming invoice entries carry negative values, as CreateBookEntryForProcessPayment
            // stores them, so the amount is negated to compare it with a positive needed value.
            decimal totalSpent = bookEntry.UnusedValue;
            if (process.ProcessVariation == ProcessVariation.IncomingInvoice)
            {
                totalSpent *= -1;
            }

            // Each earlier process's share is recomputed recursively from the start of the list,
            // so the cost grows with the number of linked processes.
            foreach (Process otherProcess in otherProcessesNormal)
            {
                if (otherProcess == process)
                {
                    return Math.Min(totalSpent, wantedValue);
                }

                // Throws if the other process has no PayInfo; CollectAffectedProcesses makes sure
                // every process sharing an entry is included.
                decimal valueInRegardToOtherProcess = this.PayInfos[otherProcess.Hashcode].NeededValue;

                totalSpent -= GetValueForProcess(bookEntry, otherProcess, valueInRegardToOtherProcess);
            }

            var otherProcessesCreditNotes = bookEntry.Processes
                .Where(p => p != null && p.ProcessVariation == ProcessVariation.CreditNote)
                .OrderBy(p => p.Date)
                .ToList();

            // Calculate refreshes UnusedCredits only for cross-charge entries; otherwise the
            // stored value is used as it is.
            decimal totalCredits = bookEntry.UnusedCredits;
            if (process.ProcessVariation == ProcessVariation.IncomingInvoice)
            {
                totalCredits *= -1;
            }

            foreach (Process otherProcess in otherProcessesCreditNotes)
            {
                if (otherProcess == process)
                {
                    return Math.Min(totalCredits, wantedValue);
                }

                decimal valueInRegardToOtherProcess = this.PayInfos[otherProcess.Hashcode].NeededValue;
                totalCredits -= GetValueForProcess(bookEntry, otherProcess, valueInRegardToOtherProcess);
            }

            return decimal.Zero;
        }

        public void Calculate()
        {
            // ************ 
            // 1. Retrieve info for affected processes
            // ************

            this.PayInfos = this.AffectedProcesses.ToDictionary(p => p.Hashcode, g => new PayInfo()
            {
                Process = g,
                TotalValue = g.TotalPrecalculated,
                PaidValue = 0,
                FullyPaidBefore = g.FullyPaid,
            });


            // Works on a date-sorted copy, so older entries pay first. Removing entries from this
            // copy leaves BookEntries intact for the deletion in step 3.
            var bookEntries = BookEntries
                .OrderBy(be => be.Date)
                .ToList();

            // Used to store the ProcessPayments until all other information are saved
            var preferencedProcessPayments = new List<ProcessPaymentHelper>();

            foreach (var affectedProcess in AffectedProcesses)
            {
                // Recalculate FullyPaid status
                affectedProcess.FullyPaid = false;
                affectedProcess.FullyPaidDate = null;

                foreach (var preferredPayment in affectedProcess.ProcessPayments.Where(pp => !pp.AutoGeneratedForBookEntry && !pp.IsDeleted))
                {
                    // A book entry behind a manual payment is spent completely by it: its
                    // UnusedValue is set to 0 and it is left out of distribution.
                    var be = BookEntries.FirstOrDefault(entry => entry.Hashcode == preferredPayment.BookEntryHashcode);
                    if (be != null)
                    {
                        be.UnusedValue = 0;
                        bookEntries.Remove(be);
                    }
                    this.PayInfos[affectedProcess.Hashcode].PaidValue += preferredPayment.Value;
                    // FullyPaidDate becomes the date of the manual payment at which the needed
                    // value reaches zero or below.
                    if (this.PayInfos[affectedProcess.Hashcode].NeededValue <= 0)
                    {
                        affectedProcess.FullyPaid = true;
                        affectedProcess.FullyPaidDate = preferredPayment.Date;
                    }
                }
            }

            // ************ 
            // 2. Calculate, how much of the bookEntries is paid for each process
            // ************
            
            foreach (var bookEntry in bookEntries)
            {
                // Resetting to the full value makes each run start fresh instead of building on an
                // earlier distribution.
                bookEntry.UnusedValue = bookEntry.Value;
                if (bookEntry.CrossCharge)
                {
                    bookEntry.UnusedCredits = bookEntry.Value;
                }

                // Multiple processes
                foreach (var process in this.AffectedProcesses)
                {
                    // Because UnusedValue shrinks after each share, repeated calls stay
                    // consistent. For example, with value 100, A needing 60 and B needing 70, A
                    // gets 60 and UnusedValue drops to 40. A then needs 0, so B gets min(40, 70) =
                    // 40.
                    var value = GetValueForProcess(bookEntry, process, this.PayInfos[process.Hashcode].NeededValue);

                    if (value > 0 && process.ProcessVariation != ProcessVariation.CreditNote)
                    {
                        if (process.ProcessVariation == ProcessVariation.IncomingInvoice)
                        {
                            // UnusedValue is negative for incoming invoices, so adding the share
                            // moves it toward zero, e.g. -100 with a share of 60 becomes -40.
                            bookEntry.UnusedValue -= value * -1;
                        }
                        else if (process.ProcessVariation == ProcessVariation.CreditNote)
                        {
                            bookEntry.UnusedCredits -= value;
                        }
                        else
                        {
                            bookEntry.UnusedValue -= value;
                        }
                    }
                    // A credit note linked to the entry gets a payment record even when its share
                    // is zero; other processes get one only for a positive share.
                    if (value > 0 || (process.ProcessVariation == ProcessVariation.CreditNote && bookEntry.Processes.Contains(process)))
                    {
                        this.PayInfos[process.Hashcode].PaidValue += value;

                        preferencedProcessPayments.Add(new ProcessPaymentHelper()
                        {
                            Value = value,
                            Process = process,
                            BookEntry = bookEntry,
                            Date = bookEntry.Date.HasValue ? bookEntry.Date.Value : default(DateTime),
                        });

                        // Set FullyPaid status
                        if (this.PayInfos[process.Hashcode].NeededValue <= 0)
                        {
                            // Entries run in date order, so this records the date of the entry
                            // that first covers the total.
                            process.FullyPaid = true;
                            process.FullyPaidDate = bookEntry.Date;
                        }
                    }
                }
            }

            // ************ 
            // 3. Store calculated process payments
            // ************

            // Remove all auto generated payments for book entries
            ProcessPayment.DeleteAutoGeneratedProcessPaymentsForBookEntries(
                DataCollection.CurrentInstance.Configuration,
                DataCollection.CurrentInstance.Client,
                BookEntries.Where(be => be.Processes.Any(p => AffectedProcesses.Contains(p))).ToList());

            // We need to load all process payments, because we need to know if they already have payments
            ProcessPayment.LoadProcessPaymentsForProcesses(
                DataCollection.CurrentInstance.Configuration,
                DataCollection.CurrentInstance.Client,
                AffectedProcesses);

            foreach (var helper in preferencedProcessPayments)
            {
                var processPayment = new ProcessPayment();
                processPayment.BookEntryHashcode = helper.BookEntry.Hashcode;
                processPayment.AutoGeneratedForBookEntry = true;
                processPayment.Value = helper.Value;
                processPayment.Process = helper.Process;
                processPayment.Date = helper.Date;
                processPayment.Text = helper.BookEntry.Text;
                processPayment.ExternalID = helper.BookEntry.ExternalID;
                processPayment.BankAccount = helper.BookEntry.BankAccount;
                processPayment.Ignored = helper.BookEntry.Ignored;
                // Adding the payment to the in-memory list keeps the process's payments current
                // without reloading them.
                helper.Process.ProcessPayments.Add(processPayment);
                StoringProcessor.HandleStorable(processPayment);
            }

            // ************ 
            // 4. Set FullyPaid and Reminded of processes and save
            // ************

            var savePendingProcesses = new List<Process>();

            // Set FullyPaid and Reminded for all affected processes - this may have changed while recalculating
            foreach (KeyValuePair<string, PayInfo> payInfo in this.PayInfos)
            {
                // Only a flip of FullyPaid marks the process as changed; a different FullyPaidDate
                // on its own does not.
                if (payInfo.Value.Process.FullyPaid != payInfo.Value.FullyPaidBefore)
                {
                    payInfo.Value.Process.HasChanged = true;
                }

                // Only update the process once
                if (!savePendingProcesses.Contains(payInfo.Value.Process))
                {
                    savePendingProcesses.Add(payInfo.Value.Process);
                }
            }

            // Each root process is loaded once before the reminder types are recomputed.
            var rootHashCodes = savePendingProcesses
                .Select(p => p.RootProcessHashcode)
                .Distinct()
                .ToList();

            // Ensure all processes are loaded before updating the processes
            DataCollection.CurrentInstance.Processes.EnsureLoaded(rootHashCodes);

            foreach (Process process in savePendingProcesses)
            {
                // The reminder type is recomputed for every collected process, since payment
                // status may have changed.
                ProcessController.SetInvoiceReminderType(DataCollection.CurrentInstance, process, false);
            }

            SavedProcesses.AddRange(savePendingProcesses);
            StoringProcessor.HandleStorable(savePendingProcesses);
        }

        public class ProcessPaymentHelper
        {
            public Process Process;
            public decimal Value;
            public BookEntry BookEntry;
            public DateTime Date;
        }

        /// <summary>
        /// Creates a stored book entry that mirrors a process payment and links the payment back to
        /// it through BookEntryHashcode. Passing a credit note adds it as a second process and
        /// marks the entry as cross-charge. For incoming invoices the value is negated and the type
        /// set to Creditor. Afterwards the balances of the connected cash books are recalculated.
        /// </summary>
        public static BookEntry CreateBookEntryForProcessPayment(DataCollection dataCollection, ProcessPayment processPayment, Process crossChargeCreditNote = null)
        {
            var bookEntry = new BookEntry();
            bookEntry.Date = processPayment.Date;
            bookEntry.Processes.Add(processPayment.Process);
            if (crossChargeCreditNote != null)
            {
                bookEntry.Processes.Add(crossChargeCreditNote);
                bookEntry.CrossCharge = true;
            }
            bookEntry.Value = processPayment.Value;
            if (processPayment.Process.ProcessVariation == ProcessVariation.IncomingInvoice)
            {
                bookEntry.Value *= -1;
                bookEntry.BookEntryType = BookEntryType.Creditor;
            }
            bookEntry.AutoGeneratedForProcessPayment = true;
            bookEntry.InvoiceNumber = processPayment.Process.Identifier;
            bookEntry.Person = dataCollection.GetPerson(processPayment.Process.Person?.SourceHashcode, true);
            bookEntry.PersonNumber = processPayment.Process.Person.AccountNumber;
            bookEntry.Text = processPayment.Text;
            bookEntry.ExternalID = processPayment.ExternalID;
            bookEntry.BankAccount = processPayment.BankAccount;
            bookEntry.Ignored = processPayment.Ignored;
            // The link back is set before the entry is stored and added to the collection.
            processPayment.BookEntryHashcode = bookEntry.Hashcode;
            StoringProcessor.HandleStorable(bookEntry);
            dataCollection.BookEntries.Add(bookEntry);

            UpdateConnectedCashBooks(bookEntry);

            return bookEntry;
        }

        /// <summary>
        /// Changes only entries behind manual payments. Text, ExternalID and BankAccount are copied
        /// only when value, date or Ignored differ, so a change to the text alone is not carried
        /// over.
        /// </summary>
        public static BookEntry EditBookEntryForProcessPayment(DataCollection dataCollection, ProcessPayment processPayment)
        {
            var bookEntry = dataCollection.BookEntries[processPayment.BookEntryHashcode];
            if (!processPayment.AutoGeneratedForBookEntry && bookEntry != null)
            {
                if (bookEntry.Value != processPayment.Value || bookEntry.Date != processPayment.Date || bookEntry.Ignored != processPayment.Ignored)
                {
                    bookEntry.Value = processPayment.Value;
                    if (processPayment.Process.ProcessVariation == ProcessVariation.IncomingInvoice)
                    {
                        bookEntry.Value *= -1;
                    }
                    bookEntry.Text = processPayment.Text;
                    bookEntry.ExternalID = processPayment.ExternalID;
                    bookEntry.BankAccount = processPayment.BankAccount;
                    bookEntry.Date = processPayment.Date;
                    bookEntry.Ignored = processPayment.Ignored;
                    bookEntry.HasChanged = true;
                }
            }
            return bookEntry;
        }



        /// <summary>
        /// Collects the entry's own cash book plus each linked process's cash book, without
        /// duplicates, and recalculates and stores each balance.
        /// </summary>
        public static void UpdateConnectedCashBooks(BookEntry bookEntry)
        {
            var connectedCashBooks = new List<CashBook>();
            if (bookEntry.CashBook != null)
            {
                connectedCashBooks.Add(bookEntry.CashBook);
            }
            foreach (var process in bookEntry.Processes)
            {
                connectedCashBooks.AddUnique(process.CashBook);
            }
            foreach (var cashbook in connectedCashBooks)
            {
                cashbook.Balance = CashBookController.CalculateBalance(cashbook);
                StoringProcessor.HandleStorable(cashbook);
            }
        }

        /// <summary>
        /// Returns true if the book entry meets all special payment conditions
        /// (due date, value, skonto, delcredere, central regulation discount and paid value)
        /// or the failing ones are set to be ignored
        /// </summary>
        public static bool CheckSpecialPaymentConditions(DataCollection dataCollection, BookEntry bookEntry, out Person person, 
            out decimal skontoShould, out decimal delcredereShould, out decimal centralRegulationDiscountShould, out decimal shouldPay,
            out bool paymentTargetCheck, out bool valueWithoutDiscountsCheck, out bool skontoCheck, out bool delcredereCheck, out bool centralRegulationDiscountCheck, out bool paidValueCheck)
        {
            // Every check starts as failed, so an entry without a process passes only through its
            // Ignore flags.
            paymentTargetCheck = valueWithoutDiscountsCheck = skontoCheck = delcredereCheck = centralRegulationDiscountCheck = paidValueCheck = false;
            skontoShould = delcredereShould = centralRegulationDiscountShould = shouldPay = 0;
            person = null;
            // Only the first linked process is compared.
            Process process = bookEntry.Processes.FirstOrDefault();
            if (process != null)
            {
                person = bookEntry.Person;
                if (person == null)
                {
                    person = dataCollection.GetPerson(process.Person?.SourceHashcode ?? process.Person.Hashcode, true);
                }
                // Passes when the entry date is on or before the due date; if either date is
                // missing, it fails.
                if (process.InvoiceDueDate != null && bookEntry.Date != null && process.InvoiceDueDate >= bookEntry.Date)
                {
                    paymentTargetCheck = true;
                }
                // The tolerance of 0.03 applies to every amount comparison below.
                var diff = (decimal)0.03;
                if (CompareSpecialPaymentDecimals(bookEntry.ValueWithoutDiscounts, process.TotalPrecalculated, diff))
                {
                    valueWithoutDiscountsCheck = true;
                }
                skontoShould = process.SkontoPrecalculated * -1;
                if (CompareSpecialPaymentDecimals(bookEntry.ValueSkonto, skontoShould, diff))
                {
                    skontoCheck = true;
                }
                // Delcredere is a percentage of the total, e.g. total 1000 with Delcredere 2 gives
                // 20.
                delcredereShould = (process.TotalPrecalculated * person.Delcredere) / 100;
                if (CompareSpecialPaymentDecimals(bookEntry.ValueDelcredere, delcredereShould, diff))
                {
                    delcredereCheck = true;
                }
                centralRegulationDiscountShould = (process.TotalPrecalculated * person.CentralRegulationDiscount) / 100;
                if (CompareSpecialPaymentDecimals(bookEntry.ValueCentralRegulationDiscount, centralRegulationDiscountShould, diff))
                {
                    centralRegulationDiscountCheck = true;
                }
                // For example, a total of 1000 with skontoShould 0, delcredereShould 20 and
                // centralRegulationDiscountShould 10 gives 970.
                shouldPay = process.TotalPrecalculated - skontoShould - delcredereShould - centralRegulationDiscountShould;
                if (CompareSpecialPaymentDecimals(shouldPay, bookEntry.Value, diff))
                {
                    paidValueCheck = true;
                }
            }
            // Each condition must either pass or have its Ignore flag set; a single unmet
            // condition returns false.
            if (paymentTargetCheck || bookEntry.IgnoreDate)
            {
                if (valueWithoutDiscountsCheck || bookEntry.IgnoreValueWithoutDiscounts)
                {
                    if (skontoCheck || bookEntry.IgnoreValueSkonto)
                    {
                        if (delcredereCheck || bookEntry.IgnoreValueDelcredere)
                        {
                            if (centralRegulationDiscountCheck || bookEntry.IgnoreValueCentralRegulationDiscount)
                            {
                                if (paidValueCheck || bookEntry.IgnoreValue)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Passes on equality or within ±scope inclusive, e.g. 10.03 against 10.00 passes and 10.04
        /// fails; a scope of 0 allows only exact matches.
        /// </summary>
        static bool CompareSpecialPaymentDecimals(decimal dec1, decimal dec2, decimal scope = 0.03m)
        {
            if (dec1 == dec2)
            {
                return true;
            }
            else if (scope != 0)
            {
                var dec2low = dec2 - scope;
                var dec2high = dec2 + scope;
                if (dec1 >= dec2low && dec1 <= dec2high)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
