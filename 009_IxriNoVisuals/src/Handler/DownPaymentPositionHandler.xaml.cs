/*
 * Dialog for creating or editing a down payment on a process. A nested user control handles the
 * amount fields, and this window adds the invoice due date and the auto-generate-invoice flag.
 * Construction translates the controls, wires Ctrl+Return to save and Escape to cancel, and
 * initialises the nested control with the process totals. The second constructor then fills the
 * form from an existing down payment. Saving validates both parts and exposes the result through
 * DownPayment and Saved.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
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

public partial class DownPaymentPositionHandler : Window
{
  private Process _process;
  private DataCollection _dataCollection;
  public DownPayment DownPayment { get; set; }
  /// <summary>
  /// Set once the save path has run, so the closing handler can skip its save question.
  /// </summary>
  public bool Saved { get; set; }
  public RoutedCommand CommandCancel = new RoutedCommand();
  public RoutedCommand CommandSave = new RoutedCommand();

  public DownPaymentPositionHandler(DataCollection dataCollection, Process process, decimal totalPrecalculated, decimal? totalNotInvoicedGrossPrecalculated)
  {
    InitializeComponent();
    Initialize(dataCollection, process, totalPrecalculated, totalNotInvoicedGrossPrecalculated);
  }

  /// <summary>
  /// Chains to the first constructor so the form is initialised before AugmentForm overwrites it
  /// with the given down payment's values.
  /// </summary>
  public DownPaymentPositionHandler(DataCollection dataCollection, Process process, decimal totalPrecalculated, decimal? totalNotInvoicedGrossPrecalculated, DownPayment downPayment) : this(dataCollection, process, totalPrecalculated, totalNotInvoicedGrossPrecalculated)
  {
    AugmentForm(downPayment);
  }

  private void Initialize(DataCollection dataCollection, Process process, decimal totalPrecalculated, decimal? totalNotInvoicedGrossPrecalculated)
  {
    _dataCollection = dataCollection;
    _process = process;
    TranslateControls();
    HandleCommandBindings();
    DownPaymentUserControl.Initialize(this, _dataCollection, process, totalPrecalculated, totalNotInvoicedGrossPrecalculated);
  }

  private void TranslateControls()
  {
    var controlTranslator = ControlTranslator.Instance(_dataCollection);
    controlTranslator.TranslateWindow(this, "DownPaymentPositionHandler");
    controlTranslator.TranslateLabel(LabelDueDate, "FormInvoiceDueDate");
    controlTranslator.TranslateLabel(LabelAutoGenerateInvoice, "FormAutoGenerateInvoice", "ToolTipAutoGenerateInvoice");
    controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
    controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
  }

  private void HandleCommandBindings()
  {
    var commandBinding = new CommandBinding(CommandSave, new ExecutedRoutedEventHandler(ButtonSave_Click));
    CommandBindings.Add(commandBinding);
    ButtonSave.Command = CommandSave;

    var cb = new CommandBinding(CommandCancel, new ExecutedRoutedEventHandler(ButtonCancel_Click));
    CommandBindings.Add(cb);
    ButtonCancel.Command = CommandCancel;

    Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
    Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
  }

  /// <summary>
  /// DownPayment is set before the nested control is filled, so the property refers to the edited
  /// object even if the user cancels.
  /// </summary>
  private void AugmentForm(DownPayment downPayment)
  {
    DownPayment = downPayment;
    DownPaymentUserControl.AugmentForm(downPayment);
    DatePickerDueDate.SelectedDate = downPayment.DueDate;
    CheckBoxAutoGenerateInvoice.IsChecked = downPayment.AutoGenerateInvoice;
  }

  /// <summary>
  /// Collects every failing check instead of stopping at the first, so the popup can list all
  /// problems together. Any text already in errorMessage is kept as a prefix.
  /// </summary>
  private bool IsValid(ref string errorMessage)
  {
    var isValid = true;
    var errorMessages = new StringBuilder(errorMessage);
    var userControlErrorMessage = string.Empty;

    if (!DownPaymentUserControl.IsValid(ref userControlErrorMessage))
    {
      isValid = false;
      errorMessages.Append(userControlErrorMessage);
    }

    // A due date is only required when an invoice is to be generated automatically. An unchecked
    // or indeterminate box counts as false.
    if (CheckBoxAutoGenerateInvoice.IsChecked.GetValueOrDefault())
    {
      if (!DatePickerDueDate.SelectedDate.HasValue)
      {
        isValid = false;
        errorMessages.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidInvoiceDueDate"));
      }
    }

    errorMessage = errorMessages.ToString();
    return isValid;
  }

  /// <summary>
  /// Takes the object produced by the nested control, which may differ from the one passed to
  /// AugmentForm, and stamps the two fields owned by this window onto it. If the nested control
  /// refuses to save, this returns false and leaves DownPayment unchanged.
  /// </summary>
  private bool Save()
  {
    var success = false;

    if (DownPaymentUserControl.Save())
    {
      DownPayment = DownPaymentUserControl.DownPayment;
      DownPayment.AutoGenerateInvoice = CheckBoxAutoGenerateInvoice.IsChecked.GetValueOrDefault();
      DownPayment.DueDate = DatePickerDueDate.SelectedDate;
      success = true;
    }

    return success;
  }

  private void ButtonSave_Click(object sender, RoutedEventArgs e)
  {
    try
    {
      string message = null;
      // Invalid input keeps the window open and shows the collected messages instead of closing.
      if (IsValid(ref message))
      {
        Save();
        Saved = true;
        Close();
      }
      else
      {
        PopupControls.ShowValidationErrorPopup(this, _dataCollection, message);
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
      Close();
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
      // Stopping the splash screen here keeps it visible until the window has loaded; the window
      // then takes focus.
      SplashScreenFactory.StopSplashScreen();
      Activate();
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

  private void Window_Closing(object sender, CancelEventArgs e)
  {
    try
    {
      // The question is asked only when saving is possible, the user wants the question, and
      // nothing has been saved yet. Yes with invalid input keeps the window open, as does Cancel,
      // while No closes it without saving.
      if (ButtonSave.IsEnabled && _dataCollection.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
      {
        var questionResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

        if (questionResult == MessageBoxResult.Yes)
        {
          string message = null;
          if (IsValid(ref message))
          {
            Save();
            Saved = true;
          }
          else
          {
            PopupControls.ShowValidationErrorPopup(this, _dataCollection, message);
            e.Cancel = true;
          }
        }
        else if (questionResult == MessageBoxResult.Cancel)
        {
          e.Cancel = true;
        }
      }
    }
    catch (Exception ex)
    {
      ex.Log();
    }
  }
}
