/*
 * Partial code-behind of the process tab that runs exports and imports for the selected process.
 * It exports packing lists, rapports and device checks to PDF, printer or mail, exports invoice
 * book and open equipment lists, and opens the import wizards. The packing list and rapport
 * exports share one flow: a validation gate, loading the process behind a splash screen, building
 * an exportable, then showing a PdfHandler or PdfMultiHandler. Background-image choices and
 * last-used printers are read from the shared Configuration before each export and written back
 * afterwards, keyed by PDF versus printout and by grouped versus not grouped.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;


using Microsoft.Extensions.DependencyInjection;

using CyraRex.Handler;
using CyraRex.Ribbon;

using PositionSubGroup = IxriNo.DataWarehouse.Models.Storable.PositionSubGroup;


using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Effects;
using AvalonDock.Layout;
using Button = System.Windows.Controls.Button;
using Clipboard = System.Windows.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using TabControl = System.Windows.Controls.TabControl;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;
using MessageBox = System.Windows.MessageBox;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for ProcessUserControl.xaml
    /// </summary>
    public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor
    {
        /// <summary>
        /// Exports a packing list of the given PacklistType for one process.
        /// pdfPrintSelectorSelectedIndex 0 means PDF and 1 means printout, and filteredPositions
        /// narrows which positions go into the list. A null process makes the method do nothing.
        /// Every exception is logged rather than rethrown, and the finally block closes the splash
        /// screen on every path.
        /// </summary>
        public static void PackingListExportPdfPrintExecuted(Window owner, DataCollection dataCollection,
            Process process, int pdfPrintSelectorSelectedIndex, PacklistType packlistType, bool showOptions,
            ExportType exportType = ExportType.Pdf, List<Position> filteredPositions = null)
        {
            try
            {
                if (process != null)
                {
                    var processValidationSuccessfull = true;

                    // Validation runs only when the setting asks for it; with the setting off,
                    // processValidationSuccessfull keeps its initial true and the export goes
                    // ahead unchecked.
                    if (dataCollection.IxriNoSettings.ShowValidationMessageOnExport)
                    {
                        bool anySevereness;
                        bool anyFailure;
                        bool anyWarning;

                        // CheckProcessReview returning true means the review passed. When it
                        // returns false, the out flags decide whether the export is blocked or let
                        // through.
                        if (!CheckProcessReview(owner, dataCollection, process, out anySevereness, out anyFailure,
                                out anyWarning))
                        {
                            // Severe findings always block the export, whatever the settings or
                            // user rights are, and open the process wizard on its review so the
                            // user can see the problems.
                            if (anySevereness)
                            {
                                processValidationSuccessfull = false;

                                var wizard = new ProcessHandler(dataCollection, process)
                                {
                                    Owner = owner
                                };
                                // The review is checked before Show, so the wizard opens with the
                                // findings already in place; Show is non-modal, so this method
                                // carries on and returns without exporting.
                                wizard.CheckReview();
                                wizard.Show();
                            }
                            else if (!dataCollection.IxriNoSettings.AllowProcessExportDespiteValidationErrors &&
                                     !UserRightsController.ProoveUserRight(dataCollection.Configuration,
                                         dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "FORCE_EXPORT")
                                     && process.ProcessVariation != ProcessVariation.Offer
                                     && process.ProcessVariation != ProcessVariation.Inquiry
                                     && process.ProcessVariation != ProcessVariation.Confirmation
                                     && process.ProcessVariation != ProcessVariation.Order)
                            {
                                // Reached only when the global override is off, the user lacks the
                                // PROCESS/FORCE_EXPORT right, and the process is not an Offer,
                                // Inquiry, Confirmation or Order. Example: an Order with errors
                                // that are not severe skips this branch and is exported anyway.
                                processValidationSuccessfull = false;
                                PopupControls.InformationDialogue(owner, dataCollection.Configuration,
                                    dataCollection.Configuration.TranslationCollection.GetTranslation(
                                        "ErrorMessageProcessValidationNotExportable"),
                                    dataCollection.Configuration.TranslationCollection.GetTranslation(
                                        "ErrorMessageProcessValidationNotExportableHeadline"));
                            }
                            else
                            {
                                // Errors that are not severe but are allowed by the setting, the
                                // user right or the process variation still let the export
                                // through.
                                processValidationSuccessfull = true;
                            }
                        }
                        else
                        {
                            processValidationSuccessfull = true;
                        }
                    }

                    if (processValidationSuccessfull)
                    {
                        var exportables = new List<IExportable>();
                        // The splash screen covers the loading steps below and is stopped before
                        // any dialog opens, so it never sits over the export dialog.
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Search, null,
                            null, null, null, false);
                        SplashScreenFactory.SetCurrentStateInfo(
                            dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                        // The rapport export passes the same set of load flags; the device-check
                        // export passes a different, shorter set.
                        process.Load(true, true, true, false, false, false, false, true, false,
                            true);
                        // The display index needs the loaded positions and subgroups, so this call
                        // must come after Load.
                        Position.CalculatePositionDisplayIndex(dataCollection.Configuration, process.Positions,
                            process.PositionSubGroups);


                        // Builds the follow-up network over the loaded positions, so it also
                        // depends on Load having run first.
                        var nodeNetworkBuilder =
                            new PositionFollowUpNodeNetworkStorer(dataCollection.Client);
                        nodeNetworkBuilder.Load(process.Positions);

                        // Each connection first loads its articles from the client and then
                        // augments them with the in-memory article instances, in that order.
                        foreach (var nodeConnection in nodeNetworkBuilder.NodeNetwork.NodeConnections)
                        {
                            nodeConnection.LoadArticles(dataCollection.Client);
                            nodeConnection.AugmentArticles(dataCollection.ArticleInstances);
                        }

                        // This is a hard cast, so a network of any other type throws
                        // InvalidCastException; the outer catch logs it and the export stops.
                        process.FollowUpPositionNodeNetwork = (BasicNodeNetwork<Position, PositionFollowUpNodeConnection>)nodeNetworkBuilder.NodeNetwork;

                        var packlistExportable = new PacklistExportable();
                        packlistExportable.Process = process;
                        packlistExportable.PackListType = packlistType;
                        // The grouped article list is built from the process after the node
                        // network is attached, and filteredPositions is passed straight through.
                        packlistExportable.SourcePacklistArticles =
                            ProcessPacklistController.CreateGroupedPacklistArticlesForProcess(
                                dataCollection, process, packlistType, filteredPositions);
                        exportables.Add(packlistExportable);


                        // Stopped here, before any dialog opens; the finally block stops it again,
                        // which also covers the exception paths above.
                        SplashScreenFactory.StopSplashScreen();

                        // Regular (not grouped) selects the non-grouped settings. Every other PacklistType
                        // counts as grouped, both here and for the printer name.
                        var showBackgroundImage =
                            GetShowBackgroundPacklist(dataCollection, pdfPrintSelectorSelectedIndex,
                                (packlistType != PacklistType.Regular));

                        // Only ExportType.Pdf goes to PdfHandler, which covers both PDF and
                        // printout through the selector index. Every other type, such as the mail
                        // variants, goes to PdfMultiHandler.
                        if (exportType == ExportType.Pdf)
                        {
                            // The flag pdfPrintSelectorSelectedIndex == 1 marks a printout. The
                            // background default comes from the configuration slot chosen above.
                            var pdfHandler = new PdfHandler(dataCollection, owner, exportables,
                                pdfPrintSelectorSelectedIndex == 1, true, showBackgroundImage, exportType);

                            // When the handler did not finish initializing, nothing is shown or
                            // saved, and no setting is written back.
                            if (pdfHandler.FullyInitialized)
                            {
                                pdfHandler.Owner = owner;
                                // The selector is set again after construction so the dialog opens
                                // on the mode the caller asked for.
                                pdfHandler.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;
                                // Uses the grouped or not-grouped last-used printer slot, falling
                                // back to the system default printer.
                                pdfHandler.PrinterName =
                                    GetLastUsedPrinterNamePacklist(dataCollection, packlistType);

                                // The short variants pass showOptions false and export at once,
                                // skipping the dialog.
                                if (showOptions)
                                {
                                    pdfHandler.ShowDialog();
                                }
                                else
                                {
                                    pdfHandler.ShowOptions = false;
                                    pdfHandler.DoExport();
                                }

                                // Writes the checkbox state after the dialog closes or DoExport
                                // returns, into the slot that was read before. The next export of
                                // the same kind then starts with the user's last choice.
                                SetShowBackgroundPacklist(dataCollection, pdfPrintSelectorSelectedIndex,
                                    (packlistType != PacklistType.Regular),
                                    pdfHandler.CheckboxPrintBackground.IsChecked.Value);

                                // The printer is saved only for index 1 exactly, while the
                                // background getters and setters treat any index other than 0 as a
                                // printout. Example: index 2 uses the printout background slot but
                                // stores no printer.
                                if (pdfPrintSelectorSelectedIndex == 1)
                                {
                                    SetLastUsedPrinterNamePacklist(dataCollection, pdfHandler.PrinterName,
                                        (packlistType != PacklistType.Regular));
                                }

                                // History and the printed flag are written only when the handler
                                // reports a saved export, not when the dialog is cancelled.
                                if (pdfHandler.Saved)
                                {
                                    HistoryHandlerController.CreateHistoryExported(dataCollection,
                                        process.GetHistoryParticipatorType(dataCollection.Configuration), process, true);
                                    // Sets the flag in memory, persists it with
                                    // UpdatePacklistPrinted, and then recalculates the process
                                    // progress, in that order.
                                    process.PacklistPrinted = true;
                                    process.UpdatePacklistPrinted();
                                    StoringProcessor.UpdateProcessProgressPrecalculated(dataCollection,
                                        process);
                                }
                            }
                        }
                        else
                        {
                            // On this path, this method persists no background or printer choice
                            // and writes no history entry.
                            var pdfMultiHandler = new PdfMultiHandler(dataCollection, owner, exportables,
                                pdfPrintSelectorSelectedIndex == 1, true, showBackgroundImage, exportType,
                                ExportPdfType.PackingList);
                            pdfMultiHandler.Owner = owner;
                            // This dialog is always modal and is shown even when showOptions is
                            // false.
                            pdfMultiHandler.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors from loading, the node-network cast or the dialogs all end here and are
                // only logged.
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Picks one of four configuration flags from two choices. Index 0 reads the PDF flag and
        /// any other index reads the printout flag, and groupArticles picks between grouped and
        /// not-grouped. Example: index 1 with groupArticles false reads
        /// ShowBackgroundImageOnPrintoutNonGroupedPackingList.
        /// </summary>
        private static bool GetShowBackgroundPacklist(DataCollection dataCollection, int pdfPrintSelectorSelectedIndex,
            bool groupArticles)
        {
            var showBackgroundImage = false;

            if (groupArticles)
            {
                if (pdfPrintSelectorSelectedIndex == 0)
                {
                    showBackgroundImage = dataCollection.Configuration.ShowBackgroundImageOnPdfPackingList;
                }
                else
                {
                    showBackgroundImage = dataCollection.Configuration.ShowBackgroundImageOnPrintoutPackingList;
                }
            }
            else
            {
                if (pdfPrintSelectorSelectedIndex == 0)
                {
                    showBackgroundImage =
                        dataCollection.Configuration.ShowBackgroundImageOnPdfNonGroupedPackingList;
                }
                else
                {
                    showBackgroundImage =
                        dataCollection.Configuration.ShowBackgroundImageOnPrintoutNonGroupedPackingList;
                }
            }

            return showBackgroundImage;
        }

        /// <summary>
        /// The rapport commands map to the export as follows: PDF uses index 0, print uses index 1,
        /// and the mail variants keep index 0 but change the ExportType. A selection that is not a
        /// Process becomes null, and the export then does nothing.
        /// </summary>
        private void CommandExportPdfRapportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            RapportExportPdfPrintExecuted(_owner, _dataCollection, _selectedItem as Process, 0, true);
        }

        private void CommandExportPdfDirectMailRapportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            RapportExportPdfPrintExecuted(_owner, _dataCollection, _selectedItem as Process, 0, true,
                ExportType.Mail_Direct);
        }

        private void CommandExportPdfMapiRapportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            RapportExportPdfPrintExecuted(_owner, _dataCollection, _selectedItem as Process, 0, true,
                ExportType.Mail_Mapi);
        }


        private void CommandExportPrintRapportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            RapportExportPdfPrintExecuted(_owner, _dataCollection, _selectedItem as Process, 1, true);
        }

        /// <summary>
        /// The short print passes showOptions false, so the rapport is printed straight away
        /// without the options dialog.
        /// </summary>
        private void CommandExportPrintRapportShortExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            RapportExportPdfPrintExecuted(_owner, _dataCollection, _selectedItem as Process, 1, false);
        }

        /// <summary>
        /// Exports the invoice book for the selected items. The false argument here and the true
        /// argument in the per-branch command below are the only difference between the two
        /// commands.
        /// </summary>
        private void CommandExportOutgoingInvoiceBookPdfExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Search, null,
                    null, null, null, false);
                // The splash screen is already showing while the entries are collected, and the
                // finally block always closes it.
                var iExportables = ProcessInvoiceBookEntryHelperController.GetInvoiceBookEntryExportProcess(
                    _selectedItems,
                    false);

                // A null or empty result is skipped silently, with no dialog and no message.
                if (iExportables != null && iExportables.Count > 0)
                {
                    ExportHandlerController.ExportPdfPrint(_owner, _dataCollection, iExportables, 0, true,
                        TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }


        /// <summary>
        /// Same flow as the invoice book export above, except that true is passed to build the
        /// entries per branch.
        /// </summary>
        private void CommandExportOutgoingInvoiceBookPerBranchPdfExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Search, null,
                    null, null, null, false);

                var iExportables = ProcessInvoiceBookEntryHelperController.GetInvoiceBookEntryExportProcess(
                    _selectedItems, true);

                if (iExportables != null && iExportables.Count > 0)
                {
                    ExportHandlerController.ExportPdfPrint(_owner, _dataCollection, iExportables, 0, true,
                        TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Same flow as the invoice book exports, but with open-equipment entries for the selected
        /// items.
        /// </summary>
        private void CommandExportOpenEquipmentPdfExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Search, null,
                    null, null, null, false);

                var iExportables = ProcessOpenEquipmentHelperController.GetOpenEquipmentExportProcess(_selectedItems,
                    false);

                if (iExportables != null && iExportables.Count > 0)
                {
                    ExportHandlerController.ExportPdfPrint(_owner, _dataCollection, iExportables, 0, true,
                        TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Exports the rapport of one process to PDF, printer or mail, with the same validation
        /// gate, splash handling and settings round-trip as the packing list export. It differs in
        /// building no node network, passing no subgroups, keeping separate background and printer
        /// settings, and writing only a history entry after a save.
        /// </summary>
        public static void RapportExportPdfPrintExecuted(Window owner, DataCollection dataCollection,
            Process process,
            int pdfPrintSelectorSelectedIndex, bool showOptions, ExportType exportType = ExportType.Pdf)
        {
            try
            {
                if (process != null)
                {
                    var processValidationSuccessfull = true;

                    // Same gate as the packing list export: severe findings open the wizard, while
                    // other errors block only when the setting, the user right and the process
                    // variation all disallow the export.
                    if (dataCollection.IxriNoSettings.ShowValidationMessageOnExport)
                    {
                        bool anySevereness;
                        bool anyFailure;
                        bool anyWarning;

                        if (!CheckProcessReview(owner, dataCollection, process, out anySevereness, out anyFailure,
                                out anyWarning))
                        {
                            if (anySevereness)
                            {
                                processValidationSuccessfull = false;

                                var wizard = new ProcessHandler(dataCollection, process)
                                {
                                    Owner = owner
                                };
                                wizard.CheckReview();
                                wizard.Show();
                            }
                            else if (!dataCollection.IxriNoSettings.AllowProcessExportDespiteValidationErrors &&
                                     !UserRightsController.ProoveUserRight(dataCollection.Configuration,
                                         dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "FORCE_EXPORT")
                                     && process.ProcessVariation != ProcessVariation.Offer
                                     && process.ProcessVariation != ProcessVariation.Inquiry
                                     && process.ProcessVariation != ProcessVariation.Confirmation
                                     && process.ProcessVariation != ProcessVariation.Order)
                            {
                                processValidationSuccessfull = false;
                                PopupControls.InformationDialogue(owner, dataCollection.Configuration,
                                    dataCollection.Configuration.TranslationCollection.GetTranslation(
                                        "ErrorMessageProcessValidationNotExportable"),
                                    dataCollection.Configuration.TranslationCollection.GetTranslation(
                                        "ErrorMessageProcessValidationNotExportableHeadline"));
                            }
                            else
                            {
                                processValidationSuccessfull = true;
                            }
                        }
                        else
                        {
                            processValidationSuccessfull = true;
                        }
                    }

                    if (processValidationSuccessfull)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Search, null,
                            null, null, null, false);
                        SplashScreenFactory.SetCurrentStateInfo(
                            dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                        // Must run before RapportExportable is created, so the exportable sees the
                        // loaded positions.
                        process.Load(true, true, true, false, false, false, false, true, false,
                            true);

                        // The display index is worked out after Load, on the loaded positions.
                        // Unlike the packing list export, no subgroups are passed here.
                        Position.CalculatePositionDisplayIndex(dataCollection.Configuration, process.Positions, null);

                        // The rapport is built while the splash screen is still up, and the splash
                        // screen is stopped before any dialog opens.
                        var rapportExportable = new RapportExportable(process);

                        SplashScreenFactory.StopSplashScreen();

                        var showBackgroundImage =
                            GetShowBackgroundRapport(dataCollection, pdfPrintSelectorSelectedIndex);

                        // Only ExportType.Pdf uses PdfHandler with the settings round-trip; the
                        // mail types go to PdfMultiHandler further down.
                        if (exportType == ExportType.Pdf)
                        {
                            var pdfHandler = new PdfHandler(dataCollection, owner, new List<IExportable>()
                            {
                                rapportExportable
                            }, pdfPrintSelectorSelectedIndex == 1, true, showBackgroundImage, exportType);

                            if (pdfHandler.FullyInitialized)
                            {
                                pdfHandler.Owner = owner;
                                pdfHandler.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;
                                pdfHandler.PrinterName = GetLastUsedPrinterNameRapport(dataCollection);

                                if (showOptions)
                                {
                                    pdfHandler.ShowDialog();
                                }
                                else
                                {
                                    pdfHandler.ShowOptions = false;
                                    pdfHandler.DoExport();
                                }

                                // The rapport background choice has no grouped or not-grouped
                                // split; only PDF versus printout decides the slot.
                                SetShowBackgroundRapport(dataCollection, pdfPrintSelectorSelectedIndex,
                                    pdfHandler.CheckboxPrintBackground.IsChecked.Value);

                                if (pdfPrintSelectorSelectedIndex == 1)
                                {
                                    SetLastUsedPrinterNameRapport(dataCollection, pdfHandler.PrinterName);
                                }

                                // A saved rapport adds a history entry but sets no printed flag
                                // and recalculates no progress, unlike the packing list.
                                if (pdfHandler.Saved)
                                {
                                    HistoryHandlerController.CreateHistoryExported(dataCollection,
                                        process.GetHistoryParticipatorType(dataCollection.Configuration), process, true);
                                }
                            }
                        }
                        else
                        {
                            // The mail export always shows a modal dialog, and on this path this
                            // method persists neither printer nor background choice.
                            var pdfMultiHandler = new PdfMultiHandler(dataCollection, owner, new List<IExportable>()
                            {
                                rapportExportable
                            }, pdfPrintSelectorSelectedIndex == 1, true, showBackgroundImage, exportType,
                                ExportPdfType
                                    .Rapport);
                            pdfMultiHandler.Owner = owner;
                            pdfMultiHandler.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Index 0 reads the PDF rapport flag and any other index reads the printout flag.
        /// </summary>
        private static bool GetShowBackgroundRapport(DataCollection dataCollection, int pdfPrintSelectorSelectedIndex)
        {
            var showBackgroundImage = false;

            if (pdfPrintSelectorSelectedIndex == 0)
            {
                showBackgroundImage = dataCollection.Configuration.ShowBackgroundImageOnPdfRapport;
            }
            else
            {
                showBackgroundImage = dataCollection.Configuration.ShowBackgroundImageOnPrintoutRapport;
            }

            return showBackgroundImage;
        }

        /// <summary>
        /// Mirrors GetShowBackgroundRapport, so a value written here is read back by the next
        /// export in the same mode.
        /// </summary>
        private static void SetShowBackgroundRapport(DataCollection dataCollection, int pdfPrintSelectorSelectedIndex,
            bool showBackground)
        {
            if (pdfPrintSelectorSelectedIndex == 0)
            {
                dataCollection.Configuration.ShowBackgroundImageOnPdfRapport = showBackground;
            }
            else
            {
                dataCollection.Configuration.ShowBackgroundImageOnPrintoutRapport = showBackground;
            }
        }

        /// <summary>
        /// Returns the stored rapport printer, or the system default printer from a new
        /// PrinterSettings when none is stored.
        /// </summary>
        private static string GetLastUsedPrinterNameRapport(DataCollection dataCollection)
        {
            var printerName = string.Empty;

            if (!string.IsNullOrEmpty(dataCollection.Configuration.LastUsedPrinterRapport))
            {
                printerName = dataCollection.Configuration.LastUsedPrinterRapport;
            }

            // Catches both a null and an empty stored name, so an empty string never reaches the
            // handler from the configuration.
            if (string.IsNullOrEmpty(printerName))
            {
                var settings = new PrinterSettings();
                printerName = settings.PrinterName;
            }

            return printerName;
        }

        /// <summary>
        /// A null or empty name is ignored, so a cancelled or printer-less dialog never clears the
        /// stored printer.
        /// </summary>
        private static void SetLastUsedPrinterNameRapport(DataCollection dataCollection, string printerName)
        {
            if (!string.IsNullOrEmpty(printerName))
            {
                dataCollection.Configuration.LastUsedPrinterRapport = printerName;
            }
        }


        /// <summary>
        /// Chooses the stored printer by packing list kind: any type other than Regular uses the
        /// grouped slot, and Regular uses the not-grouped slot. If the chosen slot is empty, the
        /// code does not try the other slot.
        /// </summary>
        private static string GetLastUsedPrinterNamePacklist(DataCollection dataCollection, PacklistType packlistType)
        {
            var printerName = string.Empty;

            // Example: a grouped type with an empty grouped slot fails this test and the next one
            // (which needs Regular), so it falls through to the default printer.
            if (packlistType != PacklistType.Regular && !string.IsNullOrEmpty(dataCollection.Configuration.LastUsedPrinterPackingList ))
            {
                printerName = dataCollection.Configuration.LastUsedPrinterPackingList;
            }
            else if (packlistType == PacklistType.Regular && !string.IsNullOrEmpty(dataCollection.Configuration.LastUsedPrinterNonGroupedPackingList))
            {
                printerName = dataCollection.Configuration.LastUsedPrinterNonGroupedPackingList;

            }

            // This fallback is reached when the matching slot is null or empty.
            if (string.IsNullOrEmpty(printerName))
            {
                var settings = new PrinterSettings();
                printerName = settings.PrinterName;
            }

            return printerName;
        }

        /// <summary>
        /// groupArticles picks the slot: true for grouped, false for Regular (not grouped). An empty name
        /// leaves both slots as they are.
        /// </summary>
        private static void SetLastUsedPrinterNamePacklist(DataCollection dataCollection, string printerName, bool groupArticles)
        {
            if (!string.IsNullOrEmpty(printerName))
            {
                if (groupArticles)
                {
                    dataCollection.Configuration.LastUsedPrinterPackingList = printerName;
                }
                else
                {
                    dataCollection.Configuration.LastUsedPrinterNonGroupedPackingList = printerName;
                }
            }
        }

        /// <summary>
        /// Mirrors GetShowBackgroundPacklist: the same pair of index and groupArticles picks the
        /// same one of the four flags, so what is stored here is what the next export of that kind
        /// reads.
        /// </summary>
        private static void SetShowBackgroundPacklist(DataCollection dataCollection, int pdfPrintSelectorSelectedIndex,
            bool groupArticles, bool showBackground)
        {
            if (groupArticles)
            {
                if (pdfPrintSelectorSelectedIndex == 0)
                {
                    dataCollection.Configuration.ShowBackgroundImageOnPdfPackingList = showBackground;
                }
                else
                {
                    dataCollection.Configuration.ShowBackgroundImageOnPrintoutPackingList = showBackground;
                }
            }
            else
            {
                if (pdfPrintSelectorSelectedIndex == 0)
                {
                    dataCollection.Configuration.ShowBackgroundImageOnPdfNonGroupedPackingList = showBackground;
                }
                else
                {
                    dataCollection.Configuration.ShowBackgroundImageOnPrintoutNonGroupedPackingList =
                        showBackground;
                }
            }
        }

        /// <summary>
        /// Device checks use index 0 for PDF and index 1 for printing, with no options flag and no
        /// export type.
        /// </summary>
        private void CommandExportPdfDeviceChecksExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DeviceChecksExportPdfPrintExecuted(_owner, _dataCollection, _selectedItem as Process, 0);
        }

        private void CommandExportPrintDeviceChecksExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DeviceChecksExportPdfPrintExecuted(_owner, _dataCollection, _selectedItem as Process, 1);
        }

        /// <summary>
        /// Unlike the rapport and packing list exports, device checks skip the validation gate and
        /// leave the output dialog to DeviceCheckExportController. This method only loads the
        /// process and wraps it in a one-item list.
        /// </summary>
        public static void DeviceChecksExportPdfPrintExecuted(Window owner, DataCollection dataCollection,
            Process process,
            int pdfPrintSelectorSelectedIndex)
        {
            try
            {
                if (process != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Search, null,
                        null, null, null, false);
                    SplashScreenFactory.SetCurrentStateInfo(
                        dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                    // Passes nine load flags, where the rapport and packing list exports pass ten;
                    // the third flag is false here.
                    process.Load(true, true, false, false, false, false, false, true, false);

                    // Called while the splash screen is still showing; it is closed only in the
                    // finally block after the controller returns.
                    DeviceCheckExportController.DeviceChecksExportPdfPrint(owner, dataCollection,
                        new List<Process>()
                        {
                            process
                        }, pdfPrintSelectorSelectedIndex);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Opens the case configurator non-modally, so the command returns at once; only errors
        /// during construction or Show are logged here.
        /// </summary>
        private void CommandOpenCaseConfiguratorExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var dialogue = new CaseConfiguratorHandler
                {
                    Owner = _owner
                };
                dialogue.Show();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandImportRealizzerFileExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                HandleImportRealizzerFile();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Public so that callers can pass a file path, which goes straight to the wizard; the
        /// command handler passes none. The other importers below always pass null.
        /// </summary>
        public void HandleImportRealizzerFile(string file = null)
        {
            try
            {
                // The wizard is shown non-modally and owned by the tab's window, so errors inside
                // the running wizard do not reach this catch.
                var wizardHandler = new ProcessImportHandler(_owner, _dataCollection,
                    ProcessImportType.Realizzer, file)
                {
                    Owner = _owner
                };
                wizardHandler.Show();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// The Pytha, EasyRaum, LiNear and SketchUp commands differ from one another only in the
        /// ProcessImportType they pass.
        /// </summary>
        private void CommandImportPythaFileExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                var wizardHandler = new ProcessImportHandler(_owner, _dataCollection,
                    ProcessImportType.Pytha, null)
                {
                    Owner = _owner
                };
                wizardHandler.Show();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandImportEasyRaumFileExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                var wizardHandler = new ProcessImportHandler(_owner, _dataCollection,
                    ProcessImportType.EasyRaum, null)
                {
                    Owner = _owner
                };
                wizardHandler.Show();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandImportLiNearFileExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                var wizardHandler = new ProcessImportHandler(_owner, _dataCollection,
                    ProcessImportType.LiNear, null)
                {
                    Owner = _owner
                };
                wizardHandler.Show();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandImportSketchUpFileExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                var wizardHandler = new ProcessImportHandler(_owner, _dataCollection,
                    ProcessImportType.SketchUp, null)
                {
                    Owner = _owner
                };
                wizardHandler.Show();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Shared body of the process export commands: the index picks PDF (0) or printout (1), and
        /// includingAttachments lets the commands leave attachments out.
        /// </summary>
        private void ExportPdfPrintExecuted(int pdfPrintSelectorSelectedIndex, bool showOptions, ExportType exportType, bool includingAttachments = true)
        {
            try
            {
                // Runs only while the ribbon's export button is enabled and something is selected,
                // so keyboard commands cannot export while the button is disabled.
                if (Ribbon.ExportPrintButton.IsEnabled && _selectedItem != null)
                {
                    // Passes the whole selection in _selectedItems, not only the single
                    // _selectedItem that the guard checks.
                    ExportPdfPrint(_owner, _dataCollection, _selectedItems, pdfPrintSelectorSelectedIndex, false,
                        showOptions, true, exportType, null, includingAttachments);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Copies every Process in the selection; items of other types are filtered out by OfType.
        /// </summary>
        private void CommandCopyProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ProcessCommands.Copy_Executed(this, e, _selectedItems.OfType<Process>());
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                // Stops the splash screen in finally, whether the copy succeeds or throws.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Copies the selected process's identifier as plain text to the clipboard.
        /// </summary>
        private void CommandCopyProcessIdentifierExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A selection that is not a Process, a null selection, or a null Identifier makes
                // this line throw; the catch logs it and the clipboard is left unchanged.
                Clipboard.SetText(((Process)_selectedItem).Identifier);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }


        /// <summary>
        /// The process export commands map as follows: print uses 1, PDF uses 0, direct mail uses 0
        /// with Mail_Direct, and each WithoutAttachments variant passes false. All of them show the
        /// options dialog.
        /// </summary>
        private void ExportPrintProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExportPdfPrintExecuted(1, true, ExportType.Pdf);
        }
        private void ExportPrintProcessWithoutAttachmentsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExportPdfPrintExecuted(1, true, ExportType.Pdf, false);
        }

        private void PdfExportProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExportPdfPrintExecuted(0, true, ExportType.Pdf);
        }

        private void PdfExportProcessWithoutAttachmentsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExportPdfPrintExecuted(0, true, ExportType.Pdf, false);
        }

        /// <summary>
        /// Direct mail keeps index 0 and differs from the PDF export only in its ExportType.
        /// </summary>
        private void PdfDirectMailExportProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExportPdfPrintExecuted(0, true, ExportType.Mail_Direct);
        }


        private void PdfDirectMailExportProcessWithoutAttachmentsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExportPdfPrintExecuted(0, true, ExportType.Mail_Direct, false);
        }
    }
}
