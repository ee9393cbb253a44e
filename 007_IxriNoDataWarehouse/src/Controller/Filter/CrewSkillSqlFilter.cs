/*
 * Searches crew skills by name. With no search text it returns every skill held in the data
 * collection. Otherwise it runs a LIKE query on the skills table for rows not marked deleted, and
 * maps the matching hash codes back to the loaded skill objects.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class CrewSkillSqlFilter
    {
        public static List<CrewSkill> Filter(DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.CrewSkillsCollection.ToList();
            }

            // Filled inside the queued callback with one hash code per matching row. The
            // collection's list indexer then turns these into skill objects.
            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, (command) => {
                StringBuilder query = new StringBuilder();
                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM skills");
                query.AppendLine("WHERE Deleted = 0");

                //NAMEN
                if (!string.IsNullOrEmpty(text))
                {
                    query.Append(" AND Name LIKE @name");
                    // Wrapping the text in percent signs makes a substring match, so "wel" becomes
                    // "%wel%".
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                command.CommandText = query.ToString();
            
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            return dataCollection.CrewSkillsCollection[hashcodesResult];
        }
    }
}
