namespace IxriNo.DataWarehouse.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// TreeNode class for a tree object whose values are of type T.
    /// </summary>
    /// <remarks>This re-implements ICollection
    public class TreeNode<T> : ITreeNode<T>
    {
        /// <summary>
        /// Gets or sets Value.
        /// </summary>
        public T Value { get; set; }

        /// <summary>
        /// Gets a value indicating whether this node has a value.
        /// </summary>
        public bool HasValue
        {
            // For value types this is always true.
            get { return this.Value != null; }
        }

        private IList<ITreeNode<T>> _children;

        /// <summary>
        /// Gets or sets Children.
        /// </summary>
        public IList<ITreeNode<T>> Children
        {
            get
            {
                return this._children;
            }

            set
            {
                // Detaches the old children before replacing, so they don't keep a stale parent.
                if (this._children != null && this._children.Count > 0)
                {
                    foreach (ITreeNode<T> child in this._children.ToList())
                    {
                        child.Parent = null;
                    }
                }

                this._children = value;

                // Value must not be null. Each child's Parent setter removes it from its old
                // parent's list and adds it here only if missing.
                foreach (ITreeNode<T> child in _children)
                {
                    child.Parent = this;
                }
            }
        }

        private ITreeNode<T> _parent;

        /// <summary>
        /// Gets or sets Parent.
        /// </summary>
        public ITreeNode<T> Parent
        {
            get
            {
                return this._parent;
            }

            set
            {
                // Removal from the old parent comes first, so a node sits in only one Children
                // list.
                if (this._parent != null)
                {
                    this._parent.Children.Remove(this);
                }

                this._parent = value;

                if (value != null)
                {
                    if (!value.Children.Contains(this))
                    {
                        value.Children.Add(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets Root node.
        /// </summary>
        public ITreeNode<T> Root
        {
            get { return this.GetRoot(); }
        }

        /// <summary>
        /// Gets a value indicating whether the node is the root node.
        /// </summary>
        public bool IsRoot
        {
            get { return this.Parent == null; }
        }

        /// <summary>
        /// Gets a value indicating whether the node is the last node.
        /// </summary>
        public bool IsLast
        {
            get { return this.Children.Count == 0; }
        }

        /// <summary>
        /// Constructor of Tree Node foe the Tree Node.
        /// </summary>
        /// <param name="value">Value of the Tree.</param>
        /// <param name="parent">Parent Node of the Tree.</param>
        /// <param name="children">Child Nodes of the Tree node.</param>
        public TreeNode(T value, TreeNode<T> parent, IEnumerable<TreeNode<T>> children)
        {
            // Children is still null here, so a non-null parent's Children list is what receives
            // this node.
            this.Value = value;
            this.Parent = parent;
            this.Children = new List<ITreeNode<T>>();

            if (children != null)
            {
                foreach (TreeNode<T> child in children)
                {
                    // The Parent setter detaches the child from any old parent and adds it here.
                    child.Parent = this;
                }
            }
        }

        /// <summary>
        /// Gets the root node.
        /// </summary>
        /// <returns>Root node of the tree.</returns>
        public ITreeNode<T> GetRoot()
        {
            if (this.IsRoot)
            {
                return this;
            }

            // Recurses up the tree; the depth grows with tree height.
            return this.Parent.GetRoot();
        }

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        /// <returns>Parent node of the tree.</returns>
        public ITreeNode<T> GetParent()
        {
            return this.Parent;
        }

        /// <summary>
        /// Gets the sibling nodes.
        /// </summary>
        /// <returns>List of Sibling of the node.</returns>
        public IList<ITreeNode<T>> GetSiblings()
        {
            // The sibling methods require a parent; calling them on the root fails.
            return this.Parent.Children;
        }

        /// <summary>
        /// Gets the first sibling node.
        /// </summary>
        /// <returns>First Sibling of the node.</returns>
        public ITreeNode<T> GetFirstSibling()
        {
            return this.Parent.Children.First();
        }

        /// <summary>
        /// Gets the last sibling node.
        /// </summary>
        /// <returns>Last Sibling of the node.</returns>
        public ITreeNode<T> GetLastSibling()
        {
            return this.Parent.Children.Last();
        }

        /// <summary>
        /// Gets the first child node.
        /// </summary>
        /// <returns>First Child of the node.</returns>
        public ITreeNode<T> GetFirstChild()
        {
            return this.Children.First();
        }

        /// <summary>
        /// Gets the last child node.
        /// </summary>
        /// <returns>Last Child of the node.</returns>
        public ITreeNode<T> GetLastChild()
        {
            return this.Children.Last();
        }

        /// <summary>
        /// Gets the child node at the specified position.
        /// </summary>
        /// <param name="i">Integer value representing the position.</param>
        /// <returns>Tree node at the specified position.</returns>
        public ITreeNode<T> GetChild(int i)
        {
            return this.Children[i];
        }

        /// <summary>
        /// Gets leaf nodes of the tree.
        /// </summary>
        /// <returns>List of Leaf nodes.</returns>
        public IList<ITreeNode<T>> GetLeaves()
        {
            List<ITreeNode<T>> list = new List<ITreeNode<T>>();

            // A node without children is its own single leaf.
            if (this.IsLast)
            {
                list.Add(this);
            }
            else
            {
                foreach (ITreeNode<T> child in this.Children)
                {
                    list.AddRange(child.GetLeaves());
                }
            }

            return list;
        }

        private int _count;

        /// <summary>
        /// Gets the count of the tree nodes.
        /// </summary>
        public int Count
        {
            // Recounts the whole subtree on every call, counting this node plus all descendants.
            // For example, a root with two leaf children gives 3.
            get
            {
                this._count = 1;
                for (int i = 0; i < this.Children.Count; i++)
                {
                    this._count += this.Children[i].Count;
                }

                return this._count;
            }
        }

        /// <summary>
        /// Gets the tree node at the specified position.
        /// </summary>
        /// <param name="i">Integer value of the position.</param>
        /// <returns>Returns the tree node at the specified position.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Index is out of range.</exception>
        public ITreeNode<T> this[int i]
        {
            get
            {
                if (i < 0)
                {
                    throw new ArgumentOutOfRangeException("The starting array index cannot be negative.");
                }

                if (i == 0)
                {
                    return this;
                }

                // Index follows pre-order over the subtree, with 0 as this node.
                return this.Nodes[i];
            }
        }

        /// <summary>
        /// Gets values in the node tree.
        /// </summary>
        public IList<T> Values
        {
            get
            {
                List<T> list = new List<T>();
                list.Add(this.Value);

                foreach (ITreeNode<T> child in this.Children)
                {
                    list.AddRange(child.Values);
                }

                return list;
            }
        }

        /// <summary>
        /// Gets the node in tree.
        /// </summary>
        public IList<ITreeNode<T>> Nodes
        {
            get
            {
                List<ITreeNode<T>> list = new List<ITreeNode<T>>();
                list.Add(this);

                foreach (ITreeNode<T> child in this.Children)
                {
                    list.AddRange(child.Nodes);
                }

                return list;
            }
        }

        /// <summary>
        /// Clear the children nodes.
        /// </summary>
        public void Clear()
        {
            foreach (ITreeNode<T> child in this.Children)
            {
                child.Clear();
            }

            this.Children.Clear();
        }

        /// <summary>
        /// Gets value indicating whether the node is readonly.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Add a node to the tree.
        /// </summary>
        /// <param name="item">Item to be added to node.</param>
        public void Add(T item)
        {
            // The new node is already added by its Parent setter, so the Contains check prevents a
            // duplicate.
            TreeNode<T> node = new TreeNode<T>(item, this, null);
            if (!this.Children.Contains(node))
            {
                this.Children.Add(node);
            }
        }

        /// <summary>
        /// Add node to the tree.
        /// </summary>
        /// <param name="item">Item to be added to node.</param>
        public void AddNode(ITreeNode<T> item)
        {
            item.Parent = this;
            if (!this.Children.Contains(item))
            {
                this.Children.Add(item);
            }
        }

        /// <summary>
        /// Checks whether the item is present in node.
        /// </summary>
        /// <param name="item">Item to be checked whether it belongs to node.</param>
        /// <returns>Returns true if the item is present in node, false otherwise.</returns>
        public bool Contains(T item)
        {
            bool found = false;
            // Checks children and descendants but not this node's own value.
            if (this.Children.FirstOrDefault(c => EqualityComparer<T>.Default.Equals(c.Value, item)) != null)
            {
                found = true;
            }
            else
            {
                foreach (ITreeNode<T> node in this.Children)
                {
                    found = node.Contains(item);
                    if (found)
                    {
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Copies a node to given location.
        /// </summary>
        /// <param name="array">Array instance of items.</param>
        /// <param name="arrayIndex">Node to be copied.</param>
        /// <exception cref="ArgumentNullException">Raised when array is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Raised when array index is negative.</exception>
        /// <exception cref="ArgumentException">Raised when array has no element.</exception>
        public void CopyTo(T[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("The array cannot be null.");
            }

            if (arrayIndex < 0)
            {
                throw new ArgumentOutOfRangeException("The starting array index cannot be negative.");
            }

            // Count includes this node, matching the enumerator, which yields this node's value
            // first.
            if (this.Count > array.Length - arrayIndex)
            {
                throw new ArgumentException("The destination array has fewer elements than the collection.");
            }

            foreach (T t in this)
            {
                array[arrayIndex] = t;
                arrayIndex++;
            }
        }

        /// <summary>
        /// Removes a node with the specified value.
        /// </summary>
        /// <param name="item">Value of item to be removed.</param>
        /// <returns>Returns true if the node was found and removed, false otherwise.</returns>
        public bool Remove(T item)
        {
            bool found = false;

            // When the item is a direct child, the first child with that value is removed;
            // otherwise each child is tried.
            ITreeNode<T> directChild = this.Children.FirstOrDefault(c => EqualityComparer<T>.Default.Equals(c.Value, item));
            if (directChild != null)
            {
                found = this.Children.Remove(directChild);
            }
            else
            {
                foreach (ITreeNode<T> child in this.Children)
                {
                    found = child.Remove(item);
                    if (found)
                    {
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Gets enumerator of the node.
        /// </summary>
        /// <returns>Enumerator to the node.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            return new TreeEnumerator<T>(this);
        }

        /// <summary>
        /// Gets enumerator of the node.
        /// </summary>
        /// <returns>Enumerator to the node.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new TreeEnumerator<T>(this);
        }

        /// <summary>
        /// Parent node.
        /// </summary>
        INode<T> INode<T>.Parent
        {
            get
            {
                return this.Parent;
            }

            set
            {
                // Only ITreeNode parents are accepted through the INode view.
                if (value is ITreeNode<T>)
                {
                    this.Parent = value as ITreeNode<T>;
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// List of children nodes.
        /// </summary>
        IList<INode<T>> INode<T>.Children
        {
            get
            {
                // Returns a copy, so adding to it does not change the tree.
                return this.Children.Cast<INode<T>>().ToList();
            }

            set
            {
                if (value != null && value.All(n => n is ITreeNode<T>))
                {
                    this.Children = value.Cast<ITreeNode<T>>().ToList();
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// List of nodes.
        /// </summary>
        IList<INode<T>> INode<T>.Nodes
        {
            get { return this.Nodes.Cast<INode<T>>().ToList(); }
        }

        /// <summary>
        /// Tree node at the specified position.
        /// </summary>
        /// <param name="i">Integer value.</param>
        /// <returns>Tree node at that specified position.</returns>
        INode<T> INode<T>.this[int i]
        {
            get { return this[i]; }
        }

        /// <summary>
        /// Add the node to the tree.
        /// </summary>
        /// <param name="item">Node to be added.</param>
        void INode<T>.AddNode(INode<T> item)
        {
            if (item is ITreeNode<T>)
            {
                this.AddNode(item as ITreeNode<T>);
            }
            else
            {
                throw new InvalidOperationException();
            }
        }
    }
}
