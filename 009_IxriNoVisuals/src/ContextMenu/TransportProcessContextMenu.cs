/*
 * Builds three context menus for transport views, covering processes, shipments and packages. Each
 * method creates fresh items with a black foreground, a translated header and a routed command
 * looked up by key in the dictionary stored by the constructor. Every item is bound to the given
 * control as its command target. The key sets differ per menu, so the dictionary passed in must
 * hold the keys for whichever menus are built from it.
 */
using IxriNo.DataWarehouse;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IxriNo.Visuals.ContextMenu
{
    /// <summary>
    /// Keeps no menus; the two fields are set once in the constructor and read by every builder.
    /// </summary>
    public class TransportProcessContextMenu
    {
        DataCollection _dataCollection;

        /// <summary>
        /// All three builders index this dictionary directly, so a missing key throws
        /// KeyNotFoundException instead of leaving the entry out, unlike ModularContextMenu, which
        /// tests its keys first.
        /// </summary>
        Dictionary<string, RoutedCommand> _commandCollection = null;

        public TransportProcessContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }

        /// <summary>
        /// Reads CommandAddProcess, CommandEditProcess and CommandRemoveProcess. The headers reuse
        /// the generic new, edit and delete translations, so only the commands set these entries
        /// apart from the same-looking entries of other menus.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuTransportProcessProcesses(IInputElement control)
        {
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();

            System.Windows.Controls.MenuItem addMenuItem = new System.Windows.Controls.MenuItem();
            addMenuItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            addMenuItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNew");
            addMenuItem.Command = _commandCollection["CommandAddProcess"];
            // Setting CommandTarget makes the routed command start at this control rather than at
            // the focused element, so its CanExecute and Executed handlers must be reachable from
            // this control upward.
            addMenuItem.CommandTarget = control;

            System.Windows.Controls.MenuItem editMenuItem = new System.Windows.Controls.MenuItem();
            editMenuItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editMenuItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEdit");
            editMenuItem.Command = _commandCollection["CommandEditProcess"];
            editMenuItem.CommandTarget = control;

            System.Windows.Controls.MenuItem deleteMenuItem = new System.Windows.Controls.MenuItem();
            deleteMenuItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteMenuItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDelete");
            deleteMenuItem.Command = _commandCollection["CommandRemoveProcess"];
            deleteMenuItem.CommandTarget = control;

            // Menu order is new, edit, delete, and none of the entries shows shortcut text.
            cm.Items.Add(addMenuItem);
            cm.Items.Add(editMenuItem);
            cm.Items.Add(deleteMenuItem);

            return cm;
        }

        /// <summary>
        /// Reads four keys: CommandAddShipment, CommandEditShipmentGeneral,
        /// CommandEditShipmentContent and CommandDeleteShipment. Every lookup runs before any item
        /// is added, so all four must be present for the menu to be built.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuTransportShipments(IInputElement control)
        {
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();

            System.Windows.Controls.MenuItem addMenuItem = new System.Windows.Controls.MenuItem();
            addMenuItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            addMenuItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNew");
            addMenuItem.Command = _commandCollection["CommandAddShipment"];
            addMenuItem.CommandTarget = control;

            System.Windows.Controls.MenuItem shipmentGeneralItem = new System.Windows.Controls.MenuItem();
            shipmentGeneralItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            shipmentGeneralItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditGeneral");
            shipmentGeneralItem.Command = _commandCollection["CommandEditShipmentGeneral"];
            shipmentGeneralItem.CommandTarget = control;

            System.Windows.Controls.MenuItem editContentMenuItem = new System.Windows.Controls.MenuItem();
            editContentMenuItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editContentMenuItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditContent");
            editContentMenuItem.Command = _commandCollection["CommandEditShipmentContent"];
            editContentMenuItem.CommandTarget = control;

            System.Windows.Controls.MenuItem deleteMenuItem = new System.Windows.Controls.MenuItem();
            deleteMenuItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteMenuItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDelete");
            deleteMenuItem.Command = _commandCollection["CommandDeleteShipment"];
            deleteMenuItem.CommandTarget = control;

            // The resulting menu holds three entries, in the order new, edit content, delete.
            cm.Items.Add(addMenuItem);
            cm.Items.Add(editContentMenuItem);
            cm.Items.Add(deleteMenuItem);

            return cm;
        }

        /// <summary>
        /// Uses the generic keys CommandAdd, CommandEdit and CommandDelete plus two print keys, so
        /// the dictionary given to this instance decides what the generic names do in the packages
        /// menu.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuTransportPackages(IInputElement control)
        {
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();

            System.Windows.Controls.MenuItem addMenuItem = new System.Windows.Controls.MenuItem();
            addMenuItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            addMenuItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNew");
            addMenuItem.Command = _commandCollection["CommandAdd"];
            addMenuItem.CommandTarget = control;

            System.Windows.Controls.MenuItem editMenuItem = new System.Windows.Controls.MenuItem();
            editMenuItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            editMenuItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEdit");
            editMenuItem.Command = _commandCollection["CommandEdit"];
            editMenuItem.CommandTarget = control;

            System.Windows.Controls.MenuItem deleteMenuItem = new System.Windows.Controls.MenuItem();
            deleteMenuItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            deleteMenuItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDelete");
            deleteMenuItem.Command = _commandCollection["CommandDelete"];
            deleteMenuItem.CommandTarget = control;

            // The two print entries take the same control as target as the add, edit and delete
            // entries, so their handlers see the same element.
            System.Windows.Controls.MenuItem printLabelMenuItem = new System.Windows.Controls.MenuItem();
            printLabelMenuItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            printLabelMenuItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuPrintLabel");
            printLabelMenuItem.Command = _commandCollection["CommandPrintLabel"];
            printLabelMenuItem.CommandTarget = control;

            System.Windows.Controls.MenuItem printPackingListMenuItem = new System.Windows.Controls.MenuItem();
            printPackingListMenuItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            printPackingListMenuItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuPrintPackingList");
            printPackingListMenuItem.Command = _commandCollection["CommandPrintPackingList"];
            printPackingListMenuItem.CommandTarget = control;

            // Five entries result, in the order new, edit, delete, print label, print packing
            // list.
            cm.Items.Add(addMenuItem);
            cm.Items.Add(editMenuItem);
            cm.Items.Add(deleteMenuItem);
            cm.Items.Add(printLabelMenuItem);
            cm.Items.Add(printPackingListMenuItem);

            return cm;
        }
    }
}
