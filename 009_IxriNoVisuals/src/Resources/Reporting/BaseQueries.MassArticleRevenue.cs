/*
 * Builds the template query for the article mass revenue report. The SQL joins article instances
 * to their summaries, positions, tax copies, processes and agent copies. The method then adds a
 * list of selectable report fields and a list of user-editable filters in a fixed order, and
 * returns the result. The SQL keeps two format placeholders: one in the select list and one after
 * the fixed WHERE conditions.
 */
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {

        /// <summary>
        /// Returns specific query base for article mass revnue report
        /// </summary>
        /// <returns></returns>
        public static ReportQuery PrepareMassArticleRevenueQuery()
        {

            // Only processes with ProcessVariation 3, 7 or 8 that are neither deleted nor
            // cancelled are counted, and deleted positions and articles are excluded. The WHERE
            // clause tests pr and pos columns, so article rows with no matching position or
            // process are dropped even though those tables are LEFT JOINed. A missing tax copy, by
            // contrast, keeps the row. Text placed at {1} follows the last condition directly, so
            // it has to begin with its own connective such as AND for the SQL to parse.
            ReportQuery templateQuery = new ReportQuery()
            {
                TranslationCode = "ReportQueryNameMassArticleRevenue",
                Query = @"SELECT {0}
                                   FROM articleinstances art
                          INNER JOIN articlesummaries asum ON asum.Hashcode = art.SummaryHashcode
                          LEFT JOIN positions pos ON asum.Hashcode = pos.AnonymoussummaryArticleHashcode
                          LEFT JOIN position_taxcopies ptcopy ON pos.TaxCopyHashcode = ptcopy.Hashcode
                          LEFT JOIN processes pr ON pr.Hashcode=pos.ProcessHashcode
                          LEFT JOIN process_agentcopies pacopy ON pr.AgentCopyHashcode = pacopy.Hashcode
                          WHERE (pr.ProcessVariation = 3 OR pr.ProcessVariation = 8 OR pr.ProcessVariation = 7)
                          AND pr.Deleted = 0 AND pr.IsCancelled = 0 
                          AND pos.Deleted = 0
                          AND art.IsDeleted = 0 {1}",
                IsSqLiteCompatible = true
            };

            // Both date fields read pr.Date with the date converter and date grouping. This one
            // formats the value with the configured short date format.
            templateQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldDate",
                ResultConverter = new DateResultConverter(),
                Query = "pr.Date",
                ComposeMethod = ReportField.ComposeStringConcat,
                GroupingMethod = ReportField.GroupingDate,
                GroupNameMethod = ReportField.GroupNameDate,
                Format = DataCollection.Configuration.DateFormat.ShortDateFormat
            });

            // Uses the same column, converter and grouping as the plain date field, but shows
            // month and year through the MM.yyyy format and adds the FillMonth fill method.
            templateQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldDateByMonth",
                ResultConverter = new DateResultConverter(),
                Query = "pr.Date",
                ComposeMethod = ReportField.ComposeStringConcat,
                GroupingMethod = ReportField.GroupingDate,
                GroupNameMethod =ReportField.GroupNameDate,
                FillMethod = ReportField.FillMonth,
                Format = "MM.yyyy"
            });

            templateQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldArticle",
                ResultConverter = new ArticleResultConverter(DataCollection),
                Query = "art.Hashcode",
                ComposeMethod = ReportField.ComposeTakeAll
            });

            // Groups rows by pacopy.SourceHashcode, taken from the agent copy joined through the
            // process, using standard grouping.
            templateQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldUser",
                ResultConverter = new UserAgentResultConverter(DataCollection),
                Query = "pacopy.SourceHashcode",
                ComposeMethod = ReportField.ComposeTakeAll,
                GroupingMethod = ReportField.GroupingStandard
            });

            templateQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldProcess",
                ResultConverter = new ProcessResultConverter(DataCollection),
                Query = "pr.Hashcode",
                ComposeMethod = ReportField.ComposeStringConcat
            });

            // Gross revenue, summed when rows are composed. Positions of variation 7 processes are
            // negated, so a position with TotalPrecalculated 50 adds -50 under variation 7 and +50
            // under variation 3 or 8.
            templateQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldRevenue",
                Query = "CASE WHEN pr.ProcessVariation = '7' THEN pos.TotalPrecalculated*-1 ELSE pos.TotalPrecalculated END as Revenue",
                ComposeMethod = ReportField.ComposeSum,
                IsNumeric = true,
                Format = "N2"
            });

            // Net revenue divides the gross amount by 1 plus the tax copy value over 100 and
            // applies the same sign flip for variation 7. A value of 19 gives a divisor of 1.19,
            // so 119 becomes 100. Where no tax copy row joins, ptcopy.Value is NULL and the whole
            // expression yields NULL.
            templateQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldNetRevenue",
                Query = "CASE WHEN pr.ProcessVariation = '7' THEN pos.TotalPrecalculated*-1/(1+ptcopy.Value/100) ELSE pos.TotalPrecalculated/(1+ptcopy.Value/100) END as Revenue",
                ComposeMethod = ReportField.ComposeSum,
                IsNumeric = true,
                Format = "N2"
            });

            // The year range is half-open. With {0} set to a year N and {1} to N+1, it covers
            // everything from the first moment of N up to, but not including, the first moment of
            // N+1.
            templateQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameYear",
                Query = "( pr.Date >= '{0}-01-01 00:00:00' AND pr.Date < '{1}-01-01 00:00:00' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportYearFilterUserControl(DataCollection)
            });

            // Half-open date range, with the start inclusive and the end exclusive. The special
            // date filter below uses identical SQL with a different control.
            templateQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameDate",
                Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateFilterUserControl(DataCollection)
            });

            // Each single-value filter wraps its condition in parentheses and quotes {0} as a
            // string literal, so the value is compared as text.
            templateQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameCustomer",
                Query = "( pr.CustomerHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCustomerFilterUserControl(DataCollection)
            });

            // The article selection control is opened in Selling search mode.
            templateQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameArticle",
                Query = "( art.Hashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportArticleInstanceFilterUserControl(DataCollection, ReportArticleInstanceFilterUserControl.ArticleSearchMode.Selling)
            });

            templateQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameAssignment",
                Query = "( pr.AssignmentHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportAssignmentFilterUserControl(DataCollection)
            });

            templateQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameSpecialDate",
                Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportSpecialDateFilterUserControl(DataCollection)
            });

            templateQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameProcessType",
                Query = "( pr.ProcessType = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportProcessTypeFilterUserControl(DataCollection)
            });

            templateQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameArticleType",
                Query = "( asum.ArticleType = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportArticleTypeFilterUserControl(DataCollection)
            });

            // IN({0}) is not quoted here, so the substituted text has to be a ready SQL list of
            // values. This control is built with DataWarehouse.DataCollection.CurrentInstance
            // instead of DataCollection.
            templateQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "FormArticleGroup",
                Query = "( asum.ArticleGroupHashcode IN({0}) )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportArticleGroupFilterUserControl(DataWarehouse.DataCollection.CurrentInstance)
            });

            // Every call builds and returns a new ReportQuery populated with the fields and
            // filters above.
            return templateQuery;
        }

    }
}
