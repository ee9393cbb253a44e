/*
 * Collects a date range, a set of process variations, a target folder and two display options, and
 * hands them back through public properties. The date pickers default to the current calendar
 * month. The variation list offers only Offer and Confirmation, and both start selected. Save, on
 * its button or Ctrl+Enter, validates the form, copies the inputs into the properties, sets Saved
 * and closes. Cancel, on its button or Escape, only closes. Callers read the properties after the
 * window closes and should use them only when Saved is true.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class TimeRangeFolderPathSelectionHandler : Window
    {
        public TimeRangeFolderPathSelectionHandler()
        {
            Initialize(true);
        }

        public TimeRangeFolderPathSelectionHandler(bool showVariations)
        {
            Initialize(showVariations);
        }

        #region property

        /// <summary>
        /// Saved stays false until a valid save, and all the other properties are assigned in that
        /// same step. Without a save, Start and End keep DateTime's default, Path stays null and
        /// ProcessVariations stays the empty list from Initialize.
        /// </summary>
        public bool Saved { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public List<ProcessVariation> ProcessVariations { get; set; }
        public string Path { get; set; }
        public bool ShowPrices { get; set; }
        public bool GroupBySupplier { get; set; }

        #endregion

        #region command

        /// <summary>
        /// These are field initializers, so the commands exist before Initialize binds them to the
        /// buttons and key gestures.
        /// </summary>
        public RoutedCommand CommandSelectPath = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        #endregion

        #region methods

        private void Initialize(bool showVariations)
        {
            InitializeComponent();
            ProcessVariations = new List<ProcessVariation>();
            // Example: on any day of a 30-day month the range becomes the 1st through the 30th; in
            // February of a leap year DaysInMonth gives 29.
            DatePickerStart.SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1); 
            DatePickerEnd.SelectedDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
            // The same list instance serves as both the offered items and the initial selection,
            // so every offered variation starts selected.
            var selectedItems = new List<ProcessVariation>() { ProcessVariation.Offer, ProcessVariation.Confirmation};
            MultiSelectComboBoxProcessVariation.ItemsSource = selectedItems;
            MultiSelectComboBoxProcessVariation.SelectedItems = selectedItems;

            // Hidden rather than Collapsed keeps the layout space. Validation still requires at
            // least one selected variation even when the selector is hidden.
            if (!showVariations)
            {
                LabelProcessVariations.Visibility = Visibility.Hidden;
                MultiSelectComboBoxProcessVariation.Visibility = Visibility.Hidden;
            }

            // Translation and bindings run after InitializeComponent because they use the named
            // controls it creates.
            TranslateControls();
            HandleCommandBindings();
        }

        private void HandleCommandBindings()
        {
            // Each button gets its command, and the window-level binding sends it to the handler,
            // so clicks and key gestures take the same path.
            CommandBinding bindSelectPath = new CommandBinding(CommandSelectPath, CommandSelectPath_Executed);
            this.CommandBindings.Add(bindSelectPath);
            ButtonSelectPath.Command = CommandSelectPath;

            CommandBinding bindSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(bindSave);
            ButtonSave.Command = CommandSave;

            CommandBinding bindCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(bindCancel);
            ButtonCancel.Command = CommandCancel;

            // Ctrl+Enter saves and Escape, with no modifier, cancels from anywhere in the window.
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void TranslateControls()
        {
            this.Title = DataCollection.CurrentInstance.GetTranslation("TitleTimeRangeFolderPathHandler");
            LabelStart.Content = DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerStartLabel");
            LabelEnd.Content = DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerEndLabel");
            LabelProcessVariations.Content = DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerProcessVariationsLabel");
            LabelPath.Content = DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerPathLabel");
            LabelShowPrices.Content = DataCollection.CurrentInstance.GetTranslation("FormShowPrices");
            ButtonSave.Text = DataCollection.CurrentInstance.GetTranslation("ButtonSave");
            ButtonCancel.Text = DataCollection.CurrentInstance.GetTranslation("ButtonCancel");
        }

        private void CommandSelectPath_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the Windows Forms folder browser. Only an OK result replaces the path text,
                // so cancelling keeps whatever was there before.
                System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                folderDialog.Description = DataCollection.CurrentInstance.GetTranslation("InfoMessageSelectPath");
                if(folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    TextBoxPath.Text = folderDialog.SelectedPath;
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
                var errorMessage = "";
                // All validation messages are gathered first. On failure they appear together in
                // one error dialog and the window stays open for correction.
                if (FormIsValid(ref errorMessage))
                {
                    // Reading Value relies on FormIsValid having just confirmed that both dates
                    // are set.
                    Start = DatePickerStart.SelectedDate.Value;
                    End = DatePickerEnd.SelectedDate.Value;
                    // OfType keeps only ProcessVariation entries from the control's untyped
                    // selection and copies them into a new list.
                    ProcessVariations = MultiSelectComboBoxProcessVariation.SelectedItems.OfType<ProcessVariation>().ToList();
                    Path = TextBoxPath.Text;
                    // IsChecked is nullable, so an indeterminate box counts as false.
                    ShowPrices = CheckBoxShowPrices.IsChecked ?? false;
                    GroupBySupplier = CheckBoxGroupBySupplier.IsChecked ?? false;
                    Saved = true;
                    this.Close();
                }
                else
                {
                    PopupControls.ErrorDialogue(this, DataCollection.CurrentInstance.Configuration, errorMessage);
                    return;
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
                // Closing without setting Saved is what tells the caller the dialog was cancelled.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Tests every field instead of stopping at the first failure and adds one translated line
        /// per problem. For example, a missing end date plus an empty path gives false and a
        /// two-line message. Only presence is tested, so any pair of dates and any non-empty path
        /// text pass.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            var formIsValid = true;
            StringBuilder sb = new StringBuilder();

            if (!DatePickerStart.SelectedDate.HasValue)
            {
                formIsValid = false;
                sb.AppendLine(DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerErrorMessageInvalidStartDate"));
            }

            if (!DatePickerEnd.SelectedDate.HasValue)
            {
                formIsValid = false;
                sb.AppendLine(DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerErrorMessageInvalidEndDate"));
            }

            if (MultiSelectComboBoxProcessVariation.SelectedItems == null || MultiSelectComboBoxProcessVariation.SelectedItems.OfType<ProcessVariation>().ToList().Count == 0)
            {
                formIsValid = false;
                sb.AppendLine(DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerErrorMessageInvalidProcessVariations"));
            }

            if (string.IsNullOrEmpty(TextBoxPath.Text))
            {
                formIsValid = false;
                sb.AppendLine(DataCollection.CurrentInstance.GetTranslation("TimeRangeFolderPathHandlerErrorMessageInvalidPath"));
            }

            errorMessage = sb.ToString();
            return formIsValid;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes any remaining splash screen and brings this dialog to the front.
                SplashScreenFactory.StopSplashScreen();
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
                // Hands focus back to the owner window, if one was set, after closing.
                if (this.Owner != null)
                    this.Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
    }
}
