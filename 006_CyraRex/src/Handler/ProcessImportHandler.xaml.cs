/*
 * Lets the user load a device list from an exported file, check and edit the amounts, pair each
 * device with an article, and then turn the list into process data. The import type given to the
 * constructor decides the window title, the grid columns, the file dialog filter, which parser
 * runs and which article name field is written back. Each parser builds _importHelpers through
 * FileImporter and ProcessImportController and shows that list in the grid. Amount edits and
 * article choices then change those same helper objects. The import command either builds, stores
 * and opens a new process, or adds positions to the process passed in and exposes them through
 * CreatedPositions and CreatedSubGroups.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Import;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Buttons;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Models.Enum;
using Microsoft.Win32;
using TextBlock = System.Windows.Controls.TextBlock;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ProcessImportHandler.xaml
    /// </summary>
    public partial class ProcessImportHandler : Window
    {
        #region field declarations ////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Owner for the article dialog, the opened process window and the invalid-file popup. It
        /// is kept apart from the WPF Owner property, which the constructor does not set.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// The type-dependent methods check this against the five known values. For any other value
        /// the title, columns and dialog filter fall back to the Realizzer settings, while reading
        /// and the article name write-back do nothing.
        /// </summary>
        private ProcessImportType _processImportType;
        /// <summary>
        /// Null until a parser succeeds, and the edit, article choice and import handlers check for
        /// null, so they do nothing before a file has been read. The grid shows this exact list
        /// instance, so rows removed from it are also left out of the import.
        /// </summary>
        private List<ProcessImportHelper> _importHelpers;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Null means the import creates a new process; otherwise the imported positions are added
        /// to this process.
        /// </summary>
        private Process _process;
        /// <summary>
        /// These start as empty lists and are replaced only when importing into an existing
        /// process, where CreatePositions returns them through out parameters.
        /// </summary>
        private List<Position> _createdPositions;
        private List<PositionSubGroup> _createdSubGroups;
        /// <summary>
        /// Only the CSV-based parsers assign this. The Realizzer parser reads the path box into a
        /// local variable, so after a Realizzer read this keeps its earlier value, or null if none
        /// was set.
        /// </summary>
        private string _filePath; // we need to remember file path so that we can access it later

        /// <summary>
        /// Set only from the file dialog, and holds the bare file name without its folder. A path
        /// passed to the constructor or typed into the box leaves it unchanged. After a new process
        /// is created, this value is handed to its window.
        /// </summary>
        public string FileName; //our global variable
        #endregion

        #region properties ////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Becomes true only after a successful import; cancelling or closing in any other way
        /// leaves it false.
        /// </summary>
        public bool Saved { get; private set; }
        public List<Position> CreatedPositions => _createdPositions;
        public List<PositionSubGroup> CreatedSubGroups => _createdSubGroups;

        #endregion


        #region commands //////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Each window instance creates its own commands. HandleCommandBindings binds them to this
        /// window and assigns them to the buttons.
        /// </summary>
        public RoutedCommand CommandSelectFile = new RoutedCommand();
        public RoutedCommand CommandReadFile = new RoutedCommand();
        public RoutedCommand CommandSelectIxrinoArticle = new RoutedCommand();
        public RoutedCommand CommandImport = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        #endregion

        #region constructors //////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// The file argument is optional. When given, it fills the path box; for the Realizzer type
        /// it is parsed at once, while the other types wait for the read button. A parse failure
        /// here shows the error popup and then propagates out of the constructor.
        /// </summary>
        public ProcessImportHandler(Window owner, DataCollection dataCollection, ProcessImportType processImportType, string file, Process process = null)
        {
            InitializeComponent();

            _owner = owner;
            _dataCollection = dataCollection;
            _processImportType = processImportType;
            _process = process;
            // Must be assigned before TranslateControls and InitializeDataGrid, because both look
            // up their captions through it.
            _controlTranslator = ControlTranslator.Instance(_dataCollection);

            TranslationController.ResetDefaultUILanguage();
            TranslateControls();
            HandleCommandBindings();
            InitializeDataGrid();

            if (!string.IsNullOrEmpty(file))
            {
                TextBoxPath.Text = file;
                if (_processImportType == ProcessImportType.Realizzer)
                {
                    ParseRealizzerFileAndRenderDataGrid();
                }
            }

            _createdPositions = new List<Position>();
            _createdSubGroups = new List<PositionSubGroup>();
        }

        #endregion

        #region intialization /////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Wires each command to its handler through a window-level CommandBinding and points the
        /// matching button at the command, so a click routes up to this window. Only the article
        /// selection command has a CanExecute check; the other commands are always enabled.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cbSelectFile = new CommandBinding(CommandSelectFile, CommandSelectFile_Executed);
            this.CommandBindings.Add(cbSelectFile);
            ButtonFileDialog.Command = CommandSelectFile;

            CommandBinding cbReadFile = new CommandBinding(CommandReadFile, CommandReadFile_Executed);
            this.CommandBindings.Add(cbReadFile);
            ButtonRead.Command = CommandReadFile;

            CommandBinding cbSelectIxrinoArticle = new CommandBinding(CommandSelectIxrinoArticle, CommandSelectIxrinoArticle_Executed, CanSelectIxrinoArticle);
            this.CommandBindings.Add(cbSelectIxrinoArticle);
            ButtonSelectSmall.Command = CommandSelectIxrinoArticle;

            CommandBinding cbImport = new CommandBinding(CommandImport, CommandImport_Executed);
            this.CommandBindings.Add(cbImport);
            ButtonImport.Command = CommandImport;

            CommandBinding cbCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(cbCancel);
            ButtonCancel.Command = CommandCancel;

            // Escape runs the same cancel command as the button, which closes the window without
            // importing.
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Keeps the article button enabled while at least one row is selected, including when
        /// several rows are selected.
        /// </summary>
        private void CanSelectIxrinoArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridColumns.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Rebuilds every column from scratch, in this order: an import checkbox, the editable
        /// amount, an extra article number column for SketchUp only, then the device name and the
        /// chosen article. Apart from that SketchUp column, only the device column header depends
        /// on the import type.
        /// </summary>
        private void InitializeDataGrid()
        {
            // Default header, kept for any type not matched below.
            string gridRealizzerDevice = _controlTranslator.TranslateCode("GridRealizzerDevice");
            if (_processImportType == ProcessImportType.Realizzer)
            {
                gridRealizzerDevice = _controlTranslator.TranslateCode("GridRealizzerDevice");
            }
            else if (_processImportType == ProcessImportType.Pytha)
            {
                gridRealizzerDevice = _controlTranslator.TranslateCode("GridPythaDevice");
            }
            else if (_processImportType == ProcessImportType.EasyRaum)
            {
                gridRealizzerDevice = _controlTranslator.TranslateCode("GridEasyRaumDevice");
            }
            else if (_processImportType == ProcessImportType.SketchUp)
            {
                gridRealizzerDevice = _controlTranslator.TranslateCode("GridSketchUpDevice");
            }
            else if (_processImportType == ProcessImportType.LiNear)
            {
                gridRealizzerDevice = _controlTranslator.TranslateCode("GridLiNearDevice");
            }


            DataGridColumns.Columns.Clear();

            DataGridColumns.Columns.Add(DataGridFactory.CreateCheckBoxColumn("Import", null, null, false));
            // The amount cells are text boxes bound to Count. Their lost-focus handler writes
            // edits back to the helper, and their loaded handler attaches input validation.
            DataGridColumns.Columns.Add(DataGridFactory.CreateTextBoxColumn(_controlTranslator.TranslateCode("GridAmount"), "Count", TextBox_LostFocus, null, TextBox_Loaded, null, null, null, "DeviceName"));

            if (_processImportType == ProcessImportType.SketchUp)
            {
                DataGridColumns.Columns.Add(DataGridFactory.CreateTextColumn(_controlTranslator.TranslateCode("GridImportArticleNumber"), "ArticleNumber"));
            }

            DataGridColumns.Columns.Add(DataGridFactory.CreateTextColumn(gridRealizzerDevice, "DeviceName"));
            DataGridColumns.Columns.Add(DataGridFactory.CreateTextColumn(_controlTranslator.TranslateCode("GridIxrinoArticle"), "SelectedIxrinoArticle"));
        }

        /// <summary>
        /// Builds the window title from a fixed tool name followed by the translated word for
        /// editor, then translates the fixed labels, buttons and tooltips by key.
        /// </summary>
        private void TranslateControls()
        {
            string importTitle = string.Format("Realizzer Import {0}", _controlTranslator.TranslateCode("Editor"));
            if (_processImportType == ProcessImportType.Realizzer)
            {
                importTitle = string.Format("Realizzer Import {0}", _controlTranslator.TranslateCode("Editor"));
            }
            else if (_processImportType == ProcessImportType.Pytha)
            {
                importTitle = string.Format("Pytha Import {0}", _controlTranslator.TranslateCode("Editor"));
            }
            else if (_processImportType == ProcessImportType.EasyRaum)
            {
                importTitle = string.Format("easyRaum Import {0}", _controlTranslator.TranslateCode("Editor"));
            }
            else if (_processImportType == ProcessImportType.SketchUp)
            {
                importTitle = string.Format("SketchUp Import {0}", _controlTranslator.TranslateCode("Editor"));
            }
            else if (_processImportType == ProcessImportType.LiNear)
            {
                importTitle = string.Format("LiNear Import {0}", _controlTranslator.TranslateCode("Editor"));
            }
            Title = importTitle;

            _controlTranslator.TranslateLabel(LabelPath, "FormPath");
            _controlTranslator.TranslateToolTipOfButton(ButtonFileDialog, "ToolTipSelectFile");
            _controlTranslator.TranslateButton(ButtonRead, "ButtonRead");
            _controlTranslator.TranslateToolTipOfButton(ButtonRead, "ToolTipReadFile");
            _controlTranslator.TranslateButton(ButtonSelectSmall, "ButtonSelectIxrinoArticle");
            _controlTranslator.TranslateToolTipOfButton(ButtonSelectSmall, "ToolTipSelectIxrinoArticle");
            _controlTranslator.TranslateButton(ButtonImport, "ButtonImport");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        #endregion

        #region event handling ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Applies an edited amount to the matching helper and refreshes the grid. Text that does
        /// not parse as a decimal, or a box with no matching row, leaves the helper unchanged and
        /// skips the refresh.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // no not trigger refreshing of the data grid, because it prevents the second click of a double click
                if (sender != null && sender is TextBox && _importHelpers != null)
                {
                    // The row is found by comparing the text box Uid with DeviceName. If two rows
                    // share a device name, the first one always receives the edit.
                    ProcessImportHelper importHelper = _importHelpers.Where(rj => rj.DeviceName == ((TextBox)sender).Uid).FirstOrDefault();
                    // TryParse uses the current culture, so the decimal separator follows the
                    // user's settings.
                    decimal count = 0;
                    if (importHelper != null && decimal.TryParse(((TextBox)sender).Text, out count))
                    {
                        importHelper.Count = count;

                        // Entering 0 makes this refresh drop the row from both the grid and
                        // _importHelpers, so it is no longer imported.
                        RefreshDataGrid(_importHelpers);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Attaches the input validation to each amount box as soon as the box is created.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(sender as TextBox);
        }

        /// <summary>
        /// Lets the user pick the import file. Only the path box and FileName change here; nothing
        /// is read until the read command runs.
        /// </summary>
        private void CommandSelectFile_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Realizzer files use their own extension, and every other type accepts .csv or
                // .txt. This default also covers unknown types.
                string fileDialogFilter = "Realizzer-Ixrino (*.realjob)|*.realjob";
                if (_processImportType == ProcessImportType.Realizzer)
                {
                    fileDialogFilter = "Realizzer-Ixrino (*.realjob)|*.realjob";
                }
                else if (_processImportType == ProcessImportType.Pytha)
                {
                    fileDialogFilter = "CSV (*.csv)|*.csv|TXT (*.txt)|*.txt";
                }
                else if (_processImportType == ProcessImportType.EasyRaum)
                {
                    fileDialogFilter = "CSV (*.csv)|*.csv|TXT (*.txt)|*.txt";
                }
                else if (_processImportType == ProcessImportType.SketchUp)
                {
                    fileDialogFilter = "CSV (*.csv)|*.csv|TXT (*.txt)|*.txt";
                }
                else if (_processImportType == ProcessImportType.LiNear)
                {
                    fileDialogFilter = "CSV (*.csv)|*.csv|TXT (*.txt)|*.txt";
                }

                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = fileDialogFilter;
                // ShowDialog returns a nullable bool, so comparing it with true treats both false
                // and null as "nothing chosen".
                if (openFileDialog.ShowDialog() == true)
                {
                    TextBoxPath.Text = openFileDialog.FileName;
                    FileName = openFileDialog.SafeFileName; /* our global variable to save value in it */
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Dispatches to the parser for the current type. Each parser has already shown the
        /// invalid-file popup before rethrowing, so here the exception is only logged, and the
        /// window stays open showing the rows it had before.
        /// </summary>
        private void CommandReadFile_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_processImportType == ProcessImportType.Realizzer)
                {
                    ParseRealizzerFileAndRenderDataGrid();
                }
                else if (_processImportType == ProcessImportType.Pytha)
                {
                    ParsePythaFileAndRenderDataGrid();
                }
                else if (_processImportType == ProcessImportType.EasyRaum)
                {
                    ParseEasyRaumFileAndRenderDataGrid();
                }
                else if (_processImportType == ProcessImportType.SketchUp)
                {
                    ParseSketchUpFileAndRenderDataGrid();
                }
                else if (_processImportType == ProcessImportType.LiNear)
                {
                    ParseLiNearFileAndRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Reads a comma-separated file with no header row. Unlike the other parsers, it calls the
        /// CreateImportHelper overload that takes no import type and no amount key, and it keeps
        /// the path in a local variable instead of _filePath.
        /// </summary>
        private void ParseRealizzerFileAndRenderDataGrid()
        {
            try
            {
                string filePath = TextBoxPath.Text;

                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                {
                    FileImporter fileImporter = new FileImporter(_dataCollection, typeof(ProcessImportHelper));

                    char delimiter = ',';
                    bool firstLineIsHeader = false;
                    Encoding encoding = Encoding.UTF8;
                    // This key is passed both to the column builder and to CreateImportHelper;
                    // both calls must use the same string, or the device values are not found in
                    // the rows.
                    string deviceName = "DeviceName";

                    Configuration configuration = new Configuration()
                    {
                        Delimiter = delimiter,
                        FilePath = filePath,
                        FirstLineIsHeader = firstLineIsHeader,
                        Encoding = encoding
                    };

                    List<ImportColumn> importColumns = ProcessImportController.CreateRealizzerImportColumns(fileImporter, configuration, deviceName);
                    List<DataRow> importRows = fileImporter.CreateDataRows(configuration, importColumns);

                    // The count comes from CountLines on the file itself, so it can differ from
                    // the number of grid rows left after zero amounts are removed.
                    LabelLinesAffected.Content = fileImporter.CountLines(configuration).ToString() + " " + _controlTranslator.TranslateCode("LinesAffected");

                    List<ProcessImportHelper> importHelpers = ProcessImportController.CreateImportHelper(deviceName, importRows);
                    ProcessImportController.AssignArticlesToRealizzerImportHelper(_dataCollection, importHelpers);
                    // The field is replaced only after the articles have been assigned. If any
                    // earlier step throws, the grid and _importHelpers keep the previous file's
                    // rows.
                    _importHelpers = importHelpers;
                    RefreshDataGrid(importHelpers);
                }
                else
                {
                    // An empty or missing path is handled like an unreadable file: it reaches the
                    // same catch and the same popup.
                    throw new ImportException("Realizzer-Import: Invalid import file.");
                }
            }
            catch (Exception)
            {
                // Every failure, whatever its cause, shows the same translated invalid-file
                // message and is then rethrown, so the calling handler logs it.
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidFile"), false);
                throw;
            }
        }

        /// <summary>
        /// Follows the same steps as the Realizzer parser, but the file is semicolon-separated,
        /// uses separate Amount and DeviceName keys, and goes through the Pytha column layout and
        /// article matching.
        /// </summary>
        private void ParsePythaFileAndRenderDataGrid()
        {
            try
            {
                // we need to remember file path so that we can access it later
                _filePath = TextBoxPath.Text;

                // _filePath was already assigned before this check, so an invalid path still
                // replaces the previous value.
                if (!string.IsNullOrEmpty(_filePath) && File.Exists(_filePath))
                {
                    FileImporter fileImporter = new FileImporter(_dataCollection, typeof(ProcessImportHelper));

                    char delimiter = ';';
                    bool firstLineIsHeader = false;
                    Encoding encoding = Encoding.UTF8;
                    string amount = "Amount";
                    string deviceName = "DeviceName";

                    Configuration configuration = new Configuration()
                    {
                        Delimiter = delimiter,
                        FilePath = _filePath,
                        FirstLineIsHeader = firstLineIsHeader,
                        Encoding = encoding
                    };

                    List<ImportColumn> importColumns = ProcessImportController.CreatePythaImportColumns(fileImporter, configuration, amount, deviceName);
                    List<DataRow> importRows = fileImporter.CreateDataRows(configuration, importColumns);

                    LabelLinesAffected.Content = fileImporter.CountLines(configuration).ToString() + " " + _controlTranslator.TranslateCode("LinesAffected");

                    // The import type tells the shared helper factory which format the rows come
                    // from. The amount and deviceName keys must match those given to
                    // CreatePythaImportColumns.
                    List<ProcessImportHelper> importHelpers = ProcessImportController.CreateImportHelper(ProcessImportType.Pytha, amount, deviceName, importRows);
                    ProcessImportController.AssignArticlesToPythaImportHelper(_dataCollection, importHelpers);
                    _importHelpers = importHelpers;
                    RefreshDataGrid(importHelpers);
                }
                else
                {
                    throw new ImportException("Pytha-Import: Invalid import file.");
                }
            }
            catch (Exception)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidFile"), false);
                throw;
            }
        }

        /// <summary>
        /// Comma-separated like the Realizzer format, but with an amount column, and the file goes
        /// through NormalizeImportFile before its columns are built.
        /// </summary>
        private void ParseEasyRaumFileAndRenderDataGrid()
        {
            try
            {
                // we need to remember file path so that we can access it later
                _filePath = TextBoxPath.Text;

                if (!string.IsNullOrEmpty(_filePath) && File.Exists(_filePath))
                {
                    FileImporter fileImporter = new FileImporter(_dataCollection, typeof(ProcessImportHelper));

                    char delimiter = ',';
                    bool firstLineIsHeader = false;
                    Encoding encoding = Encoding.UTF8;
                    string amount = "Amount";
                    string deviceName = "DeviceName";

                    Configuration configuration = new Configuration()
                    {
                        Delimiter = delimiter,
                        FilePath = _filePath,
                        FirstLineIsHeader = firstLineIsHeader,
                        Encoding = encoding
                    };

                    // add seperator for empty devices
                    fileImporter.NormalizeImportFile(configuration, _filePath);

                    // The column builder runs after the normalization step and receives the same
                    // configuration, so both work on the same file path.
                    List<ImportColumn> importColumns = ProcessImportController.CreateEasyRaumImportColumns(fileImporter, configuration, amount, deviceName);
                    List<DataRow> importRows = fileImporter.CreateDataRows(configuration, importColumns);

                    LabelLinesAffected.Content = fileImporter.CountLines(configuration).ToString() + " " + _controlTranslator.TranslateCode("LinesAffected");

                    List<ProcessImportHelper> importHelpers = ProcessImportController.CreateImportHelper(ProcessImportType.EasyRaum, amount, deviceName, importRows);
                    ProcessImportController.AssignArticlesToEasyRaumImportHelper(_dataCollection, importHelpers);
                    _importHelpers = importHelpers;
                    RefreshDataGrid(importHelpers);
                }
                else
                {
                    throw new ImportException("easyRaum-Import: Invalid import file.");
                }
            }
            catch (Exception)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidFile"), false);
                throw;
            }
        }

        /// <summary>
        /// Semicolon-separated with Amount and DeviceName keys; otherwise it follows the same steps
        /// as the Pytha parser.
        /// </summary>
        private void ParseLiNearFileAndRenderDataGrid()
        {
            try
            {
                // we need to remember file path so that we can access it later
                _filePath = TextBoxPath.Text;

                if (!string.IsNullOrEmpty(_filePath) && File.Exists(_filePath))
                {
                    FileImporter fileImporter = new FileImporter(_dataCollection, typeof(ProcessImportHelper));
                    char delimiter = ';';
                    bool firstLineIsHeader = false;
                    Encoding encoding = Encoding.UTF8;
                    string amount = "Amount";
                    string deviceName = "DeviceName";

                    Configuration configuration = new Configuration()
                    {
                        Delimiter = delimiter,
                        FilePath = _filePath,
                        FirstLineIsHeader = firstLineIsHeader,
                        Encoding = encoding
                    };

                    var importColumns = ProcessImportController.CreateLiNearImportColumns(fileImporter, configuration, amount, deviceName);
                    var importRows = fileImporter.CreateDataRows(configuration, importColumns);

                    // CountLines is concatenated here without ToString, which produces the same
                    // label text as in the other parsers.
                    LabelLinesAffected.Content = fileImporter.CountLines(configuration) + " " + _controlTranslator.TranslateCode("LinesAffected");

                    List<ProcessImportHelper> importHelpers = ProcessImportController.CreateImportHelper(ProcessImportType.LiNear, amount, deviceName, importRows);
                    ProcessImportController.AssignArticlesToLiNearImportHelper(_dataCollection, importHelpers);
                    
                    _importHelpers = importHelpers;
                    RefreshDataGrid(importHelpers);
                }
                else
                {
                    throw new ImportException("LiNear-Import: Invalid import file.");
                }
            }
            catch (Exception)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidFile"), false);
                throw;
            }
        }

        /// <summary>
        /// SketchUp files use the keys "Qty." and "Description I" in place of Amount and
        /// DeviceName. Both keys go unchanged to the column builder and to CreateImportHelper, so
        /// changing one of them without the other breaks the lookup.
        /// </summary>
        private void ParseSketchUpFileAndRenderDataGrid()
        {
            try
            {
                // we need to remember file path so that we can access it later
                _filePath = TextBoxPath.Text;

                if (!string.IsNullOrEmpty(_filePath) && File.Exists(_filePath))
                {
                    FileImporter fileImporter = new FileImporter(_dataCollection, typeof(ProcessImportHelper));

                    char delimiter = ';';
                    bool firstLineIsHeader = false;
                    Encoding encoding = Encoding.UTF8;
                    string qty = "Qty.";
                    string descriptionI = "Description I";

                    Configuration configuration = new Configuration()
                    {
                        Delimiter = delimiter,
                        FilePath = _filePath,
                        FirstLineIsHeader = firstLineIsHeader,
                        Encoding = encoding
                    };

                    List<ImportColumn> importColumns = ProcessImportController.CreateSketchUpImportColumns(fileImporter, configuration, qty, descriptionI);
                    List<DataRow> importRows = fileImporter.CreateDataRows(configuration, importColumns);

                    LabelLinesAffected.Content = fileImporter.CountLines(configuration).ToString() + " " + _controlTranslator.TranslateCode("LinesAffected");

                    List<ProcessImportHelper> importHelpers = ProcessImportController.CreateImportHelper(ProcessImportType.SketchUp, qty, descriptionI, importRows);
                    ProcessImportController.AssignArticlesToSketchUpImportHelper(_dataCollection, importHelpers);
                    _importHelpers = importHelpers;
                    RefreshDataGrid(importHelpers);
                }
                else
                {
                    throw new ImportException("SketchUp-Import: Invalid import file.");
                }
            }
            catch (Exception)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidFile"), false);
                throw;
            }
        }

        /// <summary>
        /// Clears ItemsSource before reassigning it because the same List instance comes back each
        /// time. Setting a dependency property to the value it already holds raises no change, and
        /// a List sends no change notifications, so the rows would not be rebuilt. Zero-count
        /// helpers are removed from the passed list itself; for example, counts 2, 0 and 5 leave
        /// two rows, and the zero row is gone from the import as well.
        /// </summary>
        private void RefreshDataGrid(List<ProcessImportHelper> importHelpers)
        {
            DataGridColumns.ItemsSource = null;
            importHelpers.RemoveAll(ih => ih.Count == 0);
            DataGridColumns.ItemsSource = importHelpers;
        }

        /// <summary>
        /// Scrolls by the raw wheel delta. A notch toward the user gives a negative delta such as
        /// -120, so an offset of 300 becomes 420. e.Handled is left unchanged.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel_1(object sender, MouseWheelEventArgs e)
        {
            try
            {
                ScrollViewer scrollViewer = sender as ScrollViewer;
                if (scrollViewer != null)
                {
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the article chooser on a double click, but only when the element under the pointer
        /// is a TextBlock or has a DataGridCell as its parent.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var d = e.MouseDevice.DirectlyOver;

                if (d != null && d is FrameworkElement)
                {
                    // only perform a double click on a valid cell
                    if (d is TextBlock || ((FrameworkElement)d).Parent is DataGridCell)
                    {
                        // Raises the same routed command as the button, so
                        // CommandSelectIxrinoArticle_Executed handles the currently selected row.
                        CommandSelectIxrinoArticle.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the article chooser for the selected row, limited to four article type codes and
        /// preloaded with the articles already assigned to that device. A saved choice becomes the
        /// row's article.
        /// </summary>
        private void CommandSelectIxrinoArticle_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the single SelectedItem is handled, even if several rows are selected.
                // CanSelectIxrinoArticle allows execution for any non-empty selection.
                if (DataGridColumns.SelectedItem != null && _importHelpers != null)
                {
                    // The grid's ItemsSource is only ever set by RefreshDataGrid to a List of
                    // ProcessImportHelper, so this cast matches the row type.
                    ProcessImportHelper selectedHelper = (ProcessImportHelper)DataGridColumns.SelectedItem;
                    List<ArticleType> articleTypes = new List<ArticleType>() { 
                        ArticleType.GetType("RENTAL", false), 
                        ArticleType.GetType("SELLING", false), 
                        ArticleType.GetType("CONSUMABLE", false), 
                        ArticleType.GetType("STOCKLESS", false) 
                    };

                    // The chooser is owned by _owner rather than by this window and runs modally.
                    // Closing it without saving leaves the row unchanged.
                    var ach = new ArticleChooseHandler(_dataCollection, articleTypes, true, selectedHelper.AssignedIxrinoArticles, true);
                    ach.Owner = _owner;
                    ach.ShowDialog();
                    if (ach.Saved && ach.CurrentSummary != null)
                    {
                        selectedHelper.SelectedIxrinoArticle = ach.CurrentSummary;
                        // This keeps AssignedIxrinoArticles free of duplicates when the same
                        // article is chosen again for this device.
                        if (!selectedHelper.AssignedIxrinoArticles.Contains(ach.CurrentSummary)) // only add selected article if not yet available in the list
                        {
                            selectedHelper.AssignedIxrinoArticles.Add(ach.CurrentSummary);
                        }

                        // The refresh shows the new article in the SelectedIxrinoArticle column.
                        // It also drops any rows whose amount became zero.
                        RefreshDataGrid(_importHelpers);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Turns the current rows into process data and closes the window on success. Any error is
        /// logged and shown in a popup over this window, which stays open with Saved still false.
        /// The splash screen is stopped in every case.
        /// </summary>
        private void CommandImport_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WaitCursor, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageImport"));

                // If no file has been read yet, nothing is imported and the window stays open.
                if (_importHelpers != null)
                {
                    // The refreshes already drop zero amounts; this repeats the removal right
                    // before the helpers are used.
                    _importHelpers.RemoveAll(i => i.Count == 0);

                    // A new process always starts as a rental-process offer for the current
                    // client.
                    bool createProcess = _process == null;
                    Process process = _process;
                    GenericNumber genericNumber = null;
                    ProcessType processType = ProcessType.RentalProcess;
                    ProcessVariation processVariation = ProcessVariation.Offer;
                    Client client = _dataCollection.CurrentClient;
                    if (createProcess)
                    {
                        // The identifier is reserved before anything is created, so a failure
                        // after this point leaves it reserved; the inner catch logs that case.
                        genericNumber = _dataCollection.GenericNumberAssignments.GetGenericNumber(client, processType, processVariation); // reserve identifier for process
                    }

                    try
                    {
                        if (createProcess)
                        {
                            process = ProcessImportController.CreateProcess(_dataCollection, _processImportType, processType, processVariation, client, _importHelpers, genericNumber);
                            _dataCollection.Processes.Add(process);

                            // Zero-working-day logging is switched off only while the new process
                            // is being stored, and is turned back on right after.
                            WorkingDayController.LogZeroWorkingDays = false;
                            StoringProcessor.HandleStorable(process);
                            WorkingDayController.LogZeroWorkingDays = true;
                        }
                        else
                        {
                            // The out parameters overwrite the lists exposed through
                            // CreatedPositions and CreatedSubGroups. The file name passed in is
                            // taken from _filePath.
                            ProcessImportController.CreatePositions(_dataCollection, _processImportType, _importHelpers, process, out _createdPositions, out _createdSubGroups, Path.GetFileName(_filePath));
                        }

                        // Records each row's import name on its chosen article, once per format. A
                        // name that is already set is never overwritten: if PythaArticleName is
                        // empty and the device is "X", it becomes "X" and is marked changed, and a
                        // later import with device "Y" leaves it as "X". If two rows choose the
                        // same article, the first row's name wins.
                        for (int i = 0; i < _importHelpers.Count; i++)
                        {
                            if (_importHelpers[i].SelectedIxrinoArticle != null)
                            {
                                //article assignment depend to import type
                                ArticleSummary articleSummary = _importHelpers[i].SelectedIxrinoArticle;
                                if (_processImportType == ProcessImportType.Realizzer && string.IsNullOrEmpty(articleSummary.RealizzerArticleName))
                                {
                                    articleSummary.RealizzerArticleName = _importHelpers[i].DeviceName;
                                    articleSummary.HasChanged = true;
                                }
                                else if (_processImportType == ProcessImportType.Pytha && string.IsNullOrEmpty(articleSummary.PythaArticleName))
                                {
                                    articleSummary.PythaArticleName = _importHelpers[i].DeviceName;
                                    articleSummary.HasChanged = true;
                                }
                                else if (_processImportType == ProcessImportType.EasyRaum && string.IsNullOrEmpty(articleSummary.EasyRaumArticleName))
                                {
                                    articleSummary.EasyRaumArticleName = _importHelpers[i].DeviceName;
                                    articleSummary.HasChanged = true;
                                }
                                else if (_processImportType == ProcessImportType.SketchUp && string.IsNullOrEmpty(articleSummary.SketchUpArticleName))
                                {
                                    // The SketchUp and LiNear formats store the row's
                                    // ArticleNumber, while the other three store DeviceName.
                                    articleSummary.SketchUpArticleName = _importHelpers[i].ArticleNumber;
                                    articleSummary.HasChanged = true;
                                }
                                else if (_processImportType == ProcessImportType.LiNear && string.IsNullOrEmpty(articleSummary.LiNearArticleName))
                                {
                                    articleSummary.LiNearArticleName = _importHelpers[i].ArticleNumber;
                                    articleSummary.HasChanged = true;
                                }

                                // Runs for every row with a chosen article, including rows whose
                                // name was already set and not changed above.
                                StoringProcessor.HandleStorable(articleSummary);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // When importing into an existing process, genericNumber is still null, so
                        // the message contains no identifier.
                        ExceptionLog.Log("Identifier " + genericNumber?.ToPatternString() + "reserved but process not saved.", _dataCollection.Configuration.LogPath);
                        throw;
                    }

                    if (createProcess)
                    {
                        // Only a new process is opened in a ProcessHandler, shown without blocking
                        // and owned by _owner. For an existing process no window opens; the
                        // results are available through CreatedPositions and CreatedSubGroups.
                        ProcessHandler ph = new ProcessHandler(_dataCollection, process);
                        ph.Owner = _owner;

                        // FileName is null unless the file was chosen through the dialog.
                        ph.ProcessHandlerPositionsTabUserControl.LastImportedFileName = this.FileName; /* assigning our file name */

                        ph.Show();
                    }

                    Saved = true;
                    // Saved is set before Close, so it is already true by the time the Closed
                    // handlers run.
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, ex.Message, false);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Closes without importing; Saved stays false.
        /// </summary>
        private void CommandCancel_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stops any running splash screen once the window has loaded, then brings this window to
        /// the front.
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

        /// <summary>
        /// Uses the WPF Owner property, not the _owner field, and does nothing unless the caller
        /// set Owner before showing the window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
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
        #endregion
    }
}
