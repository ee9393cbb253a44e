/*
 * Finds properties whose stored rows match optional type, owner and name filters. It runs one SQL
 * query to get their hashcodes, then returns the matching objects already held in the
 * DataCollection.
 */
using System.Collections.Generic;
using System.Linq;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Storable.Generic
{
    public class PropertySqlFilter
    {
        public static List<Property> Filter(DataCollection dataCollection, string text, PropertyType propertyType, OwnerType ownerType)
        {
            // With no filter at all, the database is skipped and every in-memory property is
            // returned in a new list.
            if (string.IsNullOrEmpty(text) && propertyType == null && ownerType == null)
            {
                return dataCollection.Properties.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, command =>
            {
                System.Text.StringBuilder sqlQuery = new System.Text.StringBuilder();
                sqlQuery.AppendLine("SELECT Hashcode");
                sqlQuery.AppendLine("FROM sys_properties");
                // Later conditions follow this AppendLine's newline and each starts with a space
                // and AND, so any mix of the three filters yields valid SQL.
                sqlQuery.AppendLine("WHERE Deleted = 0");

                if (propertyType != null)
                {
                    sqlQuery.Append(" AND PropertyType = @propertyType");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@propertyType", propertyType.NumericValue));
                }
                if (ownerType != null)
                {
                    sqlQuery.Append(" AND OwnerType = @ownerType");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@ownerType", ownerType.NumericValue));
                }
                if (!string.IsNullOrEmpty(text))
                {
                    sqlQuery.Append(" AND Name LIKE @name ");
                    // Wrapping the text in % gives a substring match: "col" matches "Color" and
                    // "Decor". Any % or _ inside the text also acts as a LIKE wildcard.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }
                
                command.CommandText = sqlQuery.ToString();

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            // The result keeps the order of dataCollection.Properties rather than the query's
            // order, and drops any hashcode the collection does not hold.
            return dataCollection.Properties.Where(a => hashcodesResult.Contains(a.Hashcode)).ToList();
        }
    }
}
