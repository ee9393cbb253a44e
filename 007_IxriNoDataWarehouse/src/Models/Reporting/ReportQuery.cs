/*
 * Report definition that builds its SQL text from a composite format template in Query.
 * Placeholder {0} receives the field fragments, {1} the filter conditions and {2} the
 * user-variable fragments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Reporting
{
    public class ReportQuery : ReportQueryObject
    {
        public List<ReportField> ReportFields { get; set; }
        public List<ReportFilter> ReportFilter { get; set; }

        public bool IsSqLiteCompatible { get; set; }

        public ReportQuery()
        {
            ReportFields = new List<ReportField>();
            ReportFilter = new List<ReportFilter>();
        }

        /// <summary>
        /// Example: fields "a" and "b" with enabled filters "x=1" and "y=2" give {0}="a,b" and
        /// {1}=" AND x=1 AND y=2". The leading " AND " is added only when at least one filter
        /// remains. Disabled filters and filters with empty filtered text are dropped, and
        /// user-variable fragments are joined with no separator.
        /// </summary>
        public string GetFullQuery()
        {
            var queryFieldsString = string.Join(",", ReportFields.Select(rf => rf.Query).ToArray() );
            var queryFilterString = string.Join(" AND ",
                ReportFilter.Where(rf => rf.IsEnabled && !string.IsNullOrEmpty(rf.FilteredQuery))
                    .Select(rf => rf.FilteredQuery).ToArray());
            if (queryFilterString.Length > 0)
                queryFilterString = " AND " + queryFilterString;
            // get all UV Filters
            var queryUserVariableString = string.Join("",
                ReportFilter.Where(rf => rf.IsEnabled && !string.IsNullOrEmpty(rf.FilteredUserVariables))
                    .Select(rf => rf.FilteredUserVariables).ToArray());
            return String.Format(Query, queryFieldsString, queryFilterString, queryUserVariableString);
        }

        public bool UseCustomCode { get; set; }
        /// <summary>
        /// The base version returns the same input list unchanged.
        /// </summary>
        public virtual List<ReportDataRow> GetCustomData(List<ReportDataRow> input)
        {
            return input; //nicht überschrieben in abgeleiteter Klasse
        }
        public virtual List<string> CustomOutputColumns { get; set; }
    }
}
