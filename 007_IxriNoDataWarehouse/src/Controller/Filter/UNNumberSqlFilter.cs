/*
 * Searches UN numbers by a text inside their description. With empty text the whole UNNumbers
 * collection is returned; otherwise a SQL query reads the hashcodes of non-deleted unnumbers rows,
 * which the collection's lookup turns into objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter

{
    public class UNNumberSqlFilter
    {
        public static List<UNNumber> Filter(DataWarehouse.DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.UNNumbers.ToList();
            }

            List<string> hashcodesResult = new List<string>();
            dataCollection.Client.QueueDbCommand(string.Empty, (command =>
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM unnumbers");
                query.AppendLine("WHERE IsDeleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // Only DescriptionText is searched, so text ab becomes %ab% and matches any
                    // description containing it.
                    query.Append(" AND DescriptionText LIKE @name");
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

            // An empty hashcode list is passed on when no row matched.
            return dataCollection.UNNumbers[hashcodesResult];
        }
    }
}
