/*
 * Code-behind for a WPF user control that edits the general data of a process. It marks
 * required-field labels, reacts when a contact or new person is chosen, puts translated text on
 * labels, checkboxes and tooltips, and wires routed commands to their handlers. Each command gets
 * a CanExecute check, mostly a user-rights lookup, and is then assigned to its button or image.
 * Several of these controls sit in child user controls, so their commands route up into this
 * control's CommandBindings. The methods read shared state such as _dataCollection, _processType
 * and _controlTranslator, which must already be set when they run.
 */
using System;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows.Threading;
using IxriNo.DataWarehouse.Models.Enum;
using System.Windows;
using System.Windows.Data;
using Microsoft.Win32;
using System.Windows.Input;
using System.Windows.Controls;
using System.Diagnostics;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Webservice;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessHandlerGeneralTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerGeneralTabUserControl : UserControl
    {

        #region RequiredFields - Pflichtefelder

        /// <summary>
        /// Pflichtfelder beschriften
        /// </summary>
        private void SetRequiredFields()
        {
            // The field key "EventProductionType" differs from the label name, so the key has to
            // match the configuration entry and not the control name.
            RequiredFieldValidationController.SetLabelRequiredField(
                LabelProductionType,
                OwnerType.Process,
                "EventProductionType"
            );
            RequiredFieldValidationController.SetLabelRequiredField(
                LabelProjectFeeScale,
                OwnerType.Process,
                "ProjectFee"
            );
            // The warehouse labels are not marked through the controller but only set in bold.
            // This happens only while the temporary warehouse availability calculation is on;
            // otherwise they keep the font weight from the XAML. The setting is read from the
            // static DataCollection.CurrentInstance rather than from _dataCollection.
            if (DataCollection.CurrentInstance.IxriNoSettings.EnableTemporaryWarehouseAvailabilityCalculation)
            {
                LabelSourceWarehouse.FontWeight = FontWeights.Bold;
                LabelTargetWarehouse.FontWeight = FontWeights.Bold;
            }

            RequiredFieldValidationController.SetLabelRequiredField(LabelPriority, OwnerType.Process, "Priority");
            RequiredFieldValidationController.SetLabelRequiredField(LabelProbability, OwnerType.Process, "Probability");
            RequiredFieldValidationController.SetLabelRequiredField(LabelCostCenter, OwnerType.Process, "CostCenter");
            RequiredFieldValidationController.SetLabelRequiredField(LabelCounterCostCenter, OwnerType.Process, "CounterCostCenter");
            RequiredFieldValidationController.SetLabelRequiredField(LabelDeliveryDate, OwnerType.Process, "DeliveryDate");
            RequiredFieldValidationController.SetLabelRequiredField(LabelExpectedInvoiceDate, OwnerType.Process, "ExpectedInvoiceDate");
            // The two project selection child controls label their own required fields, using the
            // same owner type so that they check the same configuration as this control.
            ProcessHandlerProjectChooseUserControl.SetRequiredFieldsLabels(OwnerType.Process);
            ProcessHandlerProcessProjectChooseUserControl.SetRequiredFieldsLabels(OwnerType.Process);
        }

        #endregion

        #region Process type sensitive event hooks

        /// <summary>
        /// Handles a contact chosen in the customer selection and pushes that person into each
        /// customer-related child control. Any exception is logged and swallowed, so a failure in
        /// one child control stops the remaining renders but does not reach the event source.
        /// </summary>
        private void OnContactChoosed(object sender, Person contact)
        {
            try
            {
                // The check for an already open process runs only for rental processes and only
                // when delivery notes may be created without assigning devices. It runs before the
                // forms are filled, so its popup appears before the form shows the new customer.
                if (_processType == ProcessType.RentalProcess && _dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices)
                {
                    CheckForAlreadyOpenProcessForCustomerPopup(contact);
                }

                ProcessHandlerCustomerChooseUserControl.RenderFormCustomer(contact);
                ProcessHandlerCustomerAddressUserControl.RenderFormCustomer(contact);
                ProcessHandlerCustomerPersonUserControl.RenderFormCustomer(contact);
                // Unlike the other three child controls, the payment and discount control also
                // gets the process type, so what it shows from the customer can depend on the kind
                // of process.
                CustomerPaymentDiscountUserControl.RenderFromCustomer(contact, _processType);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles a person created from within the form by handing it to AugmentCustomerForm. As
        /// in OnContactChoosed, exceptions are logged and not rethrown, so a failed fill leaves the
        /// form partly updated without an error reaching the caller.
        /// </summary>
        private void OnNewPerson(object sender, Person newPerson)
        {
            try
            {
                AugmentCustomerForm(newPerson, true, true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region Translations

        /// <summary>
        /// Setzt die Label an die entsprechende Übersetzung der aktuellen Kultur.
        /// </summary>
        private void TranslateControls()
        {
            _controlTranslator.TranslateLabel(LabelClient, "FormClient");
            _controlTranslator.TranslateLabel(ProcessVariationLabel, "FormProcessVariation");
            _controlTranslator.TranslateLabel(LabelIdentifier, "FormIdentifier");
            _controlTranslator.TranslateLabel(LabelCostObjectNumber, "FormCostObjectNumber");
            _controlTranslator.TranslateLabel(LabelName, "FormCommission");
            _controlTranslator.TranslateLabel(LabelPriority, "FormPriority");
            _controlTranslator.TranslateLabel(LabelProbability, "FormProbability");
            _controlTranslator.TranslateLabel(LabelCycle, "FormCycle");
            _controlTranslator.TranslateLabel(LabelIsAdditionalProcess, "FormIsAdditionalProcess");
            _controlTranslator.TranslateLabel(LabelDate, "FormDate");
            _controlTranslator.TranslateLabel(LabelDeliveryDate, "FormDeliveryDate");
            _controlTranslator.TranslateLabel(LabelPickupDate, "FormPickupDate");
            _controlTranslator.TranslateCheckbox(CheckBoxDeliveryDateConfirmed, "Confirmed");
            _controlTranslator.TranslateCheckbox(CheckBoxDeliveryRelease, "CheckBoxDeliveryRelease");
            _controlTranslator.TranslateCheckbox(CheckBoxExcludeFromBalanceCalculation, "CheckBoxExcludeFromBalanceCalculation");

            _controlTranslator.TranslateLabel(LabelExpectedInvoiceDate, "FormExpectedInvoiceDate");
            _controlTranslator.TranslateLabel(LabelSourceWarehouse, "FormSourceWarehouse");
            _controlTranslator.TranslateLabel(LabelTargetWarehouse, "FormTargetWarehouse");
            _controlTranslator.TranslateLabel(LabelProductionType, "FormProductionType");
            _controlTranslator.TranslateToolTipOfButton(ImageNewProductionType, "ToolTipButtonNewProductionType");
            _controlTranslator.TranslateLabel(LabelProjectFeeScale, "FormProjectFeeScale");
            _controlTranslator.TranslateLabel(LabelSecurityDepositRate, "FormSecurityDepositRate");
            _controlTranslator.TranslateCheckbox(CheckBoxFreezeProjectFee, "GridFreezeProjectFee");
            _controlTranslator.TranslateLabel(LabelInsurance, "FormTransportInsurance");
            _controlTranslator.TranslateCheckbox(CheckBoxFreezeInsurance, "GridFreezeInsurance");
            // This tooltip is looked up directly in the translation collection, not through the
            // control translator, so it gets the raw translated string for the code.
            ImageInfoInsurance.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipInfoInsurance");

            _controlTranslator.TranslateLabel(LabelAgent, "FormAgent");
            _controlTranslator.TranslateLabel(LabelProjectManager, "FormProjectManager");
            _controlTranslator.TranslateLabel(LabelProcessDriver, "FormDriver");
            _controlTranslator.TranslateLabel(LabelPriceGroup, "FormPriceGroup");
            _controlTranslator.TranslateLabel(LabelTax, "FormTax");
            _controlTranslator.TranslateLabel(LabelShipping, "FormShipping");
            _controlTranslator.TranslateLabel(LabelShippingReturn, "FormShippingReturn");
            _controlTranslator.TranslateLabel(LabelPayment, "FormPayment");
            _controlTranslator.TranslateLabel(LabelValuta, "FormValuta");

            // The valuta tooltip is translated once and the same string is set on the label, the
            // combo box and the date picker, so all three show the same hint.
            var toolTipValuta = _controlTranslator.TranslateCode("ToolTipValutaProcess");
            LabelValuta.ToolTip = toolTipValuta;
            ComboBoxValuta.ToolTip = toolTipValuta;
            DatePickerValuta.ToolTip = toolTipValuta;

            _controlTranslator.TranslateLabel(LabelTerms, "FormTerms");
            _controlTranslator.TranslateLabel(LabelCostCenter, "FormCostCenter");
            _controlTranslator.TranslateLabel(LabelCounterCostCenter, "FormCounterCostCenter");
            _controlTranslator.TranslateLabel(LabelCashBook, "FormCashBook");
            _controlTranslator.TranslateLabel(LabelNetGross, "FormNetGross");
            _controlTranslator.TranslateLabel(LabelCurrency, "FormCurrency");
            _controlTranslator.TranslateLabel(LabelOfferValidity, "FormLabelOfferValidity");
            _controlTranslator.TranslateLabel(LabelWeeks, "FormLabelWeeks");
            _controlTranslator.TranslateLabel(LabelOfferReminderDate, "FormLabelOfferReminderDate");
            _controlTranslator.TranslateCheckbox(CheckBoxAutomateOfferReminder, "LabelAutomate");
            _controlTranslator.TranslateLabel(LabelAssignment, "FormAssignment");
            _controlTranslator.TranslateLabel(LabelTargetLanguage, "FormTargetLanguage");

            _controlTranslator.TranslateToolTipOfButton(ImageNewTax, "ToolTipButtonNewTax");
            _controlTranslator.TranslateToolTipOfButton(ImageNewShipping, "ToolTipButtonNewShipping");
            _controlTranslator.TranslateToolTipOfButton(ImageNewShippingReturn, "ToolTipButtonNewShippingReturn");
            _controlTranslator.TranslateToolTipOfButton(ImageNewPayment, "ToolTipButtonNewPayment");
            _controlTranslator.TranslateToolTipOfButton(ImageNewTerms, "ToolTipButtonNewTerms");
            _controlTranslator.TranslateToolTipOfButton(ImageCurrencyCalcImage,
                "ToolTipButtonCurrencyExchangeFactor");
            _controlTranslator.TranslateToolTipOfButton(ImageNewAgent, "ToolTipButtonNewAgent");
            _controlTranslator.TranslateToolTipOfButton(ImageNewProjectManager, "ToolTipButtonNewProjectManager");
            _controlTranslator.TranslateToolTipOfButton(ImageNewAssignment, "ToolTipButtonNewAssignment");
            _controlTranslator.TranslateLabel(LabelPreText, "FormPreText");
            // The placeholder is written into Text, so whatever the text box holds is replaced. If
            // this method runs after a pre text has been loaded, the loaded text is overwritten.
            TextBoxPreText.Text = _controlTranslator.TranslateCode("PlaceholderChoosePreText");
            _controlTranslator.TranslateToolTipOfButton(ImageChoosePreText, "ToolTipChoosePreText");
            _controlTranslator.TranslateToolTipOfButton(ImageNewPreText, "ToolTipNewPreText");
            _controlTranslator.TranslateToolTipOfButton(ImageEditPreText, "ToolTipEditPreText");
            _controlTranslator.TranslateLabel(LabelPostText, "FormPostText");
            // Same as for the pre text: the post text box content is replaced by the placeholder.
            TextBoxPostText.Text = _controlTranslator.TranslateCode("PlaceholderChoosePostText");
            _controlTranslator.TranslateToolTipOfButton(ImageChoosePostText, "ToolTipChoosePostText");
            _controlTranslator.TranslateToolTipOfButton(ImageNewPostText, "ToolTipNewPostText");
            _controlTranslator.TranslateToolTipOfButton(ImageEditPostText, "ToolTipEditPostText");
            _controlTranslator.TranslateLabel(LabelStatus, "FormProcessStatus");
            ImageInfoProcessStatus.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessStatusInfoDescription");
            _controlTranslator.TranslateLabel(LabelCommentary, "FormProcessComment");
            _controlTranslator.TranslateLabel(LabelCommentary2, "FormProcessComment2");
            _controlTranslator.TranslateLabel(LabelCommentary3, "FormProcessComment3");
            _controlTranslator.TranslateLabel(LabelExternalIdentifier, "FormExternalIdentifierShort");
            _controlTranslator.TranslateLabel(LabelReceiptDeliveryNoteNumber, "FormDeliveryNoteNumber");
            _controlTranslator.TranslateLabel(LabelReceiptComment, "FormReceiptComment");
            _controlTranslator.TranslateLabel(LabelConfirmationOfDelivery, "FormConfirmationOfDelivery");
            _controlTranslator.TranslateLabel(LabelConfirmationOfDeliveryReminderCreated, "InfoNoticeConfirmationOfDeliveryReminderCreated");
            _controlTranslator.TranslateButton(ButtonCreateConfirmationOfDeliveryReminder, "ButtonCreateConfirmationOfDeliveryReminder");
            _controlTranslator.TranslateLabel(LabelStocktaking, "FormMarkForStocktaking");
            _controlTranslator.TranslateLabel(LabelDocumentOffer, "FormOffer");
            _controlTranslator.TranslateLabel(LabelDocumentOrderConfirmation, "FormOrderConfirmation");
            _controlTranslator.TranslateLabel(LabelDocumentReceipt, "FormReceipt");
            _controlTranslator.TranslateLabel(LabelReceiptNumber, "FormReceiptNumber");
            ButtonImportPdfa.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipImportPdfa");
            _controlTranslator.TranslateLabel(LabelReceiptDate, "FormReceiptDate");

            _controlTranslator.TranslateLabel(LabelInvoiceDueDateOverwritten, "FormInvoiceDueDate");
            DatePickerInvoiceDueDateOverwritten.ToolTip =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipInvoiceDueDateOverwritten");

            ImageSkontoCalc.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuCashDiscountCalculator");
            _controlTranslator.TranslateLabel(LabelValidUntil, "FormValidUntil");
            _controlTranslator.TranslateLabel(LabelExternalProjectNumber, "FormExternalProjectNumber");
            // The manufacturing article selection control translates its own parts from the data
            // collection; only its surrounding label and buttons are handled here.
            ArticleSelectionUserControlManufacturingArticleSummary.TranslateControls(_dataCollection);
            _controlTranslator.TranslateLabel(LabelManufacturingArticleSummary, "FormManufacturingArticleSummary");
            _controlTranslator.TranslateToolTipOfButton(ButtonViewManufacturedArticle, "ToolTipButtonViewManufacturedArticle");
            _controlTranslator.TranslateToolTipOfButton(ButtonAddManufacturingArticleComponentsAsPositions,
                "ToolTipButtonAddManufacturingArticleComponentsAsPositions");

            _controlTranslator.TranslateLabel(LabelBalance, "FormBalance");
            ImageInfoNoticeBalance.ToolTip = _controlTranslator.TranslateCode("ToolTipInfoBalance");
            // This is not a translation. The balance unit shows the ISO code of the default
            // currency from the settings, so a balance is always labelled in that currency
            // whatever currency the process uses.
            LabelUnitBalance.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
        }

        #endregion

        /// <summary>
        /// Enables the following bindings:
        /// hyperlink handling: CommandSetAlternateShippingAddress 
        /// hyperlink handling: CommandRemoveAlternateShippingAddress
        /// Other: tax, payment
        /// </summary>
        public void HandleCommandBindings()
        {
            // Both dictionaries are replaced with new empty ones, so anything stored in them
            // before this call is dropped.
            _commandCollection = new Dictionary<string, RoutedCommand>();
            _bindingCollection = new Dictionary<string, Binding>();

            // The alternate shipping address buttons live in the customer choose child control.
            // Their routed commands bubble from those buttons up to this control, which is why the
            // bindings are added here even though the buttons are elsewhere.
            CommandBinding setAlternateShippingAddresBinding = new CommandBinding(CommandSetAlternateShippingAddress,
                ButtonAlternateShippingAddressSmall_Executed, CanSetAlternateAddress);
            CommandBindings.Add(setAlternateShippingAddresBinding);
            ProcessHandlerCustomerChooseUserControl.ButtonAlternateShippingAddressSmall.Command =
                CommandSetAlternateShippingAddress;

            CommandBinding removeAlternateShippingAddresBinding = new CommandBinding(CommandRemoveAlternateShippingAddress,
                ButtonDeleteAlternateShippingAddres_Executed, CanRemoveAlternateAddress);
            CommandBindings.Add(removeAlternateShippingAddresBinding);
            ProcessHandlerCustomerChooseUserControl.ButtonDeleteAlternateShippingAddress.Command =
                CommandRemoveAlternateShippingAddress;

            // The return shipping address works like the shipping address but has its own commands
            // and CanExecute checks, so the two addresses can be enabled independently.
            CommandBinding setAlternateReturnAddresBinding = new CommandBinding(CommandSetAlternateReturnShippingAddress,
                ButtonAlternateReturnShippingAddressSmall_Executed, CanSetAlternateReturnAddress);
            CommandBindings.Add(setAlternateReturnAddresBinding);
            ProcessHandlerCustomerChooseUserControl.ButtonAlternateReturnShippingAddressSmall.Command =
                CommandSetAlternateReturnShippingAddress;

            CommandBinding removeAlternateReturnAddresBinding = new CommandBinding(CommandRemoveAlternateReturnShippingAddress,
                ButtonDeleteAlternateReturnShippingAddres_Executed, CanRemoveAlternateReturnAddress);
            CommandBindings.Add(removeAlternateReturnAddresBinding);
            ProcessHandlerCustomerChooseUserControl.ButtonDeleteAlternateReturnShippingAddress.Command =
                CommandRemoveAlternateReturnShippingAddress;

            // For the "new" image buttons, CanExecute passes the event args to CheckRights
            // together with a rights area and the action "CREATE". The image is enabled only as
            // far as CheckRights sets CanExecute for those codes.
            CommandBinding commandBindingNewTax = new CommandBinding(CommandNewTax,
                ImageNewTax_MouseLeftButtonUp, (s, e) => CheckRights(e, "TAX", "CREATE"));
            CommandBindings.Add(commandBindingNewTax);
            ImageNewTax.Command = CommandNewTax;

            CommandBinding commandBindingNewAgent = new CommandBinding(CommandNewAgent,
                ImageNewAgent_MouseLeftButtonUp, (s, e) => CheckRights(e, "AGENT", "CREATE"));
            CommandBindings.Add(commandBindingNewAgent);
            ImageNewAgent.Command = CommandNewAgent;

            // Creating a project manager is checked against the "AGENT" area, the same right that
            // governs creating an agent.
            CommandBinding commandBindingNewProjectManager = new CommandBinding(CommandNewProjectManager,
                ImageNewProjectManager_MouseLeftButtonUp, (s, e) => CheckRights(e, "AGENT", "CREATE"));
            CommandBindings.Add(commandBindingNewProjectManager);
            ImageNewProjectManager.Command = CommandNewProjectManager;

            CommandBinding commandBindingNewShipping = new CommandBinding(CommandNewShipping,
                ImageNewShipping_MouseLeftButtonUp, (s, e) => CheckRights(e, "SHIPPING", "CREATE"));
            CommandBindings.Add(commandBindingNewShipping);
            ImageNewShipping.Command = CommandNewShipping;

            // The return shipping uses the same "SHIPPING" create right as the outgoing shipping,
            // so one right controls both buttons.
            CommandBinding commandBindingNewShippingReturn = new CommandBinding(CommandNewShippingReturn,
                ImageNewShippingReturn_MouseLeftButtonUp, (s, e) => CheckRights(e, "SHIPPING", "CREATE"));
            CommandBindings.Add(commandBindingNewShippingReturn);
            ImageNewShippingReturn.Command = CommandNewShippingReturn;

            CommandBinding commandBindingNewPayment = new CommandBinding(CommandNewPayment,
                ImageNewPayment_MouseLeftButtonUp, (s, e) => CheckRights(e, "PAYMENT", "CREATE"));
            CommandBindings.Add(commandBindingNewPayment);
            ImageNewPayment.Command = CommandNewPayment;
            
            CommandBinding commandBindingNewTerms = new CommandBinding(CommandNewTerms,
                ImageNewTerms_MouseLeftButtonUp, (s, e) => CheckRights(e, "TERMS", "CREATE"));
            CommandBindings.Add(commandBindingNewTerms);
            ImageNewTerms.Command = CommandNewTerms;

            CommandBinding commandBindingNewCostCenter = new CommandBinding(CommandNewCostCenter,
                ImageNewCostCenter_MouseLeftButtonUp, (s, e) => CheckRights(e, "COSTCENTER", "CREATE"));
            CommandBindings.Add(commandBindingNewCostCenter);
            ImageNewCostCenter.Command = CommandNewCostCenter;

            // The counter cost center shares the "COSTCENTER" create right with the cost center.
            CommandBinding commandBindingNewCounterCostCenter = new CommandBinding(CommandNewCounterCostCenter,
                ImageNewCounterCostCenter_MouseLeftButtonUp, (s, e) => CheckRights(e, "COSTCENTER", "CREATE"));
            CommandBindings.Add(commandBindingNewCounterCostCenter);
            ImageNewCounterCostCenter.Command = CommandNewCounterCostCenter;

            CommandBinding commandBindingNewCashBook = new CommandBinding(CommandNewCashBook,
                ImageNewCashBook_MouseLeftButtonUp, (s, e) => CheckRights(e, "CASHBOOK", "CREATE"));
            CommandBindings.Add(commandBindingNewCashBook);
            ImageNewCashBook.Command = CommandNewCashBook;

            // No CanExecute handler is given, so the currency calculator image is always enabled
            // regardless of user rights.
            CommandBinding commandBindingNewCurrency =
                new CommandBinding(CommandNewCurrency, ImageCurrencyCalcImage_MouseLeftButtonUp);
            CommandBindings.Add(commandBindingNewCurrency);
            ImageCurrencyCalcImage.Command = CommandNewCurrency;

            CommandBinding commandBindingNewAssignment = new CommandBinding(CommandNewAssignment,
                ImageNewAssignment_MouseLeftButtonUp, (s, e) => CheckRights(e, "ASSIGNMENT", "CREATE"));
            CommandBindings.Add(commandBindingNewAssignment);
            ImageNewAssignment.Command = CommandNewAssignment;

            // The confirmation-of-delivery reminder button has no CanExecute handler either, so
            // the command itself never disables it.
            CommandBinding commandBindingConfirmationOfDeliveryReminder = new CommandBinding(CommandCreateConfirmationOfDeliveryReminder,
                CommandCreateConfirmationOfDeliveryReminder_Executed);
            CommandBindings.Add(commandBindingConfirmationOfDeliveryReminder);
            ButtonCreateConfirmationOfDeliveryReminder.Command = CommandCreateConfirmationOfDeliveryReminder;

            // Saving the discount back to the customer needs the customer "EDIT" right rather than
            // a create right, since it changes existing customer data.
            CommandBinding commandBindingSaveDiscountToCustomerDataClick = new CommandBinding(CommandSaveDiscountToCustomerData,
                ButtonSaveDiscountToCustomerDataClick_Executed, (s, e) => CheckRights(e, "CUSTOMER", "EDIT"));
            CommandBindings.Add(commandBindingSaveDiscountToCustomerDataClick);
            ButtonSaveDiscountToCustomerData.Command = CommandSaveDiscountToCustomerData;

            // The cash discount calculator is bound without a rights check and is always
            // executable.
            CommandBinding commandBindingCashDiscountCalculator =
                new CommandBinding(CommandCashDiscountCalculator, ImageSkontoCalc_MouseLeftButtonUp);
            CommandBindings.Add(commandBindingCashDiscountCalculator);
            ImageSkontoCalc.Command = CommandCashDiscountCalculator;

            // Both manufacturing article commands use their own CanExecute methods, so they can
            // depend on the current selection instead of on rights alone.
            CommandBinding commandBindingViewManufacturedArticle =
                new CommandBinding(CommandViewManufacturedArticle, ButtonViewManufacturedArticle_Click, CanViewManufacturedArticle);
            CommandBindings.Add(commandBindingViewManufacturedArticle);
            ButtonViewManufacturedArticle.Command = CommandViewManufacturedArticle;

            CommandBinding commandBindingAddManufacturedArticleComponentsAsPositions =
                new CommandBinding(CommandAddManufacturingArticleComponentsAsPositions, ButtonAddManufacturingArticleComponentsAsPositions_Click,
                    CanAddManufacturingArticleComponentsAsPositions);
            CommandBindings.Add(commandBindingAddManufacturedArticleComponentsAsPositions);
            ButtonAddManufacturingArticleComponentsAsPositions.Command = CommandAddManufacturingArticleComponentsAsPositions;

            // All six pre and post text commands share CanChangePostAndPreText, so choose, new and
            // edit for both texts are enabled or disabled together by one check.
            CommandBinding commandBindingChoosePreText =
                new CommandBinding(CommandChoosePreText, ImageChoosePreText_MouseLeftButtonUp, CanChangePostAndPreText);
            CommandBindings.Add(commandBindingChoosePreText);
            ImageChoosePreText.Command = CommandChoosePreText;

            CommandBinding commandBindingNewPreText =
                new CommandBinding(CommandNewPreText, ImageNewPreText_MouseLeftButtonUp, CanChangePostAndPreText);
            CommandBindings.Add(commandBindingNewPreText);
            ImageNewPreText.Command = CommandNewPreText;

            CommandBinding commandBindingEditPreText =
                new CommandBinding(CommandEditPreText, ImageEditPreText_MouseLeftButtonUp, CanChangePostAndPreText);
            CommandBindings.Add(commandBindingEditPreText);
            ImageEditPreText.Command = CommandEditPreText;

            CommandBinding commandBindingChoosePostText =
                new CommandBinding(CommandChoosePostText, ImageChoosePostText_MouseLeftButtonUp, CanChangePostAndPreText);
            CommandBindings.Add(commandBindingChoosePostText);
            ImageChoosePostText.Command = CommandChoosePostText;

            CommandBinding commandBindingNewPostText =
                new CommandBinding(CommandNewPostText, ImageNewPostText_MouseLeftButtonUp, CanChangePostAndPreText);
            CommandBindings.Add(commandBindingNewPostText);
            ImageNewPostText.Command = CommandNewPostText;

            CommandBinding commandBindingEditPostText =
                new CommandBinding(CommandEditPostText, ImageEditPostText_MouseLeftButtonUp, CanChangePostAndPreText);
            CommandBindings.Add(commandBindingEditPostText);
            ImageEditPostText.Command = CommandEditPostText;

            // The production type command uses CanCreateProductionType rather than a CheckRights
            // lambda.
            CommandBinding commandBindingNewProductionType = new CommandBinding(CommandNewProductionType,
                CommandNewProductionType_Executed,
                CanCreateProductionType);
            CommandBindings.Add(commandBindingNewProductionType);
            ImageNewProductionType.Command = CommandNewProductionType;

            // The delivery release checkbox is not a command. Its IsEnabled is computed once,
            // here, from the current user's combined rights bitmask and the process right
            // "DELIVERY_RELEASE", and is not re-evaluated the way CanExecute handlers are.
            CheckBoxDeliveryRelease.IsEnabled = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "DELIVERY_RELEASE");
        }
    }
}
