/*
 * Lists the data collection's file export settings in a grid and lets the user create, edit,
 * duplicate and delete them through routed commands. These commands are reached from buttons, a
 * context menu, the Delete key and row double-clicks. Initialize must be called after
 * construction: it stores the owner window and data collection, wires the commands, fills and
 * translates the grid, and then creates the sync-log object that editing uses for locking. Removal
 * and duplication change the shared FileExportSettings list directly and queue the object in
 * Storables. ReRenderDataGrid then rebinds the grid while keeping the selection and sort order.
 */
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Models;
using IxriNo.DataWarehouse.Controller;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Handler;
using System.Windows.Controls.Primitives;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for FileExportSettingsUserControl.xaml
    /// </summary>
    public partial class FileExportSettingsUserControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Window set by Initialize and given to every dialog as its Owner, so the dialogs open
        /// modally over it.
        /// </summary>
        private Window _owner;

        private IxriNo.DataWarehouse.DataCollection _dataCollection;

        /// <summary>
        /// Created as the last step of Initialize; EditExecuted uses it to check, take and release
        /// the lock on the object being edited.
        /// </summary>
        private IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject _syncLogDao;

        /// <summary>
        /// Maps a fixed name to each command, filled in HandleCommandBindings and handed to
        /// ResourcesContextMenu so that menu items can reuse the same commands.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        private bool _lockFilter = false;

        private ResourcesContextMenu _contextMenu;

        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get { return _commandCollection; }
        }

        /// <summary>
        /// Holds the item that was selected before ReRenderDataGrid rebinds the grid, so it can be
        /// selected again afterwards.
        /// </summary>
        private object _selected;

        #endregion Fields

        #region Commands

        public RoutedCommand CommandNew = new RoutedCommand();

        /// <summary>
        /// Each binding is added to this control's CommandBindings, so Executed and CanExecute
        /// route here from the buttons and the grid. The dictionary keys are fixed, so a second
        /// call would throw on the duplicate keys; this must run only once. CommandNew has no
        /// CanExecute handler, so it is always enabled.
        /// </summary>
        private void HandleCommandBindings()
        {
            var commandNew = new CommandBinding(CommandNew, NewExecuted);
            this.CommandBindings.Add(commandNew);
            this._commandCollection.Add("CommandNew", CommandNew);
            ButtonNew.Command = CommandNew;

            var commandEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(commandEdit);
            this._commandCollection.Add("CommandEdit", CommandEdit);
            ButtonEdit.Command = CommandEdit;

            var commandRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            this.CommandBindings.Add(commandRemove);
            this._commandCollection.Add("CommandRemove", CommandRemove);
            ButtonDelete.Command = CommandRemove;
            // Pressing Delete while the grid has focus runs the same remove command as the button.
            Controller.Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);


            var commandDuplicate = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            this.CommandBindings.Add(commandDuplicate);
            ButtonCopy.Command = CommandDuplicate;
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);

            // The context menu is built after all four commands are in the dictionary, so it can
            // offer every one of them.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            this.DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);
        }

        public RoutedCommand CommandEdit = new RoutedCommand();

        public RoutedCommand CommandRemove = new RoutedCommand();

        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Edit and copy act on DataGrid.SelectedItem alone, so they are enabled only for
            // exactly one selected row; delete accepts any non-empty selection.
            e.CanExecute = (DataGrid.SelectedItems.Count == 1);
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DataGrid.SelectedItems.Count == 1);
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DataGrid.SelectedItems.Count > 0);
        }

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Passing no existing object makes the dialog create a new setting; the grid is
                // refreshed only when the dialog reports Saved.
                FileExportSettingsHandler dialog = new FileExportSettingsHandler(_dataCollection);
                dialog.Owner = this._owner;
                dialog.ShowDialog();

                if (dialog.Saved)
                {
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // The cast yields null when nothing is selected, which the null check below turns into
            // a no-op.
            IxriNo.DataWarehouse.Models.Storable.FileExportSettings cloneable = (IxriNo.DataWarehouse.Models.Storable.FileExportSettings)DataGrid.SelectedItem;
            bool lockCreated = false;
            try
            {
                if (cloneable != null)
                {
                    FileExportSettingsHandler dialog = new FileExportSettingsHandler(_dataCollection, cloneable);
                    dialog.Owner = this._owner;
                    // If another session holds the lock, the dialog opens read-only with a
                    // translated notice and no lock is taken. Otherwise this call takes the lock
                    // and records it in lockCreated, so the finally block releases only a lock it
                    // took, even when the dialog throws.
                    if (this._syncLogDao.ObjectIsLocked(cloneable))
                    {
                        dialog.EnableReadOnlyForm(true, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        this._syncLogDao.LockObject(cloneable);
                        lockCreated = true;
                    }
                    dialog.ShowDialog();

                    if (dialog.Saved)
                    {
                        this.ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                if (lockCreated)
                {
                    this._syncLogDao.ReleaseObject(cloneable);
                }
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {

                // One confirmation covers the whole selection, and nothing is removed if the user
                // does not answer OK.
                if (DataGrid.SelectedItem != null && Controller.PopupControls.DialogueDeleteObject(this._owner, this._dataCollection.Configuration, "FileExportSettings") == MessageBoxResult.OK)
                {
                    for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                    {
                        DataWarehouse.Models.Storable.FileExportSettings cloneable = (DataWarehouse.Models.Storable.FileExportSettings)DataGrid.SelectedItems[i];
                        // Default settings are silently skipped. Only items still in the
                        // collection are flagged IsDeleted, removed from the list and queued in
                        // Storables, so that the deletion is persisted.
                        if (!cloneable.IsDefault)
                        {
                            if (this._dataCollection.FileExportSettings.Contains(cloneable))
                            {
                                cloneable.IsDeleted = true;
                                this._dataCollection.FileExportSettings.Remove(cloneable);
                                this._dataCollection.Storables.Enqueue(cloneable);
                            }
                        }
                    }
                    // The grid is rebound even when every selected item was skipped.
                    this.ReRenderDataGrid();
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
                if (DataGrid.SelectedItem != null)
                {
                    // The loading splash is stopped in the finally block, so it closes even if
                    // cloning throws.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator, null, null, null, null, false);
                    SplashScreenFactory.SetCurrentStateInfo(this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));

                    IxriNo.DataWarehouse.Models.Storable.FileExportSettings original = (IxriNo.DataWarehouse.Models.Storable.FileExportSettings)DataGrid.SelectedItem;
                    // The new object is marked loaded, not yet stored and unchanged before Clone
                    // copies the original's values into it through the ref parameter.
                    IxriNo.DataWarehouse.Models.Storable.FileExportSettings clone = new DataWarehouse.Models.Storable.FileExportSettings();
                    clone.IsLoaded = true;
                    clone.IsStored = false;
                    clone.HasChanged = false;
                    original.Clone(ref clone);
                    // After copying, creator and last modifier are set to the current user rather
                    // than kept from the original.
                    clone.CreatedByHashcode = this._dataCollection.CurrentUser.Hashcode;
                    clone.LastModifiedByHashcode = this._dataCollection.CurrentUser.Hashcode;
                    // The clone is queued for storage and added to the list, and the history entry
                    // records which original it was duplicated from.
                    this._dataCollection.Storables.Enqueue(clone);
                    this._dataCollection.FileExportSettings.Add(clone);

                    IxriNo.DataWarehouse.Controller.HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, IxriNo.DataWarehouse.Models.Enum.HistoryParticipatorType.FileExportSettings, original, clone);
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

        #endregion Commands

        #region Control

        /// <summary>
        /// Only builds the XAML tree; the control has no data or commands until Initialize runs.
        /// </summary>
        public FileExportSettingsUserControl()
        {
            this.InitializeComponent();
        }

        public void Initialize(Window owner, IxriNo.DataWarehouse.DataCollection dataCollection)
        {
            this._owner = owner;
            this._dataCollection = dataCollection;
            this.HandleCommandBindings();
            this.InitializeDatagrid();
            this.TranslateControls();
            // Created after HandleCommandBindings, so EditExecuted relies on Initialize having
            // completed before an edit can run.
            this._syncLogDao = new IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject(this._dataCollection);
        }

        #endregion Control

        /// <summary>
        /// Captions come from the configuration's translation collection, looked up by fixed keys.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateTextBlock(TextBlockExportSettingsHeadline, "ExportSettings");
            this.NoDataLabel.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            translator.TranslateButton(ButtonNew, "ButtonNew");
            translator.TranslateButton(ButtonEdit, "ButtonEdit");
            translator.TranslateButton(ButtonCopy, "ButtonCopy");
            translator.TranslateButton(ButtonDelete, "ButtonDelete");
        }

        private void InitializeDatagrid()
        {
            // Columns are cleared first so the column definitions from the configuration are not
            // added on top of existing ones.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, this._dataCollection.Configuration.FileExportSettingsColumns, true);
            DataGridControls.AssignDataToDataGrid(DataGrid, this._dataCollection.FileExportSettings);
        }

        /// <summary>
        /// Does nothing before Initialize has set the data collection.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                // Sort column and direction are read before rebinding, because resetting
                // ItemsSource discards the grid's sort.
                string sortColumn = DataGridFactory.GetDataGridSortColumn(this.DataGrid);
                ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(this.DataGrid);

                this._selected = DataGrid.SelectedItem;
                // Setting ItemsSource to null before assigning the same list forces the grid to
                // reload it from scratch.
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = _dataCollection.FileExportSettings;

                // The previous selection is restored only if the item is still in the list; for
                // example, a deleted item is not selected again.
                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }

                DataGridFactory.SortDataGrid(this.DataGrid, sortColumn, sortDirection);
            }
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement clickedElement = e.MouseDevice.DirectlyOver;
                // Double-clicks on headers or empty space are ignored; only a click inside a
                // DataGridRow opens the editor.
                if (clickedElement != null && clickedElement is FrameworkElement)
                {
                    DataGridRow row = ((FrameworkElement)clickedElement).FindAncestor<DataGridRow>();

                    if (row != null)
                    {
                        // With no explicit target, the routed command starts from the element with
                        // keyboard focus and bubbles up to this control's edit binding.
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
