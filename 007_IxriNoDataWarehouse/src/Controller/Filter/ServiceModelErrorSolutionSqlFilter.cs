/*
 * Searches service model error solutions by text across their short description, long description
 * and solution. Empty text returns all of them from dataCollection. Otherwise a parameterized
 * query over non-deleted rows returns hashcodes, which are collected in the QueueDbCommand
 * callback and resolved through the ServiceModelErrorSolutions indexer after that call returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class ServiceModelErrorSolutionSqlFilter
    {
        public static List<ServiceModelErrorSolution> Filter(DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.ServiceModelErrorSolutions.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, (command) =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT Hashcode");
                sql.AppendLine("FROM servicemodelerrorsolutions");
                sql.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // One parameter feeds all three LIKE tests, so "pump" finds a row whose
                    // solution text mentions pump even when neither description does.
                    sql.Append(" AND (ErrorShortDescription LIKE @name OR ErrorLongDescription LIKE @name OR Solution LIKE @name)");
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

            return dataCollection.ServiceModelErrorSolutions[hashcodesResult];
        }
    }
}
