/*
 * Shows device check templates in a data grid and drives creating, editing, deleting, duplicating
 * and searching them through routed commands tied to ribbon buttons, key gestures and a context
 * menu. Initialize must be called once after construction: it stores the shared DataCollection,
 * wires the commands, fills and sorts the grid, hooks the search box and creates the
 * synchronizing-log object used to lock templates during editing. Each change path (saved dialog,
 * delete, duplicate, search, filter reset) ends in ReRenderDataGrid, which refills the grid
 * through the SQL filter and keeps the sort and, where possible, the selection. Command
 * availability depends on the current user's rights bit mask and on how many rows are selected.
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
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using TextBlock = System.Windows.Controls.TextBlock;
using Filter = IxriNo.DataWarehouse.Controller.Filter;

namespace CyraRex.Resources
{
    public partial class DeviceCheckTemplateUserControl : IInactiveCommandHolder
    {
        /// <summary>
        /// Owner window for the handler dialogs and for the delete confirmation.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Null until Initialize runs; the key, selection, search and refresh handlers check it
        /// before touching data.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Commands keyed by name, passed to the context menu and exposed through
        /// CommandCollection; Dictionary.Add throws on a repeated key, so each name may be
        /// registered only once.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        private ThreadUtilities _threadUtilities;
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Raised by ResetFilterExecuted while it clears the search box, so FilterDataGrid leaves
        /// the grid untouched until the single refresh that follows.
        /// </summary>
        private bool _lockFilter;
        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Row selected before a refill, kept so it can be selected again afterwards.
        /// </summary>
        private object _selected;

        public Dictionary<string, RoutedCommand> CommandCollection => _commandCollection;
        /// <summary>
        /// Part of IInactiveCommandHolder; starts as an empty list.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        public DeviceCheckTemplateUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fields are assigned first because the command bindings and the context menu read
        /// _dataCollection. Calling this a second time would make HandleCommandBindings throw on
        /// the already registered dictionary keys.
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
            // Needed only by EditExecuted, which can run only after a user action, so creating it
            // last is enough.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        private void TranslateControls()
        {
            var controlTranslator = ControlTranslator.Instance(_dataCollection);
            // Ribbon labels are translated using the translated code of the DeviceCheckTemplate
            // type name.
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode(nameof(DeviceCheckTemplate)));
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        #region Filter

        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>
        /// The grid is filled from the text in the ribbon search box, read directly, and nothing
        /// happens while _lockFilter is set.
        /// </summary>
        private void FilterDataGrid(string filterText)
        {
            if (!_lockFilter)
            {
                // Clearing ItemsSource first makes the grid drop its old items before binding the
                // new filtered result.
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = Filter.DeviceCheckTemplateSqlFilter.Filter(_dataCollection, Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
            }
        }

        /// <summary>
        /// handler for filter KeyDown event -> apply filtered data if return was pressed
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    // Only Return triggers a refresh, so typing alone does not filter the grid.
                    if (e.Key == Key.Return)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (System.Exception exception)
            {
                exception.Log();
            }
        }
        
        /// <summary>
        /// Sort column, direction and selection are captured before the refill and reapplied after
        /// it. Example: sorted by Name descending with template X selected and search text "pump";
        /// after the refill the grid is sorted by Name descending again, and X is selected only if
        /// the filtered result still contains it.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                string columnName = IxriNo.Visuals.Controller.DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection direction = IxriNo.Visuals.Controller.DataGridFactory.GetDataGridSortDirection(DataGrid);
                _selected = DataGrid.SelectedItem;
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
                // Contains checks the new item list, so a selected template that the filter now
                // excludes is not selected again.
                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }
                IxriNo.Visuals.Controller.DataGridFactory.SortDataGrid(DataGrid, columnName, direction);
            }
        }

        #endregion

        #region DataGrid

        /// <summary>
        /// Columns come from configuration; the first fill uses DeviceCheckTemplatesWithoutDummies
        /// sorted by Name ascending, while later refreshes go through the SQL filter.
        /// </summary>
        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.DeviceCheckTemplateColumns, true);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.DeviceCheckTemplatesWithoutDummies);
            IxriNo.Visuals.Controller.DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The splash is stopped in finally, so it closes even if updating the selection text
            // throws.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.CUSTOM_SYSTEM_TEXT);
            
            try
            {
                if (_dataCollection != null)
                {
                    // The cast assumes every grid item is a DeviceCheckTemplate; any other type
                    // throws and is logged.
                    DeviceCheckTemplate dev = (DeviceCheckTemplate)DataGrid.SelectedItem;
                    if (dev != null)
                    {
                        // Counts all selected rows, e.g. three selected rows give the translated
                        // "FormSelected" text followed by 3.
                        SetSelectedTextes(TextBlockSelectedAmount, DataGrid.SelectedItems.Count);
                    }
                    else
                    {
                        ResetSelectedTextes(TextBlockSelectedAmount);
                    }
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmount);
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

        private void SetSelectedTextes(TextBlock textBlock, int count)
        {
            textBlock.Text = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {count}";
        }

        private void ResetSelectedTextes(TextBlock textBlock)
        {
            textBlock.Text = "";
        }
        
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The editor opens only when the double-clicked element lies inside a DataGridRow,
                // so double-clicks on headers or empty grid space do nothing.
                IInputElement element = e.MouseDevice.DirectlyOver;
                if (element != null && element is FrameworkElement)
                {
                    if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
                    {
                        // Executing the command directly skips its CanEdit check, so the
                        // single-selection rule is not applied here; EditExecuted itself only
                        // requires a selected item.
                        this.CommandEdit.Execute(null, null);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion

        #region CommandBindings

        /// <summary>
        /// Each command gets a CommandBinding on this control, usually a ribbon button and a key
        /// gesture, and an entry in _commandCollection. Find, ResetFilter and Search have no
        /// CanExecute handler, so WPF treats them as always executable.
        /// </summary>
        private void HandleCommandBindings()
        {
            // creating

            CommandBinding commandBindingNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            this.CommandBindings.Add(commandBindingNew);
            _commandCollection.Add("CommandNew", this.CommandNew);
            this.Ribbon.NewButton.Command = CommandNew;
            this.AddKeyGesture(Key.N, this.CommandNew);
            
            CommandBinding commandBindingEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(commandBindingEdit);
            _commandCollection.Add("CommandEdit", this.CommandEdit);
            this.Ribbon.EditButton.Command = CommandEdit;
            this.AddKeyGesture(Key.E, this.CommandEdit);
            
            CommandBinding commandBindingRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            this.CommandBindings.Add(commandBindingRemove);
            this.Ribbon.DeleteButton.Command = CommandRemove;
            // The Delete gesture is attached to the grid with no modifiers, so pressing Delete
            // while typing in the search box does not remove templates.
            DataGrid.AddKeyGesture(Key.Delete, ModifierKeys.None, this.CommandRemove);
            _commandCollection.Add("CommandRemove", this.CommandRemove);
            
            CommandBinding commandBindingCopy = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            this.CommandBindings.Add(commandBindingCopy);
            this.Ribbon.CopyButton.Command = CommandDuplicate;
            this.AddKeyGesture(Key.D, this.CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", this.CommandDuplicate);

            CommandBinding commandBindingFind = new CommandBinding(CommandFind, FindExecuted);
            this.CommandBindings.Add(commandBindingFind);
            this.AddKeyGesture(Key.F, this.CommandFind);
            _commandCollection.Add("Find", this.CommandFind);

            CommandBinding commandBindingResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            this.CommandBindings.Add(commandBindingResetFilter);
            this.AddKeyGesture(Key.R, this.CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", this.CommandResetFilter);
            
            // Created after six commands are in _commandCollection; CommandSearch is added only
            // after this point.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            this.DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);
            
            CommandBinding commandBindingSearch = new CommandBinding(CommandSearch, SearchExecuted);
            this.CommandBindings.Add(commandBindingSearch);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", this.CommandSearch);

            CommandController.EnableVisibilityCommandHandling(this);
        }

        /// <summary>
        /// Each check tests the current user's combined rights bit mask for the
        /// "DEVICECHECKTEMPLATE" section and one action.
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICECHECKTEMPLATE",
                "CREATE");
        }
        /// <summary>
        /// Edit needs exactly one selected row and the EDIT right.
        /// </summary>
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                "DEVICECHECKTEMPLATE", "EDIT");
        }
        /// <summary>
        /// Duplicate needs exactly one selected row and uses the CREATE right, since it creates a
        /// new template.
        /// </summary>
        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICECHECKTEMPLATE",
                "CREATE");
        }

        /// <summary>
        /// Delete accepts one or more selected rows and needs the DELETE right.
        /// </summary>
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICECHECKTEMPLATE",
                "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICECHECKTEMPLATE",
                "READ");
        }

        /// <summary>
        /// The handler dialog is modal; the grid is refreshed only if the dialog reports Saved.
        /// </summary>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DeviceCheckTemplateHandler deviceCheckTemplateHandler = new DeviceCheckTemplateHandler(_dataCollection)
                { Owner = _owner };
                deviceCheckTemplateHandler.ShowDialog();
                if (deviceCheckTemplateHandler.Saved)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            if (DataGrid.SelectedItem != null)
            {
                DeviceCheckTemplate deviceCheckTemplate = (DeviceCheckTemplate)DataGrid.SelectedItem;
                bool lockedByHandler = false;

                try
                {
                    DeviceCheckTemplateHandler deviceCheckTemplateHandler = new DeviceCheckTemplateHandler(_dataCollection, deviceCheckTemplate) { Owner = _owner };
                    // If the template is already locked, the dialog opens read-only with a notice;
                    // otherwise this control takes the lock itself.
                    if (_syncLogDao.ObjectIsLocked(deviceCheckTemplate))
                    {
                        deviceCheckTemplateHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(deviceCheckTemplate);
                        // Records that the lock is ours, so finally releases only a lock this
                        // method took, even when the dialog throws.
                        lockedByHandler = true;
                    }
                    deviceCheckTemplateHandler.ShowDialog();
                    if (deviceCheckTemplateHandler.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
                catch (Exception exception)
                {
                    exception.Log();
                }
                finally
                {
                    if (lockedByHandler)
                    {
                        _syncLogDao.ReleaseObject(deviceCheckTemplate);
                    }
                }
            }
        }

        /// <summary>
        /// A single confirmation covers all selected rows. Templates are not deleted directly: each
        /// is removed from the in-memory list, flagged IsDeleted and queued on Storables.
        /// </summary>
        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    if (_owner.DialogueDeleteObject(_dataCollection.Configuration, OwnerType.DeviceCheckTemplate.DisplayName) == MessageBoxResult.OK)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.CUSTOM_SYSTEM_TEXT);

                        try
                        {
                            for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                            {
                                DeviceCheckTemplate deviceCheckTemplate = (DeviceCheckTemplate)DataGrid.SelectedItems[i];
                                _dataCollection.DeviceCheckTemplates.Remove(deviceCheckTemplate);
                                deviceCheckTemplate.IsDeleted = true;
                                _dataCollection.Storables.Enqueue(deviceCheckTemplate);
                            }
                        }
                        finally
                        {
                            // Runs even if one removal throws, so the grid and splash are updated;
                            // templates already processed stay removed and queued.
                            ReRenderDataGrid();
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
                // Checking the button's IsEnabled applies the CanCopy state also when the command
                // arrives through the key gesture or the context menu.
                if (Ribbon.CopyButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.CUSTOM_SYSTEM_TEXT);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));
                    DeviceCheckTemplate deviceCheckTemplateOld = (DeviceCheckTemplate)DataGrid.SelectedItem;
                    DeviceCheckTemplate deviceCheckTemplateNew = new DeviceCheckTemplate();
                    // Clone fills the new instance from the selected one; the copy is passed to
                    // StoringProcessor.HandleStorable before being added to the list and shown by
                    // the refresh.
                    deviceCheckTemplateOld.Clone(ref deviceCheckTemplateNew);
                    StoringProcessor.HandleStorable(deviceCheckTemplateNew);
                    _dataCollection.DeviceCheckTemplates.Add(deviceCheckTemplateNew);
                    ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                // Runs whether or not the guard showed the splash.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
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
                    ReRenderDataGrid();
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
                // The lock keeps FilterDataGrid from refilling while the text is cleared and the
                // box is focused; the single ReRenderDataGrid then runs with empty search text,
                // showing the unfiltered result.
                _lockFilter = true;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                _lockFilter = false;
                ReRenderDataGrid();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion
    }
}
