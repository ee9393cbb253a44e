/*
 * Lets the user convert an amount between two currencies by editing an exchange factor. The target
 * value is the source amount times the factor, and it is recomputed on every edit of the factor
 * once construction has finished. CalculateTarget is the shared step: it parses the factor text
 * into the factor field, and only for a positive value does it update the formula label and the
 * target value. Save reruns that step and closes only when it succeeds, setting Saved so the
 * caller can read CurrencyExchangeFactor and Result. Cancel closes with Saved left false. The load
 * button fetches a stored rate and writes it into the text box, and that text change triggers the
 * recalculation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Visuals.Resources;
using IxriNo.Core.Storing;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for CurrencyCalculator.xaml
    /// </summary>
    public partial class CurrencyCalculator : Window
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Each parse of FactorTextBox overwrites this field, so after text that cannot be parsed
        /// it reads 0.
        /// </summary>
        private decimal _currencyExchangeFactor;
        private decimal _sourceValue;
        private Currency _sourceCurrency;
        private Currency _targetCurrency;
        private string _ownerHashcode;
        private decimal _result;
        private bool _saved;

        /// <summary>
        /// Save and Cancel set _isClosable before they close. _isInitialized stays false until a
        /// constructor ends, so TextChanged events raised while the box is being filled are
        /// ignored.
        /// </summary>
        private bool _isClosable;
        private bool _isInitialized;

        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandLoadExchangeRate = new RoutedCommand();

        public decimal CurrencyExchangeFactor
        {
            get { return _currencyExchangeFactor; }
        }

        public decimal Result
        {
            get { return _result; }
        }

        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// This overload takes no source amount, so _sourceValue keeps its default of 0 and nothing
        /// is written to SourceValueLabel.
        /// </summary>
        public CurrencyCalculator(DataCollection dataCollection, Currency sourceCurrency, Currency targetCurrency, decimal currencyExchangeFactor, string ownerHashcode)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            _sourceCurrency = sourceCurrency;
            _targetCurrency = targetCurrency;
            _currencyExchangeFactor = currencyExchangeFactor;
            _ownerHashcode = ownerHashcode;

            // Setting the text raises TextChanged, which does nothing yet because _isInitialized
            // is still false. CalculateTarget is therefore called directly on the next line.
            FactorTextBox.Text = _currencyExchangeFactor.ToString();
            CalculateTarget();
            TranslateControls(dataCollection);
            HandleCommandBindings();

            _isInitialized = true;
        }

        public CurrencyCalculator(DataCollection dataCollection, Currency sourceCurrency, Currency targetCurrency, decimal currencyExchangeFactor, decimal sourceValue, string ownerHashcode = null)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            _sourceCurrency = sourceCurrency;
            _targetCurrency = targetCurrency;
            _currencyExchangeFactor = currencyExchangeFactor;
            _ownerHashcode = ownerHashcode;
            _sourceValue = sourceValue;

            SourceValueLabel.Content = _sourceValue;
            FactorTextBox.Text = _currencyExchangeFactor.ToString();
            CalculateTarget();
            TranslateControls(dataCollection);
            HandleCommandBindings();

            _isInitialized = true;
        }

        private void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingLoadExchangeRate = new CommandBinding(CommandLoadExchangeRate, ButtonLoadExchangeFactor_Click);
            this.CommandBindings.Add(commandBindingLoadExchangeRate);
            ButtonLoadExchangeFactor.Command = CommandLoadExchangeRate;

            // Ctrl+S and Ctrl+Enter both save, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            var ct = ControlTranslator.Instance(dataCollection);
            ct.TranslateWindow(this, "CurrencyCalculator");

            // The unit labels show the currencies' ISO codes rather than translated text.
            SourceUnitLabel.Content = _sourceCurrency.IsoCode;
            TargetUnitLabel.Content = _targetCurrency.IsoCode;

            ct.TranslateLabel(SourceLabel, "FormSourceValue");
            ct.TranslateLabel(FactorLabel, "FormFactorX");
            ct.TranslateLabel(TargetLabel, "FormTargetValue");

            ct.TranslateButton(ButtonLoadExchangeFactor, "ButtonLoadExchangeFactor");
            ct.TranslateButton(ButtonSave, "ButtonSave");
            ct.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void SetFactorFormula(Currency sourceCurrency, Currency targetCurrency, decimal factor)
        {
            // The placeholders are filled out of argument order: {1} is the source code, {2} the
            // factor and {0} the target code. For example, source EUR, target USD and factor 1.1
            // give "(1 EUR = 1.1 USD)".
            FactorFormulaLabel.Content = string.Format("(1 {1} = {2} {0})", targetCurrency.IsoCode, sourceCurrency.IsoCode, factor);
        }

        private bool CalculateTarget()
        {
            bool result = true;
            // TryParse reads the text with the current culture's number format. When parsing
            // fails, it writes 0 into the field.
            bool parsed = decimal.TryParse(FactorTextBox.Text, out _currencyExchangeFactor);

            // A factor of zero or less is rejected just like unparseable text: the labels keep
            // their previous content and the method returns false.
            if (parsed && _currencyExchangeFactor > 0)
            {
                SetFactorFormula(_sourceCurrency, _targetCurrency, _currencyExchangeFactor);

                _result = CalculateResult();

                TargetValueLabel.Content = _result;
            }
            else
            {
                result = false;
            }

            return result;
        }

        private decimal CalculateResult()
        {
            // For example, a source amount of 250 and a factor of 1.1 give 275.0.
            return _sourceValue * _currencyExchangeFactor;
        }

        private void FactorTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // This guard skips the event raised while the constructor sets the initial text.
                if (_isInitialized)
                {
                    CalculateTarget();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Save reruns the parse so the latest text is used. With an invalid factor the
                // window stays open and Saved stays false.
                if (CalculateTarget())
                {
                    _saved = true;

                    _isClosable = true;

                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            _isClosable = true;

            Close();
        }

        private void ButtonLoadExchangeFactor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The stored factor goes into the field and then into the text box. That text
                // change reruns CalculateTarget, which parses the text back into the same field.
                _currencyExchangeFactor = _dataCollection.GetExchangeRate(_sourceCurrency, _targetCurrency, _ownerHashcode).Factor;
                FactorTextBox.Text = _currencyExchangeFactor.ToString();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void SetCancelButtonVisibility(Visibility visibility)
        {
            // Hiding the button leaves the Escape gesture in place, and Escape still runs
            // ButtonCancel_Click.
            ButtonCancel.Visibility = visibility;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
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
                // Once this window has closed, focus goes back to the owning window, if one was
                // set.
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

        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (!_isClosable)
                {
                    e.Cancel = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
