/*
 * Exports customers and suppliers that carry a "person changed" flag to a timestamped CSV or Excel
 * file, then removes those flags. Run collects the flagged persons through GetPersonsToExport,
 * builds a unique target path with GetReportFileName, and composes each person with an optional
 * default address. It resolves one invoice email per person and hands the composed persons to the
 * Excel or CSV exporter together with ExportableProperties. The flags are cleared only after the
 * exporter returns without throwing. If the export fails, the flags stay set and the same persons
 * are picked up again on the next run.
 */
using CsvHelper.Configuration;
using IxriNo.DataWarehouse.Controller.Export.Csv;
using IxriNo.DataWarehouse.Controller.Export.Excel;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// ChangedPersonExportTask ist eine Klasse, die von ITask erbt. Sie wird verwendet, um Personen zu exportieren, die seit dem letzten Export geändert wurden.
    /// </summary>
    public class ChangedPersonExportTask : ITask
    {
        /// <summary>
        /// Selects the output format and, through GetReportFileName, the file extension: xlsx when
        /// set, csv otherwise.
        /// </summary>
        [BooleanProperty("FormExportAsExcel", false, ToolTip = "ToolTipExportAsExcel")]
        public Boolean ExportAsExcel { get; set; }

        [BooleanProperty("FormFirstLineIsHeader", false)]
        public Boolean FirstLineIsHeader { get; set; }

        /// <summary>
        /// The configured text "\t" (backslash followed by t) is turned into a real tab character
        /// in GetCsvConfiguration; any other value is used as the delimiter unchanged.
        /// </summary>
        [CSVDelimiterProperty("FormDelimiter")]
        public String CsvDelimiter { get; set; }

        [PathProperty("FormFilePath")]
        public string ExportPath { get; set; }

        /// <summary>
        /// The primary and secondary standard addresses are tried in that order; when both are
        /// null, no default address is used and only the person's own data is exported.
        /// </summary>
        [ProcessVariationProperty("FormPrimaryStandardAddress", new string[] { }, ToolTip = "ToolTipExportPrimaryStandardAddress", Mandatory = false)]
        public ProcessVariation? PrimaryStandardAddress { get; set; }

        [ProcessVariationProperty("FormSecondaryStandardAddress", new string[] { }, ToolTip = "ToolTipExportSecondaryStandardAddress", Mandatory = false)]
        public ProcessVariation? SecondaryStandardAddress { get; set; }

        /// <summary>
        /// Column definitions passed to both exporters: a property path (possibly dotted, as in
        /// Country.IsoCode) paired with a translation code.
        /// </summary>
        public List<Property> ExportableProperties { get; set; }

        /// <summary>
        /// Die Struktur Dateiname muss einen Formatierungsplatzhalter an der Stelle haben, an der das Datum eingefügt werden soll
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Defaults give a file name whose {0} placeholder later receives the run's timestamp, and
        /// a fixed column list of fifteen properties.
        /// </summary>
        public ChangedPersonExportTask()
        {
            // Set defaults
            FileName = "{0}-PersonExport";

            ExportableProperties = new List<Property>()
            {
                new Property(){PropertyName = "AccountNumber", PropertyTranslationCode = "GridAccount"},
                new Property(){PropertyName = "Company", PropertyTranslationCode = "GridCompany"},
                new Property(){PropertyName = "Name2", PropertyTranslationCode = "GridNameAddition"},
                new Property(){PropertyName = "Title", PropertyTranslationCode = "GridTitle"},
                new Property(){PropertyName = "Firstname", PropertyTranslationCode = "GridFirstname"},
                new Property(){PropertyName = "Lastname", PropertyTranslationCode = "GridLastname"},
                new Property(){PropertyName = "Street", PropertyTranslationCode = "GridStreet"},
                new Property(){PropertyName = "Zipcode", PropertyTranslationCode = "GridZipcode"},
                new Property(){PropertyName = "City", PropertyTranslationCode = "GridCity"},
                new Property(){PropertyName = "Country.IsoCode", PropertyTranslationCode = "GridIsoCode"},
                new Property(){PropertyName = "Tel", PropertyTranslationCode = "GridTel"},
                new Property(){PropertyName = "Email", PropertyTranslationCode = "GridEmail"},
                new Property(){PropertyName = "WebAddress", PropertyTranslationCode = "GridWebAddress"},
                new Property(){PropertyName = "VAT", PropertyTranslationCode = "GridUIDNumber"},
                new Property(){PropertyName = "InvoiceEmail", PropertyTranslationCode = "GridInvoiceEmail"},
            };
        }

        public string? Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        /// <summary>
        /// Persons are composed into new objects before export, so the exported values come from
        /// the person merged with its chosen default contact and address.
        /// </summary>
        public void Run()
        {
            List<Flag> exportedPersonsFlags;
            var personsToExport = GetPersonsToExport(out exportedPersonsFlags);
            String reportFileName = GetReportFileName(ExportPath, FileName);

            List<Person> personsToUpdate = new List<Person>();

            foreach (var person in personsToExport)
            {
                // Invoice email fallback starts with Email, and a non-empty InvoiceEmail replaces
                // it. A default contact's email, or failing that the default address's email,
                // takes precedence over both further down.
                string invoiceAddress = person.Email;
                if (!string.IsNullOrEmpty(person.InvoiceEmail)) { invoiceAddress = person.InvoiceEmail; }
                PersonDefaultAddress? personDefaultAddress = null;

                if (PrimaryStandardAddress != null)
                {
                    // Matching uses ReferenceEquals, so only default-address entries whose Parent
                    // is this same in-memory person instance count. FirstOrDefault yields null
                    // when none has the primary variation.
                    personDefaultAddress = DataCollection.CurrentInstance!.PersonDefaultAddresses.Where(da => ReferenceEquals(da.Parent, person))
                        ?.Where(da => da.ProcessVariation == PrimaryStandardAddress)?.FirstOrDefault();
                }
                // The secondary variation is tried only when the primary one is unset or found
                // nothing.
                if (personDefaultAddress == null && SecondaryStandardAddress != null)
                {
                    personDefaultAddress = DataCollection.CurrentInstance!.PersonDefaultAddresses.Where(da => ReferenceEquals(da.Parent, person))
                        ?.Where(da => da.ProcessVariation == SecondaryStandardAddress)?.FirstOrDefault();
                }
                // Contact and address may each be null here when no default address was found.
                var personToExport = PersonSynchronizeController.ComposePerson(person, personDefaultAddress?.Contact?.Child, personDefaultAddress?.Address?.Child);
                if (personDefaultAddress != null)
                {
                    // Example: Email "a", InvoiceEmail empty, and a default contact with email "c"
                    // gives "c". With no contact email but an address email "d", the result is
                    // "d".
                    if (personDefaultAddress.Contact != null && personDefaultAddress.Contact.Child != null && !string.IsNullOrEmpty(personDefaultAddress.Contact.Child.Email))
                    {
                        invoiceAddress = personDefaultAddress.Contact.Child.Email;
                    }
                    else if (personDefaultAddress.Address != null && personDefaultAddress.Address.Child != null && !string.IsNullOrEmpty(personDefaultAddress.Address.Child.Email))
                    {
                        invoiceAddress = personDefaultAddress.Address.Child.Email;
                    }
                }

                personToExport.InvoiceEmail = invoiceAddress;
                personToExport.Hashcode = null;

                personsToUpdate.Add(personToExport);
            }

            // Both exporters take IExportable, so the composed persons are cast once and shared by
            // either branch.
            List<IExportable> exportables = personsToUpdate.Cast<IExportable>().ToList();

            if (ExportAsExcel)
            {
                var exporter1 = new ExportExcelController(DataCollection.CurrentInstance!, reportFileName, this.ExportableProperties, exportables);
                // The headline is written before StartExport so it ends up above the data rows.
                if (FirstLineIsHeader) { exporter1.WriteHeadline(); }
                exporter1.StartExport(true);
                exporter1.Save();
            }
            else
            {
                CsvConfiguration configObject = GetCsvConfiguration();
                // Replaces the ShouldQuote set in GetCsvConfiguration, so every CSV field is
                // quoted regardless of content.
                configObject.ShouldQuote = (field, context) => true;
                var exporter = new ExportCSVController(DataCollection.CurrentInstance!, reportFileName, this.ExportableProperties, exportables, configObject)
                {
                    FirstLineIsHeader = FirstLineIsHeader,
                };
                exporter.Export(false);
            }
            // The flags removed are every PersonChanged flag found in GetPersonsToExport. That
            // includes flags of persons filtered out there by type or variation, so those flags
            // are cleared too.
            FlagsController.RemoveFlags(exportedPersonsFlags);
        }

        /// <summary>
        /// Builds a CsvHelper configuration using the current culture and the task's delimiter. Run
        /// later overrides its quoting rule.
        /// </summary>
        private CsvConfiguration GetCsvConfiguration()
        {
            CsvConfiguration serializerProperties = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture);
            if (CsvDelimiter == "\\t")
            {
                serializerProperties.Delimiter = '\t'.ToString();
            }
            else
            { serializerProperties.Delimiter = CsvDelimiter; }
            // CsvHelper's default quoting rule; it is in effect only until Run sets its own.
            serializerProperties.ShouldQuote = CsvHelper.Configuration.ConfigurationFunctions.ShouldQuote;

            return serializerProperties;
        }

        /// <summary>
        /// Returns customers and suppliers of company or person variation that own a PersonChanged
        /// flag. Through the out parameter it hands back all PersonChanged flags found on
        /// AllPersons, not only those of the returned persons.
        /// </summary>
        public List<Person> GetPersonsToExport(out List<Flag> flags)
        {
            var changedPersonsFlags = FlagsController.GetFlagObjects(DataCollection.CurrentInstance.AllPersons, Models.Enum.FlagType.PersonChanged);
            // Persons are matched to flags by comparing the flag's OwnerHashcode with the person's
            // Hashcode.
            List<Person> personsToExport = DataCollection.CurrentInstance!.AllPersons
                .Where(p => p.PersonType.In(PersonType.Customer, PersonType.Supplier) && p.PersonVariation.In(PersonVariation.Company, PersonVariation.Person))
                .Where(p => changedPersonsFlags.Any(f => f.OwnerHashcode == p.Hashcode)).ToList();
            flags = changedPersonsFlags;
            return personsToExport;
        }

        /// <summary>
        /// Returns the same translated message regardless of the task's settings; no setting is
        /// checked.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance!.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        /// <summary>
        /// If the selected filename already exists, a suffix is attached
        /// </summary>
        private string GetReportFileName(string exportPath, string fileName)
        {
            // Path.ChangeExtension appends the extension, or replaces one already present, so
            // "{0}-PersonExport" becomes "{0}-PersonExport.csv".
            if (this.ExportAsExcel)
            {
                fileName = Path.ChangeExtension(fileName, "xlsx");
            }
            else
            {
                fileName = Path.ChangeExtension(fileName, "csv");
            }
            // The timestamp has minute resolution, so two runs within the same minute produce the
            // same name and rely on the suffix loop below.
            string filePath = Path.Combine(exportPath, String.Format(fileName, DateTime.Now.ToString("yyyyMMdd_HHmm")));

            string extension = Path.GetExtension(filePath);
            // Numbering of collisions starts at 2; the first file keeps the plain name.
            int suffix = 2;
            while (File.Exists(filePath))
            {
                // The pattern matches an optional "(n)" directly before the escaped extension at
                // the end. "X.csv" becomes "X(2).csv", and if that exists the "(2)" is replaced,
                // giving "X(3).csv" rather than "X(2)(3).csv".
                filePath = Regex.Replace(filePath, @"(\(\d+\))?\" + extension + "$", $"({suffix}){extension}");
                suffix++;
            }
            return filePath;
        }
    }
}
