/*
 * A link between two nodes of type T, held as Node1 and Node2.
 */
namespace IxriNo.DataWarehouse.Controller.NodeNetwork {
	public interface INodeConnection<T> {

		T Node1 { get; set; }
		T Node2 { get; set; }
	}
}
