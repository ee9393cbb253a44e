/*
 * Report filter whose query and user-variable fragments pass through an optional modifier before
 * use. When there is no modifier, or the fragment is null, the raw fragment is returned.
 */
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.Reporting
{
    public class ReportFilter : ReportQueryObject
    {
        public bool UserEditable { get; set; }
        public IReportFilterModifier Modifier { get; set; }

        /// <summary>
        /// Evaluated on every read, so the modifier runs each time. GetFullQuery reads it twice for
        /// each enabled filter.
        /// </summary>
        public string FilteredQuery
        {
            get
            {
                if (Modifier != null)
                {
                    if (Query != null)
                        return Modifier.ModifyFilter(Query);
                }

                return Query;
            }
        }

        public string FilteredUserVariables
        {
            get
            {
                if (Modifier != null)
                {
                    if (UserVariables != null)
                        return Modifier.ModifyFilter(UserVariables);
                }

                return UserVariables;
            }
        }
    }
}
