/*
 * Builds dashboard context menus from routed commands, looked up by name, and from the translation
 * collection in the data collection. GetContextMenuSupplier returns a one-item menu whose entry
 * runs the "Remove" command and shows the translated "Del" text as its shortcut hint.
 */
using IxriNo.DataWarehouse;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.ContextMenu
{
    public class DashboardContextMenu
    {
        private DataCollection _dataCollection;
        private Dictionary<string, RoutedCommand> _commandCollection;

        public DashboardContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }

        /// <summary>
        /// Returns a new menu on each call. The "Remove" entry has no CommandTarget, so the routed
        /// command starts at the element with keyboard focus.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuSupplier(IList selectedItems)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            MenuItem removeMenuItem = new MenuItem();
            removeMenuItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuRemoveSupplier");
            removeMenuItem.Command = _commandCollection["Remove"];
            // InputGestureText only displays the text next to the header and does not register a
            // key binding.
            removeMenuItem.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");
            contextMenu.Items.Add(removeMenuItem);
            return contextMenu;
        }

        /// <summary>
        /// Passing null as both parameter and target makes the RoutedCommand route from the element
        /// that currently has keyboard focus.
        /// </summary>
        void openEventInManagementMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this._commandCollection["OpenItemInEventManagement"].Execute(null, null);
        }
    }
}
