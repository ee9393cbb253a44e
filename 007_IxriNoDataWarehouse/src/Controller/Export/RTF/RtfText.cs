/*
 * Leaf node carrying one text string; InnerText and ToString both return Text unchanged, including
 * null.
 */
namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfText : RtfElement
    {
        public string Text { get; set; }

        public override string InnerText
        {
            get
            {
                return Text;
            }
        }

        public override string ToString()
        {
            return Text;
        }

    }
}
