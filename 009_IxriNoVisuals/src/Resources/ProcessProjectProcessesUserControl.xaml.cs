/*
 * Shows and edits the set of processes linked to one process project, with a tree view on one side
 * and a filtered data grid on the other. Initialize must run first: it wires commands, fills the
 * filter combo boxes, builds the grid's backing collection and subscribes to process create,
 * change and delete events; AugmentForm then supplies the project and triggers the first render.
 * The tree view owns the list of linked processes, and every path that changes the list
 * (selecting, removing, storage events, successful context-menu commands) ends in
 * RerenderProcesses, which rebuilds the tree and then refilters the grid from the tree's
 * selection. Save copies the list back onto the project, and CleanUpGarbage removes the event
 * subscriptions.
 */
using IxriNo.Core.Storing;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public partial class ProcessProjectProcessesUserControl : UserControl, ICommandPostProcessor
    {
        #region properties

        /// <summary>
        /// Wraps FilteredProcesses so the grid binds to its view rather than to the collection
        /// itself; it is created in InitializeProcessesDataGrid, not in the constructor.
        /// </summary>
        public System.Windows.Data.CollectionViewSource DataGridProcessViewSource { get; set; }
        /// <summary>
        /// Holds only the processes that pass the current archive, type and variation filters; it
        /// is cleared and refilled on each RerenderDataGridProcesses call, so it is null until
        /// Initialize has run.
        /// </summary>
        public ObservableCollection<Process> FilteredProcesses { get; set; }
        /// <summary>
        /// Has no backing field: the tree view holds the list of processes linked to the project,
        /// and every add or remove in this control goes through it.
        /// </summary>
        public List<Process> Processes
        {
            get
            {
                return TreeViewProcesses.Processes;
            }
            set
            {
                this.TreeViewProcesses.Processes = value;
            }
        }
        #endregion
        private DataCollection _dataCollection;
        private Window _owner;
        private ProcessProject _processProject;

        /// <summary>
        /// Each control instance creates its own RoutedCommand objects, so the bindings added in
        /// HandleCommandBindings match only the buttons wired to this instance.
        /// </summary>
        private RoutedCommand CommandSelectProcess = new RoutedCommand();
        private RoutedCommand CommandEditProcess = new RoutedCommand();
        private RoutedCommand CommandRemoveProcess = new RoutedCommand();
        private RoutedCommand CommandExportPdfDeviceChecks = new RoutedCommand();
        private RoutedCommand CommandExportPrintDeviceChecks = new RoutedCommand();

        /// <summary>
        /// Stays false while Initialize runs; the filter change handlers check it so they do not
        /// refilter before FilteredProcesses has been created.
        /// </summary>
        private bool _isInitialized;
        private bool _isReadOnly;

        public ProcessProjectProcessesUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            // Reset at the start so a repeated Initialize also suppresses filter events until the
            // grid is rebuilt further down.
            _isInitialized = false;

            _owner = owner;
            _dataCollection = dataCollection;

            this.TranslateControls();

            // Must follow the assignment of _dataCollection, because building the context menu
            // here reads it.
            this.HandleCommandBindings();

            TreeViewProcesses.Initialize(owner, dataCollection);
            TreeViewProcesses.ShowProcessHandlerDialog = false;

            // Saved splitter widths are restored only when both are positive; otherwise the column
            // widths from the markup stay in place.
            if (_dataCollection.Configuration.ProcessProjectProcessesUserControl_TreeviewWidth > 0 && _dataCollection.Configuration.ProcessProjectProcessesUserControl_DataGridWidth > 0)
            {
                ColumnTreeView.Width = new GridLength(_dataCollection.Configuration.ProcessProjectProcessesUserControl_TreeviewWidth, GridUnitType.Star);
                ColumnDataGrid.Width = new GridLength(_dataCollection.Configuration.ProcessProjectProcessesUserControl_DataGridWidth, GridUnitType.Star);
            }

            this.MultiComboBoxProcessTypes.ItemsSource = _dataCollection.CurrentUser.ProcessTypeRights.GetAllowedProcessTypes();

            this.MultiComboBoxProcessVariations.ItemsSource = ProcessVariation.GetObjectsUserSelectable().OrderBy(pv => pv.DisplayName).ToList();

            NewProcessButton.Initialize(this._owner, this._dataCollection);
            NewProcessButton.ShowDialog = false;
            NewProcessButton.NewShortSellingProcessButton.Visibility = Visibility.Collapsed;
            NewProcessButton.NewAbsenceProcessButton.Visibility = Visibility.Collapsed;

            InitializeProcessesDataGrid();

            // Each registration here is paired with an unregistration in CleanUpGarbage; without
            // that call the dispatcher keeps invoking these handlers.
            StorableEventDispatcher.RegisterStorableEventCallback(typeof(Process), EventType.Created, this.StorableEventDispatcher_ProcessCreated);
            StorableEventDispatcher.RegisterStorableEventCallback(typeof(Process), EventType.Changed, this.StorableEventDispatcher_ProcessChanged);
            StorableEventDispatcher.RegisterStorableEventCallback(typeof(Process), EventType.Deleted, this.StorableEventDispatcher_ProcessDeleted);

            _isInitialized = true;
        }

        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateLabel(NoDataLabel, "NoDataFound");
            translator.TranslateCheckbox(CheckBoxHideArchived, "FilterHideClosed", "ToolTipProcessFilterHideClosed");

            translator.TranslateButton(ButtonExportPdfDeviceChecks, "ButtonExport");
            translator.TranslateButton(ButtonExportPdfDeviceChecks.ExportPdfButton, "ButtonExportPdfDeviceChecks");
            translator.TranslateButton(ButtonExportPdfDeviceChecks.ExportPrintButton, "ButtonExportPrintDeviceChecks");

            translator.TranslateButton(ButtonSelectProcess, "ButtonSelect");
            translator.TranslateButton(ButtonEditProcess, "ButtonEdit");
            translator.TranslateButton(ButtonRemoveProcess, "ButtonRemove", "ButtonRemoveConnectionToolTip");
        }


        private void InitializeProcessesDataGrid()
        {
            // Builds the grid's columns from the configured process column list before the items
            // source is set.
            IxriNo.Visuals.Controller.DataGridControls.RenderDataGridColumns(this.DataGridProcesses, _dataCollection.Configuration.ProcessColumns, true);

            FilteredProcesses = new ObservableCollection<Process>();
            DataGridProcessViewSource = new System.Windows.Data.CollectionViewSource();
            DataGridProcessViewSource.Source = FilteredProcesses;
            DataGridProcesses.ItemsSource = DataGridProcessViewSource.View;
        }



        /// <summary>
        /// Until this runs, _processProject is null, so the storage event handlers ignore all
        /// events and CanExport reports false.
        /// </summary>
        public void AugmentForm(ProcessProject processProject)
        {
            _processProject = processProject;
            this.TreeViewProcesses.AugmentForm(processProject, null);

            this.NewProcessButton.AugmentForm(processProject);

            RerenderDataGridProcesses();

        }

        /// <summary>
        /// Only the new-process button is switched directly; the select, edit and remove buttons
        /// follow _isReadOnly through their CanExecute handlers.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            _isReadOnly = isReadOnly;
            NewProcessButton.IsEnabled = !isReadOnly; 
        }



        /// <summary>
        /// Binds each private command on this control so its buttons, which sit inside the control,
        /// route to the handlers below.
        /// </summary>
        private void HandleCommandBindings()
        {
            var binding1 = new CommandBinding(CommandSelectProcess, CommandSelectProcess_Executed, CommandSelectProcess_CanExecute);
            this.CommandBindings.Add(binding1);
            ButtonSelectProcess.Command = CommandSelectProcess;

            var binding2 = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed, CommandEditProcess_CanExecute);
            this.CommandBindings.Add(binding2);
            ButtonEditProcess.Command = CommandEditProcess;

            var binding3 = new CommandBinding(CommandRemoveProcess, CommandRemoveProcess_Executed, CommandRemoveProcess_CanExecute);
            this.CommandBindings.Add(binding3);
            ButtonRemoveProcess.Command = CommandRemoveProcess;

            // The shared process command bindings are added here as well, so commands issued from
            // the context menu can be handled inside this control.
            this.CommandBindings.AddRange(ProcessCommands.GetCommandBindings());
            var commandCollection = ProcessCommands.GetCommandCollection();
            var processContextMenu = new IxriNo.Visuals.ContextMenu.ProcessContextMenu(_dataCollection, commandCollection, null);
            // The context menu is built with this control passed in, and every item, at any depth,
            // gets the data grid as its command parameter.
            var contextMenu = processContextMenu.GetContextMenuProcessProjectProcesses(this);
            foreach (var item in contextMenu.Items.OfType<MenuItem>())
            {
                this.SetMenuItemCommandParameterRecursive(item);
            }

            // Both export commands share CanExport, so PDF and print are enabled or disabled
            // together.
            CommandBinding binding4 = new CommandBinding(CommandExportPdfDeviceChecks, CommandExportPdfDeviceChecks_Executed, CanExport);
            this.CommandBindings.Add(binding4);
            this.ButtonExportPdfDeviceChecks.ExportPdfButton.Command = CommandExportPdfDeviceChecks;

            CommandBinding binding5 = new CommandBinding(CommandExportPrintDeviceChecks, CommandExportPrintDeviceChecks_Executed, CanExport);
            this.CommandBindings.Add(binding5);
            this.ButtonExportPdfDeviceChecks.ExportPrintButton.Command = CommandExportPrintDeviceChecks;

            DataGridProcesses.ContextMenu = contextMenu;
        }


        /// <summary>
        /// Recurses through nested menu items, so submenu entries receive the same parameter as
        /// top-level ones.
        /// </summary>
        private void SetMenuItemCommandParameterRecursive(MenuItem item)
        {
            item.CommandParameter = this.DataGridProcesses;
            foreach (var subitem in item.Items.OfType<MenuItem>())
            {
                this.SetMenuItemCommandParameterRecursive(subitem);
            }
        }

        private void CommandEditProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row: with two rows selected this returns false
            // even when the user holds the EDIT right.
            e.CanExecute = !this._isReadOnly && 
                           DataGridProcesses.SelectedItems != null &&
                           DataGridProcesses.SelectedItems.Count == 1 &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT");
        }

        private void CommandSelectProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Selecting depends only on the read-only flag, so it stays enabled with an empty grid
            // or no selection.
            e.CanExecute = !this._isReadOnly;
        }

        private void CommandRemoveProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike edit, remove accepts any number of selected rows above zero and does not
            // check a user right.
            e.CanExecute = !this._isReadOnly && DataGridProcesses.SelectedItems != null && DataGridProcesses.SelectedItems.Count > 0;
        }

        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exporting needs an assigned project and the EXPORT right on the process project
            // container; the current selection is not checked.
            e.CanExecute = _processProject != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ProcessProject, "EXPORT");
        }

        /// <summary>
        /// Lets the user pick a process to link: show the chooser, confirm an overwrite when
        /// needed, optionally add related processes, then set their project hashcode, store them
        /// and rerender. Any exception is logged and not rethrown.
        /// </summary>
        private void CommandSelectProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IProcessChooseHandler dialog = Di.Get<IProcessChooseHandler>();

                dialog.LambdaFilter += p => string.IsNullOrEmpty(p.ProcessProjectHashcode);
                dialog.Filter();

                dialog.Owner = _owner;
                dialog.ShowDialog();
                if (dialog.Saved)
                {
                    // Defaults to linking (1) and drops to 0 only when the user cancels the
                    // overwrite question, which is asked only when the chosen process already
                    // carries a project hashcode.
                    var option = 1;
                    if (!string.IsNullOrEmpty(dialog.SelectedItem.ProcessProjectHashcode))
                    {
                        option = PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.GetTranslation("QuestionOverwriteProcessProjectConnection"), _dataCollection.GetTranslation("QuestionOverwriteProcessProjectConnectionHeadline")) == MessageBoxResult.OK ? 1 : 0;
                    }

                    if (option == 1)
                    {
                        var selectedProcess = dialog.SelectedItem;
                        List<Process> processesToLink = new List<Process>() { selectedProcess };
                        // Related processes are offered only for Confirmation and Order
                        // variations; a process of any other variation is linked on its own.
                        if (selectedProcess.ProcessVariation == ProcessVariation.Confirmation ||
                            selectedProcess.ProcessVariation == ProcessVariation.Order)
                        {
                            // Collects every other process that shares the selected one's root
                            // hashcode, so a Confirmation whose root has two more processes offers
                            // those two.
                            var processes = _dataCollection.Processes.Where(p => p.RootProcessHashcode == selectedProcess.RootProcessHashcode && p.Hashcode != selectedProcess.Hashcode).ToList();
                            if (processes.Count > 0)
                            {
                                if (PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, _dataCollection.GetTranslation("QuestionOverwriteProcessProjectConnectonForSubProcesses"), _dataCollection.GetTranslation("QuestionOverwriteProcessProjectConnectonForSubProcessesHeadline")) == MessageBoxResult.Yes)
                                {
                                    processesToLink.AddRange(processes);
                                }
                            }
                        }

                        // The processes go into the tree's list before their hashcode is set and
                        // stored, so the rerender at the end already shows them.
                        Processes.AddUniqueRange(processesToLink);

                        foreach (Process p in processesToLink)
                        {
                            // The project hashcode is assigned before HandleStorable, so the
                            // stored processes carry the new link.
                            p.ProcessProjectHashcode = _processProject.Hashcode;
                        }

                        StoringProcessor.HandleStorable(processesToLink);

                        // The cast selects the list overload, since a bare null would match both
                        // the list and the string overload and would not compile.
                        RerenderProcesses((List<Process>)null);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        private void CommandEditProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedItem = DataGridProcesses.SelectedItem as Process;

                EditProcess(selectedItem);
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        /// <summary>
        /// Does nothing for null. The process dialog is opened with the application main window as
        /// owner, not _owner, and the loading splash is stopped with that dialog before it is
        /// activated.
        /// </summary>
        private void EditProcess(Process process)
        {
            if (process != null)
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                var owner = Application.Current.MainWindow;
                var dialog = Di.Get<IxriNo.Visuals.Models.IProcessHandlerManager>().OpenProcess(owner, this._dataCollection, process, false, false, false);
                SplashScreenFactory.StopSplashScreen(true, dialog as Window);
                dialog.Activate();
            }
        }

        private void StorableEventDispatcher_ProcessCreated(object sender, StorableEventArgs e)
        {
            try
            {
                // Events are ignored until AugmentForm has supplied a project.
                if (this._processProject != null)
                {
                    var process = e.Storable as Process;
                    if (process != null)
                    {
                        // A new process is added only when it already points at this project, so
                        // creating an unrelated process leaves the list unchanged.
                        if (process.ProcessProjectHashcode == this._processProject?.Hashcode)
                        {
                            Processes .AddUnique(process);
                            RerenderProcesses((List<Process>)null);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        private void StorableEventDispatcher_ProcessChanged(object sender, StorableEventArgs e)
        {
            try 
            {
                if (this._processProject != null)
                {
                    var process = e.Storable as Process;
                    // Only processes already in the list are handled, so a change that newly links
                    // an outside process is picked up by the created handler or by an explicit
                    // rerender, not here.
                    if (process != null && this.Processes.Contains(process))
                    {
                        // A process whose project hashcode has moved to another project, or to
                        // null, drops out of the list; otherwise the rerender only refreshes its
                        // shown values.
                        if (process.ProcessProjectHashcode != this._processProject.Hashcode)
                        {
                            Processes.Remove(process);
                        }
                        
                        RerenderProcesses((List<Process>)null);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        private void StorableEventDispatcher_ProcessDeleted(object sender, StorableEventArgs e)
        {
            try 
            {
                if (this._processProject != null)
                {
                    var process = e.Storable as Process;
                    // A deleted process leaves the list whenever it is present, whatever project
                    // hashcode it still carries.
                    if (process != null && Processes.Contains(process))
                    {
                        Processes.Remove(process);
                        RerenderProcesses((List<Process>)null);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        private void CommandRemoveProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Non-Process items among the selected rows are skipped, so the count checked
                // below can be smaller than the selection.
                var processes = DataGridProcesses.SelectedItems.OfType<Process>().ToList();

                if (processes != null && 
                    processes.Count > 0 &&
                    PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.GetTranslation("QuestionRemoveProcessConnection"), _dataCollection.GetTranslation("QuestionRemoveProcessConnectionHeadline")) == MessageBoxResult.OK)
                {
                    // The link is cleared and stored first; the processes leave the local list
                    // only after HandleStorable returns, so a storing exception leaves them
                    // listed.
                    processes.ForEach(p => p.ProcessProjectHashcode = null);

                    StoringProcessor.HandleStorable(processes);

                    foreach (var process in processes)
                    {
                        Processes.Remove(process);
                    }

                    RerenderProcesses((List<Process>)null);
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        /// <summary>
        /// Uses the element directly under the mouse: inside a ListViewItem, the click edits when
        /// editing is allowed; anywhere else, or when editing is not allowed, it falls back to the
        /// select command.
        /// </summary>
        private void DataGridProcesses_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var dependencyObject = e.MouseDevice.DirectlyOver as DependencyObject;
                if (dependencyObject != null && dependencyObject is FrameworkElement)
                {
                    if (((FrameworkElement)dependencyObject).FindAncestor<System.Windows.Controls.ListViewItem>() != null && CommandEditProcess.CanExecute(null, this))
                    {
                        CommandEditProcess.Execute(null, this);
                    }
                    else if (CommandSelectProcess.CanExecute(null, this))
                    {
                        CommandSelectProcess.Execute(null, this);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        private void CommandExportPdfDeviceChecks_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {               
                if (this._processProject != null)
                {
                    // The PDF and print handlers differ only in this last argument, 0 here and 1
                    // in the print handler.
                    ProcessProjectUserControl.ProcessProjectDeviceChecksExportPdfPrintExecuted(this._owner, this._dataCollection, this._processProject, 0);
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        private void CommandExportPrintDeviceChecks_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this._processProject != null)
                {
                    ProcessProjectUserControl.ProcessProjectDeviceChecksExportPdfPrintExecuted(this._owner, this._dataCollection, this._processProject, 1);
                }

            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        #region treeview-datagrid interflow

        /// <summary>
        /// Any change of the tree selection refilters the grid, because the grid shows only the
        /// tree's selected processes.
        /// </summary>
        private void TreeView_OnSelectionChanged(object sender, IEnumerable<Process> e)
        {
            try
            {
                this.RerenderDataGridProcesses();
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        private void MultiComboBoxProcessTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The check keeps selection changes made during Initialize from calling
                // RerenderDataGridProcesses while FilteredProcesses is still null.
                if (_isInitialized)
                {
                    this.RerenderDataGridProcesses();
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }

        }

        private void MultiComboBoxProcessVariations_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    this.RerenderDataGridProcesses();
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        /// <summary>
        /// Checked and Unchecked are handled separately, and both refilter, so toggling the box in
        /// either direction updates the grid.
        /// </summary>
        private void CheckBoxHideArchived_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    this.RerenderDataGridProcesses();
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }

        }

        private void CheckBoxHideArchived_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    this.RerenderDataGridProcesses();
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }

        }


        /// <summary>
        /// Passes the list on to the tree, with null when none is given, and then refilters the
        /// grid from the tree's resulting selection; the order matters, since the grid reads the
        /// tree.
        /// </summary>
        public void RerenderProcesses(List<Process> processes = null)
        {
            this.TreeViewProcesses.RerenderTreeViewProcesses(processes);
            this.RerenderDataGridProcesses();
        }

        /// <summary>
        /// Loads this project's processes into the data collection with a filter string, then
        /// selects them in memory by hashcode. Single quotes are doubled, so a hashcode a'b is
        /// written as 'a''b'; a null hashcode gives an empty literal.
        /// </summary>
        public void RerenderProcesses(string projectHashcode)
        {
            _dataCollection.AppendProcesses("ProcessProjectHashcode ='" + projectHashcode?.Replace("'", "''") + "'");
            var processes = _dataCollection.Processes.Where(p => p.ProcessProjectHashcode == projectHashcode).ToList();
            this.RerenderProcesses(processes);
        }

        private void RerenderDataGridProcesses()
        {
            // An undetermined checkbox state (null) counts as unchecked, so archived processes are
            // shown.
            var hideArchived = CheckBoxHideArchived.IsChecked.GetValueOrDefault(false);
            var processTypes = MultiComboBoxProcessTypes.SelectedItems?.OfType<ProcessType>().ToList();
            var processVariations = MultiComboBoxProcessVariations.SelectedItems?.OfType<ProcessVariation>().ToList();

            // An empty or null selection disables that filter. Example: with hide-archived
            // checked, no types and variations {Order}, an archived Order is dropped, an active
            // Confirmation is dropped, and an active Order is kept.
            var filteredProcesses = this.TreeViewProcesses.SelectedProcesses.Where(p =>
                    (
                        !hideArchived || !p.IsArchived
                    ) &&
                    (
                        processTypes == null || processTypes.Count == 0 || processTypes.Contains(p.ProcessType)
                    ) &&
                    (
                        processVariations == null || processVariations.Count == 0 || processVariations.Contains(p.ProcessVariation)
                    )
                ).ToList();

            // The collection is refilled in place rather than replaced, so the grid's binding to
            // the view set up in InitializeProcessesDataGrid stays valid.
            FilteredProcesses.Clear();
            FilteredProcesses.AddRange(filteredProcesses);
        }
        #endregion

        /// <summary>
        /// Stores the star values of both columns into the configuration, where Initialize reads
        /// them back to restore the layout.
        /// </summary>
        private void GridSplitter_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            try
            {
                this._dataCollection.Configuration.ProcessProjectProcessesUserControl_TreeviewWidth = ColumnTreeView.Width.Value;
                this._dataCollection.Configuration.ProcessProjectProcessesUserControl_DataGridWidth = ColumnDataGrid.Width.Value;
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }

        }


        /// <summary>
        /// Replaces the project's process list with the tree's list and copies the project's cost
        /// object number onto each process; the result is always true.
        /// </summary>
        public bool Save(ProcessProject processProject)
        {
            processProject.Processes.Clear();
            processProject.Processes.AddRange(this.Processes);
            foreach (Process p in processProject.Processes)
            {
                p.CostObjectNumber = processProject.CostObjectNumber;
            }
            return true;
        }

        /// <summary>
        /// Removes the three callbacks registered in Initialize; it should run when the control is
        /// discarded, otherwise later process events keep reaching this instance.
        /// </summary>
        public void CleanUpGarbage()
        {
            StorableEventDispatcher.UnregisterStorableEventCallback(typeof(Process), EventType.Created, this.StorableEventDispatcher_ProcessCreated);
            StorableEventDispatcher.UnregisterStorableEventCallback(typeof(Process), EventType.Changed, this.StorableEventDispatcher_ProcessChanged);
            StorableEventDispatcher.UnregisterStorableEventCallback(typeof(Process), EventType.Deleted, this.StorableEventDispatcher_ProcessDeleted);
        }

        /// <summary>
        /// Runs after a command in which this control is the post-processor; when the command
        /// succeeded and its data context is a Process, that process is added to the list and both
        /// views are rerendered, while failures and other contexts are ignored.
        /// </summary>
        public void OnAfterCommandExecuted(ICommand command, CommandPostProcessorArgs e)
        {
            try
            {
                if (e.Successfull)
                {
                    var process = e.DataContext as Process;
                    if (process != null)
                    {
                        Processes.AddUnique(process);
                        this.RerenderProcesses((List<Process>)null);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }
    }
}
