/*
 * Turns down payments that have reached their due date into down-payment invoices. For each due
 * down payment whose source process is an active confirmation or order, Run loads the process
 * fully and creates a target invoice process. It then reserves an identifier, builds the
 * down-payment position, and stores the down payment, source, target and a delivery-status helper.
 * Each down payment is handled inside its own try block, so one failure is logged and the loop
 * continues with the next entry.
 */
using IxriNo.DataWarehouse.Models.STM;
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using System.Windows;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Controller.Export.Csv;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// DownPaymentGenerateTask ist eine Klasse, die von ITask erbt. Sie wird verwendet, um Anzahlungsrechnungen basierend auf den Downpayment-Einträgen in der Datenbank zu erstellen, die die gesetzten Fälligkeitsdaten erreicht haben.
    /// </summary>
    public class DownPaymentInvoiceGeneratorTask : ITask
    {
        public string? Hashcode { get; set; }
        public FailureBehavior FailureBehavior { get { return FailureBehavior.Default; } }

        /// <summary>
        /// The work depends on DataCollection.CurrentInstance being set; it is dereferenced with
        /// the null-forgiving operator throughout.
        /// </summary>
        public void Run()
        {
            List<DownPayment> downpayments = DownPaymentController.LoadInvoiceDueDownPayments();
            foreach (var dp in downpayments)
            {
                try
                {
                    var process = dp.Process;
                    // Down payments without a process, or whose process is cancelled, archived, or
                    // neither a confirmation nor an order, are skipped silently.
                    if (process is not null && !process.IsCancelled && !process.IsArchived && process.ProcessVariation.In(ProcessVariation.Confirmation, ProcessVariation.Order))
                    {
                        // The process is loaded and augmented before conversion so that the target
                        // base is created from the complete process data.
                        process.Load();
                        process.AugmentAll(DataCollection.CurrentInstance, null);

                        Process? targetProcess = null;
                        // A confirmation becomes an invoice and an order becomes an incoming
                        // invoice.
                        if (process.ProcessVariation == ProcessVariation.Confirmation)
                        {
                            targetProcess = ProcessController.CreateTargetProcessBaseForConversion(DataCollection.CurrentInstance!, process, ProcessVariation.Invoice, true);
                        }
                        else
                        {
                            targetProcess = ProcessController.CreateTargetProcessBaseForConversion(DataCollection.CurrentInstance!, process, ProcessVariation.IncomingInvoice, true);
                        }

                        // The number range is chosen by the target's client, process type and
                        // variation, so it must follow the creation of the target process.
                        GenericNumber targetNumber = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance!.GenericNumberAssignments, targetProcess.Client, targetProcess.ProcessType, targetProcess.ProcessVariation);
                        targetProcess.Identifier = targetNumber.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(targetProcess), 0);
                        Position targetPosition = DownPaymentController.SetBasePropertiesForDownPaymentInvoice(process, targetProcess, dp);
                        // The position is wrapped in a single-element list because this call takes
                        // a list of positions.
                        DownPaymentController.HandleDownPaymentForTargetInvoice(DataCollection.CurrentInstance!, targetProcess, targetPosition.SingleObjectToList(), dp, false);

                        //ArticleDeliveryStatusHelper are not yet based on the positions (are used for rental)
                        ArticleDeliveryStatusHelper helper = new ArticleDeliveryStatusHelper();
                        helper.Position = targetPosition;
                        helper.ProcessHashcode = process.Hashcode;
                        helper.Process = process;
                        helper.RootProcessHashcode = process.RootProcessHashcode;
                        // No quantity is delivered for a down-payment invoice; only the charged
                        // amount of the new position is recorded as billed.
                        helper.DeliveredQuantity = decimal.Zero;
                        helper.BilledQuantity = targetPosition.ChargedAmount;

                        // Storing happens only after all objects are built. An exception earlier
                        // in the block leaves nothing stored for this entry, though steps already
                        // done, such as the reserved number, are not undone here.
                        DownPaymentController.SaveDownPayment(DataCollection.CurrentInstance!, dp);
                        StoringProcessor.HandleStorable(process);
                        StoringProcessor.HandleStorable(targetProcess);
                        StoringProcessor.HandleStorable(helper);

                        // Adds the new invoice to the in-memory process list so it is visible
                        // without reloading.
                        DataCollection.CurrentInstance!.Processes.Add(targetProcess);
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged with the down payment it belongs to and is not
                    // rethrown.
                    e.Log(dp);
                }
            }
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance!.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }

}
