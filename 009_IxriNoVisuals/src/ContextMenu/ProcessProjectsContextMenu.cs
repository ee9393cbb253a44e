/*
 * Builds the context menu for process projects from a list of entries: a status confirmation entry
 * and an export entry that opens a nested submenu ending in a PDF export command.
 * GetContextMenuProcessProjects takes the entries from GetMenuEditItems and adds them to a new
 * menu. The same entries can also be requested on their own and placed into another menu.
 */
using IxriNo.DataWarehouse;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace IxriNo.Visuals.ContextMenu
{
    public class ProcessProjectsContextMenu
    {
        DataCollection _dataCollection;

        /// <summary>
        /// The constructor replaces these initial dictionaries with its arguments, so both
        /// properties hold exactly what the caller passed, null included.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection { get; private set; } = new Dictionary<string, RoutedCommand>();
        public Dictionary<string, System.Windows.Data.Binding> BindingCollection { get; private set; } = new Dictionary<string, System.Windows.Data.Binding>();

        public ProcessProjectsContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection, Dictionary<string, System.Windows.Data.Binding> bindingCollection)
        {
            _dataCollection = dataCollection;
            CommandCollection = commandCollection;
            BindingCollection = bindingCollection;
        }
        public System.Windows.Controls.ContextMenu GetContextMenuProcessProjects(IInputElement control)
        {
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();

            // Each call to GetMenuEditItems builds new MenuItem instances. A WPF element can have
            // only one logical parent, so items from one call should not be added to two menus.
            List<object> editMenuItems = GetMenuEditItems(control);
            for (int i = 0; i < editMenuItems.Count; i++)
            {
                cm.Items.Add(editMenuItems[i]);
            }

            return cm;
        }

        /// <summary>
        /// Reads the CommandSetLastStatusConfirmation and CommandExportOpenEquipmentPdf keys. The
        /// export entry and its middle entry take no command and only open their submenus.
        /// </summary>
        public List<object> GetMenuEditItems(IInputElement target)
        {
            System.Windows.Controls.MenuItem setLastStatusConfirmation = new System.Windows.Controls.MenuItem();
            setLastStatusConfirmation.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            setLastStatusConfirmation.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuSetLastStatusConfirmation");
            setLastStatusConfirmation.Command = CommandCollection["CommandSetLastStatusConfirmation"];
            setLastStatusConfirmation.CommandTarget = target;

            System.Windows.Controls.MenuItem exportItem = new System.Windows.Controls.MenuItem();
            exportItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            exportItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExport");
            exportItem.CommandTarget = target;

            System.Windows.Controls.MenuItem openEquipmentItem = new System.Windows.Controls.MenuItem();
            openEquipmentItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            openEquipmentItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuOpenEquipment");
            openEquipmentItem.CommandTarget = target;
            // Nesting is three levels deep: export contains open equipment, which contains the PDF
            // entry. Only the two top-level entries are returned, and the deeper ones reach the
            // menu through their parents.
            exportItem.Items.Add(openEquipmentItem);

            System.Windows.Controls.MenuItem openEquipmentPdf = new System.Windows.Controls.MenuItem();
            openEquipmentPdf.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            openEquipmentPdf.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuExportPdf");
            openEquipmentPdf.Command = CommandCollection["CommandExportOpenEquipmentPdf"];
            openEquipmentPdf.CommandTarget = target;
            openEquipmentItem.Items.Add(openEquipmentPdf);

            return new List<object> { setLastStatusConfirmation, exportItem };
        }
        public List<object> GetMenuCallItems(IInputElement target)
        {
            return new List<object> { };
        }
    }
}
