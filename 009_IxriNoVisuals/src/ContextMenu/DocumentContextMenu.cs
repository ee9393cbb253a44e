/*
 * Builds two context menus for document views: one for the documents sidebar with open and
 * download entries, and one for the documents tab with new, delete, view and download entries.
 * Both methods take header texts from the configuration's TranslationCollection and commands from
 * the dictionary given to the constructor, and point every item at the caller's target. Each call
 * returns a new ContextMenu with new items; none of them is set up with a restriction check or a
 * Foreground.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Controller;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.ContextMenu
{
    public class DocumentContextMenu
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Commands are only read with the indexer, so every key a method uses must be present, or
        /// KeyNotFoundException is thrown while the menu is built.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection;

        public DocumentContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }





        #region Contextmenu auf Dokumenten-Fenster
        /// <summary>
        /// Needs CommandOpenDocument and CommandDownloadDocument; the menu has exactly two items,
        /// open then download, with no separator or shortcut label.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuDocumentsSidebar(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();


            System.Windows.Controls.MenuItem menuItemOpenDocument = new System.Windows.Controls.MenuItem();
            menuItemOpenDocument.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuOpenDocument");
            menuItemOpenDocument.Command = _commandCollection["CommandOpenDocument"];
            menuItemOpenDocument.CommandTarget = target;

            System.Windows.Controls.MenuItem menuItemDownloadDocument = new System.Windows.Controls.MenuItem();
            menuItemDownloadDocument.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDownloadDocument");
            menuItemDownloadDocument.Command = _commandCollection["CommandDownloadDocument"];
            menuItemDownloadDocument.CommandTarget = target;

            contextMenu.Items.Add(menuItemOpenDocument);
            contextMenu.Items.Add(menuItemDownloadDocument);

            return contextMenu;
        }

        /// <summary>
        /// Needs CommandNewDocument, CommandDeleteDocument, CommandViewDocument and
        /// CommandDownloadDocument. Items go in the order new, delete, view, download, and only new
        /// and delete show a shortcut label.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuDocumentsTab(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();


            System.Windows.Controls.MenuItem menuItemNewDocument = new System.Windows.Controls.MenuItem();
            menuItemNewDocument.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewDocument");
            menuItemNewDocument.Command = _commandCollection["CommandNewDocument"];
            menuItemNewDocument.CommandTarget = target;
            // Display text only; with Ctrl as the Shortcut_Ctrl translation it reads Ctrl+N.
            menuItemNewDocument.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            System.Windows.Controls.MenuItem menuItemDeleteDocument = new System.Windows.Controls.MenuItem();
            menuItemDeleteDocument.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteDocument");
            menuItemDeleteDocument.Command = _commandCollection["CommandDeleteDocument"];
            menuItemDeleteDocument.CommandTarget = target;
            menuItemDeleteDocument.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            System.Windows.Controls.MenuItem menuItemViewDocument = new System.Windows.Controls.MenuItem();
            menuItemViewDocument.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuViewDocument");
            menuItemViewDocument.Command = _commandCollection["CommandViewDocument"];
            menuItemViewDocument.CommandTarget = target;

            // A separate instance from the sidebar's download item, though both use the same key
            // and command.
            System.Windows.Controls.MenuItem menuItemDownloadDocument = new System.Windows.Controls.MenuItem();
            menuItemDownloadDocument.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDownloadDocument");
            menuItemDownloadDocument.Command = _commandCollection["CommandDownloadDocument"];
            menuItemDownloadDocument.CommandTarget = target;


            contextMenu.Items.Add(menuItemNewDocument);
            contextMenu.Items.Add(menuItemDeleteDocument);
            contextMenu.Items.Add(menuItemViewDocument);
            contextMenu.Items.Add(menuItemDownloadDocument);

            return contextMenu;
        }
        #endregion

    }
}
