/*
 * Decides whether a user may perform release actions on a process, derives order-status flags for
 * a process, builds an in-memory sample process, and picks a transport icon for a weight. The
 * release checks pass when the user holds a global PROCESS right. Failing that, most of them fall
 * back to AuthorisedForProcess for stored processes that have assigned users. CalculateOrderStatus
 * first runs CalculateProcessApprovals. For orders and inquiries it reads the process's own
 * positions. For confirmations it loads the linked process network, recalculates each linked
 * order, and aggregates the order and inquiry flags into the confirmation.
 */
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;

namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {
         /// <summary>
         /// The global right alone is enough. Otherwise the process must be stored and have at
         /// least one assigned user, so an unassigned process never reaches AuthorisedForProcess
         /// here, even though that method would accept it. user is dereferenced after only process
         /// is null-checked, so a null user throws.
         /// </summary>
         public static bool CheckUserRightsToReleaseForStorageMonitors(DataCollection dataCollection, Models.Storable.Process process, PersonUser user)
        {
            return (process != null) &&
                (UserRightsController.ProoveUserRight(dataCollection.Configuration, user.CombinedRightsBitMask, "PROCESS", "RELEASED_FOR_STORAGE_MONITORS") ||
                 (process.ProcessUser != null && process.ProcessUser.Count > 0 && process.IsStored && AuthorisedForProcess(dataCollection, process, user, "RELEASED_FOR_STORAGE_MONITORS")));
        }

        /// <summary>
        /// Same rule as the storage-monitor check, keyed on RELEASED_FOR_CONFIRMATION.
        /// </summary>
        public static bool CheckUserRightsToReleaseForConfirmation(DataCollection dataCollection, Models.Storable.Process process, PersonUser user)
        {
            return (process != null) &&
                (UserRightsController.ProoveUserRight(dataCollection.Configuration, user.CombinedRightsBitMask, "PROCESS", "RELEASED_FOR_CONFIRMATION") ||
                 (process.ProcessUser != null && process.ProcessUser.Count > 0 && process.IsStored && AuthorisedForProcess(dataCollection, process, user, "RELEASED_FOR_CONFIRMATION")));
        }

        /// <summary>
        /// Same rule, keyed on RELEASED_FOR_ORDER.
        /// </summary>
        public static bool CheckUserRightsToReleaseForOrder(DataCollection dataCollection, Models.Storable.Process process, PersonUser user)
        {
            return (process != null) &&
                (UserRightsController.ProoveUserRight(dataCollection.Configuration, user.CombinedRightsBitMask, "PROCESS", "RELEASED_FOR_ORDER") ||
                 (process.ProcessUser != null && process.ProcessUser.Count > 0 && process.IsStored && AuthorisedForProcess(dataCollection, process, user, "RELEASED_FOR_ORDER")));
        }

        /// <summary>
        /// Same rule, keyed on RELEASED_FOR_INVOICE.
        /// </summary>
        public static bool CheckUserRightsToReleaseForInvoice(DataCollection dataCollection, Models.Storable.Process process, PersonUser user)
        {
            return (process != null) &&
                (UserRightsController.ProoveUserRight(dataCollection.Configuration, user.CombinedRightsBitMask, "PROCESS", "RELEASED_FOR_INVOICE") ||
                 (process.ProcessUser != null && process.ProcessUser.Count > 0 && process.IsStored && AuthorisedForProcess(dataCollection, process, user, "RELEASED_FOR_INVOICE")));
        }

        /// <summary>
        /// Same rule, keyed on the right name RELEASE_FOR_DISPO exactly as written.
        /// </summary>
        public static bool CheckUserRightsToReleaseForDispo(DataCollection dataCollection, Models.Storable.Process process, PersonUser user)
        {
            return (process != null) &&
                (UserRightsController.ProoveUserRight(dataCollection.Configuration, user.CombinedRightsBitMask, "PROCESS", "RELEASE_FOR_DISPO") ||
                 (process.ProcessUser != null && process.ProcessUser.Count > 0 && process.IsStored && AuthorisedForProcess(dataCollection, process, user, "RELEASE_FOR_DISPO")));
        }

        /// <summary>
        /// Same rule, keyed on CHECKFINANCIALLY.
        /// </summary>
        public static bool CheckUserRightsforFinancialRelease(DataCollection dataCollection, Models.Storable.Process process, PersonUser user)
        {
            return (process != null) &&
                (UserRightsController.ProoveUserRight(dataCollection.Configuration, user.CombinedRightsBitMask, "PROCESS", "CHECKFINANCIALLY") ||
                 (process.ProcessUser != null && process.ProcessUser.Count > 0 && process.IsStored && AuthorisedForProcess(dataCollection, process, user, "CHECKFINANCIALLY")));
        }

        /// <summary>
        /// Same rule, keyed on ORDERRELEASE.
        /// </summary>
        public static bool CheckUserRightsforOrderRelease(DataCollection dataCollection, Models.Storable.Process process, PersonUser user)
        {
            return (process != null) &&
                (UserRightsController.ProoveUserRight(dataCollection.Configuration, user.CombinedRightsBitMask, "PROCESS", "ORDERRELEASE") ||
                 (process.ProcessUser != null && process.ProcessUser.Count > 0 && process.IsStored && AuthorisedForProcess(dataCollection, process, user, "ORDERRELEASE")));
        }

        /// <summary>
        /// Unlike the other checks, process assignments are not consulted; only the user's global
        /// SET_EXPORT_LOCK right counts.
        /// </summary>
        public static bool CheckUserRightsToSetExportLock(DataCollection dataCollection, Models.Storable.Process process, PersonUser user)
        {
            return (process != null) &&
                (UserRightsController.ProoveUserRight(dataCollection.Configuration, user.CombinedRightsBitMask, "PROCESS", "SET_EXPORT_LOCK"));
        }

        /// <summary>
        /// Convenience overload that checks the data collection's CurrentUser.
        /// </summary>
        public static bool AuthorisedForProcess(DataCollection _dataCollection, Models.Storable.Process process, String userRight)
        {
            return AuthorisedForProcess(_dataCollection, process, _dataCollection.CurrentUser, userRight);
        }

        /// <summary>
        /// Passes when the process has no assigned users (null or empty list), or when one
        /// assignment matches the user by Hashcode and, if userRight is non-empty, the user's
        /// bitmask combined with that assignment's AdditionalUserGroup bitmask grants
        /// PROCESS/userRight. For example, a user lacking RELEASED_FOR_ORDER who is assigned with
        /// an extra group granting it passes. The IGNOREPROCESSUSER bypass is tested against
        /// dataCollection.CurrentUser, not the user argument.
        /// </summary>
        public static bool AuthorisedForProcess(DataCollection dataCollection, Models.Storable.Process process, PersonUser user, String userRight)
        {
            return (process != null) &&
                   ((process.ProcessUser == null || process.ProcessUser.Count == 0 || process.ProcessUser.Any(pu => pu.User != null && pu.User.Hashcode == user.Hashcode && (String.IsNullOrEmpty(userRight) || UserRightsController.ProoveUserRight(dataCollection.Configuration, UserRightsController.CombineBitmasks(user.CombinedRightsBitMask, pu.AdditionalUserGroup?.RightsBitMask), "PROCESS", userRight)))) || 
                    UserRightsController.ProoveUserRight(dataCollection.Configuration, dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "IGNOREPROCESSUSER")); 
        }

        /// <summary>
        /// Returns true when the person's Hashcode matches the agent's or project manager's
        /// SourceHashcode, the process driver's Hashcode, or any assigned process user.
        /// Null-conditional access lets missing roles simply not match. A null person or process
        /// returns false.
        /// </summary>
        public static bool IsUserAssignedInProcess(Person user, Models.Storable.Process process)
        {
            bool userAssigned = false;
            if (user != null && process != null)
            {
                string userHash = user.Hashcode;
                if (process.Agent?.SourceHashcode == userHash || process.ProjectManager?.SourceHashcode == userHash || process.ProcessDriver?.Hashcode == userHash ||
                    (process.ProcessUser != null && process.ProcessUser.Any(pu => pu.User?.Hashcode == userHash)))
                {
                    userAssigned = true;
                }
            }

            return userAssigned;
        }

        /// <summary>
        /// Builds an unsaved selling confirmation with subGroupCount × positionsPerSubGroup article
        /// positions (30 with the defaults 3 and 10). It is marked as loaded so
        /// CalculateOrderStatus will not try to load it.
        /// </summary>
        public static Models.Storable.Process CreateDummyProcess(DataCollection dataCollection, int subGroupCount = 3, int positionsPerSubGroup = 10)
        {
            var process = new Models.Storable.Process();
            process.IsLoaded = true;
            process.PositionsLoaded = true;
            process.ProcessVariation = ProcessVariation.Confirmation;
            process.ProcessType = ProcessType.SellingProcess;
            process.UsePositionSubGroups = true;
            var random = new System.Random();

            // Every position shares the first regular, serial-free mass selling article. If none
            // exists, article is null and the positions carry no article.
            ArticleSummary article = dataCollection.ArticleSummaries.FirstOrDefault(a => a.ArticleType == ArticleType.Selling && a.ArticleVariation == ArticleVariation.Regular && a.ManagementType == ArticleManagementType.MassArticle && a.UseSerials == false);

            for (int j = 0; j < subGroupCount; j++)
            {
                var psg = new PositionSubGroup();
                psg.Name = "Subgruppe " + j;
                process.PositionSubGroups.Add(psg);
                for (int i = 0; i < positionsPerSubGroup; i++)
                {
                    Position position = new Position();
                    position.ArticleSummary = article;
                    // Random.Next excludes its upper bound, so amounts range from 1 to 14.
                    position.ChargedAmount = random.Next(1, 15);
                    position.PositionSubGroup = psg;
                    position.PricePresentation = Models.Enum.PricePresentation.GetPricePresentation(dataCollection.Configuration, false);
                    position.PositionType = PositionType.Article;
                    // Both the object reference and the hashcode link point to the same sub group,
                    // so either lookup path finds it.
                    position.SubGroupHashcode = psg.Hashcode;
                    position.Name = "Lorem Ipsum";
                    position.Info = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum. Stet clita kasd gubergren, no sea takimata sanctus est Lorem ipsum dolor sit amet. Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum. Stet clita kasd gubergren, no sea takimata sanctus est Lorem ipsum dolor sit amet.";
                    position.Info2 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum. Stet clita kasd gubergren, no sea takimata sanctus est Lorem ipsum dolor sit amet. Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum. Stet clita kasd gubergren, no sea takimata sanctus est Lorem ipsum dolor sit amet.";
                    position.Info3 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum. Stet clita kasd gubergren, no sea takimata sanctus est Lorem ipsum dolor sit amet. Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et justo duo dolores et ea rebum. Stet clita kasd gubergren, no sea takimata sanctus est Lorem ipsum dolor sit amet.";
                    process.Positions.Add(position);
                }
            }

            return process;
        }

        public static void CalculateOrderStatus(DataCollection dataCollection, Models.Storable.Process process)
        {
            // The flags below read process.Positions, so positions are loaded first when they are
            // not yet present.
            if (!process.PositionsLoaded)
            {
                process.Load();
            }

            // Approvals are calculated before the status flags, with null passed for the third
            // argument.
            CalculateProcessApprovals(dataCollection, process, null);

            // Orders and inquiries derive every flag from their own positions; no linked processes
            // are read.
            if (process.ProcessVariation == ProcessVariation.Order || process.ProcessVariation == ProcessVariation.Inquiry)
            {
                // Any on an empty list is false while All is true, so a process with no positions
                // gets OnePositionHasOffer false and AllPositionsHaveOffers true.
                process.OnePositionHasOffer = process.Positions.Any(p => p.HasOffer);

                process.AllPositionsHaveOffers = process.Positions.All(p => p.HasOffer);

                process.HasOrderConfirmation = !String.IsNullOrEmpty(process.OrderConfirmationHashcode);

                // Always false for inquiries. For an order with no positions it is true.
                process.OrderCompletelyReceived = process.ProcessVariation == ProcessVariation.Order && !process.Positions.Any(p => !p.OrderCompletelyReceived);

                // Compares against today's date, so a delivery date of yesterday with any position
                // still outstanding counts as exceeded, while today's date does not.
                process.OrderDeliveryDateExceeded = !process.OrderCompletelyReceived && process.DeliveryDate < System.DateTime.Now.Date;

                // These two flags are fixed to false for orders and inquiries; only the
                // confirmation branch computes them.
                process.HasReleasedPositionsNotInquired = false;

                process.HasInquiredPositionsNotOffered = false;

                // Set when any position is not fully ordered; offers are not inspected here.
                process.HasInquiredPositionsWithOfferNotOrdered = process.Positions.Any(p => !p.IsFullyOrdered);

                // This is true for an order when at least one of its positions has not been
                // completely received.
                process.HasOrderedPositionsNotReceived = process.ProcessVariation == ProcessVariation.Order && process.Positions.Any(p => !p.OrderCompletelyReceived);

                // Set when the broken quantities of all positions add up to more than zero.
                process.AtLeastOneBrokenArticle = process.Positions.Sum(p=>p.BrokenQuantity) > 0;
            }
            else if (process.ProcessVariation == ProcessVariation.Confirmation)
            {
                // Loads the Order-type process connections and takes the island, the set of
                // processes connected to this one. Nulls and the confirmation itself are removed
                // to leave the linked processes.
                var nodeStorer = new ProcessNodeNetworkStorer(dataCollection.Client);
                var controller = new BasicNodeNetworkController<Models.Storable.Process, ProcessNodeConnection>();
                nodeStorer.Load(process, ProcessNodeConnectionType.Order);
                var island = controller.GetIslandForNode(nodeStorer.NodeNetwork, process);
                var relevantProcesses = island.Nodes.Where(p => p != null && p != process).ToList();
                List<Position> positions = new List<Position>();

                if (process.ProcessVariation == ProcessVariation.Confirmation)
                {
                    // Linked orders get their positions in one batch call. Each order is then
                    // recalculated so its flags are current before they are aggregated below. The
                    // recursion stops because orders take the first branch.
                    var orders = relevantProcesses.Where(p => p.ProcessVariation == ProcessVariation.Order).ToList();
                    Position.LoadPositionsForProcesses(dataCollection.Configuration, dataCollection.Client, orders, false, false, true);
                    foreach (var order in orders) 
                    {
                        ProcessController.CalculateOrderStatus(dataCollection, order);
                        positions.AddRange(order.Positions);
                    }
                }

                // The confirmation's positions join the order positions in a position network, so
                // links from its positions to inquiry positions can be found.
                positions.AddRange(process.Positions);
                var positionStorer = new PositionNodeNetworkStorer(dataCollection.Client);
                positionStorer.Load(positions, PositionNodeConnectionType.Order);
                var positionController = new BasicNodeNetworkController<Position, PositionNodeConnection>();

                // Archived inquiries are ignored, while orders are taken whether archived or not.
                IEnumerable<Models.Storable.Process> inquiries = relevantProcesses.Where(p => p.ProcessVariation == ProcessVariation.Inquiry && !p.IsArchived);
                IEnumerable<Models.Storable.Process> orders_ = relevantProcesses.Where(p => p.ProcessVariation == ProcessVariation.Order);

                // With no active inquiries the flag defaults to true; otherwise every inquiry must
                // have it set.
                process.OnePositionHasOffer = !inquiries.Any() || CombineBoolStatus(inquiries.Select(i => i.OnePositionHasOffer));

                process.AllPositionsHaveOffers = !inquiries.Any() || CombineBoolStatus(inquiries.Select(i => i.AllPositionsHaveOffers));

                // Same pattern over linked orders: true when there are none, otherwise only if
                // every order has the flag.
                process.HasOrderConfirmation = !orders_.Any() || CombineBoolStatus(orders_.Select(i => i.HasOrderConfirmation));

                process.OrderCompletelyReceived = !orders_.Any() || CombineBoolStatus(orders_.Select(i => i.OrderCompletelyReceived));

                // Defaults the other way: false with no orders, and true only if every order is
                // overdue. A null flag counts as not overdue, so with two orders of which one is
                // overdue the result is false.
                process.OrderDeliveryDateExceeded = orders_.Any() && CombineBoolStatus(orders_.Select(i => i.OrderDeliveryDateExceeded.GetValueOrDefault()));

                // True when some requestable position has no connection, in either direction, to a
                // position belonging to an inquiry. Both endpoints are checked because a
                // connection may store the position as Node1 or Node2.
                process.HasReleasedPositionsNotInquired = process.Positions.Any(p => p.IsRequestable && positionController.GetConnectionsForNode(positionStorer.NodeNetwork, p).Where(c => (c.Node1Hashcode == p.Hashcode && c.Node2 != null && c.Node2.Process.ProcessVariation == ProcessVariation.Inquiry) ||
                                                            (c.Node2Hashcode == p.Hashcode && c.Node1 != null && c.Node1.Process.ProcessVariation == ProcessVariation.Inquiry)).Count() == 0);

                // True with no active inquiries, otherwise true if any inquiry still has positions
                // without offers.
                process.HasInquiredPositionsNotOffered = !inquiries.Any() || inquiries.Any(i => i.HasInquiredPositionsNotOffered);

                // False with no active inquiries, otherwise true if any inquiry reports it.
                process.HasInquiredPositionsWithOfferNotOrdered = inquiries.Any() && inquiries.Select(i => i.HasInquiredPositionsWithOfferNotOrdered).Any(i => i);

                // True with no orders, otherwise true if any order still awaits goods.
                process.HasOrderedPositionsNotReceived = !orders_.Any() || orders_.Any(o => o.HasOrderedPositionsNotReceived);

                // False with no orders, and true only if every order reports a broken article.
                process.AtLeastOneBrokenArticle = orders_.Any() && CombineBoolStatus(orders_.Select(o => o.AtLeastOneBrokenArticle));
            }
        }

        /// <summary>
        /// Logical AND over the inputs. An empty sequence yields true, which is why callers decide
        /// the no-inquiry and no-order cases before calling it.
        /// </summary>
        private static bool CombineBoolStatus(IEnumerable<bool> inputs)
        {
            return inputs.All(i => i == true);
        }

        /// <summary>
        /// The US_CUSTOMARY thresholds are the metric kilogram bands converted to pounds (50 kg ≈
        /// 110 lb, 300 kg ≈ 661 lb, 3500 kg ≈ 7716 lb, 14000 kg ≈ 30864 lb, 40000 kg ≈ 88185 lb),
        /// so both systems pick the same icon for the same physical weight. A new BitmapImage is
        /// created on every call.
        /// </summary>
        public static BitmapImage GetIconForWeight(DataCollection dataCollection, decimal weight) 
        {
            BitmapImage icon = null;
            if (dataCollection.IxriNoSettings.DefaultUnitFormat.Value == "METRIC")
            {
                // Bands in kilograms: up to 50, over 50 to 300, up to 3500, up to 14000, up to
                // 40000, then above 40000. For example, 120 selects the 300 kg icon. Zero and
                // negative weights fall into the first band.
                if (weight <= 50)
                {
                    icon = new BitmapImage(new Uri("pack://application:,,,/Ixrino.Visuals;component/Images/Icon/trans50kg38.png"));
                }
                else if (weight > 50 && weight <= 300)
                {
                    icon = new BitmapImage(new Uri("pack://application:,,,/Ixrino.Visuals;component/Images/Icon/trans300kg38.png"));
                }
                else if (weight > 300 && weight <= 3500)
                {
                    icon = new BitmapImage(new Uri("pack://application:,,,/Ixrino.Visuals;component/Images/Icon/trans3500kg38.png"));
                }
                else if (weight > 3500 && weight <= 14000)
                {
                    icon = new BitmapImage(new Uri("pack://application:,,,/Ixrino.Visuals;component/Images/Icon/trans14000kg38.png"));
                }
                else if (weight > 14000 && weight <= 40000)
                {
                    icon = new BitmapImage(new Uri("pack://application:,,,/Ixrino.Visuals;component/Images/Icon/trans40000kg38.png"));
                }
                else if (weight > 40000)
                {
                    icon = new BitmapImage(new Uri("pack://application:,,,/Ixrino.Visuals;component/Images/Icon/containerVessel.png"));
                }
            }
            else if (dataCollection.IxriNoSettings.DefaultUnitFormat.Value == "US_CUSTOMARY")
            {
                // The same bands in pounds. For example, 700 lb exceeds 661 and selects the 3500
                // kg icon.
                if (weight <= 110)
                {
                    icon = new BitmapImage(new Uri("pack://application:,,,/Ixrino.Visuals;component/Images/Icon/trans50kg38.png"));
                }
                else if (weight > 110 && weight <= 661)
                {
                    icon = new BitmapImage(new Uri("pack://application:,,,/Ixrino.Visuals;component/Images/Icon/trans300kg38.png"));
                }
                else if (weight > 661 && weight <= 7716)
                {
                    icon = new BitmapImage(new Uri("pack://application:,,,/Ixrino.Visuals;component/Images/Icon/trans3500kg38.png"));
                }
                else if (weight > 7716 && weight <= 30864)
                {
                    icon = new BitmapImage(new Uri("pack://application:,,,/Ixrino.Visuals;component/Images/Icon/trans14000kg38.png"));
                }
                else if (weight > 30864 && weight <= 88185)
                {
                    icon = new BitmapImage(new Uri("pack://application:,,,/Ixrino.Visuals;component/Images/Icon/trans40000kg38.png"));
                }
                else if (weight > 88185)
                {
                    icon = new BitmapImage(new Uri("pack://application:,,,/Ixrino.Visuals;component/Images/Icon/containerVessel.png"));
                }
            }
    
            // Null when the unit format is neither METRIC nor US_CUSTOMARY.
            return icon;
        }
    }
}
