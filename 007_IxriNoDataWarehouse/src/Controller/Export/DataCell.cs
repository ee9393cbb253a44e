/*
 * Wraps one table cell's value together with the text settings it inherits from TextSettings.
 */
using IxriNo.DataWarehouse.Models.Export;

namespace IxriNo.DataWarehouse.Controller.Export
{
    public class DataCell : TextSettings
    {
        public object Value;

        public DataCell()
        {

        }

        public DataCell(object obj)
        {
            Value = obj;
        }
    }
}
