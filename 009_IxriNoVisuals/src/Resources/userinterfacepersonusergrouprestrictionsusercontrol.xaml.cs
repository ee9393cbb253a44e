/*
 * Shows the stored UserInterfacePersonUserGroupRestriction records in a DataGrid. It wires ribbon
 * buttons, key gestures and a context menu to routed commands that create, edit, delete,
 * duplicate, search and reset the filter. Initialize must run once after construction: it stores
 * the owner window and DataCollection, registers the commands, renders the columns, hooks the
 * search box and then creates the lock data access object. The CanExecute handlers check a right
 * in the current user's combined rights mask, and edit, duplicate and delete also check the grid
 * selection count. Changes go through a modal handler dialog, StoringProcessor and history
 * records, after which ReRenderDataGrid reloads the collection and FilterDataGrid applies the
 * group combo box and the search text unless _lockFilter is set.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for UserInterfacePersonUserGroupRestrictionsUserControl.xaml
    /// </summary>

    public partial class UserInterfacePersonUserGroupRestrictionsUserControl : UserControl, IInactiveCommandHolder
    {

        #region properties

        /// <summary>
        /// Owner window for the handler dialogs and the delete confirmation; only Initialize sets
        /// it.
        /// </summary>
        private Window _owner;

        /// <summary>
        /// Shared data: configuration, translations, current user and the restriction collection
        /// that the grid shows and the commands change. It is null until Initialize, which is why
        /// the search and render paths test it.
        /// </summary>
        private DataCollection _dataCollection;

        private ThreadUtilities _threadUtilities;

        #region DataAccess

        /// <summary>
        /// Created at the end of Initialize; EditExecuted uses it to test, take and release the
        /// edit lock on a record.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;

        #endregion

        /// <summary>
        /// While true, FilterDataGrid returns without touching the grid; ResetFilterExecuted sets
        /// it while it clears the search text.
        /// </summary>
        private bool _lockFilter;

        private ResourcesContextMenu _contextMenu;

        /// <summary>
        /// Commands by name, handed to ResourcesContextMenu. Dictionary.Add throws on a repeated
        /// key, so HandleCommandBindings can run only once per instance.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        /// <summary>
        /// Public fields; each gets its CommandBinding, ribbon button and gesture in
        /// HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();

        public RoutedCommand CommandEdit = new RoutedCommand();

        public RoutedCommand CommandRemove = new RoutedCommand();

        public RoutedCommand CommandDuplicate = new RoutedCommand();

        public RoutedCommand CommandFind = new RoutedCommand();

        public RoutedCommand CommandSearch = new RoutedCommand();

        public RoutedCommand CommandResetFilter = new RoutedCommand();

        private object _selected;

        public Dictionary<string, RoutedCommand> CommandCollection => _commandCollection;

        #endregion

        #region initialization

        /// <summary>
        /// For each command it creates a CommandBinding, whose CanExecute handler decides
        /// enablement, sets the ribbon button's Command, adds a key gesture through
        /// Auxiliaries.AddKeyGesture where one exists, and adds an entry to _commandCollection. It
        /// reads _dataCollection for the context menu, so Initialize sets the fields before calling
        /// it.
        /// </summary>
        private void HandleCommandBindings()
        {
            #region create button

            CommandBinding cmdNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            this.CommandBindings.Add(cmdNew);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Controller.Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);
            #endregion

            #region edit button

            CommandBinding cmdEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(cmdEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Controller.Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);
            #endregion

            #region remove button

            CommandBinding cmdRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            this.CommandBindings.Add(cmdRemove);
            Ribbon.DeleteButton.Command = CommandRemove;
            // Unlike the letter gestures, which go on the whole control, the Delete gesture is
            // attached to DataGrid and uses no modifier key.
            Controller.Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);
            #endregion

            #region duplicate button

            CommandBinding cmdDuplicate = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            this.CommandBindings.Add(cmdDuplicate);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Controller.Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);
            #endregion

            #region filter icon

            // Find, reset and search have no CanExecute handler, so no user right or selection
            // check gates them here.
            CommandBinding cmdFind = new CommandBinding(CommandFind, FindExecuted);
            this.CommandBindings.Add(cmdFind);

            Controller.Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);
            #endregion

            #region reset button

            CommandBinding cmdResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            this.CommandBindings.Add(cmdResetFilter);
            Controller.Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            #endregion

            #region ContextMenu
            this._contextMenu = new ResourcesContextMenu(this._dataCollection, _commandCollection);
            // The menu is set on the grid, so it opens on a right-click over the grid and shares
            // the dictionary of routed commands.
            DataGrid.ContextMenu = this._contextMenu.GetContextMenu(this);
            #endregion

            #region search buttons

            CommandBinding cmdSearch = new CommandBinding(CommandSearch, SearchExecuted);
            this.CommandBindings.Add(cmdSearch);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);
            #endregion

            // Runs last, after every binding above is registered and every ribbon button has its
            // command.
            CommandController.EnableVisibilityCommandHandling(this);
        }

        #region CanExecute

        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        /// <summary>
        /// Can the object create.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Checks the CREATE right for the restriction type against the current user's combined
            // rights mask; creating needs no selection.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.UserInterfacePersonUserGroupRestriction, "CREATE");
        }


        /// <summary>
        /// can the object be exported.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.UserInterfacePersonUserGroupRestriction, "EXPORT");
        }

        /// <summary>
        /// Can the object be edited.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs exactly one selected row: with 0 or 2 rows selected, Edit stays disabled
            // whatever rights the user has.
            e.CanExecute = (DataGrid.SelectedItems.Count == 1) && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.UserInterfacePersonUserGroupRestriction, "EDIT");
        }

        /// <summary>
        /// cna the object be copied.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicate is checked against the CREATE right, not a separate copy right, and needs
            // exactly one selected row.
            e.CanExecute = (DataGrid.SelectedItems.Count == 1) && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.UserInterfacePersonUserGroupRestriction, "CREATE");
        }

        /// <summary>
        /// can the object be deleted.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any positive selection count qualifies, so several rows can be removed at once when
            // the DELETE right is present.
            e.CanExecute = (DataGrid.SelectedItems.Count > 0) && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.UserInterfacePersonUserGroupRestriction, "DELETE");
        }

        /// <summary>
        /// Can the object be read.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.UserInterfacePersonUserGroupRestriction, "READ");
        }

        #endregion

        #region Executed

        /// <summary>
        /// Create object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Also requires the ribbon button to be enabled, so no route into this handler
                // creates while the button is disabled.
                if (Ribbon.NewButton.IsEnabled)
                {
                    // The handler gets no record, and the modal ShowDialog blocks until the dialog
                    // closes.
                    Handler.UserInterfacePersonUserGroupRestrictionHandler _handler = new Handler.UserInterfacePersonUserGroupRestrictionHandler(_dataCollection) { Owner = this._owner };
                    _handler.ShowDialog();
                    // The grid is rebuilt only when the dialog reports a save; a cancelled dialog
                    // leaves it as it is.
                    if (_handler.Saved)
                    {
                        this.ReRenderDataGrid();
                    }
                }
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// edit object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // The selection is read before the try block; e defaults to null and is never read, so
            // the method can also be called directly.
            UserInterfacePersonUserGroupRestriction _UserInterfacePersonUserGroupRestriction = (UserInterfacePersonUserGroupRestriction)DataGrid.SelectedItem;
            // Becomes true only when this call takes the lock, so the finally block releases only
            // a lock that this call holds.
            bool _isObjectLocked = false;

            try
            {
                if (Ribbon.EditButton.IsEnabled && _UserInterfacePersonUserGroupRestriction != null)
                {
                    Handler.UserInterfacePersonUserGroupRestrictionHandler _handler = new Handler.UserInterfacePersonUserGroupRestrictionHandler(_dataCollection, _UserInterfacePersonUserGroupRestriction);
                    _handler.Owner = this._owner;

                    // An already locked record still opens, but read-only and with the translated
                    // locked notice.
                    if (_syncLogDao.ObjectIsLocked(_UserInterfacePersonUserGroupRestriction))
                    {
                        _handler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        // The lock is taken before ShowDialog and is held for the whole time the
                        // dialog stays open.
                        _syncLogDao.LockObject(_UserInterfacePersonUserGroupRestriction);
                        _isObjectLocked = true;
                    }

                    _handler.ShowDialog();
                    if (_handler.Saved)
                    {
                        this.ReRenderDataGrid();
                    }
                }
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Runs after a save, a cancel or an exception, so a lock taken above does not
                // outlive the dialog.
                if (_isObjectLocked)
                {
                    _syncLogDao.ReleaseObject(_UserInterfacePersonUserGroupRestriction);
                }
            }
        }

        /// <summary>
        /// remove object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Ribbon.DeleteButton.IsEnabled && this.DataGrid.SelectedItem != null)
                {
                    // Nothing is removed unless the user answers OK in the confirmation dialog.
                    if (PopupControls.DialogueDeleteObject(_owner, this._dataCollection.Configuration, "UserInterfacePersonUserGroupRestriction") == MessageBoxResult.OK)
                    {
                        for (int i = 0; i < this.DataGrid.SelectedItems.Count; i++)
                        {

                            UserInterfacePersonUserGroupRestriction _UserInterfacePersonUserGroupRestriction = (UserInterfacePersonUserGroupRestriction)this.DataGrid.SelectedItems[i];
                            // Selected rows that are no longer in the collection are skipped, so a
                            // record is not deleted twice.
                            if (_dataCollection.UserInterfacePersonUserGroupRestrictions.Contains(_UserInterfacePersonUserGroupRestriction))
                            {
                                // History is written first, while the record is still in the
                                // collection and not yet flagged.
                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection, IxriNo.DataWarehouse.Models.Enum.HistoryParticipatorType.UserInterfacePersonUserGroupRestriction, _UserInterfacePersonUserGroupRestriction);
                                _dataCollection.UserInterfacePersonUserGroupRestrictions.Remove(_UserInterfacePersonUserGroupRestriction);
                                // After it leaves the in-memory collection, the record is flagged
                                // IsDeleted before StoringProcessor.HandleStorable receives it, so
                                // the storing step sees the deleted state.
                                _UserInterfacePersonUserGroupRestriction.IsDeleted = true;
                                StoringProcessor.HandleStorable(_UserInterfacePersonUserGroupRestriction);
                            }

                        }
                        // One rebuild after the whole loop rather than one per record.
                        this.ReRenderDataGrid();
                    }
                }
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// duplicate object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Ribbon.CopyButton.IsEnabled && this.DataGrid.SelectedItem != null)
                {
                    // The splash screen opens before the copy; the finally block stops it on every
                    // path, including exceptions.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));

                    UserInterfacePersonUserGroupRestriction _sourceObject = DataGrid.SelectedItem as UserInterfacePersonUserGroupRestriction;
                    // The copy starts as a fresh object marked loaded, not stored and unchanged;
                    // Clone then fills it from the source through the ref parameter.
                    UserInterfacePersonUserGroupRestriction _clonedObject = new UserInterfacePersonUserGroupRestriction();
                    _clonedObject.IsLoaded = true;
                    _clonedObject.IsStored = false;
                    _clonedObject.HasChanged = false;
                    _sourceObject.Clone(ref _clonedObject);
                    // The current user becomes both creator and last modifier of the copy, instead
                    // of the source record's users.
                    _clonedObject.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    _clonedObject.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    // The copy goes to StoringProcessor before it joins the collection and before
                    // the history entry that links source and copy.
                    StoringProcessor.HandleStorable(_clonedObject);

                    _dataCollection.UserInterfacePersonUserGroupRestrictions.Add(_clonedObject);
                    SplashScreenFactory.IncrementProgress();
                    HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, IxriNo.DataWarehouse.Models.Enum.HistoryParticipatorType.UserInterfacePersonUserGroupRestriction, _sourceObject, _clonedObject);
                    this.ReRenderDataGrid();
                }
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
            finally
            {

                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// search for object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only moves keyboard focus to the ribbon search box; the grid changes only when a
                // search runs.
                this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Re-renders the datagrid with the current search.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The field is null before Initialize, so a search at that point renders nothing.
                if (_dataCollection != null)
                {
                    this.ReRenderDataGrid();
                }
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// reset filter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.ResetButton.IsEnabled)
                {
                    // The flag makes FilterDataGrid skip any call made while the text is cleared,
                    // so the grid is rebuilt once, by ReRenderDataGrid at the end, with both
                    // filters reset.
                    _lockFilter = true;
                    this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                    this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                    _lockFilter = false;

                    // With no group selected, FilterDataGrid passes a null group to the filter.
                    Ribbon.PersonUserGroupComboBox.SelectedItem = null;

                    ReRenderDataGrid();
                }
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        /// <summary>
        /// Class constructor.
        /// </summary>
        public UserInterfacePersonUserGroupRestrictionsUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            // The fields come first because HandleCommandBindings and InitializeDatagrid read
            // _dataCollection.
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._threadUtilities = threadUtilities;

            // A second call to Initialize would add the same dictionary keys again and throw, so
            // it runs only once per instance.
            this.HandleCommandBindings();
            this.InitializeDatagrid();
            this.InitializeFilter();
            this.TranslateControls();

            // Created after the commands are bound; EditExecuted is the method here that reads it.
            this._syncLogDao = new SynchronizingLogDataAccessObject(this._dataCollection);

            // Fills the ribbon's group filter from the shared PersonUserGroups collection.
            Ribbon.PersonUserGroupComboBox.ItemsSource = _dataCollection.PersonUserGroups;
        }

        /// <summary>
        /// Translate the controls.
        /// </summary>
        private void TranslateControls()
        {
            // The ribbon texts come from the translation code for this resource, and the no-data
            // label comes from the "NoDataFound" translation.
            ControlTranslator _controlTranslator = ControlTranslator.Instance(_dataCollection);

            this.Ribbon.TranslateControls(this._dataCollection, _controlTranslator.TranslateCode("UserInterfacePersonUserGroupRestrictions"));

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        /// <summary>
        /// Initialize the filter.
        /// </summary>
        private void InitializeFilter()
        {
            // Only Return in the search box triggers a rebuild, as TextBoxSearch_KeyDown shows;
            // other keys do not refilter.
            this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += this.TextBoxSearch_KeyDown;
        }

        #endregion

        /// <summary>
        /// Filters the datagrid by the selected user group and the filter text.
        /// </summary>
        private void FilterDataGrid(string filterText)
        {
            if (!this._lockFilter)
            {
                // Cleared first so that the filter result always replaces the grid's items, even
                // when the same collection instance comes back.
                DataGrid.ItemsSource = null;
                // Filters on the selected group, which is null when none is selected, and on the
                // search text; the third argument is always null here.
                DataGrid.ItemsSource = IxriNo.DataWarehouse.Controller.Filter.UserInterfacePersonUserGroupRestrictionFilter.Filter(this._dataCollection, (PersonUserGroup)Ribbon.PersonUserGroupComboBox.SelectedItem, null, filterText);
            }
        }

        /// <summary>
        /// Re-renders the datagrid when return is pressed in the search text box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Reacts to Return only, and only after Initialize has supplied data.
                if (this._dataCollection != null && e.Key == Key.Return)
                {
                    ReRenderDataGrid();
                }
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Assigns the sorted data to the datagrid and applies the filter.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (this._dataCollection != null)
            {
                // Sorts by owner type, then group name, then property. The ?. operators give null
                // keys to records without an ObjectProperty or PersonUserGroup, and the default
                // comparer puts those first. Example: two rows with the same owner type and the
                // groups "A" and "B" come out with "A" first.
                DataGridControls.AssignDataToDataGrid(this.DataGrid, this._dataCollection.UserInterfacePersonUserGroupRestrictions.OrderBy(u => u.ObjectProperty?.OwnerType).ThenBy(u => u.PersonUserGroup?.Name).ThenBy(u => u.ObjectProperty?.Property));
                // When _lockFilter is false, FilterDataGrid then replaces the grid's items with
                // the filter result for the current search text and group.
                FilterDataGrid(this.Ribbon.TextBoxSearchUserControl.Text);
            }
        }

        /// <summary>
        /// Renders the datagrid columns and assigns the data.
        /// </summary>
        private void InitializeDatagrid()
        {
            // Clears the columns before rendering, so a repeated call does not duplicate them.
            this.DataGrid.Columns.Clear();

            DataGridControls.RenderDataGridColumns(this.DataGrid, this._dataCollection.Configuration.UserInterfacePersonUserGroupRestrictionColumns, true);
            // Assigns the collection unsorted and unfiltered; sorting and filtering happen only in
            // ReRenderDataGrid.
            DataGridControls.AssignDataToDataGrid(this.DataGrid, this._dataCollection.UserInterfacePersonUserGroupRestrictions);
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A non-null SelectedItem means at least one row is selected, so the count shown
                // is 1 or more.
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    this.SetSelectedTextes(DataGrid.SelectedItems.Count);
                }
                else
                {
                    // With no selection, or before Initialize, the count text is cleared.
                    this.ResetSelectedTextes();
                }
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sets the text of the TextBlockSelectedAmount-Control
        /// </summary>
        /// <param name="count"></param>
        private void SetSelectedTextes(int count)
        {
            // With 4 rows selected, the text is the "FormSelected" translation followed by a space
            // and 4.
            TextBlockSelectedAmount.Text = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {count}";
        }

        /// <summary>
        /// Resets the text of the TextBlockSelectedAmount-Control
        /// </summary>
        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = "";
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var _position = e.MouseDevice.DirectlyOver;
                // Edit opens only when the double-clicked element has a DataGridRow ancestor, so
                // double-clicks on headers or on empty grid space do nothing.
                if (_position != null && _position is FrameworkElement && (_position as FrameworkElement).FindAncestor<DataGridRow>() != null)
                {
                    // With a null target, WPF routes the command from the element that has
                    // keyboard focus, so CanEdit and the handler's own checks still apply.
                    CommandEdit.Execute(null, null);
                }
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }

        public void SelectUserInterfacePersonUserGroupRestriction(UserInterfacePersonUserGroupRestriction UserInterfacePersonUserGroupRestriction)
        {
            // Setting a different item raises SelectionChanged, which updates the selected count
            // text.
            DataGrid.SelectedItem = UserInterfacePersonUserGroupRestriction;
        }
    }
}
