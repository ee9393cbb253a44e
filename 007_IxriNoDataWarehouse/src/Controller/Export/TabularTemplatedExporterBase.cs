/*
 * Gives templated exporters a header flag and a data table, which starts out empty.
 */
using System.Data;

namespace IxriNo.DataWarehouse.Controller.Export
{
    public class TabularTemplatedExporterBase : TemplatedExporterBase
    {
        public bool IncludeHeader { get; set; }

        public DataTable Data { get; set; } = new DataTable();
    }
}
