/*
 * A WPF user control that edits the general data of one person record, such as a customer,
 * supplier, crew member or agent, and copies that data to and from a Person object. Initialize
 * must run first: it stores the shared data collection, owner window, person type and variation,
 * fills the lookup lists, binds the create commands, translates labels and finally sets
 * _isInitialized. The host then calls HandleVisibilitiesForType or HandleAdvancedVisibilities to
 * hide or move rows and apply restriction and required-field marks. After that, AugmentForm loads
 * a person into the controls, FormIsValid checks the entries and may generate an account number,
 * and Save writes the controls back. Change handlers share _isInitialized, which suppresses side
 * effects during setup, and _lastPositiveVatCheck, which holds the three-state VAT check result
 * shown by RenderVatCheck.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.Visuals.Handler
{
    public partial class PersonHandlerGeneralUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Public per-instance commands for the five "create new lookup item" buttons.
        /// HandleCommandBindings pairs each one with a handler that opens a dialog and with a
        /// CanExecute check on the user's CREATE right, so a button is disabled for users without
        /// that right.
        /// </summary>
        public RoutedCommand CommandNewGroup = new RoutedCommand();
        public RoutedCommand CommandNewSalutation = new RoutedCommand();
        public RoutedCommand CommandNewTitle = new RoutedCommand();
        public RoutedCommand CommandNewAssignment = new RoutedCommand();
        public RoutedCommand CommandNewLegalForm = new RoutedCommand();

        /// <summary>
        /// The shared data collection passed to Initialize. Most members read settings, lookups or
        /// the current user from it, so they can only run after Initialize has stored it.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// The window that every dialog opened from this control receives as its Owner, so those
        /// dialogs appear modal above the hosting window.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Factory for the person chooser dialog. It may be null, and in that case the
        /// choose-person-number button does nothing.
        /// </summary>
        private IPersonChooseManager _personChooseManager;
        /// <summary>
        /// Decides the labels, visible rows, validation messages and number generators. It is
        /// compared both with the shared PersonType values and by its Value string, for example
        /// "CUSTOMER" or "AGENT".
        /// </summary>
        private PersonType _personType;
        /// <summary>
        /// When this is PersonVariation.Company, the birthday field is labelled and
        /// restriction-checked as a founding date ("Established") instead of a birthday.
        /// </summary>
        private PersonVariation _personVariation;
        /// <summary>
        /// Stays false until the last line of Initialize. The newsletter, VAT and assignment change
        /// handlers check it, so values set while the form is being built do not trigger their side
        /// effects. AugmentForm also lowers it briefly while it loads the VAT text.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Three-state VAT check result. Null means not checked (yellow), DateTime.MinValue means
        /// the last check failed (red), and any other value is the time of the last successful
        /// check (green, with the date shown). AugmentForm loads it from the person and Save writes
        /// it back.
        /// </summary>
        private DateTime? _lastPositiveVatCheck;
        /// <summary>
        /// The person most recently loaded by AugmentForm. The VAT validation handler uses it as
        /// both source and target of the history entry it records.
        /// </summary>
        private Person _currentPerson = null;

        /// <summary>
        /// Filled through a ref parameter when a new person number is generated, so the generator
        /// can hand back the number object it used. It stays null until the generate-number image
        /// has been used.
        /// </summary>
        private GenericNumber _genericNumber;
        /// <summary>
        /// Read-only view of _genericNumber for the host, which can use it after the
        /// generate-number image has been used.
        /// </summary>
        public GenericNumber GenericNumber
        {
            get { return this._genericNumber; }
        }

        /// <summary>
        /// The raw current text of the account number box, which can differ from the stored value
        /// of the person until Save runs.
        /// </summary>
        public string AccountNumber
        {
            get { return this.TextBoxAccountNumber.Text; }
        }

        /// <summary>
        /// Only builds the XAML-defined controls. Initialize must be called before any other
        /// member, because they rely on the fields it sets.
        /// </summary>
        public PersonHandlerGeneralUserControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Raised from DatePickerBirthday_SelectedDateChanged with the new nullable date. That
        /// handler does not check _isInitialized, so dates set by code are forwarded as well.
        /// </summary>
        public event DateTimeChangedEventHandler BirthDayChanged;
        /// <summary>
        /// Raised when the assignment selection changes, but only after Initialize has completed.
        /// It carries the selected Assignment, or null when nothing is selected.
        /// </summary>
        public event AssignmentChangedEventHandler AssignmentChanged;

        /// <summary>
        /// Sets CanExecute from UserRightsController using the configuration, the current user's
        /// combined rights bitmask, a rights container name and a right name. WPF re-queries
        /// CanExecute, so the bound buttons enable or disable themselves to match the result.
        /// </summary>
        private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                userRightsContainerValue, userRightsValue);
        }

        /// <summary>
        /// Creates one CommandBinding per create command. Each binding joins the command, the
        /// handler that opens the create dialog, and a rights check for the matching container with
        /// the right "CREATE". The bindings are added to this control's CommandBindings so commands
        /// raised by its child buttons reach them, and assigning Command to each button ties its
        /// enabled state to CanExecute. Initialize calls this once, and each further call would add
        /// another set of bindings.
        /// </summary>
        private void HandleCommandBindings()
        {
            // The dialog handlers take RoutedEventArgs, so through delegate contravariance they
            // also convert to ExecutedRoutedEventHandler and can serve as the Executed handler of
            // a command.
            var commandBindingNewGroup = new CommandBinding(CommandNewGroup, ImageNewCustomerGroup_MouseLeftButtonDown,
                                                            (s, e) => CheckRights(e, "PERSONGROUP", "CREATE"));
            this.CommandBindings.Add(commandBindingNewGroup);
            this.ImageNewCustomerGroup.Command = CommandNewGroup;

            var commandBindingNewSalutation = new CommandBinding(CommandNewSalutation, ButtonNewSalutation_Click,
                                                                 (s, e) => CheckRights(e, "SALUTATION", "CREATE"));
            this.CommandBindings.Add(commandBindingNewSalutation);
            this.ButtonNewSalutation.Command = CommandNewSalutation;

            var commandBindingNewTitle = new CommandBinding(CommandNewTitle, ImageNewTitle_MouseLeftButtonDown,
                                                            (s, e) => CheckRights(e, "TITLE", "CREATE"));
            this.CommandBindings.Add(commandBindingNewTitle);
            this.ButtonNewTitle.Command = CommandNewTitle;

            var commandBindingNewAssignment = new CommandBinding(CommandNewAssignment, ImageNewAssignment_MouseLeftButtonDown,
                                                                 (s, e) => CheckRights(e, "ASSIGNMENT", "CREATE"));
            this.CommandBindings.Add(commandBindingNewAssignment);
            this.ButtonNewAssignment.Command = CommandNewAssignment;

            var commandBindingNewLegalForm = new CommandBinding(CommandNewLegalForm, ImageNewLegalForm_MouseLeftButtonDown,
                                                                 (s, e) => CheckRights(e, "LEGALFORM", "CREATE"));
            this.CommandBindings.Add(commandBindingNewLegalForm);
            this.ButtonNewLegalForm.Command = CommandNewLegalForm;
        }

        /// <summary>
        /// The order of steps matters here. The fields are stored first because
        /// UpdateAllItemSources reads _dataCollection and _personType. The client list is filled
        /// before the assignment list is built from it. The country list is filled before the
        /// client's country is preselected, because that selection checks Items.Contains.
        /// _isInitialized is set last, so handlers ignore everything this method changes.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner, IPersonChooseManager personChooseManager, ICallingHandlerManager callingHandlerManager,
            PersonType personType, PersonVariation personVariation)
        {
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._personChooseManager = personChooseManager;
            this._personType = personType;
            this._personVariation = personVariation;

            // Only clients linked to the current user can be chosen. The box is read through
            // SelectedItems, so a person may belong to several clients, and several methods below
            // treat exactly one selected client differently from zero or many.
            this.ComboBoxClient.ItemsSource = dataCollection.CurrentUser.PersonClients.Select(p => p.Client);

            // The three phone controls get the calling handler manager so they can work with phone
            // calls. The final false is passed to every phone, email and web control alike.
            this.TextBoxTelUserControl.Initialize(dataCollection, this._owner, callingHandlerManager, false);
            this.TextBoxTel2UserControl.Initialize(dataCollection, this._owner, callingHandlerManager, false);
            this.TextBoxMobileUserControl.Initialize(dataCollection, this._owner, callingHandlerManager
                , false);
            this.TextBoxEmailUserControl.Initialize(dataCollection, false);
            this.TextBoxWebAddressUserControl.Initialize(dataCollection, false);

            // The three document pickers are set up for documents owned by a person, with no
            // document selected yet. AugmentForm later sets their SelectedDocument.
            TaxIdCertificateDocumentUserControl.Initialize(_dataCollection, this._owner, OwnerType.Person, null);
            RegisterExtractDocumentUserControl.Initialize(_dataCollection, this._owner, OwnerType.Person, null);
            IdentificationCertificateDocumentUserControl.Initialize(_dataCollection, this._owner, OwnerType.Person, null);

            this.FileInformationUserControl.Initialize(dataCollection);
            // Fills the country, salutation, title, person group, assignment and sex lists, so the
            // later preselection and AugmentForm's Items.Contains checks have items to compare
            // against.
            this.UpdateAllItemSources();
            this.HandleCommandBindings();
            Translate(dataCollection);

            // The language list comes from the static DataCollection.CurrentInstance, not from the
            // dataCollection argument. The configured default UI language is preselected, and
            // AugmentForm replaces it with the person's own language.
            this.DocumentLanguageComboBox.ItemsSource = DataCollection.CurrentInstance.Languages;
            this.DocumentLanguageComboBox.SelectedItem = _dataCollection.IxriNoSettings.DefaultUILanguage;

            // Builds the assignment list again from whatever clients are selected at this point.
            this.UpdateAssignmentItemSources();

            // The current client's country is preselected only when it exists in the country list,
            // so the combo box is never asked to select an item it does not contain.
            if (_dataCollection.CurrentClient.Country != null && this.ComboBoxCountry.Items.Contains(_dataCollection.CurrentClient.Country))
            {
                this.ComboBoxCountry.SelectedItem = _dataCollection.CurrentClient.Country;
            }

            // New records default to today as their customer-since date. AugmentForm overwrites
            // this with the stored date, which may be null.
            this.DatePickerCustomerSince.SelectedDate = DateTime.Now;


            // Bold labels mark the two fields that FormIsValid requires when
            // AdvancedPersonValidation is on, namely email and telephone.
            if (dataCollection.IxriNoSettings.AdvancedPersonValidation)
            {
                this.LabelEmail.FontWeight = FontWeights.Bold;
                this.LabelTel.FontWeight = FontWeights.Bold;
            }

            // Marks the account number as required, matching the RequireAccountNumber check in
            // FormIsValid.
            if (dataCollection.IxriNoSettings.RequireAccountNumber)
            {
                this.LabelAccountNumber.FontWeight = FontWeights.Bold;
            }

            // Only one branch of this chain applies. If the account number must equal the person
            // number, the box is disabled because TextBoxPersonNumber_TextChanged copies the value
            // into it. Otherwise, generic account numbering shows the generate button for
            // customers and suppliers. Only when neither setting applies do customers get the
            // master-account checkbox and chooser. Example: a customer with
            // UseGenericAccountNumber on sees the generate button but no master-account controls.
            if (dataCollection.IxriNoSettings.SetAccountNumberEqualToCustomerNumber)
            {
                //Take Customer number
                this.TextBoxAccountNumber.IsEnabled = false;
            }
            else if (dataCollection.IxriNoSettings.UseGenericAccountNumber && personType.Value.In(new[] { "CUSTOMER", "SUPPLIER" }))
            {
                //Display the automaticaly button
                this.ImageNewAccountNumber.Visibility = Visibility.Visible;
            }
            else if (personType.Value.In(new[] { "CUSTOMER" }))
            {
                //Visualize Master number attributes only for Customers
                this.CheckBoxIsMasterAccount.Visibility = Visibility.Visible;
                this.ButtonSelectMasterDebtorNumber.Visibility = Visibility.Visible;
            }

            // Stops manual typing of the person number, so a number can only come from the
            // generate or choose images.
            if (dataCollection.IxriNoSettings.OnlyNextPersonNumberButton)
            {
                this.TextBoxPersonNumber.IsEnabled = false;
            }

            this.ComboBoxDefaultClient.ItemsSource = dataCollection.Clients;

            // Legal forms are listed sorted by name. ImageNewLegalForm_MouseLeftButtonDown
            // rebuilds the list with the same expression after a new form is created.
            this.ComboBoxLegalForm.ItemsSource = dataCollection.LegalForms.Values.ToList().OrderBy(l => l.Name);

            // A new form starts in the "not checked" state, which RenderVatCheck shows in yellow
            // with an empty date.
            this._lastPositiveVatCheck = null;
            this.RenderVatCheck();

            // Set as the final step, so the handlers that check this flag have ignored every
            // programmatic change made above.
            this._isInitialized = true;
        }

        /// <summary>
        /// Passes each label and its input control to RestrictionController under a shared field
        /// key, so both elements of a field receive the same restriction for the given owner type.
        /// The owner type can be null for person types that GetOwnerType does not map.
        /// </summary>
        private void EnableRestrictionChecks(OwnerType ownerType)
        {
            RestrictionController.EnableRestrictionChecks(this.LabelClient, ownerType, "Client");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxClient, ownerType, "Client");
            RestrictionController.EnableRestrictionChecks(this.LabelCompany, ownerType, "Company");
            RestrictionController.EnableRestrictionChecks(this.TextBoxCompany, ownerType, "Company");
            RestrictionController.EnableRestrictionChecks(this.LabelName2, ownerType, "Name2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxName2, ownerType, "Name2");
            RestrictionController.EnableRestrictionChecks(this.LabelStreet, ownerType, "Street");
            RestrictionController.EnableRestrictionChecks(this.TextBoxStreet, ownerType, "Street");
            RestrictionController.EnableRestrictionChecks(this.LabelZipcode, ownerType, "Zipcode");
            RestrictionController.EnableRestrictionChecks(this.TextBoxZipcode, ownerType, "Zipcode");
            RestrictionController.EnableRestrictionChecks(this.LabelCity, ownerType, "City");
            RestrictionController.EnableRestrictionChecks(this.TextBoxCity, ownerType, "City");
            RestrictionController.EnableRestrictionChecks(this.LabelAssignment, ownerType, "Assignment");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxAssignment, ownerType, "Assignment");
            RestrictionController.EnableRestrictionChecks(this.ButtonNewAssignment, ownerType, "Assignment");
            RestrictionController.EnableRestrictionChecks(this.LabelCountry, ownerType, "Country");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxCountry, ownerType, "Country");
            RestrictionController.EnableRestrictionChecks(this.LabelAddressExtra, ownerType, "AddressAddition");
            RestrictionController.EnableRestrictionChecks(this.TextBoxAddressExtra, ownerType, "AddressAddition");
            RestrictionController.EnableRestrictionChecks(this.LabelAddressExtra2, ownerType, "AddressAddition2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxAddressExtra2, ownerType, "AddressAddition2");
            RestrictionController.EnableRestrictionChecks(this.LabelAddressExtra3, ownerType, "AddressAddition3");
            RestrictionController.EnableRestrictionChecks(this.TextBoxAddressExtra3, ownerType, "AddressAddition3");
            
            RestrictionController.EnableRestrictionChecks(this.LabelGender, ownerType, "Gender");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxGender, ownerType, "Gender");
            // The salutation create button shares the "Gender" key because the salutation list is
            // ComboBoxGender.
            RestrictionController.EnableRestrictionChecks(this.ButtonNewSalutation, ownerType, "Gender");
            RestrictionController.EnableRestrictionChecks(this.LabelTitle, ownerType, "Title");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxTitle, ownerType, "Title");
            RestrictionController.EnableRestrictionChecks(this.ButtonNewTitle, ownerType, "Title");
            RestrictionController.EnableRestrictionChecks(this.LabelFirstname, ownerType, "Firstname");
            RestrictionController.EnableRestrictionChecks(this.TextBoxFirstname, ownerType, "Firstname");
            RestrictionController.EnableRestrictionChecks(this.LabelLastname, ownerType, "Lastname");
            RestrictionController.EnableRestrictionChecks(this.TextBoxLastname, ownerType, "Lastname");
            RestrictionController.EnableRestrictionChecks(this.LabelTel, ownerType, "Tel");
            RestrictionController.EnableRestrictionChecks(this.TextBoxTelUserControl, ownerType, "Tel");
            RestrictionController.EnableRestrictionChecks(this.LabelTel2, ownerType, "Tel2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxTel2UserControl, ownerType, "Tel2");
            RestrictionController.EnableRestrictionChecks(this.LabelMobile, ownerType, "Mobile");
            RestrictionController.EnableRestrictionChecks(this.TextBoxMobileUserControl, ownerType, "Mobile");
            RestrictionController.EnableRestrictionChecks(this.LabelPhoneIsBlocked, ownerType, "PhoneIsBlocked");
            RestrictionController.EnableRestrictionChecks(this.CheckBoxPhoneIsBlocked, ownerType, "PhoneIsBlocked");
            RestrictionController.EnableRestrictionChecks(this.LabelFax, ownerType, "Fax");
            RestrictionController.EnableRestrictionChecks(this.TextBoxFax, ownerType, "Fax");
            RestrictionController.EnableRestrictionChecks(this.LabelEmail, ownerType, "Email");
            RestrictionController.EnableRestrictionChecks(this.TextBoxEmailUserControl, ownerType, "Email");
            RestrictionController.EnableRestrictionChecks(this.LabelWebAddress, ownerType, "WebAddress");
            RestrictionController.EnableRestrictionChecks(this.TextBoxWebAddressUserControl, ownerType, "WebAddress");

            RestrictionController.EnableRestrictionChecks(this.LabelPersonNumber, ownerType, "CustomerNumber");
            RestrictionController.EnableRestrictionChecks(this.TextBoxPersonNumber, ownerType, "CustomerNumber");
            RestrictionController.EnableRestrictionChecks(this.ImageNewPersonNumber, ownerType, "CustomerNumber");
            RestrictionController.EnableRestrictionChecks(this.ImageChoosePersonNumber, ownerType, "CustomerNumber");
            RestrictionController.EnableRestrictionChecks(this.LabelCustomerGroup, ownerType, "PersonGroup");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxCustomerGroup, ownerType, "PersonGroup");
            RestrictionController.EnableRestrictionChecks(this.ImageNewCustomerGroup, ownerType, "PersonGroup");
            RestrictionController.EnableRestrictionChecks(this.LabelExtra, ownerType, "Addition");
            RestrictionController.EnableRestrictionChecks(this.TextBoxExtra, ownerType, "Addition");
            RestrictionController.EnableRestrictionChecks(this.LabelExtra2, ownerType, "Addition2");
            RestrictionController.EnableRestrictionChecks(this.TextBoxExtra2, ownerType, "Addition2");
            RestrictionController.EnableRestrictionChecks(this.LabelExtra3, ownerType, "Addition3");
            RestrictionController.EnableRestrictionChecks(this.TextBoxExtra3, ownerType, "Addition3");
            RestrictionController.EnableRestrictionChecks(this.LabelCustomerSince, ownerType, "CustomerSince");
            RestrictionController.EnableRestrictionChecks(this.DatePickerCustomerSince, ownerType, "CustomerSince");

            // The birthday pair is checked under "Established" for company persons and under
            // "Birthday" otherwise, matching the label text chosen in Translate.
            if (_personVariation == PersonVariation.Company)
            {
                RestrictionController.EnableRestrictionChecks(this.LabelBirthday, ownerType, "Established");
                RestrictionController.EnableRestrictionChecks(this.DatePickerBirthday, ownerType, "Established");
            }
            else
            {
                RestrictionController.EnableRestrictionChecks(this.LabelBirthday, ownerType, "Birthday");
                RestrictionController.EnableRestrictionChecks(this.DatePickerBirthday, ownerType, "Birthday");
            }
            RestrictionController.EnableRestrictionChecks(this.LabelSex, ownerType, "Sex");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxSex, ownerType, "Sex");
            RestrictionController.EnableRestrictionChecks(this.LabelAccountNumber, ownerType, "AccountNumber");
            RestrictionController.EnableRestrictionChecks(this.TextBoxAccountNumber, ownerType, "AccountNumber");
            RestrictionController.EnableRestrictionChecks(this.ImageNewAccountNumber, ownerType, "AccountNumber");
            RestrictionController.EnableRestrictionChecks(this.CheckBoxIsMasterAccount, ownerType, "AccountNumber");
            RestrictionController.EnableRestrictionChecks(this.ButtonSelectMasterDebtorNumber, ownerType, "AccountNumber");
            RestrictionController.EnableRestrictionChecks(this.TextBlockVAT, ownerType, "VAT");
            RestrictionController.EnableRestrictionChecks(this.BorderVATCheck1, ownerType, "VAT");
            RestrictionController.EnableRestrictionChecks(this.BorderVATCheck2, ownerType, "VAT");
            RestrictionController.EnableRestrictionChecks(this.LabelVAT, ownerType, "VAT");
            RestrictionController.EnableRestrictionChecks(this.TextBoxVAT, ownerType, "VAT");
            RestrictionController.EnableRestrictionChecks(this.BorderVAT, ownerType, "VAT");
            RestrictionController.EnableRestrictionChecks(this.ButtonVATValidate, ownerType, "VAT");
            RestrictionController.EnableRestrictionChecks(this.TextBlockVATDate, ownerType, "VAT");
            RestrictionController.EnableRestrictionChecks(this.BorderVATStatus, ownerType, "VAT");
            RestrictionController.EnableRestrictionChecks(this.LabelLeitwegId, ownerType, "LeitwegId");
            RestrictionController.EnableRestrictionChecks(this.TextBoxLeitwegId, ownerType, "LeitwegId");
            RestrictionController.EnableRestrictionChecks(this.LabelAdvertisingAllowed, ownerType, "AdvertisingAllowed");
            RestrictionController.EnableRestrictionChecks(this.CheckBoxAdvertisingAllowed, ownerType, "AdvertisingAllowed");
            RestrictionController.EnableRestrictionChecks(this.LabelNewsletterAdvertisingAllowed, ownerType, "NewsletterAdvertisingAllowed");
            RestrictionController.EnableRestrictionChecks(this.CheckBoxNewsletterAdvertisingAllowed, ownerType, "NewsletterAdvertisingAllowed");
            RestrictionController.EnableRestrictionChecks(this.DatePickerNewsletterAdvertisingAllowedOptInSent, ownerType, "NewsletterAdvertisingAllowedOptInSent");
            RestrictionController.EnableRestrictionChecks(this.DatePickerNewsletterAdvertisingAllowedOptInConfirmed, ownerType, "NewsletterAdvertisingAllowedOptInConfirmed");
            RestrictionController.EnableRestrictionChecks(this.DatePickerNewsletterAdvertisingAllowedOptOut, ownerType, "NewsletterAdvertisingAllowedOptOut");
            RestrictionController.EnableRestrictionChecks(this.LabelRegisterExtract, ownerType, "RegisterExtract");
            RestrictionController.EnableRestrictionChecks(this.RegisterExtractDocumentUserControl, ownerType, "RegisterExtract");
            RestrictionController.EnableRestrictionChecks(this.LabelTaxIdCertificate, ownerType, "TaxIDCertificate");
            RestrictionController.EnableRestrictionChecks(this.TaxIdCertificateDocumentUserControl, ownerType, "TaxIDCertificate");
            RestrictionController.EnableRestrictionChecks(this.LabelIdentificationCertificate, ownerType, "IdentificationCertificate");
            RestrictionController.EnableRestrictionChecks(this.IdentificationCertificateDocumentUserControl, ownerType, "IdentificationCertificate");
            RestrictionController.EnableRestrictionChecks(this.DocumentLanguageLabel, ownerType, "DefaultUILanguage");
            RestrictionController.EnableRestrictionChecks(this.DocumentLanguageComboBox, ownerType, "DefaultUILanguage");
            RestrictionController.EnableRestrictionChecks(this.LabelDetails, ownerType, "Details");
            RestrictionController.EnableRestrictionChecks(this.TextBoxDetails, ownerType, "Details");
            RestrictionController.EnableRestrictionChecks(this.LabelAutomationPausedUntil, ownerType, "DatePickerAutomationPausedUntil");
            RestrictionController.EnableRestrictionChecks(this.DatePickerAutomationPausedUntil, ownerType, "DatePickerAutomationPausedUntil");
            RestrictionController.EnableRestrictionChecks(this.LabelCustomerIsFiscalUnity, ownerType, "IsFiscalUnity");
            RestrictionController.EnableRestrictionChecks(this.CheckBoxCustomerIsFiscalUnity, ownerType, "IsFiscalUnity");
            RestrictionController.EnableRestrictionChecks(this.LabelDefaultClient, ownerType, "DefaultClient");
            RestrictionController.EnableRestrictionChecks(this.ComboBoxDefaultClient, ownerType, "DefaultClient");
            RestrictionController.EnableRestrictionChecks(this.FileInformationUserControl, ownerType, "FileInformationUserControl");

            // Customers and suppliers get the legal identity rows (identity card, register, court,
            // tax and VAT ID numbers, personally liable partner, legal form). These rows are made
            // visible and restriction-checked. For every other person type they are set to Hidden,
            // which keeps their layout space, and they are not restriction-checked.
            if (_personType.Value.In(new[] { "CUSTOMER" }) || _personType.Value.In(new[] { "SUPPLIER" }))
            {
                GridIdentityCardNumber.Visibility = Visibility.Visible;
                GridRegisterNumber.Visibility = Visibility.Visible;
                GridLocalCourt.Visibility = Visibility.Visible;
                GridTaxNumber.Visibility = Visibility.Visible;
                GridVATIDNumber.Visibility = Visibility.Visible;
                GridIsPersonallyLiablePartner.Visibility = Visibility.Visible;
                GridLegalForm.Visibility = Visibility.Visible;

                RestrictionController.EnableRestrictionChecks(this.GridIdentityCardNumber, ownerType, "IdentityCardNumber");
                RestrictionController.EnableRestrictionChecks(this.GridRegisterNumber, ownerType, "RegisterNumber");
                RestrictionController.EnableRestrictionChecks(this.GridLocalCourt, ownerType, "LocalCourt");
                RestrictionController.EnableRestrictionChecks(this.GridTaxNumber, ownerType, "TaxNumber");
                RestrictionController.EnableRestrictionChecks(this.GridVATIDNumber, ownerType, "VATIDNumber");
                RestrictionController.EnableRestrictionChecks(this.GridIsPersonallyLiablePartner, ownerType, "IsPersonallyLiablePartner");
                RestrictionController.EnableRestrictionChecks(this.GridLegalForm, ownerType, "LegalForm");
            }
            else
            {
                GridIdentityCardNumber.Visibility = Visibility.Hidden;
                GridRegisterNumber.Visibility = Visibility.Hidden;
                GridLocalCourt.Visibility = Visibility.Hidden;
                GridTaxNumber.Visibility = Visibility.Hidden;
                GridVATIDNumber.Visibility = Visibility.Hidden;
                GridIsPersonallyLiablePartner.Visibility = Visibility.Hidden;
                GridLegalForm.Visibility = Visibility.Hidden;
            }

            // If every listed newsletter and advertising element is Collapsed at this point, the
            // surrounding border is hidden too. Only Collapsed counts, so elements that
            // HandleVisibilitiesForType set to Hidden do not meet this test.
            if (this.LabelAdvertisingAllowed.Visibility == Visibility.Collapsed &&
                this.LabelNewsletterAdvertisingAllowed.Visibility == Visibility.Collapsed &&
                this.DatePickerNewsletterAdvertisingAllowedOptInSent.Visibility == Visibility.Collapsed &&
                this.DatePickerNewsletterAdvertisingAllowedOptInConfirmed.Visibility == Visibility.Collapsed &&
                this.DatePickerNewsletterAdvertisingAllowedOptOut.Visibility == Visibility.Collapsed &&
                this.LabelAutomationPausedUntil.Visibility == Visibility.Collapsed)
            {
                BorderNewsletterAdvertisingAllowed.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Maps the person type's Value string to an owner type: CUSTOMER to Customer, AGENT to
        /// User, CREW to Crew and SUPPLIER to Supplier. Any other value, or a null type, yields
        /// null, which is then passed on to the restriction and required-field calls.
        /// </summary>
        private OwnerType GetOwnerType()
        {
            OwnerType ownerType = null;
            if (this._personType != null)
            {
                if (this._personType.Value == "CUSTOMER")
                {
                    ownerType = OwnerType.Customer;
                }
                else if (this._personType.Value == "AGENT")
                {
                    ownerType = OwnerType.User;
                }
                else if (this._personType.Value == "CREW")
                {
                    ownerType = OwnerType.Crew;
                }
                else if (this._personType.Value == "SUPPLIER")
                {
                    ownerType = OwnerType.Supplier;
                }
            }

            return ownerType;
        }

        /// <summary>
        /// Marks three labels as required for the owner type. These are the same three keys that
        /// the end of FormIsValid checks through RequiredFieldValidationController.
        /// </summary>
        public void SetLabelRequiredFields(OwnerType ownerType)
        {
            RequiredFieldValidationController.SetLabelRequiredField(this.LabelZipcode, ownerType, "Zipcode");
            RequiredFieldValidationController.SetLabelRequiredField(this.LabelAssignment, ownerType, "Assignment");
            RequiredFieldValidationController.SetLabelRequiredField(this.LabelCustomerGroup, ownerType, "PersonGroup");
        }

        #region Update ItemSources

        /// <summary>
        /// Public, so the host can refresh every lookup list after lookups change elsewhere. The
        /// sex list comes from the configuration rather than from the data collection.
        /// </summary>
        public void UpdateAllItemSources()
        {
            this.UpdateCountryItemSources();
            this.UpdateGenderItemSources();
            this.UpdateTitleItemSources();
            this.UpdateCustomerGroupItemSources();
            this.UpdateAssignmentItemSources();
            this.ComboBoxSex.ItemsSource = PersonSex.GetTypes(this._dataCollection.Configuration);
        }

        /// <summary>
        /// Setting ItemsSource to null first and then assigning it again makes the combo box
        /// rebuild its items even when the new source yields the same objects. The other Update
        /// methods use the same pattern.
        /// </summary>
        public void UpdateCountryItemSources()
        {
            this.ComboBoxCountry.ItemsSource = null;
            this.ComboBoxCountry.ItemsSource = Country.GetCountries();
        }

        public void UpdateGenderItemSources()
        {
            this.ComboBoxGender.ItemsSource = null;
            // ToArray takes a snapshot of the salutations before sorting by name. Salutations
            // added later appear only after this method runs again, as ButtonNewSalutation_Click
            // does after a save.
            this.ComboBoxGender.ItemsSource = _dataCollection.Salutation.ToArray().OrderBy(s => s.Name);
        }

        public void UpdateTitleItemSources()
        {
            this.ComboBoxTitle.ItemsSource = null;
            this.ComboBoxTitle.ItemsSource = _dataCollection.Titles.ToArray().OrderBy(t => t.Name);
        }

        /// <summary>
        /// Builds the union of the assignments of every selected client, and AddUniqueRange keeps
        /// an assignment shared by two clients from appearing twice. Example: client A with {x, y}
        /// and client B with {y, z} gives x, y, z. With no client selected the list is empty.
        /// Client selection changes and the assignment create dialog both call this.
        /// </summary>
        public void UpdateAssignmentItemSources()
        {
            var selectedClients = this.ComboBoxClient.SelectedItems.OfType<Client>();

            var assignments = new List<Assignment>();
            foreach (var client in selectedClients)
            {
                assignments.AddUniqueRange(this._dataCollection.GetAssignments(client));
            }

            this.ComboBoxAssignment.ItemsSource = null;
            this.ComboBoxAssignment.ItemsSource = assignments;
        }

        public void UpdateCustomerGroupItemSources()
        {
            this.ComboBoxCustomerGroup.ItemsSource = null;
            // Person groups are filtered by the current person type and sorted by name.
            this.ComboBoxCustomerGroup.ItemsSource = _dataCollection.GetPersonGroups(this._personType).OrderBy(pg => pg.Name);
        }

        #endregion Update ItemSources

        /// <summary>
        /// Can only be changed through EnableReadOnlyForm.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Text boxes use IsReadOnly, so their text can still be selected and copied. Combo boxes,
        /// check boxes, date pickers, buttons and composite controls use IsEnabled = !isReadOnly
        /// instead. The IsEnabled values assigned here replace states set earlier, for example by
        /// BlockPersonNumberChange or by the account-number setting in Initialize.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            this.IsReadOnly = isReadOnly;
            this.TextBoxAddressExtra.IsReadOnly = isReadOnly;
            this.TextBoxAddressExtra2.IsReadOnly = isReadOnly;
            this.TextBoxAddressExtra3.IsReadOnly = isReadOnly;
            this.TextBoxCity.IsReadOnly = isReadOnly;
            this.ComboBoxClient.IsEnabled = !isReadOnly;
            this.TextBoxCompany.IsReadOnly = isReadOnly;
            this.TextBoxDetails.IsReadOnly = isReadOnly;
            this.TextBoxEmailUserControl.IsEnabled = !isReadOnly;
            this.TextBoxExtra.IsReadOnly = isReadOnly;
            this.TextBoxExtra2.IsReadOnly = isReadOnly;
            this.TextBoxExtra3.IsReadOnly = isReadOnly;
            this.TextBoxFax.IsReadOnly = isReadOnly;
            this.TextBoxFirstname.IsReadOnly = isReadOnly;
            this.TextBoxLastname.IsReadOnly = isReadOnly;
            this.TextBoxMobileUserControl.IsEnabled = !isReadOnly;
            this.TextBoxName2.IsReadOnly = isReadOnly;
            this.TextBoxPersonNumber.IsReadOnly = isReadOnly;
            this.TextBoxStreet.IsReadOnly = isReadOnly;
            this.TextBoxTel2UserControl.IsEnabled = !isReadOnly;
            this.TextBoxTelUserControl.IsEnabled = !isReadOnly;
            this.ComboBoxSex.IsEnabled = !isReadOnly;
            this.TextBoxAccountNumber.IsEnabled = !isReadOnly;
            this.CheckBoxIsMasterAccount.IsEnabled = !isReadOnly;
            this.TextBoxVAT.IsReadOnly = isReadOnly;
            this.TextBoxLeitwegId.IsReadOnly = isReadOnly;
            this.TextBoxWebAddressUserControl.IsEnabled = !isReadOnly;
            this.TextBoxZipcode.IsReadOnly = isReadOnly;
            this.ComboBoxCountry.IsEnabled = !isReadOnly;
            this.ComboBoxCustomerGroup.IsEnabled = !isReadOnly;
            this.ComboBoxGender.IsEnabled = !isReadOnly;
            this.ComboBoxTitle.IsEnabled = !isReadOnly;
            this.ComboBoxAssignment.IsEnabled = !isReadOnly;
            this.CheckBoxAdvertisingAllowed.IsEnabled = !isReadOnly;
            this.CheckBoxPhoneIsBlocked.IsEnabled = !isReadOnly;
            this.DatePickerBirthday.IsEnabled = !isReadOnly;
            this.DatePickerCustomerSince.IsEnabled = !isReadOnly;
            this.ButtonNewSalutation.IsEnabled = !isReadOnly;
            this.ButtonNewTitle.IsEnabled = !isReadOnly;
            this.ImageChoosePersonNumber.IsEnabled = !isReadOnly;
            this.ImageNewCustomerGroup.IsEnabled = !isReadOnly;
            this.ImageNewPersonNumber.IsEnabled = !isReadOnly;
            this.RegisterExtractDocumentUserControl.IsEnabled = !isReadOnly;
            this.IdentificationCertificateDocumentUserControl.IsEnabled = !isReadOnly;
            this.TaxIdCertificateDocumentUserControl.IsEnabled = !isReadOnly;
            this.DocumentLanguageComboBox.IsEnabled = !isReadOnly;
            this.DatePickerAutomationPausedUntil.IsEnabled = !isReadOnly;
            this.CheckBoxCustomerIsFiscalUnity.IsEnabled = !isReadOnly;
            this.ComboBoxDefaultClient.IsEnabled = !isReadOnly;

            this.TextBoxIdentityCardNumber.IsEnabled = !isReadOnly;
            this.TextBoxRegisterNumber.IsEnabled = !isReadOnly;
            this.TextBoxLocalCourt.IsEnabled = !isReadOnly;
            this.TextBoxTaxNumber.IsEnabled = !isReadOnly;
            this.TextBoxVATIDNumber.IsEnabled = !isReadOnly;
            this.CheckBoxIsPersonallyLiablePartner.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Sets every label, tooltip and button text from translation codes through the translator
        /// for the data collection. The person-number, account-number and "since" labels depend on
        /// the person type, and the birthday label depends on the variation. The three addition
        /// labels depend on the type's numeric value.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateLabel(this.LabelClient, "FormClient");
            translator.TranslateLabel(this.LabelCompany, "FormCompany");
            translator.TranslateLabel(this.LabelName2, "FormName2");
            translator.TranslateLabel(this.LabelStreet, "FormStreet");
            translator.TranslateLabel(this.LabelZipcode, "FormZipcode");
            translator.TranslateLabel(this.LabelCity, "FormCity");
            translator.TranslateLabel(this.LabelCountry, "FormCountry");
            translator.TranslateLabel(this.LabelAddressExtra, "FormAddressAddition");
            translator.TranslateLabel(this.LabelAddressExtra2, "FormAddressAddition2");
            translator.TranslateLabel(this.LabelAddressExtra3, "FormAddressAddition3");
            translator.TranslateLabel(this.LabelGender, "FormGender");
            translator.TranslateToolTipOfButton(this.ButtonNewSalutation, "ToolTipSalutationNewButton");
            translator.TranslateLabel(this.LabelTitle, "FormTitle");
            translator.TranslateToolTipOfButton(this.ButtonNewTitle, "ToolTipButtonNewTitle");
            translator.TranslateLabel(this.LabelFirstname, "FormFirstname");
            translator.TranslateLabel(this.LabelLastname, "FormLastname");
            translator.TranslateLabel(this.LabelTel, "FormTel");
            translator.TranslateLabel(this.LabelTel2, "FormTel2");
            translator.TranslateLabel(this.LabelMobile, "FormMobile");
            translator.TranslateLabel(this.LabelPhoneIsBlocked, "FormBlockCalls");
            translator.TranslateLabel(this.LabelFax, "FormFax");
            translator.TranslateLabel(this.LabelEmail, "FormEmail");
            translator.TranslateLabel(this.LabelWebAddress, "FormWebAddress");
            translator.TranslateLabel(this.LabelSex, "FormSex");

            // Crew, Customer and Supplier get their own wording for the number labels. Every other
            // type, including agents, uses the generic person and account texts.
            if (_personType == PersonType.Crew)
            {
                translator.TranslateLabel(this.LabelPersonNumber, "FormCrewNumber");
                translator.TranslateLabel(this.LabelAccountNumber, "FormAccountNumber");
                translator.TranslateLabel(this.LabelCustomerSince, "FormCrewMemberSince");
            }
            else if (_personType == PersonType.Customer)
            {
                translator.TranslateLabel(this.LabelPersonNumber, "FormCustomerNumber");
                translator.TranslateLabel(this.LabelAccountNumber, "FormDebtorsNumber");
                // The master-account checkbox and chooser tooltip are translated only for
                // customers, the only type for which Initialize can show them.
                translator.TranslateCheckbox(this.CheckBoxIsMasterAccount, "FormIsMasterAccount");
                translator.TranslateToolTipOfButton(this.ButtonSelectMasterDebtorNumber, "ToolTipMasterAccount");
                translator.TranslateLabel(this.LabelCustomerSince, "FormCustomerSince");
            }
            else if (_personType == PersonType.Supplier)
            {
                translator.TranslateLabel(this.LabelPersonNumber, "FormSupplierNumber");
                translator.TranslateLabel(this.LabelAccountNumber, "FormVendorNumber");
                translator.TranslateLabel(this.LabelCustomerSince, "FormSupplierSince");
            }
            else
            {
                translator.TranslateLabel(this.LabelPersonNumber, "FormPersonNumber");
                translator.TranslateLabel(this.LabelAccountNumber, "FormAccountNumber");
                translator.TranslateLabel(this.LabelCustomerSince, "FormCustomerSince");
            }

            if (_personVariation == PersonVariation.Company)
            {
                translator.TranslateLabel(this.LabelBirthday, "FormEstablished");
            }
            else
            {
                translator.TranslateLabel(this.LabelBirthday, "FormBirthday");
            }

            translator.TranslateToolTipOfButton(this.ImageChoosePersonNumber, "ToolTipButtonChoosePersonNumber");
            translator.TranslateToolTipOfButton(this.ImageNewPersonNumber, "ToolTipButtonNewPersonNumber");
            translator.TranslateLabel(this.LabelCustomerGroup, "FormPersonGroup");
            translator.TranslateToolTipOfButton(this.ImageNewCustomerGroup, "ToolTipButtonNewPersonGroup");
            translator.TranslateLabel(this.LabelCustClass, "FormCustClass");
            // The addition labels are chosen by the numeric type. NumericPersonType.User uses the
            // agent codes, and any unlisted type falls back to the generic person addition codes.
            switch (_personType.NumericValue)
            {
                case (int)NumericPersonType.User:
                    translator.TranslateLabel(this.LabelExtra, "FormPersonAgentAddition");
                    translator.TranslateLabel(this.LabelExtra2, "FormPersonAgentAddition2");
                    translator.TranslateLabel(this.LabelExtra3, "FormPersonAgentAddition3");
                    break;

                case (int)NumericPersonType.Customer:
                    translator.TranslateLabel(this.LabelExtra, "FormPersonCustomerAddition");
                    translator.TranslateLabel(this.LabelExtra2, "FormPersonCustomerAddition2");
                    translator.TranslateLabel(this.LabelExtra3, "FormPersonCustomerAddition3");
                    break;

                case (int)NumericPersonType.Supplier:
                    translator.TranslateLabel(this.LabelExtra, "FormPersonSupplierAddition");
                    translator.TranslateLabel(this.LabelExtra2, "FormPersonSupplierAddition2");
                    translator.TranslateLabel(this.LabelExtra3, "FormPersonSupplierAddition3");
                    break;

                case (int)NumericPersonType.Crew:
                    translator.TranslateLabel(this.LabelExtra, "FormPersonCrewAddition");
                    translator.TranslateLabel(this.LabelExtra2, "FormPersonCrewAddition2");
                    translator.TranslateLabel(this.LabelExtra3, "FormPersonCrewAddition3");
                    break;

                default:
                    translator.TranslateLabel(this.LabelExtra, "FormPersonAddition");
                    translator.TranslateLabel(this.LabelExtra2, "FormPersonAddition2");
                    translator.TranslateLabel(this.LabelExtra3, "FormPersonAddition3");
                    break;
            }
            // The VAT disclaimer, the VAT tooltip and the validate button are not plain labels, so
            // their texts are set through TranslateTextBlock or through TranslateCode directly.
            translator.TranslateTextBlock(this.TextBlockVAT, "DisclaimerVATValidation");
            translator.TranslateLabel(this.LabelVAT, "FormVAT");
            this.LabelVAT.ToolTip = translator.TranslateCode("FormVATUsageInfo");
            this.ButtonVATValidate.Text = translator.TranslateCode("ButtonValidate");
            translator.TranslateLabel(this.LabelDefaultClient, "FormDefaultClient");
            translator.TranslateLabel(this.LabelAdvertisingAllowed, "FormAdvertisingAllowed");
            translator.TranslateLabel(this.LabelNewsletterAdvertisingAllowed, "FormNewsletterAdvertisingAllowed");
            this.LabelNewsletterAdvertisingAllowed.ToolTip = translator.TranslateCode("ToolTipNewsletterAdvertisingAllowed");
            this.DatePickerNewsletterAdvertisingAllowedOptInSent.ToolTip = translator.TranslateCode("ToolTipNewsletterAdvertisingAllowedOptInSent");
            this.DatePickerNewsletterAdvertisingAllowedOptInConfirmed.ToolTip = translator.TranslateCode("ToolTipNewsletterAdvertisingAllowedOptInConfirmed");
            this.DatePickerNewsletterAdvertisingAllowedOptOut.ToolTip = translator.TranslateCode("ToolTipNewsletterAdvertisingAllowedOptOut");

            translator.TranslateLabel(this.LabelIdentityCardNumber, "FormIdentityCardNumber");
            translator.TranslateLabel(this.LabelRegisterNumber, "FormRegisterNumber");
            translator.TranslateLabel(this.LabelLocalCourt, "FormLocalCourt");
            translator.TranslateLabel(this.LabelTaxNumber, "FormTaxNumber");
            translator.TranslateLabel(this.LabelVATIDNumber, "FormVATIDNumber");
            this.LabelVATIDNumber.ToolTip = translator.TranslateCode("FormVATIDNumberUsageInfo");
            translator.TranslateLabel(this.LabelLeitwegId, "FormLeitwegId");
            this.InfoImageLeitwegId.ToolTip = translator.TranslateCode("InfoLeitwegId");
            // This TranslateLabel overload also takes a tooltip code, giving the label a
            // translated tooltip in the same call.
            translator.TranslateLabel(this.LabelIsPersonallyLiablePartner, "FormIsPersonallyLiablePartner", "ToolTipIsPersonallyLiablePartner");

            translator.TranslateLabel(this.LabelRegisterExtract, "FormRegisterExtract");
            translator.TranslateLabel(this.LabelTaxIdCertificate, "FormTaxIdCertificate");
            translator.TranslateLabel(this.LabelIdentificationCertificate, "FormIdentificationCertificate");
            translator.TranslateLabel(this.LabelDetails, "FormPersonDetails");
            translator.TranslateLabel(this.DocumentLanguageLabel, "FormLanguage");
            translator.TranslateLabel(this.LabelAutomationPausedUntil, "FormAutomationPausedUntil", "ToolTipAutomationPausedUntil");
            this.DatePickerAutomationPausedUntil.ToolTip = translator.TranslateCode("ToolTipAutomationPausedUntil");
            translator.TranslateLabel(this.LabelCustomerIsFiscalUnity, "FormFiscalUnity");
            translator.TranslateLabel(this.LabelLegalForm, "FormLegalForm");
        }

        /// <summary>
        /// Opens the person group dialog for the current type as a modal child of the owner window.
        /// Only when the dialog reports Saved is the group list reloaded and the new group
        /// selected. Any exception is logged and not rethrown, so a failing dialog leaves the form
        /// unchanged.
        /// </summary>
        private void ImageNewCustomerGroup_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonGroupHandler personGroupHandler = new PersonGroupHandler(_dataCollection, _personType);
                personGroupHandler.Owner = this._owner;
                personGroupHandler.ShowDialog();
                if (personGroupHandler.Saved)
                {
                    UpdateCustomerGroupItemSources();
                    // The group list is reloaded first, because the new group is only in the combo
                    // box after the refresh.
                    this.ComboBoxCustomerGroup.SelectedValue = personGroupHandler.CurrentPersonGroup;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonNewSalutation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same flow as the group dialog. On save the salutation list is refreshed before
                // the new salutation is selected, so that it is among the items.
                SalutationHandler salutationHandler = new SalutationHandler(_dataCollection);
                salutationHandler.Owner = _owner;
                salutationHandler.ShowDialog();
                if (salutationHandler.Saved)
                {
                    UpdateGenderItemSources();
                    this.ComboBoxGender.SelectedItem = salutationHandler.CurrentSalutation;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageNewAssignment_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // On save the assignment list is rebuilt from the selected clients only, so
                // selecting the new assignment takes effect only if it belongs to one of those
                // clients.
                AssignmentHandler assignmentHandler = new AssignmentHandler(_dataCollection);
                assignmentHandler.Owner = _owner;
                assignmentHandler.ShowDialog();
                if (assignmentHandler.Saved)
                {
                    UpdateAssignmentItemSources();
                    this.ComboBoxAssignment.SelectedItem = assignmentHandler.Assignment;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageNewLegalForm_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // The legal form list is rebuilt here with the same sorted expression Initialize
                // uses, and the stored object returned by the dialog is selected.
                LegalFormHandler legalFormHandler = new LegalFormHandler(_dataCollection);
                legalFormHandler.Owner = this._owner;
                legalFormHandler.ShowDialog();
                if (legalFormHandler.Saved)
                {
                    this.ComboBoxLegalForm.ItemsSource = null;
                    this.ComboBoxLegalForm.ItemsSource = _dataCollection.LegalForms.Values.ToList().OrderBy(l => l.Name);
                    this.ComboBoxLegalForm.SelectedItem = legalFormHandler.CurrentStorable;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageNewTitle_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                // Title creation follows the same pattern: refresh the title list, then select the
                // saved title.
                TitleHandler titleHandler = new TitleHandler(_dataCollection);
                titleHandler.Owner = this._owner;
                titleHandler.ShowDialog();
                if (titleHandler.Saved)
                {
                    UpdateTitleItemSources();
                    this.ComboBoxTitle.SelectedValue = titleHandler.CurrentTitle;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Lets the user copy the number of an existing person of the same type. A person-number
        /// column bound to CustomerNumber, with a translated header, is inserted as the first
        /// column of the chooser grid. Only the chosen person's number is copied into the text box;
        /// the person itself is not linked.
        /// </summary>
        private void ImageChoosePersonNumber_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._personChooseManager != null)
                {
                    IPersonChooseHandler chooseObjectHandler = this._personChooseManager.CreateNewPersonChooseHandler(_dataCollection, _personType);
                    chooseObjectHandler.DataGridPerson.Columns.Insert(0, DataGridFactory.CreateTextColumn(_dataCollection.Configuration
                                                        .TranslationCollection.GetTranslation("PersonNumber"), "CustomerNumber"));
                    chooseObjectHandler.Owner = this._owner;
                    chooseObjectHandler.ShowDialog();
                    if (chooseObjectHandler.Saved)
                    {
                        this.TextBoxPersonNumber.Text = chooseObjectHandler.CurrentPerson.CustomerNumber;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Generates the next person number while a loading splash is shown. With exactly one
        /// client selected, that client is passed to the generator. With none or several selected,
        /// null is passed. Example: two selected clients lead to the null-client pattern.
        /// _genericNumber is passed by ref so the generator can return the number object it used.
        /// The splash is stopped in finally even when generation throws.
        /// </summary>
        private void ImageNewPersonNumber_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                if (this.ComboBoxClient.SelectedItems.Count() == 1)
                {
                    this.TextBoxPersonNumber.Text = PatternConverter.GetNextPersonNumber(this._dataCollection, this._personType, this.ComboBoxClient.SelectedItems.OfType<Client>().First(), ref _genericNumber);
                }
                else
                {
                    this.TextBoxPersonNumber.Text = PatternConverter.GetNextPersonNumber(this._dataCollection, this._personType, null, ref _genericNumber);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Fills the account number from the generic account numbering, choosing the client the
        /// same way as for person numbers: the single selected client, or null for none or several.
        /// </summary>
        private void ImageNewAccountNumber_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                if (this.ComboBoxClient.SelectedItems.Count() == 1)
                {
                    this.TextBoxAccountNumber.Text = GetNewAccountNumber(this.ComboBoxClient.SelectedItems.OfType<Client>().First());
                }
                else
                {
                    this.TextBoxAccountNumber.Text = GetNewAccountNumber(null);
                }
                // The generate button takes the enabled state of the account box, so it is
                // disabled whenever the box is disabled.
                this.ImageNewAccountNumber.IsEnabled = this.TextBoxAccountNumber.IsEnabled;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// The title text is not automaticly updated nor translated, bacause
        /// it's displayed in a gridview, which will remaind untranslated.
        /// See: http://stackoverflow.com/questions/956828/how-i-can-translate-datagridview-in-wpf?rq=1
        /// </summary>
        private void ButtonSelectMasterDebtorNumber_Click(object sender, RoutedEventArgs e)
        {
            // Uses the static DataCollection.CurrentInstance rather than the stored collection. On
            // save, the chosen object's account number is written into the box, and any
            // text-change handling on that box runs as for typed input.
            try
            {
                DebtorNumberChooseHandler debtorNumberChooseHandler = new DebtorNumberChooseHandler(DataCollection.CurrentInstance);
                debtorNumberChooseHandler.Owner = this._owner;
                debtorNumberChooseHandler.ShowDialog();
                if (debtorNumberChooseHandler.Saved)
                {
                    this.TextBoxAccountNumber.Text = debtorNumberChooseHandler.SelectedObject.AccountNumber;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Forwards every birthday change, including a cleared date as null, to BirthDayChanged
        /// subscribers. The invoke is skipped when nobody has subscribed.
        /// </summary>
        private void DatePickerBirthday_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (this.BirthDayChanged != null)
                {
                    this.BirthDayChanged.Invoke(sender, this.DatePickerBirthday.SelectedDate);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// After initialization, the newsletter consent checkbox is derived from the dates: it is
        /// checked only when an opt-in was sent, the opt-in was confirmed, and no opt-out date is
        /// set. Example: sent and confirmed with no opt-out gives checked, and adding an opt-out
        /// date unchecks it. AugmentForm sets the stored flag before the dates while _isInitialized
        /// is true, so when this runs during loading the value derived from the dates wins.
        /// </summary>
        private void DatePickerNewsletterAdvertisingAllowedOptInSent_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (this._isInitialized)
                {
                    this.CheckBoxNewsletterAdvertisingAllowed.IsChecked =
                        this.DatePickerNewsletterAdvertisingAllowedOptInSent.SelectedDate.HasValue && this.DatePickerNewsletterAdvertisingAllowedOptInConfirmed.SelectedDate.HasValue
                        && !this.DatePickerNewsletterAdvertisingAllowedOptOut.SelectedDate.HasValue;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Callback from the zip code suggestion popup. A null suggestion or null content is
        /// ignored. Otherwise the zip code and city are filled in, and the assignment is replaced
        /// only when the chosen zip code has one, so an existing selection is kept otherwise.
        /// </summary>
        private void OnZipCodeSelectionChanged(object sender, PopUpSuggestionListItem<ZipCode> zipCodeSuggestion)
        {
            try
            {
                ZipCode zipCode = zipCodeSuggestion?.Content;
                if (zipCode != null)
                {
                    this.TextBoxZipcode.Text = zipCode.Code;
                    this.TextBoxCity.Text = zipCode.Location;
                    if (zipCode.Assignment != null)
                    {
                        this.ComboBoxAssignment.SelectedItem = zipCode.Assignment;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Adapts the layout to the given person type, then applies restriction checks and
        /// required-field marks for the owner type, which is derived from the stored _personType.
        /// Crew moves rows by offsets relative to their current position, so a second call would
        /// move them again. Agent sets absolute rows instead. Customer hides the default client
        /// and, when DataWarehouseExport is on, shows the customer class row.
        /// </summary>
        public void HandleVisibilitiesForType(DataCollection dataCollection, PersonType personType)
        {
            if (personType.Value == "CREW")
            {
                this.GridClient.Visibility = Visibility.Hidden;
                this.LabelCustomerSince.Visibility = Visibility.Hidden;
                this.DatePickerCustomerSince.Visibility = Visibility.Hidden;
                // These rows move one row up from wherever they currently are.
                Grid.SetRow(GridBirthday, Grid.GetRow(GridBirthday) - 1);
                Grid.SetRow(GridSex, Grid.GetRow(GridSex) - 1);
                Grid.SetRow(GridAccountNumber, Grid.GetRow(GridAccountNumber) - 1);
                this.LabelCustomerIsFiscalUnity.Visibility = Visibility.Hidden;
                this.CheckBoxCustomerIsFiscalUnity.Visibility = Visibility.Hidden;
                this.TextBlockVAT.Visibility = Visibility.Hidden;
                this.BorderVATCheck1.Visibility = Visibility.Hidden;
                this.BorderVATCheck2.Visibility = Visibility.Hidden;
                this.LabelVAT.Visibility = Visibility.Hidden;
                this.TextBoxVAT.Visibility = Visibility.Hidden;
                this.ButtonVATValidate.Visibility = Visibility.Hidden;
                this.BorderVATStatus.Visibility = Visibility.Hidden;
                this.TextBlockVATDate.Visibility = Visibility.Hidden;
                this.LabelAdvertisingAllowed.Visibility = Visibility.Hidden;
                this.CheckBoxAdvertisingAllowed.Visibility = Visibility.Hidden;
                this.GridNewsletterAdvertisingAllowed.Visibility = Visibility.Hidden;
                this.BorderNewsletterAdvertisingAllowed.Visibility = Visibility.Hidden;
                // The three document rows move up four rows.
                Grid.SetRow(GridRegisterExtract, Grid.GetRow(GridRegisterExtract) - 4);
                Grid.SetRow(GridTaxIdCertificate, Grid.GetRow(GridTaxIdCertificate) - 4);
                Grid.SetRow(GridIdentificationCertificate, Grid.GetRow(GridIdentificationCertificate) - 4);
                this.DocumentLanguageLabel.Visibility = Visibility.Hidden;
                this.DocumentLanguageComboBox.Visibility = Visibility.Hidden;
                this.LabelDefaultClient.Visibility = Visibility.Hidden;
                this.ComboBoxDefaultClient.Visibility = Visibility.Hidden;
                // BorderVAT is placed four rows above GridDetails' current row before GridDetails
                // itself moves. Example: with GridDetails at row 20 and span 2, BorderVAT goes to
                // row 16 and GridDetails to row 17 with span 5. Swapping these lines would change
                // the result.
                Grid.SetRow(this.BorderVAT, Grid.GetRow(this.GridDetails) - 4);
                Grid.SetRow(this.GridDetails, Grid.GetRow(this.GridDetails) - 3);
                Grid.SetRowSpan(this.GridDetails, Grid.GetRowSpan(this.GridDetails) + 3);
                this.LabelAutomationPausedUntil.Visibility = Visibility.Hidden;
                this.DatePickerAutomationPausedUntil.Visibility = Visibility.Hidden;
                this.ImageNewAccountNumber.Visibility = Visibility.Hidden;
                this.CheckBoxIsMasterAccount.Visibility = Visibility.Hidden;
                this.ButtonSelectMasterDebtorNumber.Visibility = Visibility.Hidden;
            }
            else if (personType.Value == "AGENT")
            {
                this.GridClient.Visibility = Visibility.Hidden;
                this.TextBoxPersonNumber.Visibility = Visibility.Hidden;
                this.LabelPersonNumber.Visibility = Visibility.Hidden;
                this.ImageChoosePersonNumber.Visibility = Visibility.Hidden;
                this.ImageNewPersonNumber.Visibility = Visibility.Hidden;
                this.LabelCustomerGroup.Visibility = Visibility.Hidden;
                this.ComboBoxCustomerGroup.Visibility = Visibility.Hidden;
                this.ImageNewCustomerGroup.Visibility = Visibility.Hidden;
                this.LabelCustomerIsFiscalUnity.Visibility = Visibility.Hidden;
                this.CheckBoxCustomerIsFiscalUnity.Visibility = Visibility.Hidden;

                // Agents use fixed rows: additions at 0 to 2, birthday at 3, sex at 4, BorderVAT
                // at 5 and details at 7. The details span grows by 13, so a span of 2 becomes 15.
                Grid.SetRow(this.GridAddition, 0);
                Grid.SetRow(this.GridAddition2, 1);
                Grid.SetRow(this.GridAddition3, 2);

                this.LabelCustomerSince.Visibility = Visibility.Hidden;
                this.DatePickerCustomerSince.Visibility = Visibility.Hidden;
                Grid.SetRow(this.GridBirthday, 3);
                Grid.SetRow(this.GridSex, 4);
                this.TextBlockVAT.Visibility = Visibility.Hidden;
                this.BorderVATCheck1.Visibility = Visibility.Hidden;
                this.BorderVATCheck2.Visibility = Visibility.Hidden;
                this.LabelVAT.Visibility = Visibility.Hidden;
                this.TextBoxVAT.Visibility = Visibility.Hidden;
                this.ButtonVATValidate.Visibility = Visibility.Hidden;
                this.BorderVATStatus.Visibility = Visibility.Hidden;
                this.TextBlockVATDate.Visibility = Visibility.Hidden;
                this.LabelDefaultClient.Visibility = Visibility.Hidden;
                this.ComboBoxDefaultClient.Visibility = Visibility.Hidden;
                this.LabelAdvertisingAllowed.Visibility = Visibility.Hidden;
                this.CheckBoxAdvertisingAllowed.Visibility = Visibility.Hidden;
                this.GridNewsletterAdvertisingAllowed.Visibility = Visibility.Hidden;
                this.BorderNewsletterAdvertisingAllowed.Visibility = Visibility.Hidden;
                this.GridRegisterExtract.Visibility = Visibility.Hidden;
                this.GridTaxIdCertificate.Visibility = Visibility.Hidden;
                this.GridIdentificationCertificate.Visibility = Visibility.Hidden;
                this.DocumentLanguageLabel.Visibility = Visibility.Hidden;
                this.DocumentLanguageComboBox.Visibility = Visibility.Hidden;
                this.GridAccountNumber.Visibility = Visibility.Hidden;

                Grid.SetRow(this.BorderVAT, 5);
                Grid.SetRow(this.GridDetails, 7);
                Grid.SetRowSpan(this.GridDetails, Grid.GetRowSpan(this.GridDetails) + 13);
                this.LabelAutomationPausedUntil.Visibility = Visibility.Hidden;
                this.DatePickerAutomationPausedUntil.Visibility = Visibility.Hidden;
                this.ImageNewAccountNumber.Visibility = Visibility.Hidden;
                this.CheckBoxIsMasterAccount.Visibility = Visibility.Hidden;
                this.ButtonSelectMasterDebtorNumber.Visibility = Visibility.Hidden;
            }
            else if (personType.Value == "CUSTOMER")
            {
                this.LabelDefaultClient.Visibility = Visibility.Hidden;
                this.ComboBoxDefaultClient.Visibility = Visibility.Hidden;
                // The customer class row depends on the DataWarehouseExport setting. AugmentForm
                // and Save read or write the class only when this row is visible, so its
                // visibility acts as the switch.
                if (_dataCollection.IxriNoSettings.DataWarehouseExport)
                {
                    GridCustClass.Visibility = Visibility.Visible;
                    ComboBoxCustClass.ItemsSource = StaticTranslatableEnumCollection<DataWarehouseCustClass>.GetObjects();
                    // The first class is preselected, so a new customer always has a class when
                    // saved.
                    ComboBoxCustClass.SelectedIndex = 0;
                }
            }

            // Runs after the visibility changes, so restriction checks can hide further elements,
            // and the newsletter border test in EnableRestrictionChecks sees the final states.
            OwnerType ownerType = GetOwnerType();
            EnableRestrictionChecks(ownerType);
            SetLabelRequiredFields(ownerType);
        }

        /// <summary>
        /// Switches to a compact layout. Company, title, second name, assignment, documents, VAT,
        /// default client and advertising are hidden. The address and contact rows are placed in
        /// fixed rows 0 to 18, with tab indexes in the same order, so keyboard focus follows the
        /// visual order: salutation, last name, first name, street, zip code, city, country,
        /// address additions, then phones, fax, email and web address. It ends with restriction
        /// checks and required-field marks, like HandleVisibilitiesForType.
        /// </summary>
        public void HandleAdvancedVisibilities()
        {
            this.GridCompany.Visibility = Visibility.Hidden;
            this.GridTitle.Visibility = Visibility.Hidden;
            this.GridName2.Visibility = Visibility.Hidden;
            this.GridAssignment.Visibility = Visibility.Hidden;
            this.GridRegisterExtract.Visibility = Visibility.Hidden;
            this.GridTaxIdCertificate.Visibility = Visibility.Hidden;
            this.GridIdentificationCertificate.Visibility = Visibility.Hidden;
            this.TextBlockVAT.Visibility = Visibility.Hidden;
            this.BorderVATCheck1.Visibility = Visibility.Hidden;
            this.BorderVATCheck2.Visibility = Visibility.Hidden;
            this.LabelVAT.Visibility = Visibility.Hidden;
            this.TextBoxVAT.Visibility = Visibility.Hidden;
            this.ButtonVATValidate.Visibility = Visibility.Hidden;
            this.BorderVATStatus.Visibility = Visibility.Hidden;
            this.TextBlockVATDate.Visibility = Visibility.Hidden;
            this.ComboBoxDefaultClient.Visibility = Visibility.Hidden;
            this.LabelDefaultClient.Visibility = Visibility.Hidden;
            this.LabelAdvertisingAllowed.Visibility = Visibility.Hidden;
            this.CheckBoxAdvertisingAllowed.Visibility = Visibility.Hidden;

            Grid.SetRow(this.GridSalutation, 0);
            this.ComboBoxGender.TabIndex = 0;
            this.ButtonNewSalutation.TabIndex = 1;

            Grid.SetRow(this.GridLastname, 1);
            this.TextBoxLastname.TabIndex = 2;

            Grid.SetRow(this.GridFirstname, 2);
            this.TextBoxFirstname.TabIndex = 3;

            Grid.SetRow(this.GridStreet, 3);
            this.TextBoxStreet.TabIndex = 4;

            Grid.SetRow(this.GridZipcode, 4);
            this.TextBoxZipcode.TabIndex = 5;

            Grid.SetRow(this.GridCity, 5);
            this.TextBoxCity.TabIndex = 6;

            Grid.SetRow(this.GridCountry, 6);
            this.ComboBoxCountry.TabIndex = 7;

            Grid.SetRow(this.GridAddressExtra, 7);
            this.TextBoxAddressExtra.TabIndex = 8;

            Grid.SetRow(this.GridAddressExtra2, 8);
            this.TextBoxAddressExtra2.TabIndex = 9;

            Grid.SetRow(this.GridAddressExtra3, 9);
            this.TextBoxAddressExtra3.TabIndex = 10;

            // BorderContact (row 10) and BorderContact2 (row 17) hold no input, so they get no tab
            // index, which is why the web address tab index is 17 while its row is 18.
            Grid.SetRow(this.BorderContact, 10);

            Grid.SetRow(this.GridTel, 11);
            // The phone, email and web controls are composites, so the tab index is set on their
            // inner text boxes.
            this.TextBoxTelUserControl.TextBoxPhoneNumber.TabIndex = 11;

            Grid.SetRow(this.GridTel2, 12);
            this.TextBoxTel2UserControl.TextBoxPhoneNumber.TabIndex = 12;

            Grid.SetRow(this.GridMobile, 13);
            this.TextBoxMobileUserControl.TextBoxPhoneNumber.TabIndex = 13;

            Grid.SetRow(this.GridPhoneIsBlocked, 14);
            this.CheckBoxPhoneIsBlocked.TabIndex = 14;

            Grid.SetRow(this.GridFax, 15);
            this.TextBoxFax.TabIndex = 15;

            Grid.SetRow(GridEmail, 16);
            this.TextBoxEmailUserControl.TextBoxEmail.TabIndex = 16;

            Grid.SetRow(this.BorderContact2, 17);

            Grid.SetRow(this.GridWebAddress, 18);
            this.TextBoxWebAddressUserControl.TextBoxWebAddress.TabIndex = 17;

            OwnerType ownerType = GetOwnerType();
            EnableRestrictionChecks(ownerType);
            SetLabelRequiredFields(ownerType);
        }

        /// <summary>
        /// Set refered properties after calling a customer
        /// </summary>
        public void SetCallingProperties(string company, string lastname, string phonenumber)
        {
            // Overwrites whatever the company, last name and first phone boxes already hold. The
            // phone number goes into the inner text box of the first telephone control.
            this.TextBoxCompany.Text = company;
            this.TextBoxLastname.Text = lastname;
            this.TextBoxTelUserControl.TextBoxPhoneNumber.Text = phonenumber;
        }

        /// <summary>
        /// Copies a stored person into the controls. Clients are selected first, because the zip
        /// code suggestions and the assignment list depend on them. Country, gender, title, person
        /// group, default client and legal form are selected only when the list contains the stored
        /// object, while assignment and sex are assigned directly. The VAT text is loaded with
        /// _isInitialized lowered, so the stored check result survives.
        /// </summary>
        public void AugmentForm(Person person)
        {
            this._currentPerson = person;
            // A person without client links is assigned the current client when
            // EnforceSinglePersonClient is on. Otherwise the selection mirrors the person's
            // existing client links, which may be empty.
            if (person.PersonClients.Count == 0 && this._dataCollection.IxriNoSettings.EnforceSinglePersonClient)
            {
                this.ComboBoxClient.SelectedItems = new List<Client>() { _dataCollection.CurrentClient };
            }
            else
            {
                this.ComboBoxClient.SelectedItems = person.PersonClients.Select(p => p.Client);
            }

            // Rebuilt now because the set of suggested zip codes depends on the client selection
            // just made.
            AugmentZipCodeSuggestions();

            TextBoxCompany.Text = person.Company;
            this.TextBoxName2.Text = person.Name2;
            TextBoxStreet.Text = person.Street;
            TextBoxCity.Text = person.City;
            TextBoxZipcode.Text = person.Zipcode;
            // The assignment list holds only assignments of the selected clients, so this
            // selection holds only if the person's assignment belongs to one of them.
            this.ComboBoxAssignment.SelectedItem = person.Assignment;
            if (person.Country != null && this.ComboBoxCountry.Items.Contains(person.Country))
            {
                this.ComboBoxCountry.SelectedItem = person.Country;
            }
            this.ComboBoxSex.SelectedItem = person.Sex;
            this.TextBoxAccountNumber.Text = person.AccountNumber;
            this.CheckBoxIsMasterAccount.IsChecked = person.IsMasterAccount;
            // Runs after both the account text and the master flag are set. Any text-change
            // handling has seen the previous checkbox value, so the master-account controls are
            // set again from the stored pair.
            HandleDebtorNumber(person);
            this.TextBoxAddressExtra.Text = person.AddressAddition;
            this.TextBoxAddressExtra2.Text = person.AddressAddition2;
            this.TextBoxAddressExtra3.Text = person.AddressAddition3;
            if (person.Gender != null && this.ComboBoxGender.Items.Contains(person.Gender))
            {
                this.ComboBoxGender.SelectedItem = person.Gender;
            }
            if (person.Title != null && this.ComboBoxTitle.Items.Contains(person.Title))
            {
                this.ComboBoxTitle.SelectedItem = person.Title;
            }
            this.TextBoxFirstname.Text = person.Firstname;
            this.TextBoxLastname.Text = person.Lastname;

            TextBoxTelUserControl.TextBoxPhoneNumber.Text = person.Tel;
            TextBoxTel2UserControl.TextBoxPhoneNumber.Text = person.Tel2;
            TextBoxMobileUserControl.TextBoxPhoneNumber.Text = person.Mobile;
            this.CheckBoxPhoneIsBlocked.IsChecked = person.PhoneIsBlocked;
            TextBoxFax.Text = person.Fax;
            TextBoxEmailUserControl.TextBoxEmail.Text = person.Email;
            TextBoxWebAddressUserControl.TextBoxWebAddress.Text = person.WebAddress;

            // The number is loaded before BlockPersonNumberChange, which locks the number controls
            // when the number is non-empty and the setting is on.
            this.TextBoxPersonNumber.Text = person.CustomerNumber;
            this.BlockPersonNumberChange();
            if (person.PersonGroup != null && this.ComboBoxCustomerGroup.Items.Contains(person.PersonGroup))
            {
                this.ComboBoxCustomerGroup.SelectedItem = person.PersonGroup;
            }
            // The customer class is only loaded when HandleVisibilitiesForType has shown its row.
            if (GridCustClass.Visibility == Visibility.Visible)
            {
                this.ComboBoxCustClass.SelectedItem = person.DataWarehouseCustClass;
            }
            TextBoxExtra.Text = person.Addition;
            TextBoxExtra2.Text = person.Addition2;
            TextBoxExtra3.Text = person.Addition3;
            this.DatePickerCustomerSince.SelectedDate = person.CustomerSince;
            this.DatePickerBirthday.SelectedDate = person.Birthday;
            // The flag is saved, lowered while the VAT text changes, and then restored, so
            // TextBoxVAT_TextChanged does not reset the check state. The stored check date is
            // loaded afterwards and drawn, so a person checked on some date shows green with that
            // date.
            var isInitialized = this._isInitialized;
            this._isInitialized = false;
            this.TextBoxVAT.Text = person.VAT;
            this.TextBoxLeitwegId.Text = person.LeitwegId;
            this._isInitialized = isInitialized;
            this._lastPositiveVatCheck = person.LastPositiveVatCheck;
            this.RenderVatCheck();
            this.CheckBoxAdvertisingAllowed.IsChecked = person.AdvertisingAllowed;
            this.CheckBoxNewsletterAdvertisingAllowed.IsChecked = person.NewsletterAdvertisingAllowed;
            this.DatePickerNewsletterAdvertisingAllowedOptInSent.SelectedDate = person.NewsletterAdvertisingAllowedOptInSent;
            this.DatePickerNewsletterAdvertisingAllowedOptInConfirmed.SelectedDate = person.NewsletterAdvertisingAllowedOptInConfirmed;
            this.DatePickerNewsletterAdvertisingAllowedOptOut.SelectedDate = person.NewsletterAdvertisingAllowedOptOut;
            TextBoxDetails.Text = person.Details;
            // The email control also receives the whole person, not only the address text.
            TextBoxEmailUserControl.CurrentPerson = person;
            this.RegisterExtractDocumentUserControl.SelectedDocument = person.RegisterExtract;
            this.TaxIdCertificateDocumentUserControl.SelectedDocument = person.TaxIDCertificate;
            this.IdentificationCertificateDocumentUserControl.SelectedDocument = person.IdentificationCertificate;
            this.DocumentLanguageComboBox.SelectedItem = person.DefaultUILanguage;
            // Shows the file information that belongs to this person.
            this.FileInformationUserControl.DisplayFileInformationForStorable(person);
            this.DatePickerAutomationPausedUntil.SelectedDate = person.AutomationPausedUntil;
            this.CheckBoxCustomerIsFiscalUnity.IsChecked = person.IsFiscalUnity;
            if (this.ComboBoxDefaultClient.Items.Contains(person.DefaultClient))
            {
                this.ComboBoxDefaultClient.SelectedItem = person.DefaultClient;
            }

            TextBoxIdentityCardNumber.Text = person.IdentityCardNumber;
            TextBoxRegisterNumber.Text = person.RegisterNumber;
            TextBoxLocalCourt.Text = person.LocalCourt;
            TextBoxTaxNumber.Text = person.TaxNumber;
            TextBoxVATIDNumber.Text = person.VATIDNumber;
            CheckBoxIsPersonallyLiablePartner.IsChecked = person.IsPersonallyLiablePartner;

            if (person.LegalForm != null && this.ComboBoxLegalForm.Items.Contains(person.LegalForm))
            {
                this.ComboBoxLegalForm.SelectedItem = person.LegalForm;
            }
        }

        /// <summary>
        /// Builds the zip code suggestion list. It holds every zip code whose assignment is missing
        /// or has no client, plus the zip codes whose assignment belongs to the single selected
        /// client. When zero or several clients are selected, the current client is used instead.
        /// Example: with client A selected, zip codes without a client and A's zip codes are
        /// offered, but B's are not. The list is sorted by code, and each entry shows code,
        /// location, assignment name and county name, the last two null-safe.
        /// </summary>
        private void AugmentZipCodeSuggestions()
        {
            // The snapshot from ToList is filtered here, so the shared ZipCodes collection itself
            // is not changed.
            var zipcodes = _dataCollection.ZipCodes.ToList();
            //Remove assigned zipcodes and append again
            zipcodes = zipcodes.Where(z => z.Assignment == null || z.Assignment.Client == null).ToList();
            Client currentClient = null;
            if (this.ComboBoxClient.SelectedItems.Count() == 1)
            {
                currentClient = this.ComboBoxClient.SelectedItems.OfType<Client>().FirstOrDefault();
            }
            if (currentClient != null)
            {
                zipcodes.AddRange(_dataCollection.ZipCodes.Where(z => z.Assignment != null && currentClient == z.Assignment.Client).ToList());
            }
            else
            {
                zipcodes.AddRange(_dataCollection.ZipCodes.Where(z => z.Assignment != null && _dataCollection.CurrentClient == z.Assignment.Client).ToList());
            }
            zipcodes = zipcodes.OrderBy(z => z.Code).ToList();
            // Hooks the popup search to the zip code box with the entry lists built below.
            // OnZipCodeSelectionChanged receives the chosen suggestion.
            ValidationController.EnableSuggestionPopUpSearch<ZipCode>(this.TextBoxZipcode,
                                                                      zipcodes.ToDictionary(zc => zc, zc =>
                                                                          {
                                                                              List<PopUpSuggestionEntry>
                                                                                  suggestionEntries =
                                                                                      new List
                                                                                      <PopUpSuggestionEntry>()
                                                                                      {
                                                                                          new PopUpSuggestionEntry(
                                                                                              "FormZipcode",
                                                                                              zc.Code, false),
                                                                                          new PopUpSuggestionEntry(
                                                                                              "FormLocation",
                                                                                              zc.Location, false),
                                                                                          new PopUpSuggestionEntry(
                                                                                              "FormAssigment",
                                                                                              zc.Assignment?.Name, false),
                                                                                          new PopUpSuggestionEntry(
                                                                                              "FormCounty", zc.County?.Name, false)
                                                                                      };
                                                                              return suggestionEntries;
                                                                          }), "CodeLocation",
                                                                      this.OnZipCodeSelectionChanged);
        }

        /// <summary>
        /// Runs every check rather than stopping at the first failure, and appends one translated
        /// line per failure after the errorMessage text passed in. The return value is false if any
        /// check failed. It has a side effect: with generic account numbering on, an empty account
        /// number for a customer or supplier is generated and reserved here, even if another check
        /// then fails.
        /// </summary>
        public bool FormIsValid(DataCollection dataCollection, ref string errorMessage, Person person)
        {
            var translator = ControlTranslator.Instance(dataCollection);
            StringBuilder errorBuilder = new StringBuilder(errorMessage);
            bool success = true;
            // Either a last name or a company must be given. PersonType.User additionally needs a
            // last name, and that failure reuses the same message.
            if (string.IsNullOrEmpty(this.TextBoxLastname.Text) && string.IsNullOrEmpty(TextBoxCompany.Text))
            {
                success = false;
                errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageInvalidLastnameAndCompany"));
            }
            if (this._personType == PersonType.User && string.IsNullOrEmpty(this.TextBoxLastname.Text))
            {
                success = false;
                errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageInvalidLastnameAndCompany"));
            }
            // Every type except User needs a person number. The message names the crew, customer
            // or supplier number, or reports an unknown type for any other type.
            if (this._personType != PersonType.User && string.IsNullOrEmpty(this.TextBoxPersonNumber.Text))
            {
                success = false;
                if (this._personType == PersonType.Crew)
                {
                    errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageInvalidCrewNumber"));
                }
                else if (this._personType == PersonType.Customer)
                {
                    errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageInvalidCustomerNumber"));
                }
                else if (this._personType == PersonType.Supplier)
                {
                    errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageInvalidSupplierNumber"));
                }
                else
                {
                    errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageUnknownPersonType"));
                }
            }
            // With AdvancedPersonValidation on, email and the first telephone are required. These
            // are the labels Initialize shows in bold.
            if (dataCollection.IxriNoSettings.AdvancedPersonValidation && string.IsNullOrEmpty(this.TextBoxEmailUserControl.TextBoxEmail.Text))
            {
                success = false;
                errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageInvalidEmail"));
            }
            if (dataCollection.IxriNoSettings.AdvancedPersonValidation && string.IsNullOrEmpty(this.TextBoxTelUserControl.TextBoxPhoneNumber.Text))
            {
                success = false;
                errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageInvalidTelephone"));
            }
            // Agents skip every person-number and account-number check below. This test uses the
            // Value string "AGENT", while the checks above use PersonType.User.
            if (this._personType.Value != "AGENT")
            {
                // Asks the database whether another person of this type already uses the entered
                // number.
                if (dataCollection.IxriNoSettings.CheckPersonNumberDuplication && this.CustomerNumberIsDuplicated(person))
                {
                    success = false;
                    errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageDuplicatePersonNumber"));
                }
                // When the account number must equal the person number, any difference is an error
                // with a type-specific message. TextBoxPersonNumber_TextChanged normally keeps the
                // two in step.
                if (dataCollection.IxriNoSettings.SetAccountNumberEqualToCustomerNumber)
                {
                    if (this.TextBoxPersonNumber.Text != this.TextBoxAccountNumber.Text)
                    {
                        success = false;
                        if (this._personType == PersonType.Crew)
                        {
                            errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageNotEqualAccountNumber"));
                        }
                        else if (this._personType == PersonType.Customer)
                        {
                            errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageNotEqualDebitNumber"));
                        }
                        else if (this._personType == PersonType.Supplier)
                        {
                            errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageNotEqualCreditNumber"));
                        }
                        else
                        {
                            errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageNotEqualAccountNumber"));
                        }
                    }
                }
                else if(_dataCollection.IxriNoSettings.UseGenericAccountNumber &&
                    string.IsNullOrEmpty(TextBoxAccountNumber.Text) &&
                    _personType.Value.In(new[] { "CUSTOMER", "SUPPLIER" }))
                {
                    // Uses the same client rule as the generate button: the single selected
                    // client, or null for none or several.
                    if (this.ComboBoxClient.SelectedItems.Count() == 1)
                    {
                        this.TextBoxAccountNumber.Text = GetNewAccountNumber(this.ComboBoxClient.SelectedItems.OfType<Client>().FirstOrDefault());
                    }
                    else
                    {
                        this.TextBoxAccountNumber.Text = GetNewAccountNumber(null);
                    }
                }
                // Runs after the automatic fill above, so a generated account number satisfies the
                // requirement. If no generic number is configured, the box stays empty and this
                // check fails.
                if (dataCollection.IxriNoSettings.RequireAccountNumber || dataCollection.IxriNoSettings.SetAccountNumberEqualToCustomerNumber)
                {
                    if (string.IsNullOrEmpty(this.TextBoxAccountNumber.Text))
                    {
                        success = false;
                        if (this._personType == PersonType.Crew)
                        {
                            errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageRequireAccountNumber"));
                        }
                        else if (this._personType == PersonType.Customer)
                        {
                            errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageRequireDebitNumber"));
                        }
                        else if (this._personType == PersonType.Supplier)
                        {
                            errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageRequireCreditNumber"));
                        }
                        else
                        {
                            errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageRequireAccountNumber"));
                        }
                    }
                }
                // The duplicate check only runs for customers and suppliers with a non-empty
                // account number, and it queries the database.
                if (dataCollection.IxriNoSettings.CheckAccountNumberDuplication &&
                    this._personType.Value.In(new[] { "CUSTOMER", "SUPPLIER" }) &&
                    !string.IsNullOrEmpty(this.TextBoxAccountNumber.Text) && this.AccountNumberIsDuplicated(person))
                {
                    success = false;
                    if (this._personType == PersonType.Crew)
                    {
                        errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageDuplicateAccountNumber"));
                    }
                    else if (this._personType == PersonType.Customer)
                    {
                        errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageDuplicateDebtorNumber"));
                    }
                    else if (this._personType == PersonType.Supplier)
                    {
                        errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageDuplicateCreditorNumber"));
                    }
                    else
                    {
                        errorBuilder.AppendLine(translator.TranslateCode("ErrorMessageDuplicateAccountNumber"));
                    }
                }
            }

            // The same three keys marked by SetLabelRequiredFields are checked here. For the combo
            // boxes, the displayed Text is checked, not SelectedItem.
            RequiredFieldValidationController.ValidateRequiredField(this.TextBoxZipcode.Text, GetOwnerType(),
                "Zipcode", ref errorBuilder, ref success);

            RequiredFieldValidationController.ValidateRequiredField(this.ComboBoxAssignment.Text, GetOwnerType(),
                "Assignment", ref errorBuilder, ref success);

            RequiredFieldValidationController.ValidateRequiredField(this.ComboBoxCustomerGroup.Text, GetOwnerType(),
                "PersonGroup", ref errorBuilder, ref success);

            // The ref argument is replaced by the original text plus every appended error line.
            errorMessage = errorBuilder.ToString();
            return success;
        }

        /// <summary>
        /// Counts persons of the current type with the entered number through a stored procedure. A
        /// person already stored with a non-empty hashcode uses the update procedure, which also
        /// receives that hashcode. New persons use the create procedure, which receives only the
        /// number and type. The count read from the callback decides the result: greater than zero
        /// means duplicated.
        /// </summary>
        private bool CustomerNumberIsDuplicated(Person person)
        {
            int count = 0;
            if (person != null && !string.IsNullOrEmpty(person.Hashcode) && person.IsStored)
            {
                this._dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PERSON_COUNT_NUMBER_UPDATE", command =>
                {
                    command.Parameters.Add(this._dataCollection.Client.CreateParameter("@hashcode", person.Hashcode));
                    command.Parameters.Add(this._dataCollection.Client.CreateParameter("@personNumber", this.TextBoxPersonNumber.Text));
                    command.Parameters.Add(this._dataCollection.Client.CreateParameter("@personType", _personType.NumericValue));
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // If the reader returns several rows, the COUNT of the last row is
                            // kept.
                            count = ReaderConversion.ToInt32(reader, "COUNT");
                        }
                    }
                });
            }
            else
            {
                this._dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PERSON_COUNT_NUMBER_CREATE", command =>
                {
                    command.Parameters.Add(this._dataCollection.Client.CreateParameter("@personNumber", this.TextBoxPersonNumber.Text));
                    command.Parameters.Add(this._dataCollection.Client.CreateParameter("@personType", _personType.NumericValue));
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            count = ReaderConversion.ToInt32(reader, "COUNT");
                        }
                    }
                });
            }

            return count > 0;
        }

        /// <summary>
        /// Same scheme as CustomerNumberIsDuplicated, for the account number. The person type is
        /// taken from the person object rather than from _personType.
        /// </summary>
        private bool AccountNumberIsDuplicated(Person person)
        {
            int count = 0;
            if (person != null && !string.IsNullOrEmpty(person.Hashcode) && person.IsStored)
            {
                this._dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PERSON_COUNT_ACCOUNTNUMBER_UPDATE", command =>
                {
                    command.Parameters.Add(this._dataCollection.Client.CreateParameter("@hashcode", person.Hashcode));
                    command.Parameters.Add(this._dataCollection.Client.CreateParameter("@accountNumber", this.TextBoxAccountNumber.Text));
                    command.Parameters.Add(this._dataCollection.Client.CreateParameter("@personType", person.PersonType.NumericValue));
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            count = ReaderConversion.ToInt32(reader, "COUNT");
                        }
                    }
                });
            }
            else
            {
                this._dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PERSON_COUNT_ACCOUNTNUMBER_CREATE", command =>
                {
                    command.Parameters.Add(this._dataCollection.Client.CreateParameter("@accountNumber", this.TextBoxAccountNumber.Text));
                    command.Parameters.Add(this._dataCollection.Client.CreateParameter("@personType", person.PersonType.NumericValue));
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            count = ReaderConversion.ToInt32(reader, "COUNT");
                        }
                    }
                });
            }

            return count > 0;
        }

        /// <summary>
        /// Looks up the generic number assignment for the person type and client, and reserves its
        /// next number. When no assignment matches, the null-conditional yields null, and the box
        /// it is written into ends up empty.
        /// </summary>
        private string GetNewAccountNumber(Client client)
        {
            return GenericNumberAssignment.GetGenericNumber(this._dataCollection.GenericNumberAssignments, this._personType, client, true)?.ReserveNumber();
        }

        /// <summary>
        /// Null persons are ignored. Otherwise the stored master flag and account number decide the
        /// master-account control states.
        /// </summary>
        private void HandleDebtorNumber(Person person)
        {
            if (person != null)
            {
                HandleDebtorNumber(person.IsMasterAccount, person.AccountNumber);
            }
        }

        /// <summary>
        /// A master account makes the number read-only, keeps the master checkbox usable and
        /// disables the master chooser. For a non-master number, PersonController is asked whether
        /// the number already has a master. If so, the master checkbox is locked and only the
        /// chooser stays enabled. If not, both are enabled. TextBoxAccountNumber_TextChanged calls
        /// this on every text change, so the lookup runs once per edit.
        /// </summary>
        private void HandleDebtorNumber(bool isMasterAccount, string debtorNumber)
        {
            if (isMasterAccount)
            {
                //The string value of the master account number is fixed by the database trigger
                this.TextBoxAccountNumber.IsReadOnly = true;
                this.CheckBoxIsMasterAccount.IsEnabled = true;
                this.ButtonSelectMasterDebtorNumber.IsEnabled = false;
            }
            else
            {
                //Check whether we already assigned at least one of the master or subaccounts
                if (PersonController.CheckIfDebtorNumberHasMaster(this._dataCollection, debtorNumber))
                {
                    this.CheckBoxIsMasterAccount.IsEnabled = false;
                    this.ButtonSelectMasterDebtorNumber.IsEnabled = true;
                }
                else
                {
                    this.CheckBoxIsMasterAccount.IsEnabled = true;
                    this.ButtonSelectMasterDebtorNumber.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Writes every control back into the person. Client links are synchronized and stored
        /// first. Country, gender, title and person group are only overwritten when something is
        /// selected, so an empty selection keeps the old value, while the other combo boxes write
        /// null when nothing is selected. Documents the user removed are deleted right away. The
        /// person number is locked and the master-account controls are refreshed afterwards. The
        /// ref parameter is never reassigned; only the object it refers to is changed.
        /// </summary>
        public void Save(ref Person person)
        {
            SavePersonClients(person);
            person.Company = this.TextBoxCompany.Text;
            person.Name2 = this.TextBoxName2.Text;
            person.Street = this.TextBoxStreet.Text;
            person.City = this.TextBoxCity.Text;
            person.Zipcode = this.TextBoxZipcode.Text;
            person.Assignment = this.ComboBoxAssignment.SelectedItem as Assignment;
            if (this.ComboBoxCountry.SelectedItem != null)
            {
                person.Country = (Country)this.ComboBoxCountry.SelectedItem;
            }
            person.AddressAddition = this.TextBoxAddressExtra.Text;
            person.AddressAddition2 = this.TextBoxAddressExtra2.Text;
            person.AddressAddition3 = this.TextBoxAddressExtra3.Text;
            if (this.ComboBoxGender.SelectedItem != null)
            {
                person.Gender = (Salutation)this.ComboBoxGender.SelectedItem;
            }
            // A direct cast, so an empty sex selection stores null.
            person.Sex = (PersonSex)this.ComboBoxSex.SelectedItem;
            if (this.ComboBoxTitle.SelectedItem != null)
            {
                person.Title = (Title)this.ComboBoxTitle.SelectedItem;
            }
            person.Firstname = this.TextBoxFirstname.Text;
            person.Lastname = this.TextBoxLastname.Text;
            person.Tel = this.TextBoxTelUserControl.TextBoxPhoneNumber.Text;
            person.Tel2 = this.TextBoxTel2UserControl.TextBoxPhoneNumber.Text;
            person.Mobile = this.TextBoxMobileUserControl.TextBoxPhoneNumber.Text;
            person.Fax = this.TextBoxFax.Text;
            person.Email = this.TextBoxEmailUserControl.TextBoxEmail.Text;
            person.WebAddress = this.TextBoxWebAddressUserControl.TextBoxWebAddress.Text;
            person.CustomerNumber = this.TextBoxPersonNumber.Text;
            // Locks the number controls once a number has been saved, if the
            // BlockPersonNumberChange setting is on.
            this.BlockPersonNumberChange();
            person.AccountNumber = this.TextBoxAccountNumber.Text;
            person.IsMasterAccount = this.CheckBoxIsMasterAccount.IsChecked.Value;
            if (this.ComboBoxCustomerGroup.SelectedItem != null)
            {
                person.PersonGroup = (PersonGroup)this.ComboBoxCustomerGroup.SelectedItem;
            }
            // As in AugmentForm, the class is only written when its row is visible.
            if (GridCustClass.Visibility == Visibility.Visible)
            {
                person.DataWarehouseCustClass = (DataWarehouseCustClass)ComboBoxCustClass.SelectedItem;
            }
            person.Addition = this.TextBoxExtra.Text;
            person.Addition2 = this.TextBoxExtra2.Text;
            person.Addition3 = this.TextBoxExtra3.Text;
            person.CustomerSince = this.DatePickerCustomerSince.SelectedDate;
            person.Birthday = this.DatePickerBirthday.SelectedDate;
            person.VAT = this.TextBoxVAT.Text;
            person.LeitwegId = this.TextBoxLeitwegId.Text;
            person.LastPositiveVatCheck = this._lastPositiveVatCheck;
            person.AdvertisingAllowed = this.CheckBoxAdvertisingAllowed.IsChecked.Value;
            person.NewsletterAdvertisingAllowed = this.CheckBoxNewsletterAdvertisingAllowed.IsChecked.Value;
            person.NewsletterAdvertisingAllowedOptInSent = this.DatePickerNewsletterAdvertisingAllowedOptInSent.SelectedDate;
            person.NewsletterAdvertisingAllowedOptInConfirmed = this.DatePickerNewsletterAdvertisingAllowedOptInConfirmed.SelectedDate;
            person.NewsletterAdvertisingAllowedOptOut = this.DatePickerNewsletterAdvertisingAllowedOptOut.SelectedDate;
            person.Details = this.TextBoxDetails.Text;
            person.PhoneIsBlocked = this.CheckBoxPhoneIsBlocked.IsChecked.Value;

            // Each removed document is deleted here, during Save, before the person itself is
            // stored. The removed document is then also recorded on the person.
            if (RegisterExtractDocumentUserControl.RemovedDocument != null)
            {
                RegisterExtractDocumentUserControl.RemovedDocument.Delete();
            }

            if (TaxIdCertificateDocumentUserControl.RemovedDocument != null)
            {
                TaxIdCertificateDocumentUserControl.RemovedDocument.Delete();
            }

            if (IdentificationCertificateDocumentUserControl.RemovedDocument != null)
            {
                IdentificationCertificateDocumentUserControl.RemovedDocument.Delete();
            }

            person.RegisterExtract = this.RegisterExtractDocumentUserControl.SelectedDocument;
            person.RemovedRegisterExtract = this.RegisterExtractDocumentUserControl.RemovedDocument;
            person.TaxIDCertificate = this.TaxIdCertificateDocumentUserControl.SelectedDocument;
            person.RemovedTaxIDCertificate = this.TaxIdCertificateDocumentUserControl.RemovedDocument;
            person.IdentificationCertificate = this.IdentificationCertificateDocumentUserControl.SelectedDocument;
            person.RemovedIdentificationCertificate = this.IdentificationCertificateDocumentUserControl.RemovedDocument;
            person.AutomationPausedUntil = this.DatePickerAutomationPausedUntil.SelectedDate;
            // The language selection is cast directly and stored, so an empty selection stores
            // null.
            person.DefaultUILanguage = (TranslationCollection)this.DocumentLanguageComboBox.SelectedItem;
            person.IsFiscalUnity = CheckBoxCustomerIsFiscalUnity.IsChecked.Value;
            person.DefaultClient = ComboBoxDefaultClient.SelectedItem as Client;

            person.IdentityCardNumber = TextBoxIdentityCardNumber.Text;
            person.RegisterNumber = TextBoxRegisterNumber.Text;
            person.LocalCourt = TextBoxLocalCourt.Text;
            person.TaxNumber = TextBoxTaxNumber.Text;
            person.VATIDNumber = TextBoxVATIDNumber.Text;
            person.IsPersonallyLiablePartner = CheckBoxIsPersonallyLiablePartner.IsChecked.Value;
            person.LegalForm = ComboBoxLegalForm.SelectedItem as LegalForm;
            HandleDebtorNumber(person);
        }

        /// <summary>
        /// Compares the client selection with the person's existing client links. Example: with
        /// links {A, B} and selection {B, C}, link A is marked deleted and removed, link C is
        /// created and stored, and B stays. Only clients in the combo box's ItemsSource can be
        /// removed, so links to clients the user cannot see are kept. Both the global PersonClients
        /// list and the person's list are updated, and the zip code suggestions are rebuilt
        /// afterwards.
        /// </summary>
        private void SavePersonClients(Person person)
        {
            // New clients are computed before any removal, from the selection against the
            // unchanged links.
            List<Client> newClients = this.ComboBoxClient.SelectedItems.OfType<Client>().Where(c => !person.PersonClients.Any(p => p.Client == c)).ToList();
            foreach (var client in this.ComboBoxClient.ItemsSource.OfType<Client>().Where(c => !this.ComboBoxClient.SelectedItems.OfType<Client>().Any(c2 => c2 == c) && person.PersonClients.Any(p => p.Client == c)).ToList())
            {
                var personClient = person.PersonClients.FirstOrDefault(p => p.Client == client);
                if (personClient != null)
                {
                    personClient.IsDeleted = true;
                    personClient.HandleStorable();
                    DataCollection.CurrentInstance.PersonClients.Remove(personClient);
                    person.PersonClients.Remove(personClient);
                }
            }

            foreach (var client in newClients)
            {
                var personClient = new PersonClient();
                personClient.Client = client;
                personClient.Person = person;
                personClient.IsLoaded = true;
                personClient.HandleStorable();
                DataCollection.CurrentInstance.PersonClients.Add(personClient);
                person.PersonClients.Add(personClient);
            }
            AugmentZipCodeSuggestions();
        }

        /// <summary>
        /// Changes the program-wide TranslationController.CurrentUILanguage to the chosen language,
        /// or back to the default language when nothing is selected.
        /// </summary>
        private void DocumentLanguageComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if ((TranslationCollection)this.DocumentLanguageComboBox.SelectedItem != null)
                {
                    TranslationController.CurrentUILanguage = (TranslationCollection)this.DocumentLanguageComboBox.SelectedItem;
                }
                else
                {
                    TranslationController.CurrentUILanguage = TranslationController.DefaultUILanguage;
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        /// <summary>
        /// When the account number must equal the person number, every person number change is
        /// copied into the account box, including changes made by AugmentForm and the generate or
        /// choose images.
        /// </summary>
        private void TextBoxPersonNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_dataCollection.IxriNoSettings.SetAccountNumberEqualToCustomerNumber)
                {
                    this.TextBoxAccountNumber.Text = this.TextBoxPersonNumber.Text;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Locks the number box and both number images only when a number exists and the
        /// BlockPersonNumberChange setting is on. It never unlocks them, and an empty number leaves
        /// them unchanged.
        /// </summary>
        private void BlockPersonNumberChange()
        {
            if (!string.IsNullOrEmpty(this.TextBoxPersonNumber.Text) && DataCollection.CurrentInstance.IxriNoSettings.BlockPersonNumberChange)
            {
                this.TextBoxPersonNumber.IsEnabled = false;
                this.ImageNewPersonNumber.IsEnabled = false;
                this.ImageChoosePersonNumber.IsEnabled = false;
            }
        }

        /// <summary>
        /// Checking the box makes the account number read-only and disables the master chooser, and
        /// unchecking reverses both. A null checked state counts as unchecked. Unlike
        /// HandleDebtorNumber, it leaves the checkbox's own enabled state alone.
        /// </summary>
        private void CheckBoxIsMasterAccount_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.CheckBoxIsMasterAccount.IsChecked.GetValueOrDefault())
                {
                    //The string value of the master account number is fixed by the database trigger
                    this.TextBoxAccountNumber.IsReadOnly = true;
                    this.ButtonSelectMasterDebtorNumber.IsEnabled = false;
                }
                else
                {
                    this.TextBoxAccountNumber.IsReadOnly = false;
                    this.ButtonSelectMasterDebtorNumber.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Re-evaluates the master-account controls for each change of the account text, using the
        /// current checkbox state.
        /// </summary>
        private void TextBoxAccountNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                HandleDebtorNumber(this.CheckBoxIsMasterAccount.IsChecked.Value, this.TextBoxAccountNumber.Text);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The splash is shown before the try block so that finally always stops it. A non-null
        /// lookup result stores the current time as the last positive check and at once stores a
        /// history entry with action EXECUTED, the current user, and the loaded person as both
        /// source and target. A null result or any exception stores DateTime.MinValue, which shows
        /// red. The new state reaches the person only when Save runs.
        /// </summary>
        private void ButtonVATValidate_Click(object sender, RoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            try
            {
                var result = EuropeanVatInformationController.Get(this.TextBoxVAT.Text);
                if (result != null)
                {
                    this._lastPositiveVatCheck = DateTime.Now;
                    History history = new History(this._dataCollection.Configuration, this._dataCollection.Client, true)
                    {
                        IsLoaded = true,
                        DateTime = this._lastPositiveVatCheck,
                        PersonUser = this._dataCollection.CurrentUser,
                        Action = HistoryAction.GetAction(this._dataCollection.Configuration, "EXECUTED"),
                        Source = new HistoryParticipator(this._dataCollection.Configuration)
                        {
                            Type = HistoryParticipatorType.Customer,
                            Object = this._currentPerson,
                            Hashcode = this._currentPerson.Hashcode
                        },
                        Target = new HistoryParticipator(this._dataCollection.Configuration)
                        {
                            Type = HistoryParticipatorType.EuropeanVatInformationCheck,
                            Object = this._currentPerson,
                            Hashcode = this._currentPerson.Hashcode
                        }
                    };
                    history.HandleStorable();
                }
                else
                {
                    this._lastPositiveVatCheck = DateTime.MinValue;
                }
                this.RenderVatCheck();
            }
            catch (Exception ex)
            {
                ex.Log();
                this._lastPositiveVatCheck = DateTime.MinValue;
                this.RenderVatCheck();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Draws the three-state result. Null gives yellow with no date, DateTime.MinValue gives
        /// red with no date, and any other value gives green with that date in the configured short
        /// date format. Both the date text and the status border get the matching translated
        /// tooltip.
        /// </summary>
        private void RenderVatCheck()
        {
            if (!this._lastPositiveVatCheck.HasValue)
            {
                this.TextBlockVATDate.Text = "";
                this.TextBlockVATDate.ToolTip = this._dataCollection.GetTranslation("ToolTipVatCheckNone");
                this.BorderVATStatus.ToolTip = this._dataCollection.GetTranslation("ToolTipVatCheckNone");
                this.BorderVATStatus.Background = Brushes.Yellow;
            }
            else if (this._lastPositiveVatCheck == DateTime.MinValue)
            {
                this.TextBlockVATDate.Text = "";
                this.TextBlockVATDate.ToolTip = this._dataCollection.GetTranslation("ToolTipVatCheckNegative");
                this.BorderVATStatus.ToolTip = this._dataCollection.GetTranslation("ToolTipVatCheckNegative");
                this.BorderVATStatus.Background = Brushes.Red;
            }
            else
            {
                this.TextBlockVATDate.Text = this._lastPositiveVatCheck.Value.ToString(_dataCollection.Configuration.DateFormat.ShortDateFormat);
                this.TextBlockVATDate.ToolTip = this._dataCollection.GetTranslation("ToolTipVatCheckPositive");
                this.BorderVATStatus.ToolTip = this._dataCollection.GetTranslation("ToolTipVatCheckPositive");
                this.BorderVATStatus.Background = Brushes.Green;
            }
        }

        /// <summary>
        /// After initialization, any edit of a VAT number with a known status resets the state to
        /// "not checked", so a status is not kept for text it was not checked against. When the
        /// state is already null, nothing is redrawn.
        /// </summary>
        private void TextBoxVAT_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (this._isInitialized && this._lastPositiveVatCheck.HasValue)
                {
                    this._lastPositiveVatCheck = null;
                    this.RenderVatCheck();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Notifies subscribers of the new assignment only after Initialize has finished. The
        /// selection is passed as an Assignment, or null.
        /// </summary>
        private void ComboBoxAssignment_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (this._isInitialized && this.AssignmentChanged != null)
                {
                    this.AssignmentChanged.Invoke(sender, this.ComboBoxAssignment.SelectedItem as Assignment);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The assignment list and the zip code suggestions both depend on the selected clients, so
        /// both are rebuilt whenever the selection changes.
        /// </summary>
        private void ComboBoxClient_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                UpdateAssignmentItemSources();
                AugmentZipCodeSuggestions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
