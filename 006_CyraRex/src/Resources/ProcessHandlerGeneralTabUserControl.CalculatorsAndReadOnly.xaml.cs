/*
 * Event handlers and form-state methods for a WPF user control that edits a process. Icon clicks
 * open a currency recalculation, a new-assignment dialog and a cash discount calculator. A command
 * builds a confirmation-of-delivery reminder and links it to the process, and a button fills the
 * process from a selected PDF/A receipt document. EnableReadOnlyForm and EnableFullyEdit switch
 * which inputs and child controls the user may change. The handlers share _dataCollection,
 * _process and _owner, and each one catches any exception and passes it to ex.Log() instead of
 * letting it reach WPF.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerGeneralTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerGeneralTabUserControl
    {
        private void ImageCurrencyCalcImage_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // Recalculation only runs when a currency is selected and it differs from the
                // configured default currency; the explicit cast throws if the selected item is
                // not a Currency, and that exception is logged by the catch below.
                if (ComboBoxCurrency.SelectedItem != null && (Currency)ComboBoxCurrency.SelectedItem != _dataCollection.IxriNoSettings.DefaultCurrency)
                {
                    // The factor derived from _currencyExchangeFactor is handed, together with the
                    // selected currency, to whatever is subscribed to CurrencyChanged.
                    decimal cef = GetCurrencyExchangeFactor(_currencyExchangeFactor);
                    CurrencyChanged(this, ComboBoxCurrency.SelectedItem as Currency, cef);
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
                var assignmentHandler = new AssignmentHandler(_dataCollection);
                assignmentHandler.Owner = _owner;
                assignmentHandler.ShowDialog();
                // The combo box is reloaded only when the dialog reports a save, so cancelling
                // leaves the list and its current selection untouched.
                if (assignmentHandler.Saved)
                {
                    AddItemsForComboBox(ComboBoxAssignment, _dataCollection.GetAssignments(false), false);
                    // The new assignment is selected only if the reloaded list contains it, so an
                    // item that GetAssignments(false) leaves out does not become the selection.
                    if (ComboBoxAssignment.Items.Contains(assignmentHandler.Assignment))
                    {
                        ComboBoxAssignment.SelectedItem = assignmentHandler.Assignment;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageSkontoCalc_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // The calculator gets the precalculated total, the payment discount or 0 when the
                // process has no payment, the currency and the tax. Nothing is read back from it
                // after the dialog closes, so it only displays figures.
                var cashDiscountCalculator = new CashDiscountCalculator(_dataCollection,
                    _process.TotalPrecalculated, _process.Payment?.Discount ?? 0, _process.Currency,
                    _process.Tax, true);

                cashDiscountCalculator.Owner = _owner;
                cashDiscountCalculator.ShowDialog();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        // -- Confirmation of delivery reminder --

        private Reminder _confirmationOfDeliveryReminder { get; set; }

        private void CommandCreateConfirmationOfDeliveryReminder_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The reminder is only held in this property and linked through the process's
                // hashcode; it is not stored by this method.
                _confirmationOfDeliveryReminder = new Reminder();
                // AddDays keeps the current time of day, so a reminder created at 09:30 is due at
                // 09:30 fourteen days later.
                _confirmationOfDeliveryReminder.Date = DateTime.Now.AddDays(14);
                _confirmationOfDeliveryReminder.Subject = _dataCollection.Configuration.TranslationCollection
                    .GetTranslation("ConfirmationOfDeliveryReminderSubject");
                _confirmationOfDeliveryReminder.Details = _dataCollection.Configuration.TranslationCollection
                    .GetTranslation("ConfirmationOfDeliveryReminderDetails");

                // The selected agent is cast with "as"; with no agent selected no person user is
                // added to the reminder.
                var agent = ComboBoxAgent.SelectedItem as PersonUser;
                // The agent is looked up again by Hashcode, so the reminder gets the person user
                // held by _dataCollection, not necessarily the combo box item itself.
                var personUser = agent != null ? _dataCollection.GetPersonUser(agent.Hashcode) : null;
                if (personUser != null)
                {
                    _confirmationOfDeliveryReminder.ForPersonUsers.Add(personUser);
                }

                var assignment = ComboBoxAssignment.SelectedItem as Assignment;
                if (assignment != null)
                {
                    _confirmationOfDeliveryReminder.Assignment = assignment;
                }
                if (_person != null)
                {
                    _confirmationOfDeliveryReminder.Person = _person;
                }

                _confirmationOfDeliveryReminder.Process = _process;
                // Only the reminder's Hashcode is written to the process; the process is what
                // carries the link to the reminder.
                _process.ConfirmationOfDeliveryReminderHashcode = _confirmationOfDeliveryReminder.Hashcode;

                // Hiding the button and showing the label keeps the user from creating a second
                // reminder from this view.
                ButtonCreateConfirmationOfDeliveryReminder.Visibility = Visibility.Collapsed;
                LabelConfirmationOfDeliveryReminderCreated.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonImportPdfa_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // update identifier to get the correct identifier on the header lines
                _process.Identifier = TextBoxIdentifier.Text;
                // The conversion returns false when the selected document cannot be used, and in
                // that case the translated ErrorNoPdfa message is shown instead of changing the
                // form.
                if (EInvoiceController.ConvertPdfaToIncomingInvoice(_dataCollection,
                    ReceiptDocumentUserControl.SelectedDocument, _process,
                    _formAugmented))
                {
                    // The flag is raised while AugmentForm rewrites the controls from the updated
                    // process and is lowered once the follow-up work is done, so the control's
                    // selection-changed handling can tell these programmatic changes apart from
                    // user edits.
                    _lockSelectionChangedHandler = true;
                    AugmentForm(_process, false);
                    // process was augmented with positions, invoke event for controls on other tabs
                    PositionsChanged(this, _process.Positions);
                    // working days can be changed
                    ProcessWorkingDaysUserControl.ButtonChooseWorkingDays.IsEnabled = true;
                    _lockSelectionChangedHandler = false;
                }
                else
                {
                    var message = _dataCollection.GetTranslation("ErrorNoPdfa");
                    var title = _dataCollection.GetTranslation("ErrorTitle");

                    PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, message, title);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Holds the value from the most recent EnableReadOnlyForm call; it starts false, so the
        /// form is editable until that method is called.
        /// </summary>
        public bool IsReadOnly { get; private set; } = false;
        /// <summary>
        /// Text boxes are mostly switched through IsReadOnly, which still lets the user select and
        /// copy their text, while combo boxes, date pickers, check boxes, images and buttons are
        /// switched through IsEnabled. Passing false reverses every change, so the method works in
        /// both directions.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            ComboBoxClient.IsEnabled = !isReadOnly;
            TextBoxName.IsReadOnly = isReadOnly;

            TextBoxIdentifier.IsReadOnly = isReadOnly;
            TextBoxCostObjectNumber.IsReadOnly = isReadOnly;
            NumericUpDownProbability.IsEnabled = !isReadOnly;
            ComboBoxPriority.IsEnabled = !isReadOnly;
            ComboBoxCycle.IsEnabled = !isReadOnly;
            CheckBoxIsAdditionalProcess.IsEnabled = !isReadOnly;
            TextBoxExternalProjectNumber.IsEnabled = !isReadOnly;

            DatePickerDate.IsEnabled = !isReadOnly;
            DatePickerDeliveryDate.IsEnabled = !isReadOnly;
            DatePickerPickupDate.IsEnabled = !isReadOnly;
            CheckBoxDeliveryDateConfirmed.IsEnabled = !isReadOnly;
            CheckBoxDeliveryRelease.IsEnabled = !isReadOnly;
            DatePickerExpectedInvoiceDate.IsEnabled = !isReadOnly;
            CheckBoxExcludeFromBalanceCalculation.IsEnabled = !isReadOnly;

            #region Logistics

            ComboBoxSourceWarehouse.IsEnabled = !isReadOnly;
            ComboBoxTargetWarehouse.IsEnabled = !isReadOnly;

            #endregion

            #region Production

            ComboBoxProductionType.IsEnabled = !isReadOnly;
            ImageNewProductionType.IsEnabled = !isReadOnly;

            #endregion

            #region Tuning

            ComboBoxProjectFeeScale.IsEnabled = !isReadOnly;
            ComboBoxSecurityDepositRate.IsEnabled = !isReadOnly;
            CheckBoxFreezeProjectFee.IsEnabled = !isReadOnly;
            ComboBoxInsurance.IsEnabled = !isReadOnly;
            CheckBoxFreezeInsurance.IsEnabled = !isReadOnly;

            #endregion

            #region Responsibility

            ComboBoxAgent.IsEnabled = !isReadOnly;
            ComboBoxProjectManager.IsEnabled = !isReadOnly;
            ComboBoxProcessDriver.IsEnabled = !isReadOnly;

            #endregion

            #region Finances

            ComboBoxCurrency.IsEnabled = !isReadOnly;
            ComboBoxOfferValidity.IsEnabled = !isReadOnly;
            DatePickerOfferValidity.IsEnabled = !isReadOnly;
            ComboBoxNetGross.IsEnabled = !isReadOnly;
            ComboBoxPayment.IsEnabled = !isReadOnly;
            ComboBoxValuta.IsEnabled = !isReadOnly;
            DatePickerValuta.IsEnabled = !isReadOnly;
            ComboBoxPriceGroup.IsEnabled = !isReadOnly;
            ComboBoxShipping.IsEnabled = !isReadOnly;
            ComboBoxShippingReturn.IsEnabled = !isReadOnly;
            ComboBoxTax.IsEnabled = !isReadOnly;
            ComboBoxTerms.IsEnabled = !isReadOnly;
            ComboBoxCostCenter.IsEnabled = !isReadOnly;
            ComboBoxCounterCostCenter.IsEnabled = !isReadOnly;
            ComboBoxCashBook.IsEnabled = !isReadOnly;

            #endregion

            #region Management

            DatePickerOfferReminderDate.IsEnabled = !isReadOnly;
            CheckBoxAutomateOfferReminder.IsEnabled = !isReadOnly;
            ComboBoxAssignment.IsEnabled = !isReadOnly;
            ProcessVariationComboBox.IsEnabled = !isReadOnly; ;

            #endregion

            #region Customer

            ComboBoxClient.IsEnabled = !isReadOnly;

            #endregion

            #region Commentary

            ComboBoxStatus.IsEnabled = !isReadOnly;
            TextBoxCommentary.IsReadOnly = isReadOnly;
            TextBoxCommentary2.IsReadOnly = isReadOnly;
            TextBoxCommentary3.IsReadOnly = isReadOnly;

            #endregion

            #region Receipt

            TextBoxReceiptNumber.IsEnabled = !isReadOnly;
            TextBoxExternalIdentifier.IsReadOnly = isReadOnly;
            TextBoxReceiptDeliveryNoteNumber.IsReadOnly = isReadOnly;
            TextBoxReceiptComment.IsReadOnly = isReadOnly;

            #endregion

            ImageCurrencyCalcImage.IsEnabled = !isReadOnly;
            ImageNewAgent.IsEnabled = !isReadOnly;
            ImageNewProjectManager.IsEnabled = !isReadOnly;
            ImageNewPayment.IsEnabled = !isReadOnly;
            ImageNewAssignment.IsEnabled = !isReadOnly;
            ImageNewShipping.IsEnabled = !isReadOnly;
            ImageNewShippingReturn.IsEnabled = !isReadOnly;
            ImageNewTax.IsEnabled = !isReadOnly;
            ImageNewTerms.IsEnabled = !isReadOnly;
            ImageNewCostCenter.IsEnabled = !isReadOnly;
            ImageNewCounterCostCenter.IsEnabled = !isReadOnly;
            ImageNewCashBook.IsEnabled = !isReadOnly;
            ImageGetProcessNumber.IsEnabled = !isReadOnly;
            ButtonImportPdfa.IsEnabled = !isReadOnly;

            ComboBoxTargetLanguage.IsEnabled = !isReadOnly;
            ButtonCreateConfirmationOfDeliveryReminder.IsEnabled = !isReadOnly;

            // In each document control's EnableButtons call, the first two flags follow the
            // read-only state and the last two are always true, so those two stay enabled even in
            // read-only mode.
            ConfirmationOfDeliveryDocumentUserControl.EnableButtons(!isReadOnly, !isReadOnly, true, true);
            // Nested controls are passed the same flag so that the whole tab, including the
            // customer, project and working-days sections, changes state together.
            ProcessWorkingDaysUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessHandlerCustomerChooseUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessHandlerCustomerAddressUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessHandlerCustomerPersonUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessHandlerProjectChooseUserControl.EnableReadOnlyForm(isReadOnly);
            ProcessHandlerProcessProjectChooseUserControl.EnableReadOnlyForm(isReadOnly);
            CustomerPaymentDiscountUserControl.EnableReadOnly(isReadOnly);

            ButtonSaveDiscountToCustomerData.IsEnabled = !isReadOnly;

            DatePickerReceiptDate.IsEnabled = !isReadOnly;
            DatePickerInvoiceDueDateOverwritten.IsEnabled = !isReadOnly;
            ReceiptDocumentUserControl.EnableButtons(!isReadOnly, !isReadOnly, true, true);

            OfferDocumentUserControl.EnableButtons(!isReadOnly, !isReadOnly, true, true);
            // EnableRestrictionChecks runs after every toggle above, so any control it also sets
            // ends up with its value rather than the one set here.
            EnableRestrictionChecks();
        }



        /// <summary>
        /// Only the price group and tax inputs are affected, and regardless of IsReadOnly; calling
        /// this with true after EnableReadOnlyForm(true) makes these three controls usable again.
        /// </summary>
        public void EnableFullyEdit(bool fullyEdit)
        {
            if (fullyEdit)
            {
                ComboBoxPriceGroup.IsEnabled = true;
                ComboBoxTax.IsEnabled = true;
                ImageNewTax.IsEnabled = true;
            }
            else
            {
                ComboBoxPriceGroup.IsEnabled = false;
                ComboBoxTax.IsEnabled = false;
                ImageNewTax.IsEnabled = false;
            }
        }

        /// <summary>
        /// Only Windows line breaks are replaced, so "a\r\nb" becomes "a b" while a lone "\n" is
        /// kept. A null input returns null because of the null-conditional call.
        /// </summary>
        private string GetClearedText(string input)
        {
            return input?.Replace("\r\n", " ");
        }
    }
}
