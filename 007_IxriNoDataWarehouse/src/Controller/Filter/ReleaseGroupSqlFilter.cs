/*
 * Searches release groups by a name substring. An empty text returns the whole ReleaseGroups
 * collection without a query, and any other text runs a SQL query over non-deleted releasegroups
 * rows whose hashcodes are then resolved through the collection's lookup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter

{
    public class ReleaseGroupSqlFilter
    {
        public static List<ReleaseGroup> Filter(DataWarehouse.DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.ReleaseGroups.ToList();
            }

            List<string> hashcodesResult = new List<string>();
            dataCollection.Client.QueueDbCommand(string.Empty, (command =>
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM releasegroups");
                query.AppendLine("WHERE IsDeleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // The % signs around the text make this a contains test, so ab matches any
                    // name with ab inside it.
                    query.Append(" AND Name LIKE @name");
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

            // The returned objects come from the collection, not from the query, which supplies
            // only hashcodes.
            return dataCollection.ReleaseGroups[hashcodesResult];
        }
    }
}
