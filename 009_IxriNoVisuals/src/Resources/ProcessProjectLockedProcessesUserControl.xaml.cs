/*
 * Shows which processes from a given list or process project are locked, and by which user, in a
 * data grid, and lets the user open one selected process for editing. Initialize must run first:
 * it stores the owner window and data collection, binds the edit command and builds the observable
 * collection the grid displays. AugmentForm or RerenderDataGridProcesses then asks
 * ProcessController for the locked subset of the processes and refills that collection, which the
 * grid sees through a CollectionViewSource. The edit button and a row double-click both go through
 * the same routed command, so they obey the same enablement check.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public partial class ProcessProjectLockedProcessesUserControl : UserControl
    {
        /// <summary>
        /// Set in Initialize and used for translation, column configuration, rights checks and
        /// loading processes.
        /// </summary>
        private DataCollection _dataCollection;
        private Window _owner;
        /// <summary>
        /// Last process list rendered; reused when RerenderDataGridProcesses is called without an
        /// argument.
        /// </summary>
        public List<Process> Processes;
        private bool _isReadOnly;
        protected CollectionViewSource DataGridProcessViewSource { get; set; }

        /// <summary>
        /// Maps each locked process to the string shown in the User column, as returned by
        /// ProcessController.GetLockedProcesses.
        /// </summary>
        private System.Collections.Generic.Dictionary<Process, string> _lockedProcesses;

        /// <summary>
        /// Rows bound to the grid; created in InitializeProcessesDataGrid, so a rerender before
        /// Initialize would fail on a null collection.
        /// </summary>
        protected ObservableCollection<LockedProcessViewModel> LockedProcesses { get; set; }

        private RoutedCommand CommandEditProcess = new RoutedCommand();

        /// <summary>
        /// Row model pairing a locked process with the user holding the lock.
        /// </summary>
        public class LockedProcessViewModel
        {
            public string User { get; set; }

            public Process Process { get; set; }
        }

        public ProcessProjectLockedProcessesUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            TranslateControls();
            HandleCommandBindings();
            Processes = new List<Process>();
            _lockedProcesses = new Dictionary<Process, string>();
            // Runs last because it creates LockedProcesses, which later rerender calls clear and
            // fill.
            InitializeProcessesDataGrid();
        }

        #region AugmentForm

        private void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateLabel(NoDataLabel, "NoDataFound");
            translator.TranslateButton(ButtonEditProcess, "ButtonEdit");
        }

        private void InitializeProcessesDataGrid()
        {
            // Column layout comes from configuration rather than from XAML.
            DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.LockedProcessColumns);

            LockedProcesses = new ObservableCollection<LockedProcessViewModel>();
            DataGridProcessViewSource = new CollectionViewSource();
            DataGridProcessViewSource.Source = LockedProcesses;

            // The grid binds to the view of the collection, so additions and clears in
            // LockedProcesses show up without resetting ItemsSource.
            DataGridProcesses.ItemsSource = DataGridProcessViewSource.View;
        }

        public void AugmentForm(ProcessProject processProject)
        {
            // A null project leaves the grid as it is instead of clearing it.
            if (processProject != null)
            {
                RerenderDataGridProcesses(processProject.Hashcode);
            }
        }

        public void AugmentForm(List<Process> processes)
        {
            RerenderDataGridProcesses(processes);
        }

        private List<LockedProcessViewModel> GetLockedProcessViewModels(Dictionary<Process, string> keyValuePairs)
        {
            List<LockedProcessViewModel> lockedProcesses = new List<LockedProcessViewModel>();
            // One row per dictionary entry; with an empty dictionary the grid ends up empty.
            foreach (var keyValuePair in keyValuePairs)
            {
                var lockedProcessViewModel = new LockedProcessViewModel
                {
                    Process = keyValuePair.Key,
                    User = keyValuePair.Value
                };
                lockedProcesses.Add(lockedProcessViewModel);
            }
            return lockedProcesses;
        }
        #endregion

        #region CommandBindings

        private void HandleCommandBindings()
        {
            CommandBinding commandBindingEditProcess = new CommandBinding(CommandEditProcess, CommandEditProcessBinding_Executed, CommandEditProcessBinding_CanExecute);
            CommandBindings.Add(commandBindingEditProcess);

            // Assigning the command lets WPF enable or disable the button from
            // CommandEditProcessBinding_CanExecute.
            ButtonEditProcess.Command = CommandEditProcess;
        }

        private void CommandEditProcessBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // True only for exactly one selected row and when the current user's combined rights
            // include EDIT for processes; with two rows selected it is false.
            e.CanExecute = !_isReadOnly && DataGridProcesses.SelectedItems != null && DataGridProcesses.SelectedItems.Count == 1
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT");
        }

        private void CommandEditProcessBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Any exception while opening the process is logged and swallowed below, so the
                // control stays usable.
                Process selectedProcess = (DataGridProcesses.SelectedItem as LockedProcessViewModel).Process;
                if (selectedProcess != null)
                {
                    Di.Get<IProcessHandlerManager>().OpenProcess(_owner, _dataCollection, selectedProcess);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
        #region Rerender

        /// <summary>
        /// Rerenders data grid of locked processes; if no processes are given as parameter, the previously set processes are used
        /// </summary>
        /// <param name="processes"></param>
        public void RerenderDataGridProcesses(List<Process> processes = null)
        {
            if (processes != null)
            {
                Processes = processes;
            }
            // Guarantees a non-null list reaches GetLockedProcesses even if the public Processes
            // field was set to null.
            if (Processes == null)
            {
                Processes = new List<Process>();
            }
            LockedProcesses.Clear();

            // Replaces the whole map each time; rows are rebuilt from it rather than merged.
            _lockedProcesses = ProcessController.GetLockedProcesses(_dataCollection, Processes);
            
            LockedProcesses.Clear();

            LockedProcesses.AddRange(GetLockedProcessViewModels(_lockedProcesses));
        }

        /// <summary>
        /// Rerenders data grid of locked processes of the process project with the given hashcode
        /// 
        /// processProjectHashcode is required, since the dataCollection processes target can be filtered and better SQL performance can be taken into consideration
        /// </summary>
        /// <param name="processProjectHashcode"></param>
        public void RerenderDataGridProcesses(string processProjectHashcode)
        {
            // Loads the project's processes into the data collection first; single quotes in the
            // hashcode are doubled so the value stays inside the quoted literal, and a null
            // hashcode yields an empty quoted value.
            _dataCollection.AppendProcesses($"ProcessProjectHashcode='{processProjectHashcode?.Replace("'", "''")}'");

            // Filters in memory as well, because the data collection can hold processes of other
            // projects.
            List<Process> processes = _dataCollection.Processes.Where(p => p.ProcessProjectHashcode == processProjectHashcode).ToList();
            RerenderDataGridProcesses(processes);
        }
        #endregion

        #region Event handling

        private void DataGridProcesses_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement mouseOverSource = e.MouseDevice.DirectlyOver;
                // DirectlyOver may be an element that is not a FrameworkElement; then the click is
                // ignored.
                if (mouseOverSource != null && mouseOverSource is FrameworkElement)
                {
                    DataGridRow dataGridRow = ((FrameworkElement)mouseOverSource).FindAncestor<DataGridRow>();
                    if (dataGridRow != null)
                    {
                        // With this control as target, the command routes to the binding
                        // registered in HandleCommandBindings, so double-click honours the same
                        // checks as the button.
                        if (CommandEditProcess.CanExecute(null, this))
                        {
                            CommandEditProcess.Execute(null, this);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
      
    }
}
