/*
 * Searches customers with one SQL query over the person table, adding a condition for each filter
 * that is set. The filters are free text across address, contact and bank columns, a chosen
 * column, person groups, the blocked flag, person variations, assignments and visibility for a
 * client. The query always runs, even when every filter is empty. The matching hash codes give the
 * count returned through resultCount, and then select Customer objects from the in-memory
 * PersonCustomer collection.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class CustomerSqlFilter
    {
        public static List<Customer> Filter(DataCollection dataCollection, string text, string filterColumn, string filterDetail, List<PersonGroup> groups, bool? blocked, List<PersonVariation> variations, List<Assignment> assignments, Client client, int limit, out int resultCount)
        {
            List<string> hashcodesResult = new List<string>();
            // The out parameter must be assigned before the lambda, since C# does not allow an out
            // parameter to be used inside one. The real count is set after the query.
            resultCount = 0;

            dataCollection.Client.QueueDbCommand(string.Empty, (command) => {
                StringBuilder query = new StringBuilder();
                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM person");
                query.AppendLine("WHERE Deleted = 0");
                query.Append(" AND PersonType = @personType");
                command.Parameters.Add(dataCollection.Client.CreateParameter("@personType", PersonType.Customer.NumericValue));

                //TEXT
                if (!string.IsNullOrEmpty(text))
                {
                    query.Append(" AND (Company LIKE @name OR Name2 LIKE @name OR Street LIKE @name OR Zipcode LIKE @name OR City LIKE @name ");
                    query.Append("OR AddressAddition LIKE @name OR AddressAddition2 LIKE @name OR AddressAddition3 LIKE @name OR Firstname LIKE @name ");
                    query.Append("OR Lastname LIKE @name OR Tel LIKE @name OR Tel2 LIKE @name OR Mobile LIKE @name OR Fax LIKE @name OR Email LIKE @name ");
                    query.Append("OR WebAddress LIKE @name OR CustomerNumber LIKE @name OR Addition LIKE @name OR Addition2 LIKE @name OR Addition3 LIKE @name ");
                    query.Append("OR Details LIKE @name OR BankCode LIKE @name OR BankName LIKE @name OR BankAccountNumber LIKE @name ");
                    query.Append("OR BankIBAN LIKE @name OR BankBIC LIKE @name OR BankAccountHolder LIKE @name OR BankStreet LIKE @name OR BankZipcode LIKE @name ");
                    query.Append("OR BankCity LIKE @name OR BankPayPal LIKE @name OR BankCode2 LIKE @name OR BankName2 LIKE @name OR BankAccountNumber2 LIKE @name ");
                    query.Append("OR BankIBAN2 LIKE @name OR BankBIC2 LIKE @name OR BankAccountHolder2 LIKE @name OR BankStreet2 LIKE @name OR BankZipcode2 LIKE @name ");
                    query.Append("OR BankCity2 LIKE @name OR BankPayPal2 LIKE @name)");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                //Filter
                if (!string.IsNullOrEmpty(filterColumn) && !string.IsNullOrEmpty(filterDetail) && Regex.IsMatch(filterColumn, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                {
                    query.Append(" AND " + filterColumn + " LIKE @filterDetail ");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@filterDetail", "%" + filterDetail + "%"));
                }

                // The non-null count check keeps an empty "IN ( )" out of the SQL when the list
                // holds only nulls.
                if (groups != null && groups.Count(g => g != null) > 0)
                {
                    query.Append(" AND PersonGroupHashcode IN ( ");

                    var paramStrings = new List<string>();
                    for (var i = 0; i < groups.Count; i++)
                    {
                        if (groups[i] != null)
                        {
                            // Parameter names use the list position, so skipped nulls leave gaps:
                            // groups [g0, null, g2] give IN ( @personGroupHashcode0,
                            // @personGroupHashcode2 ).
                            var pName = $"@personGroupHashcode{i}";
                            command.Parameters.Add(dataCollection.Client.CreateParameter(pName, groups[i].Hashcode));
                            paramStrings.Add(pName);
                        }
                    }

                    query.Append(string.Join(", ", paramStrings) ?? "");
                    query.Append(" ) ");
                }

                //blocked
                if (blocked!=null)
                {
                    // A null blocked value keeps both blocked and unblocked customers, while true
                    // or false selects one side.
                    query.Append(" AND Block = @blocked");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@blocked", blocked.Value));
                }

                if (variations != null && variations.Count(p => p != null) > 0)
                {
                    // Variations form an OR chain inside parentheses, and first suppresses the
                    // leading OR. For example, [v0, v1] gives ( PersonVariation =
                    // @personVariation0 OR PersonVariation = @personVariation1 ).
                    query.Append(" AND ( ");
                    bool first = true;
                    for (var i = 0; i < variations.Count; i++)
                    {
                        if (variations[i] != null)
                        {
                            var pName = $"@personVariation{i}";
                            if (!first)
                            {
                                query.Append(" OR ");
                            }
                            query.Append(" PersonVariation = " + pName);
                            command.Parameters.Add(dataCollection.Client.CreateParameter(pName, variations[i].NumericValue));
                            first = false;
                        }
                    }
                    query.Append(" ) ");
                }

                if (assignments!=null && assignments.Count(a => a != null) > 0)
                {
                    // Built like the group condition, with parameter names made of
                    // @personassignments followed by the list position.
                    query.Append(" AND AssignmentHashcode IN ( ");

                    var paramStrings = new List<string>();
                    for (var i = 0; i < assignments.Count; i++)
                    {
                        if (assignments[i] != null)
                        {
                            var pName = $"@personassignments{i}";
                            command.Parameters.Add(dataCollection.Client.CreateParameter(pName, assignments[i].Hashcode));
                            paramStrings.Add(pName);
                        }
                    }

                    query.Append(string.Join(", ", paramStrings) ?? "");
                    query.Append(" ) ");
                }

                if (client!=null)
                {
                    // A customer is kept when it is linked to this client in personclients, when
                    // it has no personclients rows at all, or when a clients row names it as
                    // CustomerHashcode.
                    query.Append(" AND ( EXISTS( SELECT 1 FROM personclients pc WHERE pc.PersonHashcode = person.Hashcode AND pc.ClientHashcode = @clientHashcode ) OR NOT EXISTS ( SELECT 1 FROM personclients pc WHERE pc.PersonHashcode = person.Hashcode ) OR EXISTS ( SELECT 1 FROM clients c WHERE c.CustomerHashcode = person.Hashcode ) )");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@clientHashcode", client.Hashcode));
                }

                // A positive limit sorts by company, then by variation, and caps the rows. Zero or
                // below leaves the SQL both unsorted and uncapped.
                if(limit>0)
                {
                    query.Append(" ORDER BY Company ASC, PersonVariation ASC");
                    query.Append($" LIMIT {limit}");
                }

                command.CommandText = query.ToString();

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            // resultCount counts database rows, which the limit caps. It can differ from the
            // returned list's length when a hash code has no loaded customer in PersonCustomer.
            resultCount = hashcodesResult.Count;

            // The HashSet makes each membership test constant time. The result follows the order
            // of PersonCustomer, not the ORDER BY of the query.
            var hashSet = new HashSet<string>(hashcodesResult);

            return dataCollection.PersonCustomer.Where(a => hashSet.Contains(a.Hashcode)).ToList();
        }
    }
}
