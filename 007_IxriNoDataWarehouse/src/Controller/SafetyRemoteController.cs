/*
 * Imports safety test results from a Microsoft Access database through OLE DB into the shared
 * DataCollection as device check protocols. GetAllNewTestResults reads result headers with the
 * test interval of their ID number. It keeps the headers that match an optional identifier list
 * and have no protocol yet, and returns them. Import is then called for each result to read its
 * measurement rows. Each measurement becomes a text property value on one DeviceCheckArticle, and
 * failed measurements are summed up in the article's broken description. A result is identified by
 * its customer number, ID number and test number joined with hyphens.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Storable;
using Property = IxriNo.DataWarehouse.Models.Storable.Generic.Property;

namespace IxriNo.DataWarehouse.Controller
{
    public class SafetyRemoteController
    {
        /// <summary>
        /// Uses the ACE OLEDB 12.0 provider, which must be installed for OleDbConnection.Open to
        /// succeed; the path is inserted as given.
        /// </summary>
        private static string GetConnectionString(string accessDatabasePath)
        {
            return "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + @accessDatabasePath + ";Persist Security Info=False;";
        }

        /// <summary>
        /// Returns null when no article matches or when reading the measurements throws; otherwise
        /// it returns the stored protocol. The protocol is successful only if every measurement
        /// with a remark reported OK. If an error occurs, properties and values handled before it
        /// stay stored, but the protocol itself is not added to the collection.
        /// </summary>
        public static DeviceCheckProtocol Import(DataCollection dataCollection, string accessDatabasePath, SafetyRemoteResult result)
        {
            // Only IDNumber is matched, case-insensitively, against the article number, the serial
            // number and the scan codes; the first article in collection order wins.
            ArticleInstance articleInstance = dataCollection.ArticleInstances.FirstOrDefault(a => string.Equals(a.ArticleNumber, result.IDNumber, StringComparison.InvariantCultureIgnoreCase) || string.Equals(a.SerialNumber, result.IDNumber, StringComparison.InvariantCultureIgnoreCase) || a.ScanCodes.Any(sc => string.Equals(sc.Code, result.IDNumber, StringComparison.InvariantCultureIgnoreCase)));
            if (articleInstance == null)
            {
                ExceptionLog.Log("Device check import: No article found with scan code: " + result.IDNumber);
                return null;
            }

            string connectionString = GetConnectionString(accessDatabasePath);

            DeviceCheckArticle deviceCheckArticle = new DeviceCheckArticle();
            deviceCheckArticle.ArticleInstance = articleInstance;
            DeviceCheckProtocol deviceCheckProtocol = new DeviceCheckProtocol();
            deviceCheckProtocol.IsLoaded = true;
            // The identifier is the combined key CustomerNumber-IDNumber-TestNumber, which
            // GetAllNewTestResults compares against to skip results that are already imported.
            deviceCheckProtocol.Identifier = result.Identifier;
            deviceCheckProtocol.TestingPerson = result.TestingPerson;
            deviceCheckProtocol.TestInterval = result.TestInterval;
            deviceCheckProtocol.DeviceCheckArticles.Add(deviceCheckArticle);

            bool isSuccessful = true;

            OleDbConnection connection = new OleDbConnection(connectionString);
            // OLE DB binds ? placeholders by position, so the three parameters must be added in
            // this order; their names play no part in binding.
            OleDbCommand command = new OleDbCommand("SELECT Remark, Result, OK, Min, Max, First, Expected FROM tblResults WHERE CustomerNumber = ? AND IDNumber = ? AND TestNumber = ?", connection);
            command.Parameters.AddWithValue("@CustomerNumber", (object)result.CustomerNumber ?? DBNull.Value);
            command.Parameters.AddWithValue("@IDNumber", (object)result.IDNumber ?? DBNull.Value);
            int testNumber;
            // A test number that parses is bound as an int, so "3" binds 3. Text that does not
            // parse, such as "3a", is bound as the string itself, and a null test number is bound
            // as DBNull.
            if (int.TryParse(result.TestNumber, out testNumber))
                command.Parameters.AddWithValue("@TestNumber", testNumber);
            else
                command.Parameters.AddWithValue("@TestNumber", (object)result.TestNumber ?? DBNull.Value);
            try
            {
                connection.Open();
                using (OleDbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string remark = reader["Remark"].ToString();
                        // Rows with an empty remark are skipped: they add no value and cause no
                        // failure.
                        if (!string.IsNullOrEmpty(remark))
                        {
                            remark = remark.Trim();
                            // Properties are found by exact, case-sensitive trimmed name. A
                            // missing one is created as a text property for article instances and
                            // stored immediately, so later rows reuse it.
                            Property property = dataCollection.Properties.FirstOrDefault(p => p.Name == remark);
                            if (property == null)
                            {
                                property = new Property(dataCollection.Configuration, dataCollection.Client);
                                property.IsLoaded = true;
                                property.Name = remark;
                                property.PropertyType = PropertyType.Text;
                                property.OwnerType = OwnerType.ArticleInstance;
                                dataCollection.AddUnique(property);
                                StoringProcessor.HandleStorable(property);
                            }

                            // Each row gets its own template property under the import dummy
                            // template if one exists; without that template the template property
                            // has no template but is still stored.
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
                            // The raw Result text is stored as the value, with NULL becoming an
                            // empty string.
                            deviceCheckTemplatePropertyValue.Value = reader["Result"].ToString();

                            deviceCheckArticle.DeviceCheckTemplatePropertyValues.Add(deviceCheckTemplatePropertyValue);

                            // Any OK text other than exactly "OK", including NULL, fails the row,
                            // marks the article broken and makes the protocol unsuccessful.
                            if (reader["OK"].ToString() != "OK")
                            {
                                deviceCheckArticle.IsBroken = true;
                                isSuccessful = false;

                                // Builds one line per failed row from the property name, the
                                // non-empty limits and the result. For example, name Insulation
                                // with Min 1, Max and First empty, Expected 2 and Result 0.5 gives
                                // "Insulation: Min: 1 Expected: 2 Result: 0.5" followed by a
                                // newline.
                                StringBuilder isBroken = new StringBuilder();
                                isBroken.Append(property.Name);
                                isBroken.Append(":");

                                string min = reader["Min"].ToString();
                                string max = reader["Max"].ToString();
                                string first = reader["First"].ToString();
                                string expected = reader["Expected"].ToString();
                                if (!string.IsNullOrEmpty(min))
                                {
                                    isBroken.Append(" Min: ");
                                    isBroken.Append(min);
                                }
                                if (!string.IsNullOrEmpty(max))
                                {
                                    isBroken.Append(" Max: ");
                                    isBroken.Append(max);
                                }
                                if (!string.IsNullOrEmpty(first))
                                {
                                    isBroken.Append(" First: ");
                                    isBroken.Append(first);
                                }
                                if (!string.IsNullOrEmpty(expected))
                                {
                                    isBroken.Append(" Expected: ");
                                    isBroken.Append(expected);
                                }

                                isBroken.Append(" Result: ");
                                isBroken.Append(deviceCheckTemplatePropertyValue.Value);
                                isBroken.AppendLine();

                                // Lines accumulate across failed rows in the order the reader
                                // returns them.
                                deviceCheckArticle.IsBrokenDescription += isBroken.ToString();
                            }

                            // IsDone is set for each stored row, so an article with no remarked
                            // rows keeps its default.
                            deviceCheckArticle.IsDone = true;
                            dataCollection.AddUnique(deviceCheckTemplateProperty);
                            StoringProcessor.HandleStorable(deviceCheckTemplateProperty);
                            StoringProcessor.HandleStorable(deviceCheckTemplatePropertyValue);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // A read error is logged and no protocol is stored for this result.
                ex.Log();
                return null;
            }
            finally
            {
                // Runs both on success and on the error return, closing the connection opened
                // above.
                connection.Close();
            }

            // The protocol is stored once. Then its creation date and its article's are replaced
            // with the test date, and it is stored again with HasChanged set.
            deviceCheckProtocol.IsDone = true;
            deviceCheckProtocol.IsSuccessful = isSuccessful;
            dataCollection.DeviceCheckProtocols.Add(deviceCheckProtocol);
            StoringProcessor.HandleStorable(deviceCheckProtocol);

            deviceCheckProtocol.Created = result.TestDate;
            foreach(DeviceCheckArticle article in deviceCheckProtocol.DeviceCheckArticles)
            {
                article.Created = result.TestDate;
            }

            deviceCheckProtocol.HasChanged = true;
            StoringProcessor.HandleStorable(deviceCheckProtocol);
            return deviceCheckProtocol;
        }

        /// <summary>
        /// A null identifier list accepts all rows; otherwise a list entry must equal IDNumber,
        /// ignoring case. A row is dropped when any protocol already has its combined Identifier,
        /// compared exactly.
        /// </summary>
        public static List<SafetyRemoteResult> GetAllNewTestResults(string accessDatabasePath, DataCollection dataCollection, List<string> identifier)
        {
            string connectionString = GetConnectionString(accessDatabasePath);
            List<SafetyRemoteResult> result = new List<SafetyRemoteResult>();
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                // The left join keeps headers without an ID-number row. Their TestInterval is
                // NULL, reads as an empty string, fails to parse and leaves the interval at 0.
                using (OleDbCommand command = new OleDbCommand("SELECT rh.CustomerNumber, rh.IDNumber, rh.TestNumber, rh.TestDate, rh.TestingPerson, idn.TestInterval FROM tblResultsHeader rh LEFT JOIN tblIDNumbers idn ON idn.IDNumber = rh.IDNumber", connection))
                {

                    try
                    {
                        connection.Open();
                        using (OleDbDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                SafetyRemoteResult row = new SafetyRemoteResult();
                                row.CustomerNumber = reader["CustomerNumber"].ToString();
                                row.IDNumber = reader["IDNumber"].ToString();
                                row.TestNumber = reader["TestNumber"].ToString();
                                row.TestingPerson = reader["TestingPerson"].ToString();

                                int testInterval;
                                if (int.TryParse(reader["TestInterval"].ToString(), out testInterval))
                                {
                                    row.TestInterval = testInterval;
                                }

                                DateTime testDate;
                                // An unparsable or NULL test date falls back to the current local
                                // time.
                                if (DateTime.TryParse(reader["TestDate"].ToString(), out testDate))
                                {
                                    row.TestDate = testDate;
                                }
                                else
                                {
                                    row.TestDate = DateTime.Now;
                                }

                                if (identifier == null || identifier.Any(id => string.Equals(id, row.IDNumber, StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    if (!dataCollection.DeviceCheckProtocols.Any(d => d.Identifier == row.Identifier))
                                    {
                                        result.Add(row);
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Errors reach the caller unchanged, and the finally block still closes
                        // the connection.
                        throw;
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Row holder passed from GetAllNewTestResults to Import.
    /// </summary>
    public class SafetyRemoteResult
    {
        public string CustomerNumber { get; set; }
        public string IDNumber { get; set; }
        public string TestingPerson { get; set; }
        public int TestInterval { get; set; }
        public string TestNumber { get; set; }
        public DateTime TestDate { get; set; }
        /// <summary>
        /// Combined key: customer 100, ID 4711 and test 3 give "100-4711-3". A null part becomes
        /// empty, so a missing ID number gives "100--3".
        /// </summary>
        public string Identifier { get { return CustomerNumber + "-" + IDNumber + "-" + TestNumber; } }
    }
}
