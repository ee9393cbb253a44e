/*
 * Finds text block groups whose name contains the search text. Empty text returns all groups from
 * dataCollection without a query. Otherwise non-deleted rows are matched with a parameterized
 * LIKE, and the hashcodes gathered in the QueueDbCommand callback are resolved through the
 * TextBlockGroups indexer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class TextBlockGroupSqlFilter
    {
        public static List<TextBlockGroup> Filter(DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.TextBlockGroups.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, (command) =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT Hashcode");
                sql.AppendLine("FROM textblockgroups");
                sql.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    sql.Append(" AND (Name LIKE @name)");
                    // The term is passed as a parameter wrapped in %, which keeps it out of the
                    // SQL text and matches it anywhere in Name.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }


                command.CommandText = sql.ToString();

                using (var reader = command.ExecuteReader()) 
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, ("Hashcode")));
                    }
                }
            });

            return dataCollection.TextBlockGroups[hashcodesResult];
        }
    }
}
