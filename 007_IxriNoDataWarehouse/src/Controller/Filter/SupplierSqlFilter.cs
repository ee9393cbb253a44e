/*
 * Builds one SQL query over the person table restricted to supplier rows, adding one AND clause
 * for each criterion that is supplied, and then returns the matching Supplier objects from the
 * data collection's PersonSupplier list. Every value goes in as a command parameter except
 * filterColumn, which becomes a column name after a character check, and limit, which is formatted
 * into the text. resultCount reports how many hashcodes the database returned. Null lists, a null
 * blocked flag, a null client and a limit of zero or less each leave their criterion out.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class SupplierSqlFilter
    {
        public static List<Supplier> Filter(DataCollection dataCollection, string text, string filterColumn, string filterDetail, List<PersonGroup> groups, bool? blocked, List<PersonVariation> variations, List<Assignment> assignments, Client client, int limit, out int resultCount)
        {
            // An out parameter cannot be captured by the lambda, so the real count is taken from
            // hashcodesResult after the query.
            resultCount = 0;

            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, command =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT Hashcode");
                sql.AppendLine("FROM person");
                sql.AppendLine("WHERE Deleted = 0");
                sql.Append(" AND PersonType = @personType");
                command.Parameters.Add(dataCollection.Client.CreateParameter("@personType", PersonType.Supplier.NumericValue));

                if (!string.IsNullOrEmpty(text))
                {
                    // A single @name value is compared against all the listed name, address,
                    // contact, number, note and bank columns, and a row matching any one of them
                    // passes.
                    sql.Append(" AND (Company LIKE @name OR Name2 LIKE @name OR Street LIKE @name OR Zipcode LIKE @name OR City LIKE @name ");
                    sql.Append("OR AddressAddition LIKE @name OR AddressAddition2 LIKE @name OR AddressAddition3 LIKE @name OR Firstname LIKE @name ");
                    sql.Append("OR Lastname LIKE @name OR Tel LIKE @name OR Tel2 LIKE @name OR Mobile LIKE @name OR Fax LIKE @name OR Email LIKE @name ");
                    sql.Append("OR WebAddress LIKE @name OR CustomerNumber LIKE @name OR Addition LIKE @name OR Addition2 LIKE @name OR Addition3 LIKE @name ");
                    sql.Append("OR Details LIKE @name OR BankCode LIKE @name OR BankName LIKE @name OR BankAccountNumber LIKE @name ");
                    sql.Append("OR BankIBAN LIKE @name OR BankBIC LIKE @name OR BankAccountHolder LIKE @name OR BankStreet LIKE @name OR BankZipcode LIKE @name ");
                    sql.Append("OR BankCity LIKE @name OR BankPayPal LIKE @name OR BankCode2 LIKE @name OR BankName2 LIKE @name OR BankAccountNumber2 LIKE @name ");
                    sql.Append("OR BankIBAN2 LIKE @name OR BankBIC2 LIKE @name OR BankAccountHolder2 LIKE @name OR BankStreet2 LIKE @name OR BankZipcode2 LIKE @name ");
                    sql.Append("OR BankCity2 LIKE @name OR BankPayPal2 LIKE @name)");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                // filterColumn is written straight into the SQL as a column name, so it is
                // accepted only when every character is a letter, digit or underscore; "City"
                // passes, while "City;x" or "a b" drops the whole clause.
                if (!string.IsNullOrEmpty(filterColumn) && !string.IsNullOrEmpty(filterDetail) && filterColumn.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
                {
                    sql.Append(" AND " + filterColumn + " LIKE @filterDetail ");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@filterDetail", "%" + filterDetail + "%"));
                }

                // If every group entry is null, the criterion is skipped so the SQL never ends
                // with an empty "IN ( )".
                if (groups != null && groups.Count(g => g != null) > 0)
                {
                    // Keys carry the list index, so null entries leave gaps: groups [g0, null, g2]
                    // produce "IN ( @personGroupHashcode0, @personGroupHashcode2 )".
                    sql.Append(" AND PersonGroupHashcode IN ( ");
                    List<string> parameters = new List<string>();
                    for (int i = 0; i < groups.Count; i++)
                    {
                        if (groups[i] != null)
                        {
                            string key = string.Format("@personGroupHashcode{0}", i);
                            command.Parameters.Add(dataCollection.Client.CreateParameter(key, groups[i].Hashcode));
                            parameters.Add(key);
                        }
                    }
                    sql.Append(string.Join(", ", parameters));
                    sql.Append(" ) ");
                }

                if (blocked.HasValue)
                {
                    // A null blocked value means no restriction, while true or false selects
                    // blocked or unblocked rows through the Block column.
                    sql.Append(" AND Block = @blocked");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@blocked", blocked.Value));
                }

                if (variations != null)
                {
                    // Variations are joined with OR inside parentheses so they do not bind to the
                    // earlier AND clauses; [v0, null, v2] gives "( PersonVariation =
                    // @personVariation0 OR PersonVariation = @personVariation2 )", and the
                    // firstVariation flag keeps the OR off the first non-null entry.
                    if (variations.Count(v => v != null) > 0)
                    {
                        sql.Append(" AND ( ");
                        bool firstVariation = true;
                        for (int i = 0; i < variations.Count; i++)
                        {
                            if (variations[i] != null)
                            {
                                string key = string.Format("@personVariation{0}", i);
                                if (!firstVariation)
                                {
                                    sql.Append(" OR ");
                                }
                                firstVariation = false;
                                sql.Append(" PersonVariation = " + key);
                                command.Parameters.Add(dataCollection.Client.CreateParameter(key, variations[i].NumericValue));
                            }
                        }
                        
                        sql.Append(" ) ");
                    }
                }

                // As with groups, an all-null list is skipped rather than yielding an empty "IN ( )".
                if (assignments != null && assignments.Count(a => a != null) > 0)
                {
                    sql.Append(" AND AssignmentHashcode IN ( ");
                    List<string> parameters = new List<string>();
                    for (int i = 0; i < assignments.Count; i++)
                    {
                        if (assignments[i] != null)
                        {
                            string key = string.Format("@personAssignments{0}", i);
                            command.Parameters.Add(dataCollection.Client.CreateParameter(key, assignments[i].Hashcode));
                            parameters.Add(key);
                        }
                    }
                    sql.Append(string.Join(", ", parameters));
                    sql.Append(" ) ");
                }

                if (client != null)
                {
                    // A supplier passes when it is linked to this client in personclients, when it
                    // has no personclients rows at all, or when some client row names it as
                    // SupplierHashcode.
                    sql.Append(" AND ( EXISTS( SELECT 1 FROM personclients pc WHERE pc.PersonHashcode = person.Hashcode AND pc.ClientHashcode = @clientHashcode ) OR NOT EXISTS ( SELECT 1 FROM personclients pc WHERE pc.PersonHashcode = person.Hashcode ) OR EXISTS ( SELECT 1 FROM clients c WHERE c.SupplierHashcode = person.Hashcode ) )");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@clientHashcode", client.Hashcode));
                }

                // ORDER BY and LIMIT are added only for a positive limit, so with limit 0 the row
                // order is whatever the database returns; the limit is a plain int formatted into
                // the text.
                if (limit > 0)
                {
                    sql.Append(" ORDER BY Company ASC, PersonVariation ASC");
                    sql.Append(string.Format(" LIMIT {0}", limit));
                }

                command.CommandText = sql.ToString();

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            // resultCount counts database rows, which can differ from the returned list if a
            // hashcode has no object in PersonSupplier.
            resultCount = hashcodesResult.Count;

            // The set gives constant-time lookups while scanning PersonSupplier, where a list
            // would be searched once per supplier.
            var wrappedHashcodes = new System.Collections.Generic.HashSet<string>(hashcodesResult);

            // The result follows PersonSupplier's order, so the ORDER BY only matters for which
            // rows the LIMIT keeps.
            return dataCollection.PersonSupplier.Where(a => wrappedHashcodes.Contains(a.Hashcode)).ToList();
        }
    }
}
