/*
 * Finds the people that match a free-text search, an optional column filter, a person group and a
 * client, and returns them as Person objects. The in-memory customer, supplier and crew lists,
 * plus users on request, are returned unchanged when no filter is set. Otherwise one SQL query
 * over the person table collects matching hashcodes, and each hashcode is resolved back through
 * DataCollection.GetPerson. The group overload only turns a PersonGroup into its hashcode and then
 * calls the string overload.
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
    public class PersonSqlFilter
    {
        /// <summary>
        /// Convenience overload: a null group becomes an empty hashcode, which the string overload
        /// treats as "no group filter".
        /// </summary>
        public static List<Person> Filter(DataCollection dataCollection, string text, string filterColumn,
            string filterDetail, PersonGroup group, Client client, bool includePersonUsers = false)
        {
            string groupHashcode = group != null ? group.Hashcode : string.Empty;
            return Filter(dataCollection, text, filterColumn, filterDetail, groupHashcode, client, includePersonUsers);
        }

        public static List<Person> Filter(DataCollection dataCollection, string text, string filterColumn,
            string filterDetail, string groupHashcode, Client client, bool includePersonUsers = false)
        {
            // This combined list is only the result when no filter applies; the query path builds
            // its list from the database hashcodes instead.
            List<Person> persons = new List<Person>();
            persons.AddRange(dataCollection.PersonCustomer);
            persons.AddRange(dataCollection.PersonSupplier);
            persons.AddRange(dataCollection.PersonCrew);

            if (includePersonUsers)
            {
                persons.AddRange(dataCollection.PersonUser);
            }

            // filterColumn is not checked here, so a column name without filterDetail still counts
            // as "no filter" and returns every loaded person without querying.
            if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(groupHashcode) && string.IsNullOrEmpty(filterDetail) && client == null)
            {
                return persons;
            }

            // Filled inside the queued delegate and read right after QueueDbCommand returns, so
            // the rows must be collected by then.
            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, delegate (IDbCommand command)
            {
                StringBuilder commandText = new StringBuilder();
                commandText.AppendLine("SELECT Hashcode");
                commandText.AppendLine("FROM person");
                // Every optional condition below is appended with a leading AND, so the query
                // stays valid for any mix of filters.
                commandText.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    commandText.Append(" AND (Company LIKE @name OR Name2 LIKE @name OR Street LIKE @name OR Zipcode LIKE @name OR City LIKE @name ");
                    commandText.Append("OR AddressAddition LIKE @name OR AddressAddition2 LIKE @name OR AddressAddition3 LIKE @name OR Firstname LIKE @name ");
                    commandText.Append("OR Lastname LIKE @name OR Tel LIKE @name OR Tel2 LIKE @name OR Mobile LIKE @name OR Fax LIKE @name OR Email LIKE @name ");
                    commandText.Append("OR WebAddress LIKE @name OR CustomerNumber LIKE @name OR AccountNumber LIKE @name OR Addition LIKE @name OR Addition2 LIKE @name OR Addition3 LIKE @name ");
                    commandText.Append("OR Details LIKE @name OR BankCode LIKE @name OR BankName LIKE @name OR BankAccountNumber LIKE @name ");
                    commandText.Append("OR BankIBAN LIKE @name OR BankBIC LIKE @name OR BankAccountHolder LIKE @name OR BankStreet LIKE @name OR BankZipcode LIKE @name ");
                    commandText.Append("OR BankCity LIKE @name OR BankPayPal LIKE @name OR BankCode2 LIKE @name OR BankName2 LIKE @name OR BankAccountNumber2 LIKE @name ");
                    commandText.Append("OR BankIBAN2 LIKE @name OR BankBIC2 LIKE @name OR BankAccountHolder2 LIKE @name OR BankStreet2 LIKE @name OR BankZipcode2 LIKE @name ");
                    commandText.Append("OR BankCity2 LIKE @name OR BankPayPal2 LIKE @name)");
                    // One parameter is shared by all the LIKE comparisons; for text "mei" it
                    // becomes "%mei%", matching the text anywhere in any listed column.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                // The column name is concatenated into the SQL text rather than bound, so the
                // pattern only lets through a letter or underscore followed by letters, digits,
                // underscores or dots (for example "City" or "p.City"); any other name silently
                // drops this condition.
                if (!string.IsNullOrEmpty(filterColumn) && !string.IsNullOrEmpty(filterDetail)
                    && Regex.IsMatch(filterColumn, @"^[A-Za-z_][A-Za-z0-9_.]*$"))
                {
                    commandText.Append(" AND " + filterColumn + " LIKE @filterDetail ");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@filterDetail", "%" + filterDetail + "%"));
                }

                if (!string.IsNullOrEmpty(groupHashcode))
                {
                    // No wildcards are added to the group hashcode, so the LIKE pattern is the
                    // whole hashcode.
                    commandText.Append(" AND PersonGroupHashcode LIKE @personGroupHashcode");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@personGroupHashcode", groupHashcode));
                }

                if (client != null)
                {
                    // A person passes if linked to this client in personclients, if their
                    // PersonType is neither 1 nor 2, or if they have no personclients rows at all.
                    commandText.Append(" AND ( EXISTS( SELECT 1 FROM personclients pc WHERE pc.PersonHashcode = person.Hashcode AND pc.ClientHashcode = @clientHashcode ) OR ( PersonType <> 1 AND PersonType <> 2 )  OR NOT EXISTS ( SELECT 1 FROM personclients pc WHERE pc.PersonHashcode = person.Hashcode ) )");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@clientHashcode", client.Hashcode));
                }

                command.CommandText = commandText.ToString();
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            List<Person> persons2 = new List<Person>();
            // Hashcodes come in the reader's order, as the query has no ORDER BY;
            // includePersonUsers is passed on so GetPerson can resolve user rows too.
            hashcodesResult.ForEach(delegate (string hashcode)
            {
                persons2.Add(dataCollection.GetPerson(hashcode, includePersonUsers));
            });

            // GetPerson can yield null for a hashcode, and those entries are dropped here.
            return persons2.Where(delegate (Person p)
            {
                return p != null;
            }).ToList();
        }
    }
}
