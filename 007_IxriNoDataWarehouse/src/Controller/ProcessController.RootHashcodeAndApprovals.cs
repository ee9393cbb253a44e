/*
 * Keeps process chains linked through a shared root process hashcode, derives position approval
 * and ordering flags from the order connection network, builds new selling processes from existing
 * ones, and answers lookups for grid columns, warehouses and release rights.
 * AssignRootProcessHashcode decides from the source and target variations which hashcode becomes
 * the chain root. ChangeProcessRootHashcodes then moves every loaded process still pointing at the
 * old root over to the new one and hands it to storage. CalculateProcessApprovals must load the
 * position node network and the processes behind its nodes before it reads connections, so its
 * flags depend on what that loading brings in. The remaining methods are static helpers working on
 * the objects passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;


namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {
        /// <summary>
        /// Updates the root process hash code of the source and the target process
        /// </summary>
        /// <param name="source">From Model</param>
        /// <param name="target">To Model</param>
        public static void AssignRootProcessHashcode(Process source, Process target)
        {
            // A source without a root only starts a chain when one side is a Confirmation or
            // Order, and that side's own hashcode becomes the root for both. A Template source is
            // never linked here.
            if (string.IsNullOrEmpty(source.RootProcessHashcode))
            {
                if (source.ProcessVariation != ProcessVariation.Template)
                {
                    if (source.ProcessVariation == ProcessVariation.Confirmation || source.ProcessVariation == ProcessVariation.Order)
                    {
                        // Each rewrite runs before the matching assignment because it reads the
                        // old root from the property. Swapping the two lines would pass the new
                        // hashcode as oldHash and leave the other chain members unchanged.
                        ChangeProcessRootHashcodes(target.RootProcessHashcode, source.Hashcode);
                        target.RootProcessHashcode = source.Hashcode;

                        ChangeProcessRootHashcodes(source.RootProcessHashcode, source.Hashcode);
                        source.RootProcessHashcode = source.Hashcode;
                    }
                    else if (target.ProcessVariation == ProcessVariation.Confirmation || target.ProcessVariation == ProcessVariation.Order)
                    {
                        // Example: an Inquiry without a root is converted to an Order with
                        // hashcode H. Processes rooted at the Order's previous root are moved to
                        // H, and then both the Order and the Inquiry get H.
                        ChangeProcessRootHashcodes(target.RootProcessHashcode, target.Hashcode);
                        target.RootProcessHashcode = target.Hashcode;

                        ChangeProcessRootHashcodes(source.RootProcessHashcode, target.Hashcode);
                        source.RootProcessHashcode = target.Hashcode;
                    }
                }
            }
            else
            {
                // The source is already rooted. Converting between two processes of the same
                // variation, Confirmation to Confirmation or Order to Order, makes the target the
                // root of its own chain instead of inheriting the source's root.
                if ((source.ProcessVariation == ProcessVariation.Confirmation &&
                     target.ProcessVariation == ProcessVariation.Confirmation) ||
                    (source.ProcessVariation == ProcessVariation.Order &&
                     target.ProcessVariation == ProcessVariation.Order))
                {
                    ChangeProcessRootHashcodes(target.RootProcessHashcode, target.Hashcode);
                    target.RootProcessHashcode = target.Hashcode;
                }
                else if ((source.ProcessVariation == ProcessVariation.Confirmation &&
                          target.ProcessVariation == ProcessVariation.Offer) ||
                         (source.ProcessVariation == ProcessVariation.Order &&
                          target.ProcessVariation == ProcessVariation.Inquiry))
                {
                    // Converting back from a Confirmation to an Offer, or from an Order to an
                    // Inquiry, detaches the target from any chain. It is set to null without
                    // rewriting any other process.
                    target.RootProcessHashcode = null;
                }
                else if ((source.ProcessVariation.Value == "OFFER" && target.ProcessVariation.Value == "CONFIRMATION") ||
                         (source.ProcessVariation.Value == "INQUIRY" && target.ProcessVariation.Value == "ORDER"))
                {
                    // Forward conversion, Offer to Confirmation or Inquiry to Order, compared by
                    // the variation's Value string: the target becomes the root, and the source's
                    // existing chain, including the source, is re-pointed to it.
                    ChangeProcessRootHashcodes(target.RootProcessHashcode, target.Hashcode);
                    target.RootProcessHashcode = target.Hashcode;

                    // target.RootProcessHashcode is read after it was set above, so this passes
                    // the target's own hashcode as the new root.
                    ChangeProcessRootHashcodes(source.RootProcessHashcode, target.RootProcessHashcode);
                    source.RootProcessHashcode = target.RootProcessHashcode;
                }
                else if (source.ProcessVariation != ProcessVariation.Template)
                {
                    // Any other pairing with a non-Template source lets the target, together with
                    // the processes sharing its former root, inherit the source's root.
                    ChangeProcessRootHashcodes(target.RootProcessHashcode, source.RootProcessHashcode);
                    target.RootProcessHashcode = source.RootProcessHashcode;
                }
            }

            // Runs after the branches above, which never give a rootless Offer source a root when
            // the target is a Letter. Here the Offer starts a chain at its own hashcode and the
            // Letter joins it, and no other processes are rewritten.
            if (source.ProcessVariation == ProcessVariation.Offer &&
                target.ProcessVariation == ProcessVariation.Letter &&
                string.IsNullOrEmpty(source.RootProcessHashcode))
            {
                source.RootProcessHashcode = source.Hashcode;
                target.RootProcessHashcode = source.RootProcessHashcode;
            }
        }

        /// <summary>
        /// Moves every process in DataCollection.CurrentInstance.Processes whose root equals
        /// oldHash over to newHash, marks it changed and passes it to
        /// StoringProcessor.HandleStorable. A null or empty value on either side makes the call a
        /// no-op, which keeps the unrooted cases in AssignRootProcessHashcode from touching other
        /// processes.
        /// </summary>
        private static void ChangeProcessRootHashcodes(string oldHash, string newHash)
        {
            if (string.IsNullOrEmpty(oldHash) || string.IsNullOrEmpty(newHash))
            {
                return;
            }

            // The SQL filter is called on the current instance with oldHash as the only entry of
            // its hashcode list, and only then is the in-memory Processes collection scanned.
            DataWarehouse.Controller.Filter.ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null,
                default(DateTime?), default(DateTime?), null, null, null, null, null, null, null, null, null, 0, null, null, null, null,
                new List<string>() { oldHash }, null, null, default(int?), out _, null);
            foreach (Process project in DataCollection.CurrentInstance.Processes.Where(p => p.RootProcessHashcode == oldHash))
            {
                // Der Process HC sollte nicht verändert werden
                if (project.ProcessVariation == ProcessVariation.Confirmation ||
                    project.ProcessVariation == ProcessVariation.Order)
                {
                    // Confirmation and Order processes are skipped and only logged with their
                    // hashcode. Their root stays unchanged even when it equals oldHash.
                    ExceptionLog.Log("RootProcessHashcode eines Root Vorgangs sollte verändert werden, was verhindert wurde. Hash: " + project.Hashcode, null);
                }
                else
                {
                    project.RootProcessHashcode = newHash;
                    // HasChanged is set before HandleStorable, so the process is handed over
                    // already flagged as modified.
                    project.HasChanged = true;

                    StoringProcessor.HandleStorable(project);
                }
            }
        }

        /// <summary>
        /// Refreshes price info only for positions whose article summary is a Selling or Consumable
        /// article managed as MassArticle. Positions without an ArticleSummary, and all other
        /// article kinds, are skipped. A summary shared by several positions is updated once for
        /// each of them.
        /// </summary>
        public static void UpdatePriceInfo(DataCollection dataCollection, Process process)
        {
            foreach (Position position in process.Positions)
            {
                if (position.ArticleSummary != null)
                {
                    if (position.ArticleSummary.ArticleType == ArticleType.Selling || position.ArticleSummary.ArticleType == ArticleType.Consumable)
                    {
                        if (position.ArticleSummary.ManagementType == ArticleManagementType.MassArticle)
                        {
                            ArticleController.UpdatePriceInfo(dataCollection, position.ArticleSummary);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Builds an unsaved selling process of targetVariation for originalPerson. Base fields
        /// come from SetTargetProcessBasePropertiesForConversion, selling defaults come from the
        /// person, and project, event and cost-centre data come from sourceProcess. The assignments
        /// after the base-property call override any value that call set for the same property.
        /// </summary>
        public static Process CreateSalesProcessFromAnySourceProcess(DataCollection dataCollection, Process sourceProcess, Person originalPerson, ProcessVariation targetVariation, GenericNumber number)
        {
            Process targetProcess = new Process
            {
                IsLoaded = true,
                IsStored = false,
                HasChanged = false,
                ProcessType = ProcessType.SellingProcess,
                ProcessVariation = targetVariation
            };
            targetProcess.SetPerson(originalPerson);



            SetTargetProcessBasePropertiesForConversion(dataCollection, sourceProcess, targetProcess);


            targetProcess.PriceGroup = originalPerson.SellingPriceGroup;
            targetProcess.SetTax(originalPerson.SellingTax);
            targetProcess.CostCenter = sourceProcess.CostCenter;
            targetProcess.CounterCostCenter = sourceProcess.CounterCostCenter;
            targetProcess.SetShipping(originalPerson.SellingShipping);
            // Return shipping uses the same SellingShipping value as outbound shipping.
            targetProcess.SetShippingReturn(originalPerson.SellingShipping);
            targetProcess.SetPayment(originalPerson.SellingPayment);
            targetProcess.SetTerms(originalPerson.SellingTerms);
            targetProcess.SetAgent(dataCollection.CurrentUser);
            targetProcess.SetProjectManager(dataCollection.CurrentUser);
            // Prices are net, and the exchange factor is fixed at 1 in the person's currency,
            // whatever the source process used.
            targetProcess.IsGrossPrice = false;
            targetProcess.Date = DateTime.Now;
            targetProcess.Currency = originalPerson.Currency;
            targetProcess.CurrencyExchangeFactor = 1;
            targetProcess.EventName = sourceProcess.EventName;
            targetProcess.Project = sourceProcess.Project;
            targetProcess.ProcessProjectHashcode = sourceProcess.ProcessProjectHashcode;
            targetProcess.EventProductionType = sourceProcess.EventProductionType;
            targetProcess.Assignment = sourceProcess.Assignment;

            // A number is reserved using a replacement list built from the process as filled so
            // far. The identifier is then derived by applying the revision replacement list to
            // that base name, so this order must stay.
            targetProcess.RevisionBaseName = number.ReserveNumber(GetTextReplacementListForIdentifier(targetProcess), 0);
            targetProcess.Identifier = GetTextReplacementListForRevision(targetProcess).Replace(targetProcess.RevisionBaseName);

            targetProcess.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
            targetProcess.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;

            return targetProcess;
        }

        /// <summary>
        /// Maps a process type to the matching position column list of the configuration. Null,
        /// Undefined and any type not listed yield a new empty list.
        /// </summary>
        public static List<GridColumnRepresentative> GetPositionColumnsForProcessType(Configuration configuration, ProcessType processType)
        {
            if (processType == null || processType == ProcessType.Undefined)
            {
                return new List<GridColumnRepresentative>();
            }
            else if (processType == ProcessType.RentalProcess)
            {
                return configuration.RentalPositionColumns;
            }
            else if (processType == ProcessType.InstallationProcess)
            {
                return configuration.InstallationPositionColumns;
            }
            else if (processType == ProcessType.ManufacturingProcess)
            {
                return configuration.ManufacturingPositionColumns;
            }
            else if (processType == ProcessType.SellingProcess)
            {
                return configuration.SellingPositionColumns;
            }
            else if (processType == ProcessType.CharterProcess)
            {
                return configuration.CharterPositionColumns;
            }
            else if (processType == ProcessType.PurchaseProcess)
            {
                return configuration.PurchasePositionColumns;
            }
            else if (processType == ProcessType.ServiceProcess)
            {
                return configuration.ServicePositionColumns;
            }
            return new List<GridColumnRepresentative>();
        }
        /// <summary>
        /// Sets ordering and approval flags on positions, with positions defaulting to all process
        /// positions. The Order and Inquiry branches iterate process.Positions regardless, so only
        /// the Confirmation branch limits itself to a narrower set that is passed in.
        /// </summary>
        public static void CalculateProcessApprovals(DataCollection dataCollection, Process process, IEnumerable<Position> positions = null)
        {
            if (positions == null)
            {
                positions = process.Positions;
            }

            // An Order needs no network. Each Article, SupplyArticle or Service position counts as
            // fully ordered exactly when the order itself is exported, and the method returns
            // before any loading.
            if (process.ProcessVariation == ProcessVariation.Order)
            {
                foreach (Position position in process.Positions)
                {
                    if (position.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
                    {
                        position.IsFullyOrdered = process.IsExported;
                    }
                }
                return;
            }
            new ProcessNodeNetworkStorer(dataCollection.Client);
            PositionNodeNetworkStorer positionStorer = new PositionNodeNetworkStorer(dataCollection.Client);
            StorableBaseNodeNetworkController<Position, PositionNodeConnection> positionController = new StorableBaseNodeNetworkController<Position, PositionNodeConnection>();

            // The network is loaded along Order connections starting from the given positions.
            // Every node hashcode is then ensured loaded so AugmentNodes can attach Position
            // objects, and their processes are loaded because the IsFullyOrdered checks read
            // pos.Process.
            positionStorer.Load(positions, PositionNodeConnectionType.Order);

            var subPositions = dataCollection.Positions.EnsureLoaded(positionStorer.NodeNetwork.Nodes.Select(n => n.Hashcode), null);
            // Wir laden ausserdem noch alle Vorgänge der Positionen, damit RootProcessHashcodes ausgewertet werden können
            OrderConnectionController.LoadProcessesForPositions(dataCollection, subPositions);

            positionController.AugmentNodes(positionStorer.NodeNetwork, subPositions);

            // Connections are indexed by both Node1 and Node2, so each position finds its links in
            // either direction. A position without links gets an empty group rather than a missing
            // key.
            ILookup<Position, PositionNodeConnection> forwardConnections = positionStorer.NodeNetwork.NodeConnections.ToLookup(n => n.Node1);
            ILookup<Position, PositionNodeConnection> inwardConnections = positionStorer.NodeNetwork.NodeConnections.ToLookup(n => n.Node2);

            // Confirmation: only Article and Service positions are evaluated, and the relevant set
            // is the position at the other end of each connection. Variations other than
            // Confirmation and Inquiry load the network but set no flags.
            if (process.ProcessVariation == ProcessVariation.Confirmation)
            {
                foreach (Position position in positions)
                {

                    if (position.PositionType.In(PositionType.Article, PositionType.Service))
                    {
                        List<PositionNodeConnection> nodeConnections = positionController.GetConnectionsForNode(positionStorer.NodeNetwork, position).ToList();

                        List<Position> relevantConnections = new List<Position>();
                        var allConnections = forwardConnections[position].ToList();
                        allConnections.AddRange(inwardConnections[position]);

                        //Alle anderen Pos auf der gegenseite von eigener Pos
                        relevantConnections.AddRange(allConnections.Where(nc => nc.Node1 == position && nc.Node2 != null).Select(nc => nc.Node2));
                        //bzw alle pos auf der meer-seite von der anderen Pos
                        relevantConnections.AddRange(allConnections.Where(nc => nc.Node2 == position && nc.Node1 != null).Select(nc => nc.Node1));
                        // OfferRequested is true when there is at least one linked position. Each
                        // approval becomes Approval if any linked position has it and NoApproval
                        // otherwise, so a position with no links ends up NoApproval for both.
                        position.OfferRequested = relevantConnections.Count > 0;
                        position.IsCheckedTechnically = relevantConnections.Any(p => p.IsCheckedTechnically == ReleaseStatus.Approval)
                            ? ReleaseStatus.Approval
                            : ReleaseStatus.NoApproval;
                        position.IsCheckedFinancially = relevantConnections.Any(p => p.IsCheckedFinancially == ReleaseStatus.Approval)
                            ? ReleaseStatus.Approval
                            : ReleaseStatus.NoApproval;
                        // A position is fully ordered when linked positions in exported Orders
                        // charge at least as much as it does. Example: own ChargedAmount 10 with
                        // linked exported order positions of 4 and 6 gives 10 >= 10, true; with
                        // only the 4 it is false. A position with ChargedAmount 0 and no links
                        // gives 0 >= 0, true. Linked positions without a Process are left out of
                        // the sum.
                        position.IsFullyOrdered = relevantConnections
                            .Where(pos => pos.Process != null && pos.Process.ProcessVariation == ProcessVariation.Order && pos.Process.IsExported)
                            .Sum(p => p.ChargedAmount) >= position.ChargedAmount;
                        position.HasConnectedOffer = relevantConnections.Any(p => p.HasOffer);
                    }

                }
            }
            else if (process.ProcessVariation == ProcessVariation.Inquiry)
            {
                // Inquiry: SupplyArticle positions are included as well, and only IsFullyOrdered
                // is recomputed. Approvals and offer flags are left untouched.
                foreach (Position position in process.Positions)
                {
                    if (position.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
                    {
                        List<Position> relevantConnections = new List<Position>();
                        var allConnections = forwardConnections[position].ToList();
                        allConnections.AddRange(inwardConnections[position]);
                        relevantConnections.AddRange(allConnections.Where(nc => nc.Node1 == position && nc.Node2 != null).Select(nc => nc.Node2));
                        relevantConnections.AddRange(allConnections.Where(nc => nc.Node2 == position && nc.Node1 != null).Select(nc => nc.Node1));



                        // Gleichlautende Positionen im Folgevorgang
                        relevantConnections.AddUniqueRange(subPositions.Where(subpos => subpos.SourcePositionHashcode == position.Hashcode).ToList());


                        // Uses the same sum rule as for confirmations. It also counts loaded
                        // positions whose SourcePositionHashcode points at this position, even
                        // when no network connection exists.
                        position.IsFullyOrdered = relevantConnections
                            .Where(pos => pos.Process != null && pos.Process.ProcessVariation == ProcessVariation.Order && pos.Process.IsExported)
                            .Sum(p => p.ChargedAmount) >= position.ChargedAmount;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the distinct source warehouses of site-connection rows only. Rows without a
        /// source warehouse are dropped.
        /// </summary>
        public static List<Warehouse> GetSiteOrderSourceWarehouses(Process process)
        {

            return process.ProcessWarehouses.Where(pw => pw.IsSiteConnection).Where(pw => pw.SourceWarehouse != null)
                .Select(pw => pw.SourceWarehouse).Distinct().ToList();
        }
        /// <summary>
        /// Returns the distinct target warehouses of site-connection rows only. Rows without a
        /// target warehouse are dropped.
        /// </summary>
        public static List<Warehouse> GetSiteOrderTargetWarehouses(Process process)
        {

            return process.ProcessWarehouses.Where(pw => pw.IsSiteConnection).Where(pw => pw.TargetWarehouse != null)
                .Select(pw => pw.TargetWarehouse).Distinct().ToList();
        }

        /// <summary>
        /// Unlike the site variant, takes target warehouses from every row, whether or not it is a
        /// site connection.
        /// </summary>
        public static List<Warehouse> GetTargetWarehouses(Process process)
        {

            return process.ProcessWarehouses.Where(pw => pw.TargetWarehouse != null)
                .Select(pw => pw.TargetWarehouse).Distinct().ToList();
        }


        /// <summary>
        /// Method to check if the User has the correct Rights to change the Payment Status of the Process
        /// Used Rights: PROCESS - PAYMENT_RELEASE
        /// Only Producer or ProjectManager of the Project can change the Payment Status
        /// </summary>
        /// <param name="process"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public static bool CheckUserRightsToReleasePayment(DataCollection dataCollection, Process process, PersonUser user)
        {
            // A null process is never authorised. Otherwise the global PROCESS/PAYMENT_RELEASE
            // right is enough. Failing that, the process must be stored and have at least one
            // process user, and AuthorisedForProcess must grant the same right; it is only
            // evaluated once these cheaper checks pass.
            if (process == null) return false;

            return UserRightsController.ProoveUserRight(dataCollection.Configuration, user.CombinedRightsBitMask, "PROCESS", "PAYMENT_RELEASE")
                   || (process.ProcessUser != null && process.ProcessUser.Count > 0 && process.IsStored && AuthorisedForProcess(dataCollection, process, user, "PAYMENT_RELEASE"));
        }

        /// <summary>
        /// Method to check if the User has the correct Rights to change to Release for FA-Export of the Process
        /// Used Rights: PROCESS - RELEASED_FOR_FA_EXPORT
        /// Only Producer or ProjectManager of the Project can change the Payment Status
        /// </summary>
        /// <param name="process"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public static bool CheckUserRightsToReleaseForFAExport(DataCollection dataCollection, Process process, PersonUser user)
        {
            // Follows the same rule as the payment release check, with RELEASED_FOR_FA_EXPORT as
            // the right name for both the global check and the per-process check.
            if (process == null) return false;

            return UserRightsController.ProoveUserRight(dataCollection.Configuration, user.CombinedRightsBitMask, "PROCESS", "RELEASED_FOR_FA_EXPORT")
                   || (process.ProcessUser != null && process.ProcessUser.Count > 0 && process.IsStored && AuthorisedForProcess(dataCollection, process, user, "RELEASED_FOR_FA_EXPORT"));
        }
    }
}
