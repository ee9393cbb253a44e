/*
 * Builds a context menu for a project with two command entries separated by a divider, labelled
 * through the translation collection. Commands are looked up by the keys CommandSave and
 * CommandNewProject, so both must be present in the dictionary or the indexer throws. Each entry
 * is bound to the given target element.
 */
using IxriNo.DataWarehouse;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows;

namespace IxriNo.Visuals.ContextMenu
{
    public class ProjectContextMenu
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Routed commands keyed by name; the keys read below must exist here.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection;

        public ProjectContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }

        /// <summary>
        /// Gets the context menu for the projects
        /// </summary>
        /// <returns>The context menu</returns>
        public System.Windows.Controls.ContextMenu GetContextMenuProject(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            var itemCollectionEdit = GetMenuEditItems(target);

            // Items are copied in list order, so the menu shows them as GetMenuEditItems arranges
            // them.
            for (int i = 0; i < itemCollectionEdit.Count; i++)
            {
                contextMenu.Items.Add(itemCollectionEdit[i]);
            }
            return contextMenu;
        }

        /// <summary>
        /// Gets the menu items for the context menu
        /// </summary>
        /// <returns>List containing the menu items</returns>
        public List<object> GetMenuEditItems(IInputElement target)
        {
            List<object> listItems = new List<object>();
            MenuItem menuItemSave = new MenuItem();
            MenuItem menuItemSaveAs = new MenuItem();

            menuItemSave.Foreground = new SolidColorBrush(
                Color.FromRgb(0, 0, 0));
            // The label comes from the translation key ContextMenuSelect, not from the command
            // itself.
            menuItemSave.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSelect");
            menuItemSave.Command = _commandCollection["CommandSave"];
            // Setting CommandTarget raises the command on the given element rather than on
            // whichever element holds keyboard focus.
            menuItemSave.CommandTarget = target;
            // InputGestureText only displays the shortcut text. It does not register a key
            // binding.
            menuItemSave.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+S";

            menuItemSaveAs.Foreground = new SolidColorBrush(
                Color.FromRgb(0, 0, 0));
            menuItemSaveAs.Header
              = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewProject2");
            menuItemSaveAs.Command = _commandCollection["CommandNewProject"];
            menuItemSaveAs.CommandTarget = target;

            listItems.Add(menuItemSave);
            // The resulting order is the save entry, a separator, and the new-project entry.
            listItems.Add(
                new System.Windows.Controls.Separator());
            listItems.Add(menuItemSaveAs);
            return listItems;
        }
    }
}
