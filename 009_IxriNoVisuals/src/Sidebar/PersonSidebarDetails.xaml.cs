/*
 * Fills a person sidebar of five expanders (definition, contact, details, payment and file
 * information) from one Person record and adapts it to the kind of person being shown. Initialize
 * has to run first. It stores the data collection and owner window in fields, translates every
 * expander header and label, relabels or collapses rows for the given PersonType, and then sets up
 * the embedded phone, e-mail, web and file controls. RenderExpanderContentDetails copies a Person
 * into the controls and stores it as the current person. EnableRestrictionChecks later maps that
 * person to an OwnerType and passes it, with one property key per control, to
 * RestrictionController. ResetExpanderContentDetails blanks every value control so that the next
 * record starts from empty boxes.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.CodeDom;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxriNo.Visuals.Sidebar
{
    /// <summary>
    /// Interaction logic for PersonSidebarDetails.xaml
    /// </summary>
    public partial class PersonSidebarDetails : UserControl
    {
        /// <summary>
        /// Data collection given to Initialize. The translation methods read it through this field,
        /// and it is passed on to every embedded child control.
        /// </summary>
        DataCollection _dataCollection;
        /// <summary>
        /// Owner window from Initialize. It is passed on only to the three phone-number controls.
        /// </summary>
        Window _owner;
        /// <summary>
        /// Person last given to RenderExpanderContentDetails, and null until a person is rendered.
        /// EnableRestrictionChecks reads its PersonType to choose the OwnerType.
        /// ResetExpanderContentDetails does not clear it, so after a reset it still refers to the
        /// previous person.
        /// </summary>
        Person _currentPerson;

        public PersonSidebarDetails()
        {
            // Builds the visual tree from the XAML. The named labels, boxes and child controls
            // used by every other method exist only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// Call this once after construction and before rendering; until it runs, _dataCollection
        /// is null and the child controls are not set up. personType decides which rows remain
        /// visible. No code here sets a collapsed row back to Visible, so a second call with
        /// another type keeps the rows hidden by the first call.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner, ICallingHandlerManager callingHandler, PersonType personType)
        {
            // Assigned before the translation calls below, because they read the field rather than
            // the parameter.
            this._dataCollection = dataCollection;

            this._owner = owner;


            // The general translations run first, so the per-type label text and collapsed rows
            // set next are not overwritten. Both run before the phone, e-mail, web and file
            // controls are initialized.
            this.TranslateControls();
            // Worked example for Customer: after both steps LabelCustomerNumber shows the
            // "FormCustomerNumber" text (set by both methods), LabelInternalAccount shows
            // "FormDebtorsNumber", and every row stays visible.
            this.AugmentSidebarForPersonType(personType);

            
            // The three phone controls receive the owner window and the calling handler. The
            // e-mail and web controls get only the data collection and the flag, and the file
            // control gets only the data collection.
            this.TextBoxTelUserControl.Initialize(this._dataCollection, this._owner, callingHandler, true);
            this.TextBoxTel2UserControl.Initialize(this._dataCollection, this._owner, callingHandler, true);
            this.TextBoxMobileUserControl.Initialize(this._dataCollection, this._owner, callingHandler, true);
            this.TextBoxEmailUserControl.Initialize(this._dataCollection, true);
            this.TextBoxWebAddressUserControl.Initialize(this._dataCollection, true);
            this.FileInformationUserControl.Initialize(this._dataCollection);
            
        }

        /// <summary>
        /// Adapts the sidebar to one PersonType in two stages. The first if/else chain swaps the
        /// text of the number and account labels, or hides the number row for User. The independent
        /// blocks after it collapse whole rows or the payment expander. A crew type with Value
        /// "CREW" goes through the first chain and all three later row blocks. An Agent type
        /// matches nothing in the first chain and only the last block, so its labels keep the
        /// general translations.
        /// </summary>
        private void AugmentSidebarForPersonType(PersonType personType)
        {
            // Translations
            CultureControls.InitializeCulture(this._dataCollection);
            // Repeats the culture set-up and translator lookup from TranslateControls with the
            // same data collection. The label keys set below replace the general ones that
            // TranslateControls applied.
            ControlTranslator translator = ControlTranslator.Instance(this._dataCollection);

            // Rename to "Personalnummer" if it's a Crew
            if (personType == PersonType.Crew)
            {
                // LabelInternalAccount gets its text only in these three branches, because
                // TranslateControls sets none for it. For User, Agent or any other type it keeps
                // whatever text it already has.
                translator.TranslateLabel(this.LabelCustomerNumber, "FormCrewNumber");
                translator.TranslateLabel(this.LabelInternalAccount, "FormAccount");
            }

            // Rename to "Kundennummer" if it's a Customer
            else if (personType == PersonType.Customer)
            {
                // Customer sets the number label to the same key TranslateControls already used,
                // and gives the account label the debtors key.
                translator.TranslateLabel(this.LabelCustomerNumber, "FormCustomerNumber");
                translator.TranslateLabel(this.LabelInternalAccount, "FormDebtorsNumber");
            }

            // Rename to "Lieferantennummer" if it's a Supplier
            else if (personType == PersonType.Supplier)
            {
                // Supplier uses its own pair of keys for the number and account labels, in the
                // same way as the two branches above.
                translator.TranslateLabel(this.LabelCustomerNumber, "FormSupplierNumber");
                translator.TranslateLabel(this.LabelInternalAccount, "FormVendorNumber");
            }

            // Hide CustomerNumber if is a User
            else if (personType == PersonType.User)
            {
                // For User the number row is hidden instead of relabelled. The
                // "FormCustomerNumber" text from TranslateControls therefore stays on a collapsed
                // label.
                LabelCustomerNumber.Visibility = Visibility.Collapsed;
                TextBoxCustomerNumber.Visibility = Visibility.Collapsed;
            }
            // Kundenseit
            if (personType != null)
            {
                // Crew and User both lose the customer-since row here. Customer, Supplier, Agent
                // and any other type keep it.
                if (personType == PersonType.Crew || personType == PersonType.User)
                {
                    LabelCustomerSince.Visibility = Visibility.Collapsed;
                    TextBoxCustomerSince.Visibility = Visibility.Collapsed;
                }
            }

            //if PersonType is Crew or User
            if (personType != null)
            {
                // Each label is collapsed together with its input so that neither is shown alone.
                // Crew and User also lose the VAT, advertising and fiscal-unity rows.
                if (personType == PersonType.Crew || personType == PersonType.User)
                {
                    LabelVAT.Visibility = Visibility.Collapsed;
                    TextBoxVAT.Visibility = Visibility.Collapsed;
                    LabelAdvertisingAllowed.Visibility = Visibility.Collapsed;
                    CheckBoxAdvertisingAllowed.Visibility = Visibility.Collapsed;
                    LabelCustomerIsFiscalUnity.Visibility = Visibility.Collapsed;
                    CheckBoxCustomerIsFiscalUnity.Visibility = Visibility.Collapsed;
                }
            }


            //if PersonType is Crew
            if (personType != null && personType.Value == "CREW")
            {
                // For Crew the payment expander itself stays visible. Among its rows, only
                // accounting and the first bank block (code, name, account number, IBAN, BIC,
                // holder, street, zip code, city, PayPal) remain. Every blocking, pricing,
                // discount, credit-limit and second-bank row is collapsed.
                LabelBlockCustomer.Visibility = Visibility.Collapsed;
                CheckBoxBlockCustomer.Visibility = Visibility.Collapsed;
                LabelCurrency.Visibility = Visibility.Collapsed;
                TextBoxCurrency.Visibility = Visibility.Collapsed;
                LabelPriceGroup.Visibility = Visibility.Collapsed;
                TextBoxPriceGroup.Visibility = Visibility.Collapsed;
                LabelTax.Visibility = Visibility.Collapsed;
                TextBoxTax.Visibility = Visibility.Collapsed;
                LabelShipping.Visibility = Visibility.Collapsed;
                TextBoxShipping.Visibility = Visibility.Collapsed;
                LabelPayment.Visibility = Visibility.Collapsed;
                TextBoxPayment.Visibility = Visibility.Collapsed;
                LabelTerms.Visibility = Visibility.Collapsed;
                TextBoxTerms.Visibility = Visibility.Collapsed;
                LabelCreditLimit.Visibility = Visibility.Collapsed;
                TextBoxCreditLimit.Visibility = Visibility.Collapsed;
                LabelDiscountMaterialRental.Visibility = Visibility.Collapsed;
                TextBoxDiscountMaterialRental.Visibility = Visibility.Collapsed;
                LabelDiscountMaterialSelling.Visibility = Visibility.Collapsed;
                TextBoxDiscountMaterialSelling.Visibility = Visibility.Collapsed;
                LabelDiscountConsumablesRental.Visibility = Visibility.Collapsed;
                TextBoxDiscountConsumablesRental.Visibility = Visibility.Collapsed;
                LabelDiscountStaffRental.Visibility = Visibility.Collapsed;
                TextBoxDiscountStaffRental.Visibility = Visibility.Collapsed;
                LabelDiscountTransportRental.Visibility = Visibility.Collapsed;
                TextBoxDiscountTransportRental.Visibility = Visibility.Collapsed;
                LabelBankBLZ2.Visibility = Visibility.Collapsed;
                TextBoxBankBLZ2.Visibility = Visibility.Collapsed;
                LabelBankName2.Visibility = Visibility.Collapsed;
                TextBoxBankName2.Visibility = Visibility.Collapsed;
                LabelBankAccountNumber2.Visibility = Visibility.Collapsed;
                TextBoxBankAccountNumber2.Visibility = Visibility.Collapsed;
                LabelBankIBAN2.Visibility = Visibility.Collapsed;
                TextBoxBankIBAN2.Visibility = Visibility.Collapsed;
                LabelBankBIC2.Visibility = Visibility.Collapsed;
                TextBoxBankBIC2.Visibility = Visibility.Collapsed;
                LabelBankOwner2.Visibility = Visibility.Collapsed;
                TextBoxBankOwner2.Visibility = Visibility.Collapsed;
                LabelBankStreet2.Visibility = Visibility.Collapsed;
                TextBoxBankStreet2.Visibility = Visibility.Collapsed;
                LabelBankZipcode2.Visibility = Visibility.Collapsed;
                TextBoxBankZipcode2.Visibility = Visibility.Collapsed;
                LabelBankCity2.Visibility = Visibility.Collapsed;
                TextBoxBankCity2.Visibility = Visibility.Collapsed;
                LabelPayPal2.Visibility = Visibility.Collapsed;
                TextBoxPayPal2.Visibility = Visibility.Collapsed;
            }

            //if PersonType is Agent
            if (personType != null && personType.Value == "AGENT")
            {
                // Agent collapses the whole payment expander instead of its rows. Collapsing a WPF
                // container hides all of its children without changing their own Visibility
                // values.
                ExpanderContentDetailsExpanderPayment.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Registers each detail label and input with RestrictionController, using the OwnerType of
        /// _currentPerson and the key of the Person property that the control shows. Both controls
        /// of a pair get the same key. For example, LabelInternalAccount and TextBoxInternalAccount
        /// both use "AccountNumber", which is the property RenderExpanderContentDetails writes into
        /// that box. Because it reads _currentPerson, the result depends on which person was
        /// rendered last.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            // Restrictions
            OwnerType ownerType = null;
            // PersonType values map to OwnerType as follows: CUSTOMER to Customer, AGENT to User,
            // CREW to Crew, SUPPLIER to Supplier. Any other value, a null PersonType or no current
            // person leaves ownerType null, and every call below then receives that null.
            if (this._currentPerson != null && this._currentPerson.PersonType != null && this._currentPerson.PersonType.Value == "CUSTOMER")
                ownerType = OwnerType.Customer;
            else if (this._currentPerson != null && this._currentPerson.PersonType != null && this._currentPerson.PersonType.Value == "AGENT")
                ownerType = OwnerType.User;
            else if (this._currentPerson != null && this._currentPerson.PersonType != null && this._currentPerson.PersonType.Value == "CREW")
                ownerType = OwnerType.Crew;
            else if (this._currentPerson != null && this._currentPerson.PersonType != null && this._currentPerson.PersonType.Value == "SUPPLIER")
                ownerType = OwnerType.Supplier;

            // ExpanderDefinition
            RestrictionController.EnableRestrictionChecks(this.LabelCompany, ownerType, "Company");
            // Label and input each get their own call with the shared key, so caption and box are
            // registered together for every field in the definition group.
            RestrictionController.EnableRestrictionChecks(this.TextBoxCompany, ownerType, "Company");
            RestrictionController.EnableRestrictionChecks(this.LabelName2, ownerType, "Name2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxName2, ownerType, "Name2");
            RestrictionController.EnableRestrictionChecks(this.StreetLabel, ownerType, "Street");
            RestrictionController.EnableRestrictionChecks(this.StreetTextBox, ownerType, "Street");
            RestrictionController.EnableRestrictionChecks(this.ZipcodeLabel, ownerType, "Zipcode");
            RestrictionController.EnableRestrictionChecks(this.ZipcodeTextBox, ownerType, "Zipcode");
            RestrictionController.EnableRestrictionChecks(this.CityLabel, ownerType, "City");
            RestrictionController.EnableRestrictionChecks(this.CityTextBox, ownerType, "City");
            RestrictionController.EnableRestrictionChecks(this.LabelCountry, ownerType, "Country");
            RestrictionController.EnableRestrictionChecks(this.TextBoxCountry, ownerType, "Country");
            RestrictionController.EnableRestrictionChecks(this.LabelAddressExtra, ownerType, "AddressAddition");
            RestrictionController.EnableRestrictionChecks(this.TextBoxAddressExtra, ownerType, "AddressAddition");
            RestrictionController.EnableRestrictionChecks(this.LabelAddressExtra2, ownerType, "AddressAddition2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxAddressExtra2, ownerType, "AddressAddition2");
            RestrictionController.EnableRestrictionChecks(this.LabelAddressExtra3, ownerType, "AddressAddition3");
            RestrictionController.EnableRestrictionChecks(this.TextBoxAddressExtra3, ownerType, "AddressAddition3");

            // ExpanderContact
            RestrictionController.EnableRestrictionChecks(this.LabelGender, ownerType, "Gender");
            RestrictionController.EnableRestrictionChecks(this.TextBoxgender, ownerType, "Gender");
            RestrictionController.EnableRestrictionChecks(this.LabelTitle, ownerType, "Title");
            RestrictionController.EnableRestrictionChecks(this.TextBoxTitle, ownerType, "Title");
            RestrictionController.EnableRestrictionChecks(this.LabelFirstname, ownerType, "Firstname");
            RestrictionController.EnableRestrictionChecks(this.TextBoxFirstname, ownerType, "Firstname");
            RestrictionController.EnableRestrictionChecks(this.LabelLastname, ownerType, "Lastname");
            RestrictionController.EnableRestrictionChecks(this.TextBoxLastname, ownerType, "Lastname");
            RestrictionController.EnableRestrictionChecks(this.LabelTel, ownerType, "Tel");
            // The phone, e-mail and web entries pass the whole user controls, not their inner
            // boxes. RenderExpanderContentDetails, by contrast, writes phone numbers into
            // TextBoxPhoneNumber directly.
            RestrictionController.EnableRestrictionChecks(this.TextBoxTelUserControl, ownerType, "Tel");
            RestrictionController.EnableRestrictionChecks(this.LabelTel2, ownerType, "Tel2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxTel2UserControl, ownerType, "Tel2");
            RestrictionController.EnableRestrictionChecks(this.LabelMobile, ownerType, "Mobile");
            RestrictionController.EnableRestrictionChecks(this.TextBoxMobileUserControl, ownerType, "Mobile");
            RestrictionController.EnableRestrictionChecks(this.LabelFax, ownerType, "Fax");
            RestrictionController.EnableRestrictionChecks(this.TextBoxFax, ownerType, "Fax");
            RestrictionController.EnableRestrictionChecks(this.LabelEmail, ownerType, "Email");
            RestrictionController.EnableRestrictionChecks(this.TextBoxEmailUserControl, ownerType, "Email");
            RestrictionController.EnableRestrictionChecks(this.LabelWebAddress, ownerType, "WebAddress");
            RestrictionController.EnableRestrictionChecks(this.TextBoxWebAddressUserControl, ownerType, "WebAddress");

            // ExpanderDetails
            RestrictionController.EnableRestrictionChecks(this.LabelCustomerNumber, ownerType, "CustomerNumber");
            // The details group uses the same pairing. The number key stays "CustomerNumber" even
            // when the label reads as a crew or supplier number.
            RestrictionController.EnableRestrictionChecks(this.TextBoxCustomerNumber, ownerType, "CustomerNumber");
            RestrictionController.EnableRestrictionChecks(this.LabelCustomerIsFiscalUnity, ownerType, "IsFiscalUnity");
            RestrictionController.EnableRestrictionChecks(this.CheckBoxCustomerIsFiscalUnity, ownerType, "IsFiscalUnity");
            RestrictionController.EnableRestrictionChecks(this.LabelCustomerGroup, ownerType, "PersonGroup");
            RestrictionController.EnableRestrictionChecks(this.TextBoxCustomerGroup, ownerType, "PersonGroup");
            RestrictionController.EnableRestrictionChecks(this.LabelExtra, ownerType, "Addition");
            RestrictionController.EnableRestrictionChecks(this.TextBoxExtra, ownerType, "Addition");
            RestrictionController.EnableRestrictionChecks(this.LabelExtra2, ownerType, "Addition2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxExtra2, ownerType, "Addition2");
            RestrictionController.EnableRestrictionChecks(this.LabelExtra3, ownerType, "Addition3");
            RestrictionController.EnableRestrictionChecks(this.TextBoxExtra3, ownerType, "Addition3");
            RestrictionController.EnableRestrictionChecks(this.LabelCustomerSince, ownerType, "CustomerSince");
            RestrictionController.EnableRestrictionChecks(this.TextBoxCustomerSince, ownerType, "CustomerSince");
            RestrictionController.EnableRestrictionChecks(this.LabelBirthday, ownerType, "Birthday");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBirthday, ownerType, "Birthday");
            RestrictionController.EnableRestrictionChecks(this.LabelSex, ownerType, "Sex");
            RestrictionController.EnableRestrictionChecks(this.TextBoxSex, ownerType, "Sex");
            RestrictionController.EnableRestrictionChecks(this.LabelInternalAccount, ownerType, "AccountNumber");
            RestrictionController.EnableRestrictionChecks(this.TextBoxInternalAccount, ownerType, "AccountNumber");
            RestrictionController.EnableRestrictionChecks(this.LabelVAT, ownerType, "VAT");
            RestrictionController.EnableRestrictionChecks(this.TextBoxVAT, ownerType, "VAT");
            RestrictionController.EnableRestrictionChecks(this.LabelAdvertisingAllowed, ownerType, "AdvertisingAllowed");
            RestrictionController.EnableRestrictionChecks(this.CheckBoxAdvertisingAllowed, ownerType, "AdvertisingAllowed");
            RestrictionController.EnableRestrictionChecks(this.LabelRegisterExtract, ownerType, "RegisterExtract");
            RestrictionController.EnableRestrictionChecks(this.TextBoxRegisterExtract, ownerType, "RegisterExtract");
            RestrictionController.EnableRestrictionChecks(this.LabelTaxIdCertificate, ownerType, "TaxIdCertificate");
            RestrictionController.EnableRestrictionChecks(this.TextBoxTaxIdCertificate, ownerType, "TaxIdCertificate");
            RestrictionController.EnableRestrictionChecks(this.LabelIdentificationCertificate, ownerType, "IdentificationCertificate");
            RestrictionController.EnableRestrictionChecks(this.TextBoxIdentificationCertificate, ownerType, "IdentificationCertificate");
            // TextBoxDetails is registered without a label; every other key in this method has a
            // label and an input.
            RestrictionController.EnableRestrictionChecks(this.TextBoxDetails, ownerType, "Details");

            // ExpanderPayment
            RestrictionController.EnableRestrictionChecks(this.LabelBlockCustomer, ownerType, "Block");
            // The payment group starts with the block check box. Its key "Block" is the name of
            // the bool property that Render assigns to that box.
            RestrictionController.EnableRestrictionChecks(this.CheckBoxBlockCustomer, ownerType, "Block");
            RestrictionController.EnableRestrictionChecks(this.LabelCurrency, ownerType, "Currency");
            RestrictionController.EnableRestrictionChecks(this.TextBoxCurrency, ownerType, "Currency");
            RestrictionController.EnableRestrictionChecks(this.LabelPriceGroup, ownerType, "PriceGroup");
            RestrictionController.EnableRestrictionChecks(this.TextBoxPriceGroup, ownerType, "PriceGroup");
            RestrictionController.EnableRestrictionChecks(this.LabelTax, ownerType, "Tax");
            RestrictionController.EnableRestrictionChecks(this.TextBoxTax, ownerType, "Tax");
            RestrictionController.EnableRestrictionChecks(this.LabelShipping, ownerType, "Shipping");
            RestrictionController.EnableRestrictionChecks(this.TextBoxShipping, ownerType, "Shipping");
            RestrictionController.EnableRestrictionChecks(this.LabelPayment, ownerType, "Payment");
            RestrictionController.EnableRestrictionChecks(this.TextBoxPayment, ownerType, "Payment");
            RestrictionController.EnableRestrictionChecks(this.LabelTerms, ownerType, "Terms");
            RestrictionController.EnableRestrictionChecks(this.TextBoxTerms, ownerType, "Terms");
            RestrictionController.EnableRestrictionChecks(this.LabelCreditLimit, ownerType, "CreditLimit");
            RestrictionController.EnableRestrictionChecks(this.TextBoxCreditLimit, ownerType, "CreditLimit");
            // Keys follow Person property names, not translation keys. The selling-discount row is
            // translated with "FormDiscountSellingMaterial" but registered as
            // "DiscountSaleMaterial", the property it displays.
            RestrictionController.EnableRestrictionChecks(this.LabelDiscountMaterialRental, ownerType, "DiscountRentalMaterial");
            RestrictionController.EnableRestrictionChecks(this.TextBoxDiscountMaterialRental, ownerType, "DiscountRentalMaterial");
            RestrictionController.EnableRestrictionChecks(this.LabelDiscountMaterialSelling, ownerType, "DiscountSaleMaterial");
            RestrictionController.EnableRestrictionChecks(this.TextBoxDiscountMaterialSelling, ownerType, "DiscountSaleMaterial");
            RestrictionController.EnableRestrictionChecks(this.LabelDiscountConsumablesRental, ownerType, "DiscountConsumables");
            RestrictionController.EnableRestrictionChecks(this.TextBoxDiscountConsumablesRental, ownerType, "DiscountConsumables");
            RestrictionController.EnableRestrictionChecks(this.LabelDiscountStaffRental, ownerType, "DiscountStaff");
            RestrictionController.EnableRestrictionChecks(this.TextBoxDiscountStaffRental, ownerType, "DiscountStaff");
            RestrictionController.EnableRestrictionChecks(this.LabelDiscountTransportRental, ownerType, "DiscountTransport");
            RestrictionController.EnableRestrictionChecks(this.TextBoxDiscountTransportRental, ownerType, "DiscountTransport");
            RestrictionController.EnableRestrictionChecks(this.LabelAccounting, ownerType, "Accounting");
            RestrictionController.EnableRestrictionChecks(this.TextBoxAccounting, ownerType, "Accounting");
            // Bank keys are property names as well, so LabelBankBLZ maps to "BankCode" and
            // LabelBankOwner maps to "BankAccountHolder".
            RestrictionController.EnableRestrictionChecks(this.LabelBankBLZ, ownerType, "BankCode");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankBLZ, ownerType, "BankCode");
            RestrictionController.EnableRestrictionChecks(this.LabelBankName, ownerType, "BankName");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankName, ownerType, "BankName");
            RestrictionController.EnableRestrictionChecks(this.LabelBankAccountNumber, ownerType, "BankAccountNumber");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankAccountNumber, ownerType, "BankAccountNumber");
            RestrictionController.EnableRestrictionChecks(this.LabelBankIBAN, ownerType, "BankIBAN");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankIBAN, ownerType, "BankIBAN");
            RestrictionController.EnableRestrictionChecks(this.LabelBankBIC, ownerType, "BankBIC");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankBIC, ownerType, "BankBIC");
            RestrictionController.EnableRestrictionChecks(this.LabelBankOwner, ownerType, "BankAccountHolder");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankOwner, ownerType, "BankAccountHolder");
            RestrictionController.EnableRestrictionChecks(this.LabelBankStreet, ownerType, "BankStreet");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankStreet, ownerType, "BankStreet");
            RestrictionController.EnableRestrictionChecks(this.LabelBankZipcode, ownerType, "BankZipcode");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankZipcode, ownerType, "BankZipcode");
            RestrictionController.EnableRestrictionChecks(this.LabelBankCity, ownerType, "BankCity");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankCity, ownerType, "BankCity");
            RestrictionController.EnableRestrictionChecks(this.LabelPayPal, ownerType, "BankPayPal");
            RestrictionController.EnableRestrictionChecks(this.TextBoxPayPal, ownerType, "BankPayPal");
            // The second bank block repeats the first with a trailing 2 on every key. For Crew
            // these rows are still registered, although AugmentSidebarForPersonType has collapsed
            // them.
            RestrictionController.EnableRestrictionChecks(this.LabelBankBLZ2, ownerType, "BankCode2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankBLZ2, ownerType, "BankCode2");
            RestrictionController.EnableRestrictionChecks(this.LabelBankName2, ownerType, "BankName2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankName2, ownerType, "BankName2");
            RestrictionController.EnableRestrictionChecks(this.LabelBankAccountNumber2, ownerType, "BankAccountNumber2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankAccountNumber2, ownerType, "BankAccountNumber2");
            RestrictionController.EnableRestrictionChecks(this.LabelBankIBAN2, ownerType, "BankIBAN2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankIBAN2, ownerType, "BankIBAN2");
            RestrictionController.EnableRestrictionChecks(this.LabelBankBIC2, ownerType, "BankBIC2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankBIC2, ownerType, "BankBIC2");
            RestrictionController.EnableRestrictionChecks(this.LabelBankOwner2, ownerType, "BankAccountHolder2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankOwner2, ownerType, "BankAccountHolder2");
            RestrictionController.EnableRestrictionChecks(this.LabelBankStreet2, ownerType, "BankStreet2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankStreet2, ownerType, "BankStreet2");
            RestrictionController.EnableRestrictionChecks(this.LabelBankZipcode2, ownerType, "BankZipcode2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankZipcode2, ownerType, "BankZipcode2");
            RestrictionController.EnableRestrictionChecks(this.LabelBankCity2, ownerType, "BankCity2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxBankCity2, ownerType, "BankCity2");
            RestrictionController.EnableRestrictionChecks(this.LabelPayPal2, ownerType, "BankPayPal2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxPayPal2, ownerType, "BankPayPal2");
        }

        /// <summary>
        /// Sets the general text of the five expander headers and of the labels from translation
        /// keys. Input controls are not touched. It runs before AugmentSidebarForPersonType, which
        /// overwrites a few captions for particular person types.
        /// </summary>
        private void TranslateControls()
        {
            // Translations
            CultureControls.InitializeCulture(this._dataCollection);
            // Each of the two translating methods initializes the culture and fetches the
            // translator itself, so each can run on its own once _dataCollection is set.
            ControlTranslator translator = ControlTranslator.Instance(this._dataCollection);

            // Expander headers
            translator.TranslateExpander(this.ExpanderContentDetailsExpanderDefinition, "ExpanderDefinition");
            // Header keys have no "Form" prefix, unlike every label key below.
            translator.TranslateExpander(this.ExpanderContentDetailsExpanderContact, "ExpanderContact");
            translator.TranslateExpander(this.ExpanderContentDetailsExpanderPayment, "ExpanderPayment");
            translator.TranslateExpander(this.ExpanderContentDetailsExpanderDetails, "ExpanderDetails");
            translator.TranslateExpander(this.ExpanderContentDetailsExpanderFileinformation, "ExpanderFileInformation");

            // Labels
            translator.TranslateLabel(this.LabelCompany, "FormCompany");
            translator.TranslateLabel(this.LabelName2, "FormName2");
            translator.TranslateLabel(this.StreetLabel, "FormStreet");
            translator.TranslateLabel(this.ZipcodeLabel, "FormZipcode");
            translator.TranslateLabel(this.CityLabel, "FormCity");
            translator.TranslateLabel(this.LabelCountry, "FormCountry");
            translator.TranslateLabel(this.LabelAddressExtra, "FormAddressAddition");
            translator.TranslateLabel(this.LabelAddressExtra2, "FormAddressAddition2");
            translator.TranslateLabel(this.LabelAddressExtra3, "FormAddressAddition3");
            translator.TranslateLabel(this.LabelGender, "FormGender");
            translator.TranslateLabel(this.LabelTitle, "FormTitle");
            translator.TranslateLabel(this.LabelFirstname, "FormFirstname");
            translator.TranslateLabel(this.LabelLastname, "FormLastname");
            translator.TranslateLabel(this.LabelTel, "FormTel");
            translator.TranslateLabel(this.LabelTel2, "FormTel2");
            translator.TranslateLabel(this.LabelMobile, "FormMobile");
            translator.TranslateLabel(this.LabelFax, "FormFax");
            translator.TranslateLabel(this.LabelEmail, "FormEmail");
            translator.TranslateLabel(this.LabelWebAddress, "FormWebAddress");

            // LabelCustomerNumber always starts with the customer key here. Crew and Supplier
            // later replace it, and User hides it.
            translator.TranslateLabel(this.LabelCustomerNumber, "FormCustomerNumber");
            translator.TranslateLabel(this.LabelCustomerIsFiscalUnity, "FormFiscalUnity");
            translator.TranslateLabel(this.LabelCustomerGroup, "FormPersonGroup");
            translator.TranslateLabel(this.LabelExtra, "FormPersonAddition");
            translator.TranslateLabel(this.LabelExtra2, "FormPersonAddition2");
            translator.TranslateLabel(this.LabelExtra3, "FormPersonAddition3");
            translator.TranslateLabel(this.LabelCustomerSince, "FormCustomerSince");
            translator.TranslateLabel(this.LabelBirthday, "FormBirthday");
            translator.TranslateLabel(this.LabelSex, "FormSex");
            translator.TranslateLabel(this.LabelVAT, "FormVAT");
            translator.TranslateLabel(this.LabelAdvertisingAllowed, "FormAdvertisingAllowed");
            translator.TranslateLabel(this.LabelRegisterExtract, "FormRegisterExtract");
            translator.TranslateLabel(this.LabelTaxIdCertificate, "FormTaxIdCertificate");
            translator.TranslateLabel(this.LabelIdentificationCertificate, "FormIdentificationCertificate");
            translator.TranslateLabel(this.LabelBlockCustomer, "FormBlock");
            translator.TranslateLabel(this.LabelCurrency, "FormCurrency");
            translator.TranslateLabel(this.LabelPriceGroup, "FormPriceGroup");
            translator.TranslateLabel(this.LabelTax, "FormTax");
            translator.TranslateLabel(this.LabelShipping, "FormShipping");
            translator.TranslateLabel(this.LabelPayment, "FormPayment");
            translator.TranslateLabel(this.LabelTerms, "FormTerms");
            translator.TranslateLabel(this.LabelCreditLimit, "FormCreditLimit");
            translator.TranslateLabel(this.LabelDiscountMaterialRental, "FormDiscountRentalMaterial");
            translator.TranslateLabel(this.LabelDiscountMaterialSelling, "FormDiscountSellingMaterial");
            translator.TranslateLabel(this.LabelDiscountConsumablesRental, "FormDiscountConsumables");
            translator.TranslateLabel(this.LabelDiscountStaffRental, "FormDiscountStaff");
            translator.TranslateLabel(this.LabelDiscountTransportRental, "FormDiscountTransport");
            translator.TranslateLabel(this.LabelAccounting, "FormAccounting");
            translator.TranslateLabel(this.LabelBankBLZ, "FormBankCode");
            translator.TranslateLabel(this.LabelBankName, "FormBankName");
            translator.TranslateLabel(this.LabelBankAccountNumber, "FormBankAccountNumber");
            translator.TranslateLabel(this.LabelBankIBAN, "FormBankIBAN");
            translator.TranslateLabel(this.LabelBankBIC, "FormBankBIC");
            translator.TranslateLabel(this.LabelBankOwner, "FormBankAccountHolder");
            // The first bank address rows reuse the general "FormStreet", "FormZipcode" and
            // "FormCity" keys of the postal address, so they carry the same captions.
            translator.TranslateLabel(this.LabelBankStreet, "FormStreet");
            translator.TranslateLabel(this.LabelBankZipcode, "FormZipcode");
            translator.TranslateLabel(this.LabelBankCity, "FormCity");
            translator.TranslateLabel(this.LabelPayPal, "FormBankPayPal");
            translator.TranslateLabel(this.LabelBankBLZ2, "FormBankCode2");
            translator.TranslateLabel(this.LabelBankName2, "FormBankName2");
            translator.TranslateLabel(this.LabelBankAccountNumber2, "FormBankAccountNumber2");
            translator.TranslateLabel(this.LabelBankIBAN2, "FormBankIBAN2");
            translator.TranslateLabel(this.LabelBankBIC2, "FormBankBIC2");
            translator.TranslateLabel(this.LabelBankOwner2, "FormBankAccountHolder2");
            // The second bank address uses "FormStreet2", "FormZipcode2" and "FormCity2" instead
            // of bank-specific keys, following the trailing 2 of the other second-block labels.
            translator.TranslateLabel(this.LabelBankStreet2, "FormStreet2");
            translator.TranslateLabel(this.LabelBankZipcode2, "FormZipcode2");
            translator.TranslateLabel(this.LabelBankCity2, "FormCity2");
            translator.TranslateLabel(this.LabelPayPal2, "FormBankPayPal2");
        }

        /// <summary>
        /// Blanks every value that RenderExpanderContentDetails shows: text boxes get empty
        /// strings, check boxes get false, and the file-information control gets a null storable.
        /// Render writes several boxes only when the source value is present (gender, title, person
        /// group, dates, certificates, currency, price group, tax, shipping, payment, terms,
        /// accounting). Calling this first keeps a previous person's text out of those boxes.
        /// _currentPerson is left unchanged.
        /// </summary>
        public void ResetExpanderContentDetails()
        {
            // Detaches the person from the e-mail control before its address is cleared below.
            // This is the reverse of Render, which sets the person before the address.
            this.TextBoxEmailUserControl.CurrentPerson = null;

            // Clears the definition group first, then contact, details and payment, in the same
            // order Render fills them.
            this.TextBoxCompany.Text = string.Empty;
            this.TextBoxName2.Text = string.Empty;
            this.StreetTextBox.Text = string.Empty;
            this.CityTextBox.Text = string.Empty;
            this.ZipcodeTextBox.Text = string.Empty;
            this.TextBoxCountry.Text = string.Empty;
            this.TextBoxAddressExtra.Text = string.Empty;
            this.TextBoxAddressExtra2.Text = string.Empty;
            this.TextBoxAddressExtra3.Text = string.Empty;
            this.TextBoxgender.Text = string.Empty;
            this.TextBoxTitle.Text = string.Empty;
            this.TextBoxFirstname.Text = string.Empty;
            this.TextBoxLastname.Text = string.Empty;
            // Phone numbers are cleared through each control's inner TextBoxPhoneNumber, the same
            // box that Render fills.
            this.TextBoxTelUserControl.TextBoxPhoneNumber.Text = string.Empty;
            this.TextBoxTel2UserControl.TextBoxPhoneNumber.Text = string.Empty;
            this.TextBoxMobileUserControl.TextBoxPhoneNumber.Text = string.Empty;
            this.TextBoxFax.Text = string.Empty;
            // E-mail and web address are cleared through the controls' Email and WebAddress
            // properties, not through an inner box.
            this.TextBoxEmailUserControl.Email = string.Empty;
            this.TextBoxWebAddressUserControl.WebAddress = string.Empty;

            this.TextBoxCustomerNumber.Text = string.Empty;
            // Check boxes are set to false, not null, so they show as unchecked rather than
            // indeterminate.
            this.CheckBoxCustomerIsFiscalUnity.IsChecked = false;
            this.TextBoxCustomerGroup.Text = string.Empty;
            this.TextBoxExtra.Text = string.Empty;
            this.TextBoxExtra2.Text = string.Empty;
            this.TextBoxExtra3.Text = string.Empty;
            this.TextBoxCustomerSince.Text = string.Empty;
            this.TextBoxBirthday.Text = string.Empty;
            this.TextBoxSex.Text = string.Empty;
            this.TextBoxInternalAccount.Text = string.Empty;
            this.TextBoxVAT.Text = string.Empty;
            this.CheckBoxAdvertisingAllowed.IsChecked = false;
            this.TextBoxRegisterExtract.Text = string.Empty;
            this.TextBoxTaxIdCertificate.Text = string.Empty;
            this.TextBoxIdentificationCertificate.Text = string.Empty;
            this.TextBoxDetails.Text = string.Empty;

            this.CheckBoxBlockCustomer.IsChecked = false;
            this.TextBoxCurrency.Text = string.Empty;
            this.TextBoxPriceGroup.Text = string.Empty;
            this.TextBoxTax.Text = string.Empty;
            this.TextBoxShipping.Text = string.Empty;
            this.TextBoxPayment.Text = string.Empty;
            this.TextBoxTerms.Text = string.Empty;
            this.TextBoxCreditLimit.Text = string.Empty;
            this.TextBoxDiscountMaterialRental.Text = string.Empty;
            this.TextBoxDiscountMaterialSelling.Text = string.Empty;
            this.TextBoxDiscountConsumablesRental.Text = string.Empty;
            this.TextBoxDiscountStaffRental.Text = string.Empty;
            this.TextBoxDiscountTransportRental.Text = string.Empty;
            this.TextBoxAccounting.Text = string.Empty;
            this.TextBoxBankBLZ.Text = string.Empty;
            this.TextBoxBankAccountNumber.Text = string.Empty;
            this.TextBoxBankName.Text = string.Empty;
            this.TextBoxBankIBAN.Text = string.Empty;
            this.TextBoxBankBIC.Text = string.Empty;
            this.TextBoxBankOwner.Text = string.Empty;
            this.TextBoxBankStreet.Text = string.Empty;
            this.TextBoxBankZipcode.Text = string.Empty;
            this.TextBoxBankCity.Text = string.Empty;
            this.TextBoxPayPal.Text = string.Empty;
            this.TextBoxBankBLZ2.Text = string.Empty;
            this.TextBoxBankAccountNumber2.Text = string.Empty;
            this.TextBoxBankName2.Text = string.Empty;
            this.TextBoxBankIBAN2.Text = string.Empty;
            this.TextBoxBankBIC2.Text = string.Empty;
            this.TextBoxBankOwner2.Text = string.Empty;
            this.TextBoxBankStreet2.Text = string.Empty;
            this.TextBoxBankZipcode2.Text = string.Empty;
            this.TextBoxBankCity2.Text = string.Empty;
            this.TextBoxPayPal2.Text = string.Empty;

            // Passes null where Render passes the person, so the file-information control is left
            // with no storable.
            this.FileInformationUserControl.DisplayFileInformationForStorable(null);
        }

        /// <summary>
        /// Copies one Person into the sidebar and records it as _currentPerson. person must not be
        /// null, because its members are read without a check. Dates use the ShortDateFormat from
        /// the dataCollection argument, not from the field set by Initialize. Several boxes are
        /// written only when their source value exists, so callers switching between persons should
        /// run ResetExpanderContentDetails first.
        /// </summary>
        public void RenderExpanderContentDetails(DataCollection dataCollection, Person person)
        {
            // Stored first, so that EnableRestrictionChecks sees this person's type whenever it
            // runs.
            this._currentPerson = person;

            // The e-mail control receives the person itself, as well as the address assigned
            // further down.
            this.TextBoxEmailUserControl.CurrentPerson = person;

            //ExpanderDefinition
            this.TextBoxCompany.Text = person.Company;
            // Plain string properties are assigned as they are; a null value passes straight into
            // Text.
            this.TextBoxName2.Text = person.Name2;
            this.StreetTextBox.Text = person.Street;
            this.CityTextBox.Text = person.City;
            this.ZipcodeTextBox.Text = person.Zipcode;
            // A present Country is shown through ToString, and a null one becomes an empty string.
            // Unlike gender and title, the box is overwritten in both cases.
            this.TextBoxCountry.Text = person.Country != null ? person.Country.ToString() : string.Empty;

            this.TextBoxAddressExtra.Text = person.AddressAddition;
            this.TextBoxAddressExtra2.Text = person.AddressAddition2;
            this.TextBoxAddressExtra3.Text = person.AddressAddition3;

            //ExpanderContact
            if (person.Gender != null)
            {
                // Gender, title and person group are written only when set. When they are null,
                // the box keeps its earlier text, which ResetExpanderContentDetails has cleared
                // beforehand.
                this.TextBoxgender.Text = person.Gender.ToString();
            }

            if (person.Title != null)
            {
                this.TextBoxTitle.Text = person.Title.ToString();
            }

            this.TextBoxFirstname.Text = person.Firstname;
            this.TextBoxLastname.Text = person.Lastname;

            // Phone values go into each control's inner TextBoxPhoneNumber directly rather than
            // through a property, which matches Reset.
            this.TextBoxTelUserControl.TextBoxPhoneNumber.Text = person.Tel;
            this.TextBoxTel2UserControl.TextBoxPhoneNumber.Text = person.Tel2;
            this.TextBoxMobileUserControl.TextBoxPhoneNumber.Text = person.Mobile;
            this.TextBoxFax.Text = person.Fax;
            // E-mail and web address go through the Email and WebAddress properties of their
            // controls.
            this.TextBoxEmailUserControl.Email = person.Email;
            this.TextBoxWebAddressUserControl.WebAddress = person.WebAddress;

            // ExpanderDetails
            this.TextBoxCustomerNumber.Text = person.CustomerNumber;
            // IsChecked takes a nullable bool, so the person's flag is assigned directly, whether
            // it is bool or bool?.
            this.CheckBoxCustomerIsFiscalUnity.IsChecked = person.IsFiscalUnity;
            if (person.PersonGroup != null)
            {
                // ToString on the person group gives the displayed text; Currency and PriceGroup
                // below use DisplayName instead.
                this.TextBoxCustomerGroup.Text = person.PersonGroup.ToString();
            }
            this.TextBoxExtra.Text = person.Addition;
            this.TextBoxExtra2.Text = person.Addition2;
            this.TextBoxExtra3.Text = person.Addition3;
            if (person.CustomerSince.HasValue)
            {
                // HasValue guards this assignment, so the ?. never meets null here, and an empty
                // date leaves the box unchanged. The pattern comes from configuration; for
                // example, "dd.MM.yyyy" gives a two-digit day, a two-digit month and a four-digit
                // year separated by dots.
                this.TextBoxCustomerSince.Text = person.CustomerSince?.ToString(dataCollection.Configuration.DateFormat.ShortDateFormat);
            }
            if (person.Birthday.HasValue)
            {
                this.TextBoxBirthday.Text = person.Birthday?.ToString(dataCollection.Configuration.DateFormat.ShortDateFormat);
            }
            // Sex, unlike gender, is assigned without a guard through ?., so a null value replaces
            // the old text instead of leaving it in place.
            this.TextBoxSex.Text = person.Sex?.ToString();
            this.TextBoxInternalAccount.Text = person.AccountNumber;
            this.TextBoxVAT.Text = person.VAT;
            this.CheckBoxAdvertisingAllowed.IsChecked = person.AdvertisingAllowed;
            // Only the Filename of each certificate is shown. A missing certificate leaves its box
            // as it was.
            if (person.RegisterExtract != null) this.TextBoxRegisterExtract.Text = person.RegisterExtract.Filename;
            if (person.TaxIDCertificate != null) this.TextBoxTaxIdCertificate.Text = person.TaxIDCertificate.Filename;
            if (person.IdentificationCertificate != null) this.TextBoxIdentificationCertificate.Text = person.IdentificationCertificate.Filename;
            this.TextBoxDetails.Text = person.Details;

            // ExpanderPayment
            this.CheckBoxBlockCustomer.IsChecked = person.Block;
            // Currency and price group show DisplayName, while tax, shipping, payment, terms and
            // accounting use ToString. Each is written only when it is not null.
            if (person.Currency != null) this.TextBoxCurrency.Text = person.Currency.DisplayName;
            if (person.PriceGroup != null) this.TextBoxPriceGroup.Text = person.PriceGroup.DisplayName;
            if (person.Tax != null) this.TextBoxTax.Text = person.Tax.ToString();
            if (person.Shipping != null) this.TextBoxShipping.Text = person.Shipping.ToString();
            if (person.Payment != null) this.TextBoxPayment.Text = person.Payment.ToString();
            if (person.Terms != null) this.TextBoxTerms.Text = person.Terms.ToString();
            // CreditLimit.ToString runs without a null check. A null reference would throw here,
            // while an empty nullable value type gives an empty string.
            this.TextBoxCreditLimit.Text = person.CreditLimit.ToString();
            // Convert.ToString returns an empty string for a null object and otherwise formats
            // with the current culture; for example, a decimal 2.5 becomes "2,5" under a German
            // culture.
            this.TextBoxDiscountMaterialRental.Text = Convert.ToString(person.DiscountRentalMaterial);
            this.TextBoxDiscountMaterialSelling.Text = Convert.ToString(person.DiscountSaleMaterial);
            this.TextBoxDiscountConsumablesRental.Text = Convert.ToString(person.DiscountConsumables);
            this.TextBoxDiscountStaffRental.Text = Convert.ToString(person.DiscountStaff);
            this.TextBoxDiscountTransportRental.Text = Convert.ToString(person.DiscountTransport);
            if (person.Accounting != null) this.TextBoxAccounting.Text = person.Accounting.ToString();
            // Bank details are plain strings copied as they are, first block and then second
            // block. Unlike the guarded fields, they overwrite the boxes even when null.
            this.TextBoxBankBLZ.Text = person.BankCode;
            this.TextBoxBankAccountNumber.Text = person.BankAccountNumber;
            this.TextBoxBankName.Text = person.BankName;
            this.TextBoxBankIBAN.Text = person.BankIBAN;
            this.TextBoxBankBIC.Text = person.BankBIC;
            this.TextBoxBankOwner.Text = person.BankAccountHolder;
            this.TextBoxBankStreet.Text = person.BankStreet;
            this.TextBoxBankZipcode.Text = person.BankZipcode;
            this.TextBoxBankCity.Text = person.BankCity;
            this.TextBoxPayPal.Text = person.BankPayPal;
            this.TextBoxBankBLZ2.Text = person.BankCode2;
            this.TextBoxBankAccountNumber2.Text = person.BankAccountNumber2;
            this.TextBoxBankName2.Text = person.BankName2;
            this.TextBoxBankIBAN2.Text = person.BankIBAN2;
            this.TextBoxBankBIC2.Text = person.BankBIC2;
            this.TextBoxBankOwner2.Text = person.BankAccountHolder2;
            this.TextBoxBankStreet2.Text = person.BankStreet2;
            this.TextBoxBankZipcode2.Text = person.BankZipcode2;
            this.TextBoxBankCity2.Text = person.BankCity2;
            this.TextBoxPayPal2.Text = person.BankPayPal2;
            // Hands the person itself to the file-information control, the counterpart of the null
            // passed by ResetExpanderContentDetails.
            this.FileInformationUserControl.DisplayFileInformationForStorable(person);
        }
    }
}
