/*
 * Edits a single exchange rate (base currency, target currency and factor) in a WPF dialog and
 * writes it into the shared data collection. A constructor chooses create or edit mode and the
 * working ExchangeRate instance. Initialize then builds the controls, translations and command
 * bindings, and AugmentForm copies an existing rate into them. Selection and text changes keep a
 * preview formula label current, and changing the base currency narrows the target list to
 * currencies not yet paired with it for the same owner. The Save button, the Apply command and the
 * closing prompt all call Save, which validates through FormIsValid before writing the form back
 * and passing the rate to StoringProcessor.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Window = System.Windows.Window;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für ExchangeRateHandler.xaml
    /// </summary>
    public partial class ExchangeRateHandler : Window, Models.IStorableHandlerUserControl<ExchangeRate>
    {
        /// <summary>
        /// Shared data source used for existing rates, translations and the collection that saved
        /// rates are added to.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Working instance that Save fills from the form; in edit mode it is the caller's own
        /// object.
        /// </summary>
        private ExchangeRate _exchangeRate;
        /// <summary>
        /// Owner hash used to filter existing rates when the base currency changes; stays null when
        /// no process is given.
        /// </summary>
        private string _ownerHashcode;

        /// <summary>
        /// Set only after a successful Save; it stops Window_Closing from asking again.
        /// </summary>
        private bool _saved;
        public bool Saved
        {
            get { return _saved; }
        }
        private EditMode _editMode;
        public EditMode EditMode
        {
            get
            {
                return _editMode;
            }
        }

        private ControlTranslator _controlTranslator;

        public ExchangeRate CurrentStorable
        {
            get { return _exchangeRate; }
        }
        /// <summary>
        /// Command fields are created here and wired to buttons and hotkeys in
        /// HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandNewAssignment = new RoutedCommand();
        /// <summary>
        /// Opens the dialog for a new, empty rate owned by the given process, if there is one.
        /// </summary>
        public ExchangeRateHandler(DataCollection dataCollection, Process process)
        {
            // Initialize must come first because InitializeComponent creates ApplyButton, which is
            // disabled a few lines below.
            Initialize(dataCollection);
            _editMode = EditMode.Create;
            _exchangeRate = new ExchangeRate();
            if (process != null)
            {
                _exchangeRate.OwnerHashcode = process.Hashcode;
                _ownerHashcode = process.Hashcode;
            }
            // Marks the new rate as loaded but neither changed nor stored yet.
            _exchangeRate.IsLoaded = true;
            _exchangeRate.HasChanged = false;
            _exchangeRate.IsStored = false;
            //Buttons
            ApplyButton.IsEnabled = false;
        }

        public ExchangeRateHandler(DataCollection dataCollection, Process process, ExchangeRate exchangeRate)
        {
            CommandSave = new RoutedCommand();
            CommandCancel = new RoutedCommand();
            CommandApply = new RoutedCommand();
            CommandNewAssignment = new RoutedCommand();
            // A rate with no owner hash is treated as a template when a process is given, so the
            // dialog creates a new rate based on it. Otherwise the given rate is edited directly.
            if (process != null && exchangeRate.OwnerHashcode == null)
            {
                _editMode = EditMode.Create;
                _exchangeRate = new ExchangeRate();
                // The fresh instance is filled by the given rate's Clone, and then it gets its own
                // owner and state flags.
                exchangeRate.Clone(ref _exchangeRate);
                _exchangeRate.OwnerHashcode = process.Hashcode;
                _exchangeRate.IsLoaded = true;
                _exchangeRate.HasChanged = false;
                _exchangeRate.IsStored = false;
            }
            else
            {
                _editMode = EditMode.Edit;
                // No copy is made here, so Save changes the object the caller passed in.
                _exchangeRate = exchangeRate;
            }

            if (process != null)
            {
                _ownerHashcode = process.Hashcode;
            }

            // Runs after _exchangeRate is chosen, so AugmentForm can fill the newly created
            // controls from it.
            Initialize(dataCollection);
            AugmentForm(_exchangeRate);
        }

        /// <summary>
        /// Selects both currencies, writes the factor text and refreshes the formula label from the
        /// same values.
        /// </summary>
        public void AugmentForm(ExchangeRate exchangeRate)
        {
            ComboBoxTargetCurrency.SelectedItem = exchangeRate.TargetCurrency;
            ComboBoxBaseCurrency.SelectedItem = exchangeRate.BaseCurrency;
            TextBoxExchangeFactor.Text = _exchangeRate.Factor.ToString();

            SetFactorFormula(exchangeRate.BaseCurrency, exchangeRate.TargetCurrency, exchangeRate.Factor);
        }

        /// <summary>
        /// Wires Save, Cancel and Apply to their handlers. The hotkeys are Ctrl+S for Apply,
        /// Ctrl+Enter for Save and Escape for Cancel.
        /// </summary>
        public void HandleCommandBindings()
        {
            //Save button
            CommandBinding cbSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(cbSave);
            ButtonSave.Command = CommandSave;
            //Cancel button
            CommandBinding cbCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(cbCancel);
            ButtonCancel.Command = CommandCancel;
            //Apply button
            CommandBinding cbApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(cbApply);
            ApplyButton.Command = CommandApply;
            //Hotkeys
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Apply can run only while ApplyButton is enabled, so the Ctrl+S hotkey follows the button
        /// state too.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Shared setup for both constructors. It builds the controls, sets up validation and
        /// translation, fills the currency lists and binds the commands.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            // Restricts the factor box to positive decimal input through the validation helper.
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(TextBoxExchangeFactor);
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            ApplyButton.Visibility = Visibility.Hidden;
            //Currencies
            ComboBoxBaseCurrency.ItemsSource = Currency.GetCurrencies().OrderBy(c => c.DisplayName);
            ComboBoxTargetCurrency.ItemsSource = Currency.GetCurrencies().OrderBy(c => c.DisplayName);
            // Nothing is selected yet at this point, so this clears the formula label.
            SetFactorFormula();
            TranslateControls(_dataCollection);
            HandleCommandBindings();
        }

        private void SetFactorFormula()
        {
            decimal factor = 0;
            // If the text cannot be parsed, factor stays 0 and the label shows 0.
            decimal.TryParse(TextBoxExchangeFactor.Text, out factor);
            Currency selectedBaseCurrency = (Currency)ComboBoxBaseCurrency.SelectedItem;
            Currency selectedTargetCurrency = (Currency)ComboBoxTargetCurrency.SelectedItem;

            SetFactorFormula(selectedBaseCurrency, selectedTargetCurrency, factor);
        }

        /// <summary>
        /// Builds the preview "(1 base = factor target)". For example, base EUR, target USD and
        /// factor 1.1 give "(1 EUR = 1.1 USD)", with the factor formatted by the current culture.
        /// </summary>
        private void SetFactorFormula(Currency sourceCurrency, Currency targetCurrency, decimal factor)
        {
            if (sourceCurrency != null && targetCurrency != null)
            {
                LabelFactorFormula.Content = string.Format("(1 {1} = {2} {0})", targetCurrency.IsoCode, sourceCurrency.IsoCode, factor);
            }
            else
            {
                // The label is cleared whenever either currency is missing.
                LabelFactorFormula.Content = "";
            }
        }

        public bool IsReadOnly { get; private set; } = false;

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Shows the notice only when the form is read-only and a message is given; in every other
        /// case the notice is hidden.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            if (isReadOnly && !String.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible; // Sichtbar, wenn ReadOnly
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Hidden; // Unsichtbar, wenn nicht ReadOnly
            }

            // Apply stays hidden in every mode.
            ApplyButton.Visibility = Visibility.Hidden; // Immer unsichtbar

            ComboBoxTargetCurrency.IsReadOnly = isReadOnly;
            // A read-only form disables Save, and Window_Closing checks ButtonSave.IsEnabled, so a
            // read-only form never asks to save on close.
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }
        #region Controls translation
        /// <summary>
        /// Sets the window title, labels and button captions from the translation keys listed
        /// below.
        /// </summary>
        private void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            _controlTranslator.TranslateWindow(this, "ExchangeRateHandler");
            _controlTranslator.TranslateLabel(LabelBaseCurrency, "FormBaseCurrency", null);
            _controlTranslator.TranslateLabel(LabelTargetCurrency, "FormTargetCurrency", null);
            _controlTranslator.TranslateLabel(LabelExchangeFactor, "FormFactor", null);
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }
        #endregion

        /// <summary>
        /// Runs the form checks and returns only the result; the collected messages are dropped.
        /// </summary>
        public bool Validate()
        {
            string message = string.Empty;
            return FormIsValid(ref message);
        }


        /// <summary>
        /// Collects a translated line for each failed check in errorBuilder and returns false if
        /// any check failed. errorMessage receives all the lines together.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool isValid = true;
            StringBuilder errorBuilder = new StringBuilder();

            // An empty factor and the exact text "0,00000" are both reported with the same
            // empty-factor message.
            if (string.IsNullOrEmpty(TextBoxExchangeFactor.Text))
            {
                isValid = false;
                errorBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageExchangeFactorEmpty"));
            }

            if (TextBoxExchangeFactor.Text == "0,00000")
            {
                isValid = false;
                errorBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageExchangeFactorEmpty"));
            }

            var targetSearchCurrency = (Currency)ComboBoxTargetCurrency.SelectedItem;

            // A missing target currency fails the form.
            if (targetSearchCurrency == null)
            {
                isValid = false;
                errorBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTargetCurrencyEmpty"));

                if (_dataCollection.ExchangeRates != null && _dataCollection.ExchangeRates.Any(er => er.TargetCurrency == targetSearchCurrency) && _editMode == EditMode.Create)
                {
                    isValid = false;
                    errorBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageExchangeRateAlreadyExists"));

                }
                errorMessage = errorBuilder.ToString();
                return isValid;
            }

            errorMessage = errorBuilder.ToString();
            return isValid;
        }

        /// <summary>
        /// Closes the window only after a successful save. _saved is set before Close so that
        /// Window_Closing does not ask again.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Rebuilds the target list whenever the base currency changes, keeping the current target
        /// selection.
        /// </summary>
        private void ComboBoxBaseCurrency_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                Currency selectedBaseCurrency = (Currency)ComboBoxBaseCurrency.SelectedItem;
                Currency selectedTargetCurrency = (Currency)ComboBoxTargetCurrency.SelectedItem;
                // Rates of the current owner that already use the newly selected base currency.
                List<ExchangeRate> allListedExchangeRatesByBaseCurrency = _dataCollection.GetAllExchangeRatesForOwner(_ownerHashcode).Where(ex => ex.BaseCurrency == selectedBaseCurrency).ToList();
                List<Currency> targetCurrencies = new List<Currency>();
                Currency.GetCurrencies().ForEach(c => targetCurrencies.Add(c));

                foreach (ExchangeRate er in allListedExchangeRatesByBaseCurrency)
                {
                    // A used target is removed unless it is this rate's own target and it is also
                    // the selected target, or no target is selected. For example, when editing EUR
                    // to USD while the owner also has EUR to GBP, GBP is removed and USD stays.
                    if (_exchangeRate.TargetCurrency != er.TargetCurrency || (selectedTargetCurrency != null && selectedTargetCurrency != er.TargetCurrency))
                    {
                        targetCurrencies.Remove(er.TargetCurrency);
                    }
                }

                // A currency cannot be its own target.
                targetCurrencies.Remove(selectedBaseCurrency);

                ComboBoxTargetCurrency.ItemsSource = targetCurrencies.OrderBy(c => c.DisplayName);
                // Restores the previous target after the items source has been replaced.
                ComboBoxTargetCurrency.SelectedItem = selectedTargetCurrency;

                SetFactorFormula();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void ComboBoxTargetCurrency_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                SetFactorFormula();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void TextBoxExchangeFactor_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                SetFactorFormula();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Returns true only if the form passed validation. The form values are copied into
        /// _exchangeRate, which is handed to StoringProcessor and added to
        /// _dataCollection.ExchangeRates.
        /// </summary>
        public bool Save()
        {
            bool success = false;
            string errorMessage = string.Empty;
            #region Validation
            if (FormIsValid(ref errorMessage))
            {
                if (_editMode == EditMode.Create)
                {
                    _exchangeRate.BaseCurrency = (Currency)ComboBoxBaseCurrency.SelectedItem;
                    _exchangeRate.TargetCurrency = (Currency)ComboBoxTargetCurrency.SelectedItem;
                    // The factor is converted from the box text with the ToDecimal extension.
                    _exchangeRate.Factor = TextBoxExchangeFactor.Text.ToDecimal();

                    StoringProcessor.HandleStorable(_exchangeRate);
                    _dataCollection.ExchangeRates.Add(_exchangeRate);


                }
                if (_editMode == EditMode.Edit)
                {
                    _exchangeRate.BaseCurrency = (Currency)ComboBoxBaseCurrency.SelectedItem;
                    _exchangeRate.TargetCurrency = (Currency)ComboBoxTargetCurrency.SelectedItem;
                    _exchangeRate.Factor = TextBoxExchangeFactor.Text.ToDecimal();
                    // Only edit mode sets HasChanged. A created rate keeps the flags set in its
                    // constructor.
                    _exchangeRate.HasChanged = true;

                    StoringProcessor.HandleStorable(_exchangeRate);
                    _dataCollection.ExchangeRates.Add(_exchangeRate);
                }
                success = true;
            }
            else
            {
                // On failure the collected messages are shown and nothing is written.
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            #endregion
            return success;
        }

        /// <summary>
        /// Closing this way still goes through Window_Closing, which may ask whether to save.
        /// </summary>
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

        /// <summary>
        /// Saves without closing the window.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                }
                // The restart notice is shown whether or not the save succeeded.
                PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageRestartApplication"), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptureRestartApplication"));
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Stops the splash screen and brings this window to the front once it has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Returns focus to the owning window after this dialog closes.
        /// </summary>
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
        /// <summary>
        /// Asks only if saving is allowed, the current user has the prompt enabled and nothing has
        /// been saved yet. Yes saves, and keeps the window open if saving fails. Cancel keeps the
        /// window open. No closes without saving.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult messageboxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (messageboxResult == MessageBoxResult.Yes)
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
                    else if (messageboxResult == MessageBoxResult.Cancel)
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
}
