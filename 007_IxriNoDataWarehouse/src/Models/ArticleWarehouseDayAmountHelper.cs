/*
 * Per-warehouse day amounts for an article summary. A parent entry names the warehouse or flags an
 * unknown warehouse or an all-warehouses total. It holds dated amounts for the summary and for
 * single article instances, and each instance row also carries its article.
 */
using IxriNo.DataWarehouse.Models.Storable;

using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    public class ArticleWarehouseDayAmountHelperParent
    {
        public ArticleWarehouseDayAmountHelperParent()
        {
            // Both lists start empty rather than null, so callers can add entries straight away.
            ArticleSummaryWarehouseDayAmountHelpers = new List<ArticleWarehouseDayAmountHelper>();
            ArticleInstanceWarehouseDayAmountHelpers = new List<ArticleInstanceWarehouseDayAmountHelper>();
        }

        public bool IsUnknownWarehouse { get; set; }
        public bool IsAllWarehousesEntry { get; set; }
        public ArticleSummary ArticleSummary { get; set; }
        public Warehouse Warehouse { get; set; }
        public List<ArticleWarehouseDayAmountHelper> ArticleSummaryWarehouseDayAmountHelpers { get; set; }
        public List<ArticleInstanceWarehouseDayAmountHelper> ArticleInstanceWarehouseDayAmountHelpers { get; set; }
    }

    public class ArticleWarehouseDayAmountHelper
    {
        public DateTime Date { get; set; }

        public decimal Amount { get; set; }
    }

    public class ArticleInstanceWarehouseDayAmountHelper : ArticleWarehouseDayAmountHelper
    {
        public ArticleInstance Article { get; set; }
    }
}
