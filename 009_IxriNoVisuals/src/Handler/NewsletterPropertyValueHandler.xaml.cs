/*
 * Builds or edits one NewsletterPropertyValue in a modal dialog. The user picks a property value
 * type, then a property through a PropertyChooseHandler dialog, then enters a value in the input
 * control that matches the property's PropertyType. One constructor starts a new value stamped
 * with the creation time and the current user. The other loads an existing value and locks its
 * type and property, so only the value can change. Both constructors run Initialize first, and
 * Save runs IsValid before copying the control's value into NewsletterPropertyValue. The Save
 * command, Apply and the closing prompt then set Saved, which the owner reads once the dialog
 * returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using System.Text;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Import;
using Property = IxriNo.DataWarehouse.Models.Storable.Generic.Property;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für NewsletterPropertyValueHandler.xaml
    /// </summary>
    public partial class NewsletterPropertyValueHandler : Window
    {
        #region PrivateMembers

        /// <summary>
        /// Gives access to the configuration, client, current user and person groups. It is
        /// assigned in Initialize before the translation and combo box sources read it.
        /// </summary>
        private DataCollection _dataCollection;
        private EditMode _editMode;
        /// <summary>
        /// Stays false while a constructor sets up controls, so the selection and select-property
        /// handlers ignore events raised during setup. Each constructor sets it to true as its last
        /// step.
        /// </summary>
        private bool _isInitialized;

        #endregion

        #region PublicProperties

        /// <summary>
        /// Returns a value that the owner has to save the newsletter (bool).
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Contains the selected or created NewsletterPropertyValue.
        /// </summary>
        public NewsletterPropertyValue NewsletterPropertyValue { get; private set; }

		#endregion

		#region PublicControls

		/// <summary>Command for Selecting a property.</summary>
        public RoutedCommand CommandSelectProperty = new RoutedCommand();

        /// <summary>Command for saving the value.</summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>Command for the cancel action.</summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>Command for the Apply action of the value.</summary>
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion

        #region ClassConstructors

        /// <summary>
        /// Initializes the PropertValue visuals in AddNew mode.
        /// </summary>
        /// <param name="dataCollection">Used instance of DataCollection.</param>
        /// <param name="newsletter">Newsletter the value will be assigned to.</param>
        public NewsletterPropertyValueHandler(DataCollection dataCollection, Newsletter newsletter)
        {
            // Must run first, because Initialize calls InitializeComponent and every control
            // touched below exists only after that.
            Initialize(dataCollection);

            _editMode = EditMode.AddNew;
            // A fresh value has no property yet. PropertyValueType, Property and PropertyType are
            // filled in by the select-property command after the user picks one.
            NewsletterPropertyValue = new NewsletterPropertyValue(dataCollection.Configuration, dataCollection.Client);
            NewsletterPropertyValue.Newsletter = newsletter;
            NewsletterPropertyValue.Created = DateTime.Now;
            // Records the creator by the current user's hash code, next to the local creation time
            // set above.
            NewsletterPropertyValue.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
            
            // Contrary to the regular handlers the apply button is not necessary while
            // this handler is only for adding/editing new ones and they can be edited in the parent afterwards.
            ButtonApply.IsEnabled = false;
            
            // Set only now, so selection events raised during construction do not reset the new
            // value.
            _isInitialized = true;
        }

		/// <summary>
		/// Initializes the PropertValue visuals in Edit mode.
		/// </summary>
		/// <param name="dataCollection">Used instance of DataCollection.</param>
		/// <param name="newsletterPropertyValue">NewsletterPropertyValue to edit with its data.</param>
		public NewsletterPropertyValueHandler(DataCollection dataCollection, NewsletterPropertyValue newsletterPropertyValue)
        {
            Initialize(dataCollection);

            _editMode = EditMode.Edit;
            // The passed object itself becomes NewsletterPropertyValue, so Save and Apply write
            // straight into the caller's instance.
            NewsletterPropertyValue = newsletterPropertyValue;
            // Runs while _isInitialized is still false. ComboBoxPropertyValueType_SelectionChanged
            // therefore ignores this change and does not call ResetProperty, which would null the
            // property being edited.
            ComboBoxPropertyValueType.SelectedItem = NewsletterPropertyValue.PropertyValueType;
            // The property is already known in edit mode, so the value grid is enabled at once.
            // GridPropertySelection stays disabled as Initialize left it.
            GridPropertyValue.IsEnabled = true;
            LabelPropertyValue.Content = NewsletterPropertyValue.PropertyDisplayName;
            // Visibility is set before SetValues so that the control receiving the stored value is
            // the one shown; both methods branch on the same PropertyType.
            SetValueVisibilites(NewsletterPropertyValue.PropertyType);
            SetValues(NewsletterPropertyValue);

			// Sincethere's a possibility to change the value, but not the PropertyValueType, nor the 
			// property itself, the corresponding controls are disabled.
			ComboBoxPropertyValueType.IsEnabled = false;
            ButtonSelectProperty.IsEnabled = false;

			_isInitialized = true;
        }

        #endregion

        #region HandlerInit

        /// <summary>
        /// Shared setup for both constructors. It creates the controls, stores the data collection,
        /// translates captions, wires commands and key gestures, and fills the combo box sources.
        /// It also leaves both grids disabled and every value control hidden. _dataCollection is
        /// assigned before TranslateControls and the combo box sources because both read it.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();

            _dataCollection = dataCollection;

            TranslateControls();

            HandleCommandBindings();

            // Lists the value types. Picking one after construction enables property selection
            // through ComboBoxPropertyValueType_SelectionChanged.
            ComboBoxPropertyValueType.ItemsSource = PropertyValueType.GetTypes();

            #region Set Restrictions For Value Fields
            // IsValid only checks these two boxes for emptiness, so these input restrictions are
            // what shape the text that Save later converts.
            ValidationController.EnableTextBoxValidationPositiveNumeric(TextBoxValueInteger);
            ValidationController.EnableTextBoxValidationPositiveDecimalN5(TextBoxValueDecimal);
            #endregion

            #region ComboBoxes for Values
            // YesNo
            ComboBoxYesNo.ItemsSource = YesNoStatus.GetYesNoStatus(_dataCollection.Configuration);

            // PersonPersonGroup
            ComboBoxPersonPersonGroup.ItemsSource = _dataCollection.PersonGroups.OrderBy(pg => pg.Name);

            // Country
            ComboBoxPersonCountry.ItemsSource = Country.GetCountries();

            // PriceGroup
            ComboBoxPersonPriceGroup.ItemsSource = PriceGroup.GetGroups();
            #endregion

            // disable GridPropertySelection until PropertyValueType was selected
            GridPropertySelection.IsEnabled = false;

            // disable GridPropertyValue until Property was selected
            GridPropertyValue.IsEnabled = false;

            // Starts with every value input hidden and the placeholder label shown. The edit
            // constructor then reveals the one matching control.
            ResetValueVisibilites();
        }

        #endregion

        #region Command Bindings

        /// <summary>
        /// Adds CommandBindings and assigns commands to controls.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Select Property
            CommandBinding commandBindingSelectProperty = new CommandBinding(CommandSelectProperty, CommandSelectProperty_Executed);
            // The binding on the window lets the command raised by the button's Command property
            // reach its handler.
            this.CommandBindings.Add(commandBindingSelectProperty);
            ButtonSelectProperty.Command = CommandSelectProperty;

            // Save
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            // Save and Cancel reuse the click handlers as Executed handlers. They have no
            // CanExecute handler, so these commands stay executable.
            this.CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            // Cancel
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Apply
            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, this.CanApply);
            // Only Apply gets a CanExecute handler, so both its command and the Ctrl+S gesture
            // follow ButtonApply.IsEnabled, which the AddNew constructor sets to false.
            this.CommandBindings.Add(commandBindingApply);
            ButtonApply.Command = CommandApply;


            // KeyGestures
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.S, ModifierKeys.Control, this.CommandApply);
            // Ctrl+S applies, Ctrl+Return saves and closes, and Escape cancels. Each gesture goes
            // through the same command as its button.
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Return, ModifierKeys.Control, this.CommandSave);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Escape, ModifierKeys.None, this.CommandCancel);
        }

		private void CanApply(object sender, CanExecuteRoutedEventArgs e)
		{
			// False in AddNew mode, so Apply cannot run there. In edit mode the button keeps the
			// enabled state it was given.
			e.CanExecute = ButtonApply.IsEnabled;
		}

		#endregion

		#region Translation

		/// <summary>
		/// Translates all controls of window.
		/// </summary>
		private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            // The translator comes from ControlTranslator.Instance for this data collection. The
            // string arguments below are translation codes, not display text.
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            this.Title = controlTranslator.TranslateCode("NewsletterPropertyValueHandler");
            controlTranslator.TranslateLabel(this.LabelPropertyValueType, "FormPropertyValueType");
            controlTranslator.TranslateLabel(this.LabelProperty, "FormProperty");
            // LabelPropertyValue starts with a prompt to pick a value type. The chosen property's
            // display name replaces it later, and ResetValueVisibilites restores the prompt.
            controlTranslator.TranslateLabel(this.LabelPropertyValue, "LabelSelectPropertyValueType");
            controlTranslator.TranslateLabel(this.LabelValue, "FormValue");
            controlTranslator.TranslateLabel(this.LabelValueNoValue, "LabelSelectProperty");
            controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            controlTranslator.TranslateButton(this.ButtonApply, "ButtonApply");
        }

        #endregion

        #region ControlManipulators

        /// <summary>
        /// Handles EventListener.
        /// 
        /// Enables GridPropertySelection and resets the property when initialized.
        /// </summary>
        private void ComboBoxPropertyValueType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Ignored during construction. Afterwards, any new value type choice enables
                // property selection and discards the previously chosen property and its value
                // control, so the user must pick a property again for the new type.
                if (_isInitialized)
                    if (ComboBoxPropertyValueType.SelectedItem != null)
                    {
                        GridPropertySelection.IsEnabled = true;
                        ResetValueVisibilites();
                        ResetProperty();
                    }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Handles EventListeners.
        /// 
        /// Opens Choose Property Window.
        /// </summary>
        private void CommandSelectProperty_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                    if (ComboBoxPropertyValueType.SelectedItem != null)
                    {
                        // The type decides which properties the chooser offers and which
                        // identifier is stored for the chosen property.
                        PropertyValueType selectedPropertyValueType = (PropertyValueType)ComboBoxPropertyValueType.SelectedItem;

                        PropertyChooseHandler choosePropertyHandler = null;

                        // Filter for Person
                        if (selectedPropertyValueType == PropertyValueType.Regular) {
                            // For the Regular type, the chooser gets no owner type. Instead it
                            // receives a custom list built from the person's importable
                            // properties, and FilterCustom is then called on it.
                            choosePropertyHandler = new PropertyChooseHandler(_dataCollection, null, null);
                            choosePropertyHandler.CustomProperties = GetRegularPropertiesForPerson();
                            choosePropertyHandler.FilterCustom();
                        }

                        // Filter for Customer (Generic)
                        else if (selectedPropertyValueType == PropertyValueType.Generic)
                        {
                            // For the Generic type, the chooser lists customer-owned properties
                            // instead of a custom list.
                            choosePropertyHandler = new PropertyChooseHandler(_dataCollection, OwnerType.Customer, null);
                        }

                        choosePropertyHandler.Owner = this;
                        // The dialog is modal, so execution continues only after the chooser
                        // closes; its Saved flag tells whether a property was picked.
                        choosePropertyHandler.ShowDialog();

                        if (choosePropertyHandler.Saved)
                        {
                            ResetValueVisibilites();
                            // Clears the old choice before the new one is written. ResetProperty
                            // also nulls PropertyValueType, which is why it is assigned again
                            // right after.
                            ResetProperty();

                            NewsletterPropertyValue.PropertyValueType = selectedPropertyValueType;
                            // Regular properties are identified by Name, which
                            // GetRegularPropertiesForPerson fills from the importable property's
                            // generic property key. Generic properties are identified by their
                            // Hashcode.
                            NewsletterPropertyValue.Property = selectedPropertyValueType == PropertyValueType.Regular ? choosePropertyHandler.Property.Name : choosePropertyHandler.Property.Hashcode;
                            NewsletterPropertyValue.PropertyDisplayName = choosePropertyHandler.Property.DisplayName;
                            NewsletterPropertyValue.PropertyType = choosePropertyHandler.Property.PropertyType;
                            GridPropertyValue.IsEnabled = true;
                            LabelPropertyValue.Content = NewsletterPropertyValue.PropertyDisplayName;
                            // Shows only the input control for the chosen PropertyType, so Save
                            // reads from the control the user actually filled.
                            SetValueVisibilites(NewsletterPropertyValue.PropertyType);
                        }
                    }
            }
	        catch (Exception ex) { ex.Log(); }
        }

		/// <summary>
		/// Returns a list of all regular properties of persons.
		/// </summary>
		private List<Property> GetRegularPropertiesForPerson()
		{
			// Builds new Property objects rather than taking them from the data collection. It
			// makes one per importable person property that can convert to a generic property and
			// skips the others, so the list can be empty.
			List<Property> properties = new List<Property>();
			foreach (ImportableProperty ip in Person.ImportableProperties)
			{
				if (ip.IsConvertableToGenericProperty)
				{
					Property property = new Property(_dataCollection.Configuration, _dataCollection.Client);
					property.OwnerType = OwnerType.Person;
					// Name takes the generic property key and DisplayName takes the import name.
					// For the Regular type, the select-property command stores this Name as
					// NewsletterPropertyValue.Property.
					property.Name = ip.GenericProperty;
					property.DisplayName = ip.Name;
					property.PropertyType = ip.PropertyType;
					properties.Add(property);
				}
			}

			return properties;
		}

		/// <summary>
		/// Null's all property releated values of NewsletterPropertyValue.
		/// </summary>
		private void ResetProperty()
        {
            // Leaves Value, ValueDisplayName and PropertyDisplayName untouched. IsValid rejects
            // the form while Property is null or empty.
            NewsletterPropertyValue.PropertyValueType = null;
            NewsletterPropertyValue.Property = null;
            NewsletterPropertyValue.PropertyType = null;
        }

        #endregion

        #region ValueVisibilities

        /// <summary>
        /// Resets the visiblity of all value controls.
        /// </summary>
        private void ResetValueVisibilites()
        {
            // Labels
            ControlTranslator.Instance(_dataCollection).TranslateLabel(this.LabelPropertyValue, "LabelSelectPropertyValueType");
            // The placeholder text is visible while no input control is; SetValueVisibilites hides
            // it again.
            LabelValueNoValue.Visibility = Visibility.Visible;

            // Input Fields
            TextBoxValueInteger.Visibility = Visibility.Collapsed;
            TextBoxValueDecimal.Visibility = Visibility.Collapsed;
            TextBoxValueTextShort.Visibility = Visibility.Collapsed;
            TextBoxValueTextArea.Visibility = Visibility.Collapsed;
            CheckBoxBool.Visibility = Visibility.Collapsed;
            ComboBoxYesNo.Visibility = Visibility.Collapsed;
            ComboBoxPersonPersonGroup.Visibility = Visibility.Collapsed;
            ComboBoxPersonCountry.Visibility = Visibility.Collapsed;
            ComboBoxPersonPriceGroup.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Sets the visibility of the matching value control.
        /// </summary>
        /// <param name="propertyType">PropertyTyp which should be displayed.</param>
        private void SetValueVisibilites(PropertyType propertyType)
        {
            // The chain is exclusive, so at most one control is shown, and a PropertyType matching
            // no branch leaves every input hidden along with the placeholder. This method never
            // collapses a control, so callers run ResetValueVisibilites first.
            LabelValueNoValue.Visibility = Visibility.Collapsed;

            if (propertyType == PropertyType.PersonPriceGroup)
                ComboBoxPersonPriceGroup.Visibility = Visibility.Visible;
            else if (propertyType == PropertyType.PersonCountry)
                ComboBoxPersonCountry.Visibility = Visibility.Visible;
            else if (propertyType == PropertyType.PersonPersonGroup)
                ComboBoxPersonPersonGroup.Visibility = Visibility.Visible;
            else if (propertyType == PropertyType.YesNo)
                ComboBoxYesNo.Visibility = Visibility.Visible;
            else if (propertyType == PropertyType.Bool)
                CheckBoxBool.Visibility = Visibility.Visible;
            else if (propertyType == PropertyType.Integer)
                TextBoxValueInteger.Visibility = Visibility.Visible;
            else if (propertyType == PropertyType.Decimal)
                TextBoxValueDecimal.Visibility = Visibility.Visible;
            else if (propertyType == PropertyType.Text)
                TextBoxValueTextShort.Visibility = Visibility.Visible;
            else if (propertyType == PropertyType.TextArea)
                TextBoxValueTextArea.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Sets the value(s) of the displayed value control.
        /// </summary>
        /// <param name="newsletterPropertyValue">NewsletterPropertyValue which's value(s) should be displayed.</param>
        private void SetValues(NewsletterPropertyValue newsletterPropertyValue)
        {
            if (newsletterPropertyValue.PropertyType == PropertyType.PersonPriceGroup) {
                // Value holds the price group's NumericValue as written by Save, so it is
                // converted to int to look up the group.
                ComboBoxPersonPriceGroup.SelectedItem = PriceGroup.GetGroup(Convert.ToInt32(newsletterPropertyValue.Value));;
            } else if (newsletterPropertyValue.PropertyType == PropertyType.PersonCountry) {
                // Country values are stored as the ISO code string that Save takes from the
                // selected Country.
                ComboBoxPersonCountry.SelectedItem = Country.GetCountry(Convert.ToString(newsletterPropertyValue.Value));
            } else if (newsletterPropertyValue.PropertyType == PropertyType.PersonPersonGroup) {
                // Person group values hold the group's hash code, which serves here as the key for
                // the PersonGroups indexer.
                ComboBoxPersonPersonGroup.SelectedItem = _dataCollection.PersonGroups[Convert.ToString(newsletterPropertyValue.Value)];
            } else if (newsletterPropertyValue.PropertyType == PropertyType.YesNo) {
                // YesNo values hold the status's numeric value, which is converted back to the
                // matching status object.
                ComboBoxYesNo.SelectedItem = YesNoStatus.GetYesNoStatus(_dataCollection.Configuration, Convert.ToInt32(newsletterPropertyValue.Value));                
            } else if (newsletterPropertyValue.PropertyType == PropertyType.Bool) {
                // Direct unboxing, so Value must hold a boolean; that is what Save stores for this
                // type.
                CheckBoxBool.IsChecked = (bool)newsletterPropertyValue.Value;
            } else if (newsletterPropertyValue.PropertyType == PropertyType.Integer) {
                TextBoxValueInteger.Text = Convert.ToInt32(newsletterPropertyValue.Value).ToString();
            } else if (newsletterPropertyValue.PropertyType == PropertyType.Decimal) {
                // Shows five decimal places to match the N5 input restriction. For example, a
                // stored 2.5 displays as 2.50000 with the current culture's separators.
                TextBoxValueDecimal.Text = Convert.ToDecimal(newsletterPropertyValue.Value).ToString("N5");
            } else if (newsletterPropertyValue.PropertyType == PropertyType.Text) {
                // Text types are shown through ToString of the stored object.
                TextBoxValueTextShort.Text = newsletterPropertyValue.Value.ToString();
            } else if (newsletterPropertyValue.PropertyType == PropertyType.TextArea) {
                TextBoxValueTextArea.Text = newsletterPropertyValue.Value.ToString();
            }
        }

        #endregion

        #region Saving

        /// <summary>
        /// Saves the NewsletterPropertyValue into the property.
        /// </summary>
        /// <returns>Successful as Boolean.</returns>
        private bool Save() {

            // Starts empty. IsValid seeds its builder with it and hands back the gathered messages
            // through the ref parameter.
            string errorMessage = string.Empty;
            bool success = false;

            // Nothing is written to NewsletterPropertyValue unless every check passes, so a failed
            // save leaves the previous value in place.
            if (IsValid(ref errorMessage))
            {
                // Stays null if PropertyType matches no branch, and that null is then written to
                // Value.
                object value = null;
                // Only the three lookup types set a display name. For the other types,
                // ValueDisplayName keeps whatever it held before.
                string valueDisplayName = null;

                if (NewsletterPropertyValue.PropertyType == PropertyType.PersonPriceGroup) {
                    // Lookup types store a key rather than the object: the price group number, the
                    // country ISO code or the person group hash code. SetValues turns each key
                    // back into the selected item.
                    value = ((PriceGroup)ComboBoxPersonPriceGroup.SelectedItem).NumericValue;
                    valueDisplayName = ((PriceGroup)ComboBoxPersonPriceGroup.SelectedItem).DisplayName;

                } else if (NewsletterPropertyValue.PropertyType == PropertyType.PersonCountry) {
                    value = ((Country)ComboBoxPersonCountry.SelectedItem).IsoCode;
                    valueDisplayName = ((Country)ComboBoxPersonCountry.SelectedItem).DisplayName;

                } else if (NewsletterPropertyValue.PropertyType == PropertyType.PersonPersonGroup) {
                    value = ((PersonGroup)ComboBoxPersonPersonGroup.SelectedItem).Hashcode;
                    valueDisplayName = ((PersonGroup)ComboBoxPersonPersonGroup.SelectedItem).Name;

                } else if (NewsletterPropertyValue.PropertyType == PropertyType.YesNo) {
                    value = ((YesNoStatus)ComboBoxYesNo.SelectedItem).NumericValue;

                } else if (NewsletterPropertyValue.PropertyType == PropertyType.Bool) {
                    // IsValid rejects a null IsChecked for this type, so the cast only ever sees
                    // true or false here.
                    value = (bool)CheckBoxBool.IsChecked;

                } else if (NewsletterPropertyValue.PropertyType == PropertyType.Integer) {
                    // The ToInt and ToDecimal extensions convert the text; IsValid only guarantees
                    // that it is not empty.
                    value = TextBoxValueInteger.Text.ToInt();

                } else if (NewsletterPropertyValue.PropertyType == PropertyType.Decimal) {
                    value = TextBoxValueDecimal.Text.ToDecimal();

                } else if (NewsletterPropertyValue.PropertyType == PropertyType.Text) {
                    value = TextBoxValueTextShort.Text;

                } else if (NewsletterPropertyValue.PropertyType == PropertyType.TextArea) {
                    value = TextBoxValueTextArea.Text;

                }

                NewsletterPropertyValue.Value = value;
                if (valueDisplayName != null)
                    NewsletterPropertyValue.ValueDisplayName = valueDisplayName;
                // Only reports success to the caller, which then sets Saved; this method never
                // changes Saved itself.
                success = true;
            }
            else
            {
                success = false;
                // Each failed check in IsValid appends a line, so a failure comes with text for
                // the validation popup.
                if (!string.IsNullOrEmpty(errorMessage))
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return success;
        }

        /// <summary>
        /// Validates if all necessary data was entered into fields of form.
        /// </summary>
        /// <param name="errorMessage">String which contains a message on how to fix the error.</param>
        /// <returns>TableEntry is valid as bool.</returns>
        private bool IsValid(ref string errorMessage)
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            // Seeded with the incoming message, so text passed in comes first; Save passes an
            // empty string.
            StringBuilder validationStringBuilder = new StringBuilder(errorMessage);
            // Every check runs instead of stopping at the first failure, so the message can list
            // several problems. For example, no value type and no property yield two lines.
            bool isValid = true;

			if (ComboBoxPropertyValueType.SelectedItem == null)
			{
				isValid = false;
				validationStringBuilder.AppendLine(controlTranslator.TranslateCode("ErrorMessageInvalidPropertyValueType"));
			}

            // Property
            if (string.IsNullOrEmpty(NewsletterPropertyValue.Property))
            {
                // Property is null until a property is chosen and is nulled again by
                // ResetProperty, so this check catches both a missing choice and a changed value
                // type.
                isValid = false;
                validationStringBuilder.AppendLine(controlTranslator.TranslateCode("ErrorMessageInvalidProperty"));
            }

            // Price Group
            if (NewsletterPropertyValue.PropertyType == PropertyType.PersonPriceGroup && ComboBoxPersonPriceGroup.SelectedItem == null)
            {
                // Each value check applies only to the current PropertyType, so at most one of
                // them can fail; they all share the same message code.
                isValid = false;
                validationStringBuilder.AppendLine(controlTranslator.TranslateCode("ErrorMessageInvalidValue"));
            }

            // Country
            if (NewsletterPropertyValue.PropertyType == PropertyType.PersonCountry && ComboBoxPersonCountry.SelectedItem == null)
            {
                isValid = false;
                validationStringBuilder.AppendLine(controlTranslator.TranslateCode("ErrorMessageInvalidValue"));
            }

            // Person Group
            if (NewsletterPropertyValue.PropertyType == PropertyType.PersonPersonGroup && ComboBoxPersonPersonGroup.SelectedItem == null)
            {
                isValid = false;
                validationStringBuilder.AppendLine(controlTranslator.TranslateCode("ErrorMessageInvalidValue"));
            }

            // YesNo
            if (NewsletterPropertyValue.PropertyType == PropertyType.YesNo && ComboBoxYesNo.SelectedItem == null)
            {
                isValid = false;
                validationStringBuilder.AppendLine(controlTranslator.TranslateCode("ErrorMessageInvalidValue"));
            }

            // Bool
            if (NewsletterPropertyValue.PropertyType == PropertyType.Bool)
                if (CheckBoxBool.IsChecked == null)
                {
                    // A three-state checkbox can report null, while false is a valid value.
                    isValid = false;
                    validationStringBuilder.AppendLine(controlTranslator.TranslateCode("ErrorMessageInvalidValue"));
                }

            // Integer
            if (NewsletterPropertyValue.PropertyType == PropertyType.Integer && string.IsNullOrEmpty(TextBoxValueInteger.Text))
            {
                // Only emptiness is checked here; content rules for the number boxes come from the
                // validation set up in Initialize.
                isValid = false;
                validationStringBuilder.AppendLine(controlTranslator.TranslateCode("ErrorMessageInvalidValue"));
            }

            // Decimal
            if (NewsletterPropertyValue.PropertyType == PropertyType.Decimal && string.IsNullOrEmpty(TextBoxValueDecimal.Text))
            {
                isValid = false;
                validationStringBuilder.AppendLine(controlTranslator.TranslateCode("ErrorMessageInvalidValue"));
            }

            // Text
            if (NewsletterPropertyValue.PropertyType == PropertyType.Text && string.IsNullOrEmpty(TextBoxValueTextShort.Text))
            {
                isValid = false;
                validationStringBuilder.AppendLine(controlTranslator.TranslateCode("ErrorMessageInvalidValue"));
            }

            // TextArea
            if (NewsletterPropertyValue.PropertyType == PropertyType.TextArea && string.IsNullOrEmpty(TextBoxValueTextArea.Text))
            {
                isValid = false;
                validationStringBuilder.AppendLine(controlTranslator.TranslateCode("ErrorMessageInvalidValue"));
            }

            // Written back through the ref parameter even when valid, and then it holds only the
            // seed text.
            errorMessage = validationStringBuilder.ToString();
            return isValid;
        }

        #endregion

        #region ClickEvents

        /// <summary>
        /// Handles EventListener.
        /// 
        /// Saves the NewsletterPropertyValue and saves it in the .Saved property.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes only after a successful save. On failure the window stays open with the
                // validation popup.
                if (Save())
                {
                    // Set before Close so that Window_Closing sees it and skips the save prompt.
                    this.Saved = true;
                    this.Close();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Handles EventListener.
        /// 
        /// Closes the handler.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Goes through Window_Closing, which may prompt to save; Saved stays false unless
                // that prompt saves.
                this.Close();
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Handles EventListstener.
        /// 
        /// Applies the NewsletterPropertyValue and saves it in the .Saved property.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Works like Save but keeps the window open, and it can only run where ButtonApply
                // is enabled.
                if (Save())
                {
                    // Once true, Saved stays true even if a later save fails, and closing no
                    // longer prompts.
                    this.Saved = true;
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

		#endregion

		#region WindowHandlerEvents

		/// <summary>
		/// Handles Eventlistener.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// Ends any splash screen and brings this dialog to the front once its content has
				// loaded.
				IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
				this.Activate();
			}
			catch (Exception ex) { ex.Log(); }
		}

		/// <summary>
		/// Handles EventListener.
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			// Set focus on owner
			try
			{
				// Returns focus to the owner; a window shown without an owner skips this step.
				if (this.Owner != null)
					this.Owner.Activate();
			}
			catch (Exception ex) { ex.Log(); }
		}

		/// <summary>
		/// Handles EventListener. Checks if save button is activated and asks for closing if question is active in user settings.
		/// </summary>
		private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Prompts to save when the window closes unsaved, if the user's setting asks for it.
            // Yes saves and closes, or cancels the close if validation fails. Cancel keeps the
            // window open, and No closes without saving.
            try
            {
                // Window closes
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    // The question and headline texts come from the configuration's translation
                    // collection.
                    MessageBoxResult YesNoCancel = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (YesNoCancel == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            // Setting Saved here lets the owner take the value after the window
                            // closes, just as with the Save command.
                            this.Saved = true;
                        }
                        else
                        {
                            // A failed save keeps the window open so the user can correct the
                            // input reported in the validation popup.
                            e.Cancel = true;
                        }
                    }
                    else if (YesNoCancel == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        #endregion
    }
}
