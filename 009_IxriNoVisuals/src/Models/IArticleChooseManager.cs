/*
 * Factory for article choose dialogs, filtered by article types and in the second overload also by
 * variations. summarizeArticles defaults to false in both overloads.
 */
using System.Collections.Generic;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Models
{
    public interface IArticleChooseManager
    {
        IArticleChooseHandler CreateNewArticleChooseHandler(DataCollection dataCollection, List<ArticleType> articleTypes, bool summarizeArticles = false);
        IArticleChooseHandler CreateNewArticleChooseHandler(DataCollection dataCollection, List<ArticleVariation> articleVariations, List<ArticleType> articleTypes, bool summarizeArticles = false);
    }
}
