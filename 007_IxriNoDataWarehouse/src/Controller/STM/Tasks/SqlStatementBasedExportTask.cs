/*
 * Runs a configured SQL statement and writes its result set to a CSV or Excel file, then uploads
 * it over FTP if FTP settings are given. Run builds the file name, adding a year-month prefix when
 * Date is set, and executes the statement with a @date parameter. Each result column becomes a
 * string Property, and each row becomes a map from column name to value. Those two lists go to the
 * same Excel or CSV export controllers. GetReportFileName avoids overwriting existing files, and
 * without an ExportPath the file goes to the temp folder and is deleted after the upload step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Export.Csv;
using IxriNo.DataWarehouse.Controller.Export.Excel;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class SqlStatementBasedExportTask : ITask
    {
        #region Properties

        [BooleanProperty("FormExportAsExcel", false, ToolTip = "ToolTipExportAsExcel")]
        public bool ExportAsExcel { get; set; }

        [BooleanProperty("FormFirstLineIsHeader", false)]
        public bool FirstLineIsHeader { get; set; }

        [CSVDelimiterProperty("FormDelimiter")]
        public string CsvDelimiter { get; set; }

        [StringProperty("FormFilename", null, Mandatory = true, ShowSpecialPropertiesInfo = true)]
        public string FileName { get; set; }

        [PathProperty("FormFilePath")]
        public string ExportPath { get; set; }

        [StringProperty("FormFtpUser", null)]
        public string FtpUser { get; set; }

        [PasswordProperty("FormFtpPassword")]
        public string FtpPassword { get; set; }

        [StringProperty("FormFtpPath", null)]
        public string FtpPath { get; set; }
        
        /// <summary>
        /// Run does nothing at all when no statement is set.
        /// </summary>
        [SqlStatementProperty("FormSQLStatement", Mandatory = true)]
        public SqlStatement Statement { get; set; }

        [DateProperty("FormDate")]
        public DateTime? Date { get; set; }

        #endregion

        #region ITask

        public string Hashcode { get; set; }
        public FailureBehavior FailureBehavior => FailureBehavior.Ignore;

        public void Run()
        {
            if (Statement != null)
            {
                var removeFile = false;

                var exportPath = ExportPath;

                if (string.IsNullOrEmpty(exportPath))
                {
                    exportPath = Path.GetTempPath();
                    removeFile = true;
                }
                var filename = FileName;
                DateTime tempDate = DateTime.Now.Date;
                if (Date != null)
                {
                    tempDate = Date.Value;
                    // The prefix is the four-digit year, a hyphen, the two-digit month and an
                    // underscore; for example, FileName sales with a Date in March becomes
                    // <year>-03_sales before the extension is set.
                    filename = tempDate.ToString("yyyy-MM") + "_" + FileName;
                }

                var reportPath = GetReportFileName(exportPath, filename);

                var exportables = new List<IExportable>();
                List<Property> exportableProperties = new List<Property>();

                DataCollection.CurrentInstance.Client.QueueDbCommand(Statement.Statement,cmd =>
                {
                    // ADO.NET CommandTimeout is in seconds, so this allows very long-running
                    // statements.
                    cmd.CommandTimeout = 90000;
                    // The date is passed as a yyyy-MM-dd string, not a DateTime; the statement may
                    // refer to it as @date or ignore it.
                    cmd.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@date", tempDate.ToString("yyyy-MM-dd")));
                    var sqlSheet = cmd.ExecuteReader();
                    // Columns are read once from the reader. Each becomes a selected Property with
                    // string content type, and the column name is used both as its name and as its
                    // translation code.
                    for (int i = 0; i < sqlSheet.FieldCount; i++)
                    {
                        string columnname = sqlSheet.GetName(i);
                        Property columnproperty = new Property();
                        columnproperty.PropertyName = columnname;
                        columnproperty.PropertyTranslationCode = columnname;
                        columnproperty.IsSelected = true;
                        columnproperty.ContentType = Property.PropertyContentType.String;
                        exportableProperties.Add(columnproperty);
                    }

                    // Each row becomes an ExportableList whose SourceList maps column name to
                    // value, with DBNull turned into null. A result with two columns of the same
                    // name makes Dictionary.Add throw.
                    while (sqlSheet.Read())
                    {
                        ExportableList<Object> objects = new ExportableList<object>();
                        objects.SourceList = new Dictionary<string, object>();
                        for (int i = 0; i < sqlSheet.FieldCount; i++)
                        {
                            string columnname = sqlSheet.GetName(i);
                            Object columnValue = sqlSheet.GetValue(i);
                            if (columnValue is DBNull)
                            {
                                columnValue = null;
                            }
                            objects.SourceList.Add(columnname, columnValue);
                        }
                        exportables.Add(objects);
                    }
                });

                if (ExportAsExcel)
                {
                    var controller = new ExportExcelController(DataCollection.CurrentInstance, reportPath,
                        exportableProperties, exportables);
                    controller.TimeFormat = null;
                    if (FirstLineIsHeader) controller.WriteHeadline();
                    controller.StartExport(true);
                    controller.Save();
                }    
                else
                {
                    var csvConfiguration = GetCsvConfiguration();
                    // Replaces the default ShouldQuote from GetCsvConfiguration, so every field is
                    // quoted.
                    csvConfiguration.ShouldQuote = (field, context) => true;

                    var controller = new ExportCSVController(DataCollection.CurrentInstance, reportPath, exportableProperties, exportables, csvConfiguration, false)
                    {
                        TimeFormat = null,
                        FirstLineIsHeader = FirstLineIsHeader
                    };
                    controller.Export();
                }

                // The upload runs only when user, password and FTP path are all non-empty; STOR
                // makes WebClient send the file over FTP under its local name.
                if (!string.IsNullOrEmpty(FtpUser) && !string.IsNullOrEmpty(FtpPassword) && !string.IsNullOrEmpty(FtpPath))
                {
                    var fileName = Path.GetFileName(reportPath);
                    var client = new WebClient()
                    {
                        Credentials = new NetworkCredential(FtpUser, FtpPassword)
                    };
                    var destinationPath = UrlController.CombinePaths(FtpPath, fileName);
                    client.UploadFile(destinationPath, "STOR", reportPath);
                }

                if (removeFile) File.Delete(reportPath);
            }
        }

        private CsvHelper.Configuration.CsvConfiguration GetCsvConfiguration()
        {
            // The two-character text backslash-t is turned into a real tab; the default
            // ShouldQuote set here is later replaced by Run.
            var result = new CsvHelper.Configuration.CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture);

            if (CsvDelimiter == "\\t")
            {
                result.Delimiter = '\t'.ToString();
            }
            else
            {
                result.Delimiter = CsvDelimiter;
            }

            result.ShouldQuote = CsvHelper.Configuration.ConfigurationFunctions.ShouldQuote;

            return result;
        }

        private string GetReportFileName(string exportPath, string fileName)
        {
            var reportFileName = ExportableController.ReplaceSpecialProperties(fileName, 0);

            // ChangeExtension replaces any extension already in the configured name.
            if (ExportAsExcel) reportFileName = Path.ChangeExtension(reportFileName, "xlsx");
            else reportFileName = Path.ChangeExtension(reportFileName, "csv");
            var reportPath = Path.Combine(exportPath, reportFileName);

            // If the file already exists: increase the filename
            var extension = Path.GetExtension(reportPath);
            var fileCounter = 2;

            while (File.Exists(reportPath))
            {
                // Replaces an existing (n) counter, or adds one, just before the extension, so
                // report.csv becomes report(2).csv, then report(3).csv, until the name is free.
                reportPath = Regex.Replace(reportPath, @"(\(\d+\))?\" + extension + "$",
                    $"({fileCounter}){extension}");
                fileCounter++;
            }

            return reportPath;
        }

        /// <summary>
        /// Returns the same translated message whatever the statement or settings are.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        #endregion
    }
}
