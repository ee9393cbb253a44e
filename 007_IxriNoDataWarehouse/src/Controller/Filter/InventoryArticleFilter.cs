/*
 * Narrows a given list of inventory articles by search text and by detected state. Each criterion
 * keeps its own list of matching articles, which the constructor and Reset fill with all articles.
 * FinalFilteredList keeps only the articles present in both lists. An empty text or a null status
 * leaves that criterion's previous result in place rather than resetting it.
 */
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class InventoryArticleFilter
    {
        /// <summary>
        /// The list passed in is kept by reference, so changes made to it later show up in the next
        /// filter or final list.
        /// </summary>
        private List<InventoryArticle> _inventoryArticles;

        private List<InventoryArticle> _filteredByText;
        private List<InventoryArticle> _filteredByDetected;

        public InventoryArticleFilter(List<InventoryArticle> inventoryArticles)
        {
            //Verwendete Werte des parameter übernehmen
            _inventoryArticles = inventoryArticles;

            _filteredByText = new List<InventoryArticle>();
            _filteredByDetected = new List<InventoryArticle>();

            Reset();
        }

        public void Reset()
        {
            //Initialisieren der Listen
            _filteredByText.Clear();
            _filteredByText.AddRange(_inventoryArticles);

            _filteredByDetected.Clear();
            _filteredByDetected.AddRange(_inventoryArticles);
        }

        /// <summary>
        /// Matching ignores case and looks for filterText anywhere in the name, any scan code, the
        /// serial number, the article number or the summary's short name; one hit is enough. For
        /// example, the text "ab" matches an article named "Tab".
        /// </summary>
        public void FilterByText(string filterText)
        {
            if (!string.IsNullOrEmpty(filterText))
            {
                _filteredByText.Clear();

                //forschleife für InventoryArticles, ergebnisliste wird generiert
                foreach (InventoryArticle actInventoryArticle in _inventoryArticles)
                {
                    // Each field is checked for null before ToLower. ArticleSummary may itself be
                    // null, hence the ?. operator.
                    if ((actInventoryArticle.Name != null && actInventoryArticle.Name.ToLower().Contains(filterText.ToLower()))
                        || ((actInventoryArticle.ScanCodes != null && actInventoryArticle.ScanCodes.Count > 0)
                            && actInventoryArticle.ScanCodes.Any(sc => sc.Code.ToLower().Contains(filterText.ToLower())))
                        || (actInventoryArticle.SerialNumber != null && actInventoryArticle.SerialNumber.ToLower().Contains(filterText.ToLower()))
                            || (actInventoryArticle.ArticleNumber != null && actInventoryArticle.ArticleNumber.ToLower().Contains(filterText.ToLower()))
                                || (actInventoryArticle.ArticleSummary?.Shortname != null && actInventoryArticle.ArticleSummary.Shortname.ToLower().Contains(filterText.ToLower())))
                    {
                        if (!_filteredByText.Contains(actInventoryArticle))
                        {
                            _filteredByText.Add(actInventoryArticle);
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Only the statuses that the configuration returns for DETECTED and UNDETECTED select
        /// anything; any other non-null status leaves the list empty.
        /// </summary>
        public void FilterByDetected(Configuration configuration, InventoryArticleStatus status)
        {
            if (status != null)
            {
                _filteredByDetected.Clear();

                for (int i = 0; i < _inventoryArticles.Count; i++)
                {
                    // The wanted status is looked up in the configuration for each article and
                    // compared with the status passed in.
                    if (_inventoryArticles[i].IsDetected && (status == InventoryArticleStatus.GetStatus(configuration, "DETECTED")))
                    {
                        if(!_filteredByDetected.Contains(_inventoryArticles[i]))
                        {
                            _filteredByDetected.Add(_inventoryArticles[i]);
                        }
                    }
                    else if(!_inventoryArticles[i].IsDetected && (status == InventoryArticleStatus.GetStatus(configuration, "UNDETECTED")))
                    {
                        if (!_filteredByDetected.Contains(_inventoryArticles[i]))
                        {
                            _filteredByDetected.Add(_inventoryArticles[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts from a copy of all articles and drops those missing from either list, giving
        /// their intersection in the original order.
        /// </summary>
        public List<InventoryArticle> FinalFilteredList()
        {
            List<InventoryArticle> result = new List<InventoryArticle>();

            result.AddRange(_inventoryArticles);

            for (int i = 0; i < _inventoryArticles.Count; i++)
            {
                if (!_filteredByText.Contains(_inventoryArticles[i]))
                {
                    result.Remove(_inventoryArticles[i]);
                }

                if (!_filteredByDetected.Contains(_inventoryArticles[i]))
                {
                    result.Remove(_inventoryArticles[i]);
                }
            }

            return result;
        }
    }
}
