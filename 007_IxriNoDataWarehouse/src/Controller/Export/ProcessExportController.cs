/*
 * Sends a process to outside targets, as set by each ProcessExportConfiguration: Google calendars,
 * Exchange calendars, and HTTP endpoints that receive JSON. The event ids returned by the
 * calendars are stored on the process, and for personal calendars in CalendarEntry records. Later
 * calls use these ids to decide between updating and creating an event, and to find the events
 * again when deleting. DeleteProcessFromCalendars reverses the calendar exports for every
 * configuration. AutomaticFolderCreation sets up folders on disk for offers. Most failures are
 * logged and not rethrown, so one failing target doesn't stop the others.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using Microsoft.Exchange.WebServices.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IxriNo.DataWarehouse.Controller.Export
{
    /// <summary>
    /// Dummy class to have all Process export specific methods in one single class.
    /// </summary>
    public class ProcessExportController
    {

        #region Google

        /// <summary>
        /// Export to google calendar
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="process"></param>
        /// <param name="returnValue"></param>
        /// <param name="processexpoConfig"></param>
        public static bool ExportToGoogle(DataCollection dataCollection, Process process, bool returnValue, ProcessExportConfiguration processexpoConfig)
        {
            // Becomes "error" only when creating a new event fails; the text is written to the
            // export log below, together with the target.
            string exportResult = "done";

            try
            {
                // An event is updated only when a stored id exists and the event is still found in
                // this calendar; otherwise a new one is created.
                if (!string.IsNullOrEmpty(process.GoogleCalendarItemId) && GoogleCalendarServiceController.GoogleEventExists(process, processexpoConfig.ApiTarget))
                {
                    GoogleCalendarServiceController.UpdateGoogleEvent(process, processexpoConfig.ApiTarget, true);
                }
                else
                {
                    // The stored id is cleared first, so an id whose event no longer exists
                    // doesn't carry over to the new event.
                    process.GoogleCalendarItemId = null;
                    try
                    {
                        GoogleCalendarServiceController.CreateGoogleEvent(process, processexpoConfig.ApiTarget, true);
                        // Saves the id that the create call set, so the next export takes the
                        // update branch.
                        process.UpdateGoogleCalendarId();
                    }
                    catch (Exception e)
                    {
                        e.Log();
                        exportResult = "error";
                        // A failed create shows a warning box but leaves returnValue as passed in;
                        // only an exception outside this block returns false.
                        MessageBox.Show(
                            DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ToolTipExportError") + DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageGoogleIDError"),
                            DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageDomainURLErrorCaption"),
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning,
                            MessageBoxResult.OK,
                            MessageBoxOptions.DefaultDesktopOnly
                            );
                    }

                }
                new ExceptionLog("Google: " + processexpoConfig.ApiTarget + " " + exportResult, DataCollection.CurrentInstance.Configuration.LogPath);
            }
            catch (Exception e)
            {
                e.Log();
                returnValue = false;
            }
            return returnValue;
        }

        #endregion

        #region GoogleAndExchange

        public static bool DeleteProcessFromCalendars(DataCollection dataCollection, Process process)
        {
            bool returnValue = true;
            // Each configuration is handled on its own. For Google, a failure is logged and the
            // result becomes false, but the loop goes on to the next configuration.
            foreach (ProcessExportConfiguration exportConfig in dataCollection.ProcessExportConfigurations)
            {
                if (exportConfig.ApiMethod == ProcessExportType.Google)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(process.GoogleCalendarItemId) && GoogleCalendarServiceController.GoogleEventExists(process, exportConfig.ApiTarget))
                        {
                            GoogleCalendarServiceController.DeleteGoogleEvent(process, exportConfig.ApiTarget);
                            process.UpdateGoogleCalendarId();
                        }
                    }
                    catch (Exception x)
                    {
                        x.Log();
                        returnValue = false;
                    }
                }
                else if (exportConfig.ApiMethod == ProcessExportType.Exchange)
                {
                    // DeletePersonExchangeEvents goes through all Exchange configurations itself,
                    // so it runs once for each Exchange configuration met in this loop.
                    DeletePersonExchangeEvents(dataCollection, process);
                    DeleteProcessExchangeEvent(process, exportConfig);
                    // Saves the cleared appointment id that DeleteProcessExchangeEvent left on the
                    // process.
                    process.UpdateExchangeCalendarAppointmentId();
                }
            }

            // After the calendar deletes, the process is pushed to CrewBrain, but only when the
            // integration is enabled and the process has its CrewBrainExport flag set; a null flag
            // counts as false.
            if (dataCollection.IxriNoSettings.CrewBrainActivated)
            {
                if (process.CrewBrainExport.GetValueOrDefault())
                {
                    Controller.CrewBrain.CrewBrainController.PushProcess(dataCollection, process);
                }
            }

            return returnValue;
        }

        #endregion GoogleAndExchange

        #region Json

        public static void ExportJson(DataCollection dataCollection, Process process, bool returnValue, ProcessExportConfiguration config)
        {
            // Builds one payload for the whole process, with nullable working days converted to
            // DateTimeOffset and a null date kept as null.
            var jsonProcess = new JsonProcess()
            {
                Hashcode = process.Hashcode,
                Positions = new List<JsonPosition>(),
                Commission = process.EventName,
                Commission2 = process.EventName2,
                FirstDayVA = process.FirstWorkingDay == null ? null : (DateTimeOffset)process.FirstWorkingDay,
                LastDayVA = process.LastWorkingDay == null ? null : (DateTimeOffset)process.LastWorkingDay
            };

            foreach (Position p in process.Positions)
            {
                JsonPosition jsonPosition = new JsonPosition()
                {
                    Hashcode = p.Hashcode,
                    Name = p.Name,
                    PositionType = p.PositionType.Value,
                    Amount = Convert.ToInt32(p.ChargedAmount),
                    FirstDay = p.FirstWorkingDay == null ? null : (DateTimeOffset)p.FirstWorkingDay,
                    LastDay = p.LastWorkingDay == null ? null : (DateTimeOffset)p.LastWorkingDay
                };
                // The article type is set only for positions that have an article summary; other
                // positions leave that field at its default.
                if (p.ArticleSummary != null)
                {
                    jsonPosition.ArticleType = p.ArticleSummary.ArticleType.Value;
                }
                jsonProcess.Positions.Add(jsonPosition);
            }

            JsonController jsonController = new JsonController();
            string data = jsonController.ConvertToJson(jsonProcess);
            // The stored password is decrypted only for the request, and the payload is sent with
            // POST to the configured target.
            jsonController.ExportJson(data, config.ApiTarget, config.ApiUsername, Extensions.DecryptPassword(config.ApiPassword), "POST");
        }

        public static void ExportJsonPositionBased(DataCollection dataCollection, Process process, ProcessExportConfiguration config)
        {
            // Configurations for another process variation do nothing here.
            if (config.ProcessVariation == process.ProcessVariation)
            {
                // Sorting by placeholder length, longest first, means a placeholder that contains
                // a shorter one is replaced before the shorter one can break it, e.g. "$Name2"
                // before "$Name".
                List<Property> processProperties = dataCollection.ExportableProperties.Where(e => e.OwnerType == OwnerType.Process && e.RtfPlaceholder != null).OrderByDescending(p => p.RtfPlaceholder.Length).ToList();
                List<Property> articleInstanceProperties = dataCollection.ExportableProperties.Where(e => e.OwnerType == OwnerType.ArticleInstance && e.RtfPlaceholder != null).OrderByDescending(p => p.RtfPlaceholder.Length).ToList();
                List<Property> positionProperties = dataCollection.ExportableProperties.Where(e => e.OwnerType == OwnerType.Position && e.RtfPlaceholder != null).OrderByDescending(p => p.RtfPlaceholder.Length).ToList();

                foreach (Position position in process.Positions)
                {
                    // Positions without an article summary send no request.
                    if (position.ArticleSummary != null)
                    {
                        try
                        {
                            string json = config.JsonTemplate;

                            // Template tokens written as $Process.X are reduced to $X just before
                            // the process pass; tokens still carrying $Position. or $Article. are
                            // left for later passes.
                            json = json.Replace("$Process.", "$");
                            foreach (Property property in processProperties)
                            {
                                // Only plain string properties without a sub-object are filled in;
                                // for a null value, the placeholder stays in the JSON as written.
                                if (property.ContentType == Property.PropertyContentType.String && property.SubObject == null)
                                {
                                    var propVal = process.GetProperty(property.PropertyName);
                                    if (propVal != null)
                                    {
                                        json = json.Replace(property.RtfPlaceholder, EscapeJsonValue(propVal.ToString()));
                                    }
                                }
                            }

                            json = json.Replace("$Position.", "$");

                            foreach (Property property in positionProperties)
                            {
                                if (property.ContentType == Property.PropertyContentType.String && property.SubObject == null)
                                {
                                    var propVal = position.GetProperty(property.PropertyName);
                                    if (propVal != null)
                                    {
                                        json = json.Replace(property.RtfPlaceholder, EscapeJsonValue(propVal.ToString()));
                                    }
                                }
                            }

                            // Without assigned articles, one request is sent for the position,
                            // filled from the article summary; otherwise one request is sent per
                            // assigned article.
                            if(position.Articles == null || position.Articles.Count == 0)
                            {
                                json = json.Replace("$Article.", "$");

                                foreach (Property property in articleInstanceProperties)
                                {
                                    if (property.ContentType == Property.PropertyContentType.String && property.SubObject == null)
                                    {
                                        var propVal = position.ArticleSummary.GetProperty(property.PropertyName);
                                        if (propVal != null)
                                        {
                                            json = json.Replace(property.RtfPlaceholder, EscapeJsonValue(propVal.ToString()));
                                        }
                                    }
                                }

                                JsonController jsonController = new JsonController();
                                jsonController.ExportJson(json, config.ApiTarget, config.ApiUsername, Extensions.DecryptPassword(config.ApiPassword), "POST");
                            }
                            else
                            {
                                foreach(PositionArticle posArticle in position.Articles)
                                {
                                    try
                                    {
                                        // Each article starts from the same text, already filled
                                        // with process and position values, so no article sees
                                        // values filled in for an earlier one.
                                        var jsonFinal = json;

                                        jsonFinal = jsonFinal.Replace("$Article.", "$");

                                        foreach (Property property in articleInstanceProperties)
                                        {
                                            if (property.ContentType == Property.PropertyContentType.String && property.SubObject == null)
                                            {
                                                // Article values are read by property path; an
                                                // article slot with no article leaves its
                                                // placeholders unreplaced.
                                                var propVal = posArticle.Article?.GetPropertyByPath(property.PropertyName);
                                                if (propVal != null)
                                                {
                                                    jsonFinal = jsonFinal.Replace(property.RtfPlaceholder, EscapeJsonValue(propVal.ToString()));
                                                }
                                            }
                                        }

                                        JsonController jsonController = new JsonController();
                                        jsonController.ExportJson(jsonFinal, config.ApiTarget, config.ApiUsername, Extensions.DecryptPassword(config.ApiPassword), "POST");
                                    }
                                    catch(Exception e)
                                    {
                                        // A failing article is logged against that article and the
                                        // loop goes on to the next one; the outer catch covers
                                        // failures for the whole position.
                                        e.Log(posArticle);
                                    }
                                }
                            }

                        }
                        catch (Exception e)
                        {
                            e.Log(process);
                            e.Log(position);
                        }
                    }
                }
            }
        }

        private static string EscapeJsonValue(string value)
        {
            // The value goes between the quotes of the template, so the quotes of the encoded
            // string are cut off.
            string encoded = Newtonsoft.Json.JsonConvert.ToString(value);
            // For input He said "hi", ToString gives "He said \"hi\"" with outer quotes, and the
            // substring keeps He said \"hi\", which fits inside the template's own quotes.
            return encoded.Substring(1, encoded.Length - 2);
        }

        #endregion Json

        #region Exchange

        public static void ExportToExchange(DataCollection dataCollection, Process process, bool returnValue, ProcessExportConfiguration exportConfig)
        {
            try
            {
                // An empty PersonHashcode means one shared calendar for the process; otherwise the
                // configuration is for one person's calendar.
                if (string.IsNullOrEmpty(exportConfig.PersonHashcode))
                {
                    var service = SetupExchangeService(exportConfig);

                    // A stored appointment id selects the update; without one, a new appointment
                    // is created and its id is stored on the process.
                    if (string.IsNullOrEmpty(process.ExchangeCalendarAppointmentId))
                    {
                        CreateExchangeEvent(service, process, exportConfig, process.FirstWorkingDay, process.LastWorkingDay);
                    }
                    else
                    {
                        UpdateProcessExchangeEvent(service, process, exportConfig, process.FirstWorkingDay, process.LastWorkingDay);
                    }
                }
                else
                {
                    //Kolonne für Personen-Kalender
                    foreach (Position position in process.Positions)
                    {
                        // Only Article or Service positions whose summary is of type Crew and that
                        // have assigned articles are checked for the configured person.
                        if (position.PositionType.In(PositionType.Article, PositionType.Service) && position.ArticleSummary != null && position.ArticleSummary.ArticleType == ArticleType.Crew && position.Articles != null && position.Articles.Count > 0)
                        {
                            foreach (PositionArticle a in position.Articles)
                            {
                                if (a.Article?.Person != null)
                                {
                                    if (a.Article?.Person.Hashcode == exportConfig.PersonHashcode)
                                    {
                                        // This branch only creates: one appointment per matching
                                        // article, spanning the position's working days, not the
                                        // process's.
                                        var exchangeEventId = CreateExchangeEvent(SetupExchangeService(exportConfig), process, exportConfig, position.FirstWorkingDay, position.LastWorkingDay);

                                        // The CalendarEntry links person, process and Exchange id,
                                        // which DeletePersonExchangeEvents later uses to find and
                                        // remove the appointment.
                                        StoringProcessor.HandleStorable(new CalendarEntry()
                                        {
                                            IsLoaded = true,
                                            Person = a.Article?.Person,
                                            Process = process,
                                            CalendarEntryId = exchangeEventId
                                        });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                // Any failure, including one in the middle of the person loop, is logged here;
                // appointments created before it stay in place.
                ExceptionLog.Log(x);
            }
        }

        private static ExchangeService SetupExchangeService(ProcessExportConfiguration exportConfig)
        {
            ExchangeService service = new ExchangeService();
            service.UseDefaultCredentials = true;

            String decryptedPassword;

            decryptedPassword = Extensions.DecryptPassword(exportConfig.ApiPassword);

            service.Credentials = new WebCredentials(exportConfig.ApiUsername, decryptedPassword);
            // ApiTarget must be an absolute URI; otherwise the Uri constructor throws and the
            // caller's catch handles it.
            service.Url = new Uri(exportConfig.ApiTarget);
            return service;
        }

        public static string CreateExchangeEvent(ExchangeService service, Process process, ProcessExportConfiguration exportConfig, DateTime? start, DateTime? end)
        {
            Appointment appointment = new Appointment(service);

            AugmentAppointment(process, exportConfig, start, end, ref appointment);

            // SendToNone saves the appointment without sending meeting invitations. Save also
            // assigns appointment.Id, which is read below.
            appointment.Save(SendInvitationsMode.SendToNone);

            Item.Bind(service, appointment.Id, new PropertySet(ItemSchema.Subject));
            var newAppointmentId = appointment.Id.ToString();

            // Only the shared-calendar case stores the id on the process and persists it; for a
            // personal calendar the caller gets the id and records it.
            if (string.IsNullOrEmpty(exportConfig.PersonHashcode))
            {
                process.ExchangeCalendarAppointmentId = newAppointmentId;
                process.UpdateExchangeCalendarAppointmentId();
            }

            return newAppointmentId;
        }

        private static void AugmentAppointment(Process process, ProcessExportConfiguration exportConfig, DateTime? start, DateTime? end, ref Appointment appointment)
        {
            appointment.Subject = process.GetEventName();
            // Only "\r\n" pairs become "<br>", so a bare "\n" in the description isn't converted.
            appointment.Body = process.GetEventDescription().Replace("\r\n", "<br>");

            // A null start or end leaves that appointment field unchanged, which on an update
            // keeps the value already in Exchange.
            if (start != null)
            {
                appointment.Start = (DateTime)start;
            }
            if (end != null)
            {
                appointment.End = (DateTime)end;
            }
            appointment.Location = process.GetEventAddress();
        }

        public static void UpdateProcessExchangeEvent(ExchangeService service, Process process, ProcessExportConfiguration exportConfig, DateTime? start, DateTime? end)
        {
            //Update without PersonHashcode is for Company
            try
            {
                // With a PersonHashcode set, this method does nothing.
                if (string.IsNullOrEmpty(exportConfig.PersonHashcode))
                {
                    Appointment appointment = Appointment.Bind(service, process.ExchangeCalendarAppointmentId,
                                            new PropertySet(ItemSchema.Subject, ItemSchema.Body, AppointmentSchema.Start, AppointmentSchema.End, AppointmentSchema.Location, AppointmentSchema.RequiredAttendees));

                    AugmentAppointment(process, exportConfig, start, end, ref appointment);

                    // AlwaysOverwrite makes the values from the process win over any changes made
                    // to the appointment in Exchange.
                    appointment.Update(ConflictResolutionMode.AlwaysOverwrite);
                }
            }
            catch (Exception)
            {
                // Any failure, such as a stored id whose appointment is gone, leads to a new
                // appointment, which also replaces the stored id.
                CreateExchangeEvent(service, process, exportConfig, start, end);
            }
        }

        public static void DeletePersonExchangeEvents(DataCollection dataCollection, Process process)
        {
            var personalExportConfigs = dataCollection.ProcessExportConfigurations.Where(e => e.ApiMethod == ProcessExportType.Exchange).ToList();
            var calendarEntries = dataCollection.GetCalendarEntriesForProcess(process.Hashcode);

            foreach (var exportConfig in personalExportConfigs)
            {
                // Only entries whose person matches this configuration's PersonHashcode are
                // deleted through that configuration's service.
                var entries = calendarEntries.Where(c => c.Person != null && c.Person.Hashcode == exportConfig.PersonHashcode).ToList();
                if (entries != null && entries.Count > 0)
                {
                    var service = SetupExchangeService(exportConfig);
                    foreach (var entry in entries)
                    {
                        try
                        {
                            Appointment appointment = Appointment.Bind(service, entry.CalendarEntryId);
                            // HardDelete removes the appointment permanently rather than moving it
                            // to Deleted Items; a failure for one entry is ignored and the next is
                            // tried.
                            appointment.Delete(DeleteMode.HardDelete);
                        }
                        catch (Exception)
                        {
                            //Nothing to do
                        }
                    }
                }
            }
            // All local calendar entries of the process are removed afterwards, including those
            // whose Exchange delete failed.
            dataCollection.DeleteCalendarEntriesForProcess(process.Hashcode);
        }

        public static void DeleteProcessExchangeEvent(Process process, ProcessExportConfiguration exportConfig)
        {
            if (!string.IsNullOrEmpty(process.ExchangeCalendarAppointmentId))
            {
                try
                {
                    Appointment appointment = Appointment.Bind(SetupExchangeService(exportConfig), process.ExchangeCalendarAppointmentId);
                    appointment.Delete(DeleteMode.HardDelete);
                }
                catch (Exception)
                {
                    //Nothing to do
                }
                // The id is cleared even when the delete failed, so the process no longer points
                // to that appointment; callers persist the change.
                process.ExchangeCalendarAppointmentId = string.Empty;
            }
        }

        #endregion Exchange

        /// <summary>
        /// Creates folders for vorgang!
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="process"></param>
        public static void AutomaticFolderCreation(DataCollection dataCollection, Process process)
        {
            try
            {
                // Only offers get folders; a null process or any other variation does nothing.
                if (process != null && process.ProcessVariation == ProcessVariation.Offer)
                {
                    if (!string.IsNullOrEmpty(dataCollection.IxriNoSettings.AutoGenerateFoldersOnOfferCreation))
                    {
                        // Each line of the setting, split on CRLF or LF, is one folder path
                        // template.
                        foreach (var line in dataCollection.IxriNoSettings.AutoGenerateFoldersOnOfferCreation.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
                        {
                            var path = line;
                            // General directory placeholders are resolved first, then the
                            // placeholders filled from this process.
                            path = Controller.DirectoryPathController.ReplacePlaceholder(path);
                            path = ExportableController.ReplacePlaceholders(DataCollection.CurrentInstance, process, path);

                            if (!System.IO.Directory.Exists(path))
                            {
                                System.IO.Directory.CreateDirectory(path);
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                // An exception from any line is logged and skips all remaining lines.
                x.Log();
            }
        }
    }
}
