namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    /// <summary>
    /// An entry of the font table: the number used by \fN, the font name and its character set.
    /// </summary>
    public class RtfFont
    {
        public RtfFont(int index, string name)
        {
            Index = index;
            Name = name;
        }

        public int Index { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The \fcharset value; 0 is ANSI.
        /// </summary>
        public int Charset { get; set; }

        public RtfFont Clone()
        {
            return new RtfFont(Index, Name) { Charset = Charset };
        }
    }
}
