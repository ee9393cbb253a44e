/*
 * Searches book entries by text and by customer and returns them through BookEntries.EnsureLoaded.
 * Unlike most of the other filters, it queries the database even with empty text and no persons,
 * reading every non-deleted entry's hashcode in that case. The query joins each entry to its
 * non-deleted customer person and adds optional text, person and limit clauses. The number of
 * hashcodes found is reported through resultCount.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class BookEntrySqlFilter
    {
        public static List<BookEntry> Filter(DataCollection dataCollection, string text, List<Person> persons, int limit, out int resultCount)
        {
            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, (command) =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT b.Hashcode");
                sql.AppendLine("FROM bookentries b");
                // The LEFT JOIN keeps entries without a matching person; their p columns are NULL,
                // so they can match only on the entry's own fields.
                sql.AppendLine("LEFT JOIN person p ON b.CustomerHashcode = p.Hashcode AND p.Deleted = 0 ");
                sql.AppendLine("WHERE b.Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    sql.Append(" AND ( b.ExternalID LIKE @text");
                    sql.Append(" OR b.DebtorNumber LIKE @text");
                    sql.Append(" OR b.InvoiceNumber LIKE @text");
                    sql.Append(" OR p.Company LIKE @text");
                    sql.Append(" OR p.Firstname LIKE @text");
                    sql.Append(" OR p.Lastname LIKE @text )");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@text", "%" + text + "%"));
                }

                if (persons != null && persons.Any())
                {
                    // Null entries are dropped before numbering, so the parameter indexes stay
                    // consecutive.
                    persons = persons.Where(person => person != null).ToList();

                    // Builds one numbered parameter per person: two persons give " AND p.Hashcode
                    // IN(@person0,@person1)". Entries with no joined person never satisfy this IN
                    // test.
                    List<string> parameterNames = new List<string>();
                    for (int i = 0; i < persons.Count; i++)
                    {
                        string parameterName = "@person" + i;
                        parameterNames.Add(parameterName);
                        command.Parameters.Add(dataCollection.Client.CreateParameter(parameterName, persons[i].Hashcode));
                    }

                    sql.Append(" AND p.Hashcode IN(" + string.Join(",", parameterNames) + ")");
                }

                if (limit > 0)
                {
                    // With a positive limit, the newest entries by Date come first and only that
                    // many rows are read; zero or less leaves the result unordered and uncapped.
                    sql.Append(" ORDER BY Date DESC");
                    sql.Append(string.Format(" LIMIT {0}", limit));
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

            resultCount = hashcodesResult.Count;

            return dataCollection.BookEntries.EnsureLoaded(hashcodesResult);
        }
    }
}
