/*
 * Lists, filters and edits tax records in a WPF data grid, wiring ribbon buttons, key gestures and
 * a context menu to routed commands whose availability depends on the grid selection and the
 * current user's rights. The parameterless constructor only loads the XAML, and Initialize must
 * run once before anything else, because every handler reads the data collection and lock log it
 * sets. Handlers that change data or the search text finish by calling ReRenderDataGrid.
 * ReRenderDataGrid reloads the tax collection, applies the search box text through FilterDataGrid,
 * and restores the previous selection and sort. Editing marks a tax as locked in the synchronizing
 * log for as long as its dialog is open.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Timer = System.Timers.Timer;

namespace IxriNo.Visuals.Resources
{
    public partial class TaxesUserControl : UserControl
    {
        /// <summary>
        /// Window that owns the create and edit dialogs and the delete confirmation.
        /// </summary>
        private Window _owner;

        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandFind = new RoutedCommand();
        public RoutedCommand CommandSearch = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        /// <summary>
        /// Commands keyed by name for the context menu and outside callers; the keys are not
        /// uniform: "Find" and "ResetFilter" lack the "Command" prefix that the others have.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }

        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        private SynchronizingLogDataAccessObject _syncLogDao;
        /// <summary>
        /// While true, FilterDataGrid does nothing, so a reset can clear the search box without
        /// rebuilding the grid partway through.
        /// </summary>
        private bool _lockFilter;
        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Selection captured at the start of a re-render so it can be restored once the items
        /// source is replaced.
        /// </summary>
        private Object _selected;

        public TaxesUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called only once, because HandleCommandBindings adds fixed keys to a Dictionary
        /// and a second call would throw ArgumentException.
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

            // The lock log is created last, but it is only used when a command runs, which can
            // happen only after Initialize returns.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }


        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            // The ribbon is translated under the translated "Tax" code; the empty-grid label gets
            // its own text.
            Ribbon.TranslateControls(_dataCollection, controlTranslator.TranslateCode("Tax"));
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }
        /// <summary>
        /// Each command is bound to an execute handler and, where given, a can-execute check, which
        /// WPF uses to enable the linked ribbon button and gesture.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cmdNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            CommandBindings.Add(cmdNew);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.NewButton.Command = CommandNew;

            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);


            CommandBinding cmdEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(cmdEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.EditButton.Command = CommandEdit;


            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            CommandBinding cmdRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(cmdRemove);
            Ribbon.DeleteButton.Command = CommandRemove;

            // Delete is attached to the grid alone with no modifier, so pressing it in the search
            // box does not remove taxes.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);

            _commandCollection.Add("CommandRemove", CommandRemove);


            CommandBinding cmdDuplicate = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            CommandBindings.Add(cmdDuplicate);
            Ribbon.CopyButton.Command = CommandDuplicate;
            Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);


            CommandBinding cmdFilter = new CommandBinding(CommandFind, FindExecuted);
            CommandBindings.Add(cmdFilter);
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);

            _commandCollection.Add("Find", CommandFind);


            CommandBinding cmdResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            CommandBindings.Add(cmdResetFilter);
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);

            Ribbon.ResetButton.Command = CommandResetFilter;

            _commandCollection.Add("ResetFilter", CommandResetFilter);

            // When the menu is built, the dictionary holds New, Edit, Remove, Duplicate, Find and
            // ResetFilter; CommandSearch is added only after this call.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

            // Search has no can-execute check, so it is always available.
            CommandBinding cmdSearch = new CommandBinding(CommandSearch, SearchExecuted);
            CommandBindings.Add(cmdSearch);
            Ribbon.SearchButton.Command = CommandSearch;
            _commandCollection.Add("CommandSearch", CommandSearch);
        }

        #region CommandHandling

        /// <summary>
        /// Creating needs the "CREATE" right on "TAX", whatever is selected.
        /// </summary>
        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TAX", "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row; with zero or two rows selected, the command
            // is disabled even when the user has the "EDIT" right.
            e.CanExecute = (DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TAX", "EDIT"));
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Duplicating checks the "CREATE" right, not an edit right, because it produces a new
            // tax.
            e.CanExecute = (DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TAX", "CREATE"));
        }


        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Deleting allows any number of selected rows above zero.
            e.CanExecute = (DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TAX", "DELETE"));
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TAX", "READ");
        }

        /// <summary>
        /// New Tax Executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                TaxHandler taxHandler = new TaxHandler(_dataCollection)
                {
                    Owner = _owner
                };
                taxHandler.ShowDialog();
                if (taxHandler.Saved)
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
        /// Edit Tax Executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // A null selection casts to null without error; the null check below then skips the
            // dialog.
            Tax tax = (Tax)DataGrid.SelectedItem;
            var needtoBeReleased = false;
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    TaxHandler taxHandler = new TaxHandler(_dataCollection, tax)
                    {
                        Owner = _owner
                    };
                    // If another session already holds the lock, the dialog opens read-only and
                    // this call takes no lock of its own.
                    if (_syncLogDao.ObjectIsLocked(tax))
                    {
                        taxHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(tax);
                        needtoBeReleased = true;
                    }
                    taxHandler.ShowDialog();
                    if (taxHandler.Saved)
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
                // Only a lock taken by this call is released, and release happens even if the
                // dialog throws, so a lock held by another session is never cleared here.
                if (needtoBeReleased) _syncLogDao.ReleaseObject(tax);
            }
        }

        /// <summary>
        /// Remove Tax Executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The short-circuit means the confirmation dialog appears only when a row is
                // selected; any result other than OK cancels the delete.
                if (DataGrid.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Tax.DisplayName) == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    try
                    {
                        // Each selected tax is removed from the in-memory collection, flagged
                        // IsDeleted, queued in Storables and recorded in the delete history.
                        for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                        {
                            Tax tax = (Tax)DataGrid.SelectedItems[i];
                            _dataCollection.TaxCollection.Remove(tax);
                            tax.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(tax);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Tax, tax);
                        }
                    }
                    finally
                    {
                        // Runs even if one removal throws, so the grid and splash screen are
                        // restored before the outer catch logs the error.
                        ReRenderDataGrid();
                        SplashScreenFactory.StopSplashScreen();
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
                // Rechecks the ribbon button, whose enabled state WPF takes from CanCopy through
                // its Command.
                if (Ribbon.CopyButton.IsEnabled)
                {
                    if (DataGrid.SelectedItem != null)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));

                        Tax tax = (Tax)DataGrid.SelectedItem;
                        var taxHandler = new TaxHandler(_dataCollection, tax);
                        taxHandler.Copy(tax);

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
                // Stops the splash screen even when none was shown, such as when the button is
                // disabled or nothing is selected.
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
                // Raising the flag before clearing the text and lowering it before
                // ReRenderDataGrid means the grid is filtered once, with the now empty text.
                _lockFilter = true;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = String.Empty;
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                _lockFilter = false;
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        private void InitializeFilter()
        {
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }


        private void FilterDataGrid(string filterText)
        {
            // Replacing ItemsSource with the filter result changes what is shown; TaxSqlFilter
            // works from the data collection and the text, not from the current grid items.
            if (!_lockFilter)
            {
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = TaxSqlFilter.Filter(_dataCollection, filterText);
                // Name ascending is a default order; ReRenderDataGrid then applies the sort it
                // saved, so a user's column sort comes back.
                DataGrid.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }

        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Filtering runs only on Enter, not on each keystroke.
                if (_dataCollection != null && e.Key == Key.Return)
                {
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
            if (_dataCollection != null)
            {
                // Sort column, direction and selection are read before the data is replaced,
                // because reassigning the items source drops them.
                string sortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);
                _selected = DataGrid.SelectedItem;
                DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.TaxCollection);
                FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);

                // Example: with tax T selected and the search text changed so T is filtered out,
                // Items no longer contains T and the grid is left with no selection.
                if (_selected != null)
                {
                    if (DataGrid.Items.Contains(_selected))
                        DataGrid.SelectedItem = _selected;
                }

                // Sorting last overrides the Name ordering that FilterDataGrid added and restores
                // the user's previous column order.
                DataGridFactory.SortDataGrid(DataGrid, sortColumn, sortDirection);
            }
        }

        private void InitializeDatagrid()
        {
            DataGrid.Columns.Clear();

            // Columns come from the ShortTaxColumns configuration; existing columns are cleared
            // first so a second call does not duplicate them.
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ShortTaxColumns);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.TaxCollection);

            // The first load is ordered by Name ascending.
            DataGridFactory.SortDataGrid(DataGrid, "Name", ListSortDirection.Ascending);
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var element = e.MouseDevice.DirectlyOver;
                // Walking up from the element under the mouse to a DataGridRow makes a
                // double-click on a header or empty area do nothing.
                if ((element != null) && (element is FrameworkElement))
                {
                    if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
                    {
                        // With a null target, WPF routes the command from the element that has
                        // keyboard focus, which after a double-click on a row is inside this
                        // control.
                        CommandEdit.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
