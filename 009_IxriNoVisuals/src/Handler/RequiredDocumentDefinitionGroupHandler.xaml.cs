/*
 * A WPF window that creates or edits a RequiredDocumentDefinitionGroup: the user names it, picks
 * an owner type, ticks countries and required document definitions, and sets process type,
 * variation and a default flag. Both constructors run Initialize, which builds the checkbox grids
 * and combo box sources and wires commands; the edit constructor then fills the form from the
 * given group through AugmentForm. Save is reached from the Save button, the Apply command or the
 * closing prompt. It validates the name, copies the control values onto the group, adds a new
 * group to the data collection or flags an edited one as changed, and passes the group to
 * StoringProcessor. Changing the owner type rebuilds the document list for that type and switches
 * which controls can be used.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class RequiredDocumentDefinitionGroupHandler : Window, IStorableHandlerUserControl<RequiredDocumentDefinitionGroup>
    {
        /// <summary>
        /// Set by Initialize and used as the source of configuration, translations, the current
        /// user and the group list.
        /// </summary>
        private DataCollection _dataCollection = null;

        /// <summary>
        /// Becomes true after any successful Save, Apply or save from the closing prompt, and never
        /// goes back to false; Window_Closing reads it to skip the save question.
        /// </summary>
        private bool _saved = false;
        public bool Saved
        {
            get { return _saved; }
        }
        public EditMode EditMode
        {
            get { return _editMode; }
        }

        /// <summary>
        /// Fixed by the constructor: AddNew for the parameterless-group constructor, Edit when an
        /// existing group is passed in.
        /// </summary>
        private EditMode _editMode;
        RequiredDocumentDefinitionGroup _requiredDocumentDefinitionGroup = null;
        public RequiredDocumentDefinitionGroup CurrentStorable
        {
            get
            {
                return _requiredDocumentDefinitionGroup;
            }
        }

        ControlTranslator _controlTranslator;

        /// <summary>
        /// Each wrapper pairs a definition or country (Content) with the IsSelected flag bound to
        /// the grid's checkbox column; Save collects the ticked Content values.
        /// </summary>
        List<SelectionHelper<RequiredDocumentDefinition>> _selectionHelperDocument;
        List<SelectionHelper<Country>> _selectionHelperCountries;

        /// <summary>
        /// Bound to the buttons and key gestures in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        public RequiredDocumentDefinitionGroupHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
            // A new group starts loaded, unchanged and not yet stored.
            _editMode = EditMode.AddNew;
            _requiredDocumentDefinitionGroup = new RequiredDocumentDefinitionGroup();
            _requiredDocumentDefinitionGroup.IsLoaded = true;
            _requiredDocumentDefinitionGroup.HasChanged = false;
            _requiredDocumentDefinitionGroup.IsStored = false;
            // CanApply mirrors this flag, so Apply and its Ctrl+S gesture stay unavailable for a
            // new group.
            ApplyButton.IsEnabled = false;
        }

        public RequiredDocumentDefinitionGroupHandler(DataCollection dataCollection, RequiredDocumentDefinitionGroup requiredDocumentDefinitionGroup)
        {
            Initialize(dataCollection);
            _editMode = EditMode.Edit;
            _requiredDocumentDefinitionGroup = requiredDocumentDefinitionGroup;
            // AugmentForm runs after Initialize, so the selection lists and combo box sources it
            // fills already exist.
            AugmentForm(requiredDocumentDefinitionGroup);
        }

        /// <summary>
        /// Ausfüllen der Kontrollfelder
        /// </summary>
        /// <param name="requiredDocumentDefinitionGroup"></param>
        public void AugmentForm(RequiredDocumentDefinitionGroup requiredDocumentDefinitionGroup)
        {
            // Setting the owner type before the marking loops matters when the selection change
            // rebuilds _selectionHelperDocument: the ticks below are then set on the rebuilt list.
            TextBoxName.Text = _requiredDocumentDefinitionGroup.Name;
            ComboBoxOwnerType.SelectedItem = _requiredDocumentDefinitionGroup.OwnerType;
            foreach (var selectionHelper in _selectionHelperCountries)
            {
                // A wrapper is ticked only if its item is in the group's own list; all others are
                // cleared.
                selectionHelper.IsSelected = requiredDocumentDefinitionGroup.Countries.Contains(selectionHelper.Content);
            }
            DataGridCountries.ItemsSource = _selectionHelperCountries;
            foreach (var selectionHelper in _selectionHelperDocument)
            {
                selectionHelper.IsSelected = requiredDocumentDefinitionGroup.RequiredDocumentDefinitions.Contains(selectionHelper.Content);
            }
            DataGridRequiredDocumentDefinitions.ItemsSource = _selectionHelperDocument;
            ComboBoxType.SelectedItem = _requiredDocumentDefinitionGroup.ProcessType;
            ComboBoxVariation.SelectedItem = _requiredDocumentDefinitionGroup.ProcessVariation;
            CheckBoxDefault.IsChecked = _requiredDocumentDefinitionGroup.IsDefault;
            // The owner type of an existing group cannot be changed in this form.
            ComboBoxOwnerType.IsEnabled = false;
        }

        public void HandleCommandBindings()
        {
            var cbSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(cbSave);
            ButtonSave.Command = CommandSave;
            var cbCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(cbCancel);
            ButtonCancel.Command = CommandCancel;
            var cbApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(cbApply);
            ApplyButton.Command = CommandApply;
            // Ctrl+S applies, Ctrl+Enter saves and closes, Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is available exactly when the Apply button is enabled, so disabling the
            // button, as the new-group constructor and read-only mode do, also blocks the key
            // gesture.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void Initialize(DataCollection dataCollection)
        {
            // Must run first, since every control used below is created here.
            InitializeComponent();
            _dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            // The checkbox column bound to IsSelected is added before the configured columns are
            // rendered.
            DataGridCountries.Columns.Add(DataGridFactory.CreateCheckBoxColumn(true, "", nameof(SelectionHelper<Country>.IsSelected)));
            DataGridControls.RenderDataGridColumns(DataGridCountries, _dataCollection.Configuration.SelectionCountryColumns, true, 0);
            _selectionHelperCountries = SelectionHelper<Country>.CreateSelectableObjectList(Country.GetCountries());
            DataGridCountries.ItemsSource = _selectionHelperCountries;
            DataGridRequiredDocumentDefinitions.Columns.Add(DataGridFactory.CreateCheckBoxColumn(true, "", nameof(SelectionHelper<RequiredDocumentDefinition>.IsSelected)));
            DataGridControls.RenderDataGridColumns(DataGridRequiredDocumentDefinitions, _dataCollection.Configuration.RequiredDocumentDefinitionSelectionColumns, true, 0);
            _selectionHelperDocument = SelectionHelper<RequiredDocumentDefinition>.CreateSelectableObjectList(_dataCollection.RequiredDocumentDefinitions);
            DataGridRequiredDocumentDefinitions.ItemsSource = _selectionHelperDocument;
            ComboBoxOwnerType.ItemsSource = OwnerType.GetRequiredDocumentOwnerTypes(false);
            // Gives a new group a default owner type; in edit mode AugmentForm overwrites it.
            ComboBoxOwnerType.SelectedIndex = 0;
            // Only the process types the current user has rights for are offered.
            ComboBoxType.ItemsSource = _dataCollection.CurrentUser.ProcessTypeRights.GetAllowedProcessTypes(false);
            ComboBoxVariation.ItemsSource = ProcessVariation.GetObjects();
            TranslateControls();
            HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            // The notice is shown only when the form is read-only and a non-empty message is
            // given; otherwise it is hidden.
            if (isReadOnly == true && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }
            // Only the name, the owner type, Save and Apply are switched; the grids and the
            // process controls keep their state.
            TextBoxName.IsReadOnly = isReadOnly;
            ComboBoxOwnerType.IsEnabled = !isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        ///     Die Übersetzung muss vorhanden sein
        /// </summary>
        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleRequiredDocumentGroupHandler");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelRequiredDocumentDefinitions, "FormRequiredDocumentDefinitions");
            _controlTranslator.TranslateLabel(LabelOwnerType, "FormOwnerType");
            _controlTranslator.TranslateLabel(LabelCountries, "FormCountries");
            _controlTranslator.TranslateLabel(LabelType, "FormTextBlockProcessType");
            _controlTranslator.TranslateLabel(LabelVariation, "FormTextBlockProcessVariation");
            _controlTranslator.TranslateLabel(LabelDefault, "FormDefault");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        public bool Validate()
        {
            // The message is thrown away, so this check shows no popup, unlike Save.
            var errorMessage = string.Empty;     // FormIsValid fragt alle Felder ab
            return FormIsValid(ref errorMessage);
        }

        /// <summary>
        ///     Abfragen der Kontrollfelder
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool FormIsValid(ref string errorMessage)
        {
            // Each failed check appends one translated line, so several errors can be reported
            // together; at present only an empty name fails.
            var isValid = true;
            var message = new StringBuilder();

            // Ueberpruefen des Names
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                isValid = false;
                message.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }
            errorMessage = message.ToString();
            return isValid;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // On a failed save the window stays open, since Save has already shown the
                // validation popup.
                if (Save() == true)
                {
                    _saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the group being edited instead of reaching the
                // dispatcher.
                ex.Log(CurrentStorable);
            }
        }

        public bool Save()
        {
            var validForm = false;
            var errorMessage = string.Empty;
            // Nothing is copied or stored if validation fails, so the group keeps its earlier
            // values.
            if (FormIsValid(ref errorMessage))
            {
                _requiredDocumentDefinitionGroup.Name = TextBoxName.Text;
                _requiredDocumentDefinitionGroup.OwnerType = (ComboBoxOwnerType.SelectedItem as OwnerType);
                _requiredDocumentDefinitionGroup.ProcessType = (ProcessType)ComboBoxType.SelectedItem;
                _requiredDocumentDefinitionGroup.ProcessVariation = (ProcessVariation)ComboBoxVariation.SelectedItem;
                // An indeterminate checkbox (null) counts as not default.
                _requiredDocumentDefinitionGroup.IsDefault = CheckBoxDefault.IsChecked ?? false;
                // For Process and ProcessProject owners the countries are not overwritten and keep
                // whatever the group already held.
                if (!_requiredDocumentDefinitionGroup.OwnerType.In(OwnerType.Process, OwnerType.ProcessProject))
                {
                    _requiredDocumentDefinitionGroup.Countries = _selectionHelperCountries.Where(sh => sh.IsSelected).Select(sh => sh.Content).ToList();
                }
                _requiredDocumentDefinitionGroup.RequiredDocumentDefinitions = _selectionHelperDocument.Where(sh => sh.IsSelected).Select(sh => sh.Content).ToList();
                if (_editMode == EditMode.AddNew)
                {
                    // The creator is stamped only once, for a new group; the last modifier is
                    // updated on every save.
                    _requiredDocumentDefinitionGroup.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                }
                _requiredDocumentDefinitionGroup.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                if (_editMode == EditMode.AddNew)
                {
                    // A new group joins the collection here, while an edited one is not added
                    // again and is only marked HasChanged before being handed to the storing
                    // processor.
                    _dataCollection.RequiredDocumentDefinitionGroups.Add(_requiredDocumentDefinitionGroup);
                }
                else
                {
                    _requiredDocumentDefinitionGroup.HasChanged = true;
                }
                StoringProcessor.HandleStorable(_requiredDocumentDefinitionGroup);
                validForm = true;
            }
            else
            {
                // The popup lists every line collected by FormIsValid.
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return validForm;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing raises Window_Closing, which may still ask whether to save.
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unlike Save, Apply keeps the window open after a successful save.
                if (Save() == true)
                {
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void ComboBoxOwnerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var ownerType = ComboBoxOwnerType.SelectedItem as OwnerType;
                // Everything is first hidden or disabled, then only the controls for the chosen
                // type are turned back on, so ProcessProject and other types get neither the
                // countries nor the process fields.
                DataGridCountries.Visibility = LabelCountries.Visibility = Visibility.Collapsed;
                CheckBoxDefault.IsEnabled = ComboBoxType.IsEnabled = ComboBoxVariation.IsEnabled = false;
                if (ownerType == OwnerType.ArticleInstance)
                {
                    DataGridCountries.Visibility = LabelCountries.Visibility = Visibility.Visible;
                }
                else if (ownerType == OwnerType.Process)
                {
                    CheckBoxDefault.IsEnabled = ComboBoxType.IsEnabled = ComboBoxVariation.IsEnabled = true;
                }
                // Rebuilding the wrappers drops all earlier ticks; for example, switching from
                // Process to ArticleInstance leaves no definition selected.
                var filteredRequiredDocumentDefinitions = _dataCollection.RequiredDocumentDefinitions.Where(d => d.OwnerType == ownerType).ToList();
                if (ownerType == OwnerType.ArticleInstance)
                {
                    // An ArticleInstance group may also list definitions whose owner type is
                    // ArticleSummary.
                    filteredRequiredDocumentDefinitions.AddRange(_dataCollection.RequiredDocumentDefinitions.Where(d => d.OwnerType == OwnerType.ArticleSummary).ToList());
                }
                _selectionHelperDocument = SelectionHelper<RequiredDocumentDefinition>.CreateSelectableObjectList(filteredRequiredDocumentDefinitions);
                DataGridRequiredDocumentDefinitions.ItemsSource = _selectionHelperDocument;
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen is stopped once the window has loaded, and the window then
                // takes the focus.
                SplashScreenFactory.StopSplashScreen();
                Activate();  // Setzt den Fokus auf das Window
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Returns focus to the owning window, if one was set.
                Owner?.Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The question appears only when saving is allowed (not read-only), the current
                // user has it switched on, and nothing has been saved yet.
                if (ButtonSave.IsEnabled == true && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && Saved == false)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Yes saves and closes, but a failed save keeps the window open; No closes
                    // without saving; Cancel keeps the window open.
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save() == true)
                        {
                            _saved = true;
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
                ex.Log(CurrentStorable);
            }
        }
    }
}
