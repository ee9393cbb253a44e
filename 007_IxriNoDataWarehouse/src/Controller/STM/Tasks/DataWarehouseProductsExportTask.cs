using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using IxriNo.DataWarehouse.Controller.Export.Csv;
using IxriNo.DataWarehouse.Controller.Export.Excel;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;

using System.IO;
using CsvHelper.Configuration;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// The generic data warehouse products export.
    /// </summary>
    public class DataWarehouseProductsExportTask : ITask
    {
        /// <summary>
        /// Gets or sets the ExportAsExcel.
        /// </summary>
        /// <value>
        /// True, if the export should be written as Excel file.
        /// </value>
        [BooleanProperty("FormExportAsExcel", false, ToolTip = "ToolTipExportAsExcel")]
        public bool ExportAsExcel { get; set; }

        /// <summary>
        /// Gets or sets the FirstLineIsHeader.
        /// </summary>
        /// <value>
        /// The first line is the header or not.
        /// </value>
        [BooleanProperty("FormFirstLineIsHeader", false)]
        public bool FirstLineIsHeader { get; set; }

        /// <summary>
        /// Gets or sets the CsvDelimiter.
        /// </summary>
        /// <value>
        /// The delimiter.
        /// </value>
        [CSVDelimiterProperty("FormDelimiter")]
        public string CsvDelimiter { get; set; }

        /// <summary>
        /// Gets or sets the output file path.
        /// </summary>
        /// <value>
        /// The csv export path.
        /// </value>
        [PathProperty("FormFilePath")]
        public string ExportPath { get; set; }

        public List<Property> ExportableProperties { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the Hashcode.
        /// </summary>
        /// <value>
        /// The hashcode.
        /// </value>
        public string Hashcode { get; set; }

        /// <summary>
        /// Gets the failure behavior.
        /// </summary>
        /// <value>
        /// Returns the default failure behavior.
        /// </value>
        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataWarehouseProductsExportTask"/> class.
        /// </summary>
        public DataWarehouseProductsExportTask()
        {
            // The "{0}" placeholder is filled with the current time as "yyyyMMdd_HHmm" in
            // GetReportFileName, so the extension is added before formatting, e.g.
            // "{0}-ProduktExport.csv" becomes "20240131_0915-ProduktExport.csv".
            FileName = "{0}-ProduktExport";

            var defaultValueIfMissing = DataCollection.CurrentInstance.GetTranslation("DataWarehouseError");
            
            // Column order in the export follows this list; each string value is cut to
            // MaxExportStringLength and replaced by DefaultStringValue when missing, except
            // Container, which falls back to an empty field.
            ExportableProperties = new List<Property>()
            {   
               new Property() {PropertyName = "Barcode", PropertyTranslationCode= "ProductID" , DefaultStringValue=defaultValueIfMissing, MaxExportStringLength =25, SkipHeadlineTranslation =true },
               new Property() {PropertyName = "ShortNameWithFallback", PropertyTranslationCode= "ProdDescription" , DefaultStringValue=defaultValueIfMissing, MaxExportStringLength =50, SkipHeadlineTranslation =true },
               new Property() {PropertyName = "DataWarehouseProdType", PropertyTranslationCode= "ProdType" , DefaultStringValue=defaultValueIfMissing, MaxExportStringLength =3, SkipHeadlineTranslation =true },
               new Property() {PropertyName = "DataWarehouseContainer", PropertyTranslationCode= "Container" , DefaultStringValue="", MaxExportStringLength =3, SkipHeadlineTranslation =true },
               new Property() {PropertyName = "DataWarehouseUm", PropertyTranslationCode= "UM" , DefaultStringValue=defaultValueIfMissing, MaxExportStringLength =5, SkipHeadlineTranslation =true },
               new Property() {PropertyName = "DataWarehouseSubgroup", PropertyTranslationCode= "Subgroup" , DefaultStringValue=defaultValueIfMissing, MaxExportStringLength =6, SkipHeadlineTranslation =true }

            };
        }


        /// <summary>
        /// Run the task.
        /// </summary>
        public void Run()
        {
            // All article summaries are exported, with no date or status filter, so each run
            // writes the full product master.
            var query = DataCollection.CurrentInstance.ArticleSummaries.ToList();


            var outputPath = GetReportFileName(ExportPath, FileName);
            
            var exportables = query.Cast<IExportable>().ToList();
            // The header option is handled differently per format: the Excel controller writes the
            // headline explicitly, while the CSV controller takes the flag and writes it itself.
            if (ExportAsExcel)
            {
                var csvController = new ExportExcelController(DataCollection.CurrentInstance, outputPath, ExportableProperties, exportables);

                if (FirstLineIsHeader)
                {
                    csvController.WriteHeadline();
                }

                // The same boolean is passed to both StartExport and Export in this task, whereas
                // the turnover export passes false.
                csvController.StartExport(true);

                csvController.Save();
            }
            else
            {
                var configuration = GetCsvConfiguration();
                configuration.ShouldQuote = CsvHelper.Configuration.ConfigurationFunctions.ShouldQuote;
                // No field is quoted at all, so a value containing the delimiter would split into
                // extra columns in the output.
                configuration.ShouldQuote = (field, context) => false;
                var csvController = new ExportCSVController(DataCollection.CurrentInstance, outputPath, ExportableProperties, exportables, configuration);

                //FIX 1.0.8098: The export options are not part af the main data collection
                csvController.FirstLineIsHeader = this.FirstLineIsHeader;
                csvController.Export(true);

            }
        }

        /// <summary>
        /// Gets the CsvConfiguration.
        /// </summary>
        private CsvConfiguration GetCsvConfiguration()
        {
            CsvConfiguration csvConfig = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture);
            // The delimiter setting may hold the two-character text backslash-t, which is turned
            // into a real tab character here; any other value is used as given.
            if (this.CsvDelimiter == @"\t")
            {
                csvConfig.Delimiter = '\t'.ToString();
            }
            else
            {
                csvConfig.Delimiter = this.CsvDelimiter;
            }
            csvConfig.ShouldQuote = CsvHelper.Configuration.ConfigurationFunctions.ShouldQuote;
            return csvConfig;
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns></returns>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        /// <summary>
        /// Returns a path in exportPath that does not exist yet, using the current time to the
        /// minute.
        /// </summary>
        private string GetReportFileName(string exportPath, string fileName)
        {
            if (ExportAsExcel)
            {
                fileName = Path.ChangeExtension(fileName, "xlsx");
            }
            else
            {
                fileName = Path.ChangeExtension(fileName, "csv");
            }


            // Two runs within the same minute produce the same name, which is why the loop below
            // adds a counter.
            string newFilePath = Path.Combine(exportPath, String.Format(fileName, DateTime.Now.ToString("yyyyMMdd_HHmm")));

            string extension = Path.GetExtension(newFilePath);
            int count = 2;

            /* Append a counter like "(2)" before the extension if that path already exists. */
            while (File.Exists(newFilePath))
            {
                // The optional "(n)" group in the pattern replaces a counter added on an earlier
                // pass instead of stacking them, e.g. "x.csv" becomes "x(2).csv", then "x(3).csv".
                newFilePath = Regex.Replace(newFilePath, @"(\(\d+\))?\" + extension + "$", String.Format("({0}){1}", count, extension));
                count++;
            }

            return newFilePath;
        }
    }
}
