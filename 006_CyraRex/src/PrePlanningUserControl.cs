/*
 * Shows a filtered, read-only grid of selling-process confirmations for pre-planning, together
 * with ribbon filters for search text, closed processes, coming events, date range, date type and
 * clients. The constructor first restores saved filter state and builds the grid columns, then
 * binds the New and Edit commands and subscribes the ribbon events, and ends with a first render.
 * Every filter change funnels into ReRenderDataGrid, which queries ProcessSqlFilter, keeps only
 * processes the user may see in the planning tab, and writes the date type index and client
 * selection back into the shared configuration so that the next Initialize can restore them.
 */
namespace CyraRex
{
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Controller.Filter;
    using IxriNo.DataWarehouse.Interfaces;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Resources;
    using CyraRex.Handler;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class PrePlanningUserControl : UserControl, IxriNo.Visuals.ITabUserControl, IRefreshable
    {
        #region Variables
        public string Identification { get; set; }

        private Window _owner = null;
        public System.Windows.Input.RoutedCommand CommandShowOrderProposals = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandLackQuantitiesCreateNewRentalProcess = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandLackQuantitiesCreateNewSellingProcess = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandStartSupplierSelection = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandStartOrderOptimization = new System.Windows.Input.RoutedCommand();
        private IxriNo.DataWarehouse.DataCollection _dataCollection;
        private IxriNo.DataWarehouse.Models.ThreadUtilities _threadUtilities;
        private Dictionary<string, System.Windows.Input.RoutedCommand> _commandCollection = new Dictionary<string, System.Windows.Input.RoutedCommand>();
        private Dictionary<string, System.Windows.Data.Binding> _bindingCollection = new Dictionary<string, System.Windows.Data.Binding>();
        public System.Windows.Input.RoutedCommand CommandNewProcess = new System.Windows.Input.RoutedCommand();
        public System.Windows.Input.RoutedCommand CommandEditProcess = new System.Windows.Input.RoutedCommand();
        #endregion

        public PrePlanningUserControl(Window owner, DataCollection dataCollection, IxriNo.DataWarehouse.Models.ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();
            // The callback here runs its body on the UI thread through Dispatcher.Invoke, hides
            // the loading spinner and reloads the client filter list, which Initialize has already
            // filled once at construction.
            InitialLoading.CheckLoaded(this, () => InitialLoading.AllLoaded, () => Dispatcher.Invoke(() =>
            {
                InitialLoadingSpinner.Visibility = Visibility.Hidden;

                Ribbon.ComboBoxFilterClient.ItemsSource = ClientController.GetClientsByPersonUser(DataCollection.CurrentInstance.CurrentUser).OrderBy(c => c.Company).ToList();
            }));
            InitialLoadingSpinner.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("InitialLoadingWaitForData");
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;
            // Initialize restores the saved client selection before the SelectionChanged handler
            // is attached a few lines below, so that restoring the selection does not start an
            // extra grid render.
            this.Initialize();
            this.HandleCommandBindings();
            this.TranslateControls();
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
            Ribbon.CheckBoxFilterHideClosed.Click += Ribbon_CheckBoxChanged;
            Ribbon.CheckBoxFilterOnlyComingEvents.Click += Ribbon_CheckBoxChanged;
            Ribbon.DatePickerStartDate.SelectedDateChanged += DatePickerDate_SelectedDateChanged;
            Ribbon.DatePickerEndDate.SelectedDateChanged += DatePickerDate_SelectedDateChanged;
            Ribbon.ComboBoxFilterClient.SelectionChanged += ComboBoxFilterClient_SelectedDateChanged;
            // This is an assignment rather than +=, so it replaces any handler ResetButton.Click
            // held before.
            Ribbon.ResetButton.Click = Ribbon_ClickReset;
            // This is the first render, run only after all filter controls have been restored and
            // translated.
            this.ReRenderDataGrid();
        }

        private void Initialize()
        {
            Ribbon.ComboBoxFilterClient.ItemsSource = ClientController.GetClientsByPersonUser(DataCollection.CurrentInstance.CurrentUser).OrderBy(c => c.Company).ToList(); ;

            if (_dataCollection.Configuration.PrePlanningProcessUserControlFilterClientHashcodes != null)
            {
                // The saved hashcode list is turned back into Client objects through the Clients
                // indexer; ReRenderDataGrid stores this list, and it is null when no selection was
                // saved.
                Ribbon.ComboBoxFilterClient.SelectedItems = _dataCollection.Clients[_dataCollection.Configuration.PrePlanningProcessUserControlFilterClientHashcodes];
            }

            // This also restores the saved date type index, which ReRenderDataGrid casts to
            // ProcessFilterDateSearchMode.
            this.InitializeDataGrid(); 
        }

        /// <summary>
        /// Start Search if Enter-Key has been pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Return starts a search; other keys just edit the text, so the grid is not
                // re-queried on every keystroke.
                if (_dataCollection != null && e.Key == Key.Return)
                {
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public Dictionary<string, System.Windows.Input.RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }

        public Dictionary<string, System.Windows.Data.Binding> BindingCollection
        {
            get { return _bindingCollection; }
        }

        #region Methoden

        /// <summary>
        /// Initialize Command-Binidngs for the User Control and
        /// Set Attributes for the Buttons
        /// </summary>
        private void HandleCommandBindings()
        {

            #region New Process

            // The CanCreateProcess check always allows a new process, so the New button stays
            // enabled.
            CommandBinding CommandBindingNewProcess = new CommandBinding(CommandNewProcess, CommandNewProcessExecuted, CanCreateProcess);
            this.CommandBindings.Add(CommandBindingNewProcess);
            {
                this.Ribbon.NewButton.Command = CommandNewProcess;
                // The names stored in CommandCollection are the keys through which the public
                // CommandCollection property exposes these commands.
                _commandCollection.Add("CommandNewProcess", CommandNewProcess);
            }
            #endregion

            #region Edit Process

            CommandBinding CommandBindingEditProcess = new CommandBinding(CommandEditProcess, CommandEditProcessExecuted, CanEditProcess);
            this.CommandBindings.Add(CommandBindingEditProcess);
            {
                this.Ribbon.EditButton.Command = CommandEditProcess;
                _commandCollection.Add("CommandEditProcess", CommandEditProcess);
            }

            // Key.E is registered as a gesture for the edit command, which is still guarded by
            // CanEditProcess.
            this.AddKeyGesture(Key.E, CommandEditProcess);

            #endregion
        }

        /// <summary>
        /// Checks if a process can be edited
        /// </summary>
        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit is allowed only with exactly one selected row; for example, two selected rows
            // give a count of 2 and disable the Edit button and the double-click.
            e.CanExecute = this.DataGridProcesses.SelectedItem != null && this.DataGridProcesses.SelectedItems.Count == 1;
        }

        /// <summary>
        /// Checks if New-Button for a process should be enabled
        /// </summary>
        private void CanCreateProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CommandNewProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // New processes are always created as selling processes, which matches the type
                // that ReRenderDataGrid filters for.
                PrePlanningProcessHandler phrCurrent = new PrePlanningProcessHandler(_dataCollection, ProcessType.SellingProcess, null);
                phrCurrent.Owner = _owner;
                // ShowDialog blocks until the handler window closes, so the following render picks
                // up the process that was just created.
                phrCurrent.ShowDialog();
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandEditProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Process processSelected = DataGridProcesses.SelectedItem as Process;

            try
            {
                if (processSelected != null)
                {
                    PrePlanningProcessHandler phrCurrent = new PrePlanningProcessHandler(_dataCollection, processSelected);
                    phrCurrent.Owner = _owner;
                    // Unlike the New command, Show does not block, and the grid is not rendered
                    // again after an edit.
                    phrCurrent.Show();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TranslateControls()
        {
            this.Ribbon.TranslateControls(_dataCollection);

            this.NoDataLabelProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SearchForData");
        }

        private void Ribbon_ClickReset(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ResetFilter();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ResetFilter()
        {
            this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
            // Reset clears only the search text, the coming-events flag and the client selection;
            // the hide-closed flag and both dates keep their values.
            this.Ribbon.CheckBoxFilterOnlyComingEvents.IsChecked = false;  

            Ribbon.ComboBoxFilterClient.SelectedItems = new List<Client>();

            this.ReRenderDataGrid();
        }

        /// <summary>
        /// Both ribbon checkboxes share this handler; the hide-closed value is also stored in the
        /// configuration as HideArchivedProcesses.
        /// </summary>
        private void Ribbon_CheckBoxChanged(object sender, EventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetCurrentStateInfo(this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                _dataCollection.Configuration.HideArchivedProcesses = Ribbon.CheckBoxFilterHideClosed.IsChecked.Value;
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // The finally block closes the splash screen even when storing the flag or
                // rendering throws.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void Ribbon_FilterChanged(object sender, EventArgs e)
        {
            try
            {
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DatePickerDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Ribbon_FilterTypeChanged(object sender, EventArgs e)
        {
            try
            {
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxFilterClient_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Initialize Datagrid Processes
        /// </summary>
        private void InitializeDataGrid()
        {
            DataGridProcesses.Columns.Clear();
            this.Ribbon.ComboBoxFilterDateType.SelectedIndex = this._dataCollection.Configuration.ProcessUserControlFilterDateTypeSelectedIndex;

            DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.PrePlanningProcessColumns, true);
        }

        /// <summary>
        /// Refreshes the DataGridProcesses
        /// </summary>
        public void ReRenderDataGrid()
        {
            // The label is switched from the initial "SearchForData" text to "NoDataFound",
            // because a search has now run.
            this.NoDataLabelProcesses.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            // A null SelectedItems passes null to the filter; otherwise the items are cast to
            // Client.
            List<Client> selectedClients = this.Ribbon.ComboBoxFilterClient.SelectedItems != null ? this.Ribbon.ComboBoxFilterClient.SelectedItems.Cast<Client>().ToList() : null;


            // Process

            this.DataGridProcesses.ItemsSource = null;
            // The query is restricted to SellingProcess with the Confirmation variation. The Where
            // clause returns a lazy sequence, so the USEPLANNINGTAB authorisation check runs per
            // process whenever the grid enumerates its ItemsSource, not here.
            this.DataGridProcesses.ItemsSource = ProcessSqlFilter
                .Filter(_dataCollection,
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text,
                    Ribbon.CheckBoxFilterHideClosed.IsChecked.Value,
                    false,
                    false,
                    Ribbon.CheckBoxFilterOnlyComingEvents.IsChecked.Value,
                    null,
                    null,
                    new List<ProcessType> { ProcessType.SellingProcess },
                    new List<ProcessVariation> { ProcessVariation.Confirmation },
                    null,
                    this.Ribbon.DatePickerStartDate.SelectedDate,
                    this.Ribbon.DatePickerEndDate.SelectedDate,
                    (ProcessFilterDateSearchMode)this.Ribbon.ComboBoxFilterDateType.SelectedItem,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    selectedClients,
                    null,
                    0,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    out _
                )
                .Where(p => ProcessController.AuthorisedForProcess(_dataCollection, p, "USEPLANNINGTAB"));

            // The current date type index and client hashcodes are saved after every render, so
            // the configuration always holds the last filter that was used.
            _dataCollection.Configuration.ProcessUserControlFilterDateTypeSelectedIndex = this.Ribbon.ComboBoxFilterDateType.SelectedIndex;

            _dataCollection.Configuration.PrePlanningProcessUserControlFilterClientHashcodes = this.Ribbon.ComboBoxFilterClient.SelectedItems != null ? this.Ribbon.ComboBoxFilterClient.SelectedItems.Cast<Client>().Select(pt => pt.Hashcode).ToList() : null;


        }
        #endregion

        private void DataGridProcesses_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.IInputElement cell = e.MouseDevice.DirectlyOver;

            // A click counts only when the element under the mouse sits directly inside a
            // DataGridCell, so double-clicks on headers or empty grid space do nothing; CanExecute
            // applies the same single-selection rule as the Edit button.
            if (cell != null && cell is FrameworkElement && ((FrameworkElement)cell).Parent is DataGridCell && this.CommandEditProcess.CanExecute(null, this))
            {
                this.CommandEditProcess.Execute(null, this);
            }
        }

        /// <summary>
        /// This is the IRefreshable entry point; it re-runs the current filters and logs any
        /// exception instead of passing it on.
        /// </summary>
        public void Refresh()
        {
            try
            {
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
