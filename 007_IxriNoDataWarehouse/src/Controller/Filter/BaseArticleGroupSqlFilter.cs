/*
 * Filters a caller-supplied list of article groups by a name substring and an article type, using
 * a SQL query on the named table only to decide which hashcodes match. The returned items come
 * from allGroups, not from the data collection, so the caller controls which objects can appear
 * and in what order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter

{
    public class BaseArticleGroupSqlFilter
    {
        /// <summary>
        /// tableName is written into the FROM clause as given, so it must name a table with
        /// Hashcode, Deleted, Name and ArticleType columns.
        /// </summary>
        public static List<BaseArticleGroup> Filter(DataWarehouse.DataCollection dataCollection, string text, ArticleType articleType, string tableName, List<BaseArticleGroup> allGroups)
        {
            if (string.IsNullOrEmpty(text) && articleType == null)
            {
                return allGroups;
            }

            List<string> hashcodesResult = new List<string>();
            dataCollection.Client.QueueDbCommand(string.Empty, (command =>
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM");
                query.AppendLine(tableName);
                query.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    query.Append(" AND Name LIKE @name");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                if (articleType != null)
                {
                    query.Append(" AND ArticleType=@articleType");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@articleType", articleType.NumericValue));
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

            // Order follows allGroups: groups A, B, C with hashcodes returned for C and A give A,
            // C, and any hashcode not present in allGroups is ignored.
            return allGroups.Where(a => hashcodesResult.Contains(a.Hashcode)).ToList();
        }
    }
}
