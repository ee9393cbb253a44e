/*
 * Handles three areas of this ribbon-driven WPF control: the warehouse storage place grid, the
 * salutation grid, and the generic ribbon buttons that forward to the command of whichever grid
 * `_currentShownGrid` points at. For each grid, the ribbon search controls feed a
 * `SqlFilter.Filter` call, whose list goes to a `RefreshDataGrid…` method that swaps the
 * `ItemsSource` while keeping the sort column, sort direction and selection. The handlers share
 * `_dataCollection`, `_lockFilter`, `_syncLogDao`, `_owner` and `_currentShownGrid`. `_lockFilter`
 * stops filter handlers from refreshing while a reset is clearing the filter fields. The
 * `Initialize…Filter` methods must run before the ribbon filter events can reach these handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;

namespace CyraRex {
    public partial class RessourcesUserControl : System.Windows.Controls.UserControl, ITabUserControl, IInactiveCommandHolder {

        #region WarehouseStoragePlace

        /// <summary>
        /// Turns a double-click on a storage place row into the edit command. `DirectlyOver` is the
        /// element under the mouse, and the edit runs only if that element sits inside a
        /// `DataGridRow`, so double-clicks on headers, scrollbars or empty grid space do nothing.
        /// </summary>
        private void DataGridWarehouseStoragePlace_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            try {
                IInputElement element = e.MouseDevice.DirectlyOver;
                if (element is FrameworkElement) {
                    if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null) {
                        // Runs the edit command with no parameter and no explicit target, the same
                        // way the generic Edit button reaches it.
                        CommandEditWarehouseStoragePlace.Execute(null, null);
                    }
                }
            } catch (Exception ex) {
                // Exceptions are logged and swallowed so a failing handler does not escape from
                // the mouse event.
                ex.Log();
            }
        }

        #region DataGrid

        /// <summary>
        /// Sorts and sets the Database data to the DataGridWarehouseStoragePlace.
        /// </summary>
        /// <param name="list">Optional storage list of given data</param>
        private void RefreshDataGridWarehouseStoragePlace(List<WarehouseStoragePlace> list = null) {
            //save selected columns and columns sort direction
            string dataGridSortColumn = DataGridWarehouseStoragePlace.GetDataGridSortColumn();
            // Sort column and direction are read before the source is replaced, because a new
            // `ItemsSource` gives the grid a new view and the previous sorting would otherwise be
            // lost.
            ListSortDirection dataGridSortDirection = DataGridWarehouseStoragePlace.GetDataGridSortDirection();
            // The selected item is kept so it can be selected again after the reload.
            object selectedItem = DataGridWarehouseStoragePlace.SelectedItem;

            //refresh DataGrids
            DataGridWarehouseStoragePlace.ItemsSource = list ?? _dataCollection.GetOrderedWarehouseStoragePlaces();
            // Forces the view to re-read the items, so changed values in objects that are already
            // listed also show.
            DataGridWarehouseStoragePlace.Items.Refresh();

            //set columns and columns sort direction
            DataGridWarehouseStoragePlace.SortDataGrid(dataGridSortColumn, dataGridSortDirection);

            //set selected object
            if (DataGridWarehouseStoragePlace.Items.Contains(selectedItem)) {
                // The old selection comes back only if the new item list still contains it, using
                // the items' equality. For example, a storage place that the current filter
                // excludes leaves the grid with nothing selected.
                DataGridWarehouseStoragePlace.SelectedItem = selectedItem;
            }
        }

        #endregion DataGrid

        #region Filter

        /// <summary>
        /// Fills the ribbon warehouse combo box with all warehouses from `_dataCollection`, sorted
        /// by `Name`, wrapped through `ComboBoxController.CreateNullableSource`.
        /// </summary>
        private void FillWarehouseStoragePlaceFilter() {
            //WarehouseStoragePlace              
            RibbonWarehouseStoragePlace.ComboBoxWarehouse.ItemsSource = null;
            // The source was set to null on the line before, so the combo box takes this as a
            // completely new list each time the filter is filled again.
            RibbonWarehouseStoragePlace.ComboBoxWarehouse.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.Warehouse.OrderBy(w => w.Name));
        }
        /// <summary>
        /// Sets up the storage place ribbon filter. The combo box is filled before any handler is
        /// attached.
        /// </summary>
        private void InitializeWarehouseStoragePlaceFilter() {
            // Filling first means any selection change caused by the initial fill cannot start a
            // filtered refresh.
            FillWarehouseStoragePlaceFilter();

            // The search box filters only on Return, handled in
            // `TextBoxSearchWarehouseStoragePlace_KeyDown`, so typing alone does not query.
            RibbonWarehouseStoragePlace.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchWarehouseStoragePlace_KeyDown;
            // A change of warehouse filters at once; the handler is shared with text filtering and
            // checks `_lockFilter`.
            RibbonWarehouseStoragePlace.ComboBoxWarehouse.SelectionChanged += TextBoxFilterSearch_WarehouseStoragePlace_TextChanged;
            // The reset button clears the filter fields and reloads all grids.
            RibbonWarehouseStoragePlace.ResetButton.Button.Click += ResetButton_WarehouseStoragePlace_Click;
        }


        /// <summary>
        /// Filters storage places when Return is pressed in the search box, and does nothing until
        /// `_dataCollection` exists.
        /// </summary>
        private void TextBoxSearchWarehouseStoragePlace_KeyDown(object sender, KeyEventArgs e) {
            try {
                if (_dataCollection != null) {
                    if (e.Key == Key.Return) {
                        // The filter gets the search text, the selected warehouse and the selected
                        // parent storage place. The combo box selections are cast to their model
                        // types, so an item of another type throws, and the catch logs that
                        // exception.
                        RefreshDataGridWarehouseStoragePlace(
                            WarehouseStoragePlaceSqlFilter.Filter(
                                _dataCollection,
                                RibbonWarehouseStoragePlace.TextBoxSearchUserControl.TextBoxSearch.Text,
                                (Warehouse)RibbonWarehouseStoragePlace.ComboBoxWarehouse.GetSelectedComboBoxItem(),
                                (WarehouseStoragePlace)RibbonWarehouseStoragePlace.ComboBoxParentWarehouseStoragePlace.GetSelectedComboBoxItem()
                            )
                        );
                    }
                }
            } catch (Exception ex) {
                // Logged so a failed filter leaves the grid showing its previous contents.
                ex.Log();
            }
        }

        /// <summary>
        /// Refreshes the storage place grid with the current filter whenever the warehouse
        /// selection changes.
        /// </summary>
        private void TextBoxFilterSearch_WarehouseStoragePlace_TextChanged(object sender, EventArgs e) {
            try {
                // While a reset is running, `_lockFilter` is true. Clearing the combo box raises
                // `SelectionChanged`, and this check makes that event a no-op, so the reset's own
                // full reload is the only refresh.
                if (!_lockFilter) {
                    RefreshDataGridWarehouseStoragePlace(
                        WarehouseStoragePlaceSqlFilter.Filter(
                            _dataCollection,
                            RibbonWarehouseStoragePlace.TextBoxSearchUserControl.TextBoxSearch.Text,
                            (Warehouse)RibbonWarehouseStoragePlace.ComboBoxWarehouse.GetSelectedComboBoxItem(),
                            (WarehouseStoragePlace)RibbonWarehouseStoragePlace.ComboBoxParentWarehouseStoragePlace.GetSelectedComboBoxItem()
                        ));
                }
            } catch (Exception ex) {
                // Logged so an error during filtering does not escape from the selection event.
                ex.Log();
            }
        }

        /// <summary>
        /// Command version of the Return-key search; it builds the same three-part filter and also
        /// does nothing until `_dataCollection` exists.
        /// </summary>
        private void SearchWarehouseStoragePlaceExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (_dataCollection != null) {
                    RefreshDataGridWarehouseStoragePlace(
                            WarehouseStoragePlaceSqlFilter.Filter(
                                _dataCollection,
                                RibbonWarehouseStoragePlace.TextBoxSearchUserControl.TextBoxSearch.Text,
                                (Warehouse)RibbonWarehouseStoragePlace.ComboBoxWarehouse.GetSelectedComboBoxItem(),
                                (WarehouseStoragePlace)RibbonWarehouseStoragePlace.ComboBoxParentWarehouseStoragePlace.GetSelectedComboBoxItem()
                            )
                        );
                }
            } catch (Exception ex) {
                // Logged so a failed search command leaves the grid showing its previous contents.
                ex.Log();
            }
        }


        /// <summary>
        /// Resets the filtering of the data grid for WarehouseStoragePlace over all WarehouseStoragePlace
        /// object types.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetButton_WarehouseStoragePlace_Click(object sender, RoutedEventArgs e) {
            // Order matters here: lock, clear the fields, unlock, then reload. Without the lock,
            // clearing the warehouse would first start a filtered refresh with half-cleared
            // criteria.
            try {
                _lockFilter = true;

                RibbonWarehouseStoragePlace.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                RibbonWarehouseStoragePlace.ComboBoxWarehouse.SelectedItem = null;

                // The lock is lifted before the reload so later user changes filter normally
                // again.
                _lockFilter = false;
                // Reloads every grid from unfiltered data rather than only this one.
                RefreshDataGridAll();
            } catch (Exception ex) {
                // Logged so a failed reset does not escape from the button click.
                ex.Log();
            }
        }
        #endregion Filter

        #endregion WarehouseStoragePlace

        #region Salutation
        #region Commands

        /// <summary>
        /// Creates a new Salutation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandNewSalutationExecuted(object sender, ExecutedRoutedEventArgs e) {
            // Only acts when the ribbon New button is enabled, so shortcuts and the generic New
            // button obey the same enabled state as the button itself.
            try {
                if (RibbonSalutation.NewButton.IsEnabled) {
                    // The handler window is owned by `_owner` and shown modally, so this method
                    // waits until the user closes it.
                    SalutationHandler salutationHandler = new SalutationHandler(_dataCollection) {Owner = _owner };

                    salutationHandler.ShowDialog();
                    if (salutationHandler.Saved) {
                        // Grids reload only when the dialog reports `Saved`; a cancelled dialog
                        // leaves them as they are.
                        RefreshDataGridAll();
                    }
                }
            } catch (Exception ex) {
                // Logged so a failure while creating a salutation does not escape from the
                // command.
                ex.Log();
            }
        }

        /// <summary>
        /// Edits the selected Salutation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandEditSalutationExecuted(object sender, ExecutedRoutedEventArgs e) {
            // The splash screen is shown before the `try` block, and the `finally` block always
            // stops it, even when nothing is selected.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Text);
            // Read before the enabled/selection check. With no selection this is null, and the
            // `if` below then skips all work.
            Salutation salutation = (Salutation)DataGridSalutation.SelectedItem;
            // Records whether this call took the lock, so that only a lock this call took is
            // released.
            bool isLocked = false;

            try {
                if (RibbonSalutation.EditButton.IsEnabled && DataGridSalutation.SelectedItem != null) {
                    SalutationHandler salutationHandler = new SalutationHandler(_dataCollection, salutation) {
                        Owner = _owner
                    };

                    // If another session holds the lock, the dialog opens read-only with a
                    // translated notice. Otherwise this session locks the object before the dialog
                    // opens, so two users cannot edit the same salutation at once.
                    if (_syncLogDao.ObjectIsLocked(salutation)) {
                        salutationHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    } else {
                        _syncLogDao.LockObject(salutation);
                        isLocked = true;
                    }


                    // The lock is held for the whole time the modal dialog is open.
                    salutationHandler.ShowDialog();
                    if (salutationHandler.Saved) {
                        // Grids reload only when the dialog reports `Saved`.
                        RefreshDataGridAll();
                    }
                }
            } catch (Exception ex) {
                // Logged so a failure while editing does not escape from the command.
                ex.Log();
            } finally {
                // Runs in `finally`, so the lock is released even if the dialog or the refresh
                // throws.
                if (isLocked) {
                    _syncLogDao.ReleaseObject(salutation);
                }
                // Stops the splash screen in every case, including when nothing was selected.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Creates a copy of the selected Salutation object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandCopySalutationExecuted(object sender, ExecutedRoutedEventArgs e) {
            // Requires the ribbon Copy button to be enabled and a row to be selected.
            try {
                if (RibbonSalutation.CopyButton.IsEnabled) {
                    if (DataGridSalutation.SelectedItem != null) {
                        // The splash screen only appears once there is something to copy, and it
                        // shows a translated status text.
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Text);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));

                        // Only the first selected row is copied, even when several rows are
                        // selected.
                        Salutation salutation = (Salutation)DataGridSalutation.SelectedItem;
                        // The handler is only used to run `Copy`; no dialog is shown for copying.
                        SalutationHandler mdHandler = new SalutationHandler(_dataCollection, salutation);
                        mdHandler.Copy(salutation);

                        // Reloads all grids so the new copy appears.
                        RefreshDataGridAll();
                    }
                }
            } catch (Exception ex) {
                // Logged so a failed copy does not escape from the command.
                ex.Log();
            } finally {
                // Runs even when the splash screen was never shown because nothing was selected.
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// Deletes the selected Salutation objects.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandDeleteSalutationExecuted(object sender, ExecutedRoutedEventArgs e) {
            // Deletes every selected salutation after the user confirms.
            try {
                // The conditions short-circuit, so the confirmation dialog only appears when the
                // Delete button is enabled and a row is selected. Any answer other than OK
                // cancels.
                if (RibbonSalutation.DeleteButton.IsEnabled &&
                    DataGridSalutation.SelectedItem != null &&
                    PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Salutation.DisplayName) == MessageBoxResult.OK) {

                    // The splash screen starts only after confirmation. The inner `finally` stops
                    // it and reloads the grids.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Text);
                    try {
                        // The grid's `ItemsSource` is a separate list (either `ToList()` or a
                        // filter result), so removing objects from `_dataCollection.Salutation`
                        // does not change `SelectedItems` while this loop runs.
                        for (int i = 0; i < DataGridSalutation.SelectedItems.Count; i++) {
                            // Each selected object is handled on its own: removed from the
                            // collection, marked deleted, queued on `Storables` and recorded in
                            // the delete history.
                            Salutation salutation = (Salutation)DataGridSalutation.SelectedItems[i];

                            //Remove object from collection.
                            _dataCollection.Salutation.Remove(salutation);

                            // The object is marked rather than dropped, so the queued entry
                            // carries the deletion.
                            salutation.IsDeleted = true;

                            // Queued on `Storables` after the flag is set, so the queued object
                            // already shows `IsDeleted`.
                            _dataCollection.Storables.Enqueue(salutation);
                            // Adds a delete entry for this salutation to the history.
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Salutation, salutation);
                        }
                    } finally {
                        // Runs even if a later item fails, so the grid matches the items already
                        // removed. For example, if the second of three items throws, the first is
                        // already gone and the reload shows that.
                        RefreshDataGridAll();
                        SplashScreenFactory.StopSplashScreen(false);
                    }
                }
            } catch (Exception ex) {
                // Logged so a failed delete does not escape from the command.
                ex.Log();
            }
        }


        /// <summary>
        /// Gets the amount of selected rows in the salutation tab.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridSalutation_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Shows how many salutation rows are selected, or clears the count text when nothing
            // is selected or no data is loaded.
            try {
                if (_dataCollection != null && DataGridSalutation.SelectedItem != null) {
                    SetSelectedTextes(TextBlockSelectedAmountSalutation, DataGridSalutation.SelectedItems.Count);
                } else {
                    ResetSelectedTextes(TextBlockSelectedAmountSalutation);
                }
            } catch (Exception ex) {
                // Logged so an error while updating the count does not escape from the selection
                // event.
                ex.Log();
            }
        }
        #endregion

        /// <summary>
        /// Same row hit test as for storage places: only a double-click inside a `DataGridRow`
        /// opens the salutation edit.
        /// </summary>
        private void DataGridSalutation_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            try {
                IInputElement element = e.MouseDevice.DirectlyOver;
                if (element is FrameworkElement) {
                    if (((FrameworkElement)element).FindAncestor<DataGridRow>() != null) {
                        CommandEditSalutation.Execute(null, null);
                    }
                }
            } catch (Exception ex) {
                // Logged so a failed double-click edit does not escape from the mouse event.
                ex.Log();
            }
        }


        #region DataGrid

        /// <summary>
        /// Sorts and sets the Database data to the DataGridSalutation.
        /// </summary>
        /// <param name="list">Optional storage list of given data</param>
        private void RefreshDataGridSalutation(List<Salutation> list = null) {
            //save selected columns and columns sort direction
            string dataGridSortColumn = DataGridSalutation.GetDataGridSortColumn();
            // Sort state and selection are saved before the source is replaced, as in the storage
            // place refresh.
            ListSortDirection dataGridSortDirection = DataGridSalutation.GetDataGridSortDirection();
            // The selected item is kept so it can be selected again after the reload.
            object selectedItem = DataGridSalutation.SelectedItem;

            //refresh DataGrids
            DataGridSalutation.ItemsSource = list ?? _dataCollection.Salutation.ToList();
            // Without a filter list, the grid gets a `ToList()` snapshot, so later changes to
            // `_dataCollection.Salutation` only show after the next refresh.
            DataGridSalutation.Items.Refresh();

            //set columns and columns sort direction
            DataGridSalutation.SortDataGrid(dataGridSortColumn, dataGridSortDirection);

            //set selected object
            if (DataGridSalutation.Items.Contains(selectedItem)) {
                // Selection is restored only if the item is still in the reloaded list.
                DataGridSalutation.SelectedItem = selectedItem;
            }
        }
        #endregion DataGrid

        #region Filter

        /// <summary>
        /// Hooks the salutation search and reset. `KeyDown` is attached to the search user control,
        /// which receives the key event as it bubbles up from its inner text box.
        /// </summary>
        private void InitializeSalutationFilter() {
            // Return in the search box therefore still reaches `TextBoxSearchSalutation_KeyDown`.
            RibbonSalutation.TextBoxSearchUserControl.KeyDown += TextBoxSearchSalutation_KeyDown;
            // The reset button clears the search text and reloads all grids.
            RibbonSalutation.ResetButton.Button.Click += ResetButton_Salutation_Click;
        }


        /// <summary>
        /// Filters salutations by the search text only when Return is pressed and data is loaded.
        /// </summary>
        private void TextBoxSearchSalutation_KeyDown(object sender, KeyEventArgs e) {
            try {
                if (_dataCollection != null) {
                    if (e.Key == Key.Return) {
                        // The salutation filter takes only the search text, unlike the storage
                        // place filter.
                        RefreshDataGridSalutation(
                            SalutationSqlFilter.Filter(_dataCollection, RibbonSalutation.TextBoxSearchUserControl.TextBoxSearch.Text));
                    }
                }
            } catch (Exception ex) {
                // Logged so a failed search leaves the grid showing its previous contents.
                ex.Log();
            }
        }

        /// <summary>
        /// Command version of the salutation search, with the same null guard on `_dataCollection`.
        /// </summary>
        private void SearchSalutationExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (_dataCollection != null) {
                    RefreshDataGridSalutation(
                            SalutationSqlFilter.Filter(_dataCollection, RibbonSalutation.TextBoxSearchUserControl.TextBoxSearch.Text)
                        );
                }
            } catch (Exception ex) {
                // Logged so a failed search command does not escape from the command.
                ex.Log();
            }
        }


        /// <summary>
        /// Resets the filtering of the data grid for salutation over all salutation
        /// object types.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetButton_Salutation_Click(object sender, RoutedEventArgs e) {
            // Clears the salutation search under the shared `_lockFilter`, then reloads all grids
            // unfiltered.
            try {
                _lockFilter = true;

                // Clearing the text does not filter by itself; the full reload below does the
                // refresh.
                RibbonSalutation.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;

                _lockFilter = false;
                // Reloads all grids, not only salutations.
                RefreshDataGridAll();
            } catch (Exception ex) {
                // Logged so a failed reset does not escape from the button click.
                ex.Log();
            }
        }
        #endregion Filter
        #endregion Salutation

        #region Main buttons 
        #region New
        /// <summary>
        /// Forwards the generic New button to the New command of the grid currently shown. Each
        /// test compares against `_currentShownGrid`, so only the matching command runs. A grid
        /// with no entry, such as `GridAgentsHierarchy`, does nothing. Each target command still
        /// checks its own button state, as the salutation one does.
        /// </summary>
        private void CommandNewGenericExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (_currentShownGrid == GridCrew) {
                    CommandNewCrew.Execute(null, null);
                }
                if (_currentShownGrid == GridTransport) {
                    CommandNewTransport.Execute(null, null);
                }
                if (_currentShownGrid == GridAgents) {
                    CommandNewAgent.Execute(null, null);
                }
                if (_currentShownGrid == GridTransportLicence) {
                    CommandNewDriverLicence.Execute(null, null);
                }
                if (_currentShownGrid == GridTransportType) {
                    CommandNewTransportType.Execute(null, null);
                }
                if (_currentShownGrid == GridTitle) {
                    CommandNewTitle.Execute(null, null);
                }
                if (_currentShownGrid == GridProductionType) {
                    CommandNewProductionType.Execute(null, null);
                }
                if (_currentShownGrid == GridArticleGroup) {
                    CommandNewArticleGroup.Execute(null, null);
                }
                if (_currentShownGrid == GridTextBlock) {
                    CommandNewTextBlock.Execute(null, null);
                }
                if (_currentShownGrid == GridTax) {
                    CommandNewTax.Execute(null, null);
                }
                if (_currentShownGrid == GridPayment) {
                    CommandNewPayment.Execute(null, null);
                }
                if (_currentShownGrid == GridTerms) {
                    CommandNewTerm.Execute(null, null);
                }
                if (_currentShownGrid == GridShipping) {
                    CommandNewShipping.Execute(null, null);
                }
                if (_currentShownGrid == GridDepreciation) {
                    CommandNewDepreciation.Execute(null, null);
                }
                if (_currentShownGrid == GridAccount) {
                    CommandNewAccount.Execute(null, null);
                }
                if (_currentShownGrid == GridRentalScale) {
                    CommandNewRentalScale.Execute(null, null);
                }
                if (_currentShownGrid == GridProjects) {
                    CommandNewProject.Execute(null, null);
                }
                if (_currentShownGrid == GridWarehouse) {
                    CommandNewWarehouse.Execute(null, null);
                }
                if (_currentShownGrid == GridWarehouseStoragePlace) {
                    CommandNewWarehouseStoragePlace.Execute(null, null);
                }
                if (_currentShownGrid == GridSalutation) {
                    CommandNewSalutation.Execute(null, null);
                }
            } catch (Exception ex) {
                // Logged so a failure in the forwarded New command does not escape.
                ex.Log();
            }
        }

        #endregion New

        #region ImportCsv
        /// <summary>
        /// CSV import is wired only for the crew, transport and account grids; on any other grid
        /// the button does nothing.
        /// </summary>
        private void CommandImportCsvGenericExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (_currentShownGrid == GridCrew) {
                    CommandImportCsvCrew.Execute(null, null);
                }
                if (_currentShownGrid == GridTransport) {
                    CommandImportCsvTransport.Execute(null, null);
                }
                if (_currentShownGrid == GridAccount) {
                    CommandImportAccounts.Execute(null, null);
                }
            } catch (Exception ex) {
                // Logged so a failed import does not escape from the command.
                ex.Log();
            }
        }
        #endregion

        #region ExportCsv
        /// <summary>
        /// CSV export calls the crew and transport export methods directly with `false`, not
        /// through commands. Other grids have no export here.
        /// </summary>
        private void CommandExportCsvGenericExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (_currentShownGrid == GridCrew) {
                    ExportCrewExecuted(false);
                }
                if (_currentShownGrid == GridTransport) {
                    ExportTransportExecuted(false);
                }
            } catch (Exception ex) {
                // Logged so a failed export does not escape from the command.
                ex.Log();
            }
        }
        #endregion

        #region ExportPdf
        /// <summary>
        /// PDF export is forwarded only for the crew and transport grids.
        /// </summary>
        private void CommandExportPdfGenericExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (_currentShownGrid == GridCrew) {
                    CommandExportPdfCrew.Execute(null, null);
                }
                if (_currentShownGrid == GridTransport) {
                    CommandExportPdfTransport.Execute(null, null);
                }
            } catch (Exception ex) {
                // Logged so a failed PDF export does not escape from the command.
                ex.Log();
            }
        }
        #endregion

        #region Print
        /// <summary>
        /// Printing is forwarded only for the crew and transport grids.
        /// </summary>
        private void CommandPrintGenericExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (_currentShownGrid == GridCrew) {
                    CommandPrintCrew.Execute(null, null);
                }
                if (_currentShownGrid == GridTransport) {
                    CommandPrintTransport.Execute(null, null);
                }
            } catch (Exception ex) {
                // Logged so a failed print does not escape from the command.
                ex.Log();
            }
        }
        #endregion

        #region Edit
        /// <summary>
        /// Forwards the generic Edit button to the current grid's edit command. This list includes
        /// `GridAgentsHierarchy`, which New and Copy do not. A splash screen covers the whole
        /// forwarding step and is stopped in `finally`, even though the salutation edit shows and
        /// stops its own.
        /// </summary>
        private void CommandEditGenericExecuted(object sender, ExecutedRoutedEventArgs e) {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Text);
            try {
                if (_currentShownGrid == GridCrew) {
                    CommandEditCrew.Execute(null, null);
                }
                if (_currentShownGrid == GridTransport) {
                    CommandEditTransport.Execute(null, null);
                }
                if (_currentShownGrid == GridAgents) {
                    CommandEditAgent.Execute(null, null);
                }
                // The agent hierarchy grid is reachable only through Edit here.
                if (_currentShownGrid == GridAgentsHierarchy) {
                    CommandEditAgentsHierarchy.Execute(null, null);
                }
                if (_currentShownGrid == GridTransportLicence) {
                    CommandEditDriverLicence.Execute(null, null);
                }
                if (_currentShownGrid == GridTransportType) {
                    CommandEditTransportType.Execute(null, null);
                }
                if (_currentShownGrid == GridTitle) {
                    CommandEditTitle.Execute(null, null);
                }
                if (_currentShownGrid == GridProductionType) {
                    CommandEditProductionType.Execute(null, null);
                }
                if (_currentShownGrid == GridArticleGroup) {
                    CommandEditArticleGroup.Execute(null, null);
                }
                if (_currentShownGrid == GridTextBlock) {
                    CommandEditTextBlock.Execute(null, null);
                }
                if (_currentShownGrid == GridTax) {
                    CommandEditTax.Execute(null, null);
                }
                if (_currentShownGrid == GridPayment) {
                    CommandEditPayment.Execute(null, null);
                }
                if (_currentShownGrid == GridTerms) {
                    CommandEditTerm.Execute(null, null);
                }
                if (_currentShownGrid == GridShipping) {
                    CommandEditShipping.Execute(null, null);
                }
                if (_currentShownGrid == GridDepreciation) {
                    CommandEditDepreciation.Execute(null, null);
                }
                if (_currentShownGrid == GridAccount) {
                    CommandEditAccount.Execute(null, null);
                }
                if (_currentShownGrid == GridRentalScale) {
                    CommandEditRentalScale.Execute(null, null);
                }
                if (_currentShownGrid == GridProjects) {
                    CommandEditProject.Execute(null, null);
                }
                if (_currentShownGrid == GridWarehouse) {
                    CommandEditWarehouse.Execute(null, null);
                }
                if (_currentShownGrid == GridWarehouseStoragePlace) {
                    CommandEditWarehouseStoragePlace.Execute(null, null);
                }
                if (_currentShownGrid == GridSalutation) {
                    CommandEditSalutation.Execute(null, null);
                }
            } catch (Exception ex) {
                // Logged so a failure in the forwarded Edit command does not escape.
                ex.Log();
            } finally {
                // Always stops the outer splash screen, even if the forwarded command threw.
                SplashScreenFactory.StopSplashScreen();
            }
        }
        #endregion

        #region Copy
        /// <summary>
        /// Forwards the generic Copy button to the current grid's copy command. Neither
        /// `GridArticleGroup` nor `GridAgentsHierarchy` has an entry, so Copy does nothing on those
        /// grids.
        /// </summary>
        private void CommandCopyGenericExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                if (_currentShownGrid == GridCrew) {
                    CommandCopyCrew.Execute(null, null);
                }
                if (_currentShownGrid == GridTransport) {
                    CommandCopyTransport.Execute(null, null);
                }
                if (_currentShownGrid == GridAgents) {
                    CommandCopyAgent.Execute(null, null);
                }
                if (_currentShownGrid == GridTransportLicence) {
                    CommandCopyDriverLicence.Execute(null, null);
                }
                if (_currentShownGrid == GridTransportType) {
                    CommandCopyTransportType.Execute(null, null);
                }
                if (_currentShownGrid == GridTitle) {
                    CommandCopyTitle.Execute(null, null);
                }
                if (_currentShownGrid == GridProductionType) {
                    CommandCopyProductionType.Execute(null, null);
                }
                if (_currentShownGrid == GridTextBlock) {
                    CommandCopyTextBlock.Execute(null, null);
                }
                if (_currentShownGrid == GridTax) {
                    CommandCopyTax.Execute(null, null);
                }
                if (_currentShownGrid == GridPayment) {
                    CommandCopyPayment.Execute(null, null);
                }
                if (_currentShownGrid == GridTerms) {
                    CommandCopyTerm.Execute(null, null);
                }
                if (_currentShownGrid == GridShipping) {
                    CommandCopyShipping.Execute(null, null);
                }
                if (_currentShownGrid == GridDepreciation) {
                    CommandCopyDepreciation.Execute(null, null);
                }
                if (_currentShownGrid == GridAccount) {
                    CommandCopyAccount.Execute(null, null);
                }
                if (_currentShownGrid == GridRentalScale) {
                    CommandCopyRentalScale.Execute(null, null);
                }
                if (_currentShownGrid == GridProjects) {
                    CommandCopyProject.Execute(null, null);
                }
                if (_currentShownGrid == GridWarehouse) {
                    CommandCopyWarehouse.Execute(null, null);
                }
                if (_currentShownGrid == GridWarehouseStoragePlace) {
                    CommandCopyWarehouseStoragePlace.Execute(null, null);
                }
                if (_currentShownGrid == GridSalutation) {
                    CommandCopySalutation.Execute(null, null);
                }
            } catch (Exception ex) {
                // Logged so a failure in the forwarded Copy command does not escape.
                ex.Log();
            }
        }
        #endregion
        #endregion Main buttons 
    }
}
