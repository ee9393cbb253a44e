namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    /// <summary>
    /// One token read by RtfReader. Key is the control word without its backslash, the control
    /// symbol character, or the text of a text token.
    /// </summary>
    public class RtfToken
    {
        public RtfTokenType Type { get; set; }

        public string Key { get; set; }

        public bool HasParam { get; set; }

        public int Param { get; set; }

        public bool IsTextToken
        {
            get { return Type == RtfTokenType.Text; }
        }

        public override string ToString()
        {
            return Type + ":" + Key + (HasParam ? Param.ToString() : string.Empty);
        }
    }
}
