/*
 * Exports persons flagged as changed to a timestamped CSV or Excel file and then clears those
 * change flags. Run first asks GetPersonsToExport for customers and suppliers that own a
 * PersonChanged flag. It then builds a composed copy of each person from the person's chosen
 * default address and sets a resolved invoice email on it. The copies go to the Excel or CSV
 * export controller with the column list from the constructor, at the path built by
 * GetReportFileName. The flags are removed only after the export call returns, so a run that
 * throws leaves them in place for the next run.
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
    public class ChangedPersonExportVelsavikFormatTask : ITask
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
        /// <summary>
        /// Column list handed to both export controllers; the constructor fills it with eight
        /// entries in the order they are passed on.
        /// </summary>
        public List<Models.Storable.Property> ExportableProperties { get; set; }
        public string FileName { get; set; }
        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        public ChangedPersonExportVelsavikFormatTask()
        {
            // The {0} placeholder is filled with the run's timestamp in GetReportFileName, after
            // the extension has been added.
            FileName = "{0}-PersonExport";

            ExportableProperties = new List<Models.Storable.Property>
            {
                 new Models.Storable.Property { PropertyName = "AccountNumber", PropertyTranslationCode = "GridAccount",  },
                 new Models.Storable.Property { PropertyName = "Company", PropertyTranslationCode = "GridCompany",  },
                 new Models.Storable.Property { PropertyName = "Street", PropertyTranslationCode = "GridStreet",  },
                 new Models.Storable.Property { PropertyName = "Zipcode", PropertyTranslationCode = "GridZipcode",  },
                 new Models.Storable.Property { PropertyName = "City", PropertyTranslationCode = "GridCity",  },
                 new Models.Storable.Property { PropertyName = "Tel", PropertyTranslationCode = "GridTel",  },
                 new Models.Storable.Property { PropertyName = "InvoiceEmail", PropertyTranslationCode = "GridEmail",  },
                 new Models.Storable.Property { PropertyName = "OutputTarget", PropertyTranslationCode = "GridOutputTarget",  },

            };
        }
        public void Run()
        {
            // Receives every flag fetched in GetPersonsToExport, so the same list can be cleared
            // once the file is written.
            List<Flag> changedPersonsFlags;
            List<Person> personsToExport = GetPersonsToExport(out changedPersonsFlags);
            string reportFileName = GetReportFileName(ExportPath, FileName);
            var modifiedList = new List<Person>();
            foreach (var person in personsToExport)
            {
                // Email precedence, from lowest to highest: Email, then a non-empty InvoiceEmail,
                // then the email of the default address's contact or address further down.
                string email = person.Email;
                if (!string.IsNullOrEmpty(person.InvoiceEmail))
                {
                    email = person.InvoiceEmail;
                }

                PersonDefaultAddress defaultAddress = null;

                // The primary variation is tried only when one is configured. With none set, or no
                // match for this person, the secondary one is tried next. With neither, the
                // address stays null.
                if (PrimaryStandardAddress != null)
                {
                    defaultAddress = DataCollection.CurrentInstance.PersonDefaultAddresses
                        .Where(da => da.Parent == person)?.FirstOrDefault(da => da.ProcessVariation == PrimaryStandardAddress);
                }
                if (defaultAddress == null && SecondaryStandardAddress != null)
                {
                    defaultAddress = DataCollection.CurrentInstance.PersonDefaultAddresses
                        .Where(da => da.Parent == person)?.FirstOrDefault(da => da.ProcessVariation == SecondaryStandardAddress);
                }

                // ComposePerson gets the contact and address children of the chosen default
                // address, or null for each when no address was found or a link is missing; the
                // exported row is this composed copy, not the stored person.
                Person modifiedPerson = PersonSynchronizeController.ComposePerson(person, defaultAddress?.Contact?.Child, defaultAddress?.Address?.Child);
                if (defaultAddress != null)
                {
                    // The contact's email wins over the address's email, and an empty one falls
                    // through to the next source; with both empty, the email chosen earlier is
                    // kept.
                    if (defaultAddress.Contact != null && defaultAddress.Contact.Child != null && !string.IsNullOrEmpty(defaultAddress.Contact.Child.Email))
                    {
                        email = defaultAddress.Contact.Child.Email;
                    }
                    else if (defaultAddress.Address != null && defaultAddress.Address.Child != null && !string.IsNullOrEmpty(defaultAddress.Address.Child.Email))
                    {
                        email = defaultAddress.Address.Child.Email;
                    }
                }
                // The resolved email is written into InvoiceEmail, which is the property behind
                // the email column.
                modifiedPerson.InvoiceEmail = email;
                modifiedPerson.Hashcode = null;

                modifiedList.Add(modifiedPerson);
            }

            // Both controllers take the rows as IExportable, so the list is recast.
            var exportableList = modifiedList.Cast<IExportable>().ToList();

            if (ExportAsExcel)
            {
                ExportExcelController exportController = new ExportExcelController(DataCollection.CurrentInstance, reportFileName, ExportableProperties, exportableList);
                // The header row is written before StartExport adds the rows; with
                // FirstLineIsHeader off, the sheet starts directly with data.
                if (FirstLineIsHeader)
                    exportController.WriteHeadline();
                exportController.StartExport(true);
                exportController.Save();
            }
            else
            {
                CsvConfiguration csvConfiguration = GetCsvConfiguration();
                // Replaces the quoting rule set in GetCsvConfiguration, so every field in this
                // format is wrapped in quotes.
                csvConfiguration.ShouldQuote = (field, context) => true;
                ExportCSVController exportController = new ExportCSVController(DataCollection.CurrentInstance, reportFileName, ExportableProperties, exportableList, csvConfiguration, false, null) { FirstLineIsHeader = FirstLineIsHeader };
                exportController.Export(false);
            }
            // Clears the whole flag list fetched earlier, not only the flags matched to exported
            // persons; this line is not reached if either export throws.
            FlagsController.RemoveFlags(changedPersonsFlags);
        }
         
        private CsvConfiguration GetCsvConfiguration()
        {
            CsvConfiguration csvConfiguration = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture);
            // The setting holds the two characters backslash and t, which become a real tab
            // character; any other value is used as given.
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

        public List<Person> GetPersonsToExport(out List<Flag> flags)
        {
            // Fetches PersonChanged flags for the full person collection; a person qualifies only
            // if one of these flags has the person's Hashcode as its OwnerHashcode.
            var changedPersonsFlags = FlagsController.GetFlagObjects(DataCollection.CurrentInstance.AllPersons, FlagType.PersonChanged);

            // Keeps only customers and suppliers whose variation is Company or Person; other
            // persons are left out even when they are flagged.
            var resultList = DataCollection.CurrentInstance.AllPersons.Where(p => 
                          p.PersonType.In(PersonType.Customer, PersonType.Supplier) &&
                          p.PersonVariation.In(PersonVariation.Company, PersonVariation.Person) &&
                          changedPersonsFlags.Any(f => f.OwnerHashcode == p.Hashcode))
                .ToList();

            flags = changedPersonsFlags;
            return resultList;
        }

        /// <summary>
        /// Returns the same translated message every time, without checking any setting.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
        /// <summary>
        /// Builds a full path that does not exist yet. Example: "{0}-PersonExport" becomes
        /// "{0}-PersonExport.csv", then {0} takes the time in yyyyMMdd_HHmm form, giving
        /// "&lt;stamp&gt;-PersonExport.csv" under exportPath.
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
            // The stamp has only minute resolution, so a second run within the same minute finds
            // an existing file and gets a counter.
            while (File.Exists(result))
            {
                // The pattern matches an optional "(n)" right before the extension at the end. So
                // "a.csv" becomes "a(2).csv", and if that also exists it becomes "a(3).csv" rather
                // than "a(2)(3).csv".
                result = Regex.Replace(result, @"(\(\d+\))?\" + extension + "$", $"({i++})" + extension);
            }
            return result;
        }
    }
}
