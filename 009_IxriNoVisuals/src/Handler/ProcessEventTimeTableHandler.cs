/*
 * A WPF dialog that creates or edits one TimetableEntry. The first constructor starts from a fresh
 * entry in create mode, and the second fills the controls from an existing entry in edit mode.
 * Both first run Initialize, which loads the controls, translates them, lists the categories for
 * the production type, sets default times and wires commands and key gestures. Save validates the
 * form, copies the control values into the held entry and stamps the current user as creator or
 * modifier. The Save command closes the window on success, while Apply saves and keeps it open.
 * Afterwards the caller reads the Saved flag and TimeTableEntry; closing with unsaved input can
 * prompt the user to save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class ProcessEventTimeTableHandler : Window
    {
        #region Fields

        /// <summary>
        /// Source of categories, translations, configuration and the current user; set once in
        /// Initialize.
        /// </summary>
        private DataCollection _dataCollection;

        private ProductionType _productionType;

        /// <summary>
        /// Becomes true after any successful Save, whether through the Save command, Apply or the
        /// closing prompt. Window_Closing reads it to skip the save question, and callers read it
        /// through Saved.
        /// </summary>
        private bool _saved;

        /// <summary>
        /// The entry the form writes into. Save changes this same object, so in edit mode the
        /// instance passed by the caller is modified directly.
        /// </summary>
        private TimetableEntry _timeTableEntry;

        /// <summary>
        /// Decides whether Save stamps CreatedByHashcode (Create) or LastModifiedByHashcode (Edit).
        /// </summary>
        private EditMode _editMode;

        /// <summary>
        /// Stays false while Initialize and AugmentForm fill the controls, so a category selected
        /// by code does not auto-fill the name; true once setup is done.
        /// </summary>
        private bool _isAugmented;

        #endregion

        #region Properties

        /// <summary>
        /// Set through EnableReadOnlyForm; a read-only form skips saving and disables the
        /// new-category command.
        /// </summary>
        public bool IsReadOnly { get; set; }

        public bool Saved
        {
            get { return _saved; }
        }

        public TimetableEntry TimeTableEntry
        {
            get { return _timeTableEntry; }
        }

        /// <summary>
        /// Each command is its own instance; HandleCommandBindings connects it to its handler,
        /// button and key gesture.
        /// </summary>
        private RoutedCommand CommandNewTimeTableCategory = new RoutedCommand();

        public RoutedCommand CommandSave = new RoutedCommand();

        public RoutedCommand CommandCancel = new RoutedCommand();

        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion

        #region ctor

        public ProcessEventTimeTableHandler(DataCollection dataCollection, ProductionType productionType)
        {
            Initialize(dataCollection, productionType);

            // From now on, picking a category may fill an empty name; during Initialize the flag
            // was still false.
            _isAugmented = true;

            _timeTableEntry = new TimetableEntry();
            _timeTableEntry.IsLoaded = true;
            _editMode = EditMode.Create;

            // In create mode Apply starts disabled, and CanApply mirrors this, so Ctrl+S does
            // nothing either until EnableReadOnlyForm(false) enables the button.
            ApplyButton.IsEnabled = false;
        }

        public ProcessEventTimeTableHandler(DataCollection dataCollection, ProductionType productionType, TimetableEntry timeTableEntry)
        {
            Initialize(dataCollection, productionType);

            // Runs after Initialize, so the entry's start and end replace the 07:00 and 19:00
            // defaults.
            AugmentForm(timeTableEntry);

            _editMode = EditMode.Edit;
        }

        #endregion

        #region Methods

        private void AugmentForm(TimetableEntry timeTableEntry)
        {
            _isAugmented = false;

            _timeTableEntry = timeTableEntry;

            // The stored category is selected only if it passed the production-type filter.
            // Otherwise nothing is selected, and a later Save writes the user's new choice or
            // null.
            if (timeTableEntry.TimeTableCategory != null && ComboBoxTimeTableCategory.Items.Contains(timeTableEntry.TimeTableCategory))
            {
                ComboBoxTimeTableCategory.SelectedItem = timeTableEntry.TimeTableCategory;
            }
            TextBoxName.Text = timeTableEntry.Name;
            DateTimePickerDateStart.SetDateTime(timeTableEntry.Start);
            DateTimePickerDateEnd.SetDateTime(timeTableEntry.End);
            CheckBoxNotNeeded.IsChecked = timeTableEntry.NotNeeded;
            TextBoxDetails.Text = timeTableEntry.Details;

            // Switches name auto-fill back on now that the stored values are in place.
            _isAugmented = true;
        }

        public void HandleCommandBindings()
        {
            // Save and Cancel get no CanExecute handler, so their commands can always run; Apply
            // and new-category are gated by CanApply and CommandNewTimeTableCategory_CanExecute.
            CommandBinding commandBindingNew = new CommandBinding(CommandNewTimeTableCategory, CommandNewTimeTableCategory_Executed, CommandNewTimeTableCategory_CanExecute);
            this.CommandBindings.Add(commandBindingNew);
            ButtonNewTimeTableCategory.Command = CommandNewTimeTableCategory;

            CommandBinding commandBindingSave = new CommandBinding(CommandSave, SaveButton_Click_1);
            this.CommandBindings.Add(commandBindingSave);
            SaveButton.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, CancelButton_Click_1);
            this.CommandBindings.Add(commandBindingCancel);
            CancelButton.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            // Ctrl+S applies, Ctrl+Enter saves and closes, and Escape cancels, all through the
            // same commands as the buttons.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Follows ApplyButton.IsEnabled, which the create constructor and EnableReadOnlyForm
            // set.
            e.CanExecute = this.ApplyButton.IsEnabled;
        }

        private void CommandNewTimeTableCategory_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The form must be editable, and the current user's combined rights must grant CREATE
            // on the TimeTableCategory container.
            e.CanExecute = !this.IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TimeTableCategory, "CREATE");
        }

        private void Initialize(DataCollection dataCollection, ProductionType productionType)
        {
            // InitializeComponent must come first, because every later step touches named
            // controls.
            InitializeComponent();

            _dataCollection = dataCollection;
            _productionType = productionType;

            TranslateControls();
            // Categories are loaded here, before AugmentForm runs in the edit constructor, because
            // AugmentForm selects the stored category only if it is among these items.
            SetTimeTableCategoryComboBoxItems();

            // The start defaults to today at 07:00 (midnight plus 7 hours) and the end to 19:00.
            // Edit mode, SetStart and SetEnd can replace both.
            DateTimePickerDateStart.SetDateTime(DateTime.Now.Date.AddHours(7));

            DateTimePickerDateEnd.SetDateTime(DateTime.Now.Date.AddHours(19));

            HandleCommandBindings();
        }

        private void SetTimeTableCategoryComboBoxItems()
        {
            // Keeps categories that have no production type or match this one, sorted by SortOrder
            // and then by Name.
            var query =
                from tc in _dataCollection.TimeTableCategories
                where tc.ProductionType == null || tc.ProductionType == _productionType
                orderby tc.SortOrder, tc.Name
                select tc;

            ComboBoxTimeTableCategory.SetItems(query.ToList(), false);
        }

        /// <summary>
        /// Toggles the editable controls and the Save and Apply buttons together. Passing false
        /// also enables Apply, even in create mode.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;

            ApplyButton.IsEnabled = !isReadOnly;
            SaveButton.IsEnabled = !isReadOnly;

            this.TextBoxName.IsReadOnly = IsReadOnly;
            this.DateTimePickerDateEnd.IsEnabled = !IsReadOnly;
            this.DateTimePickerDateStart.IsEnabled = !IsReadOnly;
            this.CheckBoxNotNeeded.IsEnabled = !IsReadOnly;
            this.TextBoxDetails.IsEnabled = !IsReadOnly;
        }

        public void SetStart(DateTime? date)
        {
            // A null or default(DateTime) value is ignored, so the picker keeps its current time
            // instead of being set to 0001-01-01.
            if (date != null && date.Value != default(DateTime))
            {
                DateTimePickerDateStart.SetDateTime(date.Value);
            }
        }

        public void SetEnd(DateTime? date)
        {
            if (date != null && date.Value != default(DateTime))
            {
                DateTimePickerDateEnd.SetDateTime(date.Value);
            }
        }

        #region Translations

        private void TranslateControls()
        {
            // The culture is set up from the data collection before any text is translated.
            CultureControls.InitializeCulture(_dataCollection);

            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateWindow(this, "TitleTimetableHandler");

            translator.TranslateLabel(this.LabelTimeTableCategory, "FormCategory");
            translator.TranslateLabel(this.LabelName, "FormName");
            translator.TranslateLabel(this.LabelNotNeeded, "FormNotNeeded");
            translator.TranslateLabel(this.LabelDetails, "FormDetails");
            translator.TranslateLabel(this.LabelDateStart, "FormStart");
            DateTimePickerDateStart.TranslateControls(_dataCollection);
            translator.TranslateLabel(this.LabelDateEnd, "FormEnd");
            DateTimePickerDateEnd.TranslateControls(_dataCollection);
            translator.TranslateButton(SaveButton, "ButtonSave");
            translator.TranslateButton(CancelButton, "ButtonCancel");
            translator.TranslateButton(ApplyButton, "ButtonApply");
        }

        #endregion

        #region Events

        /// <summary>
        /// Opens the category dialog modally, owned by this window, so focus returns here when it
        /// closes.
        /// </summary>
        private void CommandNewTimeTableCategory_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                TimeTableCategoryHandler handler = new TimeTableCategoryHandler(this._dataCollection);
                handler.Owner = this;
                handler.ShowDialog();

                if (handler.Saved == true)
                {
                    // Reloads the list so a category saved in the dialog can appear, then selects
                    // it if it passed the production-type filter.
                    SetTimeTableCategoryComboBoxItems();

                    if (ComboBoxTimeTableCategory.Items.Contains(handler.CurrentStorable))
                    {
                        ComboBoxTimeTableCategory.SelectedItem = handler.CurrentStorable;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxTimeTableCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Fills the name only after setup and only while it is empty, so a name the user
                // typed is never overwritten.
                if (_isAugmented && string.IsNullOrEmpty(TextBoxName.Text))
                {
                    TimeTableCategory selectedCategory = ComboBoxTimeTableCategory.SelectedItem as TimeTableCategory;
                    if (selectedCategory != null)
                    {
                        TextBoxName.Text = selectedCategory.Name;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DateTimePickerDateStart_DateTimeChanged(object sender, EventArgs e)
        {
            try
            {
                DateTime? dateTimeStart = GetDateTimeStart();
                DateTime? dateTimeEnd = GetDateTimeEnd();

                // The comparison is false when either date is missing. Otherwise the end is pulled
                // forward, e.g. start 20:00 and end 19:00 make the end 20:00.
                if (dateTimeStart > dateTimeEnd)
                {
                    SetEnd(GetDateTimeStart());
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DateTimePickerDateEnd_DateTimeChanged(object sender, EventArgs e)
        {
            try
            {
                DateTime? dateTimeEnd = GetDateTimeEnd();
                DateTime? dateTimeStart = GetDateTimeStart();

                // Mirror of the start handler: an end earlier than the start pulls the start back
                // to the end.
                if(dateTimeEnd < dateTimeStart)
                {
                    SetStart(GetDateTimeEnd());
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SaveButton_Click_1(object sender, EventArgs e)
        {
            try
            {
                // Runs for the Save button and Ctrl+Enter. _saved is set before Close, so
                // Window_Closing does not ask again; a failed validation keeps the dialog open.
                if (this.IsReadOnly == false)
                {
                    bool saveSuccessful = Save();
                    if (saveSuccessful)
                    {
                        this._saved = true;
                        this.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns false and shows the collected errors when validation fails. Otherwise it writes
        /// every control value into _timeTableEntry and stamps the user; storing the entry is left
        /// to the caller.
        /// </summary>
        private bool Save()
        {
            bool returnValue = false;

            string errorMessage = string.Empty;
            if (FormIsValid(ref errorMessage))
            {
                _timeTableEntry.TimeTableCategory = ComboBoxTimeTableCategory.SelectedItem as TimeTableCategory;
                _timeTableEntry.Name = TextBoxName.Text;
                // FormIsValid has already rejected missing dates, so Value has a date to return
                // here.
                _timeTableEntry.Start = GetDateTimeStart().Value;
                _timeTableEntry.End = GetDateTimeEnd().Value;
                _timeTableEntry.NotNeeded = CheckBoxNotNeeded.IsChecked.GetValueOrDefault(false);
                _timeTableEntry.Details = TextBoxDetails.Text;

                if (_editMode == EditMode.Create)
                {
                    _timeTableEntry.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                }
                else if (this._editMode == EditMode.Edit)
                {
                    _timeTableEntry.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    // Only entries that are already stored get HasChanged; a new entry is marked
                    // only with its creator.
                    if (_timeTableEntry.IsStored)
                    {
                        _timeTableEntry.HasChanged = true;
                    }
                }

                returnValue = true;
            }
            else
            {
                this.ShowValidationErrorPopup(_dataCollection, errorMessage);
            }

            return returnValue;
        }

        private DateTime? GetDateTimeStart()
        {
            return this.DateTimePickerDateStart.GetDateTime();
        }


        private DateTime? GetDateTimeEnd()
        {
            return this.DateTimePickerDateEnd.GetDateTime();
        }

        /// <summary>
        /// Checks every rule instead of stopping at the first one and adds one translated line per
        /// failure; an empty name plus a missing end date gives two lines.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool returnValue = true;
            StringBuilder errorMessageBuilder = new StringBuilder();

            if (String.IsNullOrEmpty(this.TextBoxName.Text))
            {
                returnValue = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            if (GetDateTimeStart().HasValue == false)
            {
                returnValue = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidStartDate"));
            }

            if (GetDateTimeEnd().HasValue == false)
            {
                returnValue = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidEndDate"));
            }
            // Lifted comparison: it is false when either date is missing, so that case shows only
            // its own missing-date message.
            if (GetDateTimeEnd() < GetDateTimeStart())
            {
                returnValue = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageDateEndBeforeStart"));
            }

            errorMessage = errorMessageBuilder.ToString();

            return returnValue;
        }
        private void CancelButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing runs Window_Closing, which may still ask to save.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saves without closing; setting _saved means a later close does not prompt.
                if (this.Save())
                {
                    this._saved = true;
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
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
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
                // Gives focus back to the window that opened this one.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Asks only when Save is enabled, the current user (read from
                // DataCollection.CurrentInstance) wants the question, and nothing has been saved
                // yet. Yes saves and cancels the close if validation fails, No closes without
                // saving, and Cancel keeps the window open.
                if (this.SaveButton.IsEnabled == true && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing == true && this.Saved == false)
                {
                    MessageBoxResult result = this.YesNoCancelDialogue(this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        bool successful = this.Save();
                        if (successful == true)
                        {
                            this._saved = true;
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
                ex.Log();
            }
        }

        #endregion
        #endregion
    }
}
