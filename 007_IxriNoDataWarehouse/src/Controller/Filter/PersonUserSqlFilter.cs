/*
 * Finds person users whose user record or linked person matches a free-text search and an optional
 * column filter. Without any search text or filter detail it returns every loaded PersonUser
 * directly. Otherwise it queries personuser joined with person for the person hashcodes of rows
 * not deleted on either side, then looks them up in DataCollection.PersonUser.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class PersonUserSqlFilter
    {

        public static List<PersonUser> Filter(DataCollection dataCollection, string text, string filterColumn = null, string filterDetail = null)
        {
            // filterColumn alone is ignored, so only text or filterDetail trigger the database
            // query.
            if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(filterDetail))
            {
                return dataCollection.PersonUser.ToList();
            }

            List<string> hashcodesResult = new List<string>();

            // hashcodesResult is filled inside this delegate and used immediately after
            // QueueDbCommand returns.
            dataCollection.Client.QueueDbCommand(string.Empty, delegate(IDbCommand command)
            {
                StringBuilder commandText = new StringBuilder();
                commandText.AppendLine("SELECT PersonHashcode");
                // The inner join keeps only users that have a person row, and the WHERE clause
                // requires both rows to be undeleted.
                commandText.AppendLine("FROM personuser pu INNER JOIN person p ON p.Hashcode = pu.PersonHashcode ");
                commandText.AppendLine("WHERE pu.Deleted = 0 AND p.Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    commandText.Append(" AND (Username LIKE @name OR Company LIKE @name OR Name2 LIKE @name OR Street LIKE @name OR Zipcode LIKE @name OR City LIKE @name ");
                    commandText.Append("OR AddressAddition LIKE @name OR AddressAddition2 LIKE @name OR AddressAddition3 LIKE @name OR Firstname LIKE @name ");
                    commandText.Append("OR Lastname LIKE @name OR Tel LIKE @name OR Tel2 LIKE @name OR Mobile LIKE @name OR Fax LIKE @name OR Email LIKE @name ");
                    commandText.Append("OR WebAddress LIKE @name OR CustomerNumber LIKE @name OR Addition LIKE @name OR Addition2 LIKE @name OR Addition3 LIKE @name ");
                    commandText.Append("OR Details LIKE @name OR BankCode LIKE @name OR BankName LIKE @name OR BankAccountNumber LIKE @name ");
                    commandText.Append("OR BankIBAN LIKE @name OR BankBIC LIKE @name OR BankAccountHolder LIKE @name OR BankStreet LIKE @name OR BankZipcode LIKE @name ");
                    commandText.Append("OR BankCity LIKE @name OR BankPayPal LIKE @name OR BankCode2 LIKE @name OR BankName2 LIKE @name OR BankAccountNumber2 LIKE @name ");
                    commandText.Append("OR BankIBAN2 LIKE @name OR BankBIC2 LIKE @name OR BankAccountHolder2 LIKE @name OR BankStreet2 LIKE @name OR BankZipcode2 LIKE @name ");
                    commandText.Append("OR BankCity2 LIKE @name OR BankPayPal2 LIKE @name)");
                    // The text is wrapped as "%text%", so "mei" matches any of the listed columns
                    // containing it, including Username.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                // The column name goes straight into the SQL text, so the pattern only accepts a
                // letter or underscore followed by letters, digits, underscores or dots; other
                // names drop this condition.
                if (!string.IsNullOrEmpty(filterColumn) && !string.IsNullOrEmpty(filterDetail)
                    && Regex.IsMatch(filterColumn, @"^[A-Za-z_][A-Za-z0-9_.]*$"))
                {
                    commandText.Append(" AND " + filterColumn + " LIKE @filterDetail ");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@filterDetail", "%" + filterDetail + "%"));
                }

                command.CommandText = commandText.ToString();
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // PersonHashcode is the key that the PersonUser collection is indexed by
                        // in the final lookup.
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "PersonHashcode"));
                    }
                }
            });

            // Resolving the hashcodes to PersonUser objects is left to the collection's indexer,
            // which takes the whole list at once.
            return dataCollection.PersonUser[hashcodesResult];
        }
    }
}
