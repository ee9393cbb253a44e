/*
 * Searches utilizations by name. Null or empty text returns every entry of the Utilizations
 * collection without running a query. Otherwise a SQL LIKE query finds rows with IsDeleted = 0
 * whose Name contains the text, and their hashcodes are looked up in the same collection.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class UtilizationSqlFilter
    {
        public static List<Utilization> Filter(DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text)) return dataCollection.Utilizations.ToList();
            var hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, command =>
            {
                var sbx = new StringBuilder();
                sbx.AppendLine("SELECT Hashcode");
                sbx.AppendLine("FROM utilizations");
                sbx.AppendLine("WHERE IsDeleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    sbx.Append(" AND Name LIKE @name");
                    // The text is wrapped in %, so "van" becomes "%van%" and matches the name
                    // anywhere.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                command.CommandText = sbx.ToString();

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            return dataCollection.Utilizations[hashcodesResult];
        }
    }
}
