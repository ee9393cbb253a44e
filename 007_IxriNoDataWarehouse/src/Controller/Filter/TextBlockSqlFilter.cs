/*
 * Builds one text-block query, adding an AND condition for each criterion supplied: text against
 * Name or Text, a text-block group, and a client. The database is skipped only when both text and
 * group are absent, and then all loaded text blocks come back. A client passed on its own is
 * ignored in that case. The query returns hashcodes, which are mapped back to the loaded text
 * blocks.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class TextBlockSqlFilter
    {

        public static System.Collections.Generic.List<IxriNo.DataWarehouse.Models.Storable.TextBlock> Filter(DataCollection dataCollection, string text, IxriNo.DataWarehouse.Models.Storable.TextBlockGroup textBlockGroup, IxriNo.DataWarehouse.Models.Storable.Client client = null)
        {
            if (string.IsNullOrEmpty(text) && textBlockGroup == null)
            {
                return dataCollection.TextBlocks.ToList();
            }

            // The queued delegate fills this list, and it is read right after QueueDbCommand
            // returns, so the command must have run by then.
            System.Collections.Generic.List<string> hashcodesResult = new System.Collections.Generic.List<string>();

            dataCollection.Client.QueueDbCommand("", delegate (System.Data.IDbCommand command)
            {
                System.Text.StringBuilder commandString = new System.Text.StringBuilder();
                commandString.AppendLine("SELECT Hashcode");
                commandString.AppendLine("FROM textblocks");
                commandString.AppendLine("WHERE Deleted = 0");

                // Filterkriterien nach und nach hinzufügen
                if (!string.IsNullOrEmpty(text))
                {
                    // Each condition starts with a space and follows the WHERE line, e.g. WHERE
                    // Deleted = 0 AND (Name LIKE @name OR Text LIKE @name) AND
                    // (TextBlockGroupHashcode = @textBlockGroupHashcode).
                    commandString.Append(" AND (Name LIKE @name OR Text LIKE @name)");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }
                if(textBlockGroup != null)
                {
                    commandString.Append(" AND (TextBlockGroupHashcode = @textBlockGroupHashcode)");
                    // The group is matched by its hashcode.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@textBlockGroupHashcode", textBlockGroup.Hashcode));
                }
                if(client != null)
                {
                    // Blocks whose ClientHashcode is empty or NULL match any client. A client
                    // filter therefore returns that client's blocks plus the shared ones.
                    commandString.Append(" AND (ClientHashcode = @clientHashcode OR ClientHashcode = '' OR ClientHashcode IS NULL )");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@clientHashcode", client.Hashcode));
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

            // The matched hashcodes are turned into loaded text-block objects through the
            // collection's list indexer.
            return dataCollection.TextBlocks[hashcodesResult];
        }

    }
}
