/*
 * Lets the user view and edit a person's general contact data (names, salutation, title,
 * department, phone numbers, email, consent flags, dates and document language) and copies it
 * between the controls and a Person object. Initialize must run first: it stores the data
 * collection, owner window and owner type that the other methods read, fills the combo box lists,
 * binds the three create commands behind user-rights checks, translates labels and registers
 * restriction checks. Callers then use AugmentForm to load a person, FormIsValid to check the
 * required fields and Save to write the values back. The create commands open modal dialogs; after
 * a save they refresh the matching list and select the new entry. The _isInitialized flag keeps
 * the newsletter date handler idle until Initialize has finished.
 */
using System.Linq;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.Visuals.Handler
{
	/// <summary>
	/// Interaction logic for PersonHandlerGeneralContactUserControl.xaml
	/// </summary>
	public partial class PersonHandlerGeneralContactUserControl : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// Source of the lists, rights, settings and configuration; it is set by Initialize, and
		/// most methods dereference it, so they need Initialize to have run.
		/// </summary>
		private IxriNo.DataWarehouse.DataCollection _dataCollection;
		/// <summary>
		/// Window set as Owner of the create dialogs and passed on to the phone number controls.
		/// </summary>
		private System.Windows.Window _owner;
		/// <summary>
		/// Passed to every restriction check so that field restrictions can depend on the kind of
		/// owner.
		/// </summary>
		private IxriNo.DataWarehouse.Models.Enum.OwnerType _ownerType;
		/// <summary>
		/// Set as the last step of Initialize, so the newsletter date handler does nothing while
		/// setup is still filling controls.
		/// </summary>
		private bool _isInitialized;

		public PersonHandlerGeneralContactUserControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each command is bound in HandleCommandBindings to a create dialog and a rights check,
		/// and is then assigned to its button.
		/// </summary>
		public System.Windows.Input.RoutedCommand CommandNewSalutation = new System.Windows.Input.RoutedCommand();
		public System.Windows.Input.RoutedCommand CommandNewTitle = new System.Windows.Input.RoutedCommand();
		public System.Windows.Input.RoutedCommand CommandNewDepartment = new System.Windows.Input.RoutedCommand();

		/// <summary>
		/// Writes the rights result into CanExecute; WPF uses that result to enable or disable the
		/// button bound to the command, so a user without the CREATE right for the container cannot
		/// open the dialog.
		/// </summary>
		private void CheckRights(System.Windows.Input.CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
		{
			e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue, userRightsValue);
		}

		/// <summary>
		/// The bindings are added to this control's own CommandBindings, so commands raised by the
		/// buttons inside it find their executed and can-execute handlers here. The title and
		/// department methods serve as executed handlers; their RoutedEventArgs parameter accepts
		/// the command's ExecutedRoutedEventArgs.
		/// </summary>
		private void HandleCommandBindings()
		{
			var salutationBinding = new System.Windows.Input.CommandBinding(CommandNewSalutation, ButtonNewSalutation_Click, (s, e) => CheckRights(e, "SALUTATION", "CREATE"));
			CommandBindings.Add(salutationBinding);
			ButtonNewSalutation.Command = CommandNewSalutation;

			var titleBinding = new System.Windows.Input.CommandBinding(CommandNewTitle, ImageNewTitle_MouseLeftButtonDown, (s, e) => CheckRights(e, "TITLE", "CREATE"));
			CommandBindings.Add(titleBinding);
			ButtonNewTitle.Command = CommandNewTitle;

			var departmentBinding = new System.Windows.Input.CommandBinding(CommandNewDepartment, ImageNewDepartment_MouseLeftButtonDown, (s, e) => CheckRights(e, "DEPARTMENT", "CREATE"));
			CommandBindings.Add(departmentBinding);
			ButtonNewDepartment.Command = CommandNewDepartment;
		}

		/// <summary>
		/// Order matters here: the fields are assigned before UpdateAllItemSources and
		/// EnableRestrictionChecks read them. With advanced validation on, the Email and Tel labels
		/// are made bold, matching the two extra required fields that FormIsValid checks.
		/// </summary>
		public void Initialize(IxriNo.DataWarehouse.DataCollection dataCollection, System.Windows.Window owner, IxriNo.Visuals.Models.ICallingHandlerManager callingHandlerManager, IxriNo.DataWarehouse.Models.Enum.OwnerType ownerType)
		{
			_owner = owner;
			_dataCollection = dataCollection;
			_ownerType = ownerType;

			// The three phone controls receive the calling handler manager and the owner window;
			// the email control receives only the data collection.
			TextBoxTelUserControl.Initialize(dataCollection, _owner, callingHandlerManager, false);
			TextBoxTel2UserControl.Initialize(dataCollection, _owner, callingHandlerManager, false);
			TextBoxMobileUserControl.Initialize(dataCollection, _owner, callingHandlerManager, false);
			TextBoxEmailUserControl.Initialize(dataCollection, false);

			UpdateAllItemSources();
			HandleCommandBindings();
			Translate(dataCollection);
			EnableRestrictionChecks();

			if (dataCollection.IxriNoSettings.AdvancedPersonValidation)
			{
				LabelEmail.FontWeight = System.Windows.FontWeights.Bold;
				LabelTel.FontWeight = System.Windows.FontWeights.Bold;
			}

			_isInitialized = true;
		}

		/// <summary>
		/// Refreshes every list on the form; the sex list is built from the configuration and,
		/// unlike the others, is not first cleared to null.
		/// </summary>
		public void UpdateAllItemSources()
		{
			UpdatePreferredContactItemSources();
			UpdateGenderItemSources();
			UpdateTitleItemSources();
			UpdateDepartmentItemSources();
			UpdateLanguageItemSource();
			ComboBoxSex.ItemsSource = IxriNo.DataWarehouse.Models.Enum.PersonSex.GetTypes(_dataCollection.Configuration);
		}

		public void UpdatePreferredContactItemSources()
		{
			// Clearing to null first makes the combo box drop and re-read its items, even when the
			// new source is the same object as before.
			ComboBoxPreferredContact.ItemsSource = null;
			ComboBoxPreferredContact.ItemsSource = IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<IxriNo.DataWarehouse.Models.Enum.Contact>.GetObjects(null);
		}

		public void UpdateGenderItemSources()
		{
			ComboBoxGender.ItemsSource = null;
			// ToArray takes a snapshot of the salutations, and OrderBy sorts that snapshot by Name
			// when the combo box enumerates it. Salutations added later appear only after this
			// method runs again, as it does after a new salutation is saved.
			ComboBoxGender.ItemsSource = _dataCollection.Salutation.ToArray().OrderBy(s => s.Name);
		}

		public void UpdateTitleItemSources()
		{
			ComboBoxTitle.ItemsSource = null;
			// Same snapshot-then-sort-by-Name pattern as the salutation list, rerun after a new
			// title is saved.
			ComboBoxTitle.ItemsSource = _dataCollection.Titles.ToArray().OrderBy(t => t.Name);
		}

		public void UpdateDepartmentItemSources()
		{
			ComboBoxDepartment.ItemsSource = null;
			// Same snapshot-then-sort-by-Name pattern, rerun after a new department is saved.
			ComboBoxDepartment.ItemsSource = _dataCollection.Departments.ToArray().OrderBy(d => d.Name);
		}

		public void UpdateLanguageItemSource()
		{
			// Reads the languages from DataCollection.CurrentInstance instead of _dataCollection,
			// then preselects the default UI language from the settings; AugmentForm later
			// replaces that choice with the person's language.
			DocumentLanguageComboBox.ItemsSource = IxriNo.DataWarehouse.DataCollection.CurrentInstance.Languages.ToArray();
			DocumentLanguageComboBox.SelectedItem = _dataCollection.IxriNoSettings.DefaultUILanguage;
		}

		public bool IsReadOnly { get; private set; }

		/// <summary>
		/// Text boxes and the department combo box are switched with IsReadOnly, while the other
		/// controls are disabled through IsEnabled; IsReadOnly keeps the chosen state for callers.
		/// </summary>
		public void EnableReadOnlyForm(bool isReadOnly)
		{
			IsReadOnly = isReadOnly;
			TextBoxEmailUserControl.IsEnabled = !isReadOnly;
			TextBoxFax.IsReadOnly = isReadOnly;
			TextBoxFirstname.IsReadOnly = isReadOnly;
			TextBoxLastname.IsReadOnly = isReadOnly;
			TextBoxPosition.IsReadOnly = isReadOnly;
			ComboBoxDepartment.IsReadOnly = isReadOnly;
			CheckBoxBlockCustomer.IsEnabled = !isReadOnly;
			TextBoxMobileUserControl.IsEnabled = !isReadOnly;
			TextBoxTel2UserControl.IsEnabled = !isReadOnly;
			TextBoxTelUserControl.IsEnabled = !isReadOnly;
			ComboBoxSex.IsEnabled = !isReadOnly;
			ComboBoxGender.IsEnabled = !isReadOnly;
			ComboBoxTitle.IsEnabled = !isReadOnly;
			CheckBoxPhoneIsBlocked.IsEnabled = !isReadOnly;
			CheckBoxAdvertisingAllowed.IsEnabled = !isReadOnly;
			DatePickerBirthday.IsEnabled = !isReadOnly;
			ButtonNewSalutation.IsEnabled = !isReadOnly;
			ButtonNewTitle.IsEnabled = !isReadOnly;
			ComboBoxPreferredContact.IsEnabled = !isReadOnly;
			DocumentLanguageComboBox.IsEnabled = !isReadOnly;
			DatePickerAutomationPausedUntil.IsEnabled = !isReadOnly;
		}

		private void Translate(IxriNo.DataWarehouse.DataCollection dataCollection)
		{
			// Most labels are translated by resource key with no tooltip key. The newsletter
			// controls and the automation date picker get their tooltips directly from
			// TranslateCode.
			var translator = IxriNo.Visuals.Controller.ControlTranslator.Instance(dataCollection);
			translator.TranslateLabel(LabelGender, "FormGender", null);
			translator.TranslateToolTipOfButton(ButtonNewSalutation, "ToolTipSalutationNewButton");
			translator.TranslateLabel(LabelTitle, "FormTitle", null);
			translator.TranslateToolTipOfButton(ButtonNewTitle, "ToolTipButtonNewTitle");
			translator.TranslateLabel(LabelFirstname, "FormFirstname", null);
			translator.TranslateLabel(LabelLastname, "FormLastname", null);
			translator.TranslateLabel(LabelPosition, "FormPosition", null);
			translator.TranslateLabel(LabelDepartment, "FormDepartment", null);
			translator.TranslateLabel(LabelBlockCustomer, "FormBlock", null);
			translator.TranslateLabel(LabelTel, "FormTel", null);
			translator.TranslateLabel(LabelTel2, "FormTel2", null);
			translator.TranslateLabel(LabelMobile, "FormMobile", null);
			translator.TranslateLabel(LabelPhoneIsBlocked, "FormBlockCalls", null);
			translator.TranslateLabel(LabelAdvertisingAllowed, "FormAdvertisingAllowed", null);
			translator.TranslateLabel(LabelNewsletterAdvertisingAllowed, "FormNewsletterAdvertisingAllowed", null);
			LabelNewsletterAdvertisingAllowed.ToolTip = translator.TranslateCode("ToolTipNewsletterAdvertisingAllowed");
			DatePickerNewsletterAdvertisingAllowedOptInSent.ToolTip = translator.TranslateCode("ToolTipNewsletterAdvertisingAllowedOptInSent");
			DatePickerNewsletterAdvertisingAllowedOptInConfirmed.ToolTip = translator.TranslateCode("ToolTipNewsletterAdvertisingAllowedOptInConfirmed");
			DatePickerNewsletterAdvertisingAllowedOptOut.ToolTip = translator.TranslateCode("ToolTipNewsletterAdvertisingAllowedOptOut");
			translator.TranslateLabel(LabelFax, "FormFax", null);
			translator.TranslateLabel(LabelEmail, "FormEmail", null);
			translator.TranslateLabel(LabelSex, "FormSex", null);
			translator.TranslateLabel(LabelBirthday, "FormBirthday", null);
			translator.TranslateLabel(LabelPreferredContact, "FormPreferredContact", null);
			translator.TranslateLabel(DocumentLanguageLabel, "FormLanguage", null);
			// The only label call that also passes a tooltip key.
			translator.TranslateLabel(LabelAutomationPausedUntil, "FormAutomationPausedUntil", "ToolTipAutomationPausedUntil");
			DatePickerAutomationPausedUntil.ToolTip = translator.TranslateCode("ToolTipAutomationPausedUntil");
		}

		private void EnableRestrictionChecks()
		{
			// Each call ties a container (usually a grid, sometimes a single date picker or label)
			// to a field name for this owner type.
			RestrictionController.EnableRestrictionChecks(GridTitle, _ownerType, "Title");
			RestrictionController.EnableRestrictionChecks(GridFirstname, _ownerType, "Firstname");
			RestrictionController.EnableRestrictionChecks(GridLastname, _ownerType, "Lastname");
			RestrictionController.EnableRestrictionChecks(GridBlock, _ownerType, "Block");
			RestrictionController.EnableRestrictionChecks(GridTel, _ownerType, "Tel");
			RestrictionController.EnableRestrictionChecks(GridTel2, _ownerType, "Tel2");
			RestrictionController.EnableRestrictionChecks(GridMobile, _ownerType, "Mobile");
			RestrictionController.EnableRestrictionChecks(GridPhoneIsBlocked, _ownerType, "PhoneIsBlocked");
			RestrictionController.EnableRestrictionChecks(GridFax, _ownerType, "Fax");
			RestrictionController.EnableRestrictionChecks(GridEmail, _ownerType, "Email");
			RestrictionController.EnableRestrictionChecks(GridDepartment, _ownerType, "Department");
			RestrictionController.EnableRestrictionChecks(GridPosition, _ownerType, "Position");
			RestrictionController.EnableRestrictionChecks(GridPreferredContact, _ownerType, "PreferredContact");
			RestrictionController.EnableRestrictionChecks(GridAdvertisingAllowed, _ownerType, "AdvertisingAllowed");
			RestrictionController.EnableRestrictionChecks(GridNewsletterAdvertisingAllowed, _ownerType, "NewsletterAdvertisingAllowed");
			RestrictionController.EnableRestrictionChecks(DatePickerNewsletterAdvertisingAllowedOptInSent, _ownerType, "NewsletterAdvertisingAllowedOptInSent");
			RestrictionController.EnableRestrictionChecks(DatePickerNewsletterAdvertisingAllowedOptInConfirmed, _ownerType, "NewsletterAdvertisingAllowedOptInConfirmed");
			RestrictionController.EnableRestrictionChecks(DatePickerNewsletterAdvertisingAllowedOptOut, _ownerType, "NewsletterAdvertisingAllowedOptOut");
			// The automation date picker and its label both use the same field name, so they
			// follow one restriction together. The gender grid further down is named
			// GridSalutation but uses the key "Gender".
			RestrictionController.EnableRestrictionChecks(DatePickerAutomationPausedUntil, _ownerType, "DatePickerAutomationPausedUntil");
			RestrictionController.EnableRestrictionChecks(LabelAutomationPausedUntil, _ownerType, "DatePickerAutomationPausedUntil");
			RestrictionController.EnableRestrictionChecks(GridBirthday, _ownerType, "Birthday");
			RestrictionController.EnableRestrictionChecks(GridSex, _ownerType, "Sex");
			RestrictionController.EnableRestrictionChecks(GridSalutation, _ownerType, "Gender");
			RestrictionController.EnableRestrictionChecks(GridLanguage, _ownerType, "Language");
		}

		/// <summary>
		/// Runs as the executed handler of CommandNewSalutation. Any exception is logged and not
		/// rethrown, so a failing dialog leaves the form unchanged.
		/// </summary>
		private void ButtonNewSalutation_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				var handler = new SalutationHandler(_dataCollection);
				handler.Owner = _owner;
				handler.ShowDialog();
				// The list is refreshed only after a save; a cancelled dialog keeps the current
				// list and selection.
				if (handler.Saved)
				{
					UpdateGenderItemSources();
					// The list has just been rebuilt, so the new salutation can be selected here.
					ComboBoxGender.SelectedItem = handler.CurrentSalutation;
				}
			}
			catch (System.Exception ex)
			{
				ex.Log(null);
			}
		}

		private void ImageNewTitle_MouseLeftButtonDown(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				// Runs as the executed handler of CommandNewTitle, with the same modal-dialog and
				// log-on-failure pattern as the salutation dialog.
				var handler = new TitleHandler(_dataCollection);
				handler.Owner = _owner;
				handler.ShowDialog();
				if (handler.Saved)
				{
					UpdateTitleItemSources();
					// The title is chosen through SelectedValue, while the salutation and
					// department dialogs use SelectedItem.
					ComboBoxTitle.SelectedValue = handler.CurrentTitle;
				}
			}
			catch (System.Exception ex)
			{
				ex.Log(null);
			}
		}

		private void ImageNewDepartment_MouseLeftButtonDown(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				// Runs as the executed handler of CommandNewDepartment; the department handler's
				// new item is read from CurrentStorable.
				var handler = new DepartmentHandler(_dataCollection);
				handler.Owner = _owner;
				handler.ShowDialog();
				if (handler.Saved)
				{
					UpdateDepartmentItemSources();
					ComboBoxDepartment.SelectedItem = handler.CurrentStorable;
				}
			}
			catch (System.Exception ex)
			{
				ex.Log(null);
			}
		}

		private void DatePickerNewsletterAdvertisingAllowedOptInSent_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			try
			{
				if (_isInitialized)
				{
					// The newsletter box is checked only when both opt-in dates are set and no
					// opt-out date is set. Example: sent and confirmed set with no opt-out gives
					// true; with an opt-out date also set it gives false; with only the sent date
					// set it gives false.
					CheckBoxNewsletterAdvertisingAllowed.IsChecked =
						DatePickerNewsletterAdvertisingAllowedOptInSent.SelectedDate.HasValue
						&& DatePickerNewsletterAdvertisingAllowedOptInConfirmed.SelectedDate.HasValue
						&& !DatePickerNewsletterAdvertisingAllowedOptOut.SelectedDate.HasValue;
				}
			}
			catch (System.Exception ex)
			{
				ex.Log(null);
			}
		}

		public void AugmentForm(IxriNo.DataWarehouse.Models.Storable.Person person)
		{
			// Sex is assigned without the membership check that the three lookup lists below use.
			ComboBoxSex.SelectedItem = person.Sex;
			// The item is selected only when the list holds it, so a stored value missing from
			// the list leaves the current selection as it is.
			if (person.Gender != null && ComboBoxGender.Items.Contains(person.Gender))
			{
				ComboBoxGender.SelectedItem = person.Gender;
			}
			if (person.Title != null && ComboBoxTitle.Items.Contains(person.Title))
			{
				ComboBoxTitle.SelectedItem = person.Title;
			}
			if (person.Department != null && ComboBoxDepartment.Items.Contains(person.Department))
			{
				ComboBoxDepartment.SelectedItem = person.Department;
			}
			CheckBoxBlockCustomer.IsChecked = person.Block;
			TextBoxFirstname.Text = person.Firstname;
			TextBoxLastname.Text = person.Lastname;
			TextBoxPosition.Text = person.Position;
			TextBoxTelUserControl.TextBoxPhoneNumber.Text = person.Tel;
			TextBoxTel2UserControl.TextBoxPhoneNumber.Text = person.Tel2;
			TextBoxMobileUserControl.TextBoxPhoneNumber.Text = person.Mobile;
			CheckBoxPhoneIsBlocked.IsChecked = person.PhoneIsBlocked;
			CheckBoxAdvertisingAllowed.IsChecked = person.AdvertisingAllowed;
			// The stored newsletter flag is loaded before the three dates. Setting those dates can
			// raise the date handler above once _isInitialized is true, and that handler
			// recomputes this check box.
			CheckBoxNewsletterAdvertisingAllowed.IsChecked = person.NewsletterAdvertisingAllowed;
			DatePickerNewsletterAdvertisingAllowedOptInSent.SelectedDate = person.NewsletterAdvertisingAllowedOptInSent;
			DatePickerNewsletterAdvertisingAllowedOptInConfirmed.SelectedDate = person.NewsletterAdvertisingAllowedOptInConfirmed;
			DatePickerNewsletterAdvertisingAllowedOptOut.SelectedDate = person.NewsletterAdvertisingAllowedOptOut;
			TextBoxFax.Text = person.Fax;
			TextBoxEmailUserControl.TextBoxEmail.Text = person.Email;
			DatePickerBirthday.SelectedDate = person.Birthday;
			// Passes the whole person to the email control, in addition to the email text set
			// above.
			TextBoxEmailUserControl.CurrentPerson = person;
			ComboBoxPreferredContact.SelectedItem = person.PreferredContact;
			DocumentLanguageComboBox.SelectedItem = person.DefaultUILanguage;
			DatePickerAutomationPausedUntil.SelectedDate = person.AutomationPausedUntil;
		}

		/// <summary>
		/// Appends to the caller's existing message rather than replacing it, one translated line
		/// per failure. Only empty or null text fails, so text made of spaces passes. Example: with
		/// advanced validation on, an empty last name and an empty email but a telephone number
		/// give two new lines and a result of false.
		/// </summary>
		public bool FormIsValid(IxriNo.DataWarehouse.DataCollection dataCollection, ref string errorMessage)
		{
			bool isValid = true;
			var messageBuilder = new System.Text.StringBuilder(errorMessage);
			var translator = IxriNo.Visuals.Controller.ControlTranslator.Instance(dataCollection);

			if (string.IsNullOrEmpty(TextBoxLastname.Text))
			{
				isValid = false;
				messageBuilder.AppendLine(translator.TranslateCode("ErrorMessageInvalidName"));
			}
			// Email and telephone are required only when AdvancedPersonValidation is on; the same
			// setting bolds their labels in Initialize.
			if (dataCollection.IxriNoSettings.AdvancedPersonValidation && string.IsNullOrEmpty(TextBoxEmailUserControl.TextBoxEmail.Text))
			{
				isValid = false;
				messageBuilder.AppendLine(translator.TranslateCode("ErrorMessageInvalidEmail"));
			}
			if (dataCollection.IxriNoSettings.AdvancedPersonValidation && string.IsNullOrEmpty(TextBoxTelUserControl.TextBoxPhoneNumber.Text))
			{
				isValid = false;
				messageBuilder.AppendLine(translator.TranslateCode("ErrorMessageInvalidTelephone"));
			}

			errorMessage = messageBuilder.ToString();
			return isValid;
		}

		public void Save(ref IxriNo.DataWarehouse.Models.Storable.Person person)
		{
			// Gender, title and department are written only when something is selected, so an
			// empty selection keeps the person's previous value instead of clearing it.
			if (ComboBoxGender.SelectedItem != null)
			{
				// A hard cast: any selected item that is not a Salutation throws
				// InvalidCastException. The department below uses as, which skips an item of
				// another type.
				person.Gender = (IxriNo.DataWarehouse.Models.Storable.Salutation)ComboBoxGender.SelectedItem;
			}
			if (ComboBoxTitle.SelectedItem != null)
			{
				person.Title = (IxriNo.DataWarehouse.Models.Storable.Title)ComboBoxTitle.SelectedItem;
			}
			var department = ComboBoxDepartment.SelectedItem as IxriNo.DataWarehouse.Models.Storable.Department;
			if (department != null)
			{
				person.Department = department;
			}
			// IsChecked.Value requires each check box to hold true or false; an indeterminate
			// (null) state throws InvalidOperationException.
			person.Block = CheckBoxBlockCustomer.IsChecked.Value;
			person.Firstname = TextBoxFirstname.Text;
			person.Lastname = TextBoxLastname.Text;
			person.Position = TextBoxPosition.Text;
			person.Tel = TextBoxTelUserControl.TextBoxPhoneNumber.Text;
			person.Tel2 = TextBoxTel2UserControl.TextBoxPhoneNumber.Text;
			person.Mobile = TextBoxMobileUserControl.TextBoxPhoneNumber.Text;
			person.Fax = TextBoxFax.Text;
			person.Email = TextBoxEmailUserControl.TextBoxEmail.Text;
			person.PhoneIsBlocked = CheckBoxPhoneIsBlocked.IsChecked.Value;
			// Unlike gender, title and department, the preferred contact and language are always
			// written, so an empty selection stores null for them.
			person.PreferredContact = ComboBoxPreferredContact.SelectedItem as IxriNo.DataWarehouse.Models.Enum.Contact;
			person.DefaultUILanguage = (IxriNo.DataWarehouse.Models.Translation.TranslationCollection)DocumentLanguageComboBox.SelectedItem;
			person.AdvertisingAllowed = CheckBoxAdvertisingAllowed.IsChecked.Value;
			person.NewsletterAdvertisingAllowed = CheckBoxNewsletterAdvertisingAllowed.IsChecked.Value;
			person.NewsletterAdvertisingAllowedOptInSent = DatePickerNewsletterAdvertisingAllowedOptInSent.SelectedDate;
			person.NewsletterAdvertisingAllowedOptInConfirmed = DatePickerNewsletterAdvertisingAllowedOptInConfirmed.SelectedDate;
			person.NewsletterAdvertisingAllowedOptOut = DatePickerNewsletterAdvertisingAllowedOptOut.SelectedDate;
			person.Sex = (IxriNo.DataWarehouse.Models.Enum.PersonSex)ComboBoxSex.SelectedItem;
			person.Birthday = DatePickerBirthday.SelectedDate;
			person.AutomationPausedUntil = DatePickerAutomationPausedUntil.SelectedDate;
		}
	}
}
