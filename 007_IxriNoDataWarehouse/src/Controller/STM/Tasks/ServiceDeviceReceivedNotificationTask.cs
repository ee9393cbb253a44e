using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using MimeKit;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// Scheduled task that mails the configured recipients a list of the service devices received
    /// on service receipt notes since the last run, and flags those receipt notes so each is
    /// reported once.
    /// </summary>
    public class ServiceDeviceReceivedNotificationTask : ITask
    {
        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.SendEmail;

        [EMailAddressesProperty("FormRecipients", ToolTip = "FormRecipientToolTip", Mandatory = true)]
        public MailboxAddress[] Recipients { get; set; }

        public void Run()
        {
            var dataCollection = DataCollection.CurrentInstance;

            var receiptNotes = ProcessSqlFilter.FilterNamed(dataCollection, hideCancelled: true,
                types: new List<ProcessType> { ProcessType.ServiceProcess },
                variations: new List<ProcessVariation> { ProcessVariation.ReceiptNote });

            var sentFlag = FlagsController.GetFlags(receiptNotes, FlagType.ServiceDeviceReveivedNotificationSent);

            var body = new StringBuilder();
            var reported = new List<Process>();
            foreach (var receiptNote in receiptNotes.Where(p => !sentFlag.IsSet(p) && !p.IsArchived && !p.IsDeleted))
            {
                // The filter loads processes only partially; positions and person come with Load.
                receiptNote.Load();
                var devicePositions = receiptNote.ServiceDevicePositions;

                // A receipt note without service devices stays unflagged and is checked again on
                // the next run.
                if (!devicePositions.Any())
                {
                    continue;
                }

                foreach (var position in devicePositions)
                {
                    var serials = string.Join(", ", position.Articles.Select(pa => pa.Article?.SerialNumber).Where(s => !string.IsNullOrEmpty(s)));
                    body.AppendLine(string.Format("{0} | {1} | {2} x {3} | {4}",
                        receiptNote.Identifier, receiptNote.Person?.Name, position.ChargedAmount,
                        position.ArticleSummary?.NameTranslated ?? position.Name, serials));
                }
                reported.Add(receiptNote);
            }

            // Nothing received, so no mail is sent and no flag is set.
            if (!reported.Any())
            {
                return;
            }

            string subject = dataCollection.Configuration.TranslationCollection.GetTranslation("ServiceDeviceReceivedNotificationTaskMailSubject");
            string footer = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("StmTaskFooter"));

            STMController.SendMimeMailWithAttachment(Recipients, null, null, null, body.ToString(), subject, footer, false);

            // Flags are set only after the mail went out, so a failed mail is sent again next run.
            FlagsController.SetFlags(OwnerType.Process, reported.Select(p => p.Hashcode), FlagType.ServiceDeviceReveivedNotificationSent);
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
