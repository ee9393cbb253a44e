/*
 * A WPF user control that shows the required document definition groups of a shared DataCollection
 * in a DataGrid and lets the user create, edit, delete, duplicate and search them through ribbon
 * buttons, key gestures and a context menu. The parameterless constructor only loads the XAML, so
 * Initialize must be called before use: it stores the owner window and data, wires every routed
 * command, fills and sorts the grid, hooks the search box, translates labels and creates the
 * synchronizing log object that edits use for locking. Each can-execute handler checks a named
 * user right against the current user's combined rights bit mask, and each executed handler checks
 * the matching ribbon button again before acting. Every successful change ends in
 * ReRenderDataGrid, which reloads the collection, applies the name filter from the search box and
 * restores selection and sort order. Handler exceptions are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.DataWarehouse.Controller.Synchronizing;

namespace IxriNo.Visuals.Resources
{
    public partial class RequiredDocumentDefinitionGroupUserControl : UserControl, IInactiveCommandHolder
    {
        #region Fields
        /// <summary>
        /// Window that owns the handler dialogs and the delete confirmation popup; it is set only
        /// by Initialize.
        /// </summary>
        Window _owner;
        DataCollection _dataCollection;
        DataWarehouse.Models.ThreadUtilities _threadUtilities;
        /// <summary>
        /// Routed commands keyed by name, which the context menu receives; lookups must use the
        /// exact keys added in HandleCommandBindings, for example "Find" and "ResetFilter" rather
        /// than "CommandFind".
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// Used to test, take and release edit locks; it is created at the end of Initialize, so
        /// EditExecuted relies on Initialize having finished.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        
        /// <summary>
        /// While true, FilterDataGrid leaves the grid untouched; ResetFilterExecuted sets it only
        /// around clearing the search text.
        /// </summary>
        private bool _lockFilter = false;
        private ContextMenu.ResourcesContextMenu _contextMenu;

        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandImportCsv = new RoutedCommand();
        public RoutedCommand CommandExportCsv = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        /// <summary>
        /// Holds the grid selection across a refilter in ReRenderDataGrid, because replacing
        /// ItemsSource drops the selection.
        /// </summary>
        private object _selected;

        #region Command usage support

        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }

        /// <summary>
        /// collects the inactive command bindings
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

        /// <summary>
        /// handles the command bindings
        /// </summary>
        private void HandleCommandBindings()
        {
            // Every command follows the same pattern: a binding on this control, a ribbon button
            // and a key gesture, and an entry in the command dictionary. The context menu further
            // down is built from that dictionary.
            CommandBinding newCommandBinding = new CommandBinding(CommandNew,
                new ExecutedRoutedEventHandler(this.NewExecuted),
                new CanExecuteRoutedEventHandler(this.CanCreate));
            this.CommandBindings.Add(newCommandBinding);
            this._commandCollection.Add("CommandNew", CommandNew);
            this.Ribbon.NewButton.Command = CommandNew;
            Controller.Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);
            CommandBinding editCommandBinding = new CommandBinding(CommandEdit,
                new ExecutedRoutedEventHandler(this.EditExecuted),
                new CanExecuteRoutedEventHandler(this.CanEdit));
            this.CommandBindings.Add(editCommandBinding);
            this._commandCollection.Add("CommandEdit", CommandEdit);
            this.Ribbon.EditButton.Command = CommandEdit;
            Controller.Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);
            CommandBinding removeCommandBinding = new CommandBinding(CommandRemove,
                new ExecutedRoutedEventHandler(this.RemoveExecuted),
                new CanExecuteRoutedEventHandler(this.CanDelete));
            this.CommandBindings.Add(removeCommandBinding);
            this.Ribbon.DeleteButton.Command = CommandRemove;
            // Delete is registered on the grid itself with no modifier, so the key removes rows
            // only while the grid has focus.
            Controller.Auxiliaries.AddKeyGesture(this.DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            this._commandCollection.Add("CommandRemove", CommandRemove);
            CommandBinding copyCommandBinding = new CommandBinding(CommandDuplicate,
                new ExecutedRoutedEventHandler(this.DuplicateExecuted),
                new CanExecuteRoutedEventHandler(this.CanCopy));
            this.CommandBindings.Add(copyCommandBinding);
            this.Ribbon.CopyButton.Command = CommandDuplicate;
            Controller.Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            this._commandCollection.Add("CommandDuplicate", CommandDuplicate);
            CommandBinding searchCommandBinding = new CommandBinding(CommandFind, this.FindExecuted);
            this.CommandBindings.Add(searchCommandBinding);
            Controller.Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            this._commandCollection.Add("Find", CommandFind);
            CommandBinding resetFilterCommandBinding = new CommandBinding(CommandResetFilter, this.ResetFilterExecuted);
            this.CommandBindings.Add(resetFilterCommandBinding);
            Controller.Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            this.Ribbon.ResetButton.Command = CommandResetFilter;
            this._commandCollection.Add("ResetFilter", CommandResetFilter);
            // The context menu is given the dictionary after New, Edit, Remove, Duplicate, Find
            // and ResetFilter have been added. CommandSearch is added only after this.
            this._contextMenu = new ContextMenu.ResourcesContextMenu(this._dataCollection, this._commandCollection);
            this.DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);
            CommandBinding searchButtonCommandBinding = new CommandBinding(CommandSearch, this.SearchExecuted);
            this.CommandBindings.Add(searchButtonCommandBinding);
            this.Ribbon.SearchButton.Command = CommandSearch;
            this._commandCollection.Add("CommandSearch", CommandSearch);
            DataWarehouse.Controller.CommandController.EnableVisibilityCommandHandling(this);
        }
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating needs only the CREATE right and no selection.
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, DataWarehouse.Models.UserRightContainer.RequiredDocumentDefinitionGroup, "CREATE");
        }
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing requires exactly one selected row, because the edit dialog opens a single
            // object; with two or more rows selected the command is disabled.
            e.CanExecute = this.DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, DataWarehouse.Models.UserRightContainer.RequiredDocumentDefinitionGroup, "EDIT");
        }
        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating makes a new object, so it checks the CREATE right rather than EDIT, and
            // it also requires exactly one selected row.
            e.CanExecute = this.DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, DataWarehouse.Models.UserRightContainer.RequiredDocumentDefinitionGroup, "CREATE");
        }
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Deleting allows any number of selected rows above zero, matching the loop in
            // RemoveExecuted.
            e.CanExecute = this.DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, DataWarehouse.Models.UserRightContainer.RequiredDocumentDefinitionGroup, "DELETE");
        }
        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, DataWarehouse.Models.UserRightContainer.RequiredDocumentDefinitionGroup, "READ");
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The button's IsEnabled state is checked again here because the key gesture can
                // run the command independently of the button.
                if (this.Ribbon.NewButton.IsEnabled)
                {
                    // A handler built without an existing object opens an empty form; the grid is
                    // refreshed only if the dialog reports that it saved.
                    RequiredDocumentDefinitionGroupHandler handler = new RequiredDocumentDefinitionGroupHandler(this._dataCollection);
                    handler.Owner = this._owner;
                    handler.ShowDialog();
                    if (handler.Saved)
                    {
                        this.ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ee)
            {
                ee.Log();
            }
        }
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            DataWarehouse.Models.Storable.RequiredDocumentDefinitionGroup reqDocDefGroup = (DataWarehouse.Models.Storable.RequiredDocumentDefinitionGroup)this.DataGrid.SelectedItem;
            // Records whether this call took the lock, so the finally block releases only a lock
            // it owns and never one held by someone else.
            bool lockedByMe = false;
            try
            {
                if (this.Ribbon.EditButton.IsEnabled && reqDocDefGroup != null)
                {
                    RequiredDocumentDefinitionGroupHandler reqDocDefGroupHandler = new RequiredDocumentDefinitionGroupHandler(this._dataCollection, reqDocDefGroup);
                    reqDocDefGroupHandler.Owner = this._owner;
                    // If the object is already locked, the dialog still opens but read-only and
                    // with a translated notice; otherwise this call takes the lock before showing
                    // the dialog.
                    if (this._syncLogDao.ObjectIsLocked(reqDocDefGroup))
                    {
                        reqDocDefGroupHandler.EnableReadOnlyForm(true, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        this._syncLogDao.LockObject(reqDocDefGroup);
                        lockedByMe = true;
                    }
                    reqDocDefGroupHandler.ShowDialog();
                    if (reqDocDefGroupHandler.Saved)
                    {
                        this.ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ee)
            {
                ee.Log();
            }
            finally
            {
                // Runs even when the dialog or the save throws, so a lock taken above cannot
                // outlive the dialog.
                if(lockedByMe)
                {
                    _syncLogDao.ReleaseObject(reqDocDefGroup);
                }
            }
        }
        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if(this.Ribbon.DeleteButton.IsEnabled && this.DataGrid.SelectedItem != null)
                {
                    if(Visuals.Controller.PopupControls.DialogueDeleteObject(this._owner, this._dataCollection.Configuration, "Holiday") == MessageBoxResult.OK)
                    {
                        // Every selected row that is still in the shared collection gets a
                        // deletion history entry, is flagged IsDeleted and passed to the storing
                        // processor, and is then removed from the collection. Rows no longer in
                        // the collection are skipped. The grid is re-rendered once, after the
                        // loop.
                        for(int i = 0; i < this.DataGrid.SelectedItems.Count; i++)
                        {
                            if(this._dataCollection.RequiredDocumentDefinitionGroups.Contains((DataWarehouse.Models.Storable.RequiredDocumentDefinitionGroup)this.DataGrid.SelectedItems[i]))
                            {
                                HistoryHandlerController.CreateHistoryDeleted(
                                    this._dataCollection,
                                    HistoryParticipatorType.RequiredDocumentDefinitionGroup,
                                    (DataWarehouse.Models.Storable.RequiredDocumentDefinitionGroup)this.DataGrid.SelectedItems[i]);
                                ((DataWarehouse.Models.Storable.RequiredDocumentDefinitionGroup)this.DataGrid.SelectedItems[i]).IsDeleted = true;
                                // The flagged object is handed to the storing processor before it
                                // is removed from the in-memory collection.
                                StoringProcessor.HandleStorable((DataWarehouse.Models.Storable.RequiredDocumentDefinitionGroup)this.DataGrid.SelectedItems[i]);
                                this._dataCollection.RequiredDocumentDefinitionGroups.Remove((DataWarehouse.Models.Storable.RequiredDocumentDefinitionGroup)this.DataGrid.SelectedItems[i]);
                            }
                        }
                        this.ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ee)
            {
                ee.Log();
            }
        }


        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Ribbon.CopyButton.IsEnabled && this.DataGrid.SelectedItem != null)
                {
                    // The splash screen shows progress while the copy is stored; the finally block
                    // stops it on every path, including when the guard above skips the work.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    SplashScreenFactory.SetCurrentStateInfo(this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));
                    DataWarehouse.Models.Storable.RequiredDocumentDefinitionGroup reqDocDefGroup = this.DataGrid.SelectedItem as DataWarehouse.Models.Storable.RequiredDocumentDefinitionGroup;
                    DataWarehouse.Models.Storable.RequiredDocumentDefinitionGroup reqDocDefGroupNew = new DataWarehouse.Models.Storable.RequiredDocumentDefinitionGroup();
                    // The new object's load, store and change flags are set before Clone, which
                    // fills it from the source through the ref parameter.
                    reqDocDefGroupNew.IsLoaded = true;
                    reqDocDefGroupNew.IsStored = false;
                    reqDocDefGroupNew.HasChanged = false;
                    reqDocDefGroup.Clone(ref reqDocDefGroupNew);
                    // Creator and last-modifier hashcodes are set after cloning so they name the
                    // current user instead of values copied from the source.
                    reqDocDefGroupNew.CreatedByHashcode = this._dataCollection.CurrentUser.Hashcode;
                    reqDocDefGroupNew.LastModifiedByHashcode = this._dataCollection.CurrentUser.Hashcode;
                    // The copy is stored first, then added to the shared collection, and then a
                    // history entry linking source and copy is written.
                    StoringProcessor.HandleStorable(reqDocDefGroupNew);
                    this._dataCollection.RequiredDocumentDefinitionGroups.Add(reqDocDefGroupNew);
                    HistoryHandlerController.CreateHistoryDuplicated(this._dataCollection, HistoryParticipatorType.RequiredDocumentDefinitionGroup, reqDocDefGroup, reqDocDefGroupNew);
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ee)
            {
                ee.Log();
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
                // Find only moves keyboard focus to the ribbon search box; the filtering itself
                // happens on Return or through the search command.
                this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception ee)
            {
                ee.Log();
            }
        }

        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this._dataCollection != null)
                {
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ee)
            {
                ee.Log();
            }
        }
        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Ribbon.ResetButton.IsEnabled)
                {
                    // The lock spans only the text reset and focus. It is cleared again before
                    // ReRenderDataGrid, which then filters with the empty text; an empty string is
                    // contained in every name, so all groups are shown.
                    this._lockFilter = true;
                    this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                    this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                    this._lockFilter = false;
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ee)
            {
                ee.Log();
            }
        }
        #endregion
        #endregion
        #region Constructors
        /// <summary>
        /// Creates a new instance of the <see cref="RequiredDocumentDefinitionGroupUserControl"/> class.
        /// </summary>
        /// <remarks>Empty constructor required for designer support.</remarks>
        public RequiredDocumentDefinitionGroupUserControl()
        {
            this.InitializeComponent();
        }
        #endregion
        #region Methods
        #region Public
        /// <summary>
        /// Initializes the RequiredDocumentDefinitionGroupUserControl
        /// </summary>
        /// <param name="owner">The window owning the dialogs opened by this control.</param>
        /// <param name="dataCollection">The global <see cref="DataCollection"/> object containing all needed application metadata.</param>
        /// <param name="threadUtilities">The global <see cref="DataWarehouse.Models.ThreadUtilities"/> object containing all needed application thread metadata.</param>
        public void Initialize(Window owner, DataCollection dataCollection, DataWarehouse.Models.ThreadUtilities threadUtilities)
        {
            // Order matters here: commands are bound before the grid is filled, and the
            // synchronizing log object is created last, so edit locking is available only once
            // this method returns.
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._threadUtilities = threadUtilities;
            this.HandleCommandBindings();
            this.InitializeDatagrid();
            this.InitializeFilter();
            this.TranslateControls();
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        /// <summary>
        /// Translates all controls to the current defined language.
        /// </summary>
        private void TranslateControls()
        {
            Visuals.Controller.ControlTranslator translator = Visuals.Controller.ControlTranslator.Instance(_dataCollection);
            // The ribbon receives the translated title for this resource type, and the empty-grid
            // label gets its translated text.
            this.Ribbon.TranslateControls(_dataCollection, translator.TranslateCode("RequiredDocumentDefinitionGroup"));
            this.NoDataLabel.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }
        private void InitializeFilter()
        {
            // Only the Return key triggers a refilter; typing alone does not change the grid.
            this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }
        /// <summary>
        /// Filteres the datagrid for defined values.
        /// </summary>
        /// <param name="filterText">The text to filter to.</param>
        private void FilterDataGrid(string filterText)
        {
            if (!this._lockFilter)
            {
                // ItemsSource is cleared first, so the grid drops its old item view before it gets
                // the new filtered list.
                this.DataGrid.ItemsSource = null;
                // Keeps the groups whose Name contains the text with an ordinal, case-sensitive
                // match: with filter "Tax", the name "Tax forms" is kept and "tax forms" is
                // dropped. The result is a copied list, so later changes to the shared collection
                // appear only after the next re-render.
                this.DataGrid.ItemsSource = this._dataCollection.RequiredDocumentDefinitionGroups.Where(rddg => rddg.Name.Contains(filterText)).ToList();
            }
        }
        #endregion
        #region Protected
        #endregion
        #region Private
        #region Eventhandling
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // The null check covers key presses that arrive before Initialize has set the data
                // collection.
                if (this._dataCollection != null && e.Key == Key.Return)
                {
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ee)
            {
                ee.Log();
            }
        }
        #endregion
        #region Support Methods

        /// <summary>
        /// Rerenders the datagrid to reflect current status (Reload).
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (this._dataCollection != null)
            {
                // The sort column and direction are read after the data is assigned but before the
                // filter replaces ItemsSource, so the user's current sort can be applied again to
                // the new list.
                Controller.DataGridControls.AssignDataToDataGrid(this.DataGrid, _dataCollection.RequiredDocumentDefinitionGroups);
                string sortProperty = Controller.DataGridFactory.GetDataGridSortColumn(this.DataGrid);
                ListSortDirection direction = Controller.DataGridFactory.GetDataGridSortDirection(this.DataGrid);

                this._selected = this.DataGrid.SelectedItem;
                this.FilterDataGrid(this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
                // The earlier selection is restored only if it is still in the filtered list; for
                // example, a selected group that no longer matches the search text stays
                // unselected.
                if (this._selected != null && this.DataGrid.Items.Contains(this._selected))
                {
                    this.DataGrid.SelectedItem = this._selected;
                }
                Controller.DataGridFactory.SortDataGrid(this.DataGrid, sortProperty, direction);
            }
        }
        /// <summary>
        /// Renders the datagrid columns and assigns the data sorted by name.
        /// </summary>
        private void InitializeDatagrid()
        {
            // Columns are cleared first so calling this again does not add duplicate columns; the
            // columns come from the configuration, and the initial order is by Name ascending.
            this.DataGrid.Columns.Clear();
            Controller.DataGridControls.RenderDataGridColumns(this.DataGrid, this._dataCollection.Configuration.RequiredDocumentDefinitionGroupColumns);
            Controller.DataGridControls.AssignDataToDataGrid(this.DataGrid, _dataCollection.RequiredDocumentDefinitionGroups);
            Controller.DataGridFactory.SortDataGrid(this.DataGrid, "Name", ListSortDirection.Ascending);
        }
        #endregion
        #endregion
        #endregion

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With a selection, the status text shows the translated label followed by the
                // count, e.g. three selected rows give the label and " 3"; with no selection or no
                // data collection, the text is cleared.
                if (this._dataCollection != null && this.DataGrid.SelectedItem != null)
                {
                    DataWarehouse.Models.Storable.RequiredDocumentDefinitionGroup reqDocDefGroup = (DataWarehouse.Models.Storable.RequiredDocumentDefinitionGroup)this.DataGrid.SelectedItem;
                    this.SetSelectedTextes(this.DataGrid.SelectedItems.Count);
                }
                else
                {
                    this.ResetSelectedTextes();
                }
            }
            catch (Exception ee)
            {
                ee.Log();
            }
        }
        private void SetSelectedTextes(int count)
        {
            this.TextBlockSelectedAmount.Text = string.Format("{0} {1}", this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), count);
        }
        private void ResetSelectedTextes()
        {
            this.TextBlockSelectedAmount.Text = "";
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Walks up from the element directly under the mouse to its DataGridRow, so
                // double-clicks on headers or empty grid space do not start an edit.
                DependencyObject dep = (DependencyObject)e.MouseDevice.DirectlyOver;
                if (dep != null && dep is FrameworkElement)
                {
                    DataGridRow row = ((FrameworkElement)dep).FindAncestor<DataGridRow>();
                    if (row != null)
                    {
                        // Runs the edit command on this control, so EditExecuted still applies its
                        // own ribbon button and selection checks.
                        this.CommandEdit.Execute(null, this);
                    }
                }
            }
            catch (Exception ee)
            {
                ee.Log();
            }
        }

        /// <summary>
        /// Lets outside code select a given group in the grid; this does not change the filter or
        /// the sort order.
        /// </summary>
        public void SelectRequiredDocumentDefinitionGroup(DataWarehouse.Models.Storable.RequiredDocumentDefinitionGroup requiredDocumentDefinitionGroup)
        {
            this.DataGrid.SelectedItem = requiredDocumentDefinitionGroup;
        }
    }
}
