/*
 * Searches transport export settings templates for a text in any of four columns. An empty text
 * returns every template in the collection; otherwise a SQL query over non-deleted rows yields
 * hashcodes that are resolved through the collection's lookup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter

{
    public class TransportExportSettingsTemplateSqlFilter
    {
        public static List<TransportExportSettingsTemplate> Filter(DataWarehouse.DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.TransportExportSettingsTemplates.ToList();
            }

            List<string> hashcodesResult = new List<string>();
            dataCollection.Client.QueueDbCommand(string.Empty, (command =>
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM transportexportsettingstemplates");
                query.AppendLine("WHERE IsDeleted = 0");

                // No emptiness check is needed here, because the early return has already handled
                // empty text. The one parameter is tested against Name, CallDate,
                // QuestionsToCarrier and Comment, and a match in any one of them is enough.
                query.Append(" AND ( Name LIKE @name OR CallDate LIKE @name OR QuestionsToCarrier LIKE @name OR Comment LIKE @name )");
                command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));

                command.CommandText = query.ToString();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            }));

            return dataCollection.TransportExportSettingsTemplates[hashcodesResult];
        }
    }
}
