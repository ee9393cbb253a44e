/*
 * Lists single article instances in a sidebar data grid, wrapping each one as a storage-place row
 * with an amount of one. Rows are filtered to those with no owning client or owned by the current
 * client. Initialize stores the owner window and data collection, builds the columns from the
 * sidebar stock configuration and sorts by name. It then wires the select and edit commands and
 * the grid's context menu, which receives the command dictionary. Double-clicking a row runs the
 * edit command, and both handlers pass the selected row's article summary to the tab manager.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Sidebar
{
    /// <summary>
    /// Interaction logic for ArticleStockSidebarDetails.xaml
    /// </summary>
    public partial class ArticleStockSidebarDetails : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;

        private ArticleContextMenu _contextMenu;

        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public RoutedCommand CommandShowArticle = new RoutedCommand();
        public RoutedCommand CommandOpenArticle = new RoutedCommand();

        public ArticleStockSidebarDetails()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            //instance variables
            _owner = owner;
            _dataCollection = dataCollection;

            //init datagrid columns
            DataGridControls.RenderDataGridColumns(DataGridArticles, dataCollection.Configuration.SidebarStockColumns, true, 3);
            DataGridArticles.Items.SortDescriptions.Clear();
            DataGridArticles.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));

            //add command bindings
            this.HandleCommandBindings();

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
        public void RenderExpanderContentDetails(DataCollection dataCollection, List<ArticleInstance> articles)
        {
            // One row is built per instance, so Amount is fixed at 1 for each row and is never
            // summed across instances of the same article.
            List<WarehouseStoragePlaceArticle> viewArticleList = new List<WarehouseStoragePlaceArticle>();


            foreach (ArticleInstance article in articles)
            {
                WarehouseStoragePlaceArticle viewArticle = new WarehouseStoragePlaceArticle();
                viewArticle.ArticleInstance = article;
                viewArticle.Client = article.OwningClient;
                viewArticle.Amount = 1;
                viewArticle.WarehouseStoragePlace = article.WarehouseStoragePlace;
                viewArticleList.Add(viewArticle);
            }

            // Where is a deferred LINQ query, so the client check runs when the grid enumerates
            // the rows and reads CurrentClient at that moment. For example, an instance whose
            // OwningClient is A is hidden while the current client is B. A row with no owning
            // client always passes. _dataCollection is set only in Initialize, so Initialize must
            // have run first.
            this.DataGridArticles.ItemsSource = viewArticleList.Where(spa => spa.Client == null || spa.Client == _dataCollection.CurrentClient);
        }

        //mouse double click
        private void DataGridArticlePieces_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With a null target the routed command starts from the element that has keyboard
            // focus. The binding on this control therefore handles it when focus is inside the
            // control, such as on the grid that was just double-clicked.
            this.CommandOpenArticle.Execute(null, null);
        }

        //handle the binding of commands and their respective context menu entry
        private void HandleCommandBindings()
        {
            //select ArticleSummary in Artikelbaum by click
            CommandBinding commandBindingSelectArticle = new CommandBinding(CommandShowArticle,this.SelectArticle);
            this.CommandBindings.Add(commandBindingSelectArticle);
            this._commandCollection.Add("CommandSelectArticle", CommandShowArticle);

            //edit ArticleSummary
            CommandBinding commandBindingEditArticle = new CommandBinding(CommandOpenArticle, this.OpenArticle);
            this.CommandBindings.Add(commandBindingEditArticle);
            this._commandCollection.Add("CommandEditArticle", CommandOpenArticle);

            //create the contextmenu
            _contextMenu = new ArticleContextMenu(_dataCollection, _commandCollection, null);
            this.DataGridArticles.ContextMenu = _contextMenu.GetContextMenuArticleStockSidebar(this);
        }

        private void SelectArticle(object sender, ExecutedRoutedEventArgs e)
        {
            // With no selection SelectedItem is null and there is nothing to select.
            WarehouseStoragePlaceArticle selectedArticle = (WarehouseStoragePlaceArticle)DataGridArticles.SelectedItem;
            if (selectedArticle == null) return;
            // The tab manager receives the row's article summary, not the wrapped instance.
            TabManager.SelectArticleSummary(_owner, _dataCollection, selectedArticle.ArticleSummary);
        }

        private void OpenArticle(object sender, ExecutedRoutedEventArgs e)
        {
            WarehouseStoragePlaceArticle selectedArticle = (WarehouseStoragePlaceArticle)DataGridArticles.SelectedItem;
            if (selectedArticle == null) return;
            TabManager.EditArticleSummary(_owner, _dataCollection, selectedArticle.ArticleSummary);
        }
    }
}
