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
        private readonly int _logLength;

        public DataWarehouseCrewTests(DataWarehouseFixture fixture)
        {
            _fixture = fixture;
            _logLength = fixture.LoggedErrors().Length;
        }

        /// <summary>What this test added to the run's exception log.</summary>
        private string NewErrors() => _fixture.LoggedErrors().Substring(_logLength);

        private object Scalar(string sql) => _fixture.Scalar(sql);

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
            var stagehands = new ArticleSummary { Name = "Bühnentechniker " + _tag, ArticleType = ArticleType.Crew, ManagementType = ArticleManagementType.Instance };
            var slot = new ArticleInstance { Summary = stagehands, Person = technician, SerialNumber = "CREW-" + _tag, IsLoaded = true };
            stagehands.ArticleInstances.Add(slot);
            dc.ArticleSummaries.Add(stagehands);
            dc.ArticleInstances.Add(slot);
            Assert.True(StoringProcessor.HandleStorable(new List<IStorableBase> { stagehands, slot }));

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
            Assert.True(TimeRequestsController.Request(dc, requests, technician, "Aufbau ab 8 Uhr", 250m, false, false, ref message));
            Assert.Equal(BookingConfirmationStatus.Open.NumericValue, Convert.ToInt32(Scalar($"SELECT BookingConfirmationStatus FROM timerequests WHERE Hashcode = '{request.Hashcode}'")));

            Assert.True(TimeRequestsController.Confirm(dc, requests, technician, null, null, false, false, ref message));
            Assert.Same(slot, position.Articles.Single().Article);
            Assert.Equal(1L, Convert.ToInt64(Scalar($"SELECT COUNT(*) FROM positionarticles WHERE PositionHashcode = '{position.Hashcode}' AND ArticleHashcode = '{slot.Hashcode}' AND Deleted = 0")));
            Assert.Equal(BookingConfirmationStatus.Confirmed.NumericValue, Convert.ToInt32(Scalar($"SELECT BookingConfirmationStatus FROM timerequests WHERE Hashcode = '{request.Hashcode}'")));
            // The next look at the position finds the stored request instead of making a new one.
            Assert.Same(request, Assert.Single(TimeRequestsController.CreateAddRemoveTimeRequestsForPosition(dc, position, false, TimeRequestMode.CREW)));

            Assert.True(TimeRequestsController.Revoke(dc, requests, technician, null, null, false, false, ref message));
            Assert.Empty(position.Articles);
            Assert.Equal(0L, Convert.ToInt64(Scalar($"SELECT COUNT(*) FROM positionarticles WHERE PositionHashcode = '{position.Hashcode}' AND Deleted = 0")));
            Assert.Equal(BookingConfirmationStatus.Declined.NumericValue, Convert.ToInt32(Scalar($"SELECT BookingConfirmationStatus FROM timerequests WHERE Hashcode = '{request.Hashcode}'")));
            Assert.Equal("Aufbau ab 8 Uhr", Scalar($"SELECT Notice FROM timerequests WHERE Hashcode = '{request.Hashcode}'"));
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }

        [Fact]
        public void TimeTrackingInsideAnotherCutsItInTwo()
        {
            var dc = _fixture.DataCollection;
            var crew = NewCrew("Zeit");
            TimeTracking Track(int fromHour, int toHour) => new TimeTracking
            {
                IsLoaded = true,
                Person = crew,
                Start = new DateTime(2030, 3, 4, fromHour, 0, 0),
                End = new DateTime(2030, 3, 4, toHour, 0, 0),
            };
            var day = Track(8, 16);
            Assert.True(StoringProcessor.HandleStorable(day));
            dc.TimeTrackings.Add(day);

            // TimeTrackingHandler.Save, answering "cut the existing entries" with yes.
            var meeting = Track(10, 12);
            var overlaps = TimeTrackingController.GetOverlappingTimeTrackingsForPerson(dc, meeting);
            Assert.Equal(day.Hashcode, Assert.Single(overlaps).Hashcode);
            var storables = new List<IStorableBase>();
            TimeTrackingController.ConformOverlappingTimeTrackings(meeting, overlaps, storables);
            Assert.True(StoringProcessor.HandleStorable(storables));
            dc.AddUniqueRange(storables);
            Assert.True(StoringProcessor.HandleStorable(meeting));
            dc.TimeTrackings.Add(meeting);

            var spans = new List<string>();
            _fixture.DataCollection.Client.QueueDbCommand($"SELECT Start, End FROM personcrewtimetrackings WHERE PersonHashcode = '{crew.Hashcode}' AND IsDeleted = 0 ORDER BY Start", command =>
            {
                using var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    spans.Add(reader.GetDateTime(0).ToString("HH") + "-" + reader.GetDateTime(1).ToString("HH"));
                }
            });
            Assert.Equal(new[] { "08-10", "10-12", "12-16" }, spans);
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }
    }
}
