/*
 * Builds two WPF context menus for images: a short one for a sidebar with view and download items,
 * and a longer one for an image tab that adds new, edit and delete. Every item takes its routed
 * command by name from the shared dictionary, sends it to the given input element through
 * CommandTarget, and gets its header from the translation collection. Menus are rebuilt on each
 * call and no user rights are checked. Items start enabled unless a command's CanExecute reports
 * otherwise.
 */
using IxriNo.DataWarehouse;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.ContextMenu
{
    public class ImageContextMenu
    {
        private DataCollection _dataCollection;
        private Dictionary<string, RoutedCommand> _commandCollection;

        public ImageContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }

        /// <summary>
        /// Two items: view, bound to CommandOpenImage, and download. A missing command name makes
        /// the Dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuImageSidebar(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            MenuItem mi1 = new MenuItem();
            mi1.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuViewImage");
            mi1.Command = _commandCollection["CommandOpenImage"];
            mi1.CommandTarget = target;

            MenuItem mi3 = new MenuItem();
            mi3.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDownloadImage");
            mi3.Command = _commandCollection["CommandDownloadImage"];
            mi3.CommandTarget = target;

            contextMenu.Items.Add(mi1);
            contextMenu.Items.Add(mi3);

            return contextMenu;
        }

        /// <summary>
        /// Five items in the order new, edit, delete, view, download. The first three show
        /// translated shortcut labels, which are display text only and bind no keys.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuImageTab(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            MenuItem mi1 = new MenuItem();
            mi1.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewImage");
            mi1.Command = _commandCollection["CommandNewImage"];
            mi1.CommandTarget = target;
            mi1.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            MenuItem mi2 = new MenuItem();
            mi2.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuEditImage");
            mi2.Command = _commandCollection["CommandEditImage"];
            mi2.CommandTarget = target;
            mi2.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E";

            MenuItem mi3 = new MenuItem();
            mi3.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDeleteImage");
            mi3.Command = _commandCollection["CommandDeleteImage"];
            mi3.CommandTarget = target;
            mi3.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Del");

            MenuItem mi4 = new MenuItem();
            // Reuses the sidebar menu's ContextMenuViewImage text, but is bound to
            // CommandViewImage instead of CommandOpenImage.
            mi4.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuViewImage");
            mi4.Command = _commandCollection["CommandViewImage"];
            mi4.CommandTarget = target;

            MenuItem mi5 = new MenuItem();
            mi5.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuDownloadImage");
            mi5.Command = _commandCollection["CommandDownloadImage"];
            mi5.CommandTarget = target;

            contextMenu.Items.Add(mi1);
            contextMenu.Items.Add(mi2);
            contextMenu.Items.Add(mi3);
            contextMenu.Items.Add(mi4);
            contextMenu.Items.Add(mi5);

            return contextMenu;
        }


    }
}
