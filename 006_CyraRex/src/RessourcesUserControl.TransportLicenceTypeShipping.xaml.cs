/*
 * Code-behind for the crew, transport licence, transport type and shipping tabs of the resources
 * user control. Ribbon buttons and routed commands open handler dialogs to create, edit, copy or
 * delete records in the shared _dataCollection, and then refresh the grids from it. Edits take a
 * lock through _syncLogDao for the life of the dialog, or open the form read-only when another
 * session holds the lock. Deletions take an item out of its collection, mark it IsDeleted, queue
 * it in Storables and write a history entry. Filters rebuild a grid's ItemsSource from a filter
 * result, and the reset handlers use _lockFilter to stop selection events from refiltering
 * part-way through a reset.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using CyraRex.Models;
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
        #region CrewRibbon

        /// <summary>
        /// Rebuilds the crew grid from every crew ribbon filter whenever the status combo box
        /// changes. A null selection in any combo box is passed on as null. The single date picker
        /// value is used as both ends of the working-day range. An unset hide-closed check box
        /// counts as false.
        /// </summary>
        private void ComboBoxFilterStatus_Crew_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // _lockFilter is true while a reset is clearing controls, so the SelectionChanged
                // events raised by that clearing do not start a filter run for each cleared
                // control.
                if (!_lockFilter)
                {
                    RefreshDataGridCrew(CrewSqlFilter.Filter(_dataCollection,
                        RibbonCrew.TextBoxSearchUserControl.TextBoxSearch.Text,
                        null,
                        null,
                        ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterPersonGroup) as PersonGroup,
                        ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterStatus) as HireStatus,
                        ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterSkill) as CrewSkill,
                        WorkingDay.GetWorkingDayFromDateTime(_dataCollection.Configuration, _dataCollection.Client, RibbonCrew.DatePickerFilterAvailable.SelectedDate, RibbonCrew.DatePickerFilterAvailable.SelectedDate),
                        ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterAvailable) as AvailableStatus,
                        RibbonCrew.CheckBoxFilterHideClosed.IsChecked.GetValueOrDefault()));
                }
            }
            catch (Exception ex) { ex.Log(); }
        }


        /// <summary>
        /// Clears every crew filter control and then reloads all grids unfiltered.
        /// </summary>
        private void ResetButton_Crew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting SelectedItem to null raises SelectionChanged on each combo box. The lock
                // makes those handlers skip their filter calls, so the only reload is the single
                // RefreshDataGridAll at the end.
                _lockFilter = true;

                RibbonCrew.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                RibbonCrew.ComboBoxFilterAvailable.SelectedItem = null;
                RibbonCrew.ComboBoxFilterStatus.SelectedItem = null;
                RibbonCrew.ComboBoxFilterSkill.SelectedItem = null;
                RibbonCrew.DatePickerFilterAvailable.SelectedDate = null;
                RibbonCrew.ComboBoxFilterPersonGroup.SelectedItem = null;

                // The lock is released before the refresh. If an exception skips this line,
                // _lockFilter stays true and the crew status filter stops reacting.
                _lockFilter = false;
                RefreshDataGridAll();
            }
            catch (Exception ex) { ex.Log(); }
        }
        #endregion

        #region Transport Licences



        #region Commands

        #region Commands Binding

        /// <summary>
        /// Opens an empty driver licence dialog modally and reloads all grids once it closes,
        /// whether or not anything was saved. Checking IsEnabled on the ribbon button lets the
        /// keyboard gesture respect the same availability as the button.
        /// </summary>
        private void CommandNewDriverLicenceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTransportLicences.NewButton.IsEnabled)
                {
                    DriverLicenseHandler driverLicenseHandler = new DriverLicenseHandler(_dataCollection) { Owner = _owner };
                    driverLicenseHandler.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }


        /// <summary>
        /// Opens the selected driver licence for editing. The selection is read before the try
        /// block so the finally block can release the lock on that same object.
        /// </summary>
        private void CommandEditDriverLicenceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen();
            DriverLicence driverLicence = (DriverLicence)DataGridTransportLicences.SelectedItem;
            // hasLock records whether this call took the lock, so the finally block releases only
            // a lock it took and never one held by another session.
            bool hasLock = false;

            try
            {
                if (RibbonTransportLicences.EditButton.IsEnabled && driverLicence != null)
                {
                    DriverLicenseHandler driverLicenseHandler = new DriverLicenseHandler(_dataCollection, driverLicence) { Owner = _owner };

                    // If another session has the licence locked, the dialog still opens, but
                    // read-only and with the translated locked-object notice. Otherwise this call
                    // takes the lock for as long as the dialog stays open.
                    if (_syncLogDao.ObjectIsLocked(driverLicence))
                    {
                        driverLicenseHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(driverLicence);
                        hasLock = true;
                    }

                    // ShowDialog blocks until the dialog closes, so the lock is held exactly while
                    // the user can edit.
                    driverLicenseHandler.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                if (hasLock) { _syncLogDao.ReleaseObject(driverLicence); }
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Duplicates the selected licence through a handler that is never shown. Copy does the
        /// work, so no Owner is set.
        /// </summary>
        private void CommandCopyDriverLicenceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTransportLicences.CopyButton.IsEnabled && DataGridTransportLicences.SelectedItem != null)
                {
                    DriverLicence driverLicence = (DriverLicence)DataGridTransportLicences.SelectedItem;
                    DriverLicenseHandler driverLicenseHandler = new DriverLicenseHandler(_dataCollection);
                    SplashScreenFactory.ShowSplashScreen();

                    driverLicenseHandler.Copy(driverLicence);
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
        /// Deletes every selected licence after one confirmation dialog that names the object type.
        /// </summary>
        private void CommandDeleteDriverLicenceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTransportLicences.DeleteButton.IsEnabled && DataGridTransportLicences.SelectedItem != null)
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.DriverLicence.DisplayName) == MessageBoxResult.OK)
                    {
                        SplashScreenFactory.ShowSplashScreen();

                        // The grid's ItemsSource is a separate list, so removing items from
                        // DriverLicenceCollection leaves SelectedItems unchanged until
                        // RefreshDataGridAll runs, and index i stays valid for the whole loop.
                        for (int i = 0; i < DataGridTransportLicences.SelectedItems.Count; i++)
                        {
                            DriverLicence driverLicence = (DriverLicence)DataGridTransportLicences.SelectedItems[i];
                            // References to the licence are cleared by its Hashcode before the
                            // licence itself leaves the collection.
                            _dataCollection.RemoveReferencesForDriverLicence(driverLicence.Hashcode);
                            _dataCollection.DriverLicenceCollection.Remove(driverLicence);

                            // The object is flagged deleted and queued in Storables instead of
                            // being dropped, so whatever processes that queue receives the
                            // deletion.
                            driverLicence.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(driverLicence);

                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.TransportLicense, driverLicence);
                        }

                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        #endregion


        #endregion

        /// <summary>
        /// Updates the selected-count text under the licence grid. It falls back to the reset text
        /// when nothing is selected or no data is loaded yet.
        /// </summary>
        private void DataGridTransportLicences_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridTransportLicences.SelectedItem != null)
                {
                    DriverLicence driverLicence = (DriverLicence)DataGridTransportLicences.SelectedItem;

                    SetSelectedTextes(TextBlockSelectedAmountDriverLicenses, DataGridTransportLicences.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountDriverLicenses);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Opens the edit command only when the double-clicked element sits inside a DataGridRow.
        /// Double-clicking a column header or the empty area below the rows does nothing.
        /// </summary>
        private void DataGridTransportLicences_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.MouseDevice.DirectlyOver is FrameworkElement frameworkElement && IxriNo.Visuals.Controller.Extensions.FindAncestor<DataGridRow>(frameworkElement) != null)
                {
                    // The command reads the grid's current selection itself, so no parameter is
                    // passed.
                    CommandEditDriverLicence.Execute(null, null);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Replaces the licence grid's rows with the given list, or with a copy of the whole
        /// licence collection when list is null. Sort order and selection survive the replacement.
        /// </summary>
        private void RefreshDataGridTransportLicences(List<DriverLicence> list = null)
        {
            // Sort column, direction and selection are captured first, because assigning a new
            // ItemsSource drops the grid's sort description and selection.
            string currentSortColumn = DataGridFactory.GetDataGridSortColumn(DataGridTransportLicences);
            ListSortDirection currentSortDirection = DataGridFactory.GetDataGridSortDirection(DataGridTransportLicences);
            object selectedItem = DataGridTransportLicences.SelectedItem;
            DataGridTransportLicences.ItemsSource = list ?? _dataCollection.DriverLicenceCollection.ToList();
            DataGridTransportLicences.Items.Refresh();
            DataGridFactory.SortDataGrid(DataGridTransportLicences, currentSortColumn, currentSortDirection);

            // The previous item is reselected only if it is still in the new rows. For example,
            // after the selected licence is deleted it is no longer listed, so the grid ends with
            // no selection.
            if (DataGridTransportLicences.Items.Contains(selectedItem))
            {
                DataGridTransportLicences.SelectedItem = selectedItem;
            }
        }

        #region Filter Colum
        /// <summary>
        /// Attaches the search and reset handlers to the licence ribbon. Each call adds another
        /// subscription, so calling this twice makes each handler run twice.
        /// </summary>
        private void InitializeTransportLicenceFilter()
        {
            RibbonTransportLicences.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchTransportLicence_KeyDown;
            RibbonTransportLicences.ResetButton.Button.Click += ResetButton_TransportLicence_Click;
        }

        /// <summary>
        /// Runs the text search only on Return, so typing alone does not reload the grid.
        /// </summary>
        private void TextBoxSearchTransportLicence_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    if (e.Key == Key.Return)
                    {
                        // The filter result becomes the grid's ItemsSource. An empty search text
                        // is passed through to DriverLicenceSqlFilter unchanged.
                        RefreshDataGridTransportLicences(DriverLicenceSqlFilter.Filter(_dataCollection, RibbonTransportLicences.TextBoxSearchUserControl.TextBoxSearch.Text));
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Command form of the same search, so the ribbon search action and the Return key give the
        /// same result.
        /// </summary>
        private void SearchDriverLicenceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridTransportLicences(DriverLicenceSqlFilter.Filter(_dataCollection, RibbonTransportLicences.TextBoxSearchUserControl.TextBoxSearch.Text));
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Clears the search text under _lockFilter and reloads every grid with its full
        /// collection.
        /// </summary>
        private void ResetButton_TransportLicence_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;
                RibbonTransportLicences.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                _lockFilter = false;
                RefreshDataGridAll();
            }
            catch (Exception ex) { ex.Log(); }
        }
        #endregion


        #endregion

        #region TransportType

        #region Commands

        #region Commands Binding
        /// <summary>
        /// Creates a transport type in a modal dialog, then reloads all grids.
        /// </summary>
        private void CommandNewTransportTypeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTransportType.NewButton.IsEnabled)
                {
                    TransportTypeHandler transportTypeHandler = new TransportTypeHandler(_dataCollection) { Owner = _owner };
                    transportTypeHandler.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Same lock pattern as licence editing. The selection is captured before the try block so
        /// the finally block can release that exact object, and a lock held elsewhere opens the
        /// dialog read-only.
        /// </summary>
        private void CommandEditTransportTypeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen();
            TransportType transportType = (TransportType)DataGridTransportType.SelectedItem;
            bool hasLock = false;

            try
            {
                if (RibbonTransportType.EditButton.IsEnabled && transportType != null)
                {
                    TransportTypeHandler transportTypeHandler = new TransportTypeHandler(_dataCollection, transportType) { Owner = _owner };

                    // Another session holds the lock: the user may view but not change the
                    // transport type.
                    if (_syncLogDao.ObjectIsLocked(transportType))
                    {
                        transportTypeHandler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(transportType);
                        hasLock = true;
                    }

                    transportTypeHandler.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                // Releases only a lock taken above, even when the dialog or the refresh threw an
                // exception.
                if (hasLock) { _syncLogDao.ReleaseObject(transportType); }
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Duplicates the selected transport type through an unshown handler and then reloads the
        /// grids.
        /// </summary>
        private void CommandCopyTransportTypeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTransportType.CopyButton.IsEnabled && DataGridTransportType.SelectedItem != null)
                {
                    TransportType transportType = (TransportType)DataGridTransportType.SelectedItem;
                    TransportTypeHandler transportTypeHandler = new TransportTypeHandler(_dataCollection);

                    transportTypeHandler.Copy(transportType);
                    SplashScreenFactory.ShowSplashScreen();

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
        /// Deletes every selected transport type after one confirmation. References are removed by
        /// Hashcode, the item leaves the collection, is flagged IsDeleted, is queued in Storables
        /// and gets a history entry.
        /// </summary>
        private void CommandDeleteTransportTypeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTransportType.DeleteButton.IsEnabled && DataGridTransportType.SelectedItem != null)
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.TransportType.DisplayName) == MessageBoxResult.OK)
                    {
                        SplashScreenFactory.ShowSplashScreen();

                        // SelectedItems belongs to the grid's own list, so removals from
                        // TransportTypeCollection inside the loop do not shift the indices.
                        for (int i = 0; i < DataGridTransportType.SelectedItems.Count; i++)
                        {
                            TransportType transportType = (TransportType)DataGridTransportType.SelectedItems[i];
                            _dataCollection.RemoveReferencesForTransportType(transportType.Hashcode);
                            _dataCollection.TransportTypeCollection.Remove(transportType);

                            transportType.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(transportType);

                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.TransportType, transportType);
                        }

                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        #endregion


        #endregion

        /// <summary>
        /// Shows the number of selected transport types, or resets the text when there is no
        /// selection or no data yet.
        /// </summary>
        private void DataGridTransportType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridTransportType.SelectedItem != null)
                {
                    TransportType transportType = (TransportType)DataGridTransportType.SelectedItem;

                    SetSelectedTextes(TextBlockSelectedAmountTransportType, DataGridTransportType.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountTransportType);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Reacts only to double-clicks that land inside a data row, then opens the selected
        /// transport type for editing.
        /// </summary>
        private void DataGridTransportType_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.MouseDevice.DirectlyOver is FrameworkElement frameworkElement && IxriNo.Visuals.Controller.Extensions.FindAncestor<DataGridRow>(frameworkElement) != null)
                {
                    CommandEditTransportType.Execute(null, null);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Rebuilds the transport type grid from a filter result, or from a copy of the full
        /// collection when list is null. The previous sort is restored, and the previous selection
        /// is kept only if that item is still listed.
        /// </summary>
        private void RefreshDataGridTransportType(List<TransportType> list = null)
        {
            string currentSortColumn = DataGridFactory.GetDataGridSortColumn(DataGridTransportType);
            ListSortDirection currentSortDirection = DataGridFactory.GetDataGridSortDirection(DataGridTransportType);
            object selectedItem = DataGridTransportType.SelectedItem;
            DataGridTransportType.ItemsSource = list ?? _dataCollection.TransportTypeCollection.ToList();
            DataGridTransportType.Items.Refresh();
            DataGridFactory.SortDataGrid(DataGridTransportType, currentSortColumn, currentSortDirection);
            if (DataGridTransportType.Items.Contains(selectedItem))
            {
                DataGridTransportType.SelectedItem = selectedItem;
            }
        }

        #region Filter Colum
        /// <summary>
        /// Subscribes the transport type ribbon's search box and reset button. Each call adds
        /// another subscription.
        /// </summary>
        private void InitializeTransportTypeFilter()
        {
            RibbonTransportType.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchTransportType_KeyDown;
            RibbonTransportType.ResetButton.Button.Click += ResetButton_TransportType_Click;
        }

        /// <summary>
        /// Only the Return key triggers a transport type search. Other keys leave the grid as it
        /// is.
        /// </summary>
        private void TextBoxSearchTransportType_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    if (e.Key == Key.Return)
                    {
                        RefreshDataGridTransportType(TransportTypeSqlFilter.Filter(_dataCollection, RibbonTransportType.TextBoxSearchUserControl.TextBoxSearch.Text));
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Command path for the transport type search. It shares the filter call with the
        /// Return-key handler.
        /// </summary>
        private void SearchTransportTypeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridTransportType(TransportTypeSqlFilter.Filter(_dataCollection, RibbonTransportType.TextBoxSearchUserControl.TextBoxSearch.Text));
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Empties the transport type search box with the filter lock held, then reloads all grids
        /// unfiltered.
        /// </summary>
        private void ResetButton_TransportType_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;
                RibbonTransportType.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                _lockFilter = false;
                RefreshDataGridAll();
            }
            catch (Exception ex) { ex.Log(); }
        }
        #endregion

        #endregion

        #region Shipping

        #region Commands
        /// <summary>
        /// Creates a shipping in a modal ShippingHandler and refreshes all grids after it closes.
        /// </summary>
        private void CommandNewShippingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonShipping.NewButton.IsEnabled)
                {
                    Window shippingWindow = new ShippingHandler(_dataCollection) { Owner = _owner };
                    shippingWindow.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Opens the selected shipping for editing. A free shipping is locked while the dialog is
        /// open, and one already locked elsewhere is opened read-only with the translated notice.
        /// </summary>
        private void CommandEditShippingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen();
            Shipping shipping = (Shipping)DataGridShipping.SelectedItem;
            bool hasLock = false;

            try
            {
                if (RibbonShipping.EditButton.IsEnabled && shipping != null)
                {
                    ShippingHandler shippingWindow = new ShippingHandler(_dataCollection, shipping) { Owner = _owner };

                    if (_syncLogDao.ObjectIsLocked(shipping))
                    {
                        shippingWindow.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        _syncLogDao.LockObject(shipping);
                        hasLock = true;
                    }
                    shippingWindow.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                // The lock is released in finally so it is freed even if the dialog or the refresh
                // throws.
                if (hasLock) { _syncLogDao.ReleaseObject(shipping); }
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Duplicates the selected shipping without showing a dialog. The splash screen shows the
        /// translated duplicate message while Copy runs.
        /// </summary>
        private void CommandCopyShippingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonShipping.CopyButton.IsEnabled && DataGridShipping.SelectedItem != null)
                {
                    Shipping shipping = (Shipping)DataGridShipping.SelectedItem;
                    ShippingHandler shippingWindow = new ShippingHandler(_dataCollection);
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate"));

                    shippingWindow.Copy(shipping);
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
        /// Makes the selected shipping the default in IxriNoSettings and persists that through
        /// UpdateDefaultShipping. Only the shipping grid is refreshed, since no other grid's data
        /// changes.
        /// </summary>
        private void CommandSetDefaultShippingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridShipping.SelectedItem != null)
                {
                    var shipping = (Shipping)DataGridShipping.SelectedItem;
                    // The setting must be assigned before UpdateDefaultShipping is called, because
                    // the update call takes no argument.
                    _dataCollection.IxriNoSettings.DefaultShipping = shipping;
                    _dataCollection.IxriNoSettings.UpdateDefaultShipping();

                    RefreshDataGridShipping();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Deletes every selected shipping after one confirmation, with the translated delete
        /// message on the splash screen. Each shipping leaves ShippingCollection, is flagged
        /// IsDeleted, is queued in Storables and is recorded in history.
        /// </summary>
        private void CommandDeleteShippingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonShipping.DeleteButton.IsEnabled && DataGridShipping.SelectedItem != null)
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Shipping.DisplayName) == MessageBoxResult.OK)
                    {
                        SplashScreenFactory.ShowSplashScreen();

                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDelete"));

                        // The grid holds its own list, so SelectedItems is unchanged by the
                        // collection removals until RefreshDataGridAll rebuilds the rows.
                        for (int i = 0; i < DataGridShipping.SelectedItems.Count; i++)
                        {
                            Shipping shipping = (Shipping)DataGridShipping.SelectedItems[i];
                            _dataCollection.ShippingCollection.Remove(shipping);

                            shipping.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(shipping);

                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Shipping, shipping);
                        }

                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }
        #endregion

        /// <summary>
        /// Keeps the shipping selection counter in step with the grid, and resets it when nothing
        /// is selected or no data is loaded.
        /// </summary>
        private void DataGridShipping_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridShipping.SelectedItem != null)
                {
                    SetSelectedTextes(TextBlockSelectedAmountShipping, DataGridShipping.SelectedItems.Count);
                }
                else
                {
                    ResetSelectedTextes(TextBlockSelectedAmountShipping);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// A double-click opens the shipping editor only when it lands inside a data row. Clicks on
        /// headers or on blank space are ignored.
        /// </summary>
        private void DataGridShipping_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.MouseDevice.DirectlyOver is FrameworkElement frameworkElement && IxriNo.Visuals.Controller.Extensions.FindAncestor<DataGridRow>(frameworkElement) != null)
                {
                    CommandEditShipping.Execute(null, null);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }
        #endregion
    }
}
