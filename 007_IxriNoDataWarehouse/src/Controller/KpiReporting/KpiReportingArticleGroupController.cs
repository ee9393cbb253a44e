/*
 * Builds an article-group KPI report with one row per article group and, per month, the summed
 * amount, turnover and contribution margin. GetReportFields defines the columns: column 0 is the
 * group name, and KpiReportingBaseController appends the shared date and sum columns.
 * GetDataFromQuery fetches monthly sums grouped by year, month and group name, and lays a
 * zero-filled month grid over every group it finds. It then copies the fetched sums into that
 * grid, optionally drops groups that are all zero, and flattens each group into a ReportDataRow.
 * Its column order must match the fields from GetReportFields.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.KpiReporting
{
    /// <summary>
    /// Die Kriterien lauten wie folgt.
    /// - Eingang / Rechnung
    /// - Jahresanzeige
    /// - dann Monatsanzeige
    /// - Jahresvergleich: es wird noch sicher noch welches gewünscht.
    /// Bitte tatsächlich beide Kriterien auswerten, damit es wirklich exakt ist.
    /// 
    /// Bitte die Materialartikel:
    /// - Gegenkostenstelle Materialartikel ...
    /// 
    /// Material:
    /// - Artikelgruppe Material / Stundenartikel
    /// 
    /// Ausgangsrechnungen
    /// - DB
    /// - Umsatz
    /// - Aufwand
    /// - Bestand
    /// 
    /// 
    /// DATUM FIELDS     BESTAND FIELDS
    /// 
    ///         ARTIKELGRUPPE      2025         2026
    ///                             JAHR YTD M0 | M1 | M2 | M3 | M4 | M5 | M6 | M7 | M8 | M9 | M10 | M11 | M12     
    ///                 
    ///                             A |     |   | 18 |                                                    18            38
    ///                             D |     |   | 14 |                                                    14            20
    ///                             
    /// 
    /// </summary>
    public class KpiReportingArticleGroupController
    {
        /// <summary>
        /// Keys are column indexes. Key 0 is the article group, and the base helper adds the
        /// remaining keys after it.
        /// </summary>
        public static Dictionary<int, ReportField> GetReportFields(DateTime start, DateTime end, bool yearOverYearComparison, bool addSumColumns)
        {
            var res = new Dictionary<int, ReportField>();

            //Artikelgruppe
            var key = "ArticleGroup";
            // The field carries no query of its own, because the value comes from the first item
            // of each row built by GetDataFromQuery.
            var field = new ReportField() { TranslationCode = key, Query = "", ComposeMethod = ReportField.ComposeTakeFirst };
            res.Add(0, field);

            // Rows from GetDataFromQuery carry three values per month after the group name and
            // optional sums, so the fields added here have to line up with that layout.
            var useFieldSetAmount = true;

            KpiReportingBaseController.AddBaseFieldsToOwnReportFields(start, end, yearOverYearComparison, addSumColumns, useFieldSetAmount, res);

            return res;
        }

        /// <summary>
        /// The result is ordered by group name. Each row holds the group name, then the optional
        /// sum columns, then amount, turnover and contribution margin for every month index.
        /// </summary>
        public static List<ReportDataRow> GetDataFromQuery(Database Client, DateTime start, DateTime end,
            bool dateModeInvoiceDate, bool addSumColumn, bool yearOverYearComparison, bool hideArchivedDeleted, ArticleGroup articleGroup)
        {
            // Only the sum-column helper receives true; the per-month helpers are read with
            // IsNegative set to false.
            var isNegative = true;
            var res = new List<ReportDataRow>();

            DateTime selectStart;
            DateTime selectEnd;
            // The selected range can differ from start/end, for example when the year-over-year
            // comparison needs the earlier year as well.
            KpiReportingBaseController.GetStartEndToSelect(start, end, yearOverYearComparison, out selectStart, out selectEnd);

            var amountMonths = KpiReportingBaseController.GetAmountMonths(start, end, yearOverYearComparison);

            // Must hold at least amountMonths entries, because the grid loop below indexes it from
            // 0 to amountMonths - 1.
            var yearMonthByIndex = KpiReportingBaseController.GetYearMonthByIndex(start, end, yearOverYearComparison);

            // Comes back sorted by group name, so the groups created below, and with them the
            // report rows, are in alphabetical order.
            var selectionResultHelpers = SelectDataFromDatabase(selectStart, selectEnd, dateModeInvoiceDate, hideArchivedDeleted, articleGroup);

            var selectionResultHelperGroups = new List<ArticleGroupSelectionResultHelperGroup>();

            foreach(var h in selectionResultHelpers)
            {
                // Creates one group per distinct name. Repeated names from several months reuse
                // the group that already exists.
                if(selectionResultHelperGroups.Where(srhg => srhg.ArticleGroup == h.ArticleGroup).Count() == 0)
                {
                    var group = new ArticleGroupSelectionResultHelperGroup();
                    // The group keeps the requested start and end, not the widened select range.
                    group.Start = start;
                    group.End = end;
                    group.ArticleGroup = h.ArticleGroup;
                    selectionResultHelperGroups.Add( group );
                }
            }

            foreach(var group in selectionResultHelperGroups)
            {
                // A zero slot exists for every month index, so every row has the same number of
                // columns even for months without data. For example, 12 months and the groups A
                // and D give 24 slots.
                for (int i = 0; i < amountMonths; i++)
                {
                    var srh = new ArticleGroupSelectionResultHelper();
                    srh.ArticleGroup = group.ArticleGroup;
                    srh.Year = yearMonthByIndex[i].Year;
                    srh.Month = yearMonthByIndex[i].Month;
                    srh.Amount = 0m;
                    srh.Turnover = 0m;
                    srh.ContributionMarge = 0m;

                    group.SelectionResultHelpers.Add(srh);
                }
            }

            // Each fetched sum overwrites its matching zero slot. A sum whose year and month is
            // not in the grid finds no slot and is dropped.
            foreach (var h in selectionResultHelpers)
            {
                ArticleGroupSelectionResultHelper srh = null;

                foreach (var group in selectionResultHelperGroups)
                {
                    // Each group only holds slots with its own name, so in effect only the group
                    // with the matching name can return a slot.
                    srh = group.SelectionResultHelpers.Where(srh => srh.ArticleGroup == h.ArticleGroup && srh.Year == h.Year && srh.Month == h.Month).FirstOrDefault();
                    if (srh != null)
                    {
                        break;
                    }
                }

                if(srh != null)
                {
                    // Assignment, not addition, is enough because the query groups by year, month
                    // and name and so yields at most one row per slot.
                    srh.Amount = h.Amount;
                    srh.Turnover = h.Turnover;
                    srh.ContributionMarge = h.ContributionMarge;
                }
            }

            if (hideArchivedDeleted)
            {
                // Besides the SQL filter, this step removes groups whose totals are all zero, so
                // they produce no row.
                selectionResultHelperGroups = selectionResultHelperGroups.Where(h => h.TotalAmount != 0 || h.TotalTurnover != 0 || h.TotalContributionMargin != 0).ToList();
            }

            foreach (var group in selectionResultHelperGroups)
            {
                var rowDictionary = new Dictionary<int, object>();

                // key is the running column index and must match the field keys from
                // GetReportFields.
                var key = 0;
                rowDictionary.Add(key, group.ArticleGroup);
                key++;

                if (addSumColumn)
                {
                    // Returns the next free key after the sum columns it added.
                    key = KpiReportingBaseController.AddSumColumnsToDictionary(yearOverYearComparison, isNegative, group, rowDictionary, key);
                }

                // Three consecutive keys per month. Without sum columns and with 12 months, this
                // fills keys 1 to 36.
                foreach (var srh in group.SelectionResultHelpers)
                {
                    rowDictionary.Add(key, srh.Amount);
                    key++;
                    rowDictionary.Add(key, srh.Turnover);
                    key++;
                    rowDictionary.Add(key, srh.ContributionMarge);
                    key++;
                }

                var reportRow = new ReportDataRow();
                res.Add(reportRow);

                // Each entry becomes one report item, wrapped in a SortableObject so the column
                // can be sorted.
                foreach (var kv in rowDictionary)
                {
                    var data = new ReportData();
                    data.Content = new SortableObject(kv.Value);

                    reportRow.Items.Add(data);
                }
            }

            return res;
        }

        /// <summary>
        /// Builds the SQL from the flags, runs it for the widened range and returns the monthly
        /// sums sorted by group name.
        /// </summary>
        private static List<ArticleGroupSelectionResultHelper> SelectDataFromDatabase(DateTime start, DateTime end, bool dateModeInvoiceDate,
            bool hideArchivedDeleted, ArticleGroup articleGroup)
        {
            var selectionResultHelpers = new List<ArticleGroupSelectionResultHelper>();

            // Expenses is purchasing price × day factor × purchasing amount, with NULL counted as
            // 0, and ContributionMargin is turnover minus that. For example, turnover 100 with 10
            // × 1 × 4 = 40 gives 60. {0} to {1} to {2} are filled by string.Format, so the text
            // must not contain other curly braces.
            var query = @"
            SELECT 
            
            YEAR( pr.Date ) AS Year,
            MONTH( pr.Date ) AS Month,
            ag.Name AS ArticleGroup,
            SUM( pos.`ChargedAmount` ) AS Amount,
            SUM( pos.`TotalNetIncomeValue` ) AS Turnover,
            SUM( IFNULL( ( ( pos.`PurchasingPriceNormalized` * pos.`PurchasingPriceDayFactor` * pos.`PurchasingAmount` ) ), 0) ) AS Expenses,
            SUM( ( pos.`TotalNetIncomeValue` - IFNULL( ( pos.`PurchasingPriceNormalized` * pos.`PurchasingPriceDayFactor` * pos.`PurchasingAmount` ), 0 ) ) ) AS ContributionMargin

            FROM processes pr

            LEFT JOIN positions pos
            ON pos.ProcessHashcode = pr.Hashcode

            LEFT JOIN articlesummaries a
            ON a.Hashcode = pos.AnonymoussummaryArticleHashcode
                        
            LEFT JOIN articlegroups ag 
            ON ag.Hashcode = a.ArticleGroupHashcode

            WHERE 1 = 1
            AND pr.Deleted = 0
            AND pos.Deleted = 0

            AND pr.IsCancelled = 0
            AND pos.IsLastRevision = 1

            AND pos.PositionType IN( 0, 4, 5, 7, 8, 9, 11, 13, 14, 17 ) -- 2025-07-16 XyZa: Kritisches Problem: Es wurden auch Zwischensummen berücksichtigt .. 
            
            -- AND a.IsDeleted = 0 -- Wir wollen bewusst auch die gelöschten Artikel berücksichtigen, da wir uns eh die Werte aus der Position holen.
            -- AND cc.IsDeleted = 0 -- Wir wollen bewusst auch die Einträge ohne Gegenkostenstelle darstelle, damit wir die separat ausweisen können.

            -- Wir wollen auch bewusst die archivierten Vorgänge anzeigen.

			{0}
            {1}
            {2}

            AND pr.Date >= @minDate
            AND pr.Date <= @maxDate
            

            GROUP BY YEAR( pr.Date ), MONTH( pr.Date ), ag.Name
            ORDER BY pr.Date;
            ;
            ";

            var additionalFilterA = "";
            if (hideArchivedDeleted)
            {
                // With no arguments string.Format returns the text unchanged. The filter excludes
                // archived or deleted article summaries.
                additionalFilterA = string.Format(@"AND a.IsArchived <> '1' AND a.IsDeleted <> '1'", Array.Empty<object>());
            }

            string articleGroupHashcode = null;
            var additionalFilterB = "";
            // A null or empty hashcode leaves all groups in. The parameter is only bound when the
            // filter line is added.
            if (articleGroup != null && !string.IsNullOrEmpty(articleGroup.Hashcode))
            {
                articleGroupHashcode = articleGroup.Hashcode;
                additionalFilterB = @"AND ag.Hashcode = @articleGroupHashcode";
            }

            // Selects process variation 2 by default and 3 when dateModeInvoiceDate is set.
            var processVariationFilterQueryPart = "AND pr.ProcessVariation IN( 2 ) -- Nur Aufträge";
            if(dateModeInvoiceDate)
            {
                processVariationFilterQueryPart = "AND pr.ProcessVariation IN( 3 ) -- Nur Rechnungen";
            }

            query = string.Format(query, processVariationFilterQueryPart, additionalFilterA, additionalFilterB);

            DateTime minDate;
            DateTime maxDate;
            // The bound dates come from the base helper, not directly from start and end.
            KpiReportingBaseController.GetMinMaxSelectDates(start, end, out minDate, out maxDate);

            // Passes false, so every fetched helper has IsNegative set to false.
            GetSelectionResultHelperByExecutingQuery(selectionResultHelpers, query, minDate, maxDate, false, articleGroupHashcode);

            return selectionResultHelpers.OrderBy(h => h.ArticleGroup).ToList();
        }

        /// <summary>
        /// Appends to the given list instead of returning a new one. It opens its own connection
        /// through DataCollection.CurrentInstance.Client.
        /// </summary>
        private static void GetSelectionResultHelperByExecutingQuery(List<ArticleGroupSelectionResultHelper> selectionResultHelpers,
           string query, DateTime minDate, DateTime maxDate, bool isNegative, string articleGroupHashcode)
        {
            using (var con = DataCollection.CurrentInstance.Client.CreateOpenConnection())
            {
                using (var cmd = DataCollection.CurrentInstance.Client.CreateCommand(query, con))
                {
                    // ADO.NET counts this timeout in seconds, so 9000 is two and a half hours.
                    cmd.CommandTimeout = 9000;

                    cmd.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@minDate", minDate));
                    cmd.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@maxDate", maxDate));

                    if (articleGroupHashcode != null)
                    {
                        // Binding happens only when the query text contains @articleGroupHashcode,
                        // which keeps the parameters in step with the SQL.
                        cmd.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@articleGroupHashcode", articleGroupHashcode));
                    }

                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            var srh = new ArticleGroupSelectionResultHelper();
                            srh.Year = ReaderConversion.ToInt32(dr, "Year");
                            srh.Month = ReaderConversion.ToInt32(dr, "Month");

                            // The LEFT JOINs give a NULL name for positions without an article
                            // summary or group. These get the translated "ReportingWithout" label
                            // and form their own row.
                            if (!dr.IsDBNull(dr.GetOrdinal("ArticleGroup")))
                            {
                                srh.ArticleGroup = ReaderConversion.ToString(dr, "ArticleGroup");
                            }
                            else
                            {
                                srh.ArticleGroup = DataCollection.CurrentInstance.GetTranslation("ReportingWithout");
                            }

                            srh.Amount = ReaderConversion.ToDecimal(dr, "Amount");
                            srh.Turnover = ReaderConversion.ToDecimal(dr, "Turnover");
                            srh.ContributionMarge = ReaderConversion.ToDecimal(dr, "ContributionMargin");
                            srh.IsNegative = isNegative;

                            selectionResultHelpers.Add(srh);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A single month's sums for one group name. Amount, Turnover, ContributionMarge and
        /// IsNegative come from the base type.
        /// </summary>
        private class ArticleGroupSelectionResultHelper : KpiReportingBaseAmountSelectionResultHelper
        {
            public String ArticleGroup { get; set; }
        }

        /// <summary>
        /// Collects one group's month slots in grid order. The overrides expose them to base-class
        /// code that totals and sums the columns.
        /// </summary>
        private class ArticleGroupSelectionResultHelperGroup : KpiReportingBaseAmountSelectionResultHelperGroup
        {
            public ArticleGroupSelectionResultHelperGroup()
            {
                this.SelectionResultHelpers = new List<ArticleGroupSelectionResultHelper>();
            }

            public String ArticleGroup { get; set; }

            public List<ArticleGroupSelectionResultHelper> SelectionResultHelpers { get; set; }

            /// <summary>
            /// ConvertAll builds a new list on each call, so adding to or removing from the
            /// returned list leaves SelectionResultHelpers unchanged, although the items are the
            /// same objects.
            /// </summary>
            public override List<KpiReportingBaseAmountSelectionResultHelper> AmountSelectionResultHelpersParentType { get => this.SelectionResultHelpers.ConvertAll(x => (KpiReportingBaseAmountSelectionResultHelper)x); }

            public override List<KpiReportingBaseSelectionResultHelper> SelectionResultHelpersParentType { get => this.SelectionResultHelpers.ConvertAll(x => (KpiReportingBaseSelectionResultHelper)x); }
        }
    }
}
