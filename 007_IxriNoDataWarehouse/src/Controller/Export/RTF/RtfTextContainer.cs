using System.Text;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    /// <summary>
    /// Collects the plain text of a run of tokens: text tokens, \'hh characters (code page 1252)
    /// and \uN characters with their one-character fallback skipped.
    /// </summary>
    public class RtfTextContainer
    {
        private static readonly Encoding Ansi = CodePagesEncoding();

        private readonly StringBuilder _text = new StringBuilder();

        private int _skipChars;

        public string Text
        {
            get { return _text.ToString(); }
        }

        /// <summary>
        /// Returns false for tokens that carry no text, such as formatting keywords and groups.
        /// </summary>
        public bool Accept(RtfToken token)
        {
            if (token == null)
                return false;

            if (token.Type == RtfTokenType.Text)
            {
                string text = token.Key ?? string.Empty;
                if (_skipChars > 0)
                {
                    int skip = System.Math.Min(_skipChars, text.Length);
                    text = text.Substring(skip);
                    _skipChars -= skip;
                }
                _text.Append(text);
                return true;
            }

            if (token.Type == RtfTokenType.Control && token.Key == "'" && token.HasParam)
            {
                if (_skipChars > 0)
                    _skipChars--;
                else
                    _text.Append(Ansi.GetString(new[] { (byte)token.Param }));
                return true;
            }

            if (token.Type == RtfTokenType.Keyword && token.Key == "u" && token.HasParam)
            {
                _text.Append((char)(short)token.Param);
                _skipChars = 1;
                return true;
            }

            return false;
        }

        private static Encoding CodePagesEncoding()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(1252);
        }
    }
}
