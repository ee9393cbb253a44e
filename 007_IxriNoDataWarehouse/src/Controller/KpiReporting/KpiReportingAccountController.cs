/*
 * Builds a KPI report of turnover and contribution margin per contra account and month.
 * GetReportFields defines the column layout, and GetDataFromQuery fills rows in the same layout.
 * It runs one grouped SQL query over processes and their positions, collects the distinct account
 * name/number pairs into groups, and pre-fills every group with a zero entry for each month of the
 * report. It then copies the queried monthly sums onto those entries and flattens each group into
 * one ReportDataRow. Date ranges, month indexing and sum columns come from
 * KpiReportingBaseController, and each group's inherited totals split its entries by its
 * Start/End.
 */
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.KpiReporting
{
    #region Reporting: Allgemeine Klasse

    /// <summary>
    /// Pairs a year and month with a string form and a flag; GetDataFromQuery reads only Year and
    /// Month from the map that KpiReportingBaseController.GetYearMonthByIndex keys by month column
    /// index.
    /// </summary>
    public class YearMonthIndexHelper
    {
        public int Year { get; set; }
        public int Month { get; set; }

        public string YearMonthString { get; set; }

        public bool IsYearBefore { get; set; }
    }

    public class KpiReportingAccountController
    {
        /// <summary>
        /// One queried or pre-filled entry: the turnover and contribution margin of one account in
        /// one year and month, held in the fields inherited from
        /// KpiReportingBaseSelectionResultHelper.
        /// </summary>
        private class AccountSelectionResultHelper : KpiReportingBaseSelectionResultHelper
        {
            public string AccountName { get; set; }

            public string AccountNumber { get; set; }
        }

        /// <summary>
        /// All monthly entries of one account name/number pair; its inherited totals are computed
        /// from SelectionResultHelpersParentType together with Start and End.
        /// </summary>
        private class AccountSelectionResultHelperGroup : KpiReportingBaseAmountSelectionResultHelperGroup
        {
            public AccountSelectionResultHelperGroup()
                : base()
            {
                this.SelectionResultHelpers = new List<AccountSelectionResultHelper>();                
            }

            public string AccountName { get; set; }

            public string AccountNumber { get; set; }

            public List<AccountSelectionResultHelper> SelectionResultHelpers { get; set; }

            /// <summary>
            /// ConvertAll builds a new list on every read, so the base-class totals see the entries
            /// as they are at that moment, and adding to the returned list does not change
            /// SelectionResultHelpers.
            /// </summary>
            public override List<KpiReportingBaseSelectionResultHelper> SelectionResultHelpersParentType
            {
                get
                {
                    return ( this.SelectionResultHelpers.ConvertAll( x => (KpiReportingBaseSelectionResultHelper)x ) );
                }
            }
        }

        /// <summary>
        /// Keys 0 and 1 are the account name and identifier columns, matching the first two values
        /// GetDataFromQuery writes per row; the dictionary is then handed to
        /// AddBaseFieldsToOwnReportFields, passing false for this controller's own sum columns.
        /// </summary>
        public static Dictionary<int, ReportField> GetReportFields( DateTime start, DateTime end, bool yearOverYearComparison, bool addSumColumns )
        {
            Dictionary<int, ReportField> fields = new Dictionary<int, ReportField>();

            const string accountTranslationCode = "ACCOUNT";
            var accountField = new ReportField { TranslationCode = accountTranslationCode, Query = "", ComposeMethod = ReportField.ComposeTakeFirst };
            fields.Add( 0, accountField );

            const string accountNumberTranslationCode = "Identifier";
            var accountNumberClassificationField = new ReportField { TranslationCode = accountNumberTranslationCode, Query = "", ComposeMethod = ReportField.ComposeTakeFirst };
            fields.Add( 1, accountNumberClassificationField );

            var ownFieldsAddSumColumns = false;
            KpiReportingBaseController.AddBaseFieldsToOwnReportFields( start, end, yearOverYearComparison, addSumColumns, ownFieldsAddSumColumns, fields );

            return ( fields );
        }

        public static List<ReportDataRow> GetDataFromQuery( DatabaseApi.Adapter.Database Client, DateTime start, DateTime end, bool dateModeInvoiceDate, bool addSumColumn, bool yearOverYearComparison, Account account )
        {
            List<ReportDataRow> rows = new List<ReportDataRow>();

            DateTime startSelect;
            DateTime endSelect;
            // The query runs over startSelect/endSelect, while the groups below keep start/end, so
            // SelectionResultHelperIsOriginalTimespan counts only entries within start/end as the
            // current span and all others as the year before.
            KpiReportingBaseController.GetStartEndToSelect( start, end, yearOverYearComparison, out startSelect, out endSelect );

            var accountSelectionResultHelpers = KpiReportingAccountController.SelectDataFromDatabase( startSelect, endSelect, dateModeInvoiceDate, account );
            int monthCount = KpiReportingBaseController.GetAmountMonths( start, end, yearOverYearComparison );
            Dictionary<int, YearMonthIndexHelper> yearMonthByIndex = KpiReportingBaseController.GetYearMonthByIndex( start, end, yearOverYearComparison );

            // Für jeden Kunden - auf den gruppiert wird - wird für alle Monate ein Wert ins SelectionResultHelper Array gelegt, initial 0, damit für Monate ohne Daten eine 0 steht.
            List<AccountSelectionResultHelperGroup> sonderSelectionResultHelpers = new List<AccountSelectionResultHelperGroup>();
            // Linear search for an existing group with the same name and number; null
            // AccountNumber values compare equal in C#, so entries without a number still share
            // one group per name.
            foreach( var sh in accountSelectionResultHelpers )
            {
                if( sonderSelectionResultHelpers.Count( srhg => srhg.AccountName == sh.AccountName && srhg.AccountNumber == sh.AccountNumber ) == 0 )
                {
                    var sonderGroupSelectionResultHelper = new AccountSelectionResultHelperGroup();
                    sonderGroupSelectionResultHelper.Start = start;
                    sonderGroupSelectionResultHelper.End = end;
                    sonderGroupSelectionResultHelper.AccountName = sh.AccountName;
                    sonderGroupSelectionResultHelper.AccountNumber = sh.AccountNumber;

                    sonderSelectionResultHelpers.Add( sonderGroupSelectionResultHelper );
                }
            }

            foreach( var srhg in sonderSelectionResultHelpers )
            {
                // Index i runs from 0 to monthCount-1 and must be a key of yearMonthByIndex,
                // otherwise the indexer throws. The zero entries give every row the same number of
                // month columns: with monthCount 3, an account with sales in only one month still
                // gets three entries.
                for( int i = 0; i < monthCount; i++ )
                {
                    var srh = new AccountSelectionResultHelper();
                    srh.AccountName = srhg.AccountName;
                    srh.AccountNumber = srhg.AccountNumber;
                    srh.Year = yearMonthByIndex[i].Year;
                    srh.Month = yearMonthByIndex[i].Month;
                    srh.Turnover = 0;
                    srh.ContributionMarge = 0;

                    srhg.SelectionResultHelpers.Add( srh );
                }
            }

            // Copies each queried sum onto the matching pre-filled entry. A queried month with no
            // entry (one not in yearMonthByIndex) is dropped, and if two queried rows share name,
            // number, year and month, the later one overwrites the earlier.
            foreach( var sh in accountSelectionResultHelpers )
            {
                AccountSelectionResultHelper srh = null;
                // Only the group with the same name and number can hold a match, so the loop stops
                // at the first hit.
                foreach( var srhg in sonderSelectionResultHelpers )
                {
                    srh = srhg.SelectionResultHelpers.FirstOrDefault( h => h.AccountName == sh.AccountName && h.AccountNumber == sh.AccountNumber && h.Year == sh.Year && h.Month == sh.Month );
                    if( srh != null )
                    {
                        break;
                    }
                }

                if( srh != null )
                {
                    srh.Turnover = sh.Turnover;
                    srh.ContributionMarge = sh.ContributionMarge;
                }
            }

            foreach( var srgh in sonderSelectionResultHelpers )
            {
                var fieldValues = new Dictionary<int, object>();

                // Keys must follow the GetReportFields layout: 0 name, 1 number, then optional sum
                // columns, then one turnover/contribution margin pair per month in index order.
                // For example, without sums and with monthCount 3, keys 2 to 7 hold month 0
                // turnover, month 0 margin, month 1 turnover, and so on up to month 2 margin.
                int fileIndex = 0;
                fieldValues.Add( fileIndex, srgh.AccountName );
                ++fileIndex;
                fieldValues.Add( fileIndex, srgh.AccountNumber );
                ++fileIndex;

                if( addSumColumn )
                {
                    // AddSumColumnsToDictionary returns the next free key, which the month loop
                    // continues from; the group's totals cache their first computed value, so the
                    // group is only handed over once all month values are copied in.
                    fileIndex = KpiReportingBaseController.AddSumColumnsToDictionary( yearOverYearComparison, false, srgh, fieldValues, fileIndex );
                }

                foreach( var srh in srgh.SelectionResultHelpers )
                {
                    fieldValues.Add( fileIndex, srh.Turnover );
                    ++fileIndex;
                    fieldValues.Add( fileIndex, srh.ContributionMarge );
                    ++fileIndex;
                }

                var reportDataRow = new ReportDataRow();
                rows.Add( reportDataRow );

                foreach( var value in fieldValues )
                {
                    ReportData reportData = new ReportData();
                    reportData.Content = new SortableObject( value.Value );

                    reportDataRow.Items.Add( reportData );
                }
            }

            return rows;
        }

        /// <summary>
        /// Fills {0} with the process variation filter and {1} with the optional account filter,
        /// runs the query over the dates from GetMinMaxSelectDates, and returns the entries sorted
        /// by account name; OrderBy is stable, so within one name the SQL date order is kept.
        /// </summary>
        private static List<AccountSelectionResultHelper> SelectDataFromDatabase( DateTime start, DateTime end, bool dateModeInvoiceDate, Account account )
        {
            List<AccountSelectionResultHelper> selectionResultHelpers = new List<AccountSelectionResultHelper>();

            // Sums per year, month, account name and number. Turnover is the positions' net
            // income, and ContributionMargin subtracts normalized purchasing price × day factor ×
            // amount, counted as 0 when that product is NULL. The only braces in the text are {0}
            // and {1}, as string.Format requires; any other literal brace would have to be
            // doubled.
            string query = @"
            SELECT 
            
            YEAR( pr.Date ) AS Year,
            MONTH( pr.Date ) AS Month,
            posac.Name AS AccountName, 
            posac.Number AS AccountNumber,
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

            LEFT JOIN position_accountcopies posac
            ON posac.Hashcode = pos.AccountCopyHashcode

            WHERE 1 = 1
            AND pr.Deleted = 0
            AND pos.Deleted = 0

            AND pr.IsCancelled = 0
            AND pos.IsLastRevision = 1

            AND pos.PositionType IN( 0, 4, 5, 7, 8, 9, 11, 13, 14, 17 ) -- 2025-07-16 DevA: Kritisches Problem: Es wurden auch Zwischensummen berücksichtigt .. 
            
            -- AND a.IsDeleted = 0 -- Wir wollen bewusst auch die gelöschten Artikel berücksichtigen, da wir uns eh die Werte aus der Position holen.
            -- AND cc.IsDeleted = 0 -- Wir wollen bewusst auch die Einträge ohne Gegenkostenstelle darstelle, damit wir die separat ausweisen können.

            -- Wir wollen auch bewusst die archivierten Vorgänge anzeigen.

            {0}
            {1}
            AND pr.Date >= @minDate
            AND pr.Date <= @maxDate

            GROUP BY YEAR( pr.Date ), MONTH( pr.Date ), posac.Name, posac.Number
            ORDER BY pr.Date;
            ;
            ";

            //Hidden argument Für den Fall dass ein Gegenkonto filter ausgewählt wird
            string hiddenArgument = "";
            string accountName = null;
            string accountNumber = null;
            // The account filter applies only when an account with a non-empty Hashcode is given.
            // string.Format turns a null Name or Number into an empty string, so both values are
            // non-null whenever the filter is set, which the parameter check in
            // GetSelectionResultHelperByExecutingQuery relies on.
            if( account != null )
            {
                if( !string.IsNullOrEmpty( account.Hashcode ) )
                {
                    hiddenArgument = "AND posac.Name = @accountName AND posac.Number = @accountNumber";
                    accountName = string.Format( "{0}", account.Name );
                    accountNumber = string.Format( "{0}", account.Number );
                }
            }

            // dateModeInvoiceDate switches the process variation filter from 2 to 3.
            string procesVaritationWhere = "AND pr.ProcessVariation IN( 2 ) -- Nur Aufträge";
            if( dateModeInvoiceDate )
            {
                procesVaritationWhere = "AND pr.ProcessVariation IN( 3 ) -- Nur Rechnungen";
            }

            query = string.Format( query, procesVaritationWhere, hiddenArgument );

            DateTime minDate, maxDate;
            KpiReportingBaseController.GetMinMaxSelectDates( start, end, out minDate, out maxDate );

            GetSelectionResultHelperByExecutingQuery( selectionResultHelpers, query, minDate, maxDate, false, accountName, accountNumber );

            return ( selectionResultHelpers.OrderBy( h => h.AccountName ).ToList() );
        }

        /// <summary>
        /// Opens its own connection through DataCollection.CurrentInstance.Client and appends one
        /// entry per result row to the given list.
        /// </summary>
        private static void GetSelectionResultHelperByExecutingQuery( List<AccountSelectionResultHelper> selectionResultHelpers, string query, DateTime minDate, DateTime maxDate, bool isNegative, string accountName, string accountNumber )
        {  
            using( var Connection = DataCollection.CurrentInstance.Client.CreateOpenConnection() )
            {
                using( var command = DataCollection.CurrentInstance.Client.CreateCommand( query, Connection ) ) 
                {
                    // CommandTimeout is counted in seconds, so the query may run up to 9000
                    // seconds.
                    command.CommandTimeout = 9000;
                    command.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( "@minDate", minDate ) );
                    command.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( "@maxDate", maxDate ) );

                    // Both account parameters are added together, keyed on accountName, because
                    // the query names both of them only when the filter is set.
                    if( accountName != null )
                    {
                        command.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( "@accountName", accountName ) );
                        command.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( "@accountNumber", accountNumber ) );
                    }

                    using( var reader = command.ExecuteReader() )
                    {   
                        while( reader.Read() )
                        {
                            var helper = new AccountSelectionResultHelper();

                            helper.Year = IxriNo.Core.Storing.Controller.ReaderConversion.ToInt32( reader, "Year" );
                            helper.Month = IxriNo.Core.Storing.Controller.ReaderConversion.ToInt32( reader, "Month" );

                            // Rows without a joined account get the translated "ReportingWithout"
                            // label as their name, so they form their own group; a missing number
                            // stays null.
                            if( !reader.IsDBNull( reader.GetOrdinal( "AccountName" ) ) )
                            {
                                helper.AccountName = IxriNo.Core.Storing.Controller.ReaderConversion.ToString( reader, "AccountName" );
                            }
                            else
                            {
                                helper.AccountName = DataCollection.CurrentInstance.GetTranslation("ReportingWithout");
                            }

                            if( !reader.IsDBNull( reader.GetOrdinal( "AccountNumber" ) ) )
                            {
                                helper.AccountNumber = IxriNo.Core.Storing.Controller.ReaderConversion.ToString( reader, "AccountNumber" );
                            }

                            helper.Turnover = IxriNo.Core.Storing.Controller.ReaderConversion.ToDecimal( reader, "Turnover" );
                            helper.ContributionMarge = IxriNo.Core.Storing.Controller.ReaderConversion.ToDecimal( reader, "ContributionMargin" );
                            helper.IsNegative = isNegative;

                            selectionResultHelpers.Add( helper );
                        }
                    }
                }
            }
        }
    }

    #endregion Reporting: Allgemeine Klasse
}
