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
  public partial class UserInterfacePersonUserGroupRestrictionHandler : Window, IStorableHandlerUserControl<UserInterfacePersonUserGroupRestriction>
  {
    public RoutedCommand CommandSaveContinue = new RoutedCommand();
    public RoutedCommand CommandSave = new RoutedCommand();
    public RoutedCommand CommandCancel = new RoutedCommand();
    public RoutedCommand CommandApply = new RoutedCommand();
    public RoutedCommand CommandNewServiceModelType = new RoutedCommand();

    private DataCollection _dataCollection;
    private bool _saved;
    private EditMode _editMode;
    private ControlTranslator _controlTranslator;
    /// <summary>
    /// Indicates if the user saved the form before closing.
    /// </summary>
    public bool Saved
    { get { return _saved; } }

    public EditMode EditMode
    { get { return _editMode; } }

    public UserInterfacePersonUserGroupRestriction CurrentStorable { get; set; }
#region Constructors

    /// <summary>
    /// Initializes a new empty Form.
    /// </summary>
    public UserInterfacePersonUserGroupRestrictionHandler(DataCollection dataCollection)
    {
      Initialize(dataCollection);

      _editMode = EditMode.Add;
      CurrentStorable = new UserInterfacePersonUserGroupRestriction();

      // Runs after Initialize so it overrides the defaults. A new record has nothing to apply to
      // until EnableReadOnlyForm changes it.
      ApplyButton.IsEnabled = false;
    }

    /// <summary>
    /// Initializes a new Form with all Controls filled with values given by a UserInterfacePersonUserGroupRestriction.
    /// </summary>
    /// <param name="userInterfacePersonUserGroupRestriction">UserInterfacePersonUserGroupRestriction with values</param>
    public UserInterfacePersonUserGroupRestrictionHandler(DataCollection dataCollection, UserInterfacePersonUserGroupRestriction userInterfacePersonUserGroupRestriction)
    {
      Initialize(dataCollection);

      _editMode = EditMode.Edit;
      AugmentForm(userInterfacePersonUserGroupRestriction);
    }
#endregion

    /// <summary>
    /// Writes all values of an object into the correct controls.
    /// </summary>
    public void AugmentForm(UserInterfacePersonUserGroupRestriction userInterfacePersonUserGroupRestriction)
    {
      CurrentStorable = userInterfacePersonUserGroupRestriction;

      ComboBoxPersonUserGroup.SelectedItem = CurrentStorable.PersonUserGroup;
      // A restriction without an ObjectProperty keeps the default owner type and first property
      // chosen in Initialize.
      if (CurrentStorable.ObjectProperty != null)
      {
        // The owner type must be selected before the property. Its SelectionChanged handler
        // rebuilds the property list and would otherwise discard the property selection.
        ComboBoxOwnerType.SelectedItem = CurrentStorable.ObjectProperty.OwnerType;
        ComboBoxProperty.SelectedItem = CurrentStorable.ObjectProperty;
      }
      ComboBoxRestriction.SelectedItem = CurrentStorable.Restriction;

      // Editing a single existing record has no use for property stepping or save-and-continue, so
      // those controls are hidden.
      ButtonBack.Visibility = Visibility.Hidden;
      ButtonForward.Visibility = Visibility.Hidden;
      LabelProperty2.Visibility = Visibility.Hidden;
      ButtonSaveContinue.Visibility = Visibility.Hidden;
      Limiter.Visibility = Visibility.Hidden;
    }

    public void HandleCommandBindings()
    {
      CommandBinding commandBinding1 = new CommandBinding(CommandSaveContinue, ButtonSaveContinue_Click);
      CommandBindings.Add(commandBinding1);
      ButtonSaveContinue.Command = CommandSaveContinue;

      CommandBinding commandBinding2 = new CommandBinding(CommandSave, ButtonSave_Click);
      CommandBindings.Add(commandBinding2);
      ButtonSave.Command = CommandSave;

      CommandBinding commandBinding3 = new CommandBinding(CommandCancel, ButtonCancel_Click);
      CommandBindings.Add(commandBinding3);
      ButtonCancel.Command = CommandCancel;

      CommandBinding commandBinding4 = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
      CommandBindings.Add(commandBinding4);
      ApplyButton.Command = CommandApply;

      // Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape cancels through
      // the closing question.
      Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
      Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
      Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
    }

    private void CanApply(object sender, CanExecuteRoutedEventArgs e)
    {
      // Apply, including Ctrl+S, is available only while ApplyButton is enabled. In Add mode it
      // stays disabled until EnableReadOnlyForm(false) is called.
      e.CanExecute = ApplyButton.IsEnabled;
    }

    // --- Start Standard Restriction implementation [Admin, ReadOnly, ReadWrite] ---
    /// <summary>
    /// Returns true when form is only available in Read Only Mode
    /// </summary>
    public bool IsReadOnly { get; private set; }
    // --- End Standard Restriction implementation [Admin, ReadOnly, ReadWrite] ---

    public object TabToOpen { get; set; }

    public object ObjectToSelect { get; set; }

    /// <summary>
    /// Sets the access restriction to this dialogue
    /// </summary>
    /// <param name="isReadOnly"></param>
    public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
    {
      IsReadOnly = isReadOnly;
      // --- Start Standard Restriction implementation [Read Only Notification] ---
      if ((isReadOnly == true) && (!String.IsNullOrEmpty(readOnlyMessage)))
      {
        LabelInfoNotice.Content = readOnlyMessage;
        GridInfoNotice.Visibility = Visibility.Visible;
      }
      else
      {
        GridInfoNotice.Visibility = Visibility.Collapsed;
      }
      // --- End Standard Restriction implementation [Read Only Notification]

      ComboBoxOwnerType.IsReadOnly = isReadOnly;
      ComboBoxPersonUserGroup.IsReadOnly = isReadOnly;
      ComboBoxProperty.IsReadOnly = isReadOnly;
      ComboBoxRestriction.IsReadOnly = isReadOnly;

      // Cancel stays enabled in read-only mode so the dialog can still be closed.
      ButtonSaveContinue.IsEnabled = !isReadOnly;
      ButtonSave.IsEnabled = !isReadOnly;
      ApplyButton.IsEnabled = !isReadOnly;
    }

    #region Control Implementation

    private void TranslateControls()
    {
      _controlTranslator.TranslateWindow(this, "TitleUserInterfacePersonUserGroupRestrictionHandler");

      _controlTranslator.TranslateLabel(LabelOwnerType, "FormObjectType");
      _controlTranslator.TranslateLabel(LabelPersonUserGroup, "FormPersonUserGroup");
      _controlTranslator.TranslateLabel(LabelProperty, "FormProperty");
      _controlTranslator.TranslateLabel(LabelProperty2, "GridProperty");
      _controlTranslator.TranslateLabel(LabelRestriction, "FormRestriction");

      _controlTranslator.TranslateButton(ButtonSaveContinue, "ButtonSave");
      _controlTranslator.TranslateButton(ButtonSave, "ButtonSaveAndClose");
      _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
      _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
    }
    private void Initialize(DataCollection dataCollection)
    {
      // InitializeComponent must run first because every line below uses controls created from the
      // XAML.
      InitializeComponent();
      _dataCollection = dataCollection;
      CultureControls.InitializeCulture(dataCollection);
      _controlTranslator = ControlTranslator.Instance(dataCollection);


      ComboBoxPersonUserGroup.ItemsSource = dataCollection.PersonUserGroups.OrderBy(pug => pug.Name).ToList();
      // Only owner types that allow user interface restrictions are offered, sorted by display
      // name.
      ComboBoxOwnerType.ItemsSource = OwnerType.GetTypes().Where(ot => ot.EnableUserInterfaceRestriction).OrderBy(ot => ot.DisplayName).ToList();
      ComboBoxRestriction.ItemsSource = StaticTranslatableEnumCollection<InterfaceRestriction>.GetObjects();

      // Selecting index 0 on an empty list, for example with no user groups, leaves the combo box
      // without a selection.
      ComboBoxPersonUserGroup.SelectedIndex = 0;
      ComboBoxOwnerType.SelectedIndex = 0;
      ComboBoxProperty.SelectedIndex = 0;
      ComboBoxRestriction.SelectedIndex = 0;

      TranslateControls();
      HandleCommandBindings();
    }

    public bool Validate()
    {
      string errorMessage = string.Empty;
      // FormIsValid currently collects no errors, so every form counts as valid.
      return FormIsValid(ref errorMessage);
    }

    private bool FormIsValid(ref string errorMessage)
    {
      bool retVal = true;
      StringBuilder errorMessageBuilder = new StringBuilder();

      errorMessage = errorMessageBuilder.ToString();
      return retVal;
    }
    #endregion

    #region Button Click Bindings


    /// <summary>
    /// Handles a click on the save button.
    /// </summary>
    private void ButtonSaveContinue_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (Save()) _saved = true;
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Handles a click on the save button.
    /// </summary>
    private void ButtonSave_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (Save())
        {
          _saved = true;
          Close();
        }
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Saves the form.
    /// </summary>
    public bool Save()
    {
      bool retVal = false;
      string errorMessage = string.Empty;
      if (FormIsValid(ref errorMessage))
      {
        if (_editMode == EditMode.Add)
        {
          // In Add mode, every successful save replaces CurrentStorable with a new instance.
          // Repeated Save (continue) therefore creates a separate record each time instead of
          // updating the previous one.
          CurrentStorable = new UserInterfacePersonUserGroupRestriction();
          CurrentStorable.IsLoaded = true;
          CurrentStorable.HasChanged = false;
          CurrentStorable.IsStored = false;

          CurrentStorable.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        CurrentStorable.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        // The casts accept null, so an empty selection is stored as null.
        CurrentStorable.ObjectProperty = (ObjectProperty)ComboBoxProperty.SelectedItem;
        CurrentStorable.PersonUserGroup = (PersonUserGroup)ComboBoxPersonUserGroup.SelectedItem;
        CurrentStorable.Restriction = (InterfaceRestriction)ComboBoxRestriction.SelectedItem;

        // An Add whose combination already exists in the collection is neither added nor stored,
        // yet Save still returns true, so the caller counts it as saved.
        if (_editMode == EditMode.Add && !CurrentStorable.AlreadyExistsInDataCollection())
        {
          _dataCollection.UserInterfacePersonUserGroupRestrictions.Add(CurrentStorable);
          StoringProcessor.HandleStorable(CurrentStorable);
        }
        else if (_editMode == EditMode.Edit)
        {
          // In Edit mode the object is marked changed so the storing processor treats it as an
          // update of an existing record.
          CurrentStorable.HasChanged = true;
          StoringProcessor.HandleStorable(CurrentStorable);
        }
        retVal = true;

      }
      else
      {
        // Shows a message box containing the error message.
        PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
      }
      return retVal;
    }

    /// <summary>
    /// Handles a click on the cancel button.
    /// </summary>
    private void ButtonCancel_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        Close();
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Handles a click on the apply button.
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
        ex.Log(CurrentStorable);
      }
    }
    #endregion

    #region Keyboard Commands

    /// <summary>
    /// Moves the selection of the property combobox by the given offset.
    /// </summary>
    private void ChangeProperty(int i)
    {
      try
      {
        // At the first property, stepping back does nothing. Stepping forward is not bounded here.
        if (ComboBoxProperty.SelectedIndex == 0 && i < 0)
          return;

        ComboBoxProperty.SelectedIndex += i;
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Handles a mouse click on the back button.
    /// </summary>
    private void ButtonBack_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      try
      {
        ChangeProperty(-1);
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Handles a mouse click on the forward button.
    /// </summary>
    private void ButtonForward_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      try
      {
        ChangeProperty(1);
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Handles pressed Keys.
    /// </summary>
    private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        if (e.Key == Key.Left)
        {
          ChangeProperty(-1);
          e.Handled = true;
        }
        if (e.Key == Key.Right)
        {
          ChangeProperty(1);
          e.Handled = true;
        }
        // Enter saves (except in read-only mode) and then moves to the next property whether or
        // not the save succeeded. This lets a user step through properties, storing one record per
        // property.
        if (e.Key == Key.Enter || e.Key == Key.Return)
        {
          if (!IsReadOnly)
            Save();
          e.Handled = true;
          ChangeProperty(1);
        }
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }
    #endregion

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        // Any splash screen still open is stopped before the window takes focus, so it does not
        // cover the dialog.
        SplashScreenFactory.StopSplashScreen(true);
        this.Activate();
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Refocuses the owner window after this form has been closed.
    /// </summary>
    private void Window_Closed(object sender, EventArgs e)
    {
      try
      {
        // The owner is reactivated so focus does not move to an unrelated application window after
        // the dialog closes.
        if (Owner != null)
          Owner.Activate();
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    /// <summary>
    /// Handels what happens when the form is about to close.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      try
      {
        // The question appears only when saving is possible (ButtonSave is disabled in read-only
        // mode), the user enabled it, and no save has succeeded yet. After one successful save,
        // closing no longer asks.
        if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
        {
          MessageBoxResult messageBoxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
          if (messageBoxResult == MessageBoxResult.Yes)
          {
            // User wants to save the changes.
            if (Save())
            {
              _saved = true;
            }
            else
            {
              // Form is invalid so the window should be left open.
              e.Cancel = true;
            }
          }
          else if (messageBoxResult == MessageBoxResult.Cancel)
          {
            // The closing of the form should be left open.
            e.Cancel = true;
          }
          // When the user clicks "No" the information is not saved and the form is closed.
        }
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }

    private void ComboBoxOwnerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        // Filter Properties Combobox to OwnerType only
        ComboBoxProperty.ItemsSource = _dataCollection.ObjectProperties.Where(op => op.OwnerType == (OwnerType)ComboBoxOwnerType.SelectedItem).OrderBy(op => op.TranslatedProperty);
        ComboBoxProperty.SelectedIndex = 0;
      }
      catch (Exception ex)
      {
        ex.Log(CurrentStorable);
      }
    }
  }
}
