/*
 * Hosts a ribbon and a data grid for browsing and maintaining the zip code records held in a
 * shared DataCollection. Initialize must run once after construction: it stores the window, data
 * and helpers, wires each RoutedCommand to its handlers, ribbon button, key gesture and context
 * menu, fills and sorts the grid, and hooks the search box. The create, edit, duplicate, delete,
 * import and export commands are enabled by the current user's ZIPCODE rights, and edit, duplicate
 * and delete also by the selection count. Handlers that change data either open a modal handler
 * window or edit DataCollection.ZipCodes and Storables directly, write history entries, and finish
 * with ReRenderDataGrid, which reloads, filters and re-sorts the grid while keeping the selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.ContextMenu;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ZipCodeUserControl.xaml
    /// </summary>
    public partial class ZipCodeUserControl : UserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Name-to-command map handed to the context menu and exposed through CommandCollection;
        /// the string keys are how other code finds a command, so renaming one changes that lookup.
        /// </summary>
        Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }

        /// <summary>
        /// Owner set on every modal handler window this control opens, so the dialogs centre on and
        /// block that window.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Created at the end of Initialize and used only by EditExecuted to lock a zip code while
        /// it is being edited and to release it afterwards.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// While true, FilterDataGrid does nothing; ResetFilterExecuted raises it around clearing
        /// the search text.
        /// </summary>
        private bool _lockFilter = false;

        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandImportCsv = new RoutedCommand();
        public RoutedCommand CommandExportCsv = new RoutedCommand();
        public RoutedCommand CommandExportExcel = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();
        /// <summary>
        /// Empty list here; it is exposed through IInactiveCommandHolder together with the
        /// control's own CommandBindings, which that interface reaches through the explicit
        /// property below.
        /// </summary>
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();
        CommandBindingCollection IInactiveCommandHolder.CommandBindings => this.CommandBindings;

        ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Selection remembered by ReRenderDataGrid across reloading ItemsSource, which would
        /// otherwise clear it.
        /// </summary>
        private object _selected;
        /// <summary>
        /// Initializes a new instance of the <see cref="ZipCodeUserControl"/> class.
        /// </summary>
        public ZipCodeUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the specified owner.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="threadUtilities">The thread utilities.</param>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            // The fields are assigned before the bindings are built because the context menu and
            // every CanExecute handler read _dataCollection as soon as HandleCommandBindings runs.
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            // Calling Initialize a second time throws at the first _commandCollection.Add, because
            // the dictionary already holds those keys.
            this.HandleCommandBindings();
            this.InitializeDatagrid();
            this.InitializeFilter();
            this.TranslateControls();
            // Assigned after the bindings, which is enough because only EditExecuted reads it, and
            // only once a command actually runs.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        /// <summary>
        /// Handles the command bindings.
        /// </summary>
        private void HandleCommandBindings()
        {
            // New and CSV import both use CanCreate, so the ZIPCODE CREATE right alone enables
            // them, with no selection needed.
            CommandBinding newBinding = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            this.CommandBindings.Add(newBinding);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            CommandBinding editBinding = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(editBinding);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            // Both export commands share CanExport, which checks the EXPORT right only; when
            // nothing is selected, ExportExecuted simply does nothing.
            CommandBinding exportCsvBinding = new CommandBinding(CommandExportCsv, CSVExportExecuted, CanExport);
            this.CommandBindings.Add(exportCsvBinding);
            Auxiliaries.AddKeyGesture(this, Key.U, CommandExportCsv);
            Ribbon.ExportCSVButton.Command = CommandExportCsv;
            _commandCollection.Add("CSVExport", CommandExportCsv);

            CommandBinding exportExcelBinding = new CommandBinding(CommandExportExcel, ExcelExportExecuted, CanExport);
            this.CommandBindings.Add(exportExcelBinding);
            Ribbon.ExportExcelButton.Command = CommandExportExcel;
            _commandCollection.Add("ExcelExport", CommandExportExcel);

            CommandBinding importCsvBinding = new CommandBinding(CommandImportCsv, CSVImportExecuted, CanCreate);
            this.CommandBindings.Add(importCsvBinding);
            Auxiliaries.AddKeyGesture(this, Key.I, CommandImportCsv);
            Ribbon.ImportCSVButton.Command = CommandImportCsv;
            _commandCollection.Add("CSVImport", CommandImportCsv);

            CommandBinding removeBinding = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            this.CommandBindings.Add(removeBinding);
            Ribbon.DeleteButton.Command = CommandRemove;
            // Unlike the other gestures, Delete is attached to the grid itself with no modifier,
            // so the plain key removes rows only while the grid has focus.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);

            CommandBinding duplicateBinding = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            this.CommandBindings.Add(duplicateBinding);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);

            // Find, reset filter and search are bound without a CanExecute handler, so they are
            // always executable regardless of rights.
            CommandBinding findBinding = new CommandBinding(CommandFind, FindExecuted);
            this.CommandBindings.Add(findBinding);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            CommandBinding resetFilterBinding = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            this.CommandBindings.Add(resetFilterBinding);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            // The context menu is built from the command map at this point, when every entry
            // except CommandSearch has been added.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            CommandBinding searchBinding = new CommandBinding(CommandSearch, SearchExecuted);
            this.CommandBindings.Add(searchBinding);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);

            // Runs last, once every binding above is in CommandBindings.
            CommandController.EnableVisibilityCommandHandling(this);
        }

        /// <summary>
        /// Determines whether the user may create zip codes.
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Rights are checked against the user's combined rights bitmask on each CanExecute
            // query, so a change to CurrentUser takes effect on the next requery.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ZIPCODE", "CREATE");
        }

        /// <summary>
        /// Determines whether the user may export zip codes.
        /// </summary>
        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ZIPCODE", "EXPORT");
        }

        /// <summary>
        /// Determines whether the selected zip code may be edited.
        /// </summary>
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exactly one selected row is required, so with three rows selected Edit is disabled
            // while Delete, which needs at least one, stays enabled.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ZIPCODE", "EDIT");
        }

        /// <summary>
        /// Determines whether the selected zip code may be duplicated.
        /// </summary>
        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating requires the CREATE right, not EDIT, because it adds a new record; like
            // Edit it needs exactly one selected row.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ZIPCODE", "CREATE");
        }

        /// <summary>
        /// Determines whether the selected zip codes may be deleted.
        /// </summary>
        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ZIPCODE", "DELETE");
        }

        /// <summary>
        /// Creates a new zip code.
        /// </summary>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Checking the ribbon button's enabled state, which follows this command's
                // CanExecute, gates every way the command can be executed on that same state.
                if (Ribbon.NewButton.IsEnabled)
                {
                    ZipCodeHandler handler = new ZipCodeHandler(_dataCollection) { Owner = _owner };
                    handler.ShowDialog();
                    if (handler.Saved)
                    {
                        // The grid is reloaded only when the dialog reports a save; a cancelled
                        // dialog leaves it untouched.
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
        /// Edits the selected zip code.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // The selection is read before the try block so that the finally block can release the
            // same object even if the grid's selection changes while the dialog is open.
            ZipCode zipCode = (ZipCode)DataGrid.SelectedItem;
            bool lockedByMe = false;
            try
            {
                if (Ribbon.EditButton.IsEnabled && zipCode != null)
                {
                    ZipCodeHandler handler = new ZipCodeHandler(_dataCollection, zipCode);
                    handler.Owner = _owner;
                    // A zip code already locked in the sync log opens read-only with a notice and
                    // is not locked again, so this call must not release that lock later.
                    if (_syncLogDao.ObjectIsLocked(zipCode))
                    {
                        handler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(zipCode, null);
                        // Set only after LockObject returns; if locking throws, the flag stays
                        // false and the finally block releases nothing.
                        lockedByMe = true;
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
                if (lockedByMe)
                {
                    // Runs after the dialog closes or after any exception, so a lock this call
                    // took never outlives the edit.
                    _syncLogDao.ReleaseObject(zipCode);
                }
            }
        }

        /// <summary>
        /// Removes the selected zip codes.
        /// </summary>
        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The confirmation dialog is shown only when the button is enabled and something
                // is selected, because && stops evaluating at the first false.
                if (Ribbon.DeleteButton.IsEnabled && DataGrid.SelectedItem != null
                    && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ZipCode") == MessageBoxResult.OK)
                {
                    for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                    {
                        ZipCode zipCode = (ZipCode)DataGrid.SelectedItems[i];
                        // Rows whose zip code is no longer in ZipCodes are skipped, so nothing
                        // gets a second history entry or a second queue entry.
                        if (_dataCollection.ZipCodes.Contains(zipCode))
                        {
                            // The history entry is written while the object is still in the
                            // collection, before it is removed and flagged.
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.ZipCode, zipCode);
                            _dataCollection.ZipCodes.Remove(zipCode);
                            // The record is not simply dropped: it is flagged as deleted and
                            // queued in Storables so the deletion is carried through the storage
                            // queue.
                            zipCode.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(zipCode);
                        }
                    }
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Duplicates the selected zip code.
        /// </summary>
        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.CopyButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator, null, null, null, null, false);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));
                    ZipCode original = DataGrid.SelectedItem as ZipCode;
                    // The flags are set before Clone and the creator fields after it, so the copy
                    // starts as a loaded, unstored and unchanged object and, whatever Clone
                    // copies, records the current user as its creator and last modifier.
                    ZipCode copy = new ZipCode();
                    copy.IsLoaded = true;
                    copy.IsStored = false;
                    copy.HasChanged = false;
                    original.Clone(ref copy);
                    copy.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    copy.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    // The copy is queued for storage and added to ZipCodes before the history
                    // entry that links original and copy is written.
                    _dataCollection.Storables.Enqueue(copy);
                    _dataCollection.ZipCodes.Add(copy);
                    HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.ZipCode, original, copy);
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Runs on every path, including when the branch above was skipped and no splash
                // screen was shown.
                SplashScreenFactory.StopSplashScreen(false, null);
            }
        }

        /// <summary>
        /// Focuses the search box.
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
        /// Runs the search.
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
        /// Resets the filter.
        /// </summary>
        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.ResetButton.IsEnabled)
                {
                    // The flag makes FilterDataGrid a no-op while the text is cleared and the box
                    // focused; the reload below then filters with the empty text once the flag is
                    // lowered.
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

        /// <summary>
        /// Exports the selected zip codes as CSV.
        /// </summary>
        private void CSVExportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The wrappers only choose the format and log any exception from the shared export
                // path.
                ExportExecuted(false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Exports the selected zip codes to Excel.
        /// </summary>
        private void ExcelExportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ExportExecuted(true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Exports the selected zip codes.
        /// </summary>
        /// <param name="isExcelMode">if set to <c>true</c> exports to Excel, otherwise to CSV.</param>
        private void ExportExecuted(bool isExcelMode)
        {
            // With nothing selected no dialog opens, even though CanExport allowed the command.
            if (DataGrid.SelectedItem != null)
            {
                List<IExportable> exportables = new List<IExportable>();
                foreach (object item in DataGrid.SelectedItems)
                {
                    // Each selected row is cast to ZipCode, so the grid must hold only zip codes;
                    // the cast throws otherwise.
                    exportables.Add((ZipCode)item);
                }
                CSVAndExcelHandler handler = new CSVAndExcelHandler();
                if (isExcelMode)
                {
                    // Both modes receive the same selected objects and arguments; only the
                    // initializer call differs.
                    handler.InitializeExcelMode(_dataCollection, exportables, null, null, true, false);
                }
                else
                {
                    handler.InitializeCsvMode(_dataCollection, exportables, null, null, true, false);
                }
                handler.Owner = _owner;
                handler.ShowDialog();
                // One exported-history entry is written per selected row, and only when the dialog
                // reports a save.
                if (handler.Saved)
                {
                    for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                    {
                        HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.ZipCode, (ZipCode)DataGrid.SelectedItems[i], false);
                    }
                }
            }
        }

        /// <summary>
        /// Imports zip codes from a CSV file.
        /// </summary>
        private void CSVImportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // ZipCode.ImportableProperties limits the columns the import dialog can map onto
                // the new ZipCode objects.
                CsvImportHandler importHandler = new CsvImportHandler(_dataCollection, typeof(ZipCode), ZipCode.ImportableProperties);
                importHandler.Owner = _owner;
                importHandler.ShowDialog();
                // The splash screen appears only after the modal import dialog has closed, and it
                // covers the history writing and the reload.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator, null, null, null, null, false);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));
                if (importHandler.Saved)
                {
                    for (int i = 0; i < importHandler.Importer.ImportedObjects.Count; i++)
                    {
                        // Casting through object lets the compiler accept the conversion whatever
                        // the element's static type; at runtime each imported object must be a
                        // ZipCode.
                        HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.ZipCode, (ZipCode)(object)importHandler.Importer.ImportedObjects[i]);
                    }
                }
                // The grid is reloaded even when the import was not saved.
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false, null);
            }
        }

        /// <summary>
        /// Translates the controls.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            // The ribbon labels are translated with the code for "ZipCode", and the empty-grid
            // label gets its text from the translation collection.
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("ZipCode"));
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        /// <summary>
        /// Initializes the filter.
        /// </summary>
        private void InitializeFilter()
        {
            // Only Return in the search box triggers filtering; typing alone does not reload the
            // grid.
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>
        /// Filters the data grid.
        /// </summary>
        /// <param name="filterText">The filter text.</param>
        private void FilterDataGrid(string filterText)
        {
            if (!_lockFilter)
            {
                // Clearing ItemsSource first ensures the grid picks up the new source even when
                // the filter returns the same collection instance as before.
                DataGrid.ItemsSource = null;
                // The filter is applied to the whole DataCollection using the search text, not to
                // the rows currently shown.
                DataGrid.ItemsSource = ZipCodeSqlFilter.Filter(_dataCollection, filterText);
            }
        }

        /// <summary>
        /// Handles the KeyDown event of the TextBoxSearch control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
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
        /// Re-renders the data grid.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {               
                // The sort column and direction are read before the data is assigned and
                // filtered. Both replace ItemsSource, which drops the grid's sort, so it is
                // reapplied at the end.
                string sortColumn = this.DataGrid.GetDataGridSortColumn();
                ListSortDirection sortDirection = this.DataGrid.GetDataGridSortDirection();
                // The selection has to be captured here, because replacing ItemsSource below
                // clears it.
                _selected = DataGrid.SelectedItem;
                // This unfiltered list stays in the grid only while _lockFilter is true; otherwise
                // FilterDataGrid replaces it immediately.
                this.DataGrid.AssignDataToDataGrid(_dataCollection.ZipCodes);
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
                // The old selection is restored only if it survived the filter; for example, a zip
                // code hidden by the new search text ends up unselected.
                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }
                DataGrid.SortDataGrid(sortColumn, sortDirection);
            }
        }

        /// <summary>
        /// Initializes the datagrid.
        /// </summary>
        private void InitializeDatagrid()
        {
            // Existing columns are cleared first so the columns configured in ZipCodeColumns are
            // not added twice.
            DataGrid.Columns.Clear();
            DataGrid.RenderDataGridColumns(_dataCollection.Configuration.ZipCodeColumns);
            DataGrid.AssignDataToDataGrid(_dataCollection.ZipCodes);
            // The first load is sorted by "Name"; later reloads keep whatever column and direction
            // the user chose.
            DataGrid.SortDataGrid("Name");
        }

        /// <summary>
        /// Handles the SelectionChanged event of the DataGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    var selectedZipCode = (ZipCode)DataGrid.SelectedItem;
                    // The label shows the translated "FormSelected" text followed by the count,
                    // such as that text then "3" for three selected rows.
                    SetSelectedTextes(DataGrid.SelectedItems.Count);
                }
                else
                {
                    // Reached when nothing is selected or before Initialize has supplied data; the
                    // count label is then emptied.
                    ResetSelectedTextes();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sets the selected textes.
        /// </summary>
        /// <param name="count">The count.</param>
        private void SetSelectedTextes(int count)
        {
            TextBlockSelectedAmount.Text = string.Format("{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), count);
        }

        /// <summary>
        /// Resets the selected textes.
        /// </summary>
        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = "";
        }

        /// <summary>
        /// Handles the MouseDoubleClick event of the DataGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement clickedElement = e.MouseDevice.DirectlyOver;
                if (clickedElement != null && clickedElement is FrameworkElement)
                {
                    // Only a double-click inside a row opens the editor; clicks on headers or
                    // empty grid space find no DataGridRow ancestor and are ignored.
                    if (((FrameworkElement)clickedElement).FindAncestor<DataGridRow>() != null)
                        CommandEdit.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Selects the zip code.
        /// </summary>
        /// <param name="zipCode">The zip code.</param>
        public void SelectZipCode(ZipCode zipCode)
        {
            // Setting the selection raises SelectionChanged when it changes, which updates the
            // count label; Edit and Duplicate become available only when this leaves exactly one
            // row selected.
            DataGrid.SelectedItem = zipCode;
        }
    }
}
