/*
 * Part of a WPF user control that manages a process's positions and their subgroups, merges
 * imported positions and subgroups into that state, and runs the commands of the positions grid.
 * The import path and each command read and change shared state: Positions, PositionSubGroups, the
 * removed lists, CurrentProcess, _dataCollection and the owner window _owner. The order and dialog
 * commands first save the process and stop if that fails, then open a modal dialog over _owner.
 * They save again or refresh the grid only when the dialog reports Saved.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerPositionsTabControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl
    {
        /// <summary>
        /// Plain wrapper around the _positions field with no checks or change notification.
        /// </summary>
        public IndexedStorableDictionary<Position> Positions
        {
            get { return _positions; }
            set { _positions = value; }
        }

        public List<Position> RemovedPositions { get; set; }

        public List<PositionSubGroup> PositionSubGroups { get; set; }

        /// <summary>
        /// Receives subgroups dropped during an import so they can be handled on save; it must be
        /// non-null before an import removes any.
        /// </summary>
        public List<PositionSubGroup> RemovedPositionSubGroups { get; set; }

        /// <summary>
        /// Merges imported positions and subgroups. Each created position gets the control's
        /// working days appended and is tied to CurrentProcess. An optional cleanup of old
        /// subgroups runs next, then the new subgroups and positions are added, the process is
        /// saved and SubGroupsChanged is raised.
        /// </summary>
        private void AddCreatePositionsSubGroupsFromImport(List<Position> createdPositions, List<PositionSubGroup> createdSubGroups)
        {
            bool useNewSubgroups = createdSubGroups != null && createdSubGroups.Count > 0;
            // This can only switch subgroup use on, never off.
            UseSubGroups = UseSubGroups || useNewSubgroups;
            foreach (Position createdPosition in createdPositions)
            {
                createdPosition.WorkingDays.AddRange(WorkingDays);
                createdPosition.Process = CurrentProcess;
            }

            // The cleanup runs only when the user answers Yes; any other answer keeps all existing
            // positions and subgroups and just appends the imported ones.
            if (IxriNo.Visuals.Controller.PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("DeleteExistingSubgroupsAndPosition"),
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("PopupDeleteHeader")) == MessageBoxResult.Yes)
            {
                // Copies are taken so that removing from PositionSubGroups inside the loop does
                // not disturb the iteration.
                List<PositionSubGroup> oldSubgroups = PositionSubGroups.ToList();
                List<Position> currentPositions = Positions.ToList();
                List<Position> positionsToDelete = new List<Position>();
                for (int i = 0; i < oldSubgroups.Count; i++)
                {
                    List<Position> subGroupRelatedPositions = new List<Position>();
                    // A position is kept if its article is Crew or Transport, or if it has at
                    // least one article; every other position in the subgroup is queued for
                    // deletion. Example: crew, two-article and plain positions keep the subgroup
                    // and delete only the plain one.
                    List<Position> positionsBySubGroup = currentPositions.Where(p => p.SubGroupHashcode == oldSubgroups[i].Hashcode).ToList();
                    subGroupRelatedPositions.AddRange(positionsBySubGroup.Where(p => p.ArticleSummary != null && (p.ArticleSummary.ArticleType == ArticleType.Crew || p.ArticleSummary.ArticleType == ArticleType.Transport)).ToList());
                    positionsBySubGroup.RemoveAll(p => p.ArticleSummary != null && (p.ArticleSummary.ArticleType == ArticleType.Crew || p.ArticleSummary.ArticleType == ArticleType.Transport));
                    subGroupRelatedPositions.AddRange(positionsBySubGroup.Where(p => p.Articles.Count > 0).ToList());
                    positionsBySubGroup.RemoveAll(p => p.Articles.Count > 0);
                    positionsToDelete.AddRange(positionsBySubGroup);
                    // A subgroup is dropped only when none of its positions were kept. A subgroup
                    // with only plain positions loses all of them and moves to
                    // RemovedPositionSubGroups.
                    if (subGroupRelatedPositions.Count == 0)
                    {
                        RemovedPositionSubGroups.Add(oldSubgroups[i]);
                        PositionSubGroups.Remove(oldSubgroups[i]);
                    }
                }
                // Deletion runs once, after all old subgroups are examined.
                DeletePositions(positionsToDelete, 0, false);
            }

            // A null subgroup list skips this step; the positions are still added.
            if (createdSubGroups != null)
            {
                foreach (PositionSubGroup subGroup in createdSubGroups)
                {
                    PositionSubGroups.Add(subGroup);
                }
            }
            AddNewPositionsToExistingsPositions(createdPositions);
            SavePositions(CurrentProcess);
            SubGroupsChanged(this, null);
        }

        /// <summary>
        /// Opens the availability overview for the selected grid row if it is a Position with an
        /// article summary. It uses the position's first and last working day as the range. Errors
        /// are logged, not rethrown.
        /// </summary>
        private void CommandShowAvailabilities_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Position position = DataGridArticles.SelectedItem as Position;
                if (position != null && position.ArticleSummary != null)
                {
                    ArticleSummary article = position.ArticleSummary;
                    if(article != null)
                    {
                        Window window = new AvailabilityOverviewHandler(_dataCollection, article, position.FirstWorkingDay, position.LastWorkingDay);
                        window.Owner = _owner;
                        window.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Orders missing quantities of the selected positions through a charter process. A splash
        /// screen stays up for the whole command.
        /// </summary>
        private void CommandOrderLackQuantityRenting_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.Simple);

                List<Position> selectedPositions = DataGridArticles.SelectedItems.OfType<Position>().ToList();
                // An empty selection does nothing, but the finally block still closes the splash
                // screen.
                if (selectedPositions != null && selectedPositions.Count > 0)
                {
                    // The process must be saved before the shortage dialog works on its positions;
                    // if saving fails, no dialog opens.
                    if (SaveProcess())
                    {
                        ShortOrderLackQuantityHandler handler = new ShortOrderLackQuantityHandler(_dataCollection, CurrentClient, CurrentProcess, selectedPositions,
                            ProcessType.CharterProcess) { Owner = _owner };
                        handler.ShowDialog();
                        if (handler.Saved)
                        {
                            // The process is saved again after the dialog so its changes are
                            // stored before the grid is reloaded.
                            SaveProcess();
                            RefreshDataGridPositions();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
            finally
            {
                // Runs on success, empty selection or exception, so the splash screen never stays
                // open.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Same flow as the charter variant but with a purchase process and without a splash
        /// screen.
        /// </summary>
        private void CommandOrderLackQuantityPurchase_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                List<Position> selectedPositions = DataGridArticles.SelectedItems.OfType<Position>().ToList();
                if (selectedPositions != null && selectedPositions.Count > 0)
                {
                    if (SaveProcess())
                    {
                        ShortOrderLackQuantityHandler handler = new ShortOrderLackQuantityHandler(_dataCollection, CurrentClient, CurrentProcess, selectedPositions, 
                            ProcessType.PurchaseProcess) { Owner = _owner };
                        handler.ShowDialog();
                        if (handler.Saved)
                        {
                            SaveProcess();
                            RefreshDataGridPositions();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Cancels orders connected to the selected positions after saving the process. It collects
        /// the connected orders reachable from each position's root confirmation position.
        /// </summary>
        private void CommandCancelPositionsOrderLackQuantity_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                List<Position> selectedPositions = DataGridArticles.SelectedItems.OfType<Position>().ToList();
                if (selectedPositions != null && selectedPositions.Count > 0)
                {
                    if (SaveProcess())
                    {
                        List<Position> connectedPositions = new List<Position>();

                        foreach (var pos in selectedPositions)
                        {
                            var rootConfirmationPosition = pos.GetRootConfirmationPosition();
                            // Positions without a root confirmation position add nothing to the
                            // list.
                            if (rootConfirmationPosition != null)
                            {
                                connectedPositions.AddRange(ProcessController.GetAllConnectedOrders(_dataCollection, rootConfirmationPosition));
                            }
                        }

                        // Connected order positions are grouped by the process they belong to.
                        var enumerable = connectedPositions.GroupBy(pos => pos.ProcessHashcode);

                        if (enumerable.Count() > 0)
                        {
                            // Only the first group is handled. Example: if the connected orders
                            // lie in processes A and B, the dialog opens only for A's positions.
                            var grouping = enumerable.First();
                            var process = _dataCollection.Processes[grouping.Key];
                            if (process != null)
                            {
                                // The target process is loaded before the dialog so that it can
                                // work on its data.
                                process.Load(true, true, false, false, false, false, false, false, false, false, true);

                                CancelOrderPositionsHandler handler = new CancelOrderPositionsHandler(_dataCollection, process, grouping.ToList()) { Owner = _owner };
                                handler.ShowDialog();
                                // The grid is refreshed only when the dialog saved; this command
                                // does not save the current process again.
                                if (handler.Saved)
                                {
                                    RefreshDataGridPositions();
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }
    }
}
