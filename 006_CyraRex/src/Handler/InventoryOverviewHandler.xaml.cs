/*
 * Shows a window that lists inventories in a data grid, filtered by search text and by whether
 * archived ones are shown, and runs actions on the selected rows: PDF, print and CSV export,
 * transferring counted articles, editing, deleting, archiving and comparing. The constructor
 * translates the controls, builds the grid columns, fills the grid and binds each command to its
 * button. Each command's CanExecute handler reads the current grid selection and the user's
 * rights. The Executed handlers change the selected Inventory objects, save them through
 * StoringProcessor.HandleStorable and often refresh the grid. PDF and print exports share one
 * path, where index 0 means PDF and 1 means print.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Actions;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Ribbon.Resources;
using IxriNo.Visuals.Resources;
using CyraRex.Buttons;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AccessEditorEnum = IxriNo.DataWarehouse.Models.UserRightContainer;
using AccessRightEditorEnum = IxriNo.DataWarehouse.Models.UserRight;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for InventoryOverviewHandler.xaml
    /// </summary>
    public partial class InventoryOverviewHandler : Window
    {
        /// <summary>
        /// One RoutedCommand per button. HandleCommandBindings wires each command to its handler
        /// and, for some, to a CanExecute check. Buttons bound to a command without a CanExecute
        /// handler stay enabled whatever the selection.
        /// </summary>
        public RoutedCommand CommandPdfExport = new RoutedCommand();
        public RoutedCommand CommandPdfExportBlank = new RoutedCommand();
        public RoutedCommand CommandPrintExport = new RoutedCommand();
        public RoutedCommand CommandPrintExportBlank = new RoutedCommand();
        public RoutedCommand CommandPrintDeliveredInstances = new RoutedCommand();
        public RoutedCommand CommandPdfDeliveredInstances = new RoutedCommand();
        public RoutedCommand CommandCsvExport = new RoutedCommand();
        public RoutedCommand CommandTransfer = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandDelete = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandArchive = new RoutedCommand();
        public RoutedCommand CommandUnarchive = new RoutedCommand();
        /// <summary>
        /// Shared context for configuration, translations, the current user's rights and the
        /// inventory loading calls. It is assigned in the constructor and read by almost every
        /// handler.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Set from the constructor argument and replaced by the reloaded inventory list whenever
        /// the archive checkbox changes.
        /// </summary>
        private List<Inventory> _inventories;

        public InventoryOverviewHandler(DataCollection dataCollection, List<Inventory> inventories)
        {
            // InitializeComponent must run first because TranslateControls and the later steps
            // touch the named XAML controls.
            InitializeComponent();
            // Translation uses the parameter, because the _dataCollection field is not assigned
            // until the next line.
            TranslateControls(dataCollection);
            _dataCollection = dataCollection;
            _inventories = inventories;
            // Column rendering and filtering read _dataCollection, so they must follow its
            // assignment.
            RefreshDataGridColumns();
            FilterDataGrid();
            // The TextChanged handler is attached only after the first FilterDataGrid call, so
            // building the window fills the grid exactly once.
            TextBoxFilterSearchMaterial.TextBoxSearch.TextChanged += TextBoxFilterSearchMaterial_TextChanged_1;
            HandleCommandBindings();
        }

        public void HandleCommandBindings()
        {
            // Detailed PDF and print export and CSV export use CanExport, so they are enabled only
            // when exactly one row is selected.
            var commandBindingPdfExport = new CommandBinding(CommandPdfExport, PdfExportDetailed_Executed, CanExport);
            CommandBindings.Add(commandBindingPdfExport);
            PdfButton.ExportPdfInventoryDetailedButton.Command = CommandPdfExport;

            var commandBindingPrintExport = new CommandBinding(CommandPrintExport, PrintExportDetailed_Executed, CanExport);
            CommandBindings.Add(commandBindingPrintExport);
            PrintButton.ExportPrintInventoryDetailedButton.Command = CommandPrintExport;

            // The blank-form commands have no CanExecute handler and stay enabled with any
            // selection, because they do not use the grid.
            var commandBindingPdfExportBlank = new CommandBinding(CommandPdfExportBlank, CommandPdfExportBlank_Executed);
            CommandBindings.Add(commandBindingPdfExportBlank);
            PdfButton.ExportPdfInventorySummarizedButton.Command = CommandPdfExportBlank;

            var commandBindingPrintBlank = new CommandBinding(CommandPrintExportBlank, CommandPrintExportBlank_Executed);
            CommandBindings.Add(commandBindingPrintBlank);
            PrintButton.ExportPrintInventorySummarizedButton.Command = CommandPrintExportBlank;

            var commandBindingCsvExport = new CommandBinding(CommandCsvExport, CommandCsvExport_Executed, CanExport);
            CommandBindings.Add(commandBindingCsvExport);
            CsvButton.Command = CommandCsvExport;

            // The delivered-instance commands have no CanExecute handler and also run with no
            // selection; in that case ExportDeliveredInstances lists every delivered instance, not
            // just those of one inventory.
            var commandBindingPrintDeliveries = new CommandBinding(CommandPrintDeliveredInstances, CommandPrintDeliveredInstances_Executed);
            CommandBindings.Add(commandBindingPrintDeliveries);
            PrintButton.ExportPrintInventoryDeliveredInstancesButton.Command = CommandPrintDeliveredInstances;
            // These two menu entries are made visible here explicitly; the other export entries
            // keep the visibility set in their own controls.
            PrintButton.ExportPrintInventoryDeliveredInstancesButton.Visibility = Visibility.Visible;
            var commandBindingPdfDeliveries = new CommandBinding(CommandPdfDeliveredInstances, CommandPdfDeliveredInstances_Executed);
            CommandBindings.Add(commandBindingPdfDeliveries);
            PdfButton.ExportPdfInventoryDeliveredInstancesButton.Command = CommandPdfDeliveredInstances;
            PdfButton.ExportPdfInventoryDeliveredInstancesButton.Visibility = Visibility.Visible;

            var commandBindingTransfer = new CommandBinding(CommandTransfer, CommandTransfer_Executed, CanTransfer);
            CommandBindings.Add(commandBindingTransfer);
            TransferButton.Command = CommandTransfer;
            var commandBindingEdit = new CommandBinding(CommandEdit, EditButton_Click_1, CanEdit);
            CommandBindings.Add(commandBindingEdit);
            EditButton.Command = CommandEdit;
            var commandBindingDelete = new CommandBinding(CommandDelete, DeleteButton_Click_1, CanDelete);
            CommandBindings.Add(commandBindingDelete);
            DeleteButton.Command = CommandDelete;

            var commandBindingArchive = new CommandBinding(CommandArchive, CommandArchive_Executed);
            CommandBindings.Add(commandBindingArchive);
            ArchiveButton.Command = CommandArchive;

            var commandBindingUnarchive = new CommandBinding(CommandUnarchive, CommandUnarchive_Executed);
            CommandBindings.Add(commandBindingUnarchive);
            UnarchiveButton.Command = CommandUnarchive;

            var commandBindingCancel = new CommandBinding(CommandCancel, CloseButton_Click_1);
            CommandBindings.Add(commandBindingCancel);
            CloseButton.Command = CommandCancel;

            // Escape runs CommandCancel, which reaches CloseButton_Click_1 and closes the window.
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            // Exactly one row: zero or two or more selected rows disable the command.
            e.CanExecute = DataGridInventoryOverview.SelectedItems.Count == 1;
        }

        private void CanTransfer(object sender, CanExecuteRoutedEventArgs e)
        {
            // A hard cast: a null selection is still possible here and is checked on the next line
            // before any member access.
            var inventory = (Inventory)DataGridInventoryOverview.SelectedItem;
            // Every condition must hold. There must be one selected inventory that has articles
            // and is not deleted, and the user must hold the ARTICLE/TRANSFER right. If
            // InventoryTransferOnlyPossibleAfterFinish is set, the inventory must be finished. If
            // InventorySingleTransfer is set, none of its articles may be transferred yet. For
            // example, with single transfer on, an inventory with one article already transferred
            // cannot be transferred again.
            e.CanExecute = DataGridInventoryOverview.SelectedItems.Count == 1 && (inventory != null) && inventory.InventoryArticles.Count > 0 && !inventory.IsDeleted
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, AccessEditorEnum.ARTICLE, AccessRightEditorEnum.TRANSFER)
                && (!DataCollection.CurrentInstance.IxriNoSettings.InventoryTransferOnlyPossibleAfterFinish || inventory.IsFinished)
                && (DataCollection.CurrentInstance.IxriNoSettings.InventorySingleTransfer ? inventory.InventoryArticles.All(ia => !ia.IsTransferredToWarehouseStoragePlace) : true);
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one row that is neither finished nor deleted, plus the
            // ARTICLE/INVENTORY right. The selected item is cast twice, without a separate null
            // check.
            e.CanExecute = DataGridInventoryOverview.SelectedItems.Count == 1 && !((Inventory)DataGridInventoryOverview.SelectedItem).IsFinished && !((Inventory)DataGridInventoryOverview.SelectedItem).IsDeleted &&
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, AccessEditorEnum.ARTICLE, AccessRightEditorEnum.INVENTORY);
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            var inventory = DataGridInventoryOverview.SelectedItem as Inventory;
            // Deletion is allowed only for an inventory that has not been started, finished or
            // deleted, and only with the ARTICLE/DELETE right. An inventory that has been started
            // can no longer be deleted from here.
            e.CanExecute = DataGridInventoryOverview.SelectedItems.Count == 1 && inventory != null && !inventory.IsDeleted && !inventory.IsStarted
                && !inventory.IsFinished && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, AccessEditorEnum.ARTICLE, AccessRightEditorEnum.DELETE);
        }

        private void TranslateControls(DataCollection dataCollection)
        {
            // The culture is initialised before the translator instance is fetched, so every
            // lookup below uses the current culture.
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            controlTranslator.TranslateWindow(this, "TitleInventoryOverview");
            TextBoxFilterSearchMaterial.TranslateControls(dataCollection);
            controlTranslator.TranslateCheckbox(CheckBoxShowArchived, "CheckboxShowArchived");
            controlTranslator.TranslateButton(CompareButton, "ButtonCompare");
            CompareButton.ToolTip = controlTranslator.TranslateCode("ToolTipInventoryOverviewCompare");
            // The PDF and print buttons are dropdown-style controls: the button and each of its
            // nested entries get their own translation key.
            controlTranslator.TranslateButton(PdfButton, "ButtonPdf");
            PdfButton.ToolTip = controlTranslator.TranslateCode("ToolTipInventoryOverviewPdfButton");
            controlTranslator.TranslateButton(PdfButton.ExportPdfInventoryDetailedButton, "ButtonPdfData");
            controlTranslator.TranslateButton(PdfButton.ExportPdfInventorySummarizedButton, "ButtonPdfBlank");
            controlTranslator.TranslateButton(PdfButton.ExportPdfInventoryDeliveredInstancesButton, "ButtonPdfDeliveredInstances");
            controlTranslator.TranslateButton(PrintButton, "ButtonPrint");
            PrintButton.ToolTip = controlTranslator.TranslateCode("ToolTipInventoryOverviewPrintButton");
            controlTranslator.TranslateButton(PrintButton.ExportPrintInventoryDetailedButton, "ButtonPrintData");
            controlTranslator.TranslateButton(PrintButton.ExportPrintInventorySummarizedButton, "ButtonPrintBlank");
            controlTranslator.TranslateButton(PrintButton.ExportPrintInventoryDeliveredInstancesButton, "ButtonPrintDeliveredInstances");
            controlTranslator.TranslateButton(CsvButton, "ButtonCsv");
            controlTranslator.TranslateButton(TransferButton, "ButtonTransfer");
            controlTranslator.TranslateButton(EditButton, "ButtonEdit");
            EditButton.ToolTip = controlTranslator.TranslateCode("ToolTipInventoryOverviewEditButton");
            controlTranslator.TranslateButton(DeleteButton, "ButtonDelete");
            DeleteButton.ToolTip = controlTranslator.TranslateCode("ToolTipInventoryOverviewDeleteButton");

            // The archive buttons reuse grid header keys rather than button keys.
            controlTranslator.TranslateButton(ArchiveButton, "GridArchive");
            controlTranslator.TranslateButton(UnarchiveButton, "GridUnarchive");

            controlTranslator.TranslateButton(CloseButton, "ButtonClose");
        }

        private void RefreshDataGridColumns(bool renderArchivedColumn = false)
        {
            // Columns are cleared first because the method is called again whenever the archive
            // checkbox changes; without this the configured columns would be added twice.
            DataGridInventoryOverview.Columns.Clear();
            // Renders the columns listed in the configuration's InventoryColumns; the two extra
            // arguments are passed through to DataGridControls unchanged.
            DataGridControls.RenderDataGridColumns(DataGridInventoryOverview, _dataCollection.Configuration.InventoryColumns, true, 0);

            if (renderArchivedColumn)
            {
                // The IsArchived column is appended after the configured ones, only while archived
                // inventories are shown.
                DataGridControls.AddBoundTemplateColumn(DataGridInventoryOverview, new GridColumnRepresentative("IsArchived", "GridIsArchived"));
            }
        }

        private void CheckBoxShowArchived_Checked_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen covers the reload and is stopped in finally, even when loading
                // throws.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingScreen);
                // Reloads all inventories with the flag set to true, then rebuilds columns and
                // grid so the archived flag column appears.
                _dataCollection.GetAllInventories(true);
                _inventories = _dataCollection.Inventories.ToList();
                RefreshDataGridColumns(renderArchivedColumn: true);
                FilterDataGrid();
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

        private void TextBoxFilterSearchMaterial_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Each keystroke runs a new filter query; exceptions are logged so typing never
                // closes the window.
                FilterDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void FilterDataGrid()
        {
            // ItemsSource is cleared before the new sequence is assigned, so the grid drops its
            // old rows before the new ones are bound.
            DataGridInventoryOverview.ItemsSource = null;
            // The search result is reloaded through the SQL filter on every call rather than taken
            // from _inventories. Deleted inventories never show, even with the archive box
            // checked; the column added while showing archived ones shows the archived flag.
            var tempInventories = InventorySqlFilter.Filter(_dataCollection, TextBoxFilterSearchMaterial.TextBoxSearch.Text).Where(i => !i.IsDeleted);

            // IsChecked is a nullable bool. Only an explicit false hides archived rows; an
            // indeterminate (null) checkbox shows them like a checked one.
            if (CheckBoxShowArchived.IsChecked == false)
                tempInventories = tempInventories.Where(i => !i.IsArchived).ToList();

            // With the archive box checked, the bound sequence is the lazily evaluated Where and
            // is not materialised into a list.
            DataGridInventoryOverview.ItemsSource = tempInventories;
        }

        private void ResetButton_MouseLeftButtonUp_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing the text raises TextChanged, which already filters. The explicit call
                // that follows filters a second time.
                TextBoxFilterSearchMaterial.TextBoxSearch.Text = string.Empty;
                FilterDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxShowArchived_Unchecked_1(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingScreen);
                // The parameterless reload is the counterpart of the checked handler's
                // GetAllInventories(true); the columns are then rebuilt without the archived
                // column.
                _dataCollection.GetAllInventories();
                _inventories = _dataCollection.Inventories.ToList();
                RefreshDataGridColumns();
                FilterDataGrid();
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

        private void CommandPrintDeliveredInstances_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Index 1 selects print and index 0 selects PDF, the same convention
                // PrintInventory uses.
                ExportDeliveredInstances(1);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandPdfDeliveredInstances_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                ExportDeliveredInstances(0);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ExportDeliveredInstances(int index)
        {
            // Uses the static current DataCollection instead of the _dataCollection field for the
            // database client and the instance lookup.
            var dc = DataCollection.CurrentInstance;
            var database = dc.Client;

            var deliveredInventoryArticles = new List<InventoryArticle>();

            // Each row of the stored procedure gives a transfer hashcode in column 0 and a storage
            // place in column 1. The hashcode is looked up in ArticleInstances, and rows that find
            // no instance are skipped.
            database.QueueDbStoredProcCommand("PUBLIC_ARTICLE_GET_DELIVERED_INSTANCES", (command) =>
            {
                using (var dataReader = command.ExecuteReader())
                {
                    while (dataReader.Read())
                    {
                        var transferHashcode = dataReader.GetString(0);
                        var place = dataReader.GetString(1);


                        var instance = dc.ArticleInstances[transferHashcode];

                        if (instance != null)
                        {
                            // Each found instance is wrapped in a new InventoryArticle that
                            // carries the delivered storage place instead of the instance's own.
                            deliveredInventoryArticles.Add(new InventoryArticle(instance) { WarehouseStoragePlace = place });
                        }
                    }
                }
            });

            // With one inventory selected, the list is narrowed to instances whose Article equals
            // (==) an article in that inventory; with no selection the whole list is printed.
            var selectedInventory = DataGridInventoryOverview.SelectedItem as Inventory;

            if (selectedInventory != null)
            {
                // Entries with a null Article are dropped here, which keeps the later sort by
                // Article.Summary.Name free of null articles.
                deliveredInventoryArticles = deliveredInventoryArticles.Where(ia => ia.Article != null && selectedInventory.InventoryArticles.Any(sia => sia?.Article == ia.Article)).ToList();
            }

            // The result goes into a new Inventory object that is printed but never passed to
            // StoringProcessor. The articles are sorted by summary name.
            PrintInventory(index, new Inventory()
            {
                InventoryArticles = deliveredInventoryArticles.OrderBy(i => i.Article.Summary.Name).ToList()
            });
        }

        private void CommandTransfer_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridInventoryOverview.SelectedItem != null)
                {
                    var selectedInventory = (Inventory)DataGridInventoryOverview.SelectedItem;

                    TransferInventoryArticlesAction transferAction;
                    // Works on a copy of the article list, so removing entries below does not
                    // change the selected inventory's own collection.
                    List<InventoryArticle> inventoryArticleListToTransfer = selectedInventory.InventoryArticles.ToList();

                    // some articles have been transferred already: leave them out unless the user confirms
                    if (!(inventoryArticleListToTransfer.All(i => !i.IsTransferredToWarehouseStoragePlace) || PopupControls.YesNoDialogue(this, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageInventoryHasTransferredItems"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TitleWarning")) == MessageBoxResult.Yes))
                    {
                        inventoryArticleListToTransfer = inventoryArticleListToTransfer.Where(i => !i.IsTransferredToWarehouseStoragePlace).ToList();
                    }

                    // first check if we should handle not detected inventoryarticles
                    if (!selectedInventory.IsAdditive)
                    {
                        // Mass articles are never treated as undetected. The selected articles are
                        // taken out of the transfer list whatever the user answers next, so they
                        // never reach TransferInventoryArticlesAction.
                        var notDetectedInventoryArticles = inventoryArticleListToTransfer.Where(i => !i.IsMassArticle && !i.IsDetected).ToList();
                        inventoryArticleListToTransfer.RemoveAll(i => notDetectedInventoryArticles.Contains(i));

                        // inventory is not additive and has undetected instances
                        if (notDetectedInventoryArticles.Count > 0)
                        {
                            // archive not detected instances
                            if (PopupControls.YesNoDialogue(this, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.GetTranslation("QuestionInventoryArchiveNotDetectedItems"), DataCollection.CurrentInstance.GetTranslation("QuestionInventoryArchiveNotDetectedItemsHeadline")) == MessageBoxResult.Yes)
                            {
                                // archive & log history
                                foreach (var ia in notDetectedInventoryArticles)
                                {
                                    // Each article is looked up again by hashcode in the current
                                    // instance cache before it is changed. An article that is no
                                    // longer found, or that is assigned to a process
                                    // (WhereIsProcess), is neither archived nor marked as
                                    // transferred.
                                    ia.Article = DataCollection.CurrentInstance.ArticleInstances[ia.Article?.Hashcode];
                                    if (ia.Article != null && ia.Article.WhereIsProcess == null)
                                    {
                                        // Archives the article and marks both it and the inventory
                                        // entry as changed and transferred, so a later transfer
                                        // skips this entry.
                                        ia.Article.IsArchived = true;
                                        ia.Article.HasChanged = true;
                                        ia.IsTransferredToWarehouseStoragePlace = true;
                                        ia.HasChanged = true;

                                        StoringProcessor.HandleStorable(ia.Article);
                                        // Writes two history entries: the usual edit entry, and an
                                        // ARCHIVED entry whose source name is the translated
                                        // template formatted with the inventory's name.
                                        HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Article, ia.Article);

                                        History historyArchived = HistoryHandlerController.PrepareHistory(_dataCollection, "ARCHIVED", HistoryParticipatorType.Article, ia.Article);
                                        historyArchived.Source.OverrideName = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("HistoryArchivedByInventory"), selectedInventory.Name);
                                        HistoryHandlerController.AddHistory(_dataCollection, historyArchived);
                                    }
                                }

                                StoringProcessor.HandleStorable(notDetectedInventoryArticles);
                            }
                            else
                            {
                                // When the user declines, undetected articles are only marked as
                                // transferred, without archiving. With InventorySingleTransfer on,
                                // this also makes CanTransfer reject the inventory afterwards.
                                foreach (var ia in notDetectedInventoryArticles)
                                {
                                    ia.IsTransferredToWarehouseStoragePlace = true;
                                }
                            }

                            StoringProcessor.HandleStorable(notDetectedInventoryArticles);
                        }
                    }

                    // commit
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingScreen);
                    // The remaining detected and mass articles run through the transfer action at
                    // warning level. Any storables the action collects are saved on the next line.
                    transferAction = ControllerActionExecuter.Execute<TransferInventoryArticlesAction, InventoryArticle>(inventoryArticleListToTransfer, errorLevel: ErrorLevel.Warning);
                    StoringProcessor.HandleStorable(transferAction.StorablesToStore);

                    // Only errors aimed at the user are shown, joined one per line in a single
                    // dialog. The article tab is refreshed only when there are none.
                    if (transferAction.ExecutionErrors.Count(err => err.LogTarget == LogTarget.User) > 0)
                    {
                        var errorBuilder = new StringBuilder();

                        foreach (var error in transferAction.ExecutionErrors.Where(err => err.LogTarget == LogTarget.User))
                        {
                            errorBuilder.AppendLine(error.Message);
                        }

                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, errorBuilder.ToString(), _dataCollection.Configuration.TranslationCollection.GetTranslation("Error"));
                    }
                    else
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageInventoryTransferComplete"), _dataCollection.Configuration.TranslationCollection.GetTranslation("Info"));
                        Di.Get<ITabManager>().RefreshDataGrid(TabManagerTabs.Article);
                    }

                    // Runs whether the transfer reported user errors or not, once the action and
                    // the dialogs have finished.
                    InventoryController.DeleteInventoryProcesses(_dataCollection, selectedInventory);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Stops the splash screen on every exit path, including an exception thrown before
                // it was shown.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void EditButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridInventoryOverview.SelectedItem != null)
                {
                    var selectedInventory = (Inventory)DataGridInventoryOverview.SelectedItem;
                    // The editor opens as a modal child of this window. The grid is filtered again
                    // after it closes so changes show.
                    InventoryHandler inventoryHandler = new InventoryHandler(_dataCollection, selectedInventory);
                    inventoryHandler.Owner = this;
                    inventoryHandler.ShowDialog();
                    FilterDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CompareButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Comparison needs between 2 and 8 selected inventories inclusive. For example, 1
                // or 9 selected rows show the validation popup instead.
                if (DataGridInventoryOverview.SelectedItems != null && DataGridInventoryOverview.SelectedItems.Count > 1 && DataGridInventoryOverview.SelectedItems.Count <= 8)
                {
                    var inventoryList = new List<Inventory>();

                    for (int i = 0; i < DataGridInventoryOverview.SelectedItems.Count; i++)
                    {
                        // Rows are copied in selection order, which is the order the comparison
                        // window receives.
                        inventoryList.Add((Inventory)DataGridInventoryOverview.SelectedItems[i]);
                    }

                    var inventoryOverviewHandler = new InventoryComparisonHandler(_dataCollection, inventoryList);
                    inventoryOverviewHandler.Owner = this;
                    inventoryOverviewHandler.ShowDialog();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseTwoToEightInventories"), false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void PdfPrintExportDetailedInventory(int pdfPrintSelectorSelectedIndex)
        {
            try
            {
                if (DataGridInventoryOverview.SelectedItem != null)
                {
                    var selectedInventory = (Inventory)DataGridInventoryOverview.SelectedItem;
                    // Replaces the selected inventory's article list with a sorted copy: by
                    // storage place, then name, then available before unavailable (descending
                    // bool), then not new before new. The inventory keeps this order after the
                    // export.
                    selectedInventory.InventoryArticles = selectedInventory.InventoryArticles.OrderBy(ia => ia.WarehouseStoragePlace).ThenBy(ia => ia.Name).ThenByDescending(ia => ia.IsAvailable).ThenBy(ia => ia.IsNew).ToList();
                    PrintInventory(pdfPrintSelectorSelectedIndex, selectedInventory);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void PdfPrintExportBlankInventory(int pdfPrintSelectorSelectedIndex)
        {
            try
            {
                // A blank form is a new inventory with 10 empty, already loaded article rows.
                var newInventory = new Inventory()
                {
                    IsLoaded = true
                };

                for (int i = 0; i < 10; i++)
                {
                    var newInventoryArticle = new InventoryArticle()
                    {
                        IsLoaded = true
                    };
                    newInventory.InventoryArticles.Add(newInventoryArticle);
                }

                // The blank inventory is saved before printing. Afterwards it is marked deleted
                // and saved again, so FilterDataGrid never lists it.
                StoringProcessor.HandleStorable(newInventory);

                PrintInventory(pdfPrintSelectorSelectedIndex, newInventory);

                newInventory.IsDeleted = true;
                StoringProcessor.HandleStorable(newInventory);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void PrintInventory(int pdfPrintSelectorSelectedIndex, Inventory inventory)
        {
            // The same index both sets the PDF/print selector and, when it equals 1, is passed as
            // a flag to PdfHandler. The dialog opens only if the handler reports FullyInitialized.
            var handler = new PdfHandler(_dataCollection, this, new List<IExportable>() { inventory }, pdfPrintSelectorSelectedIndex == 1, enablePrintOverride: true, showBackground: true);
            if (handler.FullyInitialized)
            {
                // The export dialog is owned by this window's owner rather than by this window.
                handler.Owner = this.Owner;
                handler.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;
                handler.ShowDialog();
            }
        }

        private void PdfExportDetailed_Executed(object sender, RoutedEventArgs e)
        {
            PdfPrintExportDetailedInventory(0);
        }

        private void PrintExportDetailed_Executed(object sender, RoutedEventArgs e)
        {
            PdfPrintExportDetailedInventory(1);
        }

        private void CommandCsvExport_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridInventoryOverview.SelectedItem != null)
                {
                    var selectedInventory = (Inventory)DataGridInventoryOverview.SelectedItem;
                    // Uses the same in-place sort as the detailed PDF export, so CSV rows come out
                    // in the same order as the printed list.
                    selectedInventory.InventoryArticles = selectedInventory.InventoryArticles.OrderBy(ia => ia.WarehouseStoragePlace).ThenBy(ia => ia.Name).ThenByDescending(ia => ia.IsAvailable).ThenBy(ia => ia.IsNew).ToList();

                    var handler = new CSVAndExcelHandler();
                    // The articles themselves, not the inventory, are handed over as IExportable
                    // rows.
                    handler.InitializeCsvMode(_dataCollection, selectedInventory.InventoryArticles.Cast<IExportable>().ToList());
                    handler.Owner = this.Owner;
                    handler.ShowDialog();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void CommandPdfExportBlank_Executed(object sender, RoutedEventArgs e)
        {
            PdfPrintExportBlankInventory(0);
        }

        private void CommandPrintExportBlank_Executed(object sender, RoutedEventArgs e)
        {
            PdfPrintExportBlankInventory(1);
        }

        private void DeleteButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Confirmation comes first. Every selected inventory is then flagged deleted,
                // saved, and has its processes removed through InventoryController, although
                // CanDelete enables the command only for a single row.
                if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, OwnerType.Inventory.DisplayName) == MessageBoxResult.OK)
                {
                    if (DataGridInventoryOverview.SelectedItems != null && DataGridInventoryOverview.SelectedItems.Count > 0)
                    {
                        for (int i = 0; i < DataGridInventoryOverview.SelectedItems.Count; i++)
                        {
                            var inventory = (Inventory)DataGridInventoryOverview.SelectedItems[i];
                            inventory.IsDeleted = true;
                            StoringProcessor.HandleStorable(inventory);
                            InventoryController.DeleteInventoryProcesses(_dataCollection, inventory);
                        }

                        // The grid is filtered again, so the rows just flagged deleted disappear.
                        FilterDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandArchive_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The confirmation appears only when something is selected. Confirming archives
                // every selected inventory, whatever its current flag.
                if (DataGridInventoryOverview.SelectedItems.Count > 0
                    && PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchive"), _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupArchiveHeader")) == MessageBoxResult.OK)
                {
                    foreach (Inventory i in DataGridInventoryOverview.SelectedItems)
                    {
                        i.IsArchived = true;
                        StoringProcessor.HandleStorable(i);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandUnarchive_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Mirrors archiving: after confirmation, every selected inventory is unarchived
                // and saved one by one.
                if (DataGridInventoryOverview.SelectedItems.Count > 0
                    && PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupUnarchive"), _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupUnarchiveHeader")) == MessageBoxResult.OK)
                {
                    foreach (Inventory i in DataGridInventoryOverview.SelectedItems)
                    {
                        i.IsArchived = false;
                        StoringProcessor.HandleStorable(i);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CloseButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridInventoryOverview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a left-button double click opens the editor. It calls the edit handler
                // directly, outside the command's CanExecute check.
                if (e.ChangedButton == MouseButton.Left)
                {
                    // A double click opens the editor only with the inventory right. Finished
                    // counts still open, read-only, as the editor itself enforces.
                    if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, AccessEditorEnum.ARTICLE, AccessRightEditorEnum.INVENTORY))
                        EditButton_Click_1(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Forces any splash screen left from opening the window to close, then brings this
                // window to the front.
                SplashScreenFactory.StopSplashScreen(force: true);
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // When the window closes, focus returns to the owning window, if there is one.
                if (Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridInventoryOverview_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With a single row selected, only the button matching its archived flag is shown.
                // With zero or several rows, both buttons are shown.
                if (DataGridInventoryOverview.SelectedItems.Count == 1)
                {
                    var inventory = DataGridInventoryOverview.SelectedItem as Inventory;

                    ArchiveButton.Visibility = inventory.IsArchived ? Visibility.Collapsed : Visibility.Visible;
                    UnarchiveButton.Visibility = inventory.IsArchived ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    ArchiveButton.Visibility = Visibility.Visible;
                    UnarchiveButton.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
