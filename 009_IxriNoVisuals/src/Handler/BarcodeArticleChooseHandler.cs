/*
 * Lets the user pick one or more barcode articles from a list handed in by the caller rather than
 * from the data collection. Filter narrows that list with the wildcard and puts it into the grid,
 * and Save copies the grid's current selection into SelectedObjects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Handler
{
    public class BarcodeArticleChooseHandler : GenericObjectChooseHandler
    {
        private List<BarcodeArticle> _barcodeArticles;
        public BarcodeArticleChooseHandler(DataCollection dataCollection, List<BarcodeArticle> barcodeArticles) : base(dataCollection)
        {
            InitializeDataGrid();
            // The list has to be stored before Filter runs, because Filter reads it directly.
            _barcodeArticles = barcodeArticles;
            Filter();
        }

        public override void Filter(Wildcard wildcard = null)
        {
            List<BarcodeArticle> lst = _barcodeArticles;

            if(wildcard!=null)
                lst = lst.Where(ba => wildcard.MatchAny(ba.Article?.Summary?.Name,ba.ScanCode,ba.Article?.ArticleNumber, ba.Article?.Summary?.GetBarcode(), ba.Article?.SerialNumber)).ToList();

            // Like the filter above, sorting uses null-conditional access on Article.Summary.Name.
            // Ties on name are ordered by scan code.
            DataGrid.ItemsSource = lst.OrderBy(ba => ba.Article?.Summary?.Name).ThenBy(ba => ba.ScanCode).ToList();
        }

        public override void InitializeDataGrid()
        {
            // Extended selection allows several rows to be marked, which is why Save collects a
            // list rather than a single item.
            DataGrid.SelectionMode = DataGridSelectionMode.Extended;
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.BarcodeArticleChooseHandlerColumns);
        }

        public List<BarcodeArticle> SelectedObjects { get; set; }
        public override void Save()
        {
            // OfType drops any selected item that is not a BarcodeArticle, and an empty selection
            // gives an empty list, not null.
            SelectedObjects = DataGrid.SelectedItems.OfType<BarcodeArticle>().ToList();
        }
    }
}
