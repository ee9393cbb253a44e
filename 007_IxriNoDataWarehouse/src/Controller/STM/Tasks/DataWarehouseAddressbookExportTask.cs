/*
 * Exports every customer whose variation is Company or Person as an address-book file, in CSV or
 * Excel, at a timestamped path. Run reads the persons through GetPersonsToExport and builds a
 * composed copy of each from the person's default address, with a resolved invoice email. It hands
 * the copies to an export controller along with the fourteen columns set up in the constructor. No
 * flags are read or cleared, so each run writes every matching customer again. CSV output is
 * unquoted and uses the delimiter from GetCsvConfiguration, and GetReportFileName adds a counter
 * when the path already exists.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Export.Csv;
using IxriNo.DataWarehouse.Controller.Export.Excel;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using CsvHelper.Configuration;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class DataWarehouseAddressbookExportTask : ITask
    {
        [BooleanProperty("FormExportAsExcel", false, ToolTip = "ToolTipExportAsExcel")]
        public bool ExportAsExcel { get; set; }

        [BooleanProperty("FormFirstLineIsHeader", false)]
        public bool FirstLineIsHeader { get; set; }

        [CSVDelimiterProperty("FormDelimiter")]
        public string CsvDelimiter { get; set; }

        [PathProperty("FormFilePath")]
        public string ExportPath { get; set; }
        [ProcessVariationProperty("FormPrimaryStandardAddress", new string[] { }, ToolTip = "ToolTipExportPrimaryStandardAddress", Mandatory = false)]
        public ProcessVariation PrimaryStandardAddress { get; set; }

        [ProcessVariationProperty("FormSecondaryStandardAddress", new string[] { }, ToolTip = "ToolTipExportSecondaryStandardAddress", Mandatory = false)]
        public ProcessVariation SecondaryStandardAddress { get; set; }
        public List<Models.Storable.Property> ExportableProperties { get; set; }
        public string FileName { get; set; }
        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        public DataWarehouseAddressbookExportTask()
        {
            // The {0} is filled later with the run's timestamp in yyyyMMdd_HHmm form, after the
            // extension is added.
            FileName = "{0}-AdressbuchExport";
            // Translated text used as the default value for the columns that have no fixed
            // fallback; it is read once, when the task is created.
            string errorValue = DataCollection.CurrentInstance.GetTranslation("DataWarehouseError");
            // Each of the fourteen entries sets a default value, a maximum length and
            // SkipHeadlineTranslation. Most use errorValue as the default, while CodeType, SP and
            // Seller have the fixed fallbacks "C", "SP0" and "SE1", and four columns default to an
            // empty string.
            ExportableProperties = new List<Models.Storable.Property>
            {
                 new Models.Storable.Property { PropertyName = "CustomerNumber", PropertyTranslationCode = "CustomerCode", DefaultStringValue = errorValue, MaxExportStringLength = 25, SkipHeadlineTranslation = true  },
                 new Models.Storable.Property { PropertyName = "DataWarehouseCodeType", PropertyTranslationCode = "CodeType", DefaultStringValue = "C", MaxExportStringLength = 1, SkipHeadlineTranslation = true },
                 new Models.Storable.Property { PropertyName = "Company", PropertyTranslationCode = "Name", DefaultStringValue = errorValue, MaxExportStringLength = 40, SkipHeadlineTranslation = true },
                 new Models.Storable.Property { PropertyName = "Street", PropertyTranslationCode = "Address", DefaultStringValue = errorValue, MaxExportStringLength = 40, SkipHeadlineTranslation = true },
                 new Models.Storable.Property { PropertyName = "Zipcode", PropertyTranslationCode = "Zip", DefaultStringValue = errorValue, MaxExportStringLength = 10, SkipHeadlineTranslation = true },
                 new Models.Storable.Property { PropertyName = "City", PropertyTranslationCode = "City",  DefaultStringValue = errorValue, MaxExportStringLength = 40, SkipHeadlineTranslation = true },
                 new Models.Storable.Property { PropertyName = "DataWarehouseSP", PropertyTranslationCode = "SP",  DefaultStringValue = "SP0", MaxExportStringLength = 10, SkipHeadlineTranslation = true },
                 new Models.Storable.Property { PropertyName = "DataWarehouseCustClass", PropertyTranslationCode = "CustClass", DefaultStringValue = errorValue, MaxExportStringLength = 3, SkipHeadlineTranslation = true },
                 new Models.Storable.Property { PropertyName = "DataWarehouseVat", PropertyTranslationCode = "Vat",  DefaultStringValue = "", MaxExportStringLength = 20, SkipHeadlineTranslation = true },
                 new Models.Storable.Property { PropertyName = "DataWarehouseSeller", PropertyTranslationCode = "Seller", DefaultStringValue = "SE1", MaxExportStringLength = 20, SkipHeadlineTranslation = true },
                 new Models.Storable.Property { PropertyName = "DataWarehouseLegalStatus", PropertyTranslationCode = "LegalStatus", DefaultStringValue = "",  MaxExportStringLength = 3, SkipHeadlineTranslation = true },
                 new Models.Storable.Property { PropertyName = "DataWarehousePayInstr", PropertyTranslationCode = "PayInstr", DefaultStringValue = "",  MaxExportStringLength = 3, SkipHeadlineTranslation = true },
                 new Models.Storable.Property { PropertyName = "DataWarehousePayTerm", PropertyTranslationCode = "PayTerm", DefaultStringValue = "",  MaxExportStringLength = 3, SkipHeadlineTranslation = true },
                 new Models.Storable.Property { PropertyName = "AccountNumber", PropertyTranslationCode = "IvoiceCode", DefaultStringValue = errorValue, MaxExportStringLength = 10, SkipHeadlineTranslation = true },
            };
        }
        public void Run()
        {
            List<Person> personsToExport = GetPersonsToExport();
            string reportFileName = GetReportFileName(ExportPath, FileName);
            var modifiedList = new List<Person>();
            foreach (var person in personsToExport)
            {
                // Email precedence, from lowest to highest: Email, then a non-empty InvoiceEmail,
                // then the email of the default address's contact or address found below.
                string email = person.Email;
                if (!string.IsNullOrEmpty(person.InvoiceEmail))
                {
                    email = person.InvoiceEmail;
                }

                // Looks for this person's default address under PrimaryStandardAddress, comparing
                // against whatever value it holds, including an unset one. The secondary variation
                // is tried only when this lookup finds nothing.
                var defaultAddress = DataCollection.CurrentInstance.PersonDefaultAddresses
                        .Where(da => da.Parent == person)?.FirstOrDefault(da => da.ProcessVariation == PrimaryStandardAddress);
                if (defaultAddress == null)
                {
                    defaultAddress = DataCollection.CurrentInstance.PersonDefaultAddresses
                                        .Where(da => da.Parent == person)?.FirstOrDefault(da => da.ProcessVariation == SecondaryStandardAddress);
                }

                // ComposePerson gets the contact and address children of the found default
                // address, or null for each when there is none; the exported row is this composed
                // copy.
                Person modifiedPerson = PersonSynchronizeController.ComposePerson(person, defaultAddress?.Contact?.Child, defaultAddress?.Address?.Child);
                if (defaultAddress != null)
                {
                    // The contact's email wins over the address's email, and an empty one falls
                    // through; with both empty, the email chosen earlier is kept.
                    if (defaultAddress.Contact != null && defaultAddress.Contact.Child != null && !string.IsNullOrEmpty(defaultAddress.Contact.Child.Email))
                    {
                        email = defaultAddress.Contact.Child.Email;
                    }
                    else if (defaultAddress.Address != null && defaultAddress.Address.Child != null && !string.IsNullOrEmpty(defaultAddress.Address.Child.Email))
                    {
                        email = defaultAddress.Address.Child.Email;
                    }
                }
                // The resolved email is stored in InvoiceEmail on the copy only; the stored person
                // is left unchanged.
                modifiedPerson.InvoiceEmail = email;
                modifiedPerson.Hashcode = null;

                modifiedList.Add(modifiedPerson);
            }

            // Both controllers take the rows as IExportable, so the list is recast.
            var exportableList = modifiedList.Cast<IExportable>().ToList();

            if (ExportAsExcel)
            {
                ExportExcelController exportController = new ExportExcelController(DataCollection.CurrentInstance, reportFileName, ExportableProperties, exportableList);
                // The header row must be written before StartExport adds the data rows.
                if (FirstLineIsHeader)
                    exportController.WriteHeadline();
                exportController.StartExport(true);
                exportController.Save();
            }
            else
            {
                CsvConfiguration csvConfiguration = GetCsvConfiguration();
                csvConfiguration.ShouldQuote = CsvHelper.Configuration.ConfigurationFunctions.ShouldQuote;
                // This final assignment replaces both earlier quoting rules, so no field in this
                // file is quoted.
                csvConfiguration.ShouldQuote = (field, context) => false;
                ExportCSVController exportController = new ExportCSVController(DataCollection.CurrentInstance, reportFileName, ExportableProperties, exportableList, csvConfiguration, false, null) { FirstLineIsHeader = FirstLineIsHeader };
                exportController.Export(true);
            }
        }

        private CsvConfiguration GetCsvConfiguration()
        {
            CsvConfiguration csvConfiguration = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture);
            // The setting holds the two characters backslash and t, which become a real tab
            // character; any other value is used as the delimiter as given.
            if (CsvDelimiter == "\\t")
            {
                csvConfiguration.Delimiter = '\t'.ToString();
            }
            else
            {
                csvConfiguration.Delimiter = CsvDelimiter;
            }
            csvConfiguration.ShouldQuote = CsvHelper.Configuration.ConfigurationFunctions.ShouldQuote;
            return csvConfiguration;
        }

        public List<Person> GetPersonsToExport()
        {
            // Keeps only customers of variation Company or Person; suppliers and other person
            // types are not exported.
            var resultList = DataCollection.CurrentInstance.AllPersons.Where(p => p.PersonType.In(PersonType.Customer) && p.PersonVariation.In(PersonVariation.Company, PersonVariation.Person))
                .ToList();
            return resultList;
        }

        public string Validate()
        {
            // Returns the same translated message every time, without checking any setting.
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
        /// <summary>
        /// Builds a path that does not exist yet. Example: "{0}-AdressbuchExport" becomes
        /// "{0}-AdressbuchExport.xlsx" when exporting to Excel, and {0} then takes the
        /// yyyyMMdd_HHmm stamp.
        /// </summary>
        private string GetReportFileName(string exportPath, string fileName)
        {
            if (ExportAsExcel)
            {
                fileName = Path.ChangeExtension(fileName, "xlsx");
            }
            else
            {
                fileName = Path.ChangeExtension(fileName, "csv");
            }

            var result = Path.Combine(exportPath, string.Format(fileName, DateTime.Now.ToString("yyyyMMdd_HHmm")));
            var extension = Path.GetExtension(result);
            var i = 2;
            // Runs within the same minute produce the same stamp, so this loop adds a counter
            // until it finds a free name.
            while (File.Exists(result))
            {
                // The pattern matches an optional "(n)" right before the extension at the end. So
                // "a.csv" becomes "a(2).csv", and an existing "a(2).csv" becomes "a(3).csv"
                // instead of gaining a second suffix.
                result = Regex.Replace(result, @"(\(\d+\))?\" + extension + "$", $"({i++})" + extension);
            }
            return result;
        }
    }
}
