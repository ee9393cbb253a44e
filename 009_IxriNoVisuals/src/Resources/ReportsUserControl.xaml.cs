/*
 * Lists reports in a data grid and wires ribbon buttons, key gestures and a context menu to routed
 * commands for new, edit, delete, duplicate, find, search and filter reset. New, edit, delete and
 * duplicate are gated by STATISTICS user rights and the selection count. Initialize must be called
 * once after construction; it stores the collaborators, then binds commands, builds the grid,
 * hooks the search box and translates labels. Most actions end in ReRenderDataGrid, which reloads
 * the reports, applies the search text, restores the selection and sort, and refreshes the
 * "ReportResult" tab. Editing takes a lock through the synchronizing log, and opens the dialog
 * read-only when the report is already locked.
 */
using IxriNo.Visuals.ContextMenu;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Window = System.Windows.Window;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ReportsUserControl.xaml
    /// </summary>
    public partial class ReportsUserControl : UserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Owner window for the report dialogs and the delete confirmation.
        /// </summary>
        private Window _owner;
        private ITabManager _tabManager;
        private DataWarehouse.DataCollection _dataCollection;
        private DataWarehouse.Models.ThreadUtilities _threadUtilities;
        /// <summary>
        /// Created last in Initialize; EditExecuted uses it to check, take and release report
        /// locks.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Filled by HandleCommandBindings and handed to ResourcesContextMenu. The keys are mixed:
        /// "Find" and "ResetFilter" lack the "Command" prefix the others use. Adding an existing
        /// key throws, so the bindings can be built only once.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// These commands are public so code outside the control can raise them; each one is bound
        /// in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();
        /// <summary>
        /// While true, FilterDataGrid leaves the grid untouched; ResetFilterExecuted sets it only
        /// while it clears the search text.
        /// </summary>
        private bool _lockFilter;
        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// The selection saved by ReRenderDataGrid before reloading, so it can be restored if the
        /// item is still listed afterwards.
        /// </summary>
        private object _selected;

        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get
            {
                return _commandCollection;
            }
        }

        /// <summary>
        /// Part of IInactiveCommandHolder; starts as an empty list.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        /// <summary>
        /// Explicit interface member that returns this control's own CommandBindings, the same
        /// collection HandleCommandBindings fills.
        /// </summary>
        CommandBindingCollection IInactiveCommandHolder.CommandBindings
        {
            get
            {
                return this.CommandBindings;
            }
        }


        public ReportsUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: every later step reads _dataCollection, so the fields are set first. A
        /// second call would re-add the dictionary keys and throw ArgumentException.
        /// </summary>
        public void Initialize(Window owner, DataWarehouse.DataCollection dataCollection, DataWarehouse.Models.ThreadUtilities threadUtilities, ITabManager tabManager)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            _tabManager = tabManager;

            HandleCommandBindings();
            InitializeDatagrid();
            InitializeFilter();
            TranslateControls();

            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        /// <summary>
        /// For each command this creates a binding, assigns the ribbon button, adds a key gesture
        /// and records a dictionary entry. Find, reset filter and search have no can-execute
        /// handler, so WPF treats them as executable whenever their binding is reached.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cbinNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            this.CommandBindings.Add(cbinNew);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Controller.Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            CommandBinding cbinEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(cbinEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Controller.Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            //deleting via de Button
            CommandBinding cbinRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            this.CommandBindings.Add(cbinRemove);
            Ribbon.DeleteButton.Command = CommandRemove;
            // The Delete gesture is attached to the grid alone and with no modifier, while the
            // other gestures go on the whole control through the shorter overload.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);//deleting via Command Key
            _commandCollection.Add("CommandRemove", CommandRemove);

            CommandBinding cbinDuplicate = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            this.CommandBindings.Add(cbinDuplicate);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Controller.Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);

            CommandBinding cbinFind = new CommandBinding(CommandFind, FindExecuted);
            this.CommandBindings.Add(cbinFind);
            Controller.Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            CommandBinding cbinResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            this.CommandBindings.Add(cbinResetFilter);
            Controller.Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            // The context menu is built from the dictionary at this point, before CommandSearch is
            // added below.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            //Search
            CommandBinding cbinSearch = new CommandBinding(CommandSearch, SearchExecuted);
            this.CommandBindings.Add(cbinSearch);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);

            CommandController.EnableVisibilityCommandHandling(this);
        }

        /// <summary>
        /// Checks the CREATE action of the STATISTICS area against the current user's combined
        /// rights bit mask.
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "STATISTICS", "CREATE");
        }
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit needs exactly one selected row plus the EDIT right; zero rows or two or more
            // rows disable it.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "STATISTICS", "EDIT");
        }
        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicate needs a single selected row and reuses the CREATE right rather than a
            // separate copy right.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "STATISTICS", "CREATE");
        }
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete accepts any non-zero selection, so several reports can be removed at once.
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "STATISTICS", "DELETE");
        }
        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "STATISTICS", "READ");
        }

        /// <summary>
        /// Opens the report dialog modally and reloads the grid only if the dialog reports that it
        /// saved.
        /// </summary>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ReportHandler reportHandler = new ReportHandler(_dataCollection);
                reportHandler.Owner = _owner;
                reportHandler.ShowDialog();

                if (reportHandler.Saved)
                    ReRenderDataGrid();
            }
            catch (Exception ex)
            {

                ex.Log();
            }
        }

        /// <summary>
        /// The default null for e lets the method be called directly, outside command routing. The
        /// grid is reloaded after the dialog closes whether or not anything changed.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            IxriNo.DataWarehouse.Models.Storable.Report selectedReport = (IxriNo.DataWarehouse.Models.Storable.Report)DataGrid.SelectedItem;
            // Records whether this call took the lock, so the finally block releases only a lock
            // this call holds.
            bool _locked = false;
            try
            {
                if (DataGrid.SelectedItem != null)
                {
#pragma warning disable IDISP001 // Dispose created.
                    ReportHandler reportHandler = new ReportHandler(_dataCollection, selectedReport)
                    {
                        Owner = _owner
                    };
#pragma warning restore IDISP001 // Dispose created.

                    // If the report is already locked, the dialog opens read-only with the
                    // translated notice and no lock is taken; otherwise this call locks it.
                    if (_syncLogDao.ObjectIsLocked(selectedReport))
                    {
                        reportHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(selectedReport);
                        _locked = true;
                    }

                    reportHandler.ShowDialog();
                    ReRenderDataGrid();
                    
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                if (_locked)
                {
                    // Runs even when the dialog or the reload throws, so a lock this call took is
                    // not left behind.
                    _syncLogDao.ReleaseObject(selectedReport);
                }
            }
        }
        /// <summary>
        /// Runs only after the confirmation dialog returns OK. Each selected report is then removed
        /// from the in-memory list, flagged deleted, queued on Storables and given a delete history
        /// entry.
        /// </summary>
        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Report.DisplayName) == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator, null, null, null, null, false);
                    try
                    {
                        for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                        {
                            IxriNo.DataWarehouse.Models.Storable.Report selectedReport = (IxriNo.DataWarehouse.Models.Storable.Report)DataGrid.SelectedItems[i];
                            _dataCollection.Reports.Remove(selectedReport);
                            selectedReport.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(selectedReport);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Report, selectedReport);
                        }
                    }
                    finally
                    {
                        // The finally block reloads the grid and closes the loading indicator even
                        // if one removal throws partway through the loop.
                        ReRenderDataGrid();
                        SplashScreenFactory.StopSplashScreen(false, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Besides a selection, this also requires the ribbon copy button to be enabled. The copy
        /// itself is made by ReportHandler.Copy without showing a dialog.
        /// </summary>
        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.CopyButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator, null, null, null, null, false);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));

                    IxriNo.DataWarehouse.Models.Storable.Report originalReport = (IxriNo.DataWarehouse.Models.Storable.Report)DataGrid.SelectedItem;
#pragma warning disable IDISP001 // Dispose created.
                    ReportHandler reportHandler = new ReportHandler(_dataCollection, originalReport);
#pragma warning restore IDISP001 // Dispose created.
                    reportHandler.Copy(originalReport);
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Stops the splash screen on every path, including the one where the condition
                // failed and none was shown.
                SplashScreenFactory.StopSplashScreen(false, null);
            }
        }

        #region Search
        /// <summary>
        /// Moves keyboard focus to the ribbon search box so the user can type a filter.
        /// </summary>
        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        /// <summary>
        /// ReRenderDataGrid reads the current search text, so this applies whatever has been typed.
        /// </summary>
        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Clears the search text while _lockFilter is set, so FilterDataGrid does nothing during
        /// that time. It then runs one reload with the empty text.
        /// </summary>
        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                _lockFilter = false;
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region Tree Construction
        /// <summary>
        /// Only the Enter key in the search box triggers filtering; typing alone does not.
        /// </summary>
        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }
        /// <summary>
        /// Replaces the grid source with the result of ReportSqlFilter for the given text, then
        /// adds an ascending sort on Name. Clearing ItemsSource first forces the new list to be
        /// bound.
        /// </summary>
        private void FilterDataGrid(string filterText)
        {
            if (!_lockFilter)
            {
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = ReportSqlFilter.Filter(_dataCollection, filterText);
                DataGrid.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }
        }
        /// <summary>
        /// Ignores every key but Return, and does nothing before Initialize has set
        /// _dataCollection.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null && e.Key == Key.Return)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Does nothing before Initialize. The current sort column and direction are captured first
        /// so they can be reapplied after the data is reassigned and filtered. For example, with a
        /// report selected and the text "abc" in the search box, that report stays selected only if
        /// the filter still returns it.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {

                string column = DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection direction = DataGridFactory.GetDataGridSortDirection(DataGrid);

                _selected = DataGrid.SelectedItem;
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Reports);

                // The filter result replaces the full list assigned just above, unless _lockFilter
                // is set.
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
                // Restores the selection only when the same item is still among the filtered
                // items.
                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }
                DataGridFactory.SortDataGrid(DataGrid, column, direction);
                // Asks the tab manager to refresh its "ReportResult" grid so it reflects the
                // reloaded reports.
                _tabManager.RefreshDataGrid("ReportResult");
            }
        }

        /// <summary>
        /// Clears any existing columns, builds new ones from the configured ReportColumns, assigns
        /// all reports without filtering, and sorts by Name ascending.
        /// </summary>
        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ReportColumns);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Reports);

            DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }

        #endregion

        /// <summary>
        /// With a selection, the footer shows the translated "FormSelected" text followed by the
        /// count; if the translation were "Selected" and three rows were chosen, it would read
        /// "Selected 3". With no selection, the footer is cleared.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    SetSelectedTextes(DataGrid.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Translates the ribbon using the "Reports" code and sets the empty-grid label text.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("Reports"));
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }
        private void SetSelectedTextes(int count)
        {
            TextBlockSelectedAmount.Text = string.Format("{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), count);
        }

        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = "";
        }
        /// <summary>
        /// Triggers edit only when the double-clicked element sits inside a DataGridRow, so clicks
        /// on headers or empty space are ignored. The command is raised with no parameter and no
        /// explicit target.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.MouseDevice.DirectlyOver != null && e.MouseDevice.DirectlyOver is FrameworkElement)
                {
                    DataGridRow dataGridRow = ((FrameworkElement)e.MouseDevice.DirectlyOver).FindAncestor<DataGridRow>();
                    if (dataGridRow != null)
                        CommandEdit.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
