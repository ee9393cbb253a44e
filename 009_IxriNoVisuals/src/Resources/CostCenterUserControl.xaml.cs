/*
 * Shows the cost centers of a DataCollection in a WPF data grid and lets the user create, edit,
 * delete, duplicate and search them through ribbon buttons, key gestures and a context menu. The
 * control does nothing useful until Initialize runs; it stores the owner window and data
 * collection, wires every command, fills the grid and creates the lock service that editing needs.
 * Most command handlers change the data collection or show a handler dialog and then call
 * ReRenderDataGrid. ReRenderDataGrid re-runs the search-box filter and restores the selection and
 * sort. Editing takes a lock on the cost center through the synchronizing log and holds it while
 * the dialog is open.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Code behind for CostCenterUserControl.xaml
    /// </summary>
    public partial class CostCenterUserControl : UserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Window passed as owner to the cost center handler dialogs and to the delete
        /// confirmation.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// While true, FilterDataGrid leaves the grid's ItemsSource unchanged; ResetFilterExecuted
        /// sets it only while it clears the search text.
        /// </summary>
        private bool _lockFilter;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Created as the last step of Initialize; EditExecuted uses it to test, take and release
        /// the lock on the edited cost center.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        private ContextMenu.ResourcesContextMenu _contextMenu;

        #region commands

        /// <summary>
        /// Public command fields; HandleCommandBindings binds them to handlers, ribbon buttons and
        /// key gestures.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandImportCsv = new RoutedCommand();
        public RoutedCommand CommandExportCsv = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        /// <summary>
        /// Required by IInactiveCommandHolder; starts as an empty list.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        #endregion commands

        /// <summary>
        /// Creates a new CostCenterUserControl.
        /// </summary>
        public CostCenterUserControl()
        {
            InitializeComponent();
            // Must exist before Initialize calls HandleCommandBindings, which adds to it.
            // Dictionary.Add throws on a duplicate key, so a second Initialize on the same
            // instance fails there.
            CommandCollection = new Dictionary<string, RoutedCommand>();
        }

        /// <summary>
        /// Order matters: HandleCommandBindings needs _dataCollection for the context menu,
        /// InitializeDatagrid reads its configuration, and _syncLogDao is created last, so Edit
        /// depends on Initialize having finished.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            HandleCommandBindings();
            InitializeDatagrid();
            InitializeFilter();
            TranslateControls();
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        /// <summary>
        /// This methode translates all controls of the usercontrol for a specific language selected by the user
        /// </summary>
        private void TranslateControls()
        {
            Controller.ControlTranslator controlTranslator = Controller.ControlTranslator.Instance(_dataCollection);
            // The whole ribbon is translated using the translated code for "CostCenter"; the
            // empty-grid label gets its own translation.
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("CostCenter"));
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        /// <summary>
        /// Maps names to this control's commands and is passed to ResourcesContextMenu. Keys are
        /// "CommandNew", "CommandEdit", "CommandRemove", "CommandDuplicate", "Find", "ResetFilter"
        /// and "CommandSearch".
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get;
            private set;
        }

        #region command handling

        /// <summary>
        /// This methode creates all commands and commandbindungs.
        /// </summary>
        private void HandleCommandBindings()
        {
            // Each block creates a binding with an execute handler and, where present, a
            // can-execute handler. It adds the binding to the control, registers the command by
            // name, assigns it to its ribbon button and adds a key gesture.
            CommandBinding commandBindingNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            CommandBindings.Add(commandBindingNew);
            CommandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Controller.Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            CommandBinding commandBindingEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(commandBindingEdit);
            CommandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Controller.Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            CommandBinding commandBindingDelete = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(commandBindingDelete);
            Ribbon.DeleteButton.Command = CommandRemove;
            // The Delete gesture is attached to the grid with no modifier keys, so pressing Delete
            // while the grid has focus triggers removal. The other gestures are attached to the
            // whole control.
            Controller.Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            CommandCollection.Add("CommandRemove", CommandRemove);

            CommandBinding commandBindingDuplicate = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            CommandBindings.Add(commandBindingDuplicate);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Controller.Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            CommandCollection.Add("CommandDuplicate", CommandDuplicate);

            // Find, ResetFilter and Search have no can-execute handler, so the command system
            // treats them as always executable.
            CommandBinding commandBindingFind = new CommandBinding(CommandFind, FindExecuted);
            CommandBindings.Add(commandBindingFind);
            Controller.Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            CommandCollection.Add("Find", CommandFind);

            CommandBinding commandBindingResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            CommandBindings.Add(commandBindingResetFilter);
            Controller.Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            CommandCollection.Add("ResetFilter", CommandResetFilter);

            //Create contextmenu and his events
            _contextMenu = new ContextMenu.ResourcesContextMenu(_dataCollection, CommandCollection);
            // The context menu is built once New, Edit, Remove, Duplicate, Find and ResetFilter
            // are registered in CommandCollection; CommandSearch is added only after this point.
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            //Handle the other controls
            CommandBinding commandBindingSearch = new CommandBinding(CommandSearch, SearchExecuted);
            CommandBindings.Add(commandBindingSearch);
            Ribbon.SearchButton.Command = CommandSearch;
            CommandCollection.Add("CommandSearch", CommandSearch);

            //Handling the commands which should be usable in popup windows.
            //The last command in the list will be active. If one of them is pressed by the user all of the window commands will be deactivated
            CommandController.EnableVisibilityCommandHandling(this);
        }

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating depends only on the user's CREATE right for cost centers, whatever the
            // selection.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CostCenter, "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit needs exactly one selected row plus the EDIT right; with zero or several rows
            // selected it is disabled.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CostCenter, "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating creates a new record, so it checks the CREATE right, and it needs
            // exactly one selected row to copy.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CostCenter, "CREATE");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete accepts any number of selected rows above zero, plus the DELETE right.
            e.CanExecute = DataGrid.SelectedItems.Count > 0 &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CostCenter, "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CostCenter, "READ");
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The ribbon button's IsEnabled follows the can-execute result of its command, so
                // this repeats the rights check before opening the dialog.
                if (Ribbon.NewButton.IsEnabled)
                {
                    Handler.CostCenterHandler costCenterHandler = new Handler.CostCenterHandler(_dataCollection) { Owner = _owner };
                    // ShowDialog blocks until the handler window closes; the grid is refreshed
                    // only if the handler reports that it saved.
                    costCenterHandler.ShowDialog();
                    if (costCenterHandler.Saved)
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

        /// <summary>
        /// The event args default to null so the method can also be called directly. If the object
        /// is already locked, the form opens read-only with a notice; otherwise this call takes the
        /// lock.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            CostCenter storable = (CostCenter)DataGrid.SelectedItem;
            bool objectIsAlreadyLocked = false;
            try
            {
                if (Ribbon.EditButton.IsEnabled && storable != null)
                {
                    Handler.CostCenterHandler costCenterHandler = new Handler.CostCenterHandler(_dataCollection, storable);
                    costCenterHandler.Owner = _owner;
                    if (_syncLogDao.ObjectIsLocked(storable))
                    {
                        costCenterHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(storable);
                        // Set only after LockObject returns, so the finally block releases a lock
                        // only when this call actually took it.
                        objectIsAlreadyLocked = true;
                    }
                    costCenterHandler.ShowDialog();

                    if (costCenterHandler.Saved)
                    { 
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                if (objectIsAlreadyLocked)
                {
                    // Runs even when ShowDialog or the refresh throws, so the lock taken above is
                    // not left behind.
                    _syncLogDao.ReleaseObject(storable);
                }
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.DeleteButton.IsEnabled)
                {
                    // Confirmation is requested only when a row is selected, and deletion proceeds
                    // only on an OK result.
                    if (DataGrid.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "CostCenter") == System.Windows.MessageBoxResult.OK)
                    {
                        // The selection is copied to a list first, so removing items from
                        // CostCenters during the loop does not change the sequence being
                        // enumerated.
                        foreach (CostCenter selectedCostCenter in DataGrid.SelectedItems.Cast<CostCenter>().ToList())
                        {
                            // Items no longer in the collection are skipped.
                            if (_dataCollection.CostCenters.Contains(selectedCostCenter))
                            {
                                // History is written first. Then the cost center is flagged as
                                // deleted and passed to StoringProcessor, and after that it is
                                // dropped from the in-memory collection.
                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.CostCenter, selectedCostCenter);
                                selectedCostCenter.IsDeleted = true;
                                StoringProcessor.HandleStorable(selectedCostCenter);
                                _dataCollection.CostCenters.Remove(selectedCostCenter);
                            }
                        }
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.CopyButton.IsEnabled)
                {
                    if (DataGrid.SelectedItem != null)
                    {
                        // The finally block stops the splash screen on every path out of this
                        // method.
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));

                        CostCenter originalCostCenter = DataGrid.SelectedItem as CostCenter;
                        // A fresh instance is marked as loaded, not yet stored and unchanged;
                        // Clone then copies the original's values into it.
                        CostCenter copiedCostCenter = new CostCenter();
                        copiedCostCenter.IsLoaded = true;
                        copiedCostCenter.IsStored = false;
                        copiedCostCenter.HasChanged = false;
                        //add the old items!
                        originalCostCenter.Clone(ref copiedCostCenter);

                        // The counter starts at 2 because the first copy name carries no number.
                        int x = 2;

                        // Example: for "Main" with "Copy" as the translation, the name is "Main
                        // (Copy)". If another cost center with the same number already has it, the
                        // loop tries "Main (Copy) (2)", then "Main (Copy) (3)", and so on.
                        string newName = originalCostCenter.Name + " (" + _dataCollection.GetTranslation("Copy") + ")";

                        // Search to set appropriate name if name already exists
                        while (_dataCollection.CostCenters.Where(a => a.Name == newName && a.Number == copiedCostCenter.Number && a != originalCostCenter).Any())
                        {
                            newName = string.Format("{0} ({1}) ({2})", originalCostCenter.Name, _dataCollection.GetTranslation("Copy"), x);
                            x++;
                        }

                        copiedCostCenter.Name = newName;
                        // The copy is credited to the current user as both its creator and its
                        // last modifier.
                        copiedCostCenter.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                        copiedCostCenter.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                        // The copy is stored first, then added to the in-memory collection, and
                        // then recorded in the duplication history.
                        StoringProcessor.HandleStorable(copiedCostCenter);

                        _dataCollection.CostCenters.Add(copiedCostCenter);

                        HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.CostCenter, originalCostCenter, copiedCostCenter);
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only moves keyboard focus to the ribbon search box; no filtering happens here.
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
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
                // Does nothing until Initialize has set the data collection.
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

        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.ResetButton.IsEnabled)
                {
                    // The lock keeps FilterDataGrid inactive while the search text is cleared. The
                    // single refresh below runs once the lock is lifted, with the now empty filter
                    // text.
                    _lockFilter = true;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                    _lockFilter = false;
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion command handling

        /// <summary>
        /// This methode initializes the filter box events
        /// </summary>
        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>
        /// This methode is for the filterfunction. All objects will be filtered inside the datagrid.
        /// </summary>
        /// <param name="filterText">The text to filter the objects by</param>
        private void FilterDataGrid(string filterText)
        {
            if (!_lockFilter)
            {
                // Replaces the grid's items with the result of CostCenterSqlFilter for the given
                // text.
                DataGrid.ItemsSource = CostCenterSqlFilter.Filter(_dataCollection, filterText);
            }
        }

        /// <summary>
        /// This methode is there to handle the enter button on keyboard inside the searchbox
        /// </summary>
        /// <param name="sender">default</param>
        /// <param name="e">KeyEventArgs of WPF</param>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    // Only the Return key starts filtering; typing other keys does not refresh the
                    // grid.
                    if (e.Key == Key.Return)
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

        #region override

        /// <summary>
        /// This methode refreshes the datagrid with new values / objects.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                // The sort column and direction are read before the items source is replaced and
                // are reapplied afterwards by SortDataGrid.
                string dataGridSortColumn = Controller.DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection dataGridSortDirection = Controller.DataGridFactory.GetDataGridSortDirection(DataGrid);

                object selectedItem = DataGrid.SelectedItem;
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                // The previous selection is restored only if that item is still in the filtered
                // result. A multi-row selection comes back as a single row at most.
                if (selectedItem != null && DataGrid.Items.Contains(selectedItem))
                {
                    DataGrid.SelectedItem = selectedItem;
                }

                // Sort the Datagrid after a filter execution if necessary
                Controller.DataGridFactory.SortDataGrid(DataGrid, dataGridSortColumn, dataGridSortDirection);
            }
        }

        private void InitializeDatagrid()
        {
            // Columns are rebuilt from the configured cost center columns, and the grid then
            // starts out sorted by Name, ascending.
            DataGrid.Columns.Clear();
            Controller.DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.CostCenterColumns);
            Controller.DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.CostCenters);

            Controller.DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }

        #endregion override

        #region Datagrid events

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With at least one row selected, the status text shows the selection count;
                // otherwise it is cleared.
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    CostCenter storable = (CostCenter)DataGrid.SelectedItem;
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

        private void SetSelectedTextes(int count)
        {
            // Example: with three rows selected, this shows the translation of "FormSelected"
            // followed by a space and "3".
            TextBlockSelectedAmount.Text = string.Format("{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), count);
        }

        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = "";
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement element = e.MouseDevice.DirectlyOver;
                // The edit runs only when the double-clicked element sits inside a DataGridRow, so
                // double-clicks on headers or empty grid space do nothing. EditExecuted still
                // checks the Edit button and the selection itself.
                if (element != null && element is FrameworkElement)
                {
                    if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
                    {
                        CommandEdit.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void SelectCostCenter(CostCenter costCenter)
        {
            // Changing the selection raises DataGrid_SelectionChanged, which updates the selection
            // count text.
            DataGrid.SelectedItem = costCenter;
        }

        #endregion Datagrid events
    }
}
