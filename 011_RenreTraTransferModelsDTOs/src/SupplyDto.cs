using System;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    /// <summary>
    /// Supply containing all information about a supply.
    /// </summary>
    public class SupplyDto : EntityDto
    {
        /// <summary>
        /// Gets or sets the position within the list.
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// The hashcode of the person, this <see cref="SupplyDto"/> should be bought from.
        /// </summary>
        public string SupplierHashcode { get; set; }

        /// <summary>
        /// Gets or sets if this is the current supply of the created <see cref="ArticleSummaryDto"/>.
        /// </summary>
        public bool IsPurchase { get; set; }

        /// <summary>
        /// The hashcode of the article summary which belongs to this supply.
        /// </summary>
        public string ArticleSummaryHashcode { get; set; }

        /// <summary>
        /// Gets or sets the offer identifier.
        /// </summary>
        public string OfferIdentifier { get; set; }
        
        /// <summary>
        /// Gets or sets the offer date.
        /// </summary>
        public DateTime? OfferDate { get; set; }

        /// <summary>
        /// The related offer hashcode.
        /// It can be linked by an offer article or an offer person entry.
        /// </summary>
        public string OfferHashcode { get; set; }

        /// <summary>
        /// Gets or sets the valid until date.
        /// </summary>
        public DateTime? ValidUntil { get; set; }

        /// <summary>
        /// Gets or sets the external article number.
        /// </summary>
        public string ExternalArticleNumber { get; set; }

        /// <summary>
        /// Gets or sets the external name.
        /// </summary>
        public string ExternalName { get; set; }

        /// <summary>
        /// Gets or sets the currency exchange factor.
        /// </summary>
        public decimal CurrencyExchangeFactor { get; set; }

        /// <summary>
        /// The tax hashcode.
        /// </summary>
        public string TaxHashcode { get; set; }

        /// <summary>
        /// Gets or sets the purchasing list price.
        /// </summary>
        public decimal PurchasingListPrice { get; set; }

        /// <summary>
        /// Gets or sets the discount in percent.
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// Gets or sets the shipping in percent.
        /// </summary>
        public decimal Shipping { get; set; }

        /// <summary>
        /// Gets or sets the skonto in percent.
        /// </summary>
        public decimal Skonto { get; set; }

        /// <summary>
        /// Gets or sets the delivery time in days.
        /// </summary>
        public int DeliveryTime { get; set; }

        /// <summary>
        /// Gets or sets the Lot size/minimum quantity.
        /// </summary>
        public decimal MinimumQuantity { get; set; }

        /// <summary>
        /// Gets or sets the maximum quantity.
        /// </summary>
        public decimal MaximumQuantity { get; set; }

        /// <summary>
        /// Gets or sets the order mutiple/quantity per unit.
        /// </summary>
        public decimal QuantityPerUnit { get; set; }

        /// <summary>
        /// Gets or sets the details.
        /// </summary>
        public string Details { get; set; }

        /// <summary>
        /// Gets or sets the popup text.
        /// </summary>
        public string Popup { get; set; }

        /// <summary>
        /// Gets or sets the directory document path.
        /// </summary>
        public string DirectoryDocumentPath { get; set; }

        /// <summary>
        /// Gets or sets the national expense account hashcode.
        /// </summary>
        public string NationalExpenseAccountHashcode { get; set; }

        /// <summary>
        /// Gets or sets the international expense account hashcode.
        /// </summary>
        public string InternationalExpenseAccountHashcode { get; set; }

        /// <summary>
        /// Gets or sets the economic union expense account hashcode.
        /// </summary>
        public string EconomicUnionExpenseAccountHashcode { get; set; }

        /// <summary>
        /// Gets or sets the fiscal unity expense account hashcode.
        /// </summary>
        public string FiscalUnityExpenseAccountHashcode { get; set; }

        /// <summary>
        /// The cost center hashcode.
        /// </summary>
        public string CostCenterHashcode { get; set; }

        /// <summary>
        /// The counter cost center hashcode.
        /// </summary>
        public string CounterCostCenterHashcode { get; set; }
    }
}
