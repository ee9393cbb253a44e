/*
 * Graph operations on an INodeNetwork: joining two nodes returns the new connection, one lookup
 * lists a node's connections and another tests whether two nodes are linked.
 */
using IxriNo.DataWarehouse.Models;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.NodeNetwork {
	public interface INodeNetworkController<T1, T2> where T2 : INodeConnection<T1> {
		
		
		T2 ConnectNodes(INodeNetwork<T1, T2> fullNetwork, T1 node1, T1 node2);
		
		
		IEnumerable<T2> GetConnectionsForNode(INodeNetwork<T1, T2> fullNetwork, T1 node1);
		
		
		bool IsConnected(INodeNetwork<T1, T2> fullNetwork, T1 node1, T1 node2);
		
		
		/// <summary>
		/// The new() constraint lets the implementation create the T3 network it returns.
		/// </summary>
		T3 GetIslandForNode<T3>(INodeNetwork<T1, T2> fullNetwork, T1 node1) where T3 : INodeNetwork<T1, T2>, new();
		
		
		IEnumerable<T3> GetIslands<T3>(INodeNetwork<T1, T2> fullNetwork) where T3 : INodeNetwork<T1, T2>, new();
		
		
	}
	
	
}
