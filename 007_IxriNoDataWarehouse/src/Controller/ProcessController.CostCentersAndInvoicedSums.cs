/*
 * Finds and repairs the links between processes and the positions, storage places and serials
 * around them, picks default cost centers, and totals invoiced sums. GetAllConnectedOrders loads a
 * position's order network, attaches the loaded positions and their processes to it, and returns
 * the positions on the other end of its order connections. TransferOrderConnections moves
 * connections and references from one process to another, and saves each changed object. The
 * invoiced-sum methods total a root process's invoices minus its credit notes, in memory or
 * through a stored procedure under an object lock. The absence methods build or edit absence
 * processes and then call one shared fill-in step.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {
        /// <summary>
        /// Returns the positions linked to the given position by order connections in either
        /// direction. By default it leaves out positions whose process is missing or archived.
        /// </summary>
        public static List<Position> GetAllConnectedOrders(DataCollection dataCollection, Position position, bool ignoreArchived = true)
        {


            PositionNodeNetworkStorer storer = new PositionNodeNetworkStorer(dataCollection.Client);

            StorableBaseNodeNetworkController<Position, PositionNodeConnection> nodeNetworkController = new StorableBaseNodeNetworkController<Position, PositionNodeConnection>();



            // Loads only the order-type connections that touch this position, so the network
            // starts out holding hashcodes without node objects.
            storer.Load(new List<Position>() { position }, PositionNodeConnectionType.Order);
            // Collects the hashcodes at the far end of each direct connection, whichever side the
            // position is on, so those positions can be loaded before nodes are attached.
            List<String> hashcodesToLoad = storer.NodeNetwork.NodeConnections.Where(nc => nc.Node2Hashcode == position.Hashcode).Select(nc => nc.Node1Hashcode).ToList();
            hashcodesToLoad.AddRange(storer.NodeNetwork.NodeConnections.Where(nc => nc.Node1Hashcode == position.Hashcode).Select(nc => nc.Node2Hashcode));

            // Adds every hashcode in the position's island, so AugmentNodes below has objects for
            // the whole island and not just its direct neighbours.
            hashcodesToLoad.AddRange(nodeNetworkController.GetHashcodesForIslands(storer.NodeNetwork, new List<Position>() { position }));

            hashcodesToLoad.Add(position.Hashcode);
            // The same hashcode can come from a direct link, the island and the position itself,
            // so duplicates are dropped before loading.
            hashcodesToLoad = hashcodesToLoad.Distinct().ToList();
            List<Position> loadedPositions = dataCollection.Positions.EnsureLoaded(hashcodesToLoad);

            // Processes are loaded here so that p.Process is set for the archive filter further
            // down.
            OrderConnectionController.LoadProcessesForPositions(dataCollection, loadedPositions);

            nodeNetworkController.AugmentNodes(storer.NodeNetwork, loadedPositions);

            // Only connections in the position's own island are examined. A connection whose node
            // did not load has a null end and is skipped by the null checks.
            var island = nodeNetworkController.GetIslandForNode(storer.NodeNetwork, position);
            List<Position> allConnectedOrders = island.NodeConnections.Where(cn => cn.Node1 != null && cn.Node2 != null && cn.Node1.Hashcode == position.Hashcode).Select(cn => cn.Node2).ToList();
            // The second pass takes the other end where the position is Node2, so links stored in
            // either direction are found.
            allConnectedOrders.AddRange(island.NodeConnections.Where(cn => cn.Node1 != null && cn.Node2 != null && cn.Node2.Hashcode == position.Hashcode).Select(cn => cn.Node1));
            if (allConnectedOrders != null && ignoreArchived)
            {
                // When archived positions are ignored, positions with no process are dropped as
                // well, because the filter requires Process to be non-null.
                allConnectedOrders = allConnectedOrders.Where(p => p.Process != null && !p.Process.IsArchived).ToList();
            }
            if (allConnectedOrders == null)
            {
                allConnectedOrders = new List<Position>();
            }
            // A neighbour linked twice, for example once as Node1 and once as Node2 of the same
            // position, would appear twice, so the list is deduplicated by hashcode.
            allConnectedOrders = allConnectedOrders.DistinctBy(p => p.Hashcode).ToList();
            return allConnectedOrders;
        }

        /// <summary>
        /// Picks the default cost center for a process type from the settings, then lets the
        /// warehouse adjust it.
        /// </summary>
        public static CostCenter GetStandardCostCenter(DataCollection dataCollection, ProcessType processType, Warehouse warehouse)
        {
            CostCenter costCenter = null;

            // At most one branch can match, because each branch tests a different process type. An
            // unlisted type, or a setting that is null, leaves costCenter null.
            if (processType == ProcessType.SellingProcess && dataCollection.IxriNoSettings.CostCenterStandardSellingProcess != null)
            {
                costCenter = dataCollection.GetCostCenter(dataCollection.IxriNoSettings.CostCenterStandardSellingProcess);
            }
            if (processType == ProcessType.RentalProcess && dataCollection.IxriNoSettings.CostCenterStandardRentalProcess != null)
            {
                costCenter = dataCollection.GetCostCenter(dataCollection.IxriNoSettings.CostCenterStandardRentalProcess);
            }
            if (processType == ProcessType.PurchaseProcess && dataCollection.IxriNoSettings.CostCenterStandardPurchaseProcess != null)
            {
                costCenter = dataCollection.GetCostCenter(dataCollection.IxriNoSettings.CostCenterStandardPurchaseProcess);
            }
            if (processType == ProcessType.CharterProcess && dataCollection.IxriNoSettings.CostCenterStandardCharterProcess != null)
            {
                costCenter = dataCollection.GetCostCenter(dataCollection.IxriNoSettings.CostCenterStandardCharterProcess);
            }
            if (processType == ProcessType.ServiceProcess && dataCollection.IxriNoSettings.CostCenterStandardServiceProcess != null)
            {
                costCenter = dataCollection.GetCostCenter(dataCollection.IxriNoSettings.CostCenterStandardServiceProcess);
            }
            if (processType == ProcessType.InstallationProcess && dataCollection.IxriNoSettings.CostCenterStandardInstallationProcess != null)
            {
                costCenter = dataCollection.GetCostCenter(dataCollection.IxriNoSettings.CostCenterStandardInstallationProcess);
            }
            if (processType == ProcessType.ManufacturingProcess && dataCollection.IxriNoSettings.CostCenterStandardManufacturingProcess != null)
            {
                costCenter = dataCollection.GetCostCenter(dataCollection.IxriNoSettings.CostCenterStandardManufacturingProcess);
            }

            #region WarehouseCostCenters

            // This step runs even when no default was found, and whatever it returns becomes the
            // result.
            costCenter = CostCenterController.GetWarehouseSpecificCostCenter(dataCollection, costCenter, warehouse);

            #endregion

            return costCenter;
        }

        /// <summary>
        /// Does the same as GetStandardCostCenter but reads the counter cost center settings. The
        /// warehouse adjustment is applied last here too.
        /// </summary>
        public static CostCenter GetStandardCounterCostCenter(DataCollection dataCollection, ProcessType processType, Warehouse warehouse)
        {
            // Stays null when the type is not listed or its setting is empty, and is then passed
            // to the warehouse step unchanged.
            CostCenter counterCostCenter = null;
            if (processType == ProcessType.SellingProcess && dataCollection.IxriNoSettings.CounterCostCenterStandardSellingProcess != null)
            {
                counterCostCenter = dataCollection.GetCostCenter(dataCollection.IxriNoSettings.CounterCostCenterStandardSellingProcess);
            }
            if (processType == ProcessType.RentalProcess && dataCollection.IxriNoSettings.CounterCostCenterStandardRentalProcess != null)
            {
                counterCostCenter = dataCollection.GetCostCenter(dataCollection.IxriNoSettings.CounterCostCenterStandardRentalProcess);
            }
            if (processType == ProcessType.PurchaseProcess && dataCollection.IxriNoSettings.CounterCostCenterStandardPurchaseProcess != null)
            {
                counterCostCenter = dataCollection.GetCostCenter(dataCollection.IxriNoSettings.CounterCostCenterStandardPurchaseProcess);
            }
            if (processType == ProcessType.CharterProcess && dataCollection.IxriNoSettings.CounterCostCenterStandardCharterProcess != null)
            {
                counterCostCenter = dataCollection.GetCostCenter(dataCollection.IxriNoSettings.CounterCostCenterStandardCharterProcess);
            }
            if (processType == ProcessType.ServiceProcess && dataCollection.IxriNoSettings.CounterCostCenterStandardServiceProcess != null)
            {
                counterCostCenter = dataCollection.GetCostCenter(dataCollection.IxriNoSettings.CounterCostCenterStandardServiceProcess);
            }
            if (processType == ProcessType.InstallationProcess && dataCollection.IxriNoSettings.CounterCostCenterStandardInstallationProcess != null)
            {
                counterCostCenter = dataCollection.GetCostCenter(dataCollection.IxriNoSettings.CounterCostCenterStandardInstallationProcess);
            }
            if (processType == ProcessType.ManufacturingProcess && dataCollection.IxriNoSettings.CounterCostCenterStandardManufacturingProcess != null)
            {
                counterCostCenter = dataCollection.GetCostCenter(dataCollection.IxriNoSettings.CounterCostCenterStandardManufacturingProcess);
            }

            #region WarehouseCostCenters

            counterCostCenter = CostCenterController.GetWarehouseSpecificCostCenter(dataCollection, counterCostCenter, warehouse);

            #endregion

            return counterCostCenter;
        }

        /// <summary>
        /// Moves order links and process references from source to target. Changed storage places
        /// and serials go through StoringProcessor one by one, and positions are bulk-saved at the
        /// end.
        /// </summary>
        public static void TransferOrderConnections(DataCollection dataCollection, Process source, Process target)
        {
            // Moves the process-level and position-level order connections before the related
            // objects are collected from the source.
            TransferProcessConnections(dataCollection, source, target, ProcessNodeConnectionType.Order, PositionNodeConnectionType.Order);
            // Archived processes are included, because the archive flag is false, so their
            // positions are relinked as well.
            List<Process> allConnectedOrders = GetAllConnectedOrders(dataCollection, source, false);

            List<Position> allPositionsRelated = new List<Position>(allConnectedOrders.SelectMany(p => p.Positions));

            foreach (Process connectedProcess in allConnectedOrders)
            {
                List<Process> childProcesses = ArticleDeliveryStatusHelper.GetChildProcesses(dataCollection.Processes, connectedProcess.Hashcode);
                // Positions of child processes are added without creating duplicates, so a
                // position reached both directly and through a child is updated and saved once.
                allPositionsRelated.AddUniqueRange(childProcesses.SelectMany(p => p.Positions).ToList());
            }
            foreach (ArticleSummary articleSummary in dataCollection.ArticleSummaries)
            {
                if (articleSummary.WarehouseStoragePlaces != null)
                {
                    foreach (WarehouseStoragePlaceArticle storagePlaceArticle in articleSummary.WarehouseStoragePlaces)
                    {
                        if (storagePlaceArticle.Process != null)
                        {
                            // Storage places are matched by comparing their Process with the
                            // source using ==. Both the object and the stored hashcode are updated
                            // so they stay consistent.
                            if (storagePlaceArticle.Process == source)
                            {
                                storagePlaceArticle.Process = target;
                                storagePlaceArticle.ProcessHashcode = target.Hashcode;
                                storagePlaceArticle.HasChanged = true;
                                StoringProcessor.HandleStorable(storagePlaceArticle);
                            }
                        }
                    }
                }
            }
            // Every loaded serial whose process equals the source is moved; serials not present in
            // dataCollection.Serials are not affected.
            foreach (Serial serial in dataCollection.Serials.Where(s => s.Process == source))
            {
                serial.Process = target;
                serial.HasChanged = true;
                StoringProcessor.HandleStorable(serial);
            }


            foreach (Position position in allPositionsRelated)
            {
                // Helper positions keep their linked process, but they are still part of the bulk
                // save below.
                if (!position.IsHelperPosition)
                {
                    position.LinkedProcess = target;
                    position.HasChanged = true;
                }
            }
            Position.BulkSave(dataCollection.Client, allPositionsRelated);
        }

        /// <summary>
        /// Asks the database for the root process's invoiced gross and net totals and writes them
        /// onto the in-memory root process. A synchronizing log entry is recorded only if this call
        /// obtained the lock.
        /// </summary>
        public static void CalculateAndUpdateTotalInvoicedValuesOfRootProcess(DataCollection dataCollection, Process process)
        {
            SynchronizingLogDataAccessObject dataAccessObject = new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance);
            Process rootProcess = dataCollection.Processes[process.RootProcessHashcode];
            // If the root process is not among the loaded processes, the call does nothing.
            if (rootProcess != null)
            {
                bool processLocked = false;
                try
                {
                    // If another holder already has the lock, nothing is computed and nothing is
                    // logged. The call does not wait or retry.
                    if (dataAccessObject.ObjectIsLocked(rootProcess) == false)
                    {
                        dataAccessObject.LockObject(rootProcess);
                        // This flag records that this call took the lock, so the finally block
                        // releases only a lock taken here.
                        processLocked = true;
                        dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_CALCULATE_TOTAL_INVOICED_VALUES", (command) =>
                        {
                            command.Parameters.Add(dataCollection.Client.CreateParameter("@rootProcessHashcode", process.RootProcessHashcode));

                            using (IDataReader reader = command.ExecuteReader())
                            {
                                // Only the first row is read. If the procedure returns no rows,
                                // the existing precalculated totals stay as they were.
                                if (reader.Read())
                                {
                                    rootProcess.TotalInvoicedGrossPrecalculated = reader.ToDecimal("TotalInvoicedGrossPrecalculated");
                                    rootProcess.TotalInvoicedNetPrecalculated = reader.ToDecimal("TotalInvoicedNetPrecalculated");
                                }
                            }
                        });
                        dataAccessObject.CreateSynchronizingLog(rootProcess, "EDIT");
                    }
                }
                catch (Exception exc)
                {
                    // Errors are logged and not rethrown, so callers cannot tell a failed update
                    // from one that was skipped.
                    ExceptionLog.Log(exc);
                }
                finally
                {
                    if (processLocked)
                    {
                        dataAccessObject.ReleaseObject(rootProcess);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the gross invoiced sum for the process's root. It is nonzero only when the
        /// process itself is a Confirmation or an Order.
        /// </summary>
        public static decimal CalculateInvoicedSumGross(DataCollection dataCollection, Process process)
        {
            return CalculateInvoicedSum(dataCollection, process.ProcessVariation, process.RootProcessHashcode, true);
        }

        public static decimal CalculateInvoicedSumNet(DataCollection dataCollection, Process process)
        {
            return CalculateInvoicedSum(dataCollection, process.ProcessVariation, process.RootProcessHashcode, false);
        }

        /// <summary>
        /// Sums invoice-type processes that share the root and are not cancelled, then subtracts
        /// credit notes. For example, an invoice of 1000, a ReLi of 200 and a credit note of 150
        /// give 1000 + 200 - 150 = 1050.
        /// </summary>
        private static decimal CalculateInvoicedSum(DataCollection dataCollection, ProcessVariation processVariation, String rootProcessHashcode, bool gross)
        {
            if (processVariation == ProcessVariation.Confirmation || processVariation == ProcessVariation.Order)
            {
                #region Load all invoice relevant processes

                // Extends the loaded processes with every process of this root. Single quotes are
                // doubled so the value stays inside the quoted literal, and a null root becomes an
                // empty string.
                dataCollection.AppendProcesses(" RootProcessHashcode = '" + (rootProcessHashcode ?? String.Empty).Replace("'", "''") + "'");

                #endregion
                // The query is lazy and runs once for each of the two sums below.
                var processesWithGivenRootProcess = dataCollection.Processes.Where(p =>
                {
                    if (!p.IsCancelled)
                    {
                        if (p.ProcessVariation == ProcessVariation.Invoice || p.ProcessVariation == ProcessVariation.ReLi ||
                            p.ProcessVariation == ProcessVariation.IncomingInvoice || p.ProcessVariation == ProcessVariation.CreditNote ||
                            p.ProcessVariation == ProcessVariation.IncomingCreditNote)
                        {
                            // Processes without a root never count. A null rootProcessHashcode
                            // therefore matches nothing and gives 0.
                            if (!String.IsNullOrEmpty(p.RootProcessHashcode))
                            {
                                return p.RootProcessHashcode == rootProcessHashcode;
                            }
                        }
                    }
                    return false;
                });

                // Gross uses TotalPrecalculated and net uses SubtotalDiscountedPrecalculated, with
                // the same field chosen for both sides of the subtraction.
                decimal plusSum = processesWithGivenRootProcess.Where(p => p.ProcessVariation != ProcessVariation.IncomingCreditNote && p.ProcessVariation != ProcessVariation.CreditNote).Sum(p => gross ? p.TotalPrecalculated : p.SubtotalDiscountedPrecalculated);
                decimal minusSum = processesWithGivenRootProcess.Where(p => p.ProcessVariation == ProcessVariation.IncomingCreditNote || p.ProcessVariation == ProcessVariation.CreditNote).Sum(p => gross ? p.TotalPrecalculated : p.SubtotalDiscountedPrecalculated);

                return plusSum - minusSum;
            }
            // Other variations, such as invoices themselves, report 0 rather than a sum.
            return 0.0m;

        }

        /// <summary>
        /// Builds a new absence process as a Confirmation, reserves its identifier, and creates its
        /// mail before the shared absence fields are filled in.
        /// </summary>
        public static Process CreateAbsenceProcess(DataCollection dataCollection, Client client, Person person, Transport transport, AbsenceProcessType absenceProcessType, DateTime? start, DateTime? end, String comment, Mail mail = null)
        {
            Process process = new Process();
            process.IsLoaded = true;
            process.Client = client;
            process.ProcessType = ProcessType.AbsenceProcess;
            process.ProcessVariation = ProcessVariation.Confirmation;
            // Client, type and variation must be set before this call, because they select which
            // number sequence the identifier is reserved from.
            GenericNumber actualGenericNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, process.Client, process.ProcessType, process.ProcessVariation);
            process.Identifier = actualGenericNumber.ReserveNumber(GetTextReplacementListForIdentifier(process));
            ProcessMailController.CreateNewProcessMail(dataCollection, process, mail, false, false);
            CreateEditAbsenceProcess(dataCollection, person, transport, absenceProcessType, start, end, comment, process);
            return process;
        }

        /// <summary>
        /// Builds an absence request as an Offer, with no transport and no process mail. The
        /// translated requested marker is appended to the event name.
        /// </summary>
        public static Process CreateVacationInquiryProcess(DataCollection dataCollection, Client client, Person person, AbsenceProcessType absence, DateTime? start, DateTime? end, String comment)
        {
            Process process = new Process();
            process.IsLoaded = true;
            process.Client = client;
            process.ProcessType = ProcessType.AbsenceProcess;
            process.ProcessVariation = ProcessVariation.Offer;
            GenericNumber actualGenericNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, process.Client, process.ProcessType, process.ProcessVariation);
            process.Identifier = actualGenericNumber.ReserveNumber(GetTextReplacementListForIdentifier(process));
            CreateEditAbsenceProcess(dataCollection, person, null, absence, start, end, comment, process);
            // The marker is appended after the shared step has run and is added to the event name
            // at that point.
            process.EventName += dataCollection.GetTranslation("VaccationRequested");
            return process;
        }

        /// <summary>
        /// Reuses the shared fill-in step on an existing process without reserving a new
        /// identifier.
        /// </summary>
        public static Process EditAbsenceProcess(Process process, DataCollection dataCollection, Person person, Transport transport, AbsenceProcessType absenceProcessType, DateTime? start, DateTime? end, String comment)
        {
            process.IsLoaded = true;
            // Only a process that is already stored is flagged as changed. An unsaved process
            // keeps HasChanged false and is handled like a new one.
            process.HasChanged = process.IsStored;
            CreateEditAbsenceProcess(dataCollection, person, transport, absenceProcessType, start, end, comment, process);
            return process;
        }
    }
}
