/*
 * Builds the extra positions for a dunning process created from a source process, then completes
 * and stores that target process. CreatePrePaymentPositions and
 * CreateFeePositionForTargetVariation both start from CreateBlankFeePosition and only change the
 * type, name and price. FinishTargetProcessPart1 sets the target's variation, date, positions and
 * identifier. FinishTargetProcessPart2 then fills in defaults, stores the target and registers it
 * through DataCollection.CurrentInstance. Part2 passes targetProcess.ProcessVariation to
 * SetDefaultsForProcess, so it relies on Part1 having run first.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Dunning-Controller
    /// </summary>
    public class DunningController
    {
        /// <summary>
        /// Anlegen einer Pre-Payment-Position
        /// </summary>

        public static List<Position> CreatePrePaymentPositions(DataCollection dataCollection, Process sourceProcess, ProcessVariation targetVariation)
        {
            // With no payments on the source, an empty list is returned, so callers can always add
            // the result without a null check.
            List<Position> result = new List<Position>();

            if (sourceProcess.ProcessPayments != null && sourceProcess.ProcessPayments.Count > 0)
            {
                // No article summary is passed, so the tax comes from the source process, and the
                // type is overridden to FeePrePayment.
                Position prePaymentPosition = CreateBlankFeePosition(dataCollection, sourceProcess, null, PositionType.FeePrePayment);
                prePaymentPosition.Name = dataCollection.Configuration.TranslationCollection.GetTranslation("GridDeducted") + " " + dataCollection.Configuration.TranslationCollection.GetTranslation("PrePayment");

                // The amount already paid is the total minus the residual value. For example, a
                // total of 500 with a residual of 300 gives 200.
                decimal prePaymentAmount = sourceProcess.TotalPrecalculated - Process.CalculateResidualValue(sourceProcess.TotalPrecalculated, sourceProcess.PaidClaims);

                // This replaces the presentation chosen from the source's IsGrossPrice in
                // CreateBlankFeePosition, so the deducted amount is always read as gross.
                prePaymentPosition.PricePresentation = PricePresentation.GetPricePresentation(dataCollection.Configuration, "GROSS");

                // The sign is negated so the position reduces the total. decimal.Round uses
                // banker's rounding, so 200.125 becomes -200.12.
                prePaymentPosition.SinglePrice = decimal.Round(prePaymentAmount * -1, 2);

                result.Add(prePaymentPosition);
            }

            return result;
        }

        /// <summary>
        /// Zusatzpositionen für "variation"
        /// </summary>
        public static List<Position> CreateFeePositionForTargetVariation(DataCollection dataCollection, Process sourceProcess, ProcessVariation targetVariation, Dunning dunning)
        {
            // Each fee is added only when its dunning value is nonzero, so a dunning with both
            // values at zero yields an empty list.
            List<Position> result = new List<Position>();

            //Positionen Mahnung
            if (dunning.ProcessingCharge != 0M)
            {
                // The reminder fee keeps the default Fee type, and the dunning's article summary
                // decides its account and tax.
                Position feePosition = DunningController.CreateBlankFeePosition(dataCollection, sourceProcess, dunning.ArticleSummary);
                feePosition.Name = dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderFee");
                feePosition.SinglePrice = dunning.ProcessingCharge;

                result.Add(feePosition);
            }

            if (dunning.BaseRate != 0M)
            {
                Position feePosition = DunningController.CreateBlankFeePosition(dataCollection, sourceProcess, dunning.ArticleSummary, PositionType.LatePaymentInterest);
                feePosition.Name = dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderWarpageInterest");
                // The rate stays on the position as FeePercentageValue, while the money amount is
                // computed separately below.
                feePosition.FeePercentageValue = dunning.BaseRate;

                LatePaymentInterest delays = new LatePaymentInterest();
                DateTime sinceDateTime = delays.GetCaclulateSinceDate(sourceProcess);
                var sum = delays.GetSourceSum(sourceProcess);

                // TimeSpan.Days counts whole days only, so 10 days and 20 hours gives 10. A since
                // date in the future gives a negative count.
                int estimatedValue = (DateTime.Now - sinceDateTime).Days;
                feePosition.SinglePrice = delays.Calculate(estimatedValue, dunning.BaseRate, sum);

                result.Add(feePosition);
            }

            return result;
        }

        /// <summary>
        /// Grundpositionsobjekt mit allen nö. Eigenschaften
        /// </summary>
        public static Position CreateBlankFeePosition(DataCollection dataCollection, Process sourceProcess, ArticleSummary summary, PositionType overwritePositionType = null)
        {
            Position feePosition = new Position();
            // When no type is passed, the position is a plain Fee.
            if (overwritePositionType == null)
            {
                feePosition.PositionType = PositionType.Fee;
            }
            else
            {
                feePosition.PositionType = overwritePositionType;
            }


            // The flags mark the position as loaded in memory but not yet stored.
            feePosition.IsLoaded = true;
            feePosition.IsStored = false;
            feePosition.IsCharged = true;
            feePosition.IsDisposed = true;
            feePosition.ChargedAmount = 1.0M;
            feePosition.WorkingDays = sourceProcess.WorkingDays;
            feePosition.DayFactor = 1.0M;
            feePosition.DayFactorType = PositionDayFactorType.OverrideDayFactor;
            feePosition.DayFactorOverrideValue = 1.0M;
            feePosition.PriceGroup = sourceProcess.PriceGroup;
            // The presentation follows the source process's gross or net flag.
            // CreatePrePaymentPositions overrides it afterwards.
            feePosition.PricePresentation = PricePresentation.GetPricePresentation(dataCollection.Configuration, sourceProcess.IsGrossPrice);
            feePosition.DynamicAmount = 1.0M;
            feePosition.CalculationBase = CalculationBase.GetCalculationBase(dataCollection.Configuration, "GENERAL");

            feePosition.Currency = sourceProcess.Currency;
            feePosition.CurrencyExchangeFactor = sourceProcess.CurrencyExchangeFactor;

            feePosition.Discount = 0.0M;

            // Tax is chosen in this order: the tax of the account found for the article, then the
            // summary's own tax, and without a summary the process tax.
            if (summary != null)
            {

                feePosition.ArticleSummary = summary;

                // The null-conditional passes a null hashcode when the process has no Person.
                Person supplier = dataCollection.GetPerson(sourceProcess.Person?.SourceHashcode, true);

                Account account = ProcessController.GetIncomeAccountFromArticle(dataCollection, supplier, summary);

                if (account != null)
                {
                    feePosition.SetAccount(account);
                    feePosition.SetTax(account.Tax, false);

                    // The flag is set only when an income account was found for the article.
                    feePosition.IsAccountFromArticle = true;
                }
                else
                {
                    feePosition.SetTax(summary.Tax, false);
                }
            }
            else
            {
                feePosition.SetTax(sourceProcess.Tax, false);

            }

            feePosition.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
            feePosition.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;

            return feePosition;
        }

        /// <summary>
        /// Marks the target as new and unsaved, attaches the fee positions and reserves its
        /// identifier.
        /// </summary>
        public static void FinishTargetProcessPart1(Process targetProcess, ProcessVariation targetVariation, List<Position> feePositions)
        {
            //Abschlußbehandlung
            targetProcess.IsLoaded = true;
            targetProcess.IsStored = false;
            targetProcess.ProcessVariation = targetVariation;

            //Datum auf jetzt Setzen.
            targetProcess.Date = DateTime.Now;

            // Only the first existing interest position is flagged as deleted, and only when the
            // new fees include interest.
            if (feePositions.Any(p => p.PositionType == PositionType.LatePaymentInterest))
            {
                //gibt es schon aktuelle Position, die löschen wir dann.
                var lpi = targetProcess.Positions.FirstOrDefault(p => p.PositionType == PositionType.LatePaymentInterest);
                if (lpi != null)
                {
                    lpi.HasChanged = true;
                    lpi.IsDeleted = true;
                }
            }

            // The positions are added after the deletion check, so FirstOrDefault cannot pick the
            // new interest position when the target had none before.
            targetProcess.Positions.AddRange(feePositions);

            // The number range depends on the variation assigned above, so that assignment must
            // stay before this call.
            GenericNumber number = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, targetProcess.Client, targetProcess.ProcessType, targetProcess.ProcessVariation);
            targetProcess.Identifier = number.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(targetProcess), 0);
        }

        public static Process FinishTargetProcessPart2(Process sourceProcess, Process targetProcess)
        {
            targetProcess.ProcessStatus = ProcessStatus.GetStatus("OPEN");

            //Default-Zahlungsprofil
            object paymentObject = ProcessTermsExportSettings.GetObjectForType(DataCollection.CurrentInstance, OwnerType.Payment, targetProcess);
            // The type check also excludes null, and any object that is not a Payment is ignored.
            if (paymentObject != null && paymentObject is Payment)
            {
                targetProcess.SetPayment(paymentObject as Payment);
            }

            ProcessController.SetDefaultAddressForProcess(DataCollection.CurrentInstance, targetProcess);

            ProcessController.SetDefaultTextBlocksForProcess(DataCollection.CurrentInstance, targetProcess);

            //Defaults-Sprache, Mwst, Person, etc. holen/übernehmen...
            ProcessController.SetDefaultsForProcess(DataCollection.CurrentInstance, targetProcess, DataCollection.CurrentInstance.PersonCustomer[targetProcess.Person.SourceHashcode], null, targetProcess?.ProcessVariation);

            //RootProjektHashcode in Soure und Target setzen.
            ProcessController.AssignRootProcessHashcode(sourceProcess, targetProcess);

            // The target is stored before the source's precalculated progress is updated and
            // before the queue is awaited.
            StoringProcessor.HandleStorable(DataCollection.CurrentInstance, new Synchronizing.SynchronizingLogDataAccessObject(DataCollection.CurrentInstance), targetProcess);

            StoringProcessor.UpdateProcessProgressPrecalculated(DataCollection.CurrentInstance, sourceProcess, null);

            DataCollection.CurrentInstance.WaitForQueue();

            // The target is added to the in-memory process list only after the queue wait returns.
            DataCollection.CurrentInstance.Processes.Add(targetProcess);

            //solange nur ein Mahnvorgang für eine Rechnung zulässig ist, wir diese Funktion verwendet.

            Process invoiceProcess = targetProcess.SourceProcessBiased;
            // The invoice biased as the source is loaded before its reminder type is set.
            if (invoiceProcess != null)
            {
                invoiceProcess.Load();

                ProcessController.SetInvoiceReminderType(DataCollection.CurrentInstance, invoiceProcess, true);
            }

            return targetProcess;
        }
    }
}
