/*
 * Builds the definition of the raw article revenue report: a SQL template over positions, their
 * processes and article summaries, the columns that fill its select list, and the filters the user
 * can apply. Rows are grouped per article summary, so each output line adds up the charged amounts
 * and net totals of all that article's positions, overall and split by calendar month. The
 * returned ReportQuery holds the template, fields and filters together. The current DataCollection
 * instance's translation collection is read when the method runs, both for the article text join
 * and for the labels of the text filters.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using System.Collections.Generic;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        /// <summary>
        /// Each call creates a new ReportQuery with new field, filter and filter control instances,
        /// built in the order they appear here.
        /// </summary>
        public static ReportQuery PrepareArticleRevenueRawQuery()
        {
            var result = new ReportQuery();
            result.TranslationCode = "ReportQueryNameArticleRevenueRaw";
            // A position counts only when it and its process are not deleted and the process is
            // not cancelled. The INNER JOINs drop positions with no matching process or article
            // summary, while the LEFT JOINs keep rows whose article text, tax copy or agent copy
            // is missing. The translation collection hashcode is pasted in as text when this
            // method runs, so article names come only from that collection, and a query built
            // earlier keeps the value it had then. {1} sits after the WHERE conditions and before
            // GROUP BY, so filter text must fit there as an extra condition.
            result.Query = @"SELECT {0}
                                           FROM positions p 
                                           INNER JOIN processes pr ON (p.ProcessHashcode = pr.Hashcode AND p.Deleted = 0 AND pr.Deleted = 0 AND pr.IsCancelled = 0 )
                                           INNER JOIN articlesummaries asum ON p.AnonymoussummaryArticleHashcode=asum.Hashcode 
                                           LEFT JOIN articlesummarytexts atext
                                           ON asum.Hashcode = atext.OwnerHashcode AND atext.TranslationCollectionHashcode = '" + DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.Hashcode + @"'
                                           LEFT JOIN position_taxcopies ptcopy ON p.TaxCopyHashcode = ptcopy.Hashcode
                                           LEFT JOIN process_agentcopies pacopy ON pr.AgentCopyHashcode = pacopy.Hashcode
                                           WHERE p.Deleted = 0 {1}
                                           GROUP BY p.AnonymoussummaryArticleHashcode";
            result.ShowRawData = true;
            // The monthly columns call Month(), which SQLite does not provide, in line with this
            // flag.
            result.IsSqLiteCompatible = false;
            // Article name comes from the text joined for the current translation collection.
            // Because of the LEFT JOIN it is null for an article with no text in that collection.
            // It is the only field that uses the string-concatenating compose method.
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldArticleSummary",
                Query = "atext.Name",
                ComposeMethod = ReportField.ComposeStringConcat
            });
            // Manufacturer is a column of the grouped article summary, so every position in a
            // group carries the same value.
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridManufacturer",
                Query = "asum.Manufacturer",
                ComposeMethod = ReportField.ComposeTakeFirst
            });
            // The raw group hashcode is selected and then passed through
            // ArticleGroupResultConverter instead of being shown as it is.
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridArticleGroup",
                Query = "asum.ArticleGroupHashcode",
                ResultConverter = new ArticleGroupResultConverter(DataCollection),
                ComposeMethod = ReportField.ComposeTakeFirst
            });
            // Sums the charged amount of every position in the article's group across the whole
            // filtered range.
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridAmountTotal",
                Query = "SUM(p.ChargedAmount) AS TotalChargedAmount",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            // Net is the precalculated gross divided by one plus the tax percentage from the
            // position's tax copy. For example, a total of 119 with Value 19 gives 119 / 1.19 =
            // 100. When no tax copy row matches, Value is null, the quotient is null, and SUM
            // skips that position.
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNet",
                Query = "SUM( p.TotalPrecalculated/(1+ptcopy.Value/100)) AS TotalNetPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            //Januar
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridChargedAmountJanuary",
                Query = "SUM(CASE Month(Date) WHEN 1 THEN p.ChargedAmount ELSE 0 END) AS JanuaryChargedAmount",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            // Each monthly column uses the same CASE. A position adds to a month's column only
            // when Month(Date) equals that month's number; otherwise it adds 0. As a result, a
            // month with no positions shows 0 rather than null, and each position lands in at most
            // one of the twelve columns of each kind.
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNetPrecalculatedJanuary",
                Query = "SUM(CASE Month(Date) WHEN 1 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS JanuaryTotalPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            //Februar
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridChargedAmountFebruary",
                Query = "SUM(CASE Month(Date) WHEN 2 THEN p.ChargedAmount ELSE 0 END) AS FebruaryChargedAmount",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            // Aliases such as FebruaryTotalPrecalculated give the result columns distinct names,
            // so the 24 monthly expressions do not clash in the select list.
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNetPrecalculatedFebruary",
                Query = "SUM(CASE Month(Date) WHEN 2 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS FebruaryTotalPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            //March
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridChargedAmountMarch",
                Query = "SUM(CASE Month(Date) WHEN 3 THEN p.ChargedAmount ELSE 0 END) AS MarchChargedAmount",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            // Each monthly block repeats the January pattern with the next month number. Only the
            // number after WHEN, the alias and the translation code change between blocks, so
            // editing one block means changing those three together.
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNetPrecalculatedMarch",
                Query = "SUM(CASE Month(Date) WHEN 3 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS MarchTotalPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            //April
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridChargedAmountApril",
                Query = "SUM(CASE Month(Date) WHEN 4 THEN p.ChargedAmount ELSE 0 END) AS AprilChargedAmount",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNetPrecalculatedApril",
                Query = "SUM(CASE Month(Date) WHEN 4 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS AprilTotalPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            //May
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridChargedAmountMay",
                Query = "SUM(CASE Month(Date) WHEN 5 THEN p.ChargedAmount ELSE 0 END) AS MayChargedAmount",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            // The N2 format shows two decimals, so a sum of 1234.5 appears as 1,234.50 under an
            // English culture.
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNetPrecalculatedMay",
                Query = "SUM(CASE Month(Date) WHEN 5 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS MayTotalPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            //June
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridChargedAmountJune",
                Query = "SUM(CASE Month(Date) WHEN 6 THEN p.ChargedAmount ELSE 0 END) AS JuneChargedAmount",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNetPrecalculatedJune",
                Query = "SUM(CASE Month(Date) WHEN 6 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS JuneTotalPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            //July
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridChargedAmountJuly",
                Query = "SUM(CASE Month(Date) WHEN 7 THEN p.ChargedAmount ELSE 0 END) AS JulyChargedAmount",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            // A position whose Date is null matches no WHEN branch and adds 0 to every monthly
            // column. It still counts toward the two overall totals.
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNetPrecalculatedJuly",
                Query = "SUM(CASE Month(Date) WHEN 7 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS JulyTotalPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            //August
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridChargedAmountAugust",
                Query = "SUM(CASE Month(Date) WHEN 8 THEN p.ChargedAmount ELSE 0 END) AS AugustChargedAmount",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNetPrecalculatedAugust",
                Query = "SUM(CASE Month(Date) WHEN 8 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS AugustTotalPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            //September
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridChargedAmountSeptember",
                Query = "SUM(CASE Month(Date) WHEN 9 THEN p.ChargedAmount ELSE 0 END) AS SeptemberChargedAmount",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNetPrecalculatedSeptember",
                Query = "SUM(CASE Month(Date) WHEN 9 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS SeptemberTotalPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            //October
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridChargedAmountOctober",
                Query = "SUM(CASE Month(Date) WHEN 10 THEN p.ChargedAmount ELSE 0 END) AS OctoberChargedAmount",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNetPrecalculatedOctober",
                Query = "SUM(CASE Month(Date) WHEN 10 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS OctoberTotalPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            //November
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridChargedAmountNovember",
                Query = "SUM(CASE Month(Date) WHEN 11 THEN p.ChargedAmount ELSE 0 END) AS NovemberChargedAmount",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNetPrecalculatedNovember",
                Query = "SUM(CASE Month(Date) WHEN 11 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS NovemberTotalPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            //December
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridChargedAmountDecember",
                Query = "SUM(CASE Month(Date) WHEN 12 THEN p.ChargedAmount ELSE 0 END) AS DecemberChargedAmount",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            // December, number 12, closes the set. With the five leading columns, the report has
            // 29 fields: name, manufacturer, group, two totals and 24 monthly columns.
            result.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNetPrecalculatedDecember",
                Query = "SUM(CASE Month(Date) WHEN 12 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS DecemberTotalPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            // A half-open range over whole years: with {0} as year N and {1} as year N+1, the
            // condition covers exactly year N. Midnight on the first day of year N+1 falls
            // outside.
            result.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameYear",
                Query = "( pr.Date >= '{0}-01-01 00:00:00' AND pr.Date < '{1}-01-01 00:00:00' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportYearFilterUserControl(DataCollection)
            });
            // Restricts the result to processes of one customer, compared by hashcode as quoted
            // text.
            result.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameCustomer",
                Query = "( pr.CustomerHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCustomerFilterUserControl(DataCollection)
            });
            // Filters on the agent copy's source. Processes without an agent copy have a null
            // SourceHashcode from the LEFT JOIN, so they drop out whenever this condition is
            // applied.
            result.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameUser",
                Query = "( pacopy.SourceHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportUserFilterUserControl(DataCollection)
            });
            // Compares the process's assignment hashcode with the single value the control
            // supplies.
            result.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameAssignment",
                Query = "( pr.AssignmentHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportAssignmentFilterUserControl(DataCollection)
            });
            // Uses the same condition text on pr.Date as the date filter further down; the two
            // differ only in their modifier control. If both contribute, a row must lie inside
            // both ranges.
            result.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameSpecialDate",
                Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportSpecialDateFilterUserControl(DataCollection)
            });
            // The variation value is placed inside quotes, so the control's output is compared as
            // text, not as a number.
            result.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameProcessVariation",
                Query = "( pr.ProcessVariation = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportProcessVariationFilterUserControl(DataCollection)
            });
            // Like the variation filter, this one matches one process type given as quoted text.
            result.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameProcessType",
                Query = "( pr.ProcessType = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportProcessTypeFilterUserControl(DataCollection)
            });
            // The value is wrapped in % wildcards, so any name containing it matches. An empty
            // value matches every non-null name, while articles with no text in the current
            // collection never match.
            result.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "FormArticleName",
                Query = "( atext.Name LIKE '%{0}%' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportTextFilterUserControl(DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormArticleName"))
            });
            // The condition matches on asum.Barcode, but the control's label is taken from the
            // FormArticleNumber translation.
            result.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "FormBarcode",
                Query = "( asum.Barcode LIKE '%{0}%' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportTextFilterUserControl(DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormArticleNumber"))
            });
            // Substring match on the summary's manufacturer, with the same wildcard behaviour as
            // the name filter.
            result.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "FormManufacturer",
                Query = "( asum.Manufacturer LIKE '%{0}%' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportTextFilterUserControl(DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormManufacturer"))
            });
            // IN({0}) takes a list that the control supplies as it stands. No quotes are added
            // here, so each hashcode in that list must already arrive in a form the SQL accepts.
            result.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "FormArticleGroup",
                Query = "( asum.ArticleGroupHashcode IN({0}) )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportArticleGroupFilterUserControl(DataWarehouse.DataCollection.CurrentInstance, null)
            });
            // The general date range on the process date, from {0} inclusive up to {1} exclusive.
            result.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameDate",
                Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateFilterUserControl(DataCollection)
            });
            // Compares the summary's article type with the quoted value from the control.
            result.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameArticleType",
                Query = "( asum.ArticleType = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportArticleTypeFilterUserControl(DataCollection)
            });
            // Every filter is returned with IsEnabled and UserEditable set to true, so the user
            // can change all of them.
            return result;
        }
    }
}
