/*
 * Manages time requests: records that tie a position to a crew person or a transport, with a start
 * and an end. It keeps them in step with a position's articles, fills in their process, position
 * and person skills, and asks the database for overlapping requests and bookings. The status
 * methods share one pattern: update each request, copy the position's working days, apply an
 * optional notice and rate, then store and register it. Confirm and Revoke also change position
 * articles and device flags, rebuild crew order processes and export the process. Mails fill
 * template placeholders from the earliest request and are sent synchronously over SMTP.
 */
using MimeKit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using System.Dynamic;
using System.Data;
using System.Linq.Expressions;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;
using CyraRex.Controller;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Every member is static and the class holds no state of its own. All data is read from and
    /// written to the DataCollection passed in or to DataCollection.CurrentInstance, so both should
    /// refer to the same collection when a caller mixes them.
    /// </summary>
    public class TimeRequestsController
    {
        #region Export constants

        /// <summary>
        /// Placeholder tokens for mail templates. PrepareMail replaces the confirm-link,
        /// decline-link and time-request-list tokens after all property placeholders, so a template
        /// may use them anywhere in its subject or body.
        /// </summary>
        public const string EXPORT_PROPERTY_CONFIRMATION_LINK = "$ActionLinkConfirm";
        public const string EXPORT_PROPERTY_DECLINE_LINK = "$ActionLinkDecline";
        public const string EXPORT_PROPERTY_FIRST_WORKING_DAY = "$PositionFirstWorkingDay";
        public const string EXPORT_PROPERTY_LAST_WORKING_DAY = "$PositionLastWorkingDay";
        public const string EXPORT_PROPERTY_TIMEREQUEST_LIST = "$TimeRequestList";

        #endregion

        #region Create and add | Remove from process and position

        /// <summary>
        /// Brings the time requests of one position in line with its articles and returns the full
        /// working list. Each article on the position that has no request gets a new, stored one.
        /// The first request of an article that is not yet Confirmed is confirmed. Confirmed
        /// requests whose article has left the position are declined. Crew and transport instances
        /// of the ArticleSummary that have no matching request get unstored candidates. The list is
        /// then augmented, with forceCalculation passed on to the concurrency queries.
        /// </summary>
        public static List<TimeRequest> CreateAddRemoveTimeRequestsForPosition(DataCollection dataCollection
            , Position position
            , bool forceCalculation = false
            , TimeRequestMode mode = TimeRequestMode.CREW
            )
        {
            // ArticleSummary must not be null, because the candidate loop below walks its
            // ArticleInstances.
            ArticleSummary articleSummary = position.ArticleSummary;

            // Get the existing time requests for position
            List<TimeRequest> timeRequests = dataCollection.TimeRequests.Index.GetIndexed(tr => tr.PositionHashcode, position.Hashcode).ToList();

            // Group them
            Dictionary<string, List<TimeRequest>> groupedTimeRequests = timeRequests.GroupBy(tr => tr.Article?.Hashcode).ToDictionary(g => g.Key, g => g.ToList());

            // Create time requests where missing
            foreach (ArticleInstance article in position.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article))
            {
                // An article that is not in the groups yields a fresh empty list, so the Any check
                // treats it as having no request without a separate ContainsKey test.
                List<TimeRequest> existingTimeRequestsForArticle = groupedTimeRequests.GetValueOrDefault(article.Hashcode, new List<TimeRequest>());
                if (!existingTimeRequestsForArticle.Any())
                {
                    // The new request gets Undefined and Confirmed as its two statuses. It is
                    // registered in the DataCollection and handed to StoringProcessor at once,
                    // unlike the crew and transport candidates further down.
                    TimeRequest timeRequest = ProcessController.CreateTimeRequestForArticle(position, article, BookingConfirmationStatus.Undefined, BookingConfirmationStatus.Confirmed);
                    dataCollection.TimeRequests.Add(timeRequest);
                    StoringProcessor.HandleStorable(timeRequest);

                    // Keeps the local groups in step. If the position lists the same article
                    // twice, the second pass finds this request in its group and creates no
                    // duplicate.
                    if (groupedTimeRequests.ContainsKey(article.Hashcode))
                    {
                        groupedTimeRequests[article.Hashcode].Add(timeRequest);
                    }
                    else
                    {
                        groupedTimeRequests.Add(article.Hashcode, new List<TimeRequest>() { timeRequest });
                    }

                    // Also added to the working list, so the decline pass below and the returned
                    // list include it.
                    timeRequests.Add(timeRequest);
                }
                else if (existingTimeRequestsForArticle.Any() && existingTimeRequestsForArticle.FirstOrDefault().BookingConfirmationStatus != BookingConfirmationStatus.Confirmed)
                {
                    // Set the time request confirmed
                    TimeRequest existingRequest = existingTimeRequestsForArticle.FirstOrDefault();
                    // Only the first request of the article's group is checked and confirmed.
                    // Further requests for the same article are left as they are.
                    existingRequest.BookingConfirmationStatus = BookingConfirmationStatus.Confirmed;
                    // HasChanged mirrors IsStored, so a request that was never stored is not
                    // flagged as changed.
                    existingRequest.HasChanged = existingRequest.IsStored ? true : false;
                    StoringProcessor.HandleStorable(existingRequest);
                }
            }

            // Remove time requests where article / double booking was removed
            foreach (TimeRequest request in timeRequests)
            {
                // Only confirmed requests that carry an article can be declined. Crew or transport
                // candidates without an article are never touched here.
                if (request.Article != null && request.BookingConfirmationStatus == BookingConfirmationStatus.Confirmed)
                {
                    // Membership is tested with == on the article, while the grouping above uses
                    // Hashcode.
                    if (!position.Articles.Any(pa => pa.Article == request.Article))
                    {
                        // Set the time request declined
                        request.BookingConfirmationStatus = BookingConfirmationStatus.Declined;
                        request.HasChanged = request.IsStored ? true : false;
                        StoringProcessor.HandleStorable(request);
                    }
                }
            }

            // Create crew and transport time requests where missing
            foreach (ArticleInstance article in articleSummary.ArticleInstances)
            {
                // A crew instance needs an assigned Person. An existing request matches on the
                // same article Hashcode or the same person Hashcode, so a person already requested
                // for this position through another article gets no second candidate.
                if (article.Summary.ArticleType == ArticleType.Crew && article.Person != null)
                {
                    TimeRequest existingTimeRequest = timeRequests.FirstOrDefault(tr => tr.Article?.Hashcode == article.Hashcode || tr.Person?.Hashcode == article.Person.Hashcode);
                    if (existingTimeRequest == null)
                    {
                        // Candidates get Undefined for both statuses. They are neither added to
                        // the DataCollection nor stored here: they live only in the returned list
                        // until a status method such as Request or Confirm adds and stores them.
                        TimeRequest timeRequest = ProcessController.CreateTimeRequestForArticle(position, article, BookingConfirmationStatus.Undefined, BookingConfirmationStatus.Undefined);

                        if (groupedTimeRequests.ContainsKey(article.Hashcode))
                        {
                            groupedTimeRequests[article.Hashcode].Add(timeRequest);
                        }
                        else
                        {
                            groupedTimeRequests.Add(article.Hashcode, new List<TimeRequest>() { timeRequest });
                        }

                        timeRequests.Add(timeRequest);
                    }
                }

                // A transport instance matches an existing request by article Hashcode or by the
                // same Transport object, compared with ==.
                if (article.Summary.ArticleType == ArticleType.Transport && article.Transport != null)
                {
                    TimeRequest existingTimeRequest = timeRequests.FirstOrDefault(tr => tr.Article?.Hashcode == article.Hashcode || tr.Transport == article.Transport);
                    if (existingTimeRequest == null)
                    {
                        // The transport candidate is handled like the crew candidate: unstored,
                        // and kept only in the working list and the groups.
                        TimeRequest timeRequest = ProcessController.CreateTimeRequestForArticle(position, article, BookingConfirmationStatus.Undefined, BookingConfirmationStatus.Undefined);

                        if (groupedTimeRequests.ContainsKey(article.Hashcode))
                        {
                            groupedTimeRequests[article.Hashcode].Add(timeRequest);
                        }
                        else
                        {
                            groupedTimeRequests.Add(article.Hashcode, new List<TimeRequest>() { timeRequest });
                        }

                        timeRequests.Add(timeRequest);
                    }
                }
            }

            // Calls the Position overload, so every request in the list is augmented against this
            // position and its process.
            AugmentTimeRequests(dataCollection, position, timeRequests, forceCalculation);

            // Holds existing, newly created and candidate requests, declined ones included.
            return timeRequests;
        }

        #endregion

        #region Augmenting

        /// <summary>
        /// Augments requests that come from several processes. Requests are grouped by their
        /// Process reference. The positions of all non-null processes are loaded in one call
        /// against DataCollection.CurrentInstance, not the collection passed in. A request gets its
        /// Process and Position, and is augmented further, only when it has a PositionHashcode but
        /// no Position yet. The concurrency step then covers the whole list, including requests
        /// without a process.
        /// </summary>
        public static void AugmentTimeRequests(DataCollection dataCollection
            , List<TimeRequest> timeRequests
            , bool forceCalculation
            , bool loadConcurrentTimeRequests = true
            , bool loadConcurrentBookings = true
            )
        {
            // Load referenced persons and positions in bulk
            var grouped = timeRequests.GroupBy(tr => tr.Process);

            // Null keys are dropped before loading. Requests in the null group keep their missing
            // Position.
            List<Process> processes = grouped.Select(trg => trg.Key).Where(p => p != null).ToList();
            // The three trailing flags are false, false and true. Loading all processes here,
            // before the loop, lets the loop read process.Positions for each request.
            Position.LoadPositionsForProcesses(DataCollection.CurrentInstance.Configuration
                , DataCollection.CurrentInstance.Client
                , processes
                , false
                , false
                , true
                );

            foreach (var trg in grouped)
            {
                if (trg.Key != null)
                {
                    Process process = trg.Key;

                    foreach (TimeRequest timeRequest in trg)
                    {
                        // Requests that already have a Position are skipped, so repeated calls do
                        // not reassign or augment them again.
                        if (!String.IsNullOrEmpty(timeRequest.PositionHashcode) && timeRequest.Position == null)
                        {
                            timeRequest.Process = process;
                            // Looks the position up by hashcode in the process loaded above; this
                            // relies on that bulk load having filled process.Positions.
                            timeRequest.Position = process.Positions[timeRequest.PositionHashcode];

                            AugmentTimeRequest(dataCollection, process, timeRequest.Position, timeRequest, forceCalculation);
                        }
                    }
                }
            }

            // Calculate the concurrent processes
            AugmentConcurrentTimeRequests(dataCollection, timeRequests, forceCalculation, loadConcurrentTimeRequests, loadConcurrentBookings);
        }

        /// <summary>
        /// Augments requests that all belong to one known position and passes position?.Process as
        /// their process, so a null position is accepted and leaves positions unassigned. Unlike
        /// the process overload it loads nothing in bulk and visits every request; it then runs the
        /// same concurrency step.
        /// </summary>
        public static void AugmentTimeRequests(DataCollection dataCollection
            , Position position
            , List<TimeRequest> timeRequests
            , bool forceCalculation
            , bool loadConcurrentTimeRequests = true
            , bool loadConcurrentBookings = true
            )
        {
            // Load referenced persons and positions in bulk
            foreach (TimeRequest timeRequest in timeRequests)
            {
                AugmentTimeRequest(dataCollection
                    , position?.Process
                    , position
                    , timeRequest
                    , forceCalculation
                    );
            }

            // Calculate the concurrent processes
            AugmentConcurrentTimeRequests(dataCollection, timeRequests, forceCalculation, loadConcurrentTimeRequests, loadConcurrentBookings);
        }

        /// <summary>
        /// Fills in what a single request needs: its Position, when it has a PositionHashcode but
        /// none is linked and a position was supplied, and the skills of its Person.
        /// </summary>
        public static void AugmentTimeRequest(DataCollection dataCollection
            , Process process
            , Position position
            , TimeRequest timeRequest
            , bool forceCalculation
            )
        {
            if (!String.IsNullOrEmpty(timeRequest.Person?.Hashcode) && timeRequest.Person == null)
            {
                timeRequest.Person = dataCollection.GetPersonCrew(timeRequest.Person?.Hashcode);
            }

            // A Position that is already linked is never replaced, even when a different position
            // is passed.
            if (!String.IsNullOrEmpty(timeRequest.PositionHashcode) && timeRequest.Position == null && position != null)
            {
                timeRequest.Position = position;
            }

            if (timeRequest.Person != null)
            {
                // Skills are loaded only when the person's SkillHashcodes is null or empty. A
                // person whose list is still empty goes through LoadSkills and AugmentSkills again
                // on each call.
                if (timeRequest.Person.SkillHashcodes == null || timeRequest.Person.SkillHashcodes.Count == 0)
                {
                    timeRequest.Person.LoadSkills();
                    timeRequest.Person.AugmentSkills(dataCollection);
                }
            }
        }

        /// <summary>
        /// Decides which concurrency queries run. Requests with a Person go to the crew queries and
        /// requests with a Transport to the transport ones; a request with both lands in both
        /// lists. Each kind, time requests or bookings, reruns when forceCalculation is set or when
        /// any request in the full list is not loaded yet. Either kind can be switched off with its
        /// load flag.
        /// </summary>
        private static void AugmentConcurrentTimeRequests(DataCollection dataCollection, List<TimeRequest> timeRequests, bool forceCalculation, bool loadConcurrentTimeRequests = true, bool loadConcurrentBookings = true)
        {
            // Filter for crew requests
            List<TimeRequest> personTimeRequests = timeRequests.Where(t => t.Person != null || !String.IsNullOrEmpty(t.Person?.Hashcode)).ToList();

            // Filter for transport requests
            List<TimeRequest> transportTimeRequests = timeRequests.Where(t => t.Transport != null).ToList();

            // Load Concurrent Time Requests / Confirmations
            if (loadConcurrentTimeRequests)
            {
                // Example: three loaded requests and one fresh one make Any true, and all four are
                // sent again, not only the new one.
                if (forceCalculation || timeRequests.Any(t => !t.ConcurrentTimeRequestsLoaded))
                {
                    if (personTimeRequests.Any()) { CalculateConcurrentTimeRequests(dataCollection, personTimeRequests); }

                    if (transportTimeRequests.Any()) { CalculateConcurrentTransportTimeRequests(dataCollection, transportTimeRequests); }
                }
            }

            // Load Concurrent Bookings
            if (loadConcurrentBookings)
            {
                // Checked apart from ConcurrentTimeRequestsLoaded, so one kind can be current
                // while the other is recalculated.
                if (forceCalculation || timeRequests.Any(t => !t.ConcurrentBookingsLoaded))
                {
                    if (personTimeRequests.Any())
                    {
                        CalculateConcurrentBookings(dataCollection, personTimeRequests);
                    }

                    if (transportTimeRequests.Any())
                    {
                        CalculateConcurrentTransportBookings(dataCollection, transportTimeRequests);
                    }
                }
            }
        }

        #endregion

        #region Conflict identification

        /// <summary>
        /// Doubles single quotes so a hashcode can sit inside a quoted SQL literal: ab'c becomes
        /// ab''c. A null input returns null, which string concatenation and string.Join turn into
        /// empty text.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// One-request form. It wraps the request in a one-element array and follows the batch
        /// rules.
        /// </summary>
        public static void CalculateConcurrentTimeRequests(DataCollection dataCollection, TimeRequest timeRequest)
        {
            CalculateConcurrentTimeRequests(dataCollection, new TimeRequest[] { timeRequest });
        }

        /// <summary>
        /// Marks overlapping crew time requests. Before the stored procedure is queued, every input
        /// has its ConcurrentTimeRequests cleared, ConfirmationForRequestedTimeSpan reset and the
        /// loaded flag set. Each returned row then adds one concurrent hashcode to its request.
        /// Input hashcodes must be unique, because ToDictionary throws on duplicates. An empty
        /// input returns without touching anything.
        /// </summary>
        public static void CalculateConcurrentTimeRequests(DataCollection dataCollection, IEnumerable<TimeRequest> timeRequests)
        {
            Dictionary<string, TimeRequest> timeRequestsDict = null;

            if (timeRequests.Count() > 0)
            {
                // The command callback below captures this dictionary to route each result row
                // back to its request.
                timeRequestsDict = timeRequests.ToDictionary(t => t.Hashcode);

                foreach (TimeRequest timeRequest in timeRequests)
                {
                    // The reset happens first, so a request with no overlapping rows ends with an
                    // empty list, a false flag and Loaded set to true.
                    timeRequest.ConcurrentTimeRequests.Clear();
                    timeRequest.ConfirmationForRequestedTimeSpan = false;
                    timeRequest.ConcurrentTimeRequestsLoaded = true;
                }

                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_TIMEREQUEST_GET_CONCURRENT_REQUESTS",
                    (IDbCommand command) =>
                    {
                        // Splices the hashcodes into the procedure text in place of
                        // @timeRequestHashcodes instead of binding a parameter. The separator
                        // supplies the inner quotes, so the text around the placeholder must
                        // supply the outer ones: A and B become A', 'B, which gives 'A', 'B'. Only
                        // stored requests are sent; unstored ones stay reset and get no results.
                        command.CommandText = command.CommandText.Replace("@timeRequestHashcodes", string.Join("', '", timeRequests.Where(t => t.IsStored).Select(t => EscapeSqlLiteral(t.Hashcode))));

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string timeRequestHashCode = ReaderConversion.ToString(reader, "Hashcode");
                                string concurrentTimeRequestHashCode = ReaderConversion.ToString(reader, "ConcurrentTimeRequestHashcode");
                                int crewConfirmationStatus = ReaderConversion.ToInt32(reader, "CrewConfirmationStatus");

                                // A row whose Hashcode is not among the inputs would throw
                                // KeyNotFoundException inside the callback.
                                TimeRequest timeRequest = timeRequestsDict[timeRequestHashCode];

                                // One confirmed overlap is enough. The flag is only ever set to
                                // true here, never back to false.
                                if (crewConfirmationStatus == BookingConfirmationStatus.Confirmed.NumericValue)
                                {
                                    timeRequest.ConfirmationForRequestedTimeSpan = true;
                                }

                                // Add the concurrent request
                                timeRequest.ConcurrentTimeRequests.Add(concurrentTimeRequestHashCode);
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// One-request form of CalculateConcurrentBookings; it wraps the request in an array.
        /// </summary>
        public static void CalculateConcurrentBookings(DataCollection dataCollection, TimeRequest timeRequest)
        {
            CalculateConcurrentBookings(dataCollection, new TimeRequest[] { timeRequest });
        }

        /// <summary>
        /// Collects the positions on which the requested crew is already booked in the overlapping
        /// time. Lists and flags are reset before queuing, and only stored hashcodes are spliced
        /// in, as in the time request query.
        /// </summary>
        public static void CalculateConcurrentBookings(DataCollection dataCollection, IEnumerable<TimeRequest> timeRequests)
        {
            Dictionary<string, TimeRequest> timeRequestsDict = null;

            if (timeRequests.Count() > 0)
            {
                timeRequestsDict = timeRequests.ToDictionary(t => t.Hashcode);

                foreach (TimeRequest timeRequest in timeRequests)
                {
                    timeRequest.ConcurrentBookings.Clear();
                    timeRequest.ConcurrentBookingsExist = false;
                    timeRequest.ConcurrentBookingsLoaded = true;
                }

                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_TIMEREQUEST_GET_CONCURRENT_BOOKINGS",
                    (IDbCommand command) =>
                    {
                        // Same splicing of escaped, stored hashcodes as in
                        // CalculateConcurrentTimeRequests.
                        command.CommandText = command.CommandText.Replace("@timeRequestHashcodes", string.Join("', '", timeRequests.Where(t => t.IsStored).Select(t => EscapeSqlLiteral(t.Hashcode))));

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string timeRequestHashcode = ReaderConversion.ToString(reader, "Hashcode");
                                string positionHashcode = ReaderConversion.ToString(reader, "PositionHashcode");

                                // Rows without a position are ignored entirely. They neither count
                                // as a booking nor reach the dictionary lookup.
                                if (!String.IsNullOrEmpty(positionHashcode))
                                {
                                    TimeRequest timeRequest = timeRequestsDict[timeRequestHashcode];
                                    // Example: rows for positions P1 and P2 on a request of P1 put
                                    // both into ConcurrentBookings, but only P2 sets
                                    // ConcurrentBookingsExist. A request booked only on its own
                                    // position keeps the flag false.
                                    if (positionHashcode != timeRequest.PositionHashcode)
                                    {
                                        timeRequest.ConcurrentBookingsExist = true;
                                    }
                                    timeRequest.ConcurrentBookings.Add(positionHashcode);
                                }
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// One-request form of the transport time request query.
        /// </summary>
        public static void CalculateConcurrentTransportTimeRequests(DataCollection dataCollection, TimeRequest timeRequest)
        {
            CalculateConcurrentTransportTimeRequests(dataCollection, new TimeRequest[] { timeRequest });
        }

        /// <summary>
        /// Transport counterpart of CalculateConcurrentTimeRequests. It uses the same reset rules,
        /// row handling, lists and flags. Unlike the crew version, it sends every input hashcode,
        /// stored or not.
        /// </summary>
        public static void CalculateConcurrentTransportTimeRequests(DataCollection dataCollection, IEnumerable<TimeRequest> timeRequests)
        {
            Dictionary<string, TimeRequest> timeRequestsDict = null;

            if (timeRequests.Any())
            {
                timeRequestsDict = timeRequests.ToDictionary(t => t.Hashcode);

                foreach (TimeRequest timeRequest in timeRequests)
                {
                    timeRequest.ConcurrentTimeRequests.Clear();
                    timeRequest.ConfirmationForRequestedTimeSpan = false;
                    timeRequest.ConcurrentTimeRequestsLoaded = true;
                }

                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_TIMEREQUEST_GET_CONCURRENT_TRANSPORT_REQUESTS",
                    (IDbCommand command) =>
                    {
                        // No IsStored filter here: all hashcodes are joined with ', ' and wrapped
                        // by the quotes in the procedure text.
                        command.CommandText = command.CommandText.Replace("@timeRequestHashcodes", string.Join("', '", timeRequests.Select(t => EscapeSqlLiteral(t.Hashcode))));

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string timeRequestHashCode = ReaderConversion.ToString(reader, "Hashcode");
                                string concurrentTimeRequestHashCode = ReaderConversion.ToString(reader, "ConcurrentTimeRequestHashcode");
                                int crewConfirmationStatus = ReaderConversion.ToInt32(reader, "CrewConfirmationStatus");

                                TimeRequest timeRequest = timeRequestsDict[timeRequestHashCode];

                                if (crewConfirmationStatus == BookingConfirmationStatus.Confirmed.NumericValue)
                                {
                                    timeRequest.ConfirmationForRequestedTimeSpan = true;
                                }

                                // Add the concurrent request
                                timeRequest.ConcurrentTimeRequests.Add(concurrentTimeRequestHashCode);
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// Transport counterpart of CalculateConcurrentBookings. The same reset rules and the same
        /// own-position exception apply, and all input hashcodes are sent whether stored or not.
        /// </summary>
        public static void CalculateConcurrentTransportBookings(DataCollection dataCollection, IEnumerable<TimeRequest> timeRequests)
        {
            if (timeRequests.Count() > 0)
            {
                var timeRequestsDict = timeRequests.ToDictionary(t => t.Hashcode);

                foreach (TimeRequest timeRequest in timeRequests)
                {
                    timeRequest.ConcurrentBookings.Clear();
                    timeRequest.ConcurrentBookingsExist = false;
                    timeRequest.ConcurrentBookingsLoaded = true;
                }

                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_TIMEREQUEST_GET_CONCURRENT_TRANSPORT_BOOKINGS",
                    (IDbCommand command) =>
                    {
                        command.CommandText = command.CommandText.Replace("@timeRequestHashcodes", string.Join("', '", timeRequests.Select(t => EscapeSqlLiteral(t.Hashcode))));

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string timeRequestHashcode = ReaderConversion.ToString(reader, "Hashcode");
                                string positionHashcode = ReaderConversion.ToString(reader, "PositionHashcode");

                                if (!String.IsNullOrEmpty(positionHashcode))
                                {
                                    TimeRequest timeRequest = timeRequestsDict[timeRequestHashcode];
                                    // As in the crew version, a booking on the request's own
                                    // position is listed but not flagged.
                                    if (positionHashcode != timeRequest.PositionHashcode)
                                    {
                                        timeRequest.ConcurrentBookingsExist = true;
                                    }
                                    timeRequest.ConcurrentBookings.Add(positionHashcode);
                                }
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// Loads, with deep loading, every time request of the article's person (mode Person) or of
        /// its transport (any other mode) whose span overlaps start to end and whose process is not
        /// deleted. The WHERE fragment is built by concatenation. Dates use the sortable s format,
        /// yyyy-MM-ddTHH:mm:ss, and the hashcode passes through EscapeSqlLiteral.
        /// </summary>
        public static List<TimeRequest> GetTimeRequestsForCrewTransport(DataCollection dataCollection
          , ArticleInstance article
          , DateTime start
          , DateTime end
          , TimeRequestMode mode
          )
        {
            // Any mode other than Person takes the transport branch, including the CREW default of
            // CreateAddRemoveTimeRequestsForPosition.
            if (mode == TimeRequestMode.Person)
            {
                // The three OR groups test overlap with the window: a start inside it, an end
                // inside it, or a span enclosing it. For a window from 10:00 to 12:00, a request
                // from 09:00 to 11:00 matches by its end, 11:00 to 13:00 by its start, and 09:00
                // to 13:00 by the enclosing test; 12:30 to 14:00 matches none. A request ending
                // exactly at 10:00 is included because the comparisons are inclusive.
                return dataCollection.GenericStorableController.LoadAll<TimeRequest>(LoadingOptions.Default
                    , null
                    , "PersonHashcode = '" + EscapeSqlLiteral(article.Person?.Hashcode) + "'"
                        + " AND"
                        + " ("
                            + "("
                                + " Start >= '" + start.ToString("s") + "'"
                                + " AND"
                                + " Start <= '" + end.ToString("s") + "'"
                            + ")"
                            + " OR"
                            + "("
                                + " End >= '" + start.ToString("s") + "'"
                                + " AND"
                                + " End <= '" + end.ToString("s") + "'"
                            + ")"
                            + " OR"
                            + " ("
                                + " Start <= '" + start.ToString("s") + "'"
                                + " AND"
                                + " End >= '" + end.ToString("s") + "'"
                            + ")"
                        + ")"
                        + " AND"
                        + " EXISTS ("
                            + " SELECT p.Hashcode FROM processes p WHERE ProcessHashcode = p.Hashcode AND p.Deleted = 0"
                        + " )"
                        , true // Deep loading
                    );
            }
            else
            {
                // Same overlap and deleted-process filter, keyed on TransportHashcode.
                return dataCollection.GenericStorableController.LoadAll<TimeRequest>(LoadingOptions.Default
                    , null
                    , "TransportHashcode = '" + EscapeSqlLiteral(article.Transport?.Hashcode) + "'"
                        + " AND"
                        + " ("
                            + "("
                                + " Start >= '" + start.ToString("s") + "'"
                                + " AND"
                                + " Start <= '" + end.ToString("s") + "'"
                            + ")"
                            + " OR"
                            + "("
                                + " End >= '" + start.ToString("s") + "'"
                                + " AND"
                                + " End <= '" + end.ToString("s") + "'"
                            + ")"
                            + " OR"
                            + " ("
                                + " Start <= '" + start.ToString("s") + "'"
                                + " AND"
                                + " End >= '" + end.ToString("s") + "'"
                            + ")"
                        + ")"
                        + " AND"
                        + " EXISTS ("
                            + " SELECT p.Hashcode FROM processes p WHERE ProcessHashcode = p.Hashcode AND p.Deleted = 0"
                        + " )"
                        , true // Deep loading
                    );
            }
        }

        /// <summary>
        /// Batch form of GetTimeRequestsForCrewTransport for many persons or transports at once.
        /// The result is a lookup keyed by person or transport hashcode, so callers can fetch each
        /// one's requests. A null or empty hashcode list returns null, not an empty lookup. The
        /// optional status filter narrows results to one CrewConfirmationStatus.
        /// </summary>
        public static ILookup<string, TimeRequest> GetTimeRequestsForCrewTransports(DataCollection dataCollection
            , List<string> personTransportHashcodes
            , DateTime start
            , DateTime end
            , TimeRequestMode mode
            , BookingConfirmationStatus filterCrewBookingStatus = null
            )
        {
            if (personTransportHashcodes?.Count > 0)
            {
                // Builds the body of the IN list from escaped hashcodes joined with ', '. The
                // fragment below supplies the outer quotes, so X and Y give IN ('X', 'Y').
                string hashcodesTransformed = string.Join("', '", personTransportHashcodes.Select(h => EscapeSqlLiteral(h)));
                string filterCrewBookingStatusString = string.Empty;
                if (filterCrewBookingStatus != null)
                {
                    // The fragment ends in AND, so it fits between the overlap test's AND and the
                    // EXISTS clause. With no filter the empty string leaves that AND directly
                    // before EXISTS. A status whose NumericValue is n adds CrewConfirmationStatus
                    // = n AND.
                    filterCrewBookingStatusString = $" CrewConfirmationStatus = {filterCrewBookingStatus.NumericValue} AND ";
                }

                if (mode == TimeRequestMode.Person)
                {
                    // Lookup keys come from Person?.Hashcode of each loaded request, so a request
                    // without a loaded Person falls under a null key.
                    return dataCollection.GenericStorableController.LoadAll<TimeRequest>(LoadingOptions.Default
                        , null
                        , "PersonHashcode IN ('" + hashcodesTransformed + "')"
                            + " AND"
                            + " ("
                                + "("
                                    + " Start >= '" + start.ToString("s") + "'"
                                    + " AND"
                                    + " Start <= '" + end.ToString("s") + "'"
                                + ")"
                                + " OR"
                                + "("
                                    + " End >= '" + start.ToString("s") + "'"
                                    + " AND"
                                    + " End <= '" + end.ToString("s") + "'"
                                + ")"
                                + " OR"
                                + " ("
                                    + " Start <= '" + start.ToString("s") + "'"
                                    + " AND"
                                    + " End >= '" + end.ToString("s") + "'"
                                + ")"
                            + ")"
                            + " AND"
                            + filterCrewBookingStatusString
                            + " EXISTS ("
                                + " SELECT p.Hashcode FROM processes p WHERE ProcessHashcode = p.Hashcode AND p.Deleted = 0"
                            + " )"
                            , true // Deep loading
                        ).ToLookup(tr => tr.Person?.Hashcode);
                }
                else
                {
                    // Transport branch: the same filter on TransportHashcode, keyed by
                    // Transport?.Hashcode.
                    return dataCollection.GenericStorableController.LoadAll<TimeRequest>(LoadingOptions.Default
                        , null
                        , "TransportHashcode  IN ('" + hashcodesTransformed + "')"
                            + " AND"
                            + " ("
                                + "("
                                    + " Start >= '" + start.ToString("s") + "'"
                                    + " AND"
                                    + " Start <= '" + end.ToString("s") + "'"
                                + ")"
                                + " OR"
                                + "("
                                    + " End >= '" + start.ToString("s") + "'"
                                    + " AND"
                                    + " End <= '" + end.ToString("s") + "'"
                                + ")"
                                + " OR"
                                + " ("
                                    + " Start <= '" + start.ToString("s") + "'"
                                    + " AND"
                                    + " End >= '" + end.ToString("s") + "'"
                                + ")"
                            + ")"
                            + " AND"
                            + filterCrewBookingStatusString
                            + " EXISTS ("
                                + " SELECT p.Hashcode FROM processes p WHERE ProcessHashcode = p.Hashcode AND p.Deleted = 0"
                            + " )"
                            , true // Deep loading
                        ).ToLookup(tr => tr.Transport?.Hashcode);
                }
            }

            return null;
        }

        /// <summary>
        /// Loads all time requests of the given positions that overlap start to end. It uses the
        /// same inclusive overlap test and deleted-process exclusion as the crew and transport
        /// queries, and returns null for a null or empty list.
        /// </summary>
        public static List<TimeRequest> GetTimeRequestsForPositions(DataCollection dataCollection
          , List<string> positionHashcodes
          , DateTime start
          , DateTime end
          , TimeRequestMode mode
          )
        {
            if (positionHashcodes?.Count > 0)
            {
                string hashcodesTransformed = string.Join("', '", positionHashcodes.Select(h => EscapeSqlLiteral(h)));

                return dataCollection.GenericStorableController.LoadAll<TimeRequest>(LoadingOptions.Default
                    , null
                    , "PositionHashcode IN ('" + hashcodesTransformed + "')"
                        + " AND"
                        + " ("
                            + "("
                                + " Start >= '" + start.ToString("s") + "'"
                                + " AND"
                                + " Start <= '" + end.ToString("s") + "'"
                            + ")"
                            + " OR"
                            + "("
                                + " End >= '" + start.ToString("s") + "'"
                                + " AND"
                                + " End <= '" + end.ToString("s") + "'"
                            + ")"
                            + " OR"
                            + " ("
                                + " Start <= '" + start.ToString("s") + "'"
                                + " AND"
                                + " End >= '" + end.ToString("s") + "'"
                            + ")"
                        + ")"
                        + " AND"
                        + " EXISTS ("
                            + " SELECT p.Hashcode FROM processes p WHERE ProcessHashcode = p.Hashcode AND p.Deleted = 0"
                        + " )"
                        , true // Deep loading
                    );
            }

            return null;
        }

        #endregion

        #region Crew order process creation

        /// <summary>
        /// Marks requests as candidate of choice. Both statuses become CandidateOfChoice, and Start
        /// and End are copied from the position when both working days are set. The notice and
        /// dailyRate overwrite only when given, while NoRateDefined is always overwritten. Each
        /// request is then stored and registered. On any exception the error is logged and false is
        /// returned, but requests already handled earlier in the loop keep their changes.
        /// </summary>
        public static bool CandidateOfChoice(DataCollection dataCollection
            , List<TimeRequest> timeRequests
            , string notice
            , decimal? dailyRate
            , bool noRateDefined
            , ref string errorMessage
            )
        {
            bool result = false;
            try
            {
                foreach (TimeRequest timeRequest in timeRequests)
                {
                    timeRequest.CrewConfirmationStatus = BookingConfirmationStatus.CandidateOfChoice;
                    timeRequest.BookingConfirmationStatus = BookingConfirmationStatus.CandidateOfChoice;

                    // The ArticleStart-End
                    UpdateTimeRequestStartEndByPositionStartEnd(timeRequest);

                    if (!String.IsNullOrEmpty(notice))
                    {
                        timeRequest.Notice = notice;
                    }

                    if (dailyRate != null)
                    {
                        timeRequest.DailyRate = dailyRate;
                    }

                    timeRequest.NoRateDefined = noRateDefined;

                    // New requests, such as the candidates from
                    // CreateAddRemoveTimeRequestsForPosition, enter the collection here. Stored
                    // ones are flagged as changed instead.
                    if (!timeRequest.IsStored)
                    {
                        dataCollection.TimeRequests.Add(timeRequest);
                    }
                    else
                    {
                        timeRequest.HasChanged = true;
                    }

                    // The request's rate becomes the position's normalized purchasing price, and
                    // the position is stored as well. When dailyRate is null, this rate may be one
                    // set earlier.
                    if (timeRequest.DailyRate.HasValue && timeRequest.Position != null)
                    {
                        timeRequest.Position.PurchasingPriceNormalized = timeRequest.DailyRate.Value;
                        StoringProcessor.HandleStorable(timeRequest.Position);
                    }

                    StoringProcessor.HandleStorable(timeRequest);
                    // For stored requests this is the only step that puts them in the collection,
                    // since Add above runs only for unstored ones.
                    dataCollection.TimeRequests.AddUnique(timeRequest);
                }

                result = true;
            }
            catch (Exception e)
            {
                e.Log();
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Same flow as CandidateOfChoice, with both statuses set to Reserved. No mail is sent.
        /// </summary>
        public static bool Reserve(DataCollection dataCollection
            , List<TimeRequest> timeRequests
            , string notice
            , decimal? dailyRate
            , bool noRateDefined
            , ref string errorMessage
            )
        {
            bool result = false;
            try
            {
                foreach (TimeRequest timeRequest in timeRequests)
                {
                    timeRequest.CrewConfirmationStatus = BookingConfirmationStatus.Reserved;
                    timeRequest.BookingConfirmationStatus = BookingConfirmationStatus.Reserved;

                    // The ArticleStart-End
                    UpdateTimeRequestStartEndByPositionStartEnd(timeRequest);

                    if (!String.IsNullOrEmpty(notice))
                    {
                        timeRequest.Notice = notice;
                    }

                    if (dailyRate != null)
                    {
                        timeRequest.DailyRate = dailyRate;
                    }

                    timeRequest.NoRateDefined = noRateDefined;

                    if (!timeRequest.IsStored)
                    {
                        dataCollection.TimeRequests.Add(timeRequest);
                    }
                    else
                    {
                        timeRequest.HasChanged = true;
                    }

                    if (timeRequest.DailyRate.HasValue && timeRequest.Position != null)
                    {
                        timeRequest.Position.PurchasingPriceNormalized = timeRequest.DailyRate.Value;
                        StoringProcessor.HandleStorable(timeRequest.Position);
                    }

                    StoringProcessor.HandleStorable(timeRequest);
                    dataCollection.TimeRequests.AddUnique(timeRequest);
                }

                result = true;
            }
            catch (Exception e)
            {
                e.Log();
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Sets both statuses back to Undefined and stores each request, flagged as changed even if
        /// it was never stored. Start, End, notice and rate keep their values.
        /// </summary>
        public static bool ResetTimeRequestStatus(DataCollection dataCollection
            , List<TimeRequest> timeRequests
            , ref string errorMessage
            )
        {
            bool result = false;
            try
            {
                foreach (TimeRequest timeRequest in timeRequests)
                {
                    timeRequest.BookingConfirmationStatus = BookingConfirmationStatus.Undefined;
                    timeRequest.CrewConfirmationStatus = BookingConfirmationStatus.Undefined;
                    timeRequest.HasChanged = true;
                    StoringProcessor.HandleStorable(timeRequest);

                    dataCollection.TimeRequests.AddUnique(timeRequest);
                }

                result = true;
            }
            catch (Exception e)
            {
                e.Log();
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Sets both statuses to Open with the same per-request updates as CandidateOfChoice, then
        /// may mail the person. A mail is due only if sendEmail is set, time requests are enabled
        /// in the settings and a person is given. With no mail due the result is true. Otherwise
        /// the result is that of SendRequestMail. If the person has no email address or has time
        /// request mails turned off, the result stays false and a translated line is appended to
        /// errorMessage.
        /// </summary>
        public static bool Request(DataCollection dataCollection
            , List<TimeRequest> timeRequests
            , Crew person
            , string notice
            , decimal? dailyRate
            , bool noRateDefined
            , bool sendEmail
            , ref string errorMessage
            )
        {
            bool result = false;
            try
            {
                foreach (TimeRequest timeRequest in timeRequests)
                {
                    timeRequest.CrewConfirmationStatus = BookingConfirmationStatus.Open;
                    timeRequest.BookingConfirmationStatus = BookingConfirmationStatus.Open;

                    // The ArticleStart-End
                    UpdateTimeRequestStartEndByPositionStartEnd(timeRequest);

                    if (!String.IsNullOrEmpty(notice))
                    {
                        timeRequest.Notice = notice;
                    }

                    if (dailyRate != null)
                    {
                        timeRequest.DailyRate = dailyRate;
                    }

                    timeRequest.NoRateDefined = noRateDefined;

                    if (!timeRequest.IsStored)
                    {
                        dataCollection.TimeRequests.Add(timeRequest);
                    }
                    else
                    {
                        timeRequest.HasChanged = true;
                    }

                    if (timeRequest.DailyRate.HasValue && timeRequest.Position != null)
                    {
                        timeRequest.Position.PurchasingPriceNormalized = timeRequest.DailyRate.Value;
                        StoringProcessor.HandleStorable(timeRequest.Position);
                    }

                    StoringProcessor.HandleStorable(timeRequest);
                    dataCollection.TimeRequests.AddUnique(timeRequest);
                }

                // All requests are saved before mailing, so a failed mail leaves them Open and
                // returns false.
                if (sendEmail && dataCollection.IxriNoSettings.EnableTimeRequests && person != null)
                {
                    if (person.EnableTimeRequestEmails && !String.IsNullOrEmpty(person.Email))
                    {
                        // Send mail to Person
                        result = SendRequestMail(dataCollection, timeRequests, person, ref errorMessage);
                    }
                    else
                    {
                        // The result stays false here, although the requests were updated and
                        // stored.
                        errorMessage = CreateTimeRequestErrorMessageInvalidEmailAddressOrInactive(person, errorMessage);
                    }
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception e)
            {
                e.Log();
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Generates a crew order based on time requests.
        /// </summary>
        /// <param name="timeRequests">The time requests of type Person.</param>
        public static bool Confirm(DataCollection dataCollection
            , List<TimeRequest> timeRequests
            , Crew person
            , string notice
            , decimal? dailyRate
            , bool noRateDefined
            , bool sendEmail
            , ref string errorMessage
            )
        {
            // Each request needs a Position, because its Articles are read first; without one the
            // exception is caught and false is returned. Only BookingConfirmationStatus becomes
            // Confirmed; CrewConfirmationStatus keeps its value. After all requests are saved, a
            // crew order is generated, the person may be mailed under the same rules as Request,
            // and the process is exported.
            bool result = false;
            try
            {
                // A null or empty list returns false without side effects.
                if (timeRequests != null && timeRequests.Count > 0)
                {
                    // Change the TimeRequests to Confirmed and create the corresponding PositionArticles
                    foreach (TimeRequest timeRequest in timeRequests)
                    {
                        // The booked article is added to the position only if it is not there yet,
                        // so confirming twice does not duplicate the position article.
                        if (!timeRequest.Position.Articles.Any(pa => pa.Article == timeRequest.Article))
                        {
                            PositionArticle positionArticle = new PositionArticle(timeRequest.Article);
                            positionArticle.PositionHashcode = timeRequest.Position.Hashcode;

                            timeRequest.Position.Articles.Add(positionArticle);
                            StoringProcessor.HandleStorable(positionArticle);
                        }

                        // Runs after the article change, so the process-wide crew and transport
                        // flags include the newly added article.
                        UpdateDeviceAssignmentFlags(dataCollection, timeRequest.Position);

                        // Set before GenerateCrewOrder runs, because that method keeps only
                        // Confirmed requests.
                        timeRequest.BookingConfirmationStatus = BookingConfirmationStatus.Confirmed;

                        // The ArticleStart-End
                        UpdateTimeRequestStartEndByPositionStartEnd(timeRequest);

                        if (!String.IsNullOrEmpty(notice))
                        {
                            timeRequest.Notice = notice;
                        }

                        if (dailyRate != null)
                        {
                            timeRequest.DailyRate = dailyRate;
                        }

                        timeRequest.NoRateDefined = noRateDefined;

                        if (!timeRequest.IsStored)
                        {
                            dataCollection.TimeRequests.Add(timeRequest);
                        }
                        else
                        {
                            timeRequest.HasChanged = true;
                        }

                        if (timeRequest.DailyRate.HasValue && timeRequest.Position != null)
                        {
                            timeRequest.Position.PurchasingPriceNormalized = timeRequest.DailyRate.Value;
                            StoringProcessor.HandleStorable(timeRequest.Position);
                        }

                        StoringProcessor.HandleStorable(timeRequest);
                        dataCollection.TimeRequests.AddUnique(timeRequest);
                    }

                    // The crew order and the export both use the process of the first request's
                    // position. Requests from other processes are not handled separately.
                    Process process = timeRequests[0].Position.Process;

                    // Generate the crew order
                    GenerateCrewOrder(dataCollection, timeRequests, process, dailyRate, noRateDefined);

                    if (sendEmail && dataCollection.IxriNoSettings.EnableTimeRequests && person != null)
                    {
                        if (person.EnableTimeRequestEmails && !String.IsNullOrEmpty(person.Email))
                        {
                            // Send mail to Person
                            result = SendConfirmationMail(dataCollection, timeRequests, person, ref errorMessage);
                        }
                        else
                        {
                            errorMessage = CreateTimeRequestErrorMessageInvalidEmailAddressOrInactive(person, errorMessage);
                        }
                    }
                    else
                    {
                        result = true;
                    }

                    if (process != null)
                    {
                        // The export runs even when the result is false because a mail failed.
                        ProcessController.ExportProcessToTarget(dataCollection, process, false);
                    }
                }
            }
            catch (Exception e)
            {
                e.Log();
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Undoes a booking. For each request it removes the position article, sets
        /// BookingConfirmationStatus to Declined, refreshes the device flags and applies the shared
        /// notice, rate and storing steps. It then cancels and rebuilds any crew order the requests
        /// belong to. Mail and export follow the same rules as Confirm, using SendCancellationMail,
        /// which adds no calendar attachment.
        /// </summary>
        public static bool Revoke(DataCollection dataCollection
            , List<TimeRequest> timeRequests
            , Crew person
            , string notice
            , decimal? dailyRate
            , bool noRateDefined
            , bool sendMail
            , ref string errorMessage
            )
        {
            bool result = false;
            try
            {
                if (timeRequests != null && timeRequests.Count > 0)
                {
                    // Change the TimeRequests to Declined and remove the corresponding PositionArticles
                    foreach (TimeRequest timeRequest in timeRequests)
                    {
                        // Only the first position article that carries this article is removed.
                        PositionArticle positionArticle = timeRequest.Position.Articles.FirstOrDefault(pa => pa.Article == timeRequest.Article);
                        if (positionArticle != null)
                        {
                            // Delete the PositionArticle
                            positionArticle.IsDeleted = true;
                            // The article is marked deleted and stored before it is removed from
                            // Articles, so the storing step sees the deleted flag.
                            StoringProcessor.HandleStorable(positionArticle);

                            timeRequest.Position.Articles.Remove(positionArticle);
                        }

                        // Runs after the removal, so the recomputed flags no longer count this
                        // article.
                        UpdateDeviceAssignmentFlags(dataCollection, timeRequest.Position);

                        timeRequest.BookingConfirmationStatus = BookingConfirmationStatus.Declined;

                        // Reset the ArticleStart-End
                        UpdateTimeRequestStartEndByPositionStartEnd(timeRequest);

                        if (!String.IsNullOrEmpty(notice))
                        {
                            timeRequest.Notice = notice;
                        }

                        if (dailyRate != null)
                        {
                            timeRequest.DailyRate = dailyRate;
                        }

                        timeRequest.NoRateDefined = noRateDefined;

                        if (!timeRequest.IsStored)
                        {
                            dataCollection.TimeRequests.Add(timeRequest);
                        }
                        else
                        {
                            timeRequest.HasChanged = true;
                        }

                        if (timeRequest.DailyRate.HasValue && timeRequest.Position != null)
                        {
                            timeRequest.Position.PurchasingPriceNormalized = timeRequest.DailyRate.Value;
                            StoringProcessor.HandleStorable(timeRequest.Position);
                        }

                        StoringProcessor.HandleStorable(timeRequest);
                        dataCollection.TimeRequests.AddUnique(timeRequest);
                    }

                    // Recreate the crew order
                    CancelAndRecreateCrewOrder(dataCollection, timeRequests);

                    if (sendMail && dataCollection.IxriNoSettings.EnableTimeRequests && person != null)
                    {
                        if (person.EnableTimeRequestEmails && !String.IsNullOrEmpty(person.Email))
                        {
                            // Send mail to Person
                            result = SendCancellationMail(dataCollection, timeRequests, person, ref errorMessage);
                        }
                        else
                        {
                            errorMessage = CreateTimeRequestErrorMessageInvalidEmailAddressOrInactive(person, errorMessage);
                        }
                    }
                    else
                    {
                        result = true;
                    }

                    // Read from the first request's position after mailing. As in Confirm, the
                    // process is exported whatever the mail result.
                    Process process = timeRequests[0].Position.Process;

                    if (process != null)
                    {
                        ProcessController.ExportProcessToTarget(dataCollection, process, false);
                    }
                }
            }
            catch (Exception e)
            {
                e.Log();
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the crew orders touched by the given requests. For each linked order that is
        /// not cancelled, it collects every request on that order: the given ones first, then those
        /// in the collection not yet present by hashcode. It cancels the order, recalculates
        /// ordered quantities, writes a cancellation history entry and generates a new order.
        /// GenerateCrewOrder keeps only Confirmed requests, so with A, B and C on an order and B
        /// declined, the new order is built from A and C.
        /// </summary>
        public static void CancelAndRecreateCrewOrder(DataCollection dataCollection, List<TimeRequest> timeRequests)
        {
            foreach (TimeRequest timeRequest in timeRequests)
            {
                if (!String.IsNullOrEmpty(timeRequest.CrewOrderProcessHashcode))
                {
                    Process crewOrderProcess = dataCollection.GetProcess(timeRequest.CrewOrderProcessHashcode);
                    // An order that is already cancelled is skipped. When GetProcess returns the
                    // same object, a second request of the same order therefore does not rebuild
                    // it again.
                    if (crewOrderProcess != null && !crewOrderProcess.IsCancelled)
                    {
                        List<TimeRequest> timeRequests2Copy = new List<TimeRequest>();

                        List<TimeRequest> accessibleTimeRequests = dataCollection.TimeRequests.Where(t => t.CrewOrderProcessHashcode == crewOrderProcess.Hashcode).ToList();
                        List<TimeRequest> availableTimeRequests = timeRequests.Where(t => t.CrewOrderProcessHashcode == crewOrderProcess.Hashcode).ToList();

                        timeRequests2Copy.AddRange(availableTimeRequests);

                        foreach (TimeRequest accessibleTimeRequest in accessibleTimeRequests)
                        {
                            // Deduplicates by hashcode, so a collection copy of a passed request
                            // is not added twice.
                            if (timeRequests2Copy.Count(ptr => ptr.Hashcode == accessibleTimeRequest.Hashcode) == 0)
                            {
                                timeRequests2Copy.Add(accessibleTimeRequest);
                            }
                        }

                        /* Cancel the crew order process */
                        crewOrderProcess.ChangeStatus(ProcessStatus.GetStatus("FINISHED"));
                        crewOrderProcess.HasChanged = true;
                        // IsCancelled is set next to the FINISHED status; the check above relies
                        // on it.
                        crewOrderProcess.IsCancelled = true;

                        // The order is stored once after cancelling and again after its ordered
                        // quantities are recalculated.
                        StoringProcessor.HandleStorable(crewOrderProcess);

                        /* Delete the connections to an order. */
                        OrderConnectionController.CalculatePositionOrderedQuantity(dataCollection, crewOrderProcess, crewOrderProcess.Positions);
                        StoringProcessor.HandleStorable(crewOrderProcess);

                        /* Create the history entry. */
                        HistoryHandlerController.CreateHistoryCancelled(dataCollection, HistoryParticipatorType.Process, crewOrderProcess);

                        // The new order takes the process, daily rate and NoRateDefined of the
                        // request that triggered it, not those of each collected request.
                        GenerateCrewOrder(dataCollection, timeRequests2Copy, timeRequest.Process, timeRequest.DailyRate, timeRequest.NoRateDefined);
                    }
                }
            }
        }

        /// <summary>
        /// Creates an order process for the crew supplier from confirmed requests. Their positions,
        /// sorted by FirstWorkingDay, each become one selected supply with quantity 1. A positive
        /// dailyRate replaces the supply's PurchasingListPrice while the order is created. After
        /// creation the process data is copied, source and order are connected, order status and
        /// quantities are recalculated, both processes are stored and every request gets the
        /// order's hashcode. Exceptions are logged and not rethrown.
        /// </summary>
        public static void GenerateCrewOrder(DataCollection dataCollection, List<TimeRequest> timeRequests, Process process, decimal? dailyRate, bool noRateDefined)
        {
            // Filtering comes first, so the article and positions below are taken only from
            // Confirmed requests.
            timeRequests = timeRequests.Where(t => t.BookingConfirmationStatus == BookingConfirmationStatus.Confirmed).ToList();

            try
            {
                if (process != null && timeRequests != null && timeRequests.Count > 0)
                {
                    List<Position> selectedPositions = timeRequests.Select(s => s.Position).OrderBy(p => p.FirstWorkingDay).ToList();
                    // The supplier and the supplies for all positions come from the first
                    // confirmed request's article.
                    ArticleInstance article = timeRequests[0].Article;

                    //Create Crew Order depending on the daily rates of a crew supplier
                    if (article.CrewSupplier != null)
                    {
                        /* Create a list of the selected articles. */
                        List<SelectionHelper<Supply, Position>> selectedSupplies = new List<SelectionHelper<Supply, Position>>();

                        foreach (Position position in selectedPositions)
                        {
                            SelectionHelper<Supply, Position> newSelPos = new SelectionHelper<Supply, Position>();
                            // Takes the first supply of the article summary whose supplier matches
                            // CrewSupplier. Positions without a matching supply are left out of
                            // the order.
                            Supply selectedSupply = article.Summary.Supplies
                                .Where(s => s.Supplier != null && s.Supplier.Hashcode == article.CrewSupplier.Hashcode)
                                .FirstOrDefault();


                            if (selectedSupply != null)
                            {
                                /* Copy the purchasingprice for the created process. */
                                selectedSupply.PurchasingListPriceTemp = selectedSupply.PurchasingListPrice;
                                // A zero or null rate leaves the list price as it is. With a rate
                                // of 250 and a list price of 300, the supply carries 250 while
                                // CreateProcessFromSupplies runs.
                                if (dailyRate != null && dailyRate > 0)
                                {
                                    selectedSupply.PurchasingListPrice = dailyRate.Value;
                                }

                                newSelPos.Content = selectedSupply;
                                newSelPos.Content2 = position;
                                newSelPos.SelectedQuantity = 1;
                                selectedSupplies.Add(newSelPos);
                            }
                        }

                        /* Create a process with the crew order. */
                        Process crewOrderProcess = ProcessController.CreateProcessFromSupplies(dataCollection
                            , process.Client
                            , article.CrewSupplier as Supplier
                            , selectedSupplies
                            , new List<ArticleInstance>()
                            , ProcessVariation.Order
                            , WorkingDayController.ExtendedWorkingDays(dataCollection, process.WorkingDays, 0, 0)
                            , true
                            , false
                            , false
                            , process
                            , null
                            , null
                            , process.Identifier + " | " + process.EventName
                            , false
                            , null
                            , null
                            , false
                            , false
                            , null
                            );


                        // Restore the temporarily overwritten purchasing prices
                        if (crewOrderProcess != null)
                        {
                            // Once the order exists, PurchasingListPriceTemp is copied back into
                            // each selected supply.
                            selectedSupplies.ForEach(s =>
                            {
                                s.Content.PurchasingListPrice = s.Content.PurchasingListPriceTemp;
                            });

                            // Copy the process data into the order
                            ProcessController.CopyProcessData(dataCollection, process, crewOrderProcess);

                            /* 
                            * Create the connections between the source process and
                            * the order created from the supplies.
                            */
                            OrderConnectionController.Connect(dataCollection, process, crewOrderProcess, null);

                            /* Assign the order quantities to the source position. */
                            ProcessController.CalculateOrderStatus(dataCollection, process);

                            /* Delete the current connections of the created process to orders. */
                            OrderConnectionController.CalculatePositionOrderedQuantity(dataCollection, crewOrderProcess, crewOrderProcess.Positions);
                            StoringProcessor.HandleStorable(crewOrderProcess);

                            /*  Delete the current connections of the source process to orders. */
                            OrderConnectionController.CalculatePositionOrderedQuantity(dataCollection, process, process.Positions);
                            StoringProcessor.HandleStorable(process);

                            // Links each confirmed request to the new order.
                            // CancelAndRecreateCrewOrder and PrepareMail read that link later
                            // through CrewOrderProcessHashcode.
                            foreach (TimeRequest timeRequest in timeRequests)
                            {
                                timeRequest.CrewOrderProcessHashcode = crewOrderProcess.Hashcode;
                                timeRequest.HasChanged = true;
                                StoringProcessor.HandleStorable(timeRequest);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, so callers such as Confirm cannot tell whether an order
                // was created.
                e.Log();
            }
        }

        /// <summary>
        /// Recomputes the crew and transport device-assignment statuses over all positions of the
        /// position's process. It sets them on the process object and queues a database update for
        /// each, so position.Process must be set.
        /// </summary>
        private static void UpdateDeviceAssignmentFlags(DataCollection dataCollection, Position position)
        {
            // Crew articles
            position.Process.CrewArticlesDeviceAssignmentStatus = DeviceAssignmentStatus.GetDeviceAssignmentStatus(DeviceAssignmentStatus.GetCrewArticleTypes(), position.Process.Positions);
            UpdateCrewArticlesDeviceAssignmentStatus(dataCollection, position.Process.Hashcode, position.Process.CrewArticlesDeviceAssignmentStatus);

            // Transport articles
            position.Process.TransportArticlesDeviceAssignmentStatus = DeviceAssignmentStatus.GetDeviceAssignmentStatus(DeviceAssignmentStatus.GetTransportArticleTypes(), position.Process.Positions);
            UpdateTransportArticlesDeviceAssignmentStatus(dataCollection, position.Process.Hashcode, position.Process.TransportArticlesDeviceAssignmentStatus);
        }

        /// <summary>
        /// Copies FirstWorkingDay and LastWorkingDay into Start and End only when the request has a
        /// position and both days are set. Otherwise Start and End keep their values.
        /// </summary>
        private static void UpdateTimeRequestStartEndByPositionStartEnd(TimeRequest timeRequest)
        {
            // The ArticleStart-End
            if (timeRequest.Position != null)
            {
                if (timeRequest.Position.FirstWorkingDay != null)
                {
                    if (timeRequest.Position.LastWorkingDay != null)
                    {
                        timeRequest.Start = timeRequest.Position.FirstWorkingDay.Value;
                        timeRequest.End = timeRequest.Position.LastWorkingDay.Value;
                    }
                }
            }

        }

        /// <summary>
        /// Appends a translated line with the person's name to any existing message. An existing
        /// message M becomes M, a newline, then the name, a colon and the translation; an empty
        /// message becomes just the new line.
        /// </summary>
        private static string CreateTimeRequestErrorMessageInvalidEmailAddressOrInactive(Crew person, string errorMessage)
        {
            string message = $"{person.FirstnameLastname}: {DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidEmailAddressOrInactive")}";

            if (!string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = $"{errorMessage}{Environment.NewLine}{message}";
            }
            else
            {
                errorMessage = message;
            }

            return errorMessage;
        }

        /// <summary>
        /// Writes the crew status through a stored procedure with bound parameters, sending a null
        /// status as 0. Errors are logged and rethrown, so they reach the caller's catch block.
        /// </summary>
        private static void UpdateCrewArticlesDeviceAssignmentStatus(DataCollection dataCollection, string processHashcode, DeviceAssignmentStatus crewArticlesDeviceAssignmentStatus)
        {
            try
            {
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_TIMEREQUEST_UPDATE_CREWARTICLEDEVICEASSIGNMENTSTATUS",
                   (IDbCommand command) =>
                   {
                       command.Parameters.Add(dataCollection.Client.CreateParameter("@processHashcode", processHashcode));
                       command.Parameters.Add(dataCollection.Client.CreateParameter("@crewArticlesDeviceAssignmentStatus", crewArticlesDeviceAssignmentStatus != null ? crewArticlesDeviceAssignmentStatus.NumericValue : 0));

                       command.ExecuteNonQuery();
                   }
                );

            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
        }

        /// <summary>
        /// Transport counterpart of UpdateCrewArticlesDeviceAssignmentStatus, with the same
        /// null-to-0 rule and the same rethrow.
        /// </summary>
        private static void UpdateTransportArticlesDeviceAssignmentStatus(DataCollection dataCollection, string processHashcode, DeviceAssignmentStatus transportArticlesDeviceAssignmentStatus)
        {
            try
            {
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_TIMEREQUEST_UPDATE_TRANSPORTARTICLEDEVICEASSIGNMENTSTATUS",
                   (IDbCommand command) =>
                   {
                       command.Parameters.Add(dataCollection.Client.CreateParameter("@processHashcode", processHashcode));
                       command.Parameters.Add(dataCollection.Client.CreateParameter("@transportArticlesDeviceAssignmentStatus", transportArticlesDeviceAssignmentStatus != null ? transportArticlesDeviceAssignmentStatus.NumericValue : 0));

                       command.ExecuteNonQuery();
                   }
                );

            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
        }



        #endregion

        #region Sending emails

        /// <summary>
        /// Request mail: subject and body come from the request templates, with confirm and decline
        /// links and one calendar attachment per request.
        /// </summary>
        private static bool SendRequestMail(DataCollection dataCollection, List<TimeRequest> timeRequests, Crew person, ref string errorMessage)
        {
            string subject = dataCollection.IxriNoSettings.TimeRequestRequestTitle;
            string body = dataCollection.IxriNoSettings.TimeRequestRequestContent;
            string actionLinkConfirm = GetActionLink(timeRequests, BookingConfirmationStatus.Confirmed);
            string actionLinkDecline = GetActionLink(timeRequests, BookingConfirmationStatus.Declined);

            MimeMessage message = PrepareMail(dataCollection, timeRequests, person, subject, body, actionLinkConfirm, actionLinkDecline, true);
            
            return SendMail(dataCollection, message, person, ref errorMessage);
        }

        /// <summary>
        /// Confirmation mail: the same links and attachments, with the confirmation templates.
        /// </summary>
        private static bool SendConfirmationMail(DataCollection dataCollection, List<TimeRequest> timeRequests, Crew person, ref string errorMessage)
        {
            string subject = dataCollection.IxriNoSettings.TimeRequestConfirmationTitle;
            string body = dataCollection.IxriNoSettings.TimeRequestConfirmationContent;
            string actionLinkConfirm = GetActionLink(timeRequests, BookingConfirmationStatus.Confirmed);
            string actionLinkDecline = GetActionLink(timeRequests, BookingConfirmationStatus.Declined);

            MimeMessage message = PrepareMail(dataCollection, timeRequests, person, subject, body, actionLinkConfirm, actionLinkDecline, true);

            return SendMail(dataCollection, message, person, ref errorMessage);
        }

        /// <summary>
        /// Cancellation mail: both links are still generated, but no calendar attachments are
        /// added.
        /// </summary>
        private static bool SendCancellationMail(DataCollection dataCollection, List<TimeRequest> timeRequests, Crew person, ref string errorMessage)
        {
            string subject = dataCollection.IxriNoSettings.TimeRequestCancellationTitle;
            string body = dataCollection.IxriNoSettings.TimeRequestCancellationContent;
            string actionLinkConfirm = GetActionLink(timeRequests, BookingConfirmationStatus.Confirmed);
            string actionLinkDecline = GetActionLink(timeRequests, BookingConfirmationStatus.Declined);

            MimeMessage message = PrepareMail(dataCollection, timeRequests, person, subject, body, actionLinkConfirm, actionLinkDecline, false);

            return SendMail(dataCollection, message, person, ref errorMessage);
        }

        /// <summary>
        /// Builds the webservice link that applies one status to all listed requests. The scheme
        /// follows WebserviceUseSsl, then come host and port, the api/Email/timerequest path, the
        /// client id, the comma-joined hashcodes, the status's NumericValue and the redirect target
        /// passed through ToBase64. The redirect is the confirmation URL for Confirmed, the
        /// cancellation URL for Declined, or the text none when that setting is empty or the status
        /// is neither. Requests A and B give the segment A,B.
        /// </summary>
        private static string GetActionLink(List<TimeRequest> timeRequests, BookingConfirmationStatus bookingConfirmationStatus)
        {
            string encodedRedirectUrl = "none";
            if (bookingConfirmationStatus.Equals(BookingConfirmationStatus.Confirmed) && !string.IsNullOrEmpty(DataCollection.CurrentInstance.IxriNoSettings.TimeRequestConfirmationUrl))
            {
                encodedRedirectUrl = DataCollection.CurrentInstance.IxriNoSettings.TimeRequestConfirmationUrl;
            }
            else if (bookingConfirmationStatus.Equals(BookingConfirmationStatus.Declined) && !string.IsNullOrEmpty(DataCollection.CurrentInstance.IxriNoSettings.TimeRequestCancellationUrl))
            {
                encodedRedirectUrl = DataCollection.CurrentInstance.IxriNoSettings.TimeRequestCancellationUrl;
            }
            
            return $"{(DataCollection.CurrentInstance.IxriNoSettings.WebserviceUseSsl?"https://":"http://")}{DataCollection.CurrentInstance.IxriNoSettings.WebserviceUrl}:{DataCollection.CurrentInstance.IxriNoSettings.WebservicePort}/{$"api/Email/timerequest"}/{DataCollection.CurrentInstance.IxriNoSettings.WebserviceClientId}/{string.Join(",", timeRequests.Select(t => t.Hashcode))}/{bookingConfirmationStatus.NumericValue}/{encodedRedirectUrl.ToBase64()}";
        }

        /// <summary>
        /// Builds the mail for a list of requests, or returns null for a null or empty list. The
        /// earliest request by Start supplies all placeholder values, in this order: time request
        /// properties, crew person, crew order process with placeholders prefixed $Order, own
        /// process, position, then the action links and the request list. That request's Person
        /// must be set, because its Email is split into recipients.
        /// </summary>
        private static MimeMessage PrepareMail(DataCollection dataCollection
            , List<TimeRequest> timeRequests
            , Crew person
            , string subject
            , string body
            , string actionLinkConfirm
            , string actionLinkDecline
            , bool addCalendarAttachment
            )
        {
            if (timeRequests == null || timeRequests.Count < 1)
            {
                return null;
            }

            // Sorting here also puts the request list text and the calendar attachments in time
            // order.
            timeRequests = timeRequests.OrderBy(t => t.Start).ToList();

            TimeRequest curTimeRequest = timeRequests[0];

            // Replace generic placeholders first
            IEnumerable<Property> timeRequestProperties = dataCollection.ExportableProperties.Where(ep => ep.OwnerType == OwnerType.TimeRequest);
            TextReplacementList replacementList = new TextReplacementList();
            foreach (Property property in timeRequestProperties)
            {
                // Properties are read by name through GetProperty, and a null value is passed to
                // the replacement list as null.
                replacementList.Add(property.RtfPlaceholder, curTimeRequest.GetProperty(property.PropertyName)?.ToString());
            }

            subject = replacementList.Replace(subject);
            body = replacementList.Replace(body);

            // Replace crew placeholders
            IEnumerable<Property> crewProperties = dataCollection.ExportableProperties.Where(ep => ep.OwnerType == OwnerType.Crew);
            replacementList = new TextReplacementList();
            foreach (Property property in crewProperties)
            {
                // Person?. lets a request without a person pass this step with null values.
                replacementList.Add(property.RtfPlaceholder, curTimeRequest.Person?.GetProperty(property.PropertyName)?.ToString());
            }

            subject = replacementList.Replace(subject);
            body = replacementList.Replace(body);

            Process orderProcess = null;
            if (!string.IsNullOrEmpty(curTimeRequest.CrewOrderProcessHashcode))
            {
                // Only a request linked to a crew order has an order process. Otherwise the $Order
                // placeholders receive null values.
                orderProcess = dataCollection.Processes[curTimeRequest.CrewOrderProcessHashcode];
            }

            // Replace order process time request placeholders
            IEnumerable<Property> orderProcessProperties = dataCollection.ExportableProperties.Where(ep => ep.OwnerType == OwnerType.Process);
            replacementList = new TextReplacementList();
            foreach (Property property in orderProcessProperties)
            {
                if (property.RtfPlaceholder != null)
                {
                    // Every $ in the placeholder becomes $Order, so a process placeholder $Name is
                    // offered as $OrderName for the crew order. Properties without an
                    // RtfPlaceholder are skipped here, unlike in the other passes.
                    replacementList.Add(property.RtfPlaceholder.Replace("$", "$Order"), orderProcess?.GetProperty(property.PropertyName)?.ToString());
                }
            }

            subject = replacementList.Replace(subject);
            body = replacementList.Replace(body);

            //Replace Project date placeholders
            IEnumerable<Property> projectProperties = dataCollection.ExportableProperties.Where(ep => ep.OwnerType == OwnerType.Process);
            replacementList = new TextReplacementList();
            foreach (Property property in projectProperties)
            {
                // The same process properties again, now under their plain placeholders, filled
                // from the request's own process.
                replacementList.Add(property.RtfPlaceholder, curTimeRequest.Process?.GetProperty(property.PropertyName)?.ToString());
            }

            subject = replacementList.Replace(subject);
            body = replacementList.Replace(body);

            // Replace position placeholders
            IEnumerable<Property> positionProperties = dataCollection.ExportableProperties.Where(ep => ep.OwnerType == OwnerType.Position);
            replacementList = new TextReplacementList();
            foreach (Property property in positionProperties)
            {
                replacementList.Add(property.RtfPlaceholder, curTimeRequest.Position?.GetProperty(property.PropertyName)?.ToString());
            }

            subject = replacementList.Replace(subject);
            body = replacementList.Replace(body);

            // Add extra placeholders 
            replacementList = new TextReplacementList();
            replacementList.Add(EXPORT_PROPERTY_CONFIRMATION_LINK, actionLinkConfirm);
            replacementList.Add(EXPORT_PROPERTY_DECLINE_LINK, actionLinkDecline);
            // Replaced last, after all property placeholders: the two link strings and the HTML
            // list of all sorted requests.
            replacementList.Add(EXPORT_PROPERTY_TIMEREQUEST_LIST, GenerateTimeRequestList(timeRequests));

            subject = replacementList.Replace(subject);
            body = replacementList.Replace(body);

            // Prepare mail
            var message = SendMailController.InitializeMimeMessage(dataCollection
                , dataCollection.IxriNoSettings.TimeRequestSmtp
                , subject
                , body
                , true
                , true
                );

            // Email may hold several addresses separated by semicolons. Blank entries are skipped,
            // and each entry is trimmed and stripped of control characters. Two addresses followed
            // by a trailing semicolon yield two recipients, all under the person's display name.
            foreach (string email in curTimeRequest.Person.Email.Split(';').Where(e => !string.IsNullOrWhiteSpace(e)).ToList())
            {
                message.To.Add(new MailboxAddress(Encoding.UTF8, curTimeRequest.Person.FirstnameLastname, email.Trim().RemoveControlCharacters()));
            }

            // Set subject
            message.Subject = subject;

            // Set body as html
            message.Body = new TextPart("html")
            {
                Text = body
            };

            // Add an appointment to summary
            if (addCalendarAttachment)
            {
                // Calendar parts need a multipart/mixed body: the HTML part comes first, then one
                // text/calendar part per request, each titled with the final subject.
                Multipart multipart = new Multipart("mixed");
                multipart.Add(message.Body);

                // add time request calendar attachments for each requested time period
                foreach (var timeRequest in timeRequests)
                {
                    var start = timeRequest.Start;
                    var end = timeRequest.End;
                    MimePart calendarAttachmentPart = PrepareCalendarAttachment(start, end, subject);
                    multipart.Add(calendarAttachmentPart);
                }

                message.Body = multipart;
            }

            return message;
        }

        /// <summary>
        /// Produces one line per request: start and end in the current culture's default DateTime
        /// format, joined by a dash and followed by an HTML line break, the last line included. Two
        /// requests give S1 - E1&lt;br /&gt;S2 - E2&lt;br /&gt;.
        /// </summary>
        private static string GenerateTimeRequestList(List<TimeRequest> timeRequests)
        {
            StringBuilder builder = new StringBuilder();

            foreach (TimeRequest timeRequest in timeRequests)
            {
                builder.Append(timeRequest.Start.ToString());
                builder.Append(" - ");
                builder.Append(timeRequest.End.ToString());
                builder.Append("<br />");
            }

            return builder.ToString();
        }

        /// <summary>
        /// Creates a single-event iCalendar attachment. The file name is the translation of
        /// CalendarItem, and the UTF-8 text is sent with base64 transfer encoding.
        /// </summary>
        private static MimePart PrepareCalendarAttachment(DateTime start, DateTime end, string subject)
        {
            string filename = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("CalendarItem");

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("BEGIN:VCALENDAR");
            sb.AppendLine("VERSION:2.0");
            sb.AppendLine("PRODID:stackoverflow.com");
            sb.AppendLine("CALSCALE:GREGORIAN");
            sb.AppendLine("METHOD:PUBLISH");
            // The time zone block declares a fixed +0100 offset and has no daylight-saving part.
            sb.AppendLine("BEGIN:VTIMEZONE");
            sb.AppendLine("TZID:Europe/Amsterdam");
            sb.AppendLine("BEGIN:STANDARD");
            sb.AppendLine("TZOFFSETTO:+0100");
            sb.AppendLine("TZOFFSETFROM:+0100");
            sb.AppendLine("END:STANDARD");
            sb.AppendLine("END:VTIMEZONE");
            sb.AppendLine("BEGIN:VEVENT");
            // Times are written as yyyyMMddTHHmm00, so seconds are always 00. No TZID or Z is
            // attached, so iCalendar readers treat them as floating local times.
            sb.AppendLine("DTSTART:" + start.ToString("yyyyMMddTHHmm00"));
            sb.AppendLine("DTEND:" + end.ToString("yyyyMMddTHHmm00"));
            sb.AppendLine("SUMMARY:" + subject);
            sb.AppendLine("PRIORITY:3");
            sb.AppendLine("END:VEVENT");
            sb.AppendLine("END:VCALENDAR");

            var stream = new MemoryStream(Encoding.UTF8.GetBytes(sb.ToString()));
            var attachment = new MimePart("text", "calendar")
            {
                Content = new MimeContent(stream, MimeKit.ContentEncoding.Default),
                ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment),
                ContentTransferEncoding = MimeKit.ContentEncoding.Base64,
                FileName = filename
            };
            return attachment;
        }

        /// <summary>
        /// Sends synchronously by waiting on the SMTP task; an empty result string means success. A
        /// non-empty result is logged and returns false without adding to errorMessage. An
        /// exception returns false, appends a translated line with the person's name and the
        /// exception message, and is logged to the configured LogPath. It accepts any Person, so
        /// Crew callers pass straight through.
        /// </summary>
        private static bool SendMail(DataCollection dataCollection, MimeMessage message, Person person, ref string errorMessage)
        {
            bool result = true;
            string strResult = "";
            try
            {
                Task<string> sendResult = SendMailController.SendSmtpMimeMessage(dataCollection.IxriNoSettings.TimeRequestSmtp, message);
                // Wait blocks the calling thread. A failure of the task arrives wrapped in an
                // AggregateException, and that outer message is the one appended to errorMessage.
                sendResult.Wait();
                strResult = sendResult.Result;
                if (string.IsNullOrEmpty(strResult))
                {
                    result = true;
                }
                else
                {
                    result = false;
                    ExceptionLog.Log(strResult, null);
                }
            }
            catch (Exception e)
            {
                result = false;

                string errorText = $"{person.FirstnameLastname}: {DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorOnSending")}{Environment.NewLine}{e.Message}";

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = $"{errorMessage}{Environment.NewLine}{errorText}";
                }
                else
                {
                    errorMessage = errorText;
                }

                ExceptionLog.Log(e.ToString(), DataCollection.CurrentInstance.Configuration.LogPath);
            }

            return result;
        }

        #endregion

        #region Reminders / Notifications

        /// <summary>
        /// Creates reminder notifications when a crew or transport position of a Confirmation or
        /// Offer process changes. For a stored position, only a real change of FirstWorkingDay or
        /// LastWorkingDay, with both old and new values present, produces a notification with the
        /// old and new dates. An unstored position gets an added notification. Other article types
        /// and process variations produce nothing.
        /// </summary>
        public static void SendNotificationsForPosition(Position position)
        {
            if (position != null)
            {
                if (position.IsStored)
                {
                    DateTime? oldStart = null;
                    DateTime? oldEnd = null;

                    // Old values are read only for dirty properties. A clean property leaves its
                    // old value null, so no change is reported for it.
                    if (position.IsDirty("FirstWorkingDay"))
                    {
                        oldStart = (DateTime?)position.GetOldValue("FirstWorkingDay");
                    }
                    if (position.IsDirty("LastWorkingDay"))
                    {
                        oldEnd = (DateTime?)position.GetOldValue("LastWorkingDay");
                    }

                    // Example: a moved start with an unchanged end gives the header line plus only
                    // the start line. Clearing a date to null reports nothing.
                    if (
                        (oldStart != null && position.FirstWorkingDay != null && position.FirstWorkingDay != oldStart)
                        || (oldEnd != null && position.LastWorkingDay != null && position.LastWorkingDay != oldEnd)
                        )
                    {
                        StringBuilder reminderNotification = new StringBuilder();
                        // The header line holds the position name and its Pos value, after the
                        // translated label.
                        reminderNotification.AppendLine($"{position.Name} | {DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridPositionIndex2")}: {position.Pos}");

                        if (oldStart != null && position.FirstWorkingDay != null && position.FirstWorkingDay != oldStart)
                        {
                            reminderNotification.AppendLine($"{DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TimeRequestsNotificationRuntimeBeginn")} | {DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TimeRequestsNotificationFormOldValue")} {oldStart.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat)} | {DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TimeRequestsNotificationFormNewValue")} {position.FirstWorkingDay.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat)}");
                        }

                        if (oldEnd != null && position.LastWorkingDay != null && position.LastWorkingDay != oldEnd)
                        {
                            reminderNotification.AppendLine($"{DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TimeRequestsNotificationRuntimeEnd")} | {DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TimeRequestsNotificationFormOldValue")} {oldEnd.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat)} | {DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TimeRequestsNotificationFormNewValue")} {position.LastWorkingDay.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat)}");
                        }

                        if (position.Process != null && position.Process.ProcessVariation.In(ProcessVariation.Confirmation, ProcessVariation.Offer))
                        {
                            if (position.ArticleSummary != null && position.ArticleSummary.ArticleType == ArticleType.Crew)
                            {
                                // The reminder setting is found by its SettingName value: crew
                                // positions use CREW_POSITION_CREATED_UPDATED, and the transport
                                // branch uses the transport setting. The position's process is
                                // passed as the related process, and the remaining arguments are
                                // null.
                                ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance
                                    , ReminderType.Notification
                                    , DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TimeRequestNotificationSubjectCrewPositionRuntimeChanged")
                                    , null
                                    , reminderNotification.ToString()
                                    , DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(srs => srs.SettingName.Value == "CREW_POSITION_CREATED_UPDATED").SettingName
                                    , position.Process
                                    , null    //Person
                                    , null    //Process
                                    , null    //ArticleSummary
                                    , null    //ArticleInstance
                                    );
                                return;
                            }
                            else if (position.ArticleSummary != null && position.ArticleSummary.ArticleType == ArticleType.Transport)
                            {
                                ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance
                                   , ReminderType.Notification
                                   , DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TimeRequestNotificationSubjectTransportPositionRuntimeChanged")
                                   , null
                                   , reminderNotification.ToString()
                                   , DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(srs => srs.SettingName.Value == "TRANSPORT_POSITION_CREATED_UPDATED").SettingName
                                   , position.Process
                                   , null    //Person
                                   , null    //Process
                                   , null    //ArticleSummary
                                   , null    //ArticleInstance
                                   );
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // New positions go through the same variation and article type checks, with
                    // fixed added texts in place of a date list.
                    if (position.Process != null && position.Process.ProcessVariation.In(ProcessVariation.Confirmation, ProcessVariation.Offer))
                    {
                        if (position.ArticleSummary != null && position.ArticleSummary.ArticleType == ArticleType.Crew)
                        {
                            ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance
                                , ReminderType.Notification
                                , DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TimeRequestNotificationSubjectCrewPositionAdded")
                                , null
                                , DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TimeRequestNotificationContentCrewPositionAdded")
                                , DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(srs => srs.SettingName.Value == "CREW_POSITION_CREATED_UPDATED").SettingName
                                , position.Process
                                , null    //Person
                                , null    //Process
                                , null    //ArticleSummary
                                , null    //ArticleInstance
                                );
                            return;
                        }
                        else if (position.ArticleSummary != null && position.ArticleSummary.ArticleType == ArticleType.Transport)
                        {
                            ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance
                                , ReminderType.Notification
                                , DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TimeRequestNotificationSubjectTransportPositionAdded")
                                , null
                                , DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TimeRequestNotificationContentTransportPositionAdded")
                                , DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(srs => srs.SettingName.Value == "TRANSPORT_POSITION_CREATED_UPDATED").SettingName
                                , position.Process
                                , null    //Person
                                , null    //Process
                                , null    //ArticleSummary
                                , null    //ArticleInstance
                                );
                        }
                    }
                }
            }
        }

        #endregion

        #region Project conversions

        /// <summary>
        /// Copies time requests from a source process to a converted target process. Nothing is
        /// copied when the target is an Offer, or a Confirmation made from anything but an Offer:
        /// Offer to Confirmation copies, Confirmation to Confirmation does not. Each request with a
        /// PositionHashcode is cloned onto the target position whose SourcePositionHashcode equals
        /// it, then added and stored. Requests without such a position are skipped, and source
        /// requests stay unchanged.
        /// </summary>
        public static void ConvertProcessTimeRequests(DataCollection dataCollection, Process source, Process target)
        {
            if (target.ProcessVariation == ProcessVariation.Offer ||
                (target.ProcessVariation == ProcessVariation.Confirmation && source.ProcessVariation != ProcessVariation.Offer))
            {
                return;
            }

            // Source requests come from the collection's index on the Process reference.
            var timeRequests = dataCollection.TimeRequests.Index.GetIndexed(tr => tr.Process, source).ToList();

            foreach (TimeRequest timeRequest in timeRequests)
            {
                if (!String.IsNullOrEmpty(timeRequest.PositionHashcode))
                {
                    Position position = target.Positions.FirstOrDefault(p => p.SourcePositionHashcode == timeRequest.PositionHashcode);

                    if (position != null)
                    {
                        TimeRequest copy = new TimeRequest();
                        // Clone fills the new instance. Process and Position are then pointed at
                        // the target, so the copy belongs to the converted process.
                        timeRequest.Clone(ref copy);
                        copy.Process = target;
                        copy.Position = position;
                        copy.IsLoaded = true;

                        dataCollection.TimeRequests.Add(copy);
                        StoringProcessor.HandleStorable(copy);
                    }
                }
            }
        }

        #endregion
    }
}
