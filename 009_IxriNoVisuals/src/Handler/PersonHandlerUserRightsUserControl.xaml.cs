/*
 * Edits the login and default-setting part of a person record, writing values only when the
 * person's type value is "AGENT". The caller runs Initialize first, which keeps the data
 * collection, translates the labels, fills the combo boxes and sets up the user-group, user-rights
 * and signature child controls. AugmentForm then copies a PersonUser into the controls, IsValid
 * checks the entered values and Save writes them back to a person. Initialize sets _dataCollection
 * and _editMode, and AugmentForm sets CurrentPerson and PersonType. Validation, saving and the
 * reset button all read these fields, so they depend on that call order.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ControlTranslator = IxriNo.Visuals.Controller.ControlTranslator;
using Extensions = IxriNo.DataWarehouse.Controller.Extensions;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for PersonHandlerUserRightsUserControl.xaml
    /// </summary>
    public partial class PersonHandlerUserRightsUserControl : UserControl
    {
        /// <summary>
        /// Set by Initialize. Every later method reaches the client, the settings and the lookup
        /// lists through it, so calling AugmentForm, IsValid or Save before Initialize fails on a
        /// null reference.
        /// </summary>
        private DataCollection _dataCollection;
        private Configuration _configuration;
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// In New mode an empty password is an error and the password is always hashed on save. In
        /// other modes a blank password box means the stored hash is kept.
        /// </summary>
        private EditMode _editMode;
        /// <summary>
        /// Set by AugmentForm. The duplicate-username check excludes this record's Hashcode, and
        /// the reset handler casts this field to PersonUser.
        /// </summary>
        public Person CurrentPerson;
        /// <summary>
        /// Copied from the person in AugmentForm, not from the argument given to Save. IsValid and
        /// Save do their work only when its Value is "AGENT"; otherwise they succeed or report no
        /// change without touching anything.
        /// </summary>
        public PersonType PersonType;
        /// <summary>
        /// Created in Translate and reused by IsValid to look up the translated error texts.
        /// </summary>
        private ControlTranslator _controlTranslator;
        private List<UserRightContainer> _userRightContainers;
        private bool _restartRequired;

        public PersonHandlerUserRightsUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Labels are translated before the child controls start. The item sources must be filled
        /// before AugmentForm runs, because AugmentForm selects only values that are already in the
        /// combo boxes.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, List<UserRightContainer> userRightContainer, EditMode editMode)
        {
            _dataCollection = dataCollection;
            _configuration = dataCollection.Configuration;
            _editMode = editMode;

            Translate();

            PersonHandlerUserGroupsTabUserControl.Initialize(_dataCollection, owner);
            UserRightsUserControl.Initialize(owner, _dataCollection, userRightContainer, editMode);

            // These lists are fixed at initialization. AugmentForm's Contains checks compare the
            // person's values against exactly these items.
            ComboboxAssignedAssignment.ItemsSource = _dataCollection.GetAssignments(false);
            ComboboxStoragePlace.SetItems(_dataCollection.GetOrderedWarehouseStoragePlaces().ToList(),
                true);
            ComboboxWarehouses.ItemsSource = _dataCollection.GetOrderedWarehouses(false);
            ComboboxProductionType.ItemsSource = _dataCollection.ProductionTypeCollection
                .OrderBy(pt => pt.Name)
                .ToList();
            ComboboxDefaultInsurance.ItemsSource = _dataCollection.Insurances.OrderBy(i => i.Name).ToList();

            // The two Sharepoint rows are shown only when the setting is on. Save still writes the
            // username text, and encrypts a non-empty password, whatever their visibility.
            GridSharepointPassword.Visibility = _dataCollection.IxriNoSettings.SharepointActivated
                ? Visibility.Visible
                : Visibility.Collapsed;
            GridSharepointUsername.Visibility = _dataCollection.IxriNoSettings.SharepointActivated
                ? Visibility.Visible
                : Visibility.Collapsed;

            ImagePickerSignature.Initialize(owner, _dataCollection, OwnerType.User);
            // Replaces the picker's allowed extensions with just these two JPEG endings, after the
            // picker has been initialized.
            ImagePickerSignature.AllowedFileExtensions = new List<string> { ".jpg", ".jpeg" };

            EnableRestrictionChecks();
        }

        private void EnableRestrictionChecks()
        {
            // Each restricted field is registered under the user owner type with a field key. A
            // label and its input share a key, and the reset button shares the failed-login key,
            // so the whole field is covered together.
            RestrictionController.EnableRestrictionChecks(LabelUsername, OwnerType.User, "Username");
            RestrictionController.EnableRestrictionChecks(TextBoxUsername, OwnerType.User, "Username");
            RestrictionController.EnableRestrictionChecks(LabelWinDomainUser, OwnerType.User, "WinDomainUser");
            RestrictionController.EnableRestrictionChecks(TextBoxWinDomainUser, OwnerType.User, "WinDomainUser");
            RestrictionController.EnableRestrictionChecks(LabelAssignedAssignment, OwnerType.User, "AssignedAssignment");
            RestrictionController.EnableRestrictionChecks(ComboboxAssignedAssignment, OwnerType.User, "AssignedAssignment");
            RestrictionController.EnableRestrictionChecks(LabelStoragePlace, OwnerType.User, "DefaultStoragePlace");
            RestrictionController.EnableRestrictionChecks(ComboboxStoragePlace, OwnerType.User, "DefaultStoragePlace");
            RestrictionController.EnableRestrictionChecks(LabelWarehouses, OwnerType.User, "DefaultStorages");
            RestrictionController.EnableRestrictionChecks(ComboboxWarehouses, OwnerType.User, "DefaultStorages");
            RestrictionController.EnableRestrictionChecks(LabelProductionType, OwnerType.User, "DefaultProductionType");
            RestrictionController.EnableRestrictionChecks(ComboboxProductionType, OwnerType.User, "DefaultProductionType");
            RestrictionController.EnableRestrictionChecks(LabelDefaultInsurance, OwnerType.User, "Insurance");
            RestrictionController.EnableRestrictionChecks(ComboboxDefaultInsurance, OwnerType.User, "Insurance");
            RestrictionController.EnableRestrictionChecks(LabelSignature, OwnerType.User, "Signature");
            RestrictionController.EnableRestrictionChecks(ImagePickerSignature, OwnerType.User, "Signature");
            RestrictionController.EnableRestrictionChecks(LabelFailedLoginAttempts, OwnerType.User, "FailedLoginAttempts");
            RestrictionController.EnableRestrictionChecks(TextBoxFailedLoginAttempts, OwnerType.User, "FailedLoginAttempts");
            RestrictionController.EnableRestrictionChecks(ButtonResetFailedLoginAttempts, OwnerType.User, "FailedLoginAttempts");
        }

        private void Translate()
        {
            // One shared translator is fetched for the collection. Labels and the button are
            // translated by key, and tooltips are set as plain translated strings.
            _controlTranslator = ControlTranslator.Instance(_dataCollection);
            _controlTranslator.TranslateLabel(LabelUsername, "FormUsername");
            _controlTranslator.TranslateLabel(LabelPassword, "FormPassword");
            _controlTranslator.TranslateLabel(LabelAssignedAssignment, "FormAssignedAssignment");
            _controlTranslator.TranslateLabel(LabelWinDomainUser, "FormWinDomainUser");
            _controlTranslator.TranslateLabel(LabelShowReminderPopUp, "FormShowReminderPopUp");
            _controlTranslator.TranslateLabel(LabelAppAllowed, "FormAppAllowed");
            _controlTranslator.TranslateLabel(LabelPasswordAllowed, "FormPasswordAllowed");
            _controlTranslator.TranslateLabel(LabelShowSaveAndClose, "FormShowSaveAndClose");
            _controlTranslator.TranslateLabel(LabelStoragePlace, "FormDefaultStoragePlace");
            _controlTranslator.TranslateLabel(LabelWarehouses, "FormDefaultStorages");
            _controlTranslator.TranslateLabel(LabelProductionType, "FormDefaultProductionType");
            _controlTranslator.TranslateLabel(LabelDefaultInsurance, "FormDefaultInsurance");
            ComboboxWarehouses.ToolTip = _controlTranslator.TranslateCode("ToolTipDefaultStorages");
            _controlTranslator.TranslateLabel(LabelHeadlinePersonUserGroups, "TabItemPersonUserGroups");
            ImageInfoPersonUserGroups.ToolTip = _controlTranslator.TranslateCode("InfoNoticePersonUserGroups");
            _controlTranslator.TranslateLabel(LabelShowSaveAndClose, "FormShowSaveAndClose");
            _controlTranslator.TranslateLabel(LabelSharepointUsername, "FormSharepointUsername");
            _controlTranslator.TranslateLabel(LabelSharepointPassword, "FormSharepointPassword");
            _controlTranslator.TranslateLabel(LabelSignature, "FormSignature");
            ImagePickerSignature.ToolTip = _controlTranslator.TranslateCode("ToolTipSignatureImageSize");
            _controlTranslator.TranslateLabel(LabelShowOnlyAssignedProcesses, "FormShowOnlyAssignedPorcesses");
            _controlTranslator.TranslateLabel(LabelFailedLoginAttempts, "FormLoginErrorTries");
            _controlTranslator.TranslateButton(ButtonResetFailedLoginAttempts, "ButtonReset");
        }

        public bool Saved => true;

        /// <summary>
        /// The person must be a PersonUser, or the cast throws InvalidCastException. CurrentPerson
        /// and PersonType are stored here for the later validation, saving and reset steps.
        /// </summary>
        public void AugmentForm(Person person)
        {
            CurrentPerson = person;
            var user = (PersonUser)person;

            // Reloads the stored attempt count for this hashcode through the client, so the box
            // shows the current value instead of the one loaded with the record.
            user.FailedLoginAttemptCounter = user.GetPersonUserLoginAttempts(_dataCollection.Client, user.Hashcode);

            TextBoxUsername.Text = user.Username;
            PersonType = person.PersonType;

            TextBoxWinDomainUser.Text = user.WinDomainUser;
            // Shown as "count / limit". For example, 2 failed attempts with 5 allowed gives "2 /
            // 5".
            TextBoxFailedLoginAttempts.Text = $"{user.FailedLoginAttemptCounter} / {_dataCollection.IxriNoSettings.AllowedFailedLoginAttempts}";
            TextBoxSharepointUsername.Text = user.SharepointUsername;

            var assignment = user.AssignedAssignment;
            // A selection is made only when the value is one of the loaded items. Otherwise the
            // combo keeps whatever selection it already had.
            if (assignment != null && ComboboxAssignedAssignment.Items.Contains(assignment))
            {
                ComboboxAssignedAssignment.SelectedItem = assignment;
            }

            WarehouseStoragePlace storagePlace = user.WarehouseStoragePlace;
            if (storagePlace != null && ComboboxStoragePlace.Items.Contains(storagePlace))
            {
                ComboboxStoragePlace.SelectedItem = storagePlace;
            }

            // Unlike the single-choice combos, the warehouse selection is assigned directly, with
            // no membership check.
            ComboboxWarehouses.SelectedItems = user.Warehouses;

            if (user.ProductionType != null && ComboboxProductionType.Items.Contains(user.ProductionType))
            {
                ComboboxProductionType.SelectedItem = user.ProductionType;
            }

            // Assigned without a Contains check, so a null insurance is passed straight through.
            ComboboxDefaultInsurance.SelectedItem = user.Insurance;

            CheckBoxShowReminderPopUp.IsChecked = user.ShowReminderPopUp;
            CheckBoxAppAllowed.IsChecked = user.AppUseAllowed;
            CheckBoxPasswordAllowed.IsChecked = user.PasswordEditAllowed;
            CheckBoxShowOnlyAssignedProcesses.IsChecked = user.ShowOnlyAssignedProcesses;
            CheckBoxShowSaveAndClose.IsChecked = user.ShowSaveQuestionOnClosing;

            // Both child controls receive the same user, so their state matches this form's
            // record.
            PersonHandlerUserGroupsTabUserControl.AugmentForm(user);

            UserRightsUserControl.AugmentForm(user);

            // Finds the signature among the person's images by hashcode. If none matches,
            // FirstOrDefault yields null and the picker shows no image.
            if (!string.IsNullOrEmpty(user.SignatureHashcode))
            {
                ImagePickerSignature.SelectedImage = person.Images
                    .FirstOrDefault(d => d.Hashcode == user.SignatureHashcode);
            }
        }

        /// <summary>
        /// Text boxes become read-only, which leaves their text selectable. Password boxes, combo
        /// boxes and check boxes are disabled instead. The picker is given the same flag.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            IsReadOnly = readOnly;
            TextBoxPassword.IsEnabled = !IsReadOnly;
            TextBoxUsername.IsReadOnly = IsReadOnly;

            PasswordBoxSharepointPassword.IsEnabled = !IsReadOnly;
            TextBoxSharepointUsername.IsReadOnly = IsReadOnly;
            ComboboxAssignedAssignment.IsEnabled = !IsReadOnly;
            CheckBoxShowReminderPopUp.IsEnabled = !IsReadOnly;
            CheckBoxAppAllowed.IsEnabled = !IsReadOnly;
            CheckBoxPasswordAllowed.IsEnabled = !IsReadOnly;
            ComboboxStoragePlace.IsEnabled = !IsReadOnly;
            ComboboxWarehouses.IsEnabled = !IsReadOnly;
            ComboboxProductionType.IsEnabled = !IsReadOnly;
            ComboboxDefaultInsurance.IsEnabled = !IsReadOnly;
            ImagePickerSignature.EnableReadOnlyForm(readOnly);
            CheckBoxShowOnlyAssignedProcesses.IsEnabled = !readOnly;
        }

        /// <summary>
        /// Sets the counter to zero and writes it through the client at once, independent of Save.
        /// It then refreshes the display in the same "count / limit" format, so AugmentForm must
        /// have set CurrentPerson first.
        /// </summary>
        private void ButtonResetFailedLoginAttempts_Click(object sender, RoutedEventArgs e)
        {
            var user = (PersonUser)CurrentPerson;
            user.FailedLoginAttemptCounter = 0;
            user.UpdateAllowedLoginAttempts(_dataCollection.Client, user);
            TextBoxFailedLoginAttempts.Text = $"{user.FailedLoginAttemptCounter} / {_dataCollection.IxriNoSettings.AllowedFailedLoginAttempts}";
        }

        /// <summary>
        /// Collects every failure instead of stopping at the first, adding one translated line for
        /// each. errorMessage is always overwritten and is empty when the form is valid. Types
        /// other than "AGENT" pass with an empty message.
        /// </summary>
        public bool IsValid(ref string errorMessage)
        {
            bool returnValue = true;

            var invalidMessage = new StringBuilder();

            if (PersonType.Value == "AGENT")
            {
                if (string.IsNullOrEmpty(TextBoxUsername.Text))
                {
                    invalidMessage.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidUsername"));
                    returnValue = false;
                }
                else
                {
                    var usernameIsInvalid = false;
                    // Scans all users in the collection and stops at the first clash.
                    foreach (PersonUser user in _dataCollection.PersonUser)
                    {
                        // A clash is reported in both modes, but only when it matches another
                        // record. Usernames are compared case-insensitively, so "Admin" and
                        // "admin" clash. The record's own hashcode is excluded from the match.
                        if (string.Compare(user.Username, TextBoxUsername.Text, true) == 0 &&
                            string.Compare(user.Hashcode, CurrentPerson.Hashcode, true) != 0)
                        {
                            usernameIsInvalid = true;
                            break;
                        }
                    }

                    if (usernameIsInvalid)
                    {
                        invalidMessage.AppendLine(_controlTranslator.TranslateCode("ErrorMessageUsernameAlreadyExists"));
                        returnValue = false;
                    }
                }

                // A password is required only for new records. When editing, a blank box means
                // keep the existing password, which matches the condition Save uses.
                if (_editMode == EditMode.New && string.IsNullOrEmpty(TextBoxPassword.Password))
                {
                    invalidMessage.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidPassword"));
                    returnValue = false;
                }

                // The domain user is optional. Blank or whitespace-only text such as "   " skips
                // the format check, and any other text must pass PersonUser.IsValidDomainUser.
                if (!string.IsNullOrWhiteSpace(TextBoxWinDomainUser.Text) &&
                   !PersonUser.IsValidDomainUser(TextBoxWinDomainUser.Text))
                {
                    invalidMessage.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidWinDomainUser"));
                    returnValue = false;
                }
            }

            errorMessage = invalidMessage.ToString();
            return returnValue;
        }

        /// <summary>
        /// The result becomes true only when the reminder, app-use or password-edit flag changes,
        /// or when the rights control reports a change. The other fields are written without
        /// affecting the result.
        /// </summary>
        public bool Save(Person person)
        {
            bool personChanged = false;
            PersonUser user = (PersonUser)person;

            if (PersonType.Value == "AGENT")
            {
                user.Username = TextBoxUsername.Text;
                user.WinDomainUser = TextBoxWinDomainUser.Text;
                user.SharepointUsername = TextBoxSharepointUsername.Text;

                // For a new record the hash is always taken; IsValid has already rejected an empty
                // password. For an existing record the password is rehashed only when one was
                // typed, so saving with a blank box keeps the stored hash.
                if (_editMode == EditMode.New || !string.IsNullOrEmpty(TextBoxPassword.Password))
                {
                    user.Password = UserController.HashPassword(TextBoxPassword.Password);
                }

                // The stored Sharepoint password is replaced only when one is typed; a blank box
                // leaves the encrypted value as it was.
                if (!string.IsNullOrEmpty(PasswordBoxSharepointPassword.Password))
                {
                    user.SharepointPassword = Extensions.EncryptPassword(PasswordBoxSharepointPassword.Password);
                }

                Assignment assignment = null;
                if (ComboboxAssignedAssignment.SelectedItem != null)
                {
                    assignment = (Assignment)ComboboxAssignedAssignment.SelectedItem;
                }

                WarehouseStoragePlace storagePlace = null;
                // A selection that is not a WarehouseStoragePlace counts as no storage place.
                if (ComboboxStoragePlace.SelectedItem != null && ComboboxStoragePlace.SelectedItem is WarehouseStoragePlace)
                {
                    storagePlace = (WarehouseStoragePlace)ComboboxStoragePlace.SelectedItem;
                }

                // Stores the selected warehouses as a list of hashcodes; an empty selection gives
                // an empty list. Each selected item must be a Warehouse, or Cast throws.
                user.WarehouseHashcodesList = ComboboxWarehouses.SelectedItems.Cast<Warehouse>().Select(w => w.Hashcode).ToList();
                // The as casts give null when nothing is selected, which clears that default.
                user.ProductionType = ComboboxProductionType.SelectedItem as ProductionType;
                user.Insurance = ComboboxDefaultInsurance.SelectedItem as Insurance;

                // IsChecked.Value throws InvalidOperationException if a check box is in the
                // indeterminate (null) state.
                var showReminder = CheckBoxShowReminderPopUp.IsChecked.Value;
                if (user.ShowReminderPopUp != showReminder)
                {
                    personChanged = true;
                    user.ShowReminderPopUp = showReminder;
                }

                var allowed = CheckBoxAppAllowed.IsChecked.Value;
                if (user.AppUseAllowed != allowed)
                {
                    personChanged = true;
                    user.AppUseAllowed = allowed;
                }

                var passwordGetAllowed = CheckBoxPasswordAllowed.IsChecked.Value;
                if (user.PasswordEditAllowed != passwordGetAllowed)
                {
                    personChanged = true;
                    user.PasswordEditAllowed = passwordGetAllowed;
                }

                user.ShowOnlyAssignedProcesses = CheckBoxShowOnlyAssignedProcesses.IsChecked.Value;

                // Group changes are saved here but do not feed the return value; changes reported
                // by the rights control do.
                PersonHandlerUserGroupsTabUserControl.Save(user);

                if (UserRightsUserControl.Save(user))
                {
                    personChanged = true;
                }

                user.AssignedAssignment = assignment;
                // With no storage place chosen, the hashcode is cleared explicitly before the
                // reference is set, so both stored forms end up empty.
                if (storagePlace == null)
                {
                    user.WarehouseStoragePlaceHashcode = null;
                }
                user.WarehouseStoragePlace = storagePlace;
                user.ShowSaveQuestionOnClosing = CheckBoxShowSaveAndClose.IsChecked.Value;

                // A new signature image is added to the person's images and its hashcode is
                // stored. Reselecting the current image does nothing. Clearing the picker clears
                // the hashcode, but the image stays in Images unless it is removed below.
                if (ImagePickerSignature.SelectedImage != null)
                {
                    if (ImagePickerSignature.SelectedImage.Hashcode != user.SignatureHashcode)
                    {
                        person.Images.Add(ImagePickerSignature.SelectedImage);
                        user.SignatureHashcode = ImagePickerSignature.SelectedImage.Hashcode;
                    }
                }
                else
                {
                    user.SignatureHashcode = null;
                }

                // Moves the removed image from Images to RemovedImages. The picker's field is then
                // reset so that a second Save does not move it again.
                if (ImagePickerSignature.RemovedImage != null)
                {
                    person.Images.Remove(ImagePickerSignature.RemovedImage);
                    person.RemovedImages.Add(ImagePickerSignature.RemovedImage);
                    ImagePickerSignature.RemovedImage = null;
                }
            }

            return personChanged;
        }
    }
}
