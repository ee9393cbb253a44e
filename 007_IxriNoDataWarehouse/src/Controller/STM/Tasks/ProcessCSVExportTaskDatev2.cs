/*
 * Exports invoices as a CSV booking batch in which every field is quoted, and adds a metadata
 * record keyed 1 to 31. Run resolves the output path and widens the end date to cover the whole
 * day. It then collects rows through the overridden GetProcessesToExport, which sets totals and
 * splits each process into grouped helper rows built from its chargeable positions. The metadata
 * is built from those rows, and rows, the fixed column list and the task settings go to
 * ExportCSVController. FinishProcessExport is called only after Export returns, so an exception
 * during export skips it. Run may remove an entry from ExportableProperties, and that change stays
 * on the task instance for later runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller.Export.Csv;
using IxriNo.DataWarehouse.Interfaces.Date;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using System.IO;
using CsvHelper.Configuration;
using JetBrains.Annotations;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// Settings come from attribute-bound properties. Each attribute names a form caption key and,
    /// where given, a default value; Run reads these properties when it executes.
    /// </summary>
    public class ProcessCSVExportTaskDatev2 : ProcessCSVExportTaskBase
    {
        /// <summary>
        /// May be null. The metadata then gets null consultant number, client number, account
        /// length and account framework, and null is also passed on as the client filter.
        /// </summary>
        [ClientProperty("FormClient")]
        public Client Client { get; set; }

        /// <summary>
        /// Defaults to false here, and Run hands it unchanged to the CSV controller.
        /// </summary>
        [BooleanProperty("FormFirstLineIsHeader", false)]
        public override bool FirstLineIsHeader { get; set; }

        /// <summary>
        /// Defaults to true and is forwarded unchanged to the CSV controller.
        /// </summary>
        [BooleanProperty("FormUseRelativeDocumentPaths", true)]
        public bool UseRelativeDocumentPaths { get; set; }

        [CSVDelimiterProperty("FormDelimiter")]
        public override string CsvDelimiter { get; set; }

        /// <summary>
        /// The attribute both marks the setting mandatory and gives a default, yet Run still resets
        /// a blank or whitespace value to the same pattern before exporting.
        /// </summary>
        [StringProperty("FormDateFormat", "dd.MM.yyyy", Mandatory = true)]
        public string DateFormat { get; set; }

        [PathProperty("FormFilePath")]
        public override string ExportPath { get; set; }

        /// <summary>
        /// Limited to the two listed variation codes and not mandatory, so it can be null. Run
        /// passes it to the process query and removes the RootIdentifier column only when it equals
        /// ProcessVariation.IncomingInvoice.
        /// </summary>
        [ProcessVariationProperty("FormProcessVariation", new[] { "INVOICE", "INCOMINGINVOICE" }, Mandatory = false)]
        public ProcessVariation ProcessVariation { get; set; }

        [SpecialDate("FormSpecialDateTimeSpan")]
        public override SpecialDateRelativeToToday SpecialDate { get; set; }

        /// <summary>
        /// Passed to the process query unchanged; only the end date is adjusted by Run.
        /// </summary>
        [DateProperty("FormDateStart", ToolTip = "ToolTipProcessCSVExportTaskDatevDateStart")]
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Taken as a day boundary. Run adds one day and subtracts one second before querying, so a
        /// value at midnight reaches 23:59:59 of that same day.
        /// </summary>
        [DateProperty("FormDateEnd", ToolTip = "ToolTipProcessCSVExportTaskDatevDateEnd")]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Forwarded to GetGroupedProcessesToExport for each process; this class reads it nowhere
        /// else.
        /// </summary>
        [BooleanProperty("FormAutoCorrectDatevRoundingDifferences", false)]
        public bool AutoCorrectDatevRoundingDifferences { get; set; }

        /// <summary>
        /// Used twice: it is passed into the grouping step, and it also drives the final filter
        /// that drops grouped rows whose recomputed total is zero.
        /// </summary>
        [BooleanProperty("FormSkipZeroValueRows", false)]
        public bool SkipZeroValueRows { get; set; }

        /// <summary>
        /// Forwarded only to GetGroupedProcessesToExport; this class applies no sign handling
        /// itself.
        /// </summary>
        [BooleanProperty("FormSHSwap", false, ToolTip = "ToolTipSHSwap")]
        public bool SwapSHForNegativeValues { get; set; }

        /// <summary>
        /// Column definitions sent to the CSV controller. Each entry pairs a property path with a
        /// column caption. Run may remove an entry from this list, and because the setter is public
        /// the whole list can be replaced.
        /// </summary>
        public List<Property> ExportableProperties { get; set; }

        /// <summary>
        /// Sets inherited defaults and the fixed column list. The attribute-bound settings are not
        /// assigned here.
        /// </summary>
        public ProcessCSVExportTaskDatev2()
        {
            // Keeps the {0} and {1} placeholders. GetReportFileName here adds the csv extension
            // and a subfolder named after the pattern, and passes the placeholders on unchanged.
            FileName = "EXTF_{0}-{1}-datev";
            ExportInvoiceFlagType = FlagType.InvoiceExported;
            ExportCancelledInvoiceFlagType = FlagType.CancelledInvoiceExported;
            // Inherited switch; this class does not read it, so its effect lies with the base
            // query.
            IncludeIncomingInvoices = true;
            // Entries are kept in list order. An empty PropertyName marks a column with a caption
            // but no mapped property, and two entries preset CurrentValue to "0". The "Beleginfo -
            // Art 4" entry reads Process.TotalValueDatev, which GetProcessesToExport assigns
            // before export, so that column depends on that step running first.
            ExportableProperties = new List<Property>
            {
                new Property(){PropertyName = "Process.TotalColumn", PropertyTranslationCode = "Umsatz (ohne Soll/Haben-Kz)"},
                new Property(){PropertyName = "Process.DebitCreditMark", PropertyTranslationCode = "Soll/Haben-Kennzeichen"},
                // Optional WKZ Umsatz
                new Property(){PropertyName = "", PropertyTranslationCode = "WKZ Umsatz"},
                // Optional Kurs
                new Property(){PropertyName = "", PropertyTranslationCode = "Kurs"},
                // Optional Basis-Umsatz
                new Property(){PropertyName = "", PropertyTranslationCode = "Basis-Umsatz"},
                // Optional WKZ Basis-Umsatz
                new Property(){PropertyName = "", PropertyTranslationCode = "WKZ Basis-Umsatz"},
                // Konto
                new Property(){PropertyName = "Process.Person.AccountNumber", PropertyTranslationCode = "Konto"},
                // Geschäftspartner-Konto bzw. Personenkonto des Ausgleichspostens
                new Property(){PropertyName = "PositionsAccount.Number", PropertyTranslationCode = "Gegenkonto (ohne BU-Schlüssel)"},
                // BU-Schlüssel
                new Property(){PropertyName = "Process.BUSchluessel", PropertyTranslationCode = "BU-Schlüssel", CurrentValue = "0"},
                // Belegdatum
                new Property(){PropertyName = "Process.ReceiptDateDatev", PropertyTranslationCode = "Belegdatum"},
                // Belegnummer
                new Property(){PropertyName = "Process.OriginalIdentifier", PropertyTranslationCode = "Belegfeld 1"},
                // Optional Belegfeld 2
                new Property(){PropertyName = "", PropertyTranslationCode = "Belegfeld 2"},
                // Optional Skonto
                new Property(){PropertyName = "", PropertyTranslationCode = "Skonto"},
                // Buchungstext
                new Property(){PropertyName = "Process.PostingText", PropertyTranslationCode = "Buchungstext"},
                // Optional Postensperre
                new Property(){PropertyName = "", PropertyTranslationCode = "Postensperre"},
                // Optional Diverse Adressnummer
                new Property(){PropertyName = "", PropertyTranslationCode = "Diverse Adressnummer"},
                // Optional Geschäftspartnerbank
                new Property(){PropertyName = "", PropertyTranslationCode = "Geschäftspartnerbank"},
                // Optional Sachverhalt
                new Property(){PropertyName = "", PropertyTranslationCode = "Sachverhalt"},
                // Optional Zinssperre
                new Property(){PropertyName = "", PropertyTranslationCode = "Zinssperre"},
                // Beleglink
                new Property(){PropertyName = "", PropertyTranslationCode = "Beleglink"},

                // Beleginfo - Art 1 (eindeutige Bezeichnung der Beleginfo von 1-8 muss vom Mandanten bereitgestellt werden)
                new Property(){PropertyName = "Process.ReceiptDocumentDescription", PropertyTranslationCode = "Beleginfo - Art 1"},
                // Beleginfo - Inhalt 1
                new Property(){PropertyName = "Process.ReceiptDocument", PropertyTranslationCode = "Beleginfo - Inhalt 1"},
                // Optionale Beleginfo - Art 2
                new Property(){PropertyName = "", PropertyTranslationCode = "Beleginfo - Art 2"},
                // Optionale Beleginfo - Inhalt 2
                new Property(){PropertyName = "", PropertyTranslationCode = "Beleginfo - Inhalt 2"},
                // Optionale Informationen können in den Belpminfofeldern 3 bis 8 folgen.
                new Property(){PropertyName = "", PropertyTranslationCode = "Beleginfo - Art 3"},
                new Property(){PropertyName = "Process.TotalValueDatevUS", PropertyTranslationCode = "Beleginfo - Inhalt 3"},
                new Property(){PropertyName = "Process.TotalValueDatev", PropertyTranslationCode = "Beleginfo - Art 4"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Beleginfo - Inhalt 4"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Beleginfo - Art 5"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Beleginfo - Inhalt 5"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Beleginfo - Art 6"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Beleginfo - Inhalt 6"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Beleginfo - Art 7"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Beleginfo - Inhalt 7"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Beleginfo - Art 8"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Beleginfo - Inhalt 8"},

                // Kostenstelle 1 vom Mandanten vergebene Kostenstellenbezeichnung
                new Property(){PropertyName = "PositionsCostCenter.Number", PropertyTranslationCode = "KOST1 - Kostenstelle"},
                // Kostenstelle 2 vom Mandanten vergebene Kostenstellenbezeichnung
                new Property(){PropertyName = "Process.ProcessProject.Number", PropertyTranslationCode = "KOST2 - Kostenstelle"},
                // Optional Kostenmenge in Kombination mit einer hinterlegten Kostenmengeneinheit im Buchungsstapel
                new Property(){PropertyName = "", PropertyTranslationCode = "Kost-Menge"},
                // Optional Bei EU-Steuerschlüsseln EU-Steuerssatz bei drittländischen Steuerssätze Land u. UStID
                new Property(){PropertyName = "", PropertyTranslationCode = "EU-Land u. UStID"},
                // Optional
                new Property(){PropertyName = "", PropertyTranslationCode = "EU-Steuersatz"},
                // Optional
                new Property(){PropertyName = "", PropertyTranslationCode = "Abw. Versteuerungsart"},
                // Optional SammelleistungenL+L sind Drittlandsdienstleistungen
                new Property(){PropertyName = "", PropertyTranslationCode = "Sachverhalt L+L"},
                // Optional SammelleistungenL+L sind Drittlandsdienstleistungen Leistungsort liegt im Inland, Besteuerungsart nach § 13b UStG)
                new Property(){PropertyName = "", PropertyTranslationCode = "Funktionsergänzung L+L"},
                new Property(){PropertyName = "", PropertyTranslationCode = "BU 49 Hauptfunktionstyp"},
                new Property(){PropertyName = "", PropertyTranslationCode = "BU 49 Hauptfunktionsnummer"},
                new Property(){PropertyName = "", PropertyTranslationCode = "BU 49 Funktionsergänzung"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 1"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 1"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 2"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 2"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 3"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 3"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 4"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 4"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 5"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 5"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 6"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 6"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 7"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 7"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 8"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 8"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 9"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 9"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 10"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 10"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 11"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 11"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 12"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 12"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 13"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 13"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 14"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 14"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 15"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 15"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 16"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 16"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 17"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 17"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 18"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 18"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 19"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 19"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation - Art 20"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zusatzinformation- Inhalt 20"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Stück"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Gewicht"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zahlweise"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Forderungsart"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Veranlagungsjahr"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zugeordnete Fälligkeit"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Skontotyp"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Auftragsnummer"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Buchungstyp"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Ust-Schlüssel (Anzahlungen)"},
                new Property(){PropertyName = "", PropertyTranslationCode = "EU-Land (Anzahlungen)"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Sachverhalt L+L (Anzahlungen)"},
                new Property(){PropertyName = "", PropertyTranslationCode = "EU-Steuersatz (Anzahlungen)"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Erlöskonto (Anzahlungen)"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Herkunft-Kz"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Leerfeld"},
                new Property(){PropertyName = "", PropertyTranslationCode = "KOST-Datum"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Mandatsreferenz"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Skontosperre"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Gesellschaftername"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Beteiligtennummer"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Identifikationsnummer"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Zeichnernummer"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Postensperre bis"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Bezeichnung SoBil-Sachverhalt"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Kennzeichen SoBil-Buchung"},
                new Property(){PropertyName = "Process.Festschreibung", PropertyTranslationCode = "Festschreibung", CurrentValue = "0"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Leistungsdatum"},
                new Property(){PropertyName = "", PropertyTranslationCode = "Datum Zuord.Steuerperiode"}
            };
        }

        /// <summary>
        /// Order matters here. The process list must exist before the metadata, because the
        /// metadata takes its dates from that list. The column list must be final before the
        /// controller is built, and finishing comes last.
        /// </summary>
        public override void Run()
        {
            // Goes through this class's override, which changes the extension to csv and nests the
            // file in a folder of the same base name, before the base method applies ExportPath.
            var reportFileName = GetReportFileName(ExportPath, FileName);

            // Guards against a blank value saved despite the mandatory flag, so the controller
            // always receives a usable pattern.
            if (string.IsNullOrWhiteSpace(DateFormat))
            {
                DateFormat = "dd.MM.yyyy";
            }

            // Copied into a local so that the adjustment never changes the stored EndDate setting.
            DateTime? endDate = EndDate;
            if (endDate.HasValue)
            {
                // Makes the range inclusive to the end of the day. Midnight becomes 23:59:59 of
                // the same day. A value that already carries a time is also shifted, so 12:00
                // becomes 11:59:59 on the following day.
                endDate = endDate.Value.AddDays(1).AddSeconds(-1);
            }
            // Returns grouped helper rows, not raw processes. Their count can differ from the
            // number of matched processes, and rows may already be filtered by SkipZeroValueRows.
            List<ProcessInvoiceExportHelper> processesToExport = GetProcessesToExport(StartDate, endDate, ProcessVariation, Client);
            // Built from the grouped rows, so the date range in fields 15 to 17 covers only rows
            // that survived the zero-value filter.
            var datevMetaData = GetDatevMetaData(processesToExport);
            
            if (ProcessVariation == ProcessVariation.IncomingInvoice) 
            {
                // The default list has no Process.RootIdentifier entry, so this branch only has an
                // effect when the list was replaced or extended. Only the first match is removed.
                var rootProperty = ExportableProperties.FirstOrDefault(p => p.PropertyName == "Process.RootIdentifier");
                if(rootProperty != null)
                {
                    ExportableProperties.Remove(rootProperty);
                }
            }

            // The cast succeeds only because ProcessInvoiceExportHelper can be treated as
            // IExportable, which the controller's constructor expects.
            List<IExportable> exportables = processesToExport.Cast<IExportable>().ToList();

            var csvConfiguration = GetCsvConfiguration();
            // Overrides whatever quoting rule the base configuration sets, so every field is
            // quoted, empty fields included.
            csvConfiguration.ShouldQuote = (field, context) => true;

            // Receives the metadata dictionary together with the column list and rows. The
            // positional true and Export(false) arguments are passed exactly as shown.
            new ExportCSVController(DataCollection.CurrentInstance, reportFileName, ExportableProperties, exportables, csvConfiguration, true, datevMetaData)
            {
                // Time output is switched off with TimeFormat null, and IgnoreFileExportSettings
                // together with IsDatev2Export tell the controller that this task's own settings
                // apply.
                DateFormat = DateFormat,
                TimeFormat = null,
                FirstLineIsHeader = FirstLineIsHeader,
                UseRelativeDocumentPaths = UseRelativeDocumentPaths,
                IgnoreFileExportSettings = true,
                IsDatev2Export = true
            }.Export(false);

            // Gets the grouped helper list, not the original processes, and runs only if Export
            // did not throw.
            FinishProcessExport(processesToExport);
        }

        /// <summary>
        /// Extends the base query in three passes. It stamps TotalValueDatev on each process,
        /// expands each process into grouped rows, and finally applies the optional zero filter.
        /// </summary>
        [NotNull]
        protected override List<ProcessInvoiceExportHelper> GetProcessesToExport([CanBeNull]DateTime? start, [CanBeNull]DateTime? end, ProcessVariation processVariation = null, Client client = null)
        {
            // The base query applies the date range, variation and client; this override only
            // post-processes what it returns.
            List<ProcessInvoiceExportHelper> processes = base.GetProcessesToExport(start, end, processVariation, client);
            foreach (var processInvoiceExportHelper in processes)
            {
                // Computed from every position of the process, helper positions included, plus the
                // discount and rounding compensation. This happens before grouping, so grouped
                // rows that share this process object see this total.
                processInvoiceExportHelper.Process.TotalValueDatev = Models.Storable.Process.CalculateTotalValue(processInvoiceExportHelper.Process.Positions, processInvoiceExportHelper.Process.ProcessDiscount, processInvoiceExportHelper.Process.DatevRoundingDifferenceCompensation);
            }

            List<ProcessInvoiceExportHelper> result = new List<ProcessInvoiceExportHelper>();

            foreach (ProcessInvoiceExportHelper processInvoiceExportHelper in processes)
            {
                // Only positions that are not helper positions and are charged effectively reach
                // grouping. If none qualify, an empty list is passed on.
                List<Position> positions = processInvoiceExportHelper.Process.Positions.Where(p => !p.IsHelperPosition && p.IsChargedEffective).ToList();

                // One process can add several rows to the result. The three flags decide how
                // rounding differences, zero values and debit/credit marks are handled per group.
                result.AddRange(GetGroupedProcessesToExport(processInvoiceExportHelper, positions, AutoCorrectDatevRoundingDifferences, SkipZeroValueRows, SwapSHForNegativeValues));
            }

            // The total is recomputed for each grouped helper. Negative totals are kept, and groups
            // whose own positions give zero are dropped only when SkipZeroValueRows is set.
            return result.Where(i => !SkipZeroValueRows || Models.Storable.Process.CalculateTotalValue(i.Process.Positions, i.Process.ProcessDiscount, i.Process.DatevRoundingDifferenceCompensation) != 0).ToList();
        }

        /// <summary>
        /// Builds the header record keyed by field number 1 to 31. Keys 27 to 31 carry no label
        /// comment, and 27 takes the client's account framework.
        /// </summary>
        [NotNull]
        private Dictionary<int, string> GetDatevMetaData([NotNull] List<ProcessInvoiceExportHelper> exportables)
        {
            // Compares the ReceiptDate values as objects. On an empty list both Min and Max give
            // null, so field 16 is null and field 17 holds only the label and separator.
            object minDate = exportables.Min(e => e.Process.GetProperty("ReceiptDate"));
            object maxDate = exportables.Max(e => e.Process.GetProperty("ReceiptDate"));

            // Each key is a field position with a fixed or derived value. Fields 11, 12, 14 and 27
            // come from Client and become null when no client is set.
            Dictionary<int, string> dict = new Dictionary<int, string>
            {
                // Format
                {1, "EXTF"},
                // Datenkategorie
                {2, "510"},
                // Format-Version
                {3, "21"},
                // Formatname
                {4, "Buchungsstapel"},
                // Formatversion
                {5, "7"},
                // Erzeugt am
                {6, DateTime.Now.ToString("yyyyMMddHHmmssfff")},
                // Importiert am
                {7, string.Empty},
                // Herkunft
                {8, "P4"},
                // Exportiert von
                {9, "P4 admin"},
                // Importiert von
                {10, string.Empty},
                // Beraternummer
                {11, Client?.ConsultantNumber},
                // Mandantennummer
                {12, Client?.ClientNumber},
                // WJ-Beginn
                {13, new BusinessYearCalculator().GetBusinessYear(DataCollection.CurrentInstance.IxriNoSettings.BusinessYearStart.Value, DateTime.Now).ToString("yyyyMMdd")},
                // Sachkontenlänge
                {14, Client?.GLAccountLength},
                // Aus Datum
                {15, new BusinessYearCalculator().GetBusinessYear(DataCollection.CurrentInstance.IxriNoSettings.BusinessYearStart.Value, (DateTime?)minDate).ToString("yyyyMMdd")},
                // Bis Datum
                {16, ((DateTime?)maxDate)?.ToString("yyyyMMdd")},
                // Bezeichnung (> wird als < übermittelt)
                {17, "Ausgangsrechnungen " + (((DateTime?)minDate)?.ToString("dd.MM.yyyy")) + " - " + (((DateTime?)maxDate)?.ToString("dd.MM.yyyy"))},
                // Diktatkürzel
                {18, "AF"},
                // Buchungstyp
                {19, "1"},
                // Kontoführung
                {20, "0"},
                // Art der Auswertungen
                {21, "0"},
                // Waehrungskennzeichen
                {22, "EUR"},
                // Zusätzliche Felder
                {23, string.Empty},
                // Zusätzliche Feldbezeichnungen
                {24, string.Empty},
                // Reserviert 1
                {25, string.Empty},
                // Reserviert2
                {26, string.Empty},
                {27, Client?.GLAccountFramework},
                {28, string.Empty},
                {29, string.Empty},
                {30, string.Empty},
                {31, string.Empty}
            };

            return dict;
        }

        /// <summary>
        /// Rewrites the file name before the base method combines it with the export path.
        /// </summary>
        protected override string GetReportFileName(string exportPath, string fileName)
        {
            // The default pattern "EXTF_{0}-{1}-datev" has no extension, so it becomes
            // "EXTF_{0}-{1}-datev.csv".
            fileName = Path.ChangeExtension(fileName, "csv");

            // For the default name the directory part is empty and Path.Combine skips it, so the
            // result is "EXTF_{0}-{1}-datev" followed by the separator and
            // "EXTF_{0}-{1}-datev.csv". A null FileName makes Path.Combine throw
            // ArgumentNullException.
            string newFileName = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName), fileName);

            // The base method resolves the final location against exportPath; the placeholders are
            // still unformatted at this point.
            return base.GetReportFileName(exportPath, newFileName);
        }
    }
}
