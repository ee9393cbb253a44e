/*
 * Records, for one owner, whether a single calendar day is a delivery day.
 * ProcessProjectDto.DeliveryDays and ProcessProjectDeliveryDayTemplateDto.DeliveryDays hold lists
 * of these.
 */
using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.TransferModels.DTOs
{
	public class ProcessProjectDeliveryDayDto : EntityDto
    {
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: true)]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string OwnerHashcode { get; set; }

        /// <summary>
        /// Year, Month and Day are separate integers rather than a DateTime, so building a date
        /// from them is left to the caller.
        /// </summary>
        [Import]
        [Export]
        public int Year { get; set; }

        [Import]
        [Export]
        public int Month { get; set; }

        [Import]
        [Export]
        public int Day { get; set; }

        [Import]
        [Export]
        public bool IsDeliveryDay { get; set; }
    }
}
