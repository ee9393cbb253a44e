/*
 * Builds a monthly turnover and contribution-margin report with one row per cost center.
 * GetReportFields defines the columns: name at key 0, identifier at key 1, then the period fields
 * added by the base controller. GetDataFromQuery fills matching rows in four steps. It runs one
 * grouped SQL query through SelectDataFromDatabase and GetSelectionResultHelperByExecutingQuery,
 * creates one group per distinct name and number pair, gives each group a zero-filled slot for
 * every reporting month, and adds each query result into its slot. Each group then becomes one
 * ReportDataRow. The first two cells match field keys 0 and 1; the remaining cells depend on the
 * same range and flags that GetReportFields passes to the base controller.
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
    /// Holds only static members, so no state is kept between calls; each query opens its own
    /// connection from DataCollection.CurrentInstance.
    /// </summary>
    public class KpiReportingCostCenterController
    {
        #region Methods

        /// <summary>
        /// Keys 0 and 1 hold the cost center name and identifier, both composed by taking the first
        /// value and without a query of their own. The base controller appends the period columns
        /// after them, with isVensum fixed to false.
        /// </summary>
        public static Dictionary<int, ReportField> GetReportFields( DateTime start, DateTime end, bool yearOverYearComparison, bool addSumColumns )
        {
            Dictionary<int, ReportField> reportFields = new Dictionary<int, ReportField>();

            string translationCode;
            ReportField currentReportField;

            translationCode = "CostCenter";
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
        /// Returns one row per distinct cost center name and number pair found in the selected
        /// range, so an empty query result gives an empty list. A null costCenter, or one with an
        /// empty Hashcode, reports every cost center.
        /// </summary>
        public static List<ReportDataRow> GetDataFromQuery( Database Client, DateTime start, DateTime end, bool dateModeInvoiceDate, bool addSumColumn, bool yearOverYearComparison, CostCenter costCenter )
        {
            List<ReportDataRow> reportDataRows = new List<ReportDataRow>();

            DateTime startToSelect;
            DateTime endToSelect;
            // The database range comes from the base controller and depends on
            // yearOverYearComparison, while the month slots below are built from the unchanged
            // start and end.
            KpiReportingBaseController.GetStartEndToSelect( start, end, yearOverYearComparison, out startToSelect, out endToSelect );

            int amountMonths = KpiReportingBaseController.GetAmountMonths( start, end, yearOverYearComparison );
            // yearMonthByIndex must hold every index from 0 to amountMonths - 1, or the slot loop
            // below throws KeyNotFoundException.
            Dictionary<int, YearMonthIndexHelper> yearMonthByIndex = KpiReportingBaseController.GetYearMonthByIndex( start, end, yearOverYearComparison );

            List<CostCenterSelectionResultHelper> selectionResultHelpers = SelectDataFromDatabase( startToSelect, endToSelect, dateModeInvoiceDate, costCenter );

            List<CostCenterSelectionResultHelperGroup> selectionResultHelperGroups = new List<CostCenterSelectionResultHelperGroup>();

            foreach ( CostCenterSelectionResultHelper srh in selectionResultHelpers )
            {
                // The results arrive sorted by name, so groups are created, and rows are output,
                // in name order. Matching on both name and number keeps same-named cost centers
                // with different numbers apart. All positions without a cost center share the
                // translated name and a null number, so they fall into one group.
                if ( selectionResultHelperGroups.Count( srhg => srhg.CostCenterName == srh.CostCenterName && srhg.CostCenter == srh.CostCenter ) == 0 )
                {
                    CostCenterSelectionResultHelperGroup srhg = new CostCenterSelectionResultHelperGroup();
                    srhg.Start = start;
                    srhg.End = end;
                    srhg.CostCenterName = srh.CostCenterName;
                    srhg.CostCenter = srh.CostCenter;

                    selectionResultHelperGroups.Add( srhg );
                }
            }

            foreach ( CostCenterSelectionResultHelperGroup srhg in selectionResultHelperGroups )
            {
                // Every group gets the same zero-filled month sequence, so months without sales
                // still produce cells. Example: a three-month range gives three slots and, without
                // sum columns, eight cells per row (two key cells plus a turnover and margin pair
                // for each month).
                for ( int i = 0;i < amountMonths; i++ )
                {
                    CostCenterSelectionResultHelper srh = new CostCenterSelectionResultHelper();
                    srh.CostCenterName = srhg.CostCenterName;
                    srh.CostCenter = srhg.CostCenter;

                    srh.Year = yearMonthByIndex[i].Year;
                    srh.Month = yearMonthByIndex[i].Month;

                    srh.Turnover = 0;
                    srh.ContributionMarge = 0;

                    srhg.SelectionResultHelpers.Add( srh );
                }
            }

            foreach ( CostCenterSelectionResultHelper srh in selectionResultHelpers )
            {
                CostCenterSelectionResultHelper srhfound = null;

                foreach ( CostCenterSelectionResultHelperGroup srhgfirst in selectionResultHelperGroups )
                {
                    // A result is placed by name, number, year and month. A result whose month has
                    // no slot in any group matches nothing and is left out of the report.
                    srhfound = srhgfirst.SelectionResultHelpers.FirstOrDefault( x => x.CostCenterName == srh.CostCenterName && x.CostCenter == srh.CostCenter && x.Year == srh.Year && x.Month == srh.Month );

                    if ( srhfound != null )
                    {
                        break;
                    }
                }

                // Values are added rather than assigned, because the query groups by year, month
                // and cost center hashcode, so two cost centers with the same name and number can
                // yield separate results for the same slot.
                if ( srhfound != null )
                {
                    srhfound.Turnover += srh.Turnover;
                    srhfound.ContributionMarge += srh.ContributionMarge;
                }
            }

            foreach ( CostCenterSelectionResultHelperGroup srhg in selectionResultHelperGroups )
            {
                Dictionary<int, object> singleDict = new Dictionary<int, object>();

                int keyCounter = 0;

                singleDict.Add( keyCounter, srhg.CostCenterName );

                keyCounter++;
                singleDict.Add( keyCounter, srhg.CostCenter );

                keyCounter++;

                // Sum columns, when requested, go right after the two key cells and before the
                // monthly pairs. The base controller returns the next free key, so the monthly
                // cells continue from there.
                if ( addSumColumn == true )
                {
                    keyCounter = KpiReportingBaseController.AddSumColumnsToDictionary( yearOverYearComparison, false, srhg, singleDict, keyCounter );
                }


                // Each month contributes two cells in slot order, turnover first and then
                // contribution margin.
                foreach ( CostCenterSelectionResultHelper selectionResultHelper in srhg.SelectionResultHelpers )
                {
                    singleDict.Add( keyCounter, selectionResultHelper.Turnover );

                    keyCounter++;

                    singleDict.Add( keyCounter, selectionResultHelper.ContributionMarge );

                    keyCounter++;
                }

                // The row is added to the result before its cells are filled; it is the same
                // instance, so the cells added below appear in the returned list.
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
        /// Returns raw results sorted by cost center name, with one result per year, month and cost
        /// center hashcode.
        /// </summary>
        private static List<CostCenterSelectionResultHelper> SelectDataFromDatabase( DateTime start, DateTime end, bool dateModeInvoiceDate, CostCenter costCenter )
        {
            List<CostCenterSelectionResultHelper> selectionResultHelpers = new List<CostCenterSelectionResultHelper>();

            #region Query

            // The query sums positions of non-deleted, non-cancelled processes, using only the
            // last revision of each non-deleted position and only the listed position types.
            // Margin is net income minus purchase price times day factor times amount, with a
            // missing purchase value counted as 0. For example, net income 100 with purchase 20 ×
            // 1 × 3 gives 40. Processes without positions drop out because pos.Deleted = 0 is not
            // true on NULL. Positions without a cost center stay, with NULL name and number. Any
            // literal brace added here must be doubled because of string.Format.
            string query = @"
            SELECT 
            
            YEAR( pr.Date ) AS Year,
            MONTH( pr.Date ) AS Month,
            cc.Name AS CostCenterName, 
            cc.Number AS CostCenter,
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
            ON cc.Hashcode = pos.CostCenterHashcode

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

            // The clause and the hashcode are set under the same condition. The parameter is bound
            // later only for a non-empty hashcode, so @costCenterHashcode is bound exactly when
            // the clause is present.
            string costCenterAddition = "";
            string costCenterHashcode = null;
            if ( costCenter != null && string.IsNullOrEmpty( costCenter.Hashcode ) == false )
            {
                costCenterAddition = "AND cc.Hashcode = @costCenterHashcode";
                costCenterHashcode = costCenter.Hashcode;
            }

            // The two modes select different process variations, 2 by default and 3 in
            // invoice-date mode, so one report never mixes them.
            string processVariationAddition = "AND pr.ProcessVariation IN( 2 ) -- Nur Aufträge";
            if ( dateModeInvoiceDate == true )
            {
                processVariationAddition = "AND pr.ProcessVariation IN( 3 ) -- Nur Rechnungen";
            }

            // Only fixed SQL fragments are formatted into the text; dates and the hashcode go in
            // as command parameters.
            query = string.Format( query, processVariationAddition, costCenterAddition );

            #endregion

            DateTime minDate, maxDate;
            // The bound dates are derived by the base controller from the range, not taken
            // directly from start and end.
            KpiReportingBaseController.GetMinMaxSelectDates( start, end, out minDate, out maxDate );

            GetSelectionResultHelperByExecutingQuery( selectionResultHelpers, query, minDate, maxDate, false, costCenterHashcode );

            // OrderBy is stable, so results with equal names keep the date order produced by the
            // query.
            return selectionResultHelpers.OrderBy( h => h.CostCenterName ).ToList();
        }

        /// <summary>
        /// Appends one helper per result row to the caller's list and copies isNegative onto each
        /// helper unchanged.
        /// </summary>
        private static void GetSelectionResultHelperByExecutingQuery( List<CostCenterSelectionResultHelper> selectionResultHelpers, string query, DateTime minDate, DateTime maxDate, bool isNegative, string costCenterHashcode )
        {
            // Connection, command and reader are disposed when reading ends or throws.
            using ( IDbConnection connection = DataCollection.CurrentInstance.Client.CreateOpenConnection() )
            using ( IDbCommand command = DataCollection.CurrentInstance.Client.CreateCommand( query, connection ) )
            {
                // CommandTimeout is in seconds, so 9000 allows the grouped query up to two and a
                // half hours.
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
                        CostCenterSelectionResultHelper sr = new CostCenterSelectionResultHelper();
                        sr.Year = ReaderConversion.ToInt32( reader, "Year" );
                        sr.Month = ReaderConversion.ToInt32( reader, "Month" );

                        // A NULL name means the position has no matching cost center. The row gets
                        // the translated ReportingWithout label while its number stays null, which
                        // is how GetDataFromQuery groups all such rows together.
                        if ( reader.IsDBNull( reader.GetOrdinal( "CostCenterName" ) ) == false )
                        {
                            sr.CostCenterName = ReaderConversion.ToString( reader, "CostCenterName" );
                        }
                        else
                        {
                            sr.CostCenterName = DataCollection.CurrentInstance.GetTranslation( "ReportingWithout" );
                        }

                        if ( reader.IsDBNull( reader.GetOrdinal( "CostCenter" ) ) == false )
                        {
                            sr.CostCenter = ReaderConversion.ToString( reader, "CostCenter" );
                        }



                        sr.Turnover = ReaderConversion.ToDecimal( reader, "Turnover" );
                        sr.ContributionMarge = ReaderConversion.ToDecimal( reader, "ContributionMargin" );

                        sr.IsNegative = isNegative;

                        selectionResultHelpers.Add( sr );
                    }
                }
            }
        }

        #endregion

        #region THIS JUST A RESULT HELPER


        /// <summary>
        /// A raw or zero-filled month result for one cost center. Year, Month, Turnover,
        /// ContributionMarge and IsNegative are inherited from the base helper.
        /// </summary>
        private class CostCenterSelectionResultHelper : KpiReportingBaseSelectionResultHelper
        {

            public string CostCenterName { get; set; }
            /// <summary>
            /// The cost center number as text, or null when the position has no cost center.
            /// </summary>
            public string CostCenter { get; set; }
        }

        /// <summary>
        /// One report row: a cost center plus one slot per reporting month, in the order given by
        /// yearMonthByIndex.
        /// </summary>
        private class CostCenterSelectionResultHelperGroup : KpiReportingBaseAmountSelectionResultHelperGroup
        {
            #region Constructors

            /// <summary>
            /// The list is created here so that GetDataFromQuery can add slots right after
            /// construction.
            /// </summary>
            public CostCenterSelectionResultHelperGroup()
            {
                this.SelectionResultHelpers = new List<KpiReportingCostCenterController.CostCenterSelectionResultHelper>();
            }

            #endregion

            #region Properties

            public string CostCenterName { get; set; }
            public string CostCenter { get; set; }

            public List<KpiReportingCostCenterController.CostCenterSelectionResultHelper> SelectionResultHelpers { get; set; }
            /// <summary>
            /// Exposes the slots as the base type. ConvertAll builds a new list on every read, so
            /// adding to or removing from the returned list does not change SelectionResultHelpers,
            /// though the helper objects themselves are shared.
            /// </summary>
            public override List<KpiReportingBaseSelectionResultHelper> SelectionResultHelpersParentType {
                get { return this.SelectionResultHelpers.ConvertAll<KpiReportingBaseSelectionResultHelper>( x => x ); }
            }

            #endregion

        }


        #endregion
    }
}
