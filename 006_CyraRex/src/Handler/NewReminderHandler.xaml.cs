/*
 * Runs the window that creates a new Reminder or edits a stored one. Both constructors go through
 * Initialize, which fills the lists, translates labels and wires the routed commands. The editing
 * constructor then loads the reminder into the form through AugmentForm and takes a synchronizing
 * lock. Chooser dialogs keep the picked person, processes and articles in private fields, and
 * RefreshHistory keeps three notice lists and a history text in step with them. Save validates the
 * form, copies it and those fields into CurrentReminder, stores it with its notices and refreshes
 * the cached next-reminder values of linked process projects. Window_Closing gives the lock back
 * unless closing is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Controller;
using CyraRex.ContextMenu;
using CyraRex.Resources;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für NewReminderHandler.xaml
    /// </summary>
    public partial class NewReminderHandler
    {
        /// <summary>
        /// Window passed in by the caller. It is the Owner of most child dialogs and is given to
        /// the notice controls, while the person chooser and the new-person dialogs use this window
        /// as their owner instead.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private Configuration _configuration;
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// _process and _process2 hold the first and second linked process between choosing and
        /// saving. Save writes them into CurrentReminder.Process and Process2, and the edit
        /// commands for each slot are enabled only while the matching field is set.
        /// </summary>
        private Process _process;
        private Process _process2;
        /// <summary>
        /// The picked article summary and article instance. Save keeps only their hashcodes in the
        /// reminder, and AugmentForm looks both up again by those hashcodes when a stored reminder
        /// is loaded.
        /// </summary>
        private ArticleSummary _articleSummary;
        private ArticleInstance _article;

        private Database _client;

        /// <summary>
        /// The user shown as sender. It is set from CreatedByHashcode when a stored reminder is
        /// loaded and becomes the current user after answering. When it is not null, Save copies
        /// its hashcode back into CreatedByHashcode.
        /// </summary>
        private PersonUser _reminderCreatedBy;

        /// <summary>
        /// The reminder being edited. Save writes the form into this object itself, and the lock,
        /// the related-reminders grid and the deletion callback all refer to it.
        /// </summary>
        public Reminder CurrentReminder { get; set; }
        /// <summary>
        /// _selectedPerson is the company shown in TextBoxPerson. _alternateContact, when set, is
        /// the contact whose name, email and phone numbers the form shows instead of the company's
        /// own.
        /// </summary>
        private Person _selectedPerson;
        private Person _alternateContact;

        public Person SelectedPerson
        {
            get
            {
                return _selectedPerson;
            }
        }

        public Person AlternateContact
        {
            get
            {
                return _alternateContact;
            }
        }

        /// <summary>
        /// Returns the number of the phone entry chosen in ComboBoxPhone. It reads from the
        /// alternate contact when there is one, else from the selected person. The item Tag set in
        /// AddItemsForPhoneComboBox picks the field: 1 gives Tel, 2 gives Tel2 and 3 gives Mobile.
        /// With no person, no selection or a null field the result is an empty string, never null,
        /// and CanCall tests it with IsNullOrEmpty.
        /// </summary>
        public String CallingNumber
        {
            get
            {
                string phoneNumber = null;
                Person callingPerson = SelectedPerson;
                if (AlternateContact != null)
                {
                    callingPerson = AlternateContact;
                }

                if (callingPerson != null && ComboBoxPhone.SelectedItem != null)
                {
                    // The cast to int expects items built by AddItemsForPhoneComboBox. A Tag other
                    // than 1, 2 or 3 leaves phoneNumber null, so the property returns an empty
                    // string.
                    switch ((int)((ComboBoxItem)ComboBoxPhone.SelectedItem).Tag)
                    {
                        case 1:
                            phoneNumber = callingPerson.Tel;
                            break;
                        case 2:
                            phoneNumber = callingPerson.Tel2;
                            break;
                        case 3:
                            phoneNumber = callingPerson.Mobile;
                            break;
                    }
                }
                return phoneNumber == null ? String.Empty : phoneNumber;
            }
        }

        /// <summary>
        /// Tells Window_Closing that no save question is needed. It is set by a successful Save and
        /// also right after a new customer, supplier or crew member has been created from this
        /// window.
        /// </summary>
        private bool _saved = false;
        public bool Saved { get { return _saved; } }
        /// <summary>
        /// Becomes true once NewDetailsFromUser_Click has inserted a new entry header. From then
        /// on, a category with LockDetailsUntilNewEntry no longer makes the details box read-only
        /// in ComboBoxCategory_SelectionChanged.
        /// </summary>
        private bool _newEntryCreated = false;
        /// <summary>
        /// Instance commands. HandleCommandBindings binds each one to its Executed and CanExecute
        /// handlers and attaches it to a button or image.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        public RoutedCommand CommandNewPersonUser = new RoutedCommand();
        public RoutedCommand CommandNewAssignment = new RoutedCommand();

        public RoutedCommand CommandChoosePerson = new RoutedCommand();
        public RoutedCommand CommandChoosePhonePerson = new RoutedCommand();
        public RoutedCommand CommandNewPerson = new RoutedCommand();
        public RoutedCommand CommandNewCustomer = new RoutedCommand();
        public RoutedCommand CommandNewSupplier = new RoutedCommand();
        public RoutedCommand CommandNewCrew = new RoutedCommand();
        public RoutedCommand CommandEditPerson = new RoutedCommand();

        public RoutedCommand CommandChooseProcess = new RoutedCommand();
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandEditProcessSupplierSelection = new RoutedCommand();
        public RoutedCommand CommandChooseProcess2 = new RoutedCommand();
        public RoutedCommand CommandEditProcess2 = new RoutedCommand();
        public RoutedCommand CommandChooseArticleSummary = new RoutedCommand();
        public RoutedCommand CommandEditArticleSummary = new RoutedCommand();
        public RoutedCommand CommandChooseArticle = new RoutedCommand();
        public RoutedCommand CommandEditArticle = new RoutedCommand();

        public RoutedCommand CommandAnswerSender = new RoutedCommand();
        public RoutedCommand CommandMoveReminderPlus15Minutes = new RoutedCommand();
        public RoutedCommand CommandMoveReminderPlusOneHour = new RoutedCommand();
        public RoutedCommand CommandMoveReminderPlusOneDay = new RoutedCommand();

        /// <summary>
        /// CommandPhoneCall and CommandNewDetailsFromUser are static, so every open window shares
        /// the same command objects, while each window adds its own binding to its own
        /// CommandBindings.
        /// </summary>
        public static RoutedCommand CommandPhoneCall = new RoutedCommand();

        public static RoutedCommand CommandNewDetailsFromUser = new RoutedCommand();

        public RoutedCommand CommandClearLock = new RoutedCommand();

        /// <summary>
        /// Maps command names to commands. It is filled in HandleCommandBindings and handed to
        /// ResourcesContextMenu. InitializeContextMenu reads the key CommandNewDetailsFromUser from
        /// it, so HandleCommandBindings has to run first.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection;

        private bool _isInitialized;

        /// <summary>
        /// Synchronizing-log access object created in InitializeWindowLock. LockWindow and
        /// ReleaseWindow use it to lock and unlock CurrentReminder.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;

        /// <summary>
        /// Builds a new, not yet stored reminder of the given type, optionally linked to a parent
        /// reminder and a mail. The current user is its creator, last modifier and only assignee.
        /// Initialize runs while CurrentReminder is still null, and AugmentForm is never called, so
        /// this path takes no lock. The period defaults to now until now plus 15 minutes, for
        /// example 14:00 to 14:15.
        /// </summary>
        public NewReminderHandler(Window owner, DataCollection dataCollection, ReminderType type, Reminder parent = null, Mail mail = null)
        {
            Initialize(owner, dataCollection);

            CurrentReminder = new Reminder(type);
            CurrentReminder.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            CurrentReminder.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            CurrentReminder.ParentReminder = parent;
            CurrentReminder.Mail = mail;
            // The reminder is marked loaded but not stored. Save therefore leaves HasChanged
            // alone, and TabControl_SelectionChanged saves it before the related reminders are
            // shown.
            CurrentReminder.IsLoaded = true;
            CurrentReminder.IsStored = false;
            TextBoxSender.Text = _dataCollection.CurrentUser.Name;
            CurrentReminder.ForPersonUsers.Add(dataCollection.CurrentUser);
            // Shows the current user as the preselected assignee in the tag cloud.
            AugmentFormPersonUsers(CurrentReminder.ForPersonUsers, CurrentReminder.ForPersonUserGroups);
            DateTimePickerReminder.SetTime(DateTime.Now);
            DateTimePickerReminderEnd.SetTime(DateTime.Now.AddMinutes(15));
        }

        /// <summary>
        /// Replaces the assignee selection with the process agent only, or clears it when
        /// the agent has no name. The person is looked up in AllPersons by the process person's
        /// SourceHashcode, and process.Person is passed as the alternate contact.
        /// </summary>
        public void SetValuesFromProcess(DataCollection dataCollection, Process process)
        {
            _process = process;
            PersonUser personUserAgent = null;

            if (process.Agent != null && !String.IsNullOrEmpty(process.Agent.Name))
            {
                personUserAgent = dataCollection.PersonUser[process.Agent.SourceHashcode];
            }

            Person person = null;
            if (process.Person != null)
            {
                // The agent and the person are both looked up by the SourceHashcode of the
                // process's own copies, to find the matching entries in the data collection.
                person = dataCollection.AllPersons[process.Person.SourceHashcode];
            }

            AugmentFormPersonUsers(personUserAgent != null ? new List<PersonUser>() { personUserAgent } : new List<PersonUser>(), new List<PersonUserGroup>());
            AugmentFormPerson(person, process.Person);
            AugmentFormProcess(process);
            RefreshHistory();
        }

        /// <summary>
        /// Shows the given person as both company and contact and clears any alternate contact.
        /// </summary>
        public void SetValuesFromPerson(DataCollection dataCollection, Person person)
        {
            AugmentFormPerson(person);
        }

        /// <summary>
        /// Edits an existing reminder. CurrentReminder is set before Initialize so that
        /// TranslateControls can pick the notification or reminder tab caption from its type.
        /// AugmentForm then takes the lock and fills the form.
        /// </summary>
        public NewReminderHandler(Window owner, DataCollection dataCollection, Reminder reminder)
        {
            CurrentReminder = reminder;
            Initialize(owner, dataCollection);
            AugmentForm(CurrentReminder);
        }

        /// <summary>
        /// Binds each routed command to its Executed and, where present, CanExecute handler, and
        /// attaches the command to its button or image. It also registers the new-person and
        /// new-detail commands in _commandCollection, hooks the process-creation callbacks and adds
        /// keyboard shortcuts. Initialize calls it once; calling it again would add duplicate keys
        /// to _commandCollection and throw.
        /// </summary>
        public void HandleCommandBindings()
        {
            _commandCollection = new Dictionary<string, RoutedCommand>();

            CommandBinding comSave = new CommandBinding(CommandSave, ButtonSave_Click, CanSave);
            SaveButton.Command = CommandSave;
            this.CommandBindings.Add(comSave);

            CommandBinding comCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CancelButton.Command = CommandCancel;
            this.CommandBindings.Add(comCancel);

            CommandBinding comNewPersonUser = new CommandBinding(CommandNewPersonUser, ButtonNewPersonUser_Click, CanCreatePersonUser);
            this.CommandBindings.Add(comNewPersonUser);
            this.ButtonNewPersonUser.Command = CommandNewPersonUser;

            CommandBinding comNewAssignment = new CommandBinding(CommandNewAssignment, ButtonNewAssignment_Click, CanCreateAssignment);
            this.CommandBindings.Add(comNewAssignment);
            this.ButtonNewAssignment.Command = CommandNewAssignment;

            CommandBinding comChoosePerson = new CommandBinding(CommandChoosePerson, this.ButtonChoosePerson_Click, CanReadPerson);
            this.CommandBindings.Add(comChoosePerson);
            this.ImageChoosePerson.Command = CommandChoosePerson;

            CommandBinding comEditPerson = new CommandBinding(CommandEditPerson, ImageEditPerson_Click, CanEditPerson);
            this.CommandBindings.Add(comEditPerson);
            this.ImageEditPerson.Command = CommandEditPerson;

            CommandBinding comChooseProcess = new CommandBinding(CommandChooseProcess, ImageChooseProcess_Click, CanReadProcess);
            this.CommandBindings.Add(comChooseProcess);
            this.ImageChooseProcess.Command = CommandChooseProcess;

            CommandBinding comEditProcess = new CommandBinding(CommandEditProcess, ImageEditProcess_Click, CanEditProcess);
            this.CommandBindings.Add(comEditProcess);
            this.ImageEditProcess.Command = CommandEditProcess;

            CommandBinding comEditProcessSupplierSelection = new CommandBinding(CommandEditProcessSupplierSelection, ImageEditProcessSupplierSelection_Click, CanEditProcess);
            this.CommandBindings.Add(comEditProcessSupplierSelection);
            this.ImageEditProcessSupplierSelection.Command = CommandEditProcessSupplierSelection;

            CommandBinding comChooseProcess2 = new CommandBinding(CommandChooseProcess2, ImageChooseProcess2_Click, CanReadProcess2);
            this.CommandBindings.Add(comChooseProcess2);
            this.ImageChooseProcess2.Command = CommandChooseProcess2;

            CommandBinding comEditProcess2 = new CommandBinding(CommandEditProcess2, ImageEditProcess2_Click, CanEditProcess2);
            this.CommandBindings.Add(comEditProcess2);
            this.ImageEditProcess2.Command = CommandEditProcess2;

            CommandBinding comChooseArticleSummary = new CommandBinding(CommandChooseArticleSummary, ImageChooseArticleSummary_Click, CanReadArticleSummary);
            this.CommandBindings.Add(comChooseArticleSummary);
            this.ImageChooseArticleSummary.Command = CommandChooseArticleSummary;

            CommandBinding comEditArticleSummary = new CommandBinding(CommandEditArticleSummary, ImageEditArticleSummary_Click, CanEditArticleSummary);
            this.CommandBindings.Add(comEditArticleSummary);
            this.ImageEditArticleSummary.Command = CommandEditArticleSummary;

            CommandBinding comChooseArticle = new CommandBinding(CommandChooseArticle, ImageChooseArticle_Click, CanReadArticle);
            this.CommandBindings.Add(comChooseArticle);
            this.ImageChooseArticle.Command = CommandChooseArticle;

            CommandBinding comEditArticle = new CommandBinding(CommandEditArticle, ImageEditArticle_Click, CanEditArticle);
            this.CommandBindings.Add(comEditArticle);
            this.ImageEditArticle.Command = CommandEditArticle;

            CommandBinding comAnswerSender = new CommandBinding(CommandAnswerSender, CommandAnswerSender_Executed, CanAnswerSender);
            this.CommandBindings.Add(comAnswerSender);
            this.ButtonAnswerSender.Command = CommandAnswerSender;

            CommandBinding comMoveReminderPlus15Minutes = new CommandBinding(CommandMoveReminderPlus15Minutes, CommandMoveReminderPlus15Minutes_Executed);
            this.CommandBindings.Add(comMoveReminderPlus15Minutes);
            this.ButtonPlus15Minutes.Command = CommandMoveReminderPlus15Minutes;

            CommandBinding comMoveReminderPlusOneHour = new CommandBinding(CommandMoveReminderPlusOneHour, CommandMoveReminderPlusOneHour_Executed);
            this.CommandBindings.Add(comMoveReminderPlusOneHour);
            this.ButtonPlusOneHour.Command = CommandMoveReminderPlusOneHour;

            CommandBinding comMoveReminderPlusOneDay = new CommandBinding(CommandMoveReminderPlusOneDay, CommandMoveReminderPlusOneDay_Executed);
            this.CommandBindings.Add(comMoveReminderPlusOneDay);
            this.ButtonPlusOneDay.Command = CommandMoveReminderPlusOneDay;

            CommandBinding comNewCustomer = new CommandBinding(CommandNewCustomer, this.NewCustomerButton_Click, CanCreateCustomer);
            this.CommandBindings.Add(comNewCustomer);
            // The names added here are the keys ResourcesContextMenu and InitializeContextMenu use
            // to find these commands.
            _commandCollection.Add("CommandNewCustomer", CommandNewCustomer);
            this.DropDownButtonThinNewPerson.NewCustomerButton.Command = CommandNewCustomer;

            CommandBinding comNewSupplier = new CommandBinding(CommandNewSupplier, this.NewSupplierButton_Click, CanCreateSupplier);
            this.CommandBindings.Add(comNewSupplier);
            _commandCollection.Add("CommandNewSupplier", CommandNewSupplier);
            this.DropDownButtonThinNewPerson.NewSupplierButton.Command = CommandNewSupplier;

            CommandBinding comNewCrew = new CommandBinding(CommandNewCrew, this.NewCrewButton_Click, CanCreateCrew);
            this.CommandBindings.Add(comNewCrew);
            _commandCollection.Add("CommandNewCrew", CommandNewCrew);
            this.DropDownButtonThinNewPerson.NewCrewButton.Command = CommandNewCrew;

            CommandBinding comCommandPhoneCall = new CommandBinding(CommandPhoneCall, CommandPhoneCallExecute, CanCall);
            this.CommandBindings.Add(comCommandPhoneCall);
            ButtonPhone.Command = CommandPhoneCall;

            CommandBinding comNewDetailsFromUser = new CommandBinding(CommandNewDetailsFromUser, NewDetailsFromUser_Click, CanNewDetail);
            this.CommandBindings.Add(comNewDetailsFromUser);
            _commandCollection.Add("CommandNewDetailsFromUser", CommandNewDetailsFromUser);
            ButtonNewDetailsFromUser.Command = CommandNewDetailsFromUser;


            // ButtonNewProcess and ButtonNewProcess2 call these handlers with the new Process as
            // sender, which fills the first or second process slot.
            ButtonNewProcess.OnProcessCreated = new RoutedEventHandler(OnProcessCreated);
            ButtonNewProcess2.OnProcessCreated = new RoutedEventHandler(OnProcess2Created);

            // Ctrl+S and Ctrl+Return both save, Escape cancels and Ctrl+N inserts a new details
            // entry.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
            Auxiliaries.AddKeyGesture(this, Key.N, ModifierKeys.Control, CommandNewDetailsFromUser);
        }

        /// <summary>
        /// Creating a user needs the CREATE right on AGENT. This handler and the following
        /// CanExecute handlers ask UserRightsController with the current user's combined rights
        /// mask.
        /// </summary>
        private void CanCreatePersonUser(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "AGENT",
                "CREATE");
        }

        /// <summary>
        /// Choosing a person is allowed when the user may read at least one of customers, suppliers
        /// or crew.
        /// </summary>
        private void CanReadPerson(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "CUSTOMER",
                "READ")
                || UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "SUPPLIER",
                "READ")
                || UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "CREW",
                "READ");
        }

        private void CanCreateCustomer(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "CUSTOMER",
                "CREATE");
        }

        private void CanCreateSupplier(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "SUPPLIER",
                "CREATE");
        }

        private void CanCreateCrew(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "CREW",
                "CREATE");
        }

        /// <summary>
        /// Editing needs a selected person whose PersonType value is CUSTOMER, SUPPLIER or CREW and
        /// the EDIT right for that same type. Any other person type disables the command.
        /// </summary>
        private void CanEditPerson(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (_selectedPerson != null
                && ((_selectedPerson.PersonType.Value == "CUSTOMER" && UserRightsController.ProoveUserRight(
                    _dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask,
                    "CUSTOMER",
                    "EDIT"))
                || (_selectedPerson.PersonType.Value == "SUPPLIER" && UserRightsController.ProoveUserRight(
                    _dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask,
                    "SUPPLIER",
                    "EDIT"))
                || (_selectedPerson.PersonType.Value == "CREW" && UserRightsController.ProoveUserRight(
                    _dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask,
                    "CREW",
                    "EDIT"))));
        }

        private void CanReadProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "PROCESS",
                "READ");
        }

        /// <summary>
        /// This check also backs the supplier-selection command, so both need a first process and
        /// the PROCESS EDIT right.
        /// </summary>
        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _process != null && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "PROCESS",
                "EDIT");
        }

        private void CanReadProcess2(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "PROCESS",
                "READ");
        }

        /// <summary>
        /// Same rule as for the first process, applied to the second slot.
        /// </summary>
        private void CanEditProcess2(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _process2 != null && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "PROCESS",
                "EDIT");
        }

        /// <summary>
        /// Article summaries and articles share the Article right area. Editing either one also
        /// requires that something has been picked.
        /// </summary>
        private void CanReadArticleSummary(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.Article,
                "READ");
        }

        private void CanEditArticleSummary(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _articleSummary != null && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.Article,
                "EDIT");
        }

        private void CanReadArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.Article,
                "READ");
        }

        private void CanEditArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _article != null && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.Article,
                "EDIT");
        }

        /// <summary>
        /// Replying needs a known sender who is not the current user. A reply makes the current
        /// user the sender, so the command turns off afterwards.
        /// </summary>
        private void CanAnswerSender(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _reminderCreatedBy != null && _dataCollection.CurrentUser.Hashcode != _reminderCreatedBy.Hashcode;
        }

        private void CanCreateAssignment(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "ASSIGNMENT",
                "CREATE");
        }

        /// <summary>
        /// New details and Save are blocked while IsReadOnly is set, for example when another user
        /// holds the lock.
        /// </summary>
        private void CanNewDetail(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        /// <summary>
        /// Calling needs telephony to be enabled and a non-empty CallingNumber. An exception during
        /// the check is logged, and CanExecute keeps its default of false.
        /// </summary>
        private void CanCall(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                e.CanExecute = TapiController.Configuration.UseTapi && !String.IsNullOrEmpty(CallingNumber);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Shared setup for both constructors. It registers for Reminder deletion events, loads the
        /// XAML, stores the data collection and prepares the lock helper. It fills the category,
        /// client, assignment and status lists and the assignee tag cloud. Translation,
        /// required-field marks and command bindings follow. The context menu comes last because it
        /// reads commands registered in HandleCommandBindings.
        /// </summary>
        private void Initialize(Window owner, DataCollection dataCollection)
        {
            _isInitialized = false;

            // Registered before the window components exist. Window_Closed unregisters the same
            // callback.
            StorableEventDispatcher.RegisterStorableEventCallback(typeof(Reminder), EventType.Deleted, ReminderChanged);

            this.InitializeComponent();
            _dataCollection = dataCollection;
            _configuration = _dataCollection.Configuration;
            _client = dataCollection.Client;
            _owner = owner;

            // Has to run before AugmentForm, because LockWindow uses the _syncLogDao created here.
            InitializeWindowLock();

            this.ComboBoxCategory.ItemsSource = ComboBoxController.CreateNullableSource(dataCollection.ReminderCategories.OrderBy(c => c.Name));

            // Clients are limited to those of the current user. The current client is preselected
            // only when it is among them.
            this.ComboBoxClient.ItemsSource = ComboBoxController.CreateNullableSource(ClientController.GetClientsByPersonUser(dataCollection.CurrentUser));
            if (this.ComboBoxClient.Items.Contains(_dataCollection.CurrentClient))
            {
                this.ComboBoxClient.SelectedItem = _dataCollection.CurrentClient;
            }

            // The tag cloud offers every group and every user as a selectable string. Save later
            // matches the selected strings against ToString of these same objects.
            List<String> personAndGroupIds = new List<String>();
            foreach (PersonUserGroup personUserGroup in _dataCollection.PersonUserGroups)
            {
                personAndGroupIds.Add(personUserGroup.ToString());
            }
            foreach (PersonUser personUser in _dataCollection.PersonUser)
            {
                personAndGroupIds.Add(personUser.ToString());
            }
            TagCloudUserControlAgents.Initialize(_dataCollection, personAndGroupIds);
            this.ComboBoxAssignment.ItemsSource = ComboBoxController.CreateNullableSource(dataCollection.GetAssignments());

            this.ButtonNewProcess.Initialize(this, null, dataCollection);
            this.ButtonNewProcess2.Initialize(this, null, dataCollection);

            // Status starts at the first enum object. AugmentForm overwrites it for stored
            // reminders.
            this.ComboBoxStatus.ItemsSource = IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<ReminderStatus>.GetObjects();
            this.ComboBoxStatus.SelectedIndex = 0;

            this.UserControlNoticesContact.Initialize(_dataCollection, _owner, OwnerType.Person);
            this.UserControlNoticesProcess1.Initialize(_dataCollection, _owner, OwnerType.Process);
            this.UserControlNoticesProcess2.Initialize(_dataCollection, _owner, OwnerType.Process);
            this.TextBoxEmailUserControl.Initialize(dataCollection, true);

            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            SetRequiredFields();
            HandleCommandBindings();

            this.ReminderGridUserControl.Initialize(owner, dataCollection, true);

            InitializeContextMenu();

            // The default for the notice checkbox comes from the user settings. AugmentForm
            // replaces it with the stored reminder's own value.
            CheckBoxReminderToNotice.IsChecked = _dataCollection.IxriNoSettings.ReminderToNotice;

            _isInitialized = true;
        }

        private void DateTimePickerReminder_DateTimeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds the details box menu from the text menu of ResourcesContextMenu and appends an
        /// entry that runs the new-detail command on TextBoxDetails. Its gesture text is the
        /// translated Ctrl label plus N.
        /// </summary>
        private void InitializeContextMenu()
        {
            ResourcesContextMenu resourcesContextMenu = new CyraRex.ContextMenu.ResourcesContextMenu(DataCollection.CurrentInstance, _commandCollection);

            MenuItem newDetailsFromUserMenuItem = new MenuItem();
            newDetailsFromUserMenuItem.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
            newDetailsFromUserMenuItem.Header = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ContextMenuNewDetailsFromUser");
            newDetailsFromUserMenuItem.Command = _commandCollection["CommandNewDetailsFromUser"];
            newDetailsFromUserMenuItem.CommandTarget = this.TextBoxDetails;
            newDetailsFromUserMenuItem.InputGestureText = _dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N";

            System.Windows.Controls.ContextMenu contextMenu = resourcesContextMenu.GetContextMenuText(TextBoxDetails);
            contextMenu.Items.Add(newDetailsFromUserMenuItem);

            TextBoxDetails.ContextMenu = contextMenu;
        }

        /// <summary>
        /// Callback for deleted Reminder events. When the deleted object is this window's reminder,
        /// the status box shows its current ReminderStatus; events for other reminders are ignored.
        /// </summary>
        private void ReminderChanged(object arg1, StorableEventArgs arg2)
        {
            if (arg2.Storable == CurrentReminder)
            {
                ComboBoxStatus.SelectedItem = CurrentReminder.ReminderStatus;
            }
        }

        /// <summary>
        /// Read by CanSave, CanNewDetail and Window_Closing.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Sets IsReadOnly, which on its own blocks Save and new details through their CanExecute
        /// handlers. The input controls, the info notice and the Save and Cancel buttons change
        /// only when isReadOnly is true and a message is given, as LockWindow does when another
        /// user holds the lock.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, String readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            if (isReadOnly && !String.IsNullOrEmpty(readOnlyMessage))
            {
                this.DateTimePickerReminder.IsEnabled = !isReadOnly;
                this.DateTimePickerReminderEnd.IsEnabled = !isReadOnly;
                this.TextBoxSubject.IsReadOnly = isReadOnly;
                this.ComboBoxCategory.IsEnabled = !isReadOnly;
                this.ComboBoxClient.IsEnabled = !isReadOnly;
                this.TagCloudUserControlAgents.IsEnabled = !isReadOnly;
                this.TextBoxPerson.IsReadOnly = isReadOnly;
                this.ComboBoxPhone.IsEnabled = !isReadOnly;
                this.ComboBoxAssignment.IsEnabled = !isReadOnly;
                this.TextBoxDetails.IsReadOnly = isReadOnly;
                this.ButtonNewDetailsFromUser.IsEnabled = !isReadOnly;
                this.ComboBoxStatus.IsEnabled = !isReadOnly;

                if (isReadOnly && !String.IsNullOrEmpty(readOnlyMessage))
                {
                    LabelInfoNotice.Content = readOnlyMessage;
                    this.GridInfoNotice.Visibility = Visibility.Visible;
                }
                else
                {
                    this.GridInfoNotice.Visibility = Visibility.Collapsed;
                }

                SaveButton.IsEnabled = !isReadOnly;
                CancelButton.IsEnabled = !isReadOnly;
            }
        }

        /// <summary>
        /// Sets captions, labels, button texts and tooltips from translation codes. The general tab
        /// caption depends on whether CurrentReminder is a notification; when CurrentReminder is
        /// still null, the reminder caption is used.
        /// </summary>
        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleReminderHandler");

            if (CurrentReminder != null && CurrentReminder.ReminderType == ReminderType.Notification)
            {
                _controlTranslator.TranslateTabItem(this.TabReminderGeneral, "TabReminderNotification");
            }
            else
            {
                _controlTranslator.TranslateTabItem(this.TabReminderGeneral, "TabReminderReminder");
            }

            _controlTranslator.TranslateTabItem(this.TabReminderRelatedReminders, "TabReminderRelations");
            _controlTranslator.TranslateLabel(LabelEmail, "FormEmail");
            _controlTranslator.TranslateLabel(LabelDate, "FormDate");
            _controlTranslator.TranslateLabel(LabelDateEnd, "FormDateEnd");
            _controlTranslator.TranslateLabel(LabelSender, "FormSender");
            ButtonAnswerSender.Text = _controlTranslator.TranslateCode("ButtonReply");
            ButtonPlus15Minutes.Text = _controlTranslator.TranslateCode("ButtonPlus15Minutes");
            ButtonPlus15Minutes.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonPlus15Minutes");
            ButtonPlusOneHour.Text = _controlTranslator.TranslateCode("ButtonPlusOneHour");
            ButtonPlusOneHour.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonPlusOneHour");
            ButtonPlusOneDay.Text = _controlTranslator.TranslateCode("ButtonPlusOneDay");
            ButtonPlusOneDay.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonPlusOneDay");
            _controlTranslator.TranslateLabel(LabelSubject, "FormSubject");
            _controlTranslator.TranslateLabel(LabelCategory, "FormReminderCategory");
            _controlTranslator.TranslateLabel(LabelChanged, "FormDateChanged");
            _controlTranslator.TranslateLabel(LabelPersonUser, "FormUserGroups");
            _controlTranslator.TranslateLabel(LabelClient, "FormClient");
            _controlTranslator.TranslateLabel(LabelPerson, "FormCompany");
            _controlTranslator.TranslateLabel(LabelAlternateContact, "FormContact");
            _controlTranslator.TranslateLabel(LabelPhone, "FormTel");
            _controlTranslator.TranslateLabel(LabelAssignment, "FormAssignment");
            _controlTranslator.TranslateLabel(LabelProcess, "FormProcess");
            // The supplier-selection label and the second process label both reuse the process
            // caption.
            _controlTranslator.TranslateLabel(LabelProcessSupplierSelection, "FormProcess");
            _controlTranslator.TranslateLabel(LabelProcess2, "FormProcess");
            _controlTranslator.TranslateLabel(LabelArticleSummary, "FormArticleSummary");
            _controlTranslator.TranslateLabel(LabelArticle, "FormArticle");
            _controlTranslator.TranslateLabel(LabelDetails, "FormReminderDetails");
            _controlTranslator.TranslateLabel(LabelStatus, "FormStatus");
            _controlTranslator.TranslateTextBlock(TextReminderToNotice, "FormReminderToNotice");
            _controlTranslator.TranslateLabel(LabelHistory, "FormNotices");
            _controlTranslator.TranslateButton(ButtonNewDetailsFromUser, "GridNewDetailsFromUser");
            _controlTranslator.TranslateTextBlock(TabItemTextContact, "GridContact");
            _controlTranslator.TranslateTextBlock(TabItemTextProcess1, "GridProcess");
            _controlTranslator.TranslateTextBlock(TabItemTextProcess2, "GridProcess2");

            CheckBoxHistoryContact.ToolTip = _controlTranslator.TranslateCode("ToolTipNoticeHistorySummary");
            CheckBoxHistoryProcess1.ToolTip = _controlTranslator.TranslateCode("ToolTipNoticeHistorySummary");
            CheckBoxHistoryProcess2.ToolTip = _controlTranslator.TranslateCode("ToolTipNoticeHistorySummary");

            _controlTranslator.TranslateButton(DropDownButtonThinNewPerson.NewCustomerButton, "GridCustomer");
            _controlTranslator.TranslateButton(DropDownButtonThinNewPerson.NewSupplierButton, "GridSupplier");
            _controlTranslator.TranslateButton(DropDownButtonThinNewPerson.NewCrewButton, "GridCrew");
            _controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            _controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
        }

        /// <summary>
        /// Marks the category label through the required-field settings for the Reminder owner type
        /// and the ReminderCategory field. Validate checks the same owner type and field name.
        /// </summary>
        private void SetRequiredFields()
        {
            RequiredFieldValidationController.SetLabelRequiredField(LabelCategory, OwnerType.Reminder, "ReminderCategory");
        }

        /// <summary>
        /// Collects every problem instead of stopping at the first: an empty subject, no start or
        /// no end, a start after the end, and a required category left empty. Each problem adds a
        /// translated line to errorMessage, and the result is false if any check failed. For
        /// example, a start of 10:00 with an end of 09:45 adds the start-after-end line.
        /// </summary>
        private bool Validate(ref string errorMessage)
        {
            bool valid = true;
            StringBuilder sb = new StringBuilder();

            if (String.IsNullOrEmpty(TextBoxSubject.Text))
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidSubject"));
                valid = false;
            }

            if (DateTimePickerReminder == null || DateTimePickerReminder.GetDateTime() == null)
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDate"));
                valid = false;
            }
            if (DateTimePickerReminderEnd == null || DateTimePickerReminderEnd.GetDateTime() == null)
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDateEnd"));
                valid = false;
            }

            DateTime? dateTime = DateTimePickerReminder.GetDateTime();
            DateTime? dateTimeEnd = DateTimePickerReminderEnd.GetDateTime();

            // Compared only when both dates exist, so an empty picker yields just its own message.
            if (dateTime.HasValue && dateTimeEnd.HasValue && dateTime.Value > dateTimeEnd.Value)
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDateStartBiggerEnd"));
                valid = false;
            }

            RequiredFieldValidationController.ValidateRequiredField(this.ComboBoxCategory.SelectedItem as ReminderCategory, OwnerType.Reminder, "ReminderCategory", ref sb, ref valid);

            errorMessage = sb.ToString();

            return valid;
        }

        /// <summary>
        /// Loads a stored reminder into the form while a loading splash is shown. It first tries to
        /// lock the reminder. It then fills sender, assignees, client, category, dates, person and
        /// contact, phone choice, assignment, processes, articles, details and status. Finally it
        /// adapts the layout to the completion condition.
        /// </summary>
        private void AugmentForm(Reminder reminder)
        {
            // Runs before any field is filled, so a lock held by someone else has already made the
            // form read-only.
            LockWindow();

            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Loading);
            ReminderGridUserControl.AugmentControl(CurrentReminder);

            if (!String.IsNullOrEmpty(reminder.CreatedByHashcode))
            {
                // The sender is resolved from the creator hashcode. If the lookup returns null,
                // the sender box stays empty and the reply command stays disabled.
                _reminderCreatedBy = _dataCollection.GetPersonUser(reminder.CreatedByHashcode);
                TextBoxSender.Text = _reminderCreatedBy?.Name;
            }

            AugmentFormPersonUsers(reminder.ForPersonUsers, reminder.ForPersonUserGroups);

            this.ComboBoxClient.SelectedItem = reminder.Client;
            this.ComboBoxCategory.SelectedItem = reminder.ReminderCategory;
            // A category that locks details makes the box read-only until NewDetailsFromUser_Click
            // adds a new entry.
            if (reminder.ReminderCategory != null && reminder.ReminderCategory.LockDetailsUntilNewEntry)
            {
                this.TextBoxDetails.IsReadOnly = true;
            }
            this.TextBoxChanged.Text = reminder.Changed.ToString("yyyy-MM-dd HH:mm");
            this.TextBoxSubject.Text = reminder.Subject;

            // Empty dates default as for a new reminder: the start is now and the end is 15
            // minutes later.
            if (reminder.Date != null)
            {
                DateTimePickerReminder.SetDateTime((DateTime)reminder.Date);
            }
            else
            {
                DateTimePickerReminder.SetDateTime(DateTime.Now);
            }

            if (reminder.DateEnd != null)
            {
                DateTimePickerReminderEnd.SetDateTime((DateTime)reminder.DateEnd);
            }
            else
            {
                DateTimePickerReminderEnd.SetDateTime(DateTime.Now.AddMinutes(15));
            }

            // AugmentFormPerson clears _alternateContact, so the stored alternate contact is
            // applied afterwards and its phone numbers replace the person's list.
            AugmentFormPerson(reminder.Person);
            if (reminder.AlternateContact != null)
            {
                _alternateContact = reminder.AlternateContact;
                TextBoxAlternateContact.Text = reminder.AlternateContact.FirstnameLastname;
                ComboBoxPhone.Items.Clear(); // Used for Refresh, see AugmentFormPerson()
                AddItemsForPhoneComboBox(reminder.AlternateContact);
            }
            // Runs after the phone list is final. It selects the first entry whose text contains
            // the stored number; otherwise the first entry stays selected.
            SelectPhoneNumber(reminder);
            this.ComboBoxAssignment.SelectedItem = reminder.Assignment;
            // AugmentFormProcess also refreshes the notice history. The second process is set
            // directly, without a refresh of its own.
            AugmentFormProcess(reminder.Process);

            if (reminder.Process2 != null)
            {
                _process2 = reminder.Process2;
                this.TextBoxProcess2.Text = reminder.Process2.ToString();
            }
            // Articles are kept in the reminder by hashcode and looked up in the data collection.
            // The null-conditional text handles a lookup that yields null.
            if (!String.IsNullOrEmpty(reminder.ArticleSummaryHashcode))
            {
                _articleSummary = _dataCollection.ArticleSummaries[reminder.ArticleSummaryHashcode];
                this.TextBoxArticleSummary.Text = _articleSummary?.ToString();
            }
            if (!String.IsNullOrEmpty(reminder.ArticleHashcode))
            {
                _article = _dataCollection.ArticleInstances[reminder.ArticleHashcode];
                this.TextBoxArticle.Text = _article?.NameAndNumber;
            }

            TextBoxDetails.Text = reminder.Details;
            ComboBoxStatus.SelectedItem = reminder.ReminderStatus;

            // When the reminder completes on a release status change, the default layout is hidden
            // and a supplier-selection row for the first process is shown. A stored reminder that
            // completes on granted process access instead shows the action button handled by
            // ButtonAction_Click.
            if (reminder.CompletionCondition == ReminderAutomaticCompletionCondition.ReleaseStatusChanged)
            {
                DefaultUI.Visibility = Visibility.Collapsed;
                LabelProcessSupplierSelection.Visibility = Visibility.Visible;
                TextBoxProcessSupplierSelection.Visibility = Visibility.Visible;
                ImageEditProcessSupplierSelection.Visibility = Visibility.Visible;
                TextBoxProcessSupplierSelection.Text = _process?.ToString();
            }
            else if (reminder.CompletionCondition == ReminderAutomaticCompletionCondition.GrantProcessAccess && reminder.IsStored)
            {
                ButtonAction.Visibility = Visibility.Visible;
                ButtonAction.ButtonType = IxriNo.Visuals.Models.Enums.ButtonType.OrangeBlack;
                ButtonAction.Text = _dataCollection.GetTranslation("GrantAccessAndFinishReminder");
            }

            this.CheckBoxReminderToNotice.IsChecked = reminder.ReminderToNotice;

            SplashScreenFactory.StopSplashScreen(true, this);
        }

        /// <summary>
        /// Builds the list of ToString texts of the given users and groups and hands it to the tag
        /// cloud as its selection. Null collections count as empty.
        /// </summary>
        private void AugmentFormPersonUsers(IEnumerable<PersonUser> personUsers, IEnumerable<PersonUserGroup> personUserGroups)
        {
            List<String> personAndGroupIds = new List<String>();
            if (personUsers != null)
            {
                foreach (PersonUser personUser in personUsers)
                {
                    personAndGroupIds.Add(personUser.ToString());
                }
            }
            if (personUserGroups != null)
            {
                foreach (PersonUserGroup personUserGroup in personUserGroups)
                {
                    personAndGroupIds.Add(personUserGroup.ToString());
                }
            }
            TagCloudUserControlAgents.AugmentControl(personAndGroupIds);
        }

        /// <summary>
        /// Sets the first process and its text and refreshes the history. A null process leaves the
        /// previous process in place.
        /// </summary>
        private void AugmentFormProcess(Process process)
        {
            if (process != null)
            {
                _process = process;
                this.TextBoxProcess.Text = process.ToString();
                RefreshHistory();
            }
        }

        /// <summary>
        /// Skipped when the stored number is empty or matches no entry in the list.
        /// </summary>
        private void SelectPhoneNumber(Reminder reminder)
        {
            if (!String.IsNullOrEmpty(reminder.PhoneNumber) && CollectionContainsPhoneNumber(reminder.PhoneNumber))
            {
                this.ComboBoxPhone.SelectedItem = GetPhoneNumberInComboBox(reminder.PhoneNumber);
            }
        }

        /// <summary>
        /// Shows the company from person, but contact name, email, phone list and the process
        /// buttons use alternateContact when one is given. When alternateContact is null,
        /// _alternateContact is cleared.
        /// </summary>
        private void AugmentFormPerson(Person person, Person alternateContact = null)
        {
            // A null person changes nothing, so the previous selection and phone list stay.
            if (person != null)
            {
                _selectedPerson = person;
                this.TextBoxPerson.Text = person.Company;
                Person person_in_form = person;
                _alternateContact = alternateContact;
                if (alternateContact != null)
                {
                    person_in_form = alternateContact;
                }
                TextBoxAlternateContact.Text = person_in_form.FirstnameLastname;
                TextBoxEmailUserControl.Email = person_in_form.Email;
                TextBoxEmailUserControl.CurrentPerson = person_in_form;
                // AddItemsForPhoneComboBox only appends, so the list is cleared first to keep two
                // people's numbers from mixing.
                ComboBoxPhone.Items.Clear(); // Used for Refresh
                AddItemsForPhoneComboBox(person_in_form);
                // New processes created from this window are preset with the contact when one is
                // given, else with the company.
                if (alternateContact == null)
                {
                    ButtonNewProcess.Augment(person);
                    ButtonNewProcess2.Augment(person);
                }
                else
                {
                    ButtonNewProcess.Augment(alternateContact);
                    ButtonNewProcess2.Augment(alternateContact);
                }
                RefreshHistory();
            }
        }

        private bool CollectionContainsPhoneNumber(String input)
        {
            return GetPhoneNumberInComboBox(input) != null;
        }

        /// <summary>
        /// Finds the first item whose text contains the number. Items read as a translated label, a
        /// space and the number, so a substring match is used rather than equality. Returns null
        /// when the list is empty or nothing matches.
        /// </summary>
        private ComboBoxItem GetPhoneNumberInComboBox(String input)
        {
            ComboBoxItem found_item = null;
            if (this.ComboBoxPhone.Items.Count > 0)
            {
                foreach (ComboBoxItem item in this.ComboBoxPhone.Items)
                {
                    if (((String)item.Content).Contains(input))
                    {
                        found_item = item;
                        break;
                    }
                }
            }
            return found_item;
        }

        /// <summary>
        /// Appends one item for each of Tel, Tel2 and Mobile that PhoneNumberFormatter accepts for
        /// the configured international dialing code, tagged 1, 2 and 3 for CallingNumber. It then
        /// selects the first item. Invalid numbers are left out, so a person with only a valid
        /// mobile gets one item, tagged 3.
        /// </summary>
        public void AddItemsForPhoneComboBox(Person person)
        {
            if (PhoneNumberFormatter.IsValidPhoneNumber(person.Tel, _dataCollection.Configuration.InternationDialingCode, true))
            {
                ComboBoxPhone.Items.Add(new ComboBoxItem()
                {
                    Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTel") + " " + person.Tel,
                    Tag = 1,
                });
            }

            if (PhoneNumberFormatter.IsValidPhoneNumber(person.Tel2, _dataCollection.Configuration.InternationDialingCode, true))
            {
                ComboBoxPhone.Items.Add(new ComboBoxItem()
                {
                    Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTel2") + " " + person.Tel2,
                    Tag = 2,
                });
            }

            if (PhoneNumberFormatter.IsValidPhoneNumber(person.Mobile, _dataCollection.Configuration.InternationDialingCode, true))
            {
                ComboBoxPhone.Items.Add(new ComboBoxItem()
                {
                    Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormMobile") + " " + person.Mobile,
                    Tag = 3,
                });
            }

            ComboBoxPhone.SelectedIndex = 0;
            return;
        }

        /// <summary>
        /// Opens the person chooser modally. Only a saved choice that has a person updates the
        /// form, and the chooser's alternate contact is passed along with it.
        /// </summary>
        private void ButtonChoosePerson_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonChooseHandler personChooseHandler = new PersonChooseHandler(_dataCollection);
                personChooseHandler.Owner = this;
                personChooseHandler.ShowDialog();
                if (personChooseHandler.Saved)
                {
                    if (personChooseHandler.CurrentPerson != null)
                    {
                        AugmentFormPerson(personChooseHandler.CurrentPerson, personChooseHandler.AlternateContact);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Creates a customer in a modal person dialog. After saving, the new person is shown and
        /// _saved is set, so closing this window no longer asks to save.
        /// </summary>
        private void NewCustomerButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonHandler personnewReminderHandler = new PersonHandler(_dataCollection, PersonType.Customer, null);
                personnewReminderHandler.Owner = this;
                personnewReminderHandler.ShowDialog();
                if (personnewReminderHandler.Saved)
                {
                    AugmentFormPerson(personnewReminderHandler.CurrentPerson);
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same as for customers, with the supplier type.
        /// </summary>
        private void NewSupplierButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonHandler personnewReminderHandler = new PersonHandler(_dataCollection, PersonType.Supplier, null);
                personnewReminderHandler.Owner = this;
                personnewReminderHandler.ShowDialog();
                if (personnewReminderHandler.Saved)
                {
                    AugmentFormPerson(personnewReminderHandler.CurrentPerson);
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same as for customers, with the crew type.
        /// </summary>
        private void NewCrewButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonHandler personnewReminderHandler = new PersonHandler(_dataCollection, PersonType.Crew, null);
                personnewReminderHandler.Owner = this;
                personnewReminderHandler.ShowDialog();
                if (personnewReminderHandler.Saved)
                {
                    AugmentFormPerson(personnewReminderHandler.CurrentPerson);
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Creates a new user and makes it selectable. After saving, it waits for the store queue
        /// to finish with the new person and writes a creation history entry. The tag cloud is then
        /// rebuilt from all groups and users so the new user appears.
        /// </summary>
        private void ButtonNewPersonUser_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonHandler personnewReminderHandler = new PersonHandler(_dataCollection, PersonType.User, null);
                personnewReminderHandler.Owner = this;
                personnewReminderHandler.ShowDialog();
                if (personnewReminderHandler.Saved)
                {
                    _dataCollection.WaitForQueue(personnewReminderHandler.CurrentPerson);
                    HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Agent, personnewReminderHandler.CurrentPerson);

                    // The current selection is read before Initialize rebuilds the cloud and is
                    // reapplied afterwards, together with the new user.
                    List<String> activePersonUsers = TagCloudUserControlAgents.AlreadySelected;
                    activePersonUsers.Add(personnewReminderHandler.CurrentPerson.ToString());
                    List<String> personAndGroupIds = new List<String>();
                    foreach (PersonUserGroup personUserGroup in _dataCollection.PersonUserGroups)
                    {
                        personAndGroupIds.Add(personUserGroup.ToString());
                    }
                    foreach (PersonUser personUser in _dataCollection.PersonUser)
                    {
                        personAndGroupIds.Add(personUser.ToString());
                    }
                    TagCloudUserControlAgents.Initialize(_dataCollection, personAndGroupIds);
                    TagCloudUserControlAgents.AugmentControl(activePersonUsers);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Fetches the person again from the data collection by hashcode and loads it fully before
        /// editing. A saved edit is shown again without an alternate contact.
        /// </summary>
        private void ImageEditPerson_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_selectedPerson != null)
                {
                    Person selectedPerson = _dataCollection.GetPerson(_selectedPerson.Hashcode, true);
                    selectedPerson.Load();
                    PersonHandler personHandler = new PersonHandler(_dataCollection, selectedPerson.PersonType, selectedPerson, false);
                    personHandler.Owner = _owner;
                    personHandler.ShowDialog();

                    if (personHandler.Saved)
                    {
                        AugmentFormPerson(personHandler.CurrentPerson);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sets a new item source and refreshes the item view.
        /// </summary>
        private void AddItemsForComboBox(ComboBox comboBox, System.Collections.IEnumerable items)
        {
            comboBox.ItemsSource = items;
            comboBox.Items.Refresh();
        }

        /// <summary>
        /// After a new assignment is saved, the list is rebuilt from all assignments, and the new
        /// one is selected if it is among them.
        /// </summary>
        private void ButtonNewAssignment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AssignmentHandler assignmentHandler = new AssignmentHandler(_dataCollection);
                assignmentHandler.Owner = _owner;
                assignmentHandler.ShowDialog();
                if (assignmentHandler.Saved)
                {
                    AddItemsForComboBox(this.ComboBoxAssignment, ComboBoxController.CreateNullableSource(_dataCollection.GetAssignments()));
                    if (this.ComboBoxAssignment.Items.Contains(assignmentHandler.Assignment))
                    {
                        this.ComboBoxAssignment.SelectedItem = assignmentHandler.Assignment;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Lets the user pick the first process. With a person selected, the chooser is filtered to
        /// processes whose person's SourceHashcode equals that person's hashcode. A saved choice
        /// goes through SetValuesFromProcess, which may replace the shown person, contact and
        /// assignees with those of the process.
        /// </summary>
        private void ImageChooseProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ProcessChooseHandler processChooseHandler = new ProcessChooseHandler(_dataCollection);
                processChooseHandler.Owner = _owner;

                if (SelectedPerson != null)
                {
                    processChooseHandler.LambdaFilter += (Process p) =>
                    {
                        return p.Person != null && p.Person.SourceHashcode == SelectedPerson.Hashcode;
                    };
                    processChooseHandler.Filter();
                }

                processChooseHandler.ShowDialog();
                if (processChooseHandler.Saved)
                {
                    this.TextBoxProcess.Text = processChooseHandler.CurrentProcess.ToString();
                    this._process = processChooseHandler.CurrentProcess;

                    SetValuesFromProcess(_dataCollection, this._process);
                    RefreshHistory();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the process editor non-modally, so this window stays usable while it is open.
        /// </summary>
        private void ImageEditProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_process != null)
                {
                    ProcessHandler processHandler = new ProcessHandler(_dataCollection, _process);
                    processHandler.Owner = _owner;
                    processHandler.Show();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the supplier selection for the first process non-modally, with the filter for
        /// positions that have an offer but no technical release already checked.
        /// </summary>
        private void ImageEditProcessSupplierSelection_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_process != null)
                {
                    SupplierSelectionHandler supplierSelectionHandler = new SupplierSelectionHandler(_dataCollection, TabManager.GetInstantiatedTabManager());
                    supplierSelectionHandler.AugmentForm(_process);
                    supplierSelectionHandler.ShowPositionsWithOfferWithoutTechnicalRelease.IsChecked = true;
                    supplierSelectionHandler.Owner = _owner;
                    supplierSelectionHandler.Show();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Picks the second process without any person filter. Unlike the first slot, the person
        /// and assignees stay as they are.
        /// </summary>
        private void ImageChooseProcess2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ProcessChooseHandler processChooseHandler = new ProcessChooseHandler(_dataCollection);
                processChooseHandler.Owner = _owner;
                processChooseHandler.ShowDialog();
                if (processChooseHandler.Saved)
                {
                    this.TextBoxProcess2.Text = processChooseHandler.CurrentProcess.ToString();
                    this._process2 = processChooseHandler.CurrentProcess;
                    RefreshHistory();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageEditProcess2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_process2 != null)
                {
                    ProcessHandler processHandler = new ProcessHandler(_dataCollection, _process2);
                    processHandler.Owner = _owner;
                    processHandler.Show();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only the text field and _articleSummary change here; the reminder receives the hashcode
        /// on Save.
        /// </summary>
        private void ImageChooseArticleSummary_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ArticleChooseHandler articleChooseHandler = new ArticleChooseHandler(_dataCollection, ArticleType.GetTypes(false), true, null);
                articleChooseHandler.Owner = _owner;
                articleChooseHandler.ShowDialog();
                if (articleChooseHandler.Saved)
                {
                    this.TextBoxArticleSummary.Text = articleChooseHandler.CurrentSummary.ToString();
                    this._articleSummary = articleChooseHandler.CurrentSummary;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the summary through ArticleHandlerManager with this window as parent.
        /// </summary>
        private void ImageEditArticleSummary_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_articleSummary != null)
                {
                    ArticleHandlerManager.Instance.OpenArticle(this, _dataCollection, _articleSummary);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only the text field and _article change here; the reminder receives the hashcode on
        /// Save.
        /// </summary>
        private void ImageChooseArticle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ArticleChooseHandler articleChooseHandler = new ArticleChooseHandler(_dataCollection, ArticleType.GetTypes(), false, null);
                articleChooseHandler.Owner = _owner;
                articleChooseHandler.ShowDialog();
                if (articleChooseHandler.Saved)
                {
                    this.TextBoxArticle.Text = articleChooseHandler.CurrentArticle.NameAndNumber;
                    this._article = articleChooseHandler.CurrentArticle;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageEditArticle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_article != null)
                {
                    ArticleHandlerManager.Instance.OpenArticle(this, _dataCollection, _article);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sends the reminder back to its sender. The period is reset to now until 15 minutes
        /// later, and the original sender is added to the assignees if absent. A new details entry
        /// is started and the current user becomes the sender, so Save then rewrites
        /// CreatedByHashcode to the current user.
        /// </summary>
        private void CommandAnswerSender_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                DateTimePickerReminder.SetDateTime(DateTime.Now);
                DateTimePickerReminderEnd.SetDateTime(DateTime.Now.AddMinutes(15));

                List<String> activePersonUsers = TagCloudUserControlAgents.AlreadySelected;
                // Compared by ToString text, the same form the tag cloud uses.
                if (!activePersonUsers.Contains(_reminderCreatedBy.ToString()))
                {
                    activePersonUsers.Add(_reminderCreatedBy.ToString());
                    TagCloudUserControlAgents.AugmentControl(activePersonUsers);
                }

                // Called with null arguments, which that handler does not read.
                NewDetailsFromUser_Click(null, null);

                _reminderCreatedBy = _dataCollection.CurrentUser;
                TextBoxSender.Text = _reminderCreatedBy.Name;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Shifts start and end together by 15 minutes; for example, 09:50 to 10:05 becomes 10:05
        /// to 10:20. An empty picker makes Value throw and the exception is logged. With an empty
        /// end, the start has already moved when that happens.
        /// </summary>
        private void CommandMoveReminderPlus15Minutes_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                DateTimePickerReminder.SetDateTime(DateTimePickerReminder.GetDateTime().Value.AddMinutes(15));
                DateTimePickerReminderEnd.SetDateTime(DateTimePickerReminderEnd.GetDateTime().Value.AddMinutes(15));
                return;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same shift as above, by one hour.
        /// </summary>
        private void CommandMoveReminderPlusOneHour_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                DateTimePickerReminder.SetDateTime(DateTimePickerReminder.GetDateTime().Value.AddHours(1));
                DateTimePickerReminderEnd.SetDateTime(DateTimePickerReminderEnd.GetDateTime().Value.AddHours(1));
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same shift as above, by one day.
        /// </summary>
        private void CommandMoveReminderPlusOneDay_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                DateTimePickerReminder.SetDateTime(DateTimePickerReminder.GetDateTime().Value.AddDays(1));
                DateTimePickerReminderEnd.SetDateTime(DateTimePickerReminderEnd.GetDateTime().Value.AddDays(1));
                return;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Runs Save and, only if it succeeds, starts the calendar push through SaveReminder and
        /// closes the window. A failed validation keeps the window open.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save() == true)
                {
                    SaveReminder(CurrentReminder);
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Pushes the reminder to the calendar named in its category when that category has
        /// UseMicrosoftCalendar set. It uses the category's client id, decrypted secret and tenant
        /// id. Errors are logged and shown in a validation popup rather than thrown. A reminder
        /// with no category, or with the option off, completes at once.
        /// </summary>
        public async Task SaveReminder(Reminder reminder)
        {
            if (reminder.ReminderCategory != null && reminder.ReminderCategory.UseMicrosoftCalendar)
            {
                try
                {
                var microsoftCalendarServiceController = new MicrosoftCalendarServiceController(reminder.ReminderCategory.ClientId, reminder.ReminderCategory.ClientSecretDecrypted, reminder.ReminderCategory.TenantId);
                    await microsoftCalendarServiceController.PushReminderToCalendar(reminder.ReminderCategory.UserAccount, reminder.ReminderCategory.CalendarName, reminder);
                }
                catch (Exception ex)
                {
                    ex.Log();
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.GetTranslation("ErrorMessageMicrosoftCalendarIntegrationBroken"));
                }
            }
        }

        /// <summary>
        /// When the form is valid, copies every field into CurrentReminder, stores its notices,
        /// adds it to the reminder collection, stores it, updates cached project reminder values
        /// and returns true. Otherwise it shows the collected errors, switches to the general tab
        /// and returns false without touching CurrentReminder.
        /// </summary>
        private bool Save()
        {
            string validationErrorMessage = null;
            if (Validate(ref validationErrorMessage))
            {
                DateTime? oldDate = CurrentReminder.Date;
                CurrentReminder.Date = (DateTime)DateTimePickerReminder.GetDateTime();
                // The email-sent flag is removed only when the date changed and now lies at least
                // one day ahead. Moving from today 09:00 to three days later removes it; moving to
                // two hours from now keeps it.
                if (CurrentReminder.Date != oldDate && CurrentReminder.Date >= DateTime.Now.AddDays(1))
                {
                    FlagsController.RemoveFlag(CurrentReminder, FlagType.ReminderEmailSent);
                }
                CurrentReminder.DateEnd = (DateTime)DateTimePickerReminderEnd.GetDateTime();
                CurrentReminder.Subject = TextBoxSubject.Text;
                CurrentReminder.ReminderCategory = this.ComboBoxCategory.SelectedItem as ReminderCategory;
                // Assignees are rebuilt by matching the tag cloud texts against ToString of each
                // known user and group. Selected texts that match none of them are dropped.
                CurrentReminder.ForPersonUsers.Clear();
                foreach (PersonUser ele in _dataCollection.PersonUser)
                {
                    if (TagCloudUserControlAgents.AlreadySelected.Contains(ele.ToString()))
                    {
                        CurrentReminder.ForPersonUsers.Add(ele);
                    }
                }
                CurrentReminder.ForPersonUserGroups.Clear();
                foreach (PersonUserGroup ele in _dataCollection.PersonUserGroups)
                {
                    if (TagCloudUserControlAgents.AlreadySelected.Contains(ele.ToString()))
                    {
                        CurrentReminder.ForPersonUserGroups.Add(ele);
                    }
                }
                CurrentReminder.Client = this.ComboBoxClient.SelectedItem as Client;
                CurrentReminder.Person = _selectedPerson;
                CurrentReminder.AlternateContact = _alternateContact;
                // The phone number is updated only when a phone entry is selected; otherwise the
                // stored number stays.
                if (this.ComboBoxPhone != null && this.ComboBoxPhone.SelectedItem != null)
                {
                    CurrentReminder.PhoneNumber = CallingNumber ;
                }
                // A null selection leaves the previous assignment in the reminder.
                if (this.ComboBoxAssignment.SelectedItem != null)
                {
                    CurrentReminder.Assignment = (Assignment)this.ComboBoxAssignment.SelectedItem;
                }
                CurrentReminder.Process = _process;
                CurrentReminder.Process2 = _process2;
                CurrentReminder.ArticleSummaryHashcode = _articleSummary?.Hashcode;
                CurrentReminder.ArticleHashcode = _article?.Hashcode;
                CurrentReminder.Details = this.TextBoxDetails.Text;
                CurrentReminder.ReminderStatus = (ReminderStatus)this.ComboBoxStatus.SelectedItem;
                CurrentReminder.ReminderToNotice = this.CheckBoxReminderToNotice.IsChecked.Value;

                // Notices are stored under the current person and processes, and notices without
                // an owner receive that owner's hashcode.
                SaveNotices(this.UserControlNoticesContact, _selectedPerson?.Hashcode);
                SaveNotices(this.UserControlNoticesProcess1, _process?.Hashcode);
                SaveNotices(this.UserControlNoticesProcess2, _process2?.Hashcode);

                if (_reminderCreatedBy != null)
                {
                    CurrentReminder.CreatedByHashcode = _reminderCreatedBy.Hashcode;
                }

                if (CurrentReminder.IsStored)
                {
                    CurrentReminder.HasChanged = true;
                }

                // Added before the project update below, which searches dataCollection.Reminders
                // and needs to see this reminder.
                _dataCollection.Reminders.AddUnique(CurrentReminder);

                StoringProcessor.HandleStorable(CurrentReminder);
                UpdateProcessProjectsCachedNextReminderValues(_dataCollection, CurrentReminder);

                _saved = true;
                return true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, validationErrorMessage);
                this.TabControl.SelectedItem = TabReminderGeneral;
                return false;
            }
        }

        /// <summary>
        /// Refreshes the cached next-reminder slots of the projects of the reminder's first and
        /// second process. When both processes belong to the same project, that project is
        /// recomputed only once. A process without a project hashcode, or whose project is not
        /// found, is skipped.
        /// </summary>
        public static void UpdateProcessProjectsCachedNextReminderValues(DataCollection dataCollection, Reminder currentReminder)
        {
            ProcessProject processProject = null;
            if (currentReminder.Process != null && !String.IsNullOrEmpty(currentReminder.Process.ProcessProjectHashcode))
            {
                processProject = dataCollection.GetProcessProject(currentReminder.Process.ProcessProjectHashcode);
                if (processProject != null)
                {
                    UpdateProcessProjectsCachedNextReminderValuesProcessProject(dataCollection, processProject);
                }
            }
            if (currentReminder.Process2 != null && !String.IsNullOrEmpty(currentReminder.Process2.ProcessProjectHashcode))
            {
                ProcessProject processProject2 = dataCollection.GetProcessProject(currentReminder.Process2.ProcessProjectHashcode);
                if (processProject2 != null)
                {
                    if (processProject == null || (processProject != null && processProject != processProject2))
                    {
                        UpdateProcessProjectsCachedNextReminderValuesProcessProject(dataCollection, processProject2);
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the three next-reminder slots of one project, then marks the project changed
        /// and stores it. The slots come from all reminders whose first or second process belongs
        /// to the project and whose status is Open or InProgress, sorted by date. Example: open
        /// reminders on the 5th, 2nd and 9th plus a done one on the 1st fill the slots with the
        /// 2nd, 5th and 9th. With a single match, slots two and three become null with an empty
        /// subject.
        /// </summary>
        private static void UpdateProcessProjectsCachedNextReminderValuesProcessProject(DataCollection dataCollection, ProcessProject processProject)
        {
            // OrderBy on a nullable date puts reminders without a date before all dated ones.
            List<Reminder> reminders = dataCollection.Reminders
                .Where(r => (r.Process != null || r.Process2 != null)
                && (!String.IsNullOrEmpty(r.Process?.ProcessProjectHashcode) || !String.IsNullOrEmpty(r.Process2?.ProcessProjectHashcode))
                && (r.Process?.ProcessProjectHashcode == processProject.Hashcode || r.Process2?.ProcessProjectHashcode == processProject.Hashcode)
                && (r.ReminderStatus == ReminderStatus.Open || r.ReminderStatus == ReminderStatus.InProgress)).OrderBy(r => r.Date).ToList();

            if (reminders != null && reminders.Count >= 1)
            {
                processProject.NextReminder1Date = reminders[0].Date;
                // A null subject is cached as an empty string.
                processProject.NextReminder1Subject = reminders[0].Subject == null ? "" : reminders[0].Subject;
            }
            else
            {
                processProject.NextReminder1Date = null;
                processProject.NextReminder1Subject = String.Empty;
            }

            if (reminders != null && reminders.Count >= 2)
            {
                processProject.NextReminder2Date = reminders[1].Date;
                processProject.NextReminder2Subject = reminders[1].Subject == null ? "" : reminders[1].Subject;
            }
            else
            {
                processProject.NextReminder2Date = null;
                processProject.NextReminder2Subject = String.Empty;
            }

            if (reminders != null && reminders.Count >= 3)
            {
                processProject.NextReminder3Date = reminders[2].Date;
                processProject.NextReminder3Subject = reminders[2].Subject == null ? "" : reminders[2].Subject;
            }
            else
            {
                processProject.NextReminder3Date = null;
                processProject.NextReminder3Subject = String.Empty;
            }

            processProject.HasChanged = true;
            StoringProcessor.HandleStorable(processProject);
        }

        /// <summary>
        /// Closing goes through Window_Closing, which may ask to save and may cancel.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Dials the number chosen by CallingNumber and passes the command sender to the call
        /// manager.
        /// </summary>
        private void CommandPhoneCallExecute(object sender, RoutedEventArgs e)
        {
            try
            {
                CallingHandlerManager.Instance.CallPhoneNumber(sender, CallingNumber);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Puts a new entry header in front of the details. The header is a line with the date, the
        /// user name, a 0x02 character and a colon, then an empty line, then a 0x03 character
        /// followed by a rule of underscores, then another empty line, and then the old text. The
        /// caret goes to userName.Length + 1; index userName.Length is the first newline, so the
        /// caret lands on the empty line between header and rule. The method also lifts a
        /// category's details lock for the rest of this window's life.
        /// </summary>
        private void NewDetailsFromUser_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string line = "_______________________________";
                string content = TextBoxDetails.Text;

                char endOfText = (char)0x02;
                char startOfText = (char)0x03;
                // The date format and the user come from DataCollection.CurrentInstance, not from
                // _dataCollection.
                string userName = string.Format("{0} {1}{2}:", DateTime.Now.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat), DataCollection.CurrentInstance.CurrentUser.Username, endOfText);
                string userNameLine = string.Format("{0}\n\n{1}{2}", userName, startOfText, line);
                string newText = string.Format("{0}\n\n{1}", userNameLine, content);

                TextBoxDetails.Text = newText;
                TextBoxDetails.Select(userName.Length + 1, 0);
                TextBoxDetails.Focus();
                TextBoxDetails.CaretIndex = userName.Length + 1;
                TextBoxDetails.IsReadOnly = false;
                _newEntryCreated = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opening the related reminders tab with an unsaved new reminder saves it first, so the
        /// grid can show relations. If validation fails, Save shows the errors and switches back to
        /// the general tab.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (TabControl.SelectedItem == TabReminderRelatedReminders)
                {
                    if (!CurrentReminder.IsStored)
                    {
                        Save();
                        ReminderGridUserControl.AugmentControl(CurrentReminder);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Grants the selected user access to the first process and completes the reminder. It acts
        /// only when the reminder is not Done, its condition is GrantProcessAccess, a first process
        /// is set and the selected person is a PersonUser. With the EDITPROCESSUSER right it adds a
        /// ProcessUser unless the user is already listed, sets the status to Done, and saves and
        /// closes as the Save button does. Without that right, an error dialog appears.
        /// </summary>
        private void ButtonAction_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CurrentReminder.ReminderStatus != ReminderStatus.Done)
                {
                    if (CurrentReminder.CompletionCondition == ReminderAutomaticCompletionCondition.GrantProcessAccess)
                    {
                        if (_process != null)
                        {
                            Person person = _selectedPerson;
                            if (person is PersonUser)
                            {
                                if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDITPROCESSUSER"))
                                {
                                    PersonUser user = person as PersonUser;
                                    // Existing entries are recognised by user hashcode; if the
                                    // user is already listed, no entry is added and the reminder
                                    // is still completed.
                                    if (!_process.ProcessUser.Any(pu => pu.User?.Hashcode == user.Hashcode))
                                    {
                                        ProcessUser processUser = new ProcessUser();
                                        processUser.IsLoaded = true;
                                        processUser.ProcessHashcode = _process.Hashcode;
                                        processUser.User = (PersonUser)person;
                                        _process.ProcessUser.Add(processUser);
                                        _dataCollection.ProcessUser.Add(processUser);
                                        StoringProcessor.HandleStorable(processUser);
                                    }
                                    ComboBoxStatus.SelectedItem = ReminderStatus.Done;
                                    ButtonSave_Click(this, null);
                                }
                                else
                                {
                                    string message = _dataCollection.GetTranslation("ErrorMissingRightEDITPROCESSUSER");
                                    IxriNo.Visuals.Controller.PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, message, "");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handler for ButtonNewProcess. The sender carries the created process, and any other
        /// sender is ignored.
        /// </summary>
        public void OnProcessCreated(object sender, RoutedEventArgs e)
        {
            try
            {
                Process process = sender as Process;
                if (process != null)
                {
                    this.TextBoxProcess.Text = process.ToString();
                    this._process = process;
                    RefreshHistory();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handler for ButtonNewProcess2, filling the second slot in the same way.
        /// </summary>
        public void OnProcess2Created(object sender, RoutedEventArgs e)
        {
            try
            {
                Process process = sender as Process;
                if (process != null)
                {
                    this.TextBoxProcess2.Text = process.ToString();
                    this._process2 = process;
                    RefreshHistory();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Window Lock
        /// </summary>

        private void InitializeWindowLock()
        {
            // Sets up the lock helper and the clear-lock command for administrators. Initialize
            // calls it before AugmentForm uses the helper.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            CommandBinding comClearLock = new CommandBinding(CommandClearLock, CommandClearLock_Executed, CanClearLock);
            this.CommandBindings.Add(comClearLock);
            ButtonClearLock.Command = CommandClearLock;

            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        /// <summary>
        /// Clearing a lock needs a reminder and the ADMINISTRATE right on ADMINISTRATION. The grid
        /// holding the button is shown or hidden on each evaluation.
        /// </summary>
        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CurrentReminder != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE");
            this.GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// After confirmation, releases the reminder's lock through the static ReleaseObject,
        /// regardless of _lockedByMe.
        /// </summary>
        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IxriNo.Visuals.Controller.PopupControls.OkCancelDialogue(this, IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
                {
                    SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, CurrentReminder);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentReminder);
            }
        }

        /// <summary>
        /// True only when LockWindow took the lock itself. ReleaseWindow gives a lock back only in
        /// that case, so closing a window that opened read-only leaves the other user's lock alone.
        /// </summary>
        private bool _lockedByMe = false;

        private void ReleaseWindow()
        {
            if (_lockedByMe && CurrentReminder != null)
            {
                _syncLogDao.ReleaseObject(CurrentReminder);
                EnableReadOnlyForm(false);
                _lockedByMe = false;
            }
        }

        /// <summary>
        /// If another user holds a lock, the form turns read-only with a notice naming the holder.
        /// Otherwise this window locks the reminder and records that it owns the lock.
        /// </summary>
        private void LockWindow()
        {
            if (CurrentReminder != null)
            {
                String userLocking = null;
                if (_syncLogDao.ObjectIsLocked(CurrentReminder, ref userLocking))
                {
                    EnableReadOnlyForm(true, String.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), userLocking));
                    _lockedByMe = false;
                }
                else
                {
                    _syncLogDao.LockObject(CurrentReminder);
                    EnableReadOnlyForm(false);
                    _lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// _refreshing keeps TabControlHistory_SelectionChanged from re-entering RefreshHistory.
        /// The _last hashcodes record the owners the notice lists were loaded for.
        /// </summary>
        bool _refreshing = false;
        string _lastSelectedPersonHashcode = "";
        string _lastProcessHashcode = "";
        string _lastProcess2Hashcode = "";

        /// <summary>
        /// Keeps the three notice lists matched to the current person and processes and rebuilds
        /// the history text. Pending notices are first stored under the owners they were loaded
        /// for. Each list whose owner hashcode changed is then reloaded and its tab shown. The
        /// recorded owners are updated, and the history text is built from the lists whose
        /// checkboxes are ticked.
        /// </summary>
        public void RefreshHistory()
        {
            // Guards calls that arrive before Initialize has set _dataCollection.
            if (_dataCollection == null)
            {
                return;
            }
            // Comes before the reload, so notices entered for the previous owner are stored under
            // that owner before the lists are replaced.
            SaveNotices(this.UserControlNoticesContact, _lastSelectedPersonHashcode);
            SaveNotices(this.UserControlNoticesProcess1, _lastProcessHashcode);
            SaveNotices(this.UserControlNoticesProcess2, _lastProcess2Hashcode);

            //Refresh contact notices
            if (_lastSelectedPersonHashcode != _selectedPerson?.Hashcode)
            {
                TabHistoryContact.Visibility = Visibility.Visible;
                UserControlNoticesContact.Notices = Notice.LoadNoticesForOwner(_dataCollection.Configuration, _dataCollection.Client, _selectedPerson?.Hashcode);
            }

            if (_lastProcessHashcode != _process?.Hashcode)
            {
                TabHistoryProcess1.Visibility = Visibility.Visible;
                UserControlNoticesProcess1.Notices = Notice.LoadNoticesForOwner(_dataCollection.Configuration, _dataCollection.Client, _process?.Hashcode);
            }

            if (_lastProcess2Hashcode != _process2?.Hashcode)
            {
                TabHistoryProcess2.Visibility = Visibility.Visible;
                UserControlNoticesProcess2.Notices = Notice.LoadNoticesForOwner(_dataCollection.Configuration, _dataCollection.Client, _process2?.Hashcode);
            }

            _lastSelectedPersonHashcode = _selectedPerson?.Hashcode;
            _lastProcessHashcode = _process?.Hashcode;
            _lastProcess2Hashcode = _process2?.Hashcode;

            //Refresh history text
            List<Notice> notices = new List<Notice>();
            if (CheckBoxHistoryContact.IsChecked.GetValueOrDefault())
            {
                notices.AddRange(this.UserControlNoticesContact.Notices);
            }
            if (CheckBoxHistoryProcess1.IsChecked.GetValueOrDefault())
            {
                notices.AddRange(this.UserControlNoticesProcess1.Notices);
            }
            if (CheckBoxHistoryProcess2.IsChecked.GetValueOrDefault())
            {
                notices.AddRange(this.UserControlNoticesProcess2.Notices);
            }

            TextBoxHistory.Text = ReminderController.GenerateNoticeHistoryText(_dataCollection, notices);
        }

        /// <summary>
        /// With an owner hashcode, every notice that has no owner receives that hashcode and all
        /// listed notices are stored. Without one, the listed notices are not stored. Removed
        /// notices are flagged deleted and stored in both cases.
        /// </summary>
        private void SaveNotices(NoticesUserControl noticesUserControl, string ownerHashcode)
        {
            if (!String.IsNullOrEmpty(ownerHashcode))
            {
                noticesUserControl.Notices.Where(n => String.IsNullOrEmpty(n.OwnerHashcode)).ToList().ForEach(n => n.OwnerHashcode = ownerHashcode);
                StoringProcessor.HandleStorable(noticesUserControl.Notices);
            }
            foreach (Notice notice in noticesUserControl.RemovedNotices)
            {
                notice.IsDeleted = true;
            }
            StoringProcessor.HandleStorable(noticesUserControl.RemovedNotices);
        }

        /// <summary>
        /// Recomputes the summary only when its tab is chosen. The flag keeps nested selection
        /// events from starting a second refresh.
        /// </summary>
        private void TabControlHistory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (TabControlHistory.SelectedItem == TabHistorySummary && !_refreshing)
                {
                    _refreshing = true;
                    RefreshHistory();
                    _refreshing = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Ticking or clearing a history checkbox rebuilds the summary.
        /// </summary>
        private void CheckBox_Changed(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshHistory();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stops any splash still shown and brings the window to the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Unregisters the deletion callback so the closed window is no longer called, and brings
        /// the owner back to the front.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                StorableEventDispatcher.UnregisterStorableEventCallback(typeof(Reminder), EventType.Deleted, ReminderChanged);
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks to save only when Save is enabled, the user wants the question, nothing has been
        /// saved yet and the form is not read-only. Yes saves, and cancels closing if validation
        /// fails; No closes without saving; Cancel keeps the window open. The finally block
        /// releases the lock whenever closing goes ahead, including after an exception.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (this.SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing == true)
                {
                    if (!this.Saved)
                    {
                        if (CurrentReminder == null || (CurrentReminder != null && !IsReadOnly))
                        {
                            MessageBoxResult questionResult = IxriNo.Visuals.Controller.PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                            if (questionResult == MessageBoxResult.Yes)
                            {
                                if (Save())
                                {
                                    _saved = true;
                                }
                                else
                                {
                                    e.Cancel = true;
                                }
                            }
                            else if (questionResult == MessageBoxResult.Cancel)
                            {
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                if (e.Cancel == false)
                {
                    ReleaseWindow();
                }
            }
        }

        /// <summary>
        /// Copies the selected phone entry without its translated Tel, Tel2 or Mobile prefix. An
        /// entry made of the Tel label, a space and the number leaves only the number.
        /// </summary>
        private void ComboBoxPhone_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (ComboBoxPhone.SelectedItem != null)
                {
                    Clipboard.SetText(((ComboBoxItem)ComboBoxPhone.SelectedItem).Content.ToString().Replace(_dataCollection.Configuration.TranslationCollection.GetTranslation("FormTel") + " ", "").Replace(_dataCollection.Configuration.TranslationCollection.GetTranslation("FormTel2") + " ", "").Replace(_dataCollection.Configuration.TranslationCollection.GetTranslation("FormMobile") + " ", ""));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Copies the email address shown in the email control.
        /// </summary>
        private void TextBoxEmailUserControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Clipboard.SetText(TextBoxEmailUserControl.Email);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A category with LockDetailsUntilNewEntry makes the details read-only unless a new entry
        /// was already started. Any other category unlocks them, and a null selection changes
        /// nothing.
        /// </summary>
        private void ComboBoxCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.ComboBoxCategory.SelectedItem != null)
                {
                    ReminderCategory selectedReminderCategory = this.ComboBoxCategory.SelectedItem as ReminderCategory;
                    if (selectedReminderCategory != null && selectedReminderCategory.LockDetailsUntilNewEntry && !_newEntryCreated)
                    {
                        this.TextBoxDetails.IsReadOnly = true;
                    }
                    else
                    {
                        this.TextBoxDetails.IsReadOnly = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Filters Assignments
        /// </summary>

        private void ComboBoxClient_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Refilters the assignments to the chosen client, or shows all of them when no
                // client is chosen. It then tries to reselect the previously selected assignment.
                object selectedAssignment = ComboBoxAssignment.SelectedItem;
                if (ComboBoxClient.SelectedItem != null)
                {
                    Client selectedClient = ComboBoxClient.SelectedItem as Client;
                    ComboBoxAssignment.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.GetAssignments(selectedClient));
                }
                else
                {
                    ComboBoxAssignment.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.GetAssignments());
                }
                ComboBoxAssignment.SelectedItem = selectedAssignment;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
