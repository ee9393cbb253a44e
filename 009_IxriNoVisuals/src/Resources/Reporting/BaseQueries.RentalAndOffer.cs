/*
 * Builds two report definitions, one over rentals and one over offers, each as a ReportQuery
 * holding a SQL template, a list of output fields and a list of user-editable filters. Both
 * templates embed the current translation collection's hashcode as a quoted literal after passing
 * it through EscapeSqlText, so the joined article summary texts come only from that collection.
 * Each template leaves {0} where the SELECT list goes and {1} directly after its last WHERE
 * condition, so text placed there must start with its own connector such as AND. Each call returns
 * a new ReportQuery.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using System.Collections.Generic;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {


        /// <summary>
        /// Prepare the project rental query
        /// </summary>
        public static ReportQuery PrepareRentalQuery()
        {
            ReportQuery q = new ReportQuery();


            #region main query
            q.TranslationCode = "ReportQueryNameRental";
            // The WHERE clause tests Deleted flags on left-joined tables, and NULL never equals 0,
            // so article instances with no position article, position or process drop out as if
            // those joins were inner. The GROUP BY collapses the result to one row per article
            // summary, which is why the numeric fields below are wrapped in SUM.
            q.Query = @"SELECT {0}
                          FROM articleinstances art
                          LEFT JOIN positionarticles posart ON art.Hashcode = posart.ArticleHashcode
                          INNER JOIN articlesummaries asum ON asum.Hashcode = art.SummaryHashcode
                          LEFT JOIN articlesummarytexts atext
                          ON asum.Hashcode = atext.OwnerHashcode AND atext.TranslationCollectionHashcode = '" + EscapeSqlText(DataCollection.CurrentInstance.Configuration.TranslationCollection.Hashcode) + @"'
                          LEFT JOIN positions pos ON posart.PositionHashcode = pos.Hashcode
                          LEFT JOIN processes pr ON pr.Hashcode=pos.ProcessHashcode
                          LEFT JOIN process_agentcopies pacopy ON pr.AgentCopyHashcode = pacopy.Hashcode
                          LEFT JOIN articledeliverystatushelper adsh ON (art.Hashcode=adsh.ArticleHashcode AND pr.Hashcode=adsh.ProcessHashcode)
                          WHERE  (asum.ArticleType = 1 OR asum.ArticleType = 3 OR asum.ArticleType = 4)
                          AND pos.Deleted = 0
                          AND posart.Deleted = 0
                          AND pr.Deleted = 0 AND pr.IsCancelled = 0 {1} GROUP BY art.SummaryHashcode";
            q.IsSqLiteCompatible = true;
            #endregion

            #region report fields

            // The date fields show pr.DateCreated, while the date filters below test pr.Date, so
            // the filters and the displayed dates can refer to different columns. Unlike the offer
            // query's date field, this one sets no GroupNameMethod.
            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldDate",
                ResultConverter = new DateResultConverter(),
                Query = "pr.DateCreated",
                ComposeMethod = ReportField.ComposeStringConcat,
                GroupingMethod = ReportField.GroupingDate,
                Format = DataCollection.Configuration.DateFormat.ShortDateFormat

            });

            // Same column as the field above, but formatted as two-digit month, a dot and
            // four-digit year, with FillMonth set, so rows fall into month buckets rather than
            // single days.
            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldDateByMonth",
                ResultConverter = new DateResultConverter(),
                Query = "pr.DateCreated",
                ComposeMethod = ReportField.ComposeStringConcat,
                GroupingMethod = ReportField.GroupingDate,
                GroupNameMethod = ReportField.GroupNameDate,
                FillMethod = ReportField.FillMonth,
                Format = "MM.yyyy"

            });

            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldArticleSummary",
                Query = "atext.Name",
                ComposeMethod = ReportField.ComposeStringConcat
            });

            // The query returns only the raw pacopy.SourceHashcode; UserAgentResultConverter,
            // built with DataCollection, produces the displayed value from it.
            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldUser",
                ResultConverter = new UserAgentResultConverter(DataCollection),
                Query = "pacopy.SourceHashcode",
                ComposeMethod = ReportField.ComposeStringConcat
            });

            // Like the quantity fields, this column is wrapped in SUM. Under the GROUP BY it
            // yields the total per article summary group.
            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldChargedAmount",
                Query = "SUM(pos.ChargedAmount)",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N0",
                IsNumeric = true
            });

            // Returns the process hashcode; ProcessResultConverter turns it into what the report
            // shows.
            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldProcess",
                ResultConverter = new ProcessResultConverter(DataCollection),
                Query = "pr.Hashcode",
                ComposeMethod = ReportField.ComposeStringConcat
            });

            // adsh is joined on both the article and the process, so only helper rows for that
            // pair are summed. If no helper row matches anywhere in a group, SQL SUM over only
            // NULLs gives NULL rather than 0.
            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldBilledQuantity",
                Query = "SUM(adsh.BilledQuantity)",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N0",
                IsNumeric = true
            });
            // Same join and grouping as the billed quantity above, but it totals the delivered
            // column instead. "N0" renders with group separators and no decimals, so 1234.5 shows
            // as 1,235 in an English culture.
            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldDeliveredQuantity",
                Query = "SUM(adsh.DeliveredQuantity)",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N0",
                IsNumeric = true
            });


            #endregion

            #region report filters
            // The two placeholders take start and end years. Values Y and Y+1 give pr.Date >=
            // 'Y-01-01 00:00:00' AND pr.Date < 'Y+1-01-01 00:00:00', which covers exactly calendar
            // year Y because the upper bound is exclusive.
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameYear",
                Query = "( pr.Date >= '{0}-01-01 00:00:00' AND pr.Date < '{1}-01-01 00:00:00' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportYearFilterUserControl(DataCollection)
            });

            // This is a half-open range: a row dated exactly on the {1} value is excluded, and the
            // {0} value is included.
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameDate",
                Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateFilterUserControl(DataCollection)
            });

            // The supplier comes from the article instance, not from the process, so one process
            // can contribute some of its articles and not others.
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameSupplier",
                Query = "( art.SupplierHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportSupplierFilterUserControl(DataCollection)
            });

            // SummaryHashcode carries no table alias here, unlike the other filter columns.
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameArticleSummary",
                Query = "( SummaryHashcode = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportArticleSummaryFilterUserControl(DataCollection)
            });

            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameUser",
                Query = "( pacopy.SourceHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportUserFilterUserControl(DataCollection)
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameAssignment",
                Query = "( pr.AssignmentHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportAssignmentFilterUserControl(DataCollection)
            });
            // The SQL clause is the same as the date filter's; only the translation code and the
            // user control that supplies the two bounds differ.
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameSpecialDate",
                Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportSpecialDateFilterUserControl(DataCollection)
            });


            #endregion
            // Filters are added with IsEnabled already true; the order of the ReportFields and
            // ReportFilter lists is the order in which they were added.
            return q;
        }


        /// <summary>
        /// Prepare the offer query
        /// </summary>
        public static ReportQuery PrepareOfferQuery()
        {
            ReportQuery q = new ReportQuery();


            #region main query
            q.TranslationCode = "ReportQueryNameOffers";
            // This query has no GROUP BY, so each result row is one article instance on one
            // position of one process. Besides the process variation check, it also requires
            // art.IsDeleted = 0, which the rental query does not test. As in the rental query, the
            // Deleted checks on left-joined tables drop rows where those joins found nothing.
            q.Query = @"SELECT {0}
                                   FROM articleinstances art
                          INNER JOIN articlesummaries asum ON asum.Hashcode = art.SummaryHashcode
                          LEFT JOIN articlesummarytexts atext
                          ON asum.Hashcode = atext.OwnerHashcode AND atext.TranslationCollectionHashcode = '" + EscapeSqlText(DataCollection.CurrentInstance.Configuration.TranslationCollection.Hashcode) + @"'
                          LEFT JOIN positionarticles posart ON art.Hashcode = posart.ArticleHashcode
                          LEFT JOIN positions pos ON posart.PositionHashcode = pos.Hashcode
                          LEFT JOIN processes pr ON pr.Hashcode=pos.ProcessHashcode
                          LEFT JOIN process_agentcopies pacopy ON pr.AgentCopyHashcode = pacopy.Hashcode
                          WHERE pr.ProcessVariation = 1
                          AND pr.Deleted = 0 AND pr.IsCancelled = 0 
                          AND pos.Deleted = 0
                          AND posart.Deleted = 0
                          AND art.IsDeleted = 0 {1}";
            q.IsSqLiteCompatible = true;
            #endregion

            #region report fields

            // Unlike the rental date fields, both date fields here read pr.Date, the same column
            // the date filters test, so displayed dates and filtered dates agree.
            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldDate",
                ResultConverter = new DateResultConverter(),
                Query = "pr.Date",
                ComposeMethod = ReportField.ComposeStringConcat,
                GroupingMethod = ReportField.GroupingDate,
                GroupNameMethod = ReportField.GroupNameDate,
                Format = DataCollection.Configuration.DateFormat.ShortDateFormat

            });

            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldDateByMonth",
                ResultConverter = new DateResultConverter(),
                Query = "pr.Date",
                ComposeMethod = ReportField.ComposeStringConcat,
                GroupingMethod = ReportField.GroupingDate,
                GroupNameMethod = ReportField.GroupNameDate,
                FillMethod = ReportField.FillMonth,
                Format = "MM.yyyy"

            });

            // The SQL supplies only a NULL column aliased Article, so no table data reaches this
            // field through the query; ComposeTakeFirst is the method set to combine its values.
            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldArticlesAll",
                Query = "NULL as Article",
                ComposeMethod = ReportField.ComposeTakeFirst
            });

            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldArticleSummary",
                Query = "atext.Name",
                ComposeMethod = ReportField.ComposeStringConcat
            });

            // Differs from the rental query's user field: values are composed with ComposeTakeAll
            // and grouped with GroupingStandard instead of being string-concatenated.
            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldUser",
                ResultConverter = new UserAgentResultConverter(DataCollection),
                Query = "pacopy.SourceHashcode",
                ComposeMethod = ReportField.ComposeTakeAll,
                GroupingMethod = ReportField.GroupingStandard
            });

            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldProcess",
                ResultConverter = new ProcessResultConverter(DataCollection),
                Query = "pr.Hashcode",
                ComposeMethod = ReportField.ComposeStringConcat
            });

            // Not wrapped in SUM, because without a GROUP BY each row already carries its own
            // position amount; ComposeSum is the method set to combine these row values.
            q.ReportFields.Add(new ReportField
            {
                TranslationCode = "ReportFieldOfferings",
                Query = "pos.ChargedAmount",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N0",
                IsNumeric = true
            });


            #endregion

            #region report filters
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameYear",
                Query = "( pr.Date >= '{0}-01-01 00:00:00' AND pr.Date < '{1}-01-01 00:00:00' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportYearFilterUserControl(DataCollection)
            });

            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameDate",
                Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateFilterUserControl(DataCollection)
            });

            // Filters on the process's customer; the rental query offers a supplier filter
            // instead.
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameCustomer",
                Query = "( pr.CustomerHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCustomerFilterUserControl(DataCollection)
            });

            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameUser",
                Query = "( pacopy.SourceHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportUserFilterUserControl(DataCollection)
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameAssignment",
                Query = "( pr.AssignmentHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportAssignmentFilterUserControl(DataCollection)
            });
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameSpecialDate",
                Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportSpecialDateFilterUserControl(DataCollection)
            });

            // The article type value is compared as a quoted text literal.
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "ReportFilterNameArticleType",
                Query = "( asum.ArticleType = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportArticleTypeFilterUserControl(DataCollection)
            });

            // {0} sits inside IN() without quotes, so whatever fills it must already be a
            // comma-separated list of quoted literals. An empty value would leave IN(), which SQL
            // does not accept. The control is built with null as its second argument.
            q.ReportFilter.Add(new ReportFilter
            {
                TranslationCode = "FormArticleGroup",
                Query = "( asum.ArticleGroupHashcode IN({0}) )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportArticleGroupFilterUserControl(DataCollection, null)
            });



            #endregion
            return q;
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL text literal
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            // Doubles every single quote so the value cannot end the surrounding literal early:
            // a'b becomes a''b. A null value yields null.
            return value?.ToString().Replace("'", "''");
        }
    }
}
