/*
 * Shows book entries in a WPF tab and wires ribbon buttons, key gestures and a grid context menu
 * to routed commands for creating, importing, exporting, editing, deleting, duplicating, searching
 * and resetting the search. The constructor calls Initialize, which stores the shared data
 * collection, binds the commands, builds the grid columns, sets up the ribbon and runs the first
 * filter. Each CanExecute handler checks the current user's right on the BookEntry container, and
 * most also check the selection count. Executed handlers check the matching ribbon button's
 * IsEnabled again before acting. After a change, ReRenderDataGrid queries the grid again while
 * keeping the selection and sort, and TabManager refreshes the Process and Ressources tabs.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Import;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for BookEntryUserControl.xaml
    /// </summary>
    public partial class BookEntryUserControl : UserControl, ITabUserControl
    {
        #region Fields

        /// <summary>
        /// Owner window for every dialog opened here, and for the splash screen closed after a
        /// delete.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Shared data source: configuration and translations, the current user and their rights
        /// mask, the in-memory BookEntries list and the Storables queue. Initialize assigns it
        /// before anything reads it.
        /// </summary>
        private IxriNo.DataWarehouse.DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Lock store used by EditExecuted to tell whether another session holds a book entry. It
        /// is created only at the end of Initialize.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// While true, FilterDataGrid does nothing. ResetFilterExecuted sets it around clearing the
        /// search text, so the grid is queried once afterwards and not while the text changes.
        /// </summary>
        private bool _lockFilter;
        /// <summary>
        /// Builds the grid's context menu from the shared command dictionary.
        /// </summary>
        private IxriNo.Visuals.ContextMenu.ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Holds the row selected before a re-filter so ReRenderDataGrid can select it again.
        /// </summary>
        private Object _selected;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Exposes the commands by key. The keys are not uniform: most start with "Command", but
        /// Find and ResetFilter are stored as "Find" and "ResetFilter".
        /// </summary>
        public Dictionary<string, System.Windows.Input.RoutedCommand> CommandCollection { get { return _commandCollection; } }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Each block creates a CommandBinding on this control with an Executed handler and usually
        /// a CanExecute handler, then registers the command in the dictionary, assigns it to a
        /// ribbon button and, for some commands, adds a key gesture. Dictionary.Add throws on a
        /// duplicate key, so this can run only once per instance.
        /// </summary>
        private void HandleCommandBindings()
        {
            #region New

            // Creating needs only the CREATE right. No row has to be selected.
            CommandBinding cbNew = (new CommandBinding(CommandNew, NewExecuted, CanCreate));
            this.CommandBindings.Add(cbNew);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.N, CommandNew);

            #endregion New

            #region Import

            // Import reuses CanCreate, so it needs the CREATE right. It has no key gesture.
            CommandBinding cbImport = (new CommandBinding(CommandImport, ImportExecuted, CanCreate));
            this.CommandBindings.Add(cbImport);
            _commandCollection.Add("CommandImport", CommandImport);
            Ribbon.ImportCSVButton.Command = CommandImport;

            #endregion Import

            #region ExportCSV

            // Both export commands share CanExport: at least one selected row and the EXPORT
            // right.
            CommandBinding cbExcportCSV = (new CommandBinding(CommandExportCSV, ExportCSVExecuted, CanExport));
            this.CommandBindings.Add(cbExcportCSV);
            _commandCollection.Add("CommandExportCSV", CommandExportCSV);
            Ribbon.ExportCSVButton.Command = CommandExportCSV;

            #endregion ExportCSV

            #region ExportExcel

            CommandBinding cbExcportExcel = (new CommandBinding(CommandExportExcel, ExportExcelExecuted, CanExport));
            this.CommandBindings.Add(cbExcportExcel);
            _commandCollection.Add("CommandExportExcel", CommandExportExcel);
            Ribbon.ExportExcelButton.Command = CommandExportExcel;

            #endregion ExportExcel

            #region Edit

            // Edit is enabled for exactly one selected row. Double-clicking a row also runs this
            // command.
            CommandBinding cbEdit = (new CommandBinding(CommandEdit, EditExecuted, CanEdit));
            this.CommandBindings.Add(cbEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.E, CommandEdit);

            #endregion Edit

            #region Remove

            // The Delete gesture uses no modifier and is attached to the DataGrid rather than to
            // the whole control.
            CommandBinding cbRemove = (new CommandBinding(CommandRemove, RemoveExecuted, CanDelete));
            this.CommandBindings.Add(cbRemove);
            Ribbon.DeleteButton.Command = CommandRemove;
            Auxiliaries.AddKeyGesture(this.DataGrid, System.Windows.Input.Key.Delete, ModifierKeys.None, CommandRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);

            #endregion Remove

            #region Copy

            // Duplicate makes a new entry, so CanCopy checks the CREATE right rather than EDIT.
            CommandBinding cbCopy = (new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy));
            this.CommandBindings.Add(cbCopy);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);

            #endregion Copy

            #region Find

            // Find, ResetFilter and Search have no CanExecute handler, so their bindings never
            // disable them on rights or selection.
            CommandBinding cbfind = (new CommandBinding(CommandFind, FindExecuted));
            this.CommandBindings.Add(cbfind);
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            #endregion Find

            #region QuickReset

            // The same reset command drives both reset buttons.
            CommandBinding cbResetFilter = (new CommandBinding(CommandResetFilter, ResetFilterExecuted));
            this.CommandBindings.Add(cbResetFilter);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;
            Ribbon.ResetButtonNum.Command = CommandResetFilter;
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            #endregion QuickReset

            #region ContextMenu

            // The context menu receives the command dictionary filled above and needs
            // _dataCollection to be set already. This is why Initialize assigns the fields before
            // calling this method.
            this._contextMenu = new IxriNo.Visuals.ContextMenu.ResourcesContextMenu(this._dataCollection, this._commandCollection);
            this.DataGrid.ContextMenu = this._contextMenu.GetContextMenu(this);

            #endregion ContextMenu

            #region Search

            // Two ribbon search buttons share this command, which only re-runs the query.
            CommandBinding cbSearch = (new CommandBinding(CommandSearch, SearchExecuted));
            this.CommandBindings.Add(cbSearch);
            Ribbon.SearchButton.Command = CommandSearch;
            Ribbon.SearchButtonNum.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);
           
            #endregion Search
        }

        /// <summary>
        /// The result depends only on the CREATE right of the current user's combined rights mask
        /// for BookEntry.
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask
                , UserRightContainer.BookEntry, "CREATE"));
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exactly one row is required. For example, with two rows selected Edit is disabled
            // even when the user has the EDIT right.
            e.CanExecute = (DataGrid.SelectedItems.Count == 1
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask
                , UserRightContainer.BookEntry, "EDIT"));
        }


        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same single-row rule as editing, because the duplicate copies the one SelectedItem.
            e.CanExecute = (DataGrid.SelectedItems.Count == 1
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask
                , UserRightContainer.BookEntry, "CREATE"));
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any number of selected rows from one upward can be deleted in one run.
            e.CanExecute = (DataGrid.SelectedItems.Count > 0
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask
                , UserRightContainer.BookEntry, "DELETE"));
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask
                , UserRightContainer.BookEntry, "READ"));
        }

        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            // At least one selected row is required, and all selected book entries are exported
            // together.
            e.CanExecute = (DataGrid.SelectedItems.Count > 0
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask
                , UserRightContainer.BookEntry, "EXPORT"));
        }

        /// <summary>
        /// Opens a new dialogue
        /// </summary>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Button.IsEnabled follows the bound command's CanExecute, so this check applies
                // the CREATE right also when the command comes from the N key gesture.
                if (this.Ribbon.NewButton.IsEnabled)
                {
                    // The type chooser is modal. The grid and the dependent tabs refresh only when
                    // it reports Saved.
                    var handler = new Handler.BookEntryChooseTypeHandler(this._owner, _dataCollection);
                    handler.ShowDialog();
                    if (handler.Saved)
                    {
                        this.ReRenderDataGrid();
                        // Book entries are linked to processes, so the Process and Ressources tabs
                        // are refreshed along with this grid.
                        TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);
                        TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Ressources);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImportExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // The handler gets the process handler manager singleton. Unlike the other
                // handlers, this one does not check a ribbon button's IsEnabled here.
                var handler = new IxriNo.Visuals.Handler.BookEntryImportResultHandler(_dataCollection, Handler.ProcessHandlerManager.Instance);
                handler.Owner = this._owner;
                // The import window is non-modal. The grid and the other tabs refresh when it
                // closes, after the import finishes.
                handler.Closed += (s, args) =>
                {
                    // This handler runs after ImportExecuted has returned, so the outer try cannot
                    // catch its exceptions and it needs its own.
                    try
                    {
                        this.ReRenderDataGrid();
                        TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);
                        TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Ressources);
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                };
                handler.Show();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ExportCSVExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The finally block below closes the splash screen even if ExportBookEntries
                // throws after showing it.
                this.ExportBookEntries(false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        private void ExportExcelExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.ExportBookEntries(true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Gathers the selected rows that are BookEntry objects, opens the CSV or Excel export
        /// dialog for them, and records an exported history entry for each one only when the dialog
        /// reports Saved. For example, with three rows selected and the dialog cancelled, no
        /// history is written.
        /// </summary>
        private void ExportBookEntries(bool isExcelMode)
        {
            // Each mode checks only its own ribbon button. For instance, CSV export goes ahead
            // while the CSV button is enabled, whatever the state of the Excel button.
            if ((this.Ribbon.ExportCSVButton.IsEnabled && !isExcelMode) || (this.Ribbon.ExportExcelButton.IsEnabled && isExcelMode))
            {
                if (DataGrid.SelectedItem != null && DataGrid.SelectedItems.Count >= 1)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);

                    List<BookEntry> bookEntries = new List<BookEntry>();
                    foreach (var row in DataGrid.SelectedItems)
                    {
                        // Selected items that are not BookEntry objects are skipped, not cast.
                        if (row is BookEntry bookEntry)
                        {
                            bookEntries.Add(bookEntry);
                        }
                    }
                    List<IExportable> exports = new List<IExportable>();
                    // The dialog takes the list as IExportable, so the typed list is kept
                    // separately for the history records.
                    exports.AddRange(bookEntries);
                    // The splash screen is closed before the modal export dialog opens.
                    SplashScreenFactory.StopSplashScreen(false);
                    CSVAndExcelHandler csvAndExcelHandler = new CSVAndExcelHandler();
                    if (isExcelMode)
                    {
                        csvAndExcelHandler.InitializeExcelMode(this._dataCollection, exports);
                    }
                    else
                    {
                        csvAndExcelHandler.InitializeCsvMode(this._dataCollection, exports);
                    }
                    csvAndExcelHandler.Owner = this._owner;
                    csvAndExcelHandler.ShowDialog();

                    if (csvAndExcelHandler.Saved)
                    {
                        for (int i = 0; i < bookEntries.Count; i++)
                        {
                            HistoryHandlerController.CreateHistoryExported(_dataCollection
                                , HistoryParticipatorType.BookEntry, bookEntries[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens selected book entry
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // The entry is read before the try so the finally block can release the same object
            // that was locked.
            var bookEntry = (BookEntry)this.DataGrid.SelectedItem;
            // Despite its name, this flag is true whenever this call took the lock, and the
            // finally block then releases the lock on every path: saved, cancelled or failed.
            bool releaseAfterException = false;
            try
            {
                if (Ribbon.EditButton.IsEnabled && bookEntry != null)
                {
                    var bookEntryHandler = new BookEntryHandler(_dataCollection
                        , Handler.ProcessHandlerManager.Instance, bookEntry);
                    bookEntryHandler.Owner = _owner;

                    // The processes are copied before the dialog because the handler edits this
                    // same entry. A process the user unlinks would otherwise be missing from the
                    // paid-status update.
                    var oldProcesses = new List<Process>(bookEntry.Processes);

                    // If another session holds the entry, the form opens read-only with a
                    // translated notice and no lock is taken, so nothing is released later.
                    if (_syncLogDao.ObjectIsLocked(bookEntry))
                    {
                        bookEntryHandler.EnableReadOnlyForm(true
                            , _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(bookEntry);
                        releaseAfterException = true;
                    }

                    _ = bookEntryHandler.ShowDialog();
                    if (bookEntryHandler.Saved)
                    {
                        if (bookEntryHandler.CurrentStorable != null)
                        {
                            // The payment work is skipped only when the entry had no processes
                            // before the edit and has none after it.
                            if (bookEntryHandler.CurrentStorable.Processes.Count > 0
                                || oldProcesses.Count > 0)
                            {
                                ProcessPayment.DeleteProcessPaymentsForBookEntry(_dataCollection.Configuration
                                    , this._dataCollection.Client, bookEntryHandler.CurrentStorable);

                                // Old and new processes are merged so both get their paid status
                                // recomputed. For example, moving an entry from process P1 to P2
                                // gives [P1, P2], and both are updated.
                                oldProcesses.AddUniqueRange(bookEntryHandler.CurrentStorable.Processes);
                                ProcessController.UpdateProcessPaidStatus(_dataCollection, oldProcesses);
                            }
                        }

                        // Connected cash books are recalculated after any saved edit, whether or
                        // not processes were involved.
                        BookEntryPaymentCalculator.UpdateConnectedCashBooks(bookEntryHandler.CurrentStorable);

                        this.ReRenderDataGrid();
                        TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);
                        TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Ressources);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                if (releaseAfterException)
                {
                    _syncLogDao.ReleaseObject(bookEntry);
                }
            }
        }

        /// <summary>
        /// Deletes one or more selected book entries
        /// </summary>
        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The DeleteButton check applies the DELETE right and the selection rule also when
                // the command comes from the Delete key.
                if (this.Ribbon.DeleteButton.IsEnabled && this.DataGrid.SelectedItem != null)
                {
                    var result = PopupControls.DialogueDeleteObject(this._owner, _dataCollection.Configuration, "BookEntry");

                    // The splash screen opens after the confirmation dialog, whatever its answer.
                    // The finally block closes it using the owner.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);

                    List<Process> processes = new List<Process>();
                    if (result == MessageBoxResult.OK)
                    {
                        for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                        {
                            var bookEntry = (BookEntry)DataGrid.SelectedItems[i];
                            // Only entries still in the in-memory list are handled, so an entry
                            // already removed is not deleted a second time.
                            if (_dataCollection.BookEntries.Contains(bookEntry))
                            {
                                // The history record is written before the entry leaves the
                                // collection and is marked deleted.
                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection
                                    , HistoryParticipatorType.BookEntry, bookEntry);
                                _ = _dataCollection.BookEntries.Remove(bookEntry);

                                processes.AddRange(bookEntry.Processes);
                                // The entry is soft-deleted: the IsDeleted flag is set and passed
                                // to StoringProcessor, and FilterDataGrid hides entries with the
                                // flag.
                                bookEntry.IsDeleted = true;
                                _ = StoringProcessor.HandleStorable(bookEntry);

                                ProcessPayment.DeleteProcessPaymentsForBookEntry(_dataCollection.Configuration
                                    , this._dataCollection.Client, bookEntry);
                                BookEntryPaymentCalculator.UpdateConnectedCashBooks(bookEntry);
                            }
                        }

                        // Processes from all deleted entries are collected and their paid status
                        // is updated once after the loop.
                        ProcessController.UpdateProcessPaidStatus(_dataCollection, processes);

                        this.ReRenderDataGrid();
                        TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);
                        TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Ressources);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true, _owner);
            }
        }

        /// <summary>
        /// Duplicates selected bookEntry
        /// </summary>
        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Ribbon.CopyButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);
                    SplashScreenFactory.SetCurrentStateInfo(this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));
                    var originalbookEntry = (BookEntry)this.DataGrid.SelectedItem;
                    // The bookkeeping flags are set before Clone copies the original's data into
                    // the new object through the ref parameter.
                    var duplicatedbookEntry = new BookEntry();
                    duplicatedbookEntry.IsLoaded = true;
                    duplicatedbookEntry.IsStored = false;
                    duplicatedbookEntry.HasChanged = false;
                    originalbookEntry.Clone(ref duplicatedbookEntry);
                    // The creator and modifier are set after cloning, so the duplicate is
                    // attributed to the current user.
                    duplicatedbookEntry.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    duplicatedbookEntry.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                    // The duplicate is queued in Storables for saving and added to the in-memory
                    // list, so the re-render can show it.
                    _dataCollection.Storables.Enqueue(duplicatedbookEntry);
                    _dataCollection.BookEntries.Add(duplicatedbookEntry);
                    HistoryHandlerController.CreateHistoryDuplicated(_dataCollection
                        , HistoryParticipatorType.BookEntry, originalbookEntry, duplicatedbookEntry);

                    // The copy is linked to the same processes as the original, so their paid
                    // status is recomputed.
                    ProcessController.UpdateProcessPaidStatus(_dataCollection, originalbookEntry.Processes);

                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Focus to filter box
        /// </summary>
        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only moves keyboard focus to the search box. Searching happens on Return or
                // through the search command.
                this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Refreshes DataGrid
        /// </summary>
        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The null check covers the time before Initialize has set the data collection.
                if (_dataCollection != null)
                {
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Reset filter textbox and DataGrid
        /// </summary>
        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The reset runs only while the reset button is enabled.
                if (Ribbon.ResetButton.IsEnabled)
                {
                    _lockFilter = true;
                    // With the filter locked, clearing the text and moving focus cannot trigger a
                    // query. The single query happens in ReRenderDataGrid below.
                    this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                    this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                    _lockFilter = false;
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Set from the identification passed to Initialize.
        /// </summary>
        public string Identification { get; set; }

        #region Commands
        #region Fields
        /// <summary>
        /// Field initializers run before the constructor body, so the dictionary and the commands
        /// exist when HandleCommandBindings registers them.
        /// </summary>
        private Dictionary<string, System.Windows.Input.RoutedCommand> _commandCollection = new Dictionary<string, System.Windows.Input.RoutedCommand>();
        /// <summary>
        /// Each control has its own command instances. The bindings added in HandleCommandBindings
        /// tie them to this control's handlers.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandImport = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandExportCSV = new RoutedCommand();
        public RoutedCommand CommandExportExcel = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();
        #endregion Fields
        #endregion Commands

        #endregion Methods

        #region Constructors

        public BookEntryUserControl(Window owner, IxriNo.DataWarehouse.DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            // InitializeComponent must come first because every later step uses the named XAML
            // elements.
            InitializeComponent();

            this.InitialLoadingSpinner.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("InitialLoadingWaitForData");

            // Registers a readiness check on InitialLoading.AllLoaded. When it passes, the
            // callback re-renders the grid and hides the spinner, using Dispatcher.Invoke so both
            // are changed on the control's UI thread.
            InitialLoading.CheckLoaded(this, () =>
            {
                return InitialLoading.AllLoaded;
            }
                                       , () =>
                                       {
                                           this.Dispatcher.Invoke(new Action(() =>
                                           {
                                               this.ReRenderDataGrid();
                                               InitialLoadingSpinner.Visibility = Visibility.Collapsed;
                                           }));
                                       });

            // Until the data has loaded, the filter in Initialize may do nothing because it waits
            // for InitialLoading.PersonLoaded. The callback above fills the grid later.
            this.Initialize(owner, dataCollection, threadUtilities, identification);
        }

        public void Initialize(Window owner, IxriNo.DataWarehouse.DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            // The fields are assigned first because HandleCommandBindings and InitializeDatagrid
            // read _dataCollection.
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._threadUtilities = threadUtilities;
            this.Identification = identification;

            HandleCommandBindings();
            InitializeDatagrid();

            this.Ribbon.ImportGrid.Visibility = Visibility.Visible;
            this.Ribbon.ImportLimiter.Visibility = Visibility.Visible;
            this.Ribbon.ExportGrid.Visibility = Visibility.Visible;
            this.Ribbon.ExportLimiter.Visibility = Visibility.Visible;

            this.Ribbon.LimitedSearch.Visibility = Visibility.Visible;
            this.Ribbon.Visuals_SearchButton.Visibility = Visibility.Collapsed;
            this.Ribbon.Visuals_ResetButton.Visibility = Visibility.Collapsed;

            // A stored limit of 0 becomes 1000, and any other value is kept. For example, 250
            // stays 250. FilterDataGrid writes the value back to the configuration.
            this.Ribbon.NumericUpDownLimit.Value = _dataCollection.Configuration.BookEntryUserControlSQLLimit == 0
                ? 1000 : _dataCollection.Configuration.BookEntryUserControlSQLLimit;

            InitializeFilter();
            TranslateControls();
            // Filters with the search control's current text. InitializeFilter has already
            // rendered once.
            FilterDataGrid(Ribbon.TextBoxSearchUserControl.Text);

            // The lock store is created last. Only EditExecuted uses it.
            this._syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        private void TranslateControls()
        {
            // The ribbon is translated under the code "BookEntry". The labels use the
            // configuration's translation collection.
            var controlTranslation = ControlTranslator.Instance(this._dataCollection);

            Ribbon.TranslateControls(this._dataCollection, controlTranslation.TranslateCode("BookEntry"));
            // Shows "SearchForData" until the first query that runs replaces it with
            // "NoDataFound".
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SearchForData");
            ResetSelectedTextes();
            TextBlockSelectedAmount.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSelectedAmount");
            TextBlockTotalAmount.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipTotalAmount");
        }

        private void InitializeFilter()
        {
            // Pressing Return in either the search box or the limit box runs a new query. Both go
            // to the same handler.
            this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += new KeyEventHandler(TextBoxSearch_KeyDown);
            this.Ribbon.NumericUpDownLimit.KeyDown += new KeyEventHandler(TextBoxSearch_KeyDown);

            ReRenderDataGrid();
        }

        /// <summary>
        /// Skipped while _lockFilter is set or until InitialLoading reports persons loaded.
        /// </summary>
        private void FilterDataGrid(string filterText)
        {
            if (!_lockFilter && InitialLoading.PersonLoaded)
            {
                // The source is cleared before the query so the grid does not keep the previous
                // result.
                DataGrid.ItemsSource = null;
                // The query runs through BookEntrySqlFilter with the search text and the limit box
                // value. It also returns a result count through the out parameter.
                var bookEntries = BookEntrySqlFilter.Filter(_dataCollection, filterText
                    , null, limit: this.Ribbon.NumericUpDownLimit.Value, resultCount: out int resultCount);
                // Entries marked IsDeleted are left out of the grid.
                DataGrid.ItemsSource = bookEntries.Where(be => !be.IsDeleted);
                DataGrid.Items.Refresh();
                // The total label shows the result count from the filter, not the number of rows
                // left after the IsDeleted check.
                this.SetTotalTextes(resultCount);
                // The limit is stored in the configuration, so Initialize restores the same value
                // next time.
                _dataCollection.Configuration.BookEntryUserControlSQLLimit = this.Ribbon.NumericUpDownLimit.Value;
                NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            }
        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (this._dataCollection != null && e.Key == System.Windows.Input.Key.Return)
                {
                    // Return with no data collection does nothing. Other keys are ignored.
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void ReRenderDataGrid()
        {
            if (this._dataCollection != null)
            {
                // Re-filtering replaces ItemsSource, and the new view loses the user's sort. The
                // column and direction are read first and applied again at the end.
                var sortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
                var sortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);

                this._selected = DataGrid.SelectedItem;
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
                // The old selection is restored only if the same object is among the new rows.
                // Otherwise the grid has no selection.
                if (this._selected != null && DataGrid.Items.Contains(this._selected))
                {
                    DataGrid.SelectedItem = this._selected;
                }
                DataGridFactory.SortDataGrid(this.DataGrid, sortColumn, sortDirection);
            }
        }

        private void InitializeDatagrid()
        {
            this.DataGrid.Columns.Clear();
            // Columns are rebuilt from the configured book entry column list each time this runs.
            DataGridControls.RenderDataGridColumns(this.DataGrid, _dataCollection.Configuration.BookEntryColumns
                , true);

            // Sets the initial sort to Date, newest first.
            DataGridFactory.SortDataGrid(DataGrid, "Date", ListSortDirection.Descending);
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With no selected item, the label shows a count of 0.
                if (_dataCollection != null && DataGrid.SelectedItem != null)
                {
                    var bookEntry = (BookEntry)DataGrid.SelectedItem;

                    this.SetSelectedTextes(DataGrid.SelectedItems.Count);
                }
                else
                {
                    this.ResetSelectedTextes();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void SetSelectedTextes(int count)
        {
            // Shows the translated "FormSelected" text followed by the number of selected rows,
            // for example "... 3".
            this.TextBlockSelectedAmount.Text = $"{this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {count}";
        }
        private void ResetSelectedTextes()
        {
            this.TextBlockSelectedAmount.Text = $"{this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {0}";
        }

        private void SetTotalTextes(int resultCount)
        {
            // Shows the translated "FormTotalAmount" text followed by the filter's result count.
            this.TextBlockTotalAmount.Text = $"{this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalAmount")} {resultCount}";
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var originalElement = e.MouseDevice.DirectlyOver as DependencyObject;
                // Only a double-click on an element inside a DataGridRow opens the editor.
                // Double-clicks on headers or empty grid space do nothing.
                if (originalElement is FrameworkElement && originalElement.FindAncestor<DataGridRow>() is DataGridRow dgr)
                {
                    // Executing with a null target routes from the focused element to this
                    // control's binding. EditExecuted still checks the edit button, so the rights
                    // and single-row rule apply.
                    this.CommandEdit.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Lets other code select an entry in this grid. SelectionChanged then updates the
        /// selected-count label.
        /// </summary>
        public void SelectBookEntry(BookEntry bookEntry)
        {
            this.DataGrid.SelectedItem = bookEntry;
        }
        #endregion Constructors
    }
}
