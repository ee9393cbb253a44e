/*
 * A WPF user control for entering a down payment on a process. Initialize stores a not-invoiced
 * gross total and fills the account and tax lists. After that, the percentage spinner and the
 * value text box stay in step, and each change recomputes the other from the stored total.
 * AugmentForm loads an existing down payment, IsValid gathers error messages, and Save writes the
 * control values into DownPayment. Initialize must run first: it clears both combo boxes, so
 * entries that AugmentForm adds earlier would be lost. The two flags keep the change handlers
 * quiet during setup and while one handler writes into the other control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für DownPaymentUserControl.xaml
    /// </summary>
    public partial class DownPaymentUserControl : UserControl
    {
        #region Properties

        private Process _process;
        /// <summary>
        /// Base for every percentage-to-value conversion and the upper limit for an entered value.
        /// It is set only in Initialize.
        /// </summary>
        private decimal _totalNotInvoicedValue;

        public DownPayment DownPayment { get; set; }

        #endregion

        #region Fields

        private DataCollection _dataCollection;
        private Window _owner;
        /// <summary>
        /// Stays false while Initialize writes the spinner and text box, so those writes do not
        /// start the change handlers.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Set around a handler's own write into the other control, so the two handlers do not call
        /// each other in turn.
        /// </summary>
        private bool _suppressChangedEvent;

        #endregion

        #region Constructor

        public DownPaymentUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        public void Initialize(Window owner, DataCollection dataCollection, Process process, decimal totalPrecalculated, decimal? totalNotInvoicedGrossPrecalculated)
        {
            // Reset so that a repeated Initialize also silences the handlers while it fills the
            // controls.
            _isInitialized = false;
            _owner = owner;
            _dataCollection = dataCollection;
            _process = process;

            TranslateControls();
            SetRequiredFields();

            ValidationController.EnableTextBoxValidationDecimalN5(TextBoxDownPaymentValue);

            TextBoxName.Text = _dataCollection.GetTranslation("DownPayment");

            // A supplied gross total wins over totalPrecalculated. For example, 1000 with a gross
            // of 1190 uses 1190.
            var totalNotInvoicedGross = totalPrecalculated;
            if (totalNotInvoicedGrossPrecalculated.HasValue)
            {
                totalNotInvoicedGross = totalNotInvoicedGrossPrecalculated.Value;
            }

            _totalNotInvoicedValue = totalNotInvoicedGross;
            // The format shows up to five decimals and drops trailing zeros, which matches the
            // five-place validation on the value box.
            TextBoxTotalNotInvoicedGrossValue.Text = totalNotInvoicedGross.ToString("0.#####");

            NumericUpDownPaymentPercentageValue.Value = 50;
            // The default of 50 percent turns a total of 1190 into 595.
            TextBoxDownPaymentValue.Text = this.CalculateDownPaymentValue(totalNotInvoicedGross, NumericUpDownPaymentPercentageValue.Value).ToString("0.#####");

            // Only accounts that carry a tax are listed, sorted by name. A leading empty entry
            // lets the user leave the box unselected.
            AddItemsForComboBox(this.ComboBoxAccount, DataCollection.CurrentInstance.Accounts.Where(a => a.Tax != null).OrderBy(a => a.Name).ToList(), true);
            AddItemsForComboBox(this.ComboBoxTax, DataCollection.CurrentInstance.TaxCollection.OrderBy(t => t.Name).ToList(), true);

            // The change handlers respond only from this point on.
            _isInitialized = true;
        }

        private void TranslateControls()
        {
            var defaultCurrency = _dataCollection.IxriNoSettings.DefaultCurrency;

            CultureControls.InitializeCulture(DataCollection.CurrentInstance);
            ControlTranslator controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);

            controlTranslator.TranslateLabel(LabelName, "FormName");
            controlTranslator.TranslateLabel(LabelTotalNotInvoicedGrossValue, "FormTotalSumNotInvoicedGrossPrecalculated");
            // The currency labels show the ISO code of the default currency and are not
            // translated.
            LabelTotalNotInvoicedGrossCurrency.Content = defaultCurrency.IsoCode;
            controlTranslator.TranslateLabel(LabelDownPaymentPercentageValue, "FormDownPaymentPercantage");
            controlTranslator.TranslateLabel(LabelDownPaymentValue, "FormDownPaymentValue");
            LabelDownPaymentCurrency.Content = defaultCurrency.IsoCode;
            controlTranslator.TranslateLabel(LabelTax, "FormTax");
            controlTranslator.TranslateLabel(LabelAccount, "FormAccount");
        }

        private void SetRequiredFields()
        {
            // The same owner type and keys are checked again in IsValid, so the marked labels and
            // the validation stay tied together.
            RequiredFieldValidationController.SetLabelRequiredField(LabelAccount, OwnerType.Process, "DownPaymentAccount");
            RequiredFieldValidationController.SetLabelRequiredField(LabelTax, OwnerType.Process, "DownPaymentTax");
        }

        /// <summary>
        /// Setting the value text after Initialize raises TextChanged, which clamps the value to
        /// the total and recomputes the percentage. The spinner is not set directly.
        /// </summary>
        public void AugmentForm(DownPayment downPayment)
        {
            DownPayment = downPayment;
            TextBoxName.Text = DownPayment.Name;
            TextBoxDownPaymentValue.Text = DownPayment.Value.ToString("0.#####");

            if (DownPayment.Account != null)
            {
                // The stored account is appended before it is selected, so SelectedItem can match
                // it even when it is not among the loaded entries. Selecting it raises
                // SelectionChanged, which then locks the tax box.
                ComboBoxAccount.Items.Add(DownPayment.Account);
                ComboBoxAccount.SelectedItem = DownPayment.Account;
            }

            if (DownPayment.Tax != null)
            {
                ComboBoxTax.Items.Add(DownPayment.Tax);
                ComboBoxTax.SelectedItem = DownPayment.Tax;
            }
        }

        /// <summary>
        /// Turns the spinner percentage into an amount of the stored total. For example, 25 percent
        /// of 2000 gives 500.
        /// </summary>
        private void NumericUpDownPaymentPercentageValue_ValueChanged(object sender, decimal e)
        {
            try
            {
                if (_isInitialized && !_suppressChangedEvent)
                {
                    var downPaymentValue = new decimal();

                    downPaymentValue = _totalNotInvoicedValue;

                    downPaymentValue = (this.CalculateDownPaymentValue(downPaymentValue, NumericUpDownPaymentPercentageValue.Value));
                    // Without this flag, the Text write would raise TextChanged and recompute the
                    // percentage from the rounded text.
                    _suppressChangedEvent = true;
                    TextBoxDownPaymentValue.Text = downPaymentValue.ToString("0.#####");
                    _suppressChangedEvent = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Clears the flag even when the calculation or the write throws, so later changes
                // are not ignored.
                _suppressChangedEvent = false;
            }
        }

        private void TextBoxDownPaymentValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_isInitialized && !_suppressChangedEvent)
                {
                    var enteredDownPaymentValue = TextBoxDownPaymentValue.Text.ToDecimal();

                    // An entry above the total is replaced by the total, so 1500 against 1190
                    // becomes 1190. Because the flag is not set here, that rewrite raises
                    // TextChanged again and runs this handler with the clamped text.
                    if (enteredDownPaymentValue > this._totalNotInvoicedValue)
                    {
                        TextBoxDownPaymentValue.Text = this._totalNotInvoicedValue.ToString("0.#####");
                    }

                    var percentageValue = new decimal();
                    // A zero total would divide by zero, so the percentage stays at 0.
                    if (this._totalNotInvoicedValue != 0)
                    {
                        // Reads the text again so the clamped value is used. For example, 595 of
                        // 1190 gives 100/1190 × 595, which is about 50.
                        percentageValue = (100 / this._totalNotInvoicedValue) * TextBoxDownPaymentValue.Text.ToDecimal();
                    }

                    _suppressChangedEvent = true;
                    NumericUpDownPaymentPercentageValue.Value = percentageValue;
                    _suppressChangedEvent = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                _suppressChangedEvent = false;
            }
        }

        /// <summary>
        /// Divides first, then multiplies: 1190 / 100 = 11.9, and 11.9 × 50 = 595.
        /// </summary>
        private decimal CalculateDownPaymentValue(decimal value, decimal downPaymentPercentage)
        {
            return (value / 100) * downPaymentPercentage;
        }

        /// <summary>
        /// Clears the list first, so each call replaces the entries instead of adding to them. The
        /// optional empty string is always the first entry.
        /// </summary>
        private void AddItemsForComboBox(ComboBox comboBox, System.Collections.IList items, bool insertEmptyItem = false)
        {
            comboBox.Items.Clear();

            if (insertEmptyItem)
            {
                comboBox.Items.Add("");
            }

            for (int i = 0; i < items.Count; i++)
            {
                comboBox.Items.Add(items[i]);
            }
        }

        private void ComboBoxAccount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The empty string entry casts to null and takes the else branch.
                var selectedAccount = ComboBoxAccount.SelectedItem as Account;

                // if an account was selected, the tax is fixed and cannot be changed
                if (selectedAccount != null)
                {
                    // Uses the account's own tax, so the saved account and tax always agree.
                    ComboBoxTax.SelectedItem = selectedAccount.Tax;
                    ComboBoxTax.IsEnabled = false;
                    ImageNewTax.IsEnabled = false;
                }
                // otherwise, the user is free to choose a tax
                else
                {
                    ComboBoxTax.IsEnabled = true;
                    ImageNewTax.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageNewAccount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AccountHandler accountForm = new AccountHandler(_dataCollection, true);
                accountForm.Owner = _owner;
                accountForm.ShowDialog();

                if (accountForm.Saved)
                {
                    // only allow accounts with a given tax
                    if (accountForm.CurrentAccount.Tax != null)
                    {
                        // Reloads only accounts that have a tax, sorted by number and then by
                        // text. This differs from the name order in Initialize. Clearing the list
                        // also drops the current selection.
                        AddItemsForComboBox(ComboBoxAccount, _dataCollection.Accounts.Where(a => a.Tax != null).OrderBy(a => a.Number).ThenBy(a => a.ToString()).ToList(), true);

                        // Selects the new account only if it made it into the reloaded list.
                        if (ComboBoxAccount.Items.Contains(accountForm.CurrentAccount))
                        {
                            ComboBoxAccount.SelectedItem = accountForm.CurrentAccount;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageNewTax_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TaxHandler taxForm = new TaxHandler(_dataCollection);
                taxForm.Owner = _owner;
                taxForm.ShowDialog();

                if (taxForm.Saved)
                {
                    // Reloads the taxes without the empty entry and in collection order, and this
                    // clears the current tax selection.
                    AddItemsForComboBox(ComboBoxTax, _dataCollection.TaxCollection.ToList());

                    if (ComboBoxTax.Items.Contains(taxForm.Tax))
                    {
                        ComboBoxTax.SelectedItem = taxForm.Tax;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Appends to the incoming message, so one caller can collect errors from several controls.
        /// Every check runs even after one fails, and the method returns false if any check failed.
        /// </summary>
        public bool IsValid(ref string errorMessage)
        {
            var isValid = true;
            var errorMessageSB = new StringBuilder(errorMessage);

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                errorMessageSB.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }
            // A down payment of zero counts as invalid.
            if (TextBoxDownPaymentValue.Text.ToDecimal() == 0)
            {
                errorMessageSB.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDownPayment"));
                isValid = false;
            }
            RequiredFieldValidationController.ValidateRequiredField(ComboBoxAccount.SelectedItem, OwnerType.Process, "DownPaymentAccount", ref errorMessageSB, ref isValid);
            RequiredFieldValidationController.ValidateRequiredField(ComboBoxTax.SelectedItem, OwnerType.Process, "DownPaymentTax", ref errorMessageSB, ref isValid);

            errorMessage = errorMessageSB.ToString();

            return isValid;
        }

        /// <summary>
        /// Always returns true and does no checking of its own, so callers need to call IsValid
        /// first. It creates a new DownPayment if none was loaded through AugmentForm.
        /// </summary>
        public bool Save()
        {
            if (DownPayment == null)
            {
                DownPayment = new DownPayment();
            }

            // Uses the process passed to Initialize.
            DownPayment.Process = _process;
            DownPayment.Name = TextBoxName.Text;
            DownPayment.Value = TextBoxDownPaymentValue.Text.ToDecimal();
            // An empty combo entry casts to null, which is passed on as no account. The tax line
            // below handles an empty entry the same way.
            DownPayment.SetAccount(ComboBoxAccount.SelectedItem as Account);
            DownPayment.SetTax(ComboBoxTax.SelectedItem as Tax);

            return true;
        }

        #endregion
    }
}
