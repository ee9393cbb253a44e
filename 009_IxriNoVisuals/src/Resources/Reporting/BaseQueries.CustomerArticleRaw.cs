/*
 * Builds the definition of a raw-data report that totals positions per article summary and
 * customer, with twelve monthly columns after the overall totals. One static method puts together
 * a ReportQuery from an SQL template, a list of report fields whose expressions fill the SELECT
 * list, and a list of user-editable filters whose conditions refer to the table aliases joined in
 * that template. The method reads the active translation collection from
 * DataCollection.CurrentInstance while it builds, and it gives each filter a new editing control
 * created from DataCollection. Nothing is executed here; the caller receives the finished
 * definition.
 */
using LiveCharts;
using LiveCharts.Wpf;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {

        /// <summary>
        /// Each call returns a new ReportQuery with new filter controls and a newly assembled SQL
        /// string. The translation collection hashcode is concatenated into the string at call
        /// time, so a later change to the configured collection only takes effect when the method
        /// is called again.
        /// </summary>
        public static ReportQuery PrepareCustomerArticleRawQuery()
        {
            // The INNER JOIN to processes keeps only positions whose process is not deleted or
            // cancelled. The INNER JOIN to articlesummaries drops positions that have no matching
            // summary. The left-joined texts are limited to the current translation collection, so
            // atext.Name is NULL for a summary with no text in that collection. GROUP BY article
            // summary and customer gives one row per pair. The text that fills {1} lands straight
            // after "WHERE p.Deleted = 0", so it has to start with its own connective for the
            // statement to parse. Month() makes the template MySQL-specific.
            var reportQuery = new ReportQuery
            {
                TranslationCode = "ReportQueryNameCustomerArticle",
                Query = @"SELECT {0}
                                           FROM positions p 
                                           INNER JOIN processes pr ON (p.ProcessHashcode = pr.Hashcode AND p.Deleted = 0 AND pr.Deleted = 0 AND pr.IsCancelled = 0 )
                                           INNER JOIN articlesummaries asum ON p.AnonymoussummaryArticleHashcode=asum.Hashcode
                                           LEFT JOIN articlesummarytexts atext
                                           ON asum.Hashcode = atext.OwnerHashcode AND atext.TranslationCollectionHashcode = '"+ DataCollection.CurrentInstance.Configuration.TranslationCollection.Hashcode + @"'
                                           LEFT JOIN position_taxcopies ptcopy ON p.TaxCopyHashcode = ptcopy.Hashcode
                                           LEFT JOIN process_agentcopies pacopy ON pr.AgentCopyHashcode = pacopy.Hashcode
                                           LEFT JOIN process_personcopies ppcopy ON pr.PersonCopyHashcode = ppcopy.Hashcode
                                           WHERE p.Deleted = 0 {1}
                                           GROUP BY p.AnonymoussummaryArticleHashcode, pr.CustomerHashcode",
                ShowRawData = true,
                IsSqLiteCompatible = false,
                ReportFields =
                {
                    new ReportField
                    {

                        // Field expressions become SELECT columns, and the list order here is the
                        // column order. The asum columns come from the table behind the first
                        // grouping key, so they hold one value per group. The descriptive columns
                        // use ComposeTakeFirst, or ComposeStringConcat for the name, and the money
                        // columns use ComposeSum. The article group column selects the raw
                        // hashcode and passes it through ArticleGroupResultConverter for display.
                        // For net values the gross is divided by one plus the tax rate: a
                        // TotalPrecalculated of 119 with ptcopy.Value 19 gives 119 / 1.19 = 100.
                        // Without a tax copy, ptcopy.Value is NULL, so that term is NULL and SUM
                        // leaves it out. A position in month 3 with ChargedAmount 5 adds 5 to
                        // March and 0 to every other month.
                        TranslationCode = "ReportFieldArticleSummary",
                        Query = "atext.Name",ComposeMethod = ReportField.ComposeStringConcat
                    },
                    new ReportField
                    {

                        TranslationCode = "GridManufacturer",
                        Query = "asum.Manufacturer",ComposeMethod = ReportField.ComposeTakeFirst
                    },
                    new ReportField
                    {

                        TranslationCode = "GridArticleGroup",
                        ResultConverter = new ArticleGroupResultConverter(DataCollection),
                        Query = "asum.ArticleGroupHashcode",ComposeMethod = ReportField.ComposeTakeFirst
                    },
                    new ReportField
                    {

                        TranslationCode = "GridCompany",
                        Query = "ppcopy.Company",ComposeMethod = ReportField.ComposeTakeFirst
                    },
                    new ReportField
                    {

                        TranslationCode = "GridZipCode",
                        Query = "ppcopy.Zipcode",ComposeMethod = ReportField.ComposeTakeFirst
                    },
                    new ReportField
                    {

                        TranslationCode = "GridCountry",
                        Query = "ppcopy.CountryISOCode",ComposeMethod = ReportField.ComposeTakeFirst
                    },


                    new ReportField
                    {

                        TranslationCode = "GridAmountTotal",
                        Query = "SUM(p.ChargedAmount) AS TotalChargedAmount",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },
                    new ReportField
                    {

                        TranslationCode = "GridTotalNet",
                        Query = "SUM( p.TotalPrecalculated/(1+ptcopy.Value/100)) AS TotalNetPrecalculated",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },

                    new ReportField
                    {

                        TranslationCode = "GridChargedAmountJanuary",
                        Query = "SUM(CASE Month(Date) WHEN 1 THEN p.ChargedAmount ELSE 0 END) AS JanuaryChargedAmount",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },

                     new ReportField
                    {

                        TranslationCode = "GridTotalNetPrecalculatedJanuary",
                        Query = "SUM(CASE Month(Date) WHEN 1 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS JanuaryTotalPrecalculated",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },
                    new ReportField
                    {

                        TranslationCode = "GridChargedAmountFebruary",
                        Query = "SUM(CASE Month(Date) WHEN 2 THEN p.ChargedAmount ELSE 0 END) AS FebruaryChargedAmount",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },

                     new ReportField
                    {

                        TranslationCode = "GridTotalNetPrecalculatedFebruary",
                        Query = "SUM(CASE Month(Date) WHEN 2 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS FebruaryTotalPrecalculated",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },
                        new ReportField
                    {

                        TranslationCode = "GridChargedAmountMarch",
                        Query = "SUM(CASE Month(Date) WHEN 3 THEN p.ChargedAmount ELSE 0 END) AS MarchChargedAmount",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },

                     new ReportField
                    {

                        TranslationCode = "GridTotalNetPrecalculatedMarch",
                        Query = "SUM(CASE Month(Date) WHEN 3 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS MarchTotalPrecalculated",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },
                        new ReportField
                    {

                        TranslationCode = "GridChargedAmountApril",
                        Query = "SUM(CASE Month(Date) WHEN 4 THEN p.ChargedAmount ELSE 0 END) AS AprilChargedAmount",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },

                     new ReportField
                    {

                        TranslationCode = "GridTotalNetPrecalculatedApril",
                        Query = "SUM(CASE Month(Date) WHEN 4 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS AprilTotalPrecalculated",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },
                        new ReportField
                    {

                        TranslationCode = "GridChargedAmountMay",
                        Query = "SUM(CASE Month(Date) WHEN 5 THEN p.ChargedAmount ELSE 0 END) AS MayChargedAmount",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },

                     new ReportField
                    {

                        TranslationCode = "GridTotalNetPrecalculatedMay",
                        Query = "SUM(CASE Month(Date) WHEN 5 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS MayTotalPrecalculated",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },
                        new ReportField
                    {

                        TranslationCode = "GridChargedAmountJune",
                        Query = "SUM(CASE Month(Date) WHEN 6 THEN p.ChargedAmount ELSE 0 END) AS JuneChargedAmount",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },

                     new ReportField
                    {

                        TranslationCode = "GridTotalNetPrecalculatedJune",
                        Query = "SUM(CASE Month(Date) WHEN 6 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS JuneTotalPrecalculated",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },
                        new ReportField
                    {

                        TranslationCode = "GridChargedAmountJuly",
                        Query = "SUM(CASE Month(Date) WHEN 7 THEN p.ChargedAmount ELSE 0 END) AS JulyChargedAmount",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },

                     new ReportField
                    {

                        TranslationCode = "GridTotalNetPrecalculatedJuly",
                        Query = "SUM(CASE Month(Date) WHEN 7 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS JulyTotalPrecalculated",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },
                        new ReportField
                    {

                        TranslationCode = "GridChargedAmountAugust",
                        Query = "SUM(CASE Month(Date) WHEN 8 THEN p.ChargedAmount ELSE 0 END) AS AugustChargedAmount",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },

                     new ReportField
                    {

                        TranslationCode = "GridTotalNetPrecalculatedAugust",
                        Query = "SUM(CASE Month(Date) WHEN 8 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS AugustTotalPrecalculated",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },
                        new ReportField
                    {

                        TranslationCode = "GridChargedAmountSeptember",
                        Query = "SUM(CASE Month(Date) WHEN 9 THEN p.ChargedAmount ELSE 0 END) AS SeptemberChargedAmount",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },

                     new ReportField
                    {

                        TranslationCode = "GridTotalNetPrecalculatedSeptember",
                        Query = "SUM(CASE Month(Date) WHEN 9 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS SeptemberTotalPrecalculated",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },
                        new ReportField
                    {

                        TranslationCode = "GridChargedAmountOctober",
                        Query = "SUM(CASE Month(Date) WHEN 10 THEN p.ChargedAmount ELSE 0 END) AS OctoberChargedAmount",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },

                     new ReportField
                    {

                        TranslationCode = "GridTotalNetPrecalculatedOctober",
                        Query = "SUM(CASE Month(Date) WHEN 10 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS OctoberTotalPrecalculated",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },
                        new ReportField
                    {

                        TranslationCode = "GridChargedAmountNovember",
                        Query = "SUM(CASE Month(Date) WHEN 11 THEN p.ChargedAmount ELSE 0 END) AS NovemberChargedAmount",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },

                     new ReportField
                    {

                        TranslationCode = "GridTotalNetPrecalculatedNovember",
                        Query = "SUM(CASE Month(Date) WHEN 11 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS NovemberTotalPrecalculated",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },
                        new ReportField
                    {

                        TranslationCode = "GridChargedAmountDecember",
                        Query = "SUM(CASE Month(Date) WHEN 12 THEN p.ChargedAmount ELSE 0 END) AS DecemberChargedAmount",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    },

                     new ReportField
                    {

                        TranslationCode = "GridTotalNetPrecalculatedDecember",
                        Query = "SUM(CASE Month(Date) WHEN 12 THEN p.TotalPrecalculated/(1+ptcopy.Value/100) ELSE 0 END) AS DecemberTotalPrecalculated",Format="N2",
                        ComposeMethod = ReportField.ComposeSum
                    }
                },
               
                ReportFilter =
                {
                    new ReportFilter
                    {
                        // All thirteen filters here set IsEnabled and UserEditable to true. Their
                        // conditions use the aliases pr, pacopy, atext and asum, so renaming a
                        // join in the template breaks the matching filter. The year filter covers
                        // a half-open range: start year Y and end year Y+1 select exactly the
                        // processes dated in Y. The special date and date filters also use an
                        // inclusive start and an exclusive end on pr.Date. The LIKE filters wrap
                        // the value in % signs, so they match it anywhere in the text. The article
                        // group filter places its value inside IN(...), so it expects a list of
                        // quoted hashcodes. The user filter matches the source of the process's
                        // agent copy.
                        TranslationCode = "ReportFilterNameYear",Query = "( pr.Date >= '{0}-01-01 00:00:00' AND pr.Date < '{1}-01-01 00:00:00' )", IsEnabled = true,
                                UserEditable =
                                    true,Modifier=new ReportYearFilterUserControl(DataCollection)
                    },
                    new ReportFilter
                    {
                        TranslationCode = "ReportFilterNameCustomer",Query = "( pr.CustomerHashcode='{0}' )", IsEnabled = true,
                                UserEditable =
                                    true,
                                Modifier=new ReportCustomerFilterUserControl(DataCollection)
                    },
                    new ReportFilter
                    {
                        TranslationCode = "ReportFilterNameUser",Query = "( pacopy.SourceHashcode='{0}' )", IsEnabled = true,
                                UserEditable =
                                    true,
                                Modifier=new ReportUserFilterUserControl(DataCollection)
                    },
                    new ReportFilter
                    {
                        TranslationCode = "ReportFilterNameAssignment",Query = "( pr.AssignmentHashcode='{0}' )", IsEnabled = true,
                                UserEditable =
                                    true,Modifier=new ReportAssignmentFilterUserControl(DataCollection)
                    },
                    new ReportFilter
                    {
                        TranslationCode = "ReportFilterNameSpecialDate",Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )", IsEnabled = true,
                                UserEditable =
                                    true,Modifier=new ReportSpecialDateFilterUserControl(DataCollection)
                    },
                    new ReportFilter
                    { TranslationCode = "ReportFilterNameProcessVariation",Query = "( pr.ProcessVariation = '{0}' )", IsEnabled = true,
                                UserEditable =
                                    true,
                                Modifier=new ReportProcessVariationFilterUserControl(DataCollection)
                    },
                    new ReportFilter
                    {
                        TranslationCode = "ReportFilterNameProcessType",Query = "( pr.ProcessType = '{0}' )", IsEnabled = true,Modifier=new ReportProcessTypeFilterUserControl(DataCollection),
                                UserEditable =
                                    true
                    },

                    new ReportFilter
                    { TranslationCode = "FormArticleName",Query = "( atext.Name LIKE '%{0}%' )", IsEnabled = true,
                                UserEditable =
                                    true,
                                    Modifier =
                                    new ReportTextFilterUserControl(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormArticleName"))
                    },
                    new ReportFilter
                    { TranslationCode = "FormBarcode",Query = "( asum.Barcode LIKE '%{0}%' )", IsEnabled = true,
                                UserEditable =
                                    true,Modifier =
                                    new ReportTextFilterUserControl(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormArticleNumber"))
                    },
                    new ReportFilter
                    { TranslationCode = "FormManufacturer",Query = "( asum.Manufacturer LIKE '%{0}%' )", IsEnabled = true,
                                UserEditable =
                                    true, Modifier =
                                    new ReportTextFilterUserControl(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormManufacturer"))
                    },

                    new ReportFilter
                    {
                        TranslationCode = "FormArticleGroup",Query = "( asum.ArticleGroupHashcode IN({0}) )", IsEnabled = true, UserEditable = true,
                        Modifier = new ReportArticleGroupFilterUserControl(IxriNo.DataWarehouse.DataCollection.CurrentInstance, null)
                    },
                    new ReportFilter
                    {
                        TranslationCode = "ReportFilterNameDate",Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )", IsEnabled = true, UserEditable = true,
                        Modifier = new ReportDateFilterUserControl(DataCollection)
                    },
                    new ReportFilter
                    {
                        TranslationCode = "ReportFilterNameArticleType",Query = "( asum.ArticleType = '{0}' )", IsEnabled = true, UserEditable = true,
                        Modifier = new ReportArticleTypeFilterUserControl(DataCollection)
                    },
                   
                }
            };

            // The definition is returned without running anything. Its filters keep the editing
            // controls created above, so the caller shows these exact instances.
            return reportQuery;
        }
    }
}
