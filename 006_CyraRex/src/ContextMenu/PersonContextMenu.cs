/*
 * Builds a WPF context menu for person records: a save entry, a separator, then entries to create
 * a customer, supplier or crew person. Each entry gets its header from the translation collection
 * of the stored DataCollection and its command from the name-keyed command dictionary, routed to
 * the given target. GetContextMenuPerson wraps the list built by GetMenuEditItems in a
 * ContextMenu.
 */
using IxriNo.DataWarehouse;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CyraRex.ContextMenu
{
    public class PersonContextMenu
    {

        private DataCollection _dataCollection;
        /// <summary>
        /// Looked up by the keys CommandSave, CommandNewCustomer, CommandNewSupplier and
        /// CommandNewCrew; if any key is absent, the dictionary indexer throws KeyNotFoundException
        /// while the menu is being built.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection;

        public PersonContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }

        public System.Windows.Controls.ContextMenu GetContextMenuPerson(IInputElement target)
        {
            //Hier wird das Kontextmenu aufgebaut - im Prinzip wird nur eine Liste mit den Einträgen erstellt, mit den Commandos mit denen die jeweiligen Aktionen aufgerufen werden.
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();

            List<object> assignmentContextMenuItems = GetMenuEditItems(target);
            // Items are added in list order, so the order set in GetMenuEditItems is the order
            // shown in the menu.
            for (int i = 0; i < assignmentContextMenuItems.Count; i++)
            {
                cm.Items.Add(assignmentContextMenuItems[i]);

            }
            return cm;
        }

        public List<object> GetMenuEditItems(IInputElement target)
        {
            List<object> result = new List<object>();

            MenuItem sep = new MenuItem();
            sep.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            sep.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSelect");
            sep.Command = _commandCollection["CommandSave"];
            // Setting CommandTarget raises the routed command on the given target instead of on
            // the element that has keyboard focus.
            sep.CommandTarget = target;
            // InputGestureText only displays the shortcut next to the header; it does not bind the
            // key combination.
            sep.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+S";
          
            MenuItem newCust = new MenuItem();
            newCust.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            newCust.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewPersonCustomer");
            newCust.Command = _commandCollection["CommandNewCustomer"];
            newCust.CommandTarget = target;

            MenuItem newSup = new MenuItem();
            newSup.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            newSup.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewPersonSupplier");
            newSup.Command = _commandCollection["CommandNewSupplier"];
            newSup.CommandTarget = target;

            MenuItem newCrew = new MenuItem();
            newCrew.Foreground = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            newCrew.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewPersonCrew");
            newCrew.Command = _commandCollection["CommandNewCrew"];
            newCrew.CommandTarget = target;

            // Save comes first, then a separator, then the three entries that create a new person.
            result.Add(sep);
            result.Add(new Separator());
            result.Add(newCust);
            result.Add(newSup);
            result.Add(newCrew);


            return result;
        }

    }
}
