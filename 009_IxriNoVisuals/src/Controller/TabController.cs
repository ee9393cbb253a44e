/*
 * Helpers that work on the visible TabItems of a TabControl, giving positions as indexes into its
 * full Items collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace IxriNo.Visuals.Controller
{
   public static class TabController
    {
        public static int GetFirstPossibleIndex(TabControl tabControl)
        {
            // Min, and Max in GetLastPossibleIndex, throw InvalidOperationException when no tab is
            // visible.
            return GetVisibleTabs(tabControl).Min(t => tabControl.Items.IndexOf(t));
        }
        public static IEnumerable<TabItem> GetVisibleTabs(TabControl tabControl)
        {
            // Only TabItem entries count; data items and collapsed or hidden tabs are left out.
            return tabControl.Items.OfType<TabItem>().Where(i => i.Visibility == Visibility.Visible);
        }
        public static int GetVisibleTabCount(TabControl tabControl)
        {
            return GetVisibleTabs(tabControl).Count();
        }
        public static int GetLastPossibleIndex(TabControl tabControl)
        {
            return GetVisibleTabs(tabControl).Max(t => tabControl.Items.IndexOf(t));
        }
    }
}
