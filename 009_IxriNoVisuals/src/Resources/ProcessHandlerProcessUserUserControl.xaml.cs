/*
 * Lets the user choose which users belong to a process or a process project, shown as a data grid
 * with a checkbox per row. Initialize must run first, because it stores the data collection that
 * every other method reads and builds the grid columns. An AugmentForm overload then loads the
 * stored process users, builds the selection rows and binds them to the grid.
 * SetSelectedProcessUser can overwrite the checks. Save deletes stored rows that are unchecked and
 * stores checked ones. For a process it may also create a payment-release reminder and rewrites
 * the users of processes linked to it by order connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Windows.Controls;
using CyraRex.Controller;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessHandlerProcessUserUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerProcessUserUserControl
    {
        private DataCollection _dataCollection;
        private Process _process;

        /// <summary>
        /// Builds a fresh list from the data collection on every read, sorted by name. The setter
        /// discards any value assigned to it.
        /// </summary>
        public List<PersonUserGroup> PossibleUserGroups
        {
            get
            {
                return
                    _dataCollection.PersonUserGroups.ToList()
                        .OrderBy(p => p.Name)
                        .ToList();
            }
            set { }
        }

        public List<ProcessUser> CurrentStorable { get; set; }

        public List<SelectionHelper<ProcessUser>> ProcessUserList { get; set; }

        //Constructor
        public ProcessHandlerProcessUserUserControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Existing columns are cleared first so that a repeated call does not duplicate them. The
        /// checkbox column bound to IsSelected is inserted at index 0 after the configured columns
        /// are rendered, so it always ends up as the leftmost column.
        /// </summary>
        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.SelectableProcessUserColumns, true);
            DataGrid.Columns.Insert(0, DataGridFactory.CreateCheckBoxColumn(true, "", "IsSelected"));
        }

        public bool IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            DataGrid.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Only this overload sets _process, which Save later needs for reminders and for copying
        /// users. A process that is not yet stored counts as a creation. The process hashcode is
        /// applied after the list is built, so added rows get it too.
        /// </summary>
        public void AugmentForm(Client client, Process process)
        {
            _process = process;
            CurrentStorable = _dataCollection.GetProcessUserForProcess(process);
            AugmentForm(client, !process.IsStored);
            ProcessUserList.ForEach(pu => pu.Content.ProcessHashcode = process.Hashcode);
        }

        /// <summary>
        /// Never counts as a creation, so the default user is not added here, and _process keeps
        /// whatever value it had before.
        /// </summary>
        public void AugmentForm(Client client, ProcessProject processProject)
        {
            CurrentStorable = _dataCollection.GetProcessUserForProcessProject(processProject);
            AugmentForm(client, false);
            ProcessUserList.ForEach(pu => pu.Content.ProcessProjectHashcode = processProject.Hashcode);
        }

        private void AugmentForm(Client client, bool isProcessCreation)
        {
            ProcessUserList = CurrentStorable.CreateSelectableObjectList(pu => true);
            // Rows are unchecked when the user is null, has no PersonClients, or has none for this
            // client. If such a row is already stored, Save will then delete it.
            foreach (var processUser in from processUser in ProcessUserList let user = processUser.Content?.User where user?.PersonClients == null || !user.PersonClients.Any(puc => puc.Client == client) select processUser)
            {
                processUser.IsSelected = false;
            }

            // Adds the current user as a checked row only when the setting is on and the form is
            // for a process that is not yet stored.
            if (_dataCollection.IxriNoSettings.SetDefaultUserOnProcessCreation&&isProcessCreation)
            {
                ProcessUserList.Add(new SelectionHelper<ProcessUser>()
                {
                    IsSelectable = true,
                    IsSelected = true,
                    Content = new ProcessUser()
                    {
                        User = _dataCollection.CurrentUser
                    }
                });
            }

            // Only checked rows with a user count here. Persons who are already checked are
            // therefore not offered a second time below.
            var selectedUserHashcodes = ProcessUserList.Where(spu => spu.IsSelected && spu.Content.User != null).Select(spu => spu.Content.User.Hashcode).ToList();

            foreach (var person in ClientController.GetPersonByClient(client).Where(p => p != null && !selectedUserHashcodes.Contains(p.Hashcode)).ToList())
            {
                // Persons with no PersonUser entry are skipped. The rows that are added get no
                // explicit IsSelected or IsSelectable value.
                var personUser = _dataCollection.PersonUser[person.Hashcode];
                if (personUser == null) continue;
                ProcessUserList.Add(new SelectionHelper<ProcessUser>()
                {
                    Content = new ProcessUser()
                    {
                        User = personUser
                    }
                });
            }
            DataGrid.ItemsSource = ProcessUserList;
        }

        /// <summary>
        /// Matches rows to the given list by user hashcode. Each row is reset first, so a row
        /// absent from the list ends unchecked with no additional group. For example, a row for
        /// user X and a list entry for X with group G leaves that row checked with G.
        /// </summary>
        public void SetSelectedProcessUser(List<ProcessUser> processUsers)
        {
            foreach (var item in ProcessUserList)
            {
                item.IsSelected = false;
                item.Content.AdditionalUserGroup = null;
                var correctItem = processUsers.FirstOrDefault(p => p.User?.Hashcode == item.Content.User?.Hashcode);
                if (correctItem == null) continue;
                item.IsSelected = true;
                item.Content.AdditionalUserGroup = correctItem.AdditionalUserGroup;
            }
        }

        /// <summary>
        /// Always reports the form as valid.
        /// </summary>
        public bool FormIsValid(DataCollection dataCollection, ref string errorMessage)
        {
			return true;
        }

        public void Save()
        {

            // Replaces a null or empty list so the loops below run over an empty list instead.
            if (ProcessUserList == null || ProcessUserList.Count == 0)
            {
                ProcessUserList = new List<SelectionHelper<ProcessUser>>();
            }

            var selectedProcessUserList = ProcessUserList.Where(pt => pt.IsSelected).Select(pth => pth.Content).ToList();

            foreach (var outdatedProcessUser in ProcessUserList)
            {
                // Unchecked rows that were never stored have nothing to delete and are skipped.
                // Stored ones are flagged deleted, removed from both collections and then handed
                // to the storing processor.
                if (outdatedProcessUser.IsSelected || !outdatedProcessUser.Content.IsStored) continue;
                outdatedProcessUser.Content.IsDeleted = true;

                CurrentStorable.Remove(outdatedProcessUser.Content);
                _dataCollection.ProcessUser.Remove(outdatedProcessUser.Content);
                StoringProcessor.HandleStorable(outdatedProcessUser.Content);
            }

            var newUser = new List<PersonUser>();
            if (selectedProcessUserList != null)
                foreach (var processUser in selectedProcessUserList)
                {
                    // A user is collected as new only when AddUnique returns true, and only these
                    // users are considered for the reminder.
                    if (CurrentStorable.AddUnique(processUser))
                    {
                        newUser.Add(processUser.User);
                    }

                    _dataCollection.ProcessUser.AddUnique(processUser);
                    // Already stored entries are marked as changed before they are handed to the
                    // storing processor.
                    if (processUser.IsStored)
                        processUser.HasChanged = true;
                    StoringProcessor.HandleStorable(processUser);
                }

            // The reminder is created before the copy step. The copy step reads CurrentStorable as
            // this method left it.
            SendReminderToProcessUser(newUser);

            CopyToConnectedProcesses();
        }

        private void CopyToConnectedProcesses()
        {
            // Has no effect for process-project forms, since _process is only set by the process
            // overload.
            if (_process == null) return;
            var storer = new ProcessNodeNetworkStorer(_dataCollection.Client);
            var controller = new BasicNodeNetworkController<Process, ProcessNodeConnection>();
            storer.Load(_process, ProcessNodeConnectionType.Order);
            // Takes the island of processes connected by order connections, without this process
            // and without any that are deleted, cancelled or cancel processes.
            var processes = controller.GetIslandForNode(storer.NodeNetwork, _process).Nodes
                .Where(p => p != null && p != _process && !p.IsDeleted && !p.IsCancelled && !p.IsCancelProcess).ToList();
            foreach (var process in processes)
            {
                // Every existing user of a linked process is deleted. For example, if the linked
                // process had 3 users and this form has 2, the 3 are removed and 2 new copies are
                // created.
                foreach (var processUser in process.ProcessUser)
                {
                    processUser.IsDeleted = true;
                    StoringProcessor.HandleStorable(processUser);
                    DataCollection.CurrentInstance.ProcessUser.Remove(processUser);
                }
                process.ProcessUser.Clear();
                if (CurrentStorable.Count > 0)
                {
                    for (int i = 0; i < CurrentStorable.Count; i++)
                    {
                        // Each copy carries the user and additional group of its source, points to
                        // the linked process and is marked as loaded but not stored.
                        var processUser = new ProcessUser();
                        processUser.User = CurrentStorable[i]?.User;
                        processUser.ProcessHashcode = process.Hashcode;
                        processUser.AdditionalUserGroup = CurrentStorable[i]?.AdditionalUserGroup;
                        processUser.IsLoaded = true;
                        processUser.IsStored = false;
                        processUser.HasChanged = false;
                        process.ProcessUser?.Add(processUser);
                        StoringProcessor.HandleStorable(processUser);
                        DataCollection.CurrentInstance.ProcessUser.Add(processUser);
                    }
                }
            }
        }

        private void SendReminderToProcessUser(List<PersonUser> user)
        {
            // Returns early unless there is a process with at least one new user, the process is
            // an incoming invoice, and its payment is not yet released.
            if (_process == null || user == null || user.Count <= 0 ||
                _process.ProcessVariation != ProcessVariation.IncomingInvoice || _process.PaymentReleased)
                return;
            // Only users who pass the payment-release rights check receive the reminder. The
            // details text is formatted with the process identifier.
            var usersToInform = user.Where(u => ProcessController.CheckUserRightsToReleasePayment(_dataCollection, _process, u)).ToStorableDictionary();
            var title = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderIncomingInvoiceReleasePaymentSubject");
            var infoText = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderIncomingInvoiceReleasePaymentDetails"),
                _process.Identifier);

            ReminderController.CreateAndStoreReminder(_dataCollection, ReminderType.Reminder, title, DateTime.Now, infoText, usersToInform, null, _process);
        }
    }
}
