/*
 * Timetable entry with a start, an end, an embedded category object, and process and project links
 * by hashcode.
 */
using System;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class TimetableEntryDto : EntityDto
    {
        public string Name { get; set; }
        /// <summary>
        /// Non-nullable, so an unset Start or End is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public TimeTableCategoryDto TimeTableCategory { get; set; }
        public bool NotNeeded { get; set; }
        public string Details { get; set; }
        public string ProcessProjectHashcode { get; set; }
        public string ProcessHashcode { get; set; }
    }
}
