/*
 * Builds three report definitions, each a new ReportQuery holding MySQL-style SQL text, result
 * fields and user filters. Two of them sum the net totals of positions in processes with
 * ProcessVariation 3, 7, 19 or 21 per client and year. One groups those sums by turnover group and
 * the other by account. The third totals charged amounts and net values per article summary for
 * processes with ProcessVariation 2 and 10. The methods share no state apart from reading
 * DataCollection, and they can be called in any order. The SQL keeps {1}, and in the article query
 * also {2}, as placeholder markers in the text.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        /// <summary>
        /// Returns turnover per client, year and turnover group. Each position's turnover group
        /// comes from an account picked by COALESCE: the effective account from the container
        /// mapping, else the one from the accessory mapping, else the position's own account copy
        /// source. Amounts of ProcessVariation 7 and 19 are negated, so an invoice of 100 and a
        /// credit note of 30 in one month give 100 + (-30) = 70. The WHERE clause tests acc.Deleted
        /// and tog.IsDeleted. A position with no account or no turnover group therefore drops out,
        /// as if those LEFT JOINs were inner joins.
        /// </summary>
        public static ReportQuery PrepareTurnOverGroupDateQuery()
        {
            // The CASE inside the inner SUM has an always-true condition, so every position counts
            // with its sign-adjusted TotalNetPrecalculated. The inner query sums per client, year,
            // month and group. The outer query then adds the months together per client, year and
            // group. Year is grouped on but not returned, so one client and group can give several
            // rows, one for each year.
            ReportQuery reportQuery = new ReportQuery();
            reportQuery.TranslationCode = "PrepareTurnOverGroupQuery";
            // The two temporary tables map each descendant position to the root of its tree. One
            // tree follows ParentPositionHashcode and the other follows
            // ReferenceParentPositionHashcode. Each recursive CTE starts from parentless positions
            // of undeleted, uncancelled processes with ProcessVariation 3 or 7 and carries the
            // root's hashes down the tree. It sets EffectiveAccountHashcode to the root's account
            // when a child has AddPriceToBasePosition = 2 and the root has an account. Example: a
            // root on account A with such a child on account B books the child under A. Only
            // non-root rows are kept, so roots fall back to their own account.
            reportQuery.Query = @"DROP TABLE IF EXISTS tmp_rootContainerPositionMapping;
                CREATE TEMPORARY TABLE tmp_rootContainerPositionMapping (
	                PositionHashcode CHAR(40),
	                AccountCopyHashcode CHAR(40),
	                ParentPositionHashcode CHAR(40),
	                RootPositionHashcode CHAR(40),
	                RootAccountCopyHashcode CHAR(40),
	                AccountHashcode CHAR(40),
	                RootAccountHashcode CHAR(40),
	                EffectiveAccountHashcode CHAR(40),
	                PRIMARY KEY PositionHashcode( PositionHashcode ),
	                INDEX AccountCopyHashcode( AccountCopyHashcode ),
	                INDEX RootPositionHashcode( RootPositionHashcode ),
	                INDEX RootAccountCopyHashcode( RootAccountCopyHashcode ),
	                INDEX AccountHashcode( AccountHashcode ),
	                INDEX RootAccountHashcode( RootAccountHashcode )
                );
                DROP TABLE IF EXISTS tmp_rootReferencePositionMapping;
                CREATE TEMPORARY TABLE tmp_rootReferencePositionMapping (
	                PositionHashcode CHAR(40),
	                AccountCopyHashcode CHAR(40),
	                ReferenceParentPositionHashcode CHAR(40),
	                RootPositionHashcode CHAR(40),
	                RootAccountCopyHashcode CHAR(40),
	                AccountHashcode CHAR(40),
	                RootAccountHashcode CHAR(40),
	                EffectiveAccountHashcode CHAR(40),
	                PRIMARY KEY PositionHashcode( PositionHashcode ),
	                INDEX AccountCopyHashcode( AccountCopyHashcode ),
	                INDEX RootPositionHashcode( RootPositionHashcode ),
	                INDEX RootAccountCopyHashcode( RootAccountCopyHashcode ),
	                INDEX AccountHashcode( AccountHashcode ),
	                INDEX RootAccountHashcode( RootAccountHashcode )
                );

                -- Root vom Containerteil ermitteln
                INSERT INTO tmp_rootContainerPositionMapping (PositionHashcode, AccountCopyHashcode, ParentPositionHashcode, RootPositionHashcode, RootAccountCopyHashcode, AccountHashcode, RootAccountHashcode, EffectiveAccountHashcode)
                WITH RECURSIVE cte_pos AS (
	                SELECT pos.Hashcode, 
		                pos.AccountCopyHashcode, 
		                pos.ParentPositionHashcode, 
		                pos.Hashcode AS RootPositionHashcode, 
		                pos.AccountCopyHashcode AS RootAccountCopyHashcode,
		                pac.SourceHashcode AS AccountHashcode,
		                pac.SourceHashcode AS RootAccountHashcode,
		                pac.SourceHashcode AS EffectiveAccountHashcode
	                FROM positions pos
	                INNER JOIN processes pr
		                ON pr.Hashcode = pos.ProcessHashcode
	                LEFT JOIN position_accountcopies pac
		                ON pac.Hashcode = pos.AccountCopyHashcode
	                WHERE pr.ProcessVariation IN ( 3, 7 )
	                AND pr.IsCancelled = 0
	                AND pr.Deleted = 0
	                AND pos.Deleted = 0
	                AND ( pos.ParentPositionHashcode IS NULL OR pos.ParentPositionHashcode = '' )

	                UNION ALL

	                SELECT pos.Hashcode, 
		                pos.AccountCopyHashcode, 
		                pos.ParentPositionHashcode, 
		                cte_pos.RootPositionHashcode, 
		                cte_pos.RootAccountCopyHashcode, 
		                pac.SourceHashcode AS AccountHashcode, 
		                cte_pos.RootAccountHashcode,
		                CASE
			                WHEN pos.AddPriceToBasePosition = 2 AND cte_pos.RootAccountHashcode IS NOT NULL THEN cte_pos.RootAccountHashcode  -- = 1
			                ELSE pac.SourceHashcode
		                END AS EffectiveAccountHashcode
	                FROM positions pos
	                LEFT JOIN position_accountcopies pac
		                ON pac.Hashcode = pos.AccountCopyHashcode
		                AND pac.IsDeleted = 0
	                INNER JOIN cte_pos
		                ON pos.ParentPositionHashcode = cte_pos.Hashcode
                ) SELECT *
                FROM cte_pos
                WHERE cte_pos.ParentPositionHashcode IS NOT NULL AND cte_pos.ParentPositionHashcode != '';

                -- Root vom Zubehör ermitteln
                INSERT INTO tmp_rootReferencePositionMapping (PositionHashcode, AccountCopyHashcode, ReferenceParentPositionHashcode, RootPositionHashcode, RootAccountCopyHashcode, AccountHashcode, RootAccountHashcode, EffectiveAccountHashcode)
                WITH RECURSIVE cte_pos AS (
	                SELECT pos.Hashcode, 
		                pos.AccountCopyHashcode, 
		                pos.ReferenceParentPositionHashcode, 
		                pos.Hashcode AS RootPositionHashcode, 
		                pos.AccountCopyHashcode AS RootAccountCopyHashcode,
		                pac.SourceHashcode AS AccountHashcode,
		                pac.SourceHashcode AS RootAccountHashcode,
		                pac.SourceHashcode AS EffectiveAccountHashcode
	                FROM positions pos
	                INNER JOIN processes pr
		                ON pr.Hashcode = pos.ProcessHashcode
	                LEFT JOIN position_accountcopies pac
		                ON pac.Hashcode = pos.AccountCopyHashcode
		                AND pac.IsDeleted = 0
	                WHERE pr.ProcessVariation IN ( 3, 7 )
	                AND pr.IsCancelled = 0
	                AND pr.Deleted = 0
	                AND pos.Deleted = 0
	                AND ( pos.ReferenceParentPositionHashcode IS NULL OR pos.ReferenceParentPositionHashcode = '' )

	                UNION ALL

	                SELECT pos.Hashcode, 
		                pos.AccountCopyHashcode, 
		                pos.ReferenceParentPositionHashcode, 
		                cte_pos.RootPositionHashcode AS RootPositionHashcode, 
		                cte_pos.RootAccountCopyHashcode, 
		                pac.SourceHashcode AS AccountHashcode, 
		                cte_pos.RootAccountHashcode,
		                CASE
			                WHEN pos.AddPriceToBasePosition = 2 AND cte_pos.RootAccountHashcode IS NOT NULL THEN cte_pos.RootAccountHashcode -- = 1
			                ELSE pac.SourceHashcode
		                END AS EffectiveAccountHashcode
	                FROM positions pos
	                LEFT JOIN position_accountcopies pac
		                ON pac.Hashcode = pos.AccountCopyHashcode
	                INNER JOIN cte_pos
		                ON pos.ReferenceParentPositionHashcode = cte_pos.Hashcode
                ) SELECT *
                FROM cte_pos
                WHERE cte_pos.ReferenceParentPositionHashcode IS NOT NULL AND cte_pos.ReferenceParentPositionHashcode != '';

                -- Jetzt die richtigen Daten selektieren
                SELECT 
	                tbl.ClientHashcode,
	                tbl.TurnOverGroupHashcode,
	                SUM( tbl.TurnOverValue ) AS `Umsatz`
                FROM (
	                SELECT
		                c.Hashcode AS ClientHashcode,
		                tog.Hashcode AS TurnOverGroupHashcode,
		                YEAR(pr.Date) AS `Year`,
		                MONTH(pr.Date) AS `Month`,
		                -- Berechnungsspalten
		                SUM( CASE 
			                WHEN ( 1 = 1 ) -- 			                WHEN ( pos.AddPriceToBasePosition IS NULL OR pos.AddPriceToBasePosition != 1 )
				                THEN CASE WHEN pr.ProcessVariation IN( 7, 19 ) THEN pos.TotalNetPrecalculated * -1 ELSE pos.TotalNetPrecalculated END
			                ELSE 0
		                END ) AS `TurnOverValue`

	                FROM processes pr
	                INNER JOIN clients c
		                ON c.Hashcode = pr.ClientHashcode
	                INNER JOIN positions pos
		                ON pos.ProcessHashcode = pr.Hashcode
	                LEFT JOIN tmp_rootContainerPositionMapping tmp_rootContainer
		                ON tmp_rootContainer.PositionHashcode = pos.Hashcode
	                LEFT JOIN tmp_rootReferencePositionMapping tmp_rootRef
		                ON tmp_rootRef.PositionHashcode = pos.Hashcode
	                LEFT JOIN position_accountcopies pac 
		                ON pac.Hashcode = pos.AccountCopyHashcode
	                LEFT JOIN accounts acc
		                ON acc.Hashcode = COALESCE( tmp_rootContainer.EffectiveAccountHashcode, tmp_rootRef.EffectiveAccountHashcode, pac.SourceHashcode )
	                LEFT JOIN turnovergroups tog
		                ON tog.Hashcode = acc.TurnoverGroupHashcode

	                WHERE pr.Deleted = 0
	                AND pr.ProcessVariation IN (3, 7, 19, 21) -- Invoice, CreditNote, CancelledInvoice, CancelledCreditNote
	                AND pos.Deleted = 0
	                AND pos.IsLastRevision = 1
	                AND pos.PositionType NOT IN (3, 6)
	                AND acc.Deleted = 0
	                AND tog.IsDeleted = 0
                    {1}
	                GROUP BY c.Hashcode, YEAR(pr.Date), MONTH(pr.Date), tog.Hashcode
                    ORDER BY c.Company, YEAR(pr.Date) DESC, tog.Name
                ) AS tbl
                GROUP BY tbl.ClientHashcode, tbl.Year, tbl.TurnOverGroupHashcode;";
            reportQuery.ShowRawData = true;
            // The SQL uses temporary tables, recursive CTEs and the YEAR and MONTH functions,
            // which SQLite does not offer, so this flag is false.
            reportQuery.IsSqLiteCompatible = false;
            // Fields are added in the order of the outer SELECT's columns: client, turnover group,
            // then the summed Umsatz.
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridClient", ComposeMethod = ReportField.ComposeTakeFirst, ResultConverter = new ClientResultConverter(DataCollection) });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridTurnOverGroup", ComposeMethod = ReportField.ComposeTakeFirst, ResultConverter = new TurnOverGroupResultConverter(DataCollection) });
            // N2 is the standard .NET numeric format with two decimals.
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNet", ComposeMethod = ReportField.ComposeSum, Format = "N2" });
            // Both date bounds are inclusive and compare the process date pr.Date. The filter
            // texts use the aliases pr and c, which exist only inside the inner subquery. The {1}
            // marker sits there, after the fixed WHERE conditions and before GROUP BY.
            reportQuery.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterNameDate", Query = "(pr.Date >= '{0}' AND pr.Date <= '{1}' )", IsEnabled = true, UserEditable = true, Modifier = new ReportDateFilterUserControl( DataCollection ) });
            reportQuery.ReportFilter.Add(new ReportFilter() { TranslationCode = "FormClient", Query = "c.Hashcode = '{0}'", IsEnabled = true, UserEditable = true, Modifier = new ReportClientFilterUserControl( DataCollection ) });
            // Only this query offers the assignment filter; PrepareAccountDateQuery has the date
            // and client filters alone.
            reportQuery.ReportFilter.Add(new ReportFilter() { TranslationCode = "FormAssignment", Query = "pr.AssignmentHashcode = '{0}' ", IsEnabled = true, UserEditable = true, Modifier = new ReportAssignmentFilterUserControl( DataCollection ) });
            return reportQuery;
        }

        /// <summary>
        /// Applies the same sign-adjusted turnover sum as PrepareTurnOverGroupDateQuery, but groups
        /// it by each position's own account copy source. It uses no root mappings and no turnover
        /// group condition, so no temporary tables are needed. Example: a child with
        /// AddPriceToBasePosition = 2 under a root on account A books here under its own account B,
        /// while the turnover group report uses A.
        /// </summary>
        public static ReportQuery PrepareAccountDateQuery()
        {
            ReportQuery reportQuery = new ReportQuery();
            reportQuery.TranslationCode = "PrepareAccountQuery";
            // The {1} marker is inside the inner subquery, where the pr and c aliases used by the
            // filters are in scope. Positions with no account copy, or whose account row is
            // missing, are excluded because acc.Deleted = 0 is not true for NULL. The outer GROUP
            // BY drops Month, so the monthly sums add up per client, year and account.
            reportQuery.Query = @"
                 SELECT 
	                tbl.ClientHashcode,
	                tbl.AccountHashcode,
	                SUM( tbl.TurnOverValue ) AS `Umsatz`
                FROM (
	                SELECT
		                c.Hashcode AS ClientHashcode,
		                acc.Hashcode AS AccountHashcode,
		                YEAR(pr.Date) AS `Year`,
		                MONTH(pr.Date) AS `Month`,
		                -- Berechnungsspalten
		                SUM( 
							CASE WHEN pr.ProcessVariation IN( 7, 19 ) THEN pos.TotalNetPrecalculated * -1 ELSE pos.TotalNetPrecalculated END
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
            ";
            reportQuery.ShowRawData = true;
            reportQuery.IsSqLiteCompatible = false;
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridClient", ComposeMethod = ReportField.ComposeTakeFirst, ResultConverter = new ClientResultConverter(DataCollection) });
            // Fields follow the outer SELECT's column order: client, account, then Umsatz.
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridAccount", ComposeMethod = ReportField.ComposeTakeFirst, ResultConverter = new AccountResultConverter(DataCollection) });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridTotalNet", ComposeMethod = ReportField.ComposeSum, Format = "N2" });
            reportQuery.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterNameDate", Query = "(pr.Date >= '{0}' AND pr.Date <= '{1}' )", IsEnabled = true, UserEditable = true, Modifier = new ReportDateFilterUserControl( DataCollection ) });
            reportQuery.ReportFilter.Add(new ReportFilter() { TranslationCode = "FormClient", Query = "c.Hashcode = '{0}'", IsEnabled = true, UserEditable = true, Modifier = new ReportClientFilterUserControl( DataCollection ) });
            return reportQuery;
        }

        /// <summary>
        /// Returns, per article summary, the charged amounts and net values of positions in
        /// processes with ProcessVariation 2 and with 10, as two separate column pairs. Each
        /// turnover sum uses TotalNetIncomeValue and falls back to TotalNetPrecalculated when that
        /// is NULL. Example: a variation 2 position with ChargedAmount 3, TotalNetIncomeValue NULL
        /// and TotalNetPrecalculated 150 adds 3 to ConfirmationCount and 150 to
        /// ConfirmationTurnover, and 0 to both order columns. Positions of other variations add 0
        /// everywhere but still produce a row for their summary.
        /// </summary>
        public static ReportQuery PrepareArticleROIQuery()
        {
            ReportQuery reportQuery = new ReportQuery();
            reportQuery.TranslationCode = "ArticleROIQuery";
            // The string is interpolated, so {{2}} and {{1}} become the literal markers {2} and
            // {1}. The translation collection hash is written in when this method runs, so a later
            // configuration change does not reach a query already built. Doubling single quotes
            // keeps the hash inside its SQL literal, and a null hash interpolates as nothing. {2}
            // stands before the SELECT, so whatever replaces it runs first. The inner join on
            // articlesummaries drops positions with no summary. The LEFT JOIN on texts keeps
            // summaries that have no name in that collection.
            reportQuery.Query = $@"{{2}}
SELECT
    asum.Hashcode AS SummaryHashcode,
    SUM(CASE WHEN pr.ProcessVariation = 2 THEN pos.ChargedAmount ELSE 0 END) AS ConfirmationCount,
    SUM(CASE WHEN pr.ProcessVariation = 2 THEN COALESCE(pos.TotalNetIncomeValue, pos.TotalNetPrecalculated) ELSE 0 END) AS ConfirmationTurnover,
    SUM(CASE WHEN pr.ProcessVariation = 10 THEN pos.ChargedAmount ELSE 0 END) AS OrderCount,
    SUM(CASE WHEN pr.ProcessVariation = 10 THEN COALESCE(pos.TotalNetIncomeValue, pos.TotalNetPrecalculated) ELSE 0 END) AS OrderTurnover
FROM
    positions pos
JOIN
    processes pr ON pr.Hashcode = pos.ProcessHashcode
JOIN
    articlesummaries asum ON asum.Hashcode = pos.AnonymoussummaryArticleHashcode
LEFT JOIN 
    articlesummarytexts atext ON asum.Hashcode = atext.OwnerHashcode AND atext.TranslationCollectionHashcode = '{DataCollection.CurrentInstance.Configuration.TranslationCollection.Hashcode?.Replace("'", "''")}'
           
WHERE
pos.Deleted <> 1 AND pos.IsLastRevision = 1 AND pos.Hashcode IS NOT NULL
AND pr.Deleted <> 1 AND pr.IsCancelled <> 1 AND pr.IsLastRevision = 1 AND pr.Hashcode IS NOT NULL
    {{1}}
GROUP BY
    asum.Hashcode
ORDER BY
    atext.Name;
            ";
            reportQuery.ShowRawData = true;
            reportQuery.IsSqLiteCompatible = false;
            // Each field names its result column by alias in Query, so renaming a column alias in
            // the SQL needs the matching change here. The display name comes from SummaryHashcode
            // through the converter. atext.Name only sets the row order.
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridName", Query = "SummaryHashcode", ComposeMethod = ReportField.ComposeTakeFirst, ResultConverter = new ArticleSummaryResultConverter(DataCollection.CurrentInstance) });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridConfirmationCount", Query = "ConfirmationCount", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridConfirmationTurnover", Query = "ConfirmationTurnover", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridOrderCount", Query = "OrderCount", ComposeMethod = ReportField.ComposeTakeFirst });
            reportQuery.ReportFields.Add(new ReportField() { TranslationCode = "GridOrderTurnover", Query = "OrderTurnover", ComposeMethod = ReportField.ComposeTakeFirst });
            // Keeps only positions whose working span lies wholly inside the range, with
            // FirstWorkingDay on or after the start and LastWorkingDay on or before the end.
            // UserVariables also sets @startDate and @endDate from the same two values.
            reportQuery.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterNameDate", Query = "(  pos.FirstWorkingDay >= '{0}' AND pos.LastWorkingDay <= '{1}')", UserVariables = "SET @startDate = '{0}'; SET @endDate = '{1}';", IsEnabled = true, UserEditable = true, Modifier = new ReportDateFilterUserControl( DataCollection ) });

            return reportQuery;
        }
    }
}
