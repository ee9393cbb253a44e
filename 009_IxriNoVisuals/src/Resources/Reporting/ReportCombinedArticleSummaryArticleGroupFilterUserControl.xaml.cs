/*
 * Builds a report filter with an article-group combo box and an article-summary combo box, each
 * with a translated label. The constructor fills the groups first, optionally limited to given
 * article types, then the summaries. Neither selection is read back: ModifyFilter always returns
 * an empty string, GetData and Reset do nothing, and SetData only clears both selections.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class ReportCombinedArticleSummaryArticleGroupFilterUserControl : UserControl, IReportFilterModifier
    {
        public ReportCombinedArticleSummaryArticleGroupFilterUserControl()
        {
            InitializeComponent();
        }

        public ReportCombinedArticleSummaryArticleGroupFilterUserControl(DataCollection dataCollection, List<ArticleType> filterTypes = null)
        {
            this.InitializeComponent();
            this.InitializeArticleGroup(dataCollection, filterTypes);
            this.InitializeArticle(dataCollection);
        }

        void InitializeArticleGroup(DataCollection dataCollection, List<ArticleType> filterTypes)
        {
            // A null filterTypes keeps every group; otherwise only groups whose ArticleType is in
            // the list remain, so an empty list leaves none.
            List<BaseArticleGroup> articleGroups = dataCollection.ArticleGroups.ToList<BaseArticleGroup>();
            if (filterTypes != null)
            {
                articleGroups = dataCollection.ArticleGroups.Where(ag => filterTypes.Contains(ag.ArticleType)).ToList<BaseArticleGroup>();
            }

            // addEmptyItem is false, so no catch-all entry is added here; the list is sorted by the
            // hierarchy controller.
            BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(ComboBoxArticleGroup, articleGroups, addEmptyItem: false);
            TextLabelArticleGroup.Content =
                dataCollection.Configuration.TranslationCollection.GetTranslation("ReportFilterFormArticleGroup");
        }

        void InitializeArticle(DataCollection dataCollection)
        {
            // Unlike the other filters, the blank placeholder is sorted by Name together with the
            // summaries rather than being kept at the front.
            var list = new List<ArticleSummary>();
            list.Add(new ArticleSummary
            {
                Hashcode = "",
                Name = ""
            });
            list.AddRange(dataCollection.ArticleSummaries.ToList());
            var articleSummaries = list;
            // OrderBy is deferred, so the sort is evaluated when the combo box enumerates its
            // items source, not at this line.
            ComboBoxArticleSummary.ItemsSource = articleSummaries.OrderBy(s => s.Name);
            TextLabelArticle.Content =
                dataCollection.Configuration.TranslationCollection.GetTranslation("ReportFilterFormArticle");

        }

        public void GetData(ReportFilterData data)
        {
           
        }

        public string ModifyFilter(string input)
        {
            return string.Empty;
        }

        public void Reset()
        {
        }

        public void SetData(ReportFilterData data)
        {
            // The incoming data is ignored; each assignment runs synchronously on its control's UI
            // thread through Invoke.
            this.ComboBoxArticleGroup.Dispatcher.Invoke((() =>
            {
                return ComboBoxArticleGroup.SelectedItem = null;
            }));
            this.ComboBoxArticleSummary.Dispatcher.Invoke((() =>
            {
                return ComboBoxArticleSummary.SelectedItem = null;
            }));
        }

    }
}
