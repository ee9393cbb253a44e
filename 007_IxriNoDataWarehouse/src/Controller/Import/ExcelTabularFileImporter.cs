/*
 * Imports the first worksheet of an Excel workbook through EPPlus. Column names come from the
 * displayed text of row 1, or from a preview of the first rows. CreateDataRows turns each
 * following sheet row into a DataRow, reading as many cells as there are import columns. Rows
 * whose creation throws are skipped rather than stopping the import. Normalization does nothing
 * for workbooks.
 */
using IxriNo.DataWarehouse.Models.Import;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Import
{
    public class ExcelTabularFileImporter : BaseTabularFileImporter, ITabularFileImporter
    {
        /// <summary>
        /// Sheet column i becomes Index i - 1, matching the zero-based array positions that
        /// CreateDataRow uses.
        /// </summary>
        public List<IxriNo.DataWarehouse.Models.Import.ImportColumn> ReadFileColumns(Models.Import.Configuration configuration)
        {
            List<IxriNo.DataWarehouse.Models.Import.ImportColumn> columns = new List<ImportColumn>();

            CheckConfiguration(configuration);

            CheckImportFile(configuration);

            using (var package = new ExcelPackage(new FileInfo(configuration.FilePath)))
            {
                // Only the first worksheet is read here, in CountLines and in CreateDataRows; the
                // exception message is the key text itself, not a translation.
                var worksheet = package.Workbook.Worksheets.FirstOrDefault();
                if (worksheet == null)
                {
                    throw new Exception("ImportErrorMissingWorksheet");
                }
                // Dimension.End.Column is the last column of the used range, so empty cells inside
                // that range still produce columns with empty names.
                var numberOfColumns = worksheet.Dimension.End.Column;
                if (configuration.FirstLineIsHeader)
                {
                    for (int i = 1; i <= numberOfColumns; i++)
                    {
                        // Text is the cell's displayed, formatted value, so a number appears as it
                        // is shown in the sheet.
                        var headerColumnCell = worksheet.Cells[1, i];
                        var headerColumn = headerColumnCell.Text;
                        columns.Add(new ImportColumn { Index = i - 1, Column = headerColumn });
                    }
                }
                else
                {
                    var talkNames = GetFirstThreeRowsPerColumn(configuration, worksheet);
                    for (int i = 0; i < talkNames.Count; i++)
                    {
                        columns.Add(new ImportColumn { Index = i, Column = talkNames[i] });
                    }
                }
            }
            foreach (ImportColumn importColumn in columns)
            {
                if (importColumn != null && importColumn.Column != null)
                    importColumn.Column = importColumn.Column.Trim();
            }
            return columns;
        }

        /// <summary>
        /// Left empty: workbooks are read as they are, with no padding and no backup copy.
        /// </summary>
        public void NormalizeImportFile(Models.Import.Configuration configuration, string filePath)
        {
        }

        public int CountLines(IxriNo.DataWarehouse.Models.Import.Configuration configuration)
        {
            using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(configuration.FilePath)))
            {
                var worksheet = excelPackage.Workbook.Worksheets.FirstOrDefault();
                if (worksheet == null)
                {
                    throw new Exception("ImportErrorMissingWorksheet");
                }
                // The last row of the used range serves as the line count; one is subtracted for
                // the header row.
                int rowCount1 = worksheet.Dimension.End.Row;
                if (configuration.FirstLineIsHeader)
                    rowCount1--;
                return rowCount1;
            }
        }

        public List<IxriNo.DataWarehouse.Models.Import.DataRow> CreateDataRows(
            Models.Import.Configuration configuration, List<IxriNo.DataWarehouse.Models.Import.ImportColumn> importColumns, List<ImportableProperty> importableProperties = null)
        {
            var result = new List<IxriNo.DataWarehouse.Models.Import.DataRow>();
            using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(configuration.FilePath)))
            {
                var worksheet = excelPackage.Workbook.Worksheets.FirstOrDefault();
                if (worksheet == null)
                {
                    throw new Exception("ImportErrorMissingWorksheet");
                }
                // Sheet rows are 1-based; with a header, data starts at row 2 and Row is counted
                // from 0, so sheet row 2 becomes Row 0.
                int startAtRow = configuration.FirstLineIsHeader ? 2 : 1;

                int rowCount = worksheet.Dimension.End.Row;
                for (int row = startAtRow; row <= rowCount; row++)
                {
                    var rowDataList = new List<string>();
                    // Exactly importColumns.Count cells are read per row, so the column-count
                    // error in CreateDataRow never applies here, and cells further right are
                    // ignored.
                    for (int column = 1; column <= importColumns.Count; column++)
                    {
                        var cellText = worksheet.Cells[row, column].Text;
                        rowDataList.Add(cellText);
                    }
                    // A row whose creation throws is left out and the loop continues, unlike the
                    // CSV importer, which rethrows.
                    try
                    {
                        var newRow = CreateDataRow(importColumns, row - startAtRow, rowDataList.ToArray(), importableProperties);
                        result.Add(newRow);
                    }
                    catch (Exception ex)
                    {
                        
                    }
                }

            }
            return CleanupEmptyRows(result);
        }

        /// <summary>
        /// Reads at most three rows and yields one name per used column; empty cells give empty
        /// parts. Example: "Description", "12", "7" becomes "Descriptio - 12 - 7 ...".
        /// </summary>
        private List<string> GetFirstThreeRowsPerColumn(Models.Import.Configuration configuration, ExcelWorksheet worksheet)
        {
            var result = new List<string>();
            var rowCount = Math.Min(3, worksheet.Dimension.End.Row);
            var colCount = worksheet.Dimension.End.Column;
            for (int col = 1; col <= colCount; col++)
            {
                var textBuilder = new StringBuilder();
                for (int row = 1; row <= rowCount; row++)
                {
                    string headerItem = worksheet.Cells[row, col].Text;
                    if (headerItem.Length > 10)
                        headerItem = headerItem.Substring(0, 10);
                    if (row > 1)
                    {
                        textBuilder.Append(" - ");
                    }
                    textBuilder.Append(headerItem);
                }
                textBuilder.Append(" ...");
                result.Add(textBuilder.ToString());
            }
            return result;
        }



        /// <summary>
        /// Uses the same matching, required check and reordering as the CSV version, but column is
        /// used without a null check. Each position therefore needs an ImportColumn with that
        /// Index; otherwise it throws and CreateDataRows drops the row.
        /// </summary>
        private IxriNo.DataWarehouse.Models.Import.DataRow CreateDataRow(List<IxriNo.DataWarehouse.Models.Import.ImportColumn> importColumns, int rowCount, string[] columns, List<ImportableProperty> importableProperties = null)
        {
            var result = new IxriNo.DataWarehouse.Models.Import.DataRow()
            {
                Row = rowCount,
                RowContent = "",
            };
            for (int i = 0; i < columns.Length; i++)
            {
                var column = importColumns.FirstOrDefault(ic => ic.Index == i);
                var value = (columns[i] ?? "").Trim();
                result.Content.Add(new Models.Import.DataRowContent
                {
                    Value = value,
                    TargetProperty = column.TargetImportableProperty
                });
                if (column.TargetImportableProperty != null && column.TargetImportableProperty.IsRequired && string.IsNullOrEmpty(columns[i]))
                {
                    result.ImportHasErrors = true;
                    result.ImportErrors.Add(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ImportErrorMissingValue") + column.Column);
                }
            }
            if (columns.Length != importColumns.Count)
            {
                result.ImportHasErrors = true;
                result.ImportErrors.Add(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ImportErrorColumnCount"));
            }
            if (importableProperties != null)
            {
                result.Content = result.Content.OrderBy(drc => importableProperties.IndexOf(importableProperties.FirstOrDefault(impProp => drc?.TargetProperty?.Property == impProp.Property))).ToList();
            }
            return result;
        }


        /// <summary>
        /// Only the path is checked, since workbooks need no delimiter; a null configuration is
        /// also reported as an invalid path.
        /// </summary>
        private void CheckConfiguration(Models.Import.Configuration configuration)
        {
            if (string.IsNullOrEmpty(configuration?.FilePath))
                throw new ImportException(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InvalidFilePath"));
        }
        private void CheckImportFile(Models.Import.Configuration configuration)
        {
            if (!File.Exists(configuration.FilePath))
                throw new ImportException(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InvalidFile"));
        }
    }
}
