/*
 * Hands out article choosing handlers to callers that only know the IArticleChooseManager
 * interface, such as the visuals assembly. One shared instance is reached through Instance, and
 * each call builds a new ArticleChooseHandler from the data collection, the article types and
 * optionally article variations, with summarizing switched off unless asked for.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using System.Collections.Generic;

namespace CyraRex.Handler
{
    /// <summary>
    /// Provides functions from this assembly to the Ixrino.Visuals assembly. 
    /// </summary>
    public class ArticleChooseManager : IArticleChooseManager
    {
        /// <summary>
        /// Stays null until Instance is first read, then holds the one shared manager.
        /// </summary>
        private static ArticleChooseManager _instance;

        /// <summary>
        /// The private constructor leaves Instance as the only way to get a manager.
        /// </summary>
        private ArticleChooseManager() { }

        public static ArticleChooseManager Instance
        {
            get
            {
                // The instance is created lazily on first access, with no locking, and then
                // returned unchanged on every later read.
                if (_instance == null)
                {
                    _instance = new ArticleChooseManager();
                }
                return _instance;
            }
        }

        #region IArticleChooseManager members

        public IArticleChooseHandler CreateNewArticleChooseHandler(DataCollection dataCollection, List<ArticleType> articleTypes, bool summarizeArticles = false)
        {
            return new ArticleChooseHandler(dataCollection, articleTypes, summarizeArticles);
        }

        /// <summary>
        /// Same as the overload above, but also hands the article variations to the new handler.
        /// </summary>
        public IArticleChooseHandler CreateNewArticleChooseHandler(DataCollection dataCollection, List<ArticleVariation> articleVariations, List<ArticleType> articleTypes, bool summarizeArticles = false)
        {
            return new ArticleChooseHandler(dataCollection, articleVariations, articleTypes, summarizeArticles);
        }

        #endregion IArticleChooseManager members
    }
}
