/*
 * Shows, hides, enables and disables the general tab's fields for a process variation, and later
 * removes the event handlers and button commands the control holds. RenderUiForVariation resets a
 * fixed set of controls, picks one base layout from an if/else chain keyed on the variation and
 * the _processType field, then applies independent blocks that add to or override that layout, so
 * later blocks win where they touch the same control. It reads _processType, so the process type
 * must be set before a render for the process-type cases to apply. CleanUpGarbage clears button
 * commands through CleanUpCommandBindings, then unsubscribes this instance from child-control
 * events and the owner's Loaded event. _CreateDelegate binds a handler method on this instance by
 * name.
 */
using System;
using System.CodeDom;
using System.Linq;
using System.Printing;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Core;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using nGantt;
using CyraRex.Resources;

namespace CyraRex.Resources
{
    public partial class ProcessHandlerGeneralTabUserControl
    {
        /// <summary>
        /// Works in three stages: reset, one base branch, then overlay blocks. Example,
        /// IncomingInvoice: the chain falls to the final else and collapses the offer, reminder,
        /// probability, cycle and additional-process controls. The invoice block then shows the
        /// alternate addresses read-only, plus the cash book, the receipt grid, the receipt fields
        /// and the due-date override. A variation that matches no overlay block keeps only the
        /// reset state and its base branch.
        /// </summary>
        private void RenderUiForVariation(ProcessVariation processVariation)
        {
            // Resets controls before any branch runs, so a control shown or disabled for an
            // earlier variation does not stay that way. Only these controls are reset; others,
            // such as GridEncashment, GridValidUntil, GridDocumentReceipt or the receipt number
            // fields, change only in the blocks that name them.
            this.ProcessHandlerCustomerChooseUserControl.GridAlternateAddress.Visibility = Visibility.Collapsed;
            this.ProcessHandlerCustomerChooseUserControl.GridAlternateReturnAddress.Visibility = Visibility.Collapsed;
            this.ProcessHandlerCustomerChooseUserControl.GridAlternateAddress.IsEnabled = true;
            this.ProcessHandlerCustomerChooseUserControl.GridAlternateReturnAddress.IsEnabled = true;
            this.GridReceiptNoteInformation.Visibility = Visibility.Collapsed;
            this.CheckBoxDeliveryRelease.Visibility = Visibility.Collapsed;
            this.GridExpectedInvoice.Visibility = Visibility.Collapsed;
            // GridCashBook starts collapsed and is shown again by the CONFIRMATION, Order and
            // invoice or credit note blocks below.
            this.GridCashBook.Visibility = Visibility.Collapsed;
            // The manufacturing article picker and amount start disabled. They are enabled only
            // for Template, Offer or CONFIRMATION when _processType is ManufacturingProcess.
            this.ArticleSelectionUserControlManufacturingArticleSummary.IsEnabled = false;
            this.NumericUpDownManufacturingArticleAmount.IsEnabled = false;

            // Exactly one branch of this chain runs, and its order matters. A Template or Offer
            // never reaches the CONFIRMATION test. The CONFIRMATION branch is taken only for
            // rental, installation or manufacturing processes, so a confirmation of any other
            // process type falls to the final else and starts with everything collapsed.
            if (processVariation.In(ProcessVariation.Template, ProcessVariation.Offer))
            {
                this.GridOfferValidity.Visibility = Visibility.Visible;
                this.LabelOfferReminderDate.Visibility = Visibility.Visible;
                this.DatePickerOfferReminderDate.Visibility = Visibility.Visible;
                this.CheckBoxAutomateOfferReminder.Visibility = Visibility.Visible;
                this.LabelProbability.Visibility = Visibility.Visible;
                this.NumericUpDownProbability.Visibility = Visibility.Visible;
                this.LabelProbabilityPercent.Visibility = Visibility.Visible;
                // Offers keep probability editable. The CONFIRMATION block below makes it
                // read-only, and this line makes it editable again when the same control is
                // re-rendered for an offer.
                this.NumericUpDownProbability.IsReadOnly = false;
                this.LabelCycle.Visibility = Visibility.Visible;
                this.ComboBoxCycle.Visibility = Visibility.Visible;
                this.LabelIsAdditionalProcess.Visibility = Visibility.Visible;
                this.CheckBoxIsAdditionalProcess.Visibility = Visibility.Visible;

                if (this._processType == ProcessType.ManufacturingProcess)
                {
                    this.ArticleSelectionUserControlManufacturingArticleSummary.IsEnabled = true;
                    this.NumericUpDownManufacturingArticleAmount.IsEnabled = true;
                }
            }
            else if (this._processType != null && this._processType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess) && processVariation.Value == "CONFIRMATION")
            {
                // Probability and cycle are not set in this branch; the CONFIRMATION block further
                // down decides them.
                this.GridOfferValidity.Visibility = Visibility.Collapsed;
                this.LabelOfferReminderDate.Visibility = Visibility.Visible;
                this.DatePickerOfferReminderDate.Visibility = Visibility.Visible;
                this.CheckBoxAutomateOfferReminder.Visibility = Visibility.Visible;
                this.LabelIsAdditionalProcess.Visibility = Visibility.Visible;
                this.CheckBoxIsAdditionalProcess.Visibility = Visibility.Visible;
            }
            else if (processVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi))
            {
                // Invoices and ReLi show the reminder fields and GridEncashment and hide
                // probability and cycle. The additional-process controls are not set in this
                // branch and keep their earlier state.
                this.GridOfferValidity.Visibility = Visibility.Collapsed;
                this.LabelOfferReminderDate.Visibility = Visibility.Visible;
                this.DatePickerOfferReminderDate.Visibility = Visibility.Visible;
                this.CheckBoxAutomateOfferReminder.Visibility = Visibility.Visible;
                this.LabelProbability.Visibility = Visibility.Collapsed;
                this.NumericUpDownProbability.Visibility = Visibility.Collapsed;
                this.LabelProbabilityPercent.Visibility = Visibility.Collapsed;
                this.GridEncashment.Visibility = Visibility.Visible;
                this.LabelCycle.Visibility = Visibility.Collapsed;
                this.ComboBoxCycle.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Fallback for every other variation, including a CONFIRMATION for a process type
                // outside rental, installation and manufacturing.
                this.GridOfferValidity.Visibility = Visibility.Collapsed;
                this.LabelOfferReminderDate.Visibility = Visibility.Collapsed;
                this.DatePickerOfferReminderDate.Visibility = Visibility.Collapsed;
                this.CheckBoxAutomateOfferReminder.Visibility = Visibility.Collapsed;
                this.LabelProbability.Visibility = Visibility.Collapsed;
                this.NumericUpDownProbability.Visibility = Visibility.Collapsed;
                this.LabelProbabilityPercent.Visibility = Visibility.Collapsed;
                this.LabelCycle.Visibility = Visibility.Collapsed;
                this.ComboBoxCycle.Visibility = Visibility.Collapsed;
                this.LabelIsAdditionalProcess.Visibility = Visibility.Collapsed;
                this.CheckBoxIsAdditionalProcess.Visibility = Visibility.Collapsed;
            }

            // From here on, the blocks are independent ifs layered onto the base layout. This one
            // compares the variation by its Value string, while the other blocks compare
            // ProcessVariation instances.
            if (processVariation.Value == "CONFIRMATION")
            {
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateAddress.Visibility = Visibility.Visible;
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateReturnAddress.Visibility = Visibility.Visible;
                this.CheckBoxDeliveryRelease.Visibility = Visibility.Visible;
                this.GridExpectedInvoice.Visibility = Visibility.Visible;

                // Worked case: a CharterProcess confirmation took the final else above, so
                // probability and cycle stay collapsed. A RentalProcess confirmation gets them
                // shown, with probability fixed at 100 and read-only. A null _processType also
                // passes this test.
                if (this._processType != ProcessType.CharterProcess && this._processType != ProcessType.PurchaseProcess)
                {
                    this.LabelProbability.Visibility = Visibility.Visible;
                    this.NumericUpDownProbability.Visibility = Visibility.Visible;
                    this.LabelProbabilityPercent.Visibility = Visibility.Visible;
                    this.NumericUpDownProbability.IsReadOnly = true;
                    this.NumericUpDownProbability.Value = 100;
                    this.LabelCycle.Visibility = Visibility.Visible;
                    this.ComboBoxCycle.Visibility = Visibility.Visible;
                }

                if (this._processType == ProcessType.ManufacturingProcess)
                {
                    this.ArticleSelectionUserControlManufacturingArticleSummary.IsEnabled = true;
                    this.NumericUpDownManufacturingArticleAmount.IsEnabled = true;
                }

                this.GridCashBook.Visibility = Visibility.Visible;
                // Enables the cycle selector for every confirmation, even where it stays
                // collapsed.
                this.ComboBoxCycle.IsEnabled = true;
            }

            // Orders swap the offer document for the order-confirmation document grid and hide
            // GridValidUntil.
            if (processVariation == ProcessVariation.Order)
            {
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateAddress.Visibility = Visibility.Visible;
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateReturnAddress.Visibility = Visibility.Visible;
                this.LabelDocumentOffer.Visibility = Visibility.Collapsed;
                this.OfferDocumentUserControl.Visibility = Visibility.Collapsed;
                this.GridDocumentOrderConfirmation.Visibility = Visibility.Visible;
                this.GridValidUntil.Visibility = Visibility.Collapsed;
                this.GridCashBook.Visibility = Visibility.Visible;
                this.GridExpectedInvoice.Visibility = Visibility.Visible;
            }

            // Inquiries do the reverse of orders: the offer document and GridValidUntil are shown,
            // and the order-confirmation label and control are collapsed.
            // GridDocumentOrderConfirmation itself is not changed here.
            if (processVariation == ProcessVariation.Inquiry)
            {
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateAddress.Visibility = Visibility.Visible;
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateReturnAddress.Visibility = Visibility.Visible;
                this.LabelDocumentOffer.Visibility = Visibility.Visible;
                this.OfferDocumentUserControl.Visibility = Visibility.Visible;
                this.LabelDocumentOrderConfirmation.Visibility = Visibility.Collapsed;
                this.OrderConfirmationDocumentUserControl.Visibility = Visibility.Collapsed;
                this.GridValidUntil.Visibility = Visibility.Visible;
            }

            // Repeats the Template/Offer test from the chain, adding the address and
            // expected-invoice grids alongside the other overlay blocks.
            if (processVariation.In(ProcessVariation.Template, ProcessVariation.Offer))
            {
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateAddress.Visibility = Visibility.Visible;
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateReturnAddress.Visibility = Visibility.Visible;
                this.GridExpectedInvoice.Visibility = Visibility.Visible;
            }

            // All invoice and credit note kinds, outgoing, incoming and cancelled, show the
            // alternate addresses read-only. The IsEnabled = false set here is reset to true at the
            // top of this method, so the addresses are enabled again for other variations.
            if (processVariation.In(ProcessVariation.Invoice, ProcessVariation.CreditNote, ProcessVariation.ReLi, ProcessVariation.CancelledInvoice, ProcessVariation.CancelledCreditNote, ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote, ProcessVariation.CancelledIncomingInvoice, ProcessVariation.CancelledIncomingCreditNote))
            {
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateAddress.Visibility = Visibility.Visible;
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateReturnAddress.Visibility = Visibility.Visible;
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateAddress.IsEnabled = false;
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateReturnAddress.IsEnabled = false;
                this.GridCashBook.Visibility = Visibility.Visible;
                this.GridDocumentReceipt.Visibility = Visibility.Visible;

                // Incoming kinds, cancelled or not, get the receipt number, the receipt date and
                // the import button. Only a non-cancelled incoming invoice or credit note may
                // override the due date. Example: CancelledIncomingCreditNote shows the receipt
                // fields but collapses the due-date override.
                if (processVariation.In(ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote, ProcessVariation.CancelledIncomingInvoice, ProcessVariation.CancelledIncomingCreditNote))
                {
                    this.LabelReceiptNumber.Visibility = Visibility.Visible;
                    this.LabelReceiptDate.Visibility = Visibility.Visible;
                    this.TextBoxReceiptNumber.Visibility = Visibility.Visible;
                    this.ButtonImportPdfa.Visibility = Visibility.Visible;
                    this.DatePickerReceiptDate.Visibility = Visibility.Visible;

                    if (processVariation.In(ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote))
                    {
                        this.LabelInvoiceDueDateOverwritten.Visibility = Visibility.Visible;
                        this.DatePickerInvoiceDueDateOverwritten.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.LabelInvoiceDueDateOverwritten.Visibility = Visibility.Collapsed;
                        this.DatePickerInvoiceDueDateOverwritten.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // Outgoing and cancelled outgoing kinds hide every receipt-entry field, so
                    // switching from an incoming invoice to an outgoing one clears them from view.
                    this.LabelReceiptNumber.Visibility = Visibility.Collapsed;
                    this.LabelReceiptDate.Visibility = Visibility.Collapsed;
                    this.LabelInvoiceDueDateOverwritten.Visibility = Visibility.Collapsed;
                    this.TextBoxReceiptNumber.Visibility = Visibility.Collapsed;
                    this.ButtonImportPdfa.Visibility = Visibility.Collapsed;
                    this.DatePickerReceiptDate.Visibility = Visibility.Collapsed;
                    this.DatePickerInvoiceDueDateOverwritten.Visibility = Visibility.Collapsed;
                }
            }

            if (processVariation == ProcessVariation.Invoice || processVariation == ProcessVariation.CreditNote || processVariation == ProcessVariation.IncomingInvoice || processVariation == ProcessVariation.IncomingCreditNote)
            {
                this.GridCashBook.Visibility = Visibility.Visible;
            }

            // CheckBoxDeliveryRelease starts collapsed and is shown only for CONFIRMATION,
            // DeliveryNote and ReLi.
            if (processVariation == ProcessVariation.DeliveryNote || processVariation == ProcessVariation.ReLi)
            {
                this.CheckBoxDeliveryRelease.Visibility = Visibility.Visible;
            }

            // Receipt notes are the only variation that shows GridReceiptNoteInformation; the
            // reset at the top otherwise keeps it collapsed.
            if (processVariation == ProcessVariation.ReceiptNote)
            {
                this.GridReceiptNoteInformation.Visibility = Visibility.Visible;
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateAddress.Visibility = Visibility.Visible;
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateReturnAddress.Visibility = Visibility.Visible;
            }

            if (processVariation == ProcessVariation.ReturnDelivery)
            {
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateAddress.Visibility = Visibility.Visible;
                this.ProcessHandlerCustomerChooseUserControl.GridAlternateReturnAddress.Visibility = Visibility.Visible;
            }

            // Runs last, so it sees the final visibility and enablement set above.
            this.EnableRestrictionChecks();
        }

        /// <summary>
        /// Call when the control is being discarded. It clears button commands first, then removes
        /// this instance's handlers from the customer-choose, customer-address and project-choose
        /// child controls, and from _owner's Loaded event when there is an owner.
        /// </summary>
        public void CleanUpGarbage()
        {
            this.CleanUpCommandBindings();
            this.ProcessHandlerCustomerChooseUserControl.OnPersonChoosed -= this.OnPersonChoosed;
            this.ProcessHandlerCustomerChooseUserControl.OnPersonCreated -= this.OnNewPerson;
            this.ProcessHandlerCustomerChooseUserControl.OnPersonEdited -= this.OnPersonEdited;
            this.ProcessHandlerCustomerChooseUserControl.OnContactChoosed -= this.OnContactChoosed;
            this.ProcessHandlerCustomerAddressUserControl.CountryChanged -= this.CountryChanged;
            this.ProcessHandlerProcessProjectChooseUserControl.SelectedProcessProjectChanged -= this.ProcessHandlerProcessProjectChooseUserControl_SelectedProcessProjectChanged;

            // Guarded because _owner may be null; without the check, the unsubscribe would throw a
            // NullReferenceException.
            if (this._owner != null)
            {
                this._owner.Loaded -= this.ProcessHandler_Loaded;
            }
        }

        /// <summary>
        /// Passes each of these buttons and images to Auxiliaries.ClearCommandsForButton, one call
        /// per control. The list includes the two alternate-shipping-address buttons that belong to
        /// the customer-choose child control.
        /// </summary>
        private void CleanUpCommandBindings()
        {
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ProcessHandlerCustomerChooseUserControl.ButtonAlternateShippingAddressSmall);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ProcessHandlerCustomerChooseUserControl.ButtonDeleteAlternateShippingAddress);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ImageNewTax);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ImageNewAgent);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ImageNewProjectManager);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ImageNewShipping);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ImageNewShippingReturn);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ImageNewPayment);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ImageNewTerms);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ImageNewCostCenter);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ImageNewCounterCostCenter);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ImageNewCashBook);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ImageCurrencyCalcImage);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ImageNewAssignment);
            IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForButton(this.ImageSkontoCalc);
        }


        /// <summary>
        /// Uses Delegate.CreateDelegate to create a delegate of delegateType bound to this
        /// instance's method named handler. It throws ArgumentException if no compatible method of
        /// that name can be bound. DebuggerNonUserCode makes the debugger step over it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }
    }
}
