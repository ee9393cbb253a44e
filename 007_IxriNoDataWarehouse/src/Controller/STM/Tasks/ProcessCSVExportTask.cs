/*
 * Writes the processes chosen by the base class's GetProcessesToExport as delimited text, one row
 * per process with the fixed column set in PROPERTIES. Rows go through CsvHelper into a memory
 * buffer. The buffer is read back as text and handed to ExportFileController.StoreFile under the
 * name built from ExportPath and FileName. FinishProcessExport then receives the same process
 * list. The constructor sets the invoice and cancelled-invoice flag types the base class uses and
 * excludes incoming invoices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CsvHelper;
using CsvHelper.Configuration;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class ProcessCSVExportTask : ProcessCSVExportTaskBase
    {
        /// <summary>
        /// Column table: Item1 is the translation key for the header cell, and Item2 is the
        /// property path read from each Process with GetProperty. Header and rows both walk this
        /// array, so its order is the column order, and reordering it moves header and data
        /// together.
        /// </summary>
        private static readonly Tuple<string, string>[] PROPERTIES =
        {
            Tuple.Create("GridProcessType", nameof(Process.ProcessType)),
            Tuple.Create("GridRootIdentifier", "RootIdentifier"),
            Tuple.Create("GridIdentifier", "ExportShortIdentifier"),
            Tuple.Create("GridDate", nameof(Process.DateColumn)),
            Tuple.Create("GridCustomerNumber", "Person.CustomerNumber"),
            Tuple.Create("GridTotal", nameof(Process.TotalPrecalculatedExportColumn)),
            Tuple.Create("GridSkonto", nameof(Process.SkontoPrecalculatedNegatedExportColumn)),
            Tuple.Create("GridPayment", nameof(Process.Payment)),
            Tuple.Create("GridPaymentDays",
                "Payment.Value"),
            Tuple.Create("GridPaymentSkonto",
                "Payment.Discount"),
            Tuple.Create("GridPaymentSkontoDays",
                "Payment.DiscountValue"),
            Tuple.Create("GridTax", "Tax.Name"),
            Tuple.Create("GridTaxValue", "Tax.Value"),
            Tuple.Create("GridCompany",
                "Person.Company"),
            Tuple.Create("GridName2", "Person.Name2"),
            Tuple.Create("GridStreet",
                "Person.Street"),
            Tuple.Create("GridZipcode",
                "Person.Zipcode"),
            Tuple.Create("GridCity", "Person.City"),
            Tuple.Create("GridEmail", "Person.Email"),
            Tuple.Create("GridComment", nameof(Process.Comment))
        };

        [BooleanProperty("FormFirstLineIsHeader", false)]
        public override bool FirstLineIsHeader { get; set; }

        [CSVDelimiterProperty("FormDelimiter")]
        public override string CsvDelimiter { get; set; }

        [PathProperty("FormFilePath")]
        public override string ExportPath { get; set; }

        [SpecialDate("FormSpecialDateTimeSpan")]
        public override SpecialDateRelativeToToday SpecialDate { get; set; }

        public ProcessCSVExportTask()
        {
            ExportInvoiceFlagType = FlagType.InvoiceExported;
            ExportCancelledInvoiceFlagType = FlagType.CancelledInvoiceExported;
            // File name pattern with two format slots, filled when Run builds the output file
            // name.
            FileName = "{0}-{1}-processes.txt";
            IncludeIncomingInvoices = false;
        }

        public override void Run()
        {
            var outputFile = GetReportFileName(ExportPath, FileName);

            var processesToExport = GetProcessesToExport(null, null, null, null);
            var csvConfiguration = GetCsvConfiguration();

            using (var memoryStream = new MemoryStream())
            using (var streamWriter = new StreamWriter(memoryStream))
            using (var csvWriter = new CsvWriter(streamWriter, csvConfiguration))
            {
                // These keys are translated in WriteCsvHeader, and only when FirstLineIsHeader is
                // set.
                var columns = PROPERTIES.Select(cp => cp.Item1);
                WriteCsvHeader(csvWriter, columns);
                foreach (var processInvoiceExportHelper in processesToExport)
                {
                    foreach (var propertyTuple in PROPERTIES)
                    {
                        // A property that cannot be read is logged and written as an empty field,
                        // as is a null value, so every row keeps the same field count as the
                        // header.
                        object value = null;
                        try
                        {
                            value = processInvoiceExportHelper.Process.GetProperty(propertyTuple.Item2);
                        }
                        catch (Exception ex)
                        {
                            ex.Log();
                        }

                        if (value != null)
                        {
                            csvWriter.WriteField(value.ToString());
                        }
                        else
                        {
                            csvWriter.WriteField(string.Empty);
                        }
                    }

                    csvWriter.NextRecord();
                }

                // StreamWriter buffers its output; without the flush, the tail of the data would
                // not yet be in the memory stream when it is read back.
                streamWriter.Flush();
                memoryStream.Position = 0; //v important, otherwise stream empty!
                var cntFromStream = new StreamReader(stream: memoryStream).ReadToEnd();
                // The text read back is encoded with Encoding.Default to form the stored bytes,
                // independent of the writer's encoding.
                ExportFileController.StoreFile(Encoding.Default.GetBytes(cntFromStream), outputFile, OPEN_WHEN_FINISHED);

                // Only once the file is written are the processes marked as exported.
                FinishProcessExport(processesToExport);
            }
        }

        /// <summary>
        /// Writes one translated header row when FirstLineIsHeader is true, and nothing otherwise.
        /// </summary>
        private void WriteCsvHeader(CsvWriter csvWriter, IEnumerable<string> columns)
        {
            if (FirstLineIsHeader)
            {
                foreach (var column in columns)
                {
                    csvWriter.WriteField(DataCollection.CurrentInstance.Configuration.TranslationCollection
                        .GetTranslation(column));
                }

                csvWriter.NextRecord();
            }
        }
    }
}
