/*
 * Finds titles whose Name contains the given text by running a LIKE query on the titles table. The
 * returned hashcodes are mapped back to the loaded Titles collection. An empty or null text skips
 * the database and returns a new list with every loaded title. The query excludes rows with
 * Deleted set.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class TitleSqlFilter
    {

        public static System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Title> Filter(IxriNo.DataWarehouse.DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.Titles.ToList();
            }

            // The queued delegate fills this list, and the method reads it as soon as
            // QueueDbCommand returns, so the command must have run by then.
            System.Collections.Generic.List<string> hashcodesResult = new System.Collections.Generic.List<string>();

            dataCollection.Client.QueueDbCommand("", delegate (System.Data.IDbCommand command)
            {
                System.Text.StringBuilder commandString = new System.Text.StringBuilder();
                commandString.AppendLine("SELECT Hashcode");
                commandString.AppendLine("FROM titles");
                commandString.AppendLine("WHERE Deleted = 0");

                // Filterkriterien nach und nach hinzufügen
                if (!string.IsNullOrEmpty(text))
                {
                    commandString.Append(" AND Name LIKE @name");
                    // Only Name is searched. The text is wrapped in wildcards, e.g. "ceo" becomes
                    // "%ceo%".
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                command.CommandText = commandString.ToString();

                using (System.Data.IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode"));
                    };
                };
            });

            // The indexer turns the matched hashcodes into title objects.
            return dataCollection.Titles[hashcodesResult];
        }

    }
}
