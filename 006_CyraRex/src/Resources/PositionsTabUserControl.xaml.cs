/*
 * Runs the positions tab's commands for a process: syncing selected or all positions from their
 * source articles, recalculating prices, toggling flags, opening calculation, copy and import
 * dialogs, and exporting packing lists. The sync commands share one path. They show a splash
 * screen, filter the positions, hand them to PositionController or ProcessController or to
 * SyncFromSourceArticle, and then either validate with save or only refresh the grid, depending on
 * AutomateProcessValidation. Last, they raise PositionsChanged with the full _positions
 * collection. The dialog commands refresh the grid or add positions only when the dialog reports
 * Saved. Exceptions are logged and not rethrown.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IxriNo.Visuals.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyraRex.Handler;
using Position = IxriNo.DataWarehouse.Models.Storable.Position;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        // -----------------------------------------------------------------------------------------------------------------------
        #region Handler

        #region Commands/ Command Handler

        #region CommandSyncNameInfosFromSourceArticle

        private void CommandSyncNameInfosFromSourceArticleSelection_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The finally block calls StopSplashScreen on every exit from this try: a normal
            // finish, a logged exception, and also the early return on an empty selection, which
            // happens before any splash screen is shown.
            try
            {
                // With no grid, no selection object or an empty selection, the command does
                // nothing apart from the finally block.
                if (DataGridArticles == null || DataGridArticles.SelectedItems == null || DataGridArticles.SelectedItems.Count <= 0) return;

                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.UpdateData);
                // Keeps only Article and Service positions that have an ArticleSummary; other
                // selected rows are skipped without notice. Cast<Position> throws
                // InvalidCastException if a selected item is not a Position, and the catch below
                // logs that. ToList fixes the set before the loop changes the positions.
                var positionsToHandle = DataGridArticles.SelectedItems.Cast<Position>()
                    .Where(p => p.PositionType.In(PositionType.Article, PositionType.Service) && p.ArticleSummary != null).ToList();
                foreach (var item in positionsToHandle)
                {
                    // Whether prices are copied along with the name data depends on the
                    // PositionSyncDataIncludePrices setting; the other two flags are passed as
                    // false.
                    PositionController.CopySummaryDataToPosition(item, false, _dataCollection.IxriNoSettings.PositionSyncDataIncludePrices, false);
                    // Marks each synced position as modified so the change is picked up with the
                    // others.
                    item.HasChanged = true;
                }

                // A single history entry covers the whole batch and is written after the loop. The
                // string names the operation that did the sync.
                PositionController.WriteSyncPositionFromSourceArticleHistroy(_dataCollection, "SyncNameInfosFromSourceArticleSelection", _process, positionsToHandle);

                // With automatic validation on, the positions are validated and saved; otherwise
                // the grid is only refreshed and nothing is validated here.
                if (_dataCollection.Configuration.AutomateProcessValidation) ValidatePositionsWithSave();
                else RefreshDataGridPositions();
                // Subscribers get the complete _positions collection, not just the positions that
                // were synced.
                PositionsChanged?.Invoke(this, _positions);
            }
            catch (Exception exception)
            {
                ExceptionLog.Log(exception);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion CommandSyncNameInfosFromSourceArticle

        #region CommandSyncPrice

        private void CommandSyncPriceSelection_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridArticles == null || DataGridArticles.SelectedItems == null || DataGridArticles.SelectedItems.Count <= 0) return;

                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.UpdateData);
                // Unlike the name sync and the full sync, only Article positions qualify here;
                // Service positions are left out of the price recalculation.
                var positionsToHandle = DataGridArticles.SelectedItems.Cast<Position>().Where(p => p.PositionType == PositionType.Article && p.ArticleSummary != null).ToList();
                // The controller gets the filtered list and a label string, which marks the
                // recalculation as coming from this selection command.
                ProcessController.RecalculatePositionsPrice(_dataCollection, "RecalculatePositionsPrice-SyncPriceSelection", _process, positionsToHandle);

                if (_dataCollection.Configuration.AutomateProcessValidation) ValidatePositionsWithSave();
                else RefreshDataGridPositions();
                PositionsChanged?.Invoke(this, _positions);
            }
            catch (Exception exception)
            {
                ExceptionLog.Log(exception);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion CommandSyncPrice

        #region CommandSyncFromSourceArticle

        private void CommandSyncFromSourceArticleSelection_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same guard as the other selection commands: an empty or missing selection leaves
                // the positions untouched.
                if (DataGridArticles == null || DataGridArticles.SelectedItems == null || DataGridArticles.SelectedItems.Count <= 0) return;

                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.UpdateData);
                // Same filter as the name sync: Article or Service positions that have a non-null
                // ArticleSummary.
                var positionsToHandle = DataGridArticles.SelectedItems.Cast<Position>()
                    .Where(p => p.PositionType.In(PositionType.Article, PositionType.Service) && p.ArticleSummary != null).ToList();

                // SyncFromSourceArticle catches and logs its own exceptions. If it fails part way,
                // this method still goes on to validate or refresh and to raise PositionsChanged.
                SyncFromSourceArticle(positionsToHandle);

                if (_dataCollection.Configuration.AutomateProcessValidation) ValidatePositionsWithSave();
                else RefreshDataGridPositions();
                PositionsChanged?.Invoke(this, _positions);
            }
            catch (Exception exception)
            {
                ExceptionLog.Log(exception);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void CommandSyncFromSourceArticleAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // This variant ignores the selection and needs only the grid to exist.
                if (DataGridArticles == null) return;

                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.UpdateData);
                // Reads from _positions instead of the grid selection, so every qualifying Article
                // or Service position in the process is synced, whether visible or selected or
                // not.
                var positionsToHandle = _positions.ToList().Where(p => p.PositionType.In(PositionType.Article, PositionType.Service) && p.ArticleSummary != null).ToList();

                SyncFromSourceArticle(positionsToHandle);

                if (_dataCollection.Configuration.AutomateProcessValidation) ValidatePositionsWithSave();
                else RefreshDataGridPositions();
                PositionsChanged?.Invoke(this, _positions);
            }
            catch (Exception exception)
            {
                ExceptionLog.Log(exception);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Rebuilds each given position from its article summary. For the allowed process types it
        /// copies the summary data, removes the position's dependents, collects positions for
        /// reference articles and, for containers, the container contents, and then inserts them
        /// all in one call per position. The history entry is written only if the loop finishes,
        /// because an exception jumps straight to the log in the catch.
        /// </summary>
        private void SyncFromSourceArticle(List<Position> positionsToHandle)
        {
            try
            {
                for (var i = 0; i < positionsToHandle.Count; i++)
                {
                    Position position = positionsToHandle[i];
                    // Discounts start as Person.DefaultDiscounts and are replaced by the current
                    // customer's discounts when a customer is set. They are only used by
                    // BuildContainer below.
                    var discounts = Person.DefaultDiscounts;
                    if (CurrentCustomer != null) discounts = CurrentCustomer.Discounts;

                    // Only rental, installation, manufacturing, selling and service processes are
                    // rebuilt. For any other process type the positions are left unchanged but are
                    // still passed to the history entry.
                    if (CurrentProcessType == ProcessType.RentalProcess || CurrentProcessType == ProcessType.InstallationProcess || CurrentProcessType == ProcessType.ManufacturingProcess
                        || CurrentProcessType == ProcessType.SellingProcess || CurrentProcessType == ProcessType.ServiceProcess)
                    {
                        PositionController.CopySummaryDataToPosition(position, false, _dataCollection.IxriNoSettings.PositionSyncDataIncludePrices, false);
                        // The removal runs after the summary copy and before any new positions are
                        // collected, so nothing gathered below can be affected by it.
                        RemovePositionRecursive(position, true, true);

                        // Two lists set the insert order: direct positions and container results
                        // go into itemsToAdd as they are found, and indirect positions are kept
                        // apart and appended at the end.
                        var itemsToAdd = new List<Position>();
                        var addPositionsToIndirect = new List<Position>();

                        // Collects the reference-article positions of the synced position itself,
                        // split into direct and indirect ones.
                        AugmentPositionsToAddByReferenceArticles(out var positionsToAdd, out var indirectPositionsToAdd, position);
                        itemsToAdd.AddRange(positionsToAdd);
                        addPositionsToIndirect.AddRange(indirectPositionsToAdd);

                        // Container articles get their contents rebuilt by BuildContainer; other
                        // articles only get the reference-article positions.
                        if (position.ArticleSummary.ArticleVariation == ArticleVariation.Container)
                        {
                            var containerConstructionResults = new List<Position>();

                            position.ShowOnPacklist = true;

                            // The container's Articles collection is emptied before BuildContainer
                            // runs, and BuildContainer receives the container position as its last
                            // argument.
                            position.Articles.Clear();
                            // Volumes and weights are ignored exactly when the summary does not
                            // use container dimensions. UseContainerDimensions = true gives
                            // IgnoreVolumes = IgnoreWeights = false.
                            position.IgnoreVolumes = !position.ArticleSummary.UseContainerDimensions;
                            position.IgnoreWeights = !position.ArticleSummary.UseContainerDimensions;

                            // Pricing and time values come from the container position (working
                            // days, day factor, tax, price group, amount limit, cost centers).
                            // Date, person, client and currency come from the current process. The
                            // results are written into containerConstructionResults.
                            ProcessController.BuildContainer(_dataCollection, position.WorkingDays, position.DayFactorType, position.DayFactorOverrideValue,
                                position.Tax, position.PriceGroup, position.PricePresentation, CurrentProcess.Date, CurrentProcess.Person, CurrentProcess.Client, CurrentProcess.Currency,
                                CurrentProcess.CurrencyExchangeFactor, discounts, containerConstructionResults, position.IsAmountLimitedContainerParent, position.ChargedAmount,
                                position.CostCenter, position.CounterCostCenter, CurrentSourceWarehouse, position);

                            // Each container result is followed by its own direct reference
                            // positions, and its indirect ones are held back. Example: a container
                            // with direct ref D and indirect ref I1 yields A (ref RA, indirect IA)
                            // and B. The final order is D, A, RA, B, I1, IA.
                            foreach (var containerConstructionResult in containerConstructionResults)
                            {
                                itemsToAdd.Add(containerConstructionResult);
                                AugmentPositionsToAddByReferenceArticles(out var containerPositionsToAdd, out var containerIndirectPositionsToAdd, containerConstructionResult);
                                itemsToAdd.AddRange(containerPositionsToAdd);
                                addPositionsToIndirect.AddRange(containerIndirectPositionsToAdd);
                            }
                        }

                        itemsToAdd.AddRange(addPositionsToIndirect);
                        // Insertion is skipped when nothing was collected, for example a
                        // non-container article with no reference articles.
                        if (itemsToAdd.Count > 0) InsertNewPositions(itemsToAdd);
                    }
                }

                // The history gets the full input list, including positions skipped because of the
                // process type.
                PositionController.WriteSyncPositionFromSourceArticleHistroy(_dataCollection, "SyncFromSourceArticle", _process, positionsToHandle);
            }
            catch (Exception exception)
            {
                ExceptionLog.Log(exception);
            }
        }
        #endregion CommandSyncFromSourceArticle

        #region CommandSetRequestable

        /// <summary>
        /// Each selected position's flag is inverted on its own rather than all being set to one
        /// value. A selection with true and false becomes false and true.
        /// </summary>
        private void CommandSetIsRequestable_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                foreach (Position position in DataGridArticles.SelectedItems) position.IsRequestable = !position.IsRequestable;
                // The grid is refreshed, but this command neither validates nor raises
                // PositionsChanged.
                RefreshDataGridPositions();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion CommandSetRequestable 

        #region CommandCalculateSellingPriceByTargetMargin

        /// <summary>
        /// The dialog works on a snapshot list of the selected positions; the grid is refreshed
        /// only if the dialog reports Saved.
        /// </summary>
        private void CommandCalculateSellingPriceByTargetMargin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var handler = new IxriNo.Visuals.Handler.PositionSellingPriceByMarginCalculationHandler(DataGridArticles.SelectedItems.Cast<Position>().ToList())
                {
                    Owner = _owner
                };
                handler.ShowDialog();
                if (handler.Saved) RefreshDataGridPositions();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion CommandCalculateSellingPriceByTargetMargin

        #region CommandPositionCopy

        /// <summary>
        /// The copy dialog gets the data collection, not the current selection; the grid is
        /// refreshed only after a save.
        /// </summary>
        private void CommandPositionCopy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var handler = new PositionCopyHandler(_dataCollection)
                {
                    Owner = _owner
                };
                handler.ShowDialog();
                if (handler.Saved) RefreshDataGridPositions();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion CommandPositionCopy

        #region CommandCalculateCashDiscount

        private void CommandCalculateCashDiscount_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The calculator starts from the process total computed from _positions and
                // _processDiscount, with the payment's discount or 0 when no payment is set.
                var handler = new CashDiscountCalculator(_dataCollection, Process.CalculateTotalValue(_positions, _processDiscount), CurrentProcess.Payment?.Discount ?? 0, CurrentCurrency, CurrentTax) { Owner = _owner };
                handler.ShowDialog();
                if (handler.Saved)
                {
                    // add the cash discount as position to the process
                    var cashDiscountPosition = new Position();
                    // The cash discount becomes an ordinary Article position flagged as loaded,
                    // with no article summary attached.
                    cashDiscountPosition.PositionType = PositionType.Article;
                    cashDiscountPosition.IsLoaded = true;
                    // The name comes from the "Skonto" translation key, and the same text is used
                    // for NameTranslated.
                    cashDiscountPosition.Name = _dataCollection.Configuration.TranslationCollection.GetTranslation("Skonto");
                    cashDiscountPosition.NameTranslated = cashDiscountPosition.Name;
                    // The net discount is negated so that the position lowers the total: a
                    // CashDiscountNet of 12.50 gives a SinglePrice of -12.50.
                    cashDiscountPosition.SinglePrice = handler.CashDiscountNet * -1;
                    // The tax comes from the calculator dialog, which may differ from the
                    // CurrentTax it was opened with.
                    cashDiscountPosition.SetTax(handler.Tax);
                    // The position is inserted only on save; cancelling the dialog leaves the
                    // positions unchanged.
                    InsertNewPosition(cashDiscountPosition);
                    RefreshDataGridPositions();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion CommandCalculateCashDiscount

        #region CommandImports

        private void CommandImportRealizzerFileExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Each import command differs only in the ProcessImportType it passes. The fourth
                // argument is null, and the current process is passed as the target.
                var handler = new ProcessImportHandler(_owner, _dataCollection, ProcessImportType.Realizzer, null, CurrentProcess) { Owner = _owner };
                handler.ShowDialog();
                if (handler.Saved)
                {
                    // The splash screen is closed in finally, so it is also closed if the import
                    // throws. The same applies to the other import
                    // commands.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.UpdateData, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
                    try { AddCreatePositionsSubGroupsFromImport(handler.CreatedPositions, handler.CreatedSubGroups); }
                    finally { SplashScreenFactory.StopSplashScreen(); }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandImportPythaFileExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same flow as the other imports, with the Pytha import type.
                var handler = new ProcessImportHandler(_owner, _dataCollection, ProcessImportType.Pytha, null, CurrentProcess) { Owner = _owner };
                handler.ShowDialog();
                if (handler.Saved)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.UpdateData, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
                    try { AddCreatePositionsSubGroupsFromImport(handler.CreatedPositions, handler.CreatedSubGroups); }
                    finally { SplashScreenFactory.StopSplashScreen(); }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandImportLiNearFileExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same flow as the other imports, with the LiNear import type.
                var handler = new ProcessImportHandler(_owner, _dataCollection, ProcessImportType.LiNear, null, CurrentProcess) { Owner = _owner };
                handler.ShowDialog();
                if (handler.Saved)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.UpdateData, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
                    try { AddCreatePositionsSubGroupsFromImport(handler.CreatedPositions, handler.CreatedSubGroups); }
                    finally { SplashScreenFactory.StopSplashScreen(); }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandImportEasyRaumFileExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same flow as the other imports, with the EasyRaum import type.
                var handler = new ProcessImportHandler(_owner, _dataCollection, ProcessImportType.EasyRaum, null, CurrentProcess) { Owner = _owner };
                handler.ShowDialog();
                if (handler.Saved)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.UpdateData, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
                    try { AddCreatePositionsSubGroupsFromImport(handler.CreatedPositions, handler.CreatedSubGroups); }
                    finally { SplashScreenFactory.StopSplashScreen(); }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandImportSketchUpFileExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var handler = new ProcessImportHandler(_owner, _dataCollection, ProcessImportType.SketchUp, null, CurrentProcess) { Owner = _owner };
                handler.ShowDialog();
                if (handler.Saved)
                {
                    // Only the SketchUp import stores the chosen file name, and it does so before
                    // the created positions are added.
                    LastImportedFileName = handler.FileName;
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.UpdateData, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
                    try { AddCreatePositionsSubGroupsFromImport(handler.CreatedPositions, handler.CreatedSubGroups); }
                    finally { SplashScreenFactory.StopSplashScreen(); }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion CommandImports

        #region Print and Export

        /// <summary>
        /// The five packing-list handlers differ only in PacklistType. Each passes the selected
        /// positions with the literal 1 and true as they stand, and always exports as Pdf.
        /// </summary>
        private void ButtonExportPrintPackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // OfType skips selected items that are not Position instead of throwing as Cast
                // would. An empty selection is passed on as an empty list.
                var positions = DataGridArticles.SelectedItems.OfType<Position>().ToList();

                ProcessUserControl.PackingListExportPdfPrintExecuted(_owner, _dataCollection, CurrentProcess, 1, PacklistType.GroupedBySubGroup, true, ExportType.Pdf, positions);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonExportPrintSummarizedPackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var positions = DataGridArticles.SelectedItems.OfType<Position>().ToList();

                // Groups the packing list by article group instead of by subgroup.
                ProcessUserControl.PackingListExportPdfPrintExecuted(_owner, _dataCollection, CurrentProcess, 1, PacklistType.GroupedByArticleGroup, true, ExportType.Pdf, positions);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonExportPrintGroupedBySubGroupAndTradePackingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var positions = DataGridArticles.SelectedItems.OfType<Position>().ToList();

                // Groups by both subgroup and trade.
                ProcessUserControl.PackingListExportPdfPrintExecuted(_owner, _dataCollection, CurrentProcess, 1, PacklistType.GroupedBySubGroupAndTrade, true, ExportType.Pdf, positions);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonExportPrintGroupedByTradePackagingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var positions = DataGridArticles.SelectedItems.OfType<Position>().ToList();

                // Groups by trade alone.
                ProcessUserControl.PackingListExportPdfPrintExecuted(_owner, _dataCollection, CurrentProcess, 1, PacklistType.GroupedByTrade, true, ExportType.Pdf, positions);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonExportPrintNonGroupedPackagingList_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var positions = DataGridArticles.SelectedItems.OfType<Position>().ToList();

                // PacklistType.Regular exports the selected positions without grouping.
                ProcessUserControl.PackingListExportPdfPrintExecuted(_owner, _dataCollection, CurrentProcess, 1, PacklistType.Regular, true, ExportType.Pdf, positions);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion Print and Export

        #endregion Commands/ Command Handler

        #endregion
    }
}
