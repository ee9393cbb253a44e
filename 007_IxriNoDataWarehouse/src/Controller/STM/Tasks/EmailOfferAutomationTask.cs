/*
 * Sends automated reminder emails for offer processes. GetProcesses selects offers whose reminder
 * date has passed on the database server's clock and whose person has an email and is not paused.
 * This task must not have flagged the offer already, and each configured earlier automation email
 * must have been sent at least its delay in hours ago. Run sends these over one SMTP connection in
 * German or English, then flags each process with this task's Hashcode and writes history.
 * Per-process failures are collected and, after a summary to BccMails, thrown as one exception.
 * Validate runs the same selection and reports the count.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using MailKit.Net.Smtp;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class EmailOfferAutomationTask : ITask
    {
        /// <summary>
        /// Holds the class's full type name as text and is passed to the attribute on
        /// AutomationEmailSentHelpers.
        /// </summary>
        private const string TYPE_FULL_NAME = "IxriNo.DataWarehouse.Controller.STM.Tasks.EmailOfferAutomationTask";

        public string Hashcode { get; set; }
        public FailureBehavior FailureBehavior => FailureBehavior.SendEmail;

        [StringProperty("FormSmtpHost", null, ToolTip = "ToolTipSmtpHost", Mandatory = true)]
        public string Host { get; set; }

        [IntProperty("FormPort", ToolTip = "ToolTipSmtpPort", Mandatory = true)]
        public int Port { get; set; }

        [BooleanProperty("FormUseSsl", false, ToolTip = "ToolTipUseSsl")]
        public bool UseSsl { get; set; }

        [StringProperty("FormUser", null, ToolTip = "ToolTipUserSmtp", Mandatory = true)]
        public string User { get; set; }

        [PasswordProperty("FormPassword", ToolTip = "ToolTipPasswordSmtp", Mandatory = true)]
        public string Password { get; set; }

        [EMailAddressesProperty("FormDefaultBcc", ToolTip = "FormRecipientToolTip")]
        public MailboxAddress[] BccMails { get; set; }

        [StringProperty("FormSubjectDe", null, Mandatory = true)]
        public string ContentSubjectDe { get; set; }

        [TextProperty("FormMailBodyDe", Mandatory = true)]
        public string ContentTextDe { get; set; }

        [StringProperty("FormSubjectEn", null)]
        public string ContentSubjectEn { get; set; }

        [TextProperty("FormMailBodyEn")]
        public string ContentTextEn { get; set; }

        /// <summary>
        /// Each entry names an earlier automation task by hashcode and a delay in hours, which
        /// PreviousMailsSentMatch checks.
        /// </summary>
        [EmailAutomationSentDelayProperty("FormPreviousSentEmails", TYPE_FULL_NAME, "ToolTipPreviousSentEmails", Mandatory = true)]
        public List<AutomationEmailSentHelper> AutomationEmailSentHelpers { get; set; }

        private List<SendMailError> _errors = new List<SendMailError>();

        public void Run()
        {
            // Hashcode identifies this task in the sent flags, which keeps processes already
            // handled by it out of the selection.
            List<Process> processes = GetProcesses(Hashcode, AutomationEmailSentHelpers);

            // Exit if there is nothing to do
            if (!processes.Any())
            {
                return;
            }

            int amountTries = processes.Count;
            int amountSent = 0;
            int amountErrors = 0;

            // Set up once and use multiple times if many emails should be sent
            SmtpClient smtpClient = GetSmtpClientFromConfiguration();

            foreach (var process in processes)
            {
                // The flag is set only after the send succeeds. An unflagged process is selected
                // again on the next run. A failure in flagging or history after a successful send
                // still counts as an error.
                try
                {
                    // Send the email
                    SendMail(process, smtpClient, User);

                    // Flag as sent
                    FlagsController.SetFlag(process, FlagType.AutomationOfferEmailSent, Hashcode);

                    // Create history
                    HistoryHandlerController.CreateHistorySent(DataCollection.CurrentInstance, HistoryParticipatorType.Process, process);

                    amountSent++;
                }
                catch (Exception ex)
                {
                    amountErrors++;
                    _errors.Add(new SendMailError(process, ex));
                }
            }
            // The SMTP connection closes before the summary, which is sent through STMController
            // rather than this client.
            smtpClient.Disconnect(true);
            smtpClient.Dispose();

            SendSummary(amountTries, amountSent, amountErrors);

            if (_errors.Any())
            {
                ThrowException();
            }
        }

        public string Validate()
        {
            // Uses the same selection as Run, so the reported count is what a run would process at
            // this moment.
            List<Process> processes = GetProcesses(Hashcode, AutomationEmailSentHelpers);
            return string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ValidationResultEmailOfferAutomationTask"), processes.Count);
        }

        private SmtpClient GetSmtpClientFromConfiguration()
        {
            var client = new SmtpClient();

            // Try connecting
            client.Connect(Host, Port, UseSsl);

            // Authenticate
            client.Authenticate(User, Password);

            return client;
        }

        /// <summary>
        /// senderName receives the SMTP login, so the From address is User with an empty display
        /// name. The method returns true or throws; there is no false result.
        /// </summary>
        private bool SendMail(Process process, SmtpClient client, string senderName)
        {
            if (process == null || process.Person == null || string.IsNullOrEmpty(process.Person.Email))
            {
                throw new Exception(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidCustomerOrEmailAddressForCustomer"));
            }

            MimeMessage message = new MimeMessage();
            message.Subject = GetSubject(ContentSubjectDe, ContentSubjectEn, process);

            message.From.Add(new MailboxAddress(Encoding.UTF8, string.Empty, senderName.RemoveControlCharacters()));
            message.To.Add(new MailboxAddress(Encoding.UTF8, string.Empty, process.Person.Email.RemoveControlCharacters()));

            // The body is sent as HTML, so the configured texts are interpreted as HTML.
            message.Body = new TextPart("html")
            {
                Text = GetHtmlBody(ContentTextDe, ContentTextEn, process)
            };

            client.Send(message);
            return true;
        }

        /// <summary>
        /// The default language is German when the system default is DEDE and English otherwise. A
        /// person with a set language overrides it: ENGB or ENUS give English and any other value
        /// gives German. For example, system DEDE with person ENUS gives English.
        /// </summary>
        private static string GetSubject(string textDe, string textEn, Process process)
        {
            var resultText = DataCollection.CurrentInstance.IxriNoSettings.DefaultUILanguage == TranslationCollection.DEDE ? textDe : textEn;
            var person = process != null ? DataCollection.CurrentInstance.GetPerson(process.Person.SourceHashcode, true) : null;
            if (person != null && person.DefaultUILanguage != null)
            {
                if (person.DefaultUILanguage == TranslationCollection.ENGB || person.DefaultUILanguage == TranslationCollection.ENUS)
                {
                    resultText = textEn;
                }
                else
                {
                    resultText = textDe;
                }
            }

            return resultText;
        }

        /// <summary>
        /// Chooses the language the same way as GetSubject, then fills placeholders in the chosen
        /// text from the process.
        /// </summary>
        private static string GetHtmlBody(string textDe, string textEn, Process process)
        {
            var resultText = DataCollection.CurrentInstance.IxriNoSettings.DefaultUILanguage == TranslationCollection.DEDE ? textDe : textEn;
            var person = process != null ? DataCollection.CurrentInstance.GetPerson(process.Person.SourceHashcode, true) : null;
            if (person != null && person.DefaultUILanguage != null)
            {
                if (person.DefaultUILanguage == TranslationCollection.ENGB || person.DefaultUILanguage == TranslationCollection.ENUS)
                {
                    resultText = textEn;
                }
                else
                {
                    resultText = textDe;
                }
            }

            resultText = Export.ExportableController.ReplacePlaceholders(DataCollection.CurrentInstance, process, resultText);

            return resultText;
        }

        private void SendSummary(int amountTries, int amountSent, int amountErrors)
        {
            // Nothing is sent when BccMails is empty. Otherwise the first address receives the
            // summary and the others are copied, not blind-copied.
            if (BccMails.Count() > 0)
            {
                List<MailboxAddress> ccList = new List<MailboxAddress>();
                foreach (var item in BccMails)
                {
                    if (item != BccMails[0])
                    {
                        ccList.Add(item);
                    }
                }

                string subject = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("EmailOfferAutomationTaskSummarySubject");
                string body = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("EmailOfferAutomationTaskSummaryBody"), amountTries, amountSent, amountErrors, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskFooter"));

                STMController.SendMimeMailWithAttachment(new MailboxAddress[1] { BccMails[0] }, null, ccList.ToArray(), null, body, subject, string.Empty, false);
            }
        }

        public static List<Process> GetProcesses(string taskHashcode, List<AutomationEmailSentHelper> automationEmailSentHelpers)
        {
            List<Process> result = new List<Process>();

            // The process SQL filter runs restricted to offers before the in-memory Processes
            // collection is queried below.
            Filter.ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, ProcessVariation.Offer.SingleObjectToList(), null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out int totalCount, null); 

            // Holds only the flags this task set, looked up by its Hashcode.
            FlagCollection flags = FlagsController.GetFlags(DataCollection.CurrentInstance.Processes, FlagType.AutomationOfferEmailSent, taskHashcode);

            // Server time drives every date comparison here, so the local clock does not shift the
            // selection.
            DateTime serverDate = Synchronizing.SynchronizingLogDataAccessObject.GetServerTime(DataCollection.CurrentInstance.Client);

            // A person paused until a date on or after today's server date is excluded. Paused
            // until today still excludes; paused until yesterday includes.
            result = DataCollection.CurrentInstance.Processes.Where(p => !p.IsArchived && p.ProcessVariation == ProcessVariation.Offer && p.AutomateOfferReminder && p.OfferReminderDate <= serverDate && p.Person != null && !string.IsNullOrEmpty(p.Person.Email) 
                                                                     && !(DataCollection.CurrentInstance.GetPerson(p.Person.SourceHashcode, true).AutomationPausedUntil >= serverDate.Date)
                                                                     && !flags.IsSet(p)).ToList();

            // Exclude emails for which the previous emails where not sent
            List<Flag> processesEmailSentFlags = FlagsController.GetFlagObjects(result, FlagType.AutomationOfferEmailSent);
            // Each process is checked only against its own sent flags, which can come from any
            // automation task.
            result = result.Where(p => PreviousMailsSentMatch(serverDate, processesEmailSentFlags.Where(f => f.OwnerHashcode == p.Hashcode).ToList(), automationEmailSentHelpers)).ToList();
            return result;
        }

        /// <summary>
        /// Returns true when every helper with a non-empty task hashcode has a matching flag whose
        /// CustomValue equals that hashcode and whose creation time is at least HoursDelay hours
        /// before dateTime. Helpers with an empty hashcode are ignored, and an empty list gives
        /// true. With a 48-hour delay, a flag created at 10:00 on day 1 matches from 10:00 on day 3
        /// but not at 09:00. A flag without a creation time never matches.
        /// </summary>
        private static bool PreviousMailsSentMatch(DateTime dateTime, List<Flag> flags, List<AutomationEmailSentHelper> automationEmailSentHelpers)
        {
            bool result = true;

            foreach (var automationEmailSentHelper in automationEmailSentHelpers)
            {                
                if (!string.IsNullOrEmpty(automationEmailSentHelper.AutomationEmailTaskHashcode))
                {
                    bool flagFound = false;
                    foreach (var flag in flags)
                    {
                        if (flag.CustomValue == automationEmailSentHelper.AutomationEmailTaskHashcode)
                        {
                            if (flag.Created != null)
                            {
                                if (dateTime >= flag.Created.Value.AddHours(automationEmailSentHelper.HoursDelay))
                                {
                                    flagFound = true;
                                }
                            }
                        }
                    }

                    // The first unmet helper decides the result, so the remaining helpers are not
                    // checked.
                    if (!flagFound)
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Always throws. The message has a translated intro carrying the error count, then each
        /// failed process, with blank lines between entries.
        /// </summary>
        private void ThrowException()
        {
            StringBuilder sb = new StringBuilder();
            string intro = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("EmailOfferAutomationTaskMailErrorIntro"), _errors.Count);
            sb.Append(intro);
            sb.Append(Environment.NewLine);
            sb.Append(Environment.NewLine);

            foreach (var item in _errors)
            {
                sb.Append(item.ToString());
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);
            }

            throw new Exception(sb.ToString());
        }

        /// <summary>
        /// Pairs the process that failed with its exception. ToString fills the template with, in
        /// order, the event name, identifier, email, error message and the process date in short
        /// format.
        /// </summary>
        private class SendMailError
        {
            private Process _process = null;
            private Exception _exception = null;
            public SendMailError(Process process, Exception exception)
            {
                _process = process;
                _exception = exception;
            }
            public override string ToString()
            {
                return string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("EmailOfferAutomationErrorDescription"), _process.EventName, _process.Identifier, _process.Person.Email, _exception.Message, _process.Date.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat));
            }
        }
    }
}
