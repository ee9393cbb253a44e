/*
 * Builds partial invoices, proforma invoices and credit notes from confirmation processes by way
 * of billing baskets. PrepareProcesses selects and loads the source processes,
 * PositionsToBillingPosition and AugmentArticleDeliveryStatusHelper wrap their chargeable
 * positions with the delivery-status helpers already stored for them, and
 * AugmentBillingBasketPositions links stored basket positions back to those objects. The Set*
 * methods then fix each basket position's billing window and day factor.
 * GeneratePartialRuntimeProcess turns one basket into a new process, cutting each position down to
 * the billed working days with ModifyPositionForPartialRuntime, and stores it together with its
 * helpers and payments unless it runs as a preview. The two methods at the end create and store a
 * whole basket for processes with a partial return delivery.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Stateless collection of static helpers; every method works only on the objects and
    /// collections passed in, plus the global DataCollection instance used when storing a generated
    /// process.
    /// </summary>
    public class PartialRuntimeController
    {
        /// <summary>
        /// Returns a new list, not the input list. It holds the confirmations that are neither
        /// archived nor cancelled, followed in credit-note mode by the invoices that pass the same
        /// filter. Any other variation is dropped, and an empty input gives an empty list.
        /// </summary>
        public static List<Models.Storable.Process> PrepareProcesses(DataCollection dataCollection, List<Models.Storable.Process> processes, bool isCreditNoteMode = false)
        {
            var processesToLoad = processes.Where(p => !p.IsArchived && !p.IsCancelled && p.ProcessVariation.In(ProcessVariation.Confirmation)).ToList();

            if (isCreditNoteMode) processesToLoad.AddRange(processes.Where(p => !p.IsArchived && !p.IsCancelled && p.ProcessVariation.In(ProcessVariation.Invoice)).ToList());

            // Positions are loaded for all selected processes in one call before each process runs
            // its own Load.
            Position.LoadPositionsForProcesses(dataCollection.Configuration, dataCollection.Client, processesToLoad);

            foreach (var confirmation in processesToLoad)
            {
                // Despite the loop variable's name, in credit-note mode this also loads the
                // invoices added above.
                confirmation.Load();
            }

            return processesToLoad;
        }

        /// <summary>
        /// Wraps each position that counts for billing in a new BillingPosition, keeping the input
        /// order. IsEnabled is the inverse of isReadOnly, and every result gets the same
        /// processBillingType. Input made up only of skipped positions gives an empty list.
        /// </summary>
        public static List<BillingPosition> PositionsToBillingPosition(IEnumerable<Position> positions, bool isReadOnly, BillingType processBillingType)
        {
            var result = new List<BillingPosition>();

            foreach (var position in positions)
            {
                // if its a headline, a text-position, not charged or optional, we are not interested in it
                if (position.IsHelperPosition || !position.IsChargedEffective || position.OptionalPosition) continue;

                var bp = new BillingPosition
                {
                    Position = position,
                    IsEnabled = !isReadOnly,
                    ProcessBillingType = processBillingType
                };
                // add the correct position to the BillingPosition
                result.Add(bp);
            }

            return result;
        }


        /// <summary>
        /// Changes the passed basket positions in place and returns a new, filtered list. Only
        /// Normal entries are resolved. Their Position comes from the dictionary by
        /// PositionHashcode, their BillingPosition is the first one whose position has the same
        /// hashcode, and BillingStart is copied from that billing position's FirstBillableDay.
        /// </summary>
        public static List<BillingBasketPosition> AugmentBillingBasketPositions(DataCollection dataCollection, List<BillingBasketPosition> billingBasketPositions, StorableDictionary<Position> positions, List<BillingPosition> billingPositions)
        {
            foreach (var billingBasketPosition in billingBasketPositions)
            {
                if (billingBasketPosition.BillingBasketPositionType == BillingBasketPositionType.Normal)
                {
                    billingBasketPosition.Position = positions[billingBasketPosition.PositionHashcode];
                    // Both null checks mean an unresolved Position matches no billing position, so
                    // BillingPosition and then BillingStart end up null.
                    billingBasketPosition.BillingPosition = billingPositions.FirstOrDefault(b => b.Position != null && billingBasketPosition.Position != null && b.Position.Hashcode == billingBasketPosition.Position.Hashcode);
                    billingBasketPosition.BillingStart = billingBasketPosition.BillingPosition?.FirstBillableDay;
                }
            }

            // Because && binds tighter than ||, FlatRate and Text entries are always kept, while
            // any other entry is kept only when both BillingPosition and Position are set. A
            // Normal entry whose lookup failed above is therefore left out of the result.
            return billingBasketPositions.Where(b => b.BillingBasketPositionType.In(BillingBasketPositionType.FlatRate, BillingBasketPositionType.Text) || b.BillingPosition != null && b.Position != null).ToList();
        }


        /// <summary>
        /// Runs the single-process overload once per process on the same billing positions. Each
        /// run assigns Adshs afresh, so with several processes the helpers loaded for the last one
        /// are what remain.
        /// </summary>
        public static void AugmentArticleDeliveryStatusHelper(DataCollection dataCollection, List<Models.Storable.Process> processes, List<BillingPosition> billingPositions, bool isCreditNoteMode)
        {
            foreach (var process in processes)
            {
                AugmentArticleDeliveryStatusHelper(dataCollection, process, billingPositions, isCreditNoteMode);
            }
        }

        /// <summary>
        /// Loads the delivery-status helpers for one process and assigns to every billing position
        /// the ones that belong to it, then lets the billing position recompute its helper-based
        /// values.
        /// </summary>
        public static void AugmentArticleDeliveryStatusHelper(DataCollection dataCollection, Models.Storable.Process process, List<BillingPosition> billingPositions, bool isCreditNoteMode)
        {
            var processHashcode = process.Hashcode;

            if (isCreditNoteMode)
            {
                // In credit-note mode the helpers are loaded for the root process the given
                // process came from, not for the process itself.
                processHashcode = process.RootProcessHashcode;
            }

            var helpers = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(dataCollection.Configuration, dataCollection.Client, processHashcode, isCreditNoteMode);
            foreach (var billingPosition in billingPositions)
            {
                // This branch runs only when crediting an invoice. A confirmation in credit-note
                // mode uses the general matching in the else branch.
                if (isCreditNoteMode && process.ProcessVariation == ProcessVariation.Invoice)
                {
                    // Matches helpers by the exact position hashcode. AdshsSourceProcess gets
                    // those that share the position's source position hashcode, which are the
                    // helpers of the position it was converted from.
                    billingPosition.Adshs = helpers.Where(a => a.PositionHashcode == billingPosition.Position.Hashcode & isCreditNoteMode).ToList();
                    billingPosition.AdshsSourceProcess = helpers.Where(a => a.SourcePositionHashcode == billingPosition.Position.SourcePositionHashcode).ToList();
                }
                else
                {
                    // A helper belongs to the position if its source or root position hashcode is
                    // this position's hashcode. For positions with an article summary that are not
                    // mass articles, it also belongs if its article instance is one of the
                    // position's articles, so mass articles are matched by hashcode only.
                    billingPosition.Adshs = helpers.Where(a => a.SourcePositionHashcode == billingPosition.Position.Hashcode || a.RootPositionHashcode == billingPosition.Position.Hashcode || (billingPosition.Position.ArticleSummary != null && billingPosition.Position.ArticleSummary.ManagementType != ArticleManagementType.MassArticle && billingPosition.Position.Articles.Any(art => art.Hashcode == a.ArticleInstanceHashcode))).ToList();
                }
                // Needs to run after Adshs has been replaced so that the derived values reflect
                // the new helper list.
                billingPosition.CalculatePositionAdshProperties(isCreditNoteMode);
            }



        }


        /// <summary>
        /// Clears DayFactor in every case. For Normal entries the end comes from the planned date,
        /// from the position's last working day when finalInvoicing is set, or is null when neither
        /// applies. The result is then capped at LastBillableDate for any type.
        /// </summary>
        public static void SetBillingBasketPositionBillingEndDate(BillingBasketPosition billingBasketPosition, DateTime? plannedBillingDate, bool finalInvoicing = false)
        {
            billingBasketPosition.DayFactor = null;
            if (billingBasketPosition.BillingBasketPositionType == BillingBasketPositionType.Normal)
            {
                // finalInvoicing takes precedence, so a given plannedBillingDate is ignored when
                // it is true.
                if (plannedBillingDate == null && !finalInvoicing)
                {
                    // not planned
                    billingBasketPosition.BillingEnd = null;
                }
                else if (finalInvoicing)
                {
                    // Null when the basket position has no Position or the position has no last
                    // working day.
                    billingBasketPosition.BillingEnd = billingBasketPosition.Position?.LastWorkingDay?.Date;
                }
                else
                {
                    // Only the date part is kept, so a time of day on the planned date is dropped.
                    billingBasketPosition.BillingEnd = plannedBillingDate.Value.Date;
                }
            }

            // Also applies to FlatRate and Text entries, which keep whatever BillingEnd they
            // already had. For example, a planned day 20 with LastBillableDate on day 15 ends up
            // at day 15.
            if (billingBasketPosition.BillingEnd != null && billingBasketPosition.LastBillableDate != null && billingBasketPosition.BillingEnd > billingBasketPosition.LastBillableDate)
            {
                billingBasketPosition.BillingEnd = billingBasketPosition.LastBillableDate;
            }
        }

        /// <summary>
        /// Clears DayFactor and moves BillingEnd back to FirstBillableDate. BillingStart is not
        /// touched.
        /// </summary>
        public static void SetBillingBasketPositionBillingStartDate(BillingBasketPosition billingBasketPosition)
        {
            billingBasketPosition.DayFactor = null;
            billingBasketPosition.BillingEnd = billingBasketPosition.FirstBillableDate;
        }

        /// <summary>
        /// Gives every flat-rate entry the span and day factor of its child basket positions. Start
        /// is the earliest child start and end is the latest child end. When setDayFactor is true,
        /// the day factor is the largest child day factor. Other entries are left unchanged.
        /// </summary>
        public static void SetBillingBasketPositionFlatratesBillingEndDate(List<BillingBasketPosition> billingBasketPositions, bool setDayFactor)
        {
            var bbps = billingBasketPositions.Where(bbp => bbp.BillingBasketPositionType == BillingBasketPositionType.FlatRate).ToList();
            foreach (var bbp in bbps)
            {
                // Min and Max over nullable values skip nulls and give null when every child value
                // is null or there are no children.
                bbp.BillingStart = bbp.ChildBasketPositions.Select(child => child.BillingStart).Min();
                bbp.BillingEnd = bbp.ChildBasketPositions.Select(child => child.BillingEnd).Max();
                if (setDayFactor)
                {
                    // For example, children with day factors 1.5, null and 2 give the flat rate a
                    // day factor of 2. With setDayFactor false, the flat rate keeps its previous
                    // DayFactor.
                    bbp.DayFactor = bbp.ChildBasketPositions.Select(child => child.DayFactor).Max();
                }
            }
        }

        /// <summary>
        /// Only Normal entries change. With no value and no final invoicing the factor is cleared.
        /// With no value and final invoicing the position's own factor is copied. A given value is
        /// applied only to positions that can have working days.
        /// </summary>
        public static void SetBillingBasketPositionBillingDayFactor(BillingBasketPosition billingBasketPosition, decimal? dayFactor = null, bool finalInvoicing = false)
        {
            if (billingBasketPosition.BillingBasketPositionType == BillingBasketPositionType.Normal)
            {
                if (dayFactor == null && !finalInvoicing)
                {
                    // not planned
                    billingBasketPosition.DayFactor = null;
                    return;
                }
                else if (dayFactor == null && finalInvoicing)
                {
                    billingBasketPosition.DayFactor = billingBasketPosition.Position?.DayFactor;
                }
                else
                {
                    // A given dayFactor wins even when finalInvoicing is true. This branch reads
                    // Position without a null check, so it expects Position to be set. If the
                    // position cannot have working days, the previous DayFactor is kept.
                    if (billingBasketPosition.Position.CanHaveWorkingDays)
                    {
                        billingBasketPosition.DayFactor = dayFactor;
                    }
                }
            }
        }



        /// <summary>
        /// Replaces the position's working days with clones of workingDaysToBill and brings its day
        /// factor in line with them. A day factor from the basket position wins for every billing
        /// type except Free. Otherwise an ignored day factor is recounted from the charged days,
        /// and an overridden one is scaled to the share of days billed.
        /// </summary>
        public static void ModifyPositionForPartialRuntime(Position position, BillingBasketPosition billingBasketPosition, int amountAlreadyBilledWorkingDays, List<WorkingDay> workingDaysToBill)
        {
            // Read before the working days are replaced, because the scaling below needs the
            // original day count.
            var amountPositionWorkingDays = position.WorkingDays.Count;
            position.WorkingDays = WorkingDayController.CloneWorkingDays(workingDaysToBill);
            if (position.BillingType != BillingType.Free)
            {
                // Setting the override here returns early, so neither recalculation below runs.
                if (billingBasketPosition.DayFactor != null)
                {
                    position.DayFactorType = PositionDayFactorType.OverrideDayFactor;
                    position.DayFactorOverrideValue = billingBasketPosition.DayFactor.Value;
                    return;
                }
            }

            if (position.DayFactorType == PositionDayFactorType.IgnoreDayFactor)
            {
                // Counts charged days in the cloned list that was just assigned, not in the
                // original working days.
                position.DayFactor = WorkingDay.GetAmountChargedDays(position.WorkingDays);
            }

            else if (position.DayFactorType == PositionDayFactorType.OverrideDayFactor && workingDaysToBill.Count > 0 && amountPositionWorkingDays > 0)
            {
                // Scales the override by billed days over original days. For example, an override
                // of 10 across 5 working days with 2 days billed becomes 10 / 5 * 2 = 4. The count
                // checks leave the value as it is when either count is zero, instead of dividing
                // by zero or setting it to zero.
                position.DayFactorOverrideValue = position.DayFactorOverrideValue / amountPositionWorkingDays * workingDaysToBill.Count;
            }
        }


        /// <summary>
        /// Turns a billing basket into a new process of the given variation, using the first
        /// process as the template. The basket's positions are walked in Order and turned into
        /// text, flat-rate or cloned positions, and these are trimmed to the billed days for
        /// invoices or to the credited days for credit notes. The positions are then reordered, and
        /// the working days, day factor and down payments of the new process are set. Unless
        /// isPreview is set, the process, payments and collected helpers are stored. Null is
        /// returned when there is no process, no position remains, or any exception occurs.
        /// </summary>
        public static Models.Storable.Process GeneratePartialRuntimeProcess(DataCollection dataCollection, List<Models.Storable.Process> processes, ProcessVariation variation, BillingBasket billingBasket, bool isPreview, DateTime? invoiceStartDate = null, DateTime? invoiceEndDate = null, decimal? overwrittenDayFactor = null, List<Position> downPaymentPositions = null)
        {
            try
            {
                // An empty process list yields null without creating anything.
                Models.Storable.Process process = processes.FirstOrDefault();
                if (process != null)
                {
                    List<ArticleDeliveryStatusHelper> adshs = new List<ArticleDeliveryStatusHelper>();

                    Models.Storable.Process partialProcess = ProcessController.CreateTargetProcessBaseForConversion(dataCollection, process, variation, true);
                    List<Position> origPositions = partialProcess.Positions.ToList();
                    partialProcess.Positions.Clear();

                    // When every source process shares the new process's project, the project's
                    // name is used. Otherwise several processes get the translated
                    // collective-invoice name, while a single process keeps the event name from
                    // the conversion.
                    if (processes.All(p => p.ProcessProjectHashcode == partialProcess.ProcessProjectHashcode))
                    {
                        var pp = dataCollection.ProcessProjects[partialProcess.ProcessProjectHashcode];
                        if (pp != null)
                        {
                            partialProcess.EventName = pp.Name;
                        }
                    }
                    else if (processes.Count() != 1)
                    {
                        partialProcess.EventName = dataCollection.Configuration.TranslationCollection.GetTranslation("CollectiveInvoice");
                    }

                    // Basket positions are taken from the collection-wide list by matching this
                    // basket object and sorted by Order, and each Order becomes the Pos of its
                    // target position.
                    var basketPositions = dataCollection.BillingBasketPositions.Where(b => b.BillingBasket == billingBasket).OrderBy(bbp => bbp.Order).ToList();
                    // Maps a flat-rate basket position's hashcode to the target position created
                    // for it. A child finds its parent only if the parent came earlier in the
                    // sorted list.
                    Dictionary<string, Position> createdBasketPositions = new Dictionary<string, Position>();
                    foreach (var basketPosition in basketPositions)
                    {
                        var targetPosition = new Position() { Pos = basketPosition.Order, Process = partialProcess };

                        // Stays true except for basket positions that match none of the three
                        // branches below.
                        bool add = true;

                        if (basketPosition.BillingBasketPositionType == BillingBasketPositionType.Text)
                        {
                            targetPosition.PositionType = PositionType.Text;
                            targetPosition.Name = basketPosition.Name;
                        }
                        else if (basketPosition.BillingBasketPositionType == BillingBasketPositionType.FlatRate)
                        {
                            // The continue skips the rest of the iteration, including the add step
                            // at the end, so only the first flat rate with a given hashcode
                            // becomes a position.
                            if (createdBasketPositions.ContainsKey(basketPosition.Hashcode))
                            {
                                // no duplicate basketpositions! this is so that parent/childbasketpositon stay correct
                                continue;
                            }
                            targetPosition.PositionType = PositionType.Article;

                            targetPosition.BillingType = BillingType.Normal;

                            targetPosition.Name = basketPosition.Name;
                            targetPosition.DayFactorType = PositionDayFactorType.OverrideDayFactor;
                            // A flat rate without a basket day factor counts as one day.
                            targetPosition.DayFactorOverrideValue = basketPosition.DayFactor.HasValue ? basketPosition.DayFactor.Value : 1m;
                            targetPosition.PricePresentation = partialProcess.IsGrossPrice ? PricePresentation.Gross : PricePresentation.Net;
                            createdBasketPositions.Add(basketPosition.Hashcode, targetPosition);
                        }
                        else if (basketPosition.BillingBasketPositionType == BillingBasketPositionType.Normal && basketPosition.BillingPosition != null && basketPosition.Position != null)
                        {

                            // Pos is assigned again after the clone so that the basket order
                            // applies to the new position. SourcePositionHashcode keeps the link
                            // to the position being billed.
                            basketPosition.Position.Clone(ref targetPosition, keepProcess: false);
                            targetPosition.SourcePositionHashcode = basketPosition.Position.Hashcode;
                            targetPosition.Pos = basketPosition.Order;
                            // Null when no position from the conversion has the same source
                            // position.
                            targetPosition.SubGroupHashcode = origPositions.FirstOrDefault(p => p.SourcePositionHashcode == targetPosition.SourcePositionHashcode)?.SubGroupHashcode;


                            var parent = createdBasketPositions.GetValueOrDefault(basketPosition.ParentBillingBasketPositionHashcode);
                            if (parent != null)
                            {
                                // The move works on a temporary list made of the process's
                                // positions plus this one. The final order is rebuilt after the
                                // loop by grouping children under their parents.
                                if (parent.Pos >= targetPosition.Pos)
                                {
                                    // move the dependent position to the first position after the parent. only if the positions were not changed on creation
                                    var positionsClone = partialProcess.Positions.ToList();
                                    positionsClone.Add(targetPosition);
                                    OrderableController.MoveToPosition(positionsClone, parent, targetPosition.Pos);
                                }
                                // A child of a flat rate is not charged on its own. A normally
                                // billed child becomes a flat-rate item whose daily rate is its
                                // undiscounted first-day net subtotal, its price is added to the
                                // parent, and its prices are hidden.
                                if (targetPosition.BillingType == BillingType.Normal)
                                {
                                    targetPosition.DailyFlatRate = targetPosition.SubtotalNetFirstDayNotDiscounted;
                                    targetPosition.BillingType = BillingType.FlatRate;
                                }



                                targetPosition.AddPriceToBasePosition = true;
                                targetPosition.IsCharged = false;
                                targetPosition.ShowPrices = false;
                                targetPosition.ParentPositionHashcode = parent.Hashcode;


                            }

                            if (variation.In(ProcessVariation.Invoice, ProcessVariation.ProformaInvoice))
                            {
                                ArticleDeliveryStatusHelper statusHelper = null;
                                // This continue drops the position from the new process. A
                                // position that cannot have working days is billed only once, so
                                // any earlier billed day excludes it.
                                if (!basketPosition.Position.CanHaveWorkingDays && basketPosition.BillingPosition.LastBilledDay != null)
                                {
                                    // if the article position is not work-related, don't bill it a second time
                                    continue;
                                }

                                // price has to be set correctly
                                statusHelper = ProcessConvertController.CreateInvoiceStatusHelper(basketPosition.Position, targetPosition, targetPosition.ChargedAmount);

                                // A Delivery was already executed for this target position
                                // there is need to fast-forward the the FirstBilledDay to the processes start day, if he was charged during another process
                                // there may be a better way to do this, but until now this is the first time that a confirmation can be invoiced, that has
                                // technically already been confirmed
                                if (basketPosition.BillingPosition.LastBilledDay != null && targetPosition.LastWorkingDay != null)
                                {
                                    // Billing continues the day after the last billed day, so a
                                    // last billed day 10 makes day 11 the first billed day. This
                                    // only happens when the new position has a last working day.
                                    statusHelper.FirstBilledDay = basketPosition.BillingPosition.LastBilledDay.Value.AddDays(1);
                                }

                                // With no earlier billing, the first charged working day is used.
                                // A helper that bills a zero quantity then drops the position.
                                // That zero check applies only in this case.
                                if (statusHelper.FirstBilledDay == null)
                                {
                                    statusHelper.FirstBilledDay = basketPosition.Position.FirstChargedWorkingDay;
                                    if (statusHelper.BilledQuantity == 0)
                                    {
                                        continue;
                                    }
                                }

                                // The window ends at the last charged working day unless a basket
                                // end is set for a position with working days. In that case the
                                // earlier of the two is used, so a basket end on day 15 and a last
                                // charged day 20 give day 15.
                                if (basketPosition.BillingEnd == null || !basketPosition.Position.CanHaveWorkingDays)
                                {
                                    statusHelper.LastBilledDay = basketPosition.Position.LastChargedWorkingDay;
                                }
                                else
                                {
                                    statusHelper.LastBilledDay = DateTimeController.GetSmallerDateTime(basketPosition.BillingEnd, basketPosition.Position.LastChargedWorkingDay);
                                }

                                // now get all workingdays that are now billed
                                List<WorkingDay> workingDaysToBill = new List<WorkingDay>();
                                // When either day is missing, the position keeps its cloned
                                // working days and its day factor unchanged.
                                if (statusHelper.FirstBilledDay != null && statusHelper.LastBilledDay != null)
                                {
                                    // The continue here drops the position from the new process.
                                    if (statusHelper.FirstBilledDay.Value.Date > statusHelper.LastBilledDay.Value.Date)
                                    {
                                        // there is nothing to bill
                                        continue;
                                    }
                                    if (statusHelper.FirstBilledDay.Value.Date == statusHelper.LastBilledDay.Value.Date) // special case to enable billing for events with multiple workingdays on one day..
                                    {
                                        // Matches only the date, ignoring the time, and keeps
                                        // event days only. This way several working days on a
                                        // single date can all be billed.
                                        workingDaysToBill = basketPosition.Position.WorkingDays.Where(wd => wd.Date.Date == statusHelper.FirstBilledDay.Value.Date && wd.IsEventDay).ToList();
                                    }
                                    else
                                    {
                                        // Takes the event days from the first billed date through
                                        // the last billed day. These become the position's only
                                        // working days in the next call.
                                        workingDaysToBill = basketPosition.Position.WorkingDays.Where(wd => wd.Date <= statusHelper.LastBilledDay && wd.Date >= statusHelper.FirstBilledDay.Value.Date && wd.IsEventDay).ToList();
                                    }

                                    // these have already been billed and are subtracted from the billable days. 
                                    var workingDaysAlreadyBilled = basketPosition.Position.WorkingDays.Where(wd => wd.Date < statusHelper.FirstBilledDay.Value.Date).ToList();
                                    // Cuts the target position down to the billed days and
                                    // rescales its day factor as described on
                                    // ModifyPositionForPartialRuntime.
                                    ModifyPositionForPartialRuntime(targetPosition, basketPosition, workingDaysAlreadyBilled.Count, workingDaysToBill);
                                }

                                // make sure the parentposition got all its workingday charges. THIS IS AN ENDBILLING HACK
                                if (parent != null)
                                {
                                    WorkingDay.GetUniqueWorkingDays(parent.WorkingDays, targetPosition.WorkingDays);
                                }



                                // only neeed to save the article deliverystatus helpers when invoicing
                                if (variation == ProcessVariation.Invoice)
                                {
                                    // Only real invoices, not proforma invoices, mark the helper
                                    // and position as changed and set the charged amount to the
                                    // helper's billed quantity.
                                    statusHelper.HasChanged = true;
                                    targetPosition.ChargedAmount = statusHelper.BilledQuantity;
                                    targetPosition.HasChanged = true;
                                    if (statusHelper.Article != null)
                                    {
                                        statusHelper.ArticleInstanceHashcode = statusHelper.Article.Hashcode;
                                    }
                                    // Only non-helper helpers with a nonzero quantity are
                                    // collected for storing. A zero-quantity helper is not stored,
                                    // but its position is still added.
                                    if (statusHelper.BilledQuantity != 0 && !statusHelper.IsHelperPosition)
                                    {
                                        adshs.Add(statusHelper);
                                    }
                                    else if (statusHelper.IsHelperPosition && !statusHelper.ShowHelperPosition)
                                    {
                                        // A helper position that is not meant to be shown is left
                                        // out of the new process entirely.
                                        continue;
                                    }
                                    // A negative down payment stays in the invoice but is not
                                    // charged when the setting says down payments do not reduce
                                    // the invoice amount.
                                    if (targetPosition.PositionType == PositionType.DownPayment && targetPosition.SinglePrice < 0 && !dataCollection.IxriNoSettings.DownPaymentsReduceInvoiceAmount)
                                    {
                                        targetPosition.IsCharged = false;
                                    }
                                    
                                }

                            }
                            else if (variation == ProcessVariation.CreditNote)
                            {
                                // For credit notes, BillingEnd marks the first credited day.
                                // Outside preview, the earlier helpers of the position are
                                // adjusted to match, and each changed helper is collected for
                                // storing. Helpers that match no case are left as they are.
                                if (!isPreview)
                                {
                                    foreach (var adsh in basketPosition.BillingPosition.Adshs)
                                    {
                                        // A helper whose whole billed range starts on or after the
                                        // credit start is deleted. For example, a helper billed
                                        // for days 10–20 with a basket end on day 8 is removed.
                                        if (adsh.BilledQuantity > 0
                                            && adsh.FirstBilledDay != null
                                            && adsh.LastBilledDay != null
                                            && basketPosition.BillingEnd != null
                                            && adsh.LastBilledDay >= basketPosition.BillingEnd
                                            && basketPosition.BillingEnd <= adsh.FirstBilledDay)
                                        {
                                            // This fixed text is stored as the helper's comment.
                                            adsh.Comment = "Deleted due to CreditNote";
                                            adsh.IsDeleted = true;
                                            adsh.HasChanged = true;
                                            adshs.Add(adsh);
                                            continue;
                                        }
                                        else if (adsh.BilledQuantity > 0
                                            && adsh.FirstBilledDay != null
                                            && adsh.LastBilledDay != null
                                            && basketPosition.BillingEnd != null
                                            && adsh.LastBilledDay >= basketPosition.BillingEnd
                                            && basketPosition.BillingEnd > adsh.FirstBilledDay)
                                        {
                                            // A helper that started before the credit start and
                                            // runs to or past it is shortened. For example, a
                                            // range of days 10–20 with a basket end on day 15
                                            // keeps days 10–14, and the comment records the old
                                            // last day.
                                            adsh.Comment = "LastBilledDay changed from " + adsh.LastBilledDay.Value.ToString("yyyy-MM-dd") + " due to CreditNote";
                                            adsh.LastBilledDay = basketPosition.BillingEnd.Value.AddDays(-1);
                                            adsh.HasChanged = true;
                                            adshs.Add(adsh);
                                            continue;
                                        }
                                        else if (adsh.LastBilledDay == null && basketPosition.BillingPosition.IsFullyBilled && !basketPosition.CanHaveBillableDate)
                                        {
                                            // A helper without a last billed day on a fully billed
                                            // position whose basket position cannot have a
                                            // billable date is deleted. The billing position is
                                            // then no longer marked as fully billed.
                                            adsh.Comment = "Deleted due to CreditNote";
                                            adsh.IsDeleted = true;
                                            adsh.HasChanged = true;
                                            adshs.Add(adsh);
                                            basketPosition.BillingPosition.IsFullyBilled = false;
                                            continue;
                                        }
                                    }
                                }

                                // The credited days run from BillingEnd to LastBillableDate. This
                                // runs in preview too, so a preview credit note shows the same
                                // days without touching any helper.
                                List<WorkingDay> workingDaysToBill = WorkingDay.GetWorkingDaysFromDateTime(basketPosition.BillingEnd, basketPosition.LastBillableDate);
                                ModifyPositionForPartialRuntime(targetPosition, basketPosition, 0, workingDaysToBill);
                            }
                        }
                        else
                        {
                            // Reached by Normal entries without a resolved Position or
                            // BillingPosition and by any other type. Such entries produce no
                            // position.
                            add = false;
                        }

                        // diable adshs for positions which were discounted
                        if (add && targetPosition.TotalNet == 0 && targetPosition.SinglePrice != 0 && variation != ProcessVariation.CreditNote && targetPosition.PositionType != PositionType.DownPayment)
                        {
                            // Such a position is not added, but a helper already collected for it
                            // stays in the list and is still stored, now detached from any
                            // position.
                            adshs.Where(a => a.Position == targetPosition).ToList().ForEach(a => { a.Position = null; a.PositionHashcode = null; });
                        }
                        else if (add)
                        {
                            partialProcess.Positions.Add(targetPosition);
                        }
                    }

                    ArticleDeliveryPositionController.RemoveEmptyPositions(partialProcess, false);

                    // If removing empty positions leaves nothing, nothing is stored and the method
                    // returns null.
                    if (partialProcess.Positions.Count > 0)
                    {

                        // needed for RootPositionHashocde and ParentPositionHashcode to get the matching TargetPositionHashcode and TargetParentPositionHashcode
                        Models.Storable.Process.ReplaceReferenceParentHashcodeFromCopiedPosition(partialProcess.Positions);

                        // sorting
                        List<Position> finalOrdering = new List<Position>();
                        // Groups positions by parent hashcode, each group in Order. Each top-level
                        // position is followed by its own children, and the result is numbered
                        // from 1. For example, A (order 1), C (order 2) and a child B of A (order
                        // 3) become A=1, B=2, C=3. A child whose parent is not top-level keeps its
                        // old Pos.
                        var lookup = partialProcess.Positions.OrderBy(bbPos => bbPos.Order).ToLookup(bbp => bbp.ParentPositionHashcode);
                        foreach (var p in lookup[null])
                        {
                            finalOrdering.Add(p);
                            finalOrdering.AddRange(lookup[p.Hashcode]);
                        }
                        int i = 1;
                        foreach (var p in finalOrdering)
                        {
                            p.Pos = i;
                            i++;
                        }
                        // /sorting

                        List<ProcessPayment> processPayments = new List<ProcessPayment>();
                        if (downPaymentPositions != null)
                        {
                            // Only down-payment positions with a charged amount of exactly 1 count
                            // as already due. Payments are built for the down payments of the
                            // template process only.
                            var downPaymentPositionsToDate = downPaymentPositions.Where(p => p.ChargedAmount == 1m).ToList();
                            foreach (DownPayment downPayment in process.DownPayments)
                            {
                                List<ProcessPayment> newProcessPayments = DownPaymentController.HandleDownPaymentForTargetInvoice(dataCollection, partialProcess, downPaymentPositionsToDate, downPayment);
                                processPayments.AddRange(newProcessPayments);
                            }
                        }


                        // Keeps each subgroup that some remaining position still uses, once, in
                        // its existing order.
                        List<PositionSubGroup> subGroups = new List<PositionSubGroup>();
                        foreach (var positionSubGroup in partialProcess.PositionSubGroups)
                        {
                            if (partialProcess.Positions.Any(p => p.SubGroupHashcode == positionSubGroup.Hashcode) && !subGroups.Contains(positionSubGroup))
                            {
                                subGroups.Add(positionSubGroup);
                            }
                        }
                        partialProcess.PositionSubGroups = subGroups;

                        Models.Storable.Process.ReplaceReferenceParentHashcodeFromCopiedPosition(partialProcess.Positions);
                        Models.Storable.Position.CalculatePositionDisplayIndex(dataCollection.Configuration, partialProcess.Positions, partialProcess.PositionSubGroups);

                        // When no period is passed in, it comes from the new positions' working
                        // days, or from the template process's working days if the positions have
                        // none. The process working days are then built from that start and end.
                        var positionWorkingDays = WorkingDay.GetWorkingDaysForProcessFromPositions(dataCollection.Configuration, dataCollection.Client, partialProcess.Positions);
                        if (invoiceStartDate == null)
                        {
                            if (positionWorkingDays.Count > 0)
                            {
                                invoiceStartDate = WorkingDayController.GetStartTime(positionWorkingDays);
                            }
                            else
                            {
                                invoiceStartDate = WorkingDayController.GetStartTime(process.WorkingDays);
                            }
                        }
                        if (invoiceEndDate == null)
                        {
                            if (positionWorkingDays.Count > 0)
                            {
                                invoiceEndDate = WorkingDayController.GetEndTime(positionWorkingDays);
                            }
                            else
                            {
                                invoiceEndDate = WorkingDayController.GetEndTime(process.WorkingDays);
                            }
                        }
                        partialProcess.WorkingDays = Models.Storable.WorkingDay.GetWorkingDaysFromDateTime(invoiceStartDate, invoiceEndDate);

                        // The process always uses an overridden day factor: either the given one
                        // or the largest position day factor. The Count check above means Max
                        // always has at least one position to compare.
                        if (overwrittenDayFactor != null)
                        {
                            partialProcess.OverwrittenDayFactor = overwrittenDayFactor.Value;
                            partialProcess.DayFactorType = PositionDayFactorType.OverrideDayFactor;
                        }
                        else
                        {
                            partialProcess.OverwrittenDayFactor = partialProcess.Positions.Max(pos => pos.DayFactor);
                            partialProcess.DayFactorType = PositionDayFactorType.OverrideDayFactor;
                        }

                        // only save if planning
                        if (!isPreview)
                        {
                            // Only invoices are connected back to each of their source processes.
                            if (variation == ProcessVariation.Invoice)
                            {
                                foreach (var source in processes)
                                {
                                    OrderConnectionController.Connect(dataCollection, source, partialProcess, ProcessNodeConnectionType.Invoice);
                                }
                            }
                            ProcessConvertController.CreateIdentifier(partialProcess);
                            ProcessController.UpdatePriceInfo(dataCollection, partialProcess);
                            StoringProcessor.HandleStorable(partialProcess);
                            // The process is added to the global DataCollection.CurrentInstance,
                            // not to the dataCollection parameter.
                            DataCollection.CurrentInstance.Processes.Add(partialProcess);

                            // Payments are attached, stored and booked only after the process
                            // itself has been stored.
                            foreach (var processPayment in processPayments)
                            {
                                partialProcess.ProcessPayments.Add(processPayment);
                                StoringProcessor.HandleStorable(processPayment);
                                BookEntryPaymentCalculator.CreateBookEntryForProcessPayment(dataCollection, processPayment);
                            }

                            // Stores every helper collected above, including those created for
                            // invoices, those deleted or shortened for credit notes, and those
                            // detached from discounted positions.
                            StoringProcessor.HandleStorable(adshs);
                        }

                        return partialProcess;
                    }

                }
            }
            catch (Exception err)
            {
                // Any exception is logged and the method falls through to return null, so callers
                // see the same result as when there is nothing to bill.
                err.Log();
            }

            return null;
        }


        /// <summary>
        /// Invoices which were created from a partial return delivery only contain a subset of the delivery-positions
        /// Change this by adding a new billingbasketposition for every Position of the receiptReturn-Process
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="sourceProcess"></param>
        /// <param name="receiptReturnProcess"></param>
        public static void CreatePartialInvoiceForPartialReturnDelivery(DataCollection dataCollection, Models.Storable.Process sourceProcess, Models.Storable.Process receiptReturnProcess)
        {
            // Creates and stores a new basket named after the count of in-memory invoices of the
            // source process. For example, two existing invoices give the partial-invoice label
            // followed by 3. It then adds one Normal basket position for each position of the
            // return process, mapped back to its source position.
            var existingInvoices = ProcessSqlFilter.Filter(dataCollection, null, false, false, false, false, null,null,null, new List<ProcessVariation>() { ProcessVariation.Invoice }, null, null,null,null, null,null,null,null,null,null,null,null,0,null,null,null,null,null, new List<string>() { sourceProcess.Hashcode },null,null, out _);
            var processInvoicesCount = dataCollection.Processes.Count(p => p.SourceProcessHashcode == sourceProcess.Hashcode && p.ProcessVariation == ProcessVariation.Invoice);
            BillingBasket billingBasket = new BillingBasket();
            billingBasket.IsLoaded = true;
            billingBasket.Process = sourceProcess;
            billingBasket.Name = dataCollection.GetTranslation("PartialInvoice") + " " + (processInvoicesCount + 1).ToString();
            StoringProcessor.HandleStorable(billingBasket);
            dataCollection.BillingBaskets.Add(billingBasket);

            var sourceADSHs = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(dataCollection.Configuration, dataCollection.Client, sourceProcess.Hashcode, false);

            foreach (var p in receiptReturnProcess.Positions)
            {
                // Each return position must carry the hashcode of a position in the source
                // process, because the billing position below reads that position's properties.
                var sourcePosition = sourceProcess.Positions[p.SourcePositionHashcode];
                BillingPosition billingPosition = new BillingPosition();
                billingPosition.IsLoaded = true;
                billingPosition.Position = sourcePosition;
                // Uses the same matching as the general case of
                // AugmentArticleDeliveryStatusHelper, but keeps only helpers with a nonzero billed
                // quantity. It also reads ArticleSummary without a null check, so non-matching
                // helpers need positions that have one.
                billingPosition.Adshs = sourceADSHs.Where(a => (a.SourcePositionHashcode == billingPosition.Position.Hashcode || a.RootPositionHashcode == billingPosition.Position.Hashcode || billingPosition.Position.ArticleSummary.ManagementType != ArticleManagementType.MassArticle && billingPosition.Position.Articles.Any(art => art.Hashcode == a.ArticleInstanceHashcode)) && a.BilledQuantity != 0).ToList();
                billingPosition.CalculatePositionAdshProperties();

                BillingBasketPosition billingBasketPosition = new BillingBasketPosition();
                billingBasketPosition.IsLoaded = true;
                billingBasketPosition.BillingBasketPositionType = BillingBasketPositionType.Normal;
                billingBasketPosition.BillingBasket = billingBasket;
                billingBasketPosition.Position = sourcePosition;
                billingBasketPosition.BillingPosition = billingPosition;
                // The billing end is the returned position's last working day, not the source
                // position's. It is stored as is, without a cap.
                billingBasketPosition.BillingEnd = p.LastWorkingDay?.Date;

                StoringProcessor.HandleStorable(billingBasketPosition);
                dataCollection.BillingBasketPositions.Add(billingBasketPosition);
            }
        }

        /// <summary>
        /// Invoices which were created from a partial return delivery only contain a subset of the delivery-positions
        /// depending whether there is a final-Invoice for this Process or not, change this Invoice by adding a new billingbasketposition for every Position of the sourceprocess
        /// This has to be done prior to the invoice creation to have inventory handled correctly
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="sourceProcess"></param>
        public static void CreateFinalInvoiceForPartialReturnDelivery(DataCollection dataCollection, Models.Storable.Process sourceProcess)
        {
            // Creates and stores a basket named by the translated maximum-values label, with one
            // Normal basket position for every position of the source process. Only positions that
            // pass ValidateBillability are stored, but the basket is stored even if none pass.
            var existingInvoices = ProcessSqlFilter.Filter(dataCollection, null, false, false, false, false, null, null, null, new List<ProcessVariation>() { ProcessVariation.Invoice }, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, new List<string>() { sourceProcess.Hashcode }, null, null, out _);
            var processInvoicesCount = dataCollection.Processes.Count(p => p.SourceProcessHashcode == sourceProcess.Hashcode && p.ProcessVariation == ProcessVariation.Invoice);
            BillingBasket billingBasket = new BillingBasket();
            billingBasket.IsLoaded = true;
            billingBasket.Process = sourceProcess;
            billingBasket.Name = dataCollection.GetTranslation("ButtonPlanBillingMaxValues");
            StoringProcessor.HandleStorable(billingBasket);
            dataCollection.BillingBaskets.Add(billingBasket);

            var sourceADSHs = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(dataCollection.Configuration, dataCollection.Client, sourceProcess.Hashcode, false);

            foreach (var position in sourceProcess.Positions)
            {
                BillingPosition billingPosition = new BillingPosition();
                billingPosition.IsLoaded = true;
                billingPosition.Position = position;
                // Same helper matching and nonzero-quantity filter as in the partial method above.
                billingPosition.Adshs = sourceADSHs.Where(a => (a.SourcePositionHashcode == billingPosition.Position.Hashcode || a.RootPositionHashcode == billingPosition.Position.Hashcode || billingPosition.Position.ArticleSummary.ManagementType != ArticleManagementType.MassArticle && billingPosition.Position.Articles.Any(art => art.Hashcode == a.ArticleInstanceHashcode)) && a.BilledQuantity != 0).ToList();
                billingPosition.CalculatePositionAdshProperties();
                BillingBasketPosition billingBasketPosition = new BillingBasketPosition();
                billingBasketPosition.IsLoaded = true;
                billingBasketPosition.BillingBasketPositionType = BillingBasketPositionType.Normal;
                billingBasketPosition.BillingBasket = billingBasket;
                billingBasketPosition.Position = position;
                billingBasketPosition.BillingPosition = billingPosition;
                billingBasketPosition.BillingEnd = position.LastWorkingDay?.Date;
                // Final invoicing sets the same last-working-day date as the line above, then caps
                // it at LastBillableDate and clears DayFactor.
                SetBillingBasketPositionBillingEndDate(billingBasketPosition, position.LastWorkingDay, true);

                // Positions that fail validation are neither stored nor added to the collection,
                // but they stay linked to the stored basket in memory only.
                if (billingBasketPosition.ValidateBillability())
                {
                    StoringProcessor.HandleStorable(billingBasketPosition);
                    dataCollection.BillingBasketPositions.Add(billingBasketPosition);
                }
            }
        }
    }
}
