/*
 * Lists crew skills, and also handles driver licences on delete, in a WPF data grid, with routed
 * commands for new, edit, remove, duplicate, find, search and filter reset. Each command is
 * reachable from ribbon buttons, key gestures and a grid context menu. After construction,
 * Initialize must be called: it stores the owner window and data collection, wires the commands,
 * builds the grid, hooks the search box, translates the labels, renders, and only then creates the
 * sync log object that edit locking needs. Every change of data or filter ends in
 * ReRenderDataGrid, which reloads the items, applies the search text, and restores the previous
 * selection and sort. Each permission check passes the current user's rights bitmask with the
 * "CREWSKILL" code and an action name.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public partial class SkillsListUserControl : IInactiveCommandHolder
    {
        //---Fields

        private Window _owner;
        /// <summary>
        /// Shared data source for the whole control; null until Initialize runs, which the search,
        /// key-down, selection and re-render handlers check for.
        /// </summary>
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Used to lock a crew skill while its edit dialog is open; assigned as the last step of
        /// Initialize, so editing depends on Initialize having completed.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// While true, FilterDataGrid returns without touching the grid; ResetFilterExecuted sets
        /// it around clearing the search text.
        /// </summary>
        private bool _lockFilter;

        /// <summary>
        /// Built in HandleCommandBindings from the command dictionary and attached to the grid's
        /// context menu.
        /// </summary>
        private ResourcesContextMenu _contextMenu;

        /// <summary>
        /// Holds the selected item across a re-render so it can be selected again once the grid has
        /// been reloaded.
        /// </summary>
        private object _selected;

        //---Commands

        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// Commands keyed by name; the same dictionary is handed to the context menu. Keys must be
        /// unique because they are added with Dictionary.Add.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection { get { return _commandCollection; } }
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        #region Command Bindings

        /// <summary>
        /// Binds each command's execute and can-execute handlers, points the ribbon buttons at the
        /// commands, and adds the key gestures. Because Dictionary.Add throws on an existing key,
        /// running this a second time, for example through a second Initialize, would raise an
        /// ArgumentException.
        /// </summary>
        private void HandleCommandBindings()
        {
            //New
            var cb_New = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            CommandBindings.Add(cb_New);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Controller.Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            //Edit
            var cb_Edit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(cb_Edit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Controller.Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            //Remove
            var cb_Remove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(cb_Remove);
            Ribbon.DeleteButton.Command = CommandRemove;
            // The Delete key is registered on the grid with no modifier, so plain Delete removes
            // rows only while the grid has focus; the other gestures are registered on the whole
            // control.
            Controller.Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);

            //Duplicate
            var cb_Duplicate = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            CommandBindings.Add(cb_Duplicate);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Controller.Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);

            //Find
            var cb_Find = new CommandBinding(CommandFind, FindExecuted);
            CommandBindings.Add(cb_Find);
            Controller.Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            //Reset FilterText
            var cb_FilterReset_Cancel = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            CommandBindings.Add(cb_FilterReset_Cancel);
            Controller.Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            // At this point the dictionary holds the new, edit, remove, duplicate, find and
            // reset-filter commands; CommandSearch is added only after the context menu is
            // created.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            var cb_Search = new CommandBinding(CommandSearch, SearchExecuted);
            CommandBindings.Add(cb_Search);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);

            DataWarehouse.Controller.CommandController.EnableVisibilityCommandHandling(this);
        }

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREWSKILL", "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit needs exactly one selected row plus the EDIT right, so a multi-row selection
            // disables it even when the user has the right.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREWSKILL", "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating creates a record, so it checks the CREATE right, and it needs exactly
            // one selected row.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREWSKILL", "CREATE");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete accepts any selection of one or more rows, since RemoveExecuted processes
            // every selected item.
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREWSKILL", "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREWSKILL", "READ");
        }

        /// <summary>
        /// Opens the skill dialog modally for a new record; the grid is reloaded only when the
        /// dialog reports that it saved.
        /// </summary>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var handler = new CrewSkillHandler(_dataCollection) { Owner = _owner };
                handler.ShowDialog();

                if (handler.Saved)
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
        /// Edits the selected item only when it is a CrewSkill; any other selection leaves the
        /// method without doing anything. The lockObject flag records whether this call took the
        /// lock, so the finally block releases only a lock it owns. An object already locked
        /// elsewhere opens read-only and is left locked.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            var workingCrewSkill = DataGrid.SelectedItem as CrewSkill;
            var lockObject = false;

            try
            {
                if (workingCrewSkill != null)
                {
                    var handler = new CrewSkillHandler(_dataCollection, workingCrewSkill);
                    handler.Owner = _owner;

                    if (_syncLogDao.ObjectIsLocked(workingCrewSkill))
                    {
                        // The form is shown read-only with the translated "InfoNoticeObjectLocked"
                        // notice, and no lock is taken.
                        handler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(workingCrewSkill);
                        lockObject = true;
                    }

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
            finally
            {
                if (lockObject)
                {
                    // Runs even when the dialog or the reload throws, so the object does not stay
                    // locked after the dialog closes.
                    _syncLogDao.ReleaseObject(workingCrewSkill);
                }
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // One confirmation covers the whole selection; cancelling skips all of the
                // deletes.
                if (DataGrid.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.CrewSkill.DisplayName) == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                    try
                    {
                        // Each selected CrewSkill or DriverLicence is removed from its own
                        // collection, flagged IsDeleted, queued in Storables and given a history
                        // entry; items of any other type are skipped.
                        for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                        {
                            if (DataGrid.SelectedItems[i] is CrewSkill)
                            {
                                var crewSkill = DataGrid.SelectedItems[i] as CrewSkill;

                                _dataCollection.CrewSkillsCollection.Remove(crewSkill);
                                crewSkill.IsDeleted = true;

                                _dataCollection.Storables.Enqueue(crewSkill);

                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.CrewSkill, crewSkill);
                            }
                            else if (DataGrid.SelectedItems[i] is DriverLicence)
                            {
                                var driverLicence = DataGrid.SelectedItems[i] as DriverLicence;

                                _dataCollection.DriverLicenceCollection.Remove(driverLicence);
                                driverLicence.IsDeleted = true;

                                _dataCollection.Storables.Enqueue(driverLicence);

                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.TransportLicense, driverLicence);
                            }
                        }
                    }
                    finally
                    {
                        // Runs in finally so the grid is reloaded and the loading indicator is
                        // stopped even if a delete in the loop throws; the exception itself is
                        // logged by the outer catch.
                        ReRenderDataGrid();
                        SplashScreenFactory.StopSplashScreen();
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
                // The ribbon button's enabled state is checked as well as the selection, because
                // the method can also be reached outside the command's can-execute check.
                if (Ribbon.CopyButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));
                    var original = (CrewSkill)DataGrid.SelectedItem;
                    var cloneHandler = new CrewSkillHandler(_dataCollection, original);

                    // The handler is built on the original record and Copy creates the duplicate
                    // without showing the dialog; the grid is then reloaded to show the new
                    // record.
                    cloneHandler.Copy(original);

                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Runs in finally so the loading indicator is stopped both after a successful copy
                // and after a logged exception.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Moves keyboard focus into the ribbon search box; no filtering happens until
                // Return or the search command is used.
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
                // The flag stays set while the text is cleared and focus is moved, so any
                // FilterDataGrid call made in that window returns without changing the grid. The
                // single re-render afterwards applies the now empty filter.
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

        #endregion Command Bindings

        #region IInactiveCommandHolder Members

        /// <summary>
        /// Starts as an empty list; nothing in this control adds to it.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        #endregion IInactiveCommandHolder Members

        /// <summary>
        /// Only loads the XAML; the control stays without data, commands or columns until
        /// Initialize is called.
        /// </summary>
        public SkillsListUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;

            HandleCommandBindings();
            InitializeDatagrid();

            InitializeFilter();

            TranslateControls();
            ReRenderDataGrid();

            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        private void TranslateControls()
        {
            var controlTranslator = ControlTranslator.Instance(_dataCollection);
            // The ribbon labels are translated under the "Skill" code; the empty-grid label uses
            // the "NoDataFound" translation.
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("Skill"));
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        private void InitializeFilter()
        {
            // Filtering is applied on key-down rather than on each text change, so typing alone
            // does not reload the grid.
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>
        /// Sets ItemsSource to null before assigning the filtered result, then adds an ascending
        /// Name sort to the grid's items.
        /// </summary>
        private void FilterDataGrid(string filterText)
        {
            if (!_lockFilter)
            {
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = CrewSkillSqlFilter.Filter(_dataCollection, filterText);

                DataGrid.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }
        }

        /// <summary>
        /// Only the Return key triggers a reload; every other key is ignored.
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
        /// The sort column, sort direction and selection are captured before the items are
        /// replaced. Example: with the grid sorted descending by some column, item A selected and
        /// "ab" in the search box, the reload shows only the items that match "ab", selects A again
        /// if it is among them, and sorts descending by the same column again.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                var column = DataGridFactory.GetDataGridSortColumn(DataGrid);
                var direction = DataGridFactory.GetDataGridSortDirection(DataGrid);
                _selected = DataGrid.SelectedItem;

                // The full skills collection is assigned first; FilterDataGrid then replaces the
                // grid's source with the filtered result.
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.SkillsCollection);

                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                // Selection is restored only if the previous item survived the filter; otherwise
                // the grid has no selection.
                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }

                // Applied after FilterDataGrid's Name sort, so the column the user sorted by takes
                // precedence.
                DataGridFactory.SortDataGrid(DataGrid, column, direction);
            }
        }

        /// <summary>
        /// Rebuilds the columns from the configured SkillColumns, loads the skills and sets the
        /// initial sort by Name.
        /// </summary>
        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.SkillColumns);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.SkillsCollection);

            DataGridFactory.SortDataGrid(DataGrid, "Name");
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    // Shows the translated "FormSelected" text followed by the count, for example
                    // the translation followed by 3 when three rows are selected.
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
                var source = e.MouseDevice.DirectlyOver;
                // Acts only when the element under the mouse lies inside a DataGridRow, so
                // double-clicks on headers or empty space do not open the editor.
                if (source != null && source is FrameworkElement && ((FrameworkElement)source).FindAncestor<DataGridRow>() != null)
                {
                    // Raises the edit command; EditExecuted works on the grid's selected item, not
                    // on the element that was clicked.
                    CommandEdit.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sets the grid's selected item directly; this does not reload the grid or apply a filter.
        /// </summary>
        public void SelectCrewSkill(CrewSkill skill)
        {
            DataGrid.SelectedItem = skill;
        }
    }
}
