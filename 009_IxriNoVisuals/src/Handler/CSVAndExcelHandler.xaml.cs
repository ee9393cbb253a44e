/*
 * Writes a list of exportable objects to a CSV or Excel file. The window must be set up with
 * InitializeCsvMode or InitializeExcelMode before it is shown: the constructor only fills the
 * delimiter choices and binds the commands, while Initialize supplies the data collection, the
 * exportables and the offered properties that Save reads. The offered Property objects are shared
 * with ListBoxProperties, and their IsSelected flags decide which columns are written. Save
 * validates the form, shows a loading splash around Export, stores owners or payments if this was
 * requested, and closes with Saved set. An exception is logged and leaves the window open with
 * Saved false.
 */
using CsvHelper.Configuration;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Export.Csv;
using IxriNo.DataWarehouse.Controller.Export.Excel;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Export dialog for a list of exportable objects: the user picks the file, the columns and
    /// (for CSV) the delimiter; Save writes the file through the CSV or Excel export controller.
    /// Saved tells whether a file was written.
    /// </summary>
    public partial class CSVAndExcelHandler : Window
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// A private copy of the objects to export, filled by Initialize.
        /// </summary>
        private List<IExportable> _exportables = new List<IExportable>();
        /// <summary>
        /// The offered columns. Their IsSelected flags, set through the list box or SelectAll,
        /// decide what is exported.
        /// </summary>
        private List<Property> _properties = new List<Property>();
        private bool _isExcelMode;
        /// <summary>
        /// True when each storable is loaded before its values are read; it is the inverse of
        /// onlyValuesFromList.
        /// </summary>
        private bool _loadStorables;
        /// <summary>
        /// Stores the exported objects once the file has been written.
        /// </summary>
        private bool _saveOwner;
        /// <summary>
        /// Stores the payments of exported processes once the file has been written.
        /// </summary>
        private bool _saveProcessPayments;

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSelectPath = new RoutedCommand();

        public bool Saved { get; private set; }

        /// <summary>
        /// The file the export is written to; set before ShowDialog to propose one.
        /// </summary>
        public string FileName
        {
            // Backed directly by the path text box, so typed text and the result of the file
            // dialog are one and the same value.
            get => TextBoxPath.Text;
            set => TextBoxPath.Text = value;
        }

        public CSVAndExcelHandler()
        {
            InitializeComponent();
            // The tab entry is the two characters backslash and t, turned into a real tab by
            // GetDelimiter; index 0 preselects the semicolon.
            ComboBoxDelimiter.ItemsSource = new List<string> { ";", ",", "\\t", "|" };
            ComboBoxDelimiter.SelectedIndex = 0;
            HandleCommandBindings();
        }

        /// <summary>
        /// Both modes lead to Initialize and differ only in the isExcelMode flag; the same holds
        /// for InitializeExcelMode below.
        /// </summary>
        public void InitializeCsvMode(DataCollection dataCollection, IEnumerable<IExportable> exportables, OwnerType ownerType = null, List<Property> properties = null,
            bool includeTranslations = false, bool onlyValuesFromList = true, bool saveOwner = false, bool saveProcessPayments = false)
        {
            Initialize(false, dataCollection, exportables, ownerType, properties, includeTranslations, onlyValuesFromList, saveOwner, saveProcessPayments);
        }

        public void InitializeExcelMode(DataCollection dataCollection, IEnumerable<IExportable> exportables, OwnerType ownerType = null, List<Property> properties = null,
            bool includeTranslations = false, bool onlyValuesFromList = true, bool saveOwner = false, bool saveProcessPayments = false)
        {
            Initialize(true, dataCollection, exportables, ownerType, properties, includeTranslations, onlyValuesFromList, saveOwner, saveProcessPayments);
        }

        /// <summary>
        /// Without properties the configured exportable properties of ownerType are offered; without
        /// ownerType it follows the first exportable. includeTranslations starts with the header
        /// line of translated column names switched on. onlyValuesFromList exports the objects as
        /// they are in the list; otherwise each storable is loaded first. saveOwner stores the
        /// exported objects after a successful export, saveProcessPayments the payments of the
        /// exported processes.
        /// </summary>
        private void Initialize(bool isExcelMode, DataCollection dataCollection, IEnumerable<IExportable> exportables, OwnerType ownerType, List<Property> properties,
            bool includeTranslations, bool onlyValuesFromList, bool saveOwner, bool saveProcessPayments)
        {
            _isExcelMode = isExcelMode;
            _dataCollection = dataCollection;
            // A null sequence becomes an empty list; ToList builds a new list, so the dialog works
            // from a snapshot of the sequence.
            _exportables = exportables?.ToList() ?? new List<IExportable>();
            _loadStorables = !onlyValuesFromList;
            _saveOwner = saveOwner;
            _saveProcessPayments = saveProcessPayments;

            if (properties == null)
            {
                // The first exportable stands for the whole list when its owner type is looked up.
                if (ownerType == null && _exportables.Count > 0)
                    ownerType = OwnerType.GetTypeForObject(dataCollection.Configuration, _exportables[0], true);
                // If there is still no owner type, for example an empty list with no type given,
                // no columns are offered, and validation then reports that no property is
                // selected.
                properties = ownerType != null
                    ? ExportableController.GetExportablePropertiesForOwnerType(dataCollection.Configuration, ownerType, dataCollection.ExportableProperties)
                    : new List<Property>();
            }
            _properties = properties;
            ListBoxProperties.ItemsSource = _properties;
            // When this changes the box's state, its Checked handler selects every offered
            // property.
            CheckBoxSelectAll.IsChecked = true;

            CheckBoxFirstLineIsHeader.IsChecked = includeTranslations;
            // The delimiter matters only for CSV; FormIsValid skips the delimiter check in Excel
            // mode as well.
            LabelDelimiter.Visibility = isExcelMode ? Visibility.Collapsed : Visibility.Visible;
            ComboBoxDelimiter.Visibility = isExcelMode ? Visibility.Collapsed : Visibility.Visible;

            TranslateControls();
        }

        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateWindow(this, "FormExport");
            translator.TranslateLabel(LabelPath, "FormFilePath");
            translator.TranslateLabel(LabelDelimiter, "FormDelimiter");
            translator.TranslateLabel(LabelProperties, "FormProperties");
            translator.TranslateCheckbox(CheckBoxFirstLineIsHeader, "FormFirstLineIsHeader");
            translator.TranslateCheckbox(CheckBoxSelectAll, "FormSelectAll");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void HandleCommandBindings()
        {
            CommandBindings.Add(new CommandBinding(CommandSave, CommandSave_Executed));
            ButtonSave.Command = CommandSave;
            CommandBindings.Add(new CommandBinding(CommandCancel, CommandCancel_Executed));
            ButtonCancel.Command = CommandCancel;
            CommandBindings.Add(new CommandBinding(CommandSelectPath, CommandSelectPath_Executed));
            ButtonSelectPath.Command = CommandSelectPath;

            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CommandSelectPath_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The proposed name comes from the path box; the extension and the filter follow
                // the mode.
                var dialog = new SaveFileDialog
                {
                    FileName = FileName,
                    DefaultExt = _isExcelMode ? ".xlsx" : ".csv",
                    Filter = _isExcelMode ? "Excel (.xlsx)|*.xlsx" : "CSV (.csv)|*.csv"
                };
                // ShowDialog returns a nullable bool; a cancelled dialog leaves FileName
                // unchanged.
                if (dialog.ShowDialog(this) == true)
                    FileName = dialog.FileName;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private string GetDelimiter()
        {
            // The shown text of the combo box is used, so the escaped tab entry arrives here as
            // backslash and t.
            string delimiter = ComboBoxDelimiter.Text;
            // A tab is offered as the escaped text "\t".
            return delimiter == "\\t" ? "\t" : delimiter;
        }

        private bool FormIsValid(ref string errorMessage)
        {
            var sb = new StringBuilder();
            // Every failed check adds its own translated line, so an empty path together with no
            // selected column gives two lines; an empty message means the form is valid.
            if (string.IsNullOrWhiteSpace(FileName))
                sb.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidFilePath"));
            if (!_properties.Any(p => p.IsSelected))
                sb.AppendLine(_dataCollection.GetTranslation("ErrorMessageNoPropertySelected"));
            if (!_isExcelMode && string.IsNullOrEmpty(GetDelimiter()))
                sb.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidDelimiter"));
            errorMessage = sb.ToString();
            return errorMessage.Length == 0;
        }

        /// <summary>
        /// Writes the file with the selected columns in their listed order.
        /// </summary>
        private void Export()
        {
            // Only the selected properties are written, in the order of _properties.
            var selectedProperties = _properties.Where(p => p.IsSelected).ToList();
            bool firstLineIsHeader = CheckBoxFirstLineIsHeader.IsChecked == true;

            if (_isExcelMode)
            {
                var exporter = new ExportExcelController(_dataCollection, FileName, selectedProperties, _exportables);
                // The headline must be written before StartExport adds the rows; Save then writes
                // the workbook to FileName.
                if (firstLineIsHeader)
                    exporter.WriteHeadline();
                exporter.StartExport(_loadStorables);
                exporter.Save();
            }
            else
            {
                // CsvHelper's configuration uses the current culture and the chosen delimiter, for
                // example a real tab character for the tab entry.
                var configuration = new CsvConfiguration(CultureInfo.CurrentCulture) { Delimiter = GetDelimiter() };
                new ExportCSVController(_dataCollection, FileName, selectedProperties, _exportables, configuration) { FirstLineIsHeader = firstLineIsHeader }.Export(_loadStorables);
            }

            // Storing starts only after the file was written without an exception; OfType drops
            // exportables that are not storables.
            if (_saveOwner)
            {
                StoringProcessor.HandleStorable(_exportables.OfType<IStorableBase>());
            }
            if (_saveProcessPayments)
            {
                // Processes whose ProcessPayments is null are skipped.
                foreach (var process in _exportables.OfType<Process>().Where(p => p.ProcessPayments != null))
                    StoringProcessor.HandleStorable(process.ProcessPayments);
            }
        }

        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                string errorMessage = string.Empty;
                if (!FormIsValid(ref errorMessage))
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
                    return;
                }

                // The finally block stops the splash even when Export throws. The exception then
                // reaches the outer catch, so Saved stays false and the window stays open.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                try
                {
                    Export();
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen(true, this);
                }
                Saved = true;
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Cancel closes without setting Saved.
            Close();
        }

        private void CheckBoxSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            SelectAll(true);
        }

        private void CheckBoxSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            SelectAll(false);
        }

        /// <summary>
        /// Sets IsSelected on every offered property, then refreshes the list so the checkboxes
        /// show the new state.
        /// </summary>
        private void SelectAll(bool isSelected)
        {
            foreach (var property in _properties)
                property.IsSelected = isSelected;
            ListBoxProperties.Items.Refresh();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any splash screen still showing is stopped, and the window is brought to the
                // front.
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
                // Focus goes back to the owning window, if there is one.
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
