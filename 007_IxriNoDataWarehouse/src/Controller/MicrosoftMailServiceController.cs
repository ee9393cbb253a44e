using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Users.Item.SendMail;
using Microsoft.Identity.Client;
using MimeKit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Sends and reads the mail of a Microsoft 365 mailbox through Graph, authenticated as the
    /// registered application (client id, secret and tenant), like MicrosoftCalendarServiceController.
    /// </summary>
    public class MicrosoftMailServiceController
    {
        private readonly GraphServiceClient _graphClient;

        public MicrosoftMailServiceController(string clientId, string clientSecret, string tenantId)
        {
            string[] scopes = new string[] { "https://graph.microsoft.com/.default" };

            var app = ConfidentialClientApplicationBuilder
                .Create(clientId)
                .WithClientSecret(clientSecret)
                .WithAuthority(new Uri("https://login.microsoftonline.com/" + tenantId + "/v2.0"), true)
                .Build();

            // The token is fetched once, here; it serves every request of this instance.
            var authResult = app
                .AcquireTokenForClient(scopes)
                .ExecuteAsync()
                .Result;

            var httpClient = GraphClientFactory.Create();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authResult.AccessToken);
            _graphClient = new GraphServiceClient(httpClient);
        }

        /// <summary>
        /// Sends a plain text mail from the mailbox of userAccount to one recipient; it is kept in
        /// the sent items.
        /// </summary>
        public async Task SendMailAsync(string userAccount, string recipient, string subject, string body, List<FileAttachment> attachments)
        {
            var message = new Message()
            {
                Subject = subject,
                Body = new ItemBody() { ContentType = BodyType.Text, Content = body },
                ToRecipients = new List<Recipient>() { new Recipient() { EmailAddress = new EmailAddress() { Address = recipient } } },
                Attachments = (attachments ?? new List<FileAttachment>()).Cast<Attachment>().ToList()
            };

            await _graphClient.Users[userAccount].SendMail.PostAsync(new SendMailPostRequestBody()
            {
                Message = message,
                SaveToSentItems = true
            });
        }

        /// <summary>
        /// Reads one message of the mailbox, so a missing permission or a wrong account shows as an
        /// exception.
        /// </summary>
        public async Task TestMailRead(string userAccount)
        {
            await _graphClient.Users[userAccount].Messages.GetAsync(request =>
            {
                request.QueryParameters.Top = 1;
                request.QueryParameters.Select = new[] { "id" };
            });
        }

        /// <summary>
        /// The messages of the inbox received since lastImport (all without it), oldest first, as
        /// POP messages built from their MIME content.
        /// </summary>
        public async Task<List<OpenPop.Mime.Message>> ReadLatestMailsAsPopMessagesAsync(string userAccount, DateTime? lastImport)
        {
            var result = new List<OpenPop.Mime.Message>();
            var page = await _graphClient.Users[userAccount].MailFolders["inbox"].Messages.GetAsync(request =>
            {
                if (lastImport.HasValue)
                {
                    request.QueryParameters.Filter = "receivedDateTime ge " + lastImport.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
                }
                request.QueryParameters.Orderby = new[] { "receivedDateTime asc" };
                request.QueryParameters.Select = new[] { "id" };
                request.QueryParameters.Top = 100;
            });

            while (page?.Value != null)
            {
                foreach (var message in page.Value)
                {
                    using (var content = await _graphClient.Users[userAccount].Messages[message.Id].Content.GetAsync())
                    using (var memory = new MemoryStream())
                    {
                        await content.CopyToAsync(memory);
                        result.Add(new OpenPop.Mime.Message(memory.ToArray()));
                    }
                }

                if (string.IsNullOrEmpty(page.OdataNextLink))
                {
                    break;
                }
                page = await _graphClient.Users[userAccount].MailFolders["inbox"].Messages.WithUrl(page.OdataNextLink).GetAsync();
            }

            return result;
        }

        /// <summary>
        /// A MIME part with content as a Graph file attachment; null for entities without content
        /// (e.g. multiparts).
        /// </summary>
        public static FileAttachment ConvertMimePartToGraphAttachment(MimeEntity attachment)
        {
            if (!(attachment is MimePart part) || part.Content == null)
            {
                return null;
            }

            using (var memory = new MemoryStream())
            {
                part.Content.DecodeTo(memory);
                return new FileAttachment()
                {
                    OdataType = "#microsoft.graph.fileAttachment",
                    Name = part.FileName ?? "attachment",
                    ContentType = part.ContentType?.MimeType,
                    ContentBytes = memory.ToArray()
                };
            }
        }
    }
}
