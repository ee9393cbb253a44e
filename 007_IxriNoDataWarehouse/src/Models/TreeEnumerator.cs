namespace IxriNo.DataWarehouse.Models
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Enumerator for the Tree.
    /// </summary>
    /// <remarks>This is not thread-safe
    /// .<typeparam name="T">Type of the tree items.</typeparam>
    public class TreeEnumerator<T> : IEnumerator<T>
    {
        /// <summary>
        /// Walks pre-order: the node's own value, then each child's subtree through a nested
        /// enumerator.
        /// </summary>
        private TreeNode<T> _collection;
        private int curIndex;
        private int curChild;
        private T curItem;

        /// <summary>
        /// Tenumerator for the Tree TNode.
        /// </summary>
        /// <param name="collection">Type of tree.</param>
        public TreeEnumerator(TreeNode<T> collection)
        {
            this._collection = collection;
            this.curIndex = -1;
            this.curChild = -1;
            this.curItem = default(T);
        }

        /// <summary>
        /// Move to next element in the node.
        /// </summary>
        /// <returns>Returns true if the cunsor moves next, false otherwise.</returns>
        public bool MoveNext()
        {
            // Avoids going beyond the end of the collection.
            if (++this.curIndex >= this._collection.Count)
            {
                return false;
            }

            // Set current box to next item in collection.
            if (this.curIndex == 0)
            {
                // Index 0 is the node itself.
                this.curItem = this._collection[this.curIndex].Value;
            }
            else if (this.childEnumerator != null && this.childEnumerator.MoveNext())
            {
                this.curItem = this.childEnumerator.Current;
            }
            else if (this.childEnumerator == null || !this.childEnumerator.MoveNext())
            {
                this.childEnumerator = this._collection.GetChild(++this.curChild).GetEnumerator();

                // Handle first element of the child.
                if (this.childEnumerator.MoveNext())
                {
                    this.curItem = this.childEnumerator.Current;
                }
            }

            return true;
        }

        /// <summary>
        /// Reset the enumerator and nodes to start.
        /// </summary>
        public void Reset()
        {
            // curItem is not cleared, so Current keeps its last value until MoveNext.
            this.curIndex = -1;
            this.curChild = -1;
            this.childEnumerator = null;
        }

        /// <summary>
        /// Current node in the tree.
        /// </summary>
        public T Current
        {
            get { return this.curItem; }
        }

        private IEnumerator<T> childEnumerator;

        /// <summary>
        /// Current node in the tree in object form.
        /// </summary>
        object IEnumerator.Current
        {
            get { return this.Current; }
        }

        /// <summary>
        /// Disposes the current tree object.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
