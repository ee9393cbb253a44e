// Stand-in for OpenPop.NET: a parsed mail message, handing on to MimeKit's MimeMessage.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using OpenPop.Mime.Header;

namespace OpenPop.Mime
{
    public class Message
    {
        private readonly MimeMessage _message;

        /// <summary>Parses a message from its raw RFC 822 bytes.</summary>
        public Message(byte[] rawMessageContent) : this(MimeMessage.Load(new MemoryStream(rawMessageContent)))
        {
        }

        public Message(MimeMessage message)
        {
            _message = message;
            Headers = new MessageHeader(message);
        }

        public MessageHeader Headers { get; }

        public MessagePart FindFirstHtmlVersion()
        {
            return FindFirstText("html");
        }

        public MessagePart FindFirstPlainTextVersion()
        {
            return FindFirstText("plain");
        }

        /// <summary>
        /// Parts marked as attachment, and non-text parts of the body that carry a file name.
        /// </summary>
        public List<MessagePart> FindAllAttachments()
        {
            return _message.BodyParts.OfType<MimePart>()
                .Where(p => p.IsAttachment || (!(p is TextPart) && !string.IsNullOrEmpty(p.FileName)))
                .Select(p => new MessagePart(p))
                .ToList();
        }

        public void Save(FileInfo messageFile)
        {
            _message.WriteTo(messageFile.FullName);
        }

        private MessagePart FindFirstText(string subtype)
        {
            var part = _message.BodyParts.OfType<TextPart>().FirstOrDefault(p => !p.IsAttachment && p.ContentType.IsMimeType("text", subtype));
            return part == null ? null : new MessagePart(part);
        }
    }
}
