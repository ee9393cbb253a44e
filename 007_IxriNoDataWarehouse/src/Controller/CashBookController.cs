/*
 * Keeps the links from a cash book to its processes and book entries in step in memory and in the
 * database, and sums the linked entries into a balance. Processes are read from DataCollection,
 * which is first extended with the book's archived invoice and credit-note processes when archived
 * ones are not already loaded. Book entries are read through the generic storable controller. The
 * Update methods compare the stored links with the lists held on the CashBook, which callers must
 * edit beforehand, and pass the differences to Remove and Add. Those queue one stored procedure
 * per kind, with a null or the book's hashcode, and then update the objects.
 */
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

namespace IxriNo.DataWarehouse.Controller
{
   public class CashBookController
   {
      public static Decimal CalculateBalance(CashBook cashBook)
      {
         // The balance covers entries linked directly to the book and entries attached to any of
         // the book's qualifying processes.
         var cashBookEntries = CashBookController.LoadAllCashBookBookEntries(cashBook);
         var cashBookProcessesEntries = CashBookController.LoadAllCashBookProcessesBookEntries(CashBookController.LoadAllCashBookProcesses(cashBook));

         return CalculateBalance(cashBookEntries, cashBookProcessesEntries);
      }

      public static Decimal CalculateBalance(List<BookEntry> bookEntries, List<BookEntry> processBookEntries)
      {
         var allBookentries = new List<BookEntry>();
         // Both lists go through AddUniqueRange into one list before summing; for entries worth 10
         // and -4 the balance is 6, and empty input gives 0.
         allBookentries.AddUniqueRange(bookEntries);
         allBookentries.AddUniqueRange(processBookEntries);

         return allBookentries.Sum(be => be.Value);
      }

      public static List<Process> LoadAllCashBookProcesses(CashBook cashBook)
      {
         var dataCollection = DataCollection.CurrentInstance;

         // Archived processes are appended only when the collection lacks them, so the in-memory
         // filter below also sees this book's archived ones. Quotes in the hashcode are doubled
         // because the value is spliced into the query text.
         if( !dataCollection.ProcessesIncludeArchived )
         {
            dataCollection.AppendProcesses( $" cashBookHashcode = '{ cashBook.Hashcode?.Replace( "'", "''" ) }' AND isArchived = 1 AND ( processVariation IN ( { ProcessVariation.Invoice.NumericValue }, { ProcessVariation.CreditNote.NumericValue }, { ProcessVariation.IncomingInvoice.NumericValue }, { ProcessVariation.IncomingCreditNote.NumericValue }, { ProcessVariation.CancelledInvoice.NumericValue }, { ProcessVariation.CancelledCreditNote.NumericValue }, { ProcessVariation.CancelledIncomingInvoice.NumericValue }, { ProcessVariation.CancelledIncomingCreditNote.NumericValue } ) )", null, null );
         }

         // The in-memory filter lists the same variations that the archive query above loads.
         return dataCollection.Processes.Where(p => p.CashBookHashcode == cashBook.Hashcode && p.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CreditNote, ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote, ProcessVariation.CancelledInvoice, ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledIncomingInvoice, ProcessVariation.CancelledIncomingCreditNote)).ToList();
      }

      public static List<BookEntry> LoadAllCashBookProcessesBookEntries(List<Process> processes)
      {
         var bookEntries = new List<BookEntry>();
         
         // Every loaded book entry is checked against every process, so the cost grows with
         // entries times processes. An entry matching several processes goes through AddUnique
         // once per match.
         foreach( BookEntry entry in DataCollection.CurrentInstance.BookEntries )
         {
            foreach( Process process in processes )
            {
               if( entry.Processes.Contains( process ) )
               {
                  bookEntries.AddUnique( entry );
               }
            }
         }

         return bookEntries;
      }

      public static void UpdateAllCashBookProcesses( CashBook cashBook )
      {
         try
         {
            // The old state is what DataCollection holds for the book, and the new state is
            // cashBook.Processes as edited by the caller. Exceptions are logged and swallowed, so
            // a failed sync reaches the caller only through the log.
            List<Process> oldCashBookProcesses = CashBookController.LoadAllCashBookProcesses(cashBook);
            List<Process> newCashBookProcesses = cashBook.Processes;

            IEnumerable<Process> removedProcesses = oldCashBookProcesses.Where(p => !newCashBookProcesses.Contains(p));
            CashBookController.RemoveCashBookProcesses(cashBook, removedProcesses);

            // Removal runs first, and both filtered sequences are materialized inside the Remove
            // and Add methods before those methods change cashBook.Processes.
            IEnumerable<Process> addedCashBookProcesses = newCashBookProcesses.Where(p => !oldCashBookProcesses.Contains(p));
            CashBookController.AddCashBookProcesses(cashBook, addedCashBookProcesses);
         }
         catch( Exception ex )
         {
            ex.Log();
         }
      }

      public static void RemoveAllCashBookProcesses(CashBook cashBook)
      {
         var client = DataCollection.CurrentInstance.Client;

         // Reloading replaces cashBook.Processes with every stored link, so the removal covers all
         // of them, and the list is then emptied.
         cashBook.Processes = CashBookController.LoadAllCashBookProcesses(cashBook);
         CashBookController.RemoveCashBookProcesses(cashBook, cashBook.Processes);
         cashBook.Processes.Clear();
      }

      public static void RemoveCashBookProcesses(CashBook cashBook, IEnumerable<Process> processes)
      {
         Database client = DataCollection.CurrentInstance.Client;
         // Only processes that still point at this book are unlinked, and ToList snapshots them
         // before the loop below removes items from cashBook.Processes.
         List<Process> removedProcesses = processes.Where(p => p.CashBookHashcode == cashBook.Hashcode).ToList();

         if (removedProcesses.Count() > 0)
         {
            // The command is queued, and the delegate fills it when it runs. "@hashcode" in the
            // procedure text is replaced by one parameter per item; three processes give
            // "@hashcode0,@hashcode1,@hashcode2", each bound separately.
            client.QueueDbStoredProcCommand("PUBLIC_PROCESS_UPDATE_CASHBOOK", delegate (IDbCommand command)
            {
               List<string> hashcodes = removedProcesses.Select(p => p.Hashcode).ToList();
               List<string> parameterNames = new List<string>();
               for (int i = 0; i < hashcodes.Count; i++)
               {
                  parameterNames.Add(string.Format("@hashcode{0}", i));
                  command.Parameters.Add(client.CreateParameter(parameterNames[i], hashcodes[i]));
               }

               command.CommandText = command.CommandText.Replace("@hashcode", string.Join(",", parameterNames));
               // Binding a null cash book hashcode is what detaches the listed processes in the
               // database.
               command.Parameters.Add(client.CreateParameter("@cashBookHashcode", null));
               command.ExecuteNonQuery();
            });

            // The in-memory links are cleared right after queueing, without waiting for the queued
            // command to run.
            foreach (Process process in removedProcesses)
            {
               process.CashBook = null;
               cashBook.Processes.Remove(process);
            }
         }
      }

      public static void AddCashBookProcesses(CashBook cashBook, IEnumerable<Process> processes)
      {
         try
         {
            Database client = DataCollection.CurrentInstance.Client;
            // Only processes linked to no cash book that are already in cashBook.Processes are
            // attached, so a process still belonging to another book is skipped.
            List<Process> addedProcesses = processes.Where(p => p.CashBookHashcode == null && cashBook.Processes.Contains(p)).ToList();

            if (addedProcesses.Count() > 0)
            {
               client.QueueDbStoredProcCommand("PUBLIC_PROCESS_UPDATE_CASHBOOK", delegate (IDbCommand command)
               {
                  List<string> hashcodes = addedProcesses.Select(p => p.Hashcode).ToList();
                  List<string> parameterNames = new List<string>();
                  for (int i = 0; i < hashcodes.Count; i++)
                  {
                     parameterNames.Add(string.Format("@hashcode{0}", i));
                     command.Parameters.Add(client.CreateParameter(parameterNames[i], hashcodes[i]));
                  }

                  command.CommandText = command.CommandText.Replace("@hashcode", string.Join(",", parameterNames));
                  // This is the same procedure as removal, but binding this book's hashcode
                  // attaches the processes instead of detaching them.
                  command.Parameters.Add(client.CreateParameter("@cashBookHashcode", cashBook.Hashcode));
                  command.ExecuteNonQuery();
               });

               foreach (Process process in addedProcesses)
               {
                  process.CashBook = cashBook;
                  cashBook.Processes.AddUnique(process);
               }
            }
         }
         catch( Exception ex )
         {
            ex.Log();
         }
      }

      public static List<BookEntry> LoadAllCashBookBookEntries(CashBook cashBook)
      {
         // Loads the stored book entries whose CashBook matches this book;
         // UpdateAllCashBookBookEntries and RemoveAllCashBookBookEntries use the result as the
         // stored state.
         return DataCollection.CurrentInstance.GenericStorableController.LoadAll<BookEntry>(null, (be => be.CashBook == cashBook), null, true);
      }

      public static void UpdateAllCashBookBookEntries(CashBook cashBook)
      {
         try
         {
            // This mirrors the process sync, comparing stored entries with cashBook.BookEntries
            // and logging any exception instead of rethrowing it.
            List<BookEntry> oldCashBookBookEntries = CashBookController.LoadAllCashBookBookEntries(cashBook);
            List<BookEntry> newCashBookBookEntries = cashBook.BookEntries;

            IEnumerable<BookEntry> removedBookEntries = oldCashBookBookEntries.Where(be => !newCashBookBookEntries.Contains(be));
            CashBookController.RemoveCashBookBookEntries(cashBook, removedBookEntries);

            IEnumerable<BookEntry> addedCashBookBookEntries = newCashBookBookEntries.Where(be => !oldCashBookBookEntries.Contains(be));
            CashBookController.AddCashBookBookEntries(cashBook, addedCashBookBookEntries);
         }
         catch (Exception ex)
         {
            ex.Log();
         }
      }

      public static void RemoveAllCashBookBookEntries(CashBook cashBook)
      {
         var client = DataCollection.CurrentInstance.Client;

         // As with processes, reloading makes the removal cover every stored entry before the list
         // is cleared.
         cashBook.BookEntries = CashBookController.LoadAllCashBookBookEntries(cashBook);
         CashBookController.RemoveCashBookBookEntries(cashBook, cashBook.BookEntries);
         cashBook.BookEntries.Clear();
      }

      public static void RemoveCashBookBookEntries(CashBook cashBook, IEnumerable<BookEntry> bookEntries)
      {
         Database client = DataCollection.CurrentInstance.Client;
         // Entries are matched by their CashBook object, not by hashcode as processes are, and
         // ToList snapshots them before cashBook.BookEntries changes.
         List<BookEntry> removedBookEntries = bookEntries.Where(be => be.CashBook == cashBook).ToList();

         if (removedBookEntries.Count() > 0)
         {
            client.QueueDbStoredProcCommand("PUBLIC_BOOKENTRY_UPDATE_CASHBOOK", delegate (IDbCommand command)
            {
               List<string> hashcodes = removedBookEntries.Select(p => p.Hashcode).ToList();
               List<string> parameterNames = new List<string>();
               for (int i = 0; i < hashcodes.Count; i++)
               {
                  parameterNames.Add(string.Format("@hashcode{0}", i));
                  command.Parameters.Add(client.CreateParameter(parameterNames[i], hashcodes[i]));
               }

               command.CommandText = command.CommandText.Replace("@hashcode", string.Join(",", parameterNames));
               command.Parameters.Add(client.CreateParameter("@cashBookHashcode", null));
               command.ExecuteNonQuery();
            });

            foreach (BookEntry bookEntry in removedBookEntries)
            {
               bookEntry.CashBook = null;
               cashBook.BookEntries.Remove(bookEntry);
            }
         }
      }

      public static void AddCashBookBookEntries(CashBook cashBook, IEnumerable<BookEntry> bookEntries)
      {
         try
         {
            Database client = DataCollection.CurrentInstance.Client;
            // Only entries without a cash book that are already in cashBook.BookEntries are
            // attached.
            List<BookEntry> addedBookEntries = bookEntries.Where(p => p.CashBook == null && cashBook.BookEntries.Contains(p)).ToList();

            if (addedBookEntries.Count() > 0)
            {
               client.QueueDbStoredProcCommand("PUBLIC_BOOKENTRY_UPDATE_CASHBOOK", delegate (IDbCommand command)
               {
                  List<string> hashcodes = addedBookEntries.Select(p => p.Hashcode).ToList();
                  List<string> parameterNames = new List<string>();
                  for (int i = 0; i < hashcodes.Count; i++)
                  {
                     parameterNames.Add(string.Format("@hashcode{0}", i));
                     command.Parameters.Add(client.CreateParameter(parameterNames[i], hashcodes[i]));
                  }

                  command.CommandText = command.CommandText.Replace("@hashcode", string.Join(",", parameterNames));
                  command.Parameters.Add(client.CreateParameter("@cashBookHashcode", cashBook.Hashcode));
                  command.ExecuteNonQuery();
               });

               foreach (BookEntry bookEntry in addedBookEntries)
               {
                  bookEntry.CashBook = cashBook;
                  cashBook.BookEntries.AddUnique(bookEntry);
               }
            }
         }
         catch (Exception ex)
         {
            ex.Log();
         }
      }
   }
}
