/*
 * Finds payments with a query on the payments table, keeping rows not marked deleted whose Name or
 * Value contains the text. The returned hash codes are mapped to Payment objects through
 * dataCollection.PaymentCollection. An empty text skips the database and copies the whole
 * collection.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class PaymentSqlFilter
    {
        public static List<Payment> Filter(DataCollection dataCollection, string text)
        {
            #region NicePractice

            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.PaymentCollection.ToList();
            }

            #endregion

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, command =>
            {
                StringBuilder queryStringBuilder = new StringBuilder();

                queryStringBuilder.AppendLine("SELECT Hashcode");
                queryStringBuilder.AppendLine("FROM payments");
                queryStringBuilder.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // One @name parameter serves both columns, with the text wrapped in % for a
                    // substring match, so Value is matched with LIKE as text.
                    queryStringBuilder.Append(" AND (Name LIKE @name OR Value LIKE @name)");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                command.CommandText = queryStringBuilder.ToString();

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            // Maps the collected hash codes back to Payment objects held by the collection.
            return dataCollection.PaymentCollection[hashcodesResult];
        }
    }
}
