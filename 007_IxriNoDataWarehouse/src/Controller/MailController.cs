/*
 * Imports mail for each configured account into the shared DataCollection and turns every message
 * into a stored Mail, plus a Document record for each attachment. Mail is read either through
 * MicrosoftMailServiceController or over POP3 with the OpenPop library. RefreshAll walks the
 * accounts of DataCollection.CurrentInstance and calls FetchMails for each one. FetchMails hands
 * every message to StoreMailPoppedEventArgsAsJtMail, then stamps the account's LastImport and
 * saves the account through StoringProcessor. A message is not stored again when
 * DataCollection.CurrentInstance.Mails already holds a mail with the same received time and
 * sender. FetchMails logs failures per message and per account instead of throwing them.
 */
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using OpenPop.Mime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;


namespace IxriNo.DataWarehouse.Controller
{
    public class MailController
    {
        /// <summary>
        /// Only CanRefresh and Dispose use this client; FetchMails opens its own POP3 client per
        /// account inside a using block.
        /// </summary>
        private OpenPop.Pop3.Pop3Client pop3Client = new OpenPop.Pop3.Pop3Client();

        /// <summary>
        /// Set to true after FetchMails stores any message; nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool NewMailsReceived { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string propertyName)
        {
            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }




        private ICommand refreshCommand;
        /// <summary>
        /// Created on first read and then cached. DelegateCommand hooks CanExecuteChanged to
        /// CommandManager.RequerySuggested, so WPF re-evaluates CanRefresh on its own requery
        /// cycle.
        /// </summary>
        public ICommand RefreshCommand => refreshCommand ?? (refreshCommand = new DelegateCommand(RefreshAll, CanRefresh));




        public bool CanRefresh()
        {
            // Refresh is enabled only while the pop3Client field reports no open connection.
            return !pop3Client.Connected;
        }

        public void RefreshAll()
        {
            // FetchMails is async void, so an account on the UseMicrosoftExchange path returns
            // here at its first await and may still be running when this loop moves on. Exceptions
            // from these calls cannot reach the caller.
            foreach (var account in DataCollection.CurrentInstance.MailAccounts)
                FetchMails(account);
        }

        /// <summary>
        /// The UseMicrosoftExchange branch requests messages with the account's LastImport; other
        /// accounts are read over POP3 one message at a time. LastImport moves only after the
        /// chosen branch ends without an exception escaping it. A failed connect or authenticate
        /// therefore leaves LastImport unchanged.
        /// </summary>
        public async void FetchMails(MailAccount account)
        {
            try
            {
                if (account.UseMicrosoftExchange)
                {
                    string clientId = account.ClientId;
                    string clientSecret = account.ClientSecretDecrypted;
                    string tenant = account.TenantId;
                    string userEmail = account.UserAccount;

                    var controller = new MicrosoftMailServiceController(
                        clientId,
                        clientSecret,
                        tenant);

                    var mails = await controller.ReadLatestMailsAsPopMessagesAsync(userEmail, account.LastImport);

                    foreach (var message in mails)
                    {
                        // A failure on one message is logged and the loop goes on with the next
                        // message.
                        try
                        {
                            MailController.StoreMailPoppedEventArgsAsJtMail(account, message);
                            NewMailsReceived = true;
                        }
                        catch (Exception ex)
                        {
                            ex.Log();
                        }
                    }
                }
                else
                {
                    using (OpenPop.Pop3.Pop3Client client = new OpenPop.Pop3.Pop3Client())
                    {
                        client.Connect(account.Host, account.Port, account.EnableSsl);
                        client.Authenticate(account.Username, account.DecryptedPassword);

                        DateTime? lastImportMinus = account.LastImport ?? new DateTime(2025, 1, 1);
                        // The value is truncated to whole seconds and moved back five minutes, for
                        // example 10:30:45.7 becomes 10:25:45.
                        lastImportMinus = new DateTime(lastImportMinus.Value.Year, lastImportMinus.Value.Month, lastImportMinus.Value.Day, lastImportMinus.Value.Hour, lastImportMinus.Value.Minute, lastImportMinus.Value.Second).AddMinutes(-5);

                        int count = client.GetMessageCount();

                        // POP3 message numbers start at 1, so the loop runs from 1 to count
                        // inclusive.
                        for (int i = 1; i <= count; i++)
                        {
                            try
                            {
                                Message message = client.GetMessage(i);

                                MailController.StoreMailPoppedEventArgsAsJtMail(account, message);
                                NewMailsReceived = true;

                                // Deletion is reached only after the message was stored without an
                                // exception, so a message that failed to store stays on the
                                // server.
                                if (account.DeleteMail)
                                    client.DeleteMessage(i);
                            }
                            catch (Exception ex)
                            {
                                ex.Log();
                            }
                        }
                    }
                }

                // LastImport takes the server time for the current client instead of the local
                // clock.
                var serverTime = SynchronizingLogDataAccessObject.GetServerTime(DataCollection.CurrentInstance.Client);
                account.LastImport = serverTime;
                account.HasChanged = true;
                StoringProcessor.HandleStorable(account);
            }
            catch (Exception ex)
            {
                ex.Log(account);
            }
        }

        /// <summary>
        /// Builds and stores a Mail from an OpenPop message unless a mail with the same received
        /// time and sender is already in memory. A send time that is not of UTC kind is relabelled
        /// as UTC and then converted to local time. The duplicate check accepts either that local
        /// value or the raw header value.
        /// </summary>
        public static void StoreMailPoppedEventArgsAsJtMail(MailAccount mailAccount, Message message)
        {
            string messageDisplaynameAndAddress = MailController.GetDisplaynameAndAdress(message.Headers.From.DisplayName, message.Headers.From.Address);
            DateTime dateSent = message.Headers.DateSent;

            if (dateSent.Kind != DateTimeKind.Utc)
                dateSent = DateTime.SpecifyKind(dateSent, DateTimeKind.Utc);

            var localDate = dateSent.ToLocalTime();

            var jtMail = DataCollection.CurrentInstance.Mails.Where(m => m.DateReceived == localDate || m.DateReceived == message.Headers.DateSent).ToList();
            var jtMailFrom = jtMail.Where(m => m.From == messageDisplaynameAndAddress).ToList();

            if (!jtMailFrom.Any())
            {
                Mail storableMail = new Mail();
                storableMail.IsLoaded = true;
                storableMail.IsRead = false;
                storableMail.MailAccount = mailAccount;
                // Uidl is filled from the Message-ID header, not from a POP3 UIDL.
                storableMail.Uidl = message.Headers.MessageId;  // Aus der Mail
                storableMail.DateReceived = localDate;  // Aus der Mail
                string subject = MailController.CleanUpEmojis(message.Headers.Subject);
                storableMail.Subject = subject?.Trim();   // Variante zum Entfernen von umschließenden Spaces; Aus der Mail
                storableMail.From = messageDisplaynameAndAddress;
                // Each recipient is formatted by GetDisplaynameAndAdress, and the results are
                // joined with a comma and a space.
                storableMail.To = string.Join(", ", message.Headers.To.Select(t => MailController.GetDisplaynameAndAdress(t.DisplayName, t.Address)));
                storableMail.Cc = string.Join(", ", message.Headers.Cc.Select(t => MailController.GetDisplaynameAndAdress(t.DisplayName, t.Address)));

                string htmlText = null;
                string plainText = null;

                MessagePart htmlVersion = message.FindFirstHtmlVersion();
                if (htmlVersion != null && htmlVersion.IsText)
                {
                    Encoding encoding;
                    try
                    {
                        // A missing encoding uses "utf-8", and a charset name that
                        // Encoding.GetEncoding rejects falls back to UTF-8.
                        encoding = Encoding.GetEncoding(htmlVersion.BodyEncoding?.BodyName ?? "utf-8");
                    }
                    catch
                    {
                        encoding = Encoding.UTF8;
                    }

                    using (var stream = new MemoryStream(htmlVersion.Body))
                    using (var reader = new StreamReader(stream, encoding))
                    {
                        // HTML entities are stored as they arrive.
                        htmlText = reader.ReadToEnd();
                    }
                }

                MessagePart plainTextVersion = message.FindFirstPlainTextVersion();
                if (plainTextVersion != null && plainTextVersion.IsText)
                {
                    Encoding encoding;
                    // The plain-text part is decoded like the HTML part, with its declared charset
                    // or "utf-8" when none is given.
                    encoding = Encoding.GetEncoding(plainTextVersion.BodyEncoding?.BodyName ?? "utf-8");

                    using (var stream = new MemoryStream(plainTextVersion.Body))
                    using (var reader = new StreamReader(stream, encoding))
                    {
                        plainText = reader.ReadToEnd();
                    }
                }

                // Decoded HTML is kept as HTML only when LooksLikeHtml finds a tag marker. Emojis
                // are stripped only on this path, not from bodies stored by the fallback below.
                if (htmlText != null && LooksLikeHtml(htmlText))
                {
                    // HTML is available
                    string cleanedHtmlText = CleanUpEmojis(htmlText);
                    storableMail.Body = cleanedHtmlText.Trim();  // HTML for preview; From the email
                    storableMail.IsHtml = true;
                }

                // Fallback when no HTML body was accepted: plain text is preferred, otherwise the
                // raw HTML text is stored with IsHtml false. If both are empty, Body stays unset.
                if (String.IsNullOrEmpty(storableMail.Body))
                {
                    if (!string.IsNullOrEmpty(htmlText) || !string.IsNullOrEmpty(plainText))
                    {
                        if (!string.IsNullOrEmpty(plainText))
                        {
                            storableMail.Body = plainText;
                        }
                        else if (!string.IsNullOrEmpty(htmlText))
                        {
                            storableMail.Body = htmlText;
                        }

                        storableMail.IsHtml = false;
                    }
                }

                // Attachments are stored before the mail itself and point to it only through
                // OwnerHashcode, which is read from the mail at this point.
                foreach (MessagePart attachment in message.FindAllAttachments())
                {
                    MailController.CreateMailAttachment(storableMail, attachment, attachment.FileName);
                }

                // The mail is persisted and then added to the in-memory Mails list, which the
                // duplicate check above searches on later calls.
                StoringProcessor.HandleStorable(storableMail);
                DataCollection.CurrentInstance.Mails.Add(storableMail);
            }
        }

        /// <summary>
        /// Removes every UTF-16 surrogate pair, that is every character outside the Basic
        /// Multilingual Plane. This covers most emojis and also other supplementary characters;
        /// null or empty input is returned unchanged.
        /// </summary>
        private static string CleanUpEmojis(string input)
        {
            if (string.IsNullOrEmpty(input))
                return input;

            // Regex für Surrogatpaare (UTF-16 Emojis)
            return Regex.Replace(input, @"[\uD800-\uDBFF][\uDC00-\uDFFF]", "");
        }

        private static bool LooksLikeHtml(string content)
        {
            bool result = false;

            if (!string.IsNullOrWhiteSpace(content))
            {
                // A case-insensitive substring test for "<html", "<body", "<p" or "<br". "<p" also
                // matches tags such as "<pre".
                result = content.Contains("<html", StringComparison.OrdinalIgnoreCase) ||
                       content.Contains("<body", StringComparison.OrdinalIgnoreCase) ||
                       content.Contains("<p", StringComparison.OrdinalIgnoreCase) ||
                       content.Contains("<br", StringComparison.OrdinalIgnoreCase);
            }

            return result;
        }

        /// <summary>
        /// Wraps the part's raw bytes as a Blob Document owned by the mail. Filesize is the byte
        /// length of File, so a 2048-byte body gives 2048.
        /// </summary>
        private static void CreateMailAttachment(Mail mail, MessagePart part, string filename)
        {
            Document documentAttachment = new Document()
            {
                IsLoaded = true,
                DocumentType = DocumentType.Blob,
                OwnerType = OwnerType.Mail,
                OwnerHashcode = mail.Hashcode,
                Filename = filename,
                File = part.Body    // aus Mail
            };
            documentAttachment.Filesize = documentAttachment.File.Length;

            StoringProcessor.HandleStorable(documentAttachment);
        }

        private static string GetDisplaynameAndAdress(string displayName, string email)
        {
            // An empty display name is dropped, so ("Sales", "x") gives "Sales <x>" and (null,
            // "x") gives "<x>". The address part is never empty because it always contains the
            // brackets.
            return string.Join(" ", new List<string>() { displayName, string.Format("<{0}>", email) }.Where(s => !string.IsNullOrEmpty(s)));
        }

        public void Dispose()
        {
            // Disposes only the pop3Client field; the clients created in FetchMails are disposed
            // by their own using blocks.
            pop3Client.Dispose();
        }
    }
}
