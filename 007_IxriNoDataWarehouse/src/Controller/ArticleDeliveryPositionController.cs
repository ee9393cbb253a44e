/*
 * Removes positions and position sub groups from a Process, and merges delivery status helpers
 * that lie next to each other in time. Every removal here goes through RemovePosition or
 * RemovePositionSubGroup, which set HasChanged, take the item out of the live collection and
 * append it to the matching Removed list on the process. Callers first collect the candidates into
 * their own list and remove them after the loop, so the collection being enumerated is not
 * changed. GetStatusHelperForPositionMovement gathers the positions of the whole root process
 * family, including the virtual root positions of down payments, and builds delivery status trees
 * from them. It then hands the tree that holds the position's source to
 * ArticleDeliveryTreeController.
 */
#nullable enable

using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Provides methods to assist with the management and deletion of positions during deliveries and invoicing. 
    /// </summary>
    public static class ArticleDeliveryPositionController
    {

        public static void RemoveUnnecessaryPositions(Process targetProcess)
        {
            // Candidates are gathered here and removed only after the loop, because RemovePosition
            // changes targetProcess.Positions while it is being enumerated.
            List<Position> positions = new List<Position>();
            foreach (Position position in targetProcess.Positions)
            {
                // Remove all positions of sub total type.
                if (position.PositionType.In(PositionType.SubTotal))
                {
                    positions.Add(position);
                }
            }
            RemovePositions(targetProcess, positions);
        }


        /// <summary>
        /// With the default false, any position of the listed types with ChargedAmount 0 is
        /// removed. With true, a position with ChargedAmount 0 but ChargedAmountCumulative 5 is
        /// kept. Types not listed, such as SubTotal, are never touched here.
        /// </summary>
        public static void RemoveEmptyPositions(Process targetProcess, bool keepCumulativePositions = false)
        {
            List<Position> positions = new List<Position>();
            foreach (Position position in targetProcess.Positions)
            {
                // Remove positions with Quantity 0
                if (position.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Fee, PositionType.ProjectFee, PositionType.DownPayment, PositionType.Service, PositionType.ReceivedArticle, PositionType.DeviceMovementRental) && position.ChargedAmount == 0)
                {
                    // If the flag "keepCumulativePositions" is set to true only remove empty positions with no cumulative quantity as well.
                    if(!keepCumulativePositions || position.ChargedAmountCumulative == 0)
                    {
                        position.HasChanged= true;
                        positions.Add(position);
                    }
                }
            }
            RemovePositions(targetProcess, positions);
        }

        /// <summary>
        /// The position is not only dropped but moved into RemovedPositions and flagged HasChanged,
        /// so it can still be reached after it leaves Positions.
        /// </summary>
        public static void RemovePosition(Process targetProcess, Position position)
        {
            position.HasChanged = true;
            targetProcess.Positions.Remove(position);
            targetProcess.RemovedPositions.Add(position);
        }
        /// <summary>
        /// The list passed in must not be targetProcess.Positions itself, because each
        /// RemovePosition call removes from that collection during this foreach.
        /// </summary>
        public static void RemovePositions(Process targetProcess, List<Position> positions)
        {
            foreach (Position position in positions)
            {
                RemovePosition(targetProcess, position);
            }
        }

        /// <summary>
        /// A sub group counts as empty when none of its positions is an Article, SupplyArticle,
        /// ProjectFee or DownPayment. Its positions are looked up through the index by
        /// SubGroupHashcode on the group's own Process. Any positions it still has, such as fees or
        /// services, are removed together with it. Null groups and groups without a Process are
        /// skipped.
        /// </summary>
        public static void RemoveEmptyPositionSubGroups(Process targetProcess)
        {
            List<PositionSubGroup> positionSubGroups = new List<PositionSubGroup>();
            foreach (PositionSubGroup positionSubGroup in targetProcess.PositionSubGroups)
            {
                if (positionSubGroup != null && positionSubGroup.Process != null)
                {
                    // ToList fixes the index result before RemovePositions changes the Positions
                    // collection it came from.
                    var foundPositions = positionSubGroup.Process.Positions.Index.GetIndexed(p => p.SubGroupHashcode, positionSubGroup.Hashcode).ToList();
                    if (!foundPositions.Any(p => p.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.ProjectFee, PositionType.DownPayment)))
                    {
                        positionSubGroups.Add(positionSubGroup);
                        RemovePositions(positionSubGroup.Process, foundPositions);
                    }
                }
            }
            // Groups are removed only after the loop, so PositionSubGroups is not changed while it
            // is being enumerated.
            RemovePositionSubGroups(targetProcess, positionSubGroups);
        }

        public static void RemovePositionSubGroups(Process targetProcess, List<PositionSubGroup> positionSubGroups)
        {
            foreach (PositionSubGroup positionSubGroup in positionSubGroups)
            {
                RemovePositionSubGroup(targetProcess, positionSubGroup);
            }
        }

        /// <summary>
        /// Works the same way as RemovePosition: the group is flagged and moved into
        /// RemovedPositionSubGroups rather than discarded.
        /// </summary>
        public static void RemovePositionSubGroup(Process targetProcess, PositionSubGroup positionSubGroup)
        {
            positionSubGroup.HasChanged = true;
            targetProcess.PositionSubGroups.Remove(positionSubGroup);
            targetProcess.RemovedPositionSubGroups.Add(positionSubGroup);
        }

        /// <summary>
        /// A missing FirstBilledDay or LastBilledDay is taken from the position's working days.
        /// Helpers are sorted by start day, then by range length, and a helper is chained onto an
        /// earlier one whose range ends the day before it starts with the same BilledQuantity. For
        /// example, 1–10 qty 2, 11–20 qty 2 and 21–30 qty 2 become one entry 1–30 qty 2, while
        /// 11–20 qty 3 stays separate. The returned objects are new; the input helpers are left
        /// unchanged.
        /// </summary>
        public static List<ArticleDeliveryStatusHelper> MinimizeExistingHelpers(DataCollection dataCollection, Position position, List<ArticleDeliveryStatusHelper> helpers)
        {
            List<ArticleDeliveryStatusHelper> minimizedHelpers = new List<ArticleDeliveryStatusHelper>();

            foreach (ArticleDeliveryStatusHelper helper in helpers.OrderBy(adsh => adsh.FirstBilledDay ?? position.FirstWorkingDay)
                .ThenBy(adsh =>
                {
                    DateTime? lastBilledDay = adsh.LastBilledDay ?? position.LastWorkingDay;
                    DateTime? firstBilledDay = adsh.FirstBilledDay ?? position.FirstWorkingDay;
                    if(lastBilledDay != null && firstBilledDay != null)
                        return (lastBilledDay - firstBilledDay);
                    return null;
                }).ToList())
            {
                // Dates are compared by Date, so a range ending on the 10th at any hour joins one
                // starting on the 11th. Either the helper's day or the position's working day must
                // be set, since .Value on a null DateTime? throws.
                ArticleDeliveryStatusHelper relatedHelper = minimizedHelpers.FirstOrDefault(adsh => (adsh.LastBilledDay ?? position.LastWorkingDay).Value.AddDays(1).Date == (helper.FirstBilledDay ?? position.FirstWorkingDay).Value.Date && adsh.BilledQuantity == helper.BilledQuantity);
                if (relatedHelper != null)
                {
                    relatedHelper.LastBilledDay = helper.LastBilledDay ?? position.LastWorkingDay;
                }
                else
                {
                    relatedHelper = new ArticleDeliveryStatusHelper();
                    relatedHelper.FirstBilledDay = helper.FirstBilledDay ?? position.FirstWorkingDay;
                    relatedHelper.LastBilledDay = helper.LastBilledDay ?? position.LastWorkingDay;
                    relatedHelper.BilledQuantity = helper.BilledQuantity;
                    minimizedHelpers.Add(relatedHelper);
                }
            }

            // Entries with the same range but different quantities survive the first loop. For
            // example, two entries for 1–10 with quantities 2 and 3 end up as a single entry for
            // 1–10 with quantity 5.
            List<ArticleDeliveryStatusHelper> finalHelpers = new List<ArticleDeliveryStatusHelper>();
            // This Loop sums the BilledQuantities of helpers with the same FirstBilledDay and LastBilledDay
            foreach(var group in minimizedHelpers.GroupBy(adsh => new { adsh.FirstBilledDay, adsh.LastBilledDay }))
            {
                // The first helper of each group is reused, and its quantity is overwritten with
                // the sum for the group.
                ArticleDeliveryStatusHelper summedUpHelper = group.First();
                summedUpHelper.BilledQuantity = group.Sum(g => g.BilledQuantity);

                finalHelpers.Add(summedUpHelper);
            }
            return finalHelpers;
        }

        /// <summary>
        /// Loads every helper of the root process and builds trees over all connected positions.
        /// The tree used is the one containing the position's SourcePositionHashcode, or null if
        /// there is none.
        /// </summary>
        public static List<ArticleDeliveryStatusHelper> GetStatusHelperForPositionMovement(DataCollection dataCollection, Position position)
        {
            List<ArticleDeliveryStatusHelper> result = new List<ArticleDeliveryStatusHelper>();
            Process targetProcess = position.Process;

            List<Position> positions = GetConnectedPositionsWithDownPaymentData(dataCollection, targetProcess);
            List<ArticleDeliveryStatusHelper> processHelpers = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(dataCollection.Configuration, dataCollection.Client, position.Process.RootProcessHashcode);
            // ToDictionary requires each Hashcode to appear only once among the collected
            // positions.
            Dictionary<string,Position> allPositionsByHashcode = positions.ToDictionary(p => p.Hashcode);
            List<PositionDeliveryStatusTree> trees = PositionDeliveryStatusTree.BuildDeliveryStatusTreesForHelpers(processHelpers, dataCollection , allPositionsByHashcode);

            result = ArticleDeliveryTreeController.GetConnectedHelperForTargetPosition(dataCollection, position, processHelpers, trees.FirstOrDefault(t => t.Any(pos => pos.Hashcode == position.SourcePositionHashcode)));

            foreach (ArticleDeliveryStatusHelper adsh in result)
            {
                // Links each returned helper to its Process by looking up ProcessHashcode in
                // dataCollection.Processes.
                adsh.Process = dataCollection.Processes[adsh.ProcessHashcode];
            }

            return result;
        }

        /// <summary>
        /// The root family is read from DataCollection.CurrentInstance, not from the dataCollection
        /// parameter. The target process's own positions and virtual down payment positions are
        /// added last, so they are included even when RootProcessHashcode is empty.
        /// </summary>
        public static List<Position> GetConnectedPositionsWithDownPaymentData(DataCollection dataCollection, Process targetProcess)
        {
            List<Position> positions = new List<Position>();
            if (!string.IsNullOrEmpty(targetProcess?.RootProcessHashcode))
            {
                var rootFilterPanels = new List<string>() { targetProcess.RootProcessHashcode };
                // The process filter is restricted to the root hash in rootFilterPanels, ahead of
                // the query on CurrentInstance.Processes below.
                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null,
                    null, null, null, null, null, null, null, null,
                    null, null, null, 0, null, null, null, null, rootFilterPanels, null, null, null, out int resultCount, null);

                var fullProcessForComplexQueries = DataCollection.CurrentInstance.Processes.Where(p => p.RootProcessHashcode == targetProcess.RootProcessHashcode);
                // ToList takes a snapshot of the matching processes before any Load call runs.
                foreach (Process fullProcess in fullProcessForComplexQueries.ToList())
                {
                    if (!fullProcess.PositionsLoaded)
                    {
                        // Loads positions only when PositionsLoaded is false, so a process already
                        // loaded keeps its in-memory positions.
                        fullProcess.Load(false, true, false, false, false, false, false, false, true);
                    }
                    positions.AddUniqueRange(fullProcess.Positions);
                    // Each down payment adds its virtual invoice root position and its virtual
                    // credited-invoice root position. This lets trees link positions through down
                    // payments.
                    positions.AddUniqueRange(fullProcess.DownPayments?.Select(dp => dp.VirtualInvoiceRootPosition).ToList());
                    positions.AddUniqueRange(fullProcess.DownPayments?.Select(dp => dp.VirtualCreditedInvoiceRootPosition).ToList());
                }
            }
            positions.AddUniqueRange(targetProcess.Positions);
            positions.AddUniqueRange(targetProcess.DownPayments?.Select(dp => dp.VirtualInvoiceRootPosition).ToList());
            positions.AddUniqueRange(targetProcess.DownPayments?.Select(dp => dp.VirtualCreditedInvoiceRootPosition).ToList());
            return positions;
        }
    }
}
