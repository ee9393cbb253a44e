/*
 * Runs the trade list screen: a grid of trades, a search box and ribbon buttons, key gestures and
 * a context menu, all driven by routed commands. Initialize has to run once before any command. It
 * binds the commands, fills and sorts the grid, hooks up the search box and translations, and
 * creates the sync-log access object that editing needs. Every change goes through
 * ReRenderDataGrid, which reloads and filters the trades and then restores the selection and sort.
 * New and edit open a modal TradeHandler dialog, and an edit holds a lock on the trade while the
 * dialog is open. Delete and duplicate write history entries and pass each changed trade to
 * StoringProcessor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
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
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Ribbon;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for TradeUserControl.xaml
    /// </summary>
    public partial class TradeUserControl : UserControl, IInactiveCommandHolder
    {
        #region Private Fields

        /// <summary>
        /// Owner window of the trade dialogs and the delete prompt.
        /// </summary>
        private Window _owner;

        private DataCollection _dataCollection;

        private ThreadUtilities _threadUtilities;

        private SynchronizingLogDataAccessObject _syncLogDao;

        /// <summary>
        /// Field with indicator for lock of filtering
        /// </summary>
        private bool _lockFilter;

        /// <summary>
        /// Keys are the names given in HandleCommandBindings, and they are not uniform ("Find",
        /// "ResetFilter" next to "CommandNew"). Dictionary.Add throws on a repeated key, so the
        /// bindings can be built only once.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        private ContextMenu.ResourcesContextMenu _contextMenu;

        /// <summary>
        /// Selected item from before the last re-render. It is restored only if the same object is
        /// still listed.
        /// </summary>
        private object _selected;

        /// <summary>
        /// Gets the named <see cref="RoutedCommand"/>s of this <see cref="UserControl"/>
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }

        #endregion

        public RoutedCommand CommandNew = new RoutedCommand();

        public RoutedCommand CommandEdit = new RoutedCommand();

        public RoutedCommand CommandRemove = new RoutedCommand();

        public RoutedCommand CommandDuplicate = new RoutedCommand();

        public RoutedCommand CommandFind = new RoutedCommand();

        public RoutedCommand CommandSearch = new RoutedCommand();

        public RoutedCommand CommandResetFilter = new RoutedCommand();

        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        /// <summary>
        /// Exposes the CommandBindings inherited from UIElement through the interface.
        /// </summary>
        CommandBindingCollection IInactiveCommandHolder.CommandBindings
        {
            get { return this.CommandBindings; }
        }

        public TradeUserControl()
        {
            InitializeComponent();
        }

        #region Public Methods

        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;

            // Bindings come first: they wire up the Ribbon buttons and build the context menu, and
            // InitializeDatagrid then fills the grid.
            HandleCommandBindings();

            InitializeDatagrid();

            InitializeFilter();

            TranslateControls();

            // Created last. EditExecuted uses it, so editing before Initialize has finished would
            // fail.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        private void TranslateControls()
        {
            ControlTranslator ct = ControlTranslator.Instance(this._dataCollection);
            this.Ribbon.TranslateControls(_dataCollection, ct.TranslateCode("Trade"));
            this.NoDataLabel.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        private void FilterDataGrid(string filterText)
        {
            // While _lockFilter is set, the grid keeps the source it already has. In
            // ReRenderDataGrid that source is the full trade list.
            if (!_lockFilter)
            {
                this.DataGrid.ItemsSource = null;
                // The filter reads the trades from the whole data collection, not from the grid's
                // current items.
                this.DataGrid.ItemsSource = TradeSqlFilter.Filter(this._dataCollection, filterText);
            }
        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Enter re-renders. Typing alone does not filter.
                if (_dataCollection != null && e.Key == Key.Return)
                    ReRenderDataGrid();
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
                // The sort and selection are captured first, since assigning the full trade list
                // and FilterDataGrid replace the ItemsSource and lose both.
                var sortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
                var sortedDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);

                _selected = this.DataGrid.SelectedItem;

                // The full list goes in first. FilterDataGrid then replaces it, unless filtering
                // is locked.
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Trades);

                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                // Contains compares the object itself, so a trade removed in the meantime is not
                // reselected.
                if (_selected != null && this.DataGrid.Items.Contains(_selected)) this.DataGrid.SelectedItem = _selected;

                // The captured sort is applied last, to the filtered items.
                DataGridFactory.SortDataGrid(DataGrid, sortColumn, sortedDirection);
            }
        }

        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.TradeColumns);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.Trades);

            // The first display is sorted by the "Name" column, ascending.
            DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }

        #endregion

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With at least one row selected, the text reads the translated "FormSelected"
                // label and the count, for example the label followed by 3. Otherwise it is
                // emptied.
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                    SetSelectedTextes(this.DataGrid.SelectedItems.Count);
                else
                    ResetSelectedTextes();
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
                var dep = e.MouseDevice.DirectlyOver;
                // Only a double-click on an element inside a DataGridRow edits, so double-clicks
                // on the header or empty space do nothing. With no target, the command routes from
                // keyboard focus.
                if (dep != null && dep is FrameworkElement && ((FrameworkElement)dep).FindAncestor<DataGridRow>() != null)
                    CommandEdit.Execute(null, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region CommandBindings

        /// <summary>
        /// For each command, the binding goes on this control and the command is stored in
        /// _commandCollection. Most are also attached to a ribbon button and a key gesture. Find
        /// has no button, and Search has no gesture. Find, ResetFilter and Search have no
        /// CanExecute handler, so they can always run.
        /// </summary>
        private void HandleCommandBindings()
        {
            //New
            CommandBinding commandBindingNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            CommandBindings.Add(commandBindingNew);
            _commandCollection.Add("CommandNew", CommandNew);

            Ribbon.NewButton.Command = CommandNew;

            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            //Edit
            CommandBinding commandBindingEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(commandBindingEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);

            Ribbon.EditButton.Command = CommandEdit;

            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);
            
            // CommandRemove
            CommandBinding commandBindingRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(commandBindingRemove);

            Ribbon.DeleteButton.Command = CommandRemove;

            // The Delete gesture sits on the DataGrid, not on the control, and has no modifier.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);

            //CommandDuplicate
            CommandBinding commandBindingDuplicate = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            CommandBindings.Add(commandBindingDuplicate);
            
            Ribbon.CopyButton.Command = CommandDuplicate;

            Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);
            
            //Find
            CommandBinding commandBindingFind = new CommandBinding(CommandFind, FindExecuted);
            CommandBindings.Add(commandBindingFind);

            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            //ResetFilter
            CommandBinding commandBindingResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            CommandBindings.Add(commandBindingResetFilter);

            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);

            Ribbon.ResetButton.Command = CommandResetFilter;

            _commandCollection.Add("ResetFilter", CommandResetFilter);

            //ContextMenu
            _contextMenu = new ContextMenu.ResourcesContextMenu(_dataCollection, _commandCollection);
            this.DataGrid.ContextMenu = this._contextMenu.GetContextMenu(this);

            //Search
            CommandBinding commandBindingSearch = new CommandBinding(CommandSearch, SearchExecuted);
            CommandBindings.Add(commandBindingSearch);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);

            CommandController.EnableVisibilityCommandHandling(this);
        }
        
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Rights are checked against the current user's combined bit mask under the Trade
            // container with the key "CREATE".
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask,UserRightContainer.Trade, "CREATE");
        }

        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Trade, "EXPORT");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit needs exactly one selected row and the "EDIT" right. With two rows selected it
            // is disabled.
            e.CanExecute = this.DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Trade, "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicate uses the "CREATE" right and, like edit, needs exactly one selected row.
            e.CanExecute = this.DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Trade, "CREATE");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Delete allows any number of selected rows, as long as there is at least one.
            e.CanExecute = this.DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Trade, "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Trade, "READ");
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The button's enabled state follows CanCreate, so the right is checked again
                // here.
                if (Ribbon.NewButton.IsEnabled)
                {
                    var handler = new TradeHandler(_dataCollection) { Owner = _owner, };
                    handler.ShowDialog();

                    // The dialog is modal; the grid reloads only if the user saved.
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
            // Read before the try, so the finally block can release the same trade.
            var trade = (Trade)DataGrid.SelectedItem;
            bool lockObject = false;

            try
            {
                if (Ribbon.EditButton.IsEnabled && trade != null)
                {
                    var handler = new TradeHandler(_dataCollection, trade) { Owner = this._owner };

                    // If the trade is already locked, the dialog opens read-only with a notice and
                    // this call takes no lock.
                    if (_syncLogDao.ObjectIsLocked(trade))
                    {
                        handler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(trade);
                        lockObject = true;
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
                // Releases the lock only if this call took it, and does so even when the dialog
                // throws.
                if (lockObject) this._syncLogDao.ReleaseObject(trade);
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.DeleteButton.IsEnabled)
                {
                    if (DataGrid.SelectedItem != null)
                    {
                        // Nothing is removed unless the user confirms with OK.
                        if (PopupControls.DialogueDeleteObject(this._owner, _dataCollection.Configuration, "Trade") == MessageBoxResult.OK)
                        {
                            // A copy of SelectedItems is read by index while trades leave the
                            // collection; only Trades changes here, and the grid is refreshed once
                            // after the loop.
                            var selectedTrades = DataGrid.SelectedItems.Cast<Trade>().ToList();
                            for (int i = 0; i < selectedTrades.Count; i++)
                            {
                                // Trades already missing from the collection are skipped, so they
                                // get no history or store call.
                                if (_dataCollection.Trades.Contains(selectedTrades[i]))
                                {
                                    // History is written before removal; the trade is then flagged
                                    // as deleted and passed to StoringProcessor.
                                    HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Trade, selectedTrades[i]);
                                    _dataCollection.Trades.Remove(selectedTrades[i]);
                                    selectedTrades[i].IsDeleted = true;
                                    StoringProcessor.HandleStorable(selectedTrades[i]);
                                }
                            }

                            ReRenderDataGrid();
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
                if (Ribbon.CopyButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    // The splash screen covers the copy and store, and the finally block always
                    // stops it.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));

                    Trade templateTrade = DataGrid.SelectedItem as Trade;
                    // The copy starts as loaded, not yet stored and unchanged before the
                    // template's values are cloned into it.
                    Trade copiedTrade = new Trade()
                    {
                        IsLoaded = true,
                        IsStored = false,
                        HasChanged = false
                    };

                    templateTrade.Clone(ref copiedTrade);

                    // Set after the clone, so the creator and last modifier are the current user
                    // rather than the template's.
                    copiedTrade.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    copiedTrade.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                    // Stored before it is added to Trades and before the history entry that links
                    // the template and the copy.
                    StoringProcessor.HandleStorable(copiedTrade);

                    _dataCollection.Trades.Add(copiedTrade);
                    HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Trade, templateTrade, copiedTrade);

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
                if (Ribbon.ResetButton.IsEnabled)
                {
                    // While the flag is set, any FilterDataGrid call triggered by clearing the
                    // text leaves the grid alone. The flag is cleared before the final re-render,
                    // so that re-render filters with the empty text.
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

        /// <summary>
        /// Sets the grid's selection to the given trade. A change in selection updates the
        /// selected-count text through DataGrid_SelectionChanged.
        /// </summary>
        public void SelectTrade(Trade Trade)
        {
            DataGrid.SelectedItem = Trade;
        }
    }
}
