/*
 * Runs a WPF window that creates or edits a letter-type Process. One of three constructors either
 * starts a blank letter with defaults from the settings, optionally tied to a person or a process
 * project, or loads an existing process and renders it into the tabs. Initialize must run first in
 * each constructor: it builds the XAML controls, fills the client, agent and project lists, wires
 * the customer user controls and sets the command bindings. Save copies the form back into the
 * shared _process field, reserves a number for new letters, stores the process and the chosen
 * person's notices, and writes a history entry. Window_Loaded locks an opened process, and
 * Window_Closed releases that lock only when this window took it.
 */
using IxriNo.Visuals.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
    /// <summary>
    /// ProcessLetterHandler.xaml 
    /// </summary>
    public partial class ProcessLetterHandler : Window, IStorableHandler<Process>
    {
        /// <summary>
        /// Shared data source handed in by every constructor; the lists, settings, translations and
        /// current user all come from it.
        /// </summary>
        private DataCollection _dataCollection;

        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Set true at the end of Initialize. While false, the tab-change validation and the
        /// process-project prompt do nothing, which keeps them quiet while the constructors fill
        /// the controls.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// The process being edited; every render and save step reads or writes this one instance.
        /// It is created by SetupNewLeterProcess for new letters or passed in for existing ones.
        /// </summary>
        private Process _process;

        /// <summary>
        /// Stored person picked as the addressee, loaded fresh in RenderFormCustomer; Save writes
        /// the person notice tab back into it and stores it too.
        /// </summary>
        private Person _person;

        /// <summary>
        /// Always ProcessType.LetterProcess after Initialize; SetupNewLeterProcess copies it onto a
        /// new process, so it must be set before that call.
        /// </summary>
        private ProcessType _processType;
        /// <summary>
        /// Used as the context object for every logged exception in this window.
        /// </summary>
        public Process CurrentStorable => _process;

        /// <summary>
        /// Turns true after a successful Save or Apply; Window_Closing reads it to decide whether
        /// to ask about unsaved changes.
        /// </summary>
        public bool Saved { get; private set; } = false;
        /// <summary>
        /// Stays true until a stored person has been rendered; ChangePerson uses it to put the
        /// salutation into the letter text only for the first chosen person.
        /// </summary>
        private bool _isFirstPerson = true;
    
        /// <summary>
        /// Number assignment used to reserve the identifier of a new letter during Save.
        /// </summary>
        private GenericNumber _genericNumber;

        /// <summary>
        /// Provides the object lock that Window_Loaded takes and Window_Closed releases.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }
        /// <summary>
        /// True only when Window_Loaded took the lock itself, so closing never releases a lock held
        /// by another session.
        /// </summary>
        private bool _lockedByMe;
        /// <summary>
        /// Saves and closes; bound in HandleCommandBindings and reachable by Ctrl+Return.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        /// <summary>
        /// Saves without closing; reachable by Ctrl+S, and only usable while ApplyButton is enabled
        /// (see CanApply).
        /// </summary>
        public RoutedCommand CommandApply = new RoutedCommand();

        public RoutedCommand CommandExportPrint = new RoutedCommand();
        public RoutedCommand CommandExportPdf = new RoutedCommand();
        public RoutedCommand CommandExportEmail = new RoutedCommand();
        /// <summary>
        /// Starts a new letter. A given person is preselected, its customer forms are enabled and
        /// rendered, and _isFirstPerson is cleared so choosing another person later does not
        /// overwrite the letter text with a new salutation.
        /// </summary>
        public ProcessLetterHandler(DataCollection dataCollection, Person person = null)
        {
            // Initialize DataCollection, ControlTranslator etc.
            Initialize(dataCollection);
            // Without a person the customer forms stay disabled, as Initialize left them.
            if (person != null)
            {
                _isFirstPerson = false;
                ProcessHandlerCustomerChooseUserControl.SelectedCustomer = person;
                EnableFormCustomer(true);
                RenderFormCustomer(ProcessHandlerCustomerChooseUserControl.SelectedCustomer);
            }
            // Must come after Initialize, because it reads _processType and the settings from
            // _dataCollection.
            SetupNewLeterProcess();
            // Disable Buttons
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Starts a new letter inside a process project. When the project's customer has a
        /// non-empty SourceHashcode, that customer is preselected just like the person in the other
        /// constructor.
        /// </summary>
        public ProcessLetterHandler(DataCollection dataCollection, ProcessProject processProject)
        {
            Initialize(dataCollection);
            // Lowers the flag again so that setting the project below does not reach the yes/no
            // prompt in ComboBoxProcessProject_SelectedProcessProjectChanged, which checks this
            // flag first.
            _isInitialized = false;
            ProcessProjectChooseUserControl.SelectedProcessProject = processProject;
            // The null-conditional makes a project without a customer take the same path as one
            // with an empty hashcode: no customer is preselected.
            if (!string.IsNullOrEmpty(processProject.Customer?.SourceHashcode))
            {
                _isFirstPerson = false;
                ProcessHandlerCustomerChooseUserControl.SelectedCustomer = processProject.Customer;
                EnableFormCustomer(true);
                RenderFormCustomer(ProcessHandlerCustomerChooseUserControl.SelectedCustomer);
            }
            SetupNewLeterProcess();
            // From here on, a project change by the user asks whether to take over the project's
            // customer.
            _isInitialized = true;
            // Disable Buttons
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Builds the new letter only when no process exists yet, so calling it twice keeps the
        /// first instance. Tax, shipping, return shipping, payment and terms come from the global
        /// settings; return shipping uses the same default as outward shipping.
        /// </summary>
        private void SetupNewLeterProcess()
        {
            if (_process == null)
            {
                _process = new Process();
                // Marked as loaded so the new, never-stored object is treated as complete rather
                // than fetched.
                _process.IsLoaded = true;
                _process.ProcessType = _processType;
                _process.ProcessVariation = ProcessVariation.Letter;
                _process.PriceGroup = PriceGroup.GetGroup("PRICEGROUP1");
                _process.SetTax(_dataCollection.IxriNoSettings.DefaultTax);
                _process.SetShipping(_dataCollection.IxriNoSettings.DefaultShipping);
                _process.SetShippingReturn(_dataCollection.IxriNoSettings.DefaultShipping);
                _process.SetPayment(_dataCollection.IxriNoSettings.DefaultPayment);
                _process.SetTerms(_dataCollection.IxriNoSettings.DefaultTerms);
            }
        }

        /// <summary>
        /// Opens an existing process. The process is assigned and loaded before Initialize, so
        /// _process is already set when SetupNewLeterProcess would run; that method is not called
        /// here, and ApplyButton stays enabled unless the form turns read-only.
        /// </summary>
        public ProcessLetterHandler(DataCollection dataCollection, Process process)
        {
            // Set process
            this._process = process;
            // Load fills the process's related data before the render methods read documents,
            // images, notices and text from it.
            _process.Load();

            // Initialize DataCollection, ControlTranslator etc.
            Initialize(dataCollection);

            // Render all parts of the window
            RenderPropertiesContainerControl(process);
            // Fills the connected-processes tab from processes sharing the same root.
            RenderFormProcesses(process);

            // Set Window Title
            Title = ProcessHandler.TranslateTitle(dataCollection, process);
        }

        public void AugmentForm(Process process)
        {
            // No op
        }

        public bool Validate()
        {
            // No op
            return false;
        }

        /// <summary>
        /// Copies every tab of an existing process into its controls. The identifier box, which
        /// Initialize disables, becomes editable only for users holding the CHANGEPROCESSIDENTIFIER
        /// right in the Process container.
        /// </summary>
        private void RenderPropertiesContainerControl(Process process)
        {
            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "CHANGEPROCESSIDENTIFIER"))
            {
                TextBoxIdentifier.IsReadOnly = false;
                TextBoxIdentifier.IsEnabled = true;
                LabelIdentifier.IsEnabled = true;
            }

            // RenderFormProcess can switch the whole form to read-only for archived processes, so
            // the later render calls fill controls that may already be locked.
            RenderFormProcess(process);
            RenderFormDocuments(process);
            RenderFormImages(process);
            RenderFormText(process);
            RenderFormNotices(process);

            // Binds the history tab to this process's hashcode and to the participator type the
            // process reports for the current configuration.
            HistoryUserControl.OwnerHashcode = _process.Hashcode;
            HistoryUserControl.ParticipatorType = process.GetHistoryParticipatorType(_dataCollection.Configuration);
            HistoryUserControl.IsHistoryEnableable = true;
        }
        /// <summary>
        /// Shared CanExecute helper for the export commands: the command is enabled only when the
        /// current user's combined rights mask grants the given right in the given container.
        /// </summary>
        private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue, userRightsValue);
        }
        /// <summary>
        /// Connects each button to a routed command and sets the keyboard shortcuts: Ctrl+S applies
        /// without closing, Ctrl+Return saves and closes, Escape cancels. Save is enabled while the
        /// form is not read-only, and the three exports need the PROCESS/EXPORT right.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding saveCommandBinding = new CommandBinding(CommandSave, SaveButton_Click, (s, e) => e.CanExecute = !IsReadOnly);
            CommandBindings.Add(saveCommandBinding);
            SaveButton.Command = CommandSave;

            CommandBinding cancelCommandBinding = new CommandBinding(CommandCancel, CancelButton_Click_1);
            CommandBindings.Add(cancelCommandBinding);
            CancelButton.Command = CommandCancel;

            CommandBinding applyCommandBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(applyCommandBinding);
            ApplyButton.Command = CommandApply;

            CommandBinding exportPdfCommandBinding = new CommandBinding(CommandExportPdf, ButtonExportPdf_Click_1, (s, e) => CheckRights(e, "PROCESS", "EXPORT"));
            CommandBindings.Add(exportPdfCommandBinding);
            ButtonExportPdf.Command = CommandExportPdf;

            CommandBinding exportPrintCommandBinding = new CommandBinding(CommandExportPrint, ButtonExportPrint_Click_1, (s, e) => CheckRights(e, "PROCESS", "EXPORT"));
            CommandBindings.Add(exportPrintCommandBinding);
            ButtonExportPrint.Command = CommandExportPrint;

            CommandBinding exportEmailCommandBinding = new CommandBinding(CommandExportEmail, ButtonExportEmail_Click_1, (s, e) => CheckRights(e, "PROCESS", "EXPORT"));
            CommandBindings.Add(exportEmailCommandBinding);
            ButtonExportEmail.Command = CommandExportEmail;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// CanExecute mirrors the button's own IsEnabled, so disabling ApplyButton (new letters,
        /// read-only mode) also switches off the Ctrl+S shortcut.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Shared setup for all constructors, which each call it once. InitializeComponent must run
        /// first because every later line uses the named controls. The combo boxes are filled in
        /// InitializeProcess before the default agent is picked, since that pick only succeeds when
        /// the item is already in the list.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            // InitializeComponent, needs to be here because of Error CS1061: Type InitializeComponent.
            InitializeComponent();

            // Initialize the data collection reference.
            _dataCollection = dataCollection;

            // InitializeProcess
            _processType = ProcessType.LetterProcess;
            // Fills the client, agent and project lists and initializes the customer user
            // controls.
            InitializeProcess(_processType);

            //Initialize User Controls
            RtfTextBlockUserControl.Initialize(_dataCollection, true);
            // The three owner-aware controls get this window and OwnerType.Process, so their
            // entries are attached to the process; the second notice control shows the person's
            // notices.
            DocumentUserControl.Initialize(_dataCollection, this, OwnerType.Process);
            ImageUserControl.Initialize(_dataCollection, this, OwnerType.Process);
            NoticeUserControl.Initialize(_dataCollection, this, OwnerType.Process);
            NoticeUserControlPerson.Initialize(_dataCollection, this, OwnerType.Process);
            ProcessProjectChooseUserControl.Initialize(this, _dataCollection);
            // These subscriptions are removed again in Window_Closed.
            ProcessHandlerCustomerChooseUserControl.OnContactChoosed += ChangeContactAction;
            ProcessHandlerCustomerChooseUserControl.OnPersonCreated += NewPersonAction;
            HistoryUserControl.Initialize(this, dataCollection);

            LabelIdentifier.IsEnabled = false;
            TextBoxIdentifier.IsEnabled = false;
            // Placeholder text shown until Save reserves a number; the box is disabled, and
            // RenderPropertiesContainerControl overwrites it for existing processes.
            TextBoxIdentifier.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNumberWillBeGenerated");
            ConnectedProcessesUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue);

            // Disable Forms
            EnableFormCustomer(false);

            // Set defaults
            DatePickerDate.SelectedDate = DateTime.Now;
            // Set defaults
            var personUser = _dataCollection.PersonUser[_dataCollection.CurrentUser.Hashcode];
            // The current user is preselected as agent only when their PersonUser entry is among
            // the filled agent items; otherwise no agent is selected and validation reports
            // ErrorMessageInvalidAgent.
            if (ComboBoxAgent.Items.Contains(personUser))
            {
                ComboBoxAgent.SelectedItem = personUser;
            }

            // Sets the generic window title; the existing-process constructor overwrites it with a
            // process-specific title afterwards.
            TranslateControls();
            HandleCommandBindings();

            // init SynchronializingLogDataAccessObject.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            // Finish Initialize
            _isInitialized = true;
        }
        /// <summary>
        /// Contact chosen in the customer control: re-renders the three customer controls without
        /// loading the person's notices or touching the letter text, unlike ChangePerson.
        /// </summary>
        private void ChangeContactAction(object sender, Person contact)
        {
            try
            {
                ProcessHandlerCustomerChooseUserControl.RenderFormCustomer(contact);
                ProcessHandlerCustomerAddressUserControl.RenderFormCustomer(contact);
                ProcessHandlerCustomerPersonUserControl.RenderFormCustomer(contact);
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        /// <summary>
        /// A person created from the customer control is treated like a chosen one, including the
        /// first-person salutation.
        /// </summary>
        private void NewPersonAction(object sender, Person newPerson)
        {
            try
            {
                ChangePerson(newPerson);
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        /// <summary>
        /// Applies translated captions and tooltips to tabs, labels and buttons through the shared
        /// ControlTranslator; each string key is looked up in the configured translation
        /// collection.
        /// </summary>
        private void TranslateControls()
        {
            // ControlTranslator
            _controlTranslator = ControlTranslator.Instance(_dataCollection);

            Title = ProcessHandler.TranslateTitle(_dataCollection, null);
            _controlTranslator.TranslateTabItem(TabItemProcess, "TabItemProcess");

            // Process
            _controlTranslator.TranslateLabel(LabelDate, "FormDate");
            _controlTranslator.TranslateLabel(LabelClient, "FormClient");
            _controlTranslator.TranslateLabel(LabelAgent, "FormAgent");
            _controlTranslator.TranslateToolTipOfButton(ImageNewAgent, "ToolTipButtonNewAgent");
            _controlTranslator.TranslateLabel(LabelProjectIdentifier, "FormProject");
            _controlTranslator.TranslateToolTipOfButton(ImageNewProjectNumber, "ToolTipButtonNewProject");

            _controlTranslator.TranslateLabel(LabelIdentifier, "FormIdentifier");
            _controlTranslator.TranslateLabel(LabelEventName, "FormSubject");

            _controlTranslator.TranslateTabItem(TabItemText, "TabItemText");
            // Text
            TextBlockSelectButton.Text = _controlTranslator.TranslateCode("ButtonSelect");
            TextBlockSelectButton.ToolTip = _controlTranslator.TranslateCode("ToolTipTextBlockSelectButton");

            // Connected Processes
            _controlTranslator.TranslateTabItem(TabItemProcesses, "TabItemConnectedProcesses");
            _controlTranslator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            _controlTranslator.TranslateTabItem(TabItemImages, "TabItemImages");
            _controlTranslator.TranslateTabItem(TabItemNotices, "TabItemNotices");
            _controlTranslator.TranslateLabel(LabelHeadlineNoticesProcess, "FormlHeadlineNoticesProcess");
            _controlTranslator.TranslateLabel(LabelHeadlineNoticesPerson, "FormHeadlineNoticesPerson");
            _controlTranslator.TranslateTabItem(TabItemHistory, "TabItemHistory");
            // Control Buttons
            _controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            _controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Locks or unlocks every editable control. The info banner appears only when locking with
        /// a non-empty message; unlocking or a missing message hides it. IsReadOnly also drives the
        /// Save command's CanExecute, and SaveButton.IsEnabled decides in Window_Closing whether to
        /// ask about saving.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string readOnlyMessage = null)
        {
            IsReadOnly = readOnly;

            if (IsReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            // General Form
            DatePickerDate.IsEnabled = !readOnly;
            ComboBoxClient.IsEnabled = !readOnly;
            ComboBoxAgent.IsEnabled = !readOnly;
            ComboBoxProject.IsEnabled = !readOnly;

            // Customer Form
            ProcessHandlerCustomerChooseUserControl.EnableReadOnlyForm(readOnly);
            ProcessHandlerCustomerAddressUserControl.EnableReadOnlyForm(readOnly);
            ProcessHandlerCustomerPersonUserControl.EnableReadOnlyForm(readOnly);

            // Control Buttons
            SaveButton.IsEnabled = !readOnly;
            // Unlocking re-enables Apply as well, also for a new letter whose constructor had
            // disabled it.
            ApplyButton.IsEnabled = !IsReadOnly;
            // Inner Forms
            DocumentUserControl.EnableReadOnlyForm(readOnly);
            ImageUserControl.EnableReadOnlyForm(readOnly);
            NoticeUserControl.EnableReadOnlyForm(readOnly);

            // Internal Forms
            RtfTextBlockUserControl.IsReadOnly = readOnly;
            TextBlockSelectButton.IsEnabled = !readOnly;

            TextBoxIdentifier.IsReadOnly = readOnly;
            TextBoxEventName.IsReadOnly = readOnly;
            // New Buttons
            ImageNewAgent.IsEnabled = !readOnly;
            ImageNewProjectNumber.IsEnabled = !readOnly;
        }

        #region General

        /// <summary>
        /// Replaces all items of a combo box; used both at start and after a new agent or project
        /// is created, so the list always reflects the current collection.
        /// </summary>
        private void AddItemsForComboBox(ComboBox comboBox, IEnumerable items)
        {
            comboBox.Items.Clear();
            foreach (var item in items)
            {
                comboBox.Items.Add(item);
            }
        }
        
        /// <summary>
        /// Fills the lists and prepares the customer controls. Clients visible to the current user
        /// are sorted by company. The configured default client is chosen when it is in that list;
        /// otherwise the first client is. For example, with clients "B" and "A" and no default
        /// match, "A" ends up selected. With no clients nothing is selected and validation fails.
        /// </summary>
        private void InitializeProcess(ProcessType type)
        {
            // Get clients
            var clients = ClientController.GetClientsByPersonUser(_dataCollection.CurrentUser).OrderBy(c => c.Company).ToList();
            AddItemsForComboBox(ComboBoxClient, clients);

            // Set default client
            var client = _dataCollection.Clients[_dataCollection.Configuration.DefaultClientHashcode];
            if (client != null && ComboBoxClient.Items.Contains(client))
            {
                ComboBoxClient.SelectedItem = client;
            }
            else if (ComboBoxClient.Items.Count > 0)
            {
                ComboBoxClient.SelectedIndex = 0;
            }

            // Get Agents
            AddItemsForComboBox(ComboBoxAgent, _dataCollection.PersonUser);

            // Get Projects
            AddItemsForComboBox(ComboBoxProject, _dataCollection.Projects);

            // Persons
            ProcessHandlerCustomerChooseUserControl.Initialize(this, _dataCollection, ProcessController.GetPersonType(type));
            // The customer chooser is told the person type that ProcessController derives from the
            // letter process type.
            ProcessHandlerCustomerChooseUserControl.HideAlternativeAddress(true, true);
            // Choosing or editing a person both end in ChangePerson.
            ProcessHandlerCustomerChooseUserControl.OnPersonEdited += OnPersonEdited;
            ProcessHandlerCustomerChooseUserControl.OnPersonChoosed += OnPersonChoosen;

            // Customer Address
            ProcessHandlerCustomerAddressUserControl.Initialize(this, _dataCollection, OwnerType.Process);

            // Customer Person
            var callingHandlerManager = CallingHandlerManager.Instance;
            ProcessHandlerCustomerPersonUserControl.Initialize(this, _dataCollection, OwnerType.Process, callingHandlerManager);
            FileInformationUserControl.Initialize(_dataCollection);
        }

        /// <summary>
        /// Turns the chooser, address and person customer controls on or off together.
        /// </summary>
        private void EnableFormCustomer(bool isEnabled)
        {
            ProcessHandlerCustomerChooseUserControl.EnableFormCustomer(isEnabled);
            ProcessHandlerCustomerAddressUserControl.EnableFormCustomer(isEnabled);
            ProcessHandlerCustomerPersonUserControl.EnableFormCustomer(isEnabled);
        }

        /// <summary>
        /// Copies the process header fields into the form. The stored agent is added to the agent
        /// list before selecting it, so it can be shown even when it is not among the current
        /// PersonUser entries; when its name addition is empty, the translated FormTaken text plus
        /// a space is written into it first.
        /// </summary>
        private void RenderFormProcess(Process process)
        {
            DatePickerDate.SelectedDate = process.Date;
            if (ComboBoxClient.Items.Contains(process.Client))
            {
                ComboBoxClient.SelectedItem = process.Client;
            }

            if (string.IsNullOrEmpty(process.Agent.CustomNameAddition))
                process.Agent.CustomNameAddition = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken")} ";

            ComboBoxAgent.Items.Add(process.Agent);
            ComboBoxAgent.SelectedItem = process.Agent;

            // Client and project are selected only when they are present in the filled lists;
            // otherwise the combo keeps its current or default choice.
            if (process.Project != null && ComboBoxProject.Items.Contains(process.Project))
            {
                ComboBoxProject.SelectedItem = process.Project;
            }

            // The process project is looked up in the collection by hashcode; an empty hashcode
            // leaves the chooser untouched.
            if (!string.IsNullOrEmpty(process.ProcessProjectHashcode))
            {
                ProcessProjectChooseUserControl.SelectedProcessProject = _dataCollection.ProcessProjects[process.ProcessProjectHashcode];
            }

            TextBoxIdentifier.Text = process.Identifier;
            TextBoxEventName.Text = process.EventName;

            // Customer Form
            ProcessHandlerCustomerChooseUserControl.SelectedCustomer = process.Person;
            RenderFormCustomer(ProcessHandlerCustomerChooseUserControl.SelectedCustomer);

            // File Information
            FileInformationUserControl.DisplayFileInformationForStorable(process);
            // Archived processes open read-only with the translated archive notice.
            if (process.IsArchived)
            {
                EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectArchived"));
            }
        }

        /// <summary>
        /// Renders a person into all three customer controls. For a stored person it then loads the
        /// live record: an archive copy is looked up by its SourceHashcode, any other person by its
        /// own Hashcode. That record becomes _person, feeds the person notice tab and clears
        /// _isFirstPerson. A null or unstored person leaves _person and the flag unchanged.
        /// </summary>
        private void RenderFormCustomer(Person person)
        {
            ProcessHandlerCustomerChooseUserControl.RenderFormCustomer(person);
            ProcessHandlerCustomerAddressUserControl.RenderFormCustomer(person);
            ProcessHandlerCustomerPersonUserControl.RenderFormCustomer(person);
            //Person notices loaden
            if (person != null && person.IsStored)
            {
                var loadedPerson = _dataCollection.GetPerson(person is IArchiveCopy ? (person as IArchiveCopy).SourceHashcode : person.Hashcode, true);
                if (loadedPerson != null)
                {
                    loadedPerson.Load();
                    RenderFormNoticesPerson(loadedPerson);
                    _person = loadedPerson;
                    _isFirstPerson = false;
                }
            }
        }

        /// <summary>
        /// Checks the process tab and adds the error messages to errorMessage; callers pass an
        /// empty string. Every check runs even after one fails, so all problems are reported
        /// together. The customer controls append to errorMessage directly, and the window's own
        /// messages collected in the StringBuilder are added at the end.
        /// </summary>
        private bool TabProcessIsValid(ref string errorMessage)
        {
            StringBuilder sb = new StringBuilder(errorMessage);
            bool result = true;
            if (ComboBoxClient.SelectedItem == null)
            {
                result = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidClient"));
            }

            // Customer Form
            if (!ProcessHandlerCustomerChooseUserControl.IsValid(ref errorMessage))
                result = false;
            if (!ProcessHandlerCustomerAddressUserControl.IsValid(ref errorMessage))
                result = false;
            if (!ProcessHandlerCustomerPersonUserControl.IsValid(ref errorMessage))
                result = false;

            if (!DatePickerDate.SelectedDate.HasValue)
            {
                result = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDate"));
            }

            if (ComboBoxAgent.SelectedItem == null)
            {
                result = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidAgent"));
            }
            errorMessage = errorMessage + sb.ToString();
            return result;
        }

        /// <summary>
        /// Validates the process tab and, only when it is valid, copies the header and customer
        /// fields into the given process. On failure it switches to the process tab and shows all
        /// collected errors, and nothing is written to the process.
        /// </summary>
        private bool SaveProcess(Process process)
        {
            // Test if all fields are filled out correctly
            string errorMessage = string.Empty;
            bool result = TabProcessIsValid(ref errorMessage);

            if (result)
            {
                // Custom Form
                if (DatePickerDate.SelectedDate.HasValue)
                {
                    process.Date = DatePickerDate.SelectedDate;
                }

                if (ComboBoxClient.SelectedItem != null)
                {
                    process.Client = ComboBoxClient.SelectedItem as Client;
                }

                if (ComboBoxAgent.SelectedItem != null)
                {
                    process.SetAgent((PersonUser) ComboBoxAgent.SelectedItem);
                }

                if (ComboBoxProject.SelectedItem != null)
                {
                    process.Project = (Project) ComboBoxProject.SelectedItem;
                }
                // Always overwritten, so clearing the chooser removes the link to the process
                // project.
                process.ProcessProjectHashcode = ProcessProjectChooseUserControl.SelectedProcessProject?.Hashcode;
                // The identifier from the text box is taken over only when it differs, the user
                // holds CHANGEPROCESSIDENTIFIER and the variation is none of Invoice, ReLi,
                // DeliveryNote or IncomingInvoice; letters pass that variation check. A history
                // entry for the change is written before the new value is assigned.
                if (process.Identifier != TextBoxIdentifier.Text && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "CHANGEPROCESSIDENTIFIER") &&
                    process.ProcessVariation != ProcessVariation.Invoice &&
                    process.ProcessVariation != ProcessVariation.ReLi &&
                    process.ProcessVariation != ProcessVariation.DeliveryNote &&
                    process.ProcessVariation != ProcessVariation.IncomingInvoice)
                {
                    if (process.Identifier != TextBoxIdentifier.Text)
                    {
                        HistoryHandlerController.CreateHistory(_dataCollection, "CHANGEPROCESSIDENTIFIER", HistoryParticipatorType.Process, process, null);
                        process.Identifier = TextBoxIdentifier.Text;
                    }
                }
                process.EventName = TextBoxEventName.Text;

                // Each customer control writes its part into the process through the ref
                // parameter.
                ProcessHandlerCustomerChooseUserControl.Save(ref process);
                ProcessHandlerCustomerAddressUserControl.Save(ref process);
                ProcessHandlerCustomerPersonUserControl.Save(ref process);
            }
            else
            {
                TabControl.SelectedItem = TabItemProcess;
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return result;
        }

        private PersonType GetPersonType()
        {
            var personType = PersonType.Customer;
            if (_processType != null)
            {
                if (_processType.Value == "CHARTERPROCESS" || _processType.Value == "PURCHASEPROCESS")
                {
                    personType = PersonType.Supplier;
                }
            }
            if (_processType != null && _processType.Value == "LETTER")
            {
                personType = null;
            }
            
            return personType;
        }

        /// <summary>
        /// Person picked in the customer chooser; see ChangePerson.
        /// </summary>
        private void OnPersonChoosen(object sender, Person person)
        {
            try
            {
                ChangePerson(person);
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void OnPersonEdited(object sender, Person person)
        {
            try
            {
                ChangePerson(person);
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Opens a modal dialog for a new user-type person. After a save it waits until that person
        /// has been processed by the collection's queue, records a created-history entry as Agent,
        /// rebuilds the agent list and selects the new agent if the list contains it.
        /// </summary>
        private void ImageNewAgent_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonHandler personHandler = new PersonHandler(_dataCollection, PersonType.User);
                personHandler.Owner = this;
                personHandler.ShowDialog();

                if (personHandler.Saved)
                {
                    _dataCollection.WaitForQueue(personHandler.CurrentPerson);
                    HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Agent, personHandler.CurrentPerson);

                    AddItemsForComboBox(ComboBoxAgent, _dataCollection.PersonUser);
                    if (ComboBoxAgent.Items.Contains(personHandler.CurrentPerson))
                    {
                        ComboBoxAgent.SelectedItem = personHandler.CurrentPerson;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Opens a modal project dialog; after a save the project list is rebuilt and the new
        /// project selected if it is in the list.
        /// </summary>
        private void ImageNewProjectNumber_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                ProjectHandler projectHandler = new ProjectHandler(_dataCollection);
                projectHandler.Owner = this;
                projectHandler.ShowDialog();

                if (projectHandler.Saved)
                {
                    AddItemsForComboBox(ComboBoxProject, _dataCollection.Projects);
                    if (ComboBoxProject.Items.Contains(projectHandler.Project))
                    {
                        ComboBoxProject.SelectedItem = projectHandler.Project;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        /// <summary>
        /// Renders the new person and, when no stored person had been shown before, reinitializes
        /// the letter text with the person's salutation. The flag is read before RenderFormCustomer
        /// because that call can clear it; for example, the first stored person chosen on a new
        /// letter sets the salutation, and later choices leave the text alone.
        /// </summary>
        private void ChangePerson(Person person)
        {
            var isFirstPerson = _isFirstPerson;
            RenderFormCustomer(person);
            if (isFirstPerson)
            {
                var personSalutation = ProcessHandlerCustomerPersonUserControl.GetSalutationNameString();

                RtfTextBlockUserControl.Initialize(_dataCollection, true, personSalutation);
            }
        }

        /// <summary>
        /// When the user picks a process project after initialization, asks whether to take over
        /// its customer; only a Yes answer replaces the person through ChangePerson. Clearing the
        /// project or answering No keeps the current person.
        /// </summary>
        private void ComboBoxProcessProject_SelectedProcessProjectChanged(object sender, ProcessProject e)
        {
            try
            {
                if (_isInitialized && ProcessProjectChooseUserControl.SelectedProcessProject != null && PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.GetTranslation("QuestionCaptureChangedProcessProjectCustomer"), _dataCollection.GetTranslation("QuestionCaptureChangedProcessProjectCustomerHeadline"), MessageBoxResult.None) == MessageBoxResult.Yes)
                {

                    ChangePerson(ProcessProjectChooseUserControl.SelectedProcessProject.Customer);

                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Text

        /// <summary>
        /// The rich-text control shows and edits the process's formatted text directly; SaveText
        /// copies it back.
        /// </summary>
        private void RenderFormText(Process process)
        {
            RtfTextBlockUserControl.RtfTextDocument = process.FormattedText;
        }
        private bool SaveText(Process process)
        {
            process.FormattedText = RtfTextBlockUserControl.RtfTextDocument;
            return true;
        }
        /// <summary>
        /// Lets the user pick a stored text block in a modal dialog; its formatted text is inserted
        /// only after a save and when that text is not null.
        /// </summary>
        private void TextBlockButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var textBlockChooseHandler = new TextBlockChooseHandler(_dataCollection, null);
                textBlockChooseHandler.Owner = this;
                textBlockChooseHandler.ShowDialog();
                if (textBlockChooseHandler.Saved)
                {
                    if (textBlockChooseHandler.Current.TextFormatted != null)
                    {
                        RtfTextBlockUserControl.SetRtfText(textBlockChooseHandler.Current.TextFormatted);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        #endregion

        #region Connected Processes

        /// <summary>
        /// Shows the processes sharing this process's root. A non-empty root first loads matching
        /// processes into the collection; the hash is quoted for the filter, with single quotes
        /// doubled. Processes with an empty root never match, so a process without a root shows an
        /// empty list.
        /// </summary>
        private void RenderFormProcesses(Process process)
        {
            if (! string.IsNullOrEmpty(process.RootProcessHashcode))
            {
                _dataCollection.AppendProcesses(" RootProcessHashcode = '" + process.RootProcessHashcode.Replace("'", "''") + "'");
            }

            var foundProcesses = _dataCollection.Processes.Where(p => !string.IsNullOrEmpty(p.RootProcessHashcode) && p.RootProcessHashcode == process.RootProcessHashcode).ToList();
            ConnectedProcessesUserControl.DisplayProcesses(foundProcesses);
        }

        #endregion

        #region Documents

        /// <summary>
        /// Documents, images and notices are handed to their user controls for editing; the
        /// matching Save methods copy the lists and the removed entries back.
        /// </summary>
        private void RenderFormDocuments(Process process)
        {
            DocumentUserControl.Documents = process.Documents;
        }

        /// <summary>
        /// Removed documents are handed over separately so that storing the process can deal with
        /// deleted entries.
        /// </summary>
        private bool SaveDocuments(Process process)
        {
            process.Documents = DocumentUserControl.Documents;
            process.RemovedDocuments = DocumentUserControl.RemovedDocuments;
            return true;
        }

        #endregion

        #region Images

        private void RenderFormImages(Process process)
        {
            ImageUserControl.Images = process.Images;
        }

        private bool SaveImages(Process process)
        {
            process.Images = ImageUserControl.Images;
            process.RemovedImages = ImageUserControl.RemovedImages;
            return true;
        }

        #endregion

        #region Notices

        private void RenderFormNotices(Process process)
        {
            NoticeUserControl.Notices = process.Notices;
            NoticeUserControl.RefreshDataGrid();
        }

        private bool SaveNotices(Process process)
        {
            process.Notices = NoticeUserControl.Notices;
            process.RemovedNotices = NoticeUserControl.RemovedNotices;
            return true;
        }
        /// <summary>
        /// The person notice tab edits the notices of the loaded _person, which Save stores along
        /// with the process.
        /// </summary>
        private void RenderFormNoticesPerson(Person person)
        {
            NoticeUserControlPerson.Notices = person.Notices;
            NoticeUserControlPerson.RefreshDataGrid();
        }

        private bool SaveNoticesPerson(Person person)
        {
            person.Notices = NoticeUserControlPerson.Notices;
            person.RemovedNotices = NoticeUserControlPerson.RemovedNotices;
            return true;
        }
        #endregion

        #region Control Buttons

        /// <summary>
        /// Blocks leaving the process tab while it is invalid. SelectionChanged bubbles up from
        /// combo boxes and grids inside the tabs, so only events raised by a TabControl whose
        /// removed item is a TabItem count. When the tab left is the process tab and validation
        /// fails, the errors are shown and that tab is selected again.
        /// </summary>
        private void TabControl_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    if (e.OriginalSource != null && e.OriginalSource.GetType() == typeof(TabControl))
                    {
                        if (e.RemovedItems != null && e.RemovedItems.Count > 0 && e.RemovedItems[0].GetType() == typeof(TabItem))
                        {
                            string errorMessage = string.Empty;
                            if ((TabItem)e.RemovedItems[0] == TabItemProcess)
                            {
                                // Test if all fields are filled out correctly
                                if (!TabProcessIsValid(ref errorMessage))
                                {
                                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                                    TabControl.SelectedItem = TabItemProcess;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Save and close; the window stays open when Save fails, so the user can correct the form.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Writes the form into _process and stores it; returns false when validation or storing
        /// fails. A new process gets its identifier reserved only after validation passed, which
        /// overwrites anything SaveProcess copied from the text box. A new process is then added to
        /// the collection, an existing one is marked changed, and both record the current user as
        /// last modifier.
        /// </summary>
        public bool Save()
        {
            // Read before anything is saved, so the reservation, the collection add and the
            // CREATED history all depend on the state at the start of this call.
            bool create = !_process.IsStored;
            if (!SaveProcess(_process))
            {
                return false;
            }

            if (!SaveDocuments(_process))
            {
                return false;
            }

            if (!SaveImages(_process))
            {
                return false;
            }

            if (!SaveText(_process))
            {
                return false;
            }

            if (!SaveNotices(_process))
            {
                return false;
            }

            // Reserve Identifier for new process here!
            if (create)
            {
                // The number assignment is picked for the Letter target and the process's client,
                // and the reserved identifier is built from the process's text replacement list.
                _genericNumber = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, GenericNumberTargetType.Letter, _process.Client);
                _process.Identifier = _genericNumber.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(_process));
                TextBoxIdentifier.Text = _process.Identifier;
            }

            if (!_process.IsStored)
            {
                _process.IsStored = false;
                _process.HasChanged = false;
                _process.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                // Creator and collection membership are set only for processes that were not
                // stored yet.
                _dataCollection.Processes.Add(_process);
            }
            else
            {
                _process.IsStored = true;
                _process.HasChanged = true;
            }
            _process.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            // Storing runs behind a splash screen; the finally block stops it on success and on
            // failure, and any exception is logged and reported as false.
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
                
                StoringProcessor.HandleStorable(_process);
                
                // Save person
                if (_person != null)
                {
                    SaveNoticesPerson(_person);
                    _person.IsStored = true;
                    _person.IsLoaded = true;
                    _person.HasChanged = true;
                    StoringProcessor.HandleStorable(_person);
                }

                TabManager.Instance(Owner, null, _dataCollection).RefreshDataGrid(TabManagerTabs.Process);
                History history = null;
                // process history after process is submitted so the history may contain new process properties
                if (create)
                {
                    history = ProcessController.CreateHistoryForProcess(_dataCollection, _process, HistoryAction.GetAction(_dataCollection.Configuration, "CREATED"));
                }
                else
                {
                    history = ProcessController.CreateHistoryForProcess(_dataCollection, _process, HistoryAction.GetAction(_dataCollection.Configuration, "EDITED"));
                }
                HistoryHandlerController.AddHistory(_dataCollection, history, true);

                // Saves any mails waiting for this process's hashcode; Window_Closed removes that
                // entry from the waiting list.
                ProcessMailController.SaveFromWaitingList(_dataCollection, CurrentStorable.Hashcode);

                return true;
            }
            catch (Exception e)
            {
                e.Log(CurrentStorable);
                return false;
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Closing runs Window_Closing, which may ask whether to save first.
        /// </summary>
        private void CancelButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves but keeps the window open.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                    Saved = true;
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves first and exports only when saving succeeded. The collection queue is awaited in
        /// between, and the export receives the process as a one-item list.
        /// </summary>
        private void ButtonExportPdf_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                var saved = Save();
                _dataCollection.WaitForQueue();
                if (saved && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0, true);

                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Same as the PDF export with a different export mode; nothing is exported if saving
        /// fails.
        /// </summary>
        private void ButtonExportPrint_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save() && _process != null)
                {
                    ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 1, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Saves, then needs an e-mail address from the customer person control. A missing address
        /// shows an error even when the save worked. Otherwise the process is exported, the
        /// returned file path is attached to a mail addressed to that person, and the mail dialog
        /// opens with the identifier as subject.
        /// </summary>
        private void ButtonExportEmail_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                var saved = Save();
                string email = ProcessHandlerCustomerPersonUserControl.TextBoxEmailUserControl.Email;

                if (string.IsNullOrEmpty(email))
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorFormErrorEmail"));
                }
                else if (saved && _process != null)
                {
                    if (!string.IsNullOrEmpty(email))
                    {
                        var pdfPath = ProcessUserControl.ExportPdfPrint(this, _dataCollection, _process.ToList(), 0, true);
                        MAPI mail = new MAPI();
                        mail.AddAttachment(pdfPath);
                        mail.AddRecipientTo(email);
                        mail.SendMailPopup(_process.Identifier, string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        #endregion

        /// <summary>
        /// Once the window is shown, an existing process is checked for a lock: a locked process
        /// makes the form read-only with a notice, otherwise this window takes the lock and notes
        /// it in _lockedByMe for Window_Closed.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);

                //Window als erstes Focusieren
                Activate();
                // _process is never null after construction, so new letters go through the lock
                // check as well.
                if (_process != null)
                {
                    if (_syncLogDao.ObjectIsLocked(_process))
                    {
                        // Object is locked, disable Control
                        EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        // Object is not locked, lock it and have it unlocked on window close.
                        _syncLogDao.LockObject(_process, null);
                        _lockedByMe = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }     

        /// <summary>
        /// Releases the lock if this window holds it, refreshes the project, process and mail tabs
        /// of the owner, selects the process in the process list and removes the handlers added in
        /// Initialize and InitializeProcess, so the customer control no longer calls into this
        /// closed window.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Ungenutzte Parameter entfernen", Justification = "<Ausstehend>")]
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }

                // Only release the process if it was locked by me.
                if (_process != null && _lockedByMe)
                {
                    _syncLogDao.ReleaseObject(_process);
                }
                var tabManager = TabManager.Instance(Owner, null, _dataCollection);

                tabManager.RefreshDataGrid(TabManagerTabs.ProcessProject);
                tabManager.RefreshDataGrid(TabManagerTabs.Process);
                tabManager.RefreshDataGrid(TabManagerTabs.Mail);
                if (tabManager.ProcessUserControlInstance != null && _process != null)
                {
                    tabManager.ProcessUserControlInstance.SelectProcess(_process);
                }
                ProcessMailController.RemoveFromWaitingList(CurrentStorable?.Hashcode);
                ProcessHandlerCustomerChooseUserControl.OnPersonCreated -= NewPersonAction;
                ProcessHandlerCustomerChooseUserControl.OnContactChoosed -= ChangeContactAction;
                ProcessHandlerCustomerChooseUserControl.OnPersonEdited -= OnPersonEdited;
                ProcessHandlerCustomerChooseUserControl.OnPersonChoosed -= OnPersonChoosen;
                ConnectedProcessesUserControl.CleanUpGarbage();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Asks about saving only when saving is possible (SaveButton enabled, so not read-only),
        /// the current user wants the question, and nothing has been saved yet. Yes saves and
        /// cancels the close if saving fails, No closes without saving, Cancel keeps the window
        /// open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Test if all fields are filled out correctly
                if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                {
                    if (!Saved)
                    {
                        MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSaveProcess"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseProcess"));

                        if (result == MessageBoxResult.Yes)
                        {
                            // Speichern
                            if (Save())
                            {
                                Saved = true;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                        if (result == MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }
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
