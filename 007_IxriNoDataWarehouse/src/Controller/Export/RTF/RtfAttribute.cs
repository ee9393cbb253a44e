/*
 * One RTF control word stored on an element; HasValue false marks a bare flag with no number.
 */
namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfAttribute
    {
        public string Name { get; set; }

        public int Value { get; set; }

        public bool HasValue { get; set; }

    }
}
