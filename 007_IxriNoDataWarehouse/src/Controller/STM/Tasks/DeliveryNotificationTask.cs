/*
 * Sends one notification mail per tracking identifier for each process of the configured type that
 * has tracking information, is neither archived nor deleted, has not been flagged as notified, and
 * whose customer's automation is not paused. Run gets these candidates from GetDeliveryNotes and
 * loads the attachment template once. It then calls SendMail per tracking identifier, which builds
 * subject and body in the customer's language and optionally attaches a PDF made by ExportPdfFile.
 * A process is flagged only when its mails went out. Failures are collected per process and raised
 * together as one translated message by ThrowException after every process has been tried.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Export.RTF;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using MimeKit;
using MimeKit.Utils;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class DeliveryNotificationTask : ITask
    {
        /// <summary>
        /// Token in the mail body text that GetHtmlBody replaces with the tracking identifier's
        /// HTML; every occurrence in the text is replaced.
        /// </summary>
        private const string TRACKING_LINK_PLACEHOLDER = "$TrackingLink";

        /// <summary>
        /// Errors gathered during Run, one entry per failed process; Run throws through
        /// ThrowException when any are present.
        /// </summary>
        private List<SendMailError> _errors = new List<SendMailError>();

        private MailKit.Net.Smtp.SmtpClient _smtpClient = STMController.GetStmMimeSmtpClient();

        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.SendEmail;

        [EMailAddressesProperty("FormDefaultBcc", ToolTip = "FormRecipientToolTip")]
        public MailboxAddress[] BccMails { get; set; }

        [StringProperty("FormSubjectDe")]
        public string ContentSubjectDe { get; set; }

        [TextProperty("FormMailBodyDe")]
        public string ContentTextDe { get; set; }

        [StringProperty("FormSubjectEn")]
        public string ContentSubjectEn { get; set; }

        [TextProperty("FormMailBodyEn")]
        public string ContentTextEn { get; set; }

        [ProcessTypeProperty("FormProcessType", "RENTALPROCESS", "CHARTERPROCESS", "SELLINGPROCESS", "PURCHASEPROCESS",
            "SERVICEPROCESS", Mandatory = true)]
        public ProcessType Type { get; set; }

        /// <summary>
        /// Null or empty means no PDF attachment is produced; otherwise Run resolves the template
        /// once, before the loop over processes.
        /// </summary>
        [TemplateHashcodeProperty("FormTemplate", null, 3)]
        public string TemplateHashcode { get; set; }

        public void Run()
        {
            var deliveryNotes = GetDeliveryNotes();

            // With nothing to send, Run returns before the template lookup, so no template is
            // loaded and no error can be raised.
            if (!deliveryNotes.Any())
            {
                return;
            }

            Template attachmentTemplate = null;

            if (!string.IsNullOrEmpty(TemplateHashcode))
            {
                attachmentTemplate = DataCollection.CurrentInstance.GetTemplate(TemplateHashcode);
            }

            // Each process is handled in its own try block, so a failure on one (missing address,
            // export or send error) is recorded and the loop moves on to the next process.
            foreach (Process deliveryNote in deliveryNotes)
            {
                try
                {
                    deliveryNote.Load();//needed to fully load person to get email address
                    var flagset = false;
                    foreach (TrackingIdentifier trackingId in deliveryNote.TrackingIdentifiers)
                    {
                        // SendMail sits left of the || so it runs for every identifier; with
                        // flagset on the left, the first success would short-circuit all later
                        // sends. SendMail either returns true or throws, and a throw jumps
                        // straight to the catch, so flagset ends true only when the process has at
                        // least one identifier and none of its sends threw.
                        flagset = SendMail(deliveryNote, trackingId, attachmentTemplate, _smtpClient) || flagset;
                    }

                    // A process without tracking identifiers, or one whose send threw, stays
                    // unflagged and is selected again by GetDeliveryNotes on the next run.
                    if (flagset)
                    {
                        FlagsController.SetFlag(deliveryNote, FlagType.DeliveryNotificationSent, null);
                    }
                }
                catch (Exception e)
                {
                    _errors.Add(new SendMailError(deliveryNote, e));
                }
            }

            // Errors are raised only after all processes were tried, so one bad address does not
            // stop notifications for the rest.
            if (_errors.Any())
            {
                ThrowException();
            }
        }

        /// <summary>
        /// Returns the translated no-result info text without checking any of the task's settings.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                "InfoMessageScheduledTaskValidationNoResult");
        }

        private IEnumerable<Process> GetDeliveryNotes()
        {
            // Runs the SQL process filter restricted to the configured process type before the
            // in-memory query below reads DataCollection.CurrentInstance.Processes.
            ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null,
                Extensions.SingleObjectToList(Type), null, null, null, null, null, null, null, null, null, null, null,
                null, null, 0, null, null, null, null, null, null, null, null, out int total, null);

            // The sent-flag lookup and the server time are taken once here and captured by the
            // lambda. The returned sequence is lazy, so the predicate runs again each time it is
            // enumerated, by Any and by the foreach in Run.
            var deliveryNotificationSentFlag = FlagsController.GetFlags(DataCollection.CurrentInstance.Processes,
                FlagType.DeliveryNotificationSent, null);

            var serverTime = SynchronizingLogDataAccessObject.GetServerTime(DataCollection.CurrentInstance.Client);

            return DataCollection.CurrentInstance.Processes.Where(p =>
            {
                // First condition: not yet notified, same numeric process type, a process
                // variation whose configuration has tracking information, and neither archived nor
                // deleted.
                if (!(!deliveryNotificationSentFlag.IsSet(p)
                      && p.ProcessType.NumericValue == Type.NumericValue
                      && ProcessVariation.IsTrackingInformationAvailable(
                          DataCollection.CurrentInstance.Configuration,
                          p.ProcessVariation)
                      && !p.IsArchived
                      && !p.IsDeleted))
                {
                    return false;
                }

                // Pause check: the comparison is on a nullable value, so a process with no person
                // or no pause date passes. A pause lasting until today's server date or later
                // excludes the process, while a pause that ended the day before lets it through.
                // Only the date part of the server time is compared.
                var person = p.Person != null ? DataCollection.CurrentInstance.GetPerson(p.Person.SourceHashcode, true) : null;
                var pausedUntil = person?.AutomationPausedUntil;
                return !(pausedUntil >= serverTime.Date);
            });
        }

        private bool SendMail(Process process, TrackingIdentifier trackingId, Template attachmentTemplate,
            MailKit.Net.Smtp.SmtpClient client)
        {
            // A missing customer or an empty email throws a translated error; Run records it
            // against the process, which then stays unflagged.
            if (process.Person == null || string.IsNullOrEmpty(process.Person.Email))
            {
                throw new Exception(
                    DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                        "ErrorMessageInvalidCustomerOrEmailAddressForCustomer"));
            }

            // Control characters are stripped from the stored address before it becomes the only
            // To recipient.
            var to = process.Person.Email.RemoveControlCharacters();

            var subject = GetSubject(ContentSubjectDe, ContentSubjectEn, process);
            var content = GetHtmlBody(ContentTextDe, ContentTextEn, process, trackingId);
            // The footer translation goes through string.Format with no arguments, so it must hold
            // no format placeholders, and any literal braces in it must be doubled.
            var footer = string.Format(
                DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskFooter"));

            MimePart attachment = null;
            // The PDF is exported again for every tracking identifier of the process, since
            // SendMail runs once per identifier.
            if (attachmentTemplate != null)
            {
                // export process as pdf
                var filePath = ExportPdfFile(process, attachmentTemplate);
                // build file name for pdf
                var fes = FileExportSettings.GetFileExportSettingsForType(DataCollection.CurrentInstance, process, false);
                // The attachment name comes from the process's file export settings, with .pdf
                // appended.
                var fileName = FileExportSettings.GetFileNameForExportable(DataCollection.CurrentInstance, fes, process);
                attachment = new MimePart("application", "pdf")
                {
                    Content = new MimeContent(File.OpenRead(filePath), ContentEncoding.Default),
                    ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                    ContentTransferEncoding = ContentEncoding.Base64,
                    FileName = fileName + ".pdf"
                };
            }
            // The To address is the cleaned customer email with an empty display name and UTF-8
            // encoding.
            STMController.SendMimeMailWithAttachment(new[] {new MailboxAddress(Encoding.UTF8 ,String.Empty, to)}, null, BccMails, new []{attachment}, content, subject, footer, true);
            return true;
        }

        /// <summary>
        /// Chooses the subject by the customer's language: English when the person resolved from
        /// the process has DefaultUILanguage ENGB or ENUS, and German in every other case,
        /// including a missing person or language.
        /// </summary>
        private static string GetSubject(string textDe, string textEn, Process process)
        {
            var text = DataCollection.CurrentInstance.IxriNoSettings.DefaultUILanguage ==
                       TranslationCollection.DEDE
                ? textDe
                : textEn;
            var person = process.Person != null ? DataCollection.CurrentInstance.GetPerson(process.Person.SourceHashcode, true) : null;
            if (person != null && person.DefaultUILanguage != null &&
                (person.DefaultUILanguage == TranslationCollection.ENGB || person.DefaultUILanguage==TranslationCollection.ENUS))
            {
                text = textEn;
            }
            else
            {
                text = textDe;
            }
            return text;
        }

        /// <summary>
        /// Picks the body text by the same language rule as GetSubject, then fills in placeholders.
        /// </summary>
        private static string GetHtmlBody(string textDe, string textEn, Process process,
            TrackingIdentifier trackingId)
        {
            var text = DataCollection.CurrentInstance.IxriNoSettings.DefaultUILanguage ==
                       TranslationCollection.DEDE
                ? textDe
                : textEn;
            var person = process.Person != null ? DataCollection.CurrentInstance.GetPerson(process.Person.SourceHashcode, true) : null;
            if (person != null && person.DefaultUILanguage != null &&
                (person.DefaultUILanguage == TranslationCollection.ENGB || person.DefaultUILanguage==TranslationCollection.ENUS))
            {
                text = textEn;
            }
            else
            {
                text = textDe;
            }
            text = ExportableController.ReplacePlaceholders(DataCollection.CurrentInstance, process, text);
            // ReplacePlaceholders runs first and the tracking link last, so the inserted tracking
            // HTML is never passed through the general placeholder replacement.
            text = text.Replace(TRACKING_LINK_PLACEHOLDER, trackingId.GetTrackingHTML());
            return text;
        }

        /// <summary>
        /// Renders the process through the RTF template into a temp file, converts that file to PDF
        /// in a second temp file, deletes the RTF file and returns the PDF path for SendMail to
        /// attach.
        /// </summary>
        private static string ExportPdfFile(IExportable exportable,
            Template attachmentTemplate)
        {
            // Sets the shared static translation collection to the configuration's collection
            // before rendering starts.
            Property.CurrentTranslationCollection = DataCollection.CurrentInstance.Configuration.TranslationCollection;

            var tempRtfFilePath = TempFileController.GetTempFileName();
            var rtfExporter = new IxriNoRtfPlaceholderExporter(DataCollection.CurrentInstance.Configuration,
                attachmentTemplate,
                new List<IExportable> { exportable },
                DataCollection.CurrentInstance.GetTemplateColumnsForOwner(OwnerType.Report), tempRtfFilePath)
            {
                // The exporter receives all exportable properties as a list taken at this point.
                AllExportableProperties = DataCollection.CurrentInstance.ExportableProperties.ToList()
            };
            rtfExporter.Export();

            var tempPdfFilePath = TempFileController.GetTempFileName();
            var pdfExporter = new RtfToPdfExporter(tempRtfFilePath, tempPdfFilePath)
            {
                ErrorMessageInvalidRtfFile =
                    DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                        "ErrorMessagePdfExportInvalidRtfFile"),
                ErrorMessageInvalidOutputFile =
                    DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                        "ErrorMessagePdfExportInvalidOutputFile"),
                ErrorMessageExportFailed =
                    DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                        "ErrorMessagePdfExportFailed")
            };
            // Background images are copied to the PDF exporter only when a primary background
            // exists; the secondary image is copied along with it and may itself be null. Both
            // branches then export.
            if (attachmentTemplate.BackgroundImage != null)
            {
                pdfExporter.BackgroundImage = attachmentTemplate.BackgroundImage;
                pdfExporter.BackgroundImageSecondary = attachmentTemplate.BackgroundImageSecondary;
                pdfExporter.Export();
            }
            else
            {
                pdfExporter.Export();
            }

            // Only the RTF intermediate is removed; the PDF temp file is returned to the caller.
            if (File.Exists(tempRtfFilePath))
            {
                File.Delete(tempRtfFilePath);
            }

            return tempPdfFilePath;
        }

        /// <summary>
        /// Builds one exception message: the intro translation formatted with the number of failed
        /// processes, a blank line, then one line per error from SendMailError.ToString.
        /// </summary>
        private void ThrowException()
        {
            var messageBuilder = new StringBuilder();
            var messageText = string.Format(
                DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                    "DeliveryNotificationTaskMailErrorIntro"), _errors.Count);
            messageBuilder.Append(messageText);
            messageBuilder.Append(Environment.NewLine);
            messageBuilder.Append(Environment.NewLine);

            foreach (var e in _errors)
            {
                messageBuilder.Append(e.ToString());
                messageBuilder.Append(Environment.NewLine);
            }

            throw new Exception(messageBuilder.ToString());
        }

        /// <summary>
        /// Pairs a failed process with the exception it raised, so ThrowException can report both.
        /// </summary>
        private class SendMailError
        {
            private Exception _exception;

            private Process _process;

            public SendMailError(Process process, Exception exception)
            {
                _process = process;
                _exception = exception;
            }

            /// <summary>
            /// Formats the description translation with the process identifier as {0} and the
            /// exception message as {1}.
            /// </summary>
            public override string ToString()
            {
                return string.Format(
                    DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                        "DeliveryNotificationTaskMailErrorDescription"),
                    _process.Identifier, _exception.Message);
            }
        }
    }
}
