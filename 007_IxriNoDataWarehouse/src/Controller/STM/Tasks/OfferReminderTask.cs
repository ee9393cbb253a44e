/*
 * Emails each user a plain-text list of offers whose reminder date has passed, matched to users by
 * the assignment they share. Run loads offers through the SQL filter and selects due, non-archived
 * offers from the in-memory process collection. It groups these offers by Assignment and sends one
 * message per user of each group. All messages go over a single SMTP connection, which is
 * disconnected and disposed after the last send.
 */
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models;
using MailKit.Net.Smtp;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class OfferReminderTask : ITask
    {
        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        public void Run()
        {
            SmtpClient client = STMController.GetStmMimeSmtpClient();
            DataCollection dataCollection = DataCollection.CurrentInstance;
            bool loadComments = false;
            bool loadFlags = false;
            bool onlyVendorInstances = false;
            bool loadExternalProperties = false;
            List<ProcessVariation> onlyProcessVariations = new List<ProcessVariation> { ProcessVariation.Offer };
            ProcessSqlFilter.Filter(dataCollection, null, loadComments, loadFlags, onlyVendorInstances, loadExternalProperties, null, null, null, onlyProcessVariations, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out int total, null);

            // An offer with no OfferReminderDate fails the lifted <= comparison and is excluded,
            // so the .Value on the date further down cannot meet null. A reminder date of
            // yesterday is due; one of tomorrow is not.
            var processWithAssignment = DataCollection.CurrentInstance.Processes.Where(pr => pr.ProcessVariation.Value == "OFFER" && pr.OfferReminderDate <= DateTime.Now && pr.IsArchived == false).ToList();
            var groupedPr = processWithAssignment.GroupBy(pr => pr.Assignment);
            foreach (var v in groupedPr)
            {
                var assig = v.Key;
                // Offers without an assignment have no recipients and are skipped.
                if (assig == null)
                    continue;
                var offerFollowupPr = v.ToList();
                // Every user whose AssignedAssignment equals the group's assignment gets the same
                // list; users without an email are skipped below.
                var result = DataCollection.CurrentInstance.PersonUser.Where(cr => cr.AssignedAssignment == assig).ToList();
                foreach (var user in result)
                {
                    if (user != null && !string.IsNullOrEmpty(user.Email) && offerFollowupPr.Count > 0)
                    {
                        // The sender is the configured STM SMTP address and the recipient is the
                        // user's address, both with empty display names.
                        MimeMessage message = new MimeMessage(new[] { new MailboxAddress(string.Empty, DataCollection.CurrentInstance.IxriNoSettings.StmSmtp.MailAddress) }, new[] { new MailboxAddress(string.Empty, user.Email) }, string.Empty, null);
                        message.Subject = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("OfferReminderTaskMailSubject"), assig.Name);
                        StringBuilder f = new StringBuilder();
                        f.AppendLine(string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("OfferReminderTaskYourOffers"), assig.Name));
                        f.AppendLine(" ");
                        foreach (var offerPr in offerFollowupPr)
                        {
                            string textBlock = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("OfferReminderTaskMailBody");
                            string date = offerPr.OfferReminderDate.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat);
                            string identi = offerPr.Identifier;
                            if (!string.IsNullOrEmpty(offerPr.EventName))
                            {
                                // With an event name, the identifier reads as the event name
                                // followed by the identifier in parentheses, for example Summer
                                // Fair (A-17).
                                identi = string.Format("{0} ({1})", offerPr.EventName, offerPr.Identifier);
                            }

                            string company = offerPr.Person.Company;
                            // The body translation receives the reminder date in the configured
                            // short date format as {0}, the identifier text as {1} and the
                            // customer company as {2}.
                            f.AppendLine(string.Format(textBlock, date, identi, company));
                            f.AppendLine(" ");
                        }
                        f.AppendLine(string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskFooter")));
                        message.Body = new TextPart("plain")
                        {
                            Text = f.ToString()
                        };

                        // Each message is disposed right after sending; the client stays connected
                        // for the next one.
                        client.Send(message);
                        message.Dispose();
                    }
                }
            }
            client.Disconnect(true);
            client.Dispose();
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
