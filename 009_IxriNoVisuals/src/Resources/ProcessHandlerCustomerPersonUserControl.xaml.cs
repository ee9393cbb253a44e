/*
 * A WPF user control that shows and edits one contact person: salutation, title, first and last
 * name, two phone numbers, mobile, fax, email and web address. Initialize must run first; it
 * stores the owner window, data collection and owner type, sets up the phone, email and web child
 * controls, fills the gender and title lists, applies restriction checks and translates the
 * labels. RenderFormCustomer clears the form, copies a Person into the fields and re-enables them,
 * and Save copies the fields back into a Person. Restriction checks are reapplied after every
 * change to enabled, read-only or list state, so they always act last.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Collections;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    public partial class ProcessHandlerCustomerPersonUserControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Owner for the salutation and title dialogs opened by the New buttons.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Source of the salutation and title lists, settings, translations and the customer and
        /// supplier persons used for parent lookup.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Owner type passed to every restriction check in this control.
        /// </summary>
        private OwnerType _ownerType;
        private bool _isInitialized;
        /// <summary>
        /// Department of the rendered person, kept because no control edits it, so Save can write
        /// it back. ResetFormCustomer sets it to null, so Save after rendering a null person also
        /// sets Department to null.
        /// </summary>
        private Department _contactDepartment;
        /// <summary>
        /// Remembers the read-only request so RenderFormCustomer can reapply it after
        /// EnableFormCustomer(true) has turned the controls back on.
        /// </summary>
        private bool _isReadOnly;

        #endregion Fields

        #region Constructors

        public ProcessHandlerCustomerPersonUserControl()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Initialize

        /// <summary>
        /// The fields are assigned before anything else because AddItemsForComboBox reads
        /// _ownerType when it reapplies restriction checks. The other public methods read
        /// _dataCollection and _ownerType, so they depend on this call having run.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, OwnerType ownerType, ICallingHandlerManager callingHandler)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _ownerType = ownerType;
            TextBoxTelUserControl.Initialize(_dataCollection, owner, callingHandler, false);
            TextBoxTel2UserControl.Initialize(_dataCollection, owner, callingHandler, false);
            TextBoxMobileUserControl.Initialize(_dataCollection, owner, callingHandler, false);
            TextBoxEmailUserControl.Initialize(_dataCollection, false);
            TextBoxWebAddressUserControl.Initialize(_dataCollection, false);
            AddItemsForComboBox(ComboBoxGender, _dataCollection.Salutation);
            AddItemsForComboBox(ComboBoxTitle, _dataCollection.Titles);
            EnableRestrictionChecks(ownerType);
            Translate(dataCollection);
        }

        /// <summary>
        /// Links each label and its input to the same "Person." restriction key. Some keys also
        /// cover extra controls: the web address key covers its border, the gender key covers the
        /// new-salutation button, and the title key covers the new-title button. The checks use the
        /// _ownerType field, not the parameter.
        /// </summary>
        private void EnableRestrictionChecks(OwnerType ownerType)
        {
            RestrictionController.EnableRestrictionChecks(LabelFirstname, _ownerType, "Person.Firstname");
            RestrictionController.EnableRestrictionChecks(TextBoxFirstname, _ownerType, "Person.Firstname");

            RestrictionController.EnableRestrictionChecks(LabelLastname, _ownerType, "Person.Lastname");
            RestrictionController.EnableRestrictionChecks(TextBoxLastname, _ownerType, "Person.Lastname");

            RestrictionController.EnableRestrictionChecks(LabelTel, _ownerType, "Person.Tel");
            RestrictionController.EnableRestrictionChecks(TextBoxTelUserControl, _ownerType, "Person.Tel");

            RestrictionController.EnableRestrictionChecks(LabelTel2, _ownerType, "Person.Tel2");
            RestrictionController.EnableRestrictionChecks(TextBoxTel2UserControl, _ownerType, "Person.Tel2");

            RestrictionController.EnableRestrictionChecks(LabelMobile, _ownerType, "Person.Mobile");
            RestrictionController.EnableRestrictionChecks(TextBoxMobileUserControl, _ownerType, "Person.Mobile");

            RestrictionController.EnableRestrictionChecks(LabelFax, _ownerType, "Person.Fax");
            RestrictionController.EnableRestrictionChecks(TextBoxFax, _ownerType, "Person.Fax");

            RestrictionController.EnableRestrictionChecks(LabelEmail, _ownerType, "Person.Email");
            RestrictionController.EnableRestrictionChecks(TextBoxEmailUserControl, _ownerType, "Person.Email");

            RestrictionController.EnableRestrictionChecks(LabelWebAddress, _ownerType, "Person.WebAddress");
            RestrictionController.EnableRestrictionChecks(TextBoxWebAddressUserControl, _ownerType, "Person.WebAddress");
            RestrictionController.EnableRestrictionChecks(BorderWebAdress, _ownerType, "Person.WebAddress");

            RestrictionController.EnableRestrictionChecks(LabelGender, _ownerType, "Person.Gender");
            RestrictionController.EnableRestrictionChecks(ComboBoxGender, _ownerType, "Person.Gender");
            RestrictionController.EnableRestrictionChecks(ButtonNewSalutation, _ownerType, "Person.Gender");

            RestrictionController.EnableRestrictionChecks(LabelTitle, _ownerType, "Person.Title");
            RestrictionController.EnableRestrictionChecks(ComboBoxTitle, _ownerType, "Person.Title");
            RestrictionController.EnableRestrictionChecks(ButtonNewTitle, _ownerType, "Person.Title");
        }

        /// <summary>
        /// Clearing Items also drops the current selection, so callers reselect an item afterwards.
        /// Restriction checks run again once the list has been rebuilt.
        /// </summary>
        private void AddItemsForComboBox(ComboBox comboBox, IEnumerable items)
        {
            comboBox.Items.Clear();
            foreach (var item in items)
            {
                comboBox.Items.Add(item);
            }
            EnableRestrictionChecks(_ownerType);
        }

        /// <summary>
        /// Each label and button tooltip gets its text from a translation key held by the data
        /// collection.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            var translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateLabel(LabelGender, "FormGender");
            translator.TranslateToolTipOfButton(ButtonNewSalutation, "ToolTipSalutationNewButton");
            translator.TranslateLabel(LabelTitle, "FormTitle");
            translator.TranslateToolTipOfButton(ButtonNewTitle, "ToolTipButtonNewTitle");
            translator.TranslateLabel(LabelFirstname, "FormFirstname");
            translator.TranslateLabel(LabelLastname, "FormLastname");
            translator.TranslateLabel(LabelTel, "FormTel");
            translator.TranslateLabel(LabelTel2, "FormTel2");
            translator.TranslateLabel(LabelMobile, "FormMobile");
            translator.TranslateLabel(LabelFax, "FormFax");
            translator.TranslateLabel(LabelEmail, "FormEmail");
            translator.TranslateLabel(LabelWebAddress, "FormWebAddress");
        }

        /// <summary>
        /// Combo boxes and buttons are disabled, but text boxes only become IsReadOnly, so their
        /// text can still be selected and copied. Labels are left unchanged. The restriction checks
        /// run last so that they override this state.
        /// </summary>
        public void EnableReadOnlyForm(Boolean readOnly)
        {
            _isReadOnly = readOnly;
            ComboBoxGender.IsEnabled = !readOnly;
            ComboBoxTitle.IsEnabled = !readOnly;
            TextBoxFirstname.IsReadOnly = readOnly;
            TextBoxLastname.IsReadOnly = readOnly;
            TextBoxFax.IsReadOnly = readOnly;
            ButtonNewSalutation.IsEnabled = !readOnly;
            ButtonNewTitle.IsEnabled = !readOnly;
            TextBoxTelUserControl.EnableReadOnlyForm(readOnly);
            TextBoxTel2UserControl.EnableReadOnlyForm(readOnly);
            TextBoxMobileUserControl.EnableReadOnlyForm(readOnly);
            TextBoxEmailUserControl.EnableReadOnlyForm(readOnly);
            TextBoxWebAddressUserControl.EnableReadOnlyForm(readOnly);
            EnableRestrictionChecks(_ownerType);
        }

        #endregion Initialize

        #region Functions

        #region Customer

        /// <summary>
        /// The form is reset and disabled first, then filled, then enabled again. This ensures no
        /// value from the previous person remains.
        /// </summary>
        public void RenderFormCustomer(Person person)
        {
            ResetFormCustomer();
            if (person != null)
            {
                // Gender is selected only if that exact item is in the list. Otherwise the box
                // stays empty, and Save then keeps the person's existing gender.
                if (person.Gender != null && ComboBoxGender.Items.Contains(person.Gender)) ComboBoxGender.SelectedItem = person.Gender;
                // A title that is missing from the list but has a name is added as an extra item
                // and selected. This item stays until the title list is rebuilt.
                if (person.Title != null && ComboBoxTitle.Items.Contains(person.Title)) ComboBoxTitle.SelectedItem = person.Title;
                else if (person.Title != null && !String.IsNullOrEmpty(person.Title.Name))
                {
                    // This changes the person's own Title object. For example, a title with a name
                    // and an empty CustomNameAddition gets the "FormTaken" translation followed by
                    // one space.
                    if (String.IsNullOrEmpty(person.Title.CustomNameAddition))
                    {
                        person.Title.CustomNameAddition = String.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
                    }
                    ComboBoxTitle.Items.Add(person.Title);
                    ComboBoxTitle.SelectedItem = person.Title;
                }
                TextBoxFirstname.Text = person.Firstname;
                TextBoxLastname.Text = person.Lastname;
                TextBoxTelUserControl.TextBoxPhoneNumber.Text = person.Tel;
                TextBoxTel2UserControl.TextBoxPhoneNumber.Text = person.Tel2;
                TextBoxMobileUserControl.TextBoxPhoneNumber.Text = person.Mobile;
                TextBoxFax.Text = person.Fax;
                TextBoxEmailUserControl.CurrentPerson = person;
                TextBoxEmailUserControl.Email = person.Email;
                TextBoxWebAddressUserControl.WebAddress = person.WebAddress;
                _contactDepartment = person.Department;

                // When this setting is on, empty phone, mobile, fax and email fields show the
                // parent contact's values. The parent is looked up by ContactParentHashcode among
                // customer persons, and among supplier persons if that lookup gives null. The web
                // address is never inherited. Because only the display is filled, a later Save
                // writes the inherited values into the person.
                if (_dataCollection.IxriNoSettings.KeepNonOverwrittenBaseDataOnContactChange)
                {
                    Person parentPerson = null;
                    parentPerson = _dataCollection.PersonCustomer[person.ContactParentHashcode];
                    if (parentPerson == null) parentPerson = _dataCollection.PersonSupplier[person.ContactParentHashcode];
                    if (parentPerson != null)
                    {
                        if (String.IsNullOrEmpty(person.Tel)) TextBoxTelUserControl.TextBoxPhoneNumber.Text = parentPerson.Tel;
                        if (String.IsNullOrEmpty(person.Tel2)) TextBoxTel2UserControl.TextBoxPhoneNumber.Text = parentPerson.Tel2;
                        if (String.IsNullOrEmpty(person.Mobile)) TextBoxMobileUserControl.TextBoxPhoneNumber.Text = parentPerson.Mobile;
                        if (String.IsNullOrEmpty(person.Fax)) TextBoxFax.Text = parentPerson.Fax;
                        if (String.IsNullOrEmpty(person.Email)) TextBoxEmailUserControl.Email = parentPerson.Email;
                    }
                }
            }
            // The form is enabled even when person is null, which leaves every field empty but
            // editable unless the form is read-only.
            EnableFormCustomer(true);
            // EnableFormCustomer(true) just re-enabled the combo boxes and buttons, so read-only
            // must be reapplied after it.
            if (_isReadOnly) EnableReadOnlyForm(true);
        }

        /// <summary>
        /// Clears every field, the email control's current person and the stored department, and
        /// leaves the form disabled until RenderFormCustomer enables it again.
        /// </summary>
        private void ResetFormCustomer()
        {
            EnableFormCustomer(false);
            ComboBoxGender.SelectedItem = null;
            ComboBoxTitle.SelectedItem = null;
            TextBoxFirstname.Text = string.Empty;
            TextBoxLastname.Text = string.Empty;
            TextBoxTelUserControl.TextBoxPhoneNumber.Text = string.Empty;
            TextBoxTel2UserControl.TextBoxPhoneNumber.Text = string.Empty;
            TextBoxMobileUserControl.TextBoxPhoneNumber.Text = string.Empty;
            TextBoxFax.Text = string.Empty;
            TextBoxEmailUserControl.CurrentPerson = null;
            TextBoxEmailUserControl.Email = string.Empty;
            TextBoxWebAddressUserControl.WebAddress = string.Empty;
            _contactDepartment = null;
        }

        /// <summary>
        /// Sets IsEnabled on each label and its input as a pair. Unlike EnableReadOnlyForm, this
        /// also greys out the labels. Restriction checks run afterwards so that they win.
        /// </summary>
        public void EnableFormCustomer(Boolean isEnabled)
        {
            LabelGender.IsEnabled = isEnabled;
            ComboBoxGender.IsEnabled = isEnabled;
            ButtonNewSalutation.IsEnabled = isEnabled;
            LabelTitle.IsEnabled = isEnabled;
            ComboBoxTitle.IsEnabled = isEnabled;
            ButtonNewTitle.IsEnabled = isEnabled;
            LabelFirstname.IsEnabled = isEnabled;
            TextBoxFirstname.IsEnabled = isEnabled;
            LabelLastname.IsEnabled = isEnabled;
            TextBoxLastname.IsEnabled = isEnabled;
            LabelTel.IsEnabled = isEnabled;
            TextBoxTelUserControl.IsEnabled = isEnabled;
            LabelTel2.IsEnabled = isEnabled;
            TextBoxTel2UserControl.IsEnabled = isEnabled;
            LabelMobile.IsEnabled = isEnabled;
            TextBoxMobileUserControl.IsEnabled = isEnabled;
            LabelFax.IsEnabled = isEnabled;
            TextBoxFax.IsEnabled = isEnabled;
            LabelEmail.IsEnabled = isEnabled;
            TextBoxEmailUserControl.IsEnabled = isEnabled;
            LabelWebAddress.IsEnabled = isEnabled;
            TextBoxWebAddressUserControl.IsEnabled = isEnabled;
            EnableRestrictionChecks(_ownerType);
        }

        /// <summary>
        /// Builds a greeting fragment from the selected salutation name, the optional title name
        /// and the last name, ending with a comma. For example, "Mr", "Dr" and "Smith" give "Mr Dr
        /// Smith,", and with no title the result is "Mr Smith,". It returns an empty string when no
        /// salutation is selected or the last name is empty. The title's Name is used, not its
        /// CustomNameAddition.
        /// </summary>
        public string GetSalutationNameString()
        {
            var str = new StringBuilder();
            if (ComboBoxGender.SelectedItem != null && !string.IsNullOrEmpty(TextBoxLastname.Text))
            {
                str.Append(((Salutation)ComboBoxGender.SelectedItem).Name);
                str.Append(" ");
                if (ComboBoxTitle.SelectedItem != null)
                {
                    str.Append(((Title)ComboBoxTitle.SelectedItem).Name);
                    str.Append(" ");
                }
                str.Append(TextBoxLastname.Text);
                str.Append(",");
            }

            return str.ToString();
        }

        #endregion Customer

        #region GeneralFunctions

        public bool IsValid(ref String errorMessage)
        {
            return true;
        }

        /// <summary>
        /// Save the form data in the customer of the project
        /// </summary>
        public void Save(ref ProcessProject processProject)
        {
            // Delegates to Save(Person) with the project's customer. The reference itself is never
            // reassigned.
            Save(processProject.Customer);
        }

        /// <summary>
        /// Save the form data in the person of the process
        /// </summary>
        public void Save(ref Process process)
        {
            // Delegates to Save(Person) with the process's person.
            Save(process.Person);
        }

        /// <summary>
        /// Gender and title are written only when something is selected, so an empty combo box
        /// keeps the person's previous value. Every text field is written even when empty, which
        /// clears that property on the person. The department is restored from the value captured
        /// at render time.
        /// </summary>
        public void Save(Person person)
        {
            if (ComboBoxGender.SelectedItem != null) person.Gender = (Salutation)ComboBoxGender.SelectedItem;
            if (ComboBoxTitle.SelectedItem != null) person.Title = (Title)ComboBoxTitle.SelectedItem;
            person.Firstname = TextBoxFirstname.Text;
            person.Lastname = TextBoxLastname.Text;
            person.Tel = TextBoxTelUserControl.TextBoxPhoneNumber.Text;
            person.Tel2 = TextBoxTel2UserControl.TextBoxPhoneNumber.Text;
            person.Mobile = TextBoxMobileUserControl.TextBoxPhoneNumber.Text;
            person.Fax = TextBoxFax.Text;
            person.Email = TextBoxEmailUserControl.Email;
            person.WebAddress = TextBoxWebAddressUserControl.WebAddress;
            person.Department = _contactDepartment;
        }

        #endregion GeneralFunctions

        #endregion Functions

        #region ButtonEvents

        /// <summary>
        /// Opens the salutation dialog modally. If it was saved, the list is rebuilt from the data
        /// collection and the new salutation is selected if it is in the list. Any exception is
        /// logged and not rethrown, so the form stays open.
        /// </summary>
        private void ButtonNewSalutation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var handler = new SalutationHandler(_dataCollection)
                {
                    Owner = _owner
                };
                handler.ShowDialog();
                if (handler.Saved)
                {
                    AddItemsForComboBox(ComboBoxGender, _dataCollection.Salutation);
                    if (ComboBoxGender.Items.Contains(handler.CurrentSalutation)) ComboBoxGender.SelectedItem = handler.CurrentSalutation;
                }
            }
            catch (Exception ex)
            {

                ex.Log();
            }
        }

        /// <summary>
        /// Works like the salutation button, but for titles. Rebuilding the list removes any extra
        /// title that RenderFormCustomer added, so that selection is lost unless the new title is
        /// selected instead.
        /// </summary>
        private void ButtonNewTitle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var handler = new TitleHandler(_dataCollection)
                {
                    Owner = _owner
                };
                handler.ShowDialog();
                if (handler.Saved)
                {
                    AddItemsForComboBox(ComboBoxTitle, _dataCollection.Titles);
                    if (ComboBoxTitle.Items.Contains(handler.CurrentTitle)) ComboBoxTitle.SelectedItem = handler.CurrentTitle;
                }
            }
            catch (Exception ex)
            {

                ex.Log();
            }
        }

        #endregion ButtonEvents
    }
}
