/*
 * Searches cash books by a text that may occur in their name or number, and returns all cash books
 * from the data collection when the text is empty. Matching is done in SQL on non-deleted rows,
 * and the hashcodes found are turned back into objects through the collection's lookup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter

{
    public class CashBookSqlFilter
    {
        public static List<CashBook> Filter(DataWarehouse.DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.CashBooks.ToList();
            }

            List<string> hashcodesResult = new List<string>();
            dataCollection.Client.QueueDbCommand(string.Empty, (command =>
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM cashbooks");
                query.AppendLine("WHERE IsDeleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // The single @name parameter serves both LIKE tests, so text 12 becomes %12%
                    // and matches any name or number containing 12.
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

            return dataCollection.CashBooks[hashcodesResult];
        }
    }
}
