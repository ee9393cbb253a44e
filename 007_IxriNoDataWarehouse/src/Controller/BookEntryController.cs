/*
 * Checks, column-maps and stores imported book entries (payments) against the shared
 * DataCollection.CurrentInstance. Both AutoMatchBookEntryImportColumns overloads bind CSV headers
 * to importable properties through MatchColumn, which assigns a column only while it has no target
 * yet. CheckItems resolves each item's person and invoice processes, appending translated problems
 * to the item's Hints and, in special-payment mode, setting StatusIsYellow.
 * SaveImportedBookEntries adds the entries to the collection, recomputes paid status of their
 * processes, stores persons and entries, and can archive the process chains of fully paid
 * invoices.
 */
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Static helpers with no fields; every method reads and writes the single
    /// DataCollection.CurrentInstance instead of state of its own.
    /// </summary>
    public class BookEntryController
    {
        /// <summary>
        /// Checks the items which are about to be imported.
        /// </summary>
        /// <param name="items">The items.</param>
        public static void CheckItems(IEnumerable<Models.Handler.BookEntryItem> items, bool isSpecialPaymentConditions)
        {
            DataCollection dataCollection = DataCollection.CurrentInstance;

            int all_invoices_size;
            ProcessSqlFilter.Filter(dataCollection, null, false, false, false, false, null, null, null,
                new List<ProcessVariation> { ProcessVariation.Invoice }, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out all_invoices_size);
            // All comma-separated invoice numbers of the whole batch are gathered first, e.g. "R1,
            // R2" yields R1 and R2, so one FilterNamed call covers them before any per-item lookup
            // in dataCollection.Processes.
            List<string> invoice_numbers = new List<string>();

            foreach (var item in items)
            {
                if (!string.IsNullOrEmpty(item.Content.InvoiceNumber))
                {
                    foreach (var p_identifier in item.Content.InvoiceNumber.Split(','))
                    {
                        invoice_numbers.Add(p_identifier.Trim());
                    }
                } 
            }


            ProcessSqlFilter.FilterNamed(DataCollection.CurrentInstance, identifiers: invoice_numbers);
            foreach (var item in items)
            {
                // Seeded with the existing Hints, so earlier messages are kept and each new
                // problem is appended as its own line.
                StringBuilder errors = new StringBuilder(item.Hints);

                // match person
                if (!string.IsNullOrEmpty(item.Content.PersonNumber))
                {
                    Person matchingPerson;

                    // Debtor entries are matched against customers and every other type, Creditor
                    // included, against suppliers; only Company or Person variations qualify and
                    // the first account-number match wins.
                    if (item.Content.BookEntryType == BookEntryType.Debtor)
                    {
                        matchingPerson = dataCollection.PersonCustomer.FirstOrDefault(p => p.AccountNumber == item.Content.PersonNumber && (p.PersonVariation == PersonVariation.Company || p.PersonVariation == PersonVariation.Person));
                    }
                    else
                    {
                        matchingPerson = dataCollection.PersonSupplier.FirstOrDefault(p => p.AccountNumber == item.Content.PersonNumber && (p.PersonVariation == PersonVariation.Company || p.PersonVariation == PersonVariation.Person));
                    }

                    if (matchingPerson == null)
                    {
                        errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("BookEntryImportErrorPersonNotFound"));
                        item.Content.Person = null;
                    }
                    else if (item.Content.Person != null && item.Content.Person != matchingPerson)
                    {
                        // A previously assigned person that differs from the account-number match
                        // is reported, but the match still replaces it.
                        errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("BookEntryImportErrorPersonChanged"));
                        item.Content.Person = matchingPerson;
                    }
                    else
                    {
                        item.Content.Person = matchingPerson;
                    }
                }
                else
                {
                    // Without an account number the person is always cleared, and the hint names
                    // the debtor or creditor number according to the entry type.
                    if (item.Content.BookEntryType == BookEntryType.Debtor)
                    {
                        errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("BookEntryImportErrorNoDebtorNumber"));
                    }
                    else
                    {
                        errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("BookEntryImportErrorNoCreditorNumber"));
                    }
                    item.Content.Person = null;
                }

                if (!string.IsNullOrEmpty(item.Content.InvoiceNumber))
                {
                    // Each trimmed identifier is checked separately; an unknown one adds
                    // InvoiceNotFound and skips the later checks, so "R1,X" with unknown X gives
                    // one hint and attaches only R1.
                    foreach (var identifier in item.Content.InvoiceNumber.Split(','))
                    {
                        Process process = dataCollection.Processes.FirstOrDefault(p => p.Identifier == identifier.Trim());

                        if (process == null)
                        {
                            errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("BookEntryImportErrorInvoiceNotFound"));
                        }

                        // A found process of the ReLi variation gets the NoInvoice hint but is
                        // still attached below.
                        if(process != null && process.ProcessVariation != ProcessVariation.Invoice && process.ProcessVariation == ProcessVariation.ReLi)
                        {
                            errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("BookEntryImportErrorNoInvoice"));
                        }

                        // Compares the invoice owner's SourceHashcode with the resolved person's
                        // Hashcode; skipped when no person was resolved above.
                        if (process != null && item.Content != null && item.Content.Person != null
                            && process.Person.SourceHashcode != item.Content.Person.Hashcode)
                        {
                            errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("BookEntryImportErrorWrongCustomer"));
                        }

                        // The Contains guard keeps a repeated identifier, e.g. "R1,R1", from
                        // attaching the same process twice.
                        if (process != null && !item.Content.Processes.Contains(process))
                        {
                            item.Content.Processes.Add(process);
                        }
                    }
                }

                // Free-text matching takes every invoice with OpenClaims > 0 whose identifier
                // occurs anywhere in Text by plain substring test, so identifier 100 also matches
                // a text containing 1001.
                if (!string.IsNullOrEmpty(item.Content.Text))
                {
                    IEnumerable<Process> processes = dataCollection.Processes.Where(p => p.ProcessVariation == ProcessVariation.Invoice && p.OpenClaims > 0);

                    List<Process> foundProcesses = new List<Process>();
                    foreach (Process process in processes)
                    {
                        if (item.Content.Text.Contains(process.Identifier))
                        {
                            foundProcesses.AddUnique(process);
                        }
                    }

                    if (foundProcesses.Count > 0)
                    {
                        // The first found invoice's person overwrites the person resolved from the
                        // account number, without a PersonChanged hint; an invoice without person
                        // passes a null hashcode to GetPerson.
                        item.Content.Person = dataCollection.GetPerson(foundProcesses.First().Person?.SourceHashcode, true);

                        item.Content.Processes.AddUniqueRange(foundProcesses);
                    }
                    else
                    {
                        // A text naming no open invoice adds InvoiceNotFound even when the invoice
                        // number column already attached processes.
                        errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("BookEntryImportErrorInvoiceNotFound"));
                    }
                }

                // Hints are written back here, so the special-payment step below only touches
                // StatusIsYellow, Date and the person fields.
                item.Hints = errors.ToString();

                if (isSpecialPaymentConditions)
                {                    
                    // A missing date defaults to today's date before the calculator evaluates the
                    // entry.
                    if (item.Content.Date == null)
                    {
                        item.Content.Date = DateTime.Now.Date;
                    }
                    // only if we have one process, we check the special payment conditions
                    if (item.Content.Processes != null && item.Content.Processes.Count == 1)
                    {
                        // only one invoice should be check
                        bool isMatching = BookEntryPaymentCalculator.CheckSpecialPaymentConditions(dataCollection, item.Content, out Person matchingInvoice, out decimal matchingPaymentDiff, out decimal specialPaymentDiscount, out _, out _, out _, out _, out _, out _, out _, out _);

                        // Yellow marks a single-process entry whose payment does not fit the
                        // special conditions; with two or more processes it is always yellow, and
                        // with none it is left unchanged.
                        item.StatusIsYellow = !isMatching;

                        // The person returned by the calculator fills only an empty person or
                        // account number; values already set are kept.
                        if (item.Content.Person == null)
                        {
                            item.Content.Person = matchingInvoice;
                        }

                        if (string.IsNullOrEmpty(item.Content.PersonNumber))
                        {
                            item.Content.PersonNumber = matchingInvoice.AccountNumber;
                        }
                    }                    
                    else if(item.Content.Processes.Count > 1)
                    {
                        item.StatusIsYellow = true;
                    }
                }
            }
        }

        /// <summary>
        /// Automatically matches the columns of CSV import columns.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="importColumns">The import columns.</param>
        public static void AutoMatchBookEntryImportColumns(List<ImportableProperty> properties, List<ImportColumn> importColumns)
        {
            // Fixed header-to-property table. Only columns still without a target are bound, so a
            // mapping made earlier is kept; several headers (Betrag and Zahlbetrag, or Buchung,
            // Zahldatum and Datum) can each bind a different column to the same property.
            MatchColumn(properties, importColumns, "Betrag", "Value");
            MatchColumn(properties, importColumns, "Buchung", "Date");
            MatchColumn(properties, importColumns, "Wertstellung", "ValueDate");
            MatchColumn(properties, importColumns, "Verwendungszweck", "Text");
            MatchColumn(properties, importColumns, "Beleg-Nr.", "ExternalID");
            MatchColumn(properties, importColumns, "Referenz", "InvoiceNumber");
            MatchColumn(properties, importColumns, "Bruttobetrag", "ValueWithoutDiscounts");
            MatchColumn(properties, importColumns, "Skontobetrag", "ValueSkonto");
            MatchColumn(properties, importColumns, "Delkredere", "ValueDelcredere");
            MatchColumn(properties, importColumns, "ZR_Provision", "ValueCentralRegulationDiscount");
            MatchColumn(properties, importColumns, "Zahlbetrag", "Value");
            MatchColumn(properties, importColumns, "Zahldatum", "Date");
            MatchColumn(properties, importColumns, "", "PersonText");
            MatchColumn(properties, importColumns, "Kundennummer", "DebtorNumber");
            MatchColumn(properties, importColumns, "Datum", "Date");
            MatchColumn(properties, importColumns, "Rechnungsnummer", "InvoiceNumber");
        }

        /// <summary>
        /// Automatically matches the columns of CSV import columns and returns the success status.
        /// </summary>
        /// <param name="properties">The available importable properties.</param>
        /// <param name="importColumns">The import columns.</param>
        /// <param name="isSpecialPaymentConditions">if special payment conditions for debtors is used.</param>
        /// <returns>
        ///   <c>true</c> if required fields were matched; otherwise, <c>false</c>.
        /// </returns>
        public static bool AutoMatchBookEntryImportColumns(List<ImportableProperty> properties, List<ImportColumn> importColumns, out bool isSpecialPaymentConditions)
        {
            // Same table as the overload above, without Datum and Rechnungsnummer, but with the
            // results recorded to decide which import mode applies.
            bool matchedValue = MatchColumn(properties, importColumns, "Betrag", "Value");
            bool matchedDate = MatchColumn(properties, importColumns, "Buchung", "Date");
            bool matchedValueDate = MatchColumn(properties, importColumns, "Wertstellung", "ValueDate");
            bool matchedText = MatchColumn(properties, importColumns, "Verwendungszweck", "Text");
            MatchColumn(properties, importColumns, "Kundennummer", "DebtorNumber");

            //match values for special payment conditions
            bool matchedExternalID = MatchColumn(properties, importColumns, "Beleg-Nr.", "ExternalID");
            bool matchedInvoiceNumber = MatchColumn(properties, importColumns, "Referenz", "InvoiceNumber");
            bool matchedValueWithoutDiscounts = MatchColumn(properties, importColumns, "Bruttobetrag", "ValueWithoutDiscounts");
            bool matchedValueSkonto = MatchColumn(properties, importColumns, "Skontobetrag", "ValueSkonto");
            bool matchedValueDelcredere = MatchColumn(properties, importColumns, "Delkredere", "ValueDelcredere");
            bool matchedValueCentralRegulationDiscount = MatchColumn(properties, importColumns, "ZR_Provision", "ValueCentralRegulationDiscount");
            bool matchedPaymentValue = MatchColumn(properties, importColumns, "Zahlbetrag", "Value");
            MatchColumn(properties, importColumns, "Zahldatum", "Date");
            MatchColumn(properties, importColumns, "", "PersonText");

            // Special payment mode needs all seven of these headers; Zahldatum, Kundennummer and
            // PersonText do not affect either result.
            isSpecialPaymentConditions = matchedExternalID
                                    && matchedInvoiceNumber
                                    && matchedValueWithoutDiscounts
                                    && matchedValueSkonto
                                    && matchedValueDelcredere
                                    && matchedValueCentralRegulationDiscount
                                    && matchedPaymentValue;

            // Example: a statement with Betrag, Buchung, Wertstellung and Verwendungszweck returns
            // true with the flag false; a file with all seven payment headers returns true with
            // the flag true. Columns already mapped count as unmatched, so a second run over the
            // same columns returns false.
            return (matchedValue && matchedDate && matchedValueDate && matchedText)
                    || isSpecialPaymentConditions;
        }

        /// <summary>
        /// Matches the column of CSV import with the corresponding importable target property automatically 
        /// by the csv column and the properties name.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="importColumns">The import columns.</param>
        /// <param name="csvColumnName">Name of the CSV column.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        ///   <c>true</c> on successs; otherwise, <c>false</c>.
        /// </returns>
        private static bool MatchColumn(List<ImportableProperty> properties, List<ImportColumn> importColumns, string csvColumnName, string propertyName)
        {
            // Header comparison is exact and case-sensitive, and only the first column carrying
            // that header is considered.
            ImportColumn importColumn = importColumns.FirstOrDefault(c => c.Column == csvColumnName);
            if (importColumn != null && importColumn.TargetImportableProperty == null)
            {
                // Property names are trimmed before comparing. The target may end up null when no
                // property has that name, yet true is still returned, so true means the column
                // existed and was unassigned, not that a property was found.
                importColumn.TargetImportableProperty = properties.FirstOrDefault(p => p != null && p.Property != null && p.Property.Trim() == propertyName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saves the imported book entries.
        /// </summary>
        /// <param name="itemsToSave">The items to save.</param>
        public static void SaveImportedBookEntries(List<BookEntry> itemsToSave, Func<bool> askArchiveFullyPaidDelegate, Action<int, int> splashScreenProgessDelegate)
        {
            // Announces a total of twice the entry count; later calls pass a position with 0 as
            // the second argument. With 6 entries: total 12, then positions 2, 3, 7 to 12 in the
            // store loop, and 12 at the end.
            splashScreenProgessDelegate(0, itemsToSave.Count * 2);
            
            List<Process> processesToRecalculate = new List<Process>();
            // Processes of all entries; Distinct at the recalculation step removes repeats, e.g.
            // two payments on the same invoice.
            processesToRecalculate.AddRange(itemsToSave.Where(i => i.Processes.Count > 0).SelectMany(i => i.Processes));

            List<Person> personsToUpdate = new List<Person>();
            // The entries' person hashcodes are looked up in the customer or supplier list by
            // entry type, so the list holds the collection's instances as well as each entry's own
            // Person object and may contain a person more than once.
            IEnumerable<string> oldCustomerHashcodes = itemsToSave.Where(i => !string.IsNullOrEmpty(i.Person?.Hashcode) && i.BookEntryType == BookEntryType.Debtor).Select(i => i.Person?.Hashcode);
            IEnumerable<string> oldSupplierHashcodes = itemsToSave.Where(i => !string.IsNullOrEmpty(i.Person?.Hashcode) && i.BookEntryType == BookEntryType.Creditor).Select(i => i.Person?.Hashcode);
            personsToUpdate.AddRange(DataCollection.CurrentInstance.PersonCustomer.Where(p => oldCustomerHashcodes.Contains(p.Hashcode)));
            personsToUpdate.AddRange(DataCollection.CurrentInstance.PersonSupplier.Where(p => oldSupplierHashcodes.Contains(p.Hashcode)));
            personsToUpdate.AddRange(itemsToSave.Where(i => i.Person != null).Select(i => i.Person));
            processesToRecalculate.AddRange(itemsToSave.Where(i => i.Processes.Count > 0).SelectMany(i => i.Processes));

            // Entries join DataCollection.BookEntries before UpdateProcessPaidStatus runs, so the
            // recalculation happens with the new payments already in the collection.
            DataCollection.CurrentInstance.BookEntries.AddRange(itemsToSave.Select(i => i));

            processesToRecalculate = processesToRecalculate.Distinct().ToList();
            // Captured once, passed to the paid-status update and compared against in the person
            // loop below.
            DateTime now = DateTime.Now;
            ProcessController.UpdateProcessPaidStatus(DataCollection.CurrentInstance, processesToRecalculate, now);

            splashScreenProgessDelegate(itemsToSave.Count / 3, 0);

            foreach (Person person in personsToUpdate)
            {
                // A person whose LastBalanceUpdate differs from the captured time is stamped with
                // the current time, flagged as changed and handed to StoringProcessor.
                if (person.LastBalanceUpdate != now)
                {
                    person.LastBalanceUpdate = DateTime.Now;
                    person.HasChanged = true;
                    StoringProcessor.HandleStorable(person);
                }
            }

            splashScreenProgessDelegate(itemsToSave.Count / 2, 0);

            int assignedPaymentsCounter = 0;
            foreach (BookEntry bookEntry in itemsToSave)
            {
                assignedPaymentsCounter++;
                splashScreenProgessDelegate(itemsToSave.Count + assignedPaymentsCounter, 0);

                // IsStored is read before the entry is stored in this loop, so a creation history
                // entry is written only for entries that were not stored before.
                if (!bookEntry.IsStored)
                {
                    HistoryHandlerController.CreateHistoryCreated(DataCollection.CurrentInstance, HistoryParticipatorType.BookEntry, bookEntry);
                }

                bookEntry.HasChanged = true;
                StoringProcessor.HandleStorable(bookEntry);
            }

            // Archiving is offered only under this setting, and FullyPaid is read after
            // UpdateProcessPaidStatus has run on the entries' processes.
            if (DataCollection.CurrentInstance.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
            {
                bool ignoreCheckIfRentalArticlesAreFullyReturned = true;

                List<Process> updatedInvoices = itemsToSave.SelectMany(b => b.Processes).ToList();

                if (updatedInvoices.Any(p => p.ProcessVariation == ProcessVariation.Invoice && p.FullyPaid))
                {
                    // The question is asked once for the whole batch; declining leaves every
                    // process unarchived.
                    if (askArchiveFullyPaidDelegate())
                    {
                        foreach (Process process in updatedInvoices.Where(p => p.ProcessVariation == ProcessVariation.Invoice && p.FullyPaid))
                        {
                            // Gathers every process sharing the invoice's RootProcessHashcode, the
                            // invoice itself included when it is in Processes; an invoice with an
                            // empty root matches nothing and archives nothing.
                            List<Process> childprocesses = DataCollection.CurrentInstance.Processes.Where(p => !string.IsNullOrEmpty(p.RootProcessHashcode) && p.RootProcessHashcode == process.RootProcessHashcode).ToList();

                            // The progress total is reset to the chain length for each archived
                            // invoice.
                            splashScreenProgessDelegate(0, childprocesses.Count);

                            for (int i = 0; i < childprocesses.Count; i++)
                            {
                                splashScreenProgessDelegate(i, 0);

                                // With the flag set to true the condition always holds, so each
                                // process of the chain is archived.
                                if (ignoreCheckIfRentalArticlesAreFullyReturned || ArticleDeliveryController.CheckIfRentalArticlesFullyReturnedTimeless(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, childprocesses[i]))
                                {
                                    ProcessController.ArchiveProcess(DataCollection.CurrentInstance, childprocesses[i], false);
                                }
                            }
                        }
                    }
                }
            }


            // The last call sets the position to the total announced at the start.
            splashScreenProgessDelegate(itemsToSave.Count * 2, 0);
        }
    }
}
