/*
 * Code-behind for a WPF user control that lists Title records in a DataGrid and lets the user
 * create, edit, duplicate, delete and filter them. Initialize must run after construction: it
 * stores the owner window and shared DataCollection, wires routed commands to ribbon buttons, key
 * gestures and a context menu, fills the grid, and creates the lock helper used while editing.
 * Each command handler either opens a TitleHandler dialog or changes DataCollection.Titles, then
 * calls ReRenderDataGrid. ReRenderDataGrid rebinds the grid to the search box filter while keeping
 * the current selection and sort. Enabled states come from the CanX handlers, which combine the
 * grid selection count with the current user's TITLE rights.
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
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für TitlesUserControl.xaml
    /// </summary>
    public partial class TitlesUserControl
    {
        Window _owner;
        DataCollection _dataCollection;
        ThreadUtilities _threadUtilities;
        private SynchronizingLogDataAccessObject _syncLogDao;

        #region CommandBindings

        /// <summary>
        /// Maps a lookup key to each routed command so other components, such as the context menu,
        /// can reach them. The keys are the field names, except for "Find" and "ResetFilter".
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get => _commandCollection;
        }

        public RoutedCommand CommandNew = new RoutedCommand();

        public RoutedCommand CommandEdit = new RoutedCommand();

        public RoutedCommand CommandRemove = new RoutedCommand();

        public RoutedCommand CommandDuplicate = new RoutedCommand();

        public RoutedCommand CommandFind = new RoutedCommand();

        public RoutedCommand CommandSearch = new RoutedCommand();

        public RoutedCommand CommandResetFilter = new RoutedCommand();

        private ResourcesContextMenu _contextMenu;

        /// <summary>
        /// Each command gets a CommandBinding on this control, so its Executed and CanExecute
        /// handlers run when the command is routed here. It also gets an entry in
        /// _commandCollection and, where the ribbon has one, a button. This must run only once,
        /// because a second call would throw from Dictionary.Add on the duplicate keys.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cbNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            CommandBindings.Add(cbNew);
            _commandCollection.Add(nameof(CommandNew), CommandNew);
            Ribbon.NewButton.Command = CommandNew;

            Controller.Auxiliaries.AddKeyGesture(this, Key.N, CommandNew); // Neu

            CommandBinding cbEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(cbEdit);
            _commandCollection.Add(nameof(CommandEdit), CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;

            Controller.Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit); // Edit

            CommandBinding cbRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(cbRemove);
            Ribbon.DeleteButton.Command = CommandRemove;

            // Delete is registered on the DataGrid with no modifier, while the other gestures are
            // registered on the whole control.
            Controller.Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove); // Delete
            _commandCollection.Add(nameof(CommandRemove), CommandRemove);

            CommandBinding CbDuplicate = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            CommandBindings.Add(CbDuplicate);
            Ribbon.CopyButton.Command = CommandDuplicate;

            Controller.Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate); // Duplicate
            _commandCollection.Add(nameof(CommandDuplicate), CommandDuplicate);

            CommandBinding CbFind = new CommandBinding(CommandFind, FindExecuted);
            CommandBindings.Add(CbFind);
            Controller.Auxiliaries.AddKeyGesture(this, Key.F, CommandFind); // Search
            _commandCollection.Add("Find", CommandFind);

            CommandBinding cbResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            CommandBindings.Add(cbResetFilter);
            Controller.Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            // The context menu is built here, when _commandCollection holds every command except
            // CommandSearch, which is added below.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            CommandBinding cbSearch = new CommandBinding(CommandSearch, SearchExecuted); // Search
            CommandBindings.Add(cbSearch);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add(nameof(CommandSearch), CommandSearch);
        }

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating needs no selection, only the TITLE CREATE right checked against the current
            // user's combined rights bitmask.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TITLE", "CREATE"); ;
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit and duplicate are limited to exactly one selected row, while delete accepts any
            // count greater than zero. Duplicate is gated by the CREATE right, not EDIT.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TITLE", "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TITLE", "CREATE");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TITLE", "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TITLE", "READ");
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The dialog is modal, and the grid is rebuilt only when the handler reports that
                // it saved.
                TitleHandler handler = new TitleHandler(_dataCollection) { Owner = _owner };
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
        /// The event args default to null so the method can also be called directly. Opening the
        /// editor goes through _syncLogDao. If the selected title is already locked, the dialog
        /// opens read-only with a translated notice and no lock is taken. Otherwise this call locks
        /// the title, and objLocked records that it owns the lock.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // The cast yields null when nothing is selected, and the null check below then skips
            // the editor.
            Title selection = (Title)DataGrid.SelectedItem;

            bool objLocked = false;

            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    TitleHandler handler = new TitleHandler(_dataCollection, selection) { Owner = _owner };

                    if (_syncLogDao.ObjectIsLocked(selection))
                    {
                        handler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(selection);
                        objLocked = true;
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
                // Only a lock taken by this call is released, so a lock found already held is
                // never cleared here. The finally block releases it even if the dialog or the
                // re-render throws.
                if (objLocked)
                {
                    _syncLogDao.ReleaseObject(selection);
                }
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Nothing happens unless a row is selected and the user answers the delete dialog
                // with OK.
                if (DataGrid.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Title.DisplayName) == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    try
                    {
                        // Each selected title is removed from the in-memory list, flagged
                        // IsDeleted and queued in Storables, and a deletion history entry is
                        // written for it.
                        for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                        {
                            Title row = (Title)DataGrid.SelectedItems[i];

                            _dataCollection.Titles.Remove(row);
                            row.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(row);

                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Title, row);
                        }
                    }
                    finally
                    {
                        // The grid is refreshed and the splash screen closed even when a removal
                        // throws partway, so titles already processed disappear from view.
                        ReRenderDataGrid();
                        SplashScreenFactory.StopSplashScreen(false);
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
            Title sel = null;

            try
            {
                // The copy button is bound to CommandDuplicate, so its IsEnabled follows CanCopy,
                // and this repeats that check inside the handler.
                if (Ribbon.CopyButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));

                    sel = (Title)DataGrid.SelectedItem;

                    // The handler is created for the selected title but never shown; Copy does the
                    // duplication and the grid is rebuilt right after.
                    TitleHandler handler = new TitleHandler(_dataCollection, sel);
                    handler.Copy(sel);
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Runs whether or not the splash screen was opened above.
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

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
                // While _lockFilter is true, any FilterDataGrid call leaves the grid untouched.
                // The flag is cleared before ReRenderDataGrid, which then filters with the empty
                // search text.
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
        #endregion CommandBindings

        public TitlesUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call this once after construction and before any command runs. The command handlers read
        /// _dataCollection, and EditExecuted needs _syncLogDao, which is created last.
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

        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("Title"));

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        private bool _lockFilter = false;
        /// <summary>
        /// Initializes the filter.
        /// </summary>
        private void InitializeFilter()
        {
            // Filtering does not follow each keystroke; only the Return key in the search box
            // triggers a refresh.
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>
        /// Filters the data grid.
        /// </summary>
        /// <param name="filterText">The filter text.</param>
        private void FilterDataGrid(string filterText)
        {
            // ItemsSource is cleared before the filtered result is assigned, and then a Name
            // ascending sort description is added.
            if (!_lockFilter)
            {
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = TitleSqlFilter.Filter(_dataCollection, filterText);
                DataGrid.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }
        }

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
        /// Holds the selection captured in ReRenderDataGrid so it can be restored after the grid is
        /// rebound.
        /// </summary>
        private object _selected = null;

        /// <summary>
        /// Re renders the data grid.
        /// </summary>
        public void ReRenderDataGrid()
        {
            // Rebuilds the grid in a fixed order: bind all titles, capture the sort column, sort
            // direction and selected item, replace the items with the filtered set, restore the
            // selection, then reapply the captured sort. For example, if the user sorted a column
            // descending and then searched, the filtered rows come back in that order rather than
            // the Name ascending order FilterDataGrid adds.
            if (_dataCollection != null)
            {
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Titles);

                string sortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);

                _selected = DataGrid.SelectedItem;

                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                // The selection is restored only when the same object is still among the filtered
                // items; otherwise it is not set again.
                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }

                DataGridFactory.SortDataGrid(DataGrid, sortColumn, sortDirection);
            }
        }

        /// <summary>
        /// Initializes the datagrid.
        /// </summary>
        private void InitializeDatagrid()
        {
            // Columns are cleared first so that the configured TitleColumns are the only ones
            // rendered, and the initial sort is Name ascending.
            DataGrid.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.TitleColumns);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Titles);
            DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a double click whose target lies inside a DataGridRow opens the editor, so
                // clicks on headers or empty grid space do nothing.
                if (e.MouseDevice.DirectlyOver is FrameworkElement point && point.FindAncestor<DataGridRow>() != null)
                {
                    // Executing the routed command reaches EditExecuted through the same binding
                    // as the ribbon button and key gesture, with the same lock handling.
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
