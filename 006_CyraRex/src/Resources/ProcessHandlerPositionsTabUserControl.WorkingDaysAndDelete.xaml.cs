using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CyraRex.Resources;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using CyraRex.Handler;
using IxriNo.Visuals.Models;
using System.ComponentModel;
using System.Windows.Documents;
using LiveCharts.Wpf;
using IxriNo.Core.Storing;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using IxriNo.Visuals.Resources;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        /// <summary>
        /// Shows or hide DayFactorDiscount
        /// </summary>
        private void CommandShowDayFactorDiscount_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no selection nothing is toggled and the grid is not refreshed.
                if (DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0)
                {
                    for (int i = 0; i < DataGridArticles.SelectedItems.Count; i++)
                    {
                        Position posistion = (Position)DataGridArticles.SelectedItems[i];
                        // Each selected position flips its own flag, so a mixed selection stays
                        // mixed: with two rows set to true and false, they end up false and true.
                        posistion.DayFactorDiscountVisibility = !posistion.DayFactorDiscountVisibility;
                        // HasChanged marks the position as needing to be stored with the process.
                        posistion.HasChanged = true;
                    }
                    // The grid is refreshed once after the loop, not once for each position.
                    RefreshDataGridPositions(null);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Toggles ProjectNumberVisibility on each selected position, with the same selection
        /// check, change flag and single refresh as the day factor discount toggle.
        /// </summary>
        private void CommandShowProjectNumber_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0)
                {
                    for (int i = 0; i < DataGridArticles.SelectedItems.Count; i++)
                    {
                        Position posistion = (Position)DataGridArticles.SelectedItems[i];
                        posistion.ProjectNumberVisibility = !posistion.ProjectNumberVisibility;
                        posistion.HasChanged = true;
                    }
                    RefreshDataGridPositions(null);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }


        /// <summary>
        /// Shows or hide dynamic unit on invoice
        /// </summary>
        private void CommandShowDynamicUnit_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0)
                {
                    for (int i = 0; i < DataGridArticles.SelectedItems.Count; i++)
                    {
                        Position posistion = (Position)DataGridArticles.SelectedItems[i];
                        // As above, each position flips its own flag rather than all of them
                        // taking one shared value.
                        posistion.DynamicUnitVisibility = !posistion.DynamicUnitVisibility;
                        posistion.HasChanged = true;
                    }
                    RefreshDataGridPositions(null);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Add transport insurance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandAddTransportInsurance_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Insurance selectedInsurance = null;
                // With exactly one insurance it is taken without asking; in every other case the
                // user picks one in a dialog.
                if (_dataCollection.Insurances.ToList().Count == 1)
                    selectedInsurance = _dataCollection.Insurances.FirstOrDefault();
                else
                {
                    InsuranceChooseHandler insuranceChooseHandler = new InsuranceChooseHandler(_dataCollection) { Owner = _owner };
                    insuranceChooseHandler.ShowDialog();
                    // If the dialog is cancelled, Saved is false, selectedInsurance stays null and
                    // nothing is added.
                    if (insuranceChooseHandler.Saved)
                        selectedInsurance = insuranceChooseHandler.SelectedObject;
                }

                // No insurance is added while the process has FreezeInsurance set; the adding
                // itself is left to the subscribers of AddInsurance, and with none subscribed
                // nothing happens.
                if (selectedInsurance != null && !_process.FreezeInsurance)
                    AddInsurance?.Invoke(this, selectedInsurance);
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// OnMouseDoubleClick of control DataGridArticles
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">EventArgs <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void DataGridArticles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DirectlyOver is the element under the mouse, used to tell a click on a row from
                // a click on a scroll bar or on empty grid space.
                IInputElement input = e.MouseDevice.DirectlyOver;

                if (input != null && input is FrameworkElement)
                {
                    // A double click that lands anywhere inside a scroll bar is ignored, so fast
                    // clicks while scrolling do not open an editor.
                    ScrollBar scrollBar = ((FrameworkElement)input).FindAncestor<ScrollBar>();
                    // A ListViewItem ancestor means the click hit a row; without one the click was
                    // on empty space in the grid.
                    ListViewItem listViewItem = ((FrameworkElement)input).FindAncestor<ListViewItem>();

                    if (scrollBar == null)
                    {
                        if (listViewItem != null)
                        {
                            if (CommandEditPosition.CanExecute(null, this))
                            {
                                // The original source is checked a second time for a ScrollBar
                                // parent before the selected position is opened for editing.
                                if ((e.OriginalSource as UIElement).FindParent<ScrollBar>() == null)
                                    EditPosition();
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            // A double click on empty space adds articles only when the control is
                            // editable and _fullEdit is set; otherwise nothing happens.
                            if (!IsReadOnly && _fullEdit)
                            {
                                if (CommandAddArticles.CanExecute(null, this))
                                {
                                    // The handler is called directly with null sender and args, so
                                    // it must not depend on either.
                                    CommandAddArticles_Executed(null, null);
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void DataGridArticles_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Buttons are updated first, so their state follows the selection even when no
                // Position is selected.
                EnableDisableButtons();
                // SelectedItem is null when nothing is selected or the item is not a Position;
                // then the overview update is skipped.
                Position position = DataGridArticles.SelectedItem as Position;

                if (position != null)
                {
                    // The article process overview is only refreshed while its tab is open, so
                    // closed tabs do no extra work.
                    if (TabManager.GetInstantiatedTabManager().IsOpen(TabManagerTabs.AdditionalWorkspaceArticleProcessOverview))
                    {
                        // The info text is built from the translated pattern with the position's
                        // Pos and the process Identifier filled in.
                        TabManager.GetInstantiatedTabManager().AdditionalWorkspaceArticleProcessOverviewUserControlInstance.AugmentForm(CurrentProcess, position?.ArticleSummary, CurrentProcessType, position?.WorkingDays, this.CurrentProcess?.RevisionBaseName, this.CurrentProcess.Revision, string.Format(_controlTranslator.TranslateCode("InformationMessageArticleProcessOverview"), position?.Pos, this.CurrentProcess.Identifier));
                    }
                }
                // The instance chooser is refreshed only while its expander is open; it receives
                // the current position, which may be null.
                if (ExpanderButtonInstanceChoose.IsExpanded)
                {
                    InstanceChooseUserControl.AugmentForm(CurrentProcessProject, CurrentProcess, UseSubGroups, PositionSubGroups, WorkingDays, Positions, CurrentSourceWarehouse, position);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }



        /// <summary>
        /// Edit all selected working days of selected positions
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">EventArgs <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CommandEditWorkingDaysPositions_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Editing needs working days on the control and at least one selected position;
                // otherwise the command does nothing.
                if (WorkingDays != null && WorkingDays.Count > 0 && DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0)
                {

                    //Collect arbeitstage
                    List<WorkingDay> workingDaysCollection = DataGridArticles.SelectedItems.Cast<Position>().ToList().CollectWorkingDaysForPositions();

                    //Create handler and save result
                    bool isNotService = true;
                    // isNotService becomes false only when every selected position is a crew or
                    // transport position; a single other position keeps it true.
                    if (DataGridArticles.SelectedItems.Cast<Position>().All(p => p.IsCrewPosition || p.IsTransportPosition))
                    {
                        isNotService = false;
                    }
                    WorkingDayHandler workingDayHandler = new WorkingDayHandler(_dataCollection, CurrentProcess?.Client, CurrentProcess?.Person, workingDaysCollection, isNotService) { Owner = _owner };
                    // With more than one selected position the dialog shows a notice that the
                    // entered days apply to all of them.
                    if (DataGridArticles.SelectedItems.Count > 1)
                    {
                        workingDayHandler.GridInfoNotice.Visibility = Visibility.Visible;
                        workingDayHandler.LabelInfoNotice.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeCaptureWorkingDaysForPositions");
                    }
                    workingDayHandler.ShowDialog();

                    //Save selected positions
                    if (workingDayHandler.Saved)
                    {
                        // The user is asked once whether to reset the factor override, and the
                        // answer applies to every selected position.
                        bool factorOverride = PopupControls.ResetFactorOverride(_owner, _dataCollection);
                        for (int i = 0; i < DataGridArticles.SelectedItems.Count; i++)
                        {
                            // dayFactor starts at zero for each position because GetDayFactorType
                            // fills it through ref.
                            decimal dayFactor = 0;
                            Position position = (Position)DataGridArticles.SelectedItems[i];
                            // Positions that are already invoiced keep their working days and are
                            // skipped without a message.
                            if (!ArticleDeliveryController.PositionIsInvoiced(_dataCollection, _process, position.Hashcode))
                            {
                                // Only working days already tied to a position through
                                // PositionHashcode are queued for deletion; new unsaved days have
                                // none.
                                RemovedWorkingDays.AddRange(position.WorkingDays.Where(wd => !string.IsNullOrEmpty(wd.PositionHashcode)));
                                // Every entry in RemovedWorkingDays is flagged, including ones
                                // queued earlier and not yet deleted.
                                RemovedWorkingDays.ForEach(wd => wd.IsDeleted = true);
                                // Copies of the old days are kept on the position itself before
                                // they are replaced.
                                position.RemovedWorkingDays.AddRange(position.WorkingDays.CloneWorkingDays());
                                // Each position gets its own clone of the dialog's days, so no two
                                // positions share WorkingDay objects.
                                position.WorkingDays = workingDayHandler.WorkingDays.CloneWorkingDays();
                                if (factorOverride)
                                {
                                    // GetDayFactorType returns the factor type and writes the
                                    // matching factor into dayFactor, which becomes the override
                                    // value.
                                    position.DayFactorType = PositionDayFactorType.GetDayFactorType(position, ref dayFactor);
                                    position.DayFactorOverrideValue = dayFactor;

                                    if (position.IsCrewPosition)
                                    {
                                        // Crew positions also get a purchasing day factor,
                                        // calculated without a rental scale from the new days.
                                        position.PurchasingPriceDayFactor = RentalScale.CalculateFactor(null, workingDayHandler.WorkingDays);
                                    }
                                }
                                // DayFactor is recalculated from the position's rental scale and
                                // the new days whether or not the override was reset.
                                position.DayFactor = RentalScale.CalculateFactor(position.RentalScale, workingDayHandler.WorkingDays);
                                position.HasChanged = true;

                                // In position only editing the queued days are deleted and the
                                // position stored at once.
                                if (PositionOnlyEditingEnabled)
                                {
                                    _dataCollection.GenericStorableController.Delete(RemovedWorkingDays);
                                    // Clearing the list after the delete keeps the same working
                                    // days from being deleted again for the next position.
                                    RemovedWorkingDays.Clear();
                                    position.HandleStorable();
                                }
                            }
                        }
                        RefreshDataGridPositions(null);
                        PositionsChanged?.Invoke(this, _positions);

                        // && binds tighter than ||, so the check passes for a confirmation when
                        // its setting is on, or for an offer when its setting is on.
                        if (_dataCollection.IxriNoSettings.AutomateCalculateCollisionsConfirmation && this.CurrentProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Confirmation
                            || (_dataCollection.IxriNoSettings.AutomateCalculateCollisionsOffer && this.CurrentProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Offer))
                        {
                            // Collision calculation is only offered for rental, installation and
                            // manufacturing processes.
                            if (this.CurrentProcessType == IxriNo.DataWarehouse.Models.Enum.ProcessType.RentalProcess ||
                                this.CurrentProcessType == IxriNo.DataWarehouse.Models.Enum.ProcessType.InstallationProcess ||
                                this.CurrentProcessType == IxriNo.DataWarehouse.Models.Enum.ProcessType.ManufacturingProcess)
                            {
                                // The collision tab opens only if the user agrees in the popup.
                                if (PopupControls.OpenCollisionTab(_owner, _dataCollection))
                                {
                                    OpenCollisionTab(null, null);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// Delete current position
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">EventArgs <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CommandDeletePosition_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The current selection and its index are passed; useCutText false picks the
                // ordinary delete confirmation.
                DeletePositions(DataGridArticles.SelectedItems.Cast<Position>().ToList(), DataGridArticles.SelectedIndex, false);

            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// With a null or empty list nothing is checked, asked or removed.
        /// </summary>
        private void DeletePositions(List<Position> deletePositions = null, Int32 index = 0, bool useCutText = false)
        {
            if (deletePositions != null && deletePositions.Count > 0)
            {
                // If any crew or transport article position still has disposed articles, the whole
                // delete is refused with a message and nothing is removed.
                if (deletePositions.Any(p => p.PositionType == IxriNo.DataWarehouse.Models.Enum.PositionType.Article && p.ArticleSummary != null
                    && (p.ArticleSummary.ArticleType == IxriNo.DataWarehouse.Models.Enum.ArticleType.Crew || p.ArticleSummary.ArticleType == IxriNo.DataWarehouse.Models.Enum.ArticleType.Transport)
                    && p.Articles != null && p.Articles.Count > 0))
                {
                    PopupControls.OkDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositionsHeadline"));
                }
                else if (deletePositions.Any(p => p.IsPlanningPosition && Positions.Any(pChild => pChild.ParentPlanningPositionHashcode == p.Hashcode)))
                {
                    PopupControls.OkDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePlanningPositionHasAlreadyChilds"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePlanningPositionHasAlreadyChildsHeadline"));
                }
                else
                {
                    MessageBoxResult mbResult;
                    // The cut text is used when the delete is part of a cut; otherwise the
                    // standard delete object dialog is shown.
                    if (useCutText)
                    {
                        mbResult = PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCutPosition"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCutPositionHeadline"));
                    }
                    else
                    {
                        mbResult = PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Position.DisplayName);
                    }

                    if (mbResult == MessageBoxResult.OK)
                    {
                        // Worked example: index 5 gives 4, index 0 stays 0, and -1 from an empty
                        // selection also gives 0.
                        var referenceIndex = 0;
                        // move selection one up
                        if (index > 0)
                            referenceIndex = index - 1;

                        // In BelvidorExport mode the deleted article positions stay in the list,
                        // highlighted, and a negated copy of each is added, so the export sees the
                        // deletion. The HighlightInfo check skips this when any selected position
                        // already carries the deleted marker. Without it, a repeat delete would
                        // pile up further negated copies.
                        if (this._owner is ProcessHandler localProcessHandler && localProcessHandler.GridBelvidorExport.Visibility == Visibility.Visible && !deletePositions.Any(p => p.HighlightInfo == _dataCollection.GetTranslation("BelvidorExportHighlightTextDeletedPosition")))
                        {
                            //Highlight deleted position for BelvidorExport
                            //Main position
                            var positionsToExport = deletePositions.Where(p => p.PositionType == IxriNo.DataWarehouse.Models.Enum.PositionType.Article).ToList();
                            // The article positions are copied and pasted back, and the pasted
                            // copies become the negated deletion entries.
                            var positionsToExportHashcodes = this.CopyPosition(false, positionsToExport);
                            var cutPositions = this.PastePosition(positionsToExportHashcodes, false);
                            // This flag is set to true for the edits to the pasted and original
                            // positions and back to false once they are done.
                            localProcessHandler.PositionCalculationUserControl.PreventColumnChangeEvent = true;
                            foreach (var cutPosition in cutPositions)
                            {
                                cutPosition.ChargedAmount = cutPosition.ChargedAmount * -1; //TransportInvoice only considers positives for daterange and costcenter, so we set them to negative
                                cutPosition.IsHighlighted = true;
                                cutPosition.HighlightInfo = _dataCollection.GetTranslation("BelvidorExportHighlightTextDeletedPosition");
                            }

                            //Mark main positions as deleted
                            foreach (var position in positionsToExport)
                            {
                                // The original article positions stay in _positions, only marked,
                                // so both the original and its negated copy reach the export.
                                position.IsHighlighted = true;
                                position.HighlightInfo = _dataCollection.GetTranslation("BelvidorExportHighlightTextDeletedPosition");
                            }
                            localProcessHandler.PositionCalculationUserControl.PreventColumnChangeEvent = false;

                            //Child positions
                            var otherPositions = deletePositions.Where(p => p.PositionType != IxriNo.DataWarehouse.Models.Enum.PositionType.Article).ToList();
                            // Positions that are not articles are removed outright, with their
                            // children, even in export mode.
                            foreach (var otherPosition in otherPositions)
                            {
                                bool removePosition = true;
                                RemovePositionRecursive(otherPosition, removePosition, false);
                            }
                        }
                        else
                        {
                            foreach (var deletePosition in deletePositions)
                            {
                                bool removePosition = true;
                                // Outside export mode each position is removed with its
                                // descendants; any position blocked by its own checks stays while
                                // the others go.
                                RemovePositionRecursive(deletePosition, removePosition);
                            }
                        }

                        // With automatic validation the positions are validated, which stands in
                        // for the plain refresh in the other branch.
                        if (_dataCollection.Configuration.AutomateProcessValidation)
                        {
                            ValidatePositions(true);
                        }
                        else
                        {
                            RefreshDataGridPositions(null, true);
                        }
                        // The bounds check covers a list that shrank below referenceIndex, for
                        // example when the last rows were deleted; the row is only scrolled into
                        // view.
                        if (deletePositions.Count > 0 && referenceIndex < DataGridArticles.Items.Count)
                            DataGridArticles.ScrollIntoView(DataGridArticles.Items[referenceIndex]); //move selection to position after delete
                        // Listeners get the changed list, and SubGroupsChanged is raised with null
                        // as the new subgroups.
                        PositionsChanged?.Invoke(this, _positions);
                        // PositionSubGroups are null, if Project is not using subgroups
                        SubGroupsChanged?.Invoke(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the position recursive.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="removePosition">if set to <c>true</c> [remove position].</param>
        /// <param name="deleteOnlyChildren">if set to <c>true</c> [delete only children].</param>
        private List<Position> RemovePositionRecursive(Position position, bool removePosition, bool deleteOnlyChildren = false)
        {
            // Collects every position actually taken out, the position itself and its descendants;
            // the calls shown here do not use the result.
            List<Position> removedPositions = new List<Position>();

            if (position != null)
            {
                // Descendants are gathered before any check, so they are at hand whether or not
                // removal goes ahead.
                StorableDictionary<Position> childPositions = GetChildPositionsRecursive(position);

                // For containers the children are checked first, since a delivered or invoiced
                // child blocks removing the container.
                if (position.ArticleSummary != null && position.ArticleSummary.ArticleVariation == ArticleVariation.Container)
                {
                    bool isDelivered = false;
                    bool isInvoiced = false;

                    // The loop stops at the first child found delivered or invoiced; if a child is
                    // invoiced before a later child is delivered, the invoiced message is shown.
                    foreach (Position childPosition in childPositions)
                    {
                        if (ArticleDeliveryController.PositionIsDelivered(_dataCollection, CurrentProcess, childPosition.Hashcode))
                        {
                            isDelivered = true;
                            break;
                        }

                        if (ArticleDeliveryController.PositionIsInvoiced(_dataCollection, CurrentProcess, childPosition.Hashcode))
                        {
                            isInvoiced = true;
                            break;
                        }
                    }

                    if (isDelivered)
                    {
                        PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("PositionNotDeletableAlreadyDelivered"), position.Name), _dataCollection.Configuration.TranslationCollection.GetTranslation("Error"));
                        removePosition = false;
                    }
                    else if (isInvoiced)
                    {
                        PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("PositionNotDeletableAlreadyInvoiced"), position.Name), _dataCollection.Configuration.TranslationCollection.GetTranslation("Error"));
                        removePosition = false;
                    }
                    else if (!position.ArticleSummary.IsBlueprintContainer)
                    {
                        if (ArticleDeliveryController.PositionIsDelivered(_dataCollection, CurrentProcess, position.Hashcode))
                        {
                            PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("PositionNotDeletableAlreadyDelivered"), position.Name), _dataCollection.Configuration.TranslationCollection.GetTranslation("Error"));
                            removePosition = false;
                        }
                        else if (ArticleDeliveryController.PositionIsInvoiced(_dataCollection, CurrentProcess, position.Hashcode))
                        {
                            PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("PositionNotDeletableAlreadyInvoiced"), position.Name), _dataCollection.Configuration.TranslationCollection.GetTranslation("Error"));
                            removePosition = false;
                        }
                    }
                }
                else if (ArticleDeliveryController.PositionIsDelivered(_dataCollection, CurrentProcess, position.Hashcode))
                {
                    PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("PositionNotDeletableAlreadyDelivered"), position.Name), _dataCollection.Configuration.TranslationCollection.GetTranslation("Error"));
                    removePosition = false;
                }
                else if (ArticleDeliveryController.PositionIsInvoiced(_dataCollection, CurrentProcess, position.Hashcode))
                {
                    PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("PositionNotDeletableAlreadyInvoiced"), position.Name), _dataCollection.Configuration.TranslationCollection.GetTranslation("Error"));
                    removePosition = false;
                }
                else if (_dataCollection.IxriNoSettings.UseAutomaticLackQuantityStockMovement && _process != null)
                {
                    // Omitt changing stuff that has a lack quantity order
                    List<Position> connectedPositions = _process.GetConnectedPositions(position);
                    // A connected position whose process is a lack quantity order blocks the
                    // removal.
                    if (connectedPositions.Any(pos => pos.Process.IsLackQuantityOrder))
                    {
                        PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("PositionNotDeletableLackQuantityOrderExists"), position.Name), _dataCollection.Configuration.TranslationCollection.GetTranslation("Error"));
                        removePosition = false;
                    }
                }

                // removePosition is a value parameter, so a blocking check stops only this call
                // and not the caller's other positions.
                if (removePosition)
                {
                    // With deleteOnlyChildren the position itself stays in the list and only its
                    // descendants go. The BelvidorExport path passes false, so there the position and
                    // its children are removed.
                    if (!deleteOnlyChildren)
                    {
                        // The Contains check keeps RemovedPositions limited to positions that were
                        // still in the list, so a position already taken out is not queued twice.
                        if (_positions.Contains(position))
                        {
                            RemovedPositions.Add(position);
                        }

                        // Remove returns false and changes nothing if the position is no longer in
                        // the list.
                        _positions.Remove(position);

                        removedPositions.Add(position);

                        // In position only editing the position is flagged deleted, dropped from
                        // the shared collection and stored at once.
                        if (PositionOnlyEditingEnabled)
                        {
                            position.IsDeleted = true;
                            _dataCollection.Positions.Remove(position);
                            position.HandleStorable();
                        }
                    }

                    // Descendants are removed even when deleteOnlyChildren keeps the position
                    // itself.
                    foreach (Position childPosition in childPositions)
                    {
                        // The collected children may include the position itself, which is skipped
                        // so it is not handled twice.
                        if (childPosition != position)
                        {
                            if (_positions.Contains(childPosition))
                            {
                                RemovedPositions.Add(childPosition);
                            }

                            _positions.Remove(childPosition);

                            removedPositions.Add(childPosition);

                            if (PositionOnlyEditingEnabled)
                            {
                                childPosition.IsDeleted = true;
                                _dataCollection.Positions.Remove(childPosition);
                                childPosition.HandleStorable();
                            }
                        }
                    }
                }
            }

            // If the checks blocked the removal or position was null, the list comes back empty.
            return removedPositions;
        }
    }
}
