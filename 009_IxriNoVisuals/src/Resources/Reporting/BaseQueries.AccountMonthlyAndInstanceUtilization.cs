/*
 * Builds two report definitions for the reporting layer. The first gives monthly net turnover per
 * client, year and booking account. The second counts paid, unpaid and remaining days per article
 * instance over a chosen period. Each method creates a new ReportQuery with raw MySQL-style SQL
 * (backticks, YEAR/MONTH/DATEDIFF, session variables), which is why IsSqLiteCompatible is false,
 * and then adds display fields and user-editable filters. The SQL has numbered slots between the
 * WHERE conditions and the grouping, and each filter text has its own {0}/{1} slots for the values
 * chosen in its filter control. The two methods share only the DataCollection passed to converters
 * and filter controls.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// Klasse mit statischen Zugriffsmöglichkeiten auf gespeicherte Datenbankabfragen und Views.
    /// </summary>
    public partial class BaseQueries
    {
        #region Standard Reporting

        /// <summary>
        /// Erstellt eine Datenbankabfrage, die den Umsatz pro Kunde, Jahr und Buchungskonto liefert.
        /// Gutschriften und stornierte Rechnungen mindern dabei den Umsatz.
        /// </summary>
        /// <returns>Eine gefüllte Datenbankabfrage, die jederzeit mit dem Aufruf von "Execute" ausgeführt werden kann.</returns>
        public static ReportQuery PrepareAccountMonthlyQuery()
        {
            // The inner query totals precalculated net per client, account, year and month,
            // negating variations 7 and 19 so those documents reduce the total. The outer query
            // pivots the month rows into twelve columns, and ELSE 0 makes a month without rows
            // show 0. Example: in March, an invoice position of 100 and a variation-7 position of
            // 40 give March = 60 and 0 for every other month. Because acc.Deleted = 0 is in WHERE,
            // positions with no account copy or account (NULL acc columns) drop out despite the
            // LEFT JOINs. The {1} slot must hold text that continues the AND chain before GROUP
            // BY.
            ReportQuery er = new ReportQuery
            {
                TranslationCode = "PrepareAccountMonthlyQuery",
                Query = @"
                    SELECT 
	                tbl.ClientHashcode,
	                tbl.Year,
                    tbl.AccountHashcode,
	                SUM( CASE WHEN tbl.Month = 1 THEN tbl.TurnOverValue ELSE 0 END ) AS `January`,
	                SUM( CASE WHEN tbl.Month = 2 THEN tbl.TurnOverValue ELSE 0 END ) AS `February`,
	                SUM( CASE WHEN tbl.Month = 3 THEN tbl.TurnOverValue ELSE 0 END ) AS `March`,
	                SUM( CASE WHEN tbl.Month = 4 THEN tbl.TurnOverValue ELSE 0 END ) AS `April`,
	                SUM( CASE WHEN tbl.Month = 5 THEN tbl.TurnOverValue ELSE 0 END ) AS `May`,
	                SUM( CASE WHEN tbl.Month = 6 THEN tbl.TurnOverValue ELSE 0 END ) AS `June`,
	                SUM( CASE WHEN tbl.Month = 7 THEN tbl.TurnOverValue ELSE 0 END ) AS `July`,
	                SUM( CASE WHEN tbl.Month = 8 THEN tbl.TurnOverValue ELSE 0 END ) AS `August`,
	                SUM( CASE WHEN tbl.Month = 9 THEN tbl.TurnOverValue ELSE 0 END ) AS `September`,
	                SUM( CASE WHEN tbl.Month = 10 THEN tbl.TurnOverValue ELSE 0 END ) AS `October`,
	                SUM( CASE WHEN tbl.Month = 11 THEN tbl.TurnOverValue ELSE 0 END ) AS `November`,
	                SUM( CASE WHEN tbl.Month = 12 THEN tbl.TurnOverValue ELSE 0 END ) AS `December`
                FROM (
	                SELECT
		                c.Hashcode AS ClientHashcode,
                        acc.Hashcode AS AccountHashcode,
		                YEAR(pr.Date) AS `Year`,
		                MONTH(pr.Date) AS `Month`,
		                -- Berechnungsspalten
		                SUM( CASE 
			                 WHEN pr.ProcessVariation IN( 7, 19 ) THEN pos.TotalNetPrecalculated * -1 ELSE pos.TotalNetPrecalculated END
		                 ) AS `TurnOverValue`

	                FROM processes pr
	                INNER JOIN clients c
		                ON c.Hashcode = pr.ClientHashcode
	                INNER JOIN positions pos
		                ON pos.ProcessHashcode = pr.Hashcode
	                LEFT JOIN position_accountcopies pac 
		                ON pac.Hashcode = pos.AccountCopyHashcode
	                LEFT JOIN accounts acc
		                ON acc.Hashcode = pac.SourceHashcode

	                WHERE pr.Deleted = 0
	                AND pr.ProcessVariation IN (3, 7, 19, 21) -- Invoice, CreditNote, CancelledInvoice, CancelledCreditNote
	                AND pos.Deleted = 0
	                AND pos.IsLastRevision = 1
	                AND pos.PositionType NOT IN (3, 6)
	                AND acc.Deleted = 0
                    {1}
	                GROUP BY c.Hashcode, YEAR(pr.Date), MONTH(pr.Date), acc.Hashcode
                    ORDER BY c.Company, YEAR(pr.Date) DESC, acc.Name
                ) AS tbl
                GROUP BY tbl.ClientHashcode, tbl.Year, tbl.AccountHashcode;
            ",
                ShowRawData = true,
                IsSqLiteCompatible = false
            };

            // Fields are added in the same order as the SELECT columns: client, year, account,
            // then January to December. The client and account hashcodes go through converters
            // built on DataCollection.
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridClient",
                ComposeMethod = ReportField.ComposeTakeFirst,
                ResultConverter = new ClientResultConverter(DataCollection)
            });

            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridYear",
                ComposeMethod = ReportField.ComposeTakeFirst
            });

            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridAccount",
                ComposeMethod = ReportField.ComposeTakeFirst,
                ResultConverter = new AccountResultConverter(DataCollection)
            });

            // The month fields use ComposeSum, unlike the three key columns, which use
            // ComposeTakeFirst. N2 shows two decimal places with group separators.
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedJanuary",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedFebruary",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedMarch",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedApril",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedMay",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedJune",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedJuly",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedAugust",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedSeptember",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedOctober",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedNovember",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedDecember",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            // The year is inserted unquoted as a numeric comparison. The clause refers to the pr
            // alias, so it only works in the inner query, where the {1} slot sits.
            er.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameYear",
                Query = "YEAR(pr.Date) = {0}",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportYearFilterUserControl(DataCollection)
            });

            // The client hashcode is wrapped in single quotes because Hashcode is compared as
            // text.
            er.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "FormClient",
                Query = "c.Hashcode = '{0}'",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportClientFilterUserControl(DataCollection)
            });

            return er;
        }
        /// <summary>
        /// Builds a report that, for each instance that is neither deleted nor archived, counts
        /// working days from current, non-cancelled positions of variation-2 processes. PaidDays
        /// counts rows where IsRollDay is 0, UnpaidDays counts rows where it is above 0, and
        /// HomeDays is the rest of the period. Rows are sorted by PaidDays, highest first.
        /// UseProcessWorkingDays picks a position's working days: 0 uses rows tied to the position;
        /// 1 uses process rows whose position and subgroup references are NULL or empty; 2 uses the
        /// rows of the position's subgroup.
        /// </summary>
        public static ReportQuery PrepareArticleInstanceUtilizationQuery()
        {
            // Each joined working-day row adds 1 to at most one of the CASE sums, and COALESCE
            // turns the branch that does not match into 0. HomeDays counts the period inclusively
            // through DATEDIFF + 1. For a 31-day period with 10 paid days and 5 roll days marked
            // 1, HomeDays is 31 - 10 - 5 = 16. The WHERE tests on wd, pos and pr, including the IS
            // NOT NULL checks, remove instances whose joins found nothing, so instances without
            // matching working days are left out. The SELECT reads @startDate and @endDate, and
            // the {2} slot comes before it, where statements that set them can run.
            ReportQuery er = new ReportQuery
            {
                TranslationCode = "ArticleInstanceUtilizationQuery",
                Query =
                    @"{2}
SELECT
    ai.Hashcode AS ArticleInstanceHashcode,
    ai.ArticleNumber,
    SUM( COALESCE( CASE WHEN wd.IsRollDay = 0 THEN 1 END, 0 ) ) AS PaidDays,
        SUM(COALESCE( CASE WHEN wd.IsRollDay > 0 THEN 1 END, 0 )) AS UnpaidDays,
         (DATEDIFF( @endDate, @startDate ) + 1) -SUM( COALESCE( CASE WHEN wd.IsRollDay = 0 THEN 1 END, 0 ) ) - SUM( COALESCE( CASE WHEN wd.IsRollDay = 1 THEN 1 END, 0 ) ) AS HomeDays
FROM
    articleinstances ai
LEFT JOIN
    positionarticles pa ON pa.ArticleHashcode = ai.Hashcode
LEFT JOIN
    positions pos ON pos.Hashcode = pa.PositionHashcode
LEFT JOIN
    processes pr ON pos.ProcessHashcode = pr.Hashcode
LEFT JOIN
    workingdays wd ON(
        ( pos.UseProcessWorkingDays = 0 AND wd.PositionHashcode = pos.Hashcode ) OR
          ( pos.UseProcessWorkingDays = 1 AND wd.ProcessHashcode = pos.ProcessHashcode AND( wd.PositionHashcode IS NULL OR wd.PositionHashcode = '' ) AND( wd.PositionSubGroupHashcode IS NULL OR wd.PositionSubGroupHashcode = '' ) ) OR
                ( pos.UseProcessWorkingDays = 2 AND wd.PositionSubGroupHashcode = pos.SubGroupHashcode )
    )
    
WHERE
ai.IsDeleted <> 1 AND ai.IsArchived <> 1
AND wd.Deleted <> 1 AND wd.Hashcode IS NOT NULL
AND pos.Deleted <> 1 AND pos.IsLastRevision = 1 AND pos.Hashcode IS NOT NULL
AND pr.Deleted <> 1 AND pr.IsCancelled <> 1 AND pr.IsLastRevision = 1 AND pr.ProcessVariation = 2 AND pr.Hashcode IS NOT NULL
{1}
GROUP BY
    ai.Hashcode, ai.ArticleNumber
ORDER BY
    PaidDays DESC;
            ",
                ShowRawData = true,
                IsSqLiteCompatible = false
            };
            // Each field here names its result column through Query. All five fields use
            // ComposeTakeFirst, since the SQL already returns one row per instance. The instance
            // hashcode is converted with DataCollection.CurrentInstance.
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridName",
                Query = "ArticleInstanceHashcode",
                ComposeMethod = ReportField.ComposeTakeFirst,
                ResultConverter = new ArticleResultConverter( DataCollection.CurrentInstance )
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridArticleNumber",
                Query = "ArticleNumber",
                ComposeMethod = ReportField.ComposeTakeFirst
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridPaidDays",
                Query = "PaidDays",
                ComposeMethod = ReportField.ComposeTakeFirst
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridUnpaidDays",
                Query = "UnpaidDays",
                ComposeMethod = ReportField.ComposeTakeFirst
            });
            er.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridHomeDays",
                Query = "HomeDays",
                ComposeMethod = ReportField.ComposeTakeFirst
            });
            // The WHERE fragment keeps working-day rows that overlap the period: rows ending on or
            // after the start value and starting before the end value. UserVariables sets the
            // session variables that HomeDays reads, using the same {0} and {1} slots, so the
            // counted rows and the period length come from the same two values.
            er.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameDate",
                Query = "( wd.EndDate >= '{0}' AND wd.Date < '{1}' )",
                UserVariables = "SET @startDate = '{0}'; SET @endDate = '{1}';",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateFilterUserControl(DataCollection)
            });
            return er;
        }
        #endregion
    }
}
