/*
 * Cell that is also a paragraph. addParagraph returns the cell itself, and addImage loads a file
 * with Image.FromFile, which throws if the file is missing or unreadable.
 */
namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfTableCell:RtfParagraph
    {
        public float Width; 

        public RtfParagraph addParagraph()
        {
            return this;
        }

        public RtfImage addImage(string filename)
        {
            RtfImage image = new RtfImage();
            image.Image = System.Drawing.Image.FromFile(filename);
            Elements.Add(image);
            return image;
        }
    }
}
