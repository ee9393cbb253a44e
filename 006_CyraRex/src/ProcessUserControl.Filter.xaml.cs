/*
 * Turns the ribbon's filter controls into the process grid's contents. The same control serves
 * three tabs: FilterDataGridProcess first saves the ribbon selections into the configuration
 * fields for the current tab, then gathers the same controls into typed lists and passes them to
 * ProcessSqlFilter.Filter. It may narrow the result to processes the current user is assigned to
 * and authorised for, then binds the grid either flat or grouped by project and updates the
 * totals. SetDataGridProcessesItemsSource clears the selection flags on the old rows before
 * swapping the source. RefreshFilterSource and RefreshFilter repopulate the priority and region
 * lists and reset the client selection.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Commands;
using nGantt;
using CyraRex.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;

namespace CyraRex {
    /// <summary>
    /// Interaktionslogik für ProcessUserControl.xaml
    /// </summary>
    public partial class ProcessUserControl : System.Windows.Controls.UserControl, INotifyPropertyChanged, IxriNo.Visuals.ITabUserControl, IxriNo.Visuals.Commands.ICommandPostProcessor {

        private void FilterDataGridProcess()
        {
            // Filled by the out parameter of ProcessSqlFilter.Filter and passed on to
            // SetTotalTextes; it stays 0 only when the filter is locked, and then it is never
            // used.
            int resultCount = 0;
            // While _lockFilter is set, the whole method does nothing: no configuration is saved,
            // no query runs, and the grid and totals keep their current state.
            if (!_lockFilter)
            {
                // Each of the three tabs saves its selections into its own set of configuration
                // fields, so filtering one tab does not overwrite another tab's saved filter. If
                // Identification matches none of the three, nothing is saved, but the query below
                // still runs.
                if (Identification == TabManagerTabs.Process)
                {
                    // Multi-select combos are saved as lists of NumericValue or Hashcode keys, not
                    // as objects. Because of the ?. operator, a combo with no SelectedItems is
                    // saved as null rather than as an empty list. Single-select combos are saved
                    // by SelectedIndex.
                    _dataCollection.Configuration.ProcessUserControlFilterProcessTypeSelected = Ribbon.ComboBoxFilterType.SelectedItems?.Cast<ProcessType>().Select(pt => pt.NumericValue).ToList();
                    _dataCollection.Configuration.ProcessUserControlFilterProcessStatusSelected = Ribbon.ComboBoxFilterProcessStatus.SelectedItems?.Cast<ProcessStatus>().Select(pt => pt.NumericValue).ToList();
                    _dataCollection.Configuration.ProcessUserControlFilterProcessVariationSelected = Ribbon.ComboBoxFilterVariation.SelectedItems?.Cast<ProcessVariation>().Select(pt => pt.NumericValue).ToList();
                    _dataCollection.Configuration.ProcessUserControlFilterAgentSelected = Ribbon.ComboBoxFilterAgent.SelectedItems?.Cast<PersonUser>().Select(pt => pt.Hashcode).ToList();
                    _dataCollection.Configuration.ProcessUserControlFilterReportsSelectedIndex = Ribbon.ComboBoxFilterReports.SelectedIndex;
                    _dataCollection.Configuration.ProcessUserControlFilterDateTypeSelectedIndex = Ribbon.ComboBoxFilterDateType.SelectedIndex;
                    _dataCollection.Configuration.ProcessUserControlFilterProcessContainsArticleTypeStatusSelected = Ribbon.AdditionalFilter.ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems?.Cast<ProcessContainsArticleTypeStatus>().Select(pt => pt.NumericValue).ToList();
                    _dataCollection.Configuration.ProcessUserControlFilterClientSelected = Ribbon.ComboBoxFilterClient.SelectedItems?.Cast<Client>().Select(pt => pt.Hashcode).ToList();
                    _dataCollection.Configuration.ProcessUserControlFilterPrioritySelectedIndex = Ribbon.AdditionalFilter.ComboBoxPriority.SelectedIndex;
                    _dataCollection.Configuration.ProcessUserControlFilterProductionTypeSelectedIndex = Ribbon.AdditionalFilter.ComboBoxEventProductionType.SelectedIndex;
                    _dataCollection.Configuration.ProcessUserControlFilterProbability = Ribbon.AdditionalFilter.ProcessProbability.Value;
                    _dataCollection.Configuration.ProcessUserControlFilterCustomerGroupSelectedIndex = Ribbon.AdditionalFilter.ComboBoxCustomerGroup.SelectedIndex;
                    _dataCollection.Configuration.ProcessUserControlFilterRegionSelectedIndex = Ribbon.AdditionalFilter.ComboBoxRegion.SelectedIndex;
                }
                else if (Identification == TabManagerTabs.ProcessOverviewsSecondaryProcessOverview)
                {
                    // These are the same fourteen ribbon values as the primary branch, saved into
                    // the Secondary fields.
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterProcessTypeSelected = Ribbon.ComboBoxFilterType.SelectedItems?.Cast<ProcessType>().Select(pt => pt.NumericValue).ToList();
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterProcessStatusSelected = Ribbon.ComboBoxFilterProcessStatus.SelectedItems?.Cast<ProcessStatus>().Select(pt => pt.NumericValue).ToList();
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterProcessVariationSelected = Ribbon.ComboBoxFilterVariation.SelectedItems?.Cast<ProcessVariation>().Select(pt => pt.NumericValue).ToList();
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterAgentSelected = Ribbon.ComboBoxFilterAgent.SelectedItems?.Cast<PersonUser>().Select(pt => pt.Hashcode).ToList();
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterReportsSelectedIndex = Ribbon.ComboBoxFilterReports.SelectedIndex;
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterDateTypeSelectedIndex = Ribbon.ComboBoxFilterDateType.SelectedIndex;
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterProcessContainsArticleTypeStatusSelected = Ribbon.AdditionalFilter.ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems?.Cast<ProcessContainsArticleTypeStatus>().Select(pt => pt.NumericValue).ToList();
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterClientSelected = Ribbon.ComboBoxFilterClient.SelectedItems?.Cast<Client>().Select(pt => pt.Hashcode).ToList();
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterPrioritySelectedIndex = Ribbon.AdditionalFilter.ComboBoxPriority.SelectedIndex;
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterProductionTypeSelectedIndex = Ribbon.AdditionalFilter.ComboBoxEventProductionType.SelectedIndex;
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterProbability = Ribbon.AdditionalFilter.ProcessProbability.Value;
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterCustomerGroupSelectedIndex = Ribbon.AdditionalFilter.ComboBoxCustomerGroup.SelectedIndex;
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterRegionSelectedIndex = Ribbon.AdditionalFilter.ComboBoxRegion.SelectedIndex;
                }
                else if (Identification == TabManagerTabs.ProcessOverviewsTertiaryProcessOverview)
                {
                    // These are the same fourteen ribbon values again, saved into the Tertiary
                    // fields.
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterProcessTypeSelected = Ribbon.ComboBoxFilterType.SelectedItems?.Cast<ProcessType>().Select(pt => pt.NumericValue).ToList();
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterProcessStatusSelected = Ribbon.ComboBoxFilterProcessStatus.SelectedItems?.Cast<ProcessStatus>().Select(pt => pt.NumericValue).ToList();
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterProcessVariationSelected = Ribbon.ComboBoxFilterVariation.SelectedItems?.Cast<ProcessVariation>().Select(pt => pt.NumericValue).ToList();
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterAgentSelected = Ribbon.ComboBoxFilterAgent.SelectedItems?.Cast<PersonUser>().Select(pt => pt.Hashcode).ToList();
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterReportsSelectedIndex = Ribbon.ComboBoxFilterReports.SelectedIndex;
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterDateTypeSelectedIndex = Ribbon.ComboBoxFilterDateType.SelectedIndex;
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterProcessContainsArticleTypeStatusSelected = Ribbon.AdditionalFilter.ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems?.Cast<ProcessContainsArticleTypeStatus>().Select(pt => pt.NumericValue).ToList();
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterClientSelected = Ribbon.ComboBoxFilterClient.SelectedItems?.Cast<Client>().Select(pt => pt.Hashcode).ToList();
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterPrioritySelectedIndex = Ribbon.AdditionalFilter.ComboBoxPriority.SelectedIndex;
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterProductionTypeSelectedIndex = Ribbon.AdditionalFilter.ComboBoxEventProductionType.SelectedIndex;
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterProbability = Ribbon.AdditionalFilter.ProcessProbability.Value;
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterCustomerGroupSelectedIndex = Ribbon.AdditionalFilter.ComboBoxCustomerGroup.SelectedIndex;
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterRegionSelectedIndex = Ribbon.AdditionalFilter.ComboBoxRegion.SelectedIndex;
                }
                // The SQL row limit has a single configuration field and is saved whatever the
                // tab, so all three tabs share it.
                _dataCollection.Configuration.ProcessUserControlSQLLimit = Ribbon.NumericUpDownLimit.Value;
                // The as cast yields null when nothing is selected, and Filter then receives a
                // null priority.
                Priority priority = Ribbon.AdditionalFilter.ComboBoxPriority.SelectedItem as Priority;
                // Each of these multi-select lists stays null when the combo has no SelectedItems.
                // A null list and an empty list are therefore passed to Filter as different
                // values.
                List<ProcessType> processTypes = Ribbon.ComboBoxFilterType.SelectedItems != null ? Ribbon.ComboBoxFilterType.SelectedItems.Cast<ProcessType>().ToList() : null;
                List<ProcessVariation> processVariations = Ribbon.ComboBoxFilterVariation.SelectedItems != null ? Ribbon.ComboBoxFilterVariation.SelectedItems.Cast<ProcessVariation>().ToList() : null;
                List<PersonUser> agents = Ribbon.ComboBoxFilterAgent.SelectedItems != null ? Ribbon.ComboBoxFilterAgent.SelectedItems.Cast<PersonUser>().ToList() : null;
                // The client restriction comes from _dataCollection.CurrentClient via
                // SingleObjectToList, not from ComboBoxFilterClient, whose selection was saved
                // above.
                List<Client> clients = _dataCollection.CurrentClient.SingleObjectToList();
                List<ProcessContainsArticleTypeStatus> processContainsArticleTypeStatus = Ribbon.AdditionalFilter.ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems != null ? Ribbon.AdditionalFilter.ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems.Cast<ProcessContainsArticleTypeStatus>().ToList() : null;
                List<ProcessStatus> processStatuses = Ribbon.ComboBoxFilterProcessStatus.SelectedItems != null ? Ribbon.ComboBoxFilterProcessStatus.SelectedItems.Cast<ProcessStatus>().ToList() : null;
                // The end date is pushed to the last second of the picked day: a midnight value
                // plus one day minus one second gives 23:59:59 of that same day, so processes on
                // the end day are included. A null end date stays null. The warehouse and project
                // combos are cast directly, without the null checks used for the other lists.
                // resultCount receives the count reported by the filter.
                List<Process> array = ProcessSqlFilter.Filter(_dataCollection, Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text, Ribbon.CheckBoxFilterHideClosed.IsChecked.Value, Ribbon.CheckBoxFilterHideCancelled.IsChecked.Value, Ribbon.CheckBoxFilterHideExported.IsChecked.Value, Ribbon.CheckBoxFilterOnlyComingEvents.IsChecked.Value, agents, null, processTypes, processVariations, (ProcessReportType)Ribbon.ComboBoxFilterReports.SelectedItem, Ribbon.DatePickerStartDate.SelectedDate, Ribbon.DatePickerEndDate.SelectedDate == null ? null : ((DateTime)Ribbon.DatePickerEndDate.SelectedDate).AddDays(1).AddSeconds(-1), (ProcessFilterDateSearchMode)Ribbon.ComboBoxFilterDateType.SelectedItem, Ribbon.AdditionalFilter.TextBoxSearchForProjectUserControl.Text, priority, Ribbon.ComboBoxSourceWarehouse.SelectedItems.Cast<Warehouse>().ToList(), Ribbon.ComboBoxTargetWarehouse.SelectedItems.Cast<Warehouse>().ToList(), Ribbon.AdditionalFilter.ComboBoxEventProductionType.SelectedItem as ProductionType, processContainsArticleTypeStatus, clients, processStatuses, Ribbon.AdditionalFilter.ProcessProbability.Value, (Ribbon.ComboBoxFilterProcessProjects.SelectedItems.Cast<ProcessProject>().ToList()), Ribbon.AdditionalFilter.TextBoxCustomerName.Text, Ribbon.AdditionalFilter.ComboBoxCustomerGroup.SelectedItem as PersonGroup, Ribbon.AdditionalFilter.ComboBoxRegion.SelectedItem as Assignment, null, null, null, Ribbon.NumericUpDownLimit.Value, out resultCount, null);
                _ = _dataCollection.CurrentUser.Hashcode;
                // For users flagged to see only assigned processes, the SQL result is narrowed in
                // memory twice. A process must both have the user assigned and pass
                // AuthorisedForProcess. This runs after the row limit and does not change
                // resultCount, so the grid can show fewer rows than the count passed to
                // SetTotalTextes.
                if (_dataCollection.CurrentUser.ShowOnlyAssignedProcesses)
                {
                    array = array.Where(p => IxriNo.DataWarehouse.Controller.ProcessController.IsUserAssignedInProcess(_dataCollection.CurrentUser, p)).ToList();
                    array = array.Where(p => AuthorisedForProcess(p)).ToList();
                }
                // ProcessScreenCalcShowParameter runs on every process that survives filtering,
                // before any of them are handed to the grid.
                foreach (Process item in array)
                {
                    item.ProcessScreenCalcShowParameter();
                }
                // In grouped mode the list is wrapped in a ListCollectionView grouped by the
                // ProjectPrecalculated property path; otherwise the plain list is bound.
                if (GroupProcesses)
                {
                    ListCollectionView view = new ListCollectionView(array);
                    view.GroupDescriptions.Add(new PropertyGroupDescription("ProjectPrecalculated"));
                    SetDataGridProcessesItemsSource(view);
                }
                else
                {
                    SetDataGridProcessesItemsSource(array);
                }


                // Forces the grid to re-read its items after the source swap.
                DataGridProcesses.Items.Refresh();
                // Totals are updated from the count the filter reported, not from the number of
                // rows bound.
                SetTotalTextes(resultCount);
            }
        }

        /// <summary>
        /// Any enumerable can be passed here, including the grouping ListCollectionView.
        /// Enumerating that view yields the Process objects themselves, so the Cast&lt;Process&gt;
        /// below works for both forms.
        /// </summary>
        private void SetDataGridProcessesItemsSource(System.Collections.IEnumerable items)
        {
            if (DataGridProcesses.ItemsSource != null)
            {
                // The old rows' IsSelected flags are cleared before they are detached, so Process
                // objects reused in the next result do not arrive already marked as selected.
                DataGridProcesses.ItemsSource.Cast<Process>().ToList().ForEach(P =>
                {
                    P.IsSelected = false;
                });
            }
            // Assigning null first detaches the previous source completely before the new items
            // are attached.
            DataGridProcesses.ItemsSource = null;
            DataGridProcesses.ItemsSource = items;
        }
        /// <summary>
        /// Returns the _selectedItems list itself, so callers see and share the same instance the
        /// control holds.
        /// </summary>
        public System.Collections.IList SelectedItems { get => _selectedItems; }

        public void RefreshFilterSource()
        {
            // Priorities are listed by SortOrder, with Name breaking ties between equal sort
            // orders.
            Ribbon.AdditionalFilter.ComboBoxPriority.SetItems((from p in _dataCollection.Priorities  orderby p.SortOrder, p.Name select p).ToList(), true);
        }


        public void RefreshFilter()
        {
            // Replaces any client selection with exactly one client: the one found in
            // _dataCollection.Clients under the configured DefaultClientHashcode.
            Ribbon.ComboBoxFilterClient.SelectedItems = new List<Client>() { _dataCollection.Clients[_dataCollection.Configuration.DefaultClientHashcode] };
            // The region choices are rebuilt from the assignments of the current client, so they
            // follow whichever client is current when RefreshFilter is called.
            Ribbon.AdditionalFilter.ComboBoxRegion.SetItems(_dataCollection.GetAssignments(_dataCollection.CurrentClient), true);
        }
    }
}
