/*
 * Searches exchange rates by text. An empty text returns every rate in the collection; otherwise a
 * SQL query over non-deleted exchangerates rows collects hashcodes, which the collection's lookup
 * turns into the returned objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter

{
    public class ExchangeRateSqlFilter
    {
        public static List<ExchangeRate> Filter(DataWarehouse.DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.ExchangeRates.ToList();
            }

            List<string> hashcodesResult = new List<string>();
            dataCollection.Client.QueueDbCommand(string.Empty, (command =>
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM exchangerates");
                query.AppendLine("WHERE IsDeleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    query.Append(" AND ( @name OR Factor LIKE @name )");
                    // The parameter holds the text wrapped in % signs, for example %1.2% for text
                    // 1.2.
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

            // The hashcodes read by the callback are used here, so the list must be filled by the
            // time QueueDbCommand returns.
            return dataCollection.ExchangeRates[hashcodesResult];
        }
    }
}
