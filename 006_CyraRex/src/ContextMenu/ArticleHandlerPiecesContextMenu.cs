/*
 * Builds a WPF context menu with a single entry that raises the shared "GetRootData" routed
 * command on a given input element, labelled from the translation collection. The data and command
 * sources come in through the constructor and are read on every build.
 */
using IxriNo.DataWarehouse;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace CyraRex.ContextMenu
{
    class ArticleHandlerPiecesContextMenu
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Commands are looked up by name, so a missing "GetRootData" key throws
        /// KeyNotFoundException when the menu is built.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection;
        private Dictionary<string, System.Windows.Data.Binding> _bindingCollection;

        public ArticleHandlerPiecesContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection, Dictionary<string, System.Windows.Data.Binding> bindingCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
            _bindingCollection = bindingCollection;
        }

        /// <summary>
        /// Returns a new menu on each call. Setting CommandTarget makes the routed command's
        /// CanExecute and Executed start at target instead of at the element with keyboard focus.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuContainerRootData(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            MenuItem getRootPoolMenuItem = new MenuItem();
            getRootPoolMenuItem.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            getRootPoolMenuItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuGetRootData");
            getRootPoolMenuItem.Command = _commandCollection["GetRootData"];
            getRootPoolMenuItem.CommandTarget = target;
            contextMenu.Items.Add(getRootPoolMenuItem);
            
            return contextMenu;
        }
    }
}
