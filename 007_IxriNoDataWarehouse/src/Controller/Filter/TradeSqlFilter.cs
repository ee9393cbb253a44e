/*
 * Searches trades by a name substring. An empty text returns every trade in the collection;
 * otherwise a SQL query reads the hashcodes of matching non-deleted rows in the trades table, and
 * these are resolved through the collection's lookup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter

{
    public class TradeSqlFilter
    {
        public static List<Trade> Filter(DataWarehouse.DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.Trades.ToList();
            }

            List<string> hashcodesResult = new List<string>();
            dataCollection.Client.QueueDbCommand(string.Empty, (command =>
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM trades");
                query.AppendLine("WHERE IsDeleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // Wrapping the text in % signs makes a contains test, for example %weld% for
                    // text weld.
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

            // The lookup receives the hashcodes in the order the query returned them.
            return dataCollection.Trades[hashcodesResult];
        }
    }
}
