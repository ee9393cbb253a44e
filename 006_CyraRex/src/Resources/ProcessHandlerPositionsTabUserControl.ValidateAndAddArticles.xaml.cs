/*
 * Handles the positions tab's subgroup and language selection, its validate, reserve and unreserve
 * commands, and adding articles to a process, either at top level or under a container position.
 * Choosing a subgroup saves the subgroup editor and updates SelectedSubGroups. It raises
 * SelectedGroupChanged and reloads the grid only when the set of groups really differs by
 * Hashcode. Adding articles first checks that working days exist, then opens a modal dialog chosen
 * by process type. Once that dialog is saved, it applies rental scales, may split crew and
 * transport positions, and passes the result to AddNewPositionsToExistingsPositions. Every event
 * and command handler catches exceptions and logs them.
 */
using AvalonDock.Layout;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.DataWarehouse.Webservice;
using IxriNo.Visuals;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using CyraRex.Handler;
using CyraRex.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {

        private void ComboBoxGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Returns while the control is not loaded or a refresh is running, so selection
                // changes made during a refresh neither save the editor nor reload the grid.
                if (!IsLoaded || _isRefreshing)
                    return;

                // The copy is taken with ToList before the collection is cleared below, so the
                // comparison further down still sees the groups selected before this change.
                var selectedGroupsBefore = SelectedSubGroups.ToList();

                // Pending edits of the subgroup editor are saved before the selection switches to
                // another group.
                PositionSubGroupItemUserControl.Save();
                var ctrl = sender as ComboBox;

                // The last combo item is not treated as a group; picking it puts back the item
                // that was selected before, taken from RemovedItems.
                if (ctrl.SelectedIndex == ctrl.Items.Count - 1)
                    ctrl.SelectedItem = e.RemovedItems[0];

                if (ctrl.SelectedItem != null)
                {
                    // Cleared even when the new item is not a PositionSubGroupItem with a group,
                    // which leaves no subgroup selected in that case.
                    SelectedSubGroups.Clear();

                    var posItem = ctrl.SelectedItem as PositionSubGroupItem;
                    if (posItem != null && posItem.Group != null)
                    {
                        SelectedSubGroups.Clear();
                        SelectedSubGroups.Add(posItem.Group);
                    }

                    // Null entries are dropped from both lists before comparing, so only a real
                    // change of groups raises SelectedGroupChanged and reloads the positions grid.
                    if (SubGroupsDifferent(selectedGroupsBefore.Where(g => g != null).ToList(), SelectedSubGroups.Where(g => g != null).ToList()))
                    {
                        SelectedGroupChanged?.Invoke(this, null);

                        RefreshDataGridPositions(null, false);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Compares two group lists as sets by Hashcode. Different counts return true; otherwise
        /// both lists are sorted by Hashcode and compared pair by pair. Example: [B, A] against [A,
        /// B] both sort to [A, B] and return false, while [A, B] against [A, C] differ at index 1
        /// and return true. Two empty lists return false.
        /// </summary>
        private static bool SubGroupsDifferent(List<PositionSubGroup> selectedGroupsBefore, List<PositionSubGroup> selectedSubGroups)
        {
            if (selectedGroupsBefore.Count != selectedSubGroups.Count)
                return true;

            for (int i = 0; i < selectedGroupsBefore.Count; i++)
            {
                PositionSubGroup gBefore = selectedGroupsBefore.OrderBy(sg => sg.Hashcode).ToList()[i];
                PositionSubGroup gNow = selectedSubGroups.OrderBy(sg => sg.Hashcode).ToList()[i];
                if (gBefore.Hashcode != gNow.Hashcode)
                    return true;
            }
            return false;
        }

        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (ComboBoxLanguage.SelectedItem != null)
                {
                    // Switches the global UI language; refreshing the article grid's items makes
                    // its cells rebind and show texts in the new language.
                    TranslationController.CurrentUILanguage = (TranslationCollection)ComboBoxLanguage.SelectedItem;

                    // Dispatcher.Invoke runs the grid refresh on the thread that owns this
                    // control.
                    Dispatcher.Invoke(() =>
                    {
                        if (DataGridArticles != null)
                        {
                            DataGridArticles.Items.Refresh();
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandValidateSelectedPositions_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The splash screen is shown before the try block and stopped in finally, so it closes
            // even when validation throws.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Saving);
            try
            {
                // Cast<Position> expects every selected grid row to be a Position.
                List<Position> selectedPositions = DataGridArticles.SelectedItems.Cast<Position>().ToList();
                if (CurrentProcess != null && selectedPositions.Count > 0)
                {
                    var process = CurrentProcess;
                    // Validates only the selected rows. It uses the current process's type,
                    // variation, person, discount and event country, together with the
                    // configuration, client, article instances and transports of the global data
                    // collection.
                    ValidationController.Validate(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, process, process.ProcessType, process.ProcessVariation, selectedPositions, process.Person, DataCollection.CurrentInstance.ArticleInstances, DataCollection.CurrentInstance.TransportCollection, process.ProcessDiscount, process.EventCountry);

                }

            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true);
            }
        }


        private void CommandValidateProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // When CanValidate allows it, the process is saved first and ValidatePositions
                // runs afterwards on the saved state; when it does not, neither step runs.
                if (CanValidate())
                {
                    SaveProcess();
                    ValidatePositions(true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        private void CommandReservePositions_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ReservePositions(false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandUnReservePositions_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                UnReservePositions();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void CommandAddArticles_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Public, unlike the other handlers, and adds articles at top level, with neither
                // a selection group nor a parent position.
                AddArticles();

            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        private void CommandAddArticlesToContainer_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Acts only when the selected row is a Position, which then becomes the parent for
                // the articles added through the dialog.
                if (DataGridArticles.SelectedItem is Position containerPosition)
                {
                    AddArticles(null, containerPosition);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Rebuilds the selected container's child list from its article definition. For each
        /// optional child it keeps the existing position when one matches and otherwise adds the
        /// new one with a charged amount of zero. The combined list is then passed on.
        /// </summary>
        private void CommandEditOptionalContainerChildren_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var selectedItem = DataGridArticles.SelectedItem;
                if ((selectedItem as Position) is Position parentPos)
                {
                    var posLst = new List<Position>();
                    // Uses the customer's discounts, or the default discounts when there is no
                    // customer.
                    var packingDiscounts = GetDiscountsForPerson();

                    // BuildContainer fills posLst with the container's children. It is given the
                    // parent's working days, day factor, tax, price group, currency, charged
                    // amount and cost centers, so the rebuilt children are priced like the parent.
                    ProcessController.BuildContainer(_dataCollection, parentPos.WorkingDays, parentPos.DayFactorType, parentPos.DayFactorOverrideValue, parentPos.Tax, parentPos.PriceGroup, parentPos.PricePresentation, CurrentDate, CurrentCustomer, CurrentClient, parentPos.Currency, parentPos.CurrencyExchangeFactor,
                      packingDiscounts, posLst, parentPos.IsAmountLimitedContainerParent, parentPos.ChargedAmount, parentPos.CostCenter, parentPos.CounterCostCenter, CurrentSourceWarehouse,
                     parentPos, null, false, null);
                    var newMaterials = posLst;
                    // Turns the flat list into a tree by Hashcode and ParentPositionHashcode, so
                    // the top-level entries are the container's direct children.
                    var newPosHierarchy = newMaterials.BuildHierarchyFromFlatList(p => p.Hashcode, p => p.ParentPositionHashcode);

                    // Builds the tree of existing positions, also linking by
                    // ReferenceParentPositionHashcode, then finds the selected parent in it and
                    // takes that parent's direct children for matching.
                    var existingPosHierarchy = _positions.BuildHierarchyFromFlatList(p => p.Hashcode, p => p.ParentPositionHashcode, p => p.ReferenceParentPositionHashcode).RecursionFirstOrDefault(p => p.Item.Hashcode == parentPos.Hashcode).Children;

                    var newHierarchyArticles = new List<Position>();
                    foreach (var newPosHierarchyItem in newPosHierarchy)
                    {
                        // Non-optional children of the rebuilt container are skipped here; only
                        // optional ones are matched and added.
                        if (newPosHierarchyItem.Item.OptionalPosition)
                        {
                            // Matches on the Hashcode of ContainerArticleChild; when both sides
                            // have no ContainerArticleChild, null equals null and they also count
                            // as a match.
                            var optionArticle = existingPosHierarchy.FirstOrDefault(p => p.Item.ContainerArticleChild?.Hashcode == newPosHierarchyItem.Item.ContainerArticleChild?.Hashcode);
                            if (optionArticle != null)
                            {
                                // An existing optional child is added again with its whole
                                // subtree, so its current amounts and settings are kept.
                                newHierarchyArticles.AddRange(optionArticle.ItemsToFlatList());
                            }
                            else
                            {
                                // A new optional child is added with a charged amount of zero,
                                // together with its own subtree.
                                newPosHierarchyItem.Item.ChargedAmount = 0;
                                newHierarchyArticles.AddRange(newPosHierarchyItem.ItemsToFlatList());
                            }
                        }
                    }
                    AddNewPositionsToExistingsPositions(newHierarchyArticles, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        private void AddArticles(ArticleSelectionGroup articleSelectionGroup = null, Position parentPosition = null)
        {
            // The dialog only opens in full edit mode; summary suggestions are refreshed in every
            // case, including the early return for missing working days.
            if (_fullEdit)
            {

                if (CurrentProcessType != null)
                    if (CurrentProcessType == ProcessType.RentalProcess || CurrentProcessType == ProcessType.InstallationProcess || CurrentProcessType == ProcessType.ManufacturingProcess || CurrentProcessType == ProcessType.CharterProcess)
                    {
                        // Rental, installation, manufacturing and charter processes need at least
                        // one working day unless RentalWithoutWorkingDays is set; without one, an
                        // error popup is shown and no dialog opens.
                        if (WorkingDays == null || WorkingDays.Count == 0)
                        {
                            if (!_dataCollection.IxriNoSettings.RentalWithoutWorkingDays)
                            {
                                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseWorkingDays"), false);
                                RefreshSummarySuggestions(_dataCollection, CurrentProcessType);
                                return;
                            }
                        }
                    }



                IMassDisposalWindow handler = null;
                // A process copy of the customer is replaced by the stored person found through
                // SourceHashcode.
                Person customer = CurrentCustomer is ProcessPersonCopy ? _dataCollection.GetPerson((CurrentCustomer as ProcessPersonCopy).SourceHashcode, true) : CurrentCustomer;
                // Only the first selected subgroup is passed to the dialog, even when several are
                // selected.
                PositionSubGroup selectedGroup = SelectedSubGroups.FirstOrDefault();
                bool? multipleTaxRates = null;
                var processHandler = _owner as ProcessHandler;
                // When the BELVIDOR export grid is visible, the dialog is told to allow several tax
                // rates. Otherwise the value stays null and the handler decides.
                if (processHandler is not null && processHandler.GridBelvidorExport.Visibility == Visibility.Visible)
                {
                    multipleTaxRates = true;
                }

                // Charter and purchase processes both use the supply dialog with the current
                // process's target warehouse and unchanged working days; they differ only in the
                // Renting or Purchase order option.
                if (CurrentProcessType == ProcessType.CharterProcess)
                {
                    handler = new ProcessSupplyArticleMassDisposalHandler(_dataCollection, CurrentProcessType, CurrentProcessVariation, CurrentProcess.TargetWarehouse, customer, ArticleType.GetArticleTypesForProcessType(CurrentProcessType), WorkingDays, 0, CurrentCostCenter, CurrentCounterCostCenter, CurrentSourceWarehouse, selectedGroup, OrderOptions.Renting, false, multipleTaxRates);
                }
                else if (CurrentProcessType == ProcessType.PurchaseProcess)
                {
                    handler = new ProcessSupplyArticleMassDisposalHandler(_dataCollection, CurrentProcessType, CurrentProcessVariation, CurrentProcess.TargetWarehouse, customer, ArticleType.GetArticleTypesForProcessType(CurrentProcessType), WorkingDays, 0, CurrentCostCenter, CurrentCounterCostCenter, CurrentSourceWarehouse, selectedGroup, OrderOptions.Purchase, false, multipleTaxRates);
                }
                else if (CurrentProcessType == ProcessType.ServiceProcess && (CurrentProcessVariation == ProcessVariation.Order || CurrentProcessVariation == ProcessVariation.Inquiry))
                {
                    // Service orders and inquiries offer a fixed set of article types (service,
                    // rental and stockless) instead of the list derived from the process type.
                    var packingDiscounts = GetDiscountsForPerson();
                    handler = new ProcessArticleMassDisposalHandler(_dataCollection, CurrentProcess, CurrentProcessType, CurrentProcessVariation,
                        new List<ArticleType>()
                        {
                            ArticleType.Service,
                            ArticleType.Rental,
                            ArticleType.Stockless
                        },
                        CurrentDate, CurrentCustomer, CurrentPriceGroup, CurrentPricePresentation,
                        CurrentCurrency, CurrencyExchangeFactor, packingDiscounts, CurrentTax, WorkingDays, CurrentDayFactorType, CurrentOverwrittenDayFactor, GetPlannedInstallationDate,
                        CurrentCostCenter, CurrentCounterCostCenter, CurrentSourceWarehouse, selectedGroup, CurrentDefaultDiscountForFlatRates, CurrentBillingType, articleSelectionGroup: articleSelectionGroup);
                }
                else
                {
                    if (CurrentProcessType == ProcessType.RentalProcess || CurrentProcessType == ProcessType.InstallationProcess || CurrentProcessType == ProcessType.ManufacturingProcess || CurrentProcessType == ProcessType.SellingProcess || CurrentProcessType == ProcessType.ServiceProcess)
                    {
                        var packingDiscounts = GetDiscountsForPerson();
                        var workingDays = WorkingDays;
                        // When exactly one subgroup is selected and it has its own working days,
                        // those replace the process's working days for this dialog.
                        if (SelectedSubGroups != null && SelectedSubGroups.Count == 1)
                        {
                            var sub = SelectedSubGroups.First();
                            if (sub.WorkingDays.Count > 0)
                            {
                                workingDays = sub.WorkingDays;
                            }
                        }
                        handler = new ProcessArticleMassDisposalHandler(_dataCollection, CurrentProcess, CurrentProcessType, CurrentProcessVariation,
                            ArticleType.GetArticleTypesForProcessType(CurrentProcessType),
                            CurrentDate, CurrentCustomer, CurrentPriceGroup, CurrentPricePresentation,
                            CurrentCurrency, CurrencyExchangeFactor, packingDiscounts, CurrentTax, workingDays, CurrentDayFactorType, CurrentOverwrittenDayFactor, GetPlannedInstallationDate,
                            CurrentCostCenter, CurrentCounterCostCenter, CurrentSourceWarehouse, selectedGroup, CurrentDefaultDiscountForFlatRates, CurrentBillingType, articleSelectionGroup: articleSelectionGroup);
                    }

                    // For a service process with a customer, the customer is preselected in the
                    // dialog when GetServicePositionsFromPositions finds no service positions yet,
                    // or when there is no positions list at all.
                    if (CurrentProcessType == ProcessType.ServiceProcess && CurrentCustomer != null)
                    {
                        if (_positions == null || _positions != null && Process.GetServicePositionsFromPositions(CurrentProcessType, _positions) == null)
                        {
                            (handler as ProcessArticleMassDisposalHandler).PreselectPersonForService(CurrentCustomer);
                        }
                    }
                }
                #region Fenster aufrufen
                ((Window)handler).Owner = _owner;
                ((Window)handler).ShowDialog();
                #endregion

                #region Nach dem Fenster aufruf
                // When the dialog was not saved, nothing is added; the main-article filter and the
                // summary suggestions are still refreshed.
                if (handler.Saved)
                {
                    // For rental processes, each returned position gets the rental scale
                    // referenced by the process person's RentalScaleHashcode, provided that scale
                    // is found.
                    if (_process.ProcessType == ProcessType.RentalProcess)
                    {
                        var scale = _dataCollection.GetRentalScale(_process.Person?.RentalScaleHashcode);
                        if (scale != null)
                        {
                            foreach (var position in handler.Positions)
                            {
                                position.RentalScale = scale;
                            }
                        }
                    }

                    // Only crew and transport positions are considered for splitting.
                    var containers = handler.Positions.Where(p => p.IsCrewPosition || p.IsTransportPosition).ToList();
                    var newPositions = new List<Position>();
                    bool OK = false;
                    int SplitAmount = 0;
                    bool SplitByWorkingDays = false;
                    bool SplitByChargedAmount = false;
                    // The split dialog opens only when AskForPersonSplit is enabled and either
                    // there is more than one working day or a crew or transport position has a
                    // charged amount above 1.
                    if (_dataCollection.IxriNoSettings.AskForPersonSplit && containers.Any())
                    {
                        if (WorkingDays?.Count > 1 || containers.Any(p => p.ChargedAmount > 1))
                        {
                            // The suggested split amount is the largest charged amount, truncated
                            // to int; for example, amounts 2.5 and 3.7 give 3.
                            SplitAmount = (int)containers.Max(p => p.ChargedAmount);
                            var splitPositionsSettingsHandler = new SplitPositionsSettingsHandler(_dataCollection, SplitAmount) { Owner = _owner };
                            splitPositionsSettingsHandler.ShowDialog();
                            OK = splitPositionsSettingsHandler.OK;
                            SplitByWorkingDays = splitPositionsSettingsHandler.SplitByWorkingDays;
                            SplitByChargedAmount = splitPositionsSettingsHandler.SplitByChargedAmount;
                            SplitAmount = splitPositionsSettingsHandler.SplitAmount;
                        }
                    }

                    try
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Saving);
                        // The progress bar counts one step for each position returned by the
                        // dialog.
                        SplashScreenFactory.SetProgress(0, handler.Positions.Count);

                        foreach (var newPosition in handler.Positions)
                        {
                            // Each returned position is added before any extra steps; for charter
                            // processes HandleContainerArticle is given the growing newPositions
                            // list and that position.
                            newPositions.Add(newPosition);
                            if (_process.ProcessType == ProcessType.CharterProcess)
                                ProcessController.HandleContainerArticle(_dataCollection, WorkingDays, CurrentDayFactorType, CurrentOverwrittenDayFactor, CurrentPriceGroup, CurrentPricePresentation, null, _process.Person, CurrentClient, CurrentCurrency, _currencyExchangeFactor, null, CurrentCostCenter, CurrentCounterCostCenter, CurrentSourceWarehouse, false, newPositions, newPosition.ArticleSummary, CurrentTax, newPosition.ChargedAmount, newPosition);

                            // When the split dialog was confirmed, each crew or transport position
                            // is split with the chosen options. The pieces are appended after the
                            // original position, which stays in the list.
                            if (OK)
                            {
                                if (newPosition.IsCrewPosition || newPosition.IsTransportPosition)
                                {
                                    var splittedContainers = ProcessController.SplitPosition(CurrentProcess, newPosition, newPosition.WorkingDays, SplitByWorkingDays, SplitByChargedAmount, SplitAmount);
                                    newPositions.AddRange(splittedContainers);
                                }
                            }
                            SplashScreenFactory.IncrementProgress();
                        }
                        // All collected positions are inserted in a single call, under
                        // parentPosition when the container command supplied one.
                        AddNewPositionsToExistingsPositions(newPositions, true, parentPosition);
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                    finally
                    {
                        // Stopped in finally so the splash screen closes even when adding the
                        // positions fails.
                        SplashScreenFactory.StopSplashScreen(false);
                    }

                }
                RefreshCheckBoxFilterShowMainArticleOnly();
                #endregion

            }
            RefreshSummarySuggestions(_dataCollection, CurrentProcessType);
        }

        /// <summary>
        /// Returns the current customer's discounts by article type; without a customer it falls
        /// back to Person.DefaultDiscounts.
        /// </summary>
        private Dictionary<ArticleType, decimal> GetDiscountsForPerson()
        {
            Dictionary<ArticleType, decimal> packingDiscounts = Person.DefaultDiscounts;
            if (CurrentCustomer != null)
            {
                packingDiscounts = CurrentCustomer.Discounts;
            }

            return packingDiscounts;
        }
    }
}
