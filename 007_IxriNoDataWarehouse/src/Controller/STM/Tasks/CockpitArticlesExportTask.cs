/*
 * Exports every cockpit article produced by CockpitArticleController.GenerateData to a CSV or
 * Excel file, then uploads that file over FTP if FTP settings are given. Run picks the target
 * folder and gets a file name from GetReportFileName that does not clash with an existing file. It
 * then collects the article rows and the exportable properties for the CockpitArticle owner type,
 * and hands both to the Excel or CSV export controller. GetCsvConfiguration supplies the delimiter
 * settings for the CSV branch. When no export folder is configured, the file is written to the
 * system temp folder and deleted after the upload step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    public class CockpitArticlesExportTask : ITask
    {
        #region Properties

        /// <summary>
        /// When true, the report is written as .xlsx through ExportExcelController; otherwise it is
        /// written as .csv through ExportCSVController, and GetReportFileName picks the extension
        /// from this same flag.
        /// </summary>
        [BooleanProperty("FormExportAsExcel", false, ToolTip = "ToolTipExportAsExcel")]
        public bool ExportAsExcel { get; set; }

        [BooleanProperty("FormFirstLineIsHeader", false)]
        public bool FirstLineIsHeader { get; set; }

        /// <summary>
        /// GetCsvConfiguration turns the two-character text backslash-t into a real tab; any other
        /// value is used as the delimiter unchanged.
        /// </summary>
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

        #endregion

        #region ITask

        public string Hashcode { get; set; }
        public FailureBehavior FailureBehavior => FailureBehavior.Ignore;

        public void Run()
        {
            // Set only when falling back to the temp folder, so files written to a configured
            // ExportPath are kept after the run.
            var removeFile = false;

            var exportPath = ExportPath;

            if (string.IsNullOrEmpty(exportPath))
            {
                exportPath = Path.GetTempPath();
                removeFile = true;
            }

            var reportPath = GetReportFileName(exportPath, FileName);

            var exportables = new List<IExportable>();
            // GenerateData returns groups, and SelectMany flattens their CockpitArticles into one
            // list, giving one export row per article across all groups.
            exportables.AddRange(CockpitArticleController.GenerateData(DataCollection.CurrentInstance, null)
                .SelectMany(c => c.CockpitArticles));
            var exportableProperties = ExportableController.GetExportablePropertiesForOwnerType(
                DataCollection.CurrentInstance.Configuration, Models.Enum.OwnerType.CockpitArticle,
                DataCollection.CurrentInstance.ExportableProperties);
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
                // Replaces the ShouldQuote set in GetCsvConfiguration, so every field in the CSV
                // output is quoted whatever its content.
                csvConfiguration.ShouldQuote = (field, context) => true;

                var controller = new ExportCSVController(DataCollection.CurrentInstance, reportPath, exportableProperties, exportables, csvConfiguration, false)
                {
                    TimeFormat = null,
                    FirstLineIsHeader = FirstLineIsHeader
                };
                controller.Export();
            }

            // The upload runs only when user, password and FTP path are all non-empty. The remote
            // name is the local file name, including any (n) counter added by GetReportFileName.
            if (!string.IsNullOrEmpty(FtpUser) && !string.IsNullOrEmpty(FtpPassword) && !string.IsNullOrEmpty(FtpPath))
            {
                var fileName = Path.GetFileName(reportPath);
                var client = new WebClient()
                {
                    Credentials = new NetworkCredential(FtpUser, FtpPassword)
                };
                var destinationPath = UrlController.CombinePaths(FtpPath, fileName);
                // The STOR method makes WebClient do an FTP upload of the local file to the
                // combined remote path.
                client.UploadFile(destinationPath, "STOR", reportPath);
            }

            if (removeFile) File.Delete(reportPath);
        }

        /// <summary>
        /// Returns the same translated message for every configuration, without checking any
        /// property.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
        
        #endregion
        
        #region Private methods

        /// <summary>
        /// Builds the CsvHelper configuration for the current culture. ShouldQuote is set to
        /// CsvHelper's default function here, but Run replaces it afterwards.
        /// </summary>
        private CsvHelper.Configuration.CsvConfiguration GetCsvConfiguration()
        {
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

            // ChangeExtension replaces any extension the configured name already has, so
            // report.txt becomes report.csv or report.xlsx.
            if (ExportAsExcel) reportFileName = Path.ChangeExtension(reportFileName, "xlsx");
            else reportFileName = Path.ChangeExtension(reportFileName, "csv");
            var reportPath = Path.Combine(exportPath, reportFileName);

            // If the file already exists: increase the filename
            var extension = Path.GetExtension(reportPath);
            var fileCounter = 2;

            while (File.Exists(reportPath))
            {
                // The pattern matches an optional (n) group just before the extension at the end
                // of the path, so each pass replaces the previous counter instead of adding
                // another. For example, report.csv becomes report(2).csv, then report(3).csv,
                // until the name is free.
                reportPath = Regex.Replace(reportPath, @"(\(\d+\))?\" + extension + "$",
                    $"({fileCounter}){extension}");
                fileCounter++;
            }

            return reportPath;
        }

        #endregion
    }
}
