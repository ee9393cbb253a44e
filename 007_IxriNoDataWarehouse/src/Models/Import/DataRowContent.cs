/*
 * One cell of an import row: its text value, the property it maps to, and a flag marking it as
 * used.
 */
using IxriNo.DataWarehouse.Models.Import;

namespace IxriNo.DataWarehouse.Models.Import
{
    public class DataRowContent
    {
        public string Value { get; set; }
        public ImportableProperty TargetProperty { get; set; }
        public bool AlreadyUsed { get; set; }
    }
}
