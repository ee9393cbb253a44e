/*
 * Part of a WPF user control for a person's payment and bank settings. It fills the accounting
 * combo box, switches every editable control between editable and read-only, and applies
 * translated labels, tooltips, headings and tab headers. It also opens the tax and shipping
 * creation dialogs and selects the new entry in the matching combo box. The `_dataCollection` and
 * `_owner` fields are read here but never assigned in this part. `_dataCollection` supplies the
 * accounts, the data for the dialogs and the kickback placeholder text; `_owner` becomes the owner
 * window of each dialog.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Functions;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for PersonHandlerPaymentUserControl.xaml
    /// </summary>
    public partial class PersonHandlerPaymentUserControl : UserControl
    {

        #region Supporting Functions

        /// <summary>
        /// Copies the accounts from `_dataCollection` into a new list and binds that list to the
        /// accounting combo box. The combo box therefore holds a snapshot: accounts added to
        /// `_dataCollection.Accounts` later do not appear until this method runs again. An empty
        /// `Accounts` collection yields an empty list, so the combo box shows no entries.
        /// </summary>
        private void RenderAccountingCollection()
        {
            List<Account> accountCollection = new List<Account>();
            accountCollection.AddRange(_dataCollection.Accounts);

            // Clearing `ItemsSource` before assigning the new list drops the combo box's old item
            // view. `Items.Refresh` then regenerates the displayed items, so each call starts from
            // a fresh binding.
            this.ComboBoxAccounting.ItemsSource = null;
            this.ComboBoxAccounting.ItemsSource = accountCollection;
            this.ComboBoxAccounting.Items.Refresh();
        }

        #endregion

        #region Control Functions

        /// <summary>
        /// Marks whether the form is in readonly mode or not, default false.
        /// </summary>
        public bool IsReadOnly { get; private set; } = false;

        /// <summary>
        /// Stores the flag in `IsReadOnly` and pushes it to every editable control on the form.
        /// Text boxes and numeric up-downs get `IsReadOnly = isReadOnly`; combo boxes, date
        /// pickers, check boxes, image buttons and buttons have no read-only mode in this code and
        /// get `IsEnabled = !isReadOnly` instead. For example, `EnableReadOnlyForm(true)` leaves
        /// the bank text boxes showing their text but uneditable, and greys out every combo box. A
        /// control added to the form stays editable in read-only mode unless a line for it is added
        /// here.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            // The flag is stored before any control is touched, so code reading `IsReadOnly` sees
            // the new state even while the controls below are still being switched.
            IsReadOnly = isReadOnly;


            // The accounting combo box and its new-account image are switched together, so no
            // account can be chosen or created while read-only.
            ComboBoxAccounting.IsEnabled = !isReadOnly;
            ImageNewAccount.IsEnabled = !isReadOnly;
            // Bank fields come in pairs: the unsuffixed control belongs to the first bank tab and
            // the control ending in "2" to the second. Both tabs are locked together.
            TextBoxBankAccountNumber.IsReadOnly = isReadOnly;
            TextBoxBankAccountNumber2.IsReadOnly = isReadOnly;
            TextBoxBankBIC.IsReadOnly = isReadOnly;
            TextBoxBankBIC2.IsReadOnly = isReadOnly;
            TextBoxBankBLZ.IsReadOnly = isReadOnly;
            TextBoxBankBLZ2.IsReadOnly = isReadOnly;
            TextBoxBankCity.IsReadOnly = isReadOnly;
            TextBoxBankCity2.IsReadOnly = isReadOnly;
            TextBoxBankIBAN.IsReadOnly = isReadOnly;
            TextBoxBankIBAN2.IsReadOnly = isReadOnly;
            TextBoxBankName.IsReadOnly = isReadOnly;
            TextBoxBankName2.IsReadOnly = isReadOnly;
            TextBoxBankOwner.IsReadOnly = isReadOnly;
            TextBoxBankOwner2.IsReadOnly = isReadOnly;
            TextBoxBankStreet.IsReadOnly = isReadOnly;
            TextBoxBankStreet2.IsReadOnly = isReadOnly;
            TextBoxBankZipcode.IsReadOnly = isReadOnly;
            TextBoxBankZipcode2.IsReadOnly = isReadOnly;
            // The credit limit box is the only unpaired text box among the bank and limit fields.
            // `TextBoxPayPal` and `TextBoxPayPal2` below follow the bank pairing.
            TextBoxCreditLimit.IsReadOnly = isReadOnly;
            TextBoxPayPal.IsReadOnly = isReadOnly;
            TextBoxPayPal2.IsReadOnly = isReadOnly;
            TextBoxBankSEPAMandateNumber.IsReadOnly = isReadOnly;
            TextBoxBankSEPAMandateNumber2.IsReadOnly = isReadOnly;
            // Date pickers and validity check boxes are disabled rather than set read-only, so the
            // mandate dates and the valid flags cannot be changed by clicking either.
            DatePickerBankSEPAMandateDate.IsEnabled = !isReadOnly;
            DatePickerBankSEPAMandateDate2.IsEnabled = !isReadOnly;
            CheckBoxBankDataValid.IsEnabled = !isReadOnly;
            CheckBoxBankData2Valid.IsEnabled = !isReadOnly;
            // The combo boxes are switched per business area in this order: general, Installation,
            // Manufacturing, Selling, Charter, Purchase, Service, Reminder. Selling and Purchase
            // have no shipping-return combo box. Reminder has neither price group nor tax. These
            // gaps match the sets of controls translated in `Translate`.
            ComboBoxCurrency.IsEnabled = !isReadOnly;
            ComboBoxPayment.IsEnabled = !isReadOnly;
            ComboBoxValuta.IsEnabled = !isReadOnly;
            ComboBoxPriceGroup.IsEnabled = !isReadOnly;
            ComboBoxShipping.IsEnabled = !isReadOnly;
            ComboBoxShippingReturn.IsEnabled = !isReadOnly;
            ComboBoxTax.IsEnabled = !isReadOnly;
            ComboBoxTerms.IsEnabled = !isReadOnly;
            ComboBoxInstallationPayment.IsEnabled = !isReadOnly;
            ComboBoxInstallationValuta.IsEnabled = !isReadOnly;
            ComboBoxInstallationPriceGroup.IsEnabled = !isReadOnly;
            ComboBoxInstallationShipping.IsEnabled = !isReadOnly;
            ComboBoxInstallationShippingReturn.IsEnabled = !isReadOnly;
            ComboBoxInstallationTax.IsEnabled = !isReadOnly;
            ComboBoxInstallationTerms.IsEnabled = !isReadOnly;
            ComboBoxManufacturingPayment.IsEnabled = !isReadOnly;
            ComboBoxManufacturingValuta.IsEnabled = !isReadOnly;
            ComboBoxManufacturingPriceGroup.IsEnabled = !isReadOnly;
            ComboBoxManufacturingShipping.IsEnabled = !isReadOnly;
            ComboBoxManufacturingShippingReturn.IsEnabled = !isReadOnly;
            ComboBoxManufacturingTax.IsEnabled = !isReadOnly;
            ComboBoxManufacturingTerms.IsEnabled = !isReadOnly;
            ComboBoxSellingPayment.IsEnabled = !isReadOnly;
            ComboBoxSellingValuta.IsEnabled = !isReadOnly;
            ComboBoxSellingPriceGroup.IsEnabled = !isReadOnly;
            ComboBoxSellingShipping.IsEnabled = !isReadOnly;
            ComboBoxSellingTax.IsEnabled = !isReadOnly;
            ComboBoxSellingTerms.IsEnabled = !isReadOnly;
            ComboBoxCharterPayment.IsEnabled = !isReadOnly;
            ComboBoxCharterValuta.IsEnabled = !isReadOnly;
            ComboBoxCharterPriceGroup.IsEnabled = !isReadOnly;
            ComboBoxCharterShipping.IsEnabled = !isReadOnly;
            ComboBoxCharterShippingReturn.IsEnabled = !isReadOnly;
            ComboBoxCharterTax.IsEnabled = !isReadOnly;
            ComboBoxCharterTerms.IsEnabled = !isReadOnly;
            ComboBoxPurchasePayment.IsEnabled = !isReadOnly;
            ComboBoxPurchaseValuta.IsEnabled = !isReadOnly;
            ComboBoxPurchasePriceGroup.IsEnabled = !isReadOnly;
            ComboBoxPurchaseShipping.IsEnabled = !isReadOnly;
            ComboBoxPurchaseTax.IsEnabled = !isReadOnly;
            ComboBoxPurchaseTerms.IsEnabled = !isReadOnly;
            ComboBoxServicePayment.IsEnabled = !isReadOnly;
            ComboBoxServiceValuta.IsEnabled = !isReadOnly;
            ComboBoxServicePriceGroup.IsEnabled = !isReadOnly;
            ComboBoxServiceShipping.IsEnabled = !isReadOnly;
            ComboBoxServiceShippingReturn.IsEnabled = !isReadOnly;
            ComboBoxServiceTax.IsEnabled = !isReadOnly;
            ComboBoxServiceTerms.IsEnabled = !isReadOnly;
            ComboBoxReminderPayment.IsEnabled = !isReadOnly;
            ComboBoxReminderValuta.IsEnabled = !isReadOnly;
            ComboBoxReminderShipping.IsEnabled = !isReadOnly;
            ComboBoxReminderShippingReturn.IsEnabled = !isReadOnly;
            ComboBoxReminderTerms.IsEnabled = !isReadOnly;
            ComboBoxDefaultRentalScale.IsEnabled = !isReadOnly;
            ComboBoxInsuredForTransportation.IsEnabled = !isReadOnly;
            // The block-customer check box sits among the combo boxes but is disabled like them,
            // so blocking cannot be toggled in read-only mode.
            CheckBoxBlockCustomer.IsEnabled = !isReadOnly;
            // The `ImageNew*` images are disabled per area in the same order as the combo boxes.
            // The tax and shipping images are the ones whose `Button` the two handlers below
            // compare against when choosing which combo box to update.
            ImageNewPayment.IsEnabled = !isReadOnly;
            ImageNewShipping.IsEnabled = !isReadOnly;
            ImageNewShippingReturn.IsEnabled = !isReadOnly;
            ImageNewTax.IsEnabled = !isReadOnly;
            ImageNewTerms.IsEnabled = !isReadOnly;
            ImageNewInstallationPayment.IsEnabled = !isReadOnly;
            ImageNewInstallationShipping.IsEnabled = !isReadOnly;
            ImageNewInstallationShippingReturn.IsEnabled = !isReadOnly;
            ImageNewInstallationTax.IsEnabled = !isReadOnly;
            ImageNewInstallationTerms.IsEnabled = !isReadOnly;
            ImageNewManufacturingPayment.IsEnabled = !isReadOnly;
            ImageNewManufacturingShipping.IsEnabled = !isReadOnly;
            ImageNewManufacturingShippingReturn.IsEnabled = !isReadOnly;
            ImageNewManufacturingTax.IsEnabled = !isReadOnly;
            ImageNewManufacturingTerms.IsEnabled = !isReadOnly;
            ImageNewSellingPayment.IsEnabled = !isReadOnly;
            ImageNewSellingShipping.IsEnabled = !isReadOnly;
            ImageNewSellingTax.IsEnabled = !isReadOnly;
            ImageNewSellingTerms.IsEnabled = !isReadOnly;
            ImageNewCharterPayment.IsEnabled = !isReadOnly;
            ImageNewCharterShipping.IsEnabled = !isReadOnly;
            ImageNewCharterShippingReturn.IsEnabled = !isReadOnly;
            ImageNewCharterTax.IsEnabled = !isReadOnly;
            ImageNewCharterTerms.IsEnabled = !isReadOnly;
            ImageNewPurchasePayment.IsEnabled = !isReadOnly;
            ImageNewPurchaseShipping.IsEnabled = !isReadOnly;
            ImageNewPurchaseTax.IsEnabled = !isReadOnly;
            ImageNewPurchaseTerms.IsEnabled = !isReadOnly;
            ImageNewServicePayment.IsEnabled = !isReadOnly;
            ImageNewServiceShipping.IsEnabled = !isReadOnly;
            ImageNewServiceShippingReturn.IsEnabled = !isReadOnly;
            ImageNewServiceTax.IsEnabled = !isReadOnly;
            ImageNewServiceTerms.IsEnabled = !isReadOnly;
            ImageNewReminderPayment.IsEnabled = !isReadOnly;
            ImageNewReminderShipping.IsEnabled = !isReadOnly;
            ImageNewReminderShippingReturn.IsEnabled = !isReadOnly;
            ImageNewReminderTerms.IsEnabled = !isReadOnly;
            // The discount, target-margin, delcredere and central-regulation values use numeric
            // up-downs, which are set through their `IsReadOnly` property like the text boxes.
            NumericUpDownDiscountConsumablesRental.IsReadOnly = isReadOnly;
            NumericUpDownDiscountMaterialRental.IsReadOnly = isReadOnly;
            NumericUpDownDiscountMaterialSelling.IsReadOnly = isReadOnly;
            NumericUpDownDiscountStaffRental.IsReadOnly = isReadOnly;
            NumericUpDownDiscountTransportRental.IsReadOnly = isReadOnly;
            NumericUpDownDiscountService.IsReadOnly = isReadOnly;
            NumericUpDownTargetMargin.IsReadOnly = isReadOnly;
            NumericUpDownDelcredere.IsReadOnly = isReadOnly;
            NumericUpDownCentralRegulationDiscount.IsReadOnly = isReadOnly;
            // The alternative invoice recipient text box is disabled rather than made read-only,
            // unlike the bank text boxes, so it appears greyed out in read-only mode.
            TextBoxAlternativeInvoiceRecipient.IsEnabled = !isReadOnly;
            // The select and remove buttons for the alternative invoice recipient and both
            // kickback partners are disabled, so none of these links can be set or cleared while
            // read-only.
            ButtonSelectAlternativeInvoiceRecipient.IsEnabled = !isReadOnly;
            ButtonRemoveAlternativeInvoiceRecipient.IsEnabled = !isReadOnly;
            ButtonRemoveKickbackPartner.IsEnabled = !isReadOnly;
            ButtonRemoveKickback2Partner.IsEnabled = !isReadOnly;
            ButtonSelectKickbackPartner.IsEnabled = !isReadOnly;
            ButtonSelectKickback2Partner.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Takes the translator for the given data collection and applies translated text to the
        /// whole form. Most strings go through `TranslateLabel`, `TranslateToolTipOfButton`,
        /// `TranslateToolTip` and `TranslateTextBlock` with a translation code. The same code is
        /// reused across business areas: "FormTax" labels the tax field in each of the seven areas
        /// that have one. Tooltips and tab headers that need a plain string come from
        /// `TranslateCode` and are assigned directly.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);

            // The valuta tooltip is translated once and then assigned to the label and the combo
            // box of each of the eight areas, giving 16 assignments from a single lookup.
            string toolTipValuta = translator.TranslateCode("ToolTipValutaPerson");

            ImageInfoNoticeBalance.ToolTip = translator.TranslateCode("ToolTipInfoBalance");
            translator.TranslateLabel(LabelBlockCustomer, "FormBlock");
            translator.TranslateLabel(LabelCurrency, "FormCurrency");
            translator.TranslateLabel(LabelCreditLimit, "FormCreditLimit");
            translator.TranslateLabel(LabelCreditLimitProposal, "FormCreditLimitProposal");
            translator.TranslateLabel(LabelBalance, "FormBalance");
            translator.TranslateLabel(LabelLastBalanceUpdate, "FormLastBalanceUpdate");
            translator.TranslateLabel(LabelAlternativeInvoiceRecipient, "FormInvoiceRecipient");
            ButtonSelectAlternativeInvoiceRecipient.ToolTip = translator.TranslateCode("ToolTipButtonSelectAlternativeInvoiceRecipient");
            ButtonRemoveAlternativeInvoiceRecipient.ToolTip = translator.TranslateCode("ToolTipButtonRemoveAlternativeInvoiceRecipient");
            translator.TranslateLabel(LabelPriceGroup, "FormPriceGroup");
            translator.TranslateLabel(LabelTax, "FormTax");
            translator.TranslateToolTipOfButton(ImageNewTax, "ToolTipButtonNewTax");
            translator.TranslateLabel(LabelShipping, "FormShipping");
            translator.TranslateToolTipOfButton(ImageNewShipping, "ToolTipButtonNewShipping");
            translator.TranslateLabel(LabelShippingReturn, "FormShippingReturn");
            // The shipping-return image reuses the "ToolTipButtonNewShipping" code, so it shows
            // the same tooltip as the shipping image. The same holds in every area that has a
            // shipping return.
            translator.TranslateToolTipOfButton(ImageNewShippingReturn, "ToolTipButtonNewShipping");
            translator.TranslateLabel(LabelPayment, "FormPayment");
            translator.TranslateToolTipOfButton(ImageNewPayment, "ToolTipButtonNewPayment");
            translator.TranslateLabel(LabelTerms, "FormTerms");
            translator.TranslateToolTipOfButton(ImageNewTerms, "ToolTipButtonNewTerms");
            translator.TranslateLabel(LabelValuta, "FormValuta");
            LabelValuta.ToolTip = toolTipValuta;
            ComboBoxValuta.ToolTip = toolTipValuta;


            // The Installation block repeats the general block field for field with the same
            // translation codes. Only the target controls differ.
            translator.TranslateLabel(LabelInstallationPriceGroup, "FormPriceGroup");
            translator.TranslateLabel(LabelInstallationTax, "FormTax");
            translator.TranslateToolTipOfButton(ImageNewInstallationTax, "ToolTipButtonNewTax");
            translator.TranslateLabel(LabelInstallationShipping, "FormShipping");
            translator.TranslateToolTipOfButton(ImageNewInstallationShipping, "ToolTipButtonNewShipping");
            translator.TranslateLabel(LabelInstallationShippingReturn, "FormShippingReturn");
            translator.TranslateToolTipOfButton(ImageNewInstallationShippingReturn, "ToolTipButtonNewShipping");
            translator.TranslateLabel(LabelInstallationPayment, "FormPayment");
            translator.TranslateToolTipOfButton(ImageNewInstallationPayment, "ToolTipButtonNewPayment");
            translator.TranslateLabel(LabelInstallationTerms, "FormTerms");
            translator.TranslateToolTipOfButton(ImageNewInstallationTerms, "ToolTipButtonNewTerms");
            translator.TranslateLabel(LabelInstallationValuta, "FormValuta");
            LabelInstallationValuta.ToolTip = toolTipValuta;
            ComboBoxInstallationValuta.ToolTip = toolTipValuta;


            translator.TranslateLabel(LabelManufacturingPriceGroup, "FormPriceGroup");
            translator.TranslateLabel(LabelManufacturingTax, "FormTax");
            translator.TranslateToolTipOfButton(ImageNewManufacturingTax, "ToolTipButtonNewTax");
            translator.TranslateLabel(LabelManufacturingShipping, "FormShipping");
            translator.TranslateToolTipOfButton(ImageNewManufacturingShipping, "ToolTipButtonNewShipping");
            translator.TranslateLabel(LabelManufacturingShippingReturn, "FormShippingReturn");
            translator.TranslateToolTipOfButton(ImageNewManufacturingShippingReturn, "ToolTipButtonNewShipping");
            translator.TranslateLabel(LabelManufacturingPayment, "FormPayment");
            translator.TranslateToolTipOfButton(ImageNewManufacturingPayment, "ToolTipButtonNewPayment");
            translator.TranslateLabel(LabelManufacturingTerms, "FormTerms");
            translator.TranslateToolTipOfButton(ImageNewManufacturingTerms, "ToolTipButtonNewTerms");
            translator.TranslateLabel(LabelManufacturingValuta, "FormValuta");
            LabelManufacturingValuta.ToolTip = toolTipValuta;
            ComboBoxManufacturingValuta.ToolTip = toolTipValuta;


            // The Selling block has no shipping-return label or image, matching the missing
            // Selling shipping-return combo box in `EnableReadOnlyForm`.
            translator.TranslateLabel(LabelSellingPriceGroup, "FormPriceGroup");
            translator.TranslateLabel(LabelSellingTax, "FormTax");
            translator.TranslateToolTipOfButton(ImageNewSellingTax, "ToolTipButtonNewTax");
            translator.TranslateLabel(LabelSellingShipping, "FormShipping");
            translator.TranslateToolTipOfButton(ImageNewSellingShipping, "ToolTipButtonNewShipping");
            translator.TranslateLabel(LabelSellingPayment, "FormPayment");
            translator.TranslateToolTipOfButton(ImageNewSellingPayment, "ToolTipButtonNewPayment");
            translator.TranslateLabel(LabelSellingTerms, "FormTerms");
            translator.TranslateToolTipOfButton(ImageNewSellingTerms, "ToolTipButtonNewTerms");
            translator.TranslateLabel(LabelSellingValuta, "FormValuta");
            LabelSellingValuta.ToolTip = toolTipValuta;
            ComboBoxSellingValuta.ToolTip = toolTipValuta;


            translator.TranslateLabel(LabelCharterPriceGroup, "FormPriceGroup");
            translator.TranslateLabel(LabelCharterTax, "FormTax");
            translator.TranslateToolTipOfButton(ImageNewCharterTax, "ToolTipButtonNewTax");
            translator.TranslateLabel(LabelCharterShipping, "FormShipping");
            translator.TranslateToolTipOfButton(ImageNewCharterShipping, "ToolTipButtonNewShipping");
            translator.TranslateLabel(LabelCharterShippingReturn, "FormShippingReturn");
            translator.TranslateToolTipOfButton(ImageNewCharterShippingReturn, "ToolTipButtonNewShipping");
            translator.TranslateLabel(LabelCharterPayment, "FormPayment");
            translator.TranslateToolTipOfButton(ImageNewCharterPayment, "ToolTipButtonNewPayment");
            translator.TranslateLabel(LabelCharterTerms, "FormTerms");
            translator.TranslateToolTipOfButton(ImageNewCharterTerms, "ToolTipButtonNewTerms");
            translator.TranslateLabel(LabelCharterValuta, "FormValuta");
            LabelCharterValuta.ToolTip = toolTipValuta;
            ComboBoxCharterValuta.ToolTip = toolTipValuta;


            // The Purchase block, like Selling, has no shipping-return controls.
            translator.TranslateLabel(LabelPurchasePriceGroup, "FormPriceGroup");
            translator.TranslateLabel(LabelPurchaseTax, "FormTax");
            translator.TranslateToolTipOfButton(ImageNewPurchaseTax, "ToolTipButtonNewTax");
            translator.TranslateLabel(LabelPurchaseShipping, "FormShipping");
            translator.TranslateToolTipOfButton(ImageNewPurchaseShipping, "ToolTipButtonNewShipping");
            translator.TranslateLabel(LabelPurchasePayment, "FormPayment");
            translator.TranslateToolTipOfButton(ImageNewPurchasePayment, "ToolTipButtonNewPayment");
            translator.TranslateLabel(LabelPurchaseTerms, "FormTerms");
            translator.TranslateToolTipOfButton(ImageNewPurchaseTerms, "ToolTipButtonNewTerms");
            translator.TranslateLabel(LabelPurchaseValuta, "FormValuta");
            LabelPurchaseValuta.ToolTip = toolTipValuta;
            ComboBoxPurchaseValuta.ToolTip = toolTipValuta;


            translator.TranslateLabel(LabelServicePriceGroup, "FormPriceGroup");
            translator.TranslateLabel(LabelServiceTax, "FormTax");
            translator.TranslateToolTipOfButton(ImageNewServiceTax, "ToolTipButtonNewTax");
            translator.TranslateLabel(LabelServiceShipping, "FormShipping");
            translator.TranslateToolTipOfButton(ImageNewServiceShipping, "ToolTipButtonNewShipping");
            translator.TranslateLabel(LabelServiceShippingReturn, "FormShippingReturn");
            translator.TranslateToolTipOfButton(ImageNewServiceShippingReturn, "ToolTipButtonNewShipping");
            translator.TranslateLabel(LabelServicePayment, "FormPayment");
            translator.TranslateToolTipOfButton(ImageNewServicePayment, "ToolTipButtonNewPayment");
            translator.TranslateLabel(LabelServiceTerms, "FormTerms");
            translator.TranslateToolTipOfButton(ImageNewServiceTerms, "ToolTipButtonNewTerms");
            translator.TranslateLabel(LabelServiceValuta, "FormValuta");
            LabelServiceValuta.ToolTip = toolTipValuta;
            ComboBoxServiceValuta.ToolTip = toolTipValuta;


            // The Reminder block covers only shipping, shipping return, payment, terms and valuta,
            // because this area has no price group or tax controls.
            translator.TranslateLabel(LabelReminderShipping, "FormShipping");
            translator.TranslateToolTipOfButton(ImageNewReminderShipping, "ToolTipButtonNewShipping");
            translator.TranslateLabel(LabelReminderShippingReturn, "FormShippingReturn");
            translator.TranslateToolTipOfButton(ImageNewReminderShippingReturn, "ToolTipButtonNewShipping");
            translator.TranslateLabel(LabelReminderPayment, "FormPayment");
            translator.TranslateToolTipOfButton(ImageNewReminderPayment, "ToolTipButtonNewPayment");
            translator.TranslateLabel(LabelReminderTerms, "FormTerms");
            translator.TranslateToolTipOfButton(ImageNewReminderTerms, "ToolTipButtonNewTerms");
            translator.TranslateLabel(LabelReminderValuta, "FormValuta");
            LabelReminderValuta.ToolTip = toolTipValuta;
            ComboBoxReminderValuta.ToolTip = toolTipValuta;

            // Each discount label has its own code. The labels for material rental and material
            // selling use "FormDiscountRentalMaterial" and "FormDiscountSellingMaterial", so their
            // words are ordered differently from the control names.
            translator.TranslateLabel(LabelDiscountMaterialRental, "FormDiscountRentalMaterial");
            translator.TranslateLabel(LabelDiscountMaterialSelling, "FormDiscountSellingMaterial");
            translator.TranslateLabel(LabelDiscountConsumablesRental, "FormDiscountConsumables");
            translator.TranslateLabel(LabelDiscountStaffRental, "FormDiscountStaff");
            translator.TranslateLabel(LabelDiscountTransportRental, "FormDiscountTransport");
            translator.TranslateLabel(LabelDiscountService, "FormDiscountService");

            // The target-margin label and its numeric up-down get the same
            // "PersonTargetMarginInfo" tooltip, so hovering either shows the same text.
            translator.TranslateLabel(LabelTargetMargin, "FormTargetMargin");
            translator.TranslateToolTip(LabelTargetMargin, "PersonTargetMarginInfo");
            translator.TranslateToolTip(NumericUpDownTargetMargin, "PersonTargetMarginInfo");
            translator.TranslateLabel(LabelDelcredere, "FormDelcredere");
            translator.TranslateLabel(LabelCentralRegulationDiscount, "FormCentralRegulationDiscount");

            translator.TranslateLabel(LabelInsuredForTransportation, "FormInsurance");


            translator.TranslateLabel(LabelDefaultRentalScale, "FormRentalScale");
            // The rental-scale tooltip is translated once and shared by its label and its combo
            // box, the same pattern as the valuta tooltip.
            string rentalScaleToolTip = translator.TranslateCode("ToolTipRentalScalePerson");
            LabelDefaultRentalScale.ToolTip = rentalScaleToolTip;
            ComboBoxDefaultRentalScale.ToolTip = rentalScaleToolTip;



            // First bank tab. The codes here carry no suffix; the bank-code label uses
            // "FormBankCode" and the owner label uses "FormBankAccountHolder".
            translator.TranslateLabel(LabelAccounting, "FormAccounting");
            translator.TranslateTextBlock(TextIbanDisclaimer, "DisclaimerIbanValidation");
            translator.TranslateLabel(LabelBankBLZ, "FormBankCode");
            translator.TranslateLabel(LabelBankName, "FormBankName");
            translator.TranslateLabel(LabelBankAccountNumber, "FormBankAccountNumber");
            translator.TranslateLabel(LabelBankIBAN, "FormBankIBAN");
            translator.TranslateLabel(LabelBankBIC, "FormBankBIC");
            translator.TranslateLabel(LabelBankOwner, "FormBankAccountHolder");
            translator.TranslateLabel(LabelBankStreet, "FormStreet");
            translator.TranslateLabel(LabelBankZipcode, "FormZipcode");
            translator.TranslateLabel(LabelBankCity, "FormCity");
            translator.TranslateLabel(LabelPayPal, "FormBankPayPal");
            translator.TranslateLabel(LabelBankSEPAMandateNumber, "FormBankSEPAMandateNumber");
            translator.TranslateLabel(LabelBankSEPAMandateDate, "FormBankSEPAMandateDate");

            translator.TranslateLabel(LabelPayPal, "FormBankPayPal");

            translator.TranslateLabel(LabelIbanValid, "FormIbanValid");
            translator.TranslateLabel(LabelBankDataValid, "FormBankDataValid");


            // Second bank tab. Every label code ends in "2", but the IBAN disclaimer reuses the
            // first tab's "DisclaimerIbanValidation" code, so both tabs show the same disclaimer.
            translator.TranslateTextBlock(TextIbanDisclaimer2, "DisclaimerIbanValidation");
            translator.TranslateLabel(LabelBankBLZ2, "FormBankCode2");
            translator.TranslateLabel(LabelBankName2, "FormBankName2");
            translator.TranslateLabel(LabelBankAccountNumber2, "FormBankAccountNumber2");
            translator.TranslateLabel(LabelBankIBAN2, "FormBankIBAN2");
            translator.TranslateLabel(LabelBankBIC2, "FormBankBIC2");
            translator.TranslateLabel(LabelBankOwner2, "FormBankAccountHolder2");
            translator.TranslateLabel(LabelBankStreet2, "FormStreet2");
            translator.TranslateLabel(LabelBankZipcode2, "FormZipcode2");
            translator.TranslateLabel(LabelBankCity2, "FormCity2");
            translator.TranslateLabel(LabelPayPal2, "FormBankPayPal2");
            translator.TranslateLabel(LabelBankSEPAMandateNumber2, "FormBankSEPAMandateNumber2");
            translator.TranslateLabel(LabelBankSEPAMandateDate2, "FormBankSEPAMandateDate2");

            translator.TranslateLabel(LabelIban2Valid, "FormIban2Valid");
            translator.TranslateLabel(LabelBankData2Valid, "FormBankData2Valid");

            // Area headings are set through their text blocks. The Charter heading uses the code
            // "Renting", while the Rental heading uses "Rental".
            translator.TranslateTextBlock(TextBlockRental, "Rental");
            translator.TranslateTextBlock(TextBlockInstallation, "Installation");
            translator.TranslateTextBlock(TextBlockManufacturing, "Manufacturing");
            translator.TranslateTextBlock(TextBlockSelling, "Selling");
            translator.TranslateTextBlock(TextBlockCharter, "Renting");
            translator.TranslateTextBlock(TextBlockPurchase, "Purchase");
            translator.TranslateTextBlock(TextBlockService, "Service");
            translator.TranslateTextBlock(TextBlockReminder2, "Reminder2");

            // Tab headers take the translated string directly, since `Header` is a plain content
            // property rather than a label the translator handles.
            TabItemBank1.Header = translator.TranslateCode("Bank1");
            TabItemBank2.Header = translator.TranslateCode("Bank2");

            translator.TranslateLabel(LabelKickbackPartner, "FormKickbackPartner");
            translator.TranslateLabel(LabelKickback2Partner, "FormKickback2Partner");
            // The kickback partner boxes read their text from `_dataCollection`'s translation
            // collection rather than through the translator or the `dataCollection` parameter.
            // Both boxes get the same "GridSelectKickbackPartner" text. This assignment replaces
            // whatever text the boxes hold at the time `Translate` runs.
            TextBoxPartnerKickback.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSelectKickbackPartner");
            TextBoxPartnerKickback2.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSelectKickbackPartner");
        }

        #endregion


        #region Event Handling

        /// <summary>
        /// Handles clicks on the new-tax images of the seven areas that have a tax field. It opens
        /// a modal `TaxHandler` owned by `_owner` and acts only if the dialog reports `Saved`. In
        /// that case it refreshes the tax item sources and then selects the new tax in the combo
        /// box whose image's `Button` is `e.OriginalSource`. For example, a click on
        /// `ImageNewSellingTax.Button` ends with `ComboBoxSellingTax.SelectedValue` set to
        /// `handler.Tax`, while the other tax combo boxes keep their selection. A cancelled dialog
        /// changes nothing.
        /// </summary>
        private void ImageNewTax_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                TaxHandler handler = new TaxHandler(_dataCollection);
                handler.Owner = _owner;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    // The item sources are refreshed before any selection is made, so the tax
                    // created in the dialog is already among the items when `SelectedValue` is set
                    // below. The original source is passed on to the refresh method as well.
                    UpdateTaxItemSources(e.OriginalSource);
                    // The source is compared by reference with each area's image button. The
                    // checks are independent `if` statements rather than `else if`, and Reminder
                    // has no branch because it has no tax field.
                    if (e.OriginalSource == ImageNewTax.Button)
                    {
                        ComboBoxTax.SelectedValue = handler.Tax;
                    }
                    if (e.OriginalSource == ImageNewInstallationTax.Button)
                    {
                        ComboBoxInstallationTax.SelectedValue = handler.Tax;
                    }
                    if (e.OriginalSource == ImageNewManufacturingTax.Button)
                    {
                        ComboBoxManufacturingTax.SelectedValue = handler.Tax;
                    }
                    if (e.OriginalSource == ImageNewSellingTax.Button)
                    {
                        ComboBoxSellingTax.SelectedValue = handler.Tax;
                    }
                    if (e.OriginalSource == ImageNewCharterTax.Button)
                    {
                        ComboBoxCharterTax.SelectedValue = handler.Tax;
                    }
                    if (e.OriginalSource == ImageNewPurchaseTax.Button)
                    {
                        ComboBoxPurchaseTax.SelectedValue = handler.Tax;
                    }
                    if (e.OriginalSource == ImageNewServiceTax.Button)
                    {
                        ComboBoxServiceTax.SelectedValue = handler.Tax;
                    }
                }
            }
            catch (Exception fileException)
            {
                // Any exception from creating or showing the dialog, or from updating the combo
                // boxes, is logged and not rethrown. The click therefore ends quietly, keeping any
                // item-source refresh or selection already applied before the failure.
                fileException.Log();
            }
        }

        /// <summary>
        /// Handles clicks on the new-shipping images, following the same pattern as the tax
        /// handler. It opens a modal `ShippingHandler` owned by `_owner`. On `Saved`, it refreshes
        /// the shipping item sources and selects `handler.Shipping` in the combo box whose image
        /// button raised the event. There are eight branches, including Reminder. None of them
        /// targets a shipping-return combo box, so a source other than the eight listed buttons
        /// gets only the item-source refresh.
        /// </summary>
        private void ImageNewShipping_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                ShippingHandler handler = new ShippingHandler(_dataCollection);
                handler.Owner = _owner;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    // The refresh comes first for the same reason as in the tax handler: the new
                    // shipping entry must already be an item before `SelectedValue` can point at
                    // it.
                    UpdateShippingItemSources(e.OriginalSource);

                    if (e.OriginalSource == ImageNewShipping.Button)
                    {
                        ComboBoxShipping.SelectedValue = handler.Shipping;
                    }
                    if (e.OriginalSource == ImageNewInstallationShipping.Button)
                    {
                        ComboBoxInstallationShipping.SelectedValue = handler.Shipping;
                    }
                    if (e.OriginalSource == ImageNewManufacturingShipping.Button)
                    {
                        ComboBoxManufacturingShipping.SelectedValue = handler.Shipping;
                    }
                    if (e.OriginalSource == ImageNewSellingShipping.Button)
                    {
                        ComboBoxSellingShipping.SelectedValue = handler.Shipping;
                    }
                    if (e.OriginalSource == ImageNewCharterShipping.Button)
                    {
                        ComboBoxCharterShipping.SelectedValue = handler.Shipping;
                    }
                    if (e.OriginalSource == ImageNewPurchaseShipping.Button)
                    {
                        ComboBoxPurchaseShipping.SelectedValue = handler.Shipping;
                    }
                    if (e.OriginalSource == ImageNewServiceShipping.Button)
                    {
                        ComboBoxServiceShipping.SelectedValue = handler.Shipping;
                    }
                    if (e.OriginalSource == ImageNewReminderShipping.Button)
                    {
                        ComboBoxReminderShipping.SelectedValue = handler.Shipping;
                    }

                }
            }
            catch (Exception fileException)
            {
                // As in the tax handler, the exception is logged and swallowed, so a failing
                // dialog or update leaves the form as it was at the point of failure.
                fileException.Log();
            }
        }
        #endregion
    }
}
