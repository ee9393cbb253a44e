/*
 * Exports processes from a date range into an accounting file, as either CSV or Excel. The
 * constructor fixes the file name pattern, the export flag types and the default column list. Run
 * adjusts that list from the options, computes the file name and date range, and gathers the rows
 * through GetProcessesToExport. It then writes them with ExportExcelController or
 * ExportCSVController and finally hands the rows to FinishProcessExport. GetProcessesToExport
 * replaces each base result with the rows GetGroupedProcessesToExport builds from its charged
 * positions. GetReportFileName sets the file extension to match the chosen format.
 */
using CsvHelper.Configuration;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller.Export.Csv;
using IxriNo.DataWarehouse.Controller.Export.Excel;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class ProcessCSVExportTaskBmd : ProcessCSVExportTaskBase
    {
        #region Task properties
        [BooleanProperty("FormExportAsExcel", false)]
        public bool ExportAsExcel { get; set; }

        [BooleanProperty("FormFirstLineIsHeader", false)]
        public override bool FirstLineIsHeader { get; set; }

        [BooleanProperty("FormUseRelativeDocumentPaths", true)]
        public bool UseRelativeDocumentPaths { get; set; }

        [CSVDelimiterProperty("FormDelimiter")]
        public override string CsvDelimiter { get; set; }

        /// <summary>
        /// A blank value is replaced by dd.MM.yyyy again in Run; the format is handed to whichever
        /// export controller runs.
        /// </summary>
        [StringProperty("FormDateFormat", "dd.MM.yyyy", Mandatory = true)]
        public string DateFormat { get; set; }

        [PathProperty("FormFilePath")]
        public override string ExportPath { get; set; }

        /// <summary>
        /// The attribute lists INVOICE and INCOMINGINVOICE and marks the value optional; choosing
        /// Invoice makes Run drop the Process.Identifier column.
        /// </summary>
        [ProcessVariationProperty("FormProcessVariation", new[] { "INVOICE", "INCOMINGINVOICE" }, Mandatory = false)]
        public ProcessVariation ProcessVariation { get; set; }

        [DateProperty("FormDateStart", ToolTip = "ToolTipProcessCSVExportTaskBmdDateStart", Mandatory = true)]
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Run widens this date to the last second of that day before querying.
        /// </summary>
        [DateProperty("FormDateEnd", ToolTip = "ToolTipProcessCSVExportTaskBmdDateEnd", Mandatory = true)]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// This flag and the next two are passed unchanged to GetGroupedProcessesToExport for every
        /// process.
        /// </summary>
        [BooleanProperty("FormAutoCorrectDatevRoundingDifferences", false)]
        public bool AutoCorrectDatevRoundingDifferences { get; set; }

        [BooleanProperty("FormSkipZeroValueRows", false)]
        public bool SkipZeroValueRows { get; set; }

        [BooleanProperty("FormSHSwap", false, ToolTip = "ToolTipSHSwap")]
        public bool SwapSHForNegativeValues { get; set; }

        [BooleanProperty("FormAddDueDate", false)]
        public bool AddDueDate { get; set; }

        /// <summary>
        /// Set to null in the constructor.
        /// </summary>
        public override SpecialDateRelativeToToday SpecialDate { get; set; }

        #endregion

        /// <summary>
        /// Column list handed to the export controllers; Run adds and removes entries on this
        /// instance's list.
        /// </summary>
        public List<Property> ExportableProperties { get; set; }

        public ProcessCSVExportTaskBmd() : base()
        {
            // Placeholder pattern without an extension; GetReportFileName appends .csv or .xlsx
            // before handing it to the base implementation.
            FileName = "{0}-{1}-bmd";
            ExportInvoiceFlagType = FlagType.InvoiceExported;
            ExportCancelledInvoiceFlagType = FlagType.CancelledInvoiceExported;
            IncludeIncomingInvoices = true;

            SpecialDate = null;

            // Default column set, each entry pairing a PropertyName with the
            // PropertyTranslationCode used for it.
            ExportableProperties = new List<Property>
            {
                new Property
                {
                    PropertyName = "BMDAccountingType",
                    PropertyTranslationCode = "ExportAccountingType"
                },
                new Property
                {
                    PropertyName = "Process.Person.AccountNumber",
                    PropertyTranslationCode = "ExportAccount"
                },
                new Property
                {
                    PropertyName = "PositionsAccount.Number",
                    PropertyTranslationCode = "ExportCounterAccountShort"
                },
                new Property
                {
                    PropertyName = "Process.OriginalIdentifier",
                    PropertyTranslationCode = "ExportReceiptNumberShort"
                },
                new Property
                {
                    PropertyName = "Process.ReceiptDate",
                    PropertyTranslationCode = "GridReceiptDate"
                },
                new Property
                {
                    PropertyName = "BMDProcessVariation",
                    PropertyTranslationCode = "ExportAccountingSymbol"
                },
                new Property
                {
                    PropertyName = "BMDDebitCreditMark",
                    PropertyTranslationCode = "ExportAccountingCode"
                },
                new Property
                {
                    PropertyName = "PositionsTax.Value",
                    PropertyTranslationCode = "ExportPercent"
                },
                new Property
                {
                    PropertyName = "PositionsTax.TaxKey",
                    PropertyTranslationCode = "ExportTaxCode"
                },
                new Property
                {
                    PropertyName = "BMDTotalValue",
                    PropertyTranslationCode = "ExportSum"
                },
                new Property
                {
                    PropertyName = "BMDTaxValue",
                    PropertyTranslationCode = "ExportTax"
                },
                new Property
                {
                    PropertyName = "PositionsCostCenter.Number",
                    PropertyTranslationCode = "ExportCostCenterShort"
                },
                new Property
                {
                    PropertyName = "Process.Payment.Value",
                    PropertyTranslationCode = "ExportPaymentValueShort"
                },
                new Property
                {
                    PropertyName = "Process.Payment.Discount",
                    PropertyTranslationCode = "ExportPaymentDiscountShort"
                },
                new Property
                {
                    PropertyName = "Process.Payment.DiscountValue",
                    PropertyTranslationCode = "ExportPaymentDiscountValueShort"
                },
                new Property
                {
                    PropertyName = "Process.EventName",
                    PropertyTranslationCode = "GridText"
                },
                new Property
                {
                    PropertyName = "Process.Identifier",
                    PropertyTranslationCode = "ExportFreeTextFieldA3"
                },
                new Property
                {
                    PropertyName = "Process.ReceiptDocument",
                    PropertyTranslationCode = "ExportDocument"
                }
            };
        }

        public override void Run()
        {
            // The due date column is appended to the end of the list, after
            // Process.ReceiptDocument.
            if (AddDueDate)
            {
                ExportableProperties.Add(new Property { PropertyName = "Process.InvoiceDueDateColumn", PropertyTranslationCode = "GridInvoiceDueDate" });
            }

            string exportFilename = GetReportFileName(ExportPath, FileName);

            if (string.IsNullOrWhiteSpace(DateFormat))
            {
                DateFormat = "dd.MM.yyyy";
            }

            // For example, EndDate 31.01 00:00 becomes 31.01 23:59:59, so the whole end day is
            // included; StartDate is passed as set.
            DateTime? endDate = EndDate;
            if (endDate.HasValue)
            {
                endDate = endDate.Value.AddDays(1).AddSeconds(-1);
            }

            var processes = GetProcessesToExport(StartDate, endDate, ProcessVariation);

            // With Invoice selected, the Process.Identifier column is removed; for any other
            // variation, or none, it stays.
            if (ProcessVariation != null && ProcessVariation == ProcessVariation.Invoice)
            {
                var propertyIdentifier = ExportableProperties.FirstOrDefault(p =>
                    p.PropertyName == "Process.Identifier");

                if (propertyIdentifier != null)
                {
                    ExportableProperties.Remove(propertyIdentifier);
                }
            }

            var exportables = processes.Cast<IxriNo.DataWarehouse.Models.Export.IExportable>().ToList();

            if (ExportAsExcel)
            {
                var controller = new ExportExcelController(
                    DataCollection.CurrentInstance,
                    exportFilename,
                    ExportableProperties,
                    exportables
                ){
                    DateFormat = DateFormat,
                    TimeFormat = null,
                    UseRelativeDocumentPaths = UseRelativeDocumentPaths,
                    IgnoreFileExportSettings = true
                };

                // WriteHeadline runs before StartExport, so a requested header comes ahead of the
                // exported rows; Save is called last.
                if (FirstLineIsHeader) controller.WriteHeadline();
                controller.StartExport(true);
                controller.Save();
            }
            else
            {
                CsvConfiguration csvConfiguration = GetCsvConfiguration();

                // Overrides whatever quoting GetCsvConfiguration set, so every field is quoted.
                csvConfiguration.ShouldQuote = (field, context) => true;

                var controller = new ExportCSVController(
                    DataCollection.CurrentInstance,
                    exportFilename,
                    ExportableProperties,
                    exportables,
                    csvConfiguration
                ){
                    DateFormat = DateFormat,
                    TimeFormat = null,
                    FirstLineIsHeader = FirstLineIsHeader,
                    UseRelativeDocumentPaths = UseRelativeDocumentPaths,
                    IgnoreFileExportSettings = true
                };

                // Here the header choice travels as the controller's FirstLineIsHeader property
                // instead of a separate headline call.
                controller.Export(false);
            }

            // Runs after either file has been written and receives the grouped rows from
            // GetProcessesToExport.
            FinishProcessExport(processes);
        }

        /// <summary>
        /// Each base result keeps only positions that are not helpers, are effectively charged and
        /// have a non-zero TotalNet. GetGroupedProcessesToExport turns the process and those
        /// positions into zero or more rows, using the rounding, zero-row and sign-swap options.
        /// </summary>
        protected override List<ProcessInvoiceExportHelper> GetProcessesToExport(DateTime? start, DateTime? end, ProcessVariation processVariation = null, Client client = null)
        {
            List<ProcessInvoiceExportHelper> processesToExport = base.GetProcessesToExport(start, end, processVariation, client);
            var groupedProcessesToExport = new List<ProcessInvoiceExportHelper>();

            foreach (var processToExport in processesToExport)
            {
                var chargedPositions = processToExport.Process.Positions
                    .Where(p => !p.IsHelperPosition && p.IsChargedEffective && p.TotalNet != 0).ToList();

                groupedProcessesToExport.AddRange(GetGroupedProcessesToExport(processToExport, chargedPositions, AutoCorrectDatevRoundingDifferences,
                    SkipZeroValueRows, SwapSHForNegativeValues));
            }

            return groupedProcessesToExport;
        }

        /// <summary>
        /// Only the extension changes: {0}-{1}-bmd becomes {0}-{1}-bmd.xlsx for Excel and
        /// {0}-{1}-bmd.csv otherwise, and Path.ChangeExtension replaces any extension already
        /// present.
        /// </summary>
        protected override string GetReportFileName(string exportPath, string fileName)
        {
            if (ExportAsExcel)
            {
                fileName = System.IO.Path.ChangeExtension(fileName, "xlsx");
            }
            else
            {
                fileName = System.IO.Path.ChangeExtension(fileName, "csv");
            }

            return base.GetReportFileName(exportPath, fileName);
        }
    }
}
