/*
 * Edits one Property in a dialog, either building a new one or changing an existing one, and
 * queues the result for storage on the shared DataCollection. Either constructor first runs
 * Initialize to fill the pick lists and bind commands, then sets _isInitialized last, so change
 * handlers ignore events raised while controls are being filled. Picking an owner type makes
 * RenderUiForOwnerType show the matching sub-fields and set which of them are required;
 * FormIsValid checks those flags. Save, Apply and the closing prompt all go through Save, which
 * copies the controls into Property and enqueues it on _dataCollection.Storables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler.Generic
{
    /// <summary>
    /// Handler to create a new or change an existing property
    /// </summary>
    public partial class PropertyHandler
    {
        /// <summary>
        /// Becomes true after any successful Save, through Save, Apply or the closing prompt, and
        /// never goes back to false; Window_Closing reads it to skip its prompt.
        /// </summary>
        public bool Saved { get; private set; }
        public EditMode EditMode { get; private set; }
        public Property Property { get; private set; }
        /// <summary>
        /// Binds the four routed commands to their handlers and buttons, and adds keys: Ctrl+S
        /// applies, Ctrl+Return saves and closes, and Escape cancels.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cb = new CommandBinding(CommandNewPropertyGroup,
                        CommandNewPropertyGroupBinding_Executed, CanCreatePropertyGroup);
            this.CommandBindings.Add(cb);
            ButtonNewPropertyGroup.Command = CommandNewPropertyGroup;

            // Save can run only while the form is not read-only, so Ctrl+Return does nothing after
            // EnableReadOnlyForm(true).
            cb = new CommandBinding(CommandSave, ButtonSave_Click, (s, e) => e.CanExecute = !IsReadOnly);
            this.CommandBindings.Add(cb);
            ButtonSave.Command = CommandSave;

            cb = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cb);
            ButtonCancel.Command = CommandCancel;

            // Apply has no flag of its own; CanApply copies ApplyButton.IsEnabled, so the Ctrl+S
            // key follows whatever state the button was last given.
            cb = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(cb);
            ApplyButton.Command = CommandApply;


            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.S, System.Windows.Input.ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Return, System.Windows.Input.ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Escape, System.Windows.Input.ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// In New mode the constructor disables ApplyButton, so CommandApply and Ctrl+S stay
        /// unavailable unless EnableReadOnlyForm(false) enables the button again.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Creating a property group depends on the current user's combined rights mask allowing
        /// CREATE on PROPERTYGROUP; if not, the new-group button is disabled.
        /// </summary>
        private void CanCreatePropertyGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                            _dataCollection.CurrentUser.CombinedRightsBitMask,
                                            "PROPERTYGROUP", "CREATE");
        }

        public RoutedCommand CommandNewPropertyGroup = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        private DataCollection _dataCollection;
        /// <summary>
        /// Stays false until a constructor ends; while false, the checkbox and owner-type handlers
        /// do nothing, and the Process branch of RenderUiForOwnerType keeps OwnerTypeType
        /// unchanged.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// True by default, so a new property needs an owner type unless the owner-extension
        /// checkbox is cleared; in Edit mode it starts from the property's IsOwnerTypeExtension.
        /// </summary>
        private bool _ownerTypeRequired = true;
        /// <summary>
        /// Set only by RenderUiForOwnerType; true for article owner types, which then need an
        /// article type.
        /// </summary>
        private bool _ownerTypeTypeRequired;
        private bool _personVariationRequired;


        /// <summary>
        /// New mode: a non-null ownerType or propertyType narrows its pick list to that one entry,
        /// and Property is a fresh object that is not added to the collection before Save.
        /// </summary>
        public PropertyHandler(DataCollection dataCollection, OwnerType ownerType = null,
                                        PropertyType propertyType = null)
        {
            Initialize(dataCollection, ownerType, propertyType);

            EditMode = EditMode.New;
            Property = new Property(dataCollection.Configuration, dataCollection.Client);

            // In New mode Apply starts disabled; see CanApply for how this also blocks Ctrl+S.
            ApplyButton.IsEnabled = false;
            _isInitialized = true;
        }

        /// <summary>
        /// Edit mode: controls are filled from the given property, and each selection is set only
        /// when the value is in the combo box, so a missing value leaves the box empty instead of
        /// throwing.
        /// </summary>
        public PropertyHandler(DataCollection dataCollection, Property property)
        {
            Initialize(dataCollection, null, null);

            EditMode = EditMode.Edit;
            Property = property;

            if (property.PropertyGroup != null && ComboBoxGroup.Items.Contains(property.PropertyGroup))
            {
                ComboBoxGroup.SelectedItem = Property.PropertyGroup;
            }
            TextBoxName.Text = Property.Name;

            if (ComboBoxDataType.Items.Contains(Property.PropertyType))
            {
                ComboBoxDataType.SelectedItem = Property.PropertyType;
            }

            CheckBoxIsOwnerExtension.IsChecked = property.IsOwnerTypeExtension;
            // The required flag follows the stored extension setting, because the checkbox handler
            // ignores this change while _isInitialized is still false.
            _ownerTypeRequired = property.IsOwnerTypeExtension;
            GridOwnerType.Visibility = property.IsOwnerTypeExtension
                                            ? Visibility.Visible : Visibility.Collapsed;

            // Setting SelectedItem here fires no layout change, since the handler waits for
            // _isInitialized, so the sub-fields are shown and filled by hand in this order:
            // RenderUiForOwnerType first supplies the items that FillComboBoxesForOwnerType then
            // selects from.
            if (ComboBoxOwnerType.Items.Contains(Property.OwnerType))
            {
                ComboBoxOwnerType.SelectedItem = Property.OwnerType;
                RenderUiForOwnerType(Property.OwnerType);
                FillComboBoxesForOwnerType(Property.OwnerType, Property);
            }

            CheckBoxArticleVisibleInWebshop.IsChecked = property.VisibleInWebshop;
            CheckBoxTentConfigurator.IsChecked = property.UseInTentConfigurator;

            // disable some control which should not be changed
            GridDataType.IsEnabled = false;
            // Group, name, webshop and tent-configurator settings stay editable; the grids that
            // set type and owner are locked.
            GridIsOwnerExtension.IsEnabled = false;
            GridOwnerType.IsEnabled = false;
            GridOwnerTypeType.IsEnabled = false;
            GridPersonVariation.IsEnabled = false;

            // From here on, user changes to the owner type or extension checkbox update the layout
            // and the required flags.
            _isInitialized = true;
        }

        /// <summary>
        /// Shared setup for both constructors; InitializeComponent must run first because every
        /// later line uses named controls from the XAML.
        /// </summary>
        private void Initialize(DataCollection dataCollection, OwnerType ownerType,
                                PropertyType propertyType)
        {
            InitializeComponent();

            _dataCollection = dataCollection;

            AddItemsForComboBox(ComboBoxGroup, _dataCollection.PropertyGroups);
            List<PropertyType> propertyTypeValuesForCombobox = new List<PropertyType>();
            // Example: with propertyType null, every type from PropertyType.GetTypes whose
            // Invisible is false is offered; with a given type, it is the only entry.
            if (propertyType == null)
            {
                // add all visible property types
                propertyTypeValuesForCombobox = PropertyType.GetTypes().Where(pt => pt.Invisible == false).ToList();
            }
            else
            {
                propertyTypeValuesForCombobox.Add(propertyType);
            }
            ComboBoxDataType.ItemsSource = propertyTypeValuesForCombobox;

            List<OwnerType> ownerTypeValuesForCombobox = new List<OwnerType>();
            // Supplier and Crew are not among the default owner types; RenderUiForOwnerType
            // handles them only when the caller passes one in as ownerType.
            if (ownerType == null)
            {
                // add all possible owner types
                ownerTypeValuesForCombobox.Add(OwnerType.ArticleSummary);
                ownerTypeValuesForCombobox.Add(OwnerType.ArticleInstance);
                ownerTypeValuesForCombobox.Add(OwnerType.Customer);
                ownerTypeValuesForCombobox.Add(OwnerType.Process);
            }
            else
            {
                ownerTypeValuesForCombobox.Add(ownerType);
            }
            ComboBoxOwnerType.ItemsSource = ownerTypeValuesForCombobox;

            // Default layout before any owner type is picked: the owner type row is shown and
            // every dependent row is hidden; Edit mode then hides the owner type row again if the
            // property is not an owner extension.
            GridOwnerType.Visibility = Visibility.Visible;
            GridOwnerTypeType.Visibility = Visibility.Collapsed;
            GridArticleVisibleInWebshop.Visibility = Visibility.Collapsed;
            GridTentConfigurator.Visibility = Visibility.Collapsed;
            GridPersonVariation.Visibility = Visibility.Collapsed;

            // Translation runs after _dataCollection is set, because ControlTranslator.Instance
            // takes it.
            TranslateControls();

            // Bindings are made last, once every button they use exists.
            HandleCommandBindings();
        }

        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateWindow(this, "TitlePropertyHandler");
            controlTranslator.TranslateLabel(LabelGroup, "FormGroup");
            controlTranslator.TranslateLabel(LabelName, "FormName");

            controlTranslator.TranslateLabel(LabelDataType, "FormDataType");

            controlTranslator.TranslateLabel(LabelIsOwnerExtension, "FormIsOwnerTypeExtension");
            controlTranslator.TranslateLabel(LabelOwnerType, "FormOwnerType");
            controlTranslator.TranslateLabel(LabelOwnerTypeType, "FormOwnerTypeType");
            controlTranslator.TranslateLabel(LabelArticleVisibleInWebshop, "FormVisibleInWebShop");
            controlTranslator.TranslateLabel(LabelTentConfigurator, "FormGenericTentConfigurator");

            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Read-only state only blocks editing in the controls; CommandSave's CanExecute also reads
        /// it.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The notice is shown only when read-only mode is on and a non-empty message is given; any
        /// other call hides it.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            ComboBoxGroup.IsReadOnly = isReadOnly;
            TextBoxName.IsReadOnly = isReadOnly;
            ComboBoxDataType.IsReadOnly = isReadOnly;

            CheckBoxIsOwnerExtension.IsEnabled = !isReadOnly;
            ComboBoxOwnerType.IsReadOnly = isReadOnly;
            ComboBoxOwnerTypeType.IsReadOnly = isReadOnly;
            CheckBoxArticleVisibleInWebshop.IsEnabled = !isReadOnly;
            CheckBoxTentConfigurator.IsEnabled = !isReadOnly;

            // Enabling the buttons again also enables Apply, which is the only way the shown code
            // enables Apply in New mode.
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Reads IsChecked.Value, so it gives the right answer for both checked and cleared states
        /// if it is raised for either.
        /// </summary>
        private void CheckBoxIsOwnerExtension_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Skipped during construction so that Edit mode's own setup of GridOwnerType and
                // _ownerTypeRequired is not replaced.
                if (_isInitialized)
                {
                    bool isOwnerExtension = CheckBoxIsOwnerExtension.IsChecked.Value;
                    GridOwnerType.Visibility = isOwnerExtension ? Visibility.Visible : Visibility.Collapsed;
                    _ownerTypeRequired = isOwnerExtension;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A null selection is ignored, so the previous layout stays until a real owner type is
        /// picked.
        /// </summary>
        private void ComboBoxOwnerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized && ComboBoxOwnerType.SelectedItem != null)
                {
                    OwnerType ownerType = (OwnerType)ComboBoxOwnerType.SelectedItem;
                    RenderUiForOwnerType(ownerType);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Resets every dependent row and required flag, then turns on only what the given owner
        /// type needs, so switching types never leaves rows or flags from the previous one.
        /// </summary>
        private void RenderUiForOwnerType(OwnerType ownerType)
        {
            GridOwnerTypeType.Visibility = Visibility.Collapsed;
            GridArticleVisibleInWebshop.Visibility = Visibility.Collapsed;
            GridTentConfigurator.Visibility = Visibility.Collapsed;
            GridPersonVariation.Visibility = Visibility.Collapsed;
            _ownerTypeTypeRequired = false;
            _personVariationRequired = false;

            // Example: picking ArticleSummary shows the article type row and the tent configurator
            // row, shows the webshop row only if the TentConfigurator setting is on, and makes an
            // article type required.
            if (ownerType == OwnerType.ArticleSummary)
            {
                GridOwnerTypeType.Visibility = Visibility.Visible;
                
                if (_dataCollection.IxriNoSettings.TentConfigurator)
                {
                    GridArticleVisibleInWebshop.Visibility = Visibility.Visible;
                }
                
                GridTentConfigurator.Visibility = Visibility.Visible;
                _ownerTypeTypeRequired = true;

                List<ArticleType> articleTypeValues = new List<ArticleType>();
                articleTypeValues.AddRange(ArticleType.GetTypes(false));
                ComboBoxOwnerTypeType.ItemsSource = articleTypeValues;
            }
            else if (ownerType == OwnerType.ArticleInstance)
            {
                GridOwnerTypeType.Visibility = Visibility.Visible;
                _ownerTypeTypeRequired = true;

                List<ArticleType> articleTypeValues = new List<ArticleType>();
                articleTypeValues.AddRange(ArticleType.GetTypes(false));
                ComboBoxOwnerTypeType.ItemsSource = articleTypeValues;
            }
            else if (ownerType == OwnerType.Customer 
                     || ownerType == OwnerType.Supplier
                     || ownerType == OwnerType.Crew)
            {
                // Person types need a company-or-contact choice, and the list always has exactly
                // those two values.
                GridPersonVariation.Visibility = Visibility.Visible;
                _personVariationRequired = true;

                List<PersonVariation> personVariationValues
                    = new List<PersonVariation>();
                personVariationValues.Add(PersonVariation.Company);
                personVariationValues.Add(PersonVariation.Contact);
                ComboBoxPersonVariation.ItemsSource = personVariationValues;
            }

            else if (ownerType == OwnerType.Process)
            {
                // A process owner shows the type row filled with process types, but choosing one
                // is optional.
                GridOwnerTypeType.Visibility = Visibility.Visible;
                GridArticleVisibleInWebshop.Visibility = Visibility.Collapsed;
                GridTentConfigurator.Visibility = Visibility.Collapsed;
                GridPersonVariation.Visibility = Visibility.Collapsed;
                _ownerTypeTypeRequired = false;
                
                // Picking a process owner after initialization clears any earlier article type to
                // -1. Save only writes OwnerTypeType again when a ProcessType is picked, and
                // picking one is optional here because _ownerTypeTypeRequired is false.
                if (_isInitialized)
                {
                    Property.OwnerTypeType = -1;
                }
                
                ComboBoxOwnerTypeType.ItemsSource= StaticTranslatableEnumCollection<ProcessType>.GetObjects();
            }
            else
            {
                GridOwnerTypeType.Visibility = Visibility.Collapsed;
                GridArticleVisibleInWebshop.Visibility = Visibility.Collapsed;
                GridTentConfigurator.Visibility = Visibility.Collapsed;
                GridPersonVariation.Visibility = Visibility.Collapsed;
                _ownerTypeTypeRequired = false;
                _personVariationRequired = false;
            }
        }

        /// <summary>
        /// Selects the stored sub-value after RenderUiForOwnerType has filled the combo boxes;
        /// values missing from the list are left unselected.
        /// </summary>
        private void FillComboBoxesForOwnerType(OwnerType ownerType, Property property)
        {
            if (ownerType == OwnerType.ArticleSummary || ownerType == OwnerType.ArticleInstance)
            {
                // A stored article type of zero or less means none was chosen, so nothing is
                // looked up.
                if (property.OwnerTypeType > 0)
                {
                    ArticleType articleType = ArticleType.GetType(property.OwnerTypeType, false);
                    if (ComboBoxOwnerTypeType.Items.Contains(articleType))
                    {
                        ComboBoxOwnerTypeType.SelectedItem = articleType;
                    }
                }
            }
            else if (ownerType == OwnerType.Customer || ownerType == OwnerType.Supplier 
                                                     || ownerType == OwnerType.Crew)
            {
                if (property.PersonVariation != null
                    && ComboBoxPersonVariation.Items.Contains(property.PersonVariation))
                {
                    ComboBoxPersonVariation.SelectedItem = property.PersonVariation;
                }
            }
            else if (ownerType == OwnerType.Process)
            {
                // Process types are looked up for any stored value, including -1, and are only
                // selected if the result is in the list.
                ProcessType processType = ProcessType.GetObject(property.OwnerTypeType);
                if (ComboBoxOwnerTypeType.Items.Contains(processType))
                {
                    ComboBoxOwnerTypeType.SelectedItem = processType;
                }
            }
        }

        
        /// <summary>
        /// Collects every failed check rather than stopping at the first, one translated line each;
        /// example: an empty name and no data type give two lines and false.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool isValid = true;

            StringBuilder sb = new StringBuilder();

            // A name made only of spaces passes, since only null or empty is rejected.
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                isValid = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            if (ComboBoxDataType.SelectedItem == null)
            {
                isValid = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDataType"));
            }

            // The owner-type and sub-type checks read the flags set by the checkbox handler and
            // RenderUiForOwnerType, so they follow the current layout.
            if (_ownerTypeRequired && ComboBoxOwnerType.SelectedItem == null)
            {
                isValid = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidOwnerType"));
            }

            if (_ownerTypeTypeRequired && ComboBoxOwnerTypeType.SelectedItem == null)
            {
                isValid = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidOwnerTypeType"));
            }

            if (_personVariationRequired && ComboBoxPersonVariation.SelectedItem == null)
            {
                isValid = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidPersonVariation"));
            }

            errorMessage = sb.ToString();

            return isValid;
        }

        
        /// <summary>
        /// Validates, copies every control into Property, and queues Property on Storables; on
        /// failure it shows the collected errors in a popup, changes nothing and returns false.
        /// </summary>
        private bool Save()
        {
            bool isSaved = false;
            string errorMessage = string.Empty;
            if (FormIsValid(ref errorMessage))
            {
                // An empty group selection keeps the property's existing group instead of clearing
                // it.
                if (ComboBoxGroup.SelectedItem != null)
                {
                    Property.PropertyGroup = (PropertyGroup)ComboBoxGroup.SelectedItem;
                }

                Property.Name = TextBoxName.Text;
                Property.PropertyType = (PropertyType)ComboBoxDataType.SelectedItem;

                // The owner type is copied even when not required, so a null selection stores a
                // null owner type.
                Property.IsOwnerTypeExtension = CheckBoxIsOwnerExtension.IsChecked.Value;
                Property.OwnerType = (OwnerType)ComboBoxOwnerType.SelectedItem;
                // If no sub-type is selected, OwnerTypeType keeps its earlier value, which can be
                // the -1 set by the Process branch.
                if (ComboBoxOwnerTypeType.SelectedItem != null)
                {
                    if (ComboBoxOwnerTypeType.SelectedItem is ArticleType articleType)
                    {
                        Property.OwnerTypeType = articleType.NumericValue;
                    }
                    else if (ComboBoxOwnerTypeType.SelectedItem is ProcessType processType)
                    {
                        Property.OwnerTypeType = processType.NumericValue;
                    }
                }
                Property.VisibleInWebshop = CheckBoxArticleVisibleInWebshop.IsChecked.GetValueOrDefault();
                Property.UseInTentConfigurator = CheckBoxTentConfigurator.IsChecked.GetValueOrDefault();

                if (ComboBoxPersonVariation.SelectedItem != null)
                {
                    Property.PersonVariation = (PersonVariation)ComboBoxPersonVariation.SelectedItem;
                }

                // New: marked as loaded but not stored and added to the in-memory Properties list.
                // Edit: marked as stored and changed.
                if (EditMode == EditMode.New)
                {
                    Property.IsLoaded = true;
                    Property.IsStored = false;
                    Property.HasChanged = false;
                    Property.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    _dataCollection.Properties.Add(Property);
                }
                else if (EditMode == EditMode.Edit)
                {
                    Property.IsLoaded = true;
                    Property.IsStored = true;
                    Property.HasChanged = true;
                }

                // Both modes stamp the current user as last editor before queuing.
                Property.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _dataCollection.Storables.Enqueue(Property);
                isSaved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return isSaved;
        }

        /// <summary>
        /// Opens the group editor as a modal child; after a save it reloads the group list and
        /// selects the new group, because the reload clears the earlier selection.
        /// </summary>
        private void CommandNewPropertyGroupBinding_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                PropertyGroupHandler handler = new PropertyGroupHandler(_dataCollection);
                handler.Owner = this;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    AddItemsForComboBox(ComboBoxGroup, _dataCollection.PropertyGroups);
                    if (ComboBoxGroup.Items.Contains(handler.PropertyGroup))
                    {
                        ComboBoxGroup.SelectedItem = handler.PropertyGroup;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Fills Items directly rather than setting ItemsSource, because WPF does not allow
        /// Items.Clear on a box bound through ItemsSource, and this list is rebuilt after a new
        /// group is created.
        /// </summary>
        private void AddItemsForComboBox(ComboBox comboBox, IEnumerable items)
        {
            comboBox.Items.Clear();

            foreach (Object item in items)
            {
                comboBox.Items.Add(item);
            }
        }

        /// <summary>
        /// Saved is set before Close, so Window_Closing sees it and does not ask again.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closing still goes through Window_Closing, which may ask whether to save unsaved
        /// changes.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves but leaves the window open; Saved stays true afterwards, so a later close will not
        /// prompt even after further edits.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save()) Saved = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stops any splash screen still showing and brings this dialog to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(force: true);
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Gives focus back to the owning window, if any, once this dialog is gone.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks only when Save is enabled, the user's setting asks for it, and nothing has been
        /// saved yet; the setting is read from DataCollection.CurrentInstance, not _dataCollection.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled 
                        && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing
                        && Saved == false)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);

                    // Yes saves and closes, but a failed check cancels the close so the errors can
                    // be fixed; Cancel keeps the window open; No closes without saving.
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            Saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
