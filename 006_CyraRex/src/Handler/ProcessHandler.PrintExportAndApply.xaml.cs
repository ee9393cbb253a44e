/*
 * Runs the export, print, convert, reminder, save, cancel, apply and tab-change commands of the
 * process editing window. Almost every command handler first calls Save(). Only when Save returns
 * true and _process is set does it pass _dataCollection and CurrentStorable to a
 * ProcessUserControl export routine, with a print selector index, a packing-list type and
 * optionally a mail export type. Save chooses between a full save and a status-only save through
 * _saveOnlyProcessStatus. It then syncs reminders, progress, booked quantities, import history and
 * window titles. Apply saves, rebuilds the PDF previews through GenerateProcessPdfPreview with
 * _applyExecuting raised, and locks the client and variation selectors; handler exceptions are
 * logged and not rethrown.
 */
using IxriNo.Core.Models;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using CyraRex.Models;
using CyraRex.Resources;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace CyraRex.Handler
{
    public partial class ProcessHandler : Window, IStorableHandler<Process>
    {
        /// <summary>
        /// Grouped-by-trade packing list, sent as direct mail, with selector index 0 and the export
        /// options shown (the true argument).
        /// </summary>
        private void ButtonExportPdfDirectMailGroupedByTragePackagingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Saving first means the exported document is built from the stored state; when
                // Save returns false nothing is exported.
                if (Save())
                {
                    if (_process != null)
                    {
                        ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedByTrade, true, ExportType.Mail_Direct);
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception is logged and swallowed, so the window stays open and usable.
                exception.Log();
            }
        }
        /// <summary>
        /// Same packing list as the direct-mail variant, but handed to ExportType.Mail_Mapi.
        /// </summary>
        private void ButtonExportPdfMapiGroupedByTragePackagingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                    {
                        ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.GroupedByTrade, true, ExportType.Mail_Mapi);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Unlike the mail variants, no export type argument is passed here.
        /// </summary>
        private void ButtonExportPdfNonGroupedPackagingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                        ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.Regular, true);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Ungrouped (Regular) packing list sent as direct mail; only the PacklistType differs from
        /// the grouped-by-trade direct-mail handler.
        /// </summary>
        private void ButtonExportPdfDirectMailNonGroupedPackagingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                    {
                        ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.Regular, true, ExportType.Mail_Direct);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        /// <summary>
        /// Ungrouped packing list handed to ExportType.Mail_Mapi.
        /// </summary>
        private void ButtonExportPdfMapiNonGroupedPackagingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                    {
                        ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 0, PacklistType.Regular, true, ExportType.Mail_Mapi);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Report export with selector index 0 and options shown, passed as named arguments and
        /// without an export type.
        /// </summary>
        private void ButtonExportPdfRapport_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                    {
                        ProcessUserControl.RapportExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, pdfPrintSelectorSelectedIndex: 0, showOptions: true);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        /// <summary>
        /// The device-checks routine takes no showOptions argument, unlike the packing-list and
        /// report routines.
        /// </summary>
        private void ButtonExportPdfDeviceChecks_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                    {
                        ProcessUserControl.DeviceChecksExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, pdfPrintSelectorSelectedIndex: 0);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        /// <summary>
        /// Excel export does not use ProcessUserControl. It opens a modal CSV/Excel dialog for the
        /// process and writes history only when the dialog reports a save.
        /// </summary>
        private void ButtonExportExcel_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                    {
                        // The dialog takes a collection of IExportable, so the single process is
                        // wrapped in a one-element list.
                        List<IExportable> list = new List<IExportable>();
                        list.Add(_process);
                        CSVAndExcelHandler csvAndExcelHandler = new CSVAndExcelHandler();
                        csvAndExcelHandler.InitializeExcelMode(_dataCollection, list);
                        // Owner is set before ShowDialog so the modal dialog belongs to this
                        // window.
                        csvAndExcelHandler.Owner = this;
                        csvAndExcelHandler.ShowDialog();
                        // Saved is read after ShowDialog returns; if the user cancels the dialog,
                        // no export history is written.
                        if (csvAndExcelHandler.Saved)
                        {
                            // The history participator type is taken from the process itself,
                            // using the current configuration.
                            HistoryHandlerController.CreateHistoryExported(_dataCollection, _process.GetHistoryParticipatorType(_dataCollection.Configuration), _process);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        /// <summary>
        /// Report export as direct mail: the same call as the plain report export, plus
        /// ExportType.Mail_Direct.
        /// </summary>
        private void ButtonExportPdfDirectMailRapport_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                    {
                        ProcessUserControl.RapportExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, pdfPrintSelectorSelectedIndex: 0, showOptions: true, ExportType.Mail_Direct);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        /// <summary>
        /// Report export handed to ExportType.Mail_Mapi.
        /// </summary>
        private void ButtonExportPdfMapiRapport_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                    {
                        ProcessUserControl.RapportExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, pdfPrintSelectorSelectedIndex: 0, showOptions: true, ExportType.Mail_Mapi);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Prints the packing list grouped by sub-group, with the export options shown.
        /// </summary>
        private void ButtonExportPrintPackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    // Print handlers pass selector index 1 where the PDF export handlers pass 0;
                    // here the list is grouped by sub-group.
                    if (_process != null)
                        ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 1, PacklistType.GroupedBySubGroup, true);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Packing list grouped by article group, with selector index 1 and options shown.
        /// </summary>
        private void ButtonExportPrintSummarizedPackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                        ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 1, PacklistType.GroupedByArticleGroup, true);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        /// <summary>
        /// Packing list grouped by sub-group and trade together, with selector index 1.
        /// </summary>
        private void ButtonExportPrintGroupedBySubGroupAndTradePackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                        ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 1, PacklistType.GroupedBySubGroupAndTrade, true);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Grouped-by-trade packing list with selector index 1 and no mail export type.
        /// </summary>
        private void ButtonExportPrintGroupedByTragePackagingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                        ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 1, PacklistType.GroupedByTrade, true);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Ungrouped (Regular) packing list with selector index 1.
        /// </summary>
        private void ButtonExportPrintNonGroupedPackagingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {

                    if (_process != null)
                        ProcessUserControl.PackingListExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 1, PacklistType.Regular, true);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }

        }

        /// <summary>
        /// Report with selector index 1 and options shown, passed positionally.
        /// </summary>
        private void ButtonExportPrintRapport_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                        ProcessUserControl.RapportExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 1, true);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Device checks with selector index 1.
        /// </summary>
        private void ButtonExportPrintDeviceChecks_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                        ProcessUserControl.DeviceChecksExportPdfPrintExecuted(this, _dataCollection, CurrentStorable, 1);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Converts the saved process into a Letter. It uses detailed conversion and otherwise
        /// ConvertProcess's defaults: not full, not silent, and opened afterwards.
        /// </summary>
        private void ButtonConvertToLetter_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    if (_process != null)
                        ConvertProcess(_process, ProcessVariation.Letter, useDetailedConversion: true);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Bundles the flags into ConvertProcessOptions and leaves the conversion to
        /// ProcessUIController. It returns that controller's success value; the created process
        /// comes back only through the out parameter.
        /// </summary>
        private bool ConvertProcess(Process source, ProcessVariation targetVariation, bool fullConversion = false, bool silentMode = false, bool openAfterConversion = true, Warehouse filterWarehouse = null, bool useDetailedConversion = true)
        {
            Process targetProcess = null;
            // OpenAfterConversion is forced off in silent mode. For example, silentMode true with
            // openAfterConversion true gives false, and silentMode false with openAfterConversion
            // true gives true.
            var options = new ConvertProcessOptions
            {
                UseDetailedConversion = useDetailedConversion,
                OpenAfterConversion = !silentMode && openAfterConversion,
                FilterWarehouse = filterWarehouse,
                FullConversion = fullConversion,
                SilentConversion = silentMode,
            };
            return ProcessUIController.ConvertProcess(this, _dataCollection, source, targetVariation, out targetProcess, options);
        }

        private void CommandShowErrorSolutions_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The error-solution browser is shown with Show, not ShowDialog, so it stays open
                // alongside the editor and is owned by it.
                var errorSolutionBrowser = new ServiceModelErrorSolutionBrowser(_dataCollection);
                errorSolutionBrowser.Owner = this;
                errorSolutionBrowser.Show();
            }

            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// A reminder is offered only for a process that is already stored; for a new or missing
        /// process the command does nothing.
        /// </summary>
        private void CommandCreateReminder_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_process != null && _process.IsStored)
                {
                    // NewReminderHandler receives this window both as a constructor argument and
                    // as Owner.
                    NewReminderHandler newReminderHandler = new NewReminderHandler(this, _dataCollection, ReminderType.Reminder)
                    {
                        Owner = this
                    };

                    // The reminder is filled from the process before the modal dialog opens.
                    newReminderHandler.SetValuesFromProcess(_dataCollection, _process);
                    newReminderHandler.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves and closes. The window closes only when Save returns true; otherwise it stays open
        /// with its edits.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();

                if (Save())
                {
                    // Saved is set before Close so it is already true when the window closes.
                    Saved = true;
                    Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
            finally
            {
                // The finally block stops the splash screen on success, on a failed save and after
                // a logged exception alike.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The change flag is reset before any cleanup and before Close.
                this.ResetHasChangedFlag();

                // A new Confirmation that has never been exported is discarded on cancel, but only
                // when the setting allows delivery notes without assigning devices. In() with a
                // single value amounts to an equality check.
                if (_dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices && _isNew && _process != null
                    && !_process.IsExported && !_process.WasExported
                    && _process.ProcessVariation.In(ProcessVariation.Confirmation))
                {
                    // The process is flagged deleted, its rental information is cancelled, and it
                    // is removed from the collection before HandleStorable processes it; the
                    // process grid is then refreshed.
                    _process.IsDeleted = true;
                    DeviceMovementController.CancelRentalInformation(_dataCollection, _process);
                    _dataCollection.Processes.Remove(_process);
                    StoringProcessor.HandleStorable(_process);
                    TabManager.GetInstantiatedTabManager().RefreshDataGridNow(TabManagerTabs.Process.StringValue, true);
                }

                Close();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Public entry point for the apply command; all work is in Apply.
        /// </summary>
        public void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            Apply();
        }

        /// <summary>
        /// Saves without closing, then refreshes the previews and locks the client and variation
        /// selectors.
        /// </summary>
        private void Apply()
        {
            // Equivalent to `_process == null || !_process.IsArchived`: archived processes are
            // never applied, while a null process still reaches Save.
            if (_process == null ||
                (_process != null && !_process.IsArchived))
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen();
                    // _applyExecuting is read by GenerateProcessPdfPreview, where it becomes the
                    // keepLanguage flag of the live render and an argument to AugmentForm.
                    _applyExecuting = true;

                    if (Save())
                    {
                        Saved = true;

                        // The preview is generated after the save so it reflects the stored state.
                        GenerateProcessPdfPreview(CurrentStorable);
                        DocumentUserControl.RenderRequiredDocumentUserControls();

                        // The splash screen is stopped here before Activate brings the window
                        // forward; the finally block stops it again.
                        SplashScreenFactory.StopSplashScreen();

                        Activate();

                        // After a successful apply the client and variation can no longer be
                        // changed, and the controls are shown or hidden for the current variation.
                        ApplyButton.IsEnabled = true;

                        ProcessHandlerGeneralTabUserControl.ComboBoxClient.IsEnabled = false;
                        ProcessHandlerGeneralTabUserControl.ProcessVariationComboBox.IsEnabled = false;
                        this.HandleVisibilityForVariation(CurrentStorable.ProcessVariation);

                        // The flag is cleared only on this success path.
                        _applyExecuting = false;
                    }
                }
                catch (Exception exception)
                {
                    exception.Log(CurrentStorable);
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen();
                }
            }
        }

        /// <summary>
        /// Refreshes two previews. If the additional workspace PDF preview tab is open, that tab is
        /// augmented. The inline PdfPrintUserControl is updated only while it is visible.
        /// </summary>
        private void GenerateProcessPdfPreview(Process process)
        {
            if(TabManager.GetInstantiatedTabManager().IsOpen(TabManagerTabs.AdditionalWorkspacePdfPrintPreview))
            {
                TabManager.GetInstantiatedTabManager().AdditionalWorkspacePdfPrintPreviewUserControlInstance.AugmentForm(process, ProcessHandlerPositionsTabUserControl.ComboBoxLanguage.SelectedItem as LanguageItem, _applyExecuting, OpenReviewTab);
            }
            
            // flag stays null when no stored-document branch applies; otherwise it holds the
            // Render result. Null leads to a live render of the process.
            bool? flag = null;
            if (PdfPrintUserControl.Visibility == Visibility.Visible)
            {
                // For incoming invoices and credit notes, the receipt document is shown instead of
                // a generated PDF, unless forced live preview is checked.
                if (PdfPrintUserControl.CheckBoxForceLivePreview.IsChecked != true && process.ProcessVariation.In(ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote))
                {
                    // If the process has no receipt document yet, the document currently selected
                    // in the general tab is shown instead.
                    if (process.ReceiptDocument == null && ProcessHandlerGeneralTabUserControl.ReceiptDocumentUserControl.SelectedDocument != null)
                    {
                        flag = PdfPrintUserControl.Render(ProcessHandlerGeneralTabUserControl.ReceiptDocumentUserControl.SelectedDocument, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("InformationPreviewIncomingReceipt"), _process.Identifier));
                    }
                    else
                    {
                        flag = PdfPrintUserControl.Render(process.ReceiptDocument, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("InformationPreviewIncomingReceipt"), process.Identifier));
                    }
                }
                else if (PdfPrintUserControl.CheckBoxForceLivePreview.IsChecked != true && process.ProcessVariation.In(ProcessVariation.Inquiry))
                {
                    // An Inquiry previews its Offer document.
                    flag = PdfPrintUserControl.Render(process.Offer, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("InformationPreviewOffer"), process.Identifier));
                }
                else if (PdfPrintUserControl.CheckBoxForceLivePreview.IsChecked != true && process.ProcessVariation.In(ProcessVariation.Order))
                {
                    // An Order previews its order confirmation, falling back to the selected
                    // document the same way as receipts.
                    if (process.OrderConfirmation == null && ProcessHandlerGeneralTabUserControl.OrderConfirmationDocumentUserControl.SelectedDocument != null)
                    {
                        flag = PdfPrintUserControl.Render(ProcessHandlerGeneralTabUserControl.OrderConfirmationDocumentUserControl.SelectedDocument, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("InformationPreviewOrder"), _process.Identifier));
                    }
                    else
                    {
                        flag = PdfPrintUserControl.Render(process.OrderConfirmation, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("InformationPreviewOrder"), process.Identifier));
                    }
                }
                // This pair of checks amounts to flag == false. When the document render fails,
                // forced live preview is turned on, so later calls skip the document branches and
                // render live.
                if (flag.HasValue)
                {
                    bool? flag2 = flag;
                    bool value = false;
                    if (flag2.GetValueOrDefault() == value && flag2.HasValue)
                    {
                        PdfPrintUserControl.CheckBoxForceLivePreview.IsChecked = true;
                    }
                }
                else
                {
                    // Live render of the process as a one-element list: not printed, print
                    // override enabled, and keepLanguage set to _applyExecuting.
                    PdfPrintUserControl.RenderDispatched(new List<IExportable> { process }, print: false, enablePrintOverride: true, keepLanguage: _applyExecuting);
                }
            }
        }

        private void PdfPrintUserControl_ForceLivePreviewCheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Toggling forced live preview rebuilds the preview for the current process.
                GenerateProcessPdfPreview(CurrentStorable);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged is a bubbling routed event, so selectors nested inside the tabs
                // also raise it; the Source check restricts handling to the tab control itself.
                if (_isInitialized && e.Source == TabControl)
                {
                    // Validation runs only for non-archived processes; a null CurrentStorable
                    // counts as not archived.
                    if (!(CurrentStorable?.IsArchived ?? false))
                    {
                        if (e.RemovedItems != null && e.RemovedItems.Count > 0)
                        {
                            // This is an exact type comparison, so subclasses of TabItem are not
                            // treated as tabs here.
                            if (e.RemovedItems[0].GetType() == typeof(TabItem))
                            {
                                var actualString = string.Empty;

                                // Leaving the process tab while it is invalid sends the user back
                                // to it and shows the validation text that TabProcessIsValid wrote
                                // into actualString. The return skips all later refreshes.
                                if ((TabItem)e.RemovedItems[0] == TabItemProcess &&
                                !ProcessHandlerGeneralTabUserControl.TabProcessIsValid(ref actualString, false, !_dataCollection.IxriNoSettings.ProcessAutoCommission))
                                {
                                    TabControl.SelectedItem = TabItemProcess;
                                    TabControl.Focus();
                                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, actualString);
                                    return;
                                }
                            }
                        }
                    }

                    if (e.RemovedItems != null && e.RemovedItems.Count > 0)
                    {
                        // Leaving the position calculation tab refreshes the positions grid and
                        // recalculates prices with the current discount.
                        TabItem tabItem = e.RemovedItems[0] as TabItem;
                        if (tabItem != null && tabItem == TabItemPositionCalculation)
                        {
                            ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions();
                            ProcessHandlerPositionsTabUserControl.CalculateAndRenderPrices(ProcessHandlerPositionsTabUserControl.Positions, ProcessHandlerPositionsTabUserControl.ProcessDiscount);
                        }
                    }

                    // The review control gets its process lazily on the first tab change after it
                    // is found empty.
                    if (ProcessHandlerReviewTabUserControl.Process == null)
                    {
                        ProcessHandlerReviewTabUserControl.Process = _process;
                    }

                    if (e.AddedItems != null && e.AddedItems.Count > 0)
                    {
                        // TimeSpan.TotalSeconds is the whole elapsed time, so any gap longer than
                        // 2 seconds allows the refresh. The refresh of the tab being entered is
                        // throttled through this check.
                        if (!_lastSelectionChanged.HasValue || (_lastSelectionChanged.HasValue && (DateTime.Now - _lastSelectionChanged.Value).TotalSeconds > 2))
                        {

                            // Only the review, position calculation and status tabs have an entry
                            // refresh; other tabs still update the timestamp.
                            if (e.AddedItems[0] == TabItemReview)
                            {
                                ProcessHandlerReviewTabUserControl.CheckReview();
                            }
                            else if (e.AddedItems[0] == TabItemPositionCalculation)
                            {
                                PositionCalculationUserControl.CalculateSummaryValues();
                            }
                            else if (e.AddedItems[0] == TabItemProcessStatus)
                            {
                                ProcessStatusUserControl.Refresh(_process);
                            }

                            // The timestamp is updated only when a refresh ran. For example, with
                            // switches at 0 s, 1.5 s and 2.5 s: the first refreshes because no
                            // timestamp exists, the second is skipped (1.5 is not above 2), and
                            // the third refreshes (2.5 since 0 s).
                            _lastSelectionChanged = DateTime.Now;
                        }
                    }

                    // Once the window has been shown, every tab change locks the variation and
                    // client selectors again.
                    if (_windowShown)
                    {
                        ProcessHandlerGeneralTabUserControl.ProcessVariationComboBox.IsEnabled = false;
                        ProcessHandlerGeneralTabUserControl.ComboBoxClient.IsEnabled = false;
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        public void PreselectVariation(ProcessVariation variation)
        {
            // The variation is set and locked in one step, so the user cannot change it
            // afterwards.
            ProcessHandlerGeneralTabUserControl.ProcessVariationComboBox.SelectedItem = variation;
            ProcessHandlerGeneralTabUserControl.ProcessVariationComboBox.IsEnabled = false;
        }

        public void SelectPositions(IEnumerable<Position> positions)
        {
            // Forwarded unchanged to the positions tab.
            ProcessHandlerPositionsTabUserControl.SelectPositions(positions);
        }

        /// <summary>
        /// Returns whether the process was stored. The follow-up steps after the save run whether
        /// or not it succeeded.
        /// </summary>
        public bool Save()
        {
            bool success = false;
            // Checked means Standard; unchecked or indeterminate (null) means
            // SaveProcessReserveArticles, because only the value true selects Standard.
            var behaviour = CheckBoxApplyWithoutAutoReservation.IsChecked == true ? ProcessHandlerSaveBehaviour.Standard : ProcessHandlerSaveBehaviour.SaveProcessReserveArticles;

            // When _saveOnlyProcessStatus is set, only the post-print status save runs instead of
            // the full process save.
            if (!_saveOnlyProcessStatus)
            {
                success = SaveFullProcess(behaviour);
            }
            else
            {
                success = SaveProcessPostPrint();
            }

            // The reminder grid is augmented for the process only once; later saves skip this step
            // through IsAugmentedForProcess.
            if (!ReminderGridUserControl.IsAugmentedForProcess)
            {
                ReminderGridUserControl.AugmentForProcess(_process);
                ReminderGridUserControl.IsEnabled = true;
            }

            // Precalculated progress and booked incoming quantities are updated after every Save
            // call, successful or not.
            StoringProcessor.UpdateProcessProgressPrecalculated(_dataCollection, CurrentStorable);
            ProcessController.UpdateBookedComingQuantityForArticles(CurrentStorable);

            // A successful save after a file import adds one history entry that names the file.
            // Clearing the name afterwards stops later saves from adding the entry again.
            if (success && !string.IsNullOrEmpty(ProcessHandlerPositionsTabUserControl.LastImportedFileName))
            {
                var history = HistoryHandlerController.PrepareHistoryEdited(_dataCollection, HistoryParticipatorType.Process, _process);
                history.Source.OverrideName = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("HistoryFileImport"), ProcessHandlerPositionsTabUserControl.LastImportedFileName);
                HistoryHandlerController.AddHistory(_dataCollection, history);
                ProcessHandlerPositionsTabUserControl.LastImportedFileName = null;
            }

            // Window titles are refreshed after every Save call, successful or not.
            SetWindowTitles(_dataCollection, _process);
            return success;
        }
    }
}
