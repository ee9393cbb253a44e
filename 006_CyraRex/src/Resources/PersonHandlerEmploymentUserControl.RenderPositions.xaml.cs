/*
 * Builds the Gantt chart rows for one process's positions in the employment overview.
 * RenderSubGroup recursively creates expandable row groups for position sub-groups and records
 * each one in a dictionary keyed by sub-group hashcode. RenderPositions sorts positions into
 * article, crew and transport lists. For each kind that is shown, it renders the planning
 * positions with their dependent disposal positions, then the disposal positions that have no
 * parent. A shared list, allDisposalPositionsToAdd, holds every position still waiting to be
 * drawn, and drawing a position removes it. So each position is drawn at most once, and a child
 * waits while any of its parents is still pending.
 */
namespace CyraRex.Resources
{
	using IxriNo.DataWarehouse;
	using IxriNo.DataWarehouse.Models.Storable;
	using nGantt;
	using nGantt.GanttChart;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Controls;
	using System.Windows.Media;
	using IxriNo.DataWarehouse.Models.Enum;

	/// <summary>
	/// Interaction logic for PersonHandlerEmploymentUserControl.xaml
	/// </summary>
	public partial class PersonHandlerEmploymentUserControl : UserControl
	{
		/// <summary>
		/// Adds a row group for the sub-group and, depth first, for its child sub-groups from the
		/// lookup. Each group is registered under its hashcode, and Dictionary.Add throws if a
		/// hashcode repeats. A hidden sub-group returns before any child is visited, so its whole
		/// subtree is left out. A hashcode with no children yields an empty sequence from the
		/// lookup.
		/// </summary>
		private void RenderSubGroup(GanttRowGroup rowGroup, PositionSubGroup subGroup, System.Linq.ILookup<string, PositionSubGroup> subGroupLookup, ref System.Collections.Generic.Dictionary<string, GanttRowGroup> rowGroupsDict)
		{
			if (subGroup.HideInEmploymentOverview)
			{
				return;
			}

			ExpandableGanttRowGroup currentRowGroup = new ExpandableGanttRowGroup { Name = subGroup.Name, IsExpanded = true, Item = subGroup };

			rowGroupsDict.Add(subGroup.Hashcode, currentRowGroup);

			// With _orderSubGroupsByDate, children are sorted by their first working day's date,
			// and a missing date sorts first. Otherwise they are sorted by Order.
			foreach (PositionSubGroup childGroup in _orderSubGroupsByDate ? subGroupLookup[subGroup.Hashcode].Select(sg => sg).OrderBy(sg => sg.WorkingDays?.FirstOrDefault()?.Date).ToList() : subGroupLookup[subGroup.Hashcode].Select(sg => sg).OrderBy(sg => sg.Order).ToList())
			{
				this.RenderSubGroup(currentRowGroup, childGroup, subGroupLookup, ref rowGroupsDict);
			}

			// The group is attached to its parent only after all of its children have been built
			// under it.
			rowGroup.RowGroups.Add(currentRowGroup);
		}

		private void RenderPositions(Process process, GanttRowGroup processGanttRowGroup, System.Collections.Generic.Dictionary<string, GanttRowGroup> subGroupGanttRowGroupsDict)
		{
			// If no kind of position is shown, nothing is rendered.
			if (this._showCrew == false && this._showTransport == false && this._showArticlePosition == false)
			{
				return;
			}

			List<Position> positions = new System.Collections.Generic.List<Position>();
			List<Position> crews = new System.Collections.Generic.List<Position>();
			List<Position> transports = new System.Collections.Generic.List<Position>();

			// This sort order (first working day, article type, Pos) carries over into each list
			// and sets the order in which rows are drawn.
			foreach (Position position in process.Positions.OrderBy(p => p.FirstWorkingDay).ThenBy(p => p.ArticleSummary?.ArticleType).ThenBy(p => p.Pos))
			{
				// An IgnoreForDispo position is skipped only if it is not a planning position, so
				// flagged planning positions still appear.
				if (position.IgnoreForDispo == true && position.IsPlanningPosition == false)
				{
					continue;
				}

				if (position.PositionSubGroup != null && position.PositionSubGroup.HideInEmploymentOverview == true)
				{					
					continue;
				}

				// With BelvidorOthersConfigured, a position whose article person has the translated
				// "AssignedWithBrackets" first name counts as crew. Crew is checked before
				// transport, so a position is never in both lists.
				if (position.IsCrewPosition == true || (this._dataCollection.BelvidorOthersConfigured && position.Articles.Any(a => a.Article != null && a.Article.Person != null && a.Article.Person.Firstname == this._dataCollection.GetTranslation("AssignedWithBrackets"))))
				{
					crews.Add(position);
				}
				else
				{
					// A position that is neither crew nor transport is kept only if its
					// PositionType is Article; all others are dropped.
					if (position.IsTransportPosition)
					{
						transports.Add(position);
					}
					else if (position.PositionType == PositionType.Article)
					{
						positions.Add(position);
					}
				}
			}

			// Holds only the kinds that are shown. A parent in a hidden kind is never in this
			// list, so it cannot hold back its children.
			List<Position> allDisposalPositionsToAdd = new List<Position>();

			if (this._showArticlePosition == true)
			{
				allDisposalPositionsToAdd.AddRange(positions);
			}

			if (this._showCrew == true)
			{
				allDisposalPositionsToAdd.AddRange(crews);
			}

			if (this._showTransport == true)
			{
				allDisposalPositionsToAdd.AddRange(transports);
			}
			

			// The same three steps run for articles, crew and transport. Planning positions come
			// first and pull in the disposal positions whose ParentPlanningPositionHashcode
			// matches them. Then the disposal positions with no planning parent are rendered. Any
			// other position is reached only through the child search inside
			// RenderDisposalPositions.
			if (this._showArticlePosition == true && positions.Count > 0)
			{
				List<Position> articlePlanningPositions = positions.Where(p => p.IsPlanningPosition == true).ToList();

				ILookup<string, Position> articleDisposalPositions = positions.ToLookup(p => p.ParentPlanningPositionHashcode);

				List<Position> articleNotDependetDisposalPositions = positions.Where(p => p.IsPlanningPosition == false && string.IsNullOrEmpty(p.ParentPlanningPositionHashcode)).ToList();

				foreach (Position articlePosition in articlePlanningPositions)
				{
					this.RenderPlanningPosition(process, articlePosition, articleDisposalPositions, processGanttRowGroup, subGroupGanttRowGroupsDict, allDisposalPositionsToAdd);
				}

				this.RenderDisposalPositions(process, articleNotDependetDisposalPositions, processGanttRowGroup, subGroupGanttRowGroupsDict, allDisposalPositionsToAdd);
			}

			if (this._showCrew == true && crews.Count > 0)
			{
				List<Position> articlePlanningPositions = crews.Where(p => p.IsPlanningPosition == true).ToList();

				ILookup<string, Position> articleDisposalPositions = crews.ToLookup(p => p.ParentPlanningPositionHashcode);

				List<Position> articleNotDependetDisposalPositions = crews.Where(p => p.IsPlanningPosition == false && string.IsNullOrEmpty(p.ParentPlanningPositionHashcode)).ToList();

				foreach (Position articlePosition in articlePlanningPositions)
				{
					this.RenderPlanningPosition(process, articlePosition, articleDisposalPositions, processGanttRowGroup, subGroupGanttRowGroupsDict, allDisposalPositionsToAdd);
				}

				this.RenderDisposalPositions(process, articleNotDependetDisposalPositions, processGanttRowGroup, subGroupGanttRowGroupsDict, allDisposalPositionsToAdd);
			}

			if (this._showTransport == true && transports.Count > 0)
			{
				List<Position> articlePlanningPositions = transports.Where(p => p.IsPlanningPosition == true).ToList();

				ILookup<string, Position> articleDisposalPositions = transports.ToLookup(p => p.ParentPlanningPositionHashcode);

				List<Position> articleNotDependetDisposalPositions = transports.Where(p => p.IsPlanningPosition == false && string.IsNullOrEmpty(p.ParentPlanningPositionHashcode)).ToList();

				foreach (Position articlePosition in articlePlanningPositions)
				{
					this.RenderPlanningPosition(process, articlePosition, articleDisposalPositions, processGanttRowGroup, subGroupGanttRowGroupsDict, allDisposalPositionsToAdd);
				}

				this.RenderDisposalPositions(process, articleNotDependetDisposalPositions, processGanttRowGroup, subGroupGanttRowGroupsDict, allDisposalPositionsToAdd);
			}
		}

		private void RenderPlanningPosition(Process process, Position position, ILookup<string, Position> disposalPositionsLookup, GanttRowGroup processGanttRowGroup, System.Collections.Generic.Dictionary<string, GanttRowGroup> subGroupGanttRowGroupsDict, List<Position> allDisposalPositionsToAdd)
		{
			// A finished planning position is skipped completely, children included, when
			// _excludeFinishedPlanningPositions is set.
			if (position.PlanningPositionIsFinished == false || (position.PlanningPositionIsFinished == true && _excludeFinishedPlanningPositions == false))
			{
				GanttRowGroup subGroupGanttRowGroup = this.GetGanttRowGroupByPosition(position, processGanttRowGroup, subGroupGanttRowGroupsDict);

				// The row is drawn only if none of its three parent hashcodes is still pending.
				// Otherwise the position stays in the list and is drawn later as a child of that
				// parent.
				if (this._excludePlanningPositions == false && allDisposalPositionsToAdd.Any(dp => dp.Hashcode == position.ParentPositionHashcode) == false && allDisposalPositionsToAdd.Any(dp => dp.Hashcode == position.ParentPlanningPositionHashcode) == false && allDisposalPositionsToAdd.Any(dp => dp.Hashcode == position.ReferenceParentPositionHashcode) == false)
				{
					this.RenderPlanningPositionRow(process, position, subGroupGanttRowGroup, "");
					allDisposalPositionsToAdd.Remove(position);
				}
				else if (this._excludePlanningPositions == true)
				{
					allDisposalPositionsToAdd.Remove(position);
				}

				// If the planning row was held back, these children still see a pending parent and
				// are skipped too. They are drawn later when that parent renders them.
				List<Position> childPositions = disposalPositionsLookup[position.Hashcode].ToList();

				if (childPositions.Count > 0)
				{
					this.RenderDisposalPositions(process, childPositions, processGanttRowGroup, subGroupGanttRowGroupsDict, allDisposalPositionsToAdd);
				}
			}
		}

		private void RenderPlanningPositionRow(Process process, Position position, GanttRowGroup ganttRowGroup, string hirarchyString)
		{
			// Declined time requests are left out. The rest are ordered by crew confirmation
			// status, then by the person's name.
			List<TimeRequest> timeRequests = DataCollection.CurrentInstance.TimeRequests.Index.GetIndexed(tr => tr.PositionHashcode, position.Hashcode).Where(tr => tr.BookingConfirmationStatus != BookingConfirmationStatus.Declined).OrderBy(tr => tr.CrewConfirmationStatus).ThenBy(tr => tr.Person?.LastnameFirstname).ToList();

			bool tooltipIsRed = true;

			bool startEndErrorExists = Position.CheckTimeRequestStartEndErrorExists(this._dataCollection, position, timeRequests);

			// Normally every row is drawn. With _onlyRequestedChangedPositions, only rows with a
			// start/end error are drawn.
			if (this._onlyRequestedChangedPositions == true)
			{
				tooltipIsRed = startEndErrorExists;
			}

			if (tooltipIsRed == true)
			{
				// The row name carries the hierarchy prefix, while the task name does not. For
				// example, a ChargedAmount of 2 is shown as "2.00" by "N2", with the culture's
				// decimal separator.
				string ganttRowName = string.Format("{0} {1} | {2}x {3} {4}", hirarchyString, this._dataCollection.Configuration.TranslationCollection.GetTranslation("EmploymentPlanningPositionRequirementShort"), position.ChargedAmount.ToString("N2"), position.Unit?.ShortName, position.Name);

				string taskName = string.Format("{0} | {1}x {2} {3}", _dataCollection.Configuration.TranslationCollection.GetTranslation("EmploymentPlanningPositionRequirementShort"), position.ChargedAmount.ToString("N2"), position.Unit?.ShortName, position.Name);

				// The tooltip is built in stages: the task name and position number, then the
				// planning commentary, then the time-request summary, then the comment. Each part
				// is separated by a blank line.
				string toolTip = string.Format("{0} | {1} {2}", taskName, _dataCollection.Configuration.TranslationCollection.GetTranslation("GridPositionNumber"), position.Pos);

				if (string.IsNullOrEmpty(position.PlanningPositionCommentary) == false)
				{
					toolTip = string.Format("{0}{1}{2}{3}", toolTip, Environment.NewLine, Environment.NewLine, position.PlanningPositionCommentary);
				}

				// Only time requests with a defined crew confirmation status go into the tooltip
				// summary.
				string concatTooltip = this.GetToolTipForTimeRequests(position, timeRequests.Where(tr => tr.CrewConfirmationStatus != BookingConfirmationStatus.Undefined).ToList());

				if (string.IsNullOrEmpty(concatTooltip) == false)
				{
					toolTip = string.Format("{0}{1}{2}{3}", toolTip, Environment.NewLine, Environment.NewLine, concatTooltip);
				}

				if (string.IsNullOrEmpty(position.Comment) == false)
				{
					toolTip = string.Format("{0}{1}{2}{3}{4}{5}", toolTip, Environment.NewLine, Environment.NewLine, _dataCollection.Configuration.TranslationCollection.GetTranslation("FormComment"), Environment.NewLine, position.Comment);
				}

				bool crewHasStatus = (position.IsCrewPosition ? timeRequests.Any(tr => tr.CrewConfirmationStatus == BookingConfirmationStatus.Open ||
																					   tr.CrewConfirmationStatus == BookingConfirmationStatus.Confirmed) : false);

				// Later checks override earlier ones, so archived gray beats finished green, and
				// finished green beats the crew-status colour. A start/end error changes only the
				// border.
				Brush borderBrush = _transparentBrush;

				Brush backgroundBrush = _blackLightBrush;

				if (crewHasStatus)
				{
					backgroundBrush = _purpleblueLightBrush;
				}

				if (position.PlanningPositionIsFinished == true)
				{
					backgroundBrush = _greenLightBrush;
				}

				if (process.IsArchived == true)
				{
					backgroundBrush = _grayLightBrush;
				}

				if (process.IsCancelled == true)
				{
					// Cancellation dims whichever colour was chosen to 40% opacity. It does this
					// on a clone so the shared brush field stays unchanged for other rows.
					backgroundBrush = backgroundBrush.Clone();
					backgroundBrush.Opacity = 0.4;
				}

				if (startEndErrorExists == true)
				{
					borderBrush = this._alertBrush;
				}

				GanttRow ganttRow = this.GanttControl.CreateGanttRow(ganttRowGroup, ganttRowName, string.Empty, null);

				GanttTask task = new GanttTask { Start = (DateTime)position.FirstWorkingDay, End = (DateTime)position.LastWorkingDay, ProcessHashcode = position.Process?.Hashcode, PositionHashcode = position.Hashcode, Item = position, Name = taskName, Commentary = position.PlanningPositionCommentary, OverrideToolTip = toolTip, BackgroundBrush = backgroundBrush, BorderBrush = borderBrush };

				this.GanttControl.AddGanttTask(ganttRow, task);
			}
		}

		/// <summary>
		/// hirarchyString grows by " --" at each level of recursion and is turned into a row-name
		/// prefix ending in "&gt;".
		/// </summary>
		private void RenderDisposalPositions(Process process, List<Position> disposalPositions, GanttRowGroup processGanttRowGroup, System.Collections.Generic.Dictionary<string, GanttRowGroup> subGroupGanttRowGroupsDict, List<Position> allDisposalPositionsToAdd, string hirarchyString = "")
		{
			// Positions that are no longer pending, having been drawn or excluded elsewhere, are
			// dropped before grouping.
			disposalPositions = disposalPositions.Where(dp => allDisposalPositionsToAdd.Contains(dp)).ToList();

			// Positions are grouped by charged amount, article summary and sub-group. Each group
			// gets a fresh ganttRowsList, which is passed by ref to every disposal row drawn in
			// it.
			foreach (var positionGrouped in disposalPositions.GroupBy(p => new { p.ChargedAmount, p.ArticleSummary, p.SubGroupHashcode }))
			{
				List<GanttRow> ganttRowsList = new List<GanttRow>();

				foreach (Position position in positionGrouped)
				{
					// Contains is checked again because drawing an earlier position in this loop
					// may already have drawn and removed this one as its child.
					if (allDisposalPositionsToAdd.Contains(position) && allDisposalPositionsToAdd.Any(dp => dp.Hashcode == position.ParentPositionHashcode) == false && allDisposalPositionsToAdd.Any(dp => dp.Hashcode == position.ParentPlanningPositionHashcode) == false && allDisposalPositionsToAdd.Any(dp => dp.Hashcode == position.ReferenceParentPositionHashcode) == false)
					{
						GanttRowGroup subGroupGanttRowGroup = this.GetGanttRowGroupByPosition(position, processGanttRowGroup, subGroupGanttRowGroupsDict);

						if (position.IsPlanningPosition == true)
						{
							// At the top level the prefix is empty. At the first nested level, "
							// --" becomes " -->".
							this.RenderPlanningPositionRow(process, position, subGroupGanttRowGroup, string.IsNullOrEmpty(hirarchyString) ? "" : hirarchyString + ">");
						}
						else
						{
							this.RenderDisposalPositionRow(process, position, subGroupGanttRowGroup, ref ganttRowsList, string.IsNullOrEmpty(hirarchyString) ? "" : hirarchyString + ">");
						}

						// Removing the position before searching for children is what lets those
						// children pass the parent check when the recursion below reaches them.
						allDisposalPositionsToAdd.Remove(position);

						// Children are matched through any of the three parent links among all
						// pending positions, across all kinds, and are drawn in Pos order.
						List<Position> childDisposalPositions = allDisposalPositionsToAdd.Where(pp => (pp.ReferenceParentPositionHashcode != null && position.Hashcode == pp.ReferenceParentPositionHashcode) || (pp.ParentPositionHashcode != null && position.Hashcode == pp.ParentPositionHashcode) || (pp.ParentPlanningPositionHashcode != null && position.Hashcode == pp.ParentPlanningPositionHashcode)).OrderBy(p => p.Pos).ToList();

						if (childDisposalPositions.Count() > 0)
						{
							this.RenderDisposalPositions(process, childDisposalPositions, processGanttRowGroup, subGroupGanttRowGroupsDict, allDisposalPositionsToAdd, hirarchyString + " --");
						}
					}
				}
			}
		}
	}
}
