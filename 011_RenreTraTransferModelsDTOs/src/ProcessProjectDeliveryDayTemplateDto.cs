/*
 * A named, reusable set of delivery days with a date and a count, carrying no Import or Export
 * attributes.
 */
using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;
using System.Collections.Generic;
using System;

namespace RenreTra.TransferModels.DTOs
{
	public class ProcessProjectDeliveryDayTemplateDto : EntityDto
    {
        public string Name { get; set; }
        public DateTime Date { get; set; }
        public decimal AmountDeliveryDays { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>
        /// Starts as an empty list, so days can be added without a null check.
        /// </summary>
        public List<ProcessProjectDeliveryDayDto> DeliveryDays { get; set; } = new List<ProcessProjectDeliveryDayDto>();
    }
}
