/*
 * Searches depreciations by text. Without text it returns all loaded depreciations. With text it
 * queries non-deleted rows whose name or period in years contains the text, and maps the hash
 * codes back to loaded Depreciation objects through the collection's list indexer.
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
    public class DepreciationSqlFilter
    {
        public static List<Depreciation> Filter(DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.Depreciations.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, (command) => {
                StringBuilder query = new StringBuilder();
                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM depreciations");
                query.AppendLine("WHERE Deleted = 0");

                //NAMEN
                if (!string.IsNullOrEmpty(text))
                {
                    // The same pattern is also tested against PeriodYears, so a search such as
                    // "10" can find depreciations by period length. Because it is a contains
                    // match, "%10%" also matches a period of 110.
                    query.Append(" AND (Name LIKE @name OR PeriodYears LIKE @name)");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                command.CommandText = query.ToString();

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            return dataCollection.Depreciations[hashcodesResult];
        }
    }
}
