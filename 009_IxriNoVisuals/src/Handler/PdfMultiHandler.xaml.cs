/*
 * Exports several objects as PDFs in one run. The constructor hands the objects to the embedded
 * print control, which renders a preview when the list is not empty. ButtonExportAll_Click reads
 * the template and the background option from that control, so the choices made in the preview
 * drive the whole batch. Each PDF is first written to a temporary file named by GetFileName, then
 * copied or mailed. Failures for single objects are collected, the batch goes on, and all failures
 * are shown together at the end; the window closes only when nothing failed.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Exports several objects at once: the embedded PDF print control offers the template and
    /// options (and previews), "export all" writes one PDF per object with the chosen template and
    /// then, by the export type, saves them into a folder or mails each process's PDF to its
    /// person (directly over the process's SMTP assignment, or through MAPI).
    /// </summary>
    public partial class PdfMultiHandler : Window
    {
        private readonly DataCollection _dataCollection;
        private readonly List<IExportable> _exportables;
        private readonly ExportType _exportType;
        private readonly ExportPdfType _exportPdfType;

        public RoutedCommand CommandClose = new RoutedCommand();

        public PdfMultiHandler(DataCollection dataCollection, Window owner, List<IExportable> exportables, bool print = false, bool enablePrintOverride = true,
            bool showBackground = true, ExportType exportType = ExportType.Pdf, ExportPdfType exportPdfType = null, bool includingAttachments = true)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            // A null list becomes an empty one, so an empty window opens without a preview.
            _exportables = exportables ?? new List<IExportable>();
            _exportType = exportType;
            // Without a PDF type the standard one is used for the mails.
            _exportPdfType = exportPdfType ?? ExportPdfType.Standard;

            TranslateControls();
            CommandBindings.Add(new CommandBinding(CommandClose, (sender, e) => Close()));
            ButtonClose.Command = CommandClose;
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandClose);

            ListBoxExportables.ItemsSource = _exportables;
            PdfPrintUserControl.Initialize(dataCollection, owner);
            PdfPrintUserControl.IncludingAttachments = includingAttachments;
            if (_exportables.Count > 0)
                PdfPrintUserControl.Render(_exportables, print, enablePrintOverride, showBackground, false);
        }

        private void TranslateControls()
        {
            // This translator is taken from the configuration rather than from the data
            // collection.
            ControlTranslator ct = ControlTranslator.Instance(_dataCollection.Configuration);
            Title = ct.TranslateCode("TitlePdfExport");
            // The button text follows the export type: export for a plain PDF, send mail for both
            // mail types.
            ButtonExportAll.Content = ct.TranslateCode(_exportType == ExportType.Pdf ? "ButtonExport" : "ButtonSendMail");
            ct.TranslateButton(ButtonClose, "ButtonClose");
        }

        /// <summary>
        /// The file name of an object's PDF: its file export settings' name, else its identifier.
        /// </summary>
        private string GetFileName(IExportable exportable)
        {
            // The name falls back to the process identifier, or for other objects to ExportName.
            // Invalid file name characters become underscores and ".pdf" is added unless present
            // in any case, so a name "A/B" becomes "A_B.pdf".
            var settings = FileExportSettings.GetFileExportSettingsForType(_dataCollection, exportable);
            string name = settings != null ? FileExportSettings.GetFileNameForExportable(_dataCollection, settings, exportable) : null;
            if (string.IsNullOrWhiteSpace(name))
                name = (exportable as Process)?.Identifier ?? exportable.ExportName;
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return name.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? name : name + ".pdf";
        }

        private void ButtonExportAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The template chosen in the print control is used for every object; without one,
                // a popup is shown and nothing is generated.
                var template = PdfPrintUserControl.DocumentTemplateComboBox.SelectedItem as Template;
                if (template == null)
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.GetTranslation("ErrorMessageNoTemplatesForOwner"), false);
                    return;
                }

                string targetFolder = null;
                if (_exportType == ExportType.Pdf)
                {
                    // A target folder is asked for only for plain PDF export; cancelling returns
                    // before any file is generated.
                    using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
                    {
                        if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                            return;
                        targetFolder = dialog.SelectedPath;
                    }
                }

                bool showBackground = PdfPrintUserControl.CheckboxPrintBackground.IsChecked == true;
                var errors = new StringBuilder();
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                try
                {
                    foreach (var exportable in _exportables)
                    {
                        string filePath = TempFileController.GetTempFileName(GetFileName(exportable));
                        // When generation fails, the error is recorded and the next object
                        // follows.
                        if (!ExportPdfPrintController.GeneratePdf(filePath, template, exportable, showBackground))
                        {
                            errors.AppendLine(exportable + ": " + _dataCollection.GetTranslation("ErrorMessagePdfExportFailed"));
                            continue;
                        }

                        string error = null;
                        string receiver;
                        // Packing lists and rapports are mailed to their process's person.
                        var process = exportable as Process ?? (exportable as PacklistExportable)?.Process ?? (exportable as RapportExportable)?.Process;
                        switch (_exportType)
                        {
                            case ExportType.Pdf:
                                // The temporary file is copied under its own name, overwriting a
                                // file of the same name in the folder.
                                File.Copy(filePath, Path.Combine(targetFolder, Path.GetFileName(filePath)), true);
                                break;
                            case ExportType.Mail_Direct:
                                if (process != null)
                                {
                                    // The SMTP assignment is matched by client and process
                                    // variation; if none matches, null is passed as smtp.
                                    var smtp = _dataCollection.SmtpAssignments.FirstOrDefault(s => s.Client == process.Client && s.ProcessVariation == process.ProcessVariation)?.Smtp;
                                    // When sending fails without an error text of its own, the
                                    // invalid address message with the receiver is recorded.
                                    if (!SendMailController.SendDirectProcessMail(_dataCollection, process, new List<string> { filePath }, smtp, _exportPdfType, out error, out receiver) && string.IsNullOrEmpty(error))
                                        error = _dataCollection.GetTranslation("ErrorMessageInvalidEmail") + " " + receiver;
                                }
                                break;
                            case ExportType.Mail_Mapi:
                                if (process != null)
                                {
                                    if (!SendMailController.SendMapiProcessMail(_dataCollection, process, new List<string> { filePath }, _exportPdfType, out error, out receiver) && string.IsNullOrEmpty(error))
                                        error = _dataCollection.GetTranslation("ErrorMessageInvalidEmail") + " " + receiver;
                                }
                                break;
                        }
                        if (!string.IsNullOrEmpty(error))
                            errors.AppendLine(exportable + ": " + error);
                    }
                }
                finally
                {
                    // The finally block stops the splash even when an exception interrupts the
                    // loop.
                    SplashScreenFactory.StopSplashScreen(true, this);
                }

                // With errors the window stays open and lists them; otherwise it closes.
                if (errors.Length > 0)
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errors.ToString(), false);
                else
                    Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any splash screen still showing is stopped, and the window is brought to the
                // front.
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // The print control is disposed before focus goes back to the owner.
                PdfPrintUserControl.Dispose();
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
