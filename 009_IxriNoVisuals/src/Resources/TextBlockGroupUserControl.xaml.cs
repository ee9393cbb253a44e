/*
 * A WPF control that shows the text block groups of a shared DataCollection in a data grid and
 * lets the user create, edit, delete, duplicate, search and reset the search filter. After
 * construction, Initialize must be called; it stores the owner window and data, wires routed
 * commands to ribbon buttons, key gestures and a context menu, builds the grid columns, hooks the
 * search box, translates labels and creates the sync-log object used for edit locks. Commands that
 * change data re-render the grid through ReRenderDataGrid, which reloads the list, reapplies the
 * search text and restores the selection and sort. Changed objects are queued in
 * DataCollection.Storables, and deletions and duplicates also write history entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for TextBlockGroupUserControl.xaml
    /// </summary>
    public partial class TextBlockGroupUserControl : IInactiveCommandHolder
    {
        /// <summary>
        /// Name-to-command map filled by HandleCommandBindings with the keys "CommandNew",
        /// "CommandEdit", "CommandRemove", "CommandDuplicate", "Find", "ResetFilter" and
        /// "CommandSearch"; the context menu receives this same dictionary.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so HandleCommandBindings, and therefore
        /// Initialize, can run only once per instance.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        #region Initializer & Variables

        /// <summary>
        /// Window set as owner of the handler dialogs and of the delete confirmation.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Created at the end of Initialize; EditExecuted uses it to check, take and release the
        /// edit lock on a group.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// While true, FilterDataGrid leaves the grid untouched; ResetFilterExecuted raises it
        /// around clearing the search text.
        /// </summary>
        private bool _lockFilter = false;
        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Holds the grid selection across the ItemsSource replacement in ReRenderDataGrid.
        /// </summary>
        private object _selected;
        #endregion

        #region Commands
        /// <summary>
        /// Each command is bound to a handler in HandleCommandBindings; they are public so other
        /// code can execute them.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        #region Commandholder

        /// <summary>
        /// Required by IInactiveCommandHolder; it starts empty and is not written in this class.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        #endregion

        /// <summary>
        /// Each command gets a CommandBinding on this control and an entry in the map, and most
        /// also get a ribbon button and a key gesture. Find, Search and ResetFilter bindings have
        /// no CanExecute handler, so WPF treats them as always executable.
        /// </summary>
        void HandleCommandBindings()
        {
            #region New

            CommandBinding newCommandBinding = new CommandBinding(CommandNew,
                delegate(object o, ExecutedRoutedEventArgs e) { NewExecuted(o, e); },
                delegate(object o, CanExecuteRoutedEventArgs e) { CanCreate(o, e); });
            CommandBindings.Add(newCommandBinding);
            _commandCollection.Add("CommandNew", this.CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Controller.Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            #endregion

            #region Edit

            CommandBinding editCommandBinding = new CommandBinding(CommandEdit,
                delegate(object o, ExecutedRoutedEventArgs e) { EditExecuted(o, e); },
                delegate(object o, CanExecuteRoutedEventArgs e) { CanEdit(o, e); });
            CommandBindings.Add(editCommandBinding);
            _commandCollection.Add("CommandEdit", this.CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Controller.Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            #endregion

            #region Remove

            CommandBinding removeCommandBinding = new CommandBinding(CommandRemove,
                delegate(object o, ExecutedRoutedEventArgs e) { RemoveExecuted(o, e); },
                delegate(object o, CanExecuteRoutedEventArgs e) { CanDelete(o, e); });
            CommandBindings.Add(removeCommandBinding);
            Ribbon.DeleteButton.Command = CommandRemove;
            // Unlike the other gestures, Delete is registered on the grid rather than on the whole
            // control, with no modifier keys.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", this.CommandRemove);

            #endregion

            #region Copy

            CommandBinding DuplicateCommandBinding = new CommandBinding(CommandDuplicate,
                delegate(object o, ExecutedRoutedEventArgs e) { DuplicateExecuted(o, e); },
                delegate(object o, CanExecuteRoutedEventArgs e) { CanCopy(o, e); });
            CommandBindings.Add(DuplicateCommandBinding);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", this.CommandDuplicate);

            #endregion

            #region Find/Search

            CommandBinding HandleFindCommandBinding = new CommandBinding(CommandFind,
                delegate(object o, ExecutedRoutedEventArgs e) { FindExecuted(o, e); });
            CommandBindings.Add(HandleFindCommandBinding);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", this.CommandFind);

            CommandBinding resetFilterFindCommandBinding = new CommandBinding(CommandResetFilter,
                delegate(object o, ExecutedRoutedEventArgs e) { ResetFilterExecuted(o, e); });
            CommandBindings.Add(resetFilterFindCommandBinding);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;

            _commandCollection.Add("ResetFilter", this.CommandResetFilter);

            // Built after every other map entry exists but before CommandSearch is added below.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);


            CommandBinding searchCommandBinding = new CommandBinding(CommandSearch,
                delegate(object o, ExecutedRoutedEventArgs e) { SearchExecuted(o, e); });
            CommandBindings.Add(searchCommandBinding);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", this.CommandSearch);

            #endregion

            // Runs after every binding has been added to CommandBindings.
            CommandController.EnableVisibilityCommandHandling(this);
        }

        /// <summary>
        /// Creation needs only the CREATE right; no selection is required.
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCKGROUP", "CREATE");
        }

        /// <summary>
        /// Editing needs exactly one selected row plus the EDIT right, because EditExecuted opens
        /// one dialog for SelectedItem.
        /// </summary>
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DataGrid.SelectedItems.Count == 1) && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "TEXTBLOCKGROUP", "EDIT");
        }

        /// <summary>
        /// Duplicating checks the CREATE right, since it produces a new object, and requires
        /// exactly one selected row.
        /// </summary>
        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DataGrid.SelectedItems.Count == 1) && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "TEXTBLOCKGROUP", "CREATE");
        }

        /// <summary>
        /// Deleting works on one or more selected rows, so the count check is &gt;= 1 rather than
        /// == 1.
        /// </summary>
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DataGrid.SelectedItems.Count >= 1) && UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "TEXTBLOCKGROUP", "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                "TEXTBLOCKGROUP", "READ");
        }

        /// <summary>
        /// The IsEnabled check repeats the CanCreate result that WPF reflects in the button bound
        /// to this command. The grid is re-rendered only when the dialog reports Saved, so
        /// cancelling leaves it as it was.
        /// </summary>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.NewButton.IsEnabled)
                {
                    TextBlockGroupHandler newTextBlockGroup = new TextBlockGroupHandler(_dataCollection)
                    {
                        Owner = _owner
                    };
                    newTextBlockGroup.ShowDialog();

                    if (newTextBlockGroup.Saved)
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
        /// The defaulted argument allows direct calls without event data. If another session
        /// already holds the lock, the dialog opens read-only with a translated notice; otherwise
        /// this control takes the lock. lockedForEdit makes the finally block release only a lock
        /// taken here, and it does so even when the dialog throws.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            TextBlockGroup textBlockGroup = (TextBlockGroup)DataGrid.SelectedItem;
            bool lockedForEdit = false;

            try
            {
                if (Ribbon.EditButton.IsEnabled && (textBlockGroup != null))
                {
                    TextBlockGroupHandler editTextBlockGroup = new TextBlockGroupHandler(_dataCollection, textBlockGroup);
                    editTextBlockGroup.Owner = _owner;

                    if (_syncLogDao.ObjectIsLocked(textBlockGroup))
                    {
                        editTextBlockGroup.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(textBlockGroup);
                        lockedForEdit = true;
                    }
                    
                    editTextBlockGroup.ShowDialog();

                    if (editTextBlockGroup.Saved)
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
                if (lockedForEdit)
                {
                    _syncLogDao.ReleaseObject(textBlockGroup);
                }
            }
        }

        /// <summary>
        /// One confirmation covers the whole selection. Each selected group still in
        /// TextBlockGroups gets a history entry, is removed from the list, flagged IsDeleted and
        /// queued in Storables so the deletion is persisted; items not in the list are skipped. The
        /// grid is re-rendered once, after the loop.
        /// </summary>
        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "TextBlockGroup") == MessageBoxResult.OK)
                    {
                        for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                        {
                            if (_dataCollection.TextBlockGroups.Contains((TextBlockGroup)DataGrid.SelectedItems[i]))
                            {
                                // HistoryHandler
                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.TextBlockGroup, (TextBlockGroup)DataGrid.SelectedItems[i]);

                                // Remove Element
                                _dataCollection.TextBlockGroups.Remove((TextBlockGroup)DataGrid.SelectedItems[i]);
                                ((TextBlockGroup)DataGrid.SelectedItems[i]).IsDeleted = true;
                                _dataCollection.Storables.Enqueue((TextBlockGroup)DataGrid.SelectedItems[i]);
                            }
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

        /// <summary>
        /// The copy starts loaded, not stored and unchanged, and receives the original's data
        /// through Clone. The creator and modifier hashes are set to the current user after
        /// cloning, so they replace whatever Clone copied. The copy is queued for storage, added to
        /// the list, and linked to the original in history. The finally block stops the splash
        /// screen whether or not the duplication succeeded.
        /// </summary>
        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));

                    TextBlockGroup originalElement = DataGrid.SelectedItem as TextBlockGroup;
                    TextBlockGroup duplicatedElement = new TextBlockGroup();
                    duplicatedElement.IsLoaded = true;
                    duplicatedElement.IsStored = false;
                    duplicatedElement.HasChanged = false;
                    originalElement.Clone(ref duplicatedElement);
                    duplicatedElement.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    duplicatedElement.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    _dataCollection.Storables.Enqueue(duplicatedElement);
                    _dataCollection.TextBlockGroups.Add(duplicatedElement);

                    HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.TextBlockGroup, originalElement, duplicatedElement);

                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Only moves keyboard focus to the ribbon search box; filtering happens later, on Enter or
        /// through CommandSearch.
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
        /// Re-rendering reapplies the current search text, so this is the explicit filter action.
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
        /// _lockFilter stays true while the text is cleared and focused, so no filtering runs in
        /// between; ReRenderDataGrid then runs once with the empty filter.
        /// </summary>
        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.ResetButton.IsEnabled)
                {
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


        #region Initializer & DataGrid

        /// <summary>
        /// Only builds the XAML tree; Initialize must follow before any command or data is usable.
        /// </summary>
        public TextBlockGroupUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fields are set first because HandleCommandBindings passes _dataCollection to the context
        /// menu, and the grid, filter and translations all read it.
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
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            Ribbon.TranslateControls(_dataCollection, translator.TranslateCode("TextBlockGroups"));
            // Text for the label shown when the grid has no rows.
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        /// <summary>
        /// Filtering is triggered by the Enter key in the search box, not by each keystroke.
        /// </summary>
        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>
        /// ItemsSource is cleared before the filtered result is assigned. The Name-ascending sort
        /// description added here is a default; ReRenderDataGrid then applies the sort that was
        /// active before.
        /// </summary>
        private void FilterDataGrid(string filterText)
        {
            if (!_lockFilter)
            {
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = TextBlockGroupSqlFilter.Filter(_dataCollection, filterText);

                DataGrid.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }
        }

        /// <summary>
        /// Only Return re-renders; other keys just edit the search text.
        /// </summary>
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

        /// <summary>
        /// Trace: the full TextBlockGroups list is assigned, the current sort column and direction
        /// are read, the selection is saved, and FilterDataGrid replaces ItemsSource with the
        /// filtered result. The saved item is reselected only if it is still among the filtered
        /// rows, and the saved sort is reapplied last. For example, a grid sorted descending on
        /// some column with group A selected, after a search A matches, comes back with the same
        /// descending order and A still selected.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.TextBlockGroups);
                string sortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);

                _selected = DataGrid.SelectedItem;
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                if (_selected != null)
                {
                    if (DataGrid.Items.Contains(_selected))
                    {
                        DataGrid.SelectedItem = _selected;
                    }
                }

                DataGridFactory.SortDataGrid(DataGrid, sortColumn, sortDirection);
            }
        }

        /// <summary>
        /// Columns come from the configuration's TextBlockGroupColumns, and the first display is
        /// sorted by Name ascending.
        /// </summary>
        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.TextBlockGroupColumns, true);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.TextBlockGroups);
            DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }

        /// <summary>
        /// Shows the translated "FormSelected" text followed by the number of selected rows, or
        /// clears it when nothing is selected.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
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

        private void SetSelectedTextes(int count)
        {
            TextBlockSelectedAmount.Text = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {count}";
        }

        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = "";
        }

        #endregion

        /// <summary>
        /// Edit opens only when the element under the mouse lies inside a DataGridRow, so
        /// double-clicks on headers or empty grid space are ignored. With a null target, WPF routes
        /// the command from the focused element, and CanEdit still decides whether it runs.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement source = e.MouseDevice.DirectlyOver;

                if (source != null && source is FrameworkElement)
                {
                    if (((FrameworkElement)source).FindAncestor<DataGridRow>() != null)
                    {
                        CommandEdit.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Lets other views select a given group directly; the grid is not re-rendered.
        /// </summary>
        public void SelectTextBlockGroup(TextBlockGroup textBlockGroup)
        {
            DataGrid.SelectedItem = textBlockGroup;
        }
    }

}
