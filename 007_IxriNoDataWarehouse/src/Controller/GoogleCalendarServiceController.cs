/*
 * Mirrors processes as events in a Google Calendar through the Calendar v3 API. Each public
 * operation builds a new CalendarService by authorizing with the client secrets file and a
 * file-based token store, blocking on the result. On a first run, or after ClearDataStore, this
 * authorization goes through Google's browser consent flow. ConvertProcessToGoogleEvent maps a
 * process onto an event. Create, update and delete keep process.GoogleCalendarItemId in step with
 * the remote event id; persisting the process is left to the caller.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using System;
using System.IO;
using System.Threading;
using JEvent = Google.Apis.Calendar.v3.Data.Event;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>controls the google calendar service</summary>
    public class GoogleCalendarServiceController
    {
        /// <summary>the application name</summary>
        public const string APPLICATION_NAME = "Ixrino";

        /// <summary>clears key-value store for credentials manually (e.g. if permission scope changed or developer used other client secret json) </summary>
        public static void ClearDataStore()
        {
            // Authorizing first is what gives access to the flow's data store. Clearing it makes
            // the next authorization ask for consent again.
            UserCredential credential;
            using (var stream = new FileStream(Models.AppDataFiles.DEFAULT_GOOGLE_CALENDAR_CLIENT_SECRETS_JSON_FILEPATH,
                FileMode.Open, FileAccess.Read))
            {
                credential = GoogleWebAuthorizationBroker.AuthorizeAsync(
                GoogleClientSecrets.Load(stream).Secrets,
                new[] { CalendarService.Scope.Calendar },
                "user",
                CancellationToken.None,
                new FileDataStore("Calendar.Auth.Store"),
                null).Result;
            }
            credential.Flow.DataStore.ClearAsync();
        }

        private static CalendarService GetCalendarService()
        {
            UserCredential credential;
            using (var stream = new FileStream(Models.AppDataFiles.DEFAULT_GOOGLE_CALENDAR_CLIENT_SECRETS_JSON_FILEPATH,
                FileMode.Open, FileAccess.Read))
            {
                // .Result blocks until authorization completes. Tokens are stored under the key
                // "user" in a FileDataStore named "Calendar.Auth.Store"; because the name is
                // relative, it is placed under the user's application data folder.
                credential = GoogleWebAuthorizationBroker.AuthorizeAsync(
            GoogleClientSecrets.Load(stream).Secrets,
            new[] { CalendarService.Scope.Calendar },
            "user",
            CancellationToken.None,
            new FileDataStore("Calendar.Auth.Store"),
            null).Result;
            }

            return new CalendarService(new BaseClientService.Initializer
            {
                HttpClientInitializer = credential,
                ApplicationName = APPLICATION_NAME
            });
        }

        /// <summary>
        /// Round-trip check: inserts a fixed test event and deletes it again. It returns true only
        /// if both calls succeed; any exception is logged and gives false.
        /// </summary>
        public static bool TestCalendarService(string calendarId)
        {
            var result = true;
            try
            {
                CalendarService service = GetCalendarService();
                JEvent eventToInsert = new JEvent();
                eventToInsert.Summary = "Ixrino Test";
                eventToInsert.Start = new EventDateTime()
                {
                    DateTime = new DateTime(2020, 1, 1),
                };
                eventToInsert.End = new EventDateTime()
                {
                    DateTime = new DateTime(2020, 1, 1),
                };
                eventToInsert.Description = "Ixrino Test";
                var inserted = service.Events.Insert(eventToInsert, calendarId).Execute();
                service.Events.Delete(calendarId, inserted.Id).Execute();
            }
            catch(Exception ex)
            {
                ExceptionLog.Log(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Start and End take FirstWorkingDay and LastWorkingDay as DateTime values, so the event
        /// is timed rather than an all-day date.
        /// </summary>
        private static JEvent ConvertProcessToGoogleEvent(
            Models.Storable.Process processToConvert, bool sendReminder)
        {
            JEvent result = new JEvent();
            result.Summary = processToConvert.GetEventName();
            result.Location = processToConvert.GetEventAddress();
            result.Start = new EventDateTime()
            {
                DateTime = processToConvert.FirstWorkingDay,
            };
            result.End = new EventDateTime()
            {
                DateTime = processToConvert.LastWorkingDay
            };
            result.Description = processToConvert.GetEventDescription();

            if (sendReminder)
            {
                // Replaces the calendar's default reminders with a single email reminder 24*60 =
                // 1440 minutes, one day, before the start.
                result.Reminders = new JEvent.RemindersData();
                result.Reminders.UseDefault = false;
                result.Reminders.Overrides = new System.Collections.Generic.List<EventReminder>();
                result.Reminders.Overrides.Add(new EventReminder()
                {
                    Method = "email",
                    Minutes = 24 * 60
                });
            }

            return result;
        }


        /// <summary>
        /// Any exception, whether the event is not found, the id is empty or authorization fails,
        /// counts as "does not exist". Such exceptions are not logged.
        /// </summary>
        public static bool GoogleEventExists(Models.Storable.Process process, string calendarId)
        {
            bool result = true;
            try
            {
                CalendarService service = GetCalendarService();
                var existing = service.Events.Get(calendarId, process.GoogleCalendarItemId).Execute();
            }
            catch
            {
                result = false;
            }
            return result;
        }

        public static void CreateGoogleEvent(Models.Storable.Process process, string calendarId, bool sendReminder)
        {
            CalendarService service = GetCalendarService();
            JEvent eventToBeInserted = ConvertProcessToGoogleEvent(process, sendReminder);
            var inserted = service.Events.Insert(eventToBeInserted, calendarId).Execute();
            // The new remote id is stored so that later update and delete calls can address this
            // event.
            process.GoogleCalendarItemId = inserted.Id;
        }

        public static void UpdateGoogleEvent(Models.Storable.Process process, string calendarId, bool sendReminder)
        {
            CalendarService service = GetCalendarService();
            Google.Apis.Calendar.v3.Data.Event currentEvent = ConvertProcessToGoogleEvent(process, sendReminder);
            UpdateGoogleEvent(
                service, 
                currentEvent, 
                calendarId: calendarId, 
                eventId: process.GoogleCalendarItemId);
        }

        /// <summary>
        /// Fetches the stored event and copies only these five fields onto it. Its other
        /// properties, reminders included, stay as they are stored remotely.
        /// </summary>
        private static void UpdateGoogleEvent(CalendarService service, JEvent current, string calendarId, string eventId)
        {
            var existingEvent = service.Events.Get(calendarId, eventId).Execute();
            existingEvent.Summary = current.Summary;
            existingEvent.Location = current.Location;
            existingEvent.Start = current.Start;
            existingEvent.End = current.End;
            existingEvent.Description = current.Description;
            service.Events.Update(existingEvent, calendarId, eventId).Execute();
        }

        public static void DeleteGoogleEvent(Models.Storable.Process process, string calendarId)
        {
            // The id is cleared only after the delete succeeds; if Delete throws, it is left
            // unchanged.
            DeleteGoogleEvent(GetCalendarService(), calendarId, process.GoogleCalendarItemId);
            process.GoogleCalendarItemId = string.Empty;
        }

        private static void DeleteGoogleEvent(CalendarService service, string calendarId, string eventId)
        {
            service.Events.Delete(calendarId, eventId).Execute();
        }
    }
}
