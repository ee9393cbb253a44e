/*
 * Presents a modal window showing one process with its direct predecessors and successors in a
 * follow-up network, and lets the user link, unlink, create and edit those neighbours. AugmentForm
 * loads the current process and its network through the network storer, then fills two grid-bound
 * lists from the connections that touch it. Routed commands, gated by read-only state, user rights
 * and grid selection, change those lists and the shared network in memory. Save connects and
 * stores every listed and removed process, then the current one, and persists the network last.
 * Loading the window takes an edit lock on the process, and closing it releases the lock only if
 * this window took it.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for FollowUpOverviewHandler.xaml
    /// </summary>
    public partial class FollowUpOverviewHandler : Window, IStorableHandlerUserControl<Process>
    {
        #region Properties

        /// <summary>
        /// Shared data context used for translations, configuration, the current user's rights,
        /// storage and locking.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Holds the follow-up network loaded for the current process; loading, removal, connecting
        /// and saving all work on this one instance.
        /// </summary>
        private ProcessNodeNetworkStorer _networkStorer;
        /// <summary>
        /// Supplies the graph operations (island lookup, connectivity test, connecting) that are
        /// applied to the storer's network.
        /// </summary>
        private BasicNodeNetworkController<Process, ProcessNodeConnection> _controller;
        /// <summary>
        /// Set only when this window took the lock itself, so ReleaseWindow never frees a lock held
        /// by someone else.
        /// </summary>
        private Boolean _lockedByMe;
        /// <summary>
        /// Checks, takes and releases object locks for the process shown in this window.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;

        /// <summary>
        /// Bound as ItemsSource of the preceding grid in Initialize; reassigning the property would
        /// leave the grid showing the old list, so callers should mutate it in place.
        /// </summary>
        public List<Process> PrecedingProcesses { get; set; }
        /// <summary>
        /// Bound as ItemsSource of the following grid in Initialize, with the same rule as
        /// PrecedingProcesses about mutating rather than replacing it.
        /// </summary>
        public List<Process> FollowingProcesses { get; set; }
        /// <summary>
        /// Processes removed from either list; they no longer appear in the grids but still have to
        /// be stored by Save so their changed connections are persisted.
        /// </summary>
        public List<Process> ProcessesToStore { get; set; }

        /// <summary>
        /// Builds the exclusion set for the chooser dialogs by concatenating both lists and every
        /// node of the loaded network. Duplicates are possible but harmless, because the result is
        /// only queried with Contains.
        /// </summary>
        private List<Process> GetAllConnectedProcesses()
        {
            var allProcesses = new List<Process>();

            allProcesses.AddRange(this.PrecedingProcesses);
            allProcesses.AddRange(this.FollowingProcesses);
            allProcesses.AddRange(this._networkStorer.NodeNetwork.Nodes);

            return allProcesses;
        }

        /// <summary>
        /// Process at the centre of the window; set by AugmentForm and used as the reference node
        /// for every connection lookup.
        /// </summary>
        public Process CurrentStorable { get; set; }

        public bool Saved { get; set; }

        public bool IsReadOnly { get; set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        #region Commands

        /// <summary>
        /// Each command is its own instance, bound to its handlers and button in
        /// HandleCommandBindings; the window's CommandBindings make them resolve only inside this
        /// window.
        /// </summary>
        public RoutedCommand CommandEditCurrentProcess = new RoutedCommand();
        public RoutedCommand CommandEditPrecedingConnections = new RoutedCommand();
        public RoutedCommand CommandEditFollowingConnections = new RoutedCommand();
        public RoutedCommand CommandJumpForward = new RoutedCommand();
        public RoutedCommand CommandJumpBack = new RoutedCommand();
        public RoutedCommand CommandSelectPrecedingProcess = new RoutedCommand();
        public RoutedCommand CommandEditPrecedingProcess = new RoutedCommand();
        public RoutedCommand CommandRemovePrecedingProcess = new RoutedCommand();
        public RoutedCommand CommandSelectFollowingProcess = new RoutedCommand();
        public RoutedCommand CommandCreateFollowingProcess = new RoutedCommand();
        public RoutedCommand CommandEditFollowingProcess = new RoutedCommand();
        public RoutedCommand CommandRemoveFollowingProcess = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion Commands

        #endregion Properties

        #region Constructor

        /// <summary>
        /// InitializeComponent must run first because Initialize touches the grids, buttons and
        /// labels declared in XAML.
        /// </summary>
        public FollowUpOverviewHandler(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;

            Initialize();
        }

        /// <summary>
        /// Creates the helpers, wires the commands, translates the captions, then renders the
        /// configured process columns on both grids and binds them to fresh empty lists. The lists
        /// must exist before AugmentForm calls LoadNodeConnections, which clears and refills them.
        /// </summary>
        private void Initialize()
        {
            this._syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            this._networkStorer = new ProcessNodeNetworkStorer(this._dataCollection.Client);
            this._controller = new BasicNodeNetworkController<Process, ProcessNodeConnection>();

            HandleCommandBindings();
            TranslateControls();

            Controller.DataGridControls.RenderDataGridColumns(DataGridPrecedingProcesses, _dataCollection.Configuration.ProcessColumns, true, 0);
            this.PrecedingProcesses = new List<Process>();
            // A List does not raise change notifications, so after every later mutation the grid
            // only updates through RefreshDataGrids.
            DataGridPrecedingProcesses.ItemsSource = this.PrecedingProcesses;

            Controller.DataGridControls.RenderDataGridColumns(DataGridFollowingProcesses, _dataCollection.Configuration.ProcessColumns, true, 0);
            this.FollowingProcesses = new List<Process>();
            DataGridFollowingProcesses.ItemsSource = this.FollowingProcesses;

            // Starts empty for each window; entries are added only by the two remove commands.
            this.ProcessesToStore = new List<Process>();
        }

        #endregion Constructor

        #region Common Functions

        /// <summary>
        /// Replaces the window title, labels and button captions with texts looked up by key; the
        /// two Select, Edit and Remove buttons share one key per pair.
        /// </summary>
        private void TranslateControls()
        {
            var ctlTranslator = ControlTranslator.Instance(this._dataCollection);

            ctlTranslator.TranslateWindow(this, "TitleFollowUpOverviewHandler");

            ctlTranslator.TranslateLabel(PrecedingProcessesLabel, "PrecedingProcesses");
            ctlTranslator.TranslateLabel(CurrentProcessLabel, "CurrentProcess");
            ctlTranslator.TranslateLabel(FollowingProcessesLabel, "FollowingProcesses");

            ctlTranslator.TranslateButton(ApplyButton, "ButtonApply");
            ctlTranslator.TranslateButton(SaveButton, "ButtonSave");
            ctlTranslator.TranslateButton(CancelButton, "ButtonCancel");
            ctlTranslator.TranslateButton(CreateFollowingProcessButton, "ButtonNew");
            ctlTranslator.TranslateButton(SelectPrecedingProcessButton, "ButtonSelect");
            ctlTranslator.TranslateButton(SelectFollowingProcessButton, "ButtonSelect");
            ctlTranslator.TranslateButton(EditPrecedingProcessButton, "ButtonEdit");
            ctlTranslator.TranslateButton(EditFollowingProcessButton, "ButtonEdit");
            ctlTranslator.TranslateButton(RemovePrecedingProcessButton, "ButtonRemove");
            ctlTranslator.TranslateButton(RemoveFollowingProcessButton, "ButtonRemove");
        }

        /// <summary>
        /// Binds every command to its Executed and CanExecute handlers and assigns it to its
        /// button, so WPF enables or disables each button from the matching CanExecute result.
        /// </summary>
        private void HandleCommandBindings()
        {
            var bindingEditCurrentProcess = new CommandBinding(CommandEditCurrentProcess, CommandEditCurrentProcess_Executed, CanEditCurrentProcess);
            this.CommandBindings.Add(bindingEditCurrentProcess);
            EditCurrentProcessButton.Command = CommandEditCurrentProcess;

            var bindingEditPrecedingConnections = new CommandBinding(CommandEditPrecedingConnections, CommandEditPrecedingConnections_Executed, CanEditPrecedingConnections);
            this.CommandBindings.Add(bindingEditPrecedingConnections);
            EditPrecedingConnectionsButton.Command = CommandEditPrecedingConnections;

            var bindingEditFollowingConnections = new CommandBinding(CommandEditFollowingConnections, CommandEditFollowingConnections_Executed, CanEditFollowingConnections);
            this.CommandBindings.Add(bindingEditFollowingConnections);
            EditFollowingConnectionsButton.Command = CommandEditFollowingConnections;

            var bindingSelectPrecedingProcess = new CommandBinding(CommandSelectPrecedingProcess, CommandSelectPrecedingProcess_Executed, CanSelectPrecedingConnection);
            this.CommandBindings.Add(bindingSelectPrecedingProcess);
            SelectPrecedingProcessButton.Command = CommandSelectPrecedingProcess;

            var bindingEditPrecedingProcess = new CommandBinding(CommandEditPrecedingProcess, CommandEditPrecedingProcess_Executed, CanEditPrecedingProcess);
            this.CommandBindings.Add(bindingEditPrecedingProcess);
            EditPrecedingProcessButton.Command = CommandEditPrecedingProcess;

            var bindingRemovePrecedingProcess = new CommandBinding(CommandRemovePrecedingProcess, CommandRemovePrecedingProcess_Executed, CanRemovePrecedingProcess);
            this.CommandBindings.Add(bindingRemovePrecedingProcess);
            RemovePrecedingProcessButton.Command = CommandRemovePrecedingProcess;

            var bindingSelectFollowingProcess = new CommandBinding(CommandSelectFollowingProcess, CommandSelectFollowingProcess_Executed, CanSelectFollowingConnection);
            this.CommandBindings.Add(bindingSelectFollowingProcess);
            SelectFollowingProcessButton.Command = CommandSelectFollowingProcess;

            var bindingCreateFollowingProcess = new CommandBinding(CommandCreateFollowingProcess, CommandCreateFollowingProcess_Executed, CanCreateFollowingProcess);
            this.CommandBindings.Add(bindingCreateFollowingProcess);
            CreateFollowingProcessButton.Command = CommandCreateFollowingProcess;

            var bindingEditFollowingProcess = new CommandBinding(CommandEditFollowingProcess, CommandEditFollowingProcess_Executed, CanEditFollowingProcess);
            this.CommandBindings.Add(bindingEditFollowingProcess);
            EditFollowingProcessButton.Command = CommandEditFollowingProcess;

            var bindingRemoveFollowingProcess = new CommandBinding(CommandRemoveFollowingProcess, CommandRemoveFollowingProcess_Executed, CanRemoveFollowingProcess);
            this.CommandBindings.Add(bindingRemoveFollowingProcess);
            RemoveFollowingProcessButton.Command = CommandRemoveFollowingProcess;

            // No CanExecute handler is given here, so neither read-only mode nor user rights gate
            // Cancel; Escape triggers it as well.
            var bindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(bindingCancel);
            CancelButton.Command = CommandCancel;
            Controller.Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

            var bindingSave = new CommandBinding(CommandSave, CommandSave_Executed, CanSave);
            this.CommandBindings.Add(bindingSave);
            SaveButton.Command = CommandSave;
            // Ctrl+S runs Apply, which saves and keeps the window open, while Ctrl+Return runs
            // Save, which saves and then closes.
            Controller.Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Controller.Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);

            // Apply is reachable here only through the Ctrl+S gesture, since this method assigns
            // the command to no button.
            var bindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(bindingApply);
        }

        #region Can Execute

        /// <summary>
        /// Apply additionally requires ApplyButton to be enabled, so disabling that button also
        /// blocks the Ctrl+S shortcut.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled
                           && !IsReadOnly
                           && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");

        }

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly
                           && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanSelectPrecedingConnection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly
                           && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanSelectFollowingConnection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly
                           && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        /// <summary>
        /// Creating a follow-up needs the CREATE right rather than EDIT, because it produces a new
        /// process.
        /// </summary>
        private void CanCreateFollowingProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly
                           && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE");
        }

        /// <summary>
        /// Like the other edit and remove checks, this requires exactly one selected row, so a
        /// multi-selection disables the action even though SelectedItem is set.
        /// </summary>
        private void CanRemoveFollowingProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly
                           && DataGridFollowingProcesses.SelectedItem != null
                           && DataGridFollowingProcesses.SelectedItems.Count == 1
                           && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanEditFollowingProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly
                           && DataGridFollowingProcesses.SelectedItem != null
                           && DataGridFollowingProcesses.SelectedItems.Count == 1
                           && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanRemovePrecedingProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly
                           && DataGridPrecedingProcesses.SelectedItem != null
                           && DataGridPrecedingProcesses.SelectedItems.Count == 1
                           && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanEditPrecedingProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly
                           && DataGridPrecedingProcesses.SelectedItem != null
                           && DataGridPrecedingProcesses.SelectedItems.Count == 1
                           && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        /// <summary>
        /// Editing a connection also requires a current process, because the connection is opened
        /// between it and the selected row.
        /// </summary>
        private void CanEditFollowingConnections(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly
                           && CurrentStorable != null
                           && DataGridFollowingProcesses.SelectedItem != null
                           && DataGridFollowingProcesses.SelectedItems.Count == 1
                           && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanEditPrecedingConnections(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly
                           && CurrentStorable != null
                           && DataGridPrecedingProcesses.SelectedItem != null
                           && DataGridPrecedingProcesses.SelectedItems.Count == 1
                           && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanEditCurrentProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly
                           && CurrentStorable != null
                           && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        #endregion Can Execute

        #region Executed Commands

        /// <summary>
        /// Every Executed handler wraps its work in try/catch and logs failures against the current
        /// process, so an exception never propagates out of a command.
        /// </summary>
        private void CommandEditCurrentProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                EditProcess(CurrentStorable);
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Close is reached only if Save did not throw; on failure the exception is logged and the
        /// window stays open with its unsaved edits.
        /// </summary>
        private void CommandSave_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Save();

                Close();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        private void CommandCancel_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Save();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// The preceding row is passed first and the current process second, keeping the
        /// predecessor-to-successor order that EditFollowUps expects.
        /// </summary>
        private void CommandEditPrecedingConnections_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridPrecedingProcesses.SelectedItem != null)
                {
                    EditFollowUps(DataGridPrecedingProcesses.SelectedItem as Process, CurrentStorable);
                }

                RefreshDataGrids();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        private void CommandEditPrecedingProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridPrecedingProcesses.SelectedItem != null)
                {
                    EditProcess(DataGridPrecedingProcesses.SelectedItem as Process);
                }

                RefreshDataGrids();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Opens the process chooser from the DI container, owned by this window, restricted to
        /// confirmed rental processes that are neither the current process nor already connected.
        /// </summary>
        private void CommandSelectPrecedingProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var selectHandler = Di.Get<IProcessChooseHandler>();
                selectHandler.Owner = this;

                // Captured once before the dialog opens; the filter lambda below closes over this
                // list.
                var processesToExclude = GetAllConnectedProcesses();

                selectHandler.LambdaFilter += p => p.ProcessType == ProcessType.RentalProcess
                                                   && p.ProcessVariation == ProcessVariation.Confirmation
                                                   && p != CurrentStorable
                                                   && !processesToExclude.Contains(p);
                // The filter has to be applied before ShowDialog so the chooser opens already
                // restricted.
                selectHandler.Filter();

                selectHandler.ShowDialog();

                // The chosen process is only added to the list; its network connection is created
                // later, when Save calls ConnectProcesses for each preceding process.
                if (selectHandler.SelectedItem != null
                    && !this.PrecedingProcesses.Contains(selectHandler.SelectedItem))
                {
                    this.PrecedingProcesses.Add(selectHandler.SelectedItem);
                }

                RefreshDataGrids();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Unlinks the selected predecessor; the change stays in memory until Save stores the
        /// process and the network.
        /// </summary>
        private void CommandRemovePrecedingProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridPrecedingProcesses.SelectedItem != null)
                {
                    var process = DataGridPrecedingProcesses.SelectedItem as Process;

                    this.PrecedingProcesses.Remove(process);
                    // The process is marked changed and queued in ProcessesToStore, because once
                    // it leaves PrecedingProcesses the save loops over the lists would no longer
                    // reach it.
                    process.HasChanged = true;
                    this.ProcessesToStore.Add(process);

                    // Arguments go in predecessor-then-successor order, the reverse of the call in
                    // the following-process removal.
                    FollowUpController.RemovePositionConnections(this._dataCollection, process, CurrentStorable);

                    // Only the first connection whose Node1 is this process and whose Node2 is the
                    // current process is marked deleted.
                    var nodeConnection = this._networkStorer.NodeNetwork.NodeConnections
                                             .FirstOrDefault(nc => nc.Node1 == process && nc.Node2 == CurrentStorable);

                    if (nodeConnection != null)
                    {
                        // The connection is flagged rather than removed from the network, leaving
                        // the network save to act on the flag.
                        nodeConnection.IsDeleted = true;
                    }
                }

                RefreshDataGrids();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        private void CommandEditFollowingConnections_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridFollowingProcesses.SelectedItem != null)
                {
                    // Here the current process is the predecessor and the selected following row
                    // the successor.
                    EditFollowUps(CurrentStorable, DataGridFollowingProcesses.SelectedItem as Process);
                }

                RefreshDataGrids();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        private void CommandEditFollowingProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridFollowingProcesses.SelectedItem != null)
                {
                    EditProcess(DataGridFollowingProcesses.SelectedItem as Process);
                }

                RefreshDataGrids();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Same chooser flow as the preceding selection, with the same filter; the chosen process
        /// is connected only when Save runs.
        /// </summary>
        private void CommandSelectFollowingProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var selectHandler = Di.Get<IProcessChooseHandler>();
                selectHandler.Owner = this;

                var processesToExclude = GetAllConnectedProcesses();

                selectHandler.LambdaFilter += p => p.ProcessType == ProcessType.RentalProcess
                                                   && p.ProcessVariation == ProcessVariation.Confirmation
                                                   && p != CurrentStorable
                                                   && !processesToExclude.Contains(p);
                selectHandler.Filter();

                selectHandler.ShowDialog();

                if (selectHandler.SelectedItem != null
                    && !this.FollowingProcesses.Contains(selectHandler.SelectedItem))
                {
                    this.FollowingProcesses.Add(selectHandler.SelectedItem);
                }

                RefreshDataGrids();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Copies the current process, unlike selection, and connects the copy at once, so the
        /// connection exists in memory before Save.
        /// </summary>
        private void CommandCreateFollowingProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var followingProcess = FollowUpController.CopyProcess(this._dataCollection, CurrentStorable);
                // The copy's root hashcode is set to the copy's own hashcode, not to the current
                // process's root.
                followingProcess.RootProcessHashcode = followingProcess.Hashcode;
                ConnectProcesses(CurrentStorable, followingProcess);
                // Position links are created after the node connection, with the current process
                // as source and the copy as target.
                FollowUpController.ConnectPositionsInProcessCopies(this._dataCollection, CurrentStorable, followingProcess);

                // Adding the copy to FollowingProcesses is what makes Save store it, since the
                // copy exists nowhere else.
                this.FollowingProcesses.Add(followingProcess);

                RefreshDataGrids();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Mirror of the preceding removal: the process leaves the list, is marked changed and
        /// queued for storing, and its position links and network connection are undone.
        /// </summary>
        private void CommandRemoveFollowingProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridFollowingProcesses.SelectedItem != null)
                {
                    var process = DataGridFollowingProcesses.SelectedItem as Process;

                    this.FollowingProcesses.Remove(process);
                    process.HasChanged = true;
                    this.ProcessesToStore.Add(process);

                    // Here the current process is passed first because it is the predecessor of
                    // the removed process.
                    FollowUpController.RemovePositionConnections(this._dataCollection, CurrentStorable, process);

                    // Mirrors the preceding case. Only the first connection whose Node2 is this
                    // process and whose Node1 is the current process is marked deleted.
                    var nodeConnection = this._networkStorer.NodeNetwork.NodeConnections
                                             .FirstOrDefault(nc => nc.Node2 == process && nc.Node1 == CurrentStorable);

                    if (nodeConnection != null)
                    {
                        nodeConnection.IsDeleted = true;
                    }
                }

                RefreshDataGrids();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        #endregion Executed Commands

        #endregion Common Functions

        #region Function Calls and Handling

        /// <summary>
        /// Opens the standard process editor over this window through the DI-resolved manager, then
        /// refreshes the grids because edits can change the columns shown.
        /// </summary>
        private void EditProcess(Process process)
        {
            var handling = Di.Get<IProcessHandlerManager>();
            handling.OpenProcess(this, this._dataCollection, process, false, false, false);

            RefreshDataGrids();
        }

        /// <summary>
        /// Opens the dialog that edits the follow-up link between two processes, given as
        /// predecessor and successor, and refreshes the grids afterwards.
        /// </summary>
        private void EditFollowUps(Process firstProcess, Process secondProcess)
        {
            var followUpHandler = new FollowUpHandler(_dataCollection) { Owner = this };
            followUpHandler.AugmentForm(firstProcess, secondProcess);
            followUpHandler.ShowDialog();

            RefreshDataGrids();
        }

        #endregion Function Calls and Handling

        #region IStorableHandlerUserControl Implementation

        /// <summary>
        /// Must be called before the window loads, because LockWindow takes the lock only when
        /// CurrentStorable is already set.
        /// </summary>
        public void AugmentForm(Process storable)
        {
            CurrentStorable = storable;
            // The process is loaded before AugmentAll fills in its related data from the data
            // collection.
            storable.Load();
            storable.AugmentAll(this._dataCollection, null);

            CurrentProcessNameLabel.Content = storable.Identifier;

            // A process without a root hashcode becomes its own root, so later copies and saves
            // always have a root value.
            if (string.IsNullOrEmpty(CurrentStorable.RootProcessHashcode))
            {
                CurrentStorable.RootProcessHashcode = CurrentStorable.Hashcode;
            }

            LoadNodeConnections();
        }

        /// <summary>
        /// Rebuilds both lists from the network loaded for the current process. Only the island
        /// containing the current process is searched, and only direct neighbours are taken: with
        /// connections A to C, C to B and C to D and C current, preceding becomes [A] and following
        /// [B, D].
        /// </summary>
        private void LoadNodeConnections()
        {
            this.PrecedingProcesses.Clear();
            this.FollowingProcesses.Clear();

            // Loads only connections of the follow-up type for the current process, replacing
            // whatever the storer held before.
            this._networkStorer.Load(CurrentStorable, ProcessNodeConnectionType.FollowUp);

            var networkForNode = this._controller.GetIslandForNode(this._networkStorer.NodeNetwork, CurrentStorable);

            // A connection whose other end is null is skipped, so the lists never contain null
            // entries.
            if (networkForNode.NodeConnections.Any(nc => nc.Node2 == CurrentStorable && nc.Node1 != null))
            {
                this.PrecedingProcesses.AddRange(networkForNode.NodeConnections
                                                     .Where(nc => nc.Node2 == CurrentStorable && nc.Node1 != null)
                                                     .Select(nc => nc.Node1));
            }

            if (networkForNode.NodeConnections.Any(nc => nc.Node1 == CurrentStorable && nc.Node2 != null))
            {
                this.FollowingProcesses.AddRange(networkForNode.NodeConnections
                                                     .Where(nc => nc.Node1 == CurrentStorable && nc.Node2 != null)
                                                     .Select(nc => nc.Node2));
            }

            // The grids are refreshed before the selection is set, so index 0 refers to the newly
            // loaded first row.
            RefreshDataGrids();

            // Preselecting the first row makes the edit and remove commands available at once when
            // a list is not empty.
            if (this.PrecedingProcesses.Count > 0)
            {
                DataGridPrecedingProcesses.SelectedIndex = 0;
            }

            if (this.FollowingProcesses.Count > 0)
            {
                DataGridFollowingProcesses.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Needed after every list change, because the grids are bound to plain lists and do not
        /// see additions or removals on their own.
        /// </summary>
        private void RefreshDataGrids()
        {
            DataGridPrecedingProcesses.Items.Refresh();
            DataGridFollowingProcesses.Items.Refresh();
        }

        /// <summary>
        /// IsReadOnly is checked by every CanExecute handler except Cancel's, so setting it
        /// disables all editing commands; the grids are made read-only too and the notice label
        /// shows the reason.
        /// </summary>
        public void EnableReadOnlyForm(Boolean readOnly, string message)
        {
            IsReadOnly = readOnly;
            DataGridFollowingProcesses.IsReadOnly = readOnly;
            DataGridPrecedingProcesses.IsReadOnly = readOnly;

            LabelInfoNotice.Content = message;
        }

        /// <summary>
        /// Returns true unconditionally, so no input is ever rejected before saving.
        /// </summary>
        public Boolean Validate()
        {
            return true;
        }

        /// <summary>
        /// Creates a follow-up connection from source to target only when none exists, so running
        /// Apply and then Save does not add a second connection for the same pair.
        /// </summary>
        private void ConnectProcesses(Process source, Process target)
        {
            if (!this._controller.IsConnected(this._networkStorer.NodeNetwork, source, target))
            {
                // The new connection is typed as FollowUp so a later load, which filters on that
                // type, finds it again.
                this._controller.ConnectNodes(this._networkStorer.NodeNetwork, source, target).NodeConnectionType = ProcessNodeConnectionType.FollowUp;
            }

            // Check for faulty working day assigments
            FollowUpController.CheckFollowUpWorkingDays(this._dataCollection, source, target);

            // Both ends are marked changed so the storing step writes them even if nothing else on
            // them changed.
            source.HasChanged = true;
            target.HasChanged = true;
        }

        /// <summary>
        /// Stores everything in a fixed order: predecessors, successors, removed processes, then
        /// the current process, and the network last. Each process receives the shared network
        /// first, and the cast requires the storer's network to be a BasicNodeNetwork of processes,
        /// otherwise it throws to the calling command handler. The method returns true whenever it
        /// finishes.
        /// </summary>
        public Boolean Save()
        {
            foreach (var predProcess in this.PrecedingProcesses)
            {
                predProcess.HasChanged = true;
                predProcess.FollowUpProcessNodeNetwork = (BasicNodeNetwork<Process, ProcessNodeConnection>)this._networkStorer.NodeNetwork;

                // Predecessors chosen through the selection dialog get their connection here, with
                // the predecessor as source and the current process as target.
                ConnectProcesses(predProcess, CurrentStorable);

                StoringProcessor.HandleStorable(predProcess);
            }

            foreach (var allProcess in this.FollowingProcesses)
            {
                allProcess.HasChanged = true;
                allProcess.FollowUpProcessNodeNetwork = (BasicNodeNetwork<Process, ProcessNodeConnection>)this._networkStorer.NodeNetwork;

                // Successors are connected with the current process as source; the copy from
                // CommandCreateFollowingProcess is already connected, so this call only rechecks
                // working days.
                ConnectProcesses(CurrentStorable, allProcess);

                StoringProcessor.HandleStorable(allProcess);
            }

            // Removed processes are stored without reconnecting, so their deleted connections are
            // not recreated.
            foreach (var changedProcess in this.ProcessesToStore)
            {
                changedProcess.FollowUpProcessNodeNetwork = (BasicNodeNetwork<Process, ProcessNodeConnection>)this._networkStorer.NodeNetwork;

                StoringProcessor.HandleStorable(changedProcess);
            }

            CurrentStorable.HasChanged = true;
            CurrentStorable.FollowUpProcessNodeNetwork = (BasicNodeNetwork<Process, ProcessNodeConnection>)this._networkStorer.NodeNetwork;

            // Article disposition is filled in only after all neighbours are connected and stored,
            // just before the current process itself is stored.
            FollowUpController.FillArticleDisposition(this._dataCollection, CurrentStorable);

            StoringProcessor.HandleStorable(CurrentStorable);
            // The network is saved last, after every process it refers to has been handled.
            this._networkStorer.Save();

            return true;
        }

        #endregion IStorableHandlerUserControl Implementation

        #region Eventhandling

        /// <summary>
        /// Stops any splash screen, brings this window to the front and then tries to take the edit
        /// lock.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                Activate();

                LockWindow();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Gives focus back to the owner window and releases the lock; exceptions are logged so
        /// closing never fails.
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
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// If another holder owns the lock, the window switches to read-only and shows the
        /// translated notice followed by the holder info in parentheses; otherwise it takes the
        /// lock and records that it did so. Without a current process nothing is locked.
        /// </summary>
        private void LockWindow()
        {
            if (CurrentStorable != null)
            {
                string info = null;
                // ObjectIsLocked fills info by reference, and that value is used only in the
                // read-only message.
                if(_syncLogDao.ObjectIsLocked(CurrentStorable, ref info))
                {
                    EnableReadOnlyForm(true, $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({info})");
                }
                else
                {
                    _syncLogDao.LockObject(CurrentStorable);
                    _lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// Releases the lock only when this window took it, so a window opened read-only leaves the
        /// other holder's lock in place.
        /// </summary>
        private void ReleaseWindow()
        {
            if (CurrentStorable != null)
            {
                if(_lockedByMe)
                    _syncLogDao.ReleaseObject(CurrentStorable);
            }
        }
		#endregion Eventhandling
	}

}
