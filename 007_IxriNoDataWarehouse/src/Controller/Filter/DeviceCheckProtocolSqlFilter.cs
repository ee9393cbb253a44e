/*
 * Filters device check protocols by article name text, by creating agent and by a creation date
 * range, optionally capped to the newest entries. Each filter is optional and adds its own AND
 * clause with a parameter. The hashcodes read from the database are then matched against
 * dataCollection.DeviceCheckProtocols, and archived protocols are dropped there. resultCount holds
 * the number of database hits, taken before that archive check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class DeviceCheckProtocolSqlFilter
    {
        public static List<DeviceCheckProtocol> Filter(
            DataCollection dataCollection,
            string text,
            PersonUser agent,
            DateTime? start,
            DateTime? end,
            int limit,
            out int resultCount)
        {
            resultCount = 0;
            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, (command) =>
            {
                StringBuilder sql = new StringBuilder();

                sql.AppendLine("SELECT Hashcode");
                sql.AppendLine("FROM devicecheckprotocols");
                sql.AppendLine("WHERE Deleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    sql.Append(" AND ArticleNamePrecalculated LIKE @name ");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@name", "%" + text + "%"));
                }

                if (agent != null)
                {
                    sql.Append(" AND CreatedByHashcode = @createdByHashcode");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@createdByHashcode", agent.Hashcode));
                }

                if (start != null)
                {
                    DateTime dateStart = (DateTime)start;
                    sql.Append(" AND Created >= @start");
                    // The start is moved to midnight, so a start of 14:30 still takes in
                    // everything created earlier that day.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@start", new DateTime(dateStart.Year, dateStart.Month, dateStart.Day, 0, 0, 0)));
                }

                if (end != null)
                {
                    DateTime dateEnd = (DateTime)end;
                    sql.Append(" AND Created <= @end");
                    // The end is moved to 23:59:59 of its day, so an end at 09:00 still takes in
                    // entries created later that day.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@end", new DateTime(dateEnd.Year, dateEnd.Month, dateEnd.Day, 23, 59, 59)));
                }

                if (limit > 0)
                {
                    // A positive limit keeps only the newest protocols by Created; zero or less
                    // applies neither ordering nor cap.
                    sql.Append(" ORDER BY Created DESC");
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

            // Counts SQL rows, so it can be larger than the returned list when some hits are
            // archived or not held in DeviceCheckProtocols.
            resultCount = hashcodesResult.Count;

            return dataCollection.DeviceCheckProtocols.Where(protocol => hashcodesResult.Contains(protocol.Hashcode) && protocol.IsArchived == false).ToList();
        }
    }
}
