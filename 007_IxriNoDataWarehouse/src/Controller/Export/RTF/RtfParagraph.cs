/*
 * Paragraph node; SetText appends an RtfText child directly, setting neither its Parent nor its
 * OwnerDocument.
 */
namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfParagraph : RtfGroup
    {
        public bool StartNewPage;

        public void SetText(string text)
        {
            this.Elements.Add(new RtfText() { Text = text });
        }

    }
}
