/*
 * Holds one status event for a serial: the root process, process and position it concerns, what
 * happened and when, and the source and target warehouse storage places involved.
 */
using System;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
	/// <summary>
    /// Temporary dto to calculate where a serial is currently assigned
    /// </summary>
    public class SerialDeliveryStatusHelperDto : EntityDto
    {
        public string RootProcessHashcode { get; set; }
        public string SerialHashcode { get; set; }
        public string ProcessHashcode { get; set; }
        public string PositionHashcode { get; set; }
        public string SourcePositionHashcode { get; set; }
        public string ArticleSummaryHashcode { get; set; }
        public string ArticleContainerChildrenHashcode { get; set; }

        /// <summary>
        /// Status and Date together describe a single event, so several instances are needed to
        /// follow one serial over time.
        /// </summary>
        public ActionType Status { get; set; }
        public DateTime Date { get; set; }

        public string SourceWarehouseStoragePlaceHashcode { get; set; }
        public string TargetWarehouseStoragePlaceHashcode { get; set; }

        /// <summary>
        /// None is the first member, so it is the value Status holds on a new instance until set.
        /// </summary>
        public enum ActionType
        {

            None,
            Offered,
            Reserved,
            Delivered,
            Billed,
            Returned,
            Credited,
            Transferred,
            IncomingBilled,
            IncomingCredited,
            Cancelled,
            IncomingCancelled,
            Manufactured
        }
    }
}
