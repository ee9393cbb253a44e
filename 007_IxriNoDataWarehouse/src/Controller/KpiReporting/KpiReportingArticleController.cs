/*
 * Builds an article-level KPI report with one row per article name and article group, giving
 * quantity, net turnover and contribution margin for each month. GetReportFields defines the two
 * leading text columns and lets KpiReportingBaseController append the remaining column
 * definitions. GetDataFromQuery fills rows whose first two cells follow that same order. To do so
 * it calls SelectDataFromDatabase, which fills a SQL template and reads per-month aggregates
 * through GetSelectionResultHelperByExecutingQuery. It then groups those results, gives each group
 * a zero slot for every report month, adds the queried sums into the slots and turns each group
 * into a row of sortable cells.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;

namespace IxriNo.DataWarehouse.Controller.KpiReporting
{
    public class KpiReportingArticleController
    {
        /// <summary>
        /// Column 0 is the article name and column 1 the article group, both with an empty query
        /// and the take-first compose method; every further column comes from
        /// AddBaseFieldsToOwnReportFields, which receives the dates and flags.
        /// </summary>
        public static Dictionary<int, ReportField> GetReportFields( DateTime start, DateTime end, bool yearOverYearComparison, bool addSumColumns )
        {
            Dictionary< int, ReportField > reportFields = new Dictionary< int, ReportField >();

            int reportFieldIndex = 0;
            string translationCode = "ARTICLE";

            ReportField reportFieldArtikelName = new ReportField
            {
                TranslationCode = translationCode,
                Query = "",
                ComposeMethod = ReportField.ComposeTakeFirst
            };

            reportFields.Add( reportFieldIndex,  reportFieldArtikelName );
            reportFieldIndex += 1;

            string translationCodeArticleGroup = "ArticleGroup";

            ReportField reportFieldArticleGroup = new ReportField
            {
                TranslationCode = translationCodeArticleGroup,
                Query = "",
                ComposeMethod = ReportField.ComposeTakeFirst
            };

            reportFields.Add( reportFieldIndex,  reportFieldArticleGroup );

            bool addArticleColumns = true;
            // The dictionary already holds keys 0 and 1 when it is passed on, so the base
            // controller extends the same instance.
            KpiReportingBaseController.AddBaseFieldsToOwnReportFields( start, end, yearOverYearComparison, addSumColumns, addArticleColumns, reportFields );

            return reportFields;
        }
        /// <summary>
        /// Produces one ReportDataRow per distinct pair of article name and article group: article
        /// name and group first, optional sum columns after them, then three cells per month in the
        /// order given by yearMonthByIndex.
        /// </summary>
        public static List<ReportDataRow> GetDataFromQuery( Database Client, DateTime start, DateTime end, bool dateModeInvoiceDate, bool addSumColumn, bool yearOverYearComparison, bool hideArchivedDeleted, ArticleSummary article, ArticleGroup articleGroup )
        {
            bool hideEmptyRows = true;

            List<ReportDataRow> dataRows = new List<ReportDataRow>();

            // The widened select range from the base controller is used only for the database
            // query, while start and end stay the report range stored on each group.
            KpiReportingBaseController.GetStartEndToSelect( start, end, yearOverYearComparison, out DateTime startSelect, out DateTime endSelect );

            // Jetzt brauche ich die Anzahl der Monate ...

            int amountMonths = KpiReportingBaseController.GetAmountMonths( start, end, yearOverYearComparison );

            // Maps a month index from 0 to amountMonths - 1 to a year and month, and fixes the
            // order of the monthly cell triples in every row.
            var yearMonthByIndex = KpiReportingBaseController.GetYearMonthByIndex( start, end, yearOverYearComparison );

            List< ArticleSelectionResultHelper > selectionResultHelpers = SelectDataFromDatabase( startSelect, endSelect, dateModeInvoiceDate, hideArchivedDeleted, article, articleGroup );

            List< ArticleSelectionResultHelperGroup > selectionResultGroup = new List< ArticleSelectionResultHelperGroup >();

            // Groups are created in the order their pair first appears; the query results arrive
            // sorted by name, so rows come out sorted by article name.
            foreach( ArticleSelectionResultHelper selectionResultHelper in selectionResultHelpers )
            {
                // Diesen Artikel bereits vorhanden?

                if( selectionResultGroup.Count( srhg => srhg.ArticleName == selectionResultHelper.ArticleName 
                    && srhg.ArticleGroup == selectionResultHelper.ArticleGroup ) == 0 )
                {
                    // Different article hashcodes that share a name and group collapse into this
                    // one group, because the check above compares only the two strings; a null
                    // group matches another null group.
                    ArticleSelectionResultHelperGroup selectionResultHelperArticle = new ArticleSelectionResultHelperGroup();
                    selectionResultHelperArticle.Start = start;
                    selectionResultHelperArticle.End = end;

                    selectionResultHelperArticle.ArticleName = selectionResultHelper.ArticleName;
                    selectionResultHelperArticle.ArticleGroup = selectionResultHelper.ArticleGroup;

                    selectionResultGroup.Add( selectionResultHelperArticle );
                }
            }

            // Wir müssen für jeden Artikel die Monatsliste füllen ...

            foreach( ArticleSelectionResultHelperGroup selectionResultGroupItem in selectionResultGroup )
            {
                // Every group gets exactly amountMonths zeroed slots, so months without sales
                // still produce zero cells and all rows have the same width.
                for( int i = 0; i < amountMonths; i++ )
                {
                    ArticleSelectionResultHelper item = new ArticleSelectionResultHelper();

                    item.ArticleName = selectionResultGroupItem.ArticleName; 
                    item.ArticleGroup = selectionResultGroupItem.ArticleGroup; 

                    item.Year = yearMonthByIndex[ i ].Year;
                    item.Month = yearMonthByIndex[ i ].Month;

                    item.Amount = 0;
                    item.Turnover = 0;
                    item.ContributionMarge = 0;

                    selectionResultGroupItem.SelectionResultHelpers.Add( item );
                }
            }

            // Copies the queried values into the prepared slots; a later row for the same slot
            // is added to an earlier one.
            foreach( ArticleSelectionResultHelper selectionResultHelper in selectionResultHelpers )
            {
                // Reset for each queried row; after the inner loop it holds either the matching
                // slot or null, and a row whose year and month has no slot is dropped.
                ArticleSelectionResultHelper item = null;

                foreach( ArticleSelectionResultHelperGroup selectionResultGroupItem in selectionResultGroup )
                {
                    // Only the group with the same name and group can hold a matching slot, since
                    // each group's slots carry that group's pair.
                    item = selectionResultGroupItem.SelectionResultHelpers.FirstOrDefault( srh => srh.ArticleName == selectionResultHelper.ArticleName && srh.ArticleGroup == selectionResultHelper.ArticleGroup && srh.Year == selectionResultHelper.Year && srh.Month == selectionResultHelper.Month );

                    if( item != null )
                    {
                        break;
                    }
                }

                if( item != null )
                {
                    // Adds rather than assigns because several SQL rows can land on one slot. For
                    // example, two articles named alike in the same group in March, with amounts 3
                    // and 5, give a March amount of 8.
                    item.Amount += selectionResultHelper.Amount;
                    item.Turnover += selectionResultHelper.Turnover;
                    item.ContributionMarge += selectionResultHelper.ContributionMarge;
                }
            }

            if( hideArchivedDeleted )
            {
                // Keeps a group only if at least one of its six totals from the base group type is
                // nonzero.
                selectionResultGroup = selectionResultGroup.Where( h => h.TotalAmount != 0 || h.TotalTurnover != 0 || h.TotalContributionMargin != 0 || h.TotalAmountYearBefore != 0 || h.TotalTurnoverYearBefore != 0 || h.TotalContributionMarginYearBefore != 0 ).ToList();
            }

            foreach( ArticleSelectionResultHelperGroup selectionResultGroupItem in selectionResultGroup )
            {
                Dictionary<int, object> values = new Dictionary<int, object>();

                int valueIndex = 0;

                // Cell indexes 0 and 1 match the two fields defined first in GetReportFields.
                values.Add( valueIndex, selectionResultGroupItem.ArticleName );
                valueIndex = valueIndex + 1;

                values.Add( valueIndex, selectionResultGroupItem.ArticleGroup );
                valueIndex = valueIndex + 1;

                if( addSumColumn )
                {
                    // Returns the next free index, so the monthly cells continue directly after
                    // the sum columns.
                    valueIndex = KpiReportingBaseController.AddSumColumnsToDictionary( yearOverYearComparison, hideEmptyRows, selectionResultGroupItem, values, valueIndex );
                }

                // Each month adds three consecutive indexes. For example, 12 months without sum
                // columns give indexes 2 to 37, 38 cells in all.
                foreach( ArticleSelectionResultHelper selectionResultHelper in selectionResultGroupItem.SelectionResultHelpers )
                {
                    values.Add( valueIndex, selectionResultHelper.Amount );
                    valueIndex = valueIndex + 1;

                    values.Add( valueIndex, selectionResultHelper.Turnover );
                    valueIndex = valueIndex + 1;

                    values.Add( valueIndex, selectionResultHelper.ContributionMarge );
                    valueIndex = valueIndex + 1;
                }

                ReportDataRow reportDataRow = new ReportDataRow();

                // The row is added to the result before its items are filled, which works because
                // the list holds a reference to the same row.
                dataRows.Add( reportDataRow );

                foreach (var item in values)
                {
                    // Each value is wrapped in a SortableObject, so text and decimal cells alike
                    // can be ordered by the report.
                    ReportData reportDataItem = new ReportData();

                    // Das muss hier obligatorisch sortierbar sein
                    reportDataItem.Content = new SortableObject( item.Value );

                    reportDataRow.Items.Add( reportDataItem );
                }
            }

            return dataRows;
        }
        /// <summary>
        /// Returns per-month, per-article sums between start and end, restricted by process
        /// variation, by the archive and deletion flags, and optionally by one article and one
        /// article group. The list is sorted by article name.
        /// </summary>
        private static List<ArticleSelectionResultHelper> SelectDataFromDatabase( DateTime start, DateTime end, bool dateModeInvoiceDate, bool hideArchivedDeleted, ArticleSummary article, ArticleGroup articleGroup )
        {            
            List<ArticleSelectionResultHelper> selectionResultHelpers = new List<ArticleSelectionResultHelper>();

            // Placeholders {0} to {3} receive the process variation, archive and deletion, article
            // and article group conditions; any placeholder not needed is replaced by an empty
            // string. Contribution margin is net turnover minus purchase price times day factor
            // times purchasing amount, with a missing purchase cost counted as zero.
            string query = @"
            SELECT 
            
            YEAR( pr.Date ) AS Year,
            MONTH( pr.Date ) AS Month,
            ast.Name AS ArticleName, 
            ag.Name AS ArticleGroup,
            SUM( pos.`ChargedAmount` ) AS Amount,
            SUM( pos.`TotalNetIncomeValue` ) AS Turnover,
            SUM( IFNULL( ( ( pos.`PurchasingPriceNormalized` * pos.`PurchasingPriceDayFactor` * pos.`PurchasingAmount` ) ), 0) ) AS Expenses,
            SUM( ( pos.`TotalNetIncomeValue` - IFNULL( ( pos.`PurchasingPriceNormalized` * pos.`PurchasingPriceDayFactor` * pos.`PurchasingAmount` ), 0 ) ) ) AS ContributionMargin

            FROM processes pr

            LEFT JOIN positions pos
            ON pos.ProcessHashcode = pr.Hashcode

            LEFT JOIN articlesummaries a
            ON a.Hashcode = pos.AnonymoussummaryArticleHashcode
            
            LEFT JOIN articlesummarytexts ast
            ON ast.OwnerHashcode = a.Hashcode
            
            LEFT JOIN articlegroups ag 
            ON ag.Hashcode = a.ArticleGroupHashcode

            WHERE 1 = 1
            AND pr.Date >= @minDate AND pr.Date <= @maxDate
            AND pr.Deleted = 0
            AND pos.Deleted = 0

            AND pr.IsCancelled = 0
            AND pos.IsLastRevision = 1

            AND pos.PositionType IN( 0, 4, 5, 7, 8, 9, 11, 13, 14, 17 ) -- 2025-07-16 AbCd: Kritisches Problem: Es wurden auch Zwischensummen berücksichtigt .. 
            
            -- AND a.IsDeleted = 0 -- Wir wollen bewusst auch die gelöschten Artikel berücksichtigen, da wir uns eh die Werte aus der Position holen.
            -- AND cc.IsDeleted = 0 -- Wir wollen bewusst auch die Einträge ohne Gegenkostenstelle darstelle, damit wir die separat ausweisen können.

            -- Wir wollen auch bewusst die archivierten Vorgänge anzeigen.

			{0}
            {1}
            {2}
            {3}
            

            GROUP BY YEAR( pr.Date ), MONTH( pr.Date ), a.Hashcode, ag.Name
            ORDER BY pr.Date;
            ;
            ";

            string hiddenArchivedArticlesCondition = "";

            if( hideArchivedDeleted )
            {                
                // string.Format without arguments returns the text unchanged, so this is a fixed
                // condition.
                hiddenArchivedArticlesCondition = string.Format( "AND a.IsArchived <> '1' AND a.IsDeleted <> '1'" );
            }

            string articleCondition = "";
            string articleHashcode = "";

            if( article != null && !string.IsNullOrEmpty( article.Hashcode ) )
            {
                // The hashcode is passed as a parameter, not written into the SQL; only fixed
                // condition texts are formatted into the query.
                articleCondition = "AND a.Hashcode = @articleHashcode";
                articleHashcode = article.Hashcode;
            }

            string articleGroupCondition = "";
            string articleGroupHashcode = "";

            if( articleGroup != null && !string.IsNullOrEmpty( articleGroup.Hashcode ) )
            {
                articleGroupCondition = "AND ag.Hashcode = @articleGroupHashcode";
                articleGroupHashcode = articleGroup.Hashcode;
            }

            // Process variation 2 is the default, and 3 is used when dateModeInvoiceDate is set.
            string dateProcessCondition = "AND pr.ProcessVariation IN( 2 ) -- Nur Aufträge";

            if( dateModeInvoiceDate )
            {
                dateProcessCondition = "AND pr.ProcessVariation IN( 3 ) -- Nur Rechnungen";
            }           

            // This runs only after every condition string is set, since a placeholder left
            // unformatted would stay in the SQL text.
            query = string.Format( query, dateProcessCondition, hiddenArchivedArticlesCondition, articleCondition, articleGroupCondition );

            // Wir wollen die UTC beachten ...
            KpiReportingBaseController.GetMinMaxSelectDates( start, end, out DateTime minDate, out DateTime maxDate );

            // isNegative is passed as false, so every row read here is marked non-negative.
            GetSelectionResultHelperByExecutingQuery( selectionResultHelpers, query, minDate, maxDate, false, articleHashcode, articleGroupHashcode );

            // OrderBy is a stable sort, so rows with the same name keep the query's date order.
            selectionResultHelpers = selectionResultHelpers.OrderBy( h => h.ArticleName ).ToList();

            return selectionResultHelpers;
        }
        /// <summary>
        /// Runs the query on a new open connection and appends one ArticleSelectionResultHelper per
        /// result row to the given list. The connection, command and reader are disposed when the
        /// method returns.
        /// </summary>
        private static void GetSelectionResultHelperByExecutingQuery( List<ArticleSelectionResultHelper> selectionResultHelpers, string query, DateTime minDate, DateTime maxDate, bool isNegative, string articleHashcode, string articleGroupHashcode )
        {
            using( IDbConnection dbConnection = DataCollection.CurrentInstance.Client.CreateOpenConnection() )
            {
                using( IDbCommand dbCommandExtracts = DataCollection.CurrentInstance.Client.CreateCommand( query, dbConnection ) )
                {
                    // IDbCommand.CommandTimeout is in seconds, so 9000 allows about two and a half
                    // hours.
                    dbCommandExtracts.CommandTimeout = 9000;
                    dbCommandExtracts.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( "@minDate", minDate ) );
                    dbCommandExtracts.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( "@maxDate", maxDate ) );
                    // Both hashcode parameters are always bound, with an empty string if null,
                    // whether or not the query text refers to them.
                    dbCommandExtracts.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( "@articleHashcode", articleHashcode ?? "" ) );
                    dbCommandExtracts.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( "@articleGroupHashcode", articleGroupHashcode ?? "" ) );

                    using( IDataReader dataReader = dbCommandExtracts.ExecuteReader() )
                    {
                        while( dataReader.Read() )
                        {
                            ArticleSelectionResultHelper selectionResultHelper = new ArticleSelectionResultHelper();

                            selectionResultHelper.Year = ReaderConversion.ToInt32( dataReader, "Year" );
                            selectionResultHelper.Month = ReaderConversion.ToInt32( dataReader, "Month" );

                            if( !dataReader.IsDBNull( dataReader.GetOrdinal( "ArticleName" ) ) )
                            {
                                selectionResultHelper.ArticleName = ReaderConversion.ToString( dataReader, "ArticleName" );
                            }
                            else
                            {
                                // Rows with no article text get the translated "ReportingWithout"
                                // label, so sales without an article share one row per group.
                                selectionResultHelper.ArticleName = DataCollection.CurrentInstance.GetTranslation( "ReportingWithout" );
                            }

                            // A null group is left as null, not replaced by a label, and is later
                            // compared as null during grouping.
                            if( !dataReader.IsDBNull( dataReader.GetOrdinal( "ArticleGroup" ) ) )
                            {
                                selectionResultHelper.ArticleGroup = ReaderConversion.ToString( dataReader, "ArticleGroup" );
                            }

                            selectionResultHelper.Amount = ReaderConversion.ToDecimal( dataReader, "Amount" );
                            selectionResultHelper.Turnover = ReaderConversion.ToDecimal( dataReader, "Turnover" );
                            selectionResultHelper.ContributionMarge = ReaderConversion.ToDecimal( dataReader, "ContributionMargin" );
                            selectionResultHelper.IsNegative = isNegative;

                            selectionResultHelpers.Add( selectionResultHelper );
                        }
                    }
                }
            }
        }

        // Hilfsklasse.

        private class ArticleSelectionResultHelper : KpiReportingBaseAmountSelectionResultHelper
        {
            /// <summary>
            /// Name and group form the grouping key in GetDataFromQuery; the year, month and value
            /// fields come from the base helper type.
            /// </summary>
            public string ArticleName { get; set; }
            public string ArticleGroup { get; set; }

            public ArticleSelectionResultHelper()
            {
            }
        }
        /// <summary>
        /// Holds one report row's monthly slots for a single article name and group, in month-index
        /// order.
        /// </summary>
        private class ArticleSelectionResultHelperGroup : KpiReportingBaseAmountSelectionResultHelperGroup
        {
            public ArticleSelectionResultHelperGroup()
            {
                // Created empty here so that GetDataFromQuery can add slots without a null check.
                SelectionResultHelpers = new List<ArticleSelectionResultHelper>();
            }

            public string ArticleName { get; set; }
            public string ArticleGroup { get; set; }

            public List< ArticleSelectionResultHelper > SelectionResultHelpers { get; set; }
            /// <summary>
            /// ConvertAll returns a new list on every read, so adding to or removing from the
            /// result does not change SelectionResultHelpers; the contained items are the same
            /// objects.
            /// </summary>
            public override List< KpiReportingBaseAmountSelectionResultHelper > AmountSelectionResultHelpersParentType
            {
                get
                {
                    return SelectionResultHelpers.ConvertAll< KpiReportingBaseAmountSelectionResultHelper >( x => x );
                }
            }
            public override List< KpiReportingBaseSelectionResultHelper > SelectionResultHelpersParentType
            {
                get
                {
                    return SelectionResultHelpers.ConvertAll< KpiReportingBaseSelectionResultHelper >( x => x );
                }
            }          
        }
    }
}
