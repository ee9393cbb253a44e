/*
 * Offers article summaries in a combo box as one report filter value and puts the selected
 * article's Hashcode into a filter text. The combo box selection reaches ArticleSummary, so
 * ModifyFilter, GetData, SetData and Reset all work through that property and the stored Data1
 * value.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Report filter choosing one article; {0} of the filter text receives its Hashcode.
    /// </summary>
    public partial class ReportArticleSummaryFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        private DataCollection _dataCollection;

        public ReportArticleSummaryFilterUserControl()
        {
        }

        public ReportArticleSummaryFilterUserControl(DataCollection dataCollection, Func<ArticleSummary, bool> filter = null)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            DataContext = this;
            // An optional predicate narrows the list; a null predicate keeps every summary. The
            // list is sorted by name.
            ComboBoxArticleSummary.ItemsSource = _dataCollection.ArticleSummaries.Where(s => filter == null || filter(s)).OrderBy(s => s.Name).ToList();
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReportFilterFormArticle");
        }

        public ArticleSummary ArticleSummary { get; set; }

        /// <summary>
        /// Returns an empty string while nothing is selected.
        /// </summary>
        public string ModifyFilter(string input)
        {
            // For example, input "A = '{0}'" with Hashcode abc gives "A = 'abc'".
            return ArticleSummary != null ? string.Format(input, ArticleSummary.Hashcode) : string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            // The selection reaches ArticleSummary through the two-way SelectedItem binding.
            ComboBoxArticleSummary.Dispatcher.Invoke(() => ComboBoxArticleSummary.SelectedItem = _dataCollection.GetArticleSummary(data.Data1));
        }

        public void GetData(ReportFilterData data)
        {
            // With no selection, Data1 keeps whatever it held before.
            if (ArticleSummary != null) data.Data1 = ArticleSummary.Hashcode;
        }

        public void Reset()
        {
            ArticleSummary = null;
            // The property and the combo box are both cleared, so the filter yields an empty
            // string until something is picked again.
            ComboBoxArticleSummary.Dispatcher.Invoke(() => ComboBoxArticleSummary.SelectedItem = null);
        }
    }
}
