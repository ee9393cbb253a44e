/*
 * A node that adds read-only left and right child accessors to INode<T>.
 */
namespace IxriNo.DataWarehouse.Models {
	public interface IBinaryNode<T> : INode<T> {
		
		
		IBinaryNode<T> LeftChild { get; }
		
		
		IBinaryNode<T> RightChild { get; }
		
		
	}
	
	
}
