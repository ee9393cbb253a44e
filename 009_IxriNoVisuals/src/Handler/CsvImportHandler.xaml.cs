/*
 * Imports a CSV or Excel file in steps. The user chooses a file; ButtonRead_Click reads its
 * columns through Importer and assigns matching properties; the user adjusts the assignments;
 * ButtonImport_Click checks the required properties, builds the data rows and imports or hands
 * them over. ImportColumns is the shared state: each read replaces it, and both validation and
 * CreateDataRows use it. The file configuration is rebuilt from the controls at every step, so a
 * changed delimiter or header option takes effect on the next read or import. ButtonRead_Click and
 * ButtonImport_Click are public, so a caller can run an import with isAutoImport without closing
 * the window.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Import;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Input;
using DataRow = IxriNo.DataWarehouse.Models.Import.DataRow;
using ImportConfiguration = IxriNo.DataWarehouse.Models.Import.Configuration;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Import dialog for a CSV or Excel file: the user picks the file, reads its columns and
    /// assigns each column to an importable property; Import turns the rows into objects of the
    /// target type through Importer. With Importer.SaveImmediately the new and changed objects are
    /// stored at once and new ones join the data collection. Without a target type, or in
    /// DirectMode, the rows are only read and handed over in DataRowsDirect.
    /// </summary>
    public partial class CsvImportHandler : Window
    {
        private readonly DataCollection _dataCollection;
        private readonly Type _targetType;

        public RoutedCommand CommandImport = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSelectPath = new RoutedCommand();

        /// <summary>
        /// Created once per window for the target type. After an import it holds ImportedObjects
        /// and UpdatedObjects and decides through SaveImmediately whether they are stored.
        /// </summary>
        public FileImporter Importer { get; }

        public List<ImportableProperty> ImportableProperties { get; }

        /// <summary>
        /// Replaced on every read, which discards any assignments made by hand.
        /// </summary>
        public List<ImportColumn> ImportColumns { get; private set; } = new List<ImportColumn>();

        /// <summary>
        /// Only reads the rows, without assigning columns or creating objects.
        /// </summary>
        public bool DirectMode { get; set; }

        /// <summary>
        /// The rows read by the last import in DirectMode (or without a target type).
        /// </summary>
        public List<DataRow> DataRowsDirect { get; private set; } = new List<DataRow>();

        public bool Saved { get; private set; }

        public CsvImportHandler(DataCollection dataCollection, Type targetType = null, List<ImportableProperty> importableProperties = null)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            _targetType = targetType;
            // Without importable properties no column is assigned automatically and no required
            // property is checked.
            ImportableProperties = importableProperties ?? new List<ImportableProperty>();
            Importer = new FileImporter(dataCollection, targetType);

            ComboBoxDelimiter.ItemsSource = new List<string> { ";", ",", "\\t", "|" };
            ComboBoxDelimiter.SelectedIndex = 0;
            // A header line is expected by default, so the first line supplies the column names.
            CheckBoxFirstLineIsHeader.IsChecked = true;

            TranslateControls();
            HandleCommandBindings();
        }

        /// <summary>
        /// Direct handling applies when DirectMode is set or when no target type was given.
        /// </summary>
        private bool IsDirect => DirectMode || _targetType == null;

        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateWindow(this, "TitleCsvImport");
            translator.TranslateLabel(LabelPath, "FormFilePath");
            translator.TranslateLabel(LabelDelimiter, "FormDelimiter");
            translator.TranslateLabel(LabelColumns, "FormColumns");
            translator.TranslateCheckbox(CheckBoxFirstLineIsHeader, "FormFirstLineIsHeader");
            translator.TranslateButton(ButtonRead, "ButtonRead");
            translator.TranslateButton(ButtonImport, "ButtonImport");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void HandleCommandBindings()
        {
            // The lambda passes the routed arguments to ButtonImport_Click with isAutoImport left
            // false. Only Escape gets a key gesture here.
            CommandBindings.Add(new CommandBinding(CommandImport, (sender, e) => ButtonImport_Click(sender, e)));
            ButtonImport.Command = CommandImport;
            CommandBindings.Add(new CommandBinding(CommandCancel, (sender, e) => Close()));
            ButtonCancel.Command = CommandCancel;
            CommandBindings.Add(new CommandBinding(CommandSelectPath, CommandSelectPath_Executed));
            ButtonSelectPath.Command = CommandSelectPath;

            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CommandSelectPath_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The first filter entry lists the CSV, text and Excel extensions; the second
                // shows all files.
                var dialog = new OpenFileDialog { Filter = "CSV, Excel (*.csv;*.txt;*.xls;*.xlsx;*.xlsm)|*.csv;*.txt;*.xls;*.xlsx;*.xlsm|*.*|*.*" };
                if (dialog.ShowDialog(this) == true)
                {
                    TextBoxPath.Text = dialog.FileName;
                    // The columns are read right away for the chosen file; the event arguments are
                    // null because no event took place.
                    ButtonRead_Click(this, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private ImportConfiguration CreateConfiguration()
        {
            // The escaped tab entry becomes a real tab. Only the first character of the delimiter
            // is used, and an empty text falls back to a semicolon. The file is always read as
            // UTF-8.
            string delimiter = ComboBoxDelimiter.Text == "\\t" ? "\t" : ComboBoxDelimiter.Text;
            return new ImportConfiguration
            {
                FilePath = TextBoxPath.Text,
                Delimiter = string.IsNullOrEmpty(delimiter) ? ';' : delimiter[0],
                FirstLineIsHeader = CheckBoxFirstLineIsHeader.IsChecked == true,
                Encoding = Encoding.UTF8
            };
        }

        /// <summary>
        /// Reads the columns of the chosen file. A column whose name matches an importable
        /// property (its name or its translated name) is assigned to it at once.
        /// </summary>
        public void ButtonRead_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ImportColumns = Importer.ReadFileColumns(CreateConfiguration());
                foreach (var column in ImportColumns)
                {
                    // The comparison ignores case and the first match wins. A column named
                    // "weight" is assigned to a property whose key or shown name is "Weight"; a
                    // column with no match gets null.
                    column.TargetImportableProperty = ImportableProperties.FirstOrDefault(p =>
                        string.Equals(p.Property, column.Column, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(p.ToString(), column.Column, StringComparison.OrdinalIgnoreCase));
                }
                // In direct handling no assignment list is shown, because columns are not mapped
                // to properties.
                ItemsControlColumns.ItemsSource = IsDirect ? null : ImportColumns;
            }
            catch (Exception ex)
            {
                // If reading throws, ImportColumns keeps its previous value and the message is
                // shown in a popup.
                ex.Log();
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, ex.Message, false);
            }
        }

        private bool FormIsValid(ref string errorMessage)
        {
            var sb = new StringBuilder();
            if (string.IsNullOrWhiteSpace(TextBoxPath.Text))
                sb.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidFilePath"));
            if (!IsDirect)
            {
                // Each required property that no column targets adds one line naming it; direct
                // handling skips this check.
                foreach (var property in ImportableProperties.Where(p => p.IsRequired && !ImportColumns.Any(c => c.TargetImportableProperty == p)))
                    sb.AppendLine(string.Format("{0}: {1}", _dataCollection.GetTranslation("ErrorMessageImportRequiredPropertyMissing"), property));
            }
            errorMessage = sb.ToString();
            return errorMessage.Length == 0;
        }

        /// <summary>
        /// Runs the import with the current column assignment. isAutoImport runs it for a caller
        /// that skipped showing the dialog, so the window is not closed.
        /// </summary>
        public void ButtonImport_Click(object sender, RoutedEventArgs e, bool isAutoImport = false)
        {
            try
            {
                string errorMessage = string.Empty;
                // A path that was typed in without pressing Read is read here first, so the import
                // has columns to work with.
                if (ImportColumns.Count == 0 && !string.IsNullOrWhiteSpace(TextBoxPath.Text))
                    ButtonRead_Click(sender, e);
                if (!FormIsValid(ref errorMessage))
                {
                    // In an automatic import the popup is owned by Owner rather than by this
                    // window.
                    PopupControls.ShowValidationErrorPopup(isAutoImport ? Owner : this, _dataCollection, errorMessage, false);
                    return;
                }

                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                List<DataRow> rows;
                try
                {
                    var configuration = CreateConfiguration();
                    // Direct handling passes no importable properties, so the rows are built
                    // without any mapping to properties.
                    rows = Importer.CreateDataRows(configuration, ImportColumns, IsDirect ? null : ImportableProperties);

                    if (IsDirect)
                    {
                        DataRowsDirect = rows;
                    }
                    else
                    {
                        // Importer.Import receives the window's Dispatcher together with the rows.
                        Importer.Import(Dispatcher, rows);
                        if (Importer.SaveImmediately)
                            StoreImportedObjects();
                    }
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen(true, this);
                }

                // Saved is set even when single rows failed; those rows are reported next, but the
                // import as a whole counts as done.
                Saved = true;

                var failedRows = rows.Where(r => r.ImportHasErrors).ToList();
                if (failedRows.Count > 0)
                {
                    var sb = new StringBuilder();
                    foreach (var row in failedRows)
                        sb.AppendLine(string.Format("{0} {1}: {2}", _dataCollection.GetTranslation("FormRow"), row.Row + 1, string.Join(", ", row.ImportErrors)));
                    PopupControls.ShowValidationErrorPopup(isAutoImport ? Owner : this, _dataCollection, sb.ToString(), false);
                }

                // After an automatic import the window is left open for the caller.
                if (!isAutoImport)
                    Close();
            }
            catch (Exception ex)
            {
                // An exception before Saved is set leaves Saved false; its message is shown as
                // well as logged.
                ex.Log();
                PopupControls.ShowValidationErrorPopup(isAutoImport ? Owner : this, _dataCollection, ex.Message, false);
            }
        }

        /// <summary>
        /// Stores the new and the changed objects; new objects are added to every collection of
        /// the data collection that holds their type.
        /// </summary>
        private void StoreImportedObjects()
        {
            // A new object keeps a creator that is already set and otherwise gets the current
            // user. The last modifier is always set, and it is null when there is no current user.
            foreach (var storable in Importer.ImportedObjects.OfType<IStorableBase>())
            {
                if (string.IsNullOrEmpty(storable.CreatedByHashcode))
                    storable.CreatedByHashcode = _dataCollection.CurrentUser?.Hashcode;
                storable.LastModifiedByHashcode = _dataCollection.CurrentUser?.Hashcode;
            }
            // Updated objects are flagged as changed so that storing picks them up.
            foreach (var storable in Importer.UpdatedObjects.OfType<IStorableBase>())
            {
                storable.LastModifiedByHashcode = _dataCollection.CurrentUser?.Hashcode;
                storable.HasChanged = true;
            }

            // New objects are stored before updated ones.
            StoringProcessor.HandleStorable(Importer.ImportedObjects.OfType<IStorableBase>());
            StoringProcessor.HandleStorable(Importer.UpdatedObjects.OfType<IStorableBase>());

            // Every imported object is offered to the data collection, whether or not it is a
            // storable.
            foreach (var imported in Importer.ImportedObjects)
                AddToDataCollection(imported);
        }

        private void AddToDataCollection(object item)
        {
            // Searches the public, non-indexed properties of DataCollection for
            // StorableDictionary<T> whose T accepts the item. An item is added to each such
            // dictionary whose element type is its own type or a base type, unless it is already
            // present.
            foreach (var property in _dataCollection.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetIndexParameters().Length == 0))
            {
                var type = property.PropertyType;
                if (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(StorableDictionary<>))
                    continue;
                var elementType = type.GetGenericArguments()[0];
                if (!elementType.IsInstanceOfType(item))
                    continue;
                if (property.GetValue(_dataCollection) is IEnumerable collection && !collection.Cast<object>().Contains(item))
                    type.GetMethod("Add", new[] { elementType })?.Invoke(collection, new[] { item });
            }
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
