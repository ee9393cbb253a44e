/*
 * Selects customers who have not yet received this automation mail and sends each of them a
 * templated HTML message over a configured SMTP server. Run obtains the recipient list from
 * GetCustomer, opens one authenticated SMTP connection and, for each customer, sends the mail and
 * then records the send: a flag keyed by this task's Hashcode, true values on the target Bool
 * properties, and a history entry. Per-customer failures are collected in the shared _errors list.
 * After the loop the connection is closed, a count summary goes to the Bcc addresses, and any
 * collected errors are rethrown as one exception. GetCustomer is public and static, so the same
 * selection can be run without an instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Translation;
using MailKit.Net.Smtp;
using MimeKit;
using Property = IxriNo.DataWarehouse.Models.Storable.Generic.Property;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class EmailAutomationTask : ITask
    {
        const string TYPE_FULL_NAME = "IxriNo.DataWarehouse.Controller.STM.Tasks.EmailAutomationTask";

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

        [MultiPropertyHashcodeProperty("FormSourceProperty", "ToolTipSourcePropertyEmailAutomationTask", 5, 1, Mandatory = true)]
        public List<Property> SourceProperties { get; set; }

        [MultiPropertyHashcodeProperty("FormTargetProperty", "ToolTipTargetPropertyEmailAutomationTask", 5, 1, Mandatory = true)]
        public List<Property> TargetProperties { get; set; }

        [EmailAutomationSentDelayProperty("FormPreviousSentEmails", TYPE_FULL_NAME, "ToolTipPreviousSentEmails",
            Mandatory = true)]
        public List<AutomationEmailSentHelper> AutomationEmailSentHelpers { get; set; }

        /// <summary>
        /// Filled by Run and read by ThrowException; it is an instance field, so it holds entries
        /// from every Run on the same instance.
        /// </summary>
        private List<SendMailError> _errors = new List<SendMailError>();

        public void Run()
        {
            // If the list is empty, Run returns before any SMTP connection is made and before any
            // summary is sent.
            var customers = GetCustomer(Hashcode, SourceProperties, AutomationEmailSentHelpers);
            if (!customers.Any())
            {
                return;
            }

            int total = customers.Count;
            int sent = 0;
            int errors = 0;

            // A connect or authentication failure throws here, outside the try block, so Run ends
            // before any customer is processed and no summary is sent.
            var client = GetSmtpClientFromConfiguration();
            foreach (var customer in customers)
            {
                // The steps run in order, and any exception skips the rest for this customer.
                // Because the flag is set only after a send succeeds, a customer whose send fails
                // stays unflagged and is selected again on a later run. A failure after the send
                // still counts as an error, even though the mail went out.
                try
                {
                    SendMail(customer, client, User);
                    FlagsController.SetFlag(customer, FlagType.AutomationCustomerEmailSent, Hashcode);
                    SetPropertyValue(TargetProperties, customer);
                    HistoryHandlerController.CreateHistorySent(DataCollection.CurrentInstance, HistoryParticipatorType.Customer,
                        customer);
                    sent++;
                }
                catch (Exception e)
                {
                    errors++;
                    _errors.Add(new SendMailError(customer.Email, e));
                }
            }
            client.Disconnect(true);
            client.Dispose();

            // The summary is sent before the errors are rethrown, so the counts reach the Bcc
            // recipients even when the task ends with an exception.
            SendSummary(total, sent, errors);

            if (_errors.Any())
            {
                ThrowException();
            }
        }

        /// <summary>
        /// Runs the same selection as Run and only reports how many customers would currently be
        /// mailed; no mail is sent and no flags are set.
        /// </summary>
        public string Validate()
        {
            List<Customer> customers = GetCustomer(Hashcode, SourceProperties, AutomationEmailSentHelpers);

            return string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ValidationResultEmailAutomationTask"), customers.Count);
        }

        /// <summary>
        /// Only target properties of type Bool are touched; every other type is skipped. An
        /// existing value is set to true and marked changed. A missing value is created already set
        /// to true, with HasChanged and IsStored false, and is appended to the customer's values.
        /// </summary>
        private void SetPropertyValue(List<Property> properties, Customer customer)
        {
            foreach (var property in properties)
            {
                if (property.PropertyType == Models.Storable.Generic.PropertyType.Bool)
                {
                    var propertyValue = PropertyValue.GetPropertyValue(customer.PropertyValues, property);
                    if (propertyValue != null)
                    {
                        propertyValue.Value = true;
                        propertyValue.HasChanged = true;
                    }
                    else
                    {
                        var propertyValueNew = new PropertyValue(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client);
                        propertyValueNew.OwnerType = OwnerType.Customer;
                        propertyValueNew.OwnerHashcode = customer.Hashcode;
                        propertyValueNew.Property = property;
                        propertyValueNew.Value = true;
                        propertyValueNew.IsLoaded = true;
                        propertyValueNew.IsStored = false;
                        propertyValueNew.HasChanged = false;
                        customer.PropertyValues.Add(propertyValueNew);
                    }
                }
            }

            //MUST have been saved lazy (to avoid marking "True" property value as changed and syncing changed property to online)
            customer.BulkSavePropertyValues();
        }

        /// <summary>
        /// Uses MailKit: Connect must succeed before Authenticate. The returned client is shared by
        /// every send in Run, and Run disconnects and disposes it.
        /// </summary>
        private SmtpClient GetSmtpClientFromConfiguration()
        {
            SmtpClient newClient = new SmtpClient();
            newClient.Connect(Host, Port, UseSsl);
            newClient.Authenticate(User, Password);

            return newClient;
        }

        private bool SendMail(Customer customer, SmtpClient client, string senderName)
        {
            // This exception is caught in Run and recorded as an error for this customer, so the
            // loop continues.
            if (customer == null || string.IsNullOrEmpty(customer.Email))
            {
                throw new Exception(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidCustomerOrEmailAddressForCustomer"));
            }

            var message = new MimeMessage();
            message.Subject = GetSubject(ContentSubjectDe, ContentSubjectEn, customer);
            // The SMTP user name serves as the sender address, with an empty display name, after
            // control characters are removed.
            message.From.Add(new MailboxAddress(Encoding.UTF8, String.Empty, senderName.RemoveControlCharacters()));
            message.To.Add(new MailboxAddress(Encoding.UTF8, String.Empty, customer.Email.RemoveControlCharacters()));
            // Every customer message also carries all configured Bcc addresses.
            message.Bcc.AddRange(BccMails);

            TextPart htmlTextPart = new TextPart("html");
            var htmlText = GetHtmlBody(ContentTextDe, ContentTextEn, customer);
            htmlTextPart.Text = htmlText;
            message.Body = htmlTextPart;

            //Send it!
            client.Send(message);

            message.Dispose();

            return true;
        }

        /// <summary>
        /// English is chosen only when the customer's person has EN-GB or EN-US as its language.
        /// Every other case gives the German text: another language, no language, no person, or a
        /// null customer. The default-language branch above is replaced in both outcomes below. For
        /// example, a person with EN-US gets ContentSubjectEn, and a customer with no person gets
        /// ContentSubjectDe.
        /// </summary>
        private static string GetSubject(string textDe, string textEn, Customer customer)
        {
            string text;
            if (DataCollection.CurrentInstance.IxriNoSettings.DefaultUILanguage == TranslationCollection.DEDE)
            {
                text = textDe;
            }
            else
            {
                text = textEn;
            }
            Person person = customer != null ? DataCollection.CurrentInstance.GetPerson(customer.Hashcode) : null;
            if (person != null && person.DefaultUILanguage != null)
            {
                if (person.DefaultUILanguage == TranslationCollection.ENGB || person.DefaultUILanguage == TranslationCollection.ENUS)
                {
                    text = textEn;
                }
                else
                {
                    text = textDe;
                }
            }
            else
            {
                text = textDe;
            }

            return text;
        }

        /// <summary>
        /// Picks the language text by the same rule as GetSubject, then replaces the customer's
        /// placeholders in the chosen text.
        /// </summary>
        private static string GetHtmlBody(string textDe, string textEn, Customer customer)
        {
            string text;
            if (DataCollection.CurrentInstance.IxriNoSettings.DefaultUILanguage == TranslationCollection.DEDE)
            {
                text = textDe;
            }
            else
            {
                text = textEn;
            }

            Person person = customer != null ? DataCollection.CurrentInstance.GetPerson(customer.Hashcode) : null;
            if (person != null && person.DefaultUILanguage != null)
            {
                if (person.DefaultUILanguage == TranslationCollection.ENGB || person.DefaultUILanguage == TranslationCollection.ENUS)
                {
                    text = textEn;
                }
                else
                {
                    text = textDe;
                }
            }
            else
            {
                text = textDe;
            }

            text = ExportableController.ReplacePlaceholders(DataCollection.CurrentInstance, customer, text);

            return text;
        }

        /// <summary>
        /// Only runs when at least one Bcc address exists. The first address becomes the summary's
        /// To recipient, and every entry that compares unequal to it with != goes into the
        /// summary's Bcc list. For example, with three addresses a, b and c, a receives the mail
        /// and b and c are blind copies.
        /// </summary>
        private void SendSummary(int amountTries, int amountSent, int amountErrors)
        {
            // Send summary
            if (BccMails.Count() > 0)
            {
                List<MailboxAddress> ccBccMails = new List<MailboxAddress>();
                foreach (var bccAddress in BccMails)
                {
                    if (bccAddress != BccMails[0])
                    {
                        ccBccMails.Add(bccAddress);
                    }
                }

                string subject = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("EmailAutomationTaskSummarySubject");
                // The body template receives four values in this order: customers attempted, mails
                // sent, errors, and the translated footer.
                string text = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("EmailAutomationTaskSummaryBody"), amountTries, amountSent, amountErrors, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskFooter"));


                STMController.SendMimeMailWithAttachment(new MailboxAddress[] { BccMails[0] }, null, ccBccMails.ToArray(), null, text, subject, string.Empty, false);
            }

        }

        /// <summary>
        /// Filters in three stages. First it keeps people with no send flag for this task, a
        /// non-empty email and advertising allowed, who are not paused on or beyond today's server
        /// date. Then it keeps those whose source Bool properties are all true. Last it keeps those
        /// who meet every previous-mail delay rule. For example, a customer paused until today is
        /// skipped, and one paused until yesterday is kept.
        /// </summary>
        public static List<Customer> GetCustomer(string taskHashcode, List<Property> sourceProperties, List<AutomationEmailSentHelper> automationEmailSentHelpers)
        {
            List<Customer> customers = new List<Customer>();

            // The server's clock, not the local clock, is used for the pause check and the delay
            // checks.
            var serverDateTime = SynchronizingLogDataAccessObject.GetServerTime(DataCollection.CurrentInstance.Client);

            //Filter person based
            FlagCollection flags = FlagsController.GetFlags(DataCollection.CurrentInstance.PersonCustomer, FlagType.AutomationCustomerEmailSent, taskHashcode);

            customers = DataCollection.CurrentInstance.PersonCustomer.Where(p => !flags.IsSet(p) && !string.IsNullOrEmpty(p.Email) && p.AdvertisingAllowed && !(p.AutomationPausedUntil >= serverDateTime.Date)).ToList();

            // Property values must be loaded before PropertyValueIsSet inspects
            // customer.PropertyValues.
            customers.ForEach(c => c.Load(true, false, false, false, true));

            //Filter Property value based
            customers = customers.Where(c => PropertyValueIsSet(sourceProperties, c)).ToList();

            //Filter automation mail based
            var customerEmailSentFlags = FlagsController.GetFlagObjects(customers, FlagType.AutomationCustomerEmailSent);
            // Each customer is checked against its own previous-mail flags.
            customers = customers.Where(c => PreviousMailsSentMatch(serverDateTime, customerEmailSentFlags.Where(f => f.OwnerHashcode == c.Hashcode).ToList(), automationEmailSentHelpers)).ToList();

            return customers;
        }

        /// <summary>
        /// Returns true only when at least one Bool property is given and every Bool property holds
        /// true. Non-Bool entries are ignored. An empty list, or a list with no Bool property,
        /// gives false. For example, [A=true, text B] gives true, and [A=true, C missing] gives
        /// false.
        /// </summary>
        private static bool PropertyValueIsSet(List<Property> properties, Customer customer)
        {
            bool isSet = false;
            foreach (Property property in properties)
            {
                if (property.PropertyType == Models.Storable.Generic.PropertyType.Bool)
                {
                    var propertyValue =
                        customer.PropertyValues.FirstOrDefault(pv => pv.Property == property);
                    if (propertyValue != null &&
                        propertyValue.Value != null &&
                        propertyValue.Value is bool &&
                        (bool)propertyValue.Value == true)
                    {
                        isSet = true;
                    }
                    else
                    {
                        isSet = false;
                        break;
                    }
                }
            }

            return isSet;
        }

        /// <summary>
        /// Each helper with a non-empty task hashcode needs at least one flag that has that
        /// hashcode as its CustomValue, has a Created time, and is at least HoursDelay old. Helpers
        /// with an empty hashcode are skipped, and an empty helper list matches. For example, a
        /// flag created at 10:00 with a 24-hour delay matches from 10:00 the next day, but not at
        /// 09:00.
        /// </summary>
        private static bool PreviousMailsSentMatch(DateTime dateTime, List<Flag> flags, List<AutomationEmailSentHelper> automationEmailSentHelpers)
        {
            bool matches = true;
            foreach (AutomationEmailSentHelper automationEmailSentHelper in automationEmailSentHelpers)
            {
                if (!string.IsNullOrEmpty(automationEmailSentHelper.AutomationEmailTaskHashcode))
                {
                    bool isDelayed = false;
                    foreach (Flag flag in flags)
                    {
                        if (flag.CustomValue == automationEmailSentHelper.AutomationEmailTaskHashcode)
                        {
                            if (flag.Created.HasValue)
                            {
                                if (dateTime >= flag.Created.Value.AddHours(automationEmailSentHelper.HoursDelay))
                                {
                                    isDelayed = true;
                                }
                            }
                        }
                    }

                    if (!isDelayed)
                    {
                        matches = false;
                        break;
                    }
                }
            }

            return matches;
        }

        /// <summary>
        /// Joins a translated intro, which carries the error count, with one description per failed
        /// customer. Blank lines separate the entries, and the result is thrown as a single
        /// exception.
        /// </summary>
        private void ThrowException()
        {
            var sb = new StringBuilder();
            string intro = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("EmailAutomationTaskMailErrorIntro"), _errors.Count);
            sb.Append(intro);
            sb.Append(Environment.NewLine);
            sb.Append(Environment.NewLine);

            foreach (var errors in _errors)
            {
                sb.Append(errors.ToString());
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);
            }

            throw new Exception(sb.ToString());
        }

        /// <summary>
        /// Pairs the address being mailed with the exception raised for it. The address may be null
        /// when the customer had no email.
        /// </summary>
        private class SendMailError
        {
            public SendMailError(string email, Exception exception)
            {
                _email = email;
                _exception = exception;
            }

            private string _email;
            private Exception _exception;

            /// <summary>
            /// Formats the translated description with the address and only the exception's
            /// Message; the stack trace is not included.
            /// </summary>
            public override string ToString()
            {
                return string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("EmailAutomationErrorDescription"), _email, _exception.Message);
            }
        }
    }
}
