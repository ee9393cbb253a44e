/*
 * Shows a process project's process groups in a grid and lets the user add, edit and delete them
 * through routed commands, bound both to three buttons and to double-clicks. Initialize must run
 * first, since it creates the working lists, translations, command bindings and grid columns.
 * AugmentForm then takes the project's processes and group list, and AugmentProcesses can later
 * swap in a new process list. New and Edit open a ProcessProjectProcessesGroupHandler dialog,
 * while Delete only moves groups into a removed list kept in memory. Save writes the group list
 * and removed list back onto the given project and stores nothing itself.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ProcessProjectProcessesGroupsUserControl.xaml
    /// </summary>
    public partial class ProcessProjectProcessesGroupsUserControl : UserControl
    {
        #region Fields

        private DataCollection _dataCollection;
        private Window _owner;

        /// <summary>
        /// There is one routed command per button; HandleCommandBindings connects each to its
        /// Executed and CanExecute handlers on this control.
        /// </summary>
        private RoutedCommand commandNewProcessesGroup = new RoutedCommand();
        private RoutedCommand commandEditProcessesGroup = new RoutedCommand();
        private RoutedCommand commandDeleteProcessesGroup = new RoutedCommand();

        private bool _isReadOnly;
        private ProcessProject _processProject;
        private List<Process> _processes;
        private List<ProcessProjectProcessesGroup> _processesGroups;

        /// <summary>
        /// Collects the groups deleted since Initialize; they stay here until Save hands them to
        /// the project as RemovedProcessesGroups.
        /// </summary>
        private List<ProcessProjectProcessesGroup> _removedProcessesGroups;

        #endregion

        #region Properties

        #endregion

        #region Constructors

        public ProcessProjectProcessesGroupsUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            _removedProcessesGroups = new List<ProcessProjectProcessesGroup>();
            _processesGroups = new List<ProcessProjectProcessesGroup>();
            _processes = new List<Process>();

            TranslateControls();
            HandleCommandBindings();

            InitializeDataGrid();
        }

        private void InitializeDataGrid()
        {
            DataGridProcessesGroups.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGridProcessesGroups, _dataCollection.Configuration.ProcessProjectProcessesGroupsColumns, true);
        }

        public void AugmentForm(ProcessProject processProject)
        {
            _processProject = processProject;
            // The project's own lists are taken as the working lists, and New and Delete then
            // change the group list the grid shows.
            _processes = _processProject.Processes;

            _processesGroups = _processProject.ProcessesGroups;

            ReRenderDataGrid();
        }

        public void AugmentProcesses(List<Process> processes)
        {
            // Only the processes offered to the New and Edit dialogs change here; the group list
            // stays as it is.
            _processes = processes;

            ReRenderDataGrid();
        }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            // Only the flag is stored; the CanExecute handlers read it, so the buttons and
            // double-click become inactive while it is set.
            _isReadOnly = isReadOnly;
        }

        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);

            translator.TranslateLabel(NoDataLabel, "NoDataFound");

            translator.TranslateButton(ButtonNew, "ButtonNew");
            translator.TranslateButton(ButtonEdit, "ButtonEdit");
            translator.TranslateButton(ButtonDelete, "ButtonDelete");
        }

        private void HandleCommandBindings()
        {
            var cb1 = new CommandBinding(commandNewProcessesGroup, CommandNewProcessesGroup_Executed, CommandNewProcessesGroup_CanExecute);
            CommandBindings.Add(cb1);
            ButtonNew.Command = commandNewProcessesGroup;

            var cb2 = new CommandBinding(commandEditProcessesGroup, CommandEditProcessesGroup_Executed, CommandEditProcessesGroup_CanExecute);
            CommandBindings.Add(cb2);
            ButtonEdit.Command = commandEditProcessesGroup;

            var cb3 = new CommandBinding(commandDeleteProcessesGroup, CommandDeleteProcessesGroup_Executed, CommandDeleteProcessesGroup_CanExecute);
            CommandBindings.Add(cb3);
            ButtonDelete.Command = commandDeleteProcessesGroup;
        }

        private void CommandNewProcessesGroup_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !_isReadOnly;
        }

        private void CommandEditProcessesGroup_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit needs exactly one selected row; if SelectedItems is null, the lifted comparison
            // is false, so the command stays disabled.
            e.CanExecute = !_isReadOnly && DataGridProcessesGroups.SelectedItems?.Count == 1;
        }

        private void CommandDeleteProcessesGroup_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete accepts one or more selected rows.
            e.CanExecute = !_isReadOnly && DataGridProcessesGroups.SelectedItems?.Count >= 1;
        }

        private void CommandNewProcessesGroup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {

                // Creates a new group for the offer variation and the current process list; it
                // joins the grid only when the dialog reports Saved, so a cancelled dialog leaves
                // the list unchanged.
                var handler = new ProcessProjectProcessesGroupHandler(_dataCollection, _processProject, ProcessVariation.Offer, _processes)
                {
                    Owner = _owner
                };

                handler.ShowDialog();

                if (handler.Saved)
                {
                    _processesGroups.Add(handler.CurrentStorable);
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandEditProcessesGroup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridProcessesGroups.SelectedItem is ProcessProjectProcessesGroup processProjectProcessesGroup)
                {

                    // The handler receives the selected group object; when it reports Saved, only
                    // a refresh follows, with no change to the list.
                    var handler = new ProcessProjectProcessesGroupHandler(_dataCollection, processProjectProcessesGroup, _processes)
                    {
                        Owner = _owner
                    };

                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandDeleteProcessesGroup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // OfType skips selected items that are not groups, so Count can be zero even when
                // something is selected.
                var removedItems = DataGridProcessesGroups.SelectedItems.OfType<ProcessProjectProcessesGroup>().ToList();

                if (removedItems.Count > 0)
                {
                    // Deleted groups are recorded before they are dropped from the grid list, so
                    // that Save can pass them on.
                    _removedProcessesGroups.AddRange(removedItems);

                    _processesGroups.RemoveAll(g => removedItems.Contains(g));

                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridProcessesGroups_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A double-click on a row opens Edit, and one on an element whose parent is a
                // Border opens New; CanExecute is checked first, so the same read-only and
                // selection rules as the buttons apply.
                if (e.MouseDevice.DirectlyOver is FrameworkElement gridCell)
                {
                    if (gridCell.FindAncestor<DataGridRow>() != null)
                    {
                        if (!commandEditProcessesGroup.CanExecute(null, this))
                            return;

                        commandEditProcessesGroup.Execute(null, null);
                    }
                    else if (gridCell.Parent is Border) //new row
                    {
                        if (!commandNewProcessesGroup.CanExecute(null, this))
                            return;

                        commandNewProcessesGroup.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ReRenderDataGrid()
        {
            // Clearing ItemsSource first forces the grid to rebuild, since a plain List raises no
            // change notifications and reassigning the same reference alone would not refresh the
            // view.
            DataGridProcessesGroups.ItemsSource = null;
            DataGridProcessesGroups.ItemsSource = _processesGroups;
        }

        public bool Save(ProcessProject processProject)
        {
            // The result is never changed, so Save always returns true.
            bool result = true;

            processProject.ProcessesGroups = _processesGroups;
            processProject.RemovedProcessesGroups = _removedProcessesGroups;

            return result;
        }

        #endregion
    }
}
