/*
 * Builds a case-insensitive regex from a pattern in which % matches any run of characters and _
 * matches one character; the result matches anywhere in the input. Leading and trailing % and _
 * are stripped before the pattern is wrapped in ^.* and .*$, so "ab_" matches any text containing
 * "ab".
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Regular expression built from a pattern with the wildcards % and _, used in query strings
    /// </summary>
    public class Wildcard : Regex
    {
        public Wildcard(string pattern)
            : base(WildcardToRegex(pattern), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant)
        {
        }
        public Wildcard(string pattern, RegexOptions options)
            : base(WildcardToRegex(pattern), options)
        {
        }

        /// <summary>
        /// Null input is treated as an empty string.
        /// </summary>
        public bool IsMatch(string input)
        {
            if (input == null)
            {
                input = string.Empty;
            }
            return base.IsMatch(input);
        }

        public bool IsMatch(string input, int startat)
        {
            if (input == null)
            {
                input = string.Empty;
            }
            return base.IsMatch(input, startat);
        }

		/// <summary>
		/// Returns true at the first matching string; a null array or no match gives false.
		/// </summary>
		public bool MatchAny(params string[] stringsToMatch)
		{
			if (stringsToMatch != null)
			{
				foreach (string stringToMatch in stringsToMatch)
				{
					var match = IsMatch(stringToMatch);
					if (match)
					{
						return match;
					}
				}
			}

			return false;
		}
		
        private static String WildcardToRegex(String pattern)
        {
            // Regex.Escape leaves % and _ unchanged, so they can be replaced afterwards, e.g.
            // "a%b" becomes "^.*a.*b.*$".
            string patternWithoutOutsideWildCards = pattern.Trim(new char[] { '%', '_' });

            return "^.*" + Regex.Escape(patternWithoutOutsideWildCards).
                Replace("%", ".*").
                Replace("_", ".")
                + ".*$";
        }
    }
}
