using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.IO;

namespace IxriNo.DataWarehouse.Controller.Export.Excel
{
    /// <summary>
    /// Writes exportables to one worksheet of an .xlsx file: one row per exportable, one column per
    /// exportable property. Everything is written from the current row on, so a headline or images
    /// written first stay above the data. Dates and numbers are written as typed cells, everything
    /// else as text with the same length limit and default value as the CSV export.
    /// </summary>
    public class ExportExcelController
    {
        public DataCollection DataCollection { get; set; }
        public string FilePath { get; set; }
        public List<IExportable> Exportables { get; set; }
        public List<Property> ExportableProperties { get; set; }
        public string DateFormat { get; set; } = "yyyy-MM-dd";
        public string TimeFormat { get; set; } = "HH:mm:ss";
        private readonly string _dateTimeFormatFallback = "yyyy-MM-dd HH:mm:ss";
        public bool UseRelativeDocumentPaths { get; set; }
        public bool IgnoreFileExportSettings { get; set; }

        private readonly ExcelPackage _package;
        private readonly ExcelWorksheet _worksheet;
        private int _row = 1;
        private int _column = 1;
        private int _imageCount;

        public ExportExcelController(DataCollection dataCollection, string filePath,
            List<Property> exportableProperties, List<IExportable> exportables)
        {
            DataCollection = dataCollection;
            FilePath = filePath;
            ExportableProperties = exportableProperties;
            Exportables = exportables;

            _package = new ExcelPackage();
            _worksheet = _package.Workbook.Worksheets.Add("Export");
        }

        /// <summary>
        /// Writes the translated property names as one row.
        /// </summary>
        public void WriteHeadline()
        {
            foreach (var prop in ExportableProperties)
            {
                if (prop.SkipHeadlineTranslation)
                {
                    WriteValue(prop.PropertyTranslationCode);
                }
                else
                {
                    WriteValue(DataCollection.Configuration.TranslationCollection.GetTranslation(prop.PropertyTranslationCode));
                }
            }
            NextRow();
        }

        public void StartExport(bool loadStorables = true)
        {
            foreach (var exportable in Exportables)
            {
                // Each record is loaded before its properties are read, so the exported values
                // come from the loaded state.
                if (loadStorables && exportable is IStorable)
                {
                    ((IStorable)exportable).Load();
                }

                foreach (var prop in ExportableProperties)
                {
                    WriteProperty(exportable, prop);
                }

                NextRow();
            }
        }

        /// <summary>
        /// Places the image at the current cell. The row grows to the image's height, and the next
        /// value goes to the first column right of the image.
        /// </summary>
        public void WriteImageValue(System.Drawing.Image image)
        {
            _imageCount++;
            var picture = _worksheet.Drawings.AddPicture("Image" + _imageCount, image);
            picture.SetPosition(_row - 1, 0, _column - 1, 0);

            // Row heights are in points, 0.75 points per pixel at 96 dpi.
            double height = image.Height * 0.75;
            if (_worksheet.Row(_row).Height < height)
            {
                _worksheet.Row(_row).Height = height;
            }

            // A default column is 64 pixels wide.
            _column += Math.Max(1, (int)Math.Ceiling(image.Width / 64.0));
        }

        public void NextRow()
        {
            _row++;
            _column = 1;
        }

        /// <summary>
        /// Writes the workbook to FilePath, replacing an existing file; missing folders are
        /// created.
        /// </summary>
        public void Save()
        {
            var file = new FileInfo(FilePath);
            file.Directory.Create();
            ExportFileController.StoreFile(_package.GetAsByteArray(), FilePath, false);
        }

        private void WriteProperty(IExportable exportable, Property prop)
        {
            object objProp = exportable.GetProperty(prop.PropertyName);

            switch (objProp)
            {
                case Document document:
                    objProp = ExportDocument(document, exportable);
                    break;
                case DateTime dt:
                    _worksheet.Cells[_row, _column].Value = dt;
                    _worksheet.Cells[_row, _column].Style.Numberformat.Format = GetDateTimeFormat(dt);
                    _column++;
                    return;
                case decimal _:
                case double _:
                case float _:
                case int _:
                case long _:
                case short _:
                    WriteValue(objProp);
                    return;
            }

            var propVal = string.Empty;
            if (objProp != null) propVal = objProp.ToString();

            if (prop.MaxExportStringLength.HasValue && propVal.Length > prop.MaxExportStringLength.Value)
            {
                propVal = propVal.Substring(0, (int)prop.MaxExportStringLength);
            }

            if (prop.DefaultStringValue != null && string.IsNullOrEmpty(propVal))
            {
                propVal = prop.DefaultStringValue;
            }

            WriteValue(propVal);
        }

        /// <summary>
        /// Documents are exported next to the workbook, in a folder named like the file without
        /// its extension; the cell gets the document's path.
        /// </summary>
        private string ExportDocument(Document document, IExportable exportable)
        {
            string exportName = Path.Combine(Path.GetDirectoryName(FilePath), Path.GetFileNameWithoutExtension(FilePath));
            exportName = ExportDocumentController.ExportDocument(exportName, document, exportable, IgnoreFileExportSettings);

            if (UseRelativeDocumentPaths && !string.IsNullOrEmpty(exportName))
            {
                return PathHelper.MakeRelativePath(FilePath, exportName);
            }
            return exportName;
        }

        private void WriteValue(object value)
        {
            _worksheet.Cells[_row, _column].Value = value;
            _column++;
        }

        /// <summary>
        /// The time part is added only when the value has one; without a TimeFormat dates are
        /// written with DateFormat alone.
        /// </summary>
        private string GetDateTimeFormat(DateTime dt)
        {
            string dateFormat = DateFormat ?? "";

            if (dt.Hour != 0 || dt.Minute != 0 || dt.Second != 0)
            {
                dateFormat += " " + TimeFormat;
            }

            dateFormat = dateFormat.Trim();

            if (string.IsNullOrWhiteSpace(dateFormat))
            {
                dateFormat = _dateTimeFormatFallback;
            }

            return dateFormat;
        }
    }
}
