/*
 * Builds and sends process e-mails with attached export files, either through MailKit (SMTP or a
 * Microsoft Exchange service) or through a MAPI popup. Both process senders drop empty attachment
 * paths and take subject and body from the process's e-mail text block. They report failure
 * through a false return plus an error string rather than by throwing. InitializeMimeMessage
 * creates the plain message with sender and Bcc list, SendDirectProcessMail wraps that body and
 * the attachments into a mixed multipart, and SendSmtpMimeMessage delivers it.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using MimeKit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using MailKit.Net.Smtp;
using MailKit.Security;

namespace IxriNo.DataWarehouse.Controller
{
    public class SendMailController
    {
        /// <summary>
        /// Returns true only when the send reported no error; receiver is set to the person's raw
        /// e-mail string even if nothing is sent.
        /// </summary>
        public static bool SendDirectProcessMail(DataCollection dataCollection, Process process, List<string> attachmentPaths, Smtp smtp, ExportPdfType exportPdfType, out string error, out string receiver)
        {
            bool result = false;
            error = "";
            receiver = "";

            // Null or empty paths are dropped first, so a list holding only such entries counts as
            // having no attachments and no mail is sent.
            attachmentPaths = attachmentPaths.Where(a => !string.IsNullOrEmpty(a)).ToList();

            try
            {
                string receiverString = process.Person?.Email;
                receiver = receiverString;

                // Without a receiver or at least one attachment, nothing is sent and the method
                // returns false with error left empty.
                if (process != null && !string.IsNullOrEmpty(receiverString) && attachmentPaths.Count > 0)
                {
                    TextBlock txtBlock = dataCollection.GetTextBlock(process.ProcessType, process.ProcessVariation, ProcessTextBlockType.EmailText, process.Client, exportPdfType);

                    // The text block's subject is used only when it is non-empty; otherwise the
                    // process identifier becomes the subject. A missing text block yields an empty
                    // body.
                    var subject = txtBlock != null && !string.IsNullOrEmpty(txtBlock.Subject) ? ProcessController.GetSubjectFromTextBlock(dataCollection, txtBlock, process) : process.Identifier;

                    var body = txtBlock != null ? ProcessController.GetPlainTextFromTextBlock(dataCollection, txtBlock, process) : string.Empty;

                    // A missing Smtp configuration throws a translated ArgumentException, which
                    // the catch below turns into a false result with its message as error.
                    if (smtp != null)
                    {
                        // Built as plain text without copying the current user into Bcc; its
                        // TextPart body is reused below as the last part of the multipart.
                        MimeMessage message = InitializeMimeMessage(dataCollection, smtp, subject, body, false, false);

                        // Receivers may be separated by ';' or ','; each one becomes its own To
                        // address.
                        SplitReceiverStringToMailAdresses(receiverString).ForEach(b => { message.To.Add(b); });

                        var multipart = new Multipart("mixed");

                        foreach (string attachmentPath in attachmentPaths)
                        {
                            // The MIME subtype is the file extension without its dot, so
                            // 'offer.pdf' becomes application/pdf, sent Base64-encoded as an
                            // attachment named 'offer.pdf'.
                            MimePart attachment = new MimePart("application", System.IO.Path.GetExtension(attachmentPath).TrimStart('.'))
                            {
                                Content = new MimeContent(File.OpenRead(attachmentPath), ContentEncoding.Default),
                                ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                                ContentTransferEncoding = ContentEncoding.Base64,
                                FileName = Path.GetFileName(attachmentPath)
                            };

                            multipart.Add(attachment);
                        }

                        // The body must be read before it is replaced on the next line; the text
                        // part ends up after all attachments in the mixed container.
                        multipart.Add(message.Body); //Add plain text message body part
                        message.Body = multipart;

                        var sendMicrosoftEmailTask = SendSmtpMimeMessage(smtp, message);
                        // Blocks until sending finishes; an empty result string means success, and
                        // anything else is the logged exception text.
                        sendMicrosoftEmailTask.Wait();
                        error = sendMicrosoftEmailTask.Result;

                        if (string.IsNullOrEmpty(error))
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                            ExceptionLog.Log(error, null);
                        }
                    }
                    else
                        throw new ArgumentException(DataCollection.CurrentInstance.GetTranslation("MailControllerNoSmtp"));
                }
            }
            catch (Exception ex)
            {
                ex.Log(process);
                error = ex.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Follows the same receiver, attachment and text-block rules as SendDirectProcessMail, but
        /// hands the message to a MAPI popup, so no Smtp settings are needed.
        /// </summary>
        public static bool SendMapiProcessMail(DataCollection dataCollection, Process process, List<string> attachmentPaths, ExportPdfType exportPdfType, out string error, out string receiver)
        {
            bool result = false;
            error = "";
            receiver = "";

            attachmentPaths = attachmentPaths.Where(a => !string.IsNullOrEmpty(a)).ToList();

            try
            {
                string receiverString = process.Person?.Email;
                receiver = receiverString;
                if (process != null && !string.IsNullOrEmpty(receiverString) && attachmentPaths.Count > 0)
                {
                    TextBlock txtBlock = dataCollection.GetTextBlock(process.ProcessType, process.ProcessVariation, ProcessTextBlockType.EmailText, process.Client, exportPdfType);

                    var subject = txtBlock != null && !string.IsNullOrEmpty(txtBlock.Subject) ? ProcessController.GetSubjectFromTextBlock(dataCollection, txtBlock, process) : process.Identifier;

                    var body = txtBlock != null ? ProcessController.GetPlainTextFromTextBlock(dataCollection, txtBlock, process) : string.Empty;

                    var mapi = new MAPI();

                    foreach (string attachmentPath in attachmentPaths)
                    {
                        mapi.AddAttachment(attachmentPath);
                    }

                    SplitReceiverStringToMailAdresses(receiverString).ForEach(b => { mapi.AddRecipientTo(b.Address); });

                    // A result code of 0 counts as success; any other code is logged as a notice
                    // and returned as 'MAPI Code: n'.
                    var mapiResult = mapi.SendMailPopup(subject, body);

                    if (mapiResult != 0)
                    {
                        new ExceptionLog($"Notice: MAPI result code is not 0. MAPI result: {mapiResult}. Process: {process.Hashcode} | {process.Identifier}.", dataCollection.Configuration.LogPath, null);
                        result = false;
                        error = "MAPI Code: " + mapiResult;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(process);
                error = ex.Message;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The sender comes from the Smtp settings with control characters removed; Bcc is taken
        /// from smtp.BccReceiver.
        /// </summary>
        public static MimeMessage InitializeMimeMessage(DataCollection dataCollection, Smtp smtp, string subject, string body, bool isHtml, bool bccCurrentUser)
        {
            var message = new MimeMessage();
            message.From.Add(new MailboxAddress(System.Text.Encoding.UTF8, smtp.DisplayName, smtp.MailAddress.RemoveControlCharacters()));

            string additionalReceiver = null;
            // The current user's address is added to Bcc only when requested, non-empty, and not
            // already contained (case-insensitively, as a substring) in BccReceiver.
            if (!string.IsNullOrEmpty(dataCollection.CurrentUser.Email) & bccCurrentUser && !smtp.BccReceiver.Contains(dataCollection.CurrentUser.Email, StringComparison.InvariantCultureIgnoreCase))
            {
                additionalReceiver = dataCollection.CurrentUser.Email;
            }
            // The extra receiver is only appended when BccReceiver itself is non-empty, so an
            // empty BccReceiver leaves the Bcc list empty.
            List<MailboxAddress> bccMailAdresses = SplitReceiverStringToMailAdresses(smtp.BccReceiver, additionalReceiver);

            message.Bcc.AddRange(bccMailAdresses); //Add Bcc


            message.Subject = subject;
            message.Body = new TextPart(isHtml ? "html" : "plain") { Text = body };

            return message;
        }

        private static List<MailboxAddress> SplitReceiverStringToMailAdresses(string receiver, string additionalReceiver = null)
        {
            List<MailboxAddress> list = new List<MailboxAddress>();

            if (!string.IsNullOrEmpty(receiver))
            {
                List<string> receiverArray = receiver.Split(new char[] { ';', ',' }).Where(r => !string.IsNullOrWhiteSpace(r)).ToList();

                if (!string.IsNullOrEmpty(additionalReceiver))
                {
                    receiverArray.Add(additionalReceiver.Trim());
                }

                foreach (string mailAdress in receiverArray)
                {
                    list.Add(new MailboxAddress(System.Text.Encoding.UTF8, string.Empty, mailAdress.Trim().RemoveControlCharacters()));
                }
            }

            return list;
        }

        /// <summary>
        /// Sends an email using MailKit. Providing the necessary <see cref="MimeMessage"/> object with all data.
        /// </summary>
        /// <param name="smtp"></param>
        /// <param name="message"></param>
        /// <returns>Returns an error message of the exception if one has occured. Returns empty string if no error occurs</returns>
        public static async Task<string> SendSmtpMimeMessage(Smtp smtp, MimeMessage message)
        {
            string error = "";

            try
            {
                // With Exchange enabled, the message is not sent as MIME; attachments are
                // converted, and every recipient, including Cc and Bcc, gets a separate plain-text
                // mail.
                if (smtp.UseMicrosoftExchange)
                {
                    MicrosoftMailServiceController mailService = new MicrosoftMailServiceController(smtp.ClientId, smtp.ClientSecretDecrypted, smtp.TenantId);

                    List<Microsoft.Graph.Models.FileAttachment> attachments = new List<Microsoft.Graph.Models.FileAttachment>();
                    foreach (MimeEntity attachment in message.Attachments)
                    {
                        Microsoft.Graph.Models.FileAttachment convertedAttachment = MicrosoftMailServiceController.ConvertMimePartToGraphAttachment(attachment);
                        // Attachments the converter cannot map come back as null and are left out.
                        if (convertedAttachment != null)
                            attachments.Add(convertedAttachment);
                    }

                    var recipients = message.GetRecipients(true);

                    foreach (var recipient in recipients)
                    {
                        // Recipients whose address fails MailAddress parsing are skipped without
                        // an error.
                        if (EmailAddressIsValid(recipient.Address))
                            await mailService.SendMailAsync(smtp.UserAccount, recipient.Address, message.Subject, message.TextBody, attachments);
                    }
                }
                else
                {
                    using (var client = new MailKit.Net.Smtp.SmtpClient())
                    {
                        // SecureSocketOptions.Auto lets MailKit choose SSL or STARTTLS from the
                        // port and server capabilities.
                        client.Connect(smtp.Host, smtp.Port, SecureSocketOptions.Auto);
                        client.Authenticate(smtp.User, smtp.DecryptedPassword);

                        // send email
                        client.Send(message);

                        client.Disconnect(true);
                    }

                    // The message is disposed only on this path, so it cannot be reused after an
                    // SMTP send.
                    message.Dispose();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                // The full exception text, not only the message, becomes the return value; any
                // non-empty string signals failure to the caller.
                error = ex.ToString();
            }

            return error;
        }

        /// <summary>
        /// Validity is decided by whether the System.Net.Mail.MailAddress constructor accepts the
        /// string; null or malformed input returns false.
        /// </summary>
        private static bool EmailAddressIsValid(string email)
        {
            bool mailAddressIsValid = true;

            try
            {
                MailAddress testEmail = new MailAddress(email);
            }
            catch
            {
                mailAddressIsValid = false;
            }

            return mailAddressIsValid;
        }
    }
}
