/*
 * Computes the cash discount on a gross price at a given percentage and shows the discount, the
 * net total and the gross total. The constructor first wires controls, translations and commands,
 * then fills the form, then picks the buttons for the mode. Calculate-only mode shows just Close;
 * the normal mode shows Save and Cancel. Each edit of the price, the percentage or the tax
 * recalculates the results. On a successful save, the window keeps the results in
 * CashDiscountGross, CashDiscountNet and Tax and sets Saved, so the code that opened it can read
 * them.
 */
using System;
using System.ComponentModel;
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
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für CashDiscountCalculator.xaml
    /// </summary>
    public partial class CashDiscountCalculator : Window
    {
        #region Private Members
        private DataCollection _dataCollection;
        /// <summary>
        /// Set from the constructor argument; Window_Closing skips the save question while this is
        /// true.
        /// </summary>
        private bool _calculateOnlyMode;
        #endregion
        #region Public Properties
        /// <summary>
        /// Rounded to two decimals by CalculateCashDiscount; overwritten on every recalculation.
        /// </summary>
        public decimal CashDiscountGross { get; set; }
        /// <summary>
        /// Only recalculated while a tax is selected in ComboBoxTax.
        /// </summary>
        public decimal CashDiscountNet { get; set; }
        public Tax Tax { get; set; }
        /// <summary>
        /// Becomes true only through a successful Save in ButtonSave_Click or in the closing
        /// dialogue.
        /// </summary>
        public bool Saved { get; private set; }
        #endregion
        #region Commands

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandClose = new RoutedCommand();
        #endregion

        /// <summary>
        /// Initialize must run first because it calls InitializeComponent, which creates the
        /// controls that AugmentForm and the visibility settings below use.
        /// </summary>
        public CashDiscountCalculator(DataCollection dataCollection, decimal price, decimal cashDiscountPercantageValue, Currency currency, Tax tax, bool calculatOnlyMode = false)
        {
            Initialize(dataCollection, currency, calculatOnlyMode);
            AugmentForm(price, cashDiscountPercantageValue, tax);

            if (calculatOnlyMode)
            {
                ButtonSave.Visibility = Visibility.Collapsed;
                ButtonCancel.Visibility = Visibility.Collapsed;

                ButtonClose.Visibility = Visibility.Visible;
            }
            else
            {
                ButtonSave.Visibility = Visibility.Visible;
                ButtonCancel.Visibility = Visibility.Visible;

                ButtonClose.Visibility = Visibility.Collapsed;
            }
        }

        private void Initialize(DataCollection dataCollection, Currency currency, bool calculatOnlyMode)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            _calculateOnlyMode = calculatOnlyMode;

            // A null currency falls back to the default currency, so the currency labels always
            // get an ISO code.
            currency = currency ?? dataCollection.IxriNoSettings.DefaultCurrency;

            // Sorted by display text so the tax list appears in a stable alphabetical order.
            ComboBoxTax.ItemsSource = dataCollection.TaxCollection.OrderBy(t => t.ToString());

            TranslateControls(currency);
            HandleCommandBindings();
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxPurchasingPrice);
        }

        public void HandleCommandBindings()
        {
            var commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            // Cancel shares the close handler, so cancelling goes through Window_Closing and may
            // still raise the save question.
            var commandBindingCancel = new CommandBinding(CommandCancel, ButtonClose_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            var commandBindingClose = new CommandBinding(CommandClose, ButtonClose_Click);
            CommandBindings.Add(commandBindingClose);
            ButtonClose.Command = CommandClose;
            #region Key Gestures
            // Ctrl+Return and Ctrl+S both save, and Escape closes. These gestures and bindings are
            // registered in both modes, whatever buttons are visible.
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandClose);
            #endregion
        }

        private void TranslateControls(Currency currency)
        {
            var translator = ControlTranslator.Instance(_dataCollection);

            Title = translator.TranslateCode("TitelSkontoCalculator");
            translator.TranslateLabel(LabelPurchasingPrice, "FormPriceGross");
            translator.TranslateLabel(LabelDiscountPercentageValue, "FormSkonto");
            translator.TranslateLabel(LabelTax, "FormTax");
            translator.TranslateLabel(LabelCalculatedDiscount, "FormSkontoGross");
            translator.TranslateLabel(LabelCalculatedPriceNet, "FormTotalNet");
            translator.TranslateLabel(LabelCalculatedPriceGross, "FormTotalGross");
            translator.TranslateLabel(LabelPurchasingPriceCurrency, currency.IsoCode);
            translator.TranslateLabel(LabelCalculatedDiscountCurrency, currency.IsoCode);
            translator.TranslateLabel(LabelCalculatedPriceNetCurrency, currency.IsoCode);
            translator.TranslateLabel(LabelCalculatedPriceGrossCurrency, currency.IsoCode);
            
            translator.TranslateButton(ButtonClose, "ButtonClose");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");

        }

        private void AugmentForm(decimal price, decimal cashDiscountPercantageValue, Tax tax)
        {
            Tax = tax;

            // The price is shown with two decimals and group separators; the recalculation later
            // parses this text back with ToDecimal.
            TextBoxPurchasingPrice.Text = price.ToString("N2");
            NumericUpDownDiscountPercentageValue.Value = cashDiscountPercantageValue;

            // A tax that is not in the sorted list is still stored in Tax but is not selected, so
            // the calculation then runs without tax.
            if(tax != null && ComboBoxTax.Items.Contains(tax))
            {
                ComboBoxTax.SelectedItem = tax;
            }

            RefreshCalculatedCashDiscount();
        }

        private bool Save()
        {
            var save = false;
            var errorMessage = string.Empty;

            // On success the results are recalculated once more, so the public properties match
            // the form at the moment of saving.
            if (Validate(ref errorMessage))
            {
                RefreshCalculatedCashDiscount();
                save = true;
            }
            else
            {
                // All messages that Validate collected are shown together, one per line.
                PopupControls.ShowValidationErrorPopup(Owner, _dataCollection, errorMessage);
            }
            return save;
        }

        private bool Validate(ref string errorMessage)
        {
            var valid = true;

            var message = new StringBuilder();

            // A price that reads as zero is rejected, and so is a zero percentage below. Both
            // checks always run, so the user sees every error at once.
            if (TextBoxPurchasingPrice.Text.ToDecimal() == 0)
            {
                valid = false;
                message
                    .AppendLine(_dataCollection.Configuration.TranslationCollection
                        .GetTranslation("ErrorMessageInvalidPrice"));
            }

            if (NumericUpDownDiscountPercentageValue.Value == 0)
            {
                valid = false;
                message
                    .AppendLine(_dataCollection.Configuration.TranslationCollection
                        .GetTranslation("ErrorMessageInvalidSkonto"));
            }

            // If everything is valid, the message is empty, but it is always assigned.
            errorMessage = message.ToString();

            return valid;
        }

        #region Calculation

        private void RefreshCalculatedCashDiscount()
        {
            // Returns early while ComboBoxTax is not yet assigned, for example if a change handler
            // runs during InitializeComponent.
            if (ComboBoxTax == null)
				return;

            var priceGross = TextBoxPurchasingPrice.Text.ToDecimal();
            var cashDiscountPercantageValue = NumericUpDownDiscountPercentageValue.Value;

            // Without a selected tax the net price equals the gross price.
            var priceNet = priceGross;

            CashDiscountGross = CalculateCashDiscount(priceGross, cashDiscountPercantageValue);

            var cashDiscountTax = ComboBoxTax.SelectedItem as Tax;
            if (cashDiscountTax != null)
            {
                // Removes the tax from the gross price. Example: gross 119, tax 19, 2 % gives
                // CashDiscountGross 2.38, net 119 / 1.19 = 100, CashDiscountNet 2.00, net total
                // 98.00 and gross total 116.62.
                priceNet = priceGross / (1 + (cashDiscountTax.Value / 100));
                CashDiscountNet = CalculateCashDiscount(priceNet, cashDiscountPercantageValue);
            }

            var totalDiscountGross = priceGross - CashDiscountGross;
            var totalDiscountNet = priceNet - CashDiscountNet;


            // The discount box shows the gross discount; the two total boxes show the prices after
            // the discount.
            TextBoxCalculatedDiscountValue.Text = CashDiscountGross.ToString("N2");
            TextBoxCalculatedPriceNetValue.Text = totalDiscountNet.ToString("N2");
            TextBoxCalculatedPriceGrossValue.Text = totalDiscountGross.ToString("N2");
        }

        /// <summary>
        /// Returns the discount amount, not the discounted price; callers subtract it themselves.
        /// </summary>
        private decimal CalculateCashDiscount(decimal price, decimal cashDiscountPercentageValue)
        {
            decimal cashDiscount = 0;

            // A price or percentage of zero or below gives a discount of 0.
            if(price > 0 && cashDiscountPercentageValue > 0)
                cashDiscount = (price / 100) * cashDiscountPercentageValue;

            // Math.Round without a mode rounds midpoints to the even digit: 250.50 at 3 % is
            // 7.515, which becomes 7.52, while 0.125 would become 0.12.
            return Math.Round(cashDiscount, 2);
        }
        #endregion

        #region GUI

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Activate();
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
                if (Save())
                {
                    // Saved is set before Close so Window_Closing sees it and does not ask the
                    // save question again.
                    Saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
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

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Brings the owner window back to the front once this window is gone.
                if (Owner != null)
                    Owner.Activate();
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
                // The question appears only when saving is possible, the window is not in
                // calculate-only mode, the current user wants the question, and nothing has been
                // saved yet.
                if (ButtonSave.IsEnabled && !_calculateOnlyMode && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    var closeWithoutSave = PopupControls.YesNoCancelDialogue(this,
                                                        _dataCollection.Configuration,
                                                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                                                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    // Yes saves, and a failed save keeps the window open. Cancel keeps it open. No
                    // lets it close without saving.
                    if (closeWithoutSave == MessageBoxResult.Yes)
                    {
                        if (Save())
                            Saved = true;
                        else
                            e.Cancel = true;
                    }
                    else if (closeWithoutSave == MessageBoxResult.Cancel)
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

        private void TextBoxPurchasingPrice_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                RefreshCalculatedCashDiscount();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void NumericUpDownDiscountPercentageValue_Changed(object sender, decimal e)
        {
            try
            {
                RefreshCalculatedCashDiscount();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxTax_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Tax follows the selection and becomes null if the selection is cleared.
                Tax = ComboBoxTax.SelectedItem as Tax;
                RefreshCalculatedCashDiscount();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
    }
}
