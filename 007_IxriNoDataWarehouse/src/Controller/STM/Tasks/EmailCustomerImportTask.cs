/*
 * Imports customer leads from a POP3 mailbox. Every message is downloaded and saved as an .eml
 * file under FilePath\Mails. Each message is then deleted on the server, whether or not it parsed.
 * Only plain-text bodies that contain EMAIL_PREFIX become new company customers, filled from "key:
 * value" lines. Run reserves a customer number for each customer, optionally assigns a person
 * group, adds and stores the customer, and records a history entry. Parse and creation errors both
 * go into _errors; after the summary mail, any collected error makes Run throw one combined
 * exception.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Storable;
using MailKit.Net.Smtp;
using MimeKit;
using OpenPop.Mime;
using OpenPop.Pop3;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class EmailCustomerImportTask : ITask
    {
        private const string EMAIL_PREFIX = "AUTOMATIC_GENERATED_LEAD";
        public string Hashcode { get; set; }
        public FailureBehavior FailureBehavior => FailureBehavior.SendEmail;
        [PathProperty("FormFilePath", Mandatory = true)]
        public string FilePath { get; set; }
        [EMailAddressesProperty("FormImportSummaryTo", ToolTip = "ToolTipImportSummaryTo")]
        public MailboxAddress[] MailTo { get; set; }
        [StringProperty("FormPop3Host", null, ToolTip = "ToolTipPop3Host", Mandatory = true)]
        public string Host { get; set; }
        [IntProperty("FormPort", ToolTip = "ToolTipPort", Mandatory = true)]
        public int Port { get; set; }
        [BooleanProperty("FormUseSsl", false, ToolTip = "ToolTipUseSsl")]
        public bool UseSsl { get; set; }
        [StringProperty("FormUser", null, ToolTip = "ToolTipUserPop3", Mandatory = true)]
        public string User { get; set; }
        [PasswordProperty("FormPassword", ToolTip = "ToolTipPasswordPop3", Mandatory = true)]
        public string Password { get; set; }
        [PersonGroupHashcodeProperty("FormPersonGroup", "ToolTipImportedPersonGroup", 1)]
        public string PersonGroupHashcode { get; set; }

        /// <summary>
        /// Filled by both ParseCustomers and Run, and read by ThrowException to build the failure
        /// text.
        /// </summary>
        private List<ImportCustomerError> _errors = new List<ImportCustomerError>();
        private SmtpClient _smtpClient = STMController.GetStmMimeSmtpClient();

        public void Run()
        {
            // ParseCustomers has already deleted the messages on the server by the time it
            // returns, so from here on the saved .eml files are the only copy.
            List<Customer> customers = ParseCustomers(FilePath);

            // When nothing parsed, no summary mail is sent. The run throws only if message parsing
            // produced errors; otherwise it ends quietly.
            if (!customers.Any())
            {
                if (_errors.Any())
                {
                    ThrowException();
                }
                return;
            }

            // Counts cover parsed customers only, so message-parsing failures appear in _errors
            // and the thrown text but not in amountErrors or the summary.
            int amountTries = customers.Count;
            int amountCreated = 0;
            int amountErrors = 0;

            for (int i = 0; i < customers.Count; i++)
            {
                try
                {
                    var customerNumber = string.Empty;
                    // A fresh number is reserved for each customer. The GenericNumber is stored
                    // after the customer, so the number's state and the customer are persisted
                    // together.
                    GenericNumber customNumber = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, PersonType.Customer, DataCollection.CurrentInstance.CurrentClient, false);
                    customerNumber = customNumber.ReserveNumber(null, 0);
                    customers[i].CustomerNumber = customerNumber;
                    
                    // An empty or null PersonGroupHashcode leaves the customer without a group.
                    if (!string.IsNullOrEmpty(PersonGroupHashcode))
                    {
                        PersonGroup personGroup = DataCollection.CurrentInstance.GetPersonGroup(PersonGroupHashcode);
                        customers[i].PersonGroup = personGroup;
                    }

                    // The customer joins the in-memory collection before storing. If storing or
                    // history creation then throws, the customer stays in the collection but is
                    // counted as an error.
                    DataCollection.CurrentInstance.PersonCustomer.Add(customers[i]);
                    StoringProcessor.HandleStorable(customers[i]);
                    StoringProcessor.HandleStorable(customNumber);

                    HistoryHandlerController.CreateHistoryCreated(DataCollection.CurrentInstance, HistoryParticipatorType.Customer, customers[i]);

                    amountCreated++;
                }
                catch (Exception ex)
                {
                    amountErrors++;
                    _errors.Add(new ImportCustomerError(customers[i], ex));
                }
            }

            // The summary goes out before the exception, so recipients get the counts even for a
            // failed run.
            SendSummary(amountTries, amountCreated, amountErrors);

            if (_errors.Any())
            {
                ThrowException();
            }
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        public List<Customer> ParseCustomers(string path)
        {
            List<Customer> result = new List<Customer>();

            // FetchAllMessages also saves every message to disk. If connecting, fetching or saving
            // fails, the exception leaves this method before any deletion happens.
            List<Message> messages = FetchAllMessages(Host, Port, UseSsl, User, Password, path);

            for (int i = 0; i < messages.Count; i++)
            {
                try
                {
                    // A message without a text/plain part yields an empty string. A body without
                    // EMAIL_PREFIX makes ParseCustomer return null, so such messages are skipped
                    // without an error entry.
                    Customer customer = ParseCustomer(FindPlainTextInMessage(messages[i]));
                    if (customer != null)
                    {
                        result.Add(customer);
                    }
                }
                catch (Exception ex)
                {
                    // A null customer marks this as a message-level failure, which selects the
                    // parsing template in ImportCustomerError.
                    _errors.Add(new ImportCustomerError(null, ex));
                }
            }

            // Deletes message numbers from Count down to 1, so with three messages it deletes 3, 2
            // and 1, each over its own connection. Every fetched message is removed, including
            // those that were skipped or failed to parse.
            for (int i = messages.Count; i > 0; i--)
            {
                DeleteMessageOnServer(Host, Port, UseSsl, User, Password, i);
            }

            return result;
        }

        static List<Message> FetchAllMessages(string hostname, int port, bool useSsl, string username, string password, string path)
        {
            // The client disconnects from the server when being disposed
            using (Pop3Client client = new Pop3Client())
            {
                // Connect to the server
                client.Connect(hostname, port, useSsl);

                // Authenticate ourselves towards the server
                client.Authenticate(username, password);

                // Get the number of messages in the inbox
                int messageCount = client.GetMessageCount();

                // We want to download all messages
                List<Message> allMessages = new List<Message>(messageCount);

                // Messages are numbered in the interval: [1, messageCount]
                // Ergo: message numbers are 1-based.
                // Most servers give the latest message the highest number
                for (int i = messageCount; i > 0; i--)
                {
                    Message message = client.GetMessage(i);
                    // Each message is written to disk before it is added to the list.
                    SaveFullMessage(path, message);
                    allMessages.Add(message);
                }

                // Now return the fetched messages
                return allMessages;
            }
        }

        public static void SaveFullMessage(string path, Message message)
        {
            if (!Directory.Exists(Path.Combine(path, "Mails")))
            {
                Directory.CreateDirectory(Path.Combine(path, "Mails"));
            }
            // The file name is a 17-digit local timestamp down to milliseconds followed by
            // "-mail.eml".
            FileInfo file = new FileInfo(Path.Combine(path, "Mails", string.Format("{0}-mail.eml", DateTime.Now.ToString("yyyyMMddHHmmssfff"))));

            message.Save(file);
        }
        
        /// <summary>
        /// Returns an empty string when the message has no text/plain part.
        /// </summary>
        private static string FindPlainTextInMessage(Message message)
        {
            string result = string.Empty;
            OpenPop.Mime.MessagePart plainText = message.FindFirstPlainTextVersion();
            if (plainText != null)
            {
                // The message had a text/plain version - show that one
                result = plainText.GetBodyAsText();
            }

            return result;
        }
        
        private Customer ParseCustomer(string message)
        {
            // The new customer is a company, marked as loaded but not stored and not changed.
            Customer customer = new Customer();
            customer.PersonVariation = PersonVariation.Company;
            customer.IsLoaded = true;
            customer.IsStored = false;
            customer.HasChanged = false;
            if (message.Contains(EMAIL_PREFIX))
            {
                // Splits on '\r' only. The '\n' of a CRLF pair stays at the start of the next row
                // and is removed below. For example, "Name: Example\r\nCity: Sample" gives the
                // rows "Name: Example" and "\nCity: Sample", which yield the key "City" with the
                // value "Sample".
                string[] rows = message.Split('\r');

                // Parse every single line
                for (int j = 0; j < rows.Length; j++)
                {
                    // Try to split the row into 2 columns
                    if (rows[j].Contains(":"))
                    {
                        string[] keyValue = rows[j].Split(':');

                        // Only rows with exactly one colon are used. "Time: 10:30" splits into
                        // three parts and is ignored.
                        if (keyValue != null && keyValue.Length == 2)
                        {
                            string key = keyValue[0].Replace("\n", "").Trim();
                            string value = keyValue[1].Replace("\n", "").Trim();

                            customer.SetProperty(key, value);
                        }
                    }
                }
            }
            else
            {
                customer = null;
            }

            return customer;
        }

        /// <summary>
        /// Opens a separate authenticated session for each deletion. Under POP3 a deletion mark
        /// takes effect when the session ends, which happens on dispose.
        /// </summary>
        public static void DeleteMessageOnServer(string hostname, int port, bool useSsl, string username, string password, int messageNumber)
        {
            // The client disconnects from the server when being disposed
            using (Pop3Client client = new Pop3Client())
            {
                // Connect to the server
                client.Connect(hostname, port, useSsl);

                // Authenticate ourselves towards the server
                client.Authenticate(username, password);
                client.DeleteMessage(messageNumber);
            }
        }

        private void SendSummary(int amountTries, int amountCreated, int amountErrors)
        {
            // Nothing is sent when MailTo is empty. Otherwise the first address is the recipient
            // and every other address is copied.
            if (MailTo.Count() > 0)
            {
                List<MailboxAddress> ccList = new List<MailboxAddress>();
                foreach (var item in MailTo)
                {
                    if (item != MailTo[0])
                    {
                        ccList.Add(item);
                    }
                }

                string subject = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("EmailCustomerImportTaskSummarySubject");
                // The body template receives, in order, the tries, the created count, the error
                // count and the shared task footer.
                string body = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("EmailCustomerImportTaskSummaryBody"), amountTries, amountCreated, amountErrors, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskFooter"));

                STMController.SendMimeMailWithAttachment(new MailboxAddress[1] { MailTo[0] }, null, ccList.ToArray(), null, body, subject, string.Empty, false);
            }
        }

        /// <summary>
        /// Always throws. The message has a translated intro carrying the error count, then each
        /// error, with blank lines between entries.
        /// </summary>
        private void ThrowException()
        {
            StringBuilder sb = new StringBuilder();
            string intro = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("EmailCustomerImportTaskMailErrorIntro"), _errors.Count);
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
        /// Pairs the failing customer, or null for a message that could not be parsed, with its
        /// exception. ToString uses the customer to choose which translated template describes the
        /// failure.
        /// </summary>
        private class ImportCustomerError
        {
            private Customer _customer = null;
            private Exception _exception = null;
            public ImportCustomerError(Customer customer, Exception exception)
            {
                _customer = customer;
                _exception = exception;
            }
            public override string ToString()
            {
                string errorDescription = string.Empty;
                if (_customer != null)
                {
                    // CustomerNumber may still be unset if the failure happened before a number
                    // was assigned.
                    errorDescription = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("EmailCustomerImportErrorDescription"), _customer.CustomerNumber, _customer.Email, _customer.FirstnameLastname, _exception.Message);
                }
                else
                {
                    errorDescription = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("EmailCustomerImportErrorDescriptionMessageParsing"), _exception.Message);
                }

                return errorDescription;
            }
        }
    }
}
