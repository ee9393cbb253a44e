/*
 * One report cell: its sortable content and the field that describes its column.
 */
namespace IxriNo.DataWarehouse.Models.Reporting
{
    public class ReportData
    {
        public SortableObject Content { get; set; }
        public ReportField ReportField { get; set; }
    }
}
