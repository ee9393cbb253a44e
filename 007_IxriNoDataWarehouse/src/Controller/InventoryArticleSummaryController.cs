/*
 * Turns a flat list of inventory articles into summary rows grouped by ArticleSummary. A summary
 * managed as Instance yields a single row that holds all of its articles and the sum of their
 * amounts. Every other summary, and articles with no summary, yield one row per article with that
 * article's amount and storage place. For example, three Instance articles of amount 1 give one
 * row of amount 3.
 */
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    public class InventoryArticleSummaryController
    {
        public static List<InventoryArticleSummary> CreateInventoryArticleSummaries(List<InventoryArticle> inventoryArticles)
        {
            var result = new List<InventoryArticleSummary>();
            // Articles whose ArticleSummary is null form their own group and take the per-article
            // branch.
            var inventoryArticlesByArticleSummary = inventoryArticles.GroupBy(ia => ia.ArticleSummary);
            foreach(var inventoryArticleByArticleSummary in inventoryArticlesByArticleSummary)
            {
                var articleSummary = inventoryArticleByArticleSummary.Key;
                var groupArticles = inventoryArticleByArticleSummary.ToList();
                if(articleSummary != null && articleSummary.ManagementType == ArticleManagementType.Instance)
                {
                    InventoryArticleSummary row = new InventoryArticleSummary(articleSummary);
                    row.InventoryArticles = groupArticles;
                    row.Amount = groupArticles.Sum(ia => ia.Amount);
                    result.Add(row);
                } else
                {
                    foreach (var inventoryArticle in groupArticles)
                    {
                        InventoryArticleSummary row = new InventoryArticleSummary(articleSummary);
                        row.Amount = inventoryArticle.Amount;
                        row.WarehouseStoragePlace = inventoryArticle.WarehouseStoragePlace;
                        // This relies on the InventoryArticleSummary constructor having created
                        // the InventoryArticles list.
                        row.InventoryArticles.Add(inventoryArticle);
                        result.Add(row);

                    }
                }

            }
            return result;
        }
    }
}
