using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Builds display rows from stocked inventory articles.
    /// </summary>
    public class InventoryArticleSummaryController
    {
        public static List<InventoryArticleSummary> CreateInventoryArticleSummaries(List<InventoryArticle> inventoryArticles)
        {
            var iaS = new List<InventoryArticleSummary>();
            // Groups by the ArticleSummary reference, so articles with a null summary form one
            // group that falls into the per-article branch below.
            var inventoryArticlesByArticleSummary = inventoryArticles.GroupBy(ia => ia.ArticleSummary);
            foreach(var inventoryArticleByArticleSummary in inventoryArticlesByArticleSummary)
            {
                var as1 = inventoryArticleByArticleSummary.Key;
                var iAs = inventoryArticleByArticleSummary.ToList();
                // Instance-managed articles collapse into one row that holds all entries and the
                // summed amount, for example amounts 2 and 3 give one row with 5.
                if(as1 != null && as1.ManagementType == ArticleManagementType.Instance)
                {
                    InventoryArticleSummary iAS = new InventoryArticleSummary(as1);
                    iAS.InventoryArticles = iAs;
                    iAS.Amount = iAs.Sum(ia => ia.Amount);
                    iaS.Add(iAS);
                } else
                {
                    // Every other article gets its own row that keeps its storage place, so the
                    // same article in two places yields two rows.
                    foreach (var iA in iAs)
                    {
                        InventoryArticleSummary iAS = new InventoryArticleSummary(as1);
                        iAS.Amount = iA.Amount;
                        iAS.WarehouseStoragePlace = iA.WarehouseStoragePlace;
                        iAS.InventoryArticles.Add(iA);
                        iaS.Add(iAS);

                    }
                }

            }
            return iaS;
        }
    }
}
