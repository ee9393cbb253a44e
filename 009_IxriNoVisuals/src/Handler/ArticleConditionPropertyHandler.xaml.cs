/*
 * A WPF dialog edits the name and value of one ArticleConditionProperty, either a new one or one
 * handed in for update. Both constructors first run Initialize, which builds the XAML controls,
 * sets the culture, translates captions and binds the Save, Cancel and Apply commands to buttons
 * and keys. Save checks the form and copies the text boxes into the held object. The Save button
 * then closes the window, Apply keeps it open, and closing with unsaved input can ask whether to
 * save. Callers read Saved, EditMode and ArticleConditionProperty afterwards.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace IxriNo.Visuals.Handler;

/// <summary>
///  Interaction logic for ArticleConditionPropertyHandler.xaml
/// </summary>
public partial class ArticleConditionPropertyHandler : Window {
    #region Members

    private DataCollection _dataCollection;
    /// <summary>
    /// Set to true only after Save succeeds; Window_Closing reads it through Saved to skip the save
    /// question.
    /// </summary>
    private bool _saved;
    private EditMode _editMode;
    private ArticleConditionProperty _articleConditionProperty;
    public bool Saved { get { return _saved; } }
    public EditMode EditMode { get { return _editMode; } }
    public ArticleConditionProperty ArticleConditionProperty {
        get { return _articleConditionProperty; }
    }
    /// <summary>
    /// These commands are bound to handlers and keys in HandleCommandBindings.
    /// </summary>
    public RoutedCommand CommandSave = new RoutedCommand();

    public RoutedCommand CommandCancel = new RoutedCommand();

    public RoutedCommand CommandApply = new RoutedCommand();
    private ControlTranslator _controlTranslator;

    #endregion

    // Constructor for new allocatoin
    public ArticleConditionPropertyHandler(DataCollection dataCollection) {
        // Must come first, because InitializeComponent inside it creates ApplyButton and the text
        // boxes used below.
        Initialize(dataCollection);
        _editMode = EditMode.Insert;

        // A new object is marked loaded but not stored, so Save will not flag it as changed.
        _articleConditionProperty = new ArticleConditionProperty();
        _articleConditionProperty.IsLoaded = true;
        _articleConditionProperty.HasChanged = false;
        _articleConditionProperty.IsStored = false;
        // CanApply reads this flag, so Apply and its Ctrl+S shortcut stay inactive while
        // inserting.
        ApplyButton.IsEnabled = false;
    }

    // Constructor for Update
    public ArticleConditionPropertyHandler(DataCollection dataCollection, ArticleConditionProperty ArticleConditionProperty) {
        Initialize(dataCollection);
        _editMode = EditMode.Update;
        _articleConditionProperty = ArticleConditionProperty;
        // Fills the form from the given object; Save writes the edited text back into this same
        // object.
        TextBoxName.Text = _articleConditionProperty.Name;
        TextBoxValue.Text = _articleConditionProperty.Value;
    }

    #region CommandBindings

    /// <summary>
    /// Ctrl+S applies, Ctrl+Return saves and Escape cancels. It runs once from Initialize; a second
    /// call would add the bindings again.
    /// </summary>
    public void HandleCommandBindings() {
        CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click, CanSave);
        CommandBindings.Add(commandBindingSave);
        ButtonSave.Command = CommandSave;

        CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
        CommandBindings.Add(commandBindingCancel);
        ButtonCancel.Command = CommandCancel;

        CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
        CommandBindings.Add(commandBindingApply);
        ApplyButton.Command = CommandApply;

        Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
        Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
        Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
    }

    private void CanApply(object sender, CanExecuteRoutedEventArgs e) {
        // Command availability follows the button's own enabled state, so disabling the button
        // also disables the shortcut.
        e.CanExecute = ApplyButton.IsEnabled;
    }

    private void CanSave(object sender, CanExecuteRoutedEventArgs e) {
        // Save stays available until EnableReadOnlyForm switches the form to read-only.
        e.CanExecute = !IsReadOnly;
    }
    #endregion

    // General initializations
    private void Initialize(DataCollection dataCollection) {
        InitializeComponent();
        _dataCollection = dataCollection;
        CultureControls.InitializeCulture(dataCollection);
        _controlTranslator = ControlTranslator.Instance(dataCollection);
        TranslateControls();
        HandleCommandBindings();
    }

    // Readonly

    /// <summary>
    /// Determines whether the form is in read-only mode.
    /// </summary>
    public bool IsReadOnly { get; private set; }

    /// <summary>
    /// Enables or disables read-only mode for the form.
    /// When read-only, disables input fields and save-related buttons..
    /// </summary>
    /// <param name="isReadOnly">True to set form to read-only mode, false to allow editing</param>
    /// <param name="readOnlyMessage">Optional message to display when in read-only mode</param>
    public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null) {
        IsReadOnly = isReadOnly;

        // The notice shows only when read-only and a message is given. In every other case it is
        // collapsed, which also hides an earlier message.
        if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage)) {
            LabelInfoNotice.Content = readOnlyMessage;
            GridInfoNotice.Visibility = Visibility.Visible;
        } else {
            GridInfoNotice.Visibility = Visibility.Collapsed;
        }

        TextBoxName.IsReadOnly = isReadOnly;
        TextBoxValue.IsReadOnly = isReadOnly;
        // A disabled Save button also stops Window_Closing from asking to save. The Apply button
        // is left alone here, so CommandApply_Executed checks IsReadOnly itself.
        ButtonSave.IsEnabled = !isReadOnly;
    }

    // General translation
    private void TranslateControls() {
        _controlTranslator.TranslateWindow(this, "TitleArticleConditionPropertyHandler");
        _controlTranslator.TranslateLabel(LabelName, "FormName");
        _controlTranslator.TranslateLabel(LabelValue, "FormValue");
        _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
        _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
    }

    #region Validation

    /// <summary>
    /// Only the name is required; an empty value passes. Each failed check adds one translated line
    /// to errorMessage.
    /// </summary>
    private bool FormIsValid(ref string errorMessage) {
        bool formPasst = true;
        var errorMessageBuilder = new StringBuilder();

        if (string.IsNullOrEmpty(TextBoxName.Text)) {
            formPasst = false;
            errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
        }

        errorMessage = errorMessageBuilder.ToString();

        return formPasst;
    }
    #endregion

    private void ButtonSave_Click(object sender, RoutedEventArgs e) {
        try {
            // The window closes only when Save succeeds; after a validation error it stays open
            // with the popup that Save showed.
            if (Save()) {
                _saved = true;
                Close();
            }
        } catch (Exception ex) {
            ex.Log();
        }
    }

    private bool Save() {
        bool passt = false;
        string errorMessage = string.Empty;

        if (FormIsValid(ref errorMessage)) {


            _articleConditionProperty.IsLoaded = true;

            // HasChanged is set only for objects that are already stored; a new object keeps
            // HasChanged false.
            if (_articleConditionProperty.IsStored) {
                _articleConditionProperty.HasChanged = true;
            }
            _articleConditionProperty.Name = TextBoxName.Text;
            _articleConditionProperty.Value = TextBoxValue.Text;

            // The creator is recorded only when inserting, while the last modifier is updated on
            // every successful save.
            if (_editMode == EditMode.Insert) {
                _articleConditionProperty.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            _articleConditionProperty.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            passt = true;
        } else {
            // An invalid form leaves the object untouched and returns false.
            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
        }
        return passt;
    }

    private void ButtonCancel_Click(object sender, RoutedEventArgs e) {
        try {
            // Closing still runs Window_Closing, which may ask whether to save first.
            Close();
        } catch (Exception ex) {
            ex.Log();
        }
    }

    private void CommandApply_Executed(object sender, RoutedEventArgs e) {
        try {
            // Saves without closing the window. The IsReadOnly check keeps Apply from writing to a
            // read-only form.
            if (!IsReadOnly && Save()) {
                _saved = true;
            }
        } catch (Exception ex) {
            ex.Log();
        }
    }

    #region Handler Events

    private void Window_Loaded(object sender, RoutedEventArgs e) {
        try {
            SplashScreenFactory.StopSplashScreen();

            Activate();
        } catch (Exception ex) {
            ex.Log();
        }
    }

    private void Window_Closed(object sender, EventArgs e) {
        try {
            if (Owner != null) {
                Owner.Activate();
            }
        } catch (Exception ex) {
            ex.Log();
        }
    }

    private void Window_Closing(object sender, CancelEventArgs e) {
        try {
            // Asks only when saving is enabled, the current user has the question turned on and
            // nothing has been saved yet. After a successful Apply, Saved is true, so later edits
            // close without asking.
            if (ButtonSave.IsEnabled &&
                    DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing &&
                    !Saved) {

                MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));


                // Yes saves, and an invalid form keeps the window open. No closes without saving,
                // and Cancel keeps the window open.
                if (result == MessageBoxResult.Yes) {
                    if (Save()) {
                        _saved = true;
                    } else {
                        // Abbrechen bei ungültigem Formular
                        e.Cancel = true;
                    }
                } else if (result == MessageBoxResult.Cancel) {
                    e.Cancel = true;
                }
            }
        } catch (Exception ex) {
            // An exception is logged and the close goes ahead.
            ex.Log();
        }
    }
    #endregion
}
