/*
 * Runs a stored report's query, builds a DataTable from the result, and emails the result file to
 * each configured recipient. When the data fits, a bar graph and a pie graph are rendered. The
 * table becomes either an Excel workbook or a PDF; the PDF is made by filling an RTF template and
 * converting it. Run stores the rendered table on the Report. PDFExport stores the graph images on
 * the Report before the template exporter, which gets the report as its only exportable, reads it.
 */
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using IxriNo.DataWarehouse.Controller.Export.Excel;
using IxriNo.DataWarehouse.Controller.Export.RTF;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using MimeKit;
using RtfExport = IxriNo.DataWarehouse.Controller.Export.RTF.RtfToPdfExporter;
using Image = System.Drawing.Image;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class ReportingTask : ITask
    {
        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        [ReportHashcodeProperty("FormReport")]
        public string ReportHashcode { get; set; }

        [TemplateHashcodeProperty("FormTemplate", OwnerTypeValue = 23, ToolTip = "ReportingTaskFormTemplateToolTip")]
        public string TemplateHashcode { get; set; }

        [BooleanProperty("FormExportAsExcel", false, ToolTip = "ReportingTaskFormExportAsExcelToolTip")]
        public bool ExportAsExcel { get; set; }

        [BooleanProperty("FormFirstLineIsHeader", false, ToolTip = "ReportingTaskFormFirstLineIsHeader")]
        public bool FirstLineIsHeader { get; set; }

        [StringArrayProperty("FormRecipients", ';', ToolTip = "FormRecipientToolTip")]
        public string[] ReceiverEmail { get; set; }

        /// <summary>
        /// The report is always required, but the template is only required for the PDF path. With
        /// ExportAsExcel set, a missing template is ignored.
        /// </summary>
        public void Run()
        {
            //Check
            Report currentReport = DataCollection.CurrentInstance.GetReport(ReportHashcode);
            Template currentTemplate = DataCollection.CurrentInstance.GetTemplate(TemplateHashcode);
            if (currentReport == null)
            {
                throw new Exception("Report not found");
            }

            if (!ExportAsExcel && currentTemplate == null)
            {
                throw new Exception("Template not found");
            }

            //execute
            List<ReportDataRow> rows = null;
            rows = ReportController.GetDataFromQuery(DataCollection.CurrentInstance.Client, currentReport.GetPreparedQuery());
            DataTable targetTable = ReportController.CreateDataTableFromData(DataCollection.CurrentInstance.Configuration, null, rows, currentReport, null);
            // Sets the static translation collection used by Property before either exporter runs.
            Property.CurrentTranslationCollection = DataCollection.CurrentInstance.Configuration.TranslationCollection;

            currentReport.RenderedData = targetTable;

            //Build Graph
            Image barGraphImage = null;
            Image pieGraphImage = null;

            // Graphs are built only for a numeric data field, 1 to 49 rows and fewer than 50
            // columns, when raw data is not shown. For example, a 50-row result produces no
            // graphs. Both images are 1920 by 1080.
            if (targetTable != null && currentReport.DataField.IsNumeric && targetTable.Rows.Count > 0 && targetTable.Rows.Count < 50 && targetTable.Columns.Count < 50 && !currentReport.ReportQuery.ShowRawData)
            {
                barGraphImage = ReportGraphController.CreateBarGraphImageFromDataTable(targetTable, 1920, 1080, currentReport.Name, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(currentReport.XAxisField.TranslationCode), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(currentReport.DataField.TranslationCode));
                pieGraphImage = ReportGraphController.CreatePieGraphImageFromDataTable(targetTable, 1920, 1080, currentReport.Name);
            }

            // Both export paths write to this one temporary path, which is later attached under
            // the name the export returns.
            string resultTmpFilePath = TempFileController.GetTempFileName();
            string resultAttachmentName;
            if (ExportAsExcel)
            {
                resultAttachmentName = ExcelExport(currentReport, barGraphImage, pieGraphImage, resultTmpFilePath);
            }
            else
            {
                resultAttachmentName = PDFExport(currentReport, currentTemplate, barGraphImage, pieGraphImage, resultTmpFilePath);
            }
            TempFileController.TempFiles.Add(resultAttachmentName);


            //Export
            var client = STMController.GetStmMimeSmtpClient();

            //EMail prepare
            string subject = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskFinishedTitle"), currentReport.Name);

            var sb = new System.Text.StringBuilder();
            sb.AppendLine(string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskFinished")));
            sb.AppendLine(string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskReportFileAttached"), currentReport.Name));
            sb.AppendLine(" ");
            sb.AppendLine(string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskFooter")));
            string mailMessage = sb.ToString();

            //Build Message

            foreach (string currentRecipient in ReceiverEmail)
            {
                // Empty entries are skipped, which covers blanks left by the ';' split. Each
                // recipient gets a separate mail with a new MimePart that opens its own read
                // stream on the result file.
                if (!string.IsNullOrEmpty(currentRecipient))
                {
                    MimePart attachment;
                    if (ExportAsExcel)
                    {

                        attachment = new MimePart("text", "csv")
                        {
                            Content = new MimeContent(File.OpenRead(resultTmpFilePath), ContentEncoding.Default),
                            ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                            ContentTransferEncoding = ContentEncoding.Base64,
                            FileName = resultAttachmentName,
                        };
                    }
                    else
                    {

                        attachment = new MimePart("application", "pdf")
                        {
                            Content = new MimeContent(File.OpenRead(resultTmpFilePath), ContentEncoding.Default),
                            ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                            ContentTransferEncoding = ContentEncoding.Base64,
                            FileName = resultAttachmentName,
                        };
                    }

                    //Send to recipient

                    STMController.SendMimeMailWithAttachment(new MailboxAddress[] { new MailboxAddress(string.Empty, currentRecipient) }, null, null, new MimePart[] { attachment }, mailMessage, subject, String.Empty, false);
                }
            }
            client.Disconnect(true);
            client.Dispose();
        }

        /// <summary>
        /// Writes any graph images into the first row and then moves to the next row, so the
        /// optional headline and the data start below them. StartExport must precede Save.
        /// </summary>
        private string ExcelExport(Report currentReport, Image barGraphImage, Image pieGraphImage, string targetFilePath)
        {
            // The report's "Table" property is cast to exportable lists of strings, and each entry
            // becomes one exported row source.
            var exportableList = (currentReport.GetProperty("Table") as List<ExportableList<string>>).Cast<IExportable>().ToList();
            List<Property> exportableProperties = currentReport.GetExportableProperties();
            var exporter = new ExportExcelController(DataCollection.CurrentInstance, targetFilePath, exportableProperties, exportableList);

            if (barGraphImage != null || pieGraphImage != null)
            {
                if (barGraphImage != null)
                {
                    exporter.WriteImageValue(barGraphImage);
                }

                if (pieGraphImage != null)
                {
                    exporter.WriteImageValue(pieGraphImage);
                }

                exporter.NextRow();
            }

            if (FirstLineIsHeader)
            {
                exporter.WriteHeadline();
            }

            exporter.StartExport();
            exporter.Save();
            // Only the attachment name is returned; the file itself was saved at targetFilePath.
            return $"{currentReport.Name}.xlsx";
        }

        /// <summary>
        /// Each graph is saved as a PNG temp file and loaded back through a WPF BitmapImage into a
        /// storable Image on the report. This is how the template exporter receives the charts.
        /// Charts left null are not set here.
        /// </summary>
        private static string PDFExport(Report currentReport, Template currentTemplate, Image barGraphImage, Image pieGraphImage, string targetFilePath)
        {
            // --------------- File Export ----------------
            // Add pie and bar graph to report
            if (barGraphImage != null)
            {

                string barGraphImagePath = TempFileController.GetTempFileName();
                barGraphImage.Save(barGraphImagePath, ImageFormat.Png);
                currentReport.BarChart = new Models.Storable.Image();
                currentReport.BarChart.LoadFromBitmapImage(new BitmapImage(new Uri(barGraphImagePath)));
            }

            if (pieGraphImage != null)
            {
                string pieGraphImagePath = TempFileController.GetTempFileName();
                pieGraphImage.Save(pieGraphImagePath, ImageFormat.Png);
                currentReport.PieChart = new Models.Storable.Image();
                currentReport.PieChart.LoadFromBitmapImage(new BitmapImage(new Uri(pieGraphImagePath)));
            }

            // Export Rtf
            string rtfFilePath = TempFileController.GetTempFileName();
            IxriNoRtfPlaceholderExporter rtfExporter = new IxriNoRtfPlaceholderExporter(DataCollection.CurrentInstance.Configuration, currentTemplate, new List<IExportable> { currentReport }, DataCollection.CurrentInstance.GetTemplateColumnsForOwner(Models.Enum.OwnerType.Report), rtfFilePath);
            rtfExporter.AllExportableProperties = DataCollection.CurrentInstance.ExportableProperties.ToList();
            rtfExporter.Export();

            //Exporting Pdf
            RtfExport PdfExport = new RtfExport(rtfFilePath, targetFilePath);
            PdfExport.ErrorMessageInvalidRtfFile = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessagePdfExportInvalidRtfFile");
            PdfExport.ErrorMessageInvalidOutputFile = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessagePdfExportInvalidOutputFile");
            PdfExport.ErrorMessageExportFailed = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessagePdfExportFailed");

            // Add Background images
            if (currentTemplate.BackgroundImage != null)
            {
                PdfExport.BackgroundImage = currentTemplate.BackgroundImage;
                PdfExport.BackgroundImageSecondary = currentTemplate.BackgroundImageSecondary;
                PdfExport.Export();
            }
            else
            {
                PdfExport.Export();
            }

            // Delete tmp files
            if (File.Exists(rtfFilePath))
            {
                File.Delete(rtfFilePath);
            }

            return $"{currentReport.Name}.pdf";
        }

        /// <summary>
        /// Returns a fixed translated message without running the report query.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
