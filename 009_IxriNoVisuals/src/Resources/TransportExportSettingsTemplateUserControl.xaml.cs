/*
 * Shows transport export settings templates that have no transport shipment hash code in a data
 * grid, with a ribbon and context menu to create, edit, delete, duplicate and search them. After
 * construction, Initialize must be called with the owner window, data collection and thread
 * utilities; it wires the commands, fills and sorts the grid, hooks the search box and translates
 * the ribbon. Each command goes into CommandBindings, CommandCollection and a ribbon button or key
 * gesture, and the can-execute handlers check the user's rights and the grid selection. Every
 * change and search ends in RerenderDataGrid, which reruns the SQL filter with the search text and
 * keeps the user's sort and selection. Editing locks the template through the synchronizing log
 * while the dialog is open, or opens it read-only if it is already locked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;

namespace IxriNo.Visuals.Resources
{
    public partial class TransportExportSettingsTemplateUserControl : IInactiveCommandHolder
    {
        private System.Windows.Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Commands under the keys "CommandNew", "CommandEdit", "CommandRemove",
        /// "CommandDuplicate", "Find", "ResetFilter" and "CommandSearch"; Dictionary.Add throws on
        /// a repeated key, so HandleCommandBindings can run only once per instance.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection { get; } =
            new Dictionary<string, RoutedCommand>();

        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        /// <summary>
        /// While true, FilterDataGrid leaves the grid untouched; ResetFilterExecuted sets it around
        /// clearing the search text.
        /// </summary>
        private bool _lockFilter;
        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Selected item captured before a re-render so it can be selected again afterwards.
        /// </summary>
        private object _selected;

        /// <summary>
        /// Required by IInactiveCommandHolder; starts as an empty list.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } =
            new List<CommandBinding>();

        public TransportExportSettingsTemplateUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before any command is used, because every can-execute handler reads
        /// _dataCollection.CurrentUser and the grid, columns and ribbon are only set up here.
        /// </summary>
        public void Initialize(System.Windows.Window owner, DataCollection dataCollection,
            ThreadUtilities threadUtilities)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;

            HandleCommandBindings();
            InitializeDatagrid();
            InitializeFilter();
            TranslateControls();
            // Created after the command bindings; EditExecuted depends on it, so editing works
            // only once Initialize has returned.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("TransportExportSettingsTemplates"));

            NoDataLabel.Content =
                _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        private void FilterDataGrid(string filterText)
        {
            if (!_lockFilter)
            {
                // Clearing ItemsSource first detaches the grid from the old sequence before the
                // new filtered one is assigned.
                DataGrid.ItemsSource = null;
                // The SQL filter result is narrowed, as in InitializeDatagrid, to templates whose
                // TransportShipmentHashcode is null or empty; the Where is lazy and is enumerated
                // by the grid.
                DataGrid.ItemsSource = TransportExportSettingsTemplateSqlFilter.Filter(_dataCollection, filterText).Where(test => string.IsNullOrEmpty(test.TransportShipmentHashcode));
                // Adds a default ascending sort by Name; RerenderDataGrid then applies the sort
                // the user had.
                DataGrid.Items.SortDescriptions.Add(new SortDescription("Name",
                    ListSortDirection.Ascending));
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
                        RerenderDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        public void RerenderDataGrid()
        {
            if (_dataCollection != null)
            {
                // Column and direction are read before the filter replaces the items and restored
                // at the end, so a grid the user sorted by Comment descending is sorted that way
                // again rather than by Name.
                string sortDataGridColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);
                _selected = DataGrid.SelectedItem;
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                if (_selected != null)
                {
                    // If the previously selected template was filtered out or removed, nothing is
                    // selected.
                    if (DataGrid.Items.Contains(_selected))
                    {
                        DataGrid.SelectedItem = _selected;
                    }
                }

                DataGridFactory.SortDataGrid(DataGrid, sortDataGridColumn, sortDirection);
            }
        }

        private void InitializeDatagrid()
        {
            // Clearing the columns first keeps a repeated call from adding the configured columns
            // twice.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid,
                _dataCollection.Configuration.TransportExportSettingsTemplateColumns);
            // The first fill ignores the search text and takes the in-memory collection, still
            // without templates tied to a shipment.
            DataGridControls.AssignDataToDataGrid(DataGrid,
                _dataCollection.TransportExportSettingsTemplates.Where(test =>
                    string.IsNullOrEmpty(test.TransportShipmentHashcode)));
            // The initial sort is by Comment, while later filtering adds a sort by Name.
            DataGridFactory.SortDataGrid(DataGrid, "Comment",
                ListSortDirection.Ascending);
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The loading indicator is stopped in the finally block on every path, including when
            // the cast throws.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            try
            {
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    TransportExportSettingsTemplate template = (TransportExportSettingsTemplate)DataGrid.SelectedItem;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }

        }

    #region CommandHandling

        private void HandleCommandBindings()
        {
            // Each command follows the same pattern: a binding with its can-execute handler, an
            // entry in CommandCollection, a ribbon button and usually a key gesture on this
            // control.
            CommandBinding NewCommandBinding = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            CommandBindings.Add(NewCommandBinding);
            CommandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            CommandBinding EditCommandBinding = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(EditCommandBinding);
            CommandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            CommandBinding RemoveCommandBinding = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(RemoveCommandBinding);
            Ribbon.DeleteButton.Command = CommandRemove;
            // The Delete gesture is attached to the DataGrid with no modifier, unlike the other
            // gestures, which are attached to the control itself.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            CommandCollection.Add("CommandRemove", CommandRemove);

            CommandBinding DuplicateCommandBinding = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            CommandBindings.Add(DuplicateCommandBinding);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            CommandCollection.Add("CommandDuplicate", CommandDuplicate);

            // Find, ResetFilter and Search have no can-execute handler, so WPF treats them as
            // always executable.
            CommandBinding FindCommand = new CommandBinding(CommandFind, FindExecuted);
            this.CommandBindings.Add(FindCommand);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            CommandCollection.Add("Find", CommandFind);

            CommandBinding ResetFilterCommand = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            this.CommandBindings.Add(ResetFilterCommand);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            CommandCollection.Add("ResetFilter", CommandResetFilter);

            // The context menu is built from CommandCollection at this point, after New, Edit,
            // Remove, Duplicate, Find and ResetFilter have been added but before CommandSearch.
            _contextMenu = new ResourcesContextMenu(_dataCollection, CommandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            CommandBinding SearchCommand = new CommandBinding(CommandSearch, SearchExecuted);
            this.CommandBindings.Add(SearchCommand);
            Ribbon.SearchButton.Command = CommandSearch;
            CommandCollection.Add("CommandSearch", CommandSearch);

            // Called last so that all bindings above exist when visibility handling is enabled.
            DataWarehouse.Controller.CommandController.EnableVisibilityCommandHandling(this);
        }


        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Checks the current user's combined rights bitmask for the CREATE action on the
            // TRANSPORTEXPORTSETTINGSTEMPLATE right.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTEXPORTSETTINGSTEMPLATE", "CREATE");
        }
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row as well as the EDIT right.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTEXPORTSETTINGSTEMPLATE", "EDIT");

        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating creates a new template, so it checks the CREATE right and needs exactly
            // one selected row.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTEXPORTSETTINGSTEMPLATE", "CREATE");
        }
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // One or more selected rows are enough, because RemoveExecuted deletes every selected
            // item.
            e.CanExecute = DataGrid.SelectedItems.Count > 0 &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTEXPORTSETTINGSTEMPLATE", "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORTEXPORTSETTINGSTEMPLATE", "READ");
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try {
                // The dialog is modal; the grid is rebuilt only when the handler reports Saved.
                TransportExportSettingsTemplateHandler handler = new TransportExportSettingsTemplateHandler(_dataCollection)
                {
                    Owner = _owner
                };
                handler.ShowDialog();
                if (handler.Saved) {
                    RerenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            TransportExportSettingsTemplate template = (TransportExportSettingsTemplate)DataGrid.SelectedItem;
            // Records whether this call took the lock, so the finally block releases only a lock
            // it acquired; the lock stays in place until the dialog closes and is released even if
            // the dialog throws.
            bool lockable = false;
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    TransportExportSettingsTemplateHandler handler = new TransportExportSettingsTemplateHandler(_dataCollection, template) { Owner = _owner };
                    if (_syncLogDao.ObjectIsLocked(template))
                    {
                        // A template that is already locked opens read-only with the translated
                        // "InfoNoticeObjectLocked" notice and is neither locked nor released here.
                        handler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(template);
                        lockable = true;
                    }
                    handler.ShowDialog();
                    if (handler.Saved) {
                        RerenderDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                if (lockable)
                {
                    _syncLogDao.ReleaseObject(template);
                }
            }
        }


        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try {
                if (DataGrid.SelectedItem != null)
                {
                    // One confirmation covers all selected templates; any other answer leaves them
                    // unchanged.
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.TransportExportSettingsTemplate.DisplayName) ==
                        System.Windows.MessageBoxResult.OK)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                        try {
                            for (int i = 0; i < DataGrid.SelectedItems.Count; i++) {
                                // For each selected template: remove it from the in-memory
                                // collection, flag it IsDeleted, pass it to StoringProcessor and
                                // then write a deletion history entry.
                                TransportExportSettingsTemplate template = (TransportExportSettingsTemplate)DataGrid.SelectedItems[i];
                                _dataCollection.TransportExportSettingsTemplates.Remove(template);
                                template.IsDeleted = true;
                                StoringProcessor.HandleStorable(template);
                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection,
                                    HistoryParticipatorType.TransportExportSettingsTemplate, template);
                            }
                        }
                        finally
                        {
                            // Runs even if storing fails part way, so the grid matches the
                            // collection and the indicator stops; the exception then reaches the
                            // outer catch and is logged.
                            RerenderDataGrid();
                            SplashScreenFactory.StopSplashScreen();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Proceeds only while the ribbon copy button is enabled, in addition to the
                // command's own can-execute check.
                if (Ribbon.CopyButton.IsEnabled)
                {
                    if (DataGrid.SelectedItem != null)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection
                            .GetTranslation("InfoMessageCopy"));
                        TransportExportSettingsTemplate template = (TransportExportSettingsTemplate)DataGrid.SelectedItem;
                        TransportExportSettingsTemplate newTemplate = new TransportExportSettingsTemplate();
                        // Clone fills the new instance from the selected template; the fields
                        // below are then overwritten for the copy.
                        template.Clone(ref newTemplate);
                        // The copy is credited to the current user as both creator and last
                        // modifier.
                        newTemplate.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                        newTemplate.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                        newTemplate.IsLoaded = true;
                        // Marked as loaded, not yet stored and unchanged before it goes to
                        // StoringProcessor.
                        newTemplate.IsStored = false;
                        newTemplate.HasChanged = false;
                        StoringProcessor.HandleStorable(newTemplate);
                        // The copy joins the in-memory collection only after HandleStorable
                        // returns, so a failure while storing leaves it out of the grid.
                        _dataCollection.TransportExportSettingsTemplates.Add(newTemplate);
                        
                        // The history entry links the source template to its copy.
                        HistoryHandlerController.CreateHistoryDuplicated(_dataCollection,
                            HistoryParticipatorType.TransportExportSettingsTemplate, template, newTemplate);
                        RerenderDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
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
                // Only moves focus to the search box; filtering waits for Return or the Search
                // command.
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RerenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The lock covers clearing and focusing the text; after it is released a single
                // re-render with empty text lists all templates without a shipment hash code.
                _lockFilter = true;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                _lockFilter = false;
                RerenderDataGrid();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    #endregion

    #region events

        private void DataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // The double-click opens the editor only when the element under the mouse lies
                // inside a DataGridRow, so clicks on headers or empty grid space do nothing.
                if (e.MouseDevice.DirectlyOver is System.Windows.FrameworkElement clickedControl && clickedControl.FindAncestor<DataGridRow>() != null)
                {
                    // With a null target the command is routed from the element with keyboard
                    // focus, and its binding runs CanEdit first, so the single-selection and
                    // EDIT-right rules still apply.
                    CommandEdit.Execute(null, null);
                }                
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    #endregion
    }
}
