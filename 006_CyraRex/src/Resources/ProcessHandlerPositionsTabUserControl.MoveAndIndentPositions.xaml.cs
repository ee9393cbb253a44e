/*
 * Handles the commands of the positions grid: inserting positions from the case configurator
 * dialog, creating a new revision of a position, copying the show-setting checkboxes onto the
 * selected positions, moving selected rows up or down together with their child rows, and
 * indenting or outdenting rows by rewriting their parent hashcodes. All handlers work on the
 * shared `_positions` collection and the selection in `DataGridArticles`. They follow the same
 * order: change positions, renumber their order, store `CurrentProcess` when position-only editing
 * is on, then call `RefreshDataGridPositions` to redraw. Every event handler catches any exception
 * and logs it rather than letting it reach the UI.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Wpf = System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using IxriNo.Visuals.Commands;
using IxriNo.DataWarehouse;
using System;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Controls;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;


namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerPositionsTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {
        #region button events        
        /// <summary>
        /// Shows the case configurator for `_process` as a modal dialog owned by `_owner`, so
        /// `NewPositions` is only read after the dialog has closed.
        /// </summary>
        private void CommandOpenCaseConfigurator_Executed(object sender, Wpf.RoutedEventArgs e)
        {
            try
            {
                CaseConfiguratorHandler caseConfiguratorHandler = new CaseConfiguratorHandler(_process);
                caseConfiguratorHandler.Owner = _owner;
                caseConfiguratorHandler.ShowDialog();

                // When `NewPositions` is null, no positions are inserted and the grid is not
                // refreshed.
                if (caseConfiguratorHandler.NewPositions != null)
                {
                    InsertNewPositions(caseConfiguratorHandler.NewPositions);

                    RefreshDataGridPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Creates a new revision of `SelectedItem` after checking the whole selection. The guards
        /// refuse with an OK dialog when any selected crew or transport position already has
        /// articles, or when any selected planning position already has children linked through
        /// `ParentPlanningPositionHashcode`.
        /// </summary>
        private void CommandCreatePositionRevision_Executed(object sender, Wpf.RoutedEventArgs e)
        {
            try
            {
                if (DataGridArticles.SelectedItem != null && DataGridArticles.SelectedItems.Count > 0)
                {
                    #region disposed articles must not be affected
                    if (DataGridArticles.SelectedItems.Cast<Position>().Any(p =>
                        p.ArticleSummary != null && p.ArticleSummary.ArticleType.In(new[] { ArticleType.Crew, ArticleType.Transport }) &&
                        p.Articles != null && p.Articles.Count > 0))
                    {
                        PopupControls.OkDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositions"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositionsHeadline"));
                    }
                    #endregion disposed articles must not be affected

                    #region planning positions which already have childs must not be affected
                    else if (DataGridArticles.SelectedItems.Cast<Position>().Any(p => p.IsPlanningPosition && Positions.Any(pChild => pChild.ParentPlanningPositionHashcode == p.Hashcode)))
                    {
                        PopupControls.OkDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePlanningPositionHasAlreadyChilds"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessagePlanningPositionHasAlreadyChildsHeadline"));
                    }
                    #endregion planning positions which already have childs must not be affected
                    else
                    {
                        //load selected position
                        var oldPosition = (Position)DataGridArticles.SelectedItem;

                        //create new position
                        var newPosition = new Position();
                        
                        //clone attributes of current position to the new position but keep links
                        oldPosition.Clone(ref newPosition, true);

                        //connect and store new version

                        var nodeNetworkStorer = new PositionNodeNetworkStorer(_dataCollection.Client);
                        // A new, empty network is built here, so the save below stores only the
                        // one connection between the old and the new position.
                        var nodeNetworkController = new BasicNodeNetworkController<Position, PositionNodeConnection>();
                        nodeNetworkStorer.NodeNetwork = new BasicNodeNetwork<Position, PositionNodeConnection>();
                        nodeNetworkStorer.NodeNetwork.NodeConnections = new List<PositionNodeConnection>();
                        nodeNetworkStorer.NodeNetwork.Nodes = new List<Position>();

                        // `ConnectNodes` returns the new connection, which is marked as a
                        // `Revision` link before `Save` so it is stored as that kind.
                        nodeNetworkController.ConnectNodes(nodeNetworkStorer.NodeNetwork, oldPosition, newPosition).NodeConnectionType = PositionNodeConnectionType.Revision;
                        nodeNetworkStorer.Save();
                        // Reloads every revision connection among `Positions` into the network.
                        // The island found next then holds all earlier revisions, not only the
                        // pair just linked.
                        nodeNetworkStorer.Load(Positions, PositionNodeConnectionType.Revision);

                        //load full island
                        var positionIsland = nodeNetworkController.GetIslandForNode(nodeNetworkStorer.NodeNetwork, oldPosition);

                        //remove missing nodes (not existing anymore)
                        positionIsland.Nodes = positionIsland.Nodes.Where(n => n != null).ToList();

                        //set other positions of the revision island to "diposed"
                        foreach (var pos in positionIsland.Nodes)
                        {
                            // Only positions still counted for dispo are switched off, so
                            // positions that are already ignored keep their charge and packlist
                            // flags. Each change sets `HasChanged` so it is picked up for storing.
                            if (!pos.IgnoreForDispo)
                            {
                                pos.IgnoreForDispo = true;
                                pos.IsCharged = false;
                                pos.ShowOnPacklist = false;
                                pos.HasChanged = true;

                                pos.IsLastRevision = false;
                            }
                        }

                        //use new position as current visibility position
                        newPosition.IsLastRevision = true;
                        // These flags are set after the loop, so they override whatever the loop
                        // did to the new position if it was part of the island.
                        newPosition.IgnoreForDispo = false;
                        newPosition.IsCharged = true;
                        newPosition.ShowOnPacklist = true;

                        //set new revision index
                        newPosition.Revision = positionIsland.Nodes.Max(n => n.Revision) + 1;

                        //add to local list
                        Positions.Add(newPosition);

                        // `newPosition.Revision` takes the highest revision in the island plus
                        // one; with island revisions 0, 1 and 2 it becomes 3. Null nodes were
                        // filtered out beforehand so neither the loop nor `Max` dereferences them.
                        RefreshDataGridPositions();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion button events

        #region PositionCaseShowSettings

        /// <summary>
        /// Copies the eight visibility checkboxes onto every selected position. Nothing happens
        /// while `_disableCheckboxEventHandler` is set.
        /// </summary>
        private void CheckBoxPositionsShowDescription_Checked(object sender, Wpf.RoutedEventArgs e)
        {
            try
            {
                if (DataGridArticles.SelectedItems != null && !_disableCheckboxEventHandler)
                {
                    for (int i = 0; i < DataGridArticles.SelectedItems.Count; i++)
                    {
                        var position = (Position)DataGridArticles.SelectedItems[i];
                        // Only article, supply-article and service positions take the checkbox
                        // values; every other position type has all eight visibilities forced to
                        // false. Either way `HasChanged` is set. `IsChecked.Value` throws when a
                        // checkbox is in the indeterminate (null) state, which ends in the catch
                        // below.
                        if (position.PositionType.In(new[] { PositionType.Article, PositionType.SupplyArticle, PositionType.Service }))
                        {
                            position.ArticleNumberVisibility = CheckBoxPositionsShowArticleNumber.IsChecked.Value;
                            position.InfoVisibility = CheckBoxPositionsShowInfo.IsChecked.Value;
                            position.Info2Visibility = CheckBoxPositionsShowInfo2.IsChecked.Value;
                            position.Info3Visibility = CheckBoxPositionsShowInfo3.IsChecked.Value;
                            position.PerformancePeriodVisibility = CheckBoxPositionsShowPerformancePeriod.IsChecked.Value;
                            position.DayFactorVisibility = CheckBoxPositionsShowDayFactor.IsChecked.Value;
                            position.SerialsVisibility = CheckBoxPositionsShowSerials.IsChecked.Value;
                            position.ProjectNumberVisibility = CheckBoxPositionsShowProjectNumber.IsChecked.Value;

                            position.HasChanged = true;
                        }
                        else
                        {
                            position.ArticleNumberVisibility = false;
                            position.InfoVisibility = false;
                            position.Info2Visibility = false;
                            position.Info3Visibility = false;
                            position.PerformancePeriodVisibility = false;
                            position.DayFactorVisibility = false;
                            position.SerialsVisibility = false;
                            position.ProjectNumberVisibility = false;

                            position.HasChanged = true;
                        }
                    }

                    RefreshDataGridPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        #endregion PositionCaseShowSettings


        #region Move Rows logic

        /// <summary>
        /// Single-position form of the recursive child collection, without planning children.
        /// </summary>
        private StorableDictionary<Position> GetChildPositionsRecursive(Position position)
        {
            return GetChildPositionsRecursive(position.SingleObjectToList());
        }

        /// <summary>
        /// Builds a dictionary holding each given position followed by all of its descendants,
        /// depth first. For A with child B, and B with child C, the result is A, B, C.
        /// `AddUniqueRange` keeps a descendant reached twice from being added again.
        /// `includePlanningChildren` only applies to the first level, because the recursive call
        /// uses the default.
        /// </summary>
        private StorableDictionary<Position> GetChildPositionsRecursive(IEnumerable<Position> positions, bool includePlanningChildren = false)
        {
            var dict = new StorableDictionary<Position>();

            foreach (var position in positions)
            {
                dict.Add(position);
                var items = PositionController.GetSubPositions(_positions, position, true, true, true, includePlanningChildren);
                dict.AddUniqueRange(GetChildPositionsRecursive(items).ToList());
            }

            return dict;
        }


        /// <summary>
        /// Climbs from `child` through the parent, reference-parent and alternative-parent links,
        /// in that order of preference, until a position has none of the three set.
        /// </summary>
        private Position GetTopPosition(Position child)
        {
            Position workingPosition = child;
            while(workingPosition != null && ( !string.IsNullOrEmpty(workingPosition.ParentPositionHashcode) ||
                                                !string.IsNullOrEmpty(workingPosition.ReferenceParentPositionHashcode) ||
                                                !string.IsNullOrEmpty(workingPosition.AlternativeParentPositionHashcode) ))
            {
                workingPosition = _positions[workingPosition.ParentPositionHashcode] ??
                                    _positions[workingPosition.ReferenceParentPositionHashcode] ??
                                    _positions[workingPosition.AlternativeParentPositionHashcode];
            }

            // If a link points to a hashcode that `_positions` does not resolve, the walk ends on
            // null and the original child is returned, not the last ancestor reached.
            if (workingPosition == null)
            {
                workingPosition = child;
            }

            return workingPosition;
        }


        private void CommandMovePositionUp_Executed(object sender, Wpf.RoutedEventArgs e)
        {
            try
            {
                // Both move handlers do nothing when `_positions` is null or nothing is selected.
                // The helpers they call take all selected rows, not only `SelectedItem`.
                if (_positions != null && DataGridArticles.SelectedItem != null)
                {
                    //at least one position in the filtered area must be selected
                    List<Position> selectedPositions = DataGridArticles.SelectedItems.Cast<Position>().ToList();

                    MovePositionUp(selectedPositions);

                    RefreshDataGridPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        private void CommandMovePositionDown_Executed(object sender, Wpf.RoutedEventArgs e)
        {
            try
            {
                if (_positions != null && DataGridArticles.SelectedItem != null)
                {
                    //at least one position in the filtered area must be selected
                    List<Position> selectedPositions = DataGridArticles.SelectedItems.Cast<Position>().ToList();

                    MovePositionDown(selectedPositions);

                    RefreshDataGridPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Extends the selection with all descendants, including planning children, and splits it
        /// into runs of adjacent rows. Each run is moved up past the whole group that precedes it.
        /// The row just above the run is raised to its top position, and that top position and its
        /// descendants are counted. The run then moves up one step per counted row; a preceding top
        /// position with two child rows gives 3 moves.
        /// </summary>
        private void MovePositionUp(List<Position> selectedPositions)
        {
            foreach (List<Position> block in GetChildPositionsRecursive(selectedPositions, true).ToList().GenerateSequentialBlocks())
            {
                Position lastObjectBeforeBlock = _positions.LastObjectBeforeBlock(block);
                if (lastObjectBeforeBlock != null)
                {
                    lastObjectBeforeBlock = _positions.GetTopPosition(lastObjectBeforeBlock);
                    //COUNT OF SUBITEMS + 1 == MOVES
                    int countOfSubItems = GetChildPositionsRecursive(new List<Position> {lastObjectBeforeBlock}).Count();
                    for (int i = 0; i < countOfSubItems; i++)
                    {
                        _positions.MoveUp(block);
                    }
                }
                                
            }

            //reorder index keys, because index was set based on unsorted Dictionary
            Position.RepairPositionOrderIndex(_positions, PositionSubGroups);

            //store changed process if position only editing is enabled
            if (PositionOnlyEditingEnabled)
            {
                // In position-only editing the process is stored right away; otherwise the moved
                // positions are only changed in memory.
                CurrentProcess.HandleStorable();
            }
        }

        /// <summary>
        /// Mirrors `MovePositionUp`. The run is moved down past the row right after it plus that
        /// row's descendants. That row is counted as it is, without first climbing to its top
        /// position.
        /// </summary>
        private void MovePositionDown(List<Position> selectedPositions)
        {
            foreach (List<Position> block in GetChildPositionsRecursive(selectedPositions, true).ToList().GenerateSequentialBlocks())
            {
                Position firstObjectAfterBlock = _positions.FirstObjectAfterBlock(block);
                if (firstObjectAfterBlock != null)
                {
                    //COUNT OF SUBITEMS + 1 == MOVES
                    int countOfSubItems = GetChildPositionsRecursive(new List<Position> { firstObjectAfterBlock }).Count();
                    for (int i = 0; i < countOfSubItems; i++)
                    {
                        // One `MoveDown` per counted row: if the row after the run has one child,
                        // the run moves down 2 steps.
                        _positions.MoveDown(block);
                    }
                }
            }

            //reorder index keys, because index was set based on unsorted Dictionary
            Position.RepairPositionOrderIndex(_positions, PositionSubGroups);

            //store changed process if position only editing is enabled
            if (PositionOnlyEditingEnabled)
            {
                CurrentProcess.HandleStorable();
            }
        }
        #endregion Move Rows logic

        #region Indent UnIndent logic
        /// <summary>
        /// Outdents each selected position by one level. Order numbers are cleaned up first so the
        /// selection can be processed in `Pos` order.
        /// </summary>
        void CommandMovePositionLeft_Executed(object sender, Wpf.RoutedEventArgs e)
        {
            try
            {
                if (DataGridArticles.SelectedItems?.Count > 0)
                {
                    _positions.CleanUpOrderNumbers();
                    foreach (Position selectedPosition in DataGridArticles.SelectedItems.OfType<Position>().OrderBy(pos => pos.Pos).ToList())
                    {
                        // Positions without a parent are already at the top level and are left
                        // unchanged.
                        if (!string.IsNullOrEmpty(selectedPosition.ParentPositionHashcode))
                        {
                            Position parent = _positions[selectedPosition.ParentPositionHashcode];

                            if (parent != null)
                            {
                                // Positions tied to an alternative parent or a planning parent
                                // keep their parent. The others take the parent's own parent,
                                // which becomes null for a parent at the top level, and lose their
                                // reference parent.
                                if (string.IsNullOrEmpty(selectedPosition.AlternativeParentPositionHashcode) &&
                                    string.IsNullOrEmpty(selectedPosition.ParentPlanningPositionHashcode))
                                {
                                    selectedPosition.ParentPositionHashcode = parent?.ParentPositionHashcode;
                                    selectedPosition.ReferenceParentPositionHashcode = null;
                                }
                            }
                            else
                            {
                                // When the parent hashcode no longer resolves, the link is kept
                                // but the position is counted in the total calculation again.
                                selectedPosition.ConsiderInTotalCalculation = true;
                            }
                        }
                    }

                    //reorder index keys, because index was set based on unsorted Dictionary
                    Position.RepairPositionOrderIndex(_positions, PositionSubGroups);

                    //store changed process if position only editing is enabled
                    if (PositionOnlyEditingEnabled)
                    {
                        CurrentProcess.HandleStorable();
                    }

                    RefreshDataGridPositions();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Indents the selection one level. The selected rows are grouped by subgroup, so a run
        /// only looks for the row before it inside the same subgroup. Nothing is done when there is
        /// no such row or that row is a helper position.
        /// </summary>
        private void CommandMovePositionRight_Executed(object sender, Wpf.RoutedEventArgs e)
        {
            try
            {
                if (DataGridArticles.SelectedItems?.Count > 0)
                {
                    var positionsPerSubGroup = DataGridArticles.SelectedItems.OfType<Position>().ToList().GroupBy(pos => pos.SubGroupHashcode);
                    foreach (var positions in positionsPerSubGroup)
                    {
                        foreach (var block in positions.ToList().GenerateSequentialBlocks())
                        {
                            var minPositionIndex = positions.Min(pos => pos.Pos);
                            // The rows of the subgroup are taken from the index, and the row right
                            // before the run among them becomes the candidate new parent.
                            var positionBeforeBlock = _positions.Index.GetIndexed(pos => pos.SubGroupHashcode, positions.FirstOrDefault().SubGroupHashcode).ToList().LastObjectBeforeBlock(block);

                            if (positionBeforeBlock != null && !positionBeforeBlock.IsHelperPosition)
                            {
                                foreach (Position selectedPosition in block)
                                {
                                    // Rows that are already children of the row before the run are
                                    // skipped.
                                    if (selectedPosition.ParentPositionHashcode != positionBeforeBlock.Hashcode)
                                    {
                                        Position parent = positionBeforeBlock;

                                        // Climbs from the row before the run until reaching the
                                        // ancestor that is a sibling of the selected row, meaning
                                        // it shares the row's current parent. The row then becomes
                                        // a child of that ancestor. Example: top-level S after P,
                                        // whose parent is the top-level Q: the walk moves from P
                                        // to Q, and S becomes Q's child. The walk stops after at
                                        // most 1000 steps.
                                        for (int i = 1000; i > 0 && parent != null && !string.IsNullOrEmpty(parent.ParentPositionHashcode) && selectedPosition.ParentPositionHashcode != parent.ParentPositionHashcode; i--)
                                        {
                                            parent = _positions[parent.ParentPositionHashcode];
                                        }

                                        // As when outdenting, rows with an alternative or planning
                                        // parent are not re-parented.
                                        if (string.IsNullOrEmpty(selectedPosition.AlternativeParentPositionHashcode) &&
                                            string.IsNullOrEmpty(selectedPosition.ParentPlanningPositionHashcode))
                                        {
                                            selectedPosition.ParentPositionHashcode = parent?.Hashcode;
                                            selectedPosition.ReferenceParentPositionHashcode = null;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Order numbers are cleaned up once, after every group and run has been
                    // re-parented.
                    _positions.CleanUpOrderNumbers();

                    //store changed process if position only editing is enabled
                    if (PositionOnlyEditingEnabled)
                    {
                        CurrentProcess.HandleStorable();
                    }

                    RefreshDataGridPositions();
                }
            }

            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Indent UnIndent logic
    }
}
