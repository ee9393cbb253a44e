using CsvHelper;
using CsvHelper.Configuration;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// Scheduled task that writes one CSV file with the orders, the current stock and the sales of
    /// the articles of one manufacturer. Orders and invoices dated in the configured time span
    /// are exported once: afterwards they carry the NECOrderInventorySalesExported flag. The stock
    /// rows are a snapshot taken on every run.
    /// </summary>
    public class NECOrderInventorySalesExportTask : ITask
    {
        private const string DATE_FORMAT = "yyyy-MM-dd";

        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        [StringProperty("FormContextManufacturer", null, ToolTip = "FormContextManufacturerToolTip", Mandatory = true)]
        public string ManufacturerName { get; set; }

        [SpecialDate("FormSpecialDateTimeSpan")]
        public SpecialDateRelativeToToday SpecialDate { get; set; }

        [CSVDelimiterProperty("FormDelimiter")]
        public string CsvDelimiter { get; set; }

        [PathProperty("FormFilePath", Mandatory = true)]
        public string ExportPath { get; set; }

        public void Run()
        {
            var dataCollection = DataCollection.CurrentInstance;

            var processes = ProcessSqlFilter.FilterNamed(dataCollection, hideCancelled: true,
                variations: new List<ProcessVariation> { ProcessVariation.Order, ProcessVariation.Invoice },
                startDate: SpecialDate.GetStart(null), endDate: SpecialDate.GetEnd(null),
                dateSearchMode: ProcessFilterDateSearchMode.CreatedDate);

            var exportedFlag = FlagsController.GetFlags(processes, FlagType.NECOrderInventorySalesExported);
            processes = processes.Where(p => !exportedFlag.IsSet(p) && !p.IsDeleted).ToList();
            Position.LoadPositionsForProcesses(dataCollection.Configuration, dataCollection.Client, processes);

            var rows = new List<string[]>();
            var exportedProcesses = new List<Process>();
            foreach (var process in processes)
            {
                var recordType = process.ProcessVariation == ProcessVariation.Order ? "ORDER" : "SALES";
                var positions = process.Positions.Where(p => IsManufacturerArticle(p.ArticleSummary)).ToList();
                foreach (var position in positions)
                {
                    rows.Add(new[] { recordType, process.Date?.ToString(DATE_FORMAT), process.Identifier, process.Person?.Name,
                        position.ArticleNumber, position.ArticleSummary.NameTranslated ?? position.Name, position.ChargedAmount.ToString() });
                }
                if (positions.Any())
                {
                    exportedProcesses.Add(process);
                }
            }

            foreach (var summary in dataCollection.ArticleSummaries.Where(s => !s.IsDeleted && !s.IsArchived && IsManufacturerArticle(s)).ToList())
            {
                rows.Add(new[] { "INVENTORY", DateTime.Today.ToString(DATE_FORMAT), null, null,
                    summary.Barcode, summary.NameTranslated, summary.Amount.ToString() });
            }

            WriteExportFile(rows, GetExportFileName(ExportPath));

            // Flags are set only once the file is written, so a failed export is repeated next run.
            FlagsController.SetFlags(OwnerType.Process, exportedProcesses.Select(p => p.Hashcode), FlagType.NECOrderInventorySalesExported);
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        /// <summary>
        /// An article belongs to the manufacturer when its manufacturer or manufacturer name
        /// contains the configured name, ignoring case.
        /// </summary>
        private bool IsManufacturerArticle(ArticleSummary summary)
        {
            return summary != null && !string.IsNullOrEmpty(ManufacturerName)
                && ((summary.ManufacturerName?.IndexOf(ManufacturerName, StringComparison.OrdinalIgnoreCase) ?? -1) >= 0
                    || (summary.Manufacturer?.IndexOf(ManufacturerName, StringComparison.OrdinalIgnoreCase) ?? -1) >= 0);
        }

        /// <summary>
        /// Picks a file name that does not exist yet, so earlier exports are kept.
        /// </summary>
        private static string GetExportFileName(string exportPath)
        {
            var n = 1;
            var tag = "";
            string filePath;
            do
            {
                filePath = Path.Combine(exportPath, "NECOrderInventorySales-" + DateTime.Now.ToString(DATE_FORMAT) + tag + ".csv");
                tag = $".{n++}";
            }
            while (File.Exists(filePath));

            return filePath;
        }

        private void WriteExportFile(IEnumerable<string[]> rows, string exportFileName)
        {
            var configuration = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture)
            {
                // The form stores a tab as the two characters backslash and t.
                Delimiter = CsvDelimiter == "\\t" ? "\t" : CsvDelimiter,
                ShouldQuote = (field, context) => true,
                Encoding = Encoding.UTF8
            };

            using (var writer = new StreamWriter(exportFileName, false, Encoding.UTF8))
            using (var csv = new CsvWriter(writer, configuration))
            {
                foreach (var header in new[] { "Type", "Date", "Identifier", "Partner", "ArticleNumber", "Article", "Quantity" })
                {
                    csv.WriteField(header);
                }
                csv.NextRecord();

                foreach (var row in rows)
                {
                    foreach (var field in row)
                    {
                        csv.WriteField(field ?? string.Empty);
                    }
                    csv.NextRecord();
                }
            }
        }
    }
}
