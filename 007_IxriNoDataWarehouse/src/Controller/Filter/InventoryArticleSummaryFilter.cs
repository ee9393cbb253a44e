/*
 * Narrows a list of inventory article summaries, each grouping several inventory articles, by
 * search text and by detected state. A summary passes a criterion when at least one of its
 * articles matches. The two per-criterion lists start full after construction or Reset, and
 * FinalFilteredList keeps the summaries present in both. An empty text or a null status leaves
 * that criterion's earlier result untouched.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class InventoryArticleSummaryFilter
    {
        private List<InventoryArticleSummary> _inventoryArticleSummaries;

        private List<InventoryArticleSummary> _filteredByText;
        private List<InventoryArticleSummary> _filteredByDetected;

        public InventoryArticleSummaryFilter(List<InventoryArticleSummary> inventoryArticleSummaries)
        {
            //Verwendete Werte des parameter übernehmen
            _inventoryArticleSummaries = inventoryArticleSummaries;

            _filteredByText = new List<InventoryArticleSummary>();
            _filteredByDetected = new List<InventoryArticleSummary>();

            Reset();
        }

        public void Reset()
        {
            //Initialisieren der Listen
            _filteredByText.Clear();
            _filteredByText.AddRange(_inventoryArticleSummaries);

            _filteredByDetected.Clear();
            _filteredByDetected.AddRange(_inventoryArticleSummaries);
        }

        /// <summary>
        /// A summary matches when its CommonName, or any scan code, serial number or article number
        /// of one of its articles, contains the text, ignoring case.
        /// </summary>
        public void FilterByText(string filterText)
        {
            if (!string.IsNullOrEmpty(filterText))
            {
                _filteredByText.Clear();

                //forschleife für InventoryArticles, ergebnisliste wird generiert
                foreach (InventoryArticleSummary actInventoryArticle in _inventoryArticleSummaries)
                {
                    // The CommonName test sits inside this loop, so a summary with no articles
                    // never matches by text, even when its name contains the text.
                    foreach(var item in actInventoryArticle.InventoryArticles)
                    {
                        // && binds tighter than ||, so the scan-code clause groups as a whole
                        // without extra parentheses.
                        if ((!string.IsNullOrEmpty(actInventoryArticle.CommonName) && actInventoryArticle.CommonName.ToLower().Contains(filterText.ToLower())) ||
                        (item.ScanCodes != null && item.ScanCodes.Count > 0) && item.ScanCodes.Any(sc => sc.Code.ToLower().Contains(filterText.ToLower())) ||
                        (item.SerialNumber != null && item.SerialNumber.ToLower().Contains(filterText.ToLower())) || (item.ArticleNumber != null && item.ArticleNumber.ToLower().Contains(filterText.ToLower())))
                        {
                            if (!_filteredByText.Contains(actInventoryArticle))
                            {
                                _filteredByText.Add(actInventoryArticle);
                                // Once the summary is in the list, its remaining articles need not
                                // be checked.
                                break;
                            }
                        }

                        // Also ends the loop when the summary was already added, so later articles
                        // are not tested.
                        if(_filteredByText.Contains(actInventoryArticle))
                        {
                            break;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// A summary passes DETECTED if any of its articles is detected and UNDETECTED if any is
        /// not, so a mixed summary passes both. Any other status selects nothing.
        /// </summary>
        public void FilterByDetected(Configuration configuration, InventoryArticleStatus status)
        {
            if (status != null)
            {
                _filteredByDetected.Clear();

                for (int i = 0; i < _inventoryArticleSummaries.Count; i++)
                {
                    for(int j = 0; j < _inventoryArticleSummaries[i].InventoryArticles.Count; j++)
                    {
                        // The Contains checks keep a summary from being added once for each
                        // matching article.
                        if ((_inventoryArticleSummaries[i].InventoryArticles[j].IsDetected && (status == InventoryArticleStatus.GetStatus(configuration, "DETECTED")) && !_filteredByDetected.Contains(_inventoryArticleSummaries[i])) ||
                            (!_inventoryArticleSummaries[i].InventoryArticles[j].IsDetected && (status == InventoryArticleStatus.GetStatus(configuration, "UNDETECTED")) && !_filteredByDetected.Contains(_inventoryArticleSummaries[i])))
                        {
                            _filteredByDetected.Add(_inventoryArticleSummaries[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts from a copy of all summaries and drops those missing from either list, giving
        /// their intersection in the original order.
        /// </summary>
        public List<InventoryArticleSummary> FinalFilteredList()
        {
            List<InventoryArticleSummary> result = new List<InventoryArticleSummary>();

            result.AddRange(_inventoryArticleSummaries);

            for (int i = 0; i < _inventoryArticleSummaries.Count; i++)
            {
                if (!_filteredByText.Contains(_inventoryArticleSummaries[i]))
                {
                    result.Remove(_inventoryArticleSummaries[i]);
                }

                if (!_filteredByDetected.Contains(_inventoryArticleSummaries[i]))
                {
                    result.Remove(_inventoryArticleSummaries[i]);
                }
            }

            return result;
        }
    }
}
