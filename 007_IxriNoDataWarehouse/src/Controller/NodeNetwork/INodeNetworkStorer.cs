/*
 * Stores NodeNetwork; Save returns a bool, and Load takes a source of nodes to work from.
 */
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.NodeNetwork {
	public interface INodeNetworkStorer<T1, T2> where T2 : INodeConnection<T1> {

		INodeNetwork<T1,T2> NodeNetwork { get; set; }
		bool Save();
		void Load(IEnumerable<T1> nodeSource);
	}
}
