/*
 * Finds assignments whose Name or Text contains the search term and maps the database hits back to
 * the objects held in dataCollection.Assignments. Empty text skips the database and returns all
 * assignments. Otherwise the hashcodes read inside the QueueDbCommand callback are collected into
 * a list that is used only after that call returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class AssignmentSqlFilter
    {
        public static List<Assignment> Filter(DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.Assignments.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, (command) =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT Hashcode");
                sql.AppendLine("FROM assignment");
                sql.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // One parameter serves both LIKE comparisons, so a row matches when either
                    // column contains the term.
                    sql.Append(" AND (Name LIKE @name OR Text LIKE @name)");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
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

            return dataCollection.Assignments[hashcodesResult];
        }
    }
}
