/*
 * A WPF dialog that creates or edits one RegularCost entry (month, year and cost amount) held in a
 * shared DataCollection. Both constructors run Initialize, which builds the controls,
 * translations, input validation and command bindings and fills the month and year lists; the edit
 * constructor then loads the given entry into the controls. The Save button, Apply, their
 * shortcuts and the closing prompt all go through Save, which validates with FormIsValid, writes
 * the control values into the entry, adds a new entry to DataCollection.RegularCosts and passes it
 * to StoringProcessor.HandleStorable. Saved tells the opener whether any save succeeded.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class RegularCostHandler : Window
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Set after Save succeeds from the Save button, Apply or the closing prompt, and never
        /// reset, so it also suppresses the save question in Window_Closing.
        /// </summary>
        private bool _saved;
        private EditMode _editMode;
        private RegularCost _regularCost;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Read by CanApply as the CanExecute result of CommandApply, so it also gates the Ctrl+S
        /// shortcut.
        /// </summary>
        private bool _canApply = true;

        public bool Saved { get => _saved; }
        public EditMode EditMode { get => _editMode; }
        public RegularCost RegularCost { get => _regularCost; }

        public RegularCostHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);

            // A new entry starts with flags that mark it as loaded, unchanged and not yet stored;
            // Save hands it to StoringProcessor with these flags.
            _editMode = EditMode.New;
            _regularCost = new RegularCost
            {
                IsLoaded = true,
                HasChanged = false,
                IsStored = false
            };
            // Apply is disabled for a new entry; only EnableReadOnlyForm(false) turns it back on.
            _canApply = false;
            ApplyButton.IsEnabled = false;
        }

        public RegularCostHandler(DataCollection dataCollection, RegularCost regularCost)
        {
            Initialize(dataCollection);

            // Month is stored 1-based and the list index is 0-based, so Month 3 selects index 2,
            // the third month name.
            ComboBoxMonth.SelectedIndex = regularCost.Month - 1;
            // The year list only holds the current year minus 10 through plus 9; a year outside it
            // leaves no selection, and FormIsValid then reports the year as invalid.
            ComboBoxYear.SelectedItem = regularCost.Year;
            TextBoxCost.Text = regularCost.Costs.ToString();
            _editMode = EditMode.Edit;
            // The caller's instance is edited in place; Month, Year and Costs change only when
            // Save passes validation, but the flags below are set at once.
            _regularCost = regularCost;
            _regularCost.IsLoaded = true;
            _regularCost.HasChanged = true;
            _regularCost.IsStored = true;
        }

        public RoutedCommand CommandSave = new();
        public RoutedCommand CommandCancel = new();
        public RoutedCommand CommandApply = new();

        /// <summary>
        /// Save and Cancel have no CanExecute handler, so only Apply can be disabled through its
        /// command.
        /// </summary>
        public void HandleCommandBindings()
        {
            var saveBinding = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(saveBinding);
            ButtonSave.Command = CommandSave;

            var cancelBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(cancelBinding);
            ButtonCancel.Command = CommandCancel;

            var applyBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(applyBinding);
            ApplyButton.Command = CommandApply;

            // Ctrl+S stores without closing, Ctrl+Enter stores and closes, Escape closes through
            // the normal closing path.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _canApply;
        }

        private void Initialize(DataCollection dataCollection)
        {
            // Must run first, because every later step uses named controls from the XAML.
            InitializeComponent();
            _dataCollection = dataCollection;

            // Culture
            CultureControls.InitializeCulture(dataCollection);

            // Controltranslator
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            // Validation
            ValidationController.EnableTextBoxValidationDecimal(TextBoxCost, decimal.MinValue, decimal.MaxValue);

            // Translation
            TranslateControls();

            // Handle Commands
            HandleCommandBindings();

            // The names stay in calendar order so that SelectedIndex + 1 is the month number used
            // in FormIsValid and Save.
            var months = GetMonths(dataCollection);
            ComboBoxMonth.ItemsSource = months;

            // Adds 20 years, from the current year minus 10 through the current year plus 9, as
            // boxed ints that Save casts back with (int).
            for (int i = -10; i < 10; i++)
            {
                ComboBoxYear.Items.Add(DateTime.Today.AddYears(i).Year);
            }
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The notice is shown only when the form is read-only and a non-empty message is given; in
        /// every other case it is collapsed. The month and year lists are not locked here.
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

            TextBoxCost.IsReadOnly = isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            _canApply = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleRegularCostHandler");
            _controlTranslator.TranslateLabel(LabelCost, "FormRegularCosts");
            _controlTranslator.TranslateLabel(LabelMonth, "FormMonth");
            _controlTranslator.TranslateLabel(LabelYear, "FormYear");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Runs every check instead of stopping at the first failure, so the message lists all
        /// errors, one per line, and errorMessage is empty when the form is valid.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool checker = true;
            StringBuilder ErrorMessage = new StringBuilder();

            if (ComboBoxYear.SelectedItem == null)
            {
                checker = false;
                // The year and month messages are formatted with the entry's stored Month and
                // Year, not with the current selection.
                ErrorMessage.AppendLine(string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageYearInvalid"), _regularCost.Month, _regularCost.Year));
            }

            if (ComboBoxMonth.SelectedItem == null)
            {
                checker = false;
                ErrorMessage.AppendLine(string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageMonthInvalid"), _regularCost.Month, _regularCost.Year));
            }

            if (ComboBoxYear.SelectedItem != null && ComboBoxMonth.SelectedItem != null)
            {
                // Another entry with the same year and month counts as a duplicate, but the entry
                // itself is skipped by Hashcode, so re-saving an edited entry without changing its
                // period is allowed. For example, editing an entry into March 2024 while a
                // different March 2024 entry exists gives the error with arguments 3 and 2024.
                if (_dataCollection.RegularCosts.Any(rc => rc.Year == (int)ComboBoxYear.SelectedItem && rc.Month == ComboBoxMonth.SelectedIndex + 1 && rc.Hashcode != _regularCost.Hashcode))
                {
                    checker = false;
                    ErrorMessage.AppendLine(string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageDuplicateEntry"), ComboBoxMonth.SelectedIndex + 1, (int)ComboBoxYear.SelectedItem));
                }
            }
            errorMessage = ErrorMessage.ToString();
            return checker;
        }

        /// <summary>
        /// The window closes only when Save succeeds; on a validation failure Save has already
        /// shown the popup and the window stays open. Exceptions are logged and not rethrown.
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
                ex.Log();
            }
        }

        /// <summary>
        /// Returns true only when validation passed and the entry was handed to StoringProcessor;
        /// control values are copied into the entry only after validation.
        /// </summary>
        private bool Save()
        {
            bool saved = false;
            string errorMessage = string.Empty;

            if (FormIsValid(ref errorMessage))
            {
                _regularCost.Month = ComboBoxMonth.SelectedIndex + 1;
                _regularCost.Year = (int)ComboBoxYear.SelectedItem;
                _regularCost.Costs = TextBoxCost.Text.ToDecimal();
                // The Contains check stops a second save in the same dialog, for example Apply and
                // then Save, from adding the entry again or replacing its creator.
                bool isNewEntry = _editMode == EditMode.New && !_dataCollection.RegularCosts.Contains(_regularCost);
                if (isNewEntry)
                    _regularCost.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _regularCost.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                if (isNewEntry)
                    _dataCollection.RegularCosts.Add(_regularCost);

                StoringProcessor.HandleStorable(_regularCost);
                saved = true;
            }
            else
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            return saved;
        }

        /// <summary>
        /// Each name comes from the translation collection under the English month key.
        /// </summary>
        private static List<string> GetMonths(DataCollection dataCollection)
        {
            return new List<string>() {
            dataCollection.Configuration.TranslationCollection.GetTranslation("January"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("February"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("March"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("April"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("May"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("June"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("July"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("August"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("September"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("October"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("November"),
            dataCollection.Configuration.TranslationCollection.GetTranslation("December") };
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close raises Window_Closing, which may still ask to save or cancel the close.
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same as Save but keeps the window open; setting _saved means a later close will not ask
        /// to save.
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

        private void ImageNewAssignment_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens an assignment dialog modally with this window as owner and the same
                // DataCollection, and waits until it closes.
                AssignmentHandler assignmentHandler = new(_dataCollection) { Owner = this };
                assignmentHandler.ShowDialog();

                bool compainySaved = assignmentHandler.Saved;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewCounty_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens a county dialog modally with this window as owner and the same
                // DataCollection, and waits until it closes.
                CountyHandler countyHandler = new(_dataCollection) { Owner = this };
                countyHandler.ShowDialog();

                bool countySaved = countyHandler.Saved;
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
                // Stops the splash screen and brings this window to the front once it has loaded.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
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
                // Returns focus to the owning window, if there is one, after this dialog closes.
                Owner?.Activate();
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
                // Asks only when the form is editable, the current user, read here through
                // DataCollection.CurrentInstance, wants the question, and nothing has been saved
                // yet.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            _saved = true;
                        }
                        else
                        {
                            // A failed save cancels the close so the user can correct the form; No
                            // closes without saving and Cancel keeps the window open.
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                            e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
