/*
 * Runs as a scheduled task that writes non-cancelled orders to a CSV or Excel file. The orders can
 * be limited to one client and to a date span relative to today. Run first builds a file name that
 * no existing file uses. It then loads the matching orders with their project root process and
 * incoming invoices, and wraps each one in an OrderExportHelper. The export controllers are given
 * the columns in ExportableProperties, and each helper resolves a column's property name to a
 * value. The remaining settings come from the attributed properties, while the constructor sets
 * FileName and the column list.
 */
using System;
using System.Collections.Generic;
using System.IO;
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

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class OrderExportTask : ITask
    {
        /// <summary>
        /// Optional; when null, orders of every client are exported.
        /// </summary>
        [ClientProperty(label: "FormClient")]
        public Client Client { get; set; }

        [BooleanProperty(label: "FormExportAsExcel", defaultValue: false)]
        public bool ExportAsExcel { get; set; }

        [BooleanProperty(label: "FormFirstLineIsHeader", defaultValue: false)]
        public bool FirstLineIsHeader { get; set; }

        /// <summary>
        /// A stored value of a backslash followed by t is turned into a real tab character; any
        /// other value is used as the delimiter unchanged.
        /// </summary>
        [CSVDelimiterProperty(label: "FormDelimiter")]
        public string CsvDelimiter { get; set; }

        /// <summary>
        /// Run falls back to this same format when the value is blank.
        /// </summary>
        [StringProperty(label: "FormDateFormat", defaultValue: "dd.MM.yyyy", Mandatory = true)]
        public string DateFormat { get; set; }

        [PathProperty(label: "FormFilePath")]
        public string ExportPath { get; set; }

        /// <summary>
        /// Optional; when null, no date bounds are applied to the orders.
        /// </summary>
        [SpecialDate(label: "FormSpecialDateTimeSpan", Mandatory = false)]
        public SpecialDateRelativeToToday SpecialDate { get; set; }

        /// <summary>
        /// Composite format string: {0} is filled with today's date as yyyy_MM_dd, and the
        /// extension is set by the export type. So {0}_Orders becomes, for example, the date
        /// followed by _Orders.csv.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Each entry pairs a key understood by OrderExportHelper.GetProperty with a translation
        /// code for its header. Keys prefixed Process. read from the order and ProjectProcess. from
        /// the project root process, while the two Concated keys join incoming invoice values.
        /// </summary>
        public List<Property> ExportableProperties { get; set; }

        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior
        {
            get { return FailureBehavior.Default; }
        }

        public OrderExportTask()
        {
            FileName = "{0}_Orders";

            ExportableProperties = new List<Property>
            {
                new Property { PropertyName = "Process.Client", PropertyTranslationCode   = "GridClient" },
                new Property { PropertyName = "Process.OriginalIdentifier"              , PropertyTranslationCode   = "GridIdentifier" },
                new Property { PropertyName = "Process.ProcessStatus"                   , PropertyTranslationCode   = "GridProcessStatus" },
                new Property { PropertyName = "Process.Date"                            , PropertyTranslationCode   = "GridDate" },
                new Property { PropertyName = "Process.ExpectedInvoiceDate"             , PropertyTranslationCode   = "GridExpectedInvoiceDate" },
                new Property { PropertyName = "Process.SubtotalDiscountedPrecalculatedNormalizedColumn", PropertyTranslationCode   = "GridSubtotalDiscountedPrecalculatedNormalized"},
                new Property { PropertyName = "Process.SubtotalDiscountedPrecalculatedColumn"  , PropertyTranslationCode   = "GridSubtotalDiscounted"},
                new Property { PropertyName = "Process.TotalPrecalculatedNormalizedColumn"      , PropertyTranslationCode   = "GridTotalPrecalculatedNormalized"},
                new Property { PropertyName = "Process.TotalPrecalculatedColumn"                , PropertyTranslationCode   = "GridTotal"},
                new Property { PropertyName = "Process.Currency.IsoCode"                , PropertyTranslationCode   = "GridCurrency" },
                new Property { PropertyName = "ProjectProcess.OriginalIdentifier"       , PropertyTranslationCode   = "GridProjectNumber" },
                new Property { PropertyName = "Process.DeliveryDate"                    , PropertyTranslationCode   = "GridDeliveryDate"},
                new Property { PropertyName = "Process.Payment"                         , PropertyTranslationCode   = "GridPayUntil"},
                new Property { PropertyName = "Process.ExpectedInvoiceDueDate"          , PropertyTranslationCode   = "GridInvoiceDueDate"},
                new Property { PropertyName = "Process.ExpectedSkontoValidity"          , PropertyTranslationCode   = "SkontoValidity"},
                new Property { PropertyName = "Process.SubtotalDiscountedSkontoPrecalculatedNormalizedColumn", PropertyTranslationCode   = "GridSubtotalDiscountedSkontoPrecalculatedNormalizedColumn"},
                new Property { PropertyName = "Process.SubtotalDiscountedSkontoPrecalculatedColumn"  , PropertyTranslationCode   = "GridSubtotalDiscountedSkontoPrecalculatedColumn"},
                new Property { PropertyName = "Process.TotalSkontoPrecalculatedNormalizedColumn"      , PropertyTranslationCode   = "GridTotalSkontoPrecalculatedNormalizedColumn"},
                new Property { PropertyName = "Process.TotalSkontoPrecalculatedColumn"                , PropertyTranslationCode   = "GridTotalSkontoPrecalculatedColumn"},
                new Property { PropertyName = "ConcatedIncomingInvoiceReceiptNumbers"   , PropertyTranslationCode   = "GridIncomingInvoiceReceiptNumbers"},
                new Property { PropertyName = "ConcatedIncomingInvoiceIdentifiers"      , PropertyTranslationCode   = "GridIncomingInvoiceIdentifiers"},
                new Property { PropertyName = "Process.TotalInvoicedNetPrecalculatedNormalizedColumn"    , PropertyTranslationCode = "GridTotalInvoicedNetPrecalculatedNormalized"},
                new Property { PropertyName = "Process.TotalInvoicedNetPrecalculatedColumn"              , PropertyTranslationCode = "GridTotalInvoicedNetPrecalculated"},
                new Property { PropertyName = "Process.TotalInvoicedGrossPrecalculatedNormalizedColumn"  , PropertyTranslationCode = "GridTotalInvoicedGrossPrecalculatedNormalized"},
                new Property { PropertyName = "Process.TotalInvoicedGrossPrecalculatedColumn"            , PropertyTranslationCode = "GridTotalInvoicedGrossPrecalculated"},
                new Property { PropertyName = "Process.TotalNotInvoicedNetPrecalculatedNormalizedColumn"  , PropertyTranslationCode = "GridTotalNotInvoicedNetPrecalculatedNormalized"},
                new Property { PropertyName = "Process.TotalNotInvoicedNetPrecalculatedColumn"            , PropertyTranslationCode = "GridTotalNotInvoicedNetPrecalculated"},
                new Property { PropertyName = "Process.TotalNotInvoicedGrossPrecalculatedNormalizedColumn", PropertyTranslationCode = "GridTotalNotInvoicedGrossPrecalculatedNormalized"},
                new Property { PropertyName = "Process.TotalNotInvoicedGrossPrecalculatedColumn"          , PropertyTranslationCode = "GridTotalNotInvoicedGrossPrecalculated"},
                new Property { PropertyName = "Process.CurrencyExchangeFactor"          , PropertyTranslationCode = "GridCurrencyExchangeFactor" },
            };
        }

        public void Run()
        {
            // The file name is chosen before any data is loaded, and its date comes from the clock
            // at this point.
            var reportFileName = GetReportFileName(ExportPath, FileName);

            if (string.IsNullOrWhiteSpace(DateFormat))
            {
                DateFormat = "dd.MM.yyyy";
            }

            DateTime? start = null;
            DateTime? end = null;

            if (SpecialDate != null)
            {
                start = SpecialDate.GetStart();
                end = SpecialDate.GetEnd();
            }

            // Cast so that both export controllers are given a list of IExportable.
            var processesToExport = GetProcessesToExport(start, end).Cast<IExportable>().ToList();

            if (ExportAsExcel)
            {
                var export = new ExportExcelController(DataCollection.CurrentInstance, reportFileName, ExportableProperties, processesToExport);
                export.DateFormat = DateFormat;
                export.TimeFormat = null;
                // The headline is written only when FirstLineIsHeader is set, and before
                // StartExport and Save are called.
                if (FirstLineIsHeader) export.WriteHeadline();

                export.StartExport(true);
                export.Save();
                return;
            }
            else
            {
                var csvConfiguration = GetCsvConfiguration();
                // Replaces the quoting rule set in GetCsvConfiguration, so every field of this
                // export is quoted.
                csvConfiguration.ShouldQuote = (field, context) => true;

                var export = new ExportCSVController(DataCollection.CurrentInstance, reportFileName, ExportableProperties, processesToExport, csvConfiguration)
                {
                    DateFormat = DateFormat,
                    TimeFormat = null,
                    FirstLineIsHeader = FirstLineIsHeader,
                };

                export.Export();
            }
        }

        protected List<OrderExportHelper> GetProcessesToExport(DateTime? start, DateTime? end)
        {
            int count;
            // Only ProcessVariation.Order is passed as a filter here. The out count is not read
            // afterwards, and the orders themselves come from the Processes query below, which
            // runs after this call.
            ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, ProcessVariation.Order.SingleObjectToList(), null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out count);

            // Date bounds are inclusive: an order dated exactly at the start or the end is kept.
            // The filters are chained lazily and evaluated once, by ToList.
            var processes = DataCollection.CurrentInstance.Processes.Where(p => !p.IsCancelled && p.ProcessVariation == ProcessVariation.Order);
            if (Client != null)
            {
                processes = processes.Where(p => p.Client == Client);
            }

            if (start != null)
            {
                processes = processes.Where(p => p.Date >= start);
            }

            if (end != null)
            {
                processes = processes.Where(p => p.Date <= end);
            }

            var ordersToExport = processes.ToList();

            var processesToExport = new List<OrderExportHelper>();
            foreach (var order in ordersToExport)
            {
                // Loads the order with the same flag pattern used for its incoming invoices below.
                order.Load(true, true, false, false, false, false, true, false, false, false, false);
                var exportProcess = new OrderExportHelper();
                exportProcess.Order = order;

                #region Load Project Processes

                if (!string.IsNullOrEmpty(order.RootProcessHashcode))
                {
                    int projectCount;
                    // Filters by the root hashcode alone, before the Processes lookup by that same
                    // key.
                    ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, new List<string> { order.RootProcessHashcode }, null, null, null, out projectCount);
                    // The project's root process gives the order its project number.
                    exportProcess.ProjectProcess = DataCollection.CurrentInstance.Processes[order.RootProcessHashcode];
                }

                // Incoming invoices belong to an order when they share its root process hashcode;
                // cancelled ones are left out.
                exportProcess.IncomingInvoices = (from p in DataCollection.CurrentInstance.Processes where !p.IsCancelled && p.ProcessVariation.In(ProcessVariation.IncomingInvoice) && order.RootProcessHashcode == p.RootProcessHashcode select p).ToList();

                #endregion Load project & incoming invoice processes

                foreach (var process in exportProcess.IncomingInvoices)
                {
                    process.Load(true, true, false, false, false, false, true, false, false, false, false);
                }

                processesToExport.Add(exportProcess);
            }

            return processesToExport;
        }

        protected CsvConfiguration GetCsvConfiguration()
        {
            // Uses the current culture for parsing and formatting.
            var configuration = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture);

            if (CsvDelimiter == "\\t")
            {
                configuration.Delimiter = '\t'.ToString();
            }
            else
            {
                configuration.Delimiter = CsvDelimiter;
            }

            configuration.ShouldQuote = CsvHelper.Configuration.ConfigurationFunctions.ShouldQuote;

            return configuration;
        }

        /// <summary>
        /// Builds the path from exportPath and the formatted fileName. While a file with that name
        /// exists, it inserts or replaces a counter before the extension. Example: if X_Orders.csv
        /// exists it tries X_Orders(2).csv, then X_Orders(3).csv. The pattern also matches an
        /// existing (n), so the counter is replaced rather than appended.
        /// </summary>
        protected string GetReportFileName(string exportPath, string fileName)
        {
            if (ExportAsExcel)
            {
                // ChangeExtension adds the extension, or replaces whatever follows the last dot of
                // fileName.
                fileName = Path.ChangeExtension(fileName, "xlsx");
            }
            else
            {
                fileName = Path.ChangeExtension(fileName, "csv");
            }

            string reportFileName = Path.Combine(exportPath, String.Format(fileName, DateTime.Now.ToString("yyyy_MM_dd")));
            var filenameextension = Path.GetExtension(reportFileName);

            var counter = 2;
            while (File.Exists(reportFileName))
            {
                // Only the leading dot of the extension is escaped in the pattern; the dollar sign
                // ties the match to the end of the path.
                reportFileName = Regex.Replace(reportFileName, @"(\(\d+\))?\" + filenameextension + "$", String.Format("({0}){1}", counter, filenameextension));
                ++counter;
            }

            return reportFileName;
        }

        /// <summary>
        /// Returns the same translated message every time; no task setting is checked.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        /// <summary>
        /// Adapts one order, its project root process and its incoming invoices to IExportable, so
        /// a column key can read from any of the three.
        /// </summary>
        protected class OrderExportHelper : IExportable
        {
            public Process Order { get; set; }
            public List<Process> IncomingInvoices { get; set; }
            public Process ProjectProcess { get; set; }

            public object GetProperty(string key)
            {
                object value = null;
                try
                {
                    // Keys are split at their first dot, so Process.Currency.IsoCode passes
                    // Currency.IsoCode to the order's GetProperty and nested paths stay intact.
                    if (key.StartsWith("Process."))
                    {
                        var propertyKey = key.Substring(key.IndexOf(".") + 1);
                        value = Order.GetProperty(propertyKey);
                    }
                    else if (key.StartsWith("ProjectProcess."))
                    {
                        var propertyKey = key.Substring(key.IndexOf(".") + 1);
                        // ProjectProcess is the root of the order's project; an order without a
                        // root hashcode has none, so its "ProjectProcess." columns export as null.
                        value = ProjectProcess?.GetProperty(propertyKey);
                    }
                    else if (string.Equals(key, "ConcatedIncomingInvoiceIdentifiers"))
                    {
                        // Both concatenated keys join values with a comma and a space; an order
                        // without incoming invoices gives an empty string.
                        value = string.Join(", ", IncomingInvoices.Select(i => i.Identifier));
                    }
                    else if (string.Equals(key, "ConcatedIncomingInvoiceReceiptNumbers"))
                    {
                        value = string.Join(", ", IncomingInvoices.Select(i => i.ReceiptNumber));
                    }
                }
                catch (Exception ex)
                {
                    // An exception is logged and the column gets null, the same value a key gets
                    // when it matches no branch above.
                    ex.Log();
                }

                return value;
            }

            public string ExportName
            {
                // The same empty name is returned for every helper.
                get { return string.Empty; }
            }

            /// <summary>
            /// Returns null for every key and list.
            /// </summary>
            public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
            {
                return null;
            }
        }
    }
}
