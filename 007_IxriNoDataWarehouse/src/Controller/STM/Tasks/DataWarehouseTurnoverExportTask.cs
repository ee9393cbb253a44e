/*
 * Exports the sales positions of invoices, credit notes, their cancellations and ReLi processes to
 * a CSV or Excel file. Run selects processes of those variations whose date lies in the optional
 * SpecialDate range, loads their positions, keeps only valueable position types and passes them
 * with the fixed column list to ExportExcelController or ExportCSVController. GetReportFileName
 * builds a time-stamped file name under ExportPath and adds a counter until the path is free. The
 * attributed properties hold the settings that Run, GetCsvConfiguration and GetReportFileName
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CsvHelper.Configuration;
using IxriNo.DataWarehouse.Controller.Export.Csv;
using IxriNo.DataWarehouse.Controller.Export.Excel;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;

using System.IO;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// The generic data warehouse turnover export.
    /// This task is based on the generic process / position controller.
    /// </summary>
    public class DataWarehouseTurnoverExportTask : ITask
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

        /// <summary>
        /// Gets or sets the SpecialDate.
        /// </summary>
        /// <value>
        /// The special date.
        /// </value>
        [SpecialDate("FormSpecialDateTimeSpan")]
        public SpecialDateRelativeToToday SpecialDate { get; set; }

        #region Tasks

        /// <summary>
        /// Column definitions passed to whichever export controller Run creates; the constructor
        /// fills them.
        /// </summary>
        public List<Property> ExportableProperties { get; set; }

        /// <summary>
        /// Composite format string whose {0} GetReportFileName fills with the current time as
        /// yyyyMMdd_HHmm; the extension is set from ExportAsExcel.
        /// </summary>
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
        /// Initializes a new instance of the <see cref="DataWarehouseTurnoverExportTask"/> class.
        /// </summary>
        public DataWarehouseTurnoverExportTask()
        {
            FileName = "{0}-UmsatzExport";

            // Translated text used as the fallback for most columns when a value is missing.
            var defaultValueIfMissing = DataCollection.CurrentInstance.GetTranslation("DataWarehouseError");
            
            // Each entry pairs a member path, dotted for nested members, with a headline code that
            // is not translated, a fallback and, for most, a length cap; Currency falls back to
            // EUR, DocNumber and ExchgRate to an empty string, and the rest to the translated
            // error text.
            ExportableProperties = new List<Property>()
            {               
                new Property() {PropertyName = "Process.Person.AccountNumber", PropertyTranslationCode= "Customer" , DefaultStringValue=defaultValueIfMissing, MaxExportStringLength =10, SkipHeadlineTranslation =true },
                new Property() {PropertyName = "ArticleSummary.Barcode", PropertyTranslationCode= "Product" , DefaultStringValue=defaultValueIfMissing, MaxExportStringLength =25, SkipHeadlineTranslation =true},
                new Property() {PropertyName = "Currency", PropertyTranslationCode= "Currency" , DefaultStringValue="EUR", MaxExportStringLength =3, SkipHeadlineTranslation =true},
                new Property() {PropertyName = "DataWarehouseDocDate", PropertyTranslationCode= "DocDate" , DefaultStringValue=defaultValueIfMissing, MaxExportStringLength =10, SkipHeadlineTranslation =true },
                new Property() {PropertyName = "Process.Identifier", PropertyTranslationCode= "DocNumber" , DefaultStringValue="", MaxExportStringLength =10, SkipHeadlineTranslation =true} ,
                new Property() {PropertyName = "ChargedAmountSignless", PropertyTranslationCode= "Quantity" , DefaultStringValue=defaultValueIfMissing, SkipHeadlineTranslation =true } ,
                new Property() {PropertyName = "DataWarehouseUm", PropertyTranslationCode= "UM" , DefaultStringValue=defaultValueIfMissing, MaxExportStringLength =5, SkipHeadlineTranslation =true} ,
                new Property() {PropertyName = "TotalNetSignless", PropertyTranslationCode= "Amount" , DefaultStringValue=defaultValueIfMissing, SkipHeadlineTranslation =true} ,
                new Property() {PropertyName = "DataWarehouseSign", PropertyTranslationCode= "Sign" , DefaultStringValue=defaultValueIfMissing, MaxExportStringLength =1, SkipHeadlineTranslation =true},
                new Property() {PropertyName = "DataWarehouseExchgRate", PropertyTranslationCode= "ExchgRate" , DefaultStringValue="", SkipHeadlineTranslation =true }

            };
        }
        #endregion

        /// <summary>
        /// Run the task.
        /// </summary>
        public void Run()
        {
            // Without a SpecialDate the range runs from DateTime.MinValue to DateTime.MaxValue, so
            // every dated process qualifies.
            DateTime start = SpecialDate?.GetStart() ?? DateTime.MinValue;
            DateTime end = SpecialDate?.GetEnd() ?? DateTime.MaxValue;

            // These five variations are the only ones exported; the same list is passed to the SQL
            // filter and checked again in memory.
            var invoiceVariations = new List<ProcessVariation>() { ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledInvoice, ProcessVariation.CreditNote, ProcessVariation.Invoice, ProcessVariation.ReLi };
            ProcessSqlFilter.FilterNamed(DataCollection.CurrentInstance,variations: invoiceVariations);
            // Processes without a date are dropped, and both bounds are inclusive, so a process
            // dated exactly at start or end is kept.
            var processes = DataCollection.CurrentInstance.Processes.Where(p => invoiceVariations.Contains(p.ProcessVariation) && p.Date.HasValue && p.Date >= start && p.Date <= end).ToList();
            // Positions are loaded for the selected processes only, before the SelectMany below
            // flattens them.
            Position.LoadPositionsForProcesses(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, processes);
            


            // For example, FileName "{0}-UmsatzExport" with ExportAsExcel false becomes
            // "{0}-UmsatzExport.csv", and {0} is then replaced by the time stamp.
            var outputPath = GetReportFileName(ExportPath, FileName);


            var query = new List<Position>();
            query.AddRange(processes.SelectMany(p => p.Positions));
            var valueablePositions = new List<IExportable>();
            // Positions whose type is not valueable are left out, so only these rows reach the
            // export.
            valueablePositions.AddRange(query.ToList().Where(p => PositionType.IsValueableType(p.PositionType)));
            if (ExportAsExcel)
            {
                var csvController = new ExportExcelController(DataCollection.CurrentInstance, outputPath, ExportableProperties, valueablePositions);

                // The headline is written before StartExport so that it ends up above the data
                // rows.
                if (FirstLineIsHeader)
                {
                    csvController.WriteHeadline();
                }

                csvController.StartExport(false);

                // Save runs after StartExport, so the workbook is written once it holds all rows.
                csvController.Save();
            }
            else
            {
                var configuration = GetCsvConfiguration();
                configuration.ShouldQuote = CsvHelper.Configuration.ConfigurationFunctions.ShouldQuote;
                // This assignment replaces both earlier ShouldQuote settings, so no field is
                // quoted, whatever the delimiter or content.
                configuration.ShouldQuote = (field, context) => false;
                var csvController = new ExportCSVController(DataCollection.CurrentInstance, outputPath, ExportableProperties, valueablePositions, configuration);

                //FIX 1.0.8098: The export options are not part af the main data collection
                csvController.FirstLineIsHeader = this.FirstLineIsHeader;
                // FirstLineIsHeader is copied onto the controller just above, so the task's
                // setting decides whether a headline is written.
                csvController.Export(false);

            }
        }

        /// <summary>
        /// Gets the CsvConfiguration.
        /// </summary>
        private CsvConfiguration GetCsvConfiguration()
        {
            // Building the configuration on CultureInfo.CurrentCulture makes culture-dependent
            // conversions follow the running machine's settings.
            CsvConfiguration csvConfig = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture);
            // The setting may hold the two characters backslash and t, which are turned into a
            // real tab; any other value, such as ";", is used as it is.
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
            // Validation does not check any setting and returns the same translated message every
            // time.
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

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


            // Path.Combine puts the formatted file name under exportPath; the time stamp has
            // minute precision, so two runs in the same minute produce the same base name.
            string newFilePath = Path.Combine(exportPath, String.Format(fileName, DateTime.Now.ToString("yyyyMMdd_HHmm")));

            string extension = Path.GetExtension(newFilePath);
            int count = 2;

            /* Append a counter like "(2)" before the extension if that path already exists. */
            while (File.Exists(newFilePath))
            {
                // For example, "X.csv" already exists, so the pattern matches ".csv" and the path
                // becomes "X(2).csv"; if that exists too, the pattern matches "(2).csv" and the
                // path becomes "X(3).csv", and so on.
                newFilePath = Regex.Replace(newFilePath, @"(\(\d+\))?\" + extension + "$", String.Format("({0}){1}", count, extension));
                count++;
            }

            return newFilePath;
        }
    }
}
