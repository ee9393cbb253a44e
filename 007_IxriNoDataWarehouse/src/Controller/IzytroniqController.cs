/*
 * Imports electrical device test results from an SQLite database into the shared DataCollection as
 * device check protocols. GetAllNewTestResults reads every testing row joined with its device. It
 * keeps the rows that match an optional identifier list and whose report number has no protocol
 * yet, and returns them as IzytroniqTesting objects. Import is then called for each result. It
 * finds the article instance, turns each test step into a boolean property value on one
 * DeviceCheckArticle, attaches the first existing report file as a document and stores the
 * protocol through StoringProcessor. Both methods open their own connections from the same path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using Property = IxriNo.DataWarehouse.Models.Storable.Generic.Property;

namespace IxriNo.DataWarehouse.Controller
{
    public class IzytroniqController
    {
        /// <summary>
        /// Builds a Microsoft.Data.Sqlite connection string from the path alone; for example
        /// C:\data\results.db gives "Data Source=C:\data\results.db;".
        /// </summary>
        private static string GetConnectionString(string sqlDatabasePath)
        {
            return "Data Source=" + sqlDatabasePath + ";";
        }

        /// <summary>
        /// Returns null without touching the collection or the database when no article matches;
        /// otherwise it returns the stored protocol. The protocol is successful only if every step
        /// with a description passed, so a testing with no such steps yields a successful protocol
        /// with no values. SQLite errors are not caught and reach the caller, possibly after some
        /// steps were already stored.
        /// </summary>
        public static DeviceCheckProtocol Import(DataCollection dataCollection, string sqliteDatabasePath, IzytroniqTesting testing)
        {
            // Matching tries Designation first, then Designation2, then Serial_Number, and a later
            // identifier is tried only when the earlier one matched nothing. Each candidate is
            // compared case-insensitively with the article number, the serial number and every
            // scan code, and the first article in collection order wins.
            ArticleInstance articleInstance = dataCollection.ArticleInstances.FirstOrDefault(a => string.Equals(a.ArticleNumber, testing.Designation, StringComparison.InvariantCultureIgnoreCase) || string.Equals(a.SerialNumber, testing.Designation, StringComparison.InvariantCultureIgnoreCase) || a.ScanCodes.Any(sc => string.Equals(sc.Code, testing.Designation, StringComparison.InvariantCultureIgnoreCase)));
            if (articleInstance == null)
            {
                articleInstance = dataCollection.ArticleInstances.FirstOrDefault(a => string.Equals(a.ArticleNumber, testing.Designation2, StringComparison.InvariantCultureIgnoreCase) || string.Equals(a.SerialNumber, testing.Designation2, StringComparison.InvariantCultureIgnoreCase) || a.ScanCodes.Any(sc => string.Equals(sc.Code, testing.Designation2, StringComparison.InvariantCultureIgnoreCase)));

                if (articleInstance == null)
                {
                    articleInstance = dataCollection.ArticleInstances.FirstOrDefault(a => string.Equals(a.ArticleNumber, testing.Serial_Number, StringComparison.InvariantCultureIgnoreCase) || string.Equals(a.SerialNumber, testing.Serial_Number, StringComparison.InvariantCultureIgnoreCase) || a.ScanCodes.Any(sc => string.Equals(sc.Code, testing.Serial_Number, StringComparison.InvariantCultureIgnoreCase)));

                    if (articleInstance == null)
                    {
                        ExceptionLog.Log("Device check import: No article found for: " + testing.Designation + ", " + testing.Designation2 + ", " + testing.Serial_Number);
                        return null;
                    }
                }
            }

            // There is one DeviceCheckArticle per protocol, and every step below adds its value to
            // this same article.
            DeviceCheckArticle deviceCheckArticle = new DeviceCheckArticle();
            deviceCheckArticle.ArticleInstance = articleInstance;
            DeviceCheckProtocol deviceCheckProtocol = new DeviceCheckProtocol();
            deviceCheckProtocol.IsLoaded = true;
            // The report number becomes the protocol identifier, which GetAllNewTestResults
            // compares against to skip testings that are already imported.
            deviceCheckProtocol.Identifier = testing.Report_Number;
            deviceCheckProtocol.DeviceCheckArticles.Add(deviceCheckArticle);

            bool isSuccessful = true;

            string connectionString = GetConnectionString(sqliteDatabasePath);
            using (SqliteConnection connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                // Deleted steps are excluded, and Step_Number order fixes the order in which
                // values are added to the article.
                command.CommandText = "SELECT Has_Passed, Step_Description, Measurement_Data FROM Testing_Step WHERE Testing_ID = $testingId AND Deleted = 0 ORDER BY Step_Number";
                // A null ID is bound as DBNull; an = comparison with NULL matches no row, so no
                // steps are imported.
                command.Parameters.AddWithValue("$testingId", (object)testing.ID ?? DBNull.Value);
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string stepDescription = reader["Step_Description"].ToString();
                        // Steps without a description are skipped entirely: they add no value and
                        // cannot mark the article broken.
                        if (!string.IsNullOrEmpty(stepDescription))
                        {
                            stepDescription = stepDescription.Trim();
                            // Properties are reused by exact, case-sensitive name after trimming,
                            // so " Insulation " and "Insulation" share one property while
                            // "insulation" creates a new one.
                            Property property = dataCollection.Properties.FirstOrDefault(p => p.Name == stepDescription);
                            if (property == null)
                            {
                                // A new property is boolean and owned by article instances. It is
                                // added to the collection and stored at once, so later steps with
                                // the same description find it.
                                property = new Property(dataCollection.Configuration, dataCollection.Client);
                                property.IsLoaded = true;
                                property.Name = stepDescription;
                                property.PropertyType = PropertyType.Bool;
                                property.OwnerType = OwnerType.ArticleInstance;
                                dataCollection.AddUnique(property);
                                StoringProcessor.HandleStorable(property);
                            }

                            // Each step gets its own template property, even when the property is
                            // reused. It is added to the template flagged as the import dummy; if
                            // no such template exists, it has no template but is still stored.
                            DeviceCheckTemplateProperty deviceCheckTemplateProperty = new DeviceCheckTemplateProperty();
                            deviceCheckTemplateProperty.DeviceCheckTemplate = dataCollection.DeviceCheckTemplates.FirstOrDefault(d => d.IsDeviceCheckImportDummy);
                            deviceCheckTemplateProperty.DeviceCheckTemplate?.DeviceCheckTemplateProperties.Add(deviceCheckTemplateProperty);
                            deviceCheckTemplateProperty.IsLoaded = true;
                            deviceCheckTemplateProperty.Property = property;
                            deviceCheckTemplateProperty.VisibleOnPrintout = true;

                            DeviceCheckTemplatePropertyValue deviceCheckTemplatePropertyValue = new DeviceCheckTemplatePropertyValue();
                            deviceCheckTemplatePropertyValue.IsLoaded = true;
                            deviceCheckTemplatePropertyValue.DeviceCheckArticle = deviceCheckArticle;
                            deviceCheckTemplatePropertyValue.DeviceCheckTemplateProperty = deviceCheckTemplateProperty;
                            // The value starts as passed and is switched to false below.
                            // Has_Passed "1" passes, while 0, NULL (read as an empty string) or
                            // any other text fails the step, marks the article broken and makes
                            // the whole protocol unsuccessful.
                            deviceCheckTemplatePropertyValue.Value = true;

                            deviceCheckArticle.DeviceCheckTemplatePropertyValues.Add(deviceCheckTemplatePropertyValue);

                            if (reader["Has_Passed"].ToString() != "1")
                            {
                                deviceCheckTemplatePropertyValue.Value = false;
                                deviceCheckArticle.IsBroken = true;
                                isSuccessful = false;
                            }

                            // IsDone is set for each stored step, so an article with no described
                            // steps keeps its default.
                            deviceCheckArticle.IsDone = true;
                            dataCollection.AddUnique(deviceCheckTemplateProperty);
                            StoringProcessor.HandleStorable(deviceCheckTemplateProperty);
                            StoringProcessor.HandleStorable(deviceCheckTemplatePropertyValue);
                        }
                    }
                }

            }

            // A second connection reads the attachments keyed by the same testing ID.
            using (SqliteConnection connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = "SELECT File_Path, Original_File_Name FROM Attachment WHERE Object_ID = $objectId AND Deleted = 0";
                command.Parameters.AddWithValue("$objectId", (object)testing.ID ?? DBNull.Value);
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    // Only the first non-deleted attachment row is considered; further rows are
                    // ignored.
                    if (reader.Read())
                    {
                        string filePath = reader["File_Path"].ToString();
                        string originalFileName = reader["Original_File_Name"].ToString();

                        // The file is read only when both columns are set and the path exists on
                        // this machine; otherwise the protocol is stored without a document.
                        if (!string.IsNullOrEmpty(filePath) && !string.IsNullOrEmpty(originalFileName) && File.Exists(filePath))
                        {
                            // The document is created from the file path, and then its filename is
                            // replaced with the original name from the attachment row. The
                            // protocol refers to the document by its hashcode.
                            Document document = FileController.CreateDocument(OwnerType.DeviceCheckProtocol, dataCollection.Configuration, dataCollection.Client, filePath, null);
                            document.IsLoaded = true;
                            document.Filename = originalFileName;
                            document.OwnerType = OwnerType.DeviceCheckProtocol;
                            StoringProcessor.HandleStorable(document);

                            deviceCheckProtocol.DocumentHashcode = document.Hashcode;
                        }
                    }
                }

            }

            // The protocol is added and stored first. Afterwards its creation date and its
            // article's are overwritten with the testing date, and HasChanged is set before the
            // second HandleStorable call.
            deviceCheckProtocol.IsDone = true;
            deviceCheckProtocol.IsSuccessful = isSuccessful;
            dataCollection.DeviceCheckProtocols.Add(deviceCheckProtocol);
            StoringProcessor.HandleStorable(deviceCheckProtocol);

            deviceCheckProtocol.Created = testing.Created;
            foreach (DeviceCheckArticle article in deviceCheckProtocol.DeviceCheckArticles)
            {
                article.Created = testing.Created;
            }

            deviceCheckProtocol.HasChanged = true;
            StoringProcessor.HandleStorable(deviceCheckProtocol);
            return deviceCheckProtocol;
        }

        /// <summary>
        /// A null identifier list accepts every row; otherwise a row is kept when any list entry
        /// equals its Serial_Number, Designation2 or Designation, ignoring case. A row is dropped
        /// when a protocol in the collection already has its report number as identifier, compared
        /// exactly and case-sensitively.
        /// </summary>
        public static List<IzytroniqTesting> GetAllNewTestResults(string sqliteDatabasePath, DataCollection dataCollection, List<string> identifier)
        {
            List<IzytroniqTesting> result = new List<IzytroniqTesting>();
            string connectionString = GetConnectionString(sqliteDatabasePath);
            using (SqliteConnection connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = @"SELECT t.ID, t.Report_Number, d.Designation, d.Designation2, d.Serial_Number, t.Created
                                    FROM Testing t
                                    INNER JOIN Abstract_Device d
                                    ON t.Abstract_Device_ID = d.ID";
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        IzytroniqTesting row = new IzytroniqTesting();
                        // Column values are taken with ToString, so NULL columns become empty
                        // strings rather than null.
                        row.ID = reader["ID"].ToString();
                        row.Report_Number = reader["Report_Number"].ToString();
                        row.Designation = reader["Designation"].ToString();
                        row.Designation2 = reader["Designation2"].ToString();
                        row.Serial_Number = reader["Serial_Number"].ToString();

                        DateTime created;
                        // An unparsable or NULL creation date falls back to the current local
                        // time, which Import later writes as the protocol and article date.
                        if (DateTime.TryParse(reader["Created"].ToString(), out created))
                        {
                            row.Created = created;
                        }
                        else
                        {
                            row.Created = DateTime.Now;
                        }

                        if (identifier == null || identifier.Any(id => string.Equals(id, row.Serial_Number, StringComparison.InvariantCultureIgnoreCase) || string.Equals(id, row.Designation2, StringComparison.InvariantCultureIgnoreCase) || string.Equals(id, row.Designation, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            if (!dataCollection.DeviceCheckProtocols.Any(d => d.Identifier == row.Report_Number))
                            {
                                result.Add(row);
                            }
                        }
                    }
                }

            }

            return result;
        }
    }

    /// <summary>
    /// Plain row holder passed from GetAllNewTestResults to Import; the text fields filled there
    /// come from ToString and are never null.
    /// </summary>
    public class IzytroniqTesting
    {
        public string ID { get; set; }
        public string Report_Number { get; set; }
        public string Designation { get; set; }
        public string Designation2 { get; set; }
        public string Serial_Number { get; set; }
        public DateTime Created { get; set; }
    }
}
