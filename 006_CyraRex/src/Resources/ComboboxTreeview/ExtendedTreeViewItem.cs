using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace CyraRex.Resources.ComboboxTreeview
{
    public class ExtendedTreeViewItem
        : TreeViewItem
    {
        #region Public methods

        /// <summary>
        /// Creates an item whose expansion and selection follow the IsExpanded and IsSelected
        /// properties of the item it shows.
        /// </summary>
        public static ExtendedTreeViewItem CreateItemWithBinding()
        {
            var extendedTreeViewItem = new ExtendedTreeViewItem();

            extendedTreeViewItem.SetBinding(TreeViewItem.IsExpandedProperty, new Binding("IsExpanded") { Mode = BindingMode.TwoWay });
            extendedTreeViewItem.SetBinding(TreeViewItem.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay });

            return extendedTreeViewItem;
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// Child containers are ExtendedTreeViewItems too; their mouse-up is forwarded, so the
        /// subscription of the tree on its top items covers the whole hierarchy.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            var extendedTreeViewItem = CreateItemWithBinding();

            extendedTreeViewItem.OnHierarchyMouseUp += new MouseEventHandler(this.OnChildItemMouseLeftButtonUp);

            return extendedTreeViewItem;
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ExtendedTreeViewItem;
        }

        /// <summary>
        /// The mouse-up bubbles through every item above the clicked one; only the clicked item
        /// raises the event, the items above it forward it.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (FindItem(e.OriginalSource as DependencyObject) == this && this.OnHierarchyMouseUp != null)
            {
                this.OnHierarchyMouseUp(this, e);
            }
        }

        #endregion

        #region Auxiliary methods

        private static ExtendedTreeViewItem FindItem(DependencyObject element)
        {
            while (element != null && !(element is ExtendedTreeViewItem))
            {
                element = element is Visual || element is Visual3D ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }

            return element as ExtendedTreeViewItem;
        }

        private void OnChildItemMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (this.OnHierarchyMouseUp != null)
            {
                this.OnHierarchyMouseUp(sender, e);
            }
        }

        #endregion

        #region Public events

        public event MouseEventHandler OnHierarchyMouseUp;

        #endregion
    }
}
