/*
 * Fills in and extends the payment, terms, shipping and accounting part of a person form in a WPF
 * user control. The image-button handlers open modal editor dialogs that share `_dataCollection`
 * and `_owner`. When a dialog reports it saved, the handler refreshes the matching combo box lists
 * and then selects the new entry in the one combo box whose image was clicked.
 * `HandleVisibilitiesForType` collapses whole sections depending on the person type. `AugmentForm`
 * copies a Person's stored values into the controls and keeps that person in `_person`. Most combo
 * selections are applied only when the value is already in the combo's Items, so the item sources
 * must be loaded before `AugmentForm` runs, or those selections are silently skipped.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse;

namespace IxriNo.Visuals.Handler
{
    public partial class PersonHandlerPaymentUserControl : UserControl
    {


        #region Add Payment Terms and Shipping
        /// <summary>
        /// One handler serves all six "new shipping return" image buttons; `e.OriginalSource` is
        /// what tells them apart, so a new button wired to this handler also needs its own branch
        /// below to get its combo box selected.
        /// </summary>
        private void ImageNewShippingReturn_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // A fresh dialog is built on every click and works on the shared
                // `_dataCollection`, so whatever it saves is seen by the item-source refresh that
                // follows.
                var shippingHandler = new ShippingHandler(_dataCollection);
                // Setting `Owner` ties the modal dialog to the owning window, so it stays in front
                // of that window while open.
                shippingHandler.Owner = _owner;
                // `ShowDialog` blocks until the user closes the dialog, so everything after it
                // runs with the dialog's final state.
                shippingHandler.ShowDialog();

                // When the dialog is cancelled, `Saved` stays false and no list or selection on
                // the form changes.
                if (shippingHandler.Saved)
                {
                    // The lists are refreshed before any selection is made; without this, the
                    // newly created entry would not yet be among the combo's items and the
                    // selection could not find it.
                    this.UpdateShippingReturnItemSources(e.OriginalSource);
                    // The checks are separate ifs rather than else-if, and each compares the
                    // source with one image's Button. For example, a click on
                    // `ImageNewInstallationShippingReturn` sets only
                    // `ComboBoxInstallationShippingReturn` and leaves the other combos as they
                    // were.
                    if (e.OriginalSource == ImageNewShippingReturn.Button)
                    {
                        // `SelectedValue` is used here, while `AugmentForm` uses `SelectedItem`;
                        // the new object is matched against whatever the combo's
                        // `SelectedValuePath` selects from its items, or against the items
                        // themselves when no path is set.
                        ComboBoxShippingReturn.SelectedValue = shippingHandler.Shipping;
                    }
                    if (e.OriginalSource == ImageNewInstallationShippingReturn.Button)
                    {
                        ComboBoxInstallationShippingReturn.SelectedValue = shippingHandler.Shipping;
                    }
                    if (e.OriginalSource == ImageNewManufacturingShippingReturn.Button)
                    {
                        ComboBoxManufacturingShippingReturn.SelectedValue = shippingHandler.Shipping;
                    }
                    if (e.OriginalSource == ImageNewCharterShippingReturn.Button)
                    {
                        ComboBoxCharterShippingReturn .SelectedValue = shippingHandler.Shipping;
                    }
                    if (e.OriginalSource == ImageNewServiceShippingReturn.Button)
                    {
                        ComboBoxServiceShippingReturn .SelectedValue = shippingHandler.Shipping;
                    }
                    if (e.OriginalSource == ImageNewReminderShippingReturn.Button)
                    {
                        ComboBoxReminderShippingReturn.SelectedValue = shippingHandler.Shipping;
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Follows the same open, save-check, refresh, then select pattern as the shipping-return
        /// handler, but covers eight payment combos, including Selling and Purchase.
        /// </summary>
        private void ImageNewPayment_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // The payment dialog is given the same shared data collection, so a payment it
                // stores appears in the lists rebuilt by `UpdatePaymentItemSources`.
                var paymentHandler = new PaymentHandler(_dataCollection);
                paymentHandler.Owner = _owner;
                paymentHandler.ShowDialog();

                if (paymentHandler.Saved)
                {
                    // The refresh must come before the branches below, because they assign
                    // `paymentHandler.Payment`, which may only exist in the data collection after
                    // this dialog saved it.
                    this.UpdatePaymentItemSources(e.OriginalSource);
                    // Each branch tests one image's Button against the click source; a source that
                    // matches none of them still gets the refreshed lists but no automatic
                    // selection.
                    if (e.OriginalSource == ImageNewPayment.Button)
                    {
                        ComboBoxPayment.SelectedValue = paymentHandler.Payment;
                    }
                    if (e.OriginalSource == ImageNewInstallationPayment.Button)
                    {
                        ComboBoxInstallationPayment.SelectedValue = paymentHandler.Payment;
                    }
                    if (e.OriginalSource == ImageNewManufacturingPayment.Button)
                    {
                        ComboBoxManufacturingPayment.SelectedValue = paymentHandler.Payment;
                    }
                    if (e.OriginalSource == ImageNewSellingPayment.Button)
                    {
                        ComboBoxSellingPayment.SelectedValue = paymentHandler.Payment;
                    }
                    if (e.OriginalSource == ImageNewCharterPayment.Button)
                    {
                        ComboBoxCharterPayment.SelectedValue = paymentHandler.Payment;
                    }
                    if (e.OriginalSource == ImageNewPurchasePayment.Button)
                    {
                        ComboBoxPurchasePayment.SelectedValue = paymentHandler.Payment;
                    }
                    if (e.OriginalSource == ImageNewServicePayment.Button)
                    {
                        ComboBoxServicePayment.SelectedValue = paymentHandler.Payment;
                    }
                    if (e.OriginalSource == ImageNewReminderPayment.Button)
                    {
                        ComboBoxReminderPayment.SelectedValue = paymentHandler.Payment;
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Terms entries follow the identical flow: open `TermHandler` modally, and only if it
        /// saved, refresh the terms lists and select the new terms in the combo belonging to the
        /// clicked image.
        /// </summary>
        private void ImageNewTerms_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                var termHandler = new TermHandler(_dataCollection);
                termHandler.Owner = _owner;
                termHandler.ShowDialog();

                if (termHandler.Saved)
                {
                    // Refreshing first is required here too; otherwise the newly saved
                    // `termHandler.Terms` would not be in the combo's items when it is selected.
                    this.UpdateTermsItemSources(e.OriginalSource);
                    // Eight independent checks cover the base, Installation, Manufacturing,
                    // Selling, Charter, Purchase, Service and Reminder terms combos.
                    if (e.OriginalSource == ImageNewTerms.Button)
                    {
                        ComboBoxTerms.SelectedValue = termHandler.Terms;
                    }
                    if (e.OriginalSource == ImageNewInstallationTerms.Button)
                    {
                        ComboBoxInstallationTerms.SelectedValue = termHandler.Terms;
                    }
                    if (e.OriginalSource == ImageNewManufacturingTerms.Button)
                    {
                        ComboBoxManufacturingTerms.SelectedValue = termHandler.Terms;
                    }
                    if (e.OriginalSource == ImageNewSellingTerms.Button)
                    {
                        ComboBoxSellingTerms.SelectedValue = termHandler.Terms;
                    }
                    if (e.OriginalSource == ImageNewCharterTerms.Button)
                    {
                        ComboBoxCharterTerms.SelectedValue = termHandler.Terms;
                    }
                    if (e.OriginalSource == ImageNewPurchaseTerms.Button)
                    {
                        ComboBoxPurchaseTerms.SelectedValue = termHandler.Terms;
                    }
                    if (e.OriginalSource == ImageNewServiceTerms.Button)
                    {
                        ComboBoxServiceTerms.SelectedValue = termHandler.Terms;
                    }
                    if (e.OriginalSource == ImageNewReminderTerms.Button)
                    {
                        ComboBoxReminderTerms.SelectedValue = termHandler.Terms;
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        #endregion

        #region Accounting
        /// <summary>
        /// Opens `AccountHandler` for creating an account; after a save, the accounting list is
        /// rebuilt and the saved account is selected.
        /// </summary>
        private void ImageNewAccount_MouseLeftButtonUp_1(object sender, RoutedEventArgs e)
        {
            try
            {
                var h = new AccountHandler(_dataCollection,false);
                h.Owner = _owner;
                h.ShowDialog();

                // Nothing on the form changes unless the dialog reports it saved.
                if (h.Saved)
                {
                    // The accounting collection is re-rendered first, so the Contains check below
                    // runs against the refreshed list.
                    this.RenderAccountingCollection();
                    // The saved account is selected only if the rebuilt list actually contains it;
                    // otherwise the combo keeps whatever selection the re-render left.
                    if (ComboBoxAccounting.Items.Contains(h.CurrentAccount))
                        ComboBoxAccounting.SelectedItem = h.CurrentAccount;
                }
            }catch(Exception ex) { ex.Log(); }
        }

        #endregion


        #region Methods


        /// <summary>
        /// Only collapses sections; nothing here makes a section visible again. A call for Crew
        /// after a call for another type therefore leaves the union of both types' sections hidden,
        /// and a type matching none of the three branches changes nothing.
        /// </summary>
        public void HandleVisibilitiesForType(DataCollection dataCollection, PersonType personType)
        {
            // Crew hides the customer block flag, currency, credit limit, discounts and every
            // business-area section, leaving essentially the accounting part.
            if (personType == PersonType.Crew)
            {
                LabelBlockCustomer.Visibility = System.Windows.Visibility.Collapsed;
                CheckBoxBlockCustomer.Visibility = System.Windows.Visibility.Collapsed;
                LabelCurrency.Visibility = System.Windows.Visibility.Collapsed;
                ComboBoxCurrency.Visibility = System.Windows.Visibility.Collapsed;
                LabelCreditLimit.Visibility = System.Windows.Visibility.Collapsed;
                TextBoxCreditLimit.Visibility = System.Windows.Visibility.Collapsed;
                LabelUnitCreditLimit.Visibility = System.Windows.Visibility.Collapsed;
                GridDiscounts.Visibility = System.Windows.Visibility.Collapsed;
                GridRental.Visibility = System.Windows.Visibility.Collapsed;
                GridInstallation.Visibility = System.Windows.Visibility.Collapsed;
                GridManufacturing.Visibility = System.Windows.Visibility.Collapsed;
                GridSelling.Visibility = System.Windows.Visibility.Collapsed;
                GridCharter.Visibility = System.Windows.Visibility.Collapsed;
                GridPurchase.Visibility = System.Windows.Visibility.Collapsed;
                GridService.Visibility = System.Windows.Visibility.Collapsed;
                GridReminder.Visibility = System.Windows.Visibility.Collapsed;
                GridAlternativeInvoiceRecipient.Visibility = System.Windows.Visibility.Collapsed;

                // Because the sections above it are collapsed, `GridAccounting` is moved to row 0
                // of its parent grid so it sits at the top instead of below empty rows.
                Grid.SetRow(GridAccounting, 0);
            }
            else if (personType == PersonType.Customer)
            {
                // Customers keep every section except Charter and Purchase.
                GridCharter .Visibility = System.Windows.Visibility.Collapsed;
                GridPurchase.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (personType == PersonType.Supplier)
            {
                // Suppliers lose the Rental, Installation, Manufacturing and Selling sections and
                // the alternative invoice recipient, but keep Charter, Purchase, Service and
                // Reminder.
                GridRental.Visibility = System.Windows.Visibility.Collapsed;
                GridInstallation.Visibility = System.Windows.Visibility.Collapsed;
                GridManufacturing.Visibility = System.Windows.Visibility.Collapsed;
                GridSelling.Visibility = System.Windows.Visibility.Collapsed;
                GridAlternativeInvoiceRecipient.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Pushes one Person's values into the controls; it does not clear fields first, so any
        /// control skipped by a guard keeps its previous content.
        /// </summary>
        public void AugmentForm(Person person)
        {
            CheckBoxBlockCustomer.IsChecked = person.Block;
            // The person is kept in `_person`; the reminder block below reads `IsStored` through
            // this field, so it must be assigned before that point.
            _person = person;

            // Each combo selection is guarded twice: the value must be non-null and already
            // present in the combo's Items. For example, a currency that is missing from the list
            // leaves `ComboBoxCurrency` on its prior selection rather than selecting nothing.
            if ((person.Currency != null) && ComboBoxCurrency.Items.Contains(person.Currency))
                ComboBoxCurrency.SelectedItem = person.Currency;

            if (person.PriceGroup != null && ComboBoxPriceGroup.Items.Contains(person.PriceGroup))
                ComboBoxPriceGroup.SelectedItem = person.PriceGroup;
            if (person.Tax != null && ComboBoxTax.Items.Contains(person.Tax))
                ComboBoxTax.SelectedItem = person.Tax;
            if (person.Shipping != null && ComboBoxShipping.Items.Contains(person.Shipping))
                ComboBoxShipping.SelectedItem = person.Shipping;
            if (person.ShippingReturn != null && ComboBoxShippingReturn.Items.Contains(person.ShippingReturn))
                ComboBoxShippingReturn.SelectedItem = person.ShippingReturn;
            if (person.Payment != null && ComboBoxPayment.Items.Contains(person.Payment))
                ComboBoxPayment.SelectedItem = person.Payment;
            if (person.Valuta != null && ComboBoxValuta.Items.Contains(person.Valuta))
                ComboBoxValuta.SelectedItem = person.Valuta;
            if (person.Terms != null && ComboBoxTerms.Items.Contains(person.Terms))
                ComboBoxTerms.SelectedItem = person.Terms;

            // The Installation group repeats the base pattern for price group, tax, shipping,
            // shipping return, payment, valuta and terms.
            if (person.InstallationPriceGroup != null && ComboBoxInstallationPriceGroup.Items.Contains(person.InstallationPriceGroup))
                ComboBoxInstallationPriceGroup.SelectedItem = person.InstallationPriceGroup;
            if (person.InstallationTax != null && ComboBoxInstallationTax.Items.Contains(person.InstallationTax))
                ComboBoxInstallationTax.SelectedItem = person.InstallationTax;
            if (person.InstallationShipping != null && ComboBoxInstallationShipping.Items.Contains(person.InstallationShipping))
                ComboBoxInstallationShipping.SelectedItem = person.InstallationShipping;
            if (person.InstallationShippingReturn != null && ComboBoxInstallationShippingReturn.Items.Contains(person.InstallationShippingReturn))
                ComboBoxInstallationShippingReturn.SelectedItem = person.InstallationShippingReturn;
            if (person.InstallationPayment != null && ComboBoxInstallationPayment.Items.Contains(person.InstallationPayment))
                ComboBoxInstallationPayment.SelectedItem = person.InstallationPayment;
            if (person.InstallationValuta != null && ComboBoxInstallationValuta.Items.Contains(person.InstallationValuta))
                ComboBoxInstallationValuta.SelectedItem = person.InstallationValuta;
            if (person.InstallationTerms != null && ComboBoxInstallationTerms.Items.Contains(person.InstallationTerms))
                ComboBoxInstallationTerms.SelectedItem = person.InstallationTerms;

            // The Manufacturing group uses the same seven guarded selections.
            if (person.ManufacturingPriceGroup != null && ComboBoxManufacturingPriceGroup.Items.Contains(person.ManufacturingPriceGroup))
                ComboBoxManufacturingPriceGroup.SelectedItem = person.ManufacturingPriceGroup;
            if (person.ManufacturingTax != null && ComboBoxManufacturingTax.Items.Contains(person.ManufacturingTax))
                ComboBoxManufacturingTax.SelectedItem = person.ManufacturingTax;
            if (person.ManufacturingShipping != null && ComboBoxManufacturingShipping.Items.Contains(person.ManufacturingShipping))
                ComboBoxManufacturingShipping.SelectedItem = person.ManufacturingShipping;
            if (person.ManufacturingShippingReturn != null && ComboBoxManufacturingShippingReturn.Items.Contains(person.ManufacturingShippingReturn))
                ComboBoxManufacturingShippingReturn.SelectedItem = person.ManufacturingShippingReturn;
            if (person.ManufacturingPayment != null && ComboBoxManufacturingPayment.Items.Contains(person.ManufacturingPayment))
                ComboBoxManufacturingPayment.SelectedItem = person.ManufacturingPayment;
            if (person.ManufacturingValuta != null && ComboBoxManufacturingValuta.Items.Contains(person.ManufacturingValuta))
                ComboBoxManufacturingValuta.SelectedItem = person.ManufacturingValuta;
            if (person.ManufacturingTerms != null && ComboBoxManufacturingTerms.Items.Contains(person.ManufacturingTerms))
                ComboBoxManufacturingTerms.SelectedItem = person.ManufacturingTerms;

            // The Selling group has no shipping-return combo here, so only six selections are
            // applied.
            if (person.SellingPriceGroup != null && ComboBoxSellingPriceGroup.Items.Contains(person.SellingPriceGroup))
                ComboBoxSellingPriceGroup.SelectedItem = person.SellingPriceGroup;
            if (person.SellingTax != null && ComboBoxSellingTax.Items.Contains(person.SellingTax))
                ComboBoxSellingTax.SelectedItem = person.SellingTax;
            if (person.SellingShipping != null && ComboBoxSellingShipping.Items.Contains(person.SellingShipping))
                ComboBoxSellingShipping.SelectedItem = person.SellingShipping;
            if (person.SellingPayment != null && ComboBoxSellingPayment.Items.Contains(person.SellingPayment))
                ComboBoxSellingPayment.SelectedItem = person.SellingPayment;
            if (person.SellingValuta != null && ComboBoxSellingValuta.Items.Contains(person.SellingValuta))
                ComboBoxSellingValuta.SelectedItem = person.SellingValuta;
            if (person.SellingTerms != null && ComboBoxSellingTerms.Items.Contains(person.SellingTerms))
                ComboBoxSellingTerms.SelectedItem = person.SellingTerms;

            // The Charter group again covers all seven, shipping return included.
            if (person.CharterPriceGroup != null && ComboBoxCharterPriceGroup.Items.Contains(person.CharterPriceGroup))
                ComboBoxCharterPriceGroup.SelectedItem = person.CharterPriceGroup;
            if (person.CharterTax != null && ComboBoxCharterTax.Items.Contains(person.CharterTax))
                ComboBoxCharterTax.SelectedItem = person.CharterTax;
            if (person.CharterShipping != null && ComboBoxCharterShipping.Items.Contains(person.CharterShipping))
                ComboBoxCharterShipping.SelectedItem = person.CharterShipping;
            if (person.CharterShippingReturn != null && ComboBoxCharterShippingReturn.Items.Contains(person.CharterShippingReturn))
                ComboBoxCharterShippingReturn.SelectedItem = person.CharterShippingReturn;
            if (person.CharterPayment != null && ComboBoxCharterPayment.Items.Contains(person.CharterPayment))
                ComboBoxCharterPayment.SelectedItem = person.CharterPayment;
            if (person.CharterValuta != null && ComboBoxCharterValuta.Items.Contains(person.CharterValuta))
                ComboBoxCharterValuta.SelectedItem = person.CharterValuta;
            if (person.CharterTerms != null && ComboBoxCharterTerms.Items.Contains(person.CharterTerms))
                ComboBoxCharterTerms.SelectedItem = person.CharterTerms;

            // The Purchase group, like Selling, has no shipping-return selection.
            if (person.PurchasePriceGroup != null && ComboBoxPurchasePriceGroup.Items.Contains(person.PurchasePriceGroup))
                ComboBoxPurchasePriceGroup.SelectedItem = person.PurchasePriceGroup;
            if (person.PurchaseTax != null && ComboBoxPurchaseTax.Items.Contains(person.PurchaseTax))
                ComboBoxPurchaseTax.SelectedItem = person.PurchaseTax;
            if (person.PurchaseShipping != null && ComboBoxPurchaseShipping.Items.Contains(person.PurchaseShipping))
                ComboBoxPurchaseShipping.SelectedItem = person.PurchaseShipping;
            if (person.PurchasePayment != null && ComboBoxPurchasePayment.Items.Contains(person.PurchasePayment))
                ComboBoxPurchasePayment.SelectedItem = person.PurchasePayment;
            if (person.PurchaseValuta != null && ComboBoxPurchaseValuta.Items.Contains(person.PurchaseValuta))
                ComboBoxPurchaseValuta.SelectedItem = person.PurchaseValuta;
            if (person.PurchaseTerms != null && ComboBoxPurchaseTerms.Items.Contains(person.PurchaseTerms))
                ComboBoxPurchaseTerms.SelectedItem = person.PurchaseTerms;

            // The Service group covers all seven selections, shipping return included.
            if (person.ServicePriceGroup != null && ComboBoxServicePriceGroup.Items.Contains(person.ServicePriceGroup))
                ComboBoxServicePriceGroup.SelectedItem = person.ServicePriceGroup;
            if (person.ServiceTax != null && ComboBoxServiceTax.Items.Contains(person.ServiceTax))
                ComboBoxServiceTax.SelectedItem = person.ServiceTax;
            if (person.ServiceShipping != null && ComboBoxServiceShipping.Items.Contains(person.ServiceShipping))
                ComboBoxServiceShipping.SelectedItem = person.ServiceShipping;
            if (person.ServiceShippingReturn != null && ComboBoxServiceShippingReturn.Items.Contains(person.ServiceShippingReturn))
                ComboBoxServiceShippingReturn.SelectedItem = person.ServiceShippingReturn;
            if (person.ServicePayment != null && ComboBoxServicePayment.Items.Contains(person.ServicePayment))
                ComboBoxServicePayment.SelectedItem = person.ServicePayment;
            if (person.ServiceValuta != null && ComboBoxServiceValuta.Items.Contains(person.ServiceValuta))
                ComboBoxServiceValuta.SelectedItem = person.ServiceValuta;
            if (person.ServiceTerms != null && ComboBoxServiceTerms.Items.Contains(person.ServiceTerms))
                ComboBoxServiceTerms.SelectedItem = person.ServiceTerms;
            // Reminder combos are set only for a person that is already stored; for a new person
            // they keep their current selection. Here there is no Contains guard, and only valuta
            // has a null check, so a null reminder shipping, shipping return, payment or terms
            // value is assigned to `SelectedItem` directly.
            if (_person.IsStored)
            {
                ComboBoxReminderShipping.SelectedItem = person.ReminderShipping;
                ComboBoxReminderShippingReturn.SelectedItem = person.ReminderShippingReturn;
                ComboBoxReminderPayment.SelectedItem = person.ReminderPayment;
                if (person.ReminderValuta != null)
                    ComboBoxReminderValuta.SelectedItem = person.ReminderValuta;
                ComboBoxReminderTerms.SelectedItem = person.ReminderTerms;
            }
            
            // Insurance and default rental scale use the same null-and-Contains guard as the
            // combos above.
            if (person.Insurance != null && ComboBoxInsuredForTransportation.Items.Contains(person.Insurance))
                ComboBoxInsuredForTransportation.SelectedItem = person.Insurance;

            if (person.RentalScale != null && ComboBoxDefaultRentalScale.Items.Contains(person.RentalScale))
                ComboBoxDefaultRentalScale.SelectedItem = person.RentalScale;

            // "N2" formats with two decimals and group separators in the current culture; for
            // example, 1234.5 shows as "1,234.50" under an English culture.
            TextBoxCreditLimit.Text = person.CreditLimit.ToString("N2");
            TextBoxCreditLimitProposal.Text = person.CreditLimitProposal.ToString("N2");

            // The discounts pass through `Convert.ToInt32`, which fails on values outside the
            // Int32 range; for floating or decimal inputs it rounds to nearest with ties to even,
            // so 12.5 becomes 12 and 13.5 becomes 14.
            NumericUpDownDiscountMaterialRental.Value = Convert.ToInt32(person.DiscountRentalMaterial);
            NumericUpDownDiscountMaterialSelling.Value = Convert.ToInt32(person.DiscountSaleMaterial);
            NumericUpDownDiscountConsumablesRental.Value = Convert.ToInt32(person.DiscountConsumables);
            NumericUpDownDiscountStaffRental.Value = Convert.ToInt32(person.DiscountStaff);
            NumericUpDownDiscountTransportRental.Value = Convert.ToInt32(person.DiscountTransport);
            NumericUpDownDiscountService.Value = Convert.ToInt32(person.DiscountService);

            // Unlike the discounts, target margin, delcredere and central regulation discount are
            // assigned without any conversion.
            NumericUpDownTargetMargin.Value = person.TargetMargin;

            NumericUpDownDelcredere.Value = person.Delcredere;
            NumericUpDownCentralRegulationDiscount.Value = person.CentralRegulationDiscount;

            // Accounting follows the same rule: it is selected only if it is non-null and already
            // present in the refreshed accounting list.
            if ((person.Accounting != null) && (ComboBoxAccounting.Items.Contains(person.Accounting)))
                ComboBoxAccounting.SelectedItem = person.Accounting;

            // First bank account fields are copied as stored, without validation or formatting.
            TextBoxBankBLZ.Text = person.BankCode;
            TextBoxBankAccountNumber.Text = person.BankAccountNumber;
            TextBoxBankName.Text = person.BankName;
            TextBoxBankIBAN.Text = person.BankIBAN;
            TextBoxBankBIC.Text = person.BankBIC;
            TextBoxBankOwner.Text = person.BankAccountHolder;
            TextBoxBankStreet.Text = person.BankStreet;
            TextBoxBankZipcode.Text = person.BankZipcode;
            TextBoxBankCity.Text = person.BankCity;
            TextBoxPayPal.Text = person.BankPayPal;
            TextBoxBankSEPAMandateNumber.Text = person.BankSEPAMandateNumber;
            DatePickerBankSEPAMandateDate.SelectedDate = person.BankSEPAMandateDate;
            // The two validity checkboxes show the flags stored on the person; nothing here
            // recomputes them from the IBAN or the other bank data.
            CheckBoxIbanValid.IsChecked = person.BankIbanValid;
            CheckBoxBankDataValid.IsChecked = person.BankDataValid;


            // The second bank account mirrors the first, field for field, into the controls
            // suffixed with 2.
            TextBoxBankBLZ2.Text = person.BankCode2;
            TextBoxBankAccountNumber2.Text = person.BankAccountNumber2;
            TextBoxBankName2.Text = person.BankName2;
            TextBoxBankIBAN2.Text = person.BankIBAN2;
            TextBoxBankBIC2.Text = person.BankBIC2;
            TextBoxBankOwner2.Text = person.BankAccountHolder2;
            TextBoxBankStreet2.Text = person.BankStreet2;
            TextBoxBankZipcode2.Text = person.BankZipcode2;
            TextBoxBankCity2.Text = person.BankCity2;
            TextBoxPayPal2.Text = person.BankPayPal2;
            TextBoxBankSEPAMandateNumber2.Text = person.BankSEPAMandateNumber2;
            DatePickerBankSEPAMandateDate2.SelectedDate = person.BankSEPAMandateDate2;
            CheckBoxIban2Valid.IsChecked = person.BankIban2Valid;
            CheckBoxBankData2Valid.IsChecked = person.BankData2Valid;

            // The customer check compares `PersonType.Value` to the exact string "CUSTOMER",
            // independent of the enum test in `HandleVisibilitiesForType`; a differently cased
            // value takes the else branch.
            if (person.PersonType.Value == "CUSTOMER")
            {
                GridBalance.Visibility = System.Windows.Visibility.Visible;
                GridLastBalanceUpdate.Visibility = System.Windows.Visibility.Visible;

                // The balance is computed from the shared data collection at display time rather
                // than read from a stored field, and is shown with two decimals.
                TextBoxBalance.Text = PersonController.CalculateBalance(_dataCollection, person).ToString("N2");
                DatePickerLastBalanceUpdate.SelectedDate = person.LastBalanceUpdate;
                // Alternative invoice recipient and both kickback partners are set only for
                // customers; for other types these keep whatever they held before.
                this.AlternativeInvoiceRecipient = person.AlternativeInvoiceRecipient;

                this.SetKickbackPartner(person.KickbackPartner);
                this.SetKickback2Partner(person.Kickback2Partner);
            }
            else
            {
                // For non-customers, the balance fields are collapsed and no balance is
                // calculated.
                GridBalance.Visibility = System.Windows.Visibility.Collapsed;
                GridLastBalanceUpdate.Visibility = System.Windows.Visibility.Collapsed;
            }
            
            // Runs last, after every value has been placed in the controls, so the restriction
            // checks see the fully populated form.
            this.EnableRestrictionChecks(person.PersonType);
        }

        #endregion 
    }
}
