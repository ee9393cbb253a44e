/*
 * Replaces several search strings in one left-to-right pass over a text. Each TextReplacement
 * stores its next match position in Index, which Replace fills and GetFirstReplacement reads, so
 * that field is shared scratch state of the current run. At every step the earliest match wins,
 * the longest search string breaks a tie, and text already emitted is never searched again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Models
{
    [DebuggerDisplay("{Search}: {Replace}")]
    public class TextReplacement
    {
        /// <summary>
        /// Wert der gesucht werden soll
        /// </summary>
        public string Search { get; private set; }

        /// <summary>
        /// String mit dem der gefundene Wert ersetzt werden soll
        /// </summary>
        public string Replace { get; private set; }

        /// <summary>
        /// Lamda-Ausdruck, der als Ersatzstring verwendet werden soll
        /// </summary>
        public Func<string> ReplaceLambda { get; private set; }

        /// <summary>
        /// Eigener Erstzungsindex f?r den StringBuilder
        /// </summary>
        public int Index { get; set; }

        public TextReplacement(string search, string replace)
        {
            this.Search = search;
            this.Replace = replace;
        }

        /// <summary>
        /// Only the lambda is set, so Replace stays null and the lambda is called for every match,
        /// giving it a chance to return a different string each time.
        /// </summary>
        public TextReplacement(string search, Func<string> replaceLambda)
        {
            this.Search = search;
            this.ReplaceLambda = replaceLambda;
        }
    }

    public class TextReplacementList : List<TextReplacement>
    {
        /// <summary>
        /// Fügt der Ersetzungsliste einen internen Ersetzungsstring hinzu.
        /// </summary>
        public void Add(string text, string replacement)
        {
            // A null search string is skipped, so Replace never calls IndexOf with null.
            if (text != null)
            {
                this.Add(new TextReplacement(text, replacement));
            }            
        }

        /// <summary>
        /// Fügt der Ersetzungsliste einen externen Ersetzungsstring hinzu, welcher per Lambda-Ausdruck angegeben wird.
        /// </summary>
        public void Add(string text, Func<string> replacement)
        {
            if (text != null)
            {
                this.Add(new TextReplacement(text, replacement));
            }
        }

        /// <summary>
        /// Returns the entry with the lowest non-negative Index, or null once every Index is -1,
        /// which ends the loop in Replace.
        /// </summary>
        private TextReplacement GetFirstReplacement()
        {
            TextReplacement firstReplacement = null;
            int firstIndex = int.MaxValue;
            foreach (TextReplacement replacement in this)
            {
                if (replacement.Index != -1)
                {
                    // On a tie the longer search wins: with "ab" and "abc" both at 0, "abc" is
                    // chosen.
                    if (replacement.Index < firstIndex
                        || (firstReplacement != null && replacement.Index == firstIndex && replacement.Search.Length > firstReplacement.Search.Length)) // Find longest match.
                    {
                        firstIndex = replacement.Index;
                        firstReplacement = replacement;
                    }
                }
            }
            return firstReplacement;
        }

        public string Replace(string content)
        {
            bool foundAtLeastOneReplacement = false;
            return this.Replace(content, out foundAtLeastOneReplacement);
        }

        /// <summary>
        /// foundAtLeastOneReplacement turns true as soon as one match is replaced; if nothing
        /// matches, content is copied through unchanged.
        /// </summary>
        public string Replace(string content, out bool foundAtLeastOneReplacement)
        {
            foundAtLeastOneReplacement = false;
            StringBuilder builder = new StringBuilder();

            foreach (TextReplacement replacement in this)
            {
                // An empty search string is disabled with -1, since IndexOf would find it at every
                // position and the loop would never advance.
                replacement.Index = (replacement.Search.Length > 0) ? content.IndexOf(replacement.Search) : -1;
            }

            int lastIndex = 0;
            TextReplacement firstReplacement;
            while ((firstReplacement = this.GetFirstReplacement()) != null)
            {
                foundAtLeastOneReplacement = true;
                // Copies the untouched gap between the previous match end and this match.
                if (lastIndex < firstReplacement.Index)
                {
                    builder.Append(content, lastIndex, firstReplacement.Index - lastIndex);
                    lastIndex = firstReplacement.Index;
                }
                builder.Append((firstReplacement.ReplaceLambda != null) ? firstReplacement.ReplaceLambda() : firstReplacement.Replace);
                // Moves past the matched text, so the replacement output is never rescanned.
                lastIndex += firstReplacement.Search.Length;

                // Search not yet replaced strings.
                foreach (TextReplacement replacement in this)
                {
                    // Entries whose match starts inside the consumed text (the one just used or an
                    // overlapping one) are searched again from lastIndex; with "abc" and "bc" on
                    // "abcd", "bc" at 1 is dropped because after "abc" the search from 3 finds
                    // nothing. Example with "a" to "x" on "a-b-a": 0, then 4, then -1, giving
                    // "x-b-x".
                    if ((replacement.Index != -1) && (replacement.Index < lastIndex))
                    {
                        replacement.Index = content.IndexOf(replacement.Search, lastIndex);
                    }
                }
            }

            // Appends whatever follows the last match.
            if (lastIndex < content.Length)
            {
                builder.Append(content, lastIndex, content.Length - lastIndex);
            }
            return builder.ToString();
        }
    }
}
