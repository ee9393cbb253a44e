/*
 * A WPF form section that edits a person's address, VAT, truck approach type and delivery
 * information. Initialize must run first: it fills the country and truck-approach lists, wires the
 * zip code suggestion popup, applies restriction checks and translates the labels, and it stores
 * the data collection that the later methods read. RenderFormCustomer copies a Person into the
 * controls, or clears and disables them when there is none. Save copies the controls back into a
 * Person. Enabling and read-only changes share the stored owner type and read-only flag, and each
 * one re-runs the restriction checks afterwards.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Events;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System.Windows;
using System.Windows.Controls;
using System;
using System.Linq;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessHandlerCustomerAddressUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerCustomerAddressUserControl : UserControl
    {
        public event AssignmentChangedEventHandler AssignmentChanged;
        /// <summary>
        /// Raised from the country combo box's SelectionChanged handler, and only when at least one
        /// handler is attached.
        /// </summary>
        public event CountryChangedEventHandler CountryChanged;

        private Window _owner;
        /// <summary>
        /// Set by Initialize. RenderFormCustomer and ResetFormCustomer read its settings and person
        /// collections, so neither may run before Initialize.
        /// </summary>
        private DataCollection _dataCollection;
        private OwnerType _ownerType;
        private bool _isInitialized;
        /// <summary>
        /// Remembered so that RenderFormCustomer can re-apply read-only mode after it re-enables
        /// every control.
        /// </summary>
        private bool _isReadOnly;

        public ProcessHandlerCustomerAddressUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, OwnerType ownerType, Client client = null)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _ownerType = ownerType;

            // The source is cleared before it is reassigned, so a repeated Initialize starts again
            // from a fresh list.
            ComboBoxCountry.ItemsSource = null;
            ComboBoxCountry.ItemsSource = Country.GetCountries();

            ComboBoxTruckApproachType.ItemsSource = null;
            ComboBoxTruckApproachType.ItemsSource = StaticTranslatableEnumCollection<TruckApproachType>.GetObjects();

            List<ZipCode> zipCodes = _dataCollection.ZipCodes.ToList();
            // Keeps zip codes that belong to no client: either they have no assignment at all, or
            // their assignment has no client.
            zipCodes = zipCodes.Where(z => z.Assignment is null || z.Assignment.Client is null).ToList();

            if (client is not null)
            {
                // Adds the zip codes assigned to the given client. These cannot already be in the
                // list, because a match needs a non-null client and the filter above dropped
                // those. That matters because ToDictionary below throws on a repeated key. For
                // example, with A unassigned, B assigned to client X and C assigned with no
                // client, passing X gives A, C, B, while passing no client gives A, C.
                zipCodes.AddRange(_dataCollection.ZipCodes.Where(z => z.Assignment is not null && client == z.Assignment.Client).ToList());
            }

            zipCodes = zipCodes.OrderBy(z => z.Code).ToList();

            // Each suggestion row shows code, location, assignment name and county. A missing
            // assignment or county shows as a null entry instead of throwing. Picking a row goes
            // to OnZipCodeSelectionChanged.
            ValidationController.EnableSuggestionPopUpSearch(
                TextBoxZipcode,
                zipCodes.ToDictionary(zc => zc, zc => new List<PopUpSuggestionEntry>{
                    new PopUpSuggestionEntry("FormZipcode", zc.Code),
                    new PopUpSuggestionEntry("FormLocation", zc.Location),
                    new PopUpSuggestionEntry("FormAssigment", zc.Assignment?.Name),
                    new PopUpSuggestionEntry("FormCounty", zc.County?.Name)
                }),
                displayMemberPath: "CodeLocation",
                selectionChanged: OnZipCodeSelectionChanged);

            EnableRestrictionChecks(ownerType);
            Translate(dataCollection);
        }

		private void EnableRestrictionChecks(OwnerType ownerType)
        {
            // Each label and its input control are registered under the same key, so both follow
            // the same restriction for the given owner type.
            RestrictionController.EnableRestrictionChecks(LabelStreet, ownerType, "Person.Street");
            RestrictionController.EnableRestrictionChecks(TextBoxStreet, ownerType, "Person.Street");
            RestrictionController.EnableRestrictionChecks(LabelCompany, ownerType, "Person.Company");
            RestrictionController.EnableRestrictionChecks(TextBoxCompany, ownerType, "Person.Company");
            RestrictionController.EnableRestrictionChecks(LabelName2, ownerType, "Person.Name2");
            RestrictionController.EnableRestrictionChecks(TextBoxName2, ownerType, "Person.Name2");
            RestrictionController.EnableRestrictionChecks(LabelZipcode, ownerType, "Person.Zipcode");
            RestrictionController.EnableRestrictionChecks(TextBoxZipcode, ownerType, "Person.Zipcode");
            RestrictionController.EnableRestrictionChecks(LabelCity, ownerType, "Person.City");
            RestrictionController.EnableRestrictionChecks(TextBoxCitx, ownerType, "Person.City");
            RestrictionController.EnableRestrictionChecks(LabelCountry, ownerType, "Person.Country");
            RestrictionController.EnableRestrictionChecks(ComboBoxCountry, ownerType, "Person.Country");
            RestrictionController.EnableRestrictionChecks(LabelAddressExtra, ownerType, "Person.AddressAddition");
            RestrictionController.EnableRestrictionChecks(TextBoxAddressExtra, ownerType, "Person.AddressAddition");
            RestrictionController.EnableRestrictionChecks(LabelAddressExtra2, ownerType, "Person.AddressAddition2");
            RestrictionController.EnableRestrictionChecks(TextBoxAddressExtra2, ownerType, "Person.AddressAddition2");
            RestrictionController.EnableRestrictionChecks(LabelAddressExtra3, ownerType, "Person.AddressAddition3");
            RestrictionController.EnableRestrictionChecks(TextBoxAddressExtra3, ownerType, "Person.AddressAddition3");
            RestrictionController.EnableRestrictionChecks(LabelVAT, ownerType, "Person.VAT");
            RestrictionController.EnableRestrictionChecks(TextBoxVAT, ownerType, "Person.VAT");
            // The later keys come from nameof, so renaming those Person properties also changes
            // the keys.
            RestrictionController.EnableRestrictionChecks(LabelTruckApproachType, ownerType, nameof(Person.TruckApproachType));
            RestrictionController.EnableRestrictionChecks(ComboBoxTruckApproachType, ownerType, nameof(Person.TruckApproachType));
            RestrictionController.EnableRestrictionChecks(BorderDeliveryInformation, ownerType, nameof(Person.DeliveryInformation));
            RestrictionController.EnableRestrictionChecks(GridDeliveryInformation, ownerType, nameof(Person.DeliveryInformation));
            RestrictionController.EnableRestrictionChecks(LabelDeliveryInformation, ownerType, nameof(Person.DeliveryInformation));
            RestrictionController.EnableRestrictionChecks(TextBoxDeliveryInformation, ownerType, nameof(Person.DeliveryInformation));
        }

        private void Translate(DataCollection dataCollection)
        {
            // The translator is obtained from the data collection. Each key used here, such as
            // FormZipcode, is a translation key, not the text that is shown.
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateLabel(LabelCompany, "FormCompany");
            translator.TranslateLabel(LabelName2, "FormName2");
            translator.TranslateLabel(LabelStreet, "FormStreet");
            translator.TranslateLabel(LabelZipcode, "FormZipcode");
            translator.TranslateLabel(LabelCity, "FormCity");
            translator.TranslateLabel(LabelCountry, "FormCountry");
            translator.TranslateLabel(LabelAddressExtra, "FormAddressAddition");
            translator.TranslateLabel(LabelAddressExtra2, "FormAddressAddition2");
            translator.TranslateLabel(LabelAddressExtra3, "FormAddressAddition3");
            translator.TranslateLabel(LabelVAT, "FormVAT");
            translator.TranslateLabel(LabelTruckApproachType, "FormTruckApproachType");
            translator.TranslateLabel(LabelDeliveryInformation, "FormDeliveryInformation");
        }

        public void EnableReadOnlyForm(bool readOnly)
		{
            _isReadOnly = readOnly;
            TextBoxCompany.IsReadOnly = readOnly;
            TextBoxName2.IsReadOnly = readOnly;
            TextBoxStreet.IsReadOnly = readOnly;
            TextBoxZipcode.IsReadOnly = readOnly;
            TextBoxCitx.IsReadOnly = readOnly;
            // The country combo box is disabled rather than set to read-only.
            ComboBoxCountry.IsEnabled = !readOnly;
            TextBoxAddressExtra.IsReadOnly = readOnly;
            TextBoxAddressExtra2.IsReadOnly = readOnly;
            TextBoxAddressExtra3.IsReadOnly = readOnly;
            TextBoxVAT.IsReadOnly = readOnly;
            ComboBoxTruckApproachType.IsReadOnly = readOnly;
            TextBoxDeliveryInformation.IsReadOnly = readOnly;

            // Runs after the flags above, so that whatever the restriction checks set is applied
            // last.
            EnableRestrictionChecks(_ownerType);
        }

        public void RenderFormCustomer(Person person)
        {
            if (person is not null)
            {
                TextBoxCompany.Text = person.Company;
                TextBoxName2.Text = person.Name2;
                TextBoxStreet.Text = person.Street;
                TextBoxZipcode.Text = person.Zipcode;
                TextBoxCitx.Text = person.City;

                // A country is only selected if the combo box lists it. Otherwise the previous
                // selection stays.
                if (person.Country is not null && ComboBoxCountry.Items.Contains(person.Country))
                {
                    ComboBoxCountry.SelectedItem = person.Country;
                }

                TextBoxAddressExtra.Text = person.AddressAddition;
                TextBoxAddressExtra2.Text = person.AddressAddition2;
                TextBoxAddressExtra3.Text = person.AddressAddition3;
                TextBoxVAT.Text = person.VAT;
                ComboBoxTruckApproachType.SelectedItem = person.TruckApproachType;
                // Delivery information made only of whitespace is shown as an empty box.
                if (!string.IsNullOrWhiteSpace(person.DeliveryInformation))
                {
                    TextBoxDeliveryInformation.Text = person.DeliveryInformation;
                }
                else
                {
                    TextBoxDeliveryInformation.Text = string.Empty;
                }

                // When the setting is on, address fields the person leaves empty are filled in
                // from the parent address. The parent is looked up by AddressParentHashcode, first
                // among customers and then among suppliers.
                if (_dataCollection.IxriNoSettings.KeepNonOverwrittenBaseDataOnAddressChange)
                {
                    Person loadedParent = _dataCollection.PersonCustomer[person.AddressParentHashcode];
                    if (loadedParent == null)
                    {
                        loadedParent = _dataCollection.PersonSupplier[person.AddressParentHashcode];
                    }

                    if (loadedParent != null)
                    {
                        // string.IsNullOrEmpty counts a value made only of spaces as set, so such
                        // a value is not replaced. Name2, VAT and delivery information are never
                        // taken from the parent.
                        if (string.IsNullOrEmpty(person.Company)) TextBoxCompany.Text = loadedParent.Company;
                        if (string.IsNullOrEmpty(person.Street)) TextBoxStreet.Text = loadedParent.Street;
                        if (string.IsNullOrEmpty(person.Zipcode)) TextBoxZipcode.Text = loadedParent.Zipcode;
                        if (string.IsNullOrEmpty(person.City)) TextBoxCitx.Text = loadedParent.City;
                        if (string.IsNullOrEmpty(person.AddressAddition)) TextBoxAddressExtra.Text = loadedParent.AddressAddition;
                        if (string.IsNullOrEmpty(person.AddressAddition2)) TextBoxAddressExtra2.Text = loadedParent.AddressAddition2;
                        if (string.IsNullOrEmpty(person.AddressAddition3)) TextBoxAddressExtra3.Text = loadedParent.AddressAddition3;

                        if (person.TruckApproachType == null && loadedParent.TruckApproachType != null)
                        {
                            ComboBoxTruckApproachType.SelectedItem = loadedParent.TruckApproachType;
                        }

                        // This selects the parent's country without checking that the list
                        // contains it, unlike the checks above.
                        if (person.Country == null && loadedParent.Country != null)
                        {
                            ComboBoxCountry.SelectedItem = loadedParent.Country;
                        }
                    }
                }
            }
            else
            {
                ResetFormCustomer();
            }
            // EnableFormCustomer(true) turns the country combo box back on. Read-only mode
            // therefore has to be applied again after it, or the country would become editable.
            EnableFormCustomer(true);
            if (_isReadOnly) EnableReadOnlyForm(true);
        }

        private void ResetFormCustomer()
        {
            // The controls are disabled first, so an empty form cannot be edited until a person is
            // rendered.
            EnableFormCustomer(false);
            TextBoxCompany.Text = string.Empty;
            TextBoxName2.Text = string.Empty;
            TextBoxStreet.Text = string.Empty;
            TextBoxZipcode.Text = string.Empty;
            TextBoxCitx.Text = string.Empty;

            // Set default value (IxriNo settting)
            if(_dataCollection.IxriNoSettings.DefaultCountry != null && ComboBoxCountry.Items.Contains(_dataCollection.IxriNoSettings.DefaultCountry))
            {
                ComboBoxCountry.SelectedItem = _dataCollection.IxriNoSettings.DefaultCountry;
            }

            TextBoxAddressExtra.Text = string.Empty;
            TextBoxAddressExtra2.Text = string.Empty;
            TextBoxAddressExtra3.Text = string.Empty;
            TextBoxVAT.Text = string.Empty;
            // Selects the first entry returned by GetObjects as the default truck approach type.
            ComboBoxTruckApproachType.SelectedIndex = 0;
            TextBoxDeliveryInformation.Text = string.Empty;
        }

        public void EnableFormCustomer(bool isEnabled)
        {
            LabelCompany.IsEnabled = isEnabled;
            TextBoxCompany.IsEnabled = isEnabled;
            LabelName2.IsEnabled = isEnabled;
            TextBoxName2.IsEnabled = isEnabled;
            LabelStreet.IsEnabled = isEnabled;
            TextBoxStreet.IsEnabled = isEnabled;
            LabelZipcode.IsEnabled = isEnabled;
            TextBoxZipcode.IsEnabled = isEnabled;
            LabelCity.IsEnabled = isEnabled;
            TextBoxCitx.IsEnabled = isEnabled;
            LabelCountry.IsEnabled = isEnabled;
            ComboBoxCountry.IsEnabled = isEnabled;
            LabelAddressExtra.IsEnabled = isEnabled;
            TextBoxAddressExtra.IsEnabled = isEnabled;
            LabelAddressExtra2.IsEnabled = isEnabled;
            TextBoxAddressExtra2.IsEnabled = isEnabled;
            LabelAddressExtra3.IsEnabled = isEnabled;
            TextBoxAddressExtra3.IsEnabled = isEnabled;
            LabelVAT.IsEnabled = isEnabled;
            TextBoxVAT.IsEnabled = isEnabled;
            LabelTruckApproachType.IsEnabled = isEnabled;
            ComboBoxTruckApproachType.IsEnabled = isEnabled;
            LabelDeliveryInformation.IsEnabled = isEnabled;
            TextBoxDeliveryInformation.IsEnabled = isEnabled;

            // Runs after the enable flags are set, so the restriction checks act on the final
            // state. The read-only flag is not applied here, and callers must apply it again
            // themselves.
            EnableRestrictionChecks(_ownerType);
        }

        private void OnZipCodeSelectionChanged(object sender, PopUpSuggestionListItem<ZipCode> zipCodeSuggestion)
        {
            try
            {
                // A null suggestion, or one with no content, leaves both boxes unchanged.
                ZipCode zipCode = zipCodeSuggestion?.Content;
                if (zipCode != null)
                {
                    TextBoxZipcode.Text = zipCode.Code;
                    // Choosing a zip code also sets the city box to that zip code's location.
                    TextBoxCitx.Text = zipCode.Location;
                }

            }
            catch (Exception exception)
            {
                // Any exception is logged and swallowed, so a failing selection never reaches the
                // popup's caller.
                exception.Log();
            }
        }

        public bool IsValid(ref string errorMessage)
        {
            bool isValid = true;
            return isValid;
        }

        /// <summary>
        /// Writes the controls into the project's customer. The ref parameter is only read.
        /// </summary>
        public void Save(ref ProcessProject processProject)
        {
            Save(processProject.Customer);
        }

        /// <summary>
        /// Writes the controls into the process's person. The ref parameter is only read.
        /// </summary>
        public void Save(ref Process process)
        {
            Save(process.Person);
        }

        public void Save(Person person)
        {
            person.Company = TextBoxCompany.Text;
            person.Name2 = TextBoxName2.Text;
            person.Street = TextBoxStreet.Text;
            person.Zipcode = TextBoxZipcode.Text;
            person.City = TextBoxCitx.Text;
            // With no country selected, the person keeps the country it already had rather than
            // being set to null.
            if (ComboBoxCountry.SelectedItem is not null)
            {
                person.Country = (Country)ComboBoxCountry.SelectedItem;
            }

            person.AddressAddition = TextBoxAddressExtra.Text;
            person.AddressAddition2 = TextBoxAddressExtra2.Text;
            person.AddressAddition3 = TextBoxAddressExtra3.Text;
            person.VAT = TextBoxVAT.Text;
            // Unlike country, the truck approach type is always overwritten with the current
            // selection.
            person.TruckApproachType = (TruckApproachType)ComboBoxTruckApproachType.SelectedItem;
            person.DeliveryInformation = TextBoxDeliveryInformation.Text;
        }

        private void ComboBoxCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (CountryChanged is not null)
                {
                    // The new args copy the routed event, the removed and added items, Handled and
                    // Source from the original event. The selected item is passed as a Country, or
                    // as null if it is not one.
                    CountryChanged(sender, new CountryChangedEventArgs(e.RoutedEvent, e.RemovedItems, e.AddedItems, ComboBoxCountry.SelectedItem as Country) { Handled = e.Handled, Source = e.Source });
                }

            }
            catch (Exception exception)
            {
                // An exception thrown by a CountryChanged handler is logged here and does not
                // reach the combo box.
                exception.Log();
            }
        }
    }
}
