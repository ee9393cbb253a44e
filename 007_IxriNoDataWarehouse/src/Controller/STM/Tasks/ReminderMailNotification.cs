/*
 * Emails open reminders to the person users responsible for them, one plain-text mail per user,
 * all sent through one shared SMTP client. Reminders with no person users are grouped by
 * Assignment and sent to every person user with that assigned assignment and an email address.
 * Reminders that have person users are regrouped per user, so a reminder with several users
 * appears in each of their mails. Two flags record sending: a creation flag set on the first mail,
 * and a due flag set once the reminder's date has been reached. When repeated sending is off,
 * these flags limit a reminder to its first mail plus one more once it is due.
 */
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class ReminderMailNotification : ITask
    {
        /// <summary>
        /// Defaults to true. While true, every open reminder is mailed on every run, and the due
        /// flag is never set.
        /// </summary>
        [BooleanProperty("FormSendMultipleEmailsPerReminder", true, ToolTip = "FormSendMultipleEmailsPerReminderToolTip")]
        public bool SendEmailsMultipleTimes { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.SendEmail;

        public void Run()
        {
            using (var client = STMController.GetStmMimeSmtpClient())
            {
                // Increase the Timeout to 5m because this task could take longer depending on the amount of reminders to create
                client.Timeout = 300000;

                var reminders = DataCollection.CurrentInstance.Reminders.Where(r => r.ReminderStatus == Models.Enum.ReminderStatus.Open).ToList();

                // Both flag sets are loaded once for the filter below and reflect the state at the
                // start of the run. HandleReminderFlags loads fresh sets for each mail.
                var flagsReminderCreationEmailSent = FlagsController.GetFlags(reminders, Models.Enum.FlagType.ReminderCreationEmailSent);
                var flagsReminderEmailSent = FlagsController.GetFlags(reminders, Models.Enum.FlagType.ReminderEmailSent);

                // With repeated sending on, every open reminder is kept. With it off, a reminder
                // never mailed before is kept. An already mailed reminder without the due flag is
                // kept only when its date is set and falls no later than today. An already mailed
                // reminder with the due flag is dropped.
                reminders = reminders.Where(r =>
                {
                    if (flagsReminderCreationEmailSent.IsSet(r) && !SendEmailsMultipleTimes)
                    {
                        if (!flagsReminderEmailSent.IsSet(r))
                        {
                            var date = r.Date;
                            // The cutoff is 23:59:59 today, so a reminder dated any time today
                            // already counts as due.
                            return (date != null && date <= DateTime.Now.Date.AddHours(23).AddMinutes(59).AddSeconds(59));
                        }
                        return false;
                    }
                    return true;
                }).ToList();

                // Groups with a null Assignment are skipped, so those reminders receive no mail in
                // this run.
                foreach (var group in reminders.Where(r => r.AllReminderPersonUsers.Count == 0).GroupBy(r => r.Assignment).ToList())
                {
                    var assignment = group.Key;

                    if (assignment != null)
                    {
                        var gReminders = group.ToList();

                        // Every matching person user receives the same list, and HandleEmail runs
                        // once per user. The IsSet checks in HandleReminderFlags then stop later
                        // users from setting the same flags again.
                        foreach (var personUser in DataCollection.CurrentInstance.PersonUser.Where(cr => cr.AssignedAssignment == assignment).ToList())
                        {
                            if (personUser != null && !string.IsNullOrEmpty(personUser.Email) && gReminders.Count > 0)
                            {
                                HandleEmail(client, gReminders, personUser);
                            }
                        }
                    }
                }

                // Flattens each reminder into one entry per person user and groups the entries by
                // user hashcode.
                foreach (var group in reminders.Where(r => r.AllReminderPersonUsers.Count > 0).ToList().SelectMany(r => r.AllReminderPersonUsers.Select(pu => new { PersonUserHashcode = pu?.Hashcode, Reminder = r })).ToLookup(x => x.PersonUserHashcode, x => x.Reminder))
                {
                    // The lookup result is checked for null below before any mail is built.
                    var personUser = DataCollection.CurrentInstance.PersonUser[group.Key];

                    if (personUser != null && !string.IsNullOrEmpty(personUser.Email))
                    {
                        var gReminders = group.ToList();

                        if (gReminders.Count > 0)
                        {
                            HandleEmail(client, gReminders, personUser);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds and sends a single mail to personUser. The flags are updated only after
        /// client.Send returns, so a failed send leaves these reminders unflagged.
        /// </summary>
        private void HandleEmail(MailKit.Net.Smtp.SmtpClient client, List<Models.Storable.Reminder> reminders, Models.Storable.PersonUser personUser)
        {
            using (var message = new MimeMessage())
            {
                // The sender address comes from the STM SMTP settings, with an empty display name.
                message.From.Add(new MailboxAddress(string.Empty, DataCollection.CurrentInstance.IxriNoSettings.StmSmtp.MailAddress));
                message.To.Add(new MailboxAddress(string.Empty, personUser.Email));

                message.Subject = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ReminderMailNotificationTaskMailSubjectPerson"), personUser.FirstnameLastname);

                StringBuilder builder = new StringBuilder();

                // The builder is filled in place, so the returned string is not needed here.
                CreateEmailMessage(builder, reminders, personUser);

                message.Body = new TextPart("plain")
                {
                    Text = builder.ToString()
                };

                client.Send(message);

                HandleReminderFlags(reminders);
            }
        }

        /// <summary>
        /// Writes a greeting, then one block per reminder, then the footer. The body format
        /// receives six arguments in this order: date, person with company, details, process,
        /// subject and phone number. A translated placeholder stands in whenever the date, person
        /// or process is missing.
        /// </summary>
        private string CreateEmailMessage(StringBuilder builder, List<Models.Storable.Reminder> reminders, Models.Storable.PersonUser personUser)
        {
            builder.AppendLine(string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ReminderMailNotificationTask"), personUser.Name));

            builder.AppendLine(" ");

            // OrderBy on the nullable date places reminders without a date before dated ones.
            foreach (var reminder in reminders.OrderBy(r => r.Date).ToList())
            {
                string dateFormat = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ReminderMailNotificationTaskMailBody");

                string date = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ReminderMailNotificationNoDateInfo");

                if (reminder.Date != null)
                {
                    date = reminder.Date.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat);
                }

                string customerCompany = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ReminderMailNotificationNoPersonInfo");

                if (reminder.Person != null)
                {
                    customerCompany = $"{reminder.Person.FirstnameLastname} ({reminder.Person.Company})";
                }

                string process = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ReminderMailNotificationNoProcessInfo");

                if (reminder.Process != null)
                {
                    process = $"{reminder.Process.Identifier} {reminder.Process.EventName}";
                }

                builder.AppendLine(string.Format(dateFormat, date, customerCompany, reminder.Details, process, reminder.Subject, reminder.PhoneNumber));

                builder.AppendLine(" ");
            }

            builder.AppendLine(string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskFooter")));

            return builder.ToString();
        }
        /// <summary>
        /// Sets the creation flag the first time a reminder is mailed. The due flag is set only
        /// when repeated sending is off and the reminder's date is no later than the end of today.
        /// Adding each hashcode to the local set keeps it in step with the stored flags, so a
        /// reminder listed twice is not flagged twice.
        /// </summary>
        private void HandleReminderFlags(List<Models.Storable.Reminder> reminders)
        {
            var flagsReminderCreationEmailSent = FlagsController.GetFlags(reminders, Models.Enum.FlagType.ReminderCreationEmailSent);
            var flagsReminderEmailSent = FlagsController.GetFlags(reminders, Models.Enum.FlagType.ReminderEmailSent);

            foreach (var reminder in reminders)
            {
                if (!flagsReminderCreationEmailSent.IsSet(reminder.Hashcode))
                {
                    FlagsController.SetFlag(reminder, Models.Enum.FlagType.ReminderCreationEmailSent);

                    flagsReminderCreationEmailSent.Add(reminder.Hashcode);
                }

                if (!SendEmailsMultipleTimes && !flagsReminderEmailSent.IsSet(reminder.Hashcode))
                {
                    var date = reminder.Date;

                    if (date != null && date <= DateTime.Now.Date.AddHours(23).AddMinutes(59).AddSeconds(59))
                    {
                        FlagsController.SetFlag(reminder, Models.Enum.FlagType.ReminderEmailSent);

                        flagsReminderEmailSent.Add(reminder.Hashcode);
                    }
                }
            }
        }
        public string Hashcode { get; set; }

        /// <summary>
        /// Returns the translated "no result" message on every call, without any check.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
