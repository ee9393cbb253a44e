/*
 * Builds and refreshes a tab's process list and its ribbon filters. InitializeDatagridProcesses
 * sets up the row highlighting style, the click handler, the highlighting chart and the expander
 * state, then calls InitializeRibbon. InitializeRibbon fills every filter control and restores the
 * selections saved in the configuration for whichever of three process tabs this control is.
 * ReRenderDataGrid later re-runs the filter through FilterDataGridProcess, keeps the user's sort
 * and selection across the reload, and feeds the connected-process views with processes that share
 * the selected process's root hash. Most methods here read _dataCollection, so it must be set
 * before they run; _lockFilter and _selectedItem are also written here.
 */
using GoogleMaps.LocationServices;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Buttons;
using nGantt;
using IxriNo.DataWarehouse.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using Input = System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using DataGridFactory = IxriNo.Visuals.Controller.DataGridFactory;
using ContentAlignment = System.Drawing.ContentAlignment;
using System.ComponentModel;
using System.Windows.Interop;
using System.Collections.Concurrent;
using System.Web;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.ComponentModel.Design;
using System.Management;
using TransferModels = RenreTra.TransferModels;
using System.Windows.Markup;
using CyraRex.Ribbon;
using System.Windows.Controls.Ribbon;
using CommandManager = System.Windows.Input.CommandManager;
using IxriNo.Core.Storing;


namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für ProcessUserControl.xaml
    /// </summary>
    public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor
    {
        /// <summary>
        /// Re-renders the DataGrid with <see cref="Process"/> elements based on current filter settings.
        /// </summary>
        /// <param name="forceSearch">
        /// If true forces the data reload, independetly from <see cref="CheckBoxAutoSearch"/>.
        /// </param>
        public void ReRenderDataGrid(bool forceSearch = false)
        {
            // A missing data collection makes the refresh a silent no-op. The initializers below
            // dereference _dataCollection without this guard.
            if (_dataCollection == null)
                return;

            // Without auto-search the grid is only reloaded on an explicit request, e.g.
            // ReRenderDataGrid(true). ReRenderDataGrid() with the checkbox off changes nothing,
            // not even the no-data label.
            if (!Ribbon.CheckBoxAutoSearch.IsChecked.GetValueOrDefault() && !forceSearch)
                return;

            // The no-data label is translated on every refresh, so it follows the current
            // translation collection.
            NoDataLabelProcesses.Content = _dataCollection.Configuration.TranslationCollection
                .GetTranslation("NoDataFound");

            // The selected item is captured before filtering, because FilterDataGridProcess
            // replaces the grid's items and can drop the selection.
            var selected = DataGridProcesses.SelectedItem;
            // The current sort is copied into a new collection so it survives the reload and can
            // be applied again afterwards.
            var sortDescriptions = new SortDescriptionCollection();
            foreach (var sortDescription in DataGridProcesses.Items.SortDescriptions)
            {
                sortDescriptions.Add(new SortDescription(sortDescription.PropertyName, sortDescription.Direction));
            }
            // If the user has not sorted, a default three-key order is used. Newest DateSort comes
            // first, ties are broken by earliest FirstWorkingDay, then by newest Created.
            if (sortDescriptions.Count == 0)
            {
                sortDescriptions.Add(new SortDescription("DateSort", ListSortDirection.Descending));
                sortDescriptions.Add(new SortDescription("FirstWorkingDay", ListSortDirection.Ascending));
                sortDescriptions.Add(new SortDescription("Created", ListSortDirection.Descending));
            }

            // The splash screen only wraps the filtering step. It is stopped before sorting and
            // before the connected-process work below.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Search);
            FilterDataGridProcess();
            SplashScreenFactory.StopSplashScreen();

            // Sorting is applied after filtering, since the saved descriptions must act on the new
            // item set.
            DataGridFactory.SortDataGrid(DataGridProcesses, sortDescriptions);

            // The old selection is only restored when the same object is still among the filtered
            // items. Otherwise _selectedItem and the connected-process views are left as they
            // were.
            if (selected != null && DataGridProcesses.Items.Contains(selected))
            {
                // Remember the surviving selection so other members of this control can use it as
                // the current item.
                _selectedItem = selected;
                List<Process> connectedProcesses;

                // Only a selected process with a root hash takes part in this call. It passes that
                // hash as a one-element list and a zero in the single numeric slot. All other
                // filters are null or false, and the out value is discarded.
                if (!string.IsNullOrEmpty((selected as Process)?.RootProcessHashcode))
                {
                    // This runs before the in-memory query below reads _dataCollection.Processes.
                    // Only its effect on shared state can matter to that query.
                    ProcessSqlFilter.Filter(DataCollection.CurrentInstance,
                        null,
                        false,
                        false,
                        false,
                        false,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        0,
                        null,
                        null,
                        null,
                        null,
                        new List<string>
                        {
                            ((Process)selected).RootProcessHashcode
                        },
                        null,
                        null,
                        null,
                        out _);
                }

                // Siblings are the other processes with the same non-empty root hash. If the
                // selected process has no root hash, no process can match and the list is empty.
                // For example, with root hash "A", processes with "A" other than the selected one
                // are kept, and ones with "B" or an empty hash are dropped.
                connectedProcesses = _dataCollection.Processes
                    .Where(p => p != selected &&
                                !string.IsNullOrEmpty(p.RootProcessHashcode) &&
                                p.RootProcessHashcode == ((Process)selected).RootProcessHashcode)
                    .ToList();

                // For users limited to their own processes, siblings they are not assigned to are
                // removed before anything is displayed.
                if (_dataCollection.CurrentUser.ShowOnlyAssignedProcesses)
                {
                    connectedProcesses = connectedProcesses.Where(p =>
                        ProcessController.IsUserAssignedInProcess(_dataCollection.CurrentUser, p)).ToList();
                }

                // The hide-closed checkbox state is passed through as a nullable value. It is not
                // resolved to true or false here.
                ConnectedProcessesUserControl.DisplayProcesses(connectedProcesses,
                    Ribbon.CheckBoxFilterHideClosed.IsChecked);
                // SetRootProcessForConnectedProcesses receives the same filtered sibling list that
                // DisplayProcesses was given.
                SetRootProcessForConnectedProcesses(connectedProcesses);
                ConnectedProcessesTabUserControl.AugmentForm((Process)selected,
                    Ribbon.CheckBoxFilterHideClosed.IsChecked);
            }
        }

        /// <summary>
        /// This runs once the data collection is available. It must run before ReRenderDataGrid can
        /// produce anything meaningful, because it creates the columns and filter sources.
        /// </summary>
        private void InitializeDatagridProcesses()
        {
            // The row style is rebuilt first, so highlighting rows can use it as soon as items
            // arrive.
            InitializeRowStyle();

            DataGridProcesses.PreviewMouseLeftButtonUp += DataGridProcesses_PreviewMouseLeftButtonUp;
            // Clearing the columns here makes InitializeRibbon re-render them, because that method
            // only renders columns when none exist.
            DataGridProcesses.Columns.Clear();

            // Hightlighting Chart
            GridHightlightingChart.Visibility = (_dataCollection.Configuration.ShowProcessHightlightingChart)
                ? Visibility.Visible
                : Visibility.Collapsed;
            // The toggle button's caption is set to match the chart visibility just applied.
            TranslateHighlightingChartToggleButton();

            // Expander
            ExpanderContentProcessChildren.IsExpanded = _dataCollection.Configuration.ExpanderProcessUserControlConnectedProcessesIsExpanded;

            // The ribbon is initialized last, after the columns have been cleared.
            InitializeRibbon();
        }

        /// <summary>
        /// This fills every ribbon filter's item source, then restores the saved selections for the
        /// tab type given by Identification. Each tab type uses its own set of configuration
        /// properties but the same steps.
        /// </summary>
        private void InitializeRibbon()
        {
            // The filter lock is held while the controls are filled and selected, and released
            // only at the end of this method.
            _lockFilter = true;

            // Agents are listed alphabetically by LastnameFirstname. The process types shown are
            // only those the current user's ProcessTypeRights allow.
            Ribbon.ComboBoxFilterAgent.ItemsSource = _dataCollection.PersonUser.OrderBy(a => a.LastnameFirstname);
            Ribbon.ComboBoxFilterType.ItemsSource = _dataCollection.CurrentUser.ProcessTypeRights.GetAllowedProcessTypes(false);
            var processTypeVariations = ProcessVariation.GetObjectsUserSelectable(false);
            Ribbon.ComboBoxFilterVariation.ItemsSource = processTypeVariations;
            Ribbon.ComboBoxFilterProcessStatus.ItemsSource =
                StaticTranslatableEnumCollection<ProcessStatus>.GetObjects();
            var processContainsArticleTypeStatus = ProcessContainsArticleTypeStatus.GetProcessContainsArticleTypeStatus();
            // Undefined is removed so it cannot be picked as a filter value.
            processContainsArticleTypeStatus.Remove(ProcessContainsArticleTypeStatus.Undefined);
            Ribbon.AdditionalFilter.ComboBoxFilterProcessContainsArticleTypeStatus.ItemsSource = processContainsArticleTypeStatus;
            Ribbon.ComboBoxFilterReports.ItemsSource = ProcessReportType.GetTypes(_dataCollection.Configuration);
            Ribbon.ComboBoxFilterDateType.ItemsSource =
                StaticTranslatableEnumCollection<ProcessFilterDateSearchMode>.GetObjects();
            Ribbon.ComboBoxFilterClient.ItemsSource = ClientController.GetClientsByPersonUser(_dataCollection.CurrentUser).OrderBy(c => c.Company).ToList();
            Ribbon.ComboBoxFilterProcessProjects.ItemsSource = _dataCollection.ProcessProjects.OrderBy(pj => pj?.Name).ToList();
            // The production-type list starts with an empty string, so index 0 stands for no
            // production type. Saved indexes count that blank entry, and the first real type is at
            // index 1.
            var productionTypes = new List<dynamic>() { "" };
            productionTypes.AddRange(_dataCollection.ProductionTypeCollection.OrderBy(pt => pt?.Name));
            Ribbon.AdditionalFilter.ComboBoxEventProductionType.ItemsSource = productionTypes;
            Ribbon.AdditionalFilter.ComboBoxCustomerGroup.SetItems(_dataCollection.GetPersonGroups(PersonType.Customer).OrderBy(g => g.Name).ToList());
            Ribbon.AdditionalFilter.ComboBoxRegion.SetItems(_dataCollection.GetAssignments(_dataCollection.CurrentClient));

            // Each of the three tab types uses its own column set and its own saved filter
            // properties. Any other Identification skips restoring altogether, but still gets the
            // limit and warehouse setup below.
            if (Identification == TabManagerTabs.Process)
            {
                // Columns are rendered only when the grid has none. This is the case after the
                // Clear in InitializeDatagridProcesses.
                if (DataGridProcesses.Columns.Count == 0)
                    DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.ProcessColumns,
                        OwnerType.Process);

                // A saved selection is restored only when one was stored. When it was not, the
                // combo box keeps its current selection.
                if (_dataCollection.Configuration.ProcessUserControlFilterAgentSelected != null)
                    Ribbon.ComboBoxFilterAgent.SelectedItems =
                        _dataCollection.PersonUser[_dataCollection.Configuration.ProcessUserControlFilterAgentSelected];
                if (_dataCollection.Configuration.ProcessUserControlFilterProcessTypeSelected != null)
                    Ribbon.ComboBoxFilterType.SelectedItems =
                        ProcessType.GetObjects(_dataCollection.Configuration.ProcessUserControlFilterProcessTypeSelected);
                if (_dataCollection.Configuration.ProcessUserControlFilterProcessVariationSelected != null)
                    Ribbon.ComboBoxFilterVariation.SelectedItems =
                        ProcessVariation.GetVariations(_dataCollection.Configuration
                            .ProcessUserControlFilterProcessVariationSelected);
                if (_dataCollection.Configuration.ProcessUserControlFilterProcessContainsArticleTypeStatusSelected != null)
                    Ribbon.AdditionalFilter.ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems =
                        ProcessContainsArticleTypeStatus.GetProcessContainsArticleTypeStatus(
                            _dataCollection.Configuration.ProcessUserControlFilterProcessContainsArticleTypeStatusSelected);
                if (_dataCollection.Configuration.ProcessUserControlFilterProcessStatusSelected != null)
                    Ribbon.ComboBoxFilterProcessStatus.SelectedItems =
                        ProcessStatus.GetStati(_dataCollection.Configuration
                            .ProcessUserControlFilterProcessStatusSelected);
                if (_dataCollection.Configuration.ProcessUserControlFilterClientSelected != null)
                    Ribbon.ComboBoxFilterClient.SelectedItems =
                        _dataCollection.Clients[_dataCollection.Configuration.ProcessUserControlFilterClientSelected];
                // If no client is selected after restoring, the configured default client is
                // selected, so the client filter is never left empty.
                if (Ribbon.ComboBoxFilterClient.SelectedItems.Cast<Client>().ToList().Count == 0)
                    Ribbon.ComboBoxFilterClient.SelectedItems = new List<Client>
                        { _dataCollection.Clients[_dataCollection.Configuration.DefaultClientHashcode] };

                // Index-based settings are applied without checks, so they depend on the item
                // sources filled above keeping the same order.
                Ribbon.ComboBoxFilterReports.SelectedIndex =
                    _dataCollection.Configuration.ProcessUserControlFilterReportsSelectedIndex;
                Ribbon.ComboBoxFilterDateType.SelectedIndex =
                    _dataCollection.Configuration.ProcessUserControlFilterDateTypeSelectedIndex;
                Ribbon.AdditionalFilter.ProcessProbability.Value =
                    _dataCollection.Configuration.ProcessUserControlFilterProbability;
                Ribbon.AdditionalFilter.ComboBoxEventProductionType.SelectedIndex =
                    _dataCollection.Configuration.ProcessUserControlFilterProductionTypeSelectedIndex;
                Ribbon.AdditionalFilter.ComboBoxCustomerGroup.SelectedIndex =
                    _dataCollection.Configuration.ProcessUserControlFilterCustomerGroupSelectedIndex;
                Ribbon.AdditionalFilter.ComboBoxRegion.SelectedIndex =
                    _dataCollection.Configuration.ProcessUserControlFilterRegionSelectedIndex;
            }
            else if (Identification == TabManagerTabs.ProcessOverviewsSecondaryProcessOverview)
            {
                // This branch repeats the process-tab restore, using the Secondary configuration
                // properties and column set.
                if (DataGridProcesses.Columns.Count == 0)
                    DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.SecondaryProcessColumns,
                        OwnerType.Process);

                if (_dataCollection.Configuration.SecondaryProcessUserControlFilterAgentSelected != null)
                    Ribbon.ComboBoxFilterAgent.SelectedItems =
                        _dataCollection.PersonUser[_dataCollection.Configuration.SecondaryProcessUserControlFilterAgentSelected];
                if (_dataCollection.Configuration.SecondaryProcessUserControlFilterProcessTypeSelected != null)
                    Ribbon.ComboBoxFilterType.SelectedItems =
                        ProcessType.GetObjects(_dataCollection.Configuration
                            .SecondaryProcessUserControlFilterProcessTypeSelected);
                if (_dataCollection.Configuration.SecondaryProcessUserControlFilterProcessVariationSelected != null)
                    Ribbon.ComboBoxFilterVariation.SelectedItems =
                        ProcessVariation.GetVariations(_dataCollection.Configuration
                            .SecondaryProcessUserControlFilterProcessVariationSelected);
                if (_dataCollection.Configuration.SecondaryProcessUserControlFilterProcessContainsArticleTypeStatusSelected != null)
                    Ribbon.AdditionalFilter.ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems =
                        ProcessContainsArticleTypeStatus.GetProcessContainsArticleTypeStatus(
                            _dataCollection.Configuration.SecondaryProcessUserControlFilterProcessContainsArticleTypeStatusSelected);
                if (_dataCollection.Configuration.SecondaryProcessUserControlFilterProcessStatusSelected != null)
                    Ribbon.ComboBoxFilterProcessStatus.SelectedItems =
                        ProcessStatus.GetStati(_dataCollection.Configuration
                            .SecondaryProcessUserControlFilterProcessStatusSelected);
                if (_dataCollection.Configuration.SecondaryProcessUserControlFilterClientSelected != null)
                    Ribbon.ComboBoxFilterClient.SelectedItems =
                        _dataCollection.Clients[_dataCollection.Configuration.SecondaryProcessUserControlFilterClientSelected];
                if (Ribbon.ComboBoxFilterClient.SelectedItems.Cast<Client>().ToList().Count == 0)
                    Ribbon.ComboBoxFilterClient.SelectedItems = new List<Client>
                        { _dataCollection.Clients[_dataCollection.Configuration.DefaultClientHashcode] };

                Ribbon.ComboBoxFilterReports.SelectedIndex =
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterReportsSelectedIndex;
                Ribbon.ComboBoxFilterDateType.SelectedIndex =
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterDateTypeSelectedIndex;
                Ribbon.AdditionalFilter.ProcessProbability.Value =
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterProbability;
                Ribbon.AdditionalFilter.ComboBoxEventProductionType.SelectedIndex =
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterProductionTypeSelectedIndex;
                Ribbon.AdditionalFilter.ComboBoxCustomerGroup.SelectedIndex =
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterCustomerGroupSelectedIndex;
                Ribbon.AdditionalFilter.ComboBoxRegion.SelectedIndex =
                    _dataCollection.Configuration.SecondaryProcessUserControlFilterRegionSelectedIndex;
            }
            else if (Identification == TabManagerTabs.ProcessOverviewsTertiaryProcessOverview)
            {
                // This branch repeats the restore again, using the Tertiary configuration
                // properties and column set.
                if (DataGridProcesses.Columns.Count == 0)
                    DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.TertiaryProcessColumns,
                        OwnerType.Process);

                // Only this branch resolves the saved agents through GetPersonUser. The other two
                // branches index PersonUser directly.
                if (_dataCollection.Configuration.TertiaryProcessUserControlFilterAgentSelected != null)
                    Ribbon.ComboBoxFilterAgent.SelectedItems =
                        _dataCollection.GetPersonUser(_dataCollection.Configuration
                            .TertiaryProcessUserControlFilterAgentSelected);
                if (_dataCollection.Configuration.TertiaryProcessUserControlFilterProcessTypeSelected != null)
                    Ribbon.ComboBoxFilterType.SelectedItems =
                        ProcessType.GetObjects(_dataCollection.Configuration
                            .TertiaryProcessUserControlFilterProcessTypeSelected);
                if (_dataCollection.Configuration.TertiaryProcessUserControlFilterProcessVariationSelected != null)
                    Ribbon.ComboBoxFilterVariation.SelectedItems =
                        ProcessVariation.GetVariations(_dataCollection.Configuration
                            .TertiaryProcessUserControlFilterProcessVariationSelected);
                if (_dataCollection.Configuration.TertiaryProcessUserControlFilterProcessContainsArticleTypeStatusSelected != null)
                    Ribbon.AdditionalFilter.ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems =
                        ProcessContainsArticleTypeStatus.GetProcessContainsArticleTypeStatus(
                            _dataCollection.Configuration.TertiaryProcessUserControlFilterProcessContainsArticleTypeStatusSelected);
                if (_dataCollection.Configuration.TertiaryProcessUserControlFilterProcessStatusSelected != null)
                    Ribbon.ComboBoxFilterProcessStatus.SelectedItems =
                        ProcessStatus.GetStati(_dataCollection.Configuration
                            .TertiaryProcessUserControlFilterProcessStatusSelected);
                if (_dataCollection.Configuration.TertiaryProcessUserControlFilterClientSelected != null)
                    Ribbon.ComboBoxFilterClient.SelectedItems =
                        _dataCollection.Clients[_dataCollection.Configuration.TertiaryProcessUserControlFilterClientSelected];
                if (Ribbon.ComboBoxFilterClient.SelectedItems.Cast<Client>().ToList().Count == 0)
                    Ribbon.ComboBoxFilterClient.SelectedItems = new List<Client>
                        { _dataCollection.Clients[_dataCollection.Configuration.DefaultClientHashcode] };

                Ribbon.ComboBoxFilterReports.SelectedIndex =
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterReportsSelectedIndex;
                Ribbon.ComboBoxFilterDateType.SelectedIndex =
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterDateTypeSelectedIndex;
                Ribbon.AdditionalFilter.ProcessProbability.Value =
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterProbability;
                Ribbon.AdditionalFilter.ComboBoxEventProductionType.SelectedIndex =
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterProductionTypeSelectedIndex;
                Ribbon.AdditionalFilter.ComboBoxCustomerGroup.SelectedIndex =
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterCustomerGroupSelectedIndex;
                Ribbon.AdditionalFilter.ComboBoxRegion.SelectedIndex =
                    _dataCollection.Configuration.TertiaryProcessUserControlFilterRegionSelectedIndex;
            }


            // A stored SQL limit of 0 means it was never set, and 1000 is used instead. Any other
            // stored value is used as is, e.g. 250 stays 250.
            Ribbon.NumericUpDownLimit.Value =
                (_dataCollection.Configuration.ProcessUserControlSQLLimit == 0)
                    ? 1000
                    : _dataCollection.Configuration.ProcessUserControlSQLLimit;
            Ribbon.AdditionalFilter.ComboBoxPriority.SetItems(_dataCollection.Priorities.OrderBy(p => p.SortOrder).ThenBy(p => p.Name).ToList());
            Ribbon.ComboBoxSourceWarehouse.ItemsSource = _dataCollection.GetOrderedWarehouses(onlyActive: true);
            Ribbon.ComboBoxTargetWarehouse.ItemsSource = _dataCollection.GetOrderedWarehouses(onlyActive: true);
            // Warehouse preselection happens only for users with at least one warehouse. A user
            // with none gets no preselection.
            var availableWarehouses = _dataCollection.CurrentUser.Warehouses;
            if (availableWarehouses.Count > 0)
            {
                // For filtering by processes without source/target warehouse
                availableWarehouses.Add(Warehouse.NullWarehouse);
                // The same list, including the null warehouse, is used as the selection for both
                // the source and the target filters.
                Ribbon.ComboBoxSourceWarehouse.SelectedItems = availableWarehouses;
                Ribbon.ComboBoxTargetWarehouse.SelectedItems = availableWarehouses;
            }

            // The lock is released only after every control has its final items and selection.
            _lockFilter = false;
        }

        // SHOW/HIDE HIGHLIGTING CHART //
        private void TranslateHighlightingChartToggleButton()
        {
            // The button caption shows the action that is available. When the chart is shown it
            // offers to hide it, and when the chart is hidden it offers to show it.
            ButtonShowHideHightlightChart.Text =
                (_dataCollection.Configuration.ShowProcessHightlightingChart)
                    ? _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonHideProcessHighlightingChart")
                    : _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonShowProcessHighlightingChart");
        }

        /// <summary>
        /// This builds a row style on top of the ListViewRowStyle resource. Rows whose item has
        /// HighlightingBackGroundIsShown set to true take their background from the item's
        /// HighlightingBackColor.
        /// </summary>
        private void InitializeRowStyle()
        {
            // The old container style is removed first, and the new style is assigned only once it
            // is complete.
            DataGridProcesses.ItemContainerStyle = null;
            // FindResource throws if ListViewRowStyle cannot be found from this control, so the
            // resource must be reachable here.
            var style = new Style(typeof(ListViewItem), (Style)FindResource("ListViewRowStyle"));
            // The trigger fires only when the bound value equals true. A false or missing value
            // leaves the base style's background in place.
            var trigger = new DataTrigger
            {
                Value = true,
                Binding = new Binding("HighlightingBackGroundIsShown")
            };
            // The background is bound rather than fixed, so each item supplies its own color.
            trigger.Setters.Add(new Setter(Control.BackgroundProperty, new Binding("HighlightingBackColor")));
            style.Triggers.Add(trigger);


            // Assigning the finished style applies it to the grid's item containers.
            DataGridProcesses.ItemContainerStyle = style;
        }

        private void InitializeGroupStyle()
        {
        }
    }
}
