/*
 * Working day linked by hashcode to a position, process, project and subgroup, and typed by
 * WorkingDayType.
 */
using System;
using RenreTra.Common.Enums;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class WorkingDayDto : EntityDto
    {
        public string PositionHashcode { get; set; }
        public string ProcessHashcode { get; set; }
        public string ProcessProjectHashcode { get; set; }
        public string PositionSubGroupHashcode { get; set; }
        /// <summary>
        /// Both dates are non-nullable and default to DateTime.MinValue; nothing here checks that
        /// EndDate is not before Date.
        /// </summary>
        public DateTime Date { get; set; }
        public DateTime EndDate { get; set; }
        public WorkingDayType WorkingDayType { get; set; }
    }
}
