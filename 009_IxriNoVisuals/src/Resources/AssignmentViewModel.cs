/*
 * Derives display values for an assignment from three lists: the selected positions, the time
 * requests already placed for them, and concurrent time requests. It yields the date span the
 * positions cover, combined status flags, joined status texts and counts of overlapping requests.
 * Every value is computed on each read, so results follow the lists as soon as a caller fills or
 * replaces them. The constructor starts all three lists empty so the getters can run before any
 * data is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources
{
    public class AssignmentViewModel
    {
        #region Properties
        public List<Position> SelectedPositions { get; set; }
        public List<TimeRequest> ConcurrentTimeRequests { get; set; }
        public List<TimeRequest> ExistingTimeRequests { get; set; }
        public ArticleInstance Article { get; set; }
        public Crew Person { get; set; }
        public Transport Transport { get; set; }
        /// <summary>
        /// Min and Max skip positions whose working day is null; with no selected positions, or
        /// none dated, Start and End are null rather than throwing.
        /// </summary>
        public DateTime? Start => SelectedPositions.Min(p => p.FirstWorkingDay);
        public DateTime? End => SelectedPositions.Max(p => p.LastWorkingDay);
        /// <summary>
        /// Lists the notice of each existing request that has a position, e.g. positions 3 and 5
        /// with notices "late" and "" give "Pos. 3: late"; requests without a position or notice
        /// are skipped, and an empty list yields an empty string.
        /// </summary>
        public string NoticesConcatted
        {
            get {
                var noticeList = new List<string>();

                foreach (var existingTimeRequest in ExistingTimeRequests)
                {
                    if (existingTimeRequest.Position != null && !string.IsNullOrEmpty(existingTimeRequest.Notice))
                    {
                        noticeList.Add(string.Format("Pos. {0}: {1}", existingTimeRequest.Position.PosColumn, existingTimeRequest.Notice));
                    }
                }

                return String.Join(" | ", noticeList);
            }
        }
        /// <summary>
        /// Same format as NoticesConcatted, but uses the display name of CrewConfirmationStatus
        /// instead of the notice.
        /// </summary>
        public string ConfirmationStatusValuesConcatted
        {
            get
            {
                var noticeList = new List<string>();

                foreach (var existingTimeRequest in ExistingTimeRequests)
                {
                    if (existingTimeRequest.Position != null && !string.IsNullOrEmpty(existingTimeRequest.CrewConfirmationStatus.DisplayName))
                    {
                        noticeList.Add(string.Format("Pos. {0}: {1}", existingTimeRequest.Position.PosColumn, existingTimeRequest.CrewConfirmationStatus.DisplayName));
                    }
                }

                return String.Join(" | ", noticeList);
            }
        }
        /// <summary>
        /// Same pattern again, with the display name of the booking confirmation status.
        /// </summary>
        public string BookingConfirmationStatusValuesConcatted
        {
            get
            {
                var noticeList = new List<string>();

                foreach (var existingTimeRequest in ExistingTimeRequests)
                {
                    if (existingTimeRequest.Position != null && !string.IsNullOrEmpty(existingTimeRequest.BookingConfirmationStatus.DisplayName))
                    {
                        noticeList.Add(string.Format("Pos. {0}: {1}", existingTimeRequest.Position.PosColumn, existingTimeRequest.BookingConfirmationStatus.DisplayName));
                    }
                }

                return String.Join(" | ", noticeList);
            }
        }

        /// <summary>
        /// Each flag except the two Confirmed ones is true when at least one existing request has
        /// that status. Confirmed also needs a non-empty list, because All alone is true for no
        /// requests. Example: one open and one confirmed request give BookingStatusOpen true and
        /// BookingStatusConfirmed false.
        /// </summary>
        public bool BookingStatusDeclined => ExistingTimeRequests.Any(tr => tr.BookingStatusDeclined);
        public bool BookingStatusConfirmed => ExistingTimeRequests.Any() && ExistingTimeRequests.All(tr => tr.BookingStatusConfirmed);
        public bool BookingStatusOpen => ExistingTimeRequests.Any(tr => tr.BookingStatusOpen);
        public bool BookingStatusReserved => ExistingTimeRequests.Any(tr => tr.BookingStatusReserved);
        public bool BookingStatusCandidateOfChoice => ExistingTimeRequests.Any(tr => tr.BookingStatusCandidateOfChoice);
        public bool CrewBookingStatusDeclined => ExistingTimeRequests.Any(tr => tr.CrewBookingStatusDeclined);
        public bool CrewBookingStatusConfirmed => ExistingTimeRequests.Any() && ExistingTimeRequests.All(tr => tr.CrewBookingStatusConfirmed);
        public bool CrewBookingStatusOpen => ExistingTimeRequests.Any(tr => tr.CrewBookingStatusOpen);
        public bool CrewBookingStatusReserved => ExistingTimeRequests.Any(tr => tr.CrewBookingStatusReserved);

        /// <summary>
        /// True when a booking-confirmed concurrent request overlaps the working days of a selected
        /// position other than the one whose hashcode it carries; positions missing either working
        /// day are ignored.
        /// </summary>
        public bool ConcurrentBookingsExist => ConcurrentTimeRequests.Any(tr => tr.BookingStatusConfirmed && SelectedPositions.Any(p => p.Hashcode != tr.PositionHashcode && p.FirstWorkingDay.HasValue && p.LastWorkingDay.HasValue && WorkingDayController.DateRangeOverlap(p.FirstWorkingDay.Value, p.LastWorkingDay.Value, tr.Start, tr.End)));
        /// <summary>
        /// Only checked for exactly one selected position, so the loop runs at most once; with zero
        /// or several selections the result is false. It looks for a crew-confirmed concurrent
        /// request on a different position whose dates overlap.
        /// </summary>
        public bool ConfirmationForRequestedTimeSpan
        {
            get
            {
                var overlappingConfirmation = false;

                if (SelectedPositions.Count == 1)
                {
                    foreach (var position in SelectedPositions)
                    {
                        // As in the other overlap checks, a selected position without both
                        // working days never counts as overlapping.
                        if (position.FirstWorkingDay.HasValue && position.LastWorkingDay.HasValue && ConcurrentTimeRequests.Any(tr => tr.PositionHashcode != position.Hashcode && tr.CrewBookingStatusConfirmed && WorkingDayController.DateRangeOverlap(position.FirstWorkingDay.Value, position.LastWorkingDay.Value, tr.Start, tr.End)))
                        {
                            overlappingConfirmation = true;
                            break;
                        }
                    }
                }
                return overlappingConfirmation;
            }
        }

        /// <summary>
        /// Counts open concurrent requests overlapping at least one dated selected position; a
        /// request overlapping two positions still counts once, and unlike ConcurrentBookingsExist
        /// the request's own position is not excluded.
        /// </summary>
        public int ConcurrentTimeRequestsAmount
        {
            get
            {
                return ConcurrentTimeRequests.Count(tr =>
                tr.BookingStatusOpen
                && SelectedPositions.Any(p => p.FirstWorkingDay.HasValue
                && p.LastWorkingDay.HasValue
                && WorkingDayController.DateRangeOverlap(
                    p.FirstWorkingDay.Value, p.LastWorkingDay.Value,
                    tr.Start, tr.End)));
            }
        }

        /// <summary>
        /// Same count as ConcurrentTimeRequestsAmount, restricted to booking-confirmed requests.
        /// </summary>
        public int ConcurrentTimeRequestsBookingAmount
        {
            get
            {
                return ConcurrentTimeRequests.Count(tr =>
                tr.BookingStatusConfirmed
                && SelectedPositions.Any(p => p.FirstWorkingDay.HasValue
                && p.LastWorkingDay.HasValue
                && WorkingDayController.DateRangeOverlap(
                    p.FirstWorkingDay.Value, p.LastWorkingDay.Value,
                    tr.Start, tr.End)));
            }
        }
        #endregion

        public AssignmentViewModel()
        {
            ExistingTimeRequests = new List<TimeRequest>();
            ConcurrentTimeRequests = new List<TimeRequest>();
            SelectedPositions = new List<Position>();
        }
    }
}
