/*
 * Lists the Utilization records of a shared DataCollection in a DataGrid and runs create, edit,
 * delete, duplicate, find, search and filter reset through routed commands. These commands are
 * wired to ribbon buttons, key gestures and a context menu. Initialize must be called after
 * construction. It stores the owner window and data, binds the commands, builds the columns, hooks
 * the search box and translates labels, and only then creates the sync-log object that edit uses
 * for locking. Commands that change data show the result through ReRenderDataGrid. It reloads the
 * list, applies the search text through the SQL filter, and restores the selection and sort.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Reporting;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;

namespace IxriNo.Visuals.Resources
{
    public partial class UtilizationUserControl : UserControl, IInactiveCommandHolder
    {
        Window _owner;
        DataCollection _dataCollection;
        ThreadUtilities _threadUtilities;
        /// <summary>
        /// Created as the last step of Initialize. EditExecuted uses it to test, take and release a
        /// lock on the record being edited.
        /// </summary>
        SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// While true, FilterDataGrid leaves ItemsSource alone. ResetFilterExecuted sets it only
        /// while it clears and focuses the search box, and clears it again before its own
        /// re-render.
        /// </summary>
        bool _lockFilter;
        ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Holds the item selected before a re-render so it can be selected again after ItemsSource
        /// is replaced.
        /// </summary>
        object _selected;

        #region Command Registration
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        /// <summary>
        /// Keys mix two styles ("CommandNew" but also "Find" and "ResetFilter"), so a lookup must
        /// use the exact key added below. Dictionary.Add throws on a duplicate key, so
        /// HandleCommandBindings can run only once per instance.
        /// </summary>
        Dictionary<String, RoutedCommand> _commandCollection = new Dictionary<String, RoutedCommand>();

        public Dictionary<String, RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }

        /// <summary>
        /// Each control instance has its own RoutedCommand objects. The ribbon buttons and gestures
        /// set up below therefore reach this control's bindings.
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
        /// For each command it adds a CommandBinding to the control, records the command by name,
        /// points the matching ribbon button at it and, for most commands, adds a key gesture. Find
        /// has no CanExecute handler and no ribbon button. Search has no key gesture.
        /// </summary>
        void HandleCommandBindings()
        {
            // Handle NEW
            CommandBinding commandBindNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            CommandBindings.Add(commandBindNew);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            // Handle EDIT
            CommandBinding commandBindEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(commandBindEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            // Handle REMOVE
            CommandBinding commandBindRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(commandBindRemove);
            Ribbon.DeleteButton.Command = CommandRemove;
            // Delete is bound on the DataGrid with no modifier, so it fires only while the grid
            // has focus. The other gestures are attached to the whole control.
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);

            // Handle COPY
            CommandBinding commandBindDuplicate = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            CommandBindings.Add(commandBindDuplicate);
            Ribbon.CopyButton.Command = CommandDuplicate;
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);

            // Handle FIND
            CommandBinding commandBindFind = new CommandBinding(CommandFind, FindExecuted);
            CommandBindings.Add(commandBindFind);
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            //Handle RESETFILTER
            CommandBinding commandBindFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            CommandBindings.Add(commandBindFilter);
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            //Handle ContextMenu
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            // Handle SEARCH
            CommandBinding commandBindSearch = new CommandBinding(CommandSearch, SearchExecuted);
            CommandBindings.Add(commandBindSearch);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);

            //Handle DEACTIVATE
            DataWarehouse.Controller.CommandController.EnableVisibilityCommandHandling(this);
        }

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating needs only the CREATE right, with no selection requirement.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Utilization, "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exactly one selected row plus the EDIT right. With two rows selected, edit stays
            // disabled.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Utilization, "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating is checked against the CREATE right, not EDIT, because it adds a new
            // record. It also needs exactly one selected row.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Utilization, "CREATE");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any number of selected rows above zero is allowed, combined with the DELETE right.
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Utilization, "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Utilization, "READ");
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The ribbon button's IsEnabled follows the CanExecute result of the command
                // assigned to it, so this guard repeats the rights check at execution time.
                if (Ribbon.NewButton.IsEnabled)
                {
                    UtilizationHandler handler = new UtilizationHandler(_dataCollection);
                    handler.Owner = _owner;
                    // ShowDialog blocks until the editor closes. The grid is re-rendered only if
                    // the editor reports that it saved.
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

        /// <summary>
        /// The parameter e defaults to null so the method can also be called directly without
        /// routed event arguments.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            Utilization utilization = (Utilization)DataGrid.SelectedItem;
            bool locked = false;
            try
            {
                if (Ribbon.EditButton.IsEnabled)
                {
                    if (utilization != null)
                    {
                        UtilizationHandler handler = new UtilizationHandler(_dataCollection);
                        handler.AugmentForm(utilization);
                        handler.Owner = _owner;
                        // If the record is locked by another session, the form opens read-only
                        // with a translated notice and no lock is taken here.
                        if (_syncLogDao.ObjectIsLocked(utilization))
                        {
                            handler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                        }
                        else
                        {
                            _syncLogDao.LockObject(utilization);
                            // The flag records that this call owns the lock, so the finally block
                            // releases only locks taken here.
                            locked = true;
                        }
                        handler.ShowDialog();
                        if (handler.Saved)
                        {
                            ReRenderDataGrid();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Runs after the dialog closes or after an exception, so a lock taken above is
                // released in both cases.
                if (locked) _syncLogDao.ReleaseObject(utilization);
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.DeleteButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    // Nothing is removed unless the user confirms with OK. One confirmation covers
                    // every selected row.
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "Utilization") == MessageBoxResult.OK)
                    {
                        for (int a = 0; a < DataGrid.SelectedItems.Count; a++)
                        {
                            Utilization utilization = DataGrid.SelectedItems[a] as Utilization;
                            // Each record is marked deleted and changed before it is passed to
                            // StoringProcessor. It is then dropped from the in-memory Utilizations
                            // list and a deletion history entry is written. With three rows
                            // selected, this runs three times before a single re-render.
                            utilization.IsDeleted = true;
                            utilization.HasChanged = true;

                            StoringProcessor.HandleStorable(utilization);
                            _dataCollection.Utilizations.Remove(utilization);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Utilization, (Utilization)DataGrid.SelectedItems[a]);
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
                if (Ribbon.CopyButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    // The splash screen is stopped in the finally block. That block runs even when
                    // the guard fails and no splash was shown.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));
                    Utilization prevUtilization = DataGrid.SelectedItem as Utilization;
                    // The copy starts loaded, not stored and unchanged, and then receives the
                    // source's data through Clone. Creator and last-modifier are then set to the
                    // current user, whatever the source record held.
                    Utilization utilization = new Utilization();
                    utilization.IsLoaded = true;
                    utilization.IsStored = false;
                    utilization.HasChanged = false;
                    prevUtilization.Clone(ref utilization);
                    utilization.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    utilization.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    // The copy joins the in-memory list before it is stored. The history entry
                    // then links the source and the copy.
                    _dataCollection.Utilizations.Add(utilization);

                    StoringProcessor.HandleStorable(utilization);
                    HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Utilization, prevUtilization, utilization);
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false, null);
            }
        }

        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Find only moves focus to the search box. Filtering happens on Return or through
                // the Search command.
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
                    // Clearing the text while _lockFilter is true keeps any filtering triggered in
                    // between from running. The single re-render after it shows the unfiltered
                    // list.
                    _lockFilter = true;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                    _lockFilter = false;
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        /// <summary>
        /// Only loads the XAML. Commands, grid and data stay unset until Initialize runs.
        /// </summary>
        public UtilizationUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The fields are assigned first because the context menu, the grid columns and the
        /// translations all read _dataCollection.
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

        #region Translating
        private void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            // The ribbon is labelled with the translated code "Utilization", and the empty-grid
            // label with "NoDataFound".
            Ribbon.TranslateControls(_dataCollection, translator.TranslateCode("Utilization"));
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }
        #endregion

        #region Filter
        private void InitializeFilter()
        {
            // Only the Return key triggers filtering. Typing alone does not change the grid.
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        private void FilterDataGrid(string filterText)
        {
            // When not locked, ItemsSource is cleared and then set to the rows
            // UtilizationSqlFilter returns for the text. This replaces the full list that
            // ReRenderDataGrid assigned just before.
            if (!_lockFilter)
            {
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = UtilizationSqlFilter.Filter(_dataCollection, filterText);
            }
        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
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

        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                string sortBy = DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);
                // Sort column, direction and selection are captured before the full list is
                // assigned and FilterDataGrid replaces ItemsSource. Swapping the source discards
                // the grid's sort state and selection.
                _selected = DataGrid.SelectedItem;
                // The full collection is assigned first. If _lockFilter is set, FilterDataGrid
                // skips its step and this full list stays in the grid.
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Utilizations);
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
                // The selection is restored only if the same object is still among the grid's
                // items. After a delete, or when the search text filters it out, nothing stays
                // selected.
                if (_selected != null && DataGrid.Items.Contains(_selected))
                    DataGrid.SelectedItem = _selected;
                DataGridFactory.SortDataGrid(DataGrid, sortBy, sortDirection);
            }
        }
        #endregion

        #region DataGrid
        private void InitializeDatagrid()
        {
            // Clearing first keeps a second render from adding duplicate columns. The grid starts
            // sorted by "Name" ascending, while later re-renders keep the user's sort.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.UtilizationColumns, true);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Utilizations);
            DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }
        #endregion

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    // The status text shows the translated "FormSelected" label and the count. For
                    // example, three selected rows give the label followed by " 3". No selection
                    // clears the text.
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
            TextBlockSelectedAmount.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected") + " " + count;
        }

        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = "";
        }
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The editor opens only when the element under the mouse sits inside a
                // DataGridRow. Double-clicks on headers or on empty grid space do nothing.
                var item = e.MouseDevice.DirectlyOver as FrameworkElement;
                if (item?.FindAncestor<DataGridRow>() != null)
                    CommandEdit.Execute(null, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void SelectUtilization(Utilization utilization)
        {
            // Sets the grid selection from outside code. A change in selection raises
            // DataGrid_SelectionChanged, which updates the count text.
            DataGrid.SelectedItem = utilization;
        }
    }
}
