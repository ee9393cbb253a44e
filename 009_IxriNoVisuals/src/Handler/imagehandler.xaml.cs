/*
 * Runs a dialog that either creates a new image record from a picked file or edits an existing
 * one, then hands the result back through Image and Saved. Both constructors run Initialize first,
 * which builds the controls, translates them and wires the commands, so the rest of the setup can
 * touch them. Picking a file sets _image directly when there is none yet, otherwise parks it in
 * _pendingFile. Save, Apply and the closing question all call Save, which writes the form onto
 * _image. _saved and _closingAfterSave decide what the caller sees and whether closing asks first.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using DialogResult = System.Windows.Forms.DialogResult;
using Image = IxriNo.DataWarehouse.Models.Storable.Image;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for ImageHandler.xaml
    /// </summary>
    public partial class ImageHandler
    {
        /// <summary>
        /// Assigned after Initialize, which uses its parameter directly; from then on every
        /// translation lookup and popup goes through this field.
        /// </summary>
        private DataCollection _dataCollection;

        private bool _saved;
        /// <summary>
        /// Becomes true after any successful Save, whether from the save button, Apply or Yes in
        /// the closing question, and is never set back to false.
        /// </summary>
        public bool Saved => _saved;

        // Set only by the save button before it closes; Apply leaves it false, so the close
        // question still guards edits made after an Apply.
        private bool _closingAfterSave;

        private Image _image;
        /// <summary>
        /// In new mode this stays null until a file is picked, so a caller that closed without
        /// saving may see null here.
        /// </summary>
        public Image Image { get { return _image; } }

        /// <summary>
        /// Once _image is set, each further pick lands here, including a second pick in new mode.
        /// </summary>
        private Image _pendingFile;

        /// <summary>
        /// Only the new-mode constructor assigns this, and Save uses it only in new mode.
        /// </summary>
        private OwnerType _documentOwnerType;

        private EditMode _editMode;

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        public ImageHandler(DataCollection dataCollection, OwnerType documentOwnerType)
        {
            // Must come first, since InitializeComponent inside it creates every control the
            // following lines use.
            Initialize(dataCollection);
            _dataCollection = dataCollection;
            _documentOwnerType = documentOwnerType;
            _editMode = EditMode.New;
            // CanApply reads this flag, so the Ctrl+S gesture is inert too; a later
            // EnableReadOnlyForm(false) enables it again.
            ApplyButton.IsEnabled = false;
        }
        public ImageHandler(DataCollection dataCollection, Image image)
        {
            Initialize(dataCollection);
            _dataCollection = dataCollection;
            _editMode = EditMode.Edit;
            _image = image;

            //Edit Mode
            ImageTextBox.Text = _image.ToString();
            TextBoxDescription.Text = _image.Description;
            CheckBoxImageIsDefault.IsChecked = _image.IsDefault;
            TextBoxAltText.Text = _image.AltText;
            TextBoxCaption.Text = _image.Caption;
            TextBoxTitle.Text = _image.Title;
            NumericPosition.NumValue = _image.Position;
        }

        public void HandleCommandBindings()
        {
            // The gestures map Ctrl+S to Apply, Ctrl+Enter to Save and Escape to Cancel; only
            // Apply gets a CanExecute handler.
            var commandBinding1 = new CommandBinding(CommandSave, SaveButton_Click);
            CommandBindings.Add(commandBinding1);
            SaveButton.Command = CommandSave;
            var commandBinding2 = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(commandBinding2);
            CancelButton.Command = CommandCancel;
            var commandBinding3 = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBinding3);
            ApplyButton.Command = CommandApply;
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Mirrors the Apply button's enabled state, which the constructor and EnableReadOnlyForm
        /// set.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            TranslateControls(dataCollection);
            HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; } = false;
        /// <summary>
        /// The notice is shown only when read-only and a non-empty message is given, and hidden in
        /// every other case. Disabling SaveButton also suppresses the closing question, because
        /// Window_Closing checks SaveButton.IsEnabled.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            if (isReadOnly && !String.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Hidden;
            }
            ImageChooseImage.IsEnabled = !isReadOnly;
            SaveButton.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
            TextBoxDescription.IsReadOnly = isReadOnly;
            CheckBoxImageIsDefault.IsEnabled = !isReadOnly;
        }

        private void TranslateControls(DataCollection dataCollection)
        {
            // The culture is initialized before the translator instance is taken, and each control
            // is then looked up by its fixed translation key.
            CultureControls.InitializeCulture(dataCollection);
            var controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateWindow(this, "ImageEditor");
            controlTranslator.TranslateLabel(ImageLabel, "FormImage");
            controlTranslator.TranslateLabel(LabelDescription, "FormDescription");
            controlTranslator.TranslateLabel(LabelImageIsDefault, "FormIsDefault");
            controlTranslator.TranslateLabel(LabelAltText, "FormAltText");
            controlTranslator.TranslateLabel(LabelCaption, "FormCaption");
            controlTranslator.TranslateLabel(LabelPosition, "FormPosition");
            controlTranslator.TranslateLabel(LabelTitle, "FormTitle");
            controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
            controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        private void ImageChooseImage_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // In the filter, the text before the pipe is what the dialog shows and the part
                // after it lists the patterns, separated by semicolons.
                var d = new OpenFileDialog()
                {
                    Filter = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("ImageFiles")} (*.jpg, *.jpeg, *.png, *.gif) | *.jpg; *.jpeg; *.png; *.gif"
                };

                if (d.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var file = new System.IO.FileInfo(d.FileName);
                    // 5242880 is 5 × 1024 × 1024 bytes, and the comparison is strict, so a file of
                    // exactly 5242880 bytes is rejected.
                    if (file.Length < 5242880)
                    {
                        Image image = FileController.CreateImage(_dataCollection.Configuration, _dataCollection.Client, d.FileName);
                        // When editing, the picked file is kept aside and only its file-related
                        // fields are copied onto the existing instance on save. Its description,
                        // title, position, owner and identity stay as they were, and a caller
                        // holding the same reference sees the new file once it is saved.
                        if (_image != null)
                            _pendingFile = image;
                        else
                            _image = image;

                        //in both cases, new instance or update
                        this.ImageTextBox.Text = image.ToString();
                    }
                    else
                        // File exceeded 5MB limit
                        PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidFileSize5MB"));
                }
            }
            catch (Exception ex)
            {
                // Log an error while reading file
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                // The try covers the dialog, FileInfo and CreateImage, so a failure in any of them
                // shows the read-error popup and is then logged.
                ex.Log();
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // When Save returns false it has already shown its popup, and the window stays
                // open.
                if (Save())
                {
                    _saved = true;
                    _closingAfterSave = true;
                    // _closingAfterSave is set before Close so that Window_Closing skips the
                    // unsaved-changes question.
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns false only when no file was ever picked. In new mode _image is the picked
        /// instance itself, so the form fields are written straight onto it. In edit mode the
        /// caller's instance is updated in place.
        /// </summary>
        private bool Save()
        {
            bool success = false;
            if (_image != null)
            {
                if (_pendingFile != null)
                {
                    _image.Filename = _pendingFile.Filename;
                    _image.Filesize = _pendingFile.Filesize;
                    _image.Format = _pendingFile.Format;
                    _image.File = _pendingFile.File;
                    _image.ImagePreview = _pendingFile.ImagePreview;
                    // Cleared so that a later Apply or Save copies only the form fields unless
                    // another file is picked.
                    _pendingFile = null;
                }
                _image.Description = TextBoxDescription.Text;
                _image.IsDefault = (bool)CheckBoxImageIsDefault.IsChecked;
                _image.AltText = TextBoxAltText.Text;
                _image.Caption = TextBoxCaption.Text;
                _image.Title = TextBoxTitle.Text;
                _image.Position = this.NumericPosition.NumValue;

                // An edited image keeps the owner type it already had.
                if (_editMode == EditMode.New)
                {
                    _image.OwnerType = _documentOwnerType;
                }

                success = true;
            }
            else
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseFile"));

            return success;
        }

        /// <summary>
        /// Escape also lands here. _closingAfterSave is false, so Window_Closing may still ask
        /// whether to save.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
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
        /// Saves without closing; _closingAfterSave stays false, so closing later still asks the
        /// question.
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
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxImageIsDefault_Changed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checking lowers the minimum before setting 0, and unchecking sets 1 before
                // raising the minimum to 1, so the value is within range at each step. A default
                // image always ends at position 0 and locked; unchecking resets any earlier
                // position to 1.
                if(CheckBoxImageIsDefault.IsChecked.GetValueOrDefault())
                {
                    NumericPosition.MinValue = 0;
                    NumericPosition.NumValue = 0;
                    NumericPosition.IsEnabled = false;
                }
                else
                {
                    NumericPosition.NumValue = 1;
                    NumericPosition.MinValue = 1;
                    NumericPosition.IsEnabled = true;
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
                // Ends the splash screen and brings this window to the front once its content has
                // loaded.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            try
            {
                // Returns focus to the owning window, if there is one, after the dialog closes.
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The question appears only when Save is enabled (not read-only), the user's
                // preference asks for it, and the dialog is not closing right after the save
                // button; after Apply it still appears. Choosing No closes without saving.
                if (this.SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !_closingAfterSave)
                {
                    // The preference is read from DataCollection.CurrentInstance rather than
                    // _dataCollection.
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this,
                        _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave")
                    );
                    if (result == MessageBoxResult.Yes)
                    {
                        // If Save fails because no file was chosen, the error popup appears and
                        // e.Cancel keeps the window open.
                        if (Save())
                            _saved = true;
                        else
                            e.Cancel = true;
                    }
                    else if (result == MessageBoxResult.Cancel)
                        e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                // After an exception the close goes ahead, since e.Cancel has not been set.
                ex.Log();
            }

        }
    }
}
