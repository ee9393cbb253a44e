using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Ribbon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.ContextMenu;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ReleaseGroupUserControl.xaml
    /// </summary>
    public partial class ReleaseGroupUserControl : UserControl, IInactiveCommandHolder
    {
        #region Properties

        // Reference to the parent window
        private Window _owner;

        // Reference to the main collection of data
        private DataCollection _dataCollection;

        // Object for the synchronization log access
        private SynchronizingLogDataAccessObject _syncLogDao;

        // Locks the text based filtering
        private bool _lockFilter = false;

        // Container for the inactive command bindings
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        // Command for creating a new ReleaseGroup
        public RoutedCommand CommandNew = new RoutedCommand();

        // Command for editing an existing ReleaseGroup
        public RoutedCommand CommandEdit = new RoutedCommand();

        // Command for deleting a ReleaseGroup
        public RoutedCommand CommandRemove = new RoutedCommand();

        // Command for duplicating an existing ReleaseGroup
        public RoutedCommand CommandDuplicate = new RoutedCommand();

        // Command for text based search
        public RoutedCommand CommandFind = new RoutedCommand();

        // Command for database based search
        public RoutedCommand CommandSearch = new RoutedCommand();

        // Command for reseting the filter
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        // Context menu for the main dataGrid
        private ResourcesContextMenu _contextMenu;

        // Command bindings of this control
        CommandBindingCollection IInactiveCommandHolder.CommandBindings
        {
            get
            {
                return CommandBindings;
            }
        }
        #endregion

        #region Constructors

        public ReleaseGroupUserControl()
        {
            InitializeComponent();
            // CommandCollection is created here, before Initialize, because HandleCommandBindings
            // adds every command to it by key.
            CommandCollection = new Dictionary<string, RoutedCommand>();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the private members and setup the datacollection to the dataGrid.
        /// </summary>
        /// <param name="owner">Parent window</param>
        /// <param name="dataCollection">Main collection of data</param>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            HandleCommandBindings();

            InitializeDatagrid();

            InitializeFilter();

            TranslateControls();
            // The sync log access object is created last. EditExecuted uses it, so an edit
            // triggered before Initialize finishes would hit a null reference.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        #endregion;

        #region Translation

        /// <summary>
        /// Translates the ribbon and the labels of this control
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator.Instance(_dataCollection);
            Ribbon.TranslateControls(_dataCollection);
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }
        #endregion

        #region Command Executions

        public Dictionary<string, RoutedCommand> CommandCollection { get; private set; }

        /// <summary>
        /// Assigns commandbindings to the ribbon, the commands itself and the corresponding keygestures.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding test = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            CommandBindings.Add(test);
            CommandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            CommandBinding commandEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(commandEdit);
            CommandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            CommandBinding commandDelete = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(commandDelete);
            Ribbon.DeleteButton.Command = CommandRemove;
            // Delete is bound on the DataGrid, not on the whole control, and takes no modifier.
            // Pressing Delete inside the search text box therefore never deletes groups.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            CommandCollection.Add("CommandRemove", CommandRemove);

            CommandBinding commandFind = new CommandBinding(CommandFind, FindExecuted);
            CommandBindings.Add(commandFind);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            CommandCollection.Add("Find", CommandFind);

            CommandBinding commandResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            CommandBindings.Add(commandResetFilter);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            CommandCollection.Add("ResetFilter", CommandResetFilter);

            CommandBinding commandSearch = new CommandBinding(CommandSearch, SearchExecuted);
            CommandBindings.Add(commandSearch);
            Ribbon.SearchButton.Command = CommandSearch;
            CommandCollection.Add("CommandSearch", CommandSearch);

            // The context menu is built from CommandCollection, so every command must be
            // registered before this line for its menu entry to get a command.
            _contextMenu = new ResourcesContextMenu(_dataCollection, CommandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            // This must run after all CommandBindings are added, so that the visibility handling
            // covers every binding.
            CommandController.EnableVisibilityCommandHandling(this);
        }

        /// <summary>
        /// Handles the user rights and is called before commands are executed
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "RELEASEGROUP", "CREATE");
        }

        /// <summary>
        /// Handles the user rights and is called before commands are executed
        /// </summary>
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exactly one row must be selected, because EditExecuted works on the single
            // SelectedItem. Delete accepts any number of selected rows.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "RELEASEGROUP", "EDIT");
        }

        /// <summary>
        /// Handles the user rights and is called before commands are executed
        /// </summary>
        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "RELEASEGROUP", "CREATE");
        }

        /// <summary>
        /// Handles the user rights and is called before commands are executed
        /// </summary>
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "RELEASEGROUP", "DELETE");
        }

        /// <summary>
        /// Handles the user rights and is called before commands are executed
        /// </summary>
        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "RELEASEGROUP", "READ");
        }

        /// <summary>
        /// Creates a new ReleaseGroup calling the ReleaseGroupHandling.
        /// </summary>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The ribbon button state is checked again because the key gesture can reach this
                // handler directly. IsEnabled follows CanCreate through the command binding.
                if (Ribbon.NewButton.IsEnabled)
                {
                    ReleaseGroupHandler handler = new ReleaseGroupHandler(_dataCollection)
                    {
                        Owner = _owner,
                    };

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
        /// Edits the selected ReleaseGroup calling the ReleaseGroupHandler.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // The cast runs outside the try, and DataGrid.SelectedItem can be null. The null check
            // below is what stops the handler from opening with nothing selected.
            ReleaseGroup releaseGroup = (ReleaseGroup)DataGrid.SelectedItem;
            bool lockSuccess = false;
            try
            {
                if (Ribbon.EditButton.IsEnabled && releaseGroup != null)
                {
                    ReleaseGroupHandler handler = new ReleaseGroupHandler(_dataCollection, releaseGroup);
                    handler.Owner = _owner;

                    // A group locked in the synchronization log opens read-only and is never
                    // locked by this user. lockSuccess then stays false, so the finally block does
                    // not release a lock held by someone else.
                    if (_syncLogDao.ObjectIsLocked(releaseGroup))
                    {
                        handler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));

                    }
                    else
                    {
                        _syncLogDao.LockObject(releaseGroup);
                        lockSuccess = true;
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
                // The lock is released only when this call set it. The finally block runs even if
                // the dialog throws, so the lock is never left held.
                if (lockSuccess)
                {
                    _syncLogDao.ReleaseObject(releaseGroup);
                }
            }
        }

        /// <summary>
        /// Handles the deletion of ReleaseGroups
        /// </summary>
        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The confirmation dialog is shown only after the button state and the selection
                // pass. If the user cancels, nothing is changed and nothing is re-rendered.
                if (Ribbon.DeleteButton.IsEnabled && DataGrid.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, nameof(ReleaseGroup)) == MessageBoxResult.OK)
                {
                    for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                    {
                        ReleaseGroup releaseGroup = (ReleaseGroup)DataGrid.SelectedItems[i];
                        // Skips a group already removed in this pass, for example as a related
                        // group of an earlier selection. This prevents a second history entry and
                        // a second store.
                        if (_dataCollection.ReleaseGroups.Contains(releaseGroup))
                        {
                            // The history entry is written before the group is removed and
                            // flagged, so it still holds the complete record. It is written only
                            // once, for the selected group, not for each related group removed
                            // below.
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.ReleaseGroup, releaseGroup);

                            if (String.IsNullOrEmpty(releaseGroup.PersonHashcode))
                            {
                                // A group with no PersonHashcode is a shared template. Every group
                                // with the same Name is deleted with it, which covers the
                                // person-bound copies the grid hides. Removing from ReleaseGroups
                                // while iterating this Where query changes the collection under
                                // the enumerator. Materialize it first with ToList().
                                foreach (ReleaseGroup relatedGroup in _dataCollection.ReleaseGroups.Where(r => r.Name == releaseGroup.Name).ToList())
                                {
                                    // HasChanged together with IsDeleted marks the related group
                                    // for deletion when StoringProcessor handles it. The selected
                                    // group itself gets only IsDeleted.
                                    relatedGroup.HasChanged = true;
                                    relatedGroup.IsDeleted = true;
                                    _dataCollection.ReleaseGroups.Remove(relatedGroup);
                                    StoringProcessor.HandleStorable(relatedGroup);
                                }
                            }

                            _dataCollection.ReleaseGroups.Remove(releaseGroup);
                            releaseGroup.IsDeleted = true;

                            StoringProcessor.HandleStorable(releaseGroup);
                        }
                    }

                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sets the focus on the filtering text field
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

        /// <summary>
        /// Rerenders the dataGrid witch the found results in throu the database gateway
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
        /// Reset the filter and re-renders the dataGrid
        /// </summary>
        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.ResetButton.IsEnabled)
                {
                    // Blocks FilterDataGrid while the text is cleared, so clearing the box cannot
                    // start a filter pass. The single ReRenderDataGrid afterwards applies the
                    // empty filter once.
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
        #endregion

        #region Filter
        /// <summary>
        /// Handles the filtering
        /// </summary>
        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>
        /// Filters the dataGrid with the given filter String
        /// </summary>
        /// <param name="filterText">String to filter</param>
        private void FilterDataGrid(String filterText)
        {
            if (!_lockFilter)
            {
                // The filter result is reduced to groups without a PersonHashcode, the same rule
                // InitializeDatagrid uses. If either side drops that condition, person-bound
                // groups appear after a search or a reset.
                DataGrid.ItemsSource = ReleaseGroupSqlFilter.Filter(_dataCollection, filterText).Where(rg => String.IsNullOrEmpty(rg.PersonHashcode));
            }
        }

        /// <summary>
        /// Handles the keydown from the filterText field and re-renders the dataGrid when enter is pressed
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
        #endregion

        #region DataGrid

        /// <summary>
        /// Filters with the given filter text,
        /// calls the sort datagrid method and
        /// sets the focus on the select item.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                // The sort column and direction are read before ItemsSource is replaced, because
                // assigning a new source drops the grid's sort descriptions. SortDataGrid restores
                // them afterwards.
                String lastFocus = DataGridFactory.GetDataGridSortColumn(DataGrid);
                System.ComponentModel.ListSortDirection lastDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);

                var selectedItem = DataGrid.SelectedItem;
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                // The previous selection is restored only if the item is still in the filtered
                // result. An item that was removed or filtered out leaves the grid with no
                // selection.
                if (selectedItem != null && DataGrid.Items.Contains(selectedItem))
                {
                    DataGrid.SelectedItem = selectedItem;
                }

                DataGridFactory.SortDataGrid(DataGrid, lastFocus, lastDirection, null, System.ComponentModel.ListSortDirection.Ascending);
            }
        }

        /// <summary>
        /// Renders the dataGrid with the ReleaseGroupColumn configuration
        /// </summary>
        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ReleaseGroupColumns, true, 0);
            // Only groups with an empty PersonHashcode are listed, so person-bound groups are
            // never shown on this screen.
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.ReleaseGroups.Where(rg => String.IsNullOrEmpty(rg.PersonHashcode)));
            // The grid starts sorted ascending by Name. Later re-renders keep whatever column and
            // direction the user chose.
            DataGridFactory.SortDataGrid(DataGrid, nameof(ReleaseGroup.Name), System.ComponentModel.ListSortDirection.Ascending, null, System.ComponentModel.ListSortDirection.Ascending);
        }

        /// <summary>
        /// Handles the change of selected item in the dataGrid
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Both a null collection and an empty selection clear the status text rather than
                // showing a count of zero.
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
        /// Displays the amount of selected items
        /// </summary>
        /// <param name="count">Amount of selected items</param>
        private void SetSelectedTextes(int count)
        {
            TextBlockSelectedAmount.Text = String.Format("{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), count);
        }

        /// <summary>
        /// Resets the amount of selected items
        /// </summary>
        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = "";
        }

        /// <summary>
        /// Handles the double click on the DataGrid and activate the edit mode if the click was on a DataGridCell and not a sorter
        /// </summary>

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement input = e.MouseDevice.DirectlyOver;
                // The edit starts only when the element under the mouse is a direct child of a
                // DataGridCell. A double click on a column header, used for sorting, or on empty
                // space does nothing.
                if (input != null && input is FrameworkElement && ((FrameworkElement)input).Parent is DataGridCell)
                {
                    // Execute with a null target routes from the focused element. CanEdit still
                    // applies, so the edit needs exactly one selected row and the EDIT right.
                    CommandEdit.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
    }
}
