/*
 * Drives the program's export paths end to end against the shared data-warehouse database and
 * checks what they write to disk. Most tests build a process or customer in memory, print it
 * through an `IxriNoRtfPlaceholderExporter` with the deployment's exportable-property catalogue,
 * and then search the resulting RTF text with substrings and regular expressions. The scheduler
 * tests store invoices and orders first, then run the DATEV, invoice-list and order export tasks,
 * and parse their CSV lines back into fields. Each test instance gets its own random tag, so
 * stored identifiers and the temp folder do not collide with those of other tests. Tests that
 * check the exception log clear it first, because the log and the `DataCollection` are shared by
 * every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Export.RTF;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Controller.STM.Tasks;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// Printing a process through an RTF template (preview and mass print to PDF), the DATEV booking export and the
    /// invoice list export of the scheduler.
    /// </summary>
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseExportTests
    {
        /// <summary>
        /// Shared across all tests of the collection: its `Configuration`, `Client` and
        /// `DataCollection` point at one database, so stored objects stay visible to later tests.
        /// </summary>
        private readonly DataWarehouseFixture _fixture;
        /// <summary>
        /// The first six hex digits of a fresh GUID. xUnit builds a new class instance for each
        /// test, so each test gets its own tag for identifiers, names and its export folder.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// xUnit passes in the collection fixture, which was created once before the first test of
        /// the collection.
        /// </summary>
        public DataWarehouseExportTests(DataWarehouseFixture fixture) => _fixture = fixture;

        /// <summary>
        /// Returns the same folder for every call within one test, because the path depends only on
        /// the tag. `CreateDirectory` does nothing when the folder already exists.
        /// </summary>
        private string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "cyrarex-export-" + _tag);
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Builds an article position in memory, unstored. With `charged: false` it is a position
        /// that the position table must leave out.
        /// </summary>
        private static Position NewPosition(int pos, string name, decimal amount, decimal price, Tax tax, bool charged = true)
        {
            // Rows are checked against amount × single price. For example, 2 × 150 gives the
            // 300.00 that the RTF test expects.
            var position = new Position { PositionType = PositionType.Article, Pos = pos, Name = name, ChargedAmount = amount, SinglePrice = price, IsCharged = charged };
            position.SetTax(tax);
            return position;
        }

        /// <summary>19 % and 7 % taxes with DATEV tax keys and an invoice of a new customer with an account number, dated date.</summary>
        private (Tax tax19, Tax tax7, Process invoice) NewDatevInvoice(DateTime date)
        {
            // The tax keys "9" and "8" reappear as the third field of each DATEV booking row. The
            // rows are sorted by that field, so the 7 % row comes first.
            var tax19 = new Tax { Name = "MwSt 19", Value = 19m, TaxKey = "9" };
            var tax7 = new Tax { Name = "MwSt 7", Value = 7m, TaxKey = "8" };
            Assert.True(StoringProcessor.HandleStorable(tax19));
            Assert.True(StoringProcessor.HandleStorable(tax7));
            // The `AccountNumber` becomes the seventh DATEV field. The customer has to be stored
            // before the invoice that refers to it.
            var customer = new Customer { Company = "Kunde " + _tag, Lastname = "Berger", AccountNumber = "D" + _tag };
            Assert.True(StoringProcessor.HandleStorable(customer));
            // Left unstored: callers add positions and a receipt first, then store the invoice
            // themselves.
            var invoice = new Process { IsLoaded = true, Identifier = "RE-" + _tag, ProcessType = ProcessType.SellingProcess, ProcessVariation = ProcessVariation.Invoice, Date = date };
            invoice.SetPerson(customer);
            return (tax19, tax7, invoice);
        }

        private Process NewOffer(params Position[] positions)
        {
            // An offer that is never stored. The RTF exporter reads it straight from memory.
            var process = new Process { IsLoaded = true, Identifier = "AN-" + _tag, ProcessType = ProcessType.SellingProcess, ProcessVariation = ProcessVariation.Offer, Date = DateTime.Today };
            foreach (var position in positions)
            {
                process.Positions.Add(position);
            }
            return process;
        }

        /// <summary>
        /// The template as the print dialog finds it: its columns taken from the deployment's catalogue of exportable
        /// properties, the template stored with its RTF file and read back by another client (definition, columns and file).
        /// </summary>
        private Template StoredProcessTemplate(string rtf, ProcessConclusionTablePrintType conclusion = null)
        {
            // Without a `conclusion` argument the NONE type is used, so no totals table follows
            // the positions.
            var template = new Template(_fixture.Configuration, _fixture.Client)
            {
                Name = "Angebot " + _tag, OwnerType = OwnerType.Process, TemplateType = TemplateType.Single, DefaultLanguage = _fixture.Configuration.TranslationCollection,
                ConclusionTablePrintType = conclusion ?? ProcessConclusionTablePrintType.GetType(_fixture.Configuration, ProcessConclusionTablePrintType.NONE),
                RtfFile = new Document { File = Encoding.Default.GetBytes(rtf) },
            };
            var order = 0;
            // The three columns of the position table, in this order. `ColumnOrder` takes 0, 1 and
            // 2 through `order++`.
            foreach (var column in new[] { "Name", "ChargedAmount", "TotalNet" })
            {
                // `Single` throws when the catalogue has no match or more than one match for a
                // position property of processes, so a changed catalogue fails here rather than in
                // the export.
                var property = _fixture.DataCollection.ExportableProperties.Single(p => p.OwnerType == OwnerType.Process && p.PropertyName == column && p.SubObject == "Positions");
                template.TemplateColumns.Add(new TemplateColumn { ExportableProperty = property, ColumnWidth = 100, IsSelected = true, ColumnOrder = order++ });
            }
            Assert.True(StoringProcessor.HandleStorable(template));

            // A second `Template` that knows only the hash code, so everything the exporter sees
            // comes back from the database and not from the object just built.
            var loaded = new Template(_fixture.Configuration, _fixture.Client) { Hashcode = template.Hashcode };
            loaded.Load(true, true);
            // Proves that the columns came back from storage with the template, not just its
            // definition.
            Assert.Equal(3, loaded.TemplateColumns.Count);
            return loaded;
        }

        /// <summary>
        /// An A4 page in twips (11906 × 16838) with 1134-twip (2 cm) side margins. Some tests
        /// replace `$Positions` with another placeholder; `$Identifier` and `$SPECIAL_ITEMSCOUNT`
        /// always stay.
        /// </summary>
        private const string OfferRtf = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\paperw11906\paperh16838\margl1134\margr1134 Angebot $Identifier\par $Positions\par Gedruckt $SPECIAL_ITEMSCOUNT\par}";

        [Fact]
        public void ProcessIsPrintedThroughStoredTemplateToRtf()
        {
            // The log is shared by all tests. Clearing it here lets the last assertion blame only
            // this export.
            _fixture.ForgetLoggedErrors();
            var tax = new Tax { Name = "MwSt", Value = 19m };
            // VERTICAL adds the conclusion table checked below: the net total, then a tax line,
            // then the gross total.
            var template = StoredProcessTemplate(OfferRtf, ProcessConclusionTablePrintType.GetType(_fixture.Configuration, ProcessConclusionTablePrintType.VERTICAL));
            var process = NewOffer(NewPosition(1, "Festzelt 10x20", 2, 150m, tax), NewPosition(2, "Biertisch", 10, 8.5m, tax));
            var file = Path.Combine(NewFolder(), "offer.rtf");

            // PdfPrintUserControl.GeneratePdf: one exporter per preview, with all exportable properties of the collection.
            new IxriNoRtfPlaceholderExporter(_fixture.Configuration, template, new List<IExportable> { process }, template.TemplateColumns, file)
            {
                AllExportableProperties = _fixture.DataCollection.ExportableProperties.ToList(),
            }.Export();

            var rtf = File.ReadAllText(file);
            Assert.Contains("Angebot AN-" + _tag, rtf);
            // `$SPECIAL_ITEMSCOUNT` counts the exportables handed to the exporter, here the single
            // process. The customer list prints 2 for two customers.
            Assert.Contains("Gedruckt 1", rtf);
            // Any placeholder left unreplaced would leave a `$` in the output.
            Assert.DoesNotContain("$", rtf);
            // One table row per position (name, amount, net total), then the conclusion table: net, 19 % tax, gross.
            Assert.Matches(@"Festzelt 10x20\\cell}[^}]*2\.00\\cell}[^}]*300\.00\\cell}", rtf);
            // 10 × 8.5 = 85.00.
            Assert.Matches(@"Biertisch\\cell}[^}]*10\.00\\cell}[^}]*85\.00\\cell}", rtf);
            // The net total is 300.00 + 85.00 = 385.00.
            Assert.Contains(@"385.00 \cell", rtf);
            // The tax line is 19 % of 385.00 = 73.15, right-aligned (`\qr`) in the cell after its
            // label.
            Assert.Contains(@"MwSt (19%)\cell}{\pard\intbl\qr 73.15 \cell", rtf);
            // The gross total is 385.00 + 73.15 = 458.15.
            Assert.Contains(@"458.15 \cell", rtf);
            Assert.Equal(string.Empty, _fixture.LoggedErrors());
        }

        [Fact]
        public void TemplateIsStoredWithItsBorders()
        {
            // Never exported. The test only checks that the four border settings survive storing
            // and loading.
            var template = new Template(_fixture.Configuration, _fixture.Client)
            {
                Name = "Rahmen " + _tag, OwnerType = OwnerType.Process, TemplateType = TemplateType.Single, DefaultLanguage = _fixture.Configuration.TranslationCollection,
                InnerBorderStyle = BorderStyle.Dashed, InnerBorderWidth = 0.5f, OuterBorderStyle = BorderStyle.Double, OuterBorderWidth = 1.5f,
            };
            Assert.True(StoringProcessor.HandleStorable(template));

            var loaded = new Template(_fixture.Configuration, _fixture.Client) { Hashcode = template.Hashcode };
            loaded.Load(true, false);
            // Comparing tuples checks all four values at once and reports them together when any
            // one differs.
            Assert.Equal((BorderStyle.Dashed, 0.5f, BorderStyle.Double, 1.5f), (loaded.InnerBorderStyle, loaded.InnerBorderWidth, loaded.OuterBorderStyle, loaded.OuterBorderWidth));
        }

        [Fact]
        public void PositionTableLeavesOutHiddenPositionsAndBreaksThePageAtAWrap()
        {
            var tax = new Tax { Name = "MwSt", Value = 19m };
            var template = StoredProcessTemplate(OfferRtf.Replace("$Positions", "$Items"));
            // A wrap position carries a name, but only its page break should reach the output.
            var wrap = new Position { PositionType = PositionType.Wrap, Pos = 2, Name = "Umbruch" };
            // In order: a charged row, the wrap, a charged row after it, and an uncharged row that
            // must vanish.
            var process = NewOffer(NewPosition(1, "Festzelt", 1, 100m, tax), wrap, NewPosition(3, "Bühne", 1, 50m, tax), NewPosition(4, "Nicht berechnet", 1, 20m, tax, charged: false));
            var file = Path.Combine(NewFolder(), "wrap.rtf");

            new IxriNoRtfPlaceholderExporter(_fixture.Configuration, template, new List<IExportable> { process }, template.TemplateColumns, file)
            {
                AllExportableProperties = _fixture.DataCollection.ExportableProperties.ToList(),
            }.Export();

            // The legacy $Items stands for the positions of a process template.
            var rtf = File.ReadAllText(file);
            // Ordinal search, so the check does not depend on the culture's string comparison.
            var first = rtf.IndexOf("Festzelt", StringComparison.Ordinal);
            var second = rtf.IndexOf(@"B\u252?hne", StringComparison.Ordinal);
            // Passing the RTF as the message prints the whole document when either row is missing
            // or the two are out of order.
            Assert.True(first > 0 && second > first, rtf);
            // The page break must fall between the two rows, where the wrap position stood.
            Assert.Contains(RtfController.RtfPageBreak, rtf.Substring(first, second - first));
            Assert.DoesNotContain("Nicht berechnet", rtf);
            Assert.DoesNotContain("Umbruch", rtf);
        }

        [Fact]
        public void RichPreTextKeepsItsFontAndColourInsideTheTemplate()
        {
            var template = StoredProcessTemplate(OfferRtf.Replace("$Positions", "$PreText"));
            var process = NewOffer();
            // The text block as the rich text box saves it: a document of its own with font and colour tables.
            process.PreText = new TextBlock { TextFormattedTranslated = @"{\rtf1\ansi\ansicpg1252\uc1\htautsp\deff2{\fonttbl{\f0\fcharset0 Times New Roman;}{\f2\fcharset0 Segoe UI;}}{\colortbl\red0\green0\blue0;\red255\green255\blue255;\red200\green0\blue0;}\loch\hich\dbch\pard\plain\ltrpar\itap0{\lang1031\fs18\f2\cf0 \cf0\ql{\f0 {\cf2\ltrch Vielen Dank für Ihre Anfrage}\li0\ri0\sa0\sb0\fi0\ql\par}" + "\r\n}\r\n}" };
            var file = Path.Combine(NewFolder(), "pretext.rtf");

            new IxriNoRtfPlaceholderExporter(_fixture.Configuration, template, new List<IExportable> { process }, template.TemplateColumns, file)
            {
                AllExportableProperties = _fixture.DataCollection.ExportableProperties.ToList(),
            }.Export();

            // One document: the text's font and colour join the template's tables and the text points at their new numbers.
            var rtf = File.ReadAllText(file);
            // Exactly one `{\rtf1`: the text's own document header must not survive inside the
            // template.
            Assert.Single(Regex.Matches(rtf, @"\{\\rtf1"));
            // Captures the number the merged font table gives Times New Roman.
            var font = Regex.Match(rtf, @"\{\\f(\d+)[^;{}]*Times New Roman;\}");
            Assert.True(font.Success, rtf);
            // `f0` is the template's Arial, so the text's font must have been given another
            // number.
            Assert.NotEqual("0", font.Groups[1].Value);
            // Splitting the colour table on `;` makes each entry's list index equal to its `\cf`
            // number.
            var colours = Regex.Match(rtf, @"\{\\colortbl(.*?)\}").Groups[1].Value.Split(';').ToList();
            var red = colours.FindIndex(c => c.Contains(@"\red200\green0\blue0"));
            Assert.True(red >= 0, rtf);
            Assert.Contains(@"{\f" + font.Groups[1].Value + @" {\cf" + red + @"\ltrch Vielen Dank f\u252?r Ihre Anfrage}", rtf);
        }

        [Fact]
        public void AutoPageBreakSplitsALongPositionTableWhereThePageIsFull()
        {
            var tax = new Tax { Name = "MwSt", Value = 19m };
            var template = StoredProcessTemplate(OfferRtf);
            // The print dialog's "automatic page break" box, on for process templates.
            template.AutoPageBreak = true;
            // Ninety rows of 1 × 10.00 each, named "Stuhl 1" to "Stuhl 90", with no wrap, so any
            // break must come from the full page.
            var process = NewOffer(Enumerable.Range(1, 90).Select(i => NewPosition(i, "Stuhl " + i, 1, 10m, tax)).ToArray());
            var file = Path.Combine(NewFolder(), "long.rtf");

            new IxriNoRtfPlaceholderExporter(_fixture.Configuration, template, new List<IExportable> { process }, template.TemplateColumns, file)
            {
                AllExportableProperties = _fixture.DataCollection.ExportableProperties.ToList(),
            }.Export();

            // The table breaks once, between two rows, and each part repeats the column headers.
            var rtf = File.ReadAllText(file);
            // Splits on the page-break string. Exactly two parts means exactly one break.
            var parts = rtf.Split(RtfController.RtfPageBreak);
            Assert.Equal(2, parts.Length);
            // The `\cell` suffix keeps "Stuhl 1" from matching "Stuhl 10" to "Stuhl 19".
            Assert.Contains(@"Stuhl 1\cell", parts[0]);
            Assert.Contains(@"Stuhl 90\cell", parts[1]);
            Assert.All(parts, p => Assert.Contains(@"ChargedAmount\cell", p));
            // Counts each row once, so no row may be lost or left unwritten at the break.
            Assert.Equal(90, Enumerable.Range(1, 90).Count(i => rtf.Contains("Stuhl " + i + @"\cell")));
        }

        [Fact]
        public void MinimalCarryOverTableAtAWrapTakesOffTheProcessDiscount()
        {
            var tax = new Tax { Name = "MwSt", Value = 19m };
            var template = StoredProcessTemplate(OfferRtf);
            // The print dialog's carry-over table, minimal, at the end of each page.
            template.CarryOverTableType = ProcessCarryOverTablePrintType.Minimal;
            template.CarryOverTablePosition = ProcessCarryOverTablePrintPosition.PageEnd;
            // The wrap ends the first page after "Festzelt", so that page carries 100.00 only.
            var process = NewOffer(NewPosition(1, "Festzelt", 1, 100m, tax), new Position { PositionType = PositionType.Wrap, Pos = 2, Name = "Umbruch" }, NewPosition(3, "Bühne", 1, 50m, tax));
            // 100.00 less 10 % is the 90.00 expected on the carry-over table.
            process.ProcessDiscount = 10m;
            var file = Path.Combine(NewFolder(), "carryover.rtf");

            new IxriNoRtfPlaceholderExporter(_fixture.Configuration, template, new List<IExportable> { process }, template.TemplateColumns, file)
            {
                AllExportableProperties = _fixture.DataCollection.ExportableProperties.ToList(),
            }.Export();

            // 100.00 on the first page less the 10 % process discount, as the other layouts and the totals take it.
            var rtf = File.ReadAllText(file);
            // Only the text before the first page break is searched, so the 90.00 must belong to
            // the first page's carry-over table.
            Assert.Contains(" 90.00", rtf.Substring(0, rtf.IndexOf(RtfController.RtfPageBreak, StringComparison.Ordinal)));
        }

        [Fact]
        public void CsvExportOfAnExcelTemplateFillsItsCells()
        {
            // An xlsx workbook built in memory with EPPlus. Cell A1 holds fixed text and B1 holds
            // the placeholder the export fills.
            using var xlsx = new OfficeOpenXml.ExcelPackage();
            var sheet = xlsx.Workbook.Worksheets.Add("Vorlage");
            sheet.Cells[1, 1].Value = "Kunde";
            sheet.Cells[1, 2].Value = "$Company";
            var template = new Template(_fixture.Configuration, _fixture.Client)
            {
                Name = "Kunde " + _tag, OwnerType = OwnerType.Customer, TemplateType = TemplateType.Single, RtfFile = new Document { File = xlsx.GetAsByteArray() },
            };
            var file = Path.Combine(NewFolder(), "customer.csv");

            // The CSV exporter with the Excel template reader it offers.
            var exporter = new TemplatedCSVExporter();
            exporter.SetTemplate(template);
            exporter.SetTemplateSourceReader(new ExcelTemplateSourceReader());
            exporter.SetTargetFile(file);
            // Only customer properties are offered, and `$Company` is resolved among them.
            exporter.SetExportables(new object[] { new Customer { Company = "Zeltverleih Berger" } }, _fixture.DataCollection.ExportableProperties.Where(p => p.OwnerType == OwnerType.Customer));
            try
            {
                exporter.Export();
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Export then opens the written file with its program, which this machine has not.
            }

            // The row keeps A1's fixed text and replaces `$Company`, each field in double quotes.
            // `Trim` drops a trailing line break.
            Assert.Equal("\"Kunde\",\"Zeltverleih Berger\"", File.ReadAllText(file).Trim());
        }

        [Fact]
        public void NetSkontoOfAPrintedOfferLeavesOutAPositionNotCountedInTheTotals()
        {
            var tax = new Tax { Name = "MwSt", Value = 19m };
            var template = StoredProcessTemplate(OfferRtf.Replace("$Positions", "Skonto $SkontoPrecalculatedNet"));
            var decoration = NewPosition(2, "Deko", 1, 100m, tax);
            // The 100.00 decoration is left out of the totals, so it must not count toward the
            // skonto either.
            decoration.ConsiderInTotalCalculation = false;
            var process = NewOffer(NewPosition(1, "Festzelt", 1, 1000m, tax), decoration);
            process.Positions.ForEach(p => p.Skonto = true);
            // A 2 % discount, taken on the positions flagged with `Skonto` just above.
            process.SetPayment(new Payment { Name = "2 % Skonto", Discount = 2m });
            var file = Path.Combine(NewFolder(), "skonto.rtf");

            new IxriNoRtfPlaceholderExporter(_fixture.Configuration, template, new List<IExportable> { process }, template.TemplateColumns, file)
            {
                AllExportableProperties = _fixture.DataCollection.ExportableProperties.ToList(),
            }.Export();

            // 2 % of the 1000.00 counted in the totals, as the gross skonto takes it.
            Assert.Contains("Skonto -20.00", File.ReadAllText(file));
        }

        [Fact]
        public void CustomerListIsPrintedThroughAMultiTemplate()
        {
            // Top-level customer properties only (`SubObject` is null). `Single` fails when the
            // catalogue has none or several with that name.
            Property Deployed(string name) => _fixture.DataCollection.ExportableProperties.Single(p => p.OwnerType == OwnerType.Customer && p.PropertyName == name && p.SubObject == null);

            // A Multi template: `$Table` becomes one table with a row for each exportable.
            var template = new Template(_fixture.Configuration, _fixture.Client)
            {
                Name = "Kundenliste " + _tag, OwnerType = OwnerType.Customer, TemplateType = TemplateType.Multi,
                RtfFile = new Document { File = Encoding.Default.GetBytes(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\paperw11906\paperh16838\margl1134\margr1134 Kunden ($SPECIAL_ITEMSCOUNT)\par $Table\par}") },
            };
            // Company comes first and is twice as wide as City, which comes second.
            template.TemplateColumns.Add(new TemplateColumn { ExportableProperty = Deployed("Company"), ColumnWidth = 200, IsSelected = true, ColumnOrder = 0 });
            template.TemplateColumns.Add(new TemplateColumn { ExportableProperty = Deployed("City"), ColumnWidth = 100, IsSelected = true, ColumnOrder = 1 });
            var customers = new List<IExportable>
            {
                new Customer { Company = "Zeltverleih Berger", City = "Augsburg" },
                new Customer { Company = "Bühnenbau Huber", City = "Passau" },
            };
            var file = Path.Combine(NewFolder(), "customers.rtf");

            // PdfHandler with several exportables: one template row per customer.
            new IxriNoRtfPlaceholderExporter(_fixture.Configuration, template, customers, template.TemplateColumns, file)
            {
                AllExportableProperties = _fixture.DataCollection.ExportableProperties.ToList(),
            }.Export();

            var rtf = File.ReadAllText(file);
            Assert.Contains("Kunden (2)", rtf);
            Assert.Matches(@"Zeltverleih Berger\\cell}[^}]*Augsburg\\cell}", rtf);
            Assert.Matches(@"B\\u252\?hnenbau Huber\\cell}[^}]*Passau\\cell}", rtf);
            Assert.DoesNotContain("$Table", rtf);
        }

        [Fact]
        public void MassPrintWritesTheProcessAsPdf()
        {
            var template = StoredProcessTemplate(OfferRtf);
            // The file is named after the offer's identifier.
            var pdf = Path.Combine(NewFolder(), "AN-" + _tag + ".pdf");

            // RescueMeMassPrintHandler: one PDF per process into the chosen folder (its text is the RTF export's, tested above).
            Assert.True(ExportPdfPrintController.GeneratePdf(pdf, template, NewOffer(NewPosition(1, "Brezel", 100, 1.5m, new Tax { Name = "MwSt", Value = 7m }))));
            // Every PDF file begins with the `%PDF` header.
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
        }

        [Fact]
        public void DatevExportWritesOneBookingRowPerTaxAndSkipsExportedInvoices()
        {
            _fixture.ForgetLoggedErrors();
            // The export covers one day of its own (no other test books on a 14th), so other invoices stay out.
            var date = new DateTime(2030 + Random.Shared.Next(60), Random.Shared.Next(1, 13), 14);
            var (tax19, tax7, invoice) = NewDatevInvoice(date);
            invoice.Positions.Add(NewPosition(1, "Festzelt", 2, 150m, tax19));
            invoice.Positions.Add(NewPosition(2, "Brezel", 10, 2m, tax7));
            // The 19 % positions total 2 × 150 + 100 = 400.00 net, so they form one booking row.
            invoice.Positions.Add(NewPosition(3, "Bühne", 1, 100m, tax19));
            // A small receipt whose exact bytes are later read back from the copy next to the
            // export.
            invoice.ReceiptDocument = new Document { Filename = "Beleg-" + _tag + ".pdf", File = Encoding.ASCII.GetBytes("%PDF-1.4 Beleg " + _tag) };
            Assert.True(StoringProcessor.HandleStorable(invoice));

            var folder = NewFolder();
            // A local function that builds a new task for each run, with identical settings, so
            // both runs use the same folder and day.
            ProcessCSVExportTaskDatev Task() => new ProcessCSVExportTaskDatev
            {
                ExportPath = folder, CsvDelimiter = ";", FirstLineIsHeader = true, UseRelativeDocumentPaths = true,
                StartDate = date, EndDate = date,
            };
            Task().Run();

            // After the first run the folder holds exactly one file ending in `datev.csv`.
            var file = Directory.GetFiles(folder, "*datev.csv").Single();
            // Skips the header, splits on `;` and strips the quotes. Sorting by the tax key puts
            // key "8" before key "9".
            var rows = File.ReadAllLines(file).Skip(1).Select(l => l.Split(';').Select(f => f.Trim('"')).ToArray()).OrderBy(r => r[2]).ToList();
            // Gross amount, debit mark, tax key, receipt number, date, customer account.
            Assert.Equal(2, rows.Count);
            // The 7 % booking: 10 × 2.00 = 20.00 net, so 21.40 gross. The fourth field is empty.
            Assert.Equal(new[] { "21.40", "DebitMark", "8", "", "RE-" + _tag, date.ToString("dd.MM.yyyy"), "D" + _tag }, rows[0].Take(7));
            // The 19 % booking: 400.00 net, so 476.00 gross.
            Assert.Equal(new[] { "476.00", "DebitMark", "9", "", "RE-" + _tag, date.ToString("dd.MM.yyyy"), "D" + _tag }, rows[1].Take(7));
            // The receipt is copied beside the file, into a folder named like it; each row links its copy relatively.
            Assert.All(rows, r => Assert.StartsWith(Path.Combine(Path.GetFileNameWithoutExtension(file), "Beleg-" + _tag), r[10]));
            // Joining the relative path to the export folder must reach a byte-equal copy of the
            // receipt.
            Assert.All(rows, r => Assert.Equal("%PDF-1.4 Beleg " + _tag, File.ReadAllText(Path.Combine(folder, r[10]))));

            // The invoice is flagged as exported, so the next run writes the header only.
            Task().Run();
            // The second run writes into the same folder under a name ending in `datev(2).csv`.
            var second = Directory.GetFiles(folder, "*datev(2).csv").Single();
            // One line only: the header, because the invoice no longer qualifies.
            Assert.Single(File.ReadAllLines(second));
            Assert.Equal(string.Empty, _fixture.LoggedErrors());
        }

        [Fact]
        public void Datev2ExportWritesTheNegativeBookingOfAnInvoiceToo()
        {
            // A day of its own (no other test books on a 15th), so other invoices stay out.
            var date = new DateTime(2030 + Random.Shared.Next(60), Random.Shared.Next(1, 13), 15);
            // Only the 7 % tax of the pair is used for the return, 19 % for the tent.
            var (tax19, tax7, invoice) = NewDatevInvoice(date);
            invoice.Positions.Add(NewPosition(1, "Festzelt", 2, 150m, tax19));
            // The deposit taken back is booked as its own negative row.
            invoice.Positions.Add(NewPosition(2, "Pfandrückgabe", -5, 2m, tax7));
            Assert.True(StoringProcessor.HandleStorable(invoice));

            var folder = NewFolder();
            // The settings dialog's business year start, which the DATEV header record needs.
            var settings = _fixture.DataCollection.IxriNoSettings;
            var businessYearStart = settings.BusinessYearStart;
            // The settings are shared, so the original value is kept above and restored in
            // `finally` even when the run throws.
            settings.BusinessYearStart = new DateTime(2000, 1, 1);
            try
            {
                // This task may write into a subfolder of `ExportPath`, so the file search below
                // looks through all directories.
                new ProcessCSVExportTaskDatev2 { ExportPath = folder, CsvDelimiter = ";", DateFormat = "dd.MM.yyyy", StartDate = date, EndDate = date }.Run();
            }
            finally
            {
                settings.BusinessYearStart = businessYearStart;
            }

            var file = Directory.GetFiles(folder, "*datev.csv", SearchOption.AllDirectories).Single();
            // Keeps only this invoice's rows, so other lines in the file do not count.
            var rows = File.ReadAllLines(file).Where(l => l.Contains("RE-" + _tag)).Select(l => l.Split(';').Select(f => f.Trim('"')).ToArray()).ToList();
            Assert.Equal(2, rows.Count);
            // 2 × 150 = 300.00 net at 19 % gives 357.00. A decimal comma is read as a point.
            Assert.Contains(rows, r => r[0].Replace(',', '.') == "357.00");
            // −5 × 2 = −10.00 net at 7 % gives −10.70. The sign is stripped, so either sign
            // passes.
            Assert.Contains(rows, r => r[0].Replace(',', '.').TrimStart('-') == "10.70");
        }

        [Fact]
        public void InvoiceListExportWritesEveryInvoiceNotYetExported()
        {
            var tax = new Tax { Name = "MwSt 19", Value = 19m };
            var customer = new Customer { Company = "Kunde " + _tag, Lastname = "Berger", CustomerNumber = "K" + _tag, City = "Augsburg" };
            Assert.True(StoringProcessor.HandleStorable(customer));
            // Stored with a positive 300.00 net at 19 %, which is 357.00 gross.
            var invoice = new Process { IsLoaded = true, Identifier = "RE-" + _tag, ProcessType = ProcessType.SellingProcess, ProcessVariation = ProcessVariation.Invoice, Date = new DateTime(2031, 2, 3) };
            invoice.SetPerson(customer);
            invoice.Positions.Add(NewPosition(1, "Festzelt", 2, 150m, tax));
            Assert.True(StoringProcessor.HandleStorable(invoice));
            var folder = NewFolder();

            // A run that cannot write its file leaves the invoices for the next run.
            Assert.ThrowsAny<IOException>(() => new ProcessCSVExportTask { ExportPath = Path.Combine(folder, "fehlt"), CsvDelimiter = "\\t" }.Run());
            // The delimiter is given as the two characters backslash and t, but the file is split
            // on a real tab below.
            new ProcessCSVExportTask { ExportPath = folder, CsvDelimiter = "\\t", FirstLineIsHeader = true }.Run();

            var lines = File.ReadAllLines(Directory.GetFiles(folder, "*-processes.txt").Single());
            // The header row starts with these column names.
            Assert.StartsWith("GridProcessType\tGridRootIdentifier\tGridIdentifier\tGridDate\tGridCustomerNumber\tGridTotal", lines[0]);
            var row = lines.Single(l => l.Contains("RE-" + _tag)).Split('\t');
            // Fields 2, 4, 5, 13 and 17 hold the identifier, customer number, gross total, company
            // and city.
            Assert.Equal(("RE-" + _tag, "K" + _tag, "357.00", "Kunde " + _tag, "Augsburg"), (row[2], row[4], row[5], row[13], row[17]));
        }

        [Fact]
        public void OrderExportWritesTheProjectNumberOfAnOrder()
        {
            // The confirmation is the project's root; the order placed for it shares that root.
            var confirmation = new Process { IsLoaded = true, Identifier = "AB-" + _tag, ProcessType = ProcessType.SellingProcess, ProcessVariation = ProcessVariation.Confirmation, Date = DateTime.Today };
            Assert.True(StoringProcessor.HandleStorable(confirmation));
            // The order links to the confirmation by its stored hash code, so the confirmation has
            // to be stored first.
            var order = new Process { IsLoaded = true, Identifier = "BE-" + _tag, ProcessType = ProcessType.PurchaseProcess, ProcessVariation = ProcessVariation.Order, Date = DateTime.Today, RootProcessHashcode = confirmation.Hashcode };
            Assert.True(StoringProcessor.HandleStorable(order));
            var folder = NewFolder();

            new OrderExportTask { ExportPath = folder, CsvDelimiter = ";" }.Run();

            var row = File.ReadAllLines(Directory.GetFiles(folder, "*_Orders.csv").Single()).Single(l => l.Contains("BE-" + _tag)).Split(';');
            // Field 10 carries the root's identifier, in double quotes.
            Assert.Equal("\"AB-" + _tag + "\"", row[10]);
        }

        [Fact]
        public void ProcessExportToTargetReportsAnActiveConfigurationOfNoKnownMethod()
        {
            // A rental offer that is never stored. The export call gets it in memory.
            var offer = new Process { IsLoaded = true, Identifier = "AN-" + _tag, ProcessType = ProcessType.RentalProcess, ProcessVariation = ProcessVariation.Offer, Date = DateTime.Today };
            var positionBased = new ProcessExportConfiguration { IsActive = true, ApiMethod = ProcessExportType.JsonPositionBased };
            var unknown = new ProcessExportConfiguration { IsActive = true, ApiMethod = ProcessExportType.Undefined };
            // The shared configuration collection of the `DataCollection`. Both entries are
            // removed in `finally`, so the other tests never see them.
            var configurations = _fixture.DataCollection.ProcessExportConfigurations;
            try
            {
                // A position-based configuration sends on a conversion only; a save without one is no failure.
                configurations.Add(positionBased);
                // With only the position-based configuration active, the offer is not sent and the
                // call still reports success.
                Assert.True(ProcessController.ExportProcessToTarget(_fixture.DataCollection, offer));
                configurations.Add(unknown);
                // An active configuration of the Undefined method turns the result to false.
                Assert.False(ProcessController.ExportProcessToTarget(_fixture.DataCollection, offer));
            }
            finally
            {
                // Removal is by hash code. An entry that was never added is simply not found.
                configurations.Remove(positionBased.Hashcode);
                configurations.Remove(unknown.Hashcode);
            }
        }
    }
}
