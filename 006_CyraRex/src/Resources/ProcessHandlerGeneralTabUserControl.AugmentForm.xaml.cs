/*
 * Fills the general tab of the process editor from one Process object, copying its fields into
 * combo boxes, date pickers, text boxes, check boxes and child user controls. It first stores the
 * process in _process and locks client and variation for stored processes, then shows or hides
 * controls by variation and fills the fields. Delivery and expected invoice dates may be derived
 * from the working days when they are empty. Lookup entities are appended to their combo boxes and
 * marked with a translated suffix. It then loads manufacturing data through a related delivery
 * note and resets the status flags on Positions. Several private fields (_workingDays, _preText,
 * _alternateShippingAddress and others) keep the loaded values, and _formAugmented is set to true
 * as the last step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Resources;

using Microsoft.Extensions.DependencyInjection;

using Process = IxriNo.DataWarehouse.Models.Storable.Process;
using Task = System.Threading.Tasks.Task;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessHandlerGeneralTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerGeneralTabUserControl : UserControl
    {
        /// <summary>
        /// Loads every field of the given process into the form; skipWorkingDays is passed on
        /// unchanged to the working-days child control's AugmentForm call.
        /// </summary>
        public void AugmentForm(Process process, bool skipWorkingDays = false)
        {
            // Stored first because later steps read _process rather than the parameter, for
            // example the expected invoice date branch.
            _process = process;

            // Once a process has been stored, its client and process variation can no longer be
            // changed in the form.
            if (_process.IsStored)
            {
                ComboBoxClient.IsEnabled = false;
                ProcessVariationComboBox.IsEnabled = false;
            }

            // Selection is only set when the value is already among the loaded items, so an
            // unknown client leaves the previous selection untouched.
            if (ComboBoxClient.Items.Contains(process.Client))
            {
                ComboBoxClient.SelectedItem = process.Client;
            }

            if (ProcessVariationComboBox.Items.Contains(process.ProcessVariation))
            {
                ProcessVariationComboBox.SelectedItem = process.ProcessVariation;
            }

            // Delivery notes show the confirmation-of-delivery and stocktaking grids; invoices,
            // ReLi and incoming invoices instead swap the valuta combo box for a valuta date
            // picker.
            if (process.ProcessVariation == ProcessVariation.DeliveryNote)
            {
                GridConfirmationOfDelivery.Visibility = Visibility.Visible;
                GridStocktaking.Visibility = Visibility.Visible;
            }

            else if (process.ProcessVariation.In(new ProcessVariation[] { ProcessVariation.Invoice, ProcessVariation.ReLi, ProcessVariation.IncomingInvoice }))
            {
                ComboBoxValuta.Visibility = Visibility.Collapsed;
                DatePickerValuta.Visibility = Visibility.Visible;
            }

            // With no reminder hashcode the button to create a reminder is offered; once a
            // hashcode exists, only the label saying a reminder was created is shown.
            if (string.IsNullOrEmpty(process.ConfirmationOfDeliveryReminderHashcode))
            {
                ButtonCreateConfirmationOfDeliveryReminder.Visibility = Visibility.Visible;
                LabelConfirmationOfDeliveryReminderCreated.Visibility = Visibility.Collapsed;
            }

            else
            {
                ButtonCreateConfirmationOfDeliveryReminder.Visibility = Visibility.Collapsed;
                LabelConfirmationOfDeliveryReminderCreated.Visibility = Visibility.Visible;
            }

            ProcessHandlerProjectChooseUserControl.SelectedProject = process.Project;
            // The process project is looked up in the data collection by the process's hashcode.
            ProcessHandlerProcessProjectChooseUserControl.SelectedProcessProject = _dataCollection.ProcessProjects[process.ProcessProjectHashcode];

            // The cost object number is copied from the process only when no process project was
            // resolved.
            if (ProcessHandlerProcessProjectChooseUserControl.SelectedProcessProject == null)
            {
                TextBoxCostObjectNumber.Text = process.CostObjectNumber;
            }

            if (!string.IsNullOrEmpty(process.Identifier))
            {
                TextBoxIdentifier.Text = process.Identifier;
            }

            TextBoxName.Text = process.EventName;

            ComboBoxPriority.SelectedItem = process.Priority;
            // Probability is nullable; the numeric control keeps its current value when it is
            // null, otherwise the value is cast to int.
            if (process.Probability != null) NumericUpDownProbability.Value = (int)process.Probability;
            ComboBoxCycle.SelectedItem = process.CycleProcess;
            CheckBoxIsAdditionalProcess.IsChecked = process.IsAdditionalProcess;

            ProcessHandlerCustomerChooseUserControl.SelectedCustomer = process.Person;
            // Fills the customer-related fields for the customer just set on the chooser control.
            AugmentCustomerForm(ProcessHandlerCustomerChooseUserControl.SelectedCustomer, false, true);

            _alternateShippingAddress = process.AlternateShippingAddress;
            _alternateReturnShippingAddress = process.AlternateReturnShippingAddress;

            // The first flag argument tells whether the process has an alternate address, the
            // second whether the person has a default address for this process type; without a
            // person the second argument is false.
            ProcessHandlerCustomerChooseUserControl.ShowFlag(_alternateShippingAddress != null, process.Person != null ? Person.DefaultShippingAddressIsSet(_dataCollection, process.Person.SourceHashcode, _processType) : false);
            ProcessHandlerCustomerChooseUserControl.ShowReturnFlag(_alternateReturnShippingAddress != null, process.Person != null ? Person.DefaultReturnShippingAddressIsSet(_dataCollection, process.Person.SourceHashcode, _processType) : false);
            DatePickerDate.SelectedDate = process.Date;

            if (process.ProcessVariation.In(new ProcessVariation[] { ProcessVariation.Invoice, ProcessVariation.CancelledInvoice, ProcessVariation.CreditNote, ProcessVariation.CancelledCreditNote }))
            {
                // For invoices, cancelled invoices, credit notes and cancelled credit notes, dates
                // earlier than the configured invoice backdating date cannot be picked.
                DatePickerDate.DisplayDateStart = _dataCollection.IxriNoSettings.InvoiceBackdatingDate;
            }

            DatePickerDeliveryDate.SelectedDate = process.DeliveryDate;
            DatePickerPickupDate.SelectedDate = process.PickupDate;

            // When the process has no delivery date but can have working days and the setting is
            // not Undefined, the date is derived from the working days. Example: with
            // FirstWorkingDay, the start time returned for process.WorkingDays becomes the
            // selected delivery date; with LastWorkingDay, the end time. Any other setting value
            // leaves the date null.
            if (process.DeliveryDate == null && process.CanHaveWorkingDays && _dataCollection.IxriNoSettings.DeliveryDateEqualsWorkingDay != ExpectedInvoiceDate.Undefined)
            {
                DateTime? date = null;

                if (_dataCollection.IxriNoSettings.DeliveryDateEqualsWorkingDay == ExpectedInvoiceDate.FirstWorkingDay)
                {
                    date = WorkingDayController.GetStartTime(process.WorkingDays);
                }

                else if (_dataCollection.IxriNoSettings.DeliveryDateEqualsWorkingDay == ExpectedInvoiceDate.LastWorkingDay)
                {
                    date = WorkingDayController.GetEndTime(process.WorkingDays);
                }

                DatePickerDeliveryDate.SelectedDate = date;
            }

            else
            {
                DatePickerDeliveryDate.SelectedDate = process.DeliveryDate;
            }

            CheckBoxDeliveryDateConfirmed.IsChecked = process.DeliveryDateConfirmed;
            CheckBoxDeliveryRelease.IsChecked = process.DeliveryRelease;

            // Same derivation as for the delivery date, driven by the separate ExpectedInvoiceDate
            // setting and applied only when the process has no expected invoice date of its own.
            if (_process.ExpectedInvoiceDate == null && process.CanHaveWorkingDays && _dataCollection.IxriNoSettings.ExpectedInvoiceDate != ExpectedInvoiceDate.Undefined)
            {
                DateTime? date = null;

                if (_dataCollection.IxriNoSettings.ExpectedInvoiceDate == ExpectedInvoiceDate.FirstWorkingDay)
                {
                    date = WorkingDayController.GetStartTime(_process.WorkingDays);
                }

                else if (_dataCollection.IxriNoSettings.ExpectedInvoiceDate == ExpectedInvoiceDate.LastWorkingDay)
                {
                    date = WorkingDayController.GetEndTime(_process.WorkingDays);
                }

                DatePickerExpectedInvoiceDate.SelectedDate = date;
            }

            else
            {
                DatePickerExpectedInvoiceDate.SelectedDate = _process.ExpectedInvoiceDate;
            }

            CheckBoxExcludeFromBalanceCalculation.IsChecked = process.ExcludeFromBalanceCalculation;

            // The production type handler is detached while warehouses, production type, fee scale
            // and deposit rate are set, so these programmatic selections do not run it; it is
            // attached again right after.
            ComboBoxProductionType.SelectionChanged -= ComboBoxProductionType_SelectionChanged;

            _defaultDiscountForFlatRates = process.DefaultDiscountForFlatRates;

            // Warehouses and production type are selected only when set and present in the combo
            // box items.
            if (process.SourceWarehouse != null && ComboBoxSourceWarehouse.Items.Contains(process.SourceWarehouse))
            {
                ComboBoxSourceWarehouse.SelectedItem = process.SourceWarehouse;
            }

            if (process.TargetWarehouse != null && ComboBoxTargetWarehouse.Items.Contains(process.TargetWarehouse))
            {
                ComboBoxTargetWarehouse.SelectedItem = process.TargetWarehouse;
            }

            if (process.EventProductionType != null && ComboBoxProductionType.Items.Contains(process.EventProductionType))
            {
                ComboBoxProductionType.SelectedItem = process.EventProductionType;
            }

            ComboBoxProjectFeeScale.SelectedItem = process.ProjectFeeScale;
            CheckBoxFreezeProjectFee.IsChecked = process.FreezeProjectFee;
            ComboBoxSecurityDepositRate.SelectedItem = process.SecurityDepositRate;

            ComboBoxProductionType.SelectionChanged += ComboBoxProductionType_SelectionChanged;

            ComboBoxInsurance.SelectedItem = process.Insurance;
            CheckBoxFreezeInsurance.IsChecked = process.FreezeInsurance;

            // When the agent has no name suffix, it gets the translation of "FormTaken" followed
            // by a space; the same rule is applied to project manager, tax, shipping, return
            // shipping, payment and terms.
            if (process.Agent != null && string.IsNullOrEmpty(process.Agent.CustomNameAddition))
            {
                process.Agent.CustomNameAddition = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
            }

            // The process's own agent is added to the items before being selected, so the
            // selection works even when it is not among the loaded entries.
            ComboBoxAgent.Items.Add(process.Agent);
            ComboBoxAgent.SelectedItem = process.Agent;

            if (process.ProjectManager != null && string.IsNullOrEmpty(process.ProjectManager.CustomNameAddition))
            {
                process.ProjectManager.CustomNameAddition = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
            }

            ComboBoxProjectManager.Items.Add(process.ProjectManager);
            ComboBoxProjectManager.SelectedItem = process.ProjectManager;

            if (ComboBoxProcessDriver.Items.Contains(process.ProcessDriver))
            {
                ComboBoxProcessDriver.SelectedItem = process.ProcessDriver;
            }

            if (ComboBoxPriceGroup.Items.Contains(process.PriceGroup))
            {
                ComboBoxPriceGroup.SelectedItem = process.PriceGroup;
            }

            if (process.Tax != null && string.IsNullOrEmpty(process.Tax.CustomNameAddition))
            {
                process.Tax.CustomNameAddition = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
            }

            ComboBoxTax.Items.Add(process.Tax);
            ComboBoxTax.SelectedItem = process.Tax;

            if (process.Shipping != null && string.IsNullOrEmpty(process.Shipping.CustomNameAddition))
            {
                process.Shipping.CustomNameAddition = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
            }

            ComboBoxShipping.Items.Add(process.Shipping);
            ComboBoxShipping.SelectedItem = process.Shipping;

            if (process.ShippingReturn != null && string.IsNullOrEmpty(process.ShippingReturn.CustomNameAddition))
            {
                process.ShippingReturn.CustomNameAddition = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
            }

            ComboBoxShippingReturn.Items.Add(process.ShippingReturn);
            ComboBoxShippingReturn.SelectedItem = process.ShippingReturn;

            if (process.Payment != null && string.IsNullOrEmpty(process.Payment.CustomNameAddition))
            {
                process.Payment.CustomNameAddition = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
            }

            ComboBoxPayment.Items.Add(process.Payment);
            ComboBoxPayment.SelectedItem = process.Payment;

            ComboBoxValuta.SelectedItem = process.Valuta;
            DatePickerValuta.SelectedDate = Process.ValutaDate;

            if (process.Terms != null && string.IsNullOrEmpty(process.Terms.CustomNameAddition))
            {
                process.Terms.CustomNameAddition = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
            }

            ComboBoxTerms.Items.Add(process.Terms);
            ComboBoxTerms.SelectedItem = process.Terms;

            // Cost centers and the cash book are labelled differently: an empty Name, not a
            // suffix, is replaced by the translated text, and they are selected without being
            // added to the items.
            if (process.CostCenter != null && string.IsNullOrEmpty(process.CostCenter.Name))
            {
                process.CostCenter.Name = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
            }

            ComboBoxCostCenter.SelectedItem = process.CostCenter;

            if (process.CounterCostCenter != null && string.IsNullOrEmpty(process.CounterCostCenter.Name))
            {
                process.CounterCostCenter.Name = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
            }

            ComboBoxCounterCostCenter.SelectedItem = process.CounterCostCenter;

            if (process.CashBook != null && string.IsNullOrEmpty(process.CashBook.Name))
            {
                process.CashBook.Name = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
            }

            ComboBoxCashBook.SelectedItem = process.CashBook;

            // Index 1 of the net/gross combo box stands for gross prices and index 0 for net
            // prices.
            if (process.IsGrossPrice)
            {
                ComboBoxNetGross.SelectedIndex = 1;
            }

            else
            {
                ComboBoxNetGross.SelectedIndex = 0;
            }

            // Kept in a field so the exchange factor survives even if the currency below is not
            // found in the combo box.
            _currencyExchangeFactor = process.CurrencyExchangeFactor;

            if (ComboBoxCurrency.Items.Contains(process.Currency))
            {
                ComboBoxCurrency.SelectedItem = process.Currency;
            }

            // Weeks are formatted with two digits to match the combo box entries, e.g. 3 becomes
            // "03"; zero or negative weeks leave the selection unchanged.
            if (process.OfferAvailabilityWeeks > 0)
            {
                ComboBoxOfferValidity.SelectedItem = process.OfferAvailabilityWeeks.ToString("00");
            }

            if (process.OfferAvailabilityDateTime != null)
            {
                DatePickerOfferValidity.SelectedDate = process.OfferAvailabilityDateTime;
            }

            DatePickerOfferReminderDate.SelectedDate = process.OfferReminderDate;
            CheckBoxAutomateOfferReminder.IsChecked = process.AutomateOfferReminder;

            // The pre text is taken only when it has plain text and a formatted version; the full
            // object goes to _preText while the text box shows the result of GetClearedText on its
            // text. Post text follows the same rule.
            if (process.PreText != null && !string.IsNullOrEmpty(process.PreText.Text) && process.PreText.TextFormatted != null)
            {
                _preText = process.PreText;
                TextBoxPreText.IsEnabled = true;
                TextBoxPreText.Text = GetClearedText(_preText.Text);
            }

            if (process.PostText != null && !string.IsNullOrEmpty(process.PostText.Text) && process.PostText.TextFormatted != null)
            {
                _postText = process.PostText;
                TextBoxPostText.IsEnabled = true;
                TextBoxPostText.Text = GetClearedText(_postText.Text);
            }

            if (process.ProcessStatus != null && ComboBoxStatus.Items.Contains(process.ProcessStatus))
            {
                ComboBoxStatus.SelectedItem = process.ProcessStatus;
            }

            if (process.Assignment != null && ComboBoxAssignment.Items.Contains(process.Assignment))
            {
                ComboBoxAssignment.SelectedItem = process.Assignment;
            }

            if (process.TargetLanguage != null && ComboBoxTargetLanguage.Items.Contains(process.TargetLanguage))
            {
                ComboBoxTargetLanguage.SelectedItem = process.TargetLanguage;
            }

            TextBoxCommentary.Text = process.Comment;
            TextBoxCommentary2.Text = process.Comment2;
            TextBoxCommentary3.Text = process.Comment3;

            TextBoxExternalIdentifier.Text = process.ExternalIdentifier;
            TextBoxReceiptDeliveryNoteNumber.Text = process.ReceiptDeliveryNoteNumber;
            TextBoxReceiptComment.Text = process.ReceiptComment;

            // The working-day values are kept in fields and also handed to the working-days child
            // control, together with the selected client (null if the selection is not a Client)
            // and the customer.
            _workingDays = process.WorkingDays;
            _dayFactorType = process.DayFactorType;
            _overwrittenDayFactor = process.OverwrittenDayFactor;
            ProcessWorkingDaysUserControl.AugmentForm(_workingDays, process.DayFactorType, process.OverwrittenDayFactor, ComboBoxClient.SelectedItem as Client, process.Person, skipWorkingDays);

            FileInformationUserControl.DisplayFileInformationForStorable(process);

            DatePickerValidUntilDate.SelectedDate = process.ValidUntil;
            CheckBoxMarkForStocktaking.IsChecked = process.MarkForStocktaking;

            TextBoxExternalProjectNumber.Text = process.ExternalProjectNumber;

            ConfirmationOfDeliveryDocumentUserControl.SelectedDocument = process.ConfirmationOfDelivery;

            // The reminder object is loaded only when the process refers to one by hashcode.
            if (!string.IsNullOrEmpty(process.ConfirmationOfDeliveryReminderHashcode))
            {
                _confirmationOfDeliveryReminder = _dataCollection.GetReminder(process.ConfirmationOfDeliveryReminderHashcode);
            }

            OfferDocumentUserControl.SelectedDocument = process.Offer;
            OrderConfirmationDocumentUserControl.SelectedDocument = process.OrderConfirmation;

            // With a SharePoint controller, the supplier folder is built from site, supplier path
            // and the supplier folder name for this process; offer and order confirmation folders
            // are appended to it, and both document controls get the same controller.
            if (process.SharepointController != null)
            {
                string supplierSharepointPath = SharepointController.CombinePaths(process.SharepointSite, process.SharepointSupplierPath);
                supplierSharepointPath = SharepointController.CombinePaths(supplierSharepointPath, SharepointController.GetNiceSupplierFolderName(process));

                OfferDocumentUserControl.DocumentFolderPath = SharepointController.CombinePaths(supplierSharepointPath, process.SharepointSupplierOfferFolder);
                OrderConfirmationDocumentUserControl.DocumentFolderPath = SharepointController.CombinePaths(supplierSharepointPath, process.SharepointSupplierOrderConfirmationFolder);

                OfferDocumentUserControl.SharepointController = process.SharepointController;
                OrderConfirmationDocumentUserControl.SharepointController = process.SharepointController;

                // Only the first export setting with owner type SharepointImport is used; without
                // one, the document controls keep their current file name.
                FileExportSettings fes = _dataCollection.FileExportSettings.Where(settings => settings.OwnerType == OwnerType.SharepointImport).FirstOrDefault();

                if (fes != null)
                {
                    // Both offer and order confirmation controls get the same file name; the
                    // boolean out value is discarded.
                    string filename = FileExportSettings.GetFilePathForExportable(_dataCollection, Process, fes, false, out bool _);
                    OfferDocumentUserControl.Filename = filename;
                    OrderConfirmationDocumentUserControl.Filename = filename;
                }
            }

            else if (!string.IsNullOrEmpty(process.DirectoryDocumentPath))
            {
                OfferDocumentUserControl.DocumentFolderPath = process.DirectoryDocumentPath;
                OfferDocumentUserControl.DocumentType = DocumentType.DirectoryDocument;
            }

            ReceiptDocumentUserControl.SelectedDocument = process.ReceiptDocument;
            TextBoxReceiptNumber.Text = process.ReceiptNumber;
            DatePickerReceiptDate.SelectedDate = process.ReceiptDate;
            DatePickerInvoiceDueDateOverwritten.SelectedDate = process.InvoiceDueDateOverwritten;

            // For sub-processes the button for choosing working days is disabled.
            if (process.IsSubProcess)
            {
                ProcessWorkingDaysUserControl.ButtonChooseWorkingDays.IsEnabled = false;
            }

            // The encashment check box is only ever set to checked here, never cleared.
            if (process.InvoiceReminderType == InvoiceReminderType.Encashment)
            {
                CheckBoxIsEncashment.IsChecked = true;
            }

            // Manufacturing data is read from a delivery note: the process itself if it is one,
            // otherwise a delivery note sharing its root process hashcode.
            if (process.ManufacturingArticleSummary != null)
            {
                Process deliveryNote = null;

                if (process.ProcessVariation == ProcessVariation.DeliveryNote)
                {
                    deliveryNote = process;
                }

                else
                {
                    if (!string.IsNullOrEmpty(process.RootProcessHashcode))
                    {
                        // Called with only the root process hashcode as criterion and the count
                        // output discarded; the lookup that follows searches
                        // _dataCollection.Processes for a delivery note with the same root.
                        ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false,
                            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                            0, null, null, null, null, new List<string> { process.RootProcessHashcode }, null, null, null, out int _, null);
                    }

                    deliveryNote = _dataCollection.Processes.FirstOrDefault(p => p.RootProcessHashcode == process.RootProcessHashcode && p.ProcessVariation == ProcessVariation.DeliveryNote);
                }

                if (deliveryNote != null && process.ManufacturingArticleSummary != null)
                {
                    // For mass articles with serials, the serial of the first helper with status
                    // Manufactured becomes the manufactured serial; without serials, the summary's
                    // first article instance is used.
                    if (process.ManufacturingArticleSummary.ManagementType == ArticleManagementType.MassArticle)
                    {
                        if (process.ManufacturingArticleSummary.UseSerials)
                        {
                            List<SerialDeliveryStatusHelper> helpers = SerialDeliveryStatusHelper.LoadHelperForProcess(_dataCollection.Configuration, _dataCollection.Client, deliveryNote);

                            if (helpers != null && helpers.Any())
                            {
                                SerialDeliveryStatusHelper helper = helpers.FirstOrDefault(h => h.Status == SerialDeliveryStatusHelper.ActionType.Manufactured);

                                if (helper != null)
                                {
                                    _manufacturedSerialNumber = helper.Serial;
                                }
                            }
                        }

                        else
                        {
                            _manufacturedArticle = process.ManufacturingArticleSummary.ArticleInstances.FirstOrDefault();
                        }
                    }

                    else
                    {
                        // For other management types, the helpers of the delivery note are scanned
                        // in order and the first instance that belongs to the manufacturing
                        // summary and has a positive received quantity delta is taken.
                        List<ArticleDeliveryStatusHelper> helpers = ArticleDeliveryStatusHelper.LoadHelperForProcess(_dataCollection.Configuration, _dataCollection.Client, deliveryNote.Hashcode);

                        if (helpers != null && helpers.Any())
                        {
                            foreach (ArticleDeliveryStatusHelper helper in helpers)
                            {
                                ArticleInstance instance = _dataCollection.ArticleInstances[helper.ArticleInstanceHashcode];

                                if (instance != null && instance.SummaryHashcode == process.ManufacturingArticleSummaryHashcode && helper.ReceivedQuantityDelta > 0M)
                                {
                                    _manufacturedArticle = instance;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Summary and amount are shown even when no delivery note was found, since this
                // runs inside the outer summary check only.
                ArticleSelectionUserControlManufacturingArticleSummary.CurrentArticleSummary = process.ManufacturingArticleSummary;
                NumericUpDownManufacturingArticleAmount.Value = process.ManufacturingArticleAmount;
            }

            // Every position is reset to gray disposition status, unchecked status and an
            // uncalculated source warehouse state.
            if (Positions != null)
            {
                foreach (Position position in Positions)
                {
                    position.DispositionStatus = StatusColor.Gray;
                    position.StatusChecked = false;
                    position.StatusSourceWarehouseNotCalculated = true;
                }
            }

            EnableRestrictionChecks();

            // Set as the last step, after every control has been filled from the process.
            _formAugmented = true;
        }
    }
}
