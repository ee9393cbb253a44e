/*
 * Code-behind for the payment tab of a person editor, with one method that copies every pricing,
 * tax, shipping, payment, credit, discount, bank and partner input onto a Person. Leaving either
 * IBAN box triggers a lookup that fills that bank block and ticks its IBAN check box, and the
 * bank-data check boxes lock or unlock the matching text boxes. The alternative invoice recipient
 * and the two kickback partners are picked in modal person dialogs and held in backing fields.
 * Save reads those fields through their properties, so they must be set before Save is called.
 * IsReadOnly, _person, _owner and _dataCollection are shared across all of these handlers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using IxriNo.DataWarehouse;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for PersonHandlerPaymentUserControl.xaml
    /// </summary>
    public partial class PersonHandlerPaymentUserControl : UserControl
    {


        /// <summary>
        /// Reports whether the tab's inputs are acceptable and appends any problems to
        /// errorMessage. As written it always returns true, and errorMessage comes back with the
        /// same text it went in with.
        /// </summary>
        public bool FormIsValid(DataCollection dataCollection, ref string errorMessage)
        {
            var controlTranslator = ControlTranslator.Instance(dataCollection);
            var errorBuilder = new StringBuilder(errorMessage);

            var result = true;

            // Writing the builder back keeps the ref contract, so a caller can chain several tabs'
            // checks into one message.
            errorMessage = errorBuilder.ToString();
            return result;
        }

        /// <summary>
        /// Copies the current control values onto the given Person. Two rules repeat through the
        /// sections: a price group or reminder box is assigned even when empty, which clears the
        /// property, while a guarded box with no selection leaves the person's existing value in
        /// place.
        /// </summary>
        public void Save(ref Person person)
        {
            // Nullable.Value throws InvalidOperationException if the check box is in the
            // indeterminate (null) state, so this box must hold true or false.
            person.Block = CheckBoxBlockCustomer.IsChecked.Value;
            // This is a hard cast rather than "as", so a selection of any other type throws
            // InvalidCastException instead of storing null.
            person.Currency = (Currency)ComboBoxCurrency.SelectedItem;

            // Unguarded on purpose: with no selection, "as" yields null and the person's default
            // price group is removed.
            person.PriceGroup = ComboBoxPriceGroup.SelectedItem as PriceGroup;

            // Guarded: an empty tax box keeps the previous tax, so deselecting here cannot clear
            // it.
            if (ComboBoxTax.SelectedItem != null)
                person.Tax = ComboBoxTax.SelectedItem as Tax;

            if (ComboBoxShipping.SelectedItem != null)
                person.Shipping = ComboBoxShipping.SelectedItem as Shipping;

            if (ComboBoxShippingReturn.SelectedItem != null)
                person.ShippingReturn = ComboBoxShippingReturn.SelectedItem as Shipping;

            if (ComboBoxPayment.SelectedItem != null)
                person.Payment = ComboBoxPayment.SelectedItem as Payment;

            if (ComboBoxValuta.SelectedItem != null)
                person.Valuta = ComboBoxValuta.SelectedItem as SpecialDateRelativeDayOfMonth;

            if (ComboBoxTerms.SelectedItem != null)
                person.Terms = ComboBoxTerms.SelectedItem as Terms;


            // The installation section follows the same rules: the price group is always written,
            // and the other six boxes are written only when something is selected.
            person.InstallationPriceGroup = ComboBoxInstallationPriceGroup.SelectedItem as PriceGroup;

            if (ComboBoxInstallationTax.SelectedItem != null)
                person.InstallationTax = ComboBoxInstallationTax.SelectedItem as Tax;

            if (ComboBoxInstallationShipping.SelectedItem != null)
                person.InstallationShipping = ComboBoxInstallationShipping.SelectedItem as Shipping;

            if (ComboBoxInstallationShippingReturn.SelectedItem != null)
                person.InstallationShippingReturn = ComboBoxInstallationShippingReturn.SelectedItem as Shipping;

            if (ComboBoxInstallationPayment.SelectedItem != null)
                person.InstallationPayment = ComboBoxInstallationPayment.SelectedItem as Payment;

            if (ComboBoxInstallationValuta.SelectedItem != null)
                person.InstallationValuta = ComboBoxInstallationValuta.SelectedItem as SpecialDateRelativeDayOfMonth;

            if (ComboBoxInstallationTerms.SelectedItem != null)
                person.InstallationTerms = ComboBoxInstallationTerms.SelectedItem as Terms;


            // The manufacturing section follows the same pattern as installation.
            person.ManufacturingPriceGroup = ComboBoxManufacturingPriceGroup.SelectedItem as PriceGroup;

            if (ComboBoxManufacturingTax.SelectedItem != null)
                person.ManufacturingTax = ComboBoxManufacturingTax.SelectedItem as Tax;

            if (ComboBoxManufacturingShipping.SelectedItem != null)
                person.ManufacturingShipping = ComboBoxManufacturingShipping.SelectedItem as Shipping;

            if (ComboBoxManufacturingShippingReturn.SelectedItem != null)
                person.ManufacturingShippingReturn = ComboBoxManufacturingShippingReturn.SelectedItem as Shipping;

            if (ComboBoxManufacturingPayment.SelectedItem != null)
                person.ManufacturingPayment = ComboBoxManufacturingPayment.SelectedItem as Payment;

            if (ComboBoxManufacturingValuta.SelectedItem != null)
                person.ManufacturingValuta = ComboBoxManufacturingValuta.SelectedItem as SpecialDateRelativeDayOfMonth;

            if (ComboBoxManufacturingTerms.SelectedItem != null)
                person.ManufacturingTerms = ComboBoxManufacturingTerms.SelectedItem as Terms;


            // The selling section has no return-shipping box, so SellingShippingReturn is never
            // touched by Save.
            person.SellingPriceGroup = ComboBoxSellingPriceGroup.SelectedItem as PriceGroup;

            if (ComboBoxSellingTax.SelectedItem != null)
                person.SellingTax = ComboBoxSellingTax.SelectedItem as Tax;

            if (ComboBoxSellingShipping.SelectedItem != null)
                person.SellingShipping = ComboBoxSellingShipping.SelectedItem as Shipping;

            if (ComboBoxSellingPayment.SelectedItem != null)
                person.SellingPayment = ComboBoxSellingPayment.SelectedItem as Payment;

            if (ComboBoxSellingValuta.SelectedItem != null)
                person.SellingValuta = ComboBoxSellingValuta.SelectedItem as SpecialDateRelativeDayOfMonth;

            if (ComboBoxSellingTerms.SelectedItem != null)
                person.SellingTerms = ComboBoxSellingTerms.SelectedItem as Terms;


            // The charter section has the full set of seven boxes, with the same guard rules.
            person.CharterPriceGroup = ComboBoxCharterPriceGroup.SelectedItem as PriceGroup;

            if (ComboBoxCharterTax.SelectedItem != null)
                person.CharterTax = ComboBoxCharterTax.SelectedItem as Tax;

            if (ComboBoxCharterShipping.SelectedItem != null)
                person.CharterShipping = ComboBoxCharterShipping.SelectedItem as Shipping;

            if (ComboBoxCharterShippingReturn.SelectedItem != null)
                person.CharterShippingReturn = ComboBoxCharterShippingReturn.SelectedItem as Shipping;

            if (ComboBoxCharterPayment.SelectedItem != null)
                person.CharterPayment = ComboBoxCharterPayment.SelectedItem as Payment;

            if (ComboBoxCharterValuta.SelectedItem != null)
                person.CharterValuta = ComboBoxCharterValuta.SelectedItem as SpecialDateRelativeDayOfMonth;

            if (ComboBoxCharterTerms.SelectedItem != null)
                person.CharterTerms = ComboBoxCharterTerms.SelectedItem as Terms;


            // The purchase section, like selling, has no return-shipping box.
            person.PurchasePriceGroup = ComboBoxPurchasePriceGroup.SelectedItem as PriceGroup;

            if (ComboBoxPurchaseTax.SelectedItem != null)
                person.PurchaseTax = ComboBoxPurchaseTax.SelectedItem as Tax;

            if (ComboBoxPurchaseShipping.SelectedItem != null)
                person.PurchaseShipping = ComboBoxPurchaseShipping.SelectedItem as Shipping;

            if (ComboBoxPurchasePayment.SelectedItem != null)
                person.PurchasePayment = ComboBoxPurchasePayment.SelectedItem as Payment;

            if (ComboBoxPurchaseValuta.SelectedItem != null)
                person.PurchaseValuta = ComboBoxPurchaseValuta.SelectedItem as SpecialDateRelativeDayOfMonth;

            if (ComboBoxPurchaseTerms.SelectedItem != null)
                person.PurchaseTerms = ComboBoxPurchaseTerms.SelectedItem as Terms;


            // The service section again has the full set of seven boxes.
            person.ServicePriceGroup = ComboBoxServicePriceGroup.SelectedItem as PriceGroup;

            if (ComboBoxServiceTax.SelectedItem != null)
                person.ServiceTax = ComboBoxServiceTax.SelectedItem as Tax;

            if (ComboBoxServiceShipping.SelectedItem != null)
                person.ServiceShipping = ComboBoxServiceShipping.SelectedItem as Shipping;

            if (ComboBoxServiceShippingReturn.SelectedItem != null)
                person.ServiceShippingReturn = ComboBoxServiceShippingReturn.SelectedItem as Shipping;

            if (ComboBoxServicePayment.SelectedItem != null)
                person.ServicePayment = ComboBoxServicePayment.SelectedItem as Payment;

            if (ComboBoxServiceValuta.SelectedItem != null)
                person.ServiceValuta = ComboBoxServiceValuta.SelectedItem as SpecialDateRelativeDayOfMonth;

            if (ComboBoxServiceTerms.SelectedItem != null)
                person.ServiceTerms = ComboBoxServiceTerms.SelectedItem as Terms;


            // The reminder boxes are not guarded, so an empty box stores null and clears the
            // person's reminder setting.
            person.ReminderShipping = ComboBoxReminderShipping.SelectedItem as Shipping;
            person.ReminderShippingReturn = ComboBoxReminderShippingReturn.SelectedItem as Shipping;
            person.ReminderPayment = ComboBoxReminderPayment.SelectedItem as Payment;
            person.ReminderValuta = ComboBoxReminderValuta.SelectedItem as SpecialDateRelativeDayOfMonth;
            person.ReminderTerms = ComboBoxReminderTerms.SelectedItem as Terms;

            // A hard cast is used, but only after the null check, so an empty box keeps the
            // existing insurance.
            if (ComboBoxInsuredForTransportation.SelectedItem != null)
                person.Insurance = (Insurance)ComboBoxInsuredForTransportation.SelectedItem;

            // A selection only counts if its Name has text. For example, a placeholder RentalScale
            // with an empty Name in the list is stored as null, exactly like having no selection
            // at all.
            if (ComboBoxDefaultRentalScale.SelectedItem != null && (!string.IsNullOrEmpty(((RentalScale)ComboBoxDefaultRentalScale.SelectedItem).Name)))
            { person.RentalScale = (RentalScale)ComboBoxDefaultRentalScale.SelectedItem; }
            else { person.RentalScale = null; }

            // Parsing uses the current culture. Text such as "abc" or an empty box fails, and the
            // previous CreditLimit is kept instead of being reset to zero.
            if (decimal.TryParse(TextBoxCreditLimit.Text, out decimal creditLimit))
            {
                person.CreditLimit = creditLimit;
            }

            // The proposal goes through the ToDecimal extension rather than TryParse, so how bad
            // text is handled depends on that extension.
            person.CreditLimitProposal = TextBoxCreditLimitProposal.Text.ToDecimal();

            // These three values come from the properties that the dialogs and setters below
            // maintain, not straight from text boxes. A null clears the link on the person.
            person.AlternativeInvoiceRecipient = AlternativeInvoiceRecipient;

            person.KickbackPartner = SelectedKickbackPartner;

            person.Kickback2Partner = SelectedKickback2Partner;

            // The up-down values are copied without any range check here, so any limits are
            // whatever the controls themselves enforce.
            person.DiscountRentalMaterial = NumericUpDownDiscountMaterialRental.Value;

            person.DiscountSaleMaterial = NumericUpDownDiscountMaterialSelling.Value;

            person.DiscountConsumables = NumericUpDownDiscountConsumablesRental.Value;

            person.DiscountStaff = NumericUpDownDiscountStaffRental.Value;

            person.DiscountTransport = NumericUpDownDiscountTransportRental.Value;

            person.DiscountService = NumericUpDownDiscountService.Value;

            person.TargetMargin = NumericUpDownTargetMargin.Value;

            person.Delcredere = NumericUpDownDelcredere.Value;

            person.CentralRegulationDiscount = NumericUpDownCentralRegulationDiscount.Value;

            // Guarded, so clearing the accounting box does not remove an existing account.
            if (ComboBoxAccounting.SelectedItem != null)
                person.Accounting = (Account)ComboBoxAccounting.SelectedItem;

            // The bank text fields are copied verbatim, including empty strings. These are the
            // values that the IBAN lookup may have filled in earlier.
            person.BankCode = TextBoxBankBLZ.Text;
            person.BankAccountNumber = TextBoxBankAccountNumber.Text;
            person.BankName = TextBoxBankName.Text;
            person.BankIBAN = TextBoxBankIBAN.Text;
            person.BankBIC = TextBoxBankBIC.Text;
            person.BankAccountHolder = TextBoxBankOwner.Text;
            person.BankStreet = TextBoxBankStreet.Text;
            person.BankZipcode = TextBoxBankZipcode.Text;
            person.BankCity = TextBoxBankCity.Text;
            person.BankPayPal = TextBoxPayPal.Text;
            person.BankSEPAMandateNumber = TextBoxBankSEPAMandateNumber.Text;
            // SelectedDate is nullable, so an empty picker stores null.
            person.BankSEPAMandateDate = DatePickerBankSEPAMandateDate.SelectedDate;
            // GetValueOrDefault maps an indeterminate (null) box to false, unlike the Value call
            // used for the block flag.
            person.BankIbanValid = CheckBoxIbanValid.IsChecked.GetValueOrDefault();
            person.BankDataValid = CheckBoxBankDataValid.IsChecked.GetValueOrDefault();

            // The second bank account mirrors the first block field for field, using the controls
            // with the 2 suffix.
            person.BankCode2 = TextBoxBankBLZ2.Text;
            person.BankAccountNumber2 = TextBoxBankAccountNumber2.Text;
            person.BankName2 = TextBoxBankName2.Text;
            person.BankIBAN2 = TextBoxBankIBAN2.Text;
            person.BankBIC2 = TextBoxBankBIC2.Text;
            person.BankAccountHolder2 = TextBoxBankOwner2.Text;
            person.BankStreet2 = TextBoxBankStreet2.Text;
            person.BankZipcode2 = TextBoxBankZipcode2.Text;
            person.BankCity2 = TextBoxBankCity2.Text;
            person.BankPayPal2 = TextBoxPayPal2.Text;
            person.BankSEPAMandateNumber2 = TextBoxBankSEPAMandateNumber2.Text;
            person.BankSEPAMandateDate2 = DatePickerBankSEPAMandateDate2.SelectedDate;
            person.BankIban2Valid = CheckBoxIban2Valid.IsChecked.GetValueOrDefault();
            person.BankData2Valid = CheckBoxBankData2Valid.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// Runs when the first IBAN box loses focus. It looks up the entered IBAN and, when the
        /// lookup succeeds, overwrites the BIC, bank code, city, IBAN, bank name, zip code, account
        /// number and owner boxes of the first bank block.
        /// </summary>
        private void TextBoxBankIBAN_LostFocus(object sender, RoutedEventArgs e)
        {
            // The indicator is shown before the try block and stopped in finally, so it disappears
            // whether the lookup succeeds, fails or throws.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            try
            {
                // When the bank data has been confirmed, CheckBoxBankDataValid_CheckedChanged
                // makes this box read-only, and the lookup is skipped so confirmed values are not
                // overwritten.
                if (!TextBoxBankIBAN.IsReadOnly)
                {

                    var ibanController = new IbanController();

                    // The asynchronous lookup is waited on synchronously, so the focus change does
                    // not finish until the result is known.
                    var check = ibanController.GetIbanDetailsAsync(TextBoxBankIBAN.Text).GetAwaiter().GetResult();

                    // The IBAN check box always reflects the latest lookup. A failed lookup
                    // unticks it but leaves all the text fields as they were.
                    CheckBoxIbanValid.IsChecked = check;

                    if (check)
                    {
                        TextBoxBankBIC.Text = ibanController.Bic;
                        TextBoxBankBLZ.Text = ibanController.BankCode;
                        TextBoxBankCity.Text = ibanController.City;
                        // The IBAN box is rewritten with the controller's form of the IBAN before
                        // the account number is derived, so the next line works from that value.
                        TextBoxBankIBAN.Text = ibanController.Iban;
                        TextBoxBankName.Text = ibanController.BankName;
                        TextBoxBankZipcode.Text = ibanController.Zipcode;

                        // The account number is derived from the IBAN just written and the bank
                        // code returned by the lookup.
                        TextBoxBankAccountNumber.Text = ibanController.GetAccountNumberFromIban(TextBoxBankIBAN.Text, ibanController.BankCode);
                        // The owner is filled from the person being edited, not from the lookup
                        // result.
                        TextBoxBankOwner.Text = ibanController.GetAccountHolder(_person);
                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failing lookup leaves the form
                // editable and the focus change completes.
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Same flow as the first IBAN handler, but for the second bank block. It uses
        /// CheckBoxIban2Valid and the controls with the 2 suffix, and it is skipped when
        /// TextBoxBankIBAN2 is read-only.
        /// </summary>
        private void TextBoxBankIBAN2_LostFocus(object sender, RoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            try
            {
                if (!TextBoxBankIBAN2.IsReadOnly)
                {

                    var ibanController = new IbanController();

                    var check = ibanController.GetIbanDetailsAsync(TextBoxBankIBAN2.Text).GetAwaiter().GetResult();

                    CheckBoxIban2Valid.IsChecked = check;

                    if (check)
                    {
                        TextBoxBankBIC2.Text = ibanController.Bic;
                        TextBoxBankBLZ2.Text = ibanController.BankCode;
                        TextBoxBankCity2.Text = ibanController.City;
                        TextBoxBankIBAN2.Text = ibanController.Iban;
                        TextBoxBankName2.Text = ibanController.BankName;
                        TextBoxBankZipcode2.Text = ibanController.Zipcode;

                        TextBoxBankAccountNumber2.Text = ibanController.GetAccountNumberFromIban(TextBoxBankIBAN2.Text, ibanController.BankCode);
                        TextBoxBankOwner2.Text = ibanController.GetAccountHolder(_person);
                    }

                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Locks the first bank block's text boxes when its bank data is marked valid, and unlocks
        /// them when it is unmarked. Nothing changes while the whole control is read-only.
        /// </summary>
        private void CheckBoxBankDataValid_CheckedChanged(object sender, RoutedEventArgs e)
            
       {
            try
            {
                if (!IsReadOnly)
                {

                    // The explicit comparisons with true and false mean an indeterminate state
                    // leaves the boxes as they are.
                    if (CheckBoxBankDataValid.IsChecked == true )
                    {
                        // Nine boxes are locked. PayPal and the SEPA mandate fields stay editable.
                        // Locking the IBAN box also stops the lookup in TextBoxBankIBAN_LostFocus.
                        TextBoxBankAccountNumber.IsReadOnly = true;
                        TextBoxBankBIC.IsReadOnly = true;
                        TextBoxBankBLZ.IsReadOnly = true;
                        TextBoxBankCity.IsReadOnly = true;
                        TextBoxBankIBAN.IsReadOnly = true;
                        TextBoxBankName.IsReadOnly = true;
                        TextBoxBankOwner.IsReadOnly = true;
                        TextBoxBankStreet.IsReadOnly = true;
                        TextBoxBankZipcode.IsReadOnly = true;
                    }
                }
                if (!IsReadOnly)
                {
                    if (CheckBoxBankDataValid.IsChecked == false)
                    {
                        TextBoxBankAccountNumber.IsReadOnly = false;
                        TextBoxBankBIC.IsReadOnly = false;
                        TextBoxBankBLZ.IsReadOnly = false;
                        TextBoxBankCity.IsReadOnly = false;
                        TextBoxBankIBAN.IsReadOnly = false;
                        TextBoxBankName.IsReadOnly = false;
                        TextBoxBankOwner.IsReadOnly = false;
                        TextBoxBankStreet.IsReadOnly = false;
                        TextBoxBankZipcode.IsReadOnly = false;

                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// The same lock and unlock rule as above, applied to the second bank block.
        /// </summary>
        private void CheckBoxBankData2Valid_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsReadOnly)
                {
                    if (CheckBoxBankData2Valid.IsChecked == true)
                    {
                        TextBoxBankAccountNumber2.IsReadOnly = true;
                        TextBoxBankBIC2.IsReadOnly = true;
                        TextBoxBankBLZ2.IsReadOnly = true;
                        TextBoxBankCity2.IsReadOnly = true;
                        TextBoxBankIBAN2.IsReadOnly = true;
                        TextBoxBankName2.IsReadOnly = true;
                        TextBoxBankOwner2.IsReadOnly = true;
                        TextBoxBankStreet2.IsReadOnly = true;
                        TextBoxBankZipcode2.IsReadOnly = true;
                    }
                }
                if (!IsReadOnly)
                { 
                    if (CheckBoxBankData2Valid.IsChecked == false)
                    {
                        TextBoxBankAccountNumber2.IsReadOnly = false;
                        TextBoxBankBIC2.IsReadOnly = false;
                        TextBoxBankBLZ2.IsReadOnly = false;
                        TextBoxBankCity2.IsReadOnly = false;
                        TextBoxBankIBAN2.IsReadOnly = false;
                        TextBoxBankName2.IsReadOnly = false;
                        TextBoxBankOwner2.IsReadOnly = false;
                        TextBoxBankStreet2.IsReadOnly = false;
                        TextBoxBankZipcode2.IsReadOnly = false;

                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Selecting a recipient is offered only when the control is editable and a
        /// PersonChooseManager is available to open the chooser.
        /// </summary>
        private void CanSelectAlterantiveInvoiceRecipient(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && PersonChooseManager != null;
        }

        /// <summary>
        /// Removing a recipient is offered only when the control is editable and a recipient is
        /// set.
        /// </summary>
        private void CanRemoveAlterantiveInvoiceRecipient(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && AlternativeInvoiceRecipient != null;
        }

        /// <summary>
        /// The backing field is what Save writes to the person. The setter keeps the display box in
        /// step with it.
        /// </summary>
        public Person AlternativeInvoiceRecipient
        {
            get => _alternativeInvoiceRecipient;
            set
            {
                _alternativeInvoiceRecipient = value;
                // A null recipient gives null text, which the TextBox shows as empty.
                TextBoxAlternativeInvoiceRecipient.Text = _alternativeInvoiceRecipient?.ToString();
            }
        }

        /// <summary>
        /// The button and a double-click on the text box both call the same chooser, and each logs
        /// any exception instead of letting it escape.
        /// </summary>
        private void ButtonSelectAlternativeInvoiceRecipient_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ChooseAlternativeInvoiceRecipient();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The recipient is cleared only after the user confirms with OK in a translated dialog.
        /// Cancel leaves it unchanged.
        /// </summary>
        private void ButtonRemoveAlternativeInvoiceRecipient_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionRemoveAlternativeInvoiceRecipient"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionRemoveAlternativeInvoiceRecipientHeadline")) == MessageBoxResult.OK)
                {
                    AlternativeInvoiceRecipient = null;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A double-click on the recipient box opens the same chooser as the select button.
        /// </summary>
        private void TextBoxAlternativeInvoiceRecipient_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ChooseAlternativeInvoiceRecipient();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens a modal chooser and takes its CurrentPerson only if the dialog reports Saved.
        /// Closing the dialog any other way keeps the current recipient.
        /// </summary>
        private void ChooseAlternativeInvoiceRecipient()
        {
            // The chooser is limited to customers, in both the company and person variations.
            var handler = PersonChooseManager.CreateNewPersonChooseHandler(_dataCollection, PersonType.Customer, new List<PersonVariation> { PersonVariation.Company, PersonVariation.Person });
            handler.Owner = _owner;
            handler.ShowDialog();

            if (handler.Saved)
            {
                AlternativeInvoiceRecipient = handler.CurrentPerson;
            }
        }

        /// <summary>
        /// The two remove commands test the backing fields directly, so they are available only
        /// while a partner is stored and the control is editable.
        /// </summary>
        private void CanRemoveKickbackPartner(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && _selectedKickbackPartner != null;
        }

        private void CanRemoveKickback2Partner(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && _selectedKickback2Partner != null;
        }

        /// <summary>
        /// Read by Save. The value changes only through SetKickbackPartner.
        /// </summary>
        public Person SelectedKickbackPartner => _selectedKickbackPartner;

        /// <summary>
        /// Stores the first kickback partner and updates its display box. When a partner is set,
        /// the box shows the partner, is enabled and is read-only.
        /// </summary>
        public void SetKickbackPartner(Person kickbackPartner)
        {
            if (kickbackPartner != null)
            {
                _selectedKickbackPartner = kickbackPartner;
                TextBoxPartnerKickback.Text = kickbackPartner.ToString();
                TextBoxPartnerKickback.IsEnabled = true;
                TextBoxPartnerKickback.IsReadOnly = true;
            }
            else
            {
                // With null, the box shows the translated "GridSelectKickbackPartner" prompt and
                // is disabled, so the prompt is never mistaken for a partner.
                _selectedKickbackPartner = null;
                TextBoxPartnerKickback.Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation(
                        "GridSelectKickbackPartner");
                TextBoxPartnerKickback.IsEnabled = false;
                TextBoxPartnerKickback.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Read by Save. The value changes only through SetKickback2Partner.
        /// </summary>
        public Person SelectedKickback2Partner => _selectedKickback2Partner;

        /// <summary>
        /// Does the same as SetKickbackPartner, but for the second partner and
        /// TextBoxPartnerKickback2. Both use the same translated prompt.
        /// </summary>
        public void SetKickback2Partner(Person kickback2Partner)
        {
            if (kickback2Partner != null)
            {
                _selectedKickback2Partner = kickback2Partner;
                TextBoxPartnerKickback2.Text = kickback2Partner.ToString();
                TextBoxPartnerKickback2.IsEnabled = true;
                TextBoxPartnerKickback2.IsReadOnly = true;
            }
            else
            {
                _selectedKickback2Partner = null;
                TextBoxPartnerKickback2.Text =
                    _dataCollection.Configuration.TranslationCollection.GetTranslation(
                        "GridSelectKickbackPartner");
                TextBoxPartnerKickback2.IsEnabled = false;
                TextBoxPartnerKickback2.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Picks the first kickback partner in a modal chooser and can then pass the change on to
        /// existing processes.
        /// </summary>
        private void CommandSelectKickbackPartner_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PersonChooseManager != null)
                {
                    var handler = PersonChooseManager.CreateNewPersonChooseHandler(_dataCollection, null);
                    handler.Owner = _owner;
                    // Only this first-partner chooser sets IncludePersonUser, so users can be
                    // chosen here but are not offered by the second-partner chooser.
                    handler.IncludePersonUser = true;
                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        // The new partner is applied to the form before the transfer question, so
                        // it is kept whether the user answers Yes or No.
                        SetKickbackPartner(handler.CurrentPerson);

                        var header = _dataCollection.GetTranslation("ButtonApply");
                        var text = _dataCollection.GetTranslation("TransferExistingProcesses");

                        // The default result of None means neither button is preselected.
                        if(PopupControls.YesNoDialogue(_owner,_dataCollection.Configuration,text,header, MessageBoxResult.None) == MessageBoxResult.Yes)
                        {
                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                            // The true flag is what separates this first-partner transfer from the
                            // second-partner call, which passes false.
                            ProcessKickbackController.TransferKickbackPartnerToProcesses(_dataCollection, _person, handler.CurrentPerson, true);
                            SplashScreenFactory.StopSplashScreen(true, _owner);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Removes the first kickback partner after an OK confirmation. It then offers to clear the
        /// partner on existing processes as well.
        /// </summary>
        private void CommandRemoveKickbackPartner_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The null check short-circuits, so no confirmation dialog appears when no partner
                // is set.
                if (_selectedKickbackPartner != null && PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation(
                            "DialogMessageRemoveKickbackPartner"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation(
                            "DialogHeadlineRemoveKickbackPartner")) == MessageBoxResult.OK)
                {
                    SetKickbackPartner(null);

                    var header = _dataCollection.GetTranslation("ButtonApply");
                    var text = _dataCollection.GetTranslation("TransferExistingProcesses");

                    if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, text, header, MessageBoxResult.None) == MessageBoxResult.Yes)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                        // Passing null as the partner is how existing processes are told to lose
                        // their first kickback partner.
                        ProcessKickbackController.TransferKickbackPartnerToProcesses(_dataCollection, _person, null, true);
                        SplashScreenFactory.StopSplashScreen(true, _owner);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Picks the second kickback partner the same way as the first partner, without
        /// IncludePersonUser.
        /// </summary>
        private void CommandSelectKickback2Partner_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PersonChooseManager != null)
                {
                    var handler = PersonChooseManager.CreateNewPersonChooseHandler(_dataCollection, null);
                    handler.Owner = _owner;
                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        SetKickback2Partner(handler.CurrentPerson);

                        var header = _dataCollection.GetTranslation("ButtonApply");
                        var text = _dataCollection.GetTranslation("TransferExistingProcesses");

                        if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, text, header, MessageBoxResult.None) == MessageBoxResult.Yes)
                        {
                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                            // The false flag sends the chosen person to the processes' second
                            // kickback slot rather than the first.
                            ProcessKickbackController.TransferKickbackPartnerToProcesses(_dataCollection, _person, handler.CurrentPerson,false);
                            SplashScreenFactory.StopSplashScreen(true, _owner);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
