using IxriNo.DataWarehouse.Models;
using OfficeOpenXml;
using System.Data;
using System.IO;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Export
{
    public class ExcelTemplateSourceReader : TemplateSourceReaderBase, ITemplateSourceReader
    {
        /// <summary>
        /// The file extension of supported incoming files with slashes removed.
        /// </summary>
        public string InputFileExtension { get { return "xlsx"; } }

        public ExcelPackage ExcelPackage { get; set; }

        /// <summary>
        /// This method is the entry point for texts or document to be provided in the output document.
        /// </summary>
        public void ReadSourceFile()
        {
            // The package keeps the file open; the caller owns it and should dispose it.
            ExcelPackage = new ExcelPackage(new FileInfo(SourceFilePath));

            // The cells of the first worksheet, as shown, are the table data read.
            var worksheet = ExcelPackage.Workbook.Worksheets.FirstOrDefault();
            if (worksheet?.Dimension != null)
            {
                Data = new DataTable();
                for (int column = 1; column <= worksheet.Dimension.End.Column; column++)
                    Data.Columns.Add(new DataColumn { DataType = typeof(DataCell) });
                for (int row = 1; row <= worksheet.Dimension.End.Row; row++)
                    Data.Rows.Add(Enumerable.Range(1, worksheet.Dimension.End.Column).Select(column => (object)new DataCell(worksheet.Cells[row, column].Text)).ToArray());
            }
        }
    }
}
