/*
 * Builds and caches a table of report definitions keyed by integer. Each definition is a SQL
 * template with selectable output fields and user-editable filters. The first read of All fills
 * the shared static dictionary by calling LoadAll, which calls one Prepare method per key; the
 * report under key 0 is assembled in PrepareSalesQuery below. Definitions are built once and then
 * reused, so their converters and filter controls stay bound to the DataCollection that was
 * current at load time. Integer constants name some report keys and some small filter numbers.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using System.Windows;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        /// <summary>
        /// Shared cache for every report definition. It stays null until All or LoadAll runs, and
        /// each LoadAll call replaces it with a new dictionary.
        /// </summary>
        private static Dictionary<int, ReportQuery> _all;

        //create an index for every report object so when they are called the right report is triggerd
        public const int INDEX_KPI_REPORTS_FILTER_INFO = 0;
        /// <summary>
        /// The FILTER constants chain from each other and resolve to small values: INFO 0, DATE 1,
        /// YEAR_OVER_YEAR 2. Each report-specific first filter is 3, and later ones are 4 or 5.
        /// These values overlap the literal keys 0 to 5 in LoadAll, and none of them is added to
        /// _all.
        /// </summary>
        public const int INDEX_KPI_REPORTS_FILTER_DATE = (INDEX_KPI_REPORTS_FILTER_INFO + 1);
        public const int INDEX_KPI_REPORTS_FILTER_YEAR_OVER_YEAR = (INDEX_KPI_REPORTS_FILTER_DATE + 1);

        /// <summary>
        /// KPI report keys chain from this value: counter cost center 39, cost center 40, account
        /// 41, customer 42. Article is set to 44 on its own, then article group is 45 and customer
        /// article second unit is 46. Changing 39 or 44 shifts every key derived from it, and the
        /// result must not collide with a literal key in LoadAll.
        /// </summary>
        public const int INDEX_KPI_REPORT_COUNTER_COST_CENTER = 39;
        public const int INDEX_KPI_REPORT_COUNTER_COST_CENTER_FILTER_COST_CENTER = (INDEX_KPI_REPORTS_FILTER_YEAR_OVER_YEAR + 1);
        public const int INDEX_KPI_REPORT_COST_CENTER = (INDEX_KPI_REPORT_COUNTER_COST_CENTER + 1);
        /// <summary>
        /// Like the other report-specific filter constants, this restarts from YEAR_OVER_YEAR + 1.
        /// Several constants therefore share the value 3 and are not unique ids.
        /// </summary>
        public const int INDEX_KPI_REPORT_COST_CENTER_FILTER_COST_CENTER = (INDEX_KPI_REPORTS_FILTER_YEAR_OVER_YEAR + 1);
        public const int INDEX_KPI_REPORT_ACCOUNT = (INDEX_KPI_REPORT_COST_CENTER + 1);
        public const int INDEX_KPI_REPORT_ACCOUNT_FILTER_ACCOUNT = (INDEX_KPI_REPORTS_FILTER_YEAR_OVER_YEAR + 1);
        public const int INDEX_KPI_REPORT_CUSTOMER = (INDEX_KPI_REPORT_ACCOUNT + 1); //42
        public const int INDEX_KPI_REPORT_CUSTOMER_FILTER_COMBINED_CUSTOMER_CUSTOMER_GROUP = (INDEX_KPI_REPORTS_FILTER_YEAR_OVER_YEAR + 1);
        public const int INDEX_KPI_REPORT_ARTICLE = 44;
        public const int INDEX_KPI_REPORT_ARTICLE_FILTER_HIDE_ARCHIVED = (INDEX_KPI_REPORTS_FILTER_YEAR_OVER_YEAR + 1);
        /// <summary>
        /// Evaluates to 4, one after the hide-archived filter (3) of the same report.
        /// </summary>
        public const int INDEX_KPI_REPORT_ARTICLE_FILTER_COMBINED_ARTICLE_ARTICLE_GROUP = (INDEX_KPI_REPORT_ARTICLE_FILTER_HIDE_ARCHIVED + 1);
        public const int INDEX_KPI_REPORT_ARTICLE_GROUP = (INDEX_KPI_REPORT_ARTICLE + 1);
        public const int INDEX_KPI_REPORT_ARTICLE_GROUP_FILTER_HIDE_ARCHIVED = (INDEX_KPI_REPORTS_FILTER_YEAR_OVER_YEAR + 1);
        public const int INDEX_KPI_REPORT_ARTICLE_GROUP_FILTER_ARTICLE_GROUP = (INDEX_KPI_REPORT_ARTICLE_GROUP_FILTER_HIDE_ARCHIVED + 1);
        public const int INDEX_KPI_REPORT_CUSTOMER_ARTICLE_SECOND_UNIT = (INDEX_KPI_REPORT_ARTICLE_GROUP + 1);
        public const int INDEX_KPI_REPORT_CUSTOMER_ARTICLE_SECOND_UNIT_FILTER_HIDE_ARCHIVED = (INDEX_KPI_REPORTS_FILTER_YEAR_OVER_YEAR + 1);
        public const int INDEX_KPI_REPORT_CUSTOMER_ARTICLE_SECOND_UNIT_FILTER_COMBINED_CUSTOMER_CUSTOMER_GROUP = (INDEX_KPI_REPORT_CUSTOMER_ARTICLE_SECOND_UNIT_FILTER_HIDE_ARCHIVED + 1);
        /// <summary>
        /// The customer article second unit filters chain as 3, 4 and 5.
        /// </summary>
        public const int INDEX_KPI_REPORT_CUSTOMER_ARTICLE_SECOND_UNIT_FILTER_COMBINED_ARTICLE_ARTICLE_GROUP = (INDEX_KPI_REPORT_CUSTOMER_ARTICLE_SECOND_UNIT_FILTER_COMBINED_CUSTOMER_CUSTOMER_GROUP + 1);

        /// <summary>
        /// Re-reads DataCollection.CurrentInstance on every access. Cached definitions keep the
        /// instance that was current when LoadAll ran.
        /// </summary>
        public static DataCollection DataCollection => DataCollection.CurrentInstance;

        public static Dictionary<int, ReportQuery> All
        {
            get
            {
                // On the first read _all is null, so LoadAll builds it. Later reads return the
                // same dictionary without rebuilding.
                if (_all != null)
                    return _all;

                LoadAll();
                return _all;
            }
        }

        /// <summary>
        /// Creates a fresh dictionary and registers every report under its key. Dictionary.Add
        /// throws ArgumentException on a repeated key, so a new report needs an unused number; 22,
        /// 29 and 43 are free within 0 to 48. Calling this again discards all earlier definitions,
        /// including their filter controls.
        /// </summary>
        public static void LoadAll()
        {
            _all = new Dictionary<int, ReportQuery>();

            //KPI's
            _all.Add(INDEX_KPI_REPORT_CUSTOMER, PrepareKpiCustomerQuery());
            _all.Add(INDEX_KPI_REPORT_ARTICLE, PrepareKpiArticleQuery());
            _all.Add(INDEX_KPI_REPORT_ARTICLE_GROUP, PrepareKpiArticleGroupQuery());
            _all.Add(INDEX_KPI_REPORT_ACCOUNT, PrepareKpiAccountQuery());
            _all.Add(INDEX_KPI_REPORT_COST_CENTER, PrepareKpiCostCenterQuery());
            _all.Add(INDEX_KPI_REPORT_COUNTER_COST_CENTER, PrepareKpiCounterCostCenterQuery());
            _all.Add(INDEX_KPI_REPORT_CUSTOMER_ARTICLE_SECOND_UNIT, PrepareKpiCustomerArticleSecondUnitQuery());
            // Literal keys start here. Keys 0 to 5 numerically equal the FILTER constants but
            // belong to different reports.
            _all.Add(0, PrepareSalesQuery());
            _all.Add(1, PrepareRentalQuery());
            _all.Add(2, PrepareOfferQuery());
            _all.Add(3, PrepareInvoiceQuery());
            _all.Add(4, PrepareOrderQuery());
            _all.Add(5, PrepareMassArticleRevenueQuery());
            _all.Add(6, PrepareInstanceArticleRevenueQuery());
            _all.Add(7, PrepareProcessVolumeQuery());
            _all.Add(8, PrepareRevenueQuery());
            _all.Add(9, PrepareProcessRawQuery());
            _all.Add(10, PrepareCustomerArticleRawQuery());
            _all.Add(11, PrepareArticleRevenueRawQuery());
            _all.Add(12, PrepareMassArticleFlowRawQuery());
            _all.Add(13, PrepareRevenueGroupedRawQuery());
            _all.Add(14, PrepareOrderRevenueGroupedRawQuery());
            _all.Add(15, PrepareMassArticleRevenueRawQuery());
            _all.Add(16, PrepareArticleInstanceRevenueRawQuery());
            _all.Add(17, PrepareWarehouseStoragePlaceInstanceEvaluationQuery());
            _all.Add(18, PrepareArticleSellingForecastQuery());
            _all.Add(19, PrepareCostCenterControllingQuery());
            _all.Add(20, PrepareAgentComissionRawQuery());
            _all.Add(21, PrepareAgentComissionMonthlyQuery());
            _all.Add(23, PrepareCompetitorsEvaluationQuery());
            _all.Add(24, PrepareConfirmationSumByAgentQuery());
            _all.Add(25, PrepareProcessAmountByAgentQuery());
            _all.Add(26, PrepareCallsAmountByAgentQuery());
            _all.Add(27, PrepareInstanceArticleAvailabilityAtPastDate());
            _all.Add(28, PrepareMassArticleAvailabilityAtPastDate());
            _all.Add(30, PrepareWarehouseStoragePlaceSerialsEvaluationQuery());
            _all.Add(31, PrepareWarehouseStoragePlaceMassArticlesEvaluationQuery());
            _all.Add(32, PrepareTurnOverGroupMonthlyQuery());
            _all.Add(33, PrepareArticleInstanceUtilizationQuery());
            _all.Add(34, PrepareArticleROIQuery());
            _all.Add(35, PrepareTurnOverGroupDateQuery());
            _all.Add(36, PrepareAccountMonthlyQuery());
            _all.Add(37, PrepareAccountDateQuery());
            _all.Add(38, PrepareCounterCostCenterControllingQuery());
            _all.Add(47, PrepareKeyDateSerialStockQuery());
            _all.Add(48, PrepareKeyDateMassStockQuery());
        }   
        
        /// <summary>
        /// Rows are delivery-status helper entries that link an article summary to a process. {0}
        /// is left open for the selected field expressions, and {1} for extra conditions appended
        /// after the fixed WHERE clause.
        /// </summary>
        public static ReportQuery PrepareSalesQuery()
        {
            ReportQuery result = new ReportQuery();

            result.TranslationCode = "ReportQueryNameSelling";

            // The WHERE conditions on adsh and pr reject NULL columns, so those two LEFT JOINs
            // behave as inner joins: summaries with no helper or process row are dropped. pacopy
            // has no fixed condition, so a process without an agent copy stays in the result with
            // NULL pacopy.SourceHashcode. Whatever replaces {1} follows "pr.IsCancelled = 0"
            // directly, so it must be empty or begin with its own connector such as AND.
            result.Query =
                @"SELECT {0}
                          FROM articlesummaries asum
                          LEFT JOIN articledeliverystatushelper adsh ON asum.Hashcode=adsh.SummaryHashcode
                          LEFT JOIN processes pr ON pr.Hashcode=adsh.ProcessHashcode
                          LEFT JOIN process_agentcopies pacopy ON pr.AgentCopyHashcode = pacopy.Hashcode
                          WHERE (asum.ArticleType = 2 OR asum.ArticleType = 5 OR asum.ArticleType = 7)
                          AND (pr.ProcessVariation = 3 OR pr.ProcessVariation = 8)
                          AND adsh.Deleted = 0
                          AND pr.Deleted = 0 AND pr.IsCancelled = 0 {1}";

            result.IsSqLiteCompatible = true;

            // This field and the next one both read pr.Date. They differ only in format, and the
            // monthly one also sets FillMethod to FillMonth. ShortDateFormat is copied once when
            // the definition is built, so a later configuration change takes effect only after
            // LoadAll runs again.
            result.ReportFields.Add(new ReportField
                {
                    TranslationCode = "ReportFieldDate",
                    ResultConverter = new DateResultConverter(),
                    Query = "pr.Date",
                    ComposeMethod = ReportField.ComposeStringConcat,
                    GroupingMethod = ReportField.GroupingDate,
                    GroupNameMethod = ReportField.GroupNameDate,
                    Format = DataCollection.Configuration.DateFormat.ShortDateFormat
                });

            result.ReportFields.Add(new ReportField
                {
                    TranslationCode = "ReportFieldDateByMonth",
                    ResultConverter = new DateResultConverter(),
                    Query = "pr.Date",
                    ComposeMethod = ReportField.ComposeStringConcat,
                    GroupingMethod = ReportField.GroupingDate,
                    GroupNameMethod = ReportField.GroupNameDate,
                    FillMethod = ReportField.FillMonth,
                    Format = "MM.yyyy",
                });

            // Unlike the date and user fields, this field sets no GroupingMethod or
            // GroupNameMethod.
            result.ReportFields.Add(new ReportField
                {
                    TranslationCode = "ReportFieldArticle",
                    ResultConverter = new ArticleSummaryResultConverter(DataCollection),
                    Query = "asum.Hashcode",
                    ComposeMethod = ReportField.ComposeStringConcat
                });

            // This goes into ReportFilter rather than ReportFields, even though it sits among the
            // fields. Filters are listed in Add order, so this one comes first, ahead of the year
            // filter. IN({0}) needs {0} to be a comma-separated list of SQL values.
            result.ReportFilter.Add(new ReportFilter
                {
                    TranslationCode = "FormArticleGroup",
                    Query = "( asum.ArticleGroupHashcode IN({0}) )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportArticleGroupFilterUserControl(DataCollection, null)
                });

            // The value comes from the LEFT-joined pacopy, so it can be NULL for processes without
            // an agent copy. It is composed with ComposeTakeAll rather than a concatenation or
            // sum.
            result.ReportFields.Add(new ReportField
                {
                    TranslationCode = "ReportFieldUser",
                    ResultConverter = new UserAgentResultConverter(DataCollection),
                    Query = "pacopy.SourceHashcode",
                    ComposeMethod = ReportField.ComposeTakeAll,
                    GroupingMethod = ReportField.GroupingStandard,
                });

            // Quantities are summed per group. "N0" formats with group separators and no decimals;
            // for example, 1234.6 shows as 1,235 under an en-US culture.
            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldBilledQuantity",
                Query = "adsh.BilledQuantity",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N0",
                IsNumeric = true
            });

            // Summed and formatted the same way as the billed quantity above, so the two columns
            // can be compared directly.
            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldDeliveredQuantity",
                Query = "adsh.DeliveredQuantity",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N0",
                IsNumeric = true
            });

            // Adds the process hash as an output column, composed by string concatenation like the
            // article field.
            result.ReportFields.Add(new ReportField
                {
                    TranslationCode = "ReportFieldProcess",
                    ResultConverter = new ProcessResultConverter(DataCollection),
                    Query = "pr.Hashcode",
                    ComposeMethod = ReportField.ComposeStringConcat
                });

            // The year range is half-open, from the first instant of year {0} up to but not
            // including the first instant of year {1}. With {1} one greater than {0} it covers
            // exactly one calendar year, and with {1} equal to {0} it matches no rows.
            result.ReportFilter.Add(new ReportFilter
                {
                    TranslationCode = "ReportFilterNameYear",
                    Query = "( pr.Date >= '{0}-01-01 00:00:00' AND pr.Date < '{1}-01-01 00:00:00' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportYearFilterUserControl(DataCollection)
                });

            // The range is half-open: a row dated exactly '{1}' is excluded.
            result.ReportFilter.Add(new ReportFilter
                {
                    TranslationCode = "ReportFilterNameDate",
                    Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportDateFilterUserControl(DataCollection)
                });

            // The value is placed between single quotes and compared as a string literal with
            // CustomerHashcode. The article, user and assignment filters below follow the same
            // pattern.
            result.ReportFilter.Add(new ReportFilter
                {
                    TranslationCode = "ReportFilterNameCustomer",
                    Query = "( pr.CustomerHashcode='{0}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportCustomerFilterUserControl(DataCollection)
                });

            result.ReportFilter.Add(new ReportFilter
                {
                    TranslationCode = "ReportFilterNameArticle",
                    Query = "( asum.Hashcode='{0}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportArticleSummaryFilterUserControl(DataCollection)
                });

            // When this filter is active, processes with NULL pacopy.SourceHashcode drop out,
            // because NULL never equals a string.
            result.ReportFilter.Add(new ReportFilter
                {
                    TranslationCode = "ReportFilterNameUser",
                    Query = "( pacopy.SourceHashcode='{0}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportUserFilterUserControl(DataCollection)
                });

            result.ReportFilter.Add(new ReportFilter
                {
                    TranslationCode = "ReportFilterNameAssignment",
                    Query = "( pr.AssignmentHashcode='{0}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportAssignmentFilterUserControl(DataCollection)
                });

            // The SQL is the same range as the date filter above; only the control that supplies
            // {0} and {1} differs.
            result.ReportFilter.Add(new ReportFilter
                {
                    TranslationCode = "ReportFilterNameSpecialDate",
                    Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportSpecialDateFilterUserControl(DataCollection)
                });
            return result;
        }
    }
}
