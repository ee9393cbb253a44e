/*
 * Handles the ribbon commands, grid events and search for three resource grids of a partial user
 * control: projects, warehouses and warehouse storage places. Commands first check that the
 * matching ribbon button is enabled and that a row is selected. They then open a handler dialog or
 * act on the selection directly, and call RefreshDataGridAll when something changed. Edits lock
 * the object through _syncLogDao while the dialog is open, or open it read-only if it is already
 * locked. Deletes drop the selected objects from the in-memory collection, flag them, enqueue them
 * in Storables and record history. Searches pass the ribbon text to a filter class and hand the
 * result to a refresh method that keeps sort order and selection.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex.Controller;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex
{
    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder
    {
        #region Projects

        /// <summary>
        /// Opens ProjectHandler modally for the selected project. The splash screen is shown before
        /// the guard check, so the finally block must stop it even when the button is disabled or
        /// nothing is selected.
        /// </summary>
        private void CommandEditProjectExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Action);

            // Read before the try block so that finally releases exactly the object this call
            // locked, even if the grid selection changes while the dialog is open.
            Project selectedProject = (Project)DataGridProjects.SelectedItem;
            // Records whether this call took the lock. Finally releases only in that case, so a
            // lock held by another holder is never released here.
            bool editModeActive = false;
            try
            {
                if (RibbonProject.EditButton.IsEnabled && DataGridProjects.SelectedItem != null)
                {
                    var dlg = new ProjectHandler(_dataCollection, selectedProject) { Owner = _owner };
                    // If the object is already locked, the dialog still opens but in read-only
                    // form with the translated notice. Otherwise this call locks it and becomes
                    // responsible for releasing it.
                    if (_syncLogDao.ObjectIsLocked(selectedProject))
                    {
                        dlg.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(selectedProject);
                        editModeActive = true;
                    }
                    // ShowDialog blocks until the dialog closes, so the lock covers the whole
                    // editing session.
                    dlg.ShowDialog();
                    // The grids are reloaded only when the dialog reports a save; a cancelled
                    // dialog leaves them unchanged.
                    if (dlg.Saved)
                    {
                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                // Runs after the catch has logged any exception, so a failing dialog or refresh
                // still releases the lock and stops the splash screen.
                if (editModeActive)
                {
                    _syncLogDao.ReleaseObject(selectedProject);
                }
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Builds a handler for the selected project but never shows it. Copy is called on it
        /// directly, and no lock is taken for the source object.
        /// </summary>
        private void CommandCopyProjectExecuted(object sender, ExecutedRoutedEventArgs e)
        {              
            try
            {
                if (RibbonProject.CopyButton.IsEnabled && DataGridProjects.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Action);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));

                    Project selectedProject = (Project)DataGridProjects.SelectedItem;
                    var dlg = new ProjectHandler(_dataCollection, selectedProject);

                    dlg.Copy(selectedProject);

                    RefreshDataGridAll();
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                // Runs in every case, including when the guard failed and no splash screen was
                // shown.
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        private void CommandDeleteProjectExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The confirmation dialog is last in the && chain, so short-circuiting shows it
                // only when the button is enabled and a row is selected. Cancelling it skips all
                // deletion.
                if (RibbonProject.DeleteButton.IsEnabled && DataGridProjects.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Project.DisplayName) == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Action);  
                    // The inner finally refreshes the grids and stops the splash screen even if
                    // one item fails midway. The exception then reaches the outer catch and is
                    // logged, and items handled before the failure stay removed.
                    try
                    {
                        // Deletes every selected row, not just SelectedItem. For example, with
                        // three rows selected the loop runs for indexes 0, 1 and 2.
                        for (int i = 0; i < DataGridProjects.SelectedItems.Count; i++)
                        {
                            var project = (Project)DataGridProjects.SelectedItems[i];
                            // Soft delete: the project leaves the live collection, is flagged
                            // IsDeleted and is enqueued in Storables rather than being discarded.
                            // It then gets a deletion history entry.
                            _dataCollection.Projects.Remove(project);
                            project.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(project);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Project, project);
                        }
                    }
                    finally
                    {
                        RefreshDataGridAll();
                        SplashScreenFactory.StopSplashScreen(false);
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Shows the count of selected projects. When nothing is selected or no data collection is
        /// loaded yet, the text is reset instead.
        /// </summary>
        private void DataGridProjects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridProjects.SelectedItem != null)
                {
                    var project = (Project)DataGridProjects.SelectedItem;

                    SetSelectedTextes(TextBlockSelectedAmountProjects, DataGridProjects.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountProjects);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Edits only when the double-click landed inside a DataGridRow, so double-clicks on column
        /// headers or on empty space below the rows do nothing.
        /// </summary>
        private void DataGridProjects_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.MouseDevice.DirectlyOver is FrameworkElement source && source.FindAncestor<DataGridRow>() != null)
                {
                    CommandEditProject.Execute(null, null);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// A null list shows all projects. Sort column, direction and selection are read before
        /// ItemsSource is replaced, because a new source resets the grid's view; they are then
        /// reapplied.
        /// </summary>
        private void RefreshDataGridProjects(List<Project> list = null)
        {
            var sortColumn = DataGridFactory.GetDataGridSortColumn(DataGridProjects);
            var sortDirection = DataGridFactory.GetDataGridSortDirection(DataGridProjects);
            var selectedProject = DataGridProjects.SelectedItem;
            DataGridProjects.ItemsSource = list ?? _dataCollection.Projects.ToList();
            DataGridProjects.Items.Refresh();
            DataGridFactory.SortDataGrid(DataGridProjects, sortColumn, sortDirection);

            // The old selection is restored only if that object is among the new items. If a
            // filter excludes it, the grid is left without a selection.
            if (DataGridProjects.Items.Contains(selectedProject))
                DataGridProjects.SelectedItem = selectedProject;
        }

        /// <summary>
        /// Subscribes the search box and reset button handlers. Each call adds another
        /// subscription, so calling it twice would run every search and reset twice.
        /// </summary>
        private void InitializeProjectFilter()
        {
            RibbonProject.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchProject_KeyDown;
            RibbonProject.ResetButton.Button.Click += ResetButton_Project_Click;
        }

        /// <summary>
        /// Only the Return key starts a search; other keys just edit the text. The filter result is
        /// passed as the explicit list to show.
        /// </summary>
        private void TextBoxSearchProject_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null && e.Key == Key.Return)
                {
                    RefreshDataGridProjects(ProjectSqlFilter.Filter(_dataCollection, RibbonProject.TextBoxSearchUserControl.TextBoxSearch.Text));
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Runs the same filter as pressing Return, using whatever text is currently in the search
        /// box.
        /// </summary>
        private void SearchProjectExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridProjects(ProjectSqlFilter.Filter(_dataCollection, RibbonProject.TextBoxSearchUserControl.TextBoxSearch.Text));
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Clears the search text and reloads the grids with RefreshDataGridAll. _lockFilter is
        /// true only while the text is being cleared.
        /// </summary>
        private void ResetButton_Project_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;
                RibbonProject.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                _lockFilter = false;
                RefreshDataGridAll();
            }
            catch (Exception ex) { ex.Log(); }
        }

        #endregion

        #region Warehouse

        /// <summary>
        /// Opens WarehouseHandler without an existing warehouse, so no lock is needed. The grids
        /// are reloaded only after a save.
        /// </summary>
        private void CommandNewWarehouseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonWarehouse.NewButton.IsEnabled)
                {
                    var dlg = new WarehouseHandler(_dataCollection) { Owner = _owner };
                    dlg.ShowDialog();
                    if (dlg.Saved)
                    {
                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Follows the same lock, read-only and release steps as the project edit, using the
        /// selected warehouse.
        /// </summary>
        private void CommandEditWarehouseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Action);

            // Read before the try block so that finally releases the same warehouse it locked.
            Warehouse selectedWarehouse = (Warehouse)DataGridWarehouse.SelectedItem;
            bool editModeActive = false;
            try
            {
                if (RibbonWarehouse.EditButton.IsEnabled && DataGridWarehouse.SelectedItem != null)
                {
                    var dlg = new WarehouseHandler(_dataCollection, selectedWarehouse) { Owner = _owner };
                    if (_syncLogDao.ObjectIsLocked(selectedWarehouse))
                    {
                        dlg.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(selectedWarehouse);
                        editModeActive = true;
                    }
                    dlg.ShowDialog();
                    if (dlg.Saved)
                    {
                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally 
            {
                // Releases only a lock this call took, after any exception has been logged.
                if (editModeActive)
                {
                    _syncLogDao.ReleaseObject(selectedWarehouse);
                }
                SplashScreenFactory.StopSplashScreen(); 
            }
        }

        /// <summary>
        /// Copies the selected warehouse through a handler that is never shown, then reloads the
        /// grids. The splash screen is stopped in every case.
        /// </summary>
        private void CommandCopyWarehouseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonWarehouse.CopyButton.IsEnabled && DataGridWarehouse.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Action);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));

                    Warehouse selectedWarehouse = (Warehouse)DataGridWarehouse.SelectedItem;
                    var dlg = new WarehouseHandler(_dataCollection, selectedWarehouse);

                    dlg.Copy(selectedWarehouse);

                    RefreshDataGridAll();
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Confirms the deletion, then soft-deletes every selected warehouse. Each one is removed
        /// from _dataCollection.Warehouse, flagged, enqueued in Storables and given a history
        /// entry.
        /// </summary>
        private void CommandDeleteWarehouseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonWarehouse.DeleteButton.IsEnabled && DataGridWarehouse.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Warehouse.DisplayName) == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Action);
                    // The inner finally keeps the grids in step with whatever was removed before a
                    // failure, and stops the splash screen.
                    try
                    {
                        for (int i = 0; i < DataGridWarehouse.SelectedItems.Count; i++)
                        {
                            var warehouse = (Warehouse)DataGridWarehouse.SelectedItems[i];
                            _dataCollection.Warehouse.Remove(warehouse);
                            warehouse.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(warehouse);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Warehouse, warehouse);
                        }
                    }
                    finally
                    {
                        RefreshDataGridAll();
                        SplashScreenFactory.StopSplashScreen(false);
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Updates the selected-warehouse count, or resets the text when nothing is selected or no
        /// data is loaded.
        /// </summary>
        private void DataGridWarehouse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridWarehouse.SelectedItem != null)
                {
                    SetSelectedTextes(TextBlockSelectedAmountWarehouse, DataGridWarehouse.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountWarehouse);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Opens the edit command only for double-clicks inside a data row.
        /// </summary>
        private void DataGridWarehouse_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.MouseDevice.DirectlyOver is FrameworkElement source && source.FindAncestor<DataGridRow>() != null)
                {
                    CommandEditWarehouse.Execute(null, null);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Keeps the current sort and selection across a reload. A null list means every warehouse
        /// in the data collection.
        /// </summary>
        private void RefreshDataGridWarehouse(List<Warehouse> list = null)
        {
            var sortColumn = DataGridFactory.GetDataGridSortColumn(DataGridWarehouse);
            var sortDirection = DataGridFactory.GetDataGridSortDirection(DataGridWarehouse);
            var selectedWarehouse = DataGridWarehouse.SelectedItem;
            DataGridWarehouse.ItemsSource = list ?? _dataCollection.Warehouse.ToList();
            DataGridWarehouse.Items.Refresh();
            DataGridFactory.SortDataGrid(DataGridWarehouse, sortColumn, sortDirection);

            if (DataGridWarehouse.Items.Contains(selectedWarehouse))
                DataGridWarehouse.SelectedItem = selectedWarehouse;
        }

        /// <summary>
        /// Subscribes the warehouse search and reset handlers. It should run once, because repeated
        /// calls add duplicate handlers.
        /// </summary>
        private void InitializeWarehouseFilter()
        {
            RibbonWarehouse.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchWarehouse_KeyDown;
            RibbonWarehouse.ResetButton.Button.Click += ResetButton_Warehouse_Click;
        }
        
        /// <summary>
        /// Filters warehouses by the search text when Return is pressed.
        /// </summary>
        private void TextBoxSearchWarehouse_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null && e.Key == Key.Return)
                {
                    RefreshDataGridWarehouse(WarehouseSqlFilter.Filter(_dataCollection, RibbonWarehouse.TextBoxSearchUserControl.TextBoxSearch.Text));
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Command form of the warehouse search, independent of which key was pressed.
        /// </summary>
        private void SearchWarehouseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridWarehouse(WarehouseSqlFilter.Filter(_dataCollection, RibbonWarehouse.TextBoxSearchUserControl.TextBoxSearch.Text));
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Clears the warehouse search text while _lockFilter is set, then reloads the grids.
        /// </summary>
        private void ResetButton_Warehouse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;
                RibbonWarehouse.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                _lockFilter = false;
                RefreshDataGridAll();
            }
            catch (Exception ex) { ex.Log(); }
        }

        #endregion

        #region WarehouseStoragePlace

        /// <summary>
        /// Opens WarehouseStoragePlaceHandler for a new storage place and reloads the grids only
        /// after a save.
        /// </summary>
        private void CommandNewWarehouseStoragePlaceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonWarehouseStoragePlace.NewButton.IsEnabled)
                {
                    var dlg = new WarehouseStoragePlaceHandler(_dataCollection) { Owner = _owner };
                    dlg.ShowDialog();
                    if (dlg.Saved)
                    {
                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Locks the selected storage place for editing, or opens it read-only if it is already
        /// locked. The lock is released in finally only if this call took it.
        /// </summary>
        private void CommandEditWarehouseStoragePlaceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Action);

            // Captured before the try block so the lock and release refer to the same object.
            WarehouseStoragePlace selectedWarehouseStoragePlace = (WarehouseStoragePlace)DataGridWarehouseStoragePlace.SelectedItem;
            bool editModeActive = false;
            try
            {
                if (RibbonWarehouseStoragePlace.EditButton.IsEnabled && DataGridWarehouseStoragePlace.SelectedItem != null)
                {
                    var dlg = new WarehouseStoragePlaceHandler(_dataCollection, selectedWarehouseStoragePlace) { Owner = _owner };
                    if (_syncLogDao.ObjectIsLocked(selectedWarehouseStoragePlace))
                    {
                        dlg.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(selectedWarehouseStoragePlace);
                        editModeActive = true;
                    }
                    dlg.ShowDialog();
                    if (dlg.Saved)
                    {
                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally 
            {
                if (editModeActive)
                {
                    _syncLogDao.ReleaseObject(selectedWarehouseStoragePlace);
                }
                SplashScreenFactory.StopSplashScreen();                
            }
        }

        /// <summary>
        /// Copies the selected storage place without showing the handler, then reloads the grids.
        /// </summary>
        private void CommandCopyWarehouseStoragePlaceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonWarehouseStoragePlace.CopyButton.IsEnabled && DataGridWarehouseStoragePlace.SelectedItem != null)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Action);
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));

                    WarehouseStoragePlace selectedWarehouseStoragePlace = (WarehouseStoragePlace)DataGridWarehouseStoragePlace.SelectedItem;
                    var dlg = new WarehouseStoragePlaceHandler(_dataCollection, selectedWarehouseStoragePlace);

                    dlg.Copy(selectedWarehouseStoragePlace);

                    RefreshDataGridAll();
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Confirms, then soft-deletes every selected storage place. Each one is removed from
        /// WarehouseStoragePlaces, flagged, enqueued in Storables and given a history entry.
        /// </summary>
        private void CommandDeleteWarehouseStoragePlaceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonWarehouseStoragePlace.DeleteButton.IsEnabled && DataGridWarehouseStoragePlace.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.WarehouseStoragePlace.DisplayName) == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Action);
                    // The grids are refreshed and the splash screen is stopped even when deletion
                    // of one item throws.
                    try
                    {
                        for (int i = 0; i < DataGridWarehouseStoragePlace.SelectedItems.Count; i++)
                        {
                            var warehouseStoragePlace = (WarehouseStoragePlace)DataGridWarehouseStoragePlace.SelectedItems[i];
                            _dataCollection.WarehouseStoragePlaces.Remove(warehouseStoragePlace);
                            warehouseStoragePlace.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(warehouseStoragePlace);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.WarehouseStoragePlace, warehouseStoragePlace);
                        }
                    }
                    finally
                    {
                        RefreshDataGridAll();
                        SplashScreenFactory.StopSplashScreen(false);
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Unlike the other commands, this checks only the selection and not a ribbon button. It
        /// passes the client, the full storage place collection and the chosen place to
        /// UpdateDefaultWarehouseStoragePlace.
        /// </summary>
        private void CommandSetDefaulWarehouseStoragePlaceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridWarehouseStoragePlace.SelectedItem != null)
                {
                    var newDefaultWarehouseStoragePlace = (WarehouseStoragePlace)DataGridWarehouseStoragePlace.SelectedItem;
                    WarehouseStoragePlace.UpdateDefaultWarehouseStoragePlace(_dataCollection.Client, _dataCollection.WarehouseStoragePlaces, newDefaultWarehouseStoragePlace);
                    // Reloads only the storage place grid, passing null instead of a filter list;
                    // the other grids are not refreshed.
                    RefreshDataGridWarehouseStoragePlace(null);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Exports the selected storage places to PDF. There is no selection check, so an empty
        /// selection passes an empty list to PdfHandler.
        /// </summary>
        private void CommandExportPdfWarehouseStoragePlaceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedItems = new List<IExportable>();
                // Keeps only WarehouseStoragePlace items; any other selected objects are left out
                // of the export.
                foreach (var item in DataGridWarehouseStoragePlace.SelectedItems)
                {
                    if (item is WarehouseStoragePlace storagePlace)
                    {
                        selectedItems.Add(storagePlace);
                    }
                }

                var dlg = new PdfHandler(_dataCollection, _owner, selectedItems);
                // The dialog is shown only when the handler reports that it is fully initialized.
                if (dlg.FullyInitialized)
                {
                    dlg.Owner = _owner;
                    dlg.ShowDialog();
                }
                // History is written only after a saved export, once for each selected storage
                // place. For example, two selected places produce two export history entries.
                if (dlg.Saved)
                {
                    for (int i = 0; i < DataGridWarehouseStoragePlace.SelectedItems.Count; i++)
                    {
                        if (DataGridWarehouseStoragePlace.SelectedItems[i] is WarehouseStoragePlace)
                        {
                            HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.WarehouseStoragePlace, (WarehouseStoragePlace)DataGridWarehouseStoragePlace.SelectedItems[i]);
                        }
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Imports storage places from CSV, limited to the importable properties of
        /// WarehouseStoragePlace.
        /// </summary>
        private void CommandImportCsvWarehouseStoragePlaceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var dlg = new CsvImportHandler(_dataCollection, typeof(WarehouseStoragePlace), WarehouseStoragePlace.ImportableProperties) { Owner = _owner };
                dlg.ShowDialog();
                if (dlg.Saved)
                {
                    // After a saved import the grid is reloaded with the current search text and
                    // the warehouse and parent storage place combo selections, so the active
                    // filter stays in place.
                    RefreshDataGridWarehouseStoragePlace(WarehouseStoragePlaceSqlFilter.Filter(_dataCollection, RibbonWarehouseStoragePlace.TextBoxSearchUserControl.TextBoxSearch.Text, (Warehouse)ComboBoxController.GetSelectedComboBoxItem(RibbonWarehouseStoragePlace.ComboBoxWarehouse), (WarehouseStoragePlace)ComboBoxController.GetSelectedComboBoxItem(RibbonWarehouseStoragePlace.ComboBoxParentWarehouseStoragePlace)));
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Wraps one item in a BarcodeArticle and appends it to the export list. The item must be
        /// an ArticleInstance; any other type makes the cast throw InvalidCastException.
        /// </summary>
        private static void AddBarcodeStoragePlaceToExportables(List<IExportable> exportables, object item)
        {
            var barcode = new IxriNo.DataWarehouse.Models.BarcodeArticle((ArticleInstance)item);

            exportables.Add(barcode);
        }

        /// <summary>
        /// Shows the selected storage place count, or resets the text when the selection is empty
        /// or no data is loaded.
        /// </summary>
        private void DataGridWarehouseStoragePlace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridWarehouseStoragePlace.SelectedItem != null)
                {
                    SetSelectedTextes(TextBlockSelectedAmountWarehouseStoragePlace, DataGridWarehouseStoragePlace.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountWarehouseStoragePlace);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }        

        #endregion

    }
}
