/*
 * Decides which fields on the process general tab the current user may use. One method first sets
 * IsEnabled on a few controls from user-rights queries. These queries use the loaded configuration
 * and the user's combined rights bit mask, together with IsReadOnly and the archive state of
 * _process. It then passes a long list of labels, inputs, image buttons, grids and nested user
 * controls to the restriction controller, each with an owner type and a key. The identifier state
 * is set before everything else, and the rights-based enable flags are set before any control is
 * handed to the restriction controller.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;

namespace CyraRex.Resources {
    using Controller = IxriNo.DataWarehouse.Controller;
    /// <summary>
    /// Interaktionslogik für ProcessHandlerGeneralTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerGeneralTabUserControl : UserControl {
        #region Model
        /// <summary>
        /// Reads IsReadOnly, _process and _dataCollection (its Configuration and
        /// CurrentUser.CombinedRightsBitMask). Every rights query uses the same configuration and
        /// bit mask, so the result depends on the user loaded at the moment this runs. Calling it
        /// again recomputes the enable flags from the current state. It also passes all the
        /// controls to the restriction controller once more.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            // Runs first so the identifier text box and the process-number image already have
            // their state set. Both controls are handed to the restriction controller further down
            // under the Identifier key.
            SetTextBoxIdentifierAndImageGetProcessNumberState();

            // The right is only queried when IsReadOnly is false, because && short-circuits, so a
            // read-only tab disables the check box whatever the rights say. Example: IsReadOnly
            // false and the right granted gives true, while either one failing gives false. The
            // same check box is passed to the restriction controller later under its own key.
            CheckBoxExcludeFromBalanceCalculation.IsEnabled = !IsReadOnly && Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EXCLUDE_PROCESSES_FROM_BALANCE_CALCULATIONT");

            // Same pattern as the check box above, except this query names its container with the
            // literal "PROCESS" where the neighbouring queries use UserRightContainer.Process.
            ComboBoxPriceGroup.IsEnabled = !IsReadOnly && Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDITPOSITION_PRICEGROUP");

            // Computed once into a local so the combo box and its new-entry image always agree. A
            // read-only tab or a missing right turns both off.
            var enableProjectManager = !IsReadOnly && Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDITPROCESS_PROJECTMANAGER");
            ComboBoxProjectManager.IsEnabled = enableProjectManager;
            ImageNewProjectManager.IsEnabled = enableProjectManager;

            // Unlike the three checks above, IsReadOnly plays no part here. When _process is null
            // the result is true without any rights query. Otherwise an archived process gives
            // false before the right is asked for, and only an unarchived process depends on the
            // right. Example: _process set, IsArchived false and the right missing gives false.
            var enableCounterCostCenter = _process == null || (!_process.IsArchived && Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "POST_EDIT_COST_CENTERS"));

            // The four controls take the result in both cases, so a false result disables them
            // even when XAML or an earlier call had enabled them. Cost center and counter cost
            // center are switched together, so both stay in step with one right even though they
            // are restricted under separate keys further down.
            ComboBoxCostCenter.IsEnabled = enableCounterCostCenter;
            ComboBoxCounterCostCenter.IsEnabled = enableCounterCostCenter;
            ImageNewCostCenter.IsEnabled = enableCounterCostCenter;
            ImageNewCounterCostCenter.IsEnabled = enableCounterCostCenter;

            // From here each call passes a control, an owner type and a key. A field's label and
            // its input are passed with the same key so they are grouped under one restriction
            // entry. The key is a plain string argument that often differs from the control's
            // name, so renaming a control leaves its key unchanged.
            Controller.RestrictionController.EnableRestrictionChecks(LabelClient, OwnerType.Process, "Client");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxClient, OwnerType.Process, "Client");

            Controller.RestrictionController.EnableRestrictionChecks(ProcessVariationLabel, OwnerType.Process, "ProcessVariation");
            Controller.RestrictionController.EnableRestrictionChecks(ProcessVariationComboBox, OwnerType.Process, "ProcessVariation");

            // The two chooser user controls are passed as whole controls, each under its own key,
            // not through their inner parts.
            Controller.RestrictionController.EnableRestrictionChecks(ProcessHandlerProjectChooseUserControl, OwnerType.Process, "Project");
            Controller.RestrictionController.EnableRestrictionChecks(ProcessHandlerProcessProjectChooseUserControl, OwnerType.Process, "ProcessProject");

            // The identifier spans three controls under one key, including the process-number
            // image whose state was set at the start of the method.
            Controller.RestrictionController.EnableRestrictionChecks(LabelIdentifier, OwnerType.Process, "Identifier");
            Controller.RestrictionController.EnableRestrictionChecks(TextBoxIdentifier, OwnerType.Process, "Identifier");
            Controller.RestrictionController.EnableRestrictionChecks(ImageGetProcessNumber, OwnerType.Process, "Identifier");

            Controller.RestrictionController.EnableRestrictionChecks(LabelCostObjectNumber, OwnerType.Process, "CostObjectNumber");
            Controller.RestrictionController.EnableRestrictionChecks(TextBoxCostObjectNumber, OwnerType.Process, "CostObjectNumber");

            // The grid is passed here, and its label and text box much later, all under the same
            // key. A change to that key string has to be made in both places.
            Controller.RestrictionController.EnableRestrictionChecks(GridExternalProjectNumber, OwnerType.Process, "ExternalProjectNumber");

            // The name fields use the key "EventName", not one built from the control names.
            Controller.RestrictionController.EnableRestrictionChecks(LabelName, OwnerType.Process, "EventName");
            Controller.RestrictionController.EnableRestrictionChecks(TextBoxName, OwnerType.Process, "EventName");

            // For priority, probability and cycle, the surrounding grid is passed as well as the
            // controls inside it, all under one key.
            Controller.RestrictionController.EnableRestrictionChecks(GridPriority, OwnerType.Process, "Priority");
            Controller.RestrictionController.EnableRestrictionChecks(LabelPriority, OwnerType.Process, "Priority");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxPriority, OwnerType.Process, "Priority");

            // Probability covers four controls, including the percent label next to the numeric
            // input.
            Controller.RestrictionController.EnableRestrictionChecks(GridProbability, OwnerType.Process, "Probability");
            Controller.RestrictionController.EnableRestrictionChecks(LabelProbability, OwnerType.Process, "Probability");
            Controller.RestrictionController.EnableRestrictionChecks(NumericUpDownProbability, OwnerType.Process, "Probability");
            Controller.RestrictionController.EnableRestrictionChecks(LabelProbabilityPercent, OwnerType.Process, "Probability");

            Controller.RestrictionController.EnableRestrictionChecks(GridCycyle, OwnerType.Process, "Cycle");
            Controller.RestrictionController.EnableRestrictionChecks(LabelCycle, OwnerType.Process, "Cycle");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxCycle, OwnerType.Process, "Cycle");

            Controller.RestrictionController.EnableRestrictionChecks(LabelIsAdditionalProcess, OwnerType.Process, "IsAdditionalProcess");
            Controller.RestrictionController.EnableRestrictionChecks(CheckBoxIsAdditionalProcess, OwnerType.Process, "IsAdditionalProcess");

            // The customer chooser is passed as a single control under "CustomerChooseControl".
            Controller.RestrictionController.EnableRestrictionChecks(ProcessHandlerCustomerChooseUserControl, OwnerType.Process, "CustomerChooseControl");

            Controller.RestrictionController.EnableRestrictionChecks(LabelDate, OwnerType.Process, "Date");
            Controller.RestrictionController.EnableRestrictionChecks(DatePickerDate, OwnerType.Process, "Date");

            Controller.RestrictionController.EnableRestrictionChecks(LabelDeliveryDate, OwnerType.Process, "DeliveryDate");
            Controller.RestrictionController.EnableRestrictionChecks(DatePickerDeliveryDate, OwnerType.Process, "DeliveryDate");

            Controller.RestrictionController.EnableRestrictionChecks(LabelPickupDate, OwnerType.Process, "PickupDate");
            Controller.RestrictionController.EnableRestrictionChecks(DatePickerPickupDate, OwnerType.Process, "PickupDate");

            Controller.RestrictionController.EnableRestrictionChecks(LabelExpectedInvoiceDate, OwnerType.Process, "ExpectedInvoiceDate");
            Controller.RestrictionController.EnableRestrictionChecks(DatePickerExpectedInvoiceDate, OwnerType.Process, "ExpectedInvoiceDate");

            // Delivery date confirmation and delivery release are check boxes with no label passed
            // here. Each has a separate key from the DeliveryDate key above.
            Controller.RestrictionController.EnableRestrictionChecks(CheckBoxDeliveryDateConfirmed, OwnerType.Process, "DeliveryDateConfirmed");

            Controller.RestrictionController.EnableRestrictionChecks(CheckBoxDeliveryRelease, OwnerType.Process, "DeliveryRelease");

            // This check box had IsEnabled set from the user right at the top, so the rights
            // decision is already in place when it is handed over here. The same order holds for
            // the price group, project manager and cost-center controls.
            Controller.RestrictionController.EnableRestrictionChecks(CheckBoxExcludeFromBalanceCalculation, OwnerType.Process, "ExcludeFromBalanceCalculation");

            // Production type uses the key "EventProductionType" for its label, combo box and
            // new-entry image.
            Controller.RestrictionController.EnableRestrictionChecks(LabelProductionType, OwnerType.Process, "EventProductionType");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxProductionType, OwnerType.Process, "EventProductionType");
            Controller.RestrictionController.EnableRestrictionChecks(ImageNewProductionType, OwnerType.Process, "EventProductionType");

            // The fee-scale controls are passed under "ProjectFee", not a key matching their
            // names.
            Controller.RestrictionController.EnableRestrictionChecks(LabelProjectFeeScale, OwnerType.Process, "ProjectFee");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxProjectFeeScale, OwnerType.Process, "ProjectFee");

            Controller.RestrictionController.EnableRestrictionChecks(LabelSecurityDepositRate, OwnerType.Process, "SecurityDepositRate");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxSecurityDepositRate, OwnerType.Process, "SecurityDepositRate");

            // Insurance covers the label, combo box, freeze check box and info image.
            // GridInsurance joins the same key further down.
            Controller.RestrictionController.EnableRestrictionChecks(LabelInsurance, OwnerType.Process, "Insurance");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxInsurance, OwnerType.Process, "Insurance");
            Controller.RestrictionController.EnableRestrictionChecks(CheckBoxFreezeInsurance, OwnerType.Process, "Insurance");
            Controller.RestrictionController.EnableRestrictionChecks(ImageInfoInsurance, OwnerType.Process, "Insurance");

            // The project-fee freeze check box gets its own key, unlike the insurance freeze check
            // box, which shares the Insurance key.
            Controller.RestrictionController.EnableRestrictionChecks(CheckBoxFreezeProjectFee, OwnerType.Process, "FreezeProjectFee");

            Controller.RestrictionController.EnableRestrictionChecks(LabelAgent, OwnerType.Process, "Agent");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxAgent, OwnerType.Process, "Agent");
            Controller.RestrictionController.EnableRestrictionChecks(ImageNewAgent, OwnerType.Process, "Agent");

            // The combo box and image were enabled above from the project-manager right. This call
            // adds them to the restriction controller under ProjectManager.
            Controller.RestrictionController.EnableRestrictionChecks(LabelProjectManager, OwnerType.Process, "ProjectManager");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxProjectManager, OwnerType.Process, "ProjectManager");
            Controller.RestrictionController.EnableRestrictionChecks(ImageNewProjectManager, OwnerType.Process, "ProjectManager");

            // The driver field is passed under the short key "Driver".
            Controller.RestrictionController.EnableRestrictionChecks(LabelProcessDriver, OwnerType.Process, "Driver");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxProcessDriver, OwnerType.Process, "Driver");

            Controller.RestrictionController.EnableRestrictionChecks(LabelPriceGroup, OwnerType.Process, "PriceGroup");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxPriceGroup, OwnerType.Process, "PriceGroup");

            Controller.RestrictionController.EnableRestrictionChecks(LabelTax, OwnerType.Process, "Tax");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxTax, OwnerType.Process, "Tax");
            Controller.RestrictionController.EnableRestrictionChecks(ImageNewTax, OwnerType.Process, "Tax");

            Controller.RestrictionController.EnableRestrictionChecks(LabelShipping, OwnerType.Process, "Shipping");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxShipping, OwnerType.Process, "Shipping");
            Controller.RestrictionController.EnableRestrictionChecks(ImageNewShipping, OwnerType.Process, "Shipping");

            // ImageSkontoCalc shares the Payment key with the payment label, combo box and
            // new-entry image.
            Controller.RestrictionController.EnableRestrictionChecks(LabelPayment, OwnerType.Process, "Payment");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxPayment, OwnerType.Process, "Payment");
            Controller.RestrictionController.EnableRestrictionChecks(ImageNewPayment, OwnerType.Process, "Payment");
            Controller.RestrictionController.EnableRestrictionChecks(ImageSkontoCalc, OwnerType.Process, "Payment");

            // Valuta groups a combo box and a date picker under one key.
            Controller.RestrictionController.EnableRestrictionChecks(LabelValuta, OwnerType.Process, "Valuta");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxValuta, OwnerType.Process, "Valuta");
            Controller.RestrictionController.EnableRestrictionChecks(DatePickerValuta, OwnerType.Process, "Valuta");

            Controller.RestrictionController.EnableRestrictionChecks(LabelShippingReturn, OwnerType.Process, "ShippingReturn");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxShippingReturn, OwnerType.Process, "ShippingReturn");
            Controller.RestrictionController.EnableRestrictionChecks(ImageNewShippingReturn, OwnerType.Process, "ShippingReturn");

            Controller.RestrictionController.EnableRestrictionChecks(LabelTerms, OwnerType.Process, "Terms");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxTerms, OwnerType.Process, "Terms");
            Controller.RestrictionController.EnableRestrictionChecks(ImageNewTerms, OwnerType.Process, "Terms");

            // The new-entry image buttons take the same key as their combo boxes, as with the
            // other lookup fields.
            Controller.RestrictionController.EnableRestrictionChecks(LabelCostCenter, OwnerType.Process, "CostCenter");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxCostCenter, OwnerType.Process, "CostCenter");
            Controller.RestrictionController.EnableRestrictionChecks(ImageNewCostCenter, OwnerType.Process, "CostCenter");

            Controller.RestrictionController.EnableRestrictionChecks(LabelCounterCostCenter, OwnerType.Process, "CounterCostCenter");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxCounterCostCenter, OwnerType.Process, "CounterCostCenter");
            Controller.RestrictionController.EnableRestrictionChecks(ImageNewCounterCostCenter, OwnerType.Process, "CounterCostCenter");

            Controller.RestrictionController.EnableRestrictionChecks(LabelCashBook, OwnerType.Process, "CashBook");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxCashBook, OwnerType.Process, "CashBook");
            Controller.RestrictionController.EnableRestrictionChecks(ImageNewCashBook, OwnerType.Process, "CashBook");

            // The net/gross selection is keyed "IsGrossPrice".
            Controller.RestrictionController.EnableRestrictionChecks(LabelNetGross, OwnerType.Process, "IsGrossPrice");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxNetGross, OwnerType.Process, "IsGrossPrice");

            Controller.RestrictionController.EnableRestrictionChecks(LabelCurrency, OwnerType.Process, "Currency");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxCurrency, OwnerType.Process, "Currency");
            // The currency calculation image shares the Currency key with the currency selection.
            Controller.RestrictionController.EnableRestrictionChecks(ImageCurrencyCalcImage, OwnerType.Process, "Currency");

            // GridInsurance repeats the Insurance key already used for the insurance controls
            // above.
            Controller.RestrictionController.EnableRestrictionChecks(GridOfferValidity, OwnerType.Process, "OfferValidity");
            Controller.RestrictionController.EnableRestrictionChecks(GridInsurance, OwnerType.Process, "Insurance");

            // The reminder date and the automatic-reminder check box take different keys, so each
            // has its own restriction entry.
            Controller.RestrictionController.EnableRestrictionChecks(LabelOfferReminderDate, OwnerType.Process, "OfferReminderDate");
            Controller.RestrictionController.EnableRestrictionChecks(DatePickerOfferReminderDate, OwnerType.Process, "OfferReminderDate");
            Controller.RestrictionController.EnableRestrictionChecks(CheckBoxAutomateOfferReminder, OwnerType.Process, "AutomateOfferReminder");

            Controller.RestrictionController.EnableRestrictionChecks(LabelAssignment, OwnerType.Process, "Assignment");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxAssignment, OwnerType.Process, "Assignment");
            Controller.RestrictionController.EnableRestrictionChecks(ImageNewAssignment, OwnerType.Process, "Assignment");

            Controller.RestrictionController.EnableRestrictionChecks(LabelTargetLanguage, OwnerType.Process, "TargetLanguage");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxTargetLanguage, OwnerType.Process, "TargetLanguage");

            // Pre-text and post-text each group a label, a text box and three image buttons
            // (choose, edit, new) under one key.
            Controller.RestrictionController.EnableRestrictionChecks(LabelPreText, OwnerType.Process, "PreText");
            Controller.RestrictionController.EnableRestrictionChecks(TextBoxPreText, OwnerType.Process, "PreText");
            Controller.RestrictionController.EnableRestrictionChecks(ImageChoosePreText, OwnerType.Process, "PreText");
            Controller.RestrictionController.EnableRestrictionChecks(ImageEditPreText, OwnerType.Process, "PreText");
            Controller.RestrictionController.EnableRestrictionChecks(ImageNewPreText, OwnerType.Process, "PreText");

            Controller.RestrictionController.EnableRestrictionChecks(LabelPostText, OwnerType.Process, "PostText");
            Controller.RestrictionController.EnableRestrictionChecks(TextBoxPostText, OwnerType.Process, "PostText");
            Controller.RestrictionController.EnableRestrictionChecks(ImageChoosePostText, OwnerType.Process, "PostText");
            Controller.RestrictionController.EnableRestrictionChecks(ImageEditPostText, OwnerType.Process, "PostText");
            Controller.RestrictionController.EnableRestrictionChecks(ImageNewPostText, OwnerType.Process, "PostText");

            // The status label, combo box and info image use the key "ProcessStatus".
            Controller.RestrictionController.EnableRestrictionChecks(LabelStatus, OwnerType.Process, "ProcessStatus");
            Controller.RestrictionController.EnableRestrictionChecks(ComboBoxStatus, OwnerType.Process, "ProcessStatus");
            Controller.RestrictionController.EnableRestrictionChecks(ImageInfoProcessStatus, OwnerType.Process, "ProcessStatus");
            
            // The three comment fields each have their own key rather than one shared key.
            Controller.RestrictionController.EnableRestrictionChecks(LabelCommentary, OwnerType.Process, "Comment");
            Controller.RestrictionController.EnableRestrictionChecks(TextBoxCommentary, OwnerType.Process, "Comment");

            Controller.RestrictionController.EnableRestrictionChecks(LabelCommentary2, OwnerType.Process, "Comment2");
            Controller.RestrictionController.EnableRestrictionChecks(TextBoxCommentary2, OwnerType.Process, "Comment2");

            Controller.RestrictionController.EnableRestrictionChecks(LabelCommentary3, OwnerType.Process, "Comment3");
            Controller.RestrictionController.EnableRestrictionChecks(TextBoxCommentary3, OwnerType.Process, "Comment3");

            Controller.RestrictionController.EnableRestrictionChecks(LabelExternalIdentifier, OwnerType.Process, "ExternalIdentifier");
            Controller.RestrictionController.EnableRestrictionChecks(TextBoxExternalIdentifier, OwnerType.Process, "ExternalIdentifier");

            // These discount controls are reached through CustomerPaymentDiscountUserControl. They
            // are the only calls here paired with OwnerType.Customer, so their keys are given with
            // the customer owner type, not the process one.
            Controller.RestrictionController.EnableRestrictionChecks(CustomerPaymentDiscountUserControl.LabelDiscountMaterialRental, OwnerType.Customer, "DiscountRentalMaterial");
            Controller.RestrictionController.EnableRestrictionChecks(CustomerPaymentDiscountUserControl.NumericUpDownDiscountMaterialRental, OwnerType.Customer, "DiscountRentalMaterial");

            Controller.RestrictionController.EnableRestrictionChecks(CustomerPaymentDiscountUserControl.LabelDiscountMaterialSelling, OwnerType.Customer, "DiscountSaleMaterial");
            Controller.RestrictionController.EnableRestrictionChecks(CustomerPaymentDiscountUserControl.NumericUpDownDiscountMaterialSelling, OwnerType.Customer, "DiscountSaleMaterial");

            // The consumables and staff inputs are named ...Rental but use the keys
            // "DiscountConsumables" and "DiscountStaff".
            Controller.RestrictionController.EnableRestrictionChecks(CustomerPaymentDiscountUserControl.LabelDiscountConsumablesRental, OwnerType.Customer, "DiscountConsumables");
            Controller.RestrictionController.EnableRestrictionChecks(CustomerPaymentDiscountUserControl.NumericUpDownDiscountConsumablesRental, OwnerType.Customer, "DiscountConsumables");

            Controller.RestrictionController.EnableRestrictionChecks(CustomerPaymentDiscountUserControl.LabelDiscountStaffRental, OwnerType.Customer, "DiscountStaff");
            Controller.RestrictionController.EnableRestrictionChecks(CustomerPaymentDiscountUserControl.NumericUpDownDiscountStaffRental, OwnerType.Customer, "DiscountStaff");

            Controller.RestrictionController.EnableRestrictionChecks(CustomerPaymentDiscountUserControl.LabelDiscountTransportRental, OwnerType.Customer, "DiscountTransport");
            Controller.RestrictionController.EnableRestrictionChecks(CustomerPaymentDiscountUserControl.NumericUpDownDiscountTransportRental, OwnerType.Customer, "DiscountTransport");

            Controller.RestrictionController.EnableRestrictionChecks(CustomerPaymentDiscountUserControl.LabelDiscountService, OwnerType.Customer, "DiscountService");
            Controller.RestrictionController.EnableRestrictionChecks(CustomerPaymentDiscountUserControl.NumericUpDownDiscountService, OwnerType.Customer, "DiscountService");

            // The label and the date picker for the validity end share "ValidUntil", even though
            // the picker's name ends in Date.
            Controller.RestrictionController.EnableRestrictionChecks(LabelValidUntil, OwnerType.Process, "ValidUntil");
            Controller.RestrictionController.EnableRestrictionChecks(DatePickerValidUntilDate, OwnerType.Process, "ValidUntil");

            // This is the second use of ExternalProjectNumber, after the grid passed near the top.
            Controller.RestrictionController.EnableRestrictionChecks(LabelExternalProjectNumber, OwnerType.Process, "ExternalProjectNumber");
            Controller.RestrictionController.EnableRestrictionChecks(TextBoxExternalProjectNumber, OwnerType.Process, "ExternalProjectNumber");

            // The source and target warehouses are passed as whole grids, each under its own key.
            Controller.RestrictionController.EnableRestrictionChecks(GridSourceWarehouse, OwnerType.Process, "SourceWarehouse");
            Controller.RestrictionController.EnableRestrictionChecks(GridTargetWarehouse, OwnerType.Process, "TargetWarehouse");
            // The file information, working-days and manufacturing summary elements are passed as
            // single controls, so one key covers everything inside each.
            Controller.RestrictionController.EnableRestrictionChecks(FileInformationUserControl, OwnerType.Process, "FileInformationUserControl");
            Controller.RestrictionController.EnableRestrictionChecks(ProcessWorkingDaysUserControl, OwnerType.Process, "WorkingDaysUserControl");
            Controller.RestrictionController.EnableRestrictionChecks(GridManufacturingArticleSummary, OwnerType.Process, "ManufacturingArticleSummary");

            // The order-confirmation document control and its label share one key.
            Controller.RestrictionController.EnableRestrictionChecks(LabelDocumentOrderConfirmation, OwnerType.Process, "DocumentOrderConfirmation");
            Controller.RestrictionController.EnableRestrictionChecks(OrderConfirmationDocumentUserControl, OwnerType.Process, "DocumentOrderConfirmation");
        }
        #endregion
    }
}
