/*
 * Selects invoice-type processes for an accounting CSV export, splits each into rows per account,
 * tax and cost center, and flags processes once exported. A subclass's Run supplies the settings
 * and drives the work: GetProcessesToExport picks unflagged processes in the date range and wraps
 * each in a ProcessInvoiceExportHelper. GetGroupedProcessesToExport turns one helper into
 * per-group helpers, optionally absorbing a small rounding difference. Helpers expose column
 * values through GetProperty, while GetCsvConfiguration and GetReportFileName prepare the file.
 * FinishProcessExport then sets the export flags and clears the rounding compensation written
 * during grouping. All process data is read from and written to the shared
 * DataCollection.CurrentInstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using CsvHelper;
using CsvHelper.Configuration;
using IxriNo.Core.Models.Enum;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Storable;
using Microsoft.Exchange.WebServices.Data;
using PdfSharp.Pdf.IO;
using File = System.IO.File;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;
using ProcessVariation = IxriNo.DataWarehouse.Models.Enum.ProcessVariation;
using PositionType = IxriNo.DataWarehouse.Models.Enum.PositionType;
using System.IO;
using IxriNo.Core.Storing.Controller;
using System.Diagnostics;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// Abstract base for scheduled export tasks; subclasses implement Run and supply the CSV
    /// format, target path and date window through the abstract properties.
    /// </summary>
    public abstract class ProcessCSVExportTaskBase : ITask
    {
        #region Fields and Properties

        protected const bool OPEN_WHEN_FINISHED = false;
        public abstract bool FirstLineIsHeader { get; set; }
        public abstract string CsvDelimiter { get; set; }
        public abstract string ExportPath { get; set; }
        /// <summary>
        /// Gives the default start and end of the export window whenever GetProcessesToExport
        /// receives no explicit dates.
        /// </summary>
        public abstract SpecialDateRelativeToToday SpecialDate { get; set; }
        /// <summary>
        /// Flag that marks a process as exported in the regular pass; processes carrying it are
        /// skipped on later runs.
        /// </summary>
        public FlagType ExportInvoiceFlagType { get; set; }
        /// <summary>
        /// Separate flag for the pass that exports legacy-cancelled invoices, so one process can be
        /// exported once as a booking and once as a cancellation.
        /// </summary>
        public FlagType ExportCancelledInvoiceFlagType { get; set; }
        public bool IncludeIncomingInvoices { get; set; }
        public string Hashcode { get; set; }
        /// <summary>
        /// Fixed to Default for every subclass; it cannot be overridden because it is not virtual.
        /// </summary>
        public FailureBehavior FailureBehavior { get { return FailureBehavior.Default; } }
        /// <summary>
        /// Format string for GetReportFileName, where {0} receives today as yyyyMMdd and {1}
        /// receives yyyyMM.
        /// </summary>
        public string FileName { get; set; }

        #endregion Fields and Properties

        #region Methods

        public abstract void Run();

        /// <summary>
        /// Returns the translated "no result" message whatever the task's settings are.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        /// <summary>
        /// One export row: a process plus, for grouped rows, the account, tax and cost center
        /// shared by its positions; FlagType is the flag set on that process when the export
        /// finishes.
        /// </summary>
        protected class ProcessInvoiceExportHelper : IExportable
        {
            #region Fields and Properties

            public FlagType FlagType { get; set; }
            public Process Process { get; set; }
            public Account PositionsAccount { get; set; }
            public Tax PositionsTax { get; set; }
            public CostCenter PositionsCostCenter { get; set; }

            public string ExportName { get { return string.Empty; } }

            /// <summary>
            /// Group total assigned in GetGroupedProcessesToExport, possibly raised or lowered by
            /// the rounding correction; it stays 0 on the ungrouped helpers built in
            /// GetProcessesToExport.
            /// </summary>
            public decimal TotalValue { get; set; }

            public string OverrideDedebitCreditMark { get; set; }

            /// <summary>
            /// A non-empty override wins; otherwise the process's own DebitCreditMark is used, and
            /// with neither present the literal default is returned.
            /// </summary>
            public string DebitCreditMark
            {
                get
                {
                    var result = "FALSCH";

                    if (string.IsNullOrEmpty(OverrideDedebitCreditMark))
                    {
                        if (Process != null)
                        {
                            result = Process.GetProperty("DebitCreditMark").ToString();
                        }
                    } else
                    {
                        result = OverrideDedebitCreditMark;
                    }

                    return result;
                }
            }

            #endregion Fields and Properties

            #region Methods

            /// <summary>
            /// Resolves a column key to a value: a few computed keys are handled first,
            /// "Process."-prefixed keys go to the process, and everything else is read as a
            /// property path on this helper. Any exception is logged and null is returned, so a bad
            /// key yields an empty value instead of aborting the export.
            /// </summary>
            public object GetProperty(string key)
            {
                try
                {
                    // The accounting type is the constant 0 for every row.
                    if (key.Equals("BMDAccountingType"))
                    {
                        return 0;
                    }

                    if (key.Equals("BMDProcessVariation"))
                    {
                        // Matches on the variation's string value, so each variation and its
                        // cancelled or credit-note form share one translated label; unknown
                        // variations fall back to their short display name.
                        switch (Process.ProcessVariation.Value)
                        {
                            case "INVOICE":
                            case "CANCELLEDINVOICE":
                            case "CREDITNOTE":
                            case "CANCELLEDCREDITNOTE":

                                return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("BMDProcessVariationInvoice");

                            case "INCOMINGINVOICE":
                            case "CANCELLEDINCOMINGINVOICE":
                            case "INCOMINGCREDITNOTE":
                            case "CANCELLEDINCOMINGCREDITNOTE":

                                return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("BMDProcessVariationIncomingInvoice");

                            default:

                                return Process.ProcessVariation.DisplayShortName;
                        }
                    }

                    if(key.Equals("BMDDebitCreditMark"))
                    {
                        // Outgoing invoices, ReLi and credit notes give 1 and incoming invoices
                        // and credit notes give 2; for any other variation, such as cancelled
                        // ones, no later branch runs and the method returns null.
                        if (Process.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi, ProcessVariation.CreditNote))
                        {
                            return 1;
                        }
                        else if(Process.ProcessVariation.In(ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote))
                        {
                            return 2;
                        }
                    }else if(key.Equals("BMDTotalValue"))
                    {
                        // The total column string is rounded to two decimals and negated for
                        // credit values, so 12.347 becomes -12.35; decimal.Round rounds midpoints
                        // to even, so 2.345 gives 2.34. A null or empty string is returned
                        // unchanged.
                        string res = Process.TotalColumn;

                        if (!string.IsNullOrEmpty(res))
                        {
                            if (Process.IsCreditValue)
                            {
                                res = decimal.Round(res.ToDecimal() * -1, 2).ToString();
                            }
                            else
                            {
                                res = decimal.Round(res.ToDecimal(), 2).ToString();
                            }
                        }

                        return res;
                    } else if (key.Equals("BMDTaxValue"))
                    {
                        // Uses the same rounding as BMDTaxValue, but the sign flip here depends on
                        // IsDebitValue.
                        string res = Process.TaxValueColumn;

                        if (!string.IsNullOrEmpty(res))
                        {
                            if (Process.IsDebitValue)
                            {
                                res = decimal.Round(res.ToDecimal() * -1, 2).ToString();
                            }
                            else
                            {
                                res = decimal.Round(res.ToDecimal(), 2).ToString();
                            }
                        }

                        return res;
                    } else if (key.Equals("PositionsTax.Value"))
                    {
                        // Prefers the tax's internal value when one is set; if PositionsTax is
                        // null the exception is caught and the row gets null.
                        if(PositionsTax.InternalValue != null)
                        {
                            return PositionsTax.InternalValue.Value;
                        } else
                        {
                            return PositionsTax.Value;
                        }

                    } else if (key.StartsWith("Process."))
                    {
                        // Drops everything up to the first dot, so "Process.Client.Name" asks the
                        // process for "Client.Name".
                        var propName = key.Substring(key.IndexOf(".") + 1);

                        return Process.GetProperty(propName);
                    } else
                    {
                        // Falls back to a path on the helper itself, e.g.
                        // "PositionsAccount.Number" reads the grouped account's number.
                        return IxriNo.Core.Storing.Controller.Extensions.GetPropertyByPath(this, key);
                    }
                }
                catch(Exception e)
                {
                    e.Log();
                }

                return null;
            }

            /// <summary>
            /// Helpers do not support list aggregation; callers must not use this for these rows.
            /// </summary>
            public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
            {
                throw new NotSupportedException();
            }

            #endregion Methods
        }

        /// <summary>
        /// Gathers export candidates in two passes and returns them sorted. A null processVariation
        /// takes all outgoing variations, plus incoming ones when IncludeIncomingInvoices is set.
        /// Invoice takes only the outgoing ones and IncomingInvoice only the incoming ones. Any
        /// other value leaves the variation list empty, so nothing is returned.
        /// </summary>
        protected virtual List<ProcessInvoiceExportHelper> GetProcessesToExport(DateTime? start = null, DateTime? end = null, ProcessVariation processVariation = null, Client client = null)
        {
            var result = new List<ProcessInvoiceExportHelper>();
            var processVariations = new List<ProcessVariation>();

            // Explicit arguments win over SpecialDate's range; without either, the window spans
            // all of DateTime, so every date matches.
            start = start ?? SpecialDate?.GetStart.Invoke(null) ?? DateTime.MinValue;
            end = end ?? SpecialDate?.GetEnd.Invoke(null) ?? DateTime.MaxValue;

            if(processVariation == null || processVariation == ProcessVariation.Invoice)
            {
                processVariations.Add(ProcessVariation.Invoice);
                processVariations.Add(ProcessVariation.CancelledInvoice);
                processVariations.Add(ProcessVariation.CreditNote);
                processVariations.Add(ProcessVariation.CancelledCreditNote);
            }

            if(IncludeIncomingInvoices)
            {
                if (processVariation == null || processVariation == ProcessVariation.IncomingInvoice)
                {
                    processVariations.Add(ProcessVariation.IncomingInvoice);
                    processVariations.Add(ProcessVariation.CancelledIncomingInvoice);
                    processVariations.Add(ProcessVariation.IncomingCreditNote);
                    processVariations.Add(ProcessVariation.CancelledIncomingCreditNote);
                }
            }

            // Runs the process filter with the same variation list before the in-memory queries
            // below read DataCollection.CurrentInstance.Processes.
            ProcessSqlFilter.Filter
                (
                DataCollection.CurrentInstance,
                null, false, false, false, false, null, null, null,
                processVariations,
                null, null, null, null, null, null, null, null, null, null, null, null,
                0,
                null, null, null, null, null, null, null, null,
                out int invoiceCount,
                null
                );

            // Flag lookup used to skip processes already exported in the regular pass.
            var invoiceExportedFlag = FlagsController.GetFlags(DataCollection.CurrentInstance.Processes, ExportInvoiceFlagType);

            // A process qualifies if its variation is listed, it is in the client scope and it has
            // no regular export flag. It must be released when the release setting is on. Its Date
            // must fall in the window, or, for incoming variations with IncludeIncomingInvoices
            // on, its receipt date (or Date if none) must. So an incoming invoice dated the last
            // day of one month but received on the first of the next counts for the later window.
            var invoiceProcesses = DataCollection.CurrentInstance.Processes.Where(p => processVariations.Contains(p.ProcessVariation) && ((p.Date >= start && p.Date <= end) || (IncludeIncomingInvoices && p.ProcessVariation.In(ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote, ProcessVariation.CancelledIncomingInvoice, ProcessVariation.CancelledIncomingCreditNote) && (p.ReceiptDate ?? p.Date) >= start && (p.ReceiptDate ?? p.Date) <= end)) &&
                (!DataCollection.CurrentInstance.IxriNoSettings.UseReleaseProcessForFAExport || p.ReleasedForFAExport) && !invoiceExportedFlag.IsSet(p) && (client == null || p.Client == client)).ToList();

            foreach (var invoiceProcess in invoiceProcesses)
            {
                var process = invoiceProcess;
                process.Load();

                ProcessInvoiceExportHelper invoice;

                // A cancelled process is exported as an uncancelled copy, so this pass emits the
                // original booking. Identity, receipt and release fields are set explicitly after
                // Clone and IsCancelled is cleared, keeping the same Hashcode and Identifier as
                // the source.
                if (process.IsCancelled)
                {
                    var correctionProcess = new Process();
                    process.Clone(ref correctionProcess, cloneImages: false, cloneDocuments: false, cloneNotices: false);
                    correctionProcess.Hashcode = process.Hashcode;
                    correctionProcess.RootProcessHashcode = process.RootProcessHashcode;
                    correctionProcess.Identifier = process.Identifier;
                    correctionProcess.SourceProcessHashcode = process.SourceProcessHashcode;
                    correctionProcess.IsCancelled = false;
                    correctionProcess.ReleasedForFAExport = process.ReleasedForFAExport;
                    correctionProcess.ReceiptDocument = process.ReceiptDocument;
                    correctionProcess.ReceiptNumber = process.ReceiptNumber;
                    correctionProcess.ReceiptDate = process.ReceiptDate;
                    correctionProcess.Date = process.Date;
                    correctionProcess.InvoiceDueDateOverwritten = process.InvoiceDueDateOverwritten;
                    process = correctionProcess;
                }

                invoice = new ProcessInvoiceExportHelper();
                invoice.FlagType = ExportInvoiceFlagType;
                invoice.Process = process;
                result.Add(invoice);
            }

            ProcessSqlFilter.Filter
                (
                DataCollection.CurrentInstance,
                null, false, false, false, false, null, null, null,
                processVariations,
                null, null, null, null, null, null, null, null, null, null, null, null,
                0,
                null, null, null, null, null, null, null, null,
                out int cancelledInvoiceCount,
                null
                );

            // The second pass uses the cancelled-export flag, independent of the regular one.
            var cancelledInvoiceExportedFlag = FlagsController.GetFlags(DataCollection.CurrentInstance.Processes, ExportCancelledInvoiceFlagType);

            // Takes only processes that are both IsCancelled and IsLegacyCancelled and have no
            // cancelled-export flag. Outgoing invoices and credit notes are matched by Date,
            // incoming ones by receipt date. Such a process can appear in both passes: as the
            // uncancelled copy above and here as itself.
            var cancelledInvoiceProcesses = DataCollection.CurrentInstance.Processes.Where(p => !cancelledInvoiceExportedFlag.IsSet(p) && processVariations.Contains(p.ProcessVariation) && ((p.Date >= start && p.Date <= end && p.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CreditNote)) || (IncludeIncomingInvoices && p.ProcessVariation.In(ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote) && (p.ReceiptDate ?? p.Date) >= start && (p.ReceiptDate ?? p.Date) <= end)) &&
                (!DataCollection.CurrentInstance.IxriNoSettings.UseReleaseProcessForFAExport || p.ReleasedForFAExport) && p.IsCancelled && p.IsLegacyCancelled &&
                (client == null || p.Client == client)).ToList();

            foreach (var process in cancelledInvoiceProcesses)
            {
                process.Load();

                ProcessInvoiceExportHelper invoice = new ProcessInvoiceExportHelper();
                invoice.FlagType = ExportCancelledInvoiceFlagType;
                invoice.Process = process;
                result.Add(invoice);
            }

            // Sorts by Identifier, then puts non-cancelled before cancelled (false sorts first),
            // so a booking precedes its cancellation, then orders by Date.
            result = result.OrderBy(h => h.Process.Identifier)
                .ThenBy(h => h.Process.IsCancelled)
                .ThenBy(h => h.Process.Date).ToList();


            return result;
        }

        /// <summary>
        /// Returns discount positions stored on the root process that point to this process through
        /// LinkedProcessHashcode; the root's positions are loaded first, and a missing root yields
        /// an empty list.
        /// </summary>
        public List<Position> GetAdditionalDiscountPositions(Process process)
        {
            var result = new List<Position>();

            var rootProcess = DataCollection.CurrentInstance.GetProcess(process.RootProcessHashcode);

            if (rootProcess != null)
            {
                Position.LoadPositionsForProcess(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, rootProcess, false, false, true);

                result = rootProcess.Positions.Where(p => p.PositionType == PositionType.Discount && p.LinkedProcessHashcode == process.Hashcode).ToList();
            }

            return result;
        }

        /// <summary>
        /// Splits one helper into one helper per group of account number, tax key and cost center
        /// number; positions with no account or no cost center group together. The caller's
        /// positions list is extended with the linked discount positions. The groups are ordered by
        /// account number.
        /// </summary>
        protected List<ProcessInvoiceExportHelper> GetGroupedProcessesToExport(ProcessInvoiceExportHelper invoice, List<Position> positions, bool autoCorrectDatevRoundingDifferences, bool skipZeroValueRows, bool swapSHForNegativeValues)
        {
            var result = new List<ProcessInvoiceExportHelper>();

            positions.AddRange(GetAdditionalDiscountPositions(invoice.Process));

            var groupedPositions = positions.GroupBy(p => new
            {
                p.Account?.Number,
                Tax = p.Tax.TaxKey,
                CostCenter = p.CostCenter?.Number
            }).Select(group => new
            {
                Account = group.FirstOrDefault()?.Account,
                Tax = group.FirstOrDefault()?.Tax,
                CostCenter = group.FirstOrDefault()?.CostCenter,
                Positions = group.ToList()
            }).OrderBy(g => g.Account?.Number);

            // With no positions at all the process is flagged immediately and an empty list is
            // returned, so it is not picked up again on the next run.
            if (groupedPositions.Count() == 0)
            {
                FlagsController.SetFlag(invoice.Process, invoice.FlagType);
            }
            else
            {
                foreach (var positionsGroup in groupedPositions)
                {
                    // Each group gets a full clone holding only that group's positions; identity
                    // and receipt fields are copied afterwards so every row still refers to the
                    // same process.
                    var cloneProcess = new Process();
                    invoice.Process.Clone(ref cloneProcess);
                    cloneProcess.ValutaDate = invoice.Process.ValutaDate;
                    cloneProcess.Positions.Clear();

                    cloneProcess.Positions.AddRange(positionsGroup.Positions);

                    // first find all downpayment positions to recalculate their values
                    cloneProcess.Positions.Where(p => p.PositionType == PositionType.DownPayment).ToList().ForEach(p => { p.IsCharged = true; p.ConsiderInTotalCalculation = true; });

                    cloneProcess.Hashcode = invoice.Process.Hashcode;
                    cloneProcess.RootProcessHashcode = invoice.Process.RootProcessHashcode;
                    cloneProcess.Identifier = invoice.Process.Identifier;
                    cloneProcess.IsCancelled = invoice.Process.IsCancelled;
                    cloneProcess.IsLegacyCancelled = invoice.Process.IsLegacyCancelled;
                    cloneProcess.SourceProcessHashcode = invoice.Process.SourceProcessHashcode;
                    cloneProcess.Date = invoice.Process.Date;
                    cloneProcess.ReceiptNumber = invoice.Process.ReceiptNumber;
                    cloneProcess.ReceiptDate = invoice.Process.ReceiptDate;
                    cloneProcess.InvoiceDueDateOverwritten = invoice.Process.InvoiceDueDateOverwritten;
                    cloneProcess.ReceiptDocument = invoice.Process.ReceiptDocument;

                    // The group total applies the process discount and any rounding compensation
                    // to the group's positions only.
                    var totalValue = Process.CalculateTotalValue(cloneProcess.Positions, cloneProcess.ProcessDiscount, cloneProcess.DatevRoundingDifferenceCompensation);

                    // When swapping is enabled and the group is negative, every position's charged
                    // amount is negated and the process marked, so a group of -50 is written as 50
                    // with the opposite side; the total is then recalculated.
                    if (swapSHForNegativeValues && (totalValue < 0))
                    {
                        cloneProcess.Positions.ForEach(p => p.ChargedAmount = p.ChargedAmount * -1);
                        cloneProcess.TotalValueNegatedDatev = true;
                        totalValue = Process.CalculateTotalValue(cloneProcess.Positions, cloneProcess.ProcessDiscount, cloneProcess.DatevRoundingDifferenceCompensation);
                    }

                    // Carries over the whole process's DATEV total rather than a group-level
                    // value.
                    cloneProcess.TotalValueDatev = invoice.Process.TotalValueDatev;

                    var newInvoice = new ProcessInvoiceExportHelper();
                    newInvoice.FlagType = invoice.FlagType;
                    newInvoice.Process = cloneProcess;
                    newInvoice.PositionsAccount = positionsGroup.Account;
                    newInvoice.PositionsTax = positionsGroup.Tax;
                    newInvoice.PositionsCostCenter = positionsGroup.CostCenter;
                    newInvoice.TotalValue = totalValue;

                    // When skipZeroValueRows is set, groups totalling exactly zero produce no row.
                    if (!skipZeroValueRows || newInvoice.TotalValue != decimal.Zero)
                    {
                        result.Add(newInvoice);
                    }
                }
            }

            // Compares the unsplit total (without compensation) with the sum of the group totals.
            // A difference up to 1 in either direction, bounds included, is added to the largest
            // group and stored as its compensation. For example, 100.00 split into 33.33 three
            // times leaves 0.01, so one row becomes 33.34. Larger differences are only logged.
            if (autoCorrectDatevRoundingDifferences && result.Count > 0)
            {
                var total = Process.CalculateTotalValue(invoice.Process.Positions, invoice.Process.ProcessDiscount, null);
                var totalSplitted = result.Sum(i => i.TotalValue);

                if (total != totalSplitted)
                {
                    var diff = total - totalSplitted;

                    if (diff > 1 || diff < -1)
                    {
                        ExceptionLog.Log("AutoCorrectDatevRoundingDifferences skipped. Difference was " + diff.ToString() + " at " + invoice.Process.Identifier, null);
                    }
                    else
                    {
                        // With ties on the largest value, the group that comes first in account
                        // order receives the difference, because OrderByDescending is stable.
                        var inv = result.ToList().OrderByDescending(i => i.TotalValue).FirstOrDefault();

                        if (inv != null)
                        {
                            inv.Process.DatevRoundingDifferenceCompensation = diff;
                            inv.TotalValue += diff;
                        }
                    }
                }
            }

            return result;
        }

        protected CsvConfiguration GetCsvConfiguration()
        {
            // Numbers and dates are formatted with the current culture, so separators follow the
            // machine's regional settings.
            var configuration = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture);

            if (CsvDelimiter == "\\t") // guard for that text from ini-file. apparently \t in ini is not \t
            {
                configuration.Delimiter = '\t'.ToString();
            }
            else
            {
                configuration.Delimiter = CsvDelimiter;
            }
            // Quoting follows CsvHelper's default rule for when a field needs quotes.
            configuration.ShouldQuote = CsvHelper.Configuration.ConfigurationFunctions.ShouldQuote;

            return configuration;
        }

        /// <summary>
        /// Builds the report path from the FileName format and, while the file exists, inserts or
        /// replaces a "(n)" counter before the extension, starting at 2. So "report.csv" becomes
        /// "report(2).csv", and if that exists too, "report(3).csv".
        /// </summary>
        protected virtual string GetReportFileName(string exportPath, string fileName)
        {
            var result = Path.Combine(exportPath,
                string.Format(fileName, DateTime.Now.ToString("yyyyMMdd"), DateTime.Now.ToString("yyyyMM")));

            var ext = Path.GetExtension(result);

            var counter = 2;
            while (File.Exists(result))
            {
                // The optional "(digits)" group lets the pattern replace the previous counter
                // instead of stacking "(2)(3)".
                result = Regex.Replace(result, @"(\(\d+\))?\" + ext + @"$", $"({counter}){ext}");

                counter++;
            }

            return result;
        }

        /// <summary>
        /// Sets each export flag once per process Hashcode, since grouped rows share their source's
        /// Hashcode. It then clears the rounding compensation on every row's process, so the value
        /// does not carry into later totals.
        /// </summary>
        protected void FinishProcessExport(List<ProcessInvoiceExportHelper> invoiceHelper)
        {
            foreach (var i in invoiceHelper.DistinctBy(i => i.Process.Hashcode))
            {
                FlagsController.SetFlag(i.Process, i.FlagType);
            }

            invoiceHelper.ForEach(i => { i.Process.DatevRoundingDifferenceCompensation = null; });
        }

        #endregion Methods
    }
}
