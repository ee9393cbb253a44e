/*
 * Provides the device-movement tab: a data grid of filtered device movements plus ribbon commands
 * to create, edit, delete, auto-book, confirmation-check, stocktake, export and import them. The
 * constructor calls Initialize, which wires the ribbon, grid columns and every command binding.
 * ReRenderDataGrid is the one place that rebuilds the grid from the ribbon's filter state. Nearly
 * every command ends by calling it, and so does the control becoming visible. Rights checks all
 * use the "DEVICEMOVEMENT" area of UserRightsController, and the command dictionary filled during
 * binding is also what the grid's context menu is built from.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex.Controller;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Extensions = IxriNo.Visuals.Controller.Extensions;

namespace CyraRex
{
    public partial class DeviceMovementUserControl : UserControl, IxriNo.Visuals.ITabUserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        public string Identification { get; set; }
        /// <summary>
        /// Filled once by HandleCommandBindings and handed to ResourcesContextMenu; because entries
        /// are added with Dictionary.Add, binding the commands a second time would throw on the
        /// duplicate keys.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// Created at the end of Initialize; only referenced from the finally block of
        /// EditExecuted.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;
        ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Kept in a field because the confirmation-check chooser is shown modelessly and its event
        /// handlers read it after ConfirmationCheckExecuted has returned.
        /// </summary>
        ProcessChooseHandler _processChooseHandler;

        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandAutoBooking = new RoutedCommand();
        public RoutedCommand CommandConfirmationCheck = new RoutedCommand();
        public RoutedCommand CommandStocktaking = new RoutedCommand();
        public RoutedCommand CommandExportCSV = new RoutedCommand();
        public RoutedCommand CommandExportExcel = new RoutedCommand();
        public RoutedCommand CommandImportCSV = new RoutedCommand();

        /// <summary>
        /// Parameterless constructor only builds the XAML tree; nothing else works until Initialize
        /// has run.
        /// </summary>
        public DeviceMovementUserControl()
        {
            InitializeComponent();
        }

        public DeviceMovementUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            InitializeComponent();

            // Registers a check that hides the loading spinner once InitialLoading.AllLoaded is
            // true; the hide is wrapped in Dispatcher.Invoke so the visibility change runs on the
            // control's dispatcher thread, whichever thread evaluates the check.
            InitialLoading.CheckLoaded(this, () => InitialLoading.AllLoaded, () => Dispatcher.Invoke(() => InitialLoadingSpinner.Visibility = Visibility.Collapsed));

            InitialLoadingSpinner.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("InitialLoadingWaitForData");
            Initialize(owner, dataCollection, threadUtilities, identification);
        }

        /// <summary>
        /// Die Methode wird aufgerufen beim Öffnen der UserControl.
        /// </summary>
        /// <param name="owner">Das aktuelle Fenster.</param>
        /// <param name="dataCollection">Die Datensammlung.</param>
        /// <param name="threadUtilities">Alle zur Laufzeit verwendeten Threads.</param>
        public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;

            // The ribbon must be initialized before HandleCommandBindings, which assigns commands
            // to the ribbon's buttons.
            Ribbon.Initialize(_dataCollection, _owner);

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.DeviceMovementColumnsDetailed, true);
            HandleCommandBindings();
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        /// <summary>
        /// Rebuilds the grid from the current ribbon filter state, wrapped in an indeterminate
        /// splash screen.
        /// </summary>
        public void ReRenderDataGrid()
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Indeterminate1);

            // Cleared first so the grid drops its old rows before the new query runs.
            DataGrid.ItemsSource = null;

            string filterText = String.Empty;
            filterText = Ribbon.FilterText;
            // IsChecked is a nullable bool; Convert.ToBoolean turns an unset (null) check box into
            // false, so nothing is hidden.
            bool hidePlausible = System.Convert.ToBoolean(Ribbon.CheckBoxHidePlausible.IsChecked);
            bool hideStocktaking = System.Convert.ToBoolean(Ribbon.CheckBoxHideStocktaking.IsChecked);
            // The "as" cast yields null when nothing is selected, and null is passed on to the
            // filter.
            MovementTyp movementTyp = Ribbon.ComboBoxMovementType.SelectedItem as MovementTyp;
            // The null-conditional operators pass a null hash code when no process, person or
            // release group filter is chosen.
            string hashcodeProcess = Ribbon.FilterProcess?.Hashcode;
            string hashcodePerson = Ribbon.FilterPerson?.Hashcode;
            string hashcodeReleaseGroup = Ribbon.FilterReleaseGroup?.Hashcode;
            BookingVariation bookingVariation = Ribbon.FilterBookingVariation;
            List<DeviceMovement> list = DeviceMovementSqlFilter.Filter(_dataCollection, filterText, hidePlausible, hideStocktaking, movementTyp, hashcodeProcess, hashcodePerson, hashcodeReleaseGroup, bookingVariation, Ribbon.FilterStart, Ribbon.FilterEnd, Ribbon.FilterArticleSummary);

            // Sorts by booking date ascending, then by amount descending within a date: two
            // movements on the same day with amounts 5 and 2 show 5 first. The result is an
            // ordered LINQ sequence over the filtered list, so the export later reads rows in this
            // same order.
            DataGrid.ItemsSource = list.OrderBy(d => d.BookingDate).ThenByDescending(d => d.Amount);

            SplashScreenFactory.StopSplashScreen(true);
        }
        /// <summary>
        /// Gibt eine Liste aller von dieser UserControl unterstützten Commands zurück.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }
        /// <summary>
        /// Bindings für die diversen Executed- und CanExecute-Methoden der UserControl.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandBindingNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            this.CommandBindings.Add(commandBindingNew);
            _commandCollection.Add("CommandNew", CommandNew);
            Ribbon.ButtonNew.Command = CommandNew;
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNew);

            CommandBinding commandBindingEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(commandBindingEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            Ribbon.ButtonEdit.Command = CommandEdit;
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);

            CommandBinding commandBindingRemove = new CommandBinding(CommandRemove, DeleteExecuted, CanDelete);
            this.CommandBindings.Add(commandBindingRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);
            Ribbon.ButtonDelete.Command = CommandRemove;
            // Delete is bound on the grid itself with no modifier, so the plain Delete key only
            // triggers removal while the grid has focus.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);

            CommandBinding commandBindingAutoBooking = new CommandBinding(CommandAutoBooking, AutoBookingExecuted, CanEditRaw);
            this.CommandBindings.Add(commandBindingAutoBooking);
            _commandCollection.Add("CommandAutoBooking", CommandAutoBooking);
            Ribbon.ButtonAutoBooking.Command = CommandAutoBooking;

            CommandBinding commandBindingConfirmationCheck = new CommandBinding(CommandConfirmationCheck, ConfirmationCheckExecuted, CanEditRaw);
            this.CommandBindings.Add(commandBindingConfirmationCheck);
            _commandCollection.Add("CommandConfirmationCheck", CommandConfirmationCheck);
            Ribbon.ButtonConfirmationCheck.Command = CommandConfirmationCheck;

            CommandBinding commandBindingStocktaking = new CommandBinding(CommandStocktaking, StocktakingExecuted, CanEditRaw);
            this.CommandBindings.Add(commandBindingStocktaking);
            _commandCollection.Add("CommandStocktaking", CommandStocktaking);
            Ribbon.ButtonStocktaking.Command = CommandStocktaking;

            CommandBinding commandBindingExportCSV = new CommandBinding(CommandExportCSV, ExportCSVExecuted, CanExport);
            this.CommandBindings.Add(commandBindingExportCSV);
            _commandCollection.Add("CommandExportCSV", CommandExportCSV);
            Ribbon.ButtonCsv.Command = CommandExportCSV;

            CommandBinding commandBindingExportExcel = new CommandBinding(CommandExportExcel, ExportExcelExecuted, CanExport);
            this.CommandBindings.Add(commandBindingExportExcel);
            _commandCollection.Add("CommandExportExcel", CommandExportExcel);
            Ribbon.ButtonExcel.Command = CommandExportExcel;

            CommandBinding commandBindingImportCSV = new CommandBinding(CommandImportCSV, ImportCSVExecuted, CanImport);
            this.CommandBindings.Add(commandBindingImportCSV);
            _commandCollection.Add("CommandImportCSV", CommandImportCSV);
            Ribbon.ButtonCsvImport.Command = CommandImportCSV;

            // Built only after every command is in the dictionary, so the context menu can see all
            // of them.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);
        }

        // *********************** CanExecute Methods *************************

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Each CanExecute handler asks UserRightsController whether the current user's
            // combined rights bit mask grants the named action in the "DEVICEMOVEMENT" area.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICEMOVEMENT", "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit additionally requires exactly one selected row, because the edit dialog works
            // on a single movement.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICEMOVEMENT", "EDIT");
        }

        /// <summary>
        /// Same EDIT right as CanEdit but with no selection requirement; used by auto booking,
        /// confirmation check and stocktaking, which do not act on the selected row.
        /// </summary>
        private void CanEditRaw(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICEMOVEMENT", "EDIT");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs at least one selected row, and the primary SelectedItem must not be plausible.
            // Other selected rows are not checked here; DeleteExecuted re-checks IsPlausible for
            // each of them.
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && ((DeviceMovement)DataGrid.SelectedItem).IsPlausible == false && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICEMOVEMENT", "DELETE");
        }

        private void CanRead(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICEMOVEMENT", "READ");
        }

        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICEMOVEMENT", "EXPORT");
        }

        private void CanImport(object sender, CanExecuteRoutedEventArgs e)
        {
            // Import is gated by the CREATE right, not by a separate import right.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICEMOVEMENT", "CREATE");
        }

        // *********************** Executed Methods ***************************

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DeviceMovementHandler newDeviceMovement = new DeviceMovementHandler(_dataCollection, false);
                newDeviceMovement.Owner = _owner;
                newDeviceMovement.ShowDialog();

                // The grid is only rebuilt when the dialog reports it saved.
                if (newDeviceMovement.Saved)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception exc)
            {
                ExceptionLog.Log(exc);
            }
        }

        private void DataGridDeviceMovement_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Double-click repeats the EDIT right check because it does not go through the
                // command's CanExecute; the single-selection rule is not applied, and EditExecuted
                // uses SelectedItem.
                if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICEMOVEMENT", "EDIT"))
                {
                    EditExecuted();
                }
            }
            catch (Exception exc)
            {
                ExceptionLog.Log(exc);
            }
        }

        /// <summary>
        /// Default parameters let the double-click handler call this directly. When nothing is
        /// selected, dm is null and nothing happens.
        /// </summary>
        private void EditExecuted(object sender = null, ExecutedRoutedEventArgs e = null)
        {
            DeviceMovement dm = DataGrid.SelectedItem as DeviceMovement;
            bool cleanupLogOnFailure = false;

            try
            {
                if (dm != null)
                {
                    // Opens the movement in the edit dialog modally; the grid is refreshed only
                    // when the dialog reports Saved.
                    DeviceMovementHandler dmh = new DeviceMovementHandler(_dataCollection, dm, false, false, false);
                    dmh.Owner = _owner;
                    dmh.ShowDialog();

                    if (dmh.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionLog.Log(exc);
            }
            finally
            {
                if(cleanupLogOnFailure)
                {
                    _syncLogDao.ReleaseObject(dm);
                }
            }
        }

        private void DeleteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The confirmation dialog is shown once for the whole selection, not once per row.
                if (DataGrid.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "DeviceMovement") == MessageBoxResult.OK)
                {
                    for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                    {
                        DeviceMovement dm = (DeviceMovement)DataGrid.SelectedItems[i];

                        // A row is only deleted if it is still in the data collection and is not
                        // plausible; other selected rows are skipped silently.
                        if(_dataCollection.DeviceMovements.Contains(dm) && dm.IsPlausible == false)
                        {
                            // The history entry is written while the movement is still in the
                            // collection, before it is removed.
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.DeviceMovement, dm);
                            _dataCollection.DeviceMovements.Remove(dm);

                            // The movement is removed from memory and flagged IsDeleted, and that
                            // flag is then handed to StoringProcessor.
                            dm.IsDeleted = true;
                            StoringProcessor.HandleStorable(dm);
                        }
                    }
                    // Runs after the loop even if every row was skipped.
                    ReRenderDataGrid();
                }
            }
            catch (Exception exc)
            {
                ExceptionLog.Log(exc);
            }
        }

        /// <summary>
        /// Walks every non-plausible movement one after another in the booking dialog, over an
        /// unfiltered grid.
        /// </summary>
        private void AutoBookingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Resets the ribbon filters so the walk covers all movements, and forces a UI pass
                // so the reset is visible before the grid is rebuilt.
                Ribbon.InitializeFilter();
                Extensions.ForceUIUpdate();

                ReRenderDataGrid();
                Extensions.ForceUIUpdate();               

                // Items.Count is read again on every pass. Each row is selected and the UI updated
                // so the user sees which movement the dialog refers to.
                for (int i = 0; i < DataGrid.Items.Count; i++)
                {
                    DataGrid.SelectedIndex = i;
                    Extensions.ForceUIUpdate();
                    
                    DeviceMovement dm = DataGrid.Items[i] as DeviceMovement;

                    if(dm != null && dm.IsPlausible == false)
                    {
                        DeviceMovementHandler dmh = new DeviceMovementHandler(_dataCollection, dm, false, true, false);
                        dmh.Owner = _owner;
                        dmh.ShowDialog();

                        // Closing a dialog without saving stops the whole run; the remaining rows
                        // are left untouched.
                        if (dmh.Saved == false)
                        {
                            break;
                        }
                    }
                }

                // Refresh after the loop so booked movements show their new state.
                ReRenderDataGrid();
            }
            catch (Exception exc)
            {
                ExceptionLog.Log(exc);
            }
        }

        private void ConfirmationCheckExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The splash screen covers building the chooser.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Indeterminate1);
                _processChooseHandler = new ProcessChooseHandler(_dataCollection, false);
                _processChooseHandler.FilterGrid.Visibility = Visibility.Collapsed;
                // Offers only non-archived, non-cancelled confirmation processes whose
                // confirmation check is not complete, that have no CycleProcess, and whose
                // person's archive-source hash code still resolves to a person in the data
                // collection.
                _processChooseHandler.LambdaFilter += (p) => { return p.IsArchived == false && p.IsCancelled == false && p.ConfirmationCheckComplete == false && p.CycleProcess == null && p.ProcessVariation == ProcessVariation.Confirmation && p.Person != null && _dataCollection.GetPerson(((IArchiveCopy)p.Person).SourceHashcode, true) != null; };
                _processChooseHandler.ProcessChosen += ProcessChooseHandler_ProcessChosen;
                _processChooseHandler.Closed += ProcessChooseHandler_Closed;
                _processChooseHandler.OrderByProperty = "DeliveryDate";
                _processChooseHandler.Owner = _owner;
                // Shown modelessly with Show, not ShowDialog, so the user can choose several
                // processes in a row; the work happens in the ProcessChosen handler.
                _processChooseHandler.Show();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Runs each time a process is picked in the modeless chooser: opens the confirmation check
        /// dialog for it modally, then refreshes the grid.
        /// </summary>
        public void ProcessChooseHandler_ProcessChosen(object sender, EventArgs e)
        {
            try
            {
                if (_processChooseHandler != null)
                {
                    Process process = _processChooseHandler.CurrentProcess;

                    DeviceMovementConfirmationCheckHandler dmcch = new DeviceMovementConfirmationCheckHandler(_dataCollection, process, false);
                    dmcch.Owner = _owner;
                    dmcch.ShowDialog();
                    ReRenderDataGrid();
                    // Filter is run again so the chooser reflects the changes made in the dialog;
                    // its lambda excludes processes whose ConfirmationCheckComplete is set.
                    _processChooseHandler.Filter();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Unsubscribes both handlers when the chooser closes, so the closed window no longer calls
        /// into this control.
        /// </summary>
        public void ProcessChooseHandler_Closed(object sender, EventArgs e)
        {
            try
            {
                if (_processChooseHandler != null)
                {
                    _processChooseHandler.ProcessChosen -= ProcessChooseHandler_ProcessChosen;
                    _processChooseHandler.Closed -= ProcessChooseHandler_Closed;
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }
        
        private void StocktakingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Loads processes matching the given condition string into the data collection, so
                // the chooser's lambda has marked, non-archived processes to match against.
                _dataCollection.AppendProcesses("MarkForStocktaking = 1 AND IsArchived<>1");
                _dataCollection.Processes.Where(p => p.IsArchived == false && p.ProcessVariation == ProcessVariation.DeliveryNote && p.MarkForStocktaking == true).ToList();

                ProcessChooseHandler phh = new ProcessChooseHandler(_dataCollection, false);
                phh.FilterGrid.Visibility = Visibility.Collapsed;
                // Restricts the chooser to non-archived delivery notes marked for stocktaking.
                phh.LambdaFilter += (p) => { return p.IsArchived == false && p.ProcessVariation == ProcessVariation.DeliveryNote && p.MarkForStocktaking == true; };
                phh.Filter();
                phh.Owner = _owner;
                // Unlike the confirmation check, this chooser is modal and handles a single
                // process per run.
                phh.ShowDialog();

                if (phh.Saved)
                {
                    Process p = phh.CurrentProcess;

                    // The same check dialog as the confirmation check, but with its last argument
                    // set to true.
                    DeviceMovementConfirmationCheckHandler dmcch = new DeviceMovementConfirmationCheckHandler(_dataCollection, p, true);
                    dmcch.Owner = _owner;
                    dmcch.ShowDialog();
                }
                // The grid is rebuilt whether or not a process was chosen.
                ReRenderDataGrid();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void ExportCSVExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ExportDeviceMovements(false);
            }
            catch (Exception exc)
            {
                ExceptionLog.Log(exc);
            }
        }

        private void ExportExcelExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ExportDeviceMovements(true);
            }
            catch (Exception exc)
            {
                ExceptionLog.Log(exc);
            }
        }

        /// <summary>
        /// Exports exactly the rows the grid currently shows, in its sort order; isExcelMode picks
        /// the Excel or CSV setup of the same handler.
        /// </summary>
        private void ExportDeviceMovements(bool isExcelMode)
        {
            // Casts every row to IExportable. If ItemsSource has never been set, Cast throws, and
            // the exception reaches the caller's catch.
            List<IExportable> list = (DataGrid.ItemsSource).Cast<IExportable>().ToList<IExportable>();
            CSVAndExcelHandler expsv = new CSVAndExcelHandler();

            if (isExcelMode)
            {
                expsv.InitializeExcelMode(_dataCollection, list, OwnerType.DeviceMovement, null, true);
            }
            else
            {
                expsv.InitializeCsvMode(_dataCollection, list, OwnerType.DeviceMovement, null, true);
            }

            expsv.Owner = _owner;
            expsv.ShowDialog();

            // Export history is written only after the dialog reports Saved, with one entry per
            // exported row.
            if (expsv.Saved)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.DeviceMovement, list[j] as DeviceMovement, false);
                }
            }
        }

        private void ImportCSVExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The handler is given no target type and an empty list of importable properties;
                // DirectMode makes it hand back raw rows in DataRowsDirect instead.
                CsvImportHandler cih = new CsvImportHandler(_dataCollection, null, new List<ImportableProperty>());

                cih.Owner = _owner;
                cih.DirectMode = true;
                cih.ShowDialog();

                // The splash screen starts only after the modal import dialog closes, so it covers
                // the import and the refresh, not the dialog.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Indeterminate1);

                if (cih.Saved)
                {
                    List<DataRow> rows = cih.DataRowsDirect;
                    // Hands the raw rows to DeviceMovementImportHelper, which does the import into
                    // the data collection.
                    DeviceMovementImportHelper.ImportThirdPartyScannerData(_dataCollection, rows, _owner);
                }

                // Runs even when the import dialog was cancelled.
                ReRenderDataGrid();

            }
            catch (Exception exc)
            {
                exc.Log();
            }
            finally
            {
                // In finally, so the splash screen is stopped even when the import or refresh
                // throws.
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Each time the tab becomes visible the grid is rebuilt, so it picks up changes made
        /// elsewhere; hiding it does nothing.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                bool b = System.Convert.ToBoolean(e.NewValue);

                if (b)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception exc)
            {
                ExceptionLog.Log(exc);
            }
        }
    }
}
