/*
 * Finds article selection groups by creator and by a substring of their name. A SQL query collects
 * the hashcodes of matching non-deleted rows, and those hashcodes are then looked up in the data
 * collection to get the objects. With neither a user nor a text given, the whole in-memory
 * collection is returned and no query runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter

{
    public class ArticleSelectionGroupSqlFilter
    {
        public static List<ArticleSelectionGroup> Filter(DataWarehouse.DataCollection dataCollection, Person user, string text)
        {
            // Both filters are optional, and each one given adds its own AND condition, so passing
            // both requires a row to match the creator and the name.
            if (user == null && string.IsNullOrEmpty(text))
            {
                return dataCollection.ArticleSelectionGroups.ToList();
            }

            List<string> hashcodesResult = new List<string>();
            dataCollection.Client.QueueDbCommand(string.Empty, (command =>
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM articleselectiongroups");
                query.AppendLine("WHERE IsDeleted = 0");

                if (user!=null)
                {
                    query.Append(" AND CreatedByHashcode = @createdByHashcode ");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@createdByHashcode", user.Hashcode));
                }

                if (!string.IsNullOrEmpty(text))
                {
                    query.Append(" AND Name LIKE @name ");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                command.CommandText = query.ToString();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            }));

            // The lookup by hashcode list is followed by a null check, which drops any entry the
            // lookup returns as null.
            return dataCollection.ArticleSelectionGroups[hashcodesResult].Where(asg => asg != null).ToList();
        }
    }
}
