/*
 * Lists person user groups in a DataGrid and lets the user create, edit, delete, duplicate and
 * search them through routed commands. These commands are tied to ribbon buttons, key gestures and
 * a context menu. Initialize must run after construction: it stores the owner window and data
 * collection, binds the commands, fills the grid, hooks the search box, translates labels and
 * finally creates the synchronizing log object that edit locking relies on. Every can-execute
 * check tests the current user's combined rights bitmask for the PersonUserGroup container. Each
 * change to the group collection ends in ReRenderDataGrid, which reapplies data, search text,
 * previous selection and sort order.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon;
using IxriNo.Visuals.ContextMenu;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Handler;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für PersonUserGroupUserControl.xaml
    /// </summary>
    public partial class PersonUserGroupUserControl : UserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// variables
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Shared data source for rights, translations and the group list; it stays null until
        /// Initialize, which is why several handlers test it first.
        /// </summary>
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Created last in Initialize; EditExecuted uses it to test for, place and release a lock
        /// on the group being edited.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// While true, FilterDataGrid does nothing; ResetFilterExecuted holds it only while the
        /// search text is cleared.
        /// </summary>
        private bool _lockFilter;
        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Selection captured by ReRenderDataGrid before the grid's data is replaced, so it can be
        /// selected again afterwards.
        /// </summary>
        private object _selected;

        /// <summary>
        /// Command collection enabling access
        /// from outside and distribution of 
        /// command access to subunits.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// Commands by string key as registered in HandleCommandBindings ("CommandNew",
        /// "CommandEdit", "CommandRemove", "CommandDuplicate", "Find", "ResetFilter",
        /// "CommandSearch"); the context menu is built from this dictionary.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection { get { return _commandCollection; } }

        /// <summary>
        /// For each command: create a binding with its execute and can-execute handlers, add it to
        /// this control, register it by key, and attach it to a ribbon button and/or key gesture.
        /// Dictionary.Add throws on a repeated key, so this can run only once per instance.
        /// </summary>
        private void HandleCommandBindings()
        {
            // new
            var binding_New = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            this.CommandBindings.Add(binding_New);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            // edit
            var binding_Edit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(binding_Edit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            // remove           
            var binding_Remove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            this.CommandBindings.Add(binding_Remove);
            Ribbon.DeleteButton.Command = CommandRemove;
            // Delete is bound on the DataGrid itself with no modifier key, unlike the other
            // gestures, which are registered on the whole control.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);

            // duplicate
            var binding_Duplicate = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            this.CommandBindings.Add(binding_Duplicate);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);

            // find
            var binding_Find = new CommandBinding(CommandFind, FindExecuted);
            this.CommandBindings.Add(binding_Find);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            // Reset Filter
            var binding_ResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            this.CommandBindings.Add(binding_ResetFilter);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            // handling context menu access
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            // The context menu gets the command dictionary as filled so far, before the search
            // command is added below.
            this.DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            // search
            var binding_search = new CommandBinding(CommandSearch, SearchExecuted);
            this.CommandBindings.Add(binding_search);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);

            // handle command visibility
            CommandController.EnableVisibilityCommandHandling(this);
        }

        /// <summary>
        /// CommandCanExecute methods
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating needs only the CREATE right; no selection is involved.
            e.CanExecute = (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUserGroup,
                    "CREATE"));
        }

        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUserGroup,
                    "EXPORT"));
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exactly one selected row is required, e.g. two selected rows give false even with
            // the EDIT right.
            e.CanExecute = (DataGrid.SelectedItems.Count == 1
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUserGroup,
                    "EDIT"));
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating makes a new group, so it is gated by CREATE, and it needs exactly one
            // selected row as the source.
            e.CanExecute = (DataGrid.SelectedItems.Count == 1 
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUserGroup, 
                    "CREATE"));
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Deleting accepts any number of selected rows above zero.
            e.CanExecute = (DataGrid.SelectedItems.Count > 0 
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUserGroup,
                    "DELETE"));
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.PersonUserGroup,
                    "READ"));
        }

        /// <summary>
        /// CommandExecute methods
        /// </summary>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The enabled state of the ribbon button, which follows this command's
                // can-execute, is checked again so a gesture cannot open the dialog when creation
                // is not allowed.
                if (Ribbon.NewButton.IsEnabled)
                {
                    PersonUserGroupHandler handler = new PersonUserGroupHandler(_dataCollection);
                    handler.Owner = _owner;
                    handler.ShowDialog();
                    // The grid is rebuilt only when the dialog reports that it saved.
                    if (handler.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception error)
            {
                error.Log();
            }
        }


        /// <summary>
        /// The optional event argument allows the method to be called without routed-event data.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // Captured before the try block so the finally block releases the same object that was
            // locked.
            var selected = (PersonUserGroup)DataGrid.SelectedItem;
            bool lockEstablished = false;
            try
            {
                if (Ribbon.EditButton.IsEnabled && selected is not null)
                {
                    var handler = new PersonUserGroupHandler(_dataCollection, selected);
                    handler.Owner = _owner;

                    // If the group is already locked, the dialog opens read-only with a translated
                    // notice and no lock is taken; otherwise this call takes the lock and records
                    // it, so the finally block releases only a lock made here, even if the dialog
                    // throws.
                    if (_syncLogDao.ObjectIsLocked(selected))
                    {
                        handler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(selected);
                        lockEstablished = true;
                    }

                    handler.ShowDialog();
                    if (handler.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception error)
            {
                error.Log();
            }
            finally
            {
                if (lockEstablished)
                {
                    _syncLogDao.ReleaseObject(selected);
                }
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Runs only after the user confirms the delete dialog with OK.
                if (Ribbon.DeleteButton.IsEnabled && DataGrid.SelectedItem is not null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "PersonUserGroup") == MessageBoxResult.OK)
                {
                    for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                    {
                        // Rows whose group is no longer in the collection are skipped. For each
                        // remaining group, a history entry is written first, then the group is
                        // removed from the collection, flagged IsDeleted and handed to
                        // StoringProcessor.
                        if (_dataCollection.PersonUserGroups.Contains((PersonUserGroup)DataGrid.SelectedItems[i]))
                        {
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.PersonUserGroup, (PersonUserGroup)DataGrid.SelectedItems[i]);
                            _dataCollection.PersonUserGroups.Remove((PersonUserGroup)DataGrid.SelectedItems[i]);
                            ((PersonUserGroup)DataGrid.SelectedItems[i]).IsDeleted = true;
                            StoringProcessor.HandleStorable((PersonUserGroup)DataGrid.SelectedItems[i]);
                        }
                    }
                    // Rebuilt once after the whole loop rather than per removed group.
                    ReRenderDataGrid();
                }
            }
            catch (Exception error)
            {
                error.Log();
            }
        }

        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.CopyButton.IsEnabled && DataGrid.SelectedItem is not null)
                {
                    // The loading splash screen is closed in the finally block, so it disappears
                    // even when duplication fails.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));
                    PersonUserGroup duplicatedFrom = DataGrid.SelectedItem as PersonUserGroup;
                    var duplicated = new PersonUserGroup();
                    duplicated.IsLoaded = true;
                    duplicated.IsStored = false;
                    duplicated.HasChanged = false;
                    // Clone fills the new object through the ref parameter. The creator and
                    // modifier set below override whatever was copied, making the current user the
                    // author of the copy.
                    duplicatedFrom.Clone(ref duplicated);
                    duplicated.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    // The authorized price lists and remunerations are then reduced to entries
                    // still present in the data collection. For example, if a copy lists price
                    // lists A and B but only A is in PriceLists, it keeps only A.
                    duplicated.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                    // clip authorized price lists
                    duplicated.AuthorizedPriceLists = duplicated.AuthorizedPriceLists.Where(priceList => _dataCollection.PriceLists.Contains(priceList)).ToList();

                    // clip authorized remunerations
                    duplicated.AuthorizedRemunerations = duplicated.AuthorizedRemunerations.Where(remuneration => _dataCollection.Remunerations.Contains(remuneration)).ToList();

                    // handle adding to storing DAO
                    StoringProcessor.HandleStorable(duplicated);

                    // update DC
                    _dataCollection.PersonUserGroups.Add(duplicated);
                    // The history entry links source and copy, and is written after the copy is
                    // stored and added to the collection.
                    HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.PersonUserGroup, duplicatedFrom, duplicated);

                    ReRenderDataGrid();
                }
            }
            catch (Exception error)
            {
                error.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }
        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Find only moves keyboard focus to the ribbon search box; filtering happens on
                // Return or Search.
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception error)
            {
                error.Log();
            }
        }

        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    // Re-rendering applies whatever text is currently in the search box.
                    ReRenderDataGrid();
                }
            }
            catch (Exception error)
            {
                error.Log();
            }
        }

        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.ResetButton.IsEnabled)
                {
                    // Clearing the text while the lock is set makes any FilterDataGrid call during
                    // that time a no-op. The lock is lifted before ReRenderDataGrid so that call
                    // filters with the now empty text.
                    _lockFilter = true;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                    _lockFilter = false;
                    ReRenderDataGrid();
                }
            }
            catch (Exception error)
            {
                error.Log();
            }
        }


        #region XAML Integration
        /// <summary>
        /// Command variables
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();
        /// <summary>
        /// Each control instance creates its own RoutedCommand objects, so one instance's bindings
        /// answer only its own commands.
        /// </summary>
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();
        #endregion

        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();


        public PersonUserGroupUserControl()
        {
            // Only loads the XAML; commands, grid and translations need a later call to
            // Initialize.
            InitializeComponent();
        }

        /// <summary>
        /// Initialization
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;

            // Command bindings come before the grid is filled, and the synchronizing log object is
            // created last, so editing works only after Initialize has fully run.
            HandleCommandBindings();
            InitializeDatagrid();
            InitializeFilter();
            TranslateControls();
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        /// <summary>
        /// Translation control
        /// </summary>
        private void TranslateControls()
        {
            var controlTranslator = ControlTranslator.Instance(_dataCollection);
            // The ribbon is labelled using the translated code for this resource type.
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("PersonUserGroup"));
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        /// <summary>
        /// Initializes the SearchTextBox KeyDown event
        /// </summary>
        private void InitializeFilter()
        {
            // Each call adds another handler, so Initialize should run once per control.
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>
        /// filters the DataGrid by the filter input
        /// </summary>
        /// <param name="filterText"></param>
        private void FilterDataGrid(string filterText)
        {
            if (!_lockFilter)
            {
                // Clearing the source first discards what AssignDataToDataGrid set, before the
                // grid takes the filter result for the given text.
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = PersonUserGroupSqlFilter.Filter(_dataCollection, filterText);
            }
        }

        /// <summary>
        /// Redraws the DataGrid Remote
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only the Return key triggers a refresh, so typing alone never filters the grid.
                if (_dataCollection is not null && e.Key == Key.Return)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception error)
            {
                error.Log();
            }
        }

        /// <summary>
        /// Rerenders the DataGrid
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                // Sort column, direction and selection are read before the data is replaced,
                // because reassigning the source loses them.
                var sortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
                var sortColumnDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);
                _selected = DataGrid.SelectedItem;
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.PersonUserGroups);
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                // The previous selection is restored only if it survived the filter, e.g. a group
                // whose name no longer matches the search text stays unselected.
                if (_selected is not null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }

                // Sorting is reapplied last, after data, filter and selection are set.
                DataGridFactory.SortDataGrid(DataGrid, sortColumn, sortColumnDirection);
            }
        }

        /// <summary>
        /// initializes the DataGrid
        /// </summary>
        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();
            // Columns are rebuilt from the configured column list, then filled with all groups
            // sorted by Name ascending, with no search filter applied yet.
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.PersonUserGroupColumns, true);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.PersonUserGroups);
            DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }

        /// <summary>
        /// informs at the statusbar about the selectet item amount
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A selection shows the translated count in the status text; an empty selection or
                // missing data collection clears it.
                if (_dataCollection != null && DataGrid.SelectedItem is not null)
                {
                    SetSelectedTextes(DataGrid.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes();
                }
            }
            catch (Exception error)
            {
                error.Log();
            }
        }

        private void SetSelectedTextes(int count)
        {
            // Produces the translated "FormSelected" text followed by a space and the count, e.g.
            // "… 3".
            TextBlockSelectedAmount.Text = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {count}";
        }

        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = "";
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Edit runs only when the element under the mouse lies inside a DataGridRow, so
                // double-clicking the header or empty space does nothing. EditExecuted still
                // applies its own ribbon and selection checks.
                var originalSource = e.MouseDevice.DirectlyOver;
                if (originalSource != null && originalSource is FrameworkElement element)
                {
                    DataGridRow row = element.FindAncestor<DataGridRow>();
                    if (row != null)
                    {
                        CommandEdit.Execute(null, null);
                    }
                }
            }
            catch (Exception error)
            {
                error.Log();
            }
        }

        /// <summary>
        /// Selects a special PersonUserGroup
        /// </summary>
        public void SelectPersonUserGroup(PersonUserGroup PersonUserGroup)
        {
            // Setting the selection raises SelectionChanged, which updates the status text.
            DataGrid.SelectedItem = PersonUserGroup;
        }
    }
}
