/*
 * Filters article summaries in two ways. FilterText matches one object's string properties against
 * a search text in memory, and also the Name of nested objects whose type comes from the data
 * warehouse assembly. Filter selects summaries from the database by text, group, type, trade and
 * check state, then narrows them in memory by availability over working days. The public Filter
 * can also intersect an article selection group's own filter and hand-picked summaries with the
 * regular criteria. The private Filter skips the database when no criterion is set; otherwise it
 * builds a UNION query, loads matching hashcodes and resolves them through
 * dataCollection.ArticleSummaries, and every result passes through RemoveArticlesToHide.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class ArticleSummarySqlFilter
    {
        #region Public Methods

        /// <summary>
        /// Returns true when any public string property of instance contains text, ignoring case
        /// under the current culture. Failing that, it returns true when a property typed from the
        /// data warehouse assembly holds an object whose Name contains text. A null instance gives
        /// false.
        /// </summary>
        public static bool FilterText(object instance, string text)
        {
            if (instance == null)
                return false;

            // An empty text matches any instance with at least one non-null string property,
            // because IndexOf with an empty string returns 0. Null property values are dropped
            // before the comparison.
            var check = instance.GetType().GetProperties()
                .Where(x => x.PropertyType == typeof(string))
                .Select(x => (string)x.GetValue(instance))
                .Where(x => x != null)
                .Any(x => x.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0);

            if (!check)
            {
                // Check the Name of nested objects whose type comes from this assembly.
                foreach (PropertyInfo p in instance.GetType().GetProperties())
                {
                    // We are only looking for references to our DataWarehouse.dll.
                    if (p.PropertyType.Assembly.CodeBase.EndsWith("IxriNo.DataWarehouse.DLL"))
                    {
                        var value = p.GetValue(instance);
                        if (value != null)
                        {
                            // Objects without a Name property are skipped. The Name value is
                            // turned into text with ToString, so names that are not strings are
                            // compared too.
                            PropertyInfo pName = value.GetType().GetProperty("Name");
                            // A nested object whose Name is null does not match.
                            if (pName != null && pName.GetValue(value)?.ToString()?.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                            {
                                check = true;
                                // The first matching nested object ends the search.
                                break;
                            }
                        }
                    }
                }
            }

            return check;
        }

        /// <summary>
        /// Without a selection group this runs the private Filter with every criterion, including
        /// limit. With one, the result is the selection group's summaries restricted to those that
        /// also pass the regular criteria, and limit is not applied. Client override data is set on
        /// whichever list is returned.
        /// </summary>
        public static List<ArticleSummary> Filter(DataCollection dataCollection, string text, ArticleGroup articleGroup, List<BaseArticleGroup> availabilityGroups, List<ArticleType> articleTypes, ArticleVariation articleVariation, List<WorkingDay> workingDays, AvailableStatus availableStatus, bool hideChecked, Trade trade, ArticleSelectionGroup articleSelectionGroup, int limit = 0)
        {
            List<ArticleSummary> result = new List<ArticleSummary>();

            if (articleSelectionGroup != null)
            {
                List<ArticleSummary> summaryFilter = new List<ArticleSummary>();
                if (articleSelectionGroup.HasFilterSettings)
                {
                    // With ten arguments this call resolves to the private Filter. The group's own
                    // text, article group, availability group, type, variation and trade apply,
                    // with no working days, no status, checked articles included and no limit. A
                    // null availability group or type becomes a null list, which leaves that
                    // criterion off.
                    summaryFilter = Filter(dataCollection,
                    articleSelectionGroup.FilterText,
                    articleSelectionGroup.ArticleGroup,
                    articleSelectionGroup.AvailabilityGroup != null ? new List<BaseArticleGroup>() { articleSelectionGroup.AvailabilityGroup } : null,
                                            articleSelectionGroup.ArticleType != null ? new List<ArticleType>() { articleSelectionGroup.ArticleType } : null,
                    articleSelectionGroup.ArticleVariation, null, null, false, articleSelectionGroup.Trade);
                }
                if (articleSelectionGroup.ArticleSummaries != null && articleSelectionGroup.ArticleSummaries.Count > 0)
                {
                    // Explicitly chosen summaries are appended after the filter result, skipping
                    // hashcodes already present. Example: filter result A, B and chosen B, C give
                    // A, B, C.
                    var summaryFilterHashcodes = summaryFilter.Select(s => s.Hashcode).ToHashSet();
                    var sumaryHashcodes = articleSelectionGroup.ArticleSummaries.Select(s => s.Hashcode).ToList();
                    // Entries that the lookup returns as null are skipped.
                    foreach (var summary in dataCollection.ArticleSummaries[sumaryHashcodes])
                    {
                        if (summary != null && !summaryFilterHashcodes.Contains(summary.Hashcode))
                        {
                            summaryFilter.Add(summary);
                            summaryFilterHashcodes.Add(summary.Hashcode);
                        }
                    }
                }

                // The regular criteria run without limit, so the intersection is taken against
                // every matching summary.
                var regularFilterSummaries = Filter(dataCollection, text, articleGroup, availabilityGroups, articleTypes, articleVariation, workingDays, availableStatus, hideChecked, trade);
                var regularFilterSummaryHashcodes = regularFilterSummaries.Select(s => s.Hashcode).ToHashSet();
                // The order of summaryFilter is kept. Continuing the example, a regular result of
                // B, C, D leaves B, C.
                result = summaryFilter.Where(s => regularFilterSummaryHashcodes.Contains(s.Hashcode)).ToList();
            }
            else
            {
                result = Filter(dataCollection, text, articleGroup, availabilityGroups, articleTypes, articleVariation, workingDays, availableStatus, hideChecked, trade, limit);
            }

            ArticleSummaryController.SetClientOverrideData(dataCollection, result);
            return result;
        }

        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Returns summaries matching all given criteria; null or empty criteria are not applied.
        /// Without any criterion the whole collection is returned as stored. Otherwise the query
        /// result is narrowed by availability and sorted by AvailabilityGroupsColumn, then
        /// CommonName.
        /// </summary>
        private static List<ArticleSummary> Filter(DataCollection dataCollection, string text, ArticleGroup articleGroup, List<BaseArticleGroup> availabilityGroups, List<ArticleType> articleTypes, ArticleVariation articleVariation, List<WorkingDay> workingDays, AvailableStatus availableStatus, bool hideChecked, Trade trade, int limit = 0)
        {
            HashSet<string> hashcodesResult;

            // Null entries are removed so they neither count toward the type list nor end up in
            // the IN clause.
            articleTypes = articleTypes != null ? articleTypes.Where(a => a != null).ToList() : null;

            List<ArticleSummary> filtered = null;
            // The fast path is taken only when every criterion is absent; a type list containing
            // ArticleType.Undefined counts as no type restriction. An empty but non-null
            // workingDays list, or a set availableStatus, still forces the query path.
            if (string.IsNullOrEmpty(text) && articleGroup == null && availabilityGroups == null)
            {
                if (articleTypes == null || articleTypes.Count == 0 || articleTypes.Contains(ArticleType.Undefined))
                {
                    if (articleVariation == null && workingDays == null && availableStatus == null && !hideChecked && trade == null && limit == 0)
                    {
                        // No query runs here and the list is not sorted.
                        filtered = dataCollection.ArticleSummaries.ToList();
                    }
                }
            }

            if (filtered == null)
            {
                hashcodesResult = new HashSet<string>();

                // The callback fills hashcodesResult. The code after this call reads that set, so
                // it relies on the callback having run by the time QueueDbCommand returns.
                dataCollection.Client.QueueDbCommand(string.Empty, (command) =>
                {
                    /*
                     * Search by name, barcode & properties
                    */

                    // Our final command for additional search parameters
                    StringBuilder sbat = new StringBuilder();
                    // First clause of union for our search of common parameters
                    StringBuilder sbfirst = new StringBuilder();
                    // Second clause of union for search property values
                    StringBuilder sbsecond = new StringBuilder();
                    // Third clause of union to search client specific override fields
                    StringBuilder sbthird = new StringBuilder();

                    // Search article by hashcode and name
                    StringBuilder sb1st = new StringBuilder();
                    // The branches are wrapped in a derived table and selected with DISTINCT,
                    // because the left joins and UNION branches can yield one summary hashcode
                    // many times.
                    sb1st.AppendLine("SELECT DISTINCT tbl.Hashcode FROM (");
                    sb1st.AppendLine("SELECT summary.Hashcode");
                    sb1st.AppendLine("FROM articlesummaries summary");
                    // These are LEFT joins, so summaries without instance, scan code, serial,
                    // text, supply or supplier rows still match on their own columns.
                    sb1st.AppendLine("LEFT JOIN articleinstances a ON a.SummaryHashcode = summary.Hashcode AND a.IsDeleted = 0");

                    sbfirst.AppendLine("LEFT JOIN scancodes sc ON sc.OwnerHashcode = a.Hashcode AND sc.IsDeleted = 0");
                    sbfirst.AppendLine("LEFT JOIN articleserials s ON s.ArticleHashcode = summary.Hashcode AND s.Deleted = 0");
                    sbfirst.AppendLine("LEFT JOIN articlesummarytexts t ON t.OwnerHashcode = summary.Hashcode AND t.IsDeleted = 0");
                    sbfirst.AppendLine("LEFT JOIN supplies su ON su.ArticleHashcode = summary.Hashcode AND su.Deleted = 0");
                    sbfirst.AppendLine("LEFT JOIN person p ON p.Hashcode = su.SupplierHashcode AND p.Deleted = 0");
                    sbfirst.AppendLine("WHERE summary.IsDeleted = 0");
                    // Without text only the first branch runs, and a summary is limited only by
                    // IsDeleted and the shared conditions in sbat.
                    if (!string.IsNullOrEmpty(text))
                    {
                        sbfirst.Append("AND (");
                        // @name is the text wrapped in percent signs, so any field containing it
                        // matches. Percent or underscore characters in the text act as LIKE
                        // wildcards.
                        sbfirst.AppendLine("t.Name LIKE @name OR summary.Barcode LIKE @name OR summary.Addition LIKE @name OR summary.Addition2 LIKE @name OR summary.Addition3 LIKE @name OR summary.Details LIKE @name OR t.Info LIKE @name OR t.Info2 LIKE @name OR t.Info3 LIKE @name ");
                        sbfirst.AppendLine("OR summary.Manufacturer LIKE @name OR summary.ManufacturerName LIKE @name OR t.ShortName LIKE @name");
                        sbfirst.AppendLine("OR a.SerialNumber LIKE @name OR a.ArticleNumber LIKE @name OR sc.Code LIKE @name");
                        sbfirst.AppendLine("OR s.SerialNumber LIKE @name OR s.Comment LIKE @name");
                        sbfirst.AppendLine("OR su.ExternalArticleNumber LIKE @name OR su.ExternalName LIKE @name");
                        sbfirst.AppendLine("OR p.Company LIKE @name OR p.Firstname LIKE @name OR p.Lastname LIKE @name");
                        sbfirst.AppendLine(")");

                        // Search article by property values
                        sbsecond.AppendLine("SELECT summary.Hashcode");
                        sbsecond.AppendLine("FROM sys_propertyvalues pv");
                        sbsecond.AppendLine("LEFT JOIN articlesummaries summary ON summary.Hashcode = pv.OwnerHashcode AND summary.IsDeleted = 0");
                        sbsecond.AppendLine("WHERE pv.Deleted = 0");
                        // Property values whose owner is not a live article summary are excluded,
                        // since the left join leaves summary.Hashcode null for them.
                        sbsecond.AppendLine("AND ( summary.Hashcode IS NOT NULL )");
                        // @num is added only when the text parses as a decimal; numeric property
                        // values equal to it then match too.
                        sbsecond.AppendLine("AND ( pv.ValueText LIKE @name OR ( @num IS NOT NULL AND ( pv.ValueDecimal = @num OR pv.ValueInteger = @num ) ) )");

                        // Client override names and barcodes are searched only when a current
                        // client with a non-empty hashcode exists.
                        var clientHashcode = dataCollection.CurrentClient?.Hashcode;
                        if (!string.IsNullOrEmpty(clientHashcode))
                        {
                            sbthird.AppendLine("SELECT summary.Hashcode FROM articlesummaryclientoverrides o");
                            sbthird.AppendLine("INNER JOIN articleSummaries summary ON summary.Hashcode = o.ArticleSummaryHashcode");
                            sbthird.AppendLine("WHERE summary.IsDeleted = 0 AND o.IsDeleted = 0");
                            sbthird.AppendLine("AND o.ClientHashcode = @clientHashcode AND ( o.Name LIKE @name OR o.Barcode LIKE @name )");

                            command.Parameters.Add(dataCollection.Client.CreateParameter("@clientHashcode", clientHashcode));
                        }

                        command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                        decimal num;
                        // TryParse uses the current culture, so the accepted decimal separator
                        // follows it. Example: text 12 adds @num = 12 and matches ValueInteger 12.
                        if (decimal.TryParse(text, out num))
                        {
                            command.Parameters.Add(dataCollection.Client.CreateParameter("@num", num));
                        }
                    }

                    // This command is used by all select clauses of the union query.
                    if (articleGroup != null)
                    {
                        // The article group and all its children are matched, and each hashcode
                        // gets its own parameter.
                        sbat.Append("AND summary.ArticleGroupHashcode IN (");

                        List<BaseArticleGroup> groups = BaseArticleGroupController.GetAllChildrenOfGroup(articleGroup);
                        groups.Add(articleGroup);
                        List<string> hashcodes = new List<string>();

                        // Every entry, including each child, is cast to ArticleGroup in this loop.
                        foreach (ArticleGroup g in groups)
                        {
                            // Parameter names follow the list size (@articleGroup0, @articleGroup1
                            // and so on), so they stay unique.
                            string parameterName = "@articleGroup" + hashcodes.Count;
                            hashcodes.Add(parameterName);
                            command.Parameters.Add(dataCollection.Client.CreateParameter(parameterName, g.Hashcode));
                        }

                        sbat.Append(string.Join(",", hashcodes));
                        sbat.AppendLine(")");
                    }

                    // This clause is added to all select clauses of the union query.
                    if (availabilityGroups != null && availabilityGroups.Count > 0)
                    {
                        // Availability groups are matched through the link table. A summary passes
                        // when it is linked to any given group or to any of its children.
                        sbat.Append("AND summary.Hashcode IN ( SELECT ArticleSummaryHashcode FROM articleavailabilitygroups WHERE IsDeleted = 0 AND AvailabilityGroupHashcode IN(");

                        List<BaseArticleGroup> groups = new List<BaseArticleGroup>();
                        foreach (AvailabilityGroup g in availabilityGroups)
                        {
                            groups.AddRange(BaseArticleGroupController.GetAllChildrenOfGroup(g));
                        }
                        groups.AddRange(availabilityGroups);
                        List<string> hashcodes = new List<string>();

                        // Each entry is cast to AvailabilityGroup. Example: one group with two
                        // children yields @availabilityGroup0 and @availabilityGroup1 for the
                        // children and @availabilityGroup2 for the group itself.
                        foreach (AvailabilityGroup g in groups)
                        {
                            string parameterName = "@availabilityGroup" + hashcodes.Count;
                            hashcodes.Add(parameterName);
                            command.Parameters.Add(dataCollection.Client.CreateParameter(parameterName, g.Hashcode));
                        }

                        sbat.Append(string.Join(",", hashcodes));
                        sbat.AppendLine(") )");
                    }

                    if (trade != null)
                    {
                        sbat.AppendLine("AND summary.TradeHashcode = @tradeHashcode");
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@tradeHashcode", trade.Hashcode));
                    }

                    // As in the fast path, Undefined in the list means all types. The numeric
                    // values are written straight into the SQL text rather than passed as
                    // parameters.
                    if (articleTypes != null && articleTypes.Count > 0 && !articleTypes.Contains(ArticleType.Undefined))
                    {
                        sbat.Append("AND summary.ArticleType IN (");
                        sbat.Append(string.Join(", ", articleTypes.Select(t => t.NumericValue)));
                        sbat.AppendLine(")");
                    }

                    if (articleVariation != null)
                    {
                        sbat.AppendLine("AND summary.ArticleVariation = @articleVariation");
                        command.Parameters.Add(dataCollection.Client.CreateParameter("@articleVariation", articleVariation.NumericValue));
                    }

                    // only show unchecked
                    if (hideChecked)
                    {
                        // Checked articles are excluded only when hideChecked is set; otherwise
                        // both states pass.
                        sbat.AppendLine("AND summary.IsChecked = 0");
                    }

                    // Build the entire command
                    sbfirst.AppendLine(sbat.ToString());
                    // Every branch uses the alias summary for its article table, so the same
                    // condition text applies to each of them.
                    sbsecond.AppendLine(sbat.ToString());
                    if (sbthird.Length > 0)
                    {
                        sbthird.AppendLine(sbat.ToString());
                    }

                    sb1st.AppendLine(sbfirst.ToString());

                    // The property and override branches are added only when a text is given,
                    // since without @name they have no search condition.
                    if (!string.IsNullOrEmpty(text))
                    {
                        sb1st.AppendLine("UNION");
                        sb1st.AppendLine(sbsecond.ToString());
                        if (sbthird.Length > 0)
                        {
                            sb1st.AppendLine("UNION");
                            sb1st.AppendLine(sbthird.ToString());
                        }
                    }

                    sb1st.AppendLine(") AS tbl");

                    // LIMIT cuts the distinct hashcodes before any sorting, which happens later in
                    // memory, so which rows are kept is left to the database.
                    if (limit > 0)
                    {
                        sb1st.AppendLine("LIMIT " + limit.ToString());
                    }

                    command.CommandText = sb1st.ToString();

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Hashcodes are collected in a set, so repeats are stored once.
                            hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                        }
                    }
                });

                // Get Article Summaries from dictionary by hash codes
                List<ArticleSummary> articleSummariesResult = dataCollection.ArticleSummaries[hashcodesResult].ToList();
                // Summaries that pass the availability step are collected here and later sorted by
                // AvailabilityGroupsColumn, then CommonName.
                List<ArticleSummary> filteredArticleSummariesResult = new List<ArticleSummary>();
                List<ArticleInstance> availableArticles = new List<ArticleInstance>();

                // Availability is checked only when working days are given; without them
                // availableStatus has no effect.
                if (workingDays != null && workingDays.Count > 0)
                {
                    // Calculate the amount article in reservations
                    DisposalController.CalculateSummaryReservationsMaxValue(dataCollection.Configuration, dataCollection.Client, articleSummariesResult, workingDays, "");

                    // Search only available articles from the filtered results.
                    if (availableStatus == null || availableStatus.Value == "AVAILABLE")
                    {
                        foreach (ArticleSummary summary in articleSummariesResult)
                        {
                            // AVAILABLE, or no status, keeps a summary that has at least one
                            // instance free on the working days.
                            availableArticles = DisposalController.GetAvailableArticles(dataCollection.Configuration, dataCollection.Client, summary.ArticleInstances, workingDays, BookedSearchStatus.Both, null);

                            if (availableArticles.Count > 0)
                            {
                                filteredArticleSummariesResult.Add(summary);
                            }
                        }
                    }
                    else if (availableStatus != null && availableStatus.Value == "NOT_AVAILABLE")
                    {
                        foreach (ArticleSummary summary in articleSummariesResult)
                        {
                            availableArticles = DisposalController.GetAvailableArticles(dataCollection.Configuration, dataCollection.Client, summary.ArticleInstances, workingDays, BookedSearchStatus.Both, null);

                            // NOT_AVAILABLE keeps a summary with at least one instance outside the
                            // available list. Example: three instances with two available put the
                            // summary in both the AVAILABLE and the NOT_AVAILABLE result.
                            if (summary.ArticleInstances.Where(a => !availableArticles.Contains(a)).ToList().Count > 0)
                            {
                                filteredArticleSummariesResult.Add(summary);
                            }
                        }
                    }
                    else
                    {
                        // Any other status value keeps every summary, after the reservation values
                        // have been calculated.
                        filteredArticleSummariesResult.AddRange(articleSummariesResult);
                    }
                }
                else
                {
                    filteredArticleSummariesResult.AddRange(articleSummariesResult);
                }

                // Order the articles
                filtered = filteredArticleSummariesResult.OrderBy(ah => ah.AvailabilityGroupsColumn).ThenBy(a => a.CommonName).ToList();
            }

            // Runs on both the fast path and the query path.
            RemoveArticlesToHide(ref filtered);

            return filtered;
        }

        /// <summary>
        /// Removes, in place, summaries marked IsNotVisible whose Name equals
        /// Configuration.ABSENCE_ARTICLE_NAME. Null entries and a null list are left as they are.
        /// </summary>
        private static void RemoveArticlesToHide(ref List<ArticleSummary> summaries)
        {
            if (summaries != null)
            {
                summaries.RemoveAll(s => s != null && s.IsNotVisible && s.Name == Configuration.ABSENCE_ARTICLE_NAME);
            }
        }

        #endregion Private Methods
    }
}
