/*
 * Builds a CSV turnover report with two kinds of rows. Forecast rows come from billing baskets
 * that have an active auto-invoice interval, projected up to the end of the configured special
 * date. Actual rows come from invoices dated inside that special date range. Run gathers the
 * forecast rows first, then the actual rows, picks a file name that is not yet taken and writes
 * every row in that order. Both calculations load data into the shared
 * DataCollection.CurrentInstance and then read its collections, so each load has to run before the
 * reads that follow it.
 */
using CsvHelper;
using CsvHelper.Configuration.Attributes;
using CsvHelper.Configuration;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks;

public class BillingBasketTurnoverForecastTask : ITask
{
    #region Properties

    public string Hashcode { get; set; }

    public FailureBehavior FailureBehavior => FailureBehavior.Default;

    /// <summary>
    /// GetEnd(null) caps the forecast projection, while GetStart() and GetEnd() bound the invoice
    /// dates for the actual rows, with both ends inclusive.
    /// </summary>
    [SpecialDate("FormSpecialDateTimeSpan", Mandatory = true)]
    public SpecialDateRelativeToToday SpecialDate { get; set; }

    [PathProperty("FormFilePath")]
    public string ExportPath { get; set; }

    /// <summary>
    /// The two-character text backslash-t is turned into a real tab in GetCsvConfiguration, and any
    /// other value is used as the delimiter exactly as given.
    /// </summary>
    [CSVDelimiterProperty("FormDelimiter")]
    public string CsvDelimiter { get; set; }

    #endregion


    #region Methods

    public void Run()
    {
        DataCollection dataCollection = DataCollection.CurrentInstance;

        List<BillingBasketTurnoverForecastHelper> helpers = new List<BillingBasketTurnoverForecastHelper>();

        // Forecast rows are added before actual rows, and CreateExportFile writes the rows in list
        // order.
        helpers.AddRange(CalculateForecast(dataCollection));
        helpers.AddRange(CalculateIsStand(dataCollection));

        string exportFilePath = GetExportFileName(ExportPath);

        CreateExportFile(helpers, exportFilePath);
    }

    private List<BillingBasketTurnoverForecastHelper> CalculateForecast(DataCollection dataCollection)
    {
        List<BillingBasketTurnoverForecastHelper> helpers = new List<BillingBasketTurnoverForecastHelper>();

        List<BillingBasket> billingBaskets = new List<BillingBasket>();

        // The loop below reads the whole dataCollection.BillingBaskets collection rather than the
        // result of this load, so the interval and next-date conditions are checked again in code.
        dataCollection.GenericStorableController.LoadAll<BillingBasket>(sqlFilter: "NextAutoInvoice IS NOT NULL AND IntervalAutoInvoice<>-1");

        foreach (BillingBasket billingBasket in dataCollection.BillingBaskets.ToList())
        {
            if (billingBasket != null)
            {
                if (billingBasket.IntervalAutoInvoice != PaymentInterval.Deactivated && billingBasket.NextAutoInvoice.HasValue)
                {
                    // A basket with its own process qualifies only when that process is a live
                    // confirmation, while a project qualifies as soon as it has any process. The
                    // project's processes are filtered later.
                    if (billingBasket.Process != null && !billingBasket.Process.IsArchived && !billingBasket.Process.IsCancelled && billingBasket.Process.ProcessVariation == ProcessVariation.Confirmation)
                    {
                        billingBaskets.Add(billingBasket);
                    }
                    if (billingBasket.ProcessProject != null && billingBasket.ProcessProject.Processes.Count > 0)
                    {
                        billingBaskets.Add(billingBasket);
                    }
                }
            }
        }
        // Positions for every candidate process, including project processes that are not yet
        // filtered, are loaded in one call so that p.Positions is filled inside the loop.
        List<Process> processesForPositionLoading = new List<Process>();
        processesForPositionLoading.AddRange(billingBaskets.Where(b => b.Process != null).Select(b => b.Process));
        processesForPositionLoading.AddRange(billingBaskets.Where(b => b.ProcessProject != null).SelectMany(b => b.ProcessProject.Processes));

        Position.LoadPositionsForProcesses(dataCollection.Configuration, dataCollection.Client, processesForPositionLoading);

        foreach (BillingBasket billingBasket in billingBaskets)
        {
            try
            {
                if (billingBasket.IntervalAutoInvoice == PaymentInterval.Deactivated || !billingBasket.NextAutoInvoice.HasValue)
                {
                    continue;
                }

                DateTime dueDate = billingBasket.NextAutoInvoice.Value.Date;

                List<Process> ProcessesForForcast = new List<Process>();

                // dueDate is moved to the last occurrence that is not after the special date's
                // end. Example with monthly steps and an end of 31 Mar, starting from 15 Jan: 15
                // Feb and 15 Mar are taken, 15 Apr is past the end and stops the loop. If the
                // start is already at or past the end, dueDate stays unchanged.
                DateTime nextDueDate = dueDate;
                while (nextDueDate < SpecialDate.GetEnd(null))
                {
                    nextDueDate = PaymentIntervalController.CalculateNextOccurrence(lastOccurrence: dueDate, interval: billingBasket.IntervalAutoInvoice);
                    if (nextDueDate <= SpecialDate.GetEnd(null))
                    {
                        dueDate = nextDueDate;
                    }
                }

                // Single quotes are doubled so the hashcode stays inside the SQL string literal.
                // The shared collection is then narrowed by reference to this basket.
                dataCollection.GenericStorableController.LoadAll<BillingBasketPosition>(sqlFilter: "BillingBasketHashcode = '" + billingBasket.Hashcode?.Replace("'", "''") + "'");
                List<BillingBasketPosition> bbps = dataCollection.BillingBasketPositions.Where(bbp => bbp.BillingBasket == billingBasket).ToList();

                if (billingBasket.Process != null)
                {
                    ProcessesForForcast.Add(billingBasket.Process);
                }
                if (billingBasket.ProcessProject != null)
                {
                    ProcessesForForcast.AddRange(billingBasket.ProcessProject.Processes);
                }

                // Only non-archived, non-cancelled confirmations count. The first one supplies the
                // billing type, discount, working-day range and process for the row.
                ProcessesForForcast = ProcessesForForcast.
                    Where(p => !p.IsArchived && !p.IsCancelled && p.ProcessVariation.In(ProcessVariation.Confirmation)).
                    ToList();

                Process firstProcess = ProcessesForForcast.FirstOrDefault();

                if (firstProcess != null)
                {

                    // Positions of all remaining processes are merged, so one basket yields one
                    // forecast row.
                    StorableDictionary<Position> positions = (ProcessesForForcast.SelectMany(p => p.Positions)).ToStorableDictionary();
                    List<BillingPosition> billingPositionsForForecast = PartialRuntimeController.PositionsToBillingPosition(positions, default, firstProcess.BillingType);

                    // These calls link the basket positions to the billing positions built from
                    // the merged positions. BillingPosition, used further down, is read from that
                    // link.
                    PartialRuntimeController.AugmentBillingBasketPositions(dataCollection, bbps, positions, billingPositionsForForecast);
                    PartialRuntimeController.AugmentArticleDeliveryStatusHelper(dataCollection, ProcessesForForcast, billingPositionsForForecast, false);

                    foreach (BillingBasketPosition bbp in bbps)
                    {
                        // Every basket position is billed up to the projected dueDate, and no day
                        // factor is applied.
                        PartialRuntimeController.SetBillingBasketPositionBillingEndDate(bbp, dueDate);
                        PartialRuntimeController.SetBillingBasketPositionBillingDayFactor(bbp, null);
                    }
                    PartialRuntimeController.SetBillingBasketPositionFlatratesBillingEndDate(bbps, false);

                    List<Position> forecastPositions = new List<Position>();

                    foreach (BillingBasketPosition bbPosition in bbps)
                    {
                        Position position = bbPosition.Position;
                        if (bbPosition.BillingPosition == null)
                        {
                            continue;
                        }
                        // Positions that can have working days are always projected. Other
                        // positions are projected only while they are not fully billed.
                        if (position.CanHaveWorkingDays || !bbPosition.BillingPosition.IsFullyBilled)
                        {
                            Position newPosition = new Position();
                            // The projection is applied to a clone so that
                            // ModifyPositionForPartialRuntime does not change the loaded position.
                            GenericCloneController.Clone(position, newPosition);

                            List<WorkingDay> wds = new List<WorkingDay>();

                            // Working days are kept from the first billable day through the
                            // billing end, comparing dates only and including both ends.
                            wds = position.WorkingDays.Where(wd =>
                            wd.Date.Date >= bbPosition.BillingPosition.FirstBillableDay &&
                            wd.Date.Date <= bbPosition.BillingEnd).ToList();

                            PartialRuntimeController.ModifyPositionForPartialRuntime(newPosition, bbPosition, bbPosition.BillingPosition.AmountAlreadyBilledWorkingDays, wds);

                            forecastPositions.Add(newPosition);
                        }
                    }

                    positions = forecastPositions.ToStorableDictionary();
                    // The total is computed only from the projected clones, using the first
                    // process's discount.
                    decimal total = Process.CalculateSubtotalDiscounted(positions, firstProcess.ProcessDiscount);

                    BillingBasketTurnoverForecastHelper helper = new BillingBasketTurnoverForecastHelper();
                    helper.Process = firstProcess;
                    helper.IsForecast = true;
                    helper.Interval = billingBasket.IntervalAutoInvoice.DisplayNameTranslated;
                    // The start and end columns show the first process's working-day range, not
                    // dueDate.
                    helper.BillingStart = firstProcess.FirstWorkingDay;
                    helper.BillingEnd = firstProcess.LastWorkingDay;
                    helper.TotalNet = total;
                    helpers.Add(helper);

                    // ResetChanges runs on the basket positions and the basket after each
                    // forecast. The basket is reset even when no qualifying process was found.
                    bbps.ForEach(bbp => bbp.ResetChanges());
                }
                billingBasket.ResetChanges();
            }
            catch (Exception e)
            {
                // A failure is logged with its basket and drops only that basket's row, and the
                // loop continues.
                e.Log(billingBasket);
            }
        }
        return helpers;
    }

    private List<BillingBasketTurnoverForecastHelper> CalculateIsStand(DataCollection dataCollection)
    {
        List<BillingBasketTurnoverForecastHelper> helpers = new List<BillingBasketTurnoverForecastHelper>();

        // Loads invoice processes into dataCollection.Processes. The date range is applied in code
        // afterwards.
        ProcessSqlFilter.Filter(dataCollection, null, false, false, false, false, null, null, null, ProcessVariation.Invoice.SingleObjectToList(), null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out int totalCount, null);

        List<Process> processesInSpecialDate = dataCollection.Processes.
                                                    Where(p => p.ProcessVariation == ProcessVariation.Invoice && p.Date >= SpecialDate.GetStart() && p.Date <= SpecialDate.GetEnd()).
                                                    ToList();

        // Positions are loaded in bulk so that process.Positions is filled for the totals below.
        Position.LoadPositionsForProcesses(dataCollection.Configuration, dataCollection.Client, processesInSpecialDate);

        // The try wraps the whole loop, so one failure drops this row and every later actual row.
        try
        {
            foreach (Process process in processesInSpecialDate)
            {
                decimal total = Process.CalculateSubtotalDiscounted(process.Positions, process.ProcessDiscount);

                BillingBasketTurnoverForecastHelper helper = new BillingBasketTurnoverForecastHelper();
                helper.Process = process;
                helper.IsForecast = false;
                // The empty text replaces the helper's default interval name because invoices have
                // no billing cycle.
                helper.Interval = "";
                helper.BillingStart = process.FirstWorkingDay;
                helper.BillingEnd = process.LastWorkingDay;
                helper.TotalNet = total;
                helpers.Add(helper);
            }
        }
        catch (Exception e)
        {
            e.Log();
        }
        return helpers;
    }

    /// <summary>
    /// Returns the translated text for one fixed key, whatever the task's settings are.
    /// </summary>
    public string Validate()
    {
        return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
    }

    private string GetExportFileName(string exportPath)
    {
        int index = 1;
        string postFix = "";
        string file = "";

        while (true)
        {
            // The date is the current local date. The suffix is updated after the path is built,
            // so the first try has no suffix and later tries get ".1", ".2" and so on until a path
            // does not exist.
            string fileName = "ForecastExport-" + DateTime.Now.ToString("yyyy-MM-dd") + postFix + ".csv";
            file = Path.Combine(exportPath, fileName);
            postFix = string.Format(".{0}", index++);

            if (!File.Exists(file))
                break;
        }

        return file;
    }

    private CsvConfiguration GetCsvConfiguration()
    {
        // The current culture also decides how CsvHelper formats values that are not strings, such
        // as the delivery date in column 10.
        CsvConfiguration csvConfiguration = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture);

        if (CsvDelimiter == @"\t")
        {
            csvConfiguration.Delimiter = '\t'.ToString();
        }
        else
        {
            csvConfiguration.Delimiter = CsvDelimiter;
        }        

        // Every field is quoted, including headers and empty values.
        csvConfiguration.ShouldQuote = (field, context) => true;

        return csvConfiguration;
    }

    private void CreateExportFile(List<BillingBasketTurnoverForecastHelper> helpers, string filePath)
    {
        CsvConfiguration csvConfiguration = GetCsvConfiguration();

        // Ganze Eingaben in anführungszeichen setzen gegebenenfalls ist es notwendig die weiteren
        // CsvConfiguration-Einstellungen zu ändern
        csvConfiguration.ShouldQuote = (field, context) => true;

        // The CSV is built in memory first. The writer is flushed and the stream rewound before
        // reading, otherwise buffered text would be missing or nothing would be read.
        using (MemoryStream ms = new MemoryStream())
        using (StreamWriter streamWriter = new StreamWriter(ms))
        using (CsvWriter csv = new CsvWriter(streamWriter, csvConfiguration))
        {
            // Eleven header columns, in the same order as the numbered fields written for each
            // row.
            csv.WriteField("Umsatztyp");
            csv.WriteField("Mandant");
            csv.WriteField("Umsatzart");
            csv.WriteField("Abrechnungszyklus");
            csv.WriteField("Kd-Nr.");
            csv.WriteField("Name");
            csv.WriteField("Beleg-Nr.");
            csv.WriteField("Beginn Abrechnungszeitraum (bei Miete)");
            csv.WriteField("Ende Abrechnungszeitraum (bei Miete)");
            csv.WriteField("Lieferdatum (bei Verkauf)");
            csv.WriteField("Nettobetrag");            
            csv.NextRecord();

            foreach (BillingBasketTurnoverForecastHelper helper in helpers)
            {
                try
                {
                    // Without a process, client or person, none of the row's fields are written.
                    if (helper.Process == null || helper.Process.Client == null || helper.Process.Person == null)
                        continue;

                    //1
                    if (helper.IsForecast)
                    {
                        csv.WriteField("HOCHRECHNUNG");
                    }
                    else
                    {
                        csv.WriteField("IST");
                    }

                    //2
                    csv.WriteField(helper.Process.Client.ToString());

                    //3
                    csv.WriteField(helper.Process.EventProductionType?.ToString());

                    //4
                    csv.WriteField(helper.Interval);

                    //5
                    csv.WriteField(helper.Process.Person.CustomerNumber);

                    //6
                    csv.WriteField(helper.Process.Person.Company);

                    //7
                    csv.WriteField(helper.InvoiceNumber);

                    //8
                    if (helper.BillingStart == null)
                    {
                        csv.WriteField("");
                    }
                    else
                    {
                        // Dates use day.month.year, for example 03.07 followed by the year.
                        csv.WriteField(helper.BillingStart.Value.Date.ToString("dd.MM.yyyy"));
                    }

                    //9
                    if (helper.BillingEnd == null)
                    {
                        csv.WriteField("");
                    }
                    else
                    {
                        csv.WriteField(helper.BillingEnd.Value.Date.ToString("dd.MM.yyyy"));
                    }

                    //10
                    if (helper.Process.ProcessType == ProcessType.SellingProcess && helper.Process.DeliveryDate.HasValue)
                    {
                        // The value is written as a DateTime, so its format comes from the
                        // culture, unlike the fixed date format of columns 8 and 9.
                        csv.WriteField(helper.Process.DeliveryDate);
                    } 
                    else
                    {
                        csv.WriteField("");
                    }

                    //11
                    csv.WriteField(helper.TotalNet.ToString("N2"));

                }
                catch (Exception e)
                {
                    e.Log();
                }
                finally
                {
                    // The record is ended even after a failure partway through a row, so the next
                    // row starts on its own line.
                    csv.NextRecord();
                }
            }

            streamWriter.Flush();
            ms.Position = 0;
            string exportString = new StreamReader(ms).ReadToEnd();

            // The read-back text is encoded with Encoding.Default before it is stored.
            ExportFileController.StoreFile(Encoding.Default.GetBytes(exportString), filePath);
        }
    }

    #endregion

}
/// <summary>
/// Holds the values for one CSV row. Forecast rows come from CalculateForecast and actual rows from
/// CalculateIsStand.
/// </summary>
public class BillingBasketTurnoverForecastHelper
{
    public bool IsForecast { get; set; }
    /// <summary>
    /// Both creators overwrite this default name for a deactivated interval.
    /// </summary>
    public string Interval { get; set; } = PaymentInterval.Deactivated.DisplayNameTranslated;
    public Process Process { get; set; }
    public DateTime? BillingStart { get; set; }
    public DateTime? BillingEnd { get; set; }
    /// <summary>
    /// Written as column 7 and defaults to empty text.
    /// </summary>
    public string InvoiceNumber { get; set; } = "";
    public decimal TotalNet { get; set; }
}
