/*
 * A graph made of T1 nodes and T2 connections, where the constraint makes every T2 join two T1
 * nodes.
 */
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.NodeNetwork {
	public interface INodeNetwork<T1, T2>  where T2 : INodeConnection<T1> {
		
		
		ICollection<T1> Nodes { get; set; }
		
		
		ICollection<T2> NodeConnections { get; set; }
		
		
		
	}
	
	
}
