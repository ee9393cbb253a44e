/*
 * Joins INode<T> and ITree<T>; the new members hide INode's so that parent, children and indexer
 * are typed as ITreeNode<T>.
 */
using System.Collections.Generic;


namespace IxriNo.DataWarehouse.Models {
	public interface ITreeNode<T> : INode<T>, ITree<T> {
		
		
		new ITreeNode<T> this[int i] { get; }
		
		
		new ITreeNode<T> Parent { get; set; }
		
		
		new IList<ITreeNode<T>> Children { get; set; }
		
		
		new IList<ITreeNode<T>> Nodes { get; }
		
		
		void AddNode(ITreeNode<T> item);
		
		
	}
	
	
}
