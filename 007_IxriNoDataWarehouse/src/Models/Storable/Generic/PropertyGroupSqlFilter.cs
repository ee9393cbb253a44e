/*
 * Searches property groups by name through the database and maps the hits back to the in-memory
 * collection. An empty search text skips the database and returns the whole collection. Otherwise
 * the delegate passed to QueueDbCommand builds a query over non-deleted rows, runs it and collects
 * each matching Hashcode. The collection indexer then turns that list of hashcodes into the
 * returned groups.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Models.Storable.Generic
{
    public class PropertyGroupSqlFilter
    {
        public static List<PropertyGroup> Filter(DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.PropertyGroups.ToList();
            }

            // Filled inside the queued delegate, then used as the lookup key list once the queued
            // command returns.
            var hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, delegate (System.Data.IDbCommand command)
            {
                StringBuilder StringBuilder_Query = new StringBuilder();
                StringBuilder_Query.AppendLine("SELECT Hashcode");
                StringBuilder_Query.AppendLine("FROM " + "sys_propertygroups");
                StringBuilder_Query.AppendLine("WHERE " + "Deleted" + " = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // The text is wrapped in % wildcards so it matches anywhere in Name; for
                    // example "ab" becomes "%ab%" and matches "xaby". It is passed as a parameter
                    // instead of being spliced into the SQL.
                    StringBuilder_Query.Append(" AND Name" + " LIKE " + "@name" + " ");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                command.CommandText = StringBuilder_Query.ToString();


                using (System.Data.IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            return dataCollection.PropertyGroups[hashcodesResult];
        }
    }
}
