/*
 * Decides whether a planning position is fully covered by the child positions that point to it
 * through ParentPlanningPositionHashcode. GetPositionScheduleAssignmentStatus gathers and sorts
 * those children and asks PositionsContainsStartTimeOverlap whether any child's working-day range
 * overlaps another's. It then compares the source's first and last working day with the children's
 * outermost bounds. Only Full or None is produced, and no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models
{
    public class PositionSchedule
    {
        /// <summary>
        /// Returns Full only when no two children overlap and the children's span runs from at or
        /// before the source's first working day to at or after its last. With no children, or with
        /// a null source date, it returns None, because the lifted comparisons are false for null.
        /// Example: children 1–5 and 8–10 with no overlap reported and a source of 2–9 give
        /// earliest 1 and latest 10; since 2 ≥ 1 and 9 ≤ 10, the result is Full. Gaps between
        /// children are not examined, only the outer bounds.
        /// </summary>
        public static ScheduleAssignmentStatus GetPositionScheduleAssignmentStatus(Position sourcePosition)
        {
            ScheduleAssignmentStatus scheduleAssignmentStatus = ScheduleAssignmentStatus.None;
            var positions = sourcePosition.Process.Positions.Where(p =>  p.ParentPlanningPositionHashcode == sourcePosition.Hashcode).ToList();
            positions = positions.OrderBy(p => p.FirstWorkingDay).ThenBy(p => p.LastWorkingDay).ToList();
            bool startTimeFitFully = true;
            if (positions != null && positions.Count > 0)
            {
                var tempPositions = positions.ToList(); // Erstelle eine Kopie der Liste
                if (positions.Count > 1)
                {
                    for (int i = 0; i < positions.Count; i++)
                    {
                        // Prüfe auf Startzeitüberschneidung mit PositionsContainsStartTimeOverlap
                        if (PositionsContainsStartTimeOverlap(positions[i], tempPositions))
                        {
                            startTimeFitFully = false;
                            break;
                        }
                    }
                }

                DateTime earliestStartTime = (DateTime)(positions.OrderBy(csp => csp.FirstWorkingDay).First().FirstWorkingDay);
                DateTime latestEndTime = (DateTime)(positions.OrderByDescending(csp => csp.LastWorkingDay).First().LastWorkingDay);

                bool startVoid = sourcePosition.FirstWorkingDay >= earliestStartTime ? true : false;
                bool endVoid = sourcePosition.LastWorkingDay <= latestEndTime ? true : false;
                if (startTimeFitFully && startVoid && endVoid)
                {
                    scheduleAssignmentStatus = ScheduleAssignmentStatus.Full;
                }
            }
            return scheduleAssignmentStatus;
        }

        /// <summary>
        /// Compares currentPosition with every other list entry and stops at the first overlap
        /// found; the .Value calls require both working days to be set on each position compared.
        /// </summary>
        private static bool PositionsContainsStartTimeOverlap(Position currentPosition, List<Position> positions)
        {
            bool overlapDetected = false; // Flag, um festzustellen, ob eine Überschneidung vorliegt
            foreach (Position position in positions)
            {
                if (position != currentPosition)
                {
                    var Overlapping = WorkingDayController.DateRangeOverlap(currentPosition.FirstWorkingDay.Value, currentPosition.LastWorkingDay.Value, position.FirstWorkingDay.Value, position.LastWorkingDay.Value);
                    if (Overlapping)
                    {
                        overlapDetected = true; // Überschneidung gefunden
                        break; // Schleife beenden
                    }
                }
            }
            return overlapDetected;
        }
    }
}
