/*
 * Holds one string Content value for a PDF attachment.
 */
namespace IxriNo.DataWarehouse.Controller.Export.PDF
{
    public class PdfAttachment
    {
        public string Content { get; set; }
    }
}
