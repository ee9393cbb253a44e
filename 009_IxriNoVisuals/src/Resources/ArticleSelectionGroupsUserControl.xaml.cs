/*
 * Shows article selection groups in a WPF grid, with a ribbon, a search box and commands to
 * create, edit, delete, duplicate, find, search and reset the filter. Initialize must be called
 * after construction: it stores the shared data collection, builds the command bindings, key
 * gestures and context menu, translates labels, sets up the columns and fills the grid. Every path
 * that changes data or the search text ends in ReRenderDataGrid, which reloads the rows through a
 * SQL filter for the current user and search text while keeping sort order and selection. Each
 * command is enabled by combining the selection count with a user-right check. Editing takes a
 * lock through the synchronizing log and releases it afterwards, while deleting sets IsDeleted,
 * stores the item and writes a history entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Ribbon;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleSelectionGroupsUserControl.xaml
    /// </summary>
    public partial class ArticleSelectionGroupsUserControl : UserControl
    {
        /// <summary>
        /// Window used as owner for the modal handler dialogs and the delete confirmation.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Shared data and configuration set by Initialize; until then ReRenderDataGrid and the
        /// search handlers do nothing.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// While true, FilterDataGrid leaves ItemsSource unchanged; ResetFilterExecuted sets it
        /// around clearing the search box.
        /// </summary>
        private Boolean _lockFilter;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Locks and releases objects while they are edited, and reports whether another holder
        /// already has the lock.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;

        /// <summary>
        /// Public commands, so the ribbon buttons, key gestures and context menu can all target the
        /// same command instances.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();

        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        private ResourcesContextMenu _contextMenu;

        /// <summary>
        /// Starts as an empty list and is not filled anywhere in this control.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        public ArticleSelectionGroupsUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets up the control in a fixed order: the state fields first, then the command
        /// dictionary (HandleCommandBindings adds to it, so it must exist before), then
        /// translations, columns, key handler and the first data load.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;

            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            CommandCollection = new Dictionary<string, RoutedCommand>();

            HandleCommandBindings();
            TranslateControls();

            InitializeDatagrid();
            InitializeFilter();

            // InitializeDatagrid only prepares columns and sorting; this call is what loads the
            // filtered rows.
            ReRenderDataGrid();
        }

        private void TranslateControls()
        {
            var ct = ControlTranslator.Instance(_dataCollection);

            // Passes the translated singular name of the resource so the ribbon can build its own
            // labels from it.
            Ribbon.TranslateControls(_dataCollection, ct.TranslateCode("ArticleSelectionGroup"));

            ct.TranslateToolTipOfImage(Ribbon.ImageInfoNotice, "ToolTipUserSpecificResource");

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        /// <summary>
        /// Maps names to the commands for the context menu; the keys are not uniform ("CommandNew"
        /// next to "Find" and "ResetFilter"), so a lookup must use them exactly as added.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection { get; private set; }

        private void HandleCommandBindings()
        {
            // CommandBinding: CommandNew
            var commandBindingCommandNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            // Each command gets a binding on this control, so its CanExecute handler also enables
            // or disables the ribbon button bound to it.
            CommandBindings.Add(commandBindingCommandNew);
            CommandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            // CommandBinding: CommandEdit
            var commandBindingCommandEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(commandBindingCommandEdit);
            CommandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            // CommandBinding: CommandRemove
            var commandBindingCommandRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(commandBindingCommandRemove); 
            Ribbon.DeleteButton.Command = CommandRemove;
            // The Delete key is bound on the grid alone, so pressing Delete in the search box
            // edits text instead of deleting rows.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            CommandCollection.Add("CommandRemove", CommandRemove);

            // CommandBinding: CommandDuplicate
            var commandBindingCommandDuplicate = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            CommandBindings.Add(commandBindingCommandDuplicate); 
            Ribbon.CopyButton.Command= CommandDuplicate;
            Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            CommandCollection.Add("CommandDuplicate", CommandDuplicate);

            // CommandBinding: CommandFind
            var commandBindingCommandFind = new CommandBinding(CommandFind, FindExecuted);
            CommandBindings.Add(commandBindingCommandFind);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            CommandCollection.Add("Find", CommandFind);

            // CommandBinding: CommandResetFilter
            var commandBindingCommandResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            CommandBindings.Add(commandBindingCommandResetFilter);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            CommandCollection.Add("ResetFilter", CommandResetFilter);

            // Context Menu
            _contextMenu = new ResourcesContextMenu(_dataCollection, CommandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            // CommandBinding: CommandSearch
            var commandBindingCommandSearch = new CommandBinding(CommandSearch, SearchExecuted);
            CommandBindings.Add(commandBindingCommandSearch);
            Ribbon.SearchButton.Command = CommandSearch;
            CommandCollection.Add("CommandSearch", CommandSearch);
        }

        #region CommandBinding
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating needs only the CREATE right and does not depend on the selection.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ArticleSelectionGroup, "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row plus the EDIT right; for example, with two
            // rows selected the command is disabled even for a user holding the right.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ArticleSelectionGroup, "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating copies a single row into a new object, so it checks the CREATE right,
            // not EDIT.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ArticleSelectionGroup, "CREATE");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Deleting works on any number of selected rows, so one or more is enough.
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ArticleSelectionGroup, "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ArticleSelectionGroup, "READ");
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Checking the bound button's IsEnabled repeats the CanExecute result, which also
                // covers a key gesture firing while the command is disabled.
                if (Ribbon.NewButton.IsEnabled)
                {
                    var handler = new ArticleSelectionGroupHandler(_dataCollection);
                    handler.Owner = _owner;
                    handler.ShowDialog();

                    // The grid is reloaded only when the dialog reports a save; a cancel leaves
                    // the view as it is.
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

        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // The selection is read before the try so the finally block can release the same
            // object, even if the selection changes while the dialog is open.
            ArticleSelectionGroup selectedArticleSelectionGroup = (ArticleSelectionGroup)DataGrid.SelectedItem;
            var objectHasBeenLocked = false;

            try
            {
                if (Ribbon.EditButton.IsEnabled && selectedArticleSelectionGroup != null)
                {
                    var handler = new ArticleSelectionGroupHandler(_dataCollection, selectedArticleSelectionGroup);
                    handler.Owner = _owner;
                    // If the object is already locked, the form opens read-only with a notice
                    // instead of taking a second lock.
                    if (_syncLogDao.ObjectIsLocked(selectedArticleSelectionGroup))
                    {
                        handler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(selectedArticleSelectionGroup);
                        // Records that this call took the lock, so the finally block releases only
                        // locks it owns and never one held elsewhere.
                        objectHasBeenLocked = true;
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
                // Runs after the dialog closes or after an exception, so a lock taken here is
                // released in every case.
                if (objectHasBeenLocked)
                {
                    _syncLogDao.ReleaseObject(selectedArticleSelectionGroup);
                }
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.DeleteButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    // Nothing is changed unless the user confirms with OK.
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ArticleSelectionGroup") == MessageBoxResult.OK)
                    {
                        // ToList takes a snapshot of the selection, so the loop is not affected if
                        // the selection changes while items are removed.
                        foreach (var selectedItem in DataGrid.SelectedItems.Cast<ArticleSelectionGroup>().ToList())
                        {
                            // Items no longer in the collection are skipped, so no second history
                            // entry or store is made for them.
                            if (_dataCollection.ArticleSelectionGroups.Contains(selectedItem))
                            {
                                // The history entry is written before the flag is set and the item
                                // is stored, so it records the object as it was.
                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.ArticleSelectionGroup, selectedItem);
                                selectedItem.IsDeleted = true;
                                // The delete is soft: the item is stored with IsDeleted set, then
                                // dropped from the in-memory list.
                                StoringProcessor.HandleStorable(selectedItem);
                                _dataCollection.ArticleSelectionGroups.Remove(selectedItem);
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

        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.CopyButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    // The splash screen is always stopped in the finally block, even if an
                    // exception occurs during the copy.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));

                    var sourceArticleSelectionGroup = DataGrid.SelectedItem as ArticleSelectionGroup;

                    // Starts as loaded but not stored, so StoringProcessor treats the copy as a
                    // new record.
                    var newArticleSelectionGroup = new ArticleSelectionGroup() { IsLoaded = true, IsStored = false, HasChanged = false };
                    // Clone copies the source into the prepared instance; the creator and modifier
                    // are then set to the current user so the copy is not credited to the source's
                    // authors.
                    sourceArticleSelectionGroup.Clone(ref newArticleSelectionGroup);
                    newArticleSelectionGroup.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    newArticleSelectionGroup.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                    StoringProcessor.HandleStorable(newArticleSelectionGroup);
                    _dataCollection.ArticleSelectionGroups.Add(newArticleSelectionGroup);

                    // The history entry links source and copy, and is written only after the copy
                    // is stored and added.
                    HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.ArticleSelectionGroup, sourceArticleSelectionGroup, newArticleSelectionGroup);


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

        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only moves focus to the search box; filtering runs on Return or on the search
                // command.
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
                if (Ribbon.ResetButton.IsEnabled == true)
                {
                    // The flag makes FilterDataGrid skip any call made while the text is cleared
                    // and focus moves, and the filter is then applied once with the empty text.
                    _lockFilter = true;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = String.Empty;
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
        /// Only the Return key triggers a search, so typing alone does not query the database on
        /// each key.
        /// </summary>
        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        private void FilterDataGrid(String filterText)
        {
            if (_lockFilter == false)
            {
                // Replaces the whole ItemsSource with a new query result, which drops the grid's
                // selection and sorting; ReRenderDataGrid saves and restores them around this
                // call.
                DataGrid.ItemsSource = ArticleSelectionGroupSqlFilter.Filter(_dataCollection, _dataCollection.CurrentUser, filterText);
            }
        }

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

        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                // Sort column and direction are read before the ItemsSource is replaced, because
                // the new source does not keep them.
                var dataGridSortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
                var dataGridSortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);

                var selectedItem = DataGrid.SelectedItem;
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
                // The old selection is restored only if the same object is still among the
                // filtered rows; for example, a row hidden by a new search term stays unselected.
                if (selectedItem != null && DataGrid.Items.Contains(selectedItem))
                {
                    DataGrid.SelectedItem = selectedItem;
                }
                DataGridFactory.SortDataGrid(DataGrid, dataGridSortColumn, dataGridSortDirection);
            }
        }

        #endregion

        private void InitializeDatagrid()
        {
            // Clearing first keeps columns from being added a second time if this method runs
            // again.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ArticleSelectionGroupColumns);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.CostCenters);

            // Default order is Name ascending; later reloads keep whatever sort the user chooses.
            DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    var selectedProject = (ArticleSelectionGroup)DataGrid.SelectedItem;
                    // Shows the translated "selected" label with the count, for example the label
                    // followed by 3 when three rows are selected.
                    SetSelectedTextes(DataGrid.SelectedItems.Count);
                }
                else
                {
                    // With no selection, or before Initialize, the selected-count text is blanked.
                    ResetSelectedTextes();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SetSelectedTextes(Int32 count)
        {
            TextBlockSelectedAmount.Text = String.Format(@"{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), count);
        }

        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = @"";
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement element = e.MouseDevice.DirectlyOver;
                // DirectlyOver is the element under the mouse; only a FrameworkElement can be
                // searched for its parent row.
                if (element != null && element is FrameworkElement)
                {
                    // Edits only when the double-click lands inside a row, so double-clicking a
                    // header or empty space opens nothing.
                    if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
                    {
                        // Running the command with no target lets the normal routing reach this
                        // control's binding, which keeps the same IsEnabled and selection checks
                        // as the ribbon and key gesture.
                        CommandEdit.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
