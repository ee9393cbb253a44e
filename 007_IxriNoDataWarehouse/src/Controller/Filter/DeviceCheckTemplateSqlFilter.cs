/*
 * Searches device check templates by name, limited to the set exposed as
 * DeviceCheckTemplatesWithoutDummies. With empty text that set is returned directly, without a
 * ToList call. Otherwise the database supplies the hashcodes of non-deleted rows whose Name
 * contains the text.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class DeviceCheckTemplateSqlFilter
    {
        public static List<DeviceCheckTemplate> Filter(DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.DeviceCheckTemplatesWithoutDummies;
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, (command) =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT Hashcode");
                sql.AppendLine("FROM devicechecktemplates");
                sql.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    sql.Append(" AND Name LIKE @name ");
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

            // The hits are intersected with DeviceCheckTemplatesWithoutDummies. A template the
            // query matches but that set excludes is left out, and the order follows that set, not
            // the query.
            return dataCollection.DeviceCheckTemplatesWithoutDummies.Where(template => hashcodesResult.Contains(template.Hashcode)).ToList();
        }
    }
}
