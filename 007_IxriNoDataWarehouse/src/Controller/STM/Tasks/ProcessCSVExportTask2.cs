/*
 * Exports accounting processes from a date range to one CSV or Excel file, with the columns
 * described by a list of properties. Run adds the optional due-date column, builds the file name,
 * extends the end date to the end of its day and loads the processes through the overridden
 * GetProcessesToExport. It then writes them through either ExportExcelController or
 * ExportCSVController and passes the same process list to FinishProcessExport.
 * GetProcessesToExport keeps only each process's effective, non-helper positions that have an
 * account and a nonzero net total. GetReportFileName picks the file extension from ExportAsExcel,
 * so that flag must be set before Run is called.
 */
using CsvHelper.Configuration;
using IxriNo.DataWarehouse.Controller.Export.Csv;
using IxriNo.DataWarehouse.Controller.Export.Excel;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// The settings below are read in Run; FirstLineIsHeader, CsvDelimiter, ExportPath and
    /// SpecialDate override members of ProcessCSVExportTaskBase.
    /// </summary>
    public class ProcessCSVExportTask2 : ProcessCSVExportTaskBase
    {
        /// <summary>
        /// Chooses the output format in Run and also the extension in GetReportFileName, so both
        /// places follow this one flag.
        /// </summary>
        [BooleanProperty("FormExportAsExcel", false)]
        public bool ExportAsExcel { get; set; }

        [BooleanProperty("FormFirstLineIsHeader", false)]
        public override bool FirstLineIsHeader { get; set; }

        [BooleanProperty("FormUseRelativeDocumentPaths", true)]
        public bool UseRelativeDocumentPaths { get; set; }

        [CSVDelimiterProperty("FormDelimiter")]
        public override string CsvDelimiter { get; set; }

        /// <summary>
        /// Although this setting is mandatory with a default, Run still replaces a blank value with
        /// the same default before exporting.
        /// </summary>
        [StringProperty("FormDateFormat", "yyyy-MM-dd", Mandatory = true)]
        public string DateFormat { get; set; }

        [PathProperty("FormFilePath")]
        public override string ExportPath { get; set; }

        [SpecialDate("FormSpecialDateTimeSpan")]
        public override SpecialDateRelativeToToday SpecialDate { get; set; }

        /// <summary>
        /// Passed unchanged as the range start; a null value is handed to the base query as null.
        /// </summary>
        [DateProperty("FormDateStart", ToolTip = "ToolTipProcessCSVExportTask2DateStart")]
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Only the date part matters in practice, because Run moves this value to the last second
        /// of its day before querying.
        /// </summary>
        [DateProperty("FormDateEnd", ToolTip = "ToolTipProcessCSVExportTask2DateEnd")]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Passed through to GetGroupedProcessesToExport together with SkipZeroValueRows and
        /// SwapSHForNegativeValues.
        /// </summary>
        [BooleanProperty("FormAutoCorrectDatevRoundingDifferences", false)]
        public bool AutoCorrectDatevRoundingDifferences { get; set; }

        [BooleanProperty("FormSkipZeroValueRows", false)]
        public bool SkipZeroValueRows { get; set; }

        [BooleanProperty("FormSHSwap", false, ToolTip = "ToolTipSHSwap")]
        public bool SwapSHForNegativeValues { get; set; }

        /// <summary>
        /// When true, Run appends the due-date column to ExportableProperties.
        /// </summary>
        [BooleanProperty("FormAddDueDate", false)]
        public bool AddDueDate { get; set; }

        /// <summary>
        /// The export columns; each PropertyName is a path on the exported object, and the
        /// translation code labels the header.
        /// </summary>
        public List<Property> ExportableProperties { get; set; }

        /// <summary>
        /// Sets the base file-name pattern, the flags used for exported and cancelled invoices, and
        /// includes incoming invoices, then defines eleven default columns.
        /// </summary>
        public ProcessCSVExportTask2()
        {
            // Has no extension; for example, Path.ChangeExtension in GetReportFileName turns it
            // into "{0}-{1}-processes.csv".
            FileName = "{0}-{1}-processes";
            ExportInvoiceFlagType = FlagType.InvoiceExported;
            ExportCancelledInvoiceFlagType = FlagType.CancelledInvoiceExported;
            IncludeIncomingInvoices = true;
            ExportableProperties = new List<Property>
            {
                new Property
                {
                    // Debit and credit values come from separate export columns of the process.
                    PropertyName = "Process.DebitValueExportColumn",
                    PropertyTranslationCode = "GridDebit"
                },
                new Property
                {
                    PropertyName = "Process.CreditValueExportColumn",
                    PropertyTranslationCode = "GridCredit"
                },
                new Property
                {
                    PropertyName = "PositionsAccount.Number",
                    PropertyTranslationCode = "GridCounterAccount"
                },
                new Property
                {
                    PropertyName = "PositionsTax.TaxKey",
                    PropertyTranslationCode = "GridTaxKey"
                },
                new Property
                {
                    PropertyName = "Process.CounterCostCenter.Number",
                    PropertyTranslationCode = "GridCounterCostCenterNumber"
                },
                new Property
                {
                    PropertyName = "Process.OriginalIdentifier",
                    PropertyTranslationCode = "GridReceiptNumber1"
                },
                new Property
                {
                    PropertyName = "Process.IsCancelProcess",
                    PropertyTranslationCode = "GridReceiptNumber2"
                },
                new Property
                {
                    PropertyName = "Process.ReceiptDate",
                    PropertyTranslationCode = "GridDate"
                },
                new Property
                {
                    PropertyName = "Process.Person.AccountNumber",
                    PropertyTranslationCode = "GridCustomerAccountNumber"
                },
                new Property
                {
                    PropertyName = "Process.CostCenter.Number",
                    PropertyTranslationCode = "GridCostCenterNumber"
                },
                new Property
                {
                    PropertyName = "Process.FinancialAccountingExportText",
                    PropertyTranslationCode = "GridText"
                }
            };
        }

        /// <summary>
        /// The order matters: the column list must be complete and the file name known before
        /// either controller is created.
        /// </summary>
        public override void Run()
        {
            if (AddDueDate)
            {
                // Appended after the eleven default properties and kept in the list, so a later
                // Run on the same instance adds it again.
                ExportableProperties.Add(new Property
                {
                    PropertyName = "Process.InvoiceDueDateColumn",
                    PropertyTranslationCode = "GridInvoiceDueDate"
                });
            }

            // Calls this class's override, so the path already ends in .xlsx or .csv.
            string path = GetReportFileName(ExportPath, FileName);

            // Protects the controllers from an empty format when the stored setting is blank or
            // whitespace.
            if (string.IsNullOrWhiteSpace(DateFormat))
                DateFormat = "yyyy-MM-dd";

            // Enddatum um einen Tag erhöhen und eine Sekunde abziehen um die Endzeit des Tages vom Enddatum zu bekommen.
            DateTime? end = EndDate;

            // A null EndDate stays null; otherwise midnight of day D becomes 23:59:59 on day D, so
            // all of D is included.
            if (end.HasValue)
                end = end.Value.AddDays(1).AddSeconds(-1);

            // Virtual dispatch reaches the filtering override below, with no process variation and
            // no client.
            List<ProcessInvoiceExportHelper> processes = GetProcessesToExport(StartDate, end);
            // Both controllers accept IExportable items; the typed list is kept for
            // FinishProcessExport.
            List<IExportable> exportables = processes.Cast<IExportable>().ToList();

            if (ExportAsExcel)
            {
                // Uses the current data collection, the computed path and the same column list as
                // the CSV branch.
                ExportExcelController exportController = new ExportExcelController(DataCollection.CurrentInstance, path,
                    ExportableProperties, exportables);

                exportController.DateFormat = DateFormat;
                exportController.TimeFormat = null;
                exportController.UseRelativeDocumentPaths = UseRelativeDocumentPaths;
                exportController.IgnoreFileExportSettings = true;
                // The headline is written before StartExport so it becomes the first row.
                if (FirstLineIsHeader) exportController.WriteHeadline();
                exportController.StartExport(true);
                exportController.Save();
            }
            else
            {
                CsvConfiguration csvConfiguration = GetCsvConfiguration();
                // Forces quoting of every field, whatever its content.
                csvConfiguration.ShouldQuote = (field, context) => true;

                // The header choice is passed as a property here instead of the explicit
                // WriteHeadline call used in the Excel branch.
                ExportCSVController exportController = new ExportCSVController(DataCollection.CurrentInstance, path,
                    ExportableProperties, exportables, csvConfiguration, false, null)
                {
                    DateFormat = DateFormat,
                    TimeFormat = null,
                    FirstLineIsHeader = FirstLineIsHeader,
                    UseRelativeDocumentPaths = UseRelativeDocumentPaths,
                    IgnoreFileExportSettings = true
                };

                exportController.Export(false);
            }

            // Exportierung dokumentieren
            FinishProcessExport(processes);
        }

        /// <summary>
        /// Die Prozesse aufgrunddessen eingegrenzt werden, ob die Werte in der Datev-Exportprognose gültig sind, da in
        /// diesem Export versucht wird Rundungsunterschiede auszugleichen.
        /// </summary>
        /// <param name="start">Start-Datum</param>
        /// <param name="end">End-Datum</param>
        /// <param name="processVariation">Prozessvariation, die überprüft werden soll</param>
        /// <param name="client">Mandant, der als Ziel der Exportierung dient</param>
        /// <returns>Liste mit gültigen Prozessen</returns>
        protected override List<ProcessInvoiceExportHelper> GetProcessesToExport(DateTime? start, DateTime? end, ProcessVariation processVariation = null, Client client = null)
        {
            // Prozesse, die im Zeitraum liegen und prinzipiell potentiell mit der ausgewählten Exportvariante kompatibel sind.
            List<ProcessInvoiceExportHelper> allProcesses = base.GetProcessesToExport(start, end, processVariation, client);

            // Jetzt müssen wir noch überprüfen, ob die Beträge auch mit dem jeweiligen Process ankompatibel sind.
            List<ProcessInvoiceExportHelper> processesToExport = new List<ProcessInvoiceExportHelper>();

            // Alle Prozesse, die in den Zeitraum fallen durchgehen
            foreach (ProcessInvoiceExportHelper processInvoiceExportHelper in allProcesses)
            {
                // Die wirksam berechneten Positionen mit Sachkonto und einem Nettobetrag ungleich 0 holen
                List<Position> validPositions = processInvoiceExportHelper.Process.Positions
                    .Where(p => !p.IsHelperPosition &&
                                p.IsChargedEffective &&
                                p.Account != null &&
                                p.TotalNet != 0m).ToList();

                // Each source process can contribute any number of helpers, so the result is not
                // one-to-one with the processes in the range; the three option flags decide
                // grouping, rounding correction, zero rows and debit/credit swapping.
                processesToExport.AddRange(GetGroupedProcessesToExport(processInvoiceExportHelper, validPositions,
                    AutoCorrectDatevRoundingDifferences, SkipZeroValueRows, SwapSHForNegativeValues));
            }

            // Can be empty when no process in the range has a qualifying position.
            return processesToExport;
        }

        /// <summary>
        /// Generiert für die Exportdatei den Namen.
        /// </summary>
        /// <param name="exportPath">Pfad</param>
        /// <param name="fileName">Dateiname</param>
        /// <returns>Gesamter Dateiname</returns>
        protected override string GetReportFileName(string exportPath, string fileName)
        {
            // ChangeExtension replaces an existing extension or appends one; the base method then
            // combines the result with the export path.
            if (ExportAsExcel)
                fileName = Path.ChangeExtension(fileName, "xlsx");
            else
                fileName = Path.ChangeExtension(fileName, "csv");

            return base.GetReportFileName(exportPath, fileName);
        }
    }
}
