using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Static helpers that render article groups into WPF tree views and combo boxes. Both build
    /// the hierarchy from a flat list through CreateGroupTreeFromPlainGroupList.
    /// </summary>
    public static class BaseArticleGroupHierachyController
    {
        /// <summary>
        /// Set the indentation for the given level in the ComboBox
        /// </summary>
        private const string COMBOXINDENTATION = "   ";
    #region TreeView

        /// <summary>
        /// Generate the Left article group navigation in the given TreeView
        /// </summary>
        /// <param name="treeView">The treeview to be augmented by the groups</param>
        /// <param name="list">The list of group</param>
        public static void AugmentTreeViewHierachyFromGroups(this TreeView treeView, List<BaseArticleGroup> list, bool showArticleTypes = false)
        {
            // The flat list becomes a tree first, so items holds only the top-level nodes. Deeper
            // nodes are attached by the recursive call.
            List<TreeViewItem> items = CreateTreeViewItemFromGroups(BaseArticleGroupController.CreateGroupTreeFromPlainGroupList(list), showArticleTypes);

            // Clearing first means repeated calls replace the content instead of appending to it.
            treeView.Items.Clear();

            for (int i = 0; i < items.Count; i++)
            {
                treeView.Items.Add(items[i]);

                // Sort descriptions order the displayed view without reordering the group lists.
                // The paths go through DataContext because each item's DataContext is its group.
                // Order is ArticleType, then SortNumber, then Name as tie-breaker.
                items[i].Items.SortDescriptions.Clear();
                items[i].Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("DataContext.ArticleType", System.ComponentModel.ListSortDirection.Ascending));
                items[i].Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("DataContext.SortNumber", System.ComponentModel.ListSortDirection.Ascending));
                items[i].Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("DataContext.Name", System.ComponentModel.ListSortDirection.Ascending));
                items[i].Items.Refresh();
            }

            // Top-level items use the same three-key order as the nested levels.
            treeView.Items.SortDescriptions.Clear();
            treeView.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("DataContext.ArticleType", System.ComponentModel.ListSortDirection.Ascending));
            treeView.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("DataContext.SortNumber", System.ComponentModel.ListSortDirection.Ascending));
            treeView.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("DataContext.Name", System.ComponentModel.ListSortDirection.Ascending));
            treeView.Items.Refresh();
        }

        /// <summary>
        /// Generate a list of <see cref="TreeViewItem"/> from a list of article groups
        /// </summary>
        /// <param name="groups">The article groups</param>
        /// <returns>a list of <see cref="TreeViewItem"/></returns>
        public static List<TreeViewItem> CreateTreeViewItemFromGroups(List<BaseArticleGroup> groups, bool showArticleTypes = false)
        {
            List<TreeViewItem> items = new List<TreeViewItem>();

            for (int i = 0; i < groups.Count; i++)
            {
                TreeViewItem gridItem = CreateTreeViewItemForGroup(groups[i], showArticleTypes);
                items.Add(gridItem);

                // Sorting is set only on items with children, since leaf items have nothing to
                // order.
                if (groups[i].SubGroups.Count > 0)
                {
                    List<TreeViewItem> subitems = CreateTreeViewItemFromGroups(groups[i].SubGroups, showArticleTypes);

                    for (int j = 0; j < subitems.Count; j++)
                    {
                        gridItem.Items.Add(subitems[j]);
                    }

                    gridItem.Items.SortDescriptions.Clear();
                    gridItem.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("DataContext.ArticleType", System.ComponentModel.ListSortDirection.Ascending));
                    gridItem.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("DataContext.SortNumber", System.ComponentModel.ListSortDirection.Ascending));
                    gridItem.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("DataContext.Name", System.ComponentModel.ListSortDirection.Ascending));
                    gridItem.Items.Refresh();
                }
            }

            return items;
        }

        /// <summary>
        /// Generate a <see cref="TreeViewItem"/> from an article group
        /// </summary>
        public static TreeViewItem CreateTreeViewItemForGroup(BaseArticleGroup group, bool showArticleTypes = false)
        {
            // The article type's display name is appended only when requested and set, e.g. "Tools
            // (Service)". Uid carries the Hashcode so an item can be matched back to its group.
            // Every item starts expanded.
            return new TreeViewItem()
            {
                Header = showArticleTypes ? group.Name + (group.ArticleType != null ? " (" + group.ArticleType.DisplayName + ")" : "") : group.Name,
                DataContext = group,
                Uid = group.Hashcode,
                IsExpanded = true,
                Opacity = 1
            };
        }
        #endregion

        /// <summary>
        /// Returns the given groups plus all their ancestors, climbing one parent level per
        /// recursive call. AddUniqueRange keeps a parent shared by siblings only once. Example: [C]
        /// with C under B under A gives [C, B, A]. Recursion stops only when a level has no
        /// parents, so the parent chain must end.
        /// </summary>
        public static List<BaseArticleGroup> AugmentWithParents(this List<BaseArticleGroup> groups)
        {
            List<BaseArticleGroup> returnList = new List<BaseArticleGroup>();

            returnList.AddUniqueRange(groups);

            List<BaseArticleGroup> parents = groups.Where(g => g.Parent != null).Select(g => g.Parent).ToList();

            if (parents.Count() > 0)
                returnList.AddUniqueRange(AugmentWithParents(parents));

            return returnList;
        }

        #region ComboBox

        /// <summary>
        /// Generate the Article group list in the given ComboBox
        /// </summary>
        /// <param name="comboBox">The ComboBox to be augmented by the groups</param>
        /// <param name="groups">The article group list</param>
        /// <param name="useHashcode">Determines, if the Hashcode or the group object should be used in the comboox item DataContext</param>
        public static void AugmentHierachicalComboBoxByGroups(this ComboBox comboBox, List<BaseArticleGroup> groups, bool useHashcode = true, bool addEmptyItem = true)
        {
            //Remove all the items in the comboBox
            comboBox.Items.Clear();

            // Sorts the caller's list in place with BaseArticleGroup's own comparison, so the
            // caller sees the new order.
            groups.Sort();

            //The basic indentation level (Level == 0)
            if (addEmptyItem)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = string.Empty;
                comboBox.Items.Add(item);
            }

            List<BaseArticleGroup> baseList = BaseArticleGroupController.CreateGroupTreeFromPlainGroupList(groups);
            AugmentHierachicalComboBoxByGroups(comboBox, baseList, 0, useHashcode);
        }

        /// <summary>
        /// Select the given group
        /// </summary>
        /// <param name="comboBox">The ComboBox holding the groups</param>
        /// <param name="groupToSelect">The group to select</param>
        public static void SelectHierachicalComboBoxByGroup(ComboBox comboBox, BaseArticleGroup groupToSelect)
        {
            if (comboBox != null && comboBox.Items.Count > 0 && groupToSelect != null)
            {
                for (int i = 0; i < comboBox.Items.Count; i++)
                {
                    // Matches the DataContext's string form against the Hashcode. This only fits
                    // items filled with useHashcode = true.
                    if (((ComboBoxItem)comboBox.Items[i]).DataContext != null && string.Compare(Convert.ToString(((ComboBoxItem)comboBox.Items[i]).DataContext), groupToSelect.Hashcode) == 0)
                    {
                        comboBox.SelectedItem = comboBox.Items[i];
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Select the given group
        /// </summary>
        /// <param name="comboBox">The ComboBox holding the groups</param>
        /// <param name="groupToSelect">The group to select</param>
        public static void SelectComboBoxItemByGroup<T>(this ComboBox comboBox, T groupToSelect) where T : BaseArticleGroup
        {
            if (comboBox != null && comboBox.Items.Count > 0 && groupToSelect != null)
            {
                for (int i = 0; i < comboBox.Items.Count; i++)
                {
                    // Counterpart for combos filled with useHashcode = false. Items match by
                    // Hashcode, not by reference, so an equal group from another load still
                    // matches.
                    if (((ComboBoxItem)comboBox.Items[i]).DataContext != null && ((ComboBoxItem)comboBox.Items[i]).DataContext is BaseArticleGroup && string.Compare(((BaseArticleGroup)((ComboBoxItem)comboBox.Items[i]).DataContext).Hashcode, groupToSelect.Hashcode) == 0)
                    {
                        comboBox.SelectedItem = comboBox.Items[i];
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the selected group
        /// </summary>
        /// <param name="comboBox">The source comboBox</param>
        /// <param name="allGroups">A collection of groups to retrieve the selected group from</param>
        /// <returns>the selected group</returns>
        public static T GetSelectedGroup<T>(ComboBox comboBox, StorableDictionary<T> allGroups) where T : BaseArticleGroup
        {
            T selectedGroup = null;

            if (comboBox != null && comboBox.SelectedItem != null)
            {
                ComboBoxItem selected = comboBox.SelectedItem as ComboBoxItem;
                if (selected != null)
                {
                    // Only combos filled with useHashcode = true store a string here. For group
                    // objects the cast yields null and the method returns null.
                    string groupId = selected.DataContext as string;

                    if (groupId != null)
                    {
                        selectedGroup = allGroups[groupId];
                    }
                }
            }

            return selectedGroup;
        }

        /// <summary>
        /// Gets the selected group
        /// </summary>
        /// <param name="comboBox">The source comboBox</param>
        /// <returns>the selected group</returns>
        public static T GetSelectedGroup<T>(ComboBox comboBox) where T : BaseArticleGroup
        {
            T selectedGroup = null;

            if (comboBox != null && comboBox.SelectedItem != null)
            {
                ComboBoxItem selected = comboBox.SelectedItem as ComboBoxItem;
                if (selected != null)
                {
                    // Counterpart for useHashcode = false, where the DataContext holds the group
                    // itself.
                    T group = selected.DataContext as T;
                    if (group != null)
                    {
                        selectedGroup = group;
                    }
                }
            }

            return selectedGroup;
        }

        /// <summary>
        /// Generate a list of <see cref="ComboBoxItem"/> from a hierachical collection of groups (one level)
        /// </summary>
        /// <param name="comboBox">The target <see cref="ComboBox"/></param>
        /// <param name="groups">A hierachical collection of article groups</param>
        /// <param name="indentationLevel">The level currently processed</param>
        /// <param name="useHashcode">Determines, if the Hashcode or the group object should be used in the comboox item DataContext</param>
        private static void AugmentHierachicalComboBoxByGroups(ComboBox comboBox, List<BaseArticleGroup> groups, int indentationLevel, bool useHashcode)
        {
            // Each level adds three spaces, e.g. level 2 gives six spaces before the name.
            string indentation = string.Empty;

            // Build the indentation string
            for (int i = 0; i < indentationLevel; i++)
            {
                indentation += COMBOXINDENTATION;
            }

            // Each level is ordered by SortNumber, then Name. This order is independent of the
            // earlier groups.Sort(), and unlike the tree view it ignores ArticleType.
            List<BaseArticleGroup> sortedGroups = groups.OrderBy(sg => sg.SortNumber).ThenBy(sg=>sg.Name).ToList();
            for (int i = 0; i < sortedGroups.Count; i++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = string.Format("{0}{1}", indentation, sortedGroups[i].Name);

                if (useHashcode)
                {
                    item.DataContext = sortedGroups[i].Hashcode;
                }
                else
                {
                    item.DataContext = sortedGroups[i];
                }

                // The parent is added before recursing, so its subgroups follow it directly in the
                // flat list, depth-first.
                comboBox.Items.Add(item);

                if (sortedGroups[i].SubGroups.Count > 0)
                {
                    AugmentHierachicalComboBoxByGroups(comboBox, sortedGroups[i].SubGroups, indentationLevel + 1, useHashcode);
                }
            }
        }
        #endregion
    }
}
