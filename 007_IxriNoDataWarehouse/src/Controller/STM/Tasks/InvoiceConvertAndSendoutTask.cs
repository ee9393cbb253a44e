/*
 * Works through a database queue of processes waiting to be invoiced. Each run reserves a chunk of
 * pending queue rows and turns each referenced order into a new invoice process. It renders that
 * invoice to PDF, optionally copies the PDF to a folder, mails it to the customer, and marks the
 * row executed. A static set of running keys, built from user name and session id, stops two
 * overlapping runs with the same identity, and the same identifier is written into ReservedBy so a
 * run loads only rows reserved under it. CreateInvoice does the conversion and numbering, and
 * SendMailWithAttachment opens its own SMTP connection for each mail.
 */
using IxriNo.Core.Models.Transfer.Storable;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using MailKit.Net.Smtp;
using MimeKit;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;
using Person = IxriNo.DataWarehouse.Models.Storable.Person;
using Position = IxriNo.DataWarehouse.Models.Storable.Position;
using ArticleDeliveryStatusHelper = IxriNo.DataWarehouse.Models.Storable.ArticleDeliveryStatusHelper;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class InvoiceConvertAndSendoutTask : ITask
    {
        public string Hashcode { get; set; }

        /// <summary>
        /// Shared by all instances and guarded by lock in Run. A key is present only while a run
        /// with that identifier is in progress.
        /// </summary>
        private static readonly HashSet<string> _runningKeys = new HashSet<string>();

        public FailureBehavior FailureBehavior => FailureBehavior.SendEmail | FailureBehavior.RestartWhileRunning;

        [TemplateHashcodeProperty("FormTemplate",null,3, Mandatory = true)]
        public string TemplateHashcode { get; set; }

        [StringProperty("FormSmtpHost", null, ToolTip = "ToolTipSmtpHost", Mandatory = true)]
        public string Host { get; set; }

        [IntProperty("FormPort", ToolTip = "ToolTipSmtpPort", Mandatory = true)]
        public int Port { get; set; }

        [BooleanProperty("FormUseSsl", false, ToolTip = "ToolTipUseSsl")]
        public bool UseSsl { get; set; }

        [StringProperty("FormUser", null, ToolTip = "ToolTipUserSmtp", Mandatory = false)]
        public string User { get; set; }

        [PasswordProperty("FormPassword", ToolTip = "ToolTipPasswordSmtp", Mandatory = false)]
        public string Password { get; set; }

        /// <summary>
        /// Added as blind copies to every invoice mail that is actually sent.
        /// </summary>
        [EMailAddressesProperty("FormDefaultBcc", ToolTip = "FormRecipientToolTip")]
        public MailboxAddress[] BccMails { get; set; }

        [StringProperty("FormSubjectDe",null, Mandatory = true)]
        public string ContentSubjectDe { get; set; }

        [TextProperty("FormMailBodyDe", Mandatory = true)]
        public string ContentTextDe { get; set; }

        /// <summary>
        /// When set, each PDF is also copied into FilePath under its
        /// Rechnung-&lt;identifier&gt;.pdf name.
        /// </summary>
        [BooleanProperty("FormExport", false)]
        public bool ExportToFile { get; set; }

        [PathProperty("FormFilePath")]
        public string FilePath { get; set; }

        public SmtpClient SmtpClient { get; set; }
        /// <summary>
        /// Reserves at most 10 rows that are neither executed nor reserved, newest Created first,
        /// and stamps them with the reservation time and this run's identifier. A row reserved once
        /// is never picked again by this statement.
        /// </summary>
        private readonly string _reserveNextChunk = "UPDATE queue_invoicesendout SET Reserved = NOW(), ReservedBy = @reservedBy WHERE Executed IS NULL AND Reserved IS NULL ORDER BY Created DESC LIMIT 10;";
        /// <summary>
        /// Marks one queue row, found by its Hashcode, as executed.
        /// </summary>
        private readonly string _markExecuted = "UPDATE queue_invoicesendout SET Executed = NOW() WHERE Hashcode = @hashcode;";

        public void Run()
        {
            string runningKey = null;
            try
            {
                ExceptionLog.Log("InvoiceConvertAndSendoutTask Run()");
                // Joins the user name (empty when there is no current user) and the session id
                // with an underscore. For example, user admin in session 42 gives admin_42.
                var executionIdentifier = $"{DataCollection.CurrentInstance.CurrentUser?.Username}_{DataCollection.CurrentInstance.Session.Id}";
                lock (_runningKeys)
                {
                    // HashSet.Add returns false when the key is already present, meaning a run
                    // with this identifier is active, so this run leaves without touching the
                    // queue.
                    if (!_runningKeys.Add(executionIdentifier))
                    {
                        return;
                    }
                }
                // Assigned only after the key was added, so the finally block removes the key only
                // when this run owns it. The early return above leaves the other run's key in
                // place.
                runningKey = executionIdentifier;
                Template? template = null;

                if (!string.IsNullOrEmpty(TemplateHashcode))
                    template = DataCollection.CurrentInstance.GetTemplate(TemplateHashcode);

                ExceptionLog.Log("InvoiceConvertAndSendoutTask Before Command");
                List<InvoiceConvertAndSendoutTaskQueueItem> entries;
                using (var cmd = DataCollection.CurrentInstance.GenericStorableController.CommandProvider.CreateCommand())
                {
                    cmd.CommandText = _reserveNextChunk;
                    cmd.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@reservedBy", executionIdentifier ?? ""));
                    // Counts the rows newly reserved by this statement. Zero means there is no
                    // free work, so the run returns before loading anything.
                    int rowsInserted = cmd.ExecuteNonQuery();
                    ExceptionLog.Log("InvoiceConvertAndSendoutTask Rows Reserverd: " + rowsInserted.ToString());
                    if (rowsInserted == 0)
                    {
                        return;
                    }
                }
                // Loads every unexecuted row reserved under this identifier. This also takes in
                // rows reserved by an earlier run with the same identifier whose item threw and
                // was never marked executed. The identifier goes into a quoted SQL literal with
                // backslashes and single quotes doubled.
                entries = DataCollection.CurrentInstance.GenericStorableController.LoadAll<InvoiceConvertAndSendoutTaskQueueItem>(Core.Storing.Models.LoadingOptions.Default, null, "Executed IS NULL AND ReservedBy = '" + executionIdentifier.Replace("\\", "\\\\").Replace("'", "''") + "'", true);
                ExceptionLog.Log("InvoiceConvertAndSendoutTask Queue Items: " + entries.Count().ToString());
                DataCollection.CurrentInstance.GetAllPersons();
                foreach (InvoiceConvertAndSendoutTaskQueueItem queueItem in entries.OrderByDescending(i => i.Created))
                {
                    try
                    {
                        DataCollection.CurrentInstance.Processes.EnsureLoaded(queueItem.ProcessHashcode);
                        var existingOrder = DataCollection.CurrentInstance.Processes[queueItem.ProcessHashcode];
                        // Queue rows whose process cannot be found are skipped and stay
                        // unexecuted.
                        if (existingOrder == null) continue;
                        existingOrder.Load();
                        bool printedInvoiceOnly = false;
                        // printedInvoiceOnly comes from the customer person linked to the order.
                        // When there is no person or no matching customer, it stays false and the
                        // mail path is taken.
                        if (existingOrder.Person != null) {
                            Person? customerPerson = DataCollection.CurrentInstance.GetPersonCustomer(existingOrder.Person != null ? existingOrder.Person.SourceHashcode : existingOrder.Person.Hashcode);
                            if (customerPerson != null)
                            {
                                customerPerson.Load(true, false, false, false, false);
                                printedInvoiceOnly = customerPerson.OnlyPrintedInvoice;
                            }
                        }
                        var invoice = CreateInvoice(existingOrder);
                        DataCollection.CurrentInstance.GenericStorableController.Save(invoice);
                        if (invoice != null)
                        {
                            var fileName = "Rechnung-" + invoice.Identifier + ".pdf";
                            string filePath = ExportPdfPrintController.ExportPdfFile(fileName, invoice, template);

                            if (ExportToFile)
                            {
                                // File.Copy without overwrite throws when the target file already
                                // exists. The per-item catch then logs the error and the row is
                                // not marked executed, although the invoice was already saved.
                                File.Copy(filePath, Path.Combine(FilePath, fileName));
                            }
                            if (!printedInvoiceOnly)
                            {
                                SendMailWithAttachment(invoice, filePath);
                            }
                            // Reached only after the PDF export, the optional copy and the
                            // optional mail all completed. A throw in any of them leaves the row
                            // reserved but unexecuted.
                            using (var cmd = DataCollection.CurrentInstance.GenericStorableController.CommandProvider.CreateCommand())
                            {
                                cmd.CommandText = _markExecuted;
                                cmd.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@hashcode", queueItem.Hashcode));
                                cmd.ExecuteNonQuery();
                            }
                            // IsExported follows the customer flag, not the mail outcome.
                            // SendMailWithAttachment returns without sending when credentials or
                            // the person are missing, and the flag is still set.
                            if (!printedInvoiceOnly)
                            {
                                invoice.IsExported = true;
                                invoice.SetIsExported();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors are caught per item, so one failing process does not stop the
                        // rest of the chunk.
                        e.Log();
                    }
                }
                ExceptionLog.Log("InvoiceConvertAndSendoutTask End");
            }
            catch (Exception e)
            {
                e.Log();
            }
            finally
            {
                if (runningKey != null)
                {
                    lock (_runningKeys)
                    {
                        _runningKeys.Remove(runningKey);
                    }
                }
            }
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        #region Private methods

        /// <summary>
        /// Connects and authenticates anew on every call; SendMailWithAttachment disconnects and
        /// disposes the client after sending.
        /// </summary>
        private SmtpClient GetSmtpClientFromConfiguration()
        {
            var smtpClient = new SmtpClient();
            smtpClient.Connect(Host, Port, UseSsl);

            smtpClient.Authenticate(User, Password);

            return smtpClient;
        }

        private void SendMailWithAttachment(Process process, string attachmentPath)
        {
            // Mail is sent only when the process has a person and both the SMTP user and password
            // are set. The User value also serves as the sender address.
            if(process != null && process.Person != null && !String.IsNullOrEmpty(User) && !String.IsNullOrEmpty(Password))
            {
                var smtpClient = GetSmtpClientFromConfiguration();
                var mail = new MimeMessage();
                mail.Subject = ContentSubjectDe;
                mail.From.Add(new MailboxAddress(Encoding.UTF8, string.Empty, User.RemoveControlCharacters()));
                // The recipient is the Email of the invoice's own Person, with control characters
                // removed as for the sender.
                mail.To.Add(new MailboxAddress(Encoding.UTF8, string.Empty, process.Person.Email.RemoveControlCharacters()));
                mail.Bcc.AddRange(BccMails);

                var attachment = new MimePart("application", "pdf")
                {
                    Content = new MimeContent(File.OpenRead(attachmentPath), ContentEncoding.Default),
                    ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                    ContentTransferEncoding = ContentEncoding.Base64,
                    FileName = Path.GetFileName(attachmentPath)
                };
                var bodyText = new TextPart("plain")
                {
                    Text = ContentTextDe
                };
                // The multipart/mixed body holds the plain-text ContentTextDe first, then the PDF
                // attached as base64 under its file name.
                var multipart = new Multipart("mixed");
                multipart.Add(bodyText);
                multipart.Add(attachment);
                mail.Body = multipart;
                smtpClient.Send(mail);
                mail.Dispose();
                smtpClient.Disconnect(true);
                smtpClient.Dispose();
            }
        }

        /// <summary>
        /// Turns the source order into a new Invoice-variation process, gives it the next
        /// identifier from the matching number range, and records billing lines for its positions.
        /// </summary>
        private Process CreateInvoice(Process source)
        {
            source.Load();
            source.AugmentAll(DataCollection.CurrentInstance);

            Process invoice = ProcessController.CreateTargetProcessBaseForConversion(DataCollection.CurrentInstance, source, Models.Enum.ProcessVariation.Invoice, true);
            // The number range is looked up by the invoice's client, process type and variation.
            // ReserveNumber then builds the identifier with the invoice's text replacements.
            GenericNumber? genericNumber = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, invoice.Client, invoice.ProcessType, invoice.ProcessVariation);

            invoice.Identifier = genericNumber.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(invoice));

            var deliveryStatusList = new List<ArticleDeliveryStatusHelper>();

            // Creates one helper per invoice position, linked to the source order and its root
            // process, with DeliveredQuantity zero and BilledQuantity equal to the position's
            // ChargedAmount.
            foreach (Position? position in invoice.Positions)
            {
                deliveryStatusList.Add(new ArticleDeliveryStatusHelper()
                {
                    Position = position,
                    ProcessHashcode = source.Hashcode,
                    Process = source,
                    RootProcessHashcode = source.RootProcessHashcode,
                    DeliveredQuantity = decimal.Zero,
                    BilledQuantity = position.ChargedAmount
                });
            }

            // The source, the invoice and the helper list go to StoringProcessor in this order.
            // The invoice is then added to the in-memory process collection and returned to Run,
            // which saves it.
            StoringProcessor.HandleStorable(source);
            StoringProcessor.HandleStorable(invoice);
            StoringProcessor.HandleStorable(deliveryStatusList);

            DataCollection.CurrentInstance.Processes.Add(invoice);
            return invoice;
        }

        #endregion
    }
}
