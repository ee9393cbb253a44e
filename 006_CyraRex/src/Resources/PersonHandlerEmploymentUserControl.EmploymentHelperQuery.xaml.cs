/*
 * Looks up where given persons, vehicles and article instances are booked and returns one flat row
 * per booking. One query joins two SELECTs with UNION ALL: current assignments come from
 * positionarticles joined to positions and article instances, and declined time requests come from
 * timerequests joined to positions. The filter helper builds matching IN lists for both halves
 * from one shared set of parameters. This has to happen inside the queued callback, before
 * CommandText is set. The callback fills the list that the method returns.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CyraRex.Resources
{
    public partial class PersonHandlerEmploymentUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// One row of the booking query. All name, comment and hashcode values are read from the
        /// reader as strings.
        /// </summary>
        internal class ArticlePersonTransportEmploymentHelper
        {
            public string PositionHashcode { get; set; }

            public string PositionName { get; set; }

            public string PositionComment { get; set; }

            public string ProcessHashcode { get; set; }

            public string ArticleHashcode { get; set; }

            /// <summary>
            /// For assigned rows this is filled from the article instance's SupplierHashcode
            /// column.
            /// </summary>
            public string PersonHashcode { get; set; }

            public string TransportHashcode { get; set; }

            /// <summary>
            /// Nullable because the reader converts a database null to null instead of failing.
            /// </summary>
            public DateTime? FirstWorkingDay { get; set; }

            public DateTime? LastWorkingDay { get; set; }

            public string BackgroundColorCode { get; set; }

            /// <summary>
            /// A declined booking: its time request was declined, so the article, person or
            /// vehicle is no longer assigned to the position.
            /// </summary>
            public bool IsDeclined { get; set; }
        }

        /// <summary>
        /// Collects the bookings of the given persons, vehicles or article instances (a null or
        /// empty list is left out): every position they are assigned to, with the position's
        /// working days, and every declined time request, with its own start and end.
        /// </summary>
        internal static List<ArticlePersonTransportEmploymentHelper> SelectArticlePersonTransportEmploymentHelper(DataCollection dataCollection, List<Person> persons, List<Transport> transports, List<ArticleInstance> articles)
        {
            List<ArticlePersonTransportEmploymentHelper> result = new List<ArticlePersonTransportEmploymentHelper>();

            // Null entries are dropped and a null list becomes an empty one, so later steps can
            // read Count with no null checks.
            List<string> personHashcodes = persons?.Where(p => p != null).Select(p => p.Hashcode).ToList() ?? new List<string>();
            List<string> transportHashcodes = transports?.Where(t => t != null).Select(t => t.Hashcode).ToList() ?? new List<string>();
            List<string> articleHashcodes = articles?.Where(a => a != null).Select(a => a.Hashcode).ToList() ?? new List<string>();

            // With no hashcodes both filters would stay empty and the WHERE clauses would end in
            // "AND ()", which is invalid SQL, so return the empty list at once.
            if (personHashcodes.Count == 0 && transportHashcodes.Count == 0 && articleHashcodes.Count == 0)
            {
                return result;
            }

            dataCollection.Client.QueueDbCommand(string.Empty, (command) =>
            {
                StringBuilder assignedFilter = new StringBuilder();
                StringBuilder declinedFilter = new StringBuilder();
                // On the assigned side persons match the article instance's SupplierHashcode, on
                // the declined side they match the request's PersonHashcode. The values are bound
                // as @person0, @person1, and so on.
                AppendHashcodeFilter(dataCollection, command, assignedFilter, declinedFilter, "ai.SupplierHashcode", "tr.PersonHashcode", "@person", personHashcodes);
                AppendHashcodeFilter(dataCollection, command, assignedFilter, declinedFilter, "ai.TransportHashcode", "tr.TransportHashcode", "@transport", transportHashcodes);
                AppendHashcodeFilter(dataCollection, command, assignedFilter, declinedFilter, "ai.Hashcode", "tr.ArticleHashcode", "@article", articleHashcodes);
                // The declined status is bound as a parameter and compared in the second SELECT.
                command.Parameters.Add(dataCollection.Client.CreateParameter("@declined", BookingConfirmationStatus.Declined.NumericValue));

                StringBuilder sql = new StringBuilder();
                sql.AppendLine("SELECT pos.ProcessHashcode, pos.Hashcode AS PositionHashcode, pos.Comment AS PositionComment,");
                // MIN keeps one name per position even when the position has several texts, so
                // each assignment yields one row. The name is null when the position has no text.
                sql.AppendLine(" (SELECT MIN(pt.Name) FROM positiontexts pt WHERE pt.OwnerHashcode = pos.Hashcode) AS PositionName,");
                sql.AppendLine(" ai.Hashcode AS ArticleHashcode, ai.SupplierHashcode AS PersonHashcode, ai.TransportHashcode,");
                // The constant 0 or 1 marks which half a row comes from. Both halves must list the
                // same columns in the same order for UNION ALL.
                sql.AppendLine(" pos.FirstWorkingDay, pos.LastWorkingDay, 0 AS IsDeclined");
                sql.AppendLine("FROM positionarticles pa");
                sql.AppendLine("INNER JOIN positions pos ON pos.Hashcode = pa.PositionHashcode");
                sql.AppendLine("INNER JOIN articleinstances ai ON ai.Hashcode = pa.ArticleHashcode");
                // Only column and parameter names are concatenated into the SQL; the hashcodes
                // themselves travel as parameters.
                sql.AppendLine("WHERE pa.Deleted = 0 AND pos.Deleted = 0 AND (" + assignedFilter + ")");
                // UNION ALL keeps duplicates, so a person both assigned to and declined for one
                // position yields two rows.
                sql.AppendLine("UNION ALL");
                sql.AppendLine("SELECT tr.ProcessHashcode, tr.PositionHashcode, pos.Comment AS PositionComment,");
                sql.AppendLine(" (SELECT MIN(pt.Name) FROM positiontexts pt WHERE pt.OwnerHashcode = pos.Hashcode) AS PositionName,");
                sql.AppendLine(" tr.ArticleHashcode, tr.PersonHashcode, tr.TransportHashcode,");
                sql.AppendLine(" tr.Start AS FirstWorkingDay, tr.End AS LastWorkingDay, 1 AS IsDeclined");
                sql.AppendLine("FROM timerequests tr");
                sql.AppendLine("INNER JOIN positions pos ON pos.Hashcode = tr.PositionHashcode");
                // The timerequests table marks deletion with IsDeleted, while positions uses
                // Deleted.
                sql.AppendLine("WHERE tr.IsDeleted = 0 AND pos.Deleted = 0 AND tr.BookingConfirmationStatus = @declined AND (" + declinedFilter + ")");
                command.CommandText = sql.ToString();

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(new ArticlePersonTransportEmploymentHelper()
                        {
                            ProcessHashcode = reader.ToString("ProcessHashcode"),
                            PositionHashcode = reader.ToString("PositionHashcode"),
                            PositionName = reader.ToString("PositionName"),
                            PositionComment = reader.ToString("PositionComment"),
                            ArticleHashcode = reader.ToString("ArticleHashcode"),
                            PersonHashcode = reader.ToString("PersonHashcode"),
                            TransportHashcode = reader.ToString("TransportHashcode"),
                            FirstWorkingDay = reader.ToNullableDateTime("FirstWorkingDay"),
                            LastWorkingDay = reader.ToNullableDateTime("LastWorkingDay"),
                            IsDeclined = reader.ToLong("IsDeclined") == 1
                        });
                    }
                }
            });

            return result;
        }

        /// <summary>
        /// Adds "column IN (@name0, @name1, ...)" for both parts of the query, ORed to what is
        /// there, with one parameter per hashcode.
        /// </summary>
        private static void AppendHashcodeFilter(DataCollection dataCollection, System.Data.IDbCommand command, StringBuilder assignedFilter, StringBuilder declinedFilter, string assignedColumn, string declinedColumn, string parameterName, List<string> hashcodes)
        {
            // An empty list adds nothing, which avoids an invalid "IN ()".
            if (hashcodes.Count == 0)
            {
                return;
            }

            List<string> parameterNames = new List<string>();
            // For example, hashcodes ["a", "b"] with "@person" become @person0 = "a" and @person1
            // = "b".
            for (int i = 0; i < hashcodes.Count; i++)
            {
                parameterNames.Add(parameterName + i);
                command.Parameters.Add(dataCollection.Client.CreateParameter(parameterName + i, hashcodes[i]));
            }

            // Both builders grow in step, so one check on assignedFilter serves both. After a
            // person filter, the transport call appends " OR ai.TransportHashcode IN
            // (@transport0)".
            string separator = assignedFilter.Length > 0 ? " OR " : string.Empty;
            assignedFilter.Append(separator + assignedColumn + " IN (" + string.Join(", ", parameterNames) + ")");
            // The declined filter reuses the same parameter names, so each value is bound once and
            // referenced in both halves.
            declinedFilter.Append(separator + declinedColumn + " IN (" + string.Join(", ", parameterNames) + ")");
        }
    }
}
