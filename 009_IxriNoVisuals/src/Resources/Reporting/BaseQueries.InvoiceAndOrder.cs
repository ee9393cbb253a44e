using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.Visuals.Resources.Reporting
{
    /// <summary>
    /// A class containing pre-defined reports
    /// </summary>
    public partial class BaseQueries
    {
        /// <summary>
        /// A report query for simple invoice lists
        /// </summary>
        public static ReportQuery PrepareInvoiceQuery()
        {
            // The field and filter lists below define what the report offers. Each field's Query
            // becomes one select expression in {0}, and each filter's Query is a condition whose
            // own {0} and {1} are filled by its Modifier control.
            ReportQuery result = new ReportQuery();
            // This translation code is the key for the report's display name; it must exist in the
            // translations to show a readable title.
            result.TranslationCode = "ReportQueryNameInvoices";
            // The {0} placeholder receives the select list built from the report fields, and {1}
            // receives the text of the enabled filters. That filter text is appended right after
            // the fixed conditions, so it has to fit after "pr.IsCancelled = 0". The LEFT JOIN
            // keeps processes that have no matching agent copy; for those rows
            // pacopy.SourceHashcode is NULL, so the user field and the user filter see no value.
            result.Query = @"SELECT {0}
                          FROM processes pr
                          LEFT JOIN process_agentcopies pacopy ON pr.AgentCopyHashcode = pacopy.Hashcode
                          WHERE (pr.ProcessVariation = 3 OR pr.ProcessVariation = 8)
                          AND pr.Deleted = 0 AND pr.IsCancelled = 0 {1}";
            // Marks the query as runnable on SQLite, so the SQL text and every field and filter
            // fragment added below must stay within syntax that SQLite accepts, including the
            // quoted date comparisons.
            result.IsSqLiteCompatible = true;

            // Date field, grouped by day
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldDate",
                    ResultConverter = new DateResultConverter(), // To convert query result to a date type
                    Query = "pr.Date",
                    ComposeMethod = ReportField.ComposeStringConcat,
                    GroupingMethod = ReportField.GroupingDate, // Group results by day
                    GroupNameMethod = ReportField.GroupNameDate,
                    Format = DataCollection.Configuration.DateFormat.ShortDateFormat // Format code for grouped day results
                }
            );

            // Date field, grouped by month
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldDateByMonth",
                    ResultConverter = new DateResultConverter(), // To convert query result to a date type
                    Query = "pr.Date",
                    ComposeMethod = ReportField.ComposeStringConcat,
                    GroupingMethod = ReportField.GroupingDate, // Group results by day
                    GroupNameMethod = ReportField.GroupNameDate,
                    FillMethod = ReportField.FillMonth, // Fill empty months
                    Format = "MM.yyyy" // Format code for grouped month results
                }
            );

            // Article field, so all articles will be in one row
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldArticlesAll",
                    Query = "NULL as Article",
                    ComposeMethod = ReportField.ComposeTakeFirst
                }
            );

            // User field
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldUser",
                    ResultConverter = new UserAgentResultConverter(DataCollection), // To convert query result to a user name
                    Query = "pacopy.SourceHashcode",
                    ComposeMethod = ReportField.ComposeTakeAll,
                    GroupingMethod = ReportField.GroupingStandard // Groups rows depending on the result
                }
            );

            // Process field
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldProcess",
                    ResultConverter = new ProcessResultConverter(DataCollection), // To convert query result to a process display string
                    Query = "pr.Hashcode",
                    ComposeMethod = ReportField.ComposeStringConcat // Compose multiple results to one row
                }
            );

            // Total field
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldTotal",
                    Query = "pr.TotalPrecalculated",
                    ComposeMethod = ReportField.ComposeSum,
                    Format = "N2",
                    IsNumeric = true
                }
            );

            // Customer field
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldCustomer",
                    ResultConverter = new CustomerResultConverter(DataCollection), // To convert query result to a customer name
                    Query = "pr.CustomerHashcode",
                    ComposeMethod = ReportField.ComposeTakeAll,
                    GroupingMethod = ReportField.GroupingStandard // Group results depending on the result
                }
            );

            // TotalNet field
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldTotalNet",
                    Query = "(pr.SubtotalDiscountedPrecalculated) as TotalNetPrecalculated",
                    ComposeMethod = ReportField.ComposeSum,
                    Format = "N2",
                    IsNumeric = true
                }
            );

            // Year Selection filter
            result.ReportFilter.Add(
                new ReportFilter()
                {
                    TranslationCode = "ReportFilterNameYear",
                    Query = "( pr.Date >= '{0}-01-01 00:00:00' AND pr.Date < '{1}-01-01 00:00:00' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportYearFilterUserControl(DataCollection)
                }
            );

            // Day Selection filter
            result.ReportFilter.Add(
                new ReportFilter()
                {
                    TranslationCode = "ReportFilterNameDate",
                    Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportDateFilterUserControl(DataCollection)
                }
            );

            // Customer Selection filter
            result.ReportFilter.Add(
                new ReportFilter()
                {
                    TranslationCode = "ReportFilterNameCustomer",
                    Query = "( pr.CustomerHashcode='{0}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportCustomerFilterUserControl(DataCollection)
                }
            );

            // User Selection filter
            result.ReportFilter.Add(
                new ReportFilter()
                {
                    TranslationCode = "ReportFilterNameUser",
                    Query = "( pacopy.SourceHashcode='{0}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportUserFilterUserControl(DataCollection)
                }
            );

            // Assignment Selection filter
            result.ReportFilter.Add(
                new ReportFilter()
                {
                    TranslationCode = "ReportFilterNameAssignment",
                    Query = "( pr.AssignmentHashcode='{0}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportAssignmentFilterUserControl(DataCollection)
                }
            );

            // Special Date filter
            result.ReportFilter.Add(
                new ReportFilter()
                {
                    TranslationCode = "ReportFilterNameSpecialDate",
                    Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportSpecialDateFilterUserControl(DataCollection)
                }
            );

            // The returned query is a new instance on every call, so callers may change its fields
            // and filters without affecting other reports.
            return result;
        }

        /// <summary>
        /// A report query for simple order lists
        /// </summary>
        public static ReportQuery PrepareOrderQuery()
        {
            // Built like the invoice report, but the customer hash column is shown and filtered as
            // a supplier. SupplierResultConverter and the supplier filter control read
            // pr.CustomerHashcode for this.
            ReportQuery result = new ReportQuery();
            // This translation code is the key for the order report's display name in the
            // translations.
            result.TranslationCode = "ReportQueryNameOrder";
            // Same layout as the invoice query, but it selects only ProcessVariation 10. Deleted
            // and cancelled processes are left out here too. The {0} and {1} placeholders take the
            // field select list and the filter text in the same way, and the LEFT JOIN again keeps
            // processes that have no agent copy.
            result.Query = @"SELECT {0}
                          FROM processes pr
                          LEFT JOIN process_agentcopies pacopy ON pr.AgentCopyHashcode = pacopy.Hashcode
                          WHERE pr.ProcessVariation = 10
                          AND pr.Deleted = 0 AND pr.IsCancelled = 0 {1}";
            // The SQL text and every fragment added below must stay SQLite compatible, because
            // this flag declares the query runnable there.
            result.IsSqLiteCompatible = true;

            // Date field, grouped by day
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldDate",
                    ResultConverter = new DateResultConverter(), // To convert query result to a date type
                    Query = "pr.Date",
                    ComposeMethod = ReportField.ComposeStringConcat,
                    GroupingMethod = ReportField.GroupingDate, // Group results by day
                    GroupNameMethod = ReportField.GroupNameDate,
                    Format = DataCollection.Configuration.DateFormat.ShortDateFormat // Format code for grouped day results
                }
            );

            // Date field, grouped by month
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldDateByMonth",
                    ResultConverter = new DateResultConverter(), // To convert query result to a date type
                    Query = "pr.Date",
                    ComposeMethod = ReportField.ComposeStringConcat,
                    GroupingMethod = ReportField.GroupingDate, // Group results by day
                    GroupNameMethod = ReportField.GroupNameDate,
                    FillMethod = ReportField.FillMonth, // Fill empty months
                    Format = "MM.yyyy" // Format code for grouped month results
                }
            );

            // Article field, so all articles will be in one row
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldArticlesAll",
                    Query = "NULL as Article",
                    ComposeMethod = ReportField.ComposeTakeFirst
                }
            );

            // User field
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldUser",
                    ResultConverter = new UserAgentResultConverter(DataCollection), // To convert query result to a user name
                    Query = "pacopy.SourceHashcode",
                    ComposeMethod = ReportField.ComposeTakeAll,
                    GroupingMethod = ReportField.GroupingStandard // Groups rows depending on the result
                }
            );

            // Process field
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldProcess",
                    ResultConverter = new ProcessResultConverter(DataCollection), // To convert query result to a process display string
                    Query = "pr.Hashcode",
                    ComposeMethod = ReportField.ComposeStringConcat // Compose multiple results to one row
                }
            );

            // Total field
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldTotal",
                    Query = "pr.TotalPrecalculated",
                    ComposeMethod = ReportField.ComposeSum,
                    Format = "N2",
                    IsNumeric = true
                }
            );

            // Supplier field
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldSupplier",
                    ResultConverter = new SupplierResultConverter(DataCollection), // To convert query result to a supplier name
                    Query = "pr.CustomerHashcode",
                    ComposeMethod = ReportField.ComposeTakeAll,
                    GroupingMethod = ReportField.GroupingStandard // Group results depending on the result
                }
            );

            // TotalNet field
            result.ReportFields.Add(
                new ReportField()
                {
                    TranslationCode = "ReportFieldTotalNet",
                    Query = "(pr.SubtotalDiscountedPrecalculated) as TotalNetPrecalculated",
                    ComposeMethod = ReportField.ComposeSum,
                    Format = "N2",
                    IsNumeric = true
                }
            );

            // Year Selection filter
            result.ReportFilter.Add(
                new ReportFilter()
                {
                    TranslationCode = "ReportFilterNameYear",
                    Query = "( pr.Date >= '{0}-01-01 00:00:00' AND pr.Date < '{1}-01-01 00:00:00' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportYearFilterUserControl(DataCollection)
                }
            );

            // Day Selection filter
            result.ReportFilter.Add(
                new ReportFilter()
                {
                    TranslationCode = "ReportFilterNameDate",
                    Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportDateFilterUserControl(DataCollection)
                }
            );

            // Supplier Selection filter
            result.ReportFilter.Add(
                new ReportFilter()
                {
                    TranslationCode = "ReportFilterNameSupplier",
                    Query = "( pr.CustomerHashcode='{0}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportSupplierFilterUserControl(DataCollection)
                }
            );

            // Assignment Selection filter
            result.ReportFilter.Add(
                new ReportFilter()
                {
                    TranslationCode = "ReportFilterNameAssignment",
                    Query = "( pr.AssignmentHashcode='{0}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportAssignmentFilterUserControl(DataCollection)
                }
            );

            // Special Date filter
            result.ReportFilter.Add(
                new ReportFilter()
                {
                    TranslationCode = "ReportFilterNameSpecialDate",
                    Query = "( pr.Date >= '{0}' AND pr.Date < '{1}' )",
                    IsEnabled = true,
                    UserEditable = true,
                    Modifier = new ReportSpecialDateFilterUserControl(DataCollection)
                }
            );

            // The returned query is a new instance on every call, so changes to it stay local to
            // the caller.
            return result;
        }
    }
}
