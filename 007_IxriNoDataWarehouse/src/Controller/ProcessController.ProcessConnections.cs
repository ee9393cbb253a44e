/*
 * Maintains order links between processes and between their positions, using node networks loaded
 * from the client for a given connection type. ManageInquiryChange matches each position of newly
 * created processes, through a confirmation's positions, to the newest position of an earlier
 * process in the same order network. It carries amounts and check flags forward, archives changed
 * predecessors, and then stores or deletes each created process and sends notifications.
 * TransferProcessConnections links a target process and its positions to everything a source
 * process was linked to and copies articles across. GetAllConnected returns a process's direct
 * neighbours in its network.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using CyraRex.Controller;

namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {

        /// <summary>
        /// allCreatedProcesses is both input and output: archived predecessors are appended to it,
        /// so the caller sees them and each one gets a notification at the end.
        /// </summary>
        public static void ManageInquiryChange(DataCollection dataCollection, Process confirmation, List<Process> allCreatedProcesses)
        {
            foreach (Process process in allCreatedProcesses.ToList())
            {
                foreach (Position position in process.Positions)
                {
                    List<Position> allPositions = new List<Position>();

                    // A fresh storer and controller are built for every position, so each
                    // position's lookup reads the network as currently stored.
                    ProcessNodeNetworkStorer processStorer = new ProcessNodeNetworkStorer(dataCollection.Client);
                    BasicNodeNetworkController<Process, ProcessNodeConnection> nodeNetworkController = new BasicNodeNetworkController<Process, ProcessNodeConnection>();

                    processStorer.Load(process, ProcessNodeConnectionType.Order);

                    // Takes the whole island, not just direct neighbours, keeping only
                    // non-archived processes of the same variation other than the current one.
                    List<Process> oldProcesses = nodeNetworkController.GetIslandForNode(processStorer.NodeNetwork, process).Nodes.Where(p => p != null && p != process && !p.IsArchived && p.ProcessVariation == process.ProcessVariation).ToList();

                    // Created processes, including predecessors archived earlier in this call,
                    // must not count as predecessors of each other.
                    foreach (Process p in allCreatedProcesses)
                    {
                        oldProcesses.Remove(p);
                    }

                    foreach (Process oldProcess in oldProcesses)
                    {
                        oldProcess.LoadWithCache();
                        allPositions.AddUniqueRange(oldProcess.Positions);
                    }

                    // The position network covers predecessors, the current process and the
                    // confirmation, so links through the confirmation can be resolved.
                    allPositions.AddUniqueRange(process.Positions);
                    allPositions.AddUniqueRange(confirmation.Positions);

                    PositionNodeNetworkStorer positionStorer = new PositionNodeNetworkStorer(dataCollection.Client);
                    positionStorer.Load(allPositions, PositionNodeConnectionType.Order);

                    BasicNodeNetworkController<Position, PositionNodeConnection> positionController = new BasicNodeNetworkController<Position, PositionNodeConnection>();

                    // The confirmation position acts as the bridge between the new position and
                    // its counterpart in an older process.
                    Position confirmationPosition = confirmation.Positions.Where(p => positionController.IsConnected(positionStorer.NodeNetwork, p, position)).FirstOrDefault();

                    if (confirmationPosition != null)
                    {
                        List<PositionNodeConnection> connections = positionController.GetConnectionsForNode(positionStorer.NodeNetwork, confirmationPosition).ToList();

                        // Connections are undirected here, so neighbours are collected from both
                        // ends, skipping positions without a process.
                        List<Position> connectedPositions = connections.Where(nc => nc.Node1 == confirmationPosition && nc.Node2 != null && nc.Node2.Process != null).Select(nc => nc.Node2).ToList();
                        connectedPositions.AddRange(connections.Where(nc => nc.Node2 == confirmationPosition && nc.Node1 != null && nc.Node1.Process != null).Select(nc => nc.Node1));

                        // Among neighbours owned by a predecessor with the same SupplyHashcode,
                        // the most recently created wins.
                        Position connectedPosition = connectedPositions.Where(op => oldProcesses.Contains(op.Process) && op.SupplyHashcode == position.SupplyHashcode).OrderByDescending(p => p.Created).FirstOrDefault();
                        if (connectedPosition != null)
                        {
                            position.ChargedAmountBefore = connectedPosition.ChargedAmount;
                            position.HasChanged = true;
                            // Check flags carry over only when the amount is unchanged; for
                            // example old 100, new 120 leaves the flags as they were and archives
                            // the predecessor.
                            if (position.ChargedAmount == connectedPosition.ChargedAmount)
                            {
                                position.IsCheckedFinancially = connectedPosition.IsCheckedFinancially;
                                position.IsCheckedTechnically = connectedPosition.IsCheckedTechnically;
                            }

                            if (position.ChargedAmount != position.ChargedAmountBefore && !connectedPosition.Process.IsArchived)
                            {
                                connectedPosition.Process.HasChanged = true;
                                connectedPosition.Process.IsArchived = true;
                                connectedPosition.Process.UpdateIsArchived();

                                allCreatedProcesses.Add(connectedPosition.Process);
                            }
                        }
                    }

                }

                // A process in which no position's amount differs from ChargedAmountBefore is
                // deleted and dropped from the collection instead of being saved.
                if(!process.Positions.Any(p => p.ChargedAmount != p.ChargedAmountBefore))
                {
                    process.IsDeleted = true;
                    StoringProcessor.HandleStorable(process);

                    dataCollection.Processes.Remove(process);
                }
                else
                {
                    process.HasChanged = true;
                    StoringProcessor.HandleStorable(process);
                }
            }

            // Runs once after all passes, so every process in the list, including the archived
            // predecessors appended above, gets one notice.
            foreach(Process createdProcess in allCreatedProcesses)
            {
                // The subject and details are format strings from the configured translations,
                // filled with the process identifier.
                var settingsReminderName = SettingsReminderSettingName.OrderChanged;
                string subject = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("NotificationOrderChangedSubject"), createdProcess.Identifier);
                string details = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("NotificationOrderChangedDetails"), createdProcess.Identifier);
                // The recipient is resolved from the source hashcode of the process's person; the
                // null-conditional operators pass null on when the process has no person.
                ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance, ReminderType.Notification, subject, null, details, settingsReminderName, person: DataCollection.CurrentInstance.GetPerson(createdProcess?.Person?.SourceHashcode, true), process: createdProcess);
            }
        }

        public static void TransferProcessConnections(DataCollection dataCollection, Process sourceProcess, Process targetProcess, ProcessNodeConnectionType processNodeConnectionType = null, PositionNodeConnectionType positionNodeConnectionType = null)
        {
            // Both connection types default to Order when the caller passes none.
            if(processNodeConnectionType == null)
                processNodeConnectionType = ProcessNodeConnectionType.Order;

            if (positionNodeConnectionType == null)
                positionNodeConnectionType = PositionNodeConnectionType.Order;


            ProcessNodeNetworkStorer processStorer = new ProcessNodeNetworkStorer(dataCollection.Client);
            BasicNodeNetworkController<Process, ProcessNodeConnection> nodeNetworkController = new BasicNodeNetworkController<Process, ProcessNodeConnection>();

            processStorer.Load(sourceProcess, processNodeConnectionType);

            // Unlike ManageInquiryChange, archived processes and other variations stay in, and
            // only the source itself is excluded.
            List<Process> oldProcesses = nodeNetworkController.GetIslandForNode(processStorer.NodeNetwork, sourceProcess).Nodes.Where(p => p != null && p != sourceProcess).ToList();

            PositionNodeNetworkStorer sourcePositionStorer = new PositionNodeNetworkStorer(dataCollection.Client);
            List<Process> allProcesses = new List<Process>();
            List<Position> allOldPositions = new List<Position>();

            foreach (Process p in oldProcesses)
            {
                p.LoadWithCache();
                // Each neighbour is fully loaded and augmented before its positions are read and
                // it is linked to the target.
                p.AugmentAll(dataCollection);

                allOldPositions.AddRange(p.Positions);
                
                if(p != sourceProcess)
                {
                    OrderConnectionController.Connect(dataCollection, p, targetProcess, processNodeConnectionType);
                }
            }
            allOldPositions.AddRange(sourceProcess.Positions);

            // One position network spans the positions of the source and of every neighbour, so
            // links across all of them are visible.
            sourcePositionStorer.Load(allOldPositions, positionNodeConnectionType);

            BasicNodeNetworkController<Position, PositionNodeConnection> positionNodeNetworkController = new BasicNodeNetworkController<Position, PositionNodeConnection>();

            foreach (Position position in targetProcess.Positions)
            {
                // Target positions are matched to their source position by SourcePositionHashcode;
                // target positions with no match are skipped by the null check.
                Position sourcePosition = sourceProcess.Positions[position.SourcePositionHashcode];
                if(sourcePosition != null)
                {
                    List<Position> connectedPositions = new List<Position>();
                    // Connections are read directly from the loaded network by hashcode, in both
                    // directions, rather than through the controller.
                    connectedPositions.AddRange(sourcePositionStorer.NodeNetwork.NodeConnections.Where(nc => nc.Node1Hashcode == sourcePosition.Hashcode && nc.Node2 != null).Select(nc => nc.Node2));
                    connectedPositions.AddRange(sourcePositionStorer.NodeNetwork.NodeConnections.Where(nc => nc.Node2Hashcode == sourcePosition.Hashcode && nc.Node1 != null).Select(nc => nc.Node1));

                    foreach (Position oldPosition in connectedPositions)
                    {
                        // Articles are copied as new PositionArticle objects with the same article
                        // and quantity, and temporary articles are converted, so the old position
                        // never shares the target's entries.
                        oldPosition.Articles.AddRange(position.Articles.Where(pa => pa != null).Select(pa => new PositionArticle(pa.Article) { Quantity = pa.Quantity }));
                        oldPosition.Articles.AddRange(position.TemporaryArticles.Select(ta => new PositionArticle(ta)));

                        oldPosition.HasChanged = true;
                        // AddUnique makes sure a process touched through several positions is
                        // stored only once below.
                        allProcesses.AddUnique(oldPosition.Process);

                        OrderConnectionController.Connect(dataCollection, position, oldPosition, positionNodeConnectionType);
                    }

                }

            }

            foreach (Process process in allProcesses)
            {
                process.HasChanged = true;
                StoringProcessor.HandleStorable(process);
            }

        }

        public static List<Process> GetAllConnectedOrders(DataCollection dataCollection, Process process, bool ignoreArchived = true)
        {
            return GetAllConnected(dataCollection, process, ignoreArchived, ProcessNodeConnectionType.Order);
        }

        public static List<Process> GetAllConnected(DataCollection dataCollection, Process process, bool ignoreArchived = true, ProcessNodeConnectionType type = null)
        {
            // A single type is wrapped in a one-element list, and a null type is passed through as
            // a null list.
            return GetAllConnected(dataCollection, process, ignoreArchived, type != null ? new List<ProcessNodeConnectionType> { type } : null);
        }

        public static List<Process> GetAllConnected(DataCollection dataCollection, Process process, bool ignoreArchived = true, List<ProcessNodeConnectionType> types = null)
        {
            ProcessNodeNetworkStorer processStorer = new ProcessNodeNetworkStorer(dataCollection.Client);
            processStorer.Load(process, types);

            BasicNodeNetworkController<Process, ProcessNodeConnection> nodeNetworkController = new BasicNodeNetworkController<Process, ProcessNodeConnection>();
            // Only the island containing the process is searched, and of it only connections that
            // touch the process directly.
            BasicNodeNetwork<Process, ProcessNodeConnection> nodeNetwork = nodeNetworkController.GetIslandForNode(processStorer.NodeNetwork, process);
            List<Process> connectedProcesses = nodeNetwork.NodeConnections.Where(cn => cn.Node1 == process && cn.Node2 != null).Select(cn => cn.Node2).ToList();

            // The process may sit at either end of a connection, so both directions are gathered.
            connectedProcesses.AddRange(nodeNetwork.NodeConnections.Where(cn => cn.Node1 != null && cn.Node2 == process).Select(cn => cn.Node1).ToList());

            if (connectedProcesses != null && ignoreArchived)
                connectedProcesses = connectedProcesses.Where(p => p.IsArchived == false).ToList();

            if (connectedProcesses != null)
                connectedProcesses = connectedProcesses.GroupBy(p => p.Hashcode).Select(g => g.First()).ToList(); //distinct

            return connectedProcesses != null ? connectedProcesses : new List<Process>();
        }

    }
}
