using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Controller;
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
        private readonly DataWarehouseFixture _fixture;
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 6);

        public DataWarehouseImportTests(DataWarehouseFixture fixture) => _fixture = fixture;

        private T LoadFresh<T>(string hashcode) where T : class, IxriNo.DataWarehouse.Models.IStorableBase, new()
        {
            var controller = new GenericStorableController { CommandProvider = _fixture.DataCollection.GenericStorableController.CommandProvider };
            return controller.LoadAll<T>(null, s => s.Hashcode == hashcode).SingleOrDefault();
        }

        private FileImporter Import(Type type, List<ImportableProperty> properties, string file, char delimiter = ';')
        {
            var configuration = new ImportConfiguration { Delimiter = delimiter, FilePath = file, FirstLineIsHeader = true, Encoding = Encoding.UTF8 };
            var importer = new FileImporter(_fixture.DataCollection, type);
            var columns = importer.ReadFileColumns(configuration);
            foreach (var column in columns)
            {
                column.TargetImportableProperty = properties.FirstOrDefault(p => p.Property == column.Column);
            }
            var rows = importer.CreateDataRows(configuration, columns, properties);
            importer.Import(null, rows);
            Assert.Contains(rows, r => r.ImportHasErrors);
            foreach (var storable in importer.ImportedObjects.Concat(importer.UpdatedObjects).Cast<IxriNo.DataWarehouse.Models.IStorableBase>())
            {
                Assert.True(StoringProcessor.HandleStorable(storable));
            }
            return importer;
        }

        [Fact]
        public void CustomersAreImportedFromCsvAndAnExistingOneIsUpdated()
        {
            var existing = new Customer { Company = "Alt " + _tag, Lastname = "Huber", City = "München", CreditLimit = 100m };
            Assert.True(StoringProcessor.HandleStorable(existing));
            _fixture.DataCollection.AddPersonToCollection(existing);
            var file = Path.Combine(Path.GetTempPath(), "customers-" + _tag + ".csv");
            File.WriteAllText(file,
                "Hashcode;Company;Street;Zipcode;City;CreditLimit;Block\n" +
                $";Neu Zelte {_tag};Am Markt 2;10115;Berlin;2500;nein\n" +
                $"{existing.Hashcode};;;;Hamburg;;\n" +
                $";Kaputt {_tag};;;;viel;ja\n", Encoding.UTF8);

            var importer = Import(typeof(Customer), Person.ImportableProperties, file);

            var created = (Customer)importer.ImportedObjects.Single();
            var stored = LoadFresh<Customer>(created.Hashcode);
            Assert.Equal(("Neu Zelte " + _tag, "Am Markt 2", "10115", "Berlin", 2500m, false), (stored.Company, stored.Street, stored.Zipcode, stored.City, stored.CreditLimit, stored.Block));
            // Empty cells keep what the customer had.
            Assert.Same(existing, importer.UpdatedObjects.Single());
            var updated = LoadFresh<Customer>(existing.Hashcode);
            Assert.Equal(("Alt " + _tag, "Hamburg", 100m), (updated.Company, updated.City, updated.CreditLimit));
            Assert.Equal(0L, Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM person WHERE Company = 'Kaputt {_tag}'")));
        }

        [Fact]
        public void ZipCodesAreImportedFromExcelWithTheirCounty()
        {
            var county = new County { Name = "Oberbayern " + _tag };
            Assert.True(StoringProcessor.HandleStorable(county));
            _fixture.DataCollection.Counties.Add(county);
            var file = Path.Combine(Path.GetTempPath(), "zipcodes-" + _tag + ".xlsx");
            using (var package = new ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add("PLZ");
                var cells = new[,] { { "Code", "Location", "County" }, { "80331", "München " + _tag, "oberbayern " + _tag }, { "99999", "Nirgendwo " + _tag, "Atlantis" } };
                for (var r = 0; r < cells.GetLength(0); r++)
                    for (var c = 0; c < cells.GetLength(1); c++)
                        sheet.Cells[r + 1, c + 1].Value = cells[r, c];
                package.SaveAs(new FileInfo(file));
            }

            var importer = Import(typeof(ZipCode), ZipCode.ImportableProperties, file);

            // The county is found by its name; the row naming an unknown county is refused.
            var zipCode = LoadFresh<ZipCode>(importer.ImportedObjects.Cast<ZipCode>().Single().Hashcode);
            Assert.Equal(("80331", "München " + _tag), (zipCode.Code, zipCode.Location));
            Assert.Equal(county.Hashcode, _fixture.Scalar($"SELECT CountyHashcode FROM zipcode WHERE Hashcode = '{zipCode.Hashcode}'"));
        }

        [Fact]
        public void PythaPartsListIsImportedIntoAnExistingProcess()
        {
            var chair = new ArticleSummary { Name = "Stuhl " + _tag, PythaArticleName = "PY-STUHL-" + _tag, Price1GeneralPrice = 12.5m, Tax = new Tax { Name = "MwSt", Value = 19m } };
            _fixture.DataCollection.ArticleSummaries.Add(chair);
            var file = Path.Combine(Path.GetTempPath(), "pytha-" + _tag + ".csv");
            File.WriteAllText(file, $"Menge;Teil;Raum\n2;PY-STUHL-{_tag};Saal\n3;PY-STUHL-{_tag};Foyer\n1;Tresen {_tag};Foyer\n", Encoding.UTF8);
            var process = new Process { IsLoaded = true, Identifier = "AN-" + _tag, ProcessType = ProcessType.SellingProcess, ProcessVariation = ProcessVariation.Offer };

            // ProcessImportHandler.ParsePythaFileAndRenderDataGrid, then the import into the open process.
            var configuration = new ImportConfiguration { Delimiter = ';', FilePath = file, FirstLineIsHeader = false, Encoding = Encoding.UTF8 };
            var importer = new FileImporter(_fixture.DataCollection, typeof(ProcessImportHelper));
            var columns = ProcessImportController.CreatePythaImportColumns(importer, configuration, "Amount", "DeviceName");
            var helpers = ProcessImportController.CreateImportHelper(ProcessImportType.Pytha, "Amount", "DeviceName", importer.CreateDataRows(configuration, columns));
            ProcessImportController.AssignArticlesToPythaImportHelper(_fixture.DataCollection, helpers);
            ProcessImportController.CreatePositions(_fixture.DataCollection, ProcessImportType.Pytha, helpers, process, out var positions, out var subGroups, Path.GetFileName(file));

            // The header line is skipped and the two chair lines add up; the unknown part keeps its name.
            Assert.Equal(2, positions.Count);
            Assert.Equal(("Stuhl " + _tag, 5m, 12.5m, 19m), (positions[0].Name, positions[0].ChargedAmount, positions[0].SinglePrice, positions[0].Tax.Value));
            Assert.Equal(("Tresen " + _tag, 1m), (positions[1].Name, positions[1].ChargedAmount));
            Assert.Single(subGroups);
            Assert.Equal(2, process.Positions.Count);
            Assert.Equal(62.5m, process.Positions.Sum(p => p.TotalNet));
        }
    }
}
