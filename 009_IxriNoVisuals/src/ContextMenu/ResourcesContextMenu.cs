/*
 * Builds a resource context menu with up to four entries (new, edit, duplicate, remove), always in
 * that order. Each entry is created only when its command key exists in the supplied dictionary,
 * so a caller can offer any subset. With none of the keys present, the menu is empty. Labels and
 * displayed shortcut texts come from the translation collection, and every entry raises its
 * command on the given target element.
 */
using IxriNo.DataWarehouse;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

namespace IxriNo.Visuals.ContextMenu
{
    public class ResourcesContextMenu
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Only the keys CommandNew, CommandEdit, CommandDuplicate and CommandRemove are consulted;
        /// other entries are ignored.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection;

        public ResourcesContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }

        /// <summary>
        /// Gets the context menu for the resources
        /// </summary>
        /// <returns>The context menu</returns>
        public System.Windows.Controls.ContextMenu GetContextMenu(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            var itemCollectionEdit = GetMenuItems(target);

            // Items are copied one by one in the fixed order produced by GetMenuItems.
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
        public List<object> GetMenuItems(IInputElement target)
        {
            List<object> listItems = new List<object>();

            // The ContainsKey guard keeps the indexer from throwing when a caller omits this
            // command.
            if (_commandCollection.ContainsKey("CommandNew"))
            {
                MenuItem menuItemNew = new MenuItem();
                menuItemNew.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));

                menuItemNew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation(
                    "ContextMenuNew");
                menuItemNew.Command = _commandCollection["CommandNew"];
                // The command is raised on the given target element rather than on the focused
                // one.
                menuItemNew.CommandTarget = target;
                listItems.Add(menuItemNew);
                // Setting the text after the item has been added still takes effect, because the
                // list holds the same MenuItem instance.
                menuItemNew.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";
            }

            if (_commandCollection.ContainsKey("CommandEdit"))
            {
                MenuItem menuItemEdit = new MenuItem();

                menuItemEdit.Foreground = new SolidColorBrush(
                    Color.FromRgb(0, 0, 0));

                menuItemEdit.Header
                  = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEdit");
                menuItemEdit.Command = _commandCollection["CommandEdit"];
                menuItemEdit.CommandTarget = target;
                listItems.Add(menuItemEdit);
                menuItemEdit.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";
            }

            // Appears only if the caller registered a duplicate command.
            if (_commandCollection.ContainsKey("CommandDuplicate"))
            {
                MenuItem menuItemCopy = new MenuItem();

                menuItemCopy.Foreground = new SolidColorBrush(
                    Color.FromRgb(0, 0, 0));

                menuItemCopy.Header
                  = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCopy");
                menuItemCopy.Command = _commandCollection["CommandDuplicate"];
                menuItemCopy.CommandTarget = target;
                listItems.Add(menuItemCopy);
                menuItemCopy.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D";
            }

            if (_commandCollection.ContainsKey("CommandRemove"))
            {
                MenuItem menuItemDelete = new MenuItem();

                menuItemDelete.Foreground = new SolidColorBrush(
                    Color.FromRgb(0, 0, 0));

                menuItemDelete.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation(
                    "ContextMenuDelete");
                menuItemDelete.Command = _commandCollection["CommandRemove"];
                menuItemDelete.CommandTarget = target;
                listItems.Add(menuItemDelete);
                // Unlike the other entries, the shortcut text here is the translated Del key
                // alone, with no Ctrl prefix.
                menuItemDelete.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");
            }

            // The list may hold from zero to four items, depending on which keys were present.
            return listItems;
        }
    }
}
