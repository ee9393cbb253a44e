/*
 * Provides a WPF window for creating or editing a contact-variation person: a customer, supplier,
 * crew member or user. A constructor picks new or edit mode and builds or loads the person.
 * Initialize wires the child user controls, tabs, commands, translations and restriction checks,
 * and AugmentForm fills the form from the person. Save copies values from the child controls back
 * into the person, writes a history entry and queues the person for storing. On load the window
 * tries to lock the person through the synchronizing log and turns read-only if the person is
 * already locked. On close it releases only a lock it took itself, and it may first ask whether to
 * save.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Resources.Generic;

namespace IxriNo.Visuals.Handler
{
    public partial class ContactHandler : Window, IStorableHandler<Person>, IStorableHandlerUserControl<Person>, IStorableHandlerUserControl, IWindow
    {
        /// <summary>
        /// Shared data context assigned in Initialize and used by nearly every later call, so
        /// Initialize must run before anything else touches it.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Backing field for CurrentStorable, kept separate because Save passes it by ref to child
        /// controls, which may replace the instance.
        /// </summary>
        private Person _currentStorable;
        /// <summary>
        /// Created in InitializeWindowLock and used by LockWindow and ReleaseWindow to lock and
        /// release the edited person.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Set only when LockWindow actually takes the lock, so ReleaseWindow never frees a lock
        /// held by another session.
        /// </summary>
        private bool _lockedByMe = false;

        public Person CurrentStorable
        {
            get
            {
                return _currentStorable;
            }
            set
            {
                _currentStorable = value;
            }
        }
        /// <summary>
        /// Set after a successful save; Window_Closing reads it to skip the save question.
        /// </summary>
        public bool Saved { get; set; }
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// New from the first constructor and Edit from the second; Save uses it to choose the
        /// history entry, to set HasChanged, and as the enqueue mode.
        /// </summary>
        public EditMode EditMode { get; private set; }
        /// <summary>
        /// Set from the constructor argument; it controls which tabs Initialize shows and is passed
        /// to the storing queue, while AugmentForm and Save branch on the person's own PersonType
        /// instead.
        /// </summary>
        public PersonType PersonType { get; private set; }
        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }
        /// <summary>
        /// Routed commands bound to the buttons and key gestures in HandleCommandBindings;
        /// CommandClearLock is bound in InitializeWindowLock.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandClearLock = new RoutedCommand();

        /// <summary>
        /// Builds the window for a new person whose concrete class is chosen by personType; the
        /// four branches cover Customer, Supplier, Crew and User.
        /// </summary>
        public ContactHandler(DataCollection dataCollection, PersonType personType, ICallingHandlerManager callingHandlerManager, IPersonChooseManager personChooseManager)
        {
            InitializeComponent();
            Initialize(dataCollection, personType, callingHandlerManager, personChooseManager);
            EditMode = EditMode.New;
            // Because CanApply mirrors this button's IsEnabled, Apply and its Ctrl+S gesture stay
            // unavailable for a new person until EnableReadOnlyForm(false) enables the button
            // again.
            ButtonApply.IsEnabled = false;
            if (personType == PersonType.Customer)
            {
                CurrentStorable = new Customer();
            }
            else if (personType == PersonType.Supplier)
            {
                CurrentStorable = new Supplier();
            }
            else if (personType == PersonType.Crew)
            {
                CurrentStorable = new Crew();
            }
            else if (personType == PersonType.User)
            {
                CurrentStorable = new PersonUser();
            }
            // A new person counts as loaded, not yet stored and unchanged; Save sets HasChanged
            // only in edit mode, so it stays false here.
            CurrentStorable.IsLoaded = true;
            CurrentStorable.IsStored = false;
            CurrentStorable.HasChanged = false;
            CurrentStorable.PersonVariation = PersonVariation.Contact;
            AugmentForm(CurrentStorable);
        }

        /// <summary>
        /// Builds the window for an existing person, which is marked loaded and loaded from storage
        /// before the form is filled from it.
        /// </summary>
        public ContactHandler(DataCollection dataCollection, PersonType personType, ICallingHandlerManager callingHandlerManager, IPersonChooseManager personChooseManager, Person person)
        {
            InitializeComponent();
            Initialize(dataCollection, personType, callingHandlerManager, personChooseManager);
            EditMode = EditMode.Edit;
            person.IsLoaded = true;
            person.Load(false, false, false, false, true);
            AugmentForm(person);
        }

        /// <summary>
        /// Stores the context and person type, then sets up the child controls before command
        /// bindings, the lock DAO, translation and restriction checks. InitializeWindowLock depends
        /// on _dataCollection being assigned first.
        /// </summary>
        public void Initialize(DataCollection dataCollection, PersonType personType, ICallingHandlerManager callingHandlerManager, IPersonChooseManager personChooseManager)
        {
            _dataCollection = dataCollection;
            PersonType = personType;
            /* Form initializations of user controls */
            PersonHandlerGeneralContactUserControl.Initialize(_dataCollection, this, callingHandlerManager, OwnerType.PersonContactRelation);
            PersonSynchronizeRelationsUserControl.Initialize(_dataCollection, this, personChooseManager);
            NoticeUserControl.Initialize(_dataCollection, this, OwnerType.Person);
            // The property value and history tabs are shown, and their controls initialized, only
            // for customers; for other types they are collapsed.
            if (personType == PersonType.Customer)
            {
                TabItemPropertyValues.Visibility = Visibility.Visible;
                PropertyValueUserControl.Initialize(dataCollection, this, null);
                TabItemHistory.Visibility = Visibility.Visible;
                HistoryUserControl.Initialize(this, _dataCollection);
            }
            else
            {
                TabItemPropertyValues.Visibility = Visibility.Collapsed;
                TabItemHistory.Visibility = Visibility.Collapsed;
            }
            HandleCommandBindings();
            InitializeWindowLock();
            HandleTranslation();
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Translates the window, tabs, label and buttons by their resource keys; the property
        /// values tab uses the key TabItemGenericProperties.
        /// </summary>
        private void HandleTranslation()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateWindow(this, "ContactHandler");
            controlTranslator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            controlTranslator.TranslateTabItem(TabItemSynchronizeRelations, "TabItemSynchronizeRelations");
            controlTranslator.TranslateTabItem(TabItemNotices, "TabItemNotices");
            controlTranslator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            controlTranslator.TranslateTabItem(TabItemPropertyValues, "TabItemGenericProperties");
            controlTranslator.TranslateTabItem(TabItemHistory, "TabItemHistory");

            controlTranslator.TranslateLabel(LabelDetails, "FormPersonDetails");

            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            controlTranslator.TranslateButton(ButtonApply, "ButtonApply");
        }

        /// <summary>
        /// Registers restriction checks for each area of the window under
        /// OwnerType.PersonContactRelation, with a separate section key for each area.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(GridDetails, OwnerType.PersonContactRelation, "Details");
            RestrictionController.EnableRestrictionChecks(TabItemGeneral, OwnerType.PersonContactRelation, "TabItemGeneral");
            RestrictionController.EnableRestrictionChecks(TabItemSynchronizeRelations, OwnerType.PersonContactRelation, "TabItemSynchronizeRelations");
            RestrictionController.EnableRestrictionChecks(TabItemNotices, OwnerType.PersonContactRelation, "TabItemNotices");
            RestrictionController.EnableRestrictionChecks(TabItemDocuments, OwnerType.PersonContactRelation, "TabItemDocuments");
            RestrictionController.EnableRestrictionChecks(TabItemPropertyValues, OwnerType.PersonContactRelation, "TabItemPropertyValues");
            RestrictionController.EnableRestrictionChecks(TabItemHistory, OwnerType.PersonContactRelation, "TabItemHistory");
        }

        /// <summary>
        /// Binds the three commands to their buttons and handlers. Ctrl+S applies and keeps the
        /// window open, Ctrl+Enter saves and closes, and Escape cancels.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, CommandSave_Executed);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Only Apply gets a CanExecute handler, so Save and Cancel are always executable
            // through their gestures.
            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBindingApply);
            ButtonApply.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ButtonApply.IsEnabled;
        }

        /// <summary>
        /// Saves and closes only when validation passes; otherwise the error popup is shown and the
        /// window stays open. Saved is set before Close so Window_Closing does not ask to save
        /// again.
        /// </summary>
        private void CommandSave_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string sErrorMessage = string.Empty;
                if(Validate(out sErrorMessage))
                {
                    Save();
                    Saved = true;
                    Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, sErrorMessage);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged together with the current person and not rethrown, so the
                // window stays open after a failure.
                ex.Log((object)CurrentStorable);
            }
        }

        /// <summary>
        /// Closes without saving here; Window_Closing may still prompt to save unsaved changes.
        /// </summary>
        private void CommandCancel_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log((object)CurrentStorable);
            }
        }

        /// <summary>
        /// Same validation and save path as CommandSave_Executed, but the window stays open.
        /// EditMode is not changed here, so repeated applies keep the mode the window was opened
        /// with.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string sErrorMessage = string.Empty;
                if (Validate(out sErrorMessage))
                {
                    Save();
                    Saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, sErrorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log((object)CurrentStorable);
            }
        }

        /// <summary>
        /// Fills the form from the given person and makes it the current one. Notices and documents
        /// are reloaded from storage by the person's hash code on every call, replacing the
        /// person's existing collections.
        /// </summary>
        public void AugmentForm(Person storable)
        {
            _currentStorable = storable;
            PersonHandlerGeneralContactUserControl.AugmentForm(storable);

            TextBoxDetails.Text = storable.Details;
            storable.Notices = Notice.LoadNoticesForOwner(_dataCollection.Configuration, _dataCollection.Client, storable.Hashcode);
            storable.Documents = Document.LoadDocumentsForOwner(_dataCollection.Configuration, _dataCollection.Client, storable.Hashcode, OwnerType.Person);

            PersonSynchronizeRelationsUserControl.AugmentForm(storable);
            NoticeUserControl.Notices = storable.Notices;
            // The document control is initialized here rather than in Initialize because it needs
            // the person as its owner.
            DocumentUserControl.Initialize(_dataCollection, this, OwnerType.Person, storable);
            DocumentUserControl.Documents = storable.Documents;
            // Branches on the person's own type, so the customer-only controls are filled only
            // when the person really is a customer.
            if (storable.PersonType == PersonType.Customer)
            {
                PropertyValueUserControl.AugmentForm(storable, OwnerType.Customer, -1, storable.PersonVariation.NumericValue);
                HistoryUserControl.AugmentFormForPerson(storable, HistoryParticipatorType.ParticipatorTypeFromPersonType(_dataCollection.Configuration, storable.PersonType));
            }
        }

        /// <summary>
        /// Scans the tabs by Name and selects the first match. A null or empty name, or a name with
        /// no match, leaves the selection unchanged; every item is cast to TabItem.
        /// </summary>
        public void SelectTabItemWithName(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                for (int i = 0; i < TabControl.Items.Count; i++)
                {
                    if (((TabItem)TabControl.Items[i]).Name == name)
                    {
                        TabControl.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The info notice appears only when the form is read-only and a message is given. Save and
        /// Apply are enabled as the inverse of readOnly, so calling this with false also enables
        /// Apply for a new person.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            IsReadOnly = readOnly;
            if (readOnly && !string.IsNullOrEmpty(message))
            {
                LabelInfoNotice.Content = message;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }
            PersonHandlerGeneralContactUserControl.EnableReadOnlyForm(readOnly);
            PersonSynchronizeRelationsUserControl.EnableReadOnlyForm(readOnly);
            NoticeUserControl.EnableReadOnlyForm(readOnly, message);
            DocumentUserControl.EnableReadOnlyForm(readOnly);
            PropertyValueUserControl.EnableReadOnlyForm(readOnly);

            // Window_Closing checks ButtonSave.IsEnabled, so a read-only form closes without the
            // save question.
            ButtonSave.IsEnabled = !readOnly;
            ButtonApply.IsEnabled = !readOnly;
        }

        /// <summary>
        /// Both overloads delegate only to the general contact control's check; this one discards
        /// the error message.
        /// </summary>
        public bool Validate()
        {
            string errorMessage = string.Empty;
            return PersonHandlerGeneralContactUserControl.FormIsValid(_dataCollection, ref errorMessage);
        }

        public bool Validate(out string errorMessage)
        {
            errorMessage = string.Empty;
            return PersonHandlerGeneralContactUserControl.FormIsValid(_dataCollection, ref errorMessage);
        }

        /// <summary>
        /// Maps the person type to a history participator type, with Undefined when no branch
        /// matches, and writes a created or edited history entry before the form values are copied
        /// into the person. It then collects data from each child control and queues the person for
        /// storing.
        /// </summary>
        public bool Save()
        {
            HistoryParticipatorType historyParticipatorType = HistoryParticipatorType.Undefined;
            if (CurrentStorable.PersonType == PersonType.Customer)
            {
                historyParticipatorType = HistoryParticipatorType.Customer;
            }
            else if (CurrentStorable.PersonType == PersonType.User)
            {
                historyParticipatorType = HistoryParticipatorType.Agent;
            }
            else if (CurrentStorable.PersonType == PersonType.Crew)
            {
                historyParticipatorType = HistoryParticipatorType.Crew;
            }
            else if (CurrentStorable.PersonType == PersonType.Supplier)
            {
                historyParticipatorType = HistoryParticipatorType.Supplier;
            }
            if (CurrentStorable.HistoryEnabled)
            {
                if (EditMode == EditMode.New)
                {
                    HistoryHandlerController.CreateHistoryCreated(_dataCollection, historyParticipatorType, CurrentStorable);
                }
                else
                {
                    HistoryHandlerController.CreateHistoryEdited(_dataCollection, historyParticipatorType, CurrentStorable);
                }
            }
            // Passed by ref so the control may replace the instance; the following lines use the
            // field and therefore see any replacement.
            PersonHandlerGeneralContactUserControl.Save(ref _currentStorable);
            _currentStorable.Details = TextBoxDetails.Text;

            PersonSynchronizeRelationsUserControl.Save();
            _currentStorable.Notices = NoticeUserControl.Notices;
            _currentStorable.RemovedNotices = NoticeUserControl.RemovedNotices;
            DocumentUserControl.Save();
            _currentStorable.Documents = DocumentUserControl.Documents;
            _currentStorable.RemovedDocuments = DocumentUserControl.RemovedDocuments;
            PropertyValueUserControl.Save(_currentStorable);
            HistoryUserControl.Save(ref _currentStorable);
            // The variation is forced to Contact on every save, whatever the child controls set.
            CurrentStorable.PersonVariation = PersonVariation.Contact;
            if (EditMode == EditMode.Edit)
            {
                CurrentStorable.HasChanged = true;
            }
            // Hands the person to the storing queue. The method always returns true, and any
            // exception from the steps above reaches the caller's catch block instead.
            PersonStoringController.Enqueue(_dataCollection, EditMode, PersonType, CurrentStorable, null);
            Saved = true;
            return true;
        }

        /// <summary>
        /// Creates the lock DAO and binds the clear-lock command, whose button text is translated
        /// separately here.
        /// </summary>
        private void InitializeWindowLock()
        {
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            CommandBinding commandBindingClearLock = new CommandBinding(CommandClearLock, CommandClearLock_Executed, CanClearLock);
            CommandBindings.Add(commandBindingClearLock);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        /// <summary>
        /// Clear-lock needs a current person and the ADMINISTRATION/ADMINISTRATE right. As a side
        /// effect, every CanExecute query also shows or hides the clear-lock grid.
        /// </summary>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (CurrentStorable != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE"));
            GridClearLock.Visibility = (e.CanExecute) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// After OK in the confirmation dialog, releases the person's lock through the static
        /// ReleaseObject; it does not change _lockedByMe or the read-only state of this form.
        /// </summary>
        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {   
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
                {

                    SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, CurrentStorable);
                }
            }
            catch (Exception ex)
            {
                ex.Log((object)CurrentStorable);
            }
        }

        /// <summary>
        /// If the synchronizing log reports the person as locked, the form turns read-only with the
        /// short lock notice followed by the returned text in parentheses; otherwise this window
        /// takes the lock and remembers it.
        /// </summary>
        private void LockWindow()
        {
            if (CurrentStorable != null)
            {
                string text = null;
                if (_syncLogDao.ObjectIsLocked(CurrentStorable, ref text, false, null))
                {
                    EnableReadOnlyForm(true, string.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLockedShort"), text));
                }
                else
                {
                    _syncLogDao.LockObject(CurrentStorable, null);
                    _lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// Releases only a lock this window took in LockWindow.
        /// </summary>
        private void ReleaseWindow()
        {
            if (CurrentStorable != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(CurrentStorable);
            }
        }

        /// <summary>
        /// Runs once the window is shown: stops the splash screen, brings the window to the front
        /// and tries to lock the person filled in by the constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
                LockWindow();
            }
            catch (Exception ex)
            {
                ex.Log((object)CurrentStorable);
            }
        }

        /// <summary>
        /// Reactivates the owner window, if any, and releases this window's lock after the window
        /// has closed.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
                ReleaseWindow();
            }
            catch (Exception ex)
            {
                ex.Log((object)CurrentStorable);
            }
        }

        /// <summary>
        /// Asks to save only when Save is enabled, the current user wants the question and nothing
        /// has been saved yet. Yes validates and saves, cancelling the close if validation fails.
        /// No closes without saving, and Cancel keeps the window open. Exceptions are logged and do
        /// not cancel the close.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);
                    if (result == MessageBoxResult.Yes)
                    {
                        string text = null;
                        if (Validate(out text))
                        {
                            Save();
                            Saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, text);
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
                ex.Log((object)CurrentStorable);
            }
        }
    }
}
