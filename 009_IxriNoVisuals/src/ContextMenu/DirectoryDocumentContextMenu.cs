/*
 * Builds the right-click menu for a directory documents tab from six fixed entries. Each entry
 * gets a translated header and a routed command taken by key from a shared command dictionary. The
 * constructor stores the data collection and the dictionary, and each call to
 * GetContextMenuDirectoryDocumentsTab creates a new menu bound to the given target.
 */
using IxriNo.DataWarehouse;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.ContextMenu
{
    /// <summary>
    /// Holds only the two references passed to the constructor and keeps no menu between calls, so
    /// every returned menu is independent of earlier ones.
    /// </summary>
    public class DirectoryDocumentContextMenu
    {
        DataCollection _dataCollection;
        /// <summary>
        /// The menu method reads six fixed keys from this dictionary, and its indexer throws
        /// KeyNotFoundException if any of them is absent, so the caller must register all six
        /// before building the menu.
        /// </summary>
        Dictionary<string, RoutedCommand> _commandCollection = null;

        public DirectoryDocumentContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }

        /// <summary>
        /// The target becomes each item's CommandTarget, so the routed commands are raised on that
        /// element rather than on whichever element has keyboard focus; none of these entries gets
        /// input gesture text or a foreground brush.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuDirectoryDocumentsTab(IInputElement target)
        {
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();

            System.Windows.Controls.MenuItem loadingListItem = new System.Windows.Controls.MenuItem();
            // Headers are read from the translation collection when the menu is built, so a menu
            // built earlier keeps its header text until it is built again.
            loadingListItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuRefreshPath");
            loadingListItem.Command = _commandCollection["CommandRefreshPath"];
            loadingListItem.CommandTarget = target;

            System.Windows.Controls.MenuItem newDirectoryDocuementItem = new System.Windows.Controls.MenuItem();
            newDirectoryDocuementItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewDirectoryDocument");
            newDirectoryDocuementItem.Command = _commandCollection["CommandNewDirectoryDocument"];
            newDirectoryDocuementItem.CommandTarget = target;

            System.Windows.Controls.MenuItem newFolder = new System.Windows.Controls.MenuItem();
            newFolder.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewFolder");
            newFolder.Command = _commandCollection["CommandNewFolder"];
            newFolder.CommandTarget = target;

            System.Windows.Controls.MenuItem openDocumentItem = new System.Windows.Controls.MenuItem();
            openDocumentItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuOpenDocument");
            openDocumentItem.Command = _commandCollection["CommandOpenDocument"];
            openDocumentItem.CommandTarget = target;

            System.Windows.Controls.MenuItem editDocumentItem = new System.Windows.Controls.MenuItem();
            editDocumentItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditDocument");
            editDocumentItem.Command = _commandCollection["CommandEditDocument"];
            editDocumentItem.CommandTarget = target;

            System.Windows.Controls.MenuItem deleteDocumentItem = new System.Windows.Controls.MenuItem();
            deleteDocumentItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteDocument");
            deleteDocumentItem.Command = _commandCollection["CommandDeleteDocument"];
            deleteDocumentItem.CommandTarget = target;

            // Items appear in the order they are added here, and every command lookup above runs
            // first, so a missing key throws before any item is added.
            cm.Items.Add(loadingListItem);
            cm.Items.Add(newDirectoryDocuementItem);
            cm.Items.Add(newFolder);
            cm.Items.Add(openDocumentItem);
            cm.Items.Add(editDocumentItem);
            cm.Items.Add(deleteDocumentItem);

            return cm;
        }
    }
}
