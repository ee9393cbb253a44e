/*
 * GetIndexForColor returns the index of the first entry whose color equals the argument; otherwise
 * it appends the color with index Count, so red added to a table holding only black gets 1.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfColorTable : List<RtfColor>
    {
        public int GetIndexForColor(Color color)
        {
            var e = this.FirstOrDefault( c => c.Color == color );
            if( e!=null )
                return e.Index;
            e = new RtfColor( Count, color );
            Add( e );
            return e.Index;
        }
    }
}
