/*
 * Selects time tracking entries by optional criteria. Commentary text, person, process, trade,
 * project, a date range, a paid flag and a row limit all become conditions or clauses of one SQL
 * query over non-deleted personcrewtimetrackings rows. The hashcodes it returns pick entries from
 * the in-memory TimeTrackings collection. There is no shortcut for empty criteria, so with none
 * set every non-deleted row is matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Controller.Filter

{
    public class TimeTrackingSqlFilter
    {
        /// <summary>
        /// isPaid defaults to -1, which adds no paid condition, while 0 or any positive value is
        /// compared against IsPaid. A limit of zero or less applies no limit.
        /// </summary>
        public static List<TimeTracking> Filter(DataWarehouse.DataCollection dataCollection, string text, string personHash, string processHash,
                                                string tradeHash, string projectHash, DateTime? start, DateTime? end, int limit, int isPaid = -1)
        {
            List<string> hashcodesResult = new List<string>();
            dataCollection.Client.QueueDbCommand(string.Empty, (command =>
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM personcrewtimetrackings");
                query.AppendLine("WHERE isDeleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    query.Append(" AND Commentary LIKE @commentary");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@commentary", "%" + text + "%"));
                }

                if (!string.IsNullOrEmpty(personHash))
                {
                    query.Append(" AND PersonHashcode = @personHashcode");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@personHashcode", personHash));
                }

                if (!string.IsNullOrEmpty(processHash))
                {
                    query.Append(" AND ProcessHashcode = @processHashcode");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@processHashcode", processHash));
                }

                if (!string.IsNullOrEmpty(tradeHash))
                {
                    query.Append(" AND TradeHashcode = @tradeHashcode");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@tradeHashcode", tradeHash));
                }

                if (!string.IsNullOrEmpty(projectHash))
                {
                    query.Append(" AND ProjectHashcode = @projectHashcode");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@projectHashcode", projectHash));
                }

                // The date range takes one of three forms, and with start only, entries starting
                // on or after the start day are kept.
                if (start != null && end == null)
                {
                    DateTime dateStart = (DateTime)start;
                    query.Append(" AND Start >= @start");
                    // Dates are written as year-month-day text without zero padding.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@start", String.Format("{0}-{1}-{2}", dateStart.Year, dateStart.Month, dateStart.Day)));
                }

                if (end != null & start == null)
                {
                    // With end only, the bound is the day after end and is compared against End,
                    // so an end on day 10 keeps entries ending before day 11.
                    DateTime dateEnd = ((DateTime)end).AddDays(1);
                    query.Append(" AND End < @end");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@end", String.Format("{0}-{1}-{2}", dateEnd.Year, dateEnd.Month, dateEnd.Day)));
                }

                // With both dates, Start and End must each fall from the start day up to, but not
                // including, the day after end, so an entry must lie fully inside the range.
                if (end != null && start != null)
                {
                    DateTime dateStart = (DateTime)start;
                    DateTime dateEnd = ((DateTime)end).AddDays(1);
                    query.Append(" AND Start >= @start");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@start", String.Format("{0}-{1}-{2}", dateStart.Year, dateStart.Month, dateStart.Day)));
                    query.Append(" AND Start < @end");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@end", String.Format("{0}-{1}-{2}", dateEnd.Year, dateEnd.Month, dateEnd.Day)));
                    query.Append(" AND End < @end");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@end", String.Format("{0}-{1}-{2}", dateEnd.Year, dateEnd.Month, dateEnd.Day)));
                    query.Append(" AND End >= @start");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@start", String.Format("{0}-{1}-{2}", dateStart.Year, dateStart.Month, dateStart.Day)));
                }

                if (isPaid >= 0)
                {
                    query.Append(" AND IsPaid = @isPaid");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@isPaid", isPaid));
                }

                // ORDER BY and LIMIT select the most recently changed rows, so a limit of 50 keeps
                // the 50 latest by Changed. The returned list follows the collection's order, not
                // this ordering.
                if (limit > 0)
                {
                    query.Append(" ORDER BY Changed DESC");
                    query.Append($" LIMIT {limit}");
                }

                command.CommandText = query.ToString();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            }));

            // Entries are taken from the in-memory collection by hashcode, so a matching row whose
            // entry the collection does not hold is not returned.
            return dataCollection.TimeTrackings.Where(a => hashcodesResult.Contains(a.Hashcode)).ToList();
        }
    }
}
