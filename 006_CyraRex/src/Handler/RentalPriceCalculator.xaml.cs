using System;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Windows.Controls;

#if IXRINO
using IxriNo.Resources.Localization.IxriNo.Views;
#elif IXRINOUSA
using IxriNo.Resources.Localization.IxriNoUsa.Views;
#elif ZALNONOR
using IxriNo.Resources.Localization.ZALNONOR.Views;
#else
#endif

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for RentalPriceCalculator.xaml
    /// </summary>
    public partial class RentalPriceCalculator : Window
    {
        /// <summary>
        /// The workingdays.
        /// </summary>
        private int _workingDays;

        /// <summary>
        /// The factor.
        /// </summary>
        public decimal _factor;

        /// <summary>
        /// The result.
        /// </summary>
        private decimal _result;

        /// <summary>
        /// The saved.
        /// </summary>
        private bool _saved;

        private decimal _fixedPrice;

        /// <summary>
        /// Gets the workdays.
        /// </summary>
        public int WorkingDays
        {
            get
            {
                return _workingDays;
            }
        }

        /// <summary>
        /// Gets the factor.
        /// </summary>
        public decimal Factor
        {
            get
            {
                return _factor;
            }
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        public decimal Result
        {
            get
            {
                return _result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether saved.
        /// </summary>
        public bool Saved
        {
            get
            {
                return _saved;
            }
        }

        /// <summary>
        /// The _data collection.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// The _purchasing price.
        /// </summary>
        private decimal _purchasingPrice;

        /// <summary>
        /// The _depreciation.
        /// </summary>
        private Depreciation _depreciation;

        public System.Windows.Input.RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// The command cancel.
        /// </summary>
        public System.Windows.Input.RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// The _is initialized.
        /// </summary>
        private bool _isInitialized;

        public RentalPriceCalculator(DataCollection dataCollection, decimal purchasingPrice, Depreciation depreciation, int workingDays, decimal factor, decimal fixedPrice)
        {
            InitializeComponent();

            #region initialize parameters

            _dataCollection = dataCollection;
            _purchasingPrice = purchasingPrice;
            _depreciation = depreciation;
            _workingDays = workingDays;
            _factor = factor;
            _fixedPrice = fixedPrice;

            if(_fixedPrice == 0)
            {
                FixedPriceGrid.Visibility = Visibility.Collapsed;
            }

            #endregion initialize parameters

            #region initialze controls

            PurchasingPriceValueLabel.Content = purchasingPrice.ToString("N2");
            if (_depreciation != null)
            {
                PerdioValueLabel.Content = _depreciation.ToString();
            }

            ProfitFactorTextBox.Text = factor.ToString();

            NumericUpDownWorkingDaysPerYear.NumValue = workingDays;
            NumericUpDownWorkingDaysPerYear.TextBoxValue.LostFocus += this.TextBoxValue_LostFocus;

            ConsumablesPriceValueLabel.Content = fixedPrice.ToString("N2");

            CalculateTarget();

            TranslateControls(dataCollection);
            HandleCommandBindings();
            #endregion initialze controls

            _isInitialized = true;

            Unloaded += new RoutedEventHandler(this.RentalPriceCalculator_Unloaded);
            Closed += new EventHandler(this.RentalPriceCalculator_Closed);
        }

        private void RentalPriceCalculator_Closed(object sender, EventArgs e)
        {
            NumericUpDownWorkingDaysPerYear.TextBoxValue.LostFocus -= this.TextBoxValue_LostFocus;
        }

        private void RentalPriceCalculator_Unloaded(object sender, RoutedEventArgs e)
        {
            NumericUpDownWorkingDaysPerYear.TextBoxValue.LostFocus -= this.TextBoxValue_LostFocus;
        }

        ~RentalPriceCalculator()
        {
            NumericUpDownWorkingDaysPerYear.TextBoxValue.LostFocus -= this.TextBoxValue_LostFocus;
        }

        public void HandleCommandBindings()
        {
			CommandBinding commandSave = new CommandBinding(CommandSave, ButtonSave_Click);
			this.CommandBindings.Add(commandSave);
			ButtonSave.Command = CommandSave;

			CommandBinding commandCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
			this.CommandBindings.Add(commandCancel);
			ButtonCancel.Command = CommandCancel;

			Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
			Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
			Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
		}

        /// <summary>
        /// The translate controls.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        private void TranslateControls(DataCollection dataCollection)
        {
            IxriNo.Visuals.Controller.CultureControls.InitializeCulture(dataCollection);

            ControlTranslator ct = ControlTranslator.Instance(dataCollection);
            ct.TranslateWindow(this, "RentalPriceCalculator");

            ct.TranslateLabel(PurchasingPriceLabel, "FormPurchasingPrice");
            PurchasingUnitLabel.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;

            ct.TranslateLabel(PeriodLabel, "FormPeriod");

            ct.TranslateLabel(ProfitFactorLabel, "FormFactor");

            ct.TranslateLabel(WorkingDaysPerYearLabel, "FormWorkingdays");
            
            ct.TranslateLabel(CalculatedRentalPriceLabel, "FormProposedPrice");

            ct.TranslateLabel(ConsumablesPriceLabel, "FormFixedPrice");
            CalculatedRentalPriceUnitLabel.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;

            ct.TranslateButton(ButtonSave, "ButtonSave");
            ct.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// The calculate target.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool CalculateTarget()
        {
            var retValue = true;
            var factor = 2.5m;

            if (decimal.TryParse(ProfitFactorTextBox.Text, out factor))
            {
                _factor = factor;
                _workingDays = this.NumericUpDownWorkingDaysPerYear.NumValue;

                _result = ArticleController.CalculateProposedRentalPrice(_depreciation, _purchasingPrice, _factor, _workingDays);
                _result = _result + _fixedPrice;

                CalculatedRentalPriceValueLabel.Content = _result.ToString("N2");
            }
            else
            {
                retValue = false;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidValue"));
            }

            return retValue;
        }

        /// <summary>
        /// The factor text box_ text changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void FactorTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateTarget();
                }
            }
            catch (Exception eUnhandled)
            {
                eUnhandled.Log();
            }
        }

        private void TextBoxValue_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculateTarget();
                }
            }
            catch (Exception eUnhandled)
            {
                eUnhandled.Log();
            }
        }

        /// <summary>
        /// The button save_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CalculateTarget())
                {
                    _saved = true;
                    Close();
                }
            }
            catch (Exception eUnhandled)
            {
                eUnhandled.Log();
            }
        }

        /// <summary>
        /// The button cancel_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception eUnhandled)
            {
                eUnhandled.Log();
            }
        }

        /// <summary>
        /// The factor search image_ mouse left button up.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void FactorSearchImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The window_ loaded.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();

                this.Activate();
            }
            catch (Exception eUnhandled)
            {
                eUnhandled.Log();
            }
        }

        /// <summary>
        /// The window_ closed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception eUnhandled)
            {
                eUnhandled.Log();
            }
        }
    }
}
