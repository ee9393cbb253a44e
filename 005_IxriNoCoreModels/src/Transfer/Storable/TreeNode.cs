/*
 * Generic tree in which each node holds a value, and the Parent setter keeps a child's Parent and
 * its parent's Children list in step. Add, AddNode, the constructor and the Children setter all
 * attach nodes through that setter. Count, Values, Nodes, GetLeaves and the indexer are recomputed
 * recursively on every call, in depth-first pre-order. TreeEnumerator yields values in the same
 * order. The explicit INode members adapt to ITreeNode and reject other node types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.Core.Models.Transfer.Storable
{
    public class TreeNode<T> : ITreeNode<T>, INode<T>
    {
        private IList<ITreeNode<T>> _children;
        private ITreeNode<T> _parent;
        private int _count;

        /// <summary>
        /// Parent is set before this node's Children list exists, which works because the Parent
        /// setter only touches the parent's list.
        /// </summary>
        public TreeNode(T value, TreeNode<T> parent, IEnumerable<TreeNode<T>> children)
        {
            Value = value;
            Parent = parent;
            Children = new List<ITreeNode<T>>();
            if (children != null)
            {
                foreach (TreeNode<T> c in children)
                {
                    // The Parent setter detaches c from any old parent and adds it here once.
                    c.Parent = this;
                }
            }
        }

        public T Value { get; set; }

        public bool HasValue => Value != null;

        public IList<ITreeNode<T>> Children
        {
            get
            {
                return _children;
            }

            set
            {
                // A snapshot is iterated because setting n.Parent to null removes n from this same
                // list.
                if (_children != null && _children.Count > 0)
                {
                    foreach (ITreeNode<T> n in _children.ToList())
                    {
                        n.Parent = null;
                    }
                }

                // Each new child is detached from its previous parent; the Contains check in the
                // Parent setter keeps it from being added to the list twice.
                _children = value;
                foreach (ITreeNode<T> c in _children)
                {
                    c.Parent = this;
                }
            }
        }

        public ITreeNode<T> Parent
        {
            get
            {
                return _parent;
            }

            set
            {
                // The node leaves its old parent's list first, so setting null turns it into a
                // root.
                if (_parent != null)
                {
                    _parent.Children.Remove(this);
                }

                _parent = value;
                // This check avoids a duplicate entry when the node is already in the list, for
                // example during the Children setter.
                if (value != null && !value.Children.Contains(this))
                {
                    value.Children.Add(this);
                }
            }
        }

        public ITreeNode<T> Root
        {
            get { return GetRoot(); }
        }

        public bool IsRoot
        {
            get { return Parent == null; }
        }

        /// <summary>
        /// True when the node has no children, that is, when it is a leaf.
        /// </summary>
        public bool IsLast
        {
            get { return Children.Count == 0; }
        }

        /// <summary>
        /// Walks up one parent per call, so the recursion depth equals the node's depth.
        /// </summary>
        public ITreeNode<T> GetRoot()
        {
            if (IsRoot)
            {
                return this;
            }
            return Parent.GetRoot();
        }

        public ITreeNode<T> GetParent()
        {
            return Parent;
        }

        /// <summary>
        /// Returns the parent's own list, which includes this node; on a root, Parent is null and
        /// this throws NullReferenceException.
        /// </summary>
        public IList<ITreeNode<T>> GetSiblings()
        {
            return Parent.Children;
        }

        public ITreeNode<T> GetFirstSibling()
        {
            return Parent.Children.First();
        }

        public ITreeNode<T> GetLastSibling()
        {
            return Parent.Children.Last();
        }

        /// <summary>
        /// First and Last throw InvalidOperationException when there are no children.
        /// </summary>
        public ITreeNode<T> GetFirstChild()
        {
            return Children.First();
        }

        public ITreeNode<T> GetLastChild()
        {
            return Children.Last();
        }

        public ITreeNode<T> GetChild(int i)
        {
            return Children[i];
        }

        /// <summary>
        /// Leaves come back left to right; a node without children returns only itself.
        /// </summary>
        public IList<ITreeNode<T>> GetLeaves()
        {
            var result = new List<ITreeNode<T>>();
            if (IsLast)
            {
                result.Add(this);
            }
            else
            {
                foreach (ITreeNode<T> child in Children)
                {
                    result.AddRange(child.GetLeaves());
                }
            }

            return result;
        }

        /// <summary>
        /// Includes this node: a root with two childless children gives 1 + 1 + 1 = 3. _count is
        /// only scratch space for the recursive sum.
        /// </summary>
        public int Count
        {
            get
            {
                _count = 1;
                for (var i = 0; i < Children.Count; i++)
                {
                    _count += Children[i].Count;
                }

                return _count;
            }
        }

        /// <summary>
        /// Index 0 is this node; other indexes go into the pre-order Nodes list. For root A with
        /// children B (which has child D) and C, Nodes is A, B, D, C, so this[2] is D.
        /// </summary>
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

                return Nodes[i];
            }
        }

        /// <summary>
        /// Pre-order values, including this node's own value even when it is null.
        /// </summary>
        public IList<T> Values
        {
            get
            {
                var values = new List<T>();
                values.Add(Value);
                foreach (ITreeNode<T> child in Children)
                {
                    values.AddRange(child.Values);
                }

                return values;
            }
        }

        public IList<ITreeNode<T>> Nodes
        {
            get
            {
                var nodes = new List<ITreeNode<T>>();
                nodes.Add(this);
                foreach (ITreeNode<T> child in Children)
                {
                    nodes.AddRange(child.Nodes);
                }
                return nodes;
            }
        }

        /// <summary>
        /// Clears bottom up; List.Clear bypasses the Parent setter, so removed children still
        /// reference their old parent.
        /// </summary>
        public void Clear()
        {
            foreach (ITreeNode<T> c in Children)
            {
                c.Clear();
            }
            Children.Clear();
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(T item)
        {
            // The new node's constructor sets its Parent to this, which adds it to Children.
            new TreeNode<T>(item, this, null);
        }
        public void AddNode(ITreeNode<T> item)
        {
            // The Parent setter adds the item to Children when it is not there yet.
            item.Parent = this;
        }

        /// <summary>
        /// Checks descendants only, never this node's own value; direct children are searched
        /// before the recursion into each child in order.
        /// </summary>
        public bool Contains(T item)
        {
            var result = false;
            if (Children.FirstOrDefault(c => EqualityComparer<T>.Default.Equals(c.Value, item)) != null)
            {
                result = true;
            }
            else
            {
                foreach (ITreeNode<T> child in Children)
                {
                    result = child.Contains(item);
                    if (result)
                    {
                        break;
                    }
                }
            }

            return result;
        }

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
            if (Count > (array.Length - arrayIndex + 1))
            {
                throw new ArgumentException("The destination array has fewer elements than the collection.");
            }

            // Fills the array in the enumerator's pre-order.
            foreach (var item in this)
            {
                array[arrayIndex] = item;
                arrayIndex++;
            }
        }

        /// <summary>
        /// Removes the first match along with its whole subtree; a direct child wins over deeper
        /// matches, and the removed node keeps its Parent reference.
        /// </summary>
        public bool Remove(T item)
        {
            var result = false;
            var directChild = Children.FirstOrDefault(c => EqualityComparer<T>.Default.Equals(c.Value, item));
            if (directChild != null)
            {
                result = Children.Remove(directChild);
            }
            else
            {
                foreach (ITreeNode<T> child in Children)
                {
                    result = child.Remove(item);
                    if (result)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new TreeEnumerator<T>(this);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new TreeEnumerator<T>(this);
        }

        /// <summary>
        /// The explicit INode members accept only ITreeNode instances and throw
        /// InvalidOperationException otherwise.
        /// </summary>
        INode<T> INode<T>.Parent
        {
            get => Parent;
            set
            {
                if (value is ITreeNode<T>)
                {
                    Parent = value as ITreeNode<T>;
                    return;
                }
                throw new InvalidOperationException();
            }
        }

        IList<INode<T>> INode<T>.Children
        {
            // Returns a new list each time, so editing it does not change the tree.
            get => Children.Cast<INode<T>>().ToList();
            set
            {
                // The whole list is rejected before any change if it is null or holds any
                // non-ITreeNode element.
                if (value != null && value.All(n => n is ITreeNode<T>))
                {
                    Children = value.Cast<ITreeNode<T>>().ToList();
                    return;
                }
                throw new InvalidOperationException();
            }
        }

        IList<INode<T>> INode<T>.Nodes => Nodes.Cast<INode<T>>().ToList();
        INode<T> INode<T>.this[int i] => this[i];

        void INode<T>.AddNode(INode<T> item)
        {
            if (item is ITreeNode<T>)
            {
                AddNode(item as ITreeNode<T>);
                return;
            }
            throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Enumerates node values in pre-order: the first step yields the root's value, then each
    /// child's own enumerator is drained in turn. For A with children B (child D) and C, Count is 4
    /// and the steps give A, B, D, then B's enumerator runs out and C's starts, giving C.
    /// </summary>
    public class TreeEnumerator<T> : IEnumerator<T>
    {
        private TreeNode<T> _collection;
        private int curIndex;
        private int curChild;
        private IEnumerator<T> childEnumerator;
        private T curItem;

        public TreeEnumerator(TreeNode<T> collection)
        {
            _collection = collection;
            curIndex = -1;
            curChild = -1;
            curItem = default(T);
        }

        public bool MoveNext()
        {
            // Count is recomputed on every step, and it bounds the number of values yielded.
            if (++curIndex >= _collection.Count)
            {
                return false;
            }

            if (curIndex == 0)
            {
                curItem = _collection[curIndex].Value;
            }
            else if ((childEnumerator != null) && childEnumerator.MoveNext())
            {
                curItem = childEnumerator.Current;
            }
            else if ((childEnumerator == null) || !childEnumerator.MoveNext())
            {
                // Moves to the next child once the current child's enumerator is exhausted, or on
                // the first step after the root.
                childEnumerator = _collection.GetChild(++curChild).GetEnumerator();
                if (childEnumerator.MoveNext())
                {
                    curItem = childEnumerator.Current;
                }
            }

            return true;
        }

        public void Reset()
        {
            curIndex = -1;
            curChild = -1;
            childEnumerator = null;
        }

        public T Current => curItem;
        object IEnumerator.Current => Current;

        public void Dispose()
        {

        }
    }
}
