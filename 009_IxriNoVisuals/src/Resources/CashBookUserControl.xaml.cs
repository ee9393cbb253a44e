/*
 * Hosts the cash book list: a filterable, sortable data grid with ribbon buttons, keyboard
 * shortcuts and a context menu, all wired to routed commands. The control is built by the
 * constructor and then needs one call to Initialize, which stores the shared services, binds the
 * commands, fills the grid from the data collection's cash books and translates the labels. Each
 * command handler first checks its ribbon button's enabled state, whose CanExecute handler tests
 * the user's CashBook rights and the grid selection. Changes made through the dialogs or deletion
 * end in ReRenderDataGrid, which refilters by the search text while keeping selection and sort,
 * and then refreshes the Process tab.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Resources
{
    public partial class CashBookUserControl : System.Windows.Controls.UserControl, IInactiveCommandHolder
    {
        //local data holder of first load control
        private Window _owner;
        /// <summary>
        /// Shared data source for every rights check, translation, filter query and the CashBooks
        /// list; handlers use it only after Initialize has set it.
        /// </summary>
        private DataCollection _dataCollection;
        private IProcessHandlerManager _processHandlerManager;
        private ITabManager _tabManager;
        /// <summary>
        /// While true, FilterDataGrid leaves the ItemsSource alone; ResetFilterExecuted sets it
        /// around clearing the search box.
        /// </summary>
        private bool _lockFilter;
        private ThreadUtilities _threadUtilities;
        /// <summary>
        /// Created at the end of Initialize; EditExecuted uses it to check, take and release the
        /// edit lock on a cash book.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// Builds the grid's context menu from CommandCollection, so it only sees commands added to
        /// that dictionary before it is created.
        /// </summary>
        private ResourcesContextMenu _contextMenu;

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandExportExcel = new RoutedCommand();
        public RoutedCommand CommandExportCsv = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();


        /// <summary>
        /// CommandCollection has to exist here because HandleCommandBindings adds to it during
        /// Initialize.
        /// </summary>
        public CashBookUserControl()
        {

            InitializeComponent();
            CommandCollection = new Dictionary<string, RoutedCommand>();
        }

        /// <summary>
        /// Must run once before any command, filter or selection handler is used. The order
        /// matters: bindings and the context menu need _dataCollection, and the grid is filled
        /// before the search box gets its key handler.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, IProcessHandlerManager processHandlerManager, ThreadUtilities threadUtilities, ITabManager tabManager)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _processHandlerManager = processHandlerManager;
            _threadUtilities = threadUtilities;
            _tabManager = tabManager;

            HandleCommandBindings();
            InitializeDatagrid();
            InitializeFilter();
            TranslateControls();

            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        private void TranslateControls()
        {
            // The returned instance is discarded; the call is made before the ribbon translates
            // its controls.
            _ = ControlTranslator.Instance(_dataCollection);

            Ribbon.TranslateControls(_dataCollection);

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
        /// <summary>
        ///     Create a dictionary with all RoutedCommands over all UserControls.
        ///     Will be filled with content at the UserControl HandleCommandBinding() function.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection { get; private set; }

        /// <summary>
        /// Each command gets a binding on this control (Executed plus an optional CanExecute), is
        /// attached to its ribbon button and, where shown, to a key gesture. Most are also
        /// registered in CommandCollection, under nameof keys such as "CommandNew" or the literal
        /// keys "Find" and "ResetFilter". The two export commands are bound and put on buttons but
        /// not added to the dictionary.
        /// </summary>
        private void HandleCommandBindings()
        {



            CommandBinding newCommandBinding = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            CommandBindings.Add(newCommandBinding);
            CommandCollection.Add(nameof(CommandNew), CommandNew);

            Ribbon.NewButton.Command = CommandNew;

            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew); //STRG + N



            CommandBinding editCommandBinding = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(editCommandBinding);
            CommandCollection.Add(nameof(CommandEdit), CommandEdit);

            Ribbon.EditButton.Command = CommandEdit;

            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit); //STRG + E


            CommandBinding deleteCommandBinding = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(deleteCommandBinding);

            Ribbon.DeleteButton.Command = CommandRemove;

            // Attached to the grid rather than the whole control and with no modifier, so the
            // plain Delete key removes the selection only while the grid has focus.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove); // Delete
            CommandCollection.Add(nameof(CommandRemove), CommandRemove);



            // No CanExecute handler, so Find, ResetFilter and Search are always executable as far
            // as the binding is concerned.
            CommandBinding findCommandBinding = new CommandBinding(CommandFind, FindExecuted);
            CommandBindings.Add(findCommandBinding);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            CommandCollection.Add("Find", CommandFind);


            CommandBinding resetFilterCommandBinding = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            CommandBindings.Add(resetFilterCommandBinding);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);

            Ribbon.ResetButton.Command = CommandResetFilter;
            CommandCollection.Add("ResetFilter", CommandResetFilter);


            CommandBinding searchCommandBinding = new CommandBinding(CommandSearch, SearchExecuted);
            CommandBindings.Add(searchCommandBinding);

            Ribbon.SearchButton.Command = CommandSearch;
            CommandCollection.Add(nameof(CommandSearch), CommandSearch);




            CommandBinding exportCsvBinding = new CommandBinding(CommandExportCsv, ExportCsvExecuted, CanExport);
            CommandBindings.Add(exportCsvBinding);

            Ribbon.ExportCSVButton.Command = CommandExportCsv;




            CommandBinding exportExcelBinding = new CommandBinding(CommandExportExcel, ExportExcelExecuted, CanExport);
            CommandBindings.Add(exportExcelBinding);

            Ribbon.ExportExcelButton.Command = CommandExportExcel;





            // Created after all registrations above so the menu is built from the filled
            // dictionary.
            _contextMenu = new ResourcesContextMenu(_dataCollection, CommandCollection);

            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            CommandController.EnableVisibilityCommandHandling(this);
        }

        /// <summary>
        /// Rights checks pass the current user's combined rights bit mask, the CashBook container
        /// and an action name to the configuration.
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CashBook, "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row; with two or more selected the command is
            // disabled even if the user has the EDIT right.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CashBook, "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CashBook, "CREATE");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Deleting works on any number of selected rows, at least one.
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CashBook, "DELETE");
        }


        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CashBook, "READ");
        }

        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            // Export works on a single cash book, so exactly one selected row is required along
            // with the EXPORT right.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CashBook, "EXPORT");
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The ribbon button is bound to CommandNew, so its IsEnabled reflects CanCreate;
                // this repeats the rights check inside the handler.
                if (Ribbon.NewButton.IsEnabled)
                {
                    var csh = new CashBookHandler(_dataCollection, _processHandlerManager, _tabManager) { Owner = _owner };
                    csh.ShowDialog();

                    // The grid and the Process tab are refreshed only when the dialog reports a
                    // save; a cancelled dialog changes nothing on screen.
                    if (csh.Saved)
                    {
                        ReRenderDataGrid();
                        _tabManager.RefreshDataGrid(nameof(Process));
                    }
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The parameters can be null because the handler ignores them and works only on
        /// DataGrid.SelectedItem.
        /// </summary>
        private void EditExecuted(object? sender, ExecutedRoutedEventArgs? e = null)
        {
            CashBook? cashBook = (CashBook?)DataGrid.SelectedItem;
            bool isCashBookLockedByMe = false;

            try
            {
                if ((Ribbon.EditButton.IsEnabled) && cashBook is not null)
                {
                    var csh = new CashBookHandler(_dataCollection, _processHandlerManager, _tabManager, cashBook) { Owner = _owner };

                    // If the cash book is already locked, the dialog still opens but read-only
                    // with a notice. Otherwise this control takes the lock and remembers that it
                    // did, so that only its own lock is released afterwards.
                    if (_syncLogDao.ObjectIsLocked(cashBook))
                    {
                        csh.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(cashBook);
                        isCashBookLockedByMe = true;
                    }

                    csh.ShowDialog();

                    if (csh.Saved)
                    {
                        ReRenderDataGrid();
                        _tabManager.RefreshDataGrid(nameof(Process));
                    }
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Runs even when the dialog or the refresh throws, so a lock taken here is always
                // released; cashBook is non-null whenever the flag is set, since the flag is only
                // set inside the null check.
                if (isCashBookLockedByMe)
                {
                    _syncLogDao.ReleaseObject(cashBook!);
                }
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Ribbon.DeleteButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    // One confirmation covers all selected rows; every answer other than OK leaves
                    // the data untouched.
                    if (_owner.DialogueDeleteObject(_dataCollection.Configuration, "CashBook") == MessageBoxResult.OK)
                    {
                        for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                        {
                            CashBook cbk = (CashBook)DataGrid.SelectedItems[i];
                            // Rows no longer in the CashBooks list are skipped. For the others the
                            // deletion history is written first, while the object is still intact;
                            // then the cash book is removed, marked deleted, stripped of its
                            // processes and handed to the storing processor.
                            if (_dataCollection.CashBooks.Contains(cbk))
                            {
                                HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.CashBook, cbk);

                                _ = _dataCollection.CashBooks.Remove(cbk);
                                cbk.IsDeleted = true;
                                CashBookController.RemoveAllCashBookProcesses(cbk);
                                StoringProcessor.HandleStorable(cbk);
                            }
                        }

                        ReRenderDataGrid();
                        _tabManager.RefreshDataGrid(nameof(Process));
                    }
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The finally block closes the splash screen even when the export throws after showing it.
        /// </summary>
        private void ExportCsvExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ExportBookEntriesExecuted();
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

        private void ExportExcelExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ExportBookEntriesExecuted(true);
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

        /// <summary>
        /// Handles both formats: false means CSV and true means Excel. The matching ribbon button
        /// must be enabled. Entries are gathered from the cash book itself and from its processes,
        /// merged with AddUniqueRange and shown in the export dialog.
        /// </summary>
        private void ExportBookEntriesExecuted(bool isExcelMode = false)
        {
            if ((Ribbon.ExportCSVButton.IsEnabled && isExcelMode == false) ||
                (Ribbon.ExportExcelButton.IsEnabled && isExcelMode))
            {
                // CanExport already limits the selection to one row; only SelectedItem is
                // exported.
                if (DataGrid.SelectedItem != null && DataGrid.SelectedItems.Count >= 1)
                {
                    SplashScreenFactory.ShowSplashScreen();

                    if (DataGrid.SelectedItem is CashBook cashBook)
                    {
                        //bookings of the cashbook
                        List<BookEntry> bookEntries = CashBookController.LoadAllCashBookBookEntries(cashBook);

                        //processes of the cashbook
                        List<BookEntry> cashBookProcesesBookEntries = CashBookController.LoadAllCashBookProcessesBookEntries(CashBookController.LoadAllCashBookProcesses(cashBook));
                        
                        //merge cashbook and cashbookprocesses
                        bookEntries.AddUniqueRange(cashBookProcesesBookEntries);

                        // cast to exportables
                        List<IExportable> collection = new List<IExportable>();
                        collection.AddRange(bookEntries);

                        // The splash screen is closed before the modal export dialog opens, so it
                        // is no longer shown while the user works in the dialog.
                        SplashScreenFactory.StopSplashScreen();

                        CSVAndExcelHandler csvConnector = new CSVAndExcelHandler();

                        if (isExcelMode)
                        {
                            csvConnector.InitializeExcelMode(_dataCollection, collection, OwnerType.BookEntry, null, true);
                        }
                        else
                        {
                            csvConnector.InitializeCsvMode(_dataCollection, collection, IxriNo.DataWarehouse.Models.Enum.OwnerType.BookEntry, null, true);
                        }

                        csvConnector.Owner = _owner;
                        _ = csvConnector.ShowDialog();

                        // An export history record is written for each merged book entry, but only
                        // when the dialog reports that it saved the file.
                        if (csvConnector.Saved)
                        {
                            for (int i = 0; i < bookEntries.Count; i++)
                            {
                                HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.BookEntry, bookEntries[i]);
                            }
                        }
                    }
                }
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

        /// <summary>
        /// Search has no text argument; the filter text is read from the ribbon search box inside
        /// ReRenderDataGrid.
        /// </summary>
        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection is not null)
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
                    // The flag is set while the box is cleared and focused, then lifted before one
                    // explicit re-render, which filters with the now empty text.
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

        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>
        /// Replaces the grid's ItemsSource with the result of the SQL-based filter for the given
        /// text, which drops the grid's selection and sort; ReRenderDataGrid restores both.
        /// </summary>
        private void FilterDataGrid(string filterText)
        {
            if (_lockFilter == false)
            {
                DataGrid.ItemsSource = CashBookSqlFilter.Filter(_dataCollection, filterText);
            }
        }

        /// <summary>
        /// Filtering runs only on Return, not on every keystroke.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection is not null)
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
        /// Captures the current sort column, direction and selected item, refilters by the search
        /// text, then reselects the item only if it is still in the filtered rows and reapplies the
        /// sort. Example: with row A selected and sorted by Created descending, a search that still
        /// matches A keeps A selected and the same order; if A no longer matches, the selection
        /// stays empty.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection is not null)
            {
                string? sortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
                System.ComponentModel.ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);

                object? x = DataGrid.SelectedItem;

                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                if (x != null && DataGrid.Items.Contains(x))
                {
                    DataGrid.SelectedItem = x;
                }

                DataGridFactory.SortDataGrid(DataGrid, sortColumn, sortDirection);
            }
        }

        /// <summary>
        /// Existing columns are cleared first so the configured columns are not added a second
        /// time. The grid starts with every cash book, sorted by Created ascending, until the first
        /// re-render applies the filter.
        /// </summary>
        private void InitializeDatagrid()
        {
            //clear datagrid
            DataGrid.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.CashBookColumns);

            DataGrid.AssignDataToDataGrid(_dataCollection.CashBooks);

            // sort generic
            DataGridFactory.SortDataGrid(DataGrid, nameof(CashBook.Created), System.ComponentModel.ListSortDirection.Ascending);
        }

        private void DataGrid_SelectionChanged(object? sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // With at least one row selected the status text shows the translated
                // "FormSelected" label and the count, for example the label followed by "3" for
                // three rows; otherwise it is cleared.
                if (_dataCollection is not null && DataGrid.SelectedItem != null)
                {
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
            TextBlockSelectedAmount.Text = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {count}";
        }

        private void ResetSelectedTextes()
        {
            TextBlockSelectedAmount.Text = "";
        }

        private void DataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Only double-clicks on an element that lies inside a DataGridRow open the edit
                // dialog, so clicks on headers or empty grid space do nothing.
                IInputElement? s = e.MouseDevice.DirectlyOver;
                if (s != null && s is System.Windows.FrameworkElement si && si.FindAncestor<DataGridRow>() != null)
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
        /// Lets other code select a cash book in this grid from outside; the item takes effect only
        /// if the grid's current items contain it.
        /// </summary>
        public void SelectCashBook(CashBook cashBook)
        {
            DataGrid.SelectedItem = cashBook;
        }
    }
}
