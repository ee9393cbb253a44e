using System;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    /// <summary>
    /// Time tracking containing all necessary time tracking entries.
    /// </summary>
    public class TimeTrackingDto : EntityDto
    {
        /// <summary>
        /// The hashcode of the person, this <see cref="TimeTrackingDto"/> refers to.
        /// </summary>
        public string PersonHashcode { get; set; }

        /// <summary>
        /// The hashcode of the project, this <see cref="TimeTrackingDto"/> refers to.
        /// </summary>
        public string ProjectHashcode { get; set; }

        /// <summary>
        /// The hashcode of the process, this <see cref="TimeTrackingDto"/> refers to.
        /// </summary>
        public string ProcessHashcode { get; set; }

        /// <summary>
        /// The hashcode of the trade, this <see cref="TimeTrackingDto"/> refers to.
        /// </summary>
        public string TradeHashcode { get; set; }

        /// <summary>
        /// The hashcode of the article summary, this <see cref="TimeTrackingDto"/> refers to.
        /// </summary>
        public string ArticleSummaryHashcode { get; set; }

        /// <summary>
        /// The hashcode of the position, this <see cref="TimeTrackingDto"/> refers to.
        /// </summary>
        public string PositionHashcode { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        public DateTime? Start { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        public DateTime? End { get; set; }

        /// <summary>
        /// Gets or sets the minutes break.
        /// </summary>
        public decimal MinutesBreak { get; set; }

        /// <summary>
        /// Gets or sets the minutes to charge.
        /// </summary>
        public decimal MinutesToCharge { get; set; }

        /// <summary>
        /// Gets or sets the costs per hour of the person in this <see cref="TimeTrackingDto"/>.
        /// This could be different than the <see cref="PersonDto.CostsPerHour"/>.
        /// </summary>
        public decimal CostsPerHour { get; set; }

        /// <summary>
        /// Gets or sets the costs total.
        /// </summary>
        public decimal CostsTotal { get; set; }

        /// <summary>
        /// Gets or sets the commentary.
        /// It should describe what the person did exactly.
        /// </summary>
        public string Commentary { get; set; }

        /// <summary>
        /// Gets or sets if the <see cref="TimeTrackingDto"/> is charged to the client.
        /// </summary>
        public bool IsCharged { get; set; }

        /// <summary>
        /// Gets or sets if this <see cref="TimeTrackingDto"/> is still running.
        /// </summary>
        public bool IsRunning { get; set; }

        /// <summary>
        /// Gets or sets if the <see cref="TimeTrackingDto"/> is archived.
        /// Usually it should be archived after having been paid.
        /// </summary>
        public bool IsArchived { get; set; }

        /// <summary>
        /// Gets or sets an optional identifier for import or export.
        /// </summary>
        public string ExternalId { get; set; }

        /// <summary>
        /// Gets or sets if the <see cref="TimeTrackingDto"/> could be paid.
        /// It's not the same like <see cref="IsCharged"/>, that's why it exists.
        /// </summary>
        public bool IsPaid { get; set; }

        /// <summary>
        /// Gets or sets the preset where the tracked information ware created.
        /// Helps for analysis in the future.
        /// </summary>
        public string PresetHashcode { get; set; }
    }
}
