/*
 * Pairs a property name with a flag saying whether to print it and a print override type.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models
{
    public class PrintHelper
    {
        public string Property { get; set; }
        public bool Print { get; set; }
        public PrintOverrideType PrintOverrideType { get; set; }
    }
}
