/*
 * Command handlers for the process list: they open the selected process in an editor, link it to
 * another process, edit its slip runtime, change the status of all selected processes, and export
 * them as PDF or mail, CSV or Excel, time-tracking PDFs, technician reports or uploaded documents.
 * They read the selection from _selectedItem, _selectedItems or DataGridProcesses.SelectedItems
 * and take settings from _dataCollection. Dialogs are parented to _owner. Most handlers wrap their
 * work in a try block that logs any exception through ex.Log(), then stop the wait screen in a
 * finally block, so a failure never leaves the splash screen open. ExportProcessExecuted has no
 * handler of its own and relies on its two callers for that cleanup.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Devart.Common;
using IxriNo.Core;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using CyraRex.Ribbon;
using GoogleMaps.LocationServices;
using System.Diagnostics.Contracts;
using IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment;
using Cursors = System.Windows.Input.Cursors;
using DataGridView = System.Windows.Forms.DataGridView;
using Position = IxriNo.DataWarehouse.Models.Storable.Position;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;
using ProcessType = IxriNo.DataWarehouse.Models.Enum.ProcessType;
using UserControl = System.Windows.Controls.UserControl;
using IxriNo.DataWarehouse.Controller.Export.TechnicianArticleDeployment;
using System.Linq.Expressions;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace CyraRex
{
    public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor
    {
        private void PdfMapiExportProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The two MAPI mail handlers pass the same arguments except the last one, which is
            // true here and false in the variant without attachments.
            ExportPdfPrintExecuted(0, true, ExportType.Mail_Mapi, true);
        }

        private void PdfMapiExportProcessWithoutAttachmentsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExportPdfPrintExecuted(0, true, ExportType.Mail_Mapi, false);
        }

        private void CommandExportPrintProcessShortExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The short print passes 1, false and ExportType.Pdf, and leaves out the fourth
            // argument that the mail variants supply.
            ExportPdfPrintExecuted(1, false, ExportType.Pdf);
        }

        #region Edit

        private void CommandEditProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Nothing happens unless the single selection is a Process and the ribbon's edit
                // button is enabled, so the command follows the ribbon's enabled state.
                if (_selectedItem is Process process && Ribbon.EditButton.IsEnabled)
                {
                    bool checkCollisions = false;

                    // Collision checking is considered only when the sender is the string
                    // OPEN_PROCESS_COLLSION; for any other sender, including a normal command
                    // invocation, checkCollisions stays false.
                    if (sender != null && sender is string && ((string)sender) == OPEN_PROCESS_COLLSION)
                    {
                        // Offers and confirmations each have their own setting, so an offer opened
                        // with that sender is checked only when AutomateCalculateCollisionsOffer
                        // is set. Any other variation is never checked.
                        if (process.ProcessVariation == ProcessVariation.Offer && _dataCollection.IxriNoSettings.AutomateCalculateCollisionsOffer)
                        {
                            checkCollisions = true;
                        }
                        else if (process.ProcessVariation == ProcessVariation.Confirmation && _dataCollection.IxriNoSettings.AutomateCalculateCollisionsConfirmation)
                        {
                            checkCollisions = true;
                        }
                    }

                    ProcessHandlerManager.Instance.OpenProcess(_owner, _dataCollection, process, false, checkCollisions, false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Ausführung von Command "CommandConnectProcess".
        /// </summary>
        /// <param name="sender">Referenz auf den Sender.</param>
        /// <param name="e">Objekt mit zusätzlichen Informationen.</param>
        private void CommandConnectProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_selectedItem is Process process)
                {
                    // The chooser uses DataCollection.CurrentInstance for its data, and the later
                    // Connect call uses _dataCollection.
                    var selProcess = new ProcessChooseHandler(DataCollection.CurrentInstance, true) { Owner = _owner };

                    selProcess.FilterGrid.Visibility = Visibility.Collapsed;
                    // The chooser lists only processes that are not archived and whose Hashcode
                    // differs from the selected one, so a process cannot be connected to itself.
                    selProcess.LambdaFilter += p => !p.IsArchived && p.Hashcode != process.Hashcode;

                    selProcess.ShowDialog();

                    // Connect runs only if the chooser reports Saved; the link is recorded as
                    // ConnectedByUser, with the selected process first and the chosen one second.
                    if (selProcess.Saved)
                        OrderConnectionController.Connect(_dataCollection, process, selProcess.CurrentProcess, ProcessNodeConnectionType.ConnectedByUser);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Ausführung von "CommandEditProcessAlternateHandler".
        /// </summary>
        /// <param name="sender">Referenz auf den Sender.</param>
        /// <param name="e">Objekt mit zusätzlichen Informationen.</param>
        private void CommandEditProcessAlternateHandlerExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Process process = _selectedItem as Process;

            try
            {
                if (process != null)
                {
                    // Only a selling process in the Confirmation variation opens here; any other
                    // selection does nothing apart from the finally block.
                    if (process.ProcessType == ProcessType.SellingProcess && process.ProcessVariation == ProcessVariation.Confirmation)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WaitScreen);

                        Window processHandler = null;

                        if (_dataCollection.IxriNoSettings.UseShortHandlerSellingProcesses)
                        {
                            processHandler = new ProcessHandler(_dataCollection, process);
                        }
                        else
                        {
                            processHandler = new ShortProcessHandler(_dataCollection, process);
                        }

                        // The handler is shown non-modally with Show, so this method returns while
                        // the window stays open; the finally block then closes the wait screen.
                        processHandler.Owner = _owner;
                        processHandler.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Ausführung von "CommandEditProcessPositions".
        /// </summary>
        /// <param name="sender">Referenz auf den Sender.</param>
        /// <param name="e">Objekt mit zusätzlichen Informationen.</param>
        private void CommandEditProcessPositionsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Process process = _selectedItem as Process;

            try
            {
                if (process != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WaitScreen);

                    Window processTemplateHandler = null;

                    // Letter and absence processes get their own windows. Every other type opens
                    // the general ProcessHandler with its positions tab preselected through
                    // TabToOpen.
                    if(process.ProcessType == ProcessType.LetterProcess)
                    {
                        processTemplateHandler = new ProcessLetterHandler(_dataCollection, process);
                    }
                    else if(process.ProcessType == ProcessType.AbsenceProcess)
                    {
                        processTemplateHandler = new AbsenceProcessHandler(_dataCollection, process);
                    }
                    else
                    {
                        var processHandler = new ProcessHandler(_dataCollection, process);
                        processHandler.TabToOpen = processHandler.TabItemPositions;
                        processTemplateHandler = processHandler;
                    }

                    processTemplateHandler.Owner = _owner;

                    // The wait screen is stopped before the non-modal window is shown. The second
                    // call in finally covers the path where building the window throws.
                    SplashScreenFactory.StopSplashScreen();

                    processTemplateHandler.Show();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion

        #region SlipRuntime

        /// <summary>
        /// Ausführung von "CommandSlipRuntime".
        /// </summary>
        /// <param name="sender">Referenz auf den Sender.</param>
        /// <param name="e">Objekt mit zusätzlichen Informationen.</param>
        private void CommandSlipRuntimeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Process process = _selectedItem as Process;
            // Set only after the lock is taken; the finally block then releases it.
            bool locked = false;

            try
            {
                if (process != null)
                {
                    SynchronizingLogDataAccessObject _slDAO = new SynchronizingLogDataAccessObject(_dataCollection);
                    // When another session already holds the lock, the code shows a translated
                    // error dialog and opens no editor.
                    if (!_slDAO.ObjectIsLocked(process))
                    {
                        _slDAO.LockObject(process);
                        locked = true;

                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WaitScreen);
                        // The process is loaded with the flag set shown before the slip runtime
                        // handler is built from it.
                        process.Load(true, true, true, false, false, false, false, false, false, false, true);
                        var processSlipRuntime = new SlipRuntimeHandler(_dataCollection, process);
                        processSlipRuntime.Owner = _owner;
                        // The wait screen stops before ShowDialog, so it does not cover the modal
                        // editor. The lock stays held for the whole time the dialog is open.
                        SplashScreenFactory.StopSplashScreen();
                        processSlipRuntime.ShowDialog();
                        // The grid is rendered again only when the dialog reports Saved; a
                        // cancelled dialog leaves the list as it was.
                        if (processSlipRuntime.Saved)
                        {
                            ReRenderDataGrid();
                        }
                    }
                    else
                    {
                        PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLockedShort"), false);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // The release depends on locked, so a process locked by someone else is never
                // released from here, even when an exception occurs.
                if (locked) SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, process);
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion

        #region update Status

        /// <summary>
        /// Ausführung des Commands "CommandUpdateStatus".
        /// </summary>
        /// <param name="sender">Referenz auf den Sender.</param>
        /// <param name="e">Objekt mit zusätzlichen Informationen.</param>
        private void CommandUpdateStatusExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Like editing, the status change is allowed only while the ribbon's edit button
                // is enabled. _selectedItem is checked, but the status is applied to every entry
                // in _selectedItems.
                if (Ribbon.EditButton.IsEnabled)
                {
                    if (_selectedItem != null)
                    {
                        // Waiting screen
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WaitScreen);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

                        // Cast throws InvalidCastException if any selected item is not a Process;
                        // the catch below logs it and no process is changed.
                        List<Process> processes = _selectedItems.Cast<Process>().ToList();
                        // Each process is stamped with the current user and the server time, given
                        // the new status, saved through UpdateStatus, logged as an EDIT for
                        // synchronization and given an EDITED history entry, in that order.
                        processes.ForEach(p =>
                        {
                            p.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                            // The change time comes from the server through
                            // SynchronizingLogDataAccessObject, not from the local clock.
                            p.Changed = SynchronizingLogDataAccessObject.GetServerTime(_dataCollection);
                            // e.Parameter must be a boxed ProcessStatus; any other value makes the
                            // cast throw. An exception ends the loop, and processes already
                            // handled are not rolled back here.
                            p.ChangeStatus((ProcessStatus)e.Parameter);
                            p.UpdateStatus();

                            var sldao = new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance);
                            sldao.CreateSynchronizingLog(p, "EDIT");

                            // History
                            History h = ProcessController.CreateHistoryForProcess(_dataCollection, p, HistoryAction.GetAction(_dataCollection.Configuration, "EDITED"));
                            HistoryHandlerController.AddHistory(_dataCollection, h);
                        });

                        // The grid is rendered once, after all selected processes are updated.
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion

        #region export

        /// <summary>
        /// Ausführung des Commands "CommandExportCsvProcess".
        /// </summary>
        /// <param name="sender">Referenz auf den Sender.</param>
        /// <param name="e">Objekt mit zusätzlichen Informationen.</param>
        private void CommandExportCsvProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // ExportProcessExecuted has no try block, so this wrapper logs its exceptions and
                // the finally block closes a wait screen that an exception may have left open.
                ExportProcessExecuted(false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Ausführung des Commands "CommandExportExcelProcess".
        /// </summary>
        /// <param name="sender">Referenz auf den Sender.</param>
        /// <param name="e">Objekt mit zusätzlichen Informationen.</param>
        private void CommandExportExcelProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same as the CSV command except that the handler opens in Excel mode.
                ExportProcessExecuted(true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void ExportTechnicianDeploymentReportsXLSXExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Fetch path and start end from user
                TimeRangeFolderPathSelectionTechnicianDeploymentHandler pathHandler = new TimeRangeFolderPathSelectionTechnicianDeploymentHandler(true);
                pathHandler.Owner = _owner;
                pathHandler.ShowDialog();
                // Nothing is exported when the dialog is cancelled. The report type chosen in the
                // dialog goes to the controller together with the folder and the time range.
                if(pathHandler.Saved)
                {
                    // A false return from Export makes the code show an information message saying
                    // the chosen time range has no data.
                    if (!TechnicianDeploymentCustomerExportController.Export(pathHandler.Path, pathHandler.Start, pathHandler.End, pathHandler.ReportType))
                    {
                        PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, "Im gewählten Zeitraum sind keine Daten vorhanden.", null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void ExportTimeTrackingsPdfExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Waiting Screen
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WaitScreen);

                // A null or empty selection skips the dialog and the export.
                if (_selectedItems != null && _selectedItems.Count > 0)
                {
                    // Fetch path and start end from user
                    TimeRangeFolderPathSelectionHandler pathHandler = new TimeRangeFolderPathSelectionHandler(false);

                    pathHandler.Owner = _owner;
                    pathHandler.ShowDialog();
                    if (pathHandler.Saved)
                    {
                        // Fetch data from database
                        foreach (Process process in _selectedItems)
                        {
                            // The filter and the person and customer hashcodes are empty, so only
                            // the process hashcode and the chosen start and end narrow the query.
                            string filter = string.Empty;
                            string serviceLogFilter = string.Empty;
                            string projectHashcode = process.Hashcode;
                            string personHashcode = string.Empty;
                            string customerHashcode = string.Empty;
                            DateTime? startDate = pathHandler.Start;
                            DateTime? endDate = pathHandler.End;
                            int limit = 99999;
                            int offset = -1;

                            // Entries are sorted by Start before export.
                            var trackingPool = TimeTrackingSqlFilter.Filter(_dataCollection, filter, serviceLogFilter, projectHashcode, personHashcode, customerHashcode, startDate, endDate, limit,
                                offset).OrderBy(tt => tt.Start).ToList();

                            // When the process has no Person, name is null and is passed as null
                            // to both Export and GetFilename.
                            string name = process.Person?.Company;
                            string projectIdentifier = process.Identifier;
                            string eventName = process.EventName;

                            TimeTrackingExportController.Export(trackingPool, name, pathHandler.Start, pathHandler.End, projectIdentifier, eventName, pathHandler.Path, TimeTrackingExportController.GetFilename(name, projectIdentifier));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void ExportTechnicianArticleDeploymentReportsXLSXExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Fetch path and start end from user
                TimeRangeFolderPathSelectionTechnicianDeploymentHandler pathHandler = new TimeRangeFolderPathSelectionTechnicianDeploymentHandler(false, true);

                pathHandler.Owner = _owner;
                pathHandler.ShowDialog();
                // Cancelling the dialog skips the export. This report receives only the folder and
                // the time range, with no report type.
                if (pathHandler.Saved)
                {
                    TechnicianArticleDeploymentExportController.Export(pathHandler.Path, pathHandler.Start, pathHandler.End);
                    
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void ExportUploadedDocumentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                string exportPath = "";
                // This uses the Windows Forms folder dialog and DialogResult. The using block
                // disposes it before the export starts.
                using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
                {
                    folderBrowserDialog.ShowNewFolderButton = true;
                    if (folderBrowserDialog.ShowDialog() == DialogResult.OK &&
                        !String.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
                    {
                        exportPath = folderBrowserDialog.SelectedPath;
                    }
                }

                // exportPath stays empty when the dialog is cancelled or returns a blank path, and
                // then nothing is exported.
                if (!String.IsNullOrWhiteSpace(exportPath))
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WaitScreen);
                    // This export takes its processes from the grid's SelectedItems, not from
                    // _selectedItems.
                    List<Process> processes = DataGridProcesses.SelectedItems.Cast<Process>().ToList();
                    FileController.ExportUploadedDocuments(exportPath, processes);

                    // UseShellExecute with the verb open asks the Windows shell to open the export
                    // folder after the files are written. The type is fully qualified because
                    // Process here means the storable model.
                    ProcessStartInfo startInfo = new ProcessStartInfo()
                    {
                        FileName = exportPath,
                        UseShellExecute = true,
                        Verb = "open"
                    };
                    System.Diagnostics.Process.Start(startInfo);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion

        private void ExportProcessExecuted(bool isExcelMode)
        {
            // The Excel export is also gated on the CSV button's enabled state. Without a grid
            // selection, nothing happens and no wait screen is shown.
            if (Ribbon.ExportCsvButton.IsEnabled && DataGridProcesses.SelectedItem != null)
            {
                List<Process> processes = DataGridProcesses.SelectedItems.Cast<Process>().ToList();
                int counter = 0;
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WaitScreen);
                // Progress starts at 0 of the selection count and advances by one for each process
                // added to the export list.
                SplashScreenFactory.SetProgress(counter, processes.Count);
                List<IExportable> exporting = new List<IExportable>();

                foreach (object p in processes)
                {
                    if (DataGridProcesses.SelectedItem is Process)
                    {
                        ((Process)p).Load(true, false, false, false, false, false, false, false, false, false, true);
                        exporting.Add((Process)p);
                        counter++;
                        SplashScreenFactory.SetProgress(counter, processes.Count);
                    }
                }

                // Positions and payments are then loaded in bulk for the whole list, rather than
                // one process at a time.
                Position.LoadPositionsForProcesses(_dataCollection.Configuration, _dataCollection.Client, processes);

                ProcessPayment.LoadProcessPaymentsForProcesses(_dataCollection.Configuration, _dataCollection.Client, processes);

                // The wait screen is closed before the modal CSV or Excel dialog opens, so the
                // dialog is not hidden behind it.
                SplashScreenFactory.StopSplashScreen();

                CSVAndExcelHandler csvHandler = new CSVAndExcelHandler();
                if (isExcelMode)
                    csvHandler.InitializeExcelMode(_dataCollection, exporting, saveOwner: true, saveProcessPayments: true);
                else
                    csvHandler.InitializeCsvMode(_dataCollection, exporting, saveOwner: true, saveProcessPayments: true);
                csvHandler.Owner = _owner;
                csvHandler.ShowDialog();

                // History
                if (csvHandler.Saved)
                {
                    for (int p = 0; p < DataGridProcesses.SelectedItems.Count; p++)
                    {
                        if (DataGridProcesses.SelectedItems[0] is Process)
                            HistoryHandlerController.CreateHistoryExported(_dataCollection, ((Process)DataGridProcesses.SelectedItems[p]).GetHistoryParticipatorType(_dataCollection.Configuration), (Process)DataGridProcesses.SelectedItems[p], false);
                    }
                }
            }
        }
    }
}
