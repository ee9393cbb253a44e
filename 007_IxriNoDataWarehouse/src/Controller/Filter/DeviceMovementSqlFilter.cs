/*
 * Selects device movements by a combination of optional criteria. A SQL query over non-deleted
 * devicemovements rows gathers hashcodes by text, plausibility, stocktaking, direction, person,
 * process, release group, booking variation and a booking date range. The matching movements are
 * then taken from the in-memory collection, and an optional article summary narrows them further.
 * There is no shortcut when no criteria are set, so the query always runs and then matches every
 * non-deleted row.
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
    public class DeviceMovementSqlFilter
    {
        public static List<DeviceMovement> Filter(DataWarehouse.DataCollection dataCollection, string text, bool hidePlausible, bool hideStocktaking, MovementTyp movementTyp, string processHash, string personHash, string releaseGroupHash, BookingVariation bookingVariation, DateTime? start, DateTime? end, ArticleSummary summary)
        {
            List<string> hashcodesResult = new List<string>();
            dataCollection.Client.QueueDbCommand(string.Empty, (command =>
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("SELECT Hashcode");
                query.AppendLine("FROM devicemovements");
                query.AppendLine("WHERE isDeleted = 0");

                if (!string.IsNullOrEmpty(text))
                {
                    // The text is searched in both Amount and ScannerFileIdentification, so a text
                    // of 5 also matches any amount containing the digit 5.
                    query.Append(" AND ( Amount LIKE @amount OR ScannerFileIdentification LIKE @amount )");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@amount", "%" + text + "%"));
                }

                if (hidePlausible)
                {
                    query.Append(" AND IsPlausible = 0");
                }

                if (hideStocktaking)
                {
                    query.Append(" AND IsStocktaking = 0");
                }

                // The direction is read from the sign of Amount. Incoming keeps negative amounts
                // and Outgoing keeps positive ones, so a movement with amount zero is dropped by
                // either choice and kept only by All.
                if (movementTyp != MovementTyp.All)
                {
                    if (movementTyp == MovementTyp.Incoming)
                    {
                        query.Append(" AND Amount < 0");
                    }

                    if (movementTyp == MovementTyp.Outgoing)
                    {
                        query.Append(" AND Amount > 0");
                    }
                }
                if (!string.IsNullOrEmpty(personHash))
                {
                    // A person matches either as the one recorded on the movement or as its
                    // returner, and both tests use the same parameter.
                    query.Append(" AND ( PersonHashcode = @personHashcode");
                    query.Append(" OR PersonReturnerHashcode = @personHashcode )");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@personHashcode", personHash));
                }

                if (!string.IsNullOrEmpty(processHash))
                {
                    query.Append(" AND ProcessHashcode = @processHashcode");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@processHashcode", processHash));
                }

                if (!string.IsNullOrEmpty(releaseGroupHash))
                {
                    query.Append(" AND ReleaseGroupHashcode = @releaseGroupHashcode");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@releaseGroupHashcode", releaseGroupHash));
                }

                if (bookingVariation!=null)
                {
                    query.Append(" AND BookingVariation = @bookingVariation");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@bookingVariation", bookingVariation.NumericValue));
                }

                if (start != null)
                {
                    DateTime dateStart = (DateTime)start;
                    query.Append(" AND BookingDate >= @bookingDateStart");
                    // The date is sent as year-month-day text without zero padding, so month 3 is
                    // written as 3, not 03.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@bookingDateStart", String.Format("{0}-{1}-{2}", dateStart.Year, dateStart.Month, dateStart.Day)));
                }

                if (end != null)
                {
                    // One day is added so that the exclusive bound still includes the whole end
                    // day. An end on day 10 gives a bound of day 11 and keeps bookings made late
                    // on day 10.
                    DateTime dateEnd = ((DateTime)end).AddDays(1);
                    query.Append(" AND BookingDate < @bookingDateEnd");
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@bookingDateEnd", String.Format("{0}-{1}-{2}", dateEnd.Year, dateEnd.Month, dateEnd.Day)));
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

            // EnsureLoaded is called with the found hashcodes before the collection is searched,
            // because the next line looks only at entries the collection holds.
            dataCollection.DeviceMovements.EnsureLoaded(hashcodesResult, null);
            // IsDeleted is checked again on the objects, so a movement flagged deleted in memory
            // is left out even when its row matched the query.
            var result = dataCollection.DeviceMovements.Where(d => !d.IsDeleted && hashcodesResult.Contains(d.Hashcode)).ToList();

            if (summary != null)
            {
                // A summary without ArticleInstances leaves the list unchanged. With them, only
                // movements whose article is among those instances are kept, and movements with no
                // article are dropped.
                if (summary.ArticleInstances != null)
                {
                    List<DeviceMovement> summaryResult = new List<DeviceMovement>();
                    foreach (DeviceMovement deviceMovement in result)
                    {
                        if (deviceMovement.Article != null)
                        {
                            if (summary.ArticleInstances.Contains(deviceMovement.Article))
                            {
                                summaryResult.Add(deviceMovement);
                            }
                        }
                    }
                    result = summaryResult;
                }
            }
            return result;
        }
    }
}
