/*
 * Supplies editor controls for article summaries and article instances, and opens the selected
 * storable item as an article in an owner window, returning a bool.
 */
using System.Windows;
using System.Windows.Controls;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.Visuals.Models
{
    public interface IArticleHandlerManager
    {
        IStorableHandlerUserControl GetArticleSummaryHandler(DataCollection dataCollection, ArticleSummary summary);

        /// <summary>
        /// Takes an existing handler as its last argument, along with the summary and article it is
        /// for.
        /// </summary>
        IStorableHandlerUserControl GetArticleInstanceHandler(DataCollection dataCollection, ArticleSummary summary, ArticleInstance article, IStorableHandlerUserControl handler);

        bool OpenArticle(Window owner, DataCollection dataCollection, StorableBase selectedItem);
    }
}
