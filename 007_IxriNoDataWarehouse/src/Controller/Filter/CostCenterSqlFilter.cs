/*
 * Searches cost centers for a text in their name or number. An empty text returns the whole
 * collection; otherwise a SQL query over non-deleted rows of the costcenter table yields hashcodes
 * that are resolved through the collection's lookup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter

{
    public class CostCenterSqlFilter
    {
        public static List<CostCenter> Filter(DataWarehouse.DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.CostCenters.ToList();
            }

            List<string> hashcodesResult = new List<string>();
            dataCollection.Client.QueueDbCommand(string.Empty, (command =>
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM costcenter");
                query.AppendLine("WHERE IsDeleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // Both columns share one parameter wrapped in % signs, so a match anywhere
                    // within either value counts.
                    query.Append(" AND ( Name LIKE @name OR Number LIKE @name )");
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

            // The result contains only what the lookup resolves for the hashcodes the query read.
            return dataCollection.CostCenters[hashcodesResult];
        }
    }
}
