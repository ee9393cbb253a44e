/*
 * Searches languages, stored as translation collections, by ISO code or language name. An empty
 * text returns every language in the collection; otherwise hashcodes of matching non-deleted
 * translationcollections rows are resolved through the Languages lookup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter

{
    public class LanguageSqlFilter
    {
        public static List<TranslationCollection> Filter(DataWarehouse.DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.Languages.ToList();
            }

            List<string> hashcodesResult = new List<string>();
            dataCollection.Client.QueueDbCommand(string.Empty, (command =>
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM translationcollections");
                query.AppendLine("WHERE IsDeleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // One parameter covers both columns, so text de matches a row whose IsoCode or
                    // LanguageName contains de.
                    query.Append(" AND ( IsoCode LIKE @name OR LanguageName LIKE @name )");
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

            // Only hashcodes the query read reach this lookup, and the list stays empty when
            // nothing matched.
            return dataCollection.Languages[hashcodesResult];
        }
    }
}
