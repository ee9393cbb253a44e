/*
 * Time tracking preset: names, effort, priority, total minutes and process and position links,
 * with lists of person hashcodes.
 */
using System.Collections.Generic;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class TimeTrackingPresetDto : EntityDto
    {
        public string Name { get; set; }
        public string Comment { get; set; }
        public decimal Effort { get; set; }
        public decimal Priority { get; set; }
        public decimal TotalMinutes { get; set; }
        public string ProcessIdentifier { get; set; }
        public string PositionName { get; set; }
        public string ProcessEventName { get; set; }
        public string ProcessHashcode { get; set; }
        public string PositionHashcode { get; set; }
        public bool IsPaid { get; set; }
        /// <summary>
        /// Defaults to true, so a preset built without setting it is visible.
        /// </summary>
        public bool IsVisible { get; set; } = true;
        /// <summary>
        /// Both lists start empty, so callers can add to them without a null check unless a
        /// serializer or caller replaces them with null.
        /// </summary>
        public List<string> PersonHashcodes { get; set; } = new List<string>();
        public List<string> PersonFavoriteHashcodes { get; set; } = new List<string>();

        /// <summary>
        /// Returns Name for display; the result is null when Name was never set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
