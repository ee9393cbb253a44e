/*
 * Checks the general tab of a process editor before the process is saved or printed, and holds two
 * helpers used around saving. TabProcessIsValid runs every applicable check instead of stopping at
 * the first failure. It collects localized messages in a StringBuilder and appends that text to
 * the caller's errorMessage. The customer sub-controls write into errorMessage directly.
 * GetCurrencyExchangeFactor works out the currency factor, possibly by asking the user in a modal
 * dialog, and caches it in _currencyExchangeFactor. CheckConfirmationOfDeliveryReminder registers
 * and stores the delivery reminder and may mark it done.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Models.Enum;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerGeneralTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerGeneralTabUserControl : UserControl
    {
        /// <summary>
        /// valid starts true and is only ever set to false, so the result is false if any check
        /// fails. checkIdentifier and checkCommission turn off those two checks.
        /// postPrintValidation skips every form check and leaves only the invoice date overlap
        /// check further down.
        /// </summary>
        public bool TabProcessIsValid(ref string errorMessage, bool checkIdentifier = true, bool checkCommission = true, bool postPrintValidation = false)
        {
            // The builder starts with the caller's current text. The customer sub-controls below
            // write into errorMessage itself, not into this builder.
            var stringBuilder = new StringBuilder(errorMessage);

            bool valid = true;
            // This is set when the customer choice fails, so that the address check can be
            // skipped.
            bool clientNull = false;

            if (!postPrintValidation)
            {
                if (ProcessVariationComboBox.SelectedItem == null)
                {
                    valid = false;
                    stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidVariation"));
                }

                // Only manufacturing processes need an article summary.
                if (_processType == ProcessType.ManufacturingProcess)
                {
                    if (ArticleSelectionUserControlManufacturingArticleSummary.CurrentArticleSummary == null)
                    {
                        valid = false;
                        stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidManufacturingArticleSummary"));
                    }
                }

                // The filter doubles single quotes inside the quoted literal, so O'Neil becomes
                // O''Neil. The call comes before the duplicate search below, which reads
                // _dataCollection.Processes.
                _dataCollection.AppendProcesses("Identifier='" + TextBoxIdentifier.Text.Replace("'", "''") + "'");

                if (checkIdentifier)
                {
                    // Uniqueness depends on the variation, so the identifier is checked only once
                    // a variation has been chosen.
                    if (ProcessVariationComboBox.SelectedItem != null)
                    {
                        if (string.IsNullOrEmpty(TextBoxIdentifier.Text))
                        {
                            valid = false;
                            stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidIdentifier"));
                        }
                        else if (_dataCollection.Processes.Any(p =>
                            p.Hashcode != _process.Hashcode && p.Identifier == TextBoxIdentifier.Text && GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, p.Client, p.ProcessType, p.ProcessVariation)
                            == GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, ComboBoxClient.SelectedItem as Client, _process.ProcessType, ProcessVariationComboBox.SelectedItem as ProcessVariation)))
                        {
                            // A duplicate is another process with the same identifier whose
                            // generic number matches this one. The other process is told apart by
                            // a different Hashcode, so the process being edited is excluded. The
                            // generic number comes from client, process type and variation. So two
                            // processes may share an identifier when their generic numbers differ.
                            valid = false;
                            stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidIdentifier"));
                        }
                    }
                }

                // An empty name fails only when ProcessAutoCommission is off.
                if (checkCommission)
                {
                    //Wenn auto_comission einstellung aktiv ist wird vom prozess script der commission gesetzt, daher nicht hier, wegen dem
                    //Pluginproblem.
                    if (string.IsNullOrEmpty(TextBoxName.Text) && !_dataCollection.IxriNoSettings.ProcessAutoCommission)
                    {
                        valid = false;
                        stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidCommission"));
                    }
                }

                // The sub-control adds its own message to errorMessage through ref, not to
                // stringBuilder.
                if (!ProcessHandlerCustomerChooseUserControl.IsValid(ref errorMessage))
                {
                    valid = false;
                    clientNull = true;
                }

                // When the customer choice is invalid, the address is not checked, so the user
                // gets no follow-on address error.
                if (!clientNull)
                {
                    if (!ProcessHandlerCustomerAddressUserControl.IsValid(ref errorMessage))
                    {
                        valid = false;
                    }
                }

                if (!ProcessHandlerCustomerPersonUserControl.IsValid(ref errorMessage))
                {
                    valid = false;
                }

                if (!DatePickerDate.SelectedDate.HasValue)
                {
                    valid = false;
                    stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDate"));
                }

                // Warehouse, production type and fee scale checks apply only to these four process
                // types. Both warehouse checks also need
                // EnableTemporaryWarehouseAvailabilityCalculation to be on.
                if (_processType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.CharterProcess))
                {
                    //temporäre Lagerbestände - werden nur geprüft, wenn der Prozesstyp es auch unterstützt.
                    if (_dataCollection.IxriNoSettings.EnableTemporaryWarehouseAvailabilityCalculation)
                    {
                        if (ComboBoxSourceWarehouse.SelectedItem == null)
                        {
                            valid = false;
                            stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidSourceWarehouse"));
                        }
                    }

                    if (_dataCollection.IxriNoSettings.EnableTemporaryWarehouseAvailabilityCalculation)
                    {
                        if (ComboBoxTargetWarehouse.SelectedItem == null)
                        {
                            valid = false;
                            stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTargetWarehouse"));
                        }
                    }

                    // Charter processes need warehouses but not a production type or a fee scale.
                    if (_processType != ProcessType.CharterProcess)
                    {
                        //Ereignisart ist Pflichtfeld
                        RequiredFieldValidationController.ValidateRequiredField(ComboBoxProductionType.SelectedItem, OwnerType.Process, "EventProductionType", ref stringBuilder, ref valid);

                        //Honorarskala ist Pflichtfeld
                        RequiredFieldValidationController.ValidateRequiredField(ComboBoxProjectFeeScale.SelectedItem, OwnerType.Process, "ProjectFee", ref stringBuilder, ref valid);
                    }
                }

                // Agent, price group, tax, shipping, payment and terms are required for every
                // process type and variation.
                if (ComboBoxAgent.SelectedItem == null)
                {
                    valid = false;
                    stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidAgent"));
                }

                if (ComboBoxPriceGroup.SelectedItem == null)
                {
                    valid = false;
                    stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPriceGroup"));
                }

                if (ComboBoxTax.SelectedItem == null)
                {
                    valid = false;
                    stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTax"));
                }

                if (ComboBoxShipping.SelectedItem == null)
                {
                    valid = false;
                    stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidShipping"));
                }

                //                        Abholung
                if (ComboBoxShippingReturn.SelectedItem == null && Process != null)
                {
                    // A return shipping is required for these five types, which include
                    // ServiceProcess. The test reads the Process property, not _processType, and
                    // is skipped when Process is null.
                    if (Process.ProcessType == ProcessType.RentalProcess || Process.ProcessType == ProcessType.InstallationProcess
                           || Process.ProcessType == ProcessType.ManufacturingProcess || Process.ProcessType == ProcessType.CharterProcess
                           || Process.ProcessType == ProcessType.ServiceProcess)
                    {
                        valid = false;
                        stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidShippingReturn"));
                    }
                }

                if (ComboBoxPayment.SelectedItem == null)
                {
                    valid = false;
                    stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPayment"));
                }

                if (ComboBoxTerms.SelectedItem == null)
                {
                    valid = false;
                    stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTerms"));
                }

                //Prioritiy, Kostenstelle, Kostenträger

                //Priorität ist Pflichtfeld
                RequiredFieldValidationController.ValidateRequiredField(ComboBoxPriority.SelectedItem, OwnerType.Process, "Priority", ref stringBuilder, ref valid);

                //Kostenstelle ist Pflichtfeld
                RequiredFieldValidationController.ValidateRequiredField(ComboBoxCostCenter.SelectedItem, OwnerType.Process, "CostCenter", ref stringBuilder, ref valid);

                //Kostenträger ist Pflichtfeld
                RequiredFieldValidationController.ValidateRequiredField(ComboBoxCounterCostCenter.SelectedItem, OwnerType.Process, "CounterCostCenter", ref stringBuilder, ref valid);

                //Lieferdatum
                RequiredFieldValidationController.ValidateRequiredField(DatePickerDeliveryDate.SelectedDate, OwnerType.Process, "DeliveryDate", ref stringBuilder, ref valid);
                
                // The null check guards the cast. Probability is required only for offers and
                // confirmations, and the call is given the range 1 to 100.
                if (ProcessVariationComboBox.SelectedItem != null && ((ProcessVariation)ProcessVariationComboBox.SelectedItem).In(ProcessVariation.Offer, ProcessVariation.Confirmation))
                {
                    //Wahrscheinlichkeit
                    RequiredFieldValidationController.ValidateRequiredField(NumericUpDownProbability.Value, OwnerType.Process, "Probability", 1, 100, ref stringBuilder, ref valid);
                }

                // An expected invoice date is required for orders, offers and confirmations.
                if (ProcessVariationComboBox.SelectedItem != null && ((ProcessVariation)ProcessVariationComboBox.SelectedItem).In(ProcessVariation.Order, ProcessVariation.Offer, ProcessVariation.Confirmation))
                {
                    RequiredFieldValidationController.ValidateRequiredField(DatePickerExpectedInvoiceDate.SelectedDate, OwnerType.Process, "ExpectedInvoiceDate", ref stringBuilder, ref valid);
                }
                // "Projekt" ist ein Pflichtfeld (Config)
                valid &= ProcessHandlerProjectChooseUserControl.IsValid(OwnerType.Process, ref stringBuilder);

                // "Projekt" und "Vorgang" sind ein Pflichtfeld (Config)
                valid &= ProcessHandlerProcessProjectChooseUserControl.IsValid(OwnerType.Process, ref stringBuilder);

                // Working days are required for four types unless the RentalWithoutWorkingDays
                // setting is on.
                if (!_dataCollection.IxriNoSettings.RentalWithoutWorkingDays && _processType != null)
                {
                    //Einsatztage ist ein Pflichtfeld (Config)
                    if (_processType == ProcessType.RentalProcess || _processType == ProcessType.InstallationProcess
                            || _processType == ProcessType.ManufacturingProcess || _processType == ProcessType.CharterProcess)
                    {
                        // A null list and an empty list both count as missing.
                        if (_workingDays == null || _workingDays.Count == 0)
                        {
                            valid = false;
                            stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidWorkingDays"));
                        }
                    }
                }

                // Incoming invoices and incoming credit notes need a receipt number, a receipt
                // date and an overwritten due date. Each one that is missing adds its own message.
                if (_processType != null && ((ProcessVariation)ProcessVariationComboBox.SelectedItem).In(ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote))
                {
                    if (string.IsNullOrEmpty(TextBoxReceiptNumber.Text))
                    {
                        valid = false;
                        stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidReceiptNumber"));
                    }

                    if (!DatePickerReceiptDate.SelectedDate.HasValue)
                    {
                        valid = false;
                        stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidReceiptDate"));
                    }

                    if (!DatePickerInvoiceDueDateOverwritten.SelectedDate.HasValue)
                    {
                        valid = false;
                        stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidReceiptDueDateOverwritten"));
                    }
                }
            }

            // This block runs even when postPrintValidation is true. It applies only to a Process
            // that already has a Date.
            if (Process != null)
            {
                if (Process.Date != null)
                {
                    // Only invoice-like variations are checked: invoice, cancelled invoice, credit
                    // note and cancelled credit note.
                    if (Process.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CancelledInvoice, ProcessVariation.CreditNote, ProcessVariation.CancelledCreditNote))
                    {
                        // Dates are compared by day, ignoring time. A stored 03.05.2024 10:00 and
                        // a selected 03.05.2024 count as unchanged, so the overlap check is
                        // skipped.
                        if (DatePickerDate.SelectedDate.HasValue && DatePickerDate.SelectedDate.Value.Date != Process.Date.Value.Date)
                        {
                            DateTime? preSelected = null;
                            // prüfen, ob das aussgewählte Datum Überlappungen erzeugt
                            if (ProcessController.CheckChangeOfInvoiceDateIsValid(_dataCollection, DatePickerDate.SelectedDate, out preSelected) == false && preSelected.HasValue)
                            {
                                // Fehlermeldung schreiben
                                valid = false;
                                // This fails only when the controller rejects the change and also
                                // supplies a date. The message ends with that date in dd.MM.yyyy
                                // form, for example "...12.04.2024".
                                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDateChange") + preSelected.Value.Date.ToString("dd.MM.yyyy"));
                            }
                        }
                    }
                }
            }
            // The builder's text, which began with the incoming errorMessage, is appended to the
            // ref parameter.
            errorMessage += stringBuilder.ToString();
            // The caller gets the overall result and reads the messages from errorMessage.
            return valid;
        }

        /// <summary>
        /// holt den währungsumrechnungsfaktor
        /// </summary>
        /// <param name="currencyExchangeFactor"></param>
        /// <returns></returns>
        private decimal GetCurrencyExchangeFactor(decimal currencyExchangeFactor)
        {
            // The incoming factor is returned unchanged when the window is not shown and the
            // currency is not the default.
            decimal currencyFactorExchange = currencyExchangeFactor;

            // The dialog opens only when the window is shown and the selected currency differs
            // from the default currency.
            if (WindowShown && (Currency)ComboBoxCurrency.SelectedItem != _dataCollection.IxriNoSettings.DefaultCurrency)
            {
                // The calculator gets both currencies, the current factor, the precalculated total
                // and the process hashcode.
                CurrencyCalculator currencyCalculator = new CurrencyCalculator(_dataCollection, (Currency)ComboBoxCurrency.SelectedItem, _dataCollection.IxriNoSettings.DefaultCurrency, currencyExchangeFactor, _process.TotalPrecalculated, Process.Hashcode);
                // The cancel button is hidden, so the user is steered to confirm a factor. The
                // dialog blocks until it closes because of ShowDialog.
                currencyCalculator.SetCancelButtonVisibility(Visibility.Collapsed);
                currencyCalculator.Owner = _owner;
                currencyCalculator.ShowDialog();

                // The dialog's factor is used only if the user saved. Otherwise the factor passed
                // in is kept.
                if (currencyCalculator.Saved)
                {
                    currencyFactorExchange = currencyCalculator.CurrencyExchangeFactor;
                }
            }
            else if ((Currency)ComboBoxCurrency.SelectedItem == _dataCollection.IxriNoSettings.DefaultCurrency)
            {
                // The default currency always converts at factor 1, whatever factor was passed in.
                currencyFactorExchange = 1;
            }
            // The field is updated on every path, so it always matches the value returned.
            this._currencyExchangeFactor = currencyFactorExchange;

            return currencyFactorExchange;
        }

        /// <summary>
        /// Erstinbetriebnahmedatum Reminder muss im DataCollection benachrichtigt werden
        /// </summary>
        private void CheckConfirmationOfDeliveryReminder()
        {
            // Wenn Es einen Reminder an gibt, wird der nachfolgende Code ausgeführt
            if (_confirmationOfDeliveryReminder != null && !_confirmationOfDeliveryReminder.IsStored)
            {
                // The reminder is added and handed to StoringProcessor only while IsStored is
                // false, so repeated calls do not add it to Reminders twice.
                _dataCollection.Reminders.Add(_confirmationOfDeliveryReminder);
                StoringProcessor.HandleStorable(_confirmationOfDeliveryReminder);
            }

            // Wenn der Reminder dann auf Done steht, wird beim Speichern der Status 
            // des Reminders auf Done gesetzt. In ReminderTasksFromProcess Generator
            if (_confirmationOfDeliveryReminder != null && _confirmationOfDeliveryReminder.ReminderStatus != ReminderStatus.Done && !string.IsNullOrEmpty(_process.ConfirmationOfDeliveryHashcode))
            {
                // The reminder is marked done only when the process has a confirmation-of-delivery
                // hashcode. This runs after the storing step, so a new reminder is registered
                // before its status changes.
                _confirmationOfDeliveryReminder.SetToDone();
            }
        }
    }
}
