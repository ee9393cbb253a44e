/*
 * Builds three report definitions against the processes and positions tables: a per-process list
 * of charged amounts and two cost-center controlling reports, one keyed on the position's cost
 * center and one on its counter cost center. Each method creates a new ReportQuery whose SQL text
 * has a {0} slot where the SELECT column list goes and a {1} slot after the fixed WHERE
 * conditions, then attaches the grid fields and the user-editable filters that belong to that
 * report. The only outside state they read is the current data collection's configuration, taken
 * at the moment a method is called, so each call yields an independent query object.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using System.Collections.Generic;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        /// <summary>
        /// Prepares a report to get a forecast of sold articles, either if they are selling or rental processes
        /// </summary>
        public static ReportQuery PrepareArticleSellingForecastQuery()
        {
            // The SQL uses MySQL-style syntax (DATE_ADD, INTERVAL, NOW), hence IsSqLiteCompatible
            // is false. The translation collection hashcode is concatenated into the text here, so
            // the query stays bound to the collection that was current when this method ran. A
            // later configuration change needs a fresh call. The LEFT JOIN on articlesummarytexts
            // leaves the article name NULL when no text exists for that collection. The INNER JOIN
            // on process_personcopies drops processes without a person copy. The NULL-or-1 and
            // NULL-or-empty checks keep only the latest revision of top-level processes. GROUP BY
            // p.Hashcode collapses each process's positions into one row.
            ReportQuery query = new ReportQuery
            {
                TranslationCode = "PrepareArticleSellingForecast",
                Query = "SELECT {0}\r\n" +
                "                FROM processes p\r\n" +
                "                INNER JOIN positions pos\r\n" +
                "\t                ON p.Hashcode = pos.ProcessHashcode\r\n" +
                "                INNER JOIN articlesummaries a\r\n" +
                "\t                ON a.Hashcode = pos.AnonymoussummaryArticleHashcode\r\n" +
                "                INNER JOIN process_personcopies ppc\r\n" +
                "                    ON p.PersonCopyHashcode = ppc.Hashcode\r\n" +
                "                LEFT JOIN articlesummarytexts atext\r\n" +
                "                          ON a.Hashcode = atext.OwnerHashcode AND atext.TranslationCollectionHashcode = '" + DataCollection.CurrentInstance.Configuration.TranslationCollection.Hashcode + "'\r\n" +
                "                          \r\n" +
                "                WHERE p.ProcessVariation IN ( 1, 2 )\r\n" +
                "                AND p.ProcessType = 2\r\n" +
                "                AND p.Deleted = 0\r\n" +
                "                AND p.IsArchived = 0\r\n" +
                "                AND ( p.IsLastRevision IS NULL OR p.IsLastRevision = 1 )\r\n" +
                "                AND ( p.RootProcessHashcode IS NULL OR p.RootProcessHashcode = '' )\r\n" +
                "                {1}\r\n" +
                "                GROUP BY p.Hashcode\r\n" +
                "                ORDER BY p.Date",
                ShowRawData = true,
                IsSqLiteCompatible = false,
                ReportFields =
                {
                    new ReportField
                    {
                        // Every field except the charged amount reads a per-process or per-article
                        // column, while the grouping is per process. For the article name, the row
                        // shows a single value even when the process has several positions. The
                        // charged amount is the only aggregate and sums ChargedAmount over all
                        // joined positions of the process. For example, positions charging 100 and
                        // 250 give 350, shown with the N5 format as 350.00000 with
                        // culture-dependent separators. The date column uses the short date format
                        // from the configured date settings.
                        TranslationCode = "GridIdentifier",
                        Query = "p.Identifier",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField
                    {
                        TranslationCode = "GridDate",
                        Query = "p.Date",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                        Format = DataCollection.Configuration.DateFormat.ShortDateFormat,
                    },
                    new ReportField
                    {
                        TranslationCode = "GridCommission",
                        Query = "p.EventName",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField
                    {
                        TranslationCode = "GridCompany",
                        Query = "ppc.Company",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField
                    {
                        TranslationCode = "GridChargedAmount",
                        Query = "SUM( pos.ChargedAmount )",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                        IsNumeric = true,
                        Format = "N5"
                    },
                    new ReportField
                    {
                        TranslationCode = "GridName",
                        Query = "atext.Name",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                },
                ReportFilter =
                {
                    new ReportFilter
                    {
                        // When the offset text is empty, the comparison '' = '' is true and the
                        // date condition drops out, so every date passes. Otherwise {0} is a day
                        // count subtracted from today's date, not the current time. For example,
                        // 30 keeps processes dated on or after the midnight thirty days before
                        // today. The manufacturer filter wraps its input in % wildcards, so it
                        // matches any manufacturer that contains the text as a substring. An empty
                        // input then matches every non-NULL manufacturer.
                        TranslationCode = "FormFromOffset",
                        Query = "( '{0}' IS NULL OR '{0}' = '' OR p.Date >= DATE_ADD( DATE(NOW()), INTERVAL -{0} DAY ) )",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportNumberFilterUserControl(DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormFromOffset"), allowDecimal: false, onlyPositive: false),
                    },
                     new ReportFilter
                    {
                        TranslationCode = "FormManufacturer",
                        Query = "a.Manufacturer LIKE '%{0}%'",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportTextFilterUserControl(DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormManufacturer")),
                    }
                }
            };
            // The returned object is new on each call, so callers can change its filters or fields
            // without affecting other reports built by this method.
            return query;
        }

        /// <summary>
        /// Prepares a report to get a controlling of the cost center (CostCenterHashcode)
        /// </summary>
        public static ReportQuery PrepareCostCenterControllingQuery()
        {
            // The inner query computes one row per cost center, and the outer SELECT {0} picks
            // columns from its alias tbl. For each position, expenses are
            // PurchasingPriceNormalized × PurchasingPriceDayFactor × PurchasingAmount, for example
            // 10 × 2 × 3 = 60. The margin is revenue minus expenses. The factor is margin divided
            // by revenue times 100, and only when revenue is above zero; otherwise it is 0. This
            // means zero or NULL revenue never reaches the division. Revenue 200 with expenses 150
            // gives a margin of 50 and a factor of 25. The WHERE clause tests columns of p and
            // pos. A cost center with no matching position therefore produces NULLs that fail
            // those tests and does not appear despite the LEFT JOINs. Position types 1, 2, 3 and 6
            // are excluded, and a position counts only if it is charged or has a parent position.
            ReportQuery query = new ReportQuery
            {
                TranslationCode = "PrepareCostCenterControlling",
                Query = "SELECT {0} FROM (\r\n" +
                "                SELECT\r\n" +
                "                    c.`Name`,\r\n" +
                "                    c.`Number`,\r\n" +
                "                    SUM( pos.`TotalNetIncomeValue` ) AS Revenue,\r\n" +
                "                    SUM( ( pos.`PurchasingPriceNormalized` * pos.`PurchasingPriceDayFactor` * pos.`PurchasingAmount` ) ) AS Expenses,\r\n" +
                "                    SUM( pos.`TotalNetIncomeValue` ) - SUM( ( pos.`PurchasingPriceNormalized` * pos.`PurchasingPriceDayFactor` * pos.`PurchasingAmount` ) ) AS ContributionMargin,\r\n" +
                "                    CASE\r\n" +
                "\t\t\t            WHEN SUM( pos.`TotalNetIncomeValue` ) IS NOT NULL AND SUM( pos.`TotalNetIncomeValue` ) > 0 THEN (\r\n" +
                "\t\t\t\t            ( ( SUM( pos.`TotalNetIncomeValue` ) - SUM( pos.`PurchasingPriceNormalized` * pos.`PurchasingPriceDayFactor` * pos.`PurchasingAmount` ) ) / ( SUM( pos.`TotalNetIncomeValue` ) ) * 100 )\r\n                        ) \r\n                        ELSE 0\r\n                    END AS ContributionMarginFactor\r\n" +
                "                FROM costcenter c\r\n" +
                "                LEFT JOIN positions pos\r\n" +
                "                    ON pos.`CostCenterHashcode` = c.`Hashcode`\r\n" +
                "                LEFT JOIN processes p\r\n" +
                "                    ON p.`Hashcode` = pos.`ProcessHashcode`\r\n" +
                "                WHERE p.`Deleted` = 0\r\n" +
                "                AND p.`IsCancelled` = 0\r\n" +
                "                AND pos.`Deleted` = 0\r\n" +
                "                AND pos.`PositionType` NOT IN ( 1, 2, 3, 6 ) -- Hilfspositionen ausschließen\r\n" +
                "                AND ( pos.IsCharged OR pos.ParentPositionHashcode IS NOT NULL )\r\n" +
                "                AND ( p.IsLastRevision IS NULL OR p.IsLastRevision = 1 )\r\n" +
                "                AND ( pos.`IsLastRevision` IS NULL OR pos.`IsLastRevision` = 1 )\r\n" +
                "                {1}\r\n" +
                "                GROUP BY c.`Hashcode`\r\n" +
                "            ) AS tbl",
                IsSqLiteCompatible = false,
                ShowRawData = true,
                ReportFields =
                {
                    new ReportField
                    {
                        // Name and number come straight from the grouped row. Revenue, expenses,
                        // margin and margin factor all use the sum compose method and the N2
                        // format, so 1234.5 displays as 1,234.50 in an invariant-style culture.
                        // The aliases tbl.Revenue, tbl.Expenses, tbl.ContributionMargin and
                        // tbl.ContributionMarginFactor must match the AS names in the inner query.
                        // Renaming one side alone breaks the column reference.
                        TranslationCode = "GridName",
                        Query = "tbl.Name",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField
                    {
                        TranslationCode = "GridNumber",
                        Query = "tbl.Number",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField
                    {
                        TranslationCode = "GridRevenue",
                        Query = "tbl.Revenue",
                        ComposeMethod = ReportField.ComposeSum,
                        Format = "N2",
                    },
                    new ReportField
                    {
                        TranslationCode = "GridExpenses",
                        Query = "tbl.Expenses",
                        ComposeMethod = ReportField.ComposeSum,
                        Format = "N2",
                    },
                    new ReportField
                    {
                        TranslationCode = "GridContributionMargin",
                        Query = "tbl.ContributionMargin",
                        ComposeMethod = ReportField.ComposeSum,
                        Format = "N2",
                    },
                    new ReportField
                    {
                        TranslationCode = "GridContributionMarginFactor",
                        Query = "tbl.ContributionMarginFactor",
                        ComposeMethod = ReportField.ComposeSum,
                        Format = "N2",
                    },
                },
                ReportFilter =
                {
                    new ReportFilter
                    {
                        // All three filter snippets refer to the alias p of the inner query, so
                        // their text is only valid inside the inner WHERE clause through the {1}
                        // slot, not in the outer SELECT. The process type control offers only
                        // selling, rental and installation processes. The date filter takes two
                        // values and applies a half-open range: rows whose date equals the start
                        // are kept, and rows whose date equals the end are excluded. This lets
                        // adjacent ranges share a boundary without counting a process twice.
                        TranslationCode = "ReportFilterNameProcessType",
                        Query = "( p.ProcessType = '{0}' )",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportProcessTypeFilterUserControl(DataCollection, new List<ProcessType> { ProcessType.SellingProcess, ProcessType.RentalProcess, ProcessType.InstallationProcess })
                    },
                    new ReportFilter
                    {
                        TranslationCode = "ReportFilterNameProcessVariation",
                        Query = "( p.ProcessVariation = '{0}' )",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportProcessVariationFilterUserControl(DataCollection),
                    },
                    new ReportFilter
                    {
                        TranslationCode = "ReportFilterNameDate",
                        Query = "( p.Date >= '{0}' AND p.Date < '{1}' )",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportDateFilterUserControl(DataCollection),
                    },
                }
            };
            // The query is freshly built on every call. It is not cached between reports.
            return query;
        }

        /// <summary>
        /// Builds the same controlling report as the cost-center version, except that positions are
        /// attached to a cost center through CounterCostCenterHashcode instead of
        /// CostCenterHashcode. This attributes each position's revenue and expenses to the cost
        /// center on its counter side. Fields, filters, translation codes of the columns and all
        /// computed figures are otherwise identical.
        /// </summary>
        public static ReportQuery PrepareCounterCostCenterControllingQuery()
        {
            // Apart from the translation code and the join column, the SQL text matches the
            // cost-center query character for character. A change to the margin formula, the
            // excluded position types or the revision checks has to be made in both methods to
            // keep the two reports comparable. The same rules apply here: zero revenue yields a
            // factor of 0, and cost centers without qualifying positions are absent from the
            // result.
            ReportQuery query = new ReportQuery
            {
                TranslationCode = "PrepareCounterCostCenterControlling",
                Query = "SELECT {0} FROM (\r\n" +
                "                SELECT\r\n" +
                "                    c.`Name`,\r\n" +
                "                    c.`Number`,\r\n" +
                "                    SUM( pos.`TotalNetIncomeValue` ) AS Revenue,\r\n" +
                "                    SUM( ( pos.`PurchasingPriceNormalized` * pos.`PurchasingPriceDayFactor` * pos.`PurchasingAmount` ) ) AS Expenses,\r\n" +
                "                    SUM( pos.`TotalNetIncomeValue` ) - SUM( ( pos.`PurchasingPriceNormalized` * pos.`PurchasingPriceDayFactor` * pos.`PurchasingAmount` ) ) AS ContributionMargin,\r\n" +
                "                    CASE\r\n" +
                "\t\t\t            WHEN SUM( pos.`TotalNetIncomeValue` ) IS NOT NULL AND SUM( pos.`TotalNetIncomeValue` ) > 0 THEN (\r\n" +
                "\t\t\t\t            ( ( SUM( pos.`TotalNetIncomeValue` ) - SUM( pos.`PurchasingPriceNormalized` * pos.`PurchasingPriceDayFactor` * pos.`PurchasingAmount` ) ) / ( SUM( pos.`TotalNetIncomeValue` ) ) * 100 )\r\n                        ) \r\n                        ELSE 0\r\n                    END AS ContributionMarginFactor\r\n" +
                "                FROM costcenter c\r\n" +
                "                LEFT JOIN positions pos\r\n" +
                "                    ON pos.`CounterCostCenterHashcode` = c.`Hashcode`\r\n" +
                "                LEFT JOIN processes p\r\n" +
                "                    ON p.`Hashcode` = pos.`ProcessHashcode`\r\n" +
                "                WHERE p.`Deleted` = 0\r\n" +
                "                AND p.`IsCancelled` = 0\r\n" +
                "                AND pos.`Deleted` = 0\r\n" +
                "                AND pos.`PositionType` NOT IN ( 1, 2, 3, 6 ) -- Hilfspositionen ausschließen\r\n" +
                "                AND ( pos.IsCharged OR pos.ParentPositionHashcode IS NOT NULL )\r\n" +
                "                AND ( p.IsLastRevision IS NULL OR p.IsLastRevision = 1 )\r\n" +
                "                AND ( pos.`IsLastRevision` IS NULL OR pos.`IsLastRevision` = 1 )\r\n" +
                "                {1}\r\n" +
                "                GROUP BY c.`Hashcode`\r\n" +
                "            ) AS tbl",
                IsSqLiteCompatible = false,
                ShowRawData = true,
                ReportFields =
                {
                    new ReportField
                    {
                        // These fields mirror the cost-center report, and the aliases must match
                        // the AS names in this method's own inner query. Revenue, expenses, margin
                        // and factor are summed and shown with two decimals.
                        TranslationCode = "GridName",
                        Query = "tbl.Name",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField
                    {
                        TranslationCode = "GridNumber",
                        Query = "tbl.Number",
                        ComposeMethod = ReportField.ComposeTakeFirst,
                    },
                    new ReportField
                    {
                        TranslationCode = "GridRevenue",
                        Query = "tbl.Revenue",
                        ComposeMethod = ReportField.ComposeSum,
                        Format = "N2",
                    },
                    new ReportField
                    {
                        TranslationCode = "GridExpenses",
                        Query = "tbl.Expenses",
                        ComposeMethod = ReportField.ComposeSum,
                        Format = "N2",
                    },
                    new ReportField
                    {
                        TranslationCode = "GridContributionMargin",
                        Query = "tbl.ContributionMargin",
                        ComposeMethod = ReportField.ComposeSum,
                        Format = "N2",
                    },
                    new ReportField
                    {
                        TranslationCode = "GridContributionMarginFactor",
                        Query = "tbl.ContributionMarginFactor",
                        ComposeMethod = ReportField.ComposeSum,
                        Format = "N2",
                    },
                },
                ReportFilter =
                {
                    new ReportFilter
                    {
                        // As in the cost-center report, these filters reference p from the inner
                        // query and must land in its WHERE clause. The date range is inclusive at
                        // the start and exclusive at the end.
                        TranslationCode = "ReportFilterNameProcessType",
                        Query = "( p.ProcessType = '{0}' )",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportProcessTypeFilterUserControl(DataCollection, new List<ProcessType> { ProcessType.SellingProcess, ProcessType.RentalProcess, ProcessType.InstallationProcess })
                    },
                    new ReportFilter
                    {
                        TranslationCode = "ReportFilterNameProcessVariation",
                        Query = "( p.ProcessVariation = '{0}' )",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportProcessVariationFilterUserControl(DataCollection),
                    },
                    new ReportFilter
                    {
                        TranslationCode = "ReportFilterNameDate",
                        Query = "( p.Date >= '{0}' AND p.Date < '{1}' )",
                        IsEnabled = true,
                        UserEditable = true,
                        Modifier = new ReportDateFilterUserControl(DataCollection),
                    },
                }
            };
            // Each call returns a new, independent query object built from the configuration
            // current at call time.
            return query;
        }
    }
}
