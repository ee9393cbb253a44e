/*
 * A WPF user control that edits a postal address (street, zip code, city, country, three address
 * additions) together with an assignment. Initialize must run after construction and before any
 * other use: it stores the data collection and owner window, fills the country and assignment
 * lists, wires the new-assignment command, translates labels and sets up zip code suggestions.
 * AugmentForm copies an address into the controls and the Save overloads copy the controls back.
 * Picking a zip code suggestion fills the zip code and city, and the assignment when the zip code
 * has one.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for PersonHandlerGeneralAddressUserControl.xaml
    /// </summary>
    public partial class PersonHandlerGeneralAddressUserControl : UserControl, IStorableHandlerUserControl<IPostalAddress>
    {
        /// <summary>
        /// Each instance has its own command; HandleCommandBindings binds it to ButtonNewAssignment
        /// and to the handler that opens the assignment dialog.
        /// </summary>
        public RoutedCommand CommandNewAssignment = new RoutedCommand();
        /// <summary>
        /// Set by Initialize and read by CheckRights, the dialog handler and
        /// UpdateAssignmentItemSources, so those all require Initialize to have run first.
        /// </summary>
        private DataCollection _dataCollection = null;
        private Window _owner = null;

        /// <summary>
        /// Decides CanExecute from the current user's combined rights bit mask against the
        /// configuration; when it is false, WPF disables ButtonNewAssignment.
        /// </summary>
        private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue, userRightsValue);
        }

        private void HandleCommandBindings()
        {

            // Executing opens the assignment dialog, and the CanExecute callback allows it only
            // with the CREATE right in the ASSIGNMENT container.
            CommandBinding btnNewCust = new CommandBinding(CommandNewAssignment, ImageNewAssignment_MouseLeftButtonDown, (sender, e) =>
            {
                CheckRights(e, "ASSIGNMENT", "CREATE");
            });

            // The binding is registered on this control, so the command raised by the button
            // inside it is routed here.
            this.CommandBindings.Add(btnNewCust);
            ButtonNewAssignment.Command = CommandNewAssignment;
        }

        public PersonHandlerGeneralAddressUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection, Window owner, IxriNo.DataWarehouse.Models.Storable.Client client = null)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            // Countries are loaded before the client's country is selected below, because that
            // selection checks Items.Contains.
            UpdateAllItemSources();
            HandleCommandBindings();
            Translate(dataCollection);
            ComboBoxAssignment.ItemsSource = _dataCollection.GetAssignments(client);
            ComboBoxAssignment.Items.Refresh();

            // The current client's country is preselected only if it appears in the country list;
            // otherwise the selection is left as it is.
            if (_dataCollection.CurrentClient.Country != null && ComboBoxCountry.Items.Contains(_dataCollection.CurrentClient.Country))
            {
                ComboBoxCountry.SelectedItem = _dataCollection.CurrentClient.Country;
            }

            // Starts from the zip codes that belong to no client, either because they have no
            // assignment or because their assignment has no client.
            List<ZipCode> zipCodes = _dataCollection.ZipCodes.ToList();
            zipCodes = zipCodes.Where(z => z.Assignment == null || z.Assignment.Client == null).ToList();

            if (client != null)
            {
                // Adds the given client's own zip codes; these have a non-null client while the
                // first set has none, so the two sets cannot overlap and no ZipCode ends up in the
                // list twice.
                zipCodes.AddRange(_dataCollection.ZipCodes.Where(z => z.Assignment != null && client == z.Assignment.Client).ToList());
            }

            zipCodes = zipCodes.OrderBy(z => z.Code).ToList();
            // Each zip code maps to four suggestion columns; the null-conditional operators give
            // null names when a zip code has no assignment or county, and
            // OnZipCodeSelectionChanged receives the chosen entry.
            ValidationController.EnableSuggestionPopUpSearch(TextBoxZipcode, zipCodes.ToDictionary(zc => zc, zc =>
                        new List<PopUpSuggestionEntry>
                        {
                            new PopUpSuggestionEntry( "FormZipcode", zc.Code, false),
                            new PopUpSuggestionEntry( "FormLocation", zc.Location, false),
                            new PopUpSuggestionEntry( "FormAssigment", zc.Assignment?.Name, false),
                            new PopUpSuggestionEntry( "FormCounty", zc.County?.Name, false)
                        })
                        , "CodeLocation", OnZipCodeSelectionChanged);
        }

        /// <summary>
        /// Updates the ItemSources of Country etc… 
        /// </summary>
        public void UpdateAllItemSources()
        {
            UpdateCountryItemSources();
        }

        public void UpdateCountryItemSources()
        {
            // Clearing to null first makes the ComboBox rebind even if GetCountries returns the
            // same collection instance.
            ComboBoxCountry.ItemsSource = null;
            ComboBoxCountry.ItemsSource = DataWarehouse.Models.Enum.Country.GetCountries();
        }

        public void UpdateAssignmentItemSources()
        {
            ComboBoxAssignment.ItemsSource = null;
            // Called after the dialog saves a new assignment, so the list holds it before it is
            // selected.
            ComboBoxAssignment.ItemsSource = _dataCollection.GetAssignments(false);
        }

        public bool Saved { get; }

        public bool IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(bool isReadOnly, string str)
        {
            IsReadOnly = isReadOnly;
            TextBoxAddressExtra.IsReadOnly = isReadOnly;
            TextBoxAddressExtra2.IsReadOnly = isReadOnly;
            TextBoxAddressExtra3.IsReadOnly = isReadOnly;
            TextBoxCitx.IsReadOnly = isReadOnly;
            TextBoxStreet.IsReadOnly = isReadOnly;
            TextBoxZipcode.IsReadOnly = isReadOnly;
            // The country ComboBox is disabled rather than made read-only, so no country can be
            // picked while the form is read-only.
            ComboBoxCountry.IsEnabled = !isReadOnly;
        }

        private void Translate(DataCollection dataCollection)
        {
            var translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateLabel(LabelStreet, "FormStreet");
            translator.TranslateLabel(LabelZipcode, "FormZipcode");
            translator.TranslateLabel(LabelCity, "FormCity");
            translator.TranslateLabel(LabelCountry, "FormCountry");
            translator.TranslateLabel(LabelAddressExtra, "FormAddressAddition");
            translator.TranslateLabel(LabelAddressExtra2, "FormAddressAddition2");
            translator.TranslateLabel(LabelAddressExtra3, "FormAddressAddition3");
        }

        /// <summary>
        /// ShowDialog blocks until the modal AssignmentHandler closes; only a saved result reloads
        /// the assignments and selects the new one. Exceptions are logged, not rethrown.
        /// </summary>
        private void ImageNewAssignment_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                var assignmentHandler = new AssignmentHandler(_dataCollection);
                assignmentHandler.Owner = _owner;
                assignmentHandler.ShowDialog();
                if (assignmentHandler.Saved)
                {
                    UpdateAssignmentItemSources();
                    ComboBoxAssignment.SelectedItem = assignmentHandler.Assignment;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// A null suggestion or empty content changes nothing; an existing assignment selection is
        /// kept when the chosen zip code has no assignment.
        /// </summary>
        private void OnZipCodeSelectionChanged(object sender, PopUpSuggestionListItem<ZipCode> zipCodeSuggestion)
        {
            try
            {
                var zipCode = zipCodeSuggestion?.Content;
                if (zipCode != null)
                {
                    TextBoxZipcode.Text = zipCode.Code;
                    TextBoxCitx.Text = zipCode.Location;

                    if (zipCode.Assignment != null)
                    {
                        ComboBoxAssignment.SelectedItem = zipCode.Assignment;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Collapsing the grid hides the assignment field entirely.
        /// </summary>
        public void HandleAdvancedVisibilities()
        {
            GridAssignment.Visibility = Visibility.Collapsed;
        }

        public IPostalAddress CurrentStorable { get; set; }


        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Expects a non-null address, which becomes the target of the parameterless Save.
        /// </summary>
        public void AugmentForm(IPostalAddress address)
        {
            CurrentStorable = address;
            TextBoxStreet.Text = address.Street;
            TextBoxCitx.Text = address.City;
            TextBoxZipcode.Text = address.Zipcode;
            ComboBoxAssignment.SelectedItem = address.Assignment;

            // If the address has no country, or one outside the list, the previous selection
            // stays, for example the client's country chosen in Initialize.
            if (address.Country != null && ComboBoxCountry.Items.Contains(address.Country))
            {
                ComboBoxCountry.SelectedItem = address.Country;
            }

            TextBoxAddressExtra.Text = address.AddressAddition;
            TextBoxAddressExtra2.Text = address.AddressAddition2;
            TextBoxAddressExtra3.Text = address.AddressAddition3;
        }

        /// <summary>
        /// Appends to whatever errorMessage already holds: an incoming "Name missing" line is kept
        /// and the city error line is added after it. Only the city is checked, and text made only
        /// of spaces passes.
        /// </summary>
        public bool FormIsValid(DataCollection dataCollection, ref string errorMessage)
        {
            var isValid = true;
            var errorMessageBuilder = new StringBuilder(errorMessage);
            var translator = ControlTranslator.Instance(dataCollection);

            if (string.IsNullOrEmpty(TextBoxCitx.Text))
            {
                isValid = false;
                errorMessageBuilder.AppendLine(translator.TranslateCode("ErrorMessageInvalidCity"));
            }

            errorMessage = errorMessageBuilder.ToString();
            return isValid;
        }

        /// <summary>
        /// Writes into CurrentStorable, so AugmentForm must have set it; the result is always true.
        /// </summary>
        public bool Save()
        {
            Save(CurrentStorable);
            return true;
        }
        public bool Validate()
        {
            return true;

        }
        /// <summary>
        /// The "as" cast yields null when nothing is selected, so an empty assignment selection
        /// clears the address's assignment, while an empty country selection leaves its country
        /// unchanged.
        /// </summary>
        public void Save(IPostalAddress address)
        {
            address.Street = TextBoxStreet.Text;
            address.City = TextBoxCitx.Text;
            address.Zipcode = TextBoxZipcode.Text;
            address.Assignment = ComboBoxAssignment.SelectedItem as Assignment;
            if (ComboBoxCountry.SelectedItem != null)
            {
                address.Country = (DataWarehouse.Models.Enum.Country)ComboBoxCountry.SelectedItem;
            }

            address.AddressAddition = TextBoxAddressExtra.Text;
            address.AddressAddition2 = TextBoxAddressExtra2.Text;
            address.AddressAddition3 = TextBoxAddressExtra3.Text;
        }
        /// <summary>
        /// Same mapping as the IPostalAddress overload, applied to a Person; the ref variable
        /// itself is never reassigned.
        /// </summary>
        public void Save(ref DataWarehouse.Models.Storable.Person address)
        {
            address.Street = TextBoxStreet.Text;
            address.City = TextBoxCitx.Text;
            address.Zipcode = TextBoxZipcode.Text;
            address.Assignment = ComboBoxAssignment.SelectedItem as Assignment;
            if (ComboBoxCountry.SelectedItem != null)
            {
                address.Country = (DataWarehouse.Models.Enum.Country)ComboBoxCountry.SelectedItem;
            }

            address.AddressAddition = TextBoxAddressExtra.Text;
            address.AddressAddition2 = TextBoxAddressExtra2.Text;
            address.AddressAddition3 = TextBoxAddressExtra3.Text;
        }
    }
}
