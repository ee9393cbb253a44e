/*
 * Shows the child pieces of one article summary in a sidebar data grid and sends select and edit
 * commands for the chosen row to the tab manager. Initialize must run before either command fires,
 * because it stores the owner window and data collection that the handlers pass on. It also builds
 * the grid columns from configuration and sets a sort by name. RenderExpanderContentDetails fills
 * the grid, ResetExpanderContentDetails empties it, and CleanUpGarbage strips the commands from
 * any context menus held in the public list.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using CyraRex.ContextMenu;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.ComponentModel;
using LiveCharts;
using IxriNo.Visuals.Models;
using IxriNo.DataWarehouse.Models;

namespace CyraRex.Sidebar
{
    /// <summary>
    /// Interaction logic for ArticlePiecesSidebarDetails.xaml
    /// </summary>
    public partial class ArticlePiecesSidebarDetails : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;



        /// <summary>
        /// Maps a string key to each routed command so other code can look a command up by name.
        /// HandleCommandBindings adds two entries, and Dictionary.Add throws on a duplicate key, so
        /// running Initialize twice on the same instance fails at this point.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public RoutedCommand CommandShowArticle = new RoutedCommand();
        public RoutedCommand CommandOpenArticle = new RoutedCommand();

        public List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();

        public ArticlePiecesSidebarDetails()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            //instance variables
            _owner = owner;
            _dataCollection = dataCollection;

            //init datagrid columns
            DataGridControls.RenderDataGridColumns(DataGridArticles, dataCollection.Configuration.ShortContainerPiecesColumns);
            // Existing sort descriptions are cleared first, so the grid ends up with exactly one
            // ascending sort on Name even if it is initialized again.
            DataGridArticles.Items.SortDescriptions.Clear();
            DataGridArticles.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

            //add command bindings
            HandleCommandBindings();

            TranslateControls(dataCollection);
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);

            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            NoDataLabel.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        //reset
        public void ResetExpanderContentDetails()
        {
            DataGridArticles.ItemsSource = null;
        }

        //Multi-Object Selection
        public void RenderExpanderContentDetails(DataCollection dataCollection, ArticleSummary summary)
        {
            // ToList copies the children into a new list, so the grid shows the collection as it
            // was when this method ran, not a live view of the summary.
            IEnumerable<ContainerArticleChild> containerPieces = summary.ContainerArticleChildren.ToList();
            DataGridArticles.ItemsSource = containerPieces;
        }

        //mouse double click
        private void DataGridArticlePieces_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        //handle the binding of commands and their respective context menu entry
        private void HandleCommandBindings()
        {
            //select ArticleInstance in Artikelbaum by click
            CommandBinding commandBindingSelectArticle = new CommandBinding(CommandShowArticle, this.SelectArticle);
            // The binding sits on this control, so the handler runs when the command is executed
            // from this control or from an element inside it.
            this.CommandBindings.Add(commandBindingSelectArticle);
            this._commandCollection.Add("CommandSelectArticle", CommandShowArticle);

            //edit ArticleInstance
            CommandBinding commandBindingEditArticle = new CommandBinding(CommandOpenArticle, this.OpenArticle);
            this.CommandBindings.Add(commandBindingEditArticle);
            this._commandCollection.Add("CommandEditArticle", CommandOpenArticle);
        }

        private void SelectArticle(object sender, ExecutedRoutedEventArgs e)
        {
            // The selected grid row is cast and handed to the tab manager together with the stored
            // owner and data collection.
            ArticleInstance selectedArticle = (ArticleInstance)DataGridArticles.SelectedItem;
            TabManager.SelectArticle(_owner, _dataCollection, selectedArticle);
        }

        private void OpenArticle(object sender, ExecutedRoutedEventArgs e)
        {
            ArticleInstance selectedArticle = (ArticleInstance)DataGridArticles.SelectedItem;
            TabManager.EditArticle(_owner, _dataCollection, selectedArticle);
        }

        //clean up unnecessary CommandBindings
        public void CleanUpGarbage()
        {
            // The item tree of each stored context menu is walked recursively to remove its
            // commands. The list is then emptied, so a second call does nothing.
            foreach (System.Windows.Controls.ContextMenu cm in this._contextMenus)
            {
                Auxiliaries.ClearCommandsForItemCollectionRecursive(cm.Items);
            }
            this._contextMenus.Clear();
        }
    }
}
