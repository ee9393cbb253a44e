/*
 * Hosts a ribbon-and-grid view for listing, filtering, creating, editing, duplicating and deleting
 * text blocks. Initialize must be called once after construction. It stores the owner window and
 * data collection, and wires each routed command to its rights check, ribbon button, key gesture
 * and context menu. It then fills the grid and hooks up the search box and the group combo box.
 * Every action that can change the data ends in ReRenderDataGrid, which reloads the grid,
 * reapplies the filters, and restores the previous sort and selection. Editing takes a lock
 * through the synchronizing log, so a text block that is already locked opens read-only.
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
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TextBlock = IxriNo.DataWarehouse.Models.Storable.TextBlock;

namespace IxriNo.Visuals.Resources
{
    public partial class TextBlocksUserControl : UserControl
    {
        #region commands

        /// <summary>
        /// Maps names to this control's commands and is handed to the context menu so its entries
        /// can reuse them. Dictionary.Add throws on a duplicate key, so HandleCommandBindings, and
        /// therefore Initialize, must run only once per instance.
        /// </summary>
        Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public Dictionary<string, RoutedCommand> CommandCollection { get { return _commandCollection; } }
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        /// <summary>
        /// Binds each command to its execute handler and, where one is given, its CanExecute rights
        /// check. It also attaches each command to its ribbon button and key gesture. It needs
        /// _dataCollection to be set already, because the context menu is built from it here.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandBinding = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            this.CommandBindings.Add(commandBinding);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            commandBinding = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(commandBinding);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            commandBinding = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            this.CommandBindings.Add(commandBinding);
            Ribbon.DeleteButton.Command = CommandRemove;
            // Unlike the other gestures, Delete is attached to the grid rather than the whole
            // control and uses no modifier, so a bare Delete key press removes rows only while the
            // grid has focus.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);

            commandBinding = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            this.CommandBindings.Add(commandBinding);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);

            commandBinding = new CommandBinding(CommandFind, FindExecuted);
            this.CommandBindings.Add(commandBinding);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            commandBinding = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            this.CommandBindings.Add(commandBinding);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            // The context menu is built while CommandSearch is not yet in the dictionary; that
            // command is registered afterwards.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            commandBinding = new CommandBinding(CommandSearch, SearchExecuted);
            this.CommandBindings.Add(commandBinding);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);
        }

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // The rights checks all pass the current user's combined rights bit mask together with
            // the "TEXTBLOCK" object and one action name.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCK", "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row; with zero or several rows selected, the Edit
            // button and gesture are disabled.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCK", "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating creates a new text block, so it checks the CREATE right instead of EDIT,
            // and it needs exactly one selected row.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCK", "CREATE");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Deleting accepts any non-empty selection, so several text blocks can be removed at
            // once.
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCK", "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TEXTBLOCK", "READ");
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                TextBlockHandler textBlockHandler = new TextBlockHandler(_dataCollection, true, false)
                {
                    Owner = _owner
                };
                textBlockHandler.ShowDialog();

                // The grid is refreshed only when the dialog reports a save; cancelling leaves the
                // grid untouched.
                if (textBlockHandler.Saved)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // The item is read before the null check; casting a null selection simply yields null,
            // and that case is skipped below.
            TextBlock item = (TextBlock)DataGrid.SelectedItem;
            bool lockedByOwner = false;

            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    TextBlockHandler textBlockHandler = new TextBlockHandler(_dataCollection, item, true, true);
                    textBlockHandler.Owner = _owner;

                    // If another holder already has the object locked, the dialog still opens but
                    // in read-only mode, with a translated notice. Otherwise this control takes
                    // the lock itself.
                    if (_syncLogDao.ObjectIsLocked(item))
                    {
                        textBlockHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(item, null);
                        lockedByOwner = true;
                    }

                    textBlockHandler.ShowDialog();

                    if (textBlockHandler.Saved)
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
                // Only a lock taken here is released, and the finally block releases it even when
                // the dialog or the refresh throws.
                if (lockedByOwner)
                {
                    _syncLogDao.ReleaseObject(item);
                }
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    // The confirmation dialog is shown once for the whole selection, not once per
                    // row.
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.TextBlock.DisplayName) == MessageBoxResult.OK)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                        try
                        {
                            for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                            {
                                TextBlock textBlock = (TextBlock)DataGrid.SelectedItems[i];
                                _dataCollection.TextBlocks.Remove(textBlock);
                                // Each removed text block is flagged as deleted and queued in
                                // Storables, and a deletion history entry is recorded for it.
                                textBlock.IsDeleted = true;
                                _dataCollection.Storables.Enqueue(textBlock);
                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.TextBlock, textBlock);
                            }
                        }

                        finally
                        {
                            // The refresh and the splash stop sit in finally, so the grid is
                            // redrawn and the indicator closed even if processing one of the rows
                            // throws.
                            ReRenderDataGrid();
                            SplashScreenFactory.StopSplashScreen();
                        }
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
                // Besides the selection check, the Copy button's enabled state is checked, since
                // that state follows CanCopy through its command.
                if (Ribbon.CopyButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));

                    TextBlock item = (TextBlock)DataGrid.SelectedItem;
                    TextBlockHandler textBlockHandler = new TextBlockHandler(_dataCollection, item, true, true);
                    // The handler is used without showing its dialog: Copy creates the duplicate
                    // directly, and the grid is then redrawn to include it.
                    textBlockHandler.Copy(item);
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // The splash screen is stopped on every path, including when the guard above
                // skipped the copy.
                SplashScreenFactory.StopSplashScreen();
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
                // Clearing the text and the group selection below raises change events that would
                // each re-filter the grid. The lock turns those filter passes into no-ops, so the
                // single refresh at the end does the work.
                _lockFilter = true;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                Ribbon.ComboBoxTextBlockGroup.SelectedItem = null;
                _lockFilter = false;
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion commands

        #region variables

        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// When true, FilterDataGrid does nothing; it is set only while ResetFilterExecuted clears
        /// the filter controls.
        /// </summary>
        private bool _lockFilter = false;
        private ResourcesContextMenu _contextMenu;
        private Window _owner;
        /// <summary>
        /// Holds the selection across ReRenderDataGrid, because reassigning the items source drops
        /// it.
        /// </summary>
        private object _selected;
        #endregion variables

        public TextBlocksUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            HandleCommandBindings();
            InitializeDatagrid();
            InitializeFilter();
            TranslateControls();
            // The synchronizing log access object is created last; it is used only by
            // EditExecuted, which cannot run until this method has returned.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        private void TranslateControls()
        {
            ControlTranslator.Instance(_dataCollection);
            Ribbon.TranslateControls(_dataCollection);
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        private void InitializeFilter()
        {
            // Offers the data collection's text block groups for filtering; a null selection means
            // no group filter.
            Ribbon.ComboBoxTextBlockGroup.ItemsSource = _dataCollection.TextBlockGroups;
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
            Ribbon.ComboBoxTextBlockGroup.SelectionChanged += ComboBoxTextBlockGroup_SelectionChanged;
        }

        private void FilterDataGrid(string filterText)
        {
            if (!_lockFilter)
            {
                DataGrid.ItemsSource = null;
                // Clearing ItemsSource first forces the grid to drop its old view before the
                // filtered result is set. The group is passed through an as-cast, so a missing or
                // non-group selection passes null.
                DataGrid.ItemsSource = TextBlockSqlFilter.Filter(_dataCollection, filterText, Ribbon.ComboBoxTextBlockGroup.SelectedItem as TextBlockGroup);
                DataGrid.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }
        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    // Typing does not filter on each keystroke; only the Return key applies the
                    // search text.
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

        private void ComboBoxTextBlockGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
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
        /// Captures the current sort column, sort direction and selected item before reloading,
        /// because reloading resets them. It then loads all text blocks and narrows them with the
        /// current search text and group. The selection is restored only if that item survived the
        /// filter. For example, a selected block named "Intro" stays selected after searching
        /// "Intro" but not after searching "Outro". Finally the captured sort is reapplied.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                string sortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);
                _selected = DataGrid.SelectedItem;
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.TextBlocks);
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }

                DataGridFactory.SortDataGrid(DataGrid, sortColumn, sortDirection);
            }
        }

        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();
            // Columns are cleared and rebuilt from the configured text block columns, then the
            // grid starts sorted by Name in ascending order.
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.TextBlockColumns, true);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.TextBlocks);
            DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {}

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The element under the mouse is checked so that a double-click opens the editor
                // only when it lands inside a data row; clicks on headers or empty space are
                // ignored.
                IInputElement element = e.MouseDevice.DirectlyOver;

                if (element != null && element is FrameworkElement)
                {
                    if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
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
    }
}
