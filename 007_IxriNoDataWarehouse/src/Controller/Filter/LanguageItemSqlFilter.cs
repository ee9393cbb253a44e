/*
 * Searches translation entries by text and by language. The database is skipped only when the text
 * is empty and no language is given. Either filter alone starts a query over rows not flagged
 * IsDeleted, and the resulting hashcodes are resolved through the LanguageItems indexer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class LanguageItemSqlFilter
    {
        public static List<LanguageItem> Filter(
            DataCollection dataCollection,
            string text, TranslationCollection languageID)
        {
            if (string.IsNullOrEmpty(text) && languageID == null )
            {
                return dataCollection.LanguageItems.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, (command) =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT Hashcode");
                sql.AppendLine("FROM languageitems");
                sql.AppendLine("WHERE IsDeleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // A single parameter is compared against Code, Content and OriginalContent, so
                    // a hit in any of the three columns is enough.
                    sql.Append(" AND (Code LIKE @name OR Content LIKE @name OR OriginalContent LIKE @name)");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                if(languageID != null)
                {
                    sql.Append(" AND ( LanguageID = @languageID )");
                    // The language is matched by its NumericValue; when text is also given, a row
                    // must satisfy both clauses.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@languageID", languageID.NumericValue));
                }


                command.CommandText = sql.ToString();

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, ("Hashcode")));
                    }
                }
            });

            return dataCollection.LanguageItems[hashcodesResult];
        }
    }
}
