/*
 * Builds the definition of an article-revenue report: one SQL template, the fields a user can pick
 * as columns, and the filters that narrow it. The template joins article instances to their
 * summary and localized summary text, then through position links to positions, tax copies,
 * processes and agent copies. It only keeps processes of variation 3, 7 or 8 and rows not marked
 * deleted or cancelled. Rows are grouped by article summary and process date, so each field
 * expression must be grouped or aggregated to fit that grouping.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Controller.Reporting;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        /// <summary>
        /// Each call creates a new query. The translation collection hashcode is read from the
        /// current configuration at that moment and concatenated into the SQL, so a query built
        /// earlier keeps the old language.
        /// </summary>
        public static ReportQuery PrepareArticleInstanceRevenueQuery()
        {
            // The {0} slot is where the select list goes, and {1} follows the fixed WHERE
            // conditions, so whatever fills {1} must begin with a connective such as AND. Because
            // the WHERE tests columns of pr, pos and posart, instances with no matching position
            // and process drop out even though those tables are LEFT JOINed.
            ReportQuery query = new ReportQuery(){
                
                    TranslationCode="ReportQueryNameRentalArticleRevenue",
                    Query=@"SELECT {0}
                                   FROM articleinstances art
                          INNER JOIN articlesummaries asum ON asum.Hashcode = art.SummaryHashcode
                          LEFT JOIN articlesummarytexts atext
                          ON asum.Hashcode = atext.OwnerHashcode AND atext.TranslationCollectionHashcode = '" +DataCollection.CurrentInstance.Configuration.TranslationCollection.Hashcode+@"'                          
                          LEFT JOIN positionarticles posart ON art.Hashcode = posart.ArticleHashcode
                          LEFT JOIN positions pos ON posart.PositionHashcode = pos.Hashcode
                          LEFT JOIN position_taxcopies ptcopy ON pos.TaxCopyHashcode = ptcopy.Hashcode
                          LEFT JOIN processes pr ON pr.Hashcode=pos.ProcessHashcode
                          LEFT JOIN process_agentcopies pacopy ON pr.AgentCopyHashcode = pacopy.Hashcode
                          WHERE (pr.ProcessVariation = 3 OR pr.ProcessVariation = 8 OR pr.ProcessVariation = 7)
                          AND pr.Deleted = 0 AND pr.IsCancelled = 0 
                          AND pos.Deleted = 0
                          AND posart.Deleted = 0 {1} GROUP BY art.SummaryHashcode, pr.Date",
                    IsSqLiteCompatible=true
            };
            // Both date fields select the same pr.Date column. This one formats it as the
            // configured short date.
            query.ReportFields.Add(new ReportField
            {
                TranslationCode="ReportFieldDate",
                ResultConverter=new DateResultConverter(),
                Query = "pr.Date",
                ComposeMethod=ReportField.ComposeStringConcat,
                GroupingMethod=ReportField.GroupingDate,
                GroupNameMethod=ReportField.GroupNameDate,
                Format=DataCollection.Configuration.DateFormat.ShortDateFormat
            });
            // Groups the same date by month using the "MM.yyyy" pattern, with FillMonth supplied
            // as the fill method.
            query.ReportFields.Add(new ReportField
            {
                TranslationCode="ReportFieldDateByMonth",
                ResultConverter=new DateResultConverter(),
                Query = "pr.Date",
                ComposeMethod=ReportField.ComposeStringConcat,
                GroupingMethod=ReportField.GroupingDate,
                GroupNameMethod=ReportField.GroupNameDate,
                FillMethod=ReportField.FillMonth,
                Format="MM.yyyy"
            });
            // Selects the instance hashcode, which ArticleResultConverter then turns into an
            // article for display.
            query.ReportFields.Add(new ReportField
            {
                TranslationCode="ReportFieldArticle",
                ResultConverter=new ArticleResultConverter(DataCollection),
                Query = "art.Hashcode",
                ComposeMethod=ReportField.ComposeTakeAll,
            });
            // Reads the summary name in the configured translation collection; atext is LEFT
            // JOINed, so it is NULL when no text exists in that collection.
            query.ReportFields.Add(new ReportField
            {
                TranslationCode="ReportFieldArticleSummary",
                Query = "atext.Name",
                ComposeMethod=ReportField.ComposeStringConcat,
            });
            // Uses the agent copy's source hashcode, which UserAgentResultConverter resolves to a
            // user.
            query.ReportFields.Add(new ReportField
            {
                TranslationCode="ReportFieldUser",
                ResultConverter=new UserAgentResultConverter(DataCollection),
                Query = "pacopy.SourceHashcode",
                ComposeMethod=ReportField.ComposeTakeAll, 
                GroupingMethod=ReportField.GroupingStandard,
            });
            // Gross revenue per charged unit, negated for variation 7. For example,
            // TotalPrecalculated 120 with ChargedAmount 2 gives 60, or -60 when the process
            // variation is 7.
            query.ReportFields.Add(new ReportField
            {
                TranslationCode="ReportFieldRevenue",
                Query = "SUM(CASE WHEN pr.ProcessVariation = 7 THEN pos.TotalPrecalculated*-1/pos.ChargedAmount ELSE pos.TotalPrecalculated/pos.ChargedAmount END ) as Revenue",
                ComposeMethod=ReportField.ComposeSum,
                IsNumeric=true,
                Format="N2"
            });
            // Selects the process hashcode for ProcessResultConverter.
            query.ReportFields.Add(new ReportField
            {
                TranslationCode="ReportFieldProcess",
                ResultConverter=new ProcessResultConverter(DataCollection),
                Query="pr.Hashcode",
                ComposeMethod=ReportField.ComposeStringConcat
            });
            // Same sum as the field above, but with the tax taken out first using the position's
            // tax copy percentage. For example, 119 with Value 19 becomes 119/1.19 = 100, then is
            // divided by ChargedAmount.
            query.ReportFields.Add(new ReportField
            {
                TranslationCode="ReportFieldRevenue",
                Query = "SUM(CASE WHEN pr.ProcessVariation = 7 THEN (pos.TotalPrecalculated*-1/(1+ptcopy.Value/100))/pos.ChargedAmount ELSE (pos.TotalPrecalculated/(1+ptcopy.Value/100))/pos.ChargedAmount END ) as Revenue",
                ComposeMethod=ReportField.ComposeSum,
                IsNumeric=true,
                Format="N2"
            });

            // Half-open range from the start of year {0} up to, but not including, the start of
            // year {1}. Covering one whole year therefore needs {1} to be the year after {0}.
            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode="ReportFilterNameYear",
                Query=@"( pr.Date >= '{0}-01-01 00:00:00' AND pr.Date < '{1}-01-01 00:00:00' )",
                IsEnabled=true,
                UserEditable=true,
                Modifier=new ReportYearFilterUserControl(DataCollection) 
            });
            // The end bound {1} is exclusive, so rows dated exactly at {1} are left out.
            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode="ReportFilterNameDate",
                Query=@"( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled=true,
                UserEditable=true,
                Modifier=new ReportDateFilterUserControl(DataCollection) 
            });
            // Compares the customer hashcode as a quoted string literal.
            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode="ReportFilterNameCustomer",
                Query="( pr.CustomerHashcode='{0}' )",
                IsEnabled=true,
                UserEditable=true,
                Modifier=new ReportCustomerFilterUserControl(DataCollection) 
            });
            // The instance picker runs in Rental search mode, which limits which articles can be
            // chosen here.
            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode="ReportFilterNameArticle",
                Query="( art.Hashcode = '{0}' )",
                IsEnabled=true,
                UserEditable=true,
                Modifier=new ReportArticleInstanceFilterUserControl(DataCollection,ReportArticleInstanceFilterUserControl.ArticleSearchMode.Rental) 
            });
            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode="ReportFilterNameAssignment",
                Query="( pr.AssignmentHashcode='{0}' )",
                IsEnabled=true,
                UserEditable=true,
                Modifier=new ReportAssignmentFilterUserControl(DataCollection) 
            });
            // Uses the same SQL shape as the date filter but takes its bounds from a different
            // control.
            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode="ReportFilterNameSpecialDate",
                Query=@"( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled=true,
                UserEditable=true,
                Modifier=new ReportSpecialDateFilterUserControl(DataCollection) 
            });
            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode="ReportFilterNameArticleType",
                Query="( asum.ArticleType = '{0}' )",
                IsEnabled=true,
                UserEditable=true,
                Modifier=new ReportArticleTypeFilterUserControl(DataCollection) 
            });
            // The value goes straight inside IN(...), so {0} must already be a comma-separated
            // list of SQL literals.
            query.ReportFilter.Add(new ReportFilter
            {
                TranslationCode="FormArticleGroup",
                Query="( asum.ArticleGroupHashcode IN({0}) )",
                IsEnabled=true,
                UserEditable=true,
                Modifier=new ReportArticleGroupFilterUserControl(DataCollection, null) 
            });

            return query;
        }
    } 
}
