/*
 * Shows the outcome of a CSV import in a dialog. The constructor loads the text of a log file into
 * a text box and, when an error CSV exists, shows its file name and leaves the download button
 * enabled. The Close button and Escape both run one command that deletes the log and error files
 * and then closes the window. The download command copies the error CSV to a location the user
 * picks. Both paths are kept in fields so the commands can use them after construction.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for CsvImportResultHandler.xaml
    /// </summary>
    public partial class CsvImportResultHandler : Window
    {
        private DataCollection _dataCollection;

        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandDownloadErrorFile = new RoutedCommand();
        private ControlTranslator _controlTranslator;

        private string _logFilePath;
        private string _errorCsvFilePath;

        public CsvImportResultHandler(DataCollection dataCollection, string logFilePath, string errorCsvFilePath)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            // The translator is assigned before TranslateControls runs, because that method reads
            // this field.
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            TranslateControls();
            HandleCommandBindings();

            _logFilePath = logFilePath;
            _errorCsvFilePath = errorCsvFilePath;

            // If there is no log file, the text box keeps whatever the XAML gives it. Otherwise
            // the whole file is read in one call.
            if (File.Exists(logFilePath))
            {
                string log = File.ReadAllText(logFilePath);
                TextBoxName.Text = log;
            }

            if (File.Exists(errorCsvFilePath))
            {
                TextBoxCsvErrorFile.Text = Path.GetFileName(errorCsvFilePath);
            }
            else
            {
                // With no error file, the download button is disabled and dimmed to half opacity
                // so it looks unavailable.
                ButtonDownloadMicro.IsEnabled = false;
                ButtonDownloadMicro.Opacity = 0.5;
            }
        }

        public void HandleCommandBindings()
        {
            // The Close button and the Escape key share CommandCancel, so both take the same
            // delete-then-close path in ButtonCancel_Click.
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingCancel);
            ButtonClose.Command = CommandCancel;
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

            CommandBinding commandBindingDownloadErrorFile = new CommandBinding(CommandDownloadErrorFile, ButtonDownloadMicro_Click);
            this.CommandBindings.Add(commandBindingDownloadErrorFile);
            ButtonDownloadMicro.Command = CommandDownloadErrorFile;
        }

        private void TranslateControls()
        {
            this.Title = _controlTranslator.TranslateCode("TitleCsvImportResult");
            _controlTranslator.TranslateLabel(LabelLog, "FormLog");
            _controlTranslator.TranslateLabel(LabelCsvErrorFile, "FormCsvErrorFile");
            ButtonDownloadMicro.ToolTip = _controlTranslator.TranslateCode("ToolTipDownloadCsvErrorFile");
            _controlTranslator.TranslateButton(ButtonClose, "ButtonClose");
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If either delete throws, the catch logs it and Close is skipped, so the window
                // stays open. Closing through the title bar does not come here, so the files are
                // left in place in that case.
                if (File.Exists(_logFilePath))
                {
                    File.Delete(_logFilePath);
                }

                if (File.Exists(_errorCsvFilePath))
                {
                    File.Delete(_errorCsvFilePath);
                }

                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonDownloadMicro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (File.Exists(_errorCsvFilePath))
                {
                    var saveDlg = new Microsoft.Win32.SaveFileDialog();
                    saveDlg.DefaultExt = ".csv";
                    saveDlg.Filter = "CSV (*.csv)|*.csv|All (*.*)|*.*";
                    saveDlg.AddExtension = true;
                    saveDlg.OverwritePrompt = true;
                    // ShowDialog returns a nullable bool, and only true (the user confirmed a file
                    // name) leads to the copy.
                    if ((bool)saveDlg.ShowDialog())
                    {
                        // Overwrite is passed as true because OverwritePrompt has already asked
                        // the user about replacing an existing file.
                        File.Copy(_errorCsvFilePath, saveDlg.FileName, true);
                    }
                }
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
                // Loaded stops any splash screen first and then brings this dialog to the front.
                SplashScreenFactory.StopSplashScreen(true);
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
                // Once the dialog has closed, focus goes back to the owning window, if one was
                // set.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
