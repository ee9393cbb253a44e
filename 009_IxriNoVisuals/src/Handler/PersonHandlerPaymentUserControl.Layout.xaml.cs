/*
 * Builds the control's entire visual tree in code: a vertical StackPanel of labelled rows,
 * separators, a two-tab bank section and several titled groups of combo boxes, wrapped in a
 * ScrollViewer with automatic vertical scrolling. Each field is assigned inside the expression
 * that creates its element, so the fields and the tree hold the same instances. Rows are made by
 * FillRow, which gives every row the same 200-pixel label column, so labels line up across the
 * whole control. Grouped blocks go through FillSection, and Section stacks them. Event handlers
 * are subscribed only after every control exists.
 */
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Functions;
using IxriNo.Visuals.Resources;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Web.WebView2.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for PersonHandlerPaymentUserControl.xaml
    /// </summary>
    public partial class PersonHandlerPaymentUserControl : UserControl, ILanguage
    {
        /// <summary>
        /// Every field below is null until InitializeComponent runs, and each one is assigned there
        /// exactly once. Reading a field before that call gives null.
        /// </summary>
        internal Label LabelBlockCustomer;
        internal CheckBox CheckBoxBlockCustomer;
        internal Label LabelCurrency;
        internal ComboBox ComboBoxCurrency;
        internal Label LabelCreditLimit;
        internal TextBox TextBoxCreditLimit;
        internal Label LabelUnitCreditLimit;
        internal Label LabelCreditLimitProposal;
        internal TextBox TextBoxCreditLimitProposal;
        internal Label LabelUnitCreditLimitProposal;
        /// <summary>
        /// Named Grid fields such as this one are passed into FillRow rather than created by Row.
        /// That lets code reach the whole row, including its label and buttons, through a single
        /// reference.
        /// </summary>
        internal Grid GridAccounting;
        internal Label LabelAccounting;
        internal ComboBox ComboBoxAccounting;
        /// <summary>
        /// Despite the Image prefix, this field is a ButtonNewMicro. The same holds for the other
        /// ImageNew fields.
        /// </summary>
        internal ButtonNewMicro ImageNewAccount;
        internal Grid GridBalance;
        internal Label LabelBalance;
        internal TextBox TextBoxBalance;
        internal Label LabelUnitBalance;
        /// <summary>
        /// This is the only plain Image in the balance row. FillRow places it in the last
        /// Auto-width column, after the unit label.
        /// </summary>
        internal Image ImageInfoNoticeBalance;
        internal Grid GridLastBalanceUpdate;
        internal Label LabelLastBalanceUpdate;
        internal DatePicker DatePickerLastBalanceUpdate;
        internal Grid GridAlternativeInvoiceRecipient;
        internal Label LabelAlternativeInvoiceRecipient;
        internal TextBox TextBoxAlternativeInvoiceRecipient;
        internal ButtonGenericMicro ButtonSelectAlternativeInvoiceRecipient;
        internal ButtonGenericMicro ButtonRemoveAlternativeInvoiceRecipient;
        internal Grid GridKickbackPartner;
        internal Label LabelKickbackPartner;
        internal TextBox TextBoxPartnerKickback;
        internal ButtonSelectMicro ButtonSelectKickbackPartner;
        internal ButtonDeleteMicro ButtonRemoveKickbackPartner;
        internal Grid GridKickback2Partner;
        internal Label LabelKickback2Partner;
        internal TextBox TextBoxPartnerKickback2;
        internal ButtonSelectMicro ButtonSelectKickback2Partner;
        internal ButtonDeleteMicro ButtonRemoveKickback2Partner;
        /// <summary>
        /// The Border fields hold the horizontal separators made by NewSeparator. Each one sits
        /// directly after the block it closes off in root.
        /// </summary>
        internal Border BorderBalanceAndCurrency;
        /// <summary>
        /// GridDiscounts holds six rows of the same shape: label, integer spinner and a trailing
        /// label, which puts the spinner in the star column and the trailing label in an Auto
        /// column.
        /// </summary>
        internal Grid GridDiscounts;
        internal Label LabelDiscountMaterialRental;
        internal NumericUpDownInt NumericUpDownDiscountMaterialRental;
        internal Label LabelDiscountMaterialRentalP;
        internal Label LabelDiscountMaterialSelling;
        internal NumericUpDownInt NumericUpDownDiscountMaterialSelling;
        internal Label LabelDiscountMaterialSellingP;
        internal Label LabelDiscountConsumablesRental;
        internal NumericUpDownInt NumericUpDownDiscountConsumablesRental;
        internal Label LabelDiscountConsumablesRentalP;
        internal Label LabelDiscountStaffRental;
        internal NumericUpDownInt NumericUpDownDiscountStaffRental;
        internal Label LabelDiscountStaffRentalP;
        internal Label LabelDiscountTransportRental;
        internal NumericUpDownInt NumericUpDownDiscountTransportRental;
        internal Label LabelDiscountTransportRentalP;
        internal Label LabelDiscountService;
        internal NumericUpDownInt NumericUpDownDiscountService;
        internal Label LabelDiscountServiceP;
        internal Border BorderDiscord;
        internal Label LabelTargetMargin;
        /// <summary>
        /// Unlike its neighbours, this spinner is public, so it can be reached from outside the
        /// assembly; the other fields are internal.
        /// </summary>
        public NumericUpDownDecimal NumericUpDownTargetMargin;
        internal Label LabelTargetMarginP;
        internal Border BorderTargetMargin;
        internal Label LabelDelcredere;
        internal NumericUpDownDecimal NumericUpDownDelcredere;
        internal Label LabelDelcredereP;
        internal Label LabelCentralRegulationDiscount;
        internal NumericUpDownDecimal NumericUpDownCentralRegulationDiscount;
        internal Label LabelCentralRegulationDiscountP;
        internal Border BorderDiscord2;
        internal Label LabelInsuredForTransportation;
        internal ComboBox ComboBoxInsuredForTransportation;
        internal Border BorderSelfInsuredForTransportation;
        internal Label LabelDefaultRentalScale;
        internal ComboBox ComboBoxDefaultRentalScale;
        internal Border BorderDefaultRentalScale;
        /// <summary>
        /// The bank tab control holds two tabs with parallel controls. Fields on the second tab
        /// carry a 2 in their name (for example TextBoxBankIBAN2 or LabelIban2Valid), and only the
        /// IBAN text boxes and the bank-data-valid check boxes of each tab get event handlers.
        /// </summary>
        internal TabControl TabControlBank;
        internal TabItem TabItemBank1;
        internal TextBlock TextIbanDisclaimer;
        internal Label LabelBankIBAN;
        internal TextBox TextBoxBankIBAN;
        internal Label LabelBankBIC;
        internal TextBox TextBoxBankBIC;
        internal Label LabelBankBLZ;
        internal TextBox TextBoxBankBLZ;
        internal Label LabelBankName;
        internal TextBox TextBoxBankName;
        internal Label LabelBankAccountNumber;
        internal TextBox TextBoxBankAccountNumber;
        internal Label LabelBankOwner;
        internal TextBox TextBoxBankOwner;
        internal Label LabelBankStreet;
        internal TextBox TextBoxBankStreet;
        internal Label LabelBankZipcode;
        internal TextBox TextBoxBankZipcode;
        internal Label LabelBankCity;
        internal TextBox TextBoxBankCity;
        internal Label LabelPayPal;
        internal TextBox TextBoxPayPal;
        internal Label LabelBankSEPAMandateNumber;
        internal TextBox TextBoxBankSEPAMandateNumber;
        internal Label LabelBankSEPAMandateDate;
        internal DatePicker DatePickerBankSEPAMandateDate;
        internal Label LabelIbanValid;
        internal CheckBox CheckBoxIbanValid;
        internal Label LabelBankDataValid;
        internal CheckBox CheckBoxBankDataValid;
        internal TabItem TabItemBank2;
        internal TextBlock TextIbanDisclaimer2;
        internal Label LabelBankIBAN2;
        internal TextBox TextBoxBankIBAN2;
        internal Label LabelBankBIC2;
        internal TextBox TextBoxBankBIC2;
        internal Label LabelBankBLZ2;
        internal TextBox TextBoxBankBLZ2;
        internal Label LabelBankName2;
        internal TextBox TextBoxBankName2;
        internal Label LabelBankAccountNumber2;
        internal TextBox TextBoxBankAccountNumber2;
        internal Label LabelBankOwner2;
        internal TextBox TextBoxBankOwner2;
        internal Label LabelBankStreet2;
        internal TextBox TextBoxBankStreet2;
        internal Label LabelBankZipcode2;
        internal TextBox TextBoxBankZipcode2;
        internal Label LabelBankCity2;
        internal TextBox TextBoxBankCity2;
        internal Label LabelPayPal2;
        internal TextBox TextBoxPayPal2;
        internal Label LabelBankSEPAMandateNumber2;
        internal TextBox TextBoxBankSEPAMandateNumber2;
        internal Label LabelBankSEPAMandateDate2;
        internal DatePicker DatePickerBankSEPAMandateDate2;
        internal Label LabelIban2Valid;
        internal CheckBox CheckBoxIban2Valid;
        internal Label LabelBankData2Valid;
        internal CheckBox CheckBoxBankData2Valid;
        /// <summary>
        /// Each of the GridRental through GridService sections starts with a bold header from
        /// NewHeader, followed by rows for price group, tax, shipping, payment, valuta and terms.
        /// The Selling and Purchase sections have no shipping-return row.
        /// </summary>
        internal Grid GridRental;
        internal TextBlock TextBlockRental;
        internal Label LabelPriceGroup;
        internal ComboBox ComboBoxPriceGroup;
        internal Label LabelTax;
        internal ComboBox ComboBoxTax;
        internal ButtonNewMicro ImageNewTax;
        internal Label LabelShipping;
        internal ComboBox ComboBoxShipping;
        internal ButtonNewMicro ImageNewShipping;
        internal Label LabelShippingReturn;
        internal ComboBox ComboBoxShippingReturn;
        internal ButtonNewMicro ImageNewShippingReturn;
        internal Label LabelPayment;
        internal ComboBox ComboBoxPayment;
        internal ButtonNewMicro ImageNewPayment;
        internal Label LabelValuta;
        internal ComboBox ComboBoxValuta;
        internal Label LabelTerms;
        internal ComboBox ComboBoxTerms;
        internal ButtonNewMicro ImageNewTerms;
        internal Grid GridInstallation;
        internal TextBlock TextBlockInstallation;
        internal Label LabelInstallationPriceGroup;
        internal ComboBox ComboBoxInstallationPriceGroup;
        internal Label LabelInstallationTax;
        internal ComboBox ComboBoxInstallationTax;
        internal ButtonNewMicro ImageNewInstallationTax;
        internal Label LabelInstallationShipping;
        internal ComboBox ComboBoxInstallationShipping;
        internal ButtonNewMicro ImageNewInstallationShipping;
        internal Label LabelInstallationShippingReturn;
        internal ComboBox ComboBoxInstallationShippingReturn;
        internal ButtonNewMicro ImageNewInstallationShippingReturn;
        internal Label LabelInstallationPayment;
        internal ComboBox ComboBoxInstallationPayment;
        internal ButtonNewMicro ImageNewInstallationPayment;
        internal Label LabelInstallationValuta;
        internal ComboBox ComboBoxInstallationValuta;
        internal Label LabelInstallationTerms;
        internal ComboBox ComboBoxInstallationTerms;
        internal ButtonNewMicro ImageNewInstallationTerms;
        internal Grid GridManufacturing;
        internal TextBlock TextBlockManufacturing;
        internal Label LabelManufacturingPriceGroup;
        internal ComboBox ComboBoxManufacturingPriceGroup;
        internal Label LabelManufacturingTax;
        internal ComboBox ComboBoxManufacturingTax;
        internal ButtonNewMicro ImageNewManufacturingTax;
        internal Label LabelManufacturingShipping;
        internal ComboBox ComboBoxManufacturingShipping;
        internal ButtonNewMicro ImageNewManufacturingShipping;
        internal Label LabelManufacturingShippingReturn;
        internal ComboBox ComboBoxManufacturingShippingReturn;
        internal ButtonNewMicro ImageNewManufacturingShippingReturn;
        internal Label LabelManufacturingPayment;
        internal ComboBox ComboBoxManufacturingPayment;
        internal ButtonNewMicro ImageNewManufacturingPayment;
        internal Label LabelManufacturingValuta;
        internal ComboBox ComboBoxManufacturingValuta;
        internal Label LabelManufacturingTerms;
        internal ComboBox ComboBoxManufacturingTerms;
        internal ButtonNewMicro ImageNewManufacturingTerms;
        internal Grid GridSelling;
        internal TextBlock TextBlockSelling;
        internal Label LabelSellingPriceGroup;
        internal ComboBox ComboBoxSellingPriceGroup;
        internal Label LabelSellingTax;
        internal ComboBox ComboBoxSellingTax;
        internal ButtonNewMicro ImageNewSellingTax;
        internal Label LabelSellingShipping;
        internal ComboBox ComboBoxSellingShipping;
        internal ButtonNewMicro ImageNewSellingShipping;
        internal Label LabelSellingPayment;
        internal ComboBox ComboBoxSellingPayment;
        internal ButtonNewMicro ImageNewSellingPayment;
        internal Label LabelSellingValuta;
        internal ComboBox ComboBoxSellingValuta;
        internal Label LabelSellingTerms;
        internal ComboBox ComboBoxSellingTerms;
        internal ButtonNewMicro ImageNewSellingTerms;
        internal Grid GridCharter;
        internal TextBlock TextBlockCharter;
        internal Label LabelCharterPriceGroup;
        internal ComboBox ComboBoxCharterPriceGroup;
        internal Label LabelCharterTax;
        internal ComboBox ComboBoxCharterTax;
        internal ButtonNewMicro ImageNewCharterTax;
        internal Label LabelCharterShipping;
        internal ComboBox ComboBoxCharterShipping;
        internal ButtonNewMicro ImageNewCharterShipping;
        internal Label LabelCharterShippingReturn;
        internal ComboBox ComboBoxCharterShippingReturn;
        internal ButtonNewMicro ImageNewCharterShippingReturn;
        internal Label LabelCharterPayment;
        internal ComboBox ComboBoxCharterPayment;
        internal ButtonNewMicro ImageNewCharterPayment;
        internal Label LabelCharterValuta;
        internal ComboBox ComboBoxCharterValuta;
        internal Label LabelCharterTerms;
        internal ComboBox ComboBoxCharterTerms;
        internal ButtonNewMicro ImageNewCharterTerms;
        internal Grid GridPurchase;
        internal TextBlock TextBlockPurchase;
        internal Label LabelPurchasePriceGroup;
        internal ComboBox ComboBoxPurchasePriceGroup;
        internal Label LabelPurchaseTax;
        internal ComboBox ComboBoxPurchaseTax;
        internal ButtonNewMicro ImageNewPurchaseTax;
        internal Label LabelPurchaseShipping;
        internal ComboBox ComboBoxPurchaseShipping;
        internal ButtonNewMicro ImageNewPurchaseShipping;
        internal Label LabelPurchasePayment;
        internal ComboBox ComboBoxPurchasePayment;
        internal ButtonNewMicro ImageNewPurchasePayment;
        internal Label LabelPurchaseValuta;
        internal ComboBox ComboBoxPurchaseValuta;
        internal Label LabelPurchaseTerms;
        internal ComboBox ComboBoxPurchaseTerms;
        internal ButtonNewMicro ImageNewPurchaseTerms;
        internal Grid GridService;
        internal TextBlock TextBlockService;
        internal Label LabelServicePriceGroup;
        internal ComboBox ComboBoxServicePriceGroup;
        internal Label LabelServiceTax;
        internal ComboBox ComboBoxServiceTax;
        internal ButtonNewMicro ImageNewServiceTax;
        internal Label LabelServiceShipping;
        internal ComboBox ComboBoxServiceShipping;
        internal ButtonNewMicro ImageNewServiceShipping;
        internal Label LabelServiceShippingReturn;
        internal ComboBox ComboBoxServiceShippingReturn;
        internal ButtonNewMicro ImageNewServiceShippingReturn;
        internal Label LabelServicePayment;
        internal ComboBox ComboBoxServicePayment;
        internal ButtonNewMicro ImageNewServicePayment;
        internal Label LabelServiceValuta;
        internal ComboBox ComboBoxServiceValuta;
        internal Label LabelServiceTerms;
        internal ComboBox ComboBoxServiceTerms;
        internal ButtonNewMicro ImageNewServiceTerms;
        /// <summary>
        /// The reminder section has no price-group or tax row. Its header field is named
        /// TextBlockReminder2 even though no other reminder header exists.
        /// </summary>
        internal Grid GridReminder;
        internal TextBlock TextBlockReminder2;
        internal Label LabelReminderShipping;
        internal ComboBox ComboBoxReminderShipping;
        internal ButtonNewMicro ImageNewReminderShipping;
        internal Label LabelReminderShippingReturn;
        internal ComboBox ComboBoxReminderShippingReturn;
        internal ButtonNewMicro ImageNewReminderShippingReturn;
        internal Label LabelReminderPayment;
        internal ComboBox ComboBoxReminderPayment;
        internal ButtonNewMicro ImageNewReminderPayment;
        internal Label LabelReminderValuta;
        internal ComboBox ComboBoxReminderValuta;
        internal Label LabelReminderTerms;
        internal ComboBox ComboBoxReminderTerms;
        internal ButtonNewMicro ImageNewReminderTerms;

        /// <summary>
        /// Creates every element, stores it in its field and adds it to root in top-to-bottom
        /// display order, so the order of the Add calls is the order on screen. Handlers for the
        /// alternative-recipient double click, the two IBAN lost-focus events and the two bank-data
        /// check boxes are attached last; attaching them earlier would dereference fields that are
        /// still null. Checked and Unchecked share one handler per check box, so it runs on every
        /// toggle. Content is replaced by the ScrollViewer at the end, which puts root inside the
        /// scroll area.
        /// </summary>
        private void InitializeComponent()
        {
            var root = new StackPanel { Margin = new Thickness(5) };

            root.Children.Add(Row(LabelBlockCustomer = new Label(), CheckBoxBlockCustomer = new CheckBox()));
            root.Children.Add(Row(LabelCurrency = new Label(), ComboBoxCurrency = new ComboBox()));
            root.Children.Add(Row(LabelCreditLimit = new Label(), TextBoxCreditLimit = new TextBox(), LabelUnitCreditLimit = new Label()));
            root.Children.Add(Row(LabelCreditLimitProposal = new Label(), TextBoxCreditLimitProposal = new TextBox(), LabelUnitCreditLimitProposal = new Label()));
            root.Children.Add(FillRow(GridAccounting = new Grid(), LabelAccounting = new Label(), ComboBoxAccounting = new ComboBox(), ImageNewAccount = new ButtonNewMicro()));
            root.Children.Add(FillRow(GridBalance = new Grid(), LabelBalance = new Label(), TextBoxBalance = new TextBox(), LabelUnitBalance = new Label(), ImageInfoNoticeBalance = new Image()));
            root.Children.Add(FillRow(GridLastBalanceUpdate = new Grid(), LabelLastBalanceUpdate = new Label(), DatePickerLastBalanceUpdate = new DatePicker()));
            root.Children.Add(FillRow(GridAlternativeInvoiceRecipient = new Grid(), LabelAlternativeInvoiceRecipient = new Label(), TextBoxAlternativeInvoiceRecipient = new TextBox(), ButtonSelectAlternativeInvoiceRecipient = new ButtonGenericMicro(), ButtonRemoveAlternativeInvoiceRecipient = new ButtonGenericMicro()));
            root.Children.Add(FillRow(GridKickbackPartner = new Grid(), LabelKickbackPartner = new Label(), TextBoxPartnerKickback = new TextBox(), ButtonSelectKickbackPartner = new ButtonSelectMicro(), ButtonRemoveKickbackPartner = new ButtonDeleteMicro()));
            root.Children.Add(FillRow(GridKickback2Partner = new Grid(), LabelKickback2Partner = new Label(), TextBoxPartnerKickback2 = new TextBox(), ButtonSelectKickback2Partner = new ButtonSelectMicro(), ButtonRemoveKickback2Partner = new ButtonDeleteMicro()));
            root.Children.Add(BorderBalanceAndCurrency = NewSeparator());

            root.Children.Add(FillSection(GridDiscounts = new Grid(),
                Row(LabelDiscountMaterialRental = new Label(), NumericUpDownDiscountMaterialRental = new NumericUpDownInt(), LabelDiscountMaterialRentalP = new Label()),
                Row(LabelDiscountMaterialSelling = new Label(), NumericUpDownDiscountMaterialSelling = new NumericUpDownInt(), LabelDiscountMaterialSellingP = new Label()),
                Row(LabelDiscountConsumablesRental = new Label(), NumericUpDownDiscountConsumablesRental = new NumericUpDownInt(), LabelDiscountConsumablesRentalP = new Label()),
                Row(LabelDiscountStaffRental = new Label(), NumericUpDownDiscountStaffRental = new NumericUpDownInt(), LabelDiscountStaffRentalP = new Label()),
                Row(LabelDiscountTransportRental = new Label(), NumericUpDownDiscountTransportRental = new NumericUpDownInt(), LabelDiscountTransportRentalP = new Label()),
                Row(LabelDiscountService = new Label(), NumericUpDownDiscountService = new NumericUpDownInt(), LabelDiscountServiceP = new Label())));
            root.Children.Add(BorderDiscord = NewSeparator());

            root.Children.Add(Row(LabelTargetMargin = new Label(), NumericUpDownTargetMargin = new NumericUpDownDecimal(), LabelTargetMarginP = new Label()));
            root.Children.Add(BorderTargetMargin = NewSeparator());

            root.Children.Add(Row(LabelDelcredere = new Label(), NumericUpDownDelcredere = new NumericUpDownDecimal(), LabelDelcredereP = new Label()));
            root.Children.Add(Row(LabelCentralRegulationDiscount = new Label(), NumericUpDownCentralRegulationDiscount = new NumericUpDownDecimal(), LabelCentralRegulationDiscountP = new Label()));
            root.Children.Add(BorderDiscord2 = NewSeparator());

            root.Children.Add(Row(LabelInsuredForTransportation = new Label(), ComboBoxInsuredForTransportation = new ComboBox()));
            root.Children.Add(BorderSelfInsuredForTransportation = NewSeparator());

            root.Children.Add(Row(LabelDefaultRentalScale = new Label(), ComboBoxDefaultRentalScale = new ComboBox()));
            root.Children.Add(BorderDefaultRentalScale = NewSeparator());

            TabControlBank = new TabControl { Margin = new Thickness(0, 5, 0, 5) };
            TabItemBank1 = new TabItem
            {
                Content = Section(
                    TextIbanDisclaimer = new TextBlock { TextWrapping = TextWrapping.Wrap },
                    Row(LabelBankIBAN = new Label(), TextBoxBankIBAN = new TextBox()),
                    Row(LabelBankBIC = new Label(), TextBoxBankBIC = new TextBox()),
                    Row(LabelBankBLZ = new Label(), TextBoxBankBLZ = new TextBox()),
                    Row(LabelBankName = new Label(), TextBoxBankName = new TextBox()),
                    Row(LabelBankAccountNumber = new Label(), TextBoxBankAccountNumber = new TextBox()),
                    Row(LabelBankOwner = new Label(), TextBoxBankOwner = new TextBox()),
                    Row(LabelBankStreet = new Label(), TextBoxBankStreet = new TextBox()),
                    Row(LabelBankZipcode = new Label(), TextBoxBankZipcode = new TextBox()),
                    Row(LabelBankCity = new Label(), TextBoxBankCity = new TextBox()),
                    Row(LabelPayPal = new Label(), TextBoxPayPal = new TextBox()),
                    Row(LabelBankSEPAMandateNumber = new Label(), TextBoxBankSEPAMandateNumber = new TextBox()),
                    Row(LabelBankSEPAMandateDate = new Label(), DatePickerBankSEPAMandateDate = new DatePicker()),
                    Row(LabelIbanValid = new Label(), CheckBoxIbanValid = new CheckBox()),
                    Row(LabelBankDataValid = new Label(), CheckBoxBankDataValid = new CheckBox()))
            };
            TabItemBank2 = new TabItem
            {
                Content = Section(
                    TextIbanDisclaimer2 = new TextBlock { TextWrapping = TextWrapping.Wrap },
                    Row(LabelBankIBAN2 = new Label(), TextBoxBankIBAN2 = new TextBox()),
                    Row(LabelBankBIC2 = new Label(), TextBoxBankBIC2 = new TextBox()),
                    Row(LabelBankBLZ2 = new Label(), TextBoxBankBLZ2 = new TextBox()),
                    Row(LabelBankName2 = new Label(), TextBoxBankName2 = new TextBox()),
                    Row(LabelBankAccountNumber2 = new Label(), TextBoxBankAccountNumber2 = new TextBox()),
                    Row(LabelBankOwner2 = new Label(), TextBoxBankOwner2 = new TextBox()),
                    Row(LabelBankStreet2 = new Label(), TextBoxBankStreet2 = new TextBox()),
                    Row(LabelBankZipcode2 = new Label(), TextBoxBankZipcode2 = new TextBox()),
                    Row(LabelBankCity2 = new Label(), TextBoxBankCity2 = new TextBox()),
                    Row(LabelPayPal2 = new Label(), TextBoxPayPal2 = new TextBox()),
                    Row(LabelBankSEPAMandateNumber2 = new Label(), TextBoxBankSEPAMandateNumber2 = new TextBox()),
                    Row(LabelBankSEPAMandateDate2 = new Label(), DatePickerBankSEPAMandateDate2 = new DatePicker()),
                    Row(LabelIban2Valid = new Label(), CheckBoxIban2Valid = new CheckBox()),
                    Row(LabelBankData2Valid = new Label(), CheckBoxBankData2Valid = new CheckBox()))
            };
            TabControlBank.Items.Add(TabItemBank1);
            TabControlBank.Items.Add(TabItemBank2);
            root.Children.Add(TabControlBank);

            root.Children.Add(FillSection(GridRental = new Grid(),
                TextBlockRental = NewHeader(),
                Row(LabelPriceGroup = new Label(), ComboBoxPriceGroup = new ComboBox()),
                Row(LabelTax = new Label(), ComboBoxTax = new ComboBox(), ImageNewTax = new ButtonNewMicro()),
                Row(LabelShipping = new Label(), ComboBoxShipping = new ComboBox(), ImageNewShipping = new ButtonNewMicro()),
                Row(LabelShippingReturn = new Label(), ComboBoxShippingReturn = new ComboBox(), ImageNewShippingReturn = new ButtonNewMicro()),
                Row(LabelPayment = new Label(), ComboBoxPayment = new ComboBox(), ImageNewPayment = new ButtonNewMicro()),
                Row(LabelValuta = new Label(), ComboBoxValuta = new ComboBox()),
                Row(LabelTerms = new Label(), ComboBoxTerms = new ComboBox(), ImageNewTerms = new ButtonNewMicro())));

            root.Children.Add(FillSection(GridInstallation = new Grid(),
                TextBlockInstallation = NewHeader(),
                Row(LabelInstallationPriceGroup = new Label(), ComboBoxInstallationPriceGroup = new ComboBox()),
                Row(LabelInstallationTax = new Label(), ComboBoxInstallationTax = new ComboBox(), ImageNewInstallationTax = new ButtonNewMicro()),
                Row(LabelInstallationShipping = new Label(), ComboBoxInstallationShipping = new ComboBox(), ImageNewInstallationShipping = new ButtonNewMicro()),
                Row(LabelInstallationShippingReturn = new Label(), ComboBoxInstallationShippingReturn = new ComboBox(), ImageNewInstallationShippingReturn = new ButtonNewMicro()),
                Row(LabelInstallationPayment = new Label(), ComboBoxInstallationPayment = new ComboBox(), ImageNewInstallationPayment = new ButtonNewMicro()),
                Row(LabelInstallationValuta = new Label(), ComboBoxInstallationValuta = new ComboBox()),
                Row(LabelInstallationTerms = new Label(), ComboBoxInstallationTerms = new ComboBox(), ImageNewInstallationTerms = new ButtonNewMicro())));

            root.Children.Add(FillSection(GridManufacturing = new Grid(),
                TextBlockManufacturing = NewHeader(),
                Row(LabelManufacturingPriceGroup = new Label(), ComboBoxManufacturingPriceGroup = new ComboBox()),
                Row(LabelManufacturingTax = new Label(), ComboBoxManufacturingTax = new ComboBox(), ImageNewManufacturingTax = new ButtonNewMicro()),
                Row(LabelManufacturingShipping = new Label(), ComboBoxManufacturingShipping = new ComboBox(), ImageNewManufacturingShipping = new ButtonNewMicro()),
                Row(LabelManufacturingShippingReturn = new Label(), ComboBoxManufacturingShippingReturn = new ComboBox(), ImageNewManufacturingShippingReturn = new ButtonNewMicro()),
                Row(LabelManufacturingPayment = new Label(), ComboBoxManufacturingPayment = new ComboBox(), ImageNewManufacturingPayment = new ButtonNewMicro()),
                Row(LabelManufacturingValuta = new Label(), ComboBoxManufacturingValuta = new ComboBox()),
                Row(LabelManufacturingTerms = new Label(), ComboBoxManufacturingTerms = new ComboBox(), ImageNewManufacturingTerms = new ButtonNewMicro())));

            root.Children.Add(FillSection(GridSelling = new Grid(),
                TextBlockSelling = NewHeader(),
                Row(LabelSellingPriceGroup = new Label(), ComboBoxSellingPriceGroup = new ComboBox()),
                Row(LabelSellingTax = new Label(), ComboBoxSellingTax = new ComboBox(), ImageNewSellingTax = new ButtonNewMicro()),
                Row(LabelSellingShipping = new Label(), ComboBoxSellingShipping = new ComboBox(), ImageNewSellingShipping = new ButtonNewMicro()),
                Row(LabelSellingPayment = new Label(), ComboBoxSellingPayment = new ComboBox(), ImageNewSellingPayment = new ButtonNewMicro()),
                Row(LabelSellingValuta = new Label(), ComboBoxSellingValuta = new ComboBox()),
                Row(LabelSellingTerms = new Label(), ComboBoxSellingTerms = new ComboBox(), ImageNewSellingTerms = new ButtonNewMicro())));

            root.Children.Add(FillSection(GridCharter = new Grid(),
                TextBlockCharter = NewHeader(),
                Row(LabelCharterPriceGroup = new Label(), ComboBoxCharterPriceGroup = new ComboBox()),
                Row(LabelCharterTax = new Label(), ComboBoxCharterTax = new ComboBox(), ImageNewCharterTax = new ButtonNewMicro()),
                Row(LabelCharterShipping = new Label(), ComboBoxCharterShipping = new ComboBox(), ImageNewCharterShipping = new ButtonNewMicro()),
                Row(LabelCharterShippingReturn = new Label(), ComboBoxCharterShippingReturn = new ComboBox(), ImageNewCharterShippingReturn = new ButtonNewMicro()),
                Row(LabelCharterPayment = new Label(), ComboBoxCharterPayment = new ComboBox(), ImageNewCharterPayment = new ButtonNewMicro()),
                Row(LabelCharterValuta = new Label(), ComboBoxCharterValuta = new ComboBox()),
                Row(LabelCharterTerms = new Label(), ComboBoxCharterTerms = new ComboBox(), ImageNewCharterTerms = new ButtonNewMicro())));

            root.Children.Add(FillSection(GridPurchase = new Grid(),
                TextBlockPurchase = NewHeader(),
                Row(LabelPurchasePriceGroup = new Label(), ComboBoxPurchasePriceGroup = new ComboBox()),
                Row(LabelPurchaseTax = new Label(), ComboBoxPurchaseTax = new ComboBox(), ImageNewPurchaseTax = new ButtonNewMicro()),
                Row(LabelPurchaseShipping = new Label(), ComboBoxPurchaseShipping = new ComboBox(), ImageNewPurchaseShipping = new ButtonNewMicro()),
                Row(LabelPurchasePayment = new Label(), ComboBoxPurchasePayment = new ComboBox(), ImageNewPurchasePayment = new ButtonNewMicro()),
                Row(LabelPurchaseValuta = new Label(), ComboBoxPurchaseValuta = new ComboBox()),
                Row(LabelPurchaseTerms = new Label(), ComboBoxPurchaseTerms = new ComboBox(), ImageNewPurchaseTerms = new ButtonNewMicro())));

            root.Children.Add(FillSection(GridService = new Grid(),
                TextBlockService = NewHeader(),
                Row(LabelServicePriceGroup = new Label(), ComboBoxServicePriceGroup = new ComboBox()),
                Row(LabelServiceTax = new Label(), ComboBoxServiceTax = new ComboBox(), ImageNewServiceTax = new ButtonNewMicro()),
                Row(LabelServiceShipping = new Label(), ComboBoxServiceShipping = new ComboBox(), ImageNewServiceShipping = new ButtonNewMicro()),
                Row(LabelServiceShippingReturn = new Label(), ComboBoxServiceShippingReturn = new ComboBox(), ImageNewServiceShippingReturn = new ButtonNewMicro()),
                Row(LabelServicePayment = new Label(), ComboBoxServicePayment = new ComboBox(), ImageNewServicePayment = new ButtonNewMicro()),
                Row(LabelServiceValuta = new Label(), ComboBoxServiceValuta = new ComboBox()),
                Row(LabelServiceTerms = new Label(), ComboBoxServiceTerms = new ComboBox(), ImageNewServiceTerms = new ButtonNewMicro())));

            root.Children.Add(FillSection(GridReminder = new Grid(),
                TextBlockReminder2 = NewHeader(),
                Row(LabelReminderShipping = new Label(), ComboBoxReminderShipping = new ComboBox(), ImageNewReminderShipping = new ButtonNewMicro()),
                Row(LabelReminderShippingReturn = new Label(), ComboBoxReminderShippingReturn = new ComboBox(), ImageNewReminderShippingReturn = new ButtonNewMicro()),
                Row(LabelReminderPayment = new Label(), ComboBoxReminderPayment = new ComboBox(), ImageNewReminderPayment = new ButtonNewMicro()),
                Row(LabelReminderValuta = new Label(), ComboBoxReminderValuta = new ComboBox()),
                Row(LabelReminderTerms = new Label(), ComboBoxReminderTerms = new ComboBox(), ImageNewReminderTerms = new ButtonNewMicro())));

            TextBoxAlternativeInvoiceRecipient.MouseDoubleClick += TextBoxAlternativeInvoiceRecipient_MouseDoubleClick;
            TextBoxBankIBAN.LostFocus += TextBoxBankIBAN_LostFocus;
            CheckBoxBankDataValid.Checked += CheckBoxBankDataValid_CheckedChanged;
            CheckBoxBankDataValid.Unchecked += CheckBoxBankDataValid_CheckedChanged;
            TextBoxBankIBAN2.LostFocus += TextBoxBankIBAN2_LostFocus;
            CheckBoxBankData2Valid.Checked += CheckBoxBankData2Valid_CheckedChanged;
            CheckBoxBankData2Valid.Unchecked += CheckBoxBankData2Valid_CheckedChanged;

            Content = new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Content = root
            };
        }

        /// <summary>
        /// Row builds a new Grid and delegates to FillRow. For example, Row(label, textBox,
        /// unitLabel) gives three columns of widths 200, star and Auto, with the elements in that
        /// order.
        /// </summary>
        private static Grid Row(params UIElement[] elements)
        {
            // Only the Grid is new here; the elements themselves come from the caller.
            return FillRow(new Grid(), elements);
        }

        /// <summary>
        /// Lays out the elements left to right in one grid row. The first column is fixed at 200
        /// pixels, the second takes all remaining width, and every further element gets an Auto
        /// column sized to its content. Example with the five elements of the kickback row: the
        /// columns are 200, star, Auto, Auto, Auto, so the text box stretches and both buttons keep
        /// their natural width. Columns are added rather than reset, so calling this twice on the
        /// same grid doubles the column definitions.
        /// </summary>
        private static Grid FillRow(Grid grid, params UIElement[] elements)
        {
            // The 2-pixel top and bottom margin spaces adjacent rows; FillSection uses 5 for whole
            // sections.
            grid.Margin = new Thickness(0, 2, 0, 2);
            // The fixed width is what aligns every label column across all rows and sections,
            // because each row is its own Grid rather than sharing one.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200) });
            // One star unit with no other star columns means this column takes all the width left
            // after the 200-pixel and Auto columns.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // The loop starts at 2 because the first two columns are already defined. With two
            // elements or fewer it adds nothing, and the two base columns are still created even
            // if only one element is passed.
            for (int i = 2; i < elements.Length; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // The loop index doubles as the column index, so argument order decides horizontal
            // position.
            for (int i = 0; i < elements.Length; i++)
            {
                // VerticalAlignment belongs to FrameworkElement, not UIElement, so it is set only
                // after the type check. An element that is not a FrameworkElement would keep its
                // default alignment.
                if (elements[i] is FrameworkElement element)
                    element.VerticalAlignment = VerticalAlignment.Center;
                // Column i always exists here: two base columns plus one per element from index 2
                // on gives exactly elements.Length columns when there are at least two elements.
                Grid.SetColumn(elements[i], i);
                // A WPF element can have only one visual parent, so each element passed in must
                // not already be in another panel, or Add throws.
                grid.Children.Add(elements[i]);
            }
            // The same grid that came in is returned, which lets callers assign and add it in a
            // single expression.
            return grid;
        }

        /// <summary>
        /// Stacks the children vertically in argument order. It is used both for tab content and,
        /// through FillSection, inside section grids.
        /// </summary>
        private static StackPanel Section(params UIElement[] children)
        {
            var panel = new StackPanel();
            // Children are added as given; a null entry would make Add throw.
            foreach (var child in children)
                panel.Children.Add(child);
            return panel;
        }

        /// <summary>
        /// Wraps a vertical stack in the caller's Grid. The grid gets no row or column definitions,
        /// so the StackPanel fills its single cell. Using a caller-supplied Grid keeps a field
        /// reference to the whole section, header included.
        /// </summary>
        private static Grid FillSection(Grid grid, params UIElement[] children)
        {
            // A 5-pixel top and bottom margin sets sections apart more than the 2-pixel margin on
            // single rows.
            grid.Margin = new Thickness(0, 5, 0, 5);
            // Section is called here, so the children become grandchildren of the grid and are not
            // direct grid children.
            grid.Children.Add(Section(children));
            return grid;
        }

        /// <summary>
        /// Returns a bold header with its text unset; nothing in this method assigns it. The
        /// 5-pixel top and 2-pixel bottom margin keep it close to the rows beneath it.
        /// </summary>
        private static TextBlock NewHeader()
        {
            return new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(0, 5, 0, 2) };
        }

        /// <summary>
        /// A Border with no child and only a 1-pixel bottom edge draws a single gray horizontal
        /// line across the full width of the StackPanel.
        /// </summary>
        private static Border NewSeparator()
        {
            // A new Border is created on every call, which is required because one element cannot
            // appear twice in the tree.
            return new Border
            {
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(0, 0, 0, 1),
                Margin = new Thickness(0, 5, 0, 5)
            };
        }
    }
}
