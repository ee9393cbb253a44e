/*
 * Models one selling price of an article, tied to an ArticleSummary through its hashcode. Reading
 * and writing Value go through a READ_SELLING_PRICES check on the current user's combined rights
 * bitmask, using the static Configuration; with no current user the stored value passes through
 * unchanged.
 */
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models
{
    public class Price
    {
        public static Configuration Configuration { get; set; }
        private decimal _value;
        public PriceGroup PriceGroup { get; set; }
        public CalculationBase CalculationBase { get; set; }
        public int BulkQuantity { get; set; }
        public decimal Value
        {
            get
            {
                // A logged-in user without the right reads 0, not the stored amount.
                if (DataCollection.CurrentInstance.CurrentUser != null && !UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                {
                    return 0;
                }
                return this._value;
            }
            set
            {
                // Writes are dropped for a user without the right, so the stored value stays as it
                // was.
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                {
                    this._value = value;
                }
            }
        }
        public decimal Discount { get; set; }
        public bool IsDiscountable { get; set; }
        public bool Skonto { get; set; }
        public string ArticleSummaryHashcode { get; set; }
        private ArticleSummary _articleSummary;
        /// <summary>
        /// Keeps ArticleSummaryHashcode in step with the assigned summary; a null summary or one
        /// with an empty hashcode sets the hashcode to null.
        /// </summary>
        public ArticleSummary ArticleSummary 
        {
            get
            {
                return this._articleSummary;
            }
            set
            {
                this._articleSummary = value;
                if(this._articleSummary != null && !string.IsNullOrEmpty( this._articleSummary.Hashcode))
                {
                    this.ArticleSummaryHashcode = this._articleSummary.Hashcode;
                }
                else
                {
                    this.ArticleSummaryHashcode = null;
                }
            }
        }

        /// <summary>
        /// Copies value, discount, discountable flag, Skonto and price group into an existing
        /// instance; BulkQuantity, CalculationBase and the article summary are not copied. Value
        /// passes through both rights checks, so a user without the right leaves the target's value
        /// unchanged.
        /// </summary>
        public void Clone(ref Price clonedPrice)
        {
            clonedPrice.Value = Value;
            clonedPrice.Discount = Discount;
            clonedPrice.IsDiscountable = IsDiscountable;
            clonedPrice.Skonto = Skonto;
            clonedPrice.PriceGroup = PriceGroup;
        }

        public Price(Configuration configuration)
        {
            // Defaults are a bulk quantity of 1 and price group 0.
            this.BulkQuantity = 1;
            this.PriceGroup = PriceGroup.GetGroup(0);
        }
    }
}
