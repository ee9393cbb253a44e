/*
 * Builds the definition of a raw mass article flow report: a MySQL script, its output fields and
 * its user filters. The script first fills a temporary table with signed per-article amounts from
 * the latest, non-cancelled, non-deleted revisions of processes of type 1 or 2. It then lists
 * every non-deleted article summary of type 2 and management type 1 with its stored quantity,
 * incoming quantity, an available quantity derived from that temporary table, and sold, ordered
 * and net sold figures limited to the @DateStart to @DateEnd range. The date filters set those two
 * variables through their UserVariables. The manufacturer and group filters hold condition
 * fragments on alias a, the article summary alias of the inner select.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.Visuals.Resources;
using System.Collections.Generic;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {

        public static ReportQuery PrepareMassArticleFlowRawQuery()
        {
            // The temporary table is dropped and rebuilt on each run. In the CASE, ChargedAmount
            // is added for variations 2 and 11 and subtracted for 4. Any other variation yields
            // NULL, which SUM skips. Rows are grouped per root process and article, so each
            // process chain contributes one row per article. AvailableQuantity subtracts the sum
            // of those rows from the summed storage amounts. For example, storage places holding
            // 10 and 5 with RestAmount rows of 3 and 2 give 15 - 5 = 10. With no rows, the
            // coalesce yields the full 15. The translation collection hashcode is concatenated
            // when this method runs, so it is fixed in the returned text.
            ReportQuery query = new ReportQuery()
            {
                TranslationCode = "ReportQueryNameMassArticleFlowRaw",
                Query =
                @"
            {2}
            DROP TEMPORARY TABLE IF EXISTS `massarticleflowtemp`;

            CREATE TEMPORARY TABLE `massarticleflowtemp`  (
              `AnonymoussummaryArticleHashcode` char(40) CHARACTER SET ascii COLLATE ascii_general_ci NOT NULL,
              `RestAmount` decimal(48,15) DEFAULT NULL,
            INDEX (`AnonymoussummaryArticleHashcode`)
            ) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_0900_ai_ci;
              
            INSERT INTO `massarticleflowtemp` (               
	            SELECT  pos.AnonymoussummaryArticleHashcode,
                SUM(
		            CASE 
			            WHEN pr.ProcessVariation = 2 THEN pos.ChargedAmount
			            WHEN pr.ProcessVariation = 4 THEN pos.ChargedAmount*-1
			            WHEN pr.ProcessVariation = 11 THEN pos.ChargedAmount
		            END 
	            ) as RestAmount
	            FROM positions pos INNER JOIN processes pr 
	            ON pos.ProcessHashcode=pr.Hashcode
	            WHERE ( pr.ProcessType = 1 OR pr.ProcessType = 2 )  
	            AND pos.AnonymoussummaryArticleHashcode IS NOT NULL
	            AND pos.ChargedAmount IS NOT NULL
	            AND pr.IsLastRevision = 1 
	            AND pr.IsCancelled = 0
	            AND pr.Deleted = 0 
	            AND pos.Deleted = 0 
	            GROUP BY pr.RootProcessHashcode, pos.AnonymoussummaryArticleHashcode 
            );

            SELECT Name, Barcode, Manufacturer, Quantity, ComingQuantity,
            coalesce(   
                ( SELECT Quantity - coalesce( SUM( RestAmount ), 0 ) as RestAmount FROM(
                    SELECT * from massarticleflowtemp
                ) as temptableAvailable 
                WHERE temptableAvailable.AnonymoussummaryArticleHashcode = temptable1.SummaryHashcode
            ), 0 ) as AvailableQuantity,
            coalesce(( SELECT SUM( ChargedAmount )
            FROM positions p INNER JOIN processes pr ON (p.ProcessHashcode = pr.Hashcode AND p.Deleted = 0 AND pr.Deleted = 0 AND pr.IsCancelled = 0 AND pr.ProcessType = 2 AND pr.ProcessVariation = 2 AND pr.Date >= @DateStart AND pr.Date <= @DateEnd )
            LEFT JOIN position_taxcopies ptcopy ON p.TaxCopyHashcode = ptcopy.Hashcode
            WHERE p.AnonymoussummaryArticleHashcode=temptable1.SummaryHashcode), 0) as SoldQuantity,
            coalesce(( SELECT SUM( ChargedAmount )
            FROM positions p INNER JOIN processes pr ON (p.ProcessHashcode = pr.Hashcode AND p.Deleted = 0 AND pr.Deleted = 0 AND pr.IsCancelled = 0  AND pr.ProcessType = 4 AND pr.ProcessVariation = 10 AND pr.Date >= @DateStart AND pr.Date <= @DateEnd )
            LEFT JOIN position_taxcopies ptcopy ON p.TaxCopyHashcode = ptcopy.Hashcode
            WHERE p.AnonymoussummaryArticleHashcode=temptable1.SummaryHashcode), 0) as OrderedQuantity,
            coalesce(( SELECT SUM( p.TotalPrecalculated / (1+ptcopy.Value/100) )
            FROM positions p INNER JOIN processes pr ON (p.ProcessHashcode = pr.Hashcode AND p.Deleted = 0 AND pr.Deleted = 0 AND pr.IsCancelled = 0 AND pr.ProcessType = 2 AND pr.ProcessVariation = 2 AND pr.Date >= @DateStart AND pr.Date <= @DateEnd )
            LEFT JOIN position_taxcopies ptcopy ON p.TaxCopyHashcode = ptcopy.Hashcode
            WHERE p.AnonymoussummaryArticleHashcode = temptable1.SummaryHashcode ), 0) as SoldValueNet

            FROM (SELECT
                  a.Hashcode as SummaryHashcode,
                  atext.Name,
                  a.Barcode,
                  a.Manufacturer,
                  a.ComingQuantity,
                  ( SELECT COALESCE( Sum( wspa.Amount ), 0 ) FROM warehousestorageplacearticles wspa WHERE wspa.ArticleHashcode = a.Hashcode AND wspa.Deleted = 0 ) as Quantity
                  FROM
                  articlesummaries a
                  LEFT JOIN articlesummarytexts atext
                          ON a.Hashcode = atext.OwnerHashcode AND atext.TranslationCollectionHashcode = '" + DataCollection.CurrentInstance.Configuration.TranslationCollection.Hashcode + "'\r\n" +
                             @"                  WHERE a.ArticleType = 2 AND a.ManagementType = 1 AND a.IsDeleted = 0 {1}
                 ) as temptable1 ",
                ShowRawData = true,
                IsSqLiteCompatible = false
            };

            // These nine fields follow the same order as the nine columns of the final SELECT. The
            // first concatenates strings and the next two take the first value when rows are
            // composed. The remaining six sum their values and format them with N2.
            query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldArticleSummary",
                ComposeMethod = ReportField.ComposeStringConcat
            });
            query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridArticleNumber",
                ComposeMethod = ReportField.ComposeTakeFirst
            });
            query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridManufacturer",
                ComposeMethod = ReportField.ComposeTakeFirst
            });
            // Current level shows Quantity, the sum of non-deleted storage place amounts, which
            // coalesces to 0 for articles that have none.
            query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridCurrentLevel",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridCountComing",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            // AvailableQuantity ignores the date range: the temporary table it reads from has no
            // date condition.
            query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridAvailableQuantity",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            // Sold quantity only counts processes of type 2 with variation 2 whose date lies
            // within the selected range.
            query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridSoldQuantity",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            // Ordered quantity uses the same date bounds but requires process type 4 with
            // variation 10.
            query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridOrderedQuantity",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            // The net total sums SoldValueNet, which strips tax from each line's precalculated
            // total. For example, 119 at a tax value of 19 gives 119 / 1.19 = 100. Lines without a
            // matching tax copy give NULL there, so they add nothing to the sum.
            query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNet",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            // Each of the three date filters sets the same two user variables with their {0} and
            // {1} values. The date range therefore only affects the sold, ordered and net columns.
            // This one has an empty condition fragment, so it adds nothing to the WHERE text
            // itself.
            query.ReportFilter.Add(
                new ReportFilter()
                {
                    TranslationCode = "ReportFilterNameSpecialDate",
                    UserVariables = "SET @DateStart = '{0}'; SET @DateEnd = '{1}';",
                    Query = "",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportSpecialDateFilterUserControl(DataCollection)
                }
            );

            query.ReportFilter.Add(
                new ReportFilter()
                {
                    TranslationCode = "ReportFilterNameYear",
                    UserVariables = "SET @DateStart = '{0}'; SET @DateEnd = '{1}';",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportYearFilterUserControl(DataCollection)
                }
            );

            query.ReportFilter.Add(
                new ReportFilter()
                {
                    TranslationCode = "ReportFilterNameDate",
                    UserVariables = "SET @DateStart = '{0}'; SET @DateEnd = '{1}';",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportDateFilterUserControl(DataCollection)
                }
            );

            // The entered text replaces {0} between two wildcards, so any manufacturer containing
            // it matches. The control's label is looked up in the current translation collection.
            ReportFilter reportFilterManufacturer = new ReportFilter()
            {
                TranslationCode = "FormManufacturer",
                Query = "a.Manufacturer LIKE '%{0}%'",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportTextFilterUserControl(
                        DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormManufacturer")
                    )
            };
            query.ReportFilter.Add(reportFilterManufacturer);

            // The {0} placeholder must become a list that can be compared with
            // ArticleGroupHashcode inside IN(...). The control is given the current instance and
            // limited to the Selling and Consumable article types.
            ReportFilter reportFilterArticleGroup = new ReportFilter()
            {
                TranslationCode = "FormArticleGroup",
                Query = "a.ArticleGroupHashcode IN({0})",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportArticleGroupFilterUserControl(
                        DataCollection.CurrentInstance,
                        new List<ArticleType>() { ArticleType.Selling, ArticleType.Consumable })
            };
            query.ReportFilter.Add(reportFilterArticleGroup);
            // The caller receives the query with all nine fields and five filters attached.
            // Placeholders and user variables are still unresolved at this point.
            return query;
        }
    }
}
