/*
 * Finds history entries through a database query instead of in memory. The given criteria become
 * conditions on the history table, the query returns the hash codes of matching rows, and those
 * codes are looked up in dataCollection.History. All conditions are joined with AND, so an entry
 * must meet every criterion passed in. Only the conditions whose argument is set are added, each
 * with its own named parameter. When no criterion is set, the database is skipped and a copy of
 * the whole history is returned.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Filter
{
    public class HistorySqlFilter
    {
        /// <summary>
        /// A zero NumericValue for action or participator type, a null user and a null date each
        /// mean no restriction on that column.
        /// </summary>
        public static List<History> Filter(DataCollection dataCollection, HistoryAction historyAction, PersonUser personUser, HistoryParticipatorType historyParticipatorType, DateTime? dateTime)
        {
            #region NicePractice

            // Fast path: with every criterion unset the query would match everything, so the
            // in-memory history is copied instead.
            if (historyAction == null || historyAction.NumericValue == 0)
            {
                if (personUser == null)
                {
                    if (historyParticipatorType == null || historyParticipatorType.NumericValue == 0)
                    {
                        if (dateTime == null)
                        {
                            return dataCollection.History.ToList();
                        }
                    }
                }
            }

            #endregion

            // Filled by the query callback; the collection's indexer turns these codes into
            // History objects at the end.
            List<string> hashcodesResult = new List<string>();

            dataCollection.Client.QueueDbCommand(string.Empty, command => 
            {
                StringBuilder queryStringBuilder = new StringBuilder();

                queryStringBuilder.AppendLine("SELECT Hashcode");
                queryStringBuilder.AppendLine("FROM history");
                // Excludes rows with an empty Hashcode and gives the later conditions a WHERE
                // clause to attach to with AND.
                queryStringBuilder.AppendLine("WHERE Hashcode!=''");

                if (historyAction != null && historyAction.NumericValue != 0)
                {
                    queryStringBuilder.Append(" AND Action = @historyAction ");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@historyAction", historyAction.NumericValue));
                }

                if (personUser != null)
                {
                    queryStringBuilder.Append(" AND CreatedByHashcode = @personUser ");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@personUser", personUser.Hashcode));
                }

                // An ordinary participator type adds one condition that matches SourceType or
                // TargetType. The UNDEFINED type adds none, and Process is handled by the next
                // block.
                if (historyParticipatorType != null && (historyParticipatorType != HistoryParticipatorType.GetType(dataCollection.Configuration, "UNDEFINED")) && historyParticipatorType != HistoryParticipatorType.Process)
                {
                    queryStringBuilder.Append("AND (SourceType = @historyParticipatorType OR TargetType = @historyParticipatorType) ");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@historyParticipatorType", historyParticipatorType.NumericValue));
                }

                // Process stands for a group of document types: an entry matches when its source
                // or target is any of them. For example, an entry whose TargetType holds the
                // INVOICE value passes, even though neither side holds the Process value itself.
                if (historyParticipatorType != null && historyParticipatorType == HistoryParticipatorType.Process)
                {
                    queryStringBuilder.Append("AND (");

                    queryStringBuilder.Append(" (SourceType = @offer OR TargetType = @offer) ");
                    queryStringBuilder.Append("OR (SourceType = @orderConfirmation OR TargetType = @orderConfirmation) ");
                    queryStringBuilder.Append("OR (SourceType = @proformaInvoice OR TargetType = @proformaInvoice) ");
                    queryStringBuilder.Append("OR (SourceType = @invoice OR TargetType = @invoice) ");
                    queryStringBuilder.Append("OR (SourceType = @deliveryNote OR TargetType = @deliveryNote) ");
                    queryStringBuilder.Append("OR (SourceType = @combinedInvoiceAndDeliveryNote OR TargetType = @combinedInvoiceAndDeliveryNote) ");
                    queryStringBuilder.Append("OR (SourceType = @returnDelivery OR TargetType = @returnDelivery) ");
                    queryStringBuilder.Append("OR (SourceType = @creditNote OR TargetType = @creditNote) ");
                    queryStringBuilder.Append("OR (SourceType = @inquiry OR TargetType = @inquiry) ");
                    queryStringBuilder.Append("OR (SourceType = @order OR TargetType = @order) ");
                    queryStringBuilder.Append("OR (SourceType = @reli OR TargetType = @reli) ");

                    queryStringBuilder.Append(")");

                    // Each parameter takes the NumericValue of the type looked up by name in the
                    // configuration. Two of the eleven parameters carry the same RELI value, so
                    // ten distinct types are checked.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@offer", HistoryParticipatorType.GetType(dataCollection.Configuration, "OFFER").NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@orderConfirmation", HistoryParticipatorType.GetType(dataCollection.Configuration, "ORDERCONFIRMATION").NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@proformaInvoice", HistoryParticipatorType.GetType(dataCollection.Configuration, "PROFORMAINVOICE").NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@invoice", HistoryParticipatorType.GetType(dataCollection.Configuration, "INVOICE").NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@deliveryNote", HistoryParticipatorType.GetType(dataCollection.Configuration, "DELIVERYNOTE").NumericValue));
                    // The combined invoice and delivery note is the ReLi; there is no type of its own.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@combinedInvoiceAndDeliveryNote", HistoryParticipatorType.GetType(dataCollection.Configuration, "RELI").NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@returnDelivery", HistoryParticipatorType.GetType(dataCollection.Configuration, "RETURNDELIVERY").NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@creditNote", HistoryParticipatorType.GetType(dataCollection.Configuration, "CREDITNOTE").NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@inquiry", HistoryParticipatorType.GetType(dataCollection.Configuration, "INQUIRY").NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@order", HistoryParticipatorType.GetType(dataCollection.Configuration, "ORDER").NumericValue));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@reli", HistoryParticipatorType.GetType(dataCollection.Configuration, "RELI").NumericValue));
                }

                if (dateTime != null)
                {
                    // The date becomes two string parameters that bracket the whole day, from
                    // 00:00:00 to 23:59:59, so the time of day in dateTime is ignored.
                    queryStringBuilder.Append("AND DateTime BETWEEN @startDate AND @endDate ");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@startDate", dateTime.Value.ToString("yyyy-M-dd 00:00:00")));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@endDate", dateTime.Value.ToString("yyyy-M-dd 23:59:59")));
                }

                // Set only after every condition is appended, because each block adds to the query
                // text and the parameter list together.
                command.CommandText = queryStringBuilder.ToString();

                using(IDataReader reader = command.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        // Collects the Hashcode column of each row in the order the reader returns
                        // them.
                        hashcodesResult.Add(ReaderConversion.ToString(reader, "Hashcode"));
                    }
                }
            });

            // Maps the collected hash codes back to History objects held by the collection.
            return dataCollection.History[hashcodesResult];
        }
    }
}
