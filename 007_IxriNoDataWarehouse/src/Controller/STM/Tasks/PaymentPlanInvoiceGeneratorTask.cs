/*
 * Creates invoices for ongoing payment plans whose next installment is due, at most one invoice
 * per plan per run. Run loads all ongoing plans and preloads their root processes in one batch,
 * then handles each plan in turn. Paused plans never get an invoice and only have their most
 * recent invoice date reset. An intermediate installment becomes an invoice with each position
 * price divided by the installment count. The last installment also absorbs the rounding
 * remainder, books article billing records and marks the plan completed. Each new invoice is added
 * to the shared DataCollection and stored along with the updated plan.
 */
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class PaymentPlanInvoiceGeneratorTask : ITask
    {
        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        /// <summary>
        /// Captured once at construction, so Run works against the DataCollection that was current
        /// when the task was created.
        /// </summary>
        private DataCollection _dataCollection;

        public PaymentPlanInvoiceGeneratorTask()
        {
            _dataCollection = DataCollection.CurrentInstance;
        }

        public void Run()
        {
            var paymentPlans = PaymentPlan.GetAllOngoingPaymentPlans(_dataCollection.Configuration, _dataCollection.Client);

            // Loads every plan's root process in one call before the loop, so GetProcess below can
            // resolve each plan's source process.
            _dataCollection.Processes.EnsureLoaded(paymentPlans.Select(pp => pp.RootProcessHashcode));

            foreach (var paymentPlan in paymentPlans)
            {
                // For a paused plan whose next installment date is already before today,
                // InvoiceMostRecentDate moves to today and the plan is stored; otherwise the plan
                // is left untouched.
                if (paymentPlan.State == PaymentPlanState.Paused)
                {
                    if (PaymentPlanController.GetNextInstallmentDate(paymentPlan) < DateTime.Now.Date)
                    {
                        paymentPlan.InvoiceMostRecentDate = DateTime.Now.Date;
                        paymentPlan.HasChanged = true;
                        StoringProcessor.HandleStorable(paymentPlan);
                    }

                    continue;
                }

                DateTime nextInstallmentDate = PaymentPlanController.GetNextInstallmentDate(paymentPlan);

                // Final installment: for example, Installments 3 and InstallmentsCreated 2 gives 3
                // == 2 + 1. A due date equal to today counts as due.
                if (nextInstallmentDate <= DateTime.Now.Date && paymentPlan.Installments == paymentPlan.InstallmentsCreated + 1)
                {
                    var sourceProcess = _dataCollection.GetProcess(paymentPlan.RootProcessHashcode);
                    // The source process is loaded and augmented before conversion, so the invoice
                    // is built from its full data.
                    sourceProcess.Load();
                    sourceProcess.AugmentAll(_dataCollection);

                    var invoiceProcess = ProcessController.CreateTargetProcessBaseForConversion(_dataCollection, sourceProcess, ProcessVariation.Invoice, true);
                    // The suffix format receives the original event name, this installment's
                    // number and the total, for example 3 and 3 for the last of three.
                    invoiceProcess.EventName = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("PaymentPlanInvoiceNameSuffix"), invoiceProcess.EventName, paymentPlan.InstallmentsCreated + 1, paymentPlan.Installments);

                    foreach (Position p in invoiceProcess.Positions)
                    {
                        // The last price is the rounded share plus what the earlier rounded shares
                        // left over. For SinglePrice 100 over 3 installments, the share is 33.33
                        // and the remainder is 100 - 99.99 = 0.01, so this invoice uses 33.34 and
                        // the three invoices sum to 100.
                        p.SinglePrice = (System.Math.Round(p.SinglePrice / paymentPlan.Installments, 2) * 1) + (p.SinglePrice - System.Math.Round(p.SinglePrice / paymentPlan.Installments, 2) * paymentPlan.Installments);
                    }

                    GenericNumber gn = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, invoiceProcess.Client, invoiceProcess.ProcessType, invoiceProcess.ProcessVariation);

                    // Reserves the next identifier from the number range that matches the
                    // invoice's client, type and variation.
                    invoiceProcess.Identifier = gn.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(invoiceProcess));

                    var results = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForSourceProcess(_dataCollection, invoiceProcess, true, false, true, true, false);
                    ArticleDeliveryController.TryFullBilling(results);

                    // Each result is booked as fully billed and undelivered, and the billed
                    // quantity is copied into the position's ChargedAmount.
                    foreach (var result in results)
                    {
                        result.BilledQuantity = result.SelectedQuantity;
                        result.DeliveredQuantity = 0;
                        result.HasChanged = true;

                        result.Position.ChargedAmount = result.BilledQuantity;
                        result.Position.HasChanged = true;

                        if (result.Article != null)
                        {
                            result.ArticleInstanceHashcode = result.Article.Hashcode;
                        }

                        // Only billed results for plain positions are queued as they are; a
                        // configurable position gets a fresh helper queued further down instead.
                        if (result.BilledQuantity > 0 && !result.IsHelperPosition && !result.Position.IsConfigurable)
                        {
                            _dataCollection.Storables.Enqueue(result);
                        }

                        // Hidden helper positions are removed from the invoice and skip the
                        // configurable handling below.
                        if (result.IsHelperPosition && !result.ShowHelperPosition)
                        {
                            ArticleDeliveryPositionController.RemovePosition(invoiceProcess, result.Position);
                            continue;
                        }

                        if (result.Position.IsConfigurable)
                        {
                            var newHelper = new ArticleDeliveryStatusHelper();
                            newHelper.Position = result.Position;
                            newHelper.ProcessHashcode = result.ProcessHashcode;
                            newHelper.RootProcessHashcode = result.RootProcessHashcode;
                            newHelper.RootPositionHashcode = result.RootPositionHashcode;
                            newHelper.DeliveredQuantity = 0;
                            newHelper.BilledQuantity = result.BilledQuantity;

                            _dataCollection.Storables.Enqueue(newHelper);
                        }
                    }

                    // Completed is set only in this final branch; the intermediate branch leaves
                    // the plan's state unchanged.
                    paymentPlan.InstallmentsCreated++;
                    paymentPlan.InvoiceMostRecentDate = DateTime.Now.Date;
                    paymentPlan.State = PaymentPlanState.Completed;
                    paymentPlan.HasChanged = true;

                    // The invoice is registered in memory and stored before the plan, and the
                    // source process's precalculated progress is updated last.
                    _dataCollection.Processes.Add(invoiceProcess);
                    StoringProcessor.HandleStorable(invoiceProcess);
                    StoringProcessor.HandleStorable(paymentPlan);
                    StoringProcessor.UpdateProcessProgressPrecalculated(_dataCollection, sourceProcess);
                }
                else if (nextInstallmentDate <= DateTime.Now.Date)
                {
                    var sourceProcess = _dataCollection.GetProcess(paymentPlan.RootProcessHashcode);
                    sourceProcess.Load();
                    sourceProcess.AugmentAll(_dataCollection);

                    var invoiceProcess = ProcessController.CreateTargetProcessBaseForConversion(_dataCollection, sourceProcess, ProcessVariation.Invoice, true);
                    invoiceProcess.EventName = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("PaymentPlanInvoiceNameSuffix"), invoiceProcess.EventName, paymentPlan.InstallmentsCreated + 1, paymentPlan.Installments);

                    // An intermediate installment uses only the rounded share, for example 33.33
                    // of 100 over 3. Unlike the final branch, it writes no article delivery or
                    // billing records.
                    foreach (Position p in invoiceProcess.Positions)
                    {
                        p.SinglePrice = (System.Math.Round(p.SinglePrice / paymentPlan.Installments, 2) * 1);
                    }

                    GenericNumber gn = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, invoiceProcess.Client, invoiceProcess.ProcessType, invoiceProcess.ProcessVariation);

                    invoiceProcess.Identifier = gn.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(invoiceProcess));

                    paymentPlan.InstallmentsCreated++;
                    paymentPlan.InvoiceMostRecentDate = DateTime.Now.Date;
                    paymentPlan.HasChanged = true;

                    _dataCollection.Processes.Add(invoiceProcess);
                    StoringProcessor.HandleStorable(invoiceProcess);
                    StoringProcessor.HandleStorable(paymentPlan);
                    StoringProcessor.UpdateProcessProgressPrecalculated(_dataCollection, sourceProcess);
                }
            }
        }
        /// <summary>
        /// Returns the same translated message on every call.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
