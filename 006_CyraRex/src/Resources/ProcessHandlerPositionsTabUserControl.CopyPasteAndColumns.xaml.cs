/*
 * Copies and pastes positions in the positions tab and sets up the grid's columns and selection.
 * Copying puts the hashcodes of the selected stored positions, each with its whole tree, on the
 * clipboard as one comma-joined string. A separate clipboard format marks a cut. Pasting takes
 * those hashcodes and finds or loads each position. It checks the position's article types against
 * the current process type, then either clones the position (copy) or re-attaches the same
 * instance (cut) under the first selected subgroup. Parent links among the clones are then
 * remapped, and positions from another process can be repriced and given a new account and tax
 * before they are inserted and `PositionsChanged` is raised.
 */
namespace CyraRex.Resources
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using Controller;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Config;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.DataWarehouse.Models.Storable.Generator;
    using IxriNo.Visuals;
    using IxriNo.Visuals.Commands;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Controls;

    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        /// <summary>
        /// Used to insert pasted positions
        /// </summary>
        public List<Position> PastePosition(string[] hashcodes, bool cut = false, bool lastUsedPositionMode = false)
        {
            // Pairs each source position with its clone, so parent links can be redirected to the
            // clones once all of them exist.
            var translations = new List<Tuple<Position, Position>>();

            var pastedPositions = new List<Position>();

            // Only the first selected subgroup is used; when none is selected, pasted positions
            // get a null subgroup and subgroup hashcode.
            var subGroup = SelectedSubGroups.FirstOrDefault();

            foreach (var hashcode in hashcodes)
            {
                // Empty entries are skipped, for example those a split produces from a trailing
                // comma.
                if (!string.IsNullOrEmpty(hashcode))
                {
                    var position = _dataCollection.Positions[hashcode];

                    // A hashcode that is not in the collection is rebuilt from storage. It gets
                    // the translations of its article summary and its own copy of the control's
                    // working days, each linked back to it.
                    if (position == null)
                    {
                        position = new Position
                        {
                            Hashcode = hashcode,
                            IsStored = true
                        };

                        position.Load();
                        position.IsLoaded = true;

                        TranslationController.CopyTranslations(position.ArticleSummary, position);
                        position.WorkingDays = WorkingDayController.CloneWorkingDays(WorkingDays);
                        position.WorkingDays.ForEach(wd => wd.Position = position);
                    }

                    // Stays true unless the summary's article type, or the type of any attached
                    // article, is outside the types allowed for the current process type; a
                    // position with no summary passes the first check.
                    var normalArticle = true;

                    // Check if valid article type of position
                    if (position.ArticleSummary != null)
                    {
                        if (!ArticleType.GetArticleTypesForProcessType(CurrentProcessType).Contains(position.ArticleSummary?.ArticleType))
                        {
                            normalArticle = false;
                        }
                    }

                    // check for valid article type for single articles with a storeable article
                    foreach (var article in position.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article))
                    {
                        if (!ArticleType.GetArticleTypesForProcessType(CurrentProcessType).Contains(article?.Summary.ArticleType))
                        {
                            normalArticle = false;
                        }
                    }

                    if (normalArticle && !cut)
                    {
                        // Prevent cross-copy
                        var newPosition = new Position();
                        // The clone is recorded and added to the collection before `Clone` fills
                        // it.
                        translations.Add(new Tuple<Position, Position>(position, newPosition));
                        _dataCollection.Positions.Add(newPosition);
                        position.Clone(ref newPosition);
                        // This sets the root on the copy to the source hashcode; it must run after
                        // Clone so the cloned values do not overwrite it.
                        newPosition.RootPositionHashcode = position.Hashcode;
                        // The clone carries no articles and no serials; only the position data
                        // itself is copied.
                        newPosition.Articles.Clear();
                        newPosition.Serials.Clear(); // otherwise you can't copy

                        // Keeps the source's process hashcode, so the later comparison with
                        // `CurrentProcess` can tell that the position came from another process.
                        newPosition.ProcessHashcode = position.ProcessHashcode;
                        newPosition.PositionSubGroup = subGroup;
                        newPosition.SubGroupHashcode = subGroup?.Hashcode;
                        // Uses the control's working days unless the target subgroup has at least
                        // one of its own; in that case those are cloned and the position is marked
                        // to use the subgroup's days.
                        var workingDaysToClone = WorkingDays;
                        if (subGroup != null)
                        {
                            if (subGroup.WorkingDays?.Count > 0)
                            {
                                workingDaysToClone = subGroup.WorkingDays;
                                newPosition.WorkingDaysUsageVariation = WorkingDaysUsageVariation.UsePositionSubGroupWorkingDays;
                            }
                        }

                        newPosition.WorkingDays = WorkingDayController.CloneWorkingDays(workingDaysToClone);
                        // Must run after the working days are assigned, because the day factor is
                        // computed from them together with the scale found for the new position.
                        var rentalScale = RentalScale.GetRentalScaleForPosition(_dataCollection, newPosition);
                        newPosition.RentalScale = rentalScale;
                        newPosition.DayFactor = RentalScale.CalculateFactor(rentalScale, newPosition.WorkingDays);
                        newPosition.HasChanged = true;

                        pastedPositions.Add(newPosition);
                        // Skips the cut and error branches for a copied position.
                        continue;
                    }

                    // A cut moves the same instance: it is undeleted, added to the collection only
                    // if it is absent, and dropped from `RemovedPositions` by hashcode, so it no
                    // longer counts as removed.
                    if (normalArticle && cut)
                    {
                        // For cut functionality it's not allowed to completely paste the position (with articles etc)
                        if (position != null)
                        {
                            position.IsDeleted = false;
                            _dataCollection.Positions.AddUnique(position);
                            RemovedPositions.RemoveAll(pos => pos.Hashcode == position.Hashcode);
                            position.PositionSubGroup = subGroup;
                            position.SubGroupHashcode = subGroup?.Hashcode;
                            pastedPositions.Add(position);
                        }

                        // Clearing the clipboard stops the same cut data from being pasted again.
                        System.Windows.Clipboard.Clear();
                    }
                    else
                    {
                        // Reached only when an article type is not allowed; one popup is shown for
                        // each rejected position.
                        PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessagePastedPositionWrongArticle"));
                    }
                }
            }

            // If a clone's parent was pasted in the same batch, the clone now points to the
            // parent's clone. For example, copying parent A and child B makes A' and B', and
            // B'.ParentPositionHashcode changes from A to A'. A parent outside the batch keeps the
            // original hashcode, and cut positions are not in `translations`, so they keep theirs.
            foreach (var link in translations)
            {
                if (!string.IsNullOrEmpty(link.Item2.ParentPositionHashcode))
                {
                    var newPosition2 = translations.FirstOrDefault(t => t.Item1.Hashcode == link.Item2.ParentPositionHashcode);
                    if (newPosition2 != null)
                    {
                        link.Item2.ParentPositionHashcode = newPosition2.Item2.Hashcode;
                    }
                }
            }

            // Applies the same remapping to the reference parent link.
            foreach (var link in translations)
            {
                if (!string.IsNullOrEmpty(link.Item2.ReferenceParentPositionHashcode))
                {
                    var newPosition2 = translations.FirstOrDefault(t =>
                        t.Item1.Hashcode == link.Item2.ReferenceParentPositionHashcode);
                    if (newPosition2 != null)
                    {
                        link.Item2.ReferenceParentPositionHashcode = newPosition2.Item2.Hashcode;
                    }
                }
            }

            // Runs when any non-helper pasted position belongs to a different process; in
            // last-used-position mode the question is not asked and the answer is taken as yes.
            if (pastedPositions.Any(p => p.ProcessHashcode != CurrentProcess.Hashcode && !p.IsHelperPosition))
            {
                var copyAndChangeAccountAndTax = lastUsedPositionMode || PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCopyPositionChangeAccountAndTax"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineQuestionCopyPositionChangeAccountAndTax")) == MessageBoxResult.Yes;

                if (copyAndChangeAccountAndTax)
                {
                    var orderedPositions = pastedPositions.OrderBy(p => p.Order).ToList();
                    foreach (var position in orderedPositions)
                    {
                        var oldCurrency = _dataCollection.IxriNoSettings.DefaultCurrency?.Symbol;
                        var newCurrency = CurrentProcess.Currency?.Symbol;
                        var oldPrice = position.SinglePrice;
                        var newPrice = position.ArticleSummary?.GetPrice(CurrentDate, position.CalculationBase, position.PriceGroup, CurrentProcess.Person, CurrentProcess.Client, position.ChargedAmount).Value;

                        // The process must be set before repricing, because
                        // `GetPriceForPriceGroup` reads the date, person and client from
                        // `position.Process`.
                        position.Process = CurrentProcess;

                        // Without both an article summary and a price group, the single price,
                        // skonto and discount stay as they were.
                        if (position.ArticleSummary != null && position.PriceGroup != null)
                        {
                            position.SinglePrice = ArticleController.GetPriceForPriceGroup(_dataCollection.Configuration, position.ArticleSummary, position.PriceGroup, position.CalculationBase, position.PricePresentation, position.Tax, position.Process.Date, position.Process.Person, position.Process.Client, position.ChargedAmount, out _, out var skonto, out var discount);
                            position.Skonto = skonto;
                            position.Discount = discount;
                        }

                        // Checked again for each position, so helper positions and positions
                        // already in the current process keep their account and tax.
                        if (position.ProcessHashcode != CurrentProcess.Hashcode && !position.IsHelperPosition)
                        {
                            // True for rental, installation, manufacturing and selling, and for
                            // service only in the confirmation or offer variation. In every other
                            // case the expense account is taken from the position's supply instead
                            // of the income account from its article.
                            bool incomeAndNotInLeasing = CurrentProcessType == ProcessType.RentalProcess ||
                                                         CurrentProcessType == ProcessType.InstallationProcess ||
                                                         CurrentProcessType == ProcessType.ManufacturingProcess ||
                                                         CurrentProcessType == ProcessType.SellingProcess ||
                                                         (CurrentProcessType == ProcessType.ServiceProcess && (CurrentProcessVariation == ProcessVariation.Confirmation || CurrentProcessVariation == ProcessVariation.Offer));

                            position.SetAccount(incomeAndNotInLeasing
                                ? ProcessController.GetIncomeAccountFromArticle(_dataCollection, CurrentCustomer,
                                    position.ArticleSummary)
                                : ProcessController.GetExpenseAccountFromSupply(_dataCollection, CurrentCustomer,
                                    position.Supply));

                            // With an account, the tax comes from that account and the account is
                            // flagged as coming from the article; without one, the process tax is
                            // used.
                            if (position.Account != null)
                            {
                                position.SetTax(position.Account.Tax, false);
                                position.IsAccountFromArticle = true;
                            }
                            else
                            {
                                position.SetTax(CurrentProcess.Tax, false);
                            }
                        }
                    }
                }
            }

            // insert new pasted positions
            InsertNewPositions(pastedPositions);

            // After inserting, the positions are either fully validated or the grid is only
            // refreshed, depending on configuration.
            if (_dataCollection.Configuration.AutomateProcessValidation)
            {
                ValidatePositions(true);
            }
            else
            {
                RefreshDataGridPositions(null, false);
            }

            // Listeners receive the whole position list, not just the pasted ones.
            PositionsChanged?.Invoke(this, Positions);

            return pastedPositions;
        }

        /// <summary>
        /// Builds the hashcode list from the grid's selection, limited to `positions` when it is
        /// given. Each stored selected position is expanded to its top position plus what
        /// `GetChildPositionsRecursive` returns for it. Duplicates are dropped, so selecting two
        /// children of one parent adds that tree once.
        /// </summary>
        public string[] CopyPosition(bool cut = false, List<Position> positions = null)
        {
            var hashCodes = new List<string>();

            foreach (Position position in DataGridArticles.SelectedItems)
            {
                if (positions == null || positions.Contains(position))
                {
                    // Positions that are not stored are left out, since pasting looks them up or
                    // loads them by hashcode.
                    if (position.IsStored)
                    {
                        var childList = GetChildPositionsRecursive(new List<Position> { GetTopPosition(position) }, false);

                        foreach (var pos in childList.Select(pos => pos.Hashcode))
                        {
                            if (!hashCodes.Contains(pos))
                            {
                                hashCodes.Add(pos);
                            }
                        }
                    }
                }
            }

            // The clipboard is written only when something was collected, and the format tells
            // paste whether this was a cut. The array is returned either way and may be empty.
            if (hashCodes.Count > 0)
            {
                if (cut)
                {
                    Clipboard.SetData("IxriNoPositionHashcodeFormatCut", string.Join(",", hashCodes.ToArray()));
                }
                else
                {
                    Clipboard.SetData("IxriNoPositionHashcodeFormat", string.Join(",", hashCodes.ToArray()));
                }
            }

            return hashCodes.ToArray();
        }

        /// <summary>
        /// Rebuilds the columns only when `initialzeColumns` is true, and always restores the
        /// selection; a null grid does nothing. Any exception is logged and not rethrown.
        /// </summary>
        private void InitializeDataGridArticlesColumns(JTDataGrid sender, bool initialzeColumns)
        {
            try
            {
                if (sender != null)
                {
                    if (initialzeColumns)
                    {
                        sender.Columns.Clear();

                        // The column set comes from configuration and depends on the current
                        // process type.
                        var gcrs = GetColumnsForProcessType();
                        DataGridControls.RenderDataGridColumns(sender, gcrs, true, 0);
                    }

                    SetSelectedItems();
                }
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        /// <summary>
        /// Returns null for any process type not listed here.
        /// </summary>
        private List<GridColumnRepresentative> GetColumnsForProcessType()
        {
            List<GridColumnRepresentative> result = null;

            if (CurrentProcessType == ProcessType.RentalProcess)
            {
                result = _dataCollection.Configuration.RentalPositionColumns;
            }
            else if (CurrentProcessType == ProcessType.InstallationProcess)
            {
                result = _dataCollection.Configuration.InstallationPositionColumns;
            }
            else if (CurrentProcessType == ProcessType.ManufacturingProcess)
            {
                result = _dataCollection.Configuration.ManufacturingPositionColumns;
            }
            else if (CurrentProcessType == ProcessType.SellingProcess)
            {
                result = _dataCollection.Configuration.SellingPositionColumns;
            }
            else if (CurrentProcessType == ProcessType.PurchaseProcess)
            {
                result = _dataCollection.Configuration.PurchasePositionColumns;
            }
            else if (CurrentProcessType == ProcessType.CharterProcess)
            {
                result = _dataCollection.Configuration.CharterPositionColumns;
            }
            else if (CurrentProcessType == ProcessType.ServiceProcess)
            {
                result = _dataCollection.Configuration.ServicePositionColumns;
            }
            return result;
        }

        /// <summary>
        /// Reselects the positions found in `_positions` for `_selectedItems`, focuses the grid and
        /// scrolls to the last one.
        /// </summary>
        private void SetSelectedItems()
        {
            if (_selectedItems != null && _selectedItems.Count > 0)
            {
                // SetPositionSelected
                var selected = _positions[_selectedItems];

                DataGridArticles.SelectedItems.Clear();
                foreach (var position in selected)
                {
                    DataGridArticles.SelectedItems.Add(position);
                }
                DataGridArticles.Focus();

                if (selected.Count > 0)
                {
                    var last = selected.Last();
                    DataGridArticles.ScrollIntoView(last);
                }
            }

            // When nothing ended up selected, the fallback index is clamped to the last row. For
            // example, index 7 with 5 rows selects index 4; with an empty grid the result is -1,
            // which leaves nothing selected.
            if (DataGridArticles.SelectedItem == null && _fallbackSelectedIndex != null && _fallbackSelectedIndex > -1)
            {
                DataGridArticles.SelectedIndex = Math.Min((int)_fallbackSelectedIndex, DataGridArticles.Items.Count - 1);
                DataGridArticles.ScrollIntoView(DataGridArticles.SelectedItem);
            }

            // The fallback index is reset on every call, so it is applied at most once.
            _fallbackSelectedIndex = null;
        }
    }
}
