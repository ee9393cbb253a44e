/*
 * Builds the PDF live preview for the print control and carries out what the chosen template asks
 * for afterwards. On the UI thread, GeneratePdfPreview settles which template to use, prepares
 * template columns, packing lists and print-override options, and then starts a background task.
 * That task runs GeneratePdf, which fills an RTF through the placeholder exporter and converts it
 * to a temporary PDF. A continuation then merges or prints, runs the CreateZugferd step, mails,
 * uploads, gives the file a .pdf name and shows it in the WebView2 preview. All steps share the
 * control's fields, so _exportTemplate, _templateColumns and _listExportables must be settled
 * before GeneratePdf runs.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Export.PDF;
using IxriNo.DataWarehouse.Controller.Export.RTF;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using Microsoft.Win32;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Xceed.Wpf.Toolkit;
using Binding = System.Windows.Data.Binding;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using MessageBox = System.Windows.MessageBox;
using ProcessVariation = IxriNo.DataWarehouse.Models.Enum.ProcessVariation;
using UserControl = System.Windows.Controls.UserControl;

namespace IxriNo.Visuals.Resources
{
    public partial class PdfPrintUserControl : UserControl
    {
        /// <summary>
        /// Starts the upload on a separate thread and returns at once, so the caller never waits
        /// for it or sees its result. The continuation in GeneratePdfPreview calls this through the
        /// dispatcher.
        /// </summary>
        private void UploadOutputToSource(IExportable exportable, string filePath)
        {
            var t = new Thread(() =>
            {
                // A background thread does not keep the process alive, so an upload still running
                // at shutdown does not block exit.
                Thread.CurrentThread.IsBackground = true;
                ExportFileController.UploadOutputToSource(_dataCollection, exportable, filePath);
            });
            t.Start();
        }

        #region Helper

        /// <summary>
        /// Runs on the UI thread and reads many controls, so every control value the background
        /// task needs is read here first. When waitForTask is false and ShowOptions is true, the
        /// method returns before generation finishes.
        /// </summary>
        private void GeneratePdfPreview(bool waitForTask = false)
        {
            // Without this guard, a call made during setup or teardown would touch controls and
            // fields that are not ready or are already released.
            if (!_isInitialized || _isDisposing) return;
            // Runs the language selection handler directly with null arguments, so the current
            // language choice is applied before the template is read.
            DocumentLanguageComboBox_SelectionChanged_1(null, null);
            var informationMessage = _controlTranslator.TranslateCode("InformationLivePreview");
            // When the first exportable is a Document, all template preparation is skipped, and
            // GeneratePdf returns no paths for it.
            var isDocumentDirectView = _listExportables.FirstOrDefault() is Document;

                if (!isDocumentDirectView)
                {
                    try
                    {
                        if (_print)
                        {
                            // The question is asked only while _multiPrintAutoChooseTemplate is
                            // still null, so the answer holds for later previews of the same
                            // control. It is asked only when more than one exportable is printed
                            // and the first one is a Process.
                            if (_multiPrintAutoChooseTemplate == null && _listExportables.Count > 1 && _listExportables.FirstOrDefault() is Process) // only show the dialogue if the multi print exportables shares the same template
                            {
                                // Check the user setting instead of the global client setting
                                if (_dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
                                {
                                    _multiPrintAutoChooseTemplate = true;
                                }
                                else
                                {
                                    var caption = _dataCollection.GetTranslation("ButtonTemplates");
                                    var question = _dataCollection.GetTranslation("QuestionMultiPrintAutoChooseTemplate");

                                    // A No answer turns automatic template choice on. Any other
                                    // result, including Yes, turns it off.
                                    if(PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, question, caption, MessageBoxResult.None) == MessageBoxResult.No)
                                    {
                                        _multiPrintAutoChooseTemplate = true;
                                    }
                                    else
                                    {
                                        _multiPrintAutoChooseTemplate = false;
                                    }
                                }
                            }
                        }

                        

                        // With automatic choice, the template comes from the first process rather
                        // than from DocumentTemplateComboBox.
                        if (_multiPrintAutoChooseTemplate == true)
                        {
                            var printMultiExportable = _listExportables.FirstOrDefault();
                            if (printMultiExportable is Process proc)
                            {
                                var processTemplates = ClientController.GetTemplatesByClient(proc.Client, true);

                                // When the process lists its own templates, the client's templates
                                // are narrowed to those whose Hashcode appears among the process's
                                // TemplateHashcode values. With an empty list, every template of
                                // the client stays a candidate.
                                if (proc.ProcessTemplates.Count > 0)
                                {
                                    processTemplates = processTemplates.Where(t => proc.ProcessTemplates.Select(pt => pt.TemplateHashcode).Contains(t.Hashcode)).ToList();
                                }
                                var templateList = new List<Template>();
                                // Fills templateList with the Process-owner templates that fit the
                                // first exportable, and the first match is taken. If none match,
                                // _exportTemplate stays null and the combo box selection is used
                                // further down.
                                GetTemplatesForOwnerType(processTemplates, _listExportables[0], OwnerType.Process, ref templateList);
                                _exportTemplate = templateList.FirstOrDefault();
                                if (_exportTemplate != null)
                                {
                                    foreach (var c in _exportTemplate.TemplateColumns)
                                    {
                                        // Resolves a column's property by its hashcode when only
                                        // the hashcode is set. If no ExportableProperty has that
                                        // hashcode, the property stays null.
                                        if (c.ExportableProperty == null && c.ExportablePropertyHashcode != null)
                                        {
                                            c.ExportableProperty = _dataCollection.ExportableProperties.Where(ep => ep.Hashcode == c.ExportablePropertyHashcode).FirstOrDefault();
                                        }
                                        if (proc != null)
                                        {
                                            // Column selections are reset only when the columns
                                            // were last used for a different process. Each column
                                            // is then stamped with this process's hashcode, so
                                            // choices made on later previews of the same process
                                            // are kept.
                                            if (c.LastExportableHashcode != proc.Hashcode)
                                            {
                                                c.IsSelected = false;
                                                // This test comes down to "not selectable, or
                                                // selected by default". A selectable column with
                                                // IsSelectedByDefault false ends up unselected, and
                                                // every other column ends up selected.
                                                if (!c.IsSelectable || (c.IsSelectable && c.IsSelectedByDefault))
                                                {
                                                    c.IsSelected = true;
                                                }
                                                c.LastExportableHashcode = proc.Hashcode;
                                            }
                                        }
                                    }
                                    RefreshExportablePropertiesListBox(_exportTemplate);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while choosing the template is only logged. The code then
                        // falls back to the combo box selection below.
                        ex.Log();
                    }

                    if (_exportTemplate == null)
                    {
                        _exportTemplate = (Template)DocumentTemplateComboBox.SelectedItem;
                    }

                    // With no template there is nothing to render. The method returns before the
                    // splash screen is shown or the preview is cleared.
                    if (_exportTemplate == null) return;

                    if (_exportTemplate.OwnerType == OwnerType.ComparisonArticleCount)
                    {
                        // Comparison article counts use the owner's standard columns, each given a
                        // fixed width of 100 instead of a width from the template.
                        _templateColumns = _dataCollection.GetTemplateColumnsForOwner(OwnerType.ComparisonArticleCount);

                        foreach (var tc in _templateColumns)
                        {
                            tc.ColumnWidth = 100;
                        }
                    }

                    if (_exportTemplate.OwnerType == OwnerType.Process)
                    {
                        _exportTemplate.AutoPageBreak = CheckboxAutoPageBreak.IsChecked.Value;
                    }

                    #region PackingLists

                    // Packing-list exportables are rewritten here, before generation. The
                    // container split has to come before sorting so that the sort works on the
                    // per-container lists.
                    if (_exportTemplate.OwnerType == OwnerType.PackList)
                    {
                        // This method splits each packing list into multiple packing lists, one for each container.
                        // This gives the HTML exporter enough information to group the packing list positions by container.
                        if (_exportTemplate.ContainerExportSplit)
                        {
                            DoContainerExportSplit();
                        }

                        // Replaces _listExportables, and _listExportablesToMerge if set, with
                        // sorted lists, using the cumulate, sorting and page-break choices from
                        // the UI.
                        SortPackListExport(CheckBoxCumulateQuantities.IsChecked, (PackingListSortingType)DocumentSortingComboBox.SelectedItem, CheckboxAutoPageBreak.IsChecked.GetValueOrDefault());
                    }

                    #endregion PackingLists

                    #region Print Override

                    // The print-override options apply only when the first exportable is a Process
                    // and an override type has been chosen.
                    if (_listExportables.FirstOrDefault() is Process && ComboBoxPrintOverride.SelectedItem != null)
                    {
                        var proc = _listExportables.First() as Process;
                        foreach (var pos in proc.Positions)
                        {
                            // Every position gets the current template as its export settings, so
                            // it renders with the template in use.
                            pos.PositionExportSettings = _exportTemplate;
                        }

                        if (proc.ProcessType != ProcessType.LetterProcess)
                        {
                            // The four day-factor and working-day checkboxes are shown only for
                            // rental, installation, manufacturing, absence and charter processes,
                            // and are hidden for the rest.
                            CheckBoxForceDayFactor.Visibility = proc.ProcessType == ProcessType.RentalProcess || proc.ProcessType == ProcessType.InstallationProcess || proc.ProcessType == ProcessType.ManufacturingProcess || proc.ProcessType == ProcessType.AbsenceProcess || proc.ProcessType == ProcessType.CharterProcess ? Visibility.Visible : Visibility.Collapsed;
                            CheckBoxForceDayFactorDiscount.Visibility = proc.ProcessType == ProcessType.RentalProcess || proc.ProcessType == ProcessType.InstallationProcess || proc.ProcessType == ProcessType.ManufacturingProcess || proc.ProcessType == ProcessType.AbsenceProcess || proc.ProcessType == ProcessType.CharterProcess ? Visibility.Visible : Visibility.Collapsed;
                            CheckBoxForceWorkingDays.Visibility = proc.ProcessType == ProcessType.RentalProcess || proc.ProcessType == ProcessType.InstallationProcess || proc.ProcessType == ProcessType.ManufacturingProcess || proc.ProcessType == ProcessType.AbsenceProcess || proc.ProcessType == ProcessType.CharterProcess ? Visibility.Visible : Visibility.Collapsed;
                            CheckBoxForceDifferentWorkingDays.Visibility = proc.ProcessType == ProcessType.RentalProcess || proc.ProcessType == ProcessType.InstallationProcess || proc.ProcessType == ProcessType.ManufacturingProcess || proc.ProcessType == ProcessType.AbsenceProcess || proc.ProcessType == ProcessType.CharterProcess ? Visibility.Visible : Visibility.Collapsed;
                            // Passes every force checkbox as a flag, in this fixed order, to set
                            // which info blocks each position shows in the printout.
                            Position.SetInfoBlockVisibilitiesForPrintout(proc.Positions, (PrintOverrideType)ComboBoxPrintOverride.SelectedItem, CheckBoxForceInfo1.IsChecked.Value, CheckBoxForceInfo2.IsChecked.Value, CheckBoxForceInfo3.IsChecked.Value, CheckBoxForceComment.IsChecked.Value, CheckBoxForceComment2.IsChecked.Value, CheckBoxForceManfacturer.IsChecked.Value, CheckBoxForceManufacturerName.IsChecked.Value, CheckBoxForceArticleNumber.IsChecked.Value, CheckBoxForceSerialNumber.IsChecked.Value, CheckBoxForceProjectNumber.IsChecked.Value, CheckBoxForcePerformancePeriod.IsChecked.Value, CheckBoxForceDynamicUnit.IsChecked.Value, CheckBoxForceDiscount.IsChecked.Value, CheckBoxForceDayFactor.IsChecked.Value, CheckBoxForceDayFactorDiscount.IsChecked.Value, CheckBoxForceWorkingDays.IsChecked.Value, CheckBoxForceDifferentWorkingDays.IsChecked.Value, CheckBoxForceContainerChildren.IsChecked.Value);

                            // The e-invoice settings are shown only for invoices, credit notes and
                            // their cancelled forms.
                            GridEInvoiceSettings.Visibility = proc.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CreditNote, ProcessVariation.CancelledInvoice, ProcessVariation.CancelledCreditNote) ? Visibility.Visible : Visibility.Collapsed;
                        }
                        else
                        {
                            // Letter processes skip all position overrides and hide the whole
                            // additional-information override panel.
                            GridAdditionalInformationPrintOverride.Visibility = Visibility.Collapsed;
                        }

                        if (!string.IsNullOrEmpty(proc.Identifier))
                        {
                            informationMessage = string.Format(_controlTranslator.TranslateCode("InformationLivePreviewForProcess"), proc.Identifier);
                        }
                    }
                    #endregion Print Override
                }

                // The message is stored before rendering starts, so it stays set even when no file
                // comes back.
                _previewInformationMessage = informationMessage;
                List<string> generatedPaths = null;

                // Clears the previous PDF from the preview while the new files are made.
                PdfPreviewWindow.Source = new Uri("about:blank");

                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                try 
                {
                    // The checkbox values are read on the UI thread because WPF controls cannot be
                    // read from the background task.
                    var printBackground = CheckboxPrintBackground.IsChecked.Value;
                    var exportAttachedDocumentsSingleFile = CheckBoxExportAttachedDocumentsSingleFile.IsChecked.Value;

                    var task = Task.Run(() =>
                    {
                        // fullCount is 1, so GeneratePdf runs its loop once, with
                        // EmploymentDataRowFirstIndex 0.
                        generatedPaths = GeneratePdf(isDocumentDirectView, printBackground, exportAttachedDocumentsSingleFile, 1, _listExportables);

                    }).ContinueWith(t =>
                    {
                        if (!isDocumentDirectView)
                        {
                            try
                            {
                                var paths = generatedPaths;

                                if (_print)
                                {
                                    if (_listExportables.Count > 1)
                                    {
                                        if (_multiPrintAutoChooseTemplate == true)
                                        {

                                            var outFilePath = TempFileController.GetTempFileName() + ".pdf";
                                            // With automatic template choice, all generated PDFs
                                            // are merged into one new temporary file. If the merge
                                            // reports failure, the list is emptied, so the later
                                            // steps that need paths.Count > 0 do nothing.
                                            if (PrintOutController.FinalMergePdf(_dataCollection, _listExportables, paths, outFilePath))
                                                paths = new List<string>() { outFilePath };
                                            else
                                                paths = new List<string>();
                                        }
                                        else
                                        {
                                            // Without automatic choice, the exportable at each
                                            // index is printed with the generated path at the same
                                            // index. The list is then emptied, so nothing is
                                            // previewed, mailed or uploaded.
                                            for (var i = 0; i < generatedPaths.Count; i++)
                                            {
                                                PrintOutController.Print(_dataCollection, _listExportables[i], new List<string> { paths[i] });
                                            }

                                            paths = new List<string>();
                                        }
                                    }
                                }

                                // These checks are repeated on each step because the control may
                                // have been disposed while the task ran.
                                if (_listExportables[0] is Process && _exportTemplate.CreateZugferd && paths.Count > 0 && _isInitialized && !_isDisposing)
                                {
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        var proc = (Process)_listExportables[0];

                                        // The ZUGFeRD step runs only when the template file name
                                        // contains "ZF", at least one more character and then
                                        // ".xml". On success, the single resulting file takes the
                                        // place of the list; on failure, the original paths are
                                        // kept.
                                        Regex regexZugferd = new Regex(@"ZF.+\.xml");
                                        if (regexZugferd.IsMatch(_exportTemplate.Filename))
                                        {
                                            var outFilePath = TempFileController.GetTempFileName() + ".pdf";

                                            if (proc.CreateZugferd(_dataCollection, paths.FirstOrDefault(), ref outFilePath, _templateColumns, false))
                                            {
                                                paths = new List<string>() { outFilePath };
                                            }
                                        }
                                    });
                                }

                                if (_exportTemplate.WithEMail && _isInitialized && !_isDisposing && paths.Count > 0)
                                {
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        // The mail client opens with the exported files attached,
                                        // addressed to the process's person.
                                        if (_listExportables[0] is Process mailProcess)
                                            SendMailController.SendMapiProcessMail(_dataCollection, mailProcess, paths, null, out _, out _);
                                    });
                                }

                                // Only the first path is uploaded. UploadOutputToSource returns at
                                // once, so the dispatcher call stays short.
                                if (_exportTemplate.UploadOutput && _isInitialized && !_isDisposing && paths.Count > 0)
                                {
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        UploadOutputToSource(_listExportables.FirstOrDefault(), paths.FirstOrDefault());
                                    });
                                }

                                // In a multi-print without automatic choice, every file has
                                // already been printed and paths is empty, so nothing is left to
                                // show.
                                if (_print && _listExportables.Count > 1 && _multiPrintAutoChooseTemplate != true)
                                {
                                    //nothing here, everything is done already
                                }
                                else
                                {
                                    for (var i = 0; i < paths.Count; i++)
                                    {
                                        if (i == 0)
                                        {
                                            // The message is cleared at the first path. The local
                                            // message is not copied back to
                                            // _previewInformationMessage after this point.
                                            informationMessage = "";
                                        }
                                        if (paths[i] != null)
                                        {
                                            if (i == 1 && informationMessage.Length > 0)
                                            {
                                                informationMessage += "<br/>";
                                            }
                                            try
                                            {
                                                if (i == 0)
                                                {
                                                    string postfix = "";
                                                    // With an empty postfix, this is the same path with
                                                    // its extension swapped for .pdf. For example, a
                                                    // temporary file "x.tmp" becomes "x.pdf", and a file
                                                    // already ending in ".pdf" maps to itself.
                                                    var ppath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(paths[i]), System.IO.Path.GetFileNameWithoutExtension(paths[i]) + postfix + ".pdf");
                                                    // When the target already exists, as with a merged
                                                    // or ZUGFeRD file that already ends in .pdf, the
                                                    // file is not moved and the post-PDF script does not
                                                    // run.
                                                    if (!System.IO.File.Exists(ppath))
                                                    {
                                                        System.IO.File.Move(paths[i], ppath);
                                                        // An empty UserControlsCombined means there is no
                                                        // settings holder to take a post-PDF script from.
                                                        if (_dataCollection.UserControlsCombined != null && _dataCollection.UserControlsCombined.Count > 0) //otherwise was called from template editor
                                                        {
                                                            var processController = _dataCollection.UserControlsCombined.FirstOrDefault() as IPostPdfScriptHolder;
                                                            var documentController = _dataCollection.UserControlsCombined.FirstOrDefault() as IPostPdfScriptHolder;
                                                            var postPDFScript = "";
                                                            if (processController != null)
                                                            {
                                                                // The replace removes each semicolon-separated
                                                                // segment that contains neither "=" nor ":". For
                                                                // example, "a;x=1" becomes ";x=1".
                                                                postPDFScript = Regex.Replace(processController.PostPDFTop.NonCachedValue, @"(^|;)(?!:)[^=;:]+(?=(;|$))", "");
                                                            }
                                                            // A process or a document settings control holds
                                                            // the script; both casts see the same holder.
                                                            if (documentController != null)
                                                            {
                                                                // Both variables come from the same cast, so when a
                                                                // holder exists this result overwrites the one
                                                                // above.
                                                                postPDFScript = Regex.Replace(documentController.PostPDFTop.NonCachedValue, @"(^|;)(?!:)[^=;:]+(?=(;|$))", "") ;
                                                            }
                                                            if (postPDFScript != null && postPDFScript != "")
                                                            {
                                                                string variableDefinitions = CustomScriptController.GetOutPutPathVariableDefinitions(ppath, 0);
                                                                // If the lock check fails, continue skips to the
                                                                // next path. This file is then neither scripted nor
                                                                // shown in the preview.
                                                                if (!PrintOutController.CheckForFileLockZSocket(ppath, _dataCollection, _listExportables[0])) { continue; }
                                                                // The script gets the variable definitions built
                                                                // from the renamed PDF path. Its numeric result is
                                                                // not used.
                                                                CustomScriptController.Eval(postPDFScript, variableDefinitions, 0, out double scriptResult);
                                                            }
                                                        }
                                                        // Points the list at the renamed file so the preview
                                                        // loads the .pdf name.
                                                        paths[i] = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(paths[i]), System.IO.Path.GetFileNameWithoutExtension(paths[i]) + postfix + ".pdf");
                                                    }
                                                }

                                                // Invoke is synchronous, so the lambda reads the
                                                // current value of the loop variable i. Each path
                                                // replaces the last, so the preview ends on the last
                                                // file.
                                                this.Dispatcher.Invoke(() =>
                                                {
                                                    PdfPreviewWindow.Source = new Uri(paths[i]);
                                                    // Registers a script that clears the Adobe embed
                                                    // hook on every new page. When the wrapped call
                                                    // reports no success, the source is set again so the
                                                    // PDF still loads.
                                                    if(!FunctionController.IgnoreExceptionInInvoke(() => { PdfPreviewWindow.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync("(function() { 'use strict'; window['adobe_dc_view_sdk.embed_dc_api_view'] = null;} )();"); return true; }))
                                                    {
                                                            PdfPreviewWindow.Source = new Uri(paths[i]);
                                                    }
                                                });

                                            }
                                            catch (Exception ex)
                                            {
                                                ex.Log();
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ex.Log();
                            }
                        }
                    });
                    // A nested DispatcherFrame keeps the UI thread pumping messages until the task
                    // ends. A blocking Wait here would stall the continuation's Dispatcher.Invoke
                    // calls.
                    if (waitForTask || !ShowOptions)
                    {
                        var frame = new System.Windows.Threading.DispatcherFrame();
                        // Running this on TaskScheduler.Default lets the frame end without needing
                        // the blocked dispatcher.
                        task.ContinueWith(_ => frame.Continue = false, TaskScheduler.Default);
                        System.Windows.Threading.Dispatcher.PushFrame(frame);
                    }
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
                finally
                {
                    // When the method does not wait, this stops the splash screen as soon as the
                    // task has been scheduled, even though generation is still running.
                    SplashScreenFactory.StopSplashScreen();
                }
        }

        /// <summary>
        /// Returns one temporary PDF path for each of the fullCount iterations, and an empty list
        /// for a direct Document view. It runs on a background thread and reads _exportTemplate,
        /// _templateColumns and _dataCollection, so callers must not change these while it runs.
        /// </summary>
        private List<string> GeneratePdf(bool isDocumentDirectView, bool printBackground, bool exportAttachedDocumentsSingleFile, int fullCount, List<IExportable> listExportables)
        {
            var paths = new List<string>();
            if (!isDocumentDirectView)
            {
                // The loop counter is passed as EmploymentDataRowFirstIndex, so each iteration
                // starts its employment rows at that index.
                for (var i = 0; i < fullCount; i++)
                {
                    string rtfPath = TempFileController.GetTempFileName(null),
                        path;
                    if (_exportTemplate.ContainerExportSplit)
                    {
                        // We need to export each container packing list separately 
                        // and merge the individual documents into a single package list.
                        // Otherwise we run into a system limit on the number of hyperlinks.
                        List<string> tmpPaths = new List<string>();
                        // Each exportable gets its own temporary RTF, so the merged result keeps
                        // one document per container list.
                        foreach (var exportable in listExportables)
                        {
                            var tmpRtfPath = TempFileController.GetTempFileName(null);
                            tmpPaths.Add(tmpRtfPath);
                            new IxriNoRtfPlaceholderExporter(_dataCollection.Configuration, _exportTemplate, exportable.SingleObjectToList(), _templateColumns, tmpRtfPath)
                            {
                                AllExportableProperties = _dataCollection.ExportableProperties.ToList(),
                                EmploymentDataRowFirstIndex = i,
                            }.Export();
                        }
                        // Merge the packing lists
                        if (tmpPaths.Count > 0)
                        {
                            // The first RTF is the base of the merge. Each further file is
                            // appended after an RTF page break and then deleted, so every
                            // container list starts on a new page.
                            var mergedFile = File.ReadAllText(tmpPaths[0]);
                            if (File.Exists(tmpPaths[0]))
                            {
                                File.Delete(tmpPaths[0]);
                            }
                            if (tmpPaths.Count > 1)
                            {
                                for (var j = 1; j < tmpPaths.Count; j++)
                                {
                                    mergedFile = RtfController.MergeRTFs(mergedFile, File.ReadAllText(tmpPaths[j]), RtfController.RtfPageBreak);

                                    //remove each temp directory
                                    if (File.Exists(tmpPaths[j]))
                                    {
                                        File.Delete(tmpPaths[j]);
                                    }
                                }
                            }
                            // The merged RTF is written to the same path that the non-split branch
                            // fills directly, so the conversion below handles both branches the
                            // same way.
                            File.WriteAllText(rtfPath, mergedFile);
                        }
                    }
                    else
                    {
                        new IxriNoRtfPlaceholderExporter(_dataCollection.Configuration, _exportTemplate, listExportables, _templateColumns, rtfPath)
                        {
                            AllExportableProperties = _dataCollection.ExportableProperties.ToList(),
                            EmploymentDataRowFirstIndex = i,
                        }.Export();
                    }
                    path = TempFileController.GetTempFileName(null);
                    paths.Add(path);
                    RtfToPdfExporter rtfToPdfExporter = new RtfToPdfExporter(rtfPath, path);
                    // The translated error messages are set before Export, so a conversion failure
                    // is reported in the configured language.
                    rtfToPdfExporter.ErrorMessageInvalidRtfFile = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessagePdfExportInvalidRtfFile");
                    rtfToPdfExporter.ErrorMessageInvalidOutputFile = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessagePdfExportInvalidOutputFile");
                    rtfToPdfExporter.ErrorMessageExportFailed = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessagePdfExportFailed");
                    if (AddWatermark)
                        rtfToPdfExporter.AddWatermark = true;
                    // Background images are passed only when the user asked for them and the
                    // template has a primary image. The secondary image is passed along with it,
                    // even when it is null.
                    if (printBackground && this._exportTemplate.BackgroundImage != null)
                    {
                        rtfToPdfExporter.BackgroundImage = _exportTemplate.BackgroundImage;
                        rtfToPdfExporter.BackgroundImageSecondary = _exportTemplate.BackgroundImageSecondary;
                        rtfToPdfExporter.Export();
                    }
                    else
                        rtfToPdfExporter.Export();

                    // The intermediate RTF is deleted after conversion, so only the PDF paths
                    // outlive this method.
                    if (File.Exists(rtfPath))
                    {
                        File.Delete(rtfPath);
                    }
                }
            }
            return paths;
        }
        /// <summary>
        /// Sorts through the list-taking overload and replaces both exportable lists with the
        /// sorted results. The merge list is sorted only when it is set. Later steps read the new
        /// lists, because GeneratePdfPreview calls this before GeneratePdf.
        /// </summary>
        private void SortPackListExport(bool? cumulateQuantities, PackingListSortingType packingListSortingType, bool autoPageBreak)
        {
            var result = new List<PacklistExportable>();
            result = SortPackListExport(_listExportables, cumulateQuantities, packingListSortingType, autoPageBreak);

            _listExportables = null;
            // The sorted PacklistExportable items are cast back to IExportable, so the rest of the
            // control keeps working with the same list type.
            _listExportables = result.Cast<IExportable>().ToList();

            if (_listExportablesToMerge != null)
            {
                var result2 = new List<PacklistExportable>();
                result2 = SortPackListExport(_listExportablesToMerge, cumulateQuantities, packingListSortingType, autoPageBreak);
                _listExportablesToMerge = null;
                _listExportablesToMerge = result2.Cast<IExportable>().ToList();
            }
        }
        #endregion Helper
    }
}
