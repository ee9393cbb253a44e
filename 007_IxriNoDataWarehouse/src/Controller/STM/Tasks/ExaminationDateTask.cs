/*
 * Runs as a scheduled task that keeps the examination dates of article instances in line with
 * those of their article summaries, then acts on each date that has fallen due. Run first adds or
 * deletes instance-level dates so that each non-archived instance has at least one date for every
 * group its summary has. It then walks the updated list, so a date added in the first pass, which
 * has no next date yet, is handled in the same run. For each due date it moves the schedule on by
 * the group's interval and stores it. It also creates a reminder and, for crew members and
 * transports, an absence appointment process.
 */
using System;
using System.Linq;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using CyraRex.Controller;


namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class ExaminationDateTask : ITask
    {
        /// <summary>
        /// Required task setting; it is passed on as the client of every absence process this task
        /// creates.
        /// </summary>
        [ClientProperty(label: "FormClient", Mandatory = true)]
        public Client Client { get; set; }
        public string Hashcode { get; set; }

        /// <summary>
        /// Returns the same translated message every time; no task setting is checked.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        public void Run()
        {
            DataCollection dataCollection = DataCollection.CurrentInstance;

            // The cleanup runs before the actions because ExaminationDateActions copies the list
            // afterwards, so instance dates added here are acted on in the same run.
            CleanArticleDelta(dataCollection);
            ExaminationDateActions(dataCollection, Client);
        }

        private static void CleanArticleDelta(DataCollection dataCollection)
        {
            // Iterates over a copy because the body adds to and removes from ExaminationDates;
            // dates added during this loop are not visited by it.
            foreach (var examinationDate in dataCollection.ExaminationDates.ToList())
            {
                try
                {
                    // A summary-level date is copied down to each non-archived instance of that
                    // summary that has no date in the same group. Example: a summary with group G
                    // and active instances A and B, where only A has a G date, yields one new G
                    // date, owned by B.
                    if (examinationDate.OwnerType == OwnerType.ArticleSummary)
                    {
                        foreach (var article in dataCollection.GetArticleSummary(examinationDate.OwnerHashcode).ArticleInstances)
                        {
                            if (!article.IsArchived)
                            {
                                if (
                                    !dataCollection.ExaminationDates.Where(e => e.OwnerHashcode == article.Hashcode)
                                    .ToList()
                                    .Any(e => e.ExaminationDateGroup == examinationDate.ExaminationDateGroup)
                                    )
                                {
                                    // The new date has no next examination date, so
                                    // ExaminationDateActions treats it as due at once.
                                    var newExaminationDate = new ExaminationDate();
                                    newExaminationDate.IsLoaded = true;
                                    newExaminationDate.ExaminationDateGroup = examinationDate.ExaminationDateGroup;
                                    newExaminationDate.OwnerHashcode = article.Hashcode;
                                    newExaminationDate.OwnerType = OwnerType.ArticleInstance;
                                    dataCollection.ExaminationDates.Add(newExaminationDate);
                                    newExaminationDate.HandleStorable();
                                }
                            }
                        }
                    }
                    else if (examinationDate.OwnerType == OwnerType.ArticleInstance)
                    {
                        // An instance-level date is kept only if its instance is found, is not
                        // archived and its summary still has a date in the same group; every other
                        // case falls through to the deletion below.
                        var article = dataCollection.ArticleInstances[examinationDate.OwnerHashcode];
                        var summaryExaminationDates = (article != null) ? dataCollection.ExaminationDates.Where(e => e.OwnerHashcode == article.SummaryHashcode).ToList() : null;
                        if (article != null && !article.IsArchived && summaryExaminationDates != null && summaryExaminationDates.Any(e => e.ExaminationDateGroup == examinationDate.ExaminationDateGroup))
                        {
                            continue;
                        }

                        // The deleted and changed flags are set before HandleStorable is called,
                        // and the date is dropped from the in-memory list first.
                        examinationDate.IsDeleted = true;
                        examinationDate.HasChanged = true;
                        dataCollection.ExaminationDates.Remove(examinationDate);
                        examinationDate.HandleStorable();
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one date is logged, and the loop moves on to the next date.
                    ex.Log();
                }
            }
        }

        /// <summary>
        /// Acts only on dates owned by something other than a summary whose group has a positive
        /// interval; summary-level dates and zero or negative intervals are skipped.
        /// </summary>
        private static void ExaminationDateActions(DataCollection dataCollection, Client client)
        {
            foreach (var examinationDate in dataCollection.ExaminationDates.ToList())
            {
                try
                {
                    if (examinationDate.OwnerType != OwnerType.ArticleSummary && examinationDate.ExaminationDateGroup.IntervalDays > 0)
                    {
                        // A date is due when it has no next date yet, or a next date of today or
                        // earlier; the time of day is ignored. Example: with interval 30 and a
                        // date due today, the last date becomes today and the next date today plus
                        // 30 days.
                        if (!examinationDate.NextExaminationDate.HasValue || examinationDate.NextExaminationDate.Value.Date <= DateTime.Now.Date)
                        {
                            examinationDate.LastExaminationDate = DateTime.Now.Date;
                            examinationDate.NextExaminationDate = DateTime.Now.Date.AddDays(examinationDate.ExaminationDateGroup.IntervalDays);
                            examinationDate.HasChanged = true;

                            // The advanced dates are stored before the owner checks below, so a
                            // date whose owner is missing or archived still moves on but gets no
                            // reminder and no absence process.
                            examinationDate.HandleStorable();

                            #region Create Reminder
                            ArticleInstance article = null;
                            Person person = null;
                            Transport transport = null;
                            // Stays empty for owner types other than the three below; a reminder
                            // is still created for them, without an owner name.
                            string ownerName = "";
                            
                            if (examinationDate.OwnerType == OwnerType.ArticleInstance)
                            {
                                article = dataCollection.ArticleInstances[examinationDate.OwnerHashcode];
                                if (article == null || article.IsArchived)
                                {
                                    // continue moves to the next examination date in the foreach,
                                    // so neither the reminder nor the absence process is created.
                                    continue;
                                }
                                ownerName = article.NameAndNumber;
                            }
                            else if (examinationDate.OwnerType == OwnerType.Person)
                            {
                                person = dataCollection.GetPerson(examinationDate.OwnerHashcode, true);
                                if (person == null || person.IsArchived)
                                {
                                    continue;
                                }
                                ownerName = person.ToString();
                            }
                            else if (examinationDate.OwnerType == OwnerType.Transport)
                            {
                                transport = dataCollection.GetTransport(examinationDate.OwnerHashcode);
                                if (transport == null || transport.IsArchived)
                                {
                                    continue;
                                }
                                ownerName = transport.ToString();
                            }
                            string subject = String.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderExaminationDateSubject"), examinationDate.ExaminationDateGroup.Name);
                            string details = String.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderExaminationDateDetail"), examinationDate.ExaminationDateGroup.Name, ownerName, examinationDate.NextExaminationDate.Value.ToShortDateString());
                            // Reminder settings are looked up by the examination date's own
                            // hashcode, and the reminder is given the new next examination date.
                            var reminderSettings = dataCollection.SettingsReminderSettings[examinationDate.Hashcode];


                            ReminderController.CreateAndStoreReminderForReminderSettings(dataCollection, ReminderType.Reminder, subject, examinationDate.NextExaminationDate, details, reminderSettings, null, person, null, null, article);


                            #endregion Create Reminder

                            #region Create Absence Process
                            CreateAbsenceProcess(dataCollection, client, examinationDate, person, transport);
                            #endregion
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
            }
        }

        /// <summary>
        /// Creates an appointment only for persons that are Crew, or for transports; other owners
        /// get none. Start and end use the day of the next examination date with the group's start
        /// and end hour and minute. For example, a start time of 8:30 gives 8:30 on that day.
        /// </summary>
        private static void CreateAbsenceProcess(DataCollection dataCollection, Client client, ExaminationDate examinationDate, Person person, Transport transport)
        {
            if ((person != null && person is Crew) || transport != null)
            {
                var processType = AbsenceProcessType.Appointment;
                var startDateTime = examinationDate.NextExaminationDate.Value.Date.AddHours(examinationDate.ExaminationDateGroup.StartTime.Hour).AddMinutes(examinationDate.ExaminationDateGroup.StartTime.Minute);
                var endDateTime = examinationDate.NextExaminationDate.Value.Date.AddHours(examinationDate.ExaminationDateGroup.EndTime.Hour).AddMinutes(examinationDate.ExaminationDateGroup.EndTime.Minute);

                string notes = examinationDate.ExaminationDateGroup.Name;
                Process absenceProcess = Controller.ProcessController.CreateAbsenceProcess(
                                                    dataCollection,
                                                    client,
                                                    person,
                                                    transport,
                                                    processType,
                                                    startDateTime,
                                                    endDateTime,
                                                    notes);
                // The process date is set to the appointment start. The process is then stored,
                // added to Processes unless already there, and exported.
                absenceProcess.Date = startDateTime;
                absenceProcess.HandleStorable();

                dataCollection.Processes.AddUnique(absenceProcess);
                ProcessController.ExportProcessToTarget(dataCollection, absenceProcess, false);
            }
        }

        public FailureBehavior FailureBehavior
        {
            get { return FailureBehavior.Default; }
        }
    }
}
