/*
 * Tree view whose item containers are ExtendedTreeViewItem instances. It forwards each container's
 * OnHierarchyMouseUp event as its own event, with the tree as sender, so a listener subscribes
 * once on the tree instead of on every item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources.ComboboxTreeview
{
    public class ExtendedTreeView
        : TreeView
    {
        #region Overriden methods

        /// <summary>
        /// WPF calls this for each item that needs a container, so returning the extended item
        /// wires every generated container to the forwarding handler.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return this.CreateExtendedTreeViewItem();
        }

        #endregion

        #region Auxiliary methods

        private ExtendedTreeViewItem CreateExtendedTreeViewItem()
        {
            var extendedTreeViewItem = ExtendedTreeViewItem.CreateItemWithBinding();

            extendedTreeViewItem.OnHierarchyMouseUp += new MouseEventHandler(this.OnChildItemMouseLeftButtonUp);

            return extendedTreeViewItem;
        }

        private void OnChildItemMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            // The null check skips raising when nobody has subscribed; invoking a null delegate
            // would throw.
            if (this.OnHierarchyMouseUp != null)
            {
                this.OnHierarchyMouseUp(this, e);
            }
        }

        #endregion

        #region Public events

        public event MouseEventHandler OnHierarchyMouseUp;

        #endregion
    }
}
