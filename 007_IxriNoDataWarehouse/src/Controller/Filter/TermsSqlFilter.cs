/*
 * Finds terms whose Name or Text contains the given text by running a LIKE query on the terms
 * table. The query returns hashcodes, which are mapped back to the loaded terms collection. An
 * empty or null text skips the database and returns a new list holding the whole collection. The
 * query itself only returns rows with Deleted = 0.
 */
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class TermsSqlFilter
    {

        public static System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.Terms> Filter(DataCollection dataCollection, string text) 
        {
            if (string.IsNullOrEmpty(text))
            { 
                return dataCollection.TermsCollection.ToList();
            }

            // The delegate fills this list, and the code reads it right after QueueDbCommand
            // returns, so it relies on the command having run by then.
            System.Collections.Generic.List<string> hashcodesResult = new System.Collections.Generic.List<string>();

            dataCollection.Client.QueueDbCommand("", delegate (System.Data.IDbCommand command) 
            {
                System.Text.StringBuilder commandString = new System.Text.StringBuilder();
                commandString.AppendLine("SELECT Hashcode");
                commandString.AppendLine("FROM terms");
                commandString.AppendLine("WHERE Deleted = 0");

                // Filterkriterien nach und nach hinzufügen
                if (!string.IsNullOrEmpty(text))
                {
                    commandString.Append(" AND (Name LIKE @name OR Text LIKE @name)");
                    // The text is wrapped in wildcards and sent as a parameter, e.g. "oil" becomes
                    // "%oil%" and matches anywhere in Name or Text.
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

            // The collection's list indexer turns the matched hashcodes into term objects.
            return dataCollection.TermsCollection[hashcodesResult];
        }

    }
}
