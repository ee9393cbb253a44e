/*
 * Runs the article tab's commands for order proposals, checkup dates, PDF and printer output,
 * barcode labels, CSV and Excel export, and CSV imports. Each command reads the grid's current
 * selection, turns it into model objects and opens a modal dialog owned by _owner. If the dialog
 * reports Saved, it writes history entries and refreshes grids. PDF and print output share one
 * routine driven by a selector index (0 for PDF, 1 for print), which reads and writes the
 * background-image and last-printer settings in _dataCollection.Configuration. Imports finish by
 * re-rendering this grid and the grids of other tabs fetched from the tab manager. Exceptions on
 * every command path are caught and passed to Log.
 */
using Hardcodet.Wpf.TaskbarNotification;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using nGantt;
using IxriNo.Visuals.Controls;
using System.Printing;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using System.Drawing.Printing;

namespace CyraRex
{
    /// <summary>
    /// Interaktionslogik für ArticleUserControl.xaml
    /// </summary>
    public partial class ArticleUserControl : UserControl, System.ComponentModel.INotifyPropertyChanged, ITabUserControl
    {
        /// <summary>
        /// Opens the order proposals dialog for the selected articles. Selected instances are
        /// mapped to their summaries, so a summary and one of its instances can both add the same
        /// summary.
        /// </summary>
        private void CommandShowOrderProposalsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Rows can be summaries or instances. Items of any other type are skipped.
                List<ArticleSummary> articleSummaries = new List<ArticleSummary>();
                foreach (object item in this.DataGridArticle.SelectedItems)
                {
                    if (item is ArticleSummary articleSummary)
                    {
                        articleSummaries.Add(articleSummary);
                    }
                    else if (item is ArticleInstance articleInstance)
                    {
                        articleSummaries.Add(articleInstance.Summary);
                    }
                }

                // Only mass articles are passed on. If the selection holds none, the dialog still
                // opens, but with an empty list.
                articleSummaries = articleSummaries.Where(art => art.ManagementType == ArticleManagementType.MassArticle).ToList();

                Window win = new OrderProposalsHandler(_dataCollection, articleSummaries);

                win.Owner = _owner;
                // The call blocks until the dialog closes, and no refresh follows it here.
                win.ShowDialog();
            }
            catch (Exception ex) { ex.Log(); }
        }
        /// <summary>
        /// Lets the user set the next checkup date for the selected instances and re-renders the
        /// grid when the dialog saved.
        /// </summary>
        private void CommandSetNextCheckupDateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedArticleInstances = new List<ArticleInstance>();

                // The type test looks at the first selected item, not the current one. If the
                // first row is a summary, nothing is collected and the dialog receives an empty
                // list.
                foreach (object o in this.DataGridArticle.SelectedItems)
                {
                    if (this.DataGridArticle.SelectedItems[0] is ArticleInstance)
                        selectedArticleInstances.Add((ArticleInstance)o);
                }
                Handler.ArticleBarcodeSetExamDateHandler abseh = new Handler.ArticleBarcodeSetExamDateHandler(_dataCollection, selectedArticleInstances);
                abseh.Owner = _owner;
                abseh.ShowDialog();

                // Re-rendering only after Saved avoids redrawing the grid when the dialog was
                // cancelled.
                if (abseh.Saved)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Shared PDF/print export for the selected rows. pdfPrintSelectorSelectedIndex 0 uses the
        /// PDF settings, and any other value uses the printout settings and the remembered printer.
        /// When showOptions is false, the export runs directly without showing the dialog.
        /// </summary>
        private void PdfPrintExportExecuted(int pdfPrintSelectorSelectedIndex, bool showOptions)
        {
            try
            {
                // The command does nothing unless the ribbon's PDF button is enabled and at least
                // one row is selected.
                if (this.Ribbon.ExportPDFButton.IsEnabled)
                {
                    if (this.DataGridArticle.SelectedItem != null)
                    {
                        List<IExportable> exportables = new List<IExportable>();

                        // The first selected item decides how every item is cast. A selection that
                        // starts with an instance is treated as all instances, otherwise as all
                        // summaries.
                        foreach (object o in this.DataGridArticle.SelectedItems)
                        {
                            if (this.DataGridArticle.SelectedItems[0] is ArticleInstance)
                                exportables.Add((ArticleInstance)o);
                            else
                                exportables.Add((ArticleSummary)o);
                        }

                        // Loads the stored background-image choice for the chosen mode, so the
                        // dialog starts with the user's last choice.
                        bool showBackgroundImage = GetShowBackground(pdfPrintSelectorSelectedIndex);

                        // The fourth argument is true only for index 1, the print mode.
                        // Initialization can fail, which is checked through FullyInitialized
                        // before the handler is used.
                        PdfHandler p = new PdfHandler(_dataCollection, _owner, exportables, pdfPrintSelectorSelectedIndex == 1, false, showBackgroundImage);

                        if (p.FullyInitialized)
                        {
                            p.Owner = _owner;

                            p.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;
                            // A remembered printer wins. Otherwise the default printer reported by
                            // a fresh PrinterSettings instance is used.
                            if (!string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrinterArticle))
                            {
                                p.PrinterName = _dataCollection.Configuration.LastUsedPrinterArticle;
                            }
                            else
                            {
                                PrinterSettings printDoc = new PrinterSettings();
                                p.PrinterName = printDoc.PrinterName;
                            }

                            // The dialog path lets the user change options before exporting. The
                            // direct path hides the options and calls DoExport straight away.
                            if (showOptions) //option for plain execution without subform
                            {
                                p.ShowDialog();
                            }
                            else
                            {
                                p.ShowOptions = false;
                                p.DoExport();
                            }

                            // Whatever state the background checkbox ends in is written back to
                            // the configuration for the mode used. For example, with index 0 it
                            // goes to ShowBackgroundImageOnPdfArticle, and with index 1 to
                            // ShowBackgroundImageOnPrintoutArticle.
                            if (pdfPrintSelectorSelectedIndex == 0)
                            {
                                _dataCollection.Configuration.ShowBackgroundImageOnPdfArticle = p.CheckboxPrintBackground.IsChecked.Value;
                            }
                            else
                            {
                                _dataCollection.Configuration.ShowBackgroundImageOnPrintoutArticle = p.CheckboxPrintBackground.IsChecked.Value;
                                // The printer is remembered only in print mode, and only when a
                                // name is set, so an empty name never overwrites the stored one.
                                if (!string.IsNullOrEmpty(p.PrinterName))
                                {
                                    _dataCollection.Configuration.LastUsedPrinterArticle = p.PrinterName;
                                }
                            }
                            // History entries are written only when the handler reports Saved.
                            if (p.Saved)
                            {
                                this.CreateHistoryExported();
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Picks the stored background-image flag: index 0 reads the PDF setting, and any other
        /// index reads the printout setting.
        /// </summary>
        private bool GetShowBackground(int pdfPrintSelectorSelectedIndex)
        {
            bool showBackgroundImage = false;
            if (pdfPrintSelectorSelectedIndex == 0)
            {
                showBackgroundImage = _dataCollection.Configuration.ShowBackgroundImageOnPdfArticle;
            }
            else
            {
                showBackgroundImage = _dataCollection.Configuration.ShowBackgroundImageOnPrintoutArticle;
            }

            return showBackgroundImage;
        }

        /// <summary>
        /// Same flow as the article export, but it exports barcode labels built from article
        /// instances and uses its own configuration keys for the background flags and the last
        /// printer.
        /// </summary>
        private void PdfPrintExportBarcodeExecuted(int pdfPrintSelectorSelectedIndex, bool showOptions)
        {
            try
            {
                if (this.Ribbon.ExportPDFButton.IsEnabled)
                {
                    if (DataGridArticle.SelectedItem != null)
                    {
                        // A selected summary contributes labels for all of its instances, and a
                        // selected instance only its own labels. Both are built by
                        // ArticleController.CreateBarcodeArticlesForArticle.
                        List<BarcodeArticle> barcodeArticles = new List<BarcodeArticle>();

                        foreach (object o in DataGridArticle.SelectedItems)
                        {
                            if (o is ArticleSummary articleSummary)
                            {
                                foreach (ArticleInstance articleInstance in articleSummary.ArticleInstances)
                                {
                                    barcodeArticles.AddRange(ArticleController.CreateBarcodeArticlesForArticle(articleInstance));
                                }
                            }
                            else if (o is ArticleInstance articleInstance)
                            {
                                barcodeArticles.AddRange(ArticleController.CreateBarcodeArticlesForArticle(articleInstance));
                            }
                        }
                        // The chooser opens only if at least one label has a scan code. If none
                        // do, or if the list is empty (All on an empty list is true), every label
                        // is used without asking.
                        if (!barcodeArticles.All(ba => string.IsNullOrEmpty(ba.ScanCode)))
                        {
                            BarcodeArticleChooseHandler bach = new BarcodeArticleChooseHandler(_dataCollection, barcodeArticles);
                            bach.Owner = _owner;
                            bach.ShowDialog();

                            // Cancelling the chooser ends the whole command before any export
                            // dialog opens.
                            if (bach.Saved)
                            {
                                barcodeArticles = bach.SelectedObjects;
                            }
                            else
                            {
                                return;
                            }
                        }

                        // Labels are sorted by summary name, then by scan code, and cast to
                        // IExportable for the PDF handler.
                        List<IExportable> exportables = barcodeArticles.OrderBy(ba => ba.Article.Summary.Name).ThenBy(ba => ba.ScanCode).Cast<IExportable>().ToList();

                        // An empty list, for example when the selected summaries have no
                        // instances, shows the "instance not found" message instead of exporting.
                        if (exportables.Count > 0)
                        {
                            bool showBackground = false;
                            if (pdfPrintSelectorSelectedIndex == 0)
                            {
                                showBackground = _dataCollection.Configuration.ShowBackgroundImageOnPdfBarcodeArticle;
                            }
                            else
                            {
                                showBackground = _dataCollection.Configuration.ShowBackgroundImageOnPrintoutBarcodeArticle;
                            }
                            PdfHandler p = new PdfHandler(_dataCollection, _owner, exportables, pdfPrintSelectorSelectedIndex == 1, false, showBackground);

                            if (p.FullyInitialized)
                            {
                                p.Owner = _owner;

                                p.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;
                                // Uses the barcode-specific last printer and falls back to the
                                // system default printer, as the article export does.
                                if (!string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrinterBarcodeArticle))
                                {
                                    p.PrinterName = _dataCollection.Configuration.LastUsedPrinterBarcodeArticle;
                                }
                                else
                                {
                                    PrinterSettings printDoc = new PrinterSettings();
                                    p.PrinterName = printDoc.PrinterName;
                                }

                                if (showOptions) //option for plain execution without subform
                                {
                                    p.ShowDialog();
                                }
                                else
                                {
                                    p.ShowOptions = false;
                                    p.DoExport();
                                }
                                // Saves the checkbox state and the used printer under the barcode
                                // keys, with the same mode rules as the article export.
                                if (pdfPrintSelectorSelectedIndex == 0)
                                {
                                    _dataCollection.Configuration.ShowBackgroundImageOnPdfBarcodeArticle = p.CheckboxPrintBackground.IsChecked.Value;
                                }
                                else
                                {
                                    _dataCollection.Configuration.ShowBackgroundImageOnPrintoutBarcodeArticle = p.CheckboxPrintBackground.IsChecked.Value;
                                    if (!string.IsNullOrEmpty(p.PrinterName))
                                    {
                                        _dataCollection.Configuration.LastUsedPrinterBarcodeArticle = p.PrinterName;
                                    }
                                }
                                // History is recorded for the selected grid rows, not for the
                                // chosen labels, so every instance of a selected summary gets an
                                // entry.
                                if (p.Saved)
                                {
                                    this.CreateHistoryExported();
                                }
                            }
                        }
                        else
                        {
                            PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleInstanceNotFound"), _dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                        }
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Writes an "exported" history entry, passing true, for each selected instance, or for
        /// every instance of each selected summary. As in the loops above, the first selected item
        /// decides which branch handles all rows.
        /// </summary>
        private void CreateHistoryExported()
        {
            for (int i = 0; i < this.DataGridArticle.SelectedItems.Count; i++)
            {
                if (this.DataGridArticle.SelectedItems[0] is ArticleInstance)
                {
                    HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.Article, (ArticleInstance)this.DataGridArticle.SelectedItems[i],true);
                }
                else
                {
                    foreach (ArticleInstance instance in ((ArticleSummary)this.DataGridArticle.SelectedItems[i]).ArticleInstances)
                    {
                        HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.Article, instance, true);
                    }
                }
            }
        }


        /// <summary>
        /// These wrappers only pick the mode: 1 or 0 for print or PDF, and true or false for
        /// showing the options dialog or exporting directly.
        /// </summary>
        private void PrintExportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PdfPrintExportExecuted(1, true);
        }
        private void CommandExportPrintShortExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PdfPrintExportExecuted(1, false);
        }
        private void CommandExportPrintBarcodeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PdfPrintExportBarcodeExecuted(1, true);
        }
        private void CommandExportPrintBarcodeShortExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PdfPrintExportBarcodeExecuted(1, false);
        }

        private void PdfExportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PdfPrintExportExecuted(0, true);
        }
        private void CommandExportPdfBarcodeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PdfPrintExportBarcodeExecuted(0, true);
        }
        /// <summary>
        /// The CSV and Excel commands share ExportExecuted. Only the isExcelMode flag differs, and
        /// the try/catch here covers exceptions from it.
        /// </summary>
        private void CSVExportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ExportExecuted(false);
            }
            catch (Exception ex) { ex.Log(); }
        }
        private void ExcelExportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ExportExecuted(true);
            }
            catch (Exception ex) { ex.Log(); }
        }
        /// <summary>
        /// Builds the export list from the selection and opens the CSV/Excel handler. The property
        /// set depends on whether the rows are instances or summaries. History is written only when
        /// the handler reports Saved.
        /// </summary>
        private void ExportExecuted(bool isExcelMode)
        {
            if (this.Ribbon.ExportCSVButton.IsEnabled)
            {
                if (this.DataGridArticle.SelectedItem != null)
                {
                    List<IExportable> exportables = new List<IExportable>();

                    foreach (object o in this.DataGridArticle.SelectedItems)
                    {
                        // As elsewhere, the first selected item fixes the cast for every selected
                        // row.
                        if (this.DataGridArticle.SelectedItems[0] is ArticleInstance)
                            exportables.Add((ArticleInstance)o);
                        else
                            exportables.Add((ArticleSummary)o);
                    }

                    OwnerType type;
                    List<Property> properties;
                    // Instances take their columns from the configured exportable properties.
                    // Summaries take the summary's own exportable properties, translatable ones
                    // included.
                    if (exportables.FirstOrDefault() is ArticleInstance)
                    {
                        type = OwnerType.ArticleInstance;
                        properties = ExportableController.GetExportablePropertiesForOwnerType(_dataCollection.Configuration, OwnerType.ArticleInstance,_dataCollection.ExportableProperties);
                    }
                    else
                    {
                        type = OwnerType.ArticleSummary;
                        properties = ArticleSummary.GetExportablePropertiesIncludingTranslatables();
                    }

                    // One handler type serves both formats. The Initialize call chosen below sets
                    // the mode before the dialog opens.
                    CSVAndExcelHandler csvExportHandler = new CSVAndExcelHandler();

                    if (isExcelMode)
                        csvExportHandler.InitializeExcelMode(_dataCollection, exportables, type, properties, true);
                    else
                        csvExportHandler.InitializeCsvMode(_dataCollection, exportables, type, properties, true);

                    csvExportHandler.Owner = _owner;

                    csvExportHandler.ShowDialog();

                    // Selected instances are logged with true, while instances reached through a
                    // selected summary are logged with false.
                    if (csvExportHandler.Saved)
                    {
                        for (int i = 0; i < this.DataGridArticle.SelectedItems.Count; i++)
                        {
                            if (this.DataGridArticle.SelectedItems[0] is ArticleInstance)
                            {
                                HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.Article, (ArticleInstance)this.DataGridArticle.SelectedItems[i], true);
                            }
                            else
                            {
                                foreach (ArticleInstance instance in ((ArticleSummary)this.DataGridArticle.SelectedItems[i]).ArticleInstances)
                                {
                                    HistoryHandlerController.CreateHistoryExported(_dataCollection, HistoryParticipatorType.Article, instance, false);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Imports article summaries from CSV and records a "created" history entry for each
        /// imported object. The grids are refreshed whether or not the import was saved.
        /// </summary>
        private void CSVImportArticleSummariesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ArticleSummary a = new ArticleSummary();
                CsvImportHandler csvImportHandler = new CsvImportHandler(_dataCollection, typeof(ArticleSummary), a.ImportableProperties);
                csvImportHandler.Owner = _owner;
                csvImportHandler.ShowDialog();
                // ImportedObjects is read only after Saved, and each entry is cast to
                // ArticleSummary because the import type was given as typeof(ArticleSummary).
                if (csvImportHandler.Saved)
                {
                    for (int i = 0; i < csvImportHandler.Importer.ImportedObjects.Count; i++)
                    {
                        HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.ArticleSummary, (ArticleSummary)csvImportHandler.Importer.ImportedObjects[i]);
                    }
                }
                // After this grid re-renders, the Ressources tab is fetched from the tab manager
                // and its grid is refreshed too, since imported articles are also shown there.
                ReRenderDataGrid();
                //refresh Ressources
                var resUc = (RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources, false).Content;
                resUc.RefreshDataGridAll();
            }
            catch (Exception ex) { ex.Log(); }
        }
        /// <summary>
        /// Imports article instances the same way as the summary import, with ArticleInstance as
        /// the import type and the history participator type.
        /// </summary>
        private void CSVImportArticlesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ArticleInstance a = new ArticleInstance();
                CsvImportHandler csvImportHandler = new CsvImportHandler(_dataCollection, typeof(ArticleInstance), a.ImportableProperties);
                csvImportHandler.Owner = _owner;
                csvImportHandler.ShowDialog();

                if (csvImportHandler.Saved)
                {
                    for (int i = 0; i < csvImportHandler.Importer.ImportedObjects.Count; i++)
                    {
                        HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.ArticleInstance, (ArticleInstance)csvImportHandler.Importer.ImportedObjects[i]);
                    }
                }
                ReRenderDataGrid();
                //refresh Ressources
                var resUc = (RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources, false).Content;
                resUc.RefreshDataGridAll();
            }
            catch (Exception ex) { ex.Log(); }
        }
        /// <summary>
        /// Imports supplies from CSV. New supplies are attached to their summary. Then the order
        /// numbers of each affected summary's supplies are cleaned up and all of those supplies are
        /// stored at once.
        /// </summary>
        private void CSVImportSuppliesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The import runs only while the ribbon's supply import button is enabled.
                if (this.Ribbon.ImportCSVButton.ImportCsvSupplyButton.IsEnabled)
                {
                    CsvImportHandler csvImportHandler = new CsvImportHandler(_dataCollection, typeof(Supply), Supply.GetImportableProperties());
                    csvImportHandler.Owner = _owner;
                    csvImportHandler.ShowDialog();
                    if (csvImportHandler.Saved)
                    {
                        List<ArticleSummary> articleSummaries = new List<ArticleSummary>();

                        // A new supply is added to its summary's Supplies list, and AddUnique
                        // keeps each affected summary in the list only once. For example, three
                        // new supplies of one article give a single summary entry.
                        for (int i = 0; i < csvImportHandler.Importer.ImportedObjects.Count; i++)
                        {
                            var supply = csvImportHandler.Importer.ImportedObjects[i] as Supply;
                            articleSummaries.AddUnique(supply.Summary);
                            supply.Summary.Supplies.Add(supply);
                            HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Supply, (Supply)csvImportHandler.Importer.ImportedObjects[i]);
                        }

                        // Updated supplies are not added to Supplies again. Their summaries are
                        // only collected and an "edited" history entry is written.
                        for (int i = 0; i < csvImportHandler.Importer.UpdatedObjects.Count; i++)
                        {
                            var supply = csvImportHandler.Importer.UpdatedObjects[i] as Supply;
                            articleSummaries.AddUnique(supply.Summary);
                            HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Supply, (Supply)csvImportHandler.Importer.UpdatedObjects[i]);
                        }

                        // Collects the full supply lists of the affected summaries, so that
                        // supplies renumbered by CleanUpOrderNumbers are stored as well, not just
                        // the imported ones.
                        List<Supply> supplies = new List<Supply>();

                        foreach (ArticleSummary aSum in articleSummaries)
                        {
                            OrderableController.CleanUpOrderNumbers(aSum.Supplies, true);
                            supplies.AddUniqueRange(aSum.Supplies);
                        }
                        // A single UpdateStorables call runs after every affected summary has been
                        // cleaned up.
                        StoringHelper.UpdateStorables(supplies);
                    }
                    // Refreshes this grid, then the Ressources and Supplier tabs, because supplies
                    // appear on both.
                    ReRenderDataGrid();

                    //refresh Ressources
                    var resUc = (RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources, false).Content;
                    resUc.RefreshDataGridAll();
                    var suppUc = (SupplierUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Supplier, false).Content;
                    suppUc.ReRenderDataGrid();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }
        /// <summary>
        /// Opens the import dialog with the Datanorm helper type and an empty property list, then
        /// refreshes the article, Ressources and Supplier grids.
        /// </summary>
        private void CSVImportDatanormExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.Ribbon.ImportCSVButton.ImportCsvDatanormButton.IsEnabled)
                {
                    Window csvDatanormImportHandler = new CsvImportHandler(_dataCollection, typeof(IxriNo.DataWarehouse.Controller.Import.DatanormHelper), new List<IxriNo.DataWarehouse.Models.Import.ImportableProperty>());
                    csvDatanormImportHandler.Owner = _owner;
                    csvDatanormImportHandler.ShowDialog();
                    // The refresh does not check Saved, so it also runs after a cancelled import.
                    ReRenderDataGrid();

                    //refresh Ressources
                    var resUc = (RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources, false).Content;
                    resUc.RefreshDataGridAll();
                    var suppUc = (SupplierUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Supplier, false).Content;
                    suppUc.ReRenderDataGrid();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }
        /// <summary>
        /// Moves keyboard focus into the ribbon's search box.
        /// </summary>
        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
            }
            catch (Exception ex) { ex.Log(); }
        }
        /// <summary>
        /// Re-renders the grid for the current search text. One exact text also opens the RescueMe
        /// window, non-modally.
        /// </summary>
        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The comparison is exact and case-sensitive. The window is opened with Show, so
                // the user can keep working in the main window while it is open.
                if (this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text == "oompaloompa")
                {
                    var editWindow = new Handler.RescueMe();
                    editWindow.Owner = _owner;
                    editWindow.Show();
                }

                // Re-rendering is skipped while no data collection is loaded.
                if (_dataCollection != null)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }
        /// <summary>
        /// Delegates to ResetFilter, and the surrounding try/catch logs any exception it raises.
        /// </summary>
        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ResetFilter();
            }
            catch (Exception ex) { ex.Log(); }
        }
    }
}
