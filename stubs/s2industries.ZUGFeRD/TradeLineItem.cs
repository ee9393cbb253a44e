// Stand-in for s2industries.ZUGFeRD: one invoice line with its prices, quantities, tax and line allowances.
using System;
using System.Collections.Generic;

namespace s2industries.ZUGFeRD
{
    public class TradeLineItem
    {
        public TradeLineItem(string lineID)
        {
            AssociatedDocument = new AssociatedDocument(lineID);
        }

        public AssociatedDocument AssociatedDocument { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string SellerAssignedID { get; set; }
        public string BuyerAssignedID { get; set; }
        public decimal? NetUnitPrice { get; set; }
        public decimal? GrossUnitPrice { get; set; }
        public decimal? UnitQuantity { get; set; }
        public decimal BilledQuantity { get; set; }
        public QuantityCodes UnitCode { get; set; }
        public decimal? LineTotalAmount { get; set; }
        public TaxTypes TaxType { get; set; }
        public TaxCategoryCodes TaxCategoryCode { get; set; }
        public decimal TaxPercent { get; set; }
        public DateTime? ActualDeliveryDate { get; set; }
        public List<TradeAllowanceCharge> SpecifiedTradeAllowanceCharges { get; } = new List<TradeAllowanceCharge>();

        /// <summary>An allowance (isDiscount) or charge on the whole line.</summary>
        public void AddSpecifiedTradeAllowanceCharge(bool isDiscount, CurrencyCodes currency, decimal? basisAmount, decimal actualAmount, decimal? chargePercentage, string reason, AllowanceReasonCodes reasonCode)
        {
            SpecifiedTradeAllowanceCharges.Add(new TradeAllowanceCharge
            {
                ChargeIndicator = !isDiscount,
                Currency = currency,
                BasisAmount = basisAmount,
                ActualAmount = actualAmount,
                ChargePercentage = chargePercentage,
                Reason = reason,
                ReasonCode = reasonCode,
            });
        }
    }
}
