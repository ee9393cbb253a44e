/*
 * Applies per-field restrictions to the payment section of the person editor. It first maps the
 * person type to an owner type, then passes each label, input and image, with a field key, to
 * RestrictionController.EnableRestrictionChecks. After each group of controls it reads back their
 * Visibility and collapses the surrounding border, grid or tab control when every tested member is
 * collapsed. In each pricing block the container grid is checked first, and its children only
 * while the grid is not collapsed. Transport insurance and default rental scale go through the
 * controller only for customers and are collapsed directly for every other owner type.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler
{
    public partial class PersonHandlerPaymentUserControl : UserControl
    {
        /// <summary>
        /// Runs the restriction calls in a fixed order. The order matters because each collapse
        /// test further down reads Visibility values left by the calls above it. Moving a group's
        /// collapse check above that group's calls would make it test the state from before those
        /// calls.
        /// </summary>
        private void EnableRestrictionChecks(PersonType personType)
        {
            // Starts as null, so a null personType, or a Value outside the four handled strings,
            // reaches every call below with a null owner type. The null check on personType is
            // repeated in each branch rather than done once at the top.
            OwnerType ownerType = null;
            // Matching compares personType.Value with exact literals. For example, "CUSTOMER"
            // gives OwnerType.Customer, while any other spelling falls through every branch and
            // leaves ownerType null.
            if (personType != null && personType.Value == "CUSTOMER")
            {
                ownerType = OwnerType.Customer;
            }
            else if (personType != null && personType.Value == "AGENT")
            {
                // The "AGENT" person type maps to OwnerType.User, not to an owner type of its own.
                // Agents are therefore passed to every call below under the User owner type.
                ownerType = OwnerType.User;
            }
            else if (personType != null && personType.Value == "CREW")
            {
                // "CREW" and "SUPPLIER" each map to the owner type of the same name. Only these
                // four strings produce a non-null owner type.
                ownerType = OwnerType.Crew;
            }
            else if (personType != null && personType.Value == "SUPPLIER")
            {
                ownerType = OwnerType.Supplier;
            }

            // Balance, Currency and Credit Limit
            RestrictionController.EnableRestrictionChecks(LabelBlockCustomer, ownerType, "Block");
            // Every control is passed with a field key, and a label and its input always share the
            // same key, so both go to the controller under one restriction name. A new field added
            // to this section needs its own call here, with its key, for each of its controls.
            RestrictionController.EnableRestrictionChecks(CheckBoxBlockCustomer, ownerType, "Block");
            RestrictionController.EnableRestrictionChecks(LabelCurrency, ownerType, "Currency");
            RestrictionController.EnableRestrictionChecks(ComboBoxCurrency, ownerType, "Currency");
            // Credit limit has three controls under the "CreditLimit" key: the caption, the text
            // box and the unit label. Each is passed in its own call, so dropping one call leaves
            // that control out of the restriction check.
            RestrictionController.EnableRestrictionChecks(LabelCreditLimit, ownerType, "CreditLimit");
            RestrictionController.EnableRestrictionChecks(TextBoxCreditLimit, ownerType, "CreditLimit");
            RestrictionController.EnableRestrictionChecks(LabelUnitCreditLimit, ownerType, "CreditLimit");
            // The credit limit proposal uses a key of its own, so it can be restricted apart from
            // the credit limit itself, even though its three controls mirror those above.
            RestrictionController.EnableRestrictionChecks(LabelCreditLimitProposal, ownerType, "CreditLimitProposal");
            RestrictionController.EnableRestrictionChecks(TextBoxCreditLimitProposal, ownerType, "CreditLimitProposal");
            RestrictionController.EnableRestrictionChecks(LabelUnitCreditLimitProposal, ownerType, "CreditLimitProposal");
            // The accounting label, combo box and ImageNewAccount all share the "Accounting" key.
            // The image follows the same pattern as the ImageNew controls in the pricing blocks
            // further down.
            RestrictionController.EnableRestrictionChecks(LabelAccounting, ownerType, "Accounting");
            RestrictionController.EnableRestrictionChecks(ComboBoxAccounting, ownerType, "Accounting");
            RestrictionController.EnableRestrictionChecks(ImageNewAccount, ownerType, "Accounting");
            // The balance label, text box and unit label are passed here, but GridBalance and
            // GridLastBalanceUpdate are not passed to the controller anywhere in this method. The
            // collapse check below reads those two grids as they already stand.
            RestrictionController.EnableRestrictionChecks(LabelBalance, ownerType, "Balance");
            RestrictionController.EnableRestrictionChecks(TextBoxBalance, ownerType, "Balance");
            RestrictionController.EnableRestrictionChecks(LabelUnitBalance, ownerType, "Balance");
            // Last balance update pairs a label with a date picker under one key, the same pattern
            // as the text-box fields above.
            RestrictionController.EnableRestrictionChecks(LabelLastBalanceUpdate, ownerType, "LastBalanceUpdate");
            RestrictionController.EnableRestrictionChecks(DatePickerLastBalanceUpdate, ownerType, "LastBalanceUpdate");

            // Collapses the border only when all seven tested elements are collapsed: the two
            // grids plus the caption of block, currency, credit limit, credit limit proposal and
            // accounting. Visibility.Hidden does not count as collapsed. Only captions are tested,
            // so an input left visible while its caption is collapsed does not keep the border
            // shown. For example, if all five captions are collapsed but GridBalance is Visible,
            // the border stays.
            if (GridBalance.Visibility == Visibility.Collapsed && GridLastBalanceUpdate.Visibility == Visibility.Collapsed &&
                LabelBlockCustomer.Visibility == Visibility.Collapsed && LabelCurrency.Visibility == Visibility.Collapsed &&
                LabelCreditLimit.Visibility == Visibility.Collapsed && LabelCreditLimitProposal.Visibility == Visibility.Collapsed &&
                LabelAccounting.Visibility == Visibility.Collapsed)
            {
                // Collapsed takes the border out of layout, not just out of view, so the space it
                // held goes to the sections that follow.
                BorderBalanceAndCurrency.Visibility = Visibility.Collapsed;
            }

            // Discount
            RestrictionController.EnableRestrictionChecks(LabelDiscountMaterialRental, ownerType, "DiscountRentalMaterial");
            // Each discount field has three controls under one key: the caption, a second label
            // whose name ends in P, and the numeric up-down. Rental material and sale material use
            // separate keys, so they can be restricted independently.
            RestrictionController.EnableRestrictionChecks(LabelDiscountMaterialRentalP, ownerType, "DiscountRentalMaterial");
            RestrictionController.EnableRestrictionChecks(NumericUpDownDiscountMaterialRental, ownerType, "DiscountRentalMaterial");
            RestrictionController.EnableRestrictionChecks(LabelDiscountMaterialSelling, ownerType, "DiscountSaleMaterial");
            RestrictionController.EnableRestrictionChecks(LabelDiscountMaterialSellingP, ownerType, "DiscountSaleMaterial");
            RestrictionController.EnableRestrictionChecks(NumericUpDownDiscountMaterialSelling, ownerType, "DiscountSaleMaterial");
            RestrictionController.EnableRestrictionChecks(LabelDiscountConsumablesRental, ownerType, "DiscountConsumables");
            RestrictionController.EnableRestrictionChecks(LabelDiscountConsumablesRentalP, ownerType, "DiscountConsumables");
            RestrictionController.EnableRestrictionChecks(NumericUpDownDiscountConsumablesRental, ownerType, "DiscountConsumables");
            // Staff, transport and service discounts follow the same caption, P label and up-down
            // pattern, each under its own key.
            RestrictionController.EnableRestrictionChecks(LabelDiscountStaffRental, ownerType, "DiscountStaff");
            RestrictionController.EnableRestrictionChecks(LabelDiscountStaffRentalP, ownerType, "DiscountStaff");
            RestrictionController.EnableRestrictionChecks(NumericUpDownDiscountStaffRental, ownerType, "DiscountStaff");
            RestrictionController.EnableRestrictionChecks(LabelDiscountTransportRental, ownerType, "DiscountTransport");
            RestrictionController.EnableRestrictionChecks(LabelDiscountTransportRentalP, ownerType, "DiscountTransport");
            RestrictionController.EnableRestrictionChecks(NumericUpDownDiscountTransportRental, ownerType, "DiscountTransport");
            RestrictionController.EnableRestrictionChecks(LabelDiscountService, ownerType, "DiscountService");
            RestrictionController.EnableRestrictionChecks(LabelDiscountServiceP, ownerType, "DiscountService");
            RestrictionController.EnableRestrictionChecks(NumericUpDownDiscountService, ownerType, "DiscountService");
            // Target margin also passes BorderTargetMargin under the same key, so its frame goes
            // through the controller too. Target margin does not take part in the BorderDiscord
            // test further down.
            RestrictionController.EnableRestrictionChecks(LabelTargetMargin, ownerType, "TargetMargin");
            RestrictionController.EnableRestrictionChecks(LabelTargetMarginP, ownerType, "TargetMargin");
            RestrictionController.EnableRestrictionChecks(NumericUpDownTargetMargin, ownerType, "TargetMargin");
            RestrictionController.EnableRestrictionChecks(BorderTargetMargin, ownerType, "TargetMargin");

            // Discount Commission
            RestrictionController.EnableRestrictionChecks(LabelDelcredere, ownerType, "Delcredere");
            // Delcredere and central regulation discount follow the same three-control pattern.
            // Their captions are the only inputs to the BorderDiscord2 check below.
            RestrictionController.EnableRestrictionChecks(LabelDelcredereP, ownerType, "Delcredere");
            RestrictionController.EnableRestrictionChecks(NumericUpDownDelcredere, ownerType, "Delcredere");
            RestrictionController.EnableRestrictionChecks(LabelCentralRegulationDiscount, ownerType, "CentralRegulationDiscount");
            RestrictionController.EnableRestrictionChecks(LabelCentralRegulationDiscountP, ownerType, "CentralRegulationDiscount");
            RestrictionController.EnableRestrictionChecks(NumericUpDownCentralRegulationDiscount, ownerType, "CentralRegulationDiscount");
            // The alternative invoice recipient and both kickback partner sections are passed as
            // whole grids, one key each, rather than control by control.
            RestrictionController.EnableRestrictionChecks(GridAlternativeInvoiceRecipient, ownerType, "InvoiceRecipient");
            RestrictionController.EnableRestrictionChecks(GridKickbackPartner, ownerType, "KickbackPartner");
            RestrictionController.EnableRestrictionChecks(GridKickback2Partner, ownerType, "Kickback2Partner");

            // Tests only the six discount captions. BorderDiscord collapses once all six are
            // collapsed, whatever state the target margin controls are in. If a single caption,
            // for example the service discount, stays Visible, the border stays.
            if (LabelDiscountMaterialRental.Visibility == Visibility.Collapsed && LabelDiscountMaterialSelling.Visibility == Visibility.Collapsed &&
                LabelDiscountConsumablesRental.Visibility == Visibility.Collapsed && LabelDiscountStaffRental.Visibility == Visibility.Collapsed &&
                LabelDiscountTransportRental.Visibility == Visibility.Collapsed && LabelDiscountService.Visibility == Visibility.Collapsed)
            {
                BorderDiscord.Visibility = Visibility.Collapsed;
            }

            // BorderDiscord2 collapses when both commission captions are collapsed. The invoice
            // recipient and kickback grids are not tested, so their state has no effect on this
            // border.
            if (LabelCentralRegulationDiscount.Visibility == Visibility.Collapsed && LabelDelcredere.Visibility == Visibility.Collapsed)
            {
                BorderDiscord2.Visibility = Visibility.Collapsed;
            }

            // BankingData (TabItem)
            RestrictionController.EnableRestrictionChecks(TabItemBank1, ownerType, "TabItemBank1");
            // Each bank tab item is passed under its own key ahead of its fields. The field calls
            // run whether or not the tab ends up collapsed, because nothing here skips them.
            RestrictionController.EnableRestrictionChecks(LabelBankBLZ, ownerType, "BankCode");
            RestrictionController.EnableRestrictionChecks(TextBoxBankBLZ, ownerType, "BankCode");
            RestrictionController.EnableRestrictionChecks(LabelBankName, ownerType, "BankName");
            RestrictionController.EnableRestrictionChecks(TextBoxBankName, ownerType, "BankName");
            RestrictionController.EnableRestrictionChecks(LabelBankAccountNumber, ownerType, "BankAccountNumber");
            // Account number, IBAN and BIC each get separate keys, so any one of them can be
            // restricted without the others.
            RestrictionController.EnableRestrictionChecks(TextBoxBankAccountNumber, ownerType, "BankAccountNumber");
            RestrictionController.EnableRestrictionChecks(LabelBankIBAN, ownerType, "BankIBAN");
            RestrictionController.EnableRestrictionChecks(TextBoxBankIBAN, ownerType, "BankIBAN");
            RestrictionController.EnableRestrictionChecks(LabelBankBIC, ownerType, "BankBIC");
            RestrictionController.EnableRestrictionChecks(TextBoxBankBIC, ownerType, "BankBIC");
            // The account holder field is keyed "BankAccountHolder", and its controls are named
            // LabelBankOwner and TextBoxBankOwner. Keys here do not always match the control
            // names, so copying a name into a key can pick the wrong restriction.
            RestrictionController.EnableRestrictionChecks(LabelBankOwner, ownerType, "BankAccountHolder");
            RestrictionController.EnableRestrictionChecks(TextBoxBankOwner, ownerType, "BankAccountHolder");
            RestrictionController.EnableRestrictionChecks(LabelBankStreet, ownerType, "BankStreet");
            RestrictionController.EnableRestrictionChecks(TextBoxBankStreet, ownerType, "BankStreet");
            RestrictionController.EnableRestrictionChecks(LabelBankZipcode, ownerType, "BankZipcode");
            RestrictionController.EnableRestrictionChecks(TextBoxBankZipcode, ownerType, "BankZipcode");
            RestrictionController.EnableRestrictionChecks(LabelBankCity, ownerType, "BankCity");
            RestrictionController.EnableRestrictionChecks(TextBoxBankCity, ownerType, "BankCity");
            RestrictionController.EnableRestrictionChecks(LabelPayPal, ownerType, "BankPayPal");
            RestrictionController.EnableRestrictionChecks(TextBoxPayPal, ownerType, "BankPayPal");
            // SEPA mandate number and date are separate keys. The date uses a date picker rather
            // than a text box.
            RestrictionController.EnableRestrictionChecks(LabelBankSEPAMandateNumber, ownerType, "BankSEPAMandateNumber");
            RestrictionController.EnableRestrictionChecks(TextBoxBankSEPAMandateNumber, ownerType, "BankSEPAMandateNumber");
            RestrictionController.EnableRestrictionChecks(LabelBankSEPAMandateDate, ownerType, "BankSEPAMandateDate");
            RestrictionController.EnableRestrictionChecks(DatePickerBankSEPAMandateDate, ownerType, "BankSEPAMandateDate");
            // The two validity flags pair a label with a check box, each under its own key.
            RestrictionController.EnableRestrictionChecks(LabelIbanValid, ownerType, "IbanValid");
            RestrictionController.EnableRestrictionChecks(CheckBoxIbanValid, ownerType, "IbanValid");
            RestrictionController.EnableRestrictionChecks(LabelBankDataValid, ownerType, "BankDataValid");
            RestrictionController.EnableRestrictionChecks(CheckBoxBankDataValid, ownerType, "BankDataValid");
            // The second account repeats the first tab's fields with keys ending in 2, and
            // "IbanValid" becomes "Iban2Valid". This lets the two accounts be restricted
            // separately.
            RestrictionController.EnableRestrictionChecks(TabItemBank2, ownerType, "TabItemBank2");
            RestrictionController.EnableRestrictionChecks(LabelBankBLZ2, ownerType, "BankCode2");
            RestrictionController.EnableRestrictionChecks(TextBoxBankBLZ2, ownerType, "BankCode2");
            RestrictionController.EnableRestrictionChecks(LabelBankName2, ownerType, "BankName2");
            RestrictionController.EnableRestrictionChecks(TextBoxBankName2, ownerType, "BankName2");
            RestrictionController.EnableRestrictionChecks(LabelBankAccountNumber2, ownerType, "BankAccountNumber2");
            RestrictionController.EnableRestrictionChecks(TextBoxBankAccountNumber2, ownerType, "BankAccountNumber2");
            RestrictionController.EnableRestrictionChecks(LabelBankIBAN2, ownerType, "BankIBAN2");
            RestrictionController.EnableRestrictionChecks(TextBoxBankIBAN2, ownerType, "BankIBAN2");
            RestrictionController.EnableRestrictionChecks(LabelBankBIC2, ownerType, "BankBIC2");
            RestrictionController.EnableRestrictionChecks(TextBoxBankBIC2, ownerType, "BankBIC2");
            RestrictionController.EnableRestrictionChecks(LabelBankOwner2, ownerType, "BankAccountHolder2");
            RestrictionController.EnableRestrictionChecks(TextBoxBankOwner2, ownerType, "BankAccountHolder2");
            RestrictionController.EnableRestrictionChecks(LabelBankStreet2, ownerType, "BankStreet2");
            RestrictionController.EnableRestrictionChecks(TextBoxBankStreet2, ownerType, "BankStreet2");
            RestrictionController.EnableRestrictionChecks(LabelBankZipcode2, ownerType, "BankZipcode2");
            RestrictionController.EnableRestrictionChecks(TextBoxBankZipcode2, ownerType, "BankZipcode2");
            RestrictionController.EnableRestrictionChecks(LabelBankCity2, ownerType, "BankCity2");
            RestrictionController.EnableRestrictionChecks(TextBoxBankCity2, ownerType, "BankCity2");
            RestrictionController.EnableRestrictionChecks(LabelPayPal2, ownerType, "BankPayPal2");
            RestrictionController.EnableRestrictionChecks(TextBoxPayPal2, ownerType, "BankPayPal2");
            RestrictionController.EnableRestrictionChecks(LabelBankSEPAMandateNumber2, ownerType, "BankSEPAMandateNumber2");
            RestrictionController.EnableRestrictionChecks(TextBoxBankSEPAMandateNumber2, ownerType, "BankSEPAMandateNumber2");
            RestrictionController.EnableRestrictionChecks(LabelBankSEPAMandateDate2, ownerType, "BankSEPAMandateDate2");
            RestrictionController.EnableRestrictionChecks(DatePickerBankSEPAMandateDate2, ownerType, "BankSEPAMandateDate2");
            RestrictionController.EnableRestrictionChecks(LabelIban2Valid, ownerType, "Iban2Valid");
            RestrictionController.EnableRestrictionChecks(CheckBoxIban2Valid, ownerType, "Iban2Valid");
            RestrictionController.EnableRestrictionChecks(LabelBankData2Valid, ownerType, "BankData2Valid");
            RestrictionController.EnableRestrictionChecks(CheckBoxBankData2Valid, ownerType, "BankData2Valid");

            // The tab control collapses only when both tab items are collapsed. If just
            // TabItemBank1 is collapsed, the control stays with only the second tab left in it.
            if (TabItemBank1.Visibility == Visibility.Collapsed && TabItemBank2.Visibility == Visibility.Collapsed)
            {
                TabControlBank.Visibility = Visibility.Collapsed;
            }

            // Rental
            RestrictionController.EnableRestrictionChecks(GridRental, ownerType, "Rental");
            // Unlike the groups above, each pricing block checks its container first and skips
            // every child call while the grid is collapsed. The children then keep the state they
            // had, and the collapsed grid hides them with it in WPF layout.
            if (GridRental.Visibility != Visibility.Collapsed)
            {
                // The rental block covers price group, tax, shipping, shipping return, payment,
                // valuta and terms. Price group and valuta have no ImageNew control, while the
                // other five pass one under the same key as their combo box.
                RestrictionController.EnableRestrictionChecks(LabelPriceGroup, ownerType, "PriceGroup");
                RestrictionController.EnableRestrictionChecks(ComboBoxPriceGroup, ownerType, "PriceGroup");
                RestrictionController.EnableRestrictionChecks(LabelTax, ownerType, "Tax");
                RestrictionController.EnableRestrictionChecks(ComboBoxTax, ownerType, "Tax");
                RestrictionController.EnableRestrictionChecks(ImageNewTax, ownerType, "Tax");
                RestrictionController.EnableRestrictionChecks(LabelShipping, ownerType, "Shipping");
                RestrictionController.EnableRestrictionChecks(ComboBoxShipping, ownerType, "Shipping");
                RestrictionController.EnableRestrictionChecks(ImageNewShipping, ownerType, "Shipping");
                RestrictionController.EnableRestrictionChecks(LabelShippingReturn, ownerType, "ShippingReturn");
                RestrictionController.EnableRestrictionChecks(ComboBoxShippingReturn, ownerType, "ShippingReturn");
                RestrictionController.EnableRestrictionChecks(ImageNewShippingReturn, ownerType, "ShippingReturn");
                RestrictionController.EnableRestrictionChecks(LabelPayment, ownerType, "Payment");
                RestrictionController.EnableRestrictionChecks(ComboBoxPayment, ownerType, "Payment");
                RestrictionController.EnableRestrictionChecks(ImageNewPayment, ownerType, "Payment");
                RestrictionController.EnableRestrictionChecks(LabelValuta, ownerType, "Valuta");
                RestrictionController.EnableRestrictionChecks(ComboBoxValuta, ownerType, "Valuta");
                RestrictionController.EnableRestrictionChecks(LabelTerms, ownerType, "Terms");
                RestrictionController.EnableRestrictionChecks(ComboBoxTerms, ownerType, "Terms");
                RestrictionController.EnableRestrictionChecks(ImageNewTerms, ownerType, "Terms");
            }

            // Installation – identical to Rental
            RestrictionController.EnableRestrictionChecks(GridInstallation, ownerType, "Installation");
            // Installation mirrors rental control for control. Its keys are prefixed
            // "Installation", so it is restricted separately from rental even though the fields
            // match.
            if (GridInstallation.Visibility != Visibility.Collapsed)
            {
                // Keys follow the prefix plus field name, for example "Installation" + "Tax" gives
                // "InstallationTax". A new pricing block would need its own prefixed key for each
                // field.
                RestrictionController.EnableRestrictionChecks(LabelInstallationPriceGroup, ownerType, "InstallationPriceGroup");
                RestrictionController.EnableRestrictionChecks(ComboBoxInstallationPriceGroup, ownerType, "InstallationPriceGroup");
                RestrictionController.EnableRestrictionChecks(LabelInstallationTax, ownerType, "InstallationTax");
                RestrictionController.EnableRestrictionChecks(ComboBoxInstallationTax, ownerType, "InstallationTax");
                RestrictionController.EnableRestrictionChecks(ImageNewInstallationTax, ownerType, "InstallationTax");
                RestrictionController.EnableRestrictionChecks(LabelInstallationShipping, ownerType, "InstallationShipping");
                RestrictionController.EnableRestrictionChecks(ComboBoxInstallationShipping, ownerType, "InstallationShipping");
                RestrictionController.EnableRestrictionChecks(ImageNewInstallationShipping, ownerType, "InstallationShipping");
                RestrictionController.EnableRestrictionChecks(LabelInstallationShippingReturn, ownerType, "InstallationShippingReturn");
                RestrictionController.EnableRestrictionChecks(ComboBoxInstallationShippingReturn, ownerType, "InstallationShippingReturn");
                RestrictionController.EnableRestrictionChecks(ImageNewInstallationShippingReturn, ownerType, "InstallationShippingReturn");
                RestrictionController.EnableRestrictionChecks(LabelInstallationPayment, ownerType, "InstallationPayment");
                RestrictionController.EnableRestrictionChecks(ComboBoxInstallationPayment, ownerType, "InstallationPayment");
                RestrictionController.EnableRestrictionChecks(ImageNewInstallationPayment, ownerType, "InstallationPayment");
                RestrictionController.EnableRestrictionChecks(LabelInstallationValuta, ownerType, "InstallationValuta");
                RestrictionController.EnableRestrictionChecks(ComboBoxInstallationValuta, ownerType, "InstallationValuta");
                RestrictionController.EnableRestrictionChecks(LabelInstallationTerms, ownerType, "InstallationTerms");
                RestrictionController.EnableRestrictionChecks(ComboBoxInstallationTerms, ownerType, "InstallationTerms");
                RestrictionController.EnableRestrictionChecks(ImageNewInstallationTerms, ownerType, "InstallationTerms");
            }

            // Manufacturing – identical pattern
            RestrictionController.EnableRestrictionChecks(GridManufacturing, ownerType, "Manufacturing");
            // Manufacturing repeats the same seven fields and five ImageNew controls, with keys
            // prefixed "Manufacturing".
            if (GridManufacturing.Visibility != Visibility.Collapsed)
            {
                RestrictionController.EnableRestrictionChecks(LabelManufacturingPriceGroup, ownerType, "ManufacturingPriceGroup");
                RestrictionController.EnableRestrictionChecks(ComboBoxManufacturingPriceGroup, ownerType, "ManufacturingPriceGroup");
                RestrictionController.EnableRestrictionChecks(LabelManufacturingTax, ownerType, "ManufacturingTax");
                RestrictionController.EnableRestrictionChecks(ComboBoxManufacturingTax, ownerType, "ManufacturingTax");
                RestrictionController.EnableRestrictionChecks(ImageNewManufacturingTax, ownerType, "ManufacturingTax");
                RestrictionController.EnableRestrictionChecks(LabelManufacturingShipping, ownerType, "ManufacturingShipping");
                RestrictionController.EnableRestrictionChecks(ComboBoxManufacturingShipping, ownerType, "ManufacturingShipping");
                RestrictionController.EnableRestrictionChecks(ImageNewManufacturingShipping, ownerType, "ManufacturingShipping");
                RestrictionController.EnableRestrictionChecks(LabelManufacturingShippingReturn, ownerType, "ManufacturingShippingReturn");
                RestrictionController.EnableRestrictionChecks(ComboBoxManufacturingShippingReturn, ownerType, "ManufacturingShippingReturn");
                RestrictionController.EnableRestrictionChecks(ImageNewManufacturingShippingReturn, ownerType, "ManufacturingShippingReturn");
                RestrictionController.EnableRestrictionChecks(LabelManufacturingPayment, ownerType, "ManufacturingPayment");
                RestrictionController.EnableRestrictionChecks(ComboBoxManufacturingPayment, ownerType, "ManufacturingPayment");
                RestrictionController.EnableRestrictionChecks(ImageNewManufacturingPayment, ownerType, "ManufacturingPayment");
                RestrictionController.EnableRestrictionChecks(LabelManufacturingValuta, ownerType, "ManufacturingValuta");
                RestrictionController.EnableRestrictionChecks(ComboBoxManufacturingValuta, ownerType, "ManufacturingValuta");
                RestrictionController.EnableRestrictionChecks(LabelManufacturingTerms, ownerType, "ManufacturingTerms");
                RestrictionController.EnableRestrictionChecks(ComboBoxManufacturingTerms, ownerType, "ManufacturingTerms");
                RestrictionController.EnableRestrictionChecks(ImageNewManufacturingTerms, ownerType, "ManufacturingTerms");
            }

            // Selling
            RestrictionController.EnableRestrictionChecks(GridSelling, ownerType, "Selling");
            // The selling block uses keys prefixed "Selling". Its child calls run only while
            // GridSelling is not collapsed after the call above.
            if (GridSelling.Visibility != Visibility.Collapsed)
            {
                RestrictionController.EnableRestrictionChecks(LabelSellingPriceGroup, ownerType, "SellingPriceGroup");
                RestrictionController.EnableRestrictionChecks(ComboBoxSellingPriceGroup, ownerType, "SellingPriceGroup");
                RestrictionController.EnableRestrictionChecks(LabelSellingTax, ownerType, "SellingTax");
                RestrictionController.EnableRestrictionChecks(ComboBoxSellingTax, ownerType, "SellingTax");
                RestrictionController.EnableRestrictionChecks(ImageNewSellingTax, ownerType, "SellingTax");
                RestrictionController.EnableRestrictionChecks(LabelSellingShipping, ownerType, "SellingShipping");
                RestrictionController.EnableRestrictionChecks(ComboBoxSellingShipping, ownerType, "SellingShipping");
                RestrictionController.EnableRestrictionChecks(ImageNewSellingShipping, ownerType, "SellingShipping");
                RestrictionController.EnableRestrictionChecks(LabelSellingShipping, ownerType, "SellingShipping");
                RestrictionController.EnableRestrictionChecks(ComboBoxSellingShipping, ownerType, "SellingShipping");
                RestrictionController.EnableRestrictionChecks(ImageNewSellingShipping, ownerType, "SellingShipping");
                RestrictionController.EnableRestrictionChecks(LabelSellingPayment, ownerType, "SellingPayment");
                RestrictionController.EnableRestrictionChecks(ComboBoxSellingPayment, ownerType, "SellingPayment");
                RestrictionController.EnableRestrictionChecks(ImageNewSellingPayment, ownerType, "SellingPayment");
                RestrictionController.EnableRestrictionChecks(LabelSellingValuta, ownerType, "SellingValuta");
                RestrictionController.EnableRestrictionChecks(ComboBoxSellingValuta, ownerType, "SellingValuta");
                RestrictionController.EnableRestrictionChecks(LabelSellingTerms, ownerType, "SellingTerms");
                RestrictionController.EnableRestrictionChecks(ComboBoxSellingTerms, ownerType, "SellingTerms");
                RestrictionController.EnableRestrictionChecks(ImageNewSellingTerms, ownerType, "SellingTerms");
            }

            // Charter
            RestrictionController.EnableRestrictionChecks(GridCharter, ownerType, "Charter");
            // Charter repeats the full set of fields with keys prefixed "Charter". Its children
            // are skipped while GridCharter is collapsed.
            if (GridCharter.Visibility != Visibility.Collapsed)
            {
                RestrictionController.EnableRestrictionChecks(LabelCharterPriceGroup, ownerType, "CharterPriceGroup");
                RestrictionController.EnableRestrictionChecks(ComboBoxCharterPriceGroup, ownerType, "CharterPriceGroup");
                RestrictionController.EnableRestrictionChecks(LabelCharterTax, ownerType, "CharterTax");
                RestrictionController.EnableRestrictionChecks(ComboBoxCharterTax, ownerType, "CharterTax");
                RestrictionController.EnableRestrictionChecks(ImageNewCharterTax, ownerType, "CharterTax");
                RestrictionController.EnableRestrictionChecks(LabelCharterShipping, ownerType, "CharterShipping");
                RestrictionController.EnableRestrictionChecks(ComboBoxCharterShipping, ownerType, "CharterShipping");
                RestrictionController.EnableRestrictionChecks(ImageNewCharterShipping, ownerType, "CharterShipping");
                RestrictionController.EnableRestrictionChecks(LabelCharterShippingReturn, ownerType, "CharterShippingReturn");
                RestrictionController.EnableRestrictionChecks(ComboBoxCharterShippingReturn, ownerType, "CharterShippingReturn");
                RestrictionController.EnableRestrictionChecks(ImageNewCharterShippingReturn, ownerType, "CharterShippingReturn");
                RestrictionController.EnableRestrictionChecks(LabelCharterPayment, ownerType, "CharterPayment");
                RestrictionController.EnableRestrictionChecks(ComboBoxCharterPayment, ownerType, "CharterPayment");
                RestrictionController.EnableRestrictionChecks(ImageNewCharterPayment, ownerType, "CharterPayment");
                RestrictionController.EnableRestrictionChecks(LabelCharterValuta, ownerType, "CharterValuta");
                RestrictionController.EnableRestrictionChecks(ComboBoxCharterValuta, ownerType, "CharterValuta");
                RestrictionController.EnableRestrictionChecks(LabelCharterTerms, ownerType, "CharterTerms");
                RestrictionController.EnableRestrictionChecks(ComboBoxCharterTerms, ownerType, "CharterTerms");
                RestrictionController.EnableRestrictionChecks(ImageNewCharterTerms, ownerType, "CharterTerms");
            }

            // Purchase
            RestrictionController.EnableRestrictionChecks(GridPurchase, ownerType, "Purchase");
            // The purchase block has no shipping-return field. It checks price group, tax,
            // shipping, payment, valuta and terms under keys prefixed "Purchase".
            if (GridPurchase.Visibility != Visibility.Collapsed)
            {
                RestrictionController.EnableRestrictionChecks(LabelPurchasePriceGroup, ownerType, "PurchasePriceGroup");
                RestrictionController.EnableRestrictionChecks(ComboBoxPurchasePriceGroup, ownerType, "PurchasePriceGroup");
                RestrictionController.EnableRestrictionChecks(LabelPurchaseTax, ownerType, "PurchaseTax");
                RestrictionController.EnableRestrictionChecks(ComboBoxPurchaseTax, ownerType, "PurchaseTax");
                RestrictionController.EnableRestrictionChecks(ImageNewPurchaseTax, ownerType, "PurchaseTax");
                RestrictionController.EnableRestrictionChecks(LabelPurchaseShipping, ownerType, "PurchaseShipping");
                RestrictionController.EnableRestrictionChecks(ComboBoxPurchaseShipping, ownerType, "PurchaseShipping");
                RestrictionController.EnableRestrictionChecks(ImageNewPurchaseShipping, ownerType, "PurchaseShipping");
                RestrictionController.EnableRestrictionChecks(LabelPurchasePayment, ownerType, "PurchasePayment");
                RestrictionController.EnableRestrictionChecks(ComboBoxPurchasePayment, ownerType, "PurchasePayment");
                RestrictionController.EnableRestrictionChecks(ImageNewPurchasePayment, ownerType, "PurchasePayment");
                RestrictionController.EnableRestrictionChecks(LabelPurchaseValuta, ownerType, "PurchaseValuta");
                RestrictionController.EnableRestrictionChecks(ComboBoxPurchaseValuta, ownerType, "PurchaseValuta");
                RestrictionController.EnableRestrictionChecks(LabelPurchaseTerms, ownerType, "PurchaseTerms");
                RestrictionController.EnableRestrictionChecks(ComboBoxPurchaseTerms, ownerType, "PurchaseTerms");
                RestrictionController.EnableRestrictionChecks(ImageNewPurchaseTerms, ownerType, "PurchaseTerms");
            }

            // Service
            RestrictionController.EnableRestrictionChecks(GridService, ownerType, "Service");
            // The service block lists its fields in a different order from rental: tax comes
            // before price group, and shipping return comes last. Each field still has its own
            // "Service"-prefixed key.
            if (GridService.Visibility != Visibility.Collapsed)
            {
                // Service tax passes its ImageNew control under the same key, as the other blocks
                // do.
                RestrictionController.EnableRestrictionChecks(LabelServiceTax, ownerType, "ServiceTax");
                RestrictionController.EnableRestrictionChecks(ComboBoxServiceTax, ownerType, "ServiceTax");
                RestrictionController.EnableRestrictionChecks(ImageNewServiceTax, ownerType, "ServiceTax");
                RestrictionController.EnableRestrictionChecks(LabelServicePriceGroup, ownerType, "ServicePriceGroup");
                RestrictionController.EnableRestrictionChecks(ComboBoxServicePriceGroup, ownerType, "ServicePriceGroup");
                RestrictionController.EnableRestrictionChecks(LabelServiceShipping, ownerType, "ServiceShipping");
                RestrictionController.EnableRestrictionChecks(ComboBoxServiceShipping, ownerType, "ServiceShipping");
                RestrictionController.EnableRestrictionChecks(ImageNewServiceShipping, ownerType, "ServiceShipping");
                RestrictionController.EnableRestrictionChecks(LabelServicePayment, ownerType, "ServicePayment");
                RestrictionController.EnableRestrictionChecks(ComboBoxServicePayment, ownerType, "ServicePayment");
                RestrictionController.EnableRestrictionChecks(ImageNewServicePayment, ownerType, "ServicePayment");
                RestrictionController.EnableRestrictionChecks(LabelServiceValuta, ownerType, "ServiceValuta");
                RestrictionController.EnableRestrictionChecks(ComboBoxServiceValuta, ownerType, "ServiceValuta");
                RestrictionController.EnableRestrictionChecks(LabelServiceTerms, ownerType, "ServiceTerms");
                RestrictionController.EnableRestrictionChecks(ComboBoxServiceTerms, ownerType, "ServiceTerms");
                RestrictionController.EnableRestrictionChecks(ImageNewServiceTerms, ownerType, "ServiceTerms");
                RestrictionController.EnableRestrictionChecks(LabelServiceShippingReturn, ownerType, "ServiceShippingReturn");
                RestrictionController.EnableRestrictionChecks(ComboBoxServiceShippingReturn, ownerType, "ServiceShippingReturn");
                RestrictionController.EnableRestrictionChecks(ImageNewServiceShippingReturn, ownerType, "ServiceShippingReturn");
            }

            // Dunning
            RestrictionController.EnableRestrictionChecks(GridReminder, ownerType, "Reminder");
            // The dunning block, keyed with the "Reminder" prefix, has no price group or tax. It
            // checks shipping, payment, valuta, terms and shipping return, each with an ImageNew
            // control except valuta.
            if (GridReminder.Visibility != Visibility.Collapsed)
            {
                RestrictionController.EnableRestrictionChecks(LabelReminderShipping, ownerType, "ReminderShipping");
                RestrictionController.EnableRestrictionChecks(ComboBoxReminderShipping, ownerType, "ReminderShipping");
                RestrictionController.EnableRestrictionChecks(ImageNewReminderShipping, ownerType, "ReminderShipping");
                RestrictionController.EnableRestrictionChecks(LabelReminderPayment, ownerType, "ReminderPayment");
                RestrictionController.EnableRestrictionChecks(ComboBoxReminderPayment, ownerType, "ReminderPayment");
                RestrictionController.EnableRestrictionChecks(ImageNewReminderPayment, ownerType, "ReminderPayment");
                RestrictionController.EnableRestrictionChecks(LabelReminderValuta, ownerType, "ReminderValuta");
                RestrictionController.EnableRestrictionChecks(ComboBoxReminderValuta, ownerType, "ReminderValuta");
                RestrictionController.EnableRestrictionChecks(LabelReminderTerms, ownerType, "ReminderTerms");
                RestrictionController.EnableRestrictionChecks(ComboBoxReminderTerms, ownerType, "ReminderTerms");
                RestrictionController.EnableRestrictionChecks(ImageNewReminderTerms, ownerType, "ReminderTerms");
                RestrictionController.EnableRestrictionChecks(LabelReminderShippingReturn, ownerType, "ReminderShippingReturn");
                RestrictionController.EnableRestrictionChecks(ComboBoxReminderShippingReturn, ownerType, "ReminderShippingReturn");
                RestrictionController.EnableRestrictionChecks(ImageNewReminderShippingReturn, ownerType, "ReminderShippingReturn");
            }

            // Hide some elements if ownerType is not Customer
            if (ownerType != OwnerType.Customer)
            {
                // Any owner type other than Customer, including the null one from an unrecognised
                // person type, collapses these six controls directly without calling the
                // controller. In this method nothing shows them again for those owner types.
                ComboBoxInsuredForTransportation.Visibility = Visibility.Collapsed;
                LabelInsuredForTransportation.Visibility = Visibility.Collapsed;
                BorderSelfInsuredForTransportation.Visibility = Visibility.Collapsed;
                // The default rental scale combo box, label and border are collapsed together, so
                // none of the three is left showing on its own.
                ComboBoxDefaultRentalScale.Visibility = Visibility.Collapsed;
                LabelDefaultRentalScale.Visibility = Visibility.Collapsed;
                BorderDefaultRentalScale.Visibility = Visibility.Collapsed;
            }
            else
            {
                // For customers the same six controls go to the controller instead, under
                // "Insurance" and "RentalScale". Their visibility is then left to the restriction
                // check rather than being forced.
                RestrictionController.EnableRestrictionChecks(ComboBoxInsuredForTransportation, ownerType, "Insurance");
                RestrictionController.EnableRestrictionChecks(LabelInsuredForTransportation, ownerType, "Insurance");
                RestrictionController.EnableRestrictionChecks(BorderSelfInsuredForTransportation, ownerType, "Insurance");
                // The rental scale border is passed along with its label and combo box, matching
                // the three controls collapsed in the other branch.
                RestrictionController.EnableRestrictionChecks(ComboBoxDefaultRentalScale, ownerType, "RentalScale");
                RestrictionController.EnableRestrictionChecks(LabelDefaultRentalScale, ownerType, "RentalScale");
                RestrictionController.EnableRestrictionChecks(BorderDefaultRentalScale, ownerType, "RentalScale");
            }
        }
    }
}
