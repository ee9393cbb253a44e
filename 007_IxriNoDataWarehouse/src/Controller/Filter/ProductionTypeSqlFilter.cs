/*
 * Finds production types whose Name contains the given text by querying the productiontypes table
 * for hashcodes, then maps those hashcodes back to objects held in the data collection. A null or
 * empty text skips the database and returns a new list of the whole collection.
 */
using System.Collections.Generic;
using System.Text;
using System.Linq;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class ProductionTypeSqlFilter
    {
        public static List<ProductionType> Filter(DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.ProductionTypeCollection.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, command =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT Hashcode");
                sql.AppendLine("FROM productiontypes");
                // Rows with Deleted set are left out of the result.
                sql.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    sql.Append(" AND Name LIKE @name");
                    // Wrapping the text in % makes LIKE a substring match, so "ink" is sent as
                    // "%ink%".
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

            // The collection's indexer turns the gathered hashcodes into the matching in-memory
            // objects.
            return dataCollection.ProductionTypeCollection[hashcodesResult];
        }
    }
}
