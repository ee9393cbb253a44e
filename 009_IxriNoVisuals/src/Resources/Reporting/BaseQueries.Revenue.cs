/*
 * Builds the revenue report definition: a SQL template over processes left-joined to their agent
 * copies, limited to process variations 3, 7 and 8 and to rows neither deleted nor cancelled.
 * Report fields supply select expressions plus rules for combining, grouping and converting
 * values. Filters supply condition templates, each paired with a modifier control. Converters and
 * controls all share the same DataCollection. The query is flagged as SQLite compatible.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        /// <summary>
        /// Returns a new, fully populated ReportQuery on each call, so callers never share field or
        /// filter lists.
        /// </summary>
        public static ReportQuery PrepareRevenueQuery()
        {
            // Placeholder {0} sits in the select list, while {1} directly follows the fixed WHERE
            // conditions, so whatever fills it extends that clause.
            var query = new ReportQuery()
            {
                TranslationCode = "ReportQueryNameRevenue",
                Query = @"SELECT {0}
                FROM processes pr
                LEFT JOIN process_agentcopies pacopy ON pr.AgentCopyHashcode = pacopy.Hashcode
                WHERE (pr.ProcessVariation = 3 OR pr.ProcessVariation = 8 OR pr.ProcessVariation = 7)
                AND pr.Deleted = 0 AND pr.IsCancelled = 0 {1}",
                IsSqLiteCompatible = true
            };

            query.ReportFields.Add(new ReportField() { TranslationCode = "ReportFieldDate", ResultConverter = new DateResultConverter(), Query = "pr.Date", ComposeMethod = ReportField.ComposeStringConcat, GroupingMethod = ReportField.GroupingDate, GroupNameMethod = ReportField.GroupNameDate, Format = DataCollection.Configuration.DateFormat.ShortDateFormat });
            // Same column and converter as the plain date field, but it adds the month fill method
            // and formats values as month and year.
            query.ReportFields.Add(new ReportField() { TranslationCode = "ReportFieldDateByMonth", ResultConverter = new DateResultConverter(), Query = "pr.Date", ComposeMethod = ReportField.ComposeStringConcat, GroupingMethod = ReportField.GroupingDate, GroupNameMethod = ReportField.GroupNameDate, FillMethod = ReportField.FillMonth, Format = "MM.yyyy" });
            // Every row yields a constant NULL under the alias Article, and ComposeTakeFirst keeps
            // the first of these values.
            query.ReportFields.Add(new ReportField() { TranslationCode = "ReportFieldArticlesAll", Query = "NULL as Article", ComposeMethod = ReportField.ComposeTakeFirst });

            // Because the join is a LEFT JOIN, a process with no matching agent copy yields NULL
            // here instead of being dropped.
            query.ReportFields.Add(new ReportField() { TranslationCode = "ReportFieldUser", ResultConverter = new UserAgentResultConverter(DataCollection), Query = "pacopy.SourceHashcode", ComposeMethod = ReportField.ComposeTakeAll, GroupingMethod = ReportField.GroupingStandard });
            query.ReportFields.Add(new ReportField() { TranslationCode = "ReportFieldProcess", ResultConverter = new ProcessResultConverter(DataCollection), Query = "pr.Hashcode", ComposeMethod = ReportField.ComposeStringConcat });

            // Variation 7 totals are negated so that ComposeSum nets them against the others: a
            // variation 3 row of 100 and a variation 7 row of 40 sum to 60.
            query.ReportFields.Add(new ReportField() { TranslationCode = "ReportFieldTotal", Query = "CASE WHEN pr.ProcessVariation = '7' THEN pr.TotalPrecalculated*-1 ELSE pr.TotalPrecalculated END as TotalPrecalculated", ComposeMethod = ReportField.ComposeSum, Format = "N2", IsNumeric = true });
            query.ReportFields.Add(new ReportField() { TranslationCode = "ReportFieldCustomer", ResultConverter = new CustomerResultConverter(DataCollection), Query = "pr.CustomerHashcode", ComposeMethod = ReportField.ComposeTakeAll, GroupingMethod = ReportField.GroupingStandard });
            // Uses the same sign rule as the gross total, applied to the discounted subtotal.
            query.ReportFields.Add(new ReportField() { TranslationCode = "ReportFieldTotalNet", Query = "CASE WHEN pr.ProcessVariation = '7' THEN (pr.SubtotalDiscountedPrecalculated)*-1 ELSE (pr.SubtotalDiscountedPrecalculated) END as TotalNetPrecalculated", ComposeMethod = ReportField.ComposeSum, Format = "N2", IsNumeric = true });
            query.ReportFields.Add(new ReportField() { TranslationCode = "ReportFieldAssignment", ResultConverter = new AssignmentResultConverter(DataCollection), Query = "pr.AssignmentHashcode", ComposeMethod = ReportField.ComposeTakeAll, GroupingMethod = ReportField.GroupingStandard });

            // The range is half-open: it starts on January 1 of year {0} inclusive and stops
            // before January 1 of year {1}.
            query.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterNameYear", Query = "( pr.Date >= '{0}-01-01 00:00:00' AND pr.Date < '{1}-01-01 00:00:00' )", IsEnabled = true, UserEditable = true, Modifier = new ReportYearFilterUserControl(DataCollection) });
            // Both bounds are inserted as literal text, and the upper bound is exclusive.
            query.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterNameDate", Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )", IsEnabled = true, UserEditable = true, Modifier = new ReportDateFilterUserControl(DataCollection) });
            query.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterNameCustomer", Query = "( pr.CustomerHashcode='{0}' )", IsEnabled = true, UserEditable = true, Modifier = new ReportCustomerFilterUserControl(DataCollection) });
            // In SQL a NULL SourceHashcode never equals a value, so when this filter is active it
            // drops processes without an agent copy.
            query.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterNameUser", Query = "( pacopy.SourceHashcode='{0}' )", IsEnabled = true, UserEditable = true, Modifier = new ReportUserFilterUserControl(DataCollection) });
            query.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterNameAssignment", Query = "( pr.AssignmentHashcode='{0}' )", IsEnabled = true, UserEditable = true, Modifier = new ReportAssignmentFilterUserControl(DataCollection) });
            // Uses the same half-open condition as the date filter, but takes its bounds from a
            // different modifier control.
            query.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterNameSpecialDate", Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )", IsEnabled = true, UserEditable = true, Modifier = new ReportSpecialDateFilterUserControl(DataCollection) });


            // Can only narrow results within the three variations that the base WHERE clause
            // already admits.
            query.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterNameProcessVariation", Query = "( pr.ProcessVariation = '{0}' )", IsEnabled = true, UserEditable = true, Modifier = new ReportProcessVariationFilterUserControl(DataCollection) });
            query.ReportFilter.Add(new ReportFilter() { TranslationCode = "ReportFilterNameProcessType", Query = "( pr.ProcessType = '{0}' )", IsEnabled = true, UserEditable = true, Modifier = new ReportProcessTypeFilterUserControl(DataCollection) });

            return query;
        }
    }
}
