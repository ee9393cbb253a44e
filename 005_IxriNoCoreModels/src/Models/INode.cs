/*
 * Generic node for hierarchies. A node holds an optional Value and links to its Parent and
 * Children. Through ICollection<T> it is also a collection of T, while its get-only indexer
 * returns child nodes by position.
 */
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models {
    
    
    public interface INode<T> : ICollection<T> {
        
        
        T Value { get; set; }
        
        
        INode<T> Parent { get; set; }
        
        
        IList<INode<T>> Children { get; set; }
        
        
        IList<T> Values { get; }
        
        
        IList<INode<T>> Nodes { get; }
        
        
        bool IsRoot { get; }
        
        
        bool IsLast { get; }
        
        
        bool HasValue { get; }
        
        
        INode<T> this[int i] { get; }
        
        
        /// <summary>
        /// Attaches a whole node; the inherited ICollection&lt;T&gt;.Add takes only a bare T.
        /// </summary>
        void AddNode(INode<T> item);
        
        
    }
    
    
}
