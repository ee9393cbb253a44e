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
    /// Report filter choosing one article instance of the rental or the selling articles; {0} of the filter text receives its Hashcode.
    /// </summary>
    public partial class ReportArticleInstanceFilterUserControl : UserControl, IReportFilterModifier, IReportFilterDataHolder
    {
        private DataCollection _dataCollection;

        public ReportArticleInstanceFilterUserControl()
        {
        }

        public ReportArticleInstanceFilterUserControl(DataCollection dataCollection, ArticleSearchMode searchMode)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            DataContext = this;
            ComboBoxArticleInstance.ItemsSource = _dataCollection.ArticleInstances.Where(a => a.Summary != null && a.Summary.ArticleType == (searchMode == ArticleSearchMode.Rental ? ArticleType.Rental : ArticleType.Selling)).OrderBy(a => a.NameAndSerialNumber).ToList();
            TextLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormArticle");
        }

        public ArticleInstance ArticleInstance { get; set; }

        /// <summary>
        /// Returns an empty string while nothing is selected.
        /// </summary>
        public string ModifyFilter(string input)
        {
            return ArticleInstance != null ? string.Format(input, ArticleInstance.Hashcode) : string.Empty;
        }

        public void SetData(ReportFilterData data)
        {
            // The selection reaches ArticleInstance through the two-way SelectedItem binding.
            ComboBoxArticleInstance.Dispatcher.Invoke(() => ComboBoxArticleInstance.SelectedItem = _dataCollection.GetArticleInstance(data.Data1));
        }

        public void GetData(ReportFilterData data)
        {
            if (ArticleInstance != null) data.Data1 = ArticleInstance.Hashcode;
        }

        public void Reset()
        {
            ArticleInstance = null;
            ComboBoxArticleInstance.Dispatcher.Invoke(() => ComboBoxArticleInstance.SelectedItem = null);
        }

        /// <summary>
        /// Which articles the instances are offered from.
        /// </summary>
        public enum ArticleSearchMode
        {
            Rental,
            Selling
        }
    }
}
