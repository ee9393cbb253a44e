/*
 * Tests that drive the customer, county, zip code and article-text imports, the parts-list import
 * into processes and the e-invoice conversion against the shared data warehouse fixture. Each test
 * writes its own input (a CSV, an Excel sheet, a PDF with embedded XML or in-memory rows), calls
 * the controller steps in the order the application calls them, then checks the in-memory result
 * and what reached the database, read back through a fresh controller or a raw SQL scalar. All
 * tests share the fixture's DataCollection and database, and several add entries to that
 * collection, so every name, file and SQL filter carries the per-instance tag to keep runs apart.
 * The generic import helper requires at least one faulty row, so each file given to it contains
 * one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Import;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;
using OfficeOpenXml;
using Xunit;
using ImportConfiguration = IxriNo.DataWarehouse.Models.Import.Configuration;

namespace CyraRex.Tests
{
    /// <summary>
    /// The CSV/Excel import as the import dialog runs it for its callers (customers, zip codes): read the columns,
    /// map each to the importable property of the same name, build the rows, import them and store what was
    /// created or changed.
    /// </summary>
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseImportTests
    {
        /// <summary>
        /// Shared through the xUnit collection, so every test here uses the same DataCollection and
        /// database connection.
        /// </summary>
        private readonly DataWarehouseFixture _fixture;
        /// <summary>
        /// First six characters of a fresh GUID; the "N" format has no dashes. xUnit builds a new
        /// instance per test, so each test gets its own tag, which ends up in names, temp file
        /// names and the WHERE clauses of the SQL checks.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 6);

        public DataWarehouseImportTests(DataWarehouseFixture fixture) => _fixture = fixture;

        /// <summary>
        /// Uses a new GenericStorableController on the fixture's command provider, so the object is
        /// loaded from the database rather than taken from the in-memory collection.
        /// SingleOrDefault yields null when nothing matches and throws if several rows share the
        /// hashcode.
        /// </summary>
        private T LoadFresh<T>(string hashcode) where T : class, IxriNo.DataWarehouse.Models.IStorableBase, new()
        {
            var controller = new GenericStorableController { CommandProvider = _fixture.DataCollection.GenericStorableController.CommandProvider };
            return controller.LoadAll<T>(null, s => s.Hashcode == hashcode).SingleOrDefault();
        }

        /// <summary>
        /// Runs the generic import in the dialog's order: read columns, map them, build rows,
        /// import, then store. The default delimiter ';' matches the CSV files written below.
        /// </summary>
        private FileImporter Import(Type type, List<ImportableProperty> properties, string file, char delimiter = ';')
        {
            // FirstLineIsHeader is true, so the first line supplies the column names that the
            // mapping below compares against.
            var configuration = new ImportConfiguration { Delimiter = delimiter, FilePath = file, FirstLineIsHeader = true, Encoding = Encoding.UTF8 };
            var importer = new FileImporter(_fixture.DataCollection, type);
            var columns = importer.ReadFileColumns(configuration);
            foreach (var column in columns)
            {
                // A column is mapped only when its header equals an importable property's Property
                // exactly, using ordinal string equality; any other header is left with a null
                // target.
                column.TargetImportableProperty = properties.FirstOrDefault(p => p.Property == column.Column);
            }
            // Only columns that received a target are expected to feed values into the rows; the
            // full property list is passed along for conversion.
            var rows = importer.CreateDataRows(configuration, columns, properties);
            importer.Import(null, rows);
            // Every file given to this helper has one deliberately broken row, such as a
            // non-numeric credit limit or an unknown county. This checks that the row is flagged
            // rather than aborting the whole import.
            Assert.Contains(rows, r => r.ImportHasErrors);
            // Only created and updated objects are stored. A flagged row appears in neither list,
            // so it never reaches the database, as the COUNT query in the first test confirms.
            foreach (var storable in importer.ImportedObjects.Concat(importer.UpdatedObjects).Cast<IxriNo.DataWarehouse.Models.IStorableBase>())
            {
                // HandleStorable reports success as a bool, so a failed save fails the test here
                // rather than in a later assertion.
                Assert.True(StoringProcessor.HandleStorable(storable));
            }
            return importer;
        }

        [Fact]
        public void CustomersAreImportedFromCsvAndAnExistingOneIsUpdated()
        {
            // Stored first so it has a hashcode, which the second CSV row refers to.
            var existing = new Customer { Company = "Alt " + _tag, Lastname = "Huber", City = "München", CreditLimit = 100m };
            Assert.True(StoringProcessor.HandleStorable(existing));
            // Registered in the in-memory collection. The Assert.Same below shows the import
            // resolves the row's Hashcode to this very instance.
            _fixture.DataCollection.AddPersonToCollection(existing);
            var file = Path.Combine(Path.GetTempPath(), "customers-" + _tag + ".csv");
            // Three data rows: a new customer with an empty Hashcode, an update of the existing
            // customer that fills only City, and a broken row whose CreditLimit "viel" cannot be a
            // number.
            File.WriteAllText(file,
                "Hashcode;Company;Street;Zipcode;City;CreditLimit;Block\n" +
                $";Neu Zelte {_tag};Am Markt 2;10115;Berlin;2500;nein\n" +
                $"{existing.Hashcode};;;;Hamburg;;\n" +
                $";Kaputt {_tag};;;;viel;ja\n", Encoding.UTF8);

            // Customers use Person.ImportableProperties, and the CSV headers are named to match
            // its Property values.
            var importer = Import(typeof(Customer), Person.ImportableProperties, file);

            // Single: only the first row creates an object; the broken row is not among the
            // imported objects.
            var created = (Customer)importer.ImportedObjects.Single();
            var stored = LoadFresh<Customer>(created.Hashcode);
            // Read back from the database: "2500" arrives as 2500m and "nein" as Block false.
            Assert.Equal(("Neu Zelte " + _tag, "Am Markt 2", "10115", "Berlin", 2500m, false), (stored.Company, stored.Street, stored.Zipcode, stored.City, stored.CreditLimit, stored.Block));
            // Empty cells keep what the customer had.
            Assert.Same(existing, importer.UpdatedObjects.Single());
            var updated = LoadFresh<Customer>(existing.Hashcode);
            // Company and CreditLimit keep their old values because their cells were empty, while
            // City takes "Hamburg" from its cell.
            Assert.Equal(("Alt " + _tag, "Hamburg", 100m), (updated.Company, updated.City, updated.CreditLimit));
            // The broken row must not exist in the person table. Convert.ToInt64 accepts whatever
            // integer type the scalar returns.
            Assert.Equal(0L, Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM person WHERE Company = 'Kaputt {_tag}'")));
        }

        [Fact]
        public void ConfiguredPropertyOfAnImportedCustomerKeepsTheValueOfItsColumn()
        {
            // A configured text property for customers. Its tagged name doubles as the CSV header.
            var colour = new IxriNo.DataWarehouse.Models.Storable.Generic.Property(_fixture.Configuration, _fixture.Client) { Name = "Zeltfarbe" + _tag, PropertyType = IxriNo.DataWarehouse.Models.Storable.Generic.PropertyType.Text, OwnerType = OwnerType.Customer };
            // Added to the shared collection so the import can find the property when it writes
            // values for it.
            _fixture.DataCollection.Properties.Add(colour);
            var file = Path.Combine(Path.GetTempPath(), "customer-properties-" + _tag + ".csv");
            // Two rows: one sets the property to "Blau" and leaves CreditLimit empty, the other
            // breaks on "viel" and satisfies the helper's error assertion.
            File.WriteAllText(file, $"Company;CreditLimit;{colour.Name}\nFarbe {_tag};;Blau\nKaputt {_tag};viel;\n", Encoding.UTF8);
            var properties = Person.ImportableProperties;
            // The extra entry's Property equals the column header, so the helper's name mapping
            // routes that column to the configured property.
            properties.Add(new ImportableProperty { Property = colour.Name, Name = colour.Name, ConversionType = ImportConversionType.String });

            var importer = Import(typeof(Customer), properties, file);

            var created = (Customer)importer.ImportedObjects.Single();
            // The value is stored in sys_propertyvalues under the new customer's hashcode and the
            // property's hashcode, in the ValueText column.
            Assert.Equal("Blau", _fixture.Scalar($"SELECT ValueText FROM sys_propertyvalues WHERE OwnerHashcode = '{created.Hashcode}' AND PropertyHashcode = '{colour.Hashcode}'"));
        }

        [Fact]
        public void ZipCodesAreImportedFromExcelWithTheirCounty()
        {
            // Stored and added to the collection so the import can resolve the County column
            // against it.
            var county = new County { Name = "Oberbayern " + _tag };
            Assert.True(StoringProcessor.HandleStorable(county));
            _fixture.DataCollection.Counties.Add(county);
            var file = Path.Combine(Path.GetTempPath(), "zipcodes-" + _tag + ".xlsx");
            using (var package = new ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add("PLZ");
                // The header row plus two data rows. The first row writes the county name in lower
                // case, yet the test expects it to match "Oberbayern …", so the lookup by name
                // must ignore case. "Atlantis" matches no county and is the faulty row.
                var cells = new[,] { { "Code", "Location", "County" }, { "80331", "München " + _tag, "oberbayern " + _tag }, { "99999", "Nirgendwo " + _tag, "Atlantis" } };
                // EPPlus cell indexes start at 1, hence r + 1 and c + 1 for the zero-based array.
                for (var r = 0; r < cells.GetLength(0); r++)
                    for (var c = 0; c < cells.GetLength(1); c++)
                        sheet.Cells[r + 1, c + 1].Value = cells[r, c];
                package.SaveAs(new FileInfo(file));
            }

            // The same helper as for CSV; the .xlsx path is the only difference.
            var importer = Import(typeof(ZipCode), ZipCode.ImportableProperties, file);

            // The county is found by its name; the row naming an unknown county is refused.
            var zipCode = LoadFresh<ZipCode>(importer.ImportedObjects.Cast<ZipCode>().Single().Hashcode);
            Assert.Equal(("80331", "München " + _tag), (zipCode.Code, zipCode.Location));
            // The link is checked at the column level: the zipcode row must hold the stored
            // county's hashcode.
            Assert.Equal(county.Hashcode, _fixture.Scalar($"SELECT CountyHashcode FROM zipcode WHERE Hashcode = '{zipCode.Hashcode}'"));
        }

        [Fact]
        public void PythaPartsListIsImportedIntoAnExistingProcess()
        {
            // The article is matched through PythaArticleName, which the parts list names in its
            // "Teil" column. Price 12.5 and tax 19 become the position's values.
            var chair = new ArticleSummary { Name = "Stuhl " + _tag, PythaArticleName = "PY-STUHL-" + _tag, Price1GeneralPrice = 12.5m, Tax = new Tax { Name = "MwSt", Value = 19m } };
            _fixture.DataCollection.ArticleSummaries.Add(chair);
            var file = Path.Combine(Path.GetTempPath(), "pytha-" + _tag + ".csv");
            // A header line and three parts. Two lines name the chair (2 and 3 pieces), and one
            // names a part with no article.
            File.WriteAllText(file, $"Menge;Teil;Raum\n2;PY-STUHL-{_tag};Saal\n3;PY-STUHL-{_tag};Foyer\n1;Tresen {_tag};Foyer\n", Encoding.UTF8);
            // A process that is only in memory, marked as loaded, stands for the process open in
            // the editor.
            var process = new Process { IsLoaded = true, Identifier = "AN-" + _tag, ProcessType = ProcessType.SellingProcess, ProcessVariation = ProcessVariation.Offer };

            // ProcessImportHandler.ParsePythaFileAndRenderDataGrid, then the import into the open process.
            var configuration = new ImportConfiguration { Delimiter = ';', FilePath = file, FirstLineIsHeader = false, Encoding = Encoding.UTF8 };
            // The importer targets ProcessImportHelper rather than a stored type.
            var importer = new FileImporter(_fixture.DataCollection, typeof(ProcessImportHelper));
            // "Amount" and "DeviceName" name the columns created here and must be the same names
            // passed to CreateImportHelper on the next line.
            var columns = ProcessImportController.CreatePythaImportColumns(importer, configuration, "Amount", "DeviceName");
            var helpers = ProcessImportController.CreateImportHelper(ProcessImportType.Pytha, "Amount", "DeviceName", importer.CreateDataRows(configuration, columns));
            // Fills the helpers' articles from the collection before positions are built; without
            // this step no position could take the chair's price.
            ProcessImportController.AssignArticlesToPythaImportHelper(_fixture.DataCollection, helpers);
            ProcessImportController.CreatePositions(_fixture.DataCollection, ProcessImportType.Pytha, helpers, process, out var positions, out var subGroups, Path.GetFileName(file));

            // The header line is skipped and the two chair lines add up; the unknown part keeps its name.
            Assert.Equal(2, positions.Count);
            // The two chair lines merge into one position: 2 + 3 = 5 pieces at 12.5 with 19 % tax.
            Assert.Equal(("Stuhl " + _tag, 5m, 12.5m, 19m), (positions[0].Name, positions[0].ChargedAmount, positions[0].SinglePrice, positions[0].Tax.Value));
            // The unmatched part becomes a position named after its cell, with amount 1.
            Assert.Equal(("Tresen " + _tag, 1m), (positions[1].Name, positions[1].ChargedAmount));
            Assert.Single(subGroups);
            Assert.Equal(2, process.Positions.Count);
            // 5 × 12.5 = 62.5 and the net total is exactly that, so the unmatched part adds
            // nothing to it.
            Assert.Equal(62.5m, process.Positions.Sum(p => p.TotalNet));
        }

        [Fact]
        public void PythaPartsListWithoutAnOpenProcessBecomesARentalOffer()
        {
            var dc = _fixture.DataCollection;
            // The sign-in is disposed at the end of the method; creating the process here runs
            // while it is active.
            using var signedIn = DataWarehouseInvoices.SignIn(dc);
            // A number range whose pattern begins with "AN-" and the tag, stored so the new
            // process can take an identifier from it.
            var number = new GenericNumber { Name = "Angebote " + _tag, Pattern = "AN-" + _tag + "-$C$", IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(number));

            // ProcessImportHandler with no open process: a new rental offer under the number reserved for it.
            var process = ProcessImportController.CreateProcess(dc, ProcessImportType.Pytha, ProcessType.RentalProcess, ProcessVariation.Offer, dc.CurrentClient, new List<ProcessImportHelper>(), number);

            Assert.Equal(ProcessVariation.Offer, process.ProcessVariation);
            // The identifier comes from the number range's pattern, so it starts with its fixed
            // prefix.
            Assert.StartsWith("AN-" + _tag, process.Identifier);
        }

        [Fact]
        public void ArticleTextRowsLeaveOutARowWithoutItsOwnerColumn()
        {
            // A language of the user's, as the language dialog adds it.
            var language = new IxriNo.DataWarehouse.Models.Translation.TranslationCollection { DisplayName = "Sprache " + _tag };
            // Imports an Info text in that language; its Property is the identifier the
            // translation controller generates for Info and the language.
            var info = new ImportableProperty
            {
                Property = TranslationController.GenerateTranslatedPropertyIdentifier(nameof(PositionText.Info), language.Name),
                Name = TranslationController.GenerateTranslateablePropertyDisplayName(_fixture.DataCollection, nameof(PositionText.Info), language.Name),
                ConversionType = ImportConversionType.String,
            };
            var owner = new ImportableProperty { Property = nameof(PositionText.OwnerHashcode), Name = nameof(PositionText.OwnerHashcode), ConversionType = ImportConversionType.String };
            // The rows are built by hand instead of from a file. This row has only the text, with
            // no owner cell.
            var withoutOwner = new DataRow { Content = { new DataRowContent { Value = "Ohne " + _tag, TargetProperty = info } } };
            var withOwner = new DataRow { Content = { new DataRowContent { Value = "A" + _tag, TargetProperty = owner }, new DataRowContent { Value = "Mit " + _tag, TargetProperty = info } } };
            // Added to the shared collection before the call and removed in the finally block, so
            // other tests do not see the language even if an assertion fails.
            _fixture.DataCollection.Languages.Add(language);
            try
            {
                // Runs the row conversion alone, on the two hand-built rows.
                var rows = TranslationController.GetArticleSummaryTextRows(new List<DataRow> { withoutOwner, withOwner });

                // Only the row with its owner becomes a row of the column's language.
                var row = Assert.Single(rows);
                // The resulting row holds the owner's value, the text and, as its third cell, the
                // language's hashcode.
                Assert.Equal(("A" + _tag, "Mit " + _tag, language.Hashcode), (row.Content[0].Value, row.Content[1].Value, row.Content[2].Value));
            }
            finally
            {
                _fixture.DataCollection.Languages.Remove(language.Hashcode);
            }
        }

        /// <summary>A supplier's XRechnung invoice (CII, as other invoicing software writes it).</summary>
        private string SupplierInvoiceXml() => $@"<?xml version=""1.0"" encoding=""UTF-8""?>
<rsm:CrossIndustryInvoice xmlns:rsm=""urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100"" xmlns:ram=""urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100"" xmlns:udt=""urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100"">
  <rsm:ExchangedDocumentContext><ram:GuidelineSpecifiedDocumentContextParameter><ram:ID>urn:cen.eu:en16931:2017#compliant#urn:xeinkauf.de:kosit:xrechnung_2.3</ram:ID></ram:GuidelineSpecifiedDocumentContextParameter></rsm:ExchangedDocumentContext>
  <rsm:ExchangedDocument><ram:ID>LF-{_tag}</ram:ID><ram:TypeCode>380</ram:TypeCode><ram:IssueDateTime><udt:DateTimeString format=""102"">20310514</udt:DateTimeString></ram:IssueDateTime><ram:IncludedNote><ram:Content>Lieferung Bühnenpodeste</ram:Content></ram:IncludedNote></rsm:ExchangedDocument>
  <rsm:SupplyChainTradeTransaction>
    <ram:IncludedSupplyChainTradeLineItem>
      <ram:AssociatedDocumentLineDocument><ram:LineID>2</ram:LineID></ram:AssociatedDocumentLineDocument>
      <ram:SpecifiedTradeProduct><ram:Name>Transport</ram:Name></ram:SpecifiedTradeProduct>
      <ram:SpecifiedLineTradeAgreement><ram:NetPriceProductTradePrice><ram:ChargeAmount>80.00</ram:ChargeAmount></ram:NetPriceProductTradePrice></ram:SpecifiedLineTradeAgreement>
      <ram:SpecifiedLineTradeDelivery><ram:BilledQuantity unitCode=""C62"">1</ram:BilledQuantity></ram:SpecifiedLineTradeDelivery>
      <ram:SpecifiedLineTradeSettlement><ram:ApplicableTradeTax><ram:TypeCode>VAT</ram:TypeCode><ram:CategoryCode>S</ram:CategoryCode><ram:RateApplicablePercent>19</ram:RateApplicablePercent></ram:ApplicableTradeTax><ram:SpecifiedTradeSettlementLineMonetarySummation><ram:LineTotalAmount>80.00</ram:LineTotalAmount></ram:SpecifiedTradeSettlementLineMonetarySummation></ram:SpecifiedLineTradeSettlement>
    </ram:IncludedSupplyChainTradeLineItem>
    <ram:IncludedSupplyChainTradeLineItem>
      <ram:AssociatedDocumentLineDocument><ram:LineID>1</ram:LineID></ram:AssociatedDocumentLineDocument>
      <ram:SpecifiedTradeProduct><ram:SellerAssignedID>POD-2x1</ram:SellerAssignedID><ram:Name>Bühnenpodest 2x1 m</ram:Name></ram:SpecifiedTradeProduct>
      <ram:SpecifiedLineTradeAgreement><ram:NetPriceProductTradePrice><ram:ChargeAmount>245.50</ram:ChargeAmount></ram:NetPriceProductTradePrice></ram:SpecifiedLineTradeAgreement>
      <ram:SpecifiedLineTradeDelivery><ram:BilledQuantity unitCode=""C62"">4</ram:BilledQuantity></ram:SpecifiedLineTradeDelivery>
      <ram:SpecifiedLineTradeSettlement><ram:ApplicableTradeTax><ram:TypeCode>VAT</ram:TypeCode><ram:CategoryCode>S</ram:CategoryCode><ram:RateApplicablePercent>19</ram:RateApplicablePercent></ram:ApplicableTradeTax><ram:SpecifiedTradeSettlementLineMonetarySummation><ram:LineTotalAmount>982.00</ram:LineTotalAmount></ram:SpecifiedTradeSettlementLineMonetarySummation></ram:SpecifiedLineTradeSettlement>
    </ram:IncludedSupplyChainTradeLineItem>
    <ram:ApplicableHeaderTradeAgreement>
      <ram:BuyerReference>BEST-{_tag}</ram:BuyerReference>
      <ram:SellerTradeParty><ram:ID>L-77</ram:ID><ram:Name>Podestbau {_tag} GmbH</ram:Name>
        <ram:DefinedTradeContact><ram:PersonName>Jana Roth</ram:PersonName><ram:EmailURIUniversalCommunication><ram:URIID>rechnung@podestbau.example</ram:URIID></ram:EmailURIUniversalCommunication></ram:DefinedTradeContact>
        <ram:PostalTradeAddress><ram:PostcodeCode>04109</ram:PostcodeCode><ram:LineOne>Werkstraße 5</ram:LineOne><ram:CityName>Leipzig</ram:CityName><ram:CountryID>DE</ram:CountryID></ram:PostalTradeAddress>
        <ram:SpecifiedTaxRegistration><ram:ID schemeID=""VA"">DE123456789</ram:ID></ram:SpecifiedTaxRegistration></ram:SellerTradeParty>
      <ram:BuyerTradeParty><ram:Name>Zeltverleih Berger</ram:Name></ram:BuyerTradeParty>
    </ram:ApplicableHeaderTradeAgreement>
    <ram:ApplicableHeaderTradeDelivery><ram:ActualDeliverySupplyChainEvent><ram:OccurrenceDateTime><udt:DateTimeString format=""102"">20310510</udt:DateTimeString></ram:OccurrenceDateTime></ram:ActualDeliverySupplyChainEvent></ram:ApplicableHeaderTradeDelivery>
    <ram:ApplicableHeaderTradeSettlement>
      <ram:InvoiceCurrencyCode>EUR</ram:InvoiceCurrencyCode>
      <ram:SpecifiedTradeSettlementPaymentMeans><ram:TypeCode>58</ram:TypeCode><ram:PayeePartyCreditorFinancialAccount><ram:IBANID>DE02120300000000202051</ram:IBANID></ram:PayeePartyCreditorFinancialAccount><ram:PayeeSpecifiedCreditorFinancialInstitution><ram:BICID>BYLADEM1001</ram:BICID></ram:PayeeSpecifiedCreditorFinancialInstitution></ram:SpecifiedTradeSettlementPaymentMeans>
      <ram:ApplicableTradeTax><ram:CalculatedAmount>201.78</ram:CalculatedAmount><ram:TypeCode>VAT</ram:TypeCode><ram:BasisAmount>1062.00</ram:BasisAmount><ram:CategoryCode>S</ram:CategoryCode><ram:RateApplicablePercent>19</ram:RateApplicablePercent></ram:ApplicableTradeTax>
      <ram:SpecifiedTradePaymentTerms><ram:Description>14 Tage netto</ram:Description><ram:DueDateDateTime><udt:DateTimeString format=""102"">20310528</udt:DateTimeString></ram:DueDateDateTime></ram:SpecifiedTradePaymentTerms>
      <ram:SpecifiedTradeSettlementHeaderMonetarySummation><ram:LineTotalAmount>1062.00</ram:LineTotalAmount><ram:TaxBasisTotalAmount>1062.00</ram:TaxBasisTotalAmount><ram:TaxTotalAmount currencyID=""EUR"">201.78</ram:TaxTotalAmount><ram:GrandTotalAmount>1263.78</ram:GrandTotalAmount><ram:DuePayableAmount>1263.78</ram:DuePayableAmount></ram:SpecifiedTradeSettlementHeaderMonetarySummation>
    </ram:ApplicableHeaderTradeSettlement>
  </rsm:SupplyChainTradeTransaction>
</rsm:CrossIndustryInvoice>";

        [Fact]
        public void EInvoiceAttachedToAPdfFillsTheIncomingInvoice()
        {
            // The supplier's PDF/A-3 with the invoice XML embedded, as the receipt document of an incoming invoice.
            byte[] pdf;
            // Builds a one-page PDF with the invoice XML embedded as a file, in memory only.
            using (var document = new PdfSharp.Pdf.PdfDocument())
            {
                document.AddPage();
                document.AddEmbeddedFile("xrechnung.xml", new MemoryStream(Encoding.UTF8.GetBytes(SupplierInvoiceXml())));
                // Embedded files are Flate-compressed, as PDF/A-3 writers store them.
                var file = document.Internals.GetAllObjects().OfType<PdfSharp.Pdf.PdfDictionary>().Single(d => d.Elements.GetName("/Type") == "/EmbeddedFile");
                using (var packed = new MemoryStream())
                {
                    // leaveOpen is true so that packed can still be read after disposing the
                    // ZLibStream, which flushes the compressed data.
                    using (var zlib = new System.IO.Compression.ZLibStream(packed, System.IO.Compression.CompressionLevel.Optimal, true))
                        zlib.Write(file.Stream.Value);
                    file.Stream.Value = packed.ToArray();
                }
                file.Elements["/Filter"] = new PdfSharp.Pdf.PdfName("/FlateDecode");
                using var stream = new MemoryStream();
                document.Save(stream);
                pdf = stream.ToArray();
            }
            // The PDF bytes and file name are wrapped as the receipt document passed to the
            // conversion.
            var receipt = new Document { File = pdf, Filename = "LF-" + _tag + ".pdf" };
            var process = new Process { IsLoaded = true, ProcessType = ProcessType.PurchaseProcess, ProcessVariation = ProcessVariation.IncomingInvoice };

            // ProcessHandlerGeneralTabUserControl.ButtonImportPdfa_Click
            Assert.True(EInvoiceController.ConvertPdfaToIncomingInvoice(_fixture.DataCollection, receipt, process, false));

            Assert.Same(receipt, process.ReceiptDocument);
            // The invoice ID becomes the receipt number and the buyer reference becomes EventName.
            // The issue and delivery dates are read from format-102 strings (year, month, day with
            // no separators).
            Assert.Equal(("LF-" + _tag, new DateTime(2031, 5, 14), new DateTime(2031, 5, 10), "BEST-" + _tag), (process.ReceiptNumber, process.ReceiptDate, process.DeliveryDate, process.EventName));
            // Lines in line order, numbered from 1, net prices with their quantity and tax rate.
            var positions = process.Positions.OrderBy(p => p.Pos).ToList();
            Assert.Equal(2, positions.Count);
            // Sorted by Pos, the podest comes first, so Pos follows LineID rather than the order
            // in the file. The seller-assigned ID lands in ManufacturerName.
            Assert.Equal((1, "Bühnenpodest 2x1 m", 4m, 245.50m, 19m, "POD-2x1"), (positions[0].Pos, positions[0].Name, positions[0].ChargedAmount, positions[0].SinglePrice, positions[0].Tax.Value, positions[0].ManufacturerName));
            Assert.Equal((2, "Transport", 1m, 80m), (positions[1].Pos, positions[1].Name, positions[1].ChargedAmount, positions[1].SinglePrice));
            // The document's single note becomes the process's only notice.
            Assert.Equal("Lieferung Bühnenpodeste", process.Notices.Single().Text);
            // The seller becomes a stored supplier with address, contact, VAT number and bank account.
            var supplier = LoadFresh<Supplier>(process.Person.SourceHashcode ?? process.Person.Hashcode);
            // The process person may be a copy, so the supplier is loaded by SourceHashcode when
            // set. Address, VAT ID, bank account and e-mail come from the seller party and the
            // payment means.
            Assert.Equal(("Podestbau " + _tag + " GmbH", "Werkstraße 5", "04109", "Leipzig", "DE123456789", "DE02120300000000202051", "rechnung@podestbau.example"),
                (supplier.Company, supplier.Street, supplier.Zipcode, supplier.City, supplier.VAT, supplier.BankIBAN, supplier.Email));
        }

        [Fact]
        public void EInvoiceServiceChargeBecomesAPositionOfTheIncomingInvoice()
        {
            // The supplier's invoice with a freight charge of 25.00 at 19 % on top of its lines.
            var xml = SupplierInvoiceXml().Replace("<ram:SpecifiedTradePaymentTerms>",
                "<ram:SpecifiedLogisticsServiceCharge><ram:Description>Fracht</ram:Description><ram:AppliedAmount>25.00</ram:AppliedAmount><ram:AppliedTradeTax><ram:TypeCode>VAT</ram:TypeCode><ram:CategoryCode>S</ram:CategoryCode><ram:RateApplicablePercent>19</ram:RateApplicablePercent></ram:AppliedTradeTax></ram:SpecifiedLogisticsServiceCharge><ram:SpecifiedTradePaymentTerms>");
            byte[] pdf;
            // Unlike the test above, the embedded file is left uncompressed, so both forms of
            // embedding are exercised.
            using (var document = new PdfSharp.Pdf.PdfDocument())
            {
                document.AddPage();
                document.AddEmbeddedFile("xrechnung.xml", new MemoryStream(Encoding.UTF8.GetBytes(xml)));
                using var stream = new MemoryStream();
                document.Save(stream);
                pdf = stream.ToArray();
            }
            var process = new Process { IsLoaded = true, ProcessType = ProcessType.PurchaseProcess, ProcessVariation = ProcessVariation.IncomingInvoice };

            // ProcessHandlerGeneralTabUserControl.ButtonImportPdfa_Click
            Assert.True(EInvoiceController.ConvertPdfaToIncomingInvoice(_fixture.DataCollection, new Document { File = pdf, Filename = "LF-" + _tag + ".pdf" }, process, false));

            // Two invoice lines plus one position for the charge.
            Assert.Equal(3, process.Positions.Count);
            var freight = Assert.Single(process.Positions, p => p.Name == "Fracht");
            // The charge becomes one unit at its applied amount, 25.00, with its own 19 % tax
            // rate.
            Assert.Equal((1m, 25m, 19m), (freight.ChargedAmount, freight.SinglePrice, freight.Tax.Value));
        }
    }
}
