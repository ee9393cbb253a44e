using CsvHelper.Configuration;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Export
{
    /// <summary>
    /// Die TemplateCSVExporter-Klasse exportiert DataTables und Exportables als CSV Datei
    /// Als TemplateSourceReader wird der CSVTemplateSupplier benutzt, der Quellinformationen aus einer 
    /// CSV Datei einliest.
    /// </summary>
    public class TemplatedCSVExporter : TabularTemplatedExporterBase, ITemplatedExporter
    {
        /// <summary>
        /// Fills placeholders for a single-record export. Only the first exportable is used, and
        /// only when it implements IExportable. Each plain or RTF string property that has no
        /// SubObject adds a placeholder-to-value pair, with a null value becoming empty text. Every
        /// string cell of Data that contains a dollar sign is then run through those replacements.
        /// </summary>
        public void ReplaceExportableProperties()
        {
            var trl = new TextReplacementList();
            var exportable = Exportables.FirstOrDefault() as IExportable;

            if (exportable != null)
            {
                //Eigenschaften zuordnen
                foreach (Property p in ExportableProperties.Where((Property p) => { return (p.ContentType.In(Property.PropertyContentType.String, Property.PropertyContentType.RtfString) && string.IsNullOrEmpty(p.SubObject)); }))
                {
                    if (!string.IsNullOrEmpty(p.PropertyName))
                    {
                        var value = exportable.GetProperty(p.PropertyName);
                        string s = value != null ? value.ToString() : string.Empty;

                        trl.Add(p.RtfPlaceholder, s);
                    }
                }

                if (Data != null)
                {
                    foreach (DataRow dataRow in Data.Rows)
                    {
                        foreach (var dataCell in dataRow.ItemArray)
                        {
                            // Ersetzen!
                            DataCell dc = dataCell as DataCell;
                            if(dc != null)
                            {
                                string cellString = dc.Value as string;
                                // Only cells holding a string with a '$' are rewritten; numbers,
                                // other objects and empty cells keep their value.
                                if (cellString != null && cellString.Contains("$")) // Platzhalter finden
                                    dc.Value = trl.Replace(cellString);
                            }
                        }
                    }
                }
            }
        }

        private CsvConfiguration CreateExportConfiguration()
        {
            var config = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture);

            config.Delimiter = @",";
            // Every field is quoted whatever its content, fields are comma separated, and the text
            // is encoded as UTF-8 under the current culture.
            config.ShouldQuote = (field, context) => true;
            config.Encoding = Encoding.UTF8;

            return config;
        }

        /// <summary>
        /// Runs in this order: the template is copied to a temporary path and read, and its cells
        /// become Data. Placeholders or the table of exportables are then written into Data, and
        /// Data is finally saved as CSV.
        /// </summary>
        public void Export()
        {
            #region get Template File
            var templatePath = CreateTemporarySourceFile();
            if (TemplateSourceReader != null && !string.IsNullOrEmpty(templatePath))
            {
                TemplateSourceReader.SourceFilePath = templatePath;
                TemplateSourceReader.ReadSourceFile();

                // The CSV and the Excel reader both provide the template's cells as table data.
                TemplateSourceReaderBase templateSource = TemplateSourceReader as TemplateSourceReaderBase;
                // If no reader is set or the reader yields no table, Data keeps its previous
                // content, which by default is an empty table.
                if (templateSource != null && templateSource.Data != null)
                {
                    Data = templateSource.Data;
                }
            }
            #endregion

            #region SingleExport
            if (Template.TemplateType == TemplateType.Single)
                ReplaceExportableProperties();
            #endregion

            #region MultiExport
            if (Template.TemplateType == TemplateType.Multi)
            {
                // Multi templates insert a table of all exportables, one row each, below a header
                // of translated names. It uses the default-selected columns in ColumnOrder and
                // starts at zero-based column 3, row 6. New rows are inserted there and later
                // template rows move down. No columns are added, so Data needs at least 3 more
                // columns than are selected.
                DataTableController.WriteTableToTable(DataTableController.CreateDataTableFromExportables(Exportables, Template.TemplateColumns.Where(tc => tc.IsSelectedByDefault).OrderBy(tc => tc.ColumnOrder), true), Data, 3, 6);
            }
            #endregion

            #region WriteExportFile

            WriteExportFile();

            #endregion
        }

        /// <summary>
        /// Builds the CSV text in memory, reads it back as a string and stores it as UTF-8 bytes at
        /// TargetFilePath.
        /// </summary>
        public void WriteExportFile()
        {
            //Schreiben der Datei
            var config = CreateExportConfiguration();
            using (var innerMemoryStream = new MemoryStream())
            using (StreamWriter externalStreamWriter = new StreamWriter(innerMemoryStream, config.Encoding))
            using (var csvWriter = new CsvHelper.CsvWriter(externalStreamWriter, config))
            {
                //Schreiben der Zeilen
                foreach (DataRow row in Data.Rows)
                {
                    foreach (var item in row.ItemArray)
                    {
                        DataCell cell = item as DataCell;
                        // Rows inserted for the table whose cells were never set hold DBNull,
                        // which is not a DataCell, so those cells and null values are written as
                        // empty fields. Other values use their ToString text.
                        csvWriter.WriteField(cell?.Value as string ?? cell?.Value?.ToString() ?? string.Empty);
                    }
                    csvWriter.NextRecord();
                }

                // Flushing moves the writer's buffered text into the memory stream before the
                // stream is rewound and read from the start.
                externalStreamWriter.Flush();
                innerMemoryStream.Position = 0;

                var l_objStreamReader = new StreamReader(innerMemoryStream);
                var secondData = l_objStreamReader.ReadToEnd();

                ExportFileController.StoreFile(config.Encoding.GetBytes(secondData), TargetFilePath, true);
            }
        }

        public IEnumerable<string> GetPossibleInputFiles()
        {
            // These match the InputFileExtension values of the two readers offered below.
            return new[] { "csv", "xlsx" };
        }

        public IEnumerable<string> GetPossibleOutputFiles()
        {
            return new[] { "csv" };
        }

        public IEnumerable<ITemplateSourceReader> GetPossibleTemplateSourceReaders()
        {
            return new ITemplateSourceReader[]
            {
                new CSVTemplateSourceReader(),
                new ExcelTemplateSourceReader()
            };
        }
    }
}
