/*
 * Builds two context menus for notices: one for a sidebar with a single open entry, and one for a
 * tab with new, edit and delete entries. Both read translated headers and routed commands by key
 * from the data collection and dictionary stored by the constructor. Each call returns a new menu
 * bound to the given target.
 */
using IxriNo.DataWarehouse;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.ContextMenu
{
    public class NoticesContextMenu
    {
        DataCollection _dataCollection;

        Dictionary<string, RoutedCommand> _commandCollection = null;

        public NoticesContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }

        /// <summary>
        /// Needs only the CommandOpenNotice key, and its single entry carries no shortcut text.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuNoticesSidebar(IInputElement target)
        {
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();

            System.Windows.Controls.MenuItem openResourcesItem = new System.Windows.Controls.MenuItem();
            openResourcesItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuOpenNotice");
            openResourcesItem.Command = _commandCollection["CommandOpenNotice"];
            openResourcesItem.CommandTarget = target;

            cm.Items.Add(openResourcesItem);

            return cm;
        }

        /// <summary>
        /// Requires CommandNewNotice, CommandEditNotice and CommandDeleteNotice; a missing key
        /// throws KeyNotFoundException before the menu is returned.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuNoticesTab(IInputElement target)
        {
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();

            System.Windows.Controls.MenuItem newNoticeItem = new System.Windows.Controls.MenuItem();
            newNoticeItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewNotice");
            newNoticeItem.Command = _commandCollection["CommandNewNotice"];
            newNoticeItem.CommandTarget = target;
            // The shortcut label is the translated Ctrl word plus a fixed suffix, so if
            // Shortcut_Ctrl translates to Ctrl this reads Ctrl+N. It only labels the item and
            // binds no key.
            newNoticeItem.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            System.Windows.Controls.MenuItem editNoticeItem = new System.Windows.Controls.MenuItem();
            editNoticeItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditNotice");
            editNoticeItem.Command = _commandCollection["CommandEditNotice"];
            editNoticeItem.CommandTarget = target;
            editNoticeItem.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            System.Windows.Controls.MenuItem deleteNoticeItem = new System.Windows.Controls.MenuItem();
            deleteNoticeItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteNotice");
            deleteNoticeItem.Command = _commandCollection["CommandDeleteNotice"];
            deleteNoticeItem.CommandTarget = target;
            // Unlike the two entries above, the delete label is the translated Del text alone,
            // with no Ctrl prefix.
            deleteNoticeItem.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            // Entries appear in the order new, edit, delete.
            cm.Items.Add(newNoticeItem);
            cm.Items.Add(editNoticeItem);
            cm.Items.Add(deleteNoticeItem);

            return cm;
        }
    }
}
