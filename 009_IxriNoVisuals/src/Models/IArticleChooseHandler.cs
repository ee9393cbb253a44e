/*
 * Dialog contract for picking articles: the caller sets SourceArticles, Owner and IsMultiselect
 * and calls ShowDialog, then checks Saved and reads the current article, summary or summaries.
 */
using System.Collections.Generic;

using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Models
{
    public interface IArticleChooseHandler
    {
        bool Saved { get; }
        ArticleInstance CurrentArticle { get; }
        List<ArticleInstance> SourceArticles { get; set; }
        ArticleSummary CurrentSummary { get; }
        List<ArticleSummary> CurrentArticleSummaries { get; }
        System.Windows.Window Owner { get; set; }
        bool IsMultiselect { get; set; }

        void Refresh();
        bool? ShowDialog();
    }
}
