/*
 * Searches the projects table for non-deleted rows whose Name contains the text and returns the
 * matching Project objects from the data collection's Projects. The query yields only hashcodes,
 * which are then looked up in memory, and a null or empty text returns every project without a
 * query.
 */
using System.Collections.Generic;
using System.Text;
using System.Linq;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class ProjectSqlFilter
    {
        public static List<Project> Filter(DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.Projects.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, command =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT Hashcode");
                sql.AppendLine("FROM projects");
                sql.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    sql.Append(" AND (Name LIKE @name)");
                    // The value is bound as a parameter with % on both sides, so "alpha" becomes
                    // "%alpha%".
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                command.CommandText = sql.ToString();

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // ReaderConversion reads the Hashcode column of each row as a string.
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            return dataCollection.Projects[hashcodesResult];
        }
    }
}
