/*
 * Looks up counties whose name contains the search text. Empty text returns all counties from
 * dataCollection without a query. Otherwise a parameterized LIKE query over non-deleted rows
 * collects hashcodes inside the QueueDbCommand callback, and these are resolved through the
 * Counties indexer after the call returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class CountySqlFilter
    {
        public static List<County> Filter(DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.Counties.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, (command) =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT Hashcode");
                sql.AppendLine("FROM counties");
                sql.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    sql.Append(" AND Name LIKE @name");
                    // The term is wrapped in % on both sides, so "berg" matches any name
                    // containing "berg".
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

            return dataCollection.Counties[hashcodesResult];
        }
    }
}
