/*
 * Exports invoice bookings for a date range as a DATEV-style CSV or Excel file, then marks the
 * exported processes through the base class. Run picks the file name, widens the end date to cover
 * the whole day and collects export rows through GetProcessesToExport. That method adds one
 * cash-payment row per qualifying process to the grouped position rows. ExportableProperties fixes
 * which properties are handed to the exporter, and in what order. It is built at construction and
 * rebuilt by OnScheduled, so changes to HideTaxKey, AddDueDate or
 * AddCreditNoteCanceledSourceIdentifier only take effect after a rebuild.
 */
using CsvHelper.Configuration;
using IxriNo.DataWarehouse.Controller.Export.Csv;
using IxriNo.DataWarehouse.Controller.Export.Excel;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class ProcessCSVExportTaskDatev : ProcessCSVExportTaskBase, IScheduledTaskCallbacks
    {
        [ClientProperty("FormClient")]
        public Client Client { get; set; }

        [BooleanProperty("FormExportAsExcel", false)]
        public bool ExportAsExcel { get; set; }

        [BooleanProperty("FormFirstLineIsHeader", false)]
        public override bool FirstLineIsHeader { get; set; }

        [BooleanProperty("FormUseRelativeDocumentPaths", true)]
        public bool UseRelativeDocumentPaths { get; set; }

        [CSVDelimiterProperty("FormDelimiter")]
        public override string CsvDelimiter { get; set; }

        [StringProperty("FormDateFormat", "dd.MM.yyyy", Mandatory = true)]
        public string DateFormat { get; set; }

        [PathProperty("FormFilePath")]
        public override string ExportPath { get; set; }

        [ProcessVariationProperty("FormProcessVariation", new string[] { "INVOICE", "INCOMINGINVOICE" }, Mandatory = false)]
        public ProcessVariation ProcessVariation { get; set; } = null;

        [SpecialDate("FormSpecialDateTimeSpan")]
        public override SpecialDateRelativeToToday SpecialDate { get; set; } = null;

        [DateProperty("FormDateStart", ToolTip = "ToolTipProcessCSVExportTaskDatevDateStart")]
        public System.DateTime? StartDate { get; set; }

        [DateProperty("FormDateEnd", ToolTip = "ToolTipProcessCSVExportTaskDatevDateEnd")]
        public System.DateTime? EndDate { get; set; }

        [BooleanProperty("FormAutoCorrectDatevRoundingDifferences", false)]
        public bool AutoCorrectDatevRoundingDifferences { get; set; }

        [BooleanProperty("FormSkipZeroValueRows", false)]
        public bool SkipZeroValueRows { get; set; }

        [BooleanProperty("FormSHSwap", false, ToolTip = "ToolTipSHSwap")]
        public bool SwapSHForNegativeValues { get; set; }

        [BooleanProperty("FormHideTaxKey", false)]
        public bool HideTaxKey { get; set; }

        [BooleanProperty("FormAddDueDate", false)]
        public bool AddDueDate { get; set; }

        [BooleanProperty("FormCreditNoteCanceledSourceIdentifier", false)]
        public bool AddCreditNoteCanceledSourceIdentifier { get; set; }

        public List<Property> ExportableProperties { get; set; }

        public ProcessCSVExportTaskDatev()
        {
            // GetReportFileName adds the .csv or .xlsx extension to this pattern at run time.
            FileName = "{0}-{1}-datev";
            ExportInvoiceFlagType = FlagType.InvoiceExported;
            ExportCancelledInvoiceFlagType = FlagType.CancelledInvoiceExported;
            IncludeIncomingInvoices = true;

            // At construction the boolean options still hold false, so this first list includes
            // the tax key column and leaves out the optional due-date and credit-note columns
            // until OnScheduled rebuilds it.
            CreateExportablePropertiesList();
        }

        public void OnScheduled()
        {
            // Rebuilds the list once the configured option values are set, and restores the
            // RootIdentifier column if an earlier incoming-invoice run removed it.
            CreateExportablePropertiesList();
        }

        public void CreateExportablePropertiesList()
        {
            // Total and debit/credit mark always lead the list; the column order below is the
            // order passed to both exporters.
            ExportableProperties = new List<Property>
            {
                new Property()
                { PropertyName = nameof(ProcessInvoiceExportHelper.TotalValue), PropertyTranslationCode = "ExportTotal" },
                new Property()
                { PropertyName = nameof(ProcessInvoiceExportHelper.DebitCreditMark), PropertyTranslationCode = "GridDebitCreditMark" },
            };
            // The tax key column sits between the debit/credit mark and the counter account only
            // while HideTaxKey is false at build time.
            if (!HideTaxKey)
            {
                ExportableProperties.Add(
                new Property()
                { PropertyName = $"{nameof(ProcessInvoiceExportHelper.PositionsTax)}.{nameof(Tax.TaxKey)}", PropertyTranslationCode = "GridTaxKey" }
            );
            }

            ExportableProperties.Add(
                new Property()
                { PropertyName = $"{nameof(ProcessInvoiceExportHelper.PositionsAccount)}.{nameof(Account.Number)}", PropertyTranslationCode = "GridCounterAccount" }
            );
            ExportableProperties.Add(
                new Property()
                { PropertyName = $"{nameof(Process)}.OriginalIdentifier", PropertyTranslationCode = "GridReceiptNumber1" }
            );
            ExportableProperties.Add(
                new Property()
                { PropertyName = $"{nameof(Process)}.{nameof(Process.ReceiptDate)}", PropertyTranslationCode = "GridDate" }
            );
            ExportableProperties.Add(
                new Property()
                { PropertyName = $"{nameof(Process)}.{nameof(Process.Person)}.{nameof(Person.AccountNumber)}", PropertyTranslationCode = "GridCustomerAccountNumber" }
            );
            ExportableProperties.Add(
                new Property()
                { PropertyName = $"{nameof(ProcessInvoiceExportHelper.PositionsCostCenter)}.{nameof(CostCenter.Number)}", PropertyTranslationCode = "GridCostCenterNumber" }
            );
            ExportableProperties.Add(
                new Property()
                { PropertyName = $"{nameof(Process)}.{nameof(Process.EventName)}", PropertyTranslationCode = "ExportCommission" }
            );
            ExportableProperties.Add(
                new Property()
                { PropertyName = $"{nameof(Process)}.{nameof(Process.Person)}.{nameof(Person.CompanyFirstnameLastname)}", PropertyTranslationCode = "GridText" }
            );
            ExportableProperties.Add(
                new Property()
                { PropertyName = $"{nameof(Process)}.{nameof(Process.ReceiptDocument)}", PropertyTranslationCode = "ExportReceiptDocument" }
            );
            ExportableProperties.Add(
                new Property()
                { PropertyName = $"{nameof(Process)}.RootIdentifier", PropertyTranslationCode = "GridCounterCostCenterNumber" }
            );
            ExportableProperties.Add(
                new Property()
                { PropertyName = $"{nameof(Process)}.{nameof(Process.IsCancelProcess)}", PropertyTranslationCode = "IsCancelled" }
            );
            ExportableProperties.Add(
                new Property()
                { PropertyName = $"{nameof(Process)}.{nameof(Process.DeliveryDate)}", PropertyTranslationCode = "GridDeliveryDate" }
            );

            // Optional columns are appended last, so enabling them never shifts the position of
            // the fixed columns.
            if (AddDueDate)
            {
                ExportableProperties.Add(
                    new Property()
                    { PropertyName = $"{nameof(Process)}.{nameof(Process.InvoiceDueDateColumn)}", PropertyTranslationCode = "GridInvoiceDueDate" }
                );
            }

            if (AddCreditNoteCanceledSourceIdentifier)
            {
                ExportableProperties.Add(
                    new Property()
                    { PropertyName = $"{nameof(Process)}.CreditNoteCanceledSourceIdentifier", PropertyTranslationCode = "GridInvoiceNumber" }
                );
            }
        }

        public override void Run()
        {
            // The extension depends on ExportAsExcel, so that option must be set before Run.
            string filePath = GetReportFileName(ExportPath, this.FileName);

            // A blank configured format falls back to the same default as the property attribute,
            // so dates are never written with an empty format.
            if (string.IsNullOrWhiteSpace(DateFormat))
            {
                DateFormat = "dd.MM.yyyy";
            }

            var endDate = EndDate;

            if (endDate != null)
            {
                // Makes the end date inclusive: a value of 31.01. 00:00:00 becomes 31.01.
                // 23:59:59, so processes from that whole day are selected.
                endDate = endDate.Value.AddDays(1).AddSeconds(-1);
            }

            var processesToExport = GetProcessesToExport(StartDate, endDate, ProcessVariation, Client);

            // For incoming invoices the RootIdentifier column is dropped. The removal changes the
            // shared list, so it stays gone for later runs until the list is rebuilt.
            if (ProcessVariation == ProcessVariation.IncomingInvoice)
            {
                var rootIdentifierProperty = ExportableProperties.FirstOrDefault(p => p.PropertyName == $"{nameof(Process)}.RootIdentifier");
                if (rootIdentifierProperty != null)
                {
                    ExportableProperties.Remove(rootIdentifierProperty);
                }
            }

            var exportables = processesToExport.Cast<IExportable>().ToList();

            if (ExportAsExcel)
            {
                var exporter = new ExportExcelController(DataCollection.CurrentInstance, filePath, ExportableProperties, exportables);
                {
                    exporter.DateFormat = DateFormat;
                    exporter.TimeFormat = null;
                    exporter.UseRelativeDocumentPaths = UseRelativeDocumentPaths;
                    exporter.IgnoreFileExportSettings = true;

                    // The headline has to be written before StartExport so that it ends up above
                    // the data rows.
                    if (FirstLineIsHeader)
                    {
                        exporter.WriteHeadline();
                    }

                    exporter.StartExport(true);
                    exporter.Save();
                }
            }
            else
            {
                var configurationCsv = GetCsvConfiguration();
                // Every field is quoted, whatever its content.
                configurationCsv.ShouldQuote = (field, context) => true;
                var exporter = new ExportCSVController(DataCollection.CurrentInstance, filePath, ExportableProperties, exportables, configurationCsv)
                {
                    DateFormat = DateFormat,
                    TimeFormat = null,
                    FirstLineIsHeader = FirstLineIsHeader,
                    UseRelativeDocumentPaths = UseRelativeDocumentPaths,
                    IgnoreFileExportSettings = true
                };

                exporter.Export(false);
            }

            // Runs only after the file has been written, so a failed export leaves the processes
            // unmarked.
            FinishProcessExport(processesToExport);
        }

        protected override List<ProcessInvoiceExportHelper> GetProcessesToExport(System.DateTime? start, System.DateTime? end, ProcessVariation processVariation = null, Client client = null)
        {
            // The base selection supplies one helper per process. This override replaces those
            // helpers with position-grouped rows plus optional cash rows.
            var processesToExport = base.GetProcessesToExport(start, end, processVariation, client);

            // Cash rows are collected apart from the others and appended after every grouped row,
            // so all of them come at the end of the export.
            var cashExportHelpers = new List<ProcessInvoiceExportHelper>();

            var exportHelperList = new List<ProcessInvoiceExportHelper>();
            foreach (var item in processesToExport)
            {
                // Only the first payment booked to a cash bank account is used, even if a process
                // has several cash payments.
                var cashBankAccount = item.Process.ProcessPayments.Where(p => p.BankAccount != null && p.BankAccount.IsCash).FirstOrDefault();

                // The null-conditional check treats a process without a Payment as non-cash, so it
                // gets no cash row.
                if (item.Process.Payment?.IsCash == true && cashBankAccount != null)
                {
                    var cashExportHelper = new ProcessInvoiceExportHelper();
                    cashExportHelper.FlagType = ExportInvoiceFlagType;
                    cashExportHelper.Process = item.Process;
                    cashExportHelper.PositionsAccount = new Account();
                    // The account number comes from the cash bank account the payment was booked to.
                    cashExportHelper.PositionsAccount.Number = cashBankAccount.BankAccount.AccountingAccountNumber;
                    cashExportHelper.TotalValue = cashBankAccount.Value;

                    // Worked cases: +50 always gives "H" with 50; -50 without swapping gives "H"
                    // with -50; -50 with swapping gives "S" with 50. A value of 0 with swapping
                    // enabled matches neither branch and leaves the override unset.
                    if (cashBankAccount.Value > 0 || !SwapSHForNegativeValues)
                    {
                        cashExportHelper.OverrideDedebitCreditMark = "H";
                    }
                    else if (cashBankAccount.Value < 0 && SwapSHForNegativeValues)
                    {
                        cashExportHelper.OverrideDedebitCreditMark = "S";
                        cashExportHelper.TotalValue = cashExportHelper.TotalValue * -1;
                    }

                    cashExportHelpers.Add(cashExportHelper);
                }

                // Keeps non-helper positions whose charge is effective, and keeps down-payment
                // positions whatever their helper or charge state.
                var positions = item.Process.Positions.Where(p => (!p.IsHelperPosition && p.IsChargedEffective == true) || p.PositionType == PositionType.DownPayment).ToList();

                // Rounding correction, zero-row skipping and S/H swapping for these rows are all
                // delegated to the grouping helper in the base class.
                exportHelperList.AddRange(GetGroupedProcessesToExport(item, positions, AutoCorrectDatevRoundingDifferences, SkipZeroValueRows, SwapSHForNegativeValues));
            }

            exportHelperList.AddRange(cashExportHelpers);

            return exportHelperList;
        }

        protected override string GetReportFileName(string exportPath, string fileName)
        {
            if (ExportAsExcel)
            {
                // ChangeExtension appends the extension when the pattern has none, for example
                // turning "{0}-{1}-datev" into "{0}-{1}-datev.xlsx".
                fileName = Path.ChangeExtension(fileName, "xlsx");
            }
            else
            {
                fileName = Path.ChangeExtension(fileName, "csv");
            }

            return base.GetReportFileName(exportPath, fileName);
        }
    }
}
