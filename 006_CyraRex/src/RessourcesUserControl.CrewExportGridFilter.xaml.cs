/*
 * Runs the crew tab of the resources control: ribbon commands, grid events, filtering and grid
 * refresh for crew records. Command handlers act on the rows selected in DataGridCrew. They
 * archive or unarchive them, hand them to PDF/print, CSV/Excel or deployment export dialogs, or
 * import new crew from CSV. After a confirmed export or import, a history entry is written for
 * each crew that has HistoryEnabled. Each filter handler rebuilds the same CrewSqlFilter.Filter
 * call from the current ribbon controls and passes the result to RefreshDataGridCrew. That method
 * swaps the grid source while keeping the sort order and, when possible, the selection.
 */
using Hardcodet.Wpf.TaskbarNotification;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Import;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Webservice;
using IxriNo.DataWarehouse.Webservice.Models;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyraRex.Ribbon;
using CyraRex.Sidebar;

namespace CyraRex
{
    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder
    {
        #region Commands Crew (22)
        /// <summary>
        /// Archives the selected crew after the user confirms, then refreshes both the article tab
        /// and every grid of this control.
        /// </summary>
        private void CommandArchiveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The && short-circuits, so the confirmation dialog only appears when a row is
                // selected; only the single SelectedItem is archived, even with several rows
                // selected.
                if( DataGridCrew.SelectedItem != null && PopupControls.OkCancelDialogue(_owner, DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveCrewArticle"), _dataCollection.Configuration.TranslationCollection.GetTranslation("Crew")) == MessageBoxResult.OK )
                {
                    // SelectedItem is cast with as, so a non-Crew item reaches ArchiveCrew as
                    // null.
                    PersonController.ArchiveCrew(DataGridCrew.SelectedItem as Crew);
                    Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Article);
                    RefreshDataGridAll();
                }
            }
            catch( Exception exception )
            {
                exception.Log();
            }
        }
        /// <summary>
        /// Unlike archiving, unarchiving asks for no confirmation and refreshes only this control's
        /// grids.
        /// </summary>
        private void CommandUnarchiveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if( DataGridCrew.SelectedItem != null )
                {
                    PersonController.UnarchiveCrew(DataGridCrew.SelectedItem as Crew);
                    RefreshDataGridAll();
                }
            }
            catch( Exception exception )
            {
                exception.Log();
            }
        }
        /// <summary>
        /// Shared body of the print and PDF commands. Index 0 means PDF export and index 1 means
        /// printout; showOptions chooses between opening the dialog and exporting straight away.
        /// </summary>
        private void CommandExportPrintPdfCrewExecuted( int pdfPrintSelectorSelectedIndex, bool showOptions )
        {
            try
            {
                // Does nothing when the ribbon's PDF button is disabled, so keyboard shortcuts
                // such as F8 respect the same enabled state as the button.
                if( RibbonCrew.ExportPDFButton.IsEnabled && DataGridCrew.SelectedItem != null )
                {
                    List<IExportable> exportables = new List<IExportable>();
                    // All selected rows are exported, not just SelectedItem; each one is cast to
                    // Crew.
                    foreach( Crew item in DataGridCrew.SelectedItems )
                    {
                        exportables.Add(item);
                    }
                    // The background-image default is read per mode, so PDF and printout keep
                    // separate remembered choices.
                    bool showBackground = GetShowBackgroundCrew(pdfPrintSelectorSelectedIndex);
                    // The third argument is true only for index 1, the printout mode.
                    PdfHandler pdfHandler = new PdfHandler(_dataCollection, _owner, exportables, pdfPrintSelectorSelectedIndex == 1, true, showBackground, ExportType.Pdf, true, true);
                    // A handler that failed to initialize is abandoned before any setting or
                    // history is touched.
                    if( !pdfHandler.FullyInitialized ) return;
                    pdfHandler.Owner = _owner;
                    pdfHandler.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;
                    // A remembered crew printer wins. Otherwise a new PrinterSettings object
                    // supplies the system default printer name.
                    if( !string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrinterCrew) )
                    {
                        pdfHandler.PrinterName = _dataCollection.Configuration.LastUsedPrinterCrew;
                    }
                    else
                    {
                        System.Drawing.Printing.PrinterSettings printerSettings = new System.Drawing.Printing.PrinterSettings();
                        pdfHandler.PrinterName = printerSettings.PrinterName;
                    }
                    // With showOptions false, as on the short print command, the export runs at
                    // once with the preselected printer and background setting.
                    if( showOptions )
                    {
                        pdfHandler.ShowDialog();
                    }
                    else
                    {
                        pdfHandler.ShowOptions = false;
                        pdfHandler.DoExport();
                    }
                    // The background checkbox state is written back to the setting for the active
                    // mode, so the next run starts with it. The printer name is remembered only
                    // for printouts.
                    if( pdfPrintSelectorSelectedIndex == 0 )
                    {
                        _dataCollection.Configuration.ShowBackgroundImageOnPdfCrew = pdfHandler.CheckboxPrintBackground.IsChecked.Value;
                    }
                    else
                    {
                        _dataCollection.Configuration.ShowBackgroundImageOnPrintoutCrew = pdfHandler.CheckboxPrintBackground.IsChecked.Value;
                        if( !string.IsNullOrEmpty(pdfHandler.PrinterName) )
                        {
                            _dataCollection.Configuration.LastUsedPrinterCrew = pdfHandler.PrinterName;
                        }
                    }
                    // History is written only when the handler reports Saved. Crew with
                    // HistoryEnabled false are skipped, and the last argument here is true, while
                    // the CSV/Excel path passes false.
                    if( pdfHandler.Saved )
                    {
                        for( int i = 0; i < DataGridCrew.SelectedItems.Count; i++ )
                        {
                            if( ((Crew) DataGridCrew.SelectedItems [ i ]).HistoryEnabled )
                            {
                                HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.Crew, (Crew) DataGridCrew.SelectedItems [ i ], true);
                            }
                        }
                    }
                }
            }
            catch( Exception exception )
            {
                exception.Log();
            }
        }
        /// <summary>
        /// Returns the stored background flag for the mode. Index 0 reads the PDF setting, and any
        /// other index, including 1, reads the printout setting.
        /// </summary>
        private bool GetShowBackgroundCrew( int pdfPrintSelectorSelectedIndex )
        {
            bool showBackground = false;
            if( pdfPrintSelectorSelectedIndex == 0 )
            {
                showBackground = _dataCollection.Configuration.ShowBackgroundImageOnPdfCrew;
            }
            else
            {
                showBackground = _dataCollection.Configuration.ShowBackgroundImageOnPrintoutCrew;
            }
            return showBackground;
        }
        /// <summary>
        /// Print with the options dialog (index 1, showOptions true).
        /// </summary>
        private void CommandExportPrintCrewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CommandExportPrintPdfCrewExecuted(1, true);
        }
        /// <summary>
        /// Quick print without the dialog, also triggered by F8 in the grid.
        /// </summary>
        private void CommandPrintCrewShortExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CommandExportPrintPdfCrewExecuted(1, false);
        }
        /// <summary>
        /// PDF export with the options dialog (index 0, showOptions true).
        /// </summary>
        private void CommandExportPdfCrewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CommandExportPrintPdfCrewExecuted(0, true);
        }
        /// <summary>
        /// Runs only when the ribbon's CSV button is enabled and a row is selected; it delegates to
        /// ExportCrewExecuted in CSV mode.
        /// </summary>
        private void CommandExportCsvCrewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if( RibbonCrew.ExportCSVButton.IsEnabled && DataGridCrew.SelectedItem != null )
                {
                    ExportCrewExecuted(false);
                }
            }
            catch( Exception exception )
            {
                exception.Log();
            }
        }
        /// <summary>
        /// Same guard as CSV, using the Excel button, then delegates in Excel mode.
        /// </summary>
        private void CommandExportExcelCrewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if( RibbonCrew.ExportExcelButton.IsEnabled && DataGridCrew.SelectedItem != null )
                {
                    ExportCrewExecuted(true);
                }
            }
            catch( Exception exception )
            {
                exception.Log();
            }
        }
        /// <summary>
        /// Asks for a time range, process variations, target folder and price/grouping options,
        /// then exports deployment data for the selected crew.
        /// </summary>
        private void CommandExportDeploymentExcelCrewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                TimeRangeFolderPathSelectionHandler handler = new TimeRangeFolderPathSelectionHandler();
                handler.Owner = _owner;
                handler.ShowDialog();
                // If the dialog is cancelled nothing is exported; the finally block still calls
                // StopSplashScreen even though no splash was shown.
                if( handler.Saved )
                {
                    DateTime start = handler.Start;
                    DateTime end = handler.End;
                    List<ProcessVariation> processVariations = handler.ProcessVariations;
                    string path = handler.Path;
                    // The splash screen is shown only after the dialog closes, so it never covers
                    // the range selection.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WaitingExportData, null, null, null, null);
                    List<Crew> crew = new List<Crew>();
                    // With no selection the list stays empty rather than null, and an empty list
                    // is what reaches the export call.
                    if( DataGridCrew.SelectedItems != null && DataGridCrew.SelectedItems.Count > 0 )
                    {
                        crew = DataGridCrew.SelectedItems.Cast<Crew>().ToList();
                    }
                    // The export returns false when it found nothing to write, and that triggers
                    // the fixed information message below.
                    bool result = TechnicianDeploymentSupplierExportController.Export(path, start, end, processVariations, null, crew, handler.ShowPrices, handler.GroupBySupplier);
                    if( !result )
                    {
                        PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, "Im gewählten Zeitraum sind keine Daten vorhanden.", null);
                    }
                }
            }
            catch( Exception exception )
            {
                exception.Log();
            }
            finally
            {
                // Runs on every path, including exceptions, so the waiting splash cannot stay open
                // after a failed export.
                SplashScreenFactory.StopSplashScreen(true, _owner);
            }
        }
        /// <summary>
        /// Callers must already have checked that a row is selected. Every selected row becomes an
        /// exportable, and isExcelMode picks the handler's initialization.
        /// </summary>
        private void ExportCrewExecuted( bool isExcelMode )
        {
            List<IExportable> exportables = new List<IExportable>();
            foreach( Crew objectCrew in DataGridCrew.SelectedItems )
            {
                exportables.Add(objectCrew);
            }
            CSVAndExcelHandler handler = new CSVAndExcelHandler();
            if( isExcelMode )
            {
                handler.InitializeExcelMode(_dataCollection, exportables, null, null, true, false);
            }
            else
            {
                handler.InitializeCsvMode(_dataCollection, exportables, null, null, true, false);
            }
            handler.Owner = _owner;
            handler.ShowDialog();
            // As with PDF, history is recorded only for a saved export and only for crew with
            // HistoryEnabled.
            if( handler.Saved )
            {
                for( int i = 0; i < DataGridCrew.SelectedItems.Count; i++ )
                {
                    if( ((Crew) DataGridCrew.SelectedItems [ i ]).HistoryEnabled )
                    {
                        HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.Crew, (Crew) DataGridCrew.SelectedItems [ i ], false);
                    }
                }
            }
        }
        /// <summary>
        /// Opens the CSV import dialog for the Crew type, limited to Crew.ImportableProperties.
        /// </summary>
        private void CommandImportCsvCrewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if( RibbonCrew.ImportCSVButton.IsEnabled )
                {
                    CsvImportHandler importHandler = new CsvImportHandler(_dataCollection, typeof(Crew), Crew.ImportableProperties);
                    importHandler.Owner = _owner;
                    importHandler.ShowDialog();
                    // Each imported object is cast to Crew and gets a created-history entry if
                    // HistoryEnabled is set.
                    if( importHandler.Saved )
                    {
                        for( int i = 0; i < importHandler.Importer.ImportedObjects.Count; i++ )
                        {
                            if( ((Crew) importHandler.Importer.ImportedObjects [ i ]).HistoryEnabled )
                            {
                                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Crew, (Crew) importHandler.Importer.ImportedObjects [ i ]);
                            }
                        }
                    }
                    // Grids are refreshed even when the import dialog was cancelled.
                    RefreshDataGridAll();
                }
            }
            catch( Exception exception )
            {
                exception.Log();
            }
        }



        #region Events 

        /// <summary>
        /// Subscribed to the checkbox's Click event. The hide flag comes from the sender's own
        /// IsChecked, while the other filter handlers read CheckBoxFilterHideClosed directly.
        /// </summary>
        private void Ribbon_CheckBoxHideArchivedCrewChanged( object sender, EventArgs e )
        {
            try
            {
                // Filter arguments in order: search text, two nulls, person group, hire status,
                // skill, a working day built from the availability date (passed as both bounds),
                // availability status, hide-archived flag.
                RefreshDataGridCrew(CrewSqlFilter.Filter(_dataCollection, RibbonCrew.TextBoxSearchUserControl.TextBoxSearch.Text, null, null, ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterPersonGroup) as PersonGroup, ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterStatus) as HireStatus, ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterSkill) as CrewSkill, WorkingDay.GetWorkingDayFromDateTime(_dataCollection.Configuration, _dataCollection.Client, RibbonCrew.DatePickerFilterAvailable.SelectedDate, RibbonCrew.DatePickerFilterAvailable.SelectedDate), ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterAvailable) as AvailableStatus, (sender as CheckBox).IsChecked.Value));
            }
            catch( Exception exception )
            {
                exception.Log();
            }
        }

        /// <summary>
        /// On a selection, it loads the first selected crew and fills in its lookup data. It then
        /// renders the five sidebar panels, updates the selection count and switches the archive
        /// buttons. With no selection, only the count text is reset.
        /// </summary>
        private void DataGridCrew_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            try
            {
                if( _dataCollection != null && DataGridCrew.SelectedItem != null )
                {
                    Crew crew = (Crew) DataGridCrew.SelectedItem;
                    // Load and the Augment calls run before rendering, so the sidebars read
                    // resolved salutation, payment, skills and so on rather than bare references.
                    crew.Load();
                    crew.AugmentSalutation(_dataCollection);
                    crew.AugmentTitle(_dataCollection);
                    crew.AugmentPayment(_dataCollection);
                    crew.AugmentShipping(_dataCollection);
                    crew.AugmentTax(_dataCollection);
                    crew.AugmentTerms(_dataCollection);
                    crew.AugmentHireStatus(_dataCollection);
                    crew.AugmentSkills(_dataCollection);
                    CrewSidebarDetails.RenderExpanderContentDetails(_dataCollection, crew);
                    CrewProcessesSidebarDetails.RenderExpanderContentDetails(_owner, _dataCollection, crew);
                    CrewDocumentsSidebarDetails.RenderExpanderContentDetails(_dataCollection, crew.Documents);
                    CrewImagesSidebarDetails.RenderExpanderContentDetails(_dataCollection, crew.Images);
                    CrewNoticesSidebarDetails.RenderExpanderContentDetails(_dataCollection, crew.Notices);
                    // The count uses all SelectedItems, while the sidebars show only SelectedItem.
                    this.SetSelectedTextes(TextBlockSelectedAmountCrew, DataGridCrew.SelectedItems.Count);
                    showCrewButtonArchivedOrUnarchived(crew.IsArchived);
                }
                else
                {
                    this.ResetSelectedTextes(TextBlockSelectedAmountCrew);
                }
            }
            catch( Exception exception )
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Double-clicking edits the crew only when the pointer is over a DataGridRow, so clicks on
        /// headers or empty grid space do nothing.
        /// </summary>
        private void DataGridCrew_MouseDoubleClick( object sender, MouseButtonEventArgs e )
        {
            try
            {
                IInputElement element = e.MouseDevice.DirectlyOver;
                if( element is FrameworkElement && (element as FrameworkElement).FindAncestor<DataGridRow>() != null )
                {
                    CommandEditCrew.Execute(null, null);
                }
            }
            catch( Exception exception )
            {
                exception.Log();
            }
        }

        /// <summary>
        /// F8 in the grid runs the quick print path without the options dialog.
        /// </summary>
        private void DataGridCrew_PreviewKeyDown( object sender, KeyEventArgs e )
        {
            try
            {
                if( e.Key == Key.F8 )
                {
                    CommandPrintCrewShort.Execute(null, null);
                }
            }
            catch( Exception exception )
            {
                exception.Log();
            }
        }

        #endregion Events

        #region Methods 

        #region Datagridmethods 
        /// <summary>
        /// Swaps the grid's source and keeps its sort column, direction and, when still present,
        /// the selected item. A null list falls back to every crew in the collection whose
        /// PersonVariation is Person.
        /// </summary>
        public void RefreshDataGridCrew( List<Crew> list = null )
        {
            // Sort state and selection are captured before ItemsSource changes, because replacing
            // the source discards them.
            String columnName = DataGridFactory.GetDataGridSortColumn(DataGridCrew);
            System.ComponentModel.ListSortDirection direction = DataGridFactory.GetDataGridSortDirection(DataGridCrew);
            object selected = DataGridCrew.SelectedItem;
            DataGridCrew.ItemsSource = list ?? _dataCollection.PersonCrew.Where(p => p.PersonVariation == PersonVariation.Person);
            DataGridCrew.Items.Refresh();
            // Example: if the selected crew is excluded by a new filter, Contains is false, the
            // selection is not restored and the archive buttons keep their last state.
            if( DataGridCrew.Items.Contains(selected) )
            {
                DataGridCrew.SelectedItem = selected;
                showCrewButtonArchivedOrUnarchived(((Crew) selected).IsArchived);
            }
            // Sorting is reapplied last so it applies to the new item set.
            DataGridFactory.SortDataGrid(DataGridCrew, columnName, direction);
        }
        #endregion Datagridmethods 

        #region Visual Control Methods
        /// <summary>
        /// Exactly one of the two buttons is visible: Archive for active crew, Unarchive for
        /// archived crew.
        /// </summary>
        private void showCrewButtonArchivedOrUnarchived( bool isArchived )
        {
            RibbonCrew.ArchiveButton.Visibility = isArchived == true ? Visibility.Collapsed : Visibility.Visible;
            RibbonCrew.UnarchiveButton.Visibility = isArchived == true ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion Visual Control Methods

        #region Filter
        /// <summary>
        /// Rebuilds the ribbon filter sources and clears the availability date. Each combo box
        /// source is passed through CreateNullableSource.
        /// </summary>
        private void FillCrewFilter()
        {
            // Each ItemsSource is set to null before its new source is assigned.
            RibbonCrew.ComboBoxFilterAvailable.ItemsSource = null;
            RibbonCrew.ComboBoxFilterAvailable.ItemsSource = ComboBoxController.CreateNullableSource(AvailableStatus.GetStatuses(_dataCollection.Configuration));
            RibbonCrew.DatePickerFilterAvailable.SelectedDate = null;
            RibbonCrew.ComboBoxFilterSkill.ItemsSource = null;
            // Skills and hire statuses are ordered by name.
            RibbonCrew.ComboBoxFilterSkill.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.CrewSkillsCollection.OrderBy(s => s.Name));
            RibbonCrew.ComboBoxFilterStatus.ItemsSource = null;
            RibbonCrew.ComboBoxFilterStatus.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.HireStatusCollection.OrderBy(s => s.Name));
            RibbonCrew.ComboBoxFilterPersonGroup.ItemsSource = null;
            // Only person groups with PersonType.Crew are offered, ordered by name.
            RibbonCrew.ComboBoxFilterPersonGroup.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.PersonGroups.Where(g => g.PersonType == PersonType.Crew).OrderBy(pg => pg.Name));
        }

        /// <summary>
        /// Fills the filters and then subscribes their handlers; calling it more than once would
        /// subscribe every handler again.
        /// </summary>
        private void InitializeCrewFilter()
        {
            FillCrewFilter();
            RibbonCrew.CheckBoxFilterHideClosed.Click += Ribbon_CheckBoxHideArchivedCrewChanged;
            RibbonCrew.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchCrew_KeyDown;
            // Only the skill combo box uses the skill handler. Status, availability, the date
            // picker and person group all share ComboBoxFilterStatus_Crew_SelectionChanged.
            RibbonCrew.ComboBoxFilterSkill.SelectionChanged += ComboBoxFilterSkill_Crew_SelectionChanged;
            RibbonCrew.ComboBoxFilterStatus.SelectionChanged += ComboBoxFilterStatus_Crew_SelectionChanged;
            RibbonCrew.ComboBoxFilterAvailable.SelectionChanged += ComboBoxFilterStatus_Crew_SelectionChanged;
            RibbonCrew.DatePickerFilterAvailable.SelectedDateChanged += ComboBoxFilterStatus_Crew_SelectionChanged;
            RibbonCrew.ComboBoxFilterPersonGroup.SelectionChanged += ComboBoxFilterStatus_Crew_SelectionChanged;
            RibbonCrew.ResetButton.Button.Click += ResetButton_Crew_Click;
        }

        /// <summary>
        /// Search text is applied only on Return, not on every keystroke, and only once
        /// _dataCollection exists.
        /// </summary>
        private void TextBoxSearchCrew_KeyDown( object sender, KeyEventArgs e )
        {
            try
            {
                if( _dataCollection != null && e.Key == Key.Return )
                {
                    RefreshDataGridCrew(CrewSqlFilter.Filter(_dataCollection, RibbonCrew.TextBoxSearchUserControl.TextBoxSearch.Text, null, null, ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterPersonGroup) as PersonGroup, ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterStatus) as HireStatus, ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterSkill) as CrewSkill, WorkingDay.GetWorkingDayFromDateTime(_dataCollection.Configuration, _dataCollection.Client, RibbonCrew.DatePickerFilterAvailable.SelectedDate, RibbonCrew.DatePickerFilterAvailable.SelectedDate), ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterAvailable) as AvailableStatus, RibbonCrew.CheckBoxFilterHideClosed.IsChecked.GetValueOrDefault(false)));
                }
            }
            catch( Exception exception )
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Command version of the search; it applies the same full filter as the Return key.
        /// </summary>
        private void SearchCrewExecuted( object sender, ExecutedRoutedEventArgs e )
        {
            try
            {
                if( _dataCollection != null )
                {
                    RefreshDataGridCrew(CrewSqlFilter.Filter(_dataCollection, RibbonCrew.TextBoxSearchUserControl.TextBoxSearch.Text, null, null, ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterPersonGroup) as PersonGroup, ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterStatus) as HireStatus, ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterSkill) as CrewSkill, WorkingDay.GetWorkingDayFromDateTime(_dataCollection.Configuration, _dataCollection.Client, RibbonCrew.DatePickerFilterAvailable.SelectedDate, RibbonCrew.DatePickerFilterAvailable.SelectedDate), ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterAvailable) as AvailableStatus, RibbonCrew.CheckBoxFilterHideClosed.IsChecked.GetValueOrDefault(false)));
                }
            }
            catch( Exception exception )
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Refilters on a skill change unless _lockFilter is set, so skill changes made while that
        /// flag is true do not trigger a database filter.
        /// </summary>
        private void ComboBoxFilterSkill_Crew_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            try
            {
                if( !_lockFilter )
                {
                    // The hide-archived flag uses GetValueOrDefault(false), so an indeterminate
                    // checkbox counts as not hiding.
                    RefreshDataGridCrew(CrewSqlFilter.Filter(_dataCollection, RibbonCrew.TextBoxSearchUserControl.TextBoxSearch.Text, null, null, ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterPersonGroup) as PersonGroup, ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterStatus) as HireStatus, ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterSkill) as CrewSkill, WorkingDay.GetWorkingDayFromDateTime(_dataCollection.Configuration, _dataCollection.Client, RibbonCrew.DatePickerFilterAvailable.SelectedDate, RibbonCrew.DatePickerFilterAvailable.SelectedDate), ComboBoxController.GetSelectedComboBoxItem(RibbonCrew.ComboBoxFilterAvailable) as AvailableStatus, RibbonCrew.CheckBoxFilterHideClosed.IsChecked.GetValueOrDefault(false)));
                }
            }
            catch( Exception exception )
            {
                exception.Log();
            }
        }
        #endregion Filter
        #endregion Methods 
        #endregion Commands Crew
    }
}
