using IxriNo.DataWarehouse.Models;
using OfficeOpenXml;
using System.IO;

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
        }
    }
}
