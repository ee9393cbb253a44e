/*
 * Fills an RTF template with an exportable item's data and converts the result to PDF, using
 * TempFileController for scratch files and deleting each intermediate RTF once converted.
 * GeneratePdf may run this once per page, based on a report's rendered columns, and merges the
 * page PDFs into the requested path. ExportPdfFile does a single pass and returns the PDF path.
 * Both read configuration, translations and exportable properties from
 * DataCollection.CurrentInstance.
 */
using IxriNo.DataWarehouse.Controller.Export.RTF;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace IxriNo.DataWarehouse.Controller.Export
{
    public static class ExportPdfPrintController
    {
        /// <summary>
        /// Any exception thrown during export or merging is logged and reported as a false return
        /// instead of propagating.
        /// </summary>
        public static bool GeneratePdf(string filePath, Template template, IExportable exportable,bool showBackground = true)
        {
            bool success = true;
            try
            {

                int pageCount = 1;
                // Only a report template whose RTF text contains "Items" gets one page per
                // rendered column, so three columns give three passes; every other case gives one
                // page.
                if (template != null && template.OwnerType != null && template.OwnerType == OwnerType.Report)
                {
                    template.RtfFile.LoadFile();
                    // The template bytes are decoded with the system default encoding only to
                    // search for the marker text.
                    if (Encoding.Default.GetString(template.RtfFile.File).Contains("Items"))
                    {
                        // The cast requires the exportable to be a Report; any other type throws
                        // here and the method returns false.
                        pageCount = ((Report)(exportable)).RenderedData.Columns.Count;
                    }


                }
                List<string> pdfFileList = new List<string>();
                for (int i = 0; i < pageCount; i++)
                {
                    string rtfOutputFile = TempFileController.GetTempFileName();
                    IxriNoRtfPlaceholderExporter rtfExporter =
                        new IxriNoRtfPlaceholderExporter(DataCollection.CurrentInstance.Configuration,
                            template, new List<IExportable>() { exportable }, template.TemplateColumns,
                            rtfOutputFile);
                    rtfExporter.AllExportableProperties =
                        DataCollection.CurrentInstance.ExportableProperties.ToList();

                    // The loop index is the first data row for this page, so pass 0 starts at row
                    // 0, pass 1 at row 1, and so on.
                    rtfExporter.EmploymentDataRowFirstIndex = i;
                    rtfExporter.Export();

                    string pdfOutputFile = TempFileController.GetTempFileName();
                    // PDF paths are collected in loop order, which is the page order the merge
                    // uses.
                    pdfFileList.Add(pdfOutputFile);

                    RtfToPdfExporter pdfExpoter = new RtfToPdfExporter(rtfOutputFile, pdfOutputFile);
                    pdfExpoter.ErrorMessageInvalidRtfFile = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessagePdfExportInvalidRtfFile");
                    pdfExpoter.ErrorMessageInvalidOutputFile = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessagePdfExportInvalidOutputFile");
                    pdfExpoter.ErrorMessageExportFailed = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessagePdfExportFailed");
                    // Backgrounds apply only when requested and the primary image exists; the
                    // secondary image is copied alongside, even when empty.
                    if (showBackground)
                    {
                        if (template.BackgroundImage != null)
                        {
                            pdfExpoter.BackgroundImage = template.BackgroundImage;
                            pdfExpoter.BackgroundImageSecondary = template.BackgroundImageSecondary;

                        }
                    }


                    pdfExpoter.Export();

                    // If an earlier step throws, the jump to the catch block skips this cleanup
                    // for the current page.
                    if (File.Exists(rtfOutputFile))
                    {
                        File.Delete(rtfOutputFile);
                    }
                }
                // merge the list of pdf files into single pdf to use as attachment
                RtfToPdfExporter.MergePDFFileListToPDFFile(pdfFileList, filePath);
            }
            catch (Exception ex)
            {
                ex.Log();
                success = false;
            }
            return success;
        }
        /// <summary>
        /// Unlike GeneratePdf, this method has no exception handling, so export failures reach the
        /// caller.
        /// </summary>
        public static string ExportPdfFile(string fileName, IExportable exportable, Template attachmentTemplate)
        {
            // The shared static translation collection is set before export so properties resolve
            // their texts in the configured language.
            Property.CurrentTranslationCollection = DataCollection.CurrentInstance.Configuration.TranslationCollection;
            string outputFile = TempFileController.GetTempFileName();
            IxriNoRtfPlaceholderExporter rtfExporter = new IxriNoRtfPlaceholderExporter(DataCollection.CurrentInstance.Configuration, attachmentTemplate, new List<IExportable>() { exportable }, attachmentTemplate.TemplateColumns, outputFile);
            rtfExporter.AllExportableProperties = DataCollection.CurrentInstance.ExportableProperties.ToList();
            rtfExporter.Export();

            string pdfExport = TempFileController.GetTempFileName(fileName);

            RtfToPdfExporter exporter = new RtfToPdfExporter(outputFile, pdfExport);
            exporter.ErrorMessageInvalidRtfFile = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessagePdfExportInvalidRtfFile");
            exporter.ErrorMessageInvalidOutputFile = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessagePdfExportInvalidOutputFile");
            exporter.ErrorMessageExportFailed = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessagePdfExportFailed");
            // Both branches export; the only difference is whether background images are assigned
            // first.
            if (attachmentTemplate.BackgroundImage != null)
            {
                exporter.BackgroundImage = attachmentTemplate.BackgroundImage;
                exporter.BackgroundImageSecondary = attachmentTemplate.BackgroundImageSecondary;
                exporter.Export();
            }
            else {
                exporter.Export();
            }


            if (File.Exists(outputFile))
            {
                File.Delete(outputFile);
            }

            // The PDF stays on disk; only the intermediate RTF is removed, so the caller owns the
            // returned file.
            return pdfExport;
        }







    }
}
