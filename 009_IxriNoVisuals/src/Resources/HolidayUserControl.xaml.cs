/*
 * Shows the holiday records of a shared DataCollection in a data grid, with ribbon buttons, key
 * gestures and a context menu that create, edit, duplicate, delete, search and clear the search.
 * Initialize must run once after construction: it binds routed commands to handlers whose
 * CanExecute checks combine the grid's selection count with the current user's Holiday rights,
 * then fills the grid, hooks the search box and creates the lock data access object. Each
 * successful change ends in ReRenderDataGrid, which reloads all holidays, applies the search text,
 * and restores the selection and the sort order. Editing locks the record through the
 * synchronizing log, so a second editor gets a read-only form.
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
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für HolidayUserControl.xaml
    /// </summary>
    public partial class HolidayUserControl : UserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Window that owns every dialog opened from here (create/edit forms and the delete
        /// confirmation); it stays null until Initialize runs.
        /// </summary>
        private Window _owner = null;
        /// <summary>
        /// Shared data source holding the holidays, configuration, translations and current user;
        /// the handlers that reach ReRenderDataGrid or the search box skip their work while it is
        /// null.
        /// </summary>
        private DataCollection _dataCollection = null;
        private ThreadUtilities _threadUtilities = null;
        /// <summary>
        /// Created as the last step of Initialize and used only by EditExecuted to test, take and
        /// release the lock on a holiday.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao = null;
        /// <summary>
        /// True only while ResetFilterExecuted clears the search text; FilterDataGrid does nothing
        /// while it is set.
        /// </summary>
        private bool _lockFilter = false;
        /// <summary>
        /// Selection remembered across the ItemsSource swap in ReRenderDataGrid, so the same
        /// holiday can be reselected if the filter still shows it.
        /// </summary>
        private object _selected = null;

        /// <summary>
        /// Commands keyed by name and handed to the context menu; because Dictionary.Add throws on
        /// a duplicate key, a second call of HandleCommandBindings raises an ArgumentException.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public Dictionary<string, RoutedCommand> CommandCollection => _commandCollection;

        /// <summary>
        /// Commands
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
        ResourcesContextMenu _contextMenu = null;

        /// <summary>
        /// Required by IInactiveCommandHolder; this class only starts it as an empty list.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        /// <summary>
        /// Binds each command to its Executed and CanExecute handlers, assigns it to its ribbon
        /// button, registers a key gesture and records it by name. Find, search and the filter
        /// reset have no CanExecute handler, so they are always executable.
        /// </summary>
        private void HandleCommandBindings()
        {
            #region Create
            // New needs only the CREATE right and no selection.
            CommandBinding commandBindingNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            this.CommandBindings.Add(commandBindingNew);
            _commandCollection.Add("CommandNew", CommandNew);

            Ribbon.NewButton.Command = CommandNew;
            Controller.Auxiliaries
                      .AddKeyGesture(this, Key.N, CommandNew);
            #endregion

            #region Edit
            // Edit needs exactly one selected row; see CanEdit.
            CommandBinding commandBindingEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(commandBindingEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);

            Ribbon.EditButton.Command = CommandEdit;
            Controller.Auxiliaries
                      .AddKeyGesture(this, Key.E, CommandEdit);
            #endregion

            #region Delete
            CommandBinding commandBindingRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            this.CommandBindings.Add(commandBindingRemove);


            Ribbon.DeleteButton.Command = CommandRemove;
            // The Delete gesture is registered on the grid with no modifier rather than on the
            // whole control, so the plain Delete key removes rows only while the grid has focus,
            // not while typing in the search box.
            Controller.Auxiliaries
                      .AddKeyGesture(this.DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);
            #endregion

            #region Copy
            // Duplication is gated by CREATE, because it adds a new holiday.
            CommandBinding commandBindingDuplication = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            this.CommandBindings.Add(commandBindingDuplication);

            Ribbon.CopyButton.Command = CommandDuplicate;
            Controller.Auxiliaries
                      .AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);
            #endregion

            #region Find
            // Find has no ribbon button; it is reached by its key gesture and the context menu.
            CommandBinding commandBindingFind = new CommandBinding(CommandFind, FindExecuted);
            this.CommandBindings.Add(commandBindingFind);

            Controller.Auxiliaries
                      .AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);
            #endregion

            #region Reset
            CommandBinding commandBindinResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            this.CommandBindings.Add(commandBindinResetFilter);

            Controller.Auxiliaries
                      .AddKeyGesture(this, Key.R, CommandResetFilter);

            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);
            #endregion

            #region ContextMenu
            // The menu gets the command dictionary as it stands at this point, after the New,
            // Edit, Remove, Duplicate, Find and ResetFilter entries and before CommandSearch is
            // added below.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);

            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);
            #endregion

            #region Search
            CommandBinding commandBindingSearch = new CommandBinding(CommandSearch, SearchExecuted);
            this.CommandBindings.Add(commandBindingSearch);

            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);
            #endregion

            // Needs to be called after all Bindings have been handled
            DataWarehouse.Controller.CommandController.EnableVisibilityCommandHandling(this);
        }

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // The right check takes the configuration, the user's combined rights bit mask, the
            // Holiday container and the action code; the CREATE result alone decides this.
            e.CanExecute = DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                           _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                           UserRightContainer.Holiday,
                                                                           "CREATE");
        }
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exactly one row, so that EditExecuted's single SelectedItem is unambiguous; with two
            // rows selected, Edit is disabled even when the user holds the EDIT right.
            e.CanExecute = DataGrid.SelectedItems.Count == 1
                        && DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                           _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                           UserRightContainer.Holiday,
                                                                           "EDIT");
        }
        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same one-row rule as editing, because only SelectedItem is cloned; the right checked
            // is CREATE, not EDIT.
            e.CanExecute = DataGrid.SelectedItems.Count == 1
                        && DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                           _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                           UserRightContainer.Holiday,
                                                                           "CREATE");
        }
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any number of selected rows above zero, since RemoveExecuted loops over all
            // SelectedItems.
            e.CanExecute = DataGrid.SelectedItems.Count > 0
                       && DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                          _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                          UserRightContainer.Holiday,
                                                                          "DELETE");
        }
        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataWarehouse.Controller.UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                           _dataCollection.CurrentUser.CombinedRightsBitMask,
                                                                           UserRightContainer.Holiday,
                                                                           "READ");
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Key gestures reach this handler as well as the button, so the button's enabled
                // state, which follows this command's CanExecute, is checked again here.
                if (Ribbon.NewButton.IsEnabled)
                {
                    HolidayHandler creationForm = new HolidayHandler(_dataCollection)
                    {
                        Owner = _owner
                    };

                    creationForm.ShowDialog();

                    // The grid is rebuilt only when the dialog reports a save; a cancelled form
                    // leaves it untouched.
                    if (creationForm.Saved)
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

        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // Read before the try so that the finally block can release the lock on the same
            // object.
            Holiday holiday = (Holiday)DataGrid.SelectedItem;
            // Marks whether this call took the lock; only then does the finally block release it,
            // so a lock held by someone else is never released from here.
            bool lockedByUser = false;

            try
            {
                if (Ribbon.EditButton.IsEnabled && holiday != null)
                {
                    HolidayHandler editForm = new HolidayHandler(_dataCollection,
                                                            holiday)
                    {
                        Owner = _owner
                    };

                    // If another session holds the lock, the form still opens but read-only, with
                    // the translated "object locked" notice; otherwise this session takes the
                    // lock.
                    if (_syncLogDao.ObjectIsLocked(holiday))
                    {
                        editForm.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(holiday);
                        lockedByUser = true;
                    }

                    editForm.ShowDialog();

                    if (editForm.Saved)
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
                // The finally block also runs when the dialog or the re-render throws, so a lock
                // taken above is released even after a logged exception.
                if (lockedByUser)
                {
                    _syncLogDao.ReleaseObject(holiday);
                }
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Deletion goes ahead only if the button is enabled, a row is selected and the
                // user answers OK in the delete confirmation dialog.
                if (Ribbon.DeleteButton.IsEnabled
                 && DataGrid.SelectedItem != null
                 && PopupControls.DialogueDeleteObject(_owner,
                                                       _dataCollection.Configuration,
                                                       "Holiday") == MessageBoxResult.OK)
                {
                    foreach (Holiday selected in DataGrid.SelectedItems)
                    {
                        // Items no longer in the collection are skipped, so a holiday that is
                        // already removed gets no second history entry or store call.
                        if (_dataCollection.Holidays.Contains(selected))
                        {
                            // The history entry is written while the holiday is still in the
                            // collection, then it is removed, flagged as deleted and passed to the
                            // storing processor so the flag is persisted.
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Holiday, selected);

                            _dataCollection.Holidays.Remove(selected);
                            selected.IsDeleted = true;
                            StoringProcessor.HandleStorable(selected);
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

        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.CopyButton.IsEnabled
                 && DataGrid.SelectedItem != null)
                {
                    // The loading splash stays up during the clone; the finally block stops it on
                    // success, failure and also when the gate above was not met.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                    SplashScreenFactory.SetCurrentStateInfo($"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate")}");

                    Holiday original = DataGrid.SelectedItem as Holiday;

                    // The clone starts out loaded, not stored and unchanged, so the storables
                    // queue treats it as a new record rather than an update of the original.
                    Holiday clone = new Holiday
                    {
                        IsLoaded = true,
                        IsStored = false,
                        HasChanged = false
                    };

                    // Clone fills the clone from the original; afterwards both creator and last
                    // modifier are set to the current user, so the copy does not keep the
                    // original's authorship.
                    original.Clone(ref clone);
                    clone.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    clone.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    // Queued for storage and added to the in-memory list at once, so the next
                    // re-render already shows the copy before it is persisted.
                    _dataCollection.Storables.Enqueue(clone);
                    _dataCollection.Holidays.Add(clone);

                    // The history entry links the original and the clone.
                    HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Holiday, original, clone);

                    ReRenderDataGrid();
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
                // Find only moves keyboard focus to the ribbon search box; the filtering itself
                // happens on Return or through the search command.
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
                // The search button and the Return key both end in ReRenderDataGrid, which reads
                // the current search box text.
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
                    // While the flag is set, FilterDataGrid skips any filtering triggered during
                    // the clear; the single re-render afterwards then runs with an empty filter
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

        /// <summary>
        /// Only builds the XAML tree; commands, grid and translations stay unset until Initialize
        /// is called.
        /// </summary>
        public HolidayUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starting point, release point for Initialization
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="dataCollection"></param>
        /// <param name="threadUtilities"></param>
        public void Initialize(Window owner,
                               DataCollection dataCollection,
                               ThreadUtilities threadUtilities)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;

            // The order matters: command bindings come first because the context menu built there
            // is attached to the grid before its columns and data are set; the lock data access
            // object is created last and is used only once commands are executed.
            HandleCommandBindings();
            InitializeDatagrid();
            InitializeFilter();
            TranslateControls();
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        private void TranslateControls()
        {
            // The ribbon gets the translated "Holiday" caption, and the empty-grid label gets its
            // translated text.
            Controller.ControlTranslator translator = Controller.ControlTranslator.Instance(_dataCollection);

            Ribbon.TranslateControls(_dataCollection, translator.TranslateCode("Holiday"));

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        /// <summary>
        /// Subscribe all necessary UserControls that need filter behavior
        /// </summary>
        private void InitializeFilter()
        {
            // Only the KeyDown handler is hooked, so typing alone does not filter; the grid
            // updates on Return.
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>
        /// Filter UserControl Caller
        /// </summary>
        /// <param name="filterText"></param>
        private void FilterDataGrid(string filterText)
        {
            // Setting ItemsSource to null first forces the grid to drop the previous source before
            // the filtered result from HolidaySqlFilter is bound.
            if (!_lockFilter)
            {
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = HolidaySqlFilter.Filter(_dataCollection, filterText);
            }
        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Return triggers a re-render; every other key just edits the search text.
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
        /// User Control specific datagridrendercall
        /// </summary>
        public void ReRenderDataGrid()
        {
            // Full sequence: bind all holidays, capture the current sort column and direction,
            // remember the selection, apply the search filter, reselect, then sort again. For
            // example, with holiday A selected and a search text that excludes A, A is missing
            // from the filtered Items, so the grid ends with no selection.
            if (_dataCollection != null)
            {
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Holidays);
                string lastSortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
                System.ComponentModel.ListSortDirection lastSortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);

                _selected = DataGrid.SelectedItem;

                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                // Reselection happens only if the remembered holiday is still among the filtered
                // items; otherwise the grid keeps whatever selection the new source gives it.
                if (_selected != null
                 && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }

                // Needs to be last action - Microsoft issue
                // https://docs.microsoft.com/en-us/dotnet/desktop/wpf/controls/how-to-sort-the-items-in-a-datagrid?view=netframeworkdesktop-4.8
                DataGridFactory.SortDataGrid(DataGrid, lastSortColumn, lastSortDirection);
            }
        }

        private void InitializeDatagrid()
        {
            // Columns are cleared before they are rendered from the configured HolidayColumns
            // list, so a repeated call does not add duplicate columns.
            DataGrid.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGrid,
                                                   _dataCollection.Configuration.HolidayColumns);

            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Holidays);

            // The initial sort is by the "Name" column; later re-renders keep whatever column and
            // direction the user chose.
            DataGridFactory.SortDataGrid(DataGrid, "Name");
        }

        /// <summary>
        /// Set texts in footer
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With something selected, the footer shows the translated "FormSelected" text
                // followed by the count, for example the translation plus " 3" for three rows;
                // with no selection or no data collection it is cleared.
                if (_dataCollection != null
                 && DataGrid.SelectedItem != null)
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
                // The element under the mouse must be a FrameworkElement inside a DataGridRow, so
                // double-clicking a header, scrollbar or empty area does not start an edit.
                IInputElement element = e.MouseDevice.DirectlyOver;
                if (element != null &&
                    element is FrameworkElement &&
                    ((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
                {
                    // Runs the edit command directly; EditExecuted still applies its own check of
                    // the edit button and the selected item.
                    CommandEdit.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sets the grid's SelectedItem directly; the filter and the sort are left unchanged.
        /// </summary>
        public void SelectHoliday(Holiday holiday)
        {
            DataGrid.SelectedItem = holiday;
        }
    }
}
