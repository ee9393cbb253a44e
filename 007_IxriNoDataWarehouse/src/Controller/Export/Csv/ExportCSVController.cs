/*
 * Writes a list of exportable objects to a CSV file: an optional metadata row, an optional header
 * row, then one row per object with one field per selected property. Export builds the whole CSV
 * in a memory stream through CsvHelper. It then reads the stream back as a string and passes it to
 * ExportFileController.StoreFile. Document values are first written out through
 * ExportDocumentController and replaced by the returned path, and dates are formatted through
 * GetDateTimeFormat. Each field is then turned into a string, cut to a maximum length and given a
 * default when empty.
 */
using CsvHelper;
using CsvHelper.Configuration;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Export.Csv
{
    public class ExportCSVController
    {
        public DataCollection DataCollection { get; set; }
        public string FilePath { get; set; }
        public List<IExportable> Exportables { get; set; }
        public List<Property> ExportableProperties { get; set; }
        /// <summary>
        /// Keys are read as 1 to Count in order, so with keys 1, 2 and 4, Count is 3: key 3 yields
        /// null and key 4 is never written.
        /// </summary>
        public Dictionary<int, string> DatevMetaData { get; set; }
        public CsvConfiguration Configuration { get; set; }
        public bool FirstLineIsHeader { get; set; }
        public bool IncludeDatevMetaData { get; set; }
        /// <summary>
        /// DateFormat and TimeFormat are joined per value by GetDateTimeFormat; the fallback is
        /// used only when that join is blank.
        /// </summary>
        public string DateFormat { get; set; } = "yyyy-MM-dd";
        public string TimeFormat { get; set; } = "HH:mm:ss";
        private readonly string _dateTimeFormatFallback = "yyyy-MM-dd HH:mm:ss";
        public Encoding Encoding { get; set; }
        public bool OpenWhenFinished { get; set; }
        public bool UseRelativeDocumentPaths { get; set; }
        public bool IsDatev2Export { get; set; }
        public bool IgnoreFileExportSettings { get; set; }

        /// <summary>
        /// FirstLineIsHeader, the formats and the document flags are not set here and must be
        /// assigned before Export is called.
        /// </summary>
        public ExportCSVController(DataCollection dataCollection, string filePath, 
            List<Property> exportableProperties, List<IExportable> exportables,
            CsvConfiguration configuration, bool includeDatevMetaData = false,
            Dictionary<int, string> datevMetaData = null)
        {
            DataCollection = dataCollection;
            FilePath = filePath;
            Configuration = configuration;
            ExportableProperties = exportableProperties;
            Exportables = exportables;
            Encoding = Encoding.UTF8;
            IncludeDatevMetaData = includeDatevMetaData;
            DatevMetaData = datevMetaData;
        }

        public void Export(bool loadStorables = true)
        {
            // Encoding is a settable property and may have been set to null after construction.
            if (Encoding == null) Encoding = Encoding.UTF8;

            // Nothing reaches the target file until every row has been written into this buffer.
            using (var memoryStream = new MemoryStream())
            {
                using (var streamWriter = new StreamWriter(memoryStream, Encoding))
                {
                    using (var csvWriter = new CsvWriter(streamWriter, Configuration))
                    {

                        // The metadata row is written only when the flag is set and a dictionary
                        // was supplied.
                        if (IncludeDatevMetaData && DatevMetaData != null)
                        {
                            for (int i = 1; i <= DatevMetaData.Count; i++)
                            {
                                csvWriter.WriteField(DatevMetaData.GetValueOrDefault(i));
                            }
                            csvWriter.NextRecord();
                        }

                        if (FirstLineIsHeader)
                        {
                            foreach (var prop in ExportableProperties)
                            {
                                // Properties marked this way write the raw code as the header text
                                // instead of its translation.
                                if (prop.SkipHeadlineTranslation)
                                {
                                    csvWriter.WriteField(prop.PropertyTranslationCode);
                                }
                                else
                                {
                                    csvWriter.WriteField((DataCollection.Configuration.TranslationCollection.GetTranslation(prop.PropertyTranslationCode)));
                                }
                            }
                            csvWriter.NextRecord();
                        }


                        foreach (var exportable in Exportables)
                        {
                            // Load runs before any property is read, so the row reflects the
                            // loaded values; loadStorables set to false uses the object as it is.
                            if (loadStorables
                                && exportable is IStorable)
                            {
                                ((IStorable)exportable).Load();
                            }

                            foreach (var prop in ExportableProperties)
                            {
                                object objProp = exportable.GetProperty(prop.PropertyName);

                                switch (objProp)
                                {
                                    case Document document:
                                        // The DATEV 2 branch passes only the target directory. The
                                        // other branch passes the directory joined with the file
                                        // name without extension, so out/data.csv becomes
                                        // out/data.
                                        if (IsDatev2Export)
                                        {
                                            var exportPath = Path.GetDirectoryName(FilePath);
                                            exportPath = ExportDocumentController.ExportDocument(exportPath, document, exportable, IgnoreFileExportSettings);

                                            // A relative path is built only from a non-empty
                                            // result; otherwise the returned value is written as
                                            // it is, even if it is null or empty.
                                            if (UseRelativeDocumentPaths && !string.IsNullOrEmpty(exportPath))
                                            {
                                                objProp = PathHelper.MakeRelativePath(FilePath, exportPath);
                                            }
                                            else
                                            {
                                                objProp = exportPath;
                                            }
                                        }
                                        else
                                        {
                                            string exportName = Path.Combine(Path.GetDirectoryName(FilePath), Path.GetFileNameWithoutExtension(FilePath));
                                            exportName = ExportDocumentController.ExportDocument(exportName, document, exportable, IgnoreFileExportSettings);

                                            if (UseRelativeDocumentPaths && !string.IsNullOrEmpty(exportName))
                                            {
                                                objProp = PathHelper.MakeRelativePath(FilePath, exportName);
                                            }
                                            else
                                            {
                                                objProp = exportName;
                                            }
                                        }
                                        break;
                                    case DateTime dt:
                                        objProp = dt.ToString(GetDateTimeFormat(dt));
                                        break;
                                }

                                // A null value becomes an empty field, which the default below can
                                // replace.
                                var propVal = string.Empty;
                                if (objProp != null) propVal = objProp.ToString();

                                // Truncation happens before the default is applied, so a default
                                // value is never cut. For example, a maximum of 3 turns abcdef
                                // into abc.
                                if (prop.MaxExportStringLength.HasValue)
                                {
                                    if (propVal.Length > prop.MaxExportStringLength.Value)
                                    {
                                        propVal = propVal.Substring(0, (int)prop.MaxExportStringLength);
                                    }
                                }

                                if (prop.DefaultStringValue != null && string.IsNullOrEmpty(propVal))
                                {
                                    propVal = prop.DefaultStringValue;
                                }

                                csvWriter.WriteField(propVal);
                            }

                            csvWriter.NextRecord();
                        }

                        // Flushing pushes the StreamWriter's buffered bytes into memoryStream, and
                        // rewinding to 0 lets the reader start at the first byte.
                        streamWriter.Flush();
                        memoryStream.Position = 0;

                        // The reader uses the same Encoding that wrote the bytes, so the text
                        // round-trips before StoreFile writes it to FilePath.
                        ExportFileController.StoreFile(new StreamReader(memoryStream, Encoding).ReadToEnd(), FilePath, Encoding, OpenWhenFinished);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the time part only when hour, minute or second is non-zero, and ignores
        /// milliseconds. A midnight value gives yyyy-MM-dd, and a value at 14:30:00 gives
        /// yyyy-MM-dd HH:mm:ss. Trim removes the leading space that remains when DateFormat is null
        /// or empty. A blank result falls back to the full date-time pattern, so the value is never
        /// formatted with an empty string.
        /// </summary>
        private string GetDateTimeFormat(DateTime dt)
        {
            string dateFormat = DateFormat ?? "";

            if (
                dt.Hour != 0 ||
                dt.Minute != 0 ||
                dt.Second != 0
            )
            {
                dateFormat += " " + TimeFormat;
            }



            dateFormat = dateFormat.Trim();

            if(string.IsNullOrWhiteSpace(dateFormat))
            {
                dateFormat = _dateTimeFormatFallback;
            }

            return dateFormat;
        }
    }
}
