/*
 * Runs the transport tab of the resources control: ribbon commands, a data grid and sidebar panels
 * for transports, backed by the shared _dataCollection and the owner window _owner. Most commands
 * read the current grid selection, open a handler window for the work, write history entries for
 * what was exported, created or deleted, and then call RefreshDataGridAll. Every filter handler
 * rebuilds the same query from the ribbon's search box, combo boxes, date picker and hide-archived
 * checkbox through TransportSqlFilter.Filter, and hands the result to RefreshDataGridTransport.
 * InitializeTransportFilter must run before the filters work, because it fills their lists and
 * wires their events. The _lockFilter flag lets a reset clear several filter controls without
 * querying once per control.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Sidebar;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.Visuals.Resources;
using System;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System.Collections.Generic;

namespace CyraRex
{
    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Opens the selected transport in a modal editor under a sync lock. If _syncLogDao reports
        /// the object already locked, the editor opens read-only with a translated notice.
        /// Otherwise this method takes the lock itself and records that in locked, so the finally
        /// block releases only a lock it acquired. The transport is read before the guard, so with
        /// nothing selected it is null and the guard skips the whole body.
        /// </summary>
        private void CommandEditTransportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The splash is stopped in the finally block, so it closes even when the handler or
            // the dialog throws.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLongloadNothingToCancel);
            var transport = (Transport)DataGridTransport.SelectedItem;
            var locked = false;
            try
            {
                // Double-clicking a row also invokes this command, so the ribbon button state and
                // the selection are checked again here rather than relied on.
                if (RibbonTransport.EditButton.IsEnabled && DataGridTransport.SelectedItem != null)
                {
                    var handler = new Handler.TransportHandler(_dataCollection, transport);
                    handler.Owner = _owner;

                    if (_syncLogDao.ObjectIsLocked(transport))
                    {
                        handler.EnableReadOnlyForm(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
                    }
                    else
                    {
                        // The lock is taken before ShowDialog and held until the dialog closes,
                        // because the finally block runs only after the modal call returns.
                        _syncLogDao.LockObject(transport, null);
                        locked = true;
                    }

                    handler.ShowDialog();
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Releasing only when locked is true leaves a lock held by someone else untouched
                // after a read-only view.
                if (locked) { _syncLogDao.ReleaseObject(transport); }
                SplashScreenFactory.StopSplashScreen(true, null);
            }
        }

        /// <summary>
        /// Duplicates the single primary SelectedItem through a TransportHandler built without a
        /// transport. Other rows in a multi-selection are ignored, and the grid is refreshed so the
        /// copy shows up.
        /// </summary>
        private void CommandCopyTransportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTransport.CopyButton.IsEnabled && DataGridTransport.SelectedItem != null)
                {
                    var transport = (Transport)DataGridTransport.SelectedItem;
                    var handler = new Handler.TransportHandler(_dataCollection);
                    handler.Copy(transport);

                    RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Deletes every selected transport after one confirmation for the whole batch. Each object
        /// is removed from the in-memory TransportCollection, flagged IsDeleted, and queued in
        /// Storables. A deletion history entry is written for each one, and the grid is refreshed
        /// once after the loop.
        /// </summary>
        private void CommandDeleteTransportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTransport.DeleteButton.IsEnabled && DataGridTransport.SelectedItem != null)
                {
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Transport.DisplayName) == MessageBoxResult.OK)
                    {
                        for (int i = 0; i < DataGridTransport.SelectedItems.Count; i++)
                        {
                            Transport transport = (Transport)DataGridTransport.SelectedItems[i];
                            _dataCollection.TransportCollection.Remove(transport);
                            // The object is not simply dropped. It is flagged and enqueued, so the
                            // storable queue carries the deletion onward.
                            transport.IsDeleted = true;
                            _dataCollection.Storables.Enqueue(transport);
                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Transport, transport);
                        }
                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens a non-modal employment overview for all selected transports, and needs at least
        /// one selected row. The handler is built inside its own try/finally so the loading splash
        /// closes even if the constructor throws. In that case the exception reaches the outer
        /// catch and nothing is shown.
        /// </summary>
        private void CommandShowEmploymentTransportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTransport.ButtonEmployment.IsEnabled && DataGridTransport.SelectedItems != null && DataGridTransport.SelectedItems.Count > 0)
                {
                    Handler.EmploymentOverviewHandler handler = null;
                    try
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.DefaultLongloadNothingToCancel);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                        handler = new Handler.EmploymentOverviewHandler(_dataCollection, DataGridTransport.SelectedItems.Cast<Transport>().ToList());
                    }
                    finally
                    {
                        SplashScreenFactory.StopSplashScreen(false, null);
                    }

                    if (handler != null)
                    {
                        // The overview opens on the next-14-days period instead of its own
                        // default.
                        handler.PersonHandlerEmploymentUserControl.ComboBoxPeriod.SelectedItem = SpecialDateRelativeToToday.Next14Days;

                        handler.Owner = _owner;

                        // Show rather than ShowDialog, so this method returns while the overview
                        // stays open.
                        handler.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Archives the primary selected transport after an OK/Cancel confirmation. Only
        /// SelectedItem is passed, not the whole selection. Both the article tab (through the
        /// ITabManager from Di) and this tab are refreshed afterwards.
        /// </summary>
        private void CommandArchiveTransportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridTransport.SelectedItem != null)
                {
                    if (PopupControls.OkCancelDialogue(_owner, DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveTransportArticle"), _dataCollection.Configuration.TranslationCollection.GetTranslation("Transport")) == MessageBoxResult.OK)
                    {
                        TransportController.ArchiveTransport(DataGridTransport.SelectedItem as Transport);
                        Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Article);
                        RefreshDataGridAll();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Unarchives the primary selected transport without asking for confirmation, then
        /// refreshes the grid.
        /// </summary>
        private void CommandUnarchiveTransportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridTransport.SelectedItem != null)
                {
                    TransportController.UnarchiveTransport(DataGridTransport.SelectedItem as Transport);
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Shared path for PDF export and printing. The callers pass index 0 for PDF and 1 for
        /// printout, and showOptions picks between the options dialog and a direct export. Example:
        /// F8 calls this with (1, false), so it prints at once to the last used transport printer,
        /// or to the system default printer. After the run, the background checkbox is saved into
        /// the configuration setting for the chosen mode. History entries are written only when the
        /// handler reports Saved.
        /// </summary>
        private void CommandExportPrintPdfTransportExecuted(int pdfPrintSelectorSelectedIndex, bool showOptions)
        {
            try
            {
                if (RibbonTransport.ExportPDFButton.IsEnabled && DataGridTransport.SelectedItem != null)
                {
                    List<IExportable> tranports = new List<IExportable>();
                    // Every selected row is collected, not just the primary one, so the output
                    // covers the whole multi-selection.
                    foreach (var item in DataGridTransport.SelectedItems) { tranports.Add((Transport)item); }

                    var showBackground = GetShowBackgroundTransport(pdfPrintSelectorSelectedIndex);

                    // The boolean computed from index == 1 tells the handler it is in printout
                    // mode rather than PDF mode.
                    var handler = new PdfHandler(_dataCollection, _owner, tranports, pdfPrintSelectorSelectedIndex == 1, true, showBackground, ExportType.Pdf, true, true);
                    // If the handler did not finish initializing, nothing further runs and no
                    // configuration or history is changed.
                    if (handler.FullyInitialized)
                    {
                        handler.Owner = _owner;
                        handler.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;

                        // An empty or null stored printer falls back to the default printer, which
                        // a new PrinterSettings reports.
                        if (!string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrinterTransport))
                        {
                            handler.PrinterName = _dataCollection.Configuration.LastUsedPrinterTransport;
                        }
                        else
                        {
                            var settings = new PrinterSettings();
                            handler.PrinterName = settings.PrinterName;
                        }

                        if (showOptions)
                        {
                            handler.ShowDialog();
                        }
                        else
                        {
                            handler.ShowOptions = false;
                            handler.DoExport();
                        }

                        if (pdfPrintSelectorSelectedIndex == 0)
                        {
                            // IsChecked.Value requires the checkbox to hold true or false. A null
                            // state would throw, and the catch below would log it.
                            _dataCollection.Configuration.ShowBackgroundImageOnPdfTransport = handler.CheckboxPrintBackground.IsChecked.Value;
                        }
                        else
                        {
                            _dataCollection.Configuration.ShowBackgroundImageOnPrintoutTransport = handler.CheckboxPrintBackground.IsChecked.Value;
                            // The printer is remembered only in print mode and only when
                            // non-empty, so an empty name never overwrites the stored choice.
                            if (!string.IsNullOrEmpty(handler.PrinterName))
                            {
                                _dataCollection.Configuration.LastUsedPrinterTransport = handler.PrinterName;
                            }
                        }

                        // History is written per selected row with the final argument true. The
                        // CSV/Excel path passes false.
                        if (handler.Saved)
                        {
                            for (int i = 0; i < DataGridTransport.SelectedItems.Count; i++)
                            {
                                HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.Transport, (Transport)DataGridTransport.SelectedItems[i], true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Picks the stored background preference for the output mode: index 0 reads the PDF
        /// setting, and any other index (1 from the print callers) reads the printout setting.
        /// </summary>
        private bool GetShowBackgroundTransport(int pdfPrintSelectorSelectedIndex)
        {
            bool showBackground = false;
            if (pdfPrintSelectorSelectedIndex == 0)
            {
                showBackground = _dataCollection.Configuration.ShowBackgroundImageOnPdfTransport;
            }
            else
            {
                showBackground = _dataCollection.Configuration.ShowBackgroundImageOnPrintoutTransport;
            }
            return showBackground;
        }

        /// <summary>
        /// Printout with the options dialog (index 1, showOptions true).
        /// </summary>
        private void CommandExportPrintTransportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CommandExportPrintPdfTransportExecuted(1, true);
        }

        /// <summary>
        /// Printout without the dialog (index 1, showOptions false), also reached through the F8
        /// key in the grid.
        /// </summary>
        private void CommandPrintTransportShortExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CommandExportPrintPdfTransportExecuted(1, false);
        }

        /// <summary>
        /// PDF export with the options dialog (index 0, showOptions true).
        /// </summary>
        private void CommandExportPdfTransportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CommandExportPrintPdfTransportExecuted(0, true);
        }

        /// <summary>
        /// CSV export of the selection, gated on the ribbon's CSV export button and a non-null
        /// selection.
        /// </summary>
        private void CommandExportCsvTransportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTransport.ExportCSVButton.IsEnabled && DataGridTransport.SelectedItem != null)
                {
                    ExportTransportExecuted(false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Excel export runs through the same helper as CSV with isExcelMode true, and is gated on
        /// the same ExportCSVButton state.
        /// </summary>
        private void CommandExportExcelTransportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTransport.ExportCSVButton.IsEnabled && DataGridTransport.SelectedItem != null)
                {
                    ExportTransportExecuted(true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Collects all selected transports and opens the CSV/Excel dialog modally in the requested
        /// mode. Both modes receive the same arguments. After the dialog closes, an export history
        /// entry is written for each selected row, but only if the dialog reports Saved.
        /// </summary>
        private void ExportTransportExecuted(bool isExcelMode)
        {
            List<IExportable> export = new List<IExportable>();
            foreach (var item in DataGridTransport.SelectedItems) { export.Add((Transport)item); }

            var csvAndExcelHandler = new CSVAndExcelHandler();
            if (isExcelMode)
            {
                csvAndExcelHandler.InitializeExcelMode(_dataCollection, export, null, null, true, false);
            }
            else
            {
                csvAndExcelHandler.InitializeCsvMode(_dataCollection, export, null, null, true, false);
            }

            csvAndExcelHandler.Owner = _owner;
            csvAndExcelHandler.ShowDialog();

            if (csvAndExcelHandler.Saved)
            {
                for (int i = 0; i < DataGridTransport.SelectedItems.Count; i++)
                {
                    HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.Transport, (Transport)DataGridTransport.SelectedItems[i], false);
                }
            }
        }

        /// <summary>
        /// Imports transports from CSV using the importable properties that Transport declares. It
        /// does not depend on the grid selection. A creation history entry is written for each
        /// imported object only when the import was saved, but the grid is refreshed in both cases.
        /// </summary>
        private void CommandImportCsvTransportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (RibbonTransport.ImportCSVButton.IsEnabled)
                {
                    var handler = new CsvImportHandler(_dataCollection, typeof(Transport), Transport.ImportableProperties);

                    handler.Owner = _owner;
                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        for (int i = 0; i < handler.Importer.ImportedObjects.Count; i++)
                        {
                            HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Transport, (Transport)handler.Importer.ImportedObjects[i]);
                        }
                    }
                    RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Re-queries when the hide-archived checkbox is clicked. It reads the new state from the
        /// sender's IsChecked.Value, while the other filter handlers read the ribbon checkbox with
        /// a false default. It does not consult _lockFilter.
        /// </summary>
        private void Ribbon_CheckBoxHideArchivedTransportChanged(object sender, System.EventArgs e)
        {
            try
            {
                // The single date from the availability picker is passed as both date arguments of
                // GetWorkingDayFromDateTime, and the result filters by availability on that day.
                // The current user's warehouses further restrict the results.
                RefreshDataGridTransport(TransportSqlFilter.Filter(_dataCollection,
                    RibbonTransport.TextBoxSearchUserControl.TextBoxSearch.Text,
                    (TransportType)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterTransportType),
                    (DriverLicence)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterDriverLicence),
                    WorkingDay.GetWorkingDayFromDateTime(_dataCollection.Configuration, _dataCollection.Client, RibbonTransport.DatePickerFilterAvailable.SelectedDate, RibbonTransport.DatePickerFilterAvailable.SelectedDate),
                    (AvailableStatus)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterAvailable),
                    _dataCollection.CurrentUser.Warehouses,
                    ((CheckBox)sender).IsChecked.Value));
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Fills the detail sidebars (images, documents, notices, general details, processes) from
        /// the primary selected transport, and updates the selected-count text. The archive and
        /// unarchive buttons follow the archived state of that one primary item. With no selection,
        /// or before _dataCollection is set, the general, image, document and notice panels and the
        /// count text are reset.
        /// </summary>
        private void DataGridTransport_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_dataCollection != null && DataGridTransport.SelectedItem != null)
                {
                    Transport transport = (Transport)DataGridTransport.SelectedItem;

                    //set sidebar content
                    TransportImagesSidebarDetails.RenderExpanderContentDetails(_dataCollection, transport.Images);
                    TransportDocumentsSidebarDetails.RenderExpanderContentDetails(_dataCollection, transport.Documents);
                    TransportNoticesSidebarDetails.RenderExpanderContentDetails(_dataCollection, transport.Notices);
                    TransportSidebarDetails.RenderExpanderContentDetails(_dataCollection, transport);
                    TransportProcessesSidebarDetails.RenderExpanderContentDetails(_owner, _dataCollection, transport);

                    SetSelectedTextes(TextBlockSelectedAmountTransport, DataGridTransport.SelectedItems.Count);
                    showTransportButtonArchivedOrUnarchived(transport.IsArchived);
                }
                else
                {
                    TransportSidebarDetails.ResetExpanderContentDetails();
                    TransportImagesSidebarDetails.ResetExpanderContentDetails();
                    TransportDocumentsSidebarDetails.ResetExpanderContentDetails();
                    TransportNoticesSidebarDetails.ResetExpanderContentDetails();
                    ResetSelectedTextes(TextBlockSelectedAmountTransport);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Exactly one of the two ribbon buttons is visible: Archive for an active transport,
        /// Unarchive for an archived one.
        /// </summary>
        private void showTransportButtonArchivedOrUnarchived(bool isArchived)
        {
            RibbonTransport.ArchiveButton.Visibility = isArchived ? Visibility.Collapsed : Visibility.Visible;
            RibbonTransport.UnarchiveButton.Visibility = isArchived ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Opens the editor only when the double-click lands inside a DataGridRow. Clicks on
        /// headers or on empty grid space find no ancestor row and do nothing.
        /// </summary>
        private void DataGridTransport_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var originalObject = e.MouseDevice.DirectlyOver;
                if (originalObject != null && originalObject is FrameworkElement)
                {
                    var dependencyObject = originalObject as FrameworkElement;
                    var row = dependencyObject.FindAncestor<DataGridRow>();
                    if (row != null)
                    {
                        // A null target makes the routed command use the element with keyboard
                        // focus, so the command bindings and CanExecute of this control apply.
                        CommandEditTransport.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Replaces the grid's items while keeping the user's sort and, where possible, the
        /// selection, both of which a new ItemsSource would otherwise lose. Calling with no
        /// argument passes null and empties the grid. Example: if the selected transport is no
        /// longer in the filtered list, Contains is false, so neither the selection nor the archive
        /// button state is restored, and only the sort is reapplied.
        /// </summary>
        private void RefreshDataGridTransport(List<Transport> list = null)
        {
            var property = DataGridFactory.GetDataGridSortColumn(DataGridTransport);
            var dir = DataGridFactory.GetDataGridSortDirection(DataGridTransport);

            var selectedItem = DataGridTransport.SelectedItem;
            DataGridTransport.ItemsSource = list;
            DataGridTransport.Items.Refresh();

            if (DataGridTransport.Items.Contains(selectedItem))
            {
                DataGridTransport.SelectedItem = selectedItem;
                showTransportButtonArchivedOrUnarchived(((Transport)selectedItem).IsArchived);
            }

            DataGridFactory.SortDataGrid(DataGridTransport, property, dir);
        }

        private void DataGridTransport_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // F8 in the grid triggers the quick printout without the options dialog.
                if (e.Key == Key.F8)
                {
                    CommandPrintTransportShort.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Fills the filter combo boxes: availability statuses from the configuration, and driver
        /// licences and transport types sorted by Name, each wrapped by CreateNullableSource. The
        /// two collection-backed combos are set to null before they get a new source, and the date
        /// filter is cleared.
        /// </summary>
        private void FillTransportFilter()
        {
            RibbonTransport.ComboBoxFilterAvailable.ItemsSource = ComboBoxController.CreateNullableSource(AvailableStatus.GetStatuses(_dataCollection.Configuration));
            RibbonTransport.ComboBoxFilterDriverLicence.ItemsSource = null;
            RibbonTransport.ComboBoxFilterDriverLicence.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.DriverLicenceCollection.OrderBy(dl => dl.Name));
            RibbonTransport.ComboBoxFilterTransportType.ItemsSource = null;
            RibbonTransport.ComboBoxFilterTransportType.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.TransportTypeCollection.OrderBy(dl => dl.Name));
            RibbonTransport.DatePickerFilterAvailable.SelectedDate = null;
        }

        /// <summary>
        /// Fills the filters and subscribes their events. Because += adds a new subscription each
        /// time, calling this more than once would make every filter change run the query more than
        /// once. The availability combo and the date picker reuse the transport-type handler, since
        /// every handler rebuilds the query from all filters anyway.
        /// </summary>
        private void InitializeTransportFilter()
        {
            FillTransportFilter();

            RibbonTransport.CheckBoxFilterHideClosed.Click += Ribbon_CheckBoxHideArchivedTransportChanged;
            RibbonTransport.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchTransport_KeyDown;
            RibbonTransport.ComboBoxFilterDriverLicence.SelectionChanged += ComboBoxFilterDriverLicence_Transport_SelectionChanged;
            RibbonTransport.ComboBoxFilterTransportType.SelectionChanged += ComboBoxFilterTransportType_Transport_SelectionChanged;
            RibbonTransport.ComboBoxFilterAvailable.SelectionChanged += ComboBoxFilterTransportType_Transport_SelectionChanged;
            RibbonTransport.DatePickerFilterAvailable.SelectedDateChanged += ComboBoxFilterTransportType_Transport_SelectionChanged;
            RibbonTransport.ResetButton.Button.Click += ResetButton_Transport_Click;
        }

        /// <summary>
        /// The search box queries only on Enter, not on each keystroke. It also skips the query
        /// while _dataCollection is still null.
        /// </summary>
        private void TextBoxSearchTransport_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null && e.Key == Key.Return)
                {
                    RefreshDataGridTransport(TransportSqlFilter.Filter(_dataCollection,
                        RibbonTransport.TextBoxSearchUserControl.TextBoxSearch.Text,
                        (TransportType)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterTransportType),
                        (DriverLicence)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterDriverLicence),
                       WorkingDay.GetWorkingDayFromDateTime(_dataCollection.Configuration, _dataCollection.Client, RibbonTransport.DatePickerFilterAvailable.SelectedDate, RibbonTransport.DatePickerFilterAvailable.SelectedDate),
                       (AvailableStatus)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterAvailable),
                        _dataCollection.CurrentUser.Warehouses,
                        RibbonTransport.CheckBoxFilterHideClosed.IsChecked.GetValueOrDefault(false)));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Search command handler that runs the same full query as the other filter handlers. It is
        /// guarded only by _dataCollection being set, not by _lockFilter.
        /// </summary>
        private void SearchTransportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    RefreshDataGridTransport(TransportSqlFilter.Filter(_dataCollection,
                        RibbonTransport.TextBoxSearchUserControl.TextBoxSearch.Text,
                        (TransportType)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterTransportType),
                        (DriverLicence)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterDriverLicence),
                       WorkingDay.GetWorkingDayFromDateTime(_dataCollection.Configuration, _dataCollection.Client, RibbonTransport.DatePickerFilterAvailable.SelectedDate, RibbonTransport.DatePickerFilterAvailable.SelectedDate),
                       (AvailableStatus)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterAvailable),
                        _dataCollection.CurrentUser.Warehouses,
                        RibbonTransport.CheckBoxFilterHideClosed.IsChecked.GetValueOrDefault(false)));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ComboBoxFilterDriverLicence_Transport_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // While ResetButton_Transport_Click clears the filters, _lockFilter is true, so
                // this selection change does not trigger its own query.
                if (!_lockFilter)
                {
                    RefreshDataGridTransport(TransportSqlFilter.Filter(_dataCollection,
                        RibbonTransport.TextBoxSearchUserControl.TextBoxSearch.Text,
                        (TransportType)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterTransportType),
                        (DriverLicence)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterDriverLicence),
                        WorkingDay.GetWorkingDayFromDateTime(_dataCollection.Configuration, _dataCollection.Client, RibbonTransport.DatePickerFilterAvailable.SelectedDate, RibbonTransport.DatePickerFilterAvailable.SelectedDate),
                       (AvailableStatus)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterAvailable),
                        _dataCollection.CurrentUser.Warehouses,
                        RibbonTransport.CheckBoxFilterHideClosed.IsChecked.GetValueOrDefault(false)));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Shared handler for the transport-type combo, the availability combo and the date picker,
        /// so a change to any of them re-runs the full query unless _lockFilter is set.
        /// </summary>
        private void ComboBoxFilterTransportType_Transport_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_lockFilter)
                {
                    RefreshDataGridTransport(TransportSqlFilter.Filter(_dataCollection,
                        RibbonTransport.TextBoxSearchUserControl.TextBoxSearch.Text,
                        (TransportType)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterTransportType),
                        (DriverLicence)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterDriverLicence),
                        WorkingDay.GetWorkingDayFromDateTime(_dataCollection.Configuration, _dataCollection.Client, RibbonTransport.DatePickerFilterAvailable.SelectedDate, RibbonTransport.DatePickerFilterAvailable.SelectedDate),
                       (AvailableStatus)ComboBoxController.GetSelectedComboBoxItem(RibbonTransport.ComboBoxFilterAvailable),
                        _dataCollection.CurrentUser.Warehouses,
                        RibbonTransport.CheckBoxFilterHideClosed.IsChecked.GetValueOrDefault(false)));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clears the availability, driver licence and transport type combos, the date and the
        /// search text, then refreshes once. _lockFilter is true during the clearing, so the combo
        /// and date handlers fired by each change skip their queries; without it, one reset would
        /// run up to four filter queries. The hide-archived checkbox is not reset.
        /// </summary>
        private void ResetButton_Transport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _lockFilter = true;
                RibbonTransport.ComboBoxFilterAvailable.SelectedItem = null;
                RibbonTransport.ComboBoxFilterDriverLicence.SelectedItem = null;
                RibbonTransport.ComboBoxFilterTransportType.SelectedItem = null;
                RibbonTransport.DatePickerFilterAvailable.SelectedDate = null;
                RibbonTransport.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                _lockFilter = false;
                RefreshDataGridAll();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
