/*
 * A WPF control that holds one file path, shows it in a text box, and lets the user pick a file
 * through a Windows Forms open-file dialog, clear the path or open the file. Initialize stores the
 * data collection, owner window and optional SharePoint controller, then binds the select, delete
 * and view buttons to this control's routed commands and translates their tooltips. Viewing goes
 * to the SharePoint controller when one was given, otherwise to the file's default application.
 * Handler errors are logged, and failures while selecting or viewing also show a translated popup
 * over the owner window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows.Forms;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für FileSystemDocumentUserControl.xaml
    /// </summary>
    public partial class FileSystemDocumentUserControl : System.Windows.Controls.UserControl, IReadOnlyUserControl
    {
        DataCollection _dataCollection;
        Window _owner;
        SharepointController _sharepointController;
        /// <summary>
        /// Each instance creates its own command objects, so the bindings added in
        /// HandleCommandBindings affect only this control's buttons.
        /// </summary>
        public RoutedCommand CommandSelectDocument = new RoutedCommand();
        public RoutedCommand CommandDeleteDocument = new RoutedCommand();
        public RoutedCommand CommandViewDocument = new RoutedCommand();
        public RoutedCommand CommandDownloadDocument = new RoutedCommand();

        /// <summary>
        /// When non-empty, this is passed unchanged to OpenFileDialog.Filter, so it must use that
        /// dialog's syntax, e.g. "PDF|*.pdf"; a malformed value throws there and ends in the select
        /// handler's catch.
        /// </summary>
        public string Filter { get; set; }
        public DataWarehouse.Models.FileNamePatternHandler FileNamePattern { get; set; }
        private string _filePath;
        public FileSystemDocumentUserControl()
        {
            InitializeComponent();
        }
        public string FilePath
        {
            get { return _filePath; }
            // Null is kept in the field but shown as an empty text box; CanView and CanDelete
            // treat null and empty alike as no file.
            set
            {
                _filePath = value;
                if (_filePath != null)
                {
                    TextBoxFilename.Text = _filePath;
                }
                else
                {
                    TextBoxFilename.Text = string.Empty;
                }
            }
        }

        private bool _isReadOnly;
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            // Select and delete are switched directly here, while CanDelete also checks this flag,
            // so delete stays blocked even if something re-enables its button.
            set
            {
                ButtonDelete.IsEnabled = !value;
                ButtonSelect.IsEnabled = !value;
                _isReadOnly = value;
            }
        }

        /// <summary>
        /// Must run before the buttons work, because the command bindings and translations are set
        /// up here; omitting sharepointController makes viewing open local files.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner, SharepointController sharepointController = null)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _sharepointController = sharepointController;
            HandleCommandBindings();
            TranslateControls();
        }
        private void HandleCommandBindings()
        {
            // This binding has no CanExecute handler, so read-only mode blocks selecting only
            // through ButtonSelect.IsEnabled in the IsReadOnly setter.
            var commandBindingSelect = new CommandBinding(CommandSelectDocument, ButtonSelect_Click);
            CommandBindings.Add(commandBindingSelect);
            ButtonSelect.Command = CommandSelectDocument;

            var commandBindingDelete = new CommandBinding(CommandDeleteDocument, ButtonDelete_Click, CanDelete);
            CommandBindings.Add(commandBindingDelete);
            ButtonDelete.Command = CommandDeleteDocument;

            var commandBindingView = new CommandBinding(CommandViewDocument, ButtonView_Click, CanView);
            CommandBindings.Add(commandBindingView);
            ButtonView.Command = CommandViewDocument;
        }

        private void CanView(object sender, CanExecuteRoutedEventArgs e)
        {
            // E.g. FilePath "C:\a.pdf" enables view; after DeleteExistingDocument sets it to "",
            // view is disabled.
            e.CanExecute = !string.IsNullOrEmpty(FilePath);
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && !string.IsNullOrEmpty(FilePath);
        }

        /// <summary>
        /// Reads _dataCollection, so it has to follow the assignments in Initialize.
        /// </summary>
        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateToolTipOfButton(ButtonSelect, "ToolTipSelectDocument");
            controlTranslator.TranslateToolTipOfButton(ButtonDelete, "ToolTipDeleteDocument");
            controlTranslator.TranslateToolTipOfButton(ButtonView, "ToolTipViewDocument");
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                // An empty or null Filter leaves the dialog's default filter in place.
                if (!string.IsNullOrEmpty(Filter))
                {
                    openFileDialog.Filter = Filter;
                }
                // Cancelling the dialog leaves the current FilePath untouched.
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    FilePath = openFileDialog.FileName;
                }
            }
            catch (Exception ex)
            {
                // The same "error reading file" text is shown for failures while selecting and
                // while viewing.
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                ex.Log();
            }
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DeleteExistingDocument();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only the held path is cleared; no file is removed. Setting "" rather than null still
        /// makes CanView and CanDelete report false.
        /// </summary>
        private void DeleteExistingDocument(string message = null)
        {
            FilePath = string.Empty;
        }

        private void ButtonView_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(FilePath))
                {
                    // The path is handed unchanged to whichever opener applies, so it must be
                    // valid for that target.
                    if (_sharepointController == null)
                    {
                        FileController.OpenFileByDefaultApplication(FilePath);
                    }
                    else
                    {
                        _sharepointController.OpenFile(FilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                ex.Log();
            }
        }
        /// <summary>
        /// Toggles the text box, delete and view, but leaves the select button as it is.
        /// </summary>
        public void ValidateControls(bool enabled)
        {
            TextBoxFilename.IsEnabled = enabled;
            ButtonDelete.IsEnabled = enabled;
            ButtonView.IsEnabled = enabled;
        }

        /// <summary>
        /// Sets the button states directly; a later IsReadOnly assignment overrides select and
        /// delete again.
        /// </summary>
        public void EnableButtons(bool enableButtonSelect, bool enableButtonDelete, bool enableButtonView, bool enableButtonDownload)
        {
            ButtonSelect.IsEnabled = enableButtonSelect;
            ButtonDelete.IsEnabled = enableButtonDelete;
            ButtonView.IsEnabled = enableButtonView;
        }
    }
}
