/*
 * Writes a sales report of invoice positions to a CSV file. The positions come from a stored
 * procedure filtered by a manufacturer substring and by a date span relative to today. Run loads
 * the rows into PositionModel objects, chooses a file name not yet used for today, and writes one
 * column per selected ExportMapping. The header row takes the mapping names, and each value is
 * read by reflection through PositionModel.GetProperty. PositionModel also reports its own
 * exportable properties by reflection, leaving out the names listed in NOT_EXPORT_PROPERTIES.
 */
using CsvHelper;
using CsvHelper.Configuration;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing.Controller;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class SalesReportExportTask : ITask
    {
        /// <summary>
        /// These two members describe the model itself, not sales data, so they are kept out of the
        /// reflected column list.
        /// </summary>
        private static readonly string[] NOT_EXPORT_PROPERTIES = { nameof(PositionModel.ExportableProperties), nameof(PositionModel.ExportName) };
        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        [SpecialDate("FormSpecialDateTimeSpan")]
        public SpecialDateRelativeToToday ProcessDateFilter { get; set; }

        [StringProperty("FormContextManufacturer", null, ToolTip = "FormContextManufacturerToolTip")]
        public string ManufacturerName { get; set; }

        [ExportMappingArray(typeof(PositionModel), "FormExportProperties", ToolTip = "FormExportPropertiesToolTip")]
        public ExportMapping[] ExportProperties { get; set; }

        [CSVDelimiterProperty("FormDelimiter")]
        public string CsvDelimiter { get; set; }

        [StringProperty("FormDateFormat", "yyyy-MM-dd")]
        public string DateFormat { get; set; }

        [PathProperty("FormFilePath")]
        public string ExportPath { get; set; }

        /// <summary>
        /// Returns the translated text for this key regardless of the task's settings; the variable
        /// holds message text, not a path.
        /// </summary>
        public String Validate()
        {
            String filePath = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");            

            return filePath;
        }

        public void Run()
        {
            var salesItems = GetSalesData(ProcessDateFilter, ManufacturerName);
            var exportFileName = GetExportFileName(ExportPath);

            this.WriteExportFile(salesItems, ExportProperties, exportFileName);
        }

        private static IEnumerable<PositionModel> GetSalesData(SpecialDateRelativeToToday processDateFilter, string articleManufacturerFilter)
        {
            var result = new List<PositionModel>();

            // load data

            var client = DataCollection.CurrentInstance.Client;

            // Rows are read and appended to result inside the command callback, and the list is
            // returned once the call has come back.
            client.QueueDbStoredProcCommand("PUBLIC_SELECT_SALES_REPORT_EXPORT_TASK", (command) =>
            {
                // The filter is wrapped in % wildcards for substring matching; a null or empty
                // filter becomes "%%".
                command.Parameters.Add(client.CreateParameter("@manufacturer", "%" + articleManufacturerFilter + "%"));
                // Both bounds are sent as strings in a fixed year-month-day 24-hour format, so the
                // current culture does not affect them.
                command.Parameters.Add(client.CreateParameter("@dateFrom", processDateFilter.GetStart(null).ToString("yyyy-MM-dd HH:mm:ss")));
                command.Parameters.Add(client.CreateParameter("@dateTo", processDateFilter.GetEnd(null).ToString("yyyy-MM-dd HH:mm:ss")));

                IDataReader reader = command.ExecuteReader();

                while (reader.Read())
                {
                    PositionModel item = new PositionModel();
                    PositionModel.DefinitionReadDataReader(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, item, reader);

                    result.Add(item);
                }
            });

            return result;
        }

        private string GetExportFileName(string exportPath)
        {
            var n = 1;
            var tag = "";
            var filePath = "";

            // Trace: n=1 and tag="" first give SalesExport-<today>.csv and set tag to ".1". If
            // that file exists, the next pass tries SalesExport-<today>.1.csv, then .2, and so on
            // until a free name is found.
            do
            {
                var fileName = "SalesExport-" + DateTime.Now.ToString("yyyy-MM-dd") + tag + ".csv";
                filePath = Path.Combine(exportPath, fileName);
                tag = $".{n++}";
            }
            while (File.Exists(filePath));

            return filePath;
        }

        private void WriteExportFile(IEnumerable<PositionModel> salesData, IEnumerable<ExportMapping> exportProperties, string exportFileName)
        {
            // Only selected mappings become columns; the filtered sequence is enumerated again for
            // the header and for every row, so columns and values stay aligned.
            exportProperties = exportProperties.Where(p => p.IsSelected);

            // The current culture governs CsvHelper's culture-dependent settings, while the
            // delimiter comes from the task and every field is quoted.
            var configuration = new CsvHelper.Configuration.CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture)
            {
                Delimiter = this.CsvDelimiter,
                ShouldQuote = (field, context) => true,
                Encoding = Encoding.UTF8
            };

            // The file is overwritten if it exists (append is false), but GetExportFileName has
            // already chosen a name not present at that moment.
            using (StreamWriter writer = new StreamWriter(exportFileName, false, Encoding.UTF8))
            using (CsvWriter csv = new CsvWriter(writer, configuration))
            {
                // write the header

                foreach (ExportMapping column in exportProperties)
                {
                    csv.WriteField(column.ExportName);
                }

                csv.NextRecord();


                foreach (var item in salesData)
                {
                    // write a new record

                    foreach (ExportMapping column in exportProperties)
                    {
                        // GetProperty returns string.Empty for unknown or null properties, so
                        // value is non-null here.
                        object value = item.GetProperty(column.PropertyName);

                        string str = "";

                        // Only DateTime values use DateFormat; decimals and all other values use
                        // ToString, which formats them in the current culture.
                        if (value.GetType().Name != nameof(DateTime))
                        {
                            str = value.ToString();
                        }
                        else
                        {
                            str = ((DateTime)value).ToString(this.DateFormat);
                        }

                        csv.WriteField(str);
                    }

                    csv.NextRecord();
                }
            }

        }

        public class PositionModel : IExportable
        {
            public string Hashcode { get; set; }

            public string Identifier { get; set; }

            public DateTime Date { get; set; }

            public String CustomerNumber { get; set; }
            public String CustomerCompany { get; set; }

            /// <summary>
            /// Company first, then "Lastname Firstname", separated by one space; company "X", last
            /// name "L" and first name "F" give "X L F".
            /// </summary>
            public String CustomerName
            {
                get
                {
                    StringBuilder sb = new StringBuilder();

                    if (!String.IsNullOrEmpty(CustomerCompany))
                    {
                        sb.Append(CustomerCompany);
                    }

                    if (!String.IsNullOrEmpty(LastnameFirstname))
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(" ");
                        }

                        sb.Append(LastnameFirstname);
                    }

                    return sb.ToString();
                }
            }

            public String LastnameFirstname
            {
                get
                {
                    StringBuilder sb = new StringBuilder();

                    if (!String.IsNullOrEmpty(CustomerLastname))
                    {
                        // The space after the last name is appended even without a first name, so
                        // a last name "L" alone yields "L ".
                        sb.Append(CustomerLastname + " ");
                    }

                    if (!String.IsNullOrEmpty(CustomerFirstname))
                    {
                        sb.Append(CustomerFirstname);
                    }

                    return sb.ToString();
                }
            }

            public String CustomerName2 { get; set; }
            public String CustomerFirstname { get; set; }
            public String CustomerLastname { get; set; }
            public String CustomerStreet { get; set; }
            public String CustomerZipcode { get; set; }
            public String CustomerCity { get; set; }
            public String Country { get; set; }
            public String Product { get; set; }
            public String SKU { get; set; }
            public decimal Amount { get; set; }
            public decimal SingleNetNotDiscounted { get; set; }
            public decimal Discount { get; set; }
            public decimal SingleNetDiscounted { get; set; }
            public decimal Tax { get; set; }
            public decimal TotalNetDiscounted { get; set; }
            public decimal TotalPurchasePriceNet { get; set; }

            /// <summary>
            /// Maps result columns by name onto the model. The single net prices, tax and the two
            /// totals are rounded to two decimals; Amount and Discount are kept as read.
            /// </summary>
            public static void DefinitionReadDataReader(Models.Config.Configuration configuration, DatabaseApi.Adapter.Database client, PositionModel item, IDataReader reader)
            {
                item.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
                item.Identifier = ReaderConversion.ToString(reader, "Identifier");
                item.Date = ReaderConversion.ToDateTime(reader, "Date");
                item.CustomerNumber = ReaderConversion.ToString(reader, "CustomerNumber");
                item.CustomerCompany = ReaderConversion.ToString(reader, "Company");
                item.CustomerName2 = ReaderConversion.ToString(reader, "Name2");
                item.CustomerFirstname = ReaderConversion.ToString(reader, "Firstname");
                item.CustomerLastname = ReaderConversion.ToString(reader, "Lastname");
                item.CustomerStreet = ReaderConversion.ToString(reader, "Street");
                item.CustomerZipcode = ReaderConversion.ToString(reader, "Zipcode");
                item.CustomerCity = ReaderConversion.ToString(reader, "City");
                item.Country = ReaderConversion.ToString(reader, "Country");
                item.Product = ReaderConversion.ToString(reader, "Product");
                item.SKU = ReaderConversion.ToString(reader, "SKU");
                item.Amount = ReaderConversion.ToDecimal(reader, "Amount");
                item.SingleNetNotDiscounted = decimal.Round( ReaderConversion.ToDecimal(reader, "SingleNetNotDiscounted"), 2);
                item.Discount = ReaderConversion.ToDecimal(reader, "Discount");
                item.SingleNetDiscounted = decimal.Round(ReaderConversion.ToDecimal(reader, "SingleNetDiscounted"), 2);
                item.Tax = decimal.Round( ReaderConversion.ToDecimal(reader, "Tax"), 2);
                item.TotalNetDiscounted = decimal.Round(ReaderConversion.ToDecimal(reader, "TotalNetDiscounted"), 2);
                item.TotalPurchasePriceNet = decimal.Round(ReaderConversion.ToDecimal(reader, "TotalPurchasePriceNet"), 2);
            }

            public string ExportName => "SalesReport";

            /// <summary>
            /// Built fresh by reflection on each access. It lists every public instance property,
            /// including computed ones such as CustomerName, except the excluded names.
            /// </summary>
            public List<Property> ExportableProperties
            {
                get
                {
                    var result = new List<Property>();

                    result.AddRange(typeof(PositionModel)
                        .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => !NOT_EXPORT_PROPERTIES.Contains(p.Name))
                        .Select(p => new Property()
                        {
                            PropertyName = p.Name
                        })
                    );

                    return result;
                }
            }

            /// <summary>
            /// Reads any property by name through its getter. Values of the listed storable types
            /// are converted with ToString, and an unknown name or a null value gives string.Empty.
            /// </summary>
            public object GetProperty(string key)
            {
                object result = null;

                PropertyInfo info = GetType().GetProperty(key);

                if (info != null)
                {
                    // GetGetMethod(true) also returns a non-public getter, so properties with a
                    // private get accessor can still be read.
                    result = info.GetGetMethod(true).Invoke(this, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, null, null);

                    if (result != null)
                    {
                        if (result is ArticleGroup || result is Currency || result is Models.Storable.Tax
                            || result is Supplier || result is Account || result is Depreciation || result is Unit)
                        {
                            result = result.ToString();
                        }
                    }
                }

                if (result != null)
                {
                    return result;
                }

                return string.Empty;
            }

            public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
            {
                return null;
            }
        }
    }
}
