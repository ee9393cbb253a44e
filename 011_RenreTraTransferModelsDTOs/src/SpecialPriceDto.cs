using System;
using RenreTra.Common.Enums;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    /// <summary>
    /// Special price containing all information about a special price.
    /// </summary>
    public class SpecialPriceDto : EntityDto
    {
        /// <summary>
        /// The hashcode of the article summary which belongs to this special price.
        /// </summary>
        public string ArticleSummaryHashcode { get; set; }

        /// <summary>
        /// The hashcode of the person which has to receive this special price.
        /// </summary>
        public string PersonHashcode { get; set; }

        /// <summary>
        /// The special price added to the <see cref="ArticleSummaryHashcode"/>'s default price.
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// The discount added to the <see cref="ArticleSummaryHashcode"/>'s default discount.
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// The calculation base.
        /// </summary>
        public CalculationBase CalculationBase { get; set; }

        /// <summary>
        /// Gets or sets if the discount is discountable.
        /// </summary>
        public bool IsDiscountable { get; set; }

        /// <summary>
        /// Gets or sets whether the list price includes skonto.
        /// </summary>
        public bool Skonto { get; set; }

        /// <summary>
        /// Gets or sets if the price should be forced.
        /// </summary>
        public bool ForcePrice { get; set; }

        /// <summary>
        /// Gets or sets if the standard price should be used.
        /// </summary>
        public bool UseStandardPrice { get; set; }

        /// <summary>
        /// Gets or sets the start of the time limit.
        /// </summary>
        public DateTime? TimelimitStart { get; set; }

        /// <summary>
        /// Gets or sets the end of the time limit.
        /// </summary>
        public DateTime? TimelimitEnd { get; set; }
    }
}
