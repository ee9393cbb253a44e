/*
 * Partial code of the process editor's general tab that decides when its commands may run, relays
 * combo box selections to the control's change events, applies a chosen or edited customer, and
 * manages the process's alternate shipping and return addresses. It also opens modal dialogs to
 * create or choose projects, agents, taxes, shippings, payments and terms, then puts the result
 * into the matching selector. The address handlers share state with the delete methods and with
 * the command checks: _alternateShippingAddress, _alternateReturnShippingAddress, their "removed"
 * twins and _person. The selection, click and customer handlers catch any exception and log it, so
 * a failure inside a handler is not passed back to the UI event that raised it.
 */
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerGeneralTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerGeneralTabUserControl : UserControl
    {
        /// <summary>
        /// Setting an alternate address needs an editable form and a customer, because the address
        /// dialog is built from the selected customer's record.
        /// </summary>
        private void CanSetAlternateAddress(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && ProcessHandlerCustomerChooseUserControl.SelectedCustomer != null;
        }

        /// <summary>
        /// Removing is offered only while an alternate shipping address is held, so the command
        /// turns off as soon as the field is cleared.
        /// </summary>
        private void CanRemoveAlternateAddress(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute =  !IsReadOnly && _alternateShippingAddress != null;
        }

        private void CanSetAlternateReturnAddress(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && ProcessHandlerCustomerChooseUserControl.SelectedCustomer != null;
        }

        private void CanRemoveAlternateReturnAddress(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && _alternateReturnShippingAddress != null;
        }

        /// <summary>
        /// Viewing needs either a manufactured article or a serial number; either one is enough.
        /// </summary>
        private void CanViewManufacturedArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _manufacturedArticle != null || _manufacturedSerialNumber != null;
        }

        private void CanAddManufacturingArticleComponentsAsPositions(object sender, CanExecuteRoutedEventArgs e)
        {
            // The ternary covers the case with no article summary, where the command is off.
            // Otherwise the summary must have components and the process must already be stored,
            // so positions are never added to a process that has not been saved.
            e.CanExecute = ArticleSelectionUserControlManufacturingArticleSummary.CurrentArticleSummary == null ? false : ArticleSelectionUserControlManufacturingArticleSummary.CurrentArticleSummary.HasComponents && _process != null && _process.IsStored;
        }

        private void CanChangePostAndPreText(object sender, CanExecuteRoutedEventArgs e)
        {
            // An editable form always allows the pre and post texts. A read-only form still allows
            // them when the process is not yet exported and is one of the four cancelled
            // variations, for example a cancelled invoice that is not yet exported.
            e.CanExecute = !IsReadOnly || (_process != null && !_process.IsExported && _process.ProcessVariation.In(ProcessVariation.CancelledInvoice, ProcessVariation.CancelledIncomingInvoice, ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledIncomingCreditNote));
        }

        private void CanCreateProductionType(object sender, CanExecuteRoutedEventArgs e)
        {
            // The current user's combined rights bit mask is checked against the ProductionType
            // container with the "CREATE" right.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ProductionType, "CREATE");
        }

        /// <summary>
        /// General form of the rights check above: any container and right name can be given, and
        /// the result goes straight into CanExecute.
        /// </summary>
        void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue, userRightsValue);
        }

        /// <summary>
        /// Replaces all items of the combo box with the given list, kept in list order. Any earlier
        /// selection is lost, so callers select again afterwards.
        /// </summary>
        private void AddItemsForComboBox(ComboBox comboBox, IList items, bool insertEmptyEntry = false)
        {
            comboBox.Items.Clear();
            // With an empty entry, index 0 holds an empty string, and a SelectedItem cast with
            // "as" then gives null for it. A list of 3 items therefore fills 4 slots.
            if (insertEmptyEntry)
            {
                comboBox.Items.Add("");
            }
            for (int i = 0; i < items.Count; i++)
            {
                comboBox.Items.Add(items[i]);
            }
        }

        private void TextBoxName_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Passes the original TextChangedEventArgs on, so subscribers get the same
                // arguments as the text box.
                EventNameChanged.Invoke(this, e);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxPriceGroup_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The "as" cast passes null when nothing is selected or when the item is not a
                // PriceGroup, so subscribers must accept null.
                PriceGroupChanged.Invoke(this, ComboBoxPriceGroup.SelectedItem as PriceGroup);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxTax_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                TaxChanged.Invoke(this, ComboBoxTax.SelectedItem as Tax);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxNetGross_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                PricePresentationChanged.Invoke(this, ComboBoxNetGross.SelectedItem as PricePresentation);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxCurrency_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The exchange factor is worked out from the current _currencyExchangeFactor
                // before the event is raised, so subscribers get the currency and its factor
                // together.
                var currencyExchangeFactor = GetCurrencyExchangeFactor(_currencyExchangeFactor);
                CurrencyChanged.Invoke(this, ComboBoxCurrency.SelectedItem as Currency, currencyExchangeFactor);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Remembers the cash book that was selected before the first change, and forgets it once
        /// the selection comes back to it.
        /// </summary>
        private void ComboBoxCashBook_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Only the first deselected book is kept. With A selected, choosing B stores A;
                // choosing C after that keeps A; choosing A again clears the field.
                if (_removedCashBook == null)
                {
                    // RemovedItems can be empty, for example on the first selection, and then
                    // nothing is stored.
                    if (e.RemovedItems != null)
                    {
                        if (e.RemovedItems.Count > 0)
                        {
                            _removedCashBook = e.RemovedItems[0] as CashBook;
                        }
                    }
                }
                else if (_removedCashBook != null && _removedCashBook == ComboBoxCashBook.SelectedItem as CashBook)
                {
                    _removedCashBook = null;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxCostCenter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // These three events are raised with the null-conditional operator, so nothing
                // happens when nobody subscribes.
                CostCenterChanged?.Invoke(this, ComboBoxCostCenter.SelectedItem as CostCenter);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxCounterCostCenter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                CounterCostCenterChanged?.Invoke(this, ComboBoxCounterCostCenter.SelectedItem as CostCenter);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxProjectManager_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ProjectManagerChanged?.Invoke(this, ComboBoxProjectManager.SelectedItem as Person);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Applies a customer picked in the chooser: it may warn about an open confirmation, takes
        /// the language and insurance defaults from the stored person, then fills the customer part
        /// of the form.
        /// </summary>
        private void OnPersonChoosed(object sender, Person person)
        {
            try
            {
                // The duplicate check runs only for rental processes, and only when delivery notes
                // without assigned devices are allowed in the settings.
                if (_processType == ProcessType.RentalProcess)
                {
                    if (_dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
                    {
                        CheckForAlreadyOpenProcessForCustomerPopup(person);
                    }
                }

                // Reads the person again from the data collection by hashcode, so the language and
                // insurance defaults come from the stored record and not from the object passed
                // in.
                var storablePersonUpToDate = _dataCollection.GetPerson(person.Hashcode, true);
                ComboBoxTargetLanguage.SelectedItem = storablePersonUpToDate.DefaultUILanguage;
                // Resets the insurance grid to enabled and hides the info image first, so a
                // self-insured customer chosen earlier does not leave them changed.
                GridInsurance.IsEnabled = true;
                ImageInfoInsurance.Visibility = Visibility.Collapsed;
                // A default insurance is filled in only when none is selected yet: the customer's
                // own, or else the current user's. An insurance the user already chose stays as it
                // is.
                if (ComboBoxInsurance.SelectedItem == null && !storablePersonUpToDate.TransportationSelfInsured)
                {
                    ComboBoxInsurance.SelectedItem = storablePersonUpToDate.Insurance ??  _dataCollection.CurrentUser?.Insurance;
                }
                else if (storablePersonUpToDate.TransportationSelfInsured)
                {
                    ComboBoxInsurance.SelectedItem = null;
                    GridInsurance.IsEnabled = false;
                    if (ComboBoxInsurance.Visibility == Visibility.Visible)
                    {
                        ImageInfoInsurance.Visibility = Visibility.Visible;
                    }
                }
                // The form is filled from the person passed in, not from the record read again
                // above.
                AugmentCustomerForm(person, true, true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Shows an error dialog when the customer has another confirmation, other than the current
        /// process, whose confirmation check is not complete and which is dated today or later. It
        /// only warns and does not stop the selection.
        /// </summary>
        private void CheckForAlreadyOpenProcessForCustomerPopup(Person person)
        {
            if (_dataCollection.Processes.Any(p => p.CustomerHashcode == person.Hashcode && p.ProcessVariation == ProcessVariation.Confirmation && !p.ConfirmationCheckComplete && p.Date >= DateTime.Today && p != _process))
            {
                PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, _dataCollection.GetTranslation("AlreadyOpenProcessForCustomerWarning"), _dataCollection.GetTranslation("AlreadyOpenProcessForCustomerWarningHead"));
            }
        }

        /// <summary>
        /// Same as choosing a customer, but without the language and insurance defaults, and with
        /// false as the last argument to AugmentCustomerForm.
        /// </summary>
        private void OnPersonEdited(object sender, Person person)
        {
            try
            {
                if (_processType == ProcessType.RentalProcess)
                {
                    if (_dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
                    {
                        CheckForAlreadyOpenProcessForCustomerPopup(person);
                    }
                }
                AugmentCustomerForm(person, true, false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // The splash screen is stopped in finally, so it closes even when the check or the
                // form update throws.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Opens the address dialog to edit the alternate shipping address, or to create one, and
        /// keeps the result only when the dialog was saved.
        /// </summary>
        private void ButtonAlternateShippingAddressSmall_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var storablePersonUpToDate = ProcessHandlerCustomerChooseUserControl.SelectedCustomer;
                if (storablePersonUpToDate != null)
                {
                    // An archive copy is mapped back through SourceHashcode, so the dialog works
                    // on the live customer record and not on the archived snapshot.
                    storablePersonUpToDate = _dataCollection.GetPerson(storablePersonUpToDate is IArchiveCopy ? (storablePersonUpToDate as IArchiveCopy).SourceHashcode : storablePersonUpToDate.Hashcode);
                }
                // A null person, or one without a hashcode, means there is no stored customer to
                // attach an address to, so no dialog opens.
                if (storablePersonUpToDate != null && storablePersonUpToDate.Hashcode != null)
                {
                    AddressHandler addressHandler = null;
                    // An existing alternate address is opened for editing. Otherwise a new
                    // Address-variation record is started for the customer.
                    if (_alternateShippingAddress != null)
                    {
                        addressHandler = new AddressHandler(_dataCollection, storablePersonUpToDate.PersonType, PersonChooseManager.Instance, _alternateShippingAddress, true, false, null, CurrentClient);
                    }
                    else
                    {
                        addressHandler = new AddressHandler(_dataCollection, storablePersonUpToDate.PersonType, PersonVariation.Address, PersonChooseManager.Instance, true, false, storablePersonUpToDate, CurrentClient);
                    }
                    // The synchronizing tab is hidden because this address belongs to the process
                    // only.
                    addressHandler.ShowSynchronizingTab(false);
                    addressHandler.Owner = _owner;
                    addressHandler.ShowDialog();
                    if (addressHandler.Saved)
                    {
                        // The saved address is only kept in the field here; closing the dialog
                        // without saving leaves the field unchanged.
                        _alternateShippingAddress = addressHandler.CurrentStorable;
                        if (_person != null)
                        {
                            // The flag uses _person, not the customer chosen in the chooser. The
                            // second flag argument is false when there is no hashcode.
                            var customerHashcode = _person is IArchiveCopy ? (_person as IArchiveCopy).SourceHashcode : _person.Hashcode;
                            ProcessHandlerCustomerChooseUserControl.ShowFlag(_alternateShippingAddress != null, customerHashcode != null ? Person.DefaultShippingAddressIsSet(_dataCollection, customerHashcode, _processType) : false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonDeleteAlternateShippingAddres_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                DeleteAlternateShippingAddres(true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Public so that other code can clear the address without asking. With showDeleteDialog
        /// false, the confirmation is skipped and treated as OK.
        /// </summary>
        public void DeleteAlternateShippingAddres(bool showDeleteDialog)
        {
            // Without an alternate address this does nothing and shows no dialog.
            if (_alternateShippingAddress != null)
            {
                var msgRes = showDeleteDialog ? PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("AlternateAddress")) : MessageBoxResult.OK;
                if (msgRes == MessageBoxResult.OK)
                {
                    // The cleared address is kept in _removedAlternateShippingAddress so it can
                    // still be reached after the field is set to null.
                    _removedAlternateShippingAddress = _alternateShippingAddress;
                    _alternateShippingAddress = null;
                    if (_person != null)
                    {
                        var customerHashcode = _person is IArchiveCopy ? (_person as IArchiveCopy).SourceHashcode : _person.Hashcode;
                        // The first argument is always false here, because the field was cleared
                        // just above.
                        ProcessHandlerCustomerChooseUserControl.ShowFlag(_alternateShippingAddress != null, !string.IsNullOrEmpty(customerHashcode) ? Person.DefaultShippingAddressIsSet(_dataCollection, customerHashcode, _processType) : false);
                    }
                }
            }
        }

        /// <summary>
        /// Works like the shipping-address dialog above but for the return address; the
        /// AddressHandler constructors here get no client argument.
        /// </summary>
        private void ButtonAlternateReturnShippingAddressSmall_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var storablePersonUpToDate = ProcessHandlerCustomerChooseUserControl.SelectedCustomer;
                if (storablePersonUpToDate != null)
                {
                    storablePersonUpToDate = _dataCollection.GetPerson(storablePersonUpToDate is IArchiveCopy ? (storablePersonUpToDate as IArchiveCopy).SourceHashcode : storablePersonUpToDate.Hashcode);
                }
                if (storablePersonUpToDate != null && storablePersonUpToDate.Hashcode != null)
                {
                    AddressHandler addressHandler = null;
                    if (_alternateReturnShippingAddress != null)
                    {
                        addressHandler = new AddressHandler(_dataCollection, storablePersonUpToDate.PersonType, PersonChooseManager.Instance, _alternateReturnShippingAddress, true, false);
                    }
                    else
                    {
                        addressHandler = new AddressHandler(_dataCollection, storablePersonUpToDate.PersonType, PersonVariation.Address, PersonChooseManager.Instance, true, false, storablePersonUpToDate);
                    }
                    addressHandler.ShowSynchronizingTab(false);
                    addressHandler.Owner = _owner;
                    addressHandler.ShowDialog();
                    if (addressHandler.Saved)
                    {
                        _alternateReturnShippingAddress = addressHandler.CurrentStorable;
                        if (_person != null)
                        {
                            // An empty hashcode gives false for the default return address flag,
                            // without asking the data collection.
                            var hashcodeOfAdress = _person is IArchiveCopy ? (_person as IArchiveCopy).SourceHashcode : _person.Hashcode;
                            ProcessHandlerCustomerChooseUserControl.ShowReturnFlag(_alternateReturnShippingAddress != null, !string.IsNullOrEmpty(hashcodeOfAdress) ? Person.DefaultReturnShippingAddressIsSet(_dataCollection, hashcodeOfAdress, _processType) : false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonDeleteAlternateReturnShippingAddres_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                DeleteAlternateReturnShippingAddres(true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Unlike the shipping variant, this method catches and logs its own exceptions, so a
        /// caller passing false never sees a failure.
        /// </summary>
        public void DeleteAlternateReturnShippingAddres(bool showDeleteDialog)
        {
            try
            {
                if (_alternateReturnShippingAddress != null)
                {
                    var msgRes = showDeleteDialog ? PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("AlternateReturnAddress")) : MessageBoxResult.OK;
                    if (msgRes == MessageBoxResult.OK)
                    {
                        // Keeps the cleared return address in its "removed" field in the same way
                        // as the shipping variant.
                        _removedAlternateReturnShippingAddress = _alternateReturnShippingAddress;
                        _alternateReturnShippingAddress = null;
                        if (_person != null)
                        {
                            var hashcodeOfPerson = _person is IArchiveCopy ? (_person as IArchiveCopy).SourceHashcode : _person.Hashcode;
                            ProcessHandlerCustomerChooseUserControl.ShowReturnFlag(_alternateReturnShippingAddress != null, !string.IsNullOrEmpty(hashcodeOfPerson) ? Person.DefaultReturnShippingAddressIsSet(_dataCollection, hashcodeOfPerson, _processType) : false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// True when either an alternate shipping address or an alternate return address is set.
        /// </summary>
        public bool HasAlternativShippingAdress()
        {
            return _alternateReturnShippingAddress != null || _alternateShippingAddress != null;
        }

        /// <summary>
        /// A new project is put into the chooser only when the dialog was saved.
        /// </summary>
        private void ImageNewProject_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var projectHandler = new ProjectHandler(_dataCollection);
                projectHandler.Owner = _owner;
                projectHandler.ShowDialog();
                if (projectHandler.Saved)
                {
                    ProcessHandlerProjectChooseUserControl.SelectedProject = projectHandler.Project;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageEditProject_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // Editing needs a selected project that has a hashcode, so a project that was
                // never stored cannot be opened here.
                if (ProcessHandlerProjectChooseUserControl.SelectedProject != null && ProcessHandlerProjectChooseUserControl.SelectedProject.Hashcode != null)
                {
                    // The project is read again from the data collection by hashcode, so the
                    // dialog edits the stored record rather than the chooser's object.
                    var project = _dataCollection.GetProject(ProcessHandlerProjectChooseUserControl.SelectedProject.Hashcode);
                    
                    var projectHandler = new ProjectHandler(_dataCollection, project);
                    projectHandler.Owner = _owner;
                    projectHandler.ShowDialog();
                    if (projectHandler.Saved)
                    {
                        ProcessHandlerProjectChooseUserControl.SelectedProject = projectHandler.Project;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageChooseProject_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // After a saved choice the project is set, the process variation event is raised
                // again, and the project's popup text is shown if it has one.
                var projectChooseHandler = new ProjectChooseHandler(_dataCollection);
                projectChooseHandler.Owner = _owner;
                projectChooseHandler.ShowDialog();
                if (projectChooseHandler.Saved)
                {
                    ProcessHandlerProjectChooseUserControl.SelectedProject = projectChooseHandler.CurrentProject;
                    // ProcessVariationChanged is raised with the variation that is still selected,
                    // so subscribers can recompute for the new project. With no selection it
                    // passes null.
                    var variation = ProcessVariationComboBox.SelectedItem as ProcessVariation;
                    if (ProcessVariationChanged != null)
                    {
                        ProcessVariationChanged.Invoke(this, variation);
                    }
                    // The notification appears only when the chosen project has a non-empty popup
                    // text.
                    if (projectChooseHandler.CurrentProject != null && !string.IsNullOrEmpty(projectChooseHandler.CurrentProject.PopUp))
                    {
                        PopupControls.OkDialogue(_owner, _dataCollection.Configuration, projectChooseHandler.CurrentProject.PopUp, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupHeaderNotification"));
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Creates a user-type person and selects it as agent once it is saved.
        /// </summary>
        private void ImageNewAgent_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var personHandler = new PersonHandler(_dataCollection, PersonType.User, null);
                personHandler.Owner = _owner;
                personHandler.ShowDialog();
                if (personHandler.Saved)
                {
                    // Waits until the data collection's queue has handled the new person before
                    // the history entry and the list refresh, so the person can appear in
                    // PersonUser.
                    _dataCollection.WaitForQueue(personHandler.CurrentPerson);
                    // A history entry for creation is written only when history is on for this
                    // person.
                    if (personHandler.CurrentPerson.HistoryEnabled)
                    {
                        HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Agent, personHandler.CurrentPerson);
                    }
                    // Fills the agent list again from all users; the new person is selected only
                    // if it appears in that list.
                    AddItemsForComboBox(ComboBoxAgent, _dataCollection.PersonUser.ToList(), false);
                    if (ComboBoxAgent.Items.Contains(personHandler.CurrentPerson))
                    {
                        ComboBoxAgent.SelectedItem = personHandler.CurrentPerson;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same steps as creating an agent, but fills the project manager list; the history entry
        /// also uses the Agent participator type.
        /// </summary>
        private void ImageNewProjectManager_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var personHandler = new PersonHandler(_dataCollection, PersonType.User, null);
                personHandler.Owner = _owner;
                personHandler.ShowDialog();
                if (personHandler.Saved)
                {
                    _dataCollection.WaitForQueue(personHandler.CurrentPerson);
                    if (personHandler.CurrentPerson.HistoryEnabled)
                    {
                        HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Agent, personHandler.CurrentPerson);
                    }
                    AddItemsForComboBox(ComboBoxProjectManager, _dataCollection.PersonUser.ToList(), false);
                    if (ComboBoxProjectManager.Items.Contains(personHandler.CurrentPerson))
                    {
                        ComboBoxProjectManager.SelectedItem = personHandler.CurrentPerson;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// After a saved tax dialog the tax list is rebuilt from the collection, and the new tax is
        /// selected only if it is found there.
        /// </summary>
        private void ImageNewTax_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var taxHandler = new TaxHandler(_dataCollection);
                taxHandler.Owner = _owner;
                taxHandler.ShowDialog();
                if (taxHandler.Saved)
                {
                    // Filling the list again clears the earlier selection, so the tax must be
                    // selected again afterwards.
                    AddItemsForComboBox(ComboBoxTax, _dataCollection.TaxCollection.ToList(), false);
                    if (ComboBoxTax.Items.Contains(taxHandler.Tax))
                    {
                        ComboBoxTax.SelectedItem = taxHandler.Tax;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Fills only the outbound shipping list; the return list keeps its old items until it is
        /// filled again.
        /// </summary>
        private void ImageNewShipping_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var shippingHandler = new ShippingHandler(_dataCollection);
                shippingHandler.Owner = _owner;
                shippingHandler.ShowDialog();
                if (shippingHandler.Saved)
                {
                    AddItemsForComboBox(ComboBoxShipping, _dataCollection.ShippingCollection.ToList(), false);
                    if (ComboBoxShipping.Items.Contains(shippingHandler.Shipping))
                    {
                        ComboBoxShipping.SelectedItem = shippingHandler.Shipping;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Uses the same shipping dialog and collection as above, but refreshes and selects only
        /// the return shipping list.
        /// </summary>
        private void ImageNewShippingReturn_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var shippingHandler = new ShippingHandler(_dataCollection);
                shippingHandler.Owner = _owner;
                shippingHandler.ShowDialog();
                if (shippingHandler.Saved)
                {
                    AddItemsForComboBox(ComboBoxShippingReturn, _dataCollection.ShippingCollection.ToList(), false);
                    if (ComboBoxShippingReturn.Items.Contains(shippingHandler.Shipping))
                    {
                        ComboBoxShippingReturn.SelectedItem = shippingHandler.Shipping;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// After a saved payment dialog the payment list is rebuilt and the new payment is selected
        /// when the collection contains it.
        /// </summary>
        private void ImageNewPayment_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var paymentHandler = new PaymentHandler(_dataCollection);
                paymentHandler.Owner = _owner;
                paymentHandler.ShowDialog();
                if (paymentHandler.Saved)
                {
                    AddItemsForComboBox(ComboBoxPayment, _dataCollection.PaymentCollection.ToList(), false);
                    if (ComboBoxPayment.Items.Contains(paymentHandler.Payment))
                    {
                        ComboBoxPayment.SelectedItem = paymentHandler.Payment;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// After a saved terms dialog the terms list is rebuilt; if the saved terms are not in the
        /// collection, nothing is selected.
        /// </summary>
        private void ImageNewTerms_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var termHandler = new TermHandler(_dataCollection);
                termHandler.Owner = _owner;
                termHandler.ShowDialog();
                if (termHandler.Saved)
                {
                    AddItemsForComboBox(ComboBoxTerms, _dataCollection.TermsCollection.ToList(), false);
                    if (ComboBoxTerms.Items.Contains(termHandler.Terms))
                    {
                        ComboBoxTerms.SelectedItem = termHandler.Terms;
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
