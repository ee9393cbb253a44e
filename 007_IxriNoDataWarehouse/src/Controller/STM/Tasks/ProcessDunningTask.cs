/*
 * Creates dunning reminders for overdue invoices as a scheduled task. Run loads Invoice and ReLi
 * processes and keeps those more than Days1 days past their due date, with no active dunning block
 * and with open claims. For each of these it counts the dated reminders found for the invoice's
 * root process, and that count picks the next stage. CreateDunning clones the invoice, adds
 * prepayment and fee positions for the chosen reminder variation and completes the new process
 * through DunningController. A failure on one invoice is logged and the loop goes on with the
 * next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using CyraRex.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class ProcessDunningTask : ITask
    {
        public string Hashcode { get; set; }

        /// <summary>
        /// Each DaysN/DunningN pair configures one stage. A null DunningN means this task creates
        /// nothing at that stage, so an invoice held at that reminder count gets no later stage
        /// from this task either.
        /// </summary>
        [IntProperty("ProcessDunningTaskDays1")]
        public int Days1 { get; set; }
        [DunningSettingProperty("ProcessDunningTaskDunning1")]
        public Dunning Dunning1 { get; set; }
        [IntProperty("ProcessDunningTaskDays2")]
        public int Days2 { get; set; }
        [DunningSettingProperty("ProcessDunningTaskDunning2")]
        public Dunning Dunning2 { get; set; }
        [IntProperty("ProcessDunningTaskDays3")]
        public int Days3 { get; set; }
        [DunningSettingProperty("ProcessDunningTaskDunning3")]
        public Dunning Dunning3 { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Ignore;

        public void Run()
        {
            List<ProcessVariation> vars = new List<ProcessVariation>
            {
                ProcessVariation.Invoice,
                ProcessVariation.ReLi
            };

            List<Process> invoices = ProcessSqlFilter.FilterNamed(DataCollection.CurrentInstance,
                null,
                true,
                true,
                false,
                false,
                null,
                null,
                null,
                vars, // ProcessVariations
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                0,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null
                );

            DateTime today = DateTime.Now.Date;

            invoices = invoices.Where(i => i.InvoiceDueDate != null).ToList();
            // The comparison is strict: with Days1 = 10, an invoice due 10 days ago is skipped and
            // one due 11 days ago is kept. Invoices dropped here are never looked at for stages
            // two and three either.
            invoices = invoices.Where(i => i.InvoiceDueDate.Value.Date.AddDays(Days1) < today).ToList();
            invoices = invoices.Where(i => !i.IsDunningBlockActive).ToList();

            // Payments are loaded only for the narrowed list, and before OpenClaims is read on the
            // next line.
            ProcessPayment.LoadProcessPaymentsForProcesses(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, invoices);

            invoices = invoices.Where(i => i.OpenClaims > 0).ToList();

            foreach (var invoice in invoices)
            {
                try
                {
                    vars = new List<ProcessVariation>
                    {
                        ProcessVariation.Reminder,
                        ProcessVariation.Reminder2,
                        ProcessVariation.Reminder3
                    };

                    // Same query shape as the invoice load, restricted to the three reminder
                    // variations and filtered by a one-element list holding the invoice's
                    // RootProcessHashcode.
                    List<Process> reminders = ProcessSqlFilter.FilterNamed(DataCollection.CurrentInstance,
                        null,
                        true,
                        true,
                        false,
                        false,
                        null,
                        null,
                        null,
                        vars, // ProcessVariations
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        0,
                        null,
                        null,
                        null,
                        null,
                        Extensions.SingleObjectToList(invoice.RootProcessHashcode),
                        null,
                        null,
                        null,
                        null
                        );

                    // Undated reminders are dropped, so they neither count toward the stage nor
                    // affect lastReminderDate.
                    reminders = reminders.Where(d => d.Date != null).ToList();

                    DateTime? lastReminderDate = null;
                    if (reminders.Count > 0)
                    {
                        lastReminderDate = reminders.Where(d => d.Date != null).Max(d => d.Date.Value).Date;
                    }

                    // The count picks the stage: 0 existing reminders gives Dunning1 at once, 1
                    // gives Dunning2 and 2 gives Dunning3 only after their waits; with three or
                    // more nothing is created.
                    if (reminders.Count == 0 && Dunning1 != null)
                    {
                        CreateDunning(invoice, Dunning1);
                    }
                    else if (reminders.Count == 1 && Dunning2 != null)
                    {
                        if (lastReminderDate != null)
                        {
                            DateTime lastRD = lastReminderDate.Value.Date;
                            // Strict again: a last reminder 7 days ago with Days2 = 7 gives lastRD
                            // + 7 equal to today, so the next reminder waits one more day.
                            if (lastRD.AddDays(Days2) < today)
                            {
                                CreateDunning(invoice, Dunning2);
                            }
                        }
                    }
                    else if (reminders.Count == 2 && Dunning3 != null)
                    {
                        if (lastReminderDate != null)
                        {
                            DateTime lastRD = lastReminderDate.Value.Date;
                            if (lastRD.AddDays(Days3) < today)
                            {
                                CreateDunning(invoice, Dunning3);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logging instead of rethrowing keeps one failing invoice from stopping the
                    // remaining ones.
                    ex.Log();
                }
            }

        }

        /// <summary>
        /// Builds one reminder process from the invoice: load, clone into a fresh Process, link
        /// back to the invoice, add positions, then two DunningController finishing steps.
        /// </summary>
        public void CreateDunning(Process invoice, Dunning dunning)
        {
            Process processNew = new Process();

            // Any InvoiceReminderType other than Reminder or Reminder2 maps to Reminder3, so the
            // variation comes from the dunning setting's type, not from the stage index that chose
            // it.
            ProcessVariation variation = ProcessVariation.Reminder;

            if (dunning.InvoiceReminderType == InvoiceReminderType.Reminder)
            {
                variation = ProcessVariation.Reminder;
            }
            else if (dunning.InvoiceReminderType == InvoiceReminderType.Reminder2)
            {
                variation = ProcessVariation.Reminder2;
            }
            else
            {
                variation = ProcessVariation.Reminder3;
            }

            List<Position> positions = new List<Position>();

            // Loaded before cloning so Clone copies from the loaded invoice data.
            invoice.Load(true, true, false, false, false, false, true, false, false, false, true);
            invoice.Clone(ref processNew, true, true, true, true, null, false, false, false, null);
            processNew.SourceProcessHashcode = invoice.Hashcode;

            // Prepayment positions come first, then the fee position for the target variation;
            // both are computed from the source invoice.
            positions.AddRange(DunningController.CreatePrePaymentPositions(DataCollection.CurrentInstance, invoice, variation));
            positions.AddRange(DunningController.CreateFeePositionForTargetVariation(DataCollection.CurrentInstance, invoice, variation, dunning));
            // Part1 gets the new process with its variation and positions; Part2 then gets both
            // the invoice and the new process, after the positions are attached.
            DunningController.FinishTargetProcessPart1(processNew, variation, positions);
            DunningController.FinishTargetProcessPart2(invoice, processNew);
        }

        /// <summary>
        /// Returns the translated standard no-result message without checking the Days or Dunning
        /// settings.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
