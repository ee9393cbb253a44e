/*
 * A WPF dialog that creates a new cost center or edits an existing one. Both constructors run
 * Initialize. The first builds a fresh CostCenter in New mode, and the second fills the form from
 * the given one in Edit mode. The Save button, the Apply command and the closing prompt all go
 * through Save. Save validates the form, copies control values into CurrentStorable, adds it to
 * the shared cost center list and hands it to StoringProcessor. A successful save sets Saved,
 * which stops the save question when the window closes.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
  /// <summary>
  /// Interaktionslogik für CostCenterHandler.xaml
  /// </summary>
  public partial class CostCenterHandler : Window, IStorableHandlerUserControl<CostCenter>
  {
    #region Commands

    /// <summary>
    /// Each window creates its own commands. HandleCommandBindings binds them to handlers, buttons
    /// and key gestures.
    /// </summary>
    public RoutedCommand CommandSave = new RoutedCommand();
    public RoutedCommand CommandCancel = new RoutedCommand();
    public RoutedCommand CommandApply = new RoutedCommand();

    #endregion

    #region Properties

    /// <summary>
    /// This is New when the window is built without a cost center and Edit when one is passed in.
    /// </summary>
    public EditMode EditMode { get; private set; }

    public CostCenter CurrentStorable { get; private set; }

    /// <summary>
    /// This is set to true only after Save succeeds, and nothing in this class sets it back to
    /// false. Window_Closing asks about saving only while it is false.
    /// </summary>
    public bool Saved { get; private set; }

    /// <summary>
    /// The parent selection handler reads this to decide whether the name box may be re-enabled.
    /// </summary>
    public bool IsReadOnly { get; private set; }

    public object TabToOpen { get; set; }

    public object ObjectToSelect { get; set; }

    #endregion

    #region Members

    private DataCollection _dataCollection;

    #endregion

    #region Constructors

    public CostCenterHandler(DataCollection dataCollection)
    {
      Initialize(dataCollection);
      EditMode = EditMode.New;
      CostCenter costCenter = new();
      // The new object counts as loaded and unchanged but not yet stored.
      costCenter.IsLoaded = true;
      costCenter.HasChanged = false;
      costCenter.IsStored = false;
      CurrentStorable = costCenter;
      // CanApply mirrors this flag, so Apply and its Ctrl+S gesture stay unavailable for a new
      // cost center.
      ApplyButton.IsEnabled = false;
    }

    public CostCenterHandler(DataCollection dataCollection, CostCenter costCenter)
    {
      Initialize(dataCollection, costCenter);
      // Only the argument is read here, so it does not matter that CurrentStorable is still unset.
      AugmentForm(costCenter);
      CurrentStorable = costCenter;
      EditMode = EditMode.Edit;
    }

    #endregion

    /// <summary>
    /// Initializes the UserControl. E.g. Sets some ItemsSource... 
    /// </summary>
    /// <param name="dataCollection"></param>
    private void Initialize(DataCollection dataCollection, CostCenter costCenter = null)
    {
      // The XAML controls must exist before their items, translations and bindings are set below.
      InitializeComponent();
      _dataCollection = dataCollection;

      // Only top-level cost centers can be picked as parent, so the hierarchy is limited to two
      // levels. The edited cost center itself is left out.
      ComboBoxParentCostCenter.SetItems(_dataCollection.CostCenters.Where(c => c.Parent == null && c != costCenter).OrderBy(c => c.Name).ToList(), allowEmpty: true);
      // Unlike the parent list, the warehouse list gets allowEmpty false.
      ComboBoxWarehouse.SetItems(_dataCollection.Warehouse.OrderBy(c => c.Name).ToList(), allowEmpty: false);


      TranslateControls(ControlTranslator.Instance(dataCollection));
      HandleCommandBindings();
    }

    private void HandleCommandBindings()
    {
      CommandBinding commandSave = new(CommandSave, ButtonSave_Click); //Save
      this.CommandBindings.Add(commandSave);
      ButtonSave.Command = CommandSave;

      CommandBinding commandCancel = new(CommandCancel, ButtonCancel_Click); //Cancel
      this.CommandBindings.Add(commandCancel);
      ButtonCancel.Command = CommandCancel;

      // Apply is the only command with a CanExecute check. Its availability follows
      // ApplyButton.IsEnabled, which the constructor and EnableReadOnlyForm set.
      CommandBinding commandApply = new(CommandApply, CommandApply_Executed, CanApply); //Save 
      this.CommandBindings.Add(commandApply);
      ApplyButton.Command = CommandApply;

      //Shortcuts
      this.AddKeyGesture(Key.S, ModifierKeys.Control, CommandApply);
      // Ctrl+S applies and keeps the window open, Ctrl+Return saves and closes, and Escape
      // cancels.
      this.AddKeyGesture(Key.Return, ModifierKeys.Control, CommandSave);
      this.AddKeyGesture(Key.Escape, ModifierKeys.None, CommandCancel);
    }

    private void CanApply(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = ApplyButton.IsEnabled;
    }

    private void TranslateControls(ControlTranslator controlTranslator)
    {
      controlTranslator.TranslateWindow(this, "TitleCostCenterHandler");
      controlTranslator.TranslateLabel(LabelName, "FormName");
      controlTranslator.TranslateLabel(LabelNumber, "FormNumber");
      controlTranslator.TranslateLabel(LabelParent, "FormParentCostCenter");
      controlTranslator.TranslateLabel(LabelWarehouse, "FormWarehouse");

      controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
      controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
      controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
    }

    #region Form-Control

    /// <summary>
    /// Additional Initializing the UC. Sets the TextBoxs etc... 
    /// </summary>
    public void AugmentForm(CostCenter storable)
    {
      TextBoxName.Text = storable.Name;
      TextBoxNumber.Text = storable.Number;
      // A parent is selected only if it is among the offered items, which are top-level cost
      // centers other than this one. A nested parent therefore leaves the box empty.
      if (storable.Parent != null && ComboBoxParentCostCenter.Items.Contains(storable.Parent))
      {
        ComboBoxParentCostCenter.SelectedItem = storable.Parent;
      }
      if (storable.Warehouse != null && ComboBoxWarehouse.Items.Contains(storable.Warehouse))
      {
        ComboBoxWarehouse.SelectedItem = storable.Warehouse;
      }
    }

    public void EnableReadOnlyForm(bool readOnly, string message)
    {
      IsReadOnly = readOnly;
      // The notice is shown only when the form is read-only and there is a message. Every other
      // case hides it.
      if (readOnly && !string.IsNullOrEmpty(message))
      {
        LabelInfoNotice.Content = message;
        GridInfoNotice.Visibility = Visibility.Visible;
      }
      else
      {
        GridInfoNotice.Visibility = Visibility.Collapsed;
      }

      TextBoxName.IsReadOnly = readOnly;
      TextBoxNumber.IsReadOnly = readOnly;

      // Combo boxes have no read-only text mode here, so they are disabled instead.
      ComboBoxParentCostCenter.IsEnabled = !readOnly;
      ComboBoxWarehouse.IsEnabled = !readOnly;

      ButtonSave.IsEnabled = !readOnly;
      ApplyButton.IsEnabled = !readOnly;
    }

    /// <summary>
    /// Apply the values of the controls to the storable.
    /// It will also validate the form, if the form isn't valid this method
    /// will return "false". 
    /// </summary>
    /// <returns></returns>
    public bool Save()
    {
      bool isSaved = false;
      string validationErrorMessage = string.Empty;
      // If validation fails, nothing is written to CurrentStorable, and the popup lists every
      // failed check.
      if (FormIsValid(ref validationErrorMessage))
      {
        //Apply Values     
        CurrentStorable.Name = TextBoxName.Text;
        CurrentStorable.Number = TextBoxNumber.Text;
        CurrentStorable.Parent = ComboBoxParentCostCenter.SelectedItem as CostCenter;
        // A warehouse is kept only for a cost center with a parent. A top-level one gets null even
        // if a warehouse is still selected.
        if (CurrentStorable.Parent != null)
        {
          CurrentStorable.Warehouse = ComboBoxWarehouse.SelectedItem as Warehouse;
        }
        else
        {
          CurrentStorable.Warehouse = null;
        }

        // The cost center is first added to the list, if it is not there yet, and then passed to
        // the storing step.
        _dataCollection.CostCenters.AddUnique(CurrentStorable);
        StoringProcessor.HandleStorable(CurrentStorable);
        isSaved = true;
      }
      else
      {
        PopupControls.ShowValidationErrorPopup(this, _dataCollection, validationErrorMessage, false, 0, 0);
      }
      return isSaved;
    }

    /// <summary>
    /// This runs the same checks as Save but shows no messages and changes nothing.
    /// </summary>
    public bool Validate()
    {
      string errorMessage = string.Empty;
      return FormIsValid(ref errorMessage);
    }

    private void ButtonSave_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // The window closes only if Save returns true. A thrown exception is logged, and the
        // window stays open.
        if (Save())
        {
          Saved = true;
          this.Close();
        }
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    private void ButtonCancel_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        this.Close();
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    private void CommandApply_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        if (Save())
        {
          // Apply saves but leaves the window open, so further edits can follow.
          Saved = true;
        }
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }


    /// <summary>
    /// Check if all inputs are valid.
    /// </summary>
    private bool FormIsValid(ref string errorMessage)
    {
      bool isValid = true;
      StringBuilder errorMessageBuilder = new StringBuilder();

      //Name  
      if (string.IsNullOrEmpty(TextBoxName.Text))
      {
        isValid = false;
        errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
      }

      if (string.IsNullOrEmpty(TextBoxNumber.Text))
      {
        isValid = false;
        errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidCostCenterNumber"));
      }

      // A warehouse is required only when a parent is chosen, which matches the warehouse box
      // becoming visible.
      if (ComboBoxParentCostCenter.SelectedItem is CostCenter && ComboBoxWarehouse.SelectedItem is not Warehouse)
      {
        isValid = false;
        errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidWarehouse"));
      }

      // A duplicate is another cost center whose name and number both match, ignoring case. For
      // example, "Sales"/"100" clashes with "SALES"/"100", but "Sales"/"101" does not. The edited
      // object itself is excluded.
      if (_dataCollection.CostCenters.Where(a => a.Name.ToLower() == TextBoxName.Text.ToLower() && a.Number.ToLower()== TextBoxNumber.Text.ToLower() && a != CurrentStorable).Any())
      {
        errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorCostCenterExisting"));
        isValid = false;
      }

      // Each failed check has added one translated line, so several errors are reported together.
      errorMessage = errorMessageBuilder.ToString();

      return isValid;
    }
    #endregion

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        // The window closes the splash screen and brings itself to the front once it is loaded.
        SplashScreenFactory.StopSplashScreen();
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
          // Focus goes back to the owning window, if there is one.
          Owner.Activate();
        }
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      try
      {
        //SaveValidation
        if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing & Saved == false)
        {
          MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);
          // Yes saves, and a failed validation cancels the close so the user can correct the form.
          // No closes without saving, and Cancel keeps the window open.
          if (result == MessageBoxResult.Yes)
          {
            if (Save())
            {
              Saved = true;
            }
            else
            {
              e.Cancel = true;
            }
          }
          else if (result == MessageBoxResult.Cancel)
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

    private void ComboBoxParentCostCenter_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        var comboBox = sender as ComboBox;
        // Choosing a parent shows the warehouse picker and locks the name to the parent's name.
        // Clearing the parent hides the picker and unlocks the name unless the form is read-only,
        // leaving the copied text in place.
        var costCenter = comboBox.SelectedItem as CostCenter;
        if (costCenter != null)
        {
          LabelWarehouse.Visibility = Visibility.Visible;
          ComboBoxWarehouse.Visibility = Visibility.Visible;
          TextBoxName.IsEnabled = false;
          TextBoxName.Text = costCenter.Name;
        }
        else
        {
          LabelWarehouse.Visibility = Visibility.Collapsed;
          ComboBoxWarehouse.Visibility = Visibility.Collapsed;
          TextBoxName.IsEnabled = !IsReadOnly;
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }
  }
}
