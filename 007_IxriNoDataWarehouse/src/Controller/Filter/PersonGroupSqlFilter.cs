/*
 * Finds person groups by name text and person type with a query on the persongroup table, skipping
 * rows marked deleted. The returned hash codes are then mapped through
 * dataCollection.PersonGroups. Both conditions are joined with AND, so a group must meet each one
 * given.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class PersonGroupSqlFilter
    {
        public static List<PersonGroup> Filter(DataCollection dataCollection, string text, PersonType personType)
        {
            // The shortcut applies only when text is empty and personType is null. With
            // PersonType.Undefined and an empty text the query still runs, and it then returns
            // every group not marked deleted.
            if (string.IsNullOrEmpty(text) && personType == null)
            {
                return dataCollection.PersonGroups.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, command =>
            {
                StringBuilder queryStringBuilder = new StringBuilder();

                queryStringBuilder.AppendLine("SELECT Hashcode");
                queryStringBuilder.AppendLine("FROM persongroup");
                queryStringBuilder.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // The text is wrapped in % so that LIKE finds it anywhere in Name.
                    queryStringBuilder.Append(" AND Name LIKE @name");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                // Undefined adds no condition, just like null.
                if (personType != null && personType != PersonType.Undefined)
                {
                    queryStringBuilder.Append(" AND PersonType = @personType");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@personType", personType.NumericValue));
                }

                command.CommandText = queryStringBuilder.ToString();

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            // Maps the collected hash codes back to PersonGroup objects held by the collection.
            return dataCollection.PersonGroups[hashcodesResult];
        }
    }
}
