/*
 * Turns RTF text into a stream of tokens, one per ReadToken call. ParseToken looks at the first
 * character and hands backslash sequences to ParseControl and ParseKeyword and other characters to
 * ParseText. ReadToken then updates Level, FirstTokenInGroup and CurrentToken from the result.
 * PeekTokenType parses one token ahead and keeps it in _peekedToken, which the next ReadToken
 * takes without parsing again, so peeking leaves Level and CurrentToken unchanged. Text has to be
 * supplied through the string constructor or LoadRtfText; before that, ParseToken reports the end
 * of the text.
 */
using System;
using System.IO;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    /// <summary>
    /// Splits RTF code into tokens: group starts and ends, control words (\keywordN), control
    /// symbols (\'hh, \~, ...), ignorable destinations (\*\keyword) and text runs. A ";" is a
    /// token of its own, because it ends font and colour table entries. Level counts the groups
    /// open after the current token.
    /// </summary>
    public class RtfReader : IDisposable
    {
        private TextReader _reader;
        /// <summary>
        /// One token of lookahead filled by PeekTokenType; null when none is waiting.
        /// </summary>
        private RtfToken _peekedToken;
        /// <summary>
        /// Whether the token most recently read was a "{"; it becomes FirstTokenInGroup for the
        /// token read after it.
        /// </summary>
        private bool _lastWasGroupStart;

        public RtfReader()
        {
        }

        public RtfReader(string rtfText)
        {
            LoadRtfText(rtfText);
        }

        public void LoadRtfText(string rtfText)
        {
            // Releases any earlier text and resets all reading state, so one instance can read
            // several texts in turn.
            Close();
            _reader = new StringReader(rtfText ?? string.Empty);
            _peekedToken = null;
            _lastWasGroupStart = false;
            CurrentToken = null;
            FirstTokenInGroup = false;
            Level = 0;
        }

        public RtfToken CurrentToken { get; private set; }

        public int Level { get; private set; }

        /// <summary>
        /// True when the current token directly follows a "{".
        /// </summary>
        public bool FirstTokenInGroup { get; private set; }

        public RtfTokenType TokenType
        {
            get { return CurrentToken == null ? RtfTokenType.Eof : CurrentToken.Type; }
        }

        public string Keyword
        {
            get { return CurrentToken?.Key; }
        }

        public bool HasParameter
        {
            get { return CurrentToken != null && CurrentToken.HasParam; }
        }

        public int Parameter
        {
            get { return CurrentToken == null ? 0 : CurrentToken.Param; }
        }

        /// <summary>
        /// Reads the next token; returns null at the end of the text.
        /// </summary>
        public RtfToken ReadToken()
        {
            // A token already parsed by PeekTokenType is used as it is, so a peek followed by a
            // read yields that same token once.
            RtfToken token = _peekedToken ?? ParseToken();
            _peekedToken = null;

            // Taken from the previous token before _lastWasGroupStart is overwritten; for "{\rtf1"
            // the token \rtf1 gets true.
            FirstTokenInGroup = _lastWasGroupStart;
            _lastWasGroupStart = token.Type == RtfTokenType.GroupStart;
            if (token.Type == RtfTokenType.GroupStart)
                Level++;
            else if (token.Type == RtfTokenType.GroupEnd)
                Level--;

            // At the end CurrentToken becomes null, so TokenType reports Eof, Keyword null and
            // Parameter 0, while Level keeps its last value.
            if (token.Type == RtfTokenType.Eof)
            {
                CurrentToken = null;
                return null;
            }
            CurrentToken = token;
            return token;
        }

        public RtfTokenType PeekTokenType()
        {
            if (_peekedToken == null)
                _peekedToken = ParseToken();
            return _peekedToken.Type;
        }

        /// <summary>
        /// Skips the rest of the current group, nested groups included, and stops before the
        /// group's closing brace, which the next ReadToken returns.
        /// </summary>
        public void ReadToRelevandEndBracket()
        {
            // Counts groups opened while skipping. For "\b x {\i y} }" depth rises to 1 at the
            // inner "{" and returns to 0 at its "}", and the loop stops in front of the last "}",
            // which is only peeked.
            int depth = 0;
            while (true)
            {
                RtfTokenType type = PeekTokenType();
                if (type == RtfTokenType.Eof)
                    return;
                if (type == RtfTokenType.GroupEnd)
                {
                    if (depth == 0)
                        return;
                    depth--;
                }
                else if (type == RtfTokenType.GroupStart)
                {
                    depth++;
                }
                ReadToken();
            }
        }

        private RtfToken ParseToken()
        {
            if (_reader == null)
                return new RtfToken { Type = RtfTokenType.Eof };

            // Line breaks are skipped here, before the first character is dispatched.
            int c = _reader.Read();
            // Line breaks in RTF code carry no meaning.
            while (c == '\r' || c == '\n')
                c = _reader.Read();

            switch (c)
            {
                case -1:
                    return new RtfToken { Type = RtfTokenType.Eof };
                case '{':
                    return new RtfToken { Type = RtfTokenType.GroupStart, Key = "{" };
                case '}':
                    return new RtfToken { Type = RtfTokenType.GroupEnd, Key = "}" };
                case '\\':
                    return ParseControl();
                case ';':
                    return new RtfToken { Type = RtfTokenType.Text, Key = ";" };
                default:
                    return ParseText((char)c);
            }
        }

        private RtfToken ParseControl()
        {
            int c = _reader.Peek();
            if (c == -1)
                return new RtfToken { Type = RtfTokenType.Eof };

            if (IsAsciiLetter(c))
            {
                RtfToken token = ParseKeyword(RtfTokenType.Keyword);
                // \binN is followed by N raw bytes that are no RTF code.
                if (token.Key == "bin" && token.HasParam && token.Param > 0)
                    _reader.Read(new char[token.Param], 0, token.Param);
                return token;
            }

            // Consumes the symbol character that was only peeked above.
            _reader.Read();
            switch (c)
            {
                case '\\':
                case '{':
                case '}':
                    return new RtfToken { Type = RtfTokenType.Text, Key = ((char)c).ToString() };
                case '\r':
                case '\n':
                    // A backslash directly followed by a line break counts as a paragraph break.
                    return new RtfToken { Type = RtfTokenType.Keyword, Key = "par" };
                case '\'':
                    {
                        // Exactly two characters are taken. When they are not hexadecimal,
                        // HasParam stays false, and RtfTextContainer then ignores the token.
                        string hex = new string(new[] { (char)_reader.Read(), (char)_reader.Read() });
                        int value;
                        bool ok = int.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out value);
                        return new RtfToken { Type = RtfTokenType.Control, Key = "'", HasParam = ok, Param = value };
                    }
                case '*':
                    // \*\keyword marks a destination a reader may ignore.
                    if (_reader.Peek() == '\\')
                    {
                        _reader.Read();
                        if (IsAsciiLetter(_reader.Peek()))
                            return ParseKeyword(RtfTokenType.CommentKeyword);
                        // After \*\ something other than a letter follows, so the second backslash
                        // is parsed as an ordinary control.
                        return ParseControl();
                    }
                    return new RtfToken { Type = RtfTokenType.Control, Key = "*" };
                default:
                    return new RtfToken { Type = RtfTokenType.Control, Key = ((char)c).ToString() };
            }
        }

        private RtfToken ParseKeyword(RtfTokenType type)
        {
            StringBuilder name = new StringBuilder();
            while (IsAsciiLetter(_reader.Peek()))
                name.Append((char)_reader.Read());

            RtfToken token = new RtfToken { Type = type, Key = name.ToString() };

            StringBuilder parameter = new StringBuilder();
            // "\fs24 " gives Key "fs" and Param 24, and "\li-360" gives Param -360.
            if (_reader.Peek() == '-')
                parameter.Append((char)_reader.Read());
            while (_reader.Peek() >= '0' && _reader.Peek() <= '9')
                parameter.Append((char)_reader.Read());

            int value;
            // A lone "-" or digits beyond the int range give no parameter, although those
            // characters are still consumed.
            if (parameter.Length > 0 && int.TryParse(parameter.ToString(), out value))
            {
                token.HasParam = true;
                token.Param = value;
            }

            // A single space ends the control word and belongs to it.
            if (_reader.Peek() == ' ')
                _reader.Read();

            return token;
        }

        private RtfToken ParseText(char first)
        {
            StringBuilder text = new StringBuilder();
            text.Append(first);
            while (true)
            {
                int c = _reader.Peek();
                // These characters end the run, so a ";" in plain text always becomes a token of
                // its own.
                if (c == -1 || c == '\\' || c == '{' || c == '}' || c == ';')
                    break;
                _reader.Read();
                // Line breaks inside a run are dropped instead of ending it, so text spread over
                // several source lines comes back as one token.
                if (c != '\r' && c != '\n')
                    text.Append((char)c);
            }
            return new RtfToken { Type = RtfTokenType.Text, Key = text.ToString() };
        }

        private static bool IsAsciiLetter(int c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
        }

        public void Close()
        {
            if (_reader != null)
            {
                _reader.Dispose();
                _reader = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
