/*
 * Fills a target process with container positions and quantities so that container counts match
 * the article children moved with them. PrepareContainer clears the old container selections,
 * finds each top-level container in the root process, and passes its container tree to
 * ContainerValidation with the lowest containers first. ContainerValidation joins stored helpers
 * with copies of the user's helpers and builds delivery trees from them. ContainerValidationDelta
 * and CheckContainerCountByDate then work out, for each date, how many containers must move.
 * ContainerValidation spreads that number over cloned container positions, and each clone adds a
 * helper to the caller's articleStatusList.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Holds no state, so every call works only on the collections and processes it is given and
    /// changes them in place.
    /// </summary>
    public static class ArticleDeliveryContainerController
    {
        /// <summary>
        /// Changes articleStatusList and targetProcess.Positions in place. Returns early, after
        /// only the reset below, when the root process cannot be found.
        /// </summary>
        public static void PrepareContainer(DataCollection dataCollection, List<ArticleDeliveryStatusHelper> articleStatusList, Process targetProcess, Process sourceProcess)
        {
            foreach (var adsh in articleStatusList)
            {
                // Offset containers and helpers without a summary keep their quantity; only
                // regular containers are recalculated.
                if (adsh.Summary != null && adsh.Summary.ArticleVariation == ArticleVariation.Container && !adsh.Summary.IsOffsetContainer)
                {
                    //Reset the selectedQuantity because of a changement on a lower container
                    adsh.suppressEvent = true;
                    adsh.SelectedQuantity = 0;
                    adsh.suppressEvent = false;
                }
            }

            // The root process is looked up by the target's root hashcode, not by the source
            // process, because container trees live on the root's positions.
            var rootProcess = dataCollection.Processes[targetProcess.RootProcessHashcode];
            // When the lookup yields null, the note is written to the configured log path and no
            // container is prepared.
            if (rootProcess == null)
            {
                #pragma warning disable CS0618
                new ExceptionLog(string.Format("Note: RootProcess not found: {0} for process {1}", targetProcess.RootProcessHashcode, sourceProcess.Hashcode), dataCollection.Configuration.LogPath);
                #pragma warning restore CS0618
                return;
            }

            // Loads positions only when they are not loaded yet, with only the second flag set,
            // before the tree walk needs them.
            if (!rootProcess.PositionsLoaded)
            {
                rootProcess.Load(false, true, false, false, false, false, false, false, false, false, false);
            }

            // Stored (database) helpers for the whole root process are loaded once here and shared
            // by every ContainerValidation call below.
            var oldHelpers = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(dataCollection.Configuration, dataCollection.Client, rootProcess.Hashcode);

            //Find positions with container
            foreach (var currentParentPositionWithContainer in rootProcess.Positions.Where(p => p.ArticleSummary != null))
            {
                // Only top-level containers start a tree: a position with a parent hashcode is
                // reached again through its top container's tree.
                if (currentParentPositionWithContainer.ArticleSummary != null && currentParentPositionWithContainer.ArticleSummary.ArticleVariation == ArticleVariation.Container && !currentParentPositionWithContainer.ArticleSummary.IsOffsetContainer && string.IsNullOrEmpty(currentParentPositionWithContainer.ParentPositionHashcode))
                {
                    //Lower containers (with children) need to be handled before upper conntainers, else you may get an unwanted surplus on the lower ones.
                    List<Position> allPositionsInContainerTree = PositionContainerTree.BuildPositionContainerTree(currentParentPositionWithContainer, rootProcess).Where(pos => pos.ArticleSummary != null && pos.ArticleSummary.ArticleVariation == ArticleVariation.Container).ToList();
                    // Reversing the tree order puts the lowest containers first, so their
                    // quantities exist before the upper containers are checked.
                    allPositionsInContainerTree.Reverse();

                    foreach (Position currentContainerRootPosition in allPositionsInContainerTree)
                    {
                        // Each call may add helpers to articleStatusList, so a later container in
                        // the same loop sees the quantities chosen for earlier ones.
                        ContainerValidation(dataCollection, currentContainerRootPosition, articleStatusList, oldHelpers, targetProcess, rootProcess, sourceProcess);
                    }
                }
            }
        }

        /// <summary>
        /// Adds cloned container positions to targetProcess and matching helpers to
        /// articleStatusList until the delta for each date is used up.
        /// </summary>
        private static void ContainerValidation(DataCollection dataCollection, Position containerRootPosition, List<ArticleDeliveryStatusHelper> articleStatusList, List<ArticleDeliveryStatusHelper> oldHelpers, Process targetProcess, Process rootProcess, Process sourceProcess)
        {
            // These connected positions become the hashcode lookup used both to build the trees
            // and to fill in helpers that have no position.
            List<Position> containerTreePositions = ArticleDeliveryPositionController.GetConnectedPositionsWithDownPaymentData(dataCollection, targetProcess);

            List<ArticleDeliveryStatusHelper> copiedArticleStatusList = new List<ArticleDeliveryStatusHelper>();
            //All/most of the Values filled in through the DataGrid are stored in ArticleHelper, which is what is visible to the user. We need both helpers to have the delta correct (either external (database) or user-set (coming from dataGrid))
            articleStatusList.ForEach(h =>
            {
                // Cloning leaves the user's helpers unchanged while DeliveredQuantity is
                // overwritten for the calculation.
                ArticleDeliveryStatusHelper copy = new ArticleDeliveryStatusHelper();
                h.Clone(ref copy);

                //Because containers are unique, ArticleHelpersForCalculation (used to create the trees) are different than the ArticleHelpersForValidation. (CreateTrees takes Through/To, which are needed to calc matches on ~/# from down payments and because of that they're also filtered by date (!!!) which is not want we need for movements

                if (targetProcess.ProcessVariation == ProcessVariation.ReceiptNote)
                {
                    // A receipt note counts as a return, so the user's selection becomes a
                    // negative delivery. For example, 5 selected gives DeliveredQuantity -5.
                    copy.DeliveredQuantity = copy.SelectedQuantity * -1;
                }
                else
                {
                    copy.DeliveredQuantity = copy.SelectedQuantity;
                }
                copiedArticleStatusList.Add(copy);
            });

            // Union drops helpers that compare equal, so a helper in both lists is counted only
            // once in the trees.
            List<ArticleDeliveryStatusHelper> combinedHelpers = oldHelpers.Union(copiedArticleStatusList).ToList();

            //After ToList on rootProcess.Positions helpers may no longer be connected to a process. As the process is equal in both dictionaries, we need the first equal position (treeController prefers filling in by first value)
            Dictionary<string, Position> positionDictionary = containerTreePositions.ToDictionary(p => p.Hashcode);
            // The trees are built from the stored helpers together with the user's current
            // selection, so the delivered and retrieved sums below include both.
            List<PositionDeliveryStatusTree> trees = PositionDeliveryStatusTree.BuildDeliveryStatusTreesForHelpers(combinedHelpers, dataCollection, positionDictionary);

            articleStatusList.ForEach(h =>
            {
                // Only helpers that have no position and whose hashcode is in the dictionary get
                // one; other helpers are left out of the grouping below.
                if (h.Position == null && positionDictionary.ContainsKey(h.PositionHashcode))
                {
                    h.Position = positionDictionary[h.PositionHashcode];
                }
            });

            // Groups the user's helpers by position, so the selected quantities of one child
            // position can be added up in ContainerValidationDelta.
            var helperGroupings = articleStatusList.Where(adsh => adsh.Position != null).ToLookup(adsh => adsh.Position);

            // The result maps each source process date to the number of containers that still have
            // to move for that date.
            Dictionary<System.DateTime, decimal> containerDeltasByDate = ContainerValidationDelta(dataCollection, containerRootPosition, helperGroupings, targetProcess, rootProcess, combinedHelpers, trees);
            //Find the applicable position tree
            PositionDeliveryStatusTree containerPositionTree = trees.SingleOrDefault(t => t.Any(p => p.Hashcode == containerRootPosition.Hashcode));

            foreach (KeyValuePair<System.DateTime, decimal> containerDeltaByDate in containerDeltasByDate)
            {
                List<Position> parentPositions = new List<Position>();
                // When the target comes straight from the root (except a receipt note against a
                // confirmation), the container root itself is the only source. Otherwise, stored
                // helpers in the same tree dated on or after the delta date are used, earliest
                // first.
                if (targetProcess.SourceProcess == rootProcess && !(targetProcess.ProcessVariation == ProcessVariation.ReceiptNote && rootProcess.ProcessVariation == ProcessVariation.Confirmation))
                {
                    parentPositions.Add(containerRootPosition);
                }
                else
                {
                    foreach (var helper in oldHelpers.Where(adsh => containerPositionTree.Value.Hashcode == adsh.GetRootPositionHashcode(oldHelpers) && adsh.Date >= containerDeltaByDate.Key).OrderBy(h => h.Date).ToList())
                    {
                        if (positionDictionary.ContainsKey(helper.PositionHashcode))
                        {
                            parentPositions.Add(positionDictionary[helper.PositionHashcode]);
                        }
                    }
                }

                // Holds the remaining count, which each cloned container position uses up in turn.
                decimal containerDelta = containerDeltaByDate.Value;

                foreach (Position currentContainerPosition in parentPositions)
                {
                    // Once the delta reaches zero, the remaining parent positions get no copy.
                    if (containerDelta == 0)
                    {
                        break;
                    }

                    Position copiedContainerPosition = new Position();
                    // The cloned position is attached to the target process before its helper is
                    // created, so the new helper refers to a position of the target.
                    currentContainerPosition.Clone(ref copiedContainerPosition, false, true, false, false, false, false);
                    copiedContainerPosition.Process = targetProcess;
                    targetProcess.Positions.Add(copiedContainerPosition);

                    PositionDeliveryStatusTree connectedContainerPositionTree = trees.SingleOrDefault(t => t.Any(p => p.Hashcode == currentContainerPosition.Hashcode));
                    List<ArticleDeliveryStatusHelper> connectedHelpers = ArticleDeliveryTreeController.GetConnectedHelperForTargetPosition(dataCollection, currentContainerPosition, oldHelpers, connectedContainerPositionTree);

                    ArticleDeliveryStatusHelper copiedArticleStatusHelper = ArticleDeliveryStatusHelperFactory.CreateArticleDeliveryStatusHelperForPositionSummary(dataCollection, connectedHelpers, copiedContainerPosition, copiedContainerPosition.ArticleSummary);
                    // Links the new helper back to the container position it was copied from.
                    copiedArticleStatusHelper.SourcePositionHashcode = currentContainerPosition.Hashcode;
                    copiedArticleStatusHelper.suppressEvent = true;

                    ProcessVariation processVariation = dataCollection.GetProcess(copiedArticleStatusHelper.ProcessHashcode).ProcessVariation;
                    // The process variation is read from the new helper's process, not from
                    // targetProcess.
                    if (processVariation == ProcessVariation.ReceiptNote)
                    {
                        //we assign a negative number
                        copiedArticleStatusHelper.SelectedQuantity = copiedArticleStatusHelper.WantedQuantity - (copiedArticleStatusHelper.RetrievedQuantity - copiedArticleStatusHelper.DeliveredQuantity) > containerDelta ? containerDelta : copiedArticleStatusHelper.WantedQuantity - (copiedArticleStatusHelper.RetrievedQuantity - copiedArticleStatusHelper.DeliveredQuantity);
                    }
                    else
                    {
                        // Takes the smaller of the remaining capacity and the delta. For example,
                        // Wanted 10, Delivered 6, Retrieved 2 gives a capacity of 10 - 4 = 6; with
                        // a delta of 4, 4 is selected and the delta drops to 0.
                        copiedArticleStatusHelper.SelectedQuantity = copiedArticleStatusHelper.WantedQuantity - (copiedArticleStatusHelper.DeliveredQuantity - copiedArticleStatusHelper.RetrievedQuantity) > containerDelta ? containerDelta : copiedArticleStatusHelper.WantedQuantity - (copiedArticleStatusHelper.DeliveredQuantity - copiedArticleStatusHelper.RetrievedQuantity);
                    }
                    copiedArticleStatusHelper.suppressEvent = false;
                    // The new helper joins the caller's list, so later ContainerValidation calls
                    // from PrepareContainer include it.
                    articleStatusList.Add(copiedArticleStatusHelper);

                    // Whatever the capped selection could not cover passes on to the next parent
                    // position.
                    containerDelta -= copiedArticleStatusHelper.SelectedQuantity;
                }
            }
        }

        /// <summary>
        /// Calculate the surplus/lack of containers per date. We only need the Container that is produced directly (through) less than the outgoing ones. From there it is handled by the standard check.
        /// </summary>
        private static Dictionary<System.DateTime, decimal> ContainerValidationDelta(DataCollection dataCollection, Position containerRootPosition, ILookup<Position, ArticleDeliveryStatusHelper> helperGroupings, Process targetProcess, Process rootProcess, List<ArticleDeliveryStatusHelper> helpers, List<PositionDeliveryStatusTree> trees)
        {
            // Dates that have no child with a positive per-container quantity get no entry, so
            // nothing moves for them.
            Dictionary<System.DateTime, decimal> returnValue = new Dictionary<System.DateTime, decimal>();
            List<KeyValuePair<System.DateTime, decimal>> maxDateCountsForContainerFeed = new List<KeyValuePair<System.DateTime, decimal>>();
            //Find the applicable position tree
            PositionDeliveryStatusTree containerRootPositionTree = trees.SingleOrDefault(t => t.Any(pos => pos.Hashcode == containerRootPosition.Hashcode));

            foreach (var helperGrouping in helperGroupings)
            {
                PositionDeliveryStatusTree helperPositionTree = trees.SingleOrDefault(t => t.Any(pos => pos.Hashcode == helperGrouping.Key.Hashcode));
                // Only helpers whose tree root is a direct child of the container root take part
                // in the count.
                if (containerRootPositionTree != null && helperPositionTree != null && helperPositionTree.Value.ParentPositionHashcode == containerRootPositionTree.Value.Hashcode)
                {
                    decimal containerNumberWanted = 0;
                    if (helperGrouping.Key.ArticleSummary != null)
                    {
                        // Reads how many of this child article one container holds. An article not
                        // listed in the container gives 0 and is skipped.
                        containerNumberWanted = containerRootPosition.ArticleSummary.ContainerArticleChildren.FirstOrDefault(cac => cac.ChildSummary?.Hashcode == helperGrouping.Key.ArticleSummary.Hashcode)?.Quantity ?? 0;
                    }
                    
                    decimal selectedQuantitySum = helperGrouping.Sum(h => h.SelectedQuantity);
                    Process parentProcess = dataCollection.Processes[helperGrouping.Key.Process.SourceProcessHashcode];

                    if (containerNumberWanted > 0 && parentProcess != null)
                    {
                        // Rounds up to whole containers. For example, 25 selected with 10 per
                        // container gives 3, keyed by the source process date.
                        maxDateCountsForContainerFeed.Add(new KeyValuePair<System.DateTime, decimal>(parentProcess.Date.Value, System.Math.Ceiling(selectedQuantitySum / containerNumberWanted)));
                    }
                }
            }

            // Several children on the same date are grouped together, and
            // CheckContainerCountByDate starts from their largest count.
            foreach (var dateCountsGroup in maxDateCountsForContainerFeed.ToLookup(p => p.Key, p => p.Value))
            {
                returnValue.Add(dateCountsGroup.Key, CheckContainerCountByDate(helpers, containerRootPosition, rootProcess, targetProcess, trees, dateCountsGroup));
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the largest container count for one date, capped by what each child's delivery
        /// history can support.
        /// </summary>
        private static decimal CheckContainerCountByDate(List<ArticleDeliveryStatusHelper> combinedHelpers, Position container, Process rootProcess, Process targetProcess, List<PositionDeliveryStatusTree> trees, System.Collections.Generic.IEnumerable<decimal> maxDeltaCollection)
        {
            List<Position> containerChildPositions = new List<Position>();
            // Direct children are taken from the root process positions by parent hashcode, not
            // from the trees.
            foreach (Position containerChildPosition in rootProcess.Positions)
            {
                if (containerChildPosition.ParentPositionHashcode == container.Hashcode)
                {
                    containerChildPositions.Add(containerChildPosition);
                }
            }

            //Find the applicable position tree
            PositionDeliveryStatusTree containerPositionTree = trees.SingleOrDefault(t => t.Value.Hashcode == container.Hashcode);
            decimal deliveryCount, retrieveCount;
            // A container without a tree, or with an empty one, counts as having no deliveries or
            // retrievals.
            if (containerPositionTree == null || containerPositionTree.Count == 0)
            {
                deliveryCount = 0;
                retrieveCount = 0;
            }
            else
            {
                List<ArticleDeliveryStatusHelper> containerPositionHelpersForHistories = combinedHelpers.Where(h => containerPositionTree.Any(p => p.Hashcode == h.PositionHashcode)).ToList();
                // Positive DeliveredQuantity counts as delivered and negative as retrieved, so
                // both totals are non-negative. For example, +4 and -1 give delivered 4 and
                // retrieved 1.
                deliveryCount = containerPositionHelpersForHistories.Where(h => h.DeliveredQuantity > 0).Sum(h => h.DeliveredQuantity);
                retrieveCount = containerPositionHelpersForHistories.Where(h => h.DeliveredQuantity < 0).Sum(h => h.DeliveredQuantity) * -1;
            }

            // The lookup group is never empty, so Max always has a value to start from.
            decimal maxDelta = maxDeltaCollection.Max();

            foreach (var containerChildPosition in containerChildPositions)
            {
                var containerChildPositionTree = trees.SingleOrDefault(t => t.Value.Hashcode == containerChildPosition.Hashcode);

                if (containerChildPositionTree != null && containerChildPositionTree.Count != 0)
                {
                    // A child's own helpers are found through the positions of its tree, including
                    // copies in later processes.
                    List<ArticleDeliveryStatusHelper> helpers = combinedHelpers.Where(h => containerChildPositionTree.Values.Select(p => p.Hashcode).Contains(h.PositionHashcode)).ToList();

                    decimal articleChildPositionDeliveries = helpers.Where(h => h.DeliveredQuantity > 0).Sum(h => h.DeliveredQuantity);
                    decimal articleChildPositionRetrieval = helpers.Where(h => h.DeliveredQuantity < 0).Sum(h => h.DeliveredQuantity) * -1;

                    decimal articleNumper = 0;
                    if (containerChildPosition.ArticleSummary != null)
                    {
                        articleNumper = container.ArticleSummary.ContainerArticleChildren.FirstOrDefault(cac => cac.ChildSummary?.Hashcode == containerChildPosition.ArticleSummary.Hashcode)?.Quantity ?? 0;
                    }
                    
                    // In rental, installation and manufacturing receipt notes, consumable children
                    // are not counted, so they do not limit the container delta.
                    if (targetProcess.ProcessType == ProcessType.RentalProcess || targetProcess.ProcessType == ProcessType.InstallationProcess || targetProcess.ProcessType == ProcessType.ManufacturingProcess)
                    {
                        if (targetProcess.ProcessVariation == ProcessVariation.ReceiptNote)
                        {
                            if (containerChildPosition.ArticleSummary != null && containerChildPosition.ArticleSummary.ArticleType == ArticleType.Consumable)
                            {
                                //in case of target ReceiptNote for rental process and consumable article: minimize containerchild article#=0, else: it is not possible to return consumables and to move the container up
                                articleNumper = 0;
                            }
                        }
                    }

                    // Children with no per-container quantity set no limit.
                    if (articleNumper > 0)
                    {
                        if (targetProcess.ProcessVariation == ProcessVariation.ReceiptNote)
                        {
                            // For a receipt note, the limit is the containers needed for the
                            // retrieved children, rounded up, minus the containers already
                            // delivered.
                            maxDelta = System.Math.Ceiling(articleChildPositionRetrieval / articleNumper) - deliveryCount < maxDelta ? System.Math.Ceiling(articleChildPositionRetrieval / articleNumper) - deliveryCount : maxDelta;
                        }
                        else
                        {
                            // Otherwise the limit is the full containers covered by delivered
                            // children, rounded down, minus those already retrieved. For example,
                            // 25 delivered at 10 each with 1 retrieved gives 2 - 1 = 1, so a
                            // maximum of 3 becomes 1.
                            maxDelta = System.Math.Floor(articleChildPositionDeliveries / articleNumper) - retrieveCount < maxDelta ? System.Math.Floor(articleChildPositionDeliveries / articleNumper) - retrieveCount : maxDelta;
                        }
                    }
                }
            }

            // The result can be zero or negative after the caps.
            return maxDelta;
        }
    }
}
