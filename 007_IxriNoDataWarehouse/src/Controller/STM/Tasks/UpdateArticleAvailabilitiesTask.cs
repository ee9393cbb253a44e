/*
 * Recalculates temporary warehouse availabilities for the coming year and can export the resulting
 * per-day article amounts to a file. Run calculates availabilities for all article summaries and
 * fetches the per-warehouse day-amount helpers from today to one year ahead. It drops helpers that
 * have no entries or no warehouse. When ExportNegativeAmounts is on and ExportPath is set, each
 * day amount becomes an ArticleAvailabilitiesExportHelper row, and the sorted rows are written as
 * an Excel or CSV file. GetReportFileName builds a timestamped file name in ExportPath that does
 * not overwrite an existing file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using CsvHelper.Configuration;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller.Export.Excel;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Controller.Export.Csv;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class UpdateArticleAvailabilitiesTask : ITask
    {
        public string Hashcode { get; set; }

        [BooleanProperty(
            label: "FormExportNegativeAmounts",
            defaultValue: false)]
        public bool ExportNegativeAmounts { get; set; }
 
        [BooleanProperty(
            label: "FormExportAsExcel",
            defaultValue: false)]
        public bool ExportAsExcel { get; set; }
 
        [BooleanProperty(
            label: "FormFirstLineIsHeader",
            defaultValue: false)]
        public bool FirstLineIsHeader { get; set; }

        [CSVDelimiterProperty(label: "FormDelimiter")]
        public string CsvDelimiter { get; set; }

        [PathProperty(label: "FormFilePath", Mandatory = false)]
        public string ExportPath { get; set; }

        /// <summary>
        /// Export columns: each PropertyName is resolved on ArticleAvailabilitiesExportHelper
        /// through GetProperty, so the names must match its property names. DateString is exported
        /// and Date is not.
        /// </summary>
        public List<Property> ExportableProperties { get; set; }

        public string FileName { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Ignore;

        public UpdateArticleAvailabilitiesTask()
        {
            // GetReportFileName appends the extension and replaces {0} with a yyyyMMdd_HHmm
            // timestamp.
            FileName = "{0}-Negative Verfügbarkeiten-Export";
            ExportableProperties = new List<Property>
            {
                new Property { PropertyName = "Warehouse", PropertyTranslationCode = "Warehouse" },
                new Property { PropertyName = "Article", PropertyTranslationCode = "Article" },
                new Property { PropertyName = "Amount", PropertyTranslationCode = "Amount" },
                new Property { PropertyName = "DateString", PropertyTranslationCode = "Date" }
            };
        }

        public void Run()
        {
            // Without an instance or its processes, nothing is calculated or exported.
            if (DataCollection.CurrentInstance == null || DataCollection.CurrentInstance.Processes == null)
            {
                return;
            }

            // These are fixed values here, not task settings, and both calculation calls below
            // receive them.
            bool onlyOffersFinished = true;
            bool showPositionsWithZeroAmount = true;
            bool allWarehouses = true;

            // Runs before the helpers are fetched, with a horizon of now plus one year and the
            // instance's AvailabilityOverviewIncludeOffersWithProbability setting.
            TemporaryWarehouseAvailabilityController.CalculateTemporaryWarehouseAvailabilities(
                DataCollection.CurrentInstance,
                DataCollection.CurrentInstance.ArticleSummaries.ToList(),
                DateTime.Now.AddYears(1),
                DataCollection.CurrentInstance.IxriNoSettings.AvailabilityOverviewIncludeOffersWithProbability,
                true,
                onlyOffersFinished,
                showPositionsWithZeroAmount);

            List<ArticleWarehouseDayAmountHelperParent> amountHelpers =
                TemporaryWarehouseAvailabilityController.GetWarehouseDayAmountHelperParents(
                    DataCollection.CurrentInstance,
                    DataCollection.CurrentInstance.ArticleSummaries.ToList(),
                    DateTime.Now.Date,
                    DateTime.Now.AddYears(1),
                    false,
                    onlyOffersFinished,
                    true,
                    allWarehouses);

            // The warehouse null check matters because Warehouse.ToString() is called for every
            // exported row.
            amountHelpers = amountHelpers.Where(w =>
                w.ArticleSummaryWarehouseDayAmountHelpers.Count > 0 &&
                w.Warehouse != null).ToList();

            // Without both conditions the availability calculation above still runs, but no file
            // is written.
            if (ExportNegativeAmounts && !string.IsNullOrEmpty(ExportPath))
            {
                string fullName = GetReportFileName(ExportPath, FileName);

                List<ArticleAvailabilitiesExportHelper> allExportables = new List<ArticleAvailabilitiesExportHelper>();

                foreach (var amountHelpersByWarehouse in amountHelpers)
                {
                    foreach (var amountHelper in amountHelpersByWarehouse.ArticleSummaryWarehouseDayAmountHelpers)
                    {
                        ArticleAvailabilitiesExportHelper exportHelper = new ArticleAvailabilitiesExportHelper();
                        exportHelper.Warehouse = amountHelpersByWarehouse.Warehouse.ToString();
                        exportHelper.Article = amountHelpersByWarehouse.ArticleSummary.ToString();
                        // If Amount is fractional, Convert.ToInt32 rounds it to the nearest
                        // integer, with halves going to the even neighbour, rather than
                        // truncating.
                        exportHelper.Amount = Convert.ToInt32(amountHelper.Amount);
                        exportHelper.Date = amountHelper.Date;
                        // The text uses the configured short date format. The raw Date is kept
                        // alongside so the sort below is chronological, not alphabetical by
                        // DateString.
                        exportHelper.DateString = amountHelper.Date.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat);
                        allExportables.Add(exportHelper);
                    }
                }

                // Sortierung
                allExportables = allExportables.OrderBy(e => e.Warehouse).ThenBy(e => e.Article).ThenBy(e => e.Date).ToList();

                // The export controllers take IExportable, so the typed rows are cast to that
                // interface.
                List<IExportable> exportables = allExportables.Cast<IExportable>().ToList();

                if (ExportAsExcel)
                {
                    ExportExcelController exportController = new ExportExcelController(DataCollection.CurrentInstance, fullName, ExportableProperties, exportables);
                    // WriteHeadline is called before StartExport, and only when FirstLineIsHeader
                    // is set.
                    if (FirstLineIsHeader)
                    {
                        exportController.WriteHeadline();
                    }
                    exportController.StartExport(true);
                    exportController.Save();
                }
                else
                {
                    CsvConfiguration csvConfiguration = GetCsvConfiguration();
                    // Overrides the quoting rule set in GetCsvConfiguration, so every field is
                    // quoted.
                    csvConfiguration.ShouldQuote = (field, context) => true;
                    ExportCSVController exportController = new ExportCSVController(
                        DataCollection.CurrentInstance,
                        fullName,
                        ExportableProperties,
                        exportables,
                        csvConfiguration)
                    {
                        FirstLineIsHeader = this.FirstLineIsHeader
                    };
                    exportController.Export();
                }
            }

        }

        /// <summary>
        /// Builds a CsvHelper configuration for the current culture with the configured delimiter.
        /// </summary>
        private CsvConfiguration GetCsvConfiguration()
        {
            CsvConfiguration config = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture);

            // The setting may hold the two characters backslash and t, which become a real tab
            // character; any other value is used as the delimiter as given.
            if (CsvDelimiter == "\\t")
            {
                config.Delimiter = '\t'.ToString();
            }
            else
            {
                config.Delimiter = CsvDelimiter;
            }

            // to keep old format/behavior of csv export (due to regression)
            config.ShouldQuote = CsvHelper.Configuration.ConfigurationFunctions.ShouldQuote;

            return config;
        }

        /// <summary>
        /// Example for CSV: .csv is appended to the name, {0} becomes the yyyyMMdd_HHmm timestamp,
        /// and the result is combined with exportPath. If that file exists, the name becomes
        /// ...Export(2).csv, then (3), and so on until the name is free.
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
            
            string reportName = Path.Combine(exportPath, string.Format(fileName, DateTime.Now.ToString("yyyyMMdd_HHmm")));
            string ext = Path.GetExtension(reportName);
            int i = 2;
            while (File.Exists(reportName))
            {
                // The pattern matches an optional (n) followed by the escaped extension at the
                // end, so (2) is replaced by (3) rather than having another suffix appended.
                reportName = Regex.Replace(reportName, @"(\(\d+\))?\" + ext + "$", string.Format(@"({0}){1}", i, ext));
                i++;
            }
            return reportName;
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

    }

    /// <summary>
    /// One export row per warehouse, article and day.
    /// </summary>
    public class ArticleAvailabilitiesExportHelper : IExportable
    {
        public string Warehouse { get; set; }

        public string Article { get; set; }

        public int Amount { get; set; }

        public string DateString { get; set; }

        public DateTime Date { get; set; }

        public string ExportName => "ArticleAvailabilitiesExportHelper";

        /// <summary>
        /// Resolves the property named by key with GetPropertyByPath; this is how the
        /// ExportableProperties names reach these values.
        /// </summary>
        public object GetProperty(string key)
        {
            return Core.Storing.Controller.Extensions.GetPropertyByPath(this, key);
        }

        /// <summary>
        /// Not supported for these rows: every call throws NotSupportedException.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            throw new NotSupportedException();
        }
    }
}
