/*
 * Exercises crew booking and time tracking through the data warehouse controllers, on crew members
 * stored with a per-test tag so names stay distinct in the shared database. One test takes a
 * request for a job position from request through confirm to revoke, checking the in-memory
 * position and the timerequests and positionarticles rows. Three tests store time entries and then
 * either save a new entry that cuts the overlapping ones or group a day's entries into a summary.
 * Every test ends by asserting that the shared exception log gained nothing since the constructor
 * took its length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// Crew: booking crew members onto a job (time requests) and time tracking, through 007's
    /// controllers as the handlers of 006 call them.
    /// </summary>
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseCrewTests
    {
        private readonly DataWarehouseFixture _fixture;
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Length of the shared exception log when this test's instance was built; NewErrors
        /// returns only the text written after that point.
        /// </summary>
        private readonly int _logLength;

        public DataWarehouseCrewTests(DataWarehouseFixture fixture)
        {
            _fixture = fixture;
            _logLength = fixture.LoggedErrors().Length;
        }

        /// <summary>What this test added to the run's exception log.</summary>
        private string NewErrors() => _fixture.LoggedErrors().Substring(_logLength);

        /// <summary>
        /// Runs SQL straight on the test database, past the program's storing code, so the asserts
        /// see what was actually written.
        /// </summary>
        private object Scalar(string sql) => _fixture.Scalar(sql);

        /// <summary>
        /// Stores the crew member and also adds it to PersonCrew, so controllers that read the
        /// in-memory collection can find it.
        /// </summary>
        private Crew NewCrew(string lastname)
        {
            var crew = new Crew { Firstname = "Max", Lastname = lastname + " " + _tag, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(crew));
            _fixture.DataCollection.PersonCrew.Add(crew);
            return crew;
        }

        [Fact]
        public void CrewMemberIsRequestedConfirmedAndRevokedOnAJobPosition()
        {
            var dc = _fixture.DataCollection;
            var technician = NewCrew("Techniker");
            // A crew-type article whose single instance points at the technician; this slot is how
            // the position's candidates lead to that person.
            var stagehands = new ArticleSummary { Name = "Bühnentechniker " + _tag, ArticleType = ArticleType.Crew, ManagementType = ArticleManagementType.Instance };
            var slot = new ArticleInstance { Summary = stagehands, Person = technician, SerialNumber = "CREW-" + _tag, IsLoaded = true };
            stagehands.ArticleInstances.Add(slot);
            dc.ArticleSummaries.Add(stagehands);
            dc.ArticleInstances.Add(slot);
            Assert.True(StoringProcessor.HandleStorable(new List<IStorableBase> { stagehands, slot }));

            // The job and its position both span 1 to 2 June 2030, so the request created below
            // starts on 1 June.
            var job = new Process
            {
                IsLoaded = true,
                ProcessType = ProcessType.RentalProcess,
                ProcessVariation = ProcessVariation.Confirmation,
                EventName = "Stadtfest " + _tag,
                WorkingDays = WorkingDay.GetWorkingDaysFromDateTime(new DateTime(2030, 6, 1), new DateTime(2030, 6, 2)),
            };
            var position = new Position
            {
                IsLoaded = true,
                PositionType = PositionType.Article,
                ArticleSummary = stagehands,
                Name = stagehands.Name,
                Process = job,
                WorkingDays = WorkingDay.GetWorkingDaysFromDateTime(new DateTime(2030, 6, 1), new DateTime(2030, 6, 2)),
                WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseProcessWorkingDays,
                ChargedAmount = 1,
            };
            job.Positions.Add(position);
            Assert.True(StoringProcessor.HandleStorable(job));
            dc.Processes.Add(job);

            // CrewAssignmentUserControl: the candidates of the position, one request per crew member.
            var requests = TimeRequestsController.CreateAddRemoveTimeRequestsForPosition(dc, position, true, TimeRequestMode.CREW);
            var request = Assert.Single(requests);
            Assert.Same(technician, request.Person);
            Assert.Equal(new DateTime(2030, 6, 1), request.Start.Date);

            // TimeRequestsUserControl: request, confirm, revoke (no mails).
            string message = null;
            // Stores the request with its notice and the amount 250; the status column reads Open
            // afterwards.
            Assert.True(TimeRequestsController.Request(dc, requests, technician, "Aufbau ab 8 Uhr", 250m, false, false, ref message));
            Assert.Equal(BookingConfirmationStatus.Open.NumericValue, Convert.ToInt32(Scalar($"SELECT BookingConfirmationStatus FROM timerequests WHERE Hashcode = '{request.Hashcode}'")));

            // Confirming books the slot onto the position as its only article and writes a live
            // positionarticles row.
            Assert.True(TimeRequestsController.Confirm(dc, requests, technician, null, null, false, false, ref message));
            Assert.Same(slot, position.Articles.Single().Article);
            Assert.Equal(1L, Convert.ToInt64(Scalar($"SELECT COUNT(*) FROM positionarticles WHERE PositionHashcode = '{position.Hashcode}' AND ArticleHashcode = '{slot.Hashcode}' AND Deleted = 0")));
            Assert.Equal(BookingConfirmationStatus.Confirmed.NumericValue, Convert.ToInt32(Scalar($"SELECT BookingConfirmationStatus FROM timerequests WHERE Hashcode = '{request.Hashcode}'")));
            // The next look at the position finds the stored request instead of making a new one.
            Assert.Same(request, Assert.Single(TimeRequestsController.CreateAddRemoveTimeRequestsForPosition(dc, position, false, TimeRequestMode.CREW)));

            // Revoking empties the position's articles and marks the link rows deleted, while the
            // request row stays with status Declined and keeps its notice.
            Assert.True(TimeRequestsController.Revoke(dc, requests, technician, null, null, false, false, ref message));
            Assert.Empty(position.Articles);
            Assert.Equal(0L, Convert.ToInt64(Scalar($"SELECT COUNT(*) FROM positionarticles WHERE PositionHashcode = '{position.Hashcode}' AND Deleted = 0")));
            Assert.Equal(BookingConfirmationStatus.Declined.NumericValue, Convert.ToInt32(Scalar($"SELECT BookingConfirmationStatus FROM timerequests WHERE Hashcode = '{request.Hashcode}'")));
            Assert.Equal("Aufbau ab 8 Uhr", Scalar($"SELECT Notice FROM timerequests WHERE Hashcode = '{request.Hashcode}'"));
            // The log text is passed as the failure message, so a failing run shows what was
            // logged.
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }

        /// <summary>
        /// Builds an unsaved entry for 4 March 2030 between two whole hours.
        /// </summary>
        private static TimeTracking Track(Crew crew, int fromHour, int toHour) => new TimeTracking
        {
            IsLoaded = true,
            Person = crew,
            Start = new DateTime(2030, 3, 4, fromHour, 0, 0),
            End = new DateTime(2030, 3, 4, toHour, 0, 0),
        };

        /// <summary>
        /// Stores the entry and adds it to TimeTrackings, where the overlap search of later saves
        /// looks for it.
        /// </summary>
        private void StoreTrack(TimeTracking tracking)
        {
            Assert.True(StoringProcessor.HandleStorable(tracking));
            _fixture.DataCollection.TimeTrackings.Add(tracking);
        }

        /// <summary>TimeTrackingHandler.Save, answering "cut the existing entries" with yes; the overlaps found.</summary>
        private List<TimeTracking> SaveCuttingOverlaps(TimeTracking tracking)
        {
            // The search runs before the new entry is stored. ConformOverlappingTimeTrackings then
            // gathers the changed, deleted and split-off entries into the list, which is stored
            // and added to the collection before the new entry itself is stored.
            var overlaps = TimeTrackingController.GetOverlappingTimeTrackingsForPerson(_fixture.DataCollection, tracking);
            var storables = new List<IStorableBase>();
            TimeTrackingController.ConformOverlappingTimeTrackings(tracking, overlaps, storables);
            Assert.True(StoringProcessor.HandleStorable(storables));
            _fixture.DataCollection.AddUniqueRange(storables);
            StoreTrack(tracking);
            return overlaps;
        }

        /// <summary>The stored, not deleted entries of the crew member as "HH-HH", by start.</summary>
        private List<string> StoredSpans(Crew crew)
        {
            var spans = new List<string>();
            // Reads the rows back from the database, leaving out entries flagged IsDeleted, so an
            // entry removed by the cut does not appear.
            _fixture.DataCollection.Client.QueueDbCommand($"SELECT Start, End FROM personcrewtimetrackings WHERE PersonHashcode = '{crew.Hashcode}' AND IsDeleted = 0 ORDER BY Start, End", command =>
            {
                using var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    spans.Add(reader.GetDateTime(0).ToString("HH") + "-" + reader.GetDateTime(1).ToString("HH"));
                }
            });
            return spans;
        }

        [Fact]
        public void TimeTrackingOverEntriesDeletesCoveredOnesTrimsThoseReachingInAndCutsOneAroundItInTwo()
        {
            var crew = NewCrew("Schicht");
            foreach (var (from, to) in new[] { (6, 8), (7, 9), (8, 9), (11, 14), (7, 13) })
            {
                StoreTrack(Track(crew, from, to));
            }

            // Trace for a new entry from 08 to 12: 07-09 becomes 07-08, 08-09 is deleted, 11-14
            // becomes 12-14, and 07-13 splits into 07-08 and 12-13. 06-08 only touches 08 and
            // stays as it is.
            var overlaps = SaveCuttingOverlaps(Track(crew, 8, 12));

            // 06-08 only touches the new entry; 08-09 lies inside it; 07-09 and 11-14 reach into it; 07-13 holds it.
            Assert.Equal(4, overlaps.Count);
            // Sorted by start and end, the two 07-08 pieces come next to each other and the new
            // 08-12 sits between them and the cut pieces.
            Assert.Equal(new[] { "06-08", "07-08", "07-08", "08-12", "12-13", "12-14" }, StoredSpans(crew));
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }

        [Fact]
        public void TimeTrackingFromTheStartOrUpToTheEndOfAnEntryTrimsIt()
        {
            var crew = NewCrew("Rand");
            StoreTrack(Track(crew, 8, 12));
            StoreTrack(Track(crew, 14, 18));

            // The new entries share the start of the first entry and the end of the second one.
            SaveCuttingOverlaps(Track(crew, 8, 10));
            // 8-10 shares the start of 8-12 and leaves 10-12; 16-18 shares the end of 14-18 and
            // leaves 14-16.
            SaveCuttingOverlaps(Track(crew, 16, 18));

            Assert.Equal(new[] { "08-10", "10-12", "14-16", "16-18" }, StoredSpans(crew));
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }

        [Fact]
        public void TimeTrackingOverviewSumsEachDayWithTheGapsAsBreaks()
        {
            var crew = NewCrew("Übersicht");
            var morning = Track(crew, 8, 10);
            var noon = Track(crew, 11, 12);
            noon.MinutesBreak = 15;
            var afternoon = Track(crew, 13, 17);
            var nextDay = Track(crew, 9, 11);
            // Moved one day forward, so the filter on 4 March excludes it and finds three entries.
            nextDay.Start = nextDay.Start.Value.AddDays(1);
            nextDay.End = nextDay.End.Value.AddDays(1);
            foreach (var tracking in new[] { morning, noon, afternoon, nextDay })
            {
                // Minutes to charge are the length less the booked break: 120 for the morning, 60
                // - 15 = 45 at noon and 240 in the afternoon.
                tracking.MinutesToCharge = (int)(tracking.End.Value - tracking.Start.Value).TotalMinutes - tracking.MinutesBreak;
                StoreTrack(tracking);
            }

            // TimeTrackingGrid: the person's entries of the day, grouped into daily summaries.
            var day = new DateTime(2030, 3, 4);
            // Filtered by the crew member's hashcode, with the same day passed as both bounds.
            var found = IxriNo.DataWarehouse.Controller.Filter.TimeTrackingSqlFilter.Filter(_fixture.DataCollection, null, crew.Hashcode, null, null, null, day, day, 0);
            Assert.Equal(3, found.Count);
            var summary = Assert.Single(TimeTrackingSummaryController.GetTimeTrackingSummaries(found));

            Assert.Equal(new DateTime(2030, 3, 4, 8, 0, 0), summary.Start);
            Assert.Equal(new DateTime(2030, 3, 4, 17, 0, 0), summary.End);
            // Gaps of 60 minutes twice, plus the 15 minutes booked as a break.
            Assert.Equal(135m, summary.MinutesBreak);
            // The day runs 08:00 to 17:00, which is 540 minutes; 540 - 135 = 405, the same as 120
            // + 45 + 240.
            Assert.Equal(405m, summary.MinutesToCharge);
            Assert.Same(summary, morning.TimeTrackingSummary);
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }
    }
}
