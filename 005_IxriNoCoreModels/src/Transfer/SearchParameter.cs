/*
 * One search condition: a property name, a value held as text and the operator comparing them.
 */
using IxriNo.Core.Models.Enum;

namespace IxriNo.Core.Models.Transfer
{
    public class SearchParameter
    {
        public string PropertyName { get; set; }
        public string PropertyValue { get; set; }
        public SearchOperator SearchOperator { get; set; }
    }
}
