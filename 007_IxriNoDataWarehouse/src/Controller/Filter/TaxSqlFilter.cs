/*
 * Looks up taxes whose Name or Value contains the text by querying non-deleted rows of the taxes
 * table for hashcodes, then returns the matching objects from TaxCollection. A null or empty text
 * returns every tax without querying.
 */
using System.Collections.Generic;
using System.Text;
using System.Linq;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class TaxSqlFilter
    {
        public static List<Tax> Filter(DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.TaxCollection.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, command =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT Hashcode");
                sql.AppendLine("FROM taxes");
                sql.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // One @name parameter is compared with both Name and Value, so a row matching
                    // either is kept.
                    sql.Append(" AND (Name LIKE @name OR Value LIKE @name)");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                command.CommandText = sql.ToString();

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            // The hashcodes read from the reader are mapped to in-memory Tax objects through the
            // collection's indexer.
            return dataCollection.TaxCollection[hashcodesResult];
        }
    }
}
