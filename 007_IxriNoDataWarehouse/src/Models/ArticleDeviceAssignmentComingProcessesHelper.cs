using System;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// Row data for processes that will use an article assigned to a device in the future, within
    /// the working-day range.
    /// </summary>
    public class ArticleDeviceAssignmentComingProcessesHelper
    {
        /// <summary>
        /// Identifier
        /// </summary>
        public string Identifier { get; set; }
        /// <summary>
        /// ArticleIdentifier
        /// </summary>
        public string ArticleIdentifier { get; set; }
        /// <summary>
        /// Pos - Postionsnummer
        /// </summary>
        public string Pos { get; set; }
        /// <summary>
        /// FirstWorkingDay
        /// </summary>
        public DateTime FirstWorkingDay { get; set; }
        /// <summary>
        /// LastWorkDay
        /// </summary>
        public DateTime LastWorkDay { get; set; }
    }
}
