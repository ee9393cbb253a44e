/*
 * Shows a small dialog that asks for a folder name and creates that folder under a given parent
 * path. The folder goes on the local file system, or through a SharePoint controller when one is
 * passed in. The constructor runs Initialize to build, translate and bind the controls, then
 * stores the edit mode, parent path and controller that Save reads later. After Save validates the
 * name and creates the folder, the save handler closes the window. The _saved flag and the Save
 * button's enabled state together decide whether closing asks the user to save first.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using System.IO;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class DocumentFolderHandler : Window
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Stays false until Save returns true; Window_Closing reads it through Saved to skip the
        /// save prompt once the folder exists.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// When null, Save creates a local directory; otherwise the folder is created through this
        /// controller.
        /// </summary>
        private SharepointController _sharepointController;

        public bool Saved => _saved;
        private EditMode _editMode;
        public EditMode EditMode => _editMode;

        private ControlTranslator _controlTranslator;
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        private string _sourceFileName;
        /// <summary>
        /// Parent path the new folder name is appended to, or handed to CreateFolderbyPath when a
        /// controller is set.
        /// </summary>
        private string _sourceFilePath;

        public DocumentFolderHandler(DataCollection dataCollection, string sourceFilePath, SharepointController sharepointController)
        {
            Initialize(dataCollection);
            this._editMode = EditMode.Add;
            this._sourceFilePath = sourceFilePath;
            this._sharepointController = sharepointController;
        }

        /// <summary>
        /// Ctrl+S and Ctrl+Enter reach the same handler as the Save button, and Escape the same one
        /// as Cancel, so keyboard and mouse take one path.
        /// </summary>
        public void HandleCommandBindings()
        {
            var CommandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(CommandBindingSave);
            ButtonSave.Command = CommandSave;

            var CommandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(CommandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);

            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void Initialize(DataCollection dataCollection)
        {
            // Must come first, because the translation and command binding below write to controls
            // created here.
            InitializeComponent();
            _dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; } = false;

        /// <summary>
        /// Disabling Save also suppresses the closing question, since Window_Closing only prompts
        /// while ButtonSave is enabled. The notice appears only when read-only with a non-empty
        /// message, and is collapsed otherwise, including when read-only mode is switched off
        /// again.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            TextBoxName.IsReadOnly = isReadOnly;

            ButtonSave.IsEnabled = !isReadOnly;
        }


        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleDocumentHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Adds one translated line per failed rule to errorMessage and returns false if any
        /// failed; the one rule checked is a non-empty name.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            var isOk = true;
            var sb = new System.Text.StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                isOk = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            errorMessage = sb.ToString();

            return isOk;
        }

        /// <summary>
        /// A validation failure leaves the window open with the error popup. An exception while
        /// creating the folder is logged, the window stays open and _saved stays false.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    this._saved = true;
                    Close();
                }
            }
            catch (Exception exception)
            {
                ExceptionLogExtensions.Log(exception);
            }
        }

        /// <summary>
        /// On invalid input it shows the collected errors and returns false without touching the
        /// file system or SharePoint.
        /// </summary>
        private bool Save()
        {
            var isSaved = false;
            string errorMessage = string.Empty;

            if (FormIsValid(ref errorMessage))
            {
                if (this._sharepointController == null)
                {
                    // For example, parent path Root and name Invoices give Root\Invoices on
                    // Windows.
                    var directoryPath = Path.Combine(_sourceFilePath, TextBoxName.Text);

                    // An existing directory is skipped, so saving a name that already exists still
                    // returns true.
                    if (_editMode == EditMode.Add && !Directory.Exists(directoryPath))
                    {
                        Directory.CreateDirectory(Path.Combine(_sourceFilePath, TextBoxName.Text));
                    }
                }
                else
                {
                    _sharepointController.CreateFolderbyPath(_sourceFilePath, TextBoxName.Text);
                }
                isSaved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return isSaved;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                ExceptionLogExtensions.Log(exception);
            }
        }

        /// <summary>
        /// Saves without closing, so the form stays open for further edits.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                }
            }
            catch (Exception exception)
            {
                ExceptionLogExtensions.Log(exception);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception exception)
            {
                ExceptionLogExtensions.Log(exception);
            }
        }

        /// <summary>
        /// Hands focus back to the owner window, if one was set.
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
            catch (Exception exception)
            {
                ExceptionLogExtensions.Log(exception);
            }
        }

        /// <summary>
        /// Yes saves and cancels the close if validation fails; No closes without saving; Cancel
        /// keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled)
                {
                    if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                    {
                        MessageBoxResult mrs = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                        if (mrs == MessageBoxResult.Yes)
                        {
                            if (Save())
                            {
                                _saved = true;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                        else if (mrs == MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionLogExtensions.Log(exception);
            }
        }
    }
}
