/*
 * A WPF dialog that asks for a date range, a technician deployment report type and a folder path,
 * and exposes them as properties. Initialize fills in defaults: the start date is the first day of
 * the current month, the end date is its last day, and the report type list offers two choices.
 * The constructor can then hide the report type controls or replace both dates with today. Saving
 * validates every field and copies the values into Start, End, ReportType and Path. After a valid
 * save it sets Saved and closes; otherwise it shows an error dialog. All labels and messages are
 * looked up through DataCollection.CurrentInstance.
 */
#pragma warning disable CS1591
#pragma warning disable CS0108
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Handles the selection of a time range and the corresponding local folder path while exposing properties holding the corresponding data values.
    /// </summary>
    public partial class TimeRangeFolderPathSelectionTechnicianDeploymentHandler : Window
    {
        #region Commands

        public RoutedCommand CommandSelectPath = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        #endregion
        #region Constructors

        public TimeRangeFolderPathSelectionTechnicianDeploymentHandler(bool reportTypeIsMandatory, bool currentDateAsDefault = false)
        {
            Initialize();

            // Set after Initialize, which does not read it; only FormIsValid uses it later.
            _reportTypeIsMandatory = reportTypeIsMandatory;
            // When the report type is optional, both its label and its combo box are collapsed, so
            // the user cannot pick one.
            if (!reportTypeIsMandatory)
            {
                LabelReportType.Visibility = Visibility.Collapsed;
                ComboBoxReportType.Visibility = Visibility.Collapsed;
            }

            if (currentDateAsDefault)
            {
                // This overrides the month range from Initialize, so both pickers start on today.
                DatePickerStart.SelectedDate = DateTime.Now;
                DatePickerEnd.SelectedDate = DateTime.Now;
            }
        }

        private void Initialize()
        {
            InitializeComponent();
            // The start date is day 1 of the current month.
            this.DatePickerStart.SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            // DaysInMonth gives the last day, so in a 30-day month the end date is day 30.
            this.DatePickerEnd.SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));

            List<TechnicianDeploymentReportType> reportTypes = new List<TechnicianDeploymentReportType>();
            reportTypes.Add(TechnicianDeploymentReportType.ReportI);
            reportTypes.Add(TechnicianDeploymentReportType.ReportII);
            // Only these two report types can be selected; the combo box starts with nothing
            // selected.
            this.ComboBoxReportType.ItemsSource = reportTypes;

            TranslateControls();
            HandleCommandBindings();
        }

        private void HandleCommandBindings()
        {
            // Create a CommandBinding for the new functionality
            CommandBinding commandBindingSelectPath = new CommandBinding(
                CommandSelectPath,
                new ExecutedRoutedEventHandler(CommandSelectPath_Executed));

            // Register the command binding with the Window
            this.CommandBindings.Add(commandBindingSelectPath);

            // Tie the execution of the command to a button
            ButtonSelectPath.Command = CommandSelectPath;

            CommandBinding commandBindingSave = new CommandBinding(
                CommandSave,
                new ExecutedRoutedEventHandler(ButtonSave_Click));

            // Register the command binding with the Window
            this.CommandBindings.Add(commandBindingSave);

            // Tie the execution of the command to a button
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(
                CommandCancel,
                new ExecutedRoutedEventHandler(ButtonCancel_Click));

            // Register the command binding with the Window
            this.CommandBindings.Add(commandBindingCancel);

            // Tie the execution of the command to a button
            ButtonCancel.Command = CommandCancel;

            // Only Ctrl+Return is mapped to save here, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

        }

        private void TranslateControls()
        {
            // Some translation keys are shared with other time-range dialogs; only the report type
            // label has its own key.
            this.Title = DataCollection.CurrentInstance.GetTranslation("TitleTimeRangeFolderPathHandler");

            this.LabelStart.Content = DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerStartLabel");
            this.LabelEnd.Content = DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerEndLabel");
            this.LabelReportType.Content = DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathSelectionTechnicianDeploymentHandlerReportTypeLabel");
            this.LabelPath.Content = DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerPathLabel");

            this.ButtonSave.Text = DataCollection.CurrentInstance.GetTranslation("ButtonSave");
            this.ButtonCancel.Text = DataCollection.CurrentInstance.GetTranslation("ButtonCancel");

        }

        #endregion

        /// <summary>
        /// When true, FormIsValid rejects a form with no report type selected.
        /// </summary>
        private bool _reportTypeIsMandatory;

        public bool Saved { get; set; }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        /// <summary>
        /// Keeps its earlier value, which starts as the enum's default, when no report type is
        /// selected at save time.
        /// </summary>
        public TechnicianDeploymentReportType ReportType { get; set; }

        public string Path { get; set; }

        private void CommandSelectPath_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // This is a Windows Forms folder dialog. The text box changes only when the user
                // confirms with OK, so cancelling keeps the earlier path.
                System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
                dlg.Description = DataCollection.CurrentInstance.GetTranslation("InfoMessageSelectPath");
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.TextBoxPath.Text = dlg.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = "";
                if (FormIsValid(ref errorMessage))
                {
                    // FormIsValid has confirmed both dates have values, so reading Value here does
                    // not throw.
                    Start = DatePickerStart.SelectedDate.Value;
                    End = DatePickerEnd.SelectedDate.Value;
                    // The combo box is checked separately because a report type is optional when
                    // the dialog was built with reportTypeIsMandatory set to false.
                    if (this.ComboBoxReportType.SelectedItem != null)
                    {
                        ReportType = (TechnicianDeploymentReportType)this.ComboBoxReportType.SelectedItem;
                    }
                    Path = this.TextBoxPath.Text;
                    
                    Saved = true;
                    this.Close();
                }
                else
                {
                    PopupControls.ErrorDialogue(this, DataCollection.CurrentInstance.Configuration, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Collects one translated line for each failing check, so all problems are reported
        /// together. The path is checked only for being non-empty.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool valid = true;
            StringBuilder errorMessageBuilder = new StringBuilder();

            if (!DatePickerStart.SelectedDate.HasValue)
            {
                valid = false;
                errorMessageBuilder.AppendLine(DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerErrorMessageInvalidStartDate"));
            }

            if (!DatePickerEnd.SelectedDate.HasValue)
            {
                valid = false;
                errorMessageBuilder.AppendLine(DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerErrorMessageInvalidEndDate"));
            }

            if (_reportTypeIsMandatory && ComboBoxReportType.SelectedItem == null)
            {
                valid = false;
                errorMessageBuilder.AppendLine(DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerErrorMessageInvalidProcessVariations"));
            }

            if(string.IsNullOrEmpty(TextBoxPath.Text))
            {
                valid = false;
                errorMessageBuilder.AppendLine(DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerErrorMessageInvalidPath"));
            }

            errorMessage = errorMessageBuilder.ToString();
            return valid;
        }
        /// <summary>
        /// Ends the splash screen once the window has loaded and brings this dialog to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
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
                // Gives focus back to the owner window, if there is one, once this dialog has
                // gone.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
