/*
 * Computes and applies delivery, return, billing and warehouse quantities for business processes
 * by working on lists of ArticleDeliveryStatusHelper objects, usually one per target position.
 * Builder methods load the stored helpers of related processes, build delivery status trees from
 * them and create fresh helpers through the factory. The Try methods then fill SelectedQuantity,
 * and the Prepare methods turn those selections into new helpers, stock changes and position
 * updates, either handed to StoringProcessor at once or collected in a storables list for the
 * caller. The CheckIf and Position methods read helpers or stored-procedure results to answer
 * status questions, some also setting flags on the process.
 */
namespace IxriNo.DataWarehouse.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using IxriNo.DataWarehouse.Controller.Filter;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;

    /// <summary>
    /// All members are static; data flows only through parameters, the DataCollection passed in and
    /// DataCollection.CurrentInstance, so no field carries state between calls.
    /// </summary>
    public class ArticleDeliveryController
    {
        /// <summary>
        /// Applies a finished selection to the target process by clearing ChargedAmount on
        /// article-like positions and then setting each helper's position ChargedAmount to its
        /// SelectedQuantity. For receipt notes each helper also goes through ShortenWorkingDays
        /// with one shared end date, and afterwards the process and all its positions get working
        /// days computed from FirstWorkingDay to that date. Source processes flagged changed are
        /// cleaned of empty positions and stored last, so every edit made to them in this call goes
        /// into that store.
        /// </summary>
        public static void PreparePositionsFromStatusHelper(
            DataCollection dataCollection,
            List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList,
            Process targetProcess,
            List<Process> sourceProcesses = null)
        {
            // Stays null unless a receipt-note helper is processed; a non-null value later
            // triggers the working-day recalculation. It is taken from DateTime.Now only once, so
            // every shortened position and the process share exactly the same end date.
            DateTime? lastWorkingDay = null;

            // Init delivered, returned and billed quantities
            foreach (Position p in targetProcess.Positions)
            {
                // Only these five position types are reset to 0, so such positions that no helper
                // mentions end with ChargedAmount 0 rather than an earlier value; positions of
                // other types keep what they had.
                if (p.PositionType.In(
                    PositionType.Article,
                    PositionType.SupplyArticle,
                    PositionType.ProjectFee, 
                    PositionType.DownPayment,
                    PositionType.Service))
                {
                    // delete charged amount from position
                    p.ChargedAmount = 0;
                    p.HasChanged = true;
                }
            }

            if (sourceProcesses != null)
            {
                // Runs before the helper loop because ShortenWorkingDays searches and edits the
                // positions of these source processes.
                sourceProcesses.ForEach(p => p.AugmentAll(dataCollection));
            }

            // Groups helpers by their Position so each position is marked changed once. Within a
            // group every helper overwrites ChargedAmount, so when several helpers share a
            // position the last helper's SelectedQuantity is the one that remains.
            foreach (IGrouping<Position, ArticleDeliveryStatusHelper> sameRootParentPositions in articleDeliveryStatusHelperList.ToLookup(adsh => adsh.Position))
            {
                sameRootParentPositions.Key.HasChanged = true;
                foreach (ArticleDeliveryStatusHelper helper in sameRootParentPositions)
                {
                    if (helper.Position != null)
                    {
                        // fill charged quantity from the selected quantity
                        helper.Position.ChargedAmount = helper.SelectedQuantity;

                        // Only receipt notes shorten rental working days; for any other variation
                        // lastWorkingDay stays null and no working days are touched.
                        if (targetProcess.ProcessVariation == ProcessVariation.ReceiptNote)
                        {
                            if (lastWorkingDay == null)
                            {
                                lastWorkingDay = DateTime.Now;
                            }

                            // The helper is passed twice: as the return helper and, through its
                            // Position, as the return position that gets relinked to the source.
                            ArticleDeliveryController.ShortenWorkingDays(dataCollection, lastWorkingDay.Value, sourceProcesses, helper, helper.Position);
                        }
                    }
                }
            }

            Process.ReplaceReferenceParentHashcodeFromCopiedPosition(targetProcess.Positions);

            // recalculate working days if return delivery
            if (lastWorkingDay != null)
            {
                // The process working days are recomputed between its FirstWorkingDay and the
                // shared return date, using the configuration and client of the data collection.
                targetProcess.WorkingDays = WorkingDay.GetWorkingDaysFromDateTimeDetailed(
                    dataCollection.Configuration,
                    dataCollection.Client,
                    targetProcess.FirstWorkingDay,
                    lastWorkingDay);

                foreach (Position position in targetProcess.Positions)
                {
                    // Each position's list is emptied and refilled from its own CloneWorkingDays
                    // call, so each position receives the items of a separate clone rather than
                    // the process list itself.
                    position.WorkingDays.Clear();
                    position.WorkingDays.AddRange(WorkingDayController.CloneWorkingDays(targetProcess.WorkingDays, WorkingDayDeleteType.None));
                }
            }

            if (sourceProcesses != null)
            {
                foreach (Process process in sourceProcesses)
                {
                    // Only source processes flagged changed are stored; empty positions are
                    // removed first so they are not part of what gets stored.
                    if (process.HasChanged)
                    {
                        ArticleDeliveryPositionController.RemoveEmptyPositions(process); 
                        StoringProcessor.HandleStorable(process);
                    }
                }
            }
        }

        /// <summary>
        /// Moves a rental return back into the source confirmation. It finds the confirmation
        /// position by the helper's RootPositionHashcode and, for a partial return, splits off a
        /// new confirmation position whose working days end at newLastWorkingDate, or for a full
        /// return shortens the original position itself. The return position and helper are
        /// relinked to the split position, and the return position switches to process working
        /// days. Nothing happens unless source processes exist, the helper has a rental summary and
        /// SelectedQuantity is positive.
        /// </summary>
        private static void ShortenWorkingDays(
            DataCollection dataCollection,
            DateTime newLastWorkingDate,
            List<Process> sourceConfirmationProcesses,
            ArticleDeliveryStatusHelper returnDeliveryStatusHelper,
            Position returnDeliveryPosition)
        {
            if (sourceConfirmationProcesses != null && returnDeliveryStatusHelper.Summary != null && returnDeliveryStatusHelper.Summary.ArticleType == ArticleType.Rental && returnDeliveryStatusHelper.SelectedQuantity > 0)
            {
                // Positions of all source processes are searched together, so the root position is
                // found whichever source process holds it; FirstOrDefault takes the first match in
                // process order.
                List<Position> sourceConfirmationPositions = sourceConfirmationProcesses.SelectMany(p => p.Positions).ToList();
                Position sourceConfirmationPosition = sourceConfirmationPositions.FirstOrDefault(p => p.Hashcode == returnDeliveryStatusHelper.RootPositionHashcode);
                // Null when no source position matches; the following check guards every later use
                // of both values.
                Process sourceConfirmationProcess = sourceConfirmationPosition?.Process;

                if (sourceConfirmationPosition != null)
                {
                    sourceConfirmationPosition.HasChanged = true;

                    // Unequal quantities mean only part of what was delivered comes back and a
                    // split is made; equal quantities take the else branch, which shortens the
                    // whole source position instead.
                    if (returnDeliveryStatusHelper.SelectedQuantity != returnDeliveryStatusHelper.DeliveredQuantity)
                    {
                        // Instance-managed articles are split one returned instance at a time;
                        // mass articles are split by quantity in a single step.
                        if (returnDeliveryStatusHelper.InstanceEnabled)
                        {
                            // Remembers the hashcode of the split position created in this call so
                            // that later returned instances with the same summary are added to it
                            // instead of creating another position each.
                            string positionLastCopied = string.Empty;

                            // Only instances the user selected in the helper's storage rows are
                            // moved back.
                            foreach (ArticleInstance returnedArticle in returnDeliveryStatusHelper.WarehouseStoragePlaceArticles.Where(w => w.IsSelected).Select(s => s.ArticleInstance).ToList())
                            {
                                // The returned instance is flagged deleted on the original
                                // confirmation position and its ChargedAmount drops by one; the
                                // split position below gains the instance and one unit, so the
                                // total charged across both stays the same.
                                sourceConfirmationPosition.Articles.Where(pa => pa.Article == returnedArticle).ToList().ForEach(a => a.IsDeleted = true);
                                sourceConfirmationPosition.ChargedAmount--;

                                // Finds the stored confirmation helper for exactly this instance
                                // in the confirmation's root process, so it can be repointed to
                                // the split position further down.
                                ArticleDeliveryStatusHelper confirmationArticleDeliveryStatusHelper = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(dataCollection.Configuration, dataCollection.Client, sourceConfirmationProcess.Hashcode, false).Where(a => a.ArticleInstanceHashcode == returnedArticle.Hashcode).FirstOrDefault();

                                // Reuses a position only if it has the same summary, is not the
                                // original and is the split position created earlier in this call.
                                Position lastCopiedPosition = sourceConfirmationProcess.Positions.Where(p => p.ArticleSummary != null && p.ArticleSummary.Hashcode == returnedArticle.SummaryHashcode && p != sourceConfirmationPosition && positionLastCopied == p.Hashcode).FirstOrDefault();

                                if (lastCopiedPosition == null)
                                {
                                    // A new split position is cloned from the original with the
                                    // same planned runtime, ChargedAmount 0 and all cloned
                                    // instances flagged deleted, so it starts empty and gains
                                    // instances one by one below; its cloned working days are
                                    // deleted and rebuilt.
                                    lastCopiedPosition = new Position();
                                    sourceConfirmationPosition.Clone(ref lastCopiedPosition, true);
                                    lastCopiedPosition.PlannedRuntimeStart = sourceConfirmationPosition.PlannedRuntimeStart;
                                    lastCopiedPosition.PlannedRuntimeEnd = sourceConfirmationPosition.PlannedRuntimeEnd;
                                    lastCopiedPosition.IsLoaded = true;
                                    positionLastCopied = lastCopiedPosition.Hashcode;
                                    lastCopiedPosition.ChargedAmount = 0;
                                    lastCopiedPosition.Articles.ForEach(pa => pa.IsDeleted = true);
                                    WorkingDayController.DeleteWorkingDays(lastCopiedPosition.WorkingDays, WorkingDayDeleteType.Position);

                                    // The split position's working days run from the original's
                                    // FirstWorkingDay to the return date, while the original keeps
                                    // its own range for the instances still out.
                                    lastCopiedPosition.WorkingDays = WorkingDay.GetWorkingDaysFromDateTimeDetailed(
                                        dataCollection.Configuration,
                                        dataCollection.Client,
                                        sourceConfirmationPosition.FirstWorkingDay,
                                        newLastWorkingDate);

                                    // DayFactor is recomputed from the new, shorter working-day
                                    // list using the position's rental scale.
                                    lastCopiedPosition.DayFactor = RentalScale.CalculateFactor(lastCopiedPosition.RentalScale, lastCopiedPosition.WorkingDays);

                                    sourceConfirmationProcess.Positions.Add(lastCopiedPosition);
                                    sourceConfirmationProcess.HasChanged = true;
                                }

                                // Each returned instance adds one charged unit and one
                                // PositionArticle, so three selected instances leave the split
                                // position with ChargedAmount 3 and three articles.
                                lastCopiedPosition.ChargedAmount++;
                                lastCopiedPosition.Articles.Add(new PositionArticle(returnedArticle));
                                // Both the return position and its helper now point at the split
                                // position, so anything that follows these hashcodes reaches it
                                // instead of the original.
                                returnDeliveryPosition.SourcePositionHashcode = lastCopiedPosition.Hashcode;
                                returnDeliveryStatusHelper.RootPositionHashcode = lastCopiedPosition.Hashcode;

                                // The instance's confirmation helper is moved to the split
                                // position and stored at once, separately from the source-process
                                // store at the end of PreparePositionsFromStatusHelper.
                                confirmationArticleDeliveryStatusHelper.HasChanged = true;
                                confirmationArticleDeliveryStatusHelper.SourcePositionHashcode = lastCopiedPosition.Hashcode;
                                confirmationArticleDeliveryStatusHelper.RootPositionHashcode = lastCopiedPosition.Hashcode;
                                StoringProcessor.HandleStorable(confirmationArticleDeliveryStatusHelper);
                            }
                        }
                        else
                        {
                            // For mass articles the confirmation helper is matched by summary,
                            // source position and a positive delivered quantity; when none
                            // matches, no split is made.
                            ArticleSummary returnedArticle = returnDeliveryStatusHelper.Summary;

                            ArticleDeliveryStatusHelper confirmationArticleDeliveryStatusHelper = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(dataCollection.Configuration, dataCollection.Client, sourceConfirmationProcess.Hashcode, false)
                                .Where(a => a.SummaryHashcode == returnedArticle.Hashcode && a.SourcePositionHashcode == sourceConfirmationPosition.Hashcode && a.DeliveredQuantity > 0).FirstOrDefault();

                            if (confirmationArticleDeliveryStatusHelper != null)
                            {
                                confirmationArticleDeliveryStatusHelper.AugmentData(dataCollection);
                                // Example: with 10 charged and delivered and 4 returned, the
                                // original drops to 6 charged units and a clone is created with
                                // ChargedAmount 4 and working days ending at the return date.
                                sourceConfirmationPosition.ChargedAmount -= returnDeliveryStatusHelper.SelectedQuantity;

                                Position lastCopiedPosition = new Position();
                                sourceConfirmationPosition.Clone(ref lastCopiedPosition, true);
                                lastCopiedPosition.IsLoaded = true;
                                lastCopiedPosition.ChargedAmount = returnDeliveryStatusHelper.SelectedQuantity;
                                WorkingDayController.DeleteWorkingDays(lastCopiedPosition.WorkingDays, WorkingDayDeleteType.Position);

                                lastCopiedPosition.WorkingDays = WorkingDay.GetWorkingDaysFromDateTimeDetailed(
                                    dataCollection.Configuration,
                                    dataCollection.Client,
                                    sourceConfirmationPosition.FirstWorkingDay,
                                    newLastWorkingDate);

                                lastCopiedPosition.DayFactor = RentalScale.CalculateFactor(lastCopiedPosition.RentalScale, lastCopiedPosition.WorkingDays);


                                sourceConfirmationProcess.Positions.Add(lastCopiedPosition);
                                sourceConfirmationProcess.HasChanged = true;

                                returnDeliveryPosition.SourcePositionHashcode = lastCopiedPosition.Hashcode;

                                // The confirmation helper is split the same way: a clone takes the
                                // returned quantity and points at the new position, while the
                                // original helper loses that quantity and keeps pointing at the
                                // original position; with 10 delivered and 4 returned the two
                                // helpers hold 6 and 4.
                                ArticleDeliveryStatusHelper newConfirmationArticleDeliveryStatusHelper = new ArticleDeliveryStatusHelper();

                                confirmationArticleDeliveryStatusHelper.Clone(ref newConfirmationArticleDeliveryStatusHelper);
                                newConfirmationArticleDeliveryStatusHelper.IsLoaded = true;
                                newConfirmationArticleDeliveryStatusHelper.DeliveredQuantity = returnDeliveryStatusHelper.SelectedQuantity;
                                newConfirmationArticleDeliveryStatusHelper.SourcePositionHashcode = lastCopiedPosition.Hashcode;
                                newConfirmationArticleDeliveryStatusHelper.RootPositionHashcode = lastCopiedPosition.Hashcode;

                                confirmationArticleDeliveryStatusHelper.HasChanged = true;
                                confirmationArticleDeliveryStatusHelper.RootPositionHashcode = sourceConfirmationPosition.Hashcode;
                                confirmationArticleDeliveryStatusHelper.DeliveredQuantity -= returnDeliveryStatusHelper.SelectedQuantity;
                                returnDeliveryStatusHelper.RootPositionHashcode = lastCopiedPosition.Hashcode;

                                StoringProcessor.HandleStorable(confirmationArticleDeliveryStatusHelper);
                                StoringProcessor.HandleStorable(newConfirmationArticleDeliveryStatusHelper);
                            }
                        }
                    }
                    else
                    {
                        // Full return: every delivered unit comes back, so no split is made; the
                        // original position's working days are rebuilt from FirstWorkingDay to the
                        // return date and its DayFactor is recomputed.
                        sourceConfirmationPosition.HasChanged = true;
                        WorkingDayController.DeleteWorkingDays(sourceConfirmationPosition.WorkingDays, WorkingDayDeleteType.Position);

                        sourceConfirmationPosition.WorkingDays = WorkingDay.GetWorkingDaysFromDateTimeDetailed(
                            dataCollection.Configuration,
                            dataCollection.Client,
                            sourceConfirmationPosition.FirstWorkingDay,
                            newLastWorkingDate);

                        sourceConfirmationPosition.DayFactor = RentalScale.CalculateFactor(sourceConfirmationPosition.RentalScale, sourceConfirmationPosition.WorkingDays);
                        sourceConfirmationProcess.HasChanged = true;
                    }

                    // Set whenever the source position was found, including the mass case where no
                    // matching confirmation helper led to a split.
                    returnDeliveryPosition.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseProcessWorkingDays;
                }
            }
        }

        /// <summary>
        /// Builds one WarehouseStoragePlaceArticle with Amount 1 for each given article instance of
        /// a position and decides whether it can be selected. The decision uses the net delivered
        /// quantity of the stored helpers for that instance, the root process variation and the
        /// position's own process variation; the storage place is copied from the instance only for
        /// delivery notes.
        /// </summary>
        public static List<WarehouseStoragePlaceArticle> ExtractWarehouseStoragePlacesForRentalArticle(DataCollection dataCollection, List<ArticleInstance> articleList, List<ArticleDeliveryStatusHelper> oldHelper, bool checkAvailability, Position position)
        {
            List<WarehouseStoragePlaceArticle> returnValue = new List<WarehouseStoragePlaceArticle>();

            foreach (ArticleInstance subArticle in articleList)
            {
                WarehouseStoragePlaceArticle wspa = new WarehouseStoragePlaceArticle
                {
                    ArticleInstance = subArticle,
                    ArticleSummary = subArticle.Summary,                       
                    Amount = 1,
                };

                // Helpers of this instance that belong to the position's source position, either
                // as their source or as that position itself.
                List<ArticleDeliveryStatusHelper> filteredHelper = oldHelper.Where(adsh => adsh.ArticleInstanceHashcode == subArticle.Hashcode && (position.SourcePositionHashcode == adsh.SourcePositionHashcode || position.SourcePositionHashcode == adsh.PositionHashcode)).ToList();

                // Widens the set by one level: helpers of the same instance whose source is a
                // position or source of a helper already found. AddUniqueRange keeps each helper
                // once; chains deeper than this one step are not followed.
                filteredHelper.AddUniqueRange(
                    oldHelper.Where(adsh => adsh.ArticleInstanceHashcode == subArticle.Hashcode && filteredHelper.Any(h => adsh.SourcePositionHashcode == h.PositionHashcode || adsh.SourcePositionHashcode == h.SourcePositionHashcode)).ToList());

                // Die richtige Prozessvariation (Quelle) herausfinden.
                Process rootProcess;

                // Without a root hashcode the position's own process is treated as the root; a
                // root hashcode that GetProcess cannot resolve falls back to it as well.
                if (string.IsNullOrEmpty(position.Process.RootProcessHashcode))
                {
                    rootProcess = position.Process;
                }
                else
                {
                    rootProcess = dataCollection.GetProcess(position.Process.RootProcessHashcode) ?? position.Process;
                }

                // For non-order roots a receipt note may select an instance only while its net
                // delivered sum is positive (still out), and other notes only while it is 0 or
                // below (back in stock). Example: +1 delivered and -1 returned sum to 0,
                // selectable on a delivery note but not on a receipt note.
                if (rootProcess.ProcessVariation != ProcessVariation.Order)
                {
                    if (position.Process.ProcessVariation == ProcessVariation.ReceiptNote && filteredHelper.Sum(adsh => adsh.DeliveredQuantity) > 0M)
                    {
                        wspa.IsSelectable = true;
                    }
                    else if (position.Process.ProcessVariation != ProcessVariation.ReceiptNote && filteredHelper.Sum(adsh => adsh.DeliveredQuantity) <= 0M)
                    {
                        // With checkAvailability set, rental instances must also be IsAvailable;
                        // instances of other article types pass regardless.
                        if (checkAvailability == false || (subArticle.Summary.ArticleType == ArticleType.Rental ? subArticle.IsAvailable : true))
                        {
                            wspa.IsSelectable = true;
                        }
                        else
                        {
                            wspa.IsSelectable = false;
                        }
                    }
                    else
                    {
                        wspa.IsSelectable = false;
                    }
                }
                else
                {
                    // Order roots use other bounds: a receipt note accepts a net sum of 0 or more
                    // and other notes need a negative sum, so an instance with no helpers (sum 0)
                    // is selectable on a receipt note but not on a delivery note.
                    if (position.Process.ProcessVariation == ProcessVariation.ReceiptNote && filteredHelper.Sum(adsh => adsh.DeliveredQuantity) >= 0)
                    {
                        wspa.IsSelectable = true;
                    }
                    else if (position.Process.ProcessVariation != ProcessVariation.ReceiptNote && filteredHelper.Sum(adsh => adsh.DeliveredQuantity) < 0)
                    {
                        if (checkAvailability == false || (subArticle.Summary.ArticleType == ArticleType.Rental ? subArticle.IsAvailable : true))
                        {
                            wspa.IsSelectable = true;
                        }
                        else
                        {
                            wspa.IsSelectable = false;
                        }
                    }
                    else
                    {
                        wspa.IsSelectable = false;
                    }
                }

                // Only delivery notes show the instance's current storage place; on other notes
                // the row's WarehouseStoragePlace stays unset.
                if (position.Process != null && position.Process.ProcessVariation == ProcessVariation.DeliveryNote)
                {
                    wspa.WarehouseStoragePlace = subArticle.WarehouseStoragePlace;
                }

                returnValue.Add(wspa);
            }

            return returnValue;
        }

        /// <summary>
        /// Sets how much one storage row contributes to a helper and returns that amount, also
        /// updating the helper's SelectedQuantity. Rows flagged in use return 0 untouched. Instance
        /// helpers ignore the given row and select the first selectable rows up to the entered
        /// quantity; other helpers cap the entry by the row's free stock and by the helper's
        /// outstanding quantity.
        /// </summary>
        public static decimal AssignWarehouseStoragePlaceArticleQuantity(List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList, ArticleDeliveryStatusHelper currentStatus, WarehouseStoragePlaceArticle warehouseStoragePlaceArticle, decimal enteredQuantity, ProcessVariation sourceProcessVariation)
        {
            // Abbruchkriterien: Item wird in einem anderen Dispo Helper verwendet.
            if (warehouseStoragePlaceArticle.IsInUse == true)
            {
                return 0M;
            }

            // Selected quantity of rows with the same origin and summary in all listed helpers,
            // excluding this row, i.e. stock of this origin already taken elsewhere.
            decimal quantityUsedInOtherHelpers = 0;

            decimal quantityUsedInSamePositionHelpers;

            // Example: entered 3 with RetrievedQuantityDelta 1 selects the first two selectable
            // rows and deselects all others, so the helper's SelectedQuantity and the return value
            // are both 2.
            if (currentStatus.InstanceEnabled)
            {
                decimal sumInSamePositionArticles = 0;

                foreach (WarehouseStoragePlaceArticle article in currentStatus.WarehouseStoragePlaceArticles)
                {
                    if (sumInSamePositionArticles < enteredQuantity - currentStatus.RetrievedQuantityDelta && article.IsSelectable)
                    {
                        article.IsSelected = true;
                        sumInSamePositionArticles++;
                    }
                    else
                    {
                        article.IsSelected = false;
                    }
                }

                currentStatus.SelectedQuantity = sumInSamePositionArticles;
                return sumInSamePositionArticles;
            }
            else
            {
                // Verwendung in anderen Helpern bestimmen
                foreach (ArticleDeliveryStatusHelper helper in articleDeliveryStatusHelperList)
                {
                    // Helpers of other source positions count all matching rows; helpers of the
                    // same source position, including the current helper when it is in the list,
                    // count matching rows except this one.
                    if (helper.WarehouseStoragePlaceArticles != null && helper.SourcePositionHashcode != currentStatus.SourcePositionHashcode)
                    {
                        quantityUsedInOtherHelpers +=
                            helper.WarehouseStoragePlaceArticles.Where(
                                wspa => wspa.OriginalHashcode == warehouseStoragePlaceArticle.OriginalHashcode
                                    && wspa.SummaryHashcode == warehouseStoragePlaceArticle.SummaryHashcode).Sum(wspa => wspa.SelectedQuantity);
                    }
                    else if (helper.WarehouseStoragePlaceArticles != null && helper.SourcePositionHashcode == currentStatus.SourcePositionHashcode)
                    {
                        quantityUsedInOtherHelpers +=
                            helper.WarehouseStoragePlaceArticles.Where(
                                wspa =>
                                    wspa != warehouseStoragePlaceArticle
                                    && wspa.OriginalHashcode == warehouseStoragePlaceArticle.OriginalHashcode
                                    && wspa.SummaryHashcode == warehouseStoragePlaceArticle.SummaryHashcode).Sum(wspa => wspa.SelectedQuantity);
                    }
                }

                // Gemeinsame Verwendung in der gleichen Position bestimmen
                quantityUsedInSamePositionHelpers =
                    currentStatus.WarehouseStoragePlaceArticles.Where(wspa => wspa != warehouseStoragePlaceArticle).Sum(article => article.SelectedQuantity);

                // Adds the selected quantity of the helper's other rows, whatever their origin, to
                // the entry: the total the helper would hold if this row took the full entered
                // quantity.
                decimal sumQuantityNeeded = enteredQuantity + quantityUsedInSamePositionHelpers;

                decimal wantedQuantityForCurrentArticle;

                // The outstanding quantity depends on process type: rental, installation,
                // manufacturing, selling, and service from a confirmation use WantedQuantity minus
                // RetrievedQuantityDelta; charter, purchase, and service from an order use
                // RetrievedQuantity minus DeliveredQuantity. Any other combination throws an
                // exception.
                if (currentStatus.Position.Process.ProcessType == ProcessType.RentalProcess
                    || currentStatus.Position.Process.ProcessType == ProcessType.InstallationProcess
                    || currentStatus.Position.Process.ProcessType == ProcessType.ManufacturingProcess
                    || currentStatus.Position.Process.ProcessType == ProcessType.SellingProcess)
                {
                    wantedQuantityForCurrentArticle = currentStatus.WantedQuantity - currentStatus.RetrievedQuantityDelta;
                }
                else if (currentStatus.Position.Process.ProcessType == ProcessType.CharterProcess
                        || currentStatus.Position.Process.ProcessType == ProcessType.PurchaseProcess)
                {
                    wantedQuantityForCurrentArticle = currentStatus.RetrievedQuantity - currentStatus.DeliveredQuantity;
                }
                else if (currentStatus.Position.Process.ProcessType == ProcessType.ServiceProcess && sourceProcessVariation == ProcessVariation.Confirmation)
                {
                    wantedQuantityForCurrentArticle = currentStatus.WantedQuantity - currentStatus.RetrievedQuantityDelta;
                }
                else if (currentStatus.Position.Process.ProcessType == ProcessType.ServiceProcess && sourceProcessVariation == ProcessVariation.Order)
                {
                    wantedQuantityForCurrentArticle = currentStatus.RetrievedQuantity - currentStatus.DeliveredQuantity;
                }
                else
                {
                    throw new Exception("Dieser Vorgangstyp wurde noch nicht implementiert.");
                }

                // Need to check if entered Quantity is less than article.Amount - quantityUsedInOtherPositions; If not, the value has to be
                // corrected accordingly
                if (enteredQuantity > warehouseStoragePlaceArticle.Amount - quantityUsedInOtherHelpers)
                {
                    // Weniger zu bestätigen als vorhanden: (Entered - gleichzeitig verräumte Menge)
                    // Mehr zu bestätigen als vorhanden: (Menge im Lager - gleichzeitig verräumte Menge)
                    enteredQuantity = warehouseStoragePlaceArticle.Amount - quantityUsedInOtherHelpers;
                }

                // Example for a rental helper with WantedQuantity 5, RetrievedQuantityDelta 0 and
                // two rows of distinct origin holding 3 and 4: the first row's entry 5 is capped
                // to 3 and 5 <= 5, so it takes 3; the second row sees 3 used in the same position,
                // 8 > 5, so it takes min(5 - 3, 4) = 2, giving SelectedQuantity 5.
                if (sumQuantityNeeded <= wantedQuantityForCurrentArticle)
                {
                    warehouseStoragePlaceArticle.SelectedQuantity = enteredQuantity;
                }
                else
                {
                    warehouseStoragePlaceArticle.SelectedQuantity =
                        Math.Min(wantedQuantityForCurrentArticle - quantityUsedInSamePositionHelpers, warehouseStoragePlaceArticle.Amount - quantityUsedInOtherHelpers);
                }

                // Row quantities are forced to follow the sign of WantedQuantity: a positive want
                // never yields a negative row amount and a negative want never a positive one; a
                // want of 0 leaves the value as computed.
                if (currentStatus.WantedQuantity > 0 && warehouseStoragePlaceArticle.SelectedQuantity < 0)
                {
                    warehouseStoragePlaceArticle.SelectedQuantity = 0;
                }

                if (currentStatus.WantedQuantity < 0 && warehouseStoragePlaceArticle.SelectedQuantity > 0)
                {
                    warehouseStoragePlaceArticle.SelectedQuantity = 0;
                }

                // The helper total is recomputed from all its rows on every call, so callers that
                // assign row by row always see the running sum.
                currentStatus.SelectedQuantity = currentStatus.WarehouseStoragePlaceArticles.Sum(article => article.SelectedQuantity);
                return warehouseStoragePlaceArticle.SelectedQuantity;
            }
        }

        /// <summary>
        /// Records a scan of one article instance: it stamps the time and a text made of reason,
        /// target place and current user on the instance, and creates a status helper for the
        /// instance carrying the same text and place. Both are stored immediately when no storables
        /// list is given; otherwise they are appended to it for the caller to store, the article
        /// only once.
        /// </summary>
        public static void RegisterArticleInstanceScan(DataCollection dataCollection, ArticleInstance article, string reason, WarehouseStoragePlace targetWarehouseStoragePlace = null, List<IStorableBase> storablesToStore = null)
        {
            // With no target place the null-conditional yields null, so the header is the reason
            // followed by a single space.
            string header = reason + " " + targetWarehouseStoragePlace?.ToString();
            article.DateLastScan = DateTime.Now;
            article.InfoLastScan = header + $" ({dataCollection.CurrentUser.ToString()})";

            ArticleDeliveryStatusHelper addh = ArticleDeliveryStatusHelperFactory.CreateArticleDeliveryStatusHelperForInstance(article);
            addh.Comment = header;
            addh.WarehouseStoragePlace = targetWarehouseStoragePlace;

            if (storablesToStore == null)
            {
                // Immediate storing handles the new helper before the article.
                StoringProcessor.HandleStorable(addh);
                StoringProcessor.HandleStorable(article);
            }
            else
            {
                storablesToStore.Add(addh);
                storablesToStore.AddUnique(article);
            }
        }

        /// <summary>
        /// Selects the full outstanding quantity for every editable helper that does not need
        /// scanning and returns whether that amounts to a complete delivery. It returns false for a
        /// null list, for a list with nothing selectable unless delivery notes without assigned
        /// devices are allowed and the source process has no working days, and whenever any
        /// helper's article requires a scan.
        /// </summary>
        public static bool TryFullDelivery(List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelper, Process sourceProcess = null)
        {
            bool isFullDelivery = false;

            if (articleDeliveryStatusHelper != null)
            {
                isFullDelivery = true;
                // Read-only helpers and summaries that require scanning are left for the user;
                // helpers without any summary are included.
                List<ArticleDeliveryStatusHelper> onlyArticlesWithoutScanCheck = articleDeliveryStatusHelper.Where(adsh => !adsh.IsReadOnly && (adsh.Summary == null || !adsh.Summary.IsScanRequired)).ToList();

                // handle exception to allow delivery notes without assigning devices
                bool isDeliveryNoteWithoutAssignedDevices = DataCollection.CurrentInstance.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices &&
                                                            sourceProcess != null &&
                                                            !sourceProcess.HasWorkingDays;

                if (onlyArticlesWithoutScanCheck?.Count == 0)
                {
                    if (!isDeliveryNoteWithoutAssignedDevices)
                    {
                        return false;
                    }
                }

                // Managed articles go through TryDelivery across their storage rows; unmanaged
                // ones with rows put the outstanding quantity on the first row; all others just
                // get WantedQuantity minus DeliveredQuantity.
                foreach (ArticleDeliveryStatusHelper status in onlyArticlesWithoutScanCheck)
                {
                    if (status.WarehouseStoragePlaceArticles != null && status.Summary != null && status.Summary.ManagementType != ArticleManagementType.NoManagement)
                    {
                        // The full WantedQuantity is passed; already handled amounts are
                        // subtracted inside AssignWarehouseStoragePlaceArticleQuantity through
                        // RetrievedQuantityDelta or DeliveredQuantity, depending on process type.
                        ArticleDeliveryController.TryDelivery(articleDeliveryStatusHelper, status, status.WantedQuantity, sourceProcess?.ProcessVariation);
                    }
                    else if (status.WarehouseStoragePlaceArticles != null && status.Summary != null && status.Summary.ManagementType == ArticleManagementType.NoManagement)
                    {
                        status.SelectedQuantity = status.WantedQuantity - status.DeliveredQuantity;
                        status.WarehouseStoragePlaceArticles.First().SelectedQuantity = status.SelectedQuantity;
                    }
                    else
                    {
                        status.SelectedQuantity = status.WantedQuantity - status.DeliveredQuantity;
                    }
                }

                // This second pass runs after all selections are made, so rows shared between
                // helpers have their final amounts.
                foreach (ArticleDeliveryStatusHelper status in onlyArticlesWithoutScanCheck)
                {
                    if (status.Summary != null)
                    {
                        // Example: want 5, delivered 2, selected 3 and rows holding 4 units pass,
                        // since 4 >= 3 and 2 + 3 = 5. A summary with serials never passes, and
                        // helpers without a summary are not checked here.
                        if (!(status.Summary.Serials?.Count > 0)
                             && ((status.WarehouseStoragePlaceArticles?.Count ?? 0) <= 0 || status.WarehouseStoragePlaceArticles.Sum(wspa => wspa.Amount) >= (status.WantedQuantity - status.DeliveredQuantity))
                             && status.SelectedQuantity + status.DeliveredQuantity == status.WantedQuantity)
                        {
                            continue;
                        }

                        isFullDelivery = false;
                    }
                }

                // Looks at the whole list, read-only helpers included, so any helper whose
                // instance requires a scan makes the result false.
                List<ArticleDeliveryStatusHelper> instanceExceptions = articleDeliveryStatusHelper.Where(adsh => adsh.Article?.Summary.IsScanRequired ?? false)?.ToList();

                if ((instanceExceptions?.Count ?? 0) > 0)
                {
                    isFullDelivery = false;
                }
            }

            return isFullDelivery;
        }

        /// <summary>
        /// Applies the same quantity to each storage row that is free or bound to the helper's root
        /// process. OrderBy on a bool puts false first, so rows bound to a process are filled
        /// before free stock; AssignWarehouseStoragePlaceArticleQuantity lowers each later row by
        /// what earlier rows of the helper already took.
        /// </summary>
        public static void TryDelivery(List<ArticleDeliveryStatusHelper> allArticleDeliveryStatusHelper, ArticleDeliveryStatusHelper status, decimal quantity, ProcessVariation sourceProcessVariation)
        {
            foreach (WarehouseStoragePlaceArticle wspa in status.WarehouseStoragePlaceArticles.Where(wspa => string.IsNullOrEmpty(wspa.ProcessHashcode) || wspa.ProcessHashcode == status.RootProcessHashcode).OrderBy(w => string.IsNullOrEmpty(w.ProcessHashcode)))
            {
                AssignWarehouseStoragePlaceArticleQuantity(allArticleDeliveryStatusHelper, status, wspa, quantity, sourceProcessVariation);
            }
        }

        /// <summary>
        /// Bills WantedQuantity minus CreditedQuantityDelta on each editable helper, e.g. want 5
        /// with a credited delta of 2 selects 3; the result is always true.
        /// </summary>
        public static bool TryFullBilling(List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList)
        {
            foreach (ArticleDeliveryStatusHelper status in articleDeliveryStatusHelperList)
            {
                if (!status.IsReadOnly)
                {
                    status.SelectedQuantity = status.WantedQuantity - status.CreditedQuantityDelta;
                }
            }

            return true;
        }

        /// <summary>
        /// Cancelling selects the full WantedQuantity on each editable helper; the result is always
        /// true.
        /// </summary>
        public static bool TryFullCancelling(List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList)
        {
            foreach (ArticleDeliveryStatusHelper status in articleDeliveryStatusHelperList)
            {
                if (!status.IsReadOnly)
                {
                    status.SelectedQuantity = status.WantedQuantity;
                }
            }

            return true;
        }

        /// <summary>
        /// Crediting selects CreditedQuantityDelta on each editable helper; the result is always
        /// true.
        /// </summary>
        public static bool TryFullCrediting(List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList)
        {
            foreach (ArticleDeliveryStatusHelper status in articleDeliveryStatusHelperList)
            {
                if (!status.IsReadOnly)
                {
                    status.SelectedQuantity = status.CreditedQuantityDelta;
                }
            }

            return true;
        }

        /// <summary>
        /// Preselects everything still outstanding for return into a warehouse and reports whether
        /// every row could be selected. Only rental summaries are handled unless rentalOnly is
        /// false; helpers of other management types are left as they are.
        /// </summary>
        public static bool TryFullRetreival(DataCollection dataCollection, List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList, WarehouseStoragePlace warehouseStoragePlace, bool rentalOnly = true)
        {
            bool isSelected = true;

            foreach (ArticleDeliveryStatusHelper status in articleDeliveryStatusHelperList)
            {
                // Helpers without a summary are skipped and do not affect the result.
                if (status.Summary != null)
                {
                    if (rentalOnly == false || status.Summary.ArticleType == ArticleType.Rental)
                    {
                        if (status.Summary.ManagementType == ArticleManagementType.Instance)
                        {
                            int selectedCount = 0;

                            foreach (WarehouseStoragePlaceArticle article in status.WarehouseStoragePlaceArticles)
                            {
                                // Outstanding instances are the larger of wanted and delivered
                                // minus retrieved: want 5, delivered 4 and retrieved 2 give 3, so
                                // the first three selectable rows are selected; any row left
                                // unselected makes the result false.
                                if (article.IsSelectable && Math.Max(status.WantedQuantity, status.DeliveredQuantity) - status.RetrievedQuantity > selectedCount)
                                {
                                    article.IsSelected = true;
                                    selectedCount++;
                                }
                                else
                                {
                                    article.IsSelected = false;
                                    isSelected = false;
                                }

                                // Every row, selected or not, gets its place from
                                // GetBestMatchingWarehouseStoragePlaceForReceiptReturn.
                                article.WarehouseStoragePlace = GetBestMatchingWarehouseStoragePlaceForReceiptReturn(dataCollection, article, status);
                            }

                            // Each instance row stands for one unit, so SelectedQuantity is the
                            // number of selected rows.
                            status.SelectedQuantity = selectedCount;
                        }
                        else if (status.Summary.ManagementType == ArticleManagementType.MassArticle)
                        {
                            foreach (WarehouseStoragePlaceArticle article in status.WarehouseStoragePlaceArticles)
                            {
                                // Each mass row is set to the full RetrievedQuantityDelta, so the
                                // helper's SelectedQuantity becomes that delta times the number of
                                // rows.
                                article.SelectedQuantity = status.RetrievedQuantityDelta;

                                // A row's existing place is kept; otherwise the given place is
                                // used, then the best match for rows that have a summary.
                                if (article.WarehouseStoragePlace == null)
                                {
                                    if (warehouseStoragePlace != null)
                                    {
                                        article.WarehouseStoragePlace = warehouseStoragePlace;
                                    }
                                    else if (article.ArticleSummary != null)
                                    {
                                        article.WarehouseStoragePlace = ArticleDeliveryController.GetBestMatchingWarehouseStoragePlaceForReceiptReturn(dataCollection, article, status);
                                    }
                                    else
                                    {
                                        List<WarehouseStoragePlaceArticle> sortedWarehousePlaceArticles = article.ArticleSummary.WarehouseStoragePlaces
                                                                                                            .Where(w => w.WarehouseStoragePlace != null)
                                                                                                            .OrderByDescending(w => w.Amount).ToList();
                                        if (sortedWarehousePlaceArticles.Count() > 0)
                                        {
                                            article.WarehouseStoragePlace = sortedWarehousePlaceArticles.First().WarehouseStoragePlace;
                                        }
                                    }
                                }
                            }

                            status.SelectedQuantity = status.WarehouseStoragePlaceArticles.Sum(wspa => wspa.SelectedQuantity);

                            // Serial-tracked summaries make the result false even after the
                            // quantity is set.
                            if (status.Summary.UseSerials)
                            {
                                isSelected = false;
                            }
                        }
                    }
                }
            }

            return isSelected;
        }

        /// <summary>
        /// Builds one helper per position of a target note from the stored helpers of its source or
        /// root processes. It gathers the positions of those processes and of the target, including
        /// virtual down-payment positions, into a dictionary by hashcode, builds delivery status
        /// trees from the stored helpers and lets ArticleDeliveryTreeController pick each
        /// position's connected helpers before the factory creates its helper.
        /// </summary>
        public static List<ArticleDeliveryStatusHelper> CreateArticleDeliveryStatusHelperForSourceProcess(DataCollection dataCollection, Process targetProcess, bool includeContainer = true, bool expandContainerChildren = false, bool detailedFlow = false, bool loadSerials = false, bool checkAvailability = false)
        {
            List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList = new List<ArticleDeliveryStatusHelper>();

            List<Position> positionsWithDownPaymentData = new List<Position>();

            // positions of connected processes
            List<ArticleDeliveryStatusHelper> oldHelper = new List<ArticleDeliveryStatusHelper>();

            List<string> processHashcodes = new List<string>();

            // Return deliveries load per-process helpers of each distinct source process, or of
            // the single SourceProcess when no position points elsewhere; other notes load whole
            // root-process helper sets.
            if (targetProcess.ProcessVariation == ProcessVariation.ReturnDelivery)
            {
                if (targetProcess.Positions.Any(p => p.SourceProcess != null && p.SourceProcess != targetProcess.SourceProcess))
                {
                    processHashcodes = targetProcess.Positions.Where(p => p.SourceProcess != null).Select(p => p.SourceProcess.Hashcode).Distinct().ToList();
                }
                else
                {
                    processHashcodes.AddIfNotNull(targetProcess.SourceProcess?.Hashcode);
                }

                processHashcodes.Add(targetProcess.RootProcessHashcode); // den Lieferschein selbst mit hinzunehmen

                foreach (string processHashcode in processHashcodes)
                {
                    oldHelper.AddRange(ArticleDeliveryStatusHelper.LoadHelperForProcess(dataCollection.Configuration, dataCollection.Client, processHashcode));
                }
            }
            else
            {
                // When any position's source belongs to another root, the root hashcodes of all
                // sources replace the target's own root.
                if (targetProcess.Positions.Any(p => p.SourceProcess != null && p.SourceProcess.RootProcessHashcode != targetProcess.RootProcessHashcode))
                {
                    processHashcodes = targetProcess.Positions.Where(p => p.SourceProcess != null).Select(p => p.SourceProcess.RootProcessHashcode).Distinct().ToList();
                }
                else if (!string.IsNullOrEmpty(targetProcess.RootProcessHashcode))
                {
                    processHashcodes.Add(targetProcess.RootProcessHashcode);
                }

                foreach (string processHashcode in processHashcodes)
                {
                    oldHelper.AddRange(ArticleDeliveryStatusHelper.LoadHelperForRootProcess(dataCollection.Configuration, dataCollection.Client, processHashcode, false));
                }
            }

            if (processHashcodes.Any())
            {
                int hits;

                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, processHashcodes, null, null, null, out hits, null);
            }

            foreach (Process process in dataCollection.Processes.Where(p => processHashcodes.Contains(p.RootProcessHashcode)).ToList())
            {
                if (targetProcess.Hashcode != process.Hashcode)
                {
                    // Processes other than the target are loaded without augmenting before their
                    // positions and down payments are read.
                    process.Load(augment: false);
                }

                // Positions are collected without repeats, together with the virtual invoice and
                // credited invoice root positions of each down payment, so trees can resolve them
                // by hashcode.
                positionsWithDownPaymentData.AddUniqueRange(process.Positions);
                positionsWithDownPaymentData.AddUniqueRange(process.DownPayments?.Select(dp => dp.VirtualInvoiceRootPosition).ToList());
                positionsWithDownPaymentData.AddUniqueRange(process.DownPayments?.Select(dp => dp.VirtualCreditedInvoiceRootPosition).ToList());
            }

            positionsWithDownPaymentData.AddUniqueRange(targetProcess.Positions);
            positionsWithDownPaymentData.AddUniqueRange(targetProcess.DownPayments?.Select(dp => dp.VirtualInvoiceRootPosition).ToList());
            positionsWithDownPaymentData.AddUniqueRange(targetProcess.DownPayments?.Select(dp => dp.VirtualCreditedInvoiceRootPosition).ToList());

            // ToDictionary needs distinct hashcodes; two different position objects sharing a
            // hashcode throw here.
            Dictionary<string, Position> dictionaryWithDownPaymentData = positionsWithDownPaymentData.ToDictionary(p => p.Hashcode);
            List<PositionDeliveryStatusTree> deliveryStatusTrees = PositionDeliveryStatusTree.BuildDeliveryStatusTreesForHelpers(oldHelper, dataCollection, dictionaryWithDownPaymentData);

            List<Position> targetProcessPositions = targetProcess.Positions.ToList();

            // Delivery and receipt notes skip positions flagged IgnoreForDelivery; other
            // variations keep all positions.
            if (targetProcess.ProcessVariation.In(ProcessVariation.DeliveryNote, ProcessVariation.ReceiptNote))
            {
                targetProcessPositions = targetProcessPositions.Where(p => !p.IgnoreForDelivery).ToList();
            }

            foreach (Position p in targetProcessPositions.OrderBy(p => p.Pos))
            {

                ArticleSummary summary = p.ArticleSummary;

                // The tree is the one containing the position's source position; SingleOrDefault
                // throws if more than one tree contains it and passes null when none does.
                List<ArticleDeliveryStatusHelper> connectedHelper = ArticleDeliveryTreeController.GetConnectedHelperForTargetPosition(dataCollection, p, oldHelper, deliveryStatusTrees.SingleOrDefault(t => t.Any(pos => pos.Hashcode == p.SourcePositionHashcode)));

                // Instance-managed summaries get one storage row per assigned instance and
                // InstanceEnabled, so selection works per instance; positions ignored for dispo
                // fall through unless they are amount-limited container children.
                if (summary != null && summary.ManagementType == ArticleManagementType.Instance)
                {
                    if (!p.IgnoreForDispo || p.IsAmountLimitedContainerChild)
                    {
                        List<WarehouseStoragePlaceArticle> wspaList = ArticleDeliveryController.ExtractWarehouseStoragePlacesForRentalArticle(dataCollection, p.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article).ToList(), oldHelper, checkAvailability, p);

                        ArticleDeliveryStatusHelper newHelper = ArticleDeliveryStatusHelperFactory.CreateArticleDeliveryStatusHelperForPositionSummary(dataCollection, connectedHelper, p, summary, wspaList);
                        newHelper.InstanceEnabled = true;
                        articleDeliveryStatusHelperList.Add(newHelper);
                        continue;
                    }
                }

                if (summary != null)
                {
                    if (!p.IgnoreForDispo || p.IsAmountLimitedContainerChild)
                    {
                        ArticleDeliveryStatusHelper newHelper = ArticleDeliveryStatusHelperFactory.CreateArticleDeliveryStatusHelperForPositionSummary(dataCollection, connectedHelper, p, summary, null);
                        articleDeliveryStatusHelperList.Add(newHelper);
                        continue;
                    }
                }

                // Fallthrough order: configurable positions and non-optional ignored ones get a
                // configurable helper; ignored positions with a summary become read-only with
                // nothing selected; the rest become helper positions.
                if (p.IsConfigurable || (p.IgnoreForDispo && !p.OptionalPosition))
                {
                    articleDeliveryStatusHelperList.Add(ArticleDeliveryStatusHelperFactory.CreateArticleDeliveryStatusHelperForConfigurablePosition(dataCollection, connectedHelper, p));
                }
                else if (p.ArticleSummary != null)
                {
                    ArticleDeliveryStatusHelper readOnlyHelper = ArticleDeliveryStatusHelperFactory.CreateArticleDeliveryStatusHelperForPosition(p);
                    readOnlyHelper.IsReadOnly = true;
                    readOnlyHelper.SelectedQuantity = 0;
                    articleDeliveryStatusHelperList.Add(readOnlyHelper);
                }
                else
                {
                    articleDeliveryStatusHelperList.Add(ArticleDeliveryStatusHelperFactory.CreateArticleDeliveryStatusHelperForHelperPosition(p));
                }
            }

            return articleDeliveryStatusHelperList;
        }

        /// <summary>
        /// Builds one helper per position of a root process from the stored helpers of the whole
        /// root. Unlike the source-process variant, trees are matched by the position's own
        /// hashcode and there is no read-only branch, so ignored optional positions with a summary
        /// become helper positions. A null process yields an empty list.
        /// </summary>
        public static List<ArticleDeliveryStatusHelper> CreateArticleDeliveryStatusHelperForRootProcess(DataCollection dataCollection, Process targetProcess, bool includeContainer = true, bool expandContainerChildren = false, bool detailedFlow = false, bool checkAvailability = false)
        {
            List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList = new List<ArticleDeliveryStatusHelper>();

            if (targetProcess == null)
            {
                return articleDeliveryStatusHelperList;
            }

            // positions of connected processes
            List<Position> positionsWithDownPaymentData = new List<Position>();

            List<ArticleDeliveryStatusHelper> oldHelper = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(dataCollection.Configuration, dataCollection.Client, targetProcess.RootProcessHashcode, false);

            if (!string.IsNullOrEmpty(targetProcess.RootProcessHashcode))
            {
                int hits;

                var processes = ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, new List<string> { targetProcess.RootProcessHashcode }, null, null, null, out hits, null);

                // Positions are loaded for every process of the root except the target, whose
                // positions are used as they stand.
                Position.LoadPositionsForProcesses(dataCollection.Configuration, dataCollection.Client, processes.Where(p => p != targetProcess).ToList(), false, false, false);
                foreach (Process process in processes)
                {
                    positionsWithDownPaymentData.AddRange(process.Positions);
                    positionsWithDownPaymentData.AddUniqueRange(process.DownPayments?.Select(dp => dp.VirtualInvoiceRootPosition).ToList());
                    positionsWithDownPaymentData.AddUniqueRange(process.DownPayments?.Select(dp => dp.VirtualCreditedInvoiceRootPosition).ToList());
                }
            }

            // Process positions are added with AddRange, so two collected positions sharing a
            // hashcode make ToDictionary throw here.
            Dictionary<string, Position> dictionaryWithDownPaymentData = positionsWithDownPaymentData.ToDictionary(p => p.Hashcode);
            List<PositionDeliveryStatusTree> deliveryStatusTrees = PositionDeliveryStatusTree.BuildDeliveryStatusTreesForHelpers(oldHelper, dataCollection, dictionaryWithDownPaymentData);

            foreach (Position p in targetProcess.Positions.OrderBy(p => p.Pos).ToList())
            {
                ArticleSummary summary = p.ArticleSummary;

                // The tree whose root value is this position; SingleOrDefault throws when more
                // than one tree has it.
                List<ArticleDeliveryStatusHelper> connectedHelper = ArticleDeliveryTreeController.GetConnectedHelperForRootPosition(dataCollection, p, oldHelper, deliveryStatusTrees.SingleOrDefault(t => t.Value.Hashcode == p.Hashcode));

                if (summary != null && summary.ManagementType == ArticleManagementType.Instance)
                {
                    if (!p.IgnoreForDispo || p.IsAmountLimitedContainerChild)
                    {
                        List<WarehouseStoragePlaceArticle> wspaList = ArticleDeliveryController.ExtractWarehouseStoragePlacesForRentalArticle(dataCollection,
                            p.Articles
                            .Where(pa => pa.Article != null)
                            .Select(pa => pa.Article).ToList(),
                            oldHelper, checkAvailability, p);

                        // Instance helpers here also carry storage rows, built with the same
                        // checkAvailability rule.
                        ArticleDeliveryStatusHelper newHelper = ArticleDeliveryStatusHelperFactory.CreateArticleDeliveryStatusHelperForPositionSummary(dataCollection, connectedHelper, p, summary, wspaList);
                        newHelper.InstanceEnabled = true;
                        articleDeliveryStatusHelperList.Add(newHelper);
                        continue;
                    }
                }

                if (summary != null)
                {
                    if (!p.IgnoreForDispo || p.IsAmountLimitedContainerChild)
                    {
                        ArticleDeliveryStatusHelper newHelper = ArticleDeliveryStatusHelperFactory.CreateArticleDeliveryStatusHelperForPositionSummary(dataCollection, connectedHelper, p, summary, null);
                        articleDeliveryStatusHelperList.Add(newHelper);
                        continue;
                    }
                }

                if (p.IsConfigurable || (p.IgnoreForDispo && !p.OptionalPosition))
                {
                    articleDeliveryStatusHelperList.Add(ArticleDeliveryStatusHelperFactory.CreateArticleDeliveryStatusHelperForConfigurablePosition(dataCollection, connectedHelper, p));
                }
                else
                {
                    articleDeliveryStatusHelperList.Add(ArticleDeliveryStatusHelperFactory.CreateArticleDeliveryStatusHelperForHelperPosition(p));
                }
            }

            return articleDeliveryStatusHelperList;
        }

        /// <summary>
        /// True when every non-helper helper is billed, net of credits, at least up to its wanted
        /// quantity, with the comparison reversed for negative wants. Example: want 5, billed 6,
        /// credited 2 gives 4 &lt; 5, so not fully billed; a want of -3 needs a net of -3 or below.
        /// An empty list is true.
        /// </summary>
        public static bool CheckIfFullyBilled(List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList)
        {
            bool isBilled = true;

            foreach (ArticleDeliveryStatusHelper status in articleDeliveryStatusHelperList)
            {
                if (status.WantedQuantity > 0 && !status.IsHelperPosition && status.BilledQuantity - status.CreditedQuantity < status.WantedQuantity)
                {
                    isBilled = false;
                }

                if (status.WantedQuantity < 0 && !status.IsHelperPosition && status.BilledQuantity - status.CreditedQuantity > status.WantedQuantity)
                {
                    isBilled = false;
                }
            }

            return isBilled;
        }

        /// <summary>
        /// True when no non-helper helper with a nonzero want has any billed or credited quantity;
        /// an empty list is true.
        /// </summary>
        public static bool CheckIfFullyBilledCancelled(List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList)
        {
            bool isCancelled = true;

            foreach (ArticleDeliveryStatusHelper status in articleDeliveryStatusHelperList)
            {
                if (status.WantedQuantity != 0 && !status.IsHelperPosition)
                {
                    if (status.BilledQuantity != 0 || status.CreditedQuantity != 0)
                    {
                        isCancelled = false;
                    }
                }
            }

            return isCancelled;
        }

        /// <summary>
        /// Like the billed cancel check but only CreditedQuantity has to be 0.
        /// </summary>
        public static bool CheckIfFullyCreditedCancelled(List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList)
        {
            bool isCancelled = true;

            foreach (ArticleDeliveryStatusHelper status in articleDeliveryStatusHelperList)
            {
                if (status.WantedQuantity != 0 && !status.IsHelperPosition)
                {
                    if (status.CreditedQuantity != 0)
                    {
                        isCancelled = false;
                    }
                }
            }

            return isCancelled;
        }

        /// <summary>
        /// Treats negated BilledQuantity as the credited amount: a want of 5 is met when billed is
        /// -5 or lower, and a want of -3 when billed is 3 or higher.
        /// </summary>
        public static bool CheckIfFullyCredited(List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList)
        {
            bool isCredited = true;

            foreach (ArticleDeliveryStatusHelper status in articleDeliveryStatusHelperList)
            {
                if (status.WantedQuantity > 0 && !status.IsHelperPosition && status.BilledQuantity * (-1) < status.WantedQuantity)
                {
                    isCredited = false;
                }

                if (status.WantedQuantity < 0 && !status.IsHelperPosition && status.BilledQuantity * (-1) > status.WantedQuantity)
                {
                    isCredited = false;
                }
            }

            return isCredited;
        }

        /// <summary>
        /// Compares RetrievedQuantityDelta to WantedQuantity, in the direction of its sign, for
        /// each non-helper helper. An empty list gives false when delivery notes without assigning
        /// devices are allowed, and true otherwise.
        /// </summary>
        public static bool CheckIfFullyDelivered(List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList)
        {
            bool isDelivered = true;

            foreach (ArticleDeliveryStatusHelper status in articleDeliveryStatusHelperList)
            {
                // Positions marked IgnoreForDelivery never block the result.
                if (!status.Position.IgnoreForDelivery)
                {
                    if (status.WantedQuantity > 0 && !status.IsHelperPosition && status.RetrievedQuantityDelta < status.WantedQuantity)
                    {
                        isDelivered = false;
                    }

                    if (status.WantedQuantity < 0 && !status.IsHelperPosition && status.RetrievedQuantityDelta > status.WantedQuantity)
                    {
                        isDelivered = false;
                    }
                }
            }

            if (articleDeliveryStatusHelperList.Count == 0 && DataCollection.CurrentInstance.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
            {
                isDelivered = false;
            }

            return isDelivered;
        }

        /// <summary>
        /// Only positive wants are checked, against ReceivedQuantityDelta; negative wants never
        /// make the result false.
        /// </summary>
        public static bool CheckIfFullyReceived(List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList)
        {
            bool isReceived = true;

            foreach (ArticleDeliveryStatusHelper status in articleDeliveryStatusHelperList)
            {
                if (status.WantedQuantity > 0 && !status.IsHelperPosition && status.ReceivedQuantityDelta < status.WantedQuantity)
                {
                    isReceived = false;
                }
            }

            return isReceived;
        }

        /// <summary>
        /// For positive wants, delivered and retrieved must both reach the want and be equal: want
        /// 5, delivered 5 and retrieved 4 fails; negative wants use the mirrored bounds. Helper
        /// positions and zero wants are ignored.
        /// </summary>
        public static bool CheckIfFullyDeliveredAndReturned(List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList)
        {
            bool isFullyReturned = true;

            foreach (ArticleDeliveryStatusHelper status in articleDeliveryStatusHelperList)
            {
                if (status.WantedQuantity > 0 && !status.IsHelperPosition)
                {
                    if (status.DeliveredQuantity < status.WantedQuantity || status.RetrievedQuantity < status.WantedQuantity || status.DeliveredQuantity != status.RetrievedQuantity)
                    {
                        isFullyReturned = false;
                    }
                }

                if (status.WantedQuantity < 0 && !status.IsHelperPosition)
                {
                    if (status.DeliveredQuantity > status.WantedQuantity || status.RetrievedQuantity > status.WantedQuantity || status.DeliveredQuantity != status.RetrievedQuantity)
                    {
                        isFullyReturned = false;
                    }
                }
            }

            return isFullyReturned;
        }

        /// <summary>
        /// False when the storage rows of any helper hold fewer units in total than its
        /// WantedQuantity; helpers without rows are ignored.
        /// </summary>
        public static bool CheckIfFullyDeliverable(List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList)
        {
            bool isFullyDeliverable = true;

            foreach (ArticleDeliveryStatusHelper status in articleDeliveryStatusHelperList)
            {
                if (status.WarehouseStoragePlaceArticles != null)
                {
                    if (status.WarehouseStoragePlaceArticles.Sum(wspa => wspa.Amount) < status.WantedQuantity)
                    {
                        isFullyDeliverable = false;
                    }
                }
            }

            return isFullyDeliverable;
        }

        /// <summary>
        /// Queries the root's outstanding delivered quantities and returns false, also setting
        /// RentalArticlesFullyReturned false, when a row has a positive first column. Processes
        /// without delivery-note or ReLi progress return true and keep their flag unchanged.
        /// </summary>
        public static bool CheckIfRentalArticlesFullyReturned(IxriNo.DataWarehouse.Models.Config.Configuration configuration, DatabaseApi.Adapter.Database client, Process process)
        {
            bool returnValue = true;

            if (!process.ProgressPrecalculated.HasFlag(ProcessProgress.DeliveryNote) && !process.ProgressPrecalculated.HasFlag(ProcessProgress.ReLi))
            {
                return true;
            }

            // The flag starts true and only the callback can lower it; returnValue is read after
            // the queued call.
            process.RentalArticlesFullyReturned = true;

            client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_GET_DELIVERED_QUANTITY_DELTA", command =>
            {
                command.Parameters.Add(client.CreateParameter("@rootProcessHashcode", process.RootProcessHashcode));

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (reader.GetInt32(0) > 0)
                        {
                            process.RentalArticlesFullyReturned = false;
                            returnValue = false;
                            // Returns from the callback, not the method, so reading stops at the
                            // first positive row.
                            return;
                        }
                    }
                }
            });

            return returnValue;
        }

        /// <summary>
        /// Builds source helpers for the delivery note and returns false at the first rental, crew
        /// or transport helper whose root position's last working day has passed and which still
        /// has units out: a positive RetrievedQuantityDelta for rental, manufacturing and
        /// installation processes, a negative one for charter processes.
        /// </summary>
        public static bool CheckIfDeliveryNoteFullyReturned(DataCollection dataCollection, Process deliveryNote)
        {
            bool isFullyReturned = true;

            foreach (ArticleDeliveryStatusHelper articleDeliveryStatusHelper in CreateArticleDeliveryStatusHelperForSourceProcess(dataCollection, deliveryNote, true, true, false, true, false))
            {
                Position rootPosition = dataCollection.Positions.EnsureLoaded(articleDeliveryStatusHelper.RootPositionHashcode);

                if (rootPosition != null && rootPosition.LastWorkingDay < DateTime.Now)
                {
                    // The comparison with true turns a null article or summary into a skip.
                    if (articleDeliveryStatusHelper.Article?.Summary?.ArticleType.In(ArticleType.Rental, ArticleType.Crew, ArticleType.Transport) == true)
                    {
                        if (deliveryNote.ProcessType.In(ProcessType.RentalProcess, ProcessType.ManufacturingProcess, ProcessType.InstallationProcess) && articleDeliveryStatusHelper.RetrievedQuantityDelta > 0)
                        {
                            isFullyReturned = false;
                            break;
                        }
                        else if (deliveryNote.ProcessType.In(ProcessType.CharterProcess) && articleDeliveryStatusHelper.RetrievedQuantityDelta < 0)
                        {
                            isFullyReturned = false;
                            break;
                        }
                    }
                }
            }

            return isFullyReturned;
        }

        /// <summary>
        /// Sets RentalArticlesFullyReturned and RentalArticlesPartialReturned from two
        /// stored-procedure counts, delivered units and units still out. Without delivery-note,
        /// partial delivery-note or ReLi progress it reports fully returned and not partial; with
        /// nothing delivered both flags stay as they were.
        /// </summary>
        public static void CheckRentalArticleReturnCountsForProcessTimeless(IxriNo.DataWarehouse.Models.Config.Configuration configuration, DatabaseApi.Adapter.Database client, Process process)
        {
            if (!process.ProgressPrecalculated.HasFlag(ProcessProgress.DeliveryNote) &&
                !process.ProgressPrecalculated.HasFlag(ProcessProgress.PartialDeliveryNote) &&
                !process.ProgressPrecalculated.HasFlag(ProcessProgress.ReLi))
            {
                process.RentalArticlesPartialReturned = false;
                process.RentalArticlesFullyReturned = true;
                return;
            }

            int counterDelivered = 0;
            int counterDelta = 0;

            // check if anything was rented
            client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_GET_DELIVERED_QUANTITY_TIMELESS", command =>
            {
                command.Parameters.Add(client.CreateParameter("@rootProcessHashcode", process.RootProcessHashcode));

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // When several rows come back, the last row's value is kept.
                        counterDelivered = reader.GetInt32(0);
                    }
                }
            });

            // check if something needs to be returned
            if (counterDelivered > 0)
            {
                // The outstanding count is queried only when something was delivered.
                client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_GET_DELIVERED_QUANTITY_DELTA_TIMELESS", command =>
                {
                    command.Parameters.Add(client.CreateParameter("@rootProcessHashcode", process.RootProcessHashcode));

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            counterDelta = reader.GetInt32(0);
                        }
                    }
                });

                // Example with 5 delivered: 5 still out means nothing returned yet (both flags
                // false), 2 out means partial, 0 out means fully returned. A negative count that
                // differs from the delivered count matches no branch and leaves both flags
                // unchanged.
                if (counterDelivered == counterDelta)
                {
                    process.RentalArticlesFullyReturned = false;
                    process.RentalArticlesPartialReturned = false;
                    return;
                }
                else if (counterDelta > 0)
                {
                    process.RentalArticlesFullyReturned = false;
                    process.RentalArticlesPartialReturned = true;
                    return;
                }
                else if (counterDelta == 0)
                {
                    process.RentalArticlesFullyReturned = true;
                    process.RentalArticlesPartialReturned = false;
                }
            }
        }

        /// <summary>
        /// Same check as CheckIfRentalArticlesFullyReturned against the timeless procedure, but it
        /// reads every row and writes the flag after the queued call, so the flag is set true when
        /// no row is positive.
        /// </summary>
        public static bool CheckIfRentalArticlesFullyReturnedTimeless(IxriNo.DataWarehouse.Models.Config.Configuration configuration, DatabaseApi.Adapter.Database client, Process process)
        {
            bool returnValue = true;

            if (!process.ProgressPrecalculated.HasFlag(ProcessProgress.DeliveryNote) && !process.ProgressPrecalculated.HasFlag(ProcessProgress.ReLi))
            {
                return true;
            }

            client.QueueDbStoredProcCommand("PUBLIC_ARTICLEDELIVERYSTATUSHELPER_GET_DELIVERED_QUANTITY_DELTA_TIMELESS", command =>
            {
                command.Parameters.Add(client.CreateParameter("@rootProcessHashcode", process.RootProcessHashcode));

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (reader.GetInt32(0) > 0)
                        {
                            process.RentalArticlesFullyReturned = false;
                            returnValue = false;
                        }
                    }
                }
            });

            process.RentalArticlesFullyReturned = returnValue;
            return returnValue;
        }

        /// <summary>
        /// True only for a confirmation with delivery progress whose position helper still has
        /// units out and where the charged amount is below delivered minus retrieved. Example:
        /// delivered 5 and retrieved 1 leave 4 out, so a charged amount of 3 returns true and 4
        /// returns false.
        /// </summary>
        public static bool DeliveredAmountIsBiggerThanChargedAmount(DataCollection dataCollection, Process process, string positionHashcode, decimal chargedAmount)
        {
            bool isBigger = false;

            if (process != null && !string.IsNullOrEmpty(positionHashcode) && process.ProcessVariation == ProcessVariation.Confirmation)
            {
                if (process.ProgressPrecalculated.HasFlag(ProcessProgress.DeliveryNote)
                    || process.ProgressPrecalculated.HasFlag(ProcessProgress.ReLi)
                    || process.ProgressPrecalculated.HasFlag(ProcessProgress.PartialDeliveryNote))
                {
                    // Helpers are built for the whole root process and only the one of the
                    // requested position is used.
                    ArticleDeliveryStatusHelper helper = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForRootProcess(dataCollection, process, true, true, true)
                        .FirstOrDefault(h => h.Position != null && h.Position.Hashcode == positionHashcode);

                    if (helper != null && helper.RetrievedQuantityDelta > 0 && chargedAmount < helper.DeliveredQuantity - helper.RetrievedQuantity)
                    {
                        isBigger = true;
                    }
                }
            }

            return isBigger;
        }

        /// <summary>
        /// A confirmation with delivery progress counts the position as delivered when its helper
        /// has DeliveredQuantity above 0; an order with receipt-note progress needs
        /// RetrievedQuantity above 0; anything else is false.
        /// </summary>
        public static bool PositionIsDelivered(DataCollection dataCollection, Process process, string positionHashcode)
        {
            bool isDelivered = false;

            if (process != null && !string.IsNullOrEmpty(positionHashcode))
            {
                // && binds tighter than ||, so this reads as a confirmation with delivery progress
                // or an order with receipt-note progress.
                if (process.ProcessVariation == ProcessVariation.Confirmation && (process.ProgressPrecalculated.HasFlag(ProcessProgress.DeliveryNote) || process.ProgressPrecalculated.HasFlag(ProcessProgress.ReLi) || process.ProgressPrecalculated.HasFlag(ProcessProgress.PartialDeliveryNote))
                    || process.ProcessVariation == ProcessVariation.Order && process.ProgressPrecalculated.HasFlag(ProcessProgress.ReceiptNote))
                {
                    ArticleDeliveryStatusHelper helper = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForRootProcess(dataCollection, process, true, true, true)
                        .FirstOrDefault(h => h.Position != null && h.Position.Hashcode == positionHashcode);

                    if (helper != null)
                    {
                        if ((process.ProcessVariation == ProcessVariation.Confirmation && helper.DeliveredQuantity > 0) || (process.ProcessVariation == ProcessVariation.Order && helper.RetrievedQuantity > 0))
                        {
                            isDelivered = true;
                        }
                    }
                }
            }

            return isDelivered;
        }

        /// <summary>
        /// Sums one instance's helpers below a root position: delivered quantities minus returned
        /// ones. Example: +1, +1 and -1 give 2 - 1 = 1, so the instance is still delivered.
        /// </summary>
        public static bool PositionArticleIsDelivered(DataCollection dataCollection, Process process, string rootPositionHashcode, string articleHashcode)
        {
            bool isDelivered = false;

            if (process != null && !string.IsNullOrEmpty(rootPositionHashcode) && process.ProcessVariation == ProcessVariation.Confirmation)
            {
                if (process.ProgressPrecalculated.HasFlag(ProcessProgress.DeliveryNote)
                    || process.ProgressPrecalculated.HasFlag(ProcessProgress.ReLi)
                    || process.ProgressPrecalculated.HasFlag(ProcessProgress.PartialDeliveryNote))
                {
                    List<ArticleDeliveryStatusHelper> helperList = ArticleDeliveryStatusHelper.LoadHelperRecursiveForRootPositions(dataCollection.Configuration, dataCollection.Client, rootPositionHashcode);
                    // Only nonzero helpers of the requested instance take part in the sums.
                    helperList = helperList.Where(h => h.DeliveredQuantity != 0 && h.Article?.Hashcode == articleHashcode).ToList();

                    decimal delivered = helperList.Where(h => h.DeliveredQuantity > 0).Sum(h => h.DeliveredQuantity);
                    decimal returned = helperList.Where(h => h.DeliveredQuantity < 0).Sum(h => h.DeliveredQuantity) * -1;

                    isDelivered = delivered - returned > 0;
                }
            }

            return isDelivered;
        }

        /// <summary>
        /// Single-hashcode form of the batch method; a hashcode missing from the result, as when
        /// the process has no invoice progress, reads as false.
        /// </summary>
        public static bool PositionIsInvoiced(DataCollection dataCollection, Process process, string positionHashcode)
        {
            return PositionIsInvoiced(dataCollection, process, positionHashcode.SingleObjectToList()).GetValueOrDefault(positionHashcode, false);
        }

        /// <summary>
        /// Returns, for each requested position, whether its helper has a positive billed or
        /// credited quantity. Helpers are built once for the whole process; the dictionary stays
        /// empty when the process is null, the list is empty or the invoice progress does not fit,
        /// and TryAdd keeps only the first entry of a repeated hashcode.
        /// </summary>
        public static Dictionary<string, bool> PositionIsInvoiced(DataCollection dataCollection, Process process, List<string> positionHashcodes)
        {
            var returnValue = new Dictionary<string, bool>();

            if (process != null && positionHashcodes?.Count > 0)
            {
                if (
                    (process.ProcessVariation == ProcessVariation.Confirmation && (process.ProgressPrecalculated.HasFlag(ProcessProgress.Invoice) || process.ProgressPrecalculated.HasFlag(ProcessProgress.ReLi) || process.ProgressPrecalculated.HasFlag(ProcessProgress.PartialInvoice)))
                    || (process.ProcessVariation == ProcessVariation.Order && process.ProgressPrecalculated.HasFlag(ProcessProgress.IncomingInvoice))
                    )
                {
                    List<ArticleDeliveryStatusHelper> helperList = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForRootProcess(
                        dataCollection,
                        process,
                        true,
                        true,
                        true);

                    foreach (string positionHashcode in positionHashcodes)
                    {
                        bool isInvoiced = false;
                        ArticleDeliveryStatusHelper helper = helperList.FirstOrDefault(h => h.Position != null && h.Position.Hashcode == positionHashcode);

                        if (helper != null)
                        {
                            if (helper.BilledQuantity > 0)
                            {
                                isInvoiced = true;
                            }
                            else if (helper.CreditedQuantity > 0)
                            {
                                isInvoiced = true;
                            }
                        }

                        returnValue.TryAdd(positionHashcode, isInvoiced);
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Books a quantity into stock at a storage place for a summary. Rental quantities first
        /// leave the in-use entry of the rental confirmation; charter orders move quantity from the
        /// order's temporary unconfirmed entry into a confirmed one; otherwise the quantity is
        /// added to a matching entry or a new one. A null article or place does nothing.
        /// </summary>
        public static void ArticleAddQuantity(DataCollection dataCollection, ArticleSummary article, WarehouseStoragePlace warehouseStoragePlace, decimal quantity, string processHashcode = null, string rentalConfirmationHashcode = null, Process order = null, string supplyHashcode = null, bool storeArticle = true)
        {
            if (article != null && warehouseStoragePlace != null)
            {
                WarehouseStoragePlaceArticle rentalStoragePlace = null;

                // Only rental summaries take the in-use path; for other summaries
                // rentalStoragePlace stays null and the plain booking at the end applies.
                if (article.ArticleType == ArticleType.Rental)
                {
                    // ArticleSummary aus Vermietung holen
                    rentalStoragePlace = article.WarehouseStoragePlaces
                        .Where(wspa => wspa.ProcessHashcode == rentalConfirmationHashcode && wspa.IsInUse).FirstOrDefault();

                    if (rentalStoragePlace != null)
                    {
                        // Example: an in-use entry of 3 booked with quantity 3 drops to 0, is
                        // moved to RemovedWarehouseStoragePlaces and flagged deleted; quantity 2
                        // leaves 1 in use.
                        rentalStoragePlace.Amount = rentalStoragePlace.Amount - quantity;
                        rentalStoragePlace.HasChanged = true;

                        if (rentalStoragePlace.Amount == 0)
                        {
                            article.RemovedWarehouseStoragePlaces.Add(rentalStoragePlace);
                            article.WarehouseStoragePlaces.Remove(rentalStoragePlace);
                            article.HasChanged = true;
                            rentalStoragePlace.HasChanged = true;
                            rentalStoragePlace.IsDeleted = true;
                        }
                    }
                }

                // The charter path takes precedence over rebooking rental stock, even when an
                // in-use entry was lowered above.
                if (article.ArticleType == ArticleType.Rental && order != null && order.ProcessType == ProcessType.CharterProcess)
                {
                    // ArticleSummary aus Vermietung holen
                    WarehouseStoragePlaceArticle prspNew = article.WarehouseStoragePlaces
                        .Where(w => w.OrderHashcode == order.Hashcode && w.IsTemporary && !w.IsConfirmed).FirstOrDefault();

                    // The unconfirmed entry is lowered and the confirmed entry for this process,
                    // order, place and supply is raised by the same amount, so moving 4 units
                    // leaves their total unchanged.
                    prspNew.Amount -= quantity;
                    prspNew.HasChanged = true;

                    WarehouseStoragePlaceArticle prspUsed = article.WarehouseStoragePlaces
                        .Where(w => w.ProcessHashcode == processHashcode && w.OrderHashcode == order.Hashcode && w.WarehouseStoragePlaceHashcode == warehouseStoragePlace.Hashcode
                            && w.SupplyHashcode == supplyHashcode && w.IsTemporary && w.IsConfirmed).FirstOrDefault();

                    // The first booking creates the confirmed entry as a clone of the unconfirmed
                    // one at the target place with Amount 0; later bookings add to it.
                    if (prspUsed == null)
                    {
                        prspUsed = new WarehouseStoragePlaceArticle();

                        prspNew.Clone(ref prspUsed);
                        prspUsed.WarehouseStoragePlace = warehouseStoragePlace;
                        prspUsed.IsConfirmed = true;
                        prspUsed.Amount = 0;
                        prspUsed.IsLoaded = true;
                        article.WarehouseStoragePlaces.Add(prspUsed);
                    }

                    // The confirmed entry is increased by this quantity.
                    prspUsed.Amount += quantity;
                    prspUsed.HasChanged = true;
                }
                else if (rentalStoragePlace != null)
                {
                    // Returned rental stock goes to a free, non-temporary entry at the target
                    // place with the same availability window as the in-use entry it came from; a
                    // new entry copies that window, the temporary flag and the order.
                    WarehouseStoragePlaceArticle wspa = article.WarehouseStoragePlaces.Where(place => place.WarehouseStoragePlaceHashcode == warehouseStoragePlace.Hashcode &&
                                                                                                            place.FirstAvailableDay == rentalStoragePlace.FirstAvailableDay &&
                                                                                                            place.LastAvailableDay == rentalStoragePlace.LastAvailableDay &&
                                                                                                            !place.IsTemporary &&
                                                                                                            string.IsNullOrEmpty(place.ProcessHashcode)).FirstOrDefault();

                    if (wspa != null)
                    {
                        wspa.Amount += quantity;
                        wspa.HasChanged = true;
                    }
                    else
                    {
                        wspa = new WarehouseStoragePlaceArticle();

                        wspa.IsTemporary = rentalStoragePlace.IsTemporary;
                        wspa.FirstAvailableDay = rentalStoragePlace.FirstAvailableDay;
                        wspa.LastAvailableDay = rentalStoragePlace.LastAvailableDay;
                        wspa.OrderHashcode = rentalStoragePlace.OrderHashcode;
                        wspa.WarehouseStoragePlace = warehouseStoragePlace;
                        wspa.ProcessHashcode = processHashcode;
                        wspa.ArticleSummary = article;
                        wspa.Amount += quantity;
                        wspa.HasChanged = true;
                        wspa.IsStored = false;
                        wspa.IsLoaded = true;

                        article.WarehouseStoragePlaces.Add(wspa);
                    }
                }
                else
                {
                    // Plain bookings are matched by storage place and process hashcode; new
                    // entries are also registered in dataCollection.WarehouseStoragePlaceArticles.
                    WarehouseStoragePlaceArticle wspa = article.WarehouseStoragePlaces.Where(place => place.WarehouseStoragePlaceHashcode == warehouseStoragePlace.Hashcode &&
                                                                                                        place.ProcessHashcode == processHashcode).FirstOrDefault();

                    if (wspa != null)
                    {
                        wspa.Amount += quantity;
                        wspa.HasChanged = true;
                    }
                    else
                    {
                        wspa = new WarehouseStoragePlaceArticle();
                        wspa.WarehouseStoragePlace = warehouseStoragePlace;
                        wspa.ProcessHashcode = processHashcode;
                        wspa.ArticleSummary = article;
                        wspa.Amount += quantity;
                        wspa.HasChanged = true;
                        wspa.IsStored = false;
                        wspa.IsLoaded = true;
                        article.WarehouseStoragePlaces.Add(wspa);
                        dataCollection.WarehouseStoragePlaceArticles.Add(wspa);
                    }
                }

                article.HasChanged = true;

                // With storeArticle false the caller stores the article; it is marked changed
                // either way.
                if (storeArticle)
                {
                    StoringProcessor.HandleStorable(article);
                }
            }
        }

        /// <summary>
        /// Turns each helper's selection into new stored helpers and stock changes by management
        /// type, collecting them in storablesToStore. Hidden helper positions are removed from the
        /// target process, and configurable positions get one delivery helper each.
        /// </summary>
        public static void PrepareDeliveryStatusHelper(DataCollection dataCollection, Process targetProcess, List<ArticleDeliveryStatusHelper> articleStatusList, List<IStorableBase> storablesToStore)
        {
            foreach (ArticleDeliveryStatusHelper status in articleStatusList)
            {
                if (status.WarehouseStoragePlaceArticles != null && status.Summary != null)
                {
                    if (status.Summary.ManagementType == ArticleManagementType.Instance)
                    {
                        PrepareDeliveryStatusForInstancePosition(dataCollection, status, storablesToStore);
                    }
                    else if (status.Summary.ManagementType == ArticleManagementType.MassArticle)
                    {
                        PrepareDeliveryStatusForMassArticle(dataCollection, status, storablesToStore);
                    }
                    else if (status.Summary.ManagementType == ArticleManagementType.NoManagement)
                    {
                        PrepareDeliveryStatusForNoManagement(dataCollection, status, storablesToStore);
                    }
                }
                else if (status.IsHelperPosition && !status.ShowHelperPosition)
                {
                    // Helper positions without rows or summary that are not to be shown are
                    // removed from the target process.
                    ArticleDeliveryPositionController.RemovePosition(targetProcess, status.Position);
                }
                else if (status.Position.IsConfigurable)
                {
                    PrepareDeliveryStatusForConfigurablePosition(dataCollection, status, storablesToStore);
                }
            }
        }

        /// <summary>
        /// Creates one delivery record as a clone of the helper with DeliveredQuantity equal to
        /// SelectedQuantity; nothing is added when that is 0.
        /// </summary>
        private static void PrepareDeliveryStatusForNoManagement(DataCollection dataCollection, ArticleDeliveryStatusHelper status, List<IStorableBase> storablesToStore)
        {
            if (status == null || storablesToStore == null || status.Summary == null)
            {
                return;
            }

            ArticleDeliveryStatusHelper newStatus = new ArticleDeliveryStatusHelper();

            status.Clone(ref newStatus);
            newStatus.IsLoaded = true;

            newStatus.BilledQuantity = 0;
            // BilledQuantity is reset so the new record counts only as a delivery.
            newStatus.DeliveredQuantity = newStatus.SelectedQuantity;

            if (newStatus.DeliveredQuantity != 0)
            {
                storablesToStore.Add(newStatus);
            }
        }

        /// <summary>
        /// For each storage row with a nonzero selection it lowers the matching stock entry,
        /// deleting it at 0; for rental summaries of a rental root it raises the in-use entry that
        /// has no storage place; and it adds a delivery helper for the row's place and quantity.
        /// Example: stock 10 and selection 4 leave 6 at the place and 4 more in use.
        /// </summary>
        public static void PrepareDeliveryStatusForMassArticle(DataCollection dataCollection, ArticleDeliveryStatusHelper status, List<IStorableBase> storablesToStore)
        {
            if (status == null || storablesToStore == null || status.Summary == null)
            {
                return;
            }

            if (status.Summary.WarehouseStoragePlaces == null)
            {
                status.Summary.WarehouseStoragePlaces = new List<WarehouseStoragePlaceArticle>();
            }

            foreach (WarehouseStoragePlaceArticle tempWspa in status.WarehouseStoragePlaceArticles)
            {
                if (tempWspa.SelectedQuantity != 0)
                {
                    // Stock entries are found by the row's OriginalHashcode.
                    WarehouseStoragePlaceArticle wspa = status.Summary.WarehouseStoragePlaces.Where(place => place != null && place.Hashcode == tempWspa.OriginalHashcode).FirstOrDefault();

                    if (wspa != null && status.Summary.ManagementType != ArticleManagementType.NoManagement)
                    {
                        wspa.Amount -= tempWspa.SelectedQuantity;
                        wspa.HasChanged = true;

                        // An entry used up to 0 is flagged deleted, removed from the summary's
                        // list and added to storables so the deletion gets stored.
                        if (wspa.Amount == 0)
                        {
                            wspa.IsDeleted = true;
                            status.Summary.WarehouseStoragePlaces.Remove(wspa);
                            storablesToStore.Add(wspa);
                        }

                        status.Summary.HasChanged = true;
                        storablesToStore.Add(status.Summary);
                    }

                    // Handling bei Vermietung:
                    // Nicht nach WarehouseStoragePlace suchen, wenn der ArticleSummary ein Rental ist
                    // Es wird immer der ArticleSummary aus dem Rental Process herausgesucht (kein WarehouseStoragePlace)
                    // Hinzufügen für den WSPA, sofern noch nicht vorhanden
                    // Amount auf Quelle hochbuchen
                    if (status.Summary.ArticleType == ArticleType.Rental)
                    {
                        // Quell ArticleSummary aus Vermietung holen
                        Process rootProcess = dataCollection.Processes[status.Position?.Process?.RootProcessHashcode];

                        // Rental booking applies only when the position's root process is a rental
                        // process.
                        if (rootProcess != null && rootProcess.ProcessType == ProcessType.RentalProcess)
                        {
                            // Den WSPA mit der Quelle in Händen halten
                            WarehouseStoragePlaceArticle rspr = status.Summary.WarehouseStoragePlaces
                                .Where(place => place != null && place.ProcessHashcode == rootProcess.Hashcode && place.IsInUse && string.IsNullOrEmpty(place.WarehouseStoragePlaceHashcode))
                                .FirstOrDefault();

                            // A missing in-use entry is created as a clone of the stock entry with
                            // no place, Amount 0 and the root process; without a stock entry none
                            // is created.
                            if (rspr == null && wspa != null)
                            {
                                // WSPA erstellen falls nicht vorhanden
                                rspr = new WarehouseStoragePlaceArticle();

                                wspa.Clone(ref rspr);
                                rspr.WarehouseStoragePlace = null;
                                rspr.Amount = 0;
                                rspr.IsInUse = true;
                                rspr.Process = rootProcess;
                                rspr.ProcessHashcode = rootProcess.Hashcode;
                                rspr.IsLoaded = true;
                                rspr.ArticleSummary = status.Summary;

                                DataCollection.CurrentInstance.WarehouseStoragePlaceArticles.Add(rspr);
                                status.Summary.WarehouseStoragePlaces.AddUnique(rspr);
                            }
                            else if (rspr != null)
                            {
                                rspr.HasChanged = true;
                            }

                            if (rspr != null)
                            {
                                rspr.Amount += tempWspa.SelectedQuantity;
                                status.Summary.HasChanged = true;
                                storablesToStore.Add(status.Summary);
                            }
                        }
                    }

                    // Helper Erstellen
                    ArticleDeliveryStatusHelper newStatus = new ArticleDeliveryStatusHelper();

                    // One helper per row, so a selection spread over two places yields two
                    // delivery helpers with their own place hashcodes.
                    status.Clone(ref newStatus);
                    newStatus.IsLoaded = true;

                    newStatus.WarehouseStoragePlaceHashcode = tempWspa.WarehouseStoragePlaceHashcode;
                    newStatus.DeliveredQuantity = tempWspa.SelectedQuantity;
                    newStatus.BilledQuantity = 0;

                    if (newStatus.DeliveredQuantity != 0)
                    {
                        storablesToStore.Add(newStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the position's article list from the selected instance rows. Each selected row
        /// gets a delivery helper with DeliveredQuantity 1 linked to the same position, root and
        /// source, its instance is marked unavailable, and selling instances are archived; with no
        /// row selected the position ends with no articles.
        /// </summary>
        public static void PrepareDeliveryStatusForInstancePosition(DataCollection dataCollection, ArticleDeliveryStatusHelper status, List<IStorableBase> storablesToStore)
        {
            status.Position.Articles.Clear();

            foreach (WarehouseStoragePlaceArticle wspa in status.WarehouseStoragePlaceArticles)
            {
                if (wspa.IsSelected)
                {
                    ArticleDeliveryStatusHelper newStatus = new ArticleDeliveryStatusHelper();
                    newStatus.IsLoaded = true;

                    newStatus.Position = status.Position;
                    newStatus.ProcessHashcode = status.ProcessHashcode;
                    newStatus.RootProcessHashcode = status.RootProcessHashcode;
                    newStatus.RootPositionHashcode = status.RootPositionHashcode;
                    newStatus.SourcePositionHashcode = status.SourcePositionHashcode;
                    newStatus.Summary = wspa.ArticleSummary;
                    newStatus.Article = wspa.ArticleInstance;
                    newStatus.DeliveredQuantity = 1;
                    newStatus.BilledQuantity = 0;
                    // Later checks in ExtractWarehouseStoragePlacesForRentalArticle and
                    // ArticleIsAvailable read this flag.
                    wspa.ArticleInstance.IsAvailable = false;

                    if (newStatus.Position != null)
                    {
                        if (newStatus.Position.DeliveryDate.HasValue)
                        {
                            // The helper date is the position's delivery date when one is set.
                            newStatus.Date = newStatus.Position.DeliveryDate.Value;
                        }
                    }

                    // flag article archived if selling article
                    if (wspa.ArticleSummary.ArticleType == ArticleType.Selling)
                    {
                        wspa.ArticleInstance.IsArchived = true;
                    }

                    wspa.ArticleSummary.HasChanged = true;

                    // Add article to position
                    status.Position.Articles.Add(new PositionArticle(newStatus.Article));

                    storablesToStore.Add(wspa.ArticleSummary);
                    storablesToStore.Add(newStatus);
                }
            }
        }

        /// <summary>
        /// Adds one delivery helper for the configurable position with DeliveredQuantity equal to
        /// SelectedQuantity, even when that is 0.
        /// </summary>
        public static void PrepareDeliveryStatusForConfigurablePosition(DataCollection dataCollection, ArticleDeliveryStatusHelper status, List<IStorableBase> storablesToStore)
        {
            ArticleDeliveryStatusHelper newStatus = new ArticleDeliveryStatusHelper();
            newStatus.IsLoaded = true;
            newStatus.Position = status.Position;
            newStatus.ProcessHashcode = status.ProcessHashcode;
            newStatus.RootProcessHashcode = status.RootProcessHashcode;
            newStatus.RootPositionHashcode = status.RootPositionHashcode;
            newStatus.SourcePositionHashcode = status.SourcePositionHashcode;
            newStatus.DeliveredQuantity = status.SelectedQuantity;
            newStatus.BilledQuantity = 0;

            storablesToStore.Add(newStatus);
        }

        /// <summary>
        /// Builds helpers for a combined note from all stored helpers of the root process. Each
        /// position uses the tree rooted at its source position, and only helpers whose branch is
        /// not fully returned are passed on, grouped by position hashcode;
        /// ArticleDeliveryTreeController adds the helpers to the list according to management type.
        /// </summary>
        public static List<ArticleDeliveryStatusHelper> CreateArticleDeliveryStatusHelperForCombinedNote(DataCollection dataCollection, Process targetProcess, bool includeContainer, bool expandContainerChildren, bool detailedFlow, bool loadSerials, bool checkAvailability)
        {
            List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList = new List<ArticleDeliveryStatusHelper>();

            // positions of connected processes
            List<ArticleDeliveryStatusHelper> oldHelper = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(dataCollection.Configuration, dataCollection.Client, targetProcess.RootProcessHashcode, false);

            // Each stored helper gets its process from the data collection before the trees are
            // built.
            oldHelper.ForEach(adsh => adsh.Process = dataCollection.GetProcess(adsh.ProcessHashcode));

            var allConnectedPositionsWithDownPaymentData = ArticleDeliveryPositionController.GetConnectedPositionsWithDownPaymentData(dataCollection, targetProcess);

            Dictionary<string, Position> dictionaryWithDownPaymentData = allConnectedPositionsWithDownPaymentData.ToDictionary(p => p.Hashcode);
            List<PositionDeliveryStatusTree> deliveryStatusTrees = PositionDeliveryStatusTree.BuildDeliveryStatusTreesForHelpers(oldHelper, dataCollection, dictionaryWithDownPaymentData);

            foreach (Position p in targetProcess.Positions.OrderBy(p => p.Pos).ToList())
            {
                PositionDeliveryStatusTree tree = deliveryStatusTrees.SingleOrDefault(t => t.Value.Hashcode == p.SourcePositionHashcode);
                // A null result from the branch check counts as false, which leaves that helper
                // out of the lookup.
                ILookup<string, ArticleDeliveryStatusHelper> connectedHelper = oldHelper
                    .Where(adsh => ArticleDeliveryTreeController.CheckHelperBranchNotFullyReturned(tree?.Nodes.FirstOrDefault(n => n.Value.Hashcode == adsh.PositionHashcode), oldHelper).GetValueOrDefault()).ToLookup(adsh => adsh.PositionHashcode);

                if (p.ArticleSummary?.ManagementType == ArticleManagementType.Instance)
                {
                    if (!p.IgnoreForDispo || p.IsAmountLimitedContainerChild)
                    {
                        // Instance positions pass the summary's first instance, or null when it
                        // has none.
                        ArticleDeliveryTreeController.CreateArticleDeliveryStatusHelperForInstanceArticle(
                            dataCollection,
                            oldHelper,
                            articleDeliveryStatusHelperList,
                            p,
                            p.ArticleSummary.ArticleInstances.FirstOrDefault(),
                            tree,
                            connectedHelper,
                            dictionaryWithDownPaymentData);
                        continue;
                    }
                }

                if (p.ArticleSummary != null)
                {
                    if (!p.IgnoreForDispo || p.IsAmountLimitedContainerChild)
                    {
                        ArticleDeliveryTreeController.CreateArticleDeliveryStatusHelperForMassArticle(
                            dataCollection,
                            oldHelper,
                            articleDeliveryStatusHelperList,
                            p,
                            p.ArticleSummary,
                            tree,
                            connectedHelper,
                            dictionaryWithDownPaymentData);
                        continue;
                    }
                }

                if (p.IsConfigurable || (p.IgnoreForDispo && !p.OptionalPosition))
                {
                    ArticleDeliveryTreeController.CreateArticleDeliveryStatusHelperForConfigurable(
                        dataCollection,
                        oldHelper,
                        articleDeliveryStatusHelperList,
                        p,
                        tree,
                        connectedHelper,
                        dictionaryWithDownPaymentData);
                }
                else if (p.ArticleSummary != null)
                {
                    ArticleDeliveryStatusHelper readOnlyHelper = ArticleDeliveryStatusHelperFactory.CreateArticleDeliveryStatusHelperForPosition(p);
                    readOnlyHelper.IsReadOnly = true;
                    readOnlyHelper.IsHelperPosition = false;
                    readOnlyHelper.SelectedQuantity = 0;
                    articleDeliveryStatusHelperList.Add(readOnlyHelper);
                }
                else
                {
                    articleDeliveryStatusHelperList.Add(ArticleDeliveryStatusHelperFactory.CreateArticleDeliveryStatusHelperForHelperPosition(p));
                }
            }

            return articleDeliveryStatusHelperList;
        }

        /// <summary>
        /// Deletes all stored helpers of a process, first adding delivered quantities back to the
        /// stock entry whose place matches. Deletion runs when the billing check allows it or
        /// forceIsAllowed is set, but the return value is only the check result, so a forced delete
        /// still returns false.
        /// </summary>
        public static bool RemoveArticleDeliveryStatusHelperForProcess(DataCollection dataCollection, Process process, bool forceIsAllowed = false)
        {
            // Helpers are loaded by the process's own hashcode, not by its root.
            List<ArticleDeliveryStatusHelper> currentHelper = ArticleDeliveryStatusHelper.LoadHelperForProcess(dataCollection.Configuration, dataCollection.Client, process.Hashcode);
            bool deleteIsAllowed = ArticleDeliveryController.CheckIfRemoveArticleDeliveryStatusHelperForProcessIsAllowed(dataCollection, currentHelper);

            if (deleteIsAllowed || forceIsAllowed)
            {
                foreach (ArticleDeliveryStatusHelper currentHelpers in currentHelper)
                {
                    if (currentHelpers.DeliveredQuantity > 0 && currentHelpers.Summary != null)
                    {
                        // Status für den WSPA neu setzen (Warenlager wieder hochbuchen)
                        WarehouseStoragePlaceArticle wspa = currentHelpers.Summary.WarehouseStoragePlaces.FirstOrDefault(place => place.WarehouseStoragePlaceHashcode == currentHelpers.WarehouseStoragePlaceHashcode);

                        if (wspa != null && currentHelpers.DeliveredQuantity > 0)
                        {
                            // Example: a helper that delivered 3 from a place now holding 7
                            // restores it to 10.
                            wspa.Amount = wspa.Amount + currentHelpers.DeliveredQuantity;
                            wspa.HasChanged = true;
                            currentHelpers.Summary.HasChanged = true;
                            StoringProcessor.HandleStorable(currentHelpers.Summary);
                        }
                    }

                    currentHelpers.IsDeleted = true;
                    StoringProcessor.HandleStorable(currentHelpers);
                }
            }

            return deleteIsAllowed;
        }

        public static bool CheckIfRemoveArticleDeliveryStatusHelperForProcessIsAllowed(DataCollection dataCollection, Process process)
        {
            List<ArticleDeliveryStatusHelper> currentHelper = ArticleDeliveryStatusHelper.LoadHelperForProcess(dataCollection.Configuration, dataCollection.Client, process.Hashcode);

            return ArticleDeliveryController.CheckIfRemoveArticleDeliveryStatusHelperForProcessIsAllowed(dataCollection, currentHelper);
        }

        /// <summary>
        /// Refuses removal when a helper has a last billed day whose date differs from the latest
        /// last billed day among the root's helpers sharing its source position. Example: stored
        /// billed days on the 5th and 12th and a current helper billed on the 5th: the latest is
        /// the 12th, so removal is refused. Helpers without billed days never block, and an empty
        /// list is allowed.
        /// </summary>
        public static bool CheckIfRemoveArticleDeliveryStatusHelperForProcessIsAllowed(DataCollection dataCollection, List<ArticleDeliveryStatusHelper> helper)
        {
            bool isAllowed = true;

            if (helper.Count > 0)
            {
                if (helper.Any(h => h.LastBilledDay.HasValue))
                {
                    // The root is taken from the first helper with a billed day, so all
                    // comparisons happen within that root.
                    List<ArticleDeliveryStatusHelper> helpers = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(
                        dataCollection.Configuration,
                        dataCollection.Client,
                        helper.FirstOrDefault(h => h.LastBilledDay.HasValue)?.RootProcessHashcode,
                        false);

                    foreach (ArticleDeliveryStatusHelper currentHelper in helper)
                    {
                        List<ArticleDeliveryStatusHelper> oldHelpers = helpers.Where(h => h.SourcePositionHashcode == currentHelper.SourcePositionHashcode && h.LastBilledDay.HasValue)
                                                                                .ToList();

                        if (oldHelpers != null && oldHelpers.Count > 0)
                        {
                            ArticleDeliveryStatusHelper dateHelper = oldHelpers.OrderByDescending(p => p.LastBilledDay).FirstOrDefault();

                            if (dateHelper != null)
                            {
                                // Only the date parts are compared, so different times on the same
                                // day still allow removal.
                                if (currentHelper.LastBilledDay.HasValue && currentHelper.LastBilledDay.Value.Date != dateHelper.LastBilledDay.Value.Date)
                                {
                                    isAllowed = false;
                                    break;
                                }
                            }

                        }
                    }
                }
            }

            return isAllowed;
        }

        /// <summary>
        /// Starts from the instance's IsAvailable flag; for instance-managed summaries the nonzero
        /// stored helpers are replayed by date and the last one decides, a delivery making it
        /// unavailable and a return available. Example: +1 on one day and -1 later give available,
        /// with the return as lastDeliveryReceiptHelper.
        /// </summary>
        public static bool ArticleIsAvailable(DataCollection dataCollection, ArticleInstance article, out ArticleDeliveryStatusHelper lastDeliveryReceiptHelper)
        {
            bool isAvailable = article.IsAvailable;
            lastDeliveryReceiptHelper = null;

            if (article.Summary.ManagementType == ArticleManagementType.Instance)
            {
                List<ArticleDeliveryStatusHelper> helperList = ArticleDeliveryStatusHelper.LoadHelperForArticle(dataCollection.Configuration, dataCollection.Client, article);
                // Ordering by Date makes the latest nonzero helper decide; zero quantities are
                // dropped before the replay.
                helperList = helperList.Where(h => h.DeliveredQuantity != 0).OrderBy(adsh => adsh.Date).ToList();

                if (helperList.Count > 0)
                {
                    foreach (ArticleDeliveryStatusHelper helper in helperList)
                    {
                        if (helper.DeliveredQuantity > 0)
                        {
                            isAvailable = false;
                            lastDeliveryReceiptHelper = helper;
                        }
                        else if (helper.DeliveredQuantity < 0)
                        {
                            isAvailable = true;
                            lastDeliveryReceiptHelper = helper;
                        }
                    }
                }
            }

            return isAvailable;
        }

        /// <summary>
        /// Picks the storage place for a returned row in this order: the row's own place, its
        /// temporary target, the helper's target, the position's target place; then, if the process
        /// has a target warehouse, the user's place, the article's default place or the first place
        /// in that warehouse; finally the user's place or the article default. Returns null when
        /// none applies.
        /// </summary>
        public static WarehouseStoragePlace GetBestMatchingWarehouseStoragePlaceForReceiptReturn(DataCollection dataCollection, WarehouseStoragePlaceArticle wspa, ArticleDeliveryStatusHelper adsh)
        {
            WarehouseStoragePlace returnWarehouseStoragePlace = null;

            // The current user's storage place, used in two fallbacks below.
            WarehouseStoragePlace currentWarehouseStoragePlace = dataCollection.WarehouseStoragePlaces[dataCollection.CurrentUser.WarehouseStoragePlaceHashcode];

            if (wspa != null)
            {
                if (wspa.WarehouseStoragePlace != null)
                {
                    returnWarehouseStoragePlace = wspa.WarehouseStoragePlace;
                }
                else if (wspa.TempTargetStoragePlace != null)
                {
                    returnWarehouseStoragePlace = wspa.TempTargetStoragePlace;
                }
            }

            if (returnWarehouseStoragePlace == null && adsh != null)
            {
                returnWarehouseStoragePlace = adsh.TargetWarehouseStoragePlace;
            }

            Warehouse warehouse = null;

            if (returnWarehouseStoragePlace == null && adsh != null && adsh.Position != null)
            {
                if (!string.IsNullOrEmpty(adsh.Position.TargetWarehouseStoragePlaceHashcode))
                {
                    returnWarehouseStoragePlace = dataCollection.WarehouseStoragePlaces[adsh.Position.TargetWarehouseStoragePlaceHashcode];
                }
                else if (adsh.Position.Process?.TargetWarehouse != null)
                {
                    warehouse = adsh.Position.Process?.TargetWarehouse;
                }
            }

            WarehouseStoragePlace articleDefaultWarehouseStoragePlace = null;

            if (adsh != null && adsh.Article != null)
            {
                articleDefaultWarehouseStoragePlace = adsh.Article.DefaultWarehouseStoragePlace;
            }
            else if (wspa != null && wspa.ArticleInstance != null)
            {
                articleDefaultWarehouseStoragePlace = wspa.ArticleInstance.DefaultWarehouseStoragePlace;
            }

            // Reached only when nothing earlier matched and the position has no target place but
            // its process has a target warehouse.
            if (warehouse != null && returnWarehouseStoragePlace == null)
            {
                if (currentWarehouseStoragePlace != null && currentWarehouseStoragePlace.Warehouse == adsh.Position.Process.TargetWarehouse)
                {
                    returnWarehouseStoragePlace = dataCollection.WarehouseStoragePlaces[dataCollection.CurrentUser.WarehouseStoragePlaceHashcode];
                }
                else if (articleDefaultWarehouseStoragePlace != null && articleDefaultWarehouseStoragePlace.Warehouse == adsh.Position.Process.TargetWarehouse)
                {
                    returnWarehouseStoragePlace = articleDefaultWarehouseStoragePlace;
                }
                else
                {
                    returnWarehouseStoragePlace = dataCollection.WarehouseStoragePlaces.FirstOrDefault(wsp => wsp.Warehouse == adsh.Position.Process.TargetWarehouse);
                }
            }

            // Last fallback: the user's place wins over the article default.
            if (returnWarehouseStoragePlace == null)
            {
                if (currentWarehouseStoragePlace != null)
                {
                    returnWarehouseStoragePlace = currentWarehouseStoragePlace;
                }
                else
                {
                    returnWarehouseStoragePlace = articleDefaultWarehouseStoragePlace;
                }
            }

            return returnWarehouseStoragePlace;
        }
    }
}
