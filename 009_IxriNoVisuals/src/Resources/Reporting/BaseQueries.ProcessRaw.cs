/*
 * Builds the raw process export report as a fresh ReportQuery: one SQL template over processes, a
 * list of output fields, and a list of optional filters. The template selects from processes and
 * left-joins the person and agent copies by hashcode, so processes without a matching copy still
 * appear, with nulls in the copy columns. Each ReportField pairs a column expression with an
 * optional converter, a format and a compose method. Each ReportFilter pairs a parameterised WHERE
 * fragment with a user control that edits its values.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Reporting;

///
///Important note: After data obfuscation all numbers are formatted based on invariant culture. Therefore the format "N2" is used everywhere.
///

namespace IxriNo.Visuals.Resources.Reporting
{
    public partial class BaseQueries
    {
        /// <summary>
        /// A new ReportQuery and new field, filter and control objects are created on each call, so
        /// a caller can change the result without affecting later calls.
        /// </summary>
        public static ReportQuery PrepareProcessRawQuery()
        {
            // {0} and {1} are composite-format slots in the SQL. Text placed at {1} follows the
            // fixed conditions directly, so it has to start with its own connective such as AND.
            // The fixed conditions drop deleted and cancelled processes before any filter applies.
            ReportQuery Query = new ReportQuery() {
                TranslationCode = "ReportQueryNameProcessExport",
                Query = @"SELECT {0}
                FROM processes pr
                LEFT JOIN process_personcopies ppcopy ON pr.PersonCopyHashcode = ppcopy.Hashcode
                LEFT JOIN process_agentcopies pacopy ON pr.AgentCopyHashcode = pacopy.Hashcode
                WHERE pr.Deleted = 0 AND pr.IsCancelled = 0 {1}",
                ShowRawData = true,
                IsSqLiteCompatible = true
            };

            // Process date: DateResultConverter handles the value, date grouping methods bucket
            // it, and the configured short date format displays it.
            Query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridDate",
                ResultConverter = new DateResultConverter(),
                Query = "pr.Date",
                GroupingMethod = ReportField.GroupingDate,
                GroupNameMethod = ReportField.GroupNameDate,
                Format = DataCollection.Configuration.DateFormat.ShortDateFormat,
                ComposeMethod = ReportField.ComposeStringConcat
            });
            // Reads the stored precalculated progress and passes it through
            // ProcessProgressResultConverter rather than computing progress in SQL.
            Query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridProgress",
                ResultConverter = new ProcessProgressResultConverter(),
                Query = "pr.ProgressPrecalculated",
                ComposeMethod = ReportField.ComposeStringConcat
            });
            Query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridIdentifier",
                Query = "pr.Identifier",
                ComposeMethod = ReportField.ComposeStringConcat,
            });
            // The project is selected as a hashcode, and ProjectResultConverter resolves it
            // against the current DataCollection instance.
            Query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridProject",
                ResultConverter = new ProjectResultConverter(DataCollection.CurrentInstance),
                Query = "pr.ProjectHashcode",
                ComposeMethod = ReportField.ComposeStringConcat
            });
            // Comes from the left-joined person copy, so it is null when the process has no
            // matching person copy.
            Query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridCompany",
                Query = "ppcopy.Company",
                ComposeMethod = ReportField.ComposeStringConcat
            });
            Query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridCommission",
                Query = "pr.EventName",
                ComposeMethod = ReportField.ComposeStringConcat
            });
            // The only field here that uses ComposeSum; all the others use ComposeStringConcat or
            // ComposeTakeFirst. "N2" gives two decimals with group separators, so a value of
            // 1234.5 displays as 1,234.50.
            Query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridTotalNet",
                Query = "SubtotalDiscountedPrecalculated",
                ComposeMethod = ReportField.ComposeSum,
                Format = "N2"
            });
            // First and last working day use NullableDateResultConverter, unlike Date and
            // DateCreated, because these columns may be null.
            Query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridFirstWorkingDay",
                ResultConverter = new NullableDateResultConverter(),
                Query = "pr.FirstWorkingDay",
                GroupingMethod = ReportField.GroupingDate,
                GroupNameMethod = ReportField.GroupNameDate,
                Format = DataCollection.Configuration.DateFormat.ShortDateFormat,
                ComposeMethod = ReportField.ComposeStringConcat
            });
            Query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridLastWorkingDay",
                ResultConverter = new NullableDateResultConverter(),
                Query = "pr.LastWorkingDay",
                GroupingMethod = ReportField.GroupingDate,
                GroupNameMethod = ReportField.GroupNameDate,
                Format = DataCollection.Configuration.DateFormat.ShortDateFormat,
                ComposeMethod = ReportField.ComposeStringConcat
            });
            Query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridCountry",
                Query = "ppcopy.CountryISOCode",
                ComposeMethod = ReportField.ComposeStringConcat
            });
            // Selects the agent copy's SourceHashcode, which is null when no agent copy joins. It
            // groups with GroupingStandard and composes with ComposeTakeFirst instead of the date
            // grouping and concatenation used elsewhere.
            Query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "ReportFieldUser",
                ResultConverter = new UserAgentResultConverter(DataCollection),
                Query = "pacopy.SourceHashcode",
                GroupingMethod = ReportField.GroupingStandard,
                ComposeMethod = ReportField.ComposeTakeFirst
            });
            Query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridDateCreated",
                ResultConverter = new DateResultConverter(),
                Query = "pr.DateCreated",
                GroupingMethod = ReportField.GroupingDate,
                GroupNameMethod = ReportField.GroupNameDate,
                Format = DataCollection.Configuration.DateFormat.ShortDateFormat,
                ComposeMethod = ReportField.ComposeStringConcat
            });
            // The assignment hashcode is resolved by RegionResultConverter; the matching filter
            // further down compares the same column.
            Query.ReportFields.Add(new ReportField()
            {
                TranslationCode = "GridAssignment",
                ResultConverter = new RegionResultConverter(DataCollection.CurrentInstance),
                Query = "pr.AssignmentHashcode",
                ComposeMethod = ReportField.ComposeStringConcat
            });


            // Half-open year range: with year Y in {0} and Y+1 in {1}, the range covers January 1
            // of Y up to, but not including, January 1 of Y+1. The bounds are text literals, so
            // the comparison relies on the stored date text sorting in date order.
            Query.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameYear",
                Query = "( pr.Date >= '{0}-01-01 00:00:00' AND pr.Date < '{1}-01-01 00:00:00' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportYearFilterUserControl(DataCollection)
            });
            // The end bound is exclusive, so a process dated exactly at {1} is left out.
            Query.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameDate",
                Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateFilterUserControl(DataCollection)
            });
            // Filters on pr.CustomerHashcode, a column that no report field selects.
            Query.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameCustomer",
                Query = "( pr.CustomerHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCustomerFilterUserControl(DataCollection)
            });
            // Matches the same agent copy column the user field shows. Processes without an agent
            // copy have a null there and never match.
            Query.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameUser",
                Query = "( pacopy.SourceHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportUserFilterUserControl(DataCollection)
            });
            Query.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameAssignment",
                Query = "( pr.AssignmentHashcode='{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportAssignmentFilterUserControl(DataCollection)
            });
            // Uses the same SQL as the date filter above but a different control, so the two
            // differ only in how their bounds are chosen.
            Query.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameSpecialDate",
                Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportSpecialDateFilterUserControl(DataCollection)
            });
            // Process variation and type are matched by exact equality on the text the control
            // supplies.
            Query.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameProcessVariation",
                Query = "( pr.ProcessVariation = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportProcessVariationFilterUserControl(DataCollection)
            });
            Query.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "ReportFilterNameProcessType",
                Query = "( pr.ProcessType = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportProcessTypeFilterUserControl(DataCollection)
            });

            // Formula filter
            Query.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "FormIdentifier",
                Query = "( pr.Identifier LIKE '%{0}%' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportTextFilterUserControl(DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormIdentifier"))
            });
            // Substring match through LIKE with wildcards on both sides. A % or _ inside the
            // entered text also acts as a wildcard.
            Query.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "FormCompany",
                Query = "( ppcopy.Company LIKE '%{0}%' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportTextFilterUserControl(DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormCompany"))
            });
            // Filters on pr.EventName, the same column the GridCommission field shows.
            Query.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "FormCommission",
                Query = "( pr.EventName LIKE '%{0}%' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportTextFilterUserControl(DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormCommission"))
            });
            // Unlike the text filters, this compares the project hashcode exactly, with the value
            // chosen through ReportProjectFilterUserControl.
            Query.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "FormProject",
                Query = "( pr.ProjectHashcode = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportProjectFilterUserControl(DataWarehouse.DataCollection.CurrentInstance)
            });
            // Exact match on the person copy's country code, so processes with no person copy
            // never match.
            Query.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "FormCountry",
                Query = "( ppcopy.CountryISOCode = '{0}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportCountryFilterUserControl(DataWarehouse.DataCollection.CurrentInstance)
            });
            // Applies the same half-open range as the date filter, but to the creation date
            // instead of the process date.
            Query.ReportFilter.Add(new ReportFilter()
            {
                TranslationCode = "FormDateCreated",
                Query = "( pr.DateCreated >= '{0}' AND pr.DateCreated < '{1}' )",
                IsEnabled = true,
                UserEditable = true,
                Modifier = new ReportDateFilterUserControl(DataCollection)
            });

            // Every filter is enabled and user editable, so all of them can be offered to the
            // user.
            return Query;
        }
    }
}
