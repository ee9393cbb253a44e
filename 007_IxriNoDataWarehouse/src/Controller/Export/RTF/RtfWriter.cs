using System.Text;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    /// <summary>
    /// Collects RTF code in memory. Keywords, groups and raw code are written as given; text is
    /// escaped so braces, backslashes and non-ASCII characters survive.
    /// </summary>
    public class RtfWriter
    {
        private readonly StringBuilder _content = new StringBuilder();

        /// <summary>
        /// True right after a control word, whose name would run into following letters, digits,
        /// hyphens or spaces unless a delimiter space is written first.
        /// </summary>
        private bool _afterKeyword;

        public void WriteStartGroup()
        {
            _content.Append('{');
            _afterKeyword = false;
        }

        public void WriteEndGroup()
        {
            _content.Append('}');
            _afterKeyword = false;
        }

        /// <summary>
        /// Writes \keyword; with ext set it is written as an ignorable destination, \*\keyword.
        /// </summary>
        public void WriteKeyword(string keyword, bool ext)
        {
            if (ext)
                _content.Append(@"\*");
            _content.Append('\\').Append(keyword);
            _afterKeyword = true;
        }

        public void WriteRaw(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
                return;
            _content.Append(rtf);
            _afterKeyword = false;
        }

        public void WriteText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            if (_afterKeyword && (char.IsLetterOrDigit(text[0]) || char.IsWhiteSpace(text[0]) || text[0] == '-'))
                _content.Append(' ');
            _afterKeyword = false;

            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\':
                    case '{':
                    case '}':
                        _content.Append('\\').Append(c);
                        break;
                    case '\r':
                        break;
                    case '\n':
                        _content.Append(@"\line ");
                        break;
                    case '\t':
                        _content.Append(@"\tab ");
                        break;
                    default:
                        if (c > 127)
                            // \uN takes a signed 16-bit value; the '?' is the fallback for readers
                            // without Unicode support (\uc1).
                            _content.Append(@"\u").Append((short)c).Append('?');
                        else
                            _content.Append(c);
                        break;
                }
            }
        }

        public string GetRtfContent()
        {
            return _content.ToString();
        }

        public override string ToString()
        {
            return GetRtfContent();
        }
    }
}
