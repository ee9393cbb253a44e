/*
 * Creates partial-runtime invoices for billing baskets whose automatic invoice date has arrived.
 * Run loads the candidate baskets with a filter and then handles each one in its own try block, so
 * a failing basket is logged and the loop moves on. A due basket that is paused only triggers a
 * reminder. Otherwise its positions and processes are gathered, billing end dates and day factors
 * are set, the invoice is generated, and the basket's schedule is advanced or switched off before
 * it is stored.
 */
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using CyraRex.Controller;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// Scheduled task that bills due billing baskets, optionally only those whose process belongs
    /// to the configured Client.
    /// </summary>
    public class BillingBasketPartialRuntimeInvoiceGeneratorTask : ITask
    {
        /// <summary>
        /// GUID to identify the class.
        /// </summary>
        public string Hashcode { get; set; }

        /// <summary>
        /// Client
        /// </summary>
        [ClientProperty("FormClient")]
        public Client Client { get; set; }

        /// <summary>
        /// Failure behavior defines what happens when a task failes
        /// </summary>
        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        /// <summary>
        /// Run the task
        /// </summary>
        public void Run()
        {
            DataCollection dc = DataCollection.CurrentInstance;

            // load only data which is needed for this task
            dc.GenericStorableController.LoadAll<BillingBasket>(null, null, "NextAutoInvoice<=CURDATE() AND IntervalAutoInvoice<>-1");

            // Iterates over a copied list, so changes to the collection while invoicing do not
            // break the enumeration. The collection can also hold baskets loaded earlier, which is
            // why the due and active checks are repeated below.
            foreach (BillingBasket bb in dc.BillingBaskets.ToList())
            {
                try
                {
                    if (bb.IntervalAutoInvoice == Models.Enum.PaymentInterval.Deactivated
                        || bb.NextAutoInvoice == null)
                        continue;

                    // Baskets without a Process, such as project-only baskets, are never skipped
                    // by the client filter.
                    if (Client != null && bb.Process != null && bb.Process.Client != Client)
                        continue;

                    // Only the date part is used, both for the due check and as the billing end
                    // date.
                    var invoiceDate = bb.NextAutoInvoice.Value.Date;

                    var processes = new List<Process>();

                    if (invoiceDate <= DateTime.Today)
                    {
                        // A paused basket keeps its NextAutoInvoice, so it stays due and gets a
                        // reminder on every run until it is unpaused.
                        if (bb.PauseAutoInvoice)
                        {
                            ReminderController.SendReminderForPausedPartialRuntimeInvoice(DataCollection.CurrentInstance, bb.Process, bb);
                            continue;
                        }

                        // Single quotes in the hashcode are doubled so that the value stays one
                        // quoted literal inside the filter.
                        dc.GenericStorableController.LoadAll<BillingBasketPosition>(null, null, $"BillingBasketHashcode = '{bb.Hashcode?.Replace("'", "''")}'");
                        var basketPositions = dc.BillingBasketPositions.Where(bbp => bbp.BillingBasket == bb).ToList();

                        //Consider ProcessProjects
                        if (bb.Process != null)
                            processes.Add(bb.Process);
                        if (bb.ProcessProject != null)
                            processes.AddRange(bb.ProcessProject.Processes);

                        // The prepared list replaces the gathered one, and its first process
                        // serves as the reference whose BillingType is used.
                        processes = PartialRuntimeController.PrepareProcesses(dc, processes);
                        var referenceProcess = processes.FirstOrDefault();

                        // With no processes, nothing is invoiced and the dates stay unchanged, so
                        // the basket is attempted again on the next run.
                        if (referenceProcess != null)
                        {
                            var positions = processes.SelectMany(p => p.Positions).ToStorableDictionary();
                            var billingPositions = PartialRuntimeController.PositionsToBillingPosition(positions, false, referenceProcess.BillingType);

                            PartialRuntimeController.AugmentBillingBasketPositions(
                                dc,
                                basketPositions,
                                positions,
                                billingPositions);
                            PartialRuntimeController.AugmentArticleDeliveryStatusHelper(dc, processes, billingPositions, false);

                            // Each position first gets the invoice date as its billing end and
                            // then its day factor, in that order.
                            foreach (var x in basketPositions)
                            {
                                PartialRuntimeController.SetBillingBasketPositionBillingEndDate(x, invoiceDate);
                                PartialRuntimeController.SetBillingBasketPositionBillingDayFactor(x);
                            }

                            PartialRuntimeController.SetBillingBasketPositionFlatratesBillingEndDate(basketPositions, false);

                            PartialRuntimeController.GeneratePartialRuntimeProcess(
                                dc,
                                processes,
                                Models.Enum.ProcessVariation.Invoice,
                                bb,
                                false);

                            // clear because checkitems evaluates it wrong
                            basketPositions.ForEach(bbp => bbp.BillingEnd = null);

                            // LastAutoInvoice records the day of the run, which can be later than
                            // invoiceDate when a run was missed.
                            bb.LastAutoInvoice = DateTime.Now.Date;
                            // Called again after the invoice has been generated and before the
                            // IsFullyBilled check below.
                            PartialRuntimeController.AugmentArticleDeliveryStatusHelper(dc, processes, billingPositions, false);

                            // All returns true for an empty list, so a basket with no billing
                            // positions is also deactivated.
                            if (billingPositions.All(bp => bp.IsFullyBilled))
                            {
                                bb.IntervalAutoInvoice = Models.Enum.PaymentInterval.Deactivated;
                                bb.NextAutoInvoice = null;
                            }
                            else
                            {
                                // The next date is counted from the scheduled invoiceDate, not
                                // from today, so a late run keeps the original rhythm.
                                bb.NextAutoInvoice = PaymentIntervalController.CalculateNextOccurrence(invoiceDate, bb.IntervalAutoInvoice);
                            }

                            // HasChanged is set before the basket is handed to the storing
                            // processor.
                            bb.HasChanged = true;

                            StoringProcessor.HandleStorable(bb);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged with the basket as context, and the remaining
                    // baskets are still processed.
                    ex.Log(bb);
                }
            }
        }

        /// <summary>
        /// Validate the task
        /// </summary>
        /// <returns>Empty on success or error message</returns>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
