/*
 * Lets the user import a language pack file into the data collection for a chosen language. The
 * user picks a language, whose numeric ID fills the ID box, and picks a pack file; Save or Apply
 * then reads every LanguageItem element of that XML file and adds and stores each one as a
 * LanguageItem. The file path and ID from the last successful import are kept, so pressing Apply
 * and then Save on the same inputs imports only once. Save also shows a restart notice and closes
 * the window, while Apply leaves it open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
namespace IxriNo.Visuals.Handler
{
  public partial class LangPackParse : Window
  {
    /// <summary>
    /// Becomes true after the first successful Save or Apply and is never reset, so a caller can
    /// read it after the window has closed.
    /// </summary>
    public bool Saved
    {
      get { return _saved; }
    }

    public EditMode EditMode
    {
      get { return _editMode; }
    }

    /// <summary>
    /// Bound in HandleCommandBindings: Ctrl+S runs Apply, Ctrl+Return runs Save and Escape runs
    /// Cancel.
    /// </summary>
    public RoutedCommand CommandSave = new RoutedCommand();
    public RoutedCommand CommandCancel = new RoutedCommand();
    public RoutedCommand CommandApply = new RoutedCommand();
    public RoutedCommand CommandNewAssignment = new RoutedCommand();

    public LangPackParse(DataCollection dataCollection)
    {
      // Initialize has to run first because it calls InitializeComponent, which creates the
      // controls the later steps use.
      Initialize(dataCollection, dataCollection.Configuration.TranslationCollection);
      _editMode = EditMode.New;
      AugmentForm();
    }

    public void AugmentForm()
    {
      // This replaces the ItemsSource that Initialize set from Configuration.Language, so the
      // combo box lists the entries of Languages.
      ComboBoxLanguage.ItemsSource = _dataCollection.Languages.ToList();
    }

    public void HandleCommandBindings()
    {
      CommandBinding saveBinding = new CommandBinding(CommandSave, ButtonSave_Click);
      CommandBindings.Add(saveBinding);
      ButtonSave.Command = CommandSave;

      CommandBinding cancelBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
      CommandBindings.Add(cancelBinding);
      ButtonCancel.Command = CommandCancel;

      CommandBinding applyBinding = new CommandBinding(CommandApply, CommandApply_Executed);
      CommandBindings.Add(applyBinding);
      ApplyButton.Command = CommandApply;

      // Ctrl+S imports without closing, while Ctrl+Return goes through the Save handler, which
      // also closes the window on success.
      Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
      Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
      Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
    }

    private void Initialize(DataCollection dataCollection, TranslationCollection translationCollection)
    {
      InitializeComponent();
      _dataCollection = dataCollection;
      _translationCollection = translationCollection;
      CultureControls.InitializeCulture(dataCollection);
      _controlTranslator = ControlTranslator.Instance(dataCollection);
      // Kept so the selection handler can turn the selected language name back into its numeric
      // ID.
      _Language = _dataCollection.Languages.ToList();
      ComboBoxLanguage.ItemsSource = _dataCollection.Configuration.Language.ToList();
      TranslateControls(_dataCollection);
      HandleCommandBindings();
    }

    public bool IsReadOnly { get; private set; }

    public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
    {
      IsReadOnly = isReadOnly;
      ComboBoxLanguage.IsReadOnly = isReadOnly;
      ButtonSave.IsEnabled = !isReadOnly;
      ApplyButton.IsEnabled = !isReadOnly;
    }

    private void TranslateControls(DataCollection dataCollection)
    {
      CultureControls.InitializeCulture(dataCollection);
      ControlTranslator.Instance(dataCollection);
      _controlTranslator.TranslateWindow(this, "LanguageItemOverrideHandler");
      _controlTranslator.TranslateLabel(LabelLanguage, "FormLanguage", null);
      _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
      _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
      _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
    }

    public bool Validate()
    {
      string errorMessage = string.Empty;
      return FormIsValid(ref errorMessage);
    }

    /// <summary>
    /// No checks are added to the builder, so this returns true with an empty message, and Save's
    /// outcome rests on its own empty-input checks.
    /// </summary>
    private bool FormIsValid(ref string errorMessage)
    {
      bool isValid = true;
      StringBuilder messageBuilder = new StringBuilder();
      errorMessage = messageBuilder.ToString();
      return isValid;
    }

    private void ButtonSave_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // On success the user is told to restart the application before the window closes; an
        // exception from Save or Parse is shown as a popup and logged, and the window stays open.
        if (Save())
        {
          _saved = true;
          PopupControls.InformationDialogue(this, _dataCollection.Configuration,
            _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageRestartApplication"),
            _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptureRestartApplication"));
          Close();
        }
      }
      catch (Exception ex)
      {
        PopupControls.ShowValidationErrorPopup(this, _dataCollection, ex.Message, false, 0, 0);
        ExceptionLogExtensions.Log(ex, null);
      }
    }

    public bool Save()
    {
      bool saved = false;
      string errorMessage = string.Empty;
      // All three inputs are required: an ID, a chosen file path and a selected language. If any
      // is missing, ErrorMessageChooseNotification is shown and false is returned.
      if (!string.IsNullOrEmpty(TextID.Text) && !string.IsNullOrEmpty(TextBoxLangpack.Text) && !string.IsNullOrEmpty(ComboBoxLanguage.SelectedItem.ToString()))
      {
        if (FormIsValid(ref errorMessage))
        {
          // For example, pack file de.lang with ID 7 gives its full path followed by "|7". Only a
          // different file or ID triggers a new import.
          string packKey = _info.FullName + "|" + TextID.Text;
          if (packKey != _storedPack)
          {
            // If Parse throws, _storedPack is not updated, so the next attempt imports again.
            // Items already stored before the failing element stay in the collection.
            Parse(_info);
            _storedPack = packKey;
          }
          saved = true;
        }
        else
        {
          PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false, 0, 0);
        }
        return saved;
      }
      PopupControls.ShowValidationErrorPopup(this, _dataCollection,
        _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseNotification"), false, 0, 0);
      return saved;
    }

    private void ButtonCancel_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        Close();
      }
      catch (Exception ex)
      {
        ExceptionLogExtensions.Log(ex, null);
      }
    }

    private void ButtonChooseLangpack_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
        dialog.Filter = string.Format("{0} (*.lang)| *.lang;", _dataCollection.Configuration.TranslationCollection.GetTranslation("ImageFiles"));
        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
          FileInfo fileInfo = new FileInfo(dialog.FileName);
          // The text box shows the chosen path, and _info is set only after the dialog is
          // confirmed. Save checks this text box, not _info, before it uses the file.
          TextBoxLangpack.Text = fileInfo.ToString();
          if (fileInfo != null)
          {
            _info = fileInfo;
          }
        }
      }
      catch (Exception ex)
      {
        PopupControls.ShowValidationErrorPopup(this, _dataCollection, "Computer sagt Nein!", false, 0, 0);
        ExceptionLogExtensions.Log(ex, null);
      }
    }

    /// <summary>
    /// Runs the same import as Save but shows no restart notice and keeps the window open.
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
        PopupControls.ShowValidationErrorPopup(this, _dataCollection, ex.Message, false, 0, 0);
        ExceptionLogExtensions.Log(ex, null);
      }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        SplashScreenFactory.StopSplashScreen(true, null);
        Activate();
      }
      catch (Exception ex)
      {
        ExceptionLogExtensions.Log(ex, null);
      }
    }

    private void Window_Closed(object sender, System.EventArgs e)
    {
      try
      {
        // Hands focus back to the window that opened this one.
        if (Owner != null)
        {
          Owner.Activate();
        }
      }
      catch (Exception ex)
      {
        ExceptionLogExtensions.Log(ex, null);
      }
    }

    private void ComboBoxLanguage_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      // Matches the selected item's text against the Name of the entries in _Language and writes
      // that entry's NumericValue into the ID box, which Parse later uses as LanguageID.
      TextID.Text = _Language.FirstOrDefault(n => n.Name == ComboBoxLanguage.SelectedItem.ToString()).NumericValue.ToString();
    }

    private DataWarehouse.DataCollection _dataCollection;
    private List<TranslationCollection> _Language;
    private LanguageItem _langPack;
    private TranslationCollection _translationCollection;
    private FileInfo _info;
    /// <summary>
    /// Key made of file path and ID from the last successful import. It is null until the first
    /// import.
    /// </summary>
    private string _storedPack;
    private bool _saved;
    private EditMode _editMode;
    private ControlTranslator _controlTranslator;

    private void Parse(FileInfo info)
    {
      // Loads the whole file and visits every LanguageItem element at any depth. Each one must
      // have Code and Content child elements.
      foreach (XElement element in XDocument.Load(_info.FullName).Descendants("LanguageItem"))
      {
        // A new item is created for each element; the field keeps only the last one after the
        // loop.
        _langPack = new LanguageItem();
        _langPack.LanguageID = TextID.Text.ToInt();
        _langPack.Code = element.Element("Code").Value;
        _langPack.Content = element.Element("Content").Value;
        // Content is copied into both Content and OriginalContent, so an imported item starts with
        // both values equal.
        _langPack.OriginalContent = element.Element("Content").Value;
        _langPack.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
        _langPack.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        // The item goes into the in-memory LanguageItems list before Store persists it, one
        // element at a time.
        _dataCollection.LanguageItems.Add(_langPack);
        _langPack.Store();
      }
    }
  }
}
