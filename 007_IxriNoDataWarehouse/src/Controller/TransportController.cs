/*
 * Keeps transport data consistent: it assigns identifiers, computes per-position delivery and
 * stock figures, and archives or unarchives transports. The AssignGenericNumber overloads walk
 * down from process to shipments to packages, and give a number only to objects that are unstored
 * and have no identifier yet; anonymous shipments and packages are skipped. CalculateConnections
 * loads the order node network for the given positions and pulls in the positions on the far end
 * of each connection together with their processes. It then writes amounts and flags onto each
 * position that has an article summary. ArchiveTransport and UnarchiveTransport change the archive
 * flag and hand the changed objects to StoringProcessor.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Controller for the transports module.
    /// </summary>
    public static class TransportController
    {
        /// <summary>
        /// Assigns a generic number to a transport process and its underlying objects.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="process"></param>
        public static void AssignGenericNumber(DataCollection dataCollection, TransportProcess process)
        {
            // Stored or already numbered processes keep their identifier, so calling this again
            // does not reserve a second number for the same process.
            if (!process.IsStored && string.IsNullOrEmpty(process.Identifier))
            {
                GenericNumber gn = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, GenericNumberTargetType.TransportProcess);

                // Each qualifying object takes one number from the sequence that is kept for its
                // own target type.
                process.Identifier = gn.ReserveNumber();
            }

            // Shipments are visited even when the process was skipped, so new shipments under an
            // existing process still get numbers.
            foreach(TransportShipment shipment in process.Shipments)
            {
                AssignGenericNumber(dataCollection, shipment);
            }
        }

        /// <summary>
        /// Assigns a generic number to a transport shipment.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="shipment"></param>
        public static void AssignGenericNumber(DataCollection dataCollection, TransportShipment shipment)
        {
            // Unlike the process check, shipments marked anonymous never receive an identifier.
            if (!shipment.IsStored && !shipment.IsAnonymous && string.IsNullOrEmpty(shipment.Identifier))
            {
                GenericNumber gn = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, GenericNumberTargetType.TransportShipment);

                shipment.Identifier = gn.ReserveNumber();
            }

            // Packages are visited regardless of whether the shipment itself was numbered.
            foreach(TransportPackage package in shipment.TransportPackages)
            {
                AssignGenericNumber(dataCollection, package);
            }
        }

        /// <summary>
        /// Assigns a generic number to a transport package.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="package"></param>
        public static void AssignGenericNumber(DataCollection dataCollection, TransportPackage package)
        {
            // Same rule as for shipments; packages are the leaves of the walk and recurse no
            // further.
            if (!package.IsStored && !package.IsAnonymous && string.IsNullOrEmpty(package.Identifier))
            {
                GenericNumber gn = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, GenericNumberTargetType.TransportPackage);

                package.Identifier = gn.ReserveNumber();
            }
        }

        /// <summary>
        /// Calculate the connections.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="currentProcess"></param>
        /// <param name="positions"></param>
        public static void CalculateConnections(DataCollection dataCollection, Process currentProcess, IEnumerable<Position> positions)
        {
            // These are lazy LINQ queries, so they are evaluated again each time the loop below
            // enumerates them.
            IEnumerable<string> warehouseHashcodes = ProcessController.GetSiteOrderSourceWarehouses(currentProcess).Select(w => w.Hashcode);
            IEnumerable<string> warehouseStoragePlaceHashcodes = dataCollection.WarehouseStoragePlaces.Where(wsp => warehouseHashcodes.Contains(wsp.Warehouse?.Hashcode)).Select(wsp => wsp.Hashcode);
            IEnumerable<string> targetWarehouseHashcodes = ProcessController.GetSiteOrderTargetWarehouses(currentProcess).Select(w => w.Hashcode);
            IEnumerable<string> targetWarehouseStoragePlaceHashcodes = dataCollection.WarehouseStoragePlaces.Where(wsp => targetWarehouseHashcodes.Contains(wsp.Warehouse?.Hashcode)).Select(wsp => wsp.Hashcode);

            // The storer holds the node network, and the controller only queries and extends it.
            PositionNodeNetworkStorer nodeNetworkStorer = new PositionNodeNetworkStorer(dataCollection.Client);
            StorableBaseNodeNetworkController<Position, PositionNodeConnection> ctrlNodeNetwork = new StorableBaseNodeNetworkController<Position, PositionNodeConnection>();

            // Only connections of the Order type are loaded for the given positions.
            nodeNetworkStorer.Load(positions, PositionNodeConnectionType.Order);
            // Drops connections whose two ends are both unresolved.
            nodeNetworkStorer.NodeNetwork.NodeConnections = nodeNetworkStorer.NodeNetwork.NodeConnections.Where(nc => nc.Node1 != null || nc.Node2 != null).ToList();
            // Both ends are collected so that positions on the other side of a connection, which
            // may be missing from the input, can be loaded.
            List<string> hashcodes = nodeNetworkStorer.NodeNetwork.NodeConnections.Select(nc => nc.Node1Hashcode).ToList();
            hashcodes.AddRange(nodeNetworkStorer.NodeNetwork.NodeConnections.Select(nc => nc.Node2Hashcode));
            List<Position> additionalPositions = dataCollection.Positions.EnsureLoaded(hashcodes);
            // The extra positions need their processes and a place in the network before the loop,
            // because the delivery sums read Node1.Process and Node2.Process.
            OrderConnectionController.LoadProcessesForPositions(dataCollection, additionalPositions);
            ctrlNodeNetwork.AugmentNodes(nodeNetworkStorer.NodeNetwork, additionalPositions);

            // The loop runs over a snapshot of the input; positions without an article summary are
            // left unchanged.
            foreach (Position position in positions.ToList())
            {
                if (position.ArticleSummary != null)
                {
                    // Uses the latest work unit by date; with no work unit the installed amount is
                    // 0.
                    PositionWorkUnit pwu_actual = dataCollection.PositionWorkUnits.Where(pwu => pwu.PositionHashcode == position.Hashcode).OrderBy(pwu => pwu.WorkUnitDate).LastOrDefault();
                    position.AmountInstalled = pwu_actual?.AmountTotal ?? 0;
                    position.AmountOrderedForSite = dataCollection.SiteOrderEntries.Where(soe => soe.PositionHashcode == position.Hashcode).Sum(soe => soe.Quantity);
                    // This is the total charged amount of all input positions that share this
                    // article summary. For example, two positions with 5 and 3 both get 8. The
                    // cast to int truncates decimals.
                    position.AmountSumRequiredForProcess = (int)positions.Where(p => p.ArticleSummary == position.ArticleSummary).Sum(p => p.ChargedAmount);
                    position.AmountOrderedForSiteIsSufficient = position.AmountOrderedForSite >= position.ChargedAmount;
                    position.AmountInstalledIsSufficient = position.AmountInstalled >= position.ChargedAmount;
                    // Counts only package positions whose source position is this one, and only in
                    // packages whose source process is the current process.
                    position.AmountSentToSiteSourceWarehouse = (int)dataCollection.TransportPackages
                        .Where(tp => tp.SourceProcess != null && tp.SourceProcess.Hashcode == currentProcess.Hashcode)
                        .SelectMany(tp => tp.Positions)
                        .Where(p => p.SourcePositionHashcode == position.Hashcode)
                        .Sum(p => p.ChargedAmount);

                    List<PositionNodeConnection> connections = ctrlNodeNetwork.GetConnectionsForNode(nodeNetworkStorer.NodeNetwork, position).ToList();

                    // For Order processes, only receipt notes and returns whose root process is
                    // the current process count. The Confirmation branch counts them regardless of
                    // root.
                    if(currentProcess.ProcessVariation == ProcessVariation.Order)
                    {
                        // A connection may hold this position as Node1 or as Node2, so receipts
                        // and returns are each summed in both directions. Receipts add and returns
                        // subtract.
                        decimal totalDelivered = 0.0M;
                        totalDelivered += connections
                            .Where(c =>
                            {
                                if(c.Node1Hashcode == position.Hashcode && c.Node2 != null)
                                {
                                    if(c.Node2.Process?.ProcessVariation == ProcessVariation.ReceiptNote)
                                    {
                                        return c.Node2.Process?.RootProcessHashcode == currentProcess.Hashcode;
                                    }
                                }

                                return false;
                            })
                            .Select(c => c.Node2)
                            .Sum(p => p.ChargedAmount);        // +
                        totalDelivered += connections
                            .Where(c =>
                            {
                                if (c.Node1Hashcode == position.Hashcode && c.Node2 != null)
                                {
                                    if (c.Node2.Process?.ProcessVariation == ProcessVariation.ReturnDelivery)
                                    {
                                        return c.Node2.Process?.RootProcessHashcode == currentProcess.Hashcode;
                                    }
                                }

                                return false;
                            })
                            .Select(c => c.Node2)
                            .Sum(p => -p.ChargedAmount);        // -
                        totalDelivered += connections
                            .Where(c =>
                            {
                                if (c.Node2Hashcode == position.Hashcode && c.Node1 != null)
                                {
                                    if (c.Node1.Process?.ProcessVariation == ProcessVariation.ReceiptNote)
                                    {
                                        return c.Node1.Process?.RootProcessHashcode == currentProcess.Hashcode;
                                    }
                                }

                                return false;
                            })
                            .Select(c => c.Node1)
                            .Sum(p => p.ChargedAmount);        // +
                        totalDelivered += connections
                            .Where(c =>
                            {
                                if (c.Node2Hashcode == position.Hashcode && c.Node1 != null)
                                {
                                    if (c.Node1.Process?.ProcessVariation == ProcessVariation.ReturnDelivery)
                                    {
                                        return c.Node1.Process?.RootProcessHashcode == currentProcess.Hashcode;
                                    }
                                }

                                return false;
                            })
                            .Select(c => c.Node1)
                            .Sum(p => -p.ChargedAmount);       // -

                        // The match must be exact. Example: charged 10, receipts 8 and 4, return 2
                        // gives 10, so the order counts as received; 12 would not.
                        position.OrderCompletelyReceived = totalDelivered == position.ChargedAmount;
                    }
                    else if(currentProcess.ProcessVariation == ProcessVariation.Confirmation)
                    {
                        // Same four sums as the Order branch, without the root process filter.
                        decimal totalDelivered = 0.0M;
                        totalDelivered += connections
                            .Where(c => c.Node1Hashcode == position.Hashcode && c.Node2 != null && c.Node2.Process?.ProcessVariation == ProcessVariation.ReceiptNote)
                            .Select(c => c.Node2)
                            .Sum(p => p.ChargedAmount);        // +
                        totalDelivered += connections
                            .Where(c => c.Node1Hashcode == position.Hashcode && c.Node2 != null && c.Node2.Process?.ProcessVariation == ProcessVariation.ReturnDelivery)
                            .Select(c => c.Node2)
                            .Sum(p => -p.ChargedAmount);        // -
                        totalDelivered += connections
                            .Where(c => c.Node2Hashcode == position.Hashcode && c.Node1 != null && c.Node1.Process?.ProcessVariation == ProcessVariation.ReceiptNote)
                            .Select(c => c.Node1)
                            .Sum(p => p.ChargedAmount);        // +
                        totalDelivered += connections
                            .Where(c => c.Node2Hashcode == position.Hashcode && c.Node1 != null && c.Node1.Process?.ProcessVariation == ProcessVariation.ReturnDelivery)
                            .Select(c => c.Node1)
                            .Sum(p => -p.ChargedAmount);       // -

                        position.OrderCompletelyReceived = totalDelivered == position.ChargedAmount;
                    }

                    // For other process variations OrderCompletelyReceived keeps its previous
                    // value. A position is overdue only if it is not fully received and its
                    // delivery date is before today.
                    position.OrderDeliveryDateExceeded = position.OrderCompletelyReceived ? false : position.DeliveryDate < DateTime.Now.Date;

                    // Storage entries with no process hashcode count for any process; the others
                    // count only when they belong to the current process.
                    position.AmountInSiteSourceWarehouse = position.ArticleSummary.WarehouseStoragePlaces.Where(wspa => warehouseStoragePlaceHashcodes.Contains(wspa.WarehouseStoragePlaceHashcode) && (string.IsNullOrEmpty(wspa.ProcessHashcode) ? true : wspa.ProcessHashcode == currentProcess.Hashcode)).Sum(wspa => wspa.Amount);
                    // Same filter against the target warehouses' storage places, truncated to int.
                    position.AmountInTargetStorage = (int)position.ArticleSummary.WarehouseStoragePlaces.Where(wspa => targetWarehouseStoragePlaceHashcodes.Contains(wspa.WarehouseStoragePlaceHashcode) && (string.IsNullOrEmpty(wspa.ProcessHashcode) ? true : wspa.ProcessHashcode == currentProcess.Hashcode)).Sum(wspa => wspa.Amount);

                    // These three flags are reset to false on every calculation rather than
                    // computed here.
                    position.TransportToSiteSourceWarehouseCompletelyPlanned = false;
                    position.AmountInTargetStorageIsSufficient = false;
                    position.AmountInSiteSourceWarehouseIsSufficient = false;
                }
            }
        }

        /// <summary>
        /// Archivates the transport and all corresponding instances.
        /// </summary>
        /// <param name="transport"></param>
        public static void ArchiveTransport(Transport transport)
        {
            transport.IsArchived = true;

            // Every article instance in the current data collection that references this transport
            // by hashcode is collected.
            List<ArticleInstance> instances = DataCollection.CurrentInstance.ArticleInstances.Where(a => a.Transport?.Hashcode == transport.Hashcode).ToList();

            instances.ForEach(ta =>
            {
                ta.IsArchived = true;
                // HasChanged is set so that the storing step picks up the changed instances.
                ta.HasChanged = true;
            });

            // The transport is handed over first, then its instances.
            StoringProcessor.HandleStorable(transport);
            StoringProcessor.HandleStorable(instances);
        }

        /// <summary>
        /// Undos the archivation
        /// </summary>
        /// <param name="transport"></param>
        public static void UnarchiveTransport(Transport transport)
        {
            // Only the transport is reset; article instances archived with it stay archived.
            transport.IsArchived = false;
            StoringProcessor.HandleStorable(transport);
        }
    }
}
