/*
 * A WPF window for creating and editing release groups (name, abbreviation, price per day,
 * rent-free days and an article) held in the shared DataCollection. Each constructor runs
 * Initialize first and then picks a mode: a blank new group, a person context where a general
 * group is picked from ComboBoxParent and copied into a personal group, or editing an existing
 * group. Save validates the form, copies it into CurrentStorable, adds a new group to
 * DataCollection.ReleaseGroups and hands it to StoringProcessor. Renaming a general group also
 * renames every group with the old name. Save, Apply and Cancel are routed commands with keyboard
 * gestures, and closing an unsaved, writable window can ask whether to save.
 */
namespace IxriNo.Visuals.Handler
{
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Handler.Generic;
    using IxriNo.Visuals.Handler.Generic.Elements;
    using IxriNo.Visuals.Models;
    using IxriNo.Visuals.Resources;
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for ReleaseGroupHandler.xaml
    /// </summary>
    public partial class ReleaseGroupHandler : Window, IStorableHandlerUserControl<IxriNo.DataWarehouse.Models.Storable.ReleaseGroup>
    {
        #region Fields

        /// <summary>
        /// Assigned in Initialize; supplies the release group list, settings, translations and the
        /// current user to every other method.
        /// </summary>
        DataCollection _dataCollection;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the current IxriNo.DataWarehouse.Models.Storable.ReleaseGroup
        /// </summary>
        public IxriNo.DataWarehouse.Models.Storable.ReleaseGroup CurrentStorable { get; private set; }

        /// <summary>
        /// Gets the EditMode
        /// </summary>
        public EditMode EditMode { get; private set; }

        /// <summary>
        /// Gets a value indicating if the UserControl has already been saved. That is, if editing is completed. 
        /// Important to know when the window is closed directly.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Gets a value indicating if the UserControl is in readonly mode.
        /// </summary>
        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// The person context: set by the person constructor or when editing a group that has a
        /// PersonHashcode. Null means the general release group library, which changes both
        /// validation and how Save propagates renames.
        /// </summary>
        private Person _person { get; set; } = null;
        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }
        #endregion

        #region Commands

        /// <summary>
        /// Bound to ButtonSave_Click and CanSave in HandleCommandBindings, and also triggered by
        /// Ctrl+Return.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        public RoutedCommand CommandCancel = new RoutedCommand();

        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion

        /// <summary>
        /// Create mode for a general group: CurrentStorable starts as a new object marked loaded,
        /// unchanged and not yet stored, so the first Save adds it to the collection.
        /// </summary>
        public ReleaseGroupHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
            EditMode = EditMode.Create;

            CurrentStorable = new IxriNo.DataWarehouse.Models.Storable.ReleaseGroup
            {
                IsLoaded = true,
                HasChanged = false,
                IsStored = false
            };

        }
        /// <summary>
        /// Create mode in a person context: no CurrentStorable is made here; it is set only when a
        /// parent group is chosen in ComboBoxParent. _person must be assigned before
        /// InitializeComboBoxParent, which filters by its Hashcode.
        /// </summary>
        public ReleaseGroupHandler(DataCollection dataCollection, Person person)
        {
            Initialize(dataCollection);
            EditMode = EditMode.Create;

            _person = person;
            InitializeComboBoxParent(dataCollection);
        }

        /// <summary>
        /// Edit mode: the passed group itself becomes CurrentStorable, so Save changes that
        /// instance in place.
        /// </summary>
        public ReleaseGroupHandler(DataCollection dataCollection, ReleaseGroup ReleaseGroup)
        {
            Initialize(dataCollection);
            EditMode = EditMode.Edit;
            CurrentStorable = ReleaseGroup;

            // A group bound to a person gets its name, abbreviation and article locked, because
            // Save on the general group with the same name overwrites these three fields on it.
            if (!string.IsNullOrEmpty(CurrentStorable.PersonHashcode))
            {
                TextBoxName.IsReadOnly = true;
                TextBoxAbbreviation.IsReadOnly = true;
                ArticleUserControl.ButtonSelectArticle.IsEnabled = false;
                _person = _dataCollection.GetPerson(CurrentStorable.PersonHashcode, true);
            }

            // Fills the controls only after the read-only flags are set; field values do not
            // depend on those flags.
            AugmentForm(ReleaseGroup);
        }

        #region Methods

        #region Initialization

        /// <summary>
        /// Executes the basic initializations
        /// </summary>
        public void Initialize(DataCollection dataCollection)
        {
            // Must run before any named control is touched, since the XAML-generated fields are
            // null until then.
            InitializeComponent();

            // Set before TranslateControls, which reads the default currency from _dataCollection.
            _dataCollection = dataCollection;
            ArticleUserControl.Owner = this;
            // Restricts the article picker to the Stockless article type only.
            ArticleUserControl.PossibleArticleTypes = IxriNo.DataWarehouse.Controller.Extensions.SingleObjectToList(DataWarehouse.Models.Enum.ArticleType.Stockless);
            NumiericPricePerDay.Decimals = dataCollection.IxriNoSettings.DefaultDecimals;

            TranslateControls(ControlTranslator.Instance(dataCollection));
            HandleCommandBindings();
            // Refreshed last, after Owner and the allowed article types are set.
            ArticleUserControl.Refresh();
        }

        /// <summary>
        /// Execute the initialization, which is needed if there is a person context
        /// </summary>
        public void InitializeComboBoxParent(DataCollection dataCollection)
        {
            // Swaps the free-text name box for a picker; the name then comes from the chosen
            // parent group through ComboBoxName_SelectionChanged.
            ComboBoxParent.Visibility = Visibility.Visible;
            TextBoxName.Visibility = Visibility.Collapsed;
            ArticleUserControl.ButtonSelectArticle.IsEnabled = false;
            TextBoxAbbreviation.IsReadOnly = true;

            // Groups the person already owns are matched by name, so a general group is offered
            // only if the person has no group of that name. Example: general groups "A" and "B"
            // with the person owning "A" leaves only "B" in the combo box.
            var releaGroupsForPerson = _dataCollection.ReleaseGroups.Where(rg => rg.PersonHashcode == _person.Hashcode).ToList();

            //Alle ReleaseGroups ohne Person und ohne PersonalReleaseGroup übernehmen
            ComboBoxParent.ItemsSource = _dataCollection.ReleaseGroups.Where(rg => string.IsNullOrEmpty(rg.PersonHashcode) && !releaGroupsForPerson.Any(rg2 => rg2.Name == rg.Name));
        }
        /// <summary>
        /// Execute command binding behavior.
        /// </summary>
        private void HandleCommandBindings()
        {
            // Save
            var save = new CommandBinding(CommandSave, ButtonSave_Click, CanSave);
            this.CommandBindings.Add(save);
            ButtonSave.Command = this.CommandSave;

            // Cancel
            var cancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cancel);
            ButtonCancel.Command = this.CommandCancel;

            // Apply
            var apply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(apply);
            ButtonApply.Command = this.CommandApply;

            // Ctrl+S applies and keeps the window open, Ctrl+Return saves and closes, Escape
            // cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, this.CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);
        }

        /// <summary>
        /// Decides over the availability of the apply command
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Follows ButtonApply.IsEnabled, which EnableReadOnlyForm switches off in read-only
            // mode.
            e.CanExecute = ButtonApply.IsEnabled;
        }

        /// <summary>
        /// Decides over the availability of the save command
        /// </summary>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            // Save is available whenever the form is not read-only; validation happens later
            // inside Save.
            e.CanExecute = !IsReadOnly;
        }

        /// <summary>
        /// Translate all user control control elements.
        /// </summary>
        private void TranslateControls(ControlTranslator controlTranslator)
        {
            controlTranslator.TranslateWindow(this, "TitleReleaseGroupHandler");

            ArticleUserControl.LabelText = "FormArticle";
            controlTranslator.TranslateLabel(LabelName, "FormName");
            controlTranslator.TranslateLabel(LabelPricePerDay, "FormPricePerDay");
            controlTranslator.TranslateLabel(LabelRentFreeDays, "FormRentFreeDays");
            controlTranslator.TranslateLabel(LabelAbbreviation, "FormAbbreviation");

            // The currency label uses the ISO code of the default currency as its translation key.
            controlTranslator.TranslateLabel(LabelPricePerDayCurrency, _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);

            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            controlTranslator.TranslateButton(ButtonApply, "ButtonApply");
        }

        #endregion
        #region Control element handling

        #region Button handling

        /// <summary>
        /// Handles the ButtonSave click event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event parameter.</param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saved is set before Close so that Window_Closing does not ask about saving
                // again; on failure or an exception the window stays open.
                if (Save())
                {
                    Saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                IxriNo.DataWarehouse.Controller.ExceptionLog.Log(ex, CurrentStorable);
            }
        }

        /// <summary>
        /// Handles the ButtonCancel click event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event parameter.</param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing goes through Window_Closing, which may still offer to save or cancel the
                // close.
                this.Close();
            }
            catch (Exception ex)
            {
                IxriNo.DataWarehouse.Controller.ExceptionLog.Log(ex, CurrentStorable);
            }
        }

        /// <summary>
        /// Handles the Apply command execution event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event parameter.</param>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same as Save but the window stays open; after success, closing without further
                // edits does not trigger the save question.
                if (Save())
                {
                    Saved = true;
                }
            }
            catch (Exception ex)
            {
                IxriNo.DataWarehouse.Controller.ExceptionLog.Log(ex, CurrentStorable);
            }
        }

        #endregion

        #region ComboBox handling
        private void ComboBoxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The selected item is a shared general group, so it is only used as the source
                // for a copy.
                CurrentStorable = (ComboBoxParent.SelectedItem as ReleaseGroup);

                if (CurrentStorable != null)
                {
                    // The clone becomes CurrentStorable so edits never touch the general group;
                    // the person's hashcode is attached later in Save, which runs in Create mode
                    // here.
                    var personalReleaseGroup = new ReleaseGroup();
                    CurrentStorable.Clone(ref personalReleaseGroup);

                    personalReleaseGroup.IsLoaded = true;
                    personalReleaseGroup.Created = DateTime.Now;
                    personalReleaseGroup.Changed = DateTime.Now;
                    // Creation and change times are set to now and the creator is the current
                    // user, rather than the values of the source group.
                    personalReleaseGroup.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;


                    CurrentStorable = personalReleaseGroup;

                    // Refills all form fields from the copy, the same way AugmentForm does.
                    TextBoxName.Text = CurrentStorable.Name;
                    ArticleUserControl.Value = CurrentStorable.ArticleSummary;
                    NumiericPricePerDay.Value = CurrentStorable.PricePerDay;
                    NumiericRentFreeDays.Value = CurrentStorable.RentFreeDays;
                    TextBoxAbbreviation.Text = CurrentStorable.Abbreviation;
                }
            }
            catch (Exception ex)
            {
                IxriNo.DataWarehouse.Controller.ExceptionLog.Log(ex, CurrentStorable);
            }
        }
        #endregion
        /// <summary>
        /// Hangs information from the storable into the form and enables views dependent on storable parameters
        /// </summary>
        public void AugmentForm(ReleaseGroup storable)
        {
            // Copies the five editable values into their controls; Save reads them back in the
            // same pairing.
            TextBoxName.Text = storable.Name;
            ArticleUserControl.Value = storable.ArticleSummary;
            NumiericPricePerDay.Value = storable.PricePerDay;
            NumiericRentFreeDays.Value = storable.RentFreeDays;
            TextBoxAbbreviation.Text = storable.Abbreviation;
        }

        /// <summary>
        /// Used to enable read only mode in the data acquisition form
        /// </summary>
        /// <param name="readOnly">true for read only, false for read / write</param>
        /// <param name="message">reason for the disabling of the form</param>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            // Stored for CanSave and Window_Closing, which skips the save question for read-only
            // forms.
            IsReadOnly = readOnly;

            // The text boxes are only changed when not yet read-only, so the locks set for
            // person-bound or person-context groups are not cleared here.
            if (!TextBoxName.IsReadOnly)
            {
                TextBoxName.IsReadOnly = readOnly;
            }
            ArticleUserControl.IsEnabled = !readOnly;
            NumiericPricePerDay.IsEnabled = !readOnly;
            NumiericRentFreeDays.IsEnabled = !readOnly;
            if (!TextBoxAbbreviation.IsReadOnly)
            {
                TextBoxAbbreviation.IsReadOnly = readOnly;
            }
            ButtonSave.IsEnabled = !readOnly;
            ButtonApply.IsEnabled = !readOnly;
        }

        /// <summary>
        /// Perform validation only for UserControl.
        /// </summary>
        public bool Validate()
        {
            // The message text is discarded; only the verdict is returned.
            string errorMessage = string.Empty;
            return FormIsValid(ref errorMessage);
        }


        #endregion

        #region Storing

        /// <summary>
        /// Formalizes saving with validation and error control. This method should be used from outside for saving.
        /// </summary>
        /// <returns>Saving success</returns>
        public bool Save()
        {
            // Valid will store if true
            bool valid = false;
            string validationMessage = string.Empty;

            // On failure nothing is written and the collected messages are shown in a popup; the
            // method then returns false.
            if (FormIsValid(ref validationMessage))
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                // Kept to find the groups that still carry the old name once the name box has been
                // copied over.
                var nameBeforeUpdate = CurrentStorable.Name;


                CurrentStorable.Name = TextBoxName.Text;
                CurrentStorable.PricePerDay = NumiericPricePerDay.Value;
                CurrentStorable.RentFreeDays = NumiericRentFreeDays.Value;
                CurrentStorable.Abbreviation = TextBoxAbbreviation.Text;
                CurrentStorable.ArticleSummary = ArticleUserControl.Value;
                // First save of a new group: it is added to DataCollection.ReleaseGroups, with the
                // person's hashcode when there is a person context.
                if (this.EditMode == EditMode.Create)
                {
                    if (_person != null)
                    {
                        //Sonderfall, wir bearbeiten hier einen Eintrag für eine Person
                        CurrentStorable.PersonHashcode = _person.Hashcode;
                    }
                    //Es soll die Standardbibliothek erweitert werden

                    _dataCollection.ReleaseGroups.Add(CurrentStorable);
                    // Switching to Edit means a later Apply or Save updates this same object
                    // instead of adding it a second time.
                    this.EditMode = EditMode.Edit;
                }
                else
                {

                    // Marks the existing group as changed so StoringProcessor treats it as an
                    // update.
                    CurrentStorable.HasChanged = true;

                    // Only general groups propagate changes; editing a personal group affects just
                    // that group.
                    if (_person == null)
                    {
                        // Every group with the old name is updated, the edited group included.
                        // Example: renaming "Standard" to "Basic" also renames each personal
                        // "Standard" and copies abbreviation and article; their price per day and
                        // rent-free days are left unchanged.
                        var personalReleaseGroups = _dataCollection.ReleaseGroups.Where(r => r.Name == nameBeforeUpdate).ToList();

                        foreach (var personalReleaseGroup in personalReleaseGroups)
                        {
                            personalReleaseGroup.HasChanged = true;

                            personalReleaseGroup.Name = TextBoxName.Text;
                            personalReleaseGroup.Abbreviation = TextBoxAbbreviation.Text;
                            personalReleaseGroup.ArticleSummary = ArticleUserControl.Value;

                            StoringProcessor.HandleStorable(personalReleaseGroup);
                        }
                    }

                }

                // Stores the edited group in both modes after any personal copies.
                StoringProcessor.HandleStorable(CurrentStorable);

                // The loading indicator shown above is only stopped on this path; validation
                // failures never start it.
                SplashScreenFactory.StopSplashScreen(true, this);
                valid = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, validationMessage);
            }

            return valid;
        }

        #endregion

        #region Checking

        /// <summary>
        /// Check all control elements except the one on the article level.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        private bool FormIsValid(ref string errorMessage)
        {
            // Collects translated messages line by line; because of the else-if, at most one
            // message is produced per call.
            bool isValid = true;
            StringBuilder sb = new StringBuilder();
            // Name does exist
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                isValid = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }
            //Schauen wir, ob es diese Bezeichnung segar schon in der allgemeinen Ebeen gibt (außer die die wir bearbeiten)
            else if (_dataCollection.ReleaseGroups.Any(r => r.Name == TextBoxName.Text &&
                                                        r.Hashcode != CurrentStorable.Hashcode &&
                                                        _person is null &&
                                                        string.IsNullOrEmpty(r.PersonHashcode)))
            {
                isValid = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNameExists"));
            }
            errorMessage = sb.ToString();

            return isValid;
        }

        #endregion

        #region Window handling

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Brings the window to the front once it has loaded.
                this.Activate();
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
                if (this.Owner != null)
                {
                    // Returns focus to the owning window after this one closes.
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question appears only if the current user enabled it, nothing was saved yet
                // and the form is writable.
                if (DataWarehouse.DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved && !IsReadOnly)
                {

                    MessageBoxResult messageBoxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    // Yes saves and cancels the close if saving fails validation; No closes
                    // without saving; Cancel keeps the window open.
                    if (messageBoxResult == MessageBoxResult.Yes)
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

                    if (messageBoxResult == MessageBoxResult.Cancel)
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

        #endregion


        #endregion
    }
}
