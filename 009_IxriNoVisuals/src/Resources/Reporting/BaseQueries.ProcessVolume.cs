/*
 * Builds the process-volume report definition. Its SQL template reads processes left-joined to
 * their agent copies and keeps only rows that are neither deleted nor cancelled. It then attaches
 * output columns and user-editable filters. Each field pairs a SQL expression with settings for
 * how values are composed, grouped, converted and formatted. Each filter pairs a condition
 * template with a control from DataCollection that supplies its placeholder values. Every call
 * builds a new query with new converters and controls.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Controller.Reporting;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        // ── Process Volume ────────────────────────────────────────────────
        public static ReportQuery PrepareProcessVolumeQuery()
        {
            // {0} sits where the SELECT column list goes and {1} follows complete WHERE
            // conditions, so any text placed at {1} must begin with a connector such as AND. The
            // LEFT JOIN keeps processes with no matching agent copy row, with pacopy columns NULL.
            ReportQuery pvQuery = new ReportQuery()
            {
                TranslationCode = "ReportQueryNameProcessVolume",
                Query = @"SELECT {0}
                FROM processes pr
                LEFT JOIN process_agentcopies pacopy ON pr.AgentCopyHashcode = pacopy.Hashcode
                WHERE pr.Deleted = 0 AND pr.IsCancelled = 0 {1}",
                IsSqLiteCompatible = true
            };

            // Both date fields read pr.Date. This one groups by the configured short date format.
            pvQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldDate",
                ResultConverter = new DateResultConverter(),
                Query = "pr.Date",
                ComposeMethod = ReportField.ComposeStringConcat,
                GroupingMethod = ReportField.GroupingDate,
                GroupNameMethod = ReportField.GroupNameDate,
                Format = DataCollection.Configuration.DateFormat.ShortDateFormat
            });

            // Same column as the date field above, but formatted "MM.yyyy" and given FillMonth.
            pvQuery.ReportFields.Add(new ReportField()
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

            // The expression is the literal NULL, so every row holds the same empty Article value,
            // and ComposeTakeFirst keeps one of them.
            pvQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldArticlesAll",
                Query = "NULL as Article",
                ComposeMethod = ReportField.ComposeTakeFirst,
            });

            // Because of the LEFT JOIN, processes without an agent copy yield NULL here.
            pvQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldUser",
                ResultConverter = new UserAgentResultConverter(DataCollection),
                Query = "pacopy.SourceHashcode",
                ComposeMethod = ReportField.ComposeTakeAll,
                GroupingMethod = ReportField.GroupingStandard
            });

            // Converted by ProcessResultConverter.
            pvQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldProcess",
                ResultConverter = new ProcessResultConverter(DataCollection),
                Query = "pr.Hashcode",
                ComposeMethod = ReportField.ComposeStringConcat
            });

            // "N2" prints two decimals with group separators, e.g. 1234.5 becomes "1,234.50" under
            // an en-US culture. ComposeSum adds the values.
            pvQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldTotal",
                Query = "pr.TotalPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2",
                IsNumeric = true
            });

            // Customer column, converted by CustomerResultConverter.
            pvQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldCustomer",
                ResultConverter = new CustomerResultConverter(DataCollection),
                Query = "pr.CustomerHashcode",
                ComposeMethod = ReportField.ComposeTakeAll,
                GroupingMethod = ReportField.GroupingStandard
            });

            // Aliased as TotalNetPrecalculated and summed like the total above.
            pvQuery.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldTotalNet",
                Query = "(pr.SubtotalDiscountedPrecalculated) as TotalNetPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2",
                IsNumeric = true
            });

            // Half-open year range: with 2023 and 2024 filled in, rows from 2023-01-01 00:00:00 up
            // to but not including 2024-01-01 00:00:00 match, which is the whole of 2023.
            pvQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameYear",
                Query = "( pr.Date >= '{0}-01-01 00:00:00' AND pr.Date < '{1}-01-01 00:00:00' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportYearFilterUserControl(DataCollection)
            });
            // Lower bound inclusive, upper bound exclusive, so a row exactly at {1} is left out.
            pvQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameDate",
                Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateFilterUserControl(DataCollection)
            });
            // The placeholder sits inside single quotes, so the value is compared as a text
            // literal.
            pvQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameCustomer",
                Query = "( pr.CustomerHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCustomerFilterUserControl(DataCollection)
            });
            // Rows whose pacopy.SourceHashcode is NULL never match, because an = comparison with
            // NULL is not true.
            pvQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameUser",
                Query = "( pacopy.SourceHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportUserFilterUserControl(DataCollection)
            });
            // Matches a single assignment hashcode, compared as text.
            pvQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameAssignment",
                Query = "( pr.AssignmentHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportAssignmentFilterUserControl(DataCollection)
            });
            // Uses the same half-open date condition as the date filter. Only its modifier control
            // differs.
            pvQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameSpecialDate",
                Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportSpecialDateFilterUserControl(DataCollection)
            });
            // Compares the process variation with the quoted value.
            pvQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameProcessVariation",
                Query = "( pr.ProcessVariation = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportProcessVariationFilterUserControl(DataCollection)
            });
            // Compares the process type with the quoted value.
            pvQuery.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameProcessType",
                Query = "( pr.ProcessType = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportProcessTypeFilterUserControl(DataCollection)
            });
            // The caller owns the new query with all its fields and filters.
            return pvQuery;
        }
    }
}
