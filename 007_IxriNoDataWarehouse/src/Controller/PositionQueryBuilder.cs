/*
 * Builds a SQL SELECT over positions joined to their processes. It keeps only latest revisions
 * that are not deleted, cancelled or archived, and positions not ignored for dispo. The static
 * Query fills a builder and returns its text.
 */
namespace IxriNo.DataWarehouse.Controller
{
    public class PositionQueryBuilder
    {
        public string Fields;
        public string AdditionalProcessFilter;
        public string AdditionalPositionFilter;

        /// <summary>
        /// Takes the fields that you would like to have from the positions table.
        /// You can use pos as an alias name for the table.
        /// </summary>
        public string GetQuery()
        {
            // Fields go in verbatim and can use the aliases pos and p. Each optional filter is
            // wrapped in parentheses and ANDed, so an OR inside it stays scoped; a null filter
            // leaves its line blank.
            return $@"SELECT {Fields}
                             FROM positions pos
                                 INNER JOIN processes p
                                 ON p.Hashcode = pos.ProcessHashcode
                             WHERE p.IsLastRevision = 1
                             AND p.Deleted = 0
                             AND p.IsCancelled = 0
                             AND p.IsArchived = 0
                             {(AdditionalProcessFilter != null ? " AND (" + AdditionalProcessFilter + ")" : null)}
                             AND pos.IgnoreForDispo = 0
                             AND pos.Deleted = 0
                             AND pos.IsLastRevision = 1
                             {(AdditionalPositionFilter != null ? " AND (" + AdditionalPositionFilter + ")" : null)};";
        }

        public static string Query(string fields, string additionalProcessFilter = null, string additionalPositionFilter = null)
        {
            PositionQueryBuilder positionBuilder = new PositionQueryBuilder() { Fields = fields, AdditionalProcessFilter = additionalProcessFilter, AdditionalPositionFilter = additionalPositionFilter };


            return positionBuilder.GetQuery();
        }

    }
}
