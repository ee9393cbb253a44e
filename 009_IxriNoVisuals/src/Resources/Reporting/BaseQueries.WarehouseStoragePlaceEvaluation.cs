/*
 * Builds three warehouse evaluation reports: stock by article instance, stock by serial number,
 * and stock of bulk articles without serials. Each is a ReportQuery holding one MySQL statement,
 * its grid columns and exactly two user filters. Every statement leaves two placeholders: {0} in
 * the outer SELECT, matching the field expressions that read tbl columns, and {1} inside the inner
 * WHERE, where the filter expressions on asum and w are in scope. Article names come from the
 * translation collection of DataCollection.CurrentInstance's configuration, which is read and
 * concatenated in when a method runs, so a report built earlier keeps the collection it was built
 * with. All three results sort by warehouse with storage place, then name.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        /// <summary>
        /// Reports each non-deleted article instance with a nonzero precalculated amount, one row
        /// per instance, with its storage place, amount and purchasing price.
        /// </summary>
        public static ReportQuery PrepareWarehouseStoragePlaceInstanceEvaluationQuery()
        {
            ReportQuery reportQuery = new ReportQuery();
            reportQuery.TranslationCode = "PrepareWarehouseStoragePlaceInstanceEvaluation";
            // The text join is LEFT, so instances without a name in the current collection still
            // appear with a null Name. In MySQL, CONCAT yields NULL when any part is NULL, so an
            // instance without a storage place or warehouse gets a null WarehouseStoragePlace,
            // which sorts first. Rows of article type 8 are kept only when the instance has no
            // supplier hash code; every other type passes that test unconditionally.
            reportQuery.Query = @"SELECT {0} FROM (
	                SELECT
	                    a.ArticleNumber,
	                    atext.Name, 
	                    asum.Manufacturer,
	                    CONCAT(w.Name, ' (', wsp.StoragePlace, ')') AS WarehouseStoragePlace,
	                    a.AmountPrecalculated AS Amount,
	                    a.PurchasingPrice AS PurchasingPrice
                    FROM articleinstances a
                    INNER JOIN articlesummaries asum ON asum.Hashcode = a.SummaryHashcode
                    LEFT JOIN articlesummarytexts atext
                    ON asum.Hashcode = atext.OwnerHashcode AND atext.TranslationCollectionHashcode = '" + DataCollection.CurrentInstance.Configuration.TranslationCollection.Hashcode + @"'
                          
                    LEFT JOIN warehousestorageplace wsp 
	                    ON a.WarehouseStoragePlaceHashcode = wsp.Hashcode
                    LEFT JOIN warehouse w 
	                    ON wsp.WarehouseHashcode = w.Hashcode
                    WHERE a.IsDeleted = 0
                    AND asum.IsDeleted = 0
                    AND a.AmountPrecalculated != 0 {1}
                    AND ( asum.ArticleType != 8 OR ( asum.ArticleType = 8 AND a.SupplierHashcode IS NULL ) )
                ) AS tbl
                ORDER BY tbl.WarehouseStoragePlace, tbl.Name;";

            reportQuery.ShowRawData = true;
            // The statement is written for MySQL, so it is flagged as not SQLite-compatible.
            reportQuery.IsSqLiteCompatible = false;
            // Field expressions reference the derived table alias tbl, so any new column must
            // first be selected inside the inner query. Text columns use take-first composition,
            // while amount and price are the numeric, summed columns.
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridArticleNumber", Query = "tbl.ArticleNumber", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridName", Query = "tbl.Name", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridManufacturer", Query = "tbl.Manufacturer", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridWarehouseStoragePlace", Query = "tbl.WarehouseStoragePlace", ComposeMethod = ReportField.ComposeTakeFirst });
            // N0 and N2 are .NET numeric format strings: whole numbers and two decimals
            // respectively.
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridAmount", Query = "tbl.Amount", IsNumeric = true, ComposeMethod = ReportField.ComposeSum, Format = "N0" });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridPurchasingPrice", Query = "tbl.PurchasingPrice", ComposeMethod = ReportField.ComposeSum, IsNumeric = true, Format = "N2" });

            // The article type filter's {0} stands unquoted, as a number, while the warehouse
            // filter quotes its {0} as a hash code string. A new filter must use the same
            // inner-query aliases.
            reportQuery.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterNameArticleType", Query = "( asum.ArticleType = {0} )", IsEnabled = true, UserEditable = true, Modifier = new ReportArticleTypeFilterUserControl(DataCollection) });
            reportQuery.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterWarehouse", Query = "( w.Hashcode = '{0}' )", IsEnabled = true, UserEditable = true, Modifier = new ReportWarehouseFilterUserControl(DataCollection) });

            return reportQuery;
        }

        /// <summary>
        /// Reports non-deleted serial numbers that are still in stock, one row per serial with
        /// Amount fixed at 1, so summing Amount counts serials.
        /// </summary>
        public static ReportQuery PrepareWarehouseStoragePlaceSerialsEvaluationQuery()
        {
            ReportQuery reportQuery = new ReportQuery();
            reportQuery.TranslationCode = "PrepareWarehouseStoragePlaceSerialsEvaluation";
            // PurchasingPrice is the discounted single price of a position linked to the serial
            // through positionserials, in a non-deleted process of type 4 and variation 10; a null
            // discount counts as zero. Example: SinglePrice 200 and Discount 15 give 200 * (1 - 15
            // / 100) = 170. LIMIT 1 keeps one value when several positions match, and COALESCE
            // turns no match into 0. The outersdsh join attaches the helper row at each serial's
            // newest date among action types 3 and 5. The WHERE then keeps serials that have no
            // such row or whose row is type 5, dropping those last marked 3.
            reportQuery.Query = @"SELECT {0}
                FROM (
                SELECT
	                s.SerialNumber,
                    asum.Barcode,
	                atext.Name, 
	                asum.Manufacturer,
	                CONCAT(w.Name, ' (', wsp.StoragePlace, ')') AS WarehouseStoragePlace,
	                1 AS Amount,
                    COALESCE( ( 
	                SELECT pos.SinglePrice * ( 1 - ( IFNULL( pos.Discount, 0 ) / 100 ) )
	                FROM positions pos
                    INNER JOIN processes p
		                ON p.Hashcode = pos.ProcessHashcode
	                INNER JOIN positionserials ps
		                ON ps.PositionHashcode = pos.Hashcode
	                WHERE ps.Deleted = 0
	                AND pos.Deleted = 0
                    AND p.Deleted = 0
                    AND p.ProcessVariation IN ( 10 )
                    AND p.ProcessType = 4
                    AND ps.SerialHashcode = s.Hashcode
                    LIMIT 1
	                ), 0 ) AS PurchasingPrice
                FROM articleserials s
                INNER JOIN articlesummaries asum ON asum.Hashcode = s.ArticleHashcode
                LEFT JOIN articlesummarytexts atext
                    ON asum.Hashcode = atext.OwnerHashcode AND atext.TranslationCollectionHashcode = '" + DataCollection.CurrentInstance.Configuration.TranslationCollection.Hashcode + @"'
                LEFT JOIN warehousestorageplace wsp 
	                ON s.WarehouseStoragePlaceHashcode = wsp.Hashcode
                LEFT JOIN warehouse w
	                ON wsp.WarehouseHashcode = w.Hashcode
                LEFT JOIN (
	                -- Letzte Warenannahme, relativ zum eingegebenen Datum herausfinden.
	                SELECT sdsh.*
	                FROM serialdeliverystatushelper sdsh
	                INNER JOIN ( 
		                SELECT sdsh2.SerialHashcode, MAX( sdsh2.Date ) as maxDate
		                FROM serialdeliverystatushelper sdsh2
		                WHERE sdsh2.ActionType IN ( 3, 5 ) -- Delivered, Returned
		                AND sdsh2.Deleted = 0
		                GROUP BY sdsh2.SerialHashcode
	                ) AS lastsdsh ON
		                lastsdsh.maxDate = sdsh.Date
		                AND lastsdsh.SerialHashcode = sdsh.SerialHashcode
		                AND sdsh.Deleted = 0
                ) AS outersdsh 
	                ON outersdsh.SerialHashcode = s.Hashcode
                WHERE s.Deleted = 0
                AND ( outersdsh.ActionType IS NULL OR outersdsh.ActionType = 5 ) {1}
                ) AS tbl
                ORDER BY tbl.WarehouseStoragePlace, tbl.Name;";

            reportQuery.ShowRawData = true;
            reportQuery.IsSqLiteCompatible = false;
            // Same columns as the instance report, with serial number and barcode in place of the
            // article number.
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridSerialNumber", Query = "tbl.SerialNumber", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridBarcode", Query = "tbl.Barcode", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridName", Query = "tbl.Name", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridManufacturer", Query = "tbl.Manufacturer", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridWarehouseStoragePlace", Query = "tbl.WarehouseStoragePlace", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridAmount", Query = "tbl.Amount", IsNumeric = true, ComposeMethod = ReportField.ComposeSum, Format = "N0" });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridPurchasingPrice", Query = "tbl.PurchasingPrice", ComposeMethod = ReportField.ComposeSum, IsNumeric = true, Format = "N2" });

            // Same two filters as the instance report; asum and w are in scope here inside the
            // inner query as well.
            reportQuery.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterNameArticleType", Query = "( asum.ArticleType = {0} )", IsEnabled = true, UserEditable = true, Modifier = new ReportArticleTypeFilterUserControl(DataCollection) });
            reportQuery.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterWarehouse", Query = "( w.Hashcode = '{0}' )", IsEnabled = true, UserEditable = true, Modifier = new ReportWarehouseFilterUserControl(DataCollection) });

            return reportQuery;
        }

        /// <summary>
        /// Reports bulk articles with ManagementType 1 and no serials, summing stock per article,
        /// warehouse and storage place and dropping groups whose sum is null or zero. The average
        /// purchasing price comes from the cte, which is keyed by article only, so all storage
        /// places of one article show the same value. COALESCE shows 0 for articles without
        /// matching purchases. Because the WHERE requires w.Deleted and wsp.Deleted to be 0, stock
        /// rows without a storage place or warehouse drop out despite the LEFT JOINs.
        /// </summary>
        public static ReportQuery PrepareWarehouseStoragePlaceMassArticlesEvaluationQuery()
        {
            ReportQuery reportQuery = new ReportQuery();
            reportQuery.TranslationCode = "PrepareWarehouseStoragePlaceMassArticlesEvaluation";
            // The cte walks each article's purchase positions (process type 4, variation 10, not
            // cancelled) newest first. restAmount is the total stock over all storage places minus
            // the running ChargedAmount, portion is the part of a position still needed, and lag
            // is the newer row's restAmount. Rows with lag > 0 or no lag are averaged, weighted by
            // portion. Example: stock 10 with positions 6 at 5.00, 8 at 4.00 and 3 at 3.00 gives
            // restAmount 4, -4, -7, portions 6, 4, -4 and lags null, 4, -4. The first two rows
            // remain, so (6*5 + 4*4) / 10 = 4.60.
            reportQuery.Query = @"WITH cte AS (
	            SELECT *, SUM(tbl2.SinglePurchasingPrice * tbl2.portion) / SUM(tbl2.portion) AS AvgPurchasingPrice
	            FROM (
		            SELECT *, 
		            LAG(tbl.restAmount) OVER ( PARTITION BY tbl.ArticleSummaryHashcode ORDER BY tbl.Date DESC) AS `lag`,
		            CASE 
			            WHEN tbl.restAmount < 0 THEN tbl.ChargedAmount + tbl.restAmount
			            ELSE tbl.ChargedAmount
		            END AS portion
		            FROM (
                        SELECT pr.Date, asum.Hashcode AS ArticleSummaryHashcode, pos.ChargedAmount,  pos.SinglePrice * ( 1 - ( IFNULL( pos.Discount, 0 ) / 100 ) ) AS SinglePurchasingPrice,
			                tmpwspa.SumAmount, 
			                tmpwspa.SumAmount - SUM(pos.ChargedAmount) OVER ( PARTITION BY asum.Hashcode ORDER BY pr.Date DESC ROWS BETWEEN UNBOUNDED PRECEDING AND CURRENT ROW ) AS restAmount
			            FROM positions pos
                        INNER JOIN processes pr
				            ON pr.Hashcode = pos.ProcessHashcode
			            INNER JOIN articlesummaries asum
					            ON asum.Hashcode = pos.AnonymoussummaryArticleHashcode
			            INNER JOIN (
					            SELECT SUM(Amount) AS SumAmount, wspa.ArticleHashcode 
                                FROM warehousestorageplacearticles wspa 
                                WHERE wspa.Deleted = 0 
                                GROUP BY wspa.ArticleHashcode 
			            ) AS tmpwspa
					            ON asum.Hashcode = tmpwspa.ArticleHashcode
			            WHERE pr.ProcessVariation = 10
                        AND pr.ProcessType = 4
			            AND pr.Deleted = 0
			            AND pr.IsCancelled = 0
			            AND pos.Deleted = 0
                        AND asum.IsDeleted = 0
			            ORDER BY pr.Date DESC
		            ) AS tbl
	            ) AS tbl2
	            WHERE tbl2.`lag` IS NULL OR tbl2.`lag` > 0
	            GROUP BY tbl2.ArticleSummaryHashcode
	            ORDER BY tbl2.Date DESC
            ) SELECT {0} FROM (
	            SELECT
		            asum.Barcode,
		            atext.Name, 
		            asum.Manufacturer,
		            CONCAT(w.Name, ' (', wsp.StoragePlace, ')') AS WarehouseStoragePlace,
		            SUM( wspa.Amount ) AS Amount,
		            COALESCE(cte.AvgPurchasingPrice, 0) AS AveragePurchasingPrice
	            FROM articlesummaries asum
	            INNER JOIN warehousestorageplacearticles wspa 
		            ON asum.Hashcode = wspa.ArticleHashcode
	            LEFT JOIN warehousestorageplace wsp 
		            ON wspa.WarehouseStoragePlaceHashcode = wsp.Hashcode
	            LEFT JOIN warehouse w 
		            ON wsp.WarehouseHashcode = w.Hashcode
				LEFT JOIN articlesummarytexts atext
                    ON asum.Hashcode = atext.OwnerHashcode AND atext.TranslationCollectionHashcode = '" + DataCollection.CurrentInstance.Configuration.TranslationCollection.Hashcode + @"'
	            LEFT JOIN cte
		            ON cte.ArticleSummaryHashcode = asum.Hashcode
	            WHERE asum.IsDeleted = 0
                AND w.Deleted = 0
                AND wsp.Deleted = 0
                AND wspa.Deleted = 0
	            AND asum.ManagementType = 1
                AND asum.UseSerials = 0 {1}
                GROUP BY asum.Hashcode, w.Hashcode, wsp.Hashcode
	            HAVING Amount IS NOT NULL AND Amount != 0
            ) AS tbl
            ORDER BY tbl.WarehouseStoragePlace, tbl.Name;";

            reportQuery.ShowRawData = true;
            reportQuery.IsSqLiteCompatible = false;
            // There is no article number column here; barcode identifies the article, and the
            // price column holds the cte average rather than a per-row purchase price.
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridBarcode", Query = "tbl.Barcode", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridName", Query = "tbl.Name", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridManufacturer", Query = "tbl.Manufacturer", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridWarehouseStoragePlace", Query = "tbl.WarehouseStoragePlace", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridAmount", Query = "tbl.Amount", IsNumeric = true, ComposeMethod = ReportField.ComposeSum, Format = "N0" });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridAveragePurchasingPriceNormalized", Query = "tbl.AveragePurchasingPrice", ComposeMethod = ReportField.ComposeSum, IsNumeric = true, Format = "N2" });

            // These filters land at {1}, after asum.UseSerials = 0 and before GROUP BY, so they
            // restrict stock rows before summing.
            reportQuery.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterNameArticleType", Query = "( asum.ArticleType = {0} )", IsEnabled = true, UserEditable = true, Modifier = new ReportArticleTypeFilterUserControl(DataCollection) });
            reportQuery.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterWarehouse", Query = "( w.Hashcode = '{0}' )", IsEnabled = true, UserEditable = true, Modifier = new ReportWarehouseFilterUserControl(DataCollection) });

            return reportQuery;
        }
    }
}
