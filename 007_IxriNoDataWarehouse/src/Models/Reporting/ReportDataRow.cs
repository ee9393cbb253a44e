/*
 * One report row as an ordered list of cells, starting empty and indexed by column position.
 */
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Reporting
{
    public class ReportDataRow
    {
        public ReportDataRow()
        {
            Items = new List<ReportData>();
        }

        public List<ReportData> Items { get; set; }
    }
}
