/*
 * Decides whether a process may be exported after validation, then runs PDF, print and email
 * exports of processes. ProcessCanBeExported calls CheckProcessReview, which loads and validates
 * the process and asks the user whether to see the errors. The out flags from that check then
 * steer a chain of settings, a user right and the process variation. ExportPdfPrint loads
 * processes and routes them through ShowPdfHandler, which picks a single or multi-document dialog
 * and writes the background choice and printer name back into the shared configuration.
 * ExportEmail exports one process as a PDF and hands the resulting file to a MAPI mail popup.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    public class ExportHandlerController
    {

        /// <summary>
        /// Returns true at once when ShowValidationMessageOnExport is off, so no validation runs. A
        /// failed review is resolved in this order: the user wants to see the errors, the global
        /// allow setting, the FORCE_EXPORT right, the limit or margin state, then the variation.
        /// showValidationErrorResults is only ever set to true here and never cleared, so the
        /// caller's starting value survives every other path.
        /// </summary>
        public static bool ProcessCanBeExported(Window owner, DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.Process process, ref bool showValidationErrorResults)
        {
            var canBeExported = true;

            if (dataCollection.IxriNoSettings.ShowValidationMessageOnExport)
            {
                var limitOrMarginError = false;
                var showValidationErrors = false;
                var limitOrMarginErrorOnly = false;
                // A true return means no errors were found, or the variation is one that is not
                // validated, and leads straight to the final else.
                if (!ExportHandlerController.CheckProcessReview(owner, dataCollection, process, out showValidationErrors, out limitOrMarginError, out limitOrMarginErrorOnly))
                {
                    // The user answered yes in the review popup, so export stops and the caller is
                    // told to show the error list; no further permission checks run.
                    if (showValidationErrors)
                    {
                        canBeExported = false;
                        showValidationErrorResults = true;
                    }
                    else
                    {
                        if (dataCollection.IxriNoSettings.AllowProcessExportDespiteValidationErrors)
                        {
                            canBeExported = true;
                        }
                        else
                        {
                            // A user holding the PROCESS/FORCE_EXPORT right may export whatever
                            // errors were found.
                            if (UserRightsController.ProoveUserRight(dataCollection.Configuration, dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "FORCE_EXPORT"))
                                canBeExported = true;
                            else
                            {
                                // Any limit or margin error blocks export until the process limit
                                // is released, even when other error types are present as well.
                                if (limitOrMarginError && !process.LimitReleased)
                                {
                                    canBeExported = false;
                                    PopupControls.InformationDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageProcessValidationNotExportable"), dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageProcessValidationNotExportableHeadline"));
                                }
                                else
                                {
                                    // Reached with LimitReleased true or with no limit or margin
                                    // error. Example: only PERSONUSER_LIMIT and MINIMUM_MARGIN
                                    // errors with LimitReleased true export here, while
                                    // PERSONUSER_LIMIT plus another error type falls through to
                                    // the variation rules below.
                                    if (limitOrMarginErrorOnly && process.LimitReleased)
                                    {
                                        canBeExported = true;
                                    }
                                    else
                                    {
                                        if (process.ProcessVariation == DataWarehouse.Models.Enum.ProcessVariation.Offer || process.ProcessVariation == DataWarehouse.Models.Enum.ProcessVariation.Inquiry)
                                        {
                                            if (dataCollection.IxriNoSettings.AllowProcessExportDespiteValidationErrorsOffersInquiries)
                                            {
                                                canBeExported = true;
                                            }
                                            else
                                            {
                                                canBeExported = false;
                                                PopupControls.InformationDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageProcessValidationNotExportable"), dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageProcessValidationNotExportableHeadline"));
                                            }

                                        }
                                        else if (process.ProcessVariation == DataWarehouse.Models.Enum.ProcessVariation.Confirmation || process.ProcessVariation == DataWarehouse.Models.Enum.ProcessVariation.Order)
                                        {
                                            if (dataCollection.IxriNoSettings.AllowProcessExportDespiteValidationErrorsConfirmationsOrders)
                                            {
                                                canBeExported = true;
                                            }
                                            else
                                            {
                                                canBeExported = false;
                                                PopupControls.InformationDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageProcessValidationNotExportable"), dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageProcessValidationNotExportableHeadline"));
                                            }
                                        }
                                        else if (process.ProcessVariation == DataWarehouse.Models.Enum.ProcessVariation.DeliveryNote && process.DeliveryRelease)
                                        {
                                            canBeExported = true;
                                        }
                                        else
                                        {
                                            // Reached by delivery notes without DeliveryRelease
                                            // and by ReLi, invoices and credit notes, the
                                            // remaining variations that CheckProcessReview
                                            // validates.
                                            canBeExported = false;
                                            PopupControls.InformationDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageProcessValidationNotExportable"), dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageProcessValidationNotExportableHeadline"));
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {
                    canBeExported = true;
                }

            }

            return canBeExported;
        }

        /// <summary>
        /// Returns false only when validation yields at least one error; a null process or any
        /// variation outside the eight listed returns true with all out flags false. The out flags
        /// carry meaning only on a false return.
        /// </summary>
        public static bool CheckProcessReview(Window owner, DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.Process process, out bool showValidationErrors, out bool limitOrMarginError, out bool limitOrMarginErrorOnly)
        {
            var result = true;
            showValidationErrors = false;
            limitOrMarginError = false;
            limitOrMarginErrorOnly = false;

            if (process != null)
            {
                if (process.ProcessVariation == DataWarehouse.Models.Enum.ProcessVariation.Confirmation ||
                    process.ProcessVariation == DataWarehouse.Models.Enum.ProcessVariation.Offer ||
                    process.ProcessVariation == DataWarehouse.Models.Enum.ProcessVariation.Order ||
                    process.ProcessVariation == DataWarehouse.Models.Enum.ProcessVariation.Inquiry ||
                    process.ProcessVariation == DataWarehouse.Models.Enum.ProcessVariation.DeliveryNote ||
                    process.ProcessVariation == DataWarehouse.Models.Enum.ProcessVariation.ReLi ||
                    process.ProcessVariation == DataWarehouse.Models.Enum.ProcessVariation.Invoice ||
                    process.ProcessVariation == DataWarehouse.Models.Enum.ProcessVariation.CreditNote
                    )
                {
                    // Starts empty, so if loading or validation throws, the exception is logged,
                    // Count stays 0 and the method returns true.
                    List<DataWarehouse.Models.ValidationError> result1 = new List<DataWarehouse.Models.ValidationError>();
                    try
                    {

                        // The finally block closes this splash even when loading or validation
                        // throws.
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                        SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCheck"));

                        process.Load(true, true, false, false, false, false, false, false, false, false, true);
                        process.AugmentAll(dataCollection);

                        // The person is fetched from the DataCollection by the source hash code of
                        // the process person and passed to Validate in place of process.Person.
                        var person = dataCollection.GetPerson(process.Person.SourceHashcode, true);

                        result1 = DataWarehouse.Controller.ValidationController.Validate(dataCollection.Configuration, dataCollection.Client, process, process.ProcessType, process.ProcessVariation, process.Positions, person,
                            dataCollection.ArticleInstances,
                            dataCollection.TransportCollection,
                            process.ProcessDiscount,
                            process.EventCountry
                            );

                    }
                    catch (Exception ex)
                    {
                        ex.Log();

                    }
                    finally
                    {
                        SplashScreenFactory.StopSplashScreen();
                    }

                    if (result1.Count > 0)
                    {
                        result = false;

                        // Any is true when at least one error is a person/user limit or a minimum
                        // margin; All is true when every error is one of these two. Because Count
                        // > 0 here, All never sees an empty list. Example: [MINIMUM_MARGIN] gives
                        // true and true, while [MINIMUM_MARGIN, other] gives true and false.
                        limitOrMarginError = result1.Any(e => (e.ValidationErrorType.Value == "PERSONUSER_LIMIT" || e.ValidationErrorType.Value == "MINIMUM_MARGIN"));
                        limitOrMarginErrorOnly = result1.All(e => (e.ValidationErrorType.Value == "PERSONUSER_LIMIT" || e.ValidationErrorType.Value == "MINIMUM_MARGIN"));

                        // A modal yes/no popup owned by the caller's window; Yes means the user
                        // wants to see the errors rather than go on with the export.
                        var popup = new PopupYesNoHandler(dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageValidateErrorsInProcessExisting"), dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionValidateErrors"));
                        popup.Owner = owner;
                        popup.ShowDialog();
                        showValidationErrors = popup.Yes;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Loads the processes when loadProcesses is set, recalculates position display indexes and
        /// opens the export dialog under a loading splash. The return value starts as the first
        /// process Identifier and is replaced by the saved file path only when the single-document
        /// dialog saves. A null exportPdfType becomes Standard.
        /// </summary>
        public static string ExportPdfPrint(Window owner, DataCollection dataCollection, List<IxriNo.DataWarehouse.Models.Storable.Process> processes, int printPdfIndex, bool enablePrintOverride, ITabManager tabManager, string tabIdToRefresh, bool loadPosition = true, bool showOptions = true, bool loadProcesses = true, IxriNo.DataWarehouse.Models.Enum.ExportType exportType = IxriNo.DataWarehouse.Models.Enum.ExportType.Pdf, IxriNo.DataWarehouse.Models.Enum.ExportPdfType exportPdfType = null, bool includingAttachments = true)
        {
            string exportedFilePath = string.Empty;
            IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            try
            {
                if (loadProcesses)
                {
                    IxriNo.Visuals.Resources.SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                    foreach (var process in processes)
                    {
                        process.Load(true, loadPosition, true, false, false, false, false, false, true, false, true);
                        process.AugmentAll(dataCollection);
                    }
                }

                foreach (var process in processes)
                {
                    // Runs even when loadProcesses is false, so display indexes are recalculated
                    // on positions that were loaded earlier too.
                    DataWarehouse.Models.Storable.Position.CalculatePositionDisplayIndex(dataCollection.Configuration, process.Positions);
                }

                IxriNo.Visuals.Resources.SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                // Copies the processes into a list of IExportable, the type that ShowPdfHandler
                // takes.
                var listExportables = new List<DataWarehouse.Models.Export.IExportable>(processes);


                if (processes != null && processes.Count > 0)
                {
                    exportedFilePath = processes[0].Identifier;
                }

                if (exportPdfType == null)
                {
                    exportPdfType = DataWarehouse.Models.Enum.ExportPdfType.Standard;
                }

                // exportedFilePath is passed both in and out. The out value replaces it after the
                // call.
                // The splash screen is hidden while the export dialog may be open, so it cannot
                // sit over it.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                ShowPdfHandler(owner, dataCollection, printPdfIndex, enablePrintOverride, tabManager, tabIdToRefresh, showOptions, listExportables, exportedFilePath, exportType, exportPdfType, out exportedFilePath, includingAttachments);
                IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);



                if (tabManager != null)
                {
                    // Refreshes the grid of tabIdToRefresh after the dialog closes, whether or not
                    // anything was saved.
                    tabManager.RefreshDataGrid(tabIdToRefresh);
                }
            }
            finally
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
            }

            return exportedFilePath;
        }

        /// <summary>
        /// Exports exportables that are already prepared as Standard PDF, without loading, splash
        /// or tab refresh. The path starts as null, so the result stays null unless the
        /// single-document dialog saves a file.
        /// </summary>
        public static string ExportPdfPrint(Window owner, DataCollection dataCollection, List<DataWarehouse.Models.Export.IExportable> listExportables, int printPdfIndex, bool enablePrintOverride, ITabManager tabManager, string tabIdtoRefresh, bool showOptions = true)
        {
            string returnFilePath;
            ShowPdfHandler(owner, dataCollection, printPdfIndex, enablePrintOverride, tabManager, tabIdtoRefresh, showOptions, listExportables, null, DataWarehouse.Models.Enum.ExportType.Pdf, DataWarehouse.Models.Enum.ExportPdfType.Standard, out returnFilePath);
            return returnFilePath;
        }

        /// <summary>
        /// Uses PdfHandler when there is at most one exportable and the export is a PDF, or
        /// whenever printPdfIndex is 1; every other case opens PdfMultiHandler. Example: two
        /// processes with index 0 open the multi dialog, while the same two with index 1 open
        /// PdfHandler. PdfHandler always gets ExportType.Pdf and never sees exportPdfType.
        /// </summary>
        private static void ShowPdfHandler(Window owner, DataCollection dataCollection, int printPdfIndex, bool enablePrintOverride, ITabManager tabManager, string tabIdToRefresh, bool showOptions, List<DataWarehouse.Models.Export.IExportable> listExportables, string filePath, IxriNo.DataWarehouse.Models.Enum.ExportType exportType, IxriNo.DataWarehouse.Models.Enum.ExportPdfType exportPdfType, out string returnFilePath, bool includingAttachments = true)
        {
            var showBackground = GetShowBackground(dataCollection, printPdfIndex);
            if ((listExportables.Count <= 1 && exportType == DataWarehouse.Models.Enum.ExportType.Pdf) || printPdfIndex == 1)
            {
                var pdfHandler = new PdfHandler(dataCollection, owner, listExportables, printPdfIndex == 1, enablePrintOverride, showBackground, DataWarehouse.Models.Enum.ExportType.Pdf, includingAttachments);

                returnFilePath = filePath;
                // If the handler did not fully initialize, no dialog opens and returnFilePath
                // stays the path that was passed in.
                if (pdfHandler.FullyInitialized)
                {
                    pdfHandler.Owner = owner;
                    pdfHandler.PdfPrintSelector.SelectedIndex = printPdfIndex;
                    pdfHandler.PrinterName = GetLastUsedPrinterName(dataCollection);
                    pdfHandler.FilePath = filePath;
                    if (showOptions)
                    {
                        pdfHandler.ShowDialog();
                    }
                    else
                    {
                        // Without options the export runs at once and no dialog is shown.
                        pdfHandler.ShowOptions = false;
                        pdfHandler.DoExport();
                    }

                    // The background checkbox state is written back to configuration so the next
                    // call starts from it; only non-zero indexes also store the chosen printer.
                    if (printPdfIndex == 0)
                    {
                        dataCollection.Configuration.ShowBackgroundImageOnPdfProcess = pdfHandler.CheckboxPrintBackground.IsChecked.Value;

                    }
                    else
                    {
                        dataCollection.Configuration.ShowBackgroundImageOnPrintoutProcess = pdfHandler.CheckboxPrintBackground.IsChecked.Value;

                        SetLastUsedPrinterName(dataCollection, pdfHandler.PrinterName);
                    }

                    // The path is replaced by the written file only when the handler reports a
                    // save.
                    if (pdfHandler.Saved)
                    {
                        returnFilePath = pdfHandler.FilePath;
                    }
                }
            }
            else
            {
                var multiPdf = new PdfMultiHandler(dataCollection, owner, listExportables, printPdfIndex == 1, enablePrintOverride, showBackground, exportType, exportPdfType, includingAttachments);
                // A multi export never replaces the path and writes nothing back to configuration.
                returnFilePath = filePath;
                multiPdf.Owner = owner;
                multiPdf.ShowDialog();

            }
        }

        /// <summary>
        /// Index 0 selects the PDF background setting; every other index, including 1, selects the
        /// printout setting.
        /// </summary>
        private static bool GetShowBackground(DataCollection dataCollection, int pdfPrintSelectorSelectedIndex)
        {
            bool result = false;
            if (pdfPrintSelectorSelectedIndex == 0)
            {
                result = dataCollection.Configuration.ShowBackgroundImageOnPdfProcess;

            }
            else
            {
                result = dataCollection.Configuration.ShowBackgroundImageOnPrintoutProcess;
            }


            return result;
        }

        /// <summary>
        /// Falls back to the default printer name from a new PrinterSettings when configuration
        /// holds no stored printer.
        /// </summary>
        private static string GetLastUsedPrinterName(DataCollection dataCollection)
        {
            string result = string.Empty;

            if (!string.IsNullOrEmpty(dataCollection.Configuration.LastUsedPrinterProcess))
            {
                result = dataCollection.Configuration.LastUsedPrinterProcess;
            }

            if (string.IsNullOrEmpty(result))
            {
                PrinterSettings ps = new PrinterSettings();
                result = ps.PrinterName;
            }


            return result;
        }

        /// <summary>
        /// Null or empty names are ignored, so the stored printer is kept.
        /// </summary>
        private static void SetLastUsedPrinterName(DataCollection dataCollection, string printerName)
        {
            if (!string.IsNullOrEmpty(printerName))
            {
                dataCollection.Configuration.LastUsedPrinterProcess = printerName;
            }


        }

        /// <summary>
        /// Returns the MAPI code from SendMailPopup, or 0 when no mail popup was shown: an empty
        /// email after the validation popup, a null process, or no exported file. The export uses
        /// index 0, so the PDF background setting applies.
        /// </summary>
        public static int ExportEmail(Window owner, DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.Process process, string email, int printPdfIndex, bool enablePrintOverride, ITabManager tabManager, string tabIdToRefresh)
        {
            int mapiError = 0;
            if (string.IsNullOrEmpty(email))
            {
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorFormErrorEmail"));
            }
            else if (process != null && !string.IsNullOrEmpty(email))
            {
                // With options shown, the user may cancel. The path is then the process
                // Identifier, not a real file, and nothing is sent.
                var path = ExportHandlerController.ExportPdfPrint(owner, dataCollection, new List<IxriNo.DataWarehouse.Models.Storable.Process>() { process }, 0, enablePrintOverride, tabManager, tabIdToRefresh);
                // No mail is prepared unless the exported file exists on disk.
                if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
                {
                    return mapiError;
                }

                var mapi = new DataWarehouse.Controller.MAPI();
                mapi.AddAttachment(path);
                mapi.AddRecipientTo(email);
                // The subject is the process Identifier and the body is empty.
                mapiError = mapi.SendMailPopup(process.Identifier, string.Empty);

                // The email history entry is written after the popup, whatever code it returned.
                HistoryHandlerController.CreateHistoryExportedEmail(dataCollection, process.GetHistoryParticipatorType(dataCollection.Configuration), process, true);
            }

            return mapiError;
        }


    }
}
