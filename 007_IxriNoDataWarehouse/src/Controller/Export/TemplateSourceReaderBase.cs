/*
 * Holds the path of a template source file and the table read from it.
 */
using IxriNo.DataWarehouse.Models.Storable;
using OfficeOpenXml;
using System.Data;

namespace IxriNo.DataWarehouse.Controller.Export
{
    public class TemplateSourceReaderBase
    {
        public string SourceFilePath { get; set; }
        public DataTable Data { get; set; }
    }
}
