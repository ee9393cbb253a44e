/*
 * Builds the WPF context menu for expenditures with three fixed items: new, edit and delete. Each
 * item gets its routed command by name from the shared command dictionary and sends it to the
 * element passed in. Headers and shortcut labels come from the configuration's translation
 * collection, so the menu text follows whatever language that collection serves.
 */
using IxriNo.DataWarehouse;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.ContextMenu
{
    public class ExpendituresContextMenu
    {
        private DataCollection _dataCollection;
        private Dictionary<string, RoutedCommand> _commandCollection;

        public ExpendituresContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }

        /// <summary>
        /// A new menu is built on every call and nothing is cached. A missing key in the command
        /// dictionary makes the Dictionary indexer throw KeyNotFoundException, so all three command
        /// names must be registered before the first call.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenu(System.Windows.IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            MenuItem mi1 = new MenuItem();
            mi1.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNew");
            mi1.Command = _commandCollection["CommandNewExpenditure"];
            mi1.CommandTarget = target;
            // InputGestureText only displays the translated Ctrl label plus the key; it does not
            // bind the key itself.
            mi1.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem mi2 = new MenuItem();
            mi2.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEdit");
            mi2.Command = _commandCollection["CommandEditExpenditure"];
            mi2.CommandTarget = target;
            mi2.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem mi3 = new MenuItem();
            mi3.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDelete");
            mi3.Command = _commandCollection["CommandDeleteExpenditure"];
            mi3.CommandTarget = target;
            mi3.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            contextMenu.Items.Add(mi1);
            contextMenu.Items.Add(mi2);
            contextMenu.Items.Add(mi3);

            return contextMenu;
        }

    }
}
