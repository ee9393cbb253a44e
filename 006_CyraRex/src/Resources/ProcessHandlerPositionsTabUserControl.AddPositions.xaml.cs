/*
 * Adds positions to the process's position list through several entry points: a bulk path, a
 * single-position dialog path, a quick-create article path and a markup fee path. The quick-create
 * command builds positions and passes them to AddNewPositionsToExistingsPositions. That method
 * shows popup notes, expands each position into a hierarchy with its reference articles, and lets
 * the user confirm or drop optional container children. It then filters out positions already
 * present, inserts the rest, and validates or refreshes and reselects. The dialog and markup
 * commands insert directly through InsertNewPosition and skip that expansion, and every command
 * logs exceptions instead of letting them propagate.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using CyraRex.Handler;
using CyraRex.Models;
using CyraRex.Resources;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using static IxriNo.DataWarehouse.Controller.Extensions;

namespace CyraRex.Resources
{
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        #region PrivateMethods

        /// <summary>
        /// Expands, filters and inserts a batch of positions, then runs validation or refreshes the
        /// grid and optionally reselects what was inserted. addReferenceArticlesRecursive controls
        /// whether the reference and optional reference articles of each hierarchy node are
        /// appended; parentPosition is passed through to InsertNewPositions.
        /// </summary>
        private void AddNewPositionsToExistingsPositions(List<Position> positionsToAdd, bool addReferenceArticlesRecursive = true, Position parentPosition = null)
        {
            List<Position> customPositions = positionsToAdd;
            // Service processes swap the incoming list for the result of ServicePositionsToAdd,
            // and every later step works on that list rather than on positionsToAdd.
            if (CurrentProcessType == ProcessType.ServiceProcess)
            {
                customPositions = ServicePositionsToAdd(positionsToAdd);
            }

            foreach (var position in customPositions)
            {
                if (position != null)
                {
                    // Charter and purchase processes show only the supply popup, and continue
                    // skips the article summary popup, so each position opens at most one dialog.
                    if (CurrentProcessType == ProcessType.CharterProcess ||
                        CurrentProcessType == ProcessType.PurchaseProcess)
                    {
                        if (position.Supply != null && !string.IsNullOrEmpty(position.Supply.Popup))
                        {
                            PopupControls.OkDialogue(_owner, _dataCollection.Configuration, position.Supply.Popup,
                                _dataCollection.Configuration.TranslationCollection.GetTranslation(
                                    "PopupHeaderNotification"));
                        }

                        continue;
                    }

                    // Other process types show the article summary's popup text modally, one
                    // dialog for each position that has such text.
                    if (CurrentProcessType != ProcessType.CharterProcess &&
                        CurrentProcessType != ProcessType.PurchaseProcess
                        && position.ArticleSummary != null &&
                        !string.IsNullOrEmpty(position.ArticleSummary.Popup))
                    {
                        PopupControls.OkDialogue(_owner, _dataCollection.Configuration, position.ArticleSummary.Popup,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupHeaderNotification"));
                    }

                }
            }

            #region AddKindOfOptional
          

            List<Position> collectionToInsert = new List<Position>();

            // BuildHierarchyFromFlatList links positions by Hashcode to ParentPositionHashcode and
            // ReferenceParentPositionHashcode; each node it yields is added before the references
            // expanded from it.
            foreach (var child in customPositions.BuildHierarchyFromFlatList(p => p.Hashcode,
                p => p.ParentPositionHashcode, p => p.ReferenceParentPositionHashcode))
            {
                collectionToInsert.Add(child.Item);

                if (addReferenceArticlesRecursive)
                {
                    AddReferenceByHierarchyRecursive(out var children, out var childrengOptional, child);
                    // Regular references go before optional ones. Within each list, the stable
                    // OrderBy on ReferenceArticleDisplayOrder replaces the depth-first order from
                    // AddReferenceByHierarchyRecursive and keeps that order only among ties.
                    collectionToInsert.AddRange(children.OrderBy(t => t.ReferenceArticleDisplayOrder));
                    collectionToInsert.AddRange(childrengOptional.OrderBy(t => t.ReferenceArticleDisplayOrder));
                }

            }

            // Runs before the duplicate filter, so the optional-children dialog can still adjust
            // or drop positions that are already in _positions; the helper removes entries from
            // this same list in place.
            HandleOptionalContainerChildPositions(ref collectionToInsert);

            // Drops positions already in _positions, so re-adding an existing hierarchy inserts
            // only the new members; the test uses Position's equality through List.Contains.
            collectionToInsert = collectionToInsert.Where(p => !_positions.Contains(p)).ToList();

            #endregion

            InsertNewPositions(collectionToInsert, parentPosition);

            // Validation with save runs only when automated validation is configured and an owner
            // window exists; otherwise only the grid is refreshed.
            if (_dataCollection.Configuration.AutomateProcessValidation && _owner != null)
            {
                ValidatePositionsWithSave();
            }
            else
            {
                RefreshDataGridPositions(null);
            }


            // IsChecked is a nullable bool, so an indeterminate checkbox counts as unchecked. When
            // checked, the selection is replaced by the hashcodes of everything just inserted.
            if (CheckBoxAutoSelectLastInsertedPosition.IsChecked.HasValue)
            {
                if (CheckBoxAutoSelectLastInsertedPosition.IsChecked.Value)
                {
                    _selectedItems.Clear();
                    _selectedItems.AddRange(collectionToInsert.Select(p => p.Hashcode));
                    SetSelectedItems();
                }
            }
            // Listeners receive the full position list, not only the added positions.
            PositionsChanged?.Invoke(this, _positions);
          
            ComboBoxLanguage.SelectedItem = TranslationController.CurrentUILanguage;
        }
        /// <summary>
        /// Lets the user set amounts for optional container children in the batch and removes what
        /// is declined, cascading each removal to descendants. The hashes set collects the Hashcode
        /// of every removed position, so later groups whose parent is gone are removed too. Nothing
        /// happens unless some position is a container child.
        /// </summary>
        private void HandleOptionalContainerChildPositions(ref List<Position> positionsToInsert)
        {
            if (positionsToInsert.Any(p => p.IsContainerChild))
            {
                var hashes = new HashSet<string>();
                // GroupBy is deferred. parentGroup is grouped when the first loop starts, but
                // parentsPart is grouped only when the second loop starts, after the first loop's
                // removals, so it sees the reduced list.
                var parentGroup = positionsToInsert.GroupBy(p => p.ParentPositionHashcode);
                var parentsPart = positionsToInsert.GroupBy(p => p.ReferenceParentPositionHashcode);
                // Groups come in the order their first member appears in the list, so a group's
                // parent-removed check sees only removals made by groups handled earlier.
                foreach (var group in parentGroup)
                {
                    // Top-level positions have no parent key and are never offered in the dialog.
                    if (group.Key == null)
                        continue;
                    if (hashes.Contains(group.Key) == false)
                    {
                        // Only children flagged optional in their container article go to the
                        // dialog, and one dialog opens for each parent group that has such
                        // children.
                        var childPositions = group.Where(p => p.ContainerArticleChild?.IsOptional == true).ToList();
                        if (childPositions.Any())
                        {
                            OptionalContainerChildrenHandler handler =
                                new OptionalContainerChildrenHandler(CurrentProcessType, childPositions);
                            handler.Owner = _owner;
                            handler.ShowDialog();
                            // PositionAmounts maps a position Hashcode to the chosen amount; keys
                            // not found in the batch are ignored.
                            foreach (var kvp in handler.PositionAmounts)
                            {
                                var positionContainer = positionsToInsert.FirstOrDefault(p => p.Hashcode == kvp.Key);
                                if (positionContainer != null)
                                {
                                    // Accepted with a positive amount: the position becomes
                                    // non-optional, and if its amount changed, its reference
                                    // children and container children are rescaled. For example,
                                    // changing 1 to 3 triggers both rescale calls, while keeping 1
                                    // triggers neither.
                                    if (handler.Saved == true && kvp.Value > 0)
                                    {
                                        var oldValue = positionContainer.ChargedAmount;
                                        positionContainer.ChargedAmount = kvp.Value;
                                        if (oldValue != positionContainer.ChargedAmount)
                                        {
                                            ArticleController.ChangeArticleReferenceChildrenAmount(_dataCollection,
                                                positionsToInsert, positionContainer);
                                            ArticleController.ChangeContainerChildrenAmount(_dataCollection, positionContainer, positionsToInsert);
                                        }
                                        positionContainer.OptionalPosition = false;
                                    }
                                    else
                                    {
                                        // Declined or zero amount: on save the position is
                                        // removed; on cancel it is removed only if it is not
                                        // already in _positions, so cancelling keeps optional
                                        // children the process already has. Removal takes
                                        // descendants along and records their hashes.
                                        if (handler.Saved == true || _positions.Contains(positionContainer) == false)
                                        {
                                            foreach (var position in RemovePositionRecursive(positionContainer, true, false))
                                            {
                                                positionsToInsert.Remove(position);
                                                hashes.Add(position.Hashcode);
                                            }
                                        }
                                    }

                                    // Runs whether the position was kept or removed; the parent is
                                    // looked up in the batch and is null when it is not there.
                                    if (positionContainer.MultiplyPriceByBasePositionAmount)
                                    {
                                        ArticleController.ChangeChildPriceForMultiplyPriceByBasePositionAmountPosition(_dataCollection, positionsToInsert.FirstOrDefault(p => p.Hashcode == positionContainer.ParentPositionHashcode), positionContainer);
                                    }

                                }

                            }

                        }
                    }
                    else
                    {
                        // The parent was removed earlier, so every member of this group that is
                        // not yet removed goes too, together with its descendants.
                        foreach (var position in group)
                        {
                            if (hashes.Contains(position.Hashcode) == false)
                            {
                                foreach (var removal in RemovePositionRecursive(position, true, false))
                                {
                                    positionsToInsert.Remove(removal);
                                    hashes.Add(removal.Hashcode);
                                }
                            }
                        }
                    }

                }

                // Second pass: positions whose reference parent was removed in the first pass are
                // removed as well, together with their descendants.
                foreach (var group in parentsPart)
                {
                    if (group.Key == null || hashes.Contains(group.Key) == false)
                    {
                        continue;
                    }
                    foreach (var position in group)
                    {
                        foreach (var removal in RemovePositionRecursive(position, true, false))
                        {
                            positionsToInsert.Remove(removal);
                            hashes.Add(removal.Hashcode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects, depth first, the reference positions derived from a hierarchy node and all its
        /// descendants, keeping optional references in a separate list. The node's own references
        /// come first, then each child item followed by everything gathered beneath it. For node A
        /// with child B, referencePositions holds A's references, then B, then B's references; A
        /// itself is not included.
        /// </summary>
        private void AddReferenceByHierarchyRecursive(out List<Position> referencePositions, out List<Position> optionalReferencePositions, HierarchyTree<string, Position> hierarchyItem)
        {
            referencePositions = new List<Position>();
            optionalReferencePositions = new List<Position>();
            AugmentPositionsToAddByReferenceArticles(out var currentPositionRef, out var currentPositionOptionalRef, hierarchyItem.Item, false);
            referencePositions.AddRange(currentPositionRef);
            optionalReferencePositions.AddRange(currentPositionOptionalRef);
            foreach (var child in hierarchyItem.Children)
            {
                referencePositions.Add(child.Item);
                AddReferenceByHierarchyRecursive(out var childRefPositions, out var childOptionalRefPositions, child);
                referencePositions.AddRange(childRefPositions);
                optionalReferencePositions.AddRange(childOptionalRefPositions);
            }
        }
        #endregion

        #region EventsAndCommands

        /// <summary>
        /// Opens a short article editor and creates positions for the saved article from the
        /// current process settings and the quick-add amount. It applies the quick day factor to
        /// non-selling positions and adds the result through the bulk path.
        /// </summary>
        public void CommandCreateAddArticles_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                ArticleType newType = ArticleType.Selling;
                ArticleVariation newVariation = ArticleVariation.Regular;
                List<ArticleType> selectableTypes = new List<ArticleType>
                {
                    ArticleType.Selling,
                    ArticleType.Stockless
                };
                // Selling and Stockless are always selectable. Rental, installation and
                // manufacturing processes may also pick Rental, but only rental processes
                // preselect it.
                if (CurrentProcessType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess))
                {
                    newType = ArticleType.Rental;
                    newVariation = ArticleVariation.Regular;
                    if (CurrentProcessType.In(ProcessType.InstallationProcess,ProcessType.ManufacturingProcess))
                    {
                        newType = ArticleType.Selling;
                        newVariation = ArticleVariation.Regular;
                    }
                    selectableTypes.Add(ArticleType.Rental);
                }

                // Only the first selected subgroup is used; it is null when none is selected.
                var positionSubGroup = SelectedSubGroups.FirstOrDefault();
                ShortArticleHandler articleHandler = new ShortArticleHandler(_dataCollection, newType, newVariation, selectableTypes);
                articleHandler.Owner = _owner;
                articleHandler.ShowDialog();
                if (articleHandler.Saved == true && articleHandler.CurrentStorable != null)
                {
                    var discounts = GetDiscountsForPerson();
                    // The article summary is looked up by the saved article's Hashcode and wrapped
                    // in a one-item list, and its charged amount is taken from the quick-add
                    // counter.
                    var summaries = _dataCollection.ArticleSummaries[articleHandler.CurrentStorable.Hashcode].SingleObjectToList();
                    summaries.ForEach(s => { s.ChargedAmount = NumCounterQuickAdd.NumValue; });
                    if (summaries != null)
                    {
                        var newPositions = ProcessController.CreatePositions(_dataCollection,
                            CurrentProcessType, WorkingDays, CurrentDayFactorType, CurrentOverwrittenDayFactor,
                            CurrentTax, CurrentPriceGroup, CurrentPricePresentation, CurrentDate, CurrentCustomer,
                            CurrentProcess.Client, CurrentCurrency, CurrencyExchangeFactor, discounts,
                            summaries, null, CurrentCostCenter, CurrentCounterCostCenter, CurrentSourceWarehouse, positionSubGroup
                            , defaultDiscountForFlatRates: CurrentDefaultDiscountForFlatRates, billingType: CurrentBillingType,
                            processRentalScale: _dataCollection.GetRentalScale(_process.Person?.RentalScaleHashcode));
                        // Selling and consumable articles keep their computed day factor. Any
                        // other position whose day factor differs from the quick counter gets the
                        // counter as an override; for example, counter 2.5 on a position with 1
                        // sets DayFactorOverrideValue and PurchasingPriceDayFactor to 2.5.
                        // Positions without an article summary also take this path.
                        newPositions.ForEach(p =>
                        {
                            if (p.ArticleSummary != null &&
                                p.ArticleSummary.ArticleType.In(ArticleType.Selling,ArticleType.Consumable))
                            {
                                return;
                            }
                            if (p.DayFactor != NumCounterQuickDayFactor.Value)
                            {
                                p.DayFactorOverrideValue = NumCounterQuickDayFactor.Value;
                                p.DayFactorType = PositionDayFactorType.OverrideDayFactor;
                                p.PurchasingPriceDayFactor = p.DayFactorOverrideValue;
                            }
                        });
                        // The bulk path adds reference articles recursively and may open popups
                        // and the optional-children dialog.
                        AddNewPositionsToExistingsPositions(newPositions.ToList());
                        RefreshSummarySuggestions(_dataCollection, CurrentProcessType);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Opens the full position editor for the process type and inserts the single saved
        /// position directly, bypassing hierarchy expansion, reference articles and the
        /// optional-children dialog. When full edit is off, it only refreshes suggestions.
        /// </summary>
        private void CommandAddPosition_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_fullEdit == true)
                {
                    INotificationWindow tw = null;
                    // Customer discounts replace the person defaults when a customer is set, but
                    // only the non-supply editor receives them.
                    Dictionary<ArticleType, decimal> discounts = Person.DefaultDiscounts;
                    if (CurrentCustomer != null)
                    {
                        discounts = CurrentCustomer.Discounts;
                    }
                    var positionSubGroup = SelectedSubGroups.FirstOrDefault();
                    // Charter and purchase processes use the supply editor with a cloned set of
                    // working days; others use the article editor with the WorkingDays collection
                    // itself. Both fall back to the default tax when none is set.
                    if (CurrentProcessType.In(ProcessType.CharterProcess, ProcessType.PurchaseProcess))
                    {
                        tw = new ProcessSupplyArticlePositionHandler(_dataCollection,
                            CurrentProcessType,
                            CurrentProcessVariation,
                            ArticleType.GetArticleTypesForProcessType(CurrentProcessType),
                            WorkingDayController.CloneWorkingDays(WorkingDays),
                            CurrentDate,
                            CurrentCustomer,
                            CurrentPriceGroup,
                            CurrentPricePresentation,
                            CurrentTax ?? _dataCollection.IxriNoSettings.DefaultTax,
                            CurrentCurrency,
                            CurrencyExchangeFactor,
                            CurrentProcess,
                            CurrentCostCenter,
                            CurrentCounterCostCenter,
                            positionSubGroup);
                        if (IsReadOnly == true)
                        {
                            ((ProcessSupplyArticlePositionHandler)tw).EnableReadOnlyForm(IsReadOnly);
                        }
                    }
                    else
                    {
                        tw = new ProcessArticlePositionHandler(_dataCollection,
                            CurrentProcessType,
                            CurrentProcessVariation,
                            ArticleType.GetArticleTypesForProcessType(CurrentProcessType),
                            positionSubGroup,
                            WorkingDays,
                            CurrentDate,
                            CurrentCustomer,
                            CurrentBillingType,
                            CurrentPriceGroup,
                            CurrentPricePresentation,
                            CurrentTax ?? _dataCollection.IxriNoSettings.DefaultTax,
                            CurrentCurrency,
                            discounts,
                            CurrentDefaultDiscountForFlatRates,
                            CurrencyExchangeFactor,
                            GetPlannedInstallationDate,
                            CurrentCostCenter,
                            CurrentCounterCostCenter,
                            CurrentSourceWarehouse,
                            processRentalScale: _dataCollection.GetRentalScale(_process.Person?.RentalScaleHashcode));

                        if (IsReadOnly == true)
                        {
                            ((ProcessArticlePositionHandler)tw).EnableReadOnlyForm(IsReadOnly, null);
                        }
                    }
                    ((Window)tw).Owner = _owner;
                    ((Window)tw).ShowDialog();
                    // The cast below must match the editor created above, so the same process-type
                    // test picks the concrete type.
                    if (tw.Saved == true)
                    {
                        Position newSqlPosition;
                        if (CurrentProcessType.In(ProcessType.CharterProcess, ProcessType.PurchaseProcess))
                        {
                            newSqlPosition = ((ProcessSupplyArticlePositionHandler)tw).Position;
                        }
                        else
                        {
                            newSqlPosition = ((ProcessArticlePositionHandler)tw).Position;
                        }
                        // Expenditures carried by the new position are merged into the process's
                        // expenditure list before the position is inserted.
                        if (newSqlPosition.Expenditures != null)
                        {
                            foreach (var expenditure in newSqlPosition.Expenditures)
                            {
                                CurrentProcess.Expenditures.AddUnique(expenditure);
                            }
                        }
                        InsertNewPosition(newSqlPosition);
                        RefreshDataGridPositions(null);
                        PositionsChanged?.Invoke(this, _positions);
                        if (CheckBoxAutoSelectLastInsertedPosition.IsChecked.HasValue)
                        {
                            if (CheckBoxAutoSelectLastInsertedPosition.IsChecked.Value)
                            {
                                _selectedItems.Clear();
                                _selectedItems.Add(newSqlPosition.Hashcode);
                                SetSelectedItems();
                            }
                        }
                        ComboBoxLanguage.SelectedItem = TranslationController.CurrentUILanguage;
                    }
                }
                // Runs on every execution, including a cancelled dialog and full edit being off.
                RefreshSummarySuggestions(_dataCollection, CurrentProcessType);
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Adds one fee position per tax group as a markup on invoiceable non-fee positions. The
        /// query is evaluated again after the dialog, and fee positions never count, so earlier
        /// markups are not marked up again.
        /// </summary>
        private void CommandAddMarkupPosition_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                IEnumerable<Position> suitablePostions =
                    Positions.Where(p => p.PositionType != PositionType.Fee && p.MarkedForInvoiceAmount > 0);
                IxriNo.Visuals.Handler.AddMarkupHandler tw = new IxriNo.Visuals.Handler.AddMarkupHandler(
                    _dataCollection,
                    suitablePostions.ToList());
                tw.Owner = _owner;
                tw.ShowDialog();
                if (tw.Saved == true && tw.Value > 0)
                {
                    suitablePostions =
                        Positions.Where(p => p.PositionType != PositionType.Fee && p.MarkedForInvoiceAmount > 0);
                    // Positions are grouped by tax source hashcode. Positions without a tax form a
                    // group with a null key, and that group's fee gets no tax.
                    foreach (var position in suitablePostions.GroupBy(p => p.Tax?.SourceHashcode))
                    {
                        // The group base is the sum of marked amount times discounted single
                        // price; for example, 2 at 50 and 1 at 100 give 200. The fee price is that
                        // base multiplied by Value / 100, and its charged amount, invoiced amount
                        // and day factor are all 1.
                        decimal values = position.ToList().Sum(delegate(Position p)
                        {
                            return p.MarkedForInvoiceAmount * p.SinglePriceDiscounted;
                        });
                        Position newPosition = new Position();
                        newPosition.PositionType = PositionType.Fee;
                        newPosition.DayFactor = 1;
                        newPosition.Name = tw.Text;
                        newPosition.SinglePrice = values * (tw.Value / 100);
                        newPosition.ChargedAmount = 1;
                        newPosition.MarkedForInvoiceAmount = 1;
                        if (!string.IsNullOrEmpty(position.Key))
                        {
                            newPosition.SetTax(_dataCollection.TaxCollection[position.Key]);
                        }

                        // Each fee is inserted directly, and this method raises no
                        // PositionsChanged event and changes no selection.
                        InsertNewPosition(newPosition);
                    }

                    RefreshDataGridPositions(null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Delegates to EditPosition and logs any exception instead of letting it reach the command
        /// system.
        /// </summary>
        private void CommandEditPosition_Executed(object sender, RoutedEventArgs e)
        {

            try
            {
                EditPosition();
            }
            catch (Exception ex)
            {
                ex.Log();
            }


        }


        #endregion
    }
}
