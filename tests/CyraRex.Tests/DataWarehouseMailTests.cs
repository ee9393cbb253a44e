/*
 * Tests mail in both directions against the shared test database. Fetching goes through
 * MailController against a local POP3 listener, then checks the stored mails, their attachments
 * and what is left in the server mailbox. Sending goes through SendMailController to the SMTP stub
 * held by StmLogin, then checks the receiver, the attachment and the blind copy. The tests also
 * cover a refused login. Account and SmtpAccount store their accounts before use and add them to
 * the DataCollection, where the controllers look for them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using MimeKit;
using Xunit;

namespace CyraRex.Tests
{
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseMailTests : IDisposable
    {
        private readonly DataWarehouseFixture _fixture;
        private readonly StmLogin _login;

        public DataWarehouseMailTests(DataWarehouseFixture fixture)
        {
            _fixture = fixture;
            // xUnit creates one instance per test, so each test gets its own StmLogin, which
            // Dispose releases.
            _login = new StmLogin(fixture);
        }

        public void Dispose() => _login.Dispose();

        /// <summary>
        /// Eight hex characters of a new Guid keep names and subjects distinct across tests that
        /// share the database, so Single and COUNT match only this test's rows.
        /// </summary>
        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>A mail account as the mail account dialog stores it (password encrypted), pointing at the POP3 listener.</summary>
        private MailAccount Account(Pop3Listener server, bool deleteMail)
        {
            // The password is stored encrypted, as the dialog stores it. DeleteMail decides
            // whether a fetch empties the listener's mailbox, as the pop3.Count checks show.
            var account = new MailAccount { Name = Unique("Inbox "), Host = server.Host, Port = server.Port, Username = server.User, Password = Encrypter.EncryptString(server.Password), DeleteMail = deleteMail, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(account));
            _fixture.DataCollection.MailAccounts.Add(account);
            return account;
        }

        private static MimeMessage Incoming(string subject, MimeEntity body, DateTimeOffset sent)
        {
            var message = new MimeMessage { Subject = subject, Body = body, Date = sent };
            message.From.Add(new MailboxAddress("Greta Gast", "greta@kunde.test"));
            message.To.Add(new MailboxAddress("Office", "office@cyrarex.test"));
            // The Cc mailbox has an empty display name, so the stored Cc holds only the bracketed
            // address.
            message.Cc.Add(new MailboxAddress("", "lager@cyrarex.test"));
            return message;
        }

        [Fact]
        public void FetchingAnAccountStoresItsMailsWithAttachmentsAndEmptiesTheServerMailbox()
        {
            using var pop3 = new Pop3Listener("office", "pop-secret");
            var sent = new DateTimeOffset(2026, 3, 2, 9, 15, 0, TimeSpan.Zero);
            var withAttachment = new BodyBuilder { HtmlBody = "<html><body><p>Angebot bitte &amp; Termin</p></body></html>" };
            // Five bytes, so the stored document's Filesize must come out as 5.
            withAttachment.Attachments.Add("plan.pdf", new byte[] { 1, 2, 3, 4, 5 }, new ContentType("application", "pdf"));
            var subject = Unique("Anfrage ");
            pop3.Deliver(Incoming(subject, withAttachment.ToMessageBody(), sent));
            // The second message has a plain text body, which checks that IsHtml is false for it.
            pop3.Deliver(Incoming(subject + " (2)", new TextPart("plain") { Text = "Nur Text" }, sent.AddMinutes(1)));
            var account = Account(pop3, deleteMail: true);

            new MailController().FetchMails(account);

            var html = _fixture.DataCollection.Mails.Single(m => m.Subject == subject);
            Assert.Equal("Greta Gast <greta@kunde.test>", html.From);
            Assert.Equal("Office <office@cyrarex.test>", html.To);
            Assert.Equal("<lager@cyrarex.test>", html.Cc);
            Assert.True(html.IsHtml);
            Assert.Contains("Angebot bitte &amp; Termin", html.Body);
            // The sent time has a zero offset, and the stored DateReceived equals its local-time
            // form.
            Assert.Equal(sent.LocalDateTime, html.DateReceived);
            var plain = _fixture.DataCollection.Mails.Single(m => m.Subject == subject + " (2)");
            Assert.False(plain.IsHtml);
            Assert.Equal("Nur Text", plain.Body.Trim());

            // Filtering on both hashcodes checks that the stored mail row is linked to its
            // account.
            Assert.Equal(1L, Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM mails WHERE Hashcode = '{html.Hashcode}' AND MailAccountHashcode = '{account.Hashcode}'")));
            Assert.Equal("plan.pdf", _fixture.Scalar($"SELECT Filename FROM documents WHERE OwnerHashcode = '{html.Hashcode}'"));
            Assert.Equal(5L, Convert.ToInt64(_fixture.Scalar($"SELECT Filesize FROM documents WHERE OwnerHashcode = '{html.Hashcode}'")));
            // With deleteMail true, the fetch leaves nothing on the server.
            Assert.Equal(0, pop3.Count);
            Assert.NotNull(_fixture.Scalar($"SELECT LastImport FROM mailaccounts WHERE Hashcode = '{account.Hashcode}'") as DateTime?);
        }

        [Fact]
        public void MailAlreadyImportedIsNotStoredAgainAndStaysOnTheServerWhenNotToBeDeleted()
        {
            using var pop3 = new Pop3Listener("office", "pop-secret");
            var subject = Unique("Rückfrage ");
            pop3.Deliver(Incoming(subject, new TextPart("plain") { Text = "Wann kommt das Zelt?" }, new DateTimeOffset(2026, 3, 3, 8, 0, 0, TimeSpan.Zero)));
            var account = Account(pop3, deleteMail: false);

            new MailController().FetchMails(account);
            // The second fetch finds the same message again and must recognise it as already
            // imported.
            new MailController().FetchMails(account);

            Assert.Single(_fixture.DataCollection.Mails.Where(m => m.Subject == subject));
            Assert.Equal(1L, Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM mails WHERE Subject = '{subject}'")));
            // With deleteMail false, the message stays on the server after both fetches.
            Assert.Equal(1, pop3.Count);
        }

        [Fact]
        public void PeriodicMailCheckFetchesTheMailsOfEveryAccount()
        {
            using var pop3 = new Pop3Listener("office", "pop-secret");
            var subject = Unique("Termin ");
            pop3.Deliver(Incoming(subject, new TextPart("plain") { Text = "Passt Dienstag?" }, new DateTimeOffset(2026, 3, 4, 10, 0, 0, TimeSpan.Zero)));
            Account(pop3, deleteMail: true);
            var mailController = new MailController();

            // ReminderUIController.RefreshMails.
            mailController.RefreshCommand.Execute(null);

            Assert.True(mailController.NewMailsReceived);
            Assert.Single(_fixture.DataCollection.Mails.Where(m => m.Subject == subject));
        }

        private Smtp SmtpAccount(string password, string bcc)
        {
            // Host, port and user come from the SMTP stub, while the password is a parameter so
            // the refusal test can pass a wrong one. BccReceiver is the blind-copy address.
            var smtp = new Smtp { Name = Unique("Office "), Host = StmLogin.Smtp.Host, Port = StmLogin.Smtp.Port, User = StmLogin.Smtp.User, Password = Encrypter.EncryptString(password), MailAddress = "office@cyrarex.test", DisplayName = "CyraRex Office", BccReceiver = bcc, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(smtp));
            _fixture.DataCollection.Smtps.Add(smtp);
            return smtp;
        }

        /// <summary>
        /// The process is never stored: the sender only needs the identifier and the person copy's
        /// email, and that email comes back as the receiver.
        /// </summary>
        private static Process InvoiceFor(string email) => new Process { Identifier = Unique("RE-"), Person = new ProcessPersonCopy { Email = email }, IsLoaded = true };

        [Fact]
        public void ProcessIsMailedToItsCustomerWithItsDocumentsAndTheAccountsBcc()
        {
            var customer = Unique("kunde") + "@kunde.test";
            var archive = Unique("archiv") + "@cyrarex.test";
            var invoice = InvoiceFor(customer);
            // The file is named after the identifier, so the attachment's file name can be checked
            // against it.
            var pdf = Path.Combine(Path.GetTempPath(), invoice.Identifier + ".pdf");
            File.WriteAllBytes(pdf, new byte[] { 37, 80, 68, 70 });
            try
            {
                // The null entry in the list adds no attachment; exactly one arrives. error is the
                // assertion message if the send fails.
                Assert.True(SendMailController.SendDirectProcessMail(_fixture.DataCollection, invoice, new List<string> { pdf, null }, SmtpAccount(StmLogin.Smtp.Password, archive), null, out var error, out var receiver), error);
                Assert.Equal(customer, receiver);
            }
            finally
            {
                // The send has already returned, so deleting the file here does not affect the
                // mail the stub received.
                File.Delete(pdf);
            }

            var mail = StmLogin.Smtp.WaitFor(customer);
            Assert.Equal(invoice.Identifier, mail.Subject);
            Assert.Equal("CyraRex Office", mail.From.Mailboxes.Single().Name);
            var attachment = mail.Attachments.OfType<MimePart>().Single();
            Assert.Equal(invoice.Identifier + ".pdf", attachment.FileName);
            Assert.Equal("application/pdf", attachment.ContentType.MimeType);
            // Assert.Same shows the blind-copy address received the same message object as the
            // customer.
            Assert.Same(mail, StmLogin.Smtp.WaitFor(archive));
        }

        [Fact]
        public void MailingAProcessReportsTheServersRefusal()
        {
            var customer = Unique("kunde") + "@kunde.test";
            var pdf = Path.GetTempFileName();
            try
            {
                // The wrong password makes the server refuse the login. The call returns false and
                // reports the reason in error.
                Assert.False(SendMailController.SendDirectProcessMail(_fixture.DataCollection, InvoiceFor(customer), new List<string> { pdf }, SmtpAccount("wrong password", string.Empty), null, out var error, out _));
                Assert.Contains("Authentication", error);
            }
            finally
            {
                File.Delete(pdf);
            }
            // The refused send delivers nothing to the customer.
            Assert.Empty(StmLogin.Smtp.To(customer));
        }
    }
}
