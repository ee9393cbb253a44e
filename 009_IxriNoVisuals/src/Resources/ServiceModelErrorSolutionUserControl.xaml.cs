/*
 * Shows the service model error solutions in a WPF data grid and lets the user create, edit,
 * delete, duplicate and search them through ribbon buttons, key gestures and a context menu that
 * all share one set of routed commands. Initialize must be called once after construction: it
 * stores the owner window, data collection and thread utilities, then wires the commands, fills
 * the grid, hooks the search box and translates the labels. Each CanExecute handler combines the
 * current user's rights bitmask with the grid selection. The executed handlers change the shared
 * data collection and queue changed objects on its Storables queue. After any change,
 * ReRenderDataGrid rebuilds the grid from the collection, reapplies the search filter, and
 * restores the previous selection and sort order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
using StorableServiceModelErrorSolution = IxriNo.DataWarehouse.Models.Storable.ServiceModelErrorSolution;
namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ServiceModelErrorSolutionUserControl.xaml
    /// </summary>
    public partial class ServiceModelErrorSolutionUserControl : UserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Maps command keys to the routed commands, and is handed to the context menu. The keys
        /// are not uniform: "Find" and "ResetFilter" lack the "Command" prefix that the other
        /// entries use. Dictionary.Add throws on a repeated key, so the bindings can be registered
        /// only once per instance.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get
            {
                return _commandCollection;
            }
        }
        /// <summary>
        /// Part of IInactiveCommandHolder. This control only creates the list and never adds to it
        /// or reads it.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        /// <summary>
        /// Explicit interface implementation that exposes the control's own CommandBindings
        /// collection to IInactiveCommandHolder consumers.
        /// </summary>
        CommandBindingCollection IInactiveCommandHolder.CommandBindings
        {
            get
            {
                return this.CommandBindings;
            }
        }

        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// While true, FilterDataGrid does nothing. ResetFilterExecuted sets it around clearing the
        /// search text.
        /// </summary>
        private bool _lockFilter = false;

        private ResourcesContextMenu _contextMenu;

        public ServiceModelErrorSolutionUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The fields must be assigned before the helper calls, because the command, context-menu
        /// and datagrid setup all read _dataCollection. _syncLogDao is created last, and
        /// EditExecuted depends on it, so editing works only after this method has returned.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._threadUtilities = threadUtilities;

            HandleCommandBindings();
            InitializeDatagrid();
            InitializeFilter();

            TranslateControls();

            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        private void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);

            // The ribbon gets the translated code for this resource type; the no-data label is
            // looked up directly in the translation collection.
            Ribbon.TranslateControls(_dataCollection, translator.TranslateCode("ServiceModelErrorSolution"));
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        /// <summary>
        /// Every command follows the same pattern: a CommandBinding with its executed handler and,
        /// for most commands, a CanExecute handler, then a ribbon button, a key gesture and a
        /// dictionary entry. Find, ResetFilter and Search have no CanExecute handler, so WPF treats
        /// them as always executable.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandBindingNew = new CommandBinding(this.CommandNew, NewExecuted, CanCreate);
            this.CommandBindings.Add(commandBindingNew);
            _commandCollection.Add("CommandNew", this.CommandNew);
            Ribbon.NewButton.Command = this.CommandNew;
            Auxiliaries.AddKeyGesture(this, Key.N, this.CommandNew);

            CommandBinding commandBindingEdit = new CommandBinding(this.CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(commandBindingEdit);
            _commandCollection.Add("CommandEdit", this.CommandEdit);
            Ribbon.EditButton.Command = this.CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, this.CommandEdit);

            CommandBinding commandBindingRemove = new CommandBinding(this.CommandRemove, RemoveExecuted, CanDelete);
            this.CommandBindings.Add(commandBindingRemove);
            Ribbon.DeleteButton.Command = this.CommandRemove;
            // Delete is registered on the grid rather than on the whole control, with no modifier,
            // unlike the other gestures.
            Auxiliaries.AddKeyGesture(this.DataGrid, Key.Delete, ModifierKeys.None, this.CommandRemove);
            _commandCollection.Add("CommandRemove", this.CommandRemove);

            CommandBinding commandBindingCopy = new CommandBinding(this.CommandDuplicate, DuplicateExecuted, CanCopy);
            this.CommandBindings.Add(commandBindingCopy);
            Ribbon.CopyButton.Command = this.CommandDuplicate;
            Auxiliaries.AddKeyGesture(this, Key.D, this.CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", this.CommandDuplicate);

            CommandBinding commandBindingFind = new CommandBinding(this.CommandFind, FindExecuted);
            this.CommandBindings.Add(commandBindingFind);
            Auxiliaries.AddKeyGesture(this, Key.F, this.CommandFind);
            _commandCollection.Add("Find", this.CommandFind);

            CommandBinding commandBindingResetFilter = new CommandBinding(this.CommandResetFilter, ResetFilterExecuted);
            this.CommandBindings.Add(commandBindingResetFilter);
            Auxiliaries.AddKeyGesture(this, Key.R, this.CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            // The context menu is built from the dictionary as it stands at this point, which is
            // before CommandSearch is added below.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            this.DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);


            CommandBinding commandBindingSearch = new CommandBinding(this.CommandSearch, SearchExecuted);
            this.CommandBindings.Add(commandBindingSearch);
            Ribbon.SearchButton.Command = this.CommandSearch;
            _commandCollection.Add("CommandSearch", this.CommandSearch);

            // Runs after every binding has been added to CommandBindings.
            CommandController.EnableVisibilityCommandHandling(this);
        }

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ServiceModelErrorSolution, "CREATE");
        }

        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ServiceModelErrorSolution, "EXPORT");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit needs exactly one selected row. For example, with three rows selected, Edit and
            // Duplicate are disabled while Delete stays enabled if the user holds the DELETE
            // right.
            e.CanExecute = this.DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ServiceModelErrorSolution, "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating checks the CREATE right, because it makes a new object.
            e.CanExecute = this.DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ServiceModelErrorSolution, "CREATE");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ServiceModelErrorSolution, "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ServiceModelErrorSolution, "READ");
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Key gestures reach this handler as well. Checking the button's enabled state
                // lets the keyboard path follow the same state that the ribbon shows.
                if (Ribbon.NewButton.IsEnabled)
                {
                    ServiceModelErrorSolutionHandler handler = new ServiceModelErrorSolutionHandler(_dataCollection)
                    {
                        Owner = _owner
                    };

                    handler.ShowDialog();
                    // The grid is rebuilt only when the dialog reports a save. A cancelled dialog
                    // leaves the grid as it is.
                    if (handler.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            { ex.Log(); }
        }

        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // The selected row is read before the try block, so the finally block can release the
            // same object that was locked.
            StorableServiceModelErrorSolution item = (StorableServiceModelErrorSolution)this.DataGrid.SelectedItem;
            bool lockObject = false;
            try
            {
                if (Ribbon.EditButton.IsEnabled && item != null)
                {
                    var windowEdit = new ServiceModelErrorSolutionHandler(_dataCollection, item) { Owner = _owner };
                    // If the synchronizing log already lists the object as locked, the dialog
                    // opens read-only with a notice. Otherwise this handler takes the lock itself.
                    if (_syncLogDao.ObjectIsLocked(item))
                    {
                        windowEdit.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(item);
                        // Set only after LockObject returns. The finally block therefore releases
                        // only a lock this call took, never a lock held elsewhere.
                        lockObject = true;
                    }
                    windowEdit.ShowDialog();
                    if (windowEdit.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            { ex.Log(); }
            finally
            {
                if (lockObject)
                {
                    _syncLogDao.ReleaseObject(item);
                }
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.DeleteButton.IsEnabled && this.DataGrid.SelectedItem != null)
                {
                    // Nothing is removed unless the user confirms the dialog with OK.
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ServiceModelErrorSolution") == MessageBoxResult.OK)
                    {
                        for (int i = 0; i < this.DataGrid.SelectedItems.Count; i++)
                        {
                            // Each selected item is handled only if it is still in the collection.
                            // The history entry is written first, then the item is removed from
                            // the in-memory list.
                            if (_dataCollection.ServiceModelErrorSolutions.Contains((StorableServiceModelErrorSolution)this.DataGrid.SelectedItems[i]))
                            {
                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.ServiceModelErrorSolution, (StorableServiceModelErrorSolution)this.DataGrid.SelectedItems[i]);
                                _dataCollection.ServiceModelErrorSolutions.Remove((StorableServiceModelErrorSolution)this.DataGrid.SelectedItems[i]);
                                ((StorableServiceModelErrorSolution)this.DataGrid.SelectedItems[i]).IsDeleted = true;
                                // The item is flagged as deleted and placed on the Storables queue
                                // instead of being discarded, so the deletion is carried to
                                // storage together with the other queued changes.
                                _dataCollection.Storables.Enqueue((StorableServiceModelErrorSolution)this.DataGrid.SelectedItems[i]);
                            }
                        }
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            { ex.Log(); }
        }


        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.CopyButton.IsEnabled && this.DataGrid.SelectedItem != null)
                {
                    // The loading splash stays up while cloning. The finally block stops it even
                    // if cloning throws or the guard skipped the work.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    SplashScreenFactory.SetCurrentStateInfo(
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate")
                        );
                    var selectedItem = this.DataGrid.SelectedItem as StorableServiceModelErrorSolution;
                    // The new object starts as loaded, unstored and unchanged. Clone then fills it
                    // from the selected item through the ref parameter.
                    var newItem = new StorableServiceModelErrorSolution();
                    newItem.IsLoaded = true;
                    newItem.IsStored = false;
                    newItem.HasChanged = false;

                    selectedItem.Clone(ref newItem);
                    // The creator and the last modifier are both set to the current user, so the
                    // copy is attributed to whoever duplicated it rather than to the original
                    // author.
                    newItem.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    newItem.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    _dataCollection.Storables.Enqueue(newItem);
                    _dataCollection.ServiceModelErrorSolutions.Add(newItem);
                    // The history records both the source item and the new copy.
                    HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.ServiceModelErrorSolution, selectedItem, newItem);
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            { ex.Log(); }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only moves the keyboard focus to the ribbon's search box. Filtering happens
                // later, on Enter or on Search.
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception ex)
            { ex.Log(); }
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
            { ex.Log(); }
        }

        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.ResetButton.IsEnabled)
                {
                    // The flag blocks FilterDataGrid while the text is cleared and focused. One
                    // ReRenderDataGrid call afterwards then filters with the now empty text, which
                    // shows every entry.
                    this._lockFilter = true;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                    this._lockFilter = false;

                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            { ex.Log(); }
        }

        private void InitializeDatagrid()
        {
            // Clearing the columns first keeps the configured columns from being added on top of
            // any that already exist.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ServiceModelErrorSolutionColumns, true);

            DataGridControls.AssignDataToDataGrid(this.DataGrid, _dataCollection.ServiceModelErrorSolutions);

            // The initial order is Name ascending. Later renders keep whatever sort the user has
            // chosen.
            DataGridFactory.SortDataGrid(DataGrid, "Name", System.ComponentModel.ListSortDirection.Ascending);
        }

        #region Filter
        private void InitializeFilter()
        {
            // Searching is triggered by the Enter key in this box, not on every keystroke.
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        private void FilterDataGrid(string filterText)
        {
            if (!_lockFilter)
            {
                // Setting ItemsSource to null first detaches the full collection that
                // ReRenderDataGrid just assigned, before the filtered result from
                // ServiceModelErrorSolutionSqlFilter replaces it.
                DataGrid.ItemsSource = null;
                this.DataGrid.ItemsSource = ServiceModelErrorSolutionSqlFilter.Filter(_dataCollection, filterText);
            }
        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    if (e.Key == System.Windows.Input.Key.Return)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            { ex.Log(); }
        }
        #endregion

        /// <summary>
        /// The sort column, sort direction and selection are captured before the items are
        /// replaced, because reassigning the source resets them. The steps run in this order:
        /// assign the full collection, filter it by the search text, restore the selection, then
        /// sort.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                string sortName = DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);
                this._selected = DataGrid.SelectedItem;
                DataGridControls.AssignDataToDataGrid(this.DataGrid, _dataCollection.ServiceModelErrorSolutions);

                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
                if (_selected != null)
                {
                    // The previous row is reselected only if it is still shown. A deleted item, or
                    // one that the filter excludes, ends up with no selection.
                    if (DataGrid.Items.Contains(_selected))
                    {
                        DataGrid.SelectedItem = _selected;
                    }
                }
                DataGridFactory.SortDataGrid(DataGrid, sortName, sortDirection);
            }
        }


        /// <summary>
        /// Holds the selection across a single ReRenderDataGrid call. Nothing else in this control
        /// reads it.
        /// </summary>
        private object _selected;

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    // For example, three selected rows produce the translated "FormSelected" text
                    // followed by " 3". With no selection, the text is emptied.
                    SetSelectedTextes(DataGrid.SelectedItems.Count);
                }
                else
                { ResetSelectedTextes(); }
            }
            catch (Exception ex)
            { ex.Log(); }
        }

        private void SetSelectedTextes(int count)
        {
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
                IInputElement element = e.MouseDevice.DirectlyOver;
                if (element != null && element is FrameworkElement)
                {
                    // Only double-clicks inside a data row open the editor. A double-click on a
                    // column header or on empty grid space does nothing.
                    if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
                    {
                        this.CommandEdit.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            { ex.Log(); }
        }

        /// <summary>
        /// Only sets the grid's selected item. It triggers no re-render and no filter change.
        /// </summary>
        public void SelectServiceModelErrorSolution(StorableServiceModelErrorSolution ServiceModelErrorSolution)
        {
            this.DataGrid.SelectedItem = ServiceModelErrorSolution;
        }
    }
}
