/*
 * Hosts a ribbon and a data grid listing the data collection's process export configurations, and
 * lets the user create, edit, duplicate, delete and text-filter them. Initialize must run once
 * after construction: it stores the owner window, data collection and thread utilities, then wires
 * routed commands to handlers, ribbon buttons, key gestures and a context menu, builds the grid
 * columns and applies the filter. The CanExecute methods combine the grid selection count with the
 * user's PROCESSEXPORTCONFIGURATION rights. The execute handlers either open a
 * ProcessExportConfigurationHandler dialog or change the shared ProcessExportConfigurations
 * collection and pass items to StoringProcessor. Each change that succeeds ends in
 * ReRenderDataGrid, which rebuilds the grid items while keeping selection and sort.
 */
#region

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
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;

#endregion

namespace CyraRex.Resources
{
    public partial class ProcessExportUserControl : UserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Maps string keys to this control's routed commands and is exposed through
        /// CommandCollection and handed to the context menu; keys must be unique because
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        private readonly Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        private SynchronizingLogDataAccessObject _syncLogDao;
        private ResourcesContextMenu _contextMenu;

        /// <summary>
        /// Holds the grid selection across the ItemsSource reset inside ReRenderDataGrid so it can
        /// be restored afterwards.
        /// </summary>
        private object _selected = null;

        #region Commands

        /// <summary>
        /// Each command gets its CommandBinding, button and key gesture in HandleCommandBindings;
        /// before Initialize runs, none of them is bound on this control.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        public Dictionary<string, RoutedCommand> CommandCollection => _commandCollection;

        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        #endregion

        /// <summary>
        /// Only builds the XAML tree; the control cannot be used until Initialize supplies the data
        /// collection.
        /// </summary>
        public ProcessExportUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: HandleCommandBindings needs _dataCollection for the context menu, and
        /// InitializeFilter calls ReRenderDataGrid, which relies on the columns and data set up by
        /// InitializeDatagrid. A second call would throw, since the dictionary Add calls reject
        /// keys that already exist.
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


        #region Setup

        private void TranslateControls()
        {
            // Ribbon labels come from the translation code resolved here, and the label shown for
            // an empty grid uses the NoDataFound text.
            var controlTranslator = ControlTranslator.Instance(_dataCollection);
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("RibbonJSONProcessExport"));
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        private void HandleCommandBindings()
        {
            // Neu
            var cb = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            // Each block follows the same pattern: bind the command to its Executed and CanExecute
            // handlers, register it under a key, attach it to a ribbon button and add a key
            // gesture.
            CommandBindings.Add(cb);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            // Bearbeiten
            cb = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(cb);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);


            // Löschen
            cb = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(cb);
            Ribbon.DeleteButton.Command = CommandRemove;
            // The Delete gesture is registered on the grid itself with no modifier, unlike the
            // other gestures, which are registered on the whole control.
            Auxiliaries.AddKeyGesture(DataGridProcessExport, Key.Delete, ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);

            // Duplicate
            cb = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            CommandBindings.Add(cb);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);

            // Find
            cb = new CommandBinding(CommandFind, FindExecuted);
            // Find and reset filter have no CanExecute handler, so WPF treats them as always
            // executable.
            CommandBindings.Add(cb);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            // Filter löschen
            cb = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            CommandBindings.Add(cb);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            // Context Menu
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            // Built from the command dictionary as filled so far; CommandSearch is added only
            // after this point.
            DataGridProcessExport.ContextMenu = _contextMenu.GetContextMenu(this);

            // Search
            cb = new CommandBinding(CommandSearch, SearchExecuted);
            CommandBindings.Add(cb);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);

            // Sichtbarkeit einstellen
            CommandController.EnableVisibilityCommandHandling(this);
        }

        /// <summary>
        /// Recursively clears the command references from the items of every menu in _contextMenus,
        /// then empties the list.
        /// </summary>
        public void CleanUpGarbage()
        {
            foreach (var contextMenu in _contextMenus) Auxiliaries.ClearCommandsForItemCollectionRecursive(contextMenu.Items);

            _contextMenus.Clear();
        }

        #endregion

        public List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();

        #region Event Handling

        #region Command Handling, CanExecute Methods and Key Bindings

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating needs only the CREATE right; the current selection does not matter.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESSEXPORTCONFIGURATION", "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing requires exactly one selected row; for example, two selected rows disable it
            // even when the user holds the EDIT right.
            e.CanExecute = DataGridProcessExport.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESSEXPORTCONFIGURATION", "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating checks the CREATE right rather than EDIT, since it produces a new
            // configuration, and it also requires exactly one selected row.
            e.CanExecute = DataGridProcessExport.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESSEXPORTCONFIGURATION", "CREATE");
            // The type check runs only after the first test passed, so SelectedItem is non-null
            // here; only the Json, Exchange and JsonPositionBased export types can be duplicated.
            if (e.CanExecute)
                e.CanExecute =
                    ((ProcessExportConfiguration)DataGridProcessExport.SelectedItem).ProcessExportTypeNumericValue == ProcessExportType.Json.NumericValue ||
                    ((ProcessExportConfiguration)DataGridProcessExport.SelectedItem).ProcessExportTypeNumericValue == ProcessExportType.Exchange.NumericValue ||
                    ((ProcessExportConfiguration)DataGridProcessExport.SelectedItem).ProcessExportTypeNumericValue == ProcessExportType.JsonPositionBased.NumericValue;
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Deleting allows any number of selected rows above zero.
            e.CanExecute = DataGridProcessExport.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESSEXPORTCONFIGURATION", "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESSEXPORTCONFIGURATION", "READ");
        }


        /// <summary>
        /// The optional argument lets the method be called without event args. Checking the ribbon
        /// button's enabled state again means the handler does nothing while the button is
        /// disabled, whichever route invoked it.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            var processExportConfiguration = (ProcessExportConfiguration)DataGridProcessExport.SelectedItem;
            var isLocked = false;
            try
            {
                if (Ribbon.EditButton.IsEnabled && processExportConfiguration != null)
                {
                    var processExportConfigurationHandler = new ProcessExportConfigurationHandler(_dataCollection, processExportConfiguration)
                    {
                        Owner = _owner
                    };
                    processExportConfigurationHandler.ShowDialog();
                    // The grid is refreshed only when the dialog reports a save; cancelling leaves
                    // the grid untouched.
                    if (processExportConfigurationHandler.Saved) ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                if (isLocked) _syncLogDao.ReleaseObject(processExportConfiguration);
            }
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same guard as in edit: a disabled New button turns the call into a no-op.
                if (Ribbon.NewButton.IsEnabled)
                {
                    var processExportConfigurationHandler = new ProcessExportConfigurationHandler(_dataCollection)
                    {
                        Owner = _owner
                    };
                    processExportConfigurationHandler.ShowDialog();
                    if (processExportConfigurationHandler.Saved) ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.DeleteButton.IsEnabled && DataGridProcessExport.SelectedItem != null)
                {
                    // Nothing is changed unless the user confirms with OK.
                    var result = PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.ProcessExport.DisplayName);
                    if (result == MessageBoxResult.OK)
                    {
                        // Each selected item is first checked against the shared collection, then
                        // flagged IsDeleted and HasChanged before StoringProcessor handles it, and
                        // only after that removed from ProcessExportConfigurations.
                        for (var i = 0; i < DataGridProcessExport.SelectedItems.Count; i++)
                            if (_dataCollection.ProcessExportConfigurations.Contains((ProcessExportConfiguration)DataGridProcessExport.SelectedItems[i]))
                            {
                                ((ProcessExportConfiguration)DataGridProcessExport.SelectedItems[i]).IsDeleted = true;
                                ((ProcessExportConfiguration)DataGridProcessExport.SelectedItems[i]).HasChanged = true;
                                StoringProcessor.HandleStorable((ProcessExportConfiguration)DataGridProcessExport.SelectedItems[i]);

                                _dataCollection.ProcessExportConfigurations.Remove((ProcessExportConfiguration)DataGridProcessExport.SelectedItems[i]);
                            }

                        // Runs once after the loop rather than once for each item.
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
                if (Ribbon.CopyButton.IsEnabled && DataGridProcessExport.SelectedItem != null)
                {
                    // Only an item still present in the shared collection is copied; Clone fills
                    // the fresh instance through the ref parameter.
                    if (_dataCollection.ProcessExportConfigurations.Contains((ProcessExportConfiguration)DataGridProcessExport.SelectedItem))
                    {
                        var newProcessExportConfig = new ProcessExportConfiguration();

                        ((ProcessExportConfiguration)DataGridProcessExport.SelectedItem).Clone(ref newProcessExportConfig);

                        // The copy is marked loaded before it is added to the shared collection
                        // and stored.
                        newProcessExportConfig.IsLoaded = true;
                        _dataCollection.ProcessExportConfigurations.Add(newProcessExportConfig);
                        StoringProcessor.HandleStorable(newProcessExportConfig);
                    }

                    // The splash screen covers the grid rebuild, and the finally block stops it on
                    // every path, including when the guard fails or an exception is logged.
                    SplashScreenFactory.ShowSplashScreen();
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
                // Find only moves keyboard focus to the ribbon search box; filtering happens on
                // Return or through the search command.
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
                // Searching re-renders the grid, which reads the current text of the search box.
                if (_dataCollection != null) ReRenderDataGrid();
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
                    // Clearing the text before re-rendering makes FilterDataGrid show the full
                    // collection.
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                    Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion


        #region UserControl setup

        /// <summary>
        /// The sort column, the sort direction and the selected item are captured first, because
        /// FilterDataGrid sets ItemsSource to null and reassigns it, which can lose both. The
        /// selection is then restored only if that item is still among the filtered items, and the
        /// sort is applied again. For example, if row X is selected and the filter text excludes X,
        /// the grid ends with no selection.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                DataGridControls.AssignDataToDataGrid(DataGridProcessExport, _dataCollection.ProcessExportConfigurations);
                var column = DataGridFactory.GetDataGridSortColumn(DataGridProcessExport);
                var direction = DataGridFactory.GetDataGridSortDirection(DataGridProcessExport);
                _selected = DataGridProcessExport.SelectedItem;
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
                if (_selected != null)
                    if (DataGridProcessExport.Items.Contains(_selected))
                        DataGridProcessExport.SelectedItem = _selected;
                DataGridFactory.SortDataGrid(DataGridProcessExport, column, direction);
            }
        }

        #region DataGrid and Ribbon initialization and setup

        private void InitializeDatagrid()
        {
            // Columns are cleared first so that rendering the configured ProcessExportColumns does
            // not add to columns already present.
            DataGridProcessExport.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridProcessExport, _dataCollection.Configuration.ProcessExportColumns, true);
            DataGridControls.AssignDataToDataGrid(DataGridProcessExport, _dataCollection.ProcessExportConfigurations);
        }

        private void InitializeFilter()
        {
            // Return in the search box re-renders the grid; the ReRenderDataGrid call that follows
            // shows the list filtered by whatever text the box already holds.
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
            ReRenderDataGrid();
        }

        /// <summary>
        /// Matching ignores case by upper-casing both sides and checks ApiTarget, the translation
        /// key of ApiMethod and ApiUsername; for example, the filter "adm" matches the username
        /// "Admin". An empty or null text shows the whole collection, and a non-empty one yields a
        /// deferred LINQ query over the shared collection.
        /// </summary>
        private void FilterDataGrid(string filterText)
        {
            try
            {
                DataGridProcessExport.ItemsSource = null;
                if (!string.IsNullOrEmpty(filterText))
                    DataGridProcessExport.ItemsSource = _dataCollection.ProcessExportConfigurations.Where(p =>
                        p.ApiTarget.ToUpper().Contains(filterText.ToUpper()) ||
                        p.ApiMethod.TranslationKey.ToUpper().Contains(filterText.ToUpper()) ||
                        p.ApiUsername.ToUpper().Contains(filterText.ToUpper()));
                else
                    DataGridProcessExport.ItemsSource = _dataCollection.ProcessExportConfigurations;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only the Return key triggers filtering, so typing alone leaves the grid
                // unchanged.
                if (_dataCollection != null)
                    if (e.Key == Key.Return)
                        ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #endregion

        #region Text display

        private void DataGridProcessExport_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Shows the translated FormSelected text followed by the count, so three selected
                // rows give that text plus " 3"; with no selection the text is cleared.
                if (_dataCollection != null && DataGridProcessExport.SelectedItem != null)
                    SetSelectedTextes(DataGridProcessExport.SelectedItems.Count);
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

        #endregion

        #region Control Events

        /// <summary>
        /// Walking up from the element under the mouse to a DataGridRow limits editing to
        /// double-clicks on rows, so headers and empty grid space do nothing.
        /// </summary>
        private void DataGridProcessExport_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //check whether the double-click is over a row
                var dependencyObject = e.MouseDevice.DirectlyOver; //get the visual on which double clicking was invoked
                if (dependencyObject != null && dependencyObject is FrameworkElement) //as the visual that was double clicked can be multiple types, best to compare at a common level
                {
                    var dataGridRow = ((FrameworkElement)dependencyObject).FindAncestor<DataGridRow>(); //get the DataGridRow instance for the visual that was double clicked
                    if (dataGridRow != null) //if the visual is not a DataGridRow, this will be null
                        CommandEdit.Execute(null, null); //execute the command
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #endregion
    }
}
