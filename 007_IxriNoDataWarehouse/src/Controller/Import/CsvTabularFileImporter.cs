/*
 * Imports delimited text files using CsvHelper's parser. Column names come either from the first
 * header record that is at least half filled, or from a preview of the opening records. Each data
 * record becomes a DataRow, and its cells are matched to ImportColumn entries by position.
 * ReadFileColumns checks the configuration and the file before opening it, while the other reading
 * methods open configuration.FilePath directly. NormalizeImportFile saves a backup and then
 * rewrites the file so that every record has the same number of quoted cells.
 */
using System;
using System.Collections.Generic;

using System.IO;


using CsvHelper;
using IxriNo.DataWarehouse.Models.Import;
using System.Linq;
using System.Data;

namespace IxriNo.DataWarehouse.Controller.Import
{
    public class CsvTabularFileImporter : BaseTabularFileImporter, ITabularFileImporter
    {
        /// <summary>
        /// Returns one ImportColumn per cell of the chosen header record, or per previewed column
        /// when there is no header. Index is the zero-based cell position that CreateDataRow
        /// matches on, so it must follow file order.
        /// </summary>
        public List<ImportColumn> ReadFileColumns(Models.Import.Configuration configuration)
        {
            List<ImportColumn> columns = new List<ImportColumn>();

            CheckConfiguration(configuration);

            CheckImportFile(configuration);

            using (var textReader = new StreamReader(configuration.FilePath, configuration.Encoding))
            {
                var reader = new CsvParser(textReader, System.Globalization.CultureInfo.CurrentCulture);
                reader.Configuration.Delimiter = configuration.Delimiter.ToString();
                if (configuration.FirstLineIsHeader)
                {
                    var headerRow = reader.Read();
                    // A record is skipped as the header when more than half its cells are empty,
                    // using integer division. With 4 cells, 3 empty cells skip it and 2 do not;
                    // with 3 cells, 2 empty cells already skip it.
                    while (headerRow.Where(c => string.IsNullOrEmpty(c)).Count() > headerRow.Count()/2)
                    {
                        headerRow = reader.Read();
                    }
                    for (int i = 0; i < headerRow.Length; i++)
                    {
                        columns.Add(new ImportColumn { Index = i, Column = headerRow[i] });
                    }
                }
                else
                {
                    // Without a header, names are built from previewed cell text, e.g. "Descriptio
                    // - 12 ...".
                    var talkNames = GetFirstThreeRowsPerColumn(configuration);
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
        /// Pads every record to the cell count of the widest record and rewrites all cells quoted.
        /// The original is first copied to &lt;name&gt;_bak&lt;ext&gt; beside it, overwriting any
        /// older backup. Both passes read a temporary copy, and the result is finally copied over
        /// the original. Example with ';' and a widest record of 3 cells: a;b becomes "a";"b";"".
        /// </summary>
        public void NormalizeImportFile(Models.Import.Configuration configuration, string filePath)
        {
            File.Copy(filePath, Path.Combine(Path.GetDirectoryName(filePath), string.Format("{0}_bak{1}", Path.GetFileNameWithoutExtension(filePath), Path.GetExtension(filePath))), true);
            var tmpFile = TempFileController.GetTempFileName();
            File.Copy(filePath, tmpFile, true);
            var textReader = new StreamReader(tmpFile, configuration.Encoding);
            var reader = new CsvParser(textReader, System.Globalization.CultureInfo.CurrentCulture);
            reader.Configuration.Delimiter = configuration.Delimiter.ToString();

            // First pass: only the largest cell count is kept; records are not stored.
            var maxNumberOfColumns = 0;
            while (true)
            {
                var headerRow = reader.Read();
                if (headerRow == null) break;
                if (headerRow.Length > maxNumberOfColumns)
                    maxNumberOfColumns = headerRow.Length;
            }
            textReader.Close();

            List<string> normalizedLines = new List<string>();

            textReader = new StreamReader(tmpFile, configuration.Encoding);
            reader = new CsvParser(textReader, System.Globalization.CultureInfo.CurrentCulture);
            reader.Configuration.Delimiter = configuration.Delimiter.ToString();

            while (true)
            {
                var headerRow = reader.Read();
                if (headerRow == null) break;
                // Shorter records are copied and padded with empty strings up to
                // maxNumberOfColumns; records already at the maximum take the else branch with
                // their length unchanged.
                if (headerRow.Length < maxNumberOfColumns)
                {
                    var newHeaderRow = new List<string>();
                    foreach (var item in headerRow)
                    {
                        newHeaderRow.Add(item);
                    }
                    while (newHeaderRow.Count < maxNumberOfColumns)
                    {
                        newHeaderRow.Add(string.Empty);
                    }
                    var normalizedLine = string.Empty;
                    foreach (var item in newHeaderRow)
                    {
                        // Every cell is written inside double quotes. An empty cell leaves the
                        // line empty, so the next cell is written without a delimiter in front of
                        // it. Inner quote characters are doubled, as CSV quoting requires; no
                        // other characters are changed.
                        if (string.IsNullOrEmpty(normalizedLine))
                            normalizedLine = string.Format("\"{0}\"", (item ?? string.Empty).Replace("\"", "\"\""));
                        else
                            normalizedLine = string.Format("{0}{2}\"{1}\"", normalizedLine, (item ?? string.Empty).Replace("\"", "\"\""), configuration.Delimiter);

                    }
                    normalizedLines.Add(normalizedLine);
                }
                else
                {
                    // Quoted the same way as the padded branch: each cell sits in double quotes
                    // with inner quotes doubled, joined by the delimiter.
                    string line = string.Empty;
                    foreach (var item in headerRow)
                    {
                        if (string.IsNullOrEmpty(line))
                            line = string.Format("\"{0}\"", (item ?? string.Empty).Replace("\"", "\"\""));
                        else
                            line = string.Format("{0}{2}\"{1}\"", line, (item ?? string.Empty).Replace("\"", "\"\""), configuration.Delimiter);
                    }
                    normalizedLines.Add(line);
                }
            }
            textReader.Close();
            // The temporary file is deleted and recreated through File.CreateText, which writes
            // UTF-8 whatever configuration.Encoding was used for reading.
            if (File.Exists(tmpFile))
                File.Delete(tmpFile);

            using (TextWriter tw = File.CreateText(tmpFile))
            {
                foreach (var line in normalizedLines)
                {
                    tw.WriteLine(line);
                }
            }
            File.Copy(tmpFile, filePath, true);
            if (File.Exists(tmpFile))
                File.Delete(tmpFile);
        }

        /// <summary>
        /// Counts parsed records, not physical lines, so a quoted cell spanning lines counts once.
        /// Subtracting the header means an empty file with FirstLineIsHeader returns -1.
        /// </summary>
        public int CountLines(Models.Import.Configuration configuration)
        {
            var reader = new CsvParser(new StreamReader(configuration.FilePath, configuration.Encoding), System.Globalization.CultureInfo.CurrentCulture);
            var linecount = 0;
            while (true)
            {
                var headerRow = reader.Read();
                if (headerRow == null) break;
                linecount++;
            }
            if (configuration.FirstLineIsHeader)
                linecount--;
            return linecount;
        }

        /// <summary>
        /// Reads every record after the header into DataRows in file order, then drops rows whose
        /// cells are all empty. Row numbers are assigned before that cleanup, so they can have
        /// gaps, e.g. 0, 1, 3 when row 2 was blank.
        /// </summary>
        public List<Models.Import.DataRow> CreateDataRows(Models.Import.Configuration configuration, List<ImportColumn> importColumns, List<ImportableProperty> importableProperties = null)
        {
            var result = new List<Models.Import.DataRow>();
            var reader = new CsvParser((new StreamReader(configuration.FilePath, configuration.Encoding)), System.Globalization.CultureInfo.CurrentCulture);
            reader.Configuration.Delimiter = configuration.Delimiter.ToString();
            // Trimming around and inside quotes turns a cell of only spaces into an empty cell,
            // which then counts as missing for required properties.
            reader.Configuration.TrimOptions = CsvHelper.Configuration.TrimOptions.Trim | CsvHelper.Configuration.TrimOptions.InsideQuotes;
            int rowCount = 0;
            // Uses the same header-skipping rule as ReadFileColumns, but here cells are trimmed
            // first, so whitespace-only cells count as empty.
            if (configuration.FirstLineIsHeader)
            {
                var columns = reader.Read();
                while (columns.Where(c=>string.IsNullOrEmpty(c)).Count() > columns.Count()/2)
                {
                    columns = reader.Read();
                }
            }
            // The flag is never set to true, so any exception from CreateDataRow is rethrown and
            // ends the read; rowCount advances only for added rows.
            bool IsFirstError = false;
            while (true)
            {
                
                var columns = reader.Read();
                if (columns == null) break;
                try
                {
                    result.Add(CreateDataRow(importColumns, rowCount, columns, importableProperties));
                    rowCount++;
                }
                catch (Exception e)
                {
                    if (!IsFirstError) throw e;
                }
            }
            
            return CleanupEmptyRows(result);
        }


        /// <summary>
        /// Builds one DataRow: each cell is trimmed and paired with the ImportColumn whose Index
        /// equals its position. A required property with an empty cell, or a cell count different
        /// from importColumns.Count, adds translated error messages to the row instead of throwing.
        /// </summary>
        private IxriNo.DataWarehouse.Models.Import.DataRow CreateDataRow(List<ImportColumn> importColumns, int rowCount, string[] columns, List<ImportableProperty> importableProperties = null)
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
                    TargetProperty = column?.TargetImportableProperty
                });
                if (column?.TargetImportableProperty != null && column.TargetImportableProperty.IsRequired && string.IsNullOrEmpty(columns[i]))
                {
                    result.ImportHasErrors = true;
                    result.ImportErrors.Add(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ImportErrorMissingValue") + column.Column);
                }
            }
            // Example: with 5 import columns, a record of 4 cells gets the column-count error but
            // keeps its 4 cells.
            if (columns.Length != importColumns.Count)
            {
                result.ImportHasErrors = true;
                result.ImportErrors.Add(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ImportErrorColumnCount"));
            }
            if (importableProperties != null)
            {
                // Cells sort by the index of the property matching their target; cells with no
                // match get -1 and move to the front. OrderBy is stable, so ties keep file order.
                // Example: properties [B, A] and cells targeting A, B give B, A.
                result.Content = result.Content.OrderBy(drc => importableProperties.IndexOf(importableProperties.FirstOrDefault(impProp => drc?.TargetProperty?.Property == impProp.Property))).ToList();
            }
            return result;
        }

        /// <summary>
        /// iRow runs from 0 to 3 before the break, so up to four records are read. Each cell is cut
        /// to 10 characters, the parts are joined with " - ", and " ..." is appended, e.g.
        /// "Description", "12" gives "Descriptio - 12 ...". A column that first appears in a later,
        /// wider record starts with that record's part only.
        /// </summary>
        private List<string> GetFirstThreeRowsPerColumn(Models.Import.Configuration configuration)
        {
            var result = new List<string>();
            using (var textReader = new StreamReader(configuration.FilePath, configuration.Encoding))
            {
                var reader = new CsvParser(textReader, System.Globalization.CultureInfo.CurrentCulture);
                reader.Configuration.Delimiter = configuration.Delimiter.ToString();
                int iRow = 0;
                while (true)
                {
                    var headerRow = reader.Read();
                    if (headerRow == null) break;
                    if (iRow > 3) break;
                    for (int i = 0; i < headerRow.Length; i++)
                    {
                        string headerItem = headerRow[i];
                        if (headerItem.Length > 10)
                            headerItem = headerItem.Substring(0, 10);
                        if (result.Count - 1 < i)
                        {
                            result.Add(headerItem);
                        }
                        else
                            result[i] += " - " + headerItem;
                    }
                    iRow++;
                }
            }
            for (int i = 0; i < result.Count; i++)
            {
                result[i] = result[i] + " ...";
            }
            return result;
        }

        /// <summary>
        /// Rejects an unset delimiter ('\0') and an empty path with ImportException messages looked
        /// up by key in the translation collection.
        /// </summary>
        private void CheckConfiguration(Models.Import.Configuration configuration)
        {
            if (configuration.Delimiter == '\0')
                throw new ImportException(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InvalidDelimiter"));
            if (string.IsNullOrEmpty(configuration.FilePath))
                throw new ImportException(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InvalidFilePath"));
        }
        private void CheckImportFile(Models.Import.Configuration configuration)
        {
            if (!File.Exists(configuration.FilePath))
                throw new ImportException(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InvalidFile"));
        }
    }
}
