/*
 * Command handlers for the positions grid of a process. Each Executed handler reads the selected
 * Position rows, or all shown rows, passes them to PositionCommands or opens a dialog handler, and
 * writes the dialog's result back onto the positions. In position-only editing mode it then
 * persists the changed positions through StoringProcessor, and it finishes by rebuilding the grid
 * with RefreshDataGridPositions. The CanExecute handlers enable commands from IsReadOnly, the
 * selection count, CurrentProcessVariation, settings and user rights. The handlers share
 * _dataCollection, _positions/Positions, _acceptedPositions and SelectedSubGroups with the rest of
 * the partial class, and they log exceptions rather than rethrowing them.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Microsoft.Extensions.DependencyInjection;
using CyraRex;
using CyraRex.Handler;
using CyraRex.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Extensions = IxriNo.DataWarehouse.Controller.Extensions;
using ListSortDirection = System.ComponentModel.ListSortDirection;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl
    {
        #region Commands

        private void MoveServicePositionToNewServiceProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // OfType skips selected items that are not Position objects, so this list can be
            // shorter than SelectedItems.Count without any error.
            var positions = DataGridArticles.SelectedItems.OfType<Position>().ToList();
            PositionCommands.MoveServicePositionToNewServiceProcess_CanExecute(this, e, positions);
        }

        private void MoveServicePositionToNewServiceProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The selection is read again here instead of reusing the CanExecute result,
                // because the selection can change between the two calls.
                var positions = DataGridArticles.SelectedItems.OfType<Position>().ToList();
                PositionCommands.MoveServicePositionToNewServiceProcess_Executed(this, e, positions);
            }
            catch (Exception err)
            {
                // The exception is logged and not rethrown, so a failed move leaves the control
                // running and the grid is not refreshed.
                err.Log();
            }
        }

        private void CommandExportExcel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var positions = DataGridArticles.SelectedItems.OfType<Position>().ToList();
            // With nothing selected the command falls back to every row in the grid's Items, so an
            // empty selection means "export all shown rows", not "export nothing".
            if (positions.Count == 0)
            {
                positions = DataGridArticles.Items.OfType<Position>().ToList();
            }
            PositionCommands.ExportExcelPositions_CanExecute(this, e, positions);
        }

        private void CommandExportExcel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Validation runs before the rows are collected, so the export carries whatever
                // state ValidatePositions leaves on the positions.
                if (CanValidate())
                {
                    ValidatePositions(true);
                }
                // This uses the same selection-or-all fallback as the CanExecute handler, so the
                // command acts on the same rows that enabled it.
                var positions = DataGridArticles.SelectedItems.OfType<Position>().ToList();
                if (positions.Count == 0)
                {
                    positions = DataGridArticles.Items.OfType<Position>().ToList();
                }
                PositionCommands.ExportExcelPositions_Executed(this, e, positions);
            }
            catch (Exception err)
            {
                err.Log();
            }
        }

        private void CanBulkEditLinkedProcesses(object sender, CanExecuteRoutedEventArgs e)
        {
            // && binds tighter than ||, so the check reads (editable, rows selected and variation
            // is Confirmation, Inquiry, Order or IncomingInvoice) OR (AllowOrderingOffer and
            // variation is Offer). The second branch does not look at IsReadOnly or the selection.
            e.CanExecute = !IsReadOnly && DataGridArticles != null && DataGridArticles.SelectedItems?.Count > 0
                               && CurrentProcessVariation.In(ProcessVariation.Confirmation,
                                                             ProcessVariation.Inquiry, ProcessVariation.Order,
                                                             ProcessVariation.IncomingInvoice) ||
                                   _dataCollection.IxriNoSettings.AllowOrderingOffer &&
                                   CurrentProcessVariation == ProcessVariation.Offer;
        }

        private void CanBulkEditPositionParameters(object sender, CanExecuteRoutedEventArgs e)
        {
            // If SelectedItems were null, the lifted comparison null > 0 yields false, so the
            // command stays disabled.
            e.CanExecute = !IsReadOnly && DataGridArticles != null && DataGridArticles.SelectedItems?.Count > 0;
        }

        private void CanPostEditCostCenters(object sender, CanExecuteRoutedEventArgs e)
        {
            // This enables the command when the process is editable and rows are selected, or when
            // it is read-only and the current user's rights mask holds
            // PROCESS/POST_EDIT_COST_CENTERS. The rights branch does not require a selection.
            e.CanExecute = !IsReadOnly && DataGridArticles != null && DataGridArticles.SelectedItems?.Count > 0
                           || IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                                                                                 _dataCollection
                                                                                    .CurrentUser.CombinedRightsBitMask,
                                                                                 "PROCESS", "POST_EDIT_COST_CENTERS");
        }

        private void OnPasteCommand(object sender, DataObjectPastingEventArgs e)
        {
            // Every paste into the element this handler is attached to is cancelled, so pasted
            // data never reaches it.
            e.CancelCommand();
        }

        #endregion


        #region Commands

        private void CommandOpenPositionSubGroup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Filter dataset
                SelectedSubGroups.Clear();
                // The as-cast means a parameter that is not a PositionSubGroup adds null to the
                // filter list. After Clear, the list holds exactly one entry.
                SelectedSubGroups.Add((e.Parameter as PositionSubGroup));

                // Listeners are notified of the new group before the grid is rebuilt with it.
                SelectedGroupChanged?.Invoke(this, null);

                RefreshDataGridPositions(null, false);
            }
            catch (Exception err)
            {
                err.Log();
            }
        }

        private void CommandReplaceArticle_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The dialog gets all article instances, the article types allowed for the current
                // process type, a snapshot of all positions and the selected ones.
                var replaceArticlesHandler = new ReplacePositionArticleHandler(_dataCollection, ArticleChooseManager.Instance);
                replaceArticlesHandler.Owner = _owner;
                // Cast<Position> throws on a non-Position selected item, and the catch block below
                // logs that.
                replaceArticlesHandler.AugmentForm(_dataCollection.ArticleInstances.ToList(),
                    ArticleType.GetArticleTypesForProcessType(CurrentProcessType), this._positions.ToList(),
                    DataGridArticles.SelectedItems.Cast<Position>().ToList());
                replaceArticlesHandler.ShowDialog();
                // Nothing is stored or refreshed unless the dialog was saved.
                if (replaceArticlesHandler.Saved)
                {
                    // In position-only editing mode, each changed position is flagged before the
                    // list is handed to StoringProcessor.
                    if (this.PositionOnlyEditingEnabled)
                    {
                        foreach (Position position in replaceArticlesHandler.ChangedPositions)
                        {
                            position.HasChanged = true;
                        }
                    }
                    // The changed positions are stored in both modes.
                    StoringProcessor.HandleStorable(replaceArticlesHandler.ChangedPositions);
                    RefreshDataGridPositions(null, false);
                }
            }
            catch (Exception err)
            {
                err.Log();
            }
        }

        /// <summary>
        /// Replaced/disposed current selected position and alls its linked articles by selecting an equal/matching alternative article
        /// (compare <see cref="CommandReplaceArticle_Executed"/>).
        /// The selection of alternative articles is provided by the defined ArticleAlternatives.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        private void CommandReplaceArticleWithAlternative_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                //Validation: Alternative articles for crew are stockyet not supported
                if (DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count>0)
                {
                    // A selected crew or transport position that already holds articles blocks the
                    // whole command with an info dialog. A null ArticleSummary makes the ?. chain
                    // null, and null == true is false, so such positions do not block.
                    if (DataGridArticles.SelectedItems.Cast<Position>().Any(p => p.ArticleSummary?.ArticleType.In(ArticleType.Crew, ArticleType.Transport)==true && p.Articles!=null && p.Articles.Count >0))
                    {
                        PopupControls.OkDialogue(_owner, _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositions"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositionsHeadline"));
                    }
                    else 
                    {
                        // A selected planning position blocks the command when any position in
                        // Positions already names it as ParentPlanningPositionHashcode.
                        if (DataGridArticles.SelectedItems.Cast<Position>().Any(p =>
                                p.IsPlanningPosition &&
                                Positions.Any(pChild => pChild.ParentPlanningPositionHashcode == p.Hashcode)))
                        {
                            PopupControls.OkDialogue(_owner, _dataCollection.Configuration,
                                _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePlanningPositionHasAlreadyChilds"),
                                _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePlanningPositionHasAlreadyChildsHeadline"));
                        }
                        else 
                        {
                            // The checks above cover every selected row, but only SelectedItem,
                            // the current row, is replaced.
                            var position = DataGridArticles.SelectedItem as Position;
                            //get alternative articles, add also articles which are bidirectional 

                            List<string> articleSummaryHashCodes = _dataCollection.ArticleAlternatives
                                .Where(aa => aa.SourceArticleSummaryHashcode == position.ArticleSummary?.Hashcode)
                                .Select(aa => aa.TargetArticleSummaryHashcode).ToList();
                            // Rules that name this article as their target add their source only
                            // when IsBidirectional is set. Example: a bidirectional rule A→B lets
                            // B be replaced by A, and the first query already offers B for A. If
                            // both directions are stored as rules, a hashcode can appear twice.
                            articleSummaryHashCodes.AddRange(_dataCollection.ArticleAlternatives.Where(aa =>
                                                                   aa.TargetArticleSummaryHashcode ==
                                                                   position.ArticleSummary?.Hashcode &&
                                                                   aa.IsBidirectional).Select(aa =>
                                                                   aa.SourceArticleSummaryHashcode)
                                                                  .ToList());

                            // Per-article-type discounts are passed to the dialog so the offered
                            // articles are priced with them.
                            Dictionary<ArticleType, decimal> discounts = GetDiscountsForPerson();
#pragma warning disable CS0612
                            // The dialog is seeded with the original position's pricing, currency,
                            // tax, working days, day factor, dates, cost centers, subgroup,
                            // discount and billing type, so the new positions start with the same
                            // terms.
                            var articleMassDisposalHandler = new ProcessArticleMassDisposalHandler(_dataCollection, CurrentProcess, CurrentProcessType, CurrentProcessVariation, ArticleType.GetArticleTypesForProcessType(CurrentProcessType), CurrentDate, CurrentCustomer, position.PriceGroup, position.PricePresentation, position.Currency, position.CurrencyExchangeFactor, discounts, position.Tax, position.WorkingDays, position.DayFactorType, position.DayFactorOverrideValue, position.PlannedInstallationDate, position.CostCenter, position.CounterCostCenter, CurrentSourceWarehouse, position.PositionSubGroup, position.Discount, position.BillingType, null, false, null);
#pragma warning restore CS0612
                            // The indexer resolves the collected hashcodes to summaries, so the
                            // dialog offers only the alternatives found above.
                            articleMassDisposalHandler.ArticlesToOrderBy =
                                _dataCollection
                                    .ArticleSummaries[
                                        articleSummaryHashCodes];
                            // This is called after ArticlesToOrderBy is set so the filter sees the
                            // alternatives list.
                            articleMassDisposalHandler.FilterArticleSummary();
                            articleMassDisposalHandler.Owner = _owner;
                            articleMassDisposalHandler.ShowDialog();
                            if (articleMassDisposalHandler.Saved)
                            {
                                Position cloneOfOriginalPosition = new Position();
                                position.Clone(ref cloneOfOriginalPosition, true, true, false, false, false, false);
                                //if articleAlternatives are child-positions then the complete list of childs will be cloned and simply disposed
                                Positions.SetPropertyRecursive( position,  (p, c) => p.Hashcode == c.ParentPositionHashcode,
                                    p =>
                                    {
                                        // The positions selected by SetPropertyRecursive are taken
                                        // out of disposition, packlist and delivery, and their
                                        // disposed quantity is set to zero. This happens before
                                        // the reason dialog, so these changes remain even when
                                        // that dialog is not saved.
                                        p.IgnoreForDispo = true;
                                        p.DisposedQuantity = 0;
                                        p.ShowOnPacklist = false;
                                        p.IgnoreForDelivery = true;
                                    });
                                
                                string reason = null;
                                // The reason is read and written through closures over the local
                                // variable, so it stays null unless the dialog sets it.
                                var simpleTextHandler = new SimpleTextHandler(_dataCollection.GetTranslation("TitleReason"), _dataCollection.GetTranslation("FormReason"),
                                    () => reason,
                                    s => reason = s)
                                {Owner = _owner};
                                simpleTextHandler.ShowDialog();
                                // Replacement positions are only built and inserted after the
                                // reason dialog is saved.
                                if (simpleTextHandler.Saved)
                                {
                                    //append Reason for replacement to selected position
                                    if (!string.IsNullOrEmpty(position.Comment2))
                                    {
                                        // The reason is appended after a " | " separator. Example:
                                        // "damaged" plus "out of stock" gives "damaged | out of
                                        // stock".
                                        var sb = new StringBuilder(position.Comment2);
                                        sb.AppendFormat(" | {0}", reason);
                                        position.Comment2 = sb.ToString();
                                    }
                                    else
                                    {
                                        // A null or empty Comment2 is simply replaced by the
                                        // reason, which may itself be null.
                                        position.Comment2 = reason;
                                    }


                                    // The insert list is built in this order: the dialog's
                                    // positions, then the reference-article positions for each
                                    // one, then all fast-forwarded positions last.
                                    var positionsToInsert = new List<Position>();
                                    List<Position> newPositions = articleMassDisposalHandler.Positions;
                                    positionsToInsert.AddRange(newPositions);
                                    var fastForwardedBiDirectionalPositions = new List<Position>();
                                    //fast foward disposition through biDirectional alternative articles (recursivly call alternative article Dispositions for replacement articles)
                                    foreach (Position newPosition in newPositions)
                                    {
                                        var resultPositions = new List<Position>();
                                        List<Position> fastForwardedPositions;
                                        // New positions take the original's subgroup so they
                                        // appear in the same group as the position they replace.
                                        newPosition.PositionSubGroup = position.PositionSubGroup;
                                        newPosition.SubGroupHashcode = position.SubGroupHashcode;
                                        // Alternatives always point at the root of the chain.
                                        // Example: B replaces A, so B's parent is A; C then
                                        // replaces B, and because B already has parent A, C's
                                        // parent is A as well.
                                        newPosition.AlternativeParentPositionHashcode =
                                            !string.IsNullOrEmpty(position.AlternativeParentPositionHashcode)
                                                ? position.AlternativeParentPositionHashcode
                                                : position.Hashcode;
                                        // The parent object is looked up by hashcode in Positions,
                                        // so it matches whatever entry Positions holds for that
                                        // hashcode.
                                        newPosition.AlternativeParentPosition = Positions[
                                            newPosition.AlternativeParentPositionHashcode];
                                        //append Reason for replacement to all childs
                                        if (!string.IsNullOrEmpty(newPosition.Comment2))
                                        {
                                            var sb = new StringBuilder(newPosition.Comment2);
                                            sb.AppendFormat(" | {0}", reason);
                                            newPosition.Comment2 = sb.ToString();
                                        }
                                        else
                                        {
                                            newPosition.Comment2 = reason;
                                        }

                                        // resultPositions and fastForwardedPositions are fresh
                                        // lists for each new position, and both are appended to
                                        // the collections built above.
                                        AugmentPositionsToAddByReferenceArticles(out resultPositions, out fastForwardedPositions, newPosition, false/*we have no customized pricing, we choose standard prices*/);
                                        positionsToInsert.AddRange(resultPositions);
                                        fastForwardedBiDirectionalPositions.AddRange(fastForwardedPositions);
                                    }
                                    // The fast-forwarded positions go after all the directly added
                                    // ones.
                                    positionsToInsert.AddRange(fastForwardedBiDirectionalPositions);

                                    foreach (Position pos in positionsToInsert)
                                    {
                                        // Every inserted position starts uncharged and is attached
                                        // to the current process.
                                        // CommandSetPositionAlternativeCurrent sets IsCharged back
                                        // to true when an alternative is chosen.
                                        pos.IsCharged = false;
                                        pos.Process = CurrentProcess;
                                    }

                                    // The list is passed by ref, so
                                    // HandleOptionalContainerChildPositions can change or replace
                                    // it before the insert below.
                                    HandleOptionalContainerChildPositions(ref positionsToInsert);
                                    //inserts all property -values which where not handled in clone or augment articles
                                    //calls StorableHandling-Processes too (also for parent positions)
                                    InsertNewPositions(positionsToInsert);

                                    //Persist new positions
                                    if (this.PositionOnlyEditingEnabled)
                                    {
                                        // In position-only editing mode each new position is
                                        // stored on its own after InsertNewPositions.
                                        foreach (Position pos in positionsToInsert)
                                        {
                                            StoringProcessor.HandleStorable(pos);
                                        }
                                    }
                                    RefreshDataGridPositions(null, false);
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception err)
            {
                err.Log();
            }
        }
        private void CommandSetPositionAlternativeCurrent_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var position = DataGridArticles.SelectedItem as Position;
                if (position != null)
                {
                    // The group key is the root of the alternative chain: the parent hashcode when
                    // the position is an alternative, otherwise its own hashcode.
                    string selectedHashcode = !string.IsNullOrEmpty(position.AlternativeParentPositionHashcode)
                                                  ? position.AlternativeParentPositionHashcode
                                                  : position.Hashcode;
                    // The group is the root position plus every alternative pointing to it, which
                    // can include the selected position itself.
                    foreach (Position p in Positions.Where(p =>
                                                               p.Hashcode == selectedHashcode ||
                                                               p.AlternativeParentPositionHashcode ==
                                                               selectedHashcode))
                    {
                        // This is a reference comparison. Every other member of the group is taken
                        // out of disposition, packlist and charging.
                        if (p != position)
                        {
                            p.IgnoreForDispo = true;
                            p.ShowOnPacklist = false;
                            p.IsCharged = false;

                            // Deactivated positions are stored one by one only in position-only
                            // editing mode; otherwise they stay changed in memory.
                            if (this.PositionOnlyEditingEnabled)
                            {
                                StoringProcessor.HandleStorable(p);
                            }
                        }
                    }

                    // The selected position becomes the active alternative. Example: root A with
                    // alternatives B and C, selecting C leaves A and B uncharged and off the
                    // packlist, while C is charged and shown.
                    position.IgnoreForDispo = false;
                    position.ShowOnPacklist = true;
                    position.IsCharged = true;

                    if (this.PositionOnlyEditingEnabled)
                    {
                        StoringProcessor.HandleStorable(position);
                    }
                    RefreshDataGridPositions(null, false);
                }
            }
            catch (Exception err)
            {
                err.Log();
            }
        }

        void CommandRefresh_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A full rebuild, with the same arguments the other commands use after a change.
                RefreshDataGridPositions(null, false);
            }
            catch (Exception err)
            {
                err.Log();
            }
        }

        private void CommandEditPlannedInstallationDate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The handler receives the selected positions; the chosen date is read back from
                // its ShippingDate.
                var positions = DataGridArticles.SelectedItems.Cast<Position>().ToList();
                var imanageHandler =
                    new PositionEditPlannedInstallationDateHandler(_dataCollection, positions);
                imanageHandler.Owner = _owner;
                imanageHandler.ShowDialog();
                if (imanageHandler.Saved)
                {
                    // This walks SelectedItems again, and the foreach variable type casts each
                    // item to Position.
                    foreach (Position position in DataGridArticles.SelectedItems)
                    {
                        // With the acceptance workflow on, a position that already has a date only
                        // gets a suggestion plus the suggesting user's hashcode, while a position
                        // without a date gets the date directly. With the workflow off, the date
                        // is always set.
                        if (_dataCollection.IxriNoSettings.InstallationdatesAcceptionWorkflow)
                        {
                            if (position.PlannedInstallationDate.HasValue)
                            {
                                position.SuggestedPlannedInstallationDate = imanageHandler.ShippingDate;
                                position.PlannedInstallationDateSuggestedByHashcode =
                                    _dataCollection.CurrentUser.Hashcode;
                            }
                            else
                            {
                                position.PlannedInstallationDate = imanageHandler.ShippingDate;
                            }
                        }
                        else
                        {
                            position.PlannedInstallationDate = imanageHandler.ShippingDate;
                        }
                    }
                    RefreshDataGridPositions(null, false);
                }
            }
            catch (Exception err)
            {
                err.Log();
            }
        }

        private void CommandEditPlannedRequestableDate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var positions = DataGridArticles.SelectedItems.Cast<Position>().ToList();
                var imanageHandler = new PositionEditPlannedRequestableDateHandler(_dataCollection, positions);
                imanageHandler.Owner = _owner;
                imanageHandler.ShowDialog();
                if (imanageHandler.Saved)
                {
                    // Unlike the installation-date command, nothing is copied back from the
                    // handler here; a save only triggers the refresh.
                    RefreshDataGridPositions(null, false);
                }
            }
            catch (Exception err)
            {
                err.Log();
            }
        }

        private void CommandAcceptSuggestedPlannedInstallationDate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // ToList takes a snapshot, so the refresh inside the loop does not change the
                // sequence being walked.
                foreach (Position position in DataGridArticles.SelectedItems.Cast<Position>().ToList())
                {
                    if (position.SuggestedPlannedInstallationDate.HasValue)
                    {
                        // The suggestion is copied into the real date and left in place;
                        // acceptance is recorded in the flag and in _acceptedPositions.
                        position.PlannedInstallationDate = position.SuggestedPlannedInstallationDate.Value;
                        position.SuggestedInstallationDateAccepted = true;
                        position.HasChanged = true;
                        _acceptedPositions.Add(position);
                    }
                    // The grid is refreshed once for every selected position, including positions
                    // without a suggestion.
                    RefreshDataGridPositions(null, false);
                }

            }
            catch (Exception err)
            {
                err.Log();
            }
        }

        private void CommandDeclineSuggestedPlannedInstallationDate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Declining walks all of _positions, not the selection, so every pending
                // suggestion in the process is declined at once. PlannedInstallationDate and
                // HasChanged are left untouched.
                foreach (Position position in _positions)
                {
                    if (position.SuggestedPlannedInstallationDate.HasValue)
                    {
                        position.SuggestedInstallationDateAccepted = false;
                        _acceptedPositions.Add(position);
                    }
                }
                RefreshDataGridPositions(null, false);
            }
            catch (Exception err)
            {
                err.Log();
            }
        }

        void CommandSyncTranslationsFromSourceArticleSelection_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Without a selection the handler returns early, but the finally block below still
                // calls StopSplashScreen.
                if (DataGridArticles == null || DataGridArticles.SelectedItems == null || DataGridArticles.SelectedItems.Count <= 0)
                {
                    return;
                }
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);

                // Only article and service positions that have an ArticleSummary receive
                // translations copied from their source summary.
                foreach (var position in DataGridArticles.SelectedItems.Cast<Position>().Where(p=> p.PositionType.In(PositionType.Article, PositionType.Service) && p.ArticleSummary!=null).ToList())
                {
                    TranslationController.CopyTranslations(position.ArticleSummary, position);
                }

                // With automated validation on, ValidatePositionsWithSave takes the place of the
                // plain refresh.
                if (_dataCollection.Configuration.AutomateProcessValidation)
                {
                    ValidatePositionsWithSave();
                }
                else
                {
                    RefreshDataGridPositions(null, false);
                }
                // Subscribers receive the whole _positions collection, not just the updated rows.
                PositionsChanged?.Invoke(this, this._positions);
            }
            catch (Exception err)
            {
                // Logs through ExceptionLog.Log directly; the other handlers use the err.Log()
                // form.
                ExceptionLog.Log(err);
            }
            finally
            {
                // Runs on success, on error and on the early return, so the splash screen is never
                // left open.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        #endregion
    }
}
