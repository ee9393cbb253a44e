/*
 * Searches departments by a name substring. An empty text returns every department in the
 * collection; otherwise matching non-deleted rows of persondepartments supply hashcodes that are
 * resolved to objects through the collection's lookup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter

{
    public class DepartmentSqlFilter
    {
        public static List<Department> Filter(DataWarehouse.DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.Departments.ToList();
            }

            List<string> hashcodesResult = new List<string>();
            // Here the command is created, run and disposed directly rather than passed to
            // QueueDbCommand, so the reader loop has finished before the lookup below.
            using (var command = dataCollection.Client.CreateCommand())
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM persondepartments");
                query.AppendLine("WHERE IsDeleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    query.Append(" AND Name LIKE @name");
                    // Text ab becomes %ab%, which matches any name containing ab.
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
            }

            return dataCollection.Departments[hashcodesResult].ToList();
        }
    }
}
