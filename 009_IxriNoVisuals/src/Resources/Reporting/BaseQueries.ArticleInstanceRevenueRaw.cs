/*
 * Builds the report definition for net precalculated article revenue. It is one SQL text that sums
 * position amounts per article summary and process type into a yearly total and twelve month
 * columns, plus the output fields and user filters that go with it. The query walks from article
 * instances through position links and positions to their process and tax copy, so a counted row
 * needs a live, non-cancelled process with variation 3, 7 or 8. The ReportFields list mirrors the
 * SELECT list one to one. Each ReportFilter pairs a SQL condition containing placeholders with a
 * control for editing it.
 */
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using System.Collections.Generic;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        /// <summary>
        /// Returns a new ReportQuery on each call. Its SQL yields one row per article summary and
        /// process type. Positions, processes and link rows are LEFT JOINed, but the WHERE
        /// conditions on pr, p and posart reject the NULLs an unmatched join produces, so an
        /// instance without a live linked position and process adds no row. A missing tax copy
        /// leaves ptcopy.Value NULL, which makes that row's amount NULL, and SUM skips it. The {1}
        /// token sits between the fixed conditions and GROUP BY, so any text placed there must
        /// begin with a connective such as AND.
        /// </summary>
        public static ReportQuery PrepareArticleInstanceRevenueRawQuery()
        {
            // Each amount is p.TotalPrecalculated divided by (1 + ptcopy.Value / 100) and then by
            // p.ChargedAmount. Rows of ProcessVariation 7 are multiplied by -1 so they reduce the
            // sums. For example, 238 with Value 19 and ChargedAmount 2 gives 238 / 1.19 / 2 = 100,
            // or -100 for variation 7. Each month column repeats the expression but adds 0 when
            // MONTH(Date) differs. For rows with a date, the twelve month columns therefore add up
            // to TotalNetPrecalculated.
            var result = new ReportQuery
            {
                TranslationCode = "ReportQueryNameRentalArticleRevenue",
                Query = @"SELECT 
                pr.ProcessType,
                SUM(CASE WHEN pr.ProcessVariation = 7 THEN (p.TotalPrecalculated*-1/(1+ptcopy.Value/100))/p.ChargedAmount ELSE (p.TotalPrecalculated/(1+ptcopy.Value/100))/p.ChargedAmount END) AS TotalNetPrecalculated,
                SUM(CASE MONTH(Date)
                    WHEN 1 THEN CASE WHEN pr.ProcessVariation = 7 THEN (p.TotalPrecalculated*-1/(1+ptcopy.Value/100))/p.ChargedAmount ELSE (p.TotalPrecalculated/(1+ptcopy.Value/100))/p.ChargedAmount END
                    ELSE 0
                END) AS JanuaryTotalPrecalculated,
                SUM(CASE MONTH(Date)
                    WHEN 2 THEN CASE WHEN pr.ProcessVariation = 7 THEN (p.TotalPrecalculated*-1/(1+ptcopy.Value/100))/p.ChargedAmount ELSE (p.TotalPrecalculated/(1+ptcopy.Value/100))/p.ChargedAmount END
                    ELSE 0
                END) AS FebruaryTotalPrecalculated,
                SUM(CASE MONTH(Date)
                    WHEN 3 THEN CASE WHEN pr.ProcessVariation = 7 THEN (p.TotalPrecalculated*-1/(1+ptcopy.Value/100))/p.ChargedAmount ELSE (p.TotalPrecalculated/(1+ptcopy.Value/100))/p.ChargedAmount END
                    ELSE 0
                END) AS MarchTotalPrecalculated,
                SUM(CASE MONTH(Date)
                    WHEN 4 THEN CASE WHEN pr.ProcessVariation = 7 THEN (p.TotalPrecalculated*-1/(1+ptcopy.Value/100))/p.ChargedAmount ELSE (p.TotalPrecalculated/(1+ptcopy.Value/100))/p.ChargedAmount END
                    ELSE 0
                END) AS AprilTotalPrecalculated,
                SUM(CASE MONTH(Date)
                    WHEN 5 THEN CASE WHEN pr.ProcessVariation = 7 THEN (p.TotalPrecalculated*-1/(1+ptcopy.Value/100))/p.ChargedAmount ELSE (p.TotalPrecalculated/(1+ptcopy.Value/100))/p.ChargedAmount END
                    ELSE 0
                END) AS MayTotalPrecalculated,
                SUM(CASE MONTH(Date)
                    WHEN 6 THEN CASE WHEN pr.ProcessVariation = 7 THEN (p.TotalPrecalculated*-1/(1+ptcopy.Value/100))/p.ChargedAmount ELSE (p.TotalPrecalculated/(1+ptcopy.Value/100))/p.ChargedAmount END
                    ELSE 0
                END) AS JuneTotalPrecalculated,
                SUM(CASE MONTH(Date)
                    WHEN 7 THEN CASE WHEN pr.ProcessVariation = 7 THEN (p.TotalPrecalculated*-1/(1+ptcopy.Value/100))/p.ChargedAmount ELSE (p.TotalPrecalculated/(1+ptcopy.Value/100))/p.ChargedAmount END
                    ELSE 0
                END) AS JulyTotalPrecalculated,
                SUM(CASE MONTH(Date)
                    WHEN 8 THEN CASE WHEN pr.ProcessVariation = 7 THEN (p.TotalPrecalculated*-1/(1+ptcopy.Value/100))/p.ChargedAmount ELSE (p.TotalPrecalculated/(1+ptcopy.Value/100))/p.ChargedAmount END
                    ELSE 0
                END) AS AugustTotalPrecalculated,
                SUM(CASE MONTH(Date)
                    WHEN 9 THEN CASE WHEN pr.ProcessVariation = 7 THEN (p.TotalPrecalculated*-1/(1+ptcopy.Value/100))/p.ChargedAmount ELSE (p.TotalPrecalculated/(1+ptcopy.Value/100))/p.ChargedAmount END
                    ELSE 0
                END) AS SeptemberTotalPrecalculated,
                SUM(CASE MONTH(Date)
                    WHEN 10 THEN CASE WHEN pr.ProcessVariation = 7 THEN (p.TotalPrecalculated*-1/(1+ptcopy.Value/100))/p.ChargedAmount ELSE (p.TotalPrecalculated/(1+ptcopy.Value/100))/p.ChargedAmount END
                    ELSE 0
                END) AS OctoberTotalPrecalculated,
                SUM(CASE MONTH(Date)
                    WHEN 11 THEN CASE WHEN pr.ProcessVariation = 7 THEN (p.TotalPrecalculated*-1/(1+ptcopy.Value/100))/p.ChargedAmount ELSE (p.TotalPrecalculated/(1+ptcopy.Value/100))/p.ChargedAmount END
                    ELSE 0
                END) AS NovemberTotalPrecalculated,
                SUM(CASE MONTH(Date)
                    WHEN 12 THEN CASE WHEN pr.ProcessVariation = 7 THEN (p.TotalPrecalculated*-1/(1+ptcopy.Value/100))/p.ChargedAmount ELSE (p.TotalPrecalculated/(1+ptcopy.Value/100))/p.ChargedAmount END
                    ELSE 0
                END) AS DecemberTotalPrecalculated
                                   FROM articleinstances art
                          INNER JOIN articlesummaries asum ON asum.Hashcode = art.SummaryHashcode
                          LEFT JOIN positionarticles posart ON art.Hashcode = posart.ArticleHashcode
                          LEFT JOIN positions p ON posart.PositionHashcode = p.Hashcode
                          LEFT JOIN processes pr ON pr.Hashcode=p.ProcessHashcode
                          LEFT JOIN position_taxcopies ptcopy ON p.TaxCopyHashcode = ptcopy.Hashcode
                          WHERE (pr.ProcessVariation = 3 OR pr.ProcessVariation = 8 OR pr.ProcessVariation = 7)
                          AND pr.Deleted = 0 AND pr.IsCancelled = 0 
                          AND p.Deleted = 0
                          AND posart.Deleted = 0 {1} GROUP BY art.SummaryHashcode, pr.ProcessType",
                ShowRawData = true,
                IsSqLiteCompatible = false
            };


            // The fields follow the SELECT list in order: ProcessType, the yearly total, then
            // January to December, fourteen in all, so keep both lists aligned when adding or
            // removing a column. This field keeps the first value when rows are composed and shows
            // it through ProcessTypeResultConverter.
            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridProcessType",
                ComposeMethod = ReportField.ComposeTakeFirst,
                ResultConverter = new ProcessTypeResultConverter(DataCollection),
                IsNumeric = true
            });

            // Matches TotalNetPrecalculated. ComposeSum adds values when rows are combined, and N2
            // shows two decimals, so 1234.5 displays as 1,234.50 under a culture that groups
            // thousands with commas.
            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNet",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            // This and the eleven fields after it share the same settings and differ only in
            // translation code, one for each month column from January to December.
            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedJanuary",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedFebruary",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedMarch",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedApril",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedMay",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedJune",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedJuly",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedAugust",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedSeptember",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedOctober",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedNovember",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            // Last field, matching DecemberTotalPrecalculated, the final SELECT column before
            // FROM.
            result.ReportFields.Add(new ReportField
            {
                TranslationCode = "GridTotalNetPrecalculatedDecember",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });

            // Bounds pr.Date by whole years with a half-open range. With {0} and {1} set to
            // consecutive years it covers exactly one calendar year, because the upper bound uses
            // < and excludes midnight of the next year's first day.
            result.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameYear",
                Query = "( pr.Date >= '{0}-01-01 00:00:00' AND pr.Date < '{1}-01-01 00:00:00' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportYearFilterUserControl(DataCollection)
            });

            // The upper bound is exclusive. If {1} is a date without a time, it compares as
            // midnight, so rows dated on that day are left out.
            result.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameDate",
                Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateFilterUserControl(DataCollection)
            });

            // Matches the process customer by hashcode. The value goes inside single quotes in the
            // text, so a quote character in it would end the SQL string early.
            result.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameCustomer",
                Query = "( pr.CustomerHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCustomerFilterUserControl(DataCollection)
            });


            // Narrows to one article instance by its own hashcode, not the summary hashcode used
            // for grouping. The control searches in its Rental mode.
            result.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameArticle",
                Query = "( art.Hashcode = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportArticleInstanceFilterUserControl(DataCollection, ReportArticleInstanceFilterUserControl.ArticleSearchMode.Rental)
            });

            // Matches the process assignment by hashcode, with the same quoting as the customer
            // filter.
            result.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameAssignment",
                Query = "( pr.AssignmentHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportAssignmentFilterUserControl(DataCollection)
            });

            // Uses the same SQL text as the date filter, so both restrict pr.Date in the same
            // half-open way and differ only in the control that supplies the bounds.
            result.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameSpecialDate",
                Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportSpecialDateFilterUserControl(DataCollection)
            });

            // Filters on the article summary. Because articlesummaries is joined with INNER JOIN,
            // asum is present on every row and this condition never meets a NULL from an unmatched
            // join.
            result.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameArticleType",
                Query = "( asum.ArticleType = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportArticleTypeFilterUserControl(DataCollection)
            });

            // {0} sits inside IN( ) without quotes, so whatever replaces it must already be a
            // valid SQL value list, such as several quoted hashcodes separated by commas. Unlike
            // the other filters, its control receives DataCollection.CurrentInstance and a null
            // second argument.
            result.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "FormArticleGroup",
                Query = "( asum.ArticleGroupHashcode IN({0}) )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportArticleGroupFilterUserControl(IxriNo.DataWarehouse.DataCollection.CurrentInstance, null)
            });

            // The returned query holds fourteen fields and eight filters, each filter enabled and
            // user editable.
            return result;
        }
    }
}
