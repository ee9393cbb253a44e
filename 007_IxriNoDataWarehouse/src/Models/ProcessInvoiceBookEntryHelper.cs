/*
 * One row of the outgoing invoice book export, holding a process with its person, project,
 * warehouse and net, tax and gross totals. GetProperty turns a column key into the display text
 * for that row. An entry flagged IsHelperObject prints empty text in every column except
 * Identifier.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;

using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    public class ProcessInvoiceBookEntryHelper : IExportable
    {
        public string Identifier { get; set; }
        public DateTime? Date { get; set; }
        public Person Person { get; set; }
        public ProcessProject ProcessProject { get; set; }
        public decimal TotalNet { get; set; }
        public decimal TotalVAT { get; set; }
        public decimal TotalGross { get; set; }
        public string SourceProcessBiasedIdentifier { get; set; }

        /// <summary>
        /// Maps the process variation to a one-letter kind: Invoice gives R, CreditNote gives G,
        /// CancelledInvoice or CancelledCreditNote gives S; any other variation, or no process,
        /// gives an empty string.
        /// </summary>
        public string Kind
        {
            get
            {
                var result = "";
                if (Process != null)
                {
                    if (Process.ProcessVariation.In(Enum.ProcessVariation.Invoice))
                        result = "R";
                    else if (Process.ProcessVariation.In(Enum.ProcessVariation.CreditNote))
                        result = "G";
                    else if (Process.ProcessVariation.In(Enum.ProcessVariation.CancelledInvoice, Enum.ProcessVariation.CancelledCreditNote))
                        result = "S";
                }
                return result;
            }
        }

        public Process Process { get; set; }
        public Warehouse Warehouse { get; set; }

        public bool IsHelperObject { get; set; }
        public string ExportName
        {
            // The export title is looked up in the configured translations under
            // OutgoingInvoiceBook.
            get { return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("OutgoingInvoiceBook"); }
        }

        public object GetProperty(string key)
        {
            object result = null;
            try
            {
                // Two-argument string.Compare is culture-sensitive and case-sensitive, so
                // "totalnet" matches nothing. A null Identifier or missing Date makes its key fall
                // through every branch, leaving result null.
                if (string.Compare(key, "Identifier") == 0 && Identifier != null)
                {
                    result = Identifier;
                }
                else if (string.Compare(key, "Date") == 0 && Date.HasValue)
                {
                    // Dates use the configured short date format.
                    result = (!IsHelperObject ?
                        Date.HasValue ? Date.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat) : string.Empty
                        : string.Empty);
                }
                else if (string.Compare(key, "ProcessProject.Number") == 0)
                {
                    result = (!IsHelperObject ? ProcessProject?.Number : string.Empty);
                }
                else if (string.Compare(key, "Person.Name") == 0)
                {
                    result = (!IsHelperObject ? Person?.Name : string.Empty);
                }
                else if (string.Compare(key, "Person.CustomerNumber") == 0)
                {
                    result = (!IsHelperObject ? Person?.CustomerNumber : string.Empty);
                }
                else if (string.Compare(key, "Kind") == 0)
                {
                    result = (!IsHelperObject ? Kind : string.Empty);
                }
                else if (string.Compare(key, "TotalNet") == 0)
                {
                    // N2 gives two decimals with group separators of the current culture, so
                    // 1234.5 becomes 1,234.50 under en-US.
                    result = (!IsHelperObject ? TotalNet.ToString("N2") : string.Empty);
                }
                else if (string.Compare(key, "TotalTax") == 0)
                {
                    // The TotalTax column reads the TotalVAT value.
                    result = (!IsHelperObject ? TotalVAT.ToString("N2") : string.Empty);
                }
                else if (string.Compare(key, "TotalGross") == 0)
                {
                    result = (!IsHelperObject ? TotalGross.ToString("N2") : string.Empty);
                }
                else if (string.Compare(key, "SourceProcessBiasedIdentifier") == 0)
                {
                    result = (!IsHelperObject ? SourceProcessBiasedIdentifier : string.Empty);
                }

                // Unknown keys and null values, such as a missing person or project, come back as
                // an empty string, never null.
                if (result == null)
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                // The exception and the requested key are logged to the configured log path, then
                // rethrown unchanged.
                new ExceptionLog(ex.ToString() + " " + key, DataCollection.CurrentInstance.Configuration.LogPath, this);
                throw;
            }

            return result;
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            throw new NotImplementedException();
        }
    }
}
