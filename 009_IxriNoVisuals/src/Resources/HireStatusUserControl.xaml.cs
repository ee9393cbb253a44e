/*
 * A WPF user control that lists hire status records in a data grid and connects ribbon buttons,
 * key gestures and a context menu to new, edit, delete, copy, find, search and filter-reset
 * commands. Initialize must be called after construction. It stores the owner window and data
 * collection, and builds the command bindings, grid columns, search hook and translated texts in
 * that order. Last, it creates the sync log object that edit uses for record locking. New, edit,
 * delete and copy are enabled by handlers that combine the grid selection count with a
 * "CREWSTATUS" user right. After each change, ReRenderDataGrid reloads the records, applies the
 * search text and restores selection and sort.
 */
#nullable disable

namespace IxriNo.Visuals.Resources
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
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
    using IxriNo.Visuals.Ribbon;

    /// <summary>Interaction logic for HireStatusUserControl.xaml</summary>
    public partial class HireStatusUserControl : UserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Window used as the parent of the create and edit dialogs and of the delete confirmation.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Created only at the end of Initialize; EditExecuted uses it to test, take and release
        /// the lock on the record being edited.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Filled by HandleCommandBindings and handed to the context menu. Keys are mixed: "Find"
        /// and "ResetFilter" have no "Command" prefix. Dictionary.Add throws on a repeated key, so
        /// the bindings can be built only once per instance.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// True only while ResetFilterExecuted clears the search box, so FilterDataGrid ignores
        /// that moment and the grid is rebuilt once afterwards.
        /// </summary>
        private bool _lockFilter;
        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Holds the selected record across the ItemsSource replacement in ReRenderDataGrid, so the
        /// selection can be set again afterwards.
        /// </summary>
        private object _selected;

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

        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        public HireStatusUserControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Call once before the control is shown. The data collection must be stored first, because
        /// the context menu, the column setup and the translations all read it.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;

            this.HandleCommandBindings();
            this.InitializeDatagrid();
            this.InitializeFilter();
            this.TranslateControls();

            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }
        /// <summary>
        /// Each command is wired the same way. It gets a binding with its Executed and, where used,
        /// CanExecute handler, an entry in the name map, usually a ribbon button, and usually a key
        /// gesture. The context menu is built from the map once the first six commands are in it.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding newBinding = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            this.CommandBindings.Add(newBinding);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            CommandBinding editBinding = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(editBinding);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            CommandBinding removeBinding = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            this.CommandBindings.Add(removeBinding);
            Ribbon.DeleteButton.Command = CommandRemove;
            // Delete is attached to the grid itself with no modifier key, unlike the other
            // gestures, which are registered on the whole control.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, this.CommandRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);

            CommandBinding duplicateBinding = new CommandBinding(CommandDuplicate, this.DuplicateExecuted, CanCopy);
            this.CommandBindings.Add(duplicateBinding);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);

            // Find, reset and search have no CanExecute handler, so WPF treats them as always
            // executable.
            CommandBinding findBinding = new CommandBinding(CommandFind, this.FindExecuted);
            this.CommandBindings.Add(findBinding);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            CommandBinding resetFilterBinding = new CommandBinding(CommandResetFilter, this.ResetFilterExecuted);
            this.CommandBindings.Add(resetFilterBinding);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = this.CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            CommandBinding searchBinding = new CommandBinding(CommandSearch, this.SearchExecuted);
            this.CommandBindings.Add(searchBinding);
            this.Ribbon.SearchButton.Command = this.CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);

            CommandController.EnableVisibilityCommandHandling(this);
        }

        /// <summary>
        /// Creation depends only on the user's combined rights mask, not on the selection.
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREWSTATUS", "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit needs exactly one selected row. With three rows selected, Edit and Copy turn
            // off while Delete stays on.
            e.CanExecute = this.DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREWSTATUS", "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copying is checked against the CREATE right, because it produces a new record.
            e.CanExecute = this.DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREWSTATUS", "CREATE");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREWSTATUS", "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "CREWSTATUS", "READ");
        }

        /// <summary>
        /// Opens the create dialog modally. The grid is reloaded only when the handler reports the
        /// record was saved, so a cancelled dialog changes nothing on screen.
        /// </summary>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CrewStatusHandler handler = new(_dataCollection) { Owner = _owner };
                handler.ShowDialog();
                if (handler.Saved)
                {
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The optional event argument lets callers invoke this directly. If another session
        /// already holds the lock, the dialog opens read-only with a translated notice and no lock
        /// is taken. Otherwise this control takes the lock, and the finally block releases it even
        /// if the dialog throws. For example, when a record is locked elsewhere, object_is_locked
        /// stays false and nothing is released here.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // The cast runs before the null check; with no selection it yields null, and the check
            // below then skips the dialog.
            HireStatus hireStatus = (HireStatus)this.DataGrid.SelectedItem;
            bool object_is_locked = false;

            try
            {
                if (this.DataGrid.SelectedItem != null)
                {
                    CrewStatusHandler handler = new(_dataCollection, hireStatus);
                    handler.Owner = _owner;

                    if (_syncLogDao.ObjectIsLocked(hireStatus))
                    {
                        handler.EnableReadOnlyForm(true, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(hireStatus);
                        object_is_locked = true;
                    }

                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        this.ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                if (object_is_locked)
                {
                    _syncLogDao.ReleaseObject(hireStatus);
                }
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // One confirmation covers the whole selection, whether it holds one row or many.
                if (this.DataGrid.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, this._dataCollection.Configuration, OwnerType.HireStatus.DisplayName) == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen();

                    try
                    {
                        // Each selected record is taken out of the in-memory collection, marked
                        // deleted, queued in Storables and given a deletion history entry. The
                        // grid is not refreshed until after the loop.
                        for (int i = 0; i < this.DataGrid.SelectedItems.Count; i++)
                        {
                            HireStatus status = (HireStatus)this.DataGrid.SelectedItems[i];
                            _dataCollection.HireStatusCollection.Remove(status);
                            status.IsDeleted = true;

                            _dataCollection.Storables.Enqueue(status);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.HireStatus, status);
                        }
                    }
                    finally
                    {
                        // Runs even if one record fails partway. Records handled before the
                        // failure stay removed, the grid shows the current state and the splash
                        // screen is closed.
                        this.ReRenderDataGrid();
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
                // Besides the binding's CanExecute check, this also requires the ribbon copy
                // button to be enabled and a row to be selected.
                if (this.Ribbon.CopyButton.IsEnabled && this.DataGrid.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetCurrentStateInfo(this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));

                    HireStatus status = (HireStatus)this.DataGrid.SelectedItem;
                    CrewStatusHandler handler = new(_dataCollection, status);
                    // The copy is made through the handler without opening its dialog, and the
                    // grid is reloaded every time afterwards.
                    handler.Copy(status);

                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Stopped in finally, so the splash screen closes after a failed copy as well. It
                // is also stopped when the guard above skipped the copy.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Moves keyboard focus to the ribbon search box.
                this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Runs when the ribbon search button is pressed and reloads the grid with the current
        /// search text.
        /// </summary>
        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this._dataCollection != null)
                {
                    this.ReRenderDataGrid();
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
                // Changing the text while locked keeps FilterDataGrid from filtering on the
                // half-cleared box; the single reload below then uses the empty text.
                this._lockFilter = true;
                this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                this._lockFilter = false;

                this.ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sets the ribbon captions from the "HireStatus" code and the translated empty-grid label.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            this.Ribbon.TranslateControls(this._dataCollection, controlTranslator.TranslateCode("HireStatus"));
            this.NoDataLabel.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += new KeyEventHandler(TextBoxSearch_KeyDown);
        }

        /// <summary>
        /// The null assignment forces a full rebind before the filtered result becomes the new item
        /// source. Each run also adds a Name ascending sort description.
        /// </summary>
        private void FilterDataGrid(string filterText)
        {
            if (!_lockFilter)
            {
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = HireStatusSqlFilter.Filter(this._dataCollection, filterText);

                DataGrid.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }
        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only the Return key triggers a reload, so typing does not filter on every
                // keystroke.
                if (this._dataCollection != null && e.Key == Key.Return)
                {
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Steps, in order: assign the full collection, note the current sort column and direction
        /// and the selected record, filter by the search text, select the noted record again if it
        /// survived the filter, then reapply the noted sort. For example, if the selected row no
        /// longer matches the text, it is left unselected.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (this._dataCollection != null)
            {
                DataGridControls.AssignDataToDataGrid(this.DataGrid, _dataCollection.HireStatusCollection);

                // The sort is read before the filter replaces the item source, and it is restored
                // at the end to override the Name default that FilterDataGrid adds.
                var sort = DataGrid.GetDataGridSortColumn();
                var direction = DataGrid.GetDataGridSortDirection();

                _selected = DataGrid.SelectedItem;
                this.FilterDataGrid(this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }

                this.DataGrid.SortDataGrid(sort, direction);
            }
        }

        /// <summary>
        /// Columns come from the configured status column list. The initial view is the full
        /// collection sorted by Name ascending.
        /// </summary>
        private void InitializeDatagrid()
        {
            this.DataGrid.Columns.Clear();
            this.DataGrid.RenderDataGridColumns(_dataCollection.Configuration.StatusColumns, true, 0);
            DataGridControls.AssignDataToDataGrid(this.DataGrid, this._dataCollection.HireStatusCollection);
            this.DataGrid.SortDataGrid("Name", ListSortDirection.Ascending);
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Shows the selection count text while something is selected and clears it
                // otherwise.
                if (this._dataCollection != null && this.DataGrid.SelectedItem != null)
                {
                    this.SetSelectedTextes(this.DataGrid.SelectedItems.Count);
                }
                else
                {
                    this.ResetSelectedTextes();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SetSelectedTextes(int count)
        {
            // Yields the translated "FormSelected" text, a space and the count, e.g. the
            // translation followed by 3 for three rows.
            this.TextBlockSelectedAmount.Text = string.Format("{0} {1}", this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), count);
        }

        private void ResetSelectedTextes()
        {
            this.TextBlockSelectedAmount.Text = string.Empty;
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Edit runs only when the element under the pointer lies inside a grid row, so
                // double-clicks on headers or empty space do nothing.
                IInputElement target = e.MouseDevice.DirectlyOver;
                if (target != null && target is FrameworkElement && ((FrameworkElement)target).FindAncestor<DataGridRow>() != null)
                {
                    this.CommandEdit.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sets the selection directly, without reloading or filtering, so the record only shows as
        /// selected if the current grid items contain it.
        /// </summary>
        public void SelectHireStatus(HireStatus hireStatus)
        {
            this.DataGrid.SelectedItem = hireStatus;
        }
    }
}
