/*
 * Shows article location protocols in a data grid and lets the user create, edit, delete, search
 * and reset the search through ribbon buttons, key gestures and a context menu. The constructor
 * registers a callback with InitialLoading and then calls Initialize, which stores the shared data
 * collection, binds the commands, builds the grid columns, configures and translates the ribbon,
 * and runs a first filter pass. Every refresh, whether from Enter in the search box, the search or
 * reset commands, or a saved or deleted protocol, goes through ReRenderDataGrid. ReRenderDataGrid
 * keeps the sort and selection across FilterDataGrid, which only rebinds the grid once
 * InitialLoading.PersonLoaded is true and the filter is not locked.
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
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Microsoft.Extensions.DependencyInjection;
using IxriNo.DataWarehouse.Models.Storable;

namespace CyraRex
{
    public partial class ArticleLocationProtocolUserControl : ITabUserControl
    {
        public string Identification { get; set; }
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// While true, FilterDataGrid returns without touching the grid; ResetFilterExecuted sets
        /// it only while it clears and focuses the search box.
        /// </summary>
        private bool _lockFilter;
        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// The item selected before the last re-render, put back afterwards if it is still among
        /// the grid's items.
        /// </summary>
        private object _selected;

        /// <summary>
        /// Maps names to commands for the context menu; HandleCommandBindings fills it and creates
        /// the menu after New, Edit, Remove, Find and ResetFilter are added and before
        /// CommandSearch is added.
        /// </summary>
        private readonly Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandImport = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        public Dictionary<string, RoutedCommand> CommandCollection => _commandCollection;

        public ArticleLocationProtocolUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            // Must run first, because the spinner, ribbon and grid used below are created here.
            InitializeComponent();
            InitialLoadingSpinner.ToolTip = dataCollection.Configuration.TranslationCollection
                .GetTranslation("InitialLoadingWaitForData");

            // Once InitialLoading.AllLoaded is true, the grid is refilled and the spinner hidden;
            // Dispatcher.Invoke runs that work on this control's UI thread whichever thread
            // invokes the callback.
            InitialLoading.CheckLoaded(this, () => InitialLoading.AllLoaded, () => Dispatcher.Invoke(() =>
            {
                ReRenderDataGrid();
                InitialLoadingSpinner.Visibility = Visibility.Hidden;
            }));

            Initialize(owner, dataCollection, threadUtilities, identification);
        }

        /// <summary>
        /// The fields must be assigned before the steps below, since command binding, column
        /// rendering and translation all read _dataCollection.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;

            // Befehle
            HandleCommandBindings();

            // Datagrid
            InitializeDatagrid();

            // Instanz des Ribbons im Client
            Ribbon.ImportGrid.Visibility = Visibility.Collapsed;
            // Leaves only search and reset visible on the ribbon; import, export, copy and the
            // limit box are hidden.
            Ribbon.ImportLimiter.Visibility = Visibility.Collapsed;
            Ribbon.ExportGrid.Visibility = Visibility.Collapsed;
            Ribbon.ExportLimiter.Visibility = Visibility.Collapsed;
            Ribbon.LimitedSearch.Visibility = Visibility.Collapsed;
            Ribbon.Visuals_SearchButton.Visibility = Visibility.Visible;
            Ribbon.Visuals_ResetButton.Visibility = Visibility.Visible;
            Ribbon.Visuals_CopyButton.Visibility = Visibility.Collapsed;
            Ribbon.NumericUpDownLimit.Visibility = Visibility.Collapsed;

            // Filter
            InitializeFilter();

            // Text Elemente übersetzen
            TranslateControls();
            // Does nothing until person data is loaded; in that case the grid is filled later by
            // the InitialLoading callback.
            FilterDataGrid(Ribbon.TextBoxSearchUserControl.Text);

            // Initialize SynchronizingLogDataAccessObject
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        #region [Translate Controls]
        private void TranslateControls()
        {
            // ribbon
            ControlTranslator ct = ControlTranslator.Instance(_dataCollection);
            Ribbon.TranslateControls(_dataCollection, ct.TranslateCode("ArticleLocationProtocol"));

            // Label
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SearchForData");

            // Bottom
            ResetSelectedTextes();
            // The total label text is only written by SetTotalTextes.
            TextBlockSelectedAmount.ToolTip =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSelectedAmount");
            TextBlockTotalAmount.ToolTip =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipTotalAmount");
        }
        #endregion

        #region [Filter]
        /// <summary>
        /// Enter in either box triggers a full re-render.
        /// </summary>
        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
            Ribbon.NumericUpDownLimit.KeyDown += TextBoxSearch_KeyDown;
            ReRenderDataGrid();
        }

        private void FilterDataGrid(string filterText)
        {
            // If locked or not yet loaded, the grid keeps whatever source it already has.
            if (!_lockFilter && InitialLoading.PersonLoaded)
            {
                // The source is cleared first so the grid drops its old rows before either branch
                // assigns a new one.
                DataGrid.ItemsSource = null;
                string searchText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
                if (!string.IsNullOrEmpty(searchText))
                {
                    // Ordinal, case-sensitive match: the text "A1" keeps a protocol whose
                    // Identifier or Name contains "A1", or any of whose entries has a barcode
                    // containing it; a null barcode counts as no match because "?.Contains" yields
                    // null and "== true" is false. The result is a separate list, so later changes
                    // to the collection don't show until the next filter pass.
                    var filtered = DataCollection.CurrentInstance.ArticleLocationProtocols
                        .Where(i => i.Identifier.Contains(searchText) ||
                                    i.Name.Contains(searchText) ||
                                    i.LocationProtocolEntries.Any(e => e.Barcode?.Contains(searchText) == true))
                        .ToList();
                    DataGrid.ItemsSource = filtered;
                }
                else
                {
                    // An empty search binds the live collection itself rather than a copy.
                    DataGrid.ItemsSource = DataCollection.CurrentInstance.ArticleLocationProtocols;
                }

                DataGrid.Items.Refresh();
                // After the first real filter pass the placeholder switches from the search prompt
                // set in TranslateControls to the no-results text.
                NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            }
        }
        #endregion

        #region [Key Down]
        /// <summary>
        /// Only Return acts; exceptions are logged and not passed on to WPF.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null && e.Key == Key.Return)
                    ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        #endregion

        #region [Datagrid]
        /// <summary>
        /// Sort column and direction are read before rebinding and reapplied afterwards, because
        /// assigning a new ItemsSource gives the grid a new view without the user's sort.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                string temp = DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection direction = DataGridFactory.GetDataGridSortDirection(DataGrid);

                _selected = DataGrid.SelectedItem;
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
                // Selection is restored only when the same item is found among the new items; a
                // row filtered out stays unselected.
                if (_selected != null && DataGrid.Items.Contains(_selected))
                    DataGrid.SelectedItem = _selected;

                DataGridFactory.SortDataGrid(DataGrid, temp, direction, null, ListSortDirection.Ascending);
            }
        }

        private void InitializeDatagrid()
        {
            // Clearing first keeps repeated calls from adding the configured columns twice.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ArticleLocationProtocolColumns,
                true, 0);
        }

        #region [SelectionChanged]
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    // The cast throws InvalidCastException if the selected item is not an
                    // ArticleLocationProtocol; the catch below logs it and the counter is not
                    // updated.
                    var _ = (ArticleLocationProtocol)DataGrid.SelectedItem;
                    // Shows the full multi-selection count, e.g. three selected rows give the
                    // translated label followed by 3.
                    SetSelectedTextes(DataGrid.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
            }
        }

        private void SetSelectedTextes(int count)
        {
            TextBlockSelectedAmount.Text = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {count}";
        }

        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {0}";
        }

        private void SetTotalTextes(int resultCount)
        {
            // Writes the translated total label followed by resultCount, e.g. 42 gives the label
            // then "42".
            TextBlockTotalAmount.Text = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalAmount")} {resultCount}";
        }
        #endregion

        #region [MouseDoubleClick]
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only double-clicks on an element inside a DataGridRow open the editor; clicks on
                // headers or empty grid space are ignored.
                if (e.MouseDevice.DirectlyOver is FrameworkElement element &&
                    element.FindAncestor<DataGridRow>() != null)
                {
                    // Goes through the routed command, so CanEdit still requires exactly one
                    // selected row and the EDIT right.
                    CommandEdit.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
        #endregion
        #endregion

        #region [Command Bindings]

        /// <summary>
        /// Each command gets a CommandBinding on this control, and the matching ribbon buttons and
        /// key gestures point to the same command. New, Edit and Remove also get a rights check
        /// that controls whether they can run. Calling this twice throws ArgumentException from
        /// Dictionary.Add, because the keys are already present.
        /// </summary>
        private void HandleCommandBindings()
        {
            // Create
            CommandBinding create = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            CommandBindings.Add(create);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            // Edit
            CommandBinding edit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(edit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            // Remove
            CommandBinding remove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(remove);
            Ribbon.DeleteButton.Command = CommandRemove;
            // The Delete gesture is registered on the grid with no modifier, unlike the other
            // gestures, which are registered on the whole control.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);

            CommandBinding find = new CommandBinding(CommandFind, FindExecuted);
            CommandBindings.Add(find);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            // ResetFilter
            CommandBinding reset = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            CommandBindings.Add(reset);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            Ribbon.ResetButtonNum.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            // ContextMenu
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            CommandBinding search = new CommandBinding(CommandSearch, SearchExecuted);
            CommandBindings.Add(search);
            Ribbon.SearchButton.Command = CommandSearch;
            Ribbon.SearchButtonNum.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);
        }
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating needs the CREATE right on the BookEntry container, checked against the
            // current user's combined rights bit mask.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.BookEntry, "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row plus the EDIT right; deleting below accepts
            // any non-empty selection plus DELETE.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.BookEntry, "EDIT");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.BookEntry, "DELETE");
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.NewButton.IsEnabled)
                {
                    // A null protocol opens the dialog for a new record; the grid is refreshed
                    // only if the dialog reports it saved.
                    var handler = new ArticleLocationProtocolHandler(_owner, null);
                    handler.ShowDialog();
                    if (handler.Saved)
                        ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
            }
        }

        private async void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // Read before the try, so the finally block runs even if the selected item is not a
            // protocol.
            ArticleLocationProtocol protocol = (ArticleLocationProtocol)DataGrid.SelectedItem;
            try
            {
                if (Ribbon.EditButton.IsEnabled && protocol != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Loading);
                    // Fetches the full protocol by Hashcode before editing, behind a loading
                    // splash.
                    protocol = DataCollection.CurrentInstance.ArticleLocationProtocols.EnsureLoaded(protocol.Hashcode);
                    ArticleLocationProtocolHandler handler = new ArticleLocationProtocolHandler(_owner, protocol) { Owner = _owner };
                    // The splash is stopped before the modal dialog opens so it doesn't stay over
                    // it; the finally block stops it again if loading throws.
                    SplashScreenFactory.StopSplashScreen(true, _owner);
                    handler.ShowDialog();
                    if (handler.Saved)
                        ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true, _owner);
            }
        }

        // remove button clicked
        private async void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Short-circuit order: the confirmation dialog appears only when deleting is
                // enabled and a row is selected, and deletion proceeds only on OK.
                if (Ribbon.DeleteButton.IsEnabled && DataGrid.SelectedItem != null &&
                    PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ArticleLocationProtocol") == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Loading);

                    // Only DataGrid.SelectedItem is deleted, even when several rows are selected.
                    ArticleLocationProtocol removed = (DataGrid.SelectedItem as ArticleLocationProtocol);

                    // The delete is awaited against the local database client taken from the
                    // service provider; the in-memory collection changes only if the client
                    // reports success.
                    bool success = await DataCollection.CurrentInstance.ServiceProviderOwnDatabase.GetRequiredService<RenreTra.LocalData.Clients.ArticleLocationProtocolClient>().DeleteAsync(removed.Hashcode);

                    if (success)
                    {
                        // Es wird sofort gelöscht, ohne die DataCollection neu zu befüllen, um Zeit zu sparen.
                        DataCollection.CurrentInstance.ArticleLocationProtocols.Remove(DataGrid.SelectedItem as ArticleLocationProtocol);
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
            }
            finally
            {
                // Runs on every path, including when the user cancels and no splash was shown.
                SplashScreenFactory.StopSplashScreen(true, _owner);
            }
        }

        // find button clicked
        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // fokus textbox for search
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
            }
        }

        // search button clicked
        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The search button does the same as Enter in the search box.
                if (_dataCollection != null)
                    ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
            }
        }

        // reset button clicked
        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.ResetButton.IsEnabled)
                {
                    // The filter is locked while the box is cleared and focused, then unlocked, so
                    // the only rebinding is the re-render below, which reads the now-empty box and
                    // binds the full collection.
                    _lockFilter = true;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                    _lockFilter = false;
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
            }
        }

        #endregion
    }
}
