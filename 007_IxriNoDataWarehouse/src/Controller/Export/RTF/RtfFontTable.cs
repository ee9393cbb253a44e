/*
 * Font table that hands out RTF font numbers: GetFont looks a font up by its exact name and, when
 * it is missing, adds it with the next free index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfFontTable : List<RtfFont>
    {
        /// <summary>
        /// An empty table stores p itself as font 0; otherwise a clone is stored with an index one
        /// above the current maximum, so indices 0 and 3 give 4. Callers must use the returned
        /// font, not p.
        /// </summary>
        public RtfFont AddDocumentFont(RtfFont p)
        {
            if (this.Count > 0)
            {
                int maxIndex = this.Max(f => f.Index);
                RtfFont add = p.Clone();
            add.Index = maxIndex + 1;
                Add(add);
                return add;
            }
            else
            {
                p.Index = 0;
                Add(p);
                return p;
            }
        }

        public RtfFont GetFont(string fontName)
        {
            RtfFont rtfFont = this.FirstOrDefault(f => f.Name == fontName);
            if (rtfFont == null)
            {
                rtfFont = AddDocumentFont(new RtfFont(0,fontName));
            }
            return rtfFont;
        }
    }
}
