/*
 * Copies the values of a process editor's general tab into a process object when it is saved, and
 * fills the customer-related fields when a customer is chosen. SaveProcess validates the tab and
 * then writes the controls into the process. It hands the customer parts to three child controls
 * and, for a new process still showing the placeholder number, reserves a generated number. While
 * that number is built, GenericNumber_OnGenericPropertyUsed records placeholder values on the
 * form's _process and refreshes the owner's property panel. AugmentCustomerForm locks selection
 * handling, applies defaults through ResetFormCustomer, overlays the person's own settings and
 * then raises CustomerChanged or CustomerEdited.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using CyraRex.Controller;
using CyraRex.Handler;
using CyraRex.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;


namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerGeneralTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerGeneralTabUserControl : UserControl
    {
        /// <summary>
        /// Returns true when the tab passes validation and its values were written into process;
        /// otherwise it shows the collected reasons in a validation popup and returns false. The
        /// generated number and auto-filled event name are written to the _process field rather
        /// than to the argument.
        /// </summary>
        public bool SaveProcess(Process process)
        {
            bool isValid = false;
            string invalidReason = string.Empty;

            // The flag passed to validation depends on the case: an existing process gives true; a
            // new process with a typed number gives true; a new process whose box still shows the
            // translated "number will be generated" text gives false.
            bool isNumberDisabled = _isNew;
            if (isNumberDisabled && TextBoxIdentifier.Text == _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNumberWillBeGenerated"))
            {
                isNumberDisabled = false;
            }
            else if (!_isNew)
            {
                isNumberDisabled = true;
            }

            // TabProcessIsValid appends its messages to invalidReason through the ref parameter,
            // and those messages feed the popup in the else branch below.
            isValid = TabProcessIsValid(ref invalidReason, isNumberDisabled, true);

            if (isValid)
            {
                if (_isNew)
                {
                    // The client is only taken from the combo box for new processes, so saving an
                    // existing process leaves its client unchanged; the shipping status is
                    // likewise reset only on creation.
                    if (ComboBoxClient.SelectedItem != null)
                    {
                        process.Client = (Client)ComboBoxClient.SelectedItem;
                    }

                    process.ProcessShippingStatus = ProcessShippingStatus.None;
                }

                if (ProcessVariationComboBox.SelectedItem != null)
                {
                    process.ProcessVariation = (ProcessVariation)ProcessVariationComboBox.SelectedItem;
                }

                // Fills an empty identifier from the box; for a new process this can be the
                // placeholder text, which the number generation block further down replaces.
                if (string.IsNullOrEmpty(process.Identifier) && !string.IsNullOrEmpty(TextBoxIdentifier.Text))
                {
                    process.Identifier = TextBoxIdentifier.Text;
                }

                // Renaming an existing process needs the CHANGEPROCESSIDENTIFIER right and is
                // refused for invoices, ReLi, delivery notes and incoming invoices. The variation
                // tested here is the one just taken from the combo box, and a history entry is
                // created before the identifier is overwritten.
                if (process.Identifier != TextBoxIdentifier.Text
                    && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                        _dataCollection.CurrentUser.CombinedRightsBitMask,
                        UserRightContainer.Process, "CHANGEPROCESSIDENTIFIER")
                    && process.ProcessVariation != ProcessVariation.Invoice
                    && process.ProcessVariation != ProcessVariation.ReLi
                    && process.ProcessVariation != ProcessVariation.DeliveryNote
                    && process.ProcessVariation != ProcessVariation.IncomingInvoice
                    && !_isNew
                    && process.Identifier != TextBoxIdentifier.Text)
                {
                    HistoryHandlerController.CreateHistory(_dataCollection, "CHANGEPROCESSIDENTIFIER", HistoryParticipatorType.Process, Process);

                    process.Identifier = TextBoxIdentifier.Text;
                }

                // Priority and probability are cleared first, so an empty selection or a hidden
                // probability input stores null instead of keeping the old value.
                process.Priority = null;
                if (ComboBoxPriority.SelectedItem != null)
                {
                    process.Priority = ComboBoxPriority.SelectedItem as Priority;
                }

                process.Probability = null;

                if (NumericUpDownProbability.Visibility == Visibility.Visible)
                {
                    process.Probability = NumericUpDownProbability.Value;
                }

                process.CycleProcess = ComboBoxCycle.SelectedItem as CycleProcess;

                process.IsAdditionalProcess = CheckBoxIsAdditionalProcess.IsChecked.GetValueOrDefault(false);

                // An empty project choice keeps the existing project, while an empty
                // process-project choice sets the hashcode to null.
                if (this.ProcessHandlerProjectChooseUserControl.SelectedProject != null)
                {
                    process.Project = this.ProcessHandlerProjectChooseUserControl.SelectedProject;
                }

                process.ProcessProjectHashcode = ProcessHandlerProcessProjectChooseUserControl.SelectedProcessProject?.Hashcode;

                process.CostObjectNumber = TextBoxCostObjectNumber.Text;

                process.ManufacturingArticleSummary = ArticleSelectionUserControlManufacturingArticleSummary.CurrentArticleSummary;
                process.ManufacturingArticleAmount = NumericUpDownManufacturingArticleAmount.Value;

                // Each child control writes its own customer, address and contact fields into the
                // process through the ref argument.
                ProcessHandlerCustomerChooseUserControl.Save(ref process);
                ProcessHandlerCustomerAddressUserControl.Save(ref process);
                ProcessHandlerCustomerPersonUserControl.Save(ref process);

                process.AlternateShippingAddress = _alternateShippingAddress;
                process.RemovedAlternateShippingAddress = _removedAlternateShippingAddress;
                process.AlternateReturnShippingAddress = _alternateReturnShippingAddress;
                process.RemovedAlternateReturnShippingAddress = _removedAlternateReturnShippingAddress;

                process.ConfirmationOfDelivery = ConfirmationOfDeliveryDocumentUserControl.SelectedDocument;
                process.RemovedConfirmationOfDelivery = ConfirmationOfDeliveryDocumentUserControl.RemovedDocument;

                // The notification is sent only when a new offer document differs from the one
                // already stored, so this comparison must run before the offer is overwritten
                // below.
                if (OfferDocumentUserControl.SelectedDocument != null)
                {
                    if (process.Offer != OfferDocumentUserControl.SelectedDocument)
                    {
                        ReminderController.SendNotificationForOfferDocumentAddedToInquiry(_dataCollection, process);
                    }
                }

                process.Offer = OfferDocumentUserControl.SelectedDocument;
                process.RemovedOffer = OfferDocumentUserControl.RemovedDocument;

                process.OrderConfirmation = OrderConfirmationDocumentUserControl.SelectedDocument;
                process.RemovedOrderConfirmation = OrderConfirmationDocumentUserControl.RemovedDocument;

                process.ReceiptDocument = ReceiptDocumentUserControl.SelectedDocument;
                process.RemovedReceipt = ReceiptDocumentUserControl.RemovedDocument;

                process.ReceiptNumber = TextBoxReceiptNumber.Text;
                process.ReceiptDate = DatePickerReceiptDate.SelectedDate;
                process.InvoiceDueDateOverwritten = DatePickerInvoiceDueDateOverwritten.SelectedDate;

                // The process date is only replaced when a date is picked; the other dates below
                // are overwritten even when empty, which clears them.
                if (DatePickerDate.SelectedDate.HasValue == true)
                {
                    process.Date = DatePickerDate.SelectedDate;
                }

                process.DeliveryDate = DatePickerDeliveryDate.SelectedDate;

                process.PickupDate = DatePickerPickupDate.SelectedDate;

                process.ExpectedInvoiceDate = DatePickerExpectedInvoiceDate.SelectedDate;

                process.DeliveryDateConfirmed = CheckBoxDeliveryDateConfirmed.IsChecked.Value;

                process.DeliveryRelease = CheckBoxDeliveryRelease.IsChecked.Value;

                process.ExcludeFromBalanceCalculation = CheckBoxExcludeFromBalanceCalculation.IsChecked.Value;

                process.EventProductionType = ComboBoxProductionType.SelectedItem as ProductionType;

                process.ProjectFeeScale = ComboBoxProjectFeeScale.SelectedItem as ProjectFeeScale;
                process.FreezeProjectFee = CheckBoxFreezeProjectFee.IsChecked.Value;
                process.SecurityDepositRate = ComboBoxSecurityDepositRate.SelectedItem as SecurityDepositRate;

                // Warehouses are only taken over for rental, installation, manufacturing and
                // charter processes; other types keep whatever values they already hold.
                if (_processType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.CharterProcess))
                {
                    process.SourceWarehouse = ComboBoxSourceWarehouse.SelectedItem as Warehouse;
                    process.TargetWarehouse = ComboBoxTargetWarehouse.SelectedItem as Warehouse;
                }

                process.Insurance = ComboBoxInsurance.SelectedItem as Insurance;
                process.FreezeInsurance = CheckBoxFreezeInsurance.IsChecked.Value;
                process.DefaultDiscountForFlatRates = _defaultDiscountForFlatRates;

                // These null-checked combo boxes leave the stored value in place when nothing is
                // selected, unlike the assignments using "as", which write null.
                if (ComboBoxAgent.SelectedItem != null)
                {
                    process.SetAgent((PersonUser)ComboBoxAgent.SelectedItem);
                }

                if (ComboBoxProjectManager.SelectedItem != null)
                {
                    process.SetProjectManager((PersonUser)ComboBoxProjectManager.SelectedItem);
                }

                if (ComboBoxProcessDriver.SelectedItem != null)
                {
                    process.ProcessDriver = (PersonUser)ComboBoxProcessDriver.SelectedItem;
                }

                if (ComboBoxPriceGroup.SelectedItem != null)
                {
                    process.PriceGroup = (PriceGroup)ComboBoxPriceGroup.SelectedItem;
                }

                if (ComboBoxTax.SelectedItem != null)
                {
                    process.SetTax((Tax)ComboBoxTax.SelectedItem);
                }

                if (ComboBoxShipping.SelectedItem != null)
                {
                    process.SetShipping((Shipping)ComboBoxShipping.SelectedItem);
                }

                if (ComboBoxShippingReturn.SelectedItem != null)
                {
                    process.SetShippingReturn((Shipping)ComboBoxShippingReturn.SelectedItem);
                }

                if (ComboBoxPayment.SelectedItem != null)
                {
                    process.SetPayment((Payment)ComboBoxPayment.SelectedItem);
                }

                if (ComboBoxTerms.SelectedItem != null)
                {
                    process.SetTerms((Terms)ComboBoxTerms.SelectedItem);
                }

                process.Valuta = ComboBoxValuta.SelectedItem as SpecialDateRelativeDayOfMonth;
                process.ValutaDate = DatePickerValuta.SelectedDate;

                process.CostCenter = ComboBoxCostCenter.SelectedItem as CostCenter;

                process.CounterCostCenter = ComboBoxCounterCostCenter.SelectedItem as CostCenter;

                process.CashBook = ComboBoxCashBook.SelectedItem as CashBook;
                process.RemovedCashBook = _removedCashBook;

                if (ComboBoxAssignment.SelectedItem != null)
                {
                    process.Assignment = (Assignment)ComboBoxAssignment.SelectedItem;
                }

                if (ComboBoxTargetLanguage.SelectedItem != null)
                {
                    process.TargetLanguage = (TranslationCollection)ComboBoxTargetLanguage.SelectedItem;
                }

                // The selected price presentation's numeric value becomes the gross flag: 0 gives
                // false (net) and any other value gives true.
                process.IsGrossPrice = Convert.ToBoolean(((PricePresentation)ComboBoxNetGross.SelectedItem).NumericValue);

                if (ComboBoxCurrency.SelectedItem != null)
                {
                    process.Currency = (Currency)ComboBoxCurrency.SelectedItem;
                }

                if (ComboBoxOfferValidity.SelectedItem != null)
                {
                    // The offer validity items are strings holding week counts, so a selected "4"
                    // stores 4 weeks.
                    process.OfferAvailabilityWeeks = int.Parse((string)ComboBoxOfferValidity.SelectedItem);
                }

                if (DatePickerOfferValidity.SelectedDate.HasValue)
                {
                    process.OfferAvailabilityDateTime = DatePickerOfferValidity.SelectedDate.Value;
                }

                if (DatePickerOfferReminderDate.SelectedDate.HasValue)
                {
                    process.OfferReminderDate = DatePickerOfferReminderDate.SelectedDate;
                }

                process.AutomateOfferReminder = CheckBoxAutomateOfferReminder.IsChecked.Value;

                process.CurrencyExchangeFactor = _currencyExchangeFactor;

                process.PreText = _preText;
                process.PostText = _postText;
                ProcessWorkingDaysUserControl.Save(process);

                // The precalculated day factor is derived from the default rental scales and the
                // _workingDays field, with 0 as the third argument.
                process.DayFactorPrecalculated = RentalScale.CalculateFactor(RentalScale.GetDefaultRentalScales(_dataCollection), _workingDays, 0);

                if (ComboBoxStatus.SelectedItem != null)
                {
                    process.ChangeStatus((ProcessStatus)ComboBoxStatus.SelectedItem);
                }

                process.Comment = TextBoxCommentary.Text;
                process.Comment2 = TextBoxCommentary2.Text;
                process.Comment3 = TextBoxCommentary3.Text;
                process.ExternalIdentifier = TextBoxExternalIdentifier.Text;
                process.ReceiptDeliveryNoteNumber = TextBoxReceiptDeliveryNoteNumber.Text;
                process.ReceiptComment = TextBoxReceiptComment.Text;

                // The valid-until date is only stored for inquiries.
                if (process.ProcessVariation == ProcessVariation.Inquiry)
                {
                    process.ValidUntil = DatePickerValidUntilDate.SelectedDate;
                }

                process.MarkForStocktaking = CheckBoxMarkForStocktaking.IsChecked.GetValueOrDefault();

                process.ExternalProjectNumber = TextBoxExternalProjectNumber.Text;

                // Auto-Nummernkreis
                // ist Prozess NEU Und Nummernkreis ist gesetzt
                if (_isNew
                    && ProcessVariationComboBox.SelectedItem != null
                    && ((ProcessVariation)ProcessVariationComboBox.SelectedItem).Value != "UNDEFINED"
                    )
                {

                    // ist keine Nummer manuell angegeben, soll sie generiert werden
                    if (TextBoxIdentifier.Text == _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNumberWillBeGenerated"))
                    {
                        // Reached only for a new process with a defined variation and the
                        // placeholder still in the box. The number assignment is chosen by client,
                        // process type and variation.
                        ProcessVariation processVariation = (ProcessVariation)ProcessVariationComboBox.SelectedItem;
                        Client client = (Client)ComboBoxClient.SelectedItem;
                        _genericNumber = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, client,
                            _processType, processVariation);

                        // The handler is attached only for the duration of ReserveNumber, so
                        // placeholder values used while building this number are recorded.
                        // Detaching it afterwards stops a later save from attaching a second copy
                        // and receiving each value twice.
                        _genericNumber.OnGenericPropertyUsed += GenericNumber_OnGenericPropertyUsed;

                        string number = _genericNumber.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(process));

                        _genericNumber.OnGenericPropertyUsed -= GenericNumber_OnGenericPropertyUsed;

                        if (string.IsNullOrEmpty(number))
                        {
                            // An empty reservation makes the method return false and adds the
                            // error text to invalidReason.
                            isValid = false;
                            invalidReason += _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorCreatingIdentifier");
                        }
                        else
                        {
                            // RevisionBaseName keeps the raw reserved number, and the identifier
                            // is built by applying the revision replacement list to it. Writing it
                            // back to the box means a later save no longer sees the placeholder.
                            _process.RevisionBaseName = number;
                            _process.Identifier = ProcessController.GetTextReplacementListForRevision(_process).Replace(_process.RevisionBaseName);

                            TextBoxIdentifier.Text = _process.Identifier;
                        }
                    }
                    // manuelle Nummernvergabe hat vorrang vor Nummernkreis
                    else
                    {
                        // A number typed by hand takes precedence over the number range and is
                        // used as the identifier unchanged.
                        _process.Identifier = TextBoxIdentifier.Text;
                    }

                    // autmatisch die Projektbezeichung befüllen bei auftrag
                    if (_dataCollection.IxriNoSettings.ProcessAutoCommission
                        && string.IsNullOrEmpty(TextBoxName.Text)
                        && !string.IsNullOrEmpty(process.Identifier)
                        )
                    {
                        // When the auto-commission setting is on and the name is empty, the
                        // identifier becomes both the displayed name and the process's event name.
                        TextBoxName.Text = process.Identifier;

                        _process.EventName = process.Identifier;
                    }
                }

                // These run last so they see the fully updated process; the encashment checkbox
                // counts as unchecked when its state is undetermined.
                CheckConfirmationOfDeliveryReminder();

                ProcessController.SetInvoiceReminderType(_dataCollection, process, false, CheckBoxIsEncashment.IsChecked.GetValueOrDefault());
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, invalidReason);
            }

            return isValid;
        }

        /// <summary>
        /// Methode wird im Rahmen der Generierung einer neuen Prozessnummer aufgerufen
        /// Hier werden Platzhalter in der EK-Nummernvorgabe rückgemeldet, die den Wert rückmeldet
        /// damit er im DynamicProperty des Prozesses gespeichert wird
        /// </summary>
        private void GenericNumber_OnGenericPropertyUsed(string propertyName = null, string propertyValue = null)
        {
            // Values arriving without a process are dropped; the property panel is only refreshed
            // when the owner is a ProcessHandler, so it shows the new generic property right away.
            if (_process != null)
            {
                _process.SetGenericProperty(propertyName, propertyValue);

                if (_owner != null)
                {
                    ProcessHandler processHandler = _owner as ProcessHandler;
                    if (processHandler != null)
                    {
                        processHandler.PropertyValueUserControl.AugmentForm(_process, OwnerType.Process, _process.ProcessType.NumericValue);
                    }
                }
            }
        }

        #region CUSTOMER INFORMATION

        /// <summary>
        /// With full set to false, only the child controls and the working-days person are updated,
        /// and the pricing combo boxes keep the defaults from ResetFormCustomer. The events at the
        /// end fire only once the control is initialized.
        /// </summary>
        public void AugmentCustomerForm(Person person, bool full = true, bool selectionChanged = true)
        {
            // Saving and restoring the previous lock, rather than setting it back to false, lets a
            // nested call keep an outer caller's lock: if the caller had it on, it stays on after
            // this method returns.
            bool previousLockSelectionChangedHandler = _lockSelectionChangedHandler;
            _lockSelectionChangedHandler = true;

            // The defaults are applied first, so each person-specific value below overwrites them
            // only when the person has one; a null person leaves the form on the defaults.
            ResetFormCustomer();

            _person = person;

            // The first flag tells whether this process has its own alternate address, and the
            // second whether the person has a default one. For a ProcessPersonCopy the source
            // hashcode is looked up so the original person's settings are found.
            ProcessHandlerCustomerChooseUserControl.ShowFlag(_alternateShippingAddress != null, _person != null ? Person.DefaultShippingAddressIsSet(_dataCollection, (_person as ProcessPersonCopy)?.SourceHashcode ?? _person?.Hashcode, _processType) : false);
            ProcessHandlerCustomerChooseUserControl.ShowReturnFlag(_alternateReturnShippingAddress != null, _person != null ? Person.DefaultReturnShippingAddressIsSet(_dataCollection, (_person as ProcessPersonCopy)?.SourceHashcode ?? _person?.Hashcode, _processType) : false);

            if (person != null)
            {
                ProcessHandlerCustomerChooseUserControl.RenderFormCustomer(person);
                ProcessHandlerCustomerAddressUserControl.RenderFormCustomer(person);
                ProcessHandlerCustomerPersonUserControl.RenderFormCustomer(person);
                CustomerPaymentDiscountUserControl.RenderFromCustomer(person, _processType);

                if (full)
                {
                    // Each person value is applied only when it exists among the combo box's
                    // items; otherwise the reset default stays selected.
                    PriceGroup priceGroup = person.GetPriceGroupForProcessType(_processType, _process?.ProcessVariation);
                    if (priceGroup != null && ComboBoxPriceGroup.Items.Contains(priceGroup))
                    {
                        ComboBoxPriceGroup.SelectedItem = priceGroup;
                    }

                    Tax tax = person.GetTaxForProcessType(_processType, _process?.ProcessVariation);
                    if (tax != null && ComboBoxTax.Items.Contains(tax))
                    {
                        ComboBoxTax.SelectedItem = tax;
                    }

                    Shipping shipping = person.GetShippingForProcessType(_processType, _process?.ProcessVariation);
                    if (shipping != null && ComboBoxShipping.Items.Contains(shipping))
                    {
                        ComboBoxShipping.SelectedItem = shipping;
                    }
                    Shipping shippingReturn = person.GetShippingReturnForProcessType(_processType, _process?.ProcessVariation);
                    if (shippingReturn != null && ComboBoxShippingReturn.Items.Contains(shippingReturn))
                    {
                        ComboBoxShippingReturn.SelectedItem = shippingReturn;
                    }

                    Payment payment = person.GetPaymentForProcessType(_processType, _process?.ProcessVariation);
                    if (payment != null && ComboBoxPayment.Items.Contains(payment))
                    {
                        // Clearing the selection first makes WPF register a change even when the
                        // same payment was already selected.
                        ComboBoxPayment.SelectedItem = null;
                        ComboBoxPayment.SelectedItem = payment;
                    }
                    // Valuta is assigned without checking the items, so a person without one
                    // clears the selection.
                    SpecialDateRelativeDayOfMonth valuta = person.GetValutaForProcessType(_processType, _process?.ProcessVariation);
                    ComboBoxValuta.SelectedItem = null;
                    ComboBoxValuta.SelectedItem = valuta;
                    Terms terms = person.GetTermsForProcessType(_processType, _process?.ProcessVariation);
                    if (terms != null && ComboBoxTerms.Items.Contains(terms))
                    {
                        ComboBoxTerms.SelectedItem = terms;
                    }
                    if (person.Currency != null
                        && ComboBoxCurrency.Items.Contains(person.Currency))
                    {
                        ComboBoxCurrency.SelectedItem = person.Currency;
                    }

                    // Unlike the other fields, the assignment is explicitly cleared when the
                    // person has none or it is not offered.
                    if (person.Assignment != null && ComboBoxAssignment.Items.Contains(person.Assignment))
                    {
                        ComboBoxAssignment.SelectedItem = person.Assignment;
                    }
                    else
                    {
                        ComboBoxAssignment.SelectedItem = null;
                    }

                    // For an offer whose customer has reminders, the variation combo box is
                    // locked.
                    if (ProcessVariationComboBox.SelectedItem as ProcessVariation == ProcessVariation.Offer
                        && ProcessController.CheckCustomerForReminders(_dataCollection, person.Hashcode))
                    {
                        ProcessVariationComboBox.IsEnabled = false;
                    }

                    if (_dataCollection.IxriNoSettings.ProcessShowCustomerBalance && person.PersonType == PersonType.Customer)
                    {
                        GridBalance.Visibility = Visibility.Visible;

                        RestrictionController.EnableRestrictionChecks(GridBalance, OwnerType.Process, "CustomerBalance");

                        // The balance is calculated for the stored source person, resolving
                        // archive copies through their source hashcode, and shown with "N2", for
                        // example 1234.5 as 1,234.50 in an English culture.
                        Person sourcePerson = _dataCollection.GetPerson(person is IArchiveCopy ? (person as IArchiveCopy).SourceHashcode : person.Hashcode, true);
                        TextBoxBalance.Text = PersonController.CalculateBalance(_dataCollection, sourcePerson).ToString("N2");
                    }
                    else
                    {
                        GridBalance.Visibility = Visibility.Hidden;
                    }

                }

                // A supplier's default client is preselected only for new processes, whether or
                // not full is set.
                if (_isNew && person.PersonType.Value == "SUPPLIER" && person.DefaultClient != null && ComboBoxClient.Items.Contains(person.DefaultClient))
                {
                    ComboBoxClient.SelectedItem = person.DefaultClient;
                }
            }

            // Wird immer aufgerufen
            SetProjectManager();

            // Runs for a null person too, so the working-days control is cleared along with the
            // rest of the form.
            ProcessWorkingDaysUserControl.Person = person;

            if (_isInitialized)
            {
                // selectionChanged tells listeners whether a different customer was picked
                // (CustomerChanged) or the current one was edited (CustomerEdited).
                if (selectionChanged)
                {
                    CustomerChanged.Invoke(this, person);
                }
                else
                {
                    CustomerEdited.Invoke(this, person);
                }
            }

            _lockSelectionChangedHandler = previousLockSelectionChangedHandler;

            // Runs after the lock is restored, so it sees the caller's lock state.
            HandleDirectDebit();
        }

        /// <summary>
        /// Stored processes need the user to confirm before their text blocks are replaced; unsaved
        /// processes are replaced without asking.
        /// </summary>
        public void GetTextBlocksForLanguage(Process process, TranslationCollection language, ProcessType processType, ProcessVariation processVariation)
        {
            MessageBoxResult messageBoxResult = MessageBoxResult.OK;
            if (process != null && process.IsStored)
            {
                messageBoxResult = PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration,
                _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSetTextBlocks"),
                _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineSetTextBlocks"));
            }
            if (messageBoxResult == MessageBoxResult.OK)
            {
                // PreText zur aktuellen Sprache bekommen
                _preText = _dataCollection.GetTextBlock(processType, processVariation, ProcessTextBlockType.PreText, process?.Client);
                if (_preText != null)
                {
                    SetPretext(_preText);
                }
                // PostText zur aktuellen Sprache bekommen
                _postText = _dataCollection.GetTextBlock(processType, processVariation, ProcessTextBlockType.PostText, process?.Client);
                if (_postText != null)
                {
                    SetPosttext(_postText);
                }
            }
        }

        /// <summary>
        /// Preselects the person's key account manager for rental, selling, service, installation
        /// and manufacturing processes. Other process types leave the current selection.
        /// </summary>
        public void SetProjectManager()
        {
            // Auftragsverantwortlicher vorwählen
            if (_isInitialized && _process != null && _process.ProcessType != null)
            {
                Person assignedProjectManager = null;
                if (_process.ProcessType == ProcessType.RentalProcess)
                {
                    assignedProjectManager = _dataCollection.PersonUser[_person?.KeyAccountManagerRentalHashcode];
                }
                else if (_process.ProcessType == ProcessType.SellingProcess)
                {
                    assignedProjectManager = _dataCollection.PersonUser[_person?.KeyAccountManagerSellingHashcode];
                }
                else if (_process.ProcessType == ProcessType.ServiceProcess)
                {
                    assignedProjectManager = _dataCollection.PersonUser[_person?.KeyAccountManagerServiceHashcode];
                }
                else if (_process.ProcessType == ProcessType.InstallationProcess)
                {
                    assignedProjectManager = _dataCollection.PersonUser[_person?.KeyAccountManagerInstallationHashcode];
                }
                else if (_process.ProcessType == ProcessType.ManufacturingProcess)
                {
                    assignedProjectManager = _dataCollection.PersonUser[_person?.KeyAccountManagerManufacturingHashcode];
                }

                // A missing manager never clears an existing selection; only a found user replaces
                // it.
                if (assignedProjectManager != null)
                {
                    ComboBoxProjectManager.SelectedItem = assignedProjectManager;
                }
            }
        }

        /// <summary>
        /// Enables or disables the three customer child controls together.
        /// </summary>
        private void EnableFormCustomer(bool isEnabled)
        {
            ProcessHandlerCustomerChooseUserControl.EnableFormCustomer(isEnabled);
            ProcessHandlerCustomerAddressUserControl.EnableFormCustomer(isEnabled);
            ProcessHandlerCustomerPersonUserControl.EnableFormCustomer(isEnabled);
        }

        /// <summary>
        /// Puts the customer-dependent combo boxes back to the configured defaults. Each default is
        /// used only if it appears in the items; otherwise the selection is cleared.
        /// </summary>
        private void ResetFormCustomer()
        {
            // The price group is always set to PRICEGROUP1 without checking the items.
            ComboBoxPriceGroup.SelectedItem = PriceGroup.GetGroup("PRICEGROUP1");

            if (_dataCollection.IxriNoSettings.DefaultTax != null
                && ComboBoxTax.Items.Contains(_dataCollection.IxriNoSettings.DefaultTax))
            {
                ComboBoxTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax;
            }
            else
            {
                ComboBoxTax.SelectedItem = null;
            }

            if (_dataCollection.IxriNoSettings.GetDefaultShipping(_processType, _process?.ProcessVariation) != null
                && ComboBoxShipping.Items.Contains(_dataCollection.IxriNoSettings.GetDefaultShipping(_processType, _process?.ProcessVariation)))
            {
                ComboBoxShipping.SelectedItem = _dataCollection.IxriNoSettings.GetDefaultShipping(_processType, _process?.ProcessVariation);
            }
            else
            {
                ComboBoxShipping.SelectedItem = null;
            }

            // The return shipping uses the same default as outgoing shipping.
            if (_dataCollection.IxriNoSettings.GetDefaultShipping(_processType, _process?.ProcessVariation) != null
                && ComboBoxShippingReturn.Items.Contains(_dataCollection.IxriNoSettings.GetDefaultShipping(_processType, _process?.ProcessVariation)))
            {
                ComboBoxShippingReturn.SelectedItem = _dataCollection.IxriNoSettings.GetDefaultShipping(_processType, _process?.ProcessVariation);
            }
            else
            {
                ComboBoxShippingReturn.SelectedItem = null;
            }

            if (_dataCollection.IxriNoSettings.GetDefaultPayment(_processType, _process?.ProcessVariation) != null
                && ComboBoxPayment.Items.Contains(_dataCollection.IxriNoSettings.GetDefaultPayment(_processType, _process?.ProcessVariation)))
            {
                ComboBoxPayment.SelectedItem = _dataCollection.IxriNoSettings.GetDefaultPayment(_processType, _process?.ProcessVariation);
            }
            else
            {
                ComboBoxPayment.SelectedItem = null;
            }
            
            // The default valuta comes from the current client rather than from the settings, and
            // without a client the selection is cleared.
            if (CurrentClient != null)
            {
                ComboBoxValuta.SelectedItem = CurrentClient.DefaultValuta;
            }
            else
            {
                ComboBoxValuta.SelectedItem = null;
            }

            if (_dataCollection.IxriNoSettings.GetDefaultTerms(_processType, _process?.ProcessVariation) != null
                && ComboBoxTerms.Items.Contains(_dataCollection.IxriNoSettings.GetDefaultTerms(_processType, _process?.ProcessVariation)))
            {
                ComboBoxTerms.SelectedItem = _dataCollection.IxriNoSettings.GetDefaultTerms(_processType, _process?.ProcessVariation);
            }
            else
            {
                ComboBoxTerms.SelectedItem = null;
            }

            if (_dataCollection.IxriNoSettings.DefaultCurrency != null
                && ComboBoxCurrency.Items.Contains(_dataCollection.IxriNoSettings.DefaultCurrency))
            {
                ComboBoxCurrency.SelectedItem = _dataCollection.IxriNoSettings.DefaultCurrency;
            }
            else
            {
                ComboBoxCurrency.SelectedItem = null;
            }
        }

        #endregion
    }
}
