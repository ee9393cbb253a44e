/*
 * Finds user groups whose name contains the search text. Empty text returns all groups in
 * dataCollection without touching the database. Otherwise the hashcodes of matching rows not
 * flagged IsDeleted are collected in the QueueDbCommand callback and resolved through the
 * PersonUserGroups indexer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class PersonUserGroupSqlFilter
    {
        public static List<PersonUserGroup> Filter(DataCollection dataCollection, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return dataCollection.PersonUserGroups.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, (command) =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT Hashcode");
                sql.AppendLine("FROM personusergroups");
                // This table marks removed rows with IsDeleted rather than the Deleted column used
                // by most of the other tables queried here.
                sql.AppendLine("WHERE IsDeleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    sql.Append(" AND Name LIKE @name");
                    // Wrapping the term in % gives a contains match; "admin" becomes "%admin%".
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

            return dataCollection.PersonUserGroups[hashcodesResult];
        }
    }
}
