/*
 * Amount of an article at a storage place, linked by hashcodes to the storage place, order,
 * process, article, supply and client, with status flags.
 */
using System;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class WarehouseStoragePlaceArticleDto : EntityDto
    {
        public string WarehouseStoragePlaceHashcode { get; set; }
        public string OrderHashcode { get; set; }
        public string ProcessHashcode { get; set; }
        public string ArticleHashcode { get; set; }
        public bool IsBroken { get; set; }
        public string TempSerialNumber { get; set; }
        /// <summary>
        /// Decimal, so fractional amounts can be held.
        /// </summary>
        public decimal Amount { get; set; }
        public bool IsInUse { get; set; }
        public string SupplyHashcode { get; set; }
        public bool IsConfirmed { get; set; }
        public bool IsTemporary { get; set; }
        /// <summary>
        /// Nullable, unlike the inherited Created and Changed, so a day that was never given stays
        /// null.
        /// </summary>
        public DateTime? FirstAvailableDay { get; set; }
        public DateTime? LastAvailableDay { get; set; }
        public string ClientHashcode { get; set; }
    }
}
