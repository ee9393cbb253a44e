/*
 * Runs one-off data migrations tied to database version 132. DoWork calls each step in a fixed
 * order. Most steps guard themselves with a named row in the sys_flags table: CheckFlag reports
 * whether the row is still absent, the step does its work, and SetFlag inserts the row so the step
 * does not run again. Steps persist their changes through StoringProcessor or
 * GenericStorableController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using IxriNo.DataWarehouse.Models.Storable;
using System.Linq.Expressions;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller.Filter;

namespace IxriNo.DataWarehouse.Controller
{
    public static class MigrationController
    {
        /// <summary>
        /// DoWork and the steps only read these four values and never set them within this class.
        /// They must therefore be assigned before DoWork is called, or every version check fails
        /// and no step runs.
        /// </summary>
        public static int DatabaseVersionBefore { get; set; }
        public static int DatabaseBetaVersionBefore { get; set; }
        public static int DatabaseVersionAfter { get; set; }
        public static int DatabaseBetaVersionAfter { get; set; }

        /// <summary>
        /// Add methods for updates which work only in single user mode in this method.
        /// </summary>
        /// <param name="dataCollection"></param>
        public static void DoWork(DataCollection dataCollection)
        {
            DatabaseDeploymentController.GetVersionDatabasePart(DatabaseDeploymentController.GetDatabaseVersion(dataCollection.Client));
            // The steps run in sequence. PrepareSerialStats and ConvertSubGroupTemplates have no
            // catch of their own, so an exception in PrepareSerialStats leaves the sub-group
            // templates unconverted.
            MigrationController.GenerateCreditNoteOutgoingPayments(dataCollection);
            MigrationController.RecalculatePaidClaims(dataCollection);
            MigrationController.PrepareSerialStats(dataCollection);
            MigrationController.ConvertSubGroupTemplates(dataCollection);
        }

        /// <summary>
        /// Collects every process that received a payment on or after a fixed start date. It
        /// rebuilds PaidClaims as the sum of that process's payments and saves only the processes
        /// whose value actually changed.
        /// </summary>
        private static void RecalculatePaidClaims(DataCollection dataCollection)
        {
            try
            {
                // Runs only when the database moves to version 132 from one of the listed beta
                // versions. For any other combination the method does nothing.
                if (MigrationController.DatabaseVersionAfter == 132)
                {
                    if (MigrationController.DatabaseBetaVersionBefore == 336 || MigrationController.DatabaseBetaVersionBefore == 337 || MigrationController.DatabaseBetaVersionBefore == 338 || MigrationController.DatabaseBetaVersionBefore == 336 || MigrationController.DatabaseBetaVersionBefore == 339)
                    {
                        var changedProcesses = new List<Process>();
                        DateTime startDate = new DateTime(2023, 11, 8);

                        foreach (var item in dataCollection.GenericStorableController.LoadAll<ProcessPayment>(LoadingOptions.Default))
                        {
                            if (item.Created >= startDate)
                            {
                                var hc = item.ProcessHashcode;
                                var po = dataCollection.GetProcess(hc);
                                // AddUnique keeps each process once, even when it has several
                                // recent payments.
                                changedProcesses.AddUnique(po);
                            }
                        }

                        foreach (var item in changedProcesses)
                        {
                            decimal pct = item.PaidClaims;
                            // The old PaidClaims is read before Load, and the payments are summed
                            // after it. For example, a stored value of 100 with reloaded payments
                            // of 60 and 50 becomes 110 and is logged.
                            item.Load(true, false, false, false, false, false, true, false, false, false, true);
                            decimal actualPaidClaims = item.ProcessPayments.Sum(p => p.Value);
                            if (pct != actualPaidClaims)
                            {
                                ExceptionLog.Log("Recalulated PaidClaims for " + item.Hashcode + " from " + pct.ToString() + " to " + actualPaidClaims.ToString());
                                item.PaidClaims = actualPaidClaims;
                                // FullyPaid is only ever set to true, when the new sum equals
                                // TotalPrecalculated. A process whose sum now falls short keeps
                                // its previous FullyPaid value.
                                if (item.PaidClaims == item.TotalPrecalculated)
                                {
                                    item.FullyPaid = true;
                                }
                                item.HasChanged = true;
                            }
                        }

                        // All changed processes are stored in one call after the loop. Untouched
                        // processes keep HasChanged false and are filtered out.
                        StoringProcessor.HandleStorable(changedProcesses.Where(p => p.HasChanged)
                            .ToList());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so DoWork continues with the next step.
                ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// Loads the delivery status helpers and serials, recomputes each serial's statistics, and
        /// saves all serials in one call. The flag is written only after the save returns.
        /// </summary>
        private static void PrepareSerialStats(DataCollection dataCollection)
        {
            if (MigrationController.DatabaseVersionAfter == 132)
            {
                string customValue = "SerialStatsPrepared";
                // prüfen ob die Flag "Serials Prepared" vorhanden ist
                if (CheckFlag(dataCollection, customValue))
                {
                    dataCollection.GenericStorableController.LoadAll<SerialDeliveryStatusHelper>();
                    dataCollection.GenericStorableController.LoadAll<Serial>();
                    // Enumerates dataCollection.Serials rather than the result of LoadAll. This
                    // relies on LoadAll filling that collection.
                    foreach (var serial in dataCollection.Serials)
                    {
                        SerialDeliveryController.UpdateSerialStats(dataCollection.Client, serial);
                    }
                    dataCollection.GenericStorableController.Save(dataCollection.Serials.ToList());

                    // eine Flag "Serials Prepared" in der Datenbank setzen, nachdem alles erfolgreich war.
                    SetFlag(dataCollection, customValue);
                }
            }
        }

        /// <summary>
        /// Converts each loaded sub-group template in place once per database. Unlike the other
        /// steps, nothing is saved here, so any persistence happens inside ConvertSubGroupTemplate.
        /// </summary>
        private static void ConvertSubGroupTemplates(DataCollection dataCollection)
        {
            if (MigrationController.DatabaseVersionAfter == 132)
            {
                string customValue = "SubGroupTemplatesConverted";
                if (CheckFlag(dataCollection, customValue))
                {
                    dataCollection.GenericStorableController.LoadAll<SubGroupTemplate>();
                    foreach (var subGroupTemplate in dataCollection.SubGroupTemplates)
                    {
                        SubGroupController.ConvertSubGroupTemplate(subGroupTemplate);
                    }

                    SetFlag(dataCollection, customValue);
                }
            }
        }

        /// <summary>
        /// Mirrors payments on outgoing invoices that settle a credit note. A payment with no
        /// external ID, no bank account and a non-empty Text is treated as a credit-note
        /// settlement, and its Text is matched against a credit note's Identifier.
        /// </summary>
        private static void GenerateCreditNoteOutgoingPayments(DataCollection dataCollection)
        {
            try
            {
                if (MigrationController.DatabaseVersionAfter == 132)
                {
                    string customValue = "CreditNoteOutgoingPaymentsGenerated";
                    if (CheckFlag(dataCollection, customValue))
                    {

                        int totalResults;
                        // The filter loads invoices, ReLi processes and credit notes into
                        // dataCollection.Processes. The invoice loop and the credit-note lookup
                        // below both search that collection.
                        ProcessSqlFilter.Filter(dataCollection, null, false, false, false, false, null, null, null, new List<ProcessVariation>
                    {
                        ProcessVariation.Invoice,
                        ProcessVariation.ReLi,
                        ProcessVariation.CreditNote,
                    }, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out totalResults);

                        foreach (var outgoingInvoice in dataCollection.Processes.Where(p => p.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi)).ToList())
                        {
                            {
                                outgoingInvoice.LoadPayments(true);
                                // For example, an invoice payment of 50 with Text equal to a
                                // credit note's Identifier creates a payment of 50 on that credit
                                // note whose Text is the invoice's Identifier. It also raises the
                                // credit note's CrossChargedCredits by 50.
                                foreach (var crediNoteOutgoingPayment in outgoingInvoice.ProcessPayments
                                    .Where(p => string.IsNullOrEmpty(p.ExternalID)
                                                && string.IsNullOrEmpty(p.BankAccountHashcode)
                                                && !string.IsNullOrEmpty(p.Text)))
                                {
                                    var creditNote = dataCollection.Processes.FirstOrDefault(p => p.ProcessVariation == ProcessVariation.CreditNote && p.Identifier == crediNoteOutgoingPayment.Text);
                                    if (creditNote != null)
                                    {
                                        creditNote.HasChanged = true;
                                        var ingoingCreditNotePayment = new ProcessPayment();
                                        ingoingCreditNotePayment.IsLoaded = true;
                                        ingoingCreditNotePayment.Process = creditNote;
                                        ingoingCreditNotePayment.Date = crediNoteOutgoingPayment.Date;
                                        ingoingCreditNotePayment.Value = crediNoteOutgoingPayment.Value;
                                        ingoingCreditNotePayment.Text = outgoingInvoice.Identifier;
                                        ingoingCreditNotePayment.BookEntryHashcode = crediNoteOutgoingPayment.BookEntryHashcode;
                                        ingoingCreditNotePayment.AutoGeneratedForBookEntry = false;
                                        ingoingCreditNotePayment.Ignored = true;
                                        StoringProcessor.HandleStorable(ingoingCreditNotePayment);
                                        creditNote.ProcessPayments.Add(ingoingCreditNotePayment);
                                        creditNote.CrossChargedCredits += crediNoteOutgoingPayment.Value;
                                        StoringProcessor.HandleStorable(creditNote);

                                        // When the lookup yields a book entry, it is flagged as a
                                        // cross charge and linked to the credit note as well. When
                                        // it yields null, only the credit note is updated.
                                        var bookEntry = dataCollection.BookEntries[crediNoteOutgoingPayment.BookEntryHashcode];
                                        if (bookEntry != null)
                                        {
                                            bookEntry.HasChanged = true;
                                            bookEntry.CrossCharge = true;
                                            bookEntry.Processes.Add(creditNote);
                                            StoringProcessor.HandleStorable(bookEntry);
                                        }
                                    }
                                }
                            }

                        }
                        // The flag is set only after every invoice has been handled. An exception
                        // skips this line and is logged, so the whole step runs again on the next
                        // call.
                        SetFlag(dataCollection, customValue);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// Returns true when no sys_flags row carries the keyword, meaning the step is still
        /// pending. It returns false once the row exists, because ExecuteScalar yields null only
        /// when the query returns no rows.
        /// </summary>
        private static bool CheckFlag(DataCollection dataCollection, string keyWord)
        {
            bool value = false;
            string checkCmd = "SELECT * FROM sys_flags WHERE CustomValue = @keyWord";
            using (var connection = dataCollection.Client.CreateOpenConnection())
            {
                using (var cmd = dataCollection.Client.CreateCommand(checkCmd, connection))
                {
                    var parameter = cmd.CreateParameter();
                    parameter.ParameterName = "@keyWord";
                    // A null keyword is sent as DBNull. In SQL, a comparison with NULL never
                    // matches, so a null keyword always reads as pending.
                    parameter.Value = (object)keyWord ?? DBNull.Value;
                    cmd.Parameters.Add(parameter);
                    if (cmd.ExecuteScalar() == null)
                    {
                        value = true;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Inserts the keyword into sys_flags on its own connection, separate from the connection
        /// used by CheckFlag, and logs the completed step. Calling it twice for the same keyword
        /// inserts a second row.
        /// </summary>
        private static void SetFlag(DataCollection dataCollection, string keyWord)
        {
            string sqlCmdInsertFlag = "INSERT INTO sys_flags ( CustomValue ) VALUES ( @keyWord )";

            using (var connection = dataCollection.Client.CreateOpenConnection())
            {
                using (var cmd = dataCollection.Client.CreateCommand(sqlCmdInsertFlag, connection))
                {
                    var parameter = cmd.CreateParameter();
                    parameter.ParameterName = "@keyWord";
                    parameter.Value = (object)keyWord ?? DBNull.Value;
                    cmd.Parameters.Add(parameter);
                    cmd.ExecuteNonQuery();
                }
            }

            ExceptionLog.Log("Special update successful! " + keyWord);
        }
    }
}
