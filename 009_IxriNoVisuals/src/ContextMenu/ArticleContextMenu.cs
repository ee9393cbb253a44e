using IxriNo.DataWarehouse;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace IxriNo.Visuals.ContextMenu
{
    /// <summary>
    /// Builds article menus from the commands the article list registered. The items set no
    /// IsEnabled, so each one follows its command's CanExecute against the given target.
    /// </summary>
    public class ArticleContextMenu
    {
        private DataCollection _dataCollection;
        private Dictionary<string, RoutedCommand> _commandCollection;
        private Dictionary<string, Binding> _bindingCollection;

        public ArticleContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            _dataCollection = dataCollection;
            _commandCollection = commandCollection;
        }

        /// <summary>
        /// The bindings are the list's own settings (by key, e.g. "BindingSummarizeArticles") that
        /// a menu item shows and switches; null when the list has none.
        /// </summary>
        public ArticleContextMenu(DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection, Dictionary<string, Binding> bindingCollection)
            : this(dataCollection, commandCollection)
        {
            _bindingCollection = bindingCollection;
        }

        /// <summary>
        /// The menu of the article tab: edit, duplicate and delete, then print, PDF and CSV export,
        /// then the summarize switch, labelled like the article ribbon's buttons.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuArticles(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumEdit", "Edit", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumCopy", "Duplicate", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumDelete", "Remove", target));
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(CreateMenuItem("RibbonLargePrint", "PrintExport", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonLargePDF", "PDFExport", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonLargeCSV", "CSVExport", target));
            if (_bindingCollection != null && _bindingCollection.ContainsKey("BindingSummarizeArticles"))
            {
                contextMenu.Items.Add(new Separator());
                MenuItem summarizeItem = new MenuItem();
                summarizeItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxSummarize");
                summarizeItem.IsCheckable = true;
                // The binding is two-way with the list as source, so checking the item switches
                // the list between summaries and instances.
                summarizeItem.SetBinding(MenuItem.IsCheckedProperty, _bindingCollection["BindingSummarizeArticles"]);
                contextMenu.Items.Add(summarizeItem);
            }
            return contextMenu;
        }

        /// <summary>
        /// The menu of the instance list: assign a scan code, mark the device as broken, print
        /// its label and edit its mileage, labelled like the list's buttons.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuInstanceChooseHandler(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            contextMenu.Items.Add(CreateMenuItem("ButtonAssignScanCode", "CommandAssignScanCode", target));
            contextMenu.Items.Add(CreateMenuItem("FormIsBroken", "CommandDeviceIsBroken", target));
            contextMenu.Items.Add(CreateMenuItem("BarcodeArticle", "CommandPdfLabel", target));
            contextMenu.Items.Add(CreateMenuItem("ButtonEditMileage", "CommandEditMileage", target));
            return contextMenu;
        }

        /// <summary>
        /// The menu of the stock sidebar: show the article in the article tab and edit it.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuArticleStockSidebar(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            contextMenu.Items.Add(CreateMenuItem("ContextMenuSelect", "CommandSelectArticle", target));
            contextMenu.Items.Add(CreateMenuItem("ContextMenuEdit", "CommandEditArticle", target));
            return contextMenu;
        }

        /// <summary>
        /// The menu of the article choice: a new article of each kind its drop-down offers, and
        /// Choose, labelled like the window's buttons.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextArticleChooseHandler(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumRental", "CommandNewRentalArticle", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumSelling", "CommandNewSellingArticle", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumCrew", "CommandNewCrewArticle", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumTransport", "CommandNewTransportArticle", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumConsumable", "CommandNewConsumableArticle", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumStockless", "CommandNewStocklessArticle", target));
            contextMenu.Items.Add(CreateMenuItem("ButtonChoose", "CommandSave", target));
            return contextMenu;
        }

        /// <summary>
        /// The menu of the article list in the disposal windows: a new article of each kind their
        /// drop-down offers, and Edit, labelled like the windows' buttons.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextDisposalHandler(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumRental", "CommandNewRentalArticle", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumSelling", "CommandNewSellingArticle", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumCrew", "CommandNewCrewArticle", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumTransport", "CommandNewTransportArticle", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumConsumable", "CommandNewConsumableArticle", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumStockless", "CommandNewStocklessArticle", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonMediumService", "CommandNewServiceArticle", target));
            contextMenu.Items.Add(CreateMenuItem("ButtonEdit", "Edit", target));
            return contextMenu;
        }

        /// <summary>
        /// The menu of the stock list of an article: the list's buttons (new, edit, delete,
        /// archive, unarchive), the broken flag and the transfer, the processes the selected
        /// instance is in or was last assigned to, and its label as PDF or print.
        /// </summary>
        public System.Windows.Controls.ContextMenu GetContextMenuStockTab(IInputElement target)
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();
            contextMenu.Items.Add(CreateMenuItem("ButtonNew", "CommandNewStock", target));
            contextMenu.Items.Add(CreateMenuItem("ButtonEdit", "CommandEditStock", target));
            contextMenu.Items.Add(CreateMenuItem("ButtonDelete", "CommandDeleteStock", target));
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(CreateMenuItem("RibbonLargeArchive", "CommandArchiveStock", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonLargeUnarchive", "CommandUnarchiveStock", target));
            contextMenu.Items.Add(CreateMenuItem("FormIsBroken", "CommandToggleIsBroken", target));
            contextMenu.Items.Add(CreateMenuItem("ContextMenuTransfer", "Transfer", target));
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(CreateMenuItem("GridWhereIsProcess", "CommandOpenWhereIsProcess", target));
            contextMenu.Items.Add(CreateMenuItem("GridLastAssignedProcess", "CommandOpenLastAssignedProcess", target));
            contextMenu.Items.Add(new Separator());
            contextMenu.Items.Add(CreateMenuItem("BarcodeArticle", "CommandExportPdfBarcode", target));
            contextMenu.Items.Add(CreateMenuItem("RibbonLargePrint", "CommandExportPrintBarcode", target));
            return contextMenu;
        }

        private MenuItem CreateMenuItem(string translationCode, string commandName, IInputElement target)
        {
            MenuItem menuItem = new MenuItem();
            menuItem.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation(translationCode);
            menuItem.Command = _commandCollection[commandName];
            // CommandTarget sends the routed command to the list instead of the element with
            // keyboard focus, which a context menu would otherwise pick.
            menuItem.CommandTarget = target;
            return menuItem;
        }
    }
}
