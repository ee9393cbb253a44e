/*
 * Turns down payments into invoice or credit positions on a target process, loads and saves down
 * payments together with their tax and account copies, and checks how far they are billed.
 * CreateInvoicePosition and CreateCreditedInvoicePosition share one builder, which files the new
 * position under a down payment sub group when one exists and writes the position's hashcodes back
 * onto the down payment. The load methods query tax copies, account tax copies and account copies
 * before the down payments that refer to them, and SaveDownPayments stores them in that same
 * order. Most methods go through DataCollection.CurrentInstance rather than the collection passed
 * in.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public static class DownPaymentController
    {
        /// <summary>
        ///     Creates an invoice position based on the given down payment.
        ///     The position will be added to either the corresponding
        ///     down payment sub group or to the positions of the target process.
        /// </summary>
        /// <returns>the created invoice position</returns>
        public static Position CreateInvoicePosition(
            DataCollection dataCollection,
            Process targetProcess,
            DownPayment downPayment
        )
        {
            // Delegates with credited left false, so the price keeps the down payment's sign and
            // the normal invoice hashcodes are set.
            return CreateDownPaymentPosition(dataCollection, targetProcess, downPayment);
        }

        /// <summary>
        ///     Creates an credited invoice position based on the given down payment.
        ///     The position will be added to either the corresponding
        ///     down payment sub group or to the positions of the target process.
        /// </summary>
        /// <returns>the created credited invoice position</returns>
        public static Position CreateCreditedInvoicePosition(
            DataCollection dataCollection,
            Process targetProcess,
            DownPayment downPayment
        )
        {
            // Passing true makes the builder negate the price, prefix the name and fill the
            // credited hashcodes instead.
            return CreateDownPaymentPosition(dataCollection, targetProcess, downPayment, true);
        }

        /// <summary>
        /// Shared builder for both position kinds; on the non-credited path
        /// downPayment.VirtualInvoiceRootPosition is dereferenced, and on the credited path
        /// VirtualCreditedInvoiceRootPosition is, so the matching one must be set.
        /// </summary>
        private static Position CreateDownPaymentPosition(
            DataCollection dataCollection,
            Process targetProcess,
            DownPayment downPayment,
            bool credited = false
        )
        {
            // May return null, in which case the position is added straight to the process and
            // SubGroupHashcode stays null.
            var targetSubGroup = SubGroupController.GetOrCreateDownPaymentSubGroup(dataCollection, targetProcess);

            var invoicePosition = new Position
            {
                IsLoaded = true,
                Process = targetProcess,
                PositionType = PositionType.DownPayment,
                Name = downPayment.Name,
                DayFactor = 1
            };
            invoicePosition.SetAccount(downPayment.Account);
            invoicePosition.SetTax(downPayment.Tax);
            invoicePosition.CostCenter = targetProcess.CostCenter;
            invoicePosition.CounterCostCenter = targetProcess.CounterCostCenter;
            // Down payment positions always use the "GROSS" price presentation, whatever the
            // process uses.
            invoicePosition.PricePresentation = PricePresentation.GetPricePresentation(dataCollection.Configuration, "GROSS");
            invoicePosition.Process = targetProcess;
            invoicePosition.SubGroupHashcode = targetSubGroup?.Hashcode;
            invoicePosition.PositionSubGroup = targetSubGroup;
            invoicePosition.Skonto = true;
            if (!credited)
            {
                invoicePosition.SinglePrice = downPayment.Value;
                // Links the position to the down payment's virtual root so later billing lookups
                // can find it by this hashcode.
                invoicePosition.SourcePositionHashcode = downPayment.VirtualInvoiceRootPosition.Hashcode;

                // Writing the target and position hashcodes back makes the down payment count as
                // invoiced, which the InvoiceProcessHashcode IS NULL filter in
                // LoadInvoiceDueDownPayments relies on.
                downPayment.InvoiceProcessHashcode = targetProcess.Hashcode;
                downPayment.InvoicePositionHashcode = invoicePosition.Hashcode;
            }
            else
            {
                invoicePosition.Name = $"{dataCollection.GetTranslation("GridDeducted")} {invoicePosition.Name}";
                // A down payment of 500 gives a single price of -500 here, so the credit offsets
                // the earlier invoice position.
                invoicePosition.SinglePrice = downPayment.Value * -1;
                invoicePosition.SourcePositionHashcode = downPayment.VirtualCreditedInvoiceRootPosition.Hashcode;

                downPayment.CreditedInvoiceProcessHashcode = targetProcess.Hashcode;
                downPayment.CreditedInvoicePositionHashcode = invoicePosition.Hashcode;
            }

            if (targetSubGroup != null)
            {
                // Queues the position on the sub group, adds the group to the process only if
                // absent, then adds every queued position not already present, so positions queued
                // earlier also reach the process once.
                targetSubGroup.PositionsToAdd.Add(invoicePosition);
                targetProcess.PositionSubGroups.AddUnique(targetSubGroup);
                targetProcess.Positions.AddUniqueRange(targetSubGroup.PositionsToAdd);
            }
            else
            {
                targetProcess.Positions.Add(invoicePosition);
            }

            return invoicePosition;
        }

        /// <summary>
        /// Doubles single quotes so a value fits inside a quoted SQL literal, e.g. ab'c becomes
        /// ab''c; null stays null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Loads the three copy types for the process's non-deleted down payments first, then the
        /// down payments themselves; the final query filters by ProcessHashcode only.
        /// </summary>
        public static List<DownPayment> LoadDownPaymentsForProcess(Process process)
        {
            var processHashcode = EscapeSqlValue(process.Hashcode);
            DataCollection.CurrentInstance.GenericStorableController
                .LoadAll<DownPaymentTaxCopy>(LoadingOptions.Default, null,
                    $"Hashcode IN(SELECT TaxCopyHashcode FROM downpayments WHERE ProcessHashcode = '{processHashcode}' AND IsDeleted = 0)",
                    true);
            // Account tax copies are reached through the account copy join, and deleted account
            // copies are left out.
            DataCollection.CurrentInstance.GenericStorableController
                .LoadAll<DownPaymentAccountTaxCopy>(LoadingOptions.Default, null,
                    $"Hashcode IN(SELECT dac.TaxCopyHashcode FROM downpayment_accountcopies dac INNER JOIN downpayments d ON d.AccountCopyHashcode = dac.Hashcode WHERE d.ProcessHashcode = '{processHashcode}' AND d.IsDeleted = 0 AND dac.IsDeleted = 0)",
                    true);
            DataCollection.CurrentInstance.GenericStorableController
                .LoadAll<DownPaymentAccountCopy>(LoadingOptions.Default, null,
                    $"Hashcode IN(SELECT AccountCopyHashcode FROM downpayments d WHERE d.ProcessHashcode = '{processHashcode}' AND d.IsDeleted = 0)",
                    true);

            return DataCollection.CurrentInstance.GenericStorableController
                .LoadAll<DownPayment>(LoadingOptions.Default, null,
                    $" ProcessHashcode = '{processHashcode}'",
                    true);
        }

        /// <summary>
        /// Finds down payments flagged for automatic invoicing whose due date has passed and which
        /// have no invoice process yet; with no match it returns the empty list without further
        /// queries.
        /// </summary>
        public static List<DownPayment> LoadInvoiceDueDownPayments()
        {
            var downPayments = DataCollection.CurrentInstance.GenericStorableController
                .LoadAll<DownPayment>(LoadingOptions.Default, null,
                    $"AutoGenerateInvoice = 1 AND DueDate <= '{DateTime.Now.ToString("s")}' AND InvoiceProcessHashcode IS NULL",
                    true);

            if (downPayments.Any())
            {
                DataCollection.CurrentInstance.GenericStorableController
                    .LoadAll<DownPaymentTaxCopy>(LoadingOptions.Default, null,
                        $"Hashcode IN ( SELECT TaxCopyHashcode FROM downpayments d WHERE d.Hashcode IN ('{string.Join("', '", downPayments.Select(dp => EscapeSqlValue(dp.Hashcode)))}') )",
                        true);
                DataCollection.CurrentInstance.GenericStorableController
                    .LoadAll<DownPaymentAccountTaxCopy>(LoadingOptions.Default, null,
                        $"Hashcode IN ( SELECT dac.TaxCopyHashcode FROM downpayment_accountcopies dac INNER JOIN downpayments d ON d.AccountCopyHashcode = dac.Hashcode WHERE d.Hashcode IN ('{string.Join("', '", downPayments.Select(dp => EscapeSqlValue(dp.Hashcode)))}') AND dac.IsDeleted = 0 )",
                        true);
                DataCollection.CurrentInstance.GenericStorableController
                    .LoadAll<DownPaymentAccountCopy>(LoadingOptions.Default, null,
                        $"Hashcode IN ( SELECT AccountCopyHashcode FROM downpayments d WHERE d.Hashcode IN ('{string.Join("', '", downPayments.Select(dp => EscapeSqlValue(dp.Hashcode)))}') )",
                        true);

                // Runs the first query again after the copies are loaded and returns the result of
                // this second run.
                downPayments = DataCollection.CurrentInstance.GenericStorableController
                    .LoadAll<DownPayment>(LoadingOptions.Default, null,
                        $"AutoGenerateInvoice = 1 AND DueDate <= '{DateTime.Now.ToString("s")}' AND InvoiceProcessHashcode IS NULL",
                        true);
            }

            return downPayments;
        }

        public static void SaveDownPayment(DataCollection dataCollection, DownPayment downPayment)
        {
            SaveDownPayments(dataCollection, new List<DownPayment> {downPayment});
        }

        /// <summary>
        /// Storage order is tax copies, account tax copies, account copies, then the down payments;
        /// each group is stored and then merged into its DataCollection list without duplicates.
        /// </summary>
        public static void SaveDownPayments(DataCollection dataCollection, List<DownPayment> downPayments)
        {
            #region MySql

            // Down payments without a Tax are skipped here but are still stored further down.
            var taxCopies = downPayments
                .Select(d => d.Tax)
                .Where(t => t != null)
                .ToList();
            StoringProcessor.HandleStorable(taxCopies);
            dataCollection.DownPaymentTaxCopies.AddUniqueRange(taxCopies);
            // The translations of each tax copy are merged into the shared TaxTexts list alongside
            // the copies.
            dataCollection.TaxTexts.AddUniqueRange(
                taxCopies.SelectMany(t => t.Translations).ToList()
            );

            var accountTaxCopies = downPayments
                .Select(d => d.Account?.TaxCopy)
                .Where(t => t != null)
                .ToList();
            StoringProcessor.HandleStorable(accountTaxCopies);
            dataCollection.DownPaymentAccountTaxCopies.AddUniqueRange(accountTaxCopies);
            dataCollection.TaxTexts.AddUniqueRange(
                accountTaxCopies.SelectMany(t => t.Translations).ToList()
            );

            var accountCopies = downPayments
                .Select(d => d.Account)
                .Where(a => a != null)
                .ToList();
            StoringProcessor.HandleStorable(accountCopies);
            dataCollection.DownPaymentAccountCopies.AddUniqueRange(accountCopies);

            StoringProcessor.HandleStorable(downPayments);
            dataCollection.DownPayments.AddUniqueRange(downPayments);

            #endregion
        }

        /// <summary>
        /// Attaches the down payment to the source process, builds its invoice position on the
        /// target, and hands the target's remaining positions to RemovePositions.
        /// </summary>
        public static Position SetBasePropertiesForDownPaymentInvoice(Process sourceProcess, Process target,
            DownPayment downPayment)
        {
            downPayment.Process = sourceProcess;
            sourceProcess.DownPayments.Add(downPayment);

            var invoicePosition = CreateInvoicePosition(DataCollection.CurrentInstance, target, downPayment);
            var targetSubGroup = invoicePosition.PositionSubGroup;

            // The copy is what gets trimmed, so target.Positions is not changed while the loop
            // enumerates it.
            var oldPositions = target.Positions.ToList();
            foreach (var pos in target.Positions)
            {
                // Helper positions and the new invoice position are kept off the removal list;
                // with sub groups enabled only those in the new position's sub group are kept off.
                if (pos.IsHelperPosition || pos == invoicePosition)
                {
                    if (target.UsePositionSubGroups)
                        if (pos.SubGroupHashcode != targetSubGroup?.Hashcode)
                            continue;

                    oldPositions.Remove(pos);
                }
            }

            ArticleDeliveryPositionController.RemovePositions(target, oldPositions);

            // Without remaining positions the new position gets Int32.MaxValue - 1; otherwise one
            // above the smallest Pos, e.g. Pos values 3 and 5 give 4.
            var newPos = Int32.MaxValue - 1;
            if (target.Positions.Count > 0)
                newPos = target.Positions.Min(p => p.Pos) + 1;

            invoicePosition.Pos = newPos;

            return invoicePosition;
        }

        /// <summary>
        /// Returns at most one payment; an empty list means no billed position matched or no
        /// payment was needed.
        /// </summary>
        public static List<ProcessPayment> HandleDownPaymentForTargetInvoice(
            DataCollection dataCollection,
            Process targetProcess,
            List<Position> billedDPPositions,
            DownPayment downPayment,
            bool creditedInvoicePositionsPossible = true
        )
        {
            var newPayments = new List<ProcessPayment>();
            // Any of the four hashcodes recorded on the down payment identifies its billed
            // position.
            var billedDPPosition = billedDPPositions.FirstOrDefault(
                p =>
                    p.Hashcode == downPayment.InvoicePositionHashcode ||
                    p.Hashcode == downPayment.CreditedInvoicePositionHashcode ||
                    p.Hashcode == downPayment.VirtualInvoiceRootPosition?.Hashcode ||
                    p.Hashcode == downPayment.VirtualCreditedInvoiceRootPosition?.Hashcode
            );
            if (billedDPPosition != null)
            {
                // A clone, not the original instance, is attached to the target process.
                DownPayment newDownPayment = new DownPayment();
                downPayment.Clone(ref newDownPayment);
                targetProcess.DownPayments.Add(newDownPayment);

                // Payments are only generated when the caller allows credited positions and the
                // setting does not let down payments reduce the invoice amount.
                if (creditedInvoicePositionsPossible
                    && !dataCollection.IxriNoSettings.DownPaymentsReduceInvoiceAmount)
                {
                    if (!string.IsNullOrEmpty(downPayment.CreditedInvoicePositionHashcode)
                        || downPayment.VirtualCreditedInvoiceRootPosition != null)
                    {
                        billedDPPosition.IsCharged = false;
                        var newProcessPayment = ProcessController.CreateProcessPaymentForProcess(dataCollection,
                            targetProcess, downPayment.Value, downPayment.Name);
                        newProcessPayment.AutoGeneratedForBookEntry = true;
                        newPayments.Add(newProcessPayment);
                    }
                }
            }

            return newPayments;
        }

        /// <summary>
        /// Wanted quantity is 1, so after the helpers under the virtual invoice root are counted,
        /// billed 1 and credited 0 gives true while billed 1 and credited 1 gives false.
        /// </summary>
        public static bool CheckIfFullyInvoiceBilled(DataCollection dataCollection, DownPayment downPayment)
        {
            var status = new ArticleDeliveryStatusHelper();
            status.WantedQuantity = 1;

            var helpers = ArticleDeliveryStatusHelper
                .LoadHelperRecursiveForRootPositions(
                    DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client,
                    downPayment.VirtualInvoiceRootPosition.Hashcode
                );
            ArticleDeliveryStatusHelperController.CalculateStatusQuantities(status, helpers);

            return status.BilledQuantity - status.CreditedQuantity >= status.WantedQuantity;
        }

        /// <summary>
        /// Same check as CheckIfFullyInvoiceBilled, but counted under the virtual credited invoice
        /// root, which must not be null.
        /// </summary>
        public static bool CheckIfFullyCreditedInvoiceBilled(DataCollection dataCollection, DownPayment downPayment)
        {
            var status = new ArticleDeliveryStatusHelper();
            status.WantedQuantity = 1;

            var helpers = ArticleDeliveryStatusHelper
                .LoadHelperRecursiveForRootPositions(
                    DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client,
                    downPayment.VirtualCreditedInvoiceRootPosition.Hashcode
                );
            ArticleDeliveryStatusHelperController.CalculateStatusQuantities(status, helpers);

            return status.BilledQuantity - status.CreditedQuantity >= status.WantedQuantity;
        }
    }
}
