/*
 * Provides an editor window for one holiday record, used either to create a new holiday or to edit
 * an existing one. Both constructors run Initialize first, which fills the pickers, builds a
 * tickable county list, translates the captions and binds Save, Cancel and Apply to buttons and
 * keyboard shortcuts. Save validates the form and copies its values into the holiday. The first
 * save of a new holiday adds it to the shared holiday list and switches to edit mode, and every
 * save passes the record to StoringProcessor. Closing the window can prompt the user to save and
 * can cancel the close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for HolidayHandler.xaml
    /// </summary>
    public partial class HolidayHandler : IStorableHandlerUserControl<Holiday>
    {
        #region Fields
        /// <summary>
        /// Shared data source: supplies translations, configuration, counties, the current user and
        /// the holiday list that new records are added to.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Set to true after a successful Save from the Save button, Apply or the closing prompt;
        /// Window_Closing skips its save question while it is true, and nothing here sets it back
        /// to false.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// Starts as New or Edit depending on the constructor and becomes Edit after the first
        /// successful Save; Save uses it to decide whether to add the record and set its creator.
        /// </summary>
        private EditMode _editMode;
        /// <summary>
        /// In edit mode this is the caller's own instance, so Save changes that object directly.
        /// </summary>
        private Holiday _holiday;

        private ControlTranslator _controlTranslator;
        #endregion Fields

        #region Properties
        public bool Saved => _saved;
        public EditMode EditMode => _editMode;
        public Holiday CurrentStorable => _holiday;

        /// <summary>
        /// Holds one wrapper per county from the data collection, created in Initialize; Save reads
        /// the ticked wrappers to rebuild Holiday.Counties.
        /// </summary>
        private List<SelectionHelper<County>> _selectionHelper;
        #endregion Properties

        #region Commands
        /// <summary>
        /// These routed commands are connected to their buttons and shortcuts in
        /// HandleCommandBindings.
        /// </summary>
        public System.Windows.Input.RoutedCommand CommandSave = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandCancel = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandApply = new System.Windows.Input.RoutedCommand();
        #endregion Commands

        /// <summary>
        /// Creates a blank holiday marked as loaded, unchanged and not stored.
        /// </summary>
        public HolidayHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);

            _editMode = EditMode.New;
            _holiday = new Holiday();
            _holiday.IsLoaded = true;
            _holiday.HasChanged = false;
            _holiday.IsStored = false;

            // Because CanApply mirrors this flag, Apply and Ctrl+S are unavailable for a new
            // holiday until EnableReadOnlyForm(false) enables the button again.
            ApplyButton.IsEnabled = false;
        }

        public HolidayHandler(DataCollection dataCollection, Holiday holiday)
        {
            Initialize(dataCollection);

            _editMode = EditMode.Edit;
            _holiday = holiday;
            // Must run after Initialize, because AugmentForm loops over the county list that
            // Initialize creates.
            AugmentForm(holiday);
        }

        #region Methods
        public void AugmentForm(Holiday holiday)
        {
            // Scalar fields are read from _holiday and county ticks from the holiday argument; the
            // edit constructor passes the same instance for both.
            TextBoxName.Text = _holiday.Name;
            ComboBoxCalculationType.SelectedIndex = _holiday.CalculationType;
            // Day and Month are stored 1-based while combo indexes are 0-based, so Day 15 selects
            // index 14; Save adds 1 back.
            ComboBoxDay.SelectedIndex = _holiday.Day - 1;
            ComboBoxMonth.SelectedIndex = _holiday.Month - 1;
            NumericUpDownOffsetDays.Value = _holiday.OffsetDays;
            CheckBoxConsiderInNextWorkingDay.IsChecked = _holiday.ConsiderInNextWorkingDay;
            foreach (var sh in _selectionHelper)
            {
                // A county row is ticked when the holiday's Counties list contains that county.
                sh.IsSelected = holiday.Counties.Contains(sh.Content);
            }
            DataGridCounties.ItemsSource = _selectionHelper;
        }

        public void HandleCommandBindings()
        {
            // Each command gets a binding on this control and is assigned to its button, so a
            // click and its shortcut run the same handler.
            var cb1 = new System.Windows.Input.CommandBinding(CommandSave, this.ButtonSave_Click);
            this.CommandBindings.Add(cb1);
            ButtonSave.Command = CommandSave;

            var cb2 = new System.Windows.Input.CommandBinding(CommandCancel, this.ButtonCancel_Click);
            this.CommandBindings.Add(cb2);
            ButtonCancel.Command = CommandCancel;

            // Only Apply has a CanExecute handler, so only Apply can be disabled through its
            // command.
            var cb3 = new System.Windows.Input.CommandBinding(CommandApply, this.CommandApply_Executed, this.CanApply);
            this.CommandBindings.Add(cb3);
            ApplyButton.Command = CommandApply;

            // Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.S, System.Windows.Input.ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Return, System.Windows.Input.ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Escape, System.Windows.Input.ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void Initialize(DataCollection dataCollection)
        {
            // InitializeComponent has to run first because it creates the named controls that
            // every later step uses.
            this.InitializeComponent();

            _dataCollection = dataCollection;

            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            FillComboBoxes();

            // Adds the tick column bound to the IsSelected property; the generic argument only
            // feeds nameof, which gives the same name for any type.
            DataGridCounties.Columns.Add(DataGridFactory.CreateCheckBoxColumn(true, "", nameof(SelectionHelper<Holiday>.IsSelected)));
            // The other county columns come from configuration.
            DataGridControls.RenderDataGridColumns(DataGridCounties, _dataCollection.Configuration.SelectableHolidayCountyColumns, true);

            _selectionHelper = SelectionHelper<County>.CreateSelectableObjectList(_dataCollection.Counties);
            DataGridCounties.ItemsSource = _selectionHelper;

            TranslateControls();

            HandleCommandBindings();
        }

        private void FillComboBoxes()
        {
            // Index 0 means a fixed date and index 1 means relative to Easter; Save stores the
            // index directly as CalculationType.
            ComboBoxCalculationType.ItemsSource = new List<string> {
                _dataCollection.Configuration.TranslationCollection.GetTranslation("FixDate"),
                _dataCollection.Configuration.TranslationCollection.GetTranslation("RelativeToEaster")
            };
            ComboBoxCalculationType.SelectedIndex = 0;

            var dayList = new List<int>();
            // Offers days 1 to 31 for every month.
            for (int i = 1; i < 32; i++)
            {
                dayList.Add(i);
            }
            ComboBoxDay.ItemsSource = dayList;
            ComboBoxDay.SelectedIndex = 0;

            var monthList = new List<string>();
            for (int i = 1; i < 13; i++)
            {
                // Produces month names in the current culture; index i - 1 stands for month i.
                monthList.Add(new DateTime(2000, i, 1).ToString("MMMM"));
            }
            ComboBoxMonth.ItemsSource = monthList;
            ComboBoxMonth.SelectedIndex = 0;
        }

        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            // The notice is shown only when the form is read-only and a message is given.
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

            // Disabling Save also turns off the closing prompt, because Window_Closing checks
            // ButtonSave.IsEnabled.
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Translates all controls with relevant translation strings.
        /// </summary>
        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleHolidayHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelCalculationType, "FormCalculationType");
            _controlTranslator.TranslateLabel(LabelFixDate, "FormFixDate");
            _controlTranslator.TranslateLabel(LabelOffsetDays, "FormOffsetDays");
            _controlTranslator.TranslateLabel(LabelConsiderInNextWorkingDay, "FormConsiderInNextWorkingDay");
            _controlTranslator.TranslateToolTip(ImageInfoConsiderInNextWorkingDay, "InfoConsiderInNextWorkingDay");
            _controlTranslator.TranslateLabel(LabelCounties, "FormCounties");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        public bool Validate()
        {
            // Runs the same checks as Save but throws away the message text.
            var tmp = string.Empty;
            return FormIsValid(ref tmp);
        }

        private bool FormIsValid(ref string errorMessage)
        {
            var isValid = true;
            var message = new System.Text.StringBuilder();
            // Only an empty name fails; a name made only of spaces passes IsNullOrEmpty.
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                isValid = false;
                message.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            errorMessage = message.ToString();
            return isValid;
        }

        /// <summary>
        /// Handles the Click Event from ButtonSave and attempts to save the form to the database.
        /// </summary>
        private void ButtonSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The window closes only after a successful save; an exception is logged with the
                // current holiday and the window stays open.
                if (Save())
                {
                    _saved = true;
                    Close();
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        public bool Save()
        {
            var didSave = false;
            var messages = string.Empty;

            if (FormIsValid(ref messages))
            {
                _holiday.Name = TextBoxName.Text;
                _holiday.CalculationType = ComboBoxCalculationType.SelectedIndex;
                _holiday.Day = ComboBoxDay.SelectedIndex + 1;
                _holiday.Month = ComboBoxMonth.SelectedIndex + 1;
                _holiday.OffsetDays = NumericUpDownOffsetDays.Value;
                _holiday.ConsiderInNextWorkingDay = CheckBoxConsiderInNextWorkingDay.IsChecked.GetValueOrDefault();
                // Replaces the county list with the ticked rows, so unticked counties are removed.
                _holiday.Counties = _selectionHelper.Where(sh => sh.IsSelected).Select(sh => sh.Content).ToList();

                if (_editMode == EditMode.New)
                {
                    // The creator is recorded only on the first save of a new holiday; the last
                    // editor is updated on every save.
                    _holiday.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                }
                _holiday.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                if (_editMode == EditMode.New)
                {
                    // Switching to Edit here means a later Apply or Save marks the record as
                    // changed instead of adding it a second time.
                    _dataCollection.Holidays.Add(_holiday);
                    _editMode = EditMode.Edit;
                }
                else
                {
                    // Existing records are flagged as changed, while new ones keep the IsStored =
                    // false they were given in the constructor.
                    _holiday.HasChanged = true;
                }
                StoringProcessor.HandleStorable(_holiday);

                didSave = true;
            }
            else
            {
                // On invalid input, the messages are shown and false is returned, so the callers
                // neither close the window nor set _saved.
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, messages);
            }

            return didSave;
        }

        #endregion Methods

        #region Events

        /// <summary>
        /// Handles the Click Event from ButtonCancel and closes the window.
        /// </summary>
        private void ButtonCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Close raises the Closing event, so Cancel and Escape still lead to the
                // unsaved-changes prompt.
                this.Close();
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// The command to execute when the Window's main apply button is pressed.
        /// </summary>
        private void CommandApply_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Apply saves but leaves the window open for further edits.
                if (Save())
                {
                    _saved = true;
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Handles the SelectionChanged Event from ComboBoxCalculationType.
        /// The fixed date inputs are only shown if the fixed date calculation type is selected.
        /// </summary>
        private void ComboBoxCalculationType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The fixed-date day and month pickers are visible only for index 0; when hidden,
                // their values are still written by Save.
                if (ComboBoxCalculationType.SelectedIndex == 0)
                {
                    LabelFixDate.Visibility = Visibility.Visible;
                    StackPanelFixDate.Visibility = Visibility.Visible;
                }
                else
                {
                    LabelFixDate.Visibility = Visibility.Collapsed;
                    StackPanelFixDate.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Handles the Loaded Event from the Window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops the splash screen and brings this window to the front once it has loaded.
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Handles the ClosedEvent from the Window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                {
                    // Gives focus back to the owner window after this window closes.
                    this.Owner.Activate();
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Handles the ClosingEvent from the Window.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The prompt appears only when Save is enabled, the current user's setting asks
                // for it, and nothing has been saved yet.
                if (ButtonSave.IsEnabled
                    && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing
                    && !Saved)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                                                           _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                                                           _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Yes saves and cancels the close if validation fails; Cancel keeps the window
                    // open; No closes without saving.
                    if (result == MessageBoxResult.Yes)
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
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }
        #endregion Events
    }
}
