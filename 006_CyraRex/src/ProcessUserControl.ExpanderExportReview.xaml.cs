/*
 * Partial code of the process tab control that handles the detail sidebar, validation, PDF export
 * and instance editing for processes in the data grid. A selected process is first loaded with
 * only the data its open expander needs, then handed to that expander's sidebar component for
 * rendering. The export path loads and validates each process in turn and goes on to the export
 * controller only if every process passes. When validation fails, the process editor window is
 * shown on its review tab. Command and dialogue results feed back into the grid through
 * ReRenderDataGrid and SelectProcess, and CleanUpGarbage releases the commands held by context
 * menus.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Webservice;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Sidebar;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;
using ValidationError = IxriNo.DataWarehouse.Models.ValidationError;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for ProcessUserControl.xaml
    /// </summary>
    public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor
    {
        /// <summary>
        /// Runs when the left mouse button is released over the process grid and syncs the grid
        /// selection with the processes' IsSelected flags. Any exception is logged rather than
        /// passed back into the WPF event pipeline.
        /// </summary>
        private void DataGridProcesses_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DependencyObject dep = (DependencyObject)e.OriginalSource;
                DataGridProcesses_SetSelectedProcesses();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Adds every item whose IsSelected flag is set to the grid's SelectedItems. A null
        /// ItemsSource is skipped. The items are cast to Process, so the grid is expected to hold
        /// only processes.
        /// </summary>
        private void DataGridProcesses_SetSelectedProcesses()
        {
            if (DataGridProcesses.ItemsSource != null)
            {
                // The shared _skipSelectionChanged flag is true only while these programmatic adds
                // run.
                _skipSelectionChanged = true;
                DataGridProcesses.ItemsSource.Cast<Process>().Where(p => p.IsSelected).ToList().ForEach(p => DataGridProcesses.SelectedItems.Add(p));
                _skipSelectionChanged = false;
            }
        }

        /// <summary>
        /// Loads only the part of the process that the chosen expander shows, then renders that
        /// expander. A null process does nothing.
        /// </summary>
        private void RenderExpanderContent(Process selectedProcess, ExpanderButton expanderButton)
        {
            if (selectedProcess != null)
            {
                // At most one of these flags becomes true. The Process and DirectoryDocuments
                // expanders set none, so for them Load runs with every optional part off.
                var loadPositions = false;
                var loadEvent = false;
                var loadDocuments = false;
                var loadImages = false;
                var loadNotices = false;

                // Articles, Review and Employment all read position data, so the three share one
                // flag.
                if (expanderButton == ExpanderButtonArticles || expanderButton == ExpanderButtonReview || expanderButton == ExpanderButtonEmployment)
                {
                    loadPositions = true;
                }
                else if (expanderButton == ExpanderButtonEvent)
                {
                    loadEvent = true;
                }
                else if (expanderButton == ExpanderButtonDocuments)
                {
                    loadDocuments = true;
                }
                else if (expanderButton == ExpanderButtonImages)
                {
                    loadImages = true;
                }
                else if (expanderButton == ExpanderButtonNotices)
                {
                    loadNotices = true;
                }

                // The five flags go into their own argument places. The other arguments are fixed
                // for every expander.
                selectedProcess.Load(false, loadPositions, loadEvent, loadDocuments, loadImages, loadNotices, false, true, false, false, false);
                ProcessController.AugmentBankAccounts(_dataCollection.BankAccounts, selectedProcess);
                if (loadPositions)
                {
                    // Display indexes are computed only when positions were loaded, because they
                    // are built from selectedProcess.Positions.
                    Position.CalculatePositionDisplayIndex(_dataCollection.Configuration, selectedProcess.Positions);
                }
                // Clears the process, event and articles sidebars before one of them is filled
                // again.
                ResetExpander();
                if (expanderButton == ExpanderButtonProcess)
                {
                    ProcessSidebarDetails.RenderExpanderContentDetails(selectedProcess);
                }
                else if (expanderButton == ExpanderButtonEvent)
                {
                    ProcessEventSidebarDetails.RenderExpanderContentDetails(_dataCollection, selectedProcess);
                }
                else if (expanderButton == ExpanderButtonArticles)
                {
                    ProcessArticlesSidebarDetails.RenderExpanderContentDetails(_dataCollection, selectedProcess);
                }
                else if (expanderButton == ExpanderButtonReview)
                {
                    // The review sidebar gets the button rather than the process.
                    RenderSidebarReview(expanderButton);
                }
                else if (expanderButton == ExpanderButtonDocuments)
                {
                    DocumentsSidebarDetails.RenderExpanderContentDetails(_dataCollection, selectedProcess.Documents);
                }
                else if (expanderButton == ExpanderButtonImages)
                {
                    ImagesSidebarDetails.RenderExpanderContentDetails(_dataCollection, selectedProcess.Images);
                }
                else if (expanderButton == ExpanderButtonNotices)
                {
                    NoticesSidebarDetails.RenderExpanderContentDetails(_dataCollection, selectedProcess.Notices);
                }
                else if (expanderButton == ExpanderButtonEmployment)
                {
                    ProcessEmploymentSidebarDetails.RenderExpanderContentDetails(selectedProcess);
                }
                else if (expanderButton == ExpanderButtonDirectoryDocuments)
                {
                    ProcessDirectoryDocumentsSidebarDetails.RenderExpanderContentDetails(selectedProcess);
                }
            }
        }

        /// <summary>
        /// Finds the root of a group of connected processes and shows it in the header text block.
        /// </summary>
        private void SetRootProcessForConnectedProcesses(List<Process> children)
        {
            // The root is the first child, in list order, whose variation is Confirmation or
            // Order. A null list gives null through the ?. operator and takes the else branch.
            var rootProcessForConnectedProcesses = children?.FirstOrDefault(c => c.ProcessVariation == ProcessVariation.Confirmation || c.ProcessVariation == ProcessVariation.Order);
            if (rootProcessForConnectedProcesses != null)
            {
                _rootProcessForConnectedProcesses = rootProcessForConnectedProcesses;
                // The text reads as the type's short name, the variation's short name, the event
                // name in quotes, then the identifier in parentheses.
                TextBlockRootProcessValueChildren.Text = $"{rootProcessForConnectedProcesses.ProcessType.ShortDisplayName} {rootProcessForConnectedProcesses.ProcessVariation.DisplayShortName} \"{rootProcessForConnectedProcesses.EventName}\" ({rootProcessForConnectedProcesses.Identifier})";
            }
            else
            {
                _rootProcessForConnectedProcesses = null;
                // With no root, the field is cleared and a translated "NoRootProcessFound" message
                // takes the text's place.
                TextBlockRootProcessValueChildren.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoRootProcessFound");
            }
        }

        private void ResetExpander()
        {
            ProcessSidebarDetails.ResetExpanderContentDetails();
            ProcessEventSidebarDetails.ResetExpanderContentDetails();
            ProcessArticlesSidebarDetails.ResetExpanderContentDetails();
        }

        /// <summary>
        /// Loads, validates and exports a list of processes, and returns the path of the written
        /// file, or an empty string when nothing was written.
        /// </summary>
        public static string ExportPdfPrint(Window owner, DataCollection dataCollection, IList processList, int printPdfIndex, bool invokedByEditor = false, bool showOptions = true, bool loadProcess = true, ExportType exportType = ExportType.Pdf, ExportPdfType exportPdfType = null, bool includingAttachments = true)
        {
            string printedPdfPath = string.Empty;
            // The validating splash screen stays up for the whole run, and the finally block
            // always stops it.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Validating);
            try
            {
                List<Process> processForExport = new List<Process>();

                // The foreach casts each element to Process. An element of another type throws
                // InvalidCastException, which the ExportException handler does not catch, but the
                // finally block still runs.
                foreach (Process process in processList)
                {
                    if (process != null)
                    {
                        // Callers that pass already loaded processes can set loadProcess to false
                        // to skip the full load and augmentation.
                        if (loadProcess)
                        {
                            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                            process.Load(true, true, true);
                            process.AugmentAll(dataCollection);
                            Position.CalculatePositionDisplayIndex(dataCollection.Configuration, process.Positions);
                        }

                        // The process is added before it is validated, so the Clear below is
                        // needed to drop it again.
                        processForExport.Add(process);
                        bool showValidationErrorResults = false;
                        // The controller fills showValidationErrorResults through the ref
                        // argument. The result list is shown before canBeValidated is checked, so
                        // the user sees the errors of a failing process.
                        bool canBeValidated = ExportHandlerController.ProcessCanBeExported(owner, dataCollection, process, ref showValidationErrorResults);

                        ShowValidationErrorResults(owner, dataCollection, process, invokedByEditor, showValidationErrorResults);
                        if (!canBeValidated)
                        {
                            // One failing process stops the whole export. For example, with three
                            // processes where the second fails, the list is emptied, the third is
                            // never loaded, and the method returns an empty string.
                            processForExport.Clear();
                            break;
                        }
                    }
                }

                // A null exportPdfType defaults to Standard. The call below passes this value in
                // that argument place.
                if (exportPdfType == null)
                {
                    exportPdfType = ExportPdfType.Standard;
                }

                if (processForExport != null && processForExport.Count > 0)
                {
                    // The fixed arguments pass the tab manager and the process tab's string value,
                    // so the export is tied to the process tab.
                    printedPdfPath = ExportHandlerController.ExportPdfPrint(owner, dataCollection, processForExport, printPdfIndex, true, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, false, showOptions, false, exportType, exportPdfType, includingAttachments);
                    // A cancelled export returns the process identifier, which is no file.
                    if (!System.IO.File.Exists(printedPdfPath))
                    {
                        printedPdfPath = string.Empty;
                    }
                }
            }
            catch (ExportException ex)
            {
                // Only ExportException is reported to the user in a dialogue, with a translated
                // headline. It is also logged.
                PopupControls.ErrorDialogue(owner, dataCollection.Configuration, ex.Message, dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineExportError"));
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }

            return printedPdfPath;
        }

        /// <summary>
        /// Shows validation results only when the export controller asked for them.
        /// </summary>
        private static void ShowValidationErrorResults(Window owner, DataCollection dataCollection, Process process, bool invokedByEditor, bool showValidationErrorResults)
        {
            if (showValidationErrorResults)
            {
                // When the call came from an open editor window, that window switches to its
                // review tab and comes to the front instead of opening a second editor.
                if (invokedByEditor && owner is Handler.ProcessHandler)
                {
                    ((Handler.ProcessHandler)owner).TabControl.SelectedItem = ((Handler.ProcessHandler)owner).TabItemReview;
                    ((Handler.ProcessHandler)owner).Activate();
                }
                else
                {
                    // Otherwise a new editor is opened for the process, owned by the caller's
                    // window. CheckReview runs before Show, and Show keeps the window non-modal.
                    Handler.ProcessHandler processHandler = new Handler.ProcessHandler(dataCollection, process);
                    processHandler.Owner = owner;
                    processHandler.CheckReview();
                    processHandler.Show();
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, then loads all processes and validates each one that is neither
        /// archived nor deleted.
        /// </summary>
        private void CheckAllProcesses(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCheckAllProcesses"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCheckAllProcessesHeadline")) == MessageBoxResult.Yes)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Validating);
                    // alle Processes laden
                    _dataCollection.AppendProcesses();
                    foreach (Process process in _dataCollection.Processes)
                    {
                        if (!process.IsArchived && !process.IsDeleted)
                        {
                            // Positions are loaded first because both the disposition progress and
                            // the validation below read them.
                            process.Load(false, true);
                            process.DispositionProgress = ProcessController.CalculateDispositionProgress(process.Positions);
                            ValidationController.Validate(_dataCollection.Configuration, _dataCollection.Client, process, process.ProcessType, process.ProcessVariation, process.Positions, process.Person, _dataCollection.ArticleInstances, _dataCollection.TransportCollection, process.ProcessDiscount, process.EventCountry);
                        }
                    }
                }
                return;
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
        /// Menu handler for editing all article types. It runs only when at least one grid item is
        /// selected.
        /// </summary>
        private void EditInstances(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_selectedItems != null && _selectedItems.Count > 0)
                {
                    EditInstances(DeviceAssignmentStatus.GetAllArticleTypes());
                }
                return;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Rental and selling article types are merged into one list, so both appear in the same
        /// dialogue.
        /// </summary>
        private void CommandEditRentalInstancesExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_selectedItems != null && _selectedItems.Count > 0)
                {
                    List<ArticleType> articleTypes = DeviceAssignmentStatus.GetRentalArticleTypes();
                    articleTypes.AddRange(DeviceAssignmentStatus.GetSellingArticleTypes());
                    EditInstances(articleTypes);
                }
                return;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same as the handler above, but limited to transport article types.
        /// </summary>
        private void CommandEditTransportInstancesExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_selectedItems != null && _selectedItems.Count > 0)
                {
                    EditInstances(DeviceAssignmentStatus.GetTransportArticleTypes());
                }
                return;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the instance chooser for the current item, limited to the given article types.
        /// </summary>
        private void EditInstances(List<ArticleType> articleTypes)
        {
            Process selectedProcess = (Process)_selectedItem;
            // Positions are loaded first so the chooser can work with the process's articles.
            selectedProcess.Load(false, true);

            Handler.InstanceChooseHandler instanceChooseHandler = new Handler.InstanceChooseHandler(_owner, _dataCollection); ;
            instanceChooseHandler.Owner = _owner;
            instanceChooseHandler.AugmentForm(selectedProcess, articleTypes);
            // ShowDialog is modal, so Saved is read only after the dialogue has closed.
            instanceChooseHandler.ShowDialog();

            if (instanceChooseHandler.Saved)
            {
                // The grid is rebuilt only when the dialogue reports that it saved.
                ReRenderDataGrid();
            }
        }

        /// <summary>
        /// Loads the selected process's positions and opens its status window.
        /// </summary>
        private void ShowProcessStatus(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Validating);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCheck"));
                if (_selectedItems != null && _selectedItems.Count > 0)
                {
                    Process selectedProcess = (Process)_selectedItem;
                    selectedProcess.Load(false, true, false, false, false, false, false, false, false, false, false);
                    // The splash screen is stopped before the status window opens, so it does not
                    // cover it. The finally block stops it again on every path.
                    SplashScreenFactory.StopSplashScreen();
                    // The status window is shown non-modally, so the handler returns at once.
                    Handler.ProcessStatusHandler processStatusHandler = new Handler.ProcessStatusHandler(_owner, _dataCollection, selectedProcess);
                    processStatusHandler.Show();
                }
                return;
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
        /// Validates a process fully and asks the user whether to view the errors. It returns false
        /// only when validation reported at least one error.
        /// </summary>
        private static bool CheckProcessReview(Window owner, DataCollection dataCollection, Process process, out bool showValidationErrors, out bool limitOrMarginError, out bool limitOrMarginErrorOnly)
        {
            bool canBeValidated = true;
            showValidationErrors = false;
            limitOrMarginError = false;
            limitOrMarginErrorOnly = false;

            // validieren
            if (process != null)
            {
                // Only these six variations are validated. Any other variation, or a null process,
                // returns true with all out values false.
                if (process.ProcessVariation == ProcessVariation.Confirmation || process.ProcessVariation == ProcessVariation.Offer || process.ProcessVariation == ProcessVariation.Order || process.ProcessVariation == ProcessVariation.Inquiry || process.ProcessVariation == ProcessVariation.DeliveryNote || process.ProcessVariation == ProcessVariation.ReLi)
                {
                    List<ValidationError> errors = new List<ValidationError>(); ;
                    try
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Validating);
                        SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCheck"));
                        process.Load(true, true);
                        process.AugmentAll(dataCollection);

                        // The person is fetched again from the data collection by the source hash
                        // code, rather than taken from process.Person, before it is passed to
                        // validation.
                        Person person = dataCollection.GetPerson(process.Person.SourceHashcode, true);

                        errors = ValidationController.Validate(dataCollection.Configuration, dataCollection.Client, process, process.ProcessType, process.ProcessVariation, process.Positions, person, dataCollection.ArticleInstances, dataCollection.TransportCollection, process.ProcessDiscount, process.EventCountry);
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                    finally
                    {
                        SplashScreenFactory.StopSplashScreen();
                    }

                    if (errors.Count > 0)
                    {
                        canBeValidated = false;

                        // For example, errors PERSONUSER_LIMIT and another type give
                        // limitOrMarginError true and limitOrMarginErrorOnly false. Errors made up
                        // only of PERSONUSER_LIMIT or MINIMUM_MARGIN give true for both. All runs
                        // on a non-empty list here.
                        limitOrMarginError = errors.Any(e => e.ValidationErrorType.Value == "PERSONUSER_LIMIT" || e.ValidationErrorType.Value == "MINIMUM_MARGIN");
                        limitOrMarginErrorOnly = errors.All(e => e.ValidationErrorType.Value == "PERSONUSER_LIMIT" || e.ValidationErrorType.Value == "MINIMUM_MARGIN");

                        // Fehler existieren im Prozess
                        PopupYesNoHandler popupYesNoHandler = new PopupYesNoHandler(dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageValidateErrorsInProcessExisting"), dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionValidateErrors"));
                        popupYesNoHandler.Owner = owner;
                        popupYesNoHandler.ShowDialog();
                        // The user's Yes answer becomes showValidationErrors. A No still leaves
                        // canBeValidated false.
                        showValidationErrors = popupYesNoHandler.Yes;
                    }
                }
            }

            return canBeValidated;
        }

        /// <summary>
        /// Removes commands from every stored context menu, through their nested items, and then
        /// empties the list. The employment sidebar is cleaned up as well.
        /// </summary>
        public void CleanUpGarbage()
        {
            foreach (System.Windows.Controls.ContextMenu contextMenu in _contextMenus)
            {
                Auxiliaries.ClearCommandsForItemCollectionRecursive(contextMenu.Items);
            }
            _contextMenus.Clear();
            ProcessEmploymentSidebarDetails.CleanUpGarbage();
        }

        private void GridSplitterConnecteProcesses_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            try
            {
                // Stores the pixel widths of both columns in the configuration after a drag.
                // Width.Value is the numeric part of the GridLength.
                _dataCollection.Configuration.ProcessUserControlGridSplitterConnectedProcessesLeftWidth = ColumnConnectedProcessChilds.Width.Value;
                _dataCollection.Configuration.ProcessUserControlGridSplitterConnectedProcessesRightWidth = ColumnConnectedOrders.Width.Value;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Called after a command has run so the grid reflects its result.
        /// </summary>
        public void OnAfterCommandExecuted(ICommand command, CommandPostProcessorArgs args)
        {
            try
            {
                // Converting to a collective invoice always rebuilds the grid, whether or not the
                // command succeeded.
                if (command == ProcessCommands.ConvertToCollectiveInvoice)
                {
                    ReRenderDataGrid();
                }
                else
                {
                    if (args.Successfull)
                    {
                        ReRenderDataGrid();
                    }

                    // A Process in the DataContext is selected even when Successfull is false. The
                    // grid is rebuilt first on success, so the selection applies to the new rows.
                    if (args.DataContext is Process createdProcess)
                    {
                        SelectProcess(createdProcess);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
