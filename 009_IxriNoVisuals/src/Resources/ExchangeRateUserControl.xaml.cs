/*
 * Shows exchange rates in a WPF data grid, filtered by the ribbon's search box, and lets the user
 * create, edit and delete them, with each action gated by user rights. Call Initialize once after
 * construction. It stores the owner window and data collection, loads the rates, and wires
 * commands to ribbon buttons, key gestures and the context menu. It then builds the grid and hooks
 * the search box, and finally creates the synchronizing-log object that editing uses for locking.
 * When Process is set, the grid shows that process's own rates plus the owner-less rates it does
 * not override, and the article command recalculates only that process and its connected orders.
 * Most actions end in ReRenderDataGrid, which refilters while keeping selection and sort.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ExchangeRateUserControl.xaml
    /// </summary>
    public partial class ExchangeRateUserControl : UserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// When non-null, the control works in process mode; null means it shows and applies the
        /// owner-less rates.
        /// </summary>
        public Process Process { get; set; }
        public bool IsProcessMode { get { return Process != null; } }

        #region [ Fields ]

        /// <summary>
        /// Used as the owner of every dialog this control opens.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// Assigned at the very end of Initialize, so editing depends on Initialize having
        /// finished.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// While true, FilterDataGrid still computes its list but leaves ItemsSource untouched;
        /// ResetFilterExecuted sets it only while it clears the search text.
        /// </summary>
        private bool _lockFilter;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// Maps names to commands and is handed to the context menu builder; Dictionary.Add throws
        /// on a repeated key, so HandleCommandBindings must run only once per instance.
        /// </summary>
        private readonly Dictionary<String, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandExchangeRateArticle = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        #endregion

        #region [ Initialization ]

        public List<CommandBinding> InactiveCommandBindings
        {
            get; set;
        } = new List<CommandBinding>();

        /// <summary>
        /// Explicit interface member that exposes the control's own CommandBindings under the
        /// IInactiveCommandHolder contract.
        /// </summary>
        CommandBindingCollection IInactiveCommandHolder.CommandBindings
        {
            get { return CommandBindings; }
        }

        private ContextMenu.ResourcesContextMenu _contextMenu;
        private object _selected;

        public ExchangeRateUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: _dataCollection must be set before HandleCommandBindings, whose
        /// context menu and rights checks read it, and before InitializeDatagrid, which reads the
        /// configured columns and the rate list.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            // Called before the grid is first bound to _dataCollection.ExchangeRates.
            _dataCollection.GetAllExchangeRates();

            Ribbon.ExtrasGrid.Visibility = Visibility.Visible;
            Ribbon.ButtonArticleExchangeRate.Visibility = Visibility.Visible;
            Ribbon.ExtrasTextBlock.Visibility = Visibility.Visible;


            Ribbon.Visuals_CopyButton.Visibility = Visibility.Hidden;
            HandleCommandBindings();
            InitializeDatagrid();
            InitializeFilter();
            TranslateControls();



            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        public void TranslateControls()
        {
            var ct = ControlTranslator.Instance(_dataCollection);

            Ribbon.TranslateControls(_dataCollection, ct.TranslateCode("RibbonExchangeRate"));
            // In process mode the article command only touches this process and its connected
            // orders, so the button gets a different tooltip.
            if (IsProcessMode)
            {
                Ribbon.ButtonArticleExchangeRate.ToolTip = ct.TranslateCode("ToolTipArticleExchangeRateButton2");
            }
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        #endregion

        #region [ Command Handling ]

        /// <summary>
        /// Permission-only check: New stays available with nothing selected.
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExchangeRate, "CREATE");
        }

        /// <summary>
        /// Edit requires exactly one selected row as well as the EDIT right, so a multi-selection
        /// disables the button, the E gesture and double-click editing.
        /// </summary>
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExchangeRate, "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExchangeRate, "CREATE");
        }


        /// <summary>
        /// Besides the DELETE right and a single selection, process mode blocks deleting owner-less
        /// rates. For example, a global EUR→CHF rate shown because the process has no own EUR→CHF
        /// rate has a null OwnerHashcode, so it cannot be removed from this view.
        /// </summary>
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExchangeRate, "DELETE");
            if (e.CanExecute && Process != null)
            {
                if ((DataGrid.SelectedItems[0] as ExchangeRate).OwnerHashcode == null)
                {
                    e.CanExecute = false;
                }
            }
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExchangeRate, "READ");
        }

        private void CanSearch(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExchangeRate, "READ");
        }

        public Dictionary<String, RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }

        /// <summary>
        /// Each command follows the same pattern: a CommandBinding with its Executed and optional
        /// CanExecute handler, a ribbon button, an optional key gesture, and a named entry in
        /// _commandCollection.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandBinding1 = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            CommandBindings.Add(commandBinding1);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            var commandBinding = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(commandBinding);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);


            var commandBinding2 = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(commandBinding2);
            Ribbon.DeleteButton.Command = CommandRemove;
            // This gesture is attached to the grid rather than the whole control and uses no
            // modifier, so plain Delete removes a row only while the grid has focus.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);

            _commandCollection.Add("CommandRemove", CommandRemove);

            // Find, reset and the article command are bound without a CanExecute handler, so they
            // are never disabled by rights checks here.
            var commandBindingFind = new CommandBinding(CommandFind, FindExecuted);
            CommandBindings.Add(commandBindingFind);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            var commandResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            CommandBindings.Add(commandResetFilter);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            var commandResExchangeRateArticle = new CommandBinding(CommandExchangeRateArticle, ExchangeRateArticleExecuted);
            CommandBindings.Add(commandResExchangeRateArticle);
            _commandCollection.Add("ExchangeRateArticle", CommandExchangeRateArticle);
            Ribbon.ButtonArticleExchangeRate.Command = CommandExchangeRateArticle;

            // The context menu is built once the first six commands are registered; CommandSearch
            // is added to the same dictionary afterwards.
            _contextMenu = new ContextMenu.ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            var commandSearch = new CommandBinding(CommandSearch, SearchExecuted);
            CommandBindings.Add(commandSearch);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);

            CommandController.EnableVisibilityCommandHandling(this);
        }

        /// <summary>
        /// Opens the rate dialog modally; the grid is rebuilt only when the dialog reports Saved,
        /// so cancelling leaves the view untouched.
        /// </summary>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var exRateHandler = new Handler.ExchangeRateHandler(_dataCollection, Process);
                exRateHandler.Owner = _owner;
                exRateHandler.ShowDialog();
                if (exRateHandler.Saved)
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
        /// Checking Ribbon.EditButton.IsEnabled makes the double-click path respect the same rights
        /// and single-selection rule as the button.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            var element = (ExchangeRate)DataGrid.SelectedItem;
            bool releaseOnEdit = false;
            try
            {
                if (Ribbon.EditButton.IsEnabled && element != null)
                {
                    var exRateHandler = new Handler.ExchangeRateHandler(_dataCollection, Process, element);
                    exRateHandler.Owner = _owner;
                    // A rate already locked by someone else opens read-only with a notice;
                    // otherwise this call takes the lock and records that it must release it.
                    if (_syncLogDao.ObjectIsLocked(element))
                    {
                        exRateHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(element, null);
                        releaseOnEdit = true;
                    }

                    exRateHandler.ShowDialog();
                    if (exRateHandler.Saved)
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
                // Runs even if the dialog throws, and releases only a lock this call took, never
                // one held by another user.
                if (releaseOnEdit)
                {
                    _syncLogDao.ReleaseObject(element);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, then for each selected rate still present in ExchangeRates it
        /// sets IsDeleted, hands it to StoringProcessor and drops it from the in-memory list. Rates
        /// not found in that list are skipped.
        /// </summary>
        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("GridLanguage")) == MessageBoxResult.OK)
                    {
                        for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                        {
                            if (_dataCollection.ExchangeRates.Contains((ExchangeRate)DataGrid.SelectedItems[i]))
                            {
                                ((ExchangeRate)DataGrid.SelectedItems[i]).IsDeleted = true;
                                StoringProcessor.HandleStorable((ExchangeRate)DataGrid.SelectedItems[i]);
                                _dataCollection.ExchangeRates.Remove(((ExchangeRate)DataGrid.SelectedItems[i]));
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

        /// <summary>
        /// Clearing the text happens under _lockFilter; the flag is cleared before ReRenderDataGrid
        /// so that the final refresh applies the now empty filter.
        /// </summary>
        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                _lockFilter = false;
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The splash screen is shown before the try and stopped in finally, so it closes even when
        /// recalculation fails.
        /// </summary>
        private void ExchangeRateArticleExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

            try
            {
                if (!IsProcessMode)
                {
                    foreach (var ai in _dataCollection.ArticleInstances)
                    {
                        // Converts from the article's purchasing currency into the default
                        // currency. With a factor of 1.1, a purchasing price of 100 gives a
                        // normalized price of 100 × 1.1 = 110.
                        ai.CurrencyExchangeFactor = _dataCollection.GetExchangeRate(ai.PurchasingCurrency, _dataCollection.IxriNoSettings.DefaultCurrency).Factor;

                        ai.PurchasingPriceNormalized = ai.PurchasingPrice * ai.CurrencyExchangeFactor;
                        StoringProcessor.HandleStorable(ai);
                    }

                    foreach (var article in _dataCollection.ArticleSummaries)
                    {
                        foreach (var supp in article.Supplies)
                        {
                            supp.CurrencyExchangeFactor = _dataCollection.GetExchangeRate(supp.Currency, _dataCollection.IxriNoSettings.DefaultCurrency).Factor;

                            StoringProcessor.HandleStorable(supp);
                        }
                    }

                    // Every rate in ExchangeRates whose currency pair matches an owner-less rate
                    // takes that rate's factor and is stored again; owner-less rates that are also
                    // in ExchangeRates match themselves. The nested loops cost one comparison per
                    // rate pair.
                    var Owners = _dataCollection.GetAllExchangeRatesForOwner(null);
                    foreach (var procExchangeRate in _dataCollection.ExchangeRates)
                    {
                        foreach (var procExchangeRateToReplace in Owners)
                        {
                            if (procExchangeRate.BaseCurrency == procExchangeRateToReplace.BaseCurrency
                                && procExchangeRate.TargetCurrency == procExchangeRateToReplace.TargetCurrency)
                            {
                                procExchangeRate.Factor = procExchangeRateToReplace.Factor;
                                procExchangeRate.HasChanged = true;
                                StoringProcessor.HandleStorable(procExchangeRate);
                            }
                        }
                    }

                    // After articles and supplies are updated, positions of all processes are
                    // recalculated.
                    ExchangeRateController.ExchangeRateProcessPositionsExecute(_dataCollection, _dataCollection.Processes);
                }
                else
                {
                    // Collects the orders connected to this process and adds the process itself,
                    // so the recalculation covers the whole chain.
                    var connectedOrders = ProcessController.GetAllConnectedOrders(_dataCollection, Process, true);
                    connectedOrders.Add(Process);

                    ExchangeRateController.ExchangeRateProcessPositionsExecute(_dataCollection, connectedOrders, Process);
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

        private void InitializeFilter()
        {
            // Subscribed to KeyDown despite the handler's name; only Return triggers a refresh.
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyUp;
            ReRenderDataGrid();
        }

        /// <summary>
        /// Builds the list before filtering. Outside process mode it is the owner-less rates. In
        /// process mode the process's own rates come first, then each owner-less rate whose
        /// base/target pair the process does not already have. For example, process EUR→USD plus
        /// global EUR→USD and EUR→CHF yields the process EUR→USD and the global EUR→CHF.
        /// </summary>
        private void FilterDataGrid(string filterText)
        {
            List<ExchangeRate> items = new List<ExchangeRate>();
            var procExchangeRates = _dataCollection.GetAllExchangeRatesForOwner(null);
            if (Process != null)
            {
                var cfactor = _dataCollection.GetAllExchangeRatesForOwner(Process.Hashcode);
                items.AddRange(cfactor);
                var exitingCurrencies = false;

                foreach (var procExchangeRate in procExchangeRates)
                {
                    foreach (var cf in cfactor)
                    {
                        if (cf.BaseCurrency == procExchangeRate.BaseCurrency
                            &&
                            cf.TargetCurrency == procExchangeRate.TargetCurrency)
                        {
                            exitingCurrencies = true;
                            break;
                        }
                    }
                    if (!exitingCurrencies)
                    {
                        items.Add(procExchangeRate);
                    }

                    // Reset for each owner-less rate, so an earlier match does not hide later
                    // pairs.
                    exitingCurrencies = false;
                }
            }
            else
            {
                items.AddRange(procExchangeRates);
            }

            if (!_lockFilter)
            {
                // Case-insensitive substring match on both currencies' display names and values
                // and on the factor text, so "us" matches USD. Factor.ToString uses the current
                // culture, which decides the decimal separator a user must type.
                if (!String.IsNullOrEmpty(filterText))
                {
                    DataGrid.ItemsSource = null;
                    // The query is assigned unevaluated; the grid enumerates it when it binds.
                    DataGrid.ItemsSource = from exr
                                           in items
                                           where exr.TargetCurrency.DisplayName.ToUpper().Contains(filterText.ToUpper()) ||
                                                 exr.TargetCurrency.Value.ToUpper().Contains(filterText.ToUpper()) ||
                                                 exr.BaseCurrency.DisplayName.ToUpper().Contains(filterText.ToUpper()) ||
                                                 exr.BaseCurrency.Value.ToUpper().Contains(filterText.ToUpper()) ||
                                                 exr.Factor.ToString().ToUpper().Contains(filterText.ToUpper())
                                           select exr;
                }
                else
                {
                    DataGrid.ItemsSource = null;
                    DataGrid.ItemsSource = items;
                }

            }
        }

        private void TextBoxSearch_KeyUp(object sender, KeyEventArgs e)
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
        /// Does nothing before Initialize has set _dataCollection. Sort column, direction and
        /// selection are captured first because replacing ItemsSource loses them. The selection is
        /// restored only if the same object is still among the filtered items.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                var column = DataGridFactory.GetDataGridSortColumn(DataGrid);
                var direction = DataGridFactory.GetDataGridSortDirection(DataGrid);

                _selected = DataGrid.SelectedItem;
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }

                DataGridFactory.SortDataGrid(DataGrid, column, direction);
            }
        }

        /// <summary>
        /// Columns come from the configuration. The initial binding to ExchangeRates is replaced
        /// immediately afterwards by InitializeFilter's ReRenderDataGrid.
        /// </summary>
        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ExchangeRateColumns, true);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.ExchangeRates);
            DataGridFactory.SortDataGrid(DataGrid, "Content", System.ComponentModel.ListSortDirection.Ascending);
        }

        /// <summary>
        /// Shows the translated "selected" text with the number of selected rows, or clears it when
        /// nothing is selected.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    var selected = (ExchangeRate)DataGrid.SelectedItem;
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
            TextBlockSelectedAmount.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected") + " " + count;
        }

        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = "";
        }

        /// <summary>
        /// Only a double click on an element inside a DataGridRow triggers editing, so clicks on
        /// headers or empty grid space are ignored. The command runs with no parameter or target.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement mouseOverElement = e.MouseDevice.DirectlyOver;
                if (mouseOverElement != null &&
                    mouseOverElement is FrameworkElement &&
                    ((FrameworkElement)mouseOverElement).FindAncestor<DataGridRow>() != null)
                {
                    CommandEdit.Execute(null, null);
                }
            }
            catch (Exception ex)
            {

                ex.Log();
            }

        }

        /// <summary>
        /// Sets the grid selection from outside; whether edit and delete are available then follows
        /// from their CanExecute checks.
        /// </summary>
        public void SelectExchangeRate(ExchangeRate ExchangeRate)
        {
            DataGrid.SelectedItem = ExchangeRate;
        }
        #endregion
    }
}
