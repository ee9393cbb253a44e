// Stand-in for OpenPop.NET: the headers of a message, read from MimeKit's MimeMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using MimeKit;

namespace OpenPop.Mime.Header
{
    /// <summary>
    /// Only From, To, Cc, Subject, MessageId and DateSent are carried here. OpenPop's header class
    /// has more, such as Bcc, ReplyTo and the raw Date text.
    /// </summary>
    public class MessageHeader
    {
        internal MessageHeader(MimeMessage message)
        {
            From = message.From.Mailboxes.Select(m => new RfcMailAddress(m)).FirstOrDefault() ?? new RfcMailAddress(null);
            To = message.To.Mailboxes.Select(m => new RfcMailAddress(m)).ToList();
            Cc = message.Cc.Mailboxes.Select(m => new RfcMailAddress(m)).ToList();
            Subject = message.Subject ?? string.Empty;
            MessageId = message.MessageId;
            DateSent = message.Date == DateTimeOffset.MinValue ? DateTime.MinValue : message.Date.UtcDateTime;
        }

        public RfcMailAddress From { get; }

        public List<RfcMailAddress> To { get; }

        public List<RfcMailAddress> Cc { get; }

        public string Subject { get; }

        public string MessageId { get; }

        /// <summary>The Date header in UTC.</summary>
        public DateTime DateSent { get; }
    }

    public class RfcMailAddress
    {
        internal RfcMailAddress(MailboxAddress mailbox)
        {
            DisplayName = mailbox?.Name ?? string.Empty;
            Address = mailbox?.Address ?? string.Empty;
        }

        public string DisplayName { get; }

        public string Address { get; }
    }
}
