/*
 * Shows the scheduled tasks in a data grid, filtered by the ribbon's search text, and lets the
 * user create, edit, copy, delete, validate and run them through routed commands bound to ribbon
 * buttons. The constructor translates labels, renders the columns and wires the commands and the
 * search box. It defers subscribing to the STMController task events until InitialLoading reports
 * everything loaded, then fails abandoned tasks, fills the grid and hides the spinner. Most
 * actions end in ReRenderDataGrid, and changed tasks are queued on _dataCollection.Storables, with
 * WaitForQueue polling a task's flags so the refreshed grid shows stored state. The action
 * handlers catch and log their exceptions.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.STM;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals
{
    /* SchedulerTask                  */

    public partial class ScheduledTaskUserControl : UserControl, ITabUserControl
    {
        /// <summary>
        /// Used as owner of every dialog, and cast to ITabUserControlMenuHandler when the selection
        /// changes, so the window passed in must implement that interface.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Shared context giving configuration, translations, log path, session, current user and
        /// the Storables queue that every save goes through.
        /// </summary>
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;
        public static IxriNo.Visuals.Models.ITabManager TabManager;
        public string Identification { get; set; }

        public ScheduledTaskUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities,string identification)
        {
            InitializeComponent();

            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;

            TranslateControls();

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ScheduledTaskColumns, true, 0);

            // The callback runs once InitialLoading.AllLoaded holds; its work is wrapped in
            // Dispatcher.Invoke because it touches the grid and the spinner, which belong to the
            // UI thread.
            InitialLoading.CheckLoaded(this, () => InitialLoading.AllLoaded, () => {

                Dispatcher.Invoke(new Action(() =>
                {
                    // STMController is used through its type, so these handlers attach to events
                    // on the class, and every constructed control adds its own set.
                    STMController.TaskStarting += (object sender, SheduledTaskEventArgs evnt) =>
                    {
                        new ExceptionLog("STMController_TaskStarting: " + evnt.ScheduledTask.ToString(), _dataCollection.Configuration.LogPath);
                        // Blocks the thread that raised the event for two seconds before the grid
                        // is rebuilt on the UI thread through the dispatcher.
                        Thread.Sleep(2000);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            ReRenderDataGrid();
                        }));
                    };

                    STMController.TaskFinished += (object sender, SheduledTaskEventArgs evnt) =>
                    {
                        new ExceptionLog("STMController_TaskFinished: " + evnt.ScheduledTask.ToString(), _dataCollection.Configuration.LogPath);
                        Thread.Sleep(2000);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            ReRenderDataGrid();
                        }));
                    };

                    STMController.TaskAbandoned += (object sender, SheduledTaskEventArgs evnt) =>
                    {
                        // Abandoned tasks are only logged, with the task's Changed time, the
                        // session id it was running under and this session's id; the grid is not
                        // refreshed here.
                        new ExceptionLog($"STMController_TaskAbandoned: {evnt.ScheduledTask.ToString()} was abandoned on {evnt.ScheduledTask.Changed.ToString("yyyy-MM-dd HH:mm:ss")} by {evnt.ScheduledTask.RunningSessionId} ({_dataCollection.Session.Id})", _dataCollection.Configuration.LogPath);

                    };

                    // Called only after the three handlers are attached, so any of these events it
                    // raises are already observed and logged.
                    STMController.FailAbanonedTasks();

                    ReRenderDataGrid();

                    // The spinner stays visible until the first fill of the grid has run.
                    InitialLoadingSpinner.Visibility = Visibility.Collapsed;

                }));
            });

            // Business Commandbindings
            HandleCommandBindings();

            // Lets Enter in the search box trigger a refresh without using the search command.
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        /// <summary>
        /// keydown handler for search textbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    // Only Return reloads; other keys just edit the text, and the filter is read
                    // when the grid is rebuilt.
                    if(e.Key == Key.Return)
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

        #region Translation

        /// <summary>
        /// Translate controls to currentn language
        /// </summary>
        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            Ribbon.TranslateControls(_dataCollection);

            // Shown when the grid has no rows, so it is translated along with the ribbon.
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        #endregion
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing the text makes ReRenderDataGrid take its unfiltered branch, showing
                // every task not marked deleted.
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = "";
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void ReRenderDataGrid()
        {
            // Sort column and direction are read before ItemsSource is replaced, because a new
            // source gives the grid a fresh view without the user's sort; SortDataGrid reapplies
            // them below.
            System.ComponentModel.ListSortDirection direction = DataGridFactory.GetDataGridSortDirection(DataGrid);
            string sortColumn = DataGridFactory.GetDataGridSortColumn(DataGrid);

            //
            // remember selected item
            //
            var hashcode = "";
            // The selection is remembered by Hashcode rather than by reference, so it is restored
            // even if GetAllTasks yields new instances.
            if(DataGrid.SelectedItem != null)
            {
                hashcode = ((ScheduledTask)DataGrid.SelectedItem).Hashcode;
            }

            // Clearing the source first detaches the old list before the new query is assigned.
            DataGrid.ItemsSource = null;

            IEnumerable<ScheduledTask> stmList = null;

            // Matching is case-insensitive by lowering both sides: searching "export" finds a task
            // named "Nightly Export". Where is deferred, so each enumeration calls GetAllTasks
            // again and reads the search text at that moment.
            if (!string.IsNullOrEmpty(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text))
            {
                stmList = STMController.GetAllTasks().Where(stm => 
                                                                    !stm.IsDeleted && stm.Name.ToLower().Contains(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text.ToLower()));
            }
            else
            {
                stmList = STMController.GetAllTasks().Where(stm => !stm.IsDeleted);
            }

            DataGrid.ItemsSource = stmList;

            // Forces the grid to enumerate the deferred query now, before the sort is applied.
            DataGrid.Items.Refresh();

            DataGridFactory.SortDataGrid(DataGrid, sortColumn, direction);

            //
            // remember selected item
            //
            if (!string.IsNullOrEmpty(hashcode))
            {
                // Enumerates the query again; if the task is now deleted or filtered out,
                // FirstOrDefault returns null and nothing stays selected.
                DataGrid.SelectedItem = stmList.FirstOrDefault(st => st.Hashcode == hashcode);
            }
        }

        #region Business Commandbindings

        private void NewTaskExecuted(object sender, EventArgs e)
        {
            try
            {
                // The dialog is modal, so nothing below runs until it closes.
                ScheduledTaskHandler handler = new ScheduledTaskHandler(_dataCollection);
                handler.Owner = _owner;
                handler.ShowDialog();

                // A cancelled dialog leaves the grid untouched; only a saved task is waited for
                // and reloaded.
                if (handler.Saved)
                {
                    WaitForQueue(handler.ScheduledTask);
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void EditTaskExecuted(object sender, EventArgs e)
        {
            try
            {
                // The cast assumes a selection; CanEdit enables the command only with exactly one
                // selected row.
                ScheduledTask stm = (ScheduledTask)DataGrid.SelectedItem;

                // Attributes are loaded before the dialog gets the task, so it edits complete
                // data.
                stm.Load();

                ScheduledTaskHandler handler = new ScheduledTaskHandler(_dataCollection, stm);
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    WaitForQueue(handler.ScheduledTask);
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CopyTaskExecuted(object sender, EventArgs e)
        {
            try
            {
                // The splash screen is stopped in the finally block, so it closes on success and
                // on error alike.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));

                ScheduledTask source = (ScheduledTask)DataGrid.SelectedItem;

                // IsStored is false, so WaitForQueue below keeps polling until storing marks the
                // copy stored or two seconds pass.
                ScheduledTask target = new ScheduledTask();
                target.IsLoaded = true;
                target.IsStored = false;
                target.HasChanged = false;

                // load attributes
                source.Load();

                // clone Collections and values
                source.Clone(ref target);

                // Set after Clone so the copy names the current user as creator and modifier, not
                // the source's.
                target.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                target.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // The copy is saved by the storing process, not directly here.
                _dataCollection.Storables.Enqueue(target);

                // wait for storing
                WaitForQueue(target);

                // History is written after the wait, once the copy has had the chance to be
                // stored.
                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.ScheduledTask, source, target);

                ReRenderDataGrid();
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
        /// Deletion marks tasks IsDeleted and queues them; ReRenderDataGrid then hides them because
        /// its queries skip deleted tasks.
        /// </summary>
        private void DeleteTaskExecuted(object sender, EventArgs e)
        {
            try
            {
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ScheduledTask") == MessageBoxResult.OK)
                {
                    // insert delete history
                    for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                    {
                        // Works over every selected row, so a multi-selection deletes them all
                        // with one history entry per task.
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.ScheduledTask, (ScheduledTask)DataGrid.SelectedItems[i]);

                        ((ScheduledTask)DataGrid.SelectedItems[i]).IsDeleted = true;

                        _dataCollection.Storables.Enqueue((ScheduledTask)DataGrid.SelectedItems[i]);
                    }
                }

                // Runs whether or not the user confirmed, so a cancelled delete still waits and
                // reloads the grid.
                _dataCollection.WaitForSleep();

                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // double click on DataGridRow handler
                IInputElement source = e.MouseDevice.DirectlyOver;
                // DirectlyOver can be null when the pointer is over no element.
                if (source != null)
                {
                    // Only a double click inside a row opens the editor, so clicks on headers or
                    // empty grid space do nothing. It calls the edit handler directly rather than
                    // through CommandEditTask.
                    if ((source is FrameworkElement) && (((FrameworkElement)source).FindAncestor<DataGridRow>() != null))
                    {
                        EditTaskExecuted(this, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only validates the selected task: an empty error string means valid and nothing is
        /// shown; otherwise the error appears in a popup.
        /// </summary>
        private void CalculateTaskExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                // Uses as-cast and a null check because this command's CanCreate check does not
                // look at the selection.
                ScheduledTask stm = DataGrid.SelectedItem as ScheduledTask;

                if (stm != null)
                {
                    string error = STMController.ValidateTask(stm);

                    // Stop SplashScreen
                    SplashScreenFactory.StopSplashScreen();

                    if (!string.IsNullOrEmpty(error))
                    {
                        PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, error, false);
                    }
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


        private void RunTaskExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                ScheduledTask stm = DataGrid.SelectedItem as ScheduledTask;
                if(stm != null)
                {
                    // Running needs two answers: OK on the mass data warning, then a Yes/No on
                    // whether the next execution time should be calculated.
                    if(PopupControls.OkCancelDialogue(_owner,_dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("WarningScheduledTasksMassDataProcessing"), _dataCollection.Configuration.TranslationCollection.GetTranslation("WarningScheduledTasksMassDataProcessingHeadline")) == MessageBoxResult.OK)
                    {
                        // set skip calculation next execution if wanted
                        if(PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration,
                                                       _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionScheduledTaskCalculateNextExecutionTime"),
                                                       _dataCollection.Configuration.TranslationCollection.GetTranslation("GridExecute"), MessageBoxResult.None) == MessageBoxResult.No)
                        {
                            // Only an explicit No sets the flag; Yes leaves the task as it was.
                            stm.SkipNextExecutionCalculation = true;
                        }

                        // Passes this control as sender; afterwards the grid waits briefly and
                        // reloads to show the new state.
                        STMController.RunTaskBackground(this, stm);

                        WaitForQueue(stm);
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
        /// wait for small amount of time, so storing process can finish
        /// </summary>
        /// <param name="scheduledTask"></param>
        private static void WaitForQueue(ScheduledTask scheduledTask)
        {
            // Polls every 100 ms while the task is unchanged-pending or not stored, and returns
            // regardless of the outcome. If storing never finishes, the loop breaks on the first
            // check after two seconds, roughly the 21st pass, about 2.1 s. It blocks the calling
            // thread, which for these handlers is the UI thread.
            DateTime start = DateTime.Now;

            while (scheduledTask.HasChanged || !scheduledTask.IsStored)
            {
                Thread.Sleep(100);

                if(DateTime.Now > start.AddSeconds(2))
                {
                    break;
                }
            }
        }

        private void DataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // The owner refreshes its menu items for this tab only when a row is selected;
                // clearing the selection does not trigger it.
                if (DataGrid.SelectedItem != null)
                {
                    ((ITabUserControlMenuHandler)_owner).HandleMenuItems(this);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Search but are clicked or entered
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Guards against a refresh before the control has its context.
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
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                // Focus returns to the box so the user can type a new filter at once.
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
                ReRenderDataGrid();

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void EditNextExecutionTimeExecuted(object sender, EventArgs e)
        {
            try
            {
                // hold a local copy
                ScheduledTask stm = (ScheduledTask)DataGrid.SelectedItem;
                stm.Load();

                // The dialog reads and writes NextExecution through these two delegates, so it
                // changes the selected task itself.
                SimpleDateTimeHandler handler = new SimpleDateTimeHandler(_dataCollection.GetTranslation("GridNextExamination"), () => stm.NextExecution, (s) => stm.NextExecution = s)
                {
                    Owner = _owner
                };
                handler.ShowDialog();

                if (handler.Saved)
                {
                    // The flag is set by hand and the task handed straight to StoringProcessor
                    // rather than to the Storables queue; the grid reloads without WaitForQueue.
                    stm.HasChanged = true;
                    StoringProcessor.HandleStorable(stm);
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        #endregion

        #region Command undbindings
        /// <summary>
        /// Exposes the commands by name; most keys carry the "Command" prefix, but the search and
        /// reset entries are "Find" and "ResetFilter".
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get
            {
                return _commandCollection;
            }
        }

        /// <summary>
        /// Filled once by HandleCommandBindings; Dictionary.Add throws on a duplicate key, so that
        /// method must not run twice for one instance.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandCalculateTask   = new RoutedCommand();
        public RoutedCommand CommandRunTask         = new RoutedCommand();
        public RoutedCommand CommandNewTask         = new RoutedCommand();
        public RoutedCommand CommandEditTask        = new RoutedCommand();
        public RoutedCommand CommandDeleteTask      = new RoutedCommand();
        public RoutedCommand CommandCopyTask        = new RoutedCommand();
        public RoutedCommand CommandFind            = new RoutedCommand();
        public RoutedCommand CommandResetFilter     = new RoutedCommand();
        public RoutedCommand CommandEditNextExecutionTime = new RoutedCommand();

        /// <summary>
        /// Each command gets a binding with its Executed and CanExecute handlers, is set on its
        /// ribbon button and registered by name. Calculate and Copy are gated by the CREATE right,
        /// Run by EXECUTE.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cbCalculate = new CommandBinding(CommandCalculateTask, CalculateTaskExecuted, CanCreate);
            CommandBindings.Add(cbCalculate);
            Ribbon.ButtonCalculate.Command = CommandCalculateTask;
            _commandCollection.Add("CommandCalculateTask", CommandCalculateTask);

            CommandBinding cbRun = new CommandBinding(CommandRunTask, RunTaskExecuted, CanExecute);
            CommandBindings.Add(cbRun);
            Ribbon.ButtonRun.Command = CommandRunTask;
            _commandCollection.Add("CommandRunTask", CommandRunTask);

            CommandBinding cbNewTask = new CommandBinding(CommandNewTask, NewTaskExecuted, CanCreate);
            CommandBindings.Add(cbNewTask);
            Ribbon.ButtonNew.Command = CommandNewTask;
            _commandCollection.Add("CommandNewTask", CommandNewTask);

            CommandBinding cbEditTask = new CommandBinding(CommandEditTask, EditTaskExecuted, CanEdit);
            CommandBindings.Add(cbEditTask);
            Ribbon.ButtonEdit.Command = CommandEditTask;
            _commandCollection.Add("CommandEditTask", CommandEditTask);

            CommandBinding cbDeleteTask = new CommandBinding(CommandDeleteTask, DeleteTaskExecuted, CanDelete);
            CommandBindings.Add(cbDeleteTask);
            Ribbon.ButtonDelete.Command = CommandDeleteTask;
            _commandCollection.Add("CommandDeleteTask", CommandDeleteTask);
            // The Delete key on the grid raises the same command as the ribbon button, so it
            // passes through CanDelete too.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandDeleteTask);

            CommandBinding cbCopyTask = new CommandBinding(CommandCopyTask, CopyTaskExecuted, CanCopy);
            CommandBindings.Add(cbCopyTask);
            Ribbon.ButtonCopy.Command = CommandCopyTask;
            _commandCollection.Add("CommandCopyTask", CommandCopyTask);

            // Search and reset bindings have no CanExecute handler, so WPF treats them as always
            // enabled; F and R key gestures are added to the whole control.
            CommandBinding cbSearch = new CommandBinding(CommandFind, SearchExecuted);
            CommandBindings.Add(cbSearch);
            Ribbon.ButtonSearch.Command = CommandFind;
            Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
            _commandCollection.Add("Find", CommandFind);

            CommandBinding cbResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
            CommandBindings.Add(cbResetFilter);
            Ribbon.ButtonReset.Command = CommandResetFilter;
            Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
            _commandCollection.Add("ResetFilter", CommandResetFilter);

            CommandBinding cbEditNextExecutionTime = new CommandBinding(CommandEditNextExecutionTime, EditNextExecutionTimeExecuted, CanEdit);
            CommandBindings.Add(cbEditNextExecutionTime);
            Ribbon.ButtonEditNextExecutionTime.Command = CommandEditNextExecutionTime;
            _commandCollection.Add("CommandEditNextExecutionTime", CommandEditNextExecutionTime);
        }

        private void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Checks only the EXECUTE right; RunTaskExecuted itself handles a missing selection.
            e.CanExecute = _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ScheduledTask, "EXECUTE");
        }

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ScheduledTask, "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exactly one selected row is required, since the edit handlers cast SelectedItem to a
            // single task.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ScheduledTask, "EDIT");
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copying creates a task, so it needs the CREATE right plus exactly one source row.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ScheduledTask, "CREATE");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any non-empty selection is allowed, because DeleteTaskExecuted loops over all
            // selected items.
            e.CanExecute = DataGrid.SelectedItems.Count > 0 && _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ScheduledTask, "DELETE");
        }
        #endregion
    }
}
