/*
 * Navigation from the current node of a tree: each method moves up, sideways or down and returns
 * tree nodes or lists of them.
 */
using System.Collections.Generic;


namespace IxriNo.DataWarehouse.Models {
	public interface ITree<T> {
		
		
		ITreeNode<T> GetRoot();
		
		
		ITreeNode<T> GetParent();
		
		
		IList<ITreeNode<T>> GetSiblings();
		
		
		ITreeNode<T> GetFirstSibling();
		
		
		ITreeNode<T> GetLastSibling();
		
		
		ITreeNode<T> GetFirstChild();
		
		
		ITreeNode<T> GetLastChild();
		
		
		ITreeNode<T> GetChild(int i);
		
		
		IList<ITreeNode<T>> GetLeaves();
		
		
	}
	
	
}
