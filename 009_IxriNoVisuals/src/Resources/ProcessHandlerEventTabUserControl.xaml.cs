/*
 * Shows and edits one event's details in a WPF tab: event names and requirements, address,
 * free-text details, venue name and two venue contacts, with event times handed to an embedded
 * times control. Initialize must run before anything else. It stores the owner window, data
 * collection and owner type, fills the country list, wires zip code suggestions, translates
 * labels, binds the venue commands and applies restriction checks. The AugmentForm overloads copy
 * an EventDetails into the controls, and the SaveEvent overloads validate and then copy the
 * controls back, or show a validation popup. Venue commands pass through the pre- and
 * post-processor hooks, and country changes are re-raised as EventCountryChanged.
 */
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Events;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public partial class ProcessHandlerEventTabUserControl : UserControl, ICommandPostProcessor, ICommandPreProcessor
	{
        /// <summary>
        /// Assigned in TranslateControls from ControlTranslator.Instance for the current data
        /// collection.
        /// </summary>
        private Controller.ControlTranslator _controlTranslator;

		/// <summary>
		/// Set by Initialize. Translation, zip code suggestions, AugmentForm-free paths like
		/// SaveEvent's popup and the project save all read it, so Initialize must come first.
		/// </summary>
		private DataCollection _dataCollection;
        /// <summary>
        /// Owner window passed to the validation error popup.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Owner type kept from Initialize. EnableReadOnlyForm and SaveEvent reuse it when they run
        /// later.
        /// </summary>
        private OwnerType _ownerType;
        /// <summary>
        /// Cleared at the start of Initialize and set only after all of its steps have run.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Only loads the XAML. The control needs Initialize before its other methods can use the
        /// data collection.
        /// </summary>
        public ProcessHandlerEventTabUserControl()
		{
			this.InitializeComponent();
		}

        /// <summary>
        /// Raised from the country combo box's SelectionChanged, carrying the Country now selected,
        /// or null when the selection is cleared.
        /// </summary>
        public event CountryChangedEventHandler EventCountryChanged;

        /// <summary>
        /// Translate controls
        /// </summary>
        private void TranslateControls()
        {
            // Fetched here rather than in the constructor because it needs _dataCollection, which
            // exists only once Initialize has stored it.
            _controlTranslator = Controller.ControlTranslator.Instance(_dataCollection);

            // Each label gets its text from the translation key given as the second argument.
            _controlTranslator.TranslateLabel(LabelNameEvent, "FormCommission");
            _controlTranslator.TranslateLabel(LabelNameEvent2, "FormCommission2");
            _controlTranslator.TranslateLabel(LabelNameEvent3, "FormCommission3");
            _controlTranslator.TranslateLabel(LabelEventStreet, "FormStreet");
            _controlTranslator.TranslateLabel(LabelEventZipcode, "FormZipcode");
            _controlTranslator.TranslateLabel(LabelEventCity, "FormCity");
            _controlTranslator.TranslateLabel(LabelEventCountry, "FormCountry");
            _controlTranslator.TranslateLabel(LabelEventAddressExtra, "FormAddressAddition");
            _controlTranslator.TranslateLabel(LabelEventAddressExtra2, "FormAddressAddition2");
            _controlTranslator.TranslateLabel(LabelEventAddressExtra3, "FormAddressAddition3");
            _controlTranslator.TranslateLabel(LabelDetails, "EventDetails");
            _controlTranslator.TranslateLabel(LabelDetails2, "EventDetails2");
            _controlTranslator.TranslateLabel(LabelDetails3, "EventDetails3");
            _controlTranslator.TranslateLabel(LabelDetails4, "EventDetails4");
            _controlTranslator.TranslateLabel(LabelVenueDetails, "FormVenueDetails");
            _controlTranslator.TranslateLabel(LabelVenueDetails2, "FormVenueDetails2");
            _controlTranslator.TranslateLabel(LabelVenueDetails3, "FormVenueDetails3");

	        _controlTranslator.TranslateLabel(LabelVenueName, "FormVenueName");

            // Both contact blocks reuse the same FormName, FormPhone and FormMail keys. Only the
            // two headline labels below tell the blocks apart.
            _controlTranslator.TranslateLabel(LabelVenueContactName, "FormName");
            _controlTranslator.TranslateLabel(LabelVenueContactPhone, "FormPhone");
            _controlTranslator.TranslateLabel(LabelVenueContactMail, "FormMail");

            _controlTranslator.TranslateLabel(LabelVenueContact2Name, "FormName");
            _controlTranslator.TranslateLabel(LabelVenueContact2Phone, "FormPhone");
            _controlTranslator.TranslateLabel(LabelVenueContact2Mail, "FormMail");

            // These headlines are also the labels that get a list of keys in
            // EnableRestrictionChecks.
            _controlTranslator.TranslateLabel(LabelHeadlineVenueContact, "HeadlineVenueContact");
            _controlTranslator.TranslateLabel(LabelHeadlineVenueContact2, "HeadlineVenueContact2");
        }

        /// <summary>
        /// Holds the last value passed to EnableReadOnlyForm.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Enable read only form
        /// </summary>
        /// <param name="isReadOnly">isReadOnly</param>
        /// <param name="readOnlyMessage">readOnlyMessage</param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // Stores the flag first. The venue detail boxes below read the property rather than
            // the parameter, which gives the same value.
            this.IsReadOnly = isReadOnly;
            // Plain text fields are switched through IsReadOnly, so their text stays visible and
            // selectable. The country box, venue buttons, venue name, contact boxes and the
            // requirements box are switched through IsEnabled instead.
            this.TextBoxDetails.IsReadOnly = isReadOnly;
            this.TextBoxDetails2.IsReadOnly = isReadOnly;
            this.TextBoxDetails3.IsReadOnly = isReadOnly;
            this.TextBoxDetails4.IsReadOnly = isReadOnly;

            this.TextBoxVenueDetails.IsReadOnly = this.IsReadOnly;
            this.TextBoxVenueDetails2.IsReadOnly = this.IsReadOnly;
            this.TextBoxVenueDetails3.IsReadOnly = this.IsReadOnly;
            
            this.TextBoxEventAddressExtra.IsReadOnly = isReadOnly;
            this.TextBoxEventAddressExtra2.IsReadOnly = isReadOnly;
            this.TextBoxEventAddressExtra3.IsReadOnly = isReadOnly;

            this.TextBoxEventCity.IsReadOnly = isReadOnly;
            this.TextBoxEventStreet.IsReadOnly = isReadOnly;
            this.TextBoxEventZipcode.IsReadOnly = isReadOnly;
            this.TextBoxNameEvent.IsReadOnly = isReadOnly;
            this.TextBoxNameEvent2.IsReadOnly = isReadOnly;

            this.ComboBoxEventCountry.IsEnabled = !isReadOnly;

            this.VenueSearchButton.IsEnabled = !isReadOnly;
            this.VenueAddButton.IsEnabled = !isReadOnly;

            this.TextBoxVenueName.IsEnabled = !isReadOnly;

            this.TextBoxVenueContactName.IsEnabled = !isReadOnly;
            this.TextBoxVenueContactPhone.IsEnabled = !isReadOnly;
            this.TextBoxVenueContactMail.IsEnabled = !isReadOnly;

            this.TextBoxVenueContact2Name.IsEnabled = !isReadOnly;
            this.TextBoxVenueContact2Phone.IsEnabled = !isReadOnly;
            this.TextBoxVenueContact2Mail.IsEnabled = !isReadOnly;

            // TextBoxNameEvent3 holds EventRequirements, and it is disabled here rather than made
            // read-only.
            this.TextBoxNameEvent3.IsEnabled = !isReadOnly;
            this.VenueEditButton.IsEnabled = !isReadOnly;
            // The embedded times control gets the same flag so its fields follow this tab.
            this.ProcessHandlerEventTimesUserControl.EnableReadOnlyForm(isReadOnly);

            // Restriction checks run again after the toggles above, using the owner type stored by
            // Initialize.
            this.EnableRestrictionChecks(_ownerType);
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="dataCollection"></param>
        public void Initialize(Window owner, DataCollection dataCollection, OwnerType ownerType)
        {
            // Marks the control as not ready while the steps below run. The flag turns true only
            // at the very end.
            _isInitialized = false;

            this._owner = owner;
            this._dataCollection = dataCollection;
            this._ownerType = ownerType;

            // The current user stores only hashcodes. The matching storage place object is looked
            // up when a hashcode is present, and the user object is left unchanged otherwise.
            if (!string.IsNullOrEmpty(this._dataCollection.CurrentUser.WarehouseStoragePlaceHashcode))
                this._dataCollection.CurrentUser.WarehouseStoragePlace =
                    this._dataCollection.WarehouseStoragePlaces[this._dataCollection.CurrentUser.WarehouseStoragePlaceHashcode];

            // The production type is resolved the same way, from its hashcode in
            // ProductionTypeCollection.
            if (!string.IsNullOrEmpty(this._dataCollection.CurrentUser.ProductionTypeHashcode))
                this._dataCollection.CurrentUser.ProductionType =
                    this._dataCollection.ProductionTypeCollection[this._dataCollection.CurrentUser.ProductionTypeHashcode];

            // The source is cleared before the new list from Country.GetCountries is assigned.
            // AugmentForm later selects a country only if it is among these items.
            this.ComboBoxEventCountry.ItemsSource = null;
            this.ComboBoxEventCountry.ItemsSource = Country.GetCountries();
            // Attached after ItemsSource is set, so filling the list on the first call does not
            // raise EventCountryChanged. It is added again on every call to Initialize.
            this.ComboBoxEventCountry.SelectionChanged += ComboBoxEventCountry_SelectionChanged;

            // The times control shares this tab's owner, data collection and owner type.
            ProcessHandlerEventTimesUserControl.Initialize(this._owner, this._dataCollection, ownerType);

            // Builds one suggestion row per ZipCode, keyed by the ZipCode object. Each row shows
            // four entries: code, location, assignment name and county name, and a missing
            // assignment or county gives a null entry. ToDictionary throws if two ZipCodes compare
            // equal. Picking a row calls OnZipCodeSelectionChanged.
            ValidationController.EnableSuggestionPopUpSearch(this.TextBoxEventZipcode, this._dataCollection.ZipCodes.ToDictionary(zc => zc, zc => new List<PopUpSuggestionEntry>
            {
                new PopUpSuggestionEntry("FormZipcode", zc.Code, false),
                new PopUpSuggestionEntry("FormLocation", zc.Location),
                new PopUpSuggestionEntry("FormAssigment", zc.Assignment?.Name),
                new PopUpSuggestionEntry("FormCounty", zc.County?.Name)
            }), "CodeLocation", OnZipCodeSelectionChanged);

            // Runs after _dataCollection is stored, because the translator is taken for that
            // collection.
            TranslateControls();

            // Binds the three venue commands. The pre- and post-processor methods at the end of
            // the class react to them.
            HandleCommandBindings();

            // Applied last, once every control is set up and translated.
            this.EnableRestrictionChecks(ownerType);

            // Reached only if no step above threw.
            this._isInitialized = true;
        }

        /// <summary>
        /// Wraps the WPF selection args in a CountryChangedEventArgs. It keeps the removed and
        /// added items, copies Handled and Source, and adds the selected Country cast from
        /// SelectedItem. Any exception, such as a failed cast, is logged and not rethrown.
        /// </summary>
        private void ComboBoxEventCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                this.EventCountryChanged?.Invoke(sender, new CountryChangedEventArgs(e.RoutedEvent, e.RemovedItems, e.AddedItems, (Country)this.ComboBoxEventCountry.SelectedItem)
                {
                    Handled = e.Handled,
                    Source = e.Source
                });
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Gives each field's label and input the same restriction key, so both follow one setting.
        /// The two contact headlines get the list of all three keys of their block.
        /// </summary>
        private void EnableRestrictionChecks(OwnerType ownerType)
        {
            this.LabelVenueName.EnableRestrictionChecks(ownerType, "VenueName");
            this.TextBoxVenueName.EnableRestrictionChecks(ownerType, "VenueName");
            this.VenueSearchButton.EnableRestrictionChecks(ownerType, "VenueName");
            this.VenueEditButton.EnableRestrictionChecks(ownerType, "VenueName");
            this.VenueAddButton.EnableRestrictionChecks(ownerType, "VenueName");
            this.LabelVenueContactName.EnableRestrictionChecks(ownerType, "VenueContactName");
            this.TextBoxVenueContactName.EnableRestrictionChecks(ownerType, "VenueContactName");
            this.LabelVenueContactPhone.EnableRestrictionChecks(ownerType, "VenueContactPhone");
            this.TextBoxVenueContactPhone.EnableRestrictionChecks(ownerType, "VenueContactPhone");
            this.LabelVenueContactMail.EnableRestrictionChecks(ownerType, "VenueContactMail");
            this.TextBoxVenueContactMail.EnableRestrictionChecks(ownerType, "VenueContactMail");
            this.LabelHeadlineVenueContact.EnableRestrictionChecks(ownerType, new List<string> { "VenueContactName", "VenueContactPhone", "VenueContactMail" });
            this.LabelVenueContact2Name.EnableRestrictionChecks(ownerType, "VenueContact2Name");
            this.TextBoxVenueContact2Name.EnableRestrictionChecks(ownerType, "VenueContact2Name");
            this.LabelVenueContact2Phone.EnableRestrictionChecks(ownerType, "VenueContact2Phone");
            this.TextBoxVenueContact2Phone.EnableRestrictionChecks(ownerType, "VenueContact2Phone");
            this.LabelVenueContact2Mail.EnableRestrictionChecks(ownerType, "VenueContact2Mail");
            this.TextBoxVenueContact2Mail.EnableRestrictionChecks(ownerType, "VenueContact2Mail");
            this.LabelHeadlineVenueContact2.EnableRestrictionChecks(ownerType, new List<string> { "VenueContact2Name", "VenueContact2Phone", "VenueContact2Mail" });

            this.LabelNameEvent.EnableRestrictionChecks(ownerType, "EventName");
            this.TextBoxNameEvent.EnableRestrictionChecks(ownerType, "EventName");
            this.LabelNameEvent2.EnableRestrictionChecks(ownerType, "EventName2");
            this.TextBoxNameEvent2.EnableRestrictionChecks(ownerType, "EventName2");
            this.LabelNameEvent3.EnableRestrictionChecks(ownerType, "EventName3");
            this.TextBoxNameEvent3.EnableRestrictionChecks(ownerType, "EventName3");
            this.LabelEventStreet.EnableRestrictionChecks(ownerType, "EventStreet");
            this.TextBoxEventStreet.EnableRestrictionChecks(ownerType, "EventStreet");
            this.LabelEventZipcode.EnableRestrictionChecks(ownerType, "EventZipcode");
            this.TextBoxEventZipcode.EnableRestrictionChecks(ownerType, "EventZipcode");
            this.LabelEventCity.EnableRestrictionChecks(ownerType, "EventCity");
            this.TextBoxEventCity.EnableRestrictionChecks(ownerType, "EventCity");
            this.LabelEventCountry.EnableRestrictionChecks(ownerType, "EventCountry");
            this.ComboBoxEventCountry.EnableRestrictionChecks(ownerType, "EventCountry");
            this.LabelEventAddressExtra.EnableRestrictionChecks(ownerType, "EventAddressAddition");
            this.TextBoxEventAddressExtra.EnableRestrictionChecks(ownerType, "EventAddressAddition");
            this.LabelEventAddressExtra2.EnableRestrictionChecks(ownerType, "EventAddressAddition2");
            this.TextBoxEventAddressExtra2.EnableRestrictionChecks(ownerType, "EventAddressAddition2");
            this.LabelEventAddressExtra3.EnableRestrictionChecks(ownerType, "EventAddressAddition3");
            this.TextBoxEventAddressExtra3.EnableRestrictionChecks(ownerType, "EventAddressAddition3");
            this.GridEventTimes.EnableRestrictionChecks(ownerType, "EventTimesRestriction");
            this.LabelDetails.EnableRestrictionChecks(ownerType, "EventDetails");
            this.TextBoxDetails.EnableRestrictionChecks(ownerType, "EventDetails");
            // For each detail group, the result of the group grid's check is compared. When it is
            // Hidden, the matching grid row's height is set to zero so the hidden group leaves no
            // empty space. Any other result leaves the row height as defined in the XAML.
            if (this.GridDetails.EnableRestrictionChecks(ownerType, "EventDetails") ==
                InterfaceRestriction.Hidden)
                this.GridRowDetails.Height = new GridLength(0);

            this.LabelDetails2.EnableRestrictionChecks(ownerType, "EventDetails2");
            this.TextBoxDetails2.EnableRestrictionChecks(ownerType, "EventDetails2");
            if (this.GridDetails2.EnableRestrictionChecks(ownerType, "EventDetails2") ==
                InterfaceRestriction.Hidden)
                this.GridRowDetails2.Height = new GridLength(0);

            this.LabelDetails3.EnableRestrictionChecks(ownerType, "EventDetails3");
            this.TextBoxDetails3.EnableRestrictionChecks(ownerType, "EventDetails3");
            if (this.GridDetails3.EnableRestrictionChecks(ownerType, "EventDetails3") ==
                InterfaceRestriction.Hidden)
                this.GridRowDetails3.Height = new GridLength(0);


            this.LabelDetails4.EnableRestrictionChecks(ownerType, "EventDetails4");
            this.TextBoxDetails4.EnableRestrictionChecks(ownerType, "EventDetails4");
            if (this.GridDetails4.EnableRestrictionChecks(ownerType, "EventDetails4") ==
                InterfaceRestriction.Hidden)
                this.GridRowDetails4.Height = new GridLength(0);

            this.LabelVenueDetails.EnableRestrictionChecks(ownerType, "VenueDetails");
            this.TextBoxVenueDetails.EnableRestrictionChecks(ownerType, "VenueDetails");
            if (this.GridVenueDetails.EnableRestrictionChecks(ownerType, "VenueDetails") ==
                InterfaceRestriction.Hidden)
                this.GridRowVenueDetails.Height = new GridLength(0);

            this.LabelVenueDetails2.EnableRestrictionChecks(ownerType, "VenueDetails2");
            this.TextBoxVenueDetails2.EnableRestrictionChecks(ownerType, "VenueDetails2");
            if (this.GridVenueDetails2.EnableRestrictionChecks(ownerType, "VenueDetails2") ==
                InterfaceRestriction.Hidden)
                this.GridRowVenueDetails2.Height = new GridLength(0);

            this.LabelVenueDetails3.EnableRestrictionChecks(ownerType, "VenueDetails3");
            this.TextBoxVenueDetails3.EnableRestrictionChecks(ownerType, "VenueDetails3");
            if (this.GridVenueDetails3.EnableRestrictionChecks(ownerType, "VenueDetails3") ==
                InterfaceRestriction.Hidden)
                this.GridRowVenueDetails3.Height = new GridLength(0);
        }

        /// <summary>
        /// Binding up commands of this 
        /// </summary>
        private void HandleCommandBindings()
        {
            // Each binding is added to this control's CommandBindings and its command set on the
            // matching button: Select on search, Create on add, Edit on edit.
            CommandBindings.Add(VenueCommands.SelectBinding);
            this.VenueSearchButton.Command = VenueCommands.Select;

            CommandBindings.Add(VenueCommands.CreateBinding);
            this.VenueAddButton.Command = VenueCommands.Create;

            CommandBindings.Add(VenueCommands.EditBinding);
            this.VenueEditButton.Command = VenueCommands.Edit;
        }

        /// <summary>
        /// Augment Form based on process
        /// </summary>
        /// <param name="process">Process</param>
        public void AugmentForm(Process process)
        {
            // Builds an EventDetails from the process with the static helper, then fills the form
            // through the EventDetails overload.
            var eventDetails = EventDetails.GetEventDetailsFromProcess(process);
            this.AugmentForm(eventDetails);
        }

        public void AugmentForm(ProcessProject processProject)
        {
            // If the project has no EventDetails yet, null is passed on and the form keeps its
            // current values.
            this.AugmentForm(processProject.EventDetails);        
        }

        public void AugmentForm(EventDetails eventDetails)
        {
            // On null nothing is changed. Fields keep whatever an earlier call or the user put
            // there.
            if (eventDetails != null)
            {
                // Stored so that a later SaveEvent writes the same venue back, and so the Edit
                // command hands it over.
                SelectedVenue = eventDetails.Venue;
                // The third event name box holds EventRequirements. SaveEvent and
                // EnableReadOnlyForm treat it the same way.
                TextBoxNameEvent3.Text = eventDetails.EventRequirements;
                TextBoxNameEvent.Text = eventDetails.EventName;
                TextBoxNameEvent2.Text = eventDetails.EventName2;
                TextBoxEventStreet.Text = eventDetails.Street;
                TextBoxEventZipcode.Text = eventDetails.ZipCode;
                TextBoxEventCity.Text = eventDetails.City;

                // A country is selected only when the combo box items contain it. Otherwise the
                // previous selection stays. Setting SelectedItem raises SelectionChanged and
                // therefore EventCountryChanged.
                if (eventDetails.Country != null && this.ComboBoxEventCountry.Items.Contains(eventDetails.Country))
                {
                    this.ComboBoxEventCountry.SelectedItem = eventDetails.Country;
                }

                TextBoxEventAddressExtra.Text = eventDetails.AddressAddition;
                TextBoxEventAddressExtra2.Text = eventDetails.AddressAddition2;
                TextBoxEventAddressExtra3.Text = eventDetails.AddressAddition3;

                TextBoxDetails.Text = eventDetails.Details;
                TextBoxDetails2.Text = eventDetails.Details2;
                TextBoxDetails3.Text = eventDetails.Details3;
                TextBoxDetails4.Text = eventDetails.Details4;
                TextBoxVenueDetails.Text = eventDetails.VenueDetails;
                TextBoxVenueDetails2.Text = eventDetails.VenueDetails2;
                TextBoxVenueDetails3.Text = eventDetails.VenueDetails3;
                
	            TextBoxVenueName.Text = eventDetails.VenueName;
                TextBoxVenueContactName.Text = eventDetails.VenueContactName;
                TextBoxVenueContactPhone.Text = eventDetails.VenueContactPhone;
                TextBoxVenueContactMail.Text = eventDetails.VenueContactMail;
                TextBoxVenueContact2Name.Text = eventDetails.VenueContactName2;
                TextBoxVenueContact2Phone.Text = eventDetails.VenueContactPhone2;
                TextBoxVenueContact2Mail.Text = eventDetails.VenueContactMail2;

                // Event times are shown by the embedded control, which reads them from the same
                // EventDetails.
                this.ProcessHandlerEventTimesUserControl.RenderForm(eventDetails);
            }
        }

        /// <summary>
        /// Callback for a picked zip code suggestion. A null suggestion or null content changes
        /// nothing. Otherwise only the zip code and city boxes are filled, with the city taken from
        /// Location, and country and street stay as they were.
        /// </summary>
        private void OnZipCodeSelectionChanged(object sender, PopUpSuggestionListItem<ZipCode> zipCodeSuggestion)
        {
            try
            {
                ZipCode zipCode = zipCodeSuggestion?.Content;

                if (zipCode != null)
                {
                    this.TextBoxEventZipcode.Text = zipCode.Code;
                    this.TextBoxEventCity.Text = zipCode.Location;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Check if tab content is valid
        /// </summary>
        /// <param name="ownerType">OwnerType</param>
        /// <param name="processType">ProcessType</param>
        /// <param name="errorMessage">Error message</param>
        /// <returns>Indicator if tab content is valid</returns>
        public bool TabEventIsValid(OwnerType ownerType, ProcessType processType, ref string errorMessage)
        {
            // Seeded with the incoming message and passed by ref to the times control. The result
            // is copied back to errorMessage whether or not validation passes.
            var errorMessageForValidation = new System.Text.StringBuilder(errorMessage);
            bool isValid = true;

            // Dates are checked only for rental, installation, manufacturing and charter
            // processes. For any other type the tab counts as valid and the message comes back
            // unchanged.
            if (processType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.CharterProcess))
            {
                // isValid is still true here, so the short-circuit never skips the date check.
                isValid = isValid && this.ProcessHandlerEventTimesUserControl.ValidateSelectedDates(ref errorMessageForValidation);
            }

            errorMessage = errorMessageForValidation.ToString();

            return isValid;
        }

        /// <summary>
        /// Validates with the owner type from Initialize. On success it fills a fresh EventDetails
        /// from the controls, stores it in the process through SetProcessEventDetails and returns
        /// true. On failure it shows the collected message in the validation popup, returns false
        /// and leaves the process untouched.
        /// </summary>
        public bool SaveEvent(Process process, ProcessType type)
        {
	        var isValid = false;
	        var errorMessage = string.Empty;

			if (this.TabEventIsValid(_ownerType, type, ref errorMessage))
            {
                var eventDetails = new EventDetails();
                this.SaveEvent(eventDetails);
                EventDetails.SetProcessEventDetails(ref process, eventDetails);

                isValid = true;
            }
            else
            {
                Controller.PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, errorMessage, false, 0, 0);
            }

            return isValid;
        }

        /// <summary>
        /// Passes null as the process type to TabEventIsValid. On success it reuses the project's
        /// EventDetails object, or creates one if missing, so existing references to it see the new
        /// values. The popup and the false result on failure match the process overload.
        /// </summary>
        public bool SaveEvent(ProcessProject processProject)
        {
            var isValid = false;
            var errorMessage = string.Empty;

            if (this.TabEventIsValid(_ownerType, null, ref errorMessage))
            {
                if (processProject.EventDetails == null)
                    processProject.EventDetails = new EventDetails();

                this.SaveEvent(processProject.EventDetails);
                // Registers the project's EventDetails in the data collection through AddUnique,
                // so saving the same project again does not add it twice.
                this._dataCollection.EventDetails.AddUnique(processProject.EventDetails);

                isValid = true;
            }
            else
            {
                Controller.PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, errorMessage, false, 0, 0);
            }

            return isValid;
        }

        /// <summary>
        /// Mirror of AugmentForm. Every field is copied from its control back to the same property,
        /// so a field added to one method needs its counterpart in the other.
        /// </summary>
        private void SaveEvent(EventDetails eventDetails)
        {
            eventDetails.EventRequirements = TextBoxNameEvent3.Text;
            eventDetails.EventName = TextBoxNameEvent.Text;
            eventDetails.EventName2 = TextBoxNameEvent2.Text;
            eventDetails.Street = TextBoxEventStreet.Text;
            eventDetails.ZipCode = TextBoxEventZipcode.Text;
            eventDetails.City = TextBoxEventCity.Text;
            // An empty selection is written as null rather than leaving the old country on an
            // EventDetails that is being reused.
            if (ComboBoxEventCountry.SelectedItem != null)
            {
                eventDetails.Country = (Country) this.ComboBoxEventCountry.SelectedItem;
            }
            else
            {
                eventDetails.Country = null;
            }
			eventDetails.AddressAddition = TextBoxEventAddressExtra.Text;
            eventDetails.AddressAddition2 = TextBoxEventAddressExtra2.Text;
            eventDetails.AddressAddition3 = TextBoxEventAddressExtra3.Text;
            eventDetails.Details = TextBoxDetails.Text;
            eventDetails.Details2 = TextBoxDetails2.Text;
            eventDetails.Details3 = TextBoxDetails3.Text;
            eventDetails.Details4 = TextBoxDetails4.Text;
            eventDetails.VenueDetails = TextBoxVenueDetails.Text;
            eventDetails.VenueDetails2 = TextBoxVenueDetails2.Text;
            eventDetails.VenueDetails3 = TextBoxVenueDetails3.Text;

	        // The venue comes from SelectedVenue, not from the venue text boxes. The name and
	        // contact texts are stored separately next to it.
	        eventDetails.Venue = this.SelectedVenue;
	        eventDetails.VenueName = TextBoxVenueName.Text;
            eventDetails.VenueContactName = TextBoxVenueContactName.Text;
            eventDetails.VenueContactPhone = TextBoxVenueContactPhone.Text;
            eventDetails.VenueContactMail = TextBoxVenueContactMail.Text;
            eventDetails.VenueContactName2 = TextBoxVenueContact2Name.Text;
            eventDetails.VenueContactPhone2 = TextBoxVenueContact2Phone.Text;
            eventDetails.VenueContactMail2 = TextBoxVenueContact2Mail.Text;

            // Event times are written by the embedded control into the same EventDetails.
            ProcessHandlerEventTimesUserControl.Save(ref eventDetails);
        }

        #region VenueRelation

        /// <summary>
        /// Get or set selected venue 
        /// </summary>
        public Venue SelectedVenue { get; set; }

        /// <summary>
        /// Augment data from selected venue to application
        /// </summary>
        /// <param name="venue">Venue</param>
        private void AugmentVenueData(Venue venue)
        {
            // Copies a chosen venue into the address and venue fields and makes it the selected
            // venue. Event names, requirements, event details and times are left as they are. The
            // venue must not be null, since its properties are read without checks.
            this.SelectedVenue = venue;
			TextBoxEventStreet.Text = venue.Street;
            TextBoxEventZipcode.Text = venue.Zipcode;
            TextBoxEventCity.Text = venue.City;

            // Same rule as in AugmentForm: the country is only selected if it is in the combo box
            // items.
            if (venue.Country != null && this.ComboBoxEventCountry.Items.Contains(venue.Country))
            {
                this.ComboBoxEventCountry.SelectedItem = venue.Country;
            }

			TextBoxEventAddressExtra.Text = venue.AddressAddition;
			TextBoxEventAddressExtra2.Text = venue.AddressAddition2;
			TextBoxEventAddressExtra3.Text = venue.AddressAddition3;
            TextBoxVenueDetails.Text = venue.Details;
            TextBoxVenueDetails2.Text = venue.Details2;
            TextBoxVenueDetails3.Text = venue.Details3;
            TextBoxVenueName.Text = venue.Name;
            TextBoxVenueContactName.Text = venue.ContactName;
            TextBoxVenueContactPhone.Text = venue.ContactPhone;
            TextBoxVenueContactMail.Text = venue.ContactMail;
            TextBoxVenueContact2Name.Text = venue.Contact2Name;
            TextBoxVenueContact2Phone.Text = venue.Contact2Phone;
            TextBoxVenueContact2Mail.Text = venue.Contact2Mail;
        }

        /// <summary>
        /// Do After Command
        /// </summary>
        /// <param name="command">Command</param>
        /// <param name="e">Commandargs</param>
        public void OnAfterCommandExecuted(ICommand command, CommandPostProcessorArgs e)
        {
            // After Select or Create, the command's DataContext is taken as the resulting Venue
            // and written into the form. Edit is not handled here, so an edited venue does not
            // refresh these fields.
            if (command == VenueCommands.Select || command == VenueCommands.Create)
            {
                this.AugmentVenueData(e.DataContext as Venue);
            }
        }

        /// <summary>
        /// Do Before Command
        /// </summary>
        /// <param name="command">Command</param>
        /// <param name="e">Commandargs</param>
        public void OnBeforeCommandExecuted(ICommand command, CommandPreProcessorArgs e)
        {
            // For Create, a new Venue is prefilled from the current address and venue fields, the
            // reverse of AugmentVenueData. The command then starts from what is already typed in.
            if (command == VenueCommands.Create)
            {
                Venue venue = new Venue();
                venue.Street = TextBoxEventStreet.Text;
                venue.Zipcode = TextBoxEventZipcode.Text;
                venue.City = TextBoxEventCity.Text;
                // The as cast leaves Country null when nothing is selected.
                venue.Country = ComboBoxEventCountry.SelectedItem as Country;
                venue.AddressAddition = TextBoxEventAddressExtra.Text;
                venue.AddressAddition2 = TextBoxEventAddressExtra2.Text;
                venue.AddressAddition3 = TextBoxEventAddressExtra3.Text;
                venue.Details = TextBoxVenueDetails.Text;
                venue.Details2 = TextBoxVenueDetails2.Text;
                venue.Details3 = TextBoxVenueDetails3.Text;
                venue.Name = TextBoxVenueName.Text;
                venue.ContactName = TextBoxVenueContactName.Text;
                venue.ContactPhone = TextBoxVenueContactPhone.Text;
                venue.ContactMail = TextBoxVenueContactMail.Text;
                venue.Contact2Name = TextBoxVenueContact2Name.Text;
                venue.Contact2Phone = TextBoxVenueContact2Phone.Text;
                venue.Contact2Mail = TextBoxVenueContact2Mail.Text;
                e.DataContext = venue;
            }

            // For Edit, the venue chosen earlier or loaded by AugmentForm is handed over. It is
            // null if neither has happened.
            if (command == VenueCommands.Edit)
            {
                e.DataContext = this.SelectedVenue;
            }
        }

        #endregion
    }
}
