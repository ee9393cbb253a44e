/*
 * Connects reminders to a named Microsoft Graph calendar of one user, using an app token fetched
 * once with client credentials in the constructor. PushReminderToCalendar creates an event for a
 * reminder, or patches the existing one, and keeps the event id in reminder.CalendarId.
 * SyncRemindersFromCalendarAsync goes the other way: it imports unknown events, updates changed
 * reminders, and deletes reminders whose event id is no longer in the fetched events. That
 * CalendarId is the only link between the two sides. The calendar is looked up by display name on
 * every call, and one GraphServiceClient with a fixed bearer header serves all requests.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Identity.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using Reminder = IxriNo.DataWarehouse.Models.Storable.Reminder;

namespace IxriNo.DataWarehouse.Controller
{
    public class MicrosoftCalendarServiceController
    {
        /// <summary>
        /// Created once in the constructor, and every method sends its requests through it.
        /// </summary>
        private GraphServiceClient _graphClient;

        // Konstruktor zur Initialisierung des GraphServiceClient
        public MicrosoftCalendarServiceController(string clientId, string clientSecret, string tenantId)
        {
            // Authentifizierung über MSAL (Microsoft Authentication Library)
            string[] scopes = new string[] { "https://graph.microsoft.com/.default" };

            // Hier werden die IConfidentialClientApplication
            // und die Authentifizierungsmethode erstellt

            var app = ConfidentialClientApplicationBuilder
                .Create(clientId)
                .WithClientSecret(clientSecret)
                .WithAuthority(new Uri("https://login.microsoftonline.com/" + tenantId + "/v2.0"), true)
                .Build();

            // The constructor blocks on the token request. With the .default scope it gets the
            // application permissions granted to the client id.
            var authResult = app
                .AcquireTokenForClient(scopes)
                .ExecuteAsync()
                .Result;

            // Der GraphServiceClient nutzt den OAuth-Zugriffstoken
            var httpClient = GraphClientFactory.Create();
            // The token is set as a default header, so each Graph request made by this client
            // carries it.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authResult.AccessToken);
            _graphClient = new GraphServiceClient(httpClient);
        }

        // Methode zum Senden eines Reminders in den Kalender
        public async System.Threading.Tasks.Task PushReminderToCalendar(string userAccount, string calendarName, Reminder reminder)
        {
            // Calendar
            Calendar calendar = (await _graphClient.Users[userAccount].Calendars
                .GetAsync()).Value
                .FirstOrDefault(c => c.Name == calendarName);

            // The name is matched exactly and case-sensitively. With duplicate names the first
            // calendar returned wins.
            if (calendar == null)
            {
                throw new Exception($"Calendar \"{calendarName}\" not found.");
            }

            Event result = CreateCalendarEntryFromIxrinoReminder(reminder);

            // A stored id means an event was created earlier, so it is patched by id through the
            // user's events. In this branch the calendar found above is only checked for
            // existence.
            if (!string.IsNullOrEmpty(reminder.CalendarId))
            {
                await _graphClient
                    .Users[userAccount].Events[reminder.CalendarId]
                    .PatchAsync(result);
            }
            else
            {
                Event entry = await _graphClient
                    .Users[userAccount].Calendars[calendar.Id].Events
                    .PostAsync(result);

                // The new event id is written back and stored, so the next push patches this event
                // instead of creating a second one.
                reminder.CalendarId = entry.Id;
                StoringProcessor.HandleStorable(reminder);
            }
        }

        // Mapping Ixrino-Reminder -> MS Calendar
        private static Event CreateCalendarEntryFromIxrinoReminder(Reminder reminder)
        {
            // Both times are converted to UTC and sent without an offset, with TimeZone set to
            // "UTC". For example, 14:00 local at UTC+2 is sent as 12:00. Date and DateEnd must
            // have values, or .Value throws InvalidOperationException.
            return new Event()
            {
                Subject = reminder.Subject,
                Start = new DateTimeTimeZone { DateTime = reminder.Date.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss"), TimeZone = "UTC" },
                End = new DateTimeTimeZone { DateTime = reminder.DateEnd.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss"), TimeZone = "UTC" },
                Body = new ItemBody { ContentType = BodyType.Text, Content = reminder.Details }
            };
        }

        // Methode zum Löschen eines Termineintrags im Kalender
        public async System.Threading.Tasks.Task DeleteCalendarEntryAsync(string userAccount, string calendarEntryId)
        {
           // A ServiceException from the delete is rethrown, and other exceptions propagate
           // unchanged.
           try
            {
                await _graphClient
                    .Users[userAccount].Events[calendarEntryId]
                    .DeleteAsync();
            }
            catch (ServiceException e)
            {
                throw e;
            }
        }

        // Mapping MS-Calendar -> Ixrino-Reminder
        private static Reminder CreateIxrinoReminderFromCalendarEntry(Event ev)
        {
            // The event's time strings are parsed as they come. A missing subject becomes "(Kein
            // Titel)" and a missing preview becomes empty. The category is set by the caller.
            return new Reminder
            {
                Client = DataCollection.CurrentInstance.CurrentClient,
                CalendarId = ev.Id,
                Subject = ev.Subject ?? "(Kein Titel)",
                Date = DateTime.Parse(ev.Start.DateTime),
                DateEnd = DateTime.Parse(ev.End.DateTime),
                Details = ev.BodyPreview ?? ""
            };
        }

        // Helferfunktion -> Test des Zugriffs
        public async System.Threading.Tasks.Task TestCalendarReadWriteDelete(string userAccount, string calendarName)
        {
            Calendar calendar = (await _graphClient.Users[userAccount].Calendars
                .GetAsync()).Value
                .FirstOrDefault(c => c.Name == calendarName);

            if (calendar == null)
            {
                throw new Exception($"Calendar \"{calendarName}\" not found.");
            }

            // Declared outside the try so the delete step can use the id of the created event.
            Event result = null;
            try
            {
                Event reminder = new Event
                {
                    Subject = "Testeintrag Ixrino-Integration",
                    Start = new DateTimeTimeZone() { DateTime = DateTime.Now.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss"), TimeZone = "UTC" },
                    End = new DateTimeTimeZone() { DateTime = DateTime.Now.AddMinutes(15).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss"), TimeZone = "UTC" },
                    Body = new ItemBody() { ContentType = BodyType.Text, Content = "Reminder aus Ixrino" }
                };


                result = await _graphClient
                     .Users[userAccount].Calendars[calendar.Id].Events
                     .PostAsync(reminder);
            }
            catch
            {
                // Any failure while creating the event is replaced by an exception with this fixed
                // message.
                throw new Exception("Erzeugen eines Eintrags nicht erfolgreich.");
            }

            try
            {
                await _graphClient
                    .Users[userAccount].Events[result.Id]
                    .DeleteAsync();
            }
            catch
            {
                throw new Exception("Löschen des Eintrags nicht erfolgreich.");
            }
        }

        /// <summary>
        /// Importiert und loescht Termine in Ixrino, basierend auf den Einträgen im MS-Calendar.
        /// </summary>
        public async System.Threading.Tasks.Task SyncRemindersFromCalendarAsync(string userAccount, string calendarName, List<ReminderCategory> reminderCategories, List<Reminder> allReminders, List<Reminder> remindersForDeleteCheckup, int limit = 100)
        {
            Calendar calendar = (await _graphClient.Users[userAccount].Calendars
                .GetAsync()).Value
                .FirstOrDefault(c => c.Name == calendarName);

            if (calendar == null)
            {
                throw new Exception($"Calendar \"{calendarName}\" not found.");
            }

            // Hole alle Einträge
            IList<Event> events = (await _graphClient
                .Users[userAccount].Calendars[calendar.Id].Events
                .GetAsync(rc => { rc.QueryParameters.Select = new[] { "id", "subject", "start", "end", "lastModifiedDateTime", "bodyPreview" }; rc.QueryParameters.Top = limit; })).Value;

            // Top limits the single request to limit events, and no further pages are read, so
            // only these events are compared and later used for the deletion check.
            foreach (Event ev in events)
            {
                // Events are matched to reminders by CalendarId against allReminders, not against
                // remindersForDeleteCheckup.
                Reminder reminder = allReminders.FirstOrDefault(r => r.CalendarId == ev.Id);

                // Termin noch nicht in Ixrino vorhanden, also neu einfügen
                if (reminder == null)
                {
                    Reminder newReminder = CreateIxrinoReminderFromCalendarEntry(ev);

                    // The preferred category is the one marked as default for import for this
                    // calendar. Otherwise the alphabetically first category of this calendar is
                    // used, or null when none matches.
                    ReminderCategory category = reminderCategories.FirstOrDefault(rc => rc.CalendarName == calendarName && rc.IsDefaultForImport);
                    if (category == null)
                    {
                        category = reminderCategories.OrderBy(rc => rc.Name).FirstOrDefault(rc => rc.CalendarName == calendarName);
                    }
                    newReminder.ReminderCategory = category;

                    DataCollection.CurrentInstance.Reminders.AddUnique(newReminder);
                    StoringProcessor.HandleStorable(newReminder);
                }
                // MS-Calendar Eintrag vs. bestehenden Reminder prüfen
                else if (IsReminderDifferent(reminder, ev))
                {
                    // The Windows zone id is looked up on each changed event, and
                    // FindSystemTimeZoneById throws when the system does not know it. The event
                    // times are treated as UTC, so 12:00 UTC in summer becomes 14:00.
                    TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");

                    // A missing subject keeps the old one, while a missing preview clears the
                    // details.
                    reminder.Subject = ev.Subject ?? reminder.Subject;
                    reminder.Date = TimeZoneInfo.ConvertTimeFromUtc(DateTime.Parse(ev.Start.DateTime), timeZone);
                    reminder.DateEnd = TimeZoneInfo.ConvertTimeFromUtc(DateTime.Parse(ev.End.DateTime), timeZone);
                    reminder.Details = ev.BodyPreview ?? "";
                    reminder.HasChanged = true;
                    StoringProcessor.HandleStorable(reminder);
                }
            }

            // Im Kalender nicht mehr vorhandene Termine in Ixrino löschen
            HashSet<string> calendarEntryIds = new HashSet<string>(events.Select(e => e.Id));
            foreach (Reminder deleteCandidate in remindersForDeleteCheckup)
            {
                if (!string.IsNullOrEmpty(deleteCandidate.CalendarId) && !calendarEntryIds.Contains(deleteCandidate.CalendarId))
                {
                    deleteCandidate.ReminderStatus = ReminderStatus.Done;
                    deleteCandidate.IsDeleted = true;
                    StoringProcessor.HandleStorable(deleteCandidate);
                    DataCollection.CurrentInstance.Reminders.Remove(deleteCandidate);
                }
            }
        }

        //Methode zum Vergleichen einer Ixrino-Reminder mit einer MS-Calendar-Eintrag 
        private bool IsReminderDifferent(Reminder reminder, Event ev)
        {
            // Kalenderzeiten liegen in UTC vor
            DateTime eventStart = DateTime.Parse(ev.Start.DateTime);
            // A time string without an offset parses with DateTimeKind.Unspecified. The reminder
            // side is converted to UTC, so 14:00 at UTC+2 equals an event at 12:00.
            DateTime eventEnd = DateTime.Parse(ev.End.DateTime);

            // Subjects are compared after trimming and are case-sensitive, and two null subjects
            // count as equal.
            bool subjectChanged = reminder.Subject?.Trim() != ev.Subject?.Trim();
            bool startTimeChanged = reminder.Date.Value.ToUniversalTime() != eventStart;
            bool endTimeChanged = reminder.DateEnd.Value.ToUniversalTime() != eventEnd;
            // Details are compared ignoring case and surrounding whitespace, so a change in
            // capitalisation alone does not count as a difference.
            bool detailsChanged = reminder.Details.ToLower().Trim() != ev.BodyPreview.ToLower().Trim();

            return subjectChanged || startTimeChanged || endTimeChanged || detailsChanged;
        }

    }
}
