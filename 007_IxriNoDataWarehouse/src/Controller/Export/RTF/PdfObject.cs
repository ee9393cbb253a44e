namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    /// <summary>
    /// One "N 0 obj ... endobj" block of a PDF file, kept as text. Type is the name after /Type
    /// (empty when there is none), and xrefStart is the byte offset written to the xref table.
    /// </summary>
    public class PdfObject
    {
        public int ObjectID { get; set; }

        public string Content { get; set; }

        public string Type { get; set; }

        public int xrefStart { get; set; }
    }
}
