/*
 * Links business processes or their positions in stored networks of connections and derives order
 * figures for planning positions from those links. Connect builds a new in-memory network holding
 * one connection and saves it. PositionHasOrderConnection and CalculatePositionOrderedQuantity
 * load existing order networks, attach processes and sibling positions, and then read the
 * connections. CalculatePositionOrderedQuantity fills ordered quantity, converted order and
 * invoice totals and delivery dates onto each planning position, and can push the planning price
 * back onto linked order positions. The remaining helpers copy a position into another process and
 * move a per-unit price from one position to another.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;

namespace IxriNo.DataWarehouse.Controller
{
    public class OrderConnectionController
    {
        /// <summary>
        /// Starts from an empty network instead of loading the stored one, so only what
        /// ConnectNodes adds for this pair is passed to Save; a null connection type falls back to
        /// Order.
        /// </summary>
        public static void Connect([NotNull] DataCollection dataCollection, [NotNull] Process source, [NotNull] Process target, ProcessNodeConnectionType processNodeConnectionType = null)
        {
            processNodeConnectionType = processNodeConnectionType ?? ProcessNodeConnectionType.Order;

            ProcessNodeNetworkStorer _nodeNetworkStorer = new ProcessNodeNetworkStorer(dataCollection.Client);
            BasicNodeNetworkController<Process, ProcessNodeConnection> _nodeNetworkController = new BasicNodeNetworkController<Process, ProcessNodeConnection>();

            _nodeNetworkStorer.NodeNetwork = new BasicNodeNetwork<Process, ProcessNodeConnection>();
            _nodeNetworkStorer.NodeNetwork.NodeConnections = new List<ProcessNodeConnection>();
            _nodeNetworkStorer.NodeNetwork.Nodes = new List<Process>();

            _nodeNetworkController.ConnectNodes(_nodeNetworkStorer.NodeNetwork, source, target).NodeConnectionType = processNodeConnectionType;

            _nodeNetworkStorer.Save();
        }

        /// <summary>
        /// Same flow as the process overload, applied to positions and position connection types.
        /// </summary>
        public static void Connect([NotNull] DataCollection dataCollection, [NotNull] Position source, [NotNull] Position target, PositionNodeConnectionType positionNodeConnectionType = null)
        {
            positionNodeConnectionType = positionNodeConnectionType ?? PositionNodeConnectionType.Order;

            PositionNodeNetworkStorer _nodeNetworkStorer = new PositionNodeNetworkStorer(dataCollection.Client);
            BasicNodeNetworkController<Position, PositionNodeConnection> _nodeNetworkController = new BasicNodeNetworkController<Position, PositionNodeConnection>();

            _nodeNetworkStorer.NodeNetwork = new BasicNodeNetwork<Position, PositionNodeConnection>();
            _nodeNetworkStorer.NodeNetwork.NodeConnections = new List<PositionNodeConnection>();
            _nodeNetworkStorer.NodeNetwork.Nodes = new List<Position>();

            _nodeNetworkController.ConnectNodes(_nodeNetworkStorer.NodeNetwork, source, target).NodeConnectionType = positionNodeConnectionType;

            _nodeNetworkStorer.Save();
        }

        /// <summary>
        /// Loads the process order network around the position's process and the positions of every
        /// other process on that island, then loads the position order network for this one
        /// position. The answer is true when any loaded connection names the position's hashcode at
        /// either end.
        /// </summary>
        public static bool PositionHasOrderConnection([NotNull] DataCollection dataCollection, [NotNull] Position position)
        {
            List<Position> _positions = new List<Position>();
            _positions.Add(position);

            ProcessNodeNetworkStorer _processNodeNetworkStorer = new ProcessNodeNetworkStorer(dataCollection.Client);
            BasicNodeNetworkController<Process, ProcessNodeConnection> _nodeNetworkController = new BasicNodeNetworkController<Process, ProcessNodeConnection>();
            _processNodeNetworkStorer.Load(position.Process, ProcessNodeConnectionType.Order);
            List<Process> _connectedProcesses = _nodeNetworkController.GetIslandForNode(_processNodeNetworkStorer.NodeNetwork, position.Process).Nodes.Where(p => p != null && p != position.Process).ToList();
            Position.LoadPositionsForProcesses(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, _connectedProcesses);

            PositionNodeNetworkStorer _nodeNetworkStorer = new PositionNodeNetworkStorer(dataCollection.Client);
            _nodeNetworkStorer.Load(_positions, PositionNodeConnectionType.Order);

            return _nodeNetworkStorer.NodeNetwork.NodeConnections.Any(nc => nc.Node1Hashcode == position.Hashcode || nc.Node2Hashcode == position.Hashcode);
        }

        /// <summary>
        /// Looks up each distinct process hashcode once and then assigns the matching process to
        /// every position; a position whose process is not returned gets null. The positions
        /// sequence is enumerated twice, and ToDictionary throws if two returned processes share a
        /// hashcode.
        /// </summary>
        public static void LoadProcessesForPositions([NotNull] DataCollection dataCollection, IEnumerable<Position> positions)
        {
            Dictionary<string, Process> _processes = dataCollection.Processes.EnsureLoaded(positions.Select(p => p.ProcessHashcode).Distinct()).ToDictionary(p => p.Hashcode);
            foreach (Position _position in positions)
            {
                _position.Process = _processes.GetValueOrDefault(_position.ProcessHashcode);
            }
        }

        /// <summary>
        /// Works in two phases: it first loads the order network around the given positions
        /// together with every linked position, their processes and those processes' positions,
        /// then it computes the totals for each given position from its direct neighbours in that
        /// network.
        /// </summary>
        public static void CalculatePositionOrderedQuantity([NotNull] DataCollection dataCollection, [NotNull] Process process, IEnumerable<Position> positions)
        {
            if (process != null)
            {
                PositionNodeNetworkStorer _nodeNetworkStorer = new PositionNodeNetworkStorer(dataCollection.Client);
                StorableBaseNodeNetworkController<Position, PositionNodeConnection> _nodeNetworkController = new StorableBaseNodeNetworkController<Position, PositionNodeConnection>();
                _nodeNetworkStorer.Load(positions, PositionNodeConnectionType.Order);

                // Collects the hashcodes of all positions on the islands that contain the given
                // positions, so positions that are only indirectly linked are loaded as well.
                List<string> _foundPositionHashcodes = _nodeNetworkController.GetHashcodesForIslands(_nodeNetworkStorer.NodeNetwork, positions);

                List<Position> _foundPositions = dataCollection.Positions.EnsureLoaded(_foundPositionHashcodes);
                LoadProcessesForPositions(dataCollection, _foundPositions);
                Dictionary<string, Process> _connectedProcesses = new Dictionary<string, Process>();

                foreach (Position _foundPosition in _foundPositions)
                {
                    // Only if it is stored and unchanged and it has a process attached, means it hasn't been cancelled yet and the process is stored
                    if (_foundPosition.IsStored && !_foundPosition.HasChanged && _foundPosition.Process != null && _foundPosition.Process.IsStored && !_foundPosition.Process.HasChanged)
                    {
                        // We also need to make sure the positions for the process are loaded, since we are going to use them in the calculation
                        if (_foundPosition.Process.PositionsLoaded == false)
                        {
                            // We need to load them in order to calculate how much has been ordered
                            if (!_connectedProcesses.ContainsKey(_foundPosition.Process.Hashcode))
                            {
                                _connectedProcesses.Add(_foundPosition.Process.Hashcode, _foundPosition.Process);
                            }
                        }
                    }
                }

                // Each process is loaded once, because the dictionary above drops duplicate
                // hashcodes.
                Position.LoadPositionsForProcesses(dataCollection.Configuration, dataCollection.Client, _connectedProcesses.Select(kv => kv.Value));
                // Augmenting with the loaded positions must come before building the lookups
                // below, because both lookups are keyed on the connections' node objects.
                _nodeNetworkController.AugmentNodes(_nodeNetworkStorer.NodeNetwork, _foundPositions);
                // Indexing an ILookup with a missing key yields an empty sequence, so a position
                // without connections ends up with no order positions and zero totals.
                var sourceConnections = _nodeNetworkStorer.NodeNetwork.NodeConnections.ToLookup(n => n.Node1);
                var targetConnections = _nodeNetworkStorer.NodeNetwork.NodeConnections.ToLookup(n => n.Node2);

                foreach (Position _position in positions)
                {
                    decimal _ordered;
                    decimal _inquiredConnectedQuantity;
                    decimal _incomingInvoice = 0.0m;

                    List<Position> _connectedPositions;

                    List<PositionNodeConnection> _positionNodeConnections = sourceConnections[_position].ToList();
                    _positionNodeConnections.AddRange(targetConnections[_position]);

                    // Keeps the node at the far end of each connection when its process is neither
                    // cancelled nor deleted and is an order or an incoming invoice; connections
                    // where the position is Node1 yield Node2, and the next statement handles the
                    // reverse direction.
                    _connectedPositions = _positionNodeConnections.Where(nc => nc.Node1 == _position && nc.Node2 != null && nc.Node2.Process != null && !nc.Node2.Process.IsCancelled && !nc.Node2.Process.IsDeleted &&
                                                                               nc.Node2.Process.ProcessVariation.In(ProcessVariation.Order, ProcessVariation.IncomingInvoice)).Select(x => x.Node2).ToList();
                    _connectedPositions.AddRange(_positionNodeConnections.Where(nc => nc.Node2 == _position && nc.Node1 != null && nc.Node1.Process != null && !nc.Node1.Process.IsCancelled && !nc.Node1.Process.IsDeleted &&
                                                                                nc.Node1.Process.ProcessVariation.In(ProcessVariation.Order, ProcessVariation.IncomingInvoice)).Select(x => x.Node1));

                    // A position reached through several connections, or through both lookups, is
                    // counted once; for example, two connections to the same order position of 5
                    // units still add 5, not 10.
                    _connectedPositions = _connectedPositions.DistinctBy(cp => cp.Hashcode).ToList();

                    List<Position> _orderPositions = _connectedPositions.Where(pos => pos.Process.ProcessVariation == ProcessVariation.Order).ToList();
                    _ordered = _orderPositions.Sum(pos => pos.ChargedAmount);
                    _inquiredConnectedQuantity = _connectedPositions.Where(pos => pos.Process.ProcessVariation == ProcessVariation.Inquiry).Sum(pos => pos.ChargedAmount);

                    // we may transfer the order price to our price in the conf/
                    if (_position.PurchasingPriceSyncToOrder)
                    {
                        // Converts the planning price into each order position's currency; with a
                        // planning price of 10 and a factor of 1.1 the order position gets a
                        // single price of 11, and its day factor is overridden with the planning
                        // day factor.
                        foreach (Position orderPosition in _orderPositions)
                        {
                            ExchangeRate _exchangeRate = dataCollection.GetExchangeRate(_position.Currency, orderPosition.Currency);

                            orderPosition.SinglePrice = _position.PurchasingPriceNormalized * _exchangeRate.Factor;
                            orderPosition.DayFactorType = PositionDayFactorType.OverrideDayFactor;
                            orderPosition.DayFactorOverrideValue = _position.PurchasingPriceDayFactor;
                        }

                        // The changed order positions are handed to the storing processor straight
                        // away, inside the loop over planning positions.
                        StoringProcessor.HandleStorable(_orderPositions);
                    }

                    // Fill Collected Data in
                    _position.OrderPositions = _orderPositions;
                    _position.OrderedQuantity = _ordered;
                    _position.InquiredQuantity = _inquiredConnectedQuantity;
                    decimal _connectedAmount = 0.0m;

                    // calculate amount
                    foreach (Position orderPos in _orderPositions)
                    {
                        // Each order total is converted into the given process's currency before
                        // summing; totals of 100 at factor 1 and 50 at factor 0.9 give 145.
                        ExchangeRate _exchangeRate = dataCollection.GetExchangeRate(orderPos.Currency, process.Currency, process.Hashcode);
                        _connectedAmount += orderPos.TotalNet * _exchangeRate.Factor;
                    }

                    _position.ConnectedOrderCostNormalized = _connectedAmount;

                    // Calculate for incoming Invoice as well
                    {
                        // Incoming invoice totals are converted the same way into ConnectedCost;
                        // the running sum is declared inside the loop, so it starts at zero for
                        // every planning position.
                        List<Position> _incomingInvoicePositions = _connectedPositions.Where(pos => pos.Process.ProcessVariation == ProcessVariation.IncomingInvoice).ToList();
                        if (_incomingInvoicePositions.Count > 0)
                        {
                            // calculate amount
                            foreach (Position incomingInvoicePosition in _incomingInvoicePositions)
                            {
                                ExchangeRate _exchangeRate = dataCollection.GetExchangeRate(incomingInvoicePosition.Currency, process.Currency, process.Hashcode);
                                _incomingInvoice += incomingInvoicePosition.TotalNet * _exchangeRate.Factor;
                            }

                            _position.ConnectedCost = _incomingInvoice;
                        }
                        else
                        {
                            _position.ConnectedCost = 0.0m;
                        }

                        // Set last Order Date
                        _position.LastConnectedOrderDate = _orderPositions.Max(pos => pos.DeliveryDate);
                        // Both dates are taken from order positions only; incoming invoice
                        // positions do not contribute.
                        _position.AllConnectedOrderDates = _orderPositions.Select(n => n.DeliveryDate).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the target's per-unit price to the source's discounted subtotal divided by its
        /// charged amount, for example 200 / 4 = 50, and skips that step when the amount is zero
        /// because decimal division by zero throws. The target process is then stored at once or,
        /// when a list is given, added to it for the caller to store; a target without a process
        /// gets the price but is not marked changed or stored.
        /// </summary>
        public static void TransferOrderPriceToPlanning([NotNull] Position sourcePosition, [NotNull] Position targetPosition, List<IStorableBase> storablesToStore = null)
        {
            if (sourcePosition.ChargedAmount != decimal.Zero)
            {
                targetPosition.PurchasingPriceNormalized = sourcePosition.SubtotalDiscounted / sourcePosition.ChargedAmount;
            }

            if (targetPosition.Process != null)
            {
                targetPosition.HasChanged = true;
                targetPosition.Process.HasChanged = true;

                if (storablesToStore == null)
                {
                    StoringProcessor.HandleStorable(targetPosition.Process);
                }
                else
                {
                    storablesToStore.AddUnique(targetPosition.Process);
                }
            }
        }

        /// <summary>
        /// The copy is flagged as loaded and not yet stored, placed in the target process's first
        /// position subgroup (or none), given the largest Order value and added to the process's
        /// position list whether or not it is saved.
        /// </summary>
        public static Position CreateTargetPositionForOrderConnection(DataCollection dataCollection, Position sourcePosition, Process targetProcess, bool save = true)
        {
            Position _targetPosition = new Position();
            _targetPosition.IsLoaded = true;
            _targetPosition.IsStored = false;
            sourcePosition.Clone(ref _targetPosition, false, false, false, false, false, false);
            _targetPosition.Process = targetProcess;
            _targetPosition.PositionSubGroup = targetProcess.PositionSubGroups?.FirstOrDefault();
            _targetPosition.SubGroupHashcode = _targetPosition.PositionSubGroup?.Hashcode;
            // Positions copied into a confirmation are not charged and carry no purchasing price.
            if (targetProcess.ProcessVariation == ProcessVariation.Confirmation)
            {
                _targetPosition.IsCharged = false;
                _targetPosition.PurchasingPriceNormalized = 0.0m;
            }

            _targetPosition.IsAutoGenerated = true;
            _targetPosition.Order = int.MaxValue;
            targetProcess.Positions.Add(_targetPosition);
            targetProcess.HasChanged = true;

            if (_targetPosition.ArticleSummary != null)
            {
                ArticleSummary _articleSummary = _targetPosition.ArticleSummary;
                // Uses the article's income account for the target process's person when one is
                // found, otherwise keeps the copied account and marks it as not coming from the
                // article; the tax follows the account when it has one and is otherwise the copied
                // tax.
                Account _incomeAccount = ProcessController.GetIncomeAccountFromArticle(dataCollection, targetProcess.Person, _articleSummary);
                Tax _tax = _incomeAccount?.Tax ?? _targetPosition.Tax;
                if (_incomeAccount != null)
                {
                    _targetPosition.SetAccount(_incomeAccount);
                    _targetPosition.IsAccountFromArticle = true;
                }
                else
                {
                    _targetPosition.IsAccountFromArticle = false;
                }

                _targetPosition.SetTax(_tax, false);
            }

            // With save false, the caller must store the target process and register the new
            // position itself.
            if (save)
            {
                StoringProcessor.HandleStorable(targetProcess);
                dataCollection.Positions.Add(_targetPosition);
            }

            return _targetPosition;
        }
    }
}
