/*
 * Shows person groups in a WPF data grid and wires ribbon buttons, key gestures and a context menu
 * to routed commands for create, edit, delete, duplicate, find, search and filter reset.
 * Initialize must run before anything else, because it stores the owner window and data collection
 * and builds the command bindings, grid columns, search hook, translations and sync-log object.
 * The CanExecute handlers check a "PERSONGROUP" right against the current user's combined rights
 * bitmask, and some also check how many rows are selected. The Executed handlers open
 * PersonGroupHandler dialogs or change _dataCollection directly, then call ReRenderDataGrid, which
 * reloads, refilters, reselects and resorts the grid.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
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
    /// Interaktionslogik für PersonGroupsUserControl.xaml
    /// </summary>
    public partial class PersonGroupsUserControl : UserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Window set as Owner on every PersonGroupHandler dialog and on the delete confirmation
        /// opened here.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Filled in HandleCommandBindings and handed to ResourcesContextMenu. Its keys are added
        /// with Dictionary.Add, so a second Initialize call would throw ArgumentException on the
        /// first duplicate key; Initialize must run only once.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// While true, FilterDataGrid returns without touching the grid; ResetFilterExecuted raises
        /// it only around clearing and focusing the search box.
        /// </summary>
        private bool _lockFilter = false;
        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Selection captured in ReRenderDataGrid before the items source is replaced, so the same
        /// object can be reselected afterwards.
        /// </summary>
        private object _selected;

        public Dictionary<string, RoutedCommand> CommandCollection => _commandCollection;

        /// <summary>
        /// Public so the ribbon, key gestures and context menu can all raise the same command
        /// instances.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        public PersonGroupsUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// For each command this creates a CommandBinding on this control, registers it in
        /// _commandCollection, and usually attaches a key gesture and a ribbon button. Find,
        /// ResetFilter and Search get no CanExecute handler, so their bindings always allow
        /// execution.
        /// </summary>
        private void HandleCommandBindings()
        {
            // New Person
            CommandBinding CommandNewBinding = new CommandBinding(
               CommandNew,
               NewExecuted,
               CanCreate);
            this.CommandBindings.Add(CommandNewBinding);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Controller.Auxiliaries.AddKeyGesture(this, Key.N, CommandNew); // STRG+N

            // Edit Person
            CommandBinding CommandEditBinding = new CommandBinding(
               CommandEdit,
               EditExecuted,
               CanEdit);
            this.CommandBindings.Add(CommandEditBinding);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Controller.Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit); // STRG+E

            // Remove Person
            CommandBinding CommandRemoveBinding = new CommandBinding(
               CommandRemove,
               RemoveExecuted,
               CanDelete);
            this.CommandBindings.Add(CommandRemoveBinding);
            Ribbon.DeleteButton.Command = CommandRemove;
            // Unlike the other gestures, Delete is attached to the grid itself with no modifier,
            // so it fires only while the grid has focus.
            Controller.Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove); // DEL
            _commandCollection.Add("CommandRemove", CommandRemove);

            // Copy Command
            CommandBinding CommandDuplicateBinding = new CommandBinding(
                CommandDuplicate,
                DuplicateExecuted,
                CanCopy);
            this.CommandBindings.Add(CommandDuplicateBinding);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Controller.Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);  // STRG+D
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);

            // Find Command
            CommandBinding CommandFindBinding = new CommandBinding(
                CommandFind,
                FindExecuted);
            this.CommandBindings.Add(CommandFindBinding);
            Controller.Auxiliaries.AddKeyGesture(this, Key.F, CommandFind); // STRG+F
            _commandCollection.Add("Find", CommandFind);

            // Reset Filter Command
            CommandBinding CommandResetFilterBinding = new CommandBinding(CommandResetFilter,
                ResetFilterExecuted);
            this.CommandBindings.Add(CommandResetFilterBinding);
            Controller.Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter); // STRG+R
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            // Context Menu
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            this.DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            // Search Command
            CommandBinding CommandSearchBinding = new CommandBinding(
               CommandSearch,
               SearchExecuted);
            this.CommandBindings.Add(CommandSearchBinding);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);

            CommandController.EnableVisibilityCommandHandling(this);
        }

        /// <summary>
        /// Part of IInactiveCommandHolder and starts empty; nothing in this control adds to it.
        /// </summary>
        public List<System.Windows.Input.CommandBinding> InactiveCommandBindings { get; set; } = new List<System.Windows.Input.CommandBinding>();

        /// <summary>
        /// Explicit interface member that exposes this control's own CommandBindings collection
        /// through the interface.
        /// </summary>
        CommandBindingCollection IInactiveCommandHolder.CommandBindings => this.CommandBindings;

        /// <summary>
        /// Creating needs no selection, only the CREATE right.
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "PERSONGROUP", "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row; with two rows selected the command is
            // disabled even if the EDIT right is held.
            e.CanExecute = DataGrid.SelectedItems.Count == 1
                && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "PERSONGROUP", "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating is gated by the CREATE right, not a separate copy right, and like edit
            // it needs exactly one selected row.
            e.CanExecute = DataGrid.SelectedItems.Count == 1
                && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "PERSONGROUP", "CREATE");
        }
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete allows any number of selected rows from one upward, matching the loop in
            // RemoveExecuted.
            e.CanExecute = DataGrid.SelectedItems.Count >= 1
                && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "PERSONGROUP", "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "PERSONGROUP", "READ");
        }

        /// <summary>
        /// Opens a modal dialog for a new group and refreshes the grid only if the dialog reports
        /// Saved; a cancelled dialog leaves the grid untouched.
        /// </summary>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                PersonGroupHandler personGroupHandler = new PersonGroupHandler(_dataCollection) { Owner = _owner };
                personGroupHandler.ShowDialog();
                if (personGroupHandler.Saved)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }
        /// <summary>
        /// The e parameter defaults to null so the method can also be called directly. lockAcquired
        /// records whether this call took the lock, so the finally block releases only locks this
        /// call took, even when the dialog throws. If another user already holds the lock, the form
        /// opens read-only and nothing is released.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            bool lockAcquired = false;
            var personGroup = (PersonGroup)DataGrid.SelectedItem;
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    PersonGroupHandler personGroupHandler = new PersonGroupHandler(_dataCollection, personGroup);
                    personGroupHandler.Owner = _owner;

                    if (_syncLogDao.ObjectIsLocked(personGroup))
                    {
                        // The person group is locked by another user and cannot be edited.
                        personGroupHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        // Make sure to lock the person group so that no other users can edit it.
                        _syncLogDao.LockObject(personGroup);
                        lockAcquired = true;
                    }

                    personGroupHandler.ShowDialog();
                    if (personGroupHandler.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
            finally
            {
                if (lockAcquired)
                {
                    _syncLogDao.ReleaseObject(personGroup);
                }
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Proceeds only when a row is selected and the user confirms with OK; every
                // selected row is then deleted, not just SelectedItem.
                if (DataGrid.SelectedItem != null
                    && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.PersonGroup.DisplayName) == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen();

                    try
                    {
                        for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                        {
                            // Deletion is soft: the group leaves the in-memory list, is flagged
                            // IsDeleted, is queued in Storables and gets a history entry.
                            var personGroup = (PersonGroup)DataGrid.SelectedItems[i];
                            _dataCollection.PersonGroups.Remove(personGroup);
                            personGroup.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(personGroup);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.PersonGroup, personGroup);
                        }
                    }
                    finally
                    {
                        // Runs even if one deletion throws, so the grid reflects the partial
                        // result and the splash screen is closed before the outer catch logs.
                        ReRenderDataGrid();
                        SplashScreenFactory.StopSplashScreen();
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Also requires the ribbon copy button to be enabled, which follows CanCopy
                // through the command binding.
                if (Ribbon.CopyButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));
                    PersonGroup personGroup = (PersonGroup)DataGrid.SelectedItem;
                    PersonGroupHandler personGroupHandler = new PersonGroupHandler(_dataCollection, personGroup);
                    // The handler copies the selected group itself; no dialog is shown, and the
                    // grid is refreshed right after.
                    personGroupHandler.Copy(personGroup);
                    ReRenderDataGrid();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
            finally
            {
                // Called whether or not the copy branch ran or threw, so the splash screen never
                // stays open after this method.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only moves keyboard focus to the ribbon search box; filtering happens later, on
                // Return or through CommandSearch.
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Re-rendering applies the current search text, so Search is simply a refresh.
                if (_dataCollection != null)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }

        }
        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The flag suppresses filtering while the text is cleared and focused, and the
                // single ReRenderDataGrid that follows applies the empty filter once.
                _lockFilter = true;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                _lockFilter = false;
                ReRenderDataGrid();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Order matters: HandleCommandBindings reads _dataCollection for the context menu, and
        /// InitializeDatagrid reads the column configuration from it. _syncLogDao is created last
        /// and is first needed by EditExecuted.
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
        /// Sets the ribbon captions using the translated "PersonGroup" code and sets the empty-grid
        /// label text.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("PersonGroup"));
            NoDataLabel.Content = (_dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound"));
        }

        private void InitializeFilter()
        {
            // Filtering is triggered by key presses only; TextBoxSearch_KeyDown reacts to Return
            // alone.
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        private void FilterDataGrid(string filterText)
        {
            if (!_lockFilter)
            {
                // ItemsSource is cleared first and then replaced by the PersonGroupSqlFilter
                // result for the text. An ascending Name sort is added, which ReRenderDataGrid
                // afterwards overrides with the saved sort.
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = PersonGroupSqlFilter.Filter(_dataCollection, filterText, null);
                DataGrid.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }
        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    // Other keys are ignored, so typing alone does not refilter.
                    if (e.Key == Key.Return)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Assigns the full list, reads the current sort, remembers the selection, filters by the
        /// search text, reselects if the item survived, then reapplies the sort. Example: sorted by
        /// a column descending with group X selected and the search text "abc", the grid ends up
        /// holding only matches, X stays selected if it matches, and the order is again that column
        /// descending.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.PersonGroups);
                string currentSortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection currentSortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);
                _selected = DataGrid.SelectedItem;
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }
                DataGridFactory.SortDataGrid(DataGrid, currentSortColumn, currentSortDirection);
            }
        }

        /// <summary>
        /// Rebuilds the columns from the configured PersonGroupColumns, loads every group and
        /// starts sorted by Name ascending.
        /// </summary>
        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();
            DataGrid.RenderDataGridColumns(_dataCollection.Configuration.PersonGroupColumns);
            DataGrid.AssignDataToDataGrid(_dataCollection.PersonGroups);
            DataGrid.SortDataGrid("Name", ListSortDirection.Ascending);
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With no data collection or no selection the counter text is cleared instead.
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    SetSelectedTextes(DataGrid.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void SetSelectedTextes(int count)
        {
            // Shows the translated "FormSelected" text followed by a space and the count, for
            // example the translation then " 3" for three rows.
            TextBlockSelectedAmount.Text = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {count}";
        }

        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = "";
        }

        /// <summary>
        /// Opens the editor only when the double-click landed inside a DataGridRow, so clicks on
        /// headers or empty grid space do nothing.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement element = e.MouseDevice.DirectlyOver;
                if (element != null && element is FrameworkElement)
                {
                    if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
                    {
                        // With a null target WPF routes the command from the element with keyboard
                        // focus, which after the click lies inside this control, so the binding
                        // here runs EditExecuted on the selected row.
                        CommandEdit.Execute(null, null);
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Lets outside code select a given group; this raises SelectionChanged, which updates the
        /// selected-count text.
        /// </summary>
        public void SelectPersonGroup(PersonGroup personGroup)
        {
            DataGrid.SelectedItem = personGroup;
        }
    }
}
