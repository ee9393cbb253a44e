/*
 * Event handlers and helpers for a user control that lists processes in a main grid and two
 * connected-process grids, with filters on a ribbon. Commands and ribbon events run their work in
 * try/catch blocks that log exceptions instead of letting them propagate. Selection is held in
 * _selectedItem and _selectedItems, which SelectProcess keeps in step with what the grids show.
 * Filter resets are wrapped in the _lockFilter flag, and checkbox changes are written back into
 * the shared configuration of _dataCollection.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals;
using RenreTra.TransferModels;
using System.Windows.Shell;
using Microsoft.Extensions.DependencyInjection;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;

namespace CyraRex
{
    public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor
    {
        #region Methods

        /// <summary>
        /// Passes the owner window, this control, the routed event args and only the selected items
        /// that are Process instances to the revision command.
        /// </summary>
        private void CommandCreateConfirmationRevisionType2Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ProcessCommands.CreateConfirmationRevisionType2_Executed(_owner, this, e, SelectedItems.OfType<Process>());
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Runs on success and on a logged exception alike, so the splash screen is stopped
                // on every path out of the command.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Decides whether to archive the source process after a conversion; targetVariation plays
        /// no part in the decision.
        /// </summary>
        private bool ShouldArchiveSourceProcessAfterConversion(Process source, ProcessVariation targetVariation)
        {
            bool archive = false;
            // Without the PROCESS/ARCHIVE right, result is never consulted and the method returns
            // false without asking.
            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ARCHIVE"))
            {
                MessageBoxResult result = MessageBoxResult.No;
                // Only an inquiry or offer that is not yet archived qualifies; any other source
                // keeps result at No.
                if (source.ProcessVariation.In(ProcessVariation.Inquiry, ProcessVariation.Offer) && !source.IsArchived)
                {
                    // The automatic-archive setting skips the dialog and counts as a Yes.
                    if(_dataCollection.IxriNoSettings.ArchiveSourceProcessAutomatically)
                    {
                        result = MessageBoxResult.Yes;
                    }
                    else
                    {
                        // The question text key is built from the source variation,
                        // "QuestionArchive" followed by its Value, so each variation gets its own
                        // wording.
                        result = PopupControls.YesNoDialogue(_owner,
                        _dataCollection.Configuration, 
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchive" + source.ProcessVariation.Value), 
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionArchiveHeadline"));
                    }
                }
                if (result == MessageBoxResult.Yes)
                {
                    archive = true;
                }
            }
            return archive;
        }

        /// <summary>
        /// Selecting the process that is already selected does nothing, so grids are not cleared or
        /// re-selected needlessly.
        /// </summary>
        public void SelectProcess(Process process)
        {
            if (_selectedItem != process)
            {
                DataGridProcesses.UnselectAll();
                _selectedItem = process;
                // The selection list is replaced rather than cleared, so it always holds exactly
                // this one process afterwards.
                _selectedItems = new List<Process>() { process };
                // Forces WPF to re-run CanExecute on commands, since their availability depends on
                // the new selection.
                CommandManager.InvalidateRequerySuggested();
                // A process with a root hash is a child: the main grid highlights its root, while
                // the connected grids highlight the child itself.
                if (!string.IsNullOrEmpty(process.RootProcessHashcode))
                {
                    // The root is looked up by hash and may be missing, which the null check below
                    // covers.
                    Process rootProcess = _dataCollection.Processes[process.RootProcessHashcode];
                    if (rootProcess != null && DataGridProcesses.Items.Contains(rootProcess))
                    {
                        SelectProcessInDataGrid(_dataCollection, _owner, DataGridProcesses, rootProcess);
                    }
                    if (ConnectedProcessesUserControl.DataGridProcesses.Items.Contains(process))
                    {
                        SelectProcessInDataGrid(_dataCollection, _owner, ConnectedProcessesUserControl.DataGridProcesses, process);
                    }
                    if (ConnectedProcessesTabUserControl.DataGridProcesses.Items.Contains(process))
                    {
                        SelectProcessInDataGrid(_dataCollection, _owner, ConnectedProcessesTabUserControl.DataGridProcesses, process);
                    }
                }
                else
                {
                    // A process without a root is selected directly in each grid that lists it.
                    if (DataGridProcesses.Items.Contains(process))
                    {
                        SelectProcessInDataGrid(_dataCollection, _owner, DataGridProcesses, process);
                    }
                    if (ConnectedProcessesUserControl.DataGridProcesses.Items.Contains(process))
                    {
                        SelectProcessInDataGrid(_dataCollection, _owner, ConnectedProcessesUserControl.DataGridProcesses, process);
                    }
                    if (ConnectedProcessesTabUserControl.DataGridProcesses.Items.Contains(process))
                    {
                        SelectProcessInDataGrid(_dataCollection, _owner, ConnectedProcessesTabUserControl.DataGridProcesses, process);
                    }
                }
            }
        }

        private void Ribbon_ClickReset(object sender, RoutedEventArgs e)
        {
            try
            {
                ResetFilter();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Puts every ribbon filter back to its default; _lockFilter is raised before the
        /// assignments and lowered after the last one.
        /// </summary>
        private void ResetFilter()
        {
            _lockFilter = true;
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
            Ribbon.CheckBoxFilterOnlyComingEvents.IsChecked = false;
            Ribbon.ComboBoxFilterAgent.SelectedItems = new List<PersonUser> { };
            Ribbon.ComboBoxFilterType.SelectedItems = new List<ProcessType>() { };
            Ribbon.ComboBoxFilterVariation.SelectedItems = new List<ProcessVariation>() { };
            Ribbon.DatePickerStartDate.SelectedDate = null;
            Ribbon.DatePickerEndDate.SelectedDate = null;
            Ribbon.ComboBoxFilterDateType.SelectedItem = null;
            // Warehouse filters are cleared first and refilled only when the current user has
            // warehouses, so a user with none ends with no warehouse filter.
            Ribbon.ComboBoxSourceWarehouse.SelectedItems = null;
            Ribbon.ComboBoxTargetWarehouse.SelectedItems = null;
            var currentUsersWarehouses = _dataCollection.CurrentUser.Warehouses;

            if (currentUsersWarehouses.Count > 0)
            {
                Ribbon.ComboBoxSourceWarehouse.SelectedItems = currentUsersWarehouses;
                Ribbon.ComboBoxTargetWarehouse.SelectedItems = currentUsersWarehouses;
            }

            // The client filter is not emptied but set to the configured default client alone.
            Ribbon.ComboBoxFilterClient.SelectedItems = new List<Client>() { _dataCollection.Clients[_dataCollection.Configuration.DefaultClientHashcode] };
            Ribbon.ComboBoxFilterProcessProjects.SelectedItems = null;
            Ribbon.ComboBoxFilterProcessStatus.SelectedItems = new List<ProcessStatus>() { };
            Ribbon.AdditionalFilter.TextBoxSearchForProjectUserControl.Text = string.Empty;
            Ribbon.AdditionalFilter.ComboBoxPriority.SelectedItem = null;
            Ribbon.AdditionalFilter.ComboBoxEventProductionType.SelectedItem = null;
            Ribbon.AdditionalFilter.ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems = new List<ProcessContainsArticleTypeStatus>() { };
            // Probability resets to 0, which raises its ValueChanged event while _lockFilter is
            // still set.
            Ribbon.AdditionalFilter.ProcessProbability.Value = 0;
            Ribbon.AdditionalFilter.TextBoxCustomerName.Text = string.Empty;
            Ribbon.AdditionalFilter.ComboBoxCustomerGroup.SelectedItem = null;
            Ribbon.AdditionalFilter.ComboBoxRegion.SelectedItem = null;
            _lockFilter = false;
        }

        /// <summary>
        /// Copies the ribbon checkbox states into the configuration of _dataCollection, wrapped in
        /// a loading splash screen.
        /// </summary>
        private void Ribbon_CheckBoxChanged(object sender, EventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Loading);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                // An indeterminate checkbox (null IsChecked) is stored as false.
                _dataCollection.Configuration.HideArchivedProcesses = Ribbon.CheckBoxFilterHideClosed.IsChecked ?? false;
                _dataCollection.Configuration.HideCancelledProcesses = Ribbon.CheckBoxFilterHideCancelled.IsChecked ?? false;
                _dataCollection.Configuration.HideExportedProcesses = Ribbon.CheckBoxFilterHideExported.IsChecked ?? false;
                _dataCollection.Configuration.AutoSearchProcesses = Ribbon.CheckBoxAutoSearch.IsChecked ?? false;
            }
            catch (Exception exc)
            {
                exc.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// The new probability value in i is not read here; the grid is simply re-rendered.
        /// </summary>
        private void ProcessProbability_ValueChanged(object sender, int i)
        {
            try
            {
                ReRenderDataGrid();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        #endregion Methods
    }
}
