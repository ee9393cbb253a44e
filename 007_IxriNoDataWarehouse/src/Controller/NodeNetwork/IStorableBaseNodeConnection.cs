/*
 * A node connection that also keeps the hashcodes of both of its endpoints as strings.
 */
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.NodeNetwork {
	public interface IStorableBaseNodeConnection<T> : INodeConnection<T> {

		string Node1Hashcode { get; set; }
		string Node2Hashcode { get; set; }
	}
}
