/*
 * A chooser that lists article instances in the data grid of the generic choose handler. It
 * narrows the list with a wildcard on article number, serial number or scan codes. Save stores the
 * highlighted row in SelectedObject.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler
{
    public class QuickArticleChooseHandler : GenericObjectChooseHandler
    {
        #region Constructor

        /// <summary>
        /// The pool that Filter always starts from. Filtering never shrinks this list.
        /// </summary>
        private List<ArticleInstance> _selectableArticles;

        public QuickArticleChooseHandler(DataCollection dataCollection) : base(dataCollection)
        {
            // Copies all article instances. The other constructor uses the caller's list as given.
            _selectableArticles = dataCollection.ArticleInstances.ToList();
            Filter();
        }

        public QuickArticleChooseHandler(DataCollection dataCollection, List<ArticleInstance> selectableArticles) : base(dataCollection)
        {
            _selectableArticles = selectableArticles;
            Filter();
        }

        #endregion

        #region Properties

        public ArticleInstance SelectedObject { get; set; }

        #endregion

        #region Methodes

        public override void InitializeDataGrid()
        {
            // Columns are cleared first, so calling this again does not duplicate them.
            DataGrid.Columns.Clear();
            this.DataGrid.RenderDataGridColumns(_dataCollection.Configuration.ArticleColumns, true);
        }

        public override void Save()
        {
            // Stays null when no row is selected.
            SelectedObject = DataGrid.SelectedItem as ArticleInstance;
        }

        public override void Filter(Wildcard wildcard = null)
        {
            // A null wildcard shows the whole pool. Otherwise a row matches on its article number,
            // its serial number or any of its scan codes, and the result is sorted by summary
            // name.
            var objects = _selectableArticles.ToList();
            if (wildcard != null)
            {
                objects = objects.Where(a => wildcard.MatchAny(a.ArticleNumber, a.SerialNumber) || wildcard.MatchAny(a.ScanCodes.Select(sc => sc.Code).ToArray())).ToList();
            }

            DataGrid.ItemsSource = objects.OrderBy(a => a.Summary.Name);
        }

        #endregion
    }
}
