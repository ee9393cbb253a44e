/*
 * Event handlers and helpers for the general tab of the process editor, covering dates, payment,
 * client, variation, production type, warehouse and the manufactured article. Most handlers read
 * the current selections, recompute dependent dates such as offer validity, reminder, due,
 * expected invoice and delivery date, and raise events for the surrounding process handler. Before
 * replacing a date the user already entered, they ask with a yes/no popup. The flags
 * _isInitialized and _lockSelectionChangedHandler, together with IsLoaded, stop recalculation and
 * prompts while the control is being filled. Handler exceptions are logged and not rethrown, so
 * one failing handler does not stop the window.
 */
using IxriNo.DataWarehouse.Controller;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using CyraRex.Handler;

namespace CyraRex.Resources
{
    public partial class ProcessHandlerGeneralTabUserControl
    {
        /// <summary>
        /// Opens the manufactured serial in its editing dialog, or the manufactured article when
        /// there is no serial. A change of storage place made in the dialog is not saved directly.
        /// It is replayed as a transfer from the old place to the new one, and the storables
        /// produced by that transfer are then persisted.
        /// </summary>
        private void ButtonViewManufacturedArticle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_manufacturedSerialNumber != null)
                {
                    // This is captured before the dialog opens, because the dialog edits the
                    // serial's storage place on the same object.
                    var sourceWarehouseStoragePlace = _manufacturedSerialNumber.WarehouseStoragePlace;
                    var articleSellingSerialWindow =
                        new ArticleSellingSerialHandler(_dataCollection, _manufacturedSerialNumber);

                    articleSellingSerialWindow.Owner = _owner;
                    articleSellingSerialWindow.ShowDialog();

                    // A cancelled dialog persists nothing, even if fields were edited.
                    if (articleSellingSerialWindow.Saved)
                    {
                        if (sourceWarehouseStoragePlace !=
                            articleSellingSerialWindow.Serial.WarehouseStoragePlace)
                        {
                            var targetWarehouseStoragePlace =
                                articleSellingSerialWindow.Serial.WarehouseStoragePlace;
                            // The serial is put back on its original place so the transfer starts
                            // from where it really was, with the new place passed only as the
                            // transfer target.
                            articleSellingSerialWindow.Serial.WarehouseStoragePlace =
                                sourceWarehouseStoragePlace;

                            var transferItem = new IxriNo.DataWarehouse.Controller.Actions.ArticleTransferItem();
                            transferItem.SelectedSummary = articleSellingSerialWindow.Serial.Summary;
                            transferItem.SelectedSerials =
                                articleSellingSerialWindow.Serial.SingleObjectToList();
                            transferItem.TargetStoragePlace = targetWarehouseStoragePlace;
                            // TransferSerialArticle fills this list with every storable the move
                            // touches, and they are all handed to HandleStorable in one call.
                            var toHandle = new List<IStorableBase>();
                            IxriNo.DataWarehouse.Controller.Actions.ArticleTransferController.TransferSerialArticle(
                                transferItem, toHandle);

                            StoringProcessor.HandleStorable(toHandle);
                        }
                        else
                        {
                            // When the place is unchanged, no transfer is needed and only the
                            // serial itself is stored.
                            StoringProcessor.HandleStorable(_manufacturedSerialNumber);
                        }
                    }
                }
                else if (_manufacturedArticle != null)
                {
                    // This branch runs only when no serial is set; if both fields are null, the
                    // click does nothing.
                    TabManager.EditArticle(_owner, _dataCollection, _manufacturedArticle);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the editor stays open after a failed save
                // or transfer.
                ex.Log();
            }
        }

        private void ButtonAddManufacturingArticleComponentsAsPositions_Click(object sender,
            RoutedEventArgs e)
        {
            try
            {
                // The enclosing ProcessHandler owns the position list. If this control is not
                // hosted inside one, the click silently does nothing.
                var handler = this.FindParent<ProcessHandler>();
                if (handler != null)
                {
                    handler.AddManufacturingArticleComponentsAsPositions(
                        ArticleSelectionUserControlManufacturingArticleSummary.CurrentArticleSummary);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ProcessVariationComboBox_SelectionChanged(object sender,
            SelectionChangedEventArgs e)
        {
            try
            {
                // The as-cast yields null when nothing is selected, and that null is still
                // forwarded to the event, the customer control and RenderUiForVariation.
                var processVariation = ProcessVariationComboBox.SelectedItem as ProcessVariation;
                ProcessVariationChanged?.Invoke(this, processVariation);

                ProcessHandlerCustomerChooseUserControl.ProcessVariation = processVariation;

                // Pre- and post-texts are only preset for new processes, so switching the
                // variation of an existing process keeps its edited texts. The chosen text depends
                // on process type, variation and the selected client.
                if (_isNew)
                {
                    SetPretext(_dataCollection.GetTextBlock(_processType, processVariation,
                        ProcessTextBlockType.PreText, ComboBoxClient.SelectedItem as Client));
                    SetPosttext(_dataCollection.GetTextBlock(_processType, processVariation,
                        ProcessTextBlockType.PostText, ComboBoxClient.SelectedItem as Client));
                }

                // The reminder date depends on the variation, so it is recomputed after every
                // variation change.
                CalculateReminderDate();
                RenderUiForVariation(processVariation);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxClient_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // CurrentClient is assigned before the event is raised, so subscribers that read
                // it already see the new client.
                CurrentClient = ComboBoxClient.SelectedItem as Client;
                ProcessWorkingDaysUserControl.Client = CurrentClient;
                ClientChanged?.Invoke(sender, CurrentClient);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DatePickerDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The picker's new date is forwarded as is, and it can be null when the date is
                // cleared.
                DateChanged(this, DatePickerDate.SelectedDate);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxOfferValidity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Both the validity date and the reminder date derive from the selected number of
                // validity days, so both are refreshed.
                CalculateOfferValidityDate();
                CalculateReminderDate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sets the validity picker from the document date and the selected validity entry
        /// converted to an int. When either input is missing, the picker keeps its previous value.
        /// </summary>
        private void CalculateOfferValidityDate()
        {
            if (DatePickerDate.SelectedDate.HasValue && ComboBoxOfferValidity.SelectedItem != null)
            {
                DatePickerOfferValidity.SelectedDate = Process.CalculateOfferAvailabilityDateTime(
                    DatePickerDate.SelectedDate.Value, Convert.ToInt32(ComboBoxOfferValidity.SelectedItem));
            }
        }

        /// <summary>
        /// Does nothing until _isInitialized is set, so selection events raised while the control
        /// is being filled compute nothing.
        /// </summary>
        private void CalculateReminderDate()
        {
            if (_isInitialized)
            {
                int? offerValidityDays = null;
                int intOut;
                // Only a string item that parses as an int counts as validity days. Any other item
                // passes null days to the controller.
                if (int.TryParse(ComboBoxOfferValidity.SelectedItem as string, out intOut))
                {
                    offerValidityDays = intOut;
                }

                // The controller gets every date the reminder can depend on: document, receipt,
                // overwritten due date and valuta, plus payment terms and working days.
                var reminderDate = ProcessUIController.CalculateReminderDate(_owner, _dataCollection, _processType,
                    ProcessVariationComboBox.SelectedItem as ProcessVariation, _workingDays,
                    DatePickerDate.SelectedDate, DatePickerReceiptDate.SelectedDate,
                    DatePickerInvoiceDueDateOverwritten.SelectedDate, ComboBoxPayment.SelectedItem as Payment,
                    offerValidityDays, DatePickerValuta.SelectedDate, false);

                // A null result leaves the current reminder date in place rather than clearing it.
                if (reminderDate.HasValue)
                {
                    DatePickerOfferReminderDate.SelectedDate = reminderDate;
                }
            }
        }

        /// <summary>
        /// Asks the controller for an expected invoice date based on the current value and the
        /// working days. A different proposal is applied without asking when the picker is empty,
        /// and only after a yes answer when a date is already set.
        /// </summary>
        private void CalculateExpectedInvoiceDate()
        {
            var temp =
                ProcessUIController.CalculateExpectedInvoiceDate(_dataCollection,
                    DatePickerExpectedInvoiceDate.SelectedDate, _workingDays);

            if (temp != DatePickerExpectedInvoiceDate.SelectedDate)
            {
                // This defaults to Yes so that an empty picker is filled without a popup.
                var overwriteExpectedInvoiceDate = MessageBoxResult.Yes;
                if (DatePickerExpectedInvoiceDate.SelectedDate != null)
                {
                    string overwriteMessage =
                        _dataCollection.Configuration.TranslationCollection.GetTranslation(
                            "PopupOverwriteExpectedInvoiceDate");
                    string overWriteHeadline =
                        _dataCollection.Configuration.TranslationCollection.GetTranslation(
                            "PopupOverwriteExpectedInvoiceDateHeadline");

                    // The message template is filled with the display name of the configured
                    // expected-invoice-date rule, so the user sees which rule produced the
                    // proposal.
                    overwriteExpectedInvoiceDate = PopupControls.YesNoDialogue(_owner,
                        _dataCollection.Configuration,
                        string.Format(overwriteMessage,
                            _dataCollection.IxriNoSettings.ExpectedInvoiceDate.DisplayName), overWriteHeadline,
                        MessageBoxResult.None);
                }


                if (overwriteExpectedInvoiceDate == MessageBoxResult.Yes)
                {
                    DatePickerExpectedInvoiceDate.SelectedDate = temp;
                }
            }
        }

        /// <summary>
        /// Derives the delivery date from the working days according to the
        /// DeliveryDateEqualsWorkingDay setting. Undefined turns this off. FirstWorkingDay takes
        /// the date of the first working day's start, and LastWorkingDay takes the date of the last
        /// one's end. Any other value keeps the current date, so nothing changes.
        /// </summary>
        private void CalculateDeliveryDate()
        {
            if (_dataCollection.IxriNoSettings.DeliveryDateEqualsWorkingDay != ExpectedInvoiceDate.Undefined)
            {
                var temp = DatePickerDeliveryDate.SelectedDate;
                if (_dataCollection.IxriNoSettings.DeliveryDateEqualsWorkingDay ==
                    ExpectedInvoiceDate.FirstWorkingDay)
                {
                    // .Date drops the time of day, so the comparison with the picker below is made
                    // on whole days.
                    temp = WorkingDayController.GetStartTime(_workingDays).Date;
                }
                else if (_dataCollection.IxriNoSettings.DeliveryDateEqualsWorkingDay ==
                         ExpectedInvoiceDate.LastWorkingDay)
                {
                    temp = WorkingDayController.GetEndTime(_workingDays).Date;
                }

                if (DatePickerDeliveryDate.SelectedDate != temp)
                {
                    // As with the expected invoice date, an empty picker is filled silently and an
                    // existing date is only replaced after a yes answer.
                    var overwriteDeliveryDate = MessageBoxResult.Yes;
                    var deliveryDate = DatePickerDeliveryDate.SelectedDate;
                    if (deliveryDate != null)
                    {
                        string overwriteMessage =
                            _dataCollection.Configuration.TranslationCollection.GetTranslation(
                                "PopupOverwriteDeliveryDate");
                        string overWriteHeadline =
                            _dataCollection.Configuration.TranslationCollection.GetTranslation(
                                "PopupOverwriteDeliveryDateHeadline");

                        overwriteDeliveryDate = PopupControls.YesNoDialogue(_owner,
                            _dataCollection.Configuration,
                            string.Format(overwriteMessage,
                                _dataCollection.IxriNoSettings.DeliveryDateEqualsWorkingDay.DisplayName),
                            overWriteHeadline,
                            MessageBoxResult.None);
                    }

                    if (overwriteDeliveryDate == MessageBoxResult.Yes)
                    {
                        DatePickerDeliveryDate.SelectedDate = temp;
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to a new payment term. For incoming invoices and credit notes with a receipt
        /// date, it offers to set the overwritten due date to the receipt date plus the term's
        /// days. For example, a receipt date of 1 March and a payment value of 14 gives 15 March.
        /// Unlike the receipt-date handler, this one ignores the valuta date.
        /// </summary>
        private void ComboBoxPayment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    var payment = ComboBoxPayment.SelectedItem as Payment;
                    var processVariation = ProcessVariationComboBox.SelectedItem as ProcessVariation;
                    // The prompt is suppressed while selections are being set by code
                    // (_lockSelectionChangedHandler) and before the control is loaded, so loading
                    // a process never asks questions.
                    if (!_lockSelectionChangedHandler && IsLoaded && payment != null)
                    {
                        if (DatePickerReceiptDate.SelectedDate.HasValue && processVariation != null &&
                            processVariation.In(ProcessVariation.IncomingInvoice,
                                ProcessVariation.IncomingCreditNote))
                        {
                            if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration,
                                    _controlTranslator.TranslateCode(
                                        "QuestionOverwriteInvoiceDueDateOverwritten"),
                                    _controlTranslator.TranslateCode(
                                        "QuestionOverwriteInvoiceDueDateOverwrittenHeadline")) ==
                                MessageBoxResult.Yes)
                            {
                                DatePickerInvoiceDueDateOverwritten.SelectedDate =
                                    DatePickerReceiptDate.SelectedDate.Value.AddDays(payment.Value);
                            }
                        }
                    }

                    // Reminder recalculation and the direct debit check are also skipped while the
                    // lock is set.
                    if (!_lockSelectionChangedHandler)
                    {
                        CalculateReminderDate();
                        HandleDirectDebit();
                    }

                    if (payment != null)
                    {
                        // This is raised even while the lock is set. The flag is true when the
                        // payment term has a value of 0 days.
                        PaymentChanged?.Invoke(this, payment.Value == 0);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Warns when direct debit is chosen but the customer's bank data cannot support it. It
        /// returns early unless the owner is a rendered ProcessHandler, a direct debit payment and
        /// a person are set, and the process is neither a charter nor a purchase process. The
        /// warning only appears for Confirmation and Offer variations, shows at most one message,
        /// and leaves the payment selection unchanged.
        /// </summary>
        public void HandleDirectDebit()
        {
            var payment = ComboBoxPayment.SelectedItem as Payment;
            var handler = _owner as ProcessHandler;
            if (handler == null || !handler.IsRendered || payment == null || _person == null ||
                !payment.DirectDebit || _processType == ProcessType.CharterProcess ||
                _processType == ProcessType.PurchaseProcess)
            {
                return;
            }

            if ((ProcessVariationComboBox.SelectedItem as ProcessVariation).In(ProcessVariation.Confirmation,
                ProcessVariation.Offer))
            {
                // For an archive copy, the person is looked up by SourceHashcode, so the check
                // uses the person the copy was taken from rather than the copy.
                var person = _dataCollection.GetPerson(
                    _person is IArchiveCopy ? (_person as IArchiveCopy).SourceHashcode : _person.Hashcode, true);
                // A blank IBAN takes priority, and the validation warning is only shown when an
                // IBAN exists but BankDataValid is false.
                if (String.IsNullOrWhiteSpace(person.BankIBAN))
                {
                    PopupControls.OkDialogue(_owner, _dataCollection.Configuration,
                        _controlTranslator.TranslateCode("MessageBankDataNoIban"),
                        _controlTranslator.TranslateCode("MessageBankDataHeadline"));
                }
                else if (!person.BankDataValid)
                {
                    PopupControls.OkDialogue(_owner, _dataCollection.Configuration,
                        _controlTranslator.TranslateCode("MessageBankDataNoValidation"),
                        _controlTranslator.TranslateCode("MessageBankDataHeadline"));
                }
            }
        }

        /// <summary>
        /// Offers to recompute the overwritten due date when the receipt date changes on an
        /// incoming invoice or credit note. The valuta date, when set, replaces the receipt date as
        /// the base. For example, a receipt date of 1 March, a valuta date of 5 March and a payment
        /// value of 30 give 4 April.
        /// </summary>
        private void DatePickerReceiptDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    // The same guards as in the payment handler keep this from prompting while a
                    // process is being loaded.
                    if (!_lockSelectionChangedHandler && IsLoaded)
                    {
                        var payment = ComboBoxPayment.SelectedItem as Payment;
                        var processVariation = ProcessVariationComboBox.SelectedItem as ProcessVariation;
                        if (payment != null)
                        {
                            if (DatePickerReceiptDate.SelectedDate.HasValue && processVariation != null &&
                                processVariation.In(ProcessVariation.IncomingInvoice,
                                    ProcessVariation.IncomingCreditNote))
                            {
                                if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration,
                                        _controlTranslator.TranslateCode(
                                            "QuestionOverwriteInvoiceDueDateOverwritten"),
                                        _controlTranslator.TranslateCode(
                                            "QuestionOverwriteInvoiceDueDateOverwrittenHeadline")) ==
                                    MessageBoxResult.Yes)
                                {
                                    if (!DatePickerValuta.SelectedDate.HasValue)
                                    {
                                        DatePickerInvoiceDueDateOverwritten.SelectedDate =
                                            DatePickerReceiptDate.SelectedDate.Value.AddDays(payment.Value);
                                    }
                                    else
                                    {
                                        DatePickerInvoiceDueDateOverwritten.SelectedDate =
                                            DatePickerValuta.SelectedDate.Value.AddDays(payment.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ProcessHandlerProcessProjectChooseUserControl_SelectedProcessProjectChanged(object sender,
            ProcessProject e)
        {
            try
            {
                SelectedProcessProjectChanged(e);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Links the cost object number to the chosen project. With a project, the number is copied
        /// and the text box is locked. Without one, the box is unlocked but keeps the text it last
        /// showed.
        /// </summary>
        public void SelectedProcessProjectChanged(ProcessProject processProject, bool showQuestionDialogs = true)
        {
            try
            {
                if (processProject != null)
                {
                    TextBoxCostObjectNumber.IsReadOnly = true;
                    TextBoxCostObjectNumber.Text = processProject.CostObjectNumber;
                }
                else
                {
                    TextBoxCostObjectNumber.IsReadOnly = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Creates a new production type through its dialog. After a save, the combo box is rebound
        /// and the new type is selected.
        /// </summary>
        private void CommandNewProductionType_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var productionTypeHandler = new ProductionTypeHandler(_dataCollection);
                productionTypeHandler.Owner = _owner;
                productionTypeHandler.ShowDialog();
                if (productionTypeHandler.Saved)
                {
                    // Setting ItemsSource to null first forces the combo box to rebuild its items
                    // from the collection, so the newly added type appears.
                    ComboBoxProductionType.ItemsSource = null;
                    ComboBoxProductionType.ItemsSource = _dataCollection.ProductionTypeCollection;
                    // The new type is only selected when it is actually present in the rebuilt
                    // list.
                    if (ComboBoxProductionType.Items.Contains(productionTypeHandler.ProductionType))
                    {
                        ComboBoxProductionType.SelectedItem = productionTypeHandler.ProductionType;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Applies the defaults of the chosen production type. When the type has a project fee
        /// scale that differs from the current one and the freeze box is explicitly unchecked, the
        /// user is asked whether to take the scale, and the type's flat-rate discount becomes the
        /// default. In every other case with a type selected, subscribers receive a null discount.
        /// EventProductionTypeChanged fires for every selection, including null.
        /// </summary>
        private void ComboBoxProductionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (IsInitialized)
                {
                    var productionType = ComboBoxProductionType.SelectedItem as ProductionType;
                    if (productionType != null)
                    {
                        var productionTypeProjectFeeScale = productionType?.ProjectFeeScale;

                        // IsChecked == false excludes both the checked and the indeterminate
                        // (null) state, so a frozen fee is never touched.
                        if (productionTypeProjectFeeScale != null &&
                            ComboBoxProjectFeeScale.SelectedItem != productionTypeProjectFeeScale &&
                            CheckBoxFreezeProjectFee.IsChecked == false)
                        {
                            if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration,
                                    _dataCollection.Configuration.TranslationCollection.GetTranslation(
                                        "QuestionOverwriteProjectFeeInProjectMessage"),
                                    _dataCollection.Configuration.TranslationCollection.GetTranslation(
                                        "QuestionOverwriteProjectFeeInProjectHeadline")) == MessageBoxResult.Yes)
                            {
                                ComboBoxProjectFeeScale.SelectedItem = productionTypeProjectFeeScale;
                            }

                            // The discount event fires only when the default actually changes, and
                            // it does so whether or not the user accepted the fee scale.
                            if (_defaultDiscountForFlatRates != productionType.DiscountForFlatRates)
                            {
                                _defaultDiscountForFlatRates = productionType.DiscountForFlatRates;
                                DefaultDiscountForFlatRatesChanged?.Invoke(this,
                                    _defaultDiscountForFlatRates);
                            }
                        }
                        else
                        {
                            DefaultDiscountForFlatRatesChanged?.Invoke(this,
                                null);
                        }
                    }

                    EventProductionTypeChanged?.Invoke(this, productionType);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this one writes the exception text to the configured
                // log path through ExceptionLog.
                new ExceptionLog(ex.ToString(), _dataCollection.Configuration.LogPath);
            }
        }

        private void ComboBoxSourceWarehouse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var warehouse = ComboBoxSourceWarehouse.SelectedItem as Warehouse;

                // A cleared selection is not forwarded, so subscribers keep the last warehouse.
                if (warehouse != null)
                {
                    SourceWarehouseChanged?.Invoke(this, warehouse);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// For rental processes that already have a customer, when delivery notes without assigned
        /// devices are allowed, it checks for other open processes of that customer and disables
        /// the customer-choose image.
        /// </summary>
        private void ProcessHandler_Loaded(object sender, RoutedEventArgs e)
        {
            if (_person != null && _processType == ProcessType.RentalProcess &&
                _dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
            {
                CheckForAlreadyOpenProcessForCustomerPopup(_person);
                ProcessHandlerCustomerChooseUserControl.ImageChooseCustomer.IsEnabled = false;
            }
        }

        /// <summary>
        /// Adjusts the tab's layout to the process type. Rental and installation processes keep the
        /// default layout. Manufacturing shows the manufacturing article section, and the other
        /// listed types hide sections or lock the currency. Visibility.Hidden keeps the layout
        /// space of hidden parts. Nothing is made visible again for other types, so the result
        /// depends on the starting XAML state.
        /// </summary>
        private void RenderGuiForType(ProcessType processType)
        {
            try
            {
                if (!processType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess))
                {
                    if (processType == ProcessType.ManufacturingProcess)
                    {
                        GridManufacturingArticleSummary.Visibility = Visibility.Visible;
                        BorderManufacturingArticleSummary.Visibility = Visibility.Visible;
                    }
                    else if (processType == ProcessType.SellingProcess)
                    {
                        // Selling processes use neither working days, shipping and return,
                        // warehouses nor a project fee scale, so those sections are hidden.
                        BorderWorkingDays.Visibility = Visibility.Hidden;
                        ProcessWorkingDaysUserControl.Visibility = Visibility.Hidden;
                        GridShippingReturn.Visibility = Visibility.Hidden;
                        GridSourceWarehouse.Visibility = Visibility.Hidden;
                        GridTargetWarehouse.Visibility = Visibility.Hidden;
                        GridProjectFeeScale.Visibility = Visibility.Hidden;
                    }
                    else if (processType == ProcessType.PurchaseProcess)
                    {
                        BorderWorkingDays.Visibility = Visibility.Hidden;
                        ProcessWorkingDaysUserControl.Visibility = Visibility.Hidden;
                        GridShippingReturn.Visibility = Visibility.Hidden;
                        // The currency cannot be changed for purchase processes, and charter
                        // processes below are locked the same way.
                        ComboBoxCurrency.IsEnabled = false;
                        GridSourceWarehouse.Visibility = Visibility.Hidden;
                        GridTargetWarehouse.Visibility = Visibility.Hidden;
                        GridProductionType.Visibility = Visibility.Hidden;
                        GridProjectFeeScale.Visibility = Visibility.Hidden;
                    }
                    else if (processType == ProcessType.CharterProcess)
                    {
                        ComboBoxCurrency.IsEnabled = false;
                    }
                    else if (processType == ProcessType.ServiceProcess)
                    {
                        BorderWorkingDays.Visibility = Visibility.Hidden;
                        GridSourceWarehouse.Visibility = Visibility.Hidden;
                        GridTargetWarehouse.Visibility = Visibility.Hidden;
                        GridProjectFeeScale.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
