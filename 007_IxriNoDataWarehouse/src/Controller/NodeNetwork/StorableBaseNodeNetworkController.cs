/*
 * Extends the basic network controller for storable nodes. Nodes are matched by hashcode as well
 * as by reference, so connections whose ends are only known by hashcode still take part.
 * ConnectNodes records the hashcodes of both ends. GetHashcodesForIslands walks the connections
 * breadth-first over those stored hashcodes, and AugmentNodes later puts node objects into
 * connections that only hold hashcodes. SameNode, IsNode1 and IsNode2 override the base
 * controller's comparisons.
 */
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
    /// <summary>
    /// Network controller for storables: nodes are matched by hashcode, so connections whose ends
    /// are only known by hashcode still count, and can be filled in later with AugmentNodes.
    /// </summary>
    public class StorableBaseNodeNetworkController<T1, T2> : BasicNodeNetworkController<T1, T2> where T1 : IStorableBase where T2 : IStorableBaseNodeConnection<T1>, new()
    {
        public override T2 ConnectNodes(INodeNetwork<T1, T2> fullNetwork, T1 node1, T1 node2)
        {
            var connection = base.ConnectNodes(fullNetwork, node1, node2);
            // A null node gives a null hashcode for that end.
            connection.Node1Hashcode = node1?.Hashcode;
            connection.Node2Hashcode = node2?.Hashcode;
            return connection;
        }

        /// <summary>
        /// Hashcodes of every node on the islands of the given nodes, the given nodes included,
        /// found over the stored hashcodes of the connections.
        /// </summary>
        public List<string> GetHashcodesForIslands(INodeNetwork<T1, T2> fullNetwork, IEnumerable<T1> nodes)
        {
            // The set is both the result and the visited marker, so a hashcode given twice is
            // queued only once.
            var hashcodes = new HashSet<string>();
            var hashcodesToVisit = new Queue<string>();
            foreach (var node in nodes.Where(n => n != null && n.Hashcode != null))
            {
                if (hashcodes.Add(node.Hashcode))
                {
                    hashcodesToVisit.Enqueue(node.Hashcode);
                }
            }

            // Without a network or connections, the result is just the given hashcodes.
            var connections = fullNetwork?.NodeConnections?.ToList() ?? new List<T2>();
            // For example, with links A–B, B–C and D–E, starting from A: A adds B, then B adds C
            // (A is already in the set), and the result is A, B, C. Each dequeued hashcode scans
            // every connection.
            while (hashcodesToVisit.Count > 0)
            {
                var hashcode = hashcodesToVisit.Dequeue();
                foreach (var connection in connections)
                {
                    string otherHashcode = null;
                    if (connection.Node1Hashcode == hashcode)
                    {
                        otherHashcode = connection.Node2Hashcode;
                    }
                    else if (connection.Node2Hashcode == hashcode)
                    {
                        otherHashcode = connection.Node1Hashcode;
                    }

                    // A null end is skipped, and a self link yields its own hashcode, which is
                    // already in the set.
                    if (otherHashcode != null && hashcodes.Add(otherHashcode))
                    {
                        hashcodesToVisit.Enqueue(otherHashcode);
                    }
                }
            }
            return hashcodes.ToList();
        }

        /// <summary>
        /// Puts the given nodes into the connections whose ends name them by hashcode and adds
        /// them to the network's nodes.
        /// </summary>
        public void AugmentNodes(INodeNetwork<T1, T2> fullNetwork, IEnumerable<T1> nodes)
        {
            // Nodes is created when missing. Null connections are tolerated in the loop below.
            if (fullNetwork.Nodes == null)
            {
                fullNetwork.Nodes = new List<T1>();
            }

            var nodesByHashcode = new Dictionary<string, T1>();
            foreach (var node in nodes.Where(n => n != null && n.Hashcode != null))
            {
                // If two nodes share a hashcode, the later one wins for filling connection ends.
                nodesByHashcode[node.Hashcode] = node;
                AddNode(fullNetwork, node);
            }

            foreach (var connection in fullNetwork.NodeConnections ?? new List<T2>())
            {
                // Only empty ends are filled; an end that is already resolved keeps its object.
                if (connection.Node1 == null && connection.Node1Hashcode != null && nodesByHashcode.TryGetValue(connection.Node1Hashcode, out var node1))
                {
                    connection.Node1 = node1;
                }
                if (connection.Node2 == null && connection.Node2Hashcode != null && nodesByHashcode.TryGetValue(connection.Node2Hashcode, out var node2))
                {
                    connection.Node2 = node2;
                }
            }
        }

        protected override bool SameNode(T1 node1, T1 node2)
        {
            if (node1 == null || node2 == null)
            {
                // Two nulls count as the same node; null and non-null do not.
                return node1 == null && node2 == null;
            }
            // Null hashcodes never match, so two different instances without hashcodes are
            // different nodes.
            return ReferenceEquals(node1, node2) || (node1.Hashcode != null && node1.Hashcode == node2.Hashcode);
        }

        protected override bool IsNode1(T2 connection, T1 node)
        {
            // A resolved end is compared as an object. An unresolved end falls back to its stored
            // hashcode.
            return node != null && (connection.Node1 != null ? SameNode(connection.Node1, node) : connection.Node1Hashcode != null && connection.Node1Hashcode == node.Hashcode);
        }

        protected override bool IsNode2(T2 connection, T1 node)
        {
            return node != null && (connection.Node2 != null ? SameNode(connection.Node2, node) : connection.Node2Hashcode != null && connection.Node2Hashcode == node.Hashcode);
        }
    }
}
