/*
 * Finds zip code entries by place name or by code. Empty text returns every entry in
 * dataCollection. Otherwise the hashcodes of non-deleted rows whose Name or Code contains the text
 * are gathered in the QueueDbCommand callback and resolved through the ZipCodes indexer after the
 * call returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class ZipCodeSqlFilter
    {
        public static List<ZipCode> Filter(DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.ZipCodes.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, (command) =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT Hashcode");
                sql.AppendLine("FROM zipcode");
                sql.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // Both columns share one parameter, so the text "123" matches a code
                    // containing 123 as well as a name containing it.
                    sql.Append(" AND (Name LIKE @name OR Code LIKE @name)");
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

            return dataCollection.ZipCodes[hashcodesResult];
        }
    }
}
