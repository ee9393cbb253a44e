/*
 * Shows the process-terms export settings of a shared data collection in a grid and lets the user
 * create, edit, delete and duplicate them. These actions are routed commands, reached from the
 * buttons, from a grid context menu and, for deletion, from the Delete key. Initialize must run
 * once after construction with the owner window and data collection, because the command handlers
 * and the grid depend on both. Editing locks the selected object through the synchronizing log
 * while its dialog is open, or opens it read-only if it is already locked. Deletions and
 * duplicates change the shared list and enqueue the object in Storables, and ReRenderDataGrid then
 * rebinds the grid while keeping the selection and sort.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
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
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// ProcessTerms Export Einstellungen
    /// </summary>
    public partial class ProcessTermsExportSettingsUserControl : UserControl
    {
        #region Properties

        #region "Commands"

        /// <summary>
        /// Liste mit allen Commands
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            // Filled by HandleCommandBindings under keys such as "CommandNew", and handed to the
            // context menu so its entries can use the same commands.
            get { return _commandCollection; }
        }

        #endregion "Commands"

        #endregion Properties

        #region Fields

        /// <summary>
        /// Parent window for the delete confirmation and for the settings dialogs.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// Created at the end of Initialize, so it is only available to handlers that run after
        /// initialization.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;

        #region "Commands"
        /// <summary>
        /// Public fields, bound to handlers in HandleCommandBindings; CommandEdit is also executed
        /// directly on a row double-click.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandRemove = new RoutedCommand();
        public RoutedCommand CommandDuplicate = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();
        #endregion "Commands"

        private bool _lockFilter = false;

        /// <summary>
        /// Builds the grid's context menu from the command collection.
        /// </summary>
        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Remembers the selected item across a rebind in ReRenderDataGrid.
        /// </summary>
        private object _selected;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Only loads the XAML; data and commands are attached later by Initialize.
        /// </summary>
        public ProcessTermsExportSettingsUserControl()
        {
            InitializeComponent();
        }

        #endregion Constructor


        #region Methods

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            // Commands are bound before the grid is filled, and the context menu is built from the
            // finished command collection.
            HandleCommandBindings();
            InitializeDatagrid();
            TranslateControls();
            // Calling Initialize a second time would fail in HandleCommandBindings, because the
            // dictionary keys would be added again.
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
        }

        private void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateTextBlock(TextBlockExportSettingsHeadline, "ProcessTermsSettings");

            // Keine Daten gefunden
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            //Buttons
            translator.TranslateButton(ButtonNew, "ButtonNew");
            translator.TranslateButton(ButtonEdit, "ButtonEdit");
            translator.TranslateButton(ButtonCopy, "ButtonCopy");
            translator.TranslateButton(ButtonDelete, "ButtonDelete");
        }

        /// <summary>
        /// Removes all columns, renders the configured settings columns, and then binds the
        /// ProcessTermsExportSettings list as the data source.
        /// </summary>
        private void InitializeDatagrid()
        {
            //Spalten löschen
            DataGrid.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ProcessTermsSettingsColumns, true);
            DataGridControls.AssignDataToDataGrid(DataGrid, _dataCollection.ProcessTermsExportSettings);
        }

        /// <summary>
        /// Does nothing before Initialize, while the data collection is still null.
        /// </summary>
        public void ReRenderDataGrid()
        {
            if (_dataCollection != null)
            {
                //Sortierung der Datagrid sichern
                string currentDataGridSort = DataGridFactory.GetDataGridSortColumn(DataGrid);
                ListSortDirection currentSortDirection = DataGridFactory.GetDataGridSortDirection(DataGrid);

                // The item is kept and selected again only if it is still in the rebuilt list. For
                // a deleted object this check fails and the selection stays empty.
                _selected = DataGrid.SelectedItem;
                // Setting the source to null and then back to the same list forces the grid to
                // rebuild its rows, even when the list instance has not changed.
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = _dataCollection.ProcessTermsExportSettings;

                if (_selected != null && DataGrid.Items.Contains(_selected))
                {
                    DataGrid.SelectedItem = _selected;
                }

                //Sortierung Datagrid wiederherstellen
                DataGridFactory.SortDataGrid(DataGrid, currentDataGridSort, currentSortDirection);
            }
        }

        #region CommandHandling

        /// <summary>
        /// Each command is added to the control's CommandBindings, registered in the dictionary and
        /// assigned to its button. Delete also gets a key gesture on the grid.
        /// </summary>
        private void HandleCommandBindings()
        {
            // New
            CommandBinding cbNew = new CommandBinding(CommandNew, NewExecuted);
            this.CommandBindings.Add(cbNew);
            _commandCollection.Add("CommandNew", CommandNew);
            ButtonNew.Command = CommandNew;

            // Edit
            CommandBinding cbEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            this.CommandBindings.Add(cbEdit);
            _commandCollection.Add("CommandEdit", CommandEdit);
            ButtonEdit.Command = CommandEdit;

            // Remove
            CommandBinding cbRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            this.CommandBindings.Add(cbRemove);
            _commandCollection.Add("CommandRemove", CommandRemove);
            ButtonDelete.Command = CommandRemove;
            // Pressing Delete in the grid runs the same remove path, including the confirmation
            // dialog.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);

            // Duplicate
            CommandBinding cbDuplicate = new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopy);
            this.CommandBindings.Add(cbDuplicate);
            ButtonCopy.Command = CommandDuplicate;
            _commandCollection.Add("CommandDuplicate", CommandDuplicate);

            // Must come after all commands are registered, since the menu receives the collection
            // as it is at this point.
            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);
        }

        /// <summary>
        /// Edit and copy work on one object only, so they are disabled when no row or several rows
        /// are selected.
        /// </summary>
        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1;
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems.Count == 1;
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            //Sobald mindestens 1 SelectedItem vorhanden ist, dann kann gelöscht werden
            e.CanExecute = DataGrid.SelectedItems.Count > 0;
        }

        /// <summary>
        /// The grid is refreshed only when the dialog reports Saved. Cancelling leaves it
        /// unchanged, and any exception is logged.
        /// </summary>
        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // neue ProcessTermsExportSettings erstellen
                ProcessTermsSettingsHandler processTermsSettingsHandler = new ProcessTermsSettingsHandler(_dataCollection);
                processTermsSettingsHandler.Owner = _owner;
                processTermsSettingsHandler.ShowDialog();

                if (processTermsSettingsHandler.Saved)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }

        /// <summary>
        /// The default for e allows the method to be called without event arguments.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // The cast happens before the try block, so an item of another type would throw
            // without being logged.
            ProcessTermsExportSettings selectedObject = (ProcessTermsExportSettings)DataGrid.SelectedItem;
            bool objectIsLockedByCurrentInstance = false;
            try
            {
                if (selectedObject != null)
                {
                    ProcessTermsSettingsHandler processTermsSettingsHandler = new ProcessTermsSettingsHandler(_dataCollection, selectedObject);
                    processTermsSettingsHandler.Owner = _owner;

                    // If another instance holds the lock, the dialog opens read-only with a
                    // translated notice, and no lock is taken or released here.
                    if (_syncLogDao.ObjectIsLocked(selectedObject))
                    {
                        processTermsSettingsHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        //Objekt wird lokal bearbeitet und gesperrt
                        _syncLogDao.LockObject(selectedObject);
                        // The flag makes sure the finally block releases only a lock that this
                        // method took, even if the dialog or the refresh throws.
                        objectIsLockedByCurrentInstance = true;
                    }

                    processTermsSettingsHandler.ShowDialog();

                    if (processTermsSettingsHandler.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception excep)
            {
                excep.Log();
            }
            finally
            {
                if (objectIsLockedByCurrentInstance)
                    _syncLogDao.ReleaseObject(selectedObject);
            }
        }

        /// <summary>
        /// Asks once for confirmation and then handles every selected item. Each item still in the
        /// list is removed, marked IsDeleted and queued for storage.
        /// </summary>
        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "ProcessTermsExportSettings") == MessageBoxResult.OK)
                    {
                        // SelectedItems is read by index again on each step while items are
                        // removed from the bound list.
                        for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                        {
                            //Einstellungen aus den Items entfernen
                            if (_dataCollection.ProcessTermsExportSettings.Contains((ProcessTermsExportSettings)DataGrid.SelectedItems[i]))
                            {
                                _dataCollection.ProcessTermsExportSettings.Remove((ProcessTermsExportSettings)DataGrid.SelectedItems[i]);
                                ((ProcessTermsExportSettings)DataGrid.SelectedItems[i]).IsDeleted = true;
                                // The object is queued with IsDeleted set, so the storage step can
                                // remove it and not save it.
                                _dataCollection.Storables.Enqueue((ProcessTermsExportSettings)DataGrid.SelectedItems[i]);
                            }
                        }
                        // After the rebind the deleted items are no longer in the list, so no
                        // selection is restored.
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }

        /// <summary>
        /// Duplicates only the primary selected item, even though CanCopy already limits the
        /// selection to one. A splash screen is shown during the copy.
        /// </summary>
        private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));

                    ProcessTermsExportSettings originalSettings = (ProcessTermsExportSettings)DataGrid.SelectedItem;

                    ProcessTermsExportSettings duplicatedSettings = new ProcessTermsExportSettings();
                    // The copy starts as loaded, not stored and unchanged; these flags are set
                    // before Clone is called.
                    duplicatedSettings.IsLoaded = true;
                    duplicatedSettings.IsStored = false;
                    duplicatedSettings.HasChanged = false;

                    // Copies the original's values into the new instance through the ref
                    // parameter.
                    originalSettings.Clone(ref duplicatedSettings);

                    // The copy is attributed to the current user for both creation and last
                    // modification, whatever the original held.
                    duplicatedSettings.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    duplicatedSettings.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                    //add to Dictionary and queue
                    _dataCollection.Storables.Enqueue(duplicatedSettings);
                    // The copy is queued for storage and added to the list before the history
                    // entry is written and the grid is rebound.
                    _dataCollection.ProcessTermsExportSettings.Add(duplicatedSettings);

                    //history
                    HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.ProcessTermsExportSettings, originalSettings, duplicatedSettings);
                    ReRenderDataGrid();
                }
            }
            catch (Exception exp)
            {
                exp.Log();
            }
            finally
            {
                // The splash screen is stopped here even if no row was selected or the copy threw.
                SplashScreenFactory.StopSplashScreen();
            }
        }
        #endregion CommandHandling

        #region Events
        /// <summary>
        /// Only a double-click on an element inside a DataGridRow opens the editor. Clicks on
        /// headers or empty grid space are ignored.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DirectlyOver, weil er sich auf das visuelle Element bezieht. --> hierdurch ist nur das Eventhandling bei double Clicking innerhalb des jeweiligen Items implementiert
                IInputElement element = e.MouseDevice.DirectlyOver;
                // DirectlyOver is the element under the mouse pointer. Only a FrameworkElement can
                // be searched for its row ancestor.
                if (element != null && element is FrameworkElement)
                {
                    // check if Row has been clicked
                    if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null)
                    {
                        // A null target routes the command from the element with keyboard focus,
                        // which reaches this control's Edit binding.
                        CommandEdit.Execute(null, null);
                    }
                }
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }
        #endregion Events

        #endregion Methods
    }
}
