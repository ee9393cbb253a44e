/*
 * Connection queries filter NodeConnections by matching either end and ignore direction, except
 * IsSource. GetIslandForNode runs a breadth-first walk, and GetIslands runs it from every node not
 * yet placed in an island. All node comparisons go through SameNode, IsNode1 and IsNode2, so a
 * subclass changes node identity for every method by overriding them.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
    /// <summary>
    /// Connects nodes of a network and walks it. An island is the part of the network that can be
    /// reached from a node over connections in either direction; unresolved (null) ends are not
    /// followed.
    /// </summary>
    public class BasicNodeNetworkController<T1, T2> : INodeNetworkController<T1, T2> where T2 : INodeConnection<T1>, new()
    {
        /// <summary>
        /// Adds a new connection from node1 to node2 and registers both nodes in the network.
        /// An existing connection between the two is not looked for.
        /// </summary>
        public virtual T2 ConnectNodes(INodeNetwork<T1, T2> fullNetwork, T1 node1, T1 node2)
        {
            // A network with unset collections gets new lists here, so it can take its first
            // connection.
            if (fullNetwork.NodeConnections == null)
            {
                fullNetwork.NodeConnections = new List<T2>();
            }
            if (fullNetwork.Nodes == null)
            {
                fullNetwork.Nodes = new List<T1>();
            }

            // The new() constraint on T2 lets any connection type be created here.
            T2 connection = new T2();
            connection.Node1 = node1;
            connection.Node2 = node2;
            fullNetwork.NodeConnections.Add(connection);

            // AddNode skips null and already registered nodes, so the connection may keep a null
            // end while Nodes does not.
            AddNode(fullNetwork, node1);
            AddNode(fullNetwork, node2);

            return connection;
        }

        public virtual IEnumerable<T2> GetConnectionsForNode(INodeNetwork<T1, T2> fullNetwork, T1 node1)
        {
            // A null network, list or node yields an empty list rather than an exception.
            if (fullNetwork == null || fullNetwork.NodeConnections == null || node1 == null)
            {
                return new List<T2>();
            }
            // Copied into a list, so the result does not follow later changes to NodeConnections.
            return fullNetwork.NodeConnections.Where(c => IsNode1(c, node1) || IsNode2(c, node1)).ToList();
        }

        public virtual bool IsConnected(INodeNetwork<T1, T2> fullNetwork, T1 node1, T1 node2)
        {
            // Direction is ignored: a connection A to B and one B to A both count.
            return GetConnectionsForNode(fullNetwork, node1).Any(c => (IsNode1(c, node1) && IsNode2(c, node2)) || (IsNode1(c, node2) && IsNode2(c, node1)));
        }

        /// <summary>
        /// True when the node is the first node (the source) of at least one connection.
        /// </summary>
        public bool IsSource(INodeNetwork<T1, T2> fullNetwork, T1 node)
        {
            // A node that appears only as Node2 of its connections gives false.
            return GetConnectionsForNode(fullNetwork, node).Any(c => IsNode1(c, node));
        }

        public BasicNodeNetwork<T1, T2> GetIslandForNode(INodeNetwork<T1, T2> fullNetwork, T1 node1)
        {
            return GetIslandForNode<BasicNodeNetwork<T1, T2>>(fullNetwork, node1);
        }

        /// <summary>
        /// nodes holds every node already reached and the queue the ones still to expand. For
        /// connections A–B and B–C starting at A: A adds A–B and queues B; B skips A–B, adds B–C
        /// and queues C; C skips B–C. The island holds A, B, C and both connections.
        /// </summary>
        public T3 GetIslandForNode<T3>(INodeNetwork<T1, T2> fullNetwork, T1 node1) where T3 : INodeNetwork<T1, T2>, new()
        {
            var island = new T3();
            var nodes = new List<T1>();
            var connections = new List<T2>();

            // A null start node gives an empty island.
            if (node1 != null)
            {
                var nodesToVisit = new Queue<T1>();
                nodes.Add(node1);
                nodesToVisit.Enqueue(node1);

                while (nodesToVisit.Count > 0)
                {
                    var node = nodesToVisit.Dequeue();
                    foreach (var connection in GetConnectionsForNode(fullNetwork, node))
                    {
                        // Each connection is met once from each end; this check keeps it in the
                        // island only once.
                        if (connections.Contains(connection))
                        {
                            continue;
                        }
                        connections.Add(connection);

                        // For a self-loop A–A the other node is A again, which is already in
                        // nodes, so the walk ends.
                        var otherNode = IsNode1(connection, node) ? connection.Node2 : connection.Node1;
                        // A connection with a null end stays in the island, but that end is not
                        // followed.
                        if (otherNode != null && !nodes.Any(n => SameNode(n, otherNode)))
                        {
                            nodes.Add(otherNode);
                            nodesToVisit.Enqueue(otherNode);
                        }
                    }
                }
            }

            // These lists replace whatever the constructor of T3 put in place.
            island.Nodes = nodes;
            island.NodeConnections = connections;
            return island;
        }

        public IEnumerable<T3> GetIslands<T3>(INodeNetwork<T1, T2> fullNetwork) where T3 : INodeNetwork<T1, T2>, new()
        {
            var islands = new List<T3>();
            var startNodes = new List<T1>();
            if (fullNetwork != null && fullNetwork.Nodes != null)
            {
                startNodes.AddRange(fullNetwork.Nodes.Where(n => n != null));
            }
            if (fullNetwork != null && fullNetwork.NodeConnections != null)
            {
                // Connection ends are added as well, so nodes missing from Nodes still get an
                // island; repeats are handled by the check below.
                startNodes.AddRange(fullNetwork.NodeConnections.SelectMany(c => new[] { c.Node1, c.Node2 }).Where(n => n != null));
            }

            foreach (var node in startNodes)
            {
                // A node already inside an island is skipped, so each node is placed in one island
                // only.
                if (islands.Any(i => i.Nodes.Any(n => SameNode(n, node))))
                {
                    continue;
                }
                islands.Add(GetIslandForNode<T3>(fullNetwork, node));
            }
            return islands;
        }

        protected void AddNode(INodeNetwork<T1, T2> fullNetwork, T1 node)
        {
            // Linear search with SameNode, so the same node is registered once.
            if (node != null && !fullNetwork.Nodes.Any(n => SameNode(n, node)))
            {
                fullNetwork.Nodes.Add(node);
            }
        }

        protected virtual bool SameNode(T1 node1, T1 node2)
        {
            // Uses Equals or IEquatable of T1; for a class without an override this is reference
            // equality.
            return EqualityComparer<T1>.Default.Equals(node1, node2);
        }

        protected virtual bool IsNode1(T2 connection, T1 node)
        {
            // A null end never matches, not even a null node.
            return connection.Node1 != null && SameNode(connection.Node1, node);
        }

        protected virtual bool IsNode2(T2 connection, T1 node)
        {
            return connection.Node2 != null && SameNode(connection.Node2, node);
        }
    }
}
