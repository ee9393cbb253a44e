/*
 * Combines inventories into one row per article name, with a detected quantity recorded for each
 * inventory's position in the given list.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller
{
    public class ComparisonArticleCountController
    {
        public static List<ComparisonArticleCount> CompareInventories(List<Inventory> inventories)
        {
            List<ComparisonArticleCount> returnValue = new List<ComparisonArticleCount>();
            for (int i = 0; i < inventories.Count; i++)
            {
                for (int j = 0; j < inventories[i].InventoryArticles.Count; j++)
                {
                    // Rows are matched by the article's name, so equal names across inventories
                    // share one row.
                    ComparisonArticleCount tempComparison = ComparisonArticleCount.GetComparisonArticleCount(returnValue, inventories[i].InventoryArticles[j].Name);
                    if (tempComparison == null)
                    {
                        tempComparison = new ComparisonArticleCount();
                        tempComparison.Article = inventories[i].InventoryArticles[j].Name;
                        returnValue.Add(tempComparison);
                    }
                    // The inventory index i tells which column of the row receives this detected
                    // quantity.
                    ComparisonArticleCount.IncreaseCount(tempComparison, i, inventories[i].InventoryArticles[j].DetectedQuantity);
                }
            }
            return returnValue;
        }
    }
}
