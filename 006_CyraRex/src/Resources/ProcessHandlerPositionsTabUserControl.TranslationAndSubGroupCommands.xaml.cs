/*
 * Part of the positions tab control that sets translated texts on its controls and handles the
 * commands that edit, delete and reorder position subgroups. TranslateControls gets the translator
 * for _dataCollection, keeps it in _controlTranslator and fills captions and tooltips from
 * translation codes. Each subgroup command takes its target from the DataContext of the element
 * that raised it and changes PositionSubGroups and SelectedSubGroups. When
 * PositionOnlyEditingEnabled is set, it stores the affected storables through
 * StoringProcessor.HandleStorable, then refreshes the positions grid and raises SubGroupsChanged.
 * Exceptions in these handlers are logged and not rethrown.
 */
namespace CyraRex.Resources {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using IxriNo.DataWarehouse.Controller;
public partial class ProcessHandlerPositionsTabUserControl : UserControl, System.ComponentModel.INotifyPropertyChanged, IxriNo.Visuals.Commands.ICommandPostProcessor {
        /// <summary>
        /// The translator is fetched once for _dataCollection and kept in _controlTranslator before
        /// any control is touched. Most buttons get a caption through TranslateButton and a
        /// separate tooltip through TranslateCode. The up, down, validate and reserve buttons only
        /// get a tooltip, so their caption is not set here.
        /// </summary>
        private void TranslateControls() {
            _controlTranslator = IxriNo.Visuals.Controller.ControlTranslator.Instance(_dataCollection);
            _controlTranslator.TranslateLabel(LabelPositionsSearch, "FormSearch");
            _controlTranslator.TranslateButton(ButtonPositionsAddArticle, "ButtonArticle");
            ButtonPositionsAddArticle.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonAddArticlePosition");
            _controlTranslator.TranslateButton(ButtonPositionsCreateAddArticle, "ButtonArticle");
            ButtonPositionsCreateAddArticle.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonCreateAddArticlePosition");
            _controlTranslator.TranslateButton(ButtonPositionsAddConfigurablePosition, "ButtonPosition");
            ButtonPositionsAddConfigurablePosition.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonAddConfigurablePosition");
            _controlTranslator.TranslateButton(ButtonPositionsAddText, "ButtonText");
            ButtonPositionsAddText.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonAddTextPosition");
            _controlTranslator.TranslateButton(ButtonPositionsSubtotal, "ButtonSubtotal");
            ButtonPositionsSubtotal.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonAddSubtotalPosition");
            _controlTranslator.TranslateButton(ButtonPositionsEdit, "ButtonEdit");
            ButtonPositionsEdit.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonEditPositions");
            _controlTranslator.TranslateButton(ButtonPositionsEditWorkingDays, "ButtonWorkingDays");
            ButtonPositionsEditWorkingDays.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonEditPositionsWorkingDays");
            _controlTranslator.TranslateButton(ButtonPositionsWrap, "ButtonWrap");
            ButtonPositionsWrap.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonPositionsWrap");
            _controlTranslator.TranslateButton(ButtonPositionsDelete, "ButtonDelete");
            ButtonPositionsDelete.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonPositionsDelete");
            // Only tooltips are set for the move buttons.
            ButtonPositionsUp.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonPositionsUp");
            ButtonPositionsDown.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonPositionsDown");
            _controlTranslator.TranslateButton(ButtonPositionsDiscountToPrice, "ButtonPositionsDiscountToPrice");
            ButtonPositionsDiscountToPrice.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonPositionsDiscountToPrice");
            _controlTranslator.TranslateButton(ButtonPositionsDiscount, "ButtonPositionsDiscount");
            ButtonPositionsDiscount.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonPositionsDiscount");
            _controlTranslator.TranslateButton(ButtonProcessDiscount, "ButtonProcessDiscount");
            ButtonProcessDiscount.ToolTip = _controlTranslator.TranslateCode("ToolTipButtonProcessDiscount");
            ButtonValidate.ToolTip = _controlTranslator.TranslateCode("ButtonValidate");
            ButtonReserve.ToolTip = _controlTranslator.TranslateCode("ButtonReservePositions");
            ButtonUnReserve.ToolTip = _controlTranslator.TranslateCode("ButtonUnReservePositions");
            _controlTranslator.TranslateCheckbox(CheckBoxPositionsShowArticleNumber, "FormShowArticleNumber");
            _controlTranslator.TranslateCheckbox(CheckBoxPositionsShowInfo, "CheckboxShowInfo");
            _controlTranslator.TranslateCheckbox(CheckBoxPositionsShowInfo2, "CheckboxShowInfo2");
            _controlTranslator.TranslateCheckbox(CheckBoxPositionsShowInfo3, "CheckboxShowInfo3");
            // Each flag checkbox has one tooltip for the checked state and another for the
            // unchecked state. Both sets must be assigned, which is why the unchecked block
            // follows.
            CheckBoxCharge.CheckedToolTip = _controlTranslator.TranslateCode("CheckedToolTipChargeAndShowPosition");
            CheckBoxHidePrices.CheckedToolTip = _controlTranslator.TranslateCode("CheckedToolTipHidePrices");
            CheckBoxHideOnPacklist.CheckedToolTip = _controlTranslator.TranslateCode("CheckedToolTipHideOnPacklist");
            CheckBoxIgnoreForDispo.CheckedToolTip = _controlTranslator.TranslateCode("CheckedToolTipIgnoreDispo");
            CheckBoxIgnoreForDelivery.CheckedToolTip = _controlTranslator.TranslateCode("CheckedToolTipIgnoreForDelivery");
            CheckBoxOptionalPosition.CheckedToolTip = _controlTranslator.TranslateCode("CheckedToolTipOptionalPosition");
            CheckBoxCharge.UncheckedToolTip = _controlTranslator.TranslateCode("UncheckedToolTipChargeAndShowPosition");
            CheckBoxHidePrices.UncheckedToolTip = _controlTranslator.TranslateCode("UncheckedToolTipHidePrices");
            CheckBoxHideOnPacklist.UncheckedToolTip = _controlTranslator.TranslateCode("UncheckedToolTipHideOnPacklist");
            CheckBoxIgnoreForDispo.UncheckedToolTip = _controlTranslator.TranslateCode("UncheckedToolTipIgnoreDispo");
            CheckBoxIgnoreForDelivery.UncheckedToolTip = _controlTranslator.TranslateCode("UncheckedToolTipIgnoreForDelivery");
            CheckBoxOptionalPosition.UncheckedToolTip = _controlTranslator.TranslateCode("UncheckedToolTipOptionalPosition");
            _controlTranslator.TranslateCheckbox(CheckBoxPositionsShowPerformancePeriod, "CheckboxShowPerformancePeriod");
            _controlTranslator.TranslateCheckbox(CheckBoxPositionsShowDayFactor, "CheckboxShowDayFactor");
            _controlTranslator.TranslateCheckbox(CheckBoxPositionsShowSerials, "CheckboxShowSerials");
            _controlTranslator.TranslateCheckbox(CheckBoxPositionsShowProjectNumber, "CheckboxShowProjectNumber");
            _controlTranslator.TranslateCheckbox(CheckboxAutomateValidation, "CheckboxAutomateValidation");
            MultiComboBoxPositionsFilter.ToolTip = _controlTranslator.TranslateCode("ToolTipPositionsFilter");
            _controlTranslator.TranslateLabel(LabelPositionsProcessDiscount, "FormProcessDiscount");
            _controlTranslator.TranslateLabel(LabelPositionsSubtotal, "FormSubtotal");
            _controlTranslator.TranslateLabel(LabelPositionsTax, "FormTax");
            _controlTranslator.TranslateLabel(LabelPositionsTotal, "FormTotal");
            _controlTranslator.TranslateLabel(LabelSumAmount, "FormSumAmount");
            _controlTranslator.TranslateLabel(LabelSumInquired, "FormSumInquired");
            _controlTranslator.TranslateLabel(LabelSumOrdered, "FormSumOrdered");
            _controlTranslator.TranslateCheckbox(CheckBoxFilterShowMainArticleOnly, "CheckBoxFilterShowMainArticleOnly");
            _controlTranslator.TranslateCheckbox(CheckBoxUseCachedAvailabilityValues, "PrecalculatedAvailabilities");
            // Only the caption of this checkbox is translated here. Its further setup is left to
            // the helper called next, so the helper must run after the translator has been
            // assigned above.
            SetCheckBoxUseCachedAvailabilityValuesToolTipAndEnabledValue();
            _controlTranslator.TranslateLabel(this.LabelArticlesNetWeightLabel, "FormNet");
            _controlTranslator.TranslateLabel(this.LabelArticlesGrossWeightLabel, "FormGross");
            _controlTranslator.TranslateLabel(LabelQuickAdd, "FormQuickAdd");
            NumCounterQuickAdd.ToolTip = _controlTranslator.TranslateCode("GridAmount");
            NumCounterQuickDayFactor.ToolTip = _controlTranslator.TranslateCode("GridDayFactor");
            _controlTranslator.TranslateCheckBoxToolTip(CheckBoxAutoSelectLastInsertedPosition, "ToolTipSelectLastInsertedPosition");
            _controlTranslator.TranslateCheckBoxToolTip(CheckBoxAutoChooseInstance, "ToolTipQuickAddAutoChooseInstance");
            _controlTranslator.TranslateTabItem(TabItemPositions, "TabItemPositions");
            _controlTranslator.TranslateTabItem(TabItemLastUsedPositions, "TabItemLastUsedPositions");
            _controlTranslator.TranslateTabItem(TabItemDownPayments, "TabItemDownPayments");
            _controlTranslator.TranslateLabel(LabelADRSum, "FormADRSum");
            // These buttons take their caption from codes named as tooltips, through
            // TranslateButton.
            _controlTranslator.TranslateButton(ButtonNewArticleSelectionGroup, "ToolTipNewArticleSelectionGroup");
            _controlTranslator.TranslateButton(ButtonEditArticleSelectionGroup, "ToolTipEditArticleSelectionGroup");
            _controlTranslator.TranslateButton(ButtonRemoveArticleSelectionGroup, "ToolTipRemoveArticleSelectionGroup");
            ComboBoxFilterTypeQuickAdd.ToolTip = _controlTranslator.TranslateCode("ToolTipProcessFilterTypeComboBox");
            ExpanderButtonArticleSelectionGroups.Text = _controlTranslator.TranslateCode("ExpanderButtonArticleSelectionGroups");
            ExpanderButtonPositions.Header = _controlTranslator.TranslateCode("ExpanderButtonPositions");
            ExpanderButtonInstanceChoose.Header = _controlTranslator.TranslateCode("ExpanderButtonInstanceChoose");
            _controlTranslator.TranslateLabel(LabelDisposalProgress, "FormAssignmentProgess");
            _controlTranslator.TranslateLabel(LabelInstanceChooseErrors, "FormErrors");
            _controlTranslator.TranslateLabel(NoErrorLabelTextBoxInstanceChooseErrors, "NoErrors");
            // The last step delegates the source and target warehouse labels to a helper.
            HandleSourceWarehouseTargetWarehouseLabelTranslationVisibility();
        }
        /// <summary>
        /// The subgroup comes from the DataContext of the element that raised the command. If that
        /// is not a PositionSubGroup, it falls back to the selection only when exactly one group is
        /// selected. With zero or several selected groups, nothing happens. If OriginalSource is
        /// not a FrameworkElement, the DataContext access throws, and the catch below logs it.
        /// </summary>
        private void CommandEditSubGroup_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            try {
                IxriNo.DataWarehouse.Models.Storable.PositionSubGroup posSubGroup = (e.OriginalSource as FrameworkElement).DataContext as IxriNo.DataWarehouse.Models.Storable.PositionSubGroup;
                if (posSubGroup == null && this.SelectedSubGroups.Count == 1) {
                    posSubGroup = this.SelectedSubGroups[0];
                }

                if (posSubGroup != null) {
                    // The dialog gets the whole PositionSubGroups collection along with the group
                    // being edited. ShowDialog blocks until it closes.
                    IxriNo.Visuals.Handler.PositionSubGroupHandler posSubGroupHandler = new IxriNo.Visuals.Handler.PositionSubGroupHandler(_dataCollection, posSubGroup, this.PositionSubGroups);
                    posSubGroupHandler.Owner = _owner;
                    posSubGroupHandler.ShowDialog();

                    // The selection is reset to just the edited group whether or not the dialog
                    // saved.
                    this.SelectedSubGroups.Clear();

                    this.SelectedSubGroups.Add(posSubGroup);

                    if (posSubGroupHandler.Saved) {
                        if (PositionOnlyEditingEnabled) {
                            // When positions are edited on their own, the storable is saved at
                            // once. The handler's CurrentStorable is stored, not the posSubGroup
                            // local.
                            IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(posSubGroupHandler.CurrentStorable);
                        }

                        this.RefreshDataGridPositions();

                        this.SubGroupsChanged?.Invoke(this, null);
                    }
                }
            } catch (Exception exc) {
                exc.Log();
            }
        }
        
        /// <summary>
        /// Deletes a subgroup after a confirmation dialog. The dialog may offer to delete the
        /// group's positions, in which case they go through DeletePositions. Otherwise the
        /// positions and child groups are moved to another group. Nothing is removed unless OK is
        /// pressed and more than one subgroup exists, so the last group is never deleted.
        /// </summary>
        private void CommandDeleteSubGroup_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            try {
                List<IxriNo.DataWarehouse.Models.Storable.Position> subGroupPositions = null;
                IxriNo.DataWarehouse.Models.Storable.PositionSubGroup subGroup = (e.OriginalSource as FrameworkElement).DataContext as IxriNo.DataWarehouse.Models.Storable.PositionSubGroup;

                // The fallback indexes SelectedSubGroups without a count check. With an empty
                // selection, this throws, and the catch logs it.
                if (subGroup == null) {
                    subGroup = this.SelectedSubGroups[0];
                }

                // The dialog is set up with both OK and Cancel buttons, so
                // popupErrorWarningHandler.OK below tells which one was pressed.
                IxriNo.Visuals.Handler.PopupErrorWarningHandler popupErrorWarningHandler = new IxriNo.Visuals.Handler.PopupErrorWarningHandler(_dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionDeleteSubGroup"), _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionDeleteSubGroupHeadline"));
                popupErrorWarningHandler.Owner = _owner;
                popupErrorWarningHandler.ButtonCancel.Visibility = System.Windows.Visibility.Visible;
                popupErrorWarningHandler.ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
                popupErrorWarningHandler.ButtonOk.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonOK");

                // The delete-with-positions option is shown only when the group holds positions,
                // and it starts checked. Pressing OK without touching it therefore deletes the
                // positions too.
                if (subGroup.PositionCount > 0) {
                    popupErrorWarningHandler.CheckBox.Visibility = System.Windows.Visibility.Visible;
                    popupErrorWarningHandler.CheckBox.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxDeleteSubGroupWithPositions");
                    popupErrorWarningHandler.CheckBox.IsChecked = true;
                }

                popupErrorWarningHandler.ShowDialog();

                // For example, with a single group left, Count is 1, and the dialog result is
                // ignored.
                if (!(subGroup is null) && this.PositionSubGroups.Count > 1 && popupErrorWarningHandler.OK) {
                    if (popupErrorWarningHandler.CheckBox.IsChecked.Value) {
                        // Only positions directly in this group are collected, by matching
                        // SubGroupHashcode in the process's position index. Positions of child
                        // groups are not included.
                        subGroupPositions = subGroup.Process.Positions.Index.GetIndexed(p => p.SubGroupHashcode, subGroup.Hashcode).ToList();

                        // If the check fails, a message has already been shown and the group
                        // stays. Execution still continues to the re-parenting, refresh and event
                        // after the branch.
                        if (this.CanDeleteSubGroupPositions(subGroupPositions)) {
                            this.PositionSubGroups.Remove(subGroup);
                            // The removed group is kept in RemovedPositionSubGroups, not simply
                            // dropped from the list.
                            this.RemovedPositionSubGroups.Add(subGroup);

                            // The group's items go through DeletePositions.
                            this.DeletePositions(subGroupPositions);

                            this.SelectedSubGroups.Remove(subGroup);
                        }
                    } else {
                        // On this path the positions are kept. When positions are edited on their
                        // own, the group is stored before it is removed from the collections.
                        if (PositionOnlyEditingEnabled) {
                            IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(subGroup);
                        }

                        this.PositionSubGroups.Remove(subGroup);
                        this.RemovedPositionSubGroups.Add(subGroup);

                        // These positions come from this control's Positions index, matched by
                        // SubGroupHashcode.
                        List<IxriNo.DataWarehouse.Models.Storable.Position> positions = this.Positions.Index.GetIndexed(p => p.SubGroupHashcode, subGroup.Hashcode).ToList();

                        // Direct child groups are found by their parent hashcode.
                        List<IxriNo.DataWarehouse.Models.Storable.PositionSubGroup> subGroupsToMove = this.PositionSubGroups.Where(c => c.ParentPositionSubGroupHashcode == subGroup.Hashcode).ToList();

                        IxriNo.DataWarehouse.Models.Storable.PositionSubGroup subGroupToMoveTo = null;

                        // see if the subGroup to be deleted has a parentGroup, which should be used to move new assigned SubSubGroups/Positions to
                        if (subGroup.ParentPositionSubGroup != null) {
                            subGroupToMoveTo = subGroup.ParentPositionSubGroup;

                            // The children of the deleted group are attached to its parent.
                            subGroupsToMove.ForEach(csgtpsg => csgtpsg.ParentPositionSubGroup = subGroup.ParentPositionSubGroup);
                        }

                        // With RestrictPositionsToSubGroupEndPoint on, positions go to the first
                        // group that now has the same parent, not to the parent itself. Example: A
                        // is the root, B is under A, and C is under B. Deleting B moves C under A,
                        // so B's positions go to C. With the setting off, they go to A. For a
                        // top-level group, the first remaining group is used. At least one
                        // remains, because deletion needs Count > 1.
                        if (subGroupToMoveTo != null && this.PositionSubGroups.Any(psg => psg.ParentPositionSubGroup == subGroupToMoveTo) && this._dataCollection.IxriNoSettings.RestrictPositionsToSubGroupEndPoint) {
                            // get the first subGroup that has previously the same parent group
                            subGroupToMoveTo = this.PositionSubGroups.First(psg => psg.ParentPositionSubGroup == subGroupToMoveTo);
                        } else if (subGroupToMoveTo == null && this.PositionSubGroups.First() != null) {
                            // if there is still no target subGroup asigned without the deletion of the def. one, assign it to the first of all
                            subGroupToMoveTo = this.PositionSubGroups.First();
                        }

                        if (subGroupToMoveTo != null) {
                            // Both the group reference and SubGroupHashcode are set, so the two
                            // stay in agreement.
                            positions.ForEach(p => {
                                p.PositionSubGroup = subGroupToMoveTo;
                                p.SubGroupHashcode = subGroupToMoveTo.Hashcode;
                            });

                            // Groups that still reference the deleted group by object get the
                            // target's parent.
                            this.PositionSubGroups.Where(psg => psg.ParentPositionSubGroup == subGroup).ToList().ForEach(psg => psg.ParentPositionSubGroup = subGroupToMoveTo.ParentPositionSubGroup);
                        }

                        this.SelectedSubGroups.Remove(subGroup);

                        if (PositionOnlyEditingEnabled) {
                            // When positions are edited on their own, every group flagged
                            // HasChanged is stored, which covers the re-parented groups.
                            this.PositionSubGroups.Where(psg => psg.HasChanged).ToList().ForEach(psg => IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(psg));
                        }
                    }

                    // This runs after either branch once OK was pressed with more than one group.
                    // Groups still pointing at the deleted group's hashcode get its parent.
                    this.PositionSubGroups.Where(psg => psg.ParentPositionSubGroupHashcode == subGroup.Hashcode).ToList().ForEach(psg => psg.ParentPositionSubGroup = subGroup.ParentPositionSubGroup);

                    this.RefreshDataGridPositions();

                    this.SubGroupsChanged?.Invoke(this, null);
                }
            } catch (Exception exc) {
                exc.Log();
            }
        }

        /// <summary>
        /// Returns false and shows one info dialog on the first failing rule; the first rule is
        /// checked before the second. The first rule blocks Crew or Transport article positions
        /// that have any assigned Articles. The second blocks planning positions that already have
        /// children in Positions, linked by ParentPlanningPositionHashcode. An empty list passes
        /// both rules and returns true.
        /// </summary>
        private bool CanDeleteSubGroupPositions(List<IxriNo.DataWarehouse.Models.Storable.Position> positions) {
            bool canDelete = true;

            if (positions.Any(p => p.ArticleSummary != null && p.ArticleSummary.ArticleType.In(IxriNo.DataWarehouse.Models.Enum.ArticleType.Crew, IxriNo.DataWarehouse.Models.Enum.ArticleType.Transport) && p.Articles != null && p.Articles.Count > 0)) {
                // if there are any matching cases, forbid the deletion
                IxriNo.Visuals.Controller.PopupControls.OkDialogue(this._owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositionsHeadline"));
                canDelete = false;
            } else if (positions.Any(p => p.IsPlanningPosition && Positions.Any(pChild => pChild.ParentPlanningPositionHashcode == p.Hashcode))) {
                // if there are any matching cases, forbid the deletion
                IxriNo.Visuals.Controller.PopupControls.OkDialogue(this._owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePlanningPositionHasAlreadyChilds"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePlanningPositionHasAlreadyChildsHeadline"));
                canDelete = false;
            }

            return canDelete;
        }

        /// <summary>
        /// Here the DataContext is a PositionSubGroupItem wrapper, unlike the edit and delete
        /// commands, and its Group is moved. If the cast fails, the Group access throws, and the
        /// catch logs it.
        /// </summary>
        private void CommandMoveSubGroupUp_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            try {
                IxriNo.DataWarehouse.Models.PositionSubGroupItem subGroupItem = (e.OriginalSource as FrameworkElement).DataContext as IxriNo.DataWarehouse.Models.PositionSubGroupItem;
                // MoveSubGroupUp receives a new list built with OfType, not the PositionSubGroups
                // collection itself.
                IxriNo.DataWarehouse.Controller.PositionController.MoveSubGroupUp(this.PositionSubGroups.OfType<IxriNo.DataWarehouse.Models.Storable.PositionSubGroup>().ToList(), subGroupItem.Group);

                // Order numbers are cleaned up after the move, over all groups cast to
                // SubGroupBase.
                IxriNo.DataWarehouse.Controller.PositionController.CleanUpSubGroupOrderNumbers(this.PositionSubGroups.Cast<IxriNo.DataWarehouse.Models.Storable.SubGroupBase>().ToList());

                if (PositionOnlyEditingEnabled) {
                    // The whole current process is stored here, not only the moved group.
                    IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(this.CurrentProcess);
                }

                this.RefreshDataGridPositions();

                this.SubGroupsChanged?.Invoke(this, null);
            } catch (Exception exc) {
                exc.Log();
            }
        }

        /// <summary>
        /// Mirrors the move-up command. MoveSubGroupDown gets the PositionSubGroups collection
        /// directly, not a filtered copy.
        /// </summary>
        private void CommandMoveSubGroupDown_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            try {
                IxriNo.DataWarehouse.Models.PositionSubGroupItem subGroupItem = (e.OriginalSource as FrameworkElement).DataContext as IxriNo.DataWarehouse.Models.PositionSubGroupItem;
                IxriNo.DataWarehouse.Controller.PositionController.MoveSubGroupDown(this.PositionSubGroups, subGroupItem.Group);

                // As in the move-up command, the order-number cleanup runs after the move.
                IxriNo.DataWarehouse.Controller.PositionController.CleanUpSubGroupOrderNumbers(this.PositionSubGroups.Cast<IxriNo.DataWarehouse.Models.Storable.SubGroupBase>().ToList());

                if (PositionOnlyEditingEnabled) {
                    IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(this.CurrentProcess);
                }

                this.RefreshDataGridPositions();

                this.SubGroupsChanged?.Invoke(this, null);
            } catch (Exception exc) {
                exc.Log();
            }
        }
    }
}
