/*
 * A window that prints one RTF template as a PDF for every process of a chosen process variation
 * into a chosen folder. A checkbox can limit this to non-DE persons whose country belongs to a
 * country group. The button handler validates the inputs, asks for confirmation, builds the
 * process list, exports each process with progress shown, reports failures, and then opens the
 * folder. The configuration value LastUsedPrintDocumentProcess is set to the template for the
 * duration of the run and restored afterwards.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using process = System.Diagnostics.Process;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für RescueMeMassPrintHandler.xaml
    /// </summary>
    public partial class RescueMeMassPrintHandler : Window
    {
        /// <summary>
        /// Offers process variations ordered by value and only non-archived RTF templates ordered
        /// by name.
        /// </summary>
        public RescueMeMassPrintHandler()
        {
            InitializeComponent();

            ComboBoxProcessVariation.ItemsSource = StaticTranslatableEnumCollection<ProcessVariation>.GetObjects().OrderBy(pv => pv.Value);
            ComboBoxTemplate.ItemsSource = DataCollection.CurrentInstance.Templates.Where(t => !t.IsArchived && t.TemplateDataType == TemplateDataType.Rtf).OrderBy(t => t.Name);

            

        }



        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Kept so the finally block can restore the setting, whether the run succeeds or
            // throws.
            var savedProcess = DataCollection.CurrentInstance.Configuration.LastUsedPrintDocumentProcess;

            try
            {
                var processVariation = ComboBoxProcessVariation.SelectedItem as ProcessVariation;
                var template = ComboBoxTemplate.SelectedItem as Template;
                // An indeterminate checkbox (null) counts as unchecked.
                var fiscalUnityOnly = (CheckBoxFiscalUnity.IsChecked == null) ? false : (bool)CheckBoxFiscalUnity.IsChecked;
                var path = TextBoxPath.Text;

                // The handler does nothing unless a variation and a template are selected and the
                // path names an existing folder.
                if (processVariation != null && template != null && !string.IsNullOrEmpty(path) && Directory.Exists(path))
                {
                    DataCollection.CurrentInstance.Configuration.LastUsedPrintDocumentProcess = template.Hashcode;

                    if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, "Do you really want to print the template for all processes of the selected type?", "Really?") == MessageBoxResult.OK)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                        int totalCount = 0;
                        ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, processVariation.SingleObjectToList(), null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out totalCount, null);

                        // Because && binds tighter than ||, a process is kept when the checkbox is
                        // off, or when the person is outside DE and the country has at least one
                        // country group.
                        var processes = DataCollection.CurrentInstance.Processes
                            .Where(p => p.ProcessVariation == processVariation 
                            && (!fiscalUnityOnly || p.Person.Country != Country.DE && DataCollection.CurrentInstance.GetCountryGroupsOfCountry(p.Person.Country).Count > 0)).ToList();
                        

                        SplashScreenFactory.StopSplashScreen();

                        // When no process matches, nothing is exported, but the folder is still
                        // opened below.
                        if (processes.Count > 0)
                        {
                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                            SplashScreenFactory.SetProgress(0, processes.Count);

                            List<Process> notPrintedProcesses = new List<Process>();
                            // Export settings are taken from the first process and reused for all
                            // of them, since all share the selected variation.
                            var fileExportSettings = FileExportSettings.GetFileExportSettingsForType(DataCollection.CurrentInstance, processes.First());

                            int count = 0;
                            foreach (var process in processes)
                            {
                                try
                                {
                                    // count is incremented before the export, so the progress
                                    // still advances after an exception. Example: with 10
                                    // processes, if the third one throws, the progress goes from 2
                                    // to 4 at the next one.
                                    count++;
                                    var fileName = FileExportSettings.GetFileNameForExportable(DataCollection.CurrentInstance, fileExportSettings, process) + ".pdf";
                                    process.Load();
                                    if (!ExportPdfPrintController.GeneratePdf(Path.Combine(path, fileName), template, process))
                                    {
                                        notPrintedProcesses.Add(process);
                                    }
                                    SplashScreenFactory.SetProgress(count, processes.Count);
                                }
                                catch (Exception exception)
                                {
                                    // The process is logged and the loop continues with the next
                                    // one. Only processes whose export returned false are
                                    // collected for the popup.
                                    ExceptionLog.Log(exception);
                                }
                            }

                            if (notPrintedProcesses.Count > 0)
                            {
                                foreach (var process in notPrintedProcesses)
                                {
                                    ExceptionLog.Log("Template not created for: " + process.Identifier + ", " + process.Hashcode);
                                }

                                PopupControls.ErrorDialogue(this, DataCollection.CurrentInstance.Configuration, "Some processes couldn't be exported, have a look into the log-file for detailed information.", string.Format("Failed Processes: {0}", notPrintedProcesses.Count));
                            }
                            
                        }

                        // The alias refers to System.Diagnostics.Process, which opens the target
                        // folder through the shell.
                        process.Start(path); 
                        SplashScreenFactory.StopSplashScreen();
                    }

                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                // Runs on every exit path, including early returns and exceptions. It restores the
                // saved setting, closes any splash screen and resets the title.
                DataCollection.CurrentInstance.Configuration.LastUsedPrintDocumentProcess = savedProcess;
                SplashScreenFactory.StopSplashScreen();

                this.Title = "Rescue Me";

            }

        }

        private void Window_Closed(object sender, EventArgs e)
        {

        }
    }
}
