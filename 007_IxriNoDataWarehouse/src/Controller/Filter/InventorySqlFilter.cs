/*
 * Finds inventories whose name contains a text by querying the inventory table for hash codes and
 * looking those up in dataCollection.Inventories. An empty or null text skips the database and
 * returns a copy of all inventories.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class InventorySqlFilter
    {
        public static List<Inventory> Filter(DataCollection dataCollection, string text)
        {
            #region NicePractice

            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.Inventories.ToList();
            }

            #endregion

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, command =>
            {
                StringBuilder queryStringBuilder = new StringBuilder();

                queryStringBuilder.AppendLine("SELECT Hashcode");
                queryStringBuilder.AppendLine("FROM inventory");

                if (!string.IsNullOrEmpty(text))
                {
                    // The text is wrapped in % so that LIKE finds it anywhere in Name; whether
                    // case matters depends on the database's collation.
                    queryStringBuilder.Append(" WHERE Name LIKE @name");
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

            // Maps the collected hash codes back to Inventory objects held by the collection.
            return dataCollection.Inventories[hashcodesResult];
        }
    }
}
