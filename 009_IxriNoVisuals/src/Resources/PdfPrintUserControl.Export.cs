using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Export.RTF;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// The template preview and the export itself: the document is generated with the chosen
    /// template and options, then printed or saved as PDF.
    /// </summary>
    public partial class PdfPrintUserControl : UserControl
    {
        /// <summary>
        /// The printer used for a printout. A printer picked in the print dialog replaces it, so
        /// callers can remember it after the export.
        /// </summary>
        public string PrinterName { get; set; }

        /// <summary>
        /// Where a PDF export is written. When it is empty or a name without a folder, the user
        /// picks the file in the save dialog, which suggests that name.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Shows the chosen template with the current objects again through PrintPdfPreview, as
        /// long as the live preview is on and the control is not closing.
        /// </summary>
        private void GenerateTemplatePreviewPdf()
        {
            if (_isInitialized && !_isDisposing && CheckBoxForceLivePreview.IsChecked == true)
            {
                PrintPdfPreview();
            }
        }

        /// <summary>
        /// Exports the objects: a print server prints on its own printer without a dialog, the
        /// print entry prints on PrinterName (with the print dialog while the options are shown),
        /// and the PDF entry writes the file to FilePath. A process under review whose user asks
        /// to see the errors is not exported; OnValidationError is raised instead.
        /// </summary>
        public void DoExport()
        {
            if (_listExportables == null || _listExportables.Count == 0)
                return;

            if (ValidateProcessExport && _listExportables.First() is Process processToValidate)
            {
                ExportHandlerController.CheckProcessReview(_owner, _dataCollection, processToValidate, out bool showValidationErrors, out _, out _);
                if (showValidationErrors)
                {
                    OnValidationError?.Invoke(this, new RoutedEventArgs());
                    return;
                }
            }

            var isDocumentDirectView = _listExportables.First() is Document;
            if (_exportTemplate == null && !isDocumentDirectView)
                return;

            var file = TempFileController.GetTempFileName() + ".pdf";
            if (isDocumentDirectView)
            {
                ((Document)_listExportables.First()).GetTempFile(file);
            }
            else
            {
                var exportAttachedDocumentsSingleFile = CheckBoxExportAttachedDocumentsSingleFile.IsChecked == true;
                var paths = GeneratePdf(false, CheckboxPrintBackground.IsChecked == true, exportAttachedDocumentsSingleFile, 1, _listExportables);
                // Attachments follow the document in the same file, as in the preview.
                if (_listExportables.First() is Process process && exportAttachedDocumentsSingleFile)
                {
                    paths.AddRange(ExportableController.ExportAttachmentsForSingleFile(process, ExportAllProcessDocuments, ExportSelectedProcessDocuments, ExportProcessImages, ExportArticleRequiredDocuments, ExportArticleConditionImages));
                }
                if (!PrintOutController.FinalMergePdf(_dataCollection, _listExportables, paths, file))
                    return;
                // The e-invoice data is embedded as in the preview (PrintPdfPreview).
                if (_listExportables.First() is Process zugferdProcess && _exportTemplate.CreateZugferd && new Regex(@"ZF.+\.xml").IsMatch(_exportTemplate.Filename))
                    zugferdProcess.CreateZugferd(_dataCollection, file, ref file, _templateColumns, true);
            }

            if (PdfPrintSelector.SelectedItem is PrintServer printServer)
            {
                RtfToPdfExporter.Print(new List<string> { file }, printServer.PrinterName, true);
            }
            else if (PdfPrintSelector.SelectedIndex == 1)
            {
                PrinterName = RtfToPdfExporter.Print(new List<string> { file }, PrinterName, !ShowOptions);
            }
            else
            {
                if (string.IsNullOrEmpty(Path.GetDirectoryName(FilePath)))
                {
                    var dialog = new Microsoft.Win32.SaveFileDialog
                    {
                        DefaultExt = ".pdf",
                        Filter = "PDF (*.pdf)|*.pdf",
                        AddExtension = true,
                        OverwritePrompt = true,
                        FileName = string.IsNullOrEmpty(FilePath) ? _listExportables.First().ExportName?.ReplaceInvalidFileNameChars() : FilePath
                    };
                    if (dialog.ShowDialog() != true)
                        return;
                    FilePath = dialog.FileName;
                }
                File.Copy(file, FilePath, true);
            }

            _saved = true;
            // An export counts for its processes as RemotePrintingController's print does.
            foreach (var exportedProcess in _listExportables.OfType<Process>())
            {
                exportedProcess.IsExported = true;
                exportedProcess.SetIsExported();
            }
            if (CloseHandlerAfterExport)
            {
                CloseHandler?.Invoke(this, new RoutedEventArgs());
            }
        }
    }
}
