/*
 * Window for creating or editing a UN number record with a number and a description text. The
 * first constructor starts in Create mode with a new empty record. The second starts in Edit mode
 * with the given record and fills the form from it. Save, Apply (Ctrl+S) and closing with Yes all
 * go through Save, which validates, copies the form into CurrentStorable, stamps the current
 * user's hash codes and passes the record to the storing processor. The Save button also closes
 * the window, while Apply keeps it open.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler;

public partial class UNNumberHandler : Window, IStorableHandlerUserControl<UNNumber>
{
  private DataCollection _dataCollection;
  public UNNumber CurrentStorable { get; private set; }
  public EditMode EditMode { get; private set; }
  public bool Saved { get; private set; }
  public bool IsReadOnly { get; private set; }
  public object TabToOpen { get; set; }
  public object ObjectToSelect { get; set; }
  public RoutedCommand CommandSave = new RoutedCommand();
  public RoutedCommand CommandCancel = new RoutedCommand();
  public RoutedCommand CommandApply = new RoutedCommand();

  public UNNumberHandler(DataCollection dataCollection)
  {
    EditMode = EditMode.Create;
    // The new record starts loaded, unchanged and not stored. It only joins the data collection on
    // the first successful save.
    CurrentStorable = new UNNumber { IsLoaded = true, HasChanged = false, IsStored = false };

    Initialize(dataCollection);
  }

  public UNNumberHandler(DataCollection dataCollection, UNNumber uNNumber)
  {
    EditMode = EditMode.Edit;
    CurrentStorable = uNNumber;
    Initialize(dataCollection);

    AugmentForm(uNNumber);
  }

  /// <summary>
  /// InitializeComponent runs here rather than in the constructors, so it precedes any use of the
  /// named controls, including AugmentForm in the edit constructor.
  /// </summary>
  public void Initialize(DataCollection dataCollection)
  {
    InitializeComponent();
    _dataCollection = dataCollection;
    TranslateControls(ControlTranslator.Instance(dataCollection));
    HandleCommandBindings();
  }

  private void HandleCommandBindings()
  {
    var commandBinding = new CommandBinding(CommandSave, new ExecutedRoutedEventHandler(ButtonSave_Click));
    CommandBindings.Add(commandBinding);
    ButtonSave.Command = CommandSave;

    var cb = new CommandBinding(CommandCancel, new ExecutedRoutedEventHandler(ButtonCancel_Click));
    CommandBindings.Add(cb);
    ButtonCancel.Command = CommandCancel;

    // Apply has a CanExecute check, so Ctrl+S does nothing whenever the Apply button is disabled,
    // for example in read-only mode.
    var applyBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
    CommandBindings.Add(applyBinding);
    ButtonApply.Command = CommandApply;

    Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
    Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
    Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
  }

  private void CanApply(object sender, CanExecuteRoutedEventArgs e)
  {
    e.CanExecute = ButtonApply.IsEnabled;
  }

  private void TranslateControls(ControlTranslator controlTranslator)
  {
    controlTranslator.TranslateWindow(this, "TitleUNNumberHandler");
    controlTranslator.TranslateLabel(LabelNumber, "FormNumber");
    controlTranslator.TranslateLabel(LabelDescriptionText, "FormDescription");
    controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
    controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
    controlTranslator.TranslateButton(ButtonApply, "ButtonApply");
  }

  private void ButtonSave_Click(object sender, RoutedEventArgs e)
  {
    try
    {
      if (Save())
      {
        Saved = true;
        Close();
      }
    }
    catch (Exception ex)
    {
      ExceptionLog.Log(ex, CurrentStorable);
    }
  }

  private void ButtonCancel_Click(object sender, RoutedEventArgs e)
  {
    try
    {
      Close();
    }
    catch (Exception ex)
    {
      ExceptionLog.Log(ex, CurrentStorable);
    }
  }

  private void CommandApply_Executed(object sender, RoutedEventArgs e)
  {
    try
    {
      if (Save())
      {
        Saved = true;
      }
    }
    catch (Exception ex)
    {
      ExceptionLog.Log(ex, CurrentStorable);
    }
  }

  public void AugmentForm(UNNumber storable)
  {
    TextBoxNumber.Text = storable.Number;
    TextBlockDescriptionText.Text = storable.DescriptionText;
  }

  /// <summary>
  /// Locks the inputs and disables Save and Apply. Cancel and Escape stay available so the window
  /// can still be closed.
  /// </summary>
  public void EnableReadOnlyForm(bool readOnly, string message)
  {
    IsReadOnly = readOnly;
    TextBoxNumber.IsReadOnly = readOnly;
    TextBlockDescriptionText.IsEnabled = !readOnly;
    ButtonSave.IsEnabled = !readOnly;
    ButtonApply.IsEnabled = !readOnly;
  }

  /// <summary>
  /// Checks the form without showing any popup, unlike Save, which shows the collected messages on
  /// failure.
  /// </summary>
  public bool Validate()
  {
    var message = string.Empty;
    return FormIsValid(ref message);
  }

  public bool Save()
  {
    var success = false;
    var errorMessage = string.Empty;
    if (FormIsValid(ref errorMessage))
    {
      // The record is marked as changed on every valid save, even if the fields hold the same
      // values as before.
      CurrentStorable.HasChanged = true;
      CurrentStorable.Number = TextBoxNumber.Text;
      CurrentStorable.DescriptionText = TextBlockDescriptionText.Text;
      CurrentStorable.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

      // Switching to Edit after the first save keeps a later Apply or Save from adding the same
      // record to the collection again. The creator hash code is also set only once.
      if (EditMode == EditMode.Create)
      {
        CurrentStorable.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
        _dataCollection.UNNumbers.Add(CurrentStorable);
        EditMode = EditMode.Edit;
      }

      IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(CurrentStorable);

      success = true;
    }
    else
    {
      PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
    }

    return success;
  }

  /// <summary>
  /// Only the number is checked; an empty description is accepted.
  /// </summary>
  private bool FormIsValid(ref string errorMessage)
  {
    var isValid = true;
    var errorMessages = new StringBuilder();

    if (string.IsNullOrEmpty(TextBoxNumber.Text))
    {
      isValid = false;
      errorMessages.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidUNNumber"));
    }

    errorMessage = errorMessages.ToString();
    return isValid;
  }

  private void Window_Loaded(object sender, RoutedEventArgs e)
  {
    try
    {
      Activate();
    }
    catch (Exception ex)
    {
      ex.Log(CurrentStorable);
    }
  }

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
      ex.Log(CurrentStorable);
    }
  }

  private void Window_Closing(object sender, CancelEventArgs e)
  {
    try
    {
      // The question is skipped when a save has happened and the text boxes still match the stored
      // number and description, for example after Apply with no later edits. Any edit after
      // saving, or no save at all, brings the question back when the user setting allows it.
      if (DataWarehouse.DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !(Saved && TextBoxNumber.Text == CurrentStorable.Number && TextBlockDescriptionText.Text == CurrentStorable.DescriptionText))
      {
        var questionResult = new MessageBoxResult();

        questionResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

        if (questionResult == MessageBoxResult.Yes)
        {
          // A failed save has already shown its validation popup, so the window only needs to stay
          // open.
          if (Save())
          {
            Saved = true;
          }
          else
          {
            e.Cancel = true;
          }
        }
        // Cancel keeps the window open; No falls through and lets it close without saving.
        if (questionResult == MessageBoxResult.Cancel)
        {
          e.Cancel = true;
        }
      }
    }
    catch (Exception ex)
    {
      ex.Log(CurrentStorable);
    }
  }
}
