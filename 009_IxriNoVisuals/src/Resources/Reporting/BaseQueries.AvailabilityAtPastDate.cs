/*
 * Builds two report definitions that reconstruct stock at a chosen past date from today's data.
 * Each ReportQuery holds a MySQL statement with three placeholders: {2} comes before the
 * statement, where the date filter's SET statement fits; {0} is the SELECT list, where the
 * ReportField column expressions fit; {1} follows the fixed WHERE conditions, where the filter
 * conditions fit. Both reports share the same date, warehouse, trade and article filters. Mass
 * articles are totalled per article and warehouse, while instance articles get one row per article
 * with a located storage place and an availability flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {

        /// <summary>
        /// Creates the past-date stock report for mass articles without serials. It starts from the
        /// current amounts in WarehouseStoragePlaceArticles and adds back what was delivered since
        /// the chosen date.
        /// </summary>
        public static ReportQuery PrepareMassArticleAvailabilityAtPastDate()
        {
            // The cumulatedAdsh subquery sums DeliveredQuantity per article and warehouse for all
            // non-deleted rows dated at or after @date. It is matched to each storage-place row
            // through that row's warehouse, so every group adds exactly one delta. Worked example:
            // current amount 5, then 3 delivered and 1 returned as -1 since the date, gives delta
            // 2 and a past quantity of 7. The Deleted checks on wspa, wsp and w sit in WHERE, so
            // articles with no storage-place entry are dropped.
            ReportQuery query = new ReportQuery()
            {
                TranslationCode = "PrepareMassArticleAvailabilityAtPastDate",
                Query =
                @"{2}
                SELECT {0}
                FROM articles a

                LEFT JOIN WarehouseStoragePlaceArticles wspa
                    ON wspa.ArticleHashcode = a.Hashcode

                LEFT JOIN (
	                SELECT adsh2.ArticleHashcode, SUM( adsh2.DeliveredQuantity ) as delta, w.Hashcode AS WarehouseHashcode
	                FROM articledeliverystatushelper adsh2
	                LEFT JOIN warehousestorageplace wsp
		                ON wsp.Hashcode = adsh2.WarehouseStoragePlaceHashcode
	                LEFT JOIN warehouse w
		                ON w.Hashcode = wsp.WarehouseHashcode
	                WHERE adsh2.Date >= @date
	                AND adsh2.DeliveredQuantity != 0
	                AND adsh2.Deleted = 0
	                GROUP BY adsh2.ArticleHashcode, w.Hashcode
                ) AS cumulatedAdsh 
	                ON cumulatedAdsh.ArticleHashcode = wspa.ArticleHashcode
	                AND cumulatedAdsh.WarehouseHashcode = ( SELECT wsp3.WarehouseHashcode FROM warehousestorageplace wsp3 WHERE wsp3.Hashcode = wspa.WarehouseStoragePlaceHashcode )

                LEFT JOIN warehousestorageplace wsp
	                ON wsp.Hashcode = wspa.WarehouseStoragePlaceHashcode
    
                LEFT JOIN warehouse w
	                ON w.Hashcode = wsp.WarehouseHashcode

                WHERE wspa.Deleted = 0
                AND a.Deleted = 0
                AND wsp.Deleted = 0
                AND w.Deleted = 0
                AND a.UseSerials = false
                AND a.IsMassArticle = 1 -- Nur Massenartikel
                {1}
                GROUP BY wspa.ArticleHashcode, w.Hashcode
                ORDER BY a.Name;",
                ShowRawData = true,
                IsSqLiteCompatible = false,
                ReportFields = new List<ReportField>()
                {
                    new ReportField()
                    {
                        // The column expressions are mostly raw hashcodes, turned into display
                        // values by converters that read DataCollection. Scan codes come from a
                        // per-article subquery that joins the non-deleted codes with ", ". The
                        // quantity column adds the single delta to the summed amounts, and IFNULL
                        // turns a missing delta or amount into 0.
                        TranslationCode = "GridWarehouse",
                        Query = "w.Hashcode",
                        ResultConverter = new WarehouseResultConverter( DataCollection ),
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField()
                    {
                        TranslationCode = "GridArticle",
                        Query = "a.SummaryHashcode",
                        ResultConverter = new ArticleSummaryResultConverter( DataCollection ),
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField()
                    {
                        TranslationCode = "GridArticleNumber",
                        Query = "a.ArticleNumber",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField()
                    {
                        TranslationCode = "GridBarcode",
                        Query = "a.Barcode",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField()
                    {
                        TranslationCode = "GridScanCodes",
                        Query = "( SELECT GROUP_CONCAT( Code SEPARATOR ', ' ) FROM scancodes sc WHERE sc.OwnerType = 1 AND sc.OwnerHashcode = a.Hashcode AND sc.IsDeleted = 0 ) AS ScanCodes",
                        ComposeMethod = ReportField.ComposeTakeFirst
                    },
                    new ReportField()
                    {
                        TranslationCode = "GridQuantity",
                        Query = "SUM( IFNULL( wspa.Amount, 0 ) ) + IFNULL( cumulatedAdsh.delta, 0 ) AS Quantity",
                        ComposeMethod = ReportField.ComposeTakeFirst
                    }
                },
                ReportFilter = new List<ReportFilter>()
                {
                    new ReportFilter()
                    {
                        // The date is cut to midnight, and the subquery uses Date >= @date, so
                        // deliveries on the chosen day count as after it. The result is therefore
                        // stock at the start of that day. The date control caps the choice at the
                        // current time. The article filter only offers summaries that match the
                        // query's own mass, non-serial restriction.
                        TranslationCode = "ReportFilterDate",
                        UserVariables = "SET @date = DATE_FORMAT('{0}', '%Y-%m-%d 00:00:00');",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportSingleDateFilterUserControl( DataCollection.CurrentInstance, maxValue: DateTime.Now )
                    },
                    new ReportFilter()
                    {
                        TranslationCode = "ReportFilterWarehouse",
                        Query = "w.Hashcode = '{0}'",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportWarehouseFilterUserControl( DataCollection )
                    },
                    new ReportFilter()
                    {
                        TranslationCode = "ReportFilterTrade",
                        Query = "a.TradeHashcode = '{0}'",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportTradeFilterUserControl( DataCollection.CurrentInstance )
                    },
                    new ReportFilter()
                    {
                        TranslationCode = "ReportFilterArticle",
                        Query = "a.SummaryHashcode = '{0}'",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportArticleSummaryFilterUserControl( DataCollection.CurrentInstance, s => s != null && s.ManagementType == ArticleManagementType.MassArticle && !s.UseSerials )
                    },
                }
            };

            // Every call builds new filter controls and converters, so no instance is shared
            // between report runs.
            return query;
        }


        /// <summary>
        /// Creates the past-date availability report for instance articles. It finds where each
        /// instance was last taken in on or before the date, and whether it was delivered out again
        /// after that.
        /// </summary>
        public static ReportQuery PrepareInstanceArticleAvailabilityAtPastDate()
        {
            // The outerAdsh subquery picks each article's latest non-deleted row with negative
            // DeliveredQuantity dated at or before @date. That row's storage place is used as the
            // location, and the article's current place is used when no such row exists. Deleted
            // storage places and warehouses are filtered in the ON clauses rather than in WHERE,
            // so the article row is kept with empty location columns. @tmpAdshDate is reset before
            // the SELECT so that no value from an earlier run on the same connection is read.
            ReportQuery query = new ReportQuery()
            {
                TranslationCode = "PrepareInstanceArticleAvailabilityAtPastDate",
                Query =
                @"{2}
                SET @tmpAdshDate = NULL;
                SELECT {0}
                FROM articles a
                LEFT JOIN (
                    -- Letzte Warenannahme, relativ zum eingegebenen Datum herausfinden.
	                SELECT adsh.*
	                FROM articledeliverystatushelper adsh
	                INNER JOIN ( 
		                SELECT adsh2.ArticleHashcode, MAX( adsh2.Date ) as maxDate
		                FROM articledeliverystatushelper adsh2
		                WHERE adsh2.Date <= @date
		                AND adsh2.DeliveredQuantity < 0
		                AND adsh2.Deleted = 0
		                GROUP BY adsh2.ArticleHashcode
	                ) AS lastadsh ON
		                lastadsh.maxDate = adsh.Date
		                AND lastadsh.ArticleHashcode = adsh.ArticleHashcode
                        AND adsh.DeliveredQuantity < 0
		                AND adsh.Deleted = 0
                ) AS outerAdsh 
	                ON outerAdsh.ArticleHashcode = a.Hashcode
                LEFT JOIN warehousestorageplace wsp
	                ON wsp.Hashcode = CASE 
		                WHEN outerAdsh.Hashcode IS NULL THEN a.WarehouseStoragePlaceHashcode
		                ELSE outerAdsh.WarehouseStoragePlaceHashcode 
	                END -- Wenn gar kein ADSH existiert, dann nehmen wir den aktuellen Lagerplatz des Artikels.
	                AND wsp.Deleted = 0
                LEFT JOIN warehouse w
	                ON w.Hashcode = wsp.WarehouseHashcode
	                AND w.Deleted = 0
                WHERE a.Deleted = 0
                AND a.IsMassArticle = 0 -- Nur Instanzen
                AND ArticleType NOT IN ( 3, 7 ) -- kein Crew und kein Bestandslos.
                {1}
                ORDER BY a.Name;",
                ShowRawData = true,
                IsSqLiteCompatible = false,
                ReportFields = new List<ReportField>()
                {
                    new ReportField()
                    {
                        // GridRetreived shows the date of the last intake row. The GridDelivered
                        // subquery finds the newest row with DeliveredQuantity = 1 dated at or
                        // before @date and at or after that intake. It stores the result in
                        // @tmpAdshDate, and GridIsAvailable, placed after it in the list, reads
                        // that value. Worked example: intake on day 3, delivery on day 5, chosen
                        // date day 7 gives DeliveredDate day 5 and unavailable. If the intake was
                        // on day 6 instead, the day-5 delivery no longer qualifies, so the date is
                        // NULL and the article shows as available.
                        TranslationCode = "GridWarehouse",
                        Query = "w.Hashcode",
                        ResultConverter = new WarehouseResultConverter( DataCollection ),
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField()
                    {
                        TranslationCode = "GridWarehouseStoragePlace",
                        Query = "wsp.Hashcode",
                        ResultConverter = new WarehouseStoragePlaceResultConverter( DataCollection ),
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField()
                    {
                        TranslationCode = "GridArticle",
                        Query = "a.SummaryHashcode",
                        ResultConverter = new ArticleSummaryResultConverter( DataCollection ),
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField()
                    {
                        TranslationCode = "GridArticleNumber",
                        Query = "a.ArticleNumber",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField()
                    {
                        TranslationCode = "GridBarcode",
                        Query = "a.Barcode",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField()
                    {
                        TranslationCode = "GridSerialNumber",
                        Query = "a.SerialNumber",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField()
                    {
                        TranslationCode = "GridScanCodes",
                        Query = "( SELECT GROUP_CONCAT( Code SEPARATOR ', ' ) FROM scancodes sc WHERE sc.OwnerType = 1 AND sc.OwnerHashcode = a.Hashcode AND sc.IsDeleted = 0 ) AS ScanCodes",
                        ComposeMethod = ReportField.ComposeTakeFirst
                    },
                    new ReportField()
                    {
                        TranslationCode = "GridRetreived",
                        Query = "outerAdsh.Date",
                        ComposeMethod = ReportField.ComposeTakeFirst
                    },
                    new ReportField()
                    {
                        TranslationCode = "GridDelivered",
                        Query = @"@tmpAdshDate := ( SELECT deliveredAdsh.Date 
                            FROM articledeliverystatushelper deliveredAdsh
                            WHERE deliveredAdsh.ArticleHashcode = a.Hashcode
                            AND deliveredAdsh.DeliveredQuantity = 1
                            AND deliveredAdsh.Date <= @date -- Älter als das eingegebene Datum
                            AND ( outerAdsh.Hashcode IS NULL OR deliveredAdsh.Date >= outerAdsh.Date ) -- aber neuer als die letzte Warenannahme, wenn existent.
                            ORDER BY deliveredAdsh.Date DESC
                            LIMIT 1 
                        ) AS DeliveredDate",
                        ComposeMethod = ReportField.ComposeTakeFirst
                    },
                    new ReportField()
                    {
                        TranslationCode = "GridIsAvailable",
                        Query = "CASE WHEN @tmpAdshDate IS NULL THEN 1 ELSE 0 END AS Quantity",
                        ResultConverter = new BoolResultConverter(),
                        ComposeMethod = ReportField.ComposeTakeFirst
                    }
                },
                ReportFilter = new List<ReportFilter>()
                {
                    new ReportFilter()
                    {
                        // The date is set to the last second of the chosen day, so the intake and
                        // delivery comparisons (<= @date) include everything recorded on that day.
                        // The article filter offers only summaries managed as instances.
                        TranslationCode = "ReportFilterDate",
                        UserVariables = "SET @date = DATE_FORMAT('{0}', '%Y-%m-%d 23:59:59');",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportSingleDateFilterUserControl( DataCollection.CurrentInstance, maxValue: DateTime.Now )
                    },
                    new ReportFilter()
                    {
                        TranslationCode = "ReportFilterWarehouse",
                        Query = "w.Hashcode = '{0}'",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportWarehouseFilterUserControl( DataCollection )
                    },
                    new ReportFilter()
                    {
                        TranslationCode = "ReportFilterTrade",
                        Query = "a.TradeHashcode = '{0}'",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportTradeFilterUserControl( DataCollection.CurrentInstance )
                    },
                    new ReportFilter()
                    {
                        TranslationCode = "ReportFilterArticle",
                        Query = "a.SummaryHashcode = '{0}'",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportArticleSummaryFilterUserControl( DataCollection.CurrentInstance, s => s != null && s.ManagementType == ArticleManagementType.Instance )
                    },
                }
            };

            // Like the mass report, each call returns a freshly built definition.
            return query;
        }

    }
}
