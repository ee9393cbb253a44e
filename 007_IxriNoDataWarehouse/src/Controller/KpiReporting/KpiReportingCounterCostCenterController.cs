/*
 * Builds a monthly turnover and contribution-margin report with one row per counter cost center,
 * the cost center a position references through CounterCostCenterHashcode. GetReportFields
 * supplies the column definitions, and GetDataFromQuery builds the rows. It gets grouped monthly
 * sums from SelectDataFromDatabase, which formats the SQL and hands it to
 * GetSelectionResultHelperByExecutingQuery for reading. It then makes one group per counter cost
 * center name and number, pre-fills a zero slot for each reporting month, adds the sums into those
 * slots, and flattens each group into a ReportDataRow. The optional costCenter filter is applied
 * to the joined counter cost center.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.KpiReporting
{
    /// <summary>
    /// Only static members; each query gets its own connection from DataCollection.CurrentInstance,
    /// and nothing is kept between calls.
    /// </summary>
    public class KpiReportingCounterCostCenterController
    {
        #region Methods

        /// <summary>
        /// Field 0 carries the counter cost center name and field 1 its identifier, both taking the
        /// first value when composed. The base controller adds every further column, with isVensum
        /// set to false.
        /// </summary>
        public static Dictionary<int, ReportField> GetReportFields( DateTime start, DateTime end, bool yearOverYearComparison, bool addSumColumns )
        {
            Dictionary<int, ReportField> reportFields = new Dictionary<int, ReportField>();

            string translationCode;
            ReportField currentReportField;

            translationCode = "CounterCostCenter";
            currentReportField = new ReportField() { TranslationCode = translationCode, Query = "", ComposeMethod = ReportField.ComposeTakeFirst };
            reportFields.Add( 0, currentReportField );

            translationCode = "Identifier";
            currentReportField = new ReportField() { TranslationCode = translationCode, Query = "", ComposeMethod = ReportField.ComposeTakeFirst };
            reportFields.Add( 1, currentReportField );

            #region Type

            bool isVensum = false;

            #endregion

            KpiReportingBaseController.AddBaseFieldsToOwnReportFields( start, end, yearOverYearComparison, addSumColumns, isVensum, reportFields );

            return reportFields;
        }


        /// <summary>
        /// Produces one row per distinct counter cost center name and number pair, or an empty list
        /// when the query finds nothing. The costCenter filter is skipped when it is null or its
        /// Hashcode is empty.
        /// </summary>
        public static List<ReportDataRow> GetDataFromQuery( Database Client, DateTime start, DateTime end, bool dateModeInvoiceDate, bool addSumColumn, bool yearOverYearComparison, CostCenter costCenter )
        {
            List<ReportDataRow> reportDataRows = new List<ReportDataRow>();

            DateTime startToSelect;
            DateTime endToSelect;
            // The range sent to the database can be wider or shifted compared to start and end,
            // depending on yearOverYearComparison. Month slots still follow the requested range.
            KpiReportingBaseController.GetStartEndToSelect( start, end, yearOverYearComparison, out startToSelect, out endToSelect );

            int amountMonths = KpiReportingBaseController.GetAmountMonths( start, end, yearOverYearComparison );
            // The slot loop reads keys 0 to amountMonths - 1 from this dictionary, so each of
            // those keys must be present.
            Dictionary<int, YearMonthIndexHelper> yearMonthByIndex = KpiReportingBaseController.GetYearMonthByIndex( start, end, yearOverYearComparison );

            List<CounterCostCenterSelectionResultHelper> selectionResultHelpers = SelectDataFromDatabase( startToSelect, endToSelect, dateModeInvoiceDate, costCenter );

            List<CounterCostCenterSelectionResultHelperGroup> selectionResultHelperGroups = new List<CounterCostCenterSelectionResultHelperGroup>();

            foreach ( CounterCostCenterSelectionResultHelper srh in selectionResultHelpers )
            {
                // A group is created only for the first result with a given name and number. With
                // the input sorted by name, rows come out alphabetically. Every position lacking a
                // counter cost center maps to the same translated name and null number, so they
                // share one row.
                if ( selectionResultHelperGroups.Count( srhg => srhg.CounterCostCenterName == srh.CounterCostCenterName && srhg.CounterCostCenter == srh.CounterCostCenter ) == 0 )
                {
                    CounterCostCenterSelectionResultHelperGroup srhg = new CounterCostCenterSelectionResultHelperGroup();
                    srhg.Start = start;
                    srhg.End = end;
                    srhg.CounterCostCenterName = srh.CounterCostCenterName;
                    srhg.CounterCostCenter = srh.CounterCostCenter;

                    selectionResultHelperGroups.Add( srhg );
                }
            }

            foreach ( CounterCostCenterSelectionResultHelperGroup srhg in selectionResultHelperGroups )
            {
                // Filling every month with zeros first keeps each row the same length. Example:
                // with amountMonths = 4 and no sum columns, each row gets 2 + 4 × 2 = 10 cells.
                for ( int i = 0;i < amountMonths; i++ )
                {
                    CounterCostCenterSelectionResultHelper srh = new CounterCostCenterSelectionResultHelper();
                    srh.CounterCostCenterName = srhg.CounterCostCenterName;
                    srh.CounterCostCenter = srhg.CounterCostCenter;

                    srh.Year = yearMonthByIndex[i].Year;
                    srh.Month = yearMonthByIndex[i].Month;

                    srh.Turnover = 0;
                    srh.ContributionMarge = 0;

                    srhg.SelectionResultHelpers.Add( srh );
                }
            }

            foreach ( CounterCostCenterSelectionResultHelper srh in selectionResultHelpers )
            {
                CounterCostCenterSelectionResultHelper srhfound = null;

                foreach ( CounterCostCenterSelectionResultHelperGroup srhgfirst in selectionResultHelperGroups )
                {
                    // The search stops at the first group holding a slot with the same name,
                    // number, year and month. If none exists, for instance for a month outside the
                    // indexed ones, the result is not counted.
                    srhfound = srhgfirst.SelectionResultHelpers.FirstOrDefault( x => x.CounterCostCenterName == srh.CounterCostCenterName && x.CounterCostCenter == srh.CounterCostCenter && x.Year == srh.Year && x.Month == srh.Month );

                    if ( srhfound != null )
                    {
                        break;
                    }
                }

                // The query yields at most one result per month and counter cost center hashcode.
                // Duplicate name and number pairs share one slot, so their values are added up.
                if ( srhfound != null )
                {
                    srhfound.Turnover += srh.Turnover;
                    srhfound.ContributionMarge += srh.ContributionMarge;
                }
            }

            foreach ( CounterCostCenterSelectionResultHelperGroup srhg in selectionResultHelperGroups )
            {
                Dictionary<int, object> singleDict = new Dictionary<int, object>();

                int keyCounter = 0;

                singleDict.Add( keyCounter, srhg.CounterCostCenterName );

                keyCounter++;
                singleDict.Add( keyCounter, srhg.CounterCostCenter );

                keyCounter++;

                // Any sum columns sit between the key cells and the monthly pairs. keyCounter is
                // reassigned from the returned value so the monthly keys follow on without gaps.
                if ( addSumColumn == true )
                {
                    keyCounter = KpiReportingBaseController.AddSumColumnsToDictionary( yearOverYearComparison, false, srhg, singleDict, keyCounter );
                }


                // Cells alternate turnover and contribution margin, one pair per month slot.
                foreach ( CounterCostCenterSelectionResultHelper selectionResultHelper in srhg.SelectionResultHelpers )
                {
                    singleDict.Add( keyCounter, selectionResultHelper.Turnover );

                    keyCounter++;

                    singleDict.Add( keyCounter, selectionResultHelper.ContributionMarge );

                    keyCounter++;
                }

                // The row is in the result list before its cells are added, and the cells added
                // below land in that same object.
                ReportDataRow reportDataRow = new ReportDataRow();
                reportDataRows.Add( reportDataRow );

                foreach ( KeyValuePair<int, object> item in singleDict )
                {
                    ReportData reportData = new ReportData();
                    reportData.Content = new SortableObject( item.Value );

                    reportDataRow.Items.Add( reportData );
                }
            }

            return reportDataRows;
        }

        /// <summary>
        /// Gives raw per-month, per-counter-cost-center sums, sorted by name.
        /// </summary>
        private static List<CounterCostCenterSelectionResultHelper> SelectDataFromDatabase( DateTime start, DateTime end, bool dateModeInvoiceDate, CostCenter costCenter )
        {
            List<CounterCostCenterSelectionResultHelper> selectionResultHelpers = new List<CounterCostCenterSelectionResultHelper>();

            #region Query

            // Positions are joined to costcenter on CounterCostCenterHashcode, so cc here is the
            // counter cost center. Sums count only last revisions of non-deleted positions of the
            // listed types in non-deleted, non-cancelled processes. Margin subtracts purchase
            // price × day factor × amount from net income, with a missing purchase value counted
            // as 0. For example, 50 net with 10 × 1 × 2 purchase gives 30. Grouping by hashcode
            // gives positions without a counter cost center one result per month, with NULL name
            // and number.
            string query = @"
            SELECT 
            
            YEAR( pr.Date ) AS Year,
            MONTH( pr.Date ) AS Month,
            cc.Name AS CounterCostCenterName, 
            cc.Number AS CounterCostCenter,
            SUM( pos.`TotalNetIncomeValue` ) AS Turnover,
            SUM( IFNULL( ( ( pos.`PurchasingPriceNormalized` * pos.`PurchasingPriceDayFactor` * pos.`PurchasingAmount` ) ), 0) ) AS Expenses,
            SUM( ( pos.`TotalNetIncomeValue` - IFNULL( ( pos.`PurchasingPriceNormalized` * pos.`PurchasingPriceDayFactor` * pos.`PurchasingAmount` ), 0 ) ) ) AS ContributionMargin

            FROM processes pr

            LEFT JOIN positions pos
            ON pos.ProcessHashcode = pr.Hashcode

            -- LEFT JOIN articlesummaries a
            -- ON pos.AnonymoussummaryArticleHashcode = a.Hashcode

            -- LEFT JOIN articlesummarytexts ast
            -- ON ast.OwnerHashcode = a.Hashcode

            LEFT JOIN costcenter cc
            ON cc.Hashcode = pos.CounterCostCenterHashcode

            WHERE 1 = 1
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

            AND pr.Date >= @minDate
            AND pr.Date <= @maxDate

            GROUP BY YEAR( pr.Date ), MONTH( pr.Date ), cc.Hashcode
            ORDER BY pr.Date;
            ;
            ";

            string costCenterAddition = "";
            string costCenterHashcode = null;
            // The clause is added only together with its hashcode. The binding step adds
            // @costCenterHashcode under the matching non-empty check, so placeholder and parameter
            // stay in step.
            if ( costCenter != null && string.IsNullOrEmpty( costCenter.Hashcode ) == false )
            {
                costCenterAddition = "AND cc.Hashcode = @costCenterHashcode";
                costCenterHashcode = costCenter.Hashcode;
            }

            // Default mode restricts to process variation 2; invoice-date mode restricts to
            // variation 3 instead.
            string processVariationAddition = "AND pr.ProcessVariation IN( 2 ) -- Nur Aufträge";
            if ( dateModeInvoiceDate == true )
            {
                processVariationAddition = "AND pr.ProcessVariation IN( 3 ) -- Nur Rechnungen";
            }

            // {0} receives the variation clause and {1} the optional filter; any other brace in
            // the query text would break string.Format.
            query = string.Format( query, processVariationAddition, costCenterAddition );

            #endregion

            DateTime minDate, maxDate;
            // Bound dates come from the base controller rather than directly from start and end.
            KpiReportingBaseController.GetMinMaxSelectDates( start, end, out minDate, out maxDate );

            GetSelectionResultHelperByExecutingQuery( selectionResultHelpers, query, minDate, maxDate, false, costCenterHashcode );

            // Equal names keep their query order because OrderBy is stable.
            return selectionResultHelpers.OrderBy( h => h.CounterCostCenterName ).ToList();
        }


        /// <summary>
        /// Reads every result row into a new helper added to the caller's list; isNegative is
        /// passed through to each helper.
        /// </summary>
        private static void GetSelectionResultHelperByExecutingQuery( List<CounterCostCenterSelectionResultHelper> selectionResultHelpers, string query, DateTime minDate, DateTime maxDate, bool isNegative, string costCenterHashcode )
        {
            // Connection and command are created per call and disposed, with the reader, whether
            // reading completes or throws.
            using ( IDbConnection connection = DataCollection.CurrentInstance.Client.CreateOpenConnection() )
            using ( IDbCommand command = DataCollection.CurrentInstance.Client.CreateCommand( query, connection ) )
            {
                // The timeout is given in seconds: 9000 s is two and a half hours.
                command.CommandTimeout = 9000;

                command.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( "@minDate", minDate ) );
                command.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( "@maxDate", maxDate ) );

                if ( string.IsNullOrEmpty( costCenterHashcode ) == false )
                {
                    command.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( "@costCenterHashcode", costCenterHashcode ) );
                }

                using ( IDataReader reader = command.ExecuteReader() )
                {
                    while ( reader.Read() )
                    {
                        CounterCostCenterSelectionResultHelper sr = new CounterCostCenterSelectionResultHelper();
                        sr.Year = ReaderConversion.ToInt32( reader, "Year" );
                        sr.Month = ReaderConversion.ToInt32( reader, "Month" );

                        // A NULL counter cost center name comes from the left join finding no
                        // match. The translated ReportingWithout label replaces it, and the number
                        // is left null.
                        if ( reader.IsDBNull( reader.GetOrdinal( "CounterCostCenterName" ) ) == false )
                        {
                            sr.CounterCostCenterName = ReaderConversion.ToString( reader, "CounterCostCenterName" );
                        }
                        else
                        {
                            sr.CounterCostCenterName = DataCollection.CurrentInstance.GetTranslation( "ReportingWithout" );
                        }

                        if ( reader.IsDBNull( reader.GetOrdinal( "CounterCostCenter" ) ) == false )
                        {
                            sr.CounterCostCenter = ReaderConversion.ToString( reader, "CounterCostCenter" );
                        }

                        // ContributionMargin from the query is stored in the ContributionMarge
                        // property.
                        sr.Turnover = ReaderConversion.ToDecimal( reader, "Turnover" );
                        sr.ContributionMarge = ReaderConversion.ToDecimal( reader, "ContributionMargin" );

                        // Every call in this file passes false here.
                        sr.IsNegative = isNegative;

                        selectionResultHelpers.Add( sr );
                    }
                }
            }
        }

        #endregion

        #region THIS JUST A RESULT HELPER

        /// <summary>
        /// One month's sums for a counter cost center; the year, month and amount properties come
        /// from the base helper.
        /// </summary>
        private class CounterCostCenterSelectionResultHelper : KpiReportingBaseSelectionResultHelper
        {
            public string CounterCostCenterName { get; set; }
            /// <summary>
            /// The counter cost center number as text, null when no counter cost center is linked.
            /// </summary>
            public string CounterCostCenter { get; set; }
        }

        /// <summary>
        /// Groups the month slots of one counter cost center, which together make up one report
        /// row.
        /// </summary>
        private class CounterCostCenterSelectionResultHelperGroup : KpiReportingBaseAmountSelectionResultHelperGroup
        {
            #region Constructors

            /// <summary>
            /// The slot list must exist before GetDataFromQuery starts adding slots, so it is
            /// created here.
            /// </summary>
            public CounterCostCenterSelectionResultHelperGroup()
            {
                this.SelectionResultHelpers = new List<KpiReportingCounterCostCenterController.CounterCostCenterSelectionResultHelper>();
            }

            #endregion

            #region Properties

            public string CounterCostCenterName { get; set; }
            public string CounterCostCenter { get; set; }

            public List<KpiReportingCounterCostCenterController.CounterCostCenterSelectionResultHelper> SelectionResultHelpers { get; set; }
            /// <summary>
            /// Returns the slots typed as the base helper in a fresh list on every access; the list
            /// is a copy, but the helpers inside are the same objects.
            /// </summary>
            public override List<KpiReportingBaseSelectionResultHelper> SelectionResultHelpersParentType {
                get { return this.SelectionResultHelpers.ConvertAll<KpiReportingBaseSelectionResultHelper>( x => x ); }
            }

            #endregion

        }
        #endregion
    }
}
