/*
 * Builds four report definitions for dynamic reporting: cancelled archived processes with their
 * competitor and cancellation reason, confirmation net and gross sums per agent, process counts
 * per agent, and call counts per agent split by call action. Each static method creates a
 * ReportQuery whose SQL template has a {0} slot in the select list and a {1} slot after the fixed
 * WHERE terms. It then adds ReportField entries for the columns and ReportFilter entries with
 * user-editable controls. The methods share nothing beyond the DataCollection value passed to
 * converters and filter controls, and each call builds a new ReportQuery.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        #region Dynamic reporting

        /// <summary>
        /// Competitor evaluation
        /// </summary>
        public static ReportQuery PrepareCompetitorsEvaluationQuery()
        {
            // Both joins are LEFT JOINs, so a process whose competitor or cancellation reason has
            // no matching row still appears, with a NULL name. Without a GROUP BY, the result has
            // one row per matching process.
            ReportQuery rq = new ReportQuery
            {
                TranslationCode = "CompetitorsEvaluation",
                Query = @"SELECT {0}
                FROM processes pr
                LEFT JOIN competitors com ON pr.CompetitorHashcode = com.Hashcode
                LEFT JOIN cancellationreasons can ON pr.CancellationReasonHashcode = can.Hashcode
                WHERE pr.Deleted = 0 AND pr.IsArchived = 1 AND pr.CancellationReasonHashcode IS NOT NULL {1}",
                IsSqLiteCompatible = false,
                ShowRawData = true,
            };

            // The four fields are plain columns rather than aggregates, as this query has no
            // grouping.
            rq.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridIdentifier",
                Query = "pr.Identifier",
                ComposeMethod = ReportField.ComposeTakeFirst
            });

            rq.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridCompetitor",
                Query = "com.Name",
                ComposeMethod = ReportField.ComposeTakeFirst
            });

            rq.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridCancellationReason",
                Query = "can.Name",
                ComposeMethod = ReportField.ComposeTakeFirst
            });

            rq.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridCancellationDetails",
                Query = "pr.CancellationDetails",
                ComposeMethod = ReportField.ComposeTakeFirst
            });

            // The filter text has no leading AND, so whatever fills {1} must supply the connective
            // for the SQL to stay valid after the fixed WHERE terms.
            rq.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportCompetitorFilter",
                Query = "( pr.CompetitorHashcode = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCompetitorFilterUserControl(DataCollection)
            });

            // Each call builds a new ReportQuery, so a caller may change its fields or filters
            // without affecting later calls.
            return rq;
        }

        /// <summary>
        /// Confirmation value by agent
        /// </summary>
        public static ReportQuery PrepareConfirmationSumByAgentQuery()
        {
            // The INNER JOIN drops processes with no matching agent copy. Grouping by
            // pacopy.SourceHashcode gives one row per source of the agent copy. The inline --
            // comment ends at its line break, so the conditions after it still apply.
            ReportQuery rq = new ReportQuery
            {
                TranslationCode = "PrepareConfirmationSumByAgentQuery",
                Query = @"SELECT {0}
                FROM processes p
                INNER JOIN process_agentcopies pacopy
                ON pacopy.Hashcode = p.AgentCopyHashcode
                WHERE p.ProcessVariation = 2 -- Confirmation
                AND p.Deleted = 0
                AND p.IsCancelled = 0
                {1}
                GROUP BY pacopy.SourceHashcode",
                ShowRawData = true,
                IsSqLiteCompatible = false,
            };

            // User column
            rq.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldUser",
                ResultConverter = new UserAgentResultConverter(DataCollection),
                Query = "pacopy.SourceHashcode",
                ComposeMethod = ReportField.ComposeTakeFirst
            });

            // Sum up amounts
            rq.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridNetAmount",
                Query = "SUM( p.SubtotalDiscountedPrecalculated )",
                ComposeMethod = ReportField.ComposeTakeFirst,
                IsNumeric = true,
                Format = "N5"
            });

            // Sum up amounts
            rq.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridGrossAmount",
                Query = "SUM( p.TotalPrecalculated )",
                ComposeMethod = ReportField.ComposeTakeFirst,
                IsNumeric = true,
                Format = "N5"
            });

            // The range is half-open: a row whose Date equals the upper bound is left out. This
            // lets back-to-back ranges count each process once. The two slots take the lower and
            // upper bounds.
            rq.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameDate",
                Query = "( p.Date >= '{0}' AND p.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateFilterUserControl(DataCollection.CurrentInstance)
            });

            // The returned query has one row per agent source, with a user column and two sums
            // each formatted to five decimals, e.g. 1234.5 as 1,234.50000 in an en-US culture.
            return rq;
        }

        /// <summary>
        /// Process amount by agent
        /// </summary>
        public static ReportQuery PrepareProcessAmountByAgentQuery()
        {
            // Same joins and grouping as the confirmation query, but with no ProcessVariation
            // condition, so every non-deleted, non-cancelled variation is counted unless the
            // variation filter narrows it.
            ReportQuery rq = new ReportQuery
            {
                TranslationCode = "PrepareProcessAmountByAgentQuery",
                Query = @"SELECT {0}
                FROM processes p
                INNER JOIN process_agentcopies pacopy
                ON pacopy.Hashcode = p.AgentCopyHashcode
                WHERE p.Deleted = 0
                AND p.IsCancelled = 0
                {1}
                GROUP BY pacopy.SourceHashcode",
                ShowRawData = true,
                IsSqLiteCompatible = false,
            };

            // User column
            rq.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldUser",
                ResultConverter = new UserAgentResultConverter(DataCollection),
                Query = "pacopy.SourceHashcode",
                ComposeMethod = ReportField.ComposeTakeFirst
            });

            // Count processes
            rq.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridAmount",
                Query = "COUNT(*)",
                ComposeMethod = ReportField.ComposeTakeFirst,
                IsNumeric = true,
                Format = "N0"
            });


            // Each filter below is a separate ReportFilter, so type, variation and date can narrow
            // the count independently.
            rq.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameProcessType",
                Query = "( p.ProcessType = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportProcessTypeFilterUserControl(DataCollection)
            });

            // Unlike the confirmation query, the variation is chosen here through a filter instead
            // of being fixed in the WHERE clause.
            rq.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameProcessVariation",
                Query = "( p.ProcessVariation = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportProcessVariationFilterUserControl(DataCollection)
            });

            // Half-open date range, matching the one used in the confirmation query.
            rq.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameDate",
                Query = "( p.Date >= '{0}' AND p.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateFilterUserControl(DataCollection.CurrentInstance)
            });

            // N0 shows the count as a whole number with group separators, e.g. 1500 as 1,500 in an
            // en-US culture.
            return rq;
        }

        /// <summary>
        /// Calls amount by agent
        /// </summary>
        public static ReportQuery PrepareCallsAmountByAgentQuery()
        {
            // GROUP BY uses the alias AgentHashcode, which is defined inside the user field's
            // select text. The grouping therefore depends on that field being part of {0}.
            ReportQuery rq = new ReportQuery
            {
                TranslationCode = "PrepareCallsAmountByAgentQuery",
                Query = @"SELECT {0}
            FROM `history` h
            WHERE h.`Action` IN ( 8, 9, 10, 11 )
            {1}
            GROUP BY AgentHashcode",
                ShowRawData = true,
                IsSqLiteCompatible = false,
            };

            // User column
            rq.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldUser",
                ResultConverter = new UserAgentResultConverter(DataCollection),
                Query = "CASE WHEN h.SourceType = 29 THEN SourceHashcode WHEN h.TargetType = 29 THEN TargetHashcode END AS AgentHashcode",
                ComposeMethod = ReportField.ComposeTakeFirst
            });

            // COUNT ignores NULLs, so each count column tallies only the rows of its own Action
            // value. For example, an agent with three Action 8 rows and two Action 10 rows gets 3
            // here, 0 unanswered, 2 incoming and 0 outgoing.
            rq.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridAmountMissedCalls",
                Query = "COUNT( CASE WHEN h.`Action` = 8 THEN 1 ELSE NULL END )",
                ComposeMethod = ReportField.ComposeTakeFirst,
                IsNumeric = true,
                Format = "N0"
            });

            // Same CASE pattern as the column above, for Action 9.
            rq.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridAmountUnansweredCalls",
                Query = "COUNT( CASE WHEN h.`Action` = 9 THEN 1 ELSE NULL END )",
                ComposeMethod = ReportField.ComposeTakeFirst,
                IsNumeric = true,
                Format = "N0"
            });

            // Same CASE pattern, for Action 10.
            rq.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridAmountIncomingCalls",
                Query = "COUNT( CASE WHEN h.`Action` = 10 THEN 1 ELSE NULL END )",
                ComposeMethod = ReportField.ComposeTakeFirst,
                IsNumeric = true,
                Format = "N0"
            });

            // Same CASE pattern, for Action 11. Each of the four values in the WHERE IN list now
            // has its own column, so the four counts add up to the group's row total.
            rq.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridAmountOutgoingCalls",
                Query = "COUNT( CASE WHEN h.`Action` = 11 THEN 1 ELSE NULL END )",
                ComposeMethod = ReportField.ComposeTakeFirst,
                IsNumeric = true,
                Format = "N0"
            });

            // The column is unqualified, unlike the other queries, and refers to the history
            // table's DateTime. The bounds are half-open here as well.
            rq.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameDate",
                Query = "( DateTime >= '{0}' AND DateTime < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateFilterUserControl(DataCollection.CurrentInstance)
            });

            // Rows where neither SourceType nor TargetType is 29 get a NULL AgentHashcode from the
            // CASE, and they are grouped together in one row.
            return rq;
        }

        #endregion
    }
}
