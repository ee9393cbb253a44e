/*
 * Decides which tabs and buttons the positions tab shows for a process, and prepares positions
 * before they are added. AugmentPositionsToAddByReferenceArticles starts
 * AddReferenceArticlesRecursive with one counter passed by ref through every nested call. The
 * recursion adds positions for mandatory article references on its own, asks the user about
 * optional ones in a dialog, and applies the same steps to each position it creates.
 * ServicePositionsToAdd turns rental and service positions into uncharged service positions, asks
 * for an article condition for each of their articles, and drops positions that have no article.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interakční logika pro ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        public void HandleVisibilityForProcessVariation(ProcessType processType, ProcessVariation processVariation)
        {
            // Before initialization nothing is changed, so the controls keep whatever visibility
            // they were given in XAML or earlier.
            if (_isInitialized)
            {
                if (processVariation.In(ProcessVariation.Offer,
                    ProcessVariation.Confirmation,
                    ProcessVariation.Inquiry,
                    ProcessVariation.Order))
                {
                    TabItemDownPayments.Visibility = Visibility.Visible;
                }
                else
                {
                    TabItemDownPayments.Visibility = Visibility.Collapsed;
                }

                // Reserve and unreserve always appear together: always for confirmations, and for
                // offers only when the reservation-for-offers setting is on.
                if (processVariation == ProcessVariation.Confirmation
                    || (processVariation == ProcessVariation.Offer && _dataCollection.IxriNoSettings.EnableReservationForOffers))
                {
                    ButtonReserve.Visibility = Visibility.Visible;
                    ButtonUnReserve.Visibility = Visibility.Visible;
                }
                else
                {
                    ButtonReserve.Visibility = Visibility.Collapsed;
                    ButtonUnReserve.Visibility = Visibility.Collapsed;
                }

                // This check reads the CurrentProcessVariation property rather than the
                // processVariation argument, so its outcome follows whatever the property holds at
                // call time.
                if (CurrentProcessVariation.In(ProcessVariation.Offer, ProcessVariation.Confirmation))
                {
                    this.TabItemLastUsedPositions.Visibility = Visibility.Visible;
                    // Because && binds tighter than ||, the expander is hidden for absence
                    // processes, or when release-for-dispo is enabled and the current process is
                    // released. A null process counts as not released. This branch never sets the
                    // expander back to visible, so it otherwise keeps its earlier state.
                    if (processType == ProcessType.AbsenceProcess ||
                        IxriNo.DataWarehouse.DataCollection.CurrentInstance.IxriNoSettings.UseReleaseProcessForDispo
                        && (this.CurrentProcess?.ReleasedForDispo ?? false))
                    {
                        this.ExpanderButtonInstanceChoose.Visibility = Visibility.Collapsed;
                    }
                    // The service tab is only considered inside the offer/confirmation branch; for
                    // every other variation it keeps its previous visibility.
                    if (processType == ProcessType.ServiceProcess)
                    {
                        this.TabItemService.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.TabItemService.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    this.TabItemLastUsedPositions.Visibility = Visibility.Collapsed;
                    this.ExpanderButtonInstanceChoose.Visibility = Visibility.Collapsed;
                }
            }
        }
        #region CopyMethods

        /// <summary>
        /// Returns two lists for positionToAdd: mandatory reference positions and optional ones the
        /// user picked. Both lists are empty for process types not listed below. The optional
        /// dialog is skipped when ignoreOptionalRefernceArticles is true.
        /// </summary>
        private void AugmentPositionsToAddByReferenceArticles(out List<Position> referencePositions, out List<Position> optionalReferencePositions, Position positionToAdd, bool ignoreOptionalRefernceArticles = false)
        {
            referencePositions = new List<Position>();
            optionalReferencePositions = new List<Position>();
            if(CurrentProcessType == ProcessType.RentalProcess ||
                CurrentProcessType == ProcessType.InstallationProcess ||
                CurrentProcessType == ProcessType.ManufacturingProcess ||
                CurrentProcessType == ProcessType.SellingProcess ||
                CurrentProcessType == ProcessType.ServiceProcess)
            {
                // The counter is shared by ref across the whole tree and is never decremented, so
                // it counts every recursive call, not the nesting depth. For example, a root plus
                // three referenced positions that each have references already uses four or more
                // calls.
                int recursionDepth = 0;
                AddReferenceArticlesRecursive(out referencePositions, out optionalReferencePositions, positionToAdd, positionToAdd.PlannedInstallationDate, false, ref recursionDepth, ignoreOptionalRefernceArticles);

                // When the limit is reached, the error dialog is shown, but the positions
                // collected up to that point are still returned through the out lists.
                if (recursionDepth >= MAX_ARTICLE_REFERENCE_RECURSION)
                {
                    PopupControls.ErrorDialogue(_owner,
                        _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageMaxRecursionDepthArticleReferences"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineErrorMessageMaxRecursionDepthArticleReferences"),
                        false
                        );
                }
            }
        }

        /// <summary>
        /// Builds the reference positions for one position and then recurses into each created
        /// position. Mandatory results go to referencePositions and dialog choices go to
        /// optionalReferencePositions. rootIsOptional becomes true once the branch passes through
        /// an optional choice.
        /// </summary>
        private void AddReferenceArticlesRecursive(
            out List<Position> referencePositions,
            out List<Position> optionalReferencePositions,
            Position position, DateTime? plannedInstallationDate, bool rootIsOptional,
            ref int recursionDepth, bool ignoreOptionalRefernceArticles = false)
        {
            referencePositions = new List<Position>();
            optionalReferencePositions = new List<Position>();

            // The counter is incremented before the checks, so even a call that returns at once
            // uses up one step of the limit.
            recursionDepth += 1;
            if (position.ArticleSummary == null || recursionDepth >= MAX_ARTICLE_REFERENCE_RECURSION)
            {
                return;
            }
            // All references whose source is this position's article summary, looked up through
            // the hashcode index.
            var possibleReferences
                = _dataCollection.ArticleReferences
                .Index.GetIndexed(ar => ar.SourceArticleSummaryHashcode, position.ArticleSummary.Hashcode)
                .ToList();

            var subPositions = PositionController.GetSubPositions(_positions, position, true, true, false, false);

            // References that already exist as subpositions of this position are dropped, so
            // adding the position again does not duplicate its referenced articles.
            possibleReferences = possibleReferences.Where(ar => !subPositions.Any(cr => cr.ArticleReference == ar)).ToList();
            
            // Customer discounts replace the defaults only when a customer is set.
            var discounts = Person.DefaultDiscounts;
            if (CurrentCustomer != null)
            {
                discounts = CurrentCustomer.Discounts;
            }
            // This article summary is used only by the optional-reference dialog below.
            var articleSummary = _dataCollection.ArticleSummaries[position.ArticleSummary.Hashcode];
            
            // A nonzero default amount marks a reference as mandatory, so it is added without
            // asking; references with zero amount are handled as optional further down.
            var recommendedReferences = possibleReferences.Where(ar => ar.DefaultAmount != 0.0m).ToList();


            // The charged amount is cast to int, which truncates it, so 2.7 becomes 2 before the
            // referenced amounts are calculated.
            foreach (var pos in ProcessController.CreatePositionsForReferenceArticles(this._dataCollection,
                CurrentProcessType,
                (int)position.ChargedAmount,
                recommendedReferences,
                false,
                WorkingDays,
                CurrentDayFactorType,
                CurrentOverwrittenDayFactor,
                CurrentTax,
                CurrentPriceGroup,
                CurrentPricePresentation,
                CurrentDate,
                CurrentCustomer,
                CurrentProcess.Client,
                CurrentCurrency,
                CurrencyExchangeFactor,
                discounts,
                plannedInstallationDate,
                CurrentCostCenter,
                CurrentCounterCostCenter,
                CurrentSourceWarehouse,
                position.PositionSubGroup,
                position.Discount,
                position.BillingType, _dataCollection.GetRentalScale(_process.Person?.RentalScaleHashcode)))
            {
                // Links the created position back to the position that caused it.
                pos.ReferenceParentPositionHashcode = position.Hashcode;
                referencePositions.Add(pos);

                // The method recurses only when the new article has references of its own. Its
                // results are appended right after it, so the list is in depth-first order:
                // parent, then its referenced positions.
                if (_dataCollection.ArticleReferences.Count(ar => ar.SourceArticleSummaryHashcode == pos.ArticleSummary.Hashcode) > 0)
                {
                    List<Position> subReferencePositions;
                    List<Position> subOptionalReferencePositions;
                    AddReferenceArticlesRecursive(out subReferencePositions, out subOptionalReferencePositions, pos, plannedInstallationDate, rootIsOptional, ref recursionDepth, ignoreOptionalRefernceArticles);
                    referencePositions.AddRange(subReferencePositions);
                    optionalReferencePositions.AddRange(subOptionalReferencePositions);
                }
            }

            if (!ignoreOptionalRefernceArticles)
            {
                var optionalReferences
                = possibleReferences.Where(ar => (ar.DefaultAmount == 0.0m)).ToList();
                // The dialog opens only when at least one optional reference points to an existing
                // target article.
                if (optionalReferences.Any(or => or.TargetArticleSummary != null))
                {
                    var articleReferenceDisposalHandler
                        = new ArticleReferenceDisposalHandler(_dataCollection,
                        CurrentProcessType,
                        articleSummary,
                        (int)position.ChargedAmount,
                        optionalReferences,
                        WorkingDays,
                        CurrentDayFactorType,
                        CurrentOverwrittenDayFactor,
                        CurrentTax,
                        CurrentPriceGroup,
                        CurrentPricePresentation,
                        CurrentDate,
                        CurrentCustomer,
                        CurrentProcess.Client,
                        CurrentCurrency,
                        CurrencyExchangeFactor,
                        discounts,
                        plannedInstallationDate,
                        CurrentCostCenter,
                        CurrentCounterCostCenter,
                        CurrentSourceWarehouse,
                        position.PositionSubGroup,
                        position.Discount,
                        position.BillingType);
                    // The modal dialog blocks until the user closes it, and positions are read
                    // from it only afterwards.
                    articleReferenceDisposalHandler.Owner = _owner;
                    articleReferenceDisposalHandler.ShowDialog();

                    // If the dialog is cancelled, no optional positions are added at this level.
                    if (articleReferenceDisposalHandler.Saved)
                    {
                        var subReferencePositions = new List<Position>();
                        foreach (var pos in articleReferenceDisposalHandler.Positions)
                        {
                            // With this setting on, each chosen optional position becomes a child
                            // of the current position and is flagged as an optional reference
                            // child.
                            if (_dataCollection.IxriNoSettings.ConnectOptionalReferenceWithParent)
                            {
                                pos.ParentPositionHashcode = position.Hashcode;
                                pos.IsOptionalReferenceChild = true;
                            }
                            optionalReferencePositions.Add(pos);

                            if (_dataCollection.ArticleReferences.Count(ar => ar.SourceArticleSummaryHashcode == pos.ArticleSummary.Hashcode) > 0)
                            {
                                List<Position> subReferencePositions2;
                                List<Position> subOptionalReferencePositions;
                                // rootIsOptional is passed as true here. The mandatory references
                                // of an optional choice go straight into
                                // optionalReferencePositions after it. Its own optional choices
                                // are collected separately and appended after all chosen
                                // positions.
                                AddReferenceArticlesRecursive(out subReferencePositions2, out subOptionalReferencePositions, pos, plannedInstallationDate, true, ref recursionDepth, ignoreOptionalRefernceArticles);
                                optionalReferencePositions.AddRange(subReferencePositions2);
                                subReferencePositions.AddRange(subOptionalReferencePositions);
                            }
                        }
                        optionalReferencePositions.AddRange(subReferencePositions);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the positions that may be added. Rental and service positions without any
        /// article are left out and reported in a single error dialog. Every other position passes
        /// through unchanged and keeps its input order.
        /// </summary>
        private List<Position> ServicePositionsToAdd(ICollection<Position> positionsToBeAdded)
        {
            var positions = new List<Position>();
            var sb = new StringBuilder();

            foreach (var position in positionsToBeAdded)
            {
                if (position.ArticleSummary != null &&
                    position.ArticleSummary.ArticleType.In(ArticleType.Rental, ArticleType.Service))
                {
                    // A rental or service position needs at least one assigned article; otherwise
                    // only an error message is recorded for it.
                    if (position.Articles.Count >= 1)
                    {
                        // Converted positions are marked as service positions and are not charged.
                        position.IsCharged = false;
                        position.PositionType = PositionType.Service;

                        // One condition dialog opens per article entry, one after another, with
                        // process selection hidden.
                        foreach (var person in position.Articles)
                        {

                            var articleConditionHandler
                                = new ArticleConditionHandler(ProcessHandlerManager.Instance, _dataCollection, person.Article);
                            articleConditionHandler.HideProcessSelection();

                            articleConditionHandler.Owner = _owner;
                            articleConditionHandler.ShowDialog();

                            // On save, the new condition is added to the data collection and
                            // attached to both the entry and its article, and the article is then
                            // stored. If the dialog is cancelled, no condition is attached, but
                            // the position is still kept.
                            if (articleConditionHandler.Saved)
                            {
                                _dataCollection.ArticleConditions.Add(articleConditionHandler.ArticleCondition);
                                person.ArticleCondition = articleConditionHandler.ArticleCondition;
                                person.Article.ArticleConditions.Add(articleConditionHandler.ArticleCondition);
                                StoringProcessor.HandleStorable(_dataCollection, new SynchronizingLogDataAccessObject(_dataCollection), person.Article);
                            }
                        }

                        positions.Add(position);
                    }
                    else
                    {
                        // The translation is used as a format string with the position name as
                        // {0}. Messages for several positions are appended with no separator added
                        // here.
                        sb.AppendFormat(_dataCollection.Configuration
                            .TranslationCollection.GetTranslation("ErrorMessageServicePositionAtLeastOneArticleNeeded"),
                            position.Name);
                    }
                }
                else
                {
                    positions.Add(position);
                }
            }
            // All missing-article messages are shown together in one dialog after the loop, not
            // one dialog per position.
            if (sb.Length > 0)
            {
                PopupControls.ErrorDialogue(_owner,
                    _dataCollection.Configuration,
                    sb.ToString(),
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleErrorMessageServiceArticleAlreadyChosen"),
                    false
                    );
            }
            return positions;
        }

#endregion
    }
}
