/*
 * Reacts to changes of template language, template, print override and force-print settings in the
 * PDF print control, and regenerates the PDF preview. The language handler updates the matching
 * template-language setting, queues the template handler with a null sender, and saves the export
 * settings on a background task. The template handler loads the chosen template's RTF file, stores
 * it in _exportTemplate, shows or hides the description and preview controls, and queues a
 * template preview refresh on the dispatcher. PrintPdfPreview awaits GeneratePdfFile, which writes
 * a new temp PDF and records its name in _previewFileName, and then points the preview window at
 * that file.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Export.PDF;
using IxriNo.DataWarehouse.Controller.Export.RTF;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Resources.UserSettings;
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Security.Cryptography;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for PdfPrintUserControl.xaml
    /// </summary>
    public partial class PdfPrintUserControl : UserControl
    {
        /// <summary>
        /// Handles a change in any of the template language combo boxes.
        /// </summary>
        private void DocumentLanguageComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Each language combo box is stored as the Object of its ProcessSetting, so the sender
            // identifies which template language setting changed. GeneratePdfPreview calls this
            // with a null sender, which changes no setting and only refreshes the template.
            ProcessSetting changedSetting = _preferredTemplateLanguages.FirstOrDefault(t => t.Object == sender);
            // The right-hand side is evaluated only when a setting matched, so the cast and
            // SelectedValue are not touched when no setting has this sender as its Object.
            changedSetting?.LanguageCode = ((ComboBox)sender).SelectedValue.ToString();
            // The template handler is queued on the dispatcher rather than called directly, so it
            // runs after this selection change has finished.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.DocumentTemplateComboBox_SelectionChanged_1(null, null);
            }));
            // Saving runs on the thread pool and is not awaited, so the UI does not wait for the
            // settings file.
            Task.Run(() => TempFileController.SaveExportSettings(PdfPrintSettings));
        }
        private void DocumentTemplateComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Both combo boxes need a selection and the control must not be disposing; otherwise
            // the preview is cleared, but a preview refresh is still queued below.
            if (DocumentLanguageComboBox.SelectedValue != null && DocumentTemplateComboBox.SelectedValue != null && !this._isDisposing)
            {
                try
                {
                    // A null sender marks a call made in code, such as from the language handler,
                    // which also refreshes the exportable properties list.
                    if (sender == null)
                    {
                        this.RefreshExportablePropertiesListBox();
                    }
                    ((Template)DocumentTemplateComboBox.SelectedItem).LoadRtfFile();
                    _exportTemplate = ((Template)DocumentTemplateComboBox.SelectedItem);
                    if (_exportTemplate.OwnerType == OwnerType.Process || _exportTemplate.OwnerType == OwnerType.DeliveryNote || _exportTemplate.OwnerType == OwnerType.Invoice || _exportTemplate.OwnerType == OwnerType.InvoiceOffer)
                    {
                        // Replaces the entry whose key equals the first exportable's process type.
                        // For example, if the first exportable is a Process of type X, the entry
                        // keyed X now holds this template. First() and the Process cast throw for
                        // an empty list or a non-Process item, and the catch below logs that.
                        _previewProcessTemplateList[_previewProcessTemplateList.FirstOrDefault(p => ((Process)_listExportables.First()).ProcessType.Value.Equals(p.Key)).Key] = _exportTemplate;
                    }
                    if (!string.IsNullOrEmpty(_exportTemplate.TemplateDescription))
                    {
                        this.TemplateDescription.Content = _exportTemplate.TemplateDescription;
                        this.TemplateDescription.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.TemplateDescription.Visibility = Visibility.Hidden;
                    }

                    // A template with a print server hides the live preview. An e-invoice template
                    // also turns off forced live preview, reload and the print selector, and
                    // clears the information label.
                    if (((Template)DocumentTemplateComboBox.SelectedItem).PrintServer != null)
                    {
                        SelectedPrintServer = ((Template)DocumentTemplateComboBox.SelectedValue).PrintServer;
                        if (((Template)DocumentTemplateComboBox.SelectedItem).EInvoiceType == null)
                        {
                            PdfPreviewWindow.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            this.CheckBoxForceLivePreview.IsChecked = false;
                            PdfPreviewWindow.Visibility = Visibility.Hidden;
                            ReloadButton.IsEnabled = false;
                            this.LabelPreviewInformation.Content = "";
                            this.PdfPrintSelector.IsEnabled = false;
                        }
                    }
                    else
                    {
                        // Without a print server the live preview and its controls are turned back
                        // on.
                        PdfPreviewWindow.Visibility = Visibility.Visible;
                        this.CheckBoxForceLivePreview.IsChecked = true;
                        ReloadButton.IsEnabled = true;
                        this.PdfPrintSelector.IsEnabled = true;
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and not rethrown, so the preview refresh below is still
                    // queued.
                    ex.Log();
                }

            }
            else
            {
                PdfPreviewWindow.Source = null;
            }

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.GenerateTemplatePreviewPdf();
            }));
        }

        /// <summary>
        /// Changing the print override only queues a fresh template preview.
        /// </summary>
        private void ComboBoxPrintOverride_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.GenerateTemplatePreviewPdf();
            }));
        }

        private void CheckBoxForcePrint_Checked(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.GenerateTemplatePreviewPdf();
            }));
        }

        private void PrintPdfPreview()
        {
            bool isDocumentDirectView = false;
            // The message is fixed now, before the background work, and a stored preview message
            // takes precedence over the generated one.
            string informationMessage = _previewInformationMessage ?? GetDocumentDataInformationString(isDocumentDirectView);

            // Passing false selects the merge path in GeneratePdfFile rather than the direct
            // document copy.
            Task previewGenerationTask = GeneratePdfFile(isDocumentDirectView);

            // The preview source is set only after the PDF generation and the Ghostscript check
            // tasks complete, and it is marshalled back to the dispatcher because WPF controls are
            // touched.
            Task.WhenAll(previewGenerationTask, Task.Run(async () => await PdfGraphicsController.CheckGhostRscriptInstalled())).ContinueWith(t => this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // _previewFileName was set by GeneratePdfFile, which has finished by the time
                    // this continuation runs.
                    string filePath = FileController.GetHttpEncodedPreviewFileName(Path.GetTempPath(), _previewFileName, true);
                    // Once the control is disposing the web view is left alone, but the label is
                    // still updated.
                    if (!_isDisposing)
                    {
                        PdfPreviewWindow.Source = new Uri(filePath);
                    }
                    LabelPreviewInformation.Content = informationMessage;
                    // After a print-override preview of a non-letter Process, the info block
                    // visibilities are reset and every position's export settings are cleared.
                    if (_enablePrintOverride && _listExportables.FirstOrDefault() is Process && ComboBoxPrintOverride.SelectedItem != null)
                    {
                        Process process = _listExportables.First() as Process;
                        if (process.ProcessType != ProcessType.LetterProcess)
                        {

                            Position.ResetInfoBlockVisibilitiesForPrintout(process.Positions);
                            foreach (Position position in process.Positions)
                            {
                                position.PositionExportSettings = null;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
            })));
        }

        private async Task GeneratePdfFile(bool isDocumentDirectView)
        {
            // Checkbox values are read on the calling thread before Task.Run, because WPF controls
            // cannot be accessed from the thread pool.
            bool printBackground = CheckboxPrintBackground.IsChecked.Value;
            bool exportAttachedDocumentsSingleFile = CheckBoxExportAttachedDocumentsSingleFile.IsChecked.Value;

            await Task.Run(() =>
            {
                try
                {
                    string fileName = Guid.NewGuid().ToString();
                    // A new GUID gives each call its own temp file, and the field is overwritten
                    // each time for PrintPdfPreview to read.
                    this._previewFileName = TempFileController.GetTempFileName("IxriNoTemplatePreview" + fileName + ".pdf");
                    
                    // Column count stays 1 unless a report template's RTF text contains "Items";
                    // then the first report's rendered column count is used, so a report with 5
                    // columns gives 5.
                    int columnCount = 1;
                    if (this._exportTemplate != null && this._exportTemplate.OwnerType != null &&
                        this._exportTemplate.OwnerType == OwnerType.Report)
                    {
                        this._exportTemplate.RtfFile.LoadFile();

                        if (Encoding.Default.GetString(this._exportTemplate.RtfFile.File).Contains("Items"))
                        {
                            columnCount = ((Report)this._listExportables[0]).RenderedData.Columns.Count;
                        }
                    }

                    List<string> fileList = new List<string>();
                    // The pending merge list, when the template splits containers, is used once
                    // and then cleared, so later calls fall back to _listExportables.
                    if (_exportTemplate.ContainerExportSplit && _listExportablesToMerge != null)
                    {
                        List<string> hasToBeMergedTogetherFiles = GeneratePdf(isDocumentDirectView, printBackground, exportAttachedDocumentsSingleFile, columnCount, _listExportablesToMerge);
                        fileList.AddRange(hasToBeMergedTogetherFiles);
                        _listExportablesToMerge = null;
                    }
                    else
                    {
                        List<string> tempFilesList = GeneratePdf(isDocumentDirectView, printBackground, exportAttachedDocumentsSingleFile, columnCount, _listExportables);
                        fileList.AddRange(tempFilesList);
                    }

                    // Attachment files are added after the generated PDFs in the list that is
                    // merged below.
                    if (_listExportables.FirstOrDefault() is Process process && exportAttachedDocumentsSingleFile)
                    {
                        fileList.AddRange(ExportableController.ExportAttachmentsForSingleFile(process, ExportAllProcessDocuments, ExportSelectedProcessDocuments, ExportProcessImages, ExportArticleRequiredDocuments, ExportArticleConditionImages));
                    }
                    
                    // In direct view the document itself writes the preview file, and the
                    // generated list is not merged.
                    if (isDocumentDirectView)
                    {
                        (_listExportables.FirstOrDefault() as Document)?.GetTempFile(_previewFileName);
                    }
                    else
                    {
                        RtfToPdfExporter.MergePDFFileListToPDFFile(fileList, _previewFileName);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged inside the task, so the task still completes and
                    // PrintPdfPreview's continuation still runs.
                    ex.Log();
                }
            });
        }
    }
}
