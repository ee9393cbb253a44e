// Stand-in for OpenPop.NET: one MIME part with its decoded body bytes, over MimeKit's MimePart.
using System.IO;
using System.Text;
using MimeKit;

namespace OpenPop.Mime
{
    public class MessagePart
    {
        internal MessagePart(MimePart part)
        {
            IsText = part.ContentType.MediaType.Equals("text", System.StringComparison.OrdinalIgnoreCase);
            FileName = string.IsNullOrEmpty(part.FileName) ? "(no name)" : part.FileName;
            string charset = part.ContentType.Charset;
            BodyEncoding = string.IsNullOrEmpty(charset) ? Encoding.ASCII : (part.ContentType.CharsetEncoding ?? Encoding.ASCII);
            using (var stream = new MemoryStream())
            {
                part.Content?.DecodeTo(stream);
                Body = stream.ToArray();
            }
        }

        /// <summary>Body after transfer decoding, still in the part's charset.</summary>
        public byte[] Body { get; }

        public Encoding BodyEncoding { get; }

        public bool IsText { get; }

        public string FileName { get; }

        public string GetBodyAsText()
        {
            return BodyEncoding.GetString(Body);
        }
    }
}
