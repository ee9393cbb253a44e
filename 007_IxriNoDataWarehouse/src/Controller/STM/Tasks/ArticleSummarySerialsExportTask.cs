/*
 * Exports the serials of one article summary to Excel in two passes. The first pass writes every
 * serial that is not yet flagged as an exported addition. The second writes delivered serials that
 * are not yet flagged as an exported exit. Each list goes through HandleSerials, which names the
 * workbook with GetReportFileName, writes a single SerialNumber column, uploads it by FTP when all
 * three FTP settings are filled, and deletes it when it was written to the temp folder. Flags are
 * set only after both exports return, so an exception in either export leaves every serial of this
 * run unflagged.
 */
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Export.Excel;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// Export article serials additions and releases to Excel
    /// </summary>
    public class ArticleSummarySerialsExportTask : ITask
    {
        /// <summary>
        /// Hashcode of article to be exported
        /// </summary>
        [ArticleSummaryProperty("FormArticle", new string[] { "SELLING" }, Mandatory = true)]
        public string ArticleSummaryHashcode { get; set; }

        /// <summary>
        /// Write the headings as first line of the export
        /// </summary>
        [BooleanProperty("FormFirstLineIsHeader", false)]
        public bool FirstLineIsHeader { get; set; }

        /// <summary>
        /// Export path
        /// </summary>
        [PathProperty("FormFilePath")]
        public string ExportPath { get; set; }

        /// <summary>
        /// Ftp user
        /// </summary>
        [StringProperty("FormFtpUser", null)]
        public string FtpUser { get; set; }

        /// <summary>
        /// Ftp password
        /// </summary>
        [PasswordProperty("FormFtpPassword")]
        public string FtpPassword { get; set; }

        /// <summary>
        /// Ftp path
        /// </summary>
        [StringProperty("FormFtpPath", null)]
        public string FtpPath { get; set; }

        /// <summary>
        /// GUID to identify the class.
        /// </summary>
        public string Hashcode { get; set; }

        /// <summary>
        /// Failure behavior defines what happens when a task failes
        /// </summary>
        public FailureBehavior FailureBehavior => FailureBehavior.Ignore;

        /// <summary>
        /// Run the task
        /// </summary>
        public void Run()
        {
            // create temp file if export path is not set
            bool isTemporaryFile = false;
            // Without a configured export path the system temp folder is used, and the flag makes
            // HandleSerials delete each workbook once it has been saved and uploaded.
            string exportPath = ExportPath;
            if (string.IsNullOrEmpty(exportPath))
            {
                exportPath = Path.GetTempPath();
                isTemporaryFile = true;
            }

            // The null check makes the whole run do nothing when no summary is returned for the
            // configured hashcode.
            var articleSummary = DataCollection.CurrentInstance.ArticleSummaries[ArticleSummaryHashcode];
            if (articleSummary != null)
            {
                //New serials
                string fullPath = GetReportFileName(exportPath, string.Format("{0}_{1}", articleSummary.Name, DataCollection.CurrentInstance.GetTranslation("AddedSerials")));
                var serials = articleSummary.Serials.ToList();
                // Every serial counts as an addition, delivered or not, so only the
                // AddedSerialExported flag decides whether it is written again.
                var addedFlags = FlagsController.GetFlags(serials, Models.Enum.FlagType.AddedSerialExported);
                serials = serials.Where(s => !addedFlags.IsSet(s)).ToList();
                HandleSerials(fullPath, serials, isTemporaryFile);

                //Exited serials
                fullPath = GetReportFileName(exportPath, string.Format("{0}_{1}", articleSummary.Name, DataCollection.CurrentInstance.GetTranslation("ExitedSerials")));
                // Only delivered serials count as exits, and they are filtered by a separate flag
                // type, so one serial can appear once in each workbook.
                var exitedSerials = articleSummary.Serials.Where(s => s.IsDelivered).ToList();
                var exitedFlags = FlagsController.GetFlags(exitedSerials, Models.Enum.FlagType.ExitedSerialExported);
                exitedSerials = exitedSerials.Where(s => !exitedFlags.IsSet(s)).ToList();
                // Neither this call nor HandleSerials checks for an empty list, so a workbook is
                // produced on every run.
                HandleSerials(fullPath, exitedSerials, isTemporaryFile);

                //Set flags
                foreach (Serial s in serials)
                {
                    // The serial number is stored as the flag's value.
                    FlagsController.SetFlag(s, Models.Enum.FlagType.AddedSerialExported, s.SerialNumber);
                }

                foreach (Serial s in exitedSerials)
                {
                    FlagsController.SetFlag(s, Models.Enum.FlagType.ExitedSerialExported, s.SerialNumber);
                }
            }
        }

        /// <summary>
        /// Always called with isTemporaryFile passed explicitly from Run, so the default of true is
        /// not used there.
        /// </summary>
        private void HandleSerials(string fullPath, List<Serial> serials, bool isTemporaryFile = true)
        {
            //Make a list with SerialNumber-column
            List<Property> properties = ExportableController.GetExportablePropertiesForOwnerType(DataCollection.CurrentInstance.Configuration, Models.Enum.OwnerType.Serial, DataCollection.CurrentInstance.ExportableProperties).Where(p => p.PropertyName == "SerialNumber").ToList();

            //Add data
            List<IExportable> exportables = new List<IExportable>();
            exportables.AddRange(serials);

            //create an export instance
            ExportExcelController exportController = new ExportExcelController(DataCollection.CurrentInstance, fullPath, properties, exportables);
            // The export runs without a time format.
            exportController.TimeFormat = null;

            // The headline is written before StartExport so that it ends up above the data rows.
            if (FirstLineIsHeader)
                exportController.WriteHeadline();

            exportController.StartExport();
            exportController.Save();

            // The upload needs all three FTP settings; if any one is empty the workbook only stays
            // at the export path.
            if (!string.IsNullOrEmpty(FtpUser) && !string.IsNullOrEmpty(FtpPassword) && !string.IsNullOrEmpty(FtpPath))
            {
                // The remote file keeps the local name, including any "(n)" suffix added by
                // GetReportFileName.
                string fileName = Path.GetFileName(fullPath);
                string url = UrlController.CombinePaths(FtpPath, fileName);

                WebClient client = new WebClient();
                client.Credentials = new NetworkCredential(FtpUser, FtpPassword);
                // "STOR" is the FTP upload command. An exception here leaves Run before the temp
                // file is deleted and before any flag is set.
                client.UploadFile(url, "STOR", fullPath);
            }

            if (isTemporaryFile)
            {
                File.Delete(fullPath);
            }
        }

        /// <summary>
        /// Builds a unique .xlsx path in exportPath by forcing the extension and numbering the name
        /// until no file with that name exists.
        /// </summary>
        private string GetReportFileName(string exportPath, string fileName)
        {
            //Get validate path with filename
            string replacedFileName = ExportableController.ReplaceSpecialProperties(fileName, default);
            replacedFileName = Path.ChangeExtension(replacedFileName, "xlsx");
            string fullPath = Path.Combine(exportPath, replacedFileName);
            // The extension includes its leading dot, so the pattern below ends in an escaped
            // ".xlsx" anchored at the end of the path.
            string extension = Path.GetExtension(fullPath);
            int counter = 2;
            while (File.Exists(fullPath))
            {
                // If "A.xlsx" exists it becomes "A(2).xlsx"; if that also exists, the optional
                // "(\d+)" group matches "(2)" and the result is "A(3).xlsx".
                fullPath = Regex.Replace(fullPath, @"(\(\d+\))?\" + extension + "$", string.Format("({0}){1}", counter, extension));
                counter++;
            }
            return fullPath;
        }

        /// <summary>
        /// Validate the task
        /// </summary>
        /// <returns>Empty on success or error message</returns>
        public string Validate()
        {
            // Returns the translated validation message from the configuration, not an empty
            // string.
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
