/*
 * Reacts to edits of a position's charged amount by asking the user, through yes/no and OK/cancel
 * popups over the owner window, whether related prices and positions should follow.
 * HandleChargedAmountChanging compares the staggered price at the stored and new amounts and
 * returns a new single price only when the user accepts it. HandleChargedAmoungChanged lets the
 * user choose quantities for optional reference children, then runs
 * ContainerOrReferenceAmountChanged. That method checks container children, reference children and
 * alternative children in that order and leaves the actual amount changes to ArticleController.
 * Related positions are found through the collection's index by matching a parent hashcode against
 * the edited position's Hashcode.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;
using System;
using System.Linq;
using System.Windows;

namespace IxriNo.Visuals.Controller
{
    public static class PositionUIController
    {
        /// <summary>
        /// singlePrice is null on return unless both prices exist, they differ and the user answers
        /// Yes, so callers treat null as keeping the position's present price.
        /// </summary>
        public static void HandleChargedAmountChanging(Window owner, DataCollection dataCollection, Position position, decimal oldChargedAmount, decimal newChargedAmount, ArticleSummary summary, DateTime? date, Person customer, CalculationBase calculationBase, PriceGroup priceGroup, Client client, out decimal? singlePrice)
        {
            // The current price is looked up with the amount stored on the position, not with the
            // oldChargedAmount parameter.
            decimal amount = position.ChargedAmount;
            singlePrice = null;
            // Only the first change records a value here, so a sequence of 5 to 8 to 10 leaves
            // ChargedAmountBefore2 at 5.
            if (!position.ChargedAmountBefore2.HasValue)
            {
                position.ChargedAmountBefore2 = oldChargedAmount;
            }

            if (summary != null)
            {
                var oldPrice = summary.GetPrice(date, calculationBase, priceGroup, customer, client, amount);
                var newPrice = summary.GetPrice(date, calculationBase, priceGroup, customer, client, newChargedAmount);

                // No question is asked when either amount has no price, or when both amounts fall
                // in the same bulk tier and give the same value.
                if (newPrice != null && oldPrice != null && newPrice.Value != oldPrice.Value)
                {
                    //Due to our bulk prices we need to ask if they wish to change their price
                    //if they select no, the position will keep it's actual price. If they select yes
                    //it will change with the amount based on the staggered price. 
                    if (PopupControls.YesNoDialogue(owner, dataCollection.Configuration, dataCollection.GetTranslation("QuestionChangedBulkPrice"), dataCollection.GetTranslation("QuestionChangedBulkPriceHeadline")) == MessageBoxResult.Yes)
                    {
                        singlePrice = newPrice.Value;
                    }
                }
            }
        }

        public static void HandleChargedAmoungChanged(Window owner, DataCollection dataCollection, IndexedStorableDictionary<Position> positions, Position position, decimal oldChargedAmount, decimal newChargedAmount)
        {
            // Direct children are positions whose ParentPositionHashcode equals this position's
            // Hashcode.
            var children = positions.Index.GetIndexed(p => p.ParentPositionHashcode, position.Hashcode);
            if (children.Any(p => p.IsOptionalReferenceChild))
            {
                if (PopupControls.YesNoDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageChangeOptionalReferencedArticlesAmount"), dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineChangeOptionalReferencedArticlesAmount")) == MessageBoxResult.Yes)
                {
                    // Only the optional reference children are offered for selection, together
                    // with the amount before the edit.
                    PositionsChooseHandler handler = new PositionsChooseHandler(children.Where(p => p.IsOptionalReferenceChild).ToList(), position, oldChargedAmount);
                    handler.Owner = owner;
                    handler.ShowDialog();

                    // Quantities are written back only if the dialog was saved, and each selected
                    // quantity replaces that child's charged amount.
                    if (handler.Saved)
                    {
                        handler.Positions.ForEach(p => p.Content.ChargedAmount = p.SelectedQuantity);
                    }
                }
            }

            // Runs whether or not the optional-children dialog was shown or saved.
            ContainerOrReferenceAmountChanged(owner, dataCollection, positions, position);
        }

        public static void ContainerOrReferenceAmountChanged(Window owner, DataCollection dataCollection, IndexedStorableDictionary<Position> allPositions, Position parentPosition)
        {
            if (parentPosition.ArticleSummary?.ArticleVariation == ArticleVariation.Container)
            {
                var message = dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageChangeContainerChildrenAmount");
                // The extra note is added when any position in the whole collection multiplies its
                // price by the base position amount, not only this container's children.
                if (allPositions.Any(p => p.MultiplyPriceByBasePositionAmount))
                {
                    message += "\n\n" + dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageChangeContainerChildrenAmountMultiplyPriceByBasePositionAmount");
                }

                if (PopupControls.OkCancelDialogue(owner, dataCollection.Configuration, message, dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineChangeContainerChildrenAmount")) == MessageBoxResult.OK)
                {
                    ArticleController.ChangeContainerChildrenAmount(dataCollection, parentPosition, allPositions);
                }
            }

            // The three checks are independent, so one edit can raise up to three dialogs in a
            // row, each confirmed separately.
            var articleReferenceChildren = allPositions.Index.GetIndexed(p => p.ReferenceParentPositionHashcode, parentPosition.Hashcode);
            if (articleReferenceChildren.Any())
            {
                if (PopupControls.OkCancelDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageChangeReferencedArticlesAmount"), dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineChangeReferencedArticlesAmount")) == MessageBoxResult.OK)
                {
                    ArticleController.ChangeArticleReferenceChildrenAmount(dataCollection, allPositions, parentPosition);
                }

            }

            // Alternative children are matched by AlternativeParentPositionHashcode, and their
            // amounts change only after OK.
            var articleAlternativeChildren = allPositions.Index.GetIndexed(p => p.AlternativeParentPositionHashcode, parentPosition.Hashcode);
            if(articleAlternativeChildren.Any())
            {
                if (PopupControls.OkCancelDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageChangeAlternativeArticlesAmount"), dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineChangeAlternativeArticlesAmount")) == MessageBoxResult.OK)
                {
                    ArticleController.ChangeArticleAlternativeChildrenAmount(dataCollection, allPositions, parentPosition);
                }

            }
        }
    }
}
